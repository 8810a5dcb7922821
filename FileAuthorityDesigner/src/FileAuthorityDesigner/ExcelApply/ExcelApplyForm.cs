/*
 * Runs a dialog that checks an exported permission workbook against the folders it names, then
 * writes the chosen differences back. The check button runs ExcelApplyPlan.Build on a worker task
 * and keeps the returned ApplyPlan in m_plan. The virtual-mode grid reads every cell straight from
 * that plan's Items, and checkbox edits write IsSelected back into the same items. The apply
 * button passes that plan to ExcelApplyPlan.Apply, marks the dialog as applied and writes a report
 * workbook; the save button can write a report any time after a check. m_IsBusy and m_IsCancel are
 * shared between the UI thread and the worker, and UpdateButtons must run after every change to
 * them, to m_plan or to m_IsApplied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using FileAuthorityDesigner.Core;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;

namespace FileAuthorityDesigner.ExcelApply
{
    /// <summary>
    /// 権限出力Excelを正とする照合・反映ダイアログ。
    /// </summary>
    internal sealed class ExcelApplyForm : Form
    {
        // グリッドの列。
        private const int COL_SELECT = 0;
        /// <summary>
        /// These indexes must match the order in which InitGrid adds columns: the checkbox column
        /// first (0), then the six text columns in the order of its titles array.
        /// </summary>
        private const int COL_PATH = 1;
        private const int COL_ACCOUNT = 2;
        private const int COL_KIND = 3;
        private const int COL_BEFORE = 4;
        private const int COL_AFTER = 5;
        private const int COL_RESULT = 6;

        /// <summary>
        /// Null until a check completes, and reset to null while a new check runs; the grid, Save
        /// and Apply all depend on it.
        /// </summary>
        private ApplyPlan m_plan;
        /// <summary>
        /// Set only after Apply returns without throwing; it then locks the grid and disables Apply
        /// until the next check resets it.
        /// </summary>
        private bool m_IsApplied;
        /// <summary>
        /// Volatile because the worker's progress and cancel lambdas run off the UI thread. While
        /// it is true, the check button acts as a cancel button and closing the form is refused.
        /// </summary>
        private volatile bool m_IsBusy;
        /// <summary>
        /// Build and Apply poll this through the () =&gt; m_IsCancel callback. The check button or
        /// a close attempt sets it while busy, and each run clears it at its start.
        /// </summary>
        private volatile bool m_IsCancel;
        /// <summary>true なら移行モード: 入力欄を持ち、証跡に移行を記す。</summary>
        private readonly bool m_IsMigration;
        /// <summary>
        /// Passed unchanged to ExcelApplyPlan.Build on every check; it stays null unless the
        /// three-argument constructor supplied it.
        /// </summary>
        private ICollection<string> m_onlyCells;

        private static string Msg(int n)
        {
            return Messages.Message(n);
        }

        /// <summary>
        /// Opens the plain check mode with empty inputs.
        /// </summary>
        public ExcelApplyForm() : this(false)
        {
        }

        /// <summary>対象ファイルと照合対象のセルを受け取って開く。</summary>
        public ExcelApplyForm(string strFile,
            bool IsCheckOnShown,
            ICollection<string> onlyCells) : this(strFile, IsCheckOnShown)
        {
            m_onlyCells = onlyCells;
        }

        /// <summary>対象ファイルを指定して開く。</summary>
        /// <param name="strFile">開く既存Excel。</param>
        /// <param name="IsCheckOnShown">true なら表示直後に照合ボタンを押下。</param>
        public ExcelApplyForm(string strFile, bool IsCheckOnShown) : this(false)
        {
            // Chains to the non-migration constructor, so this entry point never shows the
            // migration inputs.
            m_textFile.Text = strFile;
            // Replaces the after-column caption that InitGrid set; the count guard keeps the index
            // within range.
            if (m_grid.Columns.Count > COL_AFTER)
            {
                m_grid.Columns[COL_AFTER].HeaderText = Msg(10609);
            }
            if (IsCheckOnShown)
            {
                // Deferred to Shown so the check starts only once the dialog is on screen, and
                // progress text or an error box appears over it.
                Shown += (s, e) => m_buttonCheck.PerformClick();
            }
        }

        /// <summary>
        /// True once an Apply run has finished, however many of its items were actually applied.
        /// </summary>
        public bool IsApplied
        {
            get { return m_IsApplied; }
        }

        /// <summary>
        /// Controls are created with the instance and positioned by the constructors; in check mode
        /// the migration inputs below are never added to the form.
        /// </summary>
        private readonly TextBox m_textFile = new System.Windows.Forms.TextBox();
        private readonly Button m_buttonBrowse = new System.Windows.Forms.Button();
        private readonly Button m_buttonCheck = new System.Windows.Forms.Button();
        private readonly Label m_labelSummary = new System.Windows.Forms.Label();
        private readonly DataGridView m_grid = new System.Windows.Forms.DataGridView();
        private readonly Button m_buttonSave = new System.Windows.Forms.Button();
        private readonly Button m_buttonApply = new System.Windows.Forms.Button();
        private readonly Button m_buttonClose = new System.Windows.Forms.Button();
        // 移行モードの入力
        private readonly TextBox m_textSource = new System.Windows.Forms.TextBox();
        private readonly TextBox m_textTarget = new System.Windows.Forms.TextBox();
        private readonly TextBox m_textMap = new System.Windows.Forms.TextBox();
        private readonly CheckBox m_checkInheritance = new System.Windows.Forms.CheckBox();
        /// <summary>
        /// Every left-hand caption is registered here so that FitLabelColumn can widen them
        /// together.
        /// </summary>
        private readonly System.Collections.Generic.List<Label> m_leftLabels =
            new System.Collections.Generic.List<Label>();

        /// <summary>移行モードの入力欄を追加する。</summary>
        private void AddMigrationInputs()
        {
            // Starts at y 110, just below the file row at 77, and steps 30 per single-line row.
            // The map box takes 70, so the checkbox lands at 240 and the block stays within the
            // 158 pixels the constructor adds.
            int y = 110;
            AddLabel(Msg(10517), y + 3);
            m_textSource.Location = new System.Drawing.Point(145, y);
            m_textSource.Size = new System.Drawing.Size(600, 21);
            m_textSource.Anchor = (System.Windows.Forms.AnchorStyles.Top
                        | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.Controls.Add(m_textSource);
            y = (y + 30);
            AddLabel(Msg(10518), y + 3);
            m_textTarget.Location = new System.Drawing.Point(145, y);
            m_textTarget.Size = new System.Drawing.Size(600, 21);
            m_textTarget.Anchor = (System.Windows.Forms.AnchorStyles.Top
                        | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.Controls.Add(m_textTarget);
            // The browse button serves the target only; the source is typed in or filled from the
            // workbook by MakeOptions.
            Button btt = new System.Windows.Forms.Button();
            btt.Text = "...";
            btt.Location = new System.Drawing.Point(751, y - 2);
            btt.Size = new System.Drawing.Size(36, 25);
            btt.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btt.Click += (s, e) =>
            {
                using (FolderBrowserDialog fd = new System.Windows.Forms.FolderBrowserDialog())
                {
                    // Opening the browser at the current text lets repeated browsing resume there.
                    fd.SelectedPath = m_textTarget.Text;
                    if (fd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        m_textTarget.Text = fd.SelectedPath;
                    }
                }
            };
            this.Controls.Add(btt);
            y = (y + 30);
            // The map label is made three lines tall to sit beside the multi-line box; that height
            // also keeps it out of FitLabelColumn's width measurement.
            AddLabel(Msg(10519), y + 3).Size = new System.Drawing.Size(130, 54);
            m_textMap.Location = new System.Drawing.Point(145, y);
            m_textMap.Size = new System.Drawing.Size(600, 62);
            m_textMap.Multiline = true;
            m_textMap.AcceptsReturn = true;
            m_textMap.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            m_textMap.Anchor = (System.Windows.Forms.AnchorStyles.Top
                        | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.Controls.Add(m_textMap);
            y = (y + 70);
            m_checkInheritance.Text = Msg(10520);
            // Defaults to on; its state is copied into ApplyOptions.IsInheritance when a check
            // starts.
            m_checkInheritance.Checked = true;
            m_checkInheritance.AutoSize = true;
            m_checkInheritance.Location = new System.Drawing.Point(145, y);
            this.Controls.Add(m_checkInheritance);
        }

        /// <summary>左ラベル列を日本語幅に合わせて広げ、折返しを防ぐ。</summary>
        private void FitLabelColumn()
        {
            // Measures only single-line labels (height 24 or less) so the tall map label cannot
            // widen the column, and caps the result at 320.
            const int BASE_WIDTH = 130;
            int col = BASE_WIDTH;
            foreach (Label l in m_leftLabels)
            {
                if (l.Height <= 24)
                {
                    // Adds four pixels of padding to the text's preferred width; for example, a
                    // preferred width of 176 gives a column of 180.
                    col = Math.Max(col, (l.PreferredWidth + 4));
                }
            }
            col = Math.Min(col, 320);
            // In that example delta is 50; if no label needs more than 130, nothing moves.
            int delta = (col - BASE_WIDTH);
            if ((delta <= 0))
            {
                return;
            }
            foreach (Label l in m_leftLabels)
            {
                l.Width = col;
            }
            // Inputs in the second column shift right by delta. Right-anchored ones also shrink by
            // delta so their right edge still clears the browse and check buttons, while the
            // checkbox only moves.
            foreach (System.Windows.Forms.Control c in new System.Windows.Forms.Control[] {
                        m_textFile,
                        m_textSource,
                        m_textTarget,
                        m_textMap,
                        m_checkInheritance})
            {
                // In check mode the migration inputs have no parent and are skipped.
                if ((c.Parent != null))
                {
                    c.Left = (c.Left + delta);
                    if (((c.Anchor & System.Windows.Forms.AnchorStyles.Right)
                                == System.Windows.Forms.AnchorStyles.Right))
                    {
                        c.Width = (c.Width - delta);
                    }
                }
            }
        }

        /// <summary>
        /// Places a 130-wide caption at x 12 and registers it for FitLabelColumn; callers may
        /// resize the returned label.
        /// </summary>
        private Label AddLabel(string strText, int y)
        {
            Label lb = new System.Windows.Forms.Label();
            lb.Text = strText;
            lb.Location = new System.Drawing.Point(12, y);
            lb.Size = new System.Drawing.Size(130, 18);
            this.Controls.Add(lb);
            m_leftLabels.Add(lb);
            return lb;
        }

        /// <summary>
        /// true なら移行モードで開く。入力欄が増える分、ClientSize・各Yを加算する。
        /// </summary>
        public ExcelApplyForm(bool IsMigration)
        {
            // Stored before any control is built, because the layout below branches on it.
            m_IsMigration = IsMigration;
            this.Text = Msg(IsMigration ? 10515 : 10475);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            // With scaling off, all the fixed pixel positions below are used as written.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(980, 620);
            this.MinimumSize = new System.Drawing.Size(700, 420);
            UIStyle.AddDescription(this, Msg(IsMigration ? 10516 : 10495), new System.Drawing.Rectangle(12, 12, 956, 54))
                        .Anchor = (System.Windows.Forms.AnchorStyles.Top
                        | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            // The file label is built inline rather than through AddLabel, but it is still
            // registered in m_leftLabels.
            Label labelFile = new System.Windows.Forms.Label();
            labelFile.Text = Msg(10496);
            labelFile.Location = new System.Drawing.Point(12, 80);
            labelFile.Size = new System.Drawing.Size(130, 18);
            this.Controls.Add(labelFile);
            m_leftLabels.Add(labelFile);
            m_textFile.Location = new System.Drawing.Point(145, 77);
            m_textFile.Size = new System.Drawing.Size(600, 21);
            m_textFile.Anchor = (System.Windows.Forms.AnchorStyles.Top
                        | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.Controls.Add(m_textFile);
            m_buttonBrowse.Text = "...";
            m_buttonBrowse.Location = new System.Drawing.Point(751, 75);
            m_buttonBrowse.Size = new System.Drawing.Size(36, 25);
            m_buttonBrowse.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            m_buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            this.Controls.Add(m_buttonBrowse);
            m_buttonCheck.Text = Msg(10380);
            m_buttonCheck.Location = new System.Drawing.Point(797, 75);
            m_buttonCheck.Size = new System.Drawing.Size(100, 25);
            m_buttonCheck.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            m_buttonCheck.Click += new System.EventHandler(this.buttonCheck_Click);
            this.Controls.Add(m_buttonCheck);
            // Height of the migration block; every control below the inputs is pushed down by the
            // same amount through extra.
            const int MIGRATION_HEIGHT = 158;
            // showDialog前に高さを加算する（移行モードは入力欄分）。
            int extra = 0;
            if (IsMigration)
            {
                // The client size grows before the lower controls are placed, so buttons
                // positioned with extra sit at the bottom of the larger form.
                this.ClientSize = new System.Drawing.Size(980, (620 + MIGRATION_HEIGHT));
                AddMigrationInputs();
                extra = MIGRATION_HEIGHT;
            }
            m_labelSummary.Location = new System.Drawing.Point(12, (108 + extra));
            m_labelSummary.Size = new System.Drawing.Size(956, 36);
            m_labelSummary.Anchor = (System.Windows.Forms.AnchorStyles.Top
                        | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.Controls.Add(m_labelSummary);
            // InitGrid places the grid at y 148 for check mode; the migration offset is added here
            // instead of inside InitGrid.
            this.InitGrid();
            m_grid.Top = (m_grid.Top + extra);
            if (IsMigration)
            {
                // In migration mode the after column gets its own caption.
                m_grid.Columns[COL_AFTER].HeaderText = Msg(10526);
            }
            m_buttonSave.Text = Msg(10381);
            m_buttonSave.Location = new System.Drawing.Point(12, (582 + extra));
            m_buttonSave.Size = new System.Drawing.Size(140, 27);
            m_buttonSave.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            m_buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            this.Controls.Add(m_buttonSave);
            m_buttonApply.Text = Msg(10498);
            m_buttonApply.Location = new System.Drawing.Point(160, (582 + extra));
            m_buttonApply.Size = new System.Drawing.Size(140, 27);
            m_buttonApply.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            m_buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            this.Controls.Add(m_buttonApply);
            m_buttonClose.Text = Msg(10165);
            m_buttonClose.Location = new System.Drawing.Point(878, (582 + extra));
            m_buttonClose.Size = new System.Drawing.Size(90, 27);
            m_buttonClose.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            m_buttonClose.Click += new System.EventHandler((sender, e) => this.Close());
            this.Controls.Add(m_buttonClose);
            // Enter runs the check and Escape closes the dialog, subject to the busy guard below.
            this.AcceptButton = m_buttonCheck;
            this.CancelButton = m_buttonClose;
            UIStyle.ApplyToForm(this, m_buttonCheck);
            // Runs last, so every label exists before widths are measured.
            FitLabelColumn();
            // Closing during a check or apply only requests cancellation; the form stays open
            // until the worker ends and the user closes it again.
            this.FormClosing += (sender, e) =>
            {
                if (m_IsBusy)
                {
                    m_IsCancel = true;
                    e.Cancel = true;
                }
            };
            // Sets the initial state: Save and Apply are disabled because no plan exists yet.
            this.UpdateButtons();
        }

        private void InitGrid()
        {
            m_grid.Location = new System.Drawing.Point(12, 148);
            m_grid.Size = new System.Drawing.Size(956, 424);
            m_grid.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                        | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            // In virtual mode the grid holds no data; rows come from m_plan through RowCount and
            // CellValueNeeded.
            m_grid.VirtualMode = true;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.AllowUserToResizeRows = false;
            m_grid.RowHeadersVisible = false;
            m_grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            m_grid.BackgroundColor = System.Drawing.SystemColors.Window;
            m_grid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_grid.EnableHeadersVisualStyles = false;
            m_grid.ColumnHeadersDefaultCellStyle.BackColor = OutputColors.Header;
            m_grid.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
            m_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_grid.Font = (UIStyle.GetUIFont(9.0F) ?? this.Font);
            m_grid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            System.Windows.Forms.DataGridViewCheckBoxColumn cbs = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            cbs.HeaderText = "";
            cbs.Width = 32;
            m_grid.Columns.Add(cbs);
            string[] titles = new string[] {
                        Msg(10395),
                        Msg(10476),
                        Msg(10477),
                        Msg(10478),
                        Msg(10479),
                        Msg(10481)};
            int[] widths = new int[] {
                        300,
                        170,
                        90,
                        150,
                        150,
                        160};
            for (int i = 0; (i < titles.Length); i = (i + 1))
            {
                DataGridViewTextBoxColumn col = new System.Windows.Forms.DataGridViewTextBoxColumn();
                col.HeaderText = titles[i];
                col.Width = widths[i];
                col.ReadOnly = true;
                col.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
                // The path column fills the remaining width but never gets narrower than 160.
                if ((i == 0))
                {
                    col.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
                    col.MinimumWidth = 160;
                }
                m_grid.Columns.Add(col);
            }
            m_grid.CellValueNeeded += (sender, e) =>
            {
                // Skips requests made while the plan is null or while RowCount and Items disagree,
                // such as during the reset at the start of a check.
                if (((m_plan == null) || (e.RowIndex >= m_plan.Items.Count)))
                {
                    return;
                }
                ApplyItem it = m_plan.Items[e.RowIndex];
                switch (e.ColumnIndex)
                {
                    case COL_SELECT:
                        // Error rows always show unchecked, even if their IsSelected flag is true.
                        e.Value = (it.IsSelected && (it.Kind != ApplyKind.Error));
                        break;
                    case COL_PATH:
                        e.Value = it.Path;
                        break;
                    case COL_ACCOUNT:
                        e.Value = it.Account;
                        break;
                    case COL_KIND:
                        e.Value = ExcelApplyPlan.KindText(it);
                        break;
                    case COL_BEFORE:
                        e.Value = it.BeforeText;
                        break;
                    case COL_AFTER:
                        e.Value = it.AfterText;
                        break;
                    case COL_RESULT:
                        // Error rows show their error text; other rows show the apply result, or
                        // blank before any apply.
                        e.Value = ((it.Kind == ApplyKind.Error) ? it.Error : (it.Result ?? ""));
                        break;
                }

            };
            m_grid.CellValuePushed += (sender, e) =>
            {
                // Only the selection column is editable, and edits are ignored once applied.
                if (((m_plan == null) || (e.RowIndex >= m_plan.Items.Count) || (e.ColumnIndex != COL_SELECT)
                            || m_IsApplied))
                {
                    return;
                }
                ApplyItem it = m_plan.Items[e.RowIndex];
                if ((it.Kind != ApplyKind.Error))
                {
                    // Any value other than a boolean true clears the selection. Error rows keep
                    // their flag unchanged, but they still display unchecked.
                    it.IsSelected = ((e.Value is bool) && ((bool)(e.Value)));
                }
                // Refreshes Apply so it becomes enabled as soon as one row is selected.
                this.UpdateButtons();
            };
            m_grid.CurrentCellDirtyStateChanged += (s, e) =>
            {
                // Commits checkbox edits at once; without this the value is pushed only when the
                // cell loses focus, so Apply would lag behind the click.
                if (m_grid.IsCurrentCellDirty)
                {
                    m_grid.CommitEdit(System.Windows.Forms.DataGridViewDataErrorContexts.Commit);
                }
            };
            m_grid.CellFormatting += (sender, e) =>
            {
                // Only the kind column is coloured.
                if (((m_plan == null) || (e.RowIndex < 0) || (e.RowIndex >= m_plan.Items.Count) || (e.ColumnIndex != COL_KIND)))
                {
                    return;
                }
                switch (m_plan.Items[e.RowIndex].Kind)
                {
                    case ApplyKind.Add:
                        // Add, Remove and Error each get a distinct colour; other kinds keep the
                        // default colour.
                        e.CellStyle.ForeColor = System.Drawing.Color.FromArgb(31, 78, 120);
                        break;
                    case ApplyKind.Remove:
                        e.CellStyle.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
                        break;
                    case ApplyKind.Error:
                        e.CellStyle.ForeColor = System.Drawing.Color.Gray;
                        break;
                }

            };
            this.Controls.Add(m_grid);
        }

        /// <summary>
        /// The one place that derives control state from m_IsBusy, m_plan and m_IsApplied. For
        /// example, after a check with three selectable rows and no apply, Save and Apply are both
        /// enabled.
        /// </summary>
        private void UpdateButtons()
        {
            // While busy, the check button doubles as the cancel button, so its caption changes.
            m_buttonCheck.Text = (m_IsBusy ? Msg(10374) : Msg(10380));
            m_textFile.Enabled = !m_IsBusy;
            m_buttonBrowse.Enabled = !m_IsBusy;
            m_buttonSave.Enabled = (!m_IsBusy && (m_plan != null));
            m_buttonApply.Enabled = (!m_IsBusy && (m_plan != null) && !m_IsApplied && SelectedCount() > 0);
            m_grid.ReadOnly = (m_IsBusy || m_IsApplied);
        }

        /// <summary>
        /// Counts selected items other than errors, matching what the grid shows as checked;
        /// returns zero when there is no plan.
        /// </summary>
        private int SelectedCount()
        {
            int n = 0;
            if (m_plan != null)
            {
                foreach (ApplyItem it in m_plan.Items)
                {
                    if (it.IsSelected && (it.Kind != ApplyKind.Error))
                    {
                        n += 1;
                    }
                }
            }
            return n;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog())
            {
                dlg.Filter = "Excel (*.xlsx)|*.xlsx";
                if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    m_textFile.Text = dlg.FileName;
                }
            }
        }

        /// <summary>
        /// While a worker runs, a second click only requests cancellation.
        /// </summary>
        private async void buttonCheck_Click(object sender, EventArgs e)
        {
            if (m_IsBusy)
            {
                m_IsCancel = true;
                return;
            }
            // The path is normalised through AuthorityOutput.ToPathText before the existence
            // check, and the message shows the normalised form.
            string strFile = AuthorityOutput.ToPathText(m_textFile.Text);
            if (((strFile.Length == 0) || !File.Exists(strFile)))
            {
                MessageDialog.Show(this, Msg(10488) + strFile, this.Text, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            ApplyOptions options = null;
            // MakeOptions shows its own message and returns null on bad input, which stops the
            // check before any state is reset.
            if (m_IsMigration)
            {
                options = this.MakeOptions(strFile);
                if ((options == null))
                {
                    return;
                }
            }
            // Clears the previous result and sets RowCount to zero first, so the virtual grid
            // stops reading the old plan.
            m_plan = null;
            m_IsApplied = false;
            m_grid.RowCount = 0;
            m_IsBusy = true;
            m_IsCancel = false;
            this.UpdateButtons();
            try
            {
                // Copied to a local so the worker lambda captures the value held when the check
                // started.
                ICollection<string> onlyCells = m_onlyCells;
                // Build runs on a thread-pool task. Progress comes back through BeginInvoke
                // because the label may be touched only on the UI thread.
                ApplyPlan plan = await Task.Run(() => ExcelApplyPlan.Build(strFile, options, onlyCells, () => m_IsCancel,
                    (n, total) => this.BeginInvoke(new System.Action(() => m_labelSummary.Text = (string.Format(Msg(10502),
                                n.ToString("#,0"), total.ToString("#,0")))))));
                // The await resumes on the UI thread, so the plan and RowCount are set there.
                m_plan = plan;
                m_grid.RowCount = plan.Items.Count;
                string summary = string.Format(Msg(10480), plan.Rows.ToString("#,0"), plan.Accounts.ToString("#,0"),
                    plan.Items.Count.ToString("#,0"));
                // A cancelled build still returns a plan; its partial items are shown and the
                // summary gets a cancellation note.
                if (m_IsCancel)
                {
                    summary = (summary + Msg(10426));
                }
                if ((plan.SkippedRows > 0))
                {
                    summary = (summary + string.Format(Msg(11009), plan.SkippedRows.ToString("#,0")));
                }
                // The workbook's output date, when present, is appended on a second line.
                if (!string.IsNullOrEmpty(plan.OutputDate))
                {
                    summary = (summary + (Environment.NewLine + string.Format(Msg(10501), plan.OutputDate)));
                }
                m_labelSummary.Text = summary;
                FADLog.Info(("ExcelApply: check " + plan.Rows.ToString() + " rows, "
                        + (plan.Items.Count.ToString() + " differences")));
            }
            catch (Exception ex)
            {
                // On failure m_plan stays null, so Save and Apply stay disabled.
                FADLog.Error("ExcelApply.Check", ex);
                MessageDialog.Show(this, ex.Message, this.Text, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                m_labelSummary.Text = "";
            }
            finally
            {
                // Busy is cleared even after an exception, so the dialog becomes usable again.
                m_IsBusy = false;
                this.UpdateButtons();
            }
        }

        private async void buttonApply_Click(object sender, EventArgs e)
        {
            // Ignored when there is no plan or while a worker is running.
            if (((m_plan == null) || m_IsBusy))
            {
                return;
            }
            if (!LicenseCheck.CheckLicStatus(this))
            {
                return;
            }
            // 照合・反映はEnterprise限定。
            if ((PID.PIDCore.GlobalPIDValues.pidValues.VersionCode
                        != PID.PIDCore.LIC_VERSION.ENTERPRISE))
            {
                MessageDialog.Show(this, Msg(10610), this.Text, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            // nSelected counts the selectable rows; the warning weighs the removals among them
            // against this count.
            int nSelected = SelectedCount();
            // 注意喚起は適用対象行数ではなく、実際に除去する権限の数で判定する。
            int nRemovalCount = ExcelApplyPlan.SelectedRemoveCount(m_plan);
            // The warning box defaults to No, and any answer other than Yes aborts.
            if (ExcelApplyPlan.IsManyRemovals(nRemovalCount, nSelected)
                        && (MessageBox.Show(this,
                                    string.Format(Msg(11010), nRemovalCount.ToString("#,0"), nSelected.ToString("#,0")),
                                    this.Text, System.Windows.Forms.MessageBoxButtons.YesNo,
                                    System.Windows.Forms.MessageBoxIcon.Exclamation,
                                    System.Windows.Forms.MessageBoxDefaultButton.Button2)
                            != System.Windows.Forms.DialogResult.Yes))
            {
                return;
            }
            // 反映は ACL 書き込みを伴うため、都度確認する。
            using (OrphanSidConfirmForm cf = new OrphanSidConfirmForm(
                string.Format(Msg(10499), nSelected.ToString("#,0")),
                Msg(10498).TrimEnd('.'), Msg(10554)))
            {
                // This confirmation is the last gate; cancelling it leaves everything untouched.
                if (cf.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
            }
            m_IsBusy = true;
            m_IsCancel = false;
            this.UpdateButtons();
            // Local copy, so the worker uses the plan as it was when Apply started.
            ApplyPlan plan = m_plan;
            // The report path is fixed before the run, from the plan's source file location and
            // the current time.
            string strReport = DefaultReportPath(true);
            try
            {
                await Task.Run(() => ExcelApplyPlan.Apply(plan, () => m_IsCancel, (n, total) => this.BeginInvoke(new System.Action(
                        () => m_labelSummary.Text = (string.Format(Msg(10503), n.ToString("#,0"), total.ToString("#,0")))))));
                // Set before counting and writing the report. If writing the report throws, the
                // dialog still counts as applied and the grid stays locked.
                m_IsApplied = true;
                int nApplied = 0;
                // For example, 10 selected items of which 8 have IsApplied set report 8 applied
                // and 2 not applied.
                foreach (ApplyItem it in plan.Items)
                {
                    if (it.IsApplied)
                    {
                        nApplied += 1;
                    }
                }
                // The report is built with the applied flag set and the current mode.
                OutputWorkbookFile.Write(ExcelApplyPlan.MakeReport(plan, true, m_IsMigration), strReport);
                string msg = string.Format(Msg(10500), nApplied.ToString("#,0"), (nSelected - nApplied).ToString("#,0"),
                        strReport);
                m_labelSummary.Text = msg;
                // Invalidate makes the virtual grid request its cells again, so the new results
                // appear.
                m_grid.Invalidate();
                FADLog.Info(("ExcelApply: applied " + nApplied.ToString() + " / " + nSelected.ToString()));
                if (MessageDialog.Show(this, (msg + (Environment.NewLine + Msg(10162))), this.Text, System.Windows.Forms.MessageBoxButtons.YesNo,
                            System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.Yes)
                {
                    // Opens the report with the program the shell associates with it.
                    System.Diagnostics.Process.Start(strReport);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("ExcelApply.Apply", ex);
                MessageDialog.Show(this, ex.Message, this.Text, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            finally
            {
                // Clearing busy re-runs UpdateButtons, which now leaves Apply disabled because
                // m_IsApplied is set.
                m_IsBusy = false;
                this.UpdateButtons();
            }
        }

        /// <summary>移行モード用の入力（移行先・対応表）から適用オプションを組む。サーバーの対応が未記入なら追記する。</summary>
        private ApplyOptions MakeOptions(string strFile)
        {
            // The target must be an existing folder; returning null stops the check.
            string target = AuthorityOutput.ToPathText(m_textTarget.Text);
            if ((target.Length == 0) || !Directory.Exists(target))
            {
                MessageDialog.Show(this, Msg(10524) + target, this.Text, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return null;
            }
            string source = AuthorityOutput.ToPathText(m_textSource.Text);
            // A blank source is filled from the workbook's Root and written back to the box so the
            // user can see it.
            if ((source.Length == 0))
            {
                try
                {
                    source = AuthorityOutput.Load(strFile).Root;
                    m_textSource.Text = source;
                }
                catch (Exception ex)
                {
                    MessageDialog.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return null;
                }
            }
            // The account map is parsed from the multi-line box text by ApplyOptions.ParseMap.
            ApplyOptions o = new ApplyOptions {
                SourceRoot = source,
                TargetRoot = target,
                IsInheritance = m_checkInheritance.Checked,
                AccountMap = ApplyOptions.ParseMap(m_textMap.Text)
            };
            string srv = ServerOf(source);
            string dst = ServerOf(target);
            // When source and target are on different servers and no map entry already has the
            // source server as its key, a server-to-server pair is added. For example, sources
            // under \\A and targets under \\B add A → B as a new line in the box, while two local
            // paths both give this machine's name and add nothing.
            if ((srv != null) && (dst != null) && !string.Equals(srv, dst, StringComparison.OrdinalIgnoreCase)
                        && !o.AccountMap.Exists(delegate(System.Collections.Generic.KeyValuePair<string, string> p) {
                            return string.Equals(p.Key, srv, StringComparison.OrdinalIgnoreCase);
                        }))
            {
                o.AccountMap.Add(new System.Collections.Generic.KeyValuePair<string, string>(srv, dst));
                m_textMap.Text = (m_textMap.Text.TrimEnd() + (Environment.NewLine + (srv + (" → " + dst)))).Trim();
            }
            return o;
        }

        /// <summary>UNCパスならサーバー名、ローカルパスならこのPCの名前を返す。</summary>
        private static string ServerOf(string strPath)
        {
            // For \\srv\share, searching from index 2 finds the backslash at 5 and returns srv;
            // with no later backslash, everything after the two leading ones is returned.
            if (strPath.StartsWith("\\\\"))
            {
                int i = strPath.IndexOf('\\', 2);
                return ((i > 2) ? strPath.Substring(2, (i - 2)) : strPath.Substring(2));
            }
            // Any path that does not start with two backslashes counts as local, including
            // drive-letter paths.
            return Environment.MachineName;
        }

        private string DefaultReportPath(bool IsAfterApply)
        {
            // The name is the prefix, an optional _Applied, then the time, for example
            // Migration_Applied_yyyyMMdd_HHmmss.xlsx.
            string strPrefix = (m_IsMigration ? "Migration" : "ExcelApply");
            string strFile = strPrefix + (IsAfterApply ? "_Applied_" : "_")
                        + (DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx");
            try
            {
                // The report goes next to the source workbook; any failure here, including a null
                // plan, falls back to the user's Documents folder.
                return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(m_plan.SourceFile)), strFile);
            }
            catch (Exception)
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), strFile);
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog())
            {
                dlg.Filter = Msg(10393);
                // Only the file name is suggested; the user picks the folder in the dialog.
                dlg.FileName = Path.GetFileName(DefaultReportPath(m_IsApplied));
                if (dlg.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                try
                {
                    // Uses the same MakeReport as the post-apply report, passing the current
                    // applied flag and mode.
                    OutputWorkbookFile.Write(ExcelApplyPlan.MakeReport(m_plan, m_IsApplied, m_IsMigration), dlg.FileName);
                    m_labelSummary.Text = (Msg(10394) + dlg.FileName);
                }
                catch (Exception ex)
                {
                    FADLog.Error("ExcelApply.Save", ex);
                    MessageDialog.Show(this, ex.Message, this.Text, System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
        }
    }

}
