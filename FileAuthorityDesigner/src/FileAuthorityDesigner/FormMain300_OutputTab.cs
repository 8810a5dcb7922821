/*
 * Drives the output tab of the main form. It lays the option controls out in three rows and three
 * groups, and it copies their states into a new parameter object for each run. It then hands that
 * object to an AuthorityOutputEngine, which walks the folder tree on a worker thread and calls
 * back through IAuthorityOutputHost. While the walk runs, progress is shown in throttled updates
 * to a text box or to a console progress line. When the run ends, the tab adds the reverse-lookup
 * sheet, sorts the accounts, links the user matrix, marks unfinished output, saves history and
 * enables the controls again. The command-line path applies the same settings, waits for the run
 * to end and saves the workbook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Management;

using PID;
using static PID.PIDCore;

using FileAuthorityDesigner.Core;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.History;
using FileAuthorityDesigner.Lib.UI;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Implements IAuthorityOutputHost explicitly, so the engine can reach the sheet lock, report
    /// the current path and new accounts, and check or request cancellation without those members
    /// becoming part of the form's public surface.
    /// </summary>
    public class FormMain300_OutputTab : FormMain200_AuthorityTab, IAuthorityOutputHost
    {
        protected TextBox m_textBoxOutputCount;
        protected Button m_buttonOutputList;
        protected Button m_buttonOutputCancel;
        protected Button m_buttonOutputSave;
        protected NumericUpDown m_numericUpDownOutputTreeLevel;
        protected CheckBox m_checkBoxOutputFile;
        protected CheckBox m_checkBoxOutputAutholity;
        protected CheckBox m_checkBoxOutputAutholitySort;
        protected CheckBox m_checkBoxOutputSize;
        protected CheckBox m_checkBoxOutputTimeStamp;
        protected CheckBox m_checkBoxOutputTree;
        protected CheckBox m_checkBoxOutputUserMatrix;
        protected CheckBox m_checkBoxOutputShareFolder;
        protected CheckBox m_checkBoxOutputReverseLookup;
        protected CheckBox m_checkBoxOutputReverseLookupInherited;
        // 継承権限のみ出力（探索打ち切りオプション）
        protected CheckBox m_checkBoxOutputInheritedOnly;
        protected Label m_labelOutputKeepLevel;
        protected NumericUpDown m_numericUpDownOutputKeepLevel;
        private ToolTip m_toolTipOutputOmitInherited;
        protected CheckBox m_checkBoxOutputPassword;
        protected Button m_buttonOutputShowWorkbook;
        // 出力に適用する ボタン
        private Button m_buttonOutputApplyEdit;
        /// <summary>
        /// Exists only when CreateApplyEditButton found a parented show-workbook button; every use
        /// checks it for null, so the tab also works without it.
        /// </summary>
        private ExcelApply.OutputPermissionEditor m_outputEditor;
        private ToolTip m_toolTipOutputApplyEdit;
        protected Label m_labelMaxTreeLevel;
        protected GroupBox m_groupBoxOption1;
        protected GroupBox m_groupBoxOption2;
        private GroupBox m_groupBoxOption3;
        protected TextBox m_textBoxFullPah_Current;

        /// <summary>
        /// Adds no members of its own; every setting and shared collection of a run lives in
        /// AuthorityOutputParam, and one instance per run is kept in m_ThreadParamFAD.
        /// </summary>
        protected class ThreadParam : AuthorityOutputParam
        {
        }

        /// <summary>
        /// Replaced by a new object on each OutputList call. The worker, the status text, the
        /// completion handlers and the command-line save all read this one field, so reassigning it
        /// during a run would mix the settings of two runs.
        /// </summary>
        protected ThreadParam m_ThreadParamFAD;

        /// <summary>
        /// Column indexes as used by Cells[row, column], where row 0 is the first row. The settings
        /// block on the right writes its values in column 54, and the keep-level label goes into
        /// column 53 beside it.
        /// </summary>
        protected const int CONST_OUTPUT_EXCEL_COLUMN_Condition = 54;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_TreeLevelFilePath = 0;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_FileFullPath = 41;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_TreeLevel = 42;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_IsDirectory = 43;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_FileName = 44;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_FileExtension = 45;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_OWNER = 46;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_FileAttributes = 47;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_CreationTime = 48;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_LastWriteTime = 49;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_LastAccessTime = 50;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_FolderLength = 51;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_FolderCount = 52;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_FileCount = 53;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_FileLength = 54;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_Infomation = 55;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_InfelitanceFlg = 56;
        /// <summary>
        /// First permission column: the column of account i is 57 + i. SetHyperLinkToCell adds this
        /// base to i, and the user-matrix callback subtracts it to get the account's position.
        /// </summary>
        protected const int CONST_OUTPUT_EXCEL_COLUMN_Autholity = 57;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_FreezePane = 20;
        /// <summary>
        /// The same 1..41 range is enforced on the keep-level box wherever its value is set.
        /// </summary>
        private const int MIN_COL_TREELEVEL = 1;
        private const int MAX_COL_TREELEVEL = 41;
        /// <summary>
        /// Upper bound passed to SpreadGearFunc.GetColumnEnd when SortNtAccount looks for the last
        /// permission column.
        /// </summary>
        private const int MAX_COL_AUTHOLITY = 10000;
        /// <summary>
        /// Minimum gap between two path updates posted to the UI; PostOutputDisplay converts it
        /// into Stopwatch ticks.
        /// </summary>
        private const int POST_OUTPUT_DISPLAY_MILLISECONDS = 50;
        /// <summary>
        /// Column of the account name in the user-matrix sheet, used as the far end of each account
        /// hyperlink.
        /// </summary>
        private const int CONST_USERLIST_EXCEL_COLUMN_strNTAccount_LongName_Fixed = 2;

        /// <summary>
        /// While true, the authority checkbox's CheckedChanged handler does not recompute which
        /// dependent options are enabled.
        /// </summary>
        protected bool m_IsIgnorecheckBoxOutputAutholity_CheckedChanged;

        /// <summary>
        /// Started with each run's status and set to null by EndOutputStatus after the summary;
        /// while it is null, OutputStatusText returns an empty string.
        /// </summary>
        private Stopwatch m_outputStopwatch;
        private ItemCounter m_outputCounter;
        private System.Windows.Forms.Timer m_outputStatusTimer;
        private FileAuthorityDesigner.StartCommand.CommandProgress m_commandProgress;
        /// <summary>
        /// True from StartOutputStatus until the first EndOutputStatus call, so the summary line
        /// and the log entry are written only once per run.
        /// </summary>
        private bool m_IsOutputStatusActive;

        /// <summary>
        /// Reset at the start of a run and set when the engine or the reverse-lookup sheet stops at
        /// a row limit. It stops the history save and makes DisplayComplete_FInaly treat the output
        /// as incomplete.
        /// </summary>
        public bool IsOutputTruncated { get; private set; }


        /// <summary>
        /// CreateOmitInheritedControls must run first, because it creates the tooltip that the
        /// SetToolTip calls below use. ApplyStyle_Output runs after all texts are set, since its
        /// widths come from each control's preferred size for its text.
        /// </summary>
        protected void Init_Output()
        {
            CreateOmitInheritedControls();
            CreateApplyEditButton();

            m_buttonOutputList.Text = Messages.Message(401);
            m_buttonOutputCancel.Text = Messages.Message(FADDefine.MESSAGE_0000000402_CANCEL);
            m_buttonOutputSave.Text = Messages.Message(403);
            m_buttonOutputShowWorkbook.Text = Messages.Message(404);

            m_checkBoxOutputFile.Text = Messages.Message(405);
            m_checkBoxOutputTree.Text = Messages.Message(406);
            m_checkBoxOutputTimeStamp.Text = Messages.Message(407);
            m_checkBoxOutputSize.Text = Messages.Message(408);
            m_checkBoxOutputAutholity.Text = Messages.Message(409);
            m_checkBoxOutputAutholitySort.Text = Messages.Message(410);
            m_checkBoxOutputUserMatrix.Text = Messages.Message(411);
            m_checkBoxOutputShareFolder.Text = Messages.Message(412);
            m_checkBoxOutputReverseLookup.Text = Messages.Message(FADDefine.MESSAGE_0000010090_ReverseLookup);
            m_checkBoxOutputReverseLookupInherited.Text = Messages.Message(FADDefine.MESSAGE_0000010110_ReverseLookupInherited);

            // 継承権限のみ出力（探索打ち切りオプション）のラベル・ツールチップ
            m_checkBoxOutputInheritedOnly.Text = Messages.Message(10293);
            m_labelOutputKeepLevel.Text = Messages.Message(10294);
            m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputInheritedOnly, Messages.Message(10297));
            m_toolTipOutputOmitInherited.SetToolTip(m_numericUpDownOutputKeepLevel, Messages.Message(10297));

            // サーバパスワード付き判定オプションのラベル・ツールチップ
            m_checkBoxOutputPassword.Text = Messages.Message(10449);
            m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputPassword, Messages.Message(10450));

            // ツールチップの表示時間を延長（既定 5 秒 → 15 秒）
            m_toolTipOutputOmitInherited.AutoPopDelay = 15000;

            // 左ペイン各項目のツールチップ
            m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputFile, Messages.Message(10464));
            m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputTree, Messages.Message(10465));
            m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputTimeStamp, Messages.Message(10466));
            m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputSize, Messages.Message(10467));
            m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputAutholity, Messages.Message(10468));
            m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputAutholitySort, Messages.Message(10469));
            m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputReverseLookup, Messages.Message(10470));
            m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputReverseLookupInherited, Messages.Message(10471));
            m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputShareFolder, Messages.Message(10472));
            m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputUserMatrix, Messages.Message(10473));
            m_toolTipOutputOmitInherited.SetToolTip(m_numericUpDownOutputTreeLevel, Messages.Message(10474));
            m_toolTipOutputOmitInherited.SetToolTip(m_labelMaxTreeLevel, Messages.Message(10474));

            // Sets the initial enabled state of the dependent options from the authority and
            // reverse-lookup checkboxes.
            EnabledcheckBoxOutputAutholitySort();

            m_labelMaxTreeLevel.Text = Messages.Message(413);

            ApplyStyle_Output();

            // 左ペインのグループボックス見出し
            m_groupBoxOption1.Text = Messages.Message(10298);
            m_groupBoxOption2.Text = Messages.Message(10299);
            m_groupBoxOption3.Text = Messages.Message(10300);
        }

        /// <summary>出力に適用するボタンを、出力ボタン列に作る。</summary>
        private void CreateApplyEditButton()
        {
            // Runs once. The button is made only if it does not exist yet and the show-workbook
            // button already has a parent. It copies that button's Top, Height and Anchor so it
            // sits on the same row, and ApplyStyle_Output later sets its width and left edge.
            if (m_buttonOutputApplyEdit == null &&
                m_buttonOutputShowWorkbook != null &&
                m_buttonOutputShowWorkbook.Parent != null)
            {
                // ボタンを作る（表示用）
                m_buttonOutputApplyEdit = new Button();
                m_buttonOutputApplyEdit.Top = m_buttonOutputShowWorkbook.Top;
                m_buttonOutputApplyEdit.Height = m_buttonOutputShowWorkbook.Height;
                m_buttonOutputApplyEdit.Anchor = m_buttonOutputShowWorkbook.Anchor;
                // Shares the parent of the show-workbook button. The editor created next gets a
                // lambda rather than the workbook itself, so it reads m_xWorkbook each time it
                // needs it and sees the workbook of the latest output.
                m_buttonOutputShowWorkbook.Parent.Controls.Add(m_buttonOutputApplyEdit);

                // 実際の処理を行うところ
                m_outputEditor = new ExcelApply.OutputPermissionEditor(
                    this,
                    () => m_xWorkbook,
                    SheetLock,
                    m_buttonOutputApplyEdit);

                // ここはボタンの説明文
                m_toolTipOutputApplyEdit = new ToolTip();
                m_toolTipOutputApplyEdit.AutoPopDelay = 20000;
            }

            // The text and tooltip are set only when the editor exists, so a tab without the
            // button skips them.
            if (m_outputEditor != null)
            {
                m_outputEditor.UpdateText();
                m_toolTipOutputApplyEdit.SetToolTip(
                    m_buttonOutputApplyEdit, Messages.Message(10591));
            }
        }

        /// <summary>
        /// Lays out the button row and the three option groups. InitOptionLayout must run before
        /// the row positions are computed, because it records the row metrics and moves the
        /// controls that this method then places.
        /// </summary>
        private void ApplyStyle_Output()
        {
            Control buttonParent = m_buttonOutputList.Parent;

            // Setting the font on the parent lets child controls that inherit the font take it
            // over. A null result keeps the current font.
            Font uiFont = UIStyle.GetUIFont(buttonParent.Font.SizeInPoints);
            if (uiFont != null)
            {
                buttonParent.Font = uiFont;
            }

            UIStyle.StyleButton(m_buttonOutputList, true);
            UIStyle.StyleButton(m_buttonOutputCancel, false);
            UIStyle.StyleButton(m_buttonOutputSave, false);
            UIStyle.StyleButton(m_buttonOutputShowWorkbook, false);
            // Each button keeps its designed width unless its text needs more; the preferred width
            // is padded by 8 pixels. Cancel and the show-workbook button are then placed 6 pixels
            // to the right of their neighbours.
            m_buttonOutputList.Width = Math.Max(m_buttonOutputList.Width, m_buttonOutputList.PreferredSize.Width + 8);
            m_buttonOutputCancel.Width = Math.Max(m_buttonOutputCancel.Width, m_buttonOutputCancel.PreferredSize.Width + 8);
            m_buttonOutputCancel.Left = m_buttonOutputList.Right + 6;
            m_buttonOutputShowWorkbook.Width = Math.Max(m_buttonOutputShowWorkbook.Width, m_buttonOutputShowWorkbook.PreferredSize.Width + 8);
            m_buttonOutputShowWorkbook.Left = m_buttonOutputSave.Right + 6;

            // 出力に適用するボタンをレイアウトする
            if (m_buttonOutputApplyEdit != null)
            {
                UIStyle.StyleButton(m_buttonOutputApplyEdit, false);
                // 表示ボタンと同じ高さに揃える
                m_buttonOutputApplyEdit.Top = m_buttonOutputShowWorkbook.Top;
                m_buttonOutputApplyEdit.Height = m_buttonOutputShowWorkbook.Height;
                // 文字幅に一定の余白を足して幅を決める
                m_buttonOutputApplyEdit.Width = m_buttonOutputApplyEdit.PreferredSize.Width + 40;
                // 表示ボタンの右隣に置く
                m_buttonOutputApplyEdit.Left = m_buttonOutputShowWorkbook.Right + 6;
            }

            InitOptionLayout();

            // 行の展開: 行の高さは一番背の高いウィジェット（木の段数の数値ボックス）に合わせる
            int nRowHeight = Math.Max(m_nOptionRowHeight, m_numericUpDownOutputTreeLevel.Height + 2);
            int nRow1Top = m_nOptionRow1Top;
            int nRow2Top = nRow1Top + nRowHeight;
            int nRow3Top = nRow2Top + nRowHeight;
            FitOptionGroupHeight(nRow3Top + nRowHeight + 6);

            // ラベルは AutoSize を切り、チェックボックスと同じ高さで上下中央に置く
            foreach (Label label in new[] { m_labelMaxTreeLevel, m_labelOutputKeepLevel })
            {
                label.AutoSize = false;
                label.TextAlign = ContentAlignment.MiddleLeft;
                // 文字がはみ出さないよう、文字幅を確保する
                label.Size = new Size(label.PreferredWidth, m_checkBoxOutputFile.Height);
            }
            // Centres a control in its row. With rows of 25 pixels and a 17-pixel checkbox, the
            // offset is (25 - 17) / 2 = 4, so a row starting at 20 places the control at 24.
            Func<int, Control, int> rowTop = (nRow, control) => nRow + (nRowHeight - control.Height) / 2;
            m_labelMaxTreeLevel.Location = new Point(6, rowTop(nRow1Top, m_labelMaxTreeLevel) - 1);
            m_checkBoxOutputFile.Location = new Point(6, rowTop(nRow2Top, m_checkBoxOutputFile));
            m_checkBoxOutputInheritedOnly.Location = new Point(6, rowTop(nRow3Top, m_checkBoxOutputInheritedOnly));
            // The keep-level label starts 12 pixels past the preferred right edge of the
            // inherited-only checkbox, so it follows the length of that checkbox's text.
            m_labelOutputKeepLevel.Location = new Point(PreferredRight(m_checkBoxOutputInheritedOnly) + 12, rowTop(nRow3Top, m_labelOutputKeepLevel) - 1);

            // 左グループ: 数値ウィジェットはラベルの右に並ぶように置く
            int nNumX = Math.Max(m_labelMaxTreeLevel.Right, m_labelOutputKeepLevel.Right) + 2;
            m_numericUpDownOutputTreeLevel.Location = new Point(nNumX, rowTop(nRow1Top, m_numericUpDownOutputTreeLevel));
            m_numericUpDownOutputKeepLevel.Width = m_numericUpDownOutputTreeLevel.Width;
            m_numericUpDownOutputKeepLevel.TextAlign = m_numericUpDownOutputTreeLevel.TextAlign;
            m_numericUpDownOutputKeepLevel.Location = new Point(nNumX, rowTop(nRow3Top, m_numericUpDownOutputKeepLevel));
            // Each group's width follows its rightmost control plus 6 pixels, and the next group
            // starts 6 pixels after it, so longer texts widen the groups instead of being cut off.
            m_groupBoxOption1.Width = Math.Max(m_numericUpDownOutputTreeLevel.Right, m_numericUpDownOutputKeepLevel.Right) + 6;

            // 中グループ
            m_groupBoxOption2.Left = m_groupBoxOption1.Right + 6;
            m_checkBoxOutputTree.Location = new Point(6, rowTop(nRow1Top, m_checkBoxOutputTree));
            m_checkBoxOutputTimeStamp.Location = new Point(6, rowTop(nRow2Top, m_checkBoxOutputTimeStamp));
            m_checkBoxOutputSize.Location = new Point(6, rowTop(nRow3Top, m_checkBoxOutputSize));

            // The second column of the middle group starts 6 pixels after the widest first-column
            // checkbox. The sort checkbox is indented 14 pixels under the authority checkbox it
            // depends on.
            int nGroup2Right = Math.Max(PreferredRight(m_checkBoxOutputTree),
                Math.Max(PreferredRight(m_checkBoxOutputTimeStamp), PreferredRight(m_checkBoxOutputSize))) + 6;
            m_checkBoxOutputAutholity.Location = new Point(nGroup2Right, rowTop(nRow1Top, m_checkBoxOutputAutholity));
            m_checkBoxOutputAutholitySort.Location = new Point(nGroup2Right + 14, rowTop(nRow2Top, m_checkBoxOutputAutholitySort));
            m_checkBoxOutputPassword.Location = new Point(nGroup2Right, rowTop(nRow3Top, m_checkBoxOutputPassword));
            m_groupBoxOption2.Width = Math.Max(PreferredRight(m_checkBoxOutputAutholity),
                Math.Max(PreferredRight(m_checkBoxOutputAutholitySort), PreferredRight(m_checkBoxOutputPassword))) + 6;

            // 右グループ
            m_groupBoxOption3.Left = m_groupBoxOption2.Right + 6;
            m_checkBoxOutputReverseLookup.Location = new Point(6, rowTop(nRow1Top, m_checkBoxOutputReverseLookup));
            // Placed at x = 20, which is 14 pixels in from the reverse-lookup checkbox above it;
            // it can only be used when that checkbox is on.
            m_checkBoxOutputReverseLookupInherited.Location = new Point(20, rowTop(nRow2Top, m_checkBoxOutputReverseLookupInherited));
            int nGroup3Right = Math.Max(PreferredRight(m_checkBoxOutputReverseLookup),
                PreferredRight(m_checkBoxOutputReverseLookupInherited)) + 6;
            m_checkBoxOutputShareFolder.Location = new Point(nGroup3Right, rowTop(nRow1Top, m_checkBoxOutputShareFolder));
            m_checkBoxOutputUserMatrix.Location = new Point(nGroup3Right, rowTop(nRow2Top, m_checkBoxOutputUserMatrix));
            m_groupBoxOption3.Width = Math.Max(PreferredRight(m_checkBoxOutputShareFolder),
                PreferredRight(m_checkBoxOutputUserMatrix)) + 6;
        }

        /// <summary>左ペインのグループボックスの高さを nHeight まで広げ、下にあるコントロールを下げる。</summary>
        private void FitOptionGroupHeight(int nHeight)
        {
            // Only grows the groups: when group 2 is already at least nHeight tall, nothing
            // changes. For example, a height of 80 and a target of 87 give an nGrow of 7.
            int nGrow = nHeight - m_groupBoxOption2.Height;
            if (nGrow <= 0) return;

            // Controls whose top lies at or below the old bottom, with a 2-pixel tolerance, move
            // down by nGrow; the three groups themselves are left in place. All three groups then
            // grow by the same amount, so their heights stay equal.
            int nOldBottom = m_groupBoxOption2.Bottom;
            Control panel = m_groupBoxOption2.Parent;
            foreach (Control control in panel.Controls)
            {
                if (control != m_groupBoxOption1 && control != m_groupBoxOption2 &&
                    control != m_groupBoxOption3 && control.Top >= nOldBottom - 2)
                {
                    control.Top += nGrow;
                }
            }
            m_groupBoxOption1.Height += nGrow;
            m_groupBoxOption2.Height += nGrow;
            m_groupBoxOption3.Height += nGrow;

            // ペインが広がった分、分割位置も下げる
            if (panel.Parent is SplitContainer splitContainer)
            {
                splitContainer.SplitterDistance += nGrow;
            }
        }

        // 左ペインのレイアウト
        private int m_nOptionRow1Top;
        /// <summary>
        /// Row metrics measured once by InitOptionLayout from the starting positions of the file
        /// and size checkboxes.
        /// </summary>
        private int m_nOptionRowHeight;
        private int m_nOptionLabelOffset;
        private int m_nOptionNumericOffset;

        /// <summary>
        /// 左ペインのオプションを3行・3グループに組み直す。初回のみ行う。
        /// 右グループには親ディレクトリ逆引き・共有フォルダ・利用者マトリクスを置く。
        /// </summary>
        private void InitOptionLayout()
        {
            // A non-null m_groupBoxOption3 marks the layout as done. Later calls return at once,
            // so the pane is never grown a second time.
            if (m_groupBoxOption3 != null)
            {
                return;
            }

            // The row height is the gap between two checkboxes in neighbouring rows; for example,
            // tops of 20 and 42 give 22 pixels. Every control below the groups is shifted by this
            // amount to make room for a third row.
            m_nOptionRow1Top = m_checkBoxOutputFile.Top;
            m_nOptionRowHeight = m_checkBoxOutputSize.Top - m_checkBoxOutputFile.Top;
            m_nOptionLabelOffset = m_labelMaxTreeLevel.Top - m_checkBoxOutputSize.Top;
            m_nOptionNumericOffset = m_numericUpDownOutputTreeLevel.Top - m_checkBoxOutputSize.Top;

            // 3行目を作るため、グループの下にあるコントロールを下げる
            int nOldBottom = m_groupBoxOption2.Bottom;
            Control panel = m_groupBoxOption2.Parent;
            foreach (Control control in panel.Controls)
            {
                // Uses the same 2-pixel tolerance as FitOptionGroupHeight. Group 3 does not exist
                // yet, so only groups 1 and 2 are excluded from the shift.
                if (control != m_groupBoxOption1 && control != m_groupBoxOption2 &&
                    control.Top >= nOldBottom - 2)
                {
                    control.Top += m_nOptionRowHeight;
                }
            }
            m_groupBoxOption1.Height += m_nOptionRowHeight;
            m_groupBoxOption2.Height += m_nOptionRowHeight;

            // 2行→3行に伸びた分、分割位置も下げる
            if (panel.Parent is SplitContainer splitContainer)
            {
                splitContainer.SplitterDistance += m_nOptionRowHeight;
            }

            // 右グループを作り、各グループへコントロールを振り分ける
            m_groupBoxOption3 = new GroupBox();
            // Group 3 copies the top and the new height of group 2; ApplyStyle_Output sets its
            // left edge and width.
            m_groupBoxOption3.Top = m_groupBoxOption2.Top;
            m_groupBoxOption3.Height = m_groupBoxOption2.Height;
            panel.Controls.Add(m_groupBoxOption3);
            // Adding a control to another Controls collection removes it from its old parent. This
            // moves the inherited-only controls out of group 2, where CreateOmitInheritedControls
            // put them.
            m_groupBoxOption1.Controls.AddRange(new Control[]
                { m_checkBoxOutputInheritedOnly, m_labelOutputKeepLevel, m_numericUpDownOutputKeepLevel });
            m_groupBoxOption2.Controls.AddRange(new Control[]
                { m_checkBoxOutputTree, m_checkBoxOutputTimeStamp, m_checkBoxOutputSize });
            m_groupBoxOption3.Controls.AddRange(new Control[]
                { m_checkBoxOutputReverseLookup, m_checkBoxOutputReverseLookupInherited,
                    m_checkBoxOutputShareFolder, m_checkBoxOutputUserMatrix });
        }

        /// <summary>
        /// 継承権限のみ出力（探索打ち切りオプション）のコントロールを作る。
        /// デザイナのファイルに含まれていない場合のみ生成する。
        /// </summary>
        private void CreateOmitInheritedControls()
        {
            // Returns when the checkbox already exists. The password checkbox and the shared
            // tooltip are therefore created only together with it.
            if (m_checkBoxOutputInheritedOnly != null)
            {
                return;
            }

            // 配置は ApplyStyle_Output が行と列に並び変える
            m_checkBoxOutputInheritedOnly = new CheckBox();
            m_checkBoxOutputInheritedOnly.AutoSize = true;
            // These Top values are only a starting point; ApplyStyle_Output moves the controls
            // into their rows later.
            m_checkBoxOutputInheritedOnly.Top = m_checkBoxOutputReverseLookup.Top;
            // 保存された設定は OmitInherited の反転
            m_checkBoxOutputInheritedOnly.Checked = !FADConfig.fadConval.CheckBoxOutputOmitInherited;
            // Toggling it recomputes the enabled states, which turns the keep-level label and box
            // off while it is checked.
            m_checkBoxOutputInheritedOnly.CheckedChanged += (sender, e) => EnabledcheckBoxOutputAutholitySort();

            m_labelOutputKeepLevel = new Label();
            m_labelOutputKeepLevel.AutoSize = true;
            m_labelOutputKeepLevel.Top = m_checkBoxOutputReverseLookupInherited.Top +
                (m_labelMaxTreeLevel.Top - m_checkBoxOutputSize.Top);

            m_numericUpDownOutputKeepLevel = new NumericUpDown();
            // The range is set before Value, and the saved value is clamped into it, because
            // NumericUpDown throws when Value is outside Minimum and Maximum. For example, a saved
            // 0 becomes 1 and a saved 60 becomes 41.
            m_numericUpDownOutputKeepLevel.Minimum = MIN_COL_TREELEVEL;
            m_numericUpDownOutputKeepLevel.Maximum = MAX_COL_TREELEVEL;
            m_numericUpDownOutputKeepLevel.Width = 48;
            m_numericUpDownOutputKeepLevel.Top = m_checkBoxOutputReverseLookupInherited.Top +
                (m_numericUpDownOutputTreeLevel.Top - m_checkBoxOutputSize.Top);
            m_numericUpDownOutputKeepLevel.Value = Math.Max(MIN_COL_TREELEVEL,
                Math.Min(MAX_COL_TREELEVEL,
                    FADConfig.fadConval.NumericUpDownOutputKeepLevel));

            // Placed in group 2 for now; InitOptionLayout later moves these three controls to
            // group 1.
            m_groupBoxOption2.Controls.Add(m_checkBoxOutputInheritedOnly);
            m_groupBoxOption2.Controls.Add(m_labelOutputKeepLevel);
            m_groupBoxOption2.Controls.Add(m_numericUpDownOutputKeepLevel);

            // One tooltip object serves all the option controls; Init_Output sets the texts.
            m_toolTipOutputOmitInherited = new ToolTip();

            // サーバパスワード付き判定オプションを中グループに追加
            m_checkBoxOutputPassword = new CheckBox();
            m_checkBoxOutputPassword.AutoSize = true;
            // Unlike the inherited-only option, the saved password setting is used without
            // inversion.
            m_checkBoxOutputPassword.Checked = FADConfig.fadConval.CheckBoxOutputPassword;
            m_groupBoxOption2.Controls.Add(m_checkBoxOutputPassword);

            // keepLevel ボックスの可否はデザイナで作ったコントロールと同じ関数で決まる
            EnabledcheckBoxOutputAutholitySort();
        }

        /// <summary>
        /// Computed from Left plus the preferred width, so the result follows the text length
        /// whatever the current Width is.
        /// </summary>
        private static int PreferredRight(CheckBox checkBox)
        {
            return checkBox.Left + checkBox.PreferredSize.Width;
        }

        /// <summary>
        /// Opens the output workbook under the name FileList, then writes event 730 with the
        /// authority tab's folder path.
        /// </summary>
        protected void buttonOutputShowWorkbook_Click_Sub(object sender, EventArgs e)
        {
            OpenOutputWorkbookInExcel("FileList");
            FADEventLog.WriteEventLog(730,m_textBoxAutholityFolderPath.Text, "");
        }
        /// <summary>
        /// The central enablement rule. Sort, user matrix, share folder, reverse lookup and
        /// inherited-only all depend on the authority checkbox, and the keep-level pair is usable
        /// only when authority is on and inherited-only is off. Disabled boxes keep their checks,
        /// but OutputList ignores them when authority is off.
        /// </summary>
        private void EnabledcheckBoxOutputAutholitySort(){
            m_checkBoxOutputAutholitySort.Enabled=m_checkBoxOutputAutholity.Checked;
            m_checkBoxOutputUserMatrix.Enabled=m_checkBoxOutputAutholity.Checked;
            m_checkBoxOutputShareFolder.Enabled=m_checkBoxOutputAutholity.Checked;
            m_checkBoxOutputReverseLookup.Enabled=m_checkBoxOutputAutholity.Checked;
            // 継承分の逆引きは、親の逆引きが ON のときだけ選べる
            m_checkBoxOutputReverseLookupInherited.Enabled = m_checkBoxOutputAutholity.Checked && m_checkBoxOutputReverseLookup.Checked;
            // 継承権限のみ出力（探索打ち切りオプション）
            if (m_checkBoxOutputInheritedOnly != null)
            {
                m_checkBoxOutputInheritedOnly.Enabled = m_checkBoxOutputAutholity.Checked;
                // チェック時は打ち切り段数に意味が無いため入力できないようにする
                m_labelOutputKeepLevel.Enabled = m_numericUpDownOutputKeepLevel.Enabled =
                    m_checkBoxOutputAutholity.Checked && !m_checkBoxOutputInheritedOnly.Checked;
            }

        }
        /// <summary>
        /// Wired to the reverse-lookup checkbox, so the inherited variant is enabled and disabled
        /// along with it.
        /// </summary>
        protected void checkBoxOutputReverseLookup_CheckedChanged(object sender, EventArgs e)
        {
            EnabledcheckBoxOutputAutholitySort();
        }
        protected void checkBoxOutputAutholity_CheckedChanged_Sub(object sender, EventArgs e)
        {
            if (m_IsIgnorecheckBoxOutputAutholity_CheckedChanged) return;
            EnabledcheckBoxOutputAutholitySort();
        }
        /// <summary>
        /// Clearing the file option also clears size, because size output needs file rows. Setting
        /// Checked to false fires the size handler, which then does nothing, since its test
        /// requires Checked to be true.
        /// </summary>
        protected void checkBoxOutputFile_CheckedChanged_Sub(object sender, EventArgs e)
        {
            if (!m_checkBoxOutputFile.Checked)
            {
                m_checkBoxOutputSize.Checked=false;
            }
        }
        protected void checkBoxOutputSize_CheckedChanged_Sub(object sender, EventArgs e)
        {
            // Size can only be turned on while file output is on; otherwise a message appears and
            // the box is cleared again.
            if (m_checkBoxOutputSize.Checked && !m_checkBoxOutputFile.Checked)
            {
                MessageDialog.Show(this, m_checkBoxOutputFile.Text + Messages.Message(417),this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                m_checkBoxOutputSize.Checked = false;
            }
        }

        /// <summary>[出力]ボタンクリック時の処理
        /// </summary>
        protected void OutputList()
        {
            // 対象フォルダ未選択チェック
            if (!UIMode.IsCUI)
            {
                // In the GUI a folder must be selected; no selection, or a node with image index
                // 0, 6 or 7, is refused with a message. Command-line runs skip this test, because
                // ExecuteGuiSettingCommand has already filled in the folder path.
                if (m_tvFolders.SelectedNode==null || m_tvFolders.SelectedNode.ImageIndex == CONST_TVF_nMyComputerImage || m_tvFolders.SelectedNode.ImageIndex == CONST_TVF_nMyNetworkImage || m_tvFolders.SelectedNode.ImageIndex == CONST_TVF_nMyNetworkComputerImage)
                {
                    MessageDialog.Show(this, Messages.Message(418), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }

            // Focus moves to the path box first, so it does not stay on the output button that is
            // disabled next.
            m_textBoxFullPah_Current.Focus();
            m_buttonOutputList.Enabled = false;
            m_buttonOutputCancel.Enabled = true;
            m_buttonOutputSave.Enabled = false;
            m_buttonOutputShowWorkbook.Enabled = false;
            // The editor is marked not ready during the run; DisplayComplete_FInaly attaches it to
            // the new view and makes it ready again.
            if (m_outputEditor != null)
            {
                m_outputEditor.SetReady(false);
            }

            //出力中は、左側に並んでいるチェックボックス等を誤操作しないよう disable にする
            m_groupBoxOption1.Enabled = false;
            m_groupBoxOption2.Enabled = false;
            m_groupBoxOption3.Enabled = false;

            // A new parameter object and sheet info for each run, so nothing from the previous
            // output reaches the worker.
            m_ThreadParamFAD = new ThreadParam();
            m_ThreadParamFAD.xsInfo = new XSheetInfo();
            m_ThreadParamFAD.m_ThreadPoolParam = new ThreadPoolParam();
            m_ThreadParamFAD.strFullPath = m_textBoxOutputFolderPath.Text;
            m_ThreadParamFAD.nTreeLevel = int.Parse(m_numericUpDownOutputTreeLevel.Value.ToString());
            m_ThreadParamFAD.IscheckBoxOutputFile=m_checkBoxOutputFile.Checked;
            m_ThreadParamFAD.IscheckBoxOutputAutholity=m_checkBoxOutputAutholity.Checked;
            // Options that depend on the authority checkbox start as false. They are copied from
            // their checkboxes only inside the authority block below, so leftover checks are
            // ignored when authority is off.
            m_ThreadParamFAD.IscheckBoxOutputAutholitySort = false;
            m_ThreadParamFAD.IscheckBoxOutputUserMatrix = false;
            m_ThreadParamFAD.IscheckBoxOutputShareFolder = false;
            m_ThreadParamFAD.IscheckBoxOutputReverseLookup = false;
            m_ThreadParamFAD.IscheckBoxOutputReverseLookupInherited = false;
            m_ThreadParamFAD.dicReverseLookup = null;
            // 継承権限のみ出力（探索打ち切りオプション）: スレッドへ渡す
            m_ThreadParamFAD.IsOmitInherited = m_checkBoxOutputAutholity.Checked && !m_checkBoxOutputInheritedOnly.Checked;
            m_ThreadParamFAD.nKeepLevel = (int)m_numericUpDownOutputKeepLevel.Value;
            // Status tracking starts before the new engine exists; until it is created, the
            // counter properties read m_engine, which is null only before the first run.
            StartOutputStatus();
            IsOutputTruncated = false;

            m_ThreadParamFAD.strServerName_FileRoot = NetShares.GetServerName(m_ThreadParamFAD.strFullPath);

            m_ThreadParamFAD.LicencePassed = false;
            // LicencePassed is true only for a VALID licence status. It later goes to the user
            // matrix and to IncompleteMarkFor.
            if (PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus == PID.PIDCore.LIC_STATUS.VALID)
            {
                m_ThreadParamFAD.LicencePassed = true;
            }

            if (m_checkBoxOutputAutholity.Checked)
            {
                m_ThreadParamFAD.IscheckBoxOutputAutholitySort = m_checkBoxOutputAutholitySort.Checked;
                m_ThreadParamFAD.IscheckBoxOutputShareFolder=m_checkBoxOutputShareFolder.Checked;

                if (m_checkBoxOutputReverseLookup.Checked)
                {
                    m_ThreadParamFAD.IscheckBoxOutputReverseLookup = true;
                    m_ThreadParamFAD.IscheckBoxOutputReverseLookupInherited = m_checkBoxOutputReverseLookupInherited.Checked;
                    // The dictionary is allocated only when reverse lookup is on;
                    // OutputReverseLookup writes nothing when it is null.
                    m_ThreadParamFAD.dicReverseLookup = new Dictionary<int, SortedSet<int>>();
                }

                if (m_checkBoxOutputUserMatrix.Checked)
                {
                    m_ThreadParamFAD.IscheckBoxOutputUserMatrix = true;
                    m_ThreadParamFAD.m_ThreadParamUserMatrix = new ThreadParamUserList();
                    m_ThreadParamFAD.m_ThreadParamUserMatrix.htUserSids = new Hashtable();
                    m_ThreadParamFAD.m_ThreadParamUserMatrix.LicencePassed = m_ThreadParamFAD.LicencePassed;
                    m_ThreadParamFAD.m_ThreadParamUserMatrix.IsDiplayPath = true;
                    m_ThreadParamFAD.m_ThreadParamUserMatrix.IsDiplayDetail = true;
                    m_ThreadParamFAD.m_ThreadParamUserMatrix.IsBoxUserMatrix = true;
                    m_ThreadParamFAD.m_ThreadParamUserMatrix.IsContainComputer = true;
                    m_ThreadParamFAD.m_ThreadParamUserMatrix.xsInfo = new XSheetInfo();
                    // The matrix run shares the main run's ThreadPoolParam object as well as its
                    // licence result.
                    m_ThreadParamFAD.m_ThreadParamUserMatrix.m_ThreadPoolParam = m_ThreadParamFAD.m_ThreadPoolParam;
                }
            }

            m_ThreadParamFAD.IscheckBoxOutputSize=m_checkBoxOutputSize.Checked;
            m_ThreadParamFAD.IscheckBoxOutputTimeStamp=m_checkBoxOutputTimeStamp.Checked;
            // サーバパスワード付き判定オプション: ワーカスレッドへ設定を渡す
            m_ThreadParamFAD.IsCheckPassword = m_checkBoxOutputPassword.Checked;
            m_ThreadParamFAD.IscheckBoxOutputTree=m_checkBoxOutputTree.Checked;

            // Each run starts with an empty account table. Its count later bounds the hyperlink
            // loop and the search for the last permission column.
            m_ThreadParamFAD.htUserSids = new Hashtable();
            m_ThreadParamFAD.strServerName_Fixed = NetServers.GetFixedNameFromFullPath(m_ThreadParamFAD.strFullPath);
            m_ThreadParamFAD.strServerName_FileRoot = NetShares.GetServerName(m_ThreadParamFAD.strFullPath);
            m_ThreadParamFAD.OwnerSettingDisplay = FADConfig.fadConval.OwnerSettingDisplay;
            // Resets the name, owner and failed-LDAP caches before the walk begins.
            SidNameCache.Clear();
            AccessFile.ClearOwnerCache();
            AccountDirectory.ClearFailedLdap();

            // The engine gets the parameter object and this form as its host. The posting gate is
            // reset, so the first path of the new run is shown at once.
            m_engine = new AuthorityOutputEngine(m_ThreadParamFAD, this);
            m_postingOutputPath.Reset();
            // 並列に子フォルダを処理できるよう、ThreadPool を広げておく
            int minWorker, minIO;
            // The pool starts threads up to its minimum without delay and adds further threads
            // only slowly. Raising the worker minimum to 64 lets child folders be processed in
            // parallel right away; the I/O minimum stays as it was.
            ThreadPool.GetMinThreads(out minWorker, out minIO);
            if (minWorker < 64)
            {
                ThreadPool.SetMinThreads(64, minIO);
            }

            // 作業中は可視状態を OFF にして、完了時に改めて ON にする。
            SetOutputViewVisible(false);
            // The view is hidden and emptied before the worker starts; DisplayComplete_FInaly_Sub
            // shows it again for both finished and cancelled runs.
            ClearWorkbookInView();
            StartOutputThread();
        }

        /// <summary>
        ///     [取消]ボタンクリック時の処理
        /// </summary>
        protected void OutputList_Cancel()
        {
            // Cancel is disabled first, so further clicks cannot request cancellation again.
            m_buttonOutputCancel.Enabled = false;
            CancelOutputThread();
        }

        protected override void StartOutputThread_Sub(FormBase101_OutputThreadArgs e)
        {
            try
            {
                // Collects garbage left by earlier output before a new workbook is built.
                System.GC.Collect();
                OutputTiming.Reset();

                // Builds the new workbook with the list sheet copied from the template, before any
                // cell of the run is written.
                XlsxHeaderCopy(m_ThreadParamFAD.xsInfo,
                    OutputTemplate.Path(Messages.Message(420)),
                     CONST_OUTPUT_EXCEL_COLUMN_FreezePane,
                    ProcType_SpreadGearHeaderCopy.WorkbooksClose_AddNewSheetToAddNewWorkbook,
                    Messages.Message(419));

                // Header cells are written while holding the workbook lock. The finally block
                // releases it even if a write throws.
                GetLock_wbv();
                try
                {
                    // 右端の設定情報ブロック（対象フォルダ・実行日時・段数）を記入する
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[0, CONST_OUTPUT_EXCEL_COLUMN_Condition].Value = LongPath.RemovePrefix(m_ThreadParamFAD.strFullPath);
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[1, CONST_OUTPUT_EXCEL_COLUMN_Condition].Value = System.DateTime.Now;
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[2, CONST_OUTPUT_EXCEL_COLUMN_Condition].Value = m_ThreadParamFAD.nTreeLevel;
                    // 継承権限のみのとき、打ち切り段数を注記する
                    if (m_ThreadParamFAD.IsOmitInherited)
                    {
                        // Only when branches are cut off: the label goes in column 53 and the keep
                        // level next to it in column 54, below the path, time and tree level.
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[3, CONST_OUTPUT_EXCEL_COLUMN_FileCount].Value = Messages.Message(10295);
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[3, CONST_OUTPUT_EXCEL_COLUMN_Condition].Value = m_ThreadParamFAD.nKeepLevel;
                    }
                    // 実行したPCのマシン名・ドメイン名を記入する
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[0, 28].Value = AccountDirectory.ThisPCMachineName;
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[1, 28].Value = AccountDirectory.ThisPCDomainName;
                    // 2行目にバージョンを記入する
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[1, 2].Value = "(Ver. " + Application.ProductVersion + ")";
                }
                finally
                {
                    ReleaseLock_wbv();
                }

                // The user-matrix sheet is added before the walk, because account callbacks made
                // during the walk add rows to it.
                if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
                {
                    Init_SpreadGearManager_UserMatrix(m_ThreadParamFAD.m_ThreadParamUserMatrix,
                        m_ThreadParamFAD.strServerName_Fixed,
                        100_0000,
                        ProcType_SpreadGearHeaderCopy.AddSheetToActiveWorkbook,
                        m_ThreadParamFAD.strServerName_FileRoot);
                }

                // The engine's truncation result is copied into the form's flag. This method only
                // ever sets the flag and never clears it.
                m_engine.Walk();

                if (m_engine.IsOutputTruncated)
                {
                    IsOutputTruncated = true;
                }

                FADLog.Summary(OutputTiming.WalkText());
                // The row count becomes the result passed to the completion handlers.
                e.Result = m_ThreadParamFAD.xsInfo.IDX_RowCount;
            }
            catch (Exception ex)
            {
                // Errors go to CallBackError through Dispatcher.Invoke instead of escaping the
                // worker.
                Dispatcher.Invoke(this, () => CallBackError(ex));
            }
        }

        /// <summary>
        /// 利用者のソートを行う
        /// </summary>
        private void SortNtAccount()
        {
            // Finds the last permission column from the account table, starting at column 57 with
            // a cap of 10000, then sorts those columns by the account names in row 5. A sort
            // failure is wrapped with message 421 and keeps the original as its inner exception;
            // the user-matrix sort runs afterwards, outside that wrapper.
            try
            {
                // 最大データ権限行Index
                int nIDX_End_Autholity = SpreadGearFunc.GetColumnEnd(
                    m_ThreadParamFAD.htUserSids,
                    CONST_OUTPUT_EXCEL_COLUMN_Autholity,
                    MAX_COL_AUTHOLITY);

                SpreadGearFunc.SortNtAccount(m_ThreadParamFAD.xsInfo,
                    XSortOrientation.Columns,
                    5,//利用者行
                    CONST_OUTPUT_EXCEL_COLUMN_Autholity,
                    nIDX_End_Autholity);
            }
            catch (Exception e)
            {
                throw new Exception(Messages.Message(421), e);
            }

            if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
            {
                SortNtAccount_UserMatrix(true);
            }
        }

        /// <summary>出力エンジンが数えた断面数。数えている最中でも動いた値。</summary>
        private long OutputVisited
        {
            get
            {
                // Interlocked.Read gives an atomic 64-bit read even in a 32-bit process, where a
                // plain read of a long can return a torn value while the engine is still counting.
                // The result is 0 before any engine exists.
                return m_engine != null
                    ? System.Threading.Interlocked.Read(ref m_engine.m_nOutputVisited)
                    : 0;
            }
        }

        /// <summary>継承権限のみ出力で打ち切った枝の数。数えている最中でも動いた値。</summary>
        private long OutputOmitted
        {
            get
            {
                // Read the same way as OutputVisited; the status text shows it only when
                // IsOmitInherited is set.
                return m_engine != null
                    ? System.Threading.Interlocked.Read(ref m_engine.m_nOutputOmitted)
                    : 0;
            }
        }

        /// <summary>到達を確かめられなかった子フォルダの数。数えている最中でも動いた値。</summary>
        private long OutputErrors
        {
            get
            {
                // Read the same way as OutputVisited; OutputOmittedText shows it only when it is
                // above zero.
                return m_engine != null
                    ? System.Threading.Interlocked.Read(ref m_engine.m_nOutputErrors)
                    : 0;
            }
        }

        /// <summary>
        /// Created for each run in OutputList. The counter properties and OutputOmittedText read
        /// its fields while it is still running.
        /// </summary>
        private AuthorityOutputEngine m_engine;

        /// <summary>
        /// Throttle state for the path updates posted during the walk.
        /// </summary>
        readonly PostingFlag m_postingOutputPath = new PostingFlag();

        /// <summary>
        /// The latest path reported by the walk. It is written from the walk and read by the UI
        /// timer and by posted updates, so the displayed path is the newest one even when posts are
        /// skipped.
        /// </summary>
        private string m_strOutputCurrentPath = "";

        /// <summary>
        /// The engine uses this lock for sheet writes, and the completion handlers use it when
        /// marking the sheet.
        /// </summary>
        object IAuthorityOutputHost.SheetLock
        {
            get { return SheetLock; }
        }

        void IAuthorityOutputHost.OnCurrentPath(string strFullPath)
        {
            DisaplyOutputFullPaht_Current(strFullPath);
        }

        /// <summary>
        /// Forwards each newly seen account with its permission column and the file server root to
        /// the shared display routine, using the Virtual_400 type.
        /// </summary>
        void IAuthorityOutputHost.OnNewAccount(
            string strNTAccount_LongName_Fixed,
            int nColumn_Auhtolity,
            string strServerName_FileRoot)
        {
            ThreadDisplayGroupOrUserByNTAccount(
                TorvoLio_FormBase400_SpreadGear_CommonFunc.TypeThreadDisplayGroupOrUser.Virtual_400,
                strNTAccount_LongName_Fixed,
                nColumn_Auhtolity,
                strServerName_FileRoot);
        }

        /// <summary>
        /// Lets the engine stop the run through the same path the Cancel button uses.
        /// </summary>
        void IAuthorityOutputHost.RequestCancel()
        {
            CancelOutputThread();
        }

        bool IAuthorityOutputHost.IsCancelRequested
        {
            get { return IsCancelOutputThread(); }
        }

        /// <summary>CUI 実行のときは true。</summary>
        bool IAuthorityOutputHost.IsCommandLine
        {
            get { return UIMode.IsCUI; }
        }

        #region OutputList_AtackWalk_dpcWriteLine

        private void DisaplyOutputFullPaht_Current(string strFullPah_Current)
        {
            // The path is stored even in CUI mode, because the status and summary code read the
            // field and the console has no text box to update.
            m_strOutputCurrentPath = strFullPah_Current;

            if (UIMode.IsCUI) return;

            PostOutputDisplay(m_postingOutputPath,
                new MethodInvoker(() => m_textBoxFullPah_Current.Text = OutputStatusText() + LongPath.RemovePrefix(m_strOutputCurrentPath)));
        }

        /// <summary>
        /// BeginInvoke のキューを溢れさせない、出力処理専用の投稿。
        /// </summary>
        /// <param name="flag">出力処理専用の状態フラグ</param>
        /// <param name="method">UIスレッドで実行する処理</param>
        private void PostOutputDisplay(PostingFlag flag, MethodInvoker method)
        {
            // In CUI mode the method runs at once through Dispatcher.Invoke, with no throttling.
            if (UIMode.IsCUI)
            {
                Dispatcher.Invoke(this, method);
                return;
            }

            // Drops the update if the last post was less than 50 ms ago. With a Stopwatch
            // frequency of 10,000,000 ticks per second, the threshold is 10,000,000 * 50 / 1000 =
            // 500,000 ticks. A timestamp of 0 means nothing has been posted yet.
            long nNow = System.Diagnostics.Stopwatch.GetTimestamp();
            if (flag.lLastTimestamp != 0 &&
                nNow - flag.lLastTimestamp <
                System.Diagnostics.Stopwatch.Frequency * POST_OUTPUT_DISPLAY_MILLISECONDS / 1000)
            {
                return;
            }

            // At most one posted update is pending at a time; while nPosting is 1, new updates are
            // dropped rather than queued, so the message queue cannot fill up during a fast walk.
            if (Interlocked.CompareExchange(ref flag.nPosting, 1, 0) != 0)
            {
                return;
            }

            // The timestamp is set only by the caller that won the gate.
            flag.lLastTimestamp = nNow;

            try
            {
                this.BeginInvoke(
                    new MethodInvoker(
                        () =>
                        {
                            try
                            {
                                method();
                            }
                            finally
                            {
                                // The gate opens again only after the update has run, even if the
                                // update throws.
                                Interlocked.Exchange(ref flag.nPosting, 0);
                            }
                        }));
            }
            catch (Exception e)
            {
                // If BeginInvoke itself throws, the gate is reopened here; otherwise nPosting
                // would stay at 1 and no later update could be posted.
                Interlocked.Exchange(ref flag.nPosting, 0);
                FADLog.Error("", e);
            }
        }

        private void StartOutputStatus()
        {
            // Tears down the timer, progress line and counter left from any earlier run before new
            // ones are made.
            EndOutputStatus();

            m_IsOutputStatusActive = true;
            m_strOutputCurrentPath = "";

            if (UIMode.IsCUI)
            {
                // CUI では UI が無いので、CommandProgress が同じ行へ作業中の経過を上書きする
                if (!FileAuthorityDesigner.StartCommand.CommandProgress.IsEnabled)
                {
                    // Without CommandProgress, nothing is timed or counted: OutputStatusText
                    // returns an empty string, and the summary has no elapsed time.
                    return;
                }

                m_outputStopwatch = Stopwatch.StartNew();
                // The counter gets the same root, file flag and tree depth as the walk; once it is
                // complete, OutputStatusText uses its count to show a total and an estimate.
                m_outputCounter = new ItemCounter(
                    LongPath.RemovePrefix(m_ThreadParamFAD.strFullPath),
                    m_ThreadParamFAD.IscheckBoxOutputFile,
                    m_ThreadParamFAD.nTreeLevel);
                // 進捗行の処理は CommandProgress で行う
                m_commandProgress = FileAuthorityDesigner.StartCommand.CommandProgress.Start(
                    (elapsed) => OutputStatusText(true));
            }
            else
            {
                m_outputStopwatch = Stopwatch.StartNew();
                m_outputCounter = new ItemCounter(
                    LongPath.RemovePrefix(m_ThreadParamFAD.strFullPath),
                    m_ThreadParamFAD.IscheckBoxOutputFile,
                    m_ThreadParamFAD.nTreeLevel);

                // A Forms timer ticks on the UI thread, so the tick can write the text box
                // directly; it refreshes elapsed time once a second even when posted path updates
                // are dropped.
                m_outputStatusTimer = new System.Windows.Forms.Timer();
                m_outputStatusTimer.Interval = 1000;
                m_outputStatusTimer.Tick += (sender, e) =>
                    m_textBoxFullPah_Current.Text = OutputStatusText() + LongPath.RemovePrefix(m_strOutputCurrentPath);
                m_outputStatusTimer.Start();
            }
        }

        private string OutputStatusText()
        {
            string s = OutputStatusText(false);
            // The two wide spaces separate the status from the path, and they are added only when
            // there is status text.
            return s == "" ? "" : s + "　　";   // 全角スペース２文字
        }

        private string OutputStatusText(bool IsCommand)
        {
            // Each field is read once into a local, so the null check and the later use see the
            // same object even if EndOutputStatus clears the fields in between.
            Stopwatch watch = m_outputStopwatch;
            ItemCounter counter = m_outputCounter;
            if (watch == null || counter == null)
            {
                return "";
            }

            TimeSpan elapsed = watch.Elapsed;
            // Minutes are not capped at 59: 125 seconds gives "2:05" and 3725 seconds gives
            // "62:05".
            string elapsedText = ((int)elapsed.TotalMinutes).ToString() + ":" + elapsed.Seconds.ToString("00");
            long nVisited = OutputVisited;

            // While the counter is still running, only the elapsed time and the visited count are
            // shown.
            if (!counter.IsComplete)
            {
                return string.Format(Messages.Message(10315), elapsedText, nVisited.ToString("#,0")) + OutputOmittedText();
            }

            // The total is the count plus one, but never less than the visited count, so progress
            // never goes past 100 %. Example: a count of 999 with 400 visited gives 1000; with
            // 1200 visited it gives 1200.
            long nTotal = Math.Max(counter.Count + 1, nVisited);
            string s = string.Format(Messages.Message(10314),
                elapsedText, nVisited.ToString("#,0"), nTotal.ToString("#,0"));

            // The percentage uses integer division with a divisor of at least 1: 400 * 100 / 1000
            // gives 40.
            if (IsCommand)
            {
                // コマンドライン実行は比率を表示する
                s += string.Format(Messages.Message(10611), (nVisited * 100 / Math.Max(1, nTotal)).ToString());
            }

            // 残りは経過 × (total − completed) ÷ completed で出す
            if (nVisited >= 20 && elapsed.TotalSeconds >= 3)
            {
                // An estimate is shown only after 20 items and 3 seconds. Example: 30 s elapsed,
                // 400 visited and 1000 in total give 30 * 600 / 400 = 45 s; an estimate of 5 s or
                // less shows message 10310 instead.
                double remaining = elapsed.TotalSeconds * (nTotal - nVisited) / nVisited;
                s += remaining > 5
                    ? string.Format(Messages.Message(10309), CommitProgressForm.DurationText(remaining))
                    : Messages.Message(10310);
            }

            return s + OutputOmittedText();
        }

        /// <summary>
        /// 進捗欄に添える継承権限のみ出力の打ち切り件数・エラー件数・パスワード判定数。
        /// </summary>
        private string OutputOmittedText()
        {
            // The skipped-branch count appears only while IsOmitInherited is set, and the error
            // count only when it is above zero.
            string s = "";
            if (m_ThreadParamFAD != null && m_ThreadParamFAD.IsOmitInherited)
            {
                s += string.Format(Messages.Message(10367), OutputOmitted.ToString("#,0"));
            }

            long nErrors = OutputErrors;
            if (nErrors > 0)
            {
                s += string.Format(Messages.Message(10368), nErrors.ToString("#,0"));
            }

            // サーバパスワード付き判定オプション: 判定したサーバ数
            if (m_ThreadParamFAD != null && m_ThreadParamFAD.IsCheckPassword)
            {
                // Shows 0 when no engine exists yet.
                long nPassword = m_engine == null
                    ? 0
                    : System.Threading.Interlocked.Read(ref m_engine.m_nOutputPassword);
                s += string.Format(Messages.Message(10451), nPassword.ToString("#,0"));
            }

            return s;
        }

        private void EndOutputStatus()
        {
            // The progress line, timer and counter are released on every call, whether or not a
            // run is active.
            if (m_commandProgress != null)
            {
                m_commandProgress.Dispose();
                m_commandProgress = null;
            }
            if (m_outputStatusTimer != null)
            {
                m_outputStatusTimer.Stop();
                m_outputStatusTimer.Dispose();
                m_outputStatusTimer = null;
            }
            if (m_outputCounter != null)
            {
                m_outputCounter.Cancel();
                m_outputCounter = null;
            }

            // Only the first call after StartOutputStatus writes the summary; the flag is cleared
            // before the work, so a second call skips it.
            if (m_IsOutputStatusActive)
            {
                m_IsOutputStatusActive = false;

                // 出力が終わったときの出力パス欄、標準出力へ流す１行
                string elapsedText = "";
                if (m_outputStopwatch != null)
                {
                    TimeSpan elapsed = m_outputStopwatch.Elapsed;
                    elapsedText = ((int)elapsed.TotalMinutes).ToString() + ":" + elapsed.Seconds.ToString("00");
                }
                // nTotal is the number of sheet rows, which can differ from the visited count
                // shown next to it.
                long nTotal = m_ThreadParamFAD == null || m_ThreadParamFAD.xsInfo == null
                    ? 0
                    : m_ThreadParamFAD.xsInfo.IDX_RowCount;
                string UIclearText = string.Format(Messages.Message(10316),
                    elapsedText, OutputVisited.ToString("#,0"), nTotal.ToString("#,0")) + OutputOmittedText();

                // The console gets its own summary message, while the GUI writes the summary into
                // the path box.
                if (UIMode.IsCUI)
                {
                    Console.WriteLine(string.Format(Messages.Message(10369),
                        OutputVisited.ToString("#,0"), nTotal.ToString("#,0")) + OutputOmittedText());
                }
                else
                {
                    m_textBoxFullPah_Current.Text = UIclearText;
                }

                // The log line records path, milliseconds, items, rows, skipped branches and
                // errors; the elapsed field is "-" when no stopwatch was started.
                FADLog.Info("Output: " + (m_ThreadParamFAD == null ? "" : m_ThreadParamFAD.strFullPath) +
                    "  " + (m_outputStopwatch == null ? "-" : m_outputStopwatch.Elapsed.TotalMilliseconds.ToString("0")) + "ms" +
                    "  items=" + OutputVisited +
                    "  rows=" + nTotal +
                    "  omitted=" + OutputOmitted +
                    "  errors=" + OutputErrors);
                // Clearing the stopwatch makes OutputStatusText return an empty string from now
                // on.
                m_outputStopwatch = null;
            }
        }

        /// <summary>出力スレッド完了時の処理。</summary>
        protected override void CompleteOutputThread_Sub(FormBase101_OutputThreadArgs e)
        {
            // Stopping the stopwatch and the timer freezes the elapsed time at the end of the
            // walk, so no tick overwrites the text while the results are processed.
            if (m_outputStopwatch != null)
            {
                m_outputStopwatch.Stop();
            }
            if (m_outputStatusTimer != null)
            {
                // This runs on the worker thread; the timer is stopped on the UI thread it runs on.
                Dispatcher.Invoke(this, (MethodInvoker)m_outputStatusTimer.Stop);
            }

            try
            {
                // A failure in ThreadComplate is logged and shown in a message box, and is not
                // passed on.
                ThreadComplate(e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        #endregion//OutputList_AtackWalk_dpcWriteLine

        protected override void DisplayComplete_OK(FormBase101_OutputThreadArgs e)
        {
            try
            {
                // Post-processing order: reverse lookup, optional sort, hyperlinks, timing
                // summary, then history. The reverse lookup comes before the history save, so a
                // truncated reverse-lookup sheet also stops the save.
                long nPhase = OutputTiming.Start();
                OutputReverseLookup();
                OutputTiming.Add(OutputTiming.Phase.ReverseLookup, nPhase);

                if (m_ThreadParamFAD.IscheckBoxOutputAutholitySort)
                {
                    nPhase = OutputTiming.Start();
                    SortNtAccount();
                    OutputTiming.Add(OutputTiming.Phase.Sort, nPhase);
                }
                nPhase = OutputTiming.Start();
                SetHyperLinkToCell();
                OutputTiming.Add(OutputTiming.Phase.HyperLink, nPhase);
                FADLog.Summary(OutputTiming.PostText());
                SaveOutputHistory();
                UIStyle.FlashIfInactive(this);
            }
            finally
            {
                // The view is shown again even if one of the steps above throws.
                DisplayComplete_FInaly_Sub();
            }
        }

        /// <summary>出力履歴への自動保存。履歴は失敗しても出力表示を止めないため、ここで握り潰す。</summary>
        private void SaveOutputHistory()
        {
            try
            {
                // No history is written in CUI mode, when Keep is 0 or less, for truncated or
                // over-limit output, without a workbook, or without a target path.
                if (UIMode.IsCUI || OutputHistory.Keep <= 0)
                {
                    return;
                }
                if (IsOutputTruncated || m_xWorkbook == null || m_xWorkbook.IsOverExcelLimit)
                {
                    return;
                }
                if (m_ThreadParamFAD == null || string.IsNullOrEmpty(m_ThreadParamFAD.strFullPath))
                {
                    return;
                }

                // 保存はバックグラウンドスレッドで行う
                XWorkbook workbook = m_xWorkbook;
                // Workbook, target and time are captured in locals before the thread starts, so a
                // later run that replaces m_xWorkbook does not change what this save writes.
                string strTarget = m_ThreadParamFAD.strFullPath;
                System.DateTime time = System.DateTime.Now;
                Thread thread = new Thread(
                    () =>
                    {
                        // The save holds the workbook lock, so the workbook is not written to
                        // while the save runs; a failed save is only logged.
                        GetLock_wbv();
                        try
                        {
                            string strPath = OutputHistory.Save(workbook, strTarget, time);
                            if (strPath != null)
                            {
                                FADLog.Summary(Messages.Message(10587) + strPath);
                            }
                        }
                        catch (Exception esave)
                        {
                            FADLog.Error("OutputHistory.Save", esave);
                        }
                        finally
                        {
                            ReleaseLock_wbv();
                        }
                    });
                // A background thread does not keep the process alive when the application exits.
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception e)
            {
                // A failure while setting up the save is logged and does not stop the results from
                // being shown.
                FADLog.Error("SaveOutputHistory", e);
            }
        }

        protected override void DisplayComplete_Cancel(FormBase101_OutputThreadArgs e)
        {
            try
            {
                // A cancelled run still gets its reverse-lookup sheet for the rows gathered so
                // far.
                OutputReverseLookup();
                if (m_ThreadParamFAD.IscheckBoxOutputAutholitySort)
                {
                    // Sorting a partial result needs a Yes from the user; the hyperlinks are set
                    // whether or not the user agrees to sort.
                    if (MessageDialog.Show(this, Messages.Message(439) + System.Environment.NewLine + SEARCHACCOUNT, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        SortNtAccount();
                    }
                    SetHyperLinkToCell();
                }
                else
                {
                    // Without sorting, the user only gets message 440 and no hyperlinks are set.
                    MessageDialog.Show(this, Messages.Message(440), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            finally
            {
                DisplayComplete_FInaly_Sub();
            }
        }

        protected override void DisplayComplete_FInaly(FormBase101_OutputThreadArgs e)
        {
            // 出力が途中で終わった場合は、未完了の注記をシートに残す
            string completeness = "";
            try
            {
                // The output counts as incomplete when there is no event data, the run was
                // cancelled or failed, a row limit was hit, or the workbook exceeds the Excel
                // limit.
                if (m_ThreadParamFAD != null && m_ThreadParamFAD.xsInfo != null
                    && m_ThreadParamFAD.xsInfo.listWorkSheet != null)
                {
                    bool incomplete = e == null || e.Cancelled || e.Error != null
                        || IsOutputTruncated
                        || (m_xWorkbook != null && m_xWorkbook.IsOverExcelLimit);
                    // Takes both the checkbox's current state and the run's own authority flag,
                    // plus the licence result; an empty string means no mark is written.
                    completeness = AuthorityOutput.IncompleteMarkFor(
                        m_checkBoxOutputAutholity.Checked,
                        m_ThreadParamFAD.IscheckBoxOutputAutholity,
                        m_ThreadParamFAD.LicencePassed, incomplete);
                    if (completeness != "")
                    {
                        // The mark is written under SheetLock, the same lock the engine uses.
                        lock (SheetLock)
                        {
                            AuthorityOutput.MarkIncomplete(m_ThreadParamFAD.xsInfo.listWorkSheet, completeness);
                        }
                    }
                }
            }
            catch (Exception esheet)
            {
                FADLog.Error("DisplayComplete_FInaly.MarkIncomplete", esheet);
                // If marking fails, the editor is still told the output stopped, through this
                // fixed text.
                completeness = "Incomplete:Stopped";
            }

            m_textBoxFullPah_Current.Focus();
            // Output, save and show are enabled again, and Cancel is disabled; the command-line
            // wait loop watches the save button for this change.
            m_buttonOutputList.Enabled = true;
            m_buttonOutputCancel.Enabled = false;
            m_buttonOutputSave.Enabled = true;
            m_buttonOutputShowWorkbook.Enabled = true;

            //左側コントロールを反応させる(Enabled=true)
            m_groupBoxOption1.Enabled = true;
            m_groupBoxOption2.Enabled = true;
            m_groupBoxOption3.Enabled = true;

            // Runs before EndOutputStatus, because it clears the path box, which the summary then
            // fills.
            DisplayComplete_FInaly_Sub();
            if (m_outputEditor != null)
            {
                // 編集リストの参照先を出力結果へ切り替え、「出力に適用する」を有効にする
                m_outputEditor.Attach(m_xView);
                // The editor is pointed at the new view and made ready, together with the
                // completeness text, which stays empty for complete output.
                m_outputEditor.SetReady(true, completeness);
            }
            EndOutputStatus();
        }

        protected void DisplayComplete_FInaly_Sub()
        {
            // A failure while showing the workbook is logged only, so the view is still made
            // visible and the path box still cleared.
            try
            {
                // 出力結果の画面を更新（正常終了・取消のどちらでも、取消しまでに出力した行を表示）
                ShowWorkbookInView();
            }
            catch (Exception e)
            {
                FADLog.Error("", e);
            }
            SetOutputViewVisible(true);
            m_textBoxFullPah_Current.Text = "";
        }

        protected void buttonOutputSave_Click_Sub(object sender, EventArgs e)
        {
            // The returned value is split into a folder and a file name for event 710, which is
            // written only when a non-empty path comes back.
            string strDirectoryPath = SaveOutputWorkbookDialog("FileList");
            if (!string.IsNullOrEmpty(strDirectoryPath))
            {
                string sMessage = Messages.Message(1203) + Path.GetDirectoryName(strDirectoryPath);
                sMessage = sMessage + "\r\n" + Messages.Message(1204) + Path.GetFileName(strDirectoryPath);

                FADEventLog.WriteEventLog(710, sMessage, "");
            }
        }
        #region SetHyperLinkToCell

        private void OutputReverseLookup()
        {
            // 親ディレクトリ逆引きの指定が無ければ何もしない
            if (!m_ThreadParamFAD.IscheckBoxOutputReverseLookup || m_ThreadParamFAD.dicReverseLookup == null)
            {
                return;
            }

            // The reverse-lookup sheet is written under the workbook lock, and the lock is
            // released in the finally block even when writing fails.
            GetLock_wbv();
            try
            {
                // Writes from the collected dictionary, with the inherited flag, a row limit of
                // 1000000 and an account-department lookup passed as a delegate.
                var result = ReverseLookupSheet.Write(
                    m_ThreadParamFAD.xsInfo.listWorkSheet,
                    m_ThreadParamFAD.dicReverseLookup,
                    m_ThreadParamFAD.IscheckBoxOutputReverseLookupInherited,
                    1000000,
                    new AccountDepartment().Get);

                // Hitting the row limit marks the whole output as truncated; in CUI mode the sheet
                // name and the row maximum also go to the console.
                if (result.IsTruncated)
                {
                    IsOutputTruncated = true;
                    if (UIMode.IsCUI)
                    {
                        // CUI ではコンソールへ出しておく
                        Console.WriteLine(result.Sheet.Name + ": " + Messages.Message(10093) + result.RowMax.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are wrapped with message 10094, and the original is kept as the inner
                // exception.
                throw new Exception(Messages.Message(10094), e);
            }
            finally
            {
                ReleaseLock_wbv();
            }
        }

        private void SetHyperLinkToCell()
        {
            GetLock_wbv();
            try
            {
                // Links only when the user matrix exists; the loop runs over the account table,
                // with one permission column per account.
                if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
                {
                    for (int i = 0; i < m_ThreadParamFAD.htUserSids.Count; i++)
                    {
                        // Pairs permission column 57 + i in row 7 of the list sheet with matrix
                        // row headerRows + i. For example, i = 0 links column 57 to the first row
                        // below the matrix header, which matches the order in which the matrix
                        // callback added its rows.
                        SetHyperLinkToCell_Sub(
                            m_ThreadParamFAD.xsInfo.listWorkSheet,
                            7,
                            CONST_OUTPUT_EXCEL_COLUMN_Autholity + i,
                            m_ThreadParamFAD.m_ThreadParamUserMatrix.xsInfo.listWorkSheet,
                            m_ThreadParamFAD.m_ThreadParamUserMatrix.xsInfo.ntemplateHeaderRangeRowCount + i,
                            CONST_USERLIST_EXCEL_COLUMN_strNTAccount_LongName_Fixed);
                    }
                }
            }
            catch (Exception e)
            {
                // Link failures are wrapped with message 441, the original kept as the inner
                // exception, and the lock is still released.
                throw new Exception(Messages.Message(441), e);
            }
            finally
            {
                ReleaseLock_wbv();
            }
        }

        private void SetHyperLinkToCell_Sub(XSheet From_ws, int From_nRow, int From_nColumn, XSheet To_ws, int To_nRow, int To_nColumn)
        {
            SheetLinks.LinkBoth(From_ws, From_nRow, From_nColumn, To_ws, To_nRow, To_nColumn);
        }

        #endregion

        protected override void ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(TorvoLio_FormBase400_SpreadGear_CommonFunc.ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            // With the user matrix, the full property set is loaded and the matrix column keys are
            // prepared even when the lookup returned null. Otherwise only the cached lookup is
            // used.
            if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
            {
                classThreadDisplayGroupOrUser.torvolio_NTAccountProperty = AccountDirectory.GetPropertyByAccount(
                    AccountPropertyLoad.Group_SID_Description_Member,
                    classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed,
                    m_ThreadParamFAD.strServerName_FileRoot);
                if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
                {
                    // A failed lookup is logged, not thrown, so the account's column is still
                    // written.
                    string s = Messages.Message(442) + classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed;
                    FADLog.Error("",new Exception(s));
                }
                UserMatrix_PrepareColumnKeys(classThreadDisplayGroupOrUser.torvolio_NTAccountProperty);
            }
            else
            {
                classThreadDisplayGroupOrUser.torvolio_NTAccountProperty = AccountDirectory.GetPropertyByAccountCached(
                    classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed,
                    m_ThreadParamFAD.strServerName_FileRoot);
                if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
                {
                    string s = Messages.Message(443) + classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed;
                    FADLog.Error("",new Exception(s));
                }
            }
        }

        protected override void CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(TorvoLio_FormBase400_SpreadGear_CommonFunc.ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
        {
            // The account column of the list sheet is written in both branches, with the CLRRMV
            // setting from the configuration.
            SetUserColumn_OF_FADSheet_OR_UserMatrixSheet(
                m_ThreadParamFAD.xsInfo,
                classThreadDisplayGroupOrUser,
                param_ex,
                FADConfig.fadConval.CLRRMV);

            if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
            {
                // The shared matrix parameter receives this account's name, properties and server
                // just before UserMatrix_AddRow, which itself gets only the column index.
                m_ThreadParamFAD.m_ThreadParamUserMatrix.strNTAccount_LongName_Fixed = classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed;
                m_ThreadParamFAD.m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty;
                m_ThreadParamFAD.m_ThreadParamUserMatrix.strServerName_Fixed = m_ThreadParamFAD.strServerName_Fixed;

                // Converts the sheet column to the account's position: column 60 minus 57 gives 3.
                int nColumn_Auhtolity = classThreadDisplayGroupOrUser.nColumn_Auhtolity - CONST_OUTPUT_EXCEL_COLUMN_Autholity;
                UserMatrix_AddRow(
                    nColumn_Auhtolity);
                // The matrix row counter advances after each added row; the row offset used by the
                // hyperlinks depends on this order.
                m_ThreadParamFAD.m_ThreadParamUserMatrix.xsInfo.IDX_RowCount++;
            }
        }

        protected override OutputThreadParam GetThreadParm()
        {
            // The base class reads the current run's settings through these two overrides.
            return m_ThreadParamFAD;
        }
        protected override XSheetInfo GetSheetInfo()
        {
            return m_ThreadParamFAD.xsInfo;
        }

        #region 起動時のコマンド操作
        /// <summary>
        /// コマンドオブジェクトを受け取って、出力処理を実行する
        /// </summary>
        public bool ExecuteCommand(object obj)
        {
            // Returns true only for an output command. A GUI-settings command is applied to the
            // form but still returns false.
            FileAuthorityDesigner.StartCommand.OutputAuthorityCommand command = obj as FileAuthorityDesigner.StartCommand.OutputAuthorityCommand;
            if (command != null)
            {
                ExecuteOutputAuthorityCommand(command);
                return true;
            }

            FileAuthorityDesigner.StartCommand.GuiSettingCommand guiCommand = obj as FileAuthorityDesigner.StartCommand.GuiSettingCommand;
            if (guiCommand != null)
            {
                ExecuteGuiSettingCommand(guiCommand);
            }

            return false;
        }

        /// <summary>
        /// コマンド起動で取得した情報を Gui Form に設定して、出力処理を実施する
        /// </summary>
        private void ExecuteOutputAuthorityCommand(FileAuthorityDesigner.StartCommand.OutputAuthorityCommand command)
        {
            // The settings are applied before OutputList reads the controls.
            ExecuteGuiSettingCommand(command.Gui);

            OutputList();

            using (ManualResetEvent waitLoop = new ManualResetEvent(false))
            {
                // Only DisplayComplete_FInaly enables the save button again, so the loop waits in
                // 100 ms steps until the run has ended, whether it completed or was cancelled. The
                // event is never set, so WaitOne serves only as a timed pause.
                while (m_buttonOutputSave.Enabled == false)
                {
                    waitLoop.WaitOne(100);
                }
            }

            // The command's path is replaced by the path actually written, which differs when the
            // over-limit branch changed the extension.
            command.OutputFilePath = SaveSpreadSheet(command.OutputFilePath, command.OutputFileFormat);

            string msg = Messages.Message(1203) + Path.GetDirectoryName(command.OutputFilePath);
            msg = msg + "\r\n" + Messages.Message(1204) + Path.GetFileName(command.OutputFilePath);
            FADEventLog.WriteEventLog(710, msg, "");
        }

        /// <summary>
        /// スプレッドシートを保存する
        /// </summary>
        private string SaveSpreadSheet(string path, FileFormat fileFormat)
        {
            // Saving holds the workbook lock, and the time taken is logged after the lock has been
            // released.
            long nPhase = OutputTiming.Start();
            GetLock_wbv();
            try
            {
                // Creates the target folder first, including any missing parent folders.
                Directory.CreateDirectory(Path.GetDirectoryName(path));

                // Text formats are written as text, and the user's extension is left unchanged.
                if (fileFormat == FileFormat.UnicodeText || fileFormat == FileFormat.TabSeparated)
                {
                    // テキストは書き出し専用。拡張子はユーザが付けたものを付け替えない
                    FileAuthorityDesigner.Xlsx.XTextWriter.Write(
                        m_xWorkbook, path, fileFormat == FileFormat.UnicodeText);
                }
                else if (m_xWorkbook.IsOverExcelLimit)
                {
                    // Excel xlsx の上限を超えたので、テキストへ切り替え、拡張子も合わせる
                    path = Path.ChangeExtension(path, FileFormatExtension.Of(FileFormat.TabSeparated));
                    // Over the Excel limit, the output is written as tab-separated text, with the
                    // extension and the recorded format changed to match.
                    FileAuthorityDesigner.Xlsx.XTextWriter.Write(m_xWorkbook, path, false);
                    fileFormat = FileFormat.TabSeparated;
                    Console.WriteLine(Messages.Message(10363) + path);
                    FADLog.Summary(Messages.Message(10363) + path);
                }
                else
                {
                    FileAuthorityDesigner.Xlsx.XlsxWriter.Write(m_xWorkbook, path);
                }
            }
            finally
            {
                ReleaseLock_wbv();
            }

            // Converts ticks to milliseconds, as in (ticks * 1000 / Frequency), and bytes to
            // megabytes with 1048576; for example, 524,288,000 bytes are logged as 500 MB.
            FADLog.Summary("OutputTiming: save=" + ((Stopwatch.GetTimestamp() - nPhase) * 1000 / Stopwatch.Frequency).ToString() + "ms  " + fileFormat.ToString() +
                "  managed=" + (System.GC.GetTotalMemory(false) / 1048576).ToString() + "MB  " + (m_xWorkbook == null ? "" : m_xWorkbook.Stats()));
            return path;
        }

        /// <summary>
        /// コマンドラインから起動時の指示があった場合の処理。
        /// 出力オプションをこのフォームの入力欄へ取り込む。
        /// </summary>
        private void ExecuteGuiSettingCommand(FileAuthorityDesigner.StartCommand.GuiSettingCommand command)
        {
            // Sets the target folder and lists its permissions before the options are applied.
            m_textBoxOutputFolderPath.Text = command.TargetDirectoryPath;
            dgv_ListDGVAuthority(command.TargetDirectoryPath);

            // File output is set before size, so a command asking for both keeps size checked. In
            // the other order, the size handler would find file output off, show its message and
            // clear size.
            m_checkBoxOutputFile.Checked = command.CheckBoxOutputFile;
            m_checkBoxOutputTree.Checked = command.CheckBoxOutputTree;
            m_checkBoxOutputTimeStamp.Checked = command.CheckBoxOutputTimeStamp;
            m_checkBoxOutputSize.Checked = command.CheckBoxOutputSize;
            // Authority is set before its dependent options; changing it runs the handler that
            // updates their enabled states.
            m_checkBoxOutputAutholity.Checked = command.CheckBoxOutputAutholity;
            m_checkBoxOutputShareFolder.Checked = command.CheckBoxOutputShareFolder;
            m_checkBoxOutputAutholitySort.Checked = command.CheckBoxOutputAutholitySort;
            m_checkBoxOutputUserMatrix.Checked = command.CheckBoxOutputUserMatrix;
            m_checkBoxOutputReverseLookup.Checked = command.CheckBoxOutputReverseLookup;
            m_checkBoxOutputReverseLookupInherited.Checked = command.CheckBoxOutputReverseLookupInherited;
            m_numericUpDownOutputTreeLevel.Value = command.NumericUpDownOutputTreeLevel;
            // 継承権限のみ出力（探索打ち切りオプション）
            m_checkBoxOutputInheritedOnly.Checked = !command.CheckBoxOutputOmitInherited;
            // The keep level is clamped to 1..41 before being assigned, because NumericUpDown
            // rejects values outside its range. The inherited-only checkbox set just above inverts
            // the command's omit flag, as the saved setting does.
            m_numericUpDownOutputKeepLevel.Value = Math.Max(decimal.One,
                Math.Min(41m, command.NumericUpDownOutputKeepLevel));
            // サーバパスワード付き判定オプション
            m_checkBoxOutputPassword.Checked = command.CheckBoxOutputPassword;
        }
        #endregion

        /// <summary>
        /// Gate and timestamp used by PostOutputDisplay to throttle the updates posted to the UI
        /// thread.
        /// </summary>
        private class PostingFlag
        {
            /// <summary>
            /// 1 while a posted update is waiting or running, 0 otherwise; it changes only through
            /// Interlocked.
            /// </summary>
            public int nPosting;
            /// <summary>
            /// Stopwatch timestamp of the last accepted post; 0 means nothing has been posted in
            /// this run.
            /// </summary>
            public long lLastTimestamp;

            public void Reset()
            {
                // Called before each run, so a gate left closed or a recent timestamp from the
                // previous run cannot hold back the first update.
                Interlocked.Exchange(ref nPosting, 0);
                lLastTimestamp = 0;
            }
        }
    }
}
