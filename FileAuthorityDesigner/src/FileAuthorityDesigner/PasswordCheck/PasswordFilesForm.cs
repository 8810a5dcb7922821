/*
 * Lets the user pick a folder, scans its tree on a background thread for documents that
 * PasswordDetector reports as protected, and then lists and exports what it finds. A click on the
 * check button clears the previous state, starts Walk on a worker thread and starts a UI timer.
 * The worker appends Item records to m_items under a lock and increments shared counters through
 * Interlocked. Each timer tick copies the filtered items into m_rows and repaints the virtual-mode
 * grid. When the worker ends, the tick records the folder and finish time, which enables saving,
 * and saving builds a workbook from m_rows, so the export holds exactly what the grid shows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FileAuthorityDesigner.Core;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.PasswordCheck
{
    /// <summary>
    /// フォルダ配下のパスワード保護ファイルを再帰チェックして一覧表示・エクセル出力するダイアログ (10406)。
    /// </summary>
    internal sealed class PasswordFilesForm : Form
    {
        /// <summary>
        /// Looks up a display string by message number; every visible text in the dialog goes
        /// through it.
        /// </summary>
        private static string Msg(int n) { return Messages.Message(n); }
        private readonly TextBox m_textFolder = new TextBox();
        private readonly Button m_buttonBrowse = new Button();
        private readonly Button m_buttonCheck = new Button();
        private readonly CheckBox m_checkOnlyProtected = new CheckBox();
        private readonly Label m_labelSummary = new Label();
        private readonly DataGridView m_grid = new DataGridView();
        private readonly Button m_buttonSave = new Button();
        private readonly Button m_buttonClose = new Button();

        /// <summary>
        /// Column indices shared by the grid and the exported sheet; InitGrid adds columns in this
        /// same order, so each constant addresses both the matching grid column and the matching
        /// sheet column.
        /// </summary>
        private const int COL_PATH = 0, COL_RESULT = 1, COL_NOTE = 2, COL_SIZE = 3, COL_MODIFIED = 4;

        /// <summary>
        /// Extra attribute bits that FileAttributes does not name; Walk tests them together with
        /// Offline to skip files whose content would first have to be fetched.
        /// </summary>
        private const FileAttributes FILE_ATTRIBUTE_RECALL_ON_OPEN = (FileAttributes)0x40000;
        private const FileAttributes FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS = (FileAttributes)0x400000;

        // チェック結果 (ワーカーが書き、描画・保存はメインスレッドから読む)
        private readonly List<Item> m_items = new List<Item>();
        // 現在表示中の行 (メインスレッドからのみ触る)
        private readonly List<Item> m_rows = new List<Item>();
        /// <summary>
        /// Volatile because the UI thread sets m_IsCancel while the worker polls it, and m_IsBusy
        /// is read by the closing handler and UpdateButtons.
        /// </summary>
        private volatile bool m_IsBusy, m_IsCancel;
        /// <summary>
        /// Incremented by the worker through Interlocked and read by the timer tick for the
        /// progress and summary texts.
        /// </summary>
        private int m_nChecked, m_nProtected, m_nUnreadable, m_nDirError;
        /// <summary>
        /// Stays null until a run has ended, whether completed or cancelled; UpdateButtons enables
        /// saving only once it is set.
        /// </summary>
        private string m_strFolder;
        /// <summary>
        /// Time the last run ended, used in the default save name and written into the sheet.
        /// </summary>
        private DateTime m_checkedAt;
        /// <summary>
        /// Elapsed milliseconds, copied from the run's stopwatch on every tick.
        /// </summary>
        private long m_lElapsed;

        /// <summary>
        /// One checked file. If FileInfo fails, Size stays 0 and Modified stays DateTime.MinValue,
        /// which the grid and sheet both show as an empty date.
        /// </summary>
        private sealed class Item
        {
            public string Path;
            public PasswordDetector.Result Result;
            /// <summary>
            /// Message number that explains the result, or 0 when there is none; in that case the
            /// Error text is shown instead.
            /// </summary>
            public int Note;
            public string Error;
            public long Size;
            public DateTime Modified;
        }

        /// <summary>
        /// Lays out the controls at fixed coordinates with anchors, so the folder box, summary and
        /// grid stretch with the window while the buttons stay at its edges.
        /// </summary>
        public PasswordFilesForm()
        {
            Text = Msg(10405);
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(900, 620);
            MinimumSize = new Size(640, 420);

            Label descriptionLabel = UIStyle.AddDescription(this, Msg(10406), new Rectangle(12, 12, 876, 40));
            descriptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            Label folderLabel = new Label();
            folderLabel.Text = Msg(10407);
            folderLabel.Location = new Point(12, 66);
            folderLabel.Size = new Size(80, 18);
            Controls.Add(folderLabel);

            m_textFolder.Location = new Point(95, 63);
            m_textFolder.Size = new Size(560, 21);
            m_textFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_textFolder);

            m_buttonBrowse.Text = "...";
            m_buttonBrowse.Location = new Point(660, 61);
            m_buttonBrowse.Size = new Size(36, 25);
            m_buttonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonBrowse.Click += buttonBrowse_Click;
            Controls.Add(m_buttonBrowse);

            m_buttonCheck.Text = Msg(10380);
            m_buttonCheck.Location = new Point(706, 61);
            m_buttonCheck.Size = new Size(100, 25);
            m_buttonCheck.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonCheck.Click += buttonCheck_Click;
            Controls.Add(m_buttonCheck);

            m_checkOnlyProtected.Text = Msg(10409);
            // Checked by default, so at first only files that are protected or could not be judged
            // are listed; toggling the box re-filters the existing results without rescanning.
            m_checkOnlyProtected.Checked = true;
            m_checkOnlyProtected.AutoSize = true;
            m_checkOnlyProtected.Location = new Point(95, 92);
            m_checkOnlyProtected.CheckedChanged += delegate
            {
                RefreshRows();
            };
            Controls.Add(m_checkOnlyProtected);

            m_labelSummary.Location = new Point(12, 116);
            m_labelSummary.Size = new Size(876, 18);
            m_labelSummary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_labelSummary);

            InitGrid();

            m_buttonSave.Text = Msg(10381);
            m_buttonSave.Location = new Point(12, 582);
            m_buttonSave.Size = new Size(140, 27);
            m_buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonSave.Click += buttonSave_Click;
            Controls.Add(m_buttonSave);

            m_buttonClose.Text = Msg(10165);
            m_buttonClose.Location = new Point(798, 582);
            m_buttonClose.Size = new Size(90, 27);
            m_buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_buttonClose.Click += delegate { Close(); };
            Controls.Add(m_buttonClose);

            // Enter starts a check, or cancels a running one, and Escape closes the dialog.
            AcceptButton = m_buttonCheck;
            CancelButton = m_buttonClose;
            UIStyle.ApplyToForm(this, new Button[] { m_buttonCheck });
            // While a scan runs, a close request is refused and turned into a cancel request; once
            // the timer sees the worker end and clears m_IsBusy, closing works again.
            FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                if (m_IsBusy)
                {
                    m_IsCancel = true;
                    e.Cancel = true;
                }
            };
            UpdateButtons();
        }

        /// <summary>
        /// Puts the grid in virtual mode, so it stores no cell values and asks grid_CellValueNeeded
        /// for each visible cell, which reads from m_rows. Sorting is off, so rows always appear in
        /// scan order.
        /// </summary>
        private void InitGrid()
        {
            m_grid.Location = new Point(12, 140);
            m_grid.Size = new Size(876, 432);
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
            m_grid.ColumnHeadersDefaultCellStyle.BackColor = OutputColors.Header;
            m_grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            m_grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_grid.Font = UIStyle.GetUIFont(9f) ?? Font;
            m_grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;

            string[] headers = { Msg(10395), Msg(10411), Msg(10412), Msg(10384), Msg(10413) };
            int[] widths = { 400, 230, 160, 90, 130 };
            for (int i = 0; i < headers.Length; i++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = headers[i];
                column.Width = widths[i];
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                // Index 3 is COL_SIZE, right-aligned so the formatted byte counts line up.
                if (i == 3)
                {
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
                // The path column takes the leftover width, so long paths get the most room when
                // the window is resized.
                if (i == COL_PATH)
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    column.MinimumWidth = 200;
                }
                m_grid.Columns.Add(column);
            }
            m_grid.CellValueNeeded += grid_CellValueNeeded;
            m_grid.CellDoubleClick += grid_CellDoubleClick;
            Controls.Add(m_grid);
        }

        /// <summary>
        /// While busy, the check button doubles as the cancel button, and the folder box and browse
        /// button are locked so the folder cannot change under a running scan.
        /// </summary>
        private void UpdateButtons()
        {
            m_buttonCheck.Text = m_IsBusy ? Msg(10374) : Msg(10380);
            m_textFolder.Enabled = !m_IsBusy;
            m_buttonBrowse.Enabled = !m_IsBusy;
            m_buttonSave.Enabled = !m_IsBusy && m_strFolder != null;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = m_textFolder.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_textFolder.Text = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Starts a scan, or only sets the cancel flag when one is already running; the worker
        /// notices the flag at its next file or folder, and the timer tick then finishes the run as
        /// usual.
        /// </summary>
        private void buttonCheck_Click(object sender, EventArgs e)
        {
            if (m_IsBusy)
            {
                m_IsCancel = true;
                return;
            }
            string strFolder = AuthorityOutput.ToPathText(m_textFolder.Text);
            // An empty or nonexistent folder stops here with a warning, before any previous
            // results are cleared.
            if (strFolder.Length == 0 || !Directory.Exists(strFolder))
            {
                MessageDialog.Show(this, Msg(10419), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Previous results are wiped before the worker starts, and m_strFolder is reset so
            // Save stays disabled until this run ends.
            lock (m_items)
            {
                m_items.Clear();
            }
            m_rows.Clear();
            m_grid.RowCount = 0;
            m_nChecked = m_nProtected = m_nUnreadable = m_nDirError = 0;
            m_strFolder = null;
            m_IsBusy = true;
            m_IsCancel = false;
            UpdateButtons();

            Stopwatch sw = Stopwatch.StartNew();
            Thread thread = new Thread(delegate() { Walk(strFolder); });
            // A background thread does not keep the process alive if the application exits
            // mid-scan.
            thread.IsBackground = true;
            thread.Start();

            // A Windows Forms timer fires on the UI thread, so its handler may touch controls and
            // m_rows directly, while the worker never touches the UI.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 300;
            timer.Tick += delegate(object s, EventArgs ev)
            {
                m_lElapsed = sw.ElapsedMilliseconds;
                bool bAlive = thread.IsAlive;
                RefreshRows();
                // While the worker is alive, the tick only shows the progress counts and returns;
                // the finishing steps run once, on the first tick after the thread has ended.
                if (bAlive)
                {
                    m_labelSummary.Text = string.Format(Msg(10423),
                        m_nChecked.ToString("#,0"), m_nProtected.ToString("#,0"));
                    return;
                }
                // The timer disposes itself, so each run owns exactly one timer, and it lives
                // until that run's worker ends.
                timer.Stop();
                timer.Dispose();
                m_IsBusy = false;
                m_strFolder = strFolder;
                m_checkedAt = DateTime.Now;
                FADLog.Info("PasswordFiles: checked=" + m_nChecked.ToString() + " protected=" + m_nProtected.ToString()
                    + " unreadable=" + m_nUnreadable.ToString() + " " + m_lElapsed.ToString() + "ms" + (m_IsCancel ? " canceled" : ""));
                UpdateSummary();
                UpdateButtons();
            };
            timer.Start();
        }

        /// <summary>
        /// Builds the final summary from the counts and the elapsed seconds, so 12345 ms shows as
        /// 12.3. A note for unreadable folders is appended when there are any, and a cancel note
        /// when the run was stopped.
        /// </summary>
        private void UpdateSummary()
        {
            string strText = string.Format(Msg(10424), m_nChecked.ToString("#,0"),
                m_nProtected.ToString("#,0"), m_nUnreadable.ToString("#,0"), (m_lElapsed / 1000.0).ToString("0.0"));
            if (m_nDirError > 0)
            {
                strText += string.Format(Msg(10425), m_nDirError.ToString("#,0"));
            }
            if (m_IsCancel)
            {
                strText += Msg(10426);
            }
            m_labelSummary.Text = strText;
        }

        // ---------- 走査ワーカー ----------

        private void Walk(string strRoot)
        {
            // Walks the tree depth-first with an explicit stack instead of recursion, so deep
            // trees cannot overflow the call stack; each folder's files are checked before any of
            // its subfolders.
            Stack<string> stack = new Stack<string>();
            stack.Push(strRoot);
            while (stack.Count > 0 && !m_IsCancel)
            {
                string strFolder = stack.Pop();
                string[] files;
                string[] directories;
                try
                {
                    // If listing either the files or the subfolders throws, the whole folder and
                    // its subtree are skipped and counted as a folder error.
                    files = Directory.GetFiles(strFolder);
                    directories = Directory.GetDirectories(strFolder);
                }
                catch (Exception)
                {
                    Interlocked.Increment(ref m_nDirError);
                    continue;
                }
                // Sorting case-insensitively makes the scan order, and so the list order,
                // independent of the order in which the file system returns names.
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                foreach (string strFile in files)
                {
                    // Cancellation is also checked per file, so a large folder does not delay the
                    // stop; the return ends the walk without visiting what is left on the stack.
                    if (m_IsCancel)
                    {
                        return;
                    }
                    if (!PasswordDetector.IsTarget(strFile))
                    {
                        continue;
                    }
                    Item item = new Item();
                    item.Path = strFile;
                    try
                    {
                        // Failures reading the size, time or attributes are swallowed and the file
                        // is still checked, keeping its default size and date.
                        FileInfo info = new FileInfo(strFile);
                        item.Size = info.Length;
                        item.Modified = info.LastWriteTime;
                        // ネットワークのオフラインファイルはハイドレードで通信量がかかるため飛ばす
                        FileAttributes attr = info.Attributes;
                        if ((attr & (FileAttributes.Offline | FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS | FILE_ATTRIBUTE_RECALL_ON_OPEN)) != 0)
                        {
                            // Skipped files are neither counted nor listed.
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    item.Result = PasswordDetector.Check(strFile, out item.Note, out item.Error);
                    Interlocked.Increment(ref m_nChecked);
                    // Anything other than Protected or NotProtected counts as unreadable, for
                    // example BadFile or any further result value.
                    if (item.Result == PasswordDetector.Result.Protected)
                    {
                        Interlocked.Increment(ref m_nProtected);
                    }
                    else if (item.Result != PasswordDetector.Result.NotProtected)
                    {
                        Interlocked.Increment(ref m_nUnreadable);
                    }
                    // The lock keeps RefreshRows from enumerating the list on the UI thread while
                    // an item is being appended, which would throw.
                    lock (m_items)
                    {
                        m_items.Add(item);
                    }
                }
                Array.Sort(directories, StringComparer.OrdinalIgnoreCase);
                // Subfolders are pushed in reverse sorted order so they pop in ascending order;
                // for the sorted names a, B, c the push order is c, B, a, and a is visited first.
                for (int i = directories.Length - 1; i >= 0; i--)
                {
                    try
                    {
                        // シンボリックリンク・ジャンクションは追わない (ループ防止)
                        if ((File.GetAttributes(directories[i]) & FileAttributes.ReparsePoint) != 0)
                        {
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        // A subfolder whose attributes cannot be read is skipped and counted as a
                        // folder error.
                        Interlocked.Increment(ref m_nDirError);
                        continue;
                    }
                    stack.Push(directories[i]);
                }
            }
        }

        // ---------- 一覧描画 ----------

        private void RefreshRows()
        {
            // Rebuilds the visible list from scratch each time, since it is called on every timer
            // tick and whenever the filter box changes.
            bool bOnlyProtected = m_checkOnlyProtected.Checked;
            m_rows.Clear();
            lock (m_items)
            {
                foreach (Item item in m_items)
                {
                    // The filter hides only NotProtected, so unreadable and bad files stay visible
                    // alongside protected ones.
                    if (bOnlyProtected && item.Result == PasswordDetector.Result.NotProtected)
                    {
                        continue;
                    }
                    m_rows.Add(item);
                }
            }
            // RowCount is set only when the count changes, because setting it rebuilds the grid's
            // rows; Invalidate then makes the grid request values again for the rows already
            // shown.
            if (m_grid.RowCount != m_rows.Count)
            {
                m_grid.RowCount = m_rows.Count;
            }
            m_grid.Invalidate();
        }

        /// <summary>
        /// Maps a result to its display text; the default branch covers every result other than the
        /// three named ones.
        /// </summary>
        private static string ResultText(Item item)
        {
            switch (item.Result)
            {
                case PasswordDetector.Result.Protected:
                    return Msg(10414);
                case PasswordDetector.Result.NotProtected:
                    return Msg(10415);
                case PasswordDetector.Result.BadFile:
                    return Msg(10416);
                default:
                    return Msg(10417);
            }
        }

        /// <summary>
        /// A nonzero Note is itself a message number; otherwise the detector's error text is shown,
        /// or an empty string when there is none.
        /// </summary>
        private static string NoteText(Item item)
        {
            if (item.Note != 0)
            {
                return Msg(item.Note);
            }
            return item.Error ?? "";
        }

        private void grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The grid can ask for a row that m_rows no longer holds, and such a request is left
            // with no value.
            if (e.RowIndex >= m_rows.Count)
            {
                return;
            }
            Item item = m_rows[e.RowIndex];
            switch (e.ColumnIndex)
            {
                case COL_PATH:
                    e.Value = item.Path;
                    break;
                case COL_RESULT:
                    e.Value = ResultText(item);
                    break;
                case COL_NOTE:
                    e.Value = NoteText(item);
                    break;
                case COL_SIZE:
                    e.Value = item.Size.ToString("#,0");
                    break;
                case COL_MODIFIED:
                    // MinValue marks a file whose timestamp could not be read, and it is shown
                    // blank.
                    e.Value = (item.Modified == DateTime.MinValue) ? "" : item.Modified.ToString("yyyy/MM/dd HH:mm");
                    break;
            }
        }

        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the header reports row -1 and is ignored.
            if (e.RowIndex < 0 || e.RowIndex >= m_rows.Count)
            {
                return;
            }
            try
            {
                // Explorer's /select switch opens the containing folder with the file highlighted,
                // and the quotes keep paths with spaces intact; any failure is only logged.
                Process.Start("explorer.exe", "/select,\"" + m_rows[e.RowIndex].Path + "\"");
            }
            catch (Exception ex)
            {
                FADLog.Error("PasswordFiles.Explorer", ex);
            }
        }

        // ---------- エクセル保存 ----------

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // The default name embeds the end time of the last run in yyyyMMdd_HHmmss form.
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = Msg(10393);
                dialog.FileName = "PasswordFiles_" + m_checkedAt.ToString("yyyyMMdd_HHmmss") + ".xlsx";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // A wait cursor shows during the synchronous write and is restored in finally even
                // when writing fails; failures are logged and shown to the user.
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    OutputWorkbookFile.Write(MakeWorkbook(), dialog.FileName);
                    m_labelSummary.Text = Msg(10394) + dialog.FileName;
                }
                catch (Exception ex)
                {
                    FADLog.Error("PasswordFiles.Save", ex);
                    MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    Cursor.Current = oldCursor;
                }
            }
        }

        /// <summary>
        /// Lays out the sheet as follows: row 0 holds the title, row 1 the folder and end time, and
        /// row 2 the count summary without the folder-error and cancel notes. Row 3 is blank, row 4
        /// holds the headers, and data starts at row 5. Rows come from m_rows, so the export
        /// follows the current filter.
        /// </summary>
        private XWorkbook MakeWorkbook()
        {
            XWorkbook book = XWorkbook.New();
            XSheet sheet = book.Sheets[0];
            sheet.Name = "PasswordFiles";

            sheet.Cells[0, 0].Value = Msg(10405);
            sheet.Cells[0, 0].Font.Bold = true;
            sheet.Cells[1, 0].Value = m_strFolder;
            sheet.Cells[1, 1].Value = m_checkedAt;
            sheet.Cells[1, 1].NumberFormat = "yyyy/mm/dd hh:mm:ss";
            sheet.Cells[2, 0].Value = string.Format(Msg(10424), m_nChecked.ToString("#,0"),
                m_nProtected.ToString("#,0"), m_nUnreadable.ToString("#,0"), (m_lElapsed / 1000.0).ToString("0.0"));

            string[] headers = { Msg(10395), Msg(10411), Msg(10412), Msg(10396), Msg(10413) };
            for (int i = 0; i < headers.Length; i++)
            {
                XRange cell = sheet.Cells[4, i];
                cell.Value = headers[i];
                cell.Font.Bold = true;
                cell.Font.Color = Color.White;
                cell.Interior.Color = OutputColors.Header;
            }

            int nRow = 5;
            foreach (Item item in m_rows)
            {
                sheet.Cells[nRow, COL_PATH].Value = item.Path;
                sheet.Cells[nRow, COL_RESULT].Value = ResultText(item);
                sheet.Cells[nRow, COL_NOTE].Value = NoteText(item);
                // Cast to double so the size is stored as a number and the #,##0 format applied
                // below takes effect.
                sheet.Cells[nRow, COL_SIZE].Value = (double)item.Size;
                // The date cell stays empty when the file's time could not be read.
                if (item.Modified != DateTime.MinValue)
                {
                    sheet.Cells[nRow, COL_MODIFIED].Value = item.Modified;
                    sheet.Cells[nRow, COL_MODIFIED].NumberFormat = "yyyy/mm/dd hh:mm";
                }
                nRow++;
            }

            sheet.Cells[0, COL_PATH].ColumnWidth = 80;
            sheet.Cells[0, COL_RESULT].ColumnWidth = 18;
            sheet.Cells[0, COL_NOTE].ColumnWidth = 30;
            sheet.Cells[0, COL_SIZE].ColumnWidth = 14;
            sheet.Cells[0, COL_MODIFIED].ColumnWidth = 18;
            // With no data, nRow stays 5 and nRow - 1 would end above the start row, so the range
            // is clamped to at least row 5; with three items, nRow ends at 8 and the range covers
            // rows 5 to 7.
            sheet.Cells[5, COL_SIZE, Math.Max(nRow - 1, 5), COL_SIZE].NumberFormat = "#,##0";
            // The filter spans from header row 4 through the last data row, across all five
            // columns.
            sheet.Cells[4, COL_PATH, Math.Max(nRow - 1, 5), COL_MODIFIED].AutoFilter();

            // Freezing the first five rows keeps the title, summary and headers in view while
            // scrolling.
            sheet.WindowInfo.SplitRows = 5;
            sheet.WindowInfo.FreezePanes = true;
            return book;
        }
    }
}
