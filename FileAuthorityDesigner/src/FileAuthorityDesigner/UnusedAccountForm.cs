/*
 * Lets a user pick a workbook path and account conditions, finds accounts matching them, and
 * removes those accounts' ACL entries. Check runs UnusedAccount.Analyze on a worker thread and
 * stores the plan in m_plan. The top grid then lists its accounts with selection checkboxes, and
 * the lower virtual grid shows the ACL items of the selected accounts through m_rows. Remove runs
 * UnusedAccount.Remove after a license check and a confirmation, then writes a report. Once
 * m_removedItems is set the form switches to result mode: selection is read-only, Remove stays
 * disabled and both the lower grid and Save show the removal results. m_IsBusy, set through
 * SetBusy, disables the inputs and blocks closing while a worker task is awaited.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;

namespace FileAuthorityDesigner {
    // 未使用アカウント検出／棚卸の画面。
    // 走査は重いので Task.Run で裏スレへ出し、処理中は SetBusy でボタンを止め、
    // 結果は m_rows とグリッドの VirtualMode で持つ。
    internal class UnusedAccountForm : Form {
        /// <summary>
        /// Null until Analyze succeeds, and reset to null at the start of every Check, so the
        /// display and button code checks it for null first.
        /// </summary>
        private UnusedAccount.Plan m_plan;
        // 削除した結果（出力用）。null はまだ削除していない
        private List<UnusedAccount.Item> m_removedItems;
        /// <summary>
        /// Result returned by UnusedAccount.Remove and passed to Write for the report; null before
        /// any removal, in which case Save passes a fresh empty Result.
        /// </summary>
        private UnusedAccount.Result m_removeResult;
        /// <summary>
        /// Backing list for the virtual lower grid; ShowRows replaces it with an empty list, with
        /// the selected items of the plan, or with m_removedItems itself.
        /// </summary>
        private List<UnusedAccount.Item> m_rows = new List<UnusedAccount.Item>();
        /// <summary>
        /// Set only through SetBusy; while true, UpdateButtons disables the inputs and the
        /// FormClosing handler cancels closing.
        /// </summary>
        private bool m_IsBusy;

        // 上側グリッド（アカウント）の列
        private const int ACOL_Selected = 0;
        /// <summary>
        /// These indices must match the order in which InitAccountGrid adds columns: the checkbox
        /// column is index 0 and the names array fills indices 1 to 9.
        /// </summary>
        private const int ACOL_Name = 1;
        private const int ACOL_DisplayName = 2;
        private const int ACOL_Reason = 3;
        private const int ACOL_LastLogon = 4;
        private const int ACOL_Created = 5;
        private const int ACOL_Rules = 6;
        private const int ACOL_Owners = 7;
        private const int ACOL_OU = 8;
        private const int ACOL_Note = 9;

        // 下側グリッド（ACL行）の列
        private const int COLUMN_No = 0;
        /// <summary>
        /// These indices follow the order of the names array in InitGrid, and grid_CellValueNeeded
        /// switches on them to pick each value.
        /// </summary>
        private const int COLUMN_Remove = 1;
        private const int COLUMN_Account = 2;
        private const int COLUMN_FullPath = 3;
        private const int COLUMN_Type = 4;
        private const int COLUMN_Target = 5;
        private const int COLUMN_Permission = 6;
        private const int COLUMN_Grant = 7;
        private const int COLUMN_Deny = 8;
        /// <summary>
        /// Controls are created here but are positioned and wired in the constructor, apart from
        /// the two grids, which LayoutGrids places.
        /// </summary>
        private readonly TextBox m_textBoxOutput = new TextBox();
        private readonly Button m_buttonBrowse = new Button();
        private readonly Button m_buttonCheck = new Button();
        private readonly CheckBox m_checkBoxDisabled = new CheckBox();
        private readonly CheckBox m_checkBoxNoLogon = new CheckBox();
        private readonly NumericUpDown m_numericDays = new NumericUpDown();
        private readonly Label m_labelDays = new Label();
        private readonly CheckBox m_checkBoxOU = new CheckBox();
        private readonly TextBox m_textBoxOU = new TextBox();
        private readonly TextBox m_textBoxManual = new TextBox();
        private readonly Label m_labelSummary = new Label();
        private readonly DataGridView m_gridAccounts = new DataGridView();
        private readonly Label m_labelItems = new Label();
        private readonly DataGridView m_grid = new DataGridView();
        private readonly Button m_buttonSave = new Button();
        private readonly Button m_buttonRemove = new Button();
        private readonly Button m_buttonClose = new Button();

        /// <summary>
        /// Places every control at fixed pixel positions on a 960x680 client area with scaling
        /// turned off; the two grids get no anchors and are sized by LayoutGrids instead, on start
        /// and on every resize.
        /// </summary>
        public UnusedAccountForm() {
            Text = Msg(10343);
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(960, 680);
            MinimumSize = new Size(760, 520);

            UIStyle.AddDescription(this, Msg(10344), new Rectangle(12, 12, 936, 40)).Anchor =
                AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // 出力先（作業起点にする場所のパス）
            AddLabel(Msg(10189), new Point(12, 66), 130);
            m_textBoxOutput.Location = new Point(145, 63);
            m_textBoxOutput.Size = new Size(615, 20);
            m_textBoxOutput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_textBoxOutput);
            m_buttonBrowse.Text = Msg(10159);
            m_buttonBrowse.Location = new Point(766, 62);
            m_buttonBrowse.Size = new Size(82, 23);
            m_buttonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonBrowse.Click += buttonBrowse_Click;
            Controls.Add(m_buttonBrowse);
            m_buttonCheck.Text = Msg(10228);
            m_buttonCheck.Location = new Point(858, 61);
            m_buttonCheck.Size = new Size(90, 25);
            m_buttonCheck.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonCheck.Click += buttonCheck_Click;
            Controls.Add(m_buttonCheck);

            // 条件
            m_checkBoxDisabled.Text = Msg(10345);
            m_checkBoxDisabled.Location = new Point(145, 94);
            m_checkBoxDisabled.AutoSize = true;
            // Disabled and no-logon both start checked, so a Check with the defaults already has a
            // condition and passes the empty-conditions test in buttonCheck_Click.
            m_checkBoxDisabled.Checked = true;
            Controls.Add(m_checkBoxDisabled);
            // This checkbox has no text of its own; m_labelDays, placed after the day count,
            // toggles it when clicked, so the label works as its caption.
            m_checkBoxNoLogon.Text = "";
            m_checkBoxNoLogon.Location = new Point(300, 94);
            m_checkBoxNoLogon.Size = new Size(18, 20);
            m_checkBoxNoLogon.Checked = true;
            // The day count is only editable while the no-logon condition is on; UpdateButtons
            // applies the same rule and also disables it while busy.
            m_checkBoxNoLogon.CheckedChanged += (sender, e) => m_numericDays.Enabled = m_checkBoxNoLogon.Checked;
            Controls.Add(m_checkBoxNoLogon);
            m_numericDays.Location = new Point(320, 93);
            m_numericDays.Size = new Size(60, 20);
            // The range 1 to 9999 keeps the (int) cast in GetConditions within range; 180 is the
            // starting value.
            m_numericDays.Minimum = 1;
            m_numericDays.Maximum = 9999;
            m_numericDays.Value = 180;
            m_numericDays.TextAlign = HorizontalAlignment.Right;
            Controls.Add(m_numericDays);
            m_labelDays.Text = Msg(10346);
            m_labelDays.Location = new Point(384, 96);
            m_labelDays.AutoSize = true;
            m_labelDays.Click += (sender, e) => m_checkBoxNoLogon.Checked = !m_checkBoxNoLogon.Checked;
            Controls.Add(m_labelDays);
            m_checkBoxOU.Text = Msg(10347);
            m_checkBoxOU.Location = new Point(580, 94);
            m_checkBoxOU.AutoSize = true;
            m_checkBoxOU.CheckedChanged += (sender, e) => m_textBoxOU.Enabled = m_checkBoxOU.Checked;
            Controls.Add(m_checkBoxOU);
            m_textBoxOU.Location = new Point(650, 93);
            m_textBoxOU.Size = new Size(298, 20);
            m_textBoxOU.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // Starts disabled to match the unchecked OU checkbox; its CheckedChanged handler and
            // UpdateButtons keep the two in step from then on.
            m_textBoxOU.Enabled = false;
            Controls.Add(m_textBoxOU);

            AddLabel(Msg(10348), new Point(12, 126), 130);
            m_textBoxManual.Location = new Point(145, 123);
            m_textBoxManual.Size = new Size(803, 20);
            m_textBoxManual.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_textBoxManual);
            // The cue banner is set when the handle is created because it is applied to the native
            // edit window, which does not exist before that.
            m_textBoxManual.HandleCreated += (sender, e) => UIStyle.SetCueBanner(m_textBoxManual, Msg(10349), true);
            Label labelManualSample = new Label();
            labelManualSample.Text = Msg(10354);
            labelManualSample.Location = new Point(145, 148);
            labelManualSample.Size = new Size(803, 18);
            labelManualSample.ForeColor = SystemColors.GrayText;
            labelManualSample.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(labelManualSample);
            // This label holds both the analysis summary and the busy status text that SetBusy
            // writes.
            m_labelSummary.Location = new Point(12, 172);
            m_labelSummary.Size = new Size(936, 36);
            m_labelSummary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_labelSummary);

            // Both grid builders run before LayoutGrids, which sets their bounds; the m_labelItems
            // location set here is overwritten there.
            InitAccountGrid();
            m_labelItems.Text = Msg(10353);
            m_labelItems.Location = new Point(12, 386);
            m_labelItems.AutoSize = true;
            Controls.Add(m_labelItems);

            InitGrid();

            m_buttonSave.Text = Msg(10230);
            m_buttonSave.Location = new Point(12, 642);
            m_buttonSave.Size = new Size(160, 27);
            m_buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonSave.Click += buttonSave_Click;
            Controls.Add(m_buttonSave);
            m_buttonRemove.Text = Msg(10229);
            m_buttonRemove.Location = new Point(742, 642);
            m_buttonRemove.Size = new Size(110, 27);
            m_buttonRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_buttonRemove.Click += buttonRemove_Click;
            Controls.Add(m_buttonRemove);
            m_buttonClose.Text = Msg(10165);
            m_buttonClose.Location = new Point(858, 642);
            m_buttonClose.Size = new Size(90, 27);
            m_buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_buttonClose.Click += (sender, e) => Close();
            Controls.Add(m_buttonClose);

            // Enter starts a Check and Esc closes the form, which the FormClosing handler refuses
            // while busy.
            AcceptButton = m_buttonCheck;
            CancelButton = m_buttonClose;

            UIStyle.ApplyToForm(this, m_buttonCheck);
            // Cancelling the close while a worker task is awaited keeps the form alive until the
            // handler resumes and its finally block resets the busy state.
            FormClosing += (sender, e) => {
                if (m_IsBusy) {
                    e.Cancel = true;
                }
            };
            // Needed because both grids have Anchor None, so only this handler resizes them with
            // the form.
            Resize += (sender, e) => LayoutGrids();
            LayoutGrids();
            UpdateButtons();
        }

        private void AddLabel(string strText, Point location, int nWidth) {
            Label label = new Label();
            label.Text = strText;
            label.Location = location;
            label.Size = new Size(nWidth, 18);
            Controls.Add(label);
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        private static void SetCueBanner(TextBox textBox, string strText) {
            SendMessage(textBox.Handle, 0x1501, new IntPtr(1), strText);  // EM_SETCUEBANNER
        }

        /// <summary>
        /// Splits the space between the fixed top at 212 and the bottom buttons: two fifths to the
        /// account grid and the rest, less the label strip, to the item grid. Example at the
        /// starting size: the Save button top is 642, so nButtonTop is 634, the list height is
        /// max(160, 634-212-24) = 398, the account grid is 398*2/5 = 159 high, the label sits at
        /// 377 and the item grid starts at 395 with height 634-395 = 239.
        /// </summary>
        private void LayoutGrids() {
            int nButtonTop = m_buttonSave.Top - 8;
            int nGridTop = 212;
            // The 160 floor keeps the account grid at least 64 pixels high when the window
            // shrinks.
            int nListHeight = Math.Max(160, nButtonTop - nGridTop - 24);
            int nAccountHeight = nListHeight * 2 / 5;
            m_gridAccounts.SetBounds(12, nGridTop, ClientSize.Width - 24, nAccountHeight);
            m_labelItems.Location = new Point(12, nGridTop + nAccountHeight + 6);
            m_grid.SetBounds(12, nGridTop + nAccountHeight + 24, ClientSize.Width - 24,
                nButtonTop - (nGridTop + nAccountHeight + 24));
        }

        /// <summary>
        /// Common look for both grids: no user-added, deleted or resized rows, full-row selection
        /// and colored headers; the font falls back to the form font when UIStyle.GetUIFont returns
        /// null.
        /// </summary>
        private void StyleGrid(DataGridView grid) {
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.BackgroundColor = SystemColors.Window;
            grid.BorderStyle = BorderStyle.FixedSingle;
            grid.EnableHeadersVisualStyles = false;
            grid.ColumnHeadersDefaultCellStyle.BackColor = AuthorityOutput.HeaderBack;
            grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grid.Font = UIStyle.GetUIFont(9) ?? Font;
        }

        /// <summary>
        /// Builds the account grid: an editable checkbox column first, then nine read-only text
        /// columns, so the checkbox is the only cell a user can change.
        /// </summary>
        private void InitAccountGrid() {
            StyleGrid(m_gridAccounts);
            m_gridAccounts.Anchor = AnchorStyles.None;
            DataGridViewCheckBoxColumn colSelected = new DataGridViewCheckBoxColumn();
            colSelected.HeaderText = Msg(10329);
            colSelected.Width = 45;
            colSelected.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_gridAccounts.Columns.Add(colSelected);
            string[] names = {
                Msg(10330), Msg(10331), Msg(10332), Msg(10333), Msg(10334),
                Msg(10132), Msg(10133), "OU", Msg(10335)
            };
            // Each width pairs by position with the names array above; both hold nine entries.
            int[] widths = { 170, 120, 170, 90, 80, 50, 55, 220, 160 };
            for (int i = 0; i < names.Length; i++) {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = names[i];
                column.Width = widths[i];
                column.ReadOnly = true;
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                m_gridAccounts.Columns.Add(column);
            }
            m_gridAccounts.Columns[ACOL_Rules].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            m_gridAccounts.Columns[ACOL_Owners].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            // チェックボックスは即コミットして CellValueChanged で受ける
            m_gridAccounts.CurrentCellDirtyStateChanged += (sender, e) => {
                // Without this commit a checkbox click leaves the value pending until the cell
                // loses focus, so CellValueChanged, and with it the lower grid and summary, would
                // lag one step behind.
                if (m_gridAccounts.IsCurrentCellDirty) {
                    m_gridAccounts.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
            m_gridAccounts.CellValueChanged += gridAccounts_CellValueChanged;
            Controls.Add(m_gridAccounts);
        }

        /// <summary>
        /// The lower grid keeps no cell values of its own: with VirtualMode it asks
        /// grid_CellValueNeeded for each visible cell, reading from m_rows, and the whole grid is
        /// read-only.
        /// </summary>
        private void InitGrid() {
            StyleGrid(m_grid);
            m_grid.Anchor = AnchorStyles.None;
            m_grid.VirtualMode = true;
            m_grid.ReadOnly = true;
            string[] names = {
                "No", Msg(10234), Msg(10330), Msg(10098), Msg(10099),
                Msg(10142), Msg(10100), Msg(10101), Msg(10102)
            };
            int[] widths = { 45, 90, 170, 330, 70, 55, 80, 90, 45 };
            for (int i = 0; i < names.Length; i++) {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = names[i];
                column.Width = widths[i];
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                m_grid.Columns.Add(column);
            }
            m_grid.CellValueNeeded += grid_CellValueNeeded;
            Controls.Add(m_grid);
        }

        private void grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e) {
            // ShowRows assigns a new m_rows before it resets RowCount, so a paint in between can
            // ask for a row index past the new list; such cells are left empty.
            if (e.RowIndex >= m_rows.Count) {
                return;
            }
            UnusedAccount.Item item = m_rows[e.RowIndex];
            UnusedAccount.Account account = item.Account;
            switch (e.ColumnIndex) {
                case COLUMN_No:
                    e.Value = e.RowIndex + 1;
                    break;
                case COLUMN_Remove:
                    // Before removal this shows a mark for items the plan reports as removable;
                    // after removal it shows each item's own Result instead, and the column header
                    // changes to match in ShowRows.
                    e.Value = m_removedItems != null ? item.Result :
                        (m_plan.IsRemovable(item) ? "○" : "");
                    break;
                case COLUMN_Account:
                    e.Value = account.Name;
                    break;
                case COLUMN_FullPath:
                    e.Value = item.Entry.FullPath;
                    break;
                case COLUMN_Type:
                    // The type column picks the directory or the file message from the entry.
                    e.Value = Msg(item.Entry.IsDirectory ? 10104 : 10105);
                    break;
                case COLUMN_Target:
                    // The target column marks whether the row comes from ownership or from an
                    // access rule, using the same two messages as the account grid headers.
                    e.Value = Msg(item.IsOwner ? 10133 : 10132);
                    break;
                case COLUMN_Permission:
                    e.Value = item.Permission;
                    break;
                case COLUMN_Grant:
                    e.Value = item.Grant;
                    break;
                case COLUMN_Deny:
                    e.Value = item.Deny ? "○" : "";
                    break;
            }
        }

        // 保有者アカウントの一覧
        private void ShowAccounts() {
            // Rebuilds the account grid from scratch, so a null plan leaves it empty, which is how
            // Check clears it before analysis starts.
            m_gridAccounts.Rows.Clear();
            if (m_plan == null) {
                return;
            }
            foreach (UnusedAccount.Account account in m_plan.Accounts) {
                // The values are passed in ACOL column order; a missing Created date shows as
                // blank and a present one as yyyy/MM/dd.
                int nRow = m_gridAccounts.Rows.Add(
                    account.Selected, account.Name, account.DisplayName,
                    UnusedAccount.ReasonText(account), UnusedAccount.LastLogonText(account),
                    account.Created.HasValue ? account.Created.Value.ToString("yyyy/MM/dd") : "",
                    account.Rules, account.Owners, account.OU, account.Note);
                // The Tag carries the Account object back to gridAccounts_CellValueChanged, which
                // writes the checkbox state into it.
                m_gridAccounts.Rows[nRow].Tag = account;
            }
            // After removal the selection no longer drives anything, so the checkbox column is
            // locked; a new Check clears m_removedItems and unlocks it.
            m_gridAccounts.Columns[ACOL_Selected].ReadOnly = m_removedItems != null;
        }

        /// <summary>
        /// Copies a checkbox change into the account's Selected flag, then rebuilds the lower grid,
        /// summary and buttons so the shown items, counts and Remove state follow the new
        /// selection.
        /// </summary>
        private void gridAccounts_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            // Header-row events (index -1), changes in other columns and any change after removal
            // are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex != ACOL_Selected || m_removedItems != null) {
                return;
            }
            UnusedAccount.Account account = (UnusedAccount.Account)m_gridAccounts.Rows[e.RowIndex].Tag;
            // Mono raises this while ShowAccounts adds the row, before its Tag names the account.
            if (account == null) {
                return;
            }
            account.Selected = (bool)m_gridAccounts.Rows[e.RowIndex].Cells[ACOL_Selected].Value;
            ShowRows();
            ShowSummary();
            UpdateButtons();
        }

        // 下側（ACL行）。選択中の保有者のものだけ並べる。削除した後は結果（removed）
        private void ShowRows() {
            // Picks the rows to list: none without a plan, the removed items once removal has run,
            // and otherwise the items of the selected accounts.
            if (m_plan == null) {
                m_rows = new List<UnusedAccount.Item>();
            } else if (m_removedItems != null) {
                m_rows = m_removedItems;
            } else {
                // FindAll returns a new list in the plan's item order, so changing the selection
                // never alters m_plan.Items.
                m_rows = m_plan.Items.FindAll(item => item.Account.Selected);
            }
            // The Remove column header switches between the planned-removal label and the result
            // label.
            m_grid.Columns[COLUMN_Remove].HeaderText = Msg(m_removedItems != null ? 10207 : 10234);
            // Resetting to zero first makes the virtual grid drop and re-query every row even when
            // the new count equals the old one.
            m_grid.RowCount = 0;
            m_grid.RowCount = m_rows.Count;
            m_grid.Invalidate();
        }

        /// <summary>
        /// Left as is without a plan or after removal, so the removal summary written through
        /// SetBusy stays on screen.
        /// </summary>
        private void ShowSummary() {
            if (m_plan == null || m_removedItems != null) {
                return;
            }
            // Counts are formatted with N0, which adds group separators, so 1234 shows as 1,234
            // under a culture that groups with commas.
            string strSummary = m_plan.Accounts.Count == 0
                ? Msg(10351)
                : string.Format(Msg(10350), m_plan.Accounts.Count.ToString("N0"),
                    m_plan.SelectedAccounts.ToString("N0"), m_plan.RemovableRules.ToString("N0"),
                    m_plan.RemovablePaths.ToString("N0"));
            // Names in the plan's NotFound list are appended on a second line, joined with commas.
            if (m_plan.NotFound.Count > 0) {
                strSummary += Environment.NewLine + Msg(10337) + string.Join(", ", m_plan.NotFound.ToArray());
            }
            m_labelSummary.Text = strSummary;
        }

        /// <summary>
        /// Save is enabled whenever a plan exists and its label changes after removal; Remove needs
        /// a plan, no removal yet and at least one removable rule.
        /// </summary>
        private void UpdateButtons() {
            m_buttonSave.Text = Msg(m_removedItems != null ? 10231 : 10230);
            m_buttonSave.Enabled = !m_IsBusy && m_plan != null;
            m_buttonRemove.Enabled = !m_IsBusy && m_plan != null && m_removedItems == null &&
                m_plan.RemovableRules > 0;
            Control[] controls = { m_textBoxOutput, m_buttonBrowse, m_buttonCheck, m_buttonClose,
                m_checkBoxDisabled, m_checkBoxNoLogon, m_checkBoxOU, m_textBoxManual };
            foreach (Control control in controls) {
                control.Enabled = !m_IsBusy;
            }
            // The day count and OU box follow both the busy flag and their own checkboxes,
            // matching the CheckedChanged handlers.
            m_numericDays.Enabled = !m_IsBusy && m_checkBoxNoLogon.Checked;
            m_textBoxOU.Enabled = !m_IsBusy && m_checkBoxOU.Checked;
            m_gridAccounts.Enabled = !m_IsBusy;
        }

        /// <summary>
        /// A null status leaves the summary label unchanged, while an empty string clears it.
        /// </summary>
        private void SetBusy(bool IsBusy, string strStatus) {
            m_IsBusy = IsBusy;
            if (strStatus != null) {
                m_labelSummary.Text = strStatus;
            }
            Cursor = IsBusy ? Cursors.WaitCursor : Cursors.Default;
            UpdateButtons();
        }

        /// <summary>
        /// Uses an open dialog, so the chosen path is an existing file that Check passes to
        /// Analyze.
        /// </summary>
        private void buttonBrowse_Click(object sender, EventArgs e) {
            using (OpenFileDialog dialog = new OpenFileDialog()) {
                dialog.Filter = Msg(10164);
                SetInitialFile(dialog, m_textBoxOutput.Text);
                if (dialog.ShowDialog(this) == DialogResult.OK) {
                    m_textBoxOutput.Text = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Preselects the folder and file name of the given path; an empty path leaves the dialog
        /// defaults.
        /// </summary>
        private static void SetInitialFile(FileDialog dialog, string strPath) {
            if (strPath == "") {
                return;
            }
            // A path the Path methods reject throws ArgumentException, which is swallowed so the
            // dialog simply opens with its defaults.
            try {
                dialog.InitialDirectory = Path.GetDirectoryName(strPath);
                dialog.FileName = Path.GetFileName(strPath);
            } catch (ArgumentException) {
            }
        }

        private UnusedAccount.Conditions GetConditions() {
            UnusedAccount.Conditions conditions = new UnusedAccount.Conditions();
            conditions.Disabled = m_checkBoxDisabled.Checked;
            conditions.NoLogon = m_checkBoxNoLogon.Checked;
            conditions.Days = (int)m_numericDays.Value;
            // The OU text counts only while its checkbox is on; otherwise it becomes "", which
            // buttonCheck_Click treats as no OU condition.
            conditions.OU = m_checkBoxOU.Checked ? m_textBoxOU.Text.Trim() : "";
            // Manual entries may be separated by semicolons, commas or newlines; for example "a;
            // b, ,c" splits into "a", " b", " " and "c", the blank is dropped and the rest are
            // trimmed to a, b and c.
            string[] manuals = m_textBoxManual.Text.Split(new[] { ';', ',', '\n' },
                StringSplitOptions.RemoveEmptyEntries);
            foreach (string strManual in manuals) {
                if (strManual.Trim() != "") {
                    conditions.Manual.Add(strManual.Trim());
                }
            }
            return conditions;
        }

        // アカウント条件で対象を選び、保有ACL行をすべて抜く
        private async void buttonCheck_Click(object sender, EventArgs e) {
            // Requires an output path and at least one condition, clears any previous plan and
            // removal, then runs the analysis on a worker thread.
            string strOutput = m_textBoxOutput.Text.Trim();
            if (strOutput == "") {
                MessageDialog.Show(this, Msg(10223), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            UnusedAccount.Conditions conditions = GetConditions();
            // The day count alone is not a condition, because Days is only used when NoLogon is
            // on.
            if (!conditions.Disabled && !conditions.NoLogon && conditions.OU == "" &&
                conditions.Manual.Count == 0) {
                MessageDialog.Show(this, Msg(10355), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Clearing the state before ShowAccounts and ShowRows empties both grids, so no
            // earlier plan is visible during or after a failed analysis.
            m_plan = null;
            m_removedItems = null;
            m_removeResult = null;
            ShowAccounts();
            ShowRows();
            // SetBusy disables the inputs and shows the working status before the await, which
            // also keeps the form from closing.
            SetBusy(true, Msg(10240));
            try {
                // The worker reads only the locals strOutput and conditions, which were taken from
                // the controls on the UI thread beforehand.
                m_plan = await Task.Run(() => UnusedAccount.Analyze(strOutput, conditions));
            } catch (Exception exception) {
                // On failure m_plan stays null, so the finally block leaves both grids empty and
                // Save and Remove disabled.
                FADLog.Error("UnusedAccountForm.Check", exception);
                MessageDialog.Show(this, exception.Message, Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            } finally {
                // The empty status clears the label; ShowSummary then refills it only when a plan
                // was produced.
                SetBusy(false, "");
                ShowAccounts();
                ShowRows();
                ShowSummary();
                UpdateButtons();
            }
        }

        /// <summary>
        /// Writes the report for the current state: removed items with their result after removal,
        /// otherwise the selected accounts' items with an empty Result.
        /// </summary>
        private async void buttonSave_Click(object sender, EventArgs e) {
            string strReport;
            using (SaveFileDialog dialog = new SaveFileDialog()) {
                dialog.Filter = Msg(10164);
                SetInitialFile(dialog, DefaultReportPath());
                if (dialog.ShowDialog(this) != DialogResult.OK) {
                    return;
                }
                strReport = dialog.FileName;
            }
            // The summary text is kept so the label can be restored once the saving status is no
            // longer needed.
            string strSummary = m_labelSummary.Text;
            SetBusy(true, Msg(10160));
            try {
                // The plan, items, flag and result are copied into locals before Task.Run, so the
                // worker does not read form fields that a later action could change.
                UnusedAccount.Plan plan = m_plan;
                List<UnusedAccount.Item> items = m_removedItems ??
                    m_plan.Items.FindAll(item => item.Account.Selected);
                bool IsRemoved = m_removedItems != null;
                UnusedAccount.Result result = m_removeResult ?? new UnusedAccount.Result();
                await Task.Run(() => {
                    UnusedAccount.Write(plan, plan.Accounts, items, IsRemoved, result, strReport);
                });
                // Clearing busy before AskOpen re-enables the form behind the question; the
                // finally block repeats it for the failure path.
                SetBusy(false, strSummary);
                AskOpen(Msg(10242) + Environment.NewLine + strReport, strReport);
            } catch (Exception exception) {
                FADLog.Error("UnusedAccountForm.Save", exception);
                MessageDialog.Show(this, exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } finally {
                SetBusy(false, strSummary);
            }
        }

        // 既定の出力先（作業起点にする場所と同じフォルダ）
        private string DefaultReportPath() {
            // The name is a prefix, marked for removal reports, followed by the local time
            // formatted yyyyMMdd_HHmmss and the .xlsx extension.
            string strFileName = (m_removedItems != null ? "UnusedAccounts_Removed_" : "UnusedAccounts_") +
                DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx";
            // The report goes next to the analyzed workbook, using the directory of its full path.
            try {
                return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(m_plan.Output.FilePath)),
                    strFileName);
            } catch (Exception) {
                // Any failure, including a missing plan or a path that cannot be resolved, falls
                // back to the bare file name.
                return strFileName;
            }
        }

        /// <summary>
        /// Adds the open question to the message and, on Yes, hands the report path to
        /// Process.Start to open it.
        /// </summary>
        private void AskOpen(string strMessage, string strReport) {
            if (MessageDialog.Show(this, strMessage + Environment.NewLine + Msg(10162), Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes) {
                Process.Start(strReport);
            }
        }

        // 対象アカウントを ACL から外す（先に確認を出す）
        private async void buttonRemove_Click(object sender, EventArgs e) {
            // Removal requires a valid license, checked before anything is computed or confirmed.
            if (!LicenseCheck.CheckLicStatus(this)) {
                return;
            }
            UnusedAccount.Plan plan = m_plan;
            // A set is used because one account can own many removable items, and the confirmation
            // needs the number of distinct accounts.
            HashSet<UnusedAccount.Account> accounts = new HashSet<UnusedAccount.Account>();
            foreach (UnusedAccount.Item item in plan.RemovableItems()) {
                accounts.Add(item.Account);
            }
            // The confirmation shows the account, path and rule counts; any result other than OK
            // stops without changing anything.
            using (OrphanSidConfirmForm confirmForm = new OrphanSidConfirmForm(string.Format(
                    Msg(10352), accounts.Count.ToString("N0"), plan.RemovablePaths.ToString("N0"),
                    plan.RemovableRules.ToString("N0")))) {
                if (confirmForm.ShowDialog(this) != DialogResult.OK) {
                    return;
                }
            }
            // The list is taken before removal so the report and the result grid show exactly the
            // items that were submitted.
            List<UnusedAccount.Item> removing = plan.RemovableItems();
            SetBusy(true, Msg(10241));
            string strSummary = m_labelSummary.Text;
            try {
                // The removal runs on a worker thread; its result is kept for Save.
                m_removeResult = await Task.Run(() => UnusedAccount.Remove(plan));
                // Setting m_removedItems switches the form into result mode and stays set even if
                // the report below fails.
                m_removedItems = removing;
                string strReport = DefaultReportPath();
                UnusedAccount.Result result = m_removeResult;
                // A report failure is caught on its own so it does not hide a removal that already
                // happened; the summary then omits the path.
                try {
                    await Task.Run(() => {
                        UnusedAccount.Write(plan, plan.Accounts, removing, true, result, strReport);
                    });
                    strSummary = string.Format(Msg(10238), result.Removed.ToString("N0"),
                        result.Errors.ToString("N0"), strReport);
                } catch (Exception reportException) {
                    FADLog.Error("UnusedAccountForm.RemoveReport", reportException);
                    strSummary = string.Format(Msg(10243), result.Removed.ToString("N0"),
                        result.Errors.ToString("N0"));
                    // A null report path sends the summary to a warning box instead of the prompt
                    // to open the report.
                    strReport = null;
                }
                // The grids are refreshed after busy is cleared, showing per-item results and
                // locking the account checkboxes.
                SetBusy(false, strSummary);
                ShowAccounts();
                ShowRows();
                if (strReport != null) {
                    AskOpen(Msg(10244) + Environment.NewLine + strSummary, strReport);
                } else {
                    MessageDialog.Show(this, strSummary, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            } catch (Exception exception) {
                // Reached when Remove itself throws; m_removedItems was not set, so the form stays
                // in plan mode.
                FADLog.Error("UnusedAccountForm.Remove", exception);
                MessageDialog.Show(this, exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } finally {
                // Both paths end here: busy is cleared and the lower grid is rebuilt from
                // whichever mode the form is now in.
                SetBusy(false, strSummary);
                ShowRows();
            }
        }

        /// <summary>
        /// Looks up a display string by message ID through Messages.Message.
        /// </summary>
        private static string Msg(int nMessageID) {
            return Messages.Message(nMessageID);
        }
    }
}
