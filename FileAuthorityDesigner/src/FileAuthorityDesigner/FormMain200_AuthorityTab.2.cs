/*
 * Drives the permission tab: a folder tree of local drives, saved network entries and domain
 * servers, a file list of the selected folder, and a grid that edits that path's access rules.
 * ExecutetvFolders dispatches a selected node by its icon. Folder listings run behind a single-run
 * flag, on pool threads in asynchronous mode, and return through CallBackListTree, which fills the
 * tree, the list and, through dgv_ListDGVAuthority, the grid. Grid edits go into m_accessRule and
 * are written by a commit; in batch mode rule sets are built with m_editing, whose pending edits
 * colour tree nodes. Busy flags such as m_bDoing_ListDGVAuthority keep changes made by code from
 * counting as user edits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Management;
using System.Security.Principal;
using System.Net;
using Weldaria.Common.Object;
using Weldaria.Common.Objects;
using Weldaria.Common.Utility;
using Weldaria.Win.Class;
using Weldaria.Win.ApplicationFrame;
using System.Resources;
using FileAuthorityDesigner._Common.Util;
using FileAuthorityDesigner.EditingInfo;
using FileAuthorityDesigner.EditingInfo.Adaptor;
using System.Security.AccessControl;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Threading.Tasks;

namespace FileAuthorityDesigner
{
    public class FormMain200_AuthorityTab : FormMain100_CoomonFunc
    {

        #region 変数
        /// <summary>
        /// None of these control fields is created in this class except the two TextBoxEx wrappers,
        /// and Init_Autholity and the listing code use them all, so they must be set before either
        /// runs. The wrappers also need TextBoxObject set before any Text assignment, because the
        /// Text setter writes straight into that box.
        /// </summary>
        protected SplitContainer m_splitContainerAutolity;
        protected ImageList m_imageListListView;
        protected DataGridView m_dgvACL;
        protected DataGridView m_dgvShare;
        protected TextBoxEx m_textBoxAutholityFolderPath = new TextBoxEx();
        protected TextBoxEx m_textBoxOutputFolderPath = new TextBoxEx();
        protected ListView m_lvFiles;
        private ToolTip m_toolTipReplaceChild;
        protected CheckBox m_checkAreAccessRulesProtected;
        protected CheckBox m_checkAreAccessRulesCanonical;
        protected TreeView m_tvFolders;
        protected TabControl m_tabPermmit;
        protected CheckBox m_checkBoxbuttonAutholityDetail;
        protected Button m_buttonAutholityCommit;
        protected Button m_buttonAutholityReload;
        protected Button m_buttonAutholityReplaceChild;
        protected Button m_buttonAutholityAdd;
        protected Button m_buttonAutholityDelete;
        protected Button m_buttonTakeOwner;
        protected Label m_labelBatchEditing;
        protected ProgressBar m_progressBarAutholity;
        protected Label m_labelOwnLabel;
        protected Label m_labelOwner;

        /// <summary>
        /// Each *Buff flag holds the enabled state its control returns to when
        /// EnableSplitContainerAutolity(true) runs. Disabling leaves the flags untouched, so a
        /// temporary lock around a dialog or a reload brings back exactly the states the last real
        /// update chose, not a blanket true.
        /// </summary>
        protected bool m_buttonAutholityCommitBuff;
        protected bool m_progressBarAutholityBuff;
        protected bool m_buttonAutholityReloadBuff;
        protected bool m_buttonAutholityReplaceChildBuff;
        protected bool m_checkAreAccessRulesProtectedBuff;
        protected bool m_buttonAutholityAddBuff;
        protected bool m_buttonAutholityDeleteBuff;
        protected bool m_checkBoxbuttonAutholityDetailBuff;
        /// <summary>
        /// Pending batch-mode edits. HasDiff on a path decides whether icons and the grid are built
        /// from these edits instead of the disk, ClearEditingData drops them for one path, and
        /// setAllNodeColor walks Root to paint edited nodes Crimson.
        /// </summary>
        protected EditingRoot m_editing = new EditingRoot();

        /// <summary>
        /// Grid column positions, looked up by column name in Init_Autholity. They stay 0 until
        /// then, so no grid code that uses them may run before initialisation.
        /// </summary>
        private int m_COLUMN_AccessroleRow;
        private int m_COLUMN_AccessControlType;
        private int m_COLUMN_IsInherited;
        private int m_COLUMN_AccountName;
        private int m_COLUMN_AccountNameFixed;
        private int m_COLUMN_AccountNameDisplay;
        private int m_COLUMN_GroupOrUser;
        private int m_COLUMN_ApplyOnto;
        private int m_COLUMN_ApplythesePermissionsToObjects;
        private int m_COLUMN_InheritanceFlags;
        private int m_COLUMN_PropagationFlags;
        private int m_COLUMN_IsDeleteSubdirectoriesAndFiles;
        protected BackgroundWorker m_backgroundWorkerAutholity;
        /// <summary>
        /// Batch mode: rule sets are built with m_editing passed in, protection and replace-child
        /// changes are recorded in m_editing instead of going through the worker thread or the
        /// replace dialog, and nodes with pending edits are coloured.
        /// </summary>
        protected bool m_batchMode;
        /// <summary>
        /// Set during a batch replace-child and while setAllNodeColor handles a replaced folder.
        /// While it is true, each node-colouring helper also colours the whole loaded subtree under
        /// the node it matches.
        /// </summary>
        private bool m_replaced;

        /// <summary>
        /// The rule set shown in the grid. It is null after InitDGVAuthority and after a failed
        /// load, and IsDoingList then reports busy so grid events are ignored.
        /// </summary>
        private AccessRuleDGV m_accessRule;
        /// <summary>
        /// Path and account list of the last loaded rule set. When the same path is loaded again in
        /// batch mode, this account list is reused for the access check instead of calling
        /// HavingRuleList again.
        /// </summary>
        private ShadowAccessRule m_prevAccessRule;
        /// <summary>
        /// Text of the placeholder child that gives an unlisted node its expand arrow. Several
        /// checks treat a node whose only child has this text as not yet listed, and FindChildNode
        /// skips it when matching names.
        /// </summary>
        public const string DMY_DIR = " <wait> ";
        private TreeNode m_treeNodeMyComputer;
        /// <summary>
        /// Static, so every instance of the form shares it. ListTreeTop replaces it, and
        /// LoadNetworkTree, AddNetworkNode, FindNetworkNode and SaveNetworkTree all work on its
        /// children.
        /// </summary>
        public static TreeNode m_treeNodeMyNetwork = null;
        private TreeNode m_treeNodeDomainServers;
        /// <summary>
        /// True while the Active Directory search for domain servers runs. It is set on the UI
        /// thread before the task starts and cleared in the UI callback, so a second expand cannot
        /// start a second search.
        /// </summary>
        private bool m_IsLoadingDomainServers;
        private WaitCallback m_waitCallbackThreadListTreeTop_MyNetworkComputer;
        protected bool IsChangeNetworkConnectSetting;

        /// <summary>
        /// Tree nodes waiting to be listed. ThreadListTree enqueues and ThreadPoolListTreeCaller
        /// dequeues, both under syncObject_QThreadListTree.
        /// </summary>
        private Queue m_QThreadListTree = new Queue();
        private static object syncObject_QThreadListTree = new object();
        /// <summary>
        /// Guards m_ThreadThreadListTree_IsWorking. Both lock objects are static while the queue
        /// and the flag are per instance, so the locks are shared by every instance while the data
        /// they guard is not.
        /// </summary>
        private static object syncObject_ThreadListTree = new object();
        private WaitCallback m_waitCallbackThreadListTreeCaller;
        private WaitCallback m_waitCallbackThreadListTree;
        /// <summary>
        /// True from the moment a listing takes the lock in Lock_ThreadThreadListTree until
        /// CallBackListTree's finally block releases it. RefreshWatchedFolder also reads it to
        /// postpone a watcher refresh.
        /// </summary>
        private bool m_ThreadThreadListTree_IsWorking;
        /// <summary>
        /// Stopwatch and text for one listing's phase timings. ThreadPoolListTree starts them,
        /// CallBackListTree appends the later phases, writes one FADLog line and then sets the
        /// stopwatch to null.
        /// </summary>
        private Stopwatch m_treeTiming;
        private string m_strTreeTiming = "";

        /// <summary>
        /// Watcher for the folder of the selected node, with the node and path it belongs to.
        /// WatchFolder replaces all three and StopWatchFolder clears them.
        /// </summary>
        private FileSystemWatcher m_folderWatcher;
        private TreeNode m_watchNode;
        private string m_watchFolder;
        /// <summary>
        /// Debounce timer for watcher events. It is created on first use on the UI thread and
        /// reused; each event restarts it.
        /// </summary>
        private System.Windows.Forms.Timer m_watchTimer;
        /// <summary>
        /// True while ApplyWatchedFolder rebuilds the file list, so other handlers can tell a
        /// refresh from a user change.
        /// </summary>
        protected bool m_IsRefreshingFileList;

        /// <summary>
        /// Set on the first InitFileListActions call, so its event handlers and menu are attached
        /// only once.
        /// </summary>
        private bool m_IsInitFileListActions;
        private readonly FileListSorter m_fileListSorter = new FileListSorter();
        /// <summary>
        /// The Win32 edit-control message that sets the grey hint text an empty box shows.
        /// </summary>
        private const int EM_SETCUEBANNER = 0x1501;

        /// <summary>
        /// Address-bar navigation state: m_navigateRest holds the path parts still to walk,
        /// m_navigateFile a file to select at the end, m_navigateWaitNode the node whose load is
        /// awaited, m_navigateLoaded whether that node has already been loaded once, and
        /// m_navigateSelecting whether the current selection change comes from navigation.
        /// </summary>
        private Queue<string> m_navigateRest;
        private string m_navigateFile;
        private string m_navigateInput;
        private TreeNode m_navigateWaitNode;
        private bool m_navigateLoaded;
        private bool m_navigateSelecting;

        /// <summary>
        /// Image-cache key part for files without an extension. It has no leading dot, so it cannot
        /// equal a non-empty FileInfo.Extension value.
        /// </summary>
        private const string NO_EXTENTION = "#_no|ne^";
        /// <summary>
        /// Mix-colour choices handed to MakeFileIcon as flg.
        /// </summary>
        private const int ICON_NORMAL = 1;
        private const int ICON_NORMAL_HIDDEN = 2;
        private const int ICON_PART = 3;
        private const int ICON_PART_HIDDEN = 4;
        private const int ICON_NOINH = 5;
        private const int ICON_NOINH_HIDDEN = 6;

        /// <summary>
        /// True while dgv_ListDGVAuthority or CallBackDisplayGroupOrUser_Sub change the grid. It
        /// makes IsDoingList true, so cell and checkbox handlers ignore those changes.
        /// </summary>
        private bool m_bDoing_ListDGVAuthority;
        /// <summary>
        /// Whether the loaded path is a folder. Enabled_CommitAndRelaodAndReplaceChildButton lets
        /// replace-child be enabled only when it is.
        /// </summary>
        private bool m_IsDirectory;
        /// <summary>
        /// Set by lvFiles_Enter_Sub around a tree selection it makes itself, so ExecutetvFolders
        /// returns without listing during that selection.
        /// </summary>
        protected bool m_Skip_ExecutetvFolders;

        private WaitCallback m_waitCallbackThreadCommit;
        /// <summary>
        /// Commit progress state. StartCommitProgress creates the form and the show timer, and
        /// EndCommitProgress tears them down and uses the stopwatch and counter to learn the commit
        /// rate.
        /// </summary>
        private CommitProgressForm m_commitProgress;
        private System.Windows.Forms.Timer m_commitShowTimer;
        private Stopwatch m_commitStopwatch;
        private ItemCounter m_commitCounter;

        /// <summary>
        /// Static busy-bar switch under its own lock: ThreadProgressBarStart sets it,
        /// ThreadProgressBarStop clears it and ThreadPoolProgressBar polls it.
        /// </summary>
        private static object syncObject_ProgressBar = new object();
        private static bool s_IsProgressBarStart = false;
        private WaitCallback m_waitCallbackThreadProgressBarStart;

        /// <summary>
        /// Caches kept for the life of the process: dcList maps short domain-controller names to IP
        /// addresses, and ipList maps IP addresses to resolved short host names.
        /// buttonTakeOwner_Click_Sub fills and reads both.
        /// </summary>
        private static Dictionary<string, string> dcList = new Dictionary<string, string>();
        private static Dictionary<string, string> ipList = new Dictionary<string, string>();

        /// <summary>
        /// Re-entrancy guard for checkAreAccessRulesProtected_CheckedChanged_Sub. In batch mode
        /// that handler clears it; otherwise CallBackSetAccessRuleProtected clears it after the
        /// worker finishes.
        /// </summary>
        private bool IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub;
        private WaitCallback m_waitCallbackThreadSetAccessRuleProtected;
        #endregion

        #region コンストラクタ
        public FormMain200_AuthorityTab()
            : base()
        {
        }
        #endregion

        #region 自動生成フィールド
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// P/Invoke to the user32 SendMessage with a string lParam; CharSet.Unicode marshals the
        /// string as UTF-16. It is used here only for the cue banner.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
        #endregion

        #region 初期化処理
        /// <summary>
        /// Localises and configures the tab's controls, then resets the file list and grid. The
        /// column index lookups must come before any code that uses m_COLUMN_*, and the
        /// DisplayDetail, InitListViewFiles, InitFileListActions and InitDGVAuthority calls at the
        /// end rely on the columns being set up first.
        /// </summary>
        protected void Init_Autholity()
        {
            #region 処理権
            m_buttonAutholityCommit.Text = TorvoLio_MessageManager.Message(301);
            m_buttonAutholityReload.Text = TorvoLio_MessageManager.Message(302);
            m_buttonAutholityReplaceChild.Text = TorvoLio_MessageManager.Message(303);
            // The tooltip is created once; a later call only replaces its text.
            if (m_toolTipReplaceChild == null)
            {
                m_toolTipReplaceChild = new ToolTip();
                m_toolTipReplaceChild.AutoPopDelay = 15000; // hover time in milliseconds (15s)
            }
            m_toolTipReplaceChild.SetToolTip(m_buttonAutholityReplaceChild, TorvoLio_MessageManager.Message(10301)); // the message
            // The button is widened to fit its translated text plus 8 px. Controls to its right on
            // the same row are moved by the same amount so they do not overlap.
            int nReplaceChildNewWidth = m_buttonAutholityReplaceChild.PreferredSize.Width + 8;
            // A difference of zero or less means the text already fits. The button is never
            // narrowed, and no neighbour moves.
            int nReplaceChildWidthDiff = nReplaceChildNewWidth - m_buttonAutholityReplaceChild.Width;
            if (nReplaceChildWidthDiff > 0 && m_buttonAutholityReplaceChild.Parent != null)
            {
                int nReplaceChildRight = m_buttonAutholityReplaceChild.Right; // 広げる前の右端
                foreach (Control other in m_buttonAutholityReplaceChild.Parent.Controls)
                {
                    // Takes controls that start at or after the old right edge, with 2 px slack,
                    // and whose top lies within one button height.
                    if (other != m_buttonAutholityReplaceChild &&
                        other.Left >= nReplaceChildRight - 2 &&
                        Math.Abs(other.Top - m_buttonAutholityReplaceChild.Top) < m_buttonAutholityReplaceChild.Height)
                    {
                        other.Left += nReplaceChildWidthDiff; // 広げた分だけ右へ
                    }
                }
                m_buttonAutholityReplaceChild.Width = nReplaceChildNewWidth;
            }
            m_buttonAutholityAdd.Text = TorvoLio_MessageManager.Message(304);
            m_buttonAutholityDelete.Text = TorvoLio_MessageManager.Message(305);
            m_checkAreAccessRulesProtected.Text = TorvoLio_MessageManager.Message(306);
            m_checkBoxbuttonAutholityDetail.Text = TorvoLio_MessageManager.Message(307);
            m_buttonTakeOwner.Text = TorvoLio_MessageManager.Message(368);
            m_labelBatchEditing.Text = TorvoLio_MessageManager.Message(374);
            // The batch-editing label sits 4 px right of the inheritance checkbox and stays hidden
            // until dgv_ListDGVAuthority finds pending edits for the loaded path.
            m_labelBatchEditing.Left = m_checkAreAccessRulesProtected.Right + 4;
            m_labelBatchEditing.Visible = false;

            m_labelOwnLabel.Text = TorvoLio_MessageManager.Message(1202);
            m_labelOwner.Text = "";

            UIStyle.StyleGrid(m_dgvACL);
            UIStyle.StyleGrid(m_dgvShare);
            m_dgvACL.AllowUserToAddRows = false; // 自動追加SWの無効
            m_dgvACL.AllowUserToDeleteRows = false; // 行の削除を禁止

            #region 自動生成列の取得
            // Columns[name] gives null for an unknown name, so each lookup throws if the grid has
            // no column with that name. These names are part of what this code expects of the
            // grid's design.
            m_COLUMN_AccessroleRow = m_dgvACL.Columns["AccessroleRow"].Index;
            m_COLUMN_IsInherited = m_dgvACL.Columns["IsInherited"].Index;
            m_COLUMN_AccessControlType = m_dgvACL.Columns["AccessControlType"].Index;
            m_COLUMN_AccountName = m_dgvACL.Columns["AccountName"].Index;
            m_COLUMN_AccountNameFixed = m_dgvACL.Columns["AccountNameFixed"].Index;
            m_COLUMN_AccountNameDisplay = m_dgvACL.Columns["AccountNameDisplay"].Index;
            m_COLUMN_GroupOrUser = m_dgvACL.Columns["GroupOrUser"].Index;
            m_COLUMN_ApplyOnto = m_dgvACL.Columns["ApplyOnto"].Index;
            m_COLUMN_ApplythesePermissionsToObjects = m_dgvACL.Columns["ApplythesePermissionsToObjects"].Index;
            m_COLUMN_InheritanceFlags = m_dgvACL.Columns["InheritanceFlags"].Index;
            m_COLUMN_PropagationFlags = m_dgvACL.Columns["PropagationFlags"].Index;
            m_COLUMN_IsDeleteSubdirectoriesAndFiles = m_dgvACL.Columns["IsDeleteSubdirectoriesAndFiles"].Index;
            #endregion

            #region 固定列
            // The column range is taken from the mapping table, so the rows of grid columns follow
            // the order of the ACCESSVALUES mappings.
            for (int i = AccessRule.Mappings[AccessRule.ACCESSVALUES.eGENERIC_ALL].nAutholityColumnIndex; i <= AccessRule.Mappings[AccessRule.ACCESSVALUES.eSYNCHRONIZE].nAutholityColumnIndex; i++)
            {
                // The mapping indices split the range into four bands: generic rights up to
                // GENERIC_READ are read-only, standard rights up to WRITE are editable, the
                // columns up to SPECIAL_PERMS are read-only, and the individual rights after it
                // are editable. Every band gets the header colour.
                if (i <= AccessRule.Mappings[AccessRule.ACCESSVALUES.eGENERIC_READ].nAutholityColumnIndex)
                {
                    // Generic読み取り専用
                    m_dgvACL.Columns[i].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
                    // A CellTemplate style applies to cells created after this point, so rows are
                    // filled only after this setup.
                    m_dgvACL.Columns[i].CellTemplate.Style.BackColor = UIStyle.GridReadOnlyBack;
                    m_dgvACL.Columns[i].ReadOnly = true;
                }
                else if (i <= AccessRule.Mappings[AccessRule.ACCESSVALUES.eWRITE].nAutholityColumnIndex)
                {
                    // 入力欄は触らない
                    m_dgvACL.Columns[i].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
                }
                else if (i <= AccessRule.Mappings[AccessRule.ACCESSVALUES.eSPECIAL_PERMS].nAutholityColumnIndex)
                {
                    // Special読み取り専用
                    m_dgvACL.Columns[i].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
                    m_dgvACL.Columns[i].CellTemplate.Style.BackColor = UIStyle.GridReadOnlyBack;
                    m_dgvACL.Columns[i].ReadOnly = true;
                }
                else
                {
                    // 入力欄は触らない白背景
                    m_dgvACL.Columns[i].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
                }
            }
            m_dgvACL.Columns[m_COLUMN_AccessroleRow].HeaderText = "No";
            m_dgvACL.Columns[m_COLUMN_AccessroleRow].CellTemplate.Style.BackColor = UIStyle.GridReadOnlyBack;
            m_dgvACL.Columns[m_COLUMN_AccessroleRow].ReadOnly = true;
            // DisplayDetail, called at the end of this method, sets this column's visibility again
            // from the detail checkbox.
            m_dgvACL.Columns[m_COLUMN_AccessroleRow].Visible = false;
            m_dgvACL.Columns[m_COLUMN_IsInherited].HeaderText = TorvoLio_MessageManager.Message(10261);
            m_dgvACL.Columns[m_COLUMN_IsInherited].CellTemplate.Style.BackColor = UIStyle.GridReadOnlyBack;
            m_dgvACL.Columns[m_COLUMN_IsInherited].ReadOnly = true;
            m_dgvACL.Columns[m_COLUMN_AccessControlType].HeaderText = TorvoLio_MessageManager.Message(10262);
            DataGridViewComboBoxColumn dgvCCBC = (DataGridViewComboBoxColumn)m_dgvACL.Columns["AccessControlType"];
            dgvCCBC.Items.Clear();
            // Comboboxの子要素WriteRuleに要素を格納する
            dgvCCBC.Items.Add(TorvoLio_MessageManager.Message(311));
            dgvCCBC.Items.Add(TorvoLio_MessageManager.Message(312));
            // The two entries added just above are removed again. The list ends up holding only
            // strAccessContorolTypeItems.
            dgvCCBC.Items.Clear();
            // Comboboxの子要素WriteRuleに要素を格納する
            for (int nReadRoop = 0; nReadRoop < TorvoLio_FileRights.strAccessContorolTypeItems.Length; nReadRoop++)
            {
                // These strings are the only values AccessControlType cells may hold; a cell value
                // missing from the list makes the DataGridView raise DataError.
                dgvCCBC.Items.Add(TorvoLio_FileRights.strAccessContorolTypeItems[nReadRoop]);
            }
            m_dgvACL.Columns["GroupOrUser"].HeaderText = TorvoLio_MessageManager.Message(10263);
            m_dgvACL.Columns["GroupOrUser"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns["GroupOrUser"].ReadOnly = true;
            m_dgvACL.Columns["AccountName"].HeaderText = TorvoLio_MessageManager.Message(314);
            m_dgvACL.Columns["AccountName"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns["AccountName"].ReadOnly = true;
            m_dgvACL.Columns["AccountNameFixed"].HeaderText = TorvoLio_MessageManager.Message(315);
            m_dgvACL.Columns["AccountNameFixed"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns["AccountNameFixed"].ReadOnly = true;
            m_dgvACL.Columns["AccountNameDisplay"].HeaderText = TorvoLio_MessageManager.Message(316);
            m_dgvACL.Columns["AccountNameDisplay"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns["AccountNameDisplay"].ReadOnly = true;
            m_dgvACL.Columns[m_COLUMN_InheritanceFlags].HeaderText = TorvoLio_MessageManager.Message(317);
            m_dgvACL.Columns[m_COLUMN_InheritanceFlags].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns[m_COLUMN_InheritanceFlags].ReadOnly = true;
            m_dgvACL.Columns[m_COLUMN_PropagationFlags].HeaderText = TorvoLio_MessageManager.Message(318);
            m_dgvACL.Columns[m_COLUMN_PropagationFlags].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns[m_COLUMN_PropagationFlags].ReadOnly = true;
            m_dgvACL.Columns["DisplayName"].HeaderText = TorvoLio_MessageManager.Message(367);
            m_dgvACL.Columns["DisplayName"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns[m_COLUMN_ApplyOnto].HeaderText = TorvoLio_MessageManager.Message(319);
            m_dgvACL.Columns[m_COLUMN_ApplyOnto].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            DataGridViewComboBoxColumn comboBoxAccessControlTypeColumn = (DataGridViewComboBoxColumn)m_dgvACL.Columns["ApplyOnto"];
            m_dgvACL.Columns[m_COLUMN_ApplythesePermissionsToObjects].HeaderText = TorvoLio_MessageManager.Message(320);
            #endregion

            #region リスト一覧
            m_dgvACL.Columns["FileSystemRight"].HeaderText = TorvoLio_MessageManager.Message(11);
            m_dgvACL.Columns["FileSystemRight"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns["FileSystemRight"].ReadOnly = true;
            m_dgvACL.Columns["IsGenericAll"].HeaderText = TorvoLio_MessageManager.Message(321);
            m_dgvACL.Columns["IsGenericExecute"].HeaderText = TorvoLio_MessageManager.Message(322);
            m_dgvACL.Columns["IsGenericWrite"].HeaderText = TorvoLio_MessageManager.Message(323);
            m_dgvACL.Columns["IsGenericRead"].HeaderText = TorvoLio_MessageManager.Message(324);
            m_dgvACL.Columns["IsFullControl"].HeaderText = TorvoLio_MessageManager.Message(10265);
            m_dgvACL.Columns["IsModify"].HeaderText = TorvoLio_MessageManager.Message(326);
            m_dgvACL.Columns["IsReadAndExecute"].HeaderText = TorvoLio_MessageManager.Message(10266);
            m_dgvACL.Columns["IsRead"].HeaderText = TorvoLio_MessageManager.Message(328);
            m_dgvACL.Columns["IsWrite"].HeaderText = TorvoLio_MessageManager.Message(329);
            m_dgvACL.Columns["IsSpecial"].HeaderText = TorvoLio_MessageManager.Message(10264);
            m_dgvACL.Columns["Access"].HeaderText = TorvoLio_MessageManager.Message(10251);
            m_dgvACL.Columns["Access"].ReadOnly = true;
            m_dgvACL.Columns["InheritedFrom"].HeaderText = TorvoLio_MessageManager.Message(10250);
            m_dgvACL.Columns["InheritedFrom"].ReadOnly = true;
            // Both combo columns draw flat and show their drop-down button only on the current
            // cell, so the other rows read as plain text.
            foreach (var comboBoxColumnName in new[] { "AccessControlType", "ApplyOnto" })
            {
                DataGridViewComboBoxColumn comboBoxColumn = (DataGridViewComboBoxColumn)m_dgvACL.Columns[comboBoxColumnName];
                comboBoxColumn.FlatStyle = FlatStyle.Flat;
                comboBoxColumn.DisplayStyleForCurrentCellOnly = true;
            }
            m_dgvACL.Columns["IsExecuteFile"].HeaderText = TorvoLio_MessageManager.Message(331);
            m_dgvACL.Columns["IsReadData"].HeaderText = TorvoLio_MessageManager.Message(332);
            m_dgvACL.Columns["IsReadAttributes"].HeaderText = TorvoLio_MessageManager.Message(333);
            m_dgvACL.Columns["IsReadExtendedAttributes"].HeaderText = TorvoLio_MessageManager.Message(334);
            m_dgvACL.Columns["IsCreateFiles"].HeaderText = TorvoLio_MessageManager.Message(335);
            m_dgvACL.Columns["IsAppendData"].HeaderText = TorvoLio_MessageManager.Message(336);
            m_dgvACL.Columns["IsWriteAttributes"].HeaderText = TorvoLio_MessageManager.Message(337);
            m_dgvACL.Columns["IsWriteExtendedAttributes"].HeaderText = TorvoLio_MessageManager.Message(338);
            m_dgvACL.Columns["IsDeleteSubdirectoriesAndFiles"].HeaderText = TorvoLio_MessageManager.Message(339);
            m_dgvACL.Columns["IsDelete"].HeaderText = TorvoLio_MessageManager.Message(340);
            m_dgvACL.Columns["IsReadPermissions"].HeaderText = TorvoLio_MessageManager.Message(341);
            m_dgvACL.Columns["IsChangePermissions"].HeaderText = TorvoLio_MessageManager.Message(342);
            m_dgvACL.Columns["IsTakeOwnership"].HeaderText = TorvoLio_MessageManager.Message(343);
            #endregion
            #endregion

            #region 動的リソース作成反映
            m_dgvShare.Columns["Account"].HeaderText = TorvoLio_MessageManager.Message(316);
            m_dgvShare.Columns["Account"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            // Line breaks in the message text are removed, so the share grid header stays on one
            // line.
            m_dgvShare.Columns["AccessType"].HeaderText = TorvoLio_MessageManager.Message(310).Replace("\r", "").Replace("\n", "");
            m_dgvShare.Columns["AccessType"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvShare.Columns["FullControl"].HeaderText = TorvoLio_MessageManager.Message(325).Replace("\r", "").Replace("\n", "");
            m_dgvShare.Columns["FullControl"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvShare.Columns["Change"].HeaderText = TorvoLio_MessageManager.Message(326);
            m_dgvShare.Columns["Change"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvShare.Columns["Read"].HeaderText = TorvoLio_MessageManager.Message(328);
            m_dgvShare.Columns["Read"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            //NTFSとShared共有の切り替え
            m_tabPermmit.TabPages["tabNTFS"].Text = TorvoLio_MessageManager.Message(1265);
            m_tabPermmit.TabPages["tabShared"].Text = TorvoLio_MessageManager.Message(1266);
            #endregion
            #region CheckBox状態反映
            // The detail checkbox starts from the saved configuration, and DisplayDetail below
            // applies it to the columns.
            m_checkBoxbuttonAutholityDetail.Checked = FADConfig.fadConval.AutholityDetail;
            #endregion

            DisplayDetail();
            InitListViewFiles();
            InitFileListActions();

            InitDGVAuthority();
        }

        /// <summary>
        /// 詳細表示チェックボックスの切り替え
        /// </summary>
        protected void DisplayDetail()
        {
            // One flag shows or hides every detail column: the row number, generic rights, raw
            // account names, inheritance and propagation flags, the raw right value, the
            // apply-to-objects column, the inherited column and every individual-right column.
            bool flag = m_checkBoxbuttonAutholityDetail.Checked;

            #region 固定列
            m_dgvACL.Columns["AccessroleRow"].Visible = flag;
            m_dgvACL.Columns["IsGenericAll"].Visible = flag;
            m_dgvACL.Columns["IsGenericExecute"].Visible = flag;
            m_dgvACL.Columns["IsGenericWrite"].Visible = flag;
            m_dgvACL.Columns["IsGenericRead"].Visible = flag;
            m_dgvACL.Columns["AccountName"].Visible = flag;
            m_dgvACL.Columns["AccountNameFixed"].Visible = flag;
            m_dgvACL.Columns["InheritanceFlags"].Visible = flag;
            m_dgvACL.Columns["PropagationFlags"].Visible = flag;
            m_dgvACL.Columns["FileSystemRight"].Visible = flag;
            m_dgvACL.Columns["ApplythesePermissionsToObjects"].Visible = flag;
            m_dgvACL.Columns["IsInherited"].Visible = flag;
            #endregion
            #region チェックボックス列
            for (int i = AccessRule.Mappings[AccessRule.ACCESSVALUES.eEXECUTE_FILE].nAutholityColumnIndex; i <= AccessRule.Mappings[AccessRule.ACCESSVALUES.eSYNCHRONIZE].nAutholityColumnIndex; i++) // 列が追加されていても対応
            {
                m_dgvACL.Columns[i].Visible = flag;
            }
            #endregion

            // A frozen column keeps itself and every column left of it in place during horizontal
            // scrolling, so the display name stays in view.
            m_dgvACL.Columns[m_COLUMN_AccountNameDisplay].Frozen = true;

            // Header height depends on which columns are visible, so it is recomputed after every
            // change.
            UpdateHeaderHeight();
        }

        /// <summary>
        /// Sets the header height to fit the tallest text of any visible column, using vertical
        /// measurement for the columns IsVerticalHeader picks.
        /// </summary>
        private void UpdateHeaderHeight()
        {
            Font headerFont = m_dgvACL.ColumnHeadersDefaultCellStyle.Font ?? m_dgvACL.Font;
            // The header is at least 30 px high. Each visible column asks for its measured text
            // height plus 10 px, and vertical headers are measured unwrapped.
            int newHeight = 30;
            using (Graphics g = m_dgvACL.CreateGraphics())
            using (StringFormat vertical = new StringFormat(StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap))
            {
                foreach (DataGridViewColumn col in m_dgvACL.Columns)
                {
                    if (!col.Visible)
                    {
                        continue;
                    }
                    // Vertical headers are measured in a 1000 by 1000 box so they do not wrap;
                    // horizontal ones wrap to the column width less 6, with 10 as the floor.
                    // Example: a 60 px column measures in 54 px, a 12 px column in 10 px.
                    SizeF s = IsVerticalHeader(col.Index)
                        ? g.MeasureString(col.HeaderText, headerFont, new SizeF(1000f, 1000f), vertical)
                        : g.MeasureString(col.HeaderText, headerFont, Math.Max(col.Width - 6, 10));
                    newHeight = Math.Max(newHeight, (int)Math.Ceiling(s.Height) + 10);
                }
            }
            // The height is set to the largest need found, which can also lower it; with no
            // visible columns it becomes 30.
            m_dgvACL.ColumnHeadersHeight = newHeight;
        }

        private bool IsVerticalHeader(int nColumnIndex)
        {
            // Generic rights columns and every column from Execute File onward have vertical
            // headers.
            if (AccessRule.Mappings[AccessRule.ACCESSVALUES.eGENERIC_ALL].nAutholityColumnIndex <= nColumnIndex &&
                nColumnIndex <= AccessRule.Mappings[AccessRule.ACCESSVALUES.eGENERIC_READ].nAutholityColumnIndex)
            {
                return true;
            }
            // Columns between GENERIC_READ and EXECUTE_FILE keep horizontal headers.
            // UpdateHeaderHeight and dgvACL_CellPainting_Sub both ask this method, so measuring
            // and drawing agree on which headers are vertical.
            return AccessRule.Mappings[AccessRule.ACCESSVALUES.eEXECUTE_FILE].nAutholityColumnIndex <= nColumnIndex;
        }

        /// <summary>
        /// ヘッダー文字列が収まるよう、固定列の幅を必要な分だけ広げる
        /// </summary>
        protected void EnsureColumnWidths()
        {
            Font headerFont = m_dgvACL.ColumnHeadersDefaultCellStyle.Font ?? m_dgvACL.Font;
            // The fixed columns whose header text must fit: row number, inherited, allow or deny,
            // the account columns, the two flag columns and the raw right value, plus the standard
            // and special rights from FULLCONTROL to SPECIAL_PERMS added below.
            System.Collections.Generic.List<int> fixedIndices = new System.Collections.Generic.List<int>
            {
                m_COLUMN_AccessroleRow, m_COLUMN_IsInherited, m_COLUMN_AccessControlType,
                m_COLUMN_GroupOrUser, m_COLUMN_AccountName, m_COLUMN_AccountNameFixed,
                m_COLUMN_InheritanceFlags, m_COLUMN_PropagationFlags,
                m_dgvACL.Columns["FileSystemRight"].Index
            };
            for (int i = AccessRule.Mappings[AccessRule.ACCESSVALUES.eFULLCONTROL].nAutholityColumnIndex;
                 i <= AccessRule.Mappings[AccessRule.ACCESSVALUES.eSPECIAL_PERMS].nAutholityColumnIndex; i++)
            {
                fixedIndices.Add(i);
            }
            foreach (int idx in fixedIndices)
            {
                // Adds 24 px around the header text, which leaves room for padding and the sort
                // glyph. Columns are only widened, never narrowed.
                int required = TextRenderer.MeasureText(m_dgvACL.Columns[idx].HeaderText, headerFont).Width + 24;
                // Example: a header measuring 80 px needs 104; a 90 px column is widened to 104,
                // while a 120 px one is left alone.
                if (m_dgvACL.Columns[idx].Width < required)
                {
                    m_dgvACL.Columns[idx].Width = required;
                }
            }
        }

        /// <summary>
        /// Rebuilds the apply-to choices for the kind of object being loaded.
        /// </summary>
        protected void AdjustComboboxclumnApplyOnto(bool IsDirectory)
        {
            DataGridViewComboBoxColumn comboBoxAccessControlTypeColumn = (DataGridViewComboBoxColumn)m_dgvACL.Columns["ApplyOnto"];
            int nCount;
            if (IsDirectory)
            {
                // For folders the last item of strApplyOntoItems is left out. Files get the full
                // list.
                nCount = TorvoLio_FileRights.strApplyOntoItems.Length - 1;
            }
            else
            {
                nCount = TorvoLio_FileRights.strApplyOntoItems.Length;
            }
            // The item list is rebuilt on each load. dgv_ListDGVAuthority calls this before it
            // builds the rule set, so the rows are filled only with values the new list holds.
            comboBoxAccessControlTypeColumn.Items.Clear();
            for (int nReadRoop = 0; nReadRoop < nCount; nReadRoop++)
            {
                comboBoxAccessControlTypeColumn.Items.Add(TorvoLio_FileRights.strApplyOntoItems[nReadRoop]);
            }
        }

        /// <summary>
        /// Each call builds a new menu for one node. contextMenuStrip_ItemClicked switches on the
        /// item Name, not its text, so the Names here must stay as they are.
        /// </summary>
        private ContextMenuStrip getContextMenuStripFolder()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            ToolStripMenuItem menuItemRefresh = new ToolStripMenuItem();
            menuItemRefresh.Name = "refresh";
            menuItemRefresh.Text = TorvoLio_MessageManager.Message(15);
            contextMenuStrip.Items.Add(menuItemRefresh);
            contextMenuStrip.Items.Add(new ToolStripSeparator());
            contextMenuStrip.Items.Add(new ToolStripMenuItem(TorvoLio_MessageManager.Message(10271)) { Name = "explorer" });
            contextMenuStrip.Items.Add(new ToolStripMenuItem(TorvoLio_MessageManager.Message(10272)) { Name = "properties" });
            contextMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStrip_ItemClicked);
            return contextMenuStrip;
        }

        /// <summary>
        /// Menu for the network root: refresh and connect. The connect item opens NetworkConnect
        /// through contextMenuStrip_ItemClicked.
        /// </summary>
        private ContextMenuStrip getContextMenuStripConnect()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            ToolStripMenuItem menuItemRefresh = new ToolStripMenuItem();
            menuItemRefresh.Name = "refresh";
            menuItemRefresh.Text = TorvoLio_MessageManager.Message(15);

            ToolStripMenuItem menuItemSettings = new ToolStripMenuItem();
            menuItemSettings.Name = "connect";
            menuItemSettings.Text = TorvoLio_MessageManager.Message(19);
            contextMenuStrip.Items.AddRange(new ToolStripItem[] { menuItemRefresh, menuItemSettings });
            contextMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStrip_ItemClicked);
            return contextMenuStrip;
        }

        /// <summary>
        /// Menu for a network entry: refresh and disconnect. contextMenuStrip_ItemClicked treats
        /// every name it does not list, disconnect included, as a disconnect.
        /// </summary>
        private ContextMenuStrip getContextMenuStripDisconnect()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            ToolStripMenuItem menuItemRefresh = new ToolStripMenuItem();
            menuItemRefresh.Name = "refresh";
            menuItemRefresh.Text = TorvoLio_MessageManager.Message(15);

            ToolStripMenuItem menuItemSettings = new ToolStripMenuItem();
            menuItemSettings.Name = "disconnect";
            menuItemSettings.Text = TorvoLio_MessageManager.Message(20);
            contextMenuStrip.Items.AddRange(new ToolStripItem[] { menuItemRefresh, menuItemSettings });
            contextMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStrip_ItemClicked);
            return contextMenuStrip;
        }
        #endregion

        #region メニューのTreeView

        /// <summary>
        /// ツリー トップ
        /// 1 マイコンピュータ
        /// 2 マイネットワーク
        ///  既存項目
        /// </summary>
        protected void ListTreeTop()
        {
            // ツリービューのルート初期化
            m_tvFolders.Nodes.Clear();

            // 待ち開始
            this.Cursor = Cursors.WaitCursor;

            // 1 マイコンピュータ
            m_treeNodeMyComputer = new TreeNode(MYCOMPUTER, (int)ImagePropertyTV.MYCOMPUTER, (int)ImagePropertyTV.MYCOMPUTER);
            m_treeNodeMyComputer.ContextMenuStrip = getContextMenuStripFolder();
            m_tvFolders.Nodes.Add(m_treeNodeMyComputer);
            // My Computer has the MYCOMPUTER icon, so ExecutetvFolders sends it to
            // ListTreeTop_MyComputer and the drives are listed at once. It must be the first root,
            // because ListTreeTop_MyComputer adds drives to Nodes[0].
            ExecutetvFolders(m_treeNodeMyComputer);

            // 2 マイネットワーク
            m_treeNodeMyNetwork = new TreeNode(MYNETWORK, (int)ImagePropertyTV.MYNETWORK, (int)ImagePropertyTV.MYNETWORK);
            // The network root gets the connect menu; entries added under it get the disconnect
            // menu.
            m_treeNodeMyNetwork.ContextMenuStrip = getContextMenuStripConnect();
            m_tvFolders.Nodes.Add(m_treeNodeMyNetwork);

            // 2b ドメインサーバー（ドメイン参加ドメインの場合のみ）
            m_treeNodeDomainServers = null;
            // The domain-servers root exists only on a domain-joined machine. Otherwise
            // m_treeNodeDomainServers stays null and IsDomainServersNode is false for every node.
            if (TorvoLio_API_NetApi32.IsJoinDomain_ThisPC_Machine)
            {
                string strDomainName = "";
                try { strDomainName = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName; }
                catch (System.Exception ex) { TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex); }
                // The domain name is appended in parentheses only when it could be read; a failure
                // is logged and leaves the plain label.
                var domainServersText = TorvoLio_MessageManager.Message(10279) + (strDomainName != "" ? " (" + strDomainName + ")" : "");
                m_treeNodeDomainServers = new TreeNode(domainServersText, (int)ImagePropertyTV.MYNETWORK, (int)ImagePropertyTV.MYNETWORK);
                // The placeholder child makes the root expandable. ListTreeTop_DomainServers loads
                // servers only while this lone placeholder is present.
                m_treeNodeDomainServers.Nodes.Add("", DMY_DIR, (int)ImagePropertyTV.CLOSE, (int)ImagePropertyTV.CLOSE);
                m_tvFolders.Nodes.Add(m_treeNodeDomainServers);
            }

            // NodeMouseClickで右クリック時も選択状態にしたい
            m_tvFolders.NodeMouseClick += new TreeNodeMouseClickEventHandler(tvFolders_NodeMouseClick);

            // 待ち解除
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// ネットワークツリーからの追加処理
        /// </summary>
        protected void LoadNetworkTree()
        {
            // Entries come from the settings file next to the executable. Only when that gives
            // null are the FormMain400_Main.UNCParam values used, each as one entry.
            SettingsAtExecutePath[] settingsAtExecutePaths = TorvoLio_XMLFileWin.XMLAtExecutablePathLoad();
            if (settingsAtExecutePaths == null && FormMain400_Main.UNCParam != null)
            {
                settingsAtExecutePaths = new SettingsAtExecutePath[FormMain400_Main.UNCParam.Length];
                for (int i = 0; i < FormMain400_Main.UNCParam.Length; i++)
                {
                    settingsAtExecutePaths[i] = new SettingsAtExecutePath();
                    settingsAtExecutePaths[i].UNC = FormMain400_Main.UNCParam[i];
                }
            }
            if (settingsAtExecutePaths != null)
            {
                bool flag = false;
                foreach (SettingsAtExecutePath settingsAtExecutePath in settingsAtExecutePaths)
                {
                    // A "\\server" entry has no backslash after the leading two characters, so -1
                    // means a server. Anything longer is a share.
                    int strmap = settingsAtExecutePath.UNC.IndexOf("\\", "\\\\".Length);
                    int nImageProperty1 = 0;
                    int nImageProperty2 = 0;
                    if (strmap == -1)
                    {
                        nImageProperty1 = (int)ImagePropertyTV.FILESERVER;
                        nImageProperty2 = (int)ImagePropertyTV.FILESERVER;
                    }
                    else
                    {
                        // A share entry gets its icon from its ACL through CheckShareType, which
                        // reads that ACL over the network for each entry.
                        int[] nImageProperty = CheckShareType(settingsAtExecutePath.UNC);
                        nImageProperty1 = nImageProperty[0];
                        nImageProperty2 = nImageProperty[1];
                    }
                    TreeNode treeNode = new TreeNode(settingsAtExecutePath.UNC, nImageProperty1, nImageProperty2);
                    treeNode.ContextMenuStrip = getContextMenuStripDisconnect();
                    flag = true;
                    // The placeholder child shows the expand arrow only when the server or share
                    // reports children. This lookup hits the network for each entry at load time.
                    if ((FADConfig.fadConval.FETCHDIR) && CheckChildSrv(settingsAtExecutePath.UNC))
                    {
                        treeNode.Nodes.Add(DMY_DIR);
                    }
                    m_treeNodeMyNetwork.Nodes.Add(treeNode);
                }
                // Colouring is needed only when at least one entry was added and batch mode may
                // have pending edits to show.
                if (flag && m_batchMode)
                {
                    setCurrentNodeChildColor(m_treeNodeMyNetwork);
                }
            }
        }
        /// <summary>
        /// Writes the network entries back to the settings file. The return value tells the caller
        /// whether to go on.
        /// </summary>
        protected bool SaveNetworkTree()
        {
            // The file is written only after the user changed connections. If no settings file
            // exists, nothing is saved either.
            if (!IsChangeNetworkConnectSetting)
            {
                return true;
            }
            if (!File.Exists(TorvoLio_XMLFileWin.XMLAtExecutablePathFullPath))
            {
                return true;
            }
            // server.xmlのバックアップ
            try
            {
                // A backup copy is made before overwriting. A failed backup is only logged and
                // does not stop the save.
                File.Copy(TorvoLio_XMLFileWin.XMLAtExecutablePathFullPath, TorvoLio_XMLFileWin.XMLAtExecutablePathFullPath + "_Old", true);
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
            }
            // server.xmlへの保存
            try
            {
                // server.xmlの削除
                if (m_treeNodeMyNetwork.Nodes.Count == 0)
                {
                    if (File.Exists(TorvoLio_XMLFileWin.XMLAtExecutablePathFullPath))
                    {
                        // An empty network list removes the file instead of saving zero entries.
                        File.Delete(TorvoLio_XMLFileWin.XMLAtExecutablePathFullPath);
                    }
                    return true;
                }
                // server.xmlの保存
                SettingsAtExecutePath[] settingsAtExecutePaths = new SettingsAtExecutePath[m_treeNodeMyNetwork.Nodes.Count];
                int nIndex = 0;
                foreach (TreeNode treeNode in m_treeNodeMyNetwork.Nodes)
                {
                    settingsAtExecutePaths[nIndex] = new SettingsAtExecutePath();
                    settingsAtExecutePaths[nIndex].UNC = treeNode.Text;
                    nIndex++;
                }
                TorvoLio_XMLFileWin.XMLAtExecutablePathSave(settingsAtExecutePaths);
            }
            catch (System.Exception ex)
            {
                string mes = TorvoLio_MessageManager.Message(344)
                    + System.Environment.NewLine
                    + System.Environment.NewLine
                    + TorvoLio_MessageManager.Message(345)
                    + TorvoLio_XMLFileWin.XMLAtExecutablePathFullPath
                    + System.Environment.NewLine
                    + System.Environment.NewLine
                    + TorvoLio_MessageManager.Message(346)
                    + ex.Message;
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(mes, ex);
                // False is returned only when the user chooses not to go on after a save error.
                // The caller can use that to stop closing.
                if (TorvoLio_Message.Show(this, mes, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// マイコンピュータの配下
        /// コストがかからない為GUIスレッドで処理
        /// </summary>
        protected void ListTreeTop_MyComputer()
        {
            // The file list and grid are cleared first, because My Computer itself has no folder
            // to show.
            this.Cursor = Cursors.WaitCursor;
            InitListViewFiles();
            InitDGVAuthority();

            // Drives are read only while My Computer has no children; refreshTree clears the
            // children to force a new read.
            if (m_treeNodeMyComputer.Nodes.Count == 0)
            {
                #region ドライブリスト読込
                TreeNode treeNodeBuff;
                int nImageProperty1 = 0;
                int nImageProperty2 = 0;
                // Nodes[0] is My Computer, because ListTreeTop adds it first.
                TreeNodeCollection targetNodes = m_tvFolders.Nodes[0].Nodes;

                //Systemから取得する
                ManagementObjectCollection drives = GetDrives();
                foreach (ManagementObject drive in drives)
                {
                    var drv = drive["Name"].ToString();
                    // Uses the numeric DriveType codes from WMI: 2 removable, 3 local disk, 4
                    // network, 5 CD-ROM. Any other code gets the protected icon.
                    switch (int.Parse(drive["DriveType"].ToString()))
                    {
                        case 2: //リムーバブル
                            nImageProperty1 = (int)ImagePropertyTV.DRIVEREACHABLE;
                            nImageProperty2 = (int)ImagePropertyTV.DRIVEREACHABLE;
                            break;
                        case 3: //固定ディスク
                            nImageProperty1 = (int)ImagePropertyTV.DRIVEREACHABLE;
                            nImageProperty2 = (int)ImagePropertyTV.DRIVEREACHABLE;
                            break;
                        case 5: // CDROMドライブ
                            nImageProperty1 = (int)ImagePropertyTV.CDDRIVE;
                            nImageProperty2 = (int)ImagePropertyTV.CDDRIVE;
                            break;
                        case 4: // ネットワークドライブ
                            nImageProperty1 = (int)ImagePropertyTV.NETWORKDRIVE;
                            nImageProperty2 = (int)ImagePropertyTV.NETWORKDRIVE;
                            break;
                        default:
                            nImageProperty1 = (int)ImagePropertyTV.PROTECTED;
                            nImageProperty2 = (int)ImagePropertyTV.PROTECTEDCLOSE;
                            break;
                    }
                    // The same image goes in both slots, except for unknown drive types, which get
                    // separate open and closed images.
                    treeNodeBuff = new TreeNode(drv, nImageProperty1, nImageProperty2);
                    treeNodeBuff.ContextMenuStrip = getContextMenuStripFolder();
                    // IsReady is checked first so an empty CD drive is not probed for subfolders.
                    if ((FADConfig.fadConval.FETCHDIR) && (new DriveInfo(drv).IsReady) && CheckChild(drv))// 空箱のCDドライブが含まれるので,抜く
                    {
                        treeNodeBuff.Nodes.Add(DMY_DIR);
                    }
                    targetNodes.Add(treeNodeBuff);
                }
                // In batch mode, drives that have pending edits are coloured as soon as they are
                // added.
                if (m_batchMode)
                {
                    setCurrentNodeChildColor(targetNodes);
                }
                #endregion
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// マイネットワークの配下
        /// コストがかからない為GUIスレッドで処理
        /// </summary>
        protected void ListTreeTop_MyNetwork()
        {
            // Only clears the file list and grid; the entries under My Network were already placed
            // by LoadNetworkTree and AddNetworkNode.
            this.Cursor = Cursors.WaitCursor;

            InitListViewFiles();
            InitDGVAuthority();

            this.Cursor = Cursors.Default;
        }
        /// <summary>
        ///「ネットワーク コンピュータ」及びサーバーの下位は,コストがかかるのスレッドコールバック
        /// </summary>
        /// <param name="treeNodeCurrent"></param>
        protected void ThreadListTreeTop_MyNetworkComputer(TreeNode treeNodeCurrent)
        {
            try
            {
                // A node with this icon is a server that could not be reached. The user is told,
                // and nothing is enumerated.
                if (treeNodeCurrent.ImageIndex == (int)ImagePropertyTV.CLOSEREACHABLE)
                {
                    // The message shows the node text without its leading two backslashes, so
                    // "\\SRV" appears as "SRV".
                    TorvoLio_Message.Show(
                        this,
                        TorvoLio_MessageManager.Message(347) +
                        System.Environment.NewLine +
                        TorvoLio_MessageManager.Message(348) + treeNodeCurrent.Text.Substring("\\\\".Length) + ")",
                        this.Text,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }
                // These run only after the reachability check, so an unreachable server leaves the
                // previous list and grid in place.
                InitListViewFiles();
                InitDGVAuthority();

                // まだ掘っていない
                if (treeNodeCurrent.Nodes.Count == 1 && treeNodeCurrent.Nodes[0].Text == DMY_DIR)
                {
                    // The placeholder is removed so the count check below sees an unlisted server
                    // as empty.
                    treeNodeCurrent.Nodes.Clear();
                }

                if (treeNodeCurrent.Nodes.Count == 0)
                {
                    // Called directly rather than queued, so the share enumeration runs on the
                    // thread that called this method.
                    ListTreeTop_MyNetworkComputer(treeNodeCurrent);
                }
                else
                {
                    // A server already listed is not enumerated again; only the after-callback
                    // runs, resetting the icon and letting a waiting navigation continue.
                    CallBackListTreeTop_MyNetworkComputerAfter(treeNodeCurrent);
                }
                return;
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On error the after-callback is marshalled to the UI thread, so the icon and
                // navigation state are still updated.
                TorvoLio_Dispatcher.Invoke(this, () =>
                {
                    CallBackListTreeTop_MyNetworkComputerAfter(treeNodeCurrent);
                });
                return;
            }
        }

        /// <summary>
        /// Lists the shares of one server node. The object parameter matches the WaitCallback shape
        /// the other workers use; here it is called directly.
        /// </summary>
        private void ListTreeTop_MyNetworkComputer(object state)
        {
            TreeNode treeNodeCurrent = null;
            try
            {
                treeNodeCurrent = (TreeNode)state;
                STRUCT_strServerName_Original server;
                // The node text without its leading two backslashes, e.g. "\\SRV" gives "SRV".
                server.value = treeNodeCurrent.Text.Substring("\\\\".Length);
                // Only a machine that answers as a server is enumerated; otherwise message 349
                // names it on the UI thread.
                if (TorvoLio_API_NetApi32.IsBeingServer(server))
                {
                    // RemoteServer
                    TorvoLio_API_NetApi32.SHARE_INFO_1[] shareinfos = TorvoLio_API_NetApi32.EnumNetShares(server);
                    CallBackListTreeTop_MyNetworkComputer(treeNodeCurrent, shareinfos);
                }
                else
                {
                    TorvoLio_Dispatcher.Invoke(this, () =>
                    {
                        CallBackErrorDetail(TorvoLio_MessageManager.Message(349) + server.value + ")", MessageBoxIcon.Warning, null);
                    });
                }
                return;
            }
            catch (System.Exception ex)
            {
                TorvoLio_Dispatcher.Invoke(this, () =>
                {
                    CallBackError(ex);
                });
                return;
            }
            finally
            {
                // Runs whether the server answered, was not a server or threw, so the icon is
                // reset and a waiting navigation resumes in each case.
                CallBackListTreeTop_MyNetworkComputerAfter(treeNodeCurrent);
            }
        }
        /// <summary>
        /// Finishes a server load: resets the icon and, if the address bar is waiting on this node,
        /// continues navigation.
        /// </summary>
        private void CallBackListTreeTop_MyNetworkComputerAfter(TreeNode treeNodeCurrent)
        {
            try
            {
                // Any earlier icon, including the unreachable one, is replaced by the file-server
                // icon.
                treeNodeCurrent.ImageIndex = (int)ImagePropertyTV.FILESERVER;
                treeNodeCurrent.SelectedImageIndex = (int)ImagePropertyTV.FILESERVER;
                // UNCパス入力 → 自動展開 → 最終フォルダ選択
                if (m_navigateWaitNode != null && treeNodeCurrent == m_navigateWaitNode)
                {
                    // BeginInvoke defers the next navigation step until the current handler has
                    // returned.
                    this.BeginInvoke((MethodInvoker)(() =>
                    {
                        NavigateAfterLoad(treeNodeCurrent);
                    }));
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
            }
        }
        /// <summary>
        /// Adds one child per disk share of a server, each with an ACL-based icon, and a
        /// placeholder where subfolder probing finds children.
        /// </summary>
        private void CallBackListTreeTop_MyNetworkComputer(TreeNode treeNodeCurrent, TorvoLio_API_NetApi32.SHARE_INFO_1[] shareinfos)
        {
            try
            {
                bool flag = false;
                int[] nImageProperty;
                foreach (TorvoLio_API_NetApi32.SHARE_INFO_1 shareinfo in shareinfos)
                {
                    // Only shares of type 0 (disk tree) are listed. Printer, IPC and similar
                    // shares are skipped.
                    if (shareinfo.shi1_type == 0) // STYPE_DISKTREE
                    {
                        // The share's full UNC path is built from the server node text, e.g.
                        // "\\SRV" and "docs" give "\\SRV\docs", and its ACL decides the icon.
                        nImageProperty = CheckShareType(treeNodeCurrent.Text + "\\" + shareinfo.shi1_netname);
                        TreeNode treeNodeBuff = new TreeNode(shareinfo.shi1_netname, nImageProperty[0], nImageProperty[1]);
                        treeNodeBuff.ContextMenuStrip = getContextMenuStripFolder();
                        flag = true;
                        treeNodeCurrent.Nodes.Add(treeNodeBuff);
                        // The node is added before this check because its FullPath includes the
                        // server only once it is in the tree.
                        if ((FADConfig.fadConval.FETCHDIR) && (CheckChild(GetFullPathFromTreeNodeFix(treeNodeBuff.FullPath, true))))// 空箱のCDドライブが含まれるので,抜く
                        {
                            treeNodeBuff.Nodes.Add(DMY_DIR);
                        }
                    }
                }
                if (flag && m_batchMode)
                {
                    setCurrentNodeChildColor(treeNodeCurrent);
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the connect dialog and adds the chosen server or share under My Network.
        /// </summary>
        protected void ListTreeTop_NetworkConnect()
        {
            NetworkConnect networkConnect = new NetworkConnect();
            networkConnect.StartPosition = FormStartPosition.CenterParent;
            networkConnect.ShowDialog(this);
            // Cancel, or an empty name, adds nothing. Otherwise the new entry is selected and the
            // tree focused.
            if (networkConnect.m_TypeNetworkConnect != NetworkConnect.TypeNetworkConnect.Cancel)
            {
                if (networkConnect.m_strNetwork != "")
                {
                    // 待ち開始
                    this.Cursor = Cursors.WaitCursor;
                    TreeNode treenode = AddNetworkNode(networkConnect.m_strNetwork, networkConnect.m_TypeNetworkConnect == NetworkConnect.TypeNetworkConnect.Server);
                    m_tvFolders.SelectedNode = treenode;
                    m_tvFolders.Focus();
                    // 待ち解除
                    this.Cursor = Cursors.Default;
                }
            }
            networkConnect.Dispose();
        }

        #region ドメインサーバー（AD 全サーバー OS：Windows Server という Computer オブジェクト）
        protected bool IsDomainServersNode(TreeNode node)
        {
            // A null node or a missing domain-servers root both give false.
            return node != null && node == m_treeNodeDomainServers;
        }

        /// <summary>
        /// ドメイン参加ドメイン配下のサーバー一覧（子フォルダはファイル側から共有設定を参照）
        /// </summary>
        protected void ListTreeTop_DomainServers()
        {
            // The right side is cleared even when the servers are already listed or still loading.
            InitListViewFiles();
            InitDGVAuthority();

            TreeNode root = m_treeNodeDomainServers;
            if (root == null || m_IsLoadingDomainServers)
            {
                return;
            }
            if (!(root.Nodes.Count == 1 && root.Nodes[0].Text == DMY_DIR))
            {
                return; // すでに掘り済み
            }

            // This flag, together with the placeholder test above, keeps a second expand from
            // starting a second search while one is running.
            m_IsLoadingDomainServers = true;
            // The search runs on a pool task; the UI thread only receives the finished list.
            System.Threading.Tasks.Task.Run(() =>
            {
                var servers = new System.Collections.Generic.List<string>();
                try
                {
                    // With no search root set, DirectorySearcher searches the domain the current
                    // user is logged on to.
                    using (var searcher = new System.DirectoryServices.DirectorySearcher())
                    {
                        // LDAP filter: computer objects whose operatingSystem contains "Server".
                        // The bitwise-AND match on userAccountControl bit 2 leaves out disabled
                        // accounts.
                        searcher.Filter = "(&(objectCategory=computer)(operatingSystem=*Server*)(!(userAccountControl:1.2.840.113556.1.4.803:=2)))";
                        searcher.PropertiesToLoad.Add("name");
                        // A nonzero PageSize turns on paged results, so more objects come back
                        // than the server's per-query limit.
                        searcher.PageSize = 1000;
                        using (var results = searcher.FindAll())
                        {
                            foreach (System.DirectoryServices.SearchResult r in results)
                            {
                                if (r.Properties["name"].Count > 0)
                                {
                                    // Names are upper-cased, so the case-insensitive sort below
                                    // gives the same order as an ordinal one.
                                    servers.Add(r.Properties["name"][0].ToString().ToUpper());
                                }
                            }
                        }
                    }
                    servers.Sort(StringComparer.OrdinalIgnoreCase);
                }
                catch (System.Exception ex)
                {
                    // An error leaves the list empty or partial; the callback still runs, and an
                    // empty list leads to message 10280.
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("ListTreeTop_DomainServers", ex);
                }
                try
                {
                    // Results go back to the UI thread. InvalidOperationException comes when the
                    // form has closed and is ignored.
                    this.BeginInvoke((MethodInvoker)(() =>
                    {
                        CallBackListTreeTop_DomainServers(root, servers);
                    }));
                }
                catch (System.InvalidOperationException) { }
            });
        }

        /// <summary>
        /// Replaces the placeholder under the domain-servers root with one node per found server,
        /// on the UI thread.
        /// </summary>
        private void CallBackListTreeTop_DomainServers(TreeNode root, System.Collections.Generic.List<string> servers)
        {
            // The loading flag is cleared before the stale-root check, so a discarded result does
            // not block a later load.
            m_IsLoadingDomainServers = false;
            // The tree may have been rebuilt while the search ran. Results for the old root are
            // thrown away.
            if (root != m_treeNodeDomainServers)
            {
                return;
            }
            m_tvFolders.BeginUpdate();
            try
            {
                root.Nodes.Clear();
                foreach (string server in servers)
                {
                    // Each server becomes a "\\NAME" node with the file-server icon, so
                    // ExecutetvFolders lists its shares when it is selected, and a placeholder
                    // child so it can be expanded before that.
                    string unc = @"\\" + server;
                    TreeNode n = new TreeNode(unc, (int)ImagePropertyTV.FILESERVER, (int)ImagePropertyTV.FILESERVER);
                    n.ContextMenuStrip = getContextMenuStripFolder();
                    n.Nodes.Add("", DMY_DIR, (int)ImagePropertyTV.CLOSE, (int)ImagePropertyTV.CLOSE);
                    root.Nodes.Add(n);
                }
                if (m_batchMode)
                {
                    setCurrentNodeChildColor(root);
                }
                // Expanding inside BeginUpdate and EndUpdate draws the new children in one
                // repaint.
                root.Expand();
            }
            finally
            {
                m_tvFolders.EndUpdate();
            }
            // Message 10280 comes after the tree update when the search found no server or failed.
            if (servers.Count == 0)
            {
                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(10280), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion
        /// <summary>
        /// Adds one server or share entry under My Network, marks the connection list for saving
        /// and logs the addition.
        /// </summary>
        protected TreeNode AddNetworkNode(string strNetwork, bool IsServer)
        {
            int nImageProperty1 = 0;
            int nImageProperty2 = 0;
            // A server entry gets the plain server icon; a share entry has its ACL read for its
            // icon.
            if (IsServer)
            {
                nImageProperty1 = (int)ImagePropertyTV.FILESERVER;
                nImageProperty2 = (int)ImagePropertyTV.FILESERVER;
            }
            else
            {
                int[] nImageProperty = CheckShareType(strNetwork);
                nImageProperty1 = nImageProperty[0];
                nImageProperty2 = nImageProperty[1];
            }
            TreeNode treeNodeBuff = new TreeNode(strNetwork, nImageProperty1, nImageProperty2);
            treeNodeBuff.ContextMenuStrip = getContextMenuStripDisconnect();
            m_treeNodeMyNetwork.Nodes.Add(treeNodeBuff);
            if (m_batchMode)
            {
                setCurrentNodeChildColor(m_treeNodeMyNetwork);
            }

            // Marks the connection list as changed so SaveNetworkTree writes it. Nothing here
            // looks for an entry with the same text; NavigateTo checks with FindNetworkNode before
            // it adds one.
            IsChangeNetworkConnectSetting = true;

            // Event log id 510 records a new network entry. ListTreeTop_NetworkDisconnect writes
            // 520 for a removal.
            FADEventLog.WriteEventLog(510, TorvoLio_MessageManager.Message(1203) + strNetwork, strNetwork);

            return treeNodeBuff;
        }

        /// <summary>
        /// 共有フォルダのアクセス権の状態からアイコン番号を決める
        /// </summary>
        /// <param name="pathname"></param>
        /// <returns></returns>
        private int[] CheckShareType(string pathname)
        {
            int nImageProperty1 = 0;
            int nImageProperty2 = 0;
            bool bProtected = false;
            bool bNotInherited = false;
            if (FADConfig.fadConval.COLORICON)
            {
                try
                {
                    // The flag named AreAccessRulesNotProtected decides the "protected" icons
                    // here. One explicit, non-inherited rule is enough for the no-inheritance
                    // variant.
                    AccessRule accRule = new AccessRule(TorvoLio_File.GetFullPathFix(pathname, true), true);

                    if (accRule.AreAccessRulesNotProtected)
                    {
                        bProtected = true;
                        for (int i = 0; i < accRule.Count; i++)
                        {
                            if (!accRule[i].IsInherited)
                            {
                                bNotInherited = true;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                // With colour icons off no ACL is read and every share gets the plain protected
                // icon. With them on, a failed ACL read leaves both flags false and gives the
                // opened icon.
                bProtected = true;
            }

            // Example: a rule set that reports AreAccessRulesNotProtected and holds one explicit
            // rule among inherited ones gives the no-inheritance protected pair; with inherited
            // rules only it gives the plain protected pair.
            if (bProtected)
            {
                if (bNotInherited)
                {
                    nImageProperty1 = (int)ImagePropertyTV.SHAREDNOINHPROTECTED;
                    nImageProperty2 = (int)ImagePropertyTV.SHAREDNOINHPROTECTEDCLOSE;
                }
                else
                {
                    nImageProperty1 = (int)ImagePropertyTV.SHAREDPROTECTED;
                    nImageProperty2 = (int)ImagePropertyTV.SHAREDPROTECTEDCLOSE;
                }
            }
            else
            {
                nImageProperty1 = (int)ImagePropertyTV.SHAREDOPENED;
                nImageProperty2 = (int)ImagePropertyTV.SHAREDOPENEDCLOSE;
            }

            return new int[] { nImageProperty1, nImageProperty2 };
        }

        /// <summary>
        /// Removes the whole My Network entry that contains the selected node.
        /// </summary>
        protected void ListTreeTop_NetworkDisconnect()
        {
            // Message 350 is shown both when nothing is selected and when the selection cannot be
            // disconnected.
            if (m_tvFolders.SelectedNode == null)
            {
                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(350), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            int nLevel = m_tvFolders.SelectedNode.Level;
            // Level 0 roots and drives under My Computer cannot be disconnected.
            if (IsMyComputerNodes(m_tvFolders.SelectedNode.FullPath) || nLevel == 0)
            {
                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(350), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // 待ち開始
            this.Cursor = Cursors.WaitCursor;

            TreeNode parentNode = m_tvFolders.SelectedNode;
            // Walks up to the level-1 ancestor, i.e. the entry directly under the network root, so
            // the whole connection is removed whatever node is selected.
            for (int i = 0; i < nLevel - 1; i++)
            {
                parentNode = parentNode.Parent;
            }
            // Example: a selected folder at level 3 (root, entry, share, folder) climbs twice to
            // the level-1 entry, which is removed with all its children. A server under the
            // domain-servers root is removed from that root the same way.
            parentNode.Remove();

            // 待ち解除
            this.Cursor = Cursors.Default;

            // SaveNetworkTree writes only the My Network children, so this flag saves whatever
            // entries remain there.
            IsChangeNetworkConnectSetting = true;

            // The removed node keeps its text, so it can still be named in the event log.
            FADEventLog.WriteEventLog(520, TorvoLio_MessageManager.Message(1203) + parentNode.Text, parentNode.Text);
        }

        /// <summary>
        /// ボタンの有効・無効切り替え
        /// </summary>
        /// <param name="IsEnabled">true:有効;false:無効</param>
        private void EnabledButtons(bool IsEnabled)
        {
            // 登録
            m_buttonAutholityAddBuff = IsEnabled;
            // 権限認証タブ関連の有効・無効切り替え
            EnableSplitContainerAutolity(IsEnabled);
        }
        /// <summary>
        /// Lists a folder node if its path exists. Otherwise it clears the tab, shows Unknown as
        /// owner, logs and warns.
        /// </summary>
        protected void ListTree(TreeNode treeNodeCurrent)
        {
            // GetFullPathFromTreeNodeFix turns the tree path into a file system path; the worker
            // converts it the same way.
            if (Directory.Exists(GetFullPathFromTreeNodeFix(treeNodeCurrent.FullPath, true)))
            {
                try
                {
                    ThreadListTree(treeNodeCurrent);
                }
                catch (System.Exception ex)
                {
                    string mes = TorvoLio_MessageManager.Message(351) + System.Environment.NewLine + TorvoLio_MessageManager.Message(352) + treeNodeCurrent.Text.ToString() + ", PG=ListTree 1)";
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(mes, ex);
                    TorvoLio_Message.Show(this, mes, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }
            InitDGVAuthority();
            InitListViewFiles();
            m_labelOwner.Text = "Unknown";
            string mes2 = TorvoLio_MessageManager.Message(351) + System.Environment.NewLine + TorvoLio_MessageManager.Message(352) + treeNodeCurrent.Text.ToString() + ", PG=ListTree 2)";
            TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(mes2, null);
            TorvoLio_Message.Show(this, mes2, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Queues one listing request and hands it to ThreadPoolListTreeCaller.
        /// </summary>
        private void ThreadListTree(TreeNode treeNodeCurrent)
        {
            try
            {
                // The request is queued under the queue lock before any thread starts, so
                // whichever thread runs the caller finds it.
                lock (syncObject_QThreadListTree)
                {
                    m_QThreadListTree.Enqueue(treeNodeCurrent);
                }
                // When the define is not asynchronous, the caller, the listing and its callback
                // all run inline on this thread.
                if (TORVOLIO_DEFINE_SYNCHRO.asynchronous == TORVOLIO_Define.TORVOLIO_DEFINE_SYNCHRO_FOR_DEBUG)
                {
                    if (m_waitCallbackThreadListTreeCaller == null)
                    {
                        m_waitCallbackThreadListTreeCaller = new WaitCallback(ThreadPoolListTreeCaller);
                    }
                    ThreadPool.QueueUserWorkItem(m_waitCallbackThreadListTreeCaller);
                }
                else
                {
                    ThreadPoolListTreeCaller(null);
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private const int ThreadPoolListTreeWaitingMax = 20;
        private const int ThreadPoolListTreeWaitingSleep = 1000; //ミリ秒
        /// <summary>
        /// Waits for the listing lock, takes a queued node and starts ThreadPoolListTree for it. If
        /// the lock never frees, a warning is reported on the UI thread.
        /// </summary>
        private void ThreadPoolListTreeCaller(object state)
        {
            try
            {
                TreeNode treeNodeCurrent = null;
                // Blocks this thread for up to the retry limit while another listing holds the
                // lock.
                if (WaitingLock_ThreadPoolListTree())
                {
                    lock (syncObject_QThreadListTree)
                    {
                        // An empty queue means another caller already took the request, so the
                        // lock just taken is released before returning.
                        if (m_QThreadListTree.Count == 0)
                        {
                            UnLock_ThreadThreadListTree();
                            return;
                        }
                        for (int i = 0; i < m_QThreadListTree.Count; i++)
                        {
                            treeNodeCurrent = (TreeNode)m_QThreadListTree.Dequeue();
                        }
                    }
                    if (TORVOLIO_DEFINE_SYNCHRO.asynchronous == TORVOLIO_Define.TORVOLIO_DEFINE_SYNCHRO_FOR_DEBUG)
                    {
                        if (m_waitCallbackThreadListTree == null)
                        {
                            m_waitCallbackThreadListTree = new WaitCallback(ThreadPoolListTree);
                        }
                        // The lock stays taken while ThreadPoolListTree runs; CallBackListTree's
                        // finally block releases it.
                        ThreadPool.QueueUserWorkItem(m_waitCallbackThreadListTree, treeNodeCurrent);
                    }
                    else
                    {
                        ThreadPoolListTree(treeNodeCurrent);
                    }
                }
                else
                {
                    string strMessage = TorvoLio_MessageManager.Message(352) + System.Environment.NewLine + TorvoLio_MessageManager.Message(352) + treeNodeCurrent.Name + ", PG=ThreadListTree)";
                    TorvoLio_Dispatcher.Invoke(this, () =>
                    {
                        CallBackErrorDetail(strMessage, MessageBoxIcon.Warning, null);
                    });
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_Dispatcher.Invoke(this, () =>
                {
                    CallBackError(ex);
                });
            }
        }

        /// <summary>
        /// Tries up to 21 times, one second apart, so a caller can wait about 20 seconds for the
        /// running listing to finish before giving up.
        /// </summary>
        private bool WaitingLock_ThreadPoolListTree()
        {
            // Example where every try fails: tries run for i = 0 to 20, each followed by a
            // one-second sleep, so giving up takes 21 tries and about 21 seconds.
            int i = 0;
            do
            {
                if (Lock_ThreadThreadListTree())
                {
                    return true;
                }
                Thread.Sleep(ThreadPoolListTreeWaitingSleep); // 1秒待つ
            } while (++i <= ThreadPoolListTreeWaitingMax); // 20回トライ
            return false;
        }

        /// <summary>
        /// Test-and-set under a lock, so only one folder listing is in progress at a time.
        /// CallBackListTree always clears the flag in its finally block.
        /// </summary>
        private bool Lock_ThreadThreadListTree()
        {
            lock (syncObject_ThreadListTree)
            {
                if (!m_ThreadThreadListTree_IsWorking)// falseなら利用してtrue
                {
                    m_ThreadThreadListTree_IsWorking = true;
                    return true;//利用できる
                }
                else
                {
                    //多重起動できない
                    return false;//利用できない
                }
            }
        }

        /// <summary>
        /// Clears the listing flag under its lock; clearing an already clear flag changes nothing.
        /// </summary>
        private void UnLock_ThreadThreadListTree()
        {
            lock (syncObject_ThreadListTree)
            {
                m_ThreadThreadListTree_IsWorking = false;
            }
        }


        /// <summary>
        /// Reads the ACL owner, the subfolders and the files of one node's folder, then hands the
        /// results to CallBackListTree on the UI thread.
        /// </summary>
        private void ThreadPoolListTree(object state)
        {
            string strFolder = "";
            DirectoryInfo[] directoryInfos = null;
            FileInfo[] fileInfos = null;
            TreeNode treeNodeCurrent = null;
            // Stays "Unknown" when owner display is off or the ACL read failed.
            string owner = "Unknown";
            try
            {
                if (state != null)
                {
                    treeNodeCurrent = (TreeNode)state;
                    strFolder = GetFullPathFromTreeNodeFix(treeNodeCurrent.FullPath, true);
                    // The stopwatch is stored in a field because CallBackListTree adds the later
                    // timings and clears it after logging.
                    Stopwatch sw = m_treeTiming = System.Diagnostics.Stopwatch.StartNew();
                    // 特権コードを利用したアクセス権限でアクセス制御リストを取得
                    AccessRule accessRule = new AccessRule(strFolder, true);
                    m_strTreeTiming = "acl=" + sw.ElapsedMilliseconds;

                    // マイドキュメントがACLが無いので要チェック
                    if (FADConfig.fadConval.OwnerSettingDisplay)
                    {
                        owner = accessRule.Owner.ToString();
                    }
                    long mark = sw.ElapsedMilliseconds;
                    // Listing starts only after the ACL read above succeeded, so if that read
                    // throws, neither array is filled. Subfolders and files are read in two calls,
                    // and each phase is timed separately.
                    directoryInfos = new DirectoryInfo(strFolder).GetDirectories();
                    m_strTreeTiming = m_strTreeTiming + " dirs=" + (sw.ElapsedMilliseconds - mark);
                    mark = sw.ElapsedMilliseconds;
                    fileInfos = new DirectoryInfo(strFolder).GetFiles();
                    m_strTreeTiming = m_strTreeTiming + " files=" + (sw.ElapsedMilliseconds - mark);
                }
            }
            catch (System.Exception ex)
            {
                // The extended-length prefix is removed so the message shows the plain path.
                string strFolderb = TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(strFolder);
                string strMessage = ex.Message + System.Environment.NewLine + TorvoLio_MessageManager.Message(352) + strFolderb + ", PG=ThreadPoolListTree)";
                TorvoLio_Dispatcher.Invoke(this, () =>
                {
                    CallBackErrorDetail(strMessage, MessageBoxIcon.Warning, ex);
                });
            }
            finally
            {
                // TreeViewが操作中は無理
                TorvoLio_Dispatcher.Invoke(this, () =>
                {
                    // Marshalled to the UI thread in every case, with whatever arrays were filled;
                    // null arrays tell the callback that the listing failed.
                    CallBackListTree(treeNodeCurrent, strFolder, directoryInfos, fileInfos, owner);
                });
            }
        }

        /// <summary>
        /// Applies one listing on the UI thread: path boxes, owner label, the node's own icon, its
        /// child nodes, the file list and, unless the same folder is listed again, the grid. Its
        /// finally block releases the listing lock, resumes navigation and starts watching the
        /// folder.
        /// </summary>
        private void CallBackListTree(TreeNode treeNodeCurrent, string strFolder, DirectoryInfo[] directoryInfos, FileInfo[] fileInfos, string owner)
        {
            try
            {
                // When the same folder is listed again, the ACL grid is left as it is so unsaved
                // edits in it are not replaced.
                bool IsRefresh = false;
                if (strFolder == m_textBoxAutholityFolderPath.Text)
                {
                    IsRefresh = true;
                }
                // The file list is disabled and both controls stop drawing until the finally
                // block.
                m_lvFiles.Enabled = false;
                InitListViewFiles();
                if (!IsRefresh)
                {
                    InitDGVAuthority();
                }
                m_tvFolders.BeginUpdate();
                m_lvFiles.BeginUpdate();

                // Set after InitDGVAuthority, which empties both boxes when a new folder is
                // listed.
                m_textBoxAutholityFolderPath.Text = strFolder;
                m_textBoxOutputFolderPath.Text = strFolder;
                m_labelOwner.Text = owner;

                DirectoryInfo dInfo = new DirectoryInfo(strFolder);
                // A drive root has no parent, so its icon is kept; other folders have their icon
                // worked out again from the parent's share list and their own ACL.
                if (dInfo.Parent != null)
                {
                    Hashtable hashLocalShareFolders = ShareFolder.GetThisPC_ShareChildFolders(dInfo.Parent.FullName);
                    int[] nImageProperty = ImageNum(dInfo, hashLocalShareFolders);

                    treeNodeCurrent.ImageIndex = nImageProperty[0];
                    treeNodeCurrent.SelectedImageIndex = nImageProperty[1];
                }
                if (directoryInfos != null)
                {
                    // 名前で並び替え
                    Array.Sort(directoryInfos, delegate (DirectoryInfo a, DirectoryInfo b)
                    {
                        // Culture-sensitive name order; SyncTreeChildren inserts new folders using
                        // the same comparison.
                        return a.Name.CompareTo(b.Name);
                    });
                }
                if (fileInfos != null)
                {
                    // フルパスで並び替え
                    Array.Sort(fileInfos, delegate (FileInfo a, FileInfo b)
                    {
                        // Files are ordered by full path, which within one folder orders them by
                        // name.
                        return System.String.Compare(a.FullName, b.FullName);
                    });
                }

                long mark = m_treeTiming != null ? m_treeTiming.ElapsedMilliseconds : 0L;
                if (Directory.Exists(strFolder))
                {
                    Hashtable hashLocalShareFolders = ShareFolder.GetThisPC_ShareChildFolders(strFolder);
                    if (m_treeTiming != null)
                    {
                        m_strTreeTiming = m_strTreeTiming + " shares=" + (m_treeTiming.ElapsedMilliseconds - mark);
                        mark = m_treeTiming.ElapsedMilliseconds;
                    }

                    // まだ掘っていない
                    if (treeNodeCurrent.Nodes.Count == 1 && treeNodeCurrent.Nodes[0].Text == DMY_DIR)
                    {
                        treeNodeCurrent.Nodes.Clear();
                    }
                    // An unlisted node gets all its children built fresh; a listed one is
                    // reconciled by SyncTreeChildren, so expanded subtrees are kept.
                    if (treeNodeCurrent.Nodes.Count == 0)
                    {
                        if (directoryInfos != null)
                        {
                            TreeNode[] tnbuff = new TreeNode[directoryInfos.Length];
                            ParallelOptions po = new ParallelOptions();
                            // At most 4 folders are handled at once, since CreateFolderNode reads
                            // an ACL and may probe for subfolders.
                            po.MaxDegreeOfParallelism = 4;
                            // Nodes are built in parallel, but only into fixed slots. They are
                            // added to the tree afterwards on this thread, because
                            // TreeNodeCollection must be changed on the UI thread.
                            Parallel.For(0, directoryInfos.Length, po, pctr =>
                            {
                                tnbuff[pctr] = CreateFolderNode(directoryInfos[pctr], hashLocalShareFolders);
                            });
                            treeNodeCurrent.Nodes.AddRange(tnbuff);
                        }
                    }
                    else if (directoryInfos != null)
                    {
                        SyncTreeChildren(treeNodeCurrent, directoryInfos, hashLocalShareFolders);
                    }
                    if (m_treeTiming != null)
                    {
                        m_strTreeTiming = m_strTreeTiming + " nodes=" + (m_treeTiming.ElapsedMilliseconds - mark);
                        mark = m_treeTiming.ElapsedMilliseconds;
                    }

                    // The file list is filled only when both arrays exist, so a failed read leaves
                    // it empty.
                    if (directoryInfos != null && fileInfos != null)
                    {
                        ListFiles(treeNodeCurrent, strFolder, directoryInfos, fileInfos, hashLocalShareFolders);
                    }
                    if (m_treeTiming != null)
                    {
                        m_strTreeTiming = m_strTreeTiming + " list=" + (m_treeTiming.ElapsedMilliseconds - mark);
                        mark = m_treeTiming.ElapsedMilliseconds;
                    }
                    if (!IsRefresh)//ツリーのリフレッシュで右の権限が変更になる不具合対応
                    {
                        dgv_ListDGVAuthority(strFolder);
                    }
                    if (m_treeTiming != null)
                    {
                        m_strTreeTiming = m_strTreeTiming + " grid=" + (m_treeTiming.ElapsedMilliseconds - mark);
                        FADLog.Info("Tree: " + strFolder + "  subfolders=" + (directoryInfos != null ? directoryInfos.Length : -1) +
                            " files=" + (fileInfos != null ? fileInfos.Length : -1) + "  total=" + m_treeTiming.ElapsedMilliseconds + "ms (" + m_strTreeTiming +
                            ")  ColorIcon=" + FADConfig.fadConval.COLORICON + " FetchDir=" + FADConfig.fadConval.FETCHDIR);
                        // Cleared after logging, so a later callback without a fresh stopwatch
                        // logs nothing.
                        m_treeTiming = null;
                    }

                }
                else
                {
                    string mes = TorvoLio_MessageManager.Message(351) + System.Environment.NewLine + TorvoLio_MessageManager.Message(352) + treeNodeCurrent.Text.ToString() + ", PG=ListFiles 2)";
                    TorvoLio_Message.Show(this, mes, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (m_labelOwner.Text.ToLower() == (System.Environment.UserDomainName + "\\" + System.Environment.UserName).ToLower())
                {
                    // 自分がOwnerの場合とりあえず登録を許可する
                    m_buttonAutholityAddBuff = false;
                    EnableSplitContainerAutolity(false);
                    try
                    {
                        // The grid is loaded again for the path in the folder box while the tab's
                        // controls are locked.
                        dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                    }
                    catch (System.Exception ex2)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex2);
                        TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    m_buttonAutholityAddBuff = true;
                    EnableSplitContainerAutolity(true);
                }
            }
            finally
            {
                m_lvFiles.Enabled = true;
                // The sorter was detached by InitListViewFiles, so the list is sorted again here
                // before drawing resumes.
                ApplyFileListSort();
                m_lvFiles.EndUpdate();
                m_tvFolders.EndUpdate();
                // Releases the listing lock taken in ThreadPoolListTreeCaller. Without this every
                // later folder selection would wait out the 20 retries and fail.
                UnLock_ThreadThreadListTree();
                // UNCパス入力 → 自動展開 → 最終フォルダ選択
                if (m_navigateWaitNode != null && treeNodeCurrent == m_navigateWaitNode)
                {
                    this.BeginInvoke((MethodInvoker)(() =>
                    {
                        NavigateAfterLoad(treeNodeCurrent);
                    }));
                }
                // Only a folder that listed successfully and is still selected is watched; a
                // failed listing leaves the previous watcher in place.
                if (directoryInfos != null && treeNodeCurrent != null && treeNodeCurrent == m_tvFolders.SelectedNode)
                {
                    WatchFolder(treeNodeCurrent, strFolder);
                }
            }
        }

        /// <summary>
        /// Builds one child node without attaching it; when called from the parallel loop this runs
        /// on pool threads. A placeholder is added only when subfolder probing is on and a
        /// subfolder exists.
        /// </summary>
        private TreeNode CreateFolderNode(DirectoryInfo directoryInfo, Hashtable strThisPC_ShareChildFolders)
        {
            int[] nImageProperty = ImageNum(directoryInfo, strThisPC_ShareChildFolders);
            TreeNode treeNodeb = new TreeNode(GetPathName(directoryInfo.Name), nImageProperty[0], nImageProperty[1]);
            treeNodeb.ContextMenuStrip = getContextMenuStripFolder();
            if ((FADConfig.fadConval.FETCHDIR) && (CheckChild(directoryInfo.FullName)))// 空箱のCDドライブが含まれるので,抜く
            {
                treeNodeb.Nodes.Add("", DMY_DIR, (int)ImagePropertyTV.CLOSE, (int)ImagePropertyTV.CLOSE);
            }
            return treeNodeb;
        }

        /// <summary>
        /// 更新時：削除されたフォルダノードとダミーノードを消し、新規フォルダを整列挿入する
        /// </summary>
        private void SyncTreeChildren(TreeNode treeNodeCurrent, DirectoryInfo[] directoryInfos, Hashtable strThisPC_ShareChildFolders)
        {
            // Names are compared without regard to case, matching how Windows treats folder names.
            var current = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DirectoryInfo dinfo in directoryInfos)
            {
                current.Add(GetPathName(dinfo.Name));
            }
            // ダミーと存在しなくなったフォルダを削除
            for (int i = treeNodeCurrent.Nodes.Count - 1; i >= 0; i--)
            {
                TreeNode node = treeNodeCurrent.Nodes[i];
                // Example: children [A, B, placeholder] and disk folders [B, C] remove the
                // placeholder and A, keep B with its children and icon, then insert C after B.
                if (node.Text == DMY_DIR || !current.Contains(node.Text))
                {
                    node.Remove();
                }
            }
            // 新規作成されたフォルダを挿入（既存は並び順を保つ）
            var existing = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (TreeNode node in treeNodeCurrent.Nodes)
            {
                existing.Add(node.Text);
            }
            foreach (DirectoryInfo dinfo in directoryInfos)
            {
                string name = GetPathName(dinfo.Name);
                if (!existing.Contains(name))
                {
                    int idx = 0;
                    // Finds the insertion point with the same culture comparison the initial sort
                    // uses, so new folders land where a full reload would put them. This assumes
                    // the existing children are already in that order.
                    while (idx < treeNodeCurrent.Nodes.Count && treeNodeCurrent.Nodes[idx].Text.CompareTo(name) < 0)
                    {
                        idx++;
                    }
                    // Only new folders are built through CreateFolderNode; nodes that stay keep
                    // their icons and subtrees.
                    treeNodeCurrent.Nodes.Insert(idx, CreateFolderNode(dinfo, strThisPC_ShareChildFolders));
                }
            }
        }

        /// <summary>
        /// 表示中フォルダのみ変更監視（配下ファイルは対象外。親フォルダの追加/削除/リネームで検知）
        /// </summary>
        private void WatchFolder(TreeNode node, string strFolder)
        {
            string normalized = TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(strFolder);
            // A request for the node and path already watched keeps the current watcher.
            if (m_folderWatcher != null && m_watchNode == node && string.Equals(m_watchFolder, normalized, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            StopWatchFolder();
            try
            {
                // The constructor throws for a missing folder; the catch then only logs, and no
                // watcher is left because StopWatchFolder already ran.
                FileSystemWatcher watcher = new FileSystemWatcher(normalized);
                // Only the folder itself is watched, so changes deeper down do not trigger a
                // refresh.
                watcher.IncludeSubdirectories = false;
                watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.Size;
                watcher.Created += (a, b) => OnWatchedFolderChanged();
                watcher.Deleted += (a, b) => OnWatchedFolderChanged();
                watcher.Changed += (a, b) => OnWatchedFolderChanged();
                watcher.Renamed += (a, b) => OnWatchedFolderChanged();
                // The Error event, which is raised when the watcher's buffer overflows, also
                // triggers a refresh, so lost events end in a full re-read.
                watcher.Error += (a, b) => OnWatchedFolderChanged();
                watcher.EnableRaisingEvents = true;
                m_folderWatcher = watcher;
                m_watchNode = node;
                m_watchFolder = normalized;
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("WatchFolder: " + normalized, ex);
            }
        }

        /// <summary>
        /// Disposes the watcher and forgets the watched node and path.
        /// </summary>
        protected void StopWatchFolder()
        {
            if (m_folderWatcher != null)
            {
                // Events are turned off before disposing, so no handler starts on a watcher being
                // torn down.
                m_folderWatcher.EnableRaisingEvents = false;
                m_folderWatcher.Dispose();
                m_folderWatcher = null;
            }
            m_watchNode = null;
            m_watchFolder = null;
        }

        /// <summary>
        /// 監視スレッドから呼ばれる：UIスレッドでデバウンス(1秒経過した後 1回だけ RefreshWatchedFolder())
        /// </summary>
        private void OnWatchedFolderChanged()
        {
            try
            {
                // FileSystemWatcher raises events on a pool thread, so the timer is touched only
                // through BeginInvoke. InvalidOperationException comes when the form handle is
                // gone during shutdown and is ignored.
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    // Example: events at 0, 300 and 700 ms each restart the 1000 ms timer, which
                    // then fires once at about 1700 ms.
                    if (m_watchTimer == null)
                    {
                        m_watchTimer = new System.Windows.Forms.Timer();
                        m_watchTimer.Interval = ThreadPoolListTreeWaitingSleep;
                        m_watchTimer.Tick += (a, b) =>
                        {
                            // Stopped before refreshing, so each burst of events gives one tick.
                            m_watchTimer.Stop();
                            RefreshWatchedFolder();
                        };
                    }
                    m_watchTimer.Stop();
                    m_watchTimer.Start();
                }));
            }
            catch (System.InvalidOperationException) { }
        }

        /// <summary>
        /// 変更通知時：フォルダを再列挙してツリー・一覧を更新（スレッドプールで列挙）
        /// </summary>
        private void RefreshWatchedFolder()
        {
            // The node and path are read once at the start, since later events may change the
            // fields.
            TreeNode node = m_watchNode;
            string strFolder = m_watchFolder;
            // The event may belong to a node that is no longer selected or was removed from the
            // tree. In that case nothing is refreshed.
            if (node == null || node != m_tvFolders.SelectedNode || node.TreeView == null)
            {
                return;
            }
            // While a listing, a navigation or a grid load is running, the refresh is postponed by
            // restarting the timer instead of being dropped.
            if (m_ThreadThreadListTree_IsWorking || m_navigateWaitNode != null || m_bDoing_ListDGVAuthority)
            {
                // Restarting the timer retries about a second later, so the refresh waits until
                // the listing, navigation or grid load is done.
                m_watchTimer.Start();
                return;
            }
            // The path is built from the node on the UI thread before the task starts.
            string strFolderFix = GetFullPathFromTreeNodeFix(node.FullPath, true);
            System.Threading.Tasks.Task.Run(() =>
            {
                DirectoryInfo[] directoryInfos;
                FileInfo[] fileInfos;
                Hashtable hashLocalShareFolders;
                try
                {
                    directoryInfos = new DirectoryInfo(strFolderFix).GetDirectories();
                    fileInfos = new DirectoryInfo(strFolderFix).GetFiles();
                    Array.Sort(directoryInfos, delegate (DirectoryInfo a, DirectoryInfo b)
                    {
                        return a.Name.CompareTo(b.Name);
                    });
                    Array.Sort(fileInfos, delegate (FileInfo a, FileInfo b)
                    {
                        return System.String.Compare(a.FullName, b.FullName);
                    });
                    // The share list is read together with the folders, so ApplyWatchedFolder can
                    // give new subfolders their shared icons.
                    hashLocalShareFolders = ShareFolder.GetThisPC_ShareChildFolders(strFolderFix);
                }
                catch (System.Exception ex)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("RefreshWatchedFolder: " + strFolder, ex);
                    // A failed read is only logged; nothing is retried until the next change
                    // event.
                    return;
                }
                try
                {
                    this.BeginInvoke((MethodInvoker)(() =>
                    {
                        ApplyWatchedFolder(node, strFolderFix, directoryInfos, fileInfos, hashLocalShareFolders);
                    }));
                }
                catch (System.InvalidOperationException) { }
            });
        }

        /// <summary>
        /// 変更通知時：サブフォルダツリーと右ファイル一覧を更新し、選択・フォーカス・表示位置を戻す
        /// </summary>
        private void ApplyWatchedFolder(TreeNode node, string strFolder, DirectoryInfo[] directoryInfos, FileInfo[] fileInfos, Hashtable strThisPC_ShareChildFolders)
        {
            // The selection may have changed while the folder was being enumerated in the
            // background. In that case the result is thrown away.
            if (node != m_watchNode || node != m_tvFolders.SelectedNode)
            {
                return;
            }
            // 再描画後に選択・フォーカスを戻せるよう覚えておく
            var selectedNames = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Selection, focus and top item are remembered by text, because every list item is
            // recreated below.
            foreach (ListViewItem item in m_lvFiles.SelectedItems)
            {
                selectedNames.Add(item.Text);
            }
            string focusedName = m_lvFiles.FocusedItem != null ? m_lvFiles.FocusedItem.Text : null;
            string topName = m_lvFiles.TopItem != null ? m_lvFiles.TopItem.Text : null;

            m_tvFolders.BeginUpdate();
            m_lvFiles.BeginUpdate();
            // This flag tells other handlers that the list is being rebuilt by the refresh and not
            // changed by the user.
            m_IsRefreshingFileList = true;
            try
            {
                // サブフォルダツリー：整列を保って変更分だけ差し分け
                if (node.Nodes.Count == 1 && node.Nodes[0].Text == DMY_DIR)
                {
                    // A node still holding only the placeholder is treated as empty, so
                    // SyncTreeChildren builds all its children fresh.
                    node.Nodes.Clear();
                }
                SyncTreeChildren(node, directoryInfos, strThisPC_ShareChildFolders);

                // ファイル一覧：全件再列挙
                InitListViewFiles();
                // Only the tree and the file list are rebuilt; the grid is not reloaded here, so
                // unsaved grid edits survive a refresh.
                ListFiles(node, strFolder, directoryInfos, fileInfos, strThisPC_ShareChildFolders);
                // Sorting before reselecting puts the items in their final order first.
                ApplyFileListSort();
                foreach (ListViewItem item in m_lvFiles.Items)
                {
                    if (selectedNames.Contains(item.Text))
                    {
                        item.Selected = true;
                    }
                    if (focusedName != null && String.Equals(item.Text, focusedName, StringComparison.OrdinalIgnoreCase))
                    {
                        item.Focused = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("ApplyWatchedFolder: " + strFolder, ex);
            }
            finally
            {
                m_IsRefreshingFileList = false;
                m_lvFiles.EndUpdate();
                m_tvFolders.EndUpdate();
            }

            // 再生成（InitListViewFiles等）では既定位置にスクロールされるため、最後に監視前の位置へ戻す
            if (topName != null)
            {
                foreach (ListViewItem item in m_lvFiles.Items)
                {
                    if (String.Equals(item.Text, topName, StringComparison.OrdinalIgnoreCase))
                    {
                        m_lvFiles.TopItem = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the open and closed tree icons for one folder: share status first, then the
        /// hidden attribute, then normal, and within each, opened, protected or protected with
        /// explicit rules.
        /// </summary>
        private int[] ImageNum(DirectoryInfo dfName, Hashtable strThisPC_ShareChildFolders)
        {
            bool bProtected = false;
            bool bNotInherited = false;
            bool bIsDirectory;

            if (FADConfig.fadConval.COLORICON)
            {
                try
                {
                    // The directory flag decides how GetFullPathFix shapes the path for the edit
                    // lookup and the ACL read.
                    bIsDirectory = (dfName.Attributes & FileAttributes.Directory) == FileAttributes.Directory;
                    // When there are pending batch edits for this path, the icon reflects the
                    // edited rules, not the ones on disk.
                    if (m_editing.HasDiff(TorvoLio_File.GetFullPathFix(dfName.FullName, bIsDirectory)))
                    {
                        // m_editing is passed only in batch mode, so outside batch mode a path
                        // with pending edits is read without them.
                        AccessRuleDGV accRule = new AccessRuleDGV(dfName.FullName, true, m_dgvACL, (m_batchMode ? m_editing : null));

                        if (accRule.AreAccessRulesNotProtected)
                        {
                            bProtected = true;
                            for (int i = 0; i < accRule.Count; i++)
                            {
                                if (!accRule.IsInheritedForBacth(accRule[i]))
                                {
                                    bNotInherited = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        AccessRule accRule = new AccessRule(TorvoLio_File.GetFullPathFix(dfName.FullName, bIsDirectory), bIsDirectory);

                        if (accRule.AreAccessRulesNotProtected)
                        {
                            bProtected = true;
                            for (int i = 0; i < accRule.Count; i++)
                            {
                                if (!accRule[i].IsInherited)
                                {
                                    bNotInherited = true;
                                    break;
                                }
                            }
                        }
                    }

                }
                catch
                {
                }
            }
            else
            {
                bProtected = true;
            }

            int nImageProperty1;
            int nImageProperty2;

            // The share check runs even when the ACL read failed; a shared folder then gets the
            // shared-opened pair.
            if (ShareFolder.IsLocalShareFolder(strThisPC_ShareChildFolders, GetPathName(dfName.Name)))
            {
                if (bProtected)
                {
                    if (bNotInherited)
                    {
                        nImageProperty1 = (int)ImagePropertyTV.SHAREDNOINHPROTECTED;
                        nImageProperty2 = (int)ImagePropertyTV.SHAREDNOINHPROTECTEDCLOSE;
                    }
                    else
                    {
                        nImageProperty1 = (int)ImagePropertyTV.SHAREDPROTECTED;
                        nImageProperty2 = (int)ImagePropertyTV.SHAREDPROTECTEDCLOSE;
                    }
                }
                else
                {
                    nImageProperty1 = (int)ImagePropertyTV.SHAREDOPENED;
                    nImageProperty2 = (int)ImagePropertyTV.SHAREDOPENEDCLOSE;
                }
            }
            else if ((dfName.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
            {
                if (bProtected)
                {
                    if (bNotInherited)
                    {
                        nImageProperty1 = (int)ImagePropertyTV.HIDDENNOINHPROTECTED;
                        nImageProperty2 = (int)ImagePropertyTV.HIDDENNOINHPROTECTEDCLOSE;
                    }
                    else
                    {
                        nImageProperty1 = (int)ImagePropertyTV.HIDDENPROTECTED;
                        nImageProperty2 = (int)ImagePropertyTV.HIDDENPROTECTEDCLOSE;
                    }
                }
                else
                {
                    nImageProperty1 = (int)ImagePropertyTV.HIDDENOPENED;
                    nImageProperty2 = (int)ImagePropertyTV.HIDDENOPENEDCLOSE;
                }
            }
            else
            {
                if (bProtected)
                {
                    if (bNotInherited)
                    {
                        nImageProperty1 = (int)ImagePropertyTV.NOINHPROTECTED;
                        nImageProperty2 = (int)ImagePropertyTV.NOINHPROTECTEDCLOSE;
                    }
                    else
                    {
                        nImageProperty1 = (int)ImagePropertyTV.PROTECTED;
                        nImageProperty2 = (int)ImagePropertyTV.PROTECTEDCLOSE;
                    }
                }
                else
                {
                    nImageProperty1 = (int)ImagePropertyTV.OPENED;
                    nImageProperty2 = (int)ImagePropertyTV.OPENEDCLOSE;
                }
            }

            return new int[] { nImageProperty1, nImageProperty2 };
        }

        /// <summary>
        /// 子フォルダがあるか無いかの確認
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private static bool CheckChild(string filename)
        {
            // A backslash is appended to the path, so a drive name such as "C:" means the drive
            // root rather than the current directory on that drive.
            bool flg = false;
            try
            {
                // Only the first subdirectory is asked for, so large folders are not enumerated
                // just to decide whether to show the expand arrow. Any error counts as no
                // children.
                if (new DirectoryInfo(filename + "\\").EnumerateDirectories().FirstOrDefault() != null)
                {
                    flg = true;
                }
            }
            catch
            {
            }
            return flg;
        }

        /// <summary>
        /// サーバーの場合の、子フォルダ（共有）があるか無いかの確認
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private static bool CheckChildSrv(string filename)
        {
            bool flg = false;
            try
            {
                // A server is judged by whether it reports any shares; anything else falls back to
                // a directory probe. Any error counts as no children.
                STRUCT_strServerName_Original server;
                server.value = filename.Substring("\\\\".Length);
                if (TorvoLio_API_NetApi32.IsBeingServer(server))
                {
                    TorvoLio_API_NetApi32.SHARE_INFO_1[] buffs = TorvoLio_API_NetApi32.EnumNetShares(server);
                    if (buffs != null && buffs.Length != 0)
                    {
                        flg = true;
                    }
                }
                else
                {
                    if (new DirectoryInfo(filename + "\\").EnumerateDirectories().FirstOrDefault() != null)
                    {
                        flg = true;
                    }
                }
            }
            catch
            {
            }
            return flg;
        }


        /// <summary>
        /// Empties the file list and rebuilds its four columns.
        /// </summary>
        private void InitListViewFiles()
        {
            // Clearing raises column changes. With the sorter still attached the old sort would
            // run against the columns being rebuilt.
            m_lvFiles.ListViewItemSorter = null; // Clear 時の列変更イベントで旧ソートを再適用させない
            // Clear removes columns as well as items, so the four columns are added again; their
            // order must match the ColumunName slots ListFiles fills.
            m_lvFiles.Clear();
            m_lvFiles.Columns.Add(TorvoLio_MessageManager.Message(354), 150, HorizontalAlignment.Left);
            m_lvFiles.Columns.Add(TorvoLio_MessageManager.Message(355), 75, HorizontalAlignment.Right);
            m_lvFiles.Columns.Add(TorvoLio_MessageManager.Message(356), 140, HorizontalAlignment.Left);
            m_lvFiles.Columns.Add(TorvoLio_MessageManager.Message(357), 140, HorizontalAlignment.Left);
            // The small image list is attached again after Clear; ListFiles adds cached file icons
            // to it.
            m_lvFiles.SmallImageList = m_imageListListView;
        }

        /// <summary>
        /// ファイル一覧の列ソート・右クリックメニュー・親フォルダへ戻るキー（再呼出でメニュー文言は更新）
        /// </summary>
        private void InitFileListActions()
        {
            // A repeat call only refreshes the menu texts and the cue banner; the handlers were
            // attached on the first call.
            if (m_IsInitFileListActions)
            {
                ContextMenuStrip existing = m_lvFiles.ContextMenuStrip;
                if (existing != null)
                {
                    existing.Items["open"].Text = TorvoLio_MessageManager.Message(10270);
                    existing.Items["explorer"].Text = TorvoLio_MessageManager.Message(10271);
                    existing.Items["properties"].Text = TorvoLio_MessageManager.Message(10272);
                    existing.Items["refresh"].Text = TorvoLio_MessageManager.Message(15);
                }
                SetAddressBarCueBanner();
                return;
            }
            m_IsInitFileListActions = true;
            InitAddressBar();

            m_lvFiles.ColumnClick += (sender, e) =>
            {
                // A click on a column header toggles that column's sort, and the list is sorted
                // again.
                m_fileListSorter.Toggle(e.Column);
                ApplyFileListSort();
            };

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(new ToolStripMenuItem(TorvoLio_MessageManager.Message(10270)) { Name = "open" });
            menu.Items.Add(new ToolStripMenuItem(TorvoLio_MessageManager.Message(10271)) { Name = "explorer" });
            menu.Items.Add(new ToolStripMenuItem(TorvoLio_MessageManager.Message(10272)) { Name = "properties" });
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(new ToolStripMenuItem(TorvoLio_MessageManager.Message(15)) { Name = "refresh" });
            menu.Opening += (sender, e) =>
            {
                // An item counts only when it is both focused and selected, so a focused but
                // unselected item leaves the actions working on the shown folder.
                FileListKey key = (m_lvFiles.FocusedItem != null && m_lvFiles.FocusedItem.Selected)
                    ? (m_lvFiles.FocusedItem.Tag as FileListKey)
                    : null;
                // Open is offered only for folders, since it moves the tree to that folder.
                menu.Items["open"].Visible = key != null && key.IsDirectory;
                // The menu does not open at the tree roots, because they have no file system path.
                e.Cancel = m_tvFolders.SelectedNode == null || m_tvFolders.SelectedNode.Parent == null;
            };
            menu.ItemClicked += (sender, e) =>
            {
                // The menu is closed before the action, so it is not left open under a dialog or a
                // reload.
                menu.Close();
                ShellActionForFileList(e.ClickedItem.Name);
            };
            m_lvFiles.ContextMenuStrip = menu;

            m_lvFiles.KeyDown += (sender, e) =>
            {
                // Backspace goes to the parent folder from the list and from the tree alike.
                if (e.KeyCode == Keys.Back)
                {
                    GoParentFolder();
                    e.Handled = true;
                }
            };
            m_tvFolders.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Back)
                {
                    GoParentFolder();
                    e.Handled = true;
                }
            };
        }

        /// <summary>
        /// Attaches the sorter and sorts; errors are only logged.
        /// </summary>
        private void ApplyFileListSort()
        {
            try
            {
                // The sorter is attached again each time because InitListViewFiles detaches it.
                m_lvFiles.ListViewItemSorter = m_fileListSorter;
                m_lvFiles.Sort();
                m_fileListSorter.ShowSortIcon(m_lvFiles);
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("ApplyFileListSort", ex);
            }
        }

        /// <summary>
        /// 親フォルダへ戻る（最上位ノードの直下からは戻らない）
        /// </summary>
        protected void GoParentFolder()
        {
            TreeNode node = m_tvFolders.SelectedNode;
            // Stops one level below the roots, so Backspace never leaves the drive or server
            // level.
            if (node != null && node.Parent != null && node.Parent.Parent != null)
            {
                // Example: from a folder directly under a drive, the tree moves to the drive node;
                // from the drive node nothing happens, because its parent, My Computer, has no
                // parent.
                m_tvFolders.SelectedNode = node.Parent;
                m_tvFolders.Focus();
            }
        }

        #region アドレスバー・ナビゲーション

        /// <summary>
        /// フォルダパス欄をアドレスバーとして入力可能にする（Enterで移動、Escで元に戻す）
        /// </summary>
        private void InitAddressBar()
        {
            // The address bar is the inner TextBox of the output path wrapper; without one no
            // address bar is set up.
            TextBox textBox = m_textBoxOutputFolderPath.TextBoxObject;
            if (textBox == null)
            {
                return;
            }
            // The box becomes editable and gets the normal window background that a read-only box
            // does not have.
            textBox.ReadOnly = false;
            textBox.BackColor = SystemColors.Window;
            // HideSelection false keeps the selected tree node highlighted while focus is in the
            // address bar.
            m_tvFolders.HideSelection = false;
            textBox.HandleCreated += (sender, e) =>
            {
                SetAddressBarCueBanner();
            };
            SetAddressBarCueBanner();
            textBox.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // SuppressKeyPress keeps the Enter key from reaching the box after navigation
                    // starts.
                    e.SuppressKeyPress = true;
                    NavigateTo(textBox.Text);
                    return;
                }
                if (e.KeyCode == Keys.Escape)
                {
                    e.SuppressKeyPress = true;
                    // Escape puts back the display form of the real path kept in the wrapper,
                    // dropping what was typed.
                    textBox.Text = TextBoxEx.DisplayText(m_textBoxOutputFolderPath.Text);
                    textBox.SelectAll();
                }
            };
            textBox.Enter += (sender, e) =>
            {
                // SelectAll is deferred until the focus event has finished, since a mouse click
                // would otherwise move the caret and undo the selection.
                textBox.BeginInvoke((MethodInvoker)(() =>
                {
                    textBox.SelectAll();
                }));
            };
            m_tvFolders.BeforeSelect += (sender, e) =>
            {
                // 利用者が別ノードを選んだらナビゲーションを中止
                if (!m_navigateSelecting && e.Node != m_navigateWaitNode)
                {
                    NavigateCancel();
                }
            };
            m_tvFolders.BeforeExpand += (sender, e) =>
            {
                // 子フォルダを先読みしない設定では、ドメインサーバー配下の展開時に選択して読み込む
                if (!FADConfig.fadConval.FETCHDIR && e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Text == DMY_DIR)
                {
                    if (IsDomainServersNode(e.Node) || IsDomainServersNode(e.Node.Parent))
                    {
                        m_tvFolders.SelectedNode = e.Node;
                    }
                }
            };
        }

        /// <summary>
        /// アドレスバーの入力ヒント表示
        /// </summary>
        private void SetAddressBarCueBanner()
        {
            TextBox tb = m_textBoxOutputFolderPath.TextBoxObject;
            if (tb != null && tb.IsHandleCreated)
            {
                // wParam 1 keeps the hint visible while the box has focus. The message needs a
                // window handle, so it is sent again on HandleCreated.
                SendMessage(tb.Handle, EM_SETCUEBANNER, (IntPtr)1, TorvoLio_MessageManager.Message(10278));
            }
        }

        /// <summary>
        /// アドレスバーEnter → 入力パスまでツリーを順に展開して選択する
        /// </summary>
        protected void NavigateTo(string strInput)
        {
            // Moves the tree to a typed path, which may be a server, a local or UNC folder, or a
            // file whose folder is opened with the file selected. Any earlier navigation is
            // dropped here; then the deepest known root node is found, the rest of the path is
            // queued, and NavigateNext walks it as nodes load.
            NavigateCancel();

            // Quotes and spaces are stripped and environment variables expanded, so pasted paths
            // such as "%USERPROFILE%\Desktop" work. Forward slashes become backslashes.
            string strPath = Environment.ExpandEnvironmentVariables((strInput ?? "").Trim().Trim('"').Trim());
            // Example: a pasted "C:/Data/Reports" becomes "C:\Data\Reports".
            strPath = TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(strPath).Replace('/', '\\');
            if (strPath == "")
            {
                return;
            }
            m_navigateInput = strPath;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // UNCサーバー単位（\\SRV / \\SRV\）
                if (Regex.IsMatch(strPath, @"^\\\\[^\\]+\\?$"))
                {
                    // The pattern above matches a bare server such as "\\SRV" or "\\SRV\", but not
                    // "\\SRV\share"; the trailing backslash is cut here.
                    string unc = strPath.TrimEnd('\\');
                    // A server already in the tree is reused; otherwise it is added as a server
                    // entry. The empty queue makes NavigateNext select it directly.
                    TreeNode node = FindNetworkNode(unc) ?? AddNetworkNode(unc, true);
                    m_navigateRest = new Queue<string>();
                    NavigateNext(node);
                    return;
                }

                string strFileName = null;
                // A file path navigates to its folder and then selects the file in the list. A
                // path that is neither folder nor file fails at once.
                if (!Directory.Exists(strPath))
                {
                    if (File.Exists(strPath))
                    {
                        strFileName = Path.GetFileName(strPath);
                        strPath = Path.GetDirectoryName(strPath);
                    }
                    else
                    {
                        NavigateFailed();
                        return;
                    }
                }
                // Trailing backslashes are cut, so "C:\" becomes "C:" and the parts split cleanly.
                strPath = strPath.TrimEnd('\\');

                TreeNode parentNode;
                string strRest;
                if (strPath.StartsWith(@"\\"))
                {
                    parentNode = FindNetworkNode(strPath);
                    if (parentNode == null)
                    {
                        // Example: "\\SRV\docs\a" with no matching entry adds "\\SRV\docs" and
                        // leaves "\a" to walk.
                        string[] parts = strPath.Substring(2).Split('\\');
                        // Unknown UNC paths are added as a "\\server\share" network entry. This
                        // assumes at least a share part follows the server.
                        parentNode = AddNetworkNode(@"\\" + parts[0] + @"\" + parts[1], false);
                    }
                    // Example: entry "\\SRV" and path "\\SRV\docs\a" leave "\docs\a", which
                    // becomes the parts docs and a.
                    strRest = strPath.Substring(parentNode.Text.TrimEnd('\\').Length);
                }
                else
                {
                    // Local paths are matched on the drive letter prefix, e.g. "C:", against the
                    // drive nodes.
                    string strDrive = strPath.Substring(0, 2);
                    parentNode = null;
                    foreach (TreeNode nodebuff in m_treeNodeMyComputer.Nodes)
                    {
                        if (string.Equals(nodebuff.Text.TrimEnd('\\'), strDrive, StringComparison.OrdinalIgnoreCase))
                        {
                            parentNode = nodebuff;
                            break;
                        }
                    }
                    if (parentNode == null)
                    {
                        NavigateFailed();
                        return;
                    }
                    // Example: "C:\Data\Reports" is matched to the drive node by "C:" and leaves
                    // "\Data\Reports" to walk.
                    strRest = strPath.Substring(2);
                }

                // RemoveEmptyEntries drops the empty part before the leading backslash, so
                // "\Data\Reports" gives the queue Data, Reports.
                m_navigateRest = new Queue<string>(strRest.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries));
                m_navigateFile = strFileName;
                NavigateNext(parentNode);
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                NavigateCancel();
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Finds the My Network entry whose text equals the path or is a folder prefix of it.
        /// </summary>
        private TreeNode FindNetworkNode(string strPath)
        {
            TreeNode ret = null;
            foreach (TreeNode node in m_treeNodeMyNetwork.Nodes)
            {
                string strTarget = node.Text.TrimEnd('\\');
                if (string.Equals(strPath, strTarget, StringComparison.OrdinalIgnoreCase) ||
                    strPath.StartsWith(strTarget + @"\", StringComparison.OrdinalIgnoreCase))
                {
                    // When several entries contain the path, the longest one wins, so
                    // "\\srv\share\sub" prefers a "\\srv\share" entry over "\\srv".
                    if (ret == null || strTarget.Length > ret.Text.TrimEnd('\\').Length)
                    {
                        ret = node; // 最長一致のノードを採用
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Finds a loaded child node by folder name.
        /// </summary>
        private TreeNode FindChildNode(TreeNode node, string strName)
        {
            foreach (TreeNode child in node.Nodes)
            {
                // Matching ignores case and skips the placeholder, as folder names on Windows are
                // not case-sensitive.
                if (child.Text != DMY_DIR && string.Equals(child.Text, strName, StringComparison.OrdinalIgnoreCase))
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the queued path parts through children already in the tree, and selects the
        /// deepest node reached when a part is missing.
        /// </summary>
        private void NavigateNext(TreeNode node)
        {
            // Example: queue Data, Reports from an unlisted drive node. Data is not found and
            // m_navigateLoaded is false, so the drive is selected to load. After the load
            // NavigateAfterLoad sets the flag and calls back; Data is found and dequeued, the flag
            // is reset, and Reports is looked for under Data the same way. A name still missing
            // after its parent has loaded ends in NavigateFailed.
            while (m_navigateRest.Count > 0)
            {
                TreeNode child = FindChildNode(node, m_navigateRest.Peek());
                if (child == null)
                {
                    // If the child is still missing after its parent was loaded, navigation fails.
                    // Without this it would reload the parent forever.
                    if (m_navigateLoaded)
                    {
                        NavigateFailed(); // 掘り済み・無ければ「場所が見つからない」（無限ループ防止）
                    }
                    else
                    {
                        NavigateSelect(node);
                    }
                    return;
                }
                m_navigateRest.Dequeue();
                // Moving to a child resets the loaded flag, because that child has not been loaded
                // for this navigation yet.
                m_navigateLoaded = false;
                node = child;
            }
            NavigateSelect(node);
        }

        /// <summary>
        /// Selects a node and records it as the one whose load navigation waits for.
        /// </summary>
        private void NavigateSelect(TreeNode node)
        {
            // CallBackListTree and the server callback compare against this node to resume
            // navigation.
            m_navigateWaitNode = node;
            m_navigateLoaded = false;
            // While this flag is set, BeforeSelect does not cancel the navigation this code
            // started.
            m_navigateSelecting = true;
            try
            {
                // EnsureVisible expands the ancestors, so the node can be shown and selected.
                node.EnsureVisible(); // 親ノードを展開して表示
                if (m_tvFolders.SelectedNode == node)
                {
                    // Selecting the node that is already selected raises no AfterSelect, so
                    // loading is started directly.
                    ExecutetvFolders(node); // 掘り済みで不変はAfterSelectが来ないのでここから進める
                }
                else
                {
                    m_tvFolders.SelectedNode = node;
                }
            }
            finally
            {
                // Cleared in finally, so a throw does not leave BeforeSelect unable to cancel
                // navigation.
                m_navigateSelecting = false;
            }
        }

        /// <summary>
        /// Resumes navigation after the awaited node has loaded.
        /// </summary>
        private void NavigateAfterLoad(TreeNode node)
        {
            // Loads of other nodes, and loads after navigation was cancelled, are ignored.
            if (node == null || node != m_navigateWaitNode || m_navigateRest == null)
            {
                return;
            }
            // The wait is cleared before going on, so the same load callback cannot advance
            // navigation twice.
            m_navigateWaitNode = null;
            if (m_navigateRest.Count > 0)
            {
                m_navigateLoaded = true;
                NavigateNext(node);
                return;
            }
            // At the end of the path the final folder is expanded and, for a file path, the file
            // is selected and scrolled into view.
            node.Expand();
            if (!string.IsNullOrEmpty(m_navigateFile))
            {
                foreach (ListViewItem item in m_lvFiles.Items)
                {
                    if (string.Equals(item.Text, m_navigateFile, StringComparison.OrdinalIgnoreCase))
                    {
                        m_lvFiles.SelectedItems.Clear();
                        item.Selected = true;
                        item.Focused = true;
                        item.EnsureVisible();
                        m_lvFiles.Focus();
                        break;
                    }
                }
            }
            // Navigation is complete, so all state is cleared.
            NavigateCancel();
        }

        /// <summary>
        /// Ends navigation with a "not found" message naming the typed path.
        /// </summary>
        private void NavigateFailed()
        {
            // The typed path is read first, so the message can show it.
            string strPath = m_navigateInput;
            NavigateCancel();
            TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(10277) + System.Environment.NewLine + strPath, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            TextBox tb = m_textBoxOutputFolderPath.TextBoxObject;
            if (tb != null)
            {
                // Focus returns to the address bar with its text selected, so the path can be
                // corrected.
                tb.Focus();
                tb.SelectAll();
            }
        }

        /// <summary>
        /// Clears the navigation state.
        /// </summary>
        private void NavigateCancel()
        {
            // m_navigateInput is left as it is; NavigateTo sets it again on the next attempt.
            m_navigateRest = null;
            m_navigateFile = null;
            m_navigateWaitNode = null;
            m_navigateLoaded = false;
        }

        /// <summary>
        /// ファイル一覧の右クリック（開く・エクスプローラで開く・プロパティ・最新の情報に更新）
        /// </summary>
        private void ShellActionForFileList(string strAction)
        {
            try
            {
                // Refresh and open need no path; the other actions work on the focused, selected
                // item, or else on the shown folder.
                if (strAction == "refresh")
                {
                    refreshTree();
                    return;
                }
                if (strAction == "open")
                {
                    lvFiles_Enter_Sub(m_lvFiles);
                    return;
                }

                string strPath;
                bool directory;
                ListViewItem item = (m_lvFiles.FocusedItem != null && m_lvFiles.FocusedItem.Selected) ? m_lvFiles.FocusedItem : null;
                if (item != null)
                {
                    FileListKey key = item.Tag as FileListKey;
                    directory = key != null && key.IsDirectory;
                    // The item path is the tree path plus the item text, turned into a file system
                    // path with the folder flag from its key.
                    strPath = GetFullPathFromTreeNodeFix(m_tvFolders.SelectedNode.FullPath + "\\" + item.Text, directory);
                }
                else
                {
                    // ファイル未選択時は表示中フォルダを対象
                    directory = true;
                    strPath = GetFullPathFromTreeNodeFix(m_tvFolders.SelectedNode.FullPath, true);
                }
                RunShellAction(strAction, strPath, directory);
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("ShellActionForFileList", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// ツリーノードの右クリック（エクスプローラで開く・プロパティ）
        /// </summary>
        private void ShellActionForTree(string strAction)
        {
            try
            {
                TreeNode node = m_tvFolders.SelectedNode;
                // Tree roots have no file system path, so shell actions on them do nothing.
                if (node == null || node.Parent == null)
                {
                    return;
                }
                RunShellAction(strAction, GetFullPathFromTreeNodeFix(node.FullPath, true), true);
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("ShellActionForTree", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Runs an explorer or properties action on one path.
        /// </summary>
        private void RunShellAction(string strAction, string strPath, bool IsDirectory)
        {
            // Any other action name does nothing.
            if (strAction == "explorer")
            {
                ShellAction.OpenInExplorer(strPath, IsDirectory);
            }
            else if (strAction == "properties")
            {
                ShellAction.ShowProperties(this.Handle, strPath);
            }
        }
        #endregion

        /// <summary>
        /// Fills the file list for one folder: folders first, built in parallel with the tree's
        /// icon rules, then files one by one with shell icons tinted by protection state. Items are
        /// added in the sorted order of the two arrays.
        /// </summary>
        private void ListFiles(TreeNode treeNodeCurrent, string strFolder, DirectoryInfo[] directoryInfos, FileInfo[] fileInfos, Hashtable strThisPC_ShareChildFolders)
        {
            ListViewItem[] lvuff;
            // My Computer itself has no files, so nothing is listed for it.
            if (treeNodeCurrent.SelectedImageIndex != (int)ImagePropertyTV.MYCOMPUTER)
            {
                try
                {
                    if (directoryInfos != null)
                    {
                        ParallelOptions po = new ParallelOptions();
                        po.MaxDegreeOfParallelism = 4;
                        lvuff = new ListViewItem[directoryInfos.Length];
                        // Each worker writes only its own slot in lvuff, so AddRange keeps the
                        // sorted order of directoryInfos. At most 4 ACL reads run at once.
                        Parallel.For(0, directoryInfos.Length, po, pctr =>
                        {
                            bool bProtected = false;
                            bool bNotInherited = false;
                            AccessRule accRule = null;

                            string[] strLVI = new string[4];
                            DirectoryInfo dInfo = directoryInfos[pctr];
                            strLVI[(int)ColumunName.Name] = GetPathName(dInfo.Name);
                            strLVI[(int)ColumunName.Created] = FormatDate(dInfo.CreationTime);
                            strLVI[(int)ColumunName.Modified] = FormatDate(dInfo.LastWriteTime);

                            // Folder items start with the folder image; the checks below replace
                            // it in the same order as ImageNum: shared, then hidden, then normal.
                            ListViewItem lvItem = new ListViewItem(strLVI, (int)ImagePropertyLV.FOLDER);
                            // Folders carry Size -1 in their key, and files carry their byte
                            // length.
                            lvItem.Tag = new FileListKey { IsDirectory = true, Size = -1, Created = dInfo.CreationTime, Modified = dInfo.LastWriteTime };
                            // ACL読み込みに時間がかかるのでフォルダ属性による色分けを忠実に行う為の処理の為、柔軟でなくて良い
                            bProtected = false;
                            bNotInherited = false;
                            if (FADConfig.fadConval.COLORICON)
                            {
                                try
                                {
                                    // 一時ER読込
                                    if (m_editing.HasDiff(TorvoLio_File.GetFullPathFix(dInfo.FullName, true)))
                                    {
                                        AccessRuleDGV accRuleb = new AccessRuleDGV(dInfo.FullName, true, m_dgvACL, (m_batchMode ? m_editing : null));

                                        if (accRuleb.AreAccessRulesNotProtected)
                                        {
                                            bProtected = true;
                                            for (int i = 0; i < accRuleb.Count; i++)
                                            {
                                                if (!accRuleb.IsInheritedForBacth(accRuleb[i]))
                                                {
                                                    bNotInherited = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        accRule = new AccessRule(TorvoLio_File.GetFullPathFix(dInfo.FullName, true), true);

                                        if (accRule.AreAccessRulesNotProtected)
                                        {
                                            bProtected = true;
                                            for (int i = 0; i < accRule.Count; i++)
                                            {
                                                if (!accRule[i].IsInherited)
                                                {
                                                    bNotInherited = true;
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                bProtected = true;
                            }
                            // 非表示以外上記追加属性
                            if (ShareFolder.IsLocalShareFolder(strThisPC_ShareChildFolders, strLVI[(int)ColumunName.Name]))
                            {
                                if (bProtected)
                                {
                                    if (bNotInherited)
                                    {
                                        lvItem.ImageIndex = (int)ImagePropertyLV.SHAREDNOINHPROTECTED;
                                    }
                                    else
                                    {
                                        lvItem.ImageIndex = (int)ImagePropertyLV.SHAREDPROTECTED;
                                    }
                                }
                                else
                                {
                                    lvItem.ImageIndex = (int)ImagePropertyLV.SHAREDOPENED;
                                }
                            }
                            else if ((dInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                            {
                                if (bProtected)
                                {
                                    if (bNotInherited)
                                    {
                                        lvItem.ImageIndex = (int)ImagePropertyLV.HIDDENNOINHPROTECTED;
                                    }
                                    else
                                    {
                                        lvItem.ImageIndex = (int)ImagePropertyLV.HIDDENPROTECTED;
                                    }
                                }
                                else
                                {
                                    lvItem.ImageIndex = (int)ImagePropertyLV.HIDDENOPENED;
                                }
                            }
                            else
                            {
                                if (bProtected)
                                {
                                    if (bNotInherited)
                                    {
                                        lvItem.ImageIndex = (int)ImagePropertyLV.NOINHPROTECTED;
                                    }
                                    else
                                    {
                                        lvItem.ImageIndex = (int)ImagePropertyLV.PROTECTED;
                                    }
                                }
                                else
                                {
                                    lvItem.ImageIndex = (int)ImagePropertyLV.OPENED;
                                }
                            }
                            lvuff[pctr] = lvItem;
                        });//for
                        m_lvFiles.Items.AddRange(lvuff);
                    }

                    if (fileInfos != null)
                    {
                        // Files are handled one at a time; this loop adds images to
                        // m_imageListListView, which the parallel folder loop does not touch.
                        ListViewItem[] lvi = new ListViewItem[fileInfos.Length];
                        for (int i = 0; i < fileInfos.Length; i++)
                        {
                            bool bProtected = false;
                            bool bNotInherited = false;
                            AccessRule accRule = null;

                            string[] strLVI = new string[4];
                            FileInfo fileinfo = fileInfos[i];
                            strLVI[(int)ColumunName.Name] = fileinfo.Name;
                            strLVI[(int)ColumunName.Size] = FormatSize(fileinfo.Length);
                            strLVI[(int)ColumunName.Created] = FormatDate(fileinfo.CreationTime);
                            strLVI[(int)ColumunName.Modified] = FormatDate(fileinfo.LastWriteTime);

                            // The start image is replaced below by the cached shell icon, or by
                            // the generic file image on error.
                            ListViewItem lvItem = new ListViewItem(strLVI, (int)ImagePropertyLV.FOLDER);
                            lvItem.Tag = new FileListKey { IsDirectory = false, Size = fileinfo.Length, Created = fileinfo.CreationTime, Modified = fileinfo.LastWriteTime };
                            bProtected = false;
                            bNotInherited = false;
                            if (FADConfig.fadConval.COLORICON)
                            {
                                try
                                {
                                    // 一時ER読込
                                    if (m_editing.HasDiff(TorvoLio_File.GetFullPathFix(fileinfo.FullName, false)))
                                    {
                                        AccessRuleDGV accRuleb = new AccessRuleDGV(fileinfo.FullName, false, m_dgvACL, (m_batchMode ? m_editing : null));

                                        if (accRuleb.AreAccessRulesNotProtected)
                                        {
                                            bProtected = true;
                                            for (int j = 0; j < accRuleb.Count; j++)
                                            {
                                                if (!accRuleb.IsInheritedForBacth(accRuleb[j]))
                                                {
                                                    bNotInherited = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        accRule = new AccessRule(TorvoLio_File.GetFullPathFix(fileinfo.FullName, false), false);

                                        if (accRule.AreAccessRulesNotProtected)
                                        {
                                            bProtected = true;
                                            for (int j = 0; j < accRule.Count; j++)
                                            {
                                                if (!accRule[j].IsInherited)
                                                {
                                                    bNotInherited = true;
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                bProtected = true;
                            }
                            // 非表示属性を別にする、非表示追加
                            bool bHidden = (fileinfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
                            string shellFromClass = "";
                            // Files without an extension share one key and take the generic image
                            // at index 1.
                            if (fileinfo.Extension == "")
                            {
                                shellFromClass = NO_EXTENTION;
                            }
                            else
                            {
                                shellFromClass = fileinfo.Extension.ToLower();
                            }

                            try
                            {
                                // The cache key joins the lowercase extension with the three
                                // flags, e.g. ".txtTrueFalseFalse". Each extension and state pair
                                // is built once per image list and reused by later files.
                                if (!m_imageListListView.Images.ContainsKey(shellFromClass + bProtected + bNotInherited + bHidden))
                                {
                                    Icon icon;
                                    if (shellFromClass == NO_EXTENTION)
                                    {
                                        Image img = m_lvFiles.SmallImageList.Images[1];
                                        using (Bitmap bmp = new Bitmap(img, new Size(img.Width, img.Height)))
                                        {
                                            icon = TorvoLio_API_Shell32.IconFromBitmap(bmp);
                                        }
                                    }
                                    else
                                    {
                                        icon = TorvoLio_API_Shell32.GetIconByExtension(shellFromClass);
                                        if (icon == null)
                                        {
                                            Image img = m_lvFiles.SmallImageList.Images[1];
                                            using (Bitmap bmp = new Bitmap(img, new Size(img.Width, img.Height)))
                                            {
                                                icon = TorvoLio_API_Shell32.IconFromBitmap(bmp);
                                            }
                                        }
                                    }

                                    // Flags to mix colour: hidden files use ICON_PART_HIDDEN with
                                    // explicit rules, ICON_NORMAL_HIDDEN when protected and
                                    // ICON_NOINH_HIDDEN otherwise; visible files use ICON_PART
                                    // with explicit rules, keep the shell icon when protected and
                                    // use ICON_NOINH otherwise.
                                    if (bHidden)
                                    {
                                        if (bProtected)
                                        {
                                            if (bNotInherited)
                                            {
                                                icon = MakeFileIcon(icon, ICON_PART_HIDDEN);
                                            }
                                            else
                                            {
                                                icon = MakeFileIcon(icon, ICON_NORMAL_HIDDEN);
                                            }
                                        }
                                        else
                                        {
                                            icon = MakeFileIcon(icon, ICON_NOINH_HIDDEN);
                                        }
                                    }
                                    else
                                    {
                                        if (bProtected)
                                        {
                                            if (bNotInherited)
                                            {
                                                icon = MakeFileIcon(icon, ICON_PART);
                                            }
                                            else
                                            {
                                                //元画像を返す
                                            }
                                        }
                                        else
                                        {
                                            icon = MakeFileIcon(icon, ICON_NOINH);
                                        }
                                    }
                                    // Each image is stored under its key once, so later files with
                                    // the same extension and state reuse it.
                                    m_imageListListView.Images.Add(shellFromClass + bProtected + bNotInherited + bHidden, icon);
                                }
                                lvItem.ImageKey = shellFromClass + bProtected + bNotInherited + bHidden;
                                lvItem.ImageIndex = m_imageListListView.Images.IndexOfKey(lvItem.ImageKey);
                            }
                            catch (System.Exception ex)
                            {
                                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                                // A failure while building the icon affects only this file, which
                                // then shows the generic file image.
                                lvItem.ImageIndex = (int)ImagePropertyLV.FILE;
                            }
                            lvi[i] = lvItem;
                        }
                        m_lvFiles.Items.AddRange(lvi);
                    }
                }
                catch (System.Exception ex)
                {
                    // One warning covers the whole listing; items already added stay in the list.
                    string mes = TorvoLio_MessageManager.Message(351) + System.Environment.NewLine + TorvoLio_MessageManager.Message(352) + treeNodeCurrent.Text.ToString() + ", PG=ListFiles 1)";
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(mes, ex);
                    TorvoLio_Message.Show(this, mes, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// アイコンの色調変化（指定色と半々に混ぜる）
        /// </summary>
        /// <param name="ico">アイコン</param>
        /// <param name="flg">混ぜる色の種類（ICON_*）</param>
        /// <returns></returns>
        static Icon MakeFileIcon(Icon ico, int flg)
        {
            Icon icon = ico;
            UInt32 bmpBuf;
            // With flg 1 dst stays 0x00000000, so the icon is averaged toward transparent black.
            // Any value not listed gives white.
            UInt32 dst = 0x00000000;
            // flg is one of the ICON_* constants 1 to 6. Each picks a fixed ARGB mix colour, and
            // half of every channel of the result comes from it.
            switch (flg)
            {
                case 2:
                    dst = 0xff000000;
                    break;
                case 3:
                    dst = 0xff66cdaa;
                    break;
                case 4:
                    dst = 0xff008080;
                    break;
                case 5:
                    dst = 0xffff8050;
                    break;
                case 6:
                    dst = 0xff8b0000;
                    break;
                case 1:
                    break;
                default:
                    dst = 0xffffffff;//白
                    break;
            }
            // The pixels are copied into a 32bpp ARGB bitmap first so LockBits can give exactly 4
            // bytes per pixel. The buffer length of width * height * 4 relies on that.
            using (Bitmap ib = new Bitmap(ico.ToBitmap()))
            {
                // ReadWrite, so that UnlockBits writes the changed bytes back into the bitmap.
                BitmapData bd = ib.LockBits(new Rectangle(0, 0, ib.Width, ib.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                byte[] px = new byte[ib.Width * ib.Height * 4];

                Marshal.Copy(bd.Scan0, px, 0, px.Length);
                for (int i = 0; i < px.Length; i += 4)
                {
                    // With Format32bppArgb the bytes in memory are B, G, R, A, so this rebuilds
                    // the 0xAARRGGBB value that dst uses.
                    bmpBuf = ((UInt32)px[i + 3] << 24)
                        + ((UInt32)px[i + 2] << 16)
                        + ((UInt32)px[i + 1] << 8)
                        + ((UInt32)px[i + 0] << 0);
                    // Averages each colour channel with the mix colour without letting one byte
                    // carry into the next. Each byte is halved after dropping its low bit, and the
                    // low bit is added back only when both inputs have it. Example for one byte,
                    // 0x80 and 0xFF: 0x40 + 0x7F + 0 = 0xBF, which is floor((128 + 255) / 2) =
                    // 191.
                    var cBuf = (((bmpBuf & 0xfefefefe) >> 1) + ((dst & 0xfefefefe) >> 1) + (bmpBuf & dst & 0x01010101));
                    px[i + 0] = (Byte)(cBuf);
                    px[i + 1] = (Byte)(cBuf >> 8);
                    px[i + 2] = (Byte)(cBuf >> 16);
                    px[i + 3] = (Byte)(cBuf >> 24);
                }
                // The bytes are copied back before UnlockBits, which commits them to the bitmap.
                Marshal.Copy(px, 0, bd.Scan0, px.Length);
                ib.UnlockBits(bd);
                // The result icon is built from the tinted bitmap before the using block disposes
                // it.
                icon = TorvoLio_API_Shell32.IconFromBitmap(ib);
            }
            return icon;
        }


        /// <summary>
        /// スクロールイベント正常化のためのスクロールバーの更新
        /// </summary>
        private void RefreshDgvACLScrollbar()
        {
            // Switching scroll bars off and on makes the grid recompute them after rows were added
            // or removed.
            m_dgvACL.ScrollBars = ScrollBars.None;
            m_dgvACL.ScrollBars = ScrollBars.Both;
        }

        /// <summary>
        /// 「アクセス権」の画面初期化
        /// </summary>
        private void InitDGVAuthority()
        {
            // A null rule set makes IsDoingList true, so grid events during and after clearing are
            // ignored until the next load.
            m_accessRule = null;
            // The count is taken once and the first row is removed each time, so the loop runs
            // exactly as many times as there were rows.
            int nRowCount = m_dgvACL.Rows.Count;
            for (int i = 0; i < nRowCount; i++)
            {
                m_dgvACL.Rows.RemoveAt(0);
            }
            // Add and the related controls stay off until a rule set loads.
            EnabledButtons(false);
            // Both path boxes are emptied; CallBackListTree and dgv_ListDGVAuthority fill them
            // again.
            m_textBoxAutholityFolderPath.Text = "";
            m_textBoxOutputFolderPath.Text = "";
            m_labelBatchEditing.Visible = false;
        }

        /// <summary>
        /// dgv一覧の表示
        /// </summary>
        /// <param name="strFullPathFix"></param>
        protected void dgv_ListDGVAuthority(string strFullPathFix)
        {
            //処理権のDataGridView一覧表示処理中は,処理権のDataGridView一覧表示
            this.Cursor = Cursors.WaitCursor;
            // While this flag is set, IsDoingList is true and the grid event handlers do not treat
            // the reload as user edits.
            m_bDoing_ListDGVAuthority = true;
            m_buttonAutholityAddBuff = false;
            EnableSplitContainerAutolity(false);
            m_labelBatchEditing.Visible = false;
            try
            {
                m_textBoxAutholityFolderPath.Text = strFullPathFix;
                // A path that is not an existing folder is handled as a file, including a path
                // that no longer exists.
                bool IsDirectory = Directory.Exists(strFullPathFix);
                m_labelBatchEditing.Visible = m_batchMode && m_editing.HasDiff(strFullPathFix);
                if (IsDirectory)
                {
                    m_textBoxOutputFolderPath.Text = strFullPathFix;
                }
                else
                {
                    // For a file, the output box shows its folder in fixed form.
                    m_textBoxOutputFolderPath.Text = TorvoLio_File.GetFullPathFix(Path.GetDirectoryName(strFullPathFix), true);
                }
                // Pending edits for the loaded path colour the selected node, or, when nothing is
                // selected, the node found by path.
                if (m_labelBatchEditing.Visible)
                {
                    if (m_tvFolders.SelectedNode != null)
                    {
                        setSelectedNodeColor(m_tvFolders.SelectedNode);
                    }
                    else
                    {
                        setNodeColor(m_textBoxOutputFolderPath.Text);
                    }
                }


                #region ApplyOnto列
                AdjustComboboxclumnApplyOnto(IsDirectory);
                #endregion
                // ApplyOnto列
                if (IsDirectory)
                {
                    m_IsDirectory = true;
                    // Folders let the user choose where rules apply and edit the delete-subfolders
                    // right; files make both read-only with the grey background.
                    m_dgvACL.Columns[m_COLUMN_ApplyOnto].ReadOnly = false;
                    m_dgvACL.Columns[m_COLUMN_ApplyOnto].CellTemplate.Style.BackColor = System.Drawing.Color.Empty;
                    m_dgvACL.Columns[m_COLUMN_IsDeleteSubdirectoriesAndFiles].ReadOnly = false;
                    m_dgvACL.Columns[m_COLUMN_IsDeleteSubdirectoriesAndFiles].CellTemplate.Style.BackColor = System.Drawing.Color.Empty;
                }
                else
                {
                    m_IsDirectory = false;
                    m_dgvACL.Columns[m_COLUMN_ApplyOnto].ReadOnly = true;
                    m_dgvACL.Columns[m_COLUMN_ApplyOnto].CellTemplate.Style.BackColor = UIStyle.GridReadOnlyBack;
                    m_dgvACL.Columns[m_COLUMN_IsDeleteSubdirectoriesAndFiles].ReadOnly = true;
                    m_dgvACL.Columns[m_COLUMN_IsDeleteSubdirectoriesAndFiles].CellTemplate.Style.BackColor = UIStyle.GridReadOnlyBack;
                }

                // Reads the ACL; in batch mode the rule set is built with m_editing, so pending
                // edits for this path show. The inheritance checkbox set next changes while
                // m_bDoing_ListDGVAuthority is true, so
                // checkAreAccessRulesProtected_CheckedChanged_Sub returns at its IsDoingList test
                // if it runs for that change.
                m_accessRule = new AccessRuleDGV(strFullPathFix, IsDirectory, m_dgvACL, (m_batchMode ? m_editing : null));

                // Protected
                m_checkAreAccessRulesProtected.Checked = m_accessRule.AreAccessRulesNotProtected;

                // Owner
                if (FADConfig.fadConval.OwnerSettingDisplay)//Ownerの設定を表示する
                {
                    m_labelOwner.Text = m_accessRule.Owner.ToString();
                }

                // 正規の順序でない場合は通知して並べ替える
                if (!m_accessRule.AreAccessRulesCanonical())
                {
                    string strMessage = TorvoLio_MessageManager.Message(366);

                    TorvoLio_Message.Show(this, strMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The user is told, then CanonicalizeDacl puts the rules in order before the
                    // grid is filled.
                    m_accessRule.CanonicalizeDacl();
                }

                // 一括編集時は自分にアクセス権が残っているかを確認する
                if (m_batchMode && m_accessRule != null)
                {
                    // キャッシュにアクセスルールが存在するときはそれを利用する
                    var strNTAccount_LongName_Owners = (m_prevAccessRule?.fullPath == m_accessRule.GetFullPath())
                        ? m_prevAccessRule.arc
                        : m_accessRule.HavingRuleList();

                    // The account list above comes from the cache only when the cached path equals
                    // this rule set's full path; otherwise HavingRuleList reads it.
                    string strMessage = "";
                    // When no account in the list gives the current user access: with inheritance
                    // on, the load fails with message 10060 or 10061; with it off, a warning is
                    // shown only when owner display is on and the user is the owner, and loading
                    // goes on.
                    if (!CurrentUser.HasAccessAuthority(strNTAccount_LongName_Owners))
                    {
                        // 全ての権限が無くなっている場合。エラー
                        if (m_accessRule.AreAccessRulesNotProtected)
                        {
                            if (IsDirectory)
                            {
                                strMessage = TorvoLio_MessageManager.Message(10060);
                            }
                            else
                            {
                                strMessage = TorvoLio_MessageManager.Message(10061);
                            }
                            // Throwing sends control to the catch below, which clears the grid but
                            // keeps both path boxes. The user sees the message with the path still
                            // shown.
                            throw new Exception(strMessage);
                        }
                        else
                        {
                            if (FADConfig.fadConval.OwnerSettingDisplay && CurrentUser.AreYouOwner(m_accessRule.Owner))
                            {
                                // アクセス権が無い場合、警告
                                strMessage = TorvoLio_MessageManager.Message(1087) + " " + strFullPathFix + TorvoLio_MessageManager.Message(10062);
                                Exception ex = new Exception(strMessage);
                                string strMessageb = ex.Message + System.Environment.NewLine + TorvoLio_MessageManager.Message(352) + strFullPathFix + ", PG=dgv_ListDGVAuthority)";
                                TorvoLio_Dispatcher.Invoke(this, () =>
                                {
                                    CallBackErrorDetail(strMessageb, MessageBoxIcon.Warning, ex);
                                });
                            }
                        }
                    }
                }

                // The grid rows are filled only after every check has passed.
                m_accessRule.ListDGV();
                EnabledButtons(true);
                // Account names are resolved after the rows exist, so the display column can be
                // filled.
                ThreadDisplayGroupOrUser();

                // Saves this path's account list so the next load of the same path can skip
                // reading it again.
                m_prevAccessRule = new ShadowAccessRule(m_accessRule.GetFullPath(), m_accessRule.HavingRuleList());
            }
            catch (System.Exception ex)
            {
                // On failure InitDGVAuthority clears the grid and nulls m_accessRule, so the
                // buttons stay off below.
                this.Cursor = Cursors.Default;
                string mes = ex.Message + System.Environment.NewLine + TorvoLio_MessageManager.Message(352) + strFullPathFix + ", PG=dgv_ListDGVAuthority)";
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(mes, ex);
                string tmpbackup = m_textBoxAutholityFolderPath.Text;
                string tmpbackup2 = m_textBoxOutputFolderPath.Text;
                InitDGVAuthority();
                m_textBoxAutholityFolderPath.Text = tmpbackup;
                m_textBoxOutputFolderPath.Text = tmpbackup2;
                TorvoLio_Message.Show(this, mes, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // The flag is cleared after the success path and the error path alike, since the catch
            // does not rethrow.
            m_bDoing_ListDGVAuthority = false;
            EnabledDisabled_buttonAutholityDelete_RowStatus();
            RefreshDgvACLScrollbar();
            // Buttons are turned back on only if a rule set was loaded. After a failure
            // m_accessRule is null and they stay off.
            if (m_accessRule != null)
            {
                m_buttonAutholityAddBuff = true;
                EnableSplitContainerAutolity(true);
                // Example for a folder: commit and reload go off and replace-child goes on,
                // because the false argument means nothing is unsaved.
                Enabled_CommitAndRelaodAndReplaceChildButton(false);
            }
            // When batch edits are pending, Reload stays available even without new changes, so
            // the pending edits can be discarded.
            if (m_labelBatchEditing.Visible)
            {
                m_buttonAutholityReload.Enabled = true;
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// セル編集時にコミット・読み直しを使えるようにする
        /// </summary>
        protected void dgvACL_CurrentCellDirtyStateChanged_Sub(object sender, System.EventArgs e)
        {
            // Any pending cell edit enables commit and reload and, for folders, turns
            // replace-child off.
            Enabled_CommitAndRelaodAndReplaceChildButton(true);
        }
        /// <summary>
        /// コミット・読み直し・子への置き換えボタンの有効無効を切り替える
        /// </summary>
        /// <param name="bEnabled"></param>
        protected void Enabled_CommitAndRelaodAndReplaceChildButton(bool bEnabled)
        {
            m_buttonAutholityCommit.Enabled = bEnabled;
            // The *Buff fields remember the wanted states. EnableSplitContainerAutolity(true)
            // restores these after a temporary disable.
            m_buttonAutholityCommitBuff = m_buttonAutholityCommit.Enabled;
            m_buttonAutholityReload.Enabled = bEnabled;
            m_buttonAutholityReloadBuff = m_buttonAutholityReload.Enabled;
            //フォルダの時だけ'子孫に継承する権限エントリに置き換える'を有効にする
            if (m_IsDirectory)
            {
                // Replace-child is on only when there are no uncommitted edits. It always writes
                // the committed state to the children.
                m_buttonAutholityReplaceChild.Enabled = !bEnabled; // 未コミットの変更がある間は無効
                m_buttonAutholityReplaceChildBuff = m_buttonAutholityReplaceChild.Enabled;
            }
            else
            {
                // Files never get replace-child.
                m_buttonAutholityReplaceChild.Enabled = false;
                m_buttonAutholityReplaceChildBuff = m_buttonAutholityReplaceChild.Enabled;
            }
        }

        /// <summary>
        /// 右欄(ListViewFiles)エンター時イベント
        /// </summary>
        /// <param name="sender"></param>
        protected void lvFiles_Enter_Sub(object sender)
        {
            try
            {
                ListView listview = (ListView)sender;
                // Nothing happens without a focused item.
                if (listview.FocusedItem == null)
                {
                    return;
                }
                string text = listview.FocusedItem.Text;
                TreeNode treeNode = m_tvFolders.SelectedNode;

                // Only folder items, whichever of the folder icons they show, lead to a tree node.
                // Files are ignored here.
                if (1 <= new int[] {
                    (int)ImagePropertyLV.HIDDENPROTECTED, (int)ImagePropertyLV.HIDDENOPENED, (int)ImagePropertyLV.HIDDENNOINHPROTECTED,
                    (int)ImagePropertyLV.PROTECTED, (int)ImagePropertyLV.OPENED, (int)ImagePropertyLV.NOINHPROTECTED,
                    (int)ImagePropertyLV.SHAREDPROTECTED, (int)ImagePropertyLV.SHAREDOPENED, (int)ImagePropertyLV.SHAREDNOINHPROTECTED
                }.Where(x => listview.FocusedItem.ImageIndex.Equals(x)).Count())
                {
                    //文字フルパス、現在のノードの子ノードを調査
                    for (int i = treeNode.Nodes.Count, j = 0; j < i; j++)
                    {
                        // The child node is found by exact, case-sensitive text, so a folder not
                        // yet listed in the tree is not reached.
                        if (text == treeNode.Nodes[j].Text)
                        {
                            m_tvFolders.SelectedNode = treeNode.Nodes[j];
                            // The flag is set while focus moves, so ExecutetvFolders does not run
                            // for this selection.
                            m_Skip_ExecutetvFolders = true;
                            m_tvFolders.Focus();
                            m_Skip_ExecutetvFolders = false;
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region DGVAccessControlの通常処理
        /// <summary>
        /// Click, Space and double-click all route to ControlCell, which toggles the right or
        /// apply-to value under the current cell.
        /// </summary>
        protected void dgvACL_Click_Sub(object sender, System.EventArgs e)
        {

            ControlCell();

        }
        protected void dgvACL_KeyUp_Sub(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                ControlCell();
            }
        }
        protected void dgvACL_CellDoubleClick_Sub(object sender, DataGridViewCellEventArgs e)
        {
            ControlCell();
        }

        /// <summary>
        /// A content click in the display-name column opens the account viewer for that row.
        /// </summary>
        protected void dgvACL_CellContentClick_Sub(object sender, DataGridViewCellEventArgs e)
        {
            // オープンユーザー選択
            if (m_dgvACL.CurrentCell == null)
            {
                return;
            }
            // Only the display-name column opens the viewer.
            if (m_dgvACL.CurrentCell.ColumnIndex == m_COLUMN_AccountNameDisplay)
            {
                try
                {
                    TorvoLio_NTAccountVewer dlg = new TorvoLio_NTAccountVewer();
                    object objectbuff = null;
                    objectbuff = m_dgvACL.Rows[e.RowIndex].Cells[m_COLUMN_GroupOrUser].Value;
                    STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;
                    strNTAccount_LongName_Fixed.value = "";
                    objectbuff = m_dgvACL.Rows[e.RowIndex].Cells[m_COLUMN_AccountNameFixed].Value.ToString();
                    if (objectbuff != null)
                    {
                        strNTAccount_LongName_Fixed.value = objectbuff.ToString();
                    }
                    STRUCT_strNTAccount_LongName_Display strNTAccount_LongName_Display;
                    strNTAccount_LongName_Display.value = "";
                    objectbuff = m_dgvACL.Rows[e.RowIndex].Cells[m_COLUMN_AccountNameDisplay].Value.ToString();
                    if (objectbuff != null)
                    {
                        strNTAccount_LongName_Display.value = objectbuff.ToString();
                    }
                    // The viewer looks the account up on the server of the file's root, taken from
                    // the loaded rule set.
                    dlg.Init_NTAccount(strNTAccount_LongName_Fixed, m_accessRule.GetServerName_FIleRoot());
                    dlg.ShowDialog(this);
                    dlg.Dispose();
                }
                catch (System.Exception ex)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                    TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Routes the current cell to the right kind of toggle; other columns are ignored.
        /// </summary>
        private void ControlCell()
        {
            if (m_dgvACL.CurrentCell == null)
            {
                return;
            }
            else if (AccessRule.Mappings[AccessRule.ACCESSVALUES.eFULLCONTROL].nAutholityColumnIndex <= m_dgvACL.CurrentCell.ColumnIndex && m_dgvACL.CurrentCell.ColumnIndex <= AccessRule.Mappings[AccessRule.ACCESSVALUES.eSYNCHRONIZE].nAutholityColumnIndex)
            {
                // Any column from FULLCONTROL to SYNCHRONIZE is a right toggle; the generic
                // columns before FULLCONTROL are not handled here.
                ControlCellSub(TypeControlCellSub.Rights);
            }
            else if (m_dgvACL.CurrentCell.ColumnIndex == m_COLUMN_ApplythesePermissionsToObjects)
            {
                // The apply-to-objects column toggles its own flag.
                ControlCellSub(TypeControlCellSub.ApplythesePermissionsToObjects);
            }
            else
            {
                return;
            }
        }

        private void ControlCellSub(TypeControlCellSub typeControlCellSub)
        {
            // Read-only cells show message 358 instead of changing.
            if (false == m_dgvACL.CurrentCell.ReadOnly)
            {
                if (typeControlCellSub == TypeControlCellSub.Rights)
                {
                    m_accessRule.DGV_ChangeRow_Rights(m_dgvACL.CurrentCell.RowIndex, m_dgvACL.CurrentCell.ColumnIndex);
                    // These bulk changes rewrite every right in the row, so account names are
                    // resolved again afterwards.
                    if (m_accessRule.IsAllRewrite)//フルコントロール(すべてチェック)と全部削除は 再取得
                    {
                        ThreadDisplayGroupOrUser();
                    }
                }
                else
                {
                    m_accessRule.DGV_ChangeRow_ApplythesePermissionsToObjects(m_dgvACL.CurrentCell.RowIndex);
                }
                EnabledDisabled_buttonAutholityDelete_RowStatus();
                Enabled_CommitAndRelaodAndReplaceChildButton(true);
                // EndEdit commits the cell, so the grid shows the value the rule set now holds.
                m_dgvACL.EndEdit();
            }
            else
            {
                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(358), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        protected void dgvACL_CellValueChanged_Sub(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Combo changes go to the rule set only outside loads and for data rows; row index -1
            // is the header.
            if (false == IsDoingList && 0 <= e.RowIndex)
            {
                m_accessRule.DGV_ChangeRowCombobox(e.RowIndex);
            }
        }

        protected void dgvACL_CellEnter_Sub(object sender, DataGridViewCellEventArgs e)
        {
            if (false == IsDoingList && 0 <= e.RowIndex)
            {
                if (
                    m_COLUMN_ApplyOnto == e.ColumnIndex ||
                    m_COLUMN_AccessControlType == e.ColumnIndex
                    )
                {
                    try
                    {
                        // F4 opens the drop-down of the combo box cell as soon as it is entered,
                        // so one click is enough.
                        System.Windows.Forms.SendKeys.Send("{F4}");
                    }
                    catch (System.Exception ex)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("dgvACL_CellEnter; SendKeys", ex);
                    }
                }
            }
        }
        /// <summary>
        /// Treated as busy when no rule set is loaded, so cell events fired during grid setup or
        /// with an empty grid do nothing.
        /// </summary>
        public bool IsDoingList
        {
            get
            {
                if (m_bDoing_ListDGVAuthority)
                {
                    return true;
                }
                else if (m_accessRule == null)
                {
                    return true;
                }
                else
                {
                    // Otherwise the rule set's own listing flag decides.
                    return m_accessRule.IsDoingListDGV;
                }
            }
        }


        /// <summary>
        /// Draws permission column headers with vertical text.
        /// </summary>
        protected void dgvACL_CellPainting_Sub(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only header cells of the permission columns are drawn here. The text is drawn
            // vertically so the narrow checkbox columns stay narrow.
            if (e.RowIndex < 0 && e.ColumnIndex >= 0 && IsVerticalHeader(e.ColumnIndex))
            {
                DataGridView dgv = (DataGridView)sender;

                // Only the background and border are painted by the grid; the text is drawn below.
                e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border);

                StringFormat format = new StringFormat();
                format.LineAlignment = StringAlignment.Center;
                Rectangle rect = e.CellBounds;
                format.FormatFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap;
                format.Alignment = StringAlignment.Near;
                // A 2 px inset keeps the text off the border.
                rect.Inflate(-2, -2);
                string strColmunHeader = dgv.Columns[e.ColumnIndex].HeaderText;
                Font textFont = dgv.ColumnHeadersDefaultCellStyle.Font;
                Brush textBrush = new SolidBrush(dgv.ColumnHeadersDefaultCellStyle.ForeColor);
                e.Graphics.DrawString(strColmunHeader, textFont, textBrush, rect, format);
                // Handled stops the grid from drawing its horizontal header text over this.
                e.Handled = true;
            }
        }
        #endregion

        #region DGVAccessControlボタン
        /// <summary>
        /// Starts a commit of the grid to disk: confirm a share root, estimate the time for large
        /// folders, lock the screen, start the busy bar and progress window, then run
        /// ThreadPoolCommit.
        /// </summary>
        protected void buttonAutholityCommit_Click_Sub(object sender, System.EventArgs e)
        {
            try
            {
                // Committing at the root of a share asks first; only Cancel stops.
                if (TorvoLio_API_NetApi32.IsRootShareFolder(
                    m_accessRule.IsDirectory,
                    m_accessRule.GetFullPath())
                    )
                {
                    ShareFolderConfirm dlg = new ShareFolderConfirm();
                    dlg.ShowDialog(this);
                    ShareFolderConfirm.EXEC_TYPE eXEC_TYPE = dlg.m_EXEC_TYPE;
                    dlg.Dispose();
                    // Only Cancel stops the commit, so the share-root confirmation is a warning
                    // and not a block.
                    if (dlg.m_EXEC_TYPE == ShareFolderConfirm.EXEC_TYPE.Cancel)
                    {
                        return;
                    }
                }

                // 配下の件数が多い場合は想定時間を事前確認する
                ItemCounter counter;
                // A No to the time estimate stops before anything is locked.
                if (!ConfirmCommitTime(out counter))
                {
                    return;
                }

                //コントロール操作不可
                ScreenEanbled(false);
                //プログレスバー開始
                ThreadProgressBarStart();
                // 進捗表示（1秒経過後に表示）
                StartCommitProgress(counter);

                // DGV⇒ACL適用⇒コミット
                if (TORVOLIO_DEFINE_SYNCHRO.asynchronous == TORVOLIO_Define.TORVOLIO_DEFINE_SYNCHRO_FOR_DEBUG)
                {
                    // In asynchronous mode the commit is queued on the pool, and
                    // CallBackCommitAfter unlocks the screen when it ends.
                    if (m_waitCallbackThreadCommit == null)
                    {
                        m_waitCallbackThreadCommit = new WaitCallback(ThreadPoolCommit);
                    }
                    ThreadPool.QueueUserWorkItem(m_waitCallbackThreadCommit);
                }
                else
                {
                    ThreadPoolCommit(null);
                }
            }
            catch (System.Exception ex)
            {
                // Errors here come before the worker started, so this handler itself undoes the
                // progress window and the lock.
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                // 進捗UIを閉じる
                EndCommitProgress();
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                //コントロール操作不可解除
                ScreenEanbled(true);
            }
        }

        #region 大規模コミット事前確認・進捗UI
        // 既定のコミット速度（件/秒）。設定CommitItemsPerSecondがあればそちらを使う。
        // 予測（項目数÷速度）が60秒未満なら事前確認なしでコミットする
        private const double COMMIT_RATE_DEFAULT = 300d;
        private const int COMMIT_CONFIRM_SECONDS = 60;
        private static double CommitRate
        {
            get
            {
                // A learned rate above zero replaces the default of 300 items per second.
                if (FADConfig.fadConval.CommitItemsPerSecond > 0d)
                {
                    return FADConfig.fadConval.CommitItemsPerSecond;
                }
                return COMMIT_RATE_DEFAULT;
            }
        }
        /// <summary>
        /// 開始前の想定時間確認。不要/OK時は列挙継続中のカウンタを返す。
        /// </summary>
        private bool ConfirmCommitTime(out ItemCounter counter)
        {
            counter = null;
            // A single file needs no estimate.
            if (!m_accessRule.IsDirectory)
            {
                return true;// 単一ファイルは即時に終わる
            }
            // Batch mode only records edits in memory, so no count or time check is needed.
            if (m_batchMode)
            {
                return true;// 一時保存動作は即時に終わる
            }
            // The counter starts counting the items under the folder right away, using the display
            // path without prefix.
            counter = new ItemCounter(FormMain200_AuthorityTab.TextBoxEx.DisplayText(m_accessRule.GetFullPath()));
            // 件数を最大3秒数え、多ければ想定時間を確認する
            this.Cursor = Cursors.WaitCursor;
            // Counting goes on in the background. The wait is at most 3 seconds, and counted is
            // false if it did not finish in that time.
            bool counted = counter.Wait(3000);
            this.Cursor = Cursors.Default;
            // Estimated seconds = items / rate. Example: 30,000 items at the default 300 per
            // second gives 100 s. That is not under 60, so the user is asked first.
            double limitSeconds = counter.Count / CommitRate;
            if (counted && limitSeconds < COMMIT_CONFIRM_SECONDS)
            {
                return true;
            }
            // If counting did not finish, the message gives only the count so far, because no
            // total time can be estimated.
            string message = counted
                ? string.Format(TorvoLio_MessageManager.Message(10307), counter.Count.ToString("#,0"), CommitProgressForm.DurationText(limitSeconds))
                : string.Format(TorvoLio_MessageManager.Message(10308), counter.Count.ToString("#,0"));
            if (TorvoLio_Message.Show(this, message, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                // Declining stops the count that may still be running.
                counter.Cancel();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prepares the progress window for one commit, shown only if the commit runs longer than
        /// one second.
        /// </summary>
        private void StartCommitProgress(ItemCounter counter)
        {
            // Any earlier progress window is closed first.
            EndCommitProgress();
            m_commitStopwatch = System.Diagnostics.Stopwatch.StartNew();
            m_commitCounter = counter;
            // The window gets the folder, the live count and the rate used for its estimate.
            m_commitProgress = new CommitProgressForm(FormMain200_AuthorityTab.TextBoxEx.DisplayText(m_accessRule.GetFullPath()), counter, CommitRate);
            m_commitShowTimer = new System.Windows.Forms.Timer();
            m_commitShowTimer.Interval = ThreadPoolListTreeWaitingSleep;
            // The progress window appears only if the commit is still running after one second.
            // The Visible check stops it from showing after EndCommitProgress has already run.
            m_commitShowTimer.Tick += (sender, e) =>
            {
                m_commitShowTimer.Stop();
                // コミット完了が解除を待たずに先行しても古い画面を出さない
                if (m_commitProgress != null && !m_commitProgress.Visible)
                {
                    m_commitProgress.Show(this);
                }
            };
            m_commitShowTimer.Start();
        }

        /// <summary>
        /// Tears down the progress window and timer, learns the commit rate and logs the commit.
        /// </summary>
        private void EndCommitProgress()
        {
            if (m_commitShowTimer != null)
            {
                m_commitShowTimer.Stop();
                m_commitShowTimer.Dispose();
                m_commitShowTimer = null;
            }
            if (m_commitProgress != null)
            {
                try
                {
                    // 実測速度と記録済み速度を平均して設定CommitItemsPerSecondに保存
                    double elapsedSeconds = m_commitStopwatch.Elapsed.TotalSeconds;
                    // The rate is learned only from runs with a full count of at least 200 items
                    // that took at least one second, so short runs do not skew it. Example: a
                    // stored 300 and a measured 500 give 400. With no stored value the measured
                    // rate is taken as it is.
                    if (m_commitCounter != null && m_commitCounter.IsComplete && m_commitCounter.Count >= 200 && elapsedSeconds >= 1d)
                    {
                        double measured = m_commitCounter.Count / elapsedSeconds;
                        double prev = FADConfig.fadConval.CommitItemsPerSecond;
                        FADConfig.fadConval.CommitItemsPerSecond = (prev > 0d) ? (prev + measured) / 2d : measured;
                    }
                    // Example: children=1200+ means counting stopped early at 1200; a dash means
                    // there was no counter, as for files and batch mode.
                    FADLog.Info("Commit: " + (m_accessRule != null ? m_accessRule.GetFullPath() : "") + "  " + m_commitStopwatch.ElapsedMilliseconds + "ms  children=" +
                        (m_commitCounter != null ? m_commitCounter.Count + (m_commitCounter.IsComplete ? "" : "+") : "-") + "  rate=" + FADConfig.fadConval.CommitItemsPerSecond.ToString("0.0"));
                    m_commitProgress.Close();
                    m_commitProgress.Dispose();
                }
                catch (System.Exception ex)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("EndCommitProgress", ex);
                }
                m_commitProgress = null;
            }
            // Cancelling stops a count that may still be running, so no counter outlives its
            // commit.
            if (m_commitCounter != null)
            {
                m_commitCounter.Cancel();
                m_commitCounter = null;
            }
        }
        #endregion

        /// <summary>
        /// This version throws with message 359 on every call, so the commit and protection-change
        /// paths that lock the screen work only where it is overridden.
        /// </summary>
        protected virtual void ScreenEanbled(bool IsEnabled)
        {
            throw new System.Exception(TorvoLio_MessageManager.Message(359));
        }

        /// <summary>
        /// Runs off the UI thread in asynchronous mode. CallBackCommitAfter is always marshalled
        /// back afterwards, even after an error, so the screen is unlocked.
        /// </summary>
        private void ThreadPoolCommit(object state)
        {
            // Writes the rules held by m_accessRule; an error is shown on the UI thread before the
            // finally block reloads.
            try
            {
                //DGV⇒ACL
                m_accessRule.SetAccessRuleToSecurity();
                return;
            }
            catch (System.Exception ex)
            {
                TorvoLio_Dispatcher.Invoke(this, () =>
                {
                    CallBackError(ex);
                });
            }
            finally
            {
                TorvoLio_Dispatcher.Invoke(this, () =>
                {
                    CallBackCommitAfter();
                });
            }
        }

        /// <summary>
        /// コミット後の後処理
        /// </summary>
        private void CallBackCommitAfter()
        {
            try
            {
                // Reloads the grid so it shows what the commit left on disk.
                dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                return;
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            finally
            {
                //コミットダイアログを畳んでから可能化/解除
                EndCommitProgress();
                ScreenEanbled(true);
                // The busy bar is stopped last.
                ThreadProgressBarStop();
            }
        }
        #region プログレスバー（作業中を知らせる通知バー処理）
        private void ThreadProgressBarStart()
        {
            try
            {
                lock (syncObject_ProgressBar)
                {
                    // Set before the worker starts, so its first check sees true.
                    s_IsProgressBarStart = true;
                }
                if (TORVOLIO_DEFINE_SYNCHRO.asynchronous == TORVOLIO_Define.TORVOLIO_DEFINE_SYNCHRO_FOR_DEBUG)
                {
                    if (m_waitCallbackThreadProgressBarStart == null)
                    {
                        m_waitCallbackThreadProgressBarStart = new WaitCallback(ThreadPoolProgressBar);
                    }
                    ThreadPool.QueueUserWorkItem(m_waitCallbackThreadProgressBarStart);
                }
                else
                {
                    // In synchronous mode this needs the callback field to be set already. The
                    // shown code creates it only in the asynchronous branch.
                    m_waitCallbackThreadProgressBarStart.Invoke(null);
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 停止されるまで100ミリ秒ごとにプログレスバーを進める
        /// </summary>
        /// <param name="state"></param>
        private void ThreadPoolProgressBar(object state)
        {
            try
            {
                // Advances the bar every 100 ms until ThreadProgressBarStop clears the shared
                // flag, then resets it once. The flag is static, so one stop ends the loop for
                // every instance.
                while (true)
                {
                    lock (syncObject_ProgressBar)
                    {
                        if (!s_IsProgressBarStart)
                        {
                            TorvoLio_Dispatcher.Invoke(this, () =>
                            {
                                CallBackProgressBar2();
                            });
                            return;
                        }
                    }
                    TorvoLio_Dispatcher.Invoke(this, () =>
                    {
                        CallBackProgressBar1();
                    });
                    // 100 ms per step; the bar wraps at its maximum.
                    Thread.Sleep(100);
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_Dispatcher.Invoke(this, () =>
                {
                    CallBackError(ex);
                });
            }
        }

        private void ThreadProgressBarStop()
        {
            try
            {
                lock (syncObject_ProgressBar)
                {
                    // The loop sees the cleared flag at its next check, within about 100 ms, and
                    // resets the bar.
                    s_IsProgressBarStart = false;
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// プログレスバーを1つ進め、最大に達したら先頭に戻す
        /// </summary>
        private void CallBackProgressBar1()
        {
            try
            {
                // Wraps around instead of stopping at Maximum. The bar only shows that work is
                // going on, not how far it has got.
                if (m_progressBarAutholity.Value >= m_progressBarAutholity.Maximum)
                {
                    m_progressBarAutholity.Value = m_progressBarAutholity.Minimum;
                }
                else
                {
                    m_progressBarAutholity.Value++;
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void CallBackProgressBar2()
        {
            try
            {
                // Puts the bar back to its minimum once the busy loop stops.
                m_progressBarAutholity.Value = m_progressBarAutholity.Minimum;
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion
        protected void dgvACL_CurrentCellChanged_Sub(object sender, System.EventArgs e)
        {
            // Delete availability follows the current row.
            EnabledDisabled_buttonAutholityDelete_RowStatus();
        }
        private void EnabledDisabled_buttonAutholityDelete_RowStatus()
        {
            if (false == IsDoingList)
            {
                if (m_dgvACL.CurrentCell == null)
                {
                    m_buttonAutholityDelete.Enabled = false;
                }
                else
                {
                    // A read-only row cannot be removed, so delete is off for it; the state is
                    // stored in the buff for later restores.
                    if (m_dgvACL.Rows[m_dgvACL.CurrentCell.RowIndex].ReadOnly)
                    {
                        m_buttonAutholityDelete.Enabled = false;
                    }
                    else
                    {
                        m_buttonAutholityDelete.Enabled = true;
                    }
                }
                m_buttonAutholityDeleteBuff = m_buttonAutholityDelete.Enabled;
            }

        }
        protected void buttonAutholityAdd_Click_Sub(object sender, System.EventArgs e)
        {
            // The tab is locked while the user dialog is open and unlocked afterwards, also after
            // an error.
            m_buttonAutholityAddBuff = false;
            EnableSplitContainerAutolity(false);

            try
            {
                //ユーザー選択ダイアログ
                UserList dlg = new UserList();

                // The dialog gets the server of the path and whether the path is a folder.
                dlg.Init_ListView(m_accessRule.GetServerName_Fixed(), m_accessRule.IsDirectory);
                dlg.StartPosition = FormStartPosition.CenterParent;

                if (DialogResult.OK == dlg.ShowDialog(this))
                {
                    string strFoundstrNTAccount_LongName_FixedMessage = "";
                    if (0 < dlg.m_strFound_strFoundstrNTAccount_LongName_Fixeds.Count)
                    {
                        STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;
                        for (int i = 0; i < dlg.m_strFound_strFoundstrNTAccount_LongName_Fixeds.Count; i++)
                        {
                            strNTAccount_LongName_Fixed = (STRUCT_strNTAccount_LongName_Fixed)dlg.m_strFound_strFoundstrNTAccount_LongName_Fixeds[i];
                            try
                            {
                                // A false result adds that account to the list shown in message
                                // 362; an exception gets its own warning and the loop goes on.
                                if (false == m_accessRule.DGV_AddRow(strNTAccount_LongName_Fixed, dlg.m_nSelectIndexAccessControlType, dlg.m_nSelectIndexApplyOnto))
                                {
                                    strFoundstrNTAccount_LongName_FixedMessage = strFoundstrNTAccount_LongName_FixedMessage + System.Environment.NewLine + strNTAccount_LongName_Fixed.value;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(360) + System.Environment.NewLine + strNTAccount_LongName_Fixed.value + System.Environment.NewLine + System.Environment.NewLine + TorvoLio_MessageManager.Message(361) + System.Environment.NewLine + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        EnabledDisabled_buttonAutholityDelete_RowStatus();
                        Enabled_CommitAndRelaodAndReplaceChildButton(true);
                        RefreshDgvACLScrollbar();

                        if ("" != strFoundstrNTAccount_LongName_FixedMessage)
                        {
                            TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(362) + strFoundstrNTAccount_LongName_FixedMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        // Account names of the new rows are resolved afterwards.
                        ThreadDisplayGroupOrUser();
                    }
                }
                dlg.Dispose();
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            m_buttonAutholityAddBuff = true;
            EnableSplitContainerAutolity(true);

        }
        /// <summary>
        /// Removes the selected rows, or the current row when nothing is selected, and moves the
        /// cursor to a remaining row.
        /// </summary>
        protected void buttonAutholityDelete_Click_Sub(object sender, System.EventArgs e)
        {
            m_buttonAutholityAddBuff = false;
            EnableSplitContainerAutolity(false);
            List<int> listSelectedRows = new List<int>();


            try
            {
                //現在行取得
                if (m_dgvACL.CurrentCell != null)
                {
                    int nCurrentRowRowIndex = m_dgvACL.CurrentCell.RowIndex;
                    int nColumnIndex = m_dgvACL.CurrentCell.ColumnIndex;

                    if (0 < m_dgvACL.SelectedRows.Count)
                    {
                        // 行選択の場合
                        for (int ni = 0; ni < m_dgvACL.SelectedRows.Count; ni++)
                        {
                            // Indices are gathered before anything is deleted, because deleting
                            // moves CurrentCell and the selection.
                            listSelectedRows.Add(m_dgvACL.SelectedRows[ni].Index);
                            // 削除した場合、CurrentCell.Rowが変更されるから取得しておく
                        }
                    }
                    else if (0 < m_dgvACL.SelectedCells.Count)
                    {
                        // セル選択の場合
                        for (int ni = 0; ni < m_dgvACL.SelectedCells.Count; ni++)
                        {
                            int n = m_dgvACL.SelectedCells[ni].RowIndex;
                            if (false == listSelectedRows.Contains(n))
                            {
                                listSelectedRows.Add(n);
                            }
                            // 削除した場合、CurrentCell.Rowが変更されるから取得しておく
                        }
                    }
                    else
                    {
                        listSelectedRows.Add(nCurrentRowRowIndex);
                    }
                    // Example: selected cells in rows 4, 2 and 4 give [2, 4] after de-duplication
                    // and sorting; row 4 is removed first, then row 2.
                    listSelectedRows.Sort();
                    // Rows are removed from the highest index down, so the indices still waiting
                    // to be removed stay valid.
                    for (int i = listSelectedRows.Count - 1; 0 <= i; i--)
                    {
                        m_accessRule.DGV_RemoveRow(listSelectedRows[i]);
                    }
                    EnabledDisabled_buttonAutholityDelete_RowStatus();
                    Enabled_CommitAndRelaodAndReplaceChildButton(true);
                    int nCountRowsGet = m_dgvACL.RowCount - 1;
                    if (0 <= nCountRowsGet)
                    {
                        // After deletion the cursor moves to the same row index, or to the last
                        // row if the list got shorter. When no rows remain it is not set.
                        if (nCountRowsGet <= nCurrentRowRowIndex)
                        {
                            // Example: 5 rows, cursor on row 4, rows 3 and 4 deleted: 3 rows
                            // remain, the last index is 2, which is not above 4, so the cursor
                            // goes to row 2 in the same column.
                            m_dgvACL.CurrentCell = m_dgvACL.Rows[nCountRowsGet].Cells[nColumnIndex];
                        }
                        else
                        {
                            m_dgvACL.CurrentCell = m_dgvACL.Rows[nCurrentRowRowIndex].Cells[nColumnIndex];
                        }
                    }
                    RefreshDgvACLScrollbar();
                    ThreadDisplayGroupOrUser();
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            m_buttonAutholityAddBuff = true;
            EnableSplitContainerAutolity(true);
        }


        protected void buttonAutholityReload_Click_Sub(object sender, System.EventArgs e)
        {
            m_buttonAutholityAddBuff = false;
            EnableSplitContainerAutolity(false);
            try
            {
                // Reload asks first because unsaved grid edits are lost.
                if (DialogResult.OK == TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(363), this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    if (m_batchMode)
                    {
                        // In batch mode the pending edits of this path are dropped and all node
                        // colours are redone from what is left.
                        m_editing.ClearEditingData(m_textBoxAutholityFolderPath.Text);
                        resetNodeColor();
                        setAllNodeColor();
                    }
                    dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            m_buttonAutholityAddBuff = true;
            EnableSplitContainerAutolity(true);
        }
        protected void buttonAutholityReplace_Click_Sub(object sender, System.EventArgs e)
        {
            m_buttonAutholityAddBuff = false;
            EnableSplitContainerAutolity(false);

            try
            {
                // Replace-child needs a loaded folder.
                if (m_textBoxAutholityFolderPath.Text == "" || !m_accessRule.IsDirectory)
                {
                    TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(364), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (m_batchMode)
                {
                    if (DialogResult.Yes == TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(1090), TorvoLio_MessageManager.Message(1048), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        // In batch mode the replace is recorded in m_editing, and the reload
                        // below, with m_replaced set, colours the selected node and its loaded
                        // subtree when the path has pending edits.
                        m_editing.ExecuteReplace(m_textBoxAutholityFolderPath.Text);
                        // m_replaced makes the node colouring during Reload mark the whole subtree
                        // as edited. It is reset at the end of this handler.
                        m_replaced = true;
                        Reload();
                    }
                }
                else
                {
                    //置き換え後のレポートを残さないように　No.105
                    FADEventLog.EventLoggingFlag = false;
                    // Outside batch mode the ReplaceChild dialog carries out the replacement for
                    // the loaded folder.
                    ReplaceChild dlg = new ReplaceChild(m_textBoxAutholityFolderPath.Text);
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    dlg.ShowDialog(this);
                    dlg.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            m_buttonAutholityAddBuff = true;
            EnableSplitContainerAutolity(true);
            // Event logging is always turned back on here, even if the replace dialog threw.
            FADEventLog.EventLoggingFlag = true;
            m_replaced = false;
        }
        /// <summary>
        /// Takes ownership of the loaded path for an account chosen in TakeOwnDialog, then reloads
        /// the grid.
        /// </summary>
        protected void buttonTakeOwner_Click_Sub(object sender, System.EventArgs e)
        {
            // 拡張長パス接頭辞を除いたパス
            string strFullPathFolderAuthority = TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(m_textBoxAutholityFolderPath.Text);
            try
            {
                // An empty path box means nothing is loaded, which gives message 373.
                if (m_textBoxAutholityFolderPath.Text != "")
                {
                    this.Cursor = Cursors.WaitCursor;
                    // Domain controllers are looked up once per process, keyed by the uppercase
                    // short host name. If a key appears twice, Add throws; the catch logs it and
                    // keeps the entries added so far.
                    if (dcList.Count == 0 && TorvoLio_API_NetApi32.IsJoinDomain_ThisPC_Machine)
                    {
                        try
                        {
                            Domain myDomain = Domain.GetComputerDomain();
                            foreach (DomainController dc in myDomain.DomainControllers)
                            {
                                //取れないIPはnullになる
                                dcList.Add(dc.Name.Split(new char[] { '.' })[0].ToUpper(), dc.IPAddress);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("buttonTakeOwner_Click_Sub", ex);
                        }
                    }

                    // The server part of the loaded path, upper-cased; an IP address is turned
                    // into a host name below.
                    string nameBuff = TorvoLio_API_NetApi32.GetServerNameFromFullPah(
                    m_textBoxAutholityFolderPath.Text).value.ToUpper();
                    string hostName = nameBuff;
                    // An IP address is resolved to a short host name through a static cache. If
                    // resolution fails, the address itself is used as the host name.
                    if (IsIPAddr(nameBuff))
                    {
                        if (ipList.ContainsKey(nameBuff))
                        {
                            hostName = ipList[nameBuff];
                        }
                        else
                        {
                            try
                            {
                                string resolved = Dns.GetHostEntry(nameBuff).HostName.Split(new char[] { '.' })[0];
                                ipList.Add(nameBuff, resolved);
                                hostName = resolved;
                            }
                            catch { }
                        }
                    }
                    TakeOwnDialog dlg = new TakeOwnDialog();
                    // The dialog gets the server name as found, the domain controller list and the
                    // resolved host name, and returns the chosen domain and account.
                    dlg.mName = nameBuff;
                    dlg.dcLists = dcList;
                    dlg.hostName = hostName;

                    DialogResult resultb = dlg.ShowDialog(this);
                    string retDom = dlg.retDom;
                    string retAcc = dlg.retAcc;
                    dlg.Dispose();
                    this.Cursor = Cursors.Default;
                    if (resultb == DialogResult.OK)
                    {
                        // A second warning confirms before ownership is taken.
                        if (DialogResult.Yes == TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(370) + System.Environment.NewLine + TorvoLio_MessageManager.Message(371) + System.Environment.NewLine + TorvoLio_MessageManager.Message(372) + strFullPathFolderAuthority, TorvoLio_MessageManager.Message(369), MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                        {
                            string strbuff2 = TorvoLio_MessageManager.Message(1201) + strFullPathFolderAuthority + "\r\n" + TorvoLio_MessageManager.Message(1202) + retDom + "\\" + retAcc;
                            // The outcome is logged as 140 for success and 141 for failure. The
                            // grid is reloaded in both cases to show the current owner.
                            if (TakeOwnerObject.TakeOwnerFiles(strFullPathFolderAuthority, retDom, retAcc, true))
                            {
                                FADEventLog.WriteEventLog(140, strbuff2, strFullPathFolderAuthority);
                            }
                            else
                            {
                                FADEventLog.WriteEventLog(141, strbuff2, strFullPathFolderAuthority);
                            }
                            m_buttonAutholityAddBuff = false;
                            EnableSplitContainerAutolity(false);
                            try
                            {
                                dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                            }
                            catch (System.Exception ex)
                            {
                                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            m_buttonAutholityAddBuff = true;
                            EnableSplitContainerAutolity(true);
                        }
                    }
                }
                else
                {
                    TorvoLio_Message.Show(this, 
                        TorvoLio_MessageManager.Message(373),
                        TorvoLio_MessageManager.Message(369),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
            catch (System.Exception ex)
            {
                this.Cursor = Cursors.Default;
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                
                // A failure anywhere is logged as event 141 naming the current user instead of a
                // chosen account.
                string strbuff2 = TorvoLio_MessageManager.Message(1201) + strFullPathFolderAuthority;
                strbuff2 = strbuff2 + "\r\n" + TorvoLio_MessageManager.Message(1202) + System.Environment.UserDomainName + "/" + System.Environment.UserName;
                FADEventLog.WriteEventLog(141, strbuff2, strFullPathFolderAuthority);
            }
        }

        private bool IsIPAddr(string ip)
        {
            if (ip.Length < 7 || ip.Length > 15) { return false; }
            // x.x.x.x 形式で、各値が0～255に収まるか判定
            Match mc = Regex.Match(ip, @"^(\d+)\.(\d+)\.(\d+)\.(\d+)$");
            if (mc.Success)
            {
                for (int i = 1; i < 5; i++)
                {
                    if (!IsInByteRange(mc.Groups[i].Value))
                    {
                        return false;
                    }
                }
            }
            return mc.Success;
        }
        //IP文字型をバイト型に収まるか判定
        private static bool IsInByteRange(string oct)
        {
            // byte.TryParse fails above 255, which is the octet limit. Leading zeros such as "010"
            // are still accepted.
            byte num;
            return byte.TryParse(oct, out num);
        }
        #endregion

        #region DGVACLの追加処理
        /// <summary>
        /// Dispatches a selected tree node by its icon: My Computer, My Network, a server, or any
        /// folder.
        /// </summary>
        private void ExecutetvFolders(TreeNode treeNodeCurrent)
        {
            try
            {
                // Set while lvFiles_Enter_Sub selects a node itself, so no listing starts.
                if (m_Skip_ExecutetvFolders)
                {
                    return;
                }
                this.Cursor = Cursors.WaitCursor;

                // Checked before the icon switch, because the domain-servers root uses the
                // MYNETWORK icon and would otherwise go to ListTreeTop_MyNetwork.
                if (IsDomainServersNode(treeNodeCurrent))
                {
                    ListTreeTop_DomainServers();
                    return;
                }

                switch (treeNodeCurrent.SelectedImageIndex)
                {
                    case (int)ImagePropertyTV.MYCOMPUTER:
                        // 1
                        ListTreeTop_MyComputer();
                        break;
                    case (int)ImagePropertyTV.MYNETWORK:
                        // 2
                        ListTreeTop_MyNetwork();
                        break;
                    case (int)ImagePropertyTV.FILESERVER:
                    // An unreachable server keeps CLOSEREACHABLE, which
                    // ThreadListTreeTop_MyNetworkComputer reports to the user.
                    case (int)ImagePropertyTV.CLOSEREACHABLE:
                        // 3 ネットワーク上のサーバー
                        ThreadListTreeTop_MyNetworkComputer(treeNodeCurrent);
                        break;
                    // Every other icon, drive or folder, is listed as a folder.
                    default:
                        // フォルダ
                        ListTree(treeNodeCurrent);
                        break;
                }
                return;
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                throw ex;
            }
            finally
            {
                // The cursor is restored even when the error is rethrown.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Turns inheritance on or off after the user confirms in a dialog; in batch mode the
        /// change goes into m_editing, otherwise to disk on the worker.
        /// </summary>
        protected void checkAreAccessRulesProtected_CheckedChanged_Sub(object sender, EventArgs e)
        {
            // Changes made while the grid loads come from code, not from the user.
            if (IsDoingList)
            {
                return;
            }
            // Setting Checked below raises this handler again. The flag stops that second call
            // from opening another dialog.
            if (IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub)
            {
                return;
            }


            // The screen is locked before the dialog; in batch mode this handler unlocks it,
            // otherwise CallBackSetAccessRuleProtected does.
            ScreenEanbled(false);
            IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub = true;
            try
            {
                PropertySetAccessRuleProtected propertySetAccessRuleProtected = new PropertySetAccessRuleProtected();
                CheckBox checkBoxb = (CheckBox)sender;
                // The new checked state is the requested one: unchecked asks to stop inheriting,
                // checked asks to inherit again.
                propertySetAccessRuleProtected.IsChecked = checkBoxb.Checked;

                // Both results start as Cancel, and only the dialog for the requested state
                // overwrites one of them.
                propertySetAccessRuleProtected.AreAccessRulesProtected_NotCheckedEXEC_TYPE = AreAccessRulesProtected_NotChecked.EXEC_TYPE.Cancel;
                propertySetAccessRuleProtected.AreAccessRulesProtected_CheckedEXEC_TYPE = AreAccessRulesProtected_Checked.EXEC_TYPE.Cancel;

                if (false == propertySetAccessRuleProtected.IsChecked)
                {
                    //処理
                    AreAccessRulesProtected_NotChecked dlg = new AreAccessRulesProtected_NotChecked();
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    dlg.ShowDialog(this);
                    propertySetAccessRuleProtected.AreAccessRulesProtected_NotCheckedEXEC_TYPE = dlg.m_EXEC_TYPE;
                    dlg.Dispose();
                }
                else
                {
                    //処理
                    AreAccessRulesProtected_Checked dlg = new AreAccessRulesProtected_Checked();
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    dlg.ShowDialog(this);
                    propertySetAccessRuleProtected.AreAccessRulesProtected_CheckedEXEC_TYPE = dlg.m_EXEC_TYPE;
                    dlg.Dispose();
                }
                if (m_batchMode)
                {
                    if (propertySetAccessRuleProtected.IsChecked)
                    {
                        if (propertySetAccessRuleProtected.AreAccessRulesProtected_CheckedEXEC_TYPE == AreAccessRulesProtected_Checked.EXEC_TYPE.Cancel)
                        {
                            // A cancelled dialog puts the box back. The reentrancy flag stops this
                            // from starting another change.
                            m_checkAreAccessRulesProtected.Checked = false;
                        }
                        else
                        {
                            // Inheritance is turned back on in the pending edits, and the grid is
                            // reloaded to show them.
                            m_editing.SetInheritance(m_textBoxAutholityFolderPath.Text);
                            Reload();
                        }
                    }
                    else
                    {
                        RemoveInheritanceOption? roption = null;
                        switch (propertySetAccessRuleProtected.AreAccessRulesProtected_NotCheckedEXEC_TYPE)
                        {
                            case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Copy:
                                roption = RemoveInheritanceOption.Copy;
                                break;
                            case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Delete:
                                roption = RemoveInheritanceOption.Remove;
                                break;
                            case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Cancel:
                                break;
                            default:
                                break;
                        }
                        // Cancel gives no option, so the box is put back to checked.
                        if (!roption.HasValue)
                        {
                            m_checkAreAccessRulesProtected.Checked = true;
                        }
                        else
                        {
                            m_editing.RemoveInheritance(m_textBoxAutholityFolderPath.Text, roption.Value);
                            Reload();
                        }
                    }
                    ScreenEanbled(true);
                    IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub = false;
                }
                else
                {
                    // Outside batch mode the change runs on the worker while the busy bar runs.
                    ThreadProgressBarStart();

                    ThreadSetAccessRuleProtected(propertySetAccessRuleProtected);
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On failure the box is put back to the state it had before the click.
                m_checkAreAccessRulesProtected.Checked = !m_checkAreAccessRulesProtected.Checked;
                IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub = false;
                ScreenEanbled(true);
            }
        }

        /// <summary>
        /// 処理権の保護ポリシ
        /// </summary>
        private class PropertySetAccessRuleProtected
        {
            /// <summary>
            /// Carries the requested checkbox state and the two dialog results to the worker; only
            /// the result that matches IsChecked is used.
            /// </summary>
            public bool IsChecked;
            public AreAccessRulesProtected_NotChecked.EXEC_TYPE AreAccessRulesProtected_NotCheckedEXEC_TYPE;
            public AreAccessRulesProtected_Checked.EXEC_TYPE AreAccessRulesProtected_CheckedEXEC_TYPE;
        }

        private void ThreadSetAccessRuleProtected(PropertySetAccessRuleProtected propertySetAccessRuleProtected)
        {
            try
            {
                // The same pool-or-inline choice as the other workers.
                if (TORVOLIO_DEFINE_SYNCHRO.asynchronous == TORVOLIO_Define.TORVOLIO_DEFINE_SYNCHRO_FOR_DEBUG)
                {
                    if (m_waitCallbackThreadSetAccessRuleProtected == null)
                    {
                        m_waitCallbackThreadSetAccessRuleProtected = new WaitCallback(ThreadPoolSetAccessRuleProtected);
                    }
                    ThreadPool.QueueUserWorkItem(m_waitCallbackThreadSetAccessRuleProtected, propertySetAccessRuleProtected);
                }
                else
                {
                    ThreadPoolSetAccessRuleProtected(propertySetAccessRuleProtected);
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void ThreadPoolSetAccessRuleProtected(object state)
        {
            PropertySetAccessRuleProtected propertySetAccessRuleProtected = null;
            // ログ用コピー
            AccessRule BeforeAccessRule = null;
            try
            {
                propertySetAccessRuleProtected = (PropertySetAccessRuleProtected)state;
                // A fresh read of the ACL before the change, kept to build the event log text.
                BeforeAccessRule = new AccessRule(m_accessRule.GetFullPath(), m_accessRule.IsDirectory);
                BeforeAccessRule.ForceLoad_AccessControl();
                SetAccessRuleProtected(propertySetAccessRuleProtected);
                return;
            }
            catch (System.Exception ex)
            {
                TorvoLio_Dispatcher.Invoke(this, () =>
                {
                    CallBackError(ex);
                });
            }
            finally
            {
                TorvoLio_Dispatcher.Invoke(this, () =>
                {
                    CallBackSetAccessRuleProtected(propertySetAccessRuleProtected, BeforeAccessRule);
                });
            }
        }

        private void SetAccessRuleProtected(PropertySetAccessRuleProtected propertySetAccessRuleProtected)
        {
            try
            {
                if (false == propertySetAccessRuleProtected.IsChecked)
                {
                    // The dialog results map here to disk calls in the same way they map to
                    // RemoveInheritanceOption values in the batch path; Cancel changes nothing.
                    switch (propertySetAccessRuleProtected.AreAccessRulesProtected_NotCheckedEXEC_TYPE)
                    {
                        case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Copy:
                            m_accessRule.SetAccessRuleProtectionCopy();
                            break;
                        case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Delete:
                            m_accessRule.SetAccessRuleProtectionDelete();
                            break;
                        case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Cancel:
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    switch (propertySetAccessRuleProtected.AreAccessRulesProtected_CheckedEXEC_TYPE)
                    {
                        case AreAccessRulesProtected_Checked.EXEC_TYPE.OK:
                            m_accessRule.SetAccessRuleProtectionNotProtect();
                            break;
                        case AreAccessRulesProtected_Checked.EXEC_TYPE.Cancel:
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_Dispatcher.Invoke(this, () =>
                {
                    CallBackError(ex);
                });
            }
        }
        private void CallBackSetAccessRuleProtected(PropertySetAccessRuleProtected propertySetAccessRuleProtected, AccessRule BeforeAccessRule)
        {
            try
            {
                bool IsSetting = false;
                // The log names the path and the requested action, then adds the before-and-after
                // rule difference.
                string strLog = TorvoLio_MessageManager.Message(1203) + BeforeAccessRule.GetFullPath();
                strLog = strLog + "\r\n\r\nAction(Checked)=" + propertySetAccessRuleProtected.IsChecked.ToString() + ";SubAction=";
                if (false == propertySetAccessRuleProtected.IsChecked)
                {
                    strLog = strLog + propertySetAccessRuleProtected.AreAccessRulesProtected_NotCheckedEXEC_TYPE.ToString();
                    switch (propertySetAccessRuleProtected.AreAccessRulesProtected_NotCheckedEXEC_TYPE)
                    {
                        // Applied actions reload the grid, so m_accessRule holds the new state
                        // before the log compares it with the earlier read.
                        case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Copy:
                            dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                            IsSetting = true;
                            break;
                        case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Delete:
                            dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                            IsSetting = true;
                            break;
                        case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Cancel:
                            // Cancel puts the box back; the re-entrancy flag is still set, so no
                            // new change starts.
                            m_checkAreAccessRulesProtected.Checked = true;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    strLog = strLog + propertySetAccessRuleProtected.AreAccessRulesProtected_CheckedEXEC_TYPE.ToString();
                    switch (propertySetAccessRuleProtected.AreAccessRulesProtected_CheckedEXEC_TYPE)
                    {
                        case AreAccessRulesProtected_Checked.EXEC_TYPE.OK:
                            dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                            IsSetting = true;
                            break;
                        case AreAccessRulesProtected_Checked.EXEC_TYPE.Cancel:
                            m_checkAreAccessRulesProtected.Checked = false;
                            break;
                        default:
                            break;
                    }
                }

                string strLog2 = AccessRule.BuiltEventLogString(BeforeAccessRule, m_accessRule);
                // The change in protection state is put before the rule differences in the log
                // text. A log entry is written only when an action actually ran.
                if (BeforeAccessRule.AreAccessRulesNotProtected != m_accessRule.AreAccessRulesNotProtected)
                {
                    strLog2 = "\r\n" + TorvoLio_MessageManager.Message(1206) + BeforeAccessRule.AreAccessRulesNotProtected.ToString() + " -> " + m_accessRule.AreAccessRulesNotProtected.ToString() + "\r\n" + strLog2;
                }
                else
                {
                    strLog2 = strLog2 + "\r\n";
                }
                strLog2 = strLog + strLog2;
                if (IsSetting)
                {
                    // Event 120 is written only for applied actions.
                    FADEventLog.WriteEventLog(120, strLog2, m_textBoxAutholityFolderPath.Text);
                }

                return;
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                m_checkAreAccessRulesProtected.Checked = !m_checkAreAccessRulesProtected.Checked;
            }
            finally
            {
                // The flag and the lock are cleared and the bar stopped whether the change
                // succeeded, was cancelled or failed.
                IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub = false;
                ScreenEanbled(true);
                ThreadProgressBarStop();
            }
        }
        #endregion

        /// <summary>
        /// 権限認証タブ関連の有効・無効切り替え
        /// </summary>
        /// <param name="panelflag">true:有効;false:無効</param>
        private void EnableSplitContainerAutolity(bool panelflag)
        {
            // Disabling turns each control off without touching the buff fields.
            if (!panelflag)
            {
                m_buttonAutholityCommit.Enabled = panelflag;
                m_progressBarAutholity.Enabled = panelflag;
                m_buttonAutholityReload.Enabled = panelflag;
                m_buttonAutholityReplaceChild.Enabled = panelflag;
                m_checkAreAccessRulesProtected.Enabled = panelflag;
                m_buttonAutholityAdd.Enabled = panelflag;
                m_buttonAutholityDelete.Enabled = panelflag;
                m_checkBoxbuttonAutholityDetail.Enabled = panelflag;
            }
            else
            {
                // Restoring uses the remembered states instead of true, so a temporary disable
                // does not turn on buttons that were off.
                m_buttonAutholityCommit.Enabled = m_buttonAutholityCommitBuff;
                m_progressBarAutholity.Enabled = m_progressBarAutholityBuff;
                m_buttonAutholityReload.Enabled = m_buttonAutholityReloadBuff;
                m_buttonAutholityReplaceChild.Enabled = m_buttonAutholityReplaceChildBuff;
                // The inheritance and detail checkboxes come back on without a buff.
                m_checkAreAccessRulesProtected.Enabled = true;
                m_buttonAutholityAdd.Enabled = m_buttonAutholityAddBuff;
                m_buttonAutholityDelete.Enabled = m_buttonAutholityDeleteBuff;
                m_checkBoxbuttonAutholityDetail.Enabled = true;
            }
        }

        protected override object ThreadDisplayGroupOrUser_Sub()
        {
            // The fixed account names of the loaded rules, handed to the pool step below.
            return m_accessRule.GetArraystrNTAccount_LongNames_Fixed();
        }
        protected override void ThreadPoolDisplayGroupOrUser_Sub(object state)
        {
            if (state != null)
            {
                ArrayList arrayListb = (ArrayList)state;
                foreach (STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed in arrayListb)
                {
                    // Each name is looked up once to fill the account cache; a miss is only
                    // logged.
                    if (TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByNTAccount_Cache(strNTAccount_LongName_Fixed, m_accessRule.GetServerName_FIleRoot()) == null)
                    {
                        string mes = "Error; ThreadPoolDisplayGroupOrUser; TorvoLio_DirectoryFindOneEx.GetNTAccountProperty_Cache" + TorvoLio_MessageManager.Message(365) + ";strNTAccount_LongName_Fixed=" + strNTAccount_LongName_Fixed.value;
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", new Exception(mes));
                    }
                }
                // The list is emptied after use.
                arrayListb.Clear();
            }
        }
        protected override void CallBackDisplayGroupOrUser_Sub(Exception param_ex)
        {
            try
            {
                // The flag is set so that cell value changes made while showing group names are
                // not taken as edits.
                m_bDoing_ListDGVAuthority = true;
                if (m_accessRule != null)
                {
                    m_accessRule.DispalyGroupName(param_ex);
                }
            }
            finally
            {
                m_bDoing_ListDGVAuthority = false;
            }
        }

        protected void Reload()
        {
            // Nothing is reloaded when no path is loaded.
            if (string.IsNullOrEmpty(m_textBoxAutholityFolderPath.Text))
            {
                return;
            }
            try
            {
                dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormMain300
            // 
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Name = "FormMain300";
            this.ResumeLayout(false);

        }

        protected void refreshTree()
        {
            try
            {
                // Clearing the children and running ExecutetvFolders again forces a full reload.
                // The share list is fetched first so share icons are current.
                if ((m_tvFolders.SelectedNode != null) && (m_tvFolders.SelectedNode.Text != MYNETWORK))
                {
                    ShareFolder.GetThisPC_Shares();
                    m_tvFolders.SelectedNode.Nodes.Clear();
                    ExecutetvFolders(m_tvFolders.SelectedNode);
                    // The grid is reloaded here because CallBackListTree leaves it as it is when
                    // the same folder is listed again.
                    dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                }
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void tvFolders_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Right-click selects the node, so its context menu acts on it.
                m_tvFolders.SelectedNode = e.Node;
            }
        }

        private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

            if (e.ClickedItem.Name == "refresh")
            {
                refreshTree();
            }
            else if (e.ClickedItem.Name == "explorer" || e.ClickedItem.Name == "properties")
            {
                ShellActionForTree(e.ClickedItem.Name);
            }
            else if (e.ClickedItem.Name == "connect")
            {
                ListTreeTop_NetworkConnect();
            }
            else
            {
                // Every other item name, disconnect included, removes the selected entry.
                ListTreeTop_NetworkDisconnect();
            }

        }
        /// <summary>
        /// Walks the whole subtree under rootNode and marks every node whose lowercased FullPath
        /// ends with path. The caller must pass path already lowercased. Nothing is returned: the
        /// result is always null.
        /// </summary>
        private TreeNode setNodeColor(string path, TreeNode rootNode)
        {
            foreach (TreeNode node in rootNode.Nodes)
            {
                // FullPath begins with the tree's root labels, so matching by suffix lets a plain
                // disk path find its node.
                if (node.FullPath.ToLower().EndsWith(path))
                {
                    node.ForeColor = Color.Crimson;
                    if (m_replaced)
                    {
                        setRecursive(node);
                    }
                }
                setNodeColor(path, node);
            }
            return null;
        }
        private void setNodeColor(string path)
        {
            // Drops one trailing backslash and lowercases, so the EndsWith test in the recursive
            // overload matches FullPath without regard to case.
            path = path.EndsWith("\\") ? path.Substring(0, path.Length - 1) : path;
            path = path.ToLower();
            foreach (TreeNode node in m_tvFolders.Nodes)
            {
                if (node.FullPath.ToLower().EndsWith(path))
                {
                    node.ForeColor = Color.Crimson;
                    if (m_replaced)
                    {
                        setRecursive(node);
                    }
                }
                setNodeColor(path, node);
            }
        }
        private void setSelectedNodeColor(TreeNode node)
        {
            // Marks the node Crimson, and with m_replaced set its loaded subtree too.
            node.ForeColor = Color.Crimson;
            if (m_replaced)
            {
                setRecursive(node);
            }
        }
        private void setRecursive(TreeNode treeNode)
        {
            // Only nodes already in the tree are coloured; children loaded later get their colour
            // from setCurrentNodeChildColor.
            foreach (TreeNode node in treeNode.Nodes)
            {
                node.ForeColor = Color.Crimson;
                if (node.Nodes.Count > 0)
                {
                    setRecursive(node);
                }
            }
        }
        private void resetRecursive(TreeNode treeNode)
        {
            // ControlText is the default node colour.
            treeNode.ForeColor = SystemColors.ControlText;
            foreach (TreeNode node in treeNode.Nodes)
            {
                resetRecursive(node);
            }
        }
        protected void resetNodeColor()
        {
            foreach (TreeNode node in m_tvFolders.Nodes)
            {
                resetRecursive(node);
            }
        }
        private void resetTargetNodeColor(TreeNode treeNode)
        {
            treeNode.ForeColor = SystemColors.ControlText;
        }
        private void setAllNodeColor(EditingDirectoryInfo dir)
        {
            // A replaced folder colours its subtree; a folder with its own rules or edited files
            // colours only itself. Subfolders are visited in every case.
            if (dir != null)
            {
                // For a replaced folder the whole subtree is coloured, so m_replaced is set only
                // for this call.
                if (dir.IsExecuteReplace)
                {
                    m_replaced = true;
                    setNodeColor(dir.GetFullPath());
                    m_replaced = false;
                }
                else if (dir.AccessRules != null && dir.AccessRules.Count > 0)
                {
                    setNodeColor(dir.GetFullPath());
                }
                else if (hasEditingFiles(dir))
                {
                    setNodeColor(dir.GetFullPath());
                }
                foreach (EditingFileInfo child in dir.Children)
                {
                    EditingDirectoryInfo childDir = child as EditingDirectoryInfo;
                    if (childDir != null)
                    {
                        setAllNodeColor(childDir);
                    }
                }

            }
        }

        protected void setAllNodeColor()
        {
            // Starts at the editing root; nothing happens when it is null.
            setAllNodeColor(m_editing.Root);
        }
        /// <summary>
        /// True only when a directory has a direct child that is a file entry. Subdirectories are
        /// handled by recursion.
        /// </summary>
        private bool hasEditingFiles(EditingFileInfo file)
        {
            EditingDirectoryInfo dir = file as EditingDirectoryInfo;
            if (dir != null)
            {
                foreach (EditingFileInfo child in dir.Children)
                {
                    if (!(child is EditingDirectoryInfo))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        private void setCurrentNodeChildColor(TreeNode node)
        {
            EditingDirectoryInfo dir = m_editing.Root;
            if (dir != null)
            {
                // Edited entries are looked up by lowercased tree path, so the tree text must
                // match the paths stored in the editing data.
                EditingDirectoryInfo target = dir.Find(node.FullPath.ToLower());
                if (target == null)
                {
                    return;
                }
                // Only children with rules or edited files are coloured, matched by path within
                // this node's subtree.
                foreach (EditingFileInfo child in target.Children)
                {
                    if (child.AccessRules != null && child.AccessRules.Count > 0)
                    {
                        setNodeColor(child.GetFullPath(), node);
                    }
                    else if (hasEditingFiles(child))
                    {
                        setNodeColor(child.GetFullPath(), node);
                    }
                }
            }
        }
        private void setCurrentNodeChildColor(TreeNodeCollection tnc)
        {
            EditingDirectoryInfo dir = m_editing.Root;
            if (dir != null)
            {
                for (int i = 0; i < tnc.Count; i++)
                {
                    TreeNode node = tnc[i];
                    // Each node in the collection is looked up by its lower-cased FullPath; those
                    // with pending rules or edited files turn Crimson.
                    EditingDirectoryInfo target = dir.Find(node.FullPath.ToLower());
                    if (target != null)
                    {
                        if (target.AccessRules != null && target.AccessRules.Count > 0)
                        {
                            node.ForeColor = Color.Crimson;
                        }
                        else if (hasEditingFiles(target))
                        {
                            node.ForeColor = Color.Crimson;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 実パスを保持しつつ、テキストボックスには表示用のパスを出す
        /// </summary>
        protected class TextBoxEx
        {
            /// <summary>
            /// The wrapped box and the real path shown in it.
            /// </summary>
            private TextBox _TextBox;
            private string _Text = "";

            public TextBox TextBoxObject
            {
                get
                {
                    return _TextBox;
                }
                set
                {
                    _TextBox = value;
                }
            }

            public string Text
            {
                get
                {
                    return _Text;
                }
                set
                {
                    // The box shows the display form, while Text keeps the real path including any
                    // extended-length prefix. Code must read Text, not the box.
                    _TextBox.Text = DisplayText(value);
                    _Text = value;
                }
            }

            /// <summary>
            /// 拡張長パス接頭辞と末尾の\を除いた表示用パス（ドライブ直下は除かない）
            /// </summary>
            public static string DisplayText(string value)
            {
                // A trailing backslash is removed only when the path is longer than 3 characters,
                // so a drive root keeps its form, e.g. "C:\".
                string strDisplay = TorvoLio_File.RemoveEXTENDED_LENGTH_PATH_PREFIX(value ?? "");
                if (strDisplay.Length > 3 && strDisplay.EndsWith("\\"))
                {
                    // Example: "C:\Data\" becomes "C:\Data"; TrimEnd removes every trailing
                    // backslash, not only one.
                    strDisplay = strDisplay.TrimEnd('\\');
                }
                return strDisplay;
            }
        }

        /// <summary>
        /// The two toggle kinds ControlCellSub handles.
        /// </summary>
        private enum TypeControlCellSub
        {
            Rights = 0,
            ApplythesePermissionsToObjects = 1,
        }
    }
}
