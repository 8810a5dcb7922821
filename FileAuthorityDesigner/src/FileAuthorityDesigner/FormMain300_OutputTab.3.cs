/*
 * Lists a folder tree into a worksheet, one row per folder or file, with path, level, attributes,
 * times, sizes and a permission text in one column per account, and drives the output tab's option
 * controls. OutputList on the UI thread copies the options into m_ThreadParamFAD.
 * StartOutputThread_Sub then writes the header, the share rows and the root, and
 * ListOutput_Sub_File recurses, passing each listed item to ListOutputSub_SetCellValue. Rows are
 * placed by the shared counter wsInfo.IDX_RowCount under the workbook lock, and accounts get
 * columns in first-seen order through htUserSids. Afterwards the DisplayComplete overrides build
 * the reverse-lookup sheet and optionally sort and link; ExecuteCommand runs the same path
 * unattended and saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Threading;
using System.Windows.Forms;

using Weldaria.Common.Object;
using Weldaria.Win.Class;
using Weldaria.Common.SpreadGear;
using FileAuthorityDesigner.StartCommand;
using PID.PIDCore;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Adds the output tab on top of FormMain200_AuthorityTab and fills the base runner's hooks:
    /// StartOutputThread_Sub does the scan, CompleteOutputThread_Sub and the DisplayComplete
    /// overrides finish it, and GetThreadParm hands out the current run's m_ThreadParamFAD.
    /// Worker-thread code writes cells between GetLock_wbv and ReleaseLock_wbv and reaches controls
    /// through TorvoLio_Dispatcher.Invoke, while the status timer runs on the UI thread.
    /// </summary>
    public class FormMain300_OutputTab : FormMain200_AuthorityTab
    {
        #region メンバ変数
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
        protected CheckBox m_checkBoxOutputInheritedOnly;
        protected Label m_labelOutputKeepLevel;
        protected NumericUpDown m_numericUpDownOutputKeepLevel;
        /// <summary>
        /// Created in CreateOmitInheritedControls rather than by the designer; Init_Output attaches
        /// the same tip text to both the inherited-only checkbox and the keep-level box.
        /// </summary>
        private ToolTip m_toolTipOutputOmitInherited;
        protected Button m_buttonOutputShowWorkbook;
        protected Label m_labelMaxTreeLevel;
        protected GroupBox m_groupBoxOption1;
        protected GroupBox m_groupBoxOption2;
        /// <summary>
        /// Built at runtime by InitOptionLayout, which also moves the reverse-lookup, share and
        /// user-matrix checkboxes into it; OutputList and DisplayComplete_FInaly disable and enable
        /// it together with the other two groups.
        /// </summary>
        private GroupBox m_groupBoxOption3;
        /// <summary>
        /// Row metrics measured once from the designer positions in InitOptionLayout;
        /// ApplyStyle_Output reads the first-row top and the row height to place all three rows.
        /// </summary>
        private int m_nOptionRow1Top;
        private int m_nOptionRowHeight;
        private int m_nOptionLabelOffset;
        private int m_nOptionNumericOffset;
        /// <summary>
        /// When true, checkBoxOutputAutholity_CheckedChanged_Sub returns at once, so the enabled
        /// states of the dependent permission options are left as they are.
        /// </summary>
        protected bool m_IsIgnorecheckBoxOutputAutholity_CheckedChanged = false;
        protected TextBox m_textBoxFullPah_Current;
        /// <summary>
        /// Fixed path of the folder that ListOutput_Sub_File is listing; it is set at each call and
        /// read for both the file and the folder listing before any recursive call replaces it.
        /// </summary>
        private string m_strFullPah_Current = "";
        /// <summary>
        /// Last path shown in the status box. The worker writes it in DisaplyOutputFullPaht_Current
        /// and the status timer reads it every second, so the timer can redraw the status text
        /// without any call from the worker.
        /// </summary>
        private string m_strOutputCurrentPath = "";
        /// <summary>
        /// Inheritance markers for the InfelitanceFlg column: Diff for an inheriting item that also
        /// has explicit rules, NInf for an item whose inheritance is switched off.
        /// </summary>
        private const string OUTPUT_SYMBOL_INFELLITANCEFLG_Diff = "Diff";
        private const string OUTPUT_SYMBOL_INFELLITANCEFLG_NInf = "NInf";
        private const int DISPLAY_OUTPUT_COUNTER_MOD = 10;
        /// <summary>
        /// Progress state of one run, created by StartOutputStatus and torn down by
        /// EndOutputStatus; in command mode the stopwatch, counter and timer stay null.
        /// </summary>
        private Stopwatch m_outputStopwatch = null;
        private ItemCounter m_outputCounter = null;
        private System.Windows.Forms.Timer m_outputStatusTimer = null;
        /// <summary>
        /// Items visited, raised by ListOutputSub_SetCellValue through Interlocked.Increment on the
        /// worker and read with Interlocked.Read by the UI-thread status text. It also counts rows
        /// later blanked as inherited-only, while share and error rows are not visits, so it can
        /// differ from the row count.
        /// </summary>
        private long m_nOutputVisited = 0;
        /// <summary>
        /// Running totals of one folder's subtree. The scan makes one per folder, passes it as the
        /// accumulator for that folder's own row and for its children, and afterwards adds it into
        /// the parent's, so sizes and counts climb level by level up to the root.
        /// </summary>
        private class FolderFileSize
        {
            #region メンバ変数
            /// <summary>
            /// Data row index of the folder's own row, without the template header rows;
            /// ListOutputSub_SetCellValueFoderFileSize_FoderFileCount adds the header rows, and -1
            /// marks a row that was blanked.
            /// </summary>
            public int m_nRowCount;
            /// <summary>
            /// Byte total and folder and file counts of the subtree; they grow only while size
            /// output is on, because ListOutputSub_SetCellValue and the rollup touch them only in
            /// that case.
            /// </summary>
            public long m_lFolderSize;
            public long m_lFolderCount;
            public long m_lFileCount;
            #endregion
            #region コンストラクター
            public FolderFileSize(int nParentFolder_RowCount)
            {
                m_nRowCount = nParentFolder_RowCount;
            }
            #endregion
            #region メソッド
            /// <summary>
            /// Sums a finished child subtree into this one; m_nRowCount is left alone, so each
            /// accumulator keeps pointing at its own row.
            /// </summary>
            public void Add(FolderFileSize folderFileSize)
            {
                m_lFolderSize += folderFileSize.m_lFolderSize;
                m_lFolderCount += folderFileSize.m_lFolderCount;
                m_lFileCount += folderFileSize.m_lFileCount;
            }
            #endregion
        }
        /// <summary>
        /// スレッド処理のパラメータ
        /// </summary>
        protected class ThreadParam : TorvoLio_SpreadGearThreadParam
        {
            /// <summary>
            /// Deepest tree level to list, with the root at level 1; OutputList copies it from the
            /// tree-level box.
            /// </summary>
            public int nTreeLevel = 0;
            public string strFullPath;
            // ファイルを取得する
            public bool IscheckBoxOutputFile;
            public bool IscheckBoxOutputAutholity;
            public bool IscheckBoxOutputAutholitySort;
            public bool IscheckBoxOutputUserMatrix;
            public bool IscheckBoxOutputShareFolder;
            public bool IscheckBoxOutputReverseLookup;//権限の逆引き（ユーザー／グループ視点）
            public bool IscheckBoxOutputReverseLookupInherited;//逆引きに継承された権限も含む
            // 継承された権限を出力しない
            public bool IsOmitInherited;
            // 逆引き: AuthCol(SID列) -> 行
            public Dictionary<int, SortedSet<int>> dicReverseLookup;
            public bool IscheckBoxOutputSize;
            public bool IscheckBoxOutputTimeStamp;
            public bool IscheckBoxOutputTree;
            public STRUCT_strServerName_FileRoot strServerName_FileRoot;
            /// <summary>
            /// Account registry of the run, keyed by the account text as read from the rule, with a
            /// UserSid value holding the account's index among the permission columns; OutputList
            /// gives each run a new table, so indexes restart at zero.
            /// </summary>
            public Hashtable htUserSids;
            /// <summary>
            /// Set from the licence status in OutputList and read by LicenceChecked for every
            /// permission row.
            /// </summary>
            public bool LicencePassed;
            public STRUCT_strServerName_Fixed strServerName_Fixed;
            /// <summary>
            /// Created only when the user matrix is chosen; it shares the main run's thread-pool
            /// parameters and carries the per-account inputs for UserMatrix_AddRow.
            /// </summary>
            public ThreadParamUserList m_ThreadParamUserMatrix;

            public bool OwnerSettingDisplay;
            /// <summary>
            /// Levels up to this one keep their inherited-only rows when IsOmitInherited is set;
            /// OutputList overwrites this default with the keep-level box value.
            /// </summary>
            public int nKeepLevel = 2;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Parameters of the current or last run. OutputList replaces the instance before each
        /// start and disables the output button while a run is active, so the worker, the
        /// completion handlers and GetThreadParm all work on one instance throughout a run.
        /// </summary>
        protected ThreadParam m_ThreadParamFAD;
        #endregion

        #region 定数
        //▼Output Condition
        protected const int CONST_OUTPUT_EXCEL_COLUMN_Condition = 54;

        //▼Tree Level count h-------- h: 左端   hの横　[Index0], [Index1], [Index2]--------[Index40]
        protected const int CONST_OUTPUT_EXCEL_COLUMN_TreeLevelFilePath = 0;

        //▼File Information count a----------------------- a: 左端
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
        /// <summary>
        /// この列は、CONST_OUTPUT_EXCEL_COLUMN_Conditionと同じなので、IDX_RowCountで解決が必要。
        /// </summary>
        protected const int CONST_OUTPUT_EXCEL_COLUMN_FileLength = 54;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_Infomation = 55;
        protected const int CONST_OUTPUT_EXCEL_COLUMN_InfelitanceFlg = 56;
        //▼Autholity
        protected const int CONST_OUTPUT_EXCEL_COLUMN_Autholity = 57;

        /// <summary>
        /// Passed to the template copy as the freeze-pane column; StartOutputThread_Sub also writes
        /// the machine and domain names at column 28, this value plus 8.
        /// </summary>
        protected const int CONST_OUTPUT_EXCEL_COLUMN_FreezePane = 20;

        /// <summary>
        /// Number of tree columns (0-40) and also the upper bound of the keep-level box, whose
        /// values are clamped to 1..41.
        /// </summary>
        private const int MAX_COL_TREELEVEL = 41;
        /// <summary>
        /// Maximum number of account columns: the first 10,000 accounts get columns 57-10,056,
        /// every later account shares column 10,057, and that column is also the right end of the
        /// border drawn under the share block.
        /// </summary>
        private const int MAX_COL_AUTHOLITY = 10000;
        /// <summary>
        /// Marks folder rows in the IsDirectory column; OutputReverseLookup reads the same marker
        /// back to label each entry as folder or file.
        /// </summary>
        private const string OUTPUT_SYMBOL_ISFOLDER = "F";

        //▼逆引きシート
        private const int CONST_REVERSE_ROW_Title = 0;
        private const int CONST_REVERSE_ROW_Message = 1;
        private const int CONST_REVERSE_ROW_Note = 2;
        private const int CONST_REVERSE_ROW_Header = 3;
        private const int CONST_REVERSE_COLUMN_No = 0;
        private const int CONST_REVERSE_COLUMN_Account = 1;
        private const int CONST_REVERSE_COLUMN_DisplayName = 2;
        private const int CONST_REVERSE_COLUMN_FullPath = 3;
        private const int CONST_REVERSE_COLUMN_Type = 4;
        private const int CONST_REVERSE_COLUMN_Permission = 5;
        private const int CONST_REVERSE_COLUMN_Grant = 6;
        private const int CONST_REVERSE_COLUMN_Deny = 7;
        private const int CONST_REVERSE_COLUMN_FADRow = 8;
        private const int CONST_REVERSE_COLUMN_Count = 9;

        /// <summary>
        /// Column of the user-matrix sheet that SetHyperLinkToCell links each permission header
        /// with.
        /// </summary>
        private const int CONST_USERLIST_EXCEL_COLUMN_strNTAccount_LongName_Fixed = 2;
        #endregion

        #region メソッド
        /// <summary>
        /// Sets captions and layout of the output tab. CreateOmitInheritedControls runs first
        /// because the lines below set text and tips on the controls it creates, and
        /// ApplyStyle_Output, which builds the third option group, has to run before that group's
        /// caption is set at the end.
        /// </summary>
        protected void Init_Output()
        {
            this.CreateOmitInheritedControls();
            this.m_buttonOutputList.Text = TorvoLio_MessageManager.Message(MDefine.MESSAGE_0000000401_Output);
            this.m_buttonOutputCancel.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000402_CANCEL);
            this.m_buttonOutputSave.Text = TorvoLio_MessageManager.Message(MDefine.MESSAGE_0000000403_Save);
            this.m_buttonOutputShowWorkbook.Text = TorvoLio_MessageManager.Message(MDefine.MESSAGE_0000000404_ShowWorkbook);
            this.m_checkBoxOutputFile.Text = TorvoLio_MessageManager.Message(MDefine.MESSAGE_0000000405_File);

            this.m_checkBoxOutputTree.Text = TorvoLio_MessageManager.Message(MDefine.MESSAGE_0000000406_Tree);

            this.m_checkBoxOutputTimeStamp.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000407_TimeStamp);

            this.m_checkBoxOutputSize.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000408_Size);

            this.m_checkBoxOutputAutholity.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000409_Autholity);
            this.m_checkBoxOutputAutholitySort.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000410_Autholity_Sort);
            this.m_checkBoxOutputUserMatrix.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000411_Autholity_UserMatrix);
            this.m_checkBoxOutputShareFolder.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000412_Autholity_ShareFolder);
            this.m_checkBoxOutputReverseLookup.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010090_ReverseLookup);
            this.m_checkBoxOutputReverseLookupInherited.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010110_ReverseLookupInherited);
            this.m_checkBoxOutputInheritedOnly.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010293_OmitInherited);
            this.m_labelOutputKeepLevel.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010294_KeepLevel);
            this.m_toolTipOutputOmitInherited.SetToolTip(this.m_checkBoxOutputInheritedOnly, TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010297_OmitInherited_Tip));
            this.m_toolTipOutputOmitInherited.SetToolTip(this.m_numericUpDownOutputKeepLevel, TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010297_OmitInherited_Tip));
            // Brings the enabled states of the dependent options in line with the current checkbox
            // values before the tab is used.
            EnabledcheckBoxOutputAutholitySort();

            this.m_labelMaxTreeLevel.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000413_MaxLevel);

            ApplyStyle_Output();
            this.m_groupBoxOption1.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010298_Option1);
            this.m_groupBoxOption2.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010299_Option2);
            this.m_groupBoxOption3.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010300_Option3);
        }
        /// <summary>
        /// Arranges the options into three group boxes of three rows. Group 1 holds tree level,
        /// file and inherited-only with keep level; group 2 holds tree, time stamp and size, with
        /// permission and sort in a second column; group 3 holds reverse lookup and its inherited
        /// option, with share and user matrix beside them. Each control is centred in its row band,
        /// each group is as wide as its rightmost control plus 6 px, and the next group starts 6 px
        /// to its right.
        /// </summary>
        private void ApplyStyle_Output()
        {
            // The page font is replaced by the UI font at the same point size when UIStyle returns
            // one; every later measurement uses preferred sizes, which depend on the font, so this
            // comes first.
            Control pageContainer = m_buttonOutputList.Parent;
            var pageFont = UIStyle.GetUIFont(pageContainer.Font.SizeInPoints);
            if (pageFont != null) pageContainer.Font = pageFont;
            UIStyle.StyleButton(m_buttonOutputList, primary: true);
            UIStyle.StyleButton(m_buttonOutputCancel);
            UIStyle.StyleButton(m_buttonOutputSave);
            UIStyle.StyleButton(m_buttonOutputShowWorkbook);
            // The workbook button grows to fit its caption plus 8 px but never shrinks, then sits
            // 6 px right of the save button.
            m_buttonOutputShowWorkbook.Width = Math.Max(m_buttonOutputShowWorkbook.Width,
                m_buttonOutputShowWorkbook.PreferredSize.Width + 8);
            m_buttonOutputShowWorkbook.Left = m_buttonOutputSave.Right + 6;
            InitOptionLayout();
            // A row is at least the numeric box height plus 2; for example a designer spacing of
            // 20 px and a 23 px box give 25 px rows, keeping the box inside its band.
            int nRowHeight = Math.Max(m_nOptionRowHeight, m_numericUpDownOutputTreeLevel.Height + 2);
            int nRow1 = m_nOptionRow1Top;
            int nRow2 = nRow1 + nRowHeight;
            int nRow3 = nRow2 + nRowHeight;
            // The needed group height is the top of a fourth row plus 6 px, that is three full
            // rows below the first row's top and a bottom margin.
            FitOptionGroupHeight(nRow3 + nRowHeight + 6);
            foreach (Label label in new[] { m_labelMaxTreeLevel, m_labelOutputKeepLevel })
            {
                label.AutoSize = false;
                label.TextAlign = ContentAlignment.MiddleLeft;
                // Labels get the checkbox height, so cy centres them the same way as the
                // checkboxes, while their width follows the text.
                label.Size = new Size(label.PreferredWidth, m_checkBoxOutputFile.Height);
            }
            // Centres a control vertically inside its row band.
            Func<int, Control, int> cy = (int nRow, Control control) => nRow + (nRowHeight - control.Height) / 2;
            // Example of cy: a row at y 20 with 25 px bands and a 17 px label gives 20 + 4 = 24,
            // and the label is then lifted 1 px to 23.
            m_labelMaxTreeLevel.Location = new Point(6, cy(nRow1, m_labelMaxTreeLevel) - 1);
            m_checkBoxOutputFile.Location = new Point(6, cy(nRow2, m_checkBoxOutputFile));
            m_checkBoxOutputInheritedOnly.Location = new Point(6, cy(nRow3, m_checkBoxOutputInheritedOnly));
            // The keep-level label follows the inherited-only checkbox's text width plus 12 px on
            // the third row.
            m_labelOutputKeepLevel.Location = new Point(PreferredRight(m_checkBoxOutputInheritedOnly) + 12,
                cy(nRow3, m_labelOutputKeepLevel) - 1);
            // Both numeric boxes share one x just right of the wider of the two labels, so they
            // line up in a column; the keep-level box also copies the tree-level box's width and
            // text alignment.
            int valueX = Math.Max(m_labelMaxTreeLevel.Right, m_labelOutputKeepLevel.Right) + 2;
            m_numericUpDownOutputTreeLevel.Location = new Point(valueX, cy(nRow1, m_numericUpDownOutputTreeLevel));
            m_numericUpDownOutputKeepLevel.Width = m_numericUpDownOutputTreeLevel.Width;
            m_numericUpDownOutputKeepLevel.TextAlign = m_numericUpDownOutputTreeLevel.TextAlign;
            m_numericUpDownOutputKeepLevel.Location = new Point(valueX, cy(nRow3, m_numericUpDownOutputKeepLevel));
            // Group 1 ends 6 px past the farther numeric box, and group 2 starts 6 px after it.
            m_groupBoxOption1.Width = Math.Max(m_numericUpDownOutputTreeLevel.Right,
                m_numericUpDownOutputKeepLevel.Right) + 6;
            m_groupBoxOption2.Left = m_groupBoxOption1.Right + 6;
            m_checkBoxOutputTree.Location = new Point(6, cy(nRow1, m_checkBoxOutputTree));
            m_checkBoxOutputTimeStamp.Location = new Point(6, cy(nRow2, m_checkBoxOutputTimeStamp));
            m_checkBoxOutputSize.Location = new Point(6, cy(nRow3, m_checkBoxOutputSize));
            // The second column of group 2 starts 6 px past the widest of the tree, time-stamp and
            // size checkboxes; sort is indented 14 px under the permission checkbox it depends on.
            int col3X = Math.Max(PreferredRight(m_checkBoxOutputTree), Math.Max(PreferredRight(m_checkBoxOutputTimeStamp),
                PreferredRight(m_checkBoxOutputSize))) + 6;
            m_checkBoxOutputAutholity.Location = new Point(col3X, cy(nRow1, m_checkBoxOutputAutholity));
            m_checkBoxOutputAutholitySort.Location = new Point(col3X + 14, cy(nRow2, m_checkBoxOutputAutholitySort));
            m_groupBoxOption2.Width = Math.Max(PreferredRight(m_checkBoxOutputAutholity),
                PreferredRight(m_checkBoxOutputAutholitySort)) + 6;
            m_groupBoxOption3.Left = m_groupBoxOption2.Right + 6;
            m_checkBoxOutputReverseLookup.Location = new Point(6, cy(nRow1, m_checkBoxOutputReverseLookup));
            m_checkBoxOutputReverseLookupInherited.Location = new Point(20, cy(nRow2, m_checkBoxOutputReverseLookupInherited));
            // Group 3 repeats the pattern: reverse lookup with its inherited option indented at x
            // 20, then share and user matrix in a second column past the wider of those two.
            int col5X = Math.Max(PreferredRight(m_checkBoxOutputReverseLookup),
                PreferredRight(m_checkBoxOutputReverseLookupInherited)) + 6;
            m_checkBoxOutputShareFolder.Location = new Point(col5X, cy(nRow1, m_checkBoxOutputShareFolder));
            m_checkBoxOutputUserMatrix.Location = new Point(col5X, cy(nRow2, m_checkBoxOutputUserMatrix));
            m_groupBoxOption3.Width = Math.Max(PreferredRight(m_checkBoxOutputShareFolder),
                PreferredRight(m_checkBoxOutputUserMatrix)) + 6;
        }
        private void FitOptionGroupHeight(int nHeight)
        {
            // Grows only; a group already tall enough is left as it is.
            int nGrow = nHeight - m_groupBoxOption2.Height;
            if (nGrow <= 0)
            {
                return;
            }
            int nBottom = m_groupBoxOption2.Bottom;
            Control parent = m_groupBoxOption2.Parent;
            foreach (Control control in parent.Controls)
            {
                // Every control at or below the groups' old bottom, with a 2 px tolerance, moves
                // down by the growth; the three group boxes are excluded because they grow in
                // place instead.
                if (control != m_groupBoxOption1 && control != m_groupBoxOption2
                    && control != m_groupBoxOption3 && control.Top >= nBottom - 2)
                {
                    control.Top += nGrow;
                }
            }
            m_groupBoxOption1.Height += nGrow;
            m_groupBoxOption2.Height += nGrow;
            m_groupBoxOption3.Height += nGrow;
            // The splitter moves by the same amount so the sheet pane below does not cover the
            // taller option groups.
            if (parent.Parent is SplitContainer container)
            {
                container.SplitterDistance += nGrow;
            }
        }
        private void InitOptionLayout()
        {
            // Runs once: the third group box is created here, so its existence marks the layout as
            // done.
            if (m_groupBoxOption3 != null)
            {
                return;
            }
            // The designer's first option row becomes row 1 of the layout that ApplyStyle_Output
            // places right after this call.
            m_nOptionRow1Top = m_checkBoxOutputFile.Top;
            // One row height is taken from the designer spacing between the first and third option
            // rows; all groups grow by that amount and controls below them move down.
            m_nOptionRowHeight = m_checkBoxOutputSize.Top - m_checkBoxOutputFile.Top;
            // Vertical offsets of the tree-level label and box from the third row are kept
            // alongside the row metrics.
            m_nOptionLabelOffset = m_labelMaxTreeLevel.Top - m_checkBoxOutputSize.Top;
            m_nOptionNumericOffset = m_numericUpDownOutputTreeLevel.Top - m_checkBoxOutputSize.Top;
            int nBottom = m_groupBoxOption2.Bottom;
            Control parent = m_groupBoxOption2.Parent;
            foreach (Control control in parent.Controls)
            {
                // Only the two designer groups are excluded here, because the third one does not
                // exist yet.
                if (control != m_groupBoxOption1 && control != m_groupBoxOption2 && control.Top >= nBottom - 2)
                {
                    control.Top += m_nOptionRowHeight;
                }
            }
            m_groupBoxOption1.Height += m_nOptionRowHeight;
            m_groupBoxOption2.Height += m_nOptionRowHeight;
            if (parent.Parent is SplitContainer container)
            {
                container.SplitterDistance += m_nOptionRowHeight;
            }
            // The new group copies group 2's top and its already grown height; its left edge is
            // set later by ApplyStyle_Output, once group 2's width is known.
            m_groupBoxOption3 = new GroupBox();
            m_groupBoxOption3.Top = m_groupBoxOption2.Top;
            m_groupBoxOption3.Height = m_groupBoxOption2.Height;
            parent.Controls.Add(m_groupBoxOption3);
            // Adding a control to another collection takes it out of its previous parent, so the
            // inherited-only controls move from group 2, where CreateOmitInheritedControls put
            // them, into group 1, and the tree, time-stamp and size checkboxes are placed in group
            // 2.
            m_groupBoxOption1.Controls.AddRange(
                new Control[] { m_checkBoxOutputInheritedOnly, m_labelOutputKeepLevel, m_numericUpDownOutputKeepLevel });
            m_groupBoxOption2.Controls.AddRange(
                new Control[] { m_checkBoxOutputTree, m_checkBoxOutputTimeStamp, m_checkBoxOutputSize });
            m_groupBoxOption3.Controls.AddRange(
                new Control[]
                {
                    m_checkBoxOutputReverseLookup, m_checkBoxOutputReverseLookupInherited,
                    m_checkBoxOutputShareFolder, m_checkBoxOutputUserMatrix
                });
        }
        /// <summary>
        /// Creates the inherited-only checkbox, the keep-level label and box and the shared tooltip
        /// once, seeding them from the saved configuration; a second call returns at once. The
        /// controls start in group 2 at positions derived from the designer's row offsets, and
        /// InitOptionLayout and ApplyStyle_Output later move and place them.
        /// </summary>
        private void CreateOmitInheritedControls()
        {
            if (m_checkBoxOutputInheritedOnly != null)
            {
                return;
            }
            this.m_checkBoxOutputInheritedOnly = new CheckBox();
            this.m_checkBoxOutputInheritedOnly.AutoSize = true;
            this.m_checkBoxOutputInheritedOnly.Top = m_checkBoxOutputReverseLookup.Top;
            // The saved flag means "omit inherited"; the checkbox shows the opposite.
            this.m_checkBoxOutputInheritedOnly.Checked = !FADConfig.fadConval.CheckBoxOutputOmitInherited;
            // Toggling the checkbox re-runs the enable logic, so the keep-level box follows the
            // checkbox at once.
            this.m_checkBoxOutputInheritedOnly.CheckedChanged += (sender, e) => EnabledcheckBoxOutputAutholitySort();
            this.m_labelOutputKeepLevel = new Label();
            this.m_labelOutputKeepLevel.AutoSize = true;
            // The label keeps the designer's label-to-checkbox offset, measured from the
            // tree-level label against the size checkbox, applied to the reverse-inherited row.
            this.m_labelOutputKeepLevel.Top = m_checkBoxOutputReverseLookupInherited.Top + (m_labelMaxTreeLevel.Top - m_checkBoxOutputSize.Top);
            this.m_numericUpDownOutputKeepLevel = new NumericUpDown();
            this.m_numericUpDownOutputKeepLevel.Minimum = 1M;
            this.m_numericUpDownOutputKeepLevel.Maximum = MAX_COL_TREELEVEL;
            this.m_numericUpDownOutputKeepLevel.Width = 48;
            this.m_numericUpDownOutputKeepLevel.Top = m_checkBoxOutputReverseLookupInherited.Top + (m_numericUpDownOutputTreeLevel.Top - m_checkBoxOutputSize.Top);
            // Clamped to 1..MAX_COL_TREELEVEL, the control's range, so a bad saved value cannot
            // throw when it is assigned.
            this.m_numericUpDownOutputKeepLevel.Value = Math.Max(1, Math.Min(MAX_COL_TREELEVEL, FADConfig.fadConval.NumericUpDownOutputKeepLevel));
            this.m_groupBoxOption2.Controls.Add(this.m_checkBoxOutputInheritedOnly);
            this.m_groupBoxOption2.Controls.Add(this.m_labelOutputKeepLevel);
            this.m_groupBoxOption2.Controls.Add(this.m_numericUpDownOutputKeepLevel);
            this.m_toolTipOutputOmitInherited = new ToolTip();
            EnabledcheckBoxOutputAutholitySort();
        }
        /// <summary>
        /// Right edge from the preferred width rather than Width, so the layout follows the caption
        /// text in the current font.
        /// </summary>
        private static int PreferredRight(CheckBox checkBox)
        {
            return checkBox.Left + checkBox.PreferredSize.Width;
        }

        /// <summary>
        /// Shows the workbook and records the click in the event log together with the authority
        /// folder path text.
        /// </summary>
        protected void buttonOutputShowWorkbook_Click_Sub(object sender, EventArgs e)
        {
            TorvoLio_SpreadGearFuncWin.ShowWorkboook(this, m_wbv);
            FADEventLog.WriteEventLog(FADDefine.EVENT_0000000730_Click_Output_ShowWorkbook, m_textBoxAutholityFolderPath.Text);
        }

        /// <summary>
        ///  　権限出力を有効にしたときだけsortを有効にする
        /// </summary>
        private void EnabledcheckBoxOutputAutholitySort()
        {
            // Every permission sub-option is enabled only while permission output is checked;
            // clearing permission output disables sort, matrix, share, reverse lookup and its
            // inherited option together.
            this.m_checkBoxOutputAutholitySort.Enabled = this.m_checkBoxOutputAutholity.Checked;
            this.m_checkBoxOutputUserMatrix.Enabled = this.m_checkBoxOutputAutholity.Checked;
            this.m_checkBoxOutputShareFolder.Enabled = this.m_checkBoxOutputAutholity.Checked;
            this.m_checkBoxOutputReverseLookup.Enabled = this.m_checkBoxOutputAutholity.Checked;
            this.m_checkBoxOutputReverseLookupInherited.Enabled = this.m_checkBoxOutputAutholity.Checked && this.m_checkBoxOutputReverseLookup.Checked;
            // The omit-inherited controls are created at runtime, so they are touched only once
            // they exist; the keep-level box and label are enabled only while omission would be
            // active, that is permission output on and the inherited-only box cleared.
            if (m_checkBoxOutputInheritedOnly != null)
            {
                m_checkBoxOutputInheritedOnly.Enabled = this.m_checkBoxOutputAutholity.Checked;
                m_labelOutputKeepLevel.Enabled = m_numericUpDownOutputKeepLevel.Enabled = (this.m_checkBoxOutputAutholity.Checked && !m_checkBoxOutputInheritedOnly.Checked);
            }
        }

        protected void checkBoxOutputReverseLookup_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the reverse-inherited option enabled only while reverse lookup itself is
            // checked.
            EnabledcheckBoxOutputAutholitySort();
        }

        protected void checkBoxOutputAutholity_CheckedChanged_Sub(object sender, EventArgs e)
        {
            //コードで代入するときは、変化の通知をしない。
            if (m_IsIgnorecheckBoxOutputAutholity_CheckedChanged)
            {
                return;
            }
            EnabledcheckBoxOutputAutholitySort();
        }

        /// <summary>
        /// Clearing file output also clears size output, because sizes are summed from file rows
        /// and no file rows are listed without file output.
        /// </summary>
        protected void checkBoxOutputFile_CheckedChanged_Sub(object sender, EventArgs e)
        {
            if (!this.m_checkBoxOutputFile.Checked)
            {
                this.m_checkBoxOutputSize.Checked = false;
            }
        }

        /// <summary>
        /// Checking size without file output shows a dependency message and unchecks size again;
        /// with Checked false this handler does nothing, so the reset needs no further work.
        /// </summary>
        protected void checkBoxOutputSize_CheckedChanged_Sub(object sender, EventArgs e)
        {
            if (this.m_checkBoxOutputSize.Checked)
            {
                if (!m_checkBoxOutputFile.Checked)
                {
                    TorvoLio_Message.Show(this, m_checkBoxOutputFile.Text + TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000417_Depending), Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.m_checkBoxOutputSize.Checked = false;
                }
            }
        }

        /// <summary>
        /// Starts one output run from the UI thread: checks the selection, locks the option
        /// controls, copies every option into a new ThreadParam, clears the lookup caches, hides
        /// the workbook view and hands off to StartOutputThread. In command mode the tree-node
        /// check is skipped.
        /// </summary>
        protected void OutputList()
        {
            // The whole start runs only when IfShowWorkboookThenErrorMessage returns false.
            if (!TorvoLio_SpreadGearFuncWin.IfShowWorkboookThenErrorMessage(this))
            {
                if (!TorvoLio_UIMode.IsCUI)
                {
                    // Tree image indexes 0, 6 and 7 are treated as nodes that cannot be output, so
                    // the user is asked to select another one.
                    if (m_tvFolders.SelectedNode == null || m_tvFolders.SelectedNode.ImageIndex == 0 || m_tvFolders.SelectedNode.ImageIndex == 6 || m_tvFolders.SelectedNode.ImageIndex == 7)
                    {
                        TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000418_Select), Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                }
                m_textBoxFullPah_Current.Focus();

                // The save button stays disabled until DisplayComplete_FInaly;
                // ExecuteOutputAuthorityCommand polls it to learn when the run has ended.
                this.m_buttonOutputList.Enabled = false;
                this.m_buttonOutputCancel.Enabled = true;

                this.m_buttonOutputSave.Enabled = false;
                this.m_buttonOutputShowWorkbook.Enabled = false;
                m_groupBoxOption1.Enabled = false;
                m_groupBoxOption2.Enabled = false;
                m_groupBoxOption3.Enabled = false;

                // A new parameter object per run, so no account table, reverse map or row counter
                // carries over from the previous run.
                m_ThreadParamFAD = new ThreadParam();
                m_ThreadParamFAD.wsInfo = new TorvoLio_SpreadGearWorkSheetInfo();
                m_ThreadParamFAD.m_ThreadPoolParam = new ThreadPoolParam();

                m_ThreadParamFAD.strFullPath = m_textBoxOutputFolderPath.Text;
                m_ThreadParamFAD.nTreeLevel = int.Parse(m_numericUpDownOutputTreeLevel.Value.ToString());
                m_ThreadParamFAD.IscheckBoxOutputFile = m_checkBoxOutputFile.Checked;
                m_ThreadParamFAD.IscheckBoxOutputAutholity = m_checkBoxOutputAutholity.Checked;
                // Every permission sub-option starts off and is switched on below only when
                // permission output is checked, so values from a hidden, disabled option are never
                // used.
                m_ThreadParamFAD.IscheckBoxOutputAutholitySort = false;
                m_ThreadParamFAD.IscheckBoxOutputUserMatrix = false;
                m_ThreadParamFAD.IscheckBoxOutputShareFolder = false;
                m_ThreadParamFAD.IscheckBoxOutputReverseLookup = false;
                m_ThreadParamFAD.IscheckBoxOutputReverseLookupInherited = false;
                m_ThreadParamFAD.dicReverseLookup = null;
                // The checkbox stores the opposite of "omit inherited", so omission is on when
                // permissions are output and the box is cleared.
                m_ThreadParamFAD.IsOmitInherited = m_checkBoxOutputAutholity.Checked && !m_checkBoxOutputInheritedOnly.Checked;
                m_ThreadParamFAD.nKeepLevel = (int)m_numericUpDownOutputKeepLevel.Value;
                // StartOutputStatus reads strFullPath, IscheckBoxOutputFile and nTreeLevel for its
                // background counter, so it runs only after those are set.
                StartOutputStatus();
                // Cleared for the new run; the row limit in ListOutputSub_SetCellValue or the row
                // limit of the reverse-lookup sheet sets it again.
                IsOutputTruncated = false;

                // Server names are derived from the start path for the run and later used to turn
                // account names into their fixed form and to look up account properties.
                m_ThreadParamFAD.strServerName_FileRoot.value = TorvoLio_API_NetApi32.GetServerNameFromFullPah(m_ThreadParamFAD.strFullPath).value;
                m_ThreadParamFAD.LicencePassed = false;
                if (GlobalPIDValues.pidValues.LicenceStatus == LIC_STATUS.VALID)
                {
                    m_ThreadParamFAD.LicencePassed = true;
                }

                if (m_checkBoxOutputAutholity.Checked)
                {
                    m_ThreadParamFAD.IscheckBoxOutputAutholitySort = m_checkBoxOutputAutholitySort.Checked;
                    m_ThreadParamFAD.IscheckBoxOutputShareFolder = m_checkBoxOutputShareFolder.Checked;
                    if (m_checkBoxOutputReverseLookup.Checked)
                    {
                        m_ThreadParamFAD.IscheckBoxOutputReverseLookup = true;
                        m_ThreadParamFAD.IscheckBoxOutputReverseLookupInherited = m_checkBoxOutputReverseLookupInherited.Checked;
                        // A new map per run; a null map tells OutputReverseLookup to produce no
                        // sheet.
                        m_ThreadParamFAD.dicReverseLookup = new Dictionary<int, SortedSet<int>>();
                    }
                    if (m_checkBoxOutputUserMatrix.Checked)
                    {
                        m_ThreadParamFAD.IscheckBoxOutputUserMatrix = true;

                        // The matrix parameters describe a user list that shows paths and details,
                        // includes computer accounts and is flagged as a matrix; its licence flag
                        // follows the main run's.
                        m_ThreadParamFAD.m_ThreadParamUserMatrix = new ThreadParamUserList();
                        m_ThreadParamFAD.m_ThreadParamUserMatrix.htUserSids = new Hashtable();
                        m_ThreadParamFAD.m_ThreadParamUserMatrix.LicencePassed = m_ThreadParamFAD.LicencePassed;
                        m_ThreadParamFAD.m_ThreadParamUserMatrix.IsDiplayPath = true;
                        m_ThreadParamFAD.m_ThreadParamUserMatrix.IsDiplayDetail = true;
                        m_ThreadParamFAD.m_ThreadParamUserMatrix.IsBoxUserMatrix = true;
                        m_ThreadParamFAD.m_ThreadParamUserMatrix.IsContainComputer = true;

                        m_ThreadParamFAD.m_ThreadParamUserMatrix.wsInfo = new TorvoLio_SpreadGearWorkSheetInfo();
                        // The matrix shares the main scan's thread-pool parameters.
                        m_ThreadParamFAD.m_ThreadParamUserMatrix.m_ThreadPoolParam = m_ThreadParamFAD.m_ThreadPoolParam;
                    }
                }

                m_ThreadParamFAD.IscheckBoxOutputSize = m_checkBoxOutputSize.Checked;
                m_ThreadParamFAD.IscheckBoxOutputTimeStamp = m_checkBoxOutputTimeStamp.Checked;
                m_ThreadParamFAD.IscheckBoxOutputTree = m_checkBoxOutputTree.Checked;

                // A new account table per run, so permission columns are handed out from column 57
                // again.
                m_ThreadParamFAD.htUserSids = new Hashtable();
                m_ThreadParamFAD.strServerName_Fixed = TorvoLio_API_NetApi32.GetServerName_Fixed_FromFullPath(m_ThreadParamFAD.strFullPath);
                m_ThreadParamFAD.strServerName_FileRoot.value = TorvoLio_API_NetApi32.GetServerNameFromFullPah(m_ThreadParamFAD.strFullPath).value;

                m_ThreadParamFAD.OwnerSettingDisplay = FADConfig.fadConval.OwnerSettingDisplay;
                // Account, owner and LDAP failure caches are cleared, so a run never reuses
                // lookups from an earlier run.
                SidNameCache.Clear();
                AccessFile.ClearOwnerCache();
                TorvoLio_DirectoryGetNTAccountProperty.ClearFailedLDAP();

                // The workbook view and formula bar stay hidden for the whole run;
                // DisplayComplete_FInaly_Sub shows them again.
                m_wbv.Visible = false;
                m_sgformulaBar.Visible = false;
                StartOutputThread();
            }
        }

        /// <summary>
        /// Disables the cancel button at once so it cannot be pressed twice; the scan loops check
        /// IsCancelOutputThread before each item and return.
        /// </summary>
        protected void OutputList_Cancel()
        {
            this.m_buttonOutputCancel.Enabled = false;
            CancelOutputThread();
        }
        /// <summary>
        /// Runs the scan. The template header is copied into a new workbook, the conditions are
        /// written under the lock, the user-matrix sheet is prepared, and then the share block, the
        /// root row and the recursive listing follow in sheet order. e.Result carries the final
        /// data row count for the completion message; any exception goes to CallBackError on the UI
        /// thread instead of being thrown.
        /// </summary>
        protected override void StartOutputThread_Sub(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            try
            {
                System.GC.Collect();
                TorvoLio_SpreadGearFunc.SpreadGearHeaderCopy(m_wbv, m_ThreadParamFAD.wsInfo,
                        TorvoLio_SpreadGearFuncWin.TemplatePath(TorvoLio_MessageManager.Message(420)),
                        CONST_OUTPUT_EXCEL_COLUMN_FreezePane, ProcType_SpreadGearHeaderCopy.WorkbooksClose_AddNewSheetToAddNewWorkbook, TorvoLio_MessageManager.Message(419));
                GetLock_wbv();
                try
                {
                    // Search conditions go into the condition column in rows 0-3; in data rows the
                    // same column holds file length.
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[0, CONST_OUTPUT_EXCEL_COLUMN_Condition].Value = TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(m_ThreadParamFAD.strFullPath);
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[1, CONST_OUTPUT_EXCEL_COLUMN_Condition].Value = DateTime.Now;
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[2, CONST_OUTPUT_EXCEL_COLUMN_Condition].Value = m_ThreadParamFAD.nTreeLevel;
                    if (m_ThreadParamFAD.IsOmitInherited)
                    {
                        // With omission on, header row 3 gets a keep-level caption in the
                        // FileCount column and the level itself in the condition column beside it.
                        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[3, CONST_OUTPUT_EXCEL_COLUMN_FileCount].Value = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010295_KeepInheritedLevel);
                        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[3, CONST_OUTPUT_EXCEL_COLUMN_Condition].Value = m_ThreadParamFAD.nKeepLevel;
                    }
                    // Machine and domain names of this PC go to rows 0 and 1 of column 28, and the
                    // product version to row 1, column 2.
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[0, CONST_OUTPUT_EXCEL_COLUMN_FreezePane + 8].Value = TorvoLio_Directory.GetThisPC_Machine_ShortName().value;
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[1, CONST_OUTPUT_EXCEL_COLUMN_FreezePane + 8].Value = TorvoLio_Directory.GetThisPC_Domain_ShortName().value;
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[1, 2].Value = "(Ver. " + Application.ProductVersion + ")";
                }
                finally
                {
                    ReleaseLock_wbv();
                }

                // The user matrix sheet must exist before the scan, since new account columns add
                // matrix rows through the group/user callback.
                if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
                {
                    // The matrix sheet is added to the workbook that is already active.
                    Init_SpreadGearManager_UserMatrix(m_ThreadParamFAD.m_ThreadParamUserMatrix, m_ThreadParamFAD.strServerName_Fixed, 1000000, ProcType_SpreadGearHeaderCopy.AddSheetToActiveWorkbook, m_ThreadParamFAD.strServerName_FileRoot);
                }

                // The share block uses the first data rows, and the root's size totals are tied to
                // whatever row comes right after it.
                m_ThreadParamFAD.wsInfo.IDX_RowCount = 0;
                ListOutput_Sub_ShareFolder(m_ThreadParamFAD.strFullPath);
                // The root accumulator takes the row index left after the share block; for example
                // two share rows leave IDX_RowCount at 2, so the root row and its totals are on
                // data row 2.
                FolderFileSize folderFileSize_ROOT = new FolderFileSize(m_ThreadParamFAD.wsInfo.IDX_RowCount);

                // The root is written as level 1 with an empty parent, so its name cell shows the
                // full path.
                ListOutputSub_SetCellValue("", m_ThreadParamFAD.strFullPath, 1, Directory.Exists(TorvoLio_File.GetFullPathFix(m_ThreadParamFAD.strFullPath, true)), folderFileSize_ROOT);
                // The listing starts at level 1 with the root's accumulator, so top-level files
                // and every subfolder total roll into the root.
                ListOutput_Sub_File(m_ThreadParamFAD.strFullPath, 1, folderFileSize_ROOT);
                if (m_ThreadParamFAD.IscheckBoxOutputSize)
                {
                    // The root's totals are written last, after the whole tree has been added into
                    // it.
                    ListOutputSub_SetCellValueFoderFileSize_FoderFileCount(folderFileSize_ROOT);
                }
                folderFileSize_ROOT = null;
                e.Result = m_ThreadParamFAD.wsInfo.IDX_RowCount;
            }
            catch (Exception ex)
            {
                TorvoLio_Dispatcher.Invoke(this, (MethodInvoker)delegate
                {
                    this.CallBackError(ex);
                });
            }
        }

        /// <summary>
        /// ユーザー別に Sortする
        /// </summary>
        private void SortNtAccount()
        {
            // Sorts the permission columns from 57 to the end found by GetColumnEnd from the
            // account table and the column cap; a failure is rethrown with a message, and the
            // matrix sheet is sorted as well when it exists.
            int nColEnd;
            try
            {
                nColEnd = SpreadGearFunc.GetColumnEnd(m_ThreadParamFAD.htUserSids, CONST_OUTPUT_EXCEL_COLUMN_Autholity, MAX_COL_AUTHOLITY);
                SpreadGearFunc.SortNtAccount(m_wbv,
                                             m_ThreadParamFAD.wsInfo,
                                             SpreadsheetGear.SortOrientation.Columns,
                                             5,
                                             CONST_OUTPUT_EXCEL_COLUMN_Autholity,
                                             nColEnd);
            }
            catch (Exception ex)
            {
                throw new Exception(TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000421_Null_PathFull_FAD), ex);
            }
            if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
            {
                SortNtAccount_UserMatrix(true);
            }
        }
        /// <summary>
        /// 共有情報を出力する
        /// </summary>
        /// <param name="strFullPath"></param>
        private void ListOutput_Sub_ShareFolder(string strFullPath)
        {
            // Writes the share block at the top of the data rows when share output was chosen. For
            // a path on this PC every share of the machine gets a row; for any other path only the
            // share resolved from the path is written. The block holds the workbook lock
            // throughout and leaves IDX_RowCount on the first free row.
            if (m_ThreadParamFAD.IscheckBoxOutputShareFolder == false)
            { return; }
            GetLock_wbv();
            int AddCountShareInfo = 0; //追加したかどうかのカウンター
            int nRow = m_ThreadParamFAD.wsInfo.IDX_RowCount + m_ThreadParamFAD.wsInfo.ntemplateHeaderRangeRowCount;
            try
            {
                if (TorvoLio_API_NetApi32.IsThisPC_FullPath(strFullPath) == true)
                {
                    // The first share row also carries a caption in column 0.
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, 0].Value = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000422_GetThisPC_Shares);
                    // A null share table writes no rows; the finally block then still gives the
                    // block one row with a no-information note.
                    Hashtable hsGetThisPC_Shares = ShareFolder.GetThisPC_Shares();
                    if (hsGetThisPC_Shares != null)
                    {
                        STRUCT_strServerName_Original strServerName_Original;
                        strServerName_Original.value = TorvoLio_Directory.GetThisPC_Machine_ShortName().value;
                        foreach (DictionaryEntry de in hsGetThisPC_Shares)
                        {
                            // Each share gets its own row; the row index is read again because the
                            // counter moves on after every share.
                            nRow = m_ThreadParamFAD.wsInfo.IDX_RowCount + m_ThreadParamFAD.wsInfo.ntemplateHeaderRangeRowCount;
                            this.ListOutput_Sub_ShareFolder_Sub(nRow,
                                                                strServerName_Original,
                                                                de.Key.ToString(),
                                                                de.Value.ToString());
                            m_ThreadParamFAD.wsInfo.IDX_RowCount += 1;
                            AddCountShareInfo++;
                        }
                    }
                }
                else
                {
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, 0].Value = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000423_GetNetSharePath);
                    nRow = m_ThreadParamFAD.wsInfo.IDX_RowCount + m_ThreadParamFAD.wsInfo.ntemplateHeaderRangeRowCount;
                    // For a remote path GetNetSharePath resolves the server, share name and share
                    // path from the full path, and one row is written.
                    TorvoLio_API_NetApi32.STRUCT_NetSharePath strShareResult = TorvoLio_API_NetApi32.GetNetSharePath(strFullPath);
                    this.ListOutput_Sub_ShareFolder_Sub(nRow,
                                                        strShareResult.strServerName_Original,
                                                        strShareResult.strNetName,
                                                        strShareResult.strNetPath);
                    m_ThreadParamFAD.wsInfo.IDX_RowCount += 1;
                    AddCountShareInfo++;
                }
            }
            catch (Exception ex)
            {
                // The lock is released around the error-row write, because that method takes and
                // releases the lock itself, and is taken again so the finally block's release
                // stays balanced.
                ReleaseLock_wbv();
                try
                {
                    string strMessageText = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000424_END);
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessageText, ex);
                    ListOutputSub_SetCellValueOnError(strFullPath, 0, true, new Exception(strMessageText + ex.Message));
                }
                catch
                {
                }
                GetLock_wbv();
                return;
            }
            finally
            {
                try
                {
                    // Draws the bottom border across the sheet's columns so the share block is set
                    // off from the file rows that follow.
                    SpreadsheetGear.IBorder border = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, 0, nRow, 10057].Borders[SpreadsheetGear.BordersIndex.EdgeBottom];
                    // nRow is the last row read above: the last share row when shares were
                    // written, otherwise the caption row, so the border closes the block.
                    border.LineStyle = SpreadsheetGear.LineStyle.Continuous;
                    border.Weight = SpreadsheetGear.BorderWeight.Thick;
                    border.Color = System.Drawing.Color.Blue;
                    // When nothing was written, one row is still used for the "no information"
                    // note so the file list never starts on the share row.
                    if (AddCountShareInfo == 0)
                    {
                        m_ThreadParamFAD.wsInfo.IDX_RowCount++;
                        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000425_No_Information);
                    }
                }
                catch
                {
                }
                ReleaseLock_wbv();
            }
        }

        /// <summary>
        /// 共有情報を出力する処理（１行（１つの共有名サブ処理）
        /// </summary>
        /// <param name="nRow"></param>
        /// <param name="strServerName_Original"></param>
        /// <param name="strNetName"></param>
        /// <param name="strNetPath"></param>
        private void ListOutput_Sub_ShareFolder_Sub(int nRow, STRUCT_strServerName_Original strServerName_Original, string strNetName, string strNetPath)
        {
            // Writes one share row: share path in the full-path column, share name in the name
            // column, then one permission cell per ACE of the share's DACL, in the same account
            // columns as the file rows.
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileFullPath].Value = strNetPath; //Share Path.

            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileName].Value = strNetName; //Share Name

            TorvoLio_API_Advapi32.STRUCT_ACE[] strACE = null;
            // Share permissions are written only while permission output is still enabled;
            // LicenceChecked may switch it off first.
            if (this.m_ThreadParamFAD.IscheckBoxOutputAutholity)
            {
                this.LicenceChecked();
            }
            else
            {
                // This branch is reached only after an earlier row's licence check turned
                // permission output off, because OutputList enables share output only together
                // with permission output; the row then gets the licence note instead of rights.
                SpreadsheetGear.IRange rangeInfomation = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
                rangeInfomation.Value = rangeInfomation.Value?.ToString()
                    + TorvoLio_MessageManager.Message(10054)
                    + TorvoLio_MessageManager.Message(MDefine.MESSAGE_0000010053_NoLicenseFullVersion)
                    + TorvoLio_MessageManager.Message(MDefine.MESSAGE_0000010055_LicenseNumber)
                    + Environment.NewLine
                    + TorvoLio_MessageManager.Message(415)
                    + "10"
                    + TorvoLio_MessageManager.Message(416);
                return;
            }
            strACE = TorvoLio_API_NetApi32.NetShareGetInfo_DACL(strServerName_Original, strNetName);
            // A null DACL result writes only an information message to the row.
            if (strACE == null)
            {
                m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value = TorvoLio_MessageManager.Message(444);
                return;
            }

            foreach (TorvoLio_API_Advapi32.STRUCT_ACE sACE in strACE)
            {
                TorvoLio_API_Advapi32.STRUCT_ACE ace = sACE;
                STRUCT_strNTAccount_LongName_Original strNTAccount_LongName_Origina;
                // An ACE with an empty account name is put under a fixed placeholder account so
                // that it still gets a column.
                if (ace.strNTAccount_LongName_Original.value == "")
                {
                    strNTAccount_LongName_Origina.value = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000426_Not_NTAccount);
                }
                else
                {
                    strNTAccount_LongName_Origina = ace.strNTAccount_LongName_Original;
                }

                // Share accounts are registered in the same table as file-rule accounts, so a
                // share right and a file right of one account land in one column; share rows are
                // not added to the reverse-lookup map.
                int nColumn_Autholity = this.ListOutputSub_SetCellValueNTAccount(strNTAccount_LongName_Origina);
                string strAutholityValue = "";
                // Share rights are reduced to the strongest of F, M or R, followed by "+" for ace
                // type 0 and "-" for any other type.
                if ((ace.fileSystemRights & FileSystemRights.FullControl) == FileSystemRights.FullControl)
                {
                    strAutholityValue = "F";
                }
                else if ((ace.fileSystemRights & FileSystemRights.Modify) == FileSystemRights.Modify)
                {
                    strAutholityValue = "M";
                }
                else if ((ace.fileSystemRights & FileSystemRights.Read) == FileSystemRights.Read)
                {
                    strAutholityValue = "R";
                }
                // Rights matching none of the three patterns leave only the sign, for example "+";
                // a Read-only ACE of a non-zero type gives "R-".
                if ((byte)ace.aceType == 0)
                {
                    strAutholityValue += "+";
                }
                else
                {
                    strAutholityValue += "-";
                }
                m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, nColumn_Autholity].Value = strAutholityValue;
            }
        }

        private const int REFLESHCOUNT = 10;    // 再表示件数の間隔

        /// <summary>
        /// Lists one folder level and recurses. Files are written first, then each subfolder's row
        /// followed at once by its whole subtree, so rows come out depth-first with files before
        /// subfolders at every level. A failure to list files or folders writes an error row at the
        /// child level and skips the rest of that listing; a file-listing failure still lets the
        /// subfolders be listed.
        /// </summary>
        private void ListOutput_Sub_File(string strFullPath, int nCurrentTreeLevel, FolderFileSize folderFileSize_Parent)
        {
            // Level 1 is the root; children are scanned only while the current level is below the
            // chosen maximum, so a maximum of 1 lists the root alone.
            if (nCurrentTreeLevel >= m_ThreadParamFAD.nTreeLevel)
            {
                return;
            }
            nCurrentTreeLevel++;
            // Set here and read by both listings below before any recursive call changes it.
            m_strFullPah_Current = TorvoLio_File.GetFullPathFix(strFullPath, true);

            // ファイル
            if (m_ThreadParamFAD.IscheckBoxOutputFile)
            {
                string[] files = null;
                try
                {
                    files = Directory.GetFiles(m_strFullPah_Current);
                    // Rules for the whole listing are prefetched; Take is called with the same
                    // index as the loop position, so the two counters must stay in step.
                    AccessRulePrefetcher prefetcher = (m_ThreadParamFAD.IscheckBoxOutputAutholity)
                        ? new AccessRulePrefetcher(files, false) : null;
                    int nFileIndex = 0;
                    foreach (string str_File in files)
                    {
                        // Cancellation is checked per item; returning here skips the size rollup
                        // for the folders still open up the stack.
                        if (IsCancelOutputThread())
                        {
                            return;
                        }
                        // A null prefetcher, used when permission output is off, gives a null
                        // result, and ListOutputSub_SetCellValue then reads the item itself where
                        // needed.
                        AccessRulePrefetcher.Loaded loaded = (prefetcher != null) ? prefetcher.Take(nFileIndex) : null;
                        nFileIndex++;
                        ListOutputSub_SetCellValue(strFullPath, str_File, nCurrentTreeLevel, false, folderFileSize_Parent, loaded);
                    }
                }
                catch (Exception ex)
                {
                    string strMessageText = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000427_File_END);
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessageText, ex);
                    ListOutputSub_SetCellValueOnError(strFullPath, nCurrentTreeLevel, true, new Exception(strMessageText + ex.Message));
                }
            }

            // ディレクトリ
            string[] folders = null;
            try
            {
                folders = Directory.GetDirectories(m_strFullPah_Current);
                AccessRulePrefetcher prefetcher = (m_ThreadParamFAD.IscheckBoxOutputAutholity)
                    ? new AccessRulePrefetcher(folders, true) : null;
                int nFolderIndex = 0;
                foreach (string str_Folder in folders)
                {
                    if (IsCancelOutputThread())
                    {
                        return;
                    }
                    // The folder's own row number is captured before its row is written, so its
                    // size totals can be written back onto that row after its subtree is scanned.
                    FolderFileSize folderFileSize = new FolderFileSize(m_ThreadParamFAD.wsInfo.IDX_RowCount);
                    AccessRulePrefetcher.Loaded loaded = (prefetcher != null) ? prefetcher.Take(nFolderIndex) : null;
                    nFolderIndex++;
                    // The status box shows the parent folder's path while each of its subfolders
                    // is written.
                    DisaplyOutputFullPaht_Current(strFullPath);
                    ListOutputSub_SetCellValue(strFullPath, str_Folder, nCurrentTreeLevel, true, folderFileSize, loaded);
                    // The folder's own accumulator is passed down, so its files and subfolders add
                    // to it rather than to the parent.
                    ListOutput_Sub_File(str_Folder, nCurrentTreeLevel, folderFileSize);
                    if (m_ThreadParamFAD.IscheckBoxOutputSize)
                    {
                        // Child totals roll up into the parent before the child's row is filled
                        // in, so every ancestor ends up with the sum of its whole subtree.
                        folderFileSize_Parent.Add(folderFileSize);
                        ListOutputSub_SetCellValueFoderFileSize_FoderFileCount(folderFileSize);
                    }
                    folderFileSize = null;
                }
            }
            catch (Exception ex)
            {
                string strMessageText = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000428_END);
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessageText, ex);
                ListOutputSub_SetCellValueOnError(strFullPath, nCurrentTreeLevel, true, new Exception(strMessageText + ex.Message));
            }
        }
        private void ListOutputSub_SetCellValueFoderFileSize_FoderFileCount(FolderFileSize folderFileSize)
        {
            // A negative row means the folder row was blanked as inherited-only, so no totals are
            // written.
            if (folderFileSize.m_nRowCount < 0)
            {
                return;
            }
            // The stored data index plus the template header rows gives the sheet row, the same
            // formula used when the row was written.
            int nRow = folderFileSize.m_nRowCount + m_ThreadParamFAD.wsInfo.ntemplateHeaderRangeRowCount;
            GetLock_wbv();
            try
            {
                // A cancelled scan leaves partial totals, so "Cancel" is written instead of
                // misleading numbers.
                if (IsCancelOutputThread())
                {
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FolderLength].Value = "Cancel";
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FolderCount].Value = "Cancel";
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileCount].Value = "Cancel";
                }
                else
                {
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FolderLength].Value = folderFileSize.m_lFolderSize;
                    // The count includes the folder's own row via m_lFolderCount++ in its own
                    // SetCellValue call, so one is subtracted; for example a folder with two
                    // subfolders holds 3 and shows 2.
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FolderCount].Value = folderFileSize.m_lFolderCount - 1;
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileCount].Value = folderFileSize.m_lFileCount;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ReleaseLock_wbv();
            }
        }
        /// <summary>
        /// ライセンスチェック：ライセンスがないときは一定の行数を超えると権限を出力しない
        /// </summary>
        private void LicenceChecked()
        {
            // Without a licence, permission output is switched off for the rest of the scan once
            // the data row counter reaches 9, so permission columns are filled for at most the
            // first rows.
            if (!this.m_ThreadParamFAD.LicencePassed)
            {
                // The check runs before the current row's permissions, and the row on which it
                // switches output off still writes them, so data rows up to index 9, ten rows,
                // carry permissions.
                if (this.m_ThreadParamFAD.wsInfo.IDX_RowCount >= 9)
                    this.m_ThreadParamFAD.IscheckBoxOutputAutholity = false;
            }
        }

        /// <summary>
        /// Writes one item's row at the current counter and then advances it. Path and level, name
        /// and type, tree column, permission columns, then owner, attributes, times and size are
        /// filled in turn; each section has its own try, so a failure appends its message to the
        /// information column and later sections still run. The finally block then blanks an
        /// inherited-only row, stops at the row limit, or moves to the next row.
        /// </summary>
        private void ListOutputSub_SetCellValue(string strFullPath_Parent, string strFullPath, int nCurrentTreeLevel, bool IsDirectory, FolderFileSize folderFileSize_Parent,
            AccessRulePrefetcher.Loaded loaded = null)
        {
            // Sheet row = data row counter plus template header rows; the counter is advanced only
            // in the finally block, so every write below targets the same row.
            int nRow = m_ThreadParamFAD.wsInfo.IDX_RowCount + m_ThreadParamFAD.wsInfo.ntemplateHeaderRangeRowCount;
            bool bno_Scanned = false;   // 継承された権限だけのとき true
            // The visit count grows for every item, including rows later blanked, so the status
            // shows items visited rather than rows written.
            System.Threading.Interlocked.Increment(ref m_nOutputVisited);
            // Holds the reverse-lookup columns added for this row only, so they can be withdrawn
            // if the row is later blanked as inherited-only.
            m_listReverseLookupColumnsOfRow.Clear();
            // The lock is held for the whole row and dropped only around the slow file-system
            // reads.
            GetLock_wbv();
            try
            {
                string strFullPath_Fix = TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(strFullPath);
                try
                {
                    ListOutputSub_SetCellValueBefore(strFullPath_Fix, nCurrentTreeLevel, IsDirectory, nRow);
                }
                catch (Exception ex)
                {
                    try
                    {
                        string strMessageText = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000429_CurrentTreeLevel_ERR);
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessageText, ex);
                        SpreadsheetGear.IRange rangeInfomation = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
                        rangeInfomation.Value = rangeInfomation.Value?.ToString() + strMessageText + ex.Message;
                    }
                    catch (Exception exex)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exex);
                    }
                }
                string strFileName = "";
                try
                {
                    // An empty parent marks the root row, which shows its full path as its name.
                    if (strFullPath_Parent == "")
                    {
                        // For the root the name cell shows the whole path, with the long-path
                        // prefix removed.
                        strFileName = strFullPath_Fix;
                    }
                    else
                    {
                        if (strFullPath_Parent.Substring(strFullPath_Parent.Length - 1) == @"\")
                        {
                            // A parent ending in a backslash (a drive root, for example) has no
                            // separator to skip, so the name starts at the parent's length;
                            // otherwise one more character is skipped for the separator.
                            strFileName = strFullPath.Substring(strFullPath_Parent.Length - 0);
                        }
                        else
                        {
                            // Example: parent C:\Data and item C:\Data\a.txt give a.txt from index
                            // 8; parent C:\ and item C:\Data give Data from index 3. Both paths
                            // are measured in their raw form, prefix included.
                            strFileName = strFullPath.Substring(strFullPath_Parent.Length + 1);
                        }
                    }
                    if (IsDirectory)
                    {
                        // Folders get the folder marker, and only files get an extension cell.
                        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_IsDirectory].Value = OUTPUT_SYMBOL_ISFOLDER;
                    }
                    else
                    {
                        string ReturnValue = Path.GetExtension(strFileName);
                        // Path.GetExtension returns "" for a name without extension and ".ext"
                        // otherwise; the leading dot is dropped, so "a.txt" gives "txt".
                        if (ReturnValue.Length >= 1)
                        {
                            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileExtension].Value = ReturnValue.Substring(1);
                        }
                    }
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileName].Value = strFileName;
                }
                catch (Exception ex)
                {
                    try
                    {
                        string strMessageText = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000430_File_Folder_END);
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessageText, ex);
                        SpreadsheetGear.IRange rangeInfomation = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
                        rangeInfomation.Value = rangeInfomation.Value?.ToString() + strMessageText + ex.Message;
                    }
                    catch (Exception exex)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exex);
                    }
                }
                try
                {


                    if (this.m_ThreadParamFAD.IscheckBoxOutputTree)
                    {
                        int nTreeLevelRowPosition;
                        // The tree columns are 0 to 40, so level n goes to column n-1 and any
                        // level deeper than 41 is written into the last tree column.
                        if (nCurrentTreeLevel > MAX_COL_TREELEVEL)
                        {
                            nTreeLevelRowPosition = MAX_COL_TREELEVEL;
                        }
                        else
                        {
                            nTreeLevelRowPosition = nCurrentTreeLevel;
                        }

                        int nTreeLevelRowPosition_NET = nTreeLevelRowPosition - 1;
                        // Example: a level-3 item goes to column 2 and a level-45 item to column
                        // 40; folder names there are bold.
                        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, nTreeLevelRowPosition_NET].Value = strFileName;

                        if (IsDirectory)
                            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, nTreeLevelRowPosition_NET].Font.Bold = true;
                    }

                }
                catch (Exception ex)
                {
                    try
                    {
                        string strMessageText = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000431_Tree_END);
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessageText, ex);
                        SpreadsheetGear.IRange rangeInfomation = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
                        rangeInfomation.Value = rangeInfomation.Value?.ToString() + strMessageText + ex.Message;
                    }
                    catch (Exception exex)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exex);
                    }
                }
                AccessFile accessFile = null;
                try
                {
                    AccessRule accessRole = null;
                    // Permission section: the rules come from the prefetcher when a result was
                    // passed, otherwise they are loaded here, and accessFile keeps the same object
                    // so the owner section below does not read the item again.
                    if (this.m_ThreadParamFAD.IscheckBoxOutputAutholity)
                    {
                        LicenceChecked();
                        if (loaded != null)
                        {
                            accessRole = loaded.accessRule;
                            if (loaded.exception != null)
                            {
                                // A load error recorded by the prefetcher is logged, and the row
                                // continues with whatever rules the loaded object holds.
                                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", loaded.exception);
                            }
                        }
                        else
                        {
                            // A failure of this fallback load is only logged, and the loop below
                            // runs over whatever rules the object holds.
                            accessRole = new AccessRule(TorvoLio_File.GetFullPathFix(strFullPath, IsDirectory), IsDirectory);
                            try
                            {
                                // The workbook lock is released while the access control list is
                                // read, so the GUI thread is not left waiting on this lock during
                                // a slow file-system call; it is taken again before any cell is
                                // written.
                                ReleaseLock_wbv(); // GUI threadのInvokeRequired待ちを防ぐ
                                accessRole.ForceLoad_AccessControl();
                                accessRole.ForceLoad_FileInfo();
                            }
                            catch (Exception exx)
                            {
                                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exx);
                            }
                            finally
                            {
                                GetLock_wbv();
                            }
                        }
                        accessFile = accessRole;

                        int nFileCount = 0;
                        STRUCT_strNTAccount_LongName_Original strNTAccount_LongName_Original;
                        strNTAccount_LongName_Original.value = "";

                        // Each rule gets its account's column, its text is added to that cell and
                        // the row is recorded for the reverse lookup; a failing rule writes its
                        // index and account to the information column and the loop goes on.
                        for (int i = 0; i < accessRole.Count; i++)
                        {
                            try
                            {
                                strNTAccount_LongName_Original.value = "";
                                FileSystemAccessRule fileSystemAccessRule = accessRole[i];

                                // Counts only explicit rules; zero explicit rules on an inheriting
                                // item marks the row inherited-only.
                                if (fileSystemAccessRule.IsInherited == false)
                                {
                                    nFileCount++;
                                }

                                strNTAccount_LongName_Original.value = fileSystemAccessRule.IdentityReference.Value.ToString();
                                int nColumn_Auhtolity = this.ListOutputSub_SetCellValueNTAccount(strNTAccount_LongName_Original);
                                this.ListOutputSub_SetCellValueAutholity(accessRole, i, fileSystemAccessRule, nRow, nColumn_Auhtolity);
                                // Runs after the cell is written, so a failure in the formatting
                                // step leaves the reverse-lookup map without that entry.
                                ReverseLookup_Add(nRow, nColumn_Auhtolity);
                            }
                            catch (Exception ex)
                            {
                                try
                                {
                                    string strMessageText = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000432_END) + i.ToString() + TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000433_User) + strNTAccount_LongName_Original.value + "]";
                                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessageText, ex);
                                    SpreadsheetGear.IRange rangeInfomation = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
                                    rangeInfomation.Value = rangeInfomation.Value?.ToString() + strMessageText + ex.Message;
                                }
                                catch
                                {
                                }
                            }
                        }
                        // Inheritance enabled: "Diff" when the item has at least one explicit rule
                        // of its own, otherwise the row counts as inherited-only. Inheritance
                        // disabled: "NInf".
                        if (accessRole.AreAccessRulesNotProtected)
                        {
                            if (nFileCount > 0)
                            {
                                m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_InfelitanceFlg].Value = OUTPUT_SYMBOL_INFELLITANCEFLG_Diff;
                            }
                            else
                            {
                                // Inherited-only rows are only flagged here; the finally block
                                // decides whether to blank them.
                                bno_Scanned = true;
                            }
                        }
                        else
                        {
                            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_InfelitanceFlg].Value = OUTPUT_SYMBOL_INFELLITANCEFLG_NInf;
                        }
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        string strMessageText = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000434_END);
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessageText, ex);
                        SpreadsheetGear.IRange rangeInfomation = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
                        rangeInfomation.Value = rangeInfomation.Value?.ToString() + strMessageText + ex.Message;
                    }
                    catch (Exception)
                    {
                    }
                }

                #region 所有者・属性・日時・サイズ
                try
                {
                    // Owner取得
                    // 所有者
                    if (accessFile == null)
                    {
                        // Reached when permission output is off or failed before accessFile was
                        // set; the file information is then read on its own.
                        accessFile = new AccessFile(TorvoLio_File.GetFullPathFix(strFullPath, IsDirectory), IsDirectory);
                        try
                        {
                            // Same release-and-retake of the workbook lock around the
                            // file-information read as for the access rules above.
                            ReleaseLock_wbv(); // GUI threadのInvokeRequired待ちを防ぐ
                            accessFile.ForceLoad_FileInfo();
                        }
                        catch (Exception exx)
                        {
                            TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exx);
                        }
                        finally
                        {
                            GetLock_wbv();
                        }
                    }

                    // The owner column is filled only when the configuration turns owner display
                    // on, while attributes are written for every row that gets this far.
                    if (m_ThreadParamFAD.OwnerSettingDisplay)
                    {
                        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_OWNER].Value = accessFile.Owner;
                    }
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileAttributes].Value = accessFile.fileAttributes.ToString();
                    if (this.m_ThreadParamFAD.IscheckBoxOutputTimeStamp)
                    {
                        // The three time stamps are written only with the time-stamp option.
                        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_CreationTime].Value = accessFile.CreationTime;
                        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_LastWriteTime].Value = accessFile.LastWriteTime;
                        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_LastAccessTime].Value = accessFile.LastAccessTime;
                    }
                    if (this.m_ThreadParamFAD.IscheckBoxOutputSize)
                    {
                        if (IsDirectory)
                        {
                            // A folder counts itself, because the accumulator passed for its own
                            // row is its own one.
                            folderFileSize_Parent.m_lFolderCount++;
                        }
                        else
                        {
                            // A file's size is added to the parent folder's totals only when size
                            // output is on; folders add only to the folder count.
                            long nFileSize = accessFile.FileSize;
                            // Example: a 1,500-byte file writes 1500 here and raises its folder's
                            // size by 1500 and its file count by 1.
                            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileLength].Value = nFileSize;
                            folderFileSize_Parent.m_lFolderSize += nFileSize;
                            folderFileSize_Parent.m_lFileCount++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        string strMessageText = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000435_CELL_END);
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessageText, ex);
                        SpreadsheetGear.IRange rangeInfomation = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
                        rangeInfomation.Value = rangeInfomation.Value?.ToString() + strMessageText + ex.Message;
                    }
                    catch (Exception exex)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exex);
                    }
                }

                #endregion

            }
            catch (Exception ex)
            {
                try
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                    this.m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value = ex.Message;
                }
                catch (Exception exxx)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exxx);
                }
            }
            finally
            {
                try
                {
                    // 継承された権限だけの行は、保持する階層より深ければ出力しない
                    if ((m_ThreadParamFAD.IsOmitInherited & bno_Scanned) && nCurrentTreeLevel > m_ThreadParamFAD.nKeepLevel && string.IsNullOrEmpty(Convert.ToString(m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value)))
                    {
                        // Blanking applies only with omission on, to inherited-only rows deeper
                        // than the keep level with nothing in the information column, so rows
                        // carrying a message stay. Example with keep level 2: an inherited-only
                        // folder at level 3 is cleared, one at level 2 stays. The counter is not
                        // advanced, so the next item reuses the row, and a blanked folder's
                        // subtree is still listed.
                        SpreadsheetGear.IRange range = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_TreeLevelFilePath].EntireRow;
                        range.ClearContents();
                        range.Font.Bold = false;
                        if (m_ThreadParamFAD.dicReverseLookup != null)
                        {
                            foreach (int authIndex in m_listReverseLookupColumnsOfRow)
                            {
                                SortedSet<int> rows;
                                if (m_ThreadParamFAD.dicReverseLookup.TryGetValue(authIndex, out rows))
                                {
                                    // Undoes the reverse-lookup entries this row added, since the
                                    // row number will be reused by the next item.
                                    rows.Remove(nRow);
                                }
                            }
                        }
                        if (IsDirectory && folderFileSize_Parent != null)
                        {
                            // Marks the folder's size row as removed;
                            // ListOutputSub_SetCellValueFoderFileSize_FoderFileCount skips a
                            // negative row so totals are not written onto a row that the next item
                            // now owns.
                            folderFileSize_Parent.m_nRowCount = -1;
                        }
                    }
                    //▼最終行を超えているとき
                    else if (m_ThreadParamFAD.wsInfo.IDX_RowCount >= 1000000)
                    {
                        // At the row limit the current row gets a limit note, the counter stays
                        // where it is, the run is flagged as truncated, and CancelOutputThread is
                        // called as for the cancel button.
                        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value =
                            TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000436_LIMIT) + 1000000.ToString() + ")";
                        IsOutputTruncated = true;
                        if (TorvoLio_UIMode.IsCUI)
                        {
                            Console.WriteLine(m_ThreadParamFAD.wsInfo.listWorkSheet.Name + ": " + TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000436_LIMIT) + 1000000.ToString() + ")");
                        }
                        CancelOutputThread();
                    }
                    else
                    {
                        // Normal case: the next item gets the next row.
                        m_ThreadParamFAD.wsInfo.IDX_RowCount++;
                    }
                }
                catch (Exception kunex)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", kunex);
                }
                ReleaseLock_wbv();
            }
            // Runs outside the lock, so the UI-thread update it may make is not done while holding
            // the workbook lock.
            DisaplyOutputCounter();
        }

        /// <summary>
        /// Turns one access rule into its cell text and appends it to the account's cell. The text
        /// is a right letter, + or - for allow or deny and, for folders, the apply-onto index,
        /// bracketed when inherited; several rights are joined with commas. Example: an explicit
        /// allow of ReadAndExecute and Write on a file gives E+,W+, and a Special rule with
        /// ReadData and Delete gives S+(RData,Delete).
        /// </summary>
        private void ListOutputSub_SetCellValueAutholity(AccessRule accessRole, int IDX_AccessroleRow, FileSystemAccessRule fileSystemAccessRule, int nRow, int nColumn_Auhtolity)
        {
            // R ：Read
            // W ：Write
            // E ：ReadAndExecute
            // M ：Modify
            // F ：FullControl
            // S ：Special

            //+         :許可
            //-         :拒否

            //GA        :GenericAll
            //GE        :GenericExecute
            //GW        :GenericWrite
            //GR        :GenericRead

            //N         :なし

            string strAutholityValue = "";
            string strAutholityValue_InheritanceFlags = "";
            string strAutholityValue_PropagationFlags = "";

            // "+" marks allow and "-" marks deny; despite the variable name, this is the access
            // type, not the propagation flags.
            if (fileSystemAccessRule.AccessControlType == AccessControlType.Allow)
            {
                strAutholityValue_PropagationFlags += "+";
            }
            else
            {
                strAutholityValue_PropagationFlags += "-";
            }

            // Only directories add the apply-onto index, plus "<NoPI>" when the rule applies only
            // to objects in this container.
            if (accessRole.IsDirectory)
            {
                // The apply-onto index comes from the rule's inheritance and propagation flags;
                // files get no index.
                ItemApplyOnto itemApplyOnto = accessRole.GetItemApplyOnto_FromFlags(fileSystemAccessRule.InheritanceFlags, fileSystemAccessRule.PropagationFlags);
                strAutholityValue_InheritanceFlags = itemApplyOnto.m_nApplyOntoIndex.ToString();
                if (itemApplyOnto.m_IsApplythesePermissionsToObjects)
                {
                    strAutholityValue_InheritanceFlags += "<NoPI>";
                }
            }

            string start_Declaration;
            string end_Declaration;
            // Inherited rules are wrapped in brackets, for example "[M+1]"; explicit rules are
            // written as plain text.
            if (accessRole[IDX_AccessroleRow].IsInherited)
            {
                start_Declaration = "[";
                end_Declaration = "]";
            }
            else
            {
                start_Declaration = "";
                end_Declaration = "";
            }
            // Generic rights are listed as GA, GE, GW or GR, each with its sign and index, and the
            // trailing comma is cut.
            if (accessRole[IDX_AccessroleRow, AccessRuleType.Generic])
            {
                if (accessRole[IDX_AccessroleRow, AccessRuleType.GenericAll])
                {
                    strAutholityValue += start_Declaration + "GA" + strAutholityValue_PropagationFlags + strAutholityValue_InheritanceFlags + end_Declaration + ",";
                }
                if (accessRole[IDX_AccessroleRow, AccessRuleType.GenericExecute])
                {
                    strAutholityValue += start_Declaration + "GE" + strAutholityValue_PropagationFlags + strAutholityValue_InheritanceFlags + end_Declaration + ",";
                }
                if (accessRole[IDX_AccessroleRow, AccessRuleType.GenericWrite])
                {
                    strAutholityValue += start_Declaration + "GW" + strAutholityValue_PropagationFlags + strAutholityValue_InheritanceFlags + end_Declaration + ",";
                }
                if (accessRole[IDX_AccessroleRow, AccessRuleType.GenericRead])
                {
                    strAutholityValue += start_Declaration + "GR" + strAutholityValue_PropagationFlags + strAutholityValue_InheritanceFlags + end_Declaration + ",";
                }
                if (strAutholityValue.Length > 0)
                {
                    strAutholityValue = strAutholityValue.Substring(0, strAutholityValue.Length - 1);
                }
            }
            else
            {
                // Full control hides every other right; otherwise Modify, or else
                // ReadAndExecute/Read together with Write, is listed, then Special with its detail
                // list.
                if (accessRole[IDX_AccessroleRow, AccessRuleType.FullControl])
                {
                    // Full control is written without a trailing comma, since the trimming step
                    // belongs to the other branch.
                    strAutholityValue += start_Declaration + "F" + strAutholityValue_PropagationFlags + strAutholityValue_InheritanceFlags + end_Declaration;
                }
                else
                {
                    if (accessRole[IDX_AccessroleRow, AccessRuleType.Modify])
                    {
                        strAutholityValue += start_Declaration + "M" + strAutholityValue_PropagationFlags + strAutholityValue_InheritanceFlags + end_Declaration + ",";
                    }
                    else
                    {
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.ReadAndExecute])
                        {
                            strAutholityValue += start_Declaration + "E" + strAutholityValue_PropagationFlags + strAutholityValue_InheritanceFlags + end_Declaration + ",";
                        }
                        else if (accessRole[IDX_AccessroleRow, AccessRuleType.Read])
                        {
                            strAutholityValue += start_Declaration + "R" + strAutholityValue_PropagationFlags + strAutholityValue_InheritanceFlags + end_Declaration + ",";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.Write])
                        {
                            strAutholityValue += start_Declaration + "W" + strAutholityValue_PropagationFlags + strAutholityValue_InheritanceFlags + end_Declaration + ",";
                        }
                    }

                    if (accessRole[IDX_AccessroleRow, AccessRuleType.Special])
                    {
                        strAutholityValue += start_Declaration + "S" + strAutholityValue_PropagationFlags + strAutholityValue_InheritanceFlags + end_Declaration;
                        strAutholityValue = strAutholityValue + "(";
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.ExecuteFile, true])
                        {
                            strAutholityValue += "ExeFile,";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.ReadData, true])
                        {
                            strAutholityValue += "RData,";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.ReadAttributes, true])
                        {
                            strAutholityValue += "RAttr,";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.ReadExtendedAttributes, true])
                        {
                            strAutholityValue += "RExAttr,";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.CreateFiles, true])
                        {
                            strAutholityValue += "CrtFile,";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.AppendData, true])
                        {
                            strAutholityValue += "AData,";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.WriteAttributes, true])
                        {
                            strAutholityValue += "WAttr,";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.WriteExtendedAttributes, true])
                        {
                            strAutholityValue += "WExAttr,";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.DeleteSubdirectoriesAndFiles, true])
                        {
                            strAutholityValue += "DelSub,";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.Delete, true])
                        {
                            strAutholityValue += "Delete,";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.ReadPermissions, true])
                        {
                            strAutholityValue += "RPermi,";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.ChangePermissions, true])
                        {
                            strAutholityValue += "ChgPermi,";
                        }
                        if (accessRole[IDX_AccessroleRow, AccessRuleType.TakeOwnership, true])
                        {
                            strAutholityValue += "TakeOwn,";
                        }
                        // Drops the trailing comma of the last detail item before ")" is added; if
                        // no detail bit matched, the "(" itself is removed instead.
                        strAutholityValue = strAutholityValue.Substring(0, strAutholityValue.Length - 1);
                        strAutholityValue = strAutholityValue + ")" + ",";
                    }
                    // Removes the comma left after the last item, for example E+,W+, becomes
                    // E+,W+.
                    if (strAutholityValue.Length > 0)
                    {
                        strAutholityValue = strAutholityValue.Substring(0, strAutholityValue.Length - 1);
                    }
                }
            }

            // A rule that maps to no recognised right is written as "N" plus its allow/deny sign
            // and flags.
            if (strAutholityValue.Length == 0)
            {
                // Example: a deny rule on a file with no recognised bits gives N-.
                strAutholityValue = strAutholityValue + "N" + strAutholityValue_PropagationFlags + strAutholityValue_InheritanceFlags;
            }

            //▼権限の値を記録
            SpreadsheetGear.IRange irange = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, nColumn_Auhtolity];
            // Several rules for the same account on one item are joined with "; " in a single
            // cell.
            if (irange.Value != null)
            {
                // Example: an explicit F+ followed by an inherited [R+1] for one account on one
                // folder gives F+; [R+1] in rule order.
                strAutholityValue = irange.Value.ToString() + "; " + strAutholityValue;
            }
            irange.Value = strAutholityValue;
            irange = null;
        }

        /// <summary>
        /// ユーザーのカラムを作成する
        /// </summary>
        /// <param name="strNTAccount_LongName_Original"></param>
        /// <returns>ユーザーのカラムの位置</returns>
        private int ListOutputSub_SetCellValueNTAccount(STRUCT_strNTAccount_LongName_Original strNTAccount_LongName_Original)
        {
            // Returns the sheet column of an account, registering it on first sight: the key is
            // the account text as it appears in the rule, a new account gets the next index, its
            // fixed name and full name are written to row index 7, and its group or user details
            // are requested.
            int nColumn_Autholity = 0;
            Object subValue = m_ThreadParamFAD.htUserSids[strNTAccount_LongName_Original.value];

            if (subValue == null)
            {
                // Once MAX_COL_AUTHOLITY accounts are registered, every new account shares a
                // single overflow column just past the last one; the lookup table is not extended
                // for it.
                if (m_ThreadParamFAD.htUserSids.Count >= MAX_COL_AUTHOLITY)
                {
                    //▼最後尾を超えているとき
                    //MAX_COL_AUTHOLITY列
                    nColumn_Autholity = CONST_OUTPUT_EXCEL_COLUMN_Autholity + MAX_COL_AUTHOLITY;
                }
                else
                {
                    //▼Htableにまだ登録していない ユーザーの時
                    UserSid userSid = new UserSid();
                    // Columns are handed out in first-seen order: the Nth new account gets
                    // permission column 57 + N.
                    userSid.nColumn = m_ThreadParamFAD.htUserSids.Count;

                    userSid.strNTAccount_LongName_Fixed = TorvoLio_NTAccountString.ConvertNTAccount_OriginalToFixed(strNTAccount_LongName_Original, m_ThreadParamFAD.strServerName_Fixed, m_ThreadParamFAD.strServerName_FileRoot);

                    m_ThreadParamFAD.htUserSids.Add(strNTAccount_LongName_Original.value, userSid);

                    nColumn_Autholity = CONST_OUTPUT_EXCEL_COLUMN_Autholity + userSid.nColumn;

                    //▼8行目に権限があるユーザー名を入れる。
                    TorvoLio_NTAccountProperty torvolio_NTAccountProperty =
                    TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByNTAccount_Cache(
                          userSid.strNTAccount_LongName_Fixed
                        , m_ThreadParamFAD.strServerName_FileRoot);
                    string strFullname = string.Empty;
                    if ((torvolio_NTAccountProperty != null) && (!String.IsNullOrEmpty(torvolio_NTAccountProperty.strNTAccount_FullName.value)))
                        strFullname = torvolio_NTAccountProperty.strNTAccount_FullName.value;

                    // Row 8 of the sheet (index 7) holds "account;full name" per column; the
                    // reverse-lookup sheet splits this value at the first ';' and sorts by it.
                    m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[7, nColumn_Autholity].Value =
                        userSid.strNTAccount_LongName_Fixed.value + ";" + strFullname;

                    // グループ/ユーザー情報をスレッドで表示する
                    STRUCT_strNTAccount_LongName_Fixed strGG = TorvoLio_NTAccountString.ConvertNTAccount_OriginalToFixed(strNTAccount_LongName_Original, m_ThreadParamFAD.strServerName_Fixed, m_ThreadParamFAD.strServerName_FileRoot);
                    // The column is passed to the base class's threaded group/user display; the
                    // Virtual hooks overridden at the end of this class are where the account's
                    // details and matrix row are handled.
                    this.ThreadDisplayGroupOrUserByNTAccount(TorvoLio_FormBase400_SpreadGear_CommonFunc.TypeThreadDisplayGroupOrUser.Virtual_400,
                                                            strGG,
                                                            nColumn_Autholity,
                                                            m_ThreadParamFAD.strServerName_FileRoot
                                                            );
                }
            }
            else
            {
                nColumn_Autholity = CONST_OUTPUT_EXCEL_COLUMN_Autholity + ((UserSid)subValue).nColumn;
            }
            return nColumn_Autholity;
        }

        /// <summary>
        /// 見積もり件数の表示
        /// </summary>
        private void DisaplyOutputCounter()
        {
            // The count box is refreshed every 10 rows to limit cross-thread invokes.
            if (m_ThreadParamFAD.wsInfo.IDX_RowCount % DISPLAY_OUTPUT_COUNTER_MOD == 0)
            {
                TorvoLio_Dispatcher.Invoke(this, (MethodInvoker)delegate
                {
                    m_textBoxOutputCount.Text = m_ThreadParamFAD.wsInfo.IDX_RowCount.ToString();
                });
            }
        }
        /// <summary>
        /// 出力状況テキストを作る
        /// </summary>
        private void DisaplyOutputFullPaht_Current(string strFullPah_Current)
        {
            // Stores the path for the status timer and also updates the box at once through the
            // dispatcher, so the path shows between timer ticks.
            m_strOutputCurrentPath = strFullPah_Current;
            TorvoLio_Dispatcher.Invoke(this, (MethodInvoker)delegate
            {
                m_textBoxFullPah_Current.Text = OutputStatusText() + TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(strFullPah_Current);
            });
        }

        private void StartOutputStatus()
        {
            // Stops any earlier timer and counter first, so they never run twice.
            EndOutputStatus();
            m_nOutputVisited = 0;
            m_strOutputCurrentPath = "";
            // Command mode keeps no stopwatch, timer or counter; OutputStatusText then returns "".
            if (TorvoLio_UIMode.IsCUI)
            {
                return;
            }
            m_outputStopwatch = Stopwatch.StartNew();
            // A background counter walks the same root with the same file option and depth, giving
            // the total used for the progress estimate; EndOutputStatus cancels it.
            m_outputCounter = new ItemCounter(TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(m_ThreadParamFAD.strFullPath),
                m_ThreadParamFAD.IscheckBoxOutputFile, m_ThreadParamFAD.nTreeLevel);
            m_outputStatusTimer = new System.Windows.Forms.Timer();
            m_outputStatusTimer.Interval = 1000;
            // A Windows Forms timer, so the tick runs on the UI thread every second and redraws
            // the status from the last stored path.
            m_outputStatusTimer.Tick += (sender, e) =>
                m_textBoxFullPah_Current.Text = OutputStatusText() + TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(m_strOutputCurrentPath);
            m_outputStatusTimer.Start();
        }
        private string OutputStatusText()
        {
            // Without a stopwatch, as in command mode or after EndOutputStatus, the prefix is
            // empty.
            if (m_outputStopwatch == null)
            {
                return "";
            }
            TimeSpan elapsed = m_outputStopwatch.Elapsed;
            // Elapsed time is shown as minutes:seconds, for example 125 s gives 2:05.
            string strElapsed = ((int)elapsed.TotalMinutes) + ":" + elapsed.Seconds.ToString("00");
            long nVisited = Interlocked.Read(ref m_nOutputVisited);
            // Until the background count completes, the text shows only elapsed time and items
            // visited.
            if (!m_outputCounter.IsComplete)
            {
                return string.Format(TorvoLio_MessageManager.Message(MDefine.MESSAGE_0000010315_Status), strElapsed, nVisited.ToString("#,0")) + "　　";
            }
            // The background count does not include the root, so one is added; it never drops
            // below the number already visited.
            long nEstimated = Math.Max(m_outputCounter.Count + 1, nVisited);
            string strText = string.Format(TorvoLio_MessageManager.Message(MDefine.MESSAGE_0000010314_StatusProgress), strElapsed, nVisited.ToString("#,0"), nEstimated.ToString("#,0"));
            // The remaining time is shown only after 20 items and 3 seconds, so early rates do not
            // give wild estimates; for example 100 of 400 items in 30 s gives 90 s left.
            if (nVisited >= 20 && elapsed.TotalSeconds >= 3)
            {
                double nRemainSeconds = elapsed.TotalSeconds * (nEstimated - nVisited) / nVisited;
                // Estimates above 5 seconds are shown as a duration; 5 seconds or less shows the
                // almost-done text.
                strText += (nRemainSeconds > 5)
                    ? string.Format(TorvoLio_MessageManager.Message(MDefine.MESSAGE_0000010309_Remaining), CommitProgressForm.DurationText(nRemainSeconds))
                    : TorvoLio_MessageManager.Message(MDefine.MESSAGE_0000010310_AlmostDone);
            }
            return strText + "　　";
        }
        private void EndOutputStatus()
        {
            // Stops the timer and cancels the background counter; when a stopwatch existed it
            // writes the final status line and logs path, duration, items and rows before dropping
            // the stopwatch.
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
            if (m_outputStopwatch != null)
            {
                TimeSpan elapsed = m_outputStopwatch.Elapsed;
                m_textBoxFullPah_Current.Text = string.Format(TorvoLio_MessageManager.Message(MDefine.MESSAGE_0000010316_StatusComplete),
                    ((int)elapsed.TotalMinutes) + ":" + elapsed.Seconds.ToString("00"), Interlocked.Read(ref m_nOutputVisited).ToString("#,0"));
                FADLog.Info($"Output: {m_ThreadParamFAD.strFullPath}  {elapsed.TotalMilliseconds:0}ms  items={m_nOutputVisited}  rows={m_ThreadParamFAD.wsInfo.IDX_RowCount}");
                m_outputStopwatch = null;
            }
        }

        /// <summary>
        /// Every row, error rows included, gets its full path and tree level, the two cells written
        /// before anything else.
        /// </summary>
        private void ListOutputSub_SetCellValueBefore(string strFullPath, int nCurrentTreeLevel, bool IsDirectory, int nRow)
        {
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileFullPath].Value = strFullPath;
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_TreeLevel].Value = nCurrentTreeLevel;
        }
        /// <summary>
        /// エラー出力
        /// </summary>
        /// <param name="strFullPath"></param>
        /// <param name="nCurrentTreeLevel"></param>
        /// <param name="IsDirectory"></param>
        /// <param name="ex"></param>
        private void ListOutputSub_SetCellValueOnError(string strFullPath, int nCurrentTreeLevel, bool IsDirectory, Exception ex)
        {
            // Writes an error row at the current counter: path, level and the message in the
            // information column. It takes and releases the workbook lock itself, so its callers
            // call it without holding the lock.
            int nRow = m_ThreadParamFAD.wsInfo.IDX_RowCount + m_ThreadParamFAD.wsInfo.ntemplateHeaderRangeRowCount;
            GetLock_wbv();
            try
            {
                string strFullPath_Fix = TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(strFullPath);
                this.ListOutputSub_SetCellValueBefore(strFullPath_Fix, nCurrentTreeLevel, IsDirectory, nRow);
                m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value = ex.Message;
            }
            catch (Exception exsub)
            {
                throw exsub;
            }
            finally
            {
                ReleaseLock_wbv();
                // The counter moves on even when writing the error row fails, so the next item
                // never overwrites it.
                m_ThreadParamFAD.wsInfo.IDX_RowCount++;
            }
        }

        protected override void CompleteOutputThread_Sub(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            // The stopwatch and timer stop when the worker finishes, so the elapsed time that
            // EndOutputStatus reports later ends here.
            m_outputStopwatch?.Stop();
            m_outputStatusTimer?.Stop();
            try
            {
                // Errors from completion handling are logged and shown as a warning instead of
                // being thrown.
                this.ThreadComplate(e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        protected override void DisplayComplete_OK(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            try
            {
                // The reverse lookup is built before the sort, because sorting moves the
                // permission columns that the map's keys refer to.
                OutputReverseLookup();
                if (m_ThreadParamFAD.IscheckBoxOutputAutholitySort)
                {
                    SortNtAccount();
                }
                // Links between permission headers and matrix rows are added after any sort.
                SetHyperLinkToCell();
                // e.Result holds the data row count that StartOutputThread_Sub stored.
                int nPathCount = (int)e.Result;
                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(437) + nPathCount.ToString() + TorvoLio_MessageManager.Message(438), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                DisplayComplete_FInaly_Sub();
            }
        }

        protected override void DisplayComplete_Cancel(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            try
            {
                // When reverse lookup was chosen, a cancelled run still gets its sheet, built from
                // the rows recorded before the cancel.
                OutputReverseLookup();
                if (m_ThreadParamFAD.IscheckBoxOutputAutholitySort)
                {
                    // After a cancel, sorting is offered only when it was asked for; hyperlinks
                    // are set only on that path.
                    if (TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(439) + Environment.NewLine + SEARCHACCOUNT, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        SortNtAccount();
                    }
                    SetHyperLinkToCell();
                }
                else
                {
                    TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(440), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            finally
            {
                DisplayComplete_FInaly_Sub();
            }
        }

        /// <summary>
        /// Returns the tab to its idle state: buttons and option groups are enabled again and the
        /// workbook view is shown; EndOutputStatus runs last, so when a stopwatch exists its
        /// completion text replaces the status text that DisplayComplete_FInaly_Sub has just
        /// cleared.
        /// </summary>
        protected override void DisplayComplete_FInaly(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            this.m_textBoxFullPah_Current.Focus();

            this.m_buttonOutputList.Enabled = true;
            this.m_buttonOutputCancel.Enabled = false;

            this.m_buttonOutputSave.Enabled = true;
            this.m_buttonOutputShowWorkbook.Enabled = true;
            m_groupBoxOption1.Enabled = true;
            m_groupBoxOption2.Enabled = true;
            m_groupBoxOption3.Enabled = true;
            DisplayComplete_FInaly_Sub();
            EndOutputStatus();
        }
        protected void DisplayComplete_FInaly_Sub()
        {
            // Shows the workbook again, puts the final row count in the count box and clears the
            // status text; the two DisplayComplete overrides also call it from their finally
            // blocks.
            m_wbv.Visible = true;
            m_sgformulaBar.Visible = true;
            m_textBoxOutputCount.Text = m_ThreadParamFAD.wsInfo.IDX_RowCount.ToString();
            m_textBoxFullPah_Current.Text = "";
        }

        protected void buttonOutputSave_Click_Sub(object sender, EventArgs e)
        {
            // The event log entry is written only when the dialog returns a path; an empty result
            // writes nothing.
            string strFilePath = TorvoLio_SpreadGearFuncWin.SaveFileDialog(this, m_wbv, "FileList");

            if (!string.IsNullOrEmpty(strFilePath))
            {
                string strEventLogText = TorvoLio_MessageManager.Message(1203) + Path.GetDirectoryName(strFilePath);
                strEventLogText = strEventLogText + "\r\n" + TorvoLio_MessageManager.Message(1204) + Path.GetFileName(strFilePath);

                FADEventLog.WriteEventLog(FADDefine.EVENT_0000000710_Save, strEventLogText);
            }
        }

        #endregion

        #region StartCommand
        /// <summary>
        /// Executes a command depending its type.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>true if the command is executed</returns>
        public bool ExecuteCommand(object obj)
        {
            // Only an output command returns true; a settings command is applied here and still
            // reported as unhandled.
            OutputAuthorityCommand outputAuthorityCommand = obj as OutputAuthorityCommand;
            if (outputAuthorityCommand != null)
            {
                ExecuteOutputAuthorityCommand(outputAuthorityCommand);
                return true;
            }
            GuiSettingCommand guiSettingCommand = obj as GuiSettingCommand;
            if (guiSettingCommand != null)
            {
                ExecuteGuiSettingCommand(guiSettingCommand);
                // Returns false even though the settings were applied, so derived classes still
                // handle the command.
                return false; // others must be handled by the child classes
            }
            return false;
        }

        /// <summary>
        /// Executes the OutputAuthorityCommand. (Synchronous)
        /// </summary>
        /// <param name="command"></param>
        private void ExecuteOutputAuthorityCommand(OutputAuthorityCommand command)
        {
            // Be sure to run the same code path as the UI.
            ExecuteGuiSettingCommand(command.Gui);
            // Click the Output button.
            OutputList();

            // Polls until DisplayComplete_FInaly enables the save button again, so the command
            // path blocks until the scan has finished.
            while (!m_buttonOutputSave.Enabled)
            {
                // If OutputList returns without starting a run, the save button stays enabled and
                // the loop ends at once.
                System.Threading.Thread.Sleep(100);
            }
            SaveSpreadSheet(command.OutputFilePath, command.OutputFileFormat);

            // Add the operation log.
            string strText = TorvoLio_MessageManager.Message(1203) + Path.GetDirectoryName(command.OutputFilePath);
            strText = strText + "\r\n" + TorvoLio_MessageManager.Message(1204) + Path.GetFileName(command.OutputFilePath);
            FADEventLog.WriteEventLog(FADDefine.EVENT_0000000710_Save, strText);
        }

        private void SaveSpreadSheet(string path, SpreadsheetGear.FileFormat fileFormat)
        {
            // Saves the first workbook of the view's set under its lock, creating the target
            // folder first when the path names one; a bare file name has no folder part and is
            // saved as given.
            m_wbv.GetLock();
            try
            {
                string strDirectory = System.IO.Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(strDirectory))
                {
                    System.IO.Directory.CreateDirectory(strDirectory);
                }
                m_wbv.ActiveWorkbookSet.Workbooks[0].SaveAs(path, fileFormat);
            }
            finally
            {
                m_wbv.ReleaseLock();
            }
        }

        private void ExecuteGuiSettingCommand(GuiSettingCommand command)
        {
            // Applies a command's settings to the output controls, from which OutputList then
            // reads them; the target path becomes the output folder and is also passed to
            // dgv_ListDGVAuthority.
            this.m_textBoxOutputFolderPath.Text = command.TargetDirectoryPath;
            this.dgv_ListDGVAuthority(command.TargetDirectoryPath);
            m_checkBoxOutputFile.Checked = command.CheckBoxOutputFile;
            m_checkBoxOutputTree.Checked = command.CheckBoxOutputTree;
            m_checkBoxOutputTimeStamp.Checked = command.CheckBoxOutputTimeStamp;
            m_checkBoxOutputSize.Checked = command.CheckBoxOutputSize;
            m_checkBoxOutputAutholity.Checked = command.CheckBoxOutputAutholity;
            m_checkBoxOutputShareFolder.Checked = command.CheckBoxOutputShareFolder;
            m_checkBoxOutputAutholitySort.Checked = command.CheckBoxOutputAutholitySort;
            m_checkBoxOutputUserMatrix.Checked = command.CheckBoxOutputUserMatrix;
            m_checkBoxOutputReverseLookup.Checked = command.CheckBoxOutputReverseLookup;
            m_checkBoxOutputReverseLookupInherited.Checked = command.CheckBoxOutputReverseLookupInherited;
            m_numericUpDownOutputTreeLevel.Value = command.NumericUpDownOutputTreeLevel;
            // Like the saved setting, the checkbox holds the opposite of the omit-inherited flag.
            m_checkBoxOutputInheritedOnly.Checked = !command.CheckBoxOutputOmitInherited;
            // Clamped to 1..MAX_COL_TREELEVEL to stay inside the NumericUpDown range.
            m_numericUpDownOutputKeepLevel.Value = Math.Max(1M, Math.Min(MAX_COL_TREELEVEL, command.NumericUpDownOutputKeepLevel));
        }
        #endregion

        #region 逆引き(NTAccount視点)
        private const int MIN_COL_TREELEVEL = 1;
        /// <summary>
        /// Account columns that received a reverse-lookup entry for the row being written;
        /// ListOutputSub_SetCellValue clears it at the start of each row.
        /// </summary>
        private readonly List<int> m_listReverseLookupColumnsOfRow = new List<int>();

        /// <summary>
        /// Set when the main sheet reached its row limit or the reverse-lookup sheet was cut short;
        /// OutputList resets it for each run.
        /// </summary>
        public bool IsOutputTruncated { get; private set; }

        /// <summary>
        /// 権限付与ごとに（行番号, Auth列）を逆引きマップへ登録する
        /// </summary>
        private void ReverseLookup_Add(int nRow, int nColumn_Auhtolity)
        {
            // Records that the account in this column holds a right on this row. The map is keyed
            // by sheet column and keeps each column's rows in a sorted set, so the sheet lists
            // them in row order and a row appears once even when an account has several rules on
            // one item.
            if (!m_ThreadParamFAD.IscheckBoxOutputReverseLookup)
            {
                return;
            }
            // Accounts in the overflow column are left out of the reverse lookup.
            if (nColumn_Auhtolity >= CONST_OUTPUT_EXCEL_COLUMN_Autholity + MAX_COL_AUTHOLITY)
            {
                return;
            }
            SortedSet<int> rows;
            if (!m_ThreadParamFAD.dicReverseLookup.TryGetValue(nColumn_Auhtolity, out rows))
            {
                rows = new SortedSet<int>();
                m_ThreadParamFAD.dicReverseLookup.Add(nColumn_Auhtolity, rows);
            }
            rows.Add(nRow);
            m_listReverseLookupColumnsOfRow.Add(nColumn_Auhtolity);
        }

        /// <summary>
        /// 逆引きシートを出力する
        /// </summary>
        private void OutputReverseLookup()
        {
            // Builds the reverse-lookup sheet from the map: one line per account and row, grouped
            // by account in header-text order and in row order within each account, with path,
            // type, permission text, grant, a deny mark and a link back to the row.
            if (!m_ThreadParamFAD.IscheckBoxOutputReverseLookup || m_ThreadParamFAD.dicReverseLookup == null)
            {
                return;
            }
            GetLock_wbv();
            try
            {
                SpreadsheetGear.IWorksheet workSheet = m_ThreadParamFAD.wsInfo.listWorkSheet;
                // A new worksheet is added to the main sheet's workbook and named from the message
                // table.
                SpreadsheetGear.IWorksheet workSheetReverseLookup = workSheet.Workbook.Worksheets.Add();
                workSheetReverseLookup.Name = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010091_ReverseLookup_SheetName);

                bool bInheritedToo = m_ThreadParamFAD.IscheckBoxOutputReverseLookupInherited;
                // Title and note texts depend on whether inherited rights are included.
                workSheetReverseLookup.Cells[0, 0].Value = TorvoLio_MessageManager.Message(bInheritedToo ? FADDefine.MESSAGE_0000010111_ReverseLookup_TitleInherited : FADDefine.MESSAGE_0000010092_ReverseLookup_Title);
                workSheetReverseLookup.Cells[0, 0].Font.Bold = true;

                workSheetReverseLookup.Cells[2, 0].Value = TorvoLio_MessageManager.Message(bInheritedToo ? FADDefine.MESSAGE_0000010112_ReverseLookup_NoteInherited : FADDefine.MESSAGE_0000010109_ReverseLookup_Note);

                // ヘッダー表示
                for (int i = 0; i < 9; i++)
                {
                    SpreadsheetGear.IRange cell = workSheetReverseLookup.Cells[3, i];
                    // Header texts use nine consecutive message numbers, so header i reads message
                    // No + i.
                    cell.Value = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010095_ReverseLookup_No + i);
                    cell.Font.Bold = true;
                    cell.Font.Color = System.Drawing.Color.White;
                    cell.Interior.Color = System.Drawing.Color.FromArgb(0x1F, 0x4E, 0x78);
                    cell.HorizontalAlignment = SpreadsheetGear.HAlign.Center;
                }

                // ユーザー/グループ名（FADシート8行目）順に整列
                List<KeyValuePair<string, int>> listColumn = new List<KeyValuePair<string, int>>();
                foreach (int nColumn_Auhtolity in m_ThreadParamFAD.dicReverseLookup.Keys)
                {
                    // Columns are collected by their header in row index 7; a column whose header
                    // cell is empty is left out.
                    object objAccount = workSheet.Cells[7, nColumn_Auhtolity].Value;
                    if (objAccount != null)
                    {
                        listColumn.Add(new KeyValuePair<string, int>(objAccount.ToString(), nColumn_Auhtolity));
                    }
                }
                // Sorted case-insensitively by the "account;full name" text.
                listColumn.Sort((a, b) => string.Compare(a.Key, b.Key, StringComparison.OrdinalIgnoreCase));

                // シート参照式の接頭辞
                string strSheetPrefix = "'" + workSheet.Name.Replace("'", "''").Replace("\"", "\"\"") + "'!";

                int nMaxRows = 1000000;
                int nRefRow = 4;
                bool bTruncated = false;
                foreach (KeyValuePair<string, int> pair in listColumn)
                {
                    string strUserValue = pair.Key;
                    string strUserLongName = "";
                    int nCut = strUserValue.IndexOf(";");
                    if (nCut >= 0)
                    {
                        strUserLongName = strUserValue.Substring(nCut + 1);
                        strUserValue = strUserValue.Substring(0, nCut);
                    }
                    foreach (int nRow in m_ThreadParamFAD.dicReverseLookup[pair.Value])
                    {
                        object objPermission = workSheet.Cells[nRow, pair.Value].Value;
                        // Rows whose cell for that account is empty are skipped.
                        if (objPermission == null)
                        {
                            continue;
                        }
                        string strPermission = objPermission.ToString();
                        string strGrant = GetReverseLookupGrant(strPermission);
                        // Without the inherited option, entries whose grant text is "none" are
                        // skipped.
                        if (!bInheritedToo && strGrant == TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010107_ReverseLookup_GrantNone))
                        {
                            continue;
                        }
                        // Data starts at row 4, so at most 999,996 entries fit before the
                        // 1,000,000-row limit.
                        if (nRefRow >= nMaxRows)
                        {
                            bTruncated = true;
                            break;
                        }
                        // Folder or file is read back from the main sheet's marker column of that
                        // row.
                        object objIsDirectory = workSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_IsDirectory].Value;
                        bool bIsDirectory = (objIsDirectory != null && objIsDirectory.ToString() == OUTPUT_SYMBOL_ISFOLDER);

                        // Entry numbers start at 1 on sheet row 4.
                        workSheetReverseLookup.Cells[nRefRow, 0].Value = (nRefRow - 3);
                        workSheetReverseLookup.Cells[nRefRow, 1].Value = strUserValue;
                        workSheetReverseLookup.Cells[nRefRow, 2].Value = strUserLongName;
                        workSheetReverseLookup.Cells[nRefRow, 3].Value = workSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileFullPath].Value;
                        workSheetReverseLookup.Cells[nRefRow, 4].Value = TorvoLio_MessageManager.Message(bIsDirectory ? FADDefine.MESSAGE_0000010104_ReverseLookup_Folder : FADDefine.MESSAGE_0000010105_ReverseLookup_File);
                        workSheetReverseLookup.Cells[nRefRow, 5].Value = strPermission;
                        workSheetReverseLookup.Cells[nRefRow, 6].Value = strGrant;
                        if (AuthorityText.HasDeny(strPermission))
                        {
                            workSheetReverseLookup.Cells[nRefRow, 7].Value = "○";
                        }
                        // Sheet rows are zero-based and A1 references one-based, so row 10 links
                        // to "A11".
                        string strRowRef = (nRow + 1).ToString();
                        // Example: main sheet List and row index 10 give
                        // =HYPERLINK("#'List'!A11",11).
                        workSheetReverseLookup.Cells[nRefRow, 8].Formula = "=HYPERLINK(\"#" + strSheetPrefix + "A" + strRowRef + "\"," + strRowRef + ")";
                        nRefRow++;
                    }
                    if (bTruncated)
                    {
                        break;
                    }
                }
                if (bTruncated)
                {
                    // When truncated, row 1 gets a red note with the limit, the run is flagged,
                    // and in command mode the note is printed too.
                    workSheetReverseLookup.Cells[1, 0].Value = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010093_ReverseLookup_MaxRowsNote) + nMaxRows;
                    workSheetReverseLookup.Cells[1, 0].Font.Color = System.Drawing.Color.Red;
                    IsOutputTruncated = true;
                    if (TorvoLio_UIMode.IsCUI)
                    {
                        Console.WriteLine(workSheetReverseLookup.Name + ": " + TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010093_ReverseLookup_MaxRowsNote) + nMaxRows);
                    }
                }

                int nHeaderRow = 3;
                // With no entries the last row is the header, so the filter still covers one row.
                int nLastRow = Math.Max(nRefRow - 1, nHeaderRow);

                // フィルター
                workSheetReverseLookup.Cells[nHeaderRow, 0, nLastRow, 8].AutoFilter();

                // 列幅
                int[] listWidth = new int[] { 7, 25, 18, 60, 10, 14, 16, 8, 10 };
                // Column widths are set through the row-0 cell of each column.
                for (int i = 0; i < 9; i++)
                {
                    workSheetReverseLookup.Cells[0, i].ColumnWidth = listWidth[i];
                }

                // 体裁
                if (nLastRow > nHeaderRow)
                {
                    workSheetReverseLookup.Cells[nHeaderRow + 1, 4, nLastRow, 8].HorizontalAlignment = SpreadsheetGear.HAlign.Center;
                    workSheetReverseLookup.Cells[nHeaderRow + 1, 5, nLastRow, 5].HorizontalAlignment = SpreadsheetGear.HAlign.Left;
                    SpreadsheetGear.IRange enableCell = workSheetReverseLookup.Cells[nHeaderRow + 1, 8, nLastRow, 8];
                    enableCell.Font.Color = System.Drawing.Color.Blue;
                    enableCell.Font.Underline = SpreadsheetGear.UnderlineStyle.Single;
                }
                workSheetReverseLookup.WindowInfo.ScrollRow = 0;
                workSheetReverseLookup.WindowInfo.ScrollColumn = 0;
                // Rows 0-3 are frozen, keeping title, notes and headers in view, and the main
                // sheet is selected again afterwards.
                workSheetReverseLookup.WindowInfo.SplitRows = nHeaderRow + 1;
                workSheetReverseLookup.WindowInfo.FreezePanes = true;
                workSheet.Select();
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with a reverse-lookup error message and the original as
                // inner exception.
                throw new Exception(TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000010094_ReverseLookup_ERR), ex);
            }
            finally
            {
                ReleaseLock_wbv();
            }
        }

        /// <summary>
        /// 権限テキストから付与アクセスを取り出す
        /// </summary>
        private string GetReverseLookupGrant(string strPermission)
        {
            // The grant part is parsed from the permission text and turned into its display text
            // by AuthorityText.
            return AuthorityText.GrantText(AuthorityText.GetGrant(strPermission));
        }

        private void SetHyperLinkToCell()
        {
            GetLock_wbv();
            try
            {
                if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
                {
                    // Matrix row order matches column order, so column N links to matrix row
                    // header+N.
                    for (int nColumn = 0; nColumn < m_ThreadParamFAD.htUserSids.Count; nColumn++)
                    {
                        SetHyperLinkToCell_Sub(m_ThreadParamFAD.wsInfo.listWorkSheet,
                                               7,
                                               CONST_OUTPUT_EXCEL_COLUMN_Autholity + nColumn,
                                               m_ThreadParamFAD.m_ThreadParamUserMatrix.wsInfo.listWorkSheet,
                                               m_ThreadParamFAD.m_ThreadParamUserMatrix.wsInfo.ntemplateHeaderRangeRowCount + nColumn,
                                               CONST_USERLIST_EXCEL_COLUMN_strNTAccount_LongName_Fixed);
                    }
                }
            }
            catch (Exception)
            {
                throw new Exception(TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000441_ERR));
            }
            finally
            {
                ReleaseLock_wbv();
            }
        }

        private void SetHyperLinkToCell_Sub(SpreadsheetGear.IWorksheet From_ws, int From_nRow, int From_nColumn,
            SpreadsheetGear.IWorksheet To_ws, int To_nRow, int To_nColumn)
        {
            // Links are made in both directions, so a permission header and its matrix cell each
            // lead to the other.
            TorvoLio_SpreadGearFunc.SetHyperLinkToCell(TorvoLio_SpreadGearFunc.TypeSetHyperLinkToCell.Cell,
                        From_ws, From_nRow, From_nColumn, To_ws, To_nRow, To_nColumn);
            TorvoLio_SpreadGearFunc.SetHyperLinkToCell(TorvoLio_SpreadGearFunc.TypeSetHyperLinkToCell.Cell,
                        To_ws, To_nRow, To_nColumn, From_ws, From_nRow, From_nColumn);
        }
        #endregion

        #region Getting all users matrix

        /// <summary>
        /// Worker hook for one account: with the matrix on it uses the uncached lookup of type
        /// Group_SID_Description_Member for the matrix row, otherwise the cached lookup is used for
        /// the column header. A failed lookup is logged in both cases.
        /// </summary>
        protected override void ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(TorvoLio_FormBase400_SpreadGear_CommonFunc.ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
            {
                classThreadDisplayGroupOrUser.torvolio_NTAccountProperty = TorvoLio_DirectoryGetNTAccountProperty.GetNTAccountPropertyByNTAccount(TorvoLio_DirectoryGetNTAccountProperty.TypeTorvoLio_NTAccountProperty.Group_SID_Description_Member,
                    classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed,
                    m_ThreadParamFAD.strServerName_FileRoot);
                if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
                {
                    string strMessageText = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000442_ERR) + classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed.value;
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", new Exception(strMessageText));
                    // With the user matrix on, an account that cannot be resolved is logged and
                    // left without properties.
                    return;
                }
            }
            else
            {
                classThreadDisplayGroupOrUser.torvolio_NTAccountProperty = TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByNTAccount_Cache(classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed, m_ThreadParamFAD.strServerName_FileRoot);
                if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
                {
                    string strMessageText = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000443_ERR) + classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed.value;
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", new Exception(strMessageText));
                }
            }
        }

        protected override void CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(TorvoLio_FormBase400_SpreadGear_CommonFunc.ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
        {
            //In : .strNTAccount_LongName_Fixed, .nColumn_Auhtolity, .torvolio_NTAccountProperty, param_ex 
            SetUserColumn_OF_FADSheet_OR_UserMatrixSheet(m_ThreadParamFAD.wsInfo, classThreadDisplayGroupOrUser, param_ex, FADConfig.fadConval.CLRRMV);

            if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
            {
                //In : .strNTAccount_LongName_Fixed, .torvolio_NTAccountProperty 
                m_ThreadParamFAD.m_ThreadParamUserMatrix.strNTAccount_LongName_Fixed = classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed;
                m_ThreadParamFAD.m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty;

                //Clone.  In: m_strServerName_Fixed
                m_ThreadParamFAD.m_ThreadParamUserMatrix.strServerName_Fixed = m_ThreadParamFAD.strServerName_Fixed;
                // Converts the sheet column back to the account index used for the matrix row.
                int nIndex = classThreadDisplayGroupOrUser.nColumn_Auhtolity - CONST_OUTPUT_EXCEL_COLUMN_Autholity;
                // Example: column 59 gives index 2, the matrix row for the third account, and the
                // matrix row counter then advances by one.
                this.UserMatrix_AddRow(nIndex);
                m_ThreadParamFAD.m_ThreadParamUserMatrix.wsInfo.IDX_RowCount++;
            }
        }
        #endregion

        protected override TorvoLio_SpreadGearThreadParam GetThreadParm()
        {
            // Gives the base class this run's parameters.
            return m_ThreadParamFAD;
        }
    }
}
