/*
 * Runs the permissions tab. A folder tree of drives, network places and domain servers feeds a
 * virtual file list and an access-control grid. Selecting a node goes through ExecutetvFolders;
 * folders are read on a pool thread and applied on the UI thread, where a generation counter drops
 * loads that a newer selection has replaced. dgv_ListDGVAuthority wraps m_dgvACL in an
 * AccessRuleDGV, and every edit, commit and inheritance change works through it, while IsDoingList
 * mutes the grid handlers during a fill. In batch mode edits go to m_editing and edited paths turn
 * crimson. The address bar walks the tree level by level, waiting for each load.
 */
using FileAuthorityDesigner.EditingInfo;
using FileAuthorityDesigner.EditingInfo.Adaptor;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
    public class FormMain200_AuthorityTab : FormMain100_CoomonFunc
    {

        /// <summary>
        /// Pairs a TextBox with the full path it stands for. Text keeps the value exactly as given,
        /// possibly with the long-path prefix and a trailing backslash, while the control shows the
        /// shortened DisplayText form. Code that needs the real path reads Text; the address bar
        /// reads the control's own text only as user input.
        /// </summary>
        protected class TextBoxEx
        {
            TextBox _TextBox;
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

            string _Text = "";
            public string Text
            {
                get
                {
                    return _Text;
                }
                set
                {
                    // TextBoxObject must be assigned before Text is set. The control receives the
                    // display form, and _Text keeps the raw value so a later read returns it
                    // unchanged.
                    _TextBox.Text = DisplayText(value);
                    _Text = value;
                }
            }
            /// <summary>
            /// The long-path prefix is removed, then one run of trailing backslashes is trimmed,
            /// except for a three-character root. For example, "C:\Data\" becomes "C:\Data", while
            /// "C:\" keeps its backslash so a drive root still reads as a root. A null value is
            /// treated as an empty string.
            /// </summary>
            public static string DisplayText(string value)
            {
                string text = LongPath.RemovePrefix(value ?? "");
                if (text.Length > 3 && text.EndsWith("\\"))
                {
                    text = text.TrimEnd('\\');
                }
                return text;
            }
        }

        /// <summary>
        /// Carries the new checkbox state and the choice made in whichever confirmation dialog was
        /// shown from the UI thread to ThreadPoolSetAccessRuleProtected, and from there to
        /// CallBackSetAccessRuleProtected. Both choices start as Cancel, so the dialog that was not
        /// shown leaves its field at Cancel.
        /// </summary>
        private class PropertySetAccessRuleProtected
        {
            public bool IsChecked;
            public AreAccessRulesProtected_NotChecked.EXEC_TYPE AreAccessRulesProtected_NotCheckedEXEC_TYPE;
            public AreAccessRulesProtected_Checked.EXEC_TYPE AreAccessRulesProtected_CheckedEXEC_TYPE;
        }

        /// <summary>
        /// Path of the item whose access control the grid shows; it may name a file as well as a
        /// folder.
        /// </summary>
        protected TextBoxEx m_textBoxAutholityFolderPath = new TextBoxEx();

        /// <summary>
        /// Folder that holds the shown item; its TextBox also serves as the editable address bar.
        /// </summary>
        protected TextBoxEx m_textBoxOutputFolderPath = new TextBoxEx();

        /// <summary>
        /// Pending batch edits by path. The icon code and the grid consult them, and the grid is
        /// built over them when m_batchMode is on.
        /// </summary>
        protected EditingRoot m_editing = new EditingRoot();

        // Rows of the virtual file list (the ListView itself holds no items).
        private List<ListViewItem> m_fileListItems = new List<ListViewItem>();
        /// <summary>
        /// Holds the current sort column and direction; header clicks toggle it and
        /// ApplyFileListSort applies it to m_fileListItems.
        /// </summary>
        private readonly FileListSorter m_fileListSorter = new FileListSorter();

        protected System.Windows.Forms.SplitContainer m_splitContainerAutolity;
        protected ImageList m_imageListListView;
        /// <summary>
        /// Column indices of m_dgvACL. Init_Autholity looks them up by column name, so the rest of
        /// the code can address cells by number.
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
        /// <summary>
        /// Sends edits to m_editing instead of the disk, hides the file operations of the list menu
        /// and turns on the crimson marking of edited tree nodes.
        /// </summary>
        protected bool m_batchMode;
        private ToolTip m_toolTipReplaceChild;

        /// <summary>Fit a button's width to its text while keeping the other buttons of its
        /// row clear of it: the siblings that lie to its right are moved by the same amount
        /// as the button is widened. Applied after translation.</summary>
        private static void FitButtonWidth(Button button)
        {
            // The 8 pixels are padding beyond the preferred width. For example, a button 80 wide
            // whose text wants 90 becomes 98, so delta is 18 and each sibling to its right on the
            // same row moves 18 pixels. A button that is already wide enough, or one with no
            // parent, is left alone.
            int wanted = button.PreferredSize.Width + 8;
            int delta = wanted - button.Width;
            if (delta <= 0 || button.Parent == null)
            {
                return;
            }
            int oldRight = button.Right;
            foreach (Control sibling in button.Parent.Controls)
            {
                // A sibling counts as being to the right if its left edge is no more than 2 pixels
                // inside the old right edge. It counts as being in the row if its top is less than
                // one button height away. For example, a button at top 10 and height 23 accepts
                // sibling tops from -12 to 32.
                if (sibling != button && sibling.Left >= oldRight - 2
                    && Math.Abs(sibling.Top - button.Top) < button.Height)
                {
                    sibling.Left = sibling.Left + delta;
                }
            }
            // The width changes only after the loop, so the sibling test used the old right edge.
            button.Width = wanted;
        }

        /// <summary>
        /// Set while a replace-children edit is being marked. It makes the crimson marking cover
        /// the whole subtree of a matched node instead of the node alone.
        /// </summary>
        private bool m_replaced = false;
        protected System.ComponentModel.BackgroundWorker m_backgroundWorkerAutholity;
        protected System.Windows.Forms.DataGridView m_dgvACL;
        protected System.Windows.Forms.DataGridView m_dgvShare;
        protected System.Windows.Forms.ListView m_lvFiles;
        private AccessRuleDGV m_accessRule;

        /// <summary>
        /// Path and rule list captured at the end of the last successful grid load. In batch mode,
        /// dgv_ListDGVAuthority checks against it when the same item is shown again.
        /// </summary>
        private ShadowAccessRule m_prevAccessRule = null;

        // Dummy child that keeps the expand arrow of a not yet enumerated tree node.
        public const string DMY_DIR = " <wait> ";

        protected System.Windows.Forms.TreeView m_tvFolders;
        /// <summary>
        /// Static, so every instance of the form shares this node; ListTreeTop replaces it each
        /// time it builds the tree.
        /// </summary>
        public static System.Windows.Forms.TreeNode m_treeNodeMyNetwork = null;
        private System.Windows.Forms.TreeNode m_treeNodeMyComputer;
        private System.Windows.Forms.TreeNode m_treeNodeDomainServers;
        /// <summary>
        /// Stops a second domain server search from starting while one is running;
        /// CallBackListTreeTop_DomainServers clears it.
        /// </summary>
        private bool m_IsLoadingDomainServers;
        protected System.Windows.Forms.TabControl m_tabPermmit;
        protected System.Windows.Forms.CheckBox m_checkBoxbuttonAutholityDetail;
        protected System.Windows.Forms.CheckBox m_checkAreAccessRulesProtected;
        protected System.Windows.Forms.CheckBox m_checkAreAccessRulesCanonical;
        protected System.Windows.Forms.Button m_buttonAutholityCommit;
        protected System.Windows.Forms.Button m_buttonAutholityReload;
        protected System.Windows.Forms.Button m_buttonAutholityReplaceChild;
        protected System.Windows.Forms.Button m_buttonAutholityAdd;
        protected System.Windows.Forms.Button m_buttonAutholityDelete;
        protected System.Windows.Forms.Button m_buttonTakeOwner;
        protected System.Windows.Forms.Label m_labelBatchEditing;
        protected System.Windows.Forms.ProgressBar m_progressBarAutholity;
        protected System.Windows.Forms.Label m_labelOwnLabel;
        protected System.Windows.Forms.Label m_labelOwner;

        // Enabled state of the controls, restored by EnableSplitContainerAutolity(true).
        protected bool m_buttonAutholityCommitBuff;
        protected bool m_progressBarAutholityBuff;
        protected bool m_buttonAutholityReloadBuff;
        protected bool m_buttonAutholityReplaceChildBuff;
        protected bool m_checkAreAccessRulesProtectedBuff;
        protected bool m_buttonAutholityAddBuff;
        protected bool m_buttonAutholityDeleteBuff;
        protected bool m_checkBoxbuttonAutholityDetailBuff;

        /// <summary>
        /// Set on the first call of InitFileListVirtual, so the virtual list handlers are attached
        /// only once.
        /// </summary>
        private bool m_IsInitFileListVirtual;
        /// <summary>
        /// The first call of InitFileListActions wires everything; later calls only retranslate the
        /// menu and the cue banner.
        /// </summary>
        private bool m_IsInitFileListActions;

        // Pending address bar navigation.
        private Queue<string> m_navigateRest;
        /// <summary>
        /// Name of the file to select once its folder is listed, or null when the target is a
        /// folder.
        /// </summary>
        private string m_navigateFile;
        /// <summary>
        /// Normalized input text, kept for the not-found message shown by NavigateFailed.
        /// </summary>
        private string m_navigateInput;
        /// <summary>
        /// Node whose children are being loaded. The load callbacks resume navigation only when
        /// they finish for this node.
        /// </summary>
        private TreeNode m_navigateWaitNode;
        /// <summary>
        /// True once the wait node has been loaded for the current path part, so a second miss
        /// reports failure instead of loading again.
        /// </summary>
        private bool m_navigateLoaded;
        /// <summary>
        /// True while navigation itself changes the tree selection, so the BeforeSelect handler
        /// does not take it for a user selection and cancel.
        /// </summary>
        private bool m_navigateSelecting;

        /// <summary>
        /// Stands in for the extension of files that have none, in the icon cache key.
        /// </summary>
        private const string NO_EXTENTION = "#_no|ne^";
        private const int ICON_NORMAL = 1;
        private const int ICON_NORMAL_HIDDEN = 2;
        private const int ICON_PART = 3;
        private const int ICON_PART_HIDDEN = 4;
        private const int ICON_NOINH = 5;
        private const int ICON_NOINH_HIDDEN = 6;

        /// <summary>
        /// Raised for the whole of dgv_ListDGVAuthority. IsDoingList reads it so the grid handlers
        /// ignore the rows being written.
        /// </summary>
        private bool m_bDoing_ListDGVAuthority;
        /// <summary>
        /// Raised while CallBackDisplayGroupOrUser_Sub writes account names into the grid; volatile
        /// so every thread reads its latest value.
        /// </summary>
        private volatile bool m_bDoing_DisplayGroupName;
        /// <summary>
        /// Whether the grid shows a folder. It decides whether Replace child can be enabled at all.
        /// </summary>
        private bool m_IsDirectory;
        /// <summary>
        /// While true, ExecutetvFolders returns at once without loading anything.
        /// </summary>
        protected bool m_Skip_ExecutetvFolders;

        private WaitCallback m_waitCallbackThreadCommit;
        /// <summary>
        /// Progress window of the running commit. It is created hidden and shown by
        /// m_commitShowTimer only if the commit lasts over a second.
        /// </summary>
        private CommitProgressForm m_commitProgress;
        private System.Windows.Forms.Timer m_commitShowTimer;
        /// <summary>
        /// Times the commit; EndCommitProgress uses the time for the rate update and the log line.
        /// </summary>
        private Stopwatch m_commitStopwatch;
        /// <summary>
        /// Counter of the items below the committed folder; null for a file or in batch mode.
        /// </summary>
        private ItemCounter m_commitCounter;
        /// <summary>
        /// Items per second assumed before any commit has been measured.
        /// </summary>
        private const double COMMIT_RATE_DEFAULT = 300d;
        /// <summary>
        /// Estimated commit time, in seconds, from which the user is asked to confirm before
        /// writing.
        /// </summary>
        private const int COMMIT_CONFIRM_SECONDS = 60;

        private WaitCallback m_waitCallbackThreadProgressBarStart;
        /// <summary>
        /// Re-entry guard for the inheritance checkbox handler. It stays set from the click until
        /// the change is applied or cancelled, so code that puts Checked back does not start the
        /// handler again.
        /// </summary>
        private bool IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub;
        private WaitCallback m_waitCallbackThreadSetAccessRuleProtected;

        // Domain controllers (short name -> IP) and resolved IP -> host names.
        private static Dictionary<string, string> dcList = new Dictionary<string, string>();
        private static Dictionary<string, string> ipList = new Dictionary<string, string>();

        /// <summary>Shows the owner; the raw value is kept in Tag.</summary>
        private void SetOwnerLabel(string strOwner)
        {
            // The raw owner goes to Tag so OwnerLabelRaw can compare it while Text holds the
            // display form. The literal "Unknown" is shown as a localized message instead of being
            // formatted.
            m_labelOwner.Tag = strOwner;
            m_labelOwner.Text = strOwner == "Unknown" ? FileAuthorityDesigner.Lib.Messages.Message(10617)
                : OwnerText.ToWindowsStyle(strOwner);
        }

        private string OwnerLabelRaw
        {
            // An empty string stands in when nothing was stored, so callers can call string
            // methods on the result.
            get { return m_labelOwner.Tag as string ?? ""; }
        }

        /// <summary>Place the Owner row below the buttons and keep its label and value centered
        /// as a row. The address bar top is pushed down with the row, and the top pane is
        /// enlarged if needed so the address bar never clips the buttons.</summary>
        private void LayoutOwnerRow()
        {
            try
            {
                // Example: a commit button bottom of 60 and label heights of 15 and 19 give a row
                // top of 65 and rowH of 19. The shorter label goes to 67 and the taller to 65, the
                // address box to 89, and the splitter to at least 89 plus the box height plus 3.
                int top = m_buttonAutholityCommit.Bottom + 5;
                int rowH = Math.Max(m_labelOwnLabel.PreferredHeight, m_labelOwner.PreferredHeight);
                m_labelOwnLabel.Top = top + (rowH - m_labelOwnLabel.PreferredHeight) / 2;
                m_labelOwner.Top = top + (rowH - m_labelOwner.PreferredHeight) / 2;
                // The owner value starts 6 pixels after the caption's measured width, so a longer
                // translated caption pushes it to the right.
                m_labelOwner.Left = m_labelOwnLabel.Left + m_labelOwnLabel.PreferredWidth + 6;
                TextBox addressBox = m_textBoxAutholityFolderPath.TextBoxObject;
                if (addressBox == null)
                {
                    return;
                }
                int nTop = top + rowH + 5;
                addressBox.Top = nTop;
                // The address box sits in a panel of a SplitContainer, so its grandparent is that
                // container. Any other arrangement simply skips the splitter step.
                SplitContainer addressContainer = addressBox.Parent != null ? addressBox.Parent.Parent as SplitContainer : null;
                int nMinDistance = nTop + addressBox.Height + 3;
                // The splitter is only moved down here, never up, so a taller pane set elsewhere
                // stays.
                if (addressContainer != null && addressContainer.SplitterDistance < nMinDistance)
                {
                    addressContainer.SplitterDistance = nMinDistance;
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("LayoutOwnerRow", ex);
            }
        }

        #region "Init_Autholity"
        /// <summary>
        /// Translates and configures the tab after the designer controls exist: button captions and
        /// tooltip, grid column indices and headers, read-only state and colors of the rights
        /// columns, the share grid and the tab captions. It ends by applying the saved Detail
        /// setting and clearing the list and grid. The tooltip is created once and
        /// InitFileListActions only retranslates on a second call, so the method can run again
        /// after a language switch.
        /// </summary>
        protected void Init_Autholity()
        {
            m_buttonAutholityCommit.Text = FileAuthorityDesigner.Lib.Messages.Message(301);
            m_buttonAutholityReload.Text = FileAuthorityDesigner.Lib.Messages.Message(302);
            m_buttonAutholityReplaceChild.Text = FileAuthorityDesigner.Lib.Messages.Message(303);
            // Replace child rewrites every descendant; its tooltip spells out the scope.
            if (m_toolTipReplaceChild == null)
            {
                m_toolTipReplaceChild = new ToolTip();
                // The tooltip stays up for 15 seconds, long enough for the scope text to be read.
                m_toolTipReplaceChild.AutoPopDelay = 15000;
            }
            m_toolTipReplaceChild.SetToolTip(m_buttonAutholityReplaceChild, FileAuthorityDesigner.Lib.Messages.Message(10301));
            // Width fitting runs after the caption is set, because the translated text decides the
            // preferred width.
            FitButtonWidth(m_buttonAutholityReplaceChild);
            m_buttonAutholityAdd.Text = FileAuthorityDesigner.Lib.Messages.Message(304);
            m_buttonAutholityDelete.Text = FileAuthorityDesigner.Lib.Messages.Message(305);
            m_checkAreAccessRulesProtected.Text = FileAuthorityDesigner.Lib.Messages.Message(306);
            m_checkBoxbuttonAutholityDetail.Text = FileAuthorityDesigner.Lib.Messages.Message(307);
            // Owner row.
            m_buttonTakeOwner.Text = FileAuthorityDesigner.Lib.Messages.Message(368);
            FitButtonWidth(m_buttonTakeOwner);
            m_labelBatchEditing.Text = FileAuthorityDesigner.Lib.Messages.Message(374);
            // The batch marker sits 4 pixels right of the inheritance checkbox. It stays hidden
            // until a shown item has batch edits.
            m_labelBatchEditing.Left = m_checkAreAccessRulesProtected.Right + 4;
            m_labelBatchEditing.Visible = false;
            m_labelOwnLabel.Text = FileAuthorityDesigner.Lib.Messages.Message(10618);
            // The owner is cleared until a folder is read; LayoutOwnerRow then places the row from
            // the labels' current heights.
            SetOwnerLabel("");
            LayoutOwnerRow();
            UIStyle.StyleGrid(m_dgvACL);
            UIStyle.StyleGrid(m_dgvShare);
            m_dgvACL.AllowUserToAddRows = false;
            m_dgvACL.AllowUserToDeleteRows = false;
            // Indices are resolved by column name, so the designer's column order can change
            // without touching the code below.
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

            // Header colors of the rights columns; the generic and the special-rights summary columns are read-only.
            for (int nPtr = AccessRule.Mappings[1].nAutholityColumnIndex; nPtr <= AccessRule.Mappings[23].nAutholityColumnIndex; nPtr++)
            {
                if (nPtr <= AccessRule.Mappings[4].nAutholityColumnIndex)
                {
                    m_dgvACL.Columns[nPtr].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
                    m_dgvACL.Columns[nPtr].CellTemplate.Style.BackColor = UIStyle.GridReadOnlyBack;
                    m_dgvACL.Columns[nPtr].ReadOnly = true;
                }
                else if (nPtr <= AccessRule.Mappings[9].nAutholityColumnIndex)
                {
                    m_dgvACL.Columns[nPtr].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
                }
                else if (nPtr <= AccessRule.Mappings[10].nAutholityColumnIndex)
                {
                    m_dgvACL.Columns[nPtr].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
                    m_dgvACL.Columns[nPtr].CellTemplate.Style.BackColor = UIStyle.GridReadOnlyBack;
                    m_dgvACL.Columns[nPtr].ReadOnly = true;
                }
                else
                {
                    m_dgvACL.Columns[nPtr].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
                }
            }

            //DataGridView言語切替
            #region "DataGridView言語切替"

            m_dgvACL.Columns[m_COLUMN_AccessroleRow].HeaderText = "No";
            // The row number column is read-only and starts hidden; DisplayDetail shows it again
            // when Detail is on.
            m_dgvACL.Columns[m_COLUMN_AccessroleRow].CellTemplate.Style.BackColor = UIStyle.GridReadOnlyBack;
            m_dgvACL.Columns[m_COLUMN_AccessroleRow].ReadOnly = true;
            m_dgvACL.Columns[m_COLUMN_AccessroleRow].Visible = false;

            m_dgvACL.Columns[m_COLUMN_IsInherited].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(10261);
            m_dgvACL.Columns[m_COLUMN_IsInherited].CellTemplate.Style.BackColor = UIStyle.GridReadOnlyBack;
            m_dgvACL.Columns[m_COLUMN_IsInherited].ReadOnly = true;

            m_dgvACL.Columns[m_COLUMN_AccessControlType].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(10262);
            DataGridViewComboBoxColumn comboAccessControlType = (DataGridViewComboBoxColumn)m_dgvACL.Columns["AccessControlType"];
            comboAccessControlType.Items.Clear();
            comboAccessControlType.Items.Add(FileAuthorityDesigner.Lib.Messages.Message(311));
            comboAccessControlType.Items.Add(FileAuthorityDesigner.Lib.Messages.Message(312));
            comboAccessControlType.Items.Clear();
            // The combo items come from AccessRuleChoices.AccessControlTypeItems. Each cell value
            // must be one of these strings, or the grid cannot display it.
            for (int intCtrl = 0; intCtrl < AccessRuleChoices.AccessControlTypeItems.Length; intCtrl++)
            {
                comboAccessControlType.Items.Add(AccessRuleChoices.AccessControlTypeItems[intCtrl]);
            }

            m_dgvACL.Columns["GroupOrUser"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(10263);
            m_dgvACL.Columns["GroupOrUser"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns["GroupOrUser"].ReadOnly = true;

            m_dgvACL.Columns["AccountName"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(314);
            m_dgvACL.Columns["AccountName"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns["AccountName"].ReadOnly = true;

            m_dgvACL.Columns["AccountNameFixed"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(315);
            m_dgvACL.Columns["AccountNameFixed"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns["AccountNameFixed"].ReadOnly = true;

            m_dgvACL.Columns["AccountNameDisplay"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(316);
            m_dgvACL.Columns["AccountNameDisplay"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns["AccountNameDisplay"].ReadOnly = true;

            m_dgvACL.Columns[m_COLUMN_InheritanceFlags].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(317);
            m_dgvACL.Columns[m_COLUMN_InheritanceFlags].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns[m_COLUMN_InheritanceFlags].ReadOnly = true;

            m_dgvACL.Columns[m_COLUMN_PropagationFlags].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(318);
            m_dgvACL.Columns[m_COLUMN_PropagationFlags].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns[m_COLUMN_PropagationFlags].ReadOnly = true;

            m_dgvACL.Columns["DisplayName"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(367);
            m_dgvACL.Columns["DisplayName"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;

            m_dgvACL.Columns[m_COLUMN_ApplyOnto].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(319);
            m_dgvACL.Columns[m_COLUMN_ApplyOnto].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            // The combobox items are set per folder/file in AdjustComboboxclumnApplyOnto.
            DataGridViewComboBoxColumn cbxApplyOnto = (DataGridViewComboBoxColumn)m_dgvACL.Columns["ApplyOnto"];

            m_dgvACL.Columns[m_COLUMN_ApplythesePermissionsToObjects].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(320);

            m_dgvACL.Columns["FileSystemRight"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(11);
            m_dgvACL.Columns["FileSystemRight"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvACL.Columns["FileSystemRight"].ReadOnly = true;

            m_dgvACL.Columns["IsGenericAll"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(321);
            m_dgvACL.Columns["IsGenericExecute"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(322);
            m_dgvACL.Columns["IsGenericWrite"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(323);
            m_dgvACL.Columns["IsGenericRead"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(324);
            m_dgvACL.Columns["IsFullControl"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(10265);
            m_dgvACL.Columns["IsModify"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(326);
            m_dgvACL.Columns["IsReadAndExecute"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(10266);
            m_dgvACL.Columns["IsRead"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(328);
            m_dgvACL.Columns["IsWrite"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(329);
            m_dgvACL.Columns["IsSpecial"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(10264);
            m_dgvACL.Columns["Access"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(10251);
            m_dgvACL.Columns["Access"].ReadOnly = true;
            m_dgvACL.Columns["InheritedFrom"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(10250);
            m_dgvACL.Columns["InheritedFrom"].ReadOnly = true;

            // The combo cells show the flat look, and the drop-down button only on the current cell.
            foreach (string comboCol in new[] { "AccessControlType", "ApplyOnto" })
            {
                DataGridViewComboBoxColumn col = (DataGridViewComboBoxColumn)m_dgvACL.Columns[comboCol];
                col.FlatStyle = FlatStyle.Flat;
                col.DisplayStyleForCurrentCellOnly = true;
            }

            m_dgvACL.Columns["IsExecuteFile"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(331);
            m_dgvACL.Columns["IsReadData"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(332);
            m_dgvACL.Columns["IsReadAttributes"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(333);
            m_dgvACL.Columns["IsReadExtendedAttributes"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(334);
            m_dgvACL.Columns["IsCreateFiles"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(335);
            m_dgvACL.Columns["IsAppendData"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(336);
            m_dgvACL.Columns["IsWriteAttributes"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(337);
            m_dgvACL.Columns["IsWriteExtendedAttributes"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(338);
            m_dgvACL.Columns["IsDeleteSubdirectoriesAndFiles"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(339);
            m_dgvACL.Columns["IsDelete"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(340);
            m_dgvACL.Columns["IsReadPermissions"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(341);
            m_dgvACL.Columns["IsChangePermissions"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(342);
            m_dgvACL.Columns["IsTakeOwnership"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(343);
            #endregion

            #region "DataGridView(share) language switching"
            m_dgvShare.Columns["Account"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(316);
            m_dgvShare.Columns["Account"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            // Line breaks are removed from these captions so each header shows on a single line.
            m_dgvShare.Columns["AccessType"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(310).Replace("\r", "").Replace("\n", "");
            m_dgvShare.Columns["AccessType"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvShare.Columns["FullControl"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(325).Replace("\r", "").Replace("\n", "");
            m_dgvShare.Columns["FullControl"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvShare.Columns["Change"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(326);
            m_dgvShare.Columns["Change"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            m_dgvShare.Columns["Read"].HeaderText = FileAuthorityDesigner.Lib.Messages.Message(328);
            m_dgvShare.Columns["Read"].HeaderCell.Style.BackColor = UIStyle.GridHeaderBack;
            #endregion

            #region "Permmit_Autholity"
            m_tabPermmit.TabPages["tabNTFS"].Text = FileAuthorityDesigner.Lib.Messages.Message(1265);
            m_tabPermmit.TabPages["tabShared"].Text = FileAuthorityDesigner.Lib.Messages.Message(1266);
            #endregion

            // The Detail checkbox starts from the saved configuration, and DisplayDetail applies
            // it to the columns.
            m_checkBoxbuttonAutholityDetail.Checked = FADConfig.fadConval.AutholityDetail;
            DisplayDetail();
            // InitListViewFiles and InitDGVAuthority leave the list and grid empty, with the
            // buttons disabled, until a node is selected.
            InitListViewFiles();
            InitFileListActions();
            InitDGVAuthority();
        }
        #endregion

        /// <summary>
        /// Applies the Detail checkbox to the grid: the row number, generic, raw account, flag, raw
        /// rights, apply-to-objects and inherited columns, and the individual rights columns,
        /// appear only when it is checked.
        /// </summary>
        protected void DisplayDetail()
        {
            // Detail columns are shown only with the Detail checkbox on.
            bool boolShow = m_checkBoxbuttonAutholityDetail.Checked;
            m_dgvACL.Columns["AccessroleRow"].Visible = boolShow;
            m_dgvACL.Columns["IsGenericAll"].Visible = boolShow;
            m_dgvACL.Columns["IsGenericExecute"].Visible = boolShow;
            m_dgvACL.Columns["IsGenericWrite"].Visible = boolShow;
            m_dgvACL.Columns["IsGenericRead"].Visible = boolShow;
            m_dgvACL.Columns["AccountName"].Visible = boolShow;
            m_dgvACL.Columns["AccountNameFixed"].Visible = boolShow;
            m_dgvACL.Columns["InheritanceFlags"].Visible = boolShow;
            m_dgvACL.Columns["PropagationFlags"].Visible = boolShow;
            m_dgvACL.Columns["FileSystemRight"].Visible = boolShow;
            m_dgvACL.Columns["ApplythesePermissionsToObjects"].Visible = boolShow;
            m_dgvACL.Columns["IsInherited"].Visible = boolShow;
            // Mappings[11] to Mappings[23] are the individual rights columns, and they follow the
            // same switch.
            for (int nPtr = AccessRule.Mappings[11].nAutholityColumnIndex; nPtr <= AccessRule.Mappings[23].nAutholityColumnIndex; nPtr++)
                m_dgvACL.Columns[nPtr].Visible = boolShow;
            // Freezing the display name column keeps it, and every column to its left, in place
            // while the rights columns scroll horizontally.
            m_dgvACL.Columns[m_COLUMN_AccountNameDisplay].Frozen = true;
            // Showing or hiding columns changes which captions count, so the header height is
            // worked out again.
            UpdateHeaderHeight();
        }

        /// <summary>Size the header band to the tallest caption, so the vertical rights
        /// headers are not clipped when the language (and so the caption length) changes.</summary>
        private void UpdateHeaderHeight()
        {
            Font font = m_dgvACL.ColumnHeadersDefaultCellStyle.Font ?? m_dgvACL.Font;
            // 30 pixels is the lowest header height, used when every visible caption is short.
            int height = 30;
            using (Graphics g = m_dgvACL.CreateGraphics())
            using (StringFormat vertical = new StringFormat(StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap))
            {
                foreach (DataGridViewColumn column in m_dgvACL.Columns)
                {
                    if (!column.Visible)
                    {
                        continue;
                    }
                    // Vertical captions are measured in a 1000x1000 box with a vertical format, so
                    // the measured height is the caption's length. Horizontal captions wrap at the
                    // column width less 6 (at least 10), so the height counts their lines. Each
                    // result gets 10 pixels of padding; for example, a vertical caption 84.3 long
                    // needs 85 + 10 = 95.
                    SizeF size = IsVerticalHeader(column.Index)
                        ? g.MeasureString(column.HeaderText, font, new SizeF(1000, 1000), vertical)
                        : g.MeasureString(column.HeaderText, font, Math.Max(column.Width - 6, 10));
                    height = Math.Max(height, (int)Math.Ceiling(size.Height) + 10);
                }
            }
            m_dgvACL.ColumnHeadersHeight = height;
        }

        /// <summary>
        /// Vertical captions belong to the generic columns Mappings[1] to [4] and to every column
        /// from Mappings[11] on. The header painter and UpdateHeaderHeight both use this same test,
        /// so drawing and sizing agree.
        /// </summary>
        private bool IsVerticalHeader(int nColumnIndex)
        {
            if (AccessRule.Mappings[1].nAutholityColumnIndex <= nColumnIndex
                && nColumnIndex <= AccessRule.Mappings[4].nAutholityColumnIndex)
            {
                return true;
            }
            return AccessRule.Mappings[11].nAutholityColumnIndex <= nColumnIndex;
        }

        /// <summary>Widen columns whose designer width is shorter than their localized header.</summary>
        protected void EnsureColumnWidths()
        {
            Font font = m_dgvACL.ColumnHeadersDefaultCellStyle.Font ?? m_dgvACL.Font;
            List<int> columns = new List<int>
            {
                m_COLUMN_AccessroleRow,
                m_COLUMN_IsInherited,
                m_COLUMN_AccessControlType,
                m_COLUMN_GroupOrUser,
                m_COLUMN_AccountName,
                m_COLUMN_AccountNameFixed,
                m_COLUMN_InheritanceFlags,
                m_COLUMN_PropagationFlags,
                m_dgvACL.Columns["FileSystemRight"].Index
            };
            // Mappings[5] to Mappings[10] have horizontal captions and are widened here; vertical
            // captions are handled by UpdateHeaderHeight instead.
            for (int nPtr = AccessRule.Mappings[5].nAutholityColumnIndex; nPtr <= AccessRule.Mappings[10].nAutholityColumnIndex; nPtr++)
            {
                columns.Add(nPtr);
            }
            foreach (int column in columns)
            {
                // Columns are only ever widened. For example, a caption measuring 70 pixels needs
                // 94, so a 60-wide column becomes 94 while a 120-wide one stays as it is.
                int nCaption = TextRenderer.MeasureText(m_dgvACL.Columns[column].HeaderText, font).Width + 24;
                if (m_dgvACL.Columns[column].Width < nCaption)
                {
                    m_dgvACL.Columns[column].Width = nCaption;
                }
            }
        }

        /// <summary>
        /// Fills the Apply onto combo column for the item about to be shown. A folder gets every
        /// entry of AccessRuleChoices.ApplyOntoItems except the last, and a file gets them all. It
        /// runs before the rows are built, so the cell values find matching items.
        /// </summary>
        protected void AdjustComboboxclumnApplyOnto(bool IsDirectory)
        {
            DataGridViewComboBoxColumn cbxApplyOnto = (DataGridViewComboBoxColumn)m_dgvACL.Columns["ApplyOnto"];
            int nLen;
            if (IsDirectory)
                nLen = AccessRuleChoices.ApplyOntoItems.Length - 1;
            else
                nLen = AccessRuleChoices.ApplyOntoItems.Length;

            cbxApplyOnto.Items.Clear();
            for (int intCtrl = 0; intCtrl < nLen; intCtrl++)
            {
                cbxApplyOnto.Items.Add(AccessRuleChoices.ApplyOntoItems[intCtrl]);
            }
        }

        #region "menu"
        /// <summary>
        /// Shared context menu strip, rebuilt after a language switch.
        /// </summary>
        /// <param name="menu">cached menu</param>
        /// <param name="create">factory of the menu</param>
        /// <returns>the menu</returns>
        private ContextMenuStrip SharedMenu(ref ContextMenuStrip menu, Func<ContextMenuStrip> create)
        {
            //言語切替
            if (m_menuLcid != FileAuthorityDesigner.Lib.Messages.LCID)
            {
                // menu is passed by ref and aliases one of these three fields, so clearing them
                // also clears it. The create call below then rebuilds it in the new language, and
                // the other two menus are rebuilt when they are next requested.
                m_menuFolder = null;
                m_menuConnect = null;
                m_menuDisconnect = null;
                //
                m_menuLcid = FileAuthorityDesigner.Lib.Messages.LCID;
            }
            if (menu == null)
            {
                menu = create();
            }
            return menu;
        }
        private ContextMenuStrip m_menuFolder;
        private ContextMenuStrip m_menuConnect;
        private ContextMenuStrip m_menuDisconnect;
        /// <summary>
        /// Language the cached menus were built in.
        /// </summary>
        private FileAuthorityDesigner.Lib.Messages.ENUM_LCID m_menuLcid;
        private ContextMenuStrip getContextMenuStripFolder()
        {
            return SharedMenu(ref m_menuFolder, CreateContextMenuStripFolder);
        }
        private ContextMenuStrip getContextMenuStripConnect()
        {
            return SharedMenu(ref m_menuConnect, CreateContextMenuStripConnect);
        }
        private ContextMenuStrip getContextMenuStripDisconnect()
        {
            return SharedMenu(ref m_menuDisconnect, CreateContextMenuStripDisconnect);
        }

        /// <summary>
        /// Set when a network place is added or removed; SaveNetworkTree writes the file only when
        /// it is set.
        /// </summary>
        protected bool IsChangeNetworkConnectSetting;
        //Folder(Refresh/Explorer/Properties)
        private ContextMenuStrip CreateContextMenuStripFolder()
        {
            // Item names, not texts, identify the actions in contextMenuStrip_ItemClicked, so
            // translations do not affect dispatch.
            ContextMenuStrip contextMenuStripFolder = new ContextMenuStrip();
            ToolStripMenuItem toolStripMenuItem2_Refresh = new ToolStripMenuItem();
            //
            toolStripMenuItem2_Refresh.Name = "refresh";
            toolStripMenuItem2_Refresh.Text = FileAuthorityDesigner.Lib.Messages.Message(15);
            contextMenuStripFolder.Items.Add(toolStripMenuItem2_Refresh);
            //
            contextMenuStripFolder.Items.Add(new ToolStripSeparator());
            contextMenuStripFolder.Items.Add(new ToolStripMenuItem(FileAuthorityDesigner.Lib.Messages.Message(10271)) {Name = "explorer"});
            contextMenuStripFolder.Items.Add(new ToolStripMenuItem(FileAuthorityDesigner.Lib.Messages.Message(10272)) {Name = "properties"});
            //
            contextMenuStripFolder.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStrip_ItemClicked);
            return contextMenuStripFolder;
        }

        //Connect(Refresh/Connect Network Folder)
        private ContextMenuStrip CreateContextMenuStripConnect()
        {
            ContextMenuStrip contextMenuStripConnect = new ContextMenuStrip();
            ToolStripMenuItem toolStripMenuItem2_Refresh = new ToolStripMenuItem();
            ToolStripMenuItem toolStripMenuItem2_Connect = new ToolStripMenuItem();
            //
            toolStripMenuItem2_Refresh.Name = "refresh";
            toolStripMenuItem2_Refresh.Text = FileAuthorityDesigner.Lib.Messages.Message(15);
            toolStripMenuItem2_Connect.Name = "connect";
            toolStripMenuItem2_Connect.Text = FileAuthorityDesigner.Lib.Messages.Message(19);
            //
            contextMenuStripConnect.Items.AddRange(new ToolStripItem[] { toolStripMenuItem2_Refresh, toolStripMenuItem2_Connect });
            contextMenuStripConnect.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStrip_ItemClicked);
            //
            return contextMenuStripConnect;
        }

        //Disconnect(Refresh/Disconnect network folder)
        private ContextMenuStrip CreateContextMenuStripDisconnect()
        {
            ContextMenuStrip contextMenuStripConnect = new ContextMenuStrip();
            ToolStripMenuItem toolStripMenuItem2_Refresh = new ToolStripMenuItem();
            ToolStripMenuItem toolStripMenuItem2_Disconnect = new ToolStripMenuItem();
            //
            toolStripMenuItem2_Refresh.Name = "refresh";
            toolStripMenuItem2_Refresh.Text = FileAuthorityDesigner.Lib.Messages.Message(15);
            toolStripMenuItem2_Disconnect.Name = "disconnect";
            toolStripMenuItem2_Disconnect.Text = FileAuthorityDesigner.Lib.Messages.Message(20);
            //
            contextMenuStripConnect.Items.AddRange(new ToolStripItem[] { toolStripMenuItem2_Refresh, toolStripMenuItem2_Disconnect });
            contextMenuStripConnect.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStrip_ItemClicked);
            //
            return contextMenuStripConnect;
        }
        #endregion

        #region "Top Processing"
        /// <summary>
        /// Builds the top nodes of the tree: My Computer, My Network and, on a
        /// domain-joined PC, the domain file servers (enumerated when expanded).
        /// </summary>
        protected void ListTreeTop()
        {
            // Rebuilds the tree from scratch; the old top nodes and their loaded children are
            // dropped.
            m_tvFolders.Nodes.Clear();
            Cursor = Cursors.WaitCursor;
            m_treeNodeMyComputer = new TreeNode(MYCOMPUTER, CONST_TVF_nMyComputerImage, CONST_TVF_nMyComputerImageSelect);
            m_treeNodeMyComputer.ContextMenuStrip = getContextMenuStripFolder();
            m_tvFolders.Nodes.Add(m_treeNodeMyComputer);
            // My Computer has SelectedImageIndex 0, so ExecutetvFolders lists the drives at once
            // instead of waiting for a selection.
            ExecutetvFolders(m_treeNodeMyComputer);

            // My Network starts empty; LoadNetworkTree fills it with the saved places.
            m_treeNodeMyNetwork = new TreeNode(MYNETWORK, CONST_TVF_nMyNetworkImage, CONST_TVF_nMyNetworkImageSelect);
            m_treeNodeMyNetwork.ContextMenuStrip = getContextMenuStripConnect();
            m_tvFolders.Nodes.Add(m_treeNodeMyNetwork);

            // Reset first, so a PC that has left the domain keeps no node, and an older node no
            // longer passes IsDomainServersNode.
            m_treeNodeDomainServers = null;
            // Domain-joined PC only: the servers are enumerated on demand.
            if (NetServers.IsThisPCJoinedToDomain)
            {
                string Domains = "";
                try
                {
                    // If the lookup fails, Domains stays empty and the caption leaves out the
                    // domain in parentheses. Mono fills DomainName from the NIS domain: off
                    // Windows the joined domain's DNS name is taken, as AccountDirectory does.
                    Domains = Environment.OSVersion.Platform != PlatformID.Win32NT
                        ? NetServers.GetDnsDomainName(NetServers.GetDomainInfo(AccountDirectory.ThisPCMachineName).DomainOrWorkgroupName)
                        : IPGlobalProperties.GetIPGlobalProperties().DomainName;
                }
                catch (Exception ex)
                {
                    FADLog.Error("", ex);
                }
                string strDomainServers = FileAuthorityDesigner.Lib.Messages.Message(10279) + (Domains != "" ? " (" + Domains + ")" : "");
                m_treeNodeDomainServers = new TreeNode(strDomainServers, CONST_TVF_nMyNetworkImage, CONST_TVF_nMyNetworkImageSelect);//server image
                // A dummy child gives the node its expand arrow until the servers are listed.
                m_treeNodeDomainServers.Nodes.Add("", DMY_DIR, CONST_TVF_nWaitImage, CONST_TVF_nWaitImage);
                // The node is added after the local nodes, so it is the third top node.
                m_tvFolders.Nodes.Add(m_treeNodeDomainServers);
            }

            m_tvFolders.NodeMouseClick += new TreeNodeMouseClickEventHandler(tvFolders_NodeMouseClick);
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Network places are added to the tree.
        /// </summary>
        protected void LoadNetworkTree()
        {
            // Places come from the saved file. When Load returns null, the paths in
            // FormMain400_Main.UNCParam are used instead; with neither, nothing is added.
            string[] paths = NetworkPlacesFile.Load();
            if (paths == null)
            {
                paths = FormMain400_Main.UNCParam;
            }
            if (paths != null)
            {
                bool bSetColor = false;
                foreach (string path in paths)
                {
                    // Looks for a backslash after the leading two. For example, "\\srv" gives -1
                    // and gets the server icon 7, while "\\srv\share" gives 5 and its icon comes
                    // from CheckShareType.
                    int start = path.IndexOf(@"\", @"\\".Length);
                    int imageIndex = 0;
                    int imageIndex2 = 0;
                    if (start == -1)
                    {
                        imageIndex = CONST_TVF_nMyNetworkComputerImage;
                        imageIndex2 = CONST_TVF_nMyNetworkComputerImageSelect;
                    }
                    else
                    {
                        int[] imageIndexes = CheckShareType(path);
                        imageIndex = imageIndexes[0];
                        imageIndex2 = imageIndexes[1];
                    }
                    TreeNode treeNode = new TreeNode(path, imageIndex, imageIndex2);
                    treeNode.ContextMenuStrip = getContextMenuStripDisconnect();
                    bSetColor = true;
                    // With folder prefetch on, a dummy child gives the node an expand arrow when
                    // the server has shares or the share has subfolders.
                    if (FADConfig.fadConval.FETCHDIR && CheckChildSrv(path))
                    {
                        treeNode.Nodes.Add(DMY_DIR);
                    }
                    m_treeNodeMyNetwork.Nodes.Add(treeNode);
                }
                // In batch mode the places with edits below them are marked once all nodes exist.
                if (bSetColor && m_batchMode)
                {
                    setCurrentNodeChildColor(m_treeNodeMyNetwork);
                }
            }
        }

        /// <summary>
        /// Network places are saved to the network places file.
        /// </summary>
        protected bool SaveNetworkTree()
        {
            // Returns true when there is nothing to do, and false only when writing failed and the
            // user answered No.
            if (!IsChangeNetworkConnectSetting)
            {
                return true;
            }

            // Nothing is written when no places file exists yet.
            if (!File.Exists(NetworkPlacesFile.FullPath))
            {
                return true;
            }

            //Copy the network places file to the old file
            try
            {
                // The previous file is kept as a copy with "_Old" appended before it is replaced.
                // A failed copy is only logged, and the save continues.
                File.Copy(NetworkPlacesFile.FullPath, NetworkPlacesFile.FullPath + "_Old", true);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
            }

            //Save the network places / delete the file
            try
            {
                // An empty My Network deletes the file instead of saving an empty list.
                if (m_treeNodeMyNetwork.Nodes.Count == 0)
                {
                    if (File.Exists(NetworkPlacesFile.FullPath))
                    {
                        File.Delete(NetworkPlacesFile.FullPath);
                    }
                }
                else
                {
                    List<string> list = new List<string>();
                    foreach (TreeNode node in m_treeNodeMyNetwork.Nodes)
                    {
                        list.Add(node.Text);
                    }

                    NetworkPlacesFile.Save(list);
                }
            }
            catch (Exception ex)
            {
                string strMessage = Messages.Message(344)
                    + Environment.NewLine + Environment.NewLine
                    + Messages.Message(345) + NetworkPlacesFile.FullPath
                    + Environment.NewLine + Environment.NewLine
                    + Messages.Message(346) + ex.Message.ToString();
                FADLog.Error(strMessage, ex);
                // Answering Yes continues as if the save had worked.
                if (MessageDialog.Show(this, strMessage, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The drives of this PC are added to the tree.
        /// </summary>
        protected void ListTreeTop_MyComputer()
        {
            Cursor = Cursors.WaitCursor;

            // The list and the grid are cleared, because My Computer itself has no access control
            // to show.
            InitListViewFiles();
            InitDGVAuthority();

            // Drives are listed only once. A refresh must clear the children first, as refreshTree
            // does.
            if (m_treeNodeMyComputer.Nodes.Count == 0)
            {
                TreeNode treeNodeCurrent;
                int image = 0;
                int selectedImage = 0;
                // Nodes[0] is My Computer, the first node ListTreeTop adds.
                TreeNodeCollection tnc = m_tvFolders.Nodes[0].Nodes;
                foreach (KeyValuePair<string, int> drive in DriveList())
                {
                    string vstrCaption = drive.Key;
                    // DriveType is the WMI number of the drive, mapped to a tree icon; types not
                    // in the switch get images 1 and 2.
                    int intDriveType = drive.Value;
                    switch (intDriveType)
                    {
                        case CONST_TVF_nFolderDiskDriveType: //removable
                            image = CONST_TVF_nFolderDiskImage; selectedImage = CONST_TVF_nFolderDiskImageSelect;
                            break;
                        case CONST_TVF_nLocalDiskDriveType: //local disk
                            image = CONST_TVF_nLocalDiskImage; selectedImage = CONST_TVF_nLocalDiskImageSelect;
                            break;
                        case CONST_TVF_nNetworkDriveType: //network drive
                            image = CONST_TVF_nNetworkImage; selectedImage = CONST_TVF_nNetworkImageSelect;
                            break;
                        case CONSD_TVF_nCDDriveType: //CD-ROM
                            image = CONSD_TVF_nCDImage; selectedImage = CONSD_TVF_nCDImageSelect;
                            break;
                        default:
                            image = CONST_TVF_nFolderImage; selectedImage = CONST_TVF_nFolderImageSelect;
                            break;
                    }

                    treeNodeCurrent = new TreeNode(vstrCaption, image, selectedImage);
                    treeNodeCurrent.ContextMenuStrip = getContextMenuStripFolder();
                    // IsReady keeps drives without media from being probed for subfolders; the
                    // dummy child then only marks drives that have a folder.
                    if (FADConfig.fadConval.FETCHDIR && new DriveInfo(vstrCaption).IsReady && CheckChild(vstrCaption))
                    {
                        treeNodeCurrent.Nodes.Add(DMY_DIR);
                    }
                    tnc.Add(treeNodeCurrent);
                }

                // In batch mode each drive node with edits in m_editing turns crimson.
                if (m_batchMode)
                {
                    setCurrentNodeChildColor(tnc);
                }
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Network top node selected.
        /// </summary>
        protected void ListTreeTop_MyNetwork()
        {
            // Only clears the list and grid; the places below My Network are listed by
            // LoadNetworkTree and AddNetworkNode.
            Cursor = Cursors.WaitCursor;
            InitListViewFiles();
            InitDGVAuthority();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Handles a selected server node on the UI thread. An unreachable server (icon 8) only
        /// gets a message naming it. Otherwise the list and grid are cleared and the shares are
        /// listed the first time. In either case CallBackListTreeTop_MyNetworkComputerAfter
        /// restores the server icon and resumes any pending address bar navigation.
        /// </summary>
        protected void ThreadListTreeTop_MyNetworkComputer(TreeNode treeNodeCurrent)
        {
            try
            {
                if (treeNodeCurrent.ImageIndex == CONST_TVF_nMyNetworkComputerBlackImage)
                {
                    // Substring removes the leading "\\", so the message shows the bare server
                    // name.
                    MessageDialog.Show(this,
                        Messages.Message(347)
                        + Environment.NewLine
                        + Messages.Message(348) + treeNodeCurrent.Text.Substring(@"\\".Length) + ")",
                        Text,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
                else
                {
                    InitListViewFiles();
                    InitDGVAuthority();
                    // A lone dummy child means the shares have never been listed; it is removed so
                    // the count test below sees an empty node.
                    if (treeNodeCurrent.Nodes.Count == 1 && treeNodeCurrent.Nodes[0].Text == DMY_DIR)
                    {
                        treeNodeCurrent.Nodes.Clear();
                    }

                    // The shares are enumerated only once per server node.
                    if (treeNodeCurrent.Nodes.Count == 0)
                    {
                        // Despite the thread naming, the shares are read here, on the calling
                        // thread.
                        ListTreeTop_MyNetworkComputer(treeNodeCurrent);
                    }
                    else
                    {
                        CallBackListTreeTop_MyNetworkComputerAfter(treeNodeCurrent);
                    }
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The after-callback still runs on failure, so the icon is reset and a waiting
                // navigation can continue or fail.
                Dispatcher.Invoke(this, (MethodInvoker)delegate()
                {
                    CallBackListTreeTop_MyNetworkComputerAfter(treeNodeCurrent);
                });
            }
        }

        /// <summary>
        /// The shares of a network computer are added to the tree.
        /// </summary>
        /// <param name="state">server tree node</param>
        private void ListTreeTop_MyNetworkComputer(object state)
        {
            // state is the server node; its text is "\\" followed by the server name.
            TreeNode treeNodeCurrent = null;
            try
            {
                treeNodeCurrent = (TreeNode)state;
                string strServerName_Original = treeNodeCurrent.Text.Substring(@"\\".Length);

                // NetServers.Exists is checked first, so a missing server gives a warning instead
                // of an enumeration error.
                if (NetServers.Exists(strServerName_Original))
                {
                    NetShares.ShareInfo[] shareinfos = NetShares.Enum(strServerName_Original);
                    CallBackListTreeTop_MyNetworkComputer(treeNodeCurrent, shareinfos);
                }
                else
                {
                    Dispatcher.Invoke(this, (MethodInvoker)delegate()
                    {
                        CallBackErrorDetail(Messages.Message(349) + strServerName_Original + ")", MessageBoxIcon.Warning);
                    });
                }
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(this, (MethodInvoker)delegate()
                {
                    CallBackError(ex);
                });
            }
            finally
            {
                // Runs on every path, success or failure, to restore the icon and resume
                // navigation.
                CallBackListTreeTop_MyNetworkComputerAfter(treeNodeCurrent);
            }
        }

        /// <summary>
        /// Final step for a server node: reset its icon and hand control back to a navigation
        /// waiting on it.
        /// </summary>
        private void CallBackListTreeTop_MyNetworkComputerAfter(TreeNode treeNodeCurrent)
        {
            try
            {
                // The node ends with the network computer icon whether or not the shares were
                // read.
                treeNodeCurrent.ImageIndex = CONST_TVF_nMyNetworkComputerImage;  //Network computer icon
                treeNodeCurrent.SelectedImageIndex = CONST_TVF_nMyNetworkComputerImageSelect;
                // An address bar navigation waiting on this server node continues now.
                if (m_navigateWaitNode != null && treeNodeCurrent == m_navigateWaitNode)
                {
                    // BeginInvoke defers the navigation step until the current handler has
                    // returned, so the tree is not changed while it is still being updated.
                    BeginInvoke((MethodInvoker)delegate()
                    {
                        NavigateAfterLoad(treeNodeCurrent);
                    });
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
            }
        }

        /// <summary>
        /// Adds one child per disk share of the server, with a share icon and, when prefetch is on,
        /// an expand arrow for shares that have subfolders.
        /// </summary>
        private void CallBackListTreeTop_MyNetworkComputer(TreeNode treeNodeCurrent, NetShares.ShareInfo[] shareinfos)
        {
            try
            {
                bool bSetColor = false;
                foreach (var shareinfo in shareinfos)
                {
                    // Only disk shares become nodes; other kinds of share are skipped.
                    if (shareinfo.IsDisk)
                    {
                        // The share's UNC path is built from the server node text for the
                        // inheritance check behind the icon.
                        int[] imageIndexes = CheckShareType(treeNodeCurrent.Text + @"\" + shareinfo.Name);
                        TreeNode node = new TreeNode(shareinfo.Name, imageIndexes[0], imageIndexes[1]);
                        node.ContextMenuStrip = getContextMenuStripFolder();
                        bSetColor = true;
                        treeNodeCurrent.Nodes.Add(node);
                        // The node is added before the child check, so its FullPath already
                        // includes the server.
                        if (FADConfig.fadConval.FETCHDIR && CheckChild(GetFullPathFromTreeNodeFix(node.FullPath, true)))
                        {
                            node.Nodes.Add(DMY_DIR);
                        }
                    }
                }

                if (bSetColor && m_batchMode)
                {
                    setCurrentNodeChildColor(treeNodeCurrent);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// add network from Dialog.
        /// </summary>
        protected void ListTreeTop_NetworkConnect()
        {
            NetworkConnect dialog = new NetworkConnect();
            dialog.StartPosition = FormStartPosition.CenterParent;
            dialog.ShowDialog(this);

            // A connection type of None or an empty path means nothing was entered, and the tree
            // is left as it is.
            if ((dialog.m_TypeNetworkConnect != NetworkConnect.TypeNetworkConnect.None) && (dialog.m_strNetwork != ""))
            {
                Cursor = Cursors.WaitCursor;
                // The new place is selected and the tree focused, so it becomes the current node.
                TreeNode node = AddNetworkNode(dialog.m_strNetwork, (dialog.m_TypeNetworkConnect == NetworkConnect.TypeNetworkConnect.Server));
                m_tvFolders.SelectedNode = node;
                m_tvFolders.Focus();
                Cursor = Cursors.Default;
            }

            dialog.Dispose();
        }

        /// <summary>
        /// True only for the current domain servers node; after ListTreeTop rebuilds the tree, an
        /// older node no longer matches.
        /// </summary>
        protected bool IsDomainServersNode(TreeNode node)
        {
            return node != null && node == m_treeNodeDomainServers;
        }

        /// <summary>
        /// Enumerates the domain's server computers in the background and adds them
        /// to the domain servers node.
        /// </summary>
        protected void ListTreeTop_DomainServers()
        {
            InitListViewFiles();
            InitDGVAuthority();

            TreeNode root = m_treeNodeDomainServers;
            // Returns early while a search is running.
            if (root == null || m_IsLoadingDomainServers)
            {
                return;
            }
            // Returns early once the servers have replaced the lone dummy child, so the search
            // runs only once per tree build.
            if (root.Nodes.Count != 1 || root.Nodes[0].Text != DMY_DIR)
            {
                return;
            }
            m_IsLoadingDomainServers = true;
            // The directory search can take long, so it runs on a pool task, and the node keeps
            // its dummy until the callback.
            Task.Run(delegate()
            {
                List<string> servers = new List<string>();
                try
                {
                    // Enabled computer accounts whose operating system is a server. Mono has no
                    // default search root: off Windows it is the domain's, as LdapSearcher names it.
                    using (DirectorySearcher directorySearcher = Environment.OSVersion.Platform == PlatformID.Win32NT ? new DirectorySearcher()
                        : new DirectorySearcher(new DirectoryEntry(LdapSearcher.WithServer(AccountDirectory.GetThisPCLdapPath()))))
                    {
                        directorySearcher.Filter = "(&(objectCategory=computer)(operatingSystem=*Server*)(!(userAccountControl:1.2.840.113556.1.4.803:=2)))";
                        directorySearcher.PropertiesToLoad.Add("name");
                        // Setting a page size makes the search page through all results instead of
                        // stopping at the directory server's result limit.
                        directorySearcher.PageSize = 1000;
                        using (SearchResultCollection results = directorySearcher.FindAll())
                        {
                            foreach (SearchResult result in results)
                            {
                                if (result.Properties["name"].Count > 0)
                                {
                                    // Names are upper-cased, then sorted without regard to case,
                                    // so the tree order does not depend on the directory's order.
                                    servers.Add(result.Properties["name"][0].ToString().ToUpper());
                                }
                            }
                        }
                    }
                    servers.Sort(StringComparer.OrdinalIgnoreCase);
                }
                catch (Exception ex)
                {
                    // A failed search is only logged; the names collected so far, possibly none,
                    // still go to the callback.
                    FADLog.Error("ListTreeTop_DomainServers", ex);
                }
                try
                {
                    // Results go back to the UI thread. BeginInvoke throws once the form's handle
                    // is gone, and the catch below ignores that.
                    BeginInvoke((MethodInvoker)delegate()
                    {
                        CallBackListTreeTop_DomainServers(root, servers);
                    });
                }
                catch (InvalidOperationException)
                {
                    // The window has been closed.
                }
            });
        }

        /// <summary>
        /// Puts the found servers under the domain servers node on the UI thread.
        /// </summary>
        private void CallBackListTreeTop_DomainServers(TreeNode root, List<string> servers)
        {
            // The flag is cleared first, so a later request is not blocked even when the result is
            // dropped below.
            m_IsLoadingDomainServers = false;
            // ListTreeTop may have rebuilt the tree during the search; results for a replaced node
            // are ignored.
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
                    TreeNode node = new TreeNode(@"\\" + server, CONST_TVF_nMyNetworkComputerImage, CONST_TVF_nMyNetworkComputerImageSelect);//server image
                    node.ContextMenuStrip = getContextMenuStripFolder();
                    // Each server gets its own dummy child so it can be expanded. Its icon 7
                    // routes it through ThreadListTreeTop_MyNetworkComputer when it is selected.
                    node.Nodes.Add("", DMY_DIR, CONST_TVF_nWaitImage, CONST_TVF_nWaitImage);
                    root.Nodes.Add(node);
                }
                if (m_batchMode)
                {
                    setCurrentNodeChildColor(root);
                }
                root.Expand();
            }
            finally
            {
                m_tvFolders.EndUpdate();
            }

            // The dummy was cleared above, so an empty result leaves the node without children,
            // and the message explains why.
            if (servers.Count == 0)
            {
                MessageDialog.Show(this,
                    Messages.Message(10280),
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>Adds a network place to the tree.</summary>
        /// <param name="strNetwork">UNC path of the server or share</param>
        /// <param name="IsServer">true for a server</param>
        /// <returns>the added tree node</returns>
        protected TreeNode AddNetworkNode(string strNetwork, bool IsServer)
        {
            // Servers get icon 7; shares get their colored share icon from CheckShareType.
            int[] imageIndexes;
            if (IsServer)
            {
                imageIndexes = new int[2] { CONST_TVF_nMyNetworkComputerImage, CONST_TVF_nMyNetworkComputerImageSelect };
            }
            else
            {
                imageIndexes = CheckShareType(strNetwork);
            }
            TreeNode node = new TreeNode(strNetwork, imageIndexes[0], imageIndexes[1]);
            node.ContextMenuStrip = getContextMenuStripDisconnect();

            m_treeNodeMyNetwork.Nodes.Add(node);

            if (m_batchMode)
            {
                setCurrentNodeChildColor(m_treeNodeMyNetwork);
            }

            // Marks the places list as changed so SaveNetworkTree writes it.
            IsChangeNetworkConnectSetting = true;

            // Event 510 records the added place.
            FADEventLog.WriteEventLog(
                510,
                Messages.Message(1203) + strNetwork,
                strNetwork
            );

            return node;
        }
        /// <summary>
        /// Icon numbers of a shared folder.
        /// </summary>
        private int[] CheckShareType(string pathname)
        {
            // Returns the normal and selected icon numbers for a share from its inheritance state.
            // With colored icons on: inheritance on with only inherited rules gives 11/12,
            // inheritance on with an explicit rule gives 23/24, and inheritance off gives 17/18. A
            // failed read leaves both flags false and so also gives 17/18. With colored icons off
            // every share gets 11/12.
            int imageIndex = 0;
            int imageIndex2 = 0;
            bool bAccessAllow = false;
            bool bAccessDenied = false;
            if (FADConfig.fadConval.COLORICON)
            {
                try
                {
                    AccessRule shareAccessRule = new AccessRule(LongPath.GetFullPathFix(pathname, true), true);
                    if (shareAccessRule.AreAccessRulesNotProtected)
                    {
                        bAccessAllow = true;
                        for (int rw = 0; rw < shareAccessRule.Count; rw++)
                        {
                            //An explicit rule exists
                            if (!shareAccessRule[rw].IsInherited)
                            {
                                // bAccessDenied is set by the first rule that is not inherited,
                                // and the loop stops there.
                                bAccessDenied = true;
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
                bAccessAllow = true;
            }
            if (bAccessAllow)
            {
                if (bAccessDenied)
                {
                    imageIndex = CONST_TVF_nFolderShaerImagePartInheritance;
                    imageIndex2 = CONST_TVF_nFolderShaerImageSelectPartInheritance;
                }
                else
                {
                    imageIndex = CONST_TVF_nFolderShaerImage;
                    imageIndex2 = CONST_TVF_nFolderShaerImageSelect;
                }
            }
            else
            {
                imageIndex = CONST_TVF_nFolderShaerImageNonInheritance;
                imageIndex2 = CONST_TVF_nFolderShaerImageSelectNonInheritance;
            }
            return new int[] { imageIndex, imageIndex2 };
        }

        /// <summary>
        /// Removes the selected network place.
        /// </summary>
        protected void ListTreeTop_NetworkDisconnect()
        {
            if (m_tvFolders.SelectedNode == null)
            {
                MessageDialog.Show(this, Messages.Message(350), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                int nLevel = m_tvFolders.SelectedNode.Level;
                // Top nodes and anything under My Computer cannot be removed.
                if (IsMyComputerNodes(m_tvFolders.SelectedNode.FullPath) || nLevel == 0)
                {
                    MessageDialog.Show(this, Messages.Message(350), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    Cursor = Cursors.WaitCursor;
                    TreeNode node = m_tvFolders.SelectedNode;
                    // Walks up to level 1, the network place itself. For example, a folder at
                    // level 3 goes up twice, so removing it removes the whole place together with
                    // all its children.
                    for (int level = 0; level < (nLevel - 1); level++)
                    {
                        node = node.Parent;
                    }
                    node.Remove();
                    Cursor = Cursors.Default;
                    // Marks the list as changed and logs event 520 with the removed place.
                    IsChangeNetworkConnectSetting = true;
                    FADEventLog.WriteEventLog(
                        520,
                        Messages.Message(1203) + node.Text,
                        node.Text
                    );
                }
            }
        }
        #endregion

        #region "Move between trees"
        /// <summary>
        /// Sets the saved Add state, then disables every button, or restores every saved state.
        /// </summary>
        private void EnabledButtons(bool IsEnabled)
        {
            m_buttonAutholityAddBuff = IsEnabled;
            EnableSplitContainerAutolity(IsEnabled);
        }

        /// <summary>
        /// Lists the subfolders, the files and the access control of a folder node.
        /// </summary>
        protected void ListTree(TreeNode treeNodeCurrent)
        {
            // The existence check runs on the UI thread before the pool load. A missing folder
            // clears both views, shows the owner as unknown and warns.
            if (Directory.Exists(GetFullPathFromTreeNodeFix(treeNodeCurrent.FullPath, true)))
            {
                try
                {
                    ThreadListTree(treeNodeCurrent);
                }
                catch (Exception ex)
                {
                    string strMessage =
                        Messages.Message(351)
                        + Environment.NewLine
                        + Messages.Message(352) + treeNodeCurrent.Text.ToString() + ", PG=ListTree 1)";

                    FADLog.Error(strMessage, ex);
                    MessageDialog.Show(this, strMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                InitDGVAuthority();
                InitListViewFiles();
                SetOwnerLabel("Unknown");

                string strMessage =
                    Messages.Message(351)
                    + Environment.NewLine
                    + Messages.Message(352) + treeNodeCurrent.Text.ToString() + ", PG=ListTree 2)";

                FADLog.Error(strMessage, null);
                MessageDialog.Show(this, strMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        // A superseded tree load has its results dropped instead of filling the file list with
        // a folder that is no longer selected.
        protected int m_nTreeLoadGeneration;
        /// <summary>
        /// Generation whose results were last applied; IsTreeLoading is true while it lags
        /// m_nTreeLoadGeneration.
        /// </summary>
        protected int m_nTreeLoadShownGeneration;

        // Refreshes the file list when the shown folder changes.
        private FileSystemWatcher m_folderWatcher;
        /// <summary>
        /// Node and prefix-free folder path the watcher belongs to. The refresh acts only while
        /// this node is still selected.
        /// </summary>
        private TreeNode m_watchNode;
        private string m_watchFolder;
        /// <summary>
        /// Debounce timer, created on the first change and restarted by every event.
        /// </summary>
        private System.Windows.Forms.Timer m_watchTimer;
        // Set while a file list refresh rewrites the selection.
        protected bool m_IsRefreshingFileList;

        /// <summary>
        /// Example: selecting A starts generation 5 and selecting B starts 6. When A's results
        /// arrive, IsLatestTreeLoad(5) fails and they are dropped; only B's callback sets the shown
        /// generation to 6, which ends IsTreeLoading.
        /// </summary>
        private bool IsTreeLoading { get { return m_nTreeLoadShownGeneration != m_nTreeLoadGeneration; } }

        /// <summary>
        /// Starts a folder load for the node, tagged with a new generation number.
        /// </summary>
        private void ThreadListTree(TreeNode treeNodeCurrent)
        {
            try
            {
                // The generation is taken on the UI thread before queuing, so the order of
                // selections decides which load is the latest.
                int nGeneration = ++m_nTreeLoadGeneration;
                string strFolder = GetFullPathFromTreeNodeFix(treeNodeCurrent.FullPath, true);
                // With DebugSwitch.IsAsynchronous off, the load runs inline on the UI thread.
                if (DebugSwitch.IsAsynchronous)
                {
                    ThreadPool.QueueUserWorkItem(delegate(object state)
                    {
                        ThreadPoolListTree(treeNodeCurrent, strFolder, nGeneration);
                    });
                }
                else
                {
                    ThreadPoolListTree(treeNodeCurrent, strFolder, nGeneration);
                }
            }
            catch (Exception ex)
            {
                // A failure to start marks the latest generation as shown, so IsTreeLoading does
                // not stay true and hold back the folder watcher refreshes.
                m_nTreeLoadShownGeneration = m_nTreeLoadGeneration;
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// True when no other load has started since nGeneration.
        /// </summary>
        private bool IsLatestTreeLoad(int nGeneration)
        {
            return nGeneration == m_nTreeLoadGeneration;
        }

        /// <summary>
        /// Reads the folder's owner and its entries on a worker thread.
        /// </summary>
        private void ThreadPoolListTree(TreeNode treeNodeCurrent, string strFolder, int nGeneration)
        {
            // The arrays stay null and the owner stays "Unknown" when any step fails; the callback
            // treats null arrays as a failed read.
            DirectoryInfo[] directoryInfos = null;
            FileInfo[] fileInfos = null;
            string owner = "Unknown";
            Stopwatch timing = Stopwatch.StartNew();
            string strTiming = "";
            try
            {
                // The ACL is read first. If that throws, for example because access is denied, the
                // folder is not enumerated at all.
                AccessRule accessRule0 = new AccessRule(strFolder, true);
                strTiming = "acl=" + timing.ElapsedMilliseconds;
                // The owner is read only when the configuration turns owner display on.
                if (FADConfig.fadConval.OwnerSettingDisplay)
                {
                    owner = accessRule0.Owner.ToString();
                }
                long msRead = timing.ElapsedMilliseconds;
                List<DirectoryInfo> dirs = new List<DirectoryInfo>();
                List<FileInfo> files = new List<FileInfo>();
                // A single GetFileSystemInfos call reads folders and files together; they are
                // split here by type.
                foreach (FileSystemInfo fsi in new DirectoryInfo(strFolder).GetFileSystemInfos())
                {
                    DirectoryInfo dir = fsi as DirectoryInfo;
                    if (dir != null)
                    {
                        dirs.Add(dir);
                    }
                    else
                    {
                        files.Add((FileInfo)fsi);
                    }
                }
                directoryInfos = dirs.ToArray();
                fileInfos = files.ToArray();
                // strTiming collects the "acl=" and "read=" milliseconds for the log line
                // CallBackListTree writes.
                strTiming += " read=" + (timing.ElapsedMilliseconds - msRead);
            }
            catch (Exception ex)
            {
                string strFullPathFix = LongPath.RemovePrefix(strFolder);
                string strMessage =
                    ex.Message
                    + Environment.NewLine
                    + Messages.Message(352) + strFullPathFix + ", PG=ThreadPoolListTree)";

                // The error is shown only if no newer selection has started in the meantime.
                Dispatcher.Invoke(this, (MethodInvoker)delegate()
                {
                    if (IsLatestTreeLoad(nGeneration))
                    {
                        CallBackErrorDetail(strMessage, MessageBoxIcon.Warning, ex);
                    }
                });
            }
            finally
            {
                // The callback always runs for the latest load, even after an error, so the views
                // are reset and the shown generation catches up.
                Dispatcher.Invoke(this, (MethodInvoker)delegate()
                {
                    if (IsLatestTreeLoad(nGeneration))
                    {
                        m_nTreeLoadShownGeneration = nGeneration;
                        CallBackListTree(treeNodeCurrent, strFolder, directoryInfos, fileInfos, owner, timing, strTiming);
                    }
                });
            }
        }

        /// <summary>
        /// Applies a finished folder read on the UI thread. It refreshes the path boxes and owner,
        /// the node's own icon, the child nodes (built once or merged), the file list and, for a
        /// newly shown folder, the grid. It then reopens the list, resumes navigation and starts
        /// watching. Null arrays from a failed read still reset the views.
        /// </summary>
        private void CallBackListTree(
            TreeNode treeNodeCurrent,
            string strFolder,
            DirectoryInfo[] directoryInfos,
            FileInfo[] fileInfos,
            string owner,
            Stopwatch timing,
            string strTiming
        )
        {
            try
            {
                // The access control of an already shown folder is kept.
                bool IsListDGVAutholity = false;
                // The same folder means a reload of an already shown folder. Its grid, including
                // any unsaved edits, is kept, and only the tree and list are rebuilt.
                if (strFolder == m_textBoxAutholityFolderPath.Text)
                {
                    IsListDGVAutholity = true;
                }
                //
                m_lvFiles.Enabled = false;
                // The list is disabled and its buffer emptied while it is rebuilt under
                // BeginUpdate.
                InitListViewFiles();
                if (!IsListDGVAutholity)
                {
                    InitDGVAuthority();
                }
                m_tvFolders.BeginUpdate();
                m_lvFiles.BeginUpdate();
                // Both path boxes show the folder; dgv_ListDGVAuthority sets the item path again
                // when it loads the grid.
                m_textBoxAutholityFolderPath.Text = strFolder;
                m_textBoxOutputFolderPath.Text = strFolder;
                SetOwnerLabel(owner);

                DirectoryInfo dfName = new DirectoryInfo(strFolder);

                // Icon of the node itself.
                if (dfName.Parent != null)
                {
                    // The node's own icon needs the share list of its parent folder, because being
                    // shared is looked up by name there. A drive root has no parent and keeps its
                    // icon.
                    Hashtable strPC_ShareChildFolders2 = ShareFolder.GetThisPC_ShareChildFolders(dfName.Parent.FullName);
                    int[] imageIndexes = ImageNum(dfName, strPC_ShareChildFolders2);
                    treeNodeCurrent.ImageIndex = imageIndexes[0];
                    treeNodeCurrent.SelectedImageIndex = imageIndexes[1];
                }

                // Folders are sorted by name and files by full path, both with the default
                // culture-aware comparison, before the tree and list are built.
                if (directoryInfos != null)
                    Array.Sort(directoryInfos, (a, b) => a.Name.CompareTo(b.Name));
                if (fileInfos != null)
                    Array.Sort(fileInfos, (a, b) => string.Compare(a.FullName, b.FullName));
                long msEnum = timing != null ? timing.ElapsedMilliseconds : 0;

                // Checked again because the folder can disappear between the pool read and this
                // callback.
                if (Directory.Exists(strFolder))
                {
                    Hashtable strThisPC_ShareChildFolders = ShareFolder.GetThisPC_ShareChildFolders(strFolder);
                    if (timing != null)
                    {
                        strTiming += " shares=" + (timing.ElapsedMilliseconds - msEnum);
                        msEnum = timing.ElapsedMilliseconds;
                    }

                    // A lone dummy means the node was never expanded, so the dummy is removed and
                    // all child nodes are built fresh. Otherwise the children are merged, so
                    // loaded subtrees survive.
                    if (treeNodeCurrent.Nodes.Count == 1 && treeNodeCurrent.Nodes[0].Text == DMY_DIR)
                    {
                        treeNodeCurrent.Nodes.Clear();
                    }
                    if (treeNodeCurrent.Nodes.Count == 0)
                    {
                        TreeNode[] tnbuff;
                        if (directoryInfos != null)
                        {
                            tnbuff = new TreeNode[directoryInfos.Length];
                            // Create the shared menu here before the worker threads use it.
                            getContextMenuStripFolder();
                            // Up to four pool threads build the nodes, each probing its folder's
                            // ACL and subfolders. The results land in tnbuff by index, so the
                            // sorted order is kept.
                            Parallel.For(0, directoryInfos.Length, new ParallelOptions { MaxDegreeOfParallelism = 4 }, pctr =>
                            {
                                tnbuff[pctr] = CreateFolderNode(directoryInfos[pctr], strThisPC_ShareChildFolders);
                            });
                            // AddRange runs on the UI thread; it is the only step where the new
                            // nodes reach the TreeView.
                            treeNodeCurrent.Nodes.AddRange(tnbuff);
                        }
                    }
                    else if (directoryInfos != null)
                    {
                        SyncTreeChildren(treeNodeCurrent, directoryInfos, strThisPC_ShareChildFolders);
                    }
                    if (timing != null)
                    {
                        strTiming += " nodes=" + (timing.ElapsedMilliseconds - msEnum);
                        msEnum = timing.ElapsedMilliseconds;
                    }
                    // The file list is built only when both reads succeeded.
                    if (directoryInfos != null && fileInfos != null)
                    {
                        ListFiles(treeNodeCurrent, strFolder, directoryInfos, fileInfos, strThisPC_ShareChildFolders);
                    }
                    if (timing != null)
                    {
                        strTiming += " list=" + (timing.ElapsedMilliseconds - msEnum);
                        msEnum = timing.ElapsedMilliseconds;
                    }
                    // Skipped for a reload of the same folder, so the grid stays as it is.
                    if (!IsListDGVAutholity)
                    {
                        dgv_ListDGVAuthority(strFolder);
                    }
                    if (timing != null)
                    {
                        strTiming += " grid=" + (timing.ElapsedMilliseconds - msEnum);
                        // One log line per load, with the counts (-1 for a failed read) and the
                        // time of each stage.
                        FADLog.Info(
                            "Tree: " + strFolder
                            + "  subfolders=" + (directoryInfos != null ? directoryInfos.Length : -1)
                            + " files=" + (fileInfos != null ? fileInfos.Length : -1)
                            + "  total=" + timing.ElapsedMilliseconds + "ms (" + strTiming + ")"
                            + "  ColorIcon=" + FADConfig.fadConval.COLORICON + " FetchDir=" + FADConfig.fadConval.FETCHDIR);
                    }
                }
                else
                {
                    MessageDialog.Show(this,
                         Messages.Message(351)
                        + Environment.NewLine
                        + Messages.Message(352) + treeNodeCurrent.Text.ToString() + ", PG=ListFiles 2)",
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The current user owns the folder: try to show its access control anyway.
                if (OwnerLabelRaw.ToLower() == Environment.UserDomainName.ToLower() + "\\" + Environment.UserName.ToLower())
                {
                    m_buttonAutholityAddBuff = false;
                    EnableSplitContainerAutolity(false);
                    try
                    {
                        dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                    }
                    catch (Exception ex2)
                    {
                        FADLog.Error("", ex2);
                        MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    m_buttonAutholityAddBuff = true;
                    EnableSplitContainerAutolity(true);
                }
            }
            finally
            {
                // Runs whatever happened, so the list is usable again and both update brackets
                // close.
                m_lvFiles.Enabled = true;
                ApplyFileListSort();
                m_lvFiles.EndUpdate();
                m_tvFolders.EndUpdate();
                // A navigation waiting on this node continues after the current handler returns.
                if (m_navigateWaitNode != null && treeNodeCurrent == m_navigateWaitNode)
                {
                    BeginInvoke((MethodInvoker)delegate()
                    {
                        NavigateAfterLoad(treeNodeCurrent);
                    });
                }
                // Watching starts only after a successful read and only while the node is still
                // selected.
                if (directoryInfos != null && treeNodeCurrent != null
                    && treeNodeCurrent == m_tvFolders.SelectedNode)
                {
                    WatchFolder(treeNodeCurrent, strFolder);
                }
            }
        }

        /// <summary>Tree node for one folder. Runs on pool threads; the immediate children are
        /// checked so the expand arrow and the colored icon are final before the node is added.</summary>
        private TreeNode CreateFolderNode(DirectoryInfo directoryInfo, Hashtable strThisPC_ShareChildFolders)
        {
            // ImageNum reads the folder's ACL and CheckChild probes its subfolders, both on the
            // calling pool thread. The shared folder menu was created beforehand on the UI thread,
            // so it is only read here.
            int[] imageIndexes = ImageNum(directoryInfo, strThisPC_ShareChildFolders);
            TreeNode tn = new TreeNode(GetPathName(directoryInfo.Name), imageIndexes[0], imageIndexes[1]);
            tn.ContextMenuStrip = getContextMenuStripFolder();
            if (FADConfig.fadConval.FETCHDIR && CheckChild(directoryInfo.FullName))
            {
                tn.Nodes.Add("", DMY_DIR, CONST_TVF_nWaitImage, CONST_TVF_nWaitImage);
            }
            return tn;
        }

        /// <summary>Make the node children match the folders: remove nodes for deleted folders
        /// (and the dummy), insert nodes for new ones in order without touching existing nodes
        /// (their colors and loaded children survive).</summary>
        private void SyncTreeChildren(TreeNode treeNodeCurrent, DirectoryInfo[] directoryInfos, Hashtable strThisPC_ShareChildFolders)
        {
            // Folder names are compared without regard to case when deciding what exists.
            HashSet<string> exists = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DirectoryInfo info in directoryInfos)
            {
                exists.Add(GetPathName(info.Name));
            }
            // Removal runs backwards, so removing a node does not shift the ones still to be
            // visited.
            for (int ptr = treeNodeCurrent.Nodes.Count - 1; ptr >= 0; ptr--)
            {
                TreeNode tn = treeNodeCurrent.Nodes[ptr];
                if (tn.Text == DMY_DIR || !exists.Contains(tn.Text))
                {
                    tn.Remove();
                }
            }
            HashSet<string> present = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (TreeNode tn in treeNodeCurrent.Nodes)
            {
                present.Add(tn.Text);
            }
            foreach (DirectoryInfo info in directoryInfos)
            {
                string strPathName = GetPathName(info.Name);
                if (!present.Contains(strPathName))
                {
                    int pctr = 0;
                    // The insertion point is the first existing node that does not sort before the
                    // new name. For example, with nodes "a" and "c" and a new folder "b", the scan
                    // stops at index 1 and "b" goes between them. CompareTo here is culture-aware
                    // and case-sensitive, unlike the lookups above.
                    while (pctr < treeNodeCurrent.Nodes.Count
                        && treeNodeCurrent.Nodes[pctr].Text.CompareTo(strPathName) < 0)
                    {
                        pctr++;
                    }
                    treeNodeCurrent.Nodes.Insert(pctr, CreateFolderNode(info, strThisPC_ShareChildFolders));
                }
            }
        }

        /// <summary>
        /// Stops and releases the watcher and forgets its node and folder, so the next WatchFolder
        /// creates a new one.
        /// </summary>
        protected void StopWatchFolder()
        {
            // Events are switched off before disposing, so no further callbacks are raised.
            if (m_folderWatcher != null)
            {
                m_folderWatcher.EnableRaisingEvents = false;
                m_folderWatcher.Dispose();
                m_folderWatcher = null;
            }
            m_watchNode = null;
            m_watchFolder = null;
        }

        /// <summary>
        /// Watches the shown folder so that outside changes refresh its tree children and the file
        /// list.
        /// </summary>
        private void WatchFolder(TreeNode node, string strFolder)
        {
            string strPath = LongPath.RemovePrefix(strFolder);
            // The same node and folder keep the running watcher, so repeated loads of one folder
            // do not recreate it.
            if (m_folderWatcher != null && m_watchNode == node
                && string.Equals(m_watchFolder, strPath, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            StopWatchFolder();
            try
            {
                FileSystemWatcher watcher = new FileSystemWatcher(strPath);
                // Only the folder's own entries are watched, matching what the list shows.
                watcher.IncludeSubdirectories = false;
                watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName
                    | NotifyFilters.Size | NotifyFilters.LastWrite;
                watcher.Created += delegate { OnWatchedFolderChanged(); };
                watcher.Deleted += delegate { OnWatchedFolderChanged(); };
                watcher.Changed += delegate { OnWatchedFolderChanged(); };
                watcher.Renamed += delegate { OnWatchedFolderChanged(); };
                // A watcher error is treated like a change, which forces a full reread.
                watcher.Error += delegate { OnWatchedFolderChanged(); };
                watcher.EnableRaisingEvents = true;
                m_folderWatcher = watcher;
                m_watchNode = node;
                m_watchFolder = strPath;
            }
            catch (Exception ex)
            {
                // A folder that cannot be watched is only logged; its list then does not refresh
                // by itself.
                FADLog.Error("WatchFolder: " + strPath, ex);
            }
        }

        /// <summary>
        /// Called on the watcher's threads for every event; it only restarts the debounce timer.
        /// </summary>
        private void OnWatchedFolderChanged()
        {
            try
            {
                // The timer is created and restarted only on the UI thread, by way of BeginInvoke.
                BeginInvoke((MethodInvoker)delegate()
                {
                    if (m_watchTimer == null)
                    {
                        m_watchTimer = new System.Windows.Forms.Timer();
                        m_watchTimer.Interval = 1000;
                        m_watchTimer.Tick += delegate(object sender, EventArgs e)
                        {
                            m_watchTimer.Stop();
                            RefreshWatchedFolder();
                        };
                    }
                    // Stop then Start restarts the one-second wait, so a burst of events gives a
                    // single refresh one second after the last one.
                    m_watchTimer.Stop();
                    m_watchTimer.Start();
                });
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Rereads the watched folder in the background after the debounce wait.
        /// </summary>
        private void RefreshWatchedFolder()
        {
            TreeNode node = m_watchNode;
            string strFolder = m_watchFolder;
            // Nothing happens once another node is selected or the node has left the tree.
            if (node == null || node != m_tvFolders.SelectedNode || node.TreeView == null)
            {
                return;
            }
            // While a load, a navigation or a grid fill is running, the timer is restarted and the
            // refresh tried again a second later.
            if (IsTreeLoading || m_navigateWaitNode != null || m_bDoing_ListDGVAuthority || m_bDoing_DisplayGroupName)
            {
                m_watchTimer.Start();
                return;
            }
            // The path is rebuilt from the node with the long-path fix for the reads below.
            string strFolderFix = GetFullPathFromTreeNodeFix(node.FullPath, true);
            Task.Run(delegate()
            {
                DirectoryInfo[] directoryInfos;
                FileInfo[] fileInfos;
                Hashtable strThisPC_ShareChildFolders;
                try
                {
                    // Folders and files are read and sorted as in CallBackListTree, so the rebuilt
                    // list has the same order. Any error skips the refresh.
                    directoryInfos = new DirectoryInfo(strFolderFix).GetDirectories();
                    fileInfos = new DirectoryInfo(strFolderFix).GetFiles();
                    Array.Sort(directoryInfos, (a, b) => a.Name.CompareTo(b.Name));
                    Array.Sort(fileInfos, (a, b) => string.Compare(a.FullName, b.FullName));
                    strThisPC_ShareChildFolders = ShareFolder.GetThisPC_ShareChildFolders(strFolderFix);
                }
                catch (Exception ex)
                {
                    FADLog.Error("RefreshWatchedFolder: " + strFolder, ex);
                    return;
                }
                try
                {
                    BeginInvoke((MethodInvoker)delegate()
                    {
                        ApplyWatchedFolder(node, strFolderFix, directoryInfos, fileInfos, strThisPC_ShareChildFolders);
                    });
                }
                catch (InvalidOperationException)
                {
                }
            });
        }

        /// <summary>
        /// Merges a reread folder into the tree and rebuilds the list, keeping the user's
        /// selection, focus and scroll position.
        /// </summary>
        private void ApplyWatchedFolder(
            TreeNode node,
            string strFolder,
            DirectoryInfo[] directoryInfos,
            FileInfo[] fileInfos,
            Hashtable strThisPC_ShareChildFolders
        )
        {
            // Checked again because the selection may have changed during the background read.
            if (node != m_watchNode || node != m_tvFolders.SelectedNode)
            {
                return;
            }
            // Selection, focus and scroll position are remembered by name, because the rows are
            // new objects after the rebuild.
            HashSet<string> selectedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (ListViewItem item in GetSelectedFileItems())
            {
                selectedNames.Add(item.Text);
            }
            string focusedName = (m_lvFiles.FocusedItem != null) ? m_lvFiles.FocusedItem.Text : null;
            string topName = (m_lvFiles.TopItem != null) ? m_lvFiles.TopItem.Text : null;
            m_tvFolders.BeginUpdate();
            m_lvFiles.BeginUpdate();
            // m_IsRefreshingFileList marks the selection changes below as made by code.
            m_IsRefreshingFileList = true;
            try
            {
                if (node.Nodes.Count == 1 && node.Nodes[0].Text == DMY_DIR)
                {
                    node.Nodes.Clear();
                }
                SyncTreeChildren(node, directoryInfos, strThisPC_ShareChildFolders);
                InitListViewFiles();
                ListFiles(node, strFolder, directoryInfos, fileInfos, strThisPC_ShareChildFolders);
                ApplyFileListSort();
                for (int ptr = 0; ptr < m_fileListItems.Count; ptr++)
                {
                    string name = m_fileListItems[ptr].Text;
                    if (selectedNames.Contains(name))
                    {
                        m_lvFiles.SelectedIndices.Add(ptr);
                    }
                    if (focusedName != null && string.Equals(name, focusedName, StringComparison.OrdinalIgnoreCase))
                    {
                        m_lvFiles.Items[ptr].Focused = true;
                    }
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("ApplyWatchedFolder: " + strFolder, ex);
            }
            finally
            {
                m_IsRefreshingFileList = false;
                m_lvFiles.EndUpdate();
                m_tvFolders.EndUpdate();
            }
            // A top row that no longer exists leaves the scroll position where the rebuild put it.
            if (topName != null)
            {
                int nIndex = FindFileListIndex(topName);
                if (nIndex >= 0)
                {
                    m_lvFiles.TopItem = m_lvFiles.Items[nIndex];
                }
            }
        }

        /// <summary>
        /// Tree icon numbers of a folder (shared / hidden / normal, colored by its inheritance state).
        /// </summary>
        /// <param name="dfName">directory information</param>
        /// <param name="strThisPC_ShareChildFolders">shared folders of the parent</param>
        /// <returns>icon number array</returns>
        private int[] ImageNum(DirectoryInfo dfName, Hashtable strThisPC_ShareChildFolders)
        {
            // Works like CheckShareType, in three families chosen by share state, then hidden
            // attribute. Shared folders get 11/12, 23/24 or 17/18; hidden folders 9/10, 21/22 or
            // 15/16; others 1/2, 19/20 or 13/14. Each family is in the order fully inherited,
            // explicit rule present, inheritance off. An unreadable ACL leaves both flags false
            // and gives the inheritance-off icon.
            bool bAccessAllow = false;
            bool bAccessDenied = false;
            bool IsDirectory = false;
            AccessRule accessRule;
            if (FADConfig.fadConval.COLORICON)
            {
                try
                {
                    IsDirectory = (dfName.Attributes & FileAttributes.Directory) == FileAttributes.Directory;
                    // A path with pending batch edits is judged from an AccessRuleDGV over the
                    // editing data (batch mode only), so the icon shows the edited state;
                    // otherwise the ACL on disk is read.
                    if (EditingExtensions.HasDiff(m_editing, LongPath.GetFullPathFix(dfName.FullName, IsDirectory)))
                    {
                        AccessRuleDGV dgv = new AccessRuleDGV(dfName.FullName, true, m_dgvACL, m_batchMode ? m_editing : null);
                        if (dgv.AreAccessRulesNotProtected)
                        {
                            bAccessAllow = true;
                            // The edited rule list is tested with IsInheritedForBacth instead of
                            // each rule's IsInherited.
                            for (int rw = 0; rw < dgv.Count; rw++)
                            {
                                //An explicit rule exists
                                if (!dgv.IsInheritedForBacth(dgv[rw]))
                                {
                                    bAccessDenied = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        accessRule = new AccessRule(LongPath.GetFullPathFix(dfName.FullName, IsDirectory), IsDirectory);
                        if (accessRule.AreAccessRulesNotProtected)
                        {
                            bAccessAllow = true;
                            for (int rw = 0; rw < accessRule.Count; rw++)
                            {
                                //An explicit rule exists
                                if (!accessRule[rw].IsInherited)
                                {
                                    bAccessDenied = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (System.Exception)
                {

                }
            }
            else
            {
                bAccessAllow = true;
            }
            int imageIndex = 0;
            int imageIndex2 = 0;
            // The share test uses the folder's display name against the parent's share list.
            if (ShareFolder.IsLocalShareFolder(strThisPC_ShareChildFolders, GetPathName(dfName.Name)))
            {
                if (bAccessAllow)
                {
                    if (bAccessDenied)
                    {
                        imageIndex = CONST_TVF_nFolderShaerImagePartInheritance;
                        imageIndex2 = CONST_TVF_nFolderShaerImageSelectPartInheritance;
                    }
                    else
                    {
                        imageIndex = CONST_TVF_nFolderShaerImage;
                        imageIndex2 = CONST_TVF_nFolderShaerImageSelect;
                    }
                }
                else
                {
                    imageIndex = CONST_TVF_nFolderShaerImageNonInheritance;
                    imageIndex2 = CONST_TVF_nFolderShaerImageSelectNonInheritance;
                }
            }
            else
            {
                if ((dfName.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    if (bAccessAllow)
                    {
                        if (bAccessDenied)
                        {
                            imageIndex = CONST_TVF_nFolderHiddenImagePartInheritance;
                            imageIndex2 = CONST_TVF_nFolderHiddenImageSelectPartInheritance;
                        }
                        else
                        {
                            imageIndex = CONST_TVF_nFolderHiddenImage;
                            imageIndex2 = CONST_TVF_nFolderHiddenImageSelect;
                        }
                    }
                    else
                    {
                        imageIndex = CONST_TVF_nFolderHiddenImageNonInheritance;
                        imageIndex2 = CONST_TVF_nFolderHiddenImageSelectNonInheritance;
                    }
                }
                else
                {
                    if (bAccessAllow)
                    {
                        if (bAccessDenied)
                        {
                            imageIndex = CONST_TVF_nFolderImagePartInheritance;
                            imageIndex2 = CONST_TVF_nFolderImageSelectPartInheritance;
                        }
                        else
                        {
                            imageIndex = CONST_TVF_nFolderImage;
                            imageIndex2 = CONST_TVF_nFolderImageSelect;
                        }
                    }
                    else
                    {
                        imageIndex = CONST_TVF_nFolderImageNonInheritance;
                        imageIndex2 = CONST_TVF_nFolderImageSelectNonInheritance;
                    }
                }
            }
            return new int[2] { imageIndex, imageIndex2 };
        }

        //Returns true if the folder has a subfolder.
        private static bool CheckChild(string filename)
        {
            bool bResCC = false;
            try
            {
                // The trailing backslash makes a bare drive name such as "C:" mean its root
                // instead of its current directory.
                string strDir = filename + @"\";
                // Off Windows a drive is a root such as "/", which already ends in its separator.
                if (filename.EndsWith("/")) strDir = filename;
                DirectoryInfo directoryInfo = new DirectoryInfo(strDir);
                // EnumerateDirectories stops at the first folder, so large folders are not read in
                // full. Access errors are swallowed and give false.
                if (directoryInfo.EnumerateDirectories().FirstOrDefault() != null)
                {
                    bResCC = true;
                }
            }
            catch
            {
            }
            return bResCC;
        }

        //Returns true if the server has shares, or the share has a subfolder.
        private static bool CheckChildSrv(string filename)
        {
            bool bResCC = false;
            try
            {
                // Removes the leading "\\". For example, "\\srv" becomes "srv"; if
                // NetServers.Exists accepts it, the server has children when it has any shares.
                // Otherwise the path is probed as a folder for a first subfolder.
                string strSever = filename.Substring(@"\\".Length);
                if (NetServers.Exists(strSever))
                {
                    NetShares.ShareInfo[] shareinfos = NetShares.Enum(strSever);
                    if (shareinfos != null && shareinfos.Length != 0)
                    {
                        bResCC = true;
                    }
                }
                else
                {
                    if (new DirectoryInfo(filename + @"\").EnumerateDirectories().FirstOrDefault() != null)
                    {
                        bResCC = true;
                    }
                }
            }
            catch
            {
            }
            return bResCC;
        }

        /// <summary>
        /// Empties the file list and rebuilds its four columns: name, size, created and modified.
        /// </summary>
        private void InitListViewFiles()
        {
            // The size goes to zero before the buffer is cleared, so the ListView never asks for a
            // row that is gone.
            m_lvFiles.VirtualListSize = 0;
            m_fileListItems.Clear();
            // Columns are rebuilt each time so their captions follow the current language; their
            // order matches the four sub-items of every row.
            m_lvFiles.Columns.Clear();
            m_lvFiles.Columns.Add(FileAuthorityDesigner.Lib.Messages.Message(354), 150, HorizontalAlignment.Left);
            m_lvFiles.Columns.Add(FileAuthorityDesigner.Lib.Messages.Message(355), 75, HorizontalAlignment.Right);
            m_lvFiles.Columns.Add(FileAuthorityDesigner.Lib.Messages.Message(356), 140, HorizontalAlignment.Left);
            m_lvFiles.Columns.Add(FileAuthorityDesigner.Lib.Messages.Message(357), 140, HorizontalAlignment.Left);

            m_lvFiles.SmallImageList = m_imageListListView;
        }

        /// <summary>
        /// File list in virtual mode: the ListView stores no items, it asks for a row when
        /// painting. Returns false if already initialized.
        /// </summary>
        protected bool InitFileListVirtual()
        {
            if (m_IsInitFileListVirtual)
            {
                return false;
            }
            // The flag is set before the handlers are attached, so a second call never attaches
            // them twice.
            m_IsInitFileListVirtual = true;
            m_lvFiles.RetrieveVirtualItem += delegate(object sender, RetrieveVirtualItemEventArgs e)
            {
                // An index outside the buffer gets a blank four-column row, so the ListView always
                // receives an item.
                if (e.ItemIndex >= 0 && e.ItemIndex < m_fileListItems.Count)
                {
                    e.Item = m_fileListItems[e.ItemIndex];
                }
                else
                {
                    e.Item = new ListViewItem(new string[] { "", "", "", "" });
                }
            };
            // Type-ahead: jump to the first row with the typed prefix.
            m_lvFiles.SearchForVirtualItem += delegate(object sender, SearchForVirtualItemEventArgs e)
            {
                int nCount = m_fileListItems.Count;
                if (!e.IsTextSearch || string.IsNullOrEmpty(e.Text) || nCount == 0)
                {
                    return;
                }
                // The search starts at the requested index and wraps around. For example, with 5
                // rows and start 3, rows 3, 4, 0, 1 and 2 are tried in turn. The prefix match
                // ignores case in the current culture.
                int nStart = (e.StartIndex >= 0 && e.StartIndex < nCount) ? e.StartIndex : 0;
                for (int nPtr = 0; nPtr < nCount; nPtr++)
                {
                    int nIndex = (nStart + nPtr) % nCount;
                    if (m_fileListItems[nIndex].Text.StartsWith(e.Text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        e.Index = nIndex;
                        return;
                    }
                }
            };
            return true;
        }

        /// <summary>
        /// Publish the row count to the virtual ListView.
        /// </summary>
        private void SetFileListSize()
        {
            // Must run after every change to m_fileListItems; until it does, the ListView paints
            // with the old count.
            m_lvFiles.VirtualListSize = m_fileListItems.Count;
        }

        /// <summary>
        /// Rows currently selected in the virtual ListView.
        /// </summary>
        private List<ListViewItem> GetSelectedFileItems()
        {
            List<ListViewItem> items = new List<ListViewItem>();
            // Indices outside the buffer are skipped; they can occur while the size and the buffer
            // are out of step.
            foreach (int nIndex in m_lvFiles.SelectedIndices)
            {
                if (nIndex >= 0 && nIndex < m_fileListItems.Count)
                {
                    items.Add(m_fileListItems[nIndex]);
                }
            }
            return items;
        }

        /// <summary>
        /// Index of the listed row with the given name (case-insensitive), or -1.
        /// </summary>
        private int FindFileListIndex(string strName)
        {
            // A linear scan where the first match wins.
            for (int nPtr = 0; nPtr < m_fileListItems.Count; nPtr++)
            {
                if (string.Equals(m_fileListItems[nPtr].Text, strName, StringComparison.OrdinalIgnoreCase))
                {
                    return nPtr;
                }
            }
            return -1;
        }

        /// <summary>
        /// Wire the file list actions, the column sort and the address bar.
        /// A second call only retranslates the menu.
        /// </summary>
        private void InitFileListActions()
        {
            if (m_IsInitFileListActions)
            {
                // Items are found by the Names the first call gave them, so only their texts
                // change.
                ContextMenuStrip existingMenu = m_lvFiles.ContextMenuStrip;
                if (existingMenu != null)
                {
                    existingMenu.Items["open"].Text = FileAuthorityDesigner.Lib.Messages.Message(10270);
                    existingMenu.Items["explorer"].Text = FileAuthorityDesigner.Lib.Messages.Message(10271);
                    existingMenu.Items["properties"].Text = FileAuthorityDesigner.Lib.Messages.Message(10272);
                    existingMenu.Items["refresh"].Text = FileAuthorityDesigner.Lib.Messages.Message(15);
                    existingMenu.Items["newfolder"].Text = FileAuthorityDesigner.Lib.Messages.Message(10504);
                    existingMenu.Items["rename"].Text = FileAuthorityDesigner.Lib.Messages.Message(10505);
                    existingMenu.Items["delete"].Text = FileAuthorityDesigner.Lib.Messages.Message(10506);
                }
                SetAddressBarCueBanner();
                return;
            }
            m_IsInitFileListActions = true;
            // The address bar is set up only once, together with the menu and the key handlers.
            InitAddressBar();

            // Column header click toggles the sort of the row buffer.
            m_lvFiles.ColumnClick += delegate(object sender, ColumnClickEventArgs e)
            {
                // Each header click toggles the sort for that column, then the buffer is sorted
                // and the sort icon shown.
                m_fileListSorter.Toggle(e.Column);
                ApplyFileListSort();
            };

            // File list shortcut menu.
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(new ToolStripMenuItem(FileAuthorityDesigner.Lib.Messages.Message(10270)) { Name = "open" });
            menu.Items.Add(new ToolStripMenuItem(FileAuthorityDesigner.Lib.Messages.Message(10271)) { Name = "explorer" });
            menu.Items.Add(new ToolStripMenuItem(FileAuthorityDesigner.Lib.Messages.Message(10272)) { Name = "properties" });
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(new ToolStripMenuItem(FileAuthorityDesigner.Lib.Messages.Message(10504)) { Name = "newfolder" });
            menu.Items.Add(new ToolStripMenuItem(FileAuthorityDesigner.Lib.Messages.Message(10505)) { Name = "rename" });
            menu.Items.Add(new ToolStripMenuItem(FileAuthorityDesigner.Lib.Messages.Message(10506)) { Name = "delete" });
            menu.Items.Add(new ToolStripSeparator() { Name = "sepops" });
            menu.Items.Add(new ToolStripMenuItem(FileAuthorityDesigner.Lib.Messages.Message(15)) { Name = "refresh" });
            menu.Opening += delegate(object sender, CancelEventArgs e)
            {
                // The menu acts on the focused row only if that row is also selected; otherwise
                // key stays null and Open is hidden.
                FileListKey key = (m_lvFiles.FocusedItem != null && m_lvFiles.FocusedItem.Selected)
                    ? m_lvFiles.FocusedItem.Tag as FileListKey : null;
                menu.Items["open"].Visible = (key != null) && key.IsDirectory;
                // No file operations in batch editing.
                menu.Items["newfolder"].Visible = !m_batchMode;
                menu.Items["rename"].Visible = !m_batchMode && m_lvFiles.SelectedIndices.Count == 1;
                menu.Items["delete"].Visible = !m_batchMode && m_lvFiles.SelectedIndices.Count >= 1;
                menu.Items["sepops"].Visible = !m_batchMode;
                // The menu does not open when no node or a top node is selected, since neither has
                // a folder path.
                e.Cancel = (m_tvFolders.SelectedNode == null) || (m_tvFolders.SelectedNode.Parent == null);
            };
            menu.ItemClicked += delegate(object sender, ToolStripItemClickedEventArgs e)
            {
                // The menu is closed before acting, so a dialog opened by the action is not
                // covered by it.
                menu.Close();
                ShellActionForFileList(e.ClickedItem.Name);
            };
            m_lvFiles.ContextMenuStrip = menu;

            // BackSpace moves to the parent folder.
            m_lvFiles.KeyDown += new KeyEventHandler(delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Back)
                {
                    GoParentFolder();
                    e.Handled = true;
                }
            });
            // The tree gets the same BackSpace handling, so the key works in either control.
            m_tvFolders.KeyDown += new KeyEventHandler(delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Back)
                {
                    GoParentFolder();
                    e.Handled = true;
                }
            });
        }

        /// <summary>
        /// Apply the current column sort to the row buffer and show the sort icon.
        /// </summary>
        private void ApplyFileListSort()
        {
            try
            {
                // Failures are only logged; the list then keeps its previous order.
                SortFileListItems();
                m_fileListSorter.ShowSortIcon(m_lvFiles);
            }
            catch (Exception ex)
            {
                FADLog.Error("ApplyFileListSort", ex);
            }
        }

        /// <summary>
        /// Sort the row buffer by the current column sort, restoring the selection and
        /// the focus on the rows they belong to.
        /// </summary>
        private void SortFileListItems()
        {
            List<ListViewItem> selected = GetSelectedFileItems();
            ListViewItem focused = m_lvFiles.FocusedItem;
            // The sorter compares ListViewItems. Wrapping it for LINQ's OrderBy, which is a stable
            // sort, keeps equal rows in their previous order.
            IComparer<ListViewItem> comparer = Comparer<ListViewItem>.Create((x, y) => m_fileListSorter.Compare(x, y));
            m_fileListItems = m_fileListItems.OrderBy(x => x, comparer).ToList();
            if (selected.Count > 0 || focused != null)
            {
                // Selection and focus are mapped back by object identity. For example, a row
                // selected at index 4 before sorting and found at index 1 afterwards is selected
                // again at 1.
                Dictionary<ListViewItem, int> nIndexByItem = new Dictionary<ListViewItem, int>(m_fileListItems.Count);
                for (int nPtr = 0; nPtr < m_fileListItems.Count; nPtr++)
                {
                    nIndexByItem[m_fileListItems[nPtr]] = nPtr;
                }
                // The previous flag value is restored, so a sort inside ApplyWatchedFolder keeps
                // that method's refresh flag set.
                bool wasRefreshing = m_IsRefreshingFileList;
                m_IsRefreshingFileList = true;
                try
                {
                    if (selected.Count > 0)
                    {
                        m_lvFiles.SelectedIndices.Clear();
                        foreach (ListViewItem item in selected)
                        {
                            int nIndex;
                            if (nIndexByItem.TryGetValue(item, out nIndex))
                            {
                                m_lvFiles.SelectedIndices.Add(nIndex);
                            }
                        }
                    }
                    int nFocused;
                    if (focused != null && nIndexByItem.TryGetValue(focused, out nFocused))
                    {
                        m_lvFiles.Items[nFocused].Focused = true;
                    }
                }
                finally
                {
                    m_IsRefreshingFileList = wasRefreshing;
                }
            }
            // Invalidate makes the virtual list ask for its rows again in the new order.
            m_lvFiles.Invalidate();
        }

        /// <summary>
        /// Move to the parent folder (BackSpace), not above the top nodes.
        /// </summary>
        protected void GoParentFolder()
        {
            TreeNode node = m_tvFolders.SelectedNode;
            // Parent.Parent must exist, so the move stops at drive and network place level. For
            // example, from "C:\Data" the tree moves to "C:", and from "C:" it stays where it is.
            if (node != null && node.Parent != null && node.Parent.Parent != null)
            {
                m_tvFolders.SelectedNode = node.Parent;
                m_tvFolders.Focus();
            }
        }

        /// <summary>
        /// Address bar: editable, Enter navigates, Escape reverts.
        /// </summary>
        private void InitAddressBar()
        {
            TextBox textBox = m_textBoxOutputFolderPath.TextBoxObject;
            if (textBox == null)
            {
                return;
            }
            // The output path box becomes the address bar: editable, with a normal window
            // background.
            textBox.ReadOnly = false;
            textBox.BackColor = SystemColors.Window;
            // keep the selected tree node visible with the focus away from the tree
            m_tvFolders.HideSelection = false;
            // The cue banner needs a window handle, so it is set now and again whenever the handle
            // is created.
            textBox.HandleCreated += delegate(object sender, EventArgs e)
            {
                SetAddressBarCueBanner();
            };
            SetAddressBarCueBanner();
            textBox.KeyDown += new KeyEventHandler(delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Return)
                {
                    e.SuppressKeyPress = true;
                    // Enter navigates; SuppressKeyPress keeps the key from reaching the
                    // single-line text box.
                    NavigateTo(textBox.Text);
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    e.SuppressKeyPress = true;
                    // Escape puts back the display form of the folder being shown.
                    textBox.Text = TextBoxEx.DisplayText(m_textBoxOutputFolderPath.Text);
                    textBox.SelectAll();
                }
            });
            textBox.Enter += new EventHandler(delegate(object sender, EventArgs e)
            {
                // Select after the mouse click has placed the caret.
                textBox.BeginInvoke((MethodInvoker)delegate()
                {
                    // Deferred so the select-all comes after the mouse click has placed the caret.
                    textBox.SelectAll();
                });
            });

            // A selection started by hand ends any pending address bar navigation.
            m_tvFolders.BeforeSelect += new TreeViewCancelEventHandler(delegate(object sender, TreeViewCancelEventArgs e)
            {
                // Selections made by navigation itself, or of the node it is waiting on, do not
                // cancel it.
                if (!m_navigateSelecting && e.Node != m_navigateWaitNode)
                {
                    NavigateCancel();
                }
            });

            // Without folder prefetch, expanding an unloaded domain server node selects it,
            // which loads its children.
            m_tvFolders.BeforeExpand += new TreeViewCancelEventHandler(delegate(object sender, TreeViewCancelEventArgs e)
            {
                // Without prefetch, a domain server node that still has only its dummy is selected
                // on expand, because selection is what loads its children.
                if (!FADConfig.fadConval.FETCHDIR
                    && e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Text == DMY_DIR)
                {
                    if (IsDomainServersNode(e.Node) || IsDomainServersNode(e.Node.Parent))
                    {
                        m_tvFolders.SelectedNode = e.Node;
                    }
                }
            });
        }

        /// <summary>
        /// Address bar hint text.
        /// </summary>
        private void SetAddressBarCueBanner()
        {
            TextBox textBox = m_textBoxOutputFolderPath.TextBoxObject;
            // Skipped until the handle exists; the HandleCreated hook calls it again then.
            if (textBox != null && textBox.IsHandleCreated)
            {
                UIStyle.SetCueBanner(textBox, Messages.Message(10278), true);
            }
        }

        /// <summary>
        /// Expand the tree to the entered folder: \\server, \\server\share\..., x:\... or a file path.
        /// Does not exist→Message 10277.
        /// </summary>
        protected void NavigateTo(string strInput)
        {
            // Any earlier navigation is dropped first.
            NavigateCancel();
            // The input goes through AuthorityOutput.ToPathText twice, with surrounding quotes
            // trimmed in between. Environment variables are then expanded, the long-path prefix
            // removed and forward slashes turned into the system's separator. For example,
            // "%SystemDrive%/Temp" becomes "C:\Temp" when SystemDrive is C:.
            string strPath = Environment.ExpandEnvironmentVariables(
                AuthorityOutput.ToPathText(AuthorityOutput.ToPathText(strInput).Trim('"')));
            strPath = LongPath.RemovePrefix(strPath).Replace('/', Path.DirectorySeparatorChar);
            if (strPath == "")
            {
                return;
            }
            m_navigateInput = strPath;
            try
            {
                Cursor = Cursors.WaitCursor;
                // Matches a bare server such as "\\srv" or "\\srv\". It has no folder to test, so
                // it skips the existence checks below.
                if (Regex.IsMatch(strPath, @"^\\\\[^\\]+\\?$"))
                {
                    //server alone: a registered network place, or a new one
                    string strServer = strPath.TrimEnd('\\');
                    // With nothing queued, NavigateNext only selects the server node, which lists
                    // its shares.
                    TreeNode treeNode = FindNetworkNode(strServer) ?? AddNetworkNode(strServer, true);
                    m_navigateRest = new Queue<string>();
                    NavigateNext(treeNode);
                    return;
                }
                string strFile = null;
                // A file path is split into its folder and the file name to select once the folder
                // is listed; a path that is neither is reported as not found.
                if (!Directory.Exists(strPath))
                {
                    if (File.Exists(strPath))
                    {
                        strFile = Path.GetFileName(strPath);
                        strPath = Path.GetDirectoryName(strPath);
                    }
                    else
                    {
                        NavigateFailed();
                        return;
                    }
                }
                strPath = strPath.TrimEnd('\\');
                TreeNode root;
                string strRest;
                if (strPath.StartsWith(@"\\"))
                {
                    root = FindNetworkNode(strPath);
                    if (root == null)
                    {
                        //register the share as a new network place
                        string[] parts = strPath.Substring(2).Split('\\');
                        // An unregistered share is added as "\\server\share", built from the first
                        // two path parts.
                        root = AddNetworkNode(@"\\" + parts[0] + @"\" + parts[1], false);
                    }
                    // The rest is what follows the place. For example, place "\\srv\share" and
                    // path "\\srv\share\a\b" leave "\a\b", which is queued as "a" then "b".
                    strRest = strPath.Substring(root.Text.TrimEnd('\\').Length);
                }
                else
                {
                    // Local paths are matched on their first two characters against the drive
                    // nodes. For example, "C:\Users\x" finds the "C:" node and queues "Users" and
                    // "x"; TrimEnd lets a node caption with or without a backslash match. Off
                    // Windows the only root node is "/".
                    string driveRoot = Path.DirectorySeparatorChar == '/' ? "/" : strPath.Substring(0, 2);
                    root = null;
                    foreach (TreeNode treeNode in m_treeNodeMyComputer.Nodes)
                    {
                        if (string.Equals(treeNode.Text.TrimEnd('\\'), driveRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            root = treeNode;
                            break;
                        }
                    }
                    if (root == null)
                    {
                        NavigateFailed();
                        return;
                    }
                    strRest = strPath.Substring(driveRoot.Length);
                }
                m_navigateRest = new Queue<string>(
                    strRest.Split(new char[] { '\\', Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries));
                m_navigateFile = strFile;
                NavigateNext(root);
            }
            catch (Exception ex)
            {
                // Any failure ends the navigation and shows the error.
                FADLog.Error("", ex);
                NavigateCancel();
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The network place that holds the path (the longest match), null if none.
        /// </summary>
        private TreeNode FindNetworkNode(string strPath)
        {
            TreeNode found = null;
            foreach (TreeNode treeNode in m_treeNodeMyNetwork.Nodes)
            {
                string strRoot = treeNode.Text.TrimEnd('\\');
                // A root must equal the path or be followed by a backslash in it, so "\\srv\share"
                // does not claim "\\srv\share2".
                if (string.Equals(strPath, strRoot, StringComparison.OrdinalIgnoreCase)
                    || strPath.StartsWith(strRoot + "\\", StringComparison.OrdinalIgnoreCase))
                {
                    // The longest root wins. For example, with places "\\srv\share" and
                    // "\\srv\share\sub", the path "\\srv\share\sub\x" chooses the second.
                    if (found == null || strRoot.Length > found.Text.TrimEnd('\\').Length)
                    {
                        found = treeNode;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Direct child of a name (dummy children skipped); null while unloaded.
        /// </summary>
        private TreeNode FindChildNode(TreeNode node, string strName)
        {
            foreach (TreeNode treeNode in node.Nodes)
            {
                // Dummy children are skipped, so an unexpanded node returns null and the caller
                // loads it.
                if (treeNode.Text != DMY_DIR && string.Equals(treeNode.Text, strName, StringComparison.OrdinalIgnoreCase))
                {
                    return treeNode;
                }
            }
            return null;
        }

        private void NavigateNext(TreeNode node)
        {
            // Walks the queue through children that already exist. Each match consumes one part
            // and resets the loaded flag for the next level.
            while (m_navigateRest.Count > 0)
            {
                TreeNode child = FindChildNode(node, m_navigateRest.Peek());
                if (child == null)
                {
                    // A miss after the node's children were loaded means the part does not exist.
                    // A first miss instead selects the node to load its children, and
                    // NavigateAfterLoad resumes afterwards.
                    if (m_navigateLoaded)
                    {
                        NavigateFailed();
                    }
                    else
                    {
                        //load the children once, then look again
                        NavigateSelect(node);
                    }
                    return;
                }
                m_navigateRest.Dequeue();
                m_navigateLoaded = false;
                node = child;
            }
            // The last node is selected; its load callback then finishes the navigation.
            NavigateSelect(node);
        }

        private void NavigateSelect(TreeNode node)
        {
            // The wait node is set before the selection, so the load callback recognises it and
            // BeforeSelect lets it pass.
            m_navigateWaitNode = node;
            m_navigateLoaded = false;
            m_navigateSelecting = true;
            try
            {
                // EnsureVisible expands the ancestors so the node can be seen as it is selected.
                node.EnsureVisible();
                if (m_tvFolders.SelectedNode == node)
                {
                    //AfterSelect does not refire on the same node: load its children directly
                    ExecutetvFolders(node);
                }
                else
                {
                    m_tvFolders.SelectedNode = node;
                }
            }
            finally
            {
                m_navigateSelecting = false;
            }
        }

        /// <summary>
        /// The pending node has children now: continue the path.
        /// </summary>
        private void NavigateAfterLoad(TreeNode node)
        {
            // Stale callbacks, for another node or after a cancel, are ignored.
            if (node == null || node != m_navigateWaitNode || m_navigateRest == null)
            {
                return;
            }
            m_navigateWaitNode = null;
            if (m_navigateRest.Count > 0)
            {
                // The node's children are loaded now, so a further miss at this level is a real
                // failure.
                m_navigateLoaded = true;
                NavigateNext(node);
                return;
            }
            node.Expand();
            if (!string.IsNullOrEmpty(m_navigateFile))
            {
                // For a file target the row is selected, focused and scrolled into view, and the
                // list gets the focus.
                int nIndex = FindFileListIndex(m_navigateFile);
                if (nIndex >= 0)
                {
                    m_lvFiles.SelectedIndices.Clear();
                    m_lvFiles.SelectedIndices.Add(nIndex);
                    m_lvFiles.Items[nIndex].Focused = true;
                    m_lvFiles.EnsureVisible(nIndex);
                    m_lvFiles.Focus();
                }
            }
            // State is cleared at the end, so later loads of the node are not taken for
            // navigation.
            NavigateCancel();
        }

        private void NavigateFailed()
        {
            // The input is read before NavigateCancel. The address bar then gets the focus back
            // with its text selected for correction.
            string strInput = m_navigateInput;
            NavigateCancel();
            MessageDialog.Show(this, Messages.Message(10277) + Environment.NewLine + strInput, Text,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            TextBox textBox = m_textBoxOutputFolderPath.TextBoxObject;
            if (textBox != null)
            {
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        private void NavigateCancel()
        {
            // m_navigateInput is left alone; each NavigateTo sets it anew.
            m_navigateRest = null;
            m_navigateFile = null;
            m_navigateWaitNode = null;
            m_navigateLoaded = false;
        }

        #region "action"
        /// <summary>
        /// File list shortcut menu action. The target is the focused row if it is selected,
        /// otherwise the folder being displayed.
        /// </summary>
        private void ShellActionForFileList(string strAction)
        {
            try
            {
                // Refresh, Open and the file operations are handled first; the remaining actions
                // are Explorer and Properties.
                if (strAction == "refresh")
                {
                    refreshTree();
                    return;
                }
                else if (strAction == "open")
                {
                    lvFiles_Enter_Sub(m_lvFiles);
                    return;
                }
                else if (strAction == "newfolder" || strAction == "rename" || strAction == "delete")
                {
                    FileOperationForFileList(strAction);
                    return;
                }

                string strPathFix;
                bool IsDirectory;
                ListViewItem focusedItem = (m_lvFiles.FocusedItem != null && m_lvFiles.FocusedItem.Selected)
                    ? m_lvFiles.FocusedItem : null;
                if (focusedItem != null)
                {
                    FileListKey key = focusedItem.Tag as FileListKey;
                    IsDirectory = (key != null) && key.IsDirectory;
                    // The item path is the selected node's path plus the row name, with the
                    // long-path fix for a file or a folder.
                    strPathFix = GetFullPathFromTreeNodeFix(m_tvFolders.SelectedNode.FullPath + @"\" + focusedItem.Text, IsDirectory);
                }
                else
                {
                    IsDirectory = true;
                    strPathFix = GetFullPathFromTreeNodeFix(m_tvFolders.SelectedNode.FullPath, true);
                }

                RunShellAction(strAction, strPathFix, IsDirectory);
            }
            catch (Exception ex)
            {
                FADLog.Error("ShellActionForFileList", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Create folder, rename, delete from the file list shortcut menu. New folders are
        /// created in the displayed folder; rename and delete act on the selected rows.
        /// </summary>
        private void FileOperationForFileList(string strAction)
        {
            // Refused in batch mode with a message.
            if (m_batchMode)
            {
                MessageDialog.Show(this, Messages.Message(10513), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string strPathFix = GetFullPathFromTreeNodeFix(m_tvFolders.SelectedNode.FullPath, true);
            bool refresh = false;
            if (strAction == "newfolder")
            {
                FileOperations.CreateFolder(this, strPathFix);
                refresh = true;
            }
            else if (strAction == "rename")
            {
                // Rename acts on the first selected row; the menu offers it only when exactly one
                // row is selected.
                ListViewItem item = GetSelectedFileItems()[0];
                FileListKey key = item.Tag as FileListKey;
                bool IsDirectory = (key != null) && key.IsDirectory;
                FileOperations.Rename(this, GetFullPathFromTreeNodeFix(m_tvFolders.SelectedNode.FullPath + @"\" + item.Text, IsDirectory), IsDirectory);
                refresh = true;
            }
            else if (strAction == "delete")
            {
                List<KeyValuePair<string, bool>> targets = new List<KeyValuePair<string, bool>>();
                foreach (ListViewItem item in GetSelectedFileItems())
                {
                    FileListKey key = item.Tag as FileListKey;
                    bool IsDirectory = (key != null) && key.IsDirectory;
                    targets.Add(new KeyValuePair<string, bool>(GetFullPathFromTreeNodeFix(m_tvFolders.SelectedNode.FullPath + @"\" + item.Text, IsDirectory), IsDirectory));
                }
                // Delete reports whether anything changed, and the tree is refreshed only then;
                // create and rename always refresh.
                refresh = FileOperations.Delete(this, targets);
            }
            if (refresh)
            {
                refreshTree();
            }
        }

        //Tree shortcut menu action (explorer and properties)
        private void ShellActionForTree(string strAction)
        {
            try
            {
                TreeNode treeNode = m_tvFolders.SelectedNode;
                // Top nodes have no folder path, so nothing runs for them.
                if (treeNode == null || treeNode.Parent == null)
                {
                    return;
                }
                RunShellAction(strAction, GetFullPathFromTreeNodeFix(treeNode.FullPath, true), true);
            }
            catch (Exception ex)
            {
                FADLog.Error("ShellActionForTree", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        //Opens Explorer or the properties dialog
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

        #region "Create a file list"
        /// <summary>
        /// Build the file list rows: the folders (in parallel), then the files with icons
        /// colored by their inheritance state.
        /// </summary>
        private void ListFiles(TreeNode treeNodeCurrent, string strFolder, DirectoryInfo[] directoryInfos, FileInfo[] fileInfos, Hashtable strThisPC_ShareChildFolders)
        {
            try
            {
                // SelectedImageIndex 0 is the My Computer node, which has no file list.
                if (treeNodeCurrent.SelectedImageIndex != CONST_TVF_nMyComputerImageSelect)
                {
                    try
                    {
                        if (directoryInfos != null)
                        {
                            ListViewItem[] lvuff = new ListViewItem[directoryInfos.Length];
                            // Folder rows are built in parallel by up to four threads, each
                            // reading its folder's ACL. The results are stored by index, so the
                            // sorted order survives.
                            Parallel.For(0, directoryInfos.Length, new ParallelOptions { MaxDegreeOfParallelism = 4 }, pctr =>
                            {
                                bool IsAccessRuleAutholization = false;
                                bool IsAccessRuleAutholizationRemove = false;
                                AccessRule accessRule = null;
                                string[] strSubItems = new string[] {
                                    GetPathName(directoryInfos[pctr].Name),
                                    "",
                                    FormatDate(directoryInfos[pctr].CreationTime),
                                    FormatDate(directoryInfos[pctr].LastWriteTime)
                                };
                                ListViewItem listViewItem = new ListViewItem(strSubItems, 0);
                                // The tag carries raw values for the column sorter, with size -1
                                // for folders.
                                listViewItem.Tag = new FileListKey { IsDirectory = true, Size = -1, Created = directoryInfos[pctr].CreationTime, Modified = directoryInfos[pctr].LastWriteTime };
                                IsAccessRuleAutholization = false;
                                IsAccessRuleAutholizationRemove = false;
                                if (FADConfig.fadConval.COLORICON)
                                {
                                    try
                                    {
                                        if (EditingExtensions.HasDiff(m_editing, LongPath.GetFullPathFix(directoryInfos[pctr].FullName, true)))
                                        {
                                            AccessRuleDGV dgv = new AccessRuleDGV(directoryInfos[pctr].FullName, true, m_dgvACL, m_batchMode ? m_editing : null);
                                            if (dgv.AreAccessRulesNotProtected)
                                            {
                                                IsAccessRuleAutholization = true;
                                                for (int rw = 0; rw < dgv.Count; rw++)
                                                {
                                                    if (!dgv.IsInheritedForBacth(dgv[rw]))
                                                    {
                                                        IsAccessRuleAutholizationRemove = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            accessRule = new AccessRule(LongPath.GetFullPathFix(directoryInfos[pctr].FullName, true), true);
                                            if (accessRule.AreAccessRulesNotProtected)
                                            {
                                                IsAccessRuleAutholization = true;
                                                for (int rw = 0; rw < accessRule.Count; rw++)
                                                {
                                                    if (!accessRule[rw].IsInherited)
                                                    {
                                                        IsAccessRuleAutholizationRemove = true;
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
                                    IsAccessRuleAutholization = true;
                                }
                                // Folder rows use list icons by share state, then hidden
                                // attribute: shared 3, 9 or 6; hidden 2, 8 or 5; others 0, 7 or 4.
                                // Each group is in the order fully inherited, explicit rule
                                // present, inheritance off.
                                if (ShareFolder.IsLocalShareFolder(strThisPC_ShareChildFolders, strSubItems[0]))
                                {
                                    if (IsAccessRuleAutholization)
                                    {
                                        if (IsAccessRuleAutholizationRemove)
                                        {
                                            listViewItem.ImageIndex = CONST_LVF_nFolderShaerImagePartInheritance;
                                        }
                                        else
                                        {
                                            listViewItem.ImageIndex = CONST_LVF_nFolderShaerImage;
                                        }
                                    }
                                    else
                                    {
                                        listViewItem.ImageIndex = CONST_LVF_nFolderShaerImageNonInheritance;
                                    }
                                }
                                else if ((directoryInfos[pctr].Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                                {
                                    if (IsAccessRuleAutholization)
                                    {
                                        if (IsAccessRuleAutholizationRemove)
                                        {
                                            listViewItem.ImageIndex = CONST_LVF_nFolderHiddenImagePartInheritance;
                                        }
                                        else
                                        {
                                            listViewItem.ImageIndex = CONST_LVF_nFolderHiddenImage;
                                        }
                                    }
                                    else
                                    {
                                        listViewItem.ImageIndex = CONST_LVF_nFolderHiddenImageNonInheritance;
                                    }
                                }
                                else
                                {
                                    if (IsAccessRuleAutholization)
                                    {
                                        if (IsAccessRuleAutholizationRemove)
                                        {
                                            listViewItem.ImageIndex = CONST_LVF_nFolderImagePartInheritance;
                                        }
                                        else
                                        {
                                            listViewItem.ImageIndex = CONST_LVF_nFolderImage;
                                        }
                                    }
                                    else
                                    {
                                        listViewItem.ImageIndex = CONST_LVF_nFolderImageNonInheritance;
                                    }
                                }
                                lvuff[pctr] = listViewItem;
                            });

                            // Folder rows come first in the buffer, ahead of the files.
                            m_fileListItems.AddRange(lvuff);
                        }

                        //Files
                        if (fileInfos != null)
                        {
                            ListViewItem[] lvuff = new ListViewItem[fileInfos.Length];
                            // Files are handled in order on this thread, since each one may add an
                            // icon to the shared image list.
                            for (int pctr = 0; pctr < fileInfos.Length; pctr++)
                            {
                                bool IsAccessRuleAutholization = false;
                                bool IsAccessRuleAutholizationRemove = false;
                                bool IsFileAttributes_Hidden = false;
                                AccessRule accessRule = null;
                                string[] strSubItems = new string[] {
                                    fileInfos[pctr].Name,
                                    FormatSize(fileInfos[pctr].Length),
                                    FormatDate(fileInfos[pctr].CreationTime),
                                    FormatDate(fileInfos[pctr].LastWriteTime)
                                };
                                ListViewItem listViewItem = new ListViewItem(strSubItems, 0);
                                listViewItem.Tag = new FileListKey { IsDirectory = false, Size = fileInfos[pctr].Length, Created = fileInfos[pctr].CreationTime, Modified = fileInfos[pctr].LastWriteTime };

                                IsAccessRuleAutholization = false;
                                IsAccessRuleAutholizationRemove = false;
                                if (FADConfig.fadConval.COLORICON)
                                {
                                    try
                                    {
                                        if (EditingExtensions.HasDiff(m_editing, LongPath.GetFullPathFix(fileInfos[pctr].FullName, false)))
                                        {
                                            AccessRuleDGV dgv = new AccessRuleDGV(fileInfos[pctr].FullName, false, m_dgvACL, m_batchMode ? m_editing : null);
                                            if (dgv.AreAccessRulesNotProtected)
                                            {
                                                IsAccessRuleAutholization = true;
                                                for (int rw = 0; rw < dgv.Count; rw++)
                                                {
                                                    if (!dgv.IsInheritedForBacth(dgv[rw]))
                                                    {
                                                        IsAccessRuleAutholizationRemove = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            accessRule = new AccessRule(LongPath.GetFullPathFix(fileInfos[pctr].FullName, false), false);
                                            if (accessRule.AreAccessRulesNotProtected)
                                            {
                                                IsAccessRuleAutholization = true;
                                                for (int rw = 0; rw < accessRule.Count; rw++)
                                                {
                                                    if (!accessRule[rw].IsInherited)
                                                    {
                                                        IsAccessRuleAutholizationRemove = true;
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
                                    IsAccessRuleAutholization = true;
                                }
                                IsFileAttributes_Hidden = (fileInfos[pctr].Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;

                                // The icon is cached per extension and state.
                                string strExtension = "";
                                // Extensions are lower-cased, so ".TXT" and ".txt" share one icon;
                                // files without an extension use NO_EXTENTION.
                                if (fileInfos[pctr].Extension == "")
                                {
                                    strExtension = NO_EXTENTION;
                                }
                                else
                                {
                                    strExtension = fileInfos[pctr].Extension.ToLower();
                                }
                                try
                                {
                                    // The cache key is the extension plus the three flags as text.
                                    // For example, a hidden .txt file with inheritance on and an
                                    // explicit rule uses ".txtTrueTrueTrue". Its icon is made once
                                    // and reused for later files with the same key.
                                    if (!m_imageListListView.Images.ContainsKey((strExtension) + (IsAccessRuleAutholization.ToString() + IsAccessRuleAutholizationRemove.ToString() + IsFileAttributes_Hidden.ToString())))
                                    {
                                        Icon ico;
                                        if (strExtension == NO_EXTENTION)
                                        {
                                            // With no extension, or when the shell has no icon for
                                            // it, image 1 of the list is turned into an icon and
                                            // used as the base.
                                            System.Drawing.Image myImage = m_lvFiles.SmallImageList.Images[1];
                                            using (Bitmap myBmp = new Bitmap(myImage, new Size(myImage.Width, myImage.Height)))
                                            {
                                                ico = ShellIcons.FromBitmap(myBmp);
                                            }
                                        }
                                        else
                                        {
                                            ico = ShellIcons.ByExtension(strExtension);
                                            if (ico == null)
                                            {
                                                System.Drawing.Image myImage = m_lvFiles.SmallImageList.Images[1];
                                                using (Bitmap myBmp = new Bitmap(myImage, new Size(myImage.Width, myImage.Height)))
                                                {
                                                    ico = ShellIcons.FromBitmap(myBmp);
                                                }
                                            }
                                        }

                                        // Marker flags for MakeFileIcon: hidden files get 4, 2 or
                                        // 6. Visible files get 3 with an explicit rule and 5 with
                                        // inheritance off, and a visible file with only inherited
                                        // rules keeps the shell icon.
                                        if (IsFileAttributes_Hidden)
                                        {
                                            if (IsAccessRuleAutholization)
                                            {
                                                if (IsAccessRuleAutholizationRemove)
                                                {
                                                    ico = MakeFileIcon(ico, 4);
                                                }
                                                else
                                                {
                                                    ico = MakeFileIcon(ico, 2);
                                                }
                                            }
                                            else
                                            {
                                                ico = MakeFileIcon(ico, 6);
                                            }
                                        }
                                        else
                                        {
                                            if (IsAccessRuleAutholization)
                                            {
                                                if (IsAccessRuleAutholizationRemove)
                                                {
                                                    ico = MakeFileIcon(ico, 3);
                                                }
                                            }
                                            else
                                            {
                                                ico = MakeFileIcon(ico, 5);
                                            }
                                        }

                                        m_imageListListView.Images.Add((strExtension) + (IsAccessRuleAutholization.ToString() + IsAccessRuleAutholizationRemove.ToString() + IsFileAttributes_Hidden.ToString()), ico);
                                    }
                                    listViewItem.ImageKey = (strExtension) + (IsAccessRuleAutholization.ToString() + IsAccessRuleAutholizationRemove.ToString() + IsFileAttributes_Hidden.ToString());
                                    // The index is looked up from the key, so the row's image
                                    // follows the cache entry.
                                    listViewItem.ImageIndex = this.m_imageListListView.Images.IndexOfKey(listViewItem.ImageKey);
                                }
                                catch (Exception ex)
                                {
                                    FADLog.Error("", ex);
                                    // Any icon failure falls back to image 1.
                                    listViewItem.ImageIndex = CONST_LVF_nUnknown;
                                }
                                lvuff[pctr] = listViewItem;
                            }

                            m_fileListItems.AddRange(lvuff);
                        }
                    }
                    catch (Exception ex)
                    {
                        string strMessage =
                            Messages.Message(351)
                            + Environment.NewLine
                            + Messages.Message(352) + treeNodeCurrent.Text.ToString() + ", PG=ListFiles 1)";

                        FADLog.Error(strMessage, ex);
                        MessageDialog.Show(this, strMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            finally
            {
                // The row count is published even on failure, so the ListView matches the buffer.
                SetFileListSize();
            }
        }

        private static Icon MakeFileIcon(Icon ico, int flg)
        {
            // Returns a copy of the icon with every pixel averaged with a marker color chosen by
            // flg; the input icon is not changed. Flag 1 leaves the marker at zero, and any
            // unlisted flag uses opaque white.
            Icon icoR = ico;
            uint nPixSrc;
            uint nPixModify;
            uint nPix = 0;

            // Marker color blended into the icon
            switch (flg)
            {
                case 2:
                    {
                        nPix = 0xFF000000;
                        break;
                    }
                case 3:
                    {
                        nPix = 0xFF66CDAA;
                        break;
                    }
                case 4:
                    {
                        nPix = 0xFF008080;
                        break;
                    }
                case 5:
                    {
                        nPix = 0xFFFF7F50;
                        break;
                    }
                case 6:
                    {
                        nPix = 0xFF8B0000;
                        break;
                    }
                case 1:
                    {
                        break;
                    }
                default:
                    {
                        nPix = 0xFFFFFFFF;
                        break;
                    }
            }

            // A separate bitmap is made so LockBits can write to it.
            Bitmap bmp = new Bitmap(ico.ToBitmap());
            try
            {
                // In 32-bit ARGB format each row holds exactly width times 4 bytes, so one array
                // covers the image, with every pixel stored as blue, green, red, alpha.
                System.Drawing.Imaging.BitmapData bmpdt = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                byte[] pixel = new byte[bmp.Width * bmp.Height * 4];
                Marshal.Copy(bmpdt.Scan0, pixel, 0, pixel.Length);

                for (int nPtr = 0; nPtr < pixel.Length; nPtr = nPtr + 4)
                {
                    // Average of the pixel and the marker color, per channel
                    nPixSrc = ((uint)pixel[nPtr + 3] << 24) + ((uint)pixel[nPtr + 2] << 16) + ((uint)pixel[nPtr + 1] << 8) + pixel[nPtr];
                    // The bytes are packed into one ARGB word, and all four channels are averaged
                    // at once without carries between them: the low bit of each is dropped before
                    // halving and added back when both had it. For example, 0x80 and 0x40 give
                    // 0x40 + 0x20 + 0 = 0x60, and 0x03 and 0x01 give 0x02. A transparent pixel
                    // mixed with an opaque marker gets alpha 0x7F.
                    nPixModify = ((nPixSrc & 0xFEFEFEFE) >> 1) + ((nPix & 0xFEFEFEFE) >> 1) + (nPixSrc & nPix & 0x01010101);
                    pixel[nPtr] = (byte)(nPixModify);
                    pixel[nPtr + 1] = (byte)(nPixModify >> 8);
                    pixel[nPtr + 2] = (byte)(nPixModify >> 16);
                    pixel[nPtr + 3] = (byte)(nPixModify >> 24);
                }

                Marshal.Copy(pixel, 0, bmpdt.Scan0, pixel.Length);
                bmp.UnlockBits(bmpdt);

                // The icon is built from the tinted bitmap before the finally block disposes it.
                icoR = ShellIcons.FromBitmap(bmp);
            }
            finally
            {
                if (bmp != null)
                    bmp.Dispose();
            }

            return icoR;
        }
        #endregion

        #region "Access control list"
        // Toggling ScrollBars resets the grid's scroll range after its rows were replaced.
        private void RefreshDgvACLScrollbar()
        {
            m_dgvACL.ScrollBars = ScrollBars.None;
            m_dgvACL.ScrollBars = ScrollBars.Both;
        }

        /// <summary>
        /// Empties the grid and resets the tab to its no-item state.
        /// </summary>
        private void InitDGVAuthority()
        {
            // Clearing m_accessRule makes IsDoingList true, so the grid handlers ignore the rows
            // being removed.
            m_accessRule = null;

            //Clear DataGridview
            for (int intCtrl = m_dgvACL.Rows.Count, nRow = 0; nRow < intCtrl; nRow++)
                m_dgvACL.Rows.RemoveAt(0);

            // Disables the buttons and clears the saved Add state, since there is nothing to act
            // on.
            EnabledButtons(false);

            // Both path boxes are emptied; the error path of dgv_ListDGVAuthority saves and
            // restores them around this call.
            m_textBoxAutholityFolderPath.Text = "";
            m_textBoxOutputFolderPath.Text = "";

            m_labelBatchEditing.Visible = false;
        }

        #region "dgv_ListDGVAuthority....."
        /// <summary>
        /// Shows the access control of a folder or file in the grid.
        /// </summary>
        /// <param name="strFullPathFix"></param>
        protected void dgv_ListDGVAuthority(string strFullPathFix)
        {
            Cursor = Cursors.WaitCursor;

            // Raised until the end of the method, so IsDoingList keeps the cell handlers quiet
            // while the rows are built.
            m_bDoing_ListDGVAuthority = true;

            // The buttons stay disabled for the whole load; the end of the method re-enables them
            // only if a rule set was built.
            m_buttonAutholityAddBuff = false;
            EnableSplitContainerAutolity(false);

            // Batch-edit marker: on only while the shown item has unsaved batch edits.
            m_labelBatchEditing.Visible = false;
            try
            {
                m_textBoxAutholityFolderPath.Text = strFullPathFix;

                bool IsDirectory;
                // Anything that is not an existing directory, including a missing path, is handled
                // as a file.
                IsDirectory = Directory.Exists(strFullPathFix);

                // The marker shows only in batch mode, for an item with pending edits.
                m_labelBatchEditing.Visible = m_batchMode && EditingExtensions.HasDiff(m_editing, strFullPathFix);

                if (IsDirectory)
                {
                    m_textBoxOutputFolderPath.Text = strFullPathFix;
                }
                else
                {
                    // For a file, the address bar shows its parent folder with the long-path fix
                    // applied.
                    m_textBoxOutputFolderPath.Text = LongPath.GetFullPathFix(Path.GetDirectoryName(strFullPathFix), true);
                }

                // An edited item's node is marked crimson: the selected node if there is one,
                // otherwise the node found by path.
                if (m_labelBatchEditing.Visible)
                {
                    if (m_tvFolders.SelectedNode != null)
                        setSelectedNodeColor(m_tvFolders.SelectedNode);
                    else
                        setNodeColor(m_textBoxOutputFolderPath.Text);
                }

                // The Apply onto items must match the item type before the rows fill the combo
                // cells.
                AdjustComboboxclumnApplyOnto(IsDirectory);
                if (IsDirectory)
                {
                    m_IsDirectory = true;
                    m_dgvACL.Columns[m_COLUMN_ApplyOnto].ReadOnly = false;
                    m_dgvACL.Columns[m_COLUMN_ApplyOnto].CellTemplate.Style.BackColor = Color.Empty;
                    m_dgvACL.Columns[m_COLUMN_IsDeleteSubdirectoriesAndFiles].ReadOnly = false;
                    m_dgvACL.Columns[m_COLUMN_IsDeleteSubdirectoriesAndFiles].CellTemplate.Style.BackColor = Color.Empty;
                }
                else
                {
                    // A file has no "apply onto" and no "delete subfolders and files".
                    m_IsDirectory = false;
                    m_dgvACL.Columns[m_COLUMN_ApplyOnto].ReadOnly = true;
                    m_dgvACL.Columns[m_COLUMN_ApplyOnto].CellTemplate.Style.BackColor = UIStyle.GridReadOnlyBack;
                    m_dgvACL.Columns[m_COLUMN_IsDeleteSubdirectoriesAndFiles].ReadOnly = true;
                    m_dgvACL.Columns[m_COLUMN_IsDeleteSubdirectoriesAndFiles].CellTemplate.Style.BackColor = UIStyle.GridReadOnlyBack;
                }

                // In batch mode the grid is built over the editing data, so it shows the edited
                // rules instead of the disk.
                m_accessRule = new AccessRuleDGV(strFullPathFix, IsDirectory, m_dgvACL, m_batchMode ? m_editing : null);

                // Checked means inheritance is on. While m_bDoing_ListDGVAuthority is raised, the
                // change handler treats this as a load and does nothing.
                m_checkAreAccessRulesProtected.Checked = m_accessRule.AreAccessRulesNotProtected;
                if (FADConfig.fadConval.OwnerSettingDisplay)
                {
                    SetOwnerLabel(m_accessRule.Owner.ToString());
                }

                // A rule order that is not canonical is reported once and then reordered with
                // CanonicalizeDacl.
                if (!m_accessRule.AreAccessRulesCanonical())
                {
                    string strMsg = Messages.Message(366);
                    MessageDialog.Show(this, strMsg, Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    m_accessRule.CanonicalizeDacl();
                }

                if (m_batchMode && m_accessRule != null)
                {
                    // The rules read before the last edit of the same item are checked.
                    List<FileSystemAccessRule> arc = (m_prevAccessRule != null && m_prevAccessRule.fullPath == m_accessRule.GetFullPath()) ? m_prevAccessRule.arc : m_accessRule.HavingRuleList();
                    // In batch mode the current user must keep access under the rules. If not,
                    // inheritance on makes the load fail with a message naming a folder or a file;
                    // with inheritance off, an owner (with owner display on) only gets a warning
                    // and the grid is still shown.
                    if (CurrentUser.HasAccessAuthority(arc) == false)
                    {
                        if (m_accessRule.AreAccessRulesNotProtected)
                        {
                            string sz = "";
                            if (IsDirectory)
                                sz = Messages.Message(10060);
                            else
                                sz = Messages.Message(10061);
                            throw new Exception(sz);
                        }
                        else
                        {
                            if (FADConfig.fadConval.OwnerSettingDisplay && CurrentUser.AreYouOwner(m_accessRule.Owner))
                            {
                                string strTmp = Messages.Message(1087) + " " + strFullPathFix + Messages.Message(10062);
                                Exception ex2 = new Exception(strTmp);
                                string strMessage = ex2.Message + Environment.NewLine + Messages.Message(352) + strFullPathFix + ", PG=dgv_ListDGVAuthority)";
                                Dispatcher.Invoke(this, (MethodInvoker)delegate()
                                {
                                    CallBackErrorDetail(strMessage, MessageBoxIcon.Warning, ex2);
                                });
                            }
                        }
                    }
                }

                // The rows are written only after the checks above have passed.
                m_accessRule.ListDGV();

                EnabledButtons(true);

                // Account names are resolved in the background and written in later by
                // CallBackDisplayGroupOrUser_Sub.
                ThreadDisplayGroupOrUser();

                // The snapshot is what the next batch load of the same path checks against.
                m_prevAccessRule = new ShadowAccessRule(m_accessRule.GetFullPath(), m_accessRule.HavingRuleList());
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                string strMessage = ex.Message + Environment.NewLine + Messages.Message(352) + strFullPathFix + ", PG=dgv_ListDGVAuthority)";
                FADLog.Error(strMessage, ex);
                //
                string backButtonAutholityFolderPath = m_textBoxAutholityFolderPath.Text;
                string backButtonAutholityOutputFolderPath = m_textBoxOutputFolderPath.Text;
                //
                InitDGVAuthority();
                //
                m_textBoxAutholityFolderPath.Text = backButtonAutholityFolderPath;
                m_textBoxOutputFolderPath.Text = backButtonAutholityOutputFolderPath;
                MessageDialog.Show(this, strMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            m_bDoing_ListDGVAuthority = false;

            // The Delete button follows the current row once the flag is down.
            EnabledDisabled_buttonAutholityDelete_RowStatus();

            RefreshDgvACLScrollbar();

            // A loaded item gets Add and the saved states back. Commit and Reload start off
            // because nothing is edited yet, and Replace child is on for a folder.
            if (m_accessRule != null)
            {
                m_buttonAutholityAddBuff = true;
                EnableSplitContainerAutolity(true);
                Enabled_CommitAndRelaodAndReplaceChildButton(false);
            }
            // Unsaved batch edits can be discarded with Reload.
            if (m_labelBatchEditing.Visible)
            {
                // With batch edits pending, Reload stays available so they can be discarded.
                m_buttonAutholityReload.Enabled = true;
            }

            Cursor = Cursors.Default;
        }

        protected void dgvACL_CurrentCellDirtyStateChanged_Sub(object sender, System.EventArgs e)
        {
            // Any uncommitted cell edit counts as a change to commit.
            Enabled_CommitAndRelaodAndReplaceChildButton(true);
        }

        protected void Enabled_CommitAndRelaodAndReplaceChildButton(bool bEnabled)
        {
            // Each state is copied into its Buff field, so EnableSplitContainerAutolity(true)
            // brings it back after a disable.
            m_buttonAutholityCommit.Enabled = bEnabled;
            m_buttonAutholityCommitBuff = m_buttonAutholityCommit.Enabled;
            m_buttonAutholityReload.Enabled = bEnabled;
            m_buttonAutholityReloadBuff = m_buttonAutholityReload.Enabled;

            // For a folder, Replace child is the inverse of Commit: it is offered only while
            // nothing is pending. A file never gets it.
            if (m_IsDirectory == true)
            {
                m_buttonAutholityReplaceChild.Enabled = !bEnabled;
                m_buttonAutholityReplaceChildBuff = m_buttonAutholityReplaceChild.Enabled;
            }
            else
            {
                m_buttonAutholityReplaceChild.Enabled = false;
                m_buttonAutholityReplaceChildBuff = m_buttonAutholityReplaceChild.Enabled;
            }
        }

        /// <summary>
        /// Opens a folder row of the list in the tree, like double-clicking a folder.
        /// </summary>
        protected void lvFiles_Enter_Sub(object sender)
        {
            try
            {
                ListView listview = (ListView)sender;
                if (listview.FocusedItem == null)
                {
                    return;
                }

                string strTextFix = listview.FocusedItem.Text;
                // Only folder rows, recognised by the nine folder icon indices ListFiles assigns,
                // are opened, by selecting the tree child with the same name.
                TreeNode treeNodeCurrent = m_tvFolders.SelectedNode;
                //Folder icons: select the folder in the tree.
                if (new int[] { CONST_LVF_nFolderHiddenImage, CONST_LVF_nFolderHiddenImageNonInheritance, CONST_LVF_nFolderHiddenImagePartInheritance, CONST_LVF_nFolderImage, CONST_LVF_nFolderImageNonInheritance, CONST_LVF_nFolderImagePartInheritance, CONST_LVF_nFolderShaerImage, CONST_LVF_nFolderShaerImageNonInheritance, CONST_LVF_nFolderShaerImagePartInheritance }.Where(x => listview.FocusedItem.ImageIndex.Equals(x)).Count() > 0)
                {
                    for (int intCtrl = treeNodeCurrent.Nodes.Count, nNode = 0; nNode < intCtrl; nNode++)
                    {
                        if (strTextFix == treeNodeCurrent.Nodes[nNode].Text)
                        {
                            m_tvFolders.SelectedNode = treeNodeCurrent.Nodes[nNode];
                            // ExecutetvFolders returns at once while the flag is set during the
                            // focus change.
                            m_Skip_ExecutetvFolders = true;
                            m_tvFolders.Focus();
                            m_Skip_ExecutetvFolders = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Click, Space and double click all go to ControlCell, which toggles the clicked right or
        /// flag.
        /// </summary>
        protected void dgvACL_Click_Sub(object sender, EventArgs e)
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

        protected void dgvACL_CellContentClick_Sub(object sender, DataGridViewCellEventArgs e)
        {
            if (m_dgvACL.CurrentCell == null)
            {
                return;
            }
            //Account name clicked: show the account's properties.
            if (m_dgvACL.CurrentCell.ColumnIndex == m_COLUMN_AccountNameDisplay)
            {
                try
                {
                    NTAccountViewer ntAccountViewer = new NTAccountViewer();

                    object wst = null;

                    wst = m_dgvACL.Rows[e.RowIndex].Cells[m_COLUMN_GroupOrUser].Value;
                    if (wst != null) wst.ToString();

                    string wst2 = "";
                    wst = m_dgvACL.Rows[e.RowIndex].Cells[m_COLUMN_AccountNameFixed].Value.ToString();
                    if (wst != null) wst2 = wst.ToString();

                    wst = m_dgvACL.Rows[e.RowIndex].Cells[m_COLUMN_AccountNameDisplay].Value.ToString();
                    if (wst != null) wst.ToString();

                    string wst3 = wst2;
                    // The account viewer receives the fixed account name and the server name of
                    // the file's root.
                    string wst4 = m_accessRule.GetServerName_FIleRoot();
                    ntAccountViewer.Init_NTAccount(wst3, wst4);
                    ntAccountViewer.ShowDialog(this);
                    ntAccountViewer.Dispose();
                }
                catch (Exception ex)
                {
                    FADLog.Error("", ex);
                    MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void ControlCell()
        {
            // Without a current cell there is nothing to toggle.
            if (m_dgvACL.CurrentCell == null)
            {
                return;
            }

            // Mappings[5] to Mappings[23] are the rights columns that can be toggled; read-only
            // cells among them are refused in ControlCellSub.
            if (AccessRule.Mappings[5].nAutholityColumnIndex <= m_dgvACL.CurrentCell.ColumnIndex && m_dgvACL.CurrentCell.ColumnIndex <= AccessRule.Mappings[23].nAutholityColumnIndex)
            {
                ControlCellSub(TypeControlCellSub.Rights);
            }
            else if (m_dgvACL.CurrentCell.ColumnIndex == m_COLUMN_ApplythesePermissionsToObjects)
            {
                ControlCellSub(TypeControlCellSub.ApplythesePermissionsToObjects);
            }
        }
        private enum TypeControlCellSub
        {
            Rights,
            ApplythesePermissionsToObjects
        }
        private void ControlCellSub(TypeControlCellSub typeControlCellSub)
        {
            // Read-only cells show a message and change nothing.
            if (m_dgvACL.CurrentCell.ReadOnly == false)
            {
                if (typeControlCellSub == TypeControlCellSub.Rights)
                {
                    m_accessRule.DGV_ChangeRow_Rights(m_dgvACL.CurrentCell.RowIndex, m_dgvACL.CurrentCell.ColumnIndex);
                    // When IsAllRewrite reports that the whole row was rewritten, the group/user
                    // display pass runs again.
                    if (m_accessRule.IsAllRewrite)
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
                // EndEdit commits the cell, so the toggled value is not left as a pending edit.
                m_dgvACL.EndEdit();
            }
            else
            {
                MessageDialog.Show(this, Messages.Message(358), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        protected void dgvACL_CellValueChanged_Sub(object sender, DataGridViewCellEventArgs e)
        {
            // Hands row changes to DGV_ChangeRowCombobox; the header row and changes made during a
            // fill are ignored.
            if (!IsDoingList && e.RowIndex >= 0)
            {
                m_accessRule.DGV_ChangeRowCombobox(e.RowIndex);
                // As after a rights change, the rewritten row's kind and display name are looked
                // up again and the change can be committed (Mono reports no dirty combo cell).
                if (m_accessRule.IsAllRewrite)
                {
                    ThreadDisplayGroupOrUser();
                }
                Enabled_CommitAndRelaodAndReplaceChildButton(true);
            }
        }

        protected void dgvACL_CellEnter_Sub(object sender, DataGridViewCellEventArgs e)
        {
            if (!IsDoingList && e.RowIndex >= 0)
            {
                //Combobox columns open their list on entering the cell.
                if (m_COLUMN_ApplyOnto == e.ColumnIndex || m_COLUMN_AccessControlType == e.ColumnIndex)
                {
                    try
                    {
                        // F4 opens the drop-down of the current combo cell, so one click shows the
                        // list.
                        System.Windows.Forms.SendKeys.Send("{F4}");
                    }
                    catch (Exception ex)
                    {
                        FADLog.Error("dgvACL_CellEnter; SendKeys", ex);
                    }
                }
            }
        }

        /// <summary>
        /// True while the grid is being filled (or has nothing to show).
        /// </summary>
        public bool IsDoingList
        {
            get
            {
                if (m_bDoing_ListDGVAuthority || m_bDoing_DisplayGroupName)
                {
                    return true;
                }
                else
                {
                    // With no rule set loaded the grid has nothing to edit, so the handlers treat
                    // it as busy.
                    if (m_accessRule == null)
                    {
                        return true;
                    }
                    else
                    {
                        return m_accessRule.IsDoingListDGV;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the captions of the vertical-header columns turned on their side.
        /// </summary>
        protected void dgvACL_CellPainting_Sub(object sender, DataGridViewCellPaintingEventArgs e)
        {
            //Vertical header text of the rights columns
            if (e.RowIndex < 0 && e.ColumnIndex >= 0 && this.IsVerticalHeader(e.ColumnIndex))
            {
                DataGridView myDataGridView = (DataGridView)sender;

                // Background and border are painted normally; the caption is drawn vertically by
                // hand, and Handled stops the default horizontal text.
                e.Paint(e.ClipBounds, (DataGridViewPaintParts.Background | DataGridViewPaintParts.Border));

                if (myDataGridView != null)
                {
                    StringFormat sf = new StringFormat();
                    sf.LineAlignment = StringAlignment.Center;

                    Rectangle r = e.CellBounds;

                    sf.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.DirectionVertical;
                    sf.Alignment = StringAlignment.Near;

                    // Leaves 2 pixels of padding on each side of the caption.
                    r.Inflate(-2, -2);

                    string s = myDataGridView.Columns[e.ColumnIndex].HeaderText;
                    Font font = myDataGridView.ColumnHeadersDefaultCellStyle.Font;
                    Brush brush = new SolidBrush(myDataGridView.ColumnHeadersDefaultCellStyle.ForeColor);

                    e.Graphics.DrawString(s, font, brush, r, sf);
                    e.Handled = true;
                }
            }
        }
        #endregion
        #endregion

        #region "Function button processing..."
        /// <summary>
        /// Commits the edited rules: optional confirmations, then a disabled screen with an
        /// animated bar and a delayed progress window while a pool thread writes.
        /// </summary>
        protected void buttonAutholityCommit_Click_Sub(object sender, EventArgs e)
        {
            try
            {
                // A root share folder needs an extra confirmation, and Cancel stops the commit.
                if (FileAuthorityDesigner.Lib.NetShares.IsRootShareFolder(m_accessRule.IsDirectory, m_accessRule.GetFullPath()))
                {
                    ShareFolderConfirm form = new ShareFolderConfirm();
                    form.ShowDialog(this);
                    ShareFolderConfirm.EXEC_TYPE eXEC_TYPE = form.m_EXEC_TYPE;
                    form.Dispose();
                    if (form.m_EXEC_TYPE == ShareFolderConfirm.EXEC_TYPE.Cancel)
                    {
                        return;
                    }
                }
                //
                ItemCounter counter = null;
                // A large folder may ask for confirmation; the counter started there is handed to
                // the progress window.
                if (!ConfirmCommitTime(out counter))
                {
                    return;
                }
                // The screen stays disabled until CallBackCommitAfter.
                ScreenEanbled(false);

                ThreadProgressBarStart();
                StartCommitProgress(counter);

                // The write runs on a pool thread unless the asynchronous switch is off.
                if (DebugSwitch.IsAsynchronous)
                {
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
            catch (Exception ex)
            {
                // A failure to start closes the progress window and enables the screen again.
                FADLog.Error("", ex);
                EndCommitProgress();
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ScreenEanbled(true);
            }
        }

        // Measured write rate (items per second); it drives both the confirmation and the
        // progress display.
        private static double CommitRate
        {
            get
            {
                // Falls back to 300 until a rate has been measured.
                return (FADConfig.fadConval.CommitItemsPerSecond > 0.0)
                    ? FADConfig.fadConval.CommitItemsPerSecond : COMMIT_RATE_DEFAULT;
            }
        }

        /// <summary>
        /// The items below the folder are counted first; the user is asked only when the
        /// estimated time is 60 s or more, or the count did not finish in time.
        /// Not asked for a file or in batch mode.
        /// </summary>
        private bool ConfirmCommitTime(out ItemCounter counter)
        {
            counter = null;
            // Files and batch edits are committed without counting.
            if (!m_accessRule.IsDirectory || m_batchMode)
            {
                return true;
            }
            counter = new ItemCounter(TextBoxEx.DisplayText(m_accessRule.GetFullPath()));
            Cursor = Cursors.WaitCursor;
            // Counting gets 3 seconds; a slower count asks, showing the number counted so far.
            bool IsComplete = counter.Wait(3000);
            Cursor = Cursors.Default;
            // Example: 12,000 items at 300 per second take 40 seconds and proceed without asking;
            // 45,000 take 150 seconds and ask.
            double nSeconds = counter.Count / CommitRate;
            if (IsComplete && nSeconds < COMMIT_CONFIRM_SECONDS)
            {
                return true;
            }
            string strMessage = IsComplete
                ? string.Format(Messages.Message(10307), counter.Count.ToString("#,0"), CommitProgressForm.DurationText(nSeconds))
                : string.Format(Messages.Message(10308), counter.Count.ToString("#,0"));
            if (MessageDialog.Show(this, strMessage, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                // No cancels both the count and the commit.
                counter.Cancel();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Progress window, shown only if the commit takes longer than a second.
        /// </summary>
        private void StartCommitProgress(ItemCounter counter)
        {
            // Any previous progress window and counter are closed first.
            EndCommitProgress();
            m_commitStopwatch = Stopwatch.StartNew();
            m_commitCounter = counter;
            m_commitProgress = new CommitProgressForm(TextBoxEx.DisplayText(m_accessRule.GetFullPath()), counter, CommitRate);
            m_commitShowTimer = new System.Windows.Forms.Timer();
            m_commitShowTimer.Interval = 1000;
            // The window appears only if the commit is still running after one second; a commit
            // that finishes sooner disposes the timer before it fires.
            m_commitShowTimer.Tick += delegate(object sender, EventArgs e)
            {
                m_commitShowTimer.Stop();
                if (m_commitProgress != null && !m_commitProgress.Visible)
                {
                    m_commitProgress.Show(this);
                }
            };
            m_commitShowTimer.Start();
        }

        /// <summary>
        /// Closes the progress window, updates the measured rate and logs the commit time.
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
                    double nSeconds = m_commitStopwatch.Elapsed.TotalSeconds;
                    //Only a complete count of a large enough commit updates the rate.
                    if (m_commitCounter != null && m_commitCounter.IsComplete && m_commitCounter.Count >= 200 && nSeconds >= 1)
                    {
                        // The new rate is averaged with the old one. For example, with an old rate
                        // of 300, 2,000 items in 4 seconds measure 500, and 400 is stored.
                        double nRate = m_commitCounter.Count / nSeconds;
                        double nOldRate = FADConfig.fadConval.CommitItemsPerSecond;
                        FADConfig.fadConval.CommitItemsPerSecond = (nOldRate > 0) ? (nOldRate + nRate) / 2 : nRate;
                    }
                    // In the log line, a "+" after the count means counting had not finished.
                    FADLog.Info("Commit: " + (m_accessRule != null ? m_accessRule.GetFullPath() : "")
                        + "  " + m_commitStopwatch.ElapsedMilliseconds + "ms"
                        + "  children=" + (m_commitCounter != null ? m_commitCounter.Count.ToString() + (m_commitCounter.IsComplete ? "" : "+") : "-")
                        + "  rate=" + FADConfig.fadConval.CommitItemsPerSecond.ToString("0.0"));
                    m_commitProgress.Close();
                    m_commitProgress.Dispose();
                }
                catch (Exception ex)
                {
                    FADLog.Error("EndCommitProgress", ex);
                }
                m_commitProgress = null;
            }
            // The counter is cancelled in case it is still running.
            if (m_commitCounter != null)
            {
                m_commitCounter.Cancel();
                m_commitCounter = null;

            }
        }

        /// <summary>
        /// Enables or disables the screen; implemented by the derived form.
        /// </summary>
        /// <param name="IsEnabled"></param>
        protected virtual void ScreenEanbled(bool IsEnabled)
        {
            // The base version only throws, so a derived form must override it.
            throw new Exception(Messages.Message(359));
        }

        /// <summary>
        /// Writes the edited access control on a worker thread.
        /// </summary>
        private void ThreadPoolCommit(object state)
        {
            try
            {
                // Writes the edited rules to the item.
                m_accessRule.SetAccessRuleToSecurity();
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(this, (MethodInvoker)delegate()
                {
                    CallBackError(ex);
                });
            }
            finally
            {
                // Always followed by CallBackCommitAfter on the UI thread, which reloads the grid
                // and restores the screen.
                Dispatcher.Invoke(this, (MethodInvoker)delegate()
                {
                    CallBackCommitAfter();
                });
            }
        }

        private void CallBackCommitAfter()
        {
            try
            {
                // The reload shows what was actually written.
                dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // The cleanup runs even when the reload fails.
                EndCommitProgress();
                ScreenEanbled(true);
                ThreadProgressBarStop();
            }
        }

        /// <summary>
        /// Starts the progress bar animation.
        /// </summary>
        private void ThreadProgressBarStart()
        {
            try
            {
                // The static flag keeps the animation loop running until ThreadProgressBarStop
                // clears it.
                lock (syncObject_ProgressBar)
                {
                    s_IsProgressBarStart = true;
                }

                if (DebugSwitch.IsAsynchronous)
                {
                    if (m_waitCallbackThreadProgressBarStart == null)
                    {
                        m_waitCallbackThreadProgressBarStart = new WaitCallback(ThreadPoolProgressBar);
                    }
                    ThreadPool.QueueUserWorkItem(m_waitCallbackThreadProgressBarStart);
                }
                else
                {
                    m_waitCallbackThreadProgressBarStart(null);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static object syncObject_ProgressBar = new object();
        private static bool s_IsProgressBarStart = false;
        private void ThreadPoolProgressBar(object state)
        {
            try
            {
                // Every 100 ms the bar is advanced on the UI thread. Once the flag is cleared, the
                // bar is reset and hidden and the loop ends; the flag is read under the lock.
                while (true)
                {
                    lock (syncObject_ProgressBar)
                    {
                        if (s_IsProgressBarStart == false)
                        {
                            Dispatcher.Invoke(this, (MethodInvoker)CallBackProgressBar2);
                            break;
                        }
                    }
                    Dispatcher.Invoke(this, (MethodInvoker)CallBackProgressBar1);
                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(this, (MethodInvoker)delegate()
                {
                    CallBackError(ex);
                });
            }
        }

        /// <summary>
        /// Stops the progress bar animation.
        /// </summary>
        private void ThreadProgressBarStop()
        {
            try
            {
                lock (syncObject_ProgressBar)
                {
                    s_IsProgressBarStart = false;
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Advances the progress bar (wrapping around).
        /// </summary>
        private void CallBackProgressBar1()
        {
            try
            {
                m_progressBarAutholity.Visible = true;
                // At the maximum the value wraps to the minimum, which gives an endless animation.
                if (m_progressBarAutholity.Value >= m_progressBarAutholity.Maximum)
                {
                    m_progressBarAutholity.Value = m_progressBarAutholity.Minimum;
                }
                else
                {
                    m_progressBarAutholity.Value = m_progressBarAutholity.Value + 1;
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Resets and hides the progress bar.
        /// </summary>
        private void CallBackProgressBar2()
        {
            try
            {
                m_progressBarAutholity.Value = m_progressBarAutholity.Minimum;
                m_progressBarAutholity.Visible = false;
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected void dgvACL_CurrentCellChanged_Sub(object sender, EventArgs e)
        {
            EnabledDisabled_buttonAutholityDelete_RowStatus();
        }

        private void EnabledDisabled_buttonAutholityDelete_RowStatus()
        {
            // Nothing changes while the grid is filling.
            if (!IsDoingList)
            {
                if (m_dgvACL.CurrentCell == null)
                {
                    m_buttonAutholityDelete.Enabled = false;
                }
                else
                {
                    // A read-only row cannot be deleted.
                    if (m_dgvACL.Rows[m_dgvACL.CurrentCell.RowIndex].ReadOnly)
                    {
                        m_buttonAutholityDelete.Enabled = false;
                    }
                    else
                    {
                        m_buttonAutholityDelete.Enabled = true;
                    }
                }
                // Saved so that a later restore keeps this state.
                m_buttonAutholityDeleteBuff = m_buttonAutholityDelete.Enabled;
            }
        }

        /// <summary>
        /// Adds rules for accounts picked in a dialog; the buttons stay disabled while it is open.
        /// </summary>
        protected void buttonAutholityAdd_Click_Sub(object sender, EventArgs e)
        {
            m_buttonAutholityAddBuff = false;
            EnableSplitContainerAutolity(false);

            try
            {
                UserList dialog = new UserList();
                // The account picker gets the server of the item and whether the item is a folder.
                dialog.Init_ListView(m_accessRule.GetServerName_Fixed(), m_accessRule.IsDirectory);
                dialog.StartPosition = FormStartPosition.CenterParent;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    string strMessage = "";
                    if (dialog.m_strFound_strFoundstrNTAccount_LongName_Fixeds.Count > 0)
                    {
                        for (int sidx = 0; sidx < dialog.m_strFound_strFoundstrNTAccount_LongName_Fixeds.Count; sidx++)
                        {
                            string strNTAccount_LongName_Fixed = (string)dialog.m_strFound_strFoundstrNTAccount_LongName_Fixeds[sidx];

                            try
                            {
                                // Accounts that DGV_AddRow refuses are collected and listed in one
                                // message. An exception for one account is shown, and the
                                // remaining accounts are still added.
                                if (m_accessRule.DGV_AddRow(strNTAccount_LongName_Fixed, dialog.m_nSelectIndexAccessControlType, dialog.m_nSelectIndexApplyOnto) == false)
                                {
                                    strMessage = strMessage + Environment.NewLine + strNTAccount_LongName_Fixed;
                                }
                            }
                            catch (Exception ex)
                            {
                                FADLog.Error("", ex);
                                MessageDialog.Show(this, Messages.Message(360) + Environment.NewLine + strNTAccount_LongName_Fixed + Environment.NewLine + Environment.NewLine + Messages.Message(361) + Environment.NewLine + ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }

                        EnabledDisabled_buttonAutholityDelete_RowStatus();
                        Enabled_CommitAndRelaodAndReplaceChildButton(true);
                        RefreshDgvACLScrollbar();

                        if (strMessage != "")
                        {
                            MessageDialog.Show(this, Messages.Message(362) + strMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }

                        // New rows have their names resolved in the background.
                        ThreadDisplayGroupOrUser();
                    }
                }
                dialog.Dispose();
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            m_buttonAutholityAddBuff = true;
            EnableSplitContainerAutolity(true);
        }

        protected void buttonAutholityDelete_Click_Sub(object sender, EventArgs e)
        {
            m_buttonAutholityAddBuff = false;
            EnableSplitContainerAutolity(false);

            List<int> removeRows = new List<int>();
            try
            {
                if (m_dgvACL.CurrentCell != null)
                {
                    // Selected rows take priority; otherwise every row with a selected cell is
                    // taken once; otherwise the current row.
                    int nRowStart = m_dgvACL.CurrentCell.RowIndex;
                    int nColumn = m_dgvACL.CurrentCell.ColumnIndex;
                    // The selected rows (or the rows of the selected cells) are removed.
                    if (m_dgvACL.SelectedRows.Count > 0)
                    {
                        for (int nCntW = 0; nCntW < m_dgvACL.SelectedRows.Count; nCntW++)
                        {
                            removeRows.Add(m_dgvACL.SelectedRows[nCntW].Index);
                        }
                    }
                    else if (m_dgvACL.SelectedCells.Count > 0)
                    {
                        for (int nCntW = 0; nCntW < m_dgvACL.SelectedCells.Count; nCntW++)
                        {
                            int nRow = m_dgvACL.SelectedCells[nCntW].RowIndex;
                            if (removeRows.Contains(nRow) == false)
                            {
                                removeRows.Add(nRow);
                            }
                        }
                    }
                    else
                    {
                        removeRows.Add(nRowStart);
                    }
                    //
                    removeRows.Sort();

                    // Rows are removed from the highest index down, so earlier indices stay valid.
                    // For example, rows 1 and 3 go as 3, then 1.
                    for (int nCntW = removeRows.Count - 1; nCntW >= 0; nCntW--)
                    {
                        m_accessRule.DGV_RemoveRow(removeRows[nCntW]);
                    }
                    //
                    EnabledDisabled_buttonAutholityDelete_RowStatus();
                    Enabled_CommitAndRelaodAndReplaceChildButton(true);
                    //

                    int nRowLast = m_dgvACL.RowCount - 1;
                    // The current cell returns to the old row index, or to the last row if fewer
                    // remain. For example, deleting the last of five rows (index 4) moves it to
                    // index 3.
                    if (nRowLast >= 0)
                    {
                        if (nRowLast <= nRowStart)
                        {
                            m_dgvACL.CurrentCell = m_dgvACL.Rows[nRowLast].Cells[nColumn];
                        }
                        else
                        {
                            m_dgvACL.CurrentCell = m_dgvACL.Rows[nRowStart].Cells[nColumn];
                        }
                    }
                    RefreshDgvACLScrollbar();
                    //
                    ThreadDisplayGroupOrUser();
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            m_buttonAutholityAddBuff = true;
            EnableSplitContainerAutolity(true);
        }

        protected void buttonAutholityReload_Click_Sub(object sender, EventArgs e)
        {
            m_buttonAutholityAddBuff = false;
            EnableSplitContainerAutolity(false);

            try
            {
                // The grid is reloaded only on OK.
                if ((MessageDialog.Show(this, Messages.Message(363), Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) == DialogResult.OK)
                {
                    if (m_batchMode)
                    {
                        // Discard the batch edits of the shown item and recolor the tree.
                        EditingExtensions.ClearEditingData(m_editing, m_textBoxAutholityFolderPath.Text);
                        // Batch mode discards the shown item's batch edits and marks the tree again
                        // from the edits that remain.
                        resetNodeColor();
                        setAllNodeColor();
                    }
                    dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            m_buttonAutholityAddBuff = true;
            EnableSplitContainerAutolity(true);
        }

        protected void buttonAutholityReplace_Click_Sub(object sender, EventArgs e)
        {
            m_buttonAutholityAddBuff = false;
            EnableSplitContainerAutolity(false);

            try
            {
                // Only a folder can have its children replaced.
                if (m_textBoxAutholityFolderPath.Text == "" || m_accessRule.IsDirectory == false)
                {
                    MessageDialog.Show(this, Messages.Message(364), Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                else
                {
                    if (m_batchMode)
                    {
                        if (MessageDialog.Show(this, Messages.Message(1090), Messages.Message(1048), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // Batch mode records the replace in m_editing and logs event 280.
                            // m_replaced makes the reload's marking cover the whole subtree.
                            EditingExtensions.ExecuteReplace(m_editing, m_textBoxAutholityFolderPath.Text);
                            m_replaced = true;
                            WriteBatchEditLog(280, "");
                            Reload();
                        }
                    }
                    else
                    {
                        // Event logging is paused while the dialog runs and switched back on at
                        // the end of the method.
                        FADEventLog.EventLoggingFlag = false;
                        ReplaceChild dialog = new ReplaceChild(m_textBoxAutholityFolderPath.Text);
                        dialog.StartPosition = FormStartPosition.CenterParent;
                        dialog.ShowDialog(this);
                        dialog.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            m_buttonAutholityAddBuff = true;
            EnableSplitContainerAutolity(true);
            FADEventLog.EventLoggingFlag = true;
            m_replaced = false;
        }
        protected void buttonTakeOwner_Click_Sub(object sender, EventArgs e)
        {
            // The prefix-free path is used in the messages and passed to TakeOwnerFiles.
            string strFullPath = LongPath.RemovePrefix(m_textBoxAutholityFolderPath.Text);

            try
            {
                if (m_textBoxAutholityFolderPath.Text != "")
                {
                    Cursor = Cursors.WaitCursor;

                    // Domain controllers are read once.
                    if (dcList.Count == 0 && NetServers.IsThisPCJoinedToDomain)
                    {
                        try
                        {
                            // Short names, up to the first dot and upper-cased, map to addresses.
                            // A failure, a duplicate name included, is logged and keeps the
                            // entries read so far.
                            foreach (DomainController domainController in Domain.GetComputerDomain().DomainControllers)
                            {
                                dcList.Add(domainController.Name.Split('.')[0].ToUpper(), domainController.IPAddress);
                            }
                        }
                        catch (Exception exception)
                        {
                            FADLog.Error("buttonTakeOwner_Click_Sub", exception);
                        }
                    }

                    // Server of the path; an IP address is resolved to its host name.
                    string ip = NetShares.GetServerName(m_textBoxAutholityFolderPath.Text).ToUpper();
                    string host = ip;
                    // When the server name looks like an IPv4 address, it is resolved once by
                    // reverse DNS to its short host name and cached in ipList. An address that
                    // cannot be resolved is used unchanged.
                    if (IsIPAddr(ip))
                    {
                        if (ipList.ContainsKey(ip))
                        {
                            host = ipList[ip];
                        }
                        else
                        {
                            try
                            {
                                string hostName = Dns.GetHostEntry(ip).HostName.Split('.')[0];
                                ipList.Add(ip, hostName);
                                host = hostName;
                            }
                            catch
                            {
                                // Not resolvable: the address is used as it is.
                            }
                        }
                    }

                    TakeOwnDialog dialog = new TakeOwnDialog();

                    dialog.mName = ip;

                    dialog.dcLists = dcList;

                    dialog.hostName = host;

                    // The dialog returns the chosen domain and account.
                    DialogResult dr = dialog.ShowDialog(this);
                    string tmpDom = dialog.retDom;
                    string tmpAcc = dialog.retAcc;
                    dialog.Dispose();
                    Cursor = Cursors.Default;
                    if (dr == DialogResult.OK)
                    {
                        // A second warning shows the path before anything changes.
                        if (DialogResult.Yes == MessageDialog.Show(this, Messages.Message(370) + Environment.NewLine + Messages.Message(371) + Environment.NewLine + Messages.Message(372) + strFullPath, Messages.Message(369), MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                        {
                            string strMsg = Messages.Message(1201) + strFullPath + "\r\n" + Messages.Message(1202) + tmpDom + "\\" + tmpAcc;
                            // Events 140 and 141 record the success and the failure of the
                            // ownership change.
                            if (TakeOwnerObject.TakeOwnerFiles(strFullPath, tmpDom, tmpAcc, true))
                            {
                                FADEventLog.WriteEventLog(
                                    140,
                                    strMsg,
                                    strFullPath
                                );
                            }
                            else
                            {
                                FADEventLog.WriteEventLog(
                                    141,
                                    strMsg,
                                    strFullPath
                                );
                            }

                            // The grid is reloaded to show the new owner.
                            m_buttonAutholityAddBuff = false;
                            EnableSplitContainerAutolity(false);
                            try
                            {
                                dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                            }
                            catch (Exception ex)
                            {
                                FADLog.Error("", ex);
                                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            m_buttonAutholityAddBuff = true;
                            EnableSplitContainerAutolity(true);
                        }
                    }
                }
                else
                {
                    MessageDialog.Show(this, Messages.Message(373), Messages.Message(369), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // On an exception, the failure event names the current user as the account.
                string strMsg = Messages.Message(1201) + strFullPath;
                strMsg = strMsg + "\r\n" + Messages.Message(1202) + Environment.UserDomainName + "/" + Environment.UserName;
                FADEventLog.WriteEventLog(
                    141,
                    strMsg,
                    strFullPath
                );
            }
        }

        /// <summary>
        /// Checks whether the server name looks like an IPv4 address.
        /// </summary>
        /// <param name="ip">server name</param>
        /// <returns></returns>
        private bool IsIPAddr(string ip)
        {
            if (ip.Length < 7 || ip.Length > 15)
                return false;
            Match mth = Regex.Match(ip, @"^(\d+)\.(\d+)\.(\d+)\.(\d+)$");
            if (mth.Success)
                for (int index = 1; index < 5; index++)
                    if (!IsInByteRange(mth.Groups[index].Value))
                        return false;
            return true;
        }

        /// <summary>
        /// Checks that an octet is 0-255.
        /// </summary>
        /// <param name="oct">octet text</param>
        /// <returns></returns>
        private static bool IsInByteRange(string oct)
        {
            byte val;
            // byte.TryParse accepts 0 to 255, so "256" and "-1" fail, while "010" reads as 10.
            return byte.TryParse(oct, out val);
        }
        #endregion

        #region "by Function"
        /// <summary>
        /// Sends a selected node to the loader for its kind.
        /// </summary>
        private void ExecutetvFolders(TreeNode treeNodeCurrent)
        {
            try
            {
                // Skipped while m_Skip_ExecutetvFolders is set.
                if (m_Skip_ExecutetvFolders) return;
                Cursor = Cursors.WaitCursor;
                // A new selection supersedes any folder load still running.
                m_nTreeLoadShownGeneration = ++m_nTreeLoadGeneration;
                // The domain servers node is recognised by identity; all other nodes by their
                // selected icon.
                if (IsDomainServersNode(treeNodeCurrent))
                    ListTreeTop_DomainServers();
                else
                {
                    switch (treeNodeCurrent.SelectedImageIndex)
                    {
                        case 0: //MyComputer
                            ListTreeTop_MyComputer();
                            break;
                        case 6: //network
                            ListTreeTop_MyNetwork();
                            break;
                        case 7: //network computer
                        case 8: //unreachable network computer
                            ThreadListTreeTop_MyNetworkComputer(treeNodeCurrent);
                            break;
                        // Every other icon is a drive, share or folder and goes to ListTree.
                        default:
                            ListTree(treeNodeCurrent);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                // Errors are logged and passed on to the caller.
                throw ex;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Turns inheritance on or off for the shown item after a confirmation dialog. Batch mode
        /// changes m_editing at once; otherwise the change is written on a pool thread.
        /// </summary>
        protected void checkAreAccessRulesProtected_CheckedChanged_Sub(object sender, System.EventArgs e)
        {
            // Changes made while the grid loads are not user actions.
            if (IsDoingList)
            {
                return;
            }
            // Setting Checked back after a cancel raises this event again; the flag makes that a
            // no-op.
            if (IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub)
            {
                return;
            }

            ScreenEanbled(false);

            IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub = true;
            try
            {
                PropertySetAccessRuleProtected sarp = new PropertySetAccessRuleProtected();

                CheckBox cb;
                cb = (CheckBox)sender;
                // The new state is what the user asked for: checked turns inheritance on,
                // unchecked turns it off.
                sarp.IsChecked = cb.Checked;
                sarp.AreAccessRulesProtected_NotCheckedEXEC_TYPE = AreAccessRulesProtected_NotChecked.EXEC_TYPE.Cancel;
                sarp.AreAccessRulesProtected_CheckedEXEC_TYPE = AreAccessRulesProtected_Checked.EXEC_TYPE.Cancel;
                // Turning inheritance off asks whether to copy or remove the inherited rules;
                // turning it on asks for confirmation. In batch mode both dialogs show an extra
                // note.
                if (!sarp.IsChecked)
                {
                    AreAccessRulesProtected_NotChecked dlg = new AreAccessRulesProtected_NotChecked();
                    if (m_batchMode)
                    {
                        dlg.ShowBatchNote();
                    }
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    dlg.ShowDialog(this);
                    sarp.AreAccessRulesProtected_NotCheckedEXEC_TYPE = dlg.m_EXEC_TYPE;
                    dlg.Dispose();
                }
                else
                {
                    AreAccessRulesProtected_Checked dlg = new AreAccessRulesProtected_Checked();
                    if (m_batchMode)
                    {
                        dlg.ShowBatchNote();
                    }
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    dlg.ShowDialog(this);
                    sarp.AreAccessRulesProtected_CheckedEXEC_TYPE = dlg.m_EXEC_TYPE;
                    dlg.Dispose();
                }

                if (m_batchMode)
                {
                    // Batch mode: only the editing data is changed.
                    if (sarp.IsChecked)
                    {
                        // Cancel puts the checkbox back.
                        if (sarp.AreAccessRulesProtected_CheckedEXEC_TYPE == AreAccessRulesProtected_Checked.EXEC_TYPE.Cancel)
                        {
                            m_checkAreAccessRulesProtected.Checked = false;
                        }
                        else
                        {
                            // Event 270 records the change, then the grid is reloaded from the
                            // editing data.
                            EditingExtensions.SetInheritance(m_editing, m_textBoxAutholityFolderPath.Text);
                            WriteBatchEditLog(
                                270,
                                Messages.Message(1206) + "False -> True"
                            );
                            Reload();
                        }
                    }
                    else
                    {
                        // Copy and Delete map to RemoveInheritanceOption.Copy and Remove. Cancel
                        // leaves no option and puts the checkbox back.
                        RemoveInheritanceOption? option = null;
                        switch (sarp.AreAccessRulesProtected_NotCheckedEXEC_TYPE)
                        {
                            case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Copy:
                                option = RemoveInheritanceOption.Copy;
                                break;
                            case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Delete:
                                option = RemoveInheritanceOption.Remove;
                                break;
                            case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Cancel:
                                break;
                        }

                        if (!option.HasValue)
                        {
                            m_checkAreAccessRulesProtected.Checked = true;
                        }
                        else
                        {
                            EditingExtensions.RemoveInheritance(m_editing, m_textBoxAutholityFolderPath.Text, option.Value);
                            WriteBatchEditLog(
                                270,
                                Messages.Message(1206) + "True -> False (" + option.Value.ToString() + ")"
                            );
                            Reload();
                        }
                    }
                    // Batch mode finishes here; the direct path finishes in
                    // CallBackSetAccessRuleProtected.
                    ScreenEanbled(true);
                    IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub = false;
                }
                else
                {
                    // The flag stays set until the callback of the pool work clears it.
                    ThreadProgressBarStart();
                    ThreadSetAccessRuleProtected(sarp);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On error the checkbox is flipped back and the flag cleared.
                m_checkAreAccessRulesProtected.Checked = !m_checkAreAccessRulesProtected.Checked;

                IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub = false;
                ScreenEanbled(true);
            }
        }

        /// <summary>
        /// Queues the inheritance change on the pool, or runs it inline when the asynchronous
        /// switch is off.
        /// </summary>
        private void ThreadSetAccessRuleProtected(PropertySetAccessRuleProtected propertySetAccessRuleProtected)
        {
            try
            {
                if (DebugSwitch.IsAsynchronous)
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
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        private void ThreadPoolSetAccessRuleProtected(object state)
        {
            FormMain200_AuthorityTab.PropertySetAccessRuleProtected propertySetAccessRuleProtected = null;
            AccessRule BeforeAccessRule = null;

            try
            {
                propertySetAccessRuleProtected = (PropertySetAccessRuleProtected)state;
                // State before the change, for the event log.
                AccessRule readRule = new AccessRule(m_accessRule.GetFullPath(), m_accessRule.IsDirectory);
                // The state before the change is read from the item for the event log.
                readRule.ForceLoad_AccessControl();
                // Kept only once read, so a failed read leaves it null.
                BeforeAccessRule = readRule;

                SetAccessRuleProtected(propertySetAccessRuleProtected);
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(this, (MethodInvoker)delegate()
                {
                    CallBackError(ex);
                });
            }
            finally
            {
                // Always followed by the UI callback, which reloads the grid and clears the
                // re-entry flag; after a failed read, by the checkbox put back instead.
                Dispatcher.Invoke(this, (MethodInvoker)delegate()
                {
                    if (BeforeAccessRule == null)
                    {
                        // Nothing was changed: put the checkbox back and release the screen.
                        if (propertySetAccessRuleProtected != null)
                        {
                            m_checkAreAccessRulesProtected.Checked = !propertySetAccessRuleProtected.IsChecked;
                        }
                        IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub = false;
                        ScreenEanbled(true);
                        ThreadProgressBarStop();
                    }
                    else
                    {
                        CallBackSetAccessRuleProtected(propertySetAccessRuleProtected, BeforeAccessRule);
                    }
                });
            }
        }

        private void SetAccessRuleProtected(PropertySetAccessRuleProtected propertySetAccessRuleProtected)
        {
            try
            {
                // Unchecked: Copy or Delete is applied while protecting the rules. Checked: OK
                // turns inheritance back on. Cancel does nothing.
                if (propertySetAccessRuleProtected.IsChecked == false)
                {
                    switch (propertySetAccessRuleProtected.AreAccessRulesProtected_NotCheckedEXEC_TYPE)
                    {
                        case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Cancel:
                            break;
                        case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Copy:
                            m_accessRule.SetAccessRuleProtectionCopy();
                            break;
                        case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Delete:
                            m_accessRule.SetAccessRuleProtectionDelete();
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
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown on the UI thread; the callback still runs afterwards.
                Dispatcher.Invoke(this, (MethodInvoker)delegate()
                {
                    CallBackError(ex);
                });
            }
        }

        private void WriteBatchEditLog(int nEvent, string strDetail)
        {
            try
            {
                string strPath = m_textBoxAutholityFolderPath.Text;
                // The entry holds the localized label and the path and, if given, the detail on a
                // new line.
                FADEventLog.WriteEventLog(
                    nEvent,
                    Messages.Message(1203) + strPath + (strDetail.Length > 0 ? ("\r\n" + strDetail) : ""),
                    strPath
                );
            }
            catch (Exception ex)
            {
                FADLog.Error("WriteBatchEditLog", ex);
            }
        }

        private void CallBackSetAccessRuleProtected(PropertySetAccessRuleProtected propertySetAccessRuleProtected, AccessRule BeforeAccessRule)
        {
            try
            {
                bool IsInfoMessage = false;
                string strMessage = FileAuthorityDesigner.Lib.Messages.Message(1203) + BeforeAccessRule.GetFullPath();
                // The log entry records the checkbox state and the dialog's choice.
                strMessage = strMessage + "\r\n" + "\r\n" + "Action(Checked)=" + propertySetAccessRuleProtected.IsChecked.ToString() + ";SubAction=";
                if (propertySetAccessRuleProtected.IsChecked == false)
                {
                    strMessage = strMessage + propertySetAccessRuleProtected.AreAccessRulesProtected_NotCheckedEXEC_TYPE.ToString();
                    switch (propertySetAccessRuleProtected.AreAccessRulesProtected_NotCheckedEXEC_TYPE)
                    {
                        case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Cancel:
                            // A cancelled change puts the checkbox back. The re-entry flag is
                            // still set, so the handler does not run again.
                            m_checkAreAccessRulesProtected.Checked = true;
                            break;
                        case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Copy:
                            dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                            IsInfoMessage = true;
                            break;
                        case AreAccessRulesProtected_NotChecked.EXEC_TYPE.Delete:
                            dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                            IsInfoMessage = true;
                            break;
                    }
                }
                else
                {
                    strMessage = strMessage + propertySetAccessRuleProtected.AreAccessRulesProtected_CheckedEXEC_TYPE.ToString();
                    switch (propertySetAccessRuleProtected.AreAccessRulesProtected_CheckedEXEC_TYPE)
                    {
                        case AreAccessRulesProtected_Checked.EXEC_TYPE.OK:
                            dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
                            IsInfoMessage = true;
                            break;
                        case AreAccessRulesProtected_Checked.EXEC_TYPE.Cancel:
                            m_checkAreAccessRulesProtected.Checked = false;
                            break;
                    }
                }
                // Differences before and after, for the event log.
                String strMain = AccessRule.BuiltEventLogString(BeforeAccessRule, m_accessRule);
                // A changed inheritance state heads the text as "old -> new", ahead of the rule
                // differences.
                if (BeforeAccessRule.AreAccessRulesNotProtected != m_accessRule.AreAccessRulesNotProtected)
                {
                    strMain = "\r\n" + Messages.Message(1206) + BeforeAccessRule.AreAccessRulesNotProtected.ToString() + " -> " + m_accessRule.AreAccessRulesNotProtected.ToString() + "\r\n" + strMain;
                }
                else
                {
                    strMain = strMain + "\r\n";
                }
                strMessage = strMessage + strMain;
                // Event 120 is written only when a change was applied.
                if (IsInfoMessage)
                {
                    FADEventLog.WriteEventLog(
                        120,
                        strMessage,
                        m_textBoxAutholityFolderPath.Text
                    );
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                m_checkAreAccessRulesProtected.Checked = !m_checkAreAccessRulesProtected.Checked;
            }
            finally
            {
                // The flag, the screen and the progress bar are released in every case.
                IsDoingcheckAreAccessRulesProtected_CheckedChanged_Sub = false;
                ScreenEanbled(true);
                ThreadProgressBarStop();
            }
        }

        // Disables the ACL controls, or restores their saved enabled state.
        private void EnableSplitContainerAutolity(bool panelflag)
        {
            // false disables every control. true restores each from its Buff field, except the
            // inheritance and Detail checkboxes, which are always enabled again.
            if (panelflag == false)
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
                m_buttonAutholityCommit.Enabled = m_buttonAutholityCommitBuff;
                m_progressBarAutholity.Enabled = m_progressBarAutholityBuff;
                m_buttonAutholityReload.Enabled = m_buttonAutholityReloadBuff;
                m_buttonAutholityReplaceChild.Enabled = m_buttonAutholityReplaceChildBuff;
                m_checkAreAccessRulesProtected.Enabled = true;
                m_buttonAutholityAdd.Enabled = m_buttonAutholityAddBuff;
                m_buttonAutholityDelete.Enabled = m_buttonAutholityDeleteBuff;
                m_checkBoxbuttonAutholityDetail.Enabled = true;
            }
        }

        /// <summary>
        /// Accounts whose group/user names are to be displayed.
        /// </summary>
        protected override object ThreadDisplayGroupOrUser_Sub()
        {
            // Gives the fixed account names of the shown rules to the background name pass.
            return m_accessRule.GetArraystrNTAccount_LongNames_Fixed();
        }

        /// <summary>
        /// Reads the account properties into the cache.
        /// </summary>
        protected override void ThreadPoolDisplayGroupOrUser_Sub(object state)
        {
            if (state != null)
            {
                ArrayList alstrNTAccount_LongName_Fixeds = (ArrayList)state;
                foreach (string strNTAccount_LongName_Fixed in alstrNTAccount_LongName_Fixeds)
                {
                    // Each lookup fills the account cache against the server of the file root. A
                    // miss is logged and does not stop the rest.
                    var de = AccountDirectory.GetPropertyByAccountCached(strNTAccount_LongName_Fixed, m_accessRule.GetServerName_FIleRoot());
                    if (de == null)
                    {
                        string strMessage = "Error; ThreadPoolDisplayGroupOrUser; TorvoLio_DirectoryFindOneEx.GetNTAccountProperty_Cache" + Messages.Message(365) + ";strNTAccount_LongName_Fixed=" + strNTAccount_LongName_Fixed;
                        FADLog.Error("", new Exception(strMessage));
                    }
                }
                // The list is emptied once all lookups are done.
                alstrNTAccount_LongName_Fixeds.Clear();
            }
        }

        /// <summary>
        /// Display of group/individual names.
        /// </summary>
        protected override void CallBackDisplayGroupOrUser_Sub(Exception param_ex)
        {
            try
            {
                // The flag makes IsDoingList true while names are written, so the value-changed
                // handlers ignore them.
                m_bDoing_DisplayGroupName = true;

                if (m_accessRule != null)
                {
                    m_accessRule.DispalyGroupName(param_ex);
                }
            }
            finally
            {
                m_bDoing_DisplayGroupName = false;
            }
        }

        /// <summary>
        /// Shows the access control of the current item again.
        /// </summary>
        protected void Reload()
        {
            // With nothing shown there is nothing to reload.
            if (string.IsNullOrEmpty(m_textBoxAutholityFolderPath.Text))
            {
                return;
            }
            try
            {
                dgv_ListDGVAuthority(m_textBoxAutholityFolderPath.Text);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Reloads the selected tree node and its access control.
        /// </summary>
        protected void refreshTree()
        {
            try
            {
                // Not for My Network, whose children are the saved places.
                if (m_tvFolders.SelectedNode != null && m_tvFolders.SelectedNode.Text != MYNETWORK)
                {
                    // The share list of this PC is read again so the share icons are current.
                    ShareFolder.GetThisPC_Shares();
                    // Clearing the children makes ExecutetvFolders rebuild them.
                    m_tvFolders.SelectedNode.Nodes.Clear();
                    ExecutetvFolders(m_tvFolders.SelectedNode);
                    // The grid of the shown item is reloaded as well; the selected folder's, when a
                    // rename or delete removed it.
                    string shownPath = m_textBoxAutholityFolderPath.Text;
                    if (!File.Exists(shownPath) && !Directory.Exists(shownPath))
                    {
                        shownPath = GetFullPathFromTreeNodeFix(m_tvFolders.SelectedNode.FullPath, true);
                    }
                    dgv_ListDGVAuthority(shownPath);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // A right click selects the node, so its shortcut menu acts on it.
        private void tvFolders_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                m_tvFolders.SelectedNode = e.Node;
            }
        }

        private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Dispatches by item name; any other name is the disconnect item.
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
                ListTreeTop_NetworkDisconnect();
            }
        }

        #region "batch editing node colors"
        private TreeNode setNodeColor(string path, TreeNode rootNode)
        {
            // Walks the whole subtree. A node matches when its lower-cased FullPath ends with
            // path, which the caller has lower-cased; a suffix is compared because a node's
            // FullPath begins with its top node's caption.
            foreach (TreeNode node in rootNode.Nodes)
            {
                if (node.FullPath.ToLower().EndsWith(path))
                {
                    node.ForeColor = Color.Crimson;
                    // While m_replaced is set, the whole subtree of a match is marked too.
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
            // Trims one trailing backslash and lower-cases the path. For example, "C:\Data\"
            // becomes "c:\data".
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
            // Marks the selected node, and its whole subtree while a replace is being marked.
            node.ForeColor = Color.Crimson;
            if (m_replaced)
            {
                setRecursive(node);
            }
        }

        private void setRecursive(TreeNode treeNode)
        {
            // Marks every descendant crimson, depth first.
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
            // Gives the node and all its descendants the default text color again.
            treeNode.ForeColor = SystemColors.ControlText;
            foreach (TreeNode node in treeNode.Nodes)
            {
                resetRecursive(node);
            }
        }

        protected void resetNodeColor()
        {
            // Clears every mark in the tree before the marks are rebuilt from m_editing.
            foreach (TreeNode node in m_tvFolders.Nodes)
            {
                resetRecursive(node);
            }
        }

        /// <summary>
        /// Only the node itself returns to the default color.
        /// </summary>
        private void resetTargetNodeColor(TreeNode treeNode)
        {
            treeNode.ForeColor = SystemColors.ControlText;
        }

        private void setAllNodeColor(EditingDirectoryInfo dir)
        {
            if (dir != null)
            {
                // A replaced folder marks its whole subtree; a folder with its own rules, or with
                // edited files directly below it, marks only itself.
                if (dir.IsExecuteReplace)
                {
                    // m_replaced is raised only around this call, so the recursion in setNodeColor
                    // applies to this folder alone.
                    m_replaced = true;
                    setNodeColor(EditingFileInfoExtensions.GetFullPath(dir));
                    m_replaced = false;
                }
                else if (dir.AccessRules != null && dir.AccessRules.Count > 0)
                {
                    setNodeColor(EditingFileInfoExtensions.GetFullPath(dir));
                }
                else if (hasEditingFiles(dir))
                {
                    setNodeColor(EditingFileInfoExtensions.GetFullPath(dir));
                }
                // Child folders are walked in turn.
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

        /// <summary>
        /// Marks every edited path, starting from the root of m_editing.
        /// </summary>
        protected void setAllNodeColor()
        {
            setAllNodeColor(m_editing.Root);
        }

        // True if the directory has edited files directly below it.
        private bool hasEditingFiles(EditingFileInfo editingFile)
        {
            EditingDirectoryInfo dir = editingFile as EditingDirectoryInfo;
            if (dir != null)
            {
                foreach (EditingFileInfo child in dir.Children)
                {
                    // Any child that is not a directory counts as an edited file; nested folders
                    // do not.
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
            EditingDirectoryInfo root = m_editing.Root;
            if (root != null)
            {
                // Looks up the editing entry for the node by its lower-cased FullPath; with no
                // entry there is nothing to mark.
                EditingDirectoryInfo dir = EditingFileInfoExtensions.Find(root, node.FullPath.ToLower());
                if (dir == null)
                {
                    return;
                }
                // Each edited child marks its node within this subtree only.
                foreach (EditingFileInfo child in dir.Children)
                {
                    if (child.AccessRules != null && child.AccessRules.Count > 0)
                    {
                        setNodeColor(EditingFileInfoExtensions.GetFullPath(child), node);
                    }
                    else if (hasEditingFiles(child))
                    {
                        setNodeColor(EditingFileInfoExtensions.GetFullPath(child), node);
                    }
                }
            }
        }

        private void setCurrentNodeChildColor(TreeNodeCollection tnc)
        {
            EditingDirectoryInfo root = m_editing.Root;
            if (root != null)
            {
                for (int nPtr = 0; nPtr < tnc.Count; nPtr++)
                {
                    TreeNode node = tnc[nPtr];
                    // Each sibling node is checked against m_editing by itself; a node is marked
                    // when it has its own rules or edited files directly below it.
                    EditingDirectoryInfo dir = EditingFileInfoExtensions.Find(root, node.FullPath.ToLower());
                    if (dir != null)
                    {
                        if (dir.AccessRules != null && dir.AccessRules.Count > 0)
                        {
                            node.ForeColor = Color.Crimson;
                        }
                        else if (hasEditingFiles(dir))
                        {
                            node.ForeColor = Color.Crimson;
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Designer setup that sets only the client size and the form name.
        /// </summary>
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
    }
}
