/*
 * Scans a chosen fixed NTFS drive on a background thread through MftScanner and shows the
 * per-folder totals in a virtual-mode grid laid out as a collapsible tree. The tree is kept as a
 * flat list of FRNs in display order, plus a depth map and a set of expanded FRNs. Expand and
 * Collapse splice rows into and out of that list, and cell values are read straight from the scan
 * result's arrays indexed by FRN. While a scan runs, a busy flag disables the controls and blocks
 * closing, and two WinForms timers poll progress and completion so every UI update stays on the UI
 * thread. Save writes a depth-first workbook, and Compare loads such a workbook or a tab-separated
 * file into a lower-cased path-to-size map that feeds the delta column and a second summary line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FileAuthorityDesigner.Core;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.DiskUsage
{
    /// <summary>
    /// ドライブのディスク使用量を集計するダイアログ。
    /// MftScanner の結果からサマリ + 折りたたみフォルダ一覧を表示し、Excel保存と前回結果との比較を行う。
    /// </summary>
    internal sealed class DiskUsageForm : Form
    {
        private static string Msg(int n) { return Messages.Message(n); }

        /// <summary>
        /// These indexes must follow the order of the headers and widths arrays in InitGrid;
        /// COL_DELTA is last and stays hidden until a comparison is loaded.
        /// </summary>
        private const int COL_NAME = 0, COL_ONDISK = 1, COL_SIZE = 2, COL_PERCENT = 3, COL_FILES = 4, COL_DIRS = 5, COL_DELTA = 6;

        /// <summary>
        /// Matches the sheet row where MakeWorkbook writes its column headers; data starts one row
        /// below, which is where ReadPrevious begins reading.
        /// </summary>
        private const int SAVE_HEADER_ROW = 3;

        // NTFSのルートディレクトリのFRN
        private const int FRN_ROOT = 5;

        /// <summary>
        /// Null until a scan succeeds; Save and Compare are enabled only while it is set, and its
        /// arrays are indexed by FRN.
        /// </summary>
        private MftScanner.Result m_result;
        /// <summary>
        /// Keys are lower-cased paths and are matched against
        /// m_result.PathOf(frn).ToLowerInvariant().
        /// </summary>
        private Dictionary<string, long> m_previous; // 比較読み込み結果 (フルパス→使用量)
        /// <summary>
        /// Written by the scanner's progress callback on the worker thread and read by the UI
        /// timer, hence volatile.
        /// </summary>
        private volatile int m_nProgress;            // スキャン進捗
        /// <summary>
        /// Set from scan start until the wait timer sees the worker thread end; it gates the
        /// buttons and cancels closing.
        /// </summary>
        private bool m_IsBusy;

        private readonly ComboBox m_comboDrive = new ComboBox();
        private readonly Button m_buttonScan = new Button();
        private readonly Label m_labelSummary = new Label();
        private readonly DataGridView m_grid = new DataGridView();
        private readonly Button m_buttonSave = new Button();
        private readonly Button m_buttonCompare = new Button();
        private readonly Button m_buttonClose = new Button();

        /// <summary>
        /// Grid row index to FRN; each expanded row is followed directly by its visible descendants
        /// in preorder, which Collapse relies on.
        /// </summary>
        private readonly List<int> m_rows = new List<int>(); // 行 → FRN (表示中)
        /// <summary>
        /// Indent level per FRN, with the root at 0; a child gets its entry when its parent is
        /// expanded, and entries stay after a collapse until they are overwritten.
        /// </summary>
        private readonly Dictionary<int, int> m_depth = new Dictionary<int, int>();
        /// <summary>
        /// Also holds expanded folders that have no children, because Expand marks a FRN before
        /// checking for children.
        /// </summary>
        private readonly HashSet<int> m_expanded = new HashSet<int>(); // 展開中FRN
        /// <summary>
        /// Shown as the second summary line only while m_previous is set.
        /// </summary>
        private string m_strPreviousInfo = "";

        public DiskUsageForm()
        {
            Text = Msg(10377); // ディスク使用量
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(900, 620);
            MinimumSize = new Size(640, 420);

            UIStyle.AddDescription(this, Msg(10378), new Rectangle(12, 12, 876, 40)).Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            var labelDrive = new Label();
            labelDrive.Text = Msg(10379); // ドライブ
            labelDrive.Location = new Point(12, 66);
            labelDrive.Size = new Size(80, 18);
            Controls.Add(labelDrive);

            m_comboDrive.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboDrive.Location = new Point(95, 63);
            m_comboDrive.Size = new Size(160, 21);
            // Only fixed, ready NTFS drives are offered; the first two characters of the name are
            // kept, so "C:\" is listed as "C:".
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // Any exception while a drive is queried just leaves that drive out of the list.
                try
                {
                    // Off Windows no drive is NTFS: the local roots are offered, as their scanner's
                    // stand-in walks any folder tree.
                    if (Path.DirectorySeparatorChar == '/' && drive.DriveType == DriveType.Fixed && drive.IsReady) { m_comboDrive.Items.Add(drive.Name); continue; }
                    if (drive.DriveType != DriveType.Fixed || !drive.IsReady || drive.DriveFormat != "NTFS") continue;
                    m_comboDrive.Items.Add(drive.Name.Substring(0, 2));
                }
                catch (Exception) { }
            }
            // With no eligible drive the list stays empty and UpdateButtons keeps Scan disabled.
            if (m_comboDrive.Items.Count > 0) m_comboDrive.SelectedIndex = 0;
            Controls.Add(m_comboDrive);

            m_buttonScan.Text = Msg(10380); // スキャン
            m_buttonScan.Location = new Point(265, 61);
            m_buttonScan.Size = new Size(100, 25);
            m_buttonScan.Click += buttonScan_Click;
            Controls.Add(m_buttonScan);

            m_labelSummary.Location = new Point(12, 96);
            m_labelSummary.Size = new Size(876, 36);
            m_labelSummary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_labelSummary);

            InitGrid();

            m_buttonSave.Text = Msg(10381); // Excel保存…
            m_buttonSave.Location = new Point(12, 582);
            m_buttonSave.Size = new Size(140, 27);
            m_buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonSave.Click += buttonSave_Click;
            Controls.Add(m_buttonSave);

            m_buttonCompare.Text = Msg(10382); // 前回結果と比較…
            m_buttonCompare.Location = new Point(160, 582);
            m_buttonCompare.Size = new Size(200, 27);
            m_buttonCompare.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonCompare.Click += buttonCompare_Click;
            Controls.Add(m_buttonCompare);

            m_buttonClose.Text = Msg(10165); // 閉じる
            m_buttonClose.Location = new Point(798, 582);
            m_buttonClose.Size = new Size(90, 27);
            m_buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_buttonClose.Click += (sender, e) => Close();
            Controls.Add(m_buttonClose);

            AcceptButton = m_buttonScan;
            CancelButton = m_buttonClose;
            UIStyle.ApplyToForm(this, m_buttonScan);

            // Closing is refused while busy so the form outlives the wait timer that consumes the
            // scanner's result.
            FormClosing += (sender, e) => { if (m_IsBusy) e.Cancel = true; };
            UpdateButtons();
        }

        /// <summary>
        /// In virtual mode the grid stores no row data: RowCount alone sets the number of rows, and
        /// each cell is fetched through CellValueNeeded.
        /// </summary>
        private void InitGrid()
        {
            m_grid.Location = new Point(12, 136);
            m_grid.Size = new Size(876, 436);
            m_grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_grid.VirtualMode = true;
            m_grid.ReadOnly = true;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.AllowUserToResizeRows = false;
            m_grid.RowHeadersVisible = false;
            m_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_grid.MultiSelect = false;
            m_grid.BackgroundColor = SystemColors.Window;
            m_grid.BorderStyle = BorderStyle.FixedSingle;
            m_grid.EnableHeadersVisualStyles = false;
            m_grid.ColumnHeadersDefaultCellStyle.BackColor = OutputColors.Header;
            m_grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            m_grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_grid.Font = UIStyle.GetUIFont(9f) ?? Font;

            // The order here must match the COL_ constants.
            string[] headers = { Msg(10383), Msg(10427), Msg(10384), "%", Msg(10385), Msg(10386), Msg(10387) };
            int[] widths = { 340, 110, 100, 60, 90, 90, 110 };
            for (int i = 0; i < headers.Length; i++)
            {
                var column = new DataGridViewTextBoxColumn();
                column.HeaderText = headers[i];
                column.Width = widths[i];
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                if (i == COL_NAME) { column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill; column.MinimumWidth = 200; }
                else column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                m_grid.Columns.Add(column);
            }
            m_grid.Columns[COL_DELTA].Visible = false;

            m_grid.CellValueNeeded += grid_CellValueNeeded;
            m_grid.CellPainting += grid_CellPainting;
            // A single click on the name toggles a row, while the other columns need a double
            // click, so a single click there only selects the row.
            m_grid.CellClick += (sender, e) => { if (e.RowIndex >= 0 && e.ColumnIndex == COL_NAME) Toggle(e.RowIndex); };
            m_grid.CellDoubleClick += (sender, e) => { if (e.RowIndex >= 0 && e.ColumnIndex != COL_NAME) Toggle(e.RowIndex); };
            m_grid.KeyDown += grid_KeyDown;
            Controls.Add(m_grid);
        }

        /// <summary>
        /// Called after every change to the busy state or the result; Save and Compare need a
        /// finished result.
        /// </summary>
        private void UpdateButtons()
        {
            m_buttonScan.Enabled = !m_IsBusy && m_comboDrive.Items.Count > 0;
            m_comboDrive.Enabled = !m_IsBusy;
            m_buttonSave.Enabled = !m_IsBusy && m_result != null;
            m_buttonCompare.Enabled = !m_IsBusy && m_result != null;
        }

        private void buttonScan_Click(object sender, EventArgs e)
        {
            if (m_comboDrive.SelectedItem == null) return;
            var strDrive = m_comboDrive.SelectedItem.ToString();

            // The old result and comparison are dropped first, so the grid is empty during the
            // scan and CellValueNeeded returns early.
            m_IsBusy = true;
            m_result = null;
            m_previous = null;
            m_grid.Columns[COL_DELTA].Visible = false;
            m_rows.Clear();
            m_grid.RowCount = 0;
            UpdateButtons();
            m_nProgress = 0;

            // Every 200 ms the summary shows the latest value the scanner reported through the
            // callback.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, ev) =>
            {
                m_labelSummary.Text = string.Format(Msg(10388), strDrive, m_nProgress);
            };
            timer.Start();

            // Captured locals that the worker thread writes; the wait timer reads them only after
            // IsAlive reports that the thread has ended.
            Exception error = null;
            MftScanner.Result result = null;
            var thread = new System.Threading.Thread(() =>
            {
                try { result = MftScanner.Scan(strDrive, p => m_nProgress = p, null); }
                catch (Exception ex) { error = ex; }
            });
            // A background thread does not keep the process running if the application exits
            // mid-scan.
            thread.IsBackground = true;
            thread.Start();

            // Polls every 100 ms instead of calling Join, so the UI thread stays responsive; on
            // completion it disposes both timers and clears the busy flag before reporting.
            var wait = new Timer { Interval = 100 };
            wait.Tick += (s, ev) =>
            {
                if (thread.IsAlive) return;
                wait.Stop(); wait.Dispose();
                timer.Stop(); timer.Dispose();
                m_IsBusy = false;
                if (error != null)
                {
                    // Scanner error codes 5 and -1 get their own messages; any other failure shows
                    // the exception text.
                    var scanError = error as MftScanner.ScanException;
                    string strMessage = scanError != null && scanError.ErrorCode == 5 ? Msg(10389)
                        : scanError != null && scanError.ErrorCode == -1 ? Msg(10390) : error.Message;
                    m_labelSummary.Text = strMessage;
                    FADLog.Error("DiskUsage.Scan", error);
                    MessageDialog.Show(this, strMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    m_result = result;
                    FADLog.Info("DiskUsage: " + strDrive + " " + result.Elapsed + "ms files=" + result.Files[FRN_ROOT] + " dirs=" + result.Dirs[FRN_ROOT]);
                    ShowResult();
                }
                UpdateButtons();
            };
            wait.Start();
        }

        /// <summary>
        /// Resets the tree to the root alone, then expands it; for a root with children a, b and c,
        /// m_rows becomes [5, a, b, c] and RowCount becomes 4.
        /// </summary>
        private void ShowResult()
        {
            m_rows.Clear(); m_depth.Clear(); m_expanded.Clear();
            m_rows.Add(FRN_ROOT);
            m_depth[FRN_ROOT] = 0;
            Expand(0);
            m_grid.RowCount = m_rows.Count;
            m_grid.Invalidate();
            UpdateSummary();
        }

        /// <summary>
        /// Built from the root's totals; Elapsed is in milliseconds, so 12345 is shown as "12.3"
        /// seconds.
        /// </summary>
        private void UpdateSummary()
        {
            if (m_result == null) return;
            long root = FRN_ROOT;
            string strInfo = string.Format(Msg(10391), m_result.Drive, string.Format(Msg(10428), SizeText(m_result.OnDisk[root]), SizeText(m_result.Total[root])),
                m_result.Files[root].ToString("#,0"), m_result.Dirs[root].ToString("#,0"), (m_result.Elapsed / 1000.0).ToString("0.0"));
            if (m_previous != null) strInfo += "\r\n" + m_strPreviousInfo;
            m_labelSummary.Text = strInfo;
        }

        // ----- ツリー展開 -----------------------------------------------------

        private void Toggle(int nRow)
        {
            if (m_expanded.Contains(m_rows[nRow])) Collapse(nRow);
            else Expand(nRow);
            m_grid.RowCount = m_rows.Count;
            m_grid.Invalidate();
        }

        /// <summary>
        /// Inserts only the direct children right after the row, at depth + 1; with rows [5, a, b],
        /// expanding a (row 1) with children x and y gives [5, a, x, y, b].
        /// </summary>
        private void Expand(int nRow)
        {
            int frn = m_rows[nRow];
            int[] children = m_result.Children[frn];
            m_expanded.Add(frn);
            // A FRN without children stays marked as expanded but adds no rows, and its name shows
            // no arrow.
            if (children == null) return;
            int nDepth = m_depth[frn] + 1;
            foreach (int c in children) m_depth[c] = nDepth;
            m_rows.InsertRange(nRow + 1, children);
        }

        /// <summary>
        /// Removes the contiguous run of deeper rows after the row and also clears their expanded
        /// marks, so expanding the row again shows a single level.
        /// </summary>
        private void Collapse(int nRow)
        {
            int frn = m_rows[nRow];
            m_expanded.Remove(frn);
            int nDepth = m_depth[frn];
            int i = nRow + 1;
            // With depths [5:0, a:1, x:2, y:2, b:1], collapsing row 1 stops at b (i = 4) and
            // removes the 2 rows starting at index 2.
            while (i < m_rows.Count && m_depth[m_rows[i]] > nDepth)
            {
                m_expanded.Remove(m_rows[i]);
                i++;
            }
            m_rows.RemoveRange(nRow + 1, i - nRow - 1);
        }

        private void grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_grid.CurrentCell == null || m_result == null) return;
            int row = m_grid.CurrentCell.RowIndex;
            int frn = m_rows[row];

            // Right only expands and Left only collapses, while Enter and Space always toggle.
            bool bToggle = (e.KeyCode == Keys.Right && !m_expanded.Contains(frn))
                || (e.KeyCode == Keys.Left && m_expanded.Contains(frn))
                || e.KeyCode == Keys.Return || e.KeyCode == Keys.Space;
            if (!bToggle) return;
            Toggle(row);
            e.Handled = true;
        }

        // ----- 仮想モード描画 -------------------------------------------------

        private void grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (m_result == null || e.RowIndex >= m_rows.Count) return;
            int frn = m_rows[e.RowIndex];
            switch (e.ColumnIndex)
            {
                case COL_NAME:
                    // Three spaces stand in for the arrow on folders without children, so names
                    // stay aligned; a depth-2 expanded row gets six spaces and then "▼ ".
                    string strMark = m_result.Children[frn] == null ? "   " : (m_expanded.Contains(frn) ? "▼ " : "▶ ");
                    string strText = frn == FRN_ROOT ? m_result.Drive + ":\\" : m_result.Name[frn];
                    e.Value = new string(' ', m_depth[frn] * 3) + strMark + strText;
                    break;
                case COL_ONDISK:
                    e.Value = SizeText(m_result.OnDisk[frn]);
                    break;
                case COL_SIZE:
                    e.Value = SizeText(m_result.Total[frn]);
                    break;
                case COL_PERCENT:
                    // The share is relative to the parent's on-disk size, and the root is compared
                    // with itself, so it shows 100.0; a parent of 200 MB with a 50 MB child gives
                    // 25.0.
                    long nParentOnDisk = frn == FRN_ROOT ? m_result.OnDisk[frn] : m_result.OnDisk[m_result.Parent[frn]];
                    // A zero-sized parent leaves the cell blank instead of dividing by zero.
                    e.Value = nParentOnDisk > 0 ? (m_result.OnDisk[frn] * 100.0 / nParentOnDisk).ToString("0.0") : "";
                    break;
                case COL_FILES:
                    e.Value = m_result.Files[frn].ToString("#,0");
                    break;
                case COL_DIRS:
                    e.Value = m_result.Dirs[frn].ToString("#,0");
                    break;
                case COL_DELTA:
                    e.Value = DeltaText(frn);
                    break;
            }
        }

        /// <summary>
        /// Paints only the percent column: the background first, then a bar sized to the share,
        /// then the text over it; Handled suppresses the grid's default painting.
        /// </summary>
        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (m_result == null || e.RowIndex < 0 || e.ColumnIndex != COL_PERCENT || e.RowIndex >= m_rows.Count) return;
            int frn = m_rows[e.RowIndex];
            long nParentOnDisk = frn == FRN_ROOT ? m_result.OnDisk[frn] : m_result.OnDisk[m_result.Parent[frn]];

            e.PaintBackground(e.CellBounds, (e.State & DataGridViewElementStates.Selected) != 0);
            if (nParentOnDisk > 0)
            {
                // The bar spans the cell width minus a 2-pixel margin on each side; a 64-pixel
                // cell at a 25% share gives 15 pixels.
                int nBarWidth = (int)((e.CellBounds.Width - 4) * (double)m_result.OnDisk[frn] / nParentOnDisk);
                using (var brush = new SolidBrush(Color.FromArgb(180, 199, 231)))
                {
                    e.Graphics.FillRectangle(brush, e.CellBounds.Left + 2, e.CellBounds.Top + 4, Math.Max(0, nBarWidth), e.CellBounds.Height - 8);
                }
            }
            e.PaintContent(e.CellBounds);
            e.Handled = true;
        }

        internal static string SizeText(long bytes) { return SizeFormat.Text(bytes); }

        /// <summary>
        /// Compares the current Total with the saved size, which MakeWorkbook writes from Total;
        /// for 1,500 saved and 1,200 now the result is "-" plus the size of 300, a zero change has
        /// no sign, and a path not found in the file gets a fixed message.
        /// </summary>
        private string DeltaText(int frn)
        {
            if (m_previous == null) return "";
            long nPrevious;
            if (!m_previous.TryGetValue(m_result.PathOf(frn).ToLowerInvariant(), out nPrevious)) return Msg(10392);
            long nLong = m_result.Total[frn] - nPrevious;
            return (nLong > 0 ? "+" : nLong < 0 ? "-" : "") + SizeText(Math.Abs(nLong));
        }

        // ----- 保存 -----------------------------------------------------------

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (m_result == null) return;
            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = Msg(10393);
                // The default name combines the drive and the scan time.
                dialog.FileName = "DiskUsage_" + m_result.Drive + "_" + m_result.ScannedAt.ToString("yyyyMMdd_HHmmss") + ".xlsx";
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                Cursor cursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // Written synchronously on the UI thread under a wait cursor, which the
                    // finally block restores even on failure.
                    OutputWorkbookFile.Write(MakeWorkbook(m_result), dialog.FileName);
                    m_labelSummary.Text = Msg(10394) + dialog.FileName;
                }
                catch (Exception ex)
                {
                    FADLog.Error("DiskUsage.Save", ex);
                    MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally { Cursor.Current = cursor; }
            }
        }

        /// <summary>
        /// Row 0 holds the title, row 1 the drive and scan time, row 3 the headers, and rows 4
        /// onward one folder each, which are the cells ReadPrevious reads back.
        /// </summary>
        internal static XWorkbook MakeWorkbook(MftScanner.Result result)
        {
            XWorkbook workbook = XWorkbook.New();
            XSheet sheet = workbook.Sheets[0];
            sheet.Name = "DiskUsage";
            sheet.Cells[0, 0].Value = Msg(10377);
            sheet.Cells[0, 0].Font.Bold = true;
            sheet.Cells[1, 0].Value = result.Drive + ":";
            sheet.Cells[1, 1].Value = result.ScannedAt;
            sheet.Cells[1, 1].NumberFormat = "yyyy/mm/dd hh:mm:ss";

            string[] strHeaders = { Msg(10395), Msg(10396), Msg(10385), Msg(10386), Msg(10397), Msg(10429) };
            for (int c = 0; c < strHeaders.Length; c++)
            {
                XRange range = sheet.Cells[3, c];
                range.Value = strHeaders[c];
                range.Font.Bold = true;
                range.Font.Color = Color.White;
                range.Interior.Color = OutputColors.Header;
            }
            int nRow = 4;
            // Explicit-stack depth-first walk; each entry pairs a FRN with its depth, and the
            // depth goes to column 4.
            var stack = new Stack<KeyValuePair<int, int>>();
            stack.Push(new KeyValuePair<int, int>(FRN_ROOT, 0));
            while (stack.Count > 0)
            {
                var item = stack.Pop();
                int frn = item.Key;
                // The root is written as drive + ":\", the same key that Compare looks up for the
                // root total.
                sheet.Cells[nRow, 0].Value = frn == FRN_ROOT ? (result.Drive + ":\\") : result.PathOf(frn);
                sheet.Cells[nRow, 1].Value = (double)result.Total[frn];
                sheet.Cells[nRow, 2].Value = (double)result.Files[frn];
                sheet.Cells[nRow, 3].Value = (double)result.Dirs[frn];
                sheet.Cells[nRow, 4].Value = (double)item.Value;
                sheet.Cells[nRow, 5].Value = (double)result.OnDisk[frn];
                nRow++;
                int[] children = result.Children[frn];
                if (children != null)
                    for (int i = children.Length - 1; i >= 0; i--) stack.Push(new KeyValuePair<int, int>(children[i], item.Value + 1));
            }
            sheet.Cells[0, 0].ColumnWidth = 80;
            sheet.Cells[0, 1].ColumnWidth = 18;
            // The root row is always written, so nRow is at least 5 and the range never runs above
            // row 4.
            sheet.Cells[4, 1, Math.Max(nRow - 1, 4), 1].NumberFormat = "#,##0";
            sheet.Cells[4, 5, Math.Max(nRow - 1, 4), 5].NumberFormat = "#,##0";
            sheet.Cells[0, 5].ColumnWidth = 18;
            sheet.Cells[3, 0, Math.Max(nRow - 1, 4), 5].AutoFilter();
            // Freezes the four rows above the data so the headers stay visible while scrolling.
            sheet.WindowInfo.SplitRows = 4;
            sheet.WindowInfo.FreezePanes = true;
            return workbook;
        }

        // ----- 比較 -----------------------------------------------------------

        private void buttonCompare_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = Msg(10393);
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    DateTime? scannedAt;
                    m_previous = ReadPrevious(dialog.FileName, out scannedAt);
                    long nPreviousRoot;
                    // If the file has no root row, nPreviousRoot stays 0 and the delta equals the
                    // whole current total.
                    m_previous.TryGetValue((m_result.Drive + ":\\").ToLowerInvariant(), out nPreviousRoot);
                    long nDelta = m_result.Total[FRN_ROOT] - nPreviousRoot;
                    m_strPreviousInfo = string.Format(Msg(10398), Path.GetFileName(dialog.FileName),
                        scannedAt.HasValue ? scannedAt.Value.ToString("yyyy/MM/dd HH:mm") : "-",
                        (nDelta >= 0 ? "+" : "-") + SizeText(Math.Abs(nDelta)));
                    m_grid.Columns[COL_DELTA].Visible = true;
                    m_grid.Invalidate();
                    UpdateSummary();
                }
                catch (Exception ex)
                {
                    // If ReadPrevious throws, m_previous is not replaced and the delta column
                    // keeps its earlier state.
                    FADLog.Error("DiskUsage.Compare", ex);
                    MessageDialog.Show(this, Msg(10399) + "\r\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        // .xlsx (本アプリが出力したもの) / それ以外はTSVとして読む
        internal static Dictionary<string, long> ReadPrevious(string strFile, out DateTime? scannedAt)
        {
            var previous = new Dictionary<string, long>(StringComparer.Ordinal);
            scannedAt = null;
            if (string.Equals(Path.GetExtension(strFile), ".xlsx", StringComparison.OrdinalIgnoreCase))
            {
                XSheet sheet = XlsxReader.Read(strFile).Sheets[0];
                object scanValue = sheet.Cells[1, 1].Value;
                // The scan time may come back as a DateTime or as an OLE Automation date number;
                // any other value leaves it null.
                if (scanValue is DateTime) scannedAt = (DateTime)scanValue;
                else if (scanValue is double) scannedAt = DateTime.FromOADate((double)scanValue);
                for (int r = 4; r < sheet.RowCount; r++)
                {
                    string strPath = sheet.Cells[r, 0].Value as string;
                    object sizeValue = sheet.Cells[r, 1].Value;
                    if (string.IsNullOrEmpty(strPath) || sizeValue == null) continue;
                    // A size that cannot be converted throws, and the caller reports the error.
                    previous[strPath.ToLowerInvariant()] = Convert.ToInt64(sizeValue, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            else
            {
                string[] lines = File.ReadAllLines(strFile);
                if (lines.Length > 1)
                {
                    // The scan time is taken from the second field of the second line, with quotes
                    // stripped, and parsed with the invariant culture.
                    string[] f = lines[1].Split('\t');
                    DateTime parsed;
                    if (f.Length > 1 && DateTime.TryParse(f[1].Trim('"'), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsed)) scannedAt = parsed;
                }
                for (int i = 4; i < lines.Length; i++)
                {
                    string[] f = lines[i].Split('\t');
                    long n;
                    // Sizes may be quoted and carry thousands separators, so "\"1,234\"" becomes
                    // 1234; lines with no parsable size are skipped.
                    if (f.Length > 1 && long.TryParse(f[1].Trim('"').Replace(",", ""), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out n))
                        previous[f[0].Trim('"').ToLowerInvariant()] = n;
                }
            }
            // A file that yields no rows is rejected, so Compare shows an error and sets up no
            // comparison.
            if (previous.Count == 0) throw new InvalidDataException(strFile);
            return previous;
        }
    }
}
