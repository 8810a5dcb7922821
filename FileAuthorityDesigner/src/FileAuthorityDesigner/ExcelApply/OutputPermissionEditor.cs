/*
 * Lets the user edit the authority cells of the FAD sheet in an output workbook, then apply only
 * those edits. A view raises an edit request per cell. The handler reads the row's path, kind and
 * right name and the column's subject under a shared lock, shows PermissionEditForm, writes the
 * new text back with a highlight color, and records which path and subject changed. The button
 * shows the edit count. Clicking it writes the whole workbook to a temporary file and opens
 * ExcelApplyForm limited to the edited subjects. SetReady(true) is needed before edits or the
 * button are enabled, and SetReady(false) discards the recorded edits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.ExcelApply
{
    /// <summary>
    ///     Edits the authority text in the output table itself.
    ///     The edited output table is then written to a temporary file and applied with
    ///     ExcelApplyForm.
    ///     The owning forms keep the button's position and Visible state; this only drives
    ///     its caption, enabling and click handler.
    /// </summary>
    internal sealed class OutputPermissionEditor
    {
        /// <summary>
        /// Background given to edited cells so that changed cells stand out in the view.
        /// </summary>
        private static readonly Color EditedColor = Color.FromArgb(255, 242, 204);

        private static String Msg(Int32 n)
        {
            return Messages.Message(n);
        }

        private readonly Form m_owner;
        private readonly Func<XWorkbook> m_getWorkbook;
        /// <summary>
        /// Lock shared with the owning form. Every read or write of workbook cells here is done
        /// while holding it.
        /// </summary>
        private readonly Object m_syncRoot;
        private readonly Button m_button;
        /// <summary>
        /// Maps an edited cell to its path-and-subject key. The row sits above bit 20 and the
        /// column in the low 20 bits, so re-editing a cell replaces its entry. Example: row 10,
        /// column 60 gives (10 &lt;&lt; 20) | 60 = 10485820.
        /// </summary>
        private readonly Dictionary<Int64, String> m_edited = new Dictionary<Int64, String>();
        private XSheetView m_view;
        private Boolean m_IsReady;
        /// <summary>
        /// When not empty, the row-without-authority check runs before an edit.
        /// </summary>
        private String m_strIncompleteMark = "";

        #region Constructor

        /// <summary>
        /// The button's click is wired once here, and its caption and enabling are set at once from
        /// the current, not-ready state.
        /// </summary>
        public OutputPermissionEditor(Form owner, Func<XWorkbook> getWorkbook,
                                      Object syncRoot, Button button)
        {
            m_owner = owner;
            m_getWorkbook = getWorkbook;
            m_syncRoot = syncRoot;
            m_button = button;
            m_button.Click += button_Click;
            UpdateButton();
        }

        #endregion

        #region Control

        /// <summary>
        ///     Moves the edit handler to the given view.
        /// </summary>
        public void Attach(XSheetView view)
        {
            // Unsubscribing from the previous view keeps a cell edit from being handled twice.
            // Null or the same view is ignored.
            if (view == null || view == m_view)
            {
                return;
            }
            if (m_view != null)
            {
                m_view.CellEditRequested -= view_CellEditRequested;
            }
            m_view = view;
            m_view.CellEditRequested += view_CellEditRequested;
        }

        public void SetReady(Boolean IsReady)
        {
            SetReady(IsReady, "");
        }

        /// <param name="strIncompleteMark">
        ///     When not empty, editing a row without any authority text is blocked.
        /// </param>
        public void SetReady(Boolean IsReady, String strIncompleteMark)
        {
            m_IsReady = IsReady;
            m_strIncompleteMark = strIncompleteMark ?? "";
            // Becoming not ready drops all recorded edits, so the count restarts at zero.
            if (!IsReady)
            {
                m_edited.Clear();
            }
            UpdateButton();
        }

        public void UpdateText()
        {
            UpdateButton();
        }

        private void UpdateButton()
        {
            var count = m_edited.Count;
            m_button.Text = count == 0 ? Msg(10590) : String.Format(Msg(10605), count);
            // Enabled only when ready and the workbook now returned has a sheet named FAD. The
            // workbook is fetched afresh on each update.
            m_button.Enabled = m_IsReady && FadSheet(m_getWorkbook()) != null;
        }

        private static XSheet FadSheet(XWorkbook workbook)
        {
            if (workbook == null)
            {
                return null;
            }
            foreach (XSheet sheet in workbook.Worksheets)
            {
                if (sheet.Name == "FAD")
                {
                    return sheet;
                }
            }
            return null;
        }

        private static String Text(Object value)
        {
            return value == null ? "" : value.ToString().Trim();
        }

        #endregion

        #region Event

        private void view_CellEditRequested(Object sender, XCellEventArgs e)
        {
            // Only cells on the FAD sheet with row index 8 or more and column 57 or more are
            // editable. Row 7 of each such column holds its subject.
            if (!m_IsReady || e.Sheet == null || e.Sheet.Name != "FAD"
                || e.Row < 8 || e.Column < 57)
            {
                return;
            }

            var lockTaken = false;
            String subject;
            String path;
            String kind;
            String rightName;
            String currentText;
            var incomplete = false;
            try
            {
                // Cell values are copied out under the lock, and the lock is released before any
                // dialog opens, so it is never held while waiting for the user.
                System.Threading.Monitor.Enter(m_syncRoot, ref lockTaken);
                subject = Text(e.Sheet.Cells[7, e.Column].Value);
                // Column 41 holds the path, 42 the right name and 43 the kind. Kind F is passed to
                // the edit form as a flag.
                path = AuthorityOutput.ToPathText(e.Sheet.Cells[e.Row, 41].Value);
                kind = Text(e.Sheet.Cells[e.Row, 43].Value);
                rightName = Text(e.Sheet.Cells[e.Row, 42].Value);
                currentText = Text(e.Sheet.Cells[e.Row, e.Column].Value);
                if (m_strIncompleteMark != "")
                {
                    incomplete = IsRowWithoutAuthority(e.Sheet, e.Row);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(m_syncRoot);
                }
            }
            // A column without a subject, or a row without a path or right name, is not an
            // editable cell.
            if (subject == "" || path == "" || rightName == "")
            {
                return;
            }

            if (incomplete)
            {
                MessageDialog.Show(m_owner, Msg(11011), Msg(10592),
                                   MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The part after ';' is shown in parentheses after the name.
            var displayName = subject;
            var indexOfParen = subject.IndexOf(';');
            if (indexOfParen >= 0)
            {
                var suffix = subject.Substring(indexOfParen + 1).Trim();
                // Example: subject "abc;x" shows as "abc（x）". With nothing after the semicolon,
                // only "abc" is shown.
                displayName = subject.Substring(0, indexOfParen) + (suffix.Length > 0 ? "（" + suffix + "）" : "");
            }

            PermissionEditForm form;
            try
            {
                // The form may refuse its input with ArgumentException. The message is then shown
                // as information and nothing is edited.
                form = new PermissionEditForm(path, kind == "F", displayName, currentText);
            }
            catch (ArgumentException exception)
            {
                MessageDialog.Show(m_owner, exception.Message, Msg(10592),
                                   MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (form)
            {
                if (form.ShowDialog(m_owner) != DialogResult.OK)
                {
                    return;
                }
                // Cancel, or an unchanged text, records no edit.
                if (form.CellText == currentText)
                {
                    return;
                }

                lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(m_syncRoot, ref lockTaken);
                    var cell = e.Sheet.Cells[e.Row, e.Column];
                    // Empty text clears the cell to null rather than storing an empty string.
                    cell.Value = form.CellText.Length == 0 ? (Object)null : form.CellText;
                    cell.Interior.Color = EditedColor;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(m_syncRoot);
                    }
                }
            }

            // The recorded key uses the subject without the part after ';'.
            var finalText = indexOfParen >= 0 ? subject.Substring(0, indexOfParen) : subject;
            m_edited[((Int64)e.Row << 20) | (UInt32)e.Column] = ExcelApplyPlan.CellKey(path, finalText);

            if (m_view != null)
            {
                m_view.RefreshView();
            }
            UpdateButton();
        }

        /// <summary>
        ///     True when the row has neither authority text nor any permission cell filled.
        /// </summary>
        private static Boolean IsRowWithoutAuthority(XSheet sheet, Int32 nRow)
        {
            // Column 56 is checked first. Then the permission columns from 57 are scanned until
            // the first one whose row-7 subject is empty, with 10057 as an upper bound.
            if (Text(sheet.Cells[nRow, 56].Value) != "")
            {
                return false;
            }
            for (var column = 57; column <= 10057; column++)
            {
                if (Text(sheet.Cells[7, column].Value) == "")
                {
                    break;
                }
                if (Text(sheet.Cells[nRow, column].Value) != "")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///     The edited output table is written under %TEMP%\FAD and applied from there.
        /// </summary>
        private void button_Click(Object sender, EventArgs e)
        {
            // Checks run in order: a missing FAD sheet returns silently, while having no edits or
            // IsOverExcelLimit each show a message and stop.
            var workbook = m_getWorkbook();
            if (FadSheet(workbook) == null)
            {
                return;
            }
            if (m_edited.Count == 0)
            {
                MessageDialog.Show(m_owner, Msg(11008), Msg(10475),
                                   MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (workbook.IsOverExcelLimit)
            {
                MessageDialog.Show(m_owner, Msg(10606), Msg(10475),
                                   MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var cursor = m_owner.Cursor;
            m_owner.Cursor = Cursors.WaitCursor;
            var lockTaken = false;
            String tempFile;
            try
            {
                var tempFolder = Path.Combine(Path.GetTempPath(), "FAD");
                Directory.CreateDirectory(tempFolder);
                // Old temporary copies are pruned first: files matching OutputEdit_*.xlsx last
                // written more than 7 days ago are deleted.
                foreach (var strOld in Directory.GetFiles(tempFolder, "OutputEdit_*.xlsx"))
                {
                    try
                    {
                        if (File.GetLastWriteTime(strOld) < DateTime.Now.AddDays(-7))
                        {
                            File.Delete(strOld);
                        }
                    }
                    catch (Exception)
                    {
                        // The file is still in use; leave it.
                    }
                }
                tempFile = Path.Combine(tempFolder,
                                        "OutputEdit_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx");
                // The lock is taken only for the write itself, after the folder is prepared and
                // the file name is ready.
                System.Threading.Monitor.Enter(m_syncRoot, ref lockTaken);
                XlsxWriter.Write(workbook, tempFile);
            }
            catch (Exception exception)
            {
                FADLog.Error("OutputPermissionEditor.Write", exception, 252, "button_Click", "C:\\work\\rel3032\\FileAuthorityDesigner_v3_dnf45\\FAD\\ExcelApply\\OutputPermissionEditor.cs");
                MessageDialog.Show(m_owner, exception.Message, Msg(10475),
                                   MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(m_syncRoot);
                }
                m_owner.Cursor = cursor;
            }

            // Only the subjects whose text was edited may be applied.
            var subjects = new HashSet<String>(m_edited.Values, StringComparer.OrdinalIgnoreCase);

            Boolean IsApplied;
            // ExcelApplyForm reads the temporary file. Only its IsApplied result afterwards
            // decides whether success is reported.
            using (var form = new ExcelApplyForm(tempFile, true, subjects))
            {
                form.ShowDialog(m_owner);
                IsApplied = form.IsApplied;
            }
            if (IsApplied)
            {
                MessageDialog.Show(m_owner, Msg(10607), Msg(10475),
                                   MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion
    }
}
