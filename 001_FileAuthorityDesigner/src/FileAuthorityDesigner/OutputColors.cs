/*
 * Colours of the report sheets: the header row and the rule under the share section.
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
    }
}
