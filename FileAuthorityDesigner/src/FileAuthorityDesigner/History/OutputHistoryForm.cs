/*
 * Shows the saved report versions for one audited folder at a time and lets the user open them or
 * compare two of them. Loading waits until the form is first shown. LoadTargets then rebuilds the
 * folder combo from OutputHistory.Targets and calls LoadItems, which fills the list from that
 * folder's versions. Each list row keeps its item in Tag, while m_items keeps the same rows in
 * list order for index-based pairing. Selection changes drive UpdateButtons. Compare runs
 * AuditDiff on a worker thread while SetBusy locks the UI. Changes to the keep count and folder
 * are saved at once through SaveSettings, and a changed root folder reloads the targets.
 */
using FileAuthorityDesigner.Lib.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using FileAuthorityDesigner.Core;
using FileAuthorityDesigner.Lib;
namespace FileAuthorityDesigner.History
{
    internal sealed class OutputHistoryForm : Form
    {
        private readonly ComboBox m_comboTarget = new ComboBox();
        private readonly ListView m_list = new ListView();
        private readonly Label m_labelStatus = new Label();
        private readonly Button m_buttonOpen = new Button();
        private readonly Button m_buttonComparePrevious = new Button();
        private readonly Button m_buttonCompareSelected = new Button();
        private readonly Button m_buttonFolder = new Button();
        private readonly NumericUpDown m_numericKeep = new NumericUpDown();
        private readonly TextBox m_textFolder = new TextBox();
        private readonly Button m_buttonBrowse = new Button();
        private readonly Button m_buttonClose = new Button();
        /// <summary>
        /// Index-aligned with the combo items, which CurrentTarget relies on to map SelectedIndex
        /// back to a target.
        /// </summary>
        private List<OutputHistory.Target> m_targets = new List<OutputHistory.Target>();
        /// <summary>
        /// Same order as the list rows, so ComparePrevious can treat the row after a selected one
        /// as its previous version.
        /// </summary>
        private List<OutputHistory.Item> m_items = new List<OutputHistory.Item>();
        /// <summary>
        /// Set while LoadTargets rebuilds the combo, so that each SelectedIndexChanged it raises
        /// does not reload the list; LoadTargets calls LoadItems once itself afterwards.
        /// </summary>
        private bool m_IsLoading;

        private static string Msg(int n) { return Messages.Message(n); }

        /// <summary>
        /// Opens with no preferred folder, so the first target in the combo is selected.
        /// </summary>
        public OutputHistoryForm() : this(null)
        {
        }

        /// <summary>
        /// strTarget names the folder to preselect once loading runs on Shown; a path with no match
        /// falls back to the first target.
        /// </summary>
        public OutputHistoryForm(string strTarget)
        {
            Text = Msg(10571);
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(900, 600);
            MinimumSize = new Size(700, 460);
            UIStyle.AddDescription(this, Msg(10572), new Rectangle(12, 12, 876, 54)).Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(new Label { Text = Msg(10573), Location = new Point(12, 79), Size = new Size(70, 18) });

            m_comboTarget.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboTarget.Location = new Point(85, 76);
            m_comboTarget.Size = new Size(803, 21);
            m_comboTarget.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_comboTarget.SelectedIndexChanged += (s, e) => { LoadItems(); };
            Controls.Add(m_comboTarget);

            m_list.Location = new Point(12, 106);
            m_list.Size = new Size(876, 314);
            m_list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_list.View = View.Details;
            m_list.FullRowSelect = true;
            m_list.HideSelection = false;
            // Multi-select is needed for comparing two chosen rows; UpdateButtons enables each
            // action from the selection count.
            m_list.MultiSelect = true;
            m_list.Columns.Add(Msg(10574), 170);
            m_list.Columns.Add(Msg(10575), 100, HorizontalAlignment.Right);
            m_list.Columns.Add(Msg(10576), 560);
            m_list.SelectedIndexChanged += (s, e) => { UpdateButtons(); };
            m_list.DoubleClick += (s, e) => { OpenSelected(); };
            Controls.Add(m_list);

            m_labelStatus.Location = new Point(12, 426);
            m_labelStatus.Size = new Size(876, 18);
            m_labelStatus.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_labelStatus);

            AddButton(m_buttonOpen, Msg(10577), 12, 448, 110, AnchorStyles.Bottom | AnchorStyles.Left).Click += (s, e) => { OpenSelected(); };
            AddButton(m_buttonComparePrevious, Msg(10578), 128, 448, 170, AnchorStyles.Bottom | AnchorStyles.Left).Click += (s, e) => { ComparePrevious(); };
            AddButton(m_buttonCompareSelected, Msg(10579), 304, 448, 170, AnchorStyles.Bottom | AnchorStyles.Left).Click += (s, e) => { CompareSelected(); };
            AddButton(m_buttonFolder, Msg(10580), 728, 448, 160, AnchorStyles.Bottom | AnchorStyles.Right).Click += (s, e) => { OpenFolder(); };

            GroupBox groupSettings = new GroupBox { Text = Msg(10589), Location = new Point(12, 484), Size = new Size(876, 74), Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            Controls.Add(groupSettings);
            groupSettings.Controls.Add(new Label { Text = Msg(10581), Location = new Point(10, 22), Size = new Size(90, 18) });
            m_numericKeep.Location = new Point(102, 19);
            m_numericKeep.Size = new Size(60, 21);
            m_numericKeep.Minimum = 0;
            m_numericKeep.Maximum = 999;
            // Clamped to the Maximum of 999, because a Value above Maximum makes NumericUpDown
            // throw. It is set before the ValueChanged handler is attached, so this first value
            // does not trigger a save.
            m_numericKeep.Value = Math.Min(999, OutputHistory.Keep);
            // Every step of the spinner writes the whole configuration, including whatever folder
            // text is currently in the box.
            m_numericKeep.ValueChanged += (s, e) => { SaveSettings(); };
            groupSettings.Controls.Add(m_numericKeep);
            groupSettings.Controls.Add(new Label { Text = Msg(10582), Location = new Point(168, 22), Size = new Size(690, 18), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right });

            groupSettings.Controls.Add(new Label { Text = Msg(10583), Location = new Point(10, 48), Size = new Size(90, 18) });
            m_textFolder.Location = new Point(102, 45);
            m_textFolder.Size = new Size(664, 21);
            m_textFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_textFolder.Text = OutputHistory.RootFolder;
            // Saving runs when focus leaves the box, and the target list reloads (selecting the
            // first target) only if the effective root folder changed.
            m_textFolder.Leave += (s, e) => { if (SaveSettings()) { LoadTargets(null); } };
            groupSettings.Controls.Add(m_textFolder);
            m_buttonBrowse.Text = Msg(10584);
            m_buttonBrowse.Location = new Point(772, 43);
            m_buttonBrowse.Size = new Size(94, 25);
            m_buttonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_buttonBrowse.Click += buttonBrowse_Click;
            groupSettings.Controls.Add(m_buttonBrowse);

            AddButton(m_buttonClose, Msg(10165), 798, 566, 90, AnchorStyles.Bottom | AnchorStyles.Right).Click += (s, e) => { Close(); };
            // Escape acts like the Close button.
            CancelButton = m_buttonClose;
            UIStyle.ApplyToForm(this, m_buttonComparePrevious);
            Shown += (s, e) => LoadTargets(strTarget);
        }

        /// <summary>
        /// Returns the button so the caller can attach Click in the same statement; all buttons
        /// share a height of 27.
        /// </summary>
        private Button AddButton(Button button, string strText, int x, int y, int nWidth, AnchorStyles anchor)
        {
            button.Text = strText;
            button.Location = new Point(x, y);
            button.Size = new Size(nWidth, 27);
            button.Anchor = anchor;
            Controls.Add(button);
            return button;
        }

        private void LoadTargets(string strSelect)
        {
            m_IsLoading = true;
            try
            {
                m_targets = OutputHistory.Targets();
                m_comboTarget.Items.Clear();
                int nSelect = 0;
                // The requested path and each target path are compared without the long-path
                // prefix and trailing backslashes, ignoring case, so "C:\Data\" matches a target
                // "c:\data". If several targets match, the last one wins.
                string strSelectNormalized = (strSelect == null) ? null : LongPath.RemovePrefix(strSelect).TrimEnd(new char[]{'\\'});
                for (int i = 0; i < m_targets.Count; i++)
                {
                    OutputHistory.Target target = m_targets[i];
                    m_comboTarget.Items.Add(string.Format(Msg(10588), target.Path, target.Count, target.Latest.ToString("yyyy/MM/dd HH:mm")));
                    if (strSelectNormalized != null && string.Equals(target.Path.TrimEnd(new char[]{'\\'}), strSelectNormalized, StringComparison.OrdinalIgnoreCase))
                    {
                        nSelect = i;
                    }
                }
                // Only set when there are targets, since SelectedIndex 0 on an empty combo would
                // throw.
                if (m_targets.Count > 0)
                {
                    m_comboTarget.SelectedIndex = nSelect;
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("OutputHistoryForm.LoadTargets", ex);
                // An empty target list makes CurrentTarget return null, so the list comes up empty
                // and the status text shows the no-history message.
                m_targets = new List<OutputHistory.Target>();
            }
            finally
            {
                m_IsLoading = false;
            }
            // Called after the flag is cleared, so the list loads exactly once, whether or not
            // loading the targets succeeded.
            LoadItems();
        }

        private OutputHistory.Target CurrentTarget
        {
            get
            {
                // Null when nothing is selected or when the combo holds more entries than
                // m_targets, for example after LoadTargets failed partway.
                if (m_comboTarget.SelectedIndex < 0 || m_comboTarget.SelectedIndex >= m_targets.Count)
                {
                    return null;
                }
                return m_targets[m_comboTarget.SelectedIndex];
            }
        }

        private void LoadItems()
        {
            if (m_IsLoading)
            {
                return;
            }
            // BeginUpdate suppresses repainting while rows are rebuilt; the finally block makes
            // sure EndUpdate always runs.
            m_list.BeginUpdate();
            try
            {
                m_list.Items.Clear();
                OutputHistory.Target current = CurrentTarget;
                m_items = (current == null) ? new List<OutputHistory.Item>() : OutputHistory.List(current.Folder);
                foreach (OutputHistory.Item item in m_items)
                {
                    ListViewItem row = new ListViewItem(item.Time.ToString("yyyy/MM/dd HH:mm:ss"));
                    row.SubItems.Add(SizeFormat.Text(item.Size));
                    row.SubItems.Add(Path.GetFileName(item.File));
                    // The item is kept on the row so SelectedItems can read it without relying on
                    // the row's index.
                    row.Tag = item;
                    m_list.Items.Add(row);
                }
                if (m_list.Items.Count > 0)
                {
                    // Preselects the first row so that single-row actions are available straight
                    // away.
                    m_list.Items[0].Selected = true;
                }
            }
            finally
            {
                m_list.EndUpdate();
            }
            // The status text appears only when no target exists at all; a target with no versions
            // just shows an empty list.
            m_labelStatus.Text = (m_targets.Count == 0) ? Msg(10585) : "";
            // Called directly because an emptied list may raise no selection change.
            UpdateButtons();
        }

        private List<OutputHistory.Item> SelectedItems()
        {
            List<OutputHistory.Item> items = new List<OutputHistory.Item>();
            foreach (ListViewItem row in m_list.SelectedItems)
            {
                items.Add((OutputHistory.Item)row.Tag);
            }
            return items;
        }

        private void UpdateButtons()
        {
            int n = m_list.SelectedItems.Count;
            // Example: with three rows and only row index 2 selected, index + 1 = 3 is not less
            // than 3, so Compare with previous stays disabled.
            int index = (n == 1) ? m_list.SelectedIndices[0] : -1;
            m_buttonOpen.Enabled = (n == 1);
            m_buttonComparePrevious.Enabled = (index >= 0 && index + 1 < m_items.Count);
            m_buttonCompareSelected.Enabled = (n == 2);
            // The folder button depends only on a target being selected, not on the rows.
            m_buttonFolder.Enabled = (CurrentTarget != null);
        }

        private void OpenSelected()
        {
            List<OutputHistory.Item> items = SelectedItems();
            if (items.Count == 1)
            {
                // A double-click with several rows selected does nothing.
                OpenFile(items[0].File);
            }
        }

        private void OpenFile(string strFile)
        {
            try
            {
                // Process.Start opens a file in its associated program and a folder in Explorer.
                // Any failure is logged and shown instead of propagating.
                System.Diagnostics.Process.Start(strFile);
            }
            catch (Exception ex)
            {
                FADLog.Error("OutputHistoryForm.Open", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void OpenFolder()
        {
            OutputHistory.Target target = CurrentTarget;
            if (target != null)
            {
                OpenFile(target.Folder);
            }
        }

        private void ComparePrevious()
        {
            // The same guards as UpdateButtons are repeated here, so a double invocation or stale
            // state cannot index past m_items.
            if (m_list.SelectedIndices.Count != 1)
            {
                return;
            }
            int index = m_list.SelectedIndices[0];
            if (index + 1 >= m_items.Count)
            {
                return;
            }
            // The following row is passed as the previous version and the selected row as the
            // current one.
            Compare(m_items[index + 1], m_items[index]);
        }

        private void CompareSelected()
        {
            List<OutputHistory.Item> items = SelectedItems();
            if (items.Count != 2)
            {
                MessageDialog.Show(this, Msg(10586), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Puts the earlier version first, breaking ties on time by file name. Example: A at
            // 10:00 and B at 09:00 are reversed and compared as Compare(B, A).
            if (items[0].Time > items[1].Time || (items[0].Time == items[1].Time && string.Compare(items[0].File, items[1].File, StringComparison.OrdinalIgnoreCase) > 0))
            {
                items.Reverse();
            }
            Compare(items[0], items[1]);
        }

        /// <summary>
        /// Runs on the UI thread until the await; the target is read before then, so a later change
        /// of selection cannot affect which folder the report goes to. Since the method is async
        /// void, exceptions must be caught here.
        /// </summary>
        private async void Compare(OutputHistory.Item previous, OutputHistory.Item current)
        {
            OutputHistory.Target target = CurrentTarget;
            if (target == null)
            {
                return;
            }
            SetBusy(true);
            try
            {
                string strReport = OutputHistory.ReportPath(target.Folder, previous, current);
                // The difference report is built off the UI thread so the form stays responsive
                // while it runs.
                AuditDiff.Result result = await Task.Run(() => AuditDiff.Create(previous.File, current.File, strReport, false));
                // The total uses the N0 format, so 12345 shows as "12,345" under an en-US culture.
                string strText = Messages.Message(10161) + result.Total.ToString("N0");
                if (result.Warning != "")
                {
                    strText += Environment.NewLine + result.Warning;
                }
                // Answering Yes opens the report that was just written.
                if (MessageDialog.Show(this, strText + Environment.NewLine + Messages.Message(10162), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    OpenFile(strReport);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("OutputHistoryForm.Compare", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                // Runs after success or failure, so the UI is always unlocked.
                SetBusy(false);
            }
        }

        /// <summary>
        /// The folder button is left as it is. On release, the buttons are recomputed from the
        /// current selection instead of being restored to their earlier state.
        /// </summary>
        private void SetBusy(bool IsBusy)
        {
            Cursor = IsBusy ? Cursors.WaitCursor : Cursors.Default;
            m_list.Enabled = !IsBusy;
            m_comboTarget.Enabled = !IsBusy;
            if (IsBusy)
            {
                m_buttonOpen.Enabled = m_buttonComparePrevious.Enabled = m_buttonCompareSelected.Enabled = false;
            }
            else
            {
                UpdateButtons();
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // The dialog opens at the folder currently typed in the box; cancelling changes
                // nothing and saves nothing.
                dialog.SelectedPath = m_textFolder.Text;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                m_textFolder.Text = dialog.SelectedPath;
            }
            if (SaveSettings())
            {
                LoadTargets(null);
            }
        }

        /// <summary>設定フォームの保存世代数と保存先を保存する。戻り値は保存先が変更された場合にtrue。</summary>
        private bool SaveSettings()
        {
            // With no loaded configuration nothing is saved, and false means no reload.
            if (FADConfig.fadConval == null)
            {
                return false;
            }
            // Captured before the new values are stored, so the return value can detect a change
            // of root folder.
            string strOldFolder = OutputHistory.RootFolder;
            FADConfig.fadConval.OutputHistoryKeep = (int)m_numericKeep.Value;
            string strNewFolder = AuthorityOutput.ToPathText(m_textFolder.Text);
            string strStdFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "history");
            // A folder equal to the "history" folder beside the executable is stored as an empty
            // string rather than as the path.
            FADConfig.fadConval.OutputHistoryFolder = string.Equals(strNewFolder, strStdFolder, StringComparison.OrdinalIgnoreCase) ? "" : strNewFolder;
            try
            {
                // A write failure is only logged; the new values stay in fadConval, and the
                // comparison below still runs.
                FADConVal.WriteConfig(FADConfig.fadConval);
            }
            catch (Exception ex)
            {
                FADLog.Error("OutputHistoryForm.SaveSettings", ex);
            }
            // An empty box is refilled with the resulting root folder, so the text never stays
            // blank after a save.
            if (AuthorityOutput.ToPathText(m_textFolder.Text).Length == 0)
            {
                m_textFolder.Text = OutputHistory.RootFolder;
            }
            // The comparison ignores case, so a folder that differs only in letter case does not
            // count as a change.
            return (!string.Equals(strOldFolder, OutputHistory.RootFolder, StringComparison.OrdinalIgnoreCase));
        }
    }
}
