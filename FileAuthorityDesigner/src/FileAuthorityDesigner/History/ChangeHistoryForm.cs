/*
 * Shows the change-history log in a window. The log is loaded into m_all when the window appears
 * or on reload, and every change of the text filter, period or failure-only box rebuilds m_rows
 * from it. The grid runs in virtual mode and reads cell text and failure colouring straight from
 * m_rows by row index, so m_rows and the grid's RowCount must stay in step. Selecting a row fills
 * the detail box, double-clicking reveals the target in Explorer, and saving writes the filtered
 * rows to an .xlsx workbook.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;

namespace FileAuthorityDesigner.History
{
    /// <summary>
    /// PJ-A2 / P0-3: 変更履歴 (ChangeHistory) の閲覧画面.
    /// </summary>
    internal sealed class ChangeHistoryForm : Form
    {
        /// <summary>
        /// Column indexes in display order; the header texts and widths in InitGrid, the cases in
        /// grid_CellValueNeeded and the export row all follow this same order.
        /// </summary>
        private const int COL_TIME = 0;
        private const int COL_USER = 1;
        private const int COL_OPERATION = 2;
        private const int COL_TARGET = 3;
        private const int COL_DETAIL = 4;
        private const int COL_MACHINE = 5;

        /// <summary>
        /// Number of log files the last load read, as reported by ChangeHistory.Load and shown in
        /// the summary line.
        /// </summary>
        private int m_nFiles;

        static string Msg(int n) { return Messages.Message(n); }

        private readonly TextBox m_textFilter = new TextBox();
        private readonly ComboBox m_comboPeriod = new ComboBox();
        private readonly CheckBox m_checkFailure = new CheckBox();
        private readonly Label m_labelSummary = new Label();
        private readonly DataGridView m_grid = new DataGridView();
        private readonly TextBox m_textDetail = new TextBox();
        private readonly Button m_buttonSave = new Button();
        private readonly Button m_buttonReload = new Button();
        private readonly Button m_buttonClose = new Button();
        /// <summary>
        /// Every entry from the last load, replaced as a whole on reload; m_rows holds the filtered
        /// subset the grid shows, in the same order.
        /// </summary>
        private List<ChangeHistory.Entry> m_all = new List<ChangeHistory.Entry>();
        private readonly List<ChangeHistory.Entry> m_rows = new List<ChangeHistory.Entry>();

        public ChangeHistoryForm()
        {
            Text = Msg(10555);    // 変更履歴
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(1040, 640);
            MinimumSize = new Size(760, 420);

            UIStyle.AddDescription(this, string.Format(Msg(10556), ChangeHistory.LogFolder),
                new Rectangle(12, 12, 1016, 40))
                .Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            Label labelFilter = new Label() { Text = Msg(10557), Location = new Point(12, 66), Size = new Size(110, 18) };
            Controls.Add(labelFilter);
            m_textFilter.Location = new Point(125, 63);
            m_textFilter.Size = new Size(420, 21);
            m_textFilter.TextChanged += (s, e) => RefreshRows();
            Controls.Add(m_textFilter);

            Label labelPeriod = new Label() { Text = Msg(10558), Location = new Point(560, 66), Size = new Size(50, 18) };
            Controls.Add(labelPeriod);
            m_comboPeriod.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboPeriod.Location = new Point(612, 63);
            m_comboPeriod.Size = new Size(140, 21);
            // One item per s_days value, so a combo index maps straight to a day count, and 0
            // becomes the no-limit item. The static array is initialized before any instance is
            // built, so it is ready here even though it is declared at the end of the class.
            foreach (int nDays in s_days)
            {
                m_comboPeriod.Items.Add(nDays == 0 ? Msg(10560) : string.Format(Msg(10559), nDays));
            }
            // Index 1 matches s_days[1] = 30. It is set before the handler is attached, so no
            // refresh runs before the log is loaded.
            m_comboPeriod.SelectedIndex = 1;     // 既定: 30 日
            m_comboPeriod.SelectedIndexChanged += (s, e) => RefreshRows();
            Controls.Add(m_comboPeriod);

            m_checkFailure.Text = Msg(10561);    // 失敗のみ
            m_checkFailure.AutoSize = true;
            m_checkFailure.Location = new Point(768, 65);
            m_checkFailure.CheckedChanged += (s, e) => RefreshRows();
            Controls.Add(m_checkFailure);

            m_labelSummary.Location = new Point(12, 94);
            m_labelSummary.Size = new Size(1016, 18);
            m_labelSummary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_labelSummary);

            InitGrid();

            m_buttonReload.Text = Msg(10562);    // 再読み込み
            m_buttonReload.Location = new Point(12, 602);
            m_buttonReload.Size = new Size(120, 27);
            m_buttonReload.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonReload.Click += (s, e) => LoadEntries();
            Controls.Add(m_buttonReload);
            m_buttonSave.Text = Msg(10381);      // 保存
            m_buttonSave.Location = new Point(138, 602);
            m_buttonSave.Size = new Size(120, 27);
            m_buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonSave.Click += buttonSave_Click;
            Controls.Add(m_buttonSave);
            m_buttonClose.Text = Msg(10165);
            m_buttonClose.Location = new Point(938, 602);
            m_buttonClose.Size = new Size(90, 27);
            m_buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_buttonClose.Click += (s, e) => Close();
            Controls.Add(m_buttonClose);
            CancelButton = m_buttonClose;

            UIStyle.ApplyToForm(this, m_buttonReload);
            // Loading runs on Shown rather than in the constructor, so the window is already
            // visible while the wait cursor is up.
            Shown += (s, e) => LoadEntries();
        }

        /// <summary>
        /// Builds the grid with six read-only text columns and wires value supply, failure
        /// colouring and double-click, then adds the detail box that follows the current row.
        /// </summary>
        private void InitGrid()
        {
            m_grid.Location = new Point(12, 116);
            m_grid.Size = new Size(1016, 366);
            m_grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // With VirtualMode the grid stores no values; each visible cell is requested through
            // CellValueNeeded, so only RowCount needs to be set.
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
            m_grid.ColumnHeadersDefaultCellStyle.BackColor = OutputColors.Header;
            m_grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            m_grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_grid.Font = UIStyle.GetUIFont(9) ?? Font;
            m_grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            string[] colNames = {
                Msg(10563), Msg(10564), Msg(10565), Msg(10566), Msg(10567), Msg(10568)
            };
            int[] colWidths = { 130, 120, 170, 250, 300, 90 };
            for (int i = 0; i < colNames.Length; i++)
            {
                DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
                col.HeaderText = colNames[i];
                col.Width = colWidths[i];
                // Sorting is off because grid row indexes must keep matching the order of m_rows.
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                if (i != 4) { col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None; }
                if (i == 4)                                  // 詳細: 行の幅いっぱいまで広げる
                {
                    // The detail column takes the width left after the fixed columns and never
                    // shrinks below 200 pixels.
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    col.MinimumWidth = 200;
                    col.FillWeight = 400;
                }
                m_grid.Columns.Add(col);
            }
            m_grid.CellValueNeeded += grid_CellValueNeeded;
            m_grid.CellFormatting += (s, e) =>
            {
                // The checks skip the header cells (row -1) and rows m_rows no longer holds;
                // failed entries are drawn in dark red.
                if (e.RowIndex >= 0 && e.RowIndex < m_rows.Count && m_rows[e.RowIndex].IsFailure)
                {
                    e.CellStyle.ForeColor = Color.FromArgb(192, 0, 0);
                }
            };
            m_grid.CellDoubleClick += grid_CellDoubleClick;
            Controls.Add(m_grid);

            m_textDetail.Location = new Point(12, 488);
            m_textDetail.Size = new Size(1016, 104);
            m_textDetail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_textDetail.Multiline = true;
            m_textDetail.ReadOnly = true;
            m_textDetail.ScrollBars = ScrollBars.Vertical;
            m_textDetail.BackColor = SystemColors.Window;
            Controls.Add(m_textDetail);
            // Follows the current cell, so keyboard moves update the detail box as well as clicks.
            m_grid.SelectionChanged += (s, e) => ShowDetail();
        }

        /// <summary>
        /// Reads the whole log, along with the file count, and then reapplies the current filters.
        /// The cursor is restored in finally even if loading throws; in that case the exception
        /// leaves before RefreshRows, and the old rows stay.
        /// </summary>
        private void LoadEntries()
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                m_all = ChangeHistory.Load(out m_nFiles);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            RefreshRows();
        }

        /// <summary>
        /// Rebuilds m_rows from m_all by period, failure flag and text, then resizes the grid and
        /// updates the summary, save button and detail box.
        /// </summary>
        private void RefreshRows()
        {
            string strFilter = m_textFilter.Text.Trim();
            // Math.Max covers a SelectedIndex of -1 by falling back to the first period.
            int nDays = s_days[Math.Max(0, m_comboPeriod.SelectedIndex)];
            // The start is midnight of the first day counted. For 7, that is today minus 6 days,
            // so today and the six days before it are kept; 0 keeps everything.
            DateTime dtFrom = nDays == 0 ? DateTime.MinValue : DateTime.Today.AddDays(-nDays + 1);
            bool bFailureOnly = m_checkFailure.Checked;
            m_rows.Clear();
            foreach (ChangeHistory.Entry entry in m_all)
            {
                if (entry.Time < dtFrom) { continue; }
                if (bFailureOnly && !entry.IsFailure) { continue; }
                // An entry matches when any of target, detail, user or operation contains the
                // text, ignoring case; machine and time are not searched. A blank filter passes
                // every entry.
                if (strFilter.Length > 0
                    && !Contains(entry.Target, strFilter)
                    && !Contains(entry.Detail, strFilter)
                    && !Contains(entry.User, strFilter)
                    && !Contains(entry.Operation, strFilter))
                {
                    continue;
                }
                m_rows.Add(entry);
            }
            // Dropping to zero first discards every existing row even when the count is unchanged,
            // and Invalidate then repaints so every cell is requested again.
            m_grid.RowCount = 0;
            m_grid.RowCount = m_rows.Count;
            m_grid.Invalidate();
            // When nothing is loaded at all, a separate message is shown. Otherwise the counts
            // carry thousands separators, so 1234 shows as 1,234.
            m_labelSummary.Text = m_all.Count == 0
                ? Msg(10569)
                : string.Format(Msg(10570), m_rows.Count.ToString("#,0"), m_all.Count.ToString("#,0"), m_nFiles.ToString("#,0"));
            // Saving is only possible while at least one row is shown.
            m_buttonSave.Enabled = m_rows.Count > 0;
            ShowDetail();
        }

        /// <summary>
        /// Uses the current cell's row, not the selection; with no current cell, or a row beyond
        /// m_rows, the box is cleared.
        /// </summary>
        private void ShowDetail()
        {
            int nRow = m_grid.CurrentCell != null ? m_grid.CurrentCell.RowIndex : -1;
            if (nRow < 0 || nRow >= m_rows.Count)
            {
                m_textDetail.Text = "";
                return;
            }
            ChangeHistory.Entry entry = m_rows[nRow];
            // Separators in the detail become line breaks: "A / B  |  C" shows as A and B on
            // separate lines, then a blank line, then C.
            string strText = entry.Detail.Replace("  |  ", "\r\n\r\n").Replace(" / ", "\r\n");
            // The first line holds time, user and operation, followed by the target; the detail
            // block is added after a blank line only when it has text.
            m_textDetail.Text = entry.Time.ToString("yyyy/MM/dd HH:mm:ss") + "  " + entry.User + "  " + entry.Operation + "\r\n"
                + entry.Target + (strText.Length > 0 ? "\r\n\r\n" + strText : "");
        }

        /// <summary>
        /// Case-insensitive ordinal substring test; a null field never matches.
        /// </summary>
        private static bool Contains(string strText, string strPart)
        {
            return strText != null && strText.IndexOf(strPart, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The grid can request rows m_rows no longer has while its row count is changing, so
            // those get no value.
            if (e.RowIndex >= m_rows.Count) { return; }
            ChangeHistory.Entry entry = m_rows[e.RowIndex];
            switch (e.ColumnIndex)
            {
                case COL_TIME: e.Value = entry.Time.ToString("yyyy/MM/dd HH:mm:ss"); break;
                case COL_USER: e.Value = entry.User; break;
                case COL_OPERATION: e.Value = entry.Operation; break;
                case COL_TARGET: e.Value = entry.Target; break;
                case COL_DETAIL: e.Value = entry.Detail; break;
                case COL_MACHINE: e.Value = entry.Machine; break;
            }
        }

        /// <summary>
        /// Opens Explorer with the double-clicked entry's target selected. Header clicks (row -1),
        /// empty targets and paths that no longer exist do nothing, and errors are only logged.
        /// </summary>
        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= m_rows.Count) { return; }
            string strTarget = m_rows[e.RowIndex].Target;
            if (string.IsNullOrEmpty(strTarget)) { return; }
            try
            {
                if (Directory.Exists(strTarget) || File.Exists(strTarget))
                {
                    // The path is quoted so that spaces in it stay part of the single /select
                    // argument.
                    Process.Start("explorer.exe", "/select,\"" + strTarget + "\"");
                }
            }
            catch (Exception ex) { FADLog.Error("ChangeHistory.Explorer", ex); }
        }

        /// <summary>
        /// Exports the rows currently shown, in grid order, to a new workbook: title in row 0,
        /// summary in row 1, row 2 empty, headers in row 3 and data from row 4.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = Msg(10164);
                // The default name carries the local time to the second, so repeated exports get
                // distinct names.
                dlg.FileName = "ChangeHistory_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx";
                if (dlg.ShowDialog(this) != DialogResult.OK) { return; }
                try
                {
                    FileAuthorityDesigner.Xlsx.XWorkbook book = FileAuthorityDesigner.Xlsx.XWorkbook.New();
                    FileAuthorityDesigner.Xlsx.XSheet sheet = book.Worksheets[0];
                    sheet.Name = "ChangeHistory";
                    sheet.Cells[0, 0].Value = Msg(10555);                 // 変更履歴
                    sheet.Cells[0, 0].Font.Bold = true;
                    // The summary is copied as displayed, so the sheet records the filter counts
                    // in force.
                    sheet.Cells[1, 0].Value = m_labelSummary.Text;
                    for (int c = 0; c < m_grid.Columns.Count; c++)
                    {
                        FileAuthorityDesigner.Xlsx.XRange cell = sheet.Cells[3, c];
                        cell.Value = m_grid.Columns[c].HeaderText;
                        cell.Font.Bold = true;
                        cell.Font.Color = Color.White;
                        cell.Interior.Color = OutputColors.Header;
                    }
                    for (int r = 0; r < m_rows.Count; r++)
                    {
                        ChangeHistory.Entry entry = m_rows[r];
                        object[] row = {
                            entry.Time.ToString("yyyy/MM/dd HH:mm:ss"),
                            entry.User, entry.Operation, entry.Target, entry.Detail, entry.Machine
                        };
                        // Data row r goes to sheet row 4 + r, directly under the header row.
                        for (int c = 0; c < row.Length; c++) { sheet.Cells[4 + r, c].Value = row[c]; }
                    }
                    int[] colWidths = { 20, 24, 30, 60, 70, 30 };
                    // Widths are set through row 0 cells and apply to whole columns.
                    for (int c = 0; c < colWidths.Length; c++) { sheet.Cells[0, c].ColumnWidth = colWidths[c]; }
                    // The filter spans the header row through the last data row over columns 0 to
                    // 5, so with 10 rows it covers rows 3 to 13. Max keeps at least one row below
                    // the header.
                    sheet.Cells[3, 0, Math.Max(3 + m_rows.Count, 4), 5].AutoFilter();
                    // Freezes the first four rows, from title through header, while scrolling.
                    sheet.WindowInfo.SplitRows = 4;
                    sheet.WindowInfo.FreezePanes = true;
                    book.SaveAs(dlg.FileName);
                    // The success message replaces the summary until the next refresh.
                    m_labelSummary.Text = Msg(10394) + dlg.FileName;      // 保存しました:
                }
                catch (Exception ex)
                {
                    FADLog.Error("ChangeHistory.Save", ex);
                    // Failures are logged and shown in a dialog, and the summary keeps its earlier
                    // text.
                    MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Period choices in days, in combo order; 0 means no limit.
        /// </summary>
        private static readonly int[] s_days = { 7, 30, 90, 365, 0 };
    }
}
