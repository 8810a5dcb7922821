/*
 * Shows a value-picking popup for one column. Distinct keys are sorted with the blank key last,
 * and each key's checked state lives in m_checked, which keeps its value while search filtering
 * hides rows. Typing in the search box rebuilds the visible list through FillList. Ticking rows,
 * the check-all box and the buttons all write into m_checked, and the m_IsUpdating flag stops
 * their change events from feeding back into each other. OK turns the states into Selected, where
 * null means no filter, and Clear also yields null. Cancel leaves Selected unset, so callers must
 * read DialogResult before Selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FileAuthorityDesigner.Xlsx
{
    /// <summary>
    /// Excel Style AutoFilter popup. Search + CheckedListBox + check all + Clear/OK/Cancel.
    /// </summary>
    sealed class XFilterPopup : Form
    {
        private readonly List<string> m_values;
        private readonly string m_strBlankLabel;
        private readonly string m_strBlankKey;
        private readonly TextBox m_textBoxSearch = new TextBox();
        private readonly CheckedListBox m_list = new CheckedListBox();
        private readonly CheckBox m_checkAll = new CheckBox();
        /// <summary>
        /// Holds the checked state for every key, including keys the current search hides; the
        /// ordinal comparer keeps keys that differ only in case apart.
        /// </summary>
        private readonly Dictionary<string, bool> m_checked = new Dictionary<string, bool>(StringComparer.Ordinal);
        /// <summary>
        /// Set while the code itself changes check states, so the ItemCheck and CheckedChanged
        /// events this raises don't echo back into more updates.
        /// </summary>
        private bool m_IsUpdating;
        /// <summary>
        /// Selected keys; null = no filter (all checked)
        /// </summary>
        public HashSet<string> Selected;

        public XFilterPopup(Dictionary<string, int> values, HashSet<string> current, string strBlankLabel,
            string strBlankKey)
        {
            m_strBlankLabel = strBlankLabel;
            m_strBlankKey = strBlankKey;
            m_values = new List<string>();
            foreach (string key in values.Keys)
            {
                if (key != strBlankKey) m_values.Add(key);
            }
            // Sorts by the current culture first, with an ordinal tiebreak so keys that compare
            // equal under the culture still get a fixed order; the blank key was left out above
            // and is appended after sorting, so it always shows last.
            m_values.Sort((a, b) =>
            {
                int n = string.Compare(a, b, StringComparison.CurrentCulture);
                return n != 0 ? n : string.CompareOrdinal(a, b);
            });
            if (values.ContainsKey(strBlankKey)) m_values.Add(strBlankKey);
            foreach (string key in m_values)
            {
                // With no current filter every key starts checked; keys in current that aren't in
                // values are dropped.
                m_checked[key] = current == null || current.Contains(key);
            }

            Text = "";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
            Font = SystemFonts.MessageBoxFont;

            int margin = 6;
            // Scales 260 logical pixels by the screen DPI, e.g. 390 pixels at 144 DPI.
            int nWidth = (int)Math.Round(260f * DeviceDpiScale());

            m_textBoxSearch.SetBounds(margin, margin, nWidth - margin * 2, m_textBoxSearch.PreferredHeight);
            m_textBoxSearch.TextChanged += (a, b) => FillList();

            m_checkAll.Text = Lib.Messages.Message(10373);
            m_checkAll.SetBounds(margin, m_textBoxSearch.Bottom + 4, nWidth - margin * 2, m_checkAll.PreferredSize.Height);
            m_checkAll.CheckedChanged += CheckAll_CheckedChanged;

            m_list.CheckOnClick = true;
            m_list.IntegralHeight = false;
            m_list.SetBounds(margin, m_checkAll.Bottom + 2, nWidth - margin * 2,
                (int)Math.Round(240f * DeviceDpiScale()));
            m_list.ItemCheck += List_ItemCheck;

            // DialogResult.None stops Enter or a click from closing the form by itself; Ok_Click
            // sets the result only for a non-empty selection.
            Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.None };
            Button btnCancel = new Button { Text = Lib.Messages.Message(10374), DialogResult = DialogResult.Cancel };
            Button btnClear = new Button { Text = Lib.Messages.Message(10375) };
            // Fits three equal buttons between four margins: at 260 wide, (260 - 24) / 3 = 78
            // each.
            int nButtonWidth = (nWidth - margin * 4) / 3;
            int nButtonTop = m_list.Bottom + margin;
            btnClear.SetBounds(margin, nButtonTop, nButtonWidth, btnClear.PreferredSize.Height);
            btnOk.SetBounds(margin * 2 + nButtonWidth, nButtonTop, nButtonWidth, btnOk.PreferredSize.Height);
            btnCancel.SetBounds(margin * 3 + nButtonWidth * 2, nButtonTop, nButtonWidth, btnCancel.PreferredSize.Height);
            btnOk.Click += Ok_Click;
            btnClear.Click += (a, b) =>
            {
                Selected = null; // none = clear
                DialogResult = DialogResult.OK;
            };

            Controls.AddRange(new Control[] { m_textBoxSearch, m_checkAll, m_list, btnClear, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(nWidth, btnOk.Bottom + margin);
            FillList();
        }

        private float DeviceDpiScale()
        {
            using (Graphics g = CreateGraphics()) return g.DpiX / 96f;
        }

        private string Label(string str)
        {
            // Shows the blank key under its label; the search compares labels, so the blank row is
            // found by its label text.
            return str == m_strBlankKey ? m_strBlankLabel : str;
        }

        private void FillList()
        {
            m_IsUpdating = true;
            try
            {
                string strSearch = m_textBoxSearch.Text;
                m_list.BeginUpdate();
                m_list.Items.Clear();
                foreach (string key in m_values)
                {
                    // Hidden rows keep their m_checked state; they are only left out of the
                    // display.
                    if (strSearch.Length > 0 && Label(key).IndexOf(strSearch, StringComparison.CurrentCultureIgnoreCase) < 0)
                        continue;
                    m_list.Items.Add(new Item(key, Label(key)), m_checked[key]);
                }
                m_list.EndUpdate();
                UpdateCheckAll();
            }
            finally { m_IsUpdating = false; }
        }

        private void UpdateCheckAll()
        {
            bool bAll = true;
            foreach (Item it in m_list.Items)
            {
                if (!m_checked[it.Key]) { bAll = false; break; }
            }
            // Saves the flag instead of clearing it, because FillList calls this with the flag
            // already set; setting Checked raises CheckedChanged, which returns early under the
            // flag. An empty list leaves the box unchecked.
            bool bSaved = m_IsUpdating;
            m_IsUpdating = true;
            m_checkAll.Checked = bAll && m_list.Items.Count > 0;
            m_IsUpdating = bSaved;
        }

        private void CheckAll_CheckedChanged(object sender, EventArgs e)
        {
            if (m_IsUpdating) return;
            m_IsUpdating = true;
            try
            {
                // Applies only to the rows currently shown; keys hidden by the search keep their
                // state.
                for (int ii = 0; ii < m_list.Items.Count; ii++)
                {
                    m_checked[((Item)m_list.Items[ii]).Key] = m_checkAll.Checked;
                    m_list.SetItemChecked(ii, m_checkAll.Checked);
                }
            }
            finally { m_IsUpdating = false; }
        }

        private void List_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            Item it = (Item)m_list.Items[e.Index];
            m_checked[it.Key] = e.NewValue == CheckState.Checked;
            // ItemCheck fires before the row's state changes, so the check-all refresh is queued
            // to run after the event, while m_checked already holds the new value; bulk updates
            // skip the queueing.
            if (!m_IsUpdating) BeginInvoke(new Action(UpdateCheckAll));
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            // With search text, only visible rows count, and hidden keys are left out even if
            // checked; bAll holds only when every key is both visible and checked. Example: with 5
            // keys, a search shows 3, all checked, so the set has 3, bAll is false, and Selected
            // holds those 3.
            bool bSearching = m_textBoxSearch.Text.Length > 0;
            HashSet<string> set = new HashSet<string>(StringComparer.Ordinal);
            bool bAll = true;
            if (bSearching)
            {
                // When searching, OK applies the filter only to the currently displayed candidates.
                foreach (Item it in m_list.Items)
                {
                    if (m_checked[it.Key]) set.Add(it.Key);
                }
                // When all values are selected, remove this field from filter.
                bAll = set.Count == m_values.Count;
            }
            else
            {
                foreach (KeyValuePair<string, bool> kv in m_checked)
                {
                    if (kv.Value) set.Add(kv.Key); else bAll = false;
                }
            }
            if (set.Count == 0) return; // empty selection is disallowed, same as Excel
            Selected = bAll ? null : set;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Pairs a key with its display label; CheckedListBox shows ToString, and the handlers read
        /// Key.
        /// </summary>
        sealed class Item
        {
            public readonly string Key;
            private readonly string m_strLabel;
            public Item(string strKey, string strLabel) { Key = strKey; m_strLabel = strLabel; }
            public override string ToString() { return m_strLabel; }
        }
    }
}
