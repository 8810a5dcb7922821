/*
 * Compares every file under a chosen folder with an optional previously saved scan and shows the
 * result in a virtual grid. The scan runs on a background thread inside FileHashScan. A UI timer
 * polls every 300 ms, rebuilds the visible row list from the shared item collection under a lock,
 * and updates the progress text. When the thread ends, the timer finalizes the scan, updates the
 * summary and enables saving. Loading a previous result re-evaluates the rows already shown, and
 * the quick option passes that previous result into the scan. The finished result can be written
 * as a workbook, and a row can be opened in the file explorer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using FileAuthorityDesigner;
using FileAuthorityDesigner.Core;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.FileHash
{
    /// <summary>
    ///     A Form that checks, per file, whether it has changed since a previously saved
    ///     scan.  This is written in code (no designer file).
    /// </summary>
    internal sealed class FileHashForm : Form
    {
        private static String Msg(Int32 n)
        {
            return Messages.Message(n);
        }

        /// <summary>
        /// Column indexes into m_grid. They must match the order of the header and width arrays
        /// built in InitGrid, because CellValueNeeded and CellFormatting use them to decide what
        /// each cell shows.
        /// </summary>
        private const Int32 COL_PATH = 0;
        private const Int32 COL_STATE = 1;
        private const Int32 COL_SIZE = 2;
        private const Int32 COL_MODIFIED = 3;
        private const Int32 COL_HASH = 4;

        /// <summary>
        /// Set and cleared only on the UI thread, but also read in the FormClosing handler.
        /// volatile keeps that read current. While true, the check button acts as cancel and the
        /// other inputs are disabled.
        /// </summary>
        private volatile Boolean m_IsBusy;

        private readonly TextBox m_textFolder = new TextBox();
        private readonly Button m_buttonBrowse = new Button();
        private readonly Button m_buttonCheck = new Button();
        private readonly TextBox m_textPrevious = new TextBox();
        private readonly Button m_buttonPrevious = new Button();
        private readonly Button m_buttonPreviousClear = new Button();
        private readonly CheckBox m_checkOnlyChanged = new CheckBox();
        private readonly CheckBox m_checkQuick = new CheckBox();
        private readonly Label m_labelSummary = new Label();
        private readonly DataGridView m_grid = new DataGridView();
        private readonly Button m_buttonSave = new Button();
        private readonly Button m_buttonClose = new Button();
        /// <summary>
        /// Holds the scan state shared with the worker thread. Items is locked while read, and
        /// PreviousResult, Folder and the counters drive the summary and the button states.
        /// </summary>
        private readonly FileHashScan m_scan = new FileHashScan();
        /// <summary>
        /// Rows currently shown in the virtual grid, rebuilt from m_scan by RefreshRows. The cell
        /// events index into it directly, so its count must match m_grid.RowCount.
        /// </summary>
        private readonly List<FileHashScan.Item> m_rows = new List<FileHashScan.Item>();

        #region Constructor

        /// <summary>
        /// Builds the layout by hand with fixed pixel positions. AutoScaleMode is None, so these
        /// coordinates are not rescaled, and anchors let the path boxes, summary and grid grow with
        /// the form.
        /// </summary>
        public FileHashForm()
        {
            Text = Msg(10430);
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(960, 640);
            MinimumSize = new Size(700, 440);

            var n = UIStyle.AddDescription(this, Msg(10431), new Rectangle(12, 12, 936, 40));
            n.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            AddLabel(Msg(10407), 66);
            m_textFolder.Location = new Point(110, 63);
            m_textFolder.Size = new Size(600, 21);
            m_textFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_textFolder);

            m_buttonBrowse.Text = "...";
            m_buttonBrowse.Location = new Point(716, 61);
            m_buttonBrowse.Size = new Size(36, 25);
            m_buttonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonBrowse.Click += buttonBrowse_Click;
            Controls.Add(m_buttonBrowse);

            m_buttonCheck.Text = Msg(10380);
            m_buttonCheck.Location = new Point(762, 61);
            m_buttonCheck.Size = new Size(100, 25);
            m_buttonCheck.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonCheck.Click += buttonCheck_Click;
            Controls.Add(m_buttonCheck);

            AddLabel(Msg(10432), 96);
            m_textPrevious.Location = new Point(110, 93);
            m_textPrevious.Size = new Size(600, 21);
            m_textPrevious.ReadOnly = true;
            m_textPrevious.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_textPrevious);

            m_buttonPrevious.Text = "...";
            m_buttonPrevious.Location = new Point(716, 91);
            m_buttonPrevious.Size = new Size(36, 25);
            m_buttonPrevious.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonPrevious.Click += buttonPrevious_Click;
            Controls.Add(m_buttonPrevious);

            m_buttonPreviousClear.Text = Msg(10375);
            m_buttonPreviousClear.Location = new Point(762, 91);
            m_buttonPreviousClear.Size = new Size(100, 25);
            m_buttonPreviousClear.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // Clearing goes through SetPrevious, which also unchecks quick mode.
            m_buttonPreviousClear.Click += (s, e) => SetPrevious(null, null);
            Controls.Add(m_buttonPreviousClear);

            m_checkQuick.Text = Msg(10435);
            m_checkQuick.AutoSize = true;
            m_checkQuick.Location = new Point(110, 122);
            Controls.Add(m_checkQuick);

            m_checkOnlyChanged.Text = Msg(10434);
            // Starts filtered, so only noteworthy states and deleted files are listed until
            // unchecked. Toggling the box rebuilds the rows immediately.
            m_checkOnlyChanged.Checked = true;
            m_checkOnlyChanged.AutoSize = true;
            m_checkOnlyChanged.Location = new Point(110, 144);
            m_checkOnlyChanged.CheckedChanged += (s, e) => RefreshRows();
            Controls.Add(m_checkOnlyChanged);

            m_labelSummary.Location = new Point(12, 168);
            m_labelSummary.Size = new Size(936, 36);
            m_labelSummary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_labelSummary);

            InitGrid();

            m_buttonSave.Text = Msg(10381);
            m_buttonSave.Location = new Point(12, 602);
            m_buttonSave.Size = new Size(140, 27);
            m_buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonSave.Click += buttonSave_Click;
            Controls.Add(m_buttonSave);

            m_buttonClose.Text = Msg(10165);
            m_buttonClose.Location = new Point(858, 602);
            m_buttonClose.Size = new Size(90, 27);
            m_buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_buttonClose.Click += (sender, e) => Close();
            Controls.Add(m_buttonClose);

            // Enter starts a check, or cancels one in progress. Escape closes the form, which is
            // refused while busy.
            AcceptButton = m_buttonCheck;
            CancelButton = m_buttonClose;

            UIStyle.ApplyToForm(this, m_buttonCheck);

            // Closing during a scan is refused and turned into a cancel request. The user must
            // close again after the timer sees the thread end and clears m_IsBusy.
            FormClosing += (sender, e) =>
            {
                if (m_IsBusy)
                {
                    m_scan.IsCancel = true;
                    e.Cancel = true;
                }
            };

            UpdateButtons();
        }

        /// <summary>
        /// Places a fixed-width caption at the left margin. Callers pass a y three pixels below the
        /// matching text box's top so the text lines up.
        /// </summary>
        private void AddLabel(String strText, Int32 nY)
        {
            var p = new Label();
            p.Text = strText;
            p.Location = new Point(12, nY);
            p.Size = new Size(95, 18);
            Controls.Add(p);
        }

        /// <summary>
        /// VirtualMode means the grid stores no values: it asks grid_CellValueNeeded for each
        /// visible cell, so only RowCount has to be kept in step with m_rows.
        /// </summary>
        private void InitGrid()
        {
            m_grid.Location = new Point(12, 208);
            m_grid.Size = new Size(936, 384);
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
            // Falls back to the form's own font when no UI font is returned.
            m_grid.Font = UIStyle.GetUIFont(9) ?? Font;
            m_grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;

            var heads = new[] { Msg(10395), Msg(10444), Msg(10384), Msg(10413), "SHA-256" };
            var widths = new[] { 360, 220, 90, 130, 200 };
            for (var i = 0; i < heads.Length; i++)
            {
                var c = new DataGridViewTextBoxColumn();
                c.HeaderText = heads[i];
                c.Width = widths[i];
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                // Sizes are right-aligned so digits line up. The path column fills the remaining
                // width but never narrows below 200 pixels.
                if (i == COL_SIZE)
                {
                    c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
                if (i == COL_PATH)
                {
                    c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    c.MinimumWidth = 200;
                }
                m_grid.Columns.Add(c);
            }

            m_grid.CellValueNeeded += grid_CellValueNeeded;
            m_grid.CellFormatting += grid_CellFormatting;
            m_grid.CellDoubleClick += grid_CellDoubleClick;
            Controls.Add(m_grid);
        }

        #endregion

        #region Control

        /// <summary>
        /// The check button doubles as a cancel button while busy. Clear and quick mode need a
        /// loaded previous result, and saving needs m_scan.Folder to be set.
        /// </summary>
        private void UpdateButtons()
        {
            m_buttonCheck.Text = m_IsBusy ? Msg(10374) : Msg(10380);
            m_textFolder.Enabled = !m_IsBusy;
            m_buttonBrowse.Enabled = !m_IsBusy;
            m_buttonPrevious.Enabled = !m_IsBusy;
            m_buttonPreviousClear.Enabled = !m_IsBusy && m_scan.PreviousResult != null;
            m_checkQuick.Enabled = !m_IsBusy && m_scan.PreviousResult != null;
            m_buttonSave.Enabled = !m_IsBusy && m_scan.Folder != null;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                // The dialog opens at the currently typed folder, if any.
                dialog.SelectedPath = m_textFolder.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_textFolder.Text = dialog.SelectedPath;
                }
            }
        }

        private void buttonPrevious_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = Msg(10393);
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                try
                {
                    // A read failure lands in the catch below before SetPrevious runs, so the
                    // current previous result stays as it was.
                    var previous = FileHashScan.ReadPrevious(dialog.FileName);
                    SetPrevious(previous, dialog.FileName);
                    // When no folder has been typed yet, the folder recorded in the previous scan
                    // is filled in so a check can start right away.
                    if (AuthorityOutput.ToPathText(m_textFolder.Text).Length == 0 &&
                        !String.IsNullOrEmpty(previous.Folder))
                    {
                        m_textFolder.Text = previous.Folder;
                    }
                }
                catch (Exception exception)
                {
                    FADLog.Error("FileHash.Previous", exception, 235, "buttonPrevious_Click", "C:\\work\\rel3032\\FileAuthorityDesigner_v3_dnf45\\FAD\\FileHash\\FileHashForm.cs");
                    MessageDialog.Show(this, Msg(10448) + "\r\n" + exception.Message, Text,
                                       MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Passing null clears the previous result. Quick mode is turned off then because it
        /// depends on that result.
        /// </summary>
        private void SetPrevious(FileHashScan.Previous previous, String strFile)
        {
            m_scan.SetPrevious(previous, strFile);
            m_textPrevious.Text = previous == null ? "" : strFile;
            if (previous == null)
            {
                m_checkQuick.Checked = false;
            }

            // Re-evaluate the rows already on screen against the new previous result.
            RefreshRows();
            // The summary is only refreshed once a scan has set a folder; before that the label
            // keeps its current text.
            if (m_scan.Folder != null)
            {
                UpdateSummary();
            }
            UpdateButtons();
        }

        /// <summary>
        /// A second click while busy only raises the cancel flag. The worker is expected to notice
        /// it and end, after which the timer does the normal completion.
        /// </summary>
        private void buttonCheck_Click(object sender, EventArgs e)
        {
            if (m_IsBusy)
            {
                m_scan.IsCancel = true;
                return;
            }

            var strFolder = AuthorityOutput.ToPathText(m_textFolder.Text);
            if (strFolder.Length == 0 || !Directory.Exists(strFolder))
            {
                MessageDialog.Show(this, Msg(10419), Text,
                                   MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The scan and Finish both receive this full path, so relative input becomes absolute.
            strFolder = Path.GetFullPath(strFolder);

            // State from the last run is cleared before the worker starts, so polling never shows
            // old items mixed with new ones.
            m_scan.Reset();
            m_rows.Clear();
            m_grid.RowCount = 0;
            m_IsBusy = true;
            UpdateButtons();

            // Quick mode is decided once, here. The checkbox can't change during the scan because
            // it is disabled while busy.
            FileHashScan.Previous quick = m_checkQuick.Checked ? m_scan.PreviousResult : null;
            var sw = Stopwatch.StartNew();
            // The lambda captures strFolder and quick, so later edits to the text box do not
            // affect the running scan.
            var thread = new Thread(() => m_scan.Scan(strFolder, quick));
            thread.IsBackground = true;
            thread.Start();

            // Poll from the UI thread so the worker never touches a control.
            var timer = new System.Windows.Forms.Timer();
            timer.Interval = 300;
            timer.Tick += (s, ev) =>
            {
                // While the worker is alive, each tick shows the partial results and progress.
                if (thread.IsAlive)
                {
                    RefreshRows();
                    m_labelSummary.Text = m_scan.ProgressText();
                    return;
                }

                // Completion runs on the UI thread. Finish gets the elapsed time first, so the
                // rows and summary built afterwards reflect the final counts.
                timer.Stop();
                timer.Dispose();

                m_IsBusy = false;
                m_scan.Finish(strFolder, sw.ElapsedMilliseconds);
                RefreshRows();
                UpdateSummary();
                UpdateButtons();
                FADLog.Info("FileHash: files=" + m_scan.FileCount + " bytes=" + m_scan.Bytes + " "
                            + m_scan.ElapsedMs + "ms" + (quick != null ? " quick" : "")
                            + (m_scan.IsCancel ? " canceled" : ""), 294, "buttonCheck_Click", "C:\\work\\rel3032\\FileAuthorityDesigner_v3_dnf45\\FAD\\FileHash\\FileHashForm.cs");
            };
            timer.Start();
        }

        /// <summary>
        /// Same, None and Online are hidden by the only-changed filter. Every other state, such as
        /// Added, Changed, ContentOnly or Unreadable, is listed.
        /// </summary>
        private static Boolean IsNoteworthy(FileHashScan.State state)
        {
            return state != FileHashScan.State.Same
                && state != FileHashScan.State.None
                && state != FileHashScan.State.Online;
        }

        /// <summary>
        /// Recomputes each item's State from the current previous result under the Items lock,
        /// since the worker may still be adding to it, then appends the deleted entries. Example:
        /// with the filter on, 10 items of which 2 are Changed, plus 1 deleted entry, give 3 rows.
        /// </summary>
        private void RefreshRows()
        {
            var onlyChanged = m_checkOnlyChanged.Checked;
            m_rows.Clear();
            lock (m_scan.Items)
            {
                foreach (var item in m_scan.Items)
                {
                    item.State = m_scan.StateOf(item);
                    if (!onlyChanged || IsNoteworthy(item.State))
                    {
                        m_rows.Add(item);
                    }
                }
            }
            // Deleted entries are read without the lock and always shown, even when only changed
            // files are listed.
            foreach (var deleted in m_scan.Deleted)
            {
                deleted.State = FileHashScan.State.Deleted;
                m_rows.Add(deleted);
            }

            // RowCount is set only when it differs. Invalidate still repaints, because the states
            // of existing rows may have changed.
            if (m_grid.RowCount != m_rows.Count)
            {
                m_grid.RowCount = m_rows.Count;
            }
            m_grid.Invalidate();
        }

        private void UpdateSummary()
        {
            m_labelSummary.Text = m_scan.SummaryText();
        }

        #endregion

        #region Grid

        private void grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The grid can ask for a row just after m_rows shrank; such requests get no value.
            if (e.RowIndex >= m_rows.Count)
            {
                return;
            }
            var item = m_rows[e.RowIndex];
            switch (e.ColumnIndex)
            {
                case COL_PATH:
                    e.Value = item.Path;
                    break;
                case COL_STATE:
                    e.Value = FileHashScan.StateCellText(item, item.State);
                    break;
                case COL_SIZE:
                    // Grouped with the current culture's separator, e.g. 1234567 becomes 1,234,567
                    // with a comma separator.
                    e.Value = item.Size.ToString("#,0");
                    break;
                case COL_MODIFIED:
                    // DateTime.MinValue marks an item without a known time and is shown as an
                    // empty cell.
                    e.Value = item.Modified == DateTime.MinValue
                        ? ""
                        : item.Modified.ToString("yyyy/MM/dd HH:mm:ss");
                    break;
                case COL_HASH:
                    e.Value = item.Hash ?? "";
                    break;
            }
        }

        private void grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only the state column is colored.
            if (e.RowIndex < 0 || e.RowIndex >= m_rows.Count || e.ColumnIndex != COL_STATE)
            {
                return;
            }
            switch (m_rows[e.RowIndex].State)
            {
                case FileHashScan.State.ContentOnly:
                    e.CellStyle.ForeColor = Color.FromArgb(192, 0, 0);
                    // ContentOnly gets bold red, which sets it apart from the plain red used for
                    // other changes.
                    e.CellStyle.Font = new Font(m_grid.Font, FontStyle.Bold);
                    break;
                case FileHashScan.State.Changed:
                case FileHashScan.State.Unreadable:
                    e.CellStyle.ForeColor = Color.FromArgb(192, 0, 0);
                    break;
                case FileHashScan.State.Added:
                    e.CellStyle.ForeColor = Color.FromArgb(31, 78, 120);
                    break;
                case FileHashScan.State.Deleted:
                case FileHashScan.State.Online:
                    e.CellStyle.ForeColor = Color.Gray;
                    break;
            }
        }

        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the header. Deleted files no longer exist, so nothing is opened for
            // them.
            if (e.RowIndex < 0 || e.RowIndex >= m_rows.Count || m_rows[e.RowIndex].IsDeleted)
            {
                return;
            }
            try
            {
                // The /select switch opens the containing folder with the file highlighted. The
                // path is quoted so that spaces survive.
                Process.Start("explorer.exe", "/select,\"" + m_rows[e.RowIndex].Path + "\"");
            }
            catch (Exception exception)
            {
                FADLog.Error("FileHash.Explorer", exception, 391, "grid_CellDoubleClick", "C:\\work\\rel3032\\FileAuthorityDesigner_v3_dnf45\\FAD\\FileHash\\FileHashForm.cs");
            }
        }

        #endregion

        #region Save

        /// <summary>
        /// The proposed file name is FileHash_ followed by the scan's check time in yyyyMMdd_HHmmss
        /// form.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = Msg(10393);
                dialog.FileName = "FileHash_" + m_scan.CheckedAt.ToString("yyyyMMdd_HHmmss") + ".xlsx";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                // The wait cursor is restored in finally, even when writing fails.
                var cursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    OutputWorkbookFile.Write(m_scan.MakeWorkbook(), dialog.FileName);
                    // Success is reported in the summary label rather than in a dialog.
                    m_labelSummary.Text = Msg(10394) + dialog.FileName;
                }
                catch (Exception exception)
                {
                    FADLog.Error("FileHash.Save", exception, 417, "buttonSave_Click", "C:\\work\\rel3032\\FileAuthorityDesigner_v3_dnf45\\FAD\\FileHash\\FileHashForm.cs");
                    MessageDialog.Show(this, exception.Message, Text,
                                       MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    Cursor.Current = cursor;
                }
            }
        }

        #endregion
    }
}
