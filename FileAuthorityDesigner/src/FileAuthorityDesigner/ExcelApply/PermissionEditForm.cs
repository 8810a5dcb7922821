/*
 * Edits the access entries held in one cell's text and returns them as new cell text. The
 * constructor parses the text with PermissionCell.Parse. Inherited entries are set aside in
 * m_inherited and shown only in the read-only info area, while the other entries become grid rows
 * whose three combo columns can be changed. RowToAce turns each row back into a CellAce, and
 * MakeCellText appends the untouched inherited entries and formats the list. That runs on every
 * grid change for the preview, and again on OK to set CellText.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner.ExcelApply
{
    /// <summary>
    /// セル内アクセス権設定の編集ダイアログ。
    /// 行 1 つが 1 この ACE に対応する（フォルダ：適用先列あり、ファイル：適用先列なし）。
    /// 編集可能なのは許可／拒否・権限・適用先の各列だけ。継承された ACE は編集前の状態のまま
    /// CellText に戻る（ダイアログ起動時に情報欄へ表示する）。
    /// CellText には PermissionCell.Format の結果を格納する。
    /// </summary>
    internal sealed class PermissionEditForm : Form
    {
        // 表示列
        private const int COL_TYPE = 0;
        private const int COL_RIGHTS = 1;
        private const int COL_APPLYONTO = 2;

        /// <summary>登録するセル文字列（PermissionCell.Format の結果）。</summary>
        public string CellText
        {
            get;
            // Holds the input text (null becomes empty) until OK replaces it, so Cancel returns
            // the original text unchanged.
            private set;
        }

        static string Msg(int num)
        {
            return Messages.Message(num);
        }

        readonly bool m_IsDirectory;
        /// <summary>
        /// Always exactly seven names, and a name's position is the ApplyOnto value it stands for.
        /// </summary>
        readonly string[] m_applyOnto;
        readonly List<CellAce> m_inherited = new List<CellAce>(); // 編集不能な継承行（保持するだけ）
        readonly DataGridView m_grid = new DataGridView();
        readonly TextBox m_textPreview = new TextBox();
        readonly Button m_buttonAdd = new Button();
        readonly Button m_buttonDelete = new Button();
        readonly Button m_buttonOK = new Button();
        readonly Button m_buttonCancel = new Button();
        /// <summary>
        /// Holds distinct normalized rights values in insertion order. Both AddRow and Describe
        /// match against this list, so it must be filled before either runs.
        /// </summary>
        readonly List<RightsChoice> m_rightsChoices = new List<RightsChoice>();

        /// <summary>権限の選択肢。</summary>
        sealed class RightsChoice
        {
            /// <summary>
            /// Shared choices store the normalized value; a row-specific choice made in AddRow
            /// stores the entry's rights as parsed.
            /// </summary>
            public uint Rights;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>行に保持する状態（元の ACE と、その行の権限の選択肢）。</summary>
        sealed class RowState
        {
            /// <summary>
            /// Original lets RowToAce tell whether the scope changed; Special is the fallback
            /// rights for text that matches no shared choice.
            /// </summary>
            public CellAce Original;
            public RightsChoice Special;
        }

        public PermissionEditForm(string strPath, bool IsDirectory, string strAccount, string strCell)
        {
            m_IsDirectory = IsDirectory;

            string strError;
            List<CellAce> aces = PermissionCell.Parse(strCell, IsDirectory, out strError);
            // A null result means the text could not be parsed, so the constructor throws before
            // any control is built, and strError is appended to the message.
            if (aces == null)
            {
                throw new ArgumentException(Msg(10604) + strError);
            }
            CellText = strCell ?? "";

            string[] strOnto = FileAuthorityDesigner.Lib.Messages.MessageArray(1088);
            m_applyOnto = new string[7];
            for (int i = 0; i < 7; ++i)
            {
                // When the message array is missing or short, a name falls back to its index as
                // text. For example, with five names, entries 5 and 6 become "5" and "6", so
                // IndexOf in RowToAce still finds every scope.
                m_applyOnto[i] = strOnto != null && i < strOnto.Length ? strOnto[i] : i.ToString();
            }

            // 権限の選択肢
            AddChoice(2032127u, Msg(10254));
            // Each value is normalized first and skipped if an equal one exists, so when two
            // values normalize alike the earlier label wins.
            AddChoice(197055u, Msg(10255));
            AddChoice(131241u, Msg(10256));
            AddChoice(131209u, Msg(10258));
            AddChoice(278u, Msg(10259));
            AddChoice(131519u, Msg(10256) + " + " + Msg(10259));

            Text = Msg(10592);
            FormBorderStyle = FormBorderStyle.Sizable; // サイズ可変：表示領域が狭いときは拡大できるようにする
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(720, 470);
            MinimumSize = new Size(560, 400);

            // 情報欄（編集不能な継承行の値も読み取り専用で見せる）
            int y = 12;
            // Each AddInfo call places a label and box at y and moves y down 27, stacking path,
            // account and inherited entries.
            AddInfo(Msg(10593), strPath, ref y);
            AddInfo(Msg(10594), strAccount, ref y);
            List<string> parts = new List<string>();
            // Inherited entries keep their parse order both in m_inherited and in the " / "-joined
            // summary. If there are none, a placeholder message is shown.
            foreach (CellAce ace in aces)
            {
                if (ace.IsInherited)
                {
                    m_inherited.Add(ace);
                    parts.Add(Describe(ace));
                }
            }
            AddInfo(Msg(10595), parts.Count == 0 ? Msg(10596) : string.Join(" / ", parts.ToArray()), ref y);

            Label labelList = new Label();
            labelList.Text = Msg(10597);
            labelList.Location = new Point(12, y + 6);
            labelList.AutoSize = true;
            Controls.Add(labelList);
            // Leaves room for the list label above the grid.
            y += 28;

            // The columns must exist before AddRow fills cells by index.
            InitGrid(y);
            foreach (CellAce ace in aces)
            {
                if (!ace.IsInherited)
                {
                    AddRow(ace);
                }
            }

            m_buttonAdd.Text = Msg(10601);
            // The buttons sit at a fixed y of 330; InitGrid sizes the grid to end at 324, just
            // above them.
            m_buttonAdd.Location = new Point(12, 330);
            m_buttonAdd.Size = new Size(100, 27);
            m_buttonAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonAdd.Click += delegate(object s, EventArgs e)
            {
                CellAce ace = new CellAce(); // 新規行の既定値
                // The default rights are normalized so they equal a shared choice and the new row
                // shows a listed label. The scope defaults to 1 for folders and -1 (none) for
                // files.
                ace.Rights = PermissionCell.Normalize(131241u);
                ace.ApplyOnto = m_IsDirectory ? 1 : -1;
                AddRow(ace);
                UpdatePreview();
            };
            Controls.Add(m_buttonAdd);

            m_buttonDelete.Text = Msg(10602);
            m_buttonDelete.Location = new Point(118, 330);
            m_buttonDelete.Size = new Size(100, 27);
            m_buttonDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonDelete.Click += delegate(object s, EventArgs e)
            {
                // CurrentRow is null when the grid has no rows, so Delete then does nothing.
                if (m_grid.CurrentRow != null)
                {
                    m_grid.Rows.Remove(m_grid.CurrentRow);
                    UpdatePreview();
                }
            };
            Controls.Add(m_buttonDelete);

            Label label = new Label();
            label.Text = Msg(10603);
            label.Location = new Point(12, 370);
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            Controls.Add(label);

            m_textPreview.Location = new Point(12, 390);
            m_textPreview.Size = new Size(696, 21);
            m_textPreview.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_textPreview.ReadOnly = true;
            Controls.Add(m_textPreview);

            m_buttonOK.Text = Msg(FADDefine.MESSAGE_0000001009_OK);
            m_buttonOK.Location = new Point(522, 431);
            m_buttonOK.Size = new Size(90, 27);
            m_buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_buttonOK.Click += delegate(object s, EventArgs e)
            {
                // Commits any combo still being edited, so the text built next includes its value.
                m_grid.EndEdit();
                CellText = MakeCellText();
                DialogResult = DialogResult.OK;
                Close();
            };
            Controls.Add(m_buttonOK);

            m_buttonCancel.Text = Msg(10374);
            m_buttonCancel.Location = new Point(618, 431);
            m_buttonCancel.Size = new Size(90, 27);
            m_buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // The Cancel button closes the dialog through DialogResult alone, without touching
            // CellText.
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(m_buttonCancel);

            AcceptButton = m_buttonOK;
            CancelButton = m_buttonCancel;

            UIStyle.ApplyToForm(this, new Button[] { m_buttonOK });
            // Shows the parsed entries re-formatted, which can differ from the input text even
            // before any edit.
            UpdatePreview();
        }

        void AddChoice(uint rights, string strText)
        {
            uint normal = PermissionCell.Normalize(rights);
            foreach (RightsChoice choice in m_rightsChoices)
            {
                if (choice.Rights == normal)
                {
                    return; // 正規化後に同値となる選択肢は追加しない
                }
            }
            RightsChoice choice2 = new RightsChoice();
            choice2.Rights = normal;
            choice2.Text = strText;
            m_rightsChoices.Add(choice2);
        }

        /// <summary>情報欄の 1 行（説明ラベル＋読み取り専用の値）。</summary>
        void AddInfo(string strLabel, string strValue, ref int y)
        {
            Label label = new Label();
            label.Text = strLabel;
            label.Location = new Point(12, y + 3);
            label.Size = new Size(205, 18);
            Controls.Add(label);
            TextBox text = new TextBox();
            text.Text = strValue;
            text.Location = new Point(220, y);
            text.Size = new Size(488, 21);
            text.ReadOnly = true;
            text.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(text);
            y += 27;
        }

        /// <summary>DataGridView を共用スタイルで初期化して Controls へ追加。</summary>
        void InitGrid(int y)
        {
            m_grid.Location = new Point(12, y);
            // The height runs down to y 324. With three info rows, y is 12+3×27=93, plus 28 gives
            // 121, so the height is 203.
            m_grid.Size = new Size(696, 324 - y);
            m_grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.AllowUserToResizeRows = false;
            m_grid.RowHeadersVisible = false;
            m_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_grid.EditMode = DataGridViewEditMode.EditOnEnter;
            m_grid.BackgroundColor = SystemColors.Window;
            UIStyle.StyleGrid(m_grid);

            DataGridViewComboBoxColumn colType = new DataGridViewComboBoxColumn();
            colType.HeaderText = Msg(10598);
            colType.Width = 110;
            colType.DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton; // ドロップダウンボタンを常に表示
            colType.FlatStyle = FlatStyle.Flat;
            // RowToAce treats a row as deny only when its text equals the second item, Msg(10102).
            colType.Items.AddRange(new object[] { Msg(311), Msg(10102) });
            m_grid.Columns.Add(colType);

            DataGridViewComboBoxColumn colRights = new DataGridViewComboBoxColumn();
            colRights.HeaderText = Msg(10599);
            colRights.Width = 250;
            colRights.DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton;
            colRights.FlatStyle = FlatStyle.Flat;
            // No column-wide items are set; AddRow gives each cell its own list so that one row
            // can carry its own extra entry.
            m_grid.Columns.Add(colRights);

            DataGridViewComboBoxColumn colOnto = new DataGridViewComboBoxColumn();
            colOnto.HeaderText = Msg(10600);
            colOnto.DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton;
            colOnto.FlatStyle = FlatStyle.Flat;
            colOnto.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill; // 残りの幅を適用先に
            if (m_IsDirectory)
            {
                colOnto.Items.AddRange(m_applyOnto);
            }
            // For files the column is hidden and left without items, and RowToAce ignores it.
            colOnto.Visible = m_IsDirectory;
            m_grid.Columns.Add(colOnto);

            if (!m_IsDirectory)
            {
                colRights.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }

            // Committing as soon as a cell becomes dirty makes CellValueChanged fire on each combo
            // pick rather than when focus leaves the cell, which keeps the preview live.
            m_grid.CurrentCellDirtyStateChanged += delegate(object s, EventArgs e)
            {
                if (m_grid.IsCurrentCellDirty)
                {
                    m_grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
            m_grid.CellValueChanged += delegate(object s, DataGridViewCellEventArgs e)
            {
                UpdatePreview();
            };
            m_grid.DataError += delegate(object s, DataGridViewDataErrorEventArgs e)
            {
                // A value missing from a cell's items raises no exception.
                e.ThrowException = false;
            };
            Controls.Add(m_grid);
        }

        /// <summary>ACE を編集行として追加する（許可／拒否・権限・適用先の各列をリストから選ばせる）。</summary>
        void AddRow(CellAce ace)
        {
            int index = m_grid.Rows.Add();
            DataGridViewRow row = m_grid.Rows[index];
            row.Cells[COL_TYPE].Value = ace.IsDeny ? Msg(10102) : Msg(311);

            DataGridViewComboBoxCell cellRights = (DataGridViewComboBoxCell)row.Cells[COL_RIGHTS];
            RightsChoice special = null;
            foreach (RightsChoice choice in m_rightsChoices)
            {
                cellRights.Items.Add(choice.Text);
                // A match requires the parsed rights to equal the normalized choice value exactly.
                if (choice.Rights == ace.Rights)
                {
                    special = choice;
                }
            }
            if (special == null)
            {
                // 一覧外の値：その行の選択肢に加える
                CellAce dummy = new CellAce();
                dummy.Rights = ace.Rights;
                dummy.IsDeny = false;
                dummy.ApplyOnto = -1;
                special = new RightsChoice();
                special.Rights = ace.Rights;
                special.Text = string.Format(Msg(10608), PermissionCell.Format(dummy).Replace("+", ""));
                cellRights.Items.Add(special.Text);
            }
            row.Cells[COL_RIGHTS].Value = special.Text;
            // The tag must be set, because RowToAce casts it without checking.
            row.Tag = new RowState { Original = ace, Special = special };

            if (m_IsDirectory)
            {
                // A scope outside 0 to 6 is shown as index 1, and RowToAce will then save it as 1.
                int onto = ace.ApplyOnto >= 0 && ace.ApplyOnto < 7 ? ace.ApplyOnto : 1; // 範囲外の適用先は 1 とする
                row.Cells[COL_APPLYONTO].Value = m_applyOnto[onto];
            }
            // Selects the rights cell of the new row; with EditOnEnter, editing starts there.
            m_grid.CurrentCell = row.Cells[COL_RIGHTS];
        }

        CellAce RowToAce(DataGridViewRow row)
        {
            RowState state = (RowState)row.Tag;
            CellAce ace = new CellAce();
            ace.IsInherited = false;
            // Any text other than the deny label, including null, gives allow.
            ace.IsDeny = string.Equals(Convert.ToString(row.Cells[COL_TYPE].Value), Msg(10102), StringComparison.Ordinal);

            string strRights = Convert.ToString(row.Cells[COL_RIGHTS].Value);
            // Falls back to the row's special rights, and a matching shared label replaces them.
            // This keeps an unlisted value unchanged when the user does not pick another one.
            ace.Rights = state.Special.Rights;
            foreach (RightsChoice choice in m_rightsChoices)
            {
                if (choice.Text == strRights)
                {
                    ace.Rights = choice.Rights;
                    break;
                }
            }

            ace.ApplyOnto = -1;
            if (m_IsDirectory)
            {
                string strOnto = Convert.ToString(row.Cells[COL_APPLYONTO].Value);
                int onto = Array.IndexOf(m_applyOnto, strOnto);
                // A scope name not found in the list saves as 1.
                ace.ApplyOnto = onto >= 0 ? onto : 1;
                // For files IsNoPI is not assigned, so it keeps the value a new CellAce starts
                // with.
                ace.IsNoPI = state.Original.IsNoPI && state.Original.ApplyOnto == ace.ApplyOnto; // 適用先を変えていない行に限り保持
            }
            return ace;
        }

        string MakeCellText()
        {
            List<CellAce> aces = new List<CellAce>();
            foreach (DataGridViewRow row in m_grid.Rows)
            {
                aces.Add(RowToAce(row));
            }
            // Inherited entries always come after the edited ones in the list passed to Format.
            aces.AddRange(m_inherited); // 継承行は編集前の状態のまま残す
            return PermissionCell.Format(aces);
        }

        void UpdatePreview()
        {
            try
            {
                // A failure while formatting is shown as the preview text instead of being thrown
                // out of the change handlers.
                m_textPreview.Text = MakeCellText();
            }
            catch (Exception ex)
            {
                m_textPreview.Text = ex.Message;
            }
        }

        /// <summary>情報欄に表示する継承行の説明（「{拒否: }{権限} ({適用先})」）。</summary>
        string Describe(CellAce ace)
        {
            // Uses the same lookup as AddRow. An unlisted value shows the bare formatted rights
            // without the message-10608 wrapper.
            string rights = null;
            foreach (RightsChoice choice in m_rightsChoices)
            {
                if (choice.Rights == ace.Rights)
                {
                    rights = choice.Text;
                    break;
                }
            }
            if (rights == null)
            {
                CellAce dummy = new CellAce();
                dummy.Rights = ace.Rights;
                dummy.ApplyOnto = -1;
                rights = PermissionCell.Format(dummy).Replace("+", "");
            }
            string strRet = (ace.IsDeny ? Msg(10102) + ": " : "") + rights;
            // The scope is shown only for folders, and only when it is in 0 to 6. Files and
            // out-of-range scopes get no parenthesis.
            if (m_IsDirectory && ace.ApplyOnto >= 0 && ace.ApplyOnto < 7)
            {
                strRet = strRet + " (" + m_applyOnto[ace.ApplyOnto] + ")";
            }
            return strRet;
        }
    }
}
