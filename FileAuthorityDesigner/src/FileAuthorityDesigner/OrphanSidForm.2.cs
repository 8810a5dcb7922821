/*
 * A resizable form that loads a plan from a chosen file, lists the plan's items in a virtual-mode
 * grid, saves a report, and runs a removal step after a typed-code confirmation. Its state is
 * shared by all handlers: m_plan stays null until a check succeeds, and a non-null m_removedItems
 * switches the form into post-removal mode, where the grid shows the removed items and their
 * results. ShowRows picks which list the grid reads, and UpdateButtons works out which controls
 * are enabled from m_plan, m_removedItems and m_IsBusy. The async handlers run slow calls through
 * Task.Run between SetBusy(true) and SetBusy(false), and FormClosing refuses to close while a call
 * is still running. Running a new check clears the plan and post-removal mode before it analyzes
 * again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
    internal class OrphanSidForm : Form
    {
        /// <summary>
        /// These indices must match the order of the headers and widths arrays in InitGrid, because
        /// grid_CellValueNeeded uses them to pick each cell's value.
        /// </summary>
        private const int COLUMN_No = 0;
        private const int COLUMN_Remove = 1;
        private const int COLUMN_Status = 2;
        private const int COLUMN_FullPath = 3;
        private const int COLUMN_Type = 4;
        private const int COLUMN_Target = 5;
        private const int COLUMN_Permission = 6;
        private const int COLUMN_Grant = 7;
        private const int COLUMN_Deny = 8;
        private const int COLUMN_Sid = 9;

        private OrphanSid.Plan m_plan;
        /// <summary>
        /// This is the list the virtual grid reads, row by row. ShowRows replaces it and never
        /// edits it in place.
        /// </summary>
        private List<OrphanSid.Item> m_rows = new List<OrphanSid.Item>();
        /// <summary>
        /// When this is non-null, the form is in post-removal mode: the grid shows these items, the
        /// remove column shows per-item results, and removal and the filter checkbox are disabled.
        /// </summary>
        private List<OrphanSid.Item> m_removedItems;
        /// <summary>
        /// This holds the result of the last removal and is passed to the report writer when
        /// saving.
        /// </summary>
        private OrphanSid.Result m_removeResult;
        /// <summary>
        /// This is true while a worker task runs. It disables controls and blocks closing the form.
        /// </summary>
        private bool m_IsBusy;

        private readonly TextBox m_textBoxOutput = new TextBox();
        private readonly Button m_buttonBrowse = new Button();
        private readonly Button m_buttonCheck = new Button();
        private readonly Label m_labelSummary = new Label();
        private readonly CheckBox m_checkBoxRemovableOnly = new CheckBox();
        private readonly DataGridView m_grid = new DataGridView();
        private readonly Button m_buttonSave = new Button();
        private readonly Button m_buttonRemove = new Button();
        private readonly Button m_buttonClose = new Button();

        public OrphanSidForm()
        {
            Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10216);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(900, 600);
            this.MinimumSize = new Size(700, 420);

            // The description label is anchored left and right so that it widens with the form.
            UIStyle.AddDescription(this, Weldaria.Common.Object.TorvoLio_MessageManager.Message(10227), new Rectangle(12, 12, 876, 40)).Anchor =
                AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            Label labelOutput = new Label();
            labelOutput.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10189);
            labelOutput.Location = new Point(12, 66);
            labelOutput.Size = new Size(130, 18);
            this.Controls.Add(labelOutput);

            m_textBoxOutput.Location = new Point(145, 63);
            m_textBoxOutput.Size = new Size(555, 20);
            m_textBoxOutput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Controls.Add(m_textBoxOutput);

            m_buttonBrowse.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10159);
            m_buttonBrowse.Location = new Point(706, 62);
            m_buttonBrowse.Size = new Size(82, 23);
            m_buttonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);
            this.Controls.Add(m_buttonBrowse);

            m_buttonCheck.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10228);
            m_buttonCheck.Location = new Point(798, 61);
            m_buttonCheck.Size = new Size(90, 25);
            m_buttonCheck.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonCheck.Click += new EventHandler(this.buttonCheck_Click);
            this.Controls.Add(m_buttonCheck);

            m_labelSummary.Location = new Point(12, 96);
            m_labelSummary.Size = new Size(876, 36);
            m_labelSummary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Controls.Add(m_labelSummary);

            m_checkBoxRemovableOnly.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10232);
            m_checkBoxRemovableOnly.Location = new Point(12, 134);
            m_checkBoxRemovableOnly.AutoSize = true;
            // Toggling the filter only reselects rows from the current plan. It does not run the
            // analysis again.
            m_checkBoxRemovableOnly.CheckedChanged += (sender, e) => ShowRows();
            this.Controls.Add(m_checkBoxRemovableOnly);

            this.InitGrid();

            m_buttonSave.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10230);
            m_buttonSave.Location = new Point(12, 562);
            m_buttonSave.Size = new Size(160, 27);
            m_buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonSave.Click += new EventHandler(this.buttonSave_Click);
            this.Controls.Add(m_buttonSave);

            m_buttonRemove.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10229);
            m_buttonRemove.Location = new Point(682, 562);
            m_buttonRemove.Size = new Size(110, 27);
            m_buttonRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_buttonRemove.Click += new EventHandler(this.buttonRemove_Click);
            this.Controls.Add(m_buttonRemove);

            m_buttonClose.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10165);
            m_buttonClose.Location = new Point(798, 562);
            m_buttonClose.Size = new Size(90, 27);
            m_buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_buttonClose.Click += (sender, e) => Close();
            this.Controls.Add(m_buttonClose);

            // Enter runs a check, and Escape closes the form unless the form is busy.
            this.AcceptButton = m_buttonCheck;
            this.CancelButton = m_buttonClose;
            UIStyle.ApplyToForm(this, m_buttonCheck);
            // Closing is blocked while busy even from the title bar or Alt+F4. The close button is
            // also disabled through UpdateButtons.
            this.FormClosing += (sender, e) =>
            {
                if (m_IsBusy)
                {
                    e.Cancel = true;
                }
            };
            // No plan exists yet, so this starts with save, remove and the filter checkbox
            // disabled.
            this.UpdateButtons();
        }

        private void InitGrid()
        {
            m_grid.Location = new Point(12, 158);
            m_grid.Size = new Size(876, 394);
            m_grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // In virtual mode the grid stores no cell data. Each visible cell is requested through
            // CellValueNeeded and read from m_rows by row index.
            m_grid.VirtualMode = true;
            m_grid.ReadOnly = true;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.AllowUserToResizeRows = false;
            m_grid.RowHeadersVisible = false;
            m_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_grid.BackgroundColor = SystemColors.Window;
            m_grid.BorderStyle = BorderStyle.FixedSingle;
            m_grid.EnableHeadersVisualStyles = false;
            m_grid.ColumnHeadersDefaultCellStyle.BackColor = AuthorityOutput.HeaderBack;
            m_grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            m_grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            // This falls back to the form's font when GetUIFont returns null.
            m_grid.Font = UIStyle.GetUIFont(9F) ?? this.Font;

            string[] headers =
            {
                "No",
                Msg(10234),
                Msg(10206),
                Msg(10098),
                Msg(10099),
                Msg(10142),
                Msg(10100),
                Msg(10101),
                Msg(10102),
                "SID",
            };
            // There are ten widths, one for each header and in the same order.
            int[] widths = { 45, 90, 90, 300, 70, 55, 80, 90, 45, 290 };
            for (int i = 0; i < headers.Length; i++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = headers[i];
                column.Width = widths[i];
                // Sorting is turned off because the rows always follow the order of m_rows, and
                // the No column is computed from the row index.
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                m_grid.Columns.Add(column);
            }
            m_grid.CellValueNeeded += new DataGridViewCellValueEventHandler(this.grid_CellValueNeeded);
            this.Controls.Add(m_grid);
        }

        private void grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // This guards against a repaint that asks for a row beyond m_rows while RowCount and
            // the list are out of step.
            if (e.RowIndex >= m_rows.Count)
            {
                return;
            }
            OrphanSid.Item item = m_rows[e.RowIndex];
            switch (e.ColumnIndex)
            {
                case COLUMN_No:
                    // The numbering is 1-based, so row index 0 shows 1.
                    e.Value = e.RowIndex + 1;
                    break;
                case COLUMN_FullPath:
                    e.Value = item.Entry.FullPath;
                    break;
                case COLUMN_Type:
                    e.Value = Msg(item.Entry.IsDirectory ? 10104 : 10105);
                    break;
                case COLUMN_Target:
                    e.Value = Msg(item.IsOwner ? 10133 : 10132);
                    break;
                case COLUMN_Sid:
                    e.Value = item.Sid;
                    break;
                case COLUMN_Status:
                    e.Value = OrphanSid.StatusText(m_plan, item);
                    break;
                case COLUMN_Permission:
                    e.Value = item.Permission;
                    break;
                case COLUMN_Grant:
                    e.Value = item.Grant;
                    break;
                case COLUMN_Deny:
                    // A deny entry shows a circle mark, and anything else shows a blank cell.
                    e.Value = item.Deny ? "○" : "";
                    break;
                // This column changes meaning with the mode: after removal it shows each item's
                // result, and before removal it shows a mark when the plan reports the item as
                // removable. ShowRows switches the header to match.
                case COLUMN_Remove:
                    if (m_removedItems != null)
                    {
                        e.Value = item.Result;
                    }
                    else
                    {
                        e.Value = m_plan.IsRemovable(item) ? "○" : "";
                    }
                    break;
            }
        }

        /// <summary>
        /// The row source is chosen in this order. With no plan, the list is empty. In post-removal
        /// mode, it is the removed items. With the filter checked, it is the removable subset.
        /// Otherwise it is all plan items.
        /// </summary>
        private void ShowRows()
        {
            if (m_plan == null)
            {
                m_rows = new List<OrphanSid.Item>();
            }
            else if (m_removedItems != null)
            {
                m_rows = m_removedItems;
            }
            else if (m_checkBoxRemovableOnly.Checked)
            {
                m_rows = OrphanSid.RemovableItems(m_plan);
            }
            else
            {
                m_rows = m_plan.Items;
            }
            m_grid.Columns[COLUMN_Remove].HeaderText = Msg(m_removedItems != null ? 10207 : 10234);
            // Dropping to zero rows first throws away the existing rows and selection, so a new
            // list of the same length is rebuilt rather than kept. Invalidate then repaints, which
            // requests the cell values again.
            m_grid.RowCount = 0;
            m_grid.RowCount = m_rows.Count;
            m_grid.Invalidate();
        }

        private void UpdateButtons()
        {
            // The save button's caption depends on whether the report will cover the removed items
            // or the plan.
            m_buttonSave.Text = Msg(m_removedItems != null ? 10231 : 10230);
            m_buttonSave.Enabled = !m_IsBusy && m_plan != null;
            // Removal is offered once per check: it needs a plan with at least one removable rule,
            // and it is disabled for good in post-removal mode until the next check.
            m_buttonRemove.Enabled = !m_IsBusy && m_plan != null && m_removedItems == null && m_plan.RemovableRules > 0;
            m_checkBoxRemovableOnly.Enabled = !m_IsBusy && m_plan != null && m_removedItems == null;
            m_textBoxOutput.Enabled = !m_IsBusy;
            m_buttonBrowse.Enabled = !m_IsBusy;
            m_buttonCheck.Enabled = !m_IsBusy;
            m_buttonClose.Enabled = !m_IsBusy;
        }

        /// <summary>
        /// A null status leaves the summary label unchanged, while an empty string clears it.
        /// </summary>
        private void SetBusy(bool IsBusy, string strStatus)
        {
            m_IsBusy = IsBusy;
            if (strStatus != null)
            {
                m_labelSummary.Text = strStatus;
            }
            this.Cursor = IsBusy ? Cursors.WaitCursor : Cursors.Default;
            this.UpdateButtons();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Msg(10164);
                // The dialog opens at the file already in the text box, if there is one.
                OrphanSidForm.SetInitialFile(dialog, m_textBoxOutput.Text);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_textBoxOutput.Text = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// An empty path leaves the dialog at its defaults. An ArgumentException thrown by the Path
        /// methods for a malformed path is ignored for the same result.
        /// </summary>
        private static void SetInitialFile(FileDialog dialog, string strPath)
        {
            if (strPath == "")
            {
                return;
            }
            try
            {
                dialog.InitialDirectory = Path.GetDirectoryName(strPath);
                dialog.FileName = Path.GetFileName(strPath);
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// The plan, post-removal mode and grid are cleared before the analysis, so stale rows
        /// never show during or after a failed check. On failure, m_plan stays null and the finally
        /// block resets busy with an empty summary, which clears the label.
        /// </summary>
        private async void buttonCheck_Click(object sender, EventArgs e)
        {
            string strOutput = m_textBoxOutput.Text.Trim();
            if (strOutput == "")
            {
                Weldaria.Win.Class.TorvoLio_Message.Show(this, Msg(10223), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            m_plan = null;
            m_removedItems = null;
            this.ShowRows();
            this.SetBusy(IsBusy: true, Msg(10240));
            string strSummary = "";
            try
            {
                // The trimmed path is captured in a local variable, so the worker thread never
                // touches the text box, and the UI stays responsive while the analysis runs.
                m_plan = await Task.Run(() => OrphanSid.Analyze(strOutput));

                // With no items, this shows a single message. Otherwise it formats the item count,
                // the removable rule count and the removable path count.
                strSummary = m_plan.Items.Count == 0 ? Msg(10208) :
                    string.Format(Msg(10233), m_plan.Items.Count.ToString("N0"), m_plan.RemovableRules.ToString("N0"), m_plan.RemovablePaths.ToString("N0"));
            }
            catch (Exception ex) 
            {
                Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("OrphanSidForm.Check", ex);
                Weldaria.Win.Class.TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            finally
            {
                this.SetBusy(IsBusy: false, strSummary);
                this.ShowRows();
            }
        }

        /// <summary>
        /// The save dialog is shown before going busy, so cancelling it leaves the form untouched.
        /// Save is only enabled when m_plan is set, so m_plan.Items is available here.
        /// </summary>
        private async void buttonSave_Click(object sender, EventArgs e)
        {
            string strReport;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = Msg(10164);
                OrphanSidForm.SetInitialFile(dialog, this.DefaultReportPath());
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                strReport = dialog.FileName;
            }

            string strSummary = m_labelSummary.Text;
            this.SetBusy(IsBusy: true, Msg(10160));
            try
            {
                // The fields are copied into locals before Task.Run, so the worker uses a fixed
                // snapshot and never reads the form's fields.
                OrphanSid.Plan plan = m_plan;
                List<OrphanSid.Item> items = m_removedItems ?? m_plan.Items;
                bool isRemoved = m_removedItems != null;
                // Before any removal, the writer receives an empty Result object instead of null.
                OrphanSid.Result result = m_removeResult ?? new OrphanSid.Result();
                await Task.Run(() => OrphanSid.Write(plan, items, isRemoved, result, strReport));
                // Busy is cleared before AskOpen so the form is usable behind the question box.
                // The finally block repeats this, which does no harm.
                this.SetBusy(IsBusy: false, strSummary);
                this.AskOpen(Msg(10242) + Environment.NewLine + strReport, strReport);
            }
            catch (Exception ex)
            {
                Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("OrphanSidForm.Save", ex);
                Weldaria.Win.Class.TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                this.SetBusy(IsBusy: false, strSummary);
            }
        }

        /// <summary>
        /// The name is tagged with the mode and a timestamp in the yyyyMMdd_HHmmss format, and it
        /// is placed in the directory of the plan's source file. If that directory cannot be worked
        /// out, for example because the path is missing or invalid, only the bare file name is
        /// returned.
        /// </summary>
        private string DefaultReportPath()
        {
            string strName = (m_removedItems != null ? "DeletedAccounts_Removed_" : "DeletedAccounts_") +
                DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx";
            try
            {
                return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(m_plan.Output.FilePath)), strName);
            }
            catch (Exception)
            {
                return strName;
            }
        }

        /// <summary>
        /// The report is opened only when the user answers Yes. Process.Start is given the report
        /// path.
        /// </summary>
        private void AskOpen(string strMessage, string strReport)
        {
            if (Weldaria.Win.Class.TorvoLio_Message.Show(this, strMessage + Environment.NewLine + Msg(10162), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                Process.Start(strReport);
            }
        }

        /// <summary>
        /// First the license is checked, then the user must confirm with the typed code. The
        /// removable list is taken before Remove runs, and it becomes the post-removal rows.
        /// </summary>
        private async void buttonRemove_Click(object sender, EventArgs e)
        {
            if (!LicenseCheck.CheckLicStatus(this))
            {
                return;
            }
            using (OrphanSidConfirmForm confirm = new OrphanSidConfirmForm(m_plan.RemovablePaths, m_plan.RemovableRules))
            {
                if (confirm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
            }

            OrphanSid.Plan plan = m_plan;
            List<OrphanSid.Item> removing = OrphanSid.RemovableItems(plan);
            this.SetBusy(IsBusy: true, Msg(10241));
            string strSummary = m_labelSummary.Text;
            try
            {
                // The result is stored before post-removal mode is set. If Remove throws,
                // m_removedItems stays null and the form stays in pre-removal mode.
                m_removeResult = await Task.Run(() => OrphanSid.Remove(plan));
                m_removedItems = removing;

                // After a removal, a report is always written beside the source file, with no save
                // dialog.
                string strReport = DefaultReportPath();
                OrphanSid.Result ret = m_removeResult;
                // A report failure is only logged, because the removal has already happened. The
                // summary is then formatted without a path, and a warning is shown instead of the
                // offer to open the file.
                try
                {
                    await Task.Run(() => OrphanSid.Write(plan, removing, true, ret, strReport));
                    // The summary lists the removed count, the error count and the report path.
                    strSummary = string.Format(Msg(10238), ret.Removed.ToString("N0"), ret.Errors.ToString("N0"), strReport);
                }
                catch (Exception ex)
                {
                    Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("OrphanSidForm.RemoveReport", ex);
                    strSummary = string.Format(Msg(10243), ret.Removed.ToString("N0"), ret.Errors.ToString("N0"));
                    strReport = null;
                }
                // Busy is cleared and the rows are refreshed before the dialogs, so the grid
                // already shows the results while the message is open.
                this.SetBusy(IsBusy: false, strSummary);
                this.ShowRows();
                if (strReport != null)
                {
                    this.AskOpen(Msg(10244) + Environment.NewLine + strSummary, strReport);
                }
                else
                {
                    Weldaria.Win.Class.TorvoLio_Message.Show(this, strSummary, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("OrphanSidForm.Remove", ex);
                Weldaria.Win.Class.TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                this.SetBusy(IsBusy: false, strSummary);
                this.ShowRows();
            }
        }

        /// <summary>
        /// This is a shorthand for message lookup, used for the captions, headers and status texts.
        /// </summary>
        private static string Msg(int nMessageID)
        {
            return Weldaria.Common.Object.TorvoLio_MessageManager.Message(nMessageID);
        }
    }
}
