/*
 * Writes the reverse lookup (user) sheet of a permission report: for each account column of the
 * FAD sheet, in the order of the account names, one row per folder / file that the account has
 * permissions on, with the kind, the permission text, how it is granted, a deny mark and a link
 * back to the FAD row. Without the inherited option, entries that are only inherited are left out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.Core
{
    internal static class ReverseLookupSheet
    {
        private const int ROW_ACCOUNTNAME = 7;
        private const int COL_FULLPATH = 41;
        private const int COL_ISDIRECTORY = 43;
        private const string SYMBOL_ISFOLDER = "F";
        private const int ROW_HEADER = 3;

        public sealed class Result
        {
            public XSheet Sheet;
            public bool IsTruncated;
            public int RowMax;
        }

        /// <param name="fad">the FAD sheet; the new sheet is added to its workbook</param>
        /// <param name="dicReverseLookup">account column → rows of the FAD sheet that have a permission of it</param>
        /// <param name="IsInheritedToo">also list permissions only inherited from the parent folder</param>
        /// <param name="nMaxRows">sheet row at which the list is cut off</param>
        /// <param name="department">account → its department ("" for none), shown with the display name</param>
        public static Result Write(XSheet fad, Dictionary<int, SortedSet<int>> dicReverseLookup, bool IsInheritedToo, int nMaxRows, Func<string, string> department)
        {
            XSheet sheet = fad.Workbook.AddSheet(Messages.Message(10091));
            var result = new Result { Sheet = sheet, RowMax = nMaxRows };

            sheet.Cells[0, 0].Value = Messages.Message(IsInheritedToo ? 10111 : 10092);
            sheet.Cells[0, 0].Font.Bold = true;
            sheet.Cells[2, 0].Value = Messages.Message(IsInheritedToo ? 10112 : 10109);

            // ヘッダー表示
            for (int i = 0; i < 9; i++)
            {
                XRange cell = sheet.Cells[ROW_HEADER, i];
                cell.Value = Messages.Message(10095 + i);
                cell.Font.Bold = true;
                cell.Font.Color = Color.White;
                cell.Interior.Color = OutputColors.Header;
                cell.HorizontalAlignment = XHAlign.Center;
            }

            // ユーザー/グループ名（FADシート8行目）順に整列
            var listColumn = new List<KeyValuePair<string, int>>();
            foreach (int nColumn in dicReverseLookup.Keys)
            {
                object objAccount = fad.Cells[ROW_ACCOUNTNAME, nColumn].Value;
                if (objAccount != null)
                    listColumn.Add(new KeyValuePair<string, int>(objAccount.ToString(), nColumn));
            }
            // Sorted case-insensitively by the "account;full name" text.
            listColumn.Sort((a, b) => string.Compare(a.Key, b.Key, StringComparison.OrdinalIgnoreCase));

            // シート参照式の接頭辞
            string strSheetPrefix = "'" + fad.Name.Replace("'", "''").Replace("\"", "\"\"") + "'!";
            int nRefRow = ROW_HEADER + 1;
            foreach (KeyValuePair<string, int> pair in listColumn)
            {
                string strUserValue = pair.Key;
                string strUserLongName = "";
                int nCut = strUserValue.IndexOf(";", StringComparison.Ordinal);
                if (nCut >= 0)
                {
                    strUserLongName = strUserValue.Substring(nCut + 1);
                    strUserValue = strUserValue.Substring(0, nCut);
                }
                string strDepartment = department(strUserValue);
                if (!string.IsNullOrEmpty(strDepartment))
                    strUserLongName = strUserLongName.Length > 0 ? strUserLongName + " / " + strDepartment : strDepartment;

                foreach (int nRow in dicReverseLookup[pair.Value])
                {
                    object objPermission = fad.Cells[nRow, pair.Value].Value;
                    if (objPermission == null)
                        continue;
                    string strPermission = objPermission.ToString();
                    string strGrant = AuthorityText.GrantText(AuthorityText.GetGrant(strPermission));
                    // Without the inherited option, entries whose grant is "inherited only" are
                    // skipped.
                    if (!IsInheritedToo && strGrant == Messages.Message(10107))
                        continue;
                    // Data starts at row 4, so at most nMaxRows - 4 entries fit.
                    if (nRefRow >= nMaxRows)
                    {
                        result.IsTruncated = true;
                        break;
                    }
                    object objIsDirectory = fad.Cells[nRow, COL_ISDIRECTORY].Value;
                    bool IsDirectory = objIsDirectory != null && objIsDirectory.ToString() == SYMBOL_ISFOLDER;

                    sheet.Cells[nRefRow, 0].Value = nRefRow - ROW_HEADER;
                    sheet.Cells[nRefRow, 1].Value = strUserValue;
                    sheet.Cells[nRefRow, 2].Value = strUserLongName;
                    sheet.Cells[nRefRow, 3].Value = fad.Cells[nRow, COL_FULLPATH].Value;
                    sheet.Cells[nRefRow, 4].Value = Messages.Message(IsDirectory ? 10104 : 10105);
                    sheet.Cells[nRefRow, 5].Value = strPermission;
                    sheet.Cells[nRefRow, 6].Value = strGrant;
                    if (AuthorityText.HasDeny(strPermission))
                        sheet.Cells[nRefRow, 7].Value = AuthorityText.SYMBOL_DENY;
                    // Sheet rows are zero-based and A1 references one-based, so row 10 links to
                    // "A11".
                    string strRowRef = (nRow + 1).ToString();
                    sheet.Cells[nRefRow, 8].Formula = "=HYPERLINK(\"#" + strSheetPrefix + "A" + strRowRef + "\"," + strRowRef + ")";
                    nRefRow++;
                }
                if (result.IsTruncated)
                    break;
            }
            if (result.IsTruncated)
            {
                sheet.Cells[1, 0].Value = Messages.Message(10093) + nMaxRows;
                sheet.Cells[1, 0].Font.Color = Color.Red;
            }

            // With no entries the last row is the header, so the filter still covers one row.
            int nLastRow = Math.Max(nRefRow - 1, ROW_HEADER);
            sheet.Cells[ROW_HEADER, 0, nLastRow, 8].AutoFilter();

            int[] listWidth = { 7, 25, 18, 60, 10, 14, 16, 8, 10 };
            for (int i = 0; i < listWidth.Length; i++)
                sheet.Cells[0, i].ColumnWidth = listWidth[i];

            if (nLastRow > ROW_HEADER)
            {
                sheet.Cells[ROW_HEADER + 1, 4, nLastRow, 8].HorizontalAlignment = XHAlign.Center;
                sheet.Cells[ROW_HEADER + 1, 5, nLastRow, 5].HorizontalAlignment = XHAlign.Left;
                XRange linkCells = sheet.Cells[ROW_HEADER + 1, 8, nLastRow, 8];
                linkCells.Font.Color = Color.Blue;
                linkCells.Font.Underline = XUnderline.Single;
            }
            sheet.WindowInfo.ScrollRow = 0;
            sheet.WindowInfo.ScrollColumn = 0;
            sheet.WindowInfo.SplitRows = ROW_HEADER + 1;
            sheet.WindowInfo.FreezePanes = true;
            fad.Cells[0, 0].Select();
            return result;
        }
    }
}
