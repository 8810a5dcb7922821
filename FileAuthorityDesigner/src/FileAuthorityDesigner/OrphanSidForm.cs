/*
 * Runs the orphaned-entry check, removal and report writing for one chosen permission export. A
 * check replaces the whole state: OrphanSid.Analyze runs on a worker thread and its Plan becomes
 * the data the virtual grid, the buttons and the reports read. The fields m_plan, m_removedItems
 * and m_IsBusy together decide which rows ShowRows picks and which controls UpdateButtons enables.
 * Every async handler wraps its work in SetBusy(true) and SetBusy(false), and closing is refused
 * while busy. After a removal the grid switches to the removed items with their results, and
 * Remove stays disabled until the next check clears that state.
 */
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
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
        /// These indices must follow the order of strHeaders and nWidths in InitGrid, because
        /// grid_CellValueNeeded picks the value for a cell by switching on them.
        /// </summary>
        const int COLUMN_No = 0;
        const int COLUMN_Remove = 1;
        const int COLUMN_Status = 2;
        const int COLUMN_FullPath = 3;
        const int COLUMN_Type = 4;
        const int COLUMN_Target = 5;
        const int COLUMN_Permission = 6;
        const int COLUMN_Grant = 7;
        const int COLUMN_Deny = 8;
        const int COLUMN_Sid = 9;

        /// <summary>
        /// Null until a check succeeds; the Save, Remove and filter controls stay disabled while it
        /// is null.
        /// </summary>
        OrphanSid.Plan m_plan = null;
        /// <summary>
        /// Non-null once a removal has run for the current plan; the grid, the remove column
        /// header, the Save text and the report name all switch to removal mode on this.
        /// </summary>
        List<OrphanSid.Item> m_removedItems = null;
        /// <summary>
        /// Counts from the last OrphanSid.Remove call, passed to OrphanSid.Write when a report is
        /// saved.
        /// </summary>
        OrphanSid.Result m_removeResult = null;
        bool m_IsBusy = false;
        /// <summary>
        /// The list the grid is showing now. It can be the same object as m_plan.Items or
        /// m_removedItems, so it is only read, never changed.
        /// </summary>
        List<OrphanSid.Item> m_rows = new List<OrphanSid.Item>();

        TextBox m_textBoxOutput = new TextBox();
        Button m_buttonBrowse = new Button();
        Button m_buttonCheck = new Button();
        Label m_labelSummary = new Label();
        CheckBox m_checkBoxRemovableOnly = new CheckBox();
        DataGridView m_grid = new DataGridView();
        Button m_buttonSave = new Button();
        Button m_buttonRemove = new Button();
        Button m_buttonClose = new Button();

        /// <summary>
        /// Places the controls at fixed pixel positions, with AutoScaleMode set to None; the
        /// anchors let the path box, the summary and the grid stretch as the window is resized.
        /// </summary>
        public OrphanSidForm()
        {
            Text = Messages.Message(10216);
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(900, 600);
            MinimumSize = new Size(700, 420);

            Label label = UIStyle.AddDescription(this, Msg(10227)
                , new Rectangle(12, 12, 876, 40));
            label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            Label labelOutput = new Label();
            labelOutput.Text = Messages.Message(10189);
            labelOutput.Location = new Point(12, 66);
            labelOutput.Size = new Size(130, 18);
            Controls.Add(labelOutput);

            m_textBoxOutput.Location = new Point(145, 63);
            m_textBoxOutput.Size = new Size(555, 20);
            m_textBoxOutput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_textBoxOutput);

            m_buttonBrowse.Text = Messages.Message(10159);
            m_buttonBrowse.Location = new Point(706, 62);
            m_buttonBrowse.Size = new Size(82, 23);
            m_buttonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonBrowse.Click += new EventHandler(buttonBrowse_Click);
            Controls.Add(m_buttonBrowse);

            m_buttonCheck.Text = Messages.Message(10228);
            m_buttonCheck.Location = new Point(798, 61);
            m_buttonCheck.Size = new Size(90, 25);
            m_buttonCheck.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonCheck.Click += new EventHandler(buttonCheck_Click);
            Controls.Add(m_buttonCheck);

            m_labelSummary.Location = new Point(12, 96);
            m_labelSummary.Size = new Size(876, 36);
            m_labelSummary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_labelSummary);

            m_checkBoxRemovableOnly.Text = Messages.Message(10232);
            m_checkBoxRemovableOnly.Location = new Point(12, 134);
            m_checkBoxRemovableOnly.AutoSize = true;
            // Ticking or clearing the filter only changes which list ShowRows picks; nothing is
            // analysed again.
            m_checkBoxRemovableOnly.CheckedChanged += delegate { ShowRows(); };
            Controls.Add(m_checkBoxRemovableOnly);

            InitGrid();

            m_buttonSave.Text = Messages.Message(10230);
            m_buttonSave.Location = new Point(12, 562);
            m_buttonSave.Size = new Size(160, 27);
            m_buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonSave.Click += new EventHandler(buttonSave_Click);
            Controls.Add(m_buttonSave);

            m_buttonRemove.Text = Messages.Message(10229);
            m_buttonRemove.Location = new Point(682, 562);
            m_buttonRemove.Size = new Size(110, 27);
            m_buttonRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_buttonRemove.Click += new EventHandler(buttonRemove_Click);
            Controls.Add(m_buttonRemove);

            m_buttonClose.Text = Messages.Message(10165);
            m_buttonClose.Location = new Point(798, 562);
            m_buttonClose.Size = new Size(90, 27);
            m_buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_buttonClose.Click += delegate { Close(); };
            Controls.Add(m_buttonClose);

            // Enter runs the check and Escape closes the window.
            AcceptButton = m_buttonCheck;
            CancelButton = m_buttonClose;
            UIStyle.ApplyToForm(this, m_buttonCheck);
            // Cancelling the close while busy keeps the form alive until the awaited task returns
            // and its continuation updates the controls.
            FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                if (m_IsBusy)
                {
                    e.Cancel = true;
                }
            };
            UpdateButtons();
        }

        /// <summary>
        /// The grid runs in virtual mode: it holds no cell data, only RowCount is set, and each
        /// value is pulled on demand from m_rows through CellValueNeeded. Sorting is off because
        /// the row order and the No column come from positions in m_rows.
        /// </summary>
        void InitGrid()
        {
            m_grid.Location = new Point(12, 158);
            m_grid.Size = new Size(876, 394);
            m_grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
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
            m_grid.Font = UIStyle.GetUIFont(9.0f) ?? Font;

            string[] strHeaders = new string[] {
                "No", Msg(10234), Msg(10206), Msg(10098),
                Msg(10099), Msg(10142), Msg(10100), Msg(10101),
                Msg(10102), "SID"
            };
            int[] nWidths = new int[] { 45, 90, 90, 300, 70, 55, 80, 90, 45, 290 };
            for (int n = 0; n < strHeaders.Length; n++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = strHeaders[n];
                column.Width = nWidths[n];
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                m_grid.Columns.Add(column);
            }
            m_grid.CellValueNeeded += new DataGridViewCellValueEventHandler(grid_CellValueNeeded);
            Controls.Add(m_grid);
        }

        /// <summary>
        /// Each value is computed from the item at the same index in m_rows, so the grid always
        /// reflects whichever list ShowRows chose last.
        /// </summary>
        void grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Ignores requests for rows beyond the current list, which can arrive while the row
            // count is being reset.
            if (e.RowIndex >= m_rows.Count)
            {
                return;
            }
            OrphanSid.Item item = m_rows[e.RowIndex];
            switch (e.ColumnIndex)
            {
                // The No column is 1-based: row index 0 shows 1.
                case COLUMN_No: e.Value = e.RowIndex + 1; break;
                case COLUMN_FullPath: e.Value = item.Entry.FullPath; break;
                case COLUMN_Type: e.Value = Msg(item.Entry.IsDirectory ? 10104 : 10105); break;
                case COLUMN_Target: e.Value = Msg(item.IsOwner ? 10133 : 10132); break;
                case COLUMN_Sid: e.Value = item.Sid; break;
                case COLUMN_Status: e.Value = OrphanSid.StatusText(m_plan, item); break;
                case COLUMN_Permission: e.Value = item.Permission; break;
                case COLUMN_Grant: e.Value = item.Grant; break;
                case COLUMN_Deny: e.Value = item.Deny ? "○" : ""; break;
                // Before a removal this shows a circle mark when the plan marks the item
                // removable; after a removal it shows each item's Result. m_rows has rows only
                // when a plan exists, so m_plan is set here.
                case COLUMN_Remove: e.Value = m_removedItems != null ? item.Result : (m_plan.IsRemovable(item) ? "○" : ""); break;
            }
        }

        /// <summary>
        /// Picks the rows in priority order: an empty list with no plan, the removed items after a
        /// removal (the filter is ignored), the removable items when the filter is ticked, and
        /// otherwise all plan items.
        /// </summary>
        void ShowRows()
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
            // Setting the count to zero first makes the grid drop every cached row even when the
            // new count equals the old one; Invalidate then repaints, so values are requested
            // again.
            m_grid.RowCount = 0;
            m_grid.RowCount = m_rows.Count;
            m_grid.Invalidate();
        }

        /// <summary>
        /// Enabled states come only from the busy flag, the plan and the removal state. Remove
        /// needs a plan with RemovableRules above zero and no earlier removal, so it can run at
        /// most once per check.
        /// </summary>
        void UpdateButtons()
        {
            m_buttonSave.Text = Msg(m_removedItems != null ? 10231 : 10230);
            m_buttonSave.Enabled = !m_IsBusy && m_plan != null;
            m_buttonRemove.Enabled = !m_IsBusy && m_plan != null && m_removedItems == null && m_plan.RemovableRules > 0;
            m_checkBoxRemovableOnly.Enabled = !m_IsBusy && m_plan != null && m_removedItems == null;
            m_textBoxOutput.Enabled = !m_IsBusy;
            m_buttonBrowse.Enabled = !m_IsBusy;
            m_buttonCheck.Enabled = !m_IsBusy;
            m_buttonClose.Enabled = !m_IsBusy;
        }

        /// <summary>
        /// A null status leaves the summary label as it is, while an empty string clears it.
        /// </summary>
        void SetBusy(bool IsBusy, string strStatus)
        {
            m_IsBusy = IsBusy;
            if (strStatus != null)
            {
                m_labelSummary.Text = strStatus;
            }
            Cursor = IsBusy ? Cursors.WaitCursor : Cursors.Default;
            UpdateButtons();
        }

        void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Msg(10164);
                SetInitialFile(dialog, m_textBoxOutput.Text);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_textBoxOutput.Text = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// An empty path leaves the dialog's own defaults. An ArgumentException from the Path
        /// calls, for a path with invalid characters, is swallowed so the dialog still opens.
        /// </summary>
        static void SetInitialFile(FileDialog dialog, string strPath)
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
            catch (ArgumentException) { }
        }

        /// <summary>
        /// Clears the old plan and removal state before analysing, so the grid empties and the
        /// dependent buttons are disabled during the work. If the analysis fails, m_plan stays null
        /// and the summary label is cleared.
        /// </summary>
        async void buttonCheck_Click(object sender, EventArgs e)
        {
            string strOutput = AuthorityOutput.ToPathText(m_textBoxOutput.Text);
            // An empty normalised path only shows a notice and leaves the current plan and grid
            // untouched.
            if (strOutput == "")
            {
                MessageDialog.Show(this, Msg(10223),
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            m_plan = null;
            m_removedItems = null;
            ShowRows();
            SetBusy(true, Msg(10240));
            string strSummary = "";
            try
            {
                // Analyze runs off the UI thread, and the await resumes on the UI thread, so
                // setting the field and building the label text here is safe.
                m_plan = await Task.Run(delegate { return OrphanSid.Analyze(strOutput); });
                // With no items the summary is message 10208. Otherwise the three counts are
                // formatted with N0 group separators, for example 1234 becomes "1,234" under a
                // culture that uses commas.
                strSummary = m_plan.Items.Count == 0 ? Msg(10208) :
                    string.Format(Msg(10233),
                        m_plan.Items.Count.ToString("N0"), m_plan.RemovableRules.ToString("N0"), m_plan.RemovablePaths.ToString("N0"));
            }
            catch (Exception ex)
            {
                FADLog.Error("OrphanSidForm.Check", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Runs on success and on failure alike, so the busy state is always cleared and
                // the grid is rebuilt from whatever m_plan now holds.
                SetBusy(false, strSummary);
                ShowRows();
            }
        }

        /// <summary>
        /// Saves the current view: the removed items, flagged as removed, after a removal, and
        /// otherwise all plan items, even when the grid is filtered.
        /// </summary>
        async void buttonSave_Click(object sender, EventArgs e)
        {
            string strReport;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = Msg(10164);
                SetInitialFile(dialog, DefaultReportPath());
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                strReport = dialog.FileName;
            }
            // Kept so the summary can be put back after the busy status text replaces it.
            string strSummary = m_labelSummary.Text;
            SetBusy(true, Msg(10160));
            try
            {
                // Copied into locals so the background Write uses the values as they were at the
                // click.
                OrphanSid.Plan plan = m_plan;
                List<OrphanSid.Item> items = m_removedItems ?? m_plan.Items;
                bool IsRemoved = m_removedItems != null;
                OrphanSid.Result result = m_removeResult ?? new OrphanSid.Result();
                await Task.Run(delegate { OrphanSid.Write(plan, items, IsRemoved, result, strReport); });
                // Busy is cleared before AskOpen so the question is not shown with a wait cursor
                // and disabled controls; the finally block then sets the same state again.
                SetBusy(false, strSummary);
                AskOpen(Msg(10242) + Environment.NewLine + strReport, strReport);
            }
            catch (Exception ex)
            {
                FADLog.Error("OrphanSidForm.Save", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                SetBusy(false, strSummary);
            }
        }

        /// <summary>
        /// Builds a file name from a mode prefix and the local time in yyyyMMdd_HHmmss form and
        /// places it beside the analysed export. If that path cannot be resolved, only the bare
        /// file name is returned.
        /// </summary>
        string DefaultReportPath()
        {
            string strFile = (m_removedItems != null ? "DeletedAccounts_Removed_" : "DeletedAccounts_") +
                DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx";
            try
            {
                return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(m_plan.Output.FilePath)), strFile);
            }
            catch (Exception)
            {
                return strFile;
            }
        }

        void AskOpen(string strMessage, string strReport)
        {
            // On Yes, Process.Start hands the report path to the shell, which opens it with the
            // program associated with its file type.
            if (MessageDialog.Show(this, strMessage + Environment.NewLine + Msg(10162),
                Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                Process.Start(strReport);
            }
        }

        /// <summary>
        /// Steps run in this order: licence check, typed-code confirmation, Remove on a worker
        /// thread, then a report written beside the export without asking. The removing list is
        /// taken from the plan before Remove runs, so it holds the items that were removable when
        /// removal began.
        /// </summary>
        async void buttonRemove_Click(object sender, EventArgs e)
        {
            if (!LicenseCheck.CheckLicStatus(this))
            {
                return;
            }
            using (OrphanSidConfirmForm form = new OrphanSidConfirmForm(m_plan.RemovablePaths, m_plan.RemovableRules))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
            }
            OrphanSid.Plan plan = m_plan;
            List<OrphanSid.Item> removing = OrphanSid.RemovableItems(plan);
            string strSummary = m_labelSummary.Text;
            SetBusy(true, Msg(10241));
            try
            {
                m_removeResult = await Task.Run(delegate { return OrphanSid.Remove(plan); });
                // Set only after Remove returns, so if Remove throws, the grid stays in check mode
                // and Remove stays available.
                m_removedItems = removing;
                string strReport = DefaultReportPath();
                OrphanSid.Result result = m_removeResult;
                try
                {
                    await Task.Run(delegate { OrphanSid.Write(plan, removing, true, result, strReport); });
                    strSummary = string.Format(Msg(10238),
                        result.Removed.ToString("N0"), result.Errors.ToString("N0"), strReport);
                }
                catch (Exception reportEx)
                {
                    FADLog.Error("OrphanSidForm.RemoveReport", reportEx);
                    strSummary = string.Format(Msg(10243),
                        result.Removed.ToString("N0"), result.Errors.ToString("N0"));
                    // A null path tells the code below that no report exists to offer for opening.
                    strReport = null;
                }
                SetBusy(false, strSummary);
                ShowRows();
                if (strReport != null)
                {
                    AskOpen(Msg(10244) + Environment.NewLine + strSummary, strReport);
                }
                else
                {
                    MessageDialog.Show(this, strSummary, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("OrphanSidForm.Remove", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Also reached after success, where it repeats the state already applied; after a
                // failure it restores the controls and the earlier summary text.
                SetBusy(false, strSummary);
                ShowRows();
            }
        }

        static string Msg(int nMessageID)
        {
            return Messages.Message(nMessageID);
        }
    }
}
