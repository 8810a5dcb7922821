/*
 * Windows helpers for a SpreadsheetGear workbook view: one saves its first workbook through a save
 * dialog, another opens a WorkbookDesigner over it. The designer is kept in a static field, so
 * ShowWorkboook refuses to open another one while that one is visible. Methods that touch the
 * view's workbook set hold the view's lock and release it in a finally block. User-facing texts
 * come from TorvoLio_MessageManager by number.
 */
using Weldaria.Common.SpreadGear;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Weldaria.Common.Object;

namespace Weldaria.Win.Class
{
    public class TorvoLio_SpreadGearFuncWin : TorvoLio_SpreadGearFunc
    {
        /// <summary>
        /// デザイナー
        /// </summary>
        private static WorkbookDesigner m_designer;


        /// <summary>
        /// SaveFileDialogを表示して、ファイルを保存する
        /// </summary>
        /// <param name="form"></param>
        /// <param name="sgwb"></param>
        /// <param name="strPrifixFileName"></param>
        /// <returns></returns>
        public static string SaveFileDialog(Form form, WorkbookView sgwb, string strPrifixFileName)
        {
            // The view's lock is held through the empty check, the modal dialog and SaveAs; the
            // finally block releases it on every exit, including the early return when there is no
            // workbook.
            sgwb.GetLock();

            string returnStr = string.Empty;
            try
            {
                // With no workbook open, the user is told so and an empty string is returned, the
                // same value a cancelled dialog gives.
                if (sgwb.ActiveWorkbookSet.Workbooks.Count == 0)
                {
                    TorvoLio_Message.Show(form, TorvoLio_MessageManager.Message(2011), form.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return returnStr;
                }

                // The suggested name is the prefix, an underscore, the local time as
                // yyyyMMdd_HHmmss and .xlsx; for example, prefix Audit at 14:05:09 gives a name
                // ending in _140509.xlsx.
                SaveFileDialog diag = new SaveFileDialog();

                // ファイル名
                diag.FileName = strPrifixFileName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx";

                // 初期ディレクトリ
                diag.InitialDirectory = Path.GetDirectoryName(Application.ExecutablePath);

                // フィルタ
                diag.Filter = TorvoLio_MessageManager.Message(2012);

                // 見出し
                diag.Title = TorvoLio_MessageManager.Message(2013);

                diag.RestoreDirectory = true;
                diag.OverwritePrompt = true;
                if (diag.ShowDialog() == DialogResult.OK)
                {
                    returnStr = diag.FileName;
                    // Only the first workbook of the set is saved, in Open XML .xlsx format
                    // whatever extension the user typed.
                    sgwb.ActiveWorkbookSet.Workbooks[0].SaveAs(diag.FileName, SpreadsheetGear.FileFormat.OpenXMLWorkbook);

                    TorvoLio_Message.Show(form, TorvoLio_MessageManager.Message(2014) + diag.FileName + TorvoLio_MessageManager.Message(2015) + TorvoLio_MessageManager.Message(2016), form.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                diag = null;
            }
            finally
            {
                sgwb.ReleaseLock();
            }
            return returnStr;
        }

        /// <summary>
        /// デザイナーを表示しているか
        /// </summary>
        /// <returns></returns>
        private static bool IsShowWorkboook()
        {
            // Returns false when no designer has been opened yet or when the last one is no longer
            // visible.
            if (m_designer != null)
                if (m_designer.Visible)
                    return true;

            return false;
        }

        /// <summary>
        /// 表示していれば、エラーメッセージを表示
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public static bool IfShowWorkboookThenErrorMessage(Form form)
        {
            if (IsShowWorkboook())
            {
                TorvoLio_Message.Show(form, TorvoLio_MessageManager.Message(2017), form.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Excelを表示する
        /// </summary>
        /// <param name="form"></param>
        /// <param name="sgwb"></param>
        public static void ShowWorkboook(Form form, WorkbookView sgwb)
        {
            if (IsShowWorkboook())
            {
                TorvoLio_Message.Show(form, TorvoLio_MessageManager.Message(2018), form.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                // The designer opens only on a Yes answer; the prompt also shows the per-user file
                // path from TorvoLio_File. In console mode TorvoLio_Message answers Yes without
                // asking.
                if (TorvoLio_Message.Show(form, TorvoLio_MessageManager.Message(2019) + System.Environment.NewLine + System.Environment.NewLine + TorvoLio_MessageManager.Message(2020) + System.Environment.NewLine + TorvoLio_File.PerUserRoamingAndLocal_FileFullPath, form.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    sgwb.GetLock();
                    try
                    {
                        // The new designer over the view's workbook set replaces the static
                        // reference that IsShowWorkboook checks.
                        m_designer = new WorkbookDesigner(sgwb.ActiveWorkbookSet);
                        m_designer.Show(sgwb);
                    }
                    finally
                    {
                        sgwb.ReleaseLock();
                    }
                }
            }
        }
    }
}
