/*
 * Builds an effective-access report for one account from a FAD authority output workbook. Create
 * first collects the account's identities (the account SID, its directory groups and the
 * well-known SIDs), then loads the output and hands both to Write. Write matches each account
 * column of every output entry against those identities by name, keeps the matching permission
 * texts, and saves a new workbook with a result sheet and an identity sheet. The Result object is
 * filled along the way: GetIdentities may set Warning, and Write sets Rows and IsTruncated.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;
using Lsa;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Calculate from the FAD Output the effective authorization of an account and its groups
    /// </summary>
    internal class EffectiveAccess
    {
        private const int ROW_Title = 0;
        private const int ROW_Output = 1;
        private const int ROW_Note = 2;

        private const int ROW_Warning = 3;
        /// <summary>
        /// Data rows are written from ROW_Header + 1, so with 4 here the first data row is sheet
        /// row 5 (0-based).
        /// </summary>
        private const int ROW_Header = 4;

        /// <summary>
        /// These indexes follow the order of the row arrays built in Write and of the aHeader and
        /// aWidth arrays; COLUMN_Count is their length, and COLUMN_Deny is the last column written.
        /// </summary>
        private const int COLUMN_No = 0;
        private const int COLUMN_FullPath = 1;
        private const int COLUMN_Type = 2;
        private const int COLUMN_Via = 3;
        private const int COLUMN_Kind = 4;
        private const int COLUMN_DisplayName = 5;
        private const int COLUMN_Permission = 6;
        private const int COLUMN_Grant = 7;
        private const int COLUMN_Deny = 8;
        private const int COLUMN_Count = 9;

        /// <summary>the SID prefix of the built-in groups (BUILTIN\)</summary>
        private const string BUILTIN_SID_PREFIX = "S-1-5-32-";

        /// <summary>the well-known SIDs every user holds (Everyone, Authenticated Users, Users)</summary>
        private static readonly string[] s_everyoneSids =
        {
            "S-1-1-0", "S-1-5-11", BUILTIN_SID_PREFIX + "545"
        };

        /// <summary>
        /// The account is resolved before the output is read, so an unknown account throws without
        /// the workbook being loaded; AuthorityOutput.Load throws in turn when the workbook has no
        /// FAD sheet.
        /// </summary>
        public static Result Create( string strAccount, string strOutput, string strReport, bool IsInherited )
        {
            Result result = new Result();

            List<Identity> identities = GetIdentities( strAccount, result );
            result.Identities = identities.Count;

            AuthorityOutput output = AuthorityOutput.Load( strOutput );
            Write( strAccount, output, identities, IsInherited, result, strReport );

            return result;
        }

        /// <summary>
        /// The identities of an account: the account, its AD groups (tokenGroups, including nested groups)
        /// and the well-known SIDs every user holds.
        /// Failure to get the groups is recorded as a warning.
        /// </summary>
        public static List<Identity> GetIdentities( string strAccount, Result result )
        {
            SecurityIdentifier objSid;
            try
            {
                // Translate throws for a name that cannot be mapped. That exception is rethrown
                // with the account name attached. (SidNameCache asks the LSA's stand-in off
                // Windows.)
                objSid = SidNameCache.ToSid( strAccount );
            }
            catch ( Exception exp )
            {
                // The original exception is kept as the inner exception.
                throw new Exception( Messages.Message( 10180 ) + strAccount, exp );
            }

            List<Identity> identities = new List<Identity>();
            HashSet<string> aSids = new HashSet<string>( StringComparer.OrdinalIgnoreCase );
            // The account itself is added first, so it keeps Kind.User and any later copy of its
            // SID is dropped by Add.
            Add( identities, aSids, objSid, Kind.User );

            try
            {
                // Off Windows the directory stand-in has no binding by SID and no token groups:
                // the LSA's stand-in follows memberOf instead.
                if ( LsaLookup.Active )
                {
                    // Every SID returned here is added as a group; Add drops the ones already
                    // present.
                    foreach ( SecurityIdentifier group in LsaLookup.TokenGroups( objSid, LdapSearcher.WithServer( AccountDirectory.GetThisPCLdapPath() ) ) )
                    {
                        Add( identities, aSids, group, Kind.Group );
                    }
                }
                else using ( DirectoryEntry entry = new DirectoryEntry( "LDAP://<SID=" + objSid.Value + ">" ) )
                {
                    // tokenGroups is a constructed attribute that needs a refresh
                    // (it holds the transitive group membership, including nested groups)
                    entry.RefreshCache( new string[] { "tokenGroups" } );
                    foreach ( object objTokenGroup in entry.Properties["tokenGroups"] )
                    {
                        // Each tokenGroups value is a binary SID, parsed from offset 0.
                        Add( identities, aSids, new SecurityIdentifier( (byte [])objTokenGroup, 0 ), Kind.Group );
                    }
                }
            }
            catch ( Exception exp )
            {
                // The failure is logged and only noted in result.Warning, so the report still runs
                // with the account and the well-known SIDs but without directory groups.
                FADLog.Error( "EffectiveAccess.GetIdentities; " + strAccount, exp );
                result.Warning = Messages.Message( 10179 ) + strAccount;
            }

            // These are added last, so a well-known SID already returned among the groups keeps
            // Kind.Group; e.g. S-1-5-32-545 from tokenGroups is not re-added as Everyone.
            foreach ( string strEveryoneSid in s_everyoneSids )
            {
                Add( identities, aSids, new SecurityIdentifier( strEveryoneSid ), Kind.Everyone );
            }

            return identities;
        }

        private static void Add( List<Identity> identities, HashSet<string> sids, SecurityIdentifier sid, Kind kind )
        {
            // HashSet.Add returns false for a SID already present (compared ignoring case), so the
            // first Kind given for a SID wins.
            if ( !sids.Add( sid.Value ) )
            {
                return; // same SID
            }
            identities.Add( new Identity {
                    Name = SidNameCache.Translate( sid ).Value,
                    Sid = sid.Value,
                    Kind = kind
                } );
        }

        /// <summary>
        /// the identity matching an account name of the output (null when none)
        /// </summary>
        private static Identity Match( string strAccount, Dictionary<string, Identity> byName, Dictionary<string, Identity> builtinByShortName )
        {
            Identity identity;
            // First an exact, case-insensitive match on the full identity name.
            if ( byName.TryGetValue( strAccount, out identity ) )
            {
                return identity;
            }

            // a built-in group is also matched by the name after the last '\'
            int nSplitIndex = strAccount.LastIndexOf( '\\' );
            // e.g. an output account "HOST\Administrators" gives the short name "Administrators",
            // which matches the identity "BUILTIN\Administrators" only because its SID starts with
            // S-1-5-32-; a non-built-in group with the same short name is not matched this way.
            string strShortName = (nSplitIndex >= 0) ? strAccount.Substring( nSplitIndex + 1 ) : strAccount;
            if ( builtinByShortName.TryGetValue( strShortName, out identity ) )
            {
                return identity;
            }
            return null;
        }

        /// <summary>
        /// Kind.Everyone and any other value fall to the default message.
        /// </summary>
        private static string KindText( Kind kind )
        {
            switch ( kind )
            {
                case Kind.User:
                    return Messages.Message( 10181 );

                case Kind.Group:
                    return Messages.Message( 10182 );

                default:
                    return Messages.Message( 10183 );
            }
        }

        private static void Write( string strAccount, AuthorityOutput output, List<Identity> identities, bool IsInherited, Result result, string strReport )
        {
            // index: the identity names, and the built-in groups by their short names
            Dictionary<string, Identity> byName = new Dictionary<string, Identity>( StringComparer.OrdinalIgnoreCase );
            Dictionary<string, Identity> builtinByShortName = new Dictionary<string, Identity>( StringComparer.OrdinalIgnoreCase );
            foreach ( Identity identity in identities )
            {
                // A later identity with the same name replaces the earlier one in this index,
                // while the identity list itself keeps both.
                byName[identity.Name] = identity;
                if ( identity.Sid.StartsWith( BUILTIN_SID_PREFIX ) )
                {
                    int nSplitIndex = identity.Name.LastIndexOf( '\\' );
                    // e.g. "BUILTIN\Users" is indexed under "Users"; a name without '\' is used
                    // whole.
                    builtinByShortName[(nSplitIndex >= 0) ? identity.Name.Substring( nSplitIndex + 1 ) : identity.Name] = identity;
                }
            }

            // one row per object and matching identity
            List<object[]> aRow = new List<object[]>();
            foreach ( AuthorityOutput.Entry entry in output.Entries )
            {
                foreach ( KeyValuePair<string, string> auth in entry.Authorities )
                {
                    // Each entry's Authorities holds only accounts with non-empty permission text,
                    // so every row written carries a permission.
                    Identity identity = Match( auth.Key, byName, builtinByShortName );
                    if ( identity == null )
                    {
                        continue; // authorization for another identity
                    }

                    AuthorityText.Grant grant = AuthorityText.GetGrant( auth.Value );
                    // With IsInherited false, only texts whose every part is in [...] are dropped,
                    // e.g. "[R]"; mixed texts such as "M,[R]" are kept.
                    if ( !IsInherited && grant == AuthorityText.Grant.Inherited )
                    {
                        continue; // inherited-only rows are skipped
                    }

                    string strDisplay;
                    // strDisplay stays null when the account has no display name entry, and the ??
                    // below turns that into "".
                    output.DisplayNames.TryGetValue( auth.Key, out strDisplay );

                    // The array follows the COLUMN_ order; the 0 in the No column is replaced with
                    // the running number when the rows are written.
                    aRow.Add( new object[] {
                            0,
                            entry.FullPath,
                            Msg( (entry.IsDirectory ? 10104 : 10105) ),
                            auth.Key,
                            KindText( identity.Kind ),
                            strDisplay ?? "",
                            auth.Value,
                            AuthorityText.GrantText( grant ),
                            (AuthorityText.HasDeny( auth.Value ) ? AuthorityText.SYMBOL_DENY : "")
                        } );
                }
            }

            // The new workbook's first sheet becomes the result sheet, and the added sheet becomes
            // the identity sheet.
            XWorkbook workbook = XWorkbook.New();
            XSheet wsResult = workbook.Worksheets[0];
            wsResult.Name = Msg( 10171 );
            XSheet wsIdentity = workbook.AddSheet("");
            wsIdentity.Name = Msg( 10172 );

            // title
            wsResult.Cells[ROW_Title, COLUMN_No].Value = Msg( 10173 ) + strAccount + Msg( 10174 );
            wsResult.Cells[ROW_Title, COLUMN_No].Font.Bold = true;

            // output information
            wsResult.Cells[ROW_Output, COLUMN_No].Value =
                Msg( 10176 ) + output.FilePath +
                Msg( 10197 ) + output.Root +
                Msg( 10198 ) + output.OutputDate;

            // Description
            wsResult.Cells[ROW_Note, COLUMN_No].Value = Msg( (IsInherited ? 10187 : 10186) ) + " " + Msg( 10178 );

            // data header
            string[] aHeader =
            {
                "No", Msg( 10098 ), Msg( 10099 ), Msg( 10177 ), Msg( 10141 ),
                Msg( 10097 ), Msg( 10100 ), Msg( 10101 ), Msg( 10102 )
            };
            for ( int i = 0; i < COLUMN_Count; i++ )
            {
                XRange cell = wsResult.Cells[ROW_Header, i];
                cell.Value = aHeader[i];
                cell.Font.Bold = true;
                cell.Font.Color = Color.White;
                cell.Interior.Color = AuthorityOutput.HeaderBack;
                cell.HorizontalAlignment = XHAlign.Center;
            }

            // The row cap of the sheet, counting the header rows: with ROW_Header 4 at most
            // 1,000,000 - 4 - 1 = 999,995 data rows are written; any rows beyond that are dropped
            // and IsTruncated is set.
            int nOverflow = Convert.ToInt32( 1000000 );

            int nRow = Math.Min( aRow.Count, (nOverflow - ROW_Header - 1) );
            result.IsTruncated = (aRow.Count > nRow);
            result.Rows = nRow;

            // write the rows in chunks, numbering them (No)
            const int CHUNK_ROWS = 5000;
            // Rows go out in blocks of 5000 through a 2-D array; e.g. the first block fills sheet
            // rows 5 to 5004 (0-based) with rows numbered 1 to 5000.
            for ( int start = 0; start < nRow; start += CHUNK_ROWS )
            {
                int end = Math.Min( nRow, start + CHUNK_ROWS );

                object[,] chunk = new object[end - start, COLUMN_Count];
                for ( int i = start; i < end; i++ )
                {
                    // Numbers are 1-based and follow list order, that is the order of the output
                    // entries and, within one entry, of its account columns.
                    aRow[i][COLUMN_No] = i + 1;
                    for ( int col = 0; col < COLUMN_Count; col++ )
                    {
                        chunk[i - start, col] = aRow[i][col];
                    }
                }

                XRange range = wsResult.Cells[ROW_Header + 1 + start, COLUMN_No, ROW_Header + end, COLUMN_Deny];
                // The text format keeps paths and permission texts from being read back as numbers
                // or dates.
                range.NumberFormat = "@";
                range.Value = chunk;
            }

            // Warning
            List<string> aWarning = new List<string>();
            if ( result.Warning != "" )
            {
                aWarning.Add( result.Warning );
            }
            if ( result.IsTruncated )
            {
                // The warning gives the cap itself, not the number of dropped rows.
                aWarning.Add( Msg( 10093 ) + nOverflow.ToString() );
            }
            if ( nRow == 0 )
            {
                aWarning.Add( Msg( 10195 ) );
            }
            // All warnings share one red cell at ROW_Warning, joined with spaces; the row stays
            // empty when there are none.
            if ( aWarning.Count > 0 )
            {
                wsResult.Cells[ROW_Warning, COLUMN_No].Value = string.Join( " ", aWarning.ToArray() );
                wsResult.Cells[ROW_Warning, COLUMN_No].Font.Color = Color.Red;
            }

            // autofilter and freeze pane
            wsResult.Cells[ROW_Header, COLUMN_No, (ROW_Header + Math.Max( nRow, 1 )), COLUMN_Deny].AutoFilter();
            // One width per column in COLUMN_ order; setting it on the title row's cell sizes the
            // whole column.
            int[] aWidth = { 7, 60, 10, 28, 18, 18, 16, 16, 7 };
            for ( int i = 0; i < COLUMN_Count; i++ )
            {
                wsResult.Cells[ROW_Title, i].ColumnWidth = aWidth[i];
            }
            // The split sits below the header row, so rows 0 to 4 stay in view while scrolling.
            wsResult.WindowInfo.SplitRows = (ROW_Header + 1);
            wsResult.WindowInfo.FreezePanes = true;

            // identity sheet
            string[] aIdentityHeader = { Msg( 10096 ), Msg( 10141 ), "SID" };
            for ( int i = 0; i < aIdentityHeader.Length; i++ )
            {
                XRange cell = wsIdentity.Cells[0, i];
                cell.Value = aIdentityHeader[i];
                cell.Font.Bold = true;
                cell.Font.Color = Color.White;
                cell.Interior.Color = AuthorityOutput.HeaderBack;
            }
            // Identities are listed from row 1 in the order GetIdentities built them: account,
            // groups, then well-known SIDs.
            for ( int i = 0; i < identities.Count; i++ )
            {
                wsIdentity.Cells[i + 1, 0].Value = identities[i].Name;
                wsIdentity.Cells[i + 1, 1].Value = KindText( identities[i].Kind );
                wsIdentity.Cells[i + 1, 2].Value = identities[i].Sid;
            }
            wsIdentity.Cells[0, 0].ColumnWidth = 40;
            wsIdentity.Cells[0, 1].ColumnWidth = 22;
            wsIdentity.Cells[0, 2].ColumnWidth = 50;

            // show the result sheet
            wsResult.Select();

            // GetFullPath makes a relative report path resolve against the current directory
            // before its folder is created; SaveAs then writes the file.
            string strDirectory = Path.GetDirectoryName( Path.GetFullPath( strReport ) );
            if ( !Directory.Exists( strDirectory ) )
            {
                Directory.CreateDirectory( strDirectory );
            }
            workbook.SaveAs( strReport );
        }

        private static string Msg( int nMessageID )
        {
            return Messages.Message( nMessageID );
        }

        /// <summary>
        /// Name is the text SidNameCache returned for Sid when the identity was added.
        /// </summary>
        public class Identity
        {
            public string Name; // "DOMAIN\account" / "BUILTIN\group"
            public string Sid;
            public Kind Kind;
        }

        public enum Kind
        {
            User,
            Group,
            Everyone
        }

        /// <summary>
        /// Rows counts the data rows written after the cap, Identities the identities found;
        /// Warning stays "" when the group lookup succeeded.
        /// </summary>
        public class Result
        {
            public int Rows;
            public int Identities;
            public bool IsTruncated;
            public string Warning = "";
        }
    }
}
