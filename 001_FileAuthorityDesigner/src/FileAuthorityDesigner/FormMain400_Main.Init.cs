/*
 * The main window's fields: the controls that InitializeComponent (FormMain400_Main.3.cs) creates,
 * the Tool-menu entries and logging submenu that SetMenu adds at run time, and the network paths
 * kept between tree rebuilds.
 */
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
    public partial class FormMain400_Main : FormMain300_OutputTab
    {
        /// <summary>
        /// Texts of the network nodes, gathered before the tree is rebuilt and read back by
        /// LoadNetworkTree when no network places file exists.
        /// </summary>
        public static string[] UNCParam = null;

        private string m_strTitleBase = null;
        private bool m_IsScreenEanbled = true;
        private ToolTip m_toolTipTabNotice = null;
        private MenuItem m_menuItemAuditDiff, m_menuItemChangeHistory, m_menuItemDiskUsage, m_menuItemEffectiveAccess, m_menuItemExcelApply, m_menuItemFileHash, m_menuItemLog, m_menuItemLogDetail, m_menuItemLogEnabled, m_menuItemLogFolder, m_menuItemLogMask, m_menuItemLogSave, m_menuItemLogSaveMask, m_menuItemMigration, m_menuItemOrphanSid, m_menuItemOutputHistory, m_menuItemPasswordFiles, m_menuItemRiskCheck, m_menuItemUnusedAccount;

        #region designer fields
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
        private NumericUpDown numericUpDownOutputTreeLevel;
        private CheckBox checkBoxOutputFile;
        private TextBox textBoxOutputCount;
        private Button buttonOutputShowWorkbook;
        private Button buttonOutputCancel;
        private Button buttonOutputSave;
        private Button buttonOutputList;
        private TableLayoutPanel tableLayoutPanelSpreadGear;
        private Panel sgformulaBar;
        private Panel sgwbv;
        private ContextMenuStrip contextMenuStrip1;
        private System.Drawing.SizeF AutoScaleDimensions;
        private System.Drawing.Size ClientSize;
        private System.Drawing.Size MinimumSize;
        #endregion
    }
}
