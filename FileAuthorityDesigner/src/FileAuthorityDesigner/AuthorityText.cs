using System.Text.RegularExpressions;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Interprets the permission text of the authority output.
    /// </summary>
    internal static class AuthorityText
    {
        /// <summary>the mark written for a permission that carries a deny</summary>
        public const string SYMBOL_DENY = "○";

        /// <summary>
        /// parenthesized parts, removed before interpreting the text
        /// </summary>
        private static readonly Regex s_regexSpecial = new Regex( @"\([^)]*\)" );

        /// <summary>a letter followed by "-", marking a deny</summary>
        private static readonly Regex s_regexDeny = new Regex( @"[A-Z]-(?=[0-6\]<,;]|$)" );

        /// <summary>
        /// parts enclosed in [...] are inherited, the other parts are explicit
        /// </summary>
        public static Grant GetGrant( string strPermission )
        {
            // Parenthesized parts are removed first, so a ',', ';' or '[' inside them does not
            // count as a part.
            string strTrunk = s_regexSpecial.Replace( strPermission, "" );

            int nInherited = 0;
            int nExplicit = 0;
            // For example, "[A],B" gives one inherited part and one explicit part, which is Mixed.
            // "[A]" alone is Inherited.
            string [] arrayPart = strTrunk.Split( new char[] { ',', ';' }, System.StringSplitOptions.RemoveEmptyEntries );
            foreach ( string strPart in arrayPart )
            {
                string p = strPart.Trim();
                if ( p.Length == 0 )
                {
                    continue;
                }
                if ( p.StartsWith( "[" ) )
                {
                    nInherited++;
                }
                else
                {
                    nExplicit++;
                }
            }

            // Text with no parts at all, such as "", also counts as Inherited.
            if ( nExplicit == 0 )
            {
                return Grant.Inherited;
            }
            if ( nInherited == 0 )
            {
                return Grant.Explicit;
            }
            return Grant.Mixed;
        }

        public static string GrantText( Grant grant )
        {
            switch ( grant )
            {
                case Grant.Explicit:
                    return Lib.Messages.Message( 10106 );

                case Grant.Inherited:
                    return Lib.Messages.Message( 10107 );

                default:
                    return Lib.Messages.Message( 10108 );
            }
        }

        /// <summary>
        /// whether the text carries a deny (a letter followed by "-")
        /// </summary>
        public static bool HasDeny( string strPermission )
        {
            // The '-' must be followed by a digit 0-6, ']', '<', ',', ';' or the end of the text.
            // So "R-" and "[R-]" match, but "R-X" does not.
            return s_regexDeny.IsMatch( s_regexSpecial.Replace( strPermission, "" ) );
        }

        public enum Grant
        {
            Explicit,
            Inherited,
            Mixed
        }
    }
}
