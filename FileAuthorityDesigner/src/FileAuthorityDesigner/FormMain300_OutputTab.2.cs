/*
 * Lists a folder tree into a worksheet on a background thread. Each folder or file gets one row
 * with its tree-level name, attributes, timestamps and sizes, plus one column per account holding
 * encoded permission symbols. OutputList copies the tab's options into the shared ThreadParam
 * snapshot m_ThreadParamFAD, resets the per-run caches and starts the thread.
 * StartOutputThread_Sub then writes the share rows and the root row, and recurses through
 * ListOutput_Sub_File, which calls ListOutputSub_SetCellValue for every entry under the workbook
 * lock. Folder listings and access rules are prefetched, and the batch lock is flushed before any
 * wait. The completion handlers build the reverse-lookup sheet, optionally sort account columns,
 * add links and restore the controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Security.AccessControl;
using System.Threading;
using System.Windows.Forms;
using Weldaria.Common.Object;
using Weldaria.Win.Class;
using Weldaria.Common.SpreadGear;
using SpreadsheetGear;
using Weldaria.Win.Forms;

namespace FileAuthorityDesigner
{
  /// <summary>
  /// Adds the output tab to the authority tab form. The UI thread (setup and completion) and the
  /// output thread (row writing) share the fields below, and every workbook access goes through
  /// GetLock_wbv and ReleaseLock_wbv.
  /// </summary>
  public class FormMain300_OutputTab : FormMain200_AuthorityTab
  {
    // 出力タブ
    // ★FormMain300_OutputTab 

    protected System.Windows.Forms.TextBox m_textBoxOutputCount;
    protected System.Windows.Forms.Button m_buttonOutputList;
    protected System.Windows.Forms.Button m_buttonOutputCancel;
    protected System.Windows.Forms.Button m_buttonOutputSave;
    protected System.Windows.Forms.NumericUpDown m_numericUpDownOutputTreeLevel;
    protected System.Windows.Forms.CheckBox m_checkBoxOutputFile;
    protected System.Windows.Forms.CheckBox m_checkBoxOutputAutholity;
    protected System.Windows.Forms.CheckBox m_checkBoxOutputAutholitySort;
    protected System.Windows.Forms.CheckBox m_checkBoxOutputSize;
    protected System.Windows.Forms.CheckBox m_checkBoxOutputTimeStamp;
    protected System.Windows.Forms.CheckBox m_checkBoxOutputTree;
    protected System.Windows.Forms.CheckBox m_checkBoxOutputUserMatrix;
    protected System.Windows.Forms.CheckBox m_checkBoxOutputShareFolder;
    protected System.Windows.Forms.CheckBox m_checkBoxOutputReverseLookup;
    protected System.Windows.Forms.CheckBox m_checkBoxOutputReverseLookupInherited;
    protected System.Windows.Forms.CheckBox m_checkBoxOutputInheritedOnly;
    protected System.Windows.Forms.Label m_labelOutputKeepLevel;
    protected System.Windows.Forms.NumericUpDown m_numericUpDownOutputKeepLevel;
    private System.Windows.Forms.ToolTip m_toolTipOutputOmitInherited;
    protected System.Windows.Forms.Button m_buttonOutputShowWorkbook;
    protected System.Windows.Forms.Label m_labelMaxTreeLevel;
    protected System.Windows.Forms.GroupBox m_groupBoxOption1;
    protected System.Windows.Forms.GroupBox m_groupBoxOption2;
    /// <summary>出力中に走査中のフォルダーを表示する。出力完了時に本文を消す</summary>
    protected System.Windows.Forms.TextBox m_textBoxFullPah_Current;

    /// <summary>
    /// Snapshot of the output options, filled by OutputList before the thread starts so the output
    /// thread does not read the controls. IscheckBoxOutputAutholity can still be switched off
    /// during the run by LicenceChecked.
    /// </summary>
    protected class ThreadParam : TorvoLio_SpreadGearThreadParam
    {
      /// <summary>
      /// Maximum depth to list. The root row is level 1, and ListOutput_Sub_File stops descending
      /// once the current level reaches this value, so 1 gives only the root row and 2 adds its
      /// direct children.
      /// </summary>
      public int nTreeLevel;
      /// <summary>上位N階層は継承も含めて常時出す</summary>
      public int nKeepLevel = 2;
      /// <summary>
      /// Root path taken from the output folder text box. The extended-length prefix is stripped
      /// before any path is written to a cell.
      /// </summary>
      public string strFullPath;
      public bool IscheckBoxOutputFile;
      public bool IscheckBoxOutputAutholity;
      public bool IscheckBoxOutputAutholitySort;
      public bool IscheckBoxOutputUserMatrix;
      public bool IscheckBoxOutputShareFolder;
      public bool IscheckBoxOutputReverseLookup;
      public bool IscheckBoxOutputReverseLookupInherited;
      /// <summary>
      /// True only when authority output is on and the "inherited only" box is unchecked. Rows
      /// whose rules are all inherited are then cleared when they lie deeper than nKeepLevel.
      /// </summary>
      public bool IsOmitInherited;
      /// <summary>
      /// Maps an account column to the sorted set of sheet rows that hold a rule for that account.
      /// It stays null unless reverse lookup was requested with authority output on.
      /// </summary>
      public Dictionary<int, SortedSet<int>> dicReverseLookup;
      public bool IscheckBoxOutputSize;
      public bool IscheckBoxOutputTimeStamp;
      public bool IscheckBoxOutputTree;
      public Weldaria.Common.Object.STRUCT_strServerName_FileRoot strServerName_FileRoot;
      /// <summary>
      /// Maps the original account name to its UserSid. Its Count is the offset of the next free
      /// account column, so the first account seen goes to column 57, the second to 58, and so on.
      /// </summary>
      public Hashtable htUserSids;
      public bool LicencePassed;
      public Weldaria.Common.Object.STRUCT_strServerName_Fixed strServerName_Fixed;
      /// <summary>
      /// Created only when the user matrix option is on. It shares the thread pool parameter of the
      /// main sheet and gets one row per account column.
      /// </summary>
      public ThreadParamUserList m_ThreadParamUserMatrix;
      public bool OwnerSettingDisplay;
    }
    /// <summary>
    /// Replaced by OutputList at every start. The completion handlers, the save path and the link
    /// code read it after the thread ends.
    /// </summary>
    protected ThreadParam m_ThreadParamFAD;

    // 出力Excelの列番号
    protected const int CONST_OUTPUT_EXCEL_COLUMN_Condition = 54;
    /// <summary>
    /// Tree-level name columns start here. Level n is written to column n-1, so levels 1 to 41 fill
    /// columns 0 to 40, just left of the full path column 41.
    /// </summary>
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
    /// First account column. Account k, counted in order of first appearance, goes to column 57+k,
    /// and row 7 of that column holds its "account;display name" header.
    /// </summary>
    protected const int CONST_OUTPUT_EXCEL_COLUMN_Autholity = 57;
    protected const int CONST_OUTPUT_EXCEL_COLUMN_FreezePane = 20;
    private const int MIN_COL_TREELEVEL = 1;
    private const int MAX_COL_TREELEVEL = 41;
    /// <summary>
    /// Cap on distinct account columns. Once htUserSids holds this many entries, every further new
    /// account is written to the shared overflow column 57+10000, which reverse lookup skips.
    /// </summary>
    private const int MAX_COL_AUTHOLITY = 10000;

    private System.Windows.Forms.GroupBox m_groupBoxOption3;
    /// <summary>
    /// Row geometry is learned once from the designer layout by InitOptionLayout, before any option
    /// control is moved.
    /// </summary>
    private int m_nOptionRow1Top;
    private int m_nOptionRowHeight;
    private int m_nOptionLabelOffset;
    private int m_nOptionNumericOffset;
    /// <summary>
    /// While set, checkBoxOutputAutholity_CheckedChanged_Sub returns at once, so other code can
    /// change the check without recomputing which dependent options are enabled.
    /// </summary>
    protected bool m_IsIgnorecheckBoxOutputAutholity_CheckedChanged;

    /// <summary>
    /// Written in the inheritance column when the rules are not protected and at least one of them
    /// is not inherited.
    /// </summary>
    private const string OUTPUT_SYMBOL_INFELLITANCEFLG_Diff = "Diff";
    /// <summary>
    /// Written in the inheritance column when the rules are protected, i.e. inheritance is off for
    /// that entry.
    /// </summary>
    private const string OUTPUT_SYMBOL_INFELLITANCEFLG_NInf = "NInf";
    private const int DISPLAY_OUTPUT_COUNTER_MOD = 10;
    /// <summary>
    /// Minimum spacing between two display posts of the same kind. PostOutputDisplay converts it to
    /// Stopwatch ticks.
    /// </summary>
    private const int POST_OUTPUT_DISPLAY_MILLISECONDS = 50;

    // 出力中の経過表示
    private Stopwatch m_outputStopwatch;
    /// <summary>
    /// Counts the items under the root on its own, so OutputStatusText can show a total and a
    /// remaining-time estimate once counting is complete.
    /// </summary>
    private ItemCounter m_outputCounter;
    private System.Windows.Forms.Timer m_outputStatusTimer;
    /// <summary>
    /// Counts every entry passed to ListOutputSub_SetCellValue, including rows later dropped by the
    /// omit-inherited rule. It is updated with Interlocked because the UI timer reads it.
    /// </summary>
    private long m_nOutputVisited;

    private const int REFLESHCOUNT = 10;
    private const string OUTPUT_SYMBOL_ISFOLDER = "F";

    // 逆引き一覧シートの行・列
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

    private const int CONST_USERLIST_EXCEL_COLUMN_strNTAccount_LongName_Fixed = 2;

    /// <summary>行数の上限に達して出力を打ち切ったか</summary>
    public bool IsOutputTruncated { get; private set; }

    /// <summary>
    /// Fixed path of the folder currently being listed, set on each entry into ListOutput_Sub_File.
    /// </summary>
    private string m_strFullPah_Current = "";
    /// <summary>
    /// OutputList replaces this instance on every run with one built for the chosen file and
    /// authority options.
    /// </summary>
    private FolderListPrefetcher m_folderListPrefetcher = new FolderListPrefetcher(true, false);
    /// <summary>
    /// Latest folder path for the progress text. The output thread writes it, and the posted UI
    /// callback and the status timer read it.
    /// </summary>
    private string m_strOutputCurrentPath = "";
    /// <summary>いま書いている行で逆引きに登録した列</summary>
    private readonly List<int> m_listReverseLookupColumnsOfRow = new List<int>();

    /// <summary>
    /// Creates the omit-inherited controls first, because the texts, tooltips and ApplyStyle_Output
    /// that follow refer to them. The layout step creates m_groupBoxOption3, whose title is set
    /// only after it.
    /// </summary>
    protected void Init_Output()
    {
      // 出力タブ展開時の画面初期化
      // ★FormMain300_OutputTab 

      CreateOmitInheritedControls();

      m_buttonOutputList.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(401);
      m_buttonOutputCancel.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000402_CANCEL);
      m_buttonOutputSave.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(403);
      // 表表示
      m_buttonOutputShowWorkbook.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(404);


      m_checkBoxOutputFile.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(405);
      m_checkBoxOutputTree.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(406);
      m_checkBoxOutputTimeStamp.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(407);
      m_checkBoxOutputSize.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(408);

      m_checkBoxOutputAutholity.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(409);
      m_checkBoxOutputAutholitySort.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(410);
      m_checkBoxOutputUserMatrix.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(411);
      m_checkBoxOutputShareFolder.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(412);
      m_checkBoxOutputReverseLookup.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(
        FADDefine.MESSAGE_0000010090_ReverseLookup);
      m_checkBoxOutputReverseLookupInherited.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(
        FADDefine.MESSAGE_0000010110_ReverseLookupInherited);

      m_checkBoxOutputInheritedOnly.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10293);
      m_labelOutputKeepLevel.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10294);
      m_toolTipOutputOmitInherited.SetToolTip(m_checkBoxOutputInheritedOnly, Weldaria.Common.Object.TorvoLio_MessageManager.Message(10297));
      m_toolTipOutputOmitInherited.SetToolTip(m_numericUpDownOutputKeepLevel, Weldaria.Common.Object.TorvoLio_MessageManager.Message(10297));

      // Sets the enabled states from the authority box's current check, which at this point
      // reflects the designer or config default.
      EnabledcheckBoxOutputAutholitySort();

      m_labelMaxTreeLevel.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(413);

      ApplyStyle_Output();

      m_groupBoxOption1.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10298);
      m_groupBoxOption2.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10299);
      m_groupBoxOption3.Text = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10300);
    }

    // 出力タブのデザイン
    private void ApplyStyle_Output()
    {
      // 出力タブも標準フォント
      Control parentOfButtons = m_buttonOutputList.Parent;
      // When UIStyle returns null, the parent panel keeps its current font.
      Font fontUI = UIStyle.GetUIFont(parentOfButtons.Font.SizeInPoints);
      if (fontUI != null)
      {
        parentOfButtons.Font = fontUI;
      }
      UIStyle.StyleButton(m_buttonOutputList, true);          // 出力（主） 
      UIStyle.StyleButton(m_buttonOutputCancel, false);       // 中断（副）
      UIStyle.StyleButton(m_buttonOutputSave, false);         // 保存（副）
      UIStyle.StyleButton(m_buttonOutputShowWorkbook, false); // 表表示（副）
      // 表表示ボタンは文言が収まる幅にして、保存ボタンの右に並べる
      m_buttonOutputShowWorkbook.Width = Math.Max(m_buttonOutputShowWorkbook.Width, m_buttonOutputShowWorkbook.PreferredSize.Width + 8);
      m_buttonOutputShowWorkbook.Left = m_buttonOutputSave.Right + 6;

      // 出力オプションを 3 グループに並べ替える
      InitOptionLayout();

      // グループ内は 3 段
      int nRowHeight = Math.Max(m_nOptionRowHeight, m_numericUpDownOutputTreeLevel.Height + 2);
      int nRow1Top = m_nOptionRow1Top;
      int nRow2Top = nRow1Top + nRowHeight;
      // 第 3 行（上位保持階層）が入る分だけグループ帯を伸ばす
      int nRow3Top = nRow2Top + nRowHeight;
      // Asks for three rows plus a 6-pixel margin. With rows of 25 starting at 17 that is
      // 17+25+25+25+6 = 98 pixels; FitOptionGroupHeight only ever grows the bands.
      FitOptionGroupHeight(nRow3Top + nRowHeight + 6);
      // ラベルは AutoSize = false とし、高さをチェックボックスと同じに固定する
      foreach (Label label in new Label[] { m_labelMaxTreeLevel, m_labelOutputKeepLevel })
      {
        label.AutoSize = false;
        label.TextAlign = ContentAlignment.MiddleLeft;
        // Both labels get the checkbox height, so topOf centres them the same way as the
        // checkboxes.
        label.Size = new Size(label.PreferredWidth, m_checkBoxOutputFile.Height);
      }
      // 行の中で垂直中心を揃えたときの Top
      Func<int, Control, int> topOf = (nRow, control) => nRow + (nRowHeight - control.Height) / 2;
      // グループ1（左）：出力対象の絞込み
      m_labelMaxTreeLevel.Location = new Point(6, topOf(nRow1Top, m_labelMaxTreeLevel) - 1);
      m_checkBoxOutputFile.Location = new Point(6, topOf(nRow2Top, m_checkBoxOutputFile));
      m_checkBoxOutputInheritedOnly.Location = new Point(6, topOf(nRow3Top, m_checkBoxOutputInheritedOnly));
      // The keep-level label sits 12 pixels right of the inherited-only checkbox's text, on the
      // same third row.
      m_labelOutputKeepLevel.Location = new Point(PreferredRight(m_checkBoxOutputInheritedOnly) + 12, topOf(nRow3Top, m_labelOutputKeepLevel) - 1);
      // Both numeric boxes share one left edge, 2 pixels past the wider of the two labels, so they
      // line up in a column.
      int nNumLeft = Math.Max(m_labelMaxTreeLevel.Right, m_labelOutputKeepLevel.Right) + 2;
      m_numericUpDownOutputTreeLevel.Location = new Point(nNumLeft, topOf(nRow1Top, m_numericUpDownOutputTreeLevel));
      m_numericUpDownOutputKeepLevel.Width = m_numericUpDownOutputTreeLevel.Width;
      m_numericUpDownOutputKeepLevel.TextAlign = m_numericUpDownOutputTreeLevel.TextAlign;
      m_numericUpDownOutputKeepLevel.Location = new Point(nNumLeft, topOf(nRow3Top, m_numericUpDownOutputKeepLevel));
      // Group 1 ends 6 pixels past the wider numeric box.
      m_groupBoxOption1.Width = Math.Max(m_numericUpDownOutputTreeLevel.Right, m_numericUpDownOutputKeepLevel.Right) + 6;

      // グループ2（中）：出力項目
      m_groupBoxOption2.Left = m_groupBoxOption1.Right + 6;
      m_checkBoxOutputTree.Location = new Point(6, topOf(nRow1Top, m_checkBoxOutputTree));
      m_checkBoxOutputTimeStamp.Location = new Point(6, topOf(nRow2Top, m_checkBoxOutputTimeStamp));
      m_checkBoxOutputSize.Location = new Point(6, topOf(nRow3Top, m_checkBoxOutputSize));
      // 権限（2 行目は字下げする）
      int nGroup2Right = Math.Max(PreferredRight(m_checkBoxOutputTree),
        Math.Max(PreferredRight(m_checkBoxOutputTimeStamp), PreferredRight(m_checkBoxOutputSize))) + 6;
      m_checkBoxOutputAutholity.Location = new Point(nGroup2Right, topOf(nRow1Top, m_checkBoxOutputAutholity));
      // Indented 14 pixels to show that sorting only applies under authority output.
      m_checkBoxOutputAutholitySort.Location = new Point(nGroup2Right + 14, topOf(nRow2Top, m_checkBoxOutputAutholitySort));
      m_groupBoxOption2.Width = Math.Max(PreferredRight(m_checkBoxOutputAutholity), PreferredRight(m_checkBoxOutputAutholitySort)) + 6;

      // グループ3（右）：逆引き・共有フォルダー・ユーザー権限一覧
      m_groupBoxOption3.Left = m_groupBoxOption2.Right + 6;
      m_checkBoxOutputReverseLookup.Location = new Point(6, topOf(nRow1Top, m_checkBoxOutputReverseLookup));
      // Indented 14 pixels because it only applies under reverse lookup.
      m_checkBoxOutputReverseLookupInherited.Location = new Point(6 + 14, topOf(nRow2Top, m_checkBoxOutputReverseLookupInherited));
      int nGroup3Right = Math.Max(
        PreferredRight(m_checkBoxOutputReverseLookup),
        PreferredRight(m_checkBoxOutputReverseLookupInherited)) + 6;
      m_checkBoxOutputShareFolder.Location = new Point(nGroup3Right, topOf(nRow1Top, m_checkBoxOutputShareFolder));
      m_checkBoxOutputUserMatrix.Location = new Point(nGroup3Right, topOf(nRow2Top, m_checkBoxOutputUserMatrix));
      m_groupBoxOption3.Width = Math.Max(
        PreferredRight(m_checkBoxOutputShareFolder),
        PreferredRight(m_checkBoxOutputUserMatrix)) + 6;
    }

    /// <summary>
    /// オプション帯を nHeight まで伸ばし、その下のコントロールを押し下げる
    /// </summary>
    private void FitOptionGroupHeight(int nHeight)
    {
      // Returns when the bands are already at least nHeight tall, so a repeated call neither
      // shrinks them nor pushes other controls twice.
      int nAdd = nHeight - m_groupBoxOption2.Height;
      if (nAdd <= 0)
      {
        return;
      }
      int nBottom = m_groupBoxOption2.Bottom;
      Control parent = m_groupBoxOption2.Parent;
      foreach (Control control in parent.Controls)
      {
        // The three bands are skipped here because they are grown below instead of moved.
        if (control == m_groupBoxOption1 || control == m_groupBoxOption2 || control == m_groupBoxOption3)
        {
          continue;
        }
        // Controls whose top is at or below the band bottom, with a 2-pixel tolerance, move down
        // by the same amount so they keep their gap.
        if (control.Top >= nBottom - 2)
        {
          control.Top += nAdd;
        }
      }
      m_groupBoxOption1.Height += nAdd;
      m_groupBoxOption2.Height += nAdd;
      m_groupBoxOption3.Height += nAdd;
      // オプション帯を伸ばした分、上下 SplitContainer の境を広げる
      if (parent.Parent is SplitContainer split)
      {
        // When the bands' panel sits in a SplitContainer, the splitter moves by the same amount so
        // the grown bands stay in view.
        split.SplitterDistance += nAdd;
      }
    }

    /// <summary>
    /// 出力オプションを 3 つのグループに並べ替える（初回のみ）
    /// </summary>
    private void InitOptionLayout()
    {
      // m_groupBoxOption3 doubles as the "already done" flag; it is null only before the first
      // call.
      if (m_groupBoxOption3 != null)
      {
        return;
      }
      // 整形前ならまだ元のレイアウトなので、ここで行高・ラベル補正・数値列の位置を習う
      m_nOptionRow1Top = m_checkBoxOutputFile.Top;
      // 行高は元レイアウトのチェックボックスの間隔とする
      m_nOptionRowHeight = m_checkBoxOutputSize.Top - m_checkBoxOutputFile.Top;
      // Recorded from the original layout before any control moves. For example, a file box at 20
      // and a size box at 42 give a row height of 22.
      m_nOptionLabelOffset = m_labelMaxTreeLevel.Top - m_checkBoxOutputSize.Top;
      m_nOptionNumericOffset = m_numericUpDownOutputTreeLevel.Top - m_checkBoxOutputSize.Top;
      // The first two bands grow by one row, and everything below them moves down by the same
      // amount, using the same rule as FitOptionGroupHeight.
      int nBottom = m_groupBoxOption2.Bottom;
      Control parent = m_groupBoxOption2.Parent;
      foreach (Control control in parent.Controls)
      {
        if (control == m_groupBoxOption1 || control == m_groupBoxOption2)
        {
          continue;
        }
        if (control.Top >= nBottom - 2)
        {
          control.Top += m_nOptionRowHeight;
        }
      }
      m_groupBoxOption1.Height += m_nOptionRowHeight;
      m_groupBoxOption2.Height += m_nOptionRowHeight;
      // オプション帯を伸ばした分、上下 SplitContainer の境を広げる
      if (parent.Parent is SplitContainer split)
      {
        split.SplitterDistance += m_nOptionRowHeight;
      }

      // 第 3 の帯（逆引き・共有フォルダー・ユーザー権限一覧）
      m_groupBoxOption3 = new GroupBox();
      m_groupBoxOption3.Top = m_groupBoxOption2.Top;
      m_groupBoxOption3.Height = m_groupBoxOption2.Height;
      parent.Controls.Add(m_groupBoxOption3);

      // グループ所属を整理する
      m_groupBoxOption1.Controls.Add(m_checkBoxOutputInheritedOnly);
      m_groupBoxOption1.Controls.Add(m_labelOutputKeepLevel);
      m_groupBoxOption1.Controls.Add(m_numericUpDownOutputKeepLevel);
      m_groupBoxOption2.Controls.Add(m_checkBoxOutputTree);
      m_groupBoxOption2.Controls.Add(m_checkBoxOutputTimeStamp);
      m_groupBoxOption2.Controls.Add(m_checkBoxOutputSize);
      m_groupBoxOption3.Controls.Add(m_checkBoxOutputReverseLookup);
      m_groupBoxOption3.Controls.Add(m_checkBoxOutputReverseLookupInherited);
      m_groupBoxOption3.Controls.Add(m_checkBoxOutputShareFolder);
      m_groupBoxOption3.Controls.Add(m_checkBoxOutputUserMatrix);
    }

    /// <summary>継承のみの行を省くオプション（チェックボックス・上位保持階層）のコントロールを作る</summary>
    private void CreateOmitInheritedControls()
    {
      // Creation happens once; later calls find the checkbox already set.
      if (m_checkBoxOutputInheritedOnly != null)
      {
        return;
      }
      m_checkBoxOutputInheritedOnly = new CheckBox();
      m_checkBoxOutputInheritedOnly.AutoSize = true;
      m_checkBoxOutputInheritedOnly.Top = m_checkBoxOutputReverseLookup.Top;
      // The box reads as "include inherited-only rows", so it is checked when the saved config
      // says not to omit them.
      m_checkBoxOutputInheritedOnly.Checked = !FADConfig.fadConval.CheckBoxOutputOmitInherited;
      // Toggling it recomputes whether the keep-level label and numeric box are enabled.
      m_checkBoxOutputInheritedOnly.CheckedChanged += delegate (object sender, EventArgs e) { EnabledcheckBoxOutputAutholitySort(); };

      m_labelOutputKeepLevel = new Label();
      m_labelOutputKeepLevel.AutoSize = true;
      // Initial tops copy the designer offset between the size box and its label or numeric box,
      // taken relative to the reverse-lookup-inherited row. ApplyStyle_Output later repositions
      // them.
      m_labelOutputKeepLevel.Top = m_checkBoxOutputReverseLookupInherited.Top + (m_labelMaxTreeLevel.Top - m_checkBoxOutputSize.Top);

      m_numericUpDownOutputKeepLevel = new NumericUpDown();
      m_numericUpDownOutputKeepLevel.Minimum = 1;
      m_numericUpDownOutputKeepLevel.Maximum = MAX_COL_TREELEVEL;
      m_numericUpDownOutputKeepLevel.Width = CONST_OUTPUT_EXCEL_COLUMN_CreationTime;
      m_numericUpDownOutputKeepLevel.Top = m_checkBoxOutputReverseLookupInherited.Top + (m_numericUpDownOutputTreeLevel.Top - m_checkBoxOutputSize.Top);
      // The saved keep level is clamped to 1..41, because assigning a Value outside Minimum and
      // Maximum throws.
      m_numericUpDownOutputKeepLevel.Value = Math.Max(1, Math.Min(MAX_COL_TREELEVEL, FADConfig.fadConval.NumericUpDownOutputKeepLevel));

      // Added to group 2 first; InitOptionLayout later moves them into group 1.
      m_groupBoxOption2.Controls.Add(m_checkBoxOutputInheritedOnly);
      m_groupBoxOption2.Controls.Add(m_labelOutputKeepLevel);
      m_groupBoxOption2.Controls.Add(m_numericUpDownOutputKeepLevel);

      m_toolTipOutputOmitInherited = new ToolTip();

      EnabledcheckBoxOutputAutholitySort();
    }

    /// <summary>チェックボックスの論理的な右端（余白込みの見た目幅）</summary>
    private static int PreferredRight(CheckBox checkBox)
    {
      // Uses PreferredSize so an AutoSize checkbox is measured by its text even before layout has
      // run.
      return checkBox.Left + checkBox.PreferredSize.Width;
    }

    /// <summary>
    /// 作業ワークブックを表示する（表表示ボタンのクリック処理）
    /// </summary>
    // ★FormMain300_OutputTab 
    protected void buttonOutputShowWorkbook_Click_Sub(object sender, EventArgs e)
    {
      TorvoLio_SpreadGearFuncWin.ShowWorkboook(this, m_wbv);
      FADEventLog.WriteEventLog(
        730,
        m_textBoxAutholityFolderPath.Text,
        ""
        );
    }

    /// <summary>
    /// 権限出力のチェック状態に応じて、関連オプションの有効・無効を切り替える
    /// </summary>
    private void EnabledcheckBoxOutputAutholitySort()
    {
      // Every option that refines authority output is disabled while authority is off. The
      // inherited variant also needs reverse lookup to be checked.
      m_checkBoxOutputAutholitySort.Enabled = m_checkBoxOutputAutholity.Checked;
      m_checkBoxOutputUserMatrix.Enabled = m_checkBoxOutputAutholity.Checked;
      m_checkBoxOutputShareFolder.Enabled = m_checkBoxOutputAutholity.Checked;
      m_checkBoxOutputReverseLookup.Enabled = m_checkBoxOutputAutholity.Checked;
      m_checkBoxOutputReverseLookupInherited.Enabled = m_checkBoxOutputAutholity.Checked && m_checkBoxOutputReverseLookup.Checked;
      // Null before CreateOmitInheritedControls has run.
      if (m_checkBoxOutputInheritedOnly != null)
      {
        m_checkBoxOutputInheritedOnly.Enabled = m_checkBoxOutputAutholity.Checked;
        // The keep level only matters when inherited-only rows are being omitted, that is, with
        // authority on and the inherited-only box unchecked.
        m_labelOutputKeepLevel.Enabled = m_numericUpDownOutputKeepLevel.Enabled = m_checkBoxOutputAutholity.Checked && !m_checkBoxOutputInheritedOnly.Checked;
      }
    }

    /// <summary>逆引きのチェック状態で「継承も含めて」欄の有効性を変える</summary>
    protected void checkBoxOutputReverseLookup_CheckedChanged(object sender, EventArgs e)
    {
      EnabledcheckBoxOutputAutholitySort();
    }

    protected void checkBoxOutputAutholity_CheckedChanged_Sub(object sender, EventArgs e)
    {
      // Lets code change the authority check without running the enable logic.
      if (m_IsIgnorecheckBoxOutputAutholity_CheckedChanged)
      {
        return;
      }
      EnabledcheckBoxOutputAutholitySort();
    }

    protected void checkBoxOutputFile_CheckedChanged_Sub(object sender, EventArgs e)
    {
      // ファイルを含まない場合、ファイルサイズを含むもチェック不可
      if (!m_checkBoxOutputFile.Checked)
      {
        m_checkBoxOutputSize.Checked = false;
      }
    }
    protected void checkBoxOutputSize_CheckedChanged_Sub(object sender, EventArgs e)
    {
      // Size needs files. If size is checked while files is off, a message is shown and the check
      // is undone; the resulting re-entry with Checked false does nothing.
      if (m_checkBoxOutputSize.Checked)
      {
        if (!m_checkBoxOutputFile.Checked)
        {
          TorvoLio_Message.Show(this,
            m_checkBoxOutputFile.Text + Weldaria.Common.Object.TorvoLio_MessageManager.Message(417),
            this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          m_checkBoxOutputSize.Checked = false;
        }
      }
    }

    protected void OutputList()
    {
      // Nothing starts while the workbook is shown in its own window; the helper shows the message
      // and returns true.
      if (TorvoLio_SpreadGearFuncWin.IfShowWorkboookThenErrorMessage(this))
      {
        return;
      }
      // Only GUI runs check the tree selection. No selection, or a node with image index 0, 6 or
      // 7, is refused with a message.
      if (!TorvoLio_UIMode.IsCUI)
      {
        if ((this.m_tvFolders.SelectedNode == null) ||
            (this.m_tvFolders.SelectedNode.ImageIndex == 0) ||
            (this.m_tvFolders.SelectedNode.ImageIndex == 6) ||
            (this.m_tvFolders.SelectedNode.ImageIndex == 7))
        {
          TorvoLio_Message.Show(this,
            Weldaria.Common.Object.TorvoLio_MessageManager.Message(418),
            this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          return;
        }
      }

      m_textBoxFullPah_Current.Focus();

      // Controls stay disabled during the run; DisplayComplete_FInaly enables them again.
      m_buttonOutputList.Enabled = false;
      m_buttonOutputCancel.Enabled = true;
      m_buttonOutputSave.Enabled = false;
      m_buttonOutputShowWorkbook.Enabled = false;
      m_groupBoxOption1.Enabled = false;
      m_groupBoxOption2.Enabled = false;
      m_groupBoxOption3.Enabled = false;

      // スレッド用パラメータの設定
      m_ThreadParamFAD = new ThreadParam();

      m_ThreadParamFAD.wsInfo = new TorvoLio_SpreadGearWorkSheetInfo();

      m_ThreadParamFAD.m_ThreadPoolParam = new ThreadPoolParam();

      m_ThreadParamFAD.strFullPath = this.m_textBoxOutputFolderPath.Text;
      m_ThreadParamFAD.nTreeLevel = int.Parse(this.m_numericUpDownOutputTreeLevel.Value.ToString());
      m_ThreadParamFAD.IscheckBoxOutputFile = this.m_checkBoxOutputFile.Checked;
      m_ThreadParamFAD.IscheckBoxOutputAutholity = this.m_checkBoxOutputAutholity.Checked;
      // Dependent options default to off and are set only in the authority branch below. Disabled
      // boxes that still show a check are therefore ignored.
      m_ThreadParamFAD.IscheckBoxOutputAutholitySort = false;
      m_ThreadParamFAD.IscheckBoxOutputUserMatrix = false;
      m_ThreadParamFAD.IscheckBoxOutputShareFolder = false;
      m_ThreadParamFAD.IscheckBoxOutputReverseLookup = false;
      m_ThreadParamFAD.IscheckBoxOutputReverseLookupInherited = false;
      m_ThreadParamFAD.dicReverseLookup = null;
      // Omission needs authority output, because inherited-only rows are detected from the access
      // rules.
      m_ThreadParamFAD.IsOmitInherited = m_checkBoxOutputAutholity.Checked && !m_checkBoxOutputInheritedOnly.Checked;
      m_ThreadParamFAD.nKeepLevel = (int)m_numericUpDownOutputKeepLevel.Value;

      // StartOutputStatus reads strFullPath, IscheckBoxOutputFile and nTreeLevel from the
      // snapshot, so it has to follow those assignments.
      StartOutputStatus();
      IsOutputTruncated = false;
      m_ThreadParamFAD.strServerName_FileRoot.value =
        Weldaria.Common.Object.TorvoLio_API_NetApi32.GetServerNameFromFullPah(m_ThreadParamFAD.strFullPath).value;

      // Authority is written for every row only with a valid licence; otherwise LicenceChecked
      // turns it off after the first rows.
      m_ThreadParamFAD.LicencePassed = false;
      // ライセンス状態
      if (PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus == PID.PIDCore.LIC_STATUS.VALID)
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
          // The dictionary is created only here, so a non-null dicReverseLookup means reverse
          // lookup is active.
          m_ThreadParamFAD.dicReverseLookup = new Dictionary<int, SortedSet<int>>();
        }
        if (m_checkBoxOutputUserMatrix.Checked)
        {
          m_ThreadParamFAD.IscheckBoxOutputUserMatrix = true;
          // The matrix parameter gets its own SID table and worksheet info, but reuses the licence
          // result and the thread pool parameter of the main sheet.
          m_ThreadParamFAD.m_ThreadParamUserMatrix = new ThreadParamUserList();
          m_ThreadParamFAD.m_ThreadParamUserMatrix.htUserSids = new Hashtable();
          m_ThreadParamFAD.m_ThreadParamUserMatrix.LicencePassed = m_ThreadParamFAD.LicencePassed;
          m_ThreadParamFAD.m_ThreadParamUserMatrix.IsDiplayPath = true;
          m_ThreadParamFAD.m_ThreadParamUserMatrix.IsDiplayDetail = true;
          m_ThreadParamFAD.m_ThreadParamUserMatrix.IsBoxUserMatrix = true;
          m_ThreadParamFAD.m_ThreadParamUserMatrix.IsContainComputer = true;
          m_ThreadParamFAD.m_ThreadParamUserMatrix.wsInfo = new TorvoLio_SpreadGearWorkSheetInfo();
          m_ThreadParamFAD.m_ThreadParamUserMatrix.m_ThreadPoolParam = m_ThreadParamFAD.m_ThreadPoolParam;
        }
      }
      m_ThreadParamFAD.IscheckBoxOutputSize = m_checkBoxOutputSize.Checked;
      m_ThreadParamFAD.IscheckBoxOutputTimeStamp = m_checkBoxOutputTimeStamp.Checked;
      m_ThreadParamFAD.IscheckBoxOutputTree = m_checkBoxOutputTree.Checked;

      // A new table each run, so account columns restart at 57.
      m_ThreadParamFAD.htUserSids = new Hashtable();
      m_ThreadParamFAD.strServerName_Fixed = Weldaria.Common.Object.TorvoLio_API_NetApi32.GetServerName_Fixed_FromFullPath(m_ThreadParamFAD.strFullPath);
      m_ThreadParamFAD.strServerName_FileRoot.value = Weldaria.Common.Object.TorvoLio_API_NetApi32.GetServerNameFromFullPah(m_ThreadParamFAD.strFullPath).value;
      m_ThreadParamFAD.OwnerSettingDisplay = FADConfig.fadConval.OwnerSettingDisplay;

      // SID→表示名のキャッシュは出力ごとに作り直す。
      // ドメインの表示名が変わった後も古い名前のまま残ってしまう
      SidNameCache.Clear();
      // オーナーのキャッシュも出力ごとに作り直す
      AccessFile.ClearOwnerCache();
      // LDAP 取得に失敗した記録も出力ごとに消す
      Weldaria.Common.Object.TorvoLio_DirectoryGetNTAccountProperty.ClearFailedLDAP();

      // 次フォルダーの中身（files・directories）を先回り取得する先読みキャッシュ
      m_folderListPrefetcher = new FolderListPrefetcher(
        m_ThreadParamFAD.IscheckBoxOutputFile, m_ThreadParamFAD.IscheckBoxOutputAutholity);
      // 前の出力中に取り下げられた表示更新要求の予約フラグを解除し、新しい出力を始める
      m_postingOutputCount.Reset();
      m_postingOutputPath.Reset();

      // スレッドのスパイクを軽減する
      ThreadPool.GetMinThreads(out int nMinWorkerThreads, out int nMinCompletionPortThreads);
      // Only raises the minimum worker count to 64, never lowers it, and keeps the completion-port
      // minimum unchanged.
      if (nMinWorkerThreads < 64)
      {
        ThreadPool.SetMinThreads(64, nMinCompletionPortThreads);
      }

      // 作業ワークブックを非表示, 作業ツールストリップボックスを非表示
      // 非表示にするとわずかながら速くなる
      m_wbv.Visible = false;
      m_sgformulaBar.Visible = false;

      // 出力スレッド起動
      StartOutputThread();
    }

    protected void OutputList_Cancel()
    {
      // Disabled at once so the request is made only once. The thread stops at its next
      // IsCancelOutputThread check.
      m_buttonOutputCancel.Enabled = false;
      CancelOutputThread();
    }

    /// <summary>
    /// 出力スレッドで実行される本体処理
    /// 指定フォルダー配下を一覧にしてワークシートへ書く
    /// </summary>
    protected override void StartOutputThread_Sub(TorvoLio_FormBase101_OutputThreadArgs e)
    {
      try
      {
        GC.Collect();

        // Phase timings accumulate per run and are logged at the end of the walk and after
        // post-processing.
        OutputTiming.Reset();
        // 雛形からワークブックを作る
        Weldaria.Common.SpreadGear.TorvoLio_SpreadGearFunc.SpreadGearHeaderCopy(
           m_wbv,                                                                  // ワークブック
           m_ThreadParamFAD.wsInfo,                                                // ワークシート情報
           TorvoLio_SpreadGearFuncWin.TemplatePath(Weldaria.Common.Object.TorvoLio_MessageManager.Message(420)),           // 出力Excel雛形のファイル名
           CONST_OUTPUT_EXCEL_COLUMN_FreezePane,                                   // フリーズペイン
           ProcType_SpreadGearHeaderCopy.WorkbooksClose_AddNewSheetToAddNewWorkbook,  // 
           Weldaria.Common.Object.TorvoLio_MessageManager.Message(419)                       // 出力したExcelのシート名
           );

        GetLock_wbv();
        // データワークシートのセル記入（出力条件）
        try
        {
          // Output conditions go to rows 0 to 2 of the condition column: the root path without the
          // extended prefix, the start time and the tree level.
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[0, CONST_OUTPUT_EXCEL_COLUMN_Condition].Value = Weldaria.Common.Object.TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(m_ThreadParamFAD.strFullPath);
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[1, CONST_OUTPUT_EXCEL_COLUMN_Condition].Value = DateTime.Now;
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[2, CONST_OUTPUT_EXCEL_COLUMN_Condition].Value = m_ThreadParamFAD.nTreeLevel;
          // 継承のみの行を省くときは、上位保持階層も条件として書く
          if (m_ThreadParamFAD.IsOmitInherited)
          {
            // The keep level is written as a fourth condition only when rows are being omitted.
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[3, CONST_OUTPUT_EXCEL_COLUMN_FileCount].Value = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10295);
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[3, CONST_OUTPUT_EXCEL_COLUMN_Condition].Value = m_ThreadParamFAD.nKeepLevel;
          }

          // 出力したコンピューター・ドメインとバージョン
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[0, 28].Value = TorvoLio_Directory.GetThisPC_Machine_ShortName().value;
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[1, 28].Value = TorvoLio_Directory.GetThisPC_Domain_ShortName().value;
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[1, 2].Value = "(Ver. " + Application.ProductVersion + ")";
        }
        finally
        {
          ReleaseLock_wbv();
        }

        // ユーザー権限一覧のスレッドパラメータをセット
        if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
        {
          // The user matrix sheet is prepared before the walk, because the account callbacks add
          // matrix rows while rows are being written.
          Init_SpreadGearManager_UserMatrix(
            m_ThreadParamFAD.m_ThreadParamUserMatrix,
            m_ThreadParamFAD.strServerName_Fixed,
            1000000m,
            ProcType_SpreadGearHeaderCopy.AddSheetToActiveWorkbook,
            m_ThreadParamFAD.strServerName_FileRoot
            );
        }
        // The counter starts at 0 and counts data rows; the sheet row is IDX_RowCount plus
        // ntemplateHeaderRangeRowCount.
        m_ThreadParamFAD.wsInfo.IDX_RowCount = 0;

        // The workbook set is detached from the view and a batch lock is held for the whole walk.
        // Code that may wait calls FlushBatchLock_wbv first to release the batch ownership.
        DetachWorkbookSet_wbv();
        BeginBatchLock_wbv();
        // 共有フォルダーの行を先に書く
        ListOutput_Sub_ShareFolder(m_ThreadParamFAD.strFullPath);

        // 指定フォルダー自身の行と、その配下
        FolderFileSize folderFileSize = new FolderFileSize(m_ThreadParamFAD.wsInfo.IDX_RowCount);


        // The root row uses an empty parent, so its name cell shows the full path. It has level 1,
        // and it is a folder only if the path exists as a directory.
        ListOutputSub_SetCellValue("", m_ThreadParamFAD.strFullPath, 1, Directory.Exists(TorvoLio_File.GetFullPathFix(m_ThreadParamFAD.strFullPath, true)), folderFileSize, null, null);
        // Children are written at level 2, and recursion continues while the level is below
        // nTreeLevel.
        ListOutput_Sub_File(m_ThreadParamFAD.strFullPath, 1,folderFileSize);


        // 指定フォルダーのサイズ

        if (m_ThreadParamFAD.IscheckBoxOutputSize)
        {
          // The root's totals are written last, after every subtree has added its totals to it.
          ListOutputSub_SetCellValueFoderFileSize_FoderFileCount(folderFileSize);
        }

        folderFileSize = null;
        EndBatchLock_wbv();
        AttachWorkbookSet_wbv();
        FADLog.Summary(OutputTiming.WalkText());

        // The row count becomes the thread result and is shown in the completion message.
        e.Result = m_ThreadParamFAD.wsInfo.IDX_RowCount;

      }
      catch (Exception ex)
      {
        EndBatchLock_wbv();
        AttachWorkbookSet_wbv();
        // Errors are reported on the UI thread through CallBackError.
        TorvoLio_Dispatcher.Invoke(this, delegate () { CallBackError(ex); });
      }
      finally
      {
        EndBatchLock_wbv();
        AttachWorkbookSet_wbv();
      }
    }

    /// <summary>
    /// NTアカウントのセルと列でソート処理を行う
    /// </summary>
    private void SortNtAccount()
    {
      try
      {
        //　横が空欄の列　を探す
        int lend = SpreadGearFunc.GetColumnEnd(m_ThreadParamFAD.htUserSids, CONST_OUTPUT_EXCEL_COLUMN_Autholity, MAX_COL_AUTHOLITY);
        // ソート実施
        SpreadGearFunc.SortNtAccount(
          m_wbv,
          m_ThreadParamFAD.wsInfo,
          SpreadsheetGear.SortOrientation.Columns,
          5,
          CONST_OUTPUT_EXCEL_COLUMN_Autholity,
          lend
          );
      }
      catch (Exception ex)
      {
        // Sort failures are wrapped with a localized message and the original exception.
        throw new Exception(
          Weldaria.Common.Object.TorvoLio_MessageManager.Message(421), ex);
      }

      // ユーザー権限一覧のソート
      if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
      {
        SortNtAccount_UserMatrix(true);
      }
    }

    /// <summary>
    /// 共有フォルダの情報をワークシートへ記入
    /// </summary>
    /// <param name="strFullPath"></param>
    private void ListOutput_Sub_ShareFolder(string strFullPath)
    {
      // Writes no rows when the share option is off.
      if (!m_ThreadParamFAD.IscheckBoxOutputShareFolder)
      {
        return;
      }
      GetLock_wbv();
      int nResultRow = 0;
      // The share block starts at the next free row.
      int nRow = m_ThreadParamFAD.wsInfo.IDX_RowCount + m_ThreadParamFAD.wsInfo.ntemplateHeaderRangeRowCount;

      try
      {
        // パスがＰＣ（コンピータ）から始まるときは、ＰＣ上のすべての共有フォルダを出力する
        if (TorvoLio_API_NetApi32.IsThisPC_FullPath(strFullPath))
        {
          // The label goes in column 0 of the first share row, because nRow is recomputed to the
          // same row before the first share is written.
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, 0].Value = Weldaria.Common.Object.TorvoLio_MessageManager.Message(422);
          Hashtable htThisPC_Shares = ShareFolder.GetThisPC_Shares();
          if (htThisPC_Shares != null)
          {
            Weldaria.Common.Object.STRUCT_strServerName_Original strServerName_Original;
            strServerName_Original.value = Weldaria.Common.Object.TorvoLio_Directory.GetThisPC_Machine_ShortName().value;
            foreach (DictionaryEntry de in htThisPC_Shares)
            {
              // Recomputed for each share so every share takes the next row.
              nRow = m_ThreadParamFAD.wsInfo.IDX_RowCount + m_ThreadParamFAD.wsInfo.ntemplateHeaderRangeRowCount;
              ListOutput_Sub_ShareFolder_Sub(nRow, strServerName_Original, de.Key.ToString(), de.Value.ToString());
              m_ThreadParamFAD.wsInfo.IDX_RowCount++;
              nResultRow++;
            }
          }
        }
        else
        {
          // 特定のフォルダ配下の場合は、選択中の共有フォルダのみを出力する
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, 0].Value = Weldaria.Common.Object.TorvoLio_MessageManager.Message(423);
          nRow = m_ThreadParamFAD.wsInfo.IDX_RowCount + m_ThreadParamFAD.wsInfo.ntemplateHeaderRangeRowCount;

          Weldaria.Common.Object.TorvoLio_API_NetApi32.STRUCT_NetSharePath netSharePath = TorvoLio_API_NetApi32.GetNetSharePath(strFullPath);
          ListOutput_Sub_ShareFolder_Sub(nRow, netSharePath.strServerName_Original, netSharePath.strNetName, netSharePath.strNetPath);
          m_ThreadParamFAD.wsInfo.IDX_RowCount++;
          nResultRow++;
        }
      }
      catch (Exception ex)
      {
        // The lock is released while the error row is written, because
        // ListOutputSub_SetCellValueOnError takes the lock itself. It is taken again so the
        // release in finally stays paired.
        ReleaseLock_wbv();
        try
        {
          string strMsg = Weldaria.Common.Object.TorvoLio_MessageManager.Message(424);
          Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMsg, ex);
          ListOutputSub_SetCellValueOnError(strFullPath, 0, true, new Exception(strMsg + ex.Message));
        }
        catch { }
        GetLock_wbv();
      }
      finally
      {
        try
        {
          // 共有フォルダの行の下に罫線を引く（下線太線青）
          SpreadsheetGear.IBorder border = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, 0, nRow, CONST_OUTPUT_EXCEL_COLUMN_Autholity + MAX_COL_AUTHOLITY].Borders[SpreadsheetGear.BordersIndex.EdgeBottom];
          border.LineStyle = SpreadsheetGear.LineStyle.Continuous; //連続線 
          border.Weight = SpreadsheetGear.BorderWeight.Thick;
          border.Color = (SpreadsheetGear.Drawing.Color)System.Drawing.Color.Blue;


          // With no share rows, the label row is still used up and marked in the information
          // column, so folder rows start below it.
          if (nResultRow == 0)
          {
            m_ThreadParamFAD.wsInfo.IDX_RowCount++;
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value =
              Weldaria.Common.Object.TorvoLio_MessageManager.Message(425);
          }
        }
        catch { }
        ReleaseLock_wbv();
      }
    }
    /// <summary>
    /// 共有フォルダ1件の行（パス・共有名・共有のアクセス権）を記入
    /// </summary>
    private void ListOutput_Sub_ShareFolder_Sub(int nRow, Weldaria.Common.Object.STRUCT_strServerName_Original strServerName_Original, string strNetName, string strNetPath)
    {
      // 共有フォルダのパス
      m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileFullPath].Value = strNetPath;
      // 共有名
      m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileName].Value = strNetName;
      // With authority output on, the licence row limit is applied first, and it can switch
      // authority off for later rows. Without authority, only the guidance text is appended to the
      // information cell.
      if (m_ThreadParamFAD.IscheckBoxOutputAutholity)
      {
        LicenceChecked();
      }
      else
      {
        // 権限を出力しない場合は、情報欄に案内を書いて終える
        IRange range = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
        // Appends to any text already in the cell; a null value becomes an empty string.
        range.Value =
            range.Value?.ToString()
            + Weldaria.Common.Object.TorvoLio_MessageManager.Message(10054)
            + Weldaria.Common.Object.TorvoLio_MessageManager.Message(10053)
            + Weldaria.Common.Object.TorvoLio_MessageManager.Message(10055)
            + System.Environment.NewLine
            + Weldaria.Common.Object.TorvoLio_MessageManager.Message(415)
            + "10"
            + Weldaria.Common.Object.TorvoLio_MessageManager.Message(416);
        return;
      }

      Weldaria.Common.Object.TorvoLio_API_Advapi32.STRUCT_ACE[] ace_s = TorvoLio_API_NetApi32.NetShareGetInfo_DACL(strServerName_Original, strNetName);
      // A null result means the share's DACL could not be read; the row keeps its path and name
      // plus a message.
      if (ace_s == null)
      {
        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value = Weldaria.Common.Object.TorvoLio_MessageManager.Message(444);
        return;
      }


      foreach (Weldaria.Common.Object.TorvoLio_API_Advapi32.STRUCT_ACE ace in ace_s)
      {
        Weldaria.Common.Object.TorvoLio_API_Advapi32.STRUCT_ACE ace2 = ace;
        Weldaria.Common.Object.STRUCT_strNTAccount_LongName_Original strNTAccount_LongName_Original;
        // An empty account name is replaced with a message text, so the rule still gets a column.
        if (ace2.strNTAccount_LongName_Original.value == "")
        {
          strNTAccount_LongName_Original.value = Weldaria.Common.Object.TorvoLio_MessageManager.Message(426);
        }
        else
        {
          strNTAccount_LongName_Original = ace2.strNTAccount_LongName_Original;
        }

        int nColumn_Autholity = ListOutputSub_SetCellValueNTAccount(strNTAccount_LongName_Original);

        // アクセスコントロール記入
        string strAccount = "";
        // Share rights are reduced to the strongest of F, M and R. FullControl is tested first
        // because its mask also contains the Modify and Read bits. A mask containing none of them
        // leaves the letter empty.
        if ((ace2.fileSystemRights & FileSystemRights.FullControl) == FileSystemRights.FullControl) { strAccount = "F"; }
        else if ((ace2.fileSystemRights & FileSystemRights.Modify) == FileSystemRights.Modify) { strAccount = "M"; }
        else if ((ace2.fileSystemRights & FileSystemRights.Read) == FileSystemRights.Read) { strAccount = "R"; }

        // Windows ACE type 0 is an allow entry and gives "+"; any other type gives "-". For
        // example, a Modify allow becomes "M+".
        if ((byte)ace2.aceType == 0) { strAccount += "+"; }
        else { strAccount += "-"; }

        // A later ACE for the same account on the same row overwrites this cell.
        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, nColumn_Autholity].Value = strAccount;

      }
    }

    /// <summary>
    /// AccessRulePrefetcher から nIndex 番目の読込結果を受け取る。
    /// まだ読めていなければ、待つ前にバッチの専有を吐き出す
    /// </summary>
    private AccessRulePrefetcher.Loaded TakePrefetched(AccessRulePrefetcher prefetcher, int nIndex)
    {
      // A null prefetcher gives null, which makes ListOutputSub_SetCellValue load the rules
      // itself.
      if (prefetcher == null)
      {
        return null;
      }
      if (!prefetcher.IsLoaded(nIndex))
      {
        // Take may block until the read finishes, so the batch is flushed first.
        FlushBatchLock_wbv();
      }
      return prefetcher.Take(nIndex);
    }

    /// <summary>
    /// 指定のフォルダ配下の「ファイル」を一覧化する。  IscheckBoxOutputFile
    /// 指定のフォルダ配下の「フォルダ」を一覧化する。 再帰処理
    /// </summary>
    /// <param name="strFullPath"></param>
    /// <param name="nCurrentTreeLevel"></param>
    /// <param name="folderFileSize_Parent">配下のサイズ・件数を集計する親フォルダーの集計</param>
    private void ListOutput_Sub_File(string strFullPath, int nCurrentTreeLevel, FolderFileSize folderFileSize_Parent)
    {
      // Depth guard. At nTreeLevel 3, a call for a level-3 folder returns without listing it.
      if (nCurrentTreeLevel >= m_ThreadParamFAD.nTreeLevel)
      {
        return;
      }

      // Entries found here belong one level below strFullPath.
      nCurrentTreeLevel++;
      m_strFullPah_Current = TorvoLio_File.GetFullPathFix(strFullPath, true);
      string strFolderFix = m_strFullPah_Current;

      // 先読みがまだ済んでいなければ、待つ前にバッチの専有を吐き出す
      long lStart = OutputTiming.Start();
      // Take blocks until the listing is read, so the batch is flushed first when it is not ready
      // yet.
      if (!m_folderListPrefetcher.IsLoaded(strFolderFix))
      {
        FlushBatchLock_wbv();
      }
      FolderListPrefetcher.Listing folderListing = m_folderListPrefetcher.Take(strFolderFix);
      OutputTiming.Add(OutputTiming.Phase.List, lStart);

      // ファイル一覧
      if (m_ThreadParamFAD.IscheckBoxOutputFile)
      {
        string[] fixPath = null;
        try
        {
          // フォルダー列挙の失敗（アクセス拒否）は列挙ノード全体を止めない
          if (folderListing.filesException != null)
          {
            throw folderListing.filesException;
          }
          System.IO.FileInfo[] fileInfo = folderListing.files;
          // Paths are joined to the fixed folder path, so they keep the fixed form used by the
          // prefetchers.
          fixPath = Array.ConvertAll(fileInfo, delegate (System.IO.FileInfo f) { return Path.Combine(strFolderFix, f.Name); });
          // A per-folder rule prefetcher is made only for authority output, and is fed the
          // listing's file infos and any rule loads the listing already started.
          AccessRulePrefetcher prefetcher = m_ThreadParamFAD.IscheckBoxOutputAutholity ? new AccessRulePrefetcher(fixPath, false, fileInfo, folderListing.fileLoads) : null;
          int nIndex = 0;
          foreach (string strPath in fixPath)
          {
            // Cancelling returns before subfolders are listed; the caller's loop also checks
            // before its next entry.
            if (IsCancelOutputThread())
            {
              return;
            }
            AccessRulePrefetcher.Loaded loaded = TakePrefetched(prefetcher, nIndex);
            nIndex++;
            // nIndex was already incremented, so fileInfo[nIndex - 1] is the FileInfo for strPath.
            ListOutputSub_SetCellValue(strFullPath, strPath, nCurrentTreeLevel, false, folderFileSize_Parent, loaded, fileInfo[nIndex - 1]);
          }
        }
        catch (Exception eFile)
        {
          string strMsg = Weldaria.Common.Object.TorvoLio_MessageManager.Message(427);
          Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMsg, eFile);
          ListOutputSub_SetCellValueOnError(strFullPath, nCurrentTreeLevel, true, new Exception(strMsg + eFile.Message));
        }
      }

      string[] variablePath = null;
      try
      {
        // フォルダー列挙の失敗（アクセス拒否）は列挙ノード全体を止めない
        if (folderListing.directoriesException != null)
        {
          throw folderListing.directoriesException;
        }
        System.IO.DirectoryInfo[] dirInfo = folderListing.directories;
        variablePath = Array.ConvertAll(dirInfo, delegate (System.IO.DirectoryInfo d) { return Path.Combine(strFolderFix, d.Name); });
        // True only if these subfolders' children will be listed. With nTreeLevel 3 it is true at
        // level 2 and false at level 3.
        bool needAhead = nCurrentTreeLevel < m_ThreadParamFAD.nTreeLevel;
        AccessRulePrefetcher prefetcher = m_ThreadParamFAD.IscheckBoxOutputAutholity ? new AccessRulePrefetcher(variablePath, true, dirInfo, folderListing.directoryLoads) : null;
        int nIndex = 0;
        foreach (string nextStrFullPath in variablePath)
        {
          if (IsCancelOutputThread())
          {
            return;
          }
          // Receives the current counter, which is the row this subfolder is about to take.
          FolderFileSize folderFileSize = new FolderFileSize(m_ThreadParamFAD.wsInfo.IDX_RowCount);
          // 深さ制限に達していなければ、この先のフォルダーの一覧を先読みしておく
          if (needAhead)
          {
            // Starts listings for the current subfolder and up to LOOKAHEAD more. If LOOKAHEAD
            // were 3, index 4 would start subfolders 4 through 7.
            for (int nAhead = nIndex; nAhead < variablePath.Length && nAhead <= nIndex + FolderListPrefetcher.LOOKAHEAD; nAhead++)
            {
              m_folderListPrefetcher.Start(TorvoLio_File.GetFullPathFix(variablePath[nAhead], true));
            }
          }
          AccessRulePrefetcher.Loaded loaded = TakePrefetched(prefetcher, nIndex);
          nIndex++;
          long lPath = OutputTiming.Start();
          // The progress text shows the folder being listed, not the subfolder.
          DisaplyOutputFullPaht_Current(strFullPath);
          OutputTiming.Add(OutputTiming.Phase.UiPath, lPath);
          // The folder's row is written before its contents, so rows come out in depth-first order
          // with each folder above its children.
          ListOutputSub_SetCellValue(strFullPath, nextStrFullPath, nCurrentTreeLevel, true, folderFileSize, loaded, dirInfo[nIndex - 1]);
          // The folder's own FolderFileSize is passed on, so its files and its own row count into
          // it.
          ListOutput_Sub_File(nextStrFullPath, nCurrentTreeLevel, folderFileSize);
          if (m_ThreadParamFAD.IscheckBoxOutputSize)
          {
            // Child totals are added into the parent, and the child's row gets its totals now that
            // its subtree is finished. Totals thus move up one level per return.
            folderFileSize_Parent.Add(folderFileSize);
            ListOutputSub_SetCellValueFoderFileSize_FoderFileCount(folderFileSize);
          }
          folderFileSize = null;
        }
      }
      catch (Exception eFold)
      {
        string strMsg = Weldaria.Common.Object.TorvoLio_MessageManager.Message(428);
        Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMsg, eFold);
        ListOutputSub_SetCellValueOnError(strFullPath, nCurrentTreeLevel, true, new Exception(strMsg + eFold.Message));
      }
    }

    private void ListOutputSub_SetCellValueFoderFileSize_FoderFileCount(FolderFileSize folderFileSize)
    {
      // -1 marks a folder whose row was dropped by the omit-inherited rule, so no totals are
      // written for it.
      if (folderFileSize.m_nRowCount < 0)
      {
        return;
      }
      // フォルダの行番号とテンプレート追加行数の加算をしておく
      int nRow = folderFileSize.m_nRowCount + m_ThreadParamFAD.wsInfo.ntemplateHeaderRangeRowCount;
      GetLock_wbv();
      try
      {
        // 中止されたときは、集計値の代わりに Cancel を書く
        if (IsCancelOutputThread())
        {
          // A cancelled walk has partial totals, so "Cancel" is written instead of numbers.
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FolderLength].Value = "Cancel";
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FolderCount].Value = "Cancel";
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileCount].Value = "Cancel";
        }
        else
        {
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FolderLength].Value = folderFileSize.m_lFolderSize;
          // The folder's own row counts itself, so 1 is subtracted. A folder with two empty
          // subfolders reaches 1+1+1 = 3 and shows 2.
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
    /// ライセンス未認証のときは、一定行数を超えたら権限の出力を止める
    /// </summary>
    private void LicenceChecked()
    {
      // 9行まではライセンスが未認証でもアクセスコントロールを記入
      if (!m_ThreadParamFAD.LicencePassed && (m_ThreadParamFAD.wsInfo.IDX_RowCount >= 9))
      {
        m_ThreadParamFAD.IscheckBoxOutputAutholity = false;
      }
    }

    /// <summary>
    /// ファイルまたはフォルダー1件の行をワークシートへ記入する
    /// </summary>
    /// <param name="strFullPath_Parent"></param>
    /// <param name="strFullPath"></param>
    /// <param name="nCurrentTreeLevel"></param>
    /// <param name="IsDirectory"></param>
    private void ListOutputSub_SetCellValue(string strFullPath_Parent, string strFullPath, int nCurrentTreeLevel, bool IsDirectory, FolderFileSize folderFileSize_Parent, AccessRulePrefetcher.Loaded loaded = null, System.IO.FileSystemInfo fileSystemInfo = null)
    {
      // Writes one entry at the current counter, section by section under the workbook lock. A
      // failure in one section is appended to the information column and the next section still
      // runs. The finally block then either drops the row (omit inherited) or advances the
      // counter.
      long lRow = OutputTiming.Start();
      int nStartRow = m_ThreadParamFAD.wsInfo.IDX_RowCount + m_ThreadParamFAD.wsInfo.ntemplateHeaderRangeRowCount;
      bool IsInheritedOnly = false;
      int nTreeLevelColumn = -1;
      // 一覧の総走査数（経過表示に使う）
      Interlocked.Increment(ref m_nOutputVisited);
      // この行に写した「逆引き対象の列」。行を捨てたときに取下げに使う
      m_listReverseLookupColumnsOfRow.Clear();

      long lLock = OutputTiming.Start();
      GetLock_wbv();
      OutputTiming.Add(OutputTiming.Phase.Lock, lLock);
      try
      {
        string strFullPah_Current_RemovedEXTENDED_LENGTH_PATH_PREFIX = TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(strFullPath);
        AccessFile accessFile = null;
        // 行情報をワークシートへ記入（共通部分）
        try
        {
          ListOutputSub_SetCellValueBefore(strFullPah_Current_RemovedEXTENDED_LENGTH_PATH_PREFIX, nCurrentTreeLevel, IsDirectory, nStartRow);

        }
        catch (Exception ex)
        {
          try
          {
            string strMsg = Weldaria.Common.Object.TorvoLio_MessageManager.Message(429);
            Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMsg, ex);
            IRange range = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
            range.Value = range.Value?.ToString() + strMsg + ex.Message;
          }
          catch (Exception exex)
          {
            Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exex);
          }
        }

        // 行情報をワークシートへ記入（名前部分）
        string strName = "";
        try
        {

          // The root (empty parent) shows its full path; otherwise the parent prefix is cut.
          // Parent C:\A and C:\A\b.txt give b.txt; a parent ending in a backslash, such as C:\,
          // loses one character less.
          if (strFullPath_Parent == "")
          {
            strName = strFullPah_Current_RemovedEXTENDED_LENGTH_PATH_PREFIX;
          }
          else
          {
            if (strFullPath_Parent.Substring(strFullPath_Parent.Length - 1) == "\\")
            {
              strName = strFullPath.Substring(strFullPath_Parent.Length);
            }
            else
            {
              strName = strFullPath.Substring(strFullPath_Parent.Length + 1);
            }
          }

          // ファイルまたはフォルダの記録（フォルダはFを入れて区別する。ファイルは拡張子を入れる）
          if (IsDirectory)
          {
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_IsDirectory].Value = "F";
          }
          else
          {
            string ext = Path.GetExtension(strName);
            if (ext.Length >= 1)
            {
              m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_FileExtension].Value = ext.Substring(1);
            }
          }

          //　ファイル名の記録
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_FileName].Value = strName;
        }
        catch (Exception ex)
        {
          try
          {
            string strMsg = Weldaria.Common.Object.TorvoLio_MessageManager.Message(430);
            Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMsg, ex);
            IRange range = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
            range.Value = range.Value?.ToString() + strMsg + ex.Message;
          }
          catch (Exception exex)
          {
            Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exex);
          }
        }

        // ツリーレベル
        try
        {
          if (m_ThreadParamFAD.IscheckBoxOutputTree)
          {
            // ツリーレベルの列に名前を書く
            int n;
            // Levels deeper than 41 all share the last tree column. Level 45 writes to column 40.
            if (nCurrentTreeLevel > MAX_COL_TREELEVEL)
            {
              n = MAX_COL_TREELEVEL;
            }
            else
            {
              n = nCurrentTreeLevel;
            }

            int nC = n - 1; // 位置
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, nC].Value = strName;

            // フォルダならばBoldにする
            if (IsDirectory)
            {
              m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, nC].Font.Bold = true;
              // 行を捨てるときに太字を解除するため、列を控えておく
              nTreeLevelColumn = nC;
            }
          }
        }
        catch (Exception ex)
        {
          try
          {
            string strMsg = Weldaria.Common.Object.TorvoLio_MessageManager.Message(431);
            Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMsg, ex);
            IRange range = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
            range.Value = range.Value?.ToString() + strMsg + ex.Message;
          }
          catch (Exception exex)
          {
            Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exex);
          }
        }

        // アカウントとアクセスコントロール
        try
        {
          if (m_ThreadParamFAD.IscheckBoxOutputAutholity)
          {
            LicenceChecked();

            AccessRule accessRule;
            // A prefetched read error is logged, but the returned rule object is still used.
            if (loaded != null)
            {
              accessRule = loaded.accessRule;
              if (loaded.exception != null)
              {
                Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", loaded.exception);
              }
            }
            else
            {
              // Without a prefetched rule, for example on the root row, rules are loaded
              // synchronously. The workbook lock is released and the batch flushed while the file
              // system is read, and the finally block takes the lock again.
              accessRule = new AccessRule(TorvoLio_File.GetFullPathFix(strFullPath, IsDirectory), IsDirectory);
              accessRule.SetFileSystemInfo(fileSystemInfo);
              try
              {
                ReleaseLock_wbv();
                FlushBatchLock_wbv();
                accessRule.ForceLoad_AccessControl();
                accessRule.ForceLoad_FileInfo();
              }
              catch (Exception ex)
              {
                Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
              }
              finally
              {
                GetLock_wbv();
              }
            }
            // Kept for the attribute section, which reuses it instead of opening the entry a
            // second time.
            accessFile = accessRule;
            // 継承でないアクセスルールの数
            int ninfs = 0;
            // アクセスルール列挙の実体化はここで行い、時間を計る
            long loadRules = OutputTiming.Start();
            int _accessRuleItemCount = accessRule.Count;
            OutputTiming.Add(OutputTiming.Phase.Rules, loadRules);
            Weldaria.Common.Object.STRUCT_strNTAccount_LongName_Original strNTAccount_LongName_Original;
            strNTAccount_LongName_Original.value = "";
            for (int IDX = 0; IDX < accessRule.Count; IDX++)
            {
              FileSystemAccessRule item;
              try
              {
                strNTAccount_LongName_Original.value = "";
                item = accessRule[IDX];
                // Counts explicit rules only; the count decides between Diff and inherited-only
                // below.
                if (!item.IsInherited)
                {
                  ninfs++;
                }
                strNTAccount_LongName_Original.value = item.IdentityReference.Value.ToString();

                // 該当アカウントの列番号を取得し、無ければ列を追加する
                int nColumn_Autholity = ListOutputSub_SetCellValueNTAccount(strNTAccount_LongName_Original);

                // アクセスコントロールの各種権限判定
                long lAce = OutputTiming.Start();
                ListOutputSub_SetCellValueAutholity(accessRule, IDX, item, nStartRow, nColumn_Autholity);
                // Registered only after the symbol is written, so a rule that fails leaves no
                // reverse-lookup entry.
                ReverseLookup_Add(nStartRow, nColumn_Autholity);
                OutputTiming.Add(OutputTiming.Phase.Ace, lAce);
              }
              catch (Exception ex)
              {
                try
                {
                  // The message names the rule's index and account; the loop then goes on with the
                  // next rule.
                  string strMsg = Weldaria.Common.Object.TorvoLio_MessageManager.Message(432) + IDX.ToString() + Weldaria.Common.Object.TorvoLio_MessageManager.Message(433) + strNTAccount_LongName_Original.value + "]";
                  Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMsg, ex);
                  IRange range = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
                  range.Value = range.Value?.ToString() + strMsg + ex.Message;
                  continue;
                }
                catch (Exception)
                {
                  continue;
                }
              }
            }

            // 継承が有効なとき、継承でないアクセスルールがあれば Diff、無ければ継承のみの行とする
            if (accessRule.AreAccessRulesNotProtected)
            {
              if (ninfs > 0)
              {
                m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_InfelitanceFlg].Value = OUTPUT_SYMBOL_INFELLITANCEFLG_Diff;
              }
              else
              {
                // 継承フラグ
                IsInheritedOnly = true;
              }
            }
            else
            {
              m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_InfelitanceFlg].Value = OUTPUT_SYMBOL_INFELLITANCEFLG_NInf;
            }
          }

        }

        catch (Exception ex)
        {
          try
          {
            string strMsg = Weldaria.Common.Object.TorvoLio_MessageManager.Message(434);
            Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMsg, ex);
            IRange range = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
            range.Value = range.Value?.ToString() + strMsg + ex.Message;
          }
          catch (Exception)
          {
          }
        }

        // FileAttributes
        long lStat = OutputTiming.Start();
        try
        {
          // accessFile is still null when authority output is off, so attributes are loaded here.
          if (accessFile == null)
          {
            accessFile = new AccessFile(TorvoLio_File.GetFullPathFix(strFullPath, IsDirectory), IsDirectory);
            accessFile.SetFileSystemInfo(fileSystemInfo);
            try
            {
              ReleaseLock_wbv();
              // The batch is flushed only when no FileSystemInfo was supplied from the listing.
              if (fileSystemInfo == null)
              {
                FlushBatchLock_wbv();
              }
              accessFile.ForceLoad_FileInfo();
            }
            catch (Exception ex)
            {
              Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
            }
            finally
            {
              GetLock_wbv();
            }
          }

          // オーナー
          if (m_ThreadParamFAD.OwnerSettingDisplay)
          {
            long lOwner = OutputTiming.Start();
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_OWNER].Value = accessFile.Owner;
            OutputTiming.Add(OutputTiming.Phase.Owner, lOwner);
          }

          // ファイル属性
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_FileAttributes].Value = accessFile.fileAttributes.ToString();
          // 日付
          if (m_ThreadParamFAD.IscheckBoxOutputTimeStamp)
          {
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_CreationTime].Value = accessFile.CreationTime;
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_LastWriteTime].Value = accessFile.LastWriteTime;
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_LastAccessTime].Value = accessFile.LastAccessTime;
          }


          // サイズ系（オーバーフローの可能性があるのでlong型）
          if (m_ThreadParamFAD.IscheckBoxOutputSize)
          {
            // For a folder the parameter is its own FolderFileSize, so it counts itself; a file
            // adds its size and count to the folder being listed.
            if (IsDirectory)
            {
              folderFileSize_Parent.m_lFolderCount++;
            }
            else
            {
              long size = accessFile.FileSize;
              m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_FileLength].Value = size;
              folderFileSize_Parent.m_lFolderSize += size;
              folderFileSize_Parent.m_lFileCount++;

            }
          }
        }
        catch (Exception ex)
        {
          try
          {
            string strMsg = Weldaria.Common.Object.TorvoLio_MessageManager.Message(435);
            Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMsg, ex);
            IRange range = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
            range.Value = range.Value?.ToString() + strMsg + ex.Message;
          }
          catch (Exception exex)
          {
            Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exex);
          }
        }
        OutputTiming.Add(OutputTiming.Phase.Stat, lStat);
      }
      catch (Exception ex)
      {
        try
        {
          Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value = ex.Message;
        }
        catch (Exception exex)
        {
          Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exex);
        }
      }
      finally
      {
        // 継承のみの行は表記しない（Omit Inherited）

        try
        {
          // A row is dropped only when omission is on, all its rules are inherited, it lies deeper
          // than the keep level and its information column is empty. Rows carrying a message are
          // therefore kept. With keep level 2, levels 1 and 2 always stay.
          if (m_ThreadParamFAD.IsOmitInherited && IsInheritedOnly && nCurrentTreeLevel > m_ThreadParamFAD.nKeepLevel
            && string.IsNullOrEmpty(Convert.ToString(m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value)))
          {
            // この行に書いた内容を消す（行番号は進めない）
            m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_FileFullPath].EntireRow.ClearContents();
            // 捨てる行の太字は解除する
            if (nTreeLevelColumn >= 0)
            {
              m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, nTreeLevelColumn].Font.Bold = false;
            }
            // 捨てる行を逆引きから取り下げる
            if (m_ThreadParamFAD.dicReverseLookup != null)
            {
              // Withdraws this row from each column it registered; SortedSet.Remove ignores rows
              // that are not present.
              foreach (int nColumn in m_listReverseLookupColumnsOfRow)
              {
                if (m_ThreadParamFAD.dicReverseLookup.TryGetValue(nColumn, out SortedSet<int> sRows))
                {
                  sRows.Remove(nStartRow);
                }
              }
            }
            // 行の無いフォルダーにはサイズを書かない
            if (IsDirectory && folderFileSize_Parent != null)
            {
              // Marks the dropped folder so its totals are not written; its sizes still add into
              // its parent.
              folderFileSize_Parent.m_nRowCount = -1;
            }
          }
          else
          {
            // 行数の上限に達したら、出力を打ち切る
            if (m_ThreadParamFAD.wsInfo.IDX_RowCount >= 1000000)
            {

              m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nStartRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value =
                Weldaria.Common.Object.TorvoLio_MessageManager.Message(436) + 1000000.ToString() + @")";
              IsOutputTruncated = true;
              if (TorvoLio_UIMode.IsCUI)
              {
                Console.WriteLine(m_ThreadParamFAD.wsInfo.listWorkSheet.Name + @": " +
                  Weldaria.Common.Object.TorvoLio_MessageManager.Message(436) + 1000000.ToString() + @")");
              }
              CancelOutputThread();

            }
            else
            {
              m_ThreadParamFAD.wsInfo.IDX_RowCount++;
            }
          }
        }
        catch (Exception ex)
        {
          Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
        }

        ReleaseLock_wbv();
      }

      // 出力件数の表示更新
      long lUi = OutputTiming.Start();
      // Posted after the lock is released, so the display update never waits on workbook access.
      DisaplyOutputCounter();
      OutputTiming.Add(OutputTiming.Phase.Ui, lUi);
      OutputTiming.Add(OutputTiming.Phase.Row, lRow);
    }

    /// <summary>
    /// アクセスルール1件の権限を記号にして、アカウントの列へ記入する
    /// </summary>
    /// <param name="accessRule"></param>
    /// <param name="IDX_AccessroleRow"></param>
    /// <param name="fileSystemAccessRule"></param>
    /// <param name="nRow"></param>
    /// <param name="nColumn_Auhtolity"></param>
    private void ListOutputSub_SetCellValueAutholity(AccessRule accessRule, int IDX_AccessroleRow, FileSystemAccessRule fileSystemAccessRule, int nRow, int nColumn_Auhtolity)
    {
      // Builds one symbol string for a rule. Letters name the rights, "+" or "-" marks allow or
      // deny, folders add the apply-onto index, and inherited rules are wrapped in brackets.
      string strM = "";
      string chk = "";
      string strApplyOntoIndex = ""; //適用先互換指標
      // AccessControlType 0 is Allow.
      if ((int)fileSystemAccessRule.AccessControlType == 0)
      {
        chk = "+";
      }
      else
      {
        chk = "-";
      }
      // 適用先互換指標
      if (accessRule.IsDirectory)
      {
        ItemApplyOnto itemApplyOnto = accessRule.GetItemApplyOnto_FromFlags(fileSystemAccessRule.InheritanceFlags, fileSystemAccessRule.PropagationFlags);
        strApplyOntoIndex = itemApplyOnto.m_nApplyOntoIndex.ToString();
        if (itemApplyOnto.m_IsApplythesePermissionsToObjects)
        {
          strApplyOntoIndex += "<NoPI>";
        }
      }
      string prefix;
      string postfix;
      if (accessRule[IDX_AccessroleRow].IsInherited)
      {
        prefix = "[";
        postfix = "]";
      }
      else
      {
        prefix = "";
        postfix = "";
      }

      // 汎用アクセス許可
      if (accessRule[IDX_AccessroleRow, AccessRuleType.Generic])
      {
        if (accessRule[IDX_AccessroleRow, AccessRuleType.GenericAll])
        {
          strM += prefix + "GA" + chk + strApplyOntoIndex + postfix + ",";
        }
        if (accessRule[IDX_AccessroleRow, AccessRuleType.GenericExecute])
        {
          strM += prefix + "GE" + chk + strApplyOntoIndex + postfix + ",";
        }
        if (accessRule[IDX_AccessroleRow, AccessRuleType.GenericWrite])
        {
          strM += prefix + "GW" + chk + strApplyOntoIndex + postfix + ",";
        }
        if (accessRule[IDX_AccessroleRow, AccessRuleType.GenericRead])
        {
          strM += prefix + "GR" + chk + strApplyOntoIndex + postfix + ",";
        }

        if (strM.Length > 0)
        {
          strM = strM.Substring(0, strM.Length - 1);
        }

      }
      else if (accessRule[IDX_AccessroleRow, AccessRuleType.FullControl])
      {
        strM = strM + prefix + "F" + chk + strApplyOntoIndex + postfix;
      }
      else
      {
        // Modify replaces the read and write letters. Otherwise E or R comes first, followed by W.
        if (accessRule[IDX_AccessroleRow, AccessRuleType.Modify])
        {
          strM = strM + prefix + "M" + chk + strApplyOntoIndex + postfix + ",";
        }
        else
        {
          if (accessRule[IDX_AccessroleRow, AccessRuleType.ReadAndExecute])
          {
            strM = strM + prefix + "E" + chk + strApplyOntoIndex + postfix + ",";
          }
          else if (accessRule[IDX_AccessroleRow, AccessRuleType.Read])
          {
            strM = strM + prefix + "R" + chk + strApplyOntoIndex + postfix + ",";
          }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.Write])
          {
            strM = strM + prefix + "W" + chk + strApplyOntoIndex + postfix + ",";
          }
        }

        // Special rights follow as "S" plus the detail list. Read plus write-attributes on a file
        // gives "R+,S+(WAttr)" after the trailing commas are trimmed.
        if (accessRule[IDX_AccessroleRow, AccessRuleType.Special])
        {
          strM = strM + prefix + "S" + chk + strApplyOntoIndex + postfix;
          strM += "(";
          if (accessRule[IDX_AccessroleRow, AccessRuleType.ExecuteFile, true]) { strM += "ExeFile,"; }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.ReadData, true]) { strM += "RData,"; }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.ReadAttributes, true]) { strM += "RAttr,"; }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.ReadExtendedAttributes, true]) { strM += "RExAttr,"; }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.CreateFiles, true]) { strM += "CrtFile,"; }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.AppendData, true]) { strM += "AData,"; }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.WriteAttributes, true]) { strM += "WAttr,"; }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.WriteExtendedAttributes, true]) { strM += "WExAttr,"; }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.DeleteSubdirectoriesAndFiles, true]) { strM += "DelSub,"; }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.Delete, true]) { strM += "Delete,"; }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.ReadPermissions, true]) { strM += "RPermi,"; }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.ChangePermissions, true]) { strM += "ChgPermi,"; }
          if (accessRule[IDX_AccessroleRow, AccessRuleType.TakeOwnership, true]) { strM += "TakeOwn,"; }
          strM = strM.Substring(0, strM.Length - 1); strM += "),";
        }

        if (strM.Length > 0)
        {
          strM = strM.Substring(0, strM.Length - 1);
        }
      }

      // A rule with no recognised right still shows, as "N" with its sign and index.
      if (strM.Length == 0)
      {
        strM += "N" + chk + strApplyOntoIndex;
      }
      IRange range = m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, nColumn_Auhtolity];
      // Several rules for one account on the same row are joined with "; ".
      if (range.Value != null)
      { strM = range.Value.ToString() + "; " + strM; }
      range.Value = strM;


    }

    /// <summary>
    /// アカウント名の記入のワークシートの列番号を返す
    /// 初めてのアカウントは htUserSids に登録し、見出しセルに「アカウント;表示名」を書いて列を追加する
    /// </summary>
    /// <param name="strNTAccount_LongName_Original">ACE のアカウント名</param>
    /// <returns></returns>
    private int ListOutputSub_SetCellValueNTAccount(Weldaria.Common.Object.STRUCT_strNTAccount_LongName_Original strNTAccount_LongName_Original)
    {
      int nColumn_Autholity = 0; // アカウント名の記入の列番号
      // 該当する NTAccount の列番号を取得し、無ければ、そのセット
      object o = (object)m_ThreadParamFAD.htUserSids[strNTAccount_LongName_Original.value];
      // A new account gets the next column in order of first appearance.
      if (o == null)
      {
        // 上限に達している場合は、上限の列に書く
        if (m_ThreadParamFAD.htUserSids.Count >= MAX_COL_AUTHOLITY)
        {
          nColumn_Autholity = CONST_OUTPUT_EXCEL_COLUMN_Autholity + MAX_COL_AUTHOLITY;
        }
        else
        {
          long lAccount = OutputTiming.Start();
          UserSid sid = new UserSid();
          // The offset is Count before Add, so the first account gets 0, which is column 57.
          sid.nColumn = m_ThreadParamFAD.htUserSids.Count;
          sid.strNTAccount_LongName_Fixed = TorvoLio_NTAccountString.ConvertNTAccount_OriginalToFixed(
            strNTAccount_LongName_Original,
            m_ThreadParamFAD.strServerName_Fixed,
            m_ThreadParamFAD.strServerName_FileRoot);
          m_ThreadParamFAD.htUserSids.Add(strNTAccount_LongName_Original.value, sid);
          nColumn_Autholity = CONST_OUTPUT_EXCEL_COLUMN_Autholity + sid.nColumn;
          // 表示名（キャッシュから）
          TorvoLio_NTAccountProperty property = Weldaria.Common.Object.TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByNTAccount_Cache(
            sid.strNTAccount_LongName_Fixed,
            m_ThreadParamFAD.strServerName_FileRoot);
          string strFullName = string.Empty;
          // The display name is left empty when the cache has no entry or no full name.
          if (property != null && !(string.IsNullOrEmpty(property.strNTAccount_FullName.value)))
          {
            strFullName = property.strNTAccount_FullName.value;
          }
          m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[7, nColumn_Autholity].Value = sid.strNTAccount_LongName_Fixed.value + ";" + strFullName;

          Weldaria.Common.Object.STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed = TorvoLio_NTAccountString.ConvertNTAccount_OriginalToFixed(
            strNTAccount_LongName_Original,
            m_ThreadParamFAD.strServerName_Fixed,
            m_ThreadParamFAD.strServerName_FileRoot);

          // グループ・ユーザーの情報をスレッドで取得する
          ThreadDisplayGroupOrUserByNTAccount(
            TorvoLio_FormBase400_SpreadGear_CommonFunc.TypeThreadDisplayGroupOrUser.Virtual_400,
            strNTAccount_LongName_Fixed,
            nColumn_Autholity,
            m_ThreadParamFAD.strServerName_FileRoot);
          OutputTiming.Add(OutputTiming.Phase.Account, lAccount);

        }
      }
      else
      {
        nColumn_Autholity = CONST_OUTPUT_EXCEL_COLUMN_Autholity + ((UserSid)o).nColumn;
      }
      return nColumn_Autholity;

    }

    /// <summary>出力件数をテキストボックスへ反映する（10件ごと）</summary>
    private void DisaplyOutputCounter()
    {
      // 表示更新は出力スレッドから切り離し、UI スレッドの完了を待たない
      if ((m_ThreadParamFAD.wsInfo.IDX_RowCount % 10) == 0)
      {
        PostOutputDisplay(m_postingOutputCount, delegate () { m_textBoxOutputCount.Text = m_ThreadParamFAD.wsInfo.IDX_RowCount.ToString(); });
      }
    }

    /// <summary>走査中のフォルダーを経過表示とともにテキストボックスへ反映する</summary>
    private void DisaplyOutputFullPaht_Current(string strFullPah_Current)
    {
      // 最新のパスを保持する（経過表示のタイマーも参照する）
      m_strOutputCurrentPath = strFullPah_Current;
      PostOutputDisplay(m_postingOutputPath, delegate ()
      {
        m_textBoxFullPah_Current.Text = OutputStatusText()
          + TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(m_strOutputCurrentPath);
      });
    }

    /// <summary>出力の表示更新の要求を出力スレッドから切り離す（flag が空いているときだけ予約する）</summary>
    private void PostOutputDisplay(PostingFlag flag, MethodInvoker method)
    {
      // CUI runs invoke synchronously, without throttling or the pending flag.
      if (TorvoLio_UIMode.IsCUI)
      {
        TorvoLio_Dispatcher.Invoke(this, method);
        return;
      }
      long lTimestamp = Stopwatch.GetTimestamp();
      // Skips the update if the last post of this kind was under 50 ms ago. With a 10,000,000 Hz
      // Stopwatch that is 500,000 ticks.
      if (flag.lLastTimestamp != 0L && lTimestamp - flag.lLastTimestamp < (Stopwatch.Frequency * POST_OUTPUT_DISPLAY_MILLISECONDS / 1000))
      {
        return;
      }
      // Only one post per flag may be pending. CompareExchange claims the flag only if it was 0;
      // otherwise this update is dropped.
      if (Interlocked.CompareExchange(ref flag.nPosting, 1, 0) != 0)
      {
        return;
      }
      flag.lLastTimestamp = lTimestamp;
      try
      {
        this.BeginInvoke((MethodInvoker)delegate ()
        {
          try
          {
            method();
          }
          finally
          {
            // Freed after the UI code runs, even if it throws, so later updates can be posted.
            Interlocked.Exchange(ref flag.nPosting, 0);
          }
        });
      }
      catch (Exception ex)
      {
        // A failed BeginInvoke, for example before the handle exists, frees the flag here and logs
        // the error.
        Interlocked.Exchange(ref flag.nPosting, 0);
        Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
      }
    }

    /// <summary>出力中の経過表示を始める（CUI では何も表示しない）</summary>
    private void StartOutputStatus()
    {
      // Clears any previous timer and counter before the fields are reset.
      EndOutputStatus();
      m_nOutputVisited = 0L;
      m_strOutputCurrentPath = "";
      if (TorvoLio_UIMode.IsCUI)
      {
        return;
      }
      m_outputStopwatch = Stopwatch.StartNew();
      // 総数は別途数える（数え終わるまでは経過と件数だけ出す）
      m_outputCounter = new ItemCounter(
        TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(m_ThreadParamFAD.strFullPath),
        m_ThreadParamFAD.IscheckBoxOutputFile,
        m_ThreadParamFAD.nTreeLevel);
      m_outputStatusTimer = new System.Windows.Forms.Timer();
      m_outputStatusTimer.Interval = 1000;
      // A Windows Forms Timer ticks on the UI thread, so the text box can be set directly.
      m_outputStatusTimer.Tick += delegate (object sender, EventArgs e)
      {
        m_textBoxFullPah_Current.Text = OutputStatusText()
          + TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(m_strOutputCurrentPath);
      };
      m_outputStatusTimer.Start();
    }

    /// <summary>経過時間・走査数（総数が分かれば残り時間も）の文面</summary>
    private string OutputStatusText()
    {
      if (m_outputStopwatch == null)
      {
        return "";
      }
      TimeSpan elapsed = m_outputStopwatch.Elapsed;
      // Minutes do not wrap at 60: 75 minutes 5 seconds shows "75:05".
      string strElapsed = ((int)elapsed.TotalMinutes).ToString() + ":" + elapsed.Seconds.ToString("00");
      long nVisited = Interlocked.Read(ref m_nOutputVisited);
      // Until counting is complete, only elapsed time and visited items are shown.
      if (!m_outputCounter.IsComplete)
      {
        return string.Format(Weldaria.Common.Object.TorvoLio_MessageManager.Message(10315), strElapsed, nVisited.ToString("#,0")) + "\u3000\u3000";
      }
      // The total is the counted items plus 1 for the root, but never below visited, so the
      // remaining time never goes negative.
      long nTotal = Math.Max(m_outputCounter.Count + 1L, nVisited);
      string strText = string.Format(Weldaria.Common.Object.TorvoLio_MessageManager.Message(10314), strElapsed, nVisited.ToString("#,0"), nTotal.ToString("#,0"));
      // The estimate appears only after 20 items and 3 seconds and is linear: 30 s for 300 of
      // 1,200 gives 30×900/300 = 90 s.
      if (nVisited >= 20L && elapsed.TotalSeconds >= 3d)
      {
        double dRemainSeconds = elapsed.TotalSeconds * (nTotal - nVisited) / nVisited;
        // More than 5 seconds left shows the duration; otherwise a fixed message is shown.
        strText += dRemainSeconds > 5d
          ? string.Format(Weldaria.Common.Object.TorvoLio_MessageManager.Message(10309), CommitProgressForm.DurationText(dRemainSeconds))
          : Weldaria.Common.Object.TorvoLio_MessageManager.Message(10310);
      }
      return strText + "\u3000\u3000";
    }

    /// <summary>出力中の経過表示を終え、所要時間と走査数を表示・記録する</summary>
    private void EndOutputStatus()
    {
      if (m_outputStatusTimer != null)
      {
        m_outputStatusTimer.Stop();
        m_outputStatusTimer.Dispose();
        m_outputStatusTimer = null;
      }
      if (m_outputCounter != null)
      {
        // Stops the background count, since no total is needed after the output ends.
        m_outputCounter.Cancel();
        m_outputCounter = null;
      }
      if (m_outputStopwatch != null)
      {
        TimeSpan elapsed = m_outputStopwatch.Elapsed;
        // The final text shows elapsed time and visited items; the log line adds milliseconds and
        // rows.
        m_textBoxFullPah_Current.Text = string.Format(
          Weldaria.Common.Object.TorvoLio_MessageManager.Message(10316),
          ((int)elapsed.TotalMinutes).ToString() + ":" + elapsed.Seconds.ToString("00"),
          Interlocked.Read(ref m_nOutputVisited).ToString("#,0"));
        FADLog.Info("Output: " + m_ThreadParamFAD.strFullPath + "  " + elapsed.TotalMilliseconds.ToString("0") + "ms  items=" + m_nOutputVisited.ToString() + "  rows=" + m_ThreadParamFAD.wsInfo.IDX_RowCount.ToString());
        m_outputStopwatch = null;
      }
    }

    /// <summary>出力の表示更新の予約フラグ</summary>
    private class PostingFlag
    {
      /// <summary>
      /// 1 while a post of this kind is pending, 0 when free; changed only with Interlocked.
      /// </summary>
      public int nPosting;

      /// <summary>
      /// 0 means no post yet, which bypasses the 50 ms throttle.
      /// </summary>
      public long lLastTimestamp;

      /// <summary>出力の開始時に、前の出力中に取り下げられた予約を解除する</summary>
      public void Reset()
      {
        // Frees a flag whose post was never run, so a new output can post again.
        Interlocked.Exchange(ref nPosting, 0);
        lLastTimestamp = 0L;
      }
    }
    /// <summary>出力件数の表示更新の予約</summary>
    private readonly PostingFlag m_postingOutputCount = new PostingFlag();
    /// <summary>走査中フォルダーの表示更新の予約</summary>
    private readonly PostingFlag m_postingOutputPath = new PostingFlag();

    /// <summary>フォルダー配下のサイズ・件数の集計（m_nRowCount はフォルダーの行、-1 は行なし）</summary>
    private class FolderFileSize
    {
      /// <summary>
      /// Row index of the folder, or -1 when its row was dropped.
      /// </summary>
      public int m_nRowCount;
      public long m_lFolderSize;
      /// <summary>
      /// Includes the folder itself, which is why 1 is subtracted when it is written.
      /// </summary>
      public long m_lFolderCount;
      public long m_lFileCount;

      /// <summary>
      /// Takes the counter at creation, which is the row this folder is about to take.
      /// </summary>
      public FolderFileSize(int nParentFolder_RowCount)
      {
        m_nRowCount = nParentFolder_RowCount;
      }

      /// <summary>
      /// Adds only the totals; the row index of this object is left as it is.
      /// </summary>
      public void Add(FolderFileSize folderFileSize)
      {
        m_lFolderSize += folderFileSize.m_lFolderSize;
        m_lFolderCount += folderFileSize.m_lFolderCount;
        m_lFileCount += folderFileSize.m_lFileCount;
      }
    }

    /// <summary>行の共通部分（フルパス・ツリーレベル）を記入する</summary>
    private void ListOutputSub_SetCellValueBefore(string strFullPath, int nCurrentTreeLevel, bool IsDirectory, int nRow)
    {
      m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileFullPath].Value = strFullPath;
      m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_TreeLevel].Value = nCurrentTreeLevel;
    }

    /// <summary>
    /// エラー時もIDXだけは加算し、エラー内容を1行として記入する
    /// </summary>
    private void ListOutputSub_SetCellValueOnError(string strFullPath, int nCurrentTreeLevel, bool IsDirectory, Exception ex)
    {
      // Writes path, level and message to the next row. The counter advances in finally, even if
      // writing fails.
      int nRow = m_ThreadParamFAD.wsInfo.IDX_RowCount + m_ThreadParamFAD.wsInfo.ntemplateHeaderRangeRowCount;
      GetLock_wbv();
      try
      {
        string strFullah_Current_RemovedEXTENDED_LENGTH_PATH_PREFIX = TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(strFullPath);
        ListOutputSub_SetCellValueBefore(strFullah_Current_RemovedEXTENDED_LENGTH_PATH_PREFIX, nCurrentTreeLevel, IsDirectory, nRow);
        m_ThreadParamFAD.wsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value = ex.Message;
      }
      catch (Exception exex)
      {
        throw exex;
      }
      finally
      {
        ReleaseLock_wbv();
        m_ThreadParamFAD.wsInfo.IDX_RowCount++;
      }
    }

    /// <summary>
    /// 出力スレッドの完了後に呼ばれる（経過表示を止めて完了処理へ）
    /// </summary>
    protected override void CompleteOutputThread_Sub(TorvoLio_FormBase101_OutputThreadArgs e)
    {
      // Stops the timer and stopwatch so the progress text no longer changes while completion
      // runs.
      if (m_outputStopwatch != null) { m_outputStopwatch.Stop(); }
      if (m_outputStatusTimer != null) { m_outputStatusTimer.Stop(); }
      try
      {
        ThreadComplate(e);
      }
      catch (Exception ex)
      {
        Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);

        TorvoLio_Message.Show(
          this,
          ex.Message,
          this.Text,
          MessageBoxButtons.OK,
          MessageBoxIcon.Exclamation);
      }
    }

    /// <summary>
    /// 出力が最後まで完了したとき
    /// 逆引き一覧・ソート・リンクを作り、件数を表示する
    /// </summary>
    protected override void DisplayComplete_OK(TorvoLio_FormBase101_OutputThreadArgs e)
    {
      try
      {
        // 逆引き一覧を作る（表は全行書けているので、並び替えの前にまとめて取る）
        long lReverse = OutputTiming.Start();
        // Reverse lookup is built before sorting, because the account sort reorders columns while
        // dicReverseLookup is keyed by the original column numbers.
        OutputReverseLookup();
        OutputTiming.Add(OutputTiming.Phase.ReverseLookup, lReverse);
        if (m_ThreadParamFAD.IscheckBoxOutputAutholitySort)
        {
          // ソート
          long lSort = OutputTiming.Start();
          // Sorting is optional; links are set after it.
          SortNtAccount();
          OutputTiming.Add(OutputTiming.Phase.Sort, lSort);
        }
        long lLink = OutputTiming.Start();
        SetHyperLinkToCell();
        OutputTiming.Add(OutputTiming.Phase.HyperLink, lLink);
        FADLog.Summary(OutputTiming.PostText());

        // 完了メッセージ（件数）
        int nCount = (int)e.Result;
        TorvoLio_Message.Show(
          this,
          Weldaria.Common.Object.TorvoLio_MessageManager.Message(437) + nCount.ToString() + Weldaria.Common.Object.TorvoLio_MessageManager.Message(438),
          this.Text,
          MessageBoxButtons.OK,
          MessageBoxIcon.Asterisk);
      }
      finally
      {
        DisplayComplete_FInaly_Sub();
      }
    }
    /// <summary>出力を中止したとき（途中までの行で逆引き一覧を作り、ソートは確認してから行う）</summary>
    protected override void DisplayComplete_Cancel(TorvoLio_FormBase101_OutputThreadArgs e)
    {
      // On cancel, reverse lookup uses the rows written so far, and sorting runs only after the
      // user confirms.
      try
      {
        // 逆引き一覧は、途中までの行を元に作る
        OutputReverseLookup();
        if (m_ThreadParamFAD.IscheckBoxOutputAutholitySort)
        {
          if (TorvoLio_Message.Show(
            this,
            Weldaria.Common.Object.TorvoLio_MessageManager.Message(439) + System.Environment.NewLine + SEARCHACCOUNT,
            this.Text,
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Exclamation) == DialogResult.Yes)
          {
            SortNtAccount();
          }
          SetHyperLinkToCell();
        }
        else
        {
          TorvoLio_Message.Show(
            this,
            Weldaria.Common.Object.TorvoLio_MessageManager.Message(440),
            this.Text,
            MessageBoxButtons.OK,
            MessageBoxIcon.Asterisk);
        }
      }
      finally
      {
        DisplayComplete_FInaly_Sub();
      }
    }

    /// <summary>
    /// Runs after the OK or cancel handler. It enables the controls again, and EndOutputStatus
    /// comes last so its summary replaces the text cleared by DisplayComplete_FInaly_Sub.
    /// </summary>
    protected override void DisplayComplete_FInaly(TorvoLio_FormBase101_OutputThreadArgs e)
    {
      m_textBoxFullPah_Current.Focus();

      m_buttonOutputList.Enabled = true;
      m_buttonOutputCancel.Enabled = false;
      m_buttonOutputSave.Enabled = true;
      m_buttonOutputShowWorkbook.Enabled = true;
      m_groupBoxOption1.Enabled = true;
      m_groupBoxOption2.Enabled = true;
      m_groupBoxOption3.Enabled = true;
      // キャンセル・エラーのときも、途中までできた表を見られるようにしておく
      DisplayComplete_FInaly_Sub();
      EndOutputStatus();
    }

    /// <summary>
    /// 作業ワークブックを表示に戻し、出力件数を表示する
    /// </summary>
    protected void DisplayComplete_FInaly_Sub()
    {
      // Makes the workbook visible again after it was hidden during the run; also shows the final
      // row count.
      m_wbv.Visible = true;
      m_sgformulaBar.Visible = true;
      m_textBoxOutputCount.Text = m_ThreadParamFAD.wsInfo.IDX_RowCount.ToString();
      m_textBoxFullPah_Current.Text = "";
    }


    /// <summary>
    /// 出力した一覧をファイルに保存する
    /// </summary>
    protected void buttonOutputSave_Click_Sub(object sender, EventArgs e)
    {

      // The dialog proposes "FileList" as the name and returns an empty string when cancelled.
      string fname = TorvoLio_SpreadGearFuncWin.SaveFileDialog(this, m_wbv, "FileList");

      // Logs only when a file was chosen, with its folder and name.
      if (!string.IsNullOrEmpty(fname))
      {
        string strTemp = Weldaria.Common.Object.TorvoLio_MessageManager.Message(1203) + Path.GetDirectoryName(fname);
        strTemp = strTemp + "\r\n" + Weldaria.Common.Object.TorvoLio_MessageManager.Message(1204) + Path.GetFileName(fname);

        FADEventLog.WriteEventLog(
          710,
          strTemp,
          ""
          );
      }



    }
    #region 逆引き一覧（誰がどの権限でここを触れるか）

    /// <summary>アカウントの列と行を逆引きに登録する</summary>
    private void ReverseLookup_Add(int nRow, int nColumn_Auhtolity)
    {
      // Does nothing unless reverse lookup is on, so dicReverseLookup is non-null beyond this
      // check.
      if (!m_ThreadParamFAD.IscheckBoxOutputReverseLookup)
      {
        return;
      }
      // NTAccount列が上限に達している行は対象外
      if (nColumn_Auhtolity >= CONST_OUTPUT_EXCEL_COLUMN_Autholity + MAX_COL_AUTHOLITY)
      {
        return;
      }
      if (!m_ThreadParamFAD.dicReverseLookup.TryGetValue(nColumn_Auhtolity, out SortedSet<int> rows))
      {
        rows = new SortedSet<int>();
        m_ThreadParamFAD.dicReverseLookup.Add(nColumn_Auhtolity, rows);
      }
      // The SortedSet keeps one entry per row even if an account has several rules on it.
      rows.Add(nRow);
      // The list may hold the same column twice; withdrawal is harmless for repeats.
      m_listReverseLookupColumnsOfRow.Add(nColumn_Auhtolity);
    }

    /// <summary>逆引き一覧のシートを追加し、アカウントごとに権限のある行を並べる</summary>
    private void OutputReverseLookup()
    {
      // Returns when reverse lookup is off or the dictionary was never created.
      if (!m_ThreadParamFAD.IscheckBoxOutputReverseLookup || m_ThreadParamFAD.dicReverseLookup == null)
      {
        return;
      }
      GetLock_wbv();
      try
      {
        IWorksheet wsMain = m_ThreadParamFAD.wsInfo.listWorkSheet;
        IWorksheet ws = wsMain.Workbook.Worksheets.Add();
        ws.Name = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10091);
        // 継承も含めるかでタイトルと注記を変える
        bool bInherited = m_ThreadParamFAD.IscheckBoxOutputReverseLookupInherited;
        ws.Cells[0, 0].Value = Weldaria.Common.Object.TorvoLio_MessageManager.Message(bInherited ? 10111 : 10092);
        ws.Cells[0, 0].Font.Bold = true;

        // 注記
        ws.Cells[2, 0].Value = Weldaria.Common.Object.TorvoLio_MessageManager.Message(bInherited ? 10112 : 10109);

        // ヘッダー（書式込み）
        for (int i = 0; i < 9; i++)
        {
          IRange headerCell = ws.Cells[3, i];
          headerCell.Value = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10095 + i);
          headerCell.Font.Bold = true;
          headerCell.Font.Color = (SpreadsheetGear.Drawing.Color)System.Drawing.Color.White;
          headerCell.Interior.Color = (SpreadsheetGear.Drawing.Color)System.Drawing.Color.FromArgb(31, 78, 120);
          headerCell.HorizontalAlignment = SpreadsheetGear.HAlign.Center;
        }

        // NTアカウントの列をアカウント名の順に
        List<KeyValuePair<string, int>> ntAccounts = new List<KeyValuePair<string, int>>();
        // Account names come from each column's row-7 header; a column without a header is
        // skipped.
        foreach (int nColumn in m_ThreadParamFAD.dicReverseLookup.Keys)
        {
          object account = wsMain.Cells[7, nColumn].Value;
          if (account != null)
          {
            ntAccounts.Add(new KeyValuePair<string, int>(account.ToString(), nColumn));
          }
        }
        // Accounts are ordered by their "account;display name" text, compared ordinally and
        // ignoring case.
        ntAccounts.Sort(delegate (KeyValuePair<string, int> a, KeyValuePair<string, int> b)
        {
          return string.Compare(a.Key, b.Key, StringComparison.OrdinalIgnoreCase);
        });

        // Quotes the main sheet name for the link formula. An apostrophe is doubled, so Bob's
        // becomes 'Bob''s'!.
        string strSheetPrefix = "'" + wsMain.Name.Replace("'", "''").Replace("\"", "\"\"") + "'!";
        int nMaxRowLimit = Convert.ToInt32(1000000);
        // Data starts under the title, message, note and header rows.
        int nRow = 4;
        bool bTruncated = false;
        foreach (KeyValuePair<string, int> item in ntAccounts)
        {
          // 「アカウント;表示名」をアカウント列と表示名列とに分ける
          string strAccount = item.Key;
          string strFullName = "";
          // Splits at the first ";"; a header without one keeps the whole text as the account.
          int nSplit = strAccount.IndexOf(";");
          if (nSplit >= 0)
          {
            strFullName = strAccount.Substring(nSplit + 1);
            strAccount = strAccount.Substring(0, nSplit);
          }
          // Rows come out in ascending order because the set is sorted.
          foreach (int nAceRow in m_ThreadParamFAD.dicReverseLookup[item.Value])
          {
            object options = wsMain.Cells[nAceRow, item.Value].Value;
            if (options == null)
            {
              continue;
            }
            string strOptions = options.ToString();
            string strGrant = GetReverseLookupGrant(strOptions);
            // 継承を含めないときは、継承だけの権限を出さない
            if (!bInherited
              && strGrant == Weldaria.Common.Object.TorvoLio_MessageManager.Message(10107))
            {
              continue;
            }
            // At 1,000,000 sheet rows, both loops stop and a red note is written in row 1.
            if (nRow >= nMaxRowLimit)
            {
              bTruncated = true;
              break;
            }
            object isDirectory = wsMain.Cells[nAceRow, CONST_OUTPUT_EXCEL_COLUMN_IsDirectory].Value;
            bool bFolder = isDirectory != null && isDirectory.ToString() == "F";
            // Numbering starts at 1 on row 4.
            ws.Cells[nRow, 0].Value = nRow - 3;
            ws.Cells[nRow, 1].Value = strAccount;
            ws.Cells[nRow, 2].Value = strFullName;
            ws.Cells[nRow, 3].Value = wsMain.Cells[nAceRow, CONST_OUTPUT_EXCEL_COLUMN_FileFullPath].Value;
            ws.Cells[nRow, 4].Value = Weldaria.Common.Object.TorvoLio_MessageManager.Message(bFolder ? 10104 : 10105);
            ws.Cells[nRow, 5].Value = strOptions;
            ws.Cells[nRow, 6].Value = strGrant;
            if (AuthorityText.HasDeny(strOptions))
            {
              ws.Cells[nRow, 7].Value = "○";
            }
            // The link uses a 1-based A1 reference: sheet row index 9 becomes A10.
            string strLink = (nAceRow + 1).ToString();
            ws.Cells[nRow, 8].Formula = "=HYPERLINK(\"#" + strSheetPrefix + "A" + strLink + "\"," + strLink + ")";
            nRow++;
          }
          if (bTruncated)
          {
            break;
          }
        }
        if (bTruncated)
        {
          ws.Cells[1, 0].Value = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10093) + nMaxRowLimit.ToString();
          ws.Cells[1, 0].Font.Color = (SpreadsheetGear.Drawing.Color)System.Drawing.Color.Red;
          IsOutputTruncated = true;
          if (TorvoLio_UIMode.IsCUI)
          {
            Console.WriteLine(ws.Name + ": " + Weldaria.Common.Object.TorvoLio_MessageManager.Message(10093) + nMaxRowLimit.ToString());
          }
        }

        // At least the header row, so the filter range is valid even with no data rows.
        int nLastRow = Math.Max(nRow - 1, 3);
        ws.Cells[3, 0, nLastRow, 8].AutoFilter();
        // 列幅
        ws.Cells[0, 0].ColumnWidth = 7;
        ws.Cells[0, 1].ColumnWidth = 25;
        ws.Cells[0, 2].ColumnWidth = 18;
        ws.Cells[0, 3].ColumnWidth = 60;
        ws.Cells[0, 4].ColumnWidth = 10;
        ws.Cells[0, 5].ColumnWidth = 14;
        ws.Cells[0, 6].ColumnWidth = 16;
        ws.Cells[0, 7].ColumnWidth = 8;
        ws.Cells[0, 8].ColumnWidth = 10;
        if (nLastRow > 3)
        {
          ws.Cells[4, 4, nLastRow, 8].HorizontalAlignment = SpreadsheetGear.HAlign.Center;
          ws.Cells[4, 5, nLastRow, 5].HorizontalAlignment = SpreadsheetGear.HAlign.Left;
          IRange linkRange = ws.Cells[4, 8, nLastRow, 8];
          linkRange.Font.Color = (SpreadsheetGear.Drawing.Color)System.Drawing.Color.Blue;
          linkRange.Font.Underline = SpreadsheetGear.UnderlineStyle.Single;
        }
        ws.WindowInfo.ScrollRow = 0;
        ws.WindowInfo.ScrollColumn = 0;
        ws.WindowInfo.SplitRows = 4;
        ws.WindowInfo.FreezePanes = true;
        // 一覧のシートを選択状態に戻しておく
        wsMain.Select();
      }
      catch (Exception ex)
      {
        // Wrapped with a localized message; the caller's finally still resets the UI.
        throw new Exception(Weldaria.Common.Object.TorvoLio_MessageManager.Message(10094), ex);
      }
      finally
      {
        ReleaseLock_wbv();
      }
    }

    /// <summary>権限の記号から、許可の短い表記を作る</summary>
    private string GetReverseLookupGrant(string strPermission)
    {
      // Turns the permission symbols into the grant wording used in the Grant column.
      return AuthorityText.GrantText(AuthorityText.GetGrant(strPermission));
    }

    /// <summary>
    /// アカウント列の見出しとユーザー権限一覧の行とを相互にリンクする
    /// </summary>
    private void SetHyperLinkToCell()
    {
      GetLock_wbv();
      try
      {
        // ユーザー権限一覧へのリンク設定
        if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
        {
          // Links each account column header with its user matrix row. Column 57+IDX and matrix
          // row IDX belong to the same account.
          for (int IDX = 0; IDX < m_ThreadParamFAD.htUserSids.Count; IDX++)
          {
            SetHyperLinkToCell_Sub(
              m_ThreadParamFAD.wsInfo.listWorkSheet,
              7, CONST_OUTPUT_EXCEL_COLUMN_Autholity + IDX,
              m_ThreadParamFAD.m_ThreadParamUserMatrix.wsInfo.listWorkSheet,
              m_ThreadParamFAD.m_ThreadParamUserMatrix.wsInfo.ntemplateHeaderRangeRowCount + IDX, 2);
          }
        }
      }

      catch (Exception)
      {
        throw new Exception(
          Weldaria.Common.Object.TorvoLio_MessageManager.Message(441));
      }
      finally
      {
        ReleaseLock_wbv();
      }
    }
    /// <summary>
    /// Sets links in both directions, so each cell jumps to the other.
    /// </summary>
    private void SetHyperLinkToCell_Sub(
      SpreadsheetGear.IWorksheet From_ws, int From_nRow, int From_nColumn,
      SpreadsheetGear.IWorksheet To_ws, int To_nRow, int To_nColumn)
    {
      Weldaria.Common.SpreadGear.TorvoLio_SpreadGearFunc.SetHyperLinkToCell(
        Weldaria.Common.SpreadGear.TorvoLio_SpreadGearFunc.TypeSetHyperLinkToCell.Cell,
        From_ws, From_nRow, From_nColumn,
        To_ws, To_nRow, To_nColumn);
      Weldaria.Common.SpreadGear.TorvoLio_SpreadGearFunc.SetHyperLinkToCell(
        Weldaria.Common.SpreadGear.TorvoLio_SpreadGearFunc.TypeSetHyperLinkToCell.Cell,
        To_ws, To_nRow, To_nColumn,
        From_ws, From_nRow, From_nColumn);
    }
    #endregion

    /// <summary>
    /// Runs on a worker. With the user matrix on, group members are fetched too; a null result is
    /// logged and the method returns.
    /// </summary>
    protected override void ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(
      TorvoLio_FormBase400_SpreadGear_CommonFunc.ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
    {
      if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
      {
        // ユーザー権限一覧を作るときは、グループのメンバーまで取得する
        classThreadDisplayGroupOrUser.torvolio_NTAccountProperty = Weldaria.Common.Object.TorvoLio_DirectoryGetNTAccountProperty.GetNTAccountPropertyByNTAccount(
          Weldaria.Common.Object.TorvoLio_DirectoryGetNTAccountProperty.TypeTorvoLio_NTAccountProperty.Group_SID_Description_Member,
          classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed,
          m_ThreadParamFAD.strServerName_FileRoot);
        if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
        {
          string strMsg = Weldaria.Common.Object.TorvoLio_MessageManager.Message(442) + classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed.value;
          Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", new Exception(strMsg));
          return;
        }
      }
      else
      {
        // それ以外はキャッシュから取得する
        classThreadDisplayGroupOrUser.torvolio_NTAccountProperty =
          Weldaria.Common.Object.TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByNTAccount_Cache(
          classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed,
          m_ThreadParamFAD.strServerName_FileRoot);
        // Without the matrix, a null cache result is only logged.
        if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
        {
          string strMsg = Weldaria.Common.Object.TorvoLio_MessageManager.Message(443) + classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed.value;
          Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", new Exception(strMsg));
        }
      }
    }

    protected override void CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(
      TorvoLio_FormBase400_SpreadGear_CommonFunc.ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser,
      Exception param_ex)
    {
      // Fills the account column from the fetched details on the list sheet.
      SetUserColumn_OF_FADSheet_OR_UserMatrixSheet(
        m_ThreadParamFAD.wsInfo,
        classThreadDisplayGroupOrUser,
        param_ex,
        FADConfig.fadConval.CLRRMV);

      if (m_ThreadParamFAD.IscheckBoxOutputUserMatrix)
      {
        m_ThreadParamFAD.m_ThreadParamUserMatrix.strNTAccount_LongName_Fixed = classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed;
        m_ThreadParamFAD.m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty;
        m_ThreadParamFAD.m_ThreadParamUserMatrix.strServerName_Fixed = m_ThreadParamFAD.strServerName_Fixed;
        // The matrix row index is the column offset, so matrix rows follow account column order.
        int nRow = classThreadDisplayGroupOrUser.nColumn_Auhtolity - CONST_OUTPUT_EXCEL_COLUMN_Autholity;
        UserMatrix_AddRow(nRow);
        m_ThreadParamFAD.m_ThreadParamUserMatrix.wsInfo.IDX_RowCount++;
      }
    }

    protected override TorvoLio_SpreadGearThreadParam GetThreadParm()
    {
      return m_ThreadParamFAD;
    }

    /// <summary>
    /// 起動コマンドを実行する（出力コマンドなら true）
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool ExecuteCommand(object obj)
    {
      // Output commands apply their GUI settings, run the output and save the result.
      if (obj is FileAuthorityDesigner.StartCommand.OutputAuthorityCommand command)
      {
        ExecuteOutputAuthorityCommand(command);
        return true;
      }
      // A GUI settings command only sets the controls, and the method returns false.
      if (obj is FileAuthorityDesigner.StartCommand.GuiSettingCommand guiCommand)
      {
        ExecuteGuiSettingCommand(guiCommand);
      }
      return false;
    }

    /// <summary>GUIのコントロールへ反映させ、出力を走らせて指定のパスへ保存する（GUIと同じ経路で出力する）</summary>
    private void ExecuteOutputAuthorityCommand(FileAuthorityDesigner.StartCommand.OutputAuthorityCommand command)
    {
      ExecuteGuiSettingCommand(command.Gui);
      OutputList();
      // 出力スレッドはバックグラウンドで走るため、保存できる状態（出力完了後）まで待つ
      while (!m_buttonOutputSave.Enabled)
      {
        System.Threading.Thread.Sleep(100);
      }
      SaveSpreadSheet(command.OutputFilePath, command.OutputFileFormat);
      string strTemp = Weldaria.Common.Object.TorvoLio_MessageManager.Message(1203) + System.IO.Path.GetDirectoryName(command.OutputFilePath);
      strTemp = strTemp + "\r\n" + Weldaria.Common.Object.TorvoLio_MessageManager.Message(1204) + System.IO.Path.GetFileName(command.OutputFilePath);

      FADEventLog.WriteEventLog(
        710,
        strTemp,
        ""
        );
    }

    /// <summary>作業ワークブックを指定のパスへ保存する（保存の時間も記録する）</summary>
    private void SaveSpreadSheet(string path, SpreadsheetGear.FileFormat fileFormat)
    {
      long lStart = OutputTiming.Start();
      // Locks the workbook view while saving, so background writes do not mix into the file.
      m_wbv.GetLock(); // バックスレッドの作用が混じらないように
      try
      {
        string strDir = System.IO.Path.GetDirectoryName(path);
        // Creates missing folders on the path; a bare file name has no folder to create.
        if (!string.IsNullOrEmpty(strDir))
        {
          System.IO.Directory.CreateDirectory(strDir);
        }
        // 出力スレッドが書き込んだデータはActiveWorkbookSet（=m_wbvに描かれている集合）に入る
        m_wbv.ActiveWorkbookSet.Workbooks[0].SaveAs(path, fileFormat);
      }
      finally
      {
        m_wbv.ReleaseLock();
      }
      // Milliseconds are ticks × 1000 / Frequency.
      FADLog.Summary("OutputTiming: save=" + ((Stopwatch.GetTimestamp() - lStart) * 1000L / Stopwatch.Frequency).ToString() + "ms  " + fileFormat.ToString());
    }

    /// <summary>コマンドの設定を出力タブのコントロールへ反映する</summary>
    private void ExecuteGuiSettingCommand(FileAuthorityDesigner.StartCommand.GuiSettingCommand command)
    {
      this.m_textBoxOutputFolderPath.Text = command.TargetDirectoryPath;
      // 権限の一覧も指定パスに合わせる
      dgv_ListDGVAuthority(command.TargetDirectoryPath);
      this.m_checkBoxOutputFile.Checked = command.CheckBoxOutputFile;
      this.m_checkBoxOutputTree.Checked = command.CheckBoxOutputTree;
      this.m_checkBoxOutputTimeStamp.Checked = command.CheckBoxOutputTimeStamp;
      this.m_checkBoxOutputSize.Checked = command.CheckBoxOutputSize;
      this.m_checkBoxOutputAutholity.Checked = command.CheckBoxOutputAutholity;
      this.m_checkBoxOutputShareFolder.Checked = command.CheckBoxOutputShareFolder;
      this.m_checkBoxOutputAutholitySort.Checked = command.CheckBoxOutputAutholitySort;
      this.m_checkBoxOutputUserMatrix.Checked = command.CheckBoxOutputUserMatrix;
      this.m_checkBoxOutputReverseLookup.Checked = command.CheckBoxOutputReverseLookup;
      this.m_checkBoxOutputReverseLookupInherited.Checked = command.CheckBoxOutputReverseLookupInherited;
      this.m_numericUpDownOutputTreeLevel.Value = command.NumericUpDownOutputTreeLevel;
      // The inherited-only box is the inverse of the command's omit flag.
      this.m_checkBoxOutputInheritedOnly.Checked = !command.CheckBoxOutputOmitInherited;
      // Clamped to 1..41, because NumericUpDown rejects values outside its range.
      this.m_numericUpDownOutputKeepLevel.Value = Math.Max(1, Math.Min(MAX_COL_TREELEVEL, command.NumericUpDownOutputKeepLevel));
    }
  }
}
