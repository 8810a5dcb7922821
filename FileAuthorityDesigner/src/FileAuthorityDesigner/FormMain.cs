/*
 * Main window of a Windows Forms tool for viewing and editing file-system permissions. It has a
 * folder tree on the left. On the right, one tab holds the NTFS access-rule grid with a
 * share-permission view, and another builds a spreadsheet listing. Most of the work lives in
 * inherited members: the handlers here forward to those _Sub methods and turn any exception into a
 * log entry and a message box. Startup runs the constructor's Init_ chain, then Load restores
 * window geometry and grid widths from FADConfig.fadConfig, and Shown builds the tree; FormClosing
 * writes the same settings back. A normal/batch mode switch, offered only to the Enterprise
 * edition, routes edits into m_editing, which the Batch menu clears, loads, saves or applies.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

using System.DirectoryServices;
using Weldaria.Common.Object;
using Weldaria.Common.Object.FAD;
using Weldaria.Win.Class;
using FileAuthorityDesigner.EditingInfo.Adaptor;
using System.Linq;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Extends FormMain400 and binds its designer controls to the inherited m_ fields in Init_Main.
    /// Handlers such as tvFolders_Enter read those fields, so Init_Main has to run before the form
    /// is shown.
    /// </summary>
    public class FormMain : FormMain400
    {
        /// <summary>
        /// Position of tabPageOutput in tabControlMain, which InitializeComponent adds as the
        /// second page. tabControlMain_Selecting compares against it to keep batch mode off the
        /// output tab, so reordering the tabs requires changing this value.
        /// </summary>
        private const int OutputTabIndex = 1;

        /// <summary>
        /// Names of network computers kept between tree rebuilds. Load fills it from the saved UNC
        /// list, and the icon-colour and fetch-dir toggles refill it from the current network nodes
        /// just before the tree is rebuilt; being static, it is shared by every instance.
        /// </summary>
        public static string[] UNCParam = null;

        private IContainer components;
        private MainMenu mainMenu1;
        private ImageList imageListTreeView;
        private MenuItem menuItemFile;
        private MenuItem menuItemClose;
        private ImageList imageListListView;
        private MenuItem menuItemLicence;
        private MenuItem menuItemRegisterLicenceKey;
        private MenuItem menuItemView;
        private MenuItem menuItemRefresh;
        private MenuItem menuItemNetwork;
        private MenuItem menuItemConnect;
        private MenuItem menuItemDisconnect;
        private MenuItem menuItemHelp;
        private MenuItem menuItemVersionInfomation;
        private MenuItem menuItemTest1;
        private MenuItem menuItemReadMe;
        private MenuItem menuItemManual;
        private MenuItem menuItemSoftwareLicenseAgreement;
        private MenuItem menuItemUserList;
        private MenuItem menuItemUserListOutput;
        private Weldaria.Win.UserControl.TorvoLio_UC_CompanyLink torvoLio_UC_CompanyLink1;
        private SplitContainer splitContainerTop;
        private TreeView tvFolders;
        private TabControl tabControlMain;
        private TabPage tabPageAutholity;
        private SplitContainer splitContainerTopRightTab1;
        private ListView lvFiles;
        private SplitContainer splitContainerAutolity;
        private CheckBox checkAreAccessRulesProtected;
        private Button buttonAutholityReplaceChild;
        private TextBox textBoxAutholityFolderPath;
        private Button buttonAutholityReload;
        private Button buttonAutholityCommit;
        private SplitContainer splitContainerTopRightBottomBottom;
        /// <summary>
        /// Left protected internal rather than private, unlike the other designer fields, so other
        /// code in the assembly can reach the ACL grid.
        /// </summary>
        protected internal DataGridView dgvACL;
        private ProgressBar progressBarAutholity;
        private CheckBox checkBoxbuttonAutholityDetail;
        private Button buttonAutholityDelete;
        private Button buttonAutholityAdd;
        private TabPage tabPageOutput;
        private SplitContainer splitContainerTabOutput;
        private TextBox textBoxFullPah_Current;
        private GroupBox groupBoxOption1;
        private CheckBox checkBoxOutputAutholitySort;
        private CheckBox checkBoxOutputTree;
        private CheckBox checkBoxOutputSize;
        private CheckBox checkBoxOutputTimeStamp;
        private CheckBox checkBoxOutputAutholity;
        private Label labelMaxTreeLevel;
        private NumericUpDown numericUpDownOutputTreeLevel;
        private CheckBox checkBoxOutputFile;
        private TextBox textBoxOutputFolderPath;
        private TextBox textBoxOutputCount;
        private Button buttonOutputShowWorkbook;
        private Button buttonOutputCancel;
        private Button buttonOutputSave;
        private Button buttonOutputList;
        /// <summary>
        /// Workbook view on the output tab; Init_Main hands it to the base as m_wbv together with
        /// the formula bar.
        /// </summary>
        private SpreadsheetGear.Windows.Forms.WorkbookView sgwbv;
        private TableLayoutPanel tableLayoutPanelMain;
        private TableLayoutPanel tableLayoutPanelAddressbar;
        private Panel panel1;
        private Label label1;
        private CheckBox checkBoxOutputUserMatrix;
        private GroupBox groupBoxOption2;
        private CheckBox checkBoxOutputShareFolder;
        private SpreadsheetGear.Windows.Forms.FormulaBar sgformulaBar;
        private TableLayoutPanel tableLayoutPanelSpreadGear;
        private MenuItem menuItemLanguage;
        private MenuItem menuItemDefault;
        private MenuItem menuItem4;
        private MenuItem menuItemJapanese;
        private MenuItem menuItemEnglish;
        private MenuItem menuItemTest;
        private MenuItem menuItemTool;
        private DataGridViewTextBoxColumn AccessroleRow;
        private DataGridViewCheckBoxColumn IsInherited;
        private DataGridViewComboBoxColumn AccessControlType;
        private DataGridViewTextBoxColumn GroupOrUser;
        private DataGridViewLinkColumn AccountNameDisplay;
        private DataGridViewTextBoxColumn AccountName;
        private DataGridViewTextBoxColumn AccountNameFixed;
        private DataGridViewTextBoxColumn DisplayName;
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
        private Button buttonTakeOwner;
        private MenuItem menuItemPurchaseInfo;
        private TabControl tabPermmit;
        private TabPage tabNTFS;
        /// <summary>
        /// Never placed in any menu (InitializeComponent gives it Index -1 and empty text), yet
        /// SetBatchMenuState still writes m_batchMode into its Checked state.
        /// </summary>
        private MenuItem menuItemBatchMode;
        private MenuItem menuItemBatchClear;
        private MenuItem menuItemBatchOpen;
        private MenuItem menuItemBatchSave;
        private MenuItem menuItemBatchApply;
        private Label labelBatchEditing;
        private ContextMenuStrip contextMenuStrip1;
        private Panel panel2;
        private RadioButton radioBatch;
        /// <summary>
        /// radioNormal carries the only CheckedChanged handler of the pair; checking radioBatch
        /// unchecks radioNormal within panel2, which raises that handler as well.
        /// </summary>
        private RadioButton radioNormal;
        private MenuItem menuBatch;
        private MenuItem menuItemIconColor;
        private TabPage tabShared;
        private DataGridView dgvShare;
        private DataGridViewTextBoxColumn Account;
        private DataGridViewTextBoxColumn AccessType;
        private DataGridViewCheckBoxColumn FullControl;
        private DataGridViewCheckBoxColumn Change;
        private DataGridViewCheckBoxColumn Read;
        private Label lblOwner;
        private Label lblOwnLabel;
        private MenuItem menuItemFetchDir;
        private MenuItem menuItemOwnerSettingDisplay;
        private MenuItem menuItemEventlog;
        private MenuItem menuItemEventlogText;

        /// <summary>
        /// Set to false while the base locks the screen through ScreenEanbled; FormClosing reads it
        /// to ask for confirmation before closing in the middle of an operation.
        /// </summary>
        bool m_IsScreenEanbled = true;

        /// <summary>
        /// Target opened by menuItemManual_Click; the licence agreement field below feeds a menu
        /// item that SetMenu hides.
        /// </summary>
        string strTargetURLManual = "http://www.fad-vendor.example/faddocuments/";
        string strTargetURLSoftwareLicenseAgreement = "http://www.fad-vendor.example/faddocuments/";

        /// <summary>
        /// Init_CultureLCID runs first, so an unsupported LCID has been reset to DEFAULT before the
        /// other Init_ methods read messages. SetBatchMenuState comes last and rebuilds the title
        /// once more with the current m_batchMode.
        /// </summary>
        public FormMain()
        {
            InitializeComponent();

            Init_CultureLCID();
            Init_Main();
            Init_Title();
            Init_Autholity();
            Init_Output();

            SetBatchMenuState();

            // Set after InitializeComponent, whose designer code chose AutoScaleMode.Font with
            // 6x12 dimensions; switching to None stops further automatic rescaling of the layout
            // already built.
            this.AutoScaleMode = AutoScaleMode.None;
        }

        /// <summary>
        /// Clears all three language checks, then checks the one matching
        /// TorvoLio_MessageManager.LCID, read as an int and reinterpreted as ENUM_LCIDAPP. A value
        /// outside the three known members is replaced by DEFAULT, both in the message manager and
        /// in the menu, so exactly one item ends up checked.
        /// </summary>
        protected void Init_CultureLCID()
        {
            menuItemDefault.Checked = menuItemJapanese.Checked = menuItemEnglish.Checked = false;


            // LCID による処理の振り分け（現在のカルチャから）
            int intCultureLCID = (int)TorvoLio_MessageManager.LCID;

            switch ((TorvoLio_MessageManager.ENUM_LCIDAPP)intCultureLCID)
            {
                case TorvoLio_MessageManager.ENUM_LCIDAPP.ENGLISH:
                    menuItemEnglish.Checked = true;
                    break;
                case TorvoLio_MessageManager.ENUM_LCIDAPP.DEFAULT:
                    menuItemDefault.Checked = true;
                    break;
                case TorvoLio_MessageManager.ENUM_LCIDAPP.JAPANESE:
                    menuItemJapanese.Checked = true;
                    break;
                default:
                    TorvoLio_MessageManager.SetCurrentCultureLCID(TorvoLio_MessageManager.ENUM_LCIDAPP.DEFAULT);
                    menuItemDefault.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// フォームのタイトルを作成します。
        /// </summary>
        private void Init_Title()
        {

            // panel2 holds the normal/batch radios. It starts disabled and only the ENTERPRISE
            // branches below turn it back on, so batch mode is offered only to that edition.
            panel2.Enabled = false;

            // The title is built in this order: message 100, the version, a licence part in
            // parentheses, the batch marker when m_batchMode is set, then the administrator and
            // framework flags. A licensed Professional build run elevated gives message 100, (Ver.
            // and the version), (message 10053), two spaced dashes, message 10080(On): and message
            // 10081(On).
            string text = TorvoLio_MessageManager.Message(100);
            text += "(Ver. " + Application.ProductVersion + ")";


            // The edition in PID.PIDCore.GlobalPIDValues decides both the suffix and whether
            // panel2 is enabled; an edition not listed ends in (unknown) with panel2 left
            // disabled.
            switch (PID.PIDCore.GlobalPIDValues.pidValues.VersionCode)
            {
                case PID.PIDCore.LIC_VERSION.FREE:
                    panel2.Enabled = false;
                    radioNormal.Checked = true;

                    // SetMessage registers an English and a Japanese text under ids 10052 and
                    // 10053. The lookups just below and later ones, such as in
                    // buttonOutputList_Click, then return edition-specific wording.
                    TorvoLio_MessageManager.SetMessage(10052, "Free Trial to ", "フリートライアル 試用期限=");
                    TorvoLio_MessageManager.SetMessage(10053, "the Professional Edition", "プロフェッショナル エディション");

                    // An unexpired free licence shows message 10051; an expired one shows 10052
                    // followed by 10017.
                    if (PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus != PID.PIDCore.LIC_STATUS.EXPIRED)
                    {
                        text += " (" + TorvoLio_MessageManager.Message(10051) + ")";
                    }
                    else
                    {
                        text += " (" + TorvoLio_MessageManager.Message(10052) + TorvoLio_MessageManager.Message(10017) + ")";
                    }
                    break;
                case PID.PIDCore.LIC_VERSION.PROFESSIONAL_2:
                case PID.PIDCore.LIC_VERSION.ENTERPRISE:
                    // Time-limited Professional_2 or Enterprise licences show the trial text plus
                    // TermOfValidity as a short date; permanent ones show the edition name
                    // instead.
                    if (PID.PIDCore.GlobalPIDValues.pidValues.IsWithTimeLimit())
                    {
                        switch (PID.PIDCore.GlobalPIDValues.pidValues.VersionCode)
                        {
                            case PID.PIDCore.LIC_VERSION.PROFESSIONAL_2:
                                TorvoLio_MessageManager.SetMessage(10052, "Professional Trial to ", "プロフェッショナル トライアル 試用期限=");
                                break;
                            case PID.PIDCore.LIC_VERSION.ENTERPRISE:
                                panel2.Enabled = true;
                                TorvoLio_MessageManager.SetMessage(10052, "Enterprise Trial to ", "エンタープライズ トライアル 試用期限=");
                                break;

                        }
                        text += " (" + TorvoLio_MessageManager.Message(10052) + PID.PIDCore.GlobalPIDValues.pidValues.TermOfValidity.ToShortDateString() + ")";
                    }
                    else
                    {
                        switch (PID.PIDCore.GlobalPIDValues.pidValues.VersionCode)
                        {
                            case PID.PIDCore.LIC_VERSION.PROFESSIONAL_2:
                                TorvoLio_MessageManager.SetMessage(10053, "the Professional Edition", "プロフェッショナル エディション");
                                break;
                            case PID.PIDCore.LIC_VERSION.ENTERPRISE:
                                panel2.Enabled = true;
                                TorvoLio_MessageManager.SetMessage(10053, "Enterprise Edition", "エンタープライズ エディション");
                                break;
                        }
                        // GeneralCode A appends an Upgrade marker after the edition name.
                        if (PID.PIDCore.GlobalPIDValues.pidValues.GeneralCode == "A")
                        {
                            text += " (" + TorvoLio_MessageManager.Message(10053) + "  -Upgrade-)";
                        }
                        else
                        {
                            text += " (" + TorvoLio_MessageManager.Message(10053) + ")";
                        }
                    }
                    break;
                default:
                    text += " (unknown)";
                    break;
            }

            // SetBatchMenuState calls this method again on every mode change, so the batch marker
            // keeps following m_batchMode.
            if (m_batchMode)
            {
                text += TorvoLio_MessageManager.Message(47);
            }
            text += "  -  ";

            // Both flags come from TorvoLio_Static and are rendered as (On) or (Off) after their
            // message labels, the first followed by a colon.
            if (TorvoLio_Static.IsAdministrator())
            {
                
                text += TorvoLio_MessageManager.Message(10080) + "(On): ";
            }
            else
            {
                 
                text += TorvoLio_MessageManager.Message(10080) + "(Off): ";
            }

            if (TorvoLio_Static.Is4_6_2_Or_later())
            {
                text += TorvoLio_MessageManager.Message(10081) + "(On)";
            }
            else
            {
                text += TorvoLio_MessageManager.Message(10081) + "(Off)";
            }
            this.Text = text;

            // Forcing radioNormal checked keeps batch mode off when the radios are unavailable. If
            // radioNormal was unchecked, this raises radioNormal_CheckedChanged, which leaves
            // batch mode and comes back here through SetBatchMenuState. The second pass finds
            // radioNormal already checked, so the recursion ends.
            if (!panel2.Enabled)
            {
                radioNormal.Checked = true;
            }
        }

        /// <summary>
        /// Binds designer controls to the inherited m_ fields, turns on double buffering and
        /// relabels the menus and tabs. It runs again after a language switch, and every assignment
        /// simply overwrites the previous one. Any exception is logged and shown rather than
        /// thrown, so construction continues with whatever fields were set before the failure.
        /// </summary>
        private void Init_Main()
        {
            try
            {
                m_tvFolders = tvFolders;
                // DoubleBuffered is a protected Control property, so it is set through reflection
                // with NonPublic binding. The same is done for lvFiles, dgvACL and dgvShare to
                // reduce flicker while they are refilled.
                m_tvFolders.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(m_tvFolders, true, null);

                // Registers dgvACL with AccessRuleDGV before the base field m_dgvACL is assigned a
                // few lines below.
                AccessRuleDGV.InitMappings(dgvACL);
                m_splitContainerAutolity = splitContainerAutolity;
                m_lvFiles = lvFiles;
                m_lvFiles.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(m_lvFiles, true, null);
                m_dgvACL = dgvACL;
                m_dgvACL.EnableHeadersVisualStyles = false;
                m_dgvACL.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(m_dgvACL, true, null);
                m_dgvShare = dgvShare;
                m_dgvShare.EnableHeadersVisualStyles = false;
                m_dgvShare.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(m_dgvShare, true, null);
                m_tabPermmit = tabPermmit;

                // The base owns wrapper objects for the two path boxes and receives each TextBox
                // through TextBoxObject, rather than having the field itself replaced.
                m_textBoxAutholityFolderPath.TextBoxObject = textBoxAutholityFolderPath;

                m_checkAreAccessRulesProtected = checkAreAccessRulesProtected;
                // Snapshot of the protected-rules checkbox as laid out, kept in
                // m_checkAreAccessRulesProtectedBuff alongside the live control.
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
                m_checkBoxOutputSize = checkBoxOutputSize;
                m_checkBoxOutputTimeStamp = checkBoxOutputTimeStamp;
                m_checkBoxOutputTree = checkBoxOutputTree;

                m_groupBoxOption1 = groupBoxOption1;
                m_groupBoxOption2 = groupBoxOption2;

                m_buttonOutputShowWorkbook = buttonOutputShowWorkbook;
                m_labelMaxTreeLevel = labelMaxTreeLevel;

                // SetMenu runs after all bindings because it ends in
                // setVisual_OwnerSettingDisplay, which rebuilds the folder tree through base
                // methods that read these fields.
                SetMenu();

                // The Test menu, hidden in the designer, becomes visible only when
                // ApplicationScope_Define.ISTEST_MODE is set.
                if (ApplicationScope_Define.ISTEST_MODE)
                {
                    menuItemTest.Visible = true;
                }

                // Tabs are looked up by their designer names, so renaming tabPageOutput or
                // tabPageAutholity in InitializeComponent makes these lookups return null.
                tabControlMain.TabPages["tabPageOutput"].Text = TorvoLio_MessageManager.Message(10);
                tabControlMain.TabPages["tabPageAutholity"].Text = TorvoLio_MessageManager.Message(11);

                label1.Text = TorvoLio_MessageManager.Message(36);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sets every menu and radio caption from TorvoLio_MessageManager by message id, then
        /// applies licence-dependent state and the FADConfig.fadConfig toggles. Init_Main calls it
        /// again on a language change, so every item is rewritten each time.
        /// </summary>
        private void SetMenu()
        {
            radioNormal.Text = TorvoLio_MessageManager.Message(49);
            radioBatch.Text = TorvoLio_MessageManager.Message(50);

            menuItemFile.Text = TorvoLio_MessageManager.Message(12);
            menuItemClose.Text = TorvoLio_MessageManager.Message(13);
            
            menuBatch.Text = TorvoLio_MessageManager.Message(41);
            menuItemBatchClear.Text = TorvoLio_MessageManager.Message(43);
            menuItemBatchOpen.Text = TorvoLio_MessageManager.Message(44);
            menuItemBatchSave.Text = TorvoLio_MessageManager.Message(45);
            menuItemBatchApply.Text = TorvoLio_MessageManager.Message(46);

            menuItemView.Text = TorvoLio_MessageManager.Message(14);
            menuItemRefresh.Text = TorvoLio_MessageManager.Message(15);

            menuItemLicence.Text = TorvoLio_MessageManager.Message(16);

            // A valid licence labels the Register item with message 51, and
            // menuItemRegisterLicenceKey_Click then treats a click as removal; otherwise the item
            // shows message 17.
            if (PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus == PID.PIDCore.LIC_STATUS.VALID)
            {
                menuItemRegisterLicenceKey.Text = TorvoLio_MessageManager.Message(51);
            }
            else
            {
                menuItemRegisterLicenceKey.Text = TorvoLio_MessageManager.Message(17);
            }
            menuItemNetwork.Text = TorvoLio_MessageManager.Message(18);
            menuItemConnect.Text = TorvoLio_MessageManager.Message(19);
            menuItemDisconnect.Text = TorvoLio_MessageManager.Message(20);
            menuItemUserList.Text = TorvoLio_MessageManager.Message(21);
            menuItemUserListOutput.Text = TorvoLio_MessageManager.Message(22);

            menuItemHelp.Text = TorvoLio_MessageManager.Message(23);
            menuItemVersionInfomation.Text = TorvoLio_MessageManager.Message(24);

            menuItemReadMe.Text = TorvoLio_MessageManager.Message(25);
            // ReadMe and the licence agreement keep their click handlers but are hidden from the
            // Help menu.
            menuItemReadMe.Visible = false;

            menuItemManual.Text = TorvoLio_MessageManager.Message(26);

            menuItemSoftwareLicenseAgreement.Text = TorvoLio_MessageManager.Message(27);
            menuItemSoftwareLicenseAgreement.Visible = false;

            menuItemPurchaseInfo.Text = TorvoLio_MessageManager.Message(37);
            // PurchaseInfo stays enabled for FREE. For other editions it is disabled and removed
            // from the Help menu once the licence has no time limit, while time-limited licences
            // keep it as laid out.
            switch (PID.PIDCore.GlobalPIDValues.pidValues.VersionCode)
            {
                case PID.PIDCore.LIC_VERSION.FREE:
                    menuItemPurchaseInfo.Enabled = true;
                    break;
                default:
                    if (!PID.PIDCore.GlobalPIDValues.pidValues.IsWithTimeLimit())
                    {
                        menuItemPurchaseInfo.Enabled = false;
                        menuItemHelp.MenuItems.Remove(menuItemPurchaseInfo);
                    }
                    break;
            }

            menuItemTool.Text = TorvoLio_MessageManager.Message(28);

            menuItemLanguage.Text = TorvoLio_MessageManager.Message(29);

            menuItemJapanese.Text = TorvoLio_MessageManager.Message(30);
            menuItemEnglish.Text = TorvoLio_MessageManager.Message(31);
            menuItemDefault.Text = TorvoLio_MessageManager.Message(35);

            // 利用者/グループを検索するための識別語を初期化！（文言取得後）
            MYCOMPUTER = TorvoLio_MessageManager.Message(101);
            MYNETWORK = TorvoLio_MessageManager.Message(102);
            SEARCHACCOUNT = TorvoLio_MessageManager.Message(1017);

            menuItemIconColor.Text = TorvoLio_MessageManager.Message(54);

            // On FREE the colour-icon check is cleared and COLORICON is written false to the
            // config, overriding any value saved by a licensed run.
            if (PID.PIDCore.GlobalPIDValues.pidValues.VersionCode == PID.PIDCore.LIC_VERSION.FREE)
            {
                menuItemIconColor.Checked = false;
                FADConfig.fadConfig.COLORICON = false;
            }
            else
            {
                menuItemIconColor.Checked = FADConfig.fadConfig.COLORICON;
            }

            menuItemFetchDir.Text = TorvoLio_MessageManager.Message(55);
            menuItemFetchDir.Checked = FADConfig.fadConfig.FETCHDIR;

            // setVisual_OwnerSettingDisplay applies the saved flag to the owner controls and also
            // rebuilds the tree, so each call of SetMenu repopulates tvFolders.
            menuItemOwnerSettingDisplay.Text = TorvoLio_MessageManager.Message(56);
            menuItemOwnerSettingDisplay.Checked = FADConfig.fadConfig.OwnerSettingDisplay;
            setVisual_OwnerSettingDisplay();

            // イベントログ
            menuItemEventlog.Text = TorvoLio_MessageManager.Message(57);
            // The two event-log items only mirror their config flags here; their click handlers
            // flip both the menu check and the config.
            menuItemEventlog.Checked = FADConfig.fadConfig.Evnetlog;

            menuItemEventlogText.Text = TorvoLio_MessageManager.Message(58);
            menuItemEventlogText.Checked = FADConfig.fadConfig.EvnetlogText;
        }


        /// <summary>
        /// Override called by the base to lock or unlock the window during long work. It records
        /// the state for FormClosing and disables the main layout plus the File, View, Licence,
        /// Network, User List and Help menus. The Batch and Tool menus are left as they are.
        /// </summary>
        protected override void ScreenEanbled(bool IsEnabled)
        {
            try
            {
                m_IsScreenEanbled = IsEnabled;
                tableLayoutPanelMain.Enabled = IsEnabled;
                menuItemFile.Enabled = IsEnabled;
                menuItemView.Enabled = IsEnabled;
                menuItemLicence.Enabled = IsEnabled;
                menuItemNetwork.Enabled = IsEnabled;
                menuItemUserList.Enabled = IsEnabled;
                menuItemHelp.Enabled = IsEnabled;
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Applies painting styles, then restores window placement, grid column widths and splitter
        /// positions from FADConfig.fadConfig, and finally exposes the saved network list through
        /// UNCParam. Only the style block reports its errors; the placement block swallows its
        /// exceptions.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            try
            {
                //double_buffering
                this.SetStyle(ControlStyles.ResizeRedraw, true);
                this.SetStyle(ControlStyles.DoubleBuffer, true);
                this.SetStyle(ControlStyles.UserPaint, true);
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            #region windowstateの設定

            this.StartPosition = FormStartPosition.WindowsDefaultLocation;

            #endregion
            #region gridcolumn_width

            // DGVCOLS is a comma list of widths that FormMain_FormClosing writes in column order.
            // It is applied only when its entry count equals dgvACL's column count, so adding or
            // removing a column discards the saved widths and keeps the designer ones. Negative
            // entries are skipped: with three columns, 30,-1,60 sets the first and third widths
            // and leaves the second as it was.
            if (!string.IsNullOrEmpty(FADConfig.fadConfig.DGVCOLS))
            {
                string[] temp = FADConfig.fadConfig.DGVCOLS.Split(',');

                if (temp.Length == this.dgvACL.Columns.Count)
                {
                    for (int i = 0; i < temp.Length; i++)
                    {

                        if (i <= this.dgvACL.ColumnCount && int.Parse(temp[i]) >= 0)
                        {
                            this.dgvACL.Columns[i].Width = int.Parse(temp[i]);
                        }
                    }
                }
            }
            else
            {
                // NTFS 権限データグリッドビュー。

                for (int i = 0; i < this.dgvACL.ColumnCount; i++)
                {
                    // With no saved widths every column starts at 30 pixels and the named text and
                    // combo columns are widened afterwards, which is why the loop must come first.
                    this.dgvACL.Columns[i].Width = 30;
                }

                this.dgvACL.Columns["AccessControlType"].Width = 60;
                this.dgvACL.Columns["AccountNameDisplay"].Width = 150;
                this.dgvACL.Columns["DisplayName"].Width = 120;
                this.dgvACL.Columns["ApplyOnto"].Width = 120;
                this.dgvACL.Columns["ApplythesePermissionsToObjects"].Width = 70;
                this.dgvACL.Columns["FileSystemRight"].Width = 60;
            }

            // dgvShare follows the same rule with SHDGVCOLS; without saved widths each of its
            // columns gets 100 pixels.
            if (!string.IsNullOrEmpty(FADConfig.fadConfig.SHDGVCOLS))
            {
                string[] temp = FADConfig.fadConfig.SHDGVCOLS.Split(',');

                if (temp.Length == this.dgvShare.Columns.Count)
                {
                    for (int i = 0; i < temp.Length; i++)
                    {
                        if (i <= this.dgvShare.ColumnCount && int.Parse(temp[i]) >= 0)
                        {
                            this.dgvShare.Columns[i].Width = int.Parse(temp[i]);
                        }
                    }
                }
            }
            else
            {
                // 共有アクセスデータグリッドビュー。

                for (int i = 0; i < this.dgvShare.ColumnCount; i++)
                {
                    this.dgvShare.Columns[i].Width = 100;
                }
            }

            #endregion

            #region windowstateの設定

            try
            {
                // Zero or negative saved coordinates are clamped to 0 before SetDesktopLocation,
                // so a stored X of -8 becomes 0.
                if (FADConfig.fadConfig.X <= 0)
                {
                    FADConfig.fadConfig.X = 0;
                }
                if (FADConfig.fadConfig.Y <= 0)
                {
                    FADConfig.fadConfig.Y = 0;
                }

                SetDesktopLocation(FADConfig.fadConfig.X, FADConfig.fadConfig.Y);

                // Negative saved sizes are ignored, keeping the designer size.
                if (FADConfig.fadConfig.HEIGHT >= 0)
                {
                    this.Height = FADConfig.fadConfig.HEIGHT;
                }
                if (FADConfig.fadConfig.WIDTH >= 0)
                {
                    this.Width = FADConfig.fadConfig.WIDTH;
                }

                // STATE holds the int value of FormWindowState saved on close (0 Normal, 1
                // Minimized, 2 Maximized); any other number opens the window Normal.
                switch (FADConfig.fadConfig.STATE)
                {
                    case 0:
                        this.WindowState = FormWindowState.Normal;
                        break;
                    case 1:
                        this.WindowState = FormWindowState.Minimized;
                        break;
                    case 2:
                        this.WindowState = FormWindowState.Maximized;
                        break;
                    default:
                        this.WindowState = FormWindowState.Normal;
                        break;
                }

                //  最小ウィンドウサイズ設定。
                this.MinimumSize = new Size(768, 680);

                // PNLDIS stores the two splitter distances as left,right, so 197,84 sets
                // splitContainerTop to 197 and splitContainerTopRightTab1 to 84. A zero or
                // negative part keeps the current distance, and a list without exactly two parts
                // is ignored.
                if (!string.IsNullOrEmpty(FADConfig.fadConfig.PNLDIS))
                {
                    string[] sp = FADConfig.fadConfig.PNLDIS.Split(',');

                    if (sp.Length == 2)
                    {
                        if (int.Parse(sp[0]) > 0)
                        {
                            this.splitContainerTop.SplitterDistance = int.Parse(sp[0]);
                        }

                        if (int.Parse(sp[1]) > 0)
                        {
                            this.splitContainerTopRightTab1.SplitterDistance = int.Parse(sp[1]);
                        }
                    }
                }

            }
            catch (Exception)
            {
                //WindowStateの指定に問題がないか念のためにハンドリング
            }

            #endregion


            // The saved network names replace UNCParam only when the list is non-empty; otherwise
            // UNCParam keeps its current value.
            if (FADConfig.fadConfig.UNC.Count > 0)
            {
                UNCParam = FADConfig.fadConfig.UNC.ToArray();
            }
        }
        /// <summary>
        /// The tree is filled once the window is on screen, with ListTreeTop before
        /// LoadNetworkTree; a failure in either is logged and shown.
        /// </summary>
        private void FormMain_Shown(object sender, EventArgs e)
        {
            try
            {
                ListTreeTop();
                LoadNetworkTree();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Three checks run in order, and any of them can cancel the close. The first asks for
        /// confirmation while the screen is locked or the Output List button is disabled. The
        /// second cancels when SaveNetworkTree returns false, and the third asks again when batch
        /// edits are pending. Only after all pass are the settings copied into FADConfig.fadConfig
        /// and written by FADConVal.WriteConfig. An exception there is shown but does not stop the
        /// window from closing.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (m_IsScreenEanbled == false || m_buttonOutputList.Enabled == false) // ↓を行うと重複エラー（PID発行以降や出力時）
                {
                    if (TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(32), this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                if (SaveNetworkTree() == false)
                {
                    e.Cancel = true;
                    return;
                }

                // Pending batch edits are the entries under m_editing.Root.Children; a null
                // editing root or an empty child list closes without asking.
                if (m_batchMode && m_editing != null && m_editing.Root.Children != null && m_editing.Root.Children.Count != 0)
                {
                    if (TorvoLio_Message.Show(this,TorvoLio_MessageManager.Message(52), this.Text, MessageBoxButtons.OKCancel,MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                // A null Static_ObjDebug is saved as debug off.
                if (TorvoLio_TextLog.Static_ObjDebug == null)
                {
                    FADConfig.fadConfig.DEBUG = false;
                }
                else
                {
                    FADConfig.fadConfig.DEBUG = (bool)TorvoLio_TextLog.Static_ObjDebug;
                }

                FADConfig.fadConfig.LICD = (int)TorvoLio_MessageManager.LCID;

                // STATE is always saved, but size and position only while the window is Normal, so
                // closing maximized or minimized keeps the previous normal bounds for the next
                // Load.
                FADConfig.fadConfig.STATE = (int)WindowState;
                if ((int)WindowState == (int)FormWindowState.Normal)
                {
                    FADConfig.fadConfig.HEIGHT = this.Height;
                    FADConfig.fadConfig.WIDTH = this.Width;
                    FADConfig.fadConfig.X = DesktopLocation.X;
                    FADConfig.fadConfig.Y = DesktopLocation.Y;

                }

                // Widths are joined with commas in column index order, the format FormMain_Load
                // parses; columns of 30, 60 and 150 pixels give 30,60,150. The loop stops before
                // the last column so the final width is appended without a trailing comma.
                string strColumn = "";
                int i = 0;
                for (i = 0; i < this.dgvACL.ColumnCount - 1; i++)
                {
                    strColumn += this.dgvACL.Columns[i].Width.ToString() + ",";
                }
                strColumn += this.dgvACL.Columns[i].Width.ToString();
                FADConfig.fadConfig.DGVCOLS = strColumn;

                strColumn = "";
                for (i = 0; i < this.dgvShare.ColumnCount - 1; i++)
                {
                    strColumn += this.dgvShare.Columns[i].Width.ToString() + ",";
                }
                strColumn += this.dgvShare.Columns[i].Width.ToString();
                FADConfig.fadConfig.SHDGVCOLS = strColumn;

                // Splitter distances are saved as left,right for the PNLDIS branch of Load.
                FADConfig.fadConfig.PNLDIS = this.splitContainerTop.SplitterDistance.ToString() + "," + this.splitContainerTopRightTab1.SplitterDistance.ToString();

                // The UNC list is rebuilt from the texts of the direct children of
                // FormMain300.m_treeNodeMyNetwork, replacing what was loaded at startup.
                FADConfig.fadConfig.UNC.Clear();

                if (FormMain300.m_treeNodeMyNetwork.Nodes.Count > 0)
                {
                    for (i = 0; i < FormMain300.m_treeNodeMyNetwork.Nodes.Count; i++)
                    {
                        FADConfig.fadConfig.UNC.Add(FormMain300.m_treeNodeMyNetwork.Nodes[i].Text);
                    }

                }

                FADConVal.WriteConfig(FADConfig.fadConfig);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Re-derives licence status from a file named lic in the application base directory. If
        /// the file exists, the status becomes VALID and the menu is relabelled for removal. If it
        /// is missing, the status becomes Empty and the edition FREE, so deleting the file also
        /// drops any paid edition held in memory.
        /// </summary>
        private void setLicenseMenu()
        {

            if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lic")))
            {
                PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus = PID.PIDCore.LIC_STATUS.VALID;
                this.menuItemRegisterLicenceKey.Text = TorvoLio_MessageManager.Message(51);
            }
            else
            {
                this.menuItemRegisterLicenceKey.Text = TorvoLio_MessageManager.Message(17);
                PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus = PID.PIDCore.LIC_STATUS.Empty;
                PID.PIDCore.GlobalPIDValues.pidValues.VersionCode = PID.PIDCore.LIC_VERSION.FREE;
            }
        }

        /// <summary>
        /// With a valid licence the item acts as removal: after confirmation the lic file is
        /// deleted and status and title are recomputed. Otherwise the registration dialog runs
        /// modally and the lic file is checked afterwards, whatever the dialog returned. Init_Title
        /// then rebuilds the caption, which also resets panel2 and may force normal mode.
        /// </summary>
        private void menuItemRegisterLicenceKey_Click(object sender, EventArgs e)
        {
            try
            {
                if (PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus == PID.PIDCore.LIC_STATUS.VALID)
                {
                    if (TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(10019), this.Text,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lic"));
                        setLicenseMenu();
                        Init_Title();
                    }

                }
                else
                {
                    PIDWin_RegFormFAD1 frm = new PIDWin_RegFormFAD1();
                    frm.ShowDialog();
                    setLicenseMenu();
                    Init_Title();
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuTest_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Same action as F5 in FormMain_KeyDown, which the form receives first because KeyPreview
        /// is set.
        /// </summary>
        private void menuItemRefresh_Click(object sender, EventArgs e)
        {

            refreshTree();
        }

        private void menuItemConnect_Click(object sender, EventArgs e)
        {
            try
            {
                ListTreeTop_NetworkConnect();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemDisconnect_Click(object sender, EventArgs e)
        {
            try
            {
                ListTreeTop_NetworkDisconnect();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemVersionInfomation_Click(object sender, EventArgs e)
        {
            try
            {
                using (VersionInfomation vInfo = new VersionInfomation())
                {
                    vInfo.ShowDialog(this);
                    vInfo.Dispose();
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Picks a readme next to the executable by language: the English file for ENGLISH and
        /// DEFAULT, the Japanese file for JAPANESE, and readme.txt for any other LCID.
        /// </summary>
        private void menuItemReadMe_Click(object sender, EventArgs e)
        {
            // 拡張子が.txtである，それに関連付けられたアプリケーションがない場合は，例外が発生する。

            try
            {
                string readmeFileName = "readme.txt";
                switch ((TorvoLio_MessageManager.ENUM_LCIDAPP)TorvoLio_MessageManager.LCID)
                {
                    case TorvoLio_MessageManager.ENUM_LCIDAPP.ENGLISH:
                        readmeFileName = "ReadMe_en.txt";
                        break;
                    case TorvoLio_MessageManager.ENUM_LCIDAPP.DEFAULT:
                        readmeFileName = "ReadMe_en.txt";
                        break;
                    case TorvoLio_MessageManager.ENUM_LCIDAPP.JAPANESE:
                        readmeFileName = "ReadMe_ja.txt";
                        break;
                    default:
                        break;
                }

                TorvoLio_MISC.StartProcessOnExecutableDirectoryPath(this, readmeFileName);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("ReadMe.txt", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemManual_Click(object sender, EventArgs e)
        {
            // 拡張子が.pdfである，それに関連付けられたアプリケーションがない場合は，例外が発生する。
            try
            {
                // GotoWebSite_String receives message 33 together with strTargetURLManual.
                TorvoLio_WebSite.GotoWebSite_String(this, TorvoLio_MessageManager.Message(33), strTargetURLManual);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("Manual.pdf", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemSoftwareLicenseAgreement_Click(object sender, EventArgs e)
        {
            // 拡張子が.pdfである，それに関連付けられたアプリケーションがない場合は，例外が発生する。
            try
            {
                TorvoLio_WebSite.GotoWebSite_String(this, TorvoLio_MessageManager.Message(34), strTargetURLSoftwareLicenseAgreement);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// UserList needs Init_SpreadGear before it is shown. It runs modally and is disposed
        /// afterwards, and failures here appear as warnings rather than errors.
        /// </summary>
        private void menuItemUserListOutput_Click(object sender, EventArgs e)
        {
            try
            {
                UserList userlistform = new UserList();
                userlistform.Init_SpreadGear();
                userlistform.StartPosition = FormStartPosition.CenterParent;
                userlistform.ShowDialog(this);
                userlistform.Dispose();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }


        /// <summary>
        /// Loads the node being selected before the selection changes. Any failure, caught by type
        /// but handled alike, is logged, shown and cancels the selection. tvFolders therefore stays
        /// on the previous node instead of pointing at one whose contents failed to load.
        /// </summary>
        private void tvFolders_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            try
            {
                ExecutetvFolders(e.Node);
            }
            catch (IOException ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
            catch (UnauthorizedAccessException ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        private void tvFolders_DoubleClick(object sender, EventArgs e)
        {
            try
            {
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Dispatches on the node's SelectedImageIndex, which doubles as the node kind. In
        /// imageListTreeView, 0 is MyComputer.bmp, 6 is network.bmp, and 7 and 8 are the computer
        /// images under the network node; every other index is treated as a folder and handled by
        /// ListTree. When m_Skip_ExecutetvFolders is set, nothing is loaded.
        /// </summary>
        private void ExecutetvFolders(TreeNode treeNodeCurrent)
        {
            try
            {
                if (m_Skip_ExecutetvFolders)
                {
                    return;
                }
                this.Cursor = Cursors.WaitCursor;

                // Returning to the NTFS tab (index 0) before loading keeps the share grid from
                // showing another node's data; the assignment raises tabPermmit_Selecting when the
                // index actually changes.
                tabPermmit.SelectedIndex = 0;
                this.lblOwner.Text = "";

                switch (treeNodeCurrent.SelectedImageIndex)
                {
                    case 0:
                        // マイコンピュータ
                        ListTreeTop_MyComputer();
                        break;
                    case 6:
                        // マイネットワーク
                        ListTreeTop_MyNetwork();
                        break;
                    case 7:
                    case 8:
                        // マイネットワークのマシン
                        ThreadListTreeTop_MyNetworkComputer(treeNodeCurrent);
                        break;
                    default:
                        ListTree(treeNodeCurrent);
                        break;
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                // Logged here and again by the caller, since every caller of this method logs what
                // it catches before showing it.
                throw ex;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// When the tree regains focus with a node selected, the folder path box is cleared and
        /// that node is loaded again with painting suspended. With no selection it returns early,
        /// and EndUpdate still runs from the finally block.
        /// </summary>
        private void tvFolders_Enter(object sender, EventArgs e)
        {
            try
            {
                if (m_tvFolders.SelectedNode == null)
                {
                    return;
                }

                tvFolders.BeginUpdate();
                m_textBoxAutholityFolderPath.Text = "";

                ExecutetvFolders(m_tvFolders.SelectedNode);
                return;
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                tvFolders.EndUpdate();
            }
        }
        /// <summary>
        /// Shows the access rules for the list item just selected; deselection events are ignored.
        /// </summary>
        private void lvFiles_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                if (e.IsSelected)
                {
                    try
                    {
                        // The path is the tree node's FullPath, a backslash and the item text, so
                        // FullPath X\Y and item a.txt give X\Y\a.txt before
                        // GetFullPathFromTreeNodeFix resolves it. The flag is true for image
                        // indexes 0 and 2 to 9 and false for 1 (Nothing.ico in imageListListView)
                        // or any index outside that set.
                        dgv_ListDGVAuthority(GetFullPathFromTreeNodeFix(tvFolders.SelectedNode.FullPath + "\\" + e.Item.Text, (from x in new int[] { 0, 2, 3, 4, 5, 6, 7, 8, 9 }
                                                                                                                                where e.Item.ImageIndex.Equals(x)
                                                                                                                                select x).Count() > 0));
                    }
                    catch (Exception ex)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                        // Shows ex.ToString(), the full exception text with its stack trace,
                        // unlike the Message-only boxes elsewhere.
                        TorvoLio_Message.Show(this, ex.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                return;
            }
            catch (IOException ex)
            {
                string errMessage = "Drive not ready or directory does not exist.";
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(errMessage, ex);
                TorvoLio_Message.Show(this, errMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (UnauthorizedAccessException ex)
            {

                string errMessage = "Drive or directory access denided.";
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(errMessage, ex);
                TorvoLio_Message.Show(this, errMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Double-click opens the item through lvFiles_Enter_Sub, the same path as the Enter key
        /// below.
        /// </summary>
        private void lvFiles_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                lvFiles_Enter_Sub(sender);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void lvFiles_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter is acted on; every other key passes through untouched.
                if (e.KeyCode == Keys.Enter)
                {
                    lvFiles_Enter_Sub(sender);
                }
                return;
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// The dgvACL handlers from here on are thin wrappers: each forwards to its _Sub method and
        /// turns any exception into a log entry and an error box, so no grid event lets an
        /// exception escape its handler.
        /// </summary>
        private void dgvACL_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                dgvACL_CurrentCellChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void dgvACL_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                dgvACL_CurrentCellDirtyStateChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void dgvACL_Click(object sender, EventArgs e)
        {
            try
            {
                dgvACL_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void dgvACL_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                dgvACL_KeyUp_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void dgvACL_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                dgvACL_CellDoubleClick_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void dgvACL_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                dgvACL_CellContentClick_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void dgvACL_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                dgvACL_CellEnter_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dgvACL_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                dgvACL_CellValueChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// CheckedChanged fires for user clicks and for programmatic changes alike, so both reach
        /// the _Sub method.
        /// </summary>
        private void checkAreAccessRulesProtected_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                checkAreAccessRulesProtected_CheckedChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void buttonAutholityCommit_Click(object sender, EventArgs e)
        {
            try
            {
                // Commit runs only when LicenseCheck.CheckLicStatus returns true; otherwise the
                // click does nothing here.
                if (LicenseCheck.CheckLicStatus(this))
                {
                    buttonAutholityCommit_Click_Sub(sender, e);
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void buttonAutholityReload_Click(object sender, EventArgs e)
        {
            try
            {
                buttonAutholityReload_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void buttonAutholityAdd_Click(object sender, EventArgs e)
        {
            try
            {
                buttonAutholityAdd_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void buttonAutholityDelete_Click(object sender, EventArgs e)
        {
            try
            {
                buttonAutholityDelete_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void buttonAutholityReplaceChild_Click(object sender, EventArgs e)
        {
            try
            {
                // The Replace (on child) button maps to buttonAutholityReplace_Click_Sub, whose
                // name drops Child.
                buttonAutholityReplace_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void checkBoxbuttonAutholityDetail_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Toggling Detail calls DisplayDetail directly, without a _Sub wrapper.
                DisplayDetail();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void dgvACL_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                dgvACL_CellPainting_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void checkBoxOutputAutholity_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                checkBoxOutputAutholity_CheckedChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void checkBoxOutputFile_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                checkBoxOutputFile_CheckedChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void checkBoxOutputSize_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                checkBoxOutputSize_CheckedChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void buttonOutputList_Click(object sender, EventArgs e)
        {
            try
            {
                // Without a valid licence, asking for authority output shows an information box
                // built from messages 10054, 10053 and 10055, then 415, the literal 10 and 416,
                // and the listing still runs.
                if (m_checkBoxOutputAutholity.Checked && PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus != PID.PIDCore.LIC_STATUS.VALID)
                {
                    TorvoLio_Message.Show(this,
                        TorvoLio_MessageManager.Message(10054) +
                        TorvoLio_MessageManager.Message(10053) +
                        TorvoLio_MessageManager.Message(10055) + Environment.NewLine +
                        TorvoLio_MessageManager.Message(415) + 10.ToString() +
                        TorvoLio_MessageManager.Message(416), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                OutputList();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void buttonOutputCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Stops a run started by Output List; the Cancel button starts disabled in the
                // designer.
                OutputList_Cancel();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void buttonOutputSave_Click(object sender, EventArgs e)
        {
            try
            {
                buttonOutputSave_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void buttonOutputShowWorkbook_Click(object sender, EventArgs e)
        {
            try
            {
                buttonOutputShowWorkbook_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemDefault_Click(object sender, EventArgs e)
        {
            try
            {
                // Takes the OS culture's LCID, and anything other than Japanese is stored as
                // ENGLISH. The LCID saved on close is therefore English or Japanese even while the
                // Default item is the one checked.
                TorvoLio_MessageManager.LCID = (TorvoLio_MessageManager.ENUM_LCID)System.Globalization.CultureInfo.CurrentCulture.LCID;
                if(TorvoLio_MessageManager.LCID != TorvoLio_MessageManager.ENUM_LCID.JAPANESE)
                {
                    TorvoLio_MessageManager.LCID = TorvoLio_MessageManager.ENUM_LCID.ENGLISH;
                }
                menuItem_Click_Sub(sender);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void menuItemJapanese_Click(object sender, EventArgs e)
        {
            try
            {
                TorvoLio_MessageManager.LCID = TorvoLio_MessageManager.ENUM_LCID.JAPANESE;
                menuItem_Click_Sub(sender);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void menuItemEnglish_Click(object sender, EventArgs e)
        {
            try
            {
                TorvoLio_MessageManager.LCID = TorvoLio_MessageManager.ENUM_LCID.ENGLISH;
                menuItem_Click_Sub(sender);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// SaveNetworkTree runs before anything is rebuilt. Then the checkmark and LICD are updated
        /// and the culture is switched through FADConVal.dicLang keyed by LICD. The Init_ chain
        /// re-reads every text in the new language, and the tree and network nodes are rebuilt
        /// last.
        /// </summary>
        private void menuItem_Click_Sub(object sender)
        {
            SaveNetworkTree();
            ChangeCheckedItem(sender);
            FADConfig.fadConfig.LICD = (int)TorvoLio_MessageManager.LCID;
            MultiCommon.CultureControl.SetCulture(FADConVal.dicLang[FADConfig.fadConfig.LICD]);
            Init_Title();
            Init_Main();
            Init_Autholity();
            Init_Output();
            ListTreeTop();
            LoadNetworkTree();
        }
        /// <summary>
        /// Leaves only the clicked item checked among menuItemLanguage's children; the separator
        /// menuItem4 is unchecked too, which has no visible effect.
        /// </summary>
        private void ChangeCheckedItem(object sender)
        {
            foreach (MenuItem item in menuItemLanguage.MenuItems)
            {
                if (item.Equals(sender))
                {
                    item.Checked = true;
                }
                else
                {
                    item.Checked = false;
                }
            }
        }

        private void buttonTakeOwner_Click(object sender, EventArgs e)
        {
            try
            {
                // Taking ownership is gated by the same licence check as Commit.
                if (LicenseCheck.CheckLicStatus(this))
                {
                    buttonTakeOwner_Click_Sub(sender, e);
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemPurchaseInfo_Click(object sender, EventArgs e)
        {
            using (PurchaseDialog frm = new PurchaseDialog())
            {
                frm.ShowDialog(this);
                frm.Dispose();
            }
        }

        private void menuItemBatchClear_Click(object sender, EventArgs e)
        {
            // Discards all pending batch edits by replacing m_editing with an empty EditingRoot,
            // clears node highlighting, logs event 230 and reloads the current view.
            m_editing = new EditingInfo.EditingRoot();
            resetNodeColor();
            FADEventLog.WriteEventLog(230, "", "");
            Reload();
        }

        private void menuItemBatchOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog frm = new OpenFileDialog())
            {
                frm.Filter = TorvoLio_MessageManager.Message(48);
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        // Loads into the existing m_editing rather than a new root, then logs
                        // event 240 with directory and file name and recolours all nodes. A load
                        // failure shows a warning; Reload runs either way, but not when the dialog
                        // is cancelled.
                        m_editing.LoadFile(frm.FileName);
                        string strLog = TorvoLio_MessageManager.Message(1203) + Path.GetDirectoryName(frm.FileName);
                        strLog += Environment.NewLine + TorvoLio_MessageManager.Message(1204) + Path.GetFileName(frm.FileName);
                        FADEventLog.WriteEventLog(240, strLog, "");
                        setAllNodeColor();
                    }
                    catch (Exception ex)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                        TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    Reload();
                }
            }
        }

        private void menuItemBatchSave_Click(object sender, EventArgs e)
        {
            // An absent or empty edit set shows message 53 and no dialog opens.
            if (m_editing == null || m_editing.Root.Children == null || m_editing.Root.Children.Count == 0)
            {
                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(53), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (SaveFileDialog frm = new SaveFileDialog())
            {
                frm.Filter = TorvoLio_MessageManager.Message(48);
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        // Event 250 is logged only after SaveFile returns; a write failure is
                        // shown as a warning instead, and the view is reloaded in both cases.
                        m_editing.SaveFile(frm.FileName);

                        string strLog = TorvoLio_MessageManager.Message(1203) + Path.GetDirectoryName(frm.FileName);
                        strLog += Environment.NewLine + TorvoLio_MessageManager.Message(1204) + Path.GetFileName(frm.FileName);
                        FADEventLog.WriteEventLog(250, strLog, "");

                    }
                    catch (Exception ex)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                        TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    Reload();
                }
            }
        }

        private void menuItemBatchApply_Click(object sender, EventArgs e)
        {
            // Event 310 marks the start, and whatever BatchExecute passes to the callback is
            // collected in log. An empty log counts as success (event 320 and message 1091).
            // Otherwise event 321 records the lines joined with CRLF, and ErrForm lists them in a
            // non-modal window. Either way the edit set is then replaced by an empty root, so
            // nothing is kept for a retry.
            FADEventLog.WriteEventLog(310, "", "");
            List<string> log = new List<string>();
            m_editing.BatchExecute(x => log.Add(x));
            if (log.Count == 0)
            {
                FADEventLog.WriteEventLog(320, "", "");
                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(1091), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                FADEventLog.WriteEventLog(321, string.Join("\r\n", log.ToArray()), "");
                ErrForm frm = new ErrForm(log.ToArray());
                frm.Text = TorvoLio_MessageManager.Message(1092);
                frm.Show(this);
            }
            m_editing = new EditingInfo.EditingRoot();
            resetNodeColor();

            Reload();
        }

        /// <summary>
        /// Brings every mode-dependent control in line with m_batchMode: the title, the batch menu
        /// items, TakeOwn (disabled in batch mode) and a Khaki background for batch mode.
        /// tabControlMain goes back to its first tab, so the output tab cannot stay open. Leaving
        /// batch mode clears node highlighting; entering it keeps the current colours.
        /// </summary>
        private void SetBatchMenuState()
        {
            Init_Title();

            bool check = menuItemBatchMode.Checked = m_batchMode;
            menuItemBatchClear.Enabled = check;
            menuItemBatchOpen.Enabled = check;
            menuItemBatchSave.Enabled = menuItemBatchApply.Enabled = m_batchMode;

            this.buttonTakeOwner.Enabled = !m_batchMode;

            this.tabControlMain.SelectedIndex = 0;

            this.BackColor = m_batchMode ? Color.Khaki : SystemColors.Control;

            if (!m_batchMode)
            {
                resetNodeColor();
            }
        }

        private void tabControlMain_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Vetoes switching to the output tab during batch mode; SetBatchMenuState has already
            // moved back to tab 0 when the mode was entered.
            if (m_batchMode && e.TabPageIndex == OutputTabIndex)
            {
                e.Cancel = true;
            }
        }

        private void FormMain_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.F5)
                {
                    refreshTree();
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void radioNormal_CheckedChanged(object sender, EventArgs e)
        {
            // m_batchMode is the inverse of radioNormal, so this handler also covers clicks on
            // radioBatch. Event 210 logs entering batch mode and 220 leaving it, then the UI state
            // and current view are refreshed.
            m_batchMode = !radioNormal.Checked;

            if (m_batchMode)
            {
                FADEventLog.WriteEventLog(210, "", "");
            }
            else
            {
                FADEventLog.WriteEventLog(220, "", "");
            }

            SetBatchMenuState();
            Reload();
        }

        /// <summary>
        /// A failed licence check forces the option off. A passing one flips it, captures the open
        /// network computers into UNCParam and rebuilds the tree with the new setting. COLORICON is
        /// saved from the final check state in both cases.
        /// </summary>
        private void menuItemIconColor_Click(object sender, EventArgs e)
        {
            if (LicenseCheck.CheckLicStatus(this) == false)
            {
                menuItemIconColor.Checked = false;
            }
            else
            {
                menuItemIconColor.Checked = !menuItemIconColor.Checked;

                UNCParam = new string[FormMain300.m_treeNodeMyNetwork.Nodes.Count];
                for (int i = 0; i < UNCParam.Length; i++)
                {
                    UNCParam[i] = FormMain300.m_treeNodeMyNetwork.Nodes[i].Text;
                }

                ListTreeTop();
                LoadNetworkTree();
            }

            FADConfig.fadConfig.COLORICON = menuItemIconColor.Checked;
        }

        /// <summary>
        /// Fills the share-permission grid when the shared tab is the selected tab, and otherwise
        /// re-enables the NTFS editing controls. The share view is cancelled when no node is
        /// selected or when the node's image is not a share folder. Indexes 11, 12, 17, 18, 23 and
        /// 24 are the ShareFolder images in imageListTreeView. A failed licence check jumps back to
        /// tab 0 instead of cancelling.
        /// </summary>
        private void tabPermmit_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (tabPermmit.SelectedTab == tabPermmit.TabPages["tabShared"])
            {
                if (tvFolders.SelectedNode == null)
                {
                    e.Cancel = true;
                    return;
                }

                if ((from x in new int[] { 11, 17, 23, 12, 18, 24 }
                     where tvFolders.SelectedNode.SelectedImageIndex.Equals(x)
                     select x).Count() <= 0)
                {
                    e.Cancel = true;
                    return;
                }


                if (LicenseCheck.CheckLicStatus(this) == false)
                {
                    tabPermmit.SelectedIndex = 0;
                    return;
                }

                // The NTFS editing controls stay disabled while share permissions are shown and
                // are re-enabled only by the else branch below, so the early return after a failed
                // share lookup leaves them disabled.
                this.buttonAutholityCommit.Enabled = false;
                this.buttonAutholityReload.Enabled = false;
                this.buttonAutholityReplaceChild.Enabled = false;
                this.buttonTakeOwner.Enabled = false;
                this.checkAreAccessRulesProtected.Enabled = false;
                this.buttonAutholityAdd.Enabled = false;
                this.buttonAutholityDelete.Enabled = false;
                this.checkBoxbuttonAutholityDetail.Enabled = false;

                TorvoLio_API_Advapi32.STRUCT_ACE[] struct_aces;

                // Rows are removed from the front as many times as there were rows, emptying the
                // grid before it is refilled.
                int intLoop = dgvShare.Rows.Count;
                for (int i = 0; i < intLoop; i++)
                {
                    this.dgvShare.Rows.RemoveAt(0);
                }


                STRUCT_strServerName_Original serverName;
                string strNetName;
                // For a local path, each share's local path is compared case-insensitively after
                // appending a backslash. A share Docs on C:\Docs therefore matches C:\Docs\ and
                // yields strNetName Docs; with no match strNetName stays empty.
                string backUNCPath = GetFullPathFromTreeNodeFix(tvFolders.SelectedNode.FullPath, true);
                strNetName = "";
                if (TorvoLio_API_NetApi32.IsThisPC_FullPath(backUNCPath))
                {
                    // ローカルＰＣなので、共有フォルダから該当する名前を見つける。
                    serverName.value = TorvoLio_Directory.GetThisPC_Machine_ShortName().value;

                    foreach (DictionaryEntry x in ShareFolder.GetThisPC_Shares())
                    {
                        if ((x.Value.ToString() + "\\").ToLower() == backUNCPath.ToLower())
                        {
                            strNetName = x.Key.ToString();
                            break;
                        }
                    }
                }
                else
                {
                    // ネットワーク上
                    TorvoLio_API_NetApi32.STRUCT_NetSharePath sharPath = TorvoLio_API_NetApi32.GetNetSharePath(backUNCPath);
                    // For a remote path, GetNetSharePath supplies the server name and share name
                    // used for the DACL query.
                    serverName = sharPath.strServerName_Original;
                    strNetName = sharPath.strNetName;
                }

                struct_aces = TorvoLio_API_NetApi32.NetShareGetInfo_DACL(serverName, strNetName);
                // A null result from NetShareGetInfo_DACL shows message 1264 and returns with the
                // grid empty.
                if (struct_aces == null)
                {
                    TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(1264), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                intLoop = 0;
                foreach (TorvoLio_API_Advapi32.STRUCT_ACE struct_ace in struct_aces)
                {
                    TorvoLio_API_Advapi32.STRUCT_ACE ace = struct_ace;
                    dgvShare.Rows.Add();
                    // Column 0 gets the account's long name, and column 1 gets message 311 for
                    // allow entries or 312 for any other ACE type.
                    dgvShare.Rows[intLoop].Cells[0].Value = ace.strNTAccount_LongName_Original.value;
                    if ((byte)(ace.aceType) == (byte)ACEFLAG.ACCESS_ALLOWED_ACE_TYPE)
                    {
                        dgvShare.Rows[intLoop].Cells[1].Value = TorvoLio_MessageManager.Message(311);
                    }
                    else
                    {
                        dgvShare.Rows[intLoop].Cells[1].Value = TorvoLio_MessageManager.Message(312);
                    }
                    // The three masks are tested widest first, and each must be wholly contained
                    // in fileSystemRights. The first match sets its own box and every narrower
                    // one; an ACE matching none of them leaves all three cells unset.
                    if ((2032127 & (int)ace.fileSystemRights) == 2032127)
                    {
                        // FullControl
                        dgvShare.Rows[intLoop].Cells[2].Value = true;
                        dgvShare.Rows[intLoop].Cells[3].Value = true;
                        dgvShare.Rows[intLoop].Cells[4].Value = true;
                    }
                    else if ((197055 & (int)ace.fileSystemRights) == 197055)
                    {
                        // Change
                        dgvShare.Rows[intLoop].Cells[2].Value = false;
                        dgvShare.Rows[intLoop].Cells[3].Value = true;
                        dgvShare.Rows[intLoop].Cells[4].Value = true;
                    }
                    else if ((131241 & (int)ace.fileSystemRights) == 131241)
                    {
                        // Read
                        dgvShare.Rows[intLoop].Cells[2].Value = false;
                        dgvShare.Rows[intLoop].Cells[3].Value = false;
                        dgvShare.Rows[intLoop].Cells[4].Value = true;
                    }
                    intLoop++;
                }
            }
            else
            {
                this.buttonAutholityCommit.Enabled = true;
                this.buttonAutholityReload.Enabled = true;
                this.buttonAutholityReplaceChild.Enabled = true;
                this.buttonTakeOwner.Enabled = true;
                this.checkAreAccessRulesProtected.Enabled = true;
                this.buttonAutholityAdd.Enabled = true;
                this.buttonAutholityDelete.Enabled = true;
                this.checkBoxbuttonAutholityDetail.Enabled = true;
            }
        }

        private void tvFolders_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Only with FETCHDIR on. Selecting the node first raises BeforeSelect, which loads it
            // when the selection changes. ExecutetvFolders then runs here with painting suspended
            // only if the node still has the single DMY_DIR placeholder child.
            if (FADConfig.fadConfig.FETCHDIR)
            {

                //ノードを選択状態に変更する
                tvFolders.SelectedNode = e.Node;

                if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Text == DMY_DIR)
                {
                    try
                    {
                        //展開時にノードの再描画を抑止する
                        tvFolders.BeginUpdate();
                        ExecutetvFolders(e.Node);

                    }
                    catch (Exception ex)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                        TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        //展開が完了したらノードの再描画を許可する
                        tvFolders.EndUpdate();
                    }
                }
            }
        }

        private void menuItemFetchDir_Click(object sender, EventArgs e)
        {
            // Flips FETCHDIR in menu and config, then captures the open network computers into
            // UNCParam and rebuilds the tree.
            menuItemFetchDir.Checked = !menuItemFetchDir.Checked;

            FADConfig.fadConfig.FETCHDIR = menuItemFetchDir.Checked;

            UNCParam = new string[FormMain300.m_treeNodeMyNetwork.Nodes.Count];
            for (int i = 0; i < UNCParam.Length; i++)
            {
                UNCParam[i] = FormMain300.m_treeNodeMyNetwork.Nodes[i].Text;
            }

            ListTreeTop();
            LoadNetworkTree();
        }

        private void menuItemOwnerSettingDisplay_Click(object sender, EventArgs e)
        {
            // Flips the owner display in menu and config; setVisual_OwnerSettingDisplay applies it
            // and rebuilds the tree.
            menuItemOwnerSettingDisplay.Checked = !menuItemOwnerSettingDisplay.Checked;

            FADConfig.fadConfig.OwnerSettingDisplay = menuItemOwnerSettingDisplay.Checked;

            this.setVisual_OwnerSettingDisplay();
        }

        private void setVisual_OwnerSettingDisplay()
        {
            // Shows or hides TakeOwn and both owner labels together, then rebuilds the tree.
            // SetMenu calls this too, so every Init_Main repopulates tvFolders.
            if (FADConfig.fadConfig.OwnerSettingDisplay)
            {
                this.buttonTakeOwner.Visible = true;
                this.lblOwnLabel.Visible = true;
                this.lblOwner.Visible = true;
            }
            else
            {
                this.buttonTakeOwner.Visible = false;
                this.lblOwnLabel.Visible = false;
                this.lblOwner.Visible = false;
            }
            ListTreeTop();
            LoadNetworkTree();
        }

        private void menuItemEventlog_Click(object sender, EventArgs e)
        {
            // Only the flag changes here; it is written with the rest of the config when the form
            // closes.
            menuItemEventlog.Checked = !menuItemEventlog.Checked;

            FADConfig.fadConfig.Evnetlog = menuItemEventlog.Checked;
        }

        private void menuItemEventlogText_Click(object sender, EventArgs e)
        {
            menuItemEventlogText.Checked = !menuItemEventlogText.Checked;

            FADConfig.fadConfig.EvnetlogText = menuItemEventlogText.Checked;
        }

        private void checkAreAccessRulesProtected_Click(object sender, EventArgs e)
        {

        }

        private void tvFolders_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the designer container, which owns mainMenu1, both image lists and
        /// contextMenuStrip1, before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout, several of whose positions are relied on elsewhere. The
        /// dgvACL and dgvShare column order is what the saved width lists map onto, and
        /// tabPageOutput is the second tab of tabControlMain as OutputTabIndex assumes. The
        /// positions in imageListTreeView and imageListListView are the image indexes tested by
        /// ExecutetvFolders, lvFiles_ItemSelectionChanged and tabPermmit_Selecting.
        /// menuItemBatchMode is created but added to no menu, and radioNormal starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormMain));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            this.mainMenu1 = new MainMenu(this.components);
            this.menuItemFile = new MenuItem();
            this.menuItemClose = new MenuItem();
            this.menuBatch = new MenuItem();
            this.menuItemBatchClear = new MenuItem();
            this.menuItemBatchOpen = new MenuItem();
            this.menuItemBatchSave = new MenuItem();
            this.menuItemBatchApply = new MenuItem();
            this.menuItemView = new MenuItem();
            this.menuItemRefresh = new MenuItem();
            this.menuItemNetwork = new MenuItem();
            this.menuItemConnect = new MenuItem();
            this.menuItemDisconnect = new MenuItem();
            this.menuItemUserList = new MenuItem();
            this.menuItemUserListOutput = new MenuItem();
            this.menuItemLicence = new MenuItem();
            this.menuItemRegisterLicenceKey = new MenuItem();
            this.menuItemHelp = new MenuItem();
            this.menuItemVersionInfomation = new MenuItem();
            this.menuItemReadMe = new MenuItem();
            this.menuItemManual = new MenuItem();
            this.menuItemSoftwareLicenseAgreement = new MenuItem();
            this.menuItemPurchaseInfo = new MenuItem();
            this.menuItemTool = new MenuItem();
            this.menuItemLanguage = new MenuItem();
            this.menuItemDefault = new MenuItem();
            this.menuItem4 = new MenuItem();
            this.menuItemJapanese = new MenuItem();
            this.menuItemEnglish = new MenuItem();
            this.menuItemIconColor = new MenuItem();
            this.menuItemFetchDir = new MenuItem();
            this.menuItemOwnerSettingDisplay = new MenuItem();
            this.menuItemEventlog = new MenuItem();
            this.menuItemEventlogText = new MenuItem();
            this.menuItemTest = new MenuItem();
            this.menuItemTest1 = new MenuItem();
            this.menuItemBatchMode = new MenuItem();
            this.imageListTreeView = new ImageList(this.components);
            this.imageListListView = new ImageList(this.components);
            this.tableLayoutPanelMain = new TableLayoutPanel();
            this.torvoLio_UC_CompanyLink1 = new Weldaria.Win.UserControl.TorvoLio_UC_CompanyLink();
            this.tableLayoutPanelAddressbar = new TableLayoutPanel();
            this.textBoxOutputFolderPath = new TextBox();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.panel2 = new Panel();
            this.radioBatch = new RadioButton();
            this.radioNormal = new RadioButton();
            this.splitContainerTop = new SplitContainer();
            this.tvFolders = new TreeView();
            this.tabControlMain = new TabControl();
            this.tabPageAutholity = new TabPage();
            this.splitContainerTopRightTab1 = new SplitContainer();
            this.lvFiles = new ListView();
            this.splitContainerAutolity = new SplitContainer();
            this.lblOwner = new Label();
            this.lblOwnLabel = new Label();
            this.labelBatchEditing = new Label();
            this.buttonTakeOwner = new Button();
            this.checkAreAccessRulesProtected = new CheckBox();
            this.progressBarAutholity = new ProgressBar();
            this.buttonAutholityReplaceChild = new Button();
            this.textBoxAutholityFolderPath = new TextBox();
            this.buttonAutholityReload = new Button();
            this.buttonAutholityCommit = new Button();
            this.splitContainerTopRightBottomBottom = new SplitContainer();
            this.tabPermmit = new TabControl();
            this.tabNTFS = new TabPage();
            this.dgvACL = new DataGridView();
            this.AccessroleRow = new DataGridViewTextBoxColumn();
            this.IsInherited = new DataGridViewCheckBoxColumn();
            this.AccessControlType = new DataGridViewComboBoxColumn();
            this.GroupOrUser = new DataGridViewTextBoxColumn();
            this.AccountNameDisplay = new DataGridViewLinkColumn();
            this.AccountName = new DataGridViewTextBoxColumn();
            this.AccountNameFixed = new DataGridViewTextBoxColumn();
            this.DisplayName = new DataGridViewTextBoxColumn();
            this.ApplyOnto = new DataGridViewComboBoxColumn();
            this.FileSystemRight = new DataGridViewTextBoxColumn();
            this.InheritanceFlags = new DataGridViewTextBoxColumn();
            this.PropagationFlags = new DataGridViewTextBoxColumn();
            this.IsGenericRead = new DataGridViewCheckBoxColumn();
            this.IsGenericExecute = new DataGridViewCheckBoxColumn();
            this.IsGenericWrite = new DataGridViewCheckBoxColumn();
            this.IsGenericAll = new DataGridViewCheckBoxColumn();
            this.IsFullControl = new DataGridViewCheckBoxColumn();
            this.IsModify = new DataGridViewCheckBoxColumn();
            this.IsReadAndExecute = new DataGridViewCheckBoxColumn();
            this.IsRead = new DataGridViewCheckBoxColumn();
            this.IsWrite = new DataGridViewCheckBoxColumn();
            this.IsSpecial = new DataGridViewCheckBoxColumn();
            this.IsExecuteFile = new DataGridViewCheckBoxColumn();
            this.IsReadData = new DataGridViewCheckBoxColumn();
            this.IsReadAttributes = new DataGridViewCheckBoxColumn();
            this.IsReadExtendedAttributes = new DataGridViewCheckBoxColumn();
            this.IsCreateFiles = new DataGridViewCheckBoxColumn();
            this.IsAppendData = new DataGridViewCheckBoxColumn();
            this.IsWriteAttributes = new DataGridViewCheckBoxColumn();
            this.IsWriteExtendedAttributes = new DataGridViewCheckBoxColumn();
            this.IsDeleteSubdirectoriesAndFiles = new DataGridViewCheckBoxColumn();
            this.IsDelete = new DataGridViewCheckBoxColumn();
            this.IsReadPermissions = new DataGridViewCheckBoxColumn();
            this.IsChangePermissions = new DataGridViewCheckBoxColumn();
            this.IsTakeOwnership = new DataGridViewCheckBoxColumn();
            this.ApplythesePermissionsToObjects = new DataGridViewCheckBoxColumn();
            this.tabShared = new TabPage();
            this.dgvShare = new DataGridView();
            this.Account = new DataGridViewTextBoxColumn();
            this.AccessType = new DataGridViewTextBoxColumn();
            this.FullControl = new DataGridViewCheckBoxColumn();
            this.Change = new DataGridViewCheckBoxColumn();
            this.Read = new DataGridViewCheckBoxColumn();
            this.buttonAutholityDelete = new Button();
            this.checkBoxbuttonAutholityDetail = new CheckBox();
            this.buttonAutholityAdd = new Button();
            this.tabPageOutput = new TabPage();
            this.splitContainerTabOutput = new SplitContainer();
            this.groupBoxOption2 = new GroupBox();
            this.checkBoxOutputShareFolder = new CheckBox();
            this.checkBoxOutputAutholity = new CheckBox();
            this.checkBoxOutputUserMatrix = new CheckBox();
            this.checkBoxOutputAutholitySort = new CheckBox();
            this.textBoxFullPah_Current = new TextBox();
            this.groupBoxOption1 = new GroupBox();
            this.checkBoxOutputTree = new CheckBox();
            this.labelMaxTreeLevel = new Label();
            this.checkBoxOutputSize = new CheckBox();
            this.checkBoxOutputTimeStamp = new CheckBox();
            this.numericUpDownOutputTreeLevel = new NumericUpDown();
            this.checkBoxOutputFile = new CheckBox();
            this.textBoxOutputCount = new TextBox();
            this.buttonOutputShowWorkbook = new Button();
            this.buttonOutputCancel = new Button();
            this.buttonOutputSave = new Button();
            this.buttonOutputList = new Button();
            this.tableLayoutPanelSpreadGear = new TableLayoutPanel();
            this.sgformulaBar = new SpreadsheetGear.Windows.Forms.FormulaBar();
            this.sgwbv = new SpreadsheetGear.Windows.Forms.WorkbookView();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.tableLayoutPanelMain.SuspendLayout();
            this.tableLayoutPanelAddressbar.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)(this.splitContainerTop)).BeginInit();
            this.splitContainerTop.Panel1.SuspendLayout();
            this.splitContainerTop.Panel2.SuspendLayout();
            this.splitContainerTop.SuspendLayout();
            this.tabControlMain.SuspendLayout();
            this.tabPageAutholity.SuspendLayout();
            ((ISupportInitialize)(this.splitContainerTopRightTab1)).BeginInit();
            this.splitContainerTopRightTab1.Panel1.SuspendLayout();
            this.splitContainerTopRightTab1.Panel2.SuspendLayout();
            this.splitContainerTopRightTab1.SuspendLayout();
            ((ISupportInitialize)(this.splitContainerAutolity)).BeginInit();
            this.splitContainerAutolity.Panel1.SuspendLayout();
            this.splitContainerAutolity.Panel2.SuspendLayout();
            this.splitContainerAutolity.SuspendLayout();
            ((ISupportInitialize)(this.splitContainerTopRightBottomBottom)).BeginInit();
            this.splitContainerTopRightBottomBottom.Panel1.SuspendLayout();
            this.splitContainerTopRightBottomBottom.Panel2.SuspendLayout();
            this.splitContainerTopRightBottomBottom.SuspendLayout();
            this.tabPermmit.SuspendLayout();
            this.tabNTFS.SuspendLayout();
            ((ISupportInitialize)(this.dgvACL)).BeginInit();
            this.tabShared.SuspendLayout();
            ((ISupportInitialize)(this.dgvShare)).BeginInit();
            this.tabPageOutput.SuspendLayout();
            ((ISupportInitialize)(this.splitContainerTabOutput)).BeginInit();
            this.splitContainerTabOutput.Panel1.SuspendLayout();
            this.splitContainerTabOutput.Panel2.SuspendLayout();
            this.splitContainerTabOutput.SuspendLayout();
            this.groupBoxOption2.SuspendLayout();
            this.groupBoxOption1.SuspendLayout();
            ((ISupportInitialize)(this.numericUpDownOutputTreeLevel)).BeginInit();
            this.tableLayoutPanelSpreadGear.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new MenuItem[] {
            this.menuItemFile,
            this.menuBatch,
            this.menuItemView,
            this.menuItemNetwork,
            this.menuItemUserList,
            this.menuItemLicence,
            this.menuItemHelp,
            this.menuItemTool,
            this.menuItemTest});
            // 
            // menuItemFile
            // 
            this.menuItemFile.Index = 0;
            this.menuItemFile.MenuItems.AddRange(new MenuItem[] {
            this.menuItemClose});
            this.menuItemFile.Text = "&File";
            // 
            // menuItemClose
            // 
            this.menuItemClose.Index = 0;
            this.menuItemClose.Text = "&Close";
            this.menuItemClose.Click += new EventHandler(this.menuItemClose_Click);
            // 
            // menuBatch
            // 
            this.menuBatch.Index = 1;
            this.menuBatch.MenuItems.AddRange(new MenuItem[] {
            this.menuItemBatchClear,
            this.menuItemBatchOpen,
            this.menuItemBatchSave,
            this.menuItemBatchApply});
            this.menuBatch.Text = "&Batch";
            // 
            // menuItemBatchClear
            // 
            this.menuItemBatchClear.Index = 0;
            this.menuItemBatchClear.Text = "&Clear setting data";
            this.menuItemBatchClear.Click += new EventHandler(this.menuItemBatchClear_Click);
            // 
            // menuItemBatchOpen
            // 
            this.menuItemBatchOpen.Index = 1;
            this.menuItemBatchOpen.Text = "&Open setting data";
            this.menuItemBatchOpen.Click += new EventHandler(this.menuItemBatchOpen_Click);
            // 
            // menuItemBatchSave
            // 
            this.menuItemBatchSave.Index = 2;
            this.menuItemBatchSave.Text = "&Save setting data";
            this.menuItemBatchSave.Click += new EventHandler(this.menuItemBatchSave_Click);
            // 
            // menuItemBatchApply
            // 
            this.menuItemBatchApply.Index = 3;
            this.menuItemBatchApply.Text = "&Apply";
            this.menuItemBatchApply.Click += new EventHandler(this.menuItemBatchApply_Click);
            // 
            // menuItemView
            // 
            this.menuItemView.Index = 2;
            this.menuItemView.MenuItems.AddRange(new MenuItem[] {
            this.menuItemRefresh});
            this.menuItemView.Text = "&View";
            // 
            // menuItemRefresh
            // 
            this.menuItemRefresh.Index = 0;
            this.menuItemRefresh.Text = "&Refresh";
            this.menuItemRefresh.Click += new EventHandler(this.menuItemRefresh_Click);
            // 
            // menuItemNetwork
            // 
            this.menuItemNetwork.Index = 3;
            this.menuItemNetwork.MenuItems.AddRange(new MenuItem[] {
            this.menuItemConnect,
            this.menuItemDisconnect});
            this.menuItemNetwork.Text = "&Network";
            // 
            // menuItemConnect
            // 
            this.menuItemConnect.Index = 0;
            this.menuItemConnect.Text = "&Connect";
            this.menuItemConnect.Click += new EventHandler(this.menuItemConnect_Click);
            // 
            // menuItemDisconnect
            // 
            this.menuItemDisconnect.Index = 1;
            this.menuItemDisconnect.Text = "&Disconnect";
            this.menuItemDisconnect.Click += new EventHandler(this.menuItemDisconnect_Click);
            // 
            // menuItemUserList
            // 
            this.menuItemUserList.Index = 4;
            this.menuItemUserList.MenuItems.AddRange(new MenuItem[] {
            this.menuItemUserListOutput});
            this.menuItemUserList.Text = "User List";
            // 
            // menuItemUserListOutput
            // 
            this.menuItemUserListOutput.Index = 0;
            this.menuItemUserListOutput.Text = "User List Output";
            this.menuItemUserListOutput.Click += new EventHandler(this.menuItemUserListOutput_Click);
            // 
            // menuItemLicence
            // 
            this.menuItemLicence.Index = 5;
            this.menuItemLicence.MenuItems.AddRange(new MenuItem[] {
            this.menuItemRegisterLicenceKey});
            this.menuItemLicence.Text = "&Licence";
            // 
            // menuItemRegisterLicenceKey
            // 
            this.menuItemRegisterLicenceKey.Index = 0;
            this.menuItemRegisterLicenceKey.Text = "&Register Professional Licence Key";
            this.menuItemRegisterLicenceKey.Click += new EventHandler(this.menuItemRegisterLicenceKey_Click);
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.Index = 6;
            this.menuItemHelp.MenuItems.AddRange(new MenuItem[] {
            this.menuItemVersionInfomation,
            this.menuItemReadMe,
            this.menuItemManual,
            this.menuItemSoftwareLicenseAgreement,
            this.menuItemPurchaseInfo});
            this.menuItemHelp.Text = "&Help";
            // 
            // menuItemVersionInfomation
            // 
            this.menuItemVersionInfomation.Index = 0;
            this.menuItemVersionInfomation.Text = "&Version infomation";
            this.menuItemVersionInfomation.Click += new EventHandler(this.menuItemVersionInfomation_Click);
            // 
            // menuItemReadMe
            // 
            this.menuItemReadMe.Index = 1;
            this.menuItemReadMe.Text = "Read Me (Txt)";
            this.menuItemReadMe.Click += new EventHandler(this.menuItemReadMe_Click);
            // 
            // menuItemManual
            // 
            this.menuItemManual.Index = 2;
            this.menuItemManual.Text = "Manual (PDF)";
            this.menuItemManual.Click += new EventHandler(this.menuItemManual_Click);
            // 
            // menuItemSoftwareLicenseAgreement
            // 
            this.menuItemSoftwareLicenseAgreement.Index = 3;
            this.menuItemSoftwareLicenseAgreement.Text = "SoftwareLicenseAgreement (PDF)";
            this.menuItemSoftwareLicenseAgreement.Click += new EventHandler(this.menuItemSoftwareLicenseAgreement_Click);
            // 
            // menuItemPurchaseInfo
            // 
            this.menuItemPurchaseInfo.Index = 4;
            this.menuItemPurchaseInfo.Text = "PurchaseInfo";
            this.menuItemPurchaseInfo.Click += new EventHandler(this.menuItemPurchaseInfo_Click);
            // 
            // menuItemTool
            // 
            this.menuItemTool.Index = 7;
            this.menuItemTool.MenuItems.AddRange(new MenuItem[] {
            this.menuItemLanguage,
            this.menuItemIconColor,
            this.menuItemFetchDir,
            this.menuItemOwnerSettingDisplay,
            this.menuItemEventlog,
            this.menuItemEventlogText});
            this.menuItemTool.Text = "&Tool";
            // 
            // menuItemLanguage
            // 
            this.menuItemLanguage.Index = 0;
            this.menuItemLanguage.MenuItems.AddRange(new MenuItem[] {
            this.menuItemDefault,
            this.menuItem4,
            this.menuItemJapanese,
            this.menuItemEnglish});
            this.menuItemLanguage.Text = "&Language";
            // 
            // menuItemDefault
            // 
            this.menuItemDefault.Index = 0;
            this.menuItemDefault.Text = "&Default";
            this.menuItemDefault.Click += new EventHandler(this.menuItemDefault_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 1;
            this.menuItem4.Text = "-";
            // 
            // menuItemJapanese
            // 
            this.menuItemJapanese.Index = 2;
            this.menuItemJapanese.Text = "&Japanese";
            this.menuItemJapanese.Click += new EventHandler(this.menuItemJapanese_Click);
            // 
            // menuItemEnglish
            // 
            this.menuItemEnglish.Index = 3;
            this.menuItemEnglish.Text = "&English";
            this.menuItemEnglish.Click += new EventHandler(this.menuItemEnglish_Click);
            // 
            // menuItemIconColor
            // 
            this.menuItemIconColor.Index = 1;
            this.menuItemIconColor.Text = "&IconColor";
            this.menuItemIconColor.Click += new EventHandler(this.menuItemIconColor_Click);
            // 
            // menuItemFetchDir
            // 
            this.menuItemFetchDir.Index = 2;
            this.menuItemFetchDir.Text = "&FetchDir";
            this.menuItemFetchDir.Click += new EventHandler(this.menuItemFetchDir_Click);
            // 
            // menuItemOwnerSettingDisplay
            // 
            this.menuItemOwnerSettingDisplay.Index = 3;
            this.menuItemOwnerSettingDisplay.Text = "OwnerSettingDisplay";
            this.menuItemOwnerSettingDisplay.Click += new EventHandler(this.menuItemOwnerSettingDisplay_Click);
            // 
            // menuItemEventlog
            // 
            this.menuItemEventlog.Index = 4;
            this.menuItemEventlog.Text = "Eventlog";
            this.menuItemEventlog.Click += new EventHandler(this.menuItemEventlog_Click);
            // 
            // menuItemEventlogText
            // 
            this.menuItemEventlogText.Index = 5;
            this.menuItemEventlogText.Text = "Eventlog(Text)";
            this.menuItemEventlogText.Click += new EventHandler(this.menuItemEventlogText_Click);
            // 
            // menuItemTest
            // 
            this.menuItemTest.Index = 8;
            this.menuItemTest.MenuItems.AddRange(new MenuItem[] {
            this.menuItemTest1});
            this.menuItemTest.Text = "Test";
            this.menuItemTest.Visible = false;
            // 
            // menuItemTest1
            // 
            this.menuItemTest1.Index = 0;
            this.menuItemTest1.Text = "Test1";
            // 
            // menuItemBatchMode
            // 
            this.menuItemBatchMode.Index = -1;
            this.menuItemBatchMode.Text = "";
            // 
            // imageListTreeView
            // 
            this.imageListTreeView.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListTreeView.ImageStream")));
            this.imageListTreeView.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTreeView.Images.SetKeyName(0, "MyComputer.bmp");
            this.imageListTreeView.Images.SetKeyName(1, "");
            this.imageListTreeView.Images.SetKeyName(2, "");
            this.imageListTreeView.Images.SetKeyName(3, "");
            this.imageListTreeView.Images.SetKeyName(4, "");
            this.imageListTreeView.Images.SetKeyName(5, "");
            this.imageListTreeView.Images.SetKeyName(6, "network.bmp");
            this.imageListTreeView.Images.SetKeyName(7, "MyComputer.bmp");
            this.imageListTreeView.Images.SetKeyName(8, "MyComputerBlack.bmp");
            this.imageListTreeView.Images.SetKeyName(9, "FolderCloseHidden.bmp");
            this.imageListTreeView.Images.SetKeyName(10, "FolderOpenHidden.bmp");
            this.imageListTreeView.Images.SetKeyName(11, "ShareFolderClose.bmp");
            this.imageListTreeView.Images.SetKeyName(12, "ShareFolderOpen.bmp");
            this.imageListTreeView.Images.SetKeyName(13, "FolderCloseNonInheritance.bmp");
            this.imageListTreeView.Images.SetKeyName(14, "FolderOpenNonInheritance.bmp");
            this.imageListTreeView.Images.SetKeyName(15, "FolderCloseHiddenNonInheritance.bmp");
            this.imageListTreeView.Images.SetKeyName(16, "FolderOpenHiddenNonInheritance.bmp");
            this.imageListTreeView.Images.SetKeyName(17, "ShareFolderCloseNonInheritance.bmp");
            this.imageListTreeView.Images.SetKeyName(18, "ShareFolderOpenNonInheritance.bmp");
            this.imageListTreeView.Images.SetKeyName(19, "FolderClosePartInheritance.bmp");
            this.imageListTreeView.Images.SetKeyName(20, "FolderOpenPartInheritance.bmp");
            this.imageListTreeView.Images.SetKeyName(21, "FolderCloseHiddenPartInheritance.bmp");
            this.imageListTreeView.Images.SetKeyName(22, "FolderOpenHiddenPartInheritance.bmp");
            this.imageListTreeView.Images.SetKeyName(23, "ShareFolderClosePartInheritance.bmp");
            this.imageListTreeView.Images.SetKeyName(24, "ShareFolderOpenPartInheritance.bmp");
            this.imageListTreeView.Images.SetKeyName(25, "wait.bmp");
            // 
            // imageListListView
            // 
            this.imageListListView.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListListView.ImageStream")));
            this.imageListListView.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListListView.Images.SetKeyName(0, "");
            this.imageListListView.Images.SetKeyName(1, "Nothing.ico");
            this.imageListListView.Images.SetKeyName(2, "FolderCloseHidden.bmp");
            this.imageListListView.Images.SetKeyName(3, "ShareFolderClose.bmp");
            this.imageListListView.Images.SetKeyName(4, "FolderCloseNonInheritance.bmp");
            this.imageListListView.Images.SetKeyName(5, "FolderCloseHiddenNonInheritance.bmp");
            this.imageListListView.Images.SetKeyName(6, "ShareFolderCloseNonInheritance.bmp");
            this.imageListListView.Images.SetKeyName(7, "FolderClosePartInheritance.bmp");
            this.imageListListView.Images.SetKeyName(8, "FolderCloseHiddenPartInheritance.bmp");
            this.imageListListView.Images.SetKeyName(9, "ShareFolderClosePartInheritance.bmp");
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.ColumnCount = 1;
            this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelMain.Controls.Add(this.torvoLio_UC_CompanyLink1, 0, 2);
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelAddressbar, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.splitContainerTop, 0, 1);
            this.tableLayoutPanelMain.Dock = DockStyle.Fill;
            this.tableLayoutPanelMain.Location = new Point(0, 0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            this.tableLayoutPanelMain.RowCount = 3;
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanelMain.Size = new Size(752, 620);
            this.tableLayoutPanelMain.TabIndex = 3;
            // 
            // torvoLio_UC_CompanyLink1
            // 
            this.torvoLio_UC_CompanyLink1.Dock = DockStyle.Fill;
            this.torvoLio_UC_CompanyLink1.Location = new Point(3, 593);
            this.torvoLio_UC_CompanyLink1.Name = "torvoLio_UC_CompanyLink1";
            this.torvoLio_UC_CompanyLink1.Size = new Size(746, 24);
            this.torvoLio_UC_CompanyLink1.TabIndex = 100;
            this.torvoLio_UC_CompanyLink1.TabStop = false;
            this.torvoLio_UC_CompanyLink1.TargetURL = "http://www.fad-vendor.example/fad_main/";
            // 
            // tableLayoutPanelAddressbar
            // 
            this.tableLayoutPanelAddressbar.ColumnCount = 3;
            this.tableLayoutPanelAddressbar.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190F));
            this.tableLayoutPanelAddressbar.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 55F));
            this.tableLayoutPanelAddressbar.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelAddressbar.Controls.Add(this.textBoxOutputFolderPath, 2, 0);
            this.tableLayoutPanelAddressbar.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanelAddressbar.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanelAddressbar.Dock = DockStyle.Fill;
            this.tableLayoutPanelAddressbar.Location = new Point(3, 3);
            this.tableLayoutPanelAddressbar.Name = "tableLayoutPanelAddressbar";
            this.tableLayoutPanelAddressbar.RowCount = 1;
            this.tableLayoutPanelAddressbar.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelAddressbar.Size = new Size(746, 24);
            this.tableLayoutPanelAddressbar.TabIndex = 2;
            // 
            // textBoxOutputFolderPath
            // 
            this.textBoxOutputFolderPath.Dock = DockStyle.Fill;
            this.textBoxOutputFolderPath.Location = new Point(248, 3);
            this.textBoxOutputFolderPath.Name = "textBoxOutputFolderPath";
            this.textBoxOutputFolderPath.ReadOnly = true;
            this.textBoxOutputFolderPath.Size = new Size(495, 19);
            this.textBoxOutputFolderPath.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(193, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(49, 18);
            this.panel1.TabIndex = 51;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 2);
            this.label1.Name = "label1";
            this.label1.Size = new Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "アドレス";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.radioBatch);
            this.panel2.Controls.Add(this.radioNormal);
            this.panel2.Location = new Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(184, 18);
            this.panel2.TabIndex = 52;
            // 
            // radioBatch
            // 
            this.radioBatch.AutoSize = true;
            this.radioBatch.Location = new Point(102, 0);
            this.radioBatch.Name = "radioBatch";
            this.radioBatch.Size = new Size(84, 16);
            this.radioBatch.TabIndex = 1;
            this.radioBatch.Text = "Batch mode";
            this.radioBatch.UseVisualStyleBackColor = true;
            // 
            // radioNormal
            // 
            this.radioNormal.AutoSize = true;
            this.radioNormal.Checked = true;
            this.radioNormal.Location = new Point(7, 1);
            this.radioNormal.Name = "radioNormal";
            this.radioNormal.Size = new Size(90, 16);
            this.radioNormal.TabIndex = 0;
            this.radioNormal.TabStop = true;
            this.radioNormal.Text = "Normal mode";
            this.radioNormal.UseVisualStyleBackColor = true;
            this.radioNormal.CheckedChanged += new EventHandler(this.radioNormal_CheckedChanged);
            // 
            // splitContainerTop
            // 
            this.splitContainerTop.Dock = DockStyle.Fill;
            this.splitContainerTop.Location = new Point(3, 33);
            this.splitContainerTop.Name = "splitContainerTop";
            this.splitContainerTop.Panel1.Controls.Add(this.tvFolders);
            this.splitContainerTop.Panel2.Controls.Add(this.tabControlMain);
            this.splitContainerTop.Size = new Size(746, 554);
            this.splitContainerTop.SplitterDistance = 197;
            this.splitContainerTop.TabIndex = 1;
            this.splitContainerTop.TabStop = false;
            // 
            // tvFolders
            // 
            this.tvFolders.Dock = DockStyle.Fill;
            this.tvFolders.ImageIndex = 0;
            this.tvFolders.ImageList = this.imageListTreeView;
            this.tvFolders.Location = new Point(0, 0);
            this.tvFolders.Name = "tvFolders";
            this.tvFolders.SelectedImageIndex = 0;
            this.tvFolders.Size = new Size(197, 554);
            this.tvFolders.TabIndex = 10;
            this.tvFolders.BeforeExpand += new TreeViewCancelEventHandler(this.tvFolders_BeforeExpand);
            this.tvFolders.BeforeSelect += new TreeViewCancelEventHandler(this.tvFolders_BeforeSelect);
            this.tvFolders.DoubleClick += new EventHandler(this.tvFolders_DoubleClick);
            this.tvFolders.Enter += new EventHandler(this.tvFolders_Enter);
            this.tvFolders.Leave += new EventHandler(this.tvFolders_Leave);
            // 
            // tabControlMain
            // 
            this.tabControlMain.Controls.Add(this.tabPageAutholity);
            this.tabControlMain.Controls.Add(this.tabPageOutput);
            this.tabControlMain.Dock = DockStyle.Fill;
            this.tabControlMain.Location = new Point(0, 0);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new Size(545, 554);
            this.tabControlMain.TabIndex = 20;
            this.tabControlMain.Selecting += new TabControlCancelEventHandler(this.tabControlMain_Selecting);
            // 
            // tabPageAutholity
            // 
            this.tabPageAutholity.Controls.Add(this.splitContainerTopRightTab1);
            this.tabPageAutholity.Location = new Point(4, 22);
            this.tabPageAutholity.Name = "tabPageAutholity";
            this.tabPageAutholity.Padding = new Padding(3);
            this.tabPageAutholity.Size = new Size(537, 528);
            this.tabPageAutholity.TabIndex = 0;
            this.tabPageAutholity.Text = "tabAutholity";
            this.tabPageAutholity.UseVisualStyleBackColor = true;
            // 
            // splitContainerTopRightTab1
            // 
            this.splitContainerTopRightTab1.Dock = DockStyle.Fill;
            this.splitContainerTopRightTab1.Location = new Point(3, 3);
            this.splitContainerTopRightTab1.Name = "splitContainerTopRightTab1";
            this.splitContainerTopRightTab1.Orientation = Orientation.Horizontal;
            this.splitContainerTopRightTab1.Panel1.Controls.Add(this.lvFiles);
            this.splitContainerTopRightTab1.Panel2.Controls.Add(this.splitContainerAutolity);
            this.splitContainerTopRightTab1.Size = new Size(531, 522);
            this.splitContainerTopRightTab1.SplitterDistance = 84;
            this.splitContainerTopRightTab1.TabIndex = 1;
            this.splitContainerTopRightTab1.TabStop = false;
            // 
            // lvFiles
            // 
            this.lvFiles.Dock = DockStyle.Fill;
            this.lvFiles.Location = new Point(0, 0);
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.Size = new Size(531, 84);
            this.lvFiles.TabIndex = 1;
            this.lvFiles.UseCompatibleStateImageBehavior = false;
            this.lvFiles.View = View.Details;
            this.lvFiles.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.lvFiles_ItemSelectionChanged);
            this.lvFiles.KeyDown += new KeyEventHandler(this.lvFiles_KeyDown);
            this.lvFiles.MouseDoubleClick += new MouseEventHandler(this.lvFiles_MouseDoubleClick);
            // 
            // splitContainerAutolity
            // 
            this.splitContainerAutolity.Dock = DockStyle.Fill;
            this.splitContainerAutolity.FixedPanel = FixedPanel.Panel1;
            this.splitContainerAutolity.Location = new Point(0, 0);
            this.splitContainerAutolity.Name = "splitContainerAutolity";
            this.splitContainerAutolity.Orientation = Orientation.Horizontal;
            this.splitContainerAutolity.Panel1.Controls.Add(this.lblOwner);
            this.splitContainerAutolity.Panel1.Controls.Add(this.lblOwnLabel);
            this.splitContainerAutolity.Panel1.Controls.Add(this.labelBatchEditing);
            this.splitContainerAutolity.Panel1.Controls.Add(this.buttonTakeOwner);
            this.splitContainerAutolity.Panel1.Controls.Add(this.checkAreAccessRulesProtected);
            this.splitContainerAutolity.Panel1.Controls.Add(this.progressBarAutholity);
            this.splitContainerAutolity.Panel1.Controls.Add(this.buttonAutholityReplaceChild);
            this.splitContainerAutolity.Panel1.Controls.Add(this.textBoxAutholityFolderPath);
            this.splitContainerAutolity.Panel1.Controls.Add(this.buttonAutholityReload);
            this.splitContainerAutolity.Panel1.Controls.Add(this.buttonAutholityCommit);
            this.splitContainerAutolity.Panel2.Controls.Add(this.splitContainerTopRightBottomBottom);
            this.splitContainerAutolity.Size = new Size(531, 434);
            this.splitContainerAutolity.SplitterDistance = 80;
            this.splitContainerAutolity.TabIndex = 0;
            this.splitContainerAutolity.TabStop = false;
            // 
            // lblOwner
            // 
            this.lblOwner.AutoSize = true;
            this.lblOwner.Font = new Font("MS UI Gothic", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.lblOwner.Location = new Point(80, 39);
            this.lblOwner.Name = "lblOwner";
            this.lblOwner.Size = new Size(96, 12);
            this.lblOwner.TabIndex = 16;
            this.lblOwner.Text = "Owner Account";
            // 
            // lblOwnLabel
            // 
            this.lblOwnLabel.AutoSize = true;
            this.lblOwnLabel.Location = new Point(7, 39);
            this.lblOwnLabel.Name = "lblOwnLabel";
            this.lblOwnLabel.Size = new Size(37, 12);
            this.lblOwnLabel.TabIndex = 15;
            this.lblOwnLabel.Text = "Owner";
            // 
            // labelBatchEditing
            // 
            this.labelBatchEditing.AutoSize = true;
            this.labelBatchEditing.ForeColor = System.Drawing.Color.Red;
            this.labelBatchEditing.Location = new Point(593, 12);
            this.labelBatchEditing.Name = "labelBatchEditing";
            this.labelBatchEditing.Size = new Size(79, 12);
            this.labelBatchEditing.TabIndex = 14;
            this.labelBatchEditing.Text = "Batch editing...";
            // 
            // buttonTakeOwner
            // 
            this.buttonTakeOwner.Location = new Point(352, 7);
            this.buttonTakeOwner.Name = "buttonTakeOwner";
            this.buttonTakeOwner.Size = new Size(70, 23);
            this.buttonTakeOwner.TabIndex = 3;
            this.buttonTakeOwner.Text = "TakeOwn";
            this.buttonTakeOwner.UseVisualStyleBackColor = true;
            this.buttonTakeOwner.Click += new EventHandler(this.buttonTakeOwner_Click);
            // 
            // checkAreAccessRulesProtected
            // 
            this.checkAreAccessRulesProtected.AutoSize = true;
            this.checkAreAccessRulesProtected.Location = new Point(429, 10);
            this.checkAreAccessRulesProtected.Name = "checkAreAccessRulesProtected";
            this.checkAreAccessRulesProtected.Size = new Size(158, 16);
            this.checkAreAccessRulesProtected.TabIndex = 4;
            this.checkAreAccessRulesProtected.Text = "AreAccessRulesProtected";
            this.checkAreAccessRulesProtected.UseVisualStyleBackColor = true;
            this.checkAreAccessRulesProtected.CheckedChanged += new EventHandler(this.checkAreAccessRulesProtected_CheckedChanged);
            this.checkAreAccessRulesProtected.Click += new EventHandler(this.checkAreAccessRulesProtected_Click);
            // 
            // progressBarAutholity
            // 
            this.progressBarAutholity.Location = new Point(82, 7);
            this.progressBarAutholity.Name = "progressBarAutholity";
            this.progressBarAutholity.Size = new Size(70, 23);
            this.progressBarAutholity.TabIndex = 13;
            // 
            // buttonAutholityReplaceChild
            // 
            this.buttonAutholityReplaceChild.Location = new Point(236, 7);
            this.buttonAutholityReplaceChild.Name = "buttonAutholityReplaceChild";
            this.buttonAutholityReplaceChild.Size = new Size(110, 23);
            this.buttonAutholityReplaceChild.TabIndex = 2;
            this.buttonAutholityReplaceChild.Text = "Replace (on child)";
            this.buttonAutholityReplaceChild.UseVisualStyleBackColor = true;
            this.buttonAutholityReplaceChild.Click += new EventHandler(this.buttonAutholityReplaceChild_Click);
            // 
            // textBoxAutholityFolderPath
            // 
            this.textBoxAutholityFolderPath.Dock = DockStyle.Bottom;
            this.textBoxAutholityFolderPath.Location = new Point(0, 61);
            this.textBoxAutholityFolderPath.Name = "textBoxAutholityFolderPath";
            this.textBoxAutholityFolderPath.ReadOnly = true;
            this.textBoxAutholityFolderPath.Size = new Size(531, 19);
            this.textBoxAutholityFolderPath.TabIndex = 8;
            // 
            // buttonAutholityReload
            // 
            this.buttonAutholityReload.Location = new Point(159, 7);
            this.buttonAutholityReload.Name = "buttonAutholityReload";
            this.buttonAutholityReload.Size = new Size(70, 23);
            this.buttonAutholityReload.TabIndex = 1;
            this.buttonAutholityReload.Text = "Reload";
            this.buttonAutholityReload.UseVisualStyleBackColor = true;
            this.buttonAutholityReload.Click += new EventHandler(this.buttonAutholityReload_Click);
            // 
            // buttonAutholityCommit
            // 
            this.buttonAutholityCommit.Location = new Point(4, 7);
            this.buttonAutholityCommit.Name = "buttonAutholityCommit";
            this.buttonAutholityCommit.Size = new Size(70, 23);
            this.buttonAutholityCommit.TabIndex = 0;
            this.buttonAutholityCommit.Text = "Commit";
            this.buttonAutholityCommit.UseVisualStyleBackColor = true;
            this.buttonAutholityCommit.Click += new EventHandler(this.buttonAutholityCommit_Click);
            // 
            // splitContainerTopRightBottomBottom
            // 
            this.splitContainerTopRightBottomBottom.Dock = DockStyle.Fill;
            this.splitContainerTopRightBottomBottom.FixedPanel = FixedPanel.Panel2;
            this.splitContainerTopRightBottomBottom.IsSplitterFixed = true;
            this.splitContainerTopRightBottomBottom.Location = new Point(0, 0);
            this.splitContainerTopRightBottomBottom.Name = "splitContainerTopRightBottomBottom";
            this.splitContainerTopRightBottomBottom.Orientation = Orientation.Horizontal;
            this.splitContainerTopRightBottomBottom.Panel1.Controls.Add(this.tabPermmit);
            this.splitContainerTopRightBottomBottom.Panel2.Controls.Add(this.buttonAutholityDelete);
            this.splitContainerTopRightBottomBottom.Panel2.Controls.Add(this.checkBoxbuttonAutholityDetail);
            this.splitContainerTopRightBottomBottom.Panel2.Controls.Add(this.buttonAutholityAdd);
            this.splitContainerTopRightBottomBottom.Size = new Size(531, 350);
            this.splitContainerTopRightBottomBottom.SplitterDistance = 315;
            this.splitContainerTopRightBottomBottom.TabIndex = 0;
            this.splitContainerTopRightBottomBottom.TabStop = false;
            // 
            // tabPermmit
            // 
            this.tabPermmit.Controls.Add(this.tabNTFS);
            this.tabPermmit.Controls.Add(this.tabShared);
            this.tabPermmit.Dock = DockStyle.Fill;
            this.tabPermmit.Location = new Point(0, 0);
            this.tabPermmit.Name = "tabPermmit";
            this.tabPermmit.SelectedIndex = 0;
            this.tabPermmit.Size = new Size(531, 315);
            this.tabPermmit.TabIndex = 1;
            this.tabPermmit.Selecting += new TabControlCancelEventHandler(this.tabPermmit_Selecting);
            // 
            // tabNTFS
            // 
            this.tabNTFS.Controls.Add(this.dgvACL);
            this.tabNTFS.Location = new Point(4, 22);
            this.tabNTFS.Name = "tabNTFS";
            this.tabNTFS.Padding = new Padding(3);
            this.tabNTFS.Size = new Size(523, 289);
            this.tabNTFS.TabIndex = 0;
            this.tabNTFS.Text = "NTFS";
            this.tabNTFS.UseVisualStyleBackColor = true;
            // 
            // dgvACL
            // 
            this.dgvACL.AllowUserToAddRows = false;
            this.dgvACL.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            dataGridViewCellStyle1.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dgvACL.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvACL.ColumnHeadersHeight = 50;
            this.dgvACL.Columns.AddRange(new DataGridViewColumn[] {
            this.AccessroleRow,
            this.IsInherited,
            this.AccessControlType,
            this.GroupOrUser,
            this.AccountNameDisplay,
            this.AccountName,
            this.AccountNameFixed,
            this.DisplayName,
            this.ApplyOnto,
            this.FileSystemRight,
            this.InheritanceFlags,
            this.PropagationFlags,
            this.IsGenericRead,
            this.IsGenericExecute,
            this.IsGenericWrite,
            this.IsGenericAll,
            this.IsFullControl,
            this.IsModify,
            this.IsReadAndExecute,
            this.IsRead,
            this.IsWrite,
            this.IsSpecial,
            this.IsExecuteFile,
            this.IsReadData,
            this.IsReadAttributes,
            this.IsReadExtendedAttributes,
            this.IsCreateFiles,
            this.IsAppendData,
            this.IsWriteAttributes,
            this.IsWriteExtendedAttributes,
            this.IsDeleteSubdirectoriesAndFiles,
            this.IsDelete,
            this.IsReadPermissions,
            this.IsChangePermissions,
            this.IsTakeOwnership,
            this.ApplythesePermissionsToObjects});
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.dgvACL.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvACL.Dock = DockStyle.Fill;
            this.dgvACL.Location = new Point(3, 3);
            this.dgvACL.Name = "dgvACL";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.dgvACL.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvACL.RowHeadersWidth = 21;
            this.dgvACL.RowTemplate.Height = 21;
            this.dgvACL.Size = new Size(517, 283);
            this.dgvACL.TabIndex = 0;
            this.dgvACL.CellContentClick += new DataGridViewCellEventHandler(this.dgvACL_CellContentClick);
            this.dgvACL.CellDoubleClick += new DataGridViewCellEventHandler(this.dgvACL_CellDoubleClick);
            this.dgvACL.CellEnter += new DataGridViewCellEventHandler(this.dgvACL_CellEnter);
            this.dgvACL.CellPainting += new DataGridViewCellPaintingEventHandler(this.dgvACL_CellPainting);
            this.dgvACL.CellValueChanged += new DataGridViewCellEventHandler(this.dgvACL_CellValueChanged);
            this.dgvACL.CurrentCellChanged += new EventHandler(this.dgvACL_CurrentCellChanged);
            this.dgvACL.CurrentCellDirtyStateChanged += new EventHandler(this.dgvACL_CurrentCellDirtyStateChanged);
            this.dgvACL.Click += new EventHandler(this.dgvACL_Click);
            this.dgvACL.KeyUp += new KeyEventHandler(this.dgvACL_KeyUp);
            // 
            // AccessroleRow
            // 
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.AccessroleRow.DefaultCellStyle = dataGridViewCellStyle4;
            this.AccessroleRow.HeaderText = "AccessroleRow";
            this.AccessroleRow.Name = "AccessroleRow";
            // 
            // IsInherited
            // 
            this.IsInherited.HeaderText = "Is Inherited";
            this.IsInherited.Name = "IsInherited";
            this.IsInherited.ReadOnly = true;
            this.IsInherited.Resizable = DataGridViewTriState.True;
            this.IsInherited.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // AccessControlType
            // 
            this.AccessControlType.HeaderText = "Access Control Type";
            this.AccessControlType.Items.AddRange(new object[] {
            "Allow",
            "Deny"});
            this.AccessControlType.Name = "AccessControlType";
            this.AccessControlType.Resizable = DataGridViewTriState.True;
            this.AccessControlType.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // GroupOrUser
            // 
            this.GroupOrUser.HeaderText = "Group/User";
            this.GroupOrUser.Name = "GroupOrUser";
            this.GroupOrUser.Resizable = DataGridViewTriState.True;
            this.GroupOrUser.Width = 200;
            // 
            // AccountNameDisplay
            // 
            this.AccountNameDisplay.HeaderText = "Account Name";
            this.AccountNameDisplay.Name = "AccountNameDisplay";
            this.AccountNameDisplay.Resizable = DataGridViewTriState.True;
            this.AccountNameDisplay.SortMode = DataGridViewColumnSortMode.Automatic;
            this.AccountNameDisplay.Width = 200;
            // 
            // AccountName
            // 
            this.AccountName.HeaderText = "Account Name (Original)";
            this.AccountName.Name = "AccountName";
            this.AccountName.Resizable = DataGridViewTriState.True;
            this.AccountName.Width = 200;
            // 
            // AccountNameFixed
            // 
            this.AccountNameFixed.HeaderText = "AccountName (Fix BuiltIn)";
            this.AccountNameFixed.Name = "AccountNameFixed";
            this.AccountNameFixed.ReadOnly = true;
            // 
            // DisplayName
            // 
            this.DisplayName.HeaderText = "Display Name";
            this.DisplayName.Name = "DisplayName";
            this.DisplayName.ReadOnly = true;
            this.DisplayName.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // ApplyOnto
            // 
            this.ApplyOnto.HeaderText = "Apply onto";
            this.ApplyOnto.Items.AddRange(new object[] {
            "This folder only",
            "This folder, subfolders and files",
            "This folder and subfolders",
            "This folder and files",
            "Subfolders and files only",
            "Subfolders only",
            "Files only",
            "None",
            "Other"});
            this.ApplyOnto.Name = "ApplyOnto";
            this.ApplyOnto.Resizable = DataGridViewTriState.True;
            this.ApplyOnto.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // FileSystemRight
            // 
            this.FileSystemRight.HeaderText = "File System Rights";
            this.FileSystemRight.Name = "FileSystemRight";
            // 
            // InheritanceFlags
            // 
            this.InheritanceFlags.HeaderText = "Inheritance Flags";
            this.InheritanceFlags.Name = "InheritanceFlags";
            // 
            // PropagationFlags
            // 
            this.PropagationFlags.HeaderText = "Propagation Flags";
            this.PropagationFlags.Name = "PropagationFlags";
            // 
            // IsGenericRead
            // 
            this.IsGenericRead.HeaderText = "Generic Read";
            this.IsGenericRead.Name = "IsGenericRead";
            this.IsGenericRead.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsGenericExecute
            // 
            this.IsGenericExecute.HeaderText = "Generic Execute";
            this.IsGenericExecute.Name = "IsGenericExecute";
            this.IsGenericExecute.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsGenericWrite
            // 
            this.IsGenericWrite.HeaderText = "Generic Write";
            this.IsGenericWrite.Name = "IsGenericWrite";
            this.IsGenericWrite.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsGenericAll
            // 
            this.IsGenericAll.HeaderText = "Generic All";
            this.IsGenericAll.Name = "IsGenericAll";
            this.IsGenericAll.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsFullControl
            // 
            this.IsFullControl.HeaderText = "Full Control";
            this.IsFullControl.Name = "IsFullControl";
            this.IsFullControl.Resizable = DataGridViewTriState.True;
            this.IsFullControl.SortMode = DataGridViewColumnSortMode.Automatic;
            this.IsFullControl.Width = 50;
            // 
            // IsModify
            // 
            this.IsModify.HeaderText = "Modify";
            this.IsModify.Name = "IsModify";
            this.IsModify.SortMode = DataGridViewColumnSortMode.Automatic;
            this.IsModify.Width = 50;
            // 
            // IsReadAndExecute
            // 
            this.IsReadAndExecute.HeaderText = "Read and Execute";
            this.IsReadAndExecute.Name = "IsReadAndExecute";
            this.IsReadAndExecute.Resizable = DataGridViewTriState.True;
            this.IsReadAndExecute.SortMode = DataGridViewColumnSortMode.Automatic;
            this.IsReadAndExecute.Width = 50;
            // 
            // IsRead
            // 
            this.IsRead.HeaderText = "Read";
            this.IsRead.Name = "IsRead";
            this.IsRead.SortMode = DataGridViewColumnSortMode.Automatic;
            this.IsRead.Width = 50;
            // 
            // IsWrite
            // 
            this.IsWrite.HeaderText = "Write";
            this.IsWrite.Name = "IsWrite";
            this.IsWrite.SortMode = DataGridViewColumnSortMode.Automatic;
            this.IsWrite.Width = 50;
            // 
            // IsSpecial
            // 
            this.IsSpecial.HeaderText = "Special";
            this.IsSpecial.Name = "IsSpecial";
            this.IsSpecial.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsExecuteFile
            // 
            this.IsExecuteFile.HeaderText = "Execute File";
            this.IsExecuteFile.Name = "IsExecuteFile";
            this.IsExecuteFile.SortMode = DataGridViewColumnSortMode.Automatic;
            this.IsExecuteFile.Width = 50;
            // 
            // IsReadData
            // 
            this.IsReadData.HeaderText = "Read Data";
            this.IsReadData.Name = "IsReadData";
            this.IsReadData.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsReadAttributes
            // 
            this.IsReadAttributes.HeaderText = "Read Attributes";
            this.IsReadAttributes.Name = "IsReadAttributes";
            this.IsReadAttributes.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsReadExtendedAttributes
            // 
            this.IsReadExtendedAttributes.HeaderText = "Read Extended Attributes";
            this.IsReadExtendedAttributes.Name = "IsReadExtendedAttributes";
            this.IsReadExtendedAttributes.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsCreateFiles
            // 
            this.IsCreateFiles.HeaderText = "Create Files";
            this.IsCreateFiles.Name = "IsCreateFiles";
            this.IsCreateFiles.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsAppendData
            // 
            this.IsAppendData.HeaderText = "Append Data";
            this.IsAppendData.Name = "IsAppendData";
            this.IsAppendData.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsWriteAttributes
            // 
            this.IsWriteAttributes.HeaderText = "Write Attributes";
            this.IsWriteAttributes.Name = "IsWriteAttributes";
            this.IsWriteAttributes.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsWriteExtendedAttributes
            // 
            this.IsWriteExtendedAttributes.HeaderText = "Write Extended Attributes";
            this.IsWriteExtendedAttributes.Name = "IsWriteExtendedAttributes";
            this.IsWriteExtendedAttributes.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsDeleteSubdirectoriesAndFiles
            // 
            this.IsDeleteSubdirectoriesAndFiles.HeaderText = "Delete Subdirectories And Files";
            this.IsDeleteSubdirectoriesAndFiles.Name = "IsDeleteSubdirectoriesAndFiles";
            this.IsDeleteSubdirectoriesAndFiles.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsDelete
            // 
            this.IsDelete.HeaderText = "Delete";
            this.IsDelete.Name = "IsDelete";
            this.IsDelete.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsReadPermissions
            // 
            this.IsReadPermissions.HeaderText = "Read Permissions";
            this.IsReadPermissions.Name = "IsReadPermissions";
            this.IsReadPermissions.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsChangePermissions
            // 
            this.IsChangePermissions.HeaderText = "Change Permissions";
            this.IsChangePermissions.Name = "IsChangePermissions";
            this.IsChangePermissions.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // IsTakeOwnership
            // 
            this.IsTakeOwnership.HeaderText = "Take Ownership";
            this.IsTakeOwnership.Name = "IsTakeOwnership";
            this.IsTakeOwnership.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // ApplythesePermissionsToObjects
            // 
            this.ApplythesePermissionsToObjects.HeaderText = "ApplythesePermissionsToObjects";
            this.ApplythesePermissionsToObjects.Name = "ApplythesePermissionsToObjects";
            // 
            // tabShared
            // 
            this.tabShared.Controls.Add(this.dgvShare);
            this.tabShared.Location = new Point(4, 22);
            this.tabShared.Name = "tabShared";
            this.tabShared.Padding = new Padding(3);
            this.tabShared.Size = new Size(523, 289);
            this.tabShared.TabIndex = 1;
            this.tabShared.Text = "Shared";
            this.tabShared.UseVisualStyleBackColor = true;
            // 
            // dgvShare
            // 
            this.dgvShare.AllowUserToAddRows = false;
            this.dgvShare.AllowUserToDeleteRows = false;
            this.dgvShare.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvShare.Columns.AddRange(new DataGridViewColumn[] {
            this.Account,
            this.AccessType,
            this.FullControl,
            this.Change,
            this.Read});
            this.dgvShare.Dock = DockStyle.Fill;
            this.dgvShare.Location = new Point(3, 3);
            this.dgvShare.Name = "dgvShare";
            this.dgvShare.RowTemplate.Height = 21;
            this.dgvShare.Size = new Size(517, 283);
            this.dgvShare.TabIndex = 0;
            // 
            // Account
            // 
            this.Account.HeaderText = "Account";
            this.Account.Name = "Account";
            this.Account.ReadOnly = true;
            // 
            // AccessType
            // 
            this.AccessType.HeaderText = "AccessType";
            this.AccessType.Name = "AccessType";
            this.AccessType.ReadOnly = true;
            // 
            // FullControl
            // 
            this.FullControl.HeaderText = "FullControl";
            this.FullControl.Name = "FullControl";
            this.FullControl.ReadOnly = true;
            this.FullControl.Resizable = DataGridViewTriState.True;
            this.FullControl.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // Change
            // 
            this.Change.HeaderText = "Change";
            this.Change.Name = "Change";
            this.Change.ReadOnly = true;
            this.Change.Resizable = DataGridViewTriState.True;
            this.Change.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // Read
            // 
            this.Read.HeaderText = "Read";
            this.Read.Name = "Read";
            this.Read.ReadOnly = true;
            this.Read.Resizable = DataGridViewTriState.True;
            this.Read.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // buttonAutholityDelete
            // 
            this.buttonAutholityDelete.Location = new Point(89, 6);
            this.buttonAutholityDelete.Name = "buttonAutholityDelete";
            this.buttonAutholityDelete.Size = new Size(75, 23);
            this.buttonAutholityDelete.TabIndex = 1;
            this.buttonAutholityDelete.Text = "Delete";
            this.buttonAutholityDelete.UseVisualStyleBackColor = true;
            this.buttonAutholityDelete.Click += new EventHandler(this.buttonAutholityDelete_Click);
            // 
            // checkBoxbuttonAutholityDetail
            // 
            this.checkBoxbuttonAutholityDetail.AutoSize = true;
            this.checkBoxbuttonAutholityDetail.Location = new Point(195, 10);
            this.checkBoxbuttonAutholityDetail.Name = "checkBoxbuttonAutholityDetail";
            this.checkBoxbuttonAutholityDetail.Size = new Size(54, 16);
            this.checkBoxbuttonAutholityDetail.TabIndex = 2;
            this.checkBoxbuttonAutholityDetail.Text = "Detail";
            this.checkBoxbuttonAutholityDetail.UseVisualStyleBackColor = true;
            this.checkBoxbuttonAutholityDetail.CheckedChanged += new EventHandler(this.checkBoxbuttonAutholityDetail_CheckedChanged);
            // 
            // buttonAutholityAdd
            // 
            this.buttonAutholityAdd.Location = new Point(8, 6);
            this.buttonAutholityAdd.Name = "buttonAutholityAdd";
            this.buttonAutholityAdd.Size = new Size(75, 23);
            this.buttonAutholityAdd.TabIndex = 0;
            this.buttonAutholityAdd.Text = "Add";
            this.buttonAutholityAdd.UseVisualStyleBackColor = true;
            this.buttonAutholityAdd.Click += new EventHandler(this.buttonAutholityAdd_Click);
            // 
            // tabPageOutput
            // 
            this.tabPageOutput.Controls.Add(this.splitContainerTabOutput);
            this.tabPageOutput.Location = new Point(4, 22);
            this.tabPageOutput.Name = "tabPageOutput";
            this.tabPageOutput.Padding = new Padding(3);
            this.tabPageOutput.Size = new Size(537, 528);
            this.tabPageOutput.TabIndex = 1;
            this.tabPageOutput.Text = "tabOutput";
            this.tabPageOutput.UseVisualStyleBackColor = true;
            // 
            // splitContainerTabOutput
            // 
            this.splitContainerTabOutput.Dock = DockStyle.Fill;
            this.splitContainerTabOutput.FixedPanel = FixedPanel.Panel1;
            this.splitContainerTabOutput.IsSplitterFixed = true;
            this.splitContainerTabOutput.Location = new Point(3, 3);
            this.splitContainerTabOutput.Name = "splitContainerTabOutput";
            this.splitContainerTabOutput.Orientation = Orientation.Horizontal;
            this.splitContainerTabOutput.Panel1.Controls.Add(this.groupBoxOption2);
            this.splitContainerTabOutput.Panel1.Controls.Add(this.textBoxFullPah_Current);
            this.splitContainerTabOutput.Panel1.Controls.Add(this.groupBoxOption1);
            this.splitContainerTabOutput.Panel1.Controls.Add(this.textBoxOutputCount);
            this.splitContainerTabOutput.Panel1.Controls.Add(this.buttonOutputShowWorkbook);
            this.splitContainerTabOutput.Panel1.Controls.Add(this.buttonOutputCancel);
            this.splitContainerTabOutput.Panel1.Controls.Add(this.buttonOutputSave);
            this.splitContainerTabOutput.Panel1.Controls.Add(this.buttonOutputList);
            this.splitContainerTabOutput.Panel2.Controls.Add(this.tableLayoutPanelSpreadGear);
            this.splitContainerTabOutput.Size = new Size(531, 522);
            this.splitContainerTabOutput.SplitterDistance = 127;
            this.splitContainerTabOutput.TabIndex = 0;
            this.splitContainerTabOutput.TabStop = false;
            // 
            // groupBoxOption2
            // 
            this.groupBoxOption2.Controls.Add(this.checkBoxOutputShareFolder);
            this.groupBoxOption2.Controls.Add(this.checkBoxOutputAutholity);
            this.groupBoxOption2.Controls.Add(this.checkBoxOutputUserMatrix);
            this.groupBoxOption2.Controls.Add(this.checkBoxOutputAutholitySort);
            this.groupBoxOption2.Location = new Point(330, 35);
            this.groupBoxOption2.Name = "groupBoxOption2";
            this.groupBoxOption2.Size = new Size(240, 60);
            this.groupBoxOption2.TabIndex = 22;
            this.groupBoxOption2.TabStop = false;
            this.groupBoxOption2.Text = "Option";
            // 
            // checkBoxOutputShareFolder
            // 
            this.checkBoxOutputShareFolder.AutoSize = true;
            this.checkBoxOutputShareFolder.Checked = true;
            this.checkBoxOutputShareFolder.CheckState = CheckState.Checked;
            this.checkBoxOutputShareFolder.Location = new Point(113, 15);
            this.checkBoxOutputShareFolder.Name = "checkBoxOutputShareFolder";
            this.checkBoxOutputShareFolder.Size = new Size(127, 16);
            this.checkBoxOutputShareFolder.TabIndex = 22;
            this.checkBoxOutputShareFolder.Text = "Output Share Folder";
            this.checkBoxOutputShareFolder.UseVisualStyleBackColor = true;
            // 
            // checkBoxOutputAutholity
            // 
            this.checkBoxOutputAutholity.AutoSize = true;
            this.checkBoxOutputAutholity.Checked = true;
            this.checkBoxOutputAutholity.CheckState = CheckState.Checked;
            this.checkBoxOutputAutholity.Location = new Point(6, 15);
            this.checkBoxOutputAutholity.Name = "checkBoxOutputAutholity";
            this.checkBoxOutputAutholity.Size = new Size(121, 16);
            this.checkBoxOutputAutholity.TabIndex = 21;
            this.checkBoxOutputAutholity.Text = "F. Output Autholity";
            this.checkBoxOutputAutholity.UseVisualStyleBackColor = true;
            this.checkBoxOutputAutholity.CheckedChanged += new EventHandler(this.checkBoxOutputAutholity_CheckedChanged);
            // 
            // checkBoxOutputUserMatrix
            // 
            this.checkBoxOutputUserMatrix.AutoSize = true;
            this.checkBoxOutputUserMatrix.Checked = true;
            this.checkBoxOutputUserMatrix.CheckState = CheckState.Checked;
            this.checkBoxOutputUserMatrix.Location = new Point(114, 35);
            this.checkBoxOutputUserMatrix.Name = "checkBoxOutputUserMatrix";
            this.checkBoxOutputUserMatrix.Size = new Size(118, 16);
            this.checkBoxOutputUserMatrix.TabIndex = 24;
            this.checkBoxOutputUserMatrix.Text = "Output UserMatrix";
            this.checkBoxOutputUserMatrix.UseVisualStyleBackColor = true;
            // 
            // checkBoxOutputAutholitySort
            // 
            this.checkBoxOutputAutholitySort.AutoSize = true;
            this.checkBoxOutputAutholitySort.Checked = true;
            this.checkBoxOutputAutholitySort.CheckState = CheckState.Checked;
            this.checkBoxOutputAutholitySort.Location = new Point(6, 35);
            this.checkBoxOutputAutholitySort.Name = "checkBoxOutputAutholitySort";
            this.checkBoxOutputAutholitySort.Size = new Size(133, 16);
            this.checkBoxOutputAutholitySort.TabIndex = 23;
            this.checkBoxOutputAutholitySort.Text = "Output Autholity Sort";
            this.checkBoxOutputAutholitySort.UseVisualStyleBackColor = true;
            // 
            // textBoxFullPah_Current
            // 
            this.textBoxFullPah_Current.Dock = DockStyle.Bottom;
            this.textBoxFullPah_Current.Location = new Point(0, 108);
            this.textBoxFullPah_Current.Name = "textBoxFullPah_Current";
            this.textBoxFullPah_Current.ReadOnly = true;
            this.textBoxFullPah_Current.Size = new Size(531, 19);
            this.textBoxFullPah_Current.TabIndex = 25;
            // 
            // groupBoxOption1
            // 
            this.groupBoxOption1.Controls.Add(this.checkBoxOutputTree);
            this.groupBoxOption1.Controls.Add(this.labelMaxTreeLevel);
            this.groupBoxOption1.Controls.Add(this.checkBoxOutputSize);
            this.groupBoxOption1.Controls.Add(this.checkBoxOutputTimeStamp);
            this.groupBoxOption1.Controls.Add(this.numericUpDownOutputTreeLevel);
            this.groupBoxOption1.Controls.Add(this.checkBoxOutputFile);
            this.groupBoxOption1.Location = new Point(7, 35);
            this.groupBoxOption1.Name = "groupBoxOption1";
            this.groupBoxOption1.Size = new Size(317, 60);
            this.groupBoxOption1.TabIndex = 11;
            this.groupBoxOption1.TabStop = false;
            this.groupBoxOption1.Text = "Option";
            // 
            // checkBoxOutputTree
            // 
            this.checkBoxOutputTree.AutoSize = true;
            this.checkBoxOutputTree.Checked = true;
            this.checkBoxOutputTree.CheckState = CheckState.Checked;
            this.checkBoxOutputTree.Location = new Point(121, 15);
            this.checkBoxOutputTree.Name = "checkBoxOutputTree";
            this.checkBoxOutputTree.Size = new Size(99, 16);
            this.checkBoxOutputTree.TabIndex = 12;
            this.checkBoxOutputTree.Text = "B. Output Tree";
            this.checkBoxOutputTree.UseVisualStyleBackColor = true;
            // 
            // labelMaxTreeLevel
            // 
            this.labelMaxTreeLevel.AutoSize = true;
            this.labelMaxTreeLevel.Location = new Point(119, 38);
            this.labelMaxTreeLevel.Name = "labelMaxTreeLevel";
            this.labelMaxTreeLevel.Size = new Size(84, 12);
            this.labelMaxTreeLevel.TabIndex = 10;
            this.labelMaxTreeLevel.Text = "Max Tree Level";
            // 
            // checkBoxOutputSize
            // 
            this.checkBoxOutputSize.AutoSize = true;
            this.checkBoxOutputSize.Checked = true;
            this.checkBoxOutputSize.CheckState = CheckState.Checked;
            this.checkBoxOutputSize.Location = new Point(6, 35);
            this.checkBoxOutputSize.Name = "checkBoxOutputSize";
            this.checkBoxOutputSize.Size = new Size(96, 16);
            this.checkBoxOutputSize.TabIndex = 14;
            this.checkBoxOutputSize.Text = "E. Output Size";
            this.checkBoxOutputSize.UseVisualStyleBackColor = true;
            this.checkBoxOutputSize.CheckedChanged += new EventHandler(this.checkBoxOutputSize_CheckedChanged);
            // 
            // checkBoxOutputTimeStamp
            // 
            this.checkBoxOutputTimeStamp.AutoSize = true;
            this.checkBoxOutputTimeStamp.Checked = true;
            this.checkBoxOutputTimeStamp.CheckState = CheckState.Checked;
            this.checkBoxOutputTimeStamp.Location = new Point(220, 15);
            this.checkBoxOutputTimeStamp.Name = "checkBoxOutputTimeStamp";
            this.checkBoxOutputTimeStamp.Size = new Size(133, 16);
            this.checkBoxOutputTimeStamp.TabIndex = 13;
            this.checkBoxOutputTimeStamp.Text = "D. Output TimeStamp";
            this.checkBoxOutputTimeStamp.UseVisualStyleBackColor = true;
            // 
            // numericUpDownOutputTreeLevel
            // 
            this.numericUpDownOutputTreeLevel.Location = new Point(220, 34);
            this.numericUpDownOutputTreeLevel.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUpDownOutputTreeLevel.Name = "numericUpDownOutputTreeLevel";
            this.numericUpDownOutputTreeLevel.Size = new Size(82, 19);
            this.numericUpDownOutputTreeLevel.TabIndex = 15;
            this.numericUpDownOutputTreeLevel.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownOutputTreeLevel.Value = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            // 
            // checkBoxOutputFile
            // 
            this.checkBoxOutputFile.AutoSize = true;
            this.checkBoxOutputFile.Checked = true;
            this.checkBoxOutputFile.CheckState = CheckState.Checked;
            this.checkBoxOutputFile.Location = new Point(6, 15);
            this.checkBoxOutputFile.Name = "checkBoxOutputFile";
            this.checkBoxOutputFile.Size = new Size(81, 16);
            this.checkBoxOutputFile.TabIndex = 11;
            this.checkBoxOutputFile.Text = "Output File";
            this.checkBoxOutputFile.UseVisualStyleBackColor = true;
            this.checkBoxOutputFile.CheckedChanged += new EventHandler(this.checkBoxOutputFile_CheckedChanged);
            // 
            // textBoxOutputCount
            // 
            this.textBoxOutputCount.Location = new Point(169, 8);
            this.textBoxOutputCount.Name = "textBoxOutputCount";
            this.textBoxOutputCount.ReadOnly = true;
            this.textBoxOutputCount.Size = new Size(52, 19);
            this.textBoxOutputCount.TabIndex = 20;
            this.textBoxOutputCount.TabStop = false;
            this.textBoxOutputCount.TextAlign = HorizontalAlignment.Right;
            // 
            // buttonOutputShowWorkbook
            // 
            this.buttonOutputShowWorkbook.Location = new Point(472, 6);
            this.buttonOutputShowWorkbook.Name = "buttonOutputShowWorkbook";
            this.buttonOutputShowWorkbook.Size = new Size(98, 23);
            this.buttonOutputShowWorkbook.TabIndex = 3;
            this.buttonOutputShowWorkbook.Text = "Show Workbook";
            this.buttonOutputShowWorkbook.UseVisualStyleBackColor = true;
            this.buttonOutputShowWorkbook.Click += new EventHandler(this.buttonOutputShowWorkbook_Click);
            // 
            // buttonOutputCancel
            // 
            this.buttonOutputCancel.Enabled = false;
            this.buttonOutputCancel.Location = new Point(88, 6);
            this.buttonOutputCancel.Name = "buttonOutputCancel";
            this.buttonOutputCancel.Size = new Size(75, 23);
            this.buttonOutputCancel.TabIndex = 1;
            this.buttonOutputCancel.Text = "Cancel";
            this.buttonOutputCancel.UseVisualStyleBackColor = true;
            this.buttonOutputCancel.Click += new EventHandler(this.buttonOutputCancel_Click);
            // 
            // buttonOutputSave
            // 
            this.buttonOutputSave.Location = new Point(391, 6);
            this.buttonOutputSave.Name = "buttonOutputSave";
            this.buttonOutputSave.Size = new Size(75, 23);
            this.buttonOutputSave.TabIndex = 2;
            this.buttonOutputSave.Text = "save";
            this.buttonOutputSave.UseVisualStyleBackColor = true;
            this.buttonOutputSave.Click += new EventHandler(this.buttonOutputSave_Click);
            // 
            // buttonOutputList
            // 
            this.buttonOutputList.Location = new Point(7, 6);
            this.buttonOutputList.Name = "buttonOutputList";
            this.buttonOutputList.Size = new Size(75, 23);
            this.buttonOutputList.TabIndex = 0;
            this.buttonOutputList.Text = "Output List";
            this.buttonOutputList.UseVisualStyleBackColor = true;
            this.buttonOutputList.Click += new EventHandler(this.buttonOutputList_Click);
            // 
            // tableLayoutPanelSpreadGear
            // 
            this.tableLayoutPanelSpreadGear.ColumnCount = 1;
            this.tableLayoutPanelSpreadGear.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelSpreadGear.Controls.Add(this.sgformulaBar, 0, 0);
            this.tableLayoutPanelSpreadGear.Controls.Add(this.sgwbv, 0, 1);
            this.tableLayoutPanelSpreadGear.Dock = DockStyle.Fill;
            this.tableLayoutPanelSpreadGear.Location = new Point(0, 0);
            this.tableLayoutPanelSpreadGear.Name = "tableLayoutPanelSpreadGear";
            this.tableLayoutPanelSpreadGear.RowCount = 2;
            this.tableLayoutPanelSpreadGear.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanelSpreadGear.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelSpreadGear.Size = new Size(531, 391);
            this.tableLayoutPanelSpreadGear.TabIndex = 0;
            // 
            // sgformulaBar
            // 
            this.sgformulaBar.Dock = DockStyle.Fill;
            this.sgformulaBar.Location = new Point(3, 3);
            this.sgformulaBar.Name = "sgformulaBar";
            this.sgformulaBar.Size = new Size(525, 26);
            this.sgformulaBar.TabIndex = 1;
            this.sgformulaBar.TabStop = false;
            // 
            // sgwbv
            // 
            this.sgwbv.Dock = DockStyle.Fill;
            this.sgwbv.Location = new Point(3, 33);
            this.sgwbv.Name = "sgwbv";
            this.sgwbv.Size = new Size(525, 355);
            this.sgwbv.TabIndex = 2;
            this.sgwbv.WorkbookSetState = resources.GetString("sgwbv.WorkbookSetState");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(61, 4);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(752, 620);
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.MinimumSize = new Size(760, 600);
            this.Name = "FormMain";
            this.Text = "Dummy";
            this.FormClosing += new FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new EventHandler(this.FormMain_Load);
            this.Shown += new EventHandler(this.FormMain_Shown);
            this.KeyDown += new KeyEventHandler(this.FormMain_KeyDown);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelAddressbar.ResumeLayout(false);
            this.tableLayoutPanelAddressbar.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.splitContainerTop.Panel1.ResumeLayout(false);
            this.splitContainerTop.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainerTop)).EndInit();
            this.splitContainerTop.ResumeLayout(false);
            this.tabControlMain.ResumeLayout(false);
            this.tabPageAutholity.ResumeLayout(false);
            this.splitContainerTopRightTab1.Panel1.ResumeLayout(false);
            this.splitContainerTopRightTab1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainerTopRightTab1)).EndInit();
            this.splitContainerTopRightTab1.ResumeLayout(false);
            this.splitContainerAutolity.Panel1.ResumeLayout(false);
            this.splitContainerAutolity.Panel1.PerformLayout();
            this.splitContainerAutolity.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainerAutolity)).EndInit();
            this.splitContainerAutolity.ResumeLayout(false);
            this.splitContainerTopRightBottomBottom.Panel1.ResumeLayout(false);
            this.splitContainerTopRightBottomBottom.Panel2.ResumeLayout(false);
            this.splitContainerTopRightBottomBottom.Panel2.PerformLayout();
            ((ISupportInitialize)(this.splitContainerTopRightBottomBottom)).EndInit();
            this.splitContainerTopRightBottomBottom.ResumeLayout(false);
            this.tabPermmit.ResumeLayout(false);
            this.tabNTFS.ResumeLayout(false);
            ((ISupportInitialize)(this.dgvACL)).EndInit();
            this.tabShared.ResumeLayout(false);
            ((ISupportInitialize)(this.dgvShare)).EndInit();
            this.tabPageOutput.ResumeLayout(false);
            this.splitContainerTabOutput.Panel1.ResumeLayout(false);
            this.splitContainerTabOutput.Panel1.PerformLayout();
            this.splitContainerTabOutput.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainerTabOutput)).EndInit();
            this.splitContainerTabOutput.ResumeLayout(false);
            this.groupBoxOption2.ResumeLayout(false);
            this.groupBoxOption2.PerformLayout();
            this.groupBoxOption1.ResumeLayout(false);
            this.groupBoxOption1.PerformLayout();
            ((ISupportInitialize)(this.numericUpDownOutputTreeLevel)).EndInit();
            this.tableLayoutPanelSpreadGear.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }

}
