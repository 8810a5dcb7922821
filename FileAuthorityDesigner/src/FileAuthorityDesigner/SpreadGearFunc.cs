/*
 * Sorts a rectangular block of a worksheet in place, reordering either its rows or its columns by
 * the block's first three lines. GetColumnEnd derives the block's last column index from the
 * number of entries in a hashtable, capped by a maximum. SortNtAccount copies every value and
 * style of the block into arrays and orders line indexes with CompareKey, which ranks values
 * through Rank and compares numbers through Number. It then writes the arrays back in the new
 * order and rethrows any failure wrapped with a message from Messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner
{
    class SpreadGearFunc
    {
        private const int SortNtAccountKey1 = 0;//第1排序字段：每个SID的住行部门代码；
        private const int SortNtAccountKey2 = 1;//第2排序字段：每个SID的岗位级别代码；
        private const int SortNtAccountKey3 = 2;//第3排序字段：每个SID的岗位代码；
        //获取列维数
        public static int GetColumnEnd(Hashtable htUserSids, int nColumn_Start, int nColumnMax)
        {
            int j = 0;
            int nCount = htUserSids.Count;
            if (htUserSids.Count >= nColumnMax)//超过Excel最大列数
            {
                j = nColumn_Start + nColumnMax;
            }
            else
            {
                // Example: a start of 5 and 3 entries give 7; a count at or above the maximum
                // gives the start plus the maximum.
                j = nColumn_Start+nCount-1;
            }
            return j;
        }

        /// <summary>
        /// Sorts the range [nRow_Start..IDX_RowCount+header rows] × [nColumn_Start..nColumnEnd]:
        /// its rows by the values of the range's first three columns, or its columns by the values
        /// of its first three rows, ascending. Each cell keeps its style with its value; blank keys
        /// sort last, and equal keys keep their order.
        /// </summary>
        public static void SortNtAccount(XSheetInfo wsInfo, XSortOrientation sortOrientation, int nRow_Start, int nColumn_Start, int nColumnEnd)
        {
            try
            {
                // Despite its name, this is the block's last row index: the data row count plus
                // the template header rows.
                int nColumnCount = wsInfo.IDX_RowCount + wsInfo.ntemplateHeaderRangeRowCount;
                // Sorting runs only when the block has at least two lines in the chosen
                // orientation; otherwise nothing is touched.
                if (sortOrientation == XSortOrientation.Rows && nRow_Start < nColumnCount
                    || sortOrientation == XSortOrientation.Columns && nColumn_Start < nColumnEnd)
                {
                    XSheet sheet = wsInfo.listWorkSheet;
                    bool IsRows = sortOrientation == XSortOrientation.Rows;
                    // A "line" is what gets reordered (a row or a column), and a "cell" is a
                    // position along it; for example, Rows over rows 3..10 and columns 2..5 gives
                    // 8 lines of 4 cells.
                    int nLineStart = IsRows ? nRow_Start : nColumn_Start, nLineEnd = IsRows ? nColumnCount : nColumnEnd;
                    int nCellStart = IsRows ? nColumn_Start : nRow_Start, nCellEnd = IsRows ? nColumnEnd : nColumnCount;
                    int nLines = nLineEnd - nLineStart + 1, nCells = nCellEnd - nCellStart + 1;
                    var values = new object[nLines, nCells];
                    var styles = new int[nLines, nCells];
                    for (int i = 0; i < nLines; i++)
                        for (int j = 0; j < nCells; j++)
                        {
                            int nRow = IsRows ? nLineStart + i : nCellStart + j, nColumn = IsRows ? nCellStart + j : nLineStart + i;
                            XRow row = sheet.GetRow(nRow);
                            // A missing row reads as a null value and a style of -1, so its cells
                            // rank as blanks.
                            values[i, j] = row != null ? row.GetValue(nColumn) : null;
                            styles[i, j] = row != null ? row.GetStyle(nColumn) : -1;
                        }
                    // Key indexes are offsets within the range, so the first three rows or columns
                    // hold the sort fields. A stable order: ties keep their line number order.
                    int[] keys = { SortNtAccountKey1, SortNtAccountKey2, SortNtAccountKey3 };
                    var order = new List<int>();
                    for (int i = 0; i < nLines; i++) order.Add(i);
                    order.Sort((a, b) =>
                    {
                        foreach (int k in keys)
                        {
                            // In a block narrower than three cells, only the keys that fit are
                            // compared.
                            if (k >= nCells) break;
                            int n = CompareKey(values[a, k], values[b, k]);
                            if (n != 0) return n;
                        }
                        // List.Sort is not stable by itself, so the original index breaks ties.
                        return a.CompareTo(b);
                    });
                    for (int i = 0; i < nLines; i++)
                        for (int j = 0; j < nCells; j++)
                        {
                            int nRow = IsRows ? nLineStart + i : nCellStart + j, nColumn = IsRows ? nCellStart + j : nLineStart + i;
                            // All values are read before any is written, so moving a line never
                            // overwrites a source cell that is still to be copied.
                            sheet.SetValue(nRow, nColumn, values[order[i], j]);
                            // A -1 style is applied only where the target row exists, so a missing
                            // row gets a style only if the moved cell carried one.
                            if (styles[order[i], j] >= 0 || sheet.GetRow(nRow) != null)
                                sheet.SetStyle(nRow, nColumn, styles[order[i], j]);
                        }
                }
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception.
                throw new Exception(Messages.Message(421), ex);
            }
        }

        /// <summary>Ascending as a spreadsheet sorts: numbers, then text (ignoring case), then logical values; blanks last.</summary>
        private static int CompareKey(object a, object b)
        {
            int nRankA = Rank(a), nRankB = Rank(b);
            if (nRankA != nRankB) return nRankA.CompareTo(nRankB);
            // Rank 0 holds both doubles and dates, so dates compare as OLE Automation numbers on
            // the same scale as plain numbers.
            if (nRankA == 0) return Number(a).CompareTo(Number(b));
            if (a is bool) return ((bool)a).CompareTo((bool)b);
            // Here both values are null or empty (rank 4, equal) or of rank 1, compared by their
            // string form.
            return a == null ? 0 : string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCultureIgnoreCase);
        }

        private static double Number(object value)
        {
            // The cast unboxes only a double; Rank sends nothing else but a DateTime here.
            return value is DateTime ? ((DateTime)value).ToOADate() : (double)value;
        }

        private static int Rank(object value)
        {
            if (value == null || (value is string && ((string)value).Length == 0)) return 4;
            if (value is double) return 0;
            if (value is DateTime) return 0;
            if (value is bool) return 2;
            return 1;
        }
	}
}
