/*
 * Colours of the report sheets: the header row, the rule under the share section and the
 * account columns.
 */
using System.Drawing;

namespace FileAuthorityDesigner
{
    internal static class OutputColors
    {
        /// <summary>Header rows of the report sheets and of the dialogs' grids (white text).</summary>
        public static readonly Color Header = AuthorityOutput.HeaderBack;

        /// <summary>Rule under the share section of the permission report.</summary>
        public static readonly Color Rule = Color.Blue;

        /// <summary>Account header cells: the account's own colour (groups, users).</summary>
        public static Color GroupOrUser(Lib.AccountProperty account)
        {
            return account.ColorGroupOrUser;
        }
    }
}
