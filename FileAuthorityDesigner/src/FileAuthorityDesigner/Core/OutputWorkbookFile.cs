/*
 * Saves a workbook as tab-separated text when the file name ends in .tsv in any letter case, or
 * when the workbook is over the Excel limit, and as xlsx otherwise.
 */
using System.IO;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.Core
{
    internal static class OutputWorkbookFile
    {
        public static void Write(XWorkbook workbook, string strFileName)
        {
            if (string.Equals(Path.GetExtension(strFileName), ".tsv", System.StringComparison.OrdinalIgnoreCase) || workbook.IsOverExcelLimit)
            {
                XTextWriter.Write(workbook, strFileName, false);
                return;
            }

            XlsxWriter.Write(workbook, strFileName);
        }
    }
}
