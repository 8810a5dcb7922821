using System;
using System.Collections;
using Weldaria.Common.Object;
using Weldaria.Common.SpreadGear;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;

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
                // Inclusive last column: starting at column 2 with 5 accounts gives 2+5-1 = 6.
                j = nColumn_Start+nCount-1;
            }
            return j;
        }

        public static void SortNtAccount(WorkbookView wbv, TorvoLio_SpreadGearWorkSheetInfo wsInfo, SortOrientation sortOrientation, int nRow_Start, int nColumn_Start, int nColumnEnd)
        {
            // The workbook view lock must be held while the sheet is changed; the finally block
            // releases it even when the sort throws.
            wbv.GetLock();
            try
            {
                int nColumnCount = wsInfo.IDX_RowCount + wsInfo.ntemplateHeaderRangeRowCount;
                // Sort only when the range spans more than one row or column in the sort
                // direction; otherwise leave the sheet as is.
                if (sortOrientation == SortOrientation.Rows && nRow_Start < nColumnCount
                    || sortOrientation == SortOrientation.Columns && nColumn_Start < nColumnEnd)
                {
                    IRange I_Range_ntAccount = wsInfo.listWorkSheet.Cells[nRow_Start, nColumn_Start, nColumnCount, nColumnEnd];
                    // Key indexes are offsets within the range, so the first three rows or columns
                    // hold the sort fields.
                    SortKey SortKeyFirst = new SortKey(SortNtAccountKey1, SortOrder.Ascending, SortDataOption.Normal);
                    SortKey SortKeySecond = new SortKey(SortNtAccountKey2, SortOrder.Ascending, SortDataOption.Normal);
                    SortKey SortKeyThird = new SortKey(SortNtAccountKey3, SortOrder.Ascending, SortDataOption.Normal);
                    I_Range_ntAccount.Sort(sortOrientation, false, SortKeyFirst, SortKeySecond, SortKeyThird);
                }
            }
            catch (Exception ex)
            {
                // The original error is kept as the inner exception under the standard message.
                throw new Exception(TorvoLio_MessageManager.Message(421), ex);
            }
            finally
            {
                wbv.ReleaseLock();
            }
        }
	}
}
