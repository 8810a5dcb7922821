/*
 * The main window's fields and its start and end: the controls that InitializeComponent
 * (FormMain400_Main.InitializeComponent.cs) creates, the Tool-menu entries and logging submenu
 * that SetMenu adds at run time, and the network paths kept between tree rebuilds. The
 * constructor binds the controls to the tabs' fields and sets every text; closing saves the
 * settings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using static PID.PIDCore;

namespace FileAuthorityDesigner
{
    public partial class FormMain400_Main : FormMain300_OutputTab
    {
        /// <summary>
        /// Texts of the network nodes, gathered before the tree is rebuilt and read back by
        /// LoadNetworkTree when no network places file exists.
        /// </summary>
        public static string[] UNCParam = null;

        /// <summary>
        /// Base web address for the manual documents. It is read only and fixed at construction.
        /// </summary>
        private readonly string strTargetURLManual = "http://www.fad-vendor.example/faddocuments/";

        /// <summary>
        /// Title text built once by Init_Title. UpdateTitleLogMode can then add the logging mode to
        /// it without recomputing the licence, batch and administrator parts.
        /// </summary>
        private string m_strTitleBase = null;
        /// <summary>
        /// While this is false, FormMain_FormClosing treats the window as busy and asks before
        /// closing.
        /// </summary>
        private bool m_IsScreenEanbled = true;
        private ToolTip m_toolTipTabNotice = null;
        /// <summary>
        /// The designer creates none of these items, so each stays null until SetMenu builds it in
        /// Init_Main.
        /// </summary>
        private MenuItem m_menuItemAuditDiff, m_menuItemChangeHistory, m_menuItemDiskUsage, m_menuItemEffectiveAccess, m_menuItemExcelApply, m_menuItemFileHash, m_menuItemLog, m_menuItemLogDetail, m_menuItemLogEnabled, m_menuItemLogFolder, m_menuItemLogMask, m_menuItemLogSave, m_menuItemLogSaveMask, m_menuItemMigration, m_menuItemOrphanSid, m_menuItemOutputHistory, m_menuItemPasswordFiles, m_menuItemRiskCheck, m_menuItemUnusedAccount;

        /// <summary>
        /// InitializeComponent must run first, because every Init_ step reads controls it creates.
        /// Init_CultureLCID comes next, because its default branch can reset the current language,
        /// and the texts set afterwards by Init_Main and Init_Title are read from Messages in that
        /// language.
        /// </summary>
        public FormMain400_Main()
        {
            InitializeComponent();

            Init_CultureLCID();
            Init_Main();
            Init_Title();
            Init_Autholity();
            Init_Output();

            // Runs after Init_Title, which may have forced radioNormal on when batch mode is not
            // allowed, so the batch menu state matches the final mode.
            SetBatchMenuState();

            // Set after InitializeComponent, which had chosen Font scaling, so the layout it
            // produced is not rescaled again afterwards.
            this.AutoScaleMode = AutoScaleMode.None;
        }

        /// <summary>
        /// Checks the language item of the current language.
        /// </summary>
        protected void Init_CultureLCID()
        {
            // All three items are cleared first, so exactly one language item ends up checked,
            // whichever branch runs.
            menuItemDefault.Checked = menuItemJapanese.Checked = menuItemEnglish.Checked = false;
            switch ((Messages.ENUM_LCIDAPP)Messages.LCID)
            {
                case Messages.ENUM_LCIDAPP.ENGLISH:
                    menuItemEnglish.Checked = true;
                    break;
                case Messages.ENUM_LCIDAPP.JAPANESE:
                    menuItemJapanese.Checked = true;
                    break;
                // Any language other than English or Japanese falls back to DEFAULT. The current
                // culture is reset to it, so Messages and the checked item agree.
                default:
                    Messages.SetCurrentCultureLCID(Messages.ENUM_LCIDAPP.DEFAULT);
                    menuItemDefault.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// The title: product and version, the edition of the licence, batch mode, and whether the
        /// program runs as administrator. Batch mode can be chosen only in the Enterprise edition.
        /// </summary>
        private void Init_Title()
        {
            // The address bar's mode panel starts disabled. Only the Enterprise branch turns it
            // back on; the Free, Professional and unknown cases leave it off.
            panel2.Enabled = false;
            // Messages.Message looks up a text by number in the current language. SetMessage
            // registers an English and a Japanese text for a number, so the lookups below return
            // whatever the branch just registered.
            string text = Messages.Message(100) + "(Ver. " + Application.ProductVersion + ")";
            GlobalPIDValues pid = GlobalPIDValues.pidValues;
            switch (pid.VersionCode)
            {
                case LIC_VERSION.FREE:
                    Messages.SetMessage(10052, "Free Trial to ", "フリートライアル 試用期限=");
                    Messages.SetMessage(10053, "the Professional Edition", "プロフェッショナル エディション");
                    // A trial that has not expired shows message 10051. An expired one shows the
                    // trial prefix registered as 10052, followed by message 10017.
                    text += " (" + (pid.LicenceStatus != LIC_STATUS.EXPIRED ? Messages.Message(10051) : Messages.Message(10052) + Messages.Message(10017)) + ")";
                    break;
                case LIC_VERSION.PROFESSIONAL_2:
                case LIC_VERSION.ENTERPRISE:
                    // PROFESSIONAL_2 and ENTERPRISE share one branch. Only the edition wording and
                    // the panel's enabled state depend on which one it is.
                    bool IsEnterprise = pid.VersionCode == LIC_VERSION.ENTERPRISE;
                    panel2.Enabled = IsEnterprise;
                    if (pid.IsWithTimeLimit())
                    {
                        Messages.SetMessage(10052, IsEnterprise ? "Enterprise Trial to " : "Professional Trial to ", IsEnterprise ? "エンタープライズ トライアル 試用期限=" : "プロフェッショナル トライアル 試用期限=");
                        // For a time-limited licence, the term of validity is added after the
                        // trial prefix in the short date format of the current culture. For
                        // example, an Enterprise trial reads " (Enterprise Trial to " plus the
                        // date plus ")".
                        text += " (" + Messages.Message(10052) + pid.TermOfValidity.ToShortDateString() + ")";
                    }
                    else
                    {
                        Messages.SetMessage(10053, IsEnterprise ? "Enterprise Edition" : "the Professional Edition", IsEnterprise ? "エンタープライズ エディション" : "プロフェッショナル エディション");
                        // A GeneralCode of "A" adds the "  -Upgrade-" marker inside the closing
                        // parenthesis. Any other code just closes it.
                        text += " (" + Messages.Message(10053) + (pid.GeneralCode == "A" ? "  -Upgrade-)" : ")");
                    }
                    break;
                default:
                    text += " (unknown)";
                    break;
            }
            // In batch mode, message 47 is added to the title after the licence part.
            if (m_batchMode)
            {
                text += Messages.Message(47);
            }
            // Checks whether the current Windows identity is in the built-in Administrators role.
            // The result decides whether the title shows "(On)" or "(Off)" after message 10080.
            bool IsAdministrator = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            // Long paths need .NET 4.6.2 or later, which the program always runs on.
            text += "  -  " + Messages.Message(10080) + (IsAdministrator ? "(On): " : "(Off): ") + Messages.Message(10081) + "(On)";
            m_strTitleBase = text;
            UpdateTitleLogMode();

            // When batch mode is not allowed, normal mode is checked here, so the program never
            // starts with the disabled batch button selected.
            if (!panel2.Enabled)
            {
                radioNormal.Checked = true;
            }
        }

        /// <summary>
        /// Hands the designer's controls to the tabs, then sets the menus and tab captions.
        /// </summary>
        private void Init_Main()
        {
            try
            {
                // The designer's controls are handed to the fields of the base tab classes. The
                // tab code works only through those fields, so each one must be set before that
                // code runs.
                m_tvFolders = tvFolders;
                // DoubleBuffered is a protected Control property, so it is set through reflection
                // with NonPublic binding flags. This reduces flicker when the tree redraws. The
                // same is done for the file list and both grids below.
                m_tvFolders.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(m_tvFolders, true, null);

                // InitMappings receives the grid itself, so it does not depend on m_dgvACL, which
                // is assigned only afterwards.
                AccessRuleDGV.InitMappings(dgvACL);
                m_splitContainerAutolity = splitContainerAutolity;
                m_lvFiles = lvFiles;
                m_lvFiles.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(m_lvFiles, true, null);
                // The designer makes the file list virtual; its rows come from the tab's buffer.
                InitFileListVirtual();
                m_dgvACL = dgvACL;
                // Turning off visual styles for the headers lets the header cell style set in the
                // designer, such as the green back colour, actually show.
                m_dgvACL.EnableHeadersVisualStyles = false;
                m_dgvACL.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(m_dgvACL, true, null);
                m_dgvShare = dgvShare;
                m_dgvShare.EnableHeadersVisualStyles = false;
                m_dgvShare.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(m_dgvShare, true, null);
                m_tabPermmit = tabPermmit;

                m_textBoxAutholityFolderPath.TextBoxObject = textBoxAutholityFolderPath;

                m_checkAreAccessRulesProtected = checkAreAccessRulesProtected;
                // Records the check box's state at start-up, before any folder is loaded, as the
                // first value later changes are compared against.
                m_checkAreAccessRulesProtectedBuff = m_checkAreAccessRulesProtected.Checked;

                m_imageListListView = imageListListView;

                m_buttonAutholityCommit = buttonAutholityCommit;
                m_buttonAutholityReload = buttonAutholityReload;
                m_buttonAutholityReplaceChild = buttonAutholityReplaceChild;
                m_buttonAutholityAdd = buttonAutholityAdd;
                m_buttonAutholityDelete = buttonAutholityDelete;
                m_checkBoxbuttonAutholityDetail = checkBoxbuttonAutholityDetail;
                m_progressBarAutholity = progressBarAutholity;
                m_buttonTakeOwner = buttonTakeOwner;
                m_labelBatchEditing = labelBatchEditing;
                m_labelOwnLabel = lblOwnLabel;
                m_labelOwner = lblOwner;

                m_wbv = sgwbv;
                m_sgformulaBar = sgformulaBar;

                m_textBoxOutputFolderPath.TextBoxObject = textBoxOutputFolderPath;
                m_textBoxFullPah_Current = textBoxFullPah_Current;
                m_textBoxOutputCount = textBoxOutputCount;

                m_buttonOutputList = buttonOutputList;
                m_buttonOutputCancel = buttonOutputCancel;
                m_buttonOutputSave = buttonOutputSave;

                m_numericUpDownOutputTreeLevel = numericUpDownOutputTreeLevel;

                m_checkBoxOutputFile = checkBoxOutputFile;
                m_checkBoxOutputAutholity = checkBoxOutputAutholity;
                m_checkBoxOutputAutholitySort = checkBoxOutputAutholitySort;
                m_checkBoxOutputUserMatrix = checkBoxOutputUserMatrix;
                m_checkBoxOutputShareFolder = checkBoxOutputShareFolder;
                m_checkBoxOutputReverseLookup = checkBoxOutputReverseLookup;
                m_checkBoxOutputReverseLookupInherited = checkBoxOutputReverseLookupInherited;
                m_checkBoxOutputSize = checkBoxOutputSize;
                m_checkBoxOutputTimeStamp = checkBoxOutputTimeStamp;
                m_checkBoxOutputTree = checkBoxOutputTree;

                m_groupBoxOption1 = groupBoxOption1;
                m_groupBoxOption2 = groupBoxOption2;

                m_buttonOutputShowWorkbook = buttonOutputShowWorkbook;
                m_labelMaxTreeLevel = labelMaxTreeLevel;

                // SetMenu runs after all the bindings, so the run-time Tool-menu entries it adds
                // can rely on the tab fields already being set.
                SetMenu();

                // Tab pages are looked up by the names given in the designer. Renaming a page
                // there makes this lookup return null and throw.
                tabControlMain.TabPages["tabPageOutput"].Text = Messages.Message(10);
                tabControlMain.TabPages["tabPageAutholity"].Text = Messages.Message(11);

                label1.Text = Messages.Message(36);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The two mode buttons sit side by side in the address bar's first column, which is
        /// fitted to their captions in the current language.
        /// </summary>
        private void LayoutAddressBar()
        {
            // Places the batch button 6 pixels to the right of the normal button's preferred
            // width, then sizes the panel and column to fit both captions. For example, with
            // radioNormal.Left 7 and preferred widths of 101 and 95, radioBatch.Left is 114 and
            // panel2.Width is 209. The column becomes 209 plus the panel's horizontal margin,
            // which is 215 with margins of 3 on each side.
            radioBatch.Left = radioNormal.Left + radioNormal.PreferredSize.Width + 6;
            panel2.Width = radioBatch.Left + radioBatch.PreferredSize.Width;
            tableLayoutPanelAddressbar.ColumnStyles[0].Width = panel2.Width + panel2.Margin.Horizontal;
        }

        /// <summary>
        /// DeviceDpi, which Mono's forms lack: off Windows the DPI of a Graphics of the form.
        /// </summary>
        private float WindowDpi()
        {
            // A '/' separator means the program is not running on Windows, where DeviceDpi is not
            // available. The DPI is then read from a temporary Graphics object, which the using
            // block disposes.
            if (Path.DirectorySeparatorChar == '/')
            {
                using (Graphics g = CreateGraphics()) return g.DpiX;
            }
            return DeviceDpiOnWindows();
        }

        /// <summary>
        /// DeviceDpi is referenced only inside this separate method. The runtime resolves it only
        /// when this method is first compiled, and that happens only on the Windows path.
        /// </summary>
        private float DeviceDpiOnWindows()
        {
            return DeviceDpi;
        }

        /// <summary>
        /// Asks before closing during an output or with unsaved batch edits, then saves the
        /// language, window bounds, grid columns, splitters and network places.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // A disabled Output List button means an output is still running. Either that or a
                // disabled screen triggers the OK/Cancel warning, and Cancel keeps the window
                // open.
                if (m_IsScreenEanbled == false || m_buttonOutputList.Enabled == false)
                {
                    if (MessageDialog.Show(this, Messages.Message(32), this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                // If the network places cannot be saved, closing is cancelled. Nothing below runs,
                // so the settings are not written either.
                if (SaveNetworkTree() == false)
                {
                    e.Cancel = true;
                    return;
                }

                // Asks only when batch mode is on and the editing tree's root holds at least one
                // child. A null or empty child list closes without asking.
                if (m_batchMode && m_editing != null && m_editing.Root.Children != null && m_editing.Root.Children.Count != 0)
                {
                    if (MessageDialog.Show(this, Messages.Message(52), this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                // From here the settings are only collected into FADConfig.fadConval; nothing is
                // persisted until WriteConfig at the end.
                FADConfig.fadConval.DEBUG = FADLog.IsDetail;
                FADConfig.fadConval.LICD = (int)Messages.LCID;

                FADConfig.fadConval.STATE = (int)WindowState;
                // Size and position are stored only in the Normal state. A maximized or minimized
                // window keeps the last normal bounds, and only STATE records how it was shown.
                if (WindowState == FormWindowState.Normal)
                {
                    FADConfig.fadConval.HEIGHT = this.Height;
                    FADConfig.fadConval.WIDTH = this.Width;
                    FADConfig.fadConval.X = DesktopLocation.X;
                    FADConfig.fadConval.Y = DesktopLocation.Y;
                }

                // Column widths are saved as a comma-separated list in column order. For example,
                // three columns 125, 125 and 200 wide give "125,125,200". Reading this back
                // assumes the same column count and order.
                string[] widths = new string[dgvACL.ColumnCount];
                for (int i = 0; i < widths.Length; i++) widths[i] = dgvACL.Columns[i].Width.ToString();
                FADConfig.fadConval.DGVCOLS = string.Join(",", widths);
                widths = new string[dgvShare.ColumnCount];
                for (int i = 0; i < widths.Length; i++) widths[i] = dgvShare.Columns[i].Width.ToString();
                FADConfig.fadConval.SHDGVCOLS = string.Join(",", widths);

                // The two splitter positions are stored as "top,right", for example "197,75" with
                // the designer defaults.
                FADConfig.fadConval.PNLDIS = splitContainerTop.SplitterDistance.ToString() + "," + splitContainerTopRightTab1.SplitterDistance.ToString();

                // The stored list is cleared and rebuilt from the current network nodes, so a
                // place the user removed is not kept, and the order follows the tree.
                FADConfig.fadConval.UNC.Clear();
                foreach (TreeNode node in m_treeNodeMyNetwork.Nodes)
                {
                    FADConfig.fadConval.UNC.Add(node.Text);
                }

                FADConVal.WriteConfig(FADConfig.fadConval);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemClose_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, so the menu goes through the same confirmations and
            // settings saving as the window's close button.
            this.Close();
        }

        #region designer fields
        /// <summary>
        /// Owns the main menu, both image lists and the context menu strip created in
        /// InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private MenuItem menuItemFile;
        private MenuItem menuItemClose;
        private MenuItem menuBatch;
        private MenuItem menuItemBatchClear;
        private MenuItem menuItemBatchOpen;
        private MenuItem menuItemBatchSave;
        private MenuItem menuItemBatchApply;
        private MenuItem menuItemView;
        private MenuItem menuItemRefresh;
        private MenuItem menuItemNetwork;
        private MenuItem menuItemConnect;
        private MenuItem menuItemDisconnect;
        private MenuItem menuItemUserList;
        private MenuItem menuItemUserListOutput;
        private MenuItem menuItemLicence;
        private MenuItem menuItemRegisterLicenceKey;
        private MenuItem menuItemTool;
        private MenuItem menuItemLanguage;
        private MenuItem menuItemDefault;
        private MenuItem menuItem4;
        private MenuItem menuItemJapanese;
        private MenuItem menuItemEnglish;
        private MenuItem menuItemIconColor;
        private MenuItem menuItemFetchDir;
        private MenuItem menuItemOwnerSettingDisplay;
        private MenuItem menuItemEventlog;
        private MenuItem menuItemEventlogText;
        private MenuItem menuItemLDAPPassword;
        private MenuItem menuItemRegisterLDAPPassword;
        private MenuItem menuItemHelp;
        private MenuItem menuItemVersionInfomation;
        private MenuItem menuItemReadMe;
        private MenuItem menuItemManual;
        private MenuItem menuItemSoftwareLicenseAgreement;
        private MenuItem menuItemPurchaseInfo;
        private MenuItem menuItemTest;
        private MenuItem menuItemTest1;
        private MenuItem menuItemBatchMode;
        private ImageList imageListTreeView;
        private ImageList imageListListView;
        /// <summary>
        /// Root layout of the window. The first row holds the address bar and the second holds the
        /// top split container with the folder tree and the main tabs.
        /// </summary>
        private TableLayoutPanel tableLayoutPanelMain;
        private TableLayoutPanel tableLayoutPanelAddressbar;
        private TextBox textBoxOutputFolderPath;
        private Panel panel1;
        private Label label1;
        private Panel panel2;
        private RadioButton radioBatch;
        private RadioButton radioNormal;
        private SplitContainer splitContainerTop;
        private TreeView tvFolders;
        private TabControl tabControlMain;
        private TabPage tabPageAutholity;
        private SplitContainer splitContainerTopRightTab1;
        private ListView lvFiles;
        private SplitContainer splitContainerAutolity;
        private Label lblOwner;
        private Label lblOwnLabel;
        private Label labelBatchEditing;
        private Button buttonTakeOwner;
        private CheckBox checkAreAccessRulesProtected;
        private ProgressBar progressBarAutholity;
        private Button buttonAutholityReplaceChild;
        private TextBox textBoxAutholityFolderPath;
        private Button buttonAutholityReload;
        private Button buttonAutholityCommit;
        private SplitContainer splitContainerTopRightBottomBottom;
        private TabControl tabPermmit;
        private TabPage tabNTFS;
        /// <summary>
        /// NTFS access-rule grid. Its column order here is the order saved in DGVCOLS when the
        /// window closes.
        /// </summary>
        private DataGridView dgvACL;
        private DataGridViewTextBoxColumn AccessroleRow;
        private DataGridViewCheckBoxColumn IsInherited;
        private DataGridViewComboBoxColumn AccessControlType;
        private DataGridViewTextBoxColumn GroupOrUser;
        private DataGridViewLinkColumn AccountNameDisplay;
        private DataGridViewTextBoxColumn AccountName;
        private DataGridViewTextBoxColumn AccountNameFixed;
        private DataGridViewTextBoxColumn DisplayName;
        private DataGridViewTextBoxColumn Access;
        private DataGridViewTextBoxColumn InheritedFrom;
        private DataGridViewComboBoxColumn ApplyOnto;
        private DataGridViewTextBoxColumn FileSystemRight;
        private DataGridViewTextBoxColumn InheritanceFlags;
        private DataGridViewTextBoxColumn PropagationFlags;
        private DataGridViewCheckBoxColumn IsGenericRead;
        private DataGridViewCheckBoxColumn IsGenericExecute;
        private DataGridViewCheckBoxColumn IsGenericWrite;
        private DataGridViewCheckBoxColumn IsGenericAll;
        private DataGridViewCheckBoxColumn IsFullControl;
        private DataGridViewCheckBoxColumn IsModify;
        private DataGridViewCheckBoxColumn IsReadAndExecute;
        private DataGridViewCheckBoxColumn IsRead;
        private DataGridViewCheckBoxColumn IsWrite;
        private DataGridViewCheckBoxColumn IsSpecial;
        private DataGridViewCheckBoxColumn IsExecuteFile;
        private DataGridViewCheckBoxColumn IsReadData;
        private DataGridViewCheckBoxColumn IsReadAttributes;
        private DataGridViewCheckBoxColumn IsReadExtendedAttributes;
        private DataGridViewCheckBoxColumn IsCreateFiles;
        private DataGridViewCheckBoxColumn IsAppendData;
        private DataGridViewCheckBoxColumn IsWriteAttributes;
        private DataGridViewCheckBoxColumn IsWriteExtendedAttributes;
        private DataGridViewCheckBoxColumn IsDeleteSubdirectoriesAndFiles;
        private DataGridViewCheckBoxColumn IsDelete;
        private DataGridViewCheckBoxColumn IsReadPermissions;
        private DataGridViewCheckBoxColumn IsChangePermissions;
        private DataGridViewCheckBoxColumn IsTakeOwnership;
        private DataGridViewCheckBoxColumn ApplythesePermissionsToObjects;
        private TabPage tabShared;
        /// <summary>
        /// Share-permission grid. Its column widths are saved as SHDGVCOLS when the window closes.
        /// </summary>
        private DataGridView dgvShare;
        private DataGridViewTextBoxColumn Account;
        private DataGridViewTextBoxColumn AccessType;
        private DataGridViewCheckBoxColumn FullControl;
        private DataGridViewCheckBoxColumn Change;
        private DataGridViewCheckBoxColumn Read;
        private Button buttonAutholityDelete;
        private CheckBox checkBoxbuttonAutholityDetail;
        private Button buttonAutholityAdd;
        private TabPage tabPageOutput;
        private SplitContainer splitContainerTabOutput;
        private GroupBox groupBoxOption2;
        private CheckBox checkBoxOutputShareFolder;
        private CheckBox checkBoxOutputAutholity;
        private CheckBox checkBoxOutputUserMatrix;
        private CheckBox checkBoxOutputAutholitySort;
        private CheckBox checkBoxOutputReverseLookup;
        private CheckBox checkBoxOutputReverseLookupInherited;
        private TextBox textBoxFullPah_Current;
        private GroupBox groupBoxOption1;
        private CheckBox checkBoxOutputTree;
        private Label labelMaxTreeLevel;
        private CheckBox checkBoxOutputSize;
        private CheckBox checkBoxOutputTimeStamp;
        /// <summary>
        /// Maximum tree level for output. The designer sets both the maximum and the initial value
        /// to 9999.
        /// </summary>
        private NumericUpDown numericUpDownOutputTreeLevel;
        private CheckBox checkBoxOutputFile;
        private TextBox textBoxOutputCount;
        private Button buttonOutputShowWorkbook;
        private Button buttonOutputCancel;
        private Button buttonOutputSave;
        private Button buttonOutputList;
        private TableLayoutPanel tableLayoutPanelSpreadGear;
        private Panel sgformulaBar;
        /// <summary>
        /// Host panel assigned to m_wbv in Init_Main. sgformulaBar above it, in the 30-pixel first
        /// row, is assigned to m_sgformulaBar.
        /// </summary>
        private Panel sgwbv;
        private ContextMenuStrip contextMenuStrip1;
        private System.Drawing.SizeF AutoScaleDimensions;
        private System.Drawing.Size ClientSize;
        private System.Drawing.Size MinimumSize;
        #endregion
    }
}
