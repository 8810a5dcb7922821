#region Using

using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Resources;

#endregion

namespace FileAuthorityDesigner
{
	public partial class FormMain400_Main : FormMain300_OutputTab, StartCommand.ICommandHost
	{
		#region Windows フォーム デザイナで生成されたコード

		// メモ: 以下のプロシージャは Windows フォーム デザイナで必要です。
		// Windows フォーム デザイナを使用して変更できます。
		// コード エディタを使って変更しないでください。
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain400_Main));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemClose = new System.Windows.Forms.MenuItem();
			this.menuBatch = new System.Windows.Forms.MenuItem();
			this.menuItemBatchClear = new System.Windows.Forms.MenuItem();
			this.menuItemBatchOpen = new System.Windows.Forms.MenuItem();
			this.menuItemBatchSave = new System.Windows.Forms.MenuItem();
			this.menuItemBatchApply = new System.Windows.Forms.MenuItem();
			this.menuItemView = new System.Windows.Forms.MenuItem();
			this.menuItemRefresh = new System.Windows.Forms.MenuItem();
			this.menuItemNetwork = new System.Windows.Forms.MenuItem();
			this.menuItemConnect = new System.Windows.Forms.MenuItem();
			this.menuItemDisconnect = new System.Windows.Forms.MenuItem();
			this.menuItemUserList = new System.Windows.Forms.MenuItem();
			this.menuItemUserListOutput = new System.Windows.Forms.MenuItem();
			this.menuItemLicence = new System.Windows.Forms.MenuItem();
			this.menuItemRegisterLicenceKey = new System.Windows.Forms.MenuItem();
			this.menuItemTool = new System.Windows.Forms.MenuItem();
			this.menuItemLanguage = new System.Windows.Forms.MenuItem();
			this.menuItemDefault = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItemJapanese = new System.Windows.Forms.MenuItem();
			this.menuItemEnglish = new System.Windows.Forms.MenuItem();
			this.menuItemIconColor = new System.Windows.Forms.MenuItem();
			this.menuItemFetchDir = new System.Windows.Forms.MenuItem();
			this.menuItemOwnerSettingDisplay = new System.Windows.Forms.MenuItem();
			this.menuItemEventlog = new System.Windows.Forms.MenuItem();
			this.menuItemEventlogText = new System.Windows.Forms.MenuItem();
			this.menuItemLDAPPassword = new System.Windows.Forms.MenuItem();
			this.menuItemRegisterLDAPPassword = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemVersionInfomation = new System.Windows.Forms.MenuItem();
			this.menuItemReadMe = new System.Windows.Forms.MenuItem();
			this.menuItemManual = new System.Windows.Forms.MenuItem();
			this.menuItemSoftwareLicenseAgreement = new System.Windows.Forms.MenuItem();
			this.menuItemPurchaseInfo = new System.Windows.Forms.MenuItem();
			this.menuItemTest = new System.Windows.Forms.MenuItem();
			this.menuItemTest1 = new System.Windows.Forms.MenuItem();
			this.menuItemBatchMode = new System.Windows.Forms.MenuItem();
			this.imageListTreeView = new System.Windows.Forms.ImageList(this.components);
			this.imageListListView = new System.Windows.Forms.ImageList(this.components);
			this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanelAddressbar = new System.Windows.Forms.TableLayoutPanel();
			this.textBoxOutputFolderPath = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.radioBatch = new System.Windows.Forms.RadioButton();
			this.radioNormal = new System.Windows.Forms.RadioButton();
			this.splitContainerTop = new System.Windows.Forms.SplitContainer();
			this.tvFolders = new System.Windows.Forms.TreeView();
			this.tabControlMain = new System.Windows.Forms.TabControl();
			this.tabPageAutholity = new System.Windows.Forms.TabPage();
			this.splitContainerTopRightTab1 = new System.Windows.Forms.SplitContainer();
			this.lvFiles = new System.Windows.Forms.ListView();
			this.splitContainerAutolity = new System.Windows.Forms.SplitContainer();
			this.lblOwner = new System.Windows.Forms.Label();
			this.lblOwnLabel = new System.Windows.Forms.Label();
			this.labelBatchEditing = new System.Windows.Forms.Label();
			this.buttonTakeOwner = new System.Windows.Forms.Button();
			this.checkAreAccessRulesProtected = new System.Windows.Forms.CheckBox();
			this.progressBarAutholity = new System.Windows.Forms.ProgressBar();
			this.buttonAutholityReplaceChild = new System.Windows.Forms.Button();
			this.textBoxAutholityFolderPath = new System.Windows.Forms.TextBox();
			this.buttonAutholityReload = new System.Windows.Forms.Button();
			this.buttonAutholityCommit = new System.Windows.Forms.Button();
			this.splitContainerTopRightBottomBottom = new System.Windows.Forms.SplitContainer();
			this.tabPermmit = new System.Windows.Forms.TabControl();
			this.tabNTFS = new System.Windows.Forms.TabPage();
			this.dgvACL = new System.Windows.Forms.DataGridView();
			this.AccessroleRow = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.IsInherited = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.AccessControlType = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.GroupOrUser = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.AccountNameDisplay = new System.Windows.Forms.DataGridViewLinkColumn();
			this.AccountName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.AccountNameFixed = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DisplayName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Access = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.InheritedFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ApplyOnto = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.FileSystemRight = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.InheritanceFlags = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.PropagationFlags = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.IsGenericRead = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsGenericExecute = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsGenericWrite = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsGenericAll = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsFullControl = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsModify = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsReadAndExecute = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsRead = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsWrite = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsSpecial = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsExecuteFile = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsReadData = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsReadAttributes = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsReadExtendedAttributes = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsCreateFiles = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsAppendData = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsWriteAttributes = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsWriteExtendedAttributes = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsDeleteSubdirectoriesAndFiles = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsDelete = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsReadPermissions = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsChangePermissions = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.IsTakeOwnership = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.ApplythesePermissionsToObjects = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.tabShared = new System.Windows.Forms.TabPage();
			this.dgvShare = new System.Windows.Forms.DataGridView();
			this.Account = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.AccessType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.FullControl = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.Change = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.Read = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.buttonAutholityDelete = new System.Windows.Forms.Button();
			this.checkBoxbuttonAutholityDetail = new System.Windows.Forms.CheckBox();
			this.buttonAutholityAdd = new System.Windows.Forms.Button();
			this.tabPageOutput = new System.Windows.Forms.TabPage();
			this.splitContainerTabOutput = new System.Windows.Forms.SplitContainer();
			this.groupBoxOption2 = new System.Windows.Forms.GroupBox();
			this.checkBoxOutputShareFolder = new System.Windows.Forms.CheckBox();
			this.checkBoxOutputAutholity = new System.Windows.Forms.CheckBox();
			this.checkBoxOutputUserMatrix = new System.Windows.Forms.CheckBox();
			this.checkBoxOutputAutholitySort = new System.Windows.Forms.CheckBox();
			this.checkBoxOutputReverseLookup = new System.Windows.Forms.CheckBox();
			this.checkBoxOutputReverseLookupInherited = new System.Windows.Forms.CheckBox();
			this.textBoxFullPah_Current = new System.Windows.Forms.TextBox();
			this.groupBoxOption1 = new System.Windows.Forms.GroupBox();
			this.checkBoxOutputTree = new System.Windows.Forms.CheckBox();
			this.labelMaxTreeLevel = new System.Windows.Forms.Label();
			this.checkBoxOutputSize = new System.Windows.Forms.CheckBox();
			this.checkBoxOutputTimeStamp = new System.Windows.Forms.CheckBox();
			this.numericUpDownOutputTreeLevel = new System.Windows.Forms.NumericUpDown();
			this.checkBoxOutputFile = new System.Windows.Forms.CheckBox();
			this.textBoxOutputCount = new System.Windows.Forms.TextBox();
			this.buttonOutputShowWorkbook = new System.Windows.Forms.Button();
			this.buttonOutputCancel = new System.Windows.Forms.Button();
			this.buttonOutputSave = new System.Windows.Forms.Button();
			this.buttonOutputList = new System.Windows.Forms.Button();
			this.tableLayoutPanelSpreadGear = new System.Windows.Forms.TableLayoutPanel();
			this.sgformulaBar = new System.Windows.Forms.Panel();
			this.sgwbv = new System.Windows.Forms.Panel();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tableLayoutPanelMain.SuspendLayout();
			this.tableLayoutPanelAddressbar.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerTop)).BeginInit();
			this.splitContainerTop.Panel1.SuspendLayout();
			this.splitContainerTop.Panel2.SuspendLayout();
			this.splitContainerTop.SuspendLayout();
			this.tabControlMain.SuspendLayout();
			this.tabPageAutholity.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerTopRightTab1)).BeginInit();
			this.splitContainerTopRightTab1.Panel1.SuspendLayout();
			this.splitContainerTopRightTab1.Panel2.SuspendLayout();
			this.splitContainerTopRightTab1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerAutolity)).BeginInit();
			this.splitContainerAutolity.Panel1.SuspendLayout();
			this.splitContainerAutolity.Panel2.SuspendLayout();
			this.splitContainerAutolity.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerTopRightBottomBottom)).BeginInit();
			this.splitContainerTopRightBottomBottom.Panel1.SuspendLayout();
			this.splitContainerTopRightBottomBottom.Panel2.SuspendLayout();
			this.splitContainerTopRightBottomBottom.SuspendLayout();
			this.tabPermmit.SuspendLayout();
			this.tabNTFS.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvACL)).BeginInit();
			this.tabShared.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvShare)).BeginInit();
			this.tabPageOutput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerTabOutput)).BeginInit();
			this.splitContainerTabOutput.Panel1.SuspendLayout();
			this.splitContainerTabOutput.Panel2.SuspendLayout();
			this.splitContainerTabOutput.SuspendLayout();
			this.groupBoxOption2.SuspendLayout();
			this.groupBoxOption1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOutputTreeLevel)).BeginInit();
			this.tableLayoutPanelSpreadGear.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFile,
            this.menuBatch,
            this.menuItemView,
            this.menuItemNetwork,
            this.menuItemUserList,
            this.menuItemLicence,
            this.menuItemTool,
            this.menuItemLDAPPassword,
            this.menuItemHelp,
            this.menuItemTest});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemClose});
			this.menuItemFile.Text = "&File";
			// 
			// menuItemClose
			// 
			this.menuItemClose.Index = 0;
			this.menuItemClose.Text = "&Close";
			this.menuItemClose.Click += new System.EventHandler(this.menuItemClose_Click);
			// 
			// menuBatch
			// 
			this.menuBatch.Index = 1;
			this.menuBatch.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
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
			this.menuItemBatchClear.Click += new System.EventHandler(this.menuItemBatchClear_Click);
			// 
			// menuItemBatchOpen
			// 
			this.menuItemBatchOpen.Index = 1;
			this.menuItemBatchOpen.Text = "&Open setting data";
			this.menuItemBatchOpen.Click += new System.EventHandler(this.menuItemBatchOpen_Click);
			// 
			// menuItemBatchSave
			// 
			this.menuItemBatchSave.Index = 2;
			this.menuItemBatchSave.Text = "&Save setting data";
			this.menuItemBatchSave.Click += new System.EventHandler(this.menuItemBatchSave_Click);
			// 
			// menuItemBatchApply
			// 
			this.menuItemBatchApply.Index = 3;
			this.menuItemBatchApply.Text = "&Apply";
			this.menuItemBatchApply.Click += new System.EventHandler(this.menuItemBatchApply_Click);
			// 
			// menuItemView
			// 
			this.menuItemView.Index = 2;
			this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemRefresh});
			this.menuItemView.Text = "&View";
			// 
			// menuItemRefresh
			// 
			this.menuItemRefresh.Index = 0;
			this.menuItemRefresh.Text = "&Refresh";
			this.menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
			// 
			// menuItemNetwork
			// 
			this.menuItemNetwork.Index = 3;
			this.menuItemNetwork.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemConnect,
            this.menuItemDisconnect});
			this.menuItemNetwork.Text = "&Network";
			// 
			// menuItemConnect
			// 
			this.menuItemConnect.Index = 0;
			this.menuItemConnect.Text = "&Connect";
			this.menuItemConnect.Click += new System.EventHandler(this.menuItemConnect_Click);
			// 
			// menuItemDisconnect
			// 
			this.menuItemDisconnect.Index = 1;
			this.menuItemDisconnect.Text = "&Disconnect";
			this.menuItemDisconnect.Click += new System.EventHandler(this.menuItemDisconnect_Click);
			// 
			// menuItemUserList
			// 
			this.menuItemUserList.Index = 4;
			this.menuItemUserList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemUserListOutput});
			this.menuItemUserList.Text = "&User List";
			// 
			// menuItemUserListOutput
			// 
			this.menuItemUserListOutput.Index = 0;
			this.menuItemUserListOutput.Text = "User List Output";
			this.menuItemUserListOutput.Click += new System.EventHandler(this.menuItemUserListOutput_Click);
			// 
			// menuItemLicence
			// 
			this.menuItemLicence.Index = 5;
			this.menuItemLicence.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemRegisterLicenceKey});
			this.menuItemLicence.Text = "&Licence";
			// 
			// menuItemRegisterLicenceKey
			// 
			this.menuItemRegisterLicenceKey.Index = 0;
			this.menuItemRegisterLicenceKey.Text = "&Register Professional Licence Key";
			this.menuItemRegisterLicenceKey.Click += new System.EventHandler(this.menuItemRegisterLicenceKey_Click);
			// 
			// menuItemTool
			// 
			this.menuItemTool.Index = 6;
			this.menuItemTool.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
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
			this.menuItemLanguage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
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
			this.menuItemDefault.Click += new System.EventHandler(this.menuItemDefault_Click);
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
			this.menuItemJapanese.Click += new System.EventHandler(this.menuItemJapanese_Click);
			// 
			// menuItemEnglish
			// 
			this.menuItemEnglish.Index = 3;
			this.menuItemEnglish.Text = "&English";
			this.menuItemEnglish.Click += new System.EventHandler(this.menuItemEnglish_Click);
			// 
			// menuItemIconColor
			// 
			this.menuItemIconColor.Index = 1;
			this.menuItemIconColor.Text = "&IconColor";
			this.menuItemIconColor.Click += new System.EventHandler(this.menuItemIconColor_Click);
			// 
			// menuItemFetchDir
			// 
			this.menuItemFetchDir.Index = 2;
			this.menuItemFetchDir.Text = "&FetchDir";
			this.menuItemFetchDir.Click += new System.EventHandler(this.menuItemFetchDir_Click);
			// 
			// menuItemOwnerSettingDisplay
			// 
			this.menuItemOwnerSettingDisplay.Index = 3;
			this.menuItemOwnerSettingDisplay.Text = "OwnerSettingDisplay";
			this.menuItemOwnerSettingDisplay.Click += new System.EventHandler(this.menuItemOwnerSettingDisplay_Click);
			// 
			// menuItemEventlog
			// 
			this.menuItemEventlog.Index = 4;
			this.menuItemEventlog.Text = "Eventlog";
			this.menuItemEventlog.Click += new System.EventHandler(this.menuItemEventlog_Click);
			// 
			// menuItemEventlogText
			// 
			this.menuItemEventlogText.Index = 5;
			this.menuItemEventlogText.Text = "Eventlog(Text)";
			this.menuItemEventlogText.Click += new System.EventHandler(this.menuItemEventlogText_Click);
			// 
			// menuItemLDAPPassword
			// 
			this.menuItemLDAPPassword.Index = 7;
			this.menuItemLDAPPassword.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemRegisterLDAPPassword});
			this.menuItemLDAPPassword.Text = "LDAP Password";
			// 
			// menuItemRegisterLDAPPassword
			// 
			this.menuItemRegisterLDAPPassword.Index = 0;
			this.menuItemRegisterLDAPPassword.Text = "Register LDAP Password";
			this.menuItemRegisterLDAPPassword.Click += new System.EventHandler(this.menuItemRegisterLDAPPassword_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 8;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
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
			this.menuItemVersionInfomation.Click += new System.EventHandler(this.menuItemVersionInfomation_Click);
			// 
			// menuItemReadMe
			// 
			this.menuItemReadMe.Index = 1;
			this.menuItemReadMe.Text = "Read Me (Txt)";
			this.menuItemReadMe.Click += new System.EventHandler(this.menuItemReadMe_Click);
			// 
			// menuItemManual
			// 
			this.menuItemManual.Index = 2;
			this.menuItemManual.Text = "Operations Manual";
			this.menuItemManual.Click += new System.EventHandler(this.menuItemManual_Click);
			// 
			// menuItemSoftwareLicenseAgreement
			// 
			this.menuItemSoftwareLicenseAgreement.Index = 3;
			this.menuItemSoftwareLicenseAgreement.Text = "SoftwareLicenseAgreement (PDF)";
			this.menuItemSoftwareLicenseAgreement.Click += new System.EventHandler(this.menuItemSoftwareLicenseAgreement_Click);
			// 
			// menuItemPurchaseInfo
			// 
			this.menuItemPurchaseInfo.Index = 4;
			this.menuItemPurchaseInfo.Text = "PurchaseInfo";
			this.menuItemPurchaseInfo.Click += new System.EventHandler(this.menuItemPurchaseInfo_Click);
			// 
			// menuItemTest
			// 
			this.menuItemTest.Index = 9;
			this.menuItemTest.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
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
			this.imageListTreeView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTreeView.ImageStream")));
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
			this.imageListListView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListListView.ImageStream")));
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
			this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelAddressbar, 0, 0);
			this.tableLayoutPanelMain.Controls.Add(this.splitContainerTop, 0, 1);
			this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
			this.tableLayoutPanelMain.RowCount = 3;
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 0F));
			this.tableLayoutPanelMain.Size = new System.Drawing.Size(752, 570);
			this.tableLayoutPanelMain.TabIndex = 3;
			// 
			// tableLayoutPanelAddressbar
			// 
			this.tableLayoutPanelAddressbar.ColumnCount = 3;
			this.tableLayoutPanelAddressbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 190F));
			this.tableLayoutPanelAddressbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 55F));
			this.tableLayoutPanelAddressbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelAddressbar.Controls.Add(this.textBoxOutputFolderPath, 2, 0);
			this.tableLayoutPanelAddressbar.Controls.Add(this.panel1, 1, 0);
			this.tableLayoutPanelAddressbar.Controls.Add(this.panel2, 0, 0);
			this.tableLayoutPanelAddressbar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelAddressbar.Location = new System.Drawing.Point(3, 3);
			this.tableLayoutPanelAddressbar.Name = "tableLayoutPanelAddressbar";
			this.tableLayoutPanelAddressbar.RowCount = 1;
			this.tableLayoutPanelAddressbar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelAddressbar.Size = new System.Drawing.Size(748, 24);
			this.tableLayoutPanelAddressbar.TabIndex = 2;
			// 
			// textBoxOutputFolderPath
			// 
			this.textBoxOutputFolderPath.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxOutputFolderPath.Location = new System.Drawing.Point(248, 3);
			this.textBoxOutputFolderPath.Name = "textBoxOutputFolderPath";
			this.textBoxOutputFolderPath.ReadOnly = true;
			this.textBoxOutputFolderPath.Size = new System.Drawing.Size(498, 19);
			this.textBoxOutputFolderPath.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(193, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(49, 18);
			this.panel1.TabIndex = 51;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 2);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(46, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "アドレス";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.radioBatch);
			this.panel2.Controls.Add(this.radioNormal);
			this.panel2.Location = new System.Drawing.Point(3, 3);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(184, 18);
			this.panel2.TabIndex = 52;
			// 
			// radioBatch
			// 
			this.radioBatch.AutoSize = true;
			this.radioBatch.Location = new System.Drawing.Point(102, 0);
			this.radioBatch.Name = "radioBatch";
			this.radioBatch.Size = new System.Drawing.Size(95, 17);
			this.radioBatch.TabIndex = 1;
			this.radioBatch.Text = "Batch mode";
			this.radioBatch.UseVisualStyleBackColor = true;
			// 
			// radioNormal
			// 
			this.radioNormal.AutoSize = true;
			this.radioNormal.Checked = true;
			this.radioNormal.Location = new System.Drawing.Point(7, 1);
			this.radioNormal.Name = "radioNormal";
			this.radioNormal.Size = new System.Drawing.Size(101, 17);
			this.radioNormal.TabIndex = 0;
			this.radioNormal.TabStop = true;
			this.radioNormal.Text = "Normal mode";
			this.radioNormal.UseVisualStyleBackColor = true;
			this.radioNormal.CheckedChanged += new System.EventHandler(this.radioNormal_CheckedChanged);
			// 
			// splitContainerTop
			// 
			this.splitContainerTop.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerTop.Location = new System.Drawing.Point(3, 33);
			this.splitContainerTop.Name = "splitContainerTop";
			// 
			// splitContainerTop.Panel1
			// 
			this.splitContainerTop.Panel1.Controls.Add(this.tvFolders);
			// 
			// splitContainerTop.Panel2
			// 
			this.splitContainerTop.Panel2.Controls.Add(this.tabControlMain);
			this.splitContainerTop.Size = new System.Drawing.Size(748, 504);
			this.splitContainerTop.SplitterDistance = 197;
			this.splitContainerTop.TabIndex = 1;
			this.splitContainerTop.TabStop = false;
			// 
			// tvFolders
			// 
			this.tvFolders.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvFolders.HideSelection = false;
			this.tvFolders.ImageIndex = 0;
			this.tvFolders.ImageList = this.imageListTreeView;
			this.tvFolders.Location = new System.Drawing.Point(0, 0);
			this.tvFolders.Name = "tvFolders";
			this.tvFolders.SelectedImageIndex = 0;
			this.tvFolders.Size = new System.Drawing.Size(197, 504);
			this.tvFolders.TabIndex = 10;
			this.tvFolders.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvFolders_BeforeExpand);
			this.tvFolders.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvFolders_BeforeSelect);
			this.tvFolders.DoubleClick += new System.EventHandler(this.tvFolders_DoubleClick);
			this.tvFolders.Enter += new System.EventHandler(this.tvFolders_Enter);
			this.tvFolders.Leave += new System.EventHandler(this.tvFolders_Leave);
			// 
			// tabControlMain
			// 
			this.tabControlMain.Controls.Add(this.tabPageAutholity);
			this.tabControlMain.Controls.Add(this.tabPageOutput);
			this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlMain.Location = new System.Drawing.Point(0, 0);
			this.tabControlMain.Name = "tabControlMain";
			this.tabControlMain.SelectedIndex = 0;
			this.tabControlMain.Size = new System.Drawing.Size(547, 504);
			this.tabControlMain.TabIndex = 20;
			this.tabControlMain.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControlMain_Selecting);
			// 
			// tabPageAutholity
			// 
			this.tabPageAutholity.Controls.Add(this.splitContainerTopRightTab1);
			this.tabPageAutholity.Location = new System.Drawing.Point(4, 22);
			this.tabPageAutholity.Name = "tabPageAutholity";
			this.tabPageAutholity.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageAutholity.Size = new System.Drawing.Size(539, 478);
			this.tabPageAutholity.TabIndex = 0;
			this.tabPageAutholity.Text = "tabAutholity";
			this.tabPageAutholity.UseVisualStyleBackColor = true;
			// 
			// splitContainerTopRightTab1
			// 
			this.splitContainerTopRightTab1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerTopRightTab1.Location = new System.Drawing.Point(3, 3);
			this.splitContainerTopRightTab1.Name = "splitContainerTopRightTab1";
			this.splitContainerTopRightTab1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainerTopRightTab1.Panel1
			// 
			this.splitContainerTopRightTab1.Panel1.Controls.Add(this.lvFiles);
			// 
			// splitContainerTopRightTab1.Panel2
			// 
			this.splitContainerTopRightTab1.Panel2.Controls.Add(this.splitContainerAutolity);
			this.splitContainerTopRightTab1.Size = new System.Drawing.Size(533, 472);
			this.splitContainerTopRightTab1.SplitterDistance = 75;
			this.splitContainerTopRightTab1.TabIndex = 1;
			this.splitContainerTopRightTab1.TabStop = false;
			// 
			// lvFiles
			// 
			this.lvFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvFiles.HideSelection = false;
			this.lvFiles.Location = new System.Drawing.Point(0, 0);
			this.lvFiles.Name = "lvFiles";
			this.lvFiles.Size = new System.Drawing.Size(533, 75);
			this.lvFiles.TabIndex = 1;
			this.lvFiles.UseCompatibleStateImageBehavior = false;
			this.lvFiles.View = System.Windows.Forms.View.Details;
			this.lvFiles.VirtualMode = true;
			this.lvFiles.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvFiles_ItemSelectionChanged);
			this.lvFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvFiles_KeyDown);
			this.lvFiles.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvFiles_MouseDoubleClick);
			// 
			// splitContainerAutolity
			// 
			this.splitContainerAutolity.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerAutolity.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainerAutolity.Location = new System.Drawing.Point(0, 0);
			this.splitContainerAutolity.Name = "splitContainerAutolity";
			this.splitContainerAutolity.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainerAutolity.Panel1
			// 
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
			// 
			// splitContainerAutolity.Panel2
			// 
			this.splitContainerAutolity.Panel2.Controls.Add(this.splitContainerTopRightBottomBottom);
			this.splitContainerAutolity.Size = new System.Drawing.Size(533, 393);
			this.splitContainerAutolity.SplitterDistance = 80;
			this.splitContainerAutolity.TabIndex = 0;
			this.splitContainerAutolity.TabStop = false;
			// 
			// lblOwner
			// 
			this.lblOwner.AutoSize = true;
			this.lblOwner.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblOwner.Location = new System.Drawing.Point(80, 39);
			this.lblOwner.Name = "lblOwner";
			this.lblOwner.Size = new System.Drawing.Size(121, 15);
			this.lblOwner.TabIndex = 16;
			this.lblOwner.Text = "Owner Account";
			// 
			// lblOwnLabel
			// 
			this.lblOwnLabel.AutoSize = true;
			this.lblOwnLabel.Location = new System.Drawing.Point(7, 39);
			this.lblOwnLabel.Name = "lblOwnLabel";
			this.lblOwnLabel.Size = new System.Drawing.Size(43, 13);
			this.lblOwnLabel.TabIndex = 15;
			this.lblOwnLabel.Text = "Owner";
			// 
			// labelBatchEditing
			// 
			this.labelBatchEditing.AutoSize = true;
			this.labelBatchEditing.ForeColor = System.Drawing.Color.Red;
			this.labelBatchEditing.Location = new System.Drawing.Point(593, 12);
			this.labelBatchEditing.Name = "labelBatchEditing";
			this.labelBatchEditing.Size = new System.Drawing.Size(90, 13);
			this.labelBatchEditing.TabIndex = 14;
			this.labelBatchEditing.Text = "Batch editing...";
			// 
			// buttonTakeOwner
			// 
			this.buttonTakeOwner.Location = new System.Drawing.Point(352, 7);
			this.buttonTakeOwner.Name = "buttonTakeOwner";
			this.buttonTakeOwner.Size = new System.Drawing.Size(70, 23);
			this.buttonTakeOwner.TabIndex = 3;
			this.buttonTakeOwner.Text = "TakeOwn";
			this.buttonTakeOwner.UseVisualStyleBackColor = true;
			this.buttonTakeOwner.Click += new System.EventHandler(this.buttonTakeOwner_Click);
			// 
			// checkAreAccessRulesProtected
			// 
			this.checkAreAccessRulesProtected.AutoSize = true;
			this.checkAreAccessRulesProtected.Location = new System.Drawing.Point(429, 10);
			this.checkAreAccessRulesProtected.Name = "checkAreAccessRulesProtected";
			this.checkAreAccessRulesProtected.Size = new System.Drawing.Size(178, 17);
			this.checkAreAccessRulesProtected.TabIndex = 4;
			this.checkAreAccessRulesProtected.Text = "AreAccessRulesProtected";
			this.checkAreAccessRulesProtected.UseVisualStyleBackColor = true;
			this.checkAreAccessRulesProtected.CheckedChanged += new System.EventHandler(this.checkAreAccessRulesProtected_CheckedChanged);
			this.checkAreAccessRulesProtected.Click += new System.EventHandler(this.checkAreAccessRulesProtected_Click);
			// 
			// progressBarAutholity
			// 
			this.progressBarAutholity.Location = new System.Drawing.Point(82, 7);
			this.progressBarAutholity.Name = "progressBarAutholity";
			this.progressBarAutholity.Size = new System.Drawing.Size(70, 23);
			this.progressBarAutholity.TabIndex = 13;
			// 
			// buttonAutholityReplaceChild
			// 
			this.buttonAutholityReplaceChild.Location = new System.Drawing.Point(236, 7);
			this.buttonAutholityReplaceChild.Name = "buttonAutholityReplaceChild";
			this.buttonAutholityReplaceChild.Size = new System.Drawing.Size(110, 23);
			this.buttonAutholityReplaceChild.TabIndex = 2;
			this.buttonAutholityReplaceChild.Text = "Replace (on child)";
			this.buttonAutholityReplaceChild.UseVisualStyleBackColor = true;
			this.buttonAutholityReplaceChild.Click += new System.EventHandler(this.buttonAutholityReplaceChild_Click);
			// 
			// textBoxAutholityFolderPath
			// 
			this.textBoxAutholityFolderPath.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.textBoxAutholityFolderPath.Location = new System.Drawing.Point(0, 61);
			this.textBoxAutholityFolderPath.Name = "textBoxAutholityFolderPath";
			this.textBoxAutholityFolderPath.ReadOnly = true;
			this.textBoxAutholityFolderPath.Size = new System.Drawing.Size(533, 19);
			this.textBoxAutholityFolderPath.TabIndex = 8;
			// 
			// buttonAutholityReload
			// 
			this.buttonAutholityReload.Location = new System.Drawing.Point(159, 7);
			this.buttonAutholityReload.Name = "buttonAutholityReload";
			this.buttonAutholityReload.Size = new System.Drawing.Size(70, 23);
			this.buttonAutholityReload.TabIndex = 1;
			this.buttonAutholityReload.Text = "Reload";
			this.buttonAutholityReload.UseVisualStyleBackColor = true;
			this.buttonAutholityReload.Click += new System.EventHandler(this.buttonAutholityReload_Click);
			// 
			// buttonAutholityCommit
			// 
			this.buttonAutholityCommit.Location = new System.Drawing.Point(4, 7);
			this.buttonAutholityCommit.Name = "buttonAutholityCommit";
			this.buttonAutholityCommit.Size = new System.Drawing.Size(70, 23);
			this.buttonAutholityCommit.TabIndex = 0;
			this.buttonAutholityCommit.Text = "Commit";
			this.buttonAutholityCommit.UseVisualStyleBackColor = true;
			this.buttonAutholityCommit.Click += new System.EventHandler(this.buttonAutholityCommit_Click);
			// 
			// splitContainerTopRightBottomBottom
			// 
			this.splitContainerTopRightBottomBottom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerTopRightBottomBottom.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainerTopRightBottomBottom.IsSplitterFixed = true;
			this.splitContainerTopRightBottomBottom.Location = new System.Drawing.Point(0, 0);
			this.splitContainerTopRightBottomBottom.Name = "splitContainerTopRightBottomBottom";
			this.splitContainerTopRightBottomBottom.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainerTopRightBottomBottom.Panel1
			// 
			this.splitContainerTopRightBottomBottom.Panel1.Controls.Add(this.tabPermmit);
			// 
			// splitContainerTopRightBottomBottom.Panel2
			// 
			this.splitContainerTopRightBottomBottom.Panel2.Controls.Add(this.buttonAutholityDelete);
			this.splitContainerTopRightBottomBottom.Panel2.Controls.Add(this.checkBoxbuttonAutholityDetail);
			this.splitContainerTopRightBottomBottom.Panel2.Controls.Add(this.buttonAutholityAdd);
			this.splitContainerTopRightBottomBottom.Size = new System.Drawing.Size(533, 309);
			this.splitContainerTopRightBottomBottom.SplitterDistance = 272;
			this.splitContainerTopRightBottomBottom.TabIndex = 0;
			this.splitContainerTopRightBottomBottom.TabStop = false;
			// 
			// tabPermmit
			// 
			this.tabPermmit.Controls.Add(this.tabNTFS);
			this.tabPermmit.Controls.Add(this.tabShared);
			this.tabPermmit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPermmit.Location = new System.Drawing.Point(0, 0);
			this.tabPermmit.Name = "tabPermmit";
			this.tabPermmit.SelectedIndex = 0;
			this.tabPermmit.Size = new System.Drawing.Size(533, 272);
			this.tabPermmit.TabIndex = 1;
			this.tabPermmit.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabPermmit_Selecting);
			// 
			// tabNTFS
			// 
			this.tabNTFS.Controls.Add(this.dgvACL);
			this.tabNTFS.Location = new System.Drawing.Point(4, 22);
			this.tabNTFS.Name = "tabNTFS";
			this.tabNTFS.Padding = new System.Windows.Forms.Padding(3);
			this.tabNTFS.Size = new System.Drawing.Size(525, 246);
			this.tabNTFS.TabIndex = 0;
			this.tabNTFS.Text = "NTFS";
			this.tabNTFS.UseVisualStyleBackColor = true;
			// 
			// dgvACL
			// 
			this.dgvACL.AllowUserToAddRows = false;
			this.dgvACL.AllowUserToDeleteRows = false;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
			dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvACL.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvACL.ColumnHeadersHeight = 50;
			this.dgvACL.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.AccessroleRow,
            this.IsInherited,
            this.AccessControlType,
            this.GroupOrUser,
            this.AccountNameDisplay,
            this.AccountName,
            this.AccountNameFixed,
            this.DisplayName,
            this.Access,
            this.InheritedFrom,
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
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvACL.DefaultCellStyle = dataGridViewCellStyle2;
			this.dgvACL.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvACL.Location = new System.Drawing.Point(3, 3);
			this.dgvACL.Name = "dgvACL";
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvACL.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dgvACL.RowHeadersWidth = 21;
			this.dgvACL.RowTemplate.Height = 21;
			this.dgvACL.Size = new System.Drawing.Size(519, 240);
			this.dgvACL.StandardTab = true;
			this.dgvACL.TabIndex = 0;
			this.dgvACL.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvACL_CellContentClick);
			this.dgvACL.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvACL_CellDoubleClick);
			this.dgvACL.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvACL_CellEnter);
			this.dgvACL.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvACL_CellPainting);
			this.dgvACL.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvACL_CellValueChanged);
			this.dgvACL.CurrentCellChanged += new System.EventHandler(this.dgvACL_CurrentCellChanged);
			this.dgvACL.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvACL_CurrentCellDirtyStateChanged);
			this.dgvACL.Click += new System.EventHandler(this.dgvACL_Click);
			this.dgvACL.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dgvACL_KeyUp);
			// 
			// AccessroleRow
			// 
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.AccessroleRow.DefaultCellStyle = dataGridViewCellStyle4;
			this.AccessroleRow.HeaderText = "AccessroleRow";
			this.AccessroleRow.MinimumWidth = 6;
			this.AccessroleRow.Name = "AccessroleRow";
			this.AccessroleRow.Width = 125;
			// 
			// IsInherited
			// 
			this.IsInherited.HeaderText = "Is Inherited";
			this.IsInherited.MinimumWidth = 6;
			this.IsInherited.Name = "IsInherited";
			this.IsInherited.ReadOnly = true;
			this.IsInherited.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.IsInherited.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsInherited.Width = 125;
			// 
			// AccessControlType
			// 
			this.AccessControlType.HeaderText = "Access Control Type";
			this.AccessControlType.Items.AddRange(new object[] {
            "Allow",
            "Deny"});
			this.AccessControlType.MinimumWidth = 6;
			this.AccessControlType.Name = "AccessControlType";
			this.AccessControlType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.AccessControlType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.AccessControlType.Width = 125;
			// 
			// GroupOrUser
			// 
			this.GroupOrUser.HeaderText = "Group/User";
			this.GroupOrUser.MinimumWidth = 6;
			this.GroupOrUser.Name = "GroupOrUser";
			this.GroupOrUser.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.GroupOrUser.Width = 200;
			// 
			// AccountNameDisplay
			// 
			this.AccountNameDisplay.HeaderText = "Account Name";
			this.AccountNameDisplay.MinimumWidth = 6;
			this.AccountNameDisplay.Name = "AccountNameDisplay";
			this.AccountNameDisplay.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.AccountNameDisplay.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.AccountNameDisplay.Width = 200;
			// 
			// AccountName
			// 
			this.AccountName.HeaderText = "Account Name (Original)";
			this.AccountName.MinimumWidth = 6;
			this.AccountName.Name = "AccountName";
			this.AccountName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.AccountName.Width = 200;
			// 
			// AccountNameFixed
			// 
			this.AccountNameFixed.HeaderText = "AccountName (Fix BuiltIn)";
			this.AccountNameFixed.MinimumWidth = 6;
			this.AccountNameFixed.Name = "AccountNameFixed";
			this.AccountNameFixed.ReadOnly = true;
			this.AccountNameFixed.Width = 125;
			// 
			// DisplayName
			// 
			this.DisplayName.HeaderText = "Display Name";
			this.DisplayName.MinimumWidth = 6;
			this.DisplayName.Name = "DisplayName";
			this.DisplayName.ReadOnly = true;
			this.DisplayName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.DisplayName.Width = 125;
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
			this.ApplyOnto.MinimumWidth = 6;
			this.ApplyOnto.Name = "ApplyOnto";
			this.ApplyOnto.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.ApplyOnto.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.ApplyOnto.Width = 125;
			// 
			// Access
			// 
			this.Access.HeaderText = "Access";
			this.Access.MinimumWidth = 6;
			this.Access.Name = "Access";
			this.Access.ReadOnly = true;
			this.Access.Width = 110;
			// 
			// InheritedFrom
			// 
			this.InheritedFrom.HeaderText = "Inherited from";
			this.InheritedFrom.MinimumWidth = 6;
			this.InheritedFrom.Name = "InheritedFrom";
			this.InheritedFrom.ReadOnly = true;
			this.InheritedFrom.Width = 150;
			// 
			// FileSystemRight
			// 
			this.FileSystemRight.HeaderText = "File System Rights";
			this.FileSystemRight.MinimumWidth = 6;
			this.FileSystemRight.Name = "FileSystemRight";
			this.FileSystemRight.Width = 125;
			// 
			// InheritanceFlags
			// 
			this.InheritanceFlags.HeaderText = "Inheritance Flags";
			this.InheritanceFlags.MinimumWidth = 6;
			this.InheritanceFlags.Name = "InheritanceFlags";
			this.InheritanceFlags.Width = 125;
			// 
			// PropagationFlags
			// 
			this.PropagationFlags.HeaderText = "Propagation Flags";
			this.PropagationFlags.MinimumWidth = 6;
			this.PropagationFlags.Name = "PropagationFlags";
			this.PropagationFlags.Width = 125;
			// 
			// IsGenericRead
			// 
			this.IsGenericRead.HeaderText = "Generic Read";
			this.IsGenericRead.MinimumWidth = 6;
			this.IsGenericRead.Name = "IsGenericRead";
			this.IsGenericRead.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsGenericRead.Width = 125;
			// 
			// IsGenericExecute
			// 
			this.IsGenericExecute.HeaderText = "Generic Execute";
			this.IsGenericExecute.MinimumWidth = 6;
			this.IsGenericExecute.Name = "IsGenericExecute";
			this.IsGenericExecute.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsGenericExecute.Width = 125;
			// 
			// IsGenericWrite
			// 
			this.IsGenericWrite.HeaderText = "Generic Write";
			this.IsGenericWrite.MinimumWidth = 6;
			this.IsGenericWrite.Name = "IsGenericWrite";
			this.IsGenericWrite.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsGenericWrite.Width = 125;
			// 
			// IsGenericAll
			// 
			this.IsGenericAll.HeaderText = "Generic All";
			this.IsGenericAll.MinimumWidth = 6;
			this.IsGenericAll.Name = "IsGenericAll";
			this.IsGenericAll.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsGenericAll.Width = 125;
			// 
			// IsFullControl
			// 
			this.IsFullControl.HeaderText = "Full Control";
			this.IsFullControl.MinimumWidth = 6;
			this.IsFullControl.Name = "IsFullControl";
			this.IsFullControl.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.IsFullControl.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsFullControl.Width = 50;
			// 
			// IsModify
			// 
			this.IsModify.HeaderText = "Modify";
			this.IsModify.MinimumWidth = 6;
			this.IsModify.Name = "IsModify";
			this.IsModify.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsModify.Width = 50;
			// 
			// IsReadAndExecute
			// 
			this.IsReadAndExecute.HeaderText = "Read and Execute";
			this.IsReadAndExecute.MinimumWidth = 6;
			this.IsReadAndExecute.Name = "IsReadAndExecute";
			this.IsReadAndExecute.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.IsReadAndExecute.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsReadAndExecute.Width = 50;
			// 
			// IsRead
			// 
			this.IsRead.HeaderText = "Read";
			this.IsRead.MinimumWidth = 6;
			this.IsRead.Name = "IsRead";
			this.IsRead.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsRead.Width = 50;
			// 
			// IsWrite
			// 
			this.IsWrite.HeaderText = "Write";
			this.IsWrite.MinimumWidth = 6;
			this.IsWrite.Name = "IsWrite";
			this.IsWrite.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsWrite.Width = 50;
			// 
			// IsSpecial
			// 
			this.IsSpecial.HeaderText = "Special";
			this.IsSpecial.MinimumWidth = 6;
			this.IsSpecial.Name = "IsSpecial";
			this.IsSpecial.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsSpecial.Width = 125;
			// 
			// IsExecuteFile
			// 
			this.IsExecuteFile.HeaderText = "Execute File";
			this.IsExecuteFile.MinimumWidth = 6;
			this.IsExecuteFile.Name = "IsExecuteFile";
			this.IsExecuteFile.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsExecuteFile.Width = 50;
			// 
			// IsReadData
			// 
			this.IsReadData.HeaderText = "Read Data";
			this.IsReadData.MinimumWidth = 6;
			this.IsReadData.Name = "IsReadData";
			this.IsReadData.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsReadData.Width = 125;
			// 
			// IsReadAttributes
			// 
			this.IsReadAttributes.HeaderText = "Read Attributes";
			this.IsReadAttributes.MinimumWidth = 6;
			this.IsReadAttributes.Name = "IsReadAttributes";
			this.IsReadAttributes.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsReadAttributes.Width = 125;
			// 
			// IsReadExtendedAttributes
			// 
			this.IsReadExtendedAttributes.HeaderText = "Read Extended Attributes";
			this.IsReadExtendedAttributes.MinimumWidth = 6;
			this.IsReadExtendedAttributes.Name = "IsReadExtendedAttributes";
			this.IsReadExtendedAttributes.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsReadExtendedAttributes.Width = 125;
			// 
			// IsCreateFiles
			// 
			this.IsCreateFiles.HeaderText = "Create Files";
			this.IsCreateFiles.MinimumWidth = 6;
			this.IsCreateFiles.Name = "IsCreateFiles";
			this.IsCreateFiles.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsCreateFiles.Width = 125;
			// 
			// IsAppendData
			// 
			this.IsAppendData.HeaderText = "Append Data";
			this.IsAppendData.MinimumWidth = 6;
			this.IsAppendData.Name = "IsAppendData";
			this.IsAppendData.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsAppendData.Width = 125;
			// 
			// IsWriteAttributes
			// 
			this.IsWriteAttributes.HeaderText = "Write Attributes";
			this.IsWriteAttributes.MinimumWidth = 6;
			this.IsWriteAttributes.Name = "IsWriteAttributes";
			this.IsWriteAttributes.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsWriteAttributes.Width = 125;
			// 
			// IsWriteExtendedAttributes
			// 
			this.IsWriteExtendedAttributes.HeaderText = "Write Extended Attributes";
			this.IsWriteExtendedAttributes.MinimumWidth = 6;
			this.IsWriteExtendedAttributes.Name = "IsWriteExtendedAttributes";
			this.IsWriteExtendedAttributes.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsWriteExtendedAttributes.Width = 125;
			// 
			// IsDeleteSubdirectoriesAndFiles
			// 
			this.IsDeleteSubdirectoriesAndFiles.HeaderText = "Delete Subdirectories And Files";
			this.IsDeleteSubdirectoriesAndFiles.MinimumWidth = 6;
			this.IsDeleteSubdirectoriesAndFiles.Name = "IsDeleteSubdirectoriesAndFiles";
			this.IsDeleteSubdirectoriesAndFiles.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsDeleteSubdirectoriesAndFiles.Width = 125;
			// 
			// IsDelete
			// 
			this.IsDelete.HeaderText = "Delete";
			this.IsDelete.MinimumWidth = 6;
			this.IsDelete.Name = "IsDelete";
			this.IsDelete.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsDelete.Width = 125;
			// 
			// IsReadPermissions
			// 
			this.IsReadPermissions.HeaderText = "Read Permissions";
			this.IsReadPermissions.MinimumWidth = 6;
			this.IsReadPermissions.Name = "IsReadPermissions";
			this.IsReadPermissions.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsReadPermissions.Width = 125;
			// 
			// IsChangePermissions
			// 
			this.IsChangePermissions.HeaderText = "Change Permissions";
			this.IsChangePermissions.MinimumWidth = 6;
			this.IsChangePermissions.Name = "IsChangePermissions";
			this.IsChangePermissions.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsChangePermissions.Width = 125;
			// 
			// IsTakeOwnership
			// 
			this.IsTakeOwnership.HeaderText = "Take Ownership";
			this.IsTakeOwnership.MinimumWidth = 6;
			this.IsTakeOwnership.Name = "IsTakeOwnership";
			this.IsTakeOwnership.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.IsTakeOwnership.Width = 125;
			// 
			// ApplythesePermissionsToObjects
			// 
			this.ApplythesePermissionsToObjects.HeaderText = "ApplythesePermissionsToObjects";
			this.ApplythesePermissionsToObjects.MinimumWidth = 6;
			this.ApplythesePermissionsToObjects.Name = "ApplythesePermissionsToObjects";
			this.ApplythesePermissionsToObjects.Width = 125;
			// 
			// tabShared
			// 
			this.tabShared.Controls.Add(this.dgvShare);
			this.tabShared.Location = new System.Drawing.Point(4, 22);
			this.tabShared.Name = "tabShared";
			this.tabShared.Padding = new System.Windows.Forms.Padding(3);
			this.tabShared.Size = new System.Drawing.Size(525, 267);
			this.tabShared.TabIndex = 1;
			this.tabShared.Text = "Shared";
			this.tabShared.UseVisualStyleBackColor = true;
			// 
			// dgvShare
			// 
			this.dgvShare.AllowUserToAddRows = false;
			this.dgvShare.AllowUserToDeleteRows = false;
			this.dgvShare.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvShare.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Account,
            this.AccessType,
            this.FullControl,
            this.Change,
            this.Read});
			this.dgvShare.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvShare.Location = new System.Drawing.Point(3, 3);
			this.dgvShare.Name = "dgvShare";
			this.dgvShare.RowHeadersWidth = 51;
			this.dgvShare.RowTemplate.Height = 21;
			this.dgvShare.Size = new System.Drawing.Size(519, 261);
			this.dgvShare.TabIndex = 0;
			// 
			// Account
			// 
			this.Account.HeaderText = "Account";
			this.Account.MinimumWidth = 6;
			this.Account.Name = "Account";
			this.Account.ReadOnly = true;
			this.Account.Width = 125;
			// 
			// AccessType
			// 
			this.AccessType.HeaderText = "AccessType";
			this.AccessType.MinimumWidth = 6;
			this.AccessType.Name = "AccessType";
			this.AccessType.ReadOnly = true;
			this.AccessType.Width = 125;
			// 
			// FullControl
			// 
			this.FullControl.HeaderText = "FullControl";
			this.FullControl.MinimumWidth = 6;
			this.FullControl.Name = "FullControl";
			this.FullControl.ReadOnly = true;
			this.FullControl.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.FullControl.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.FullControl.Width = 125;
			// 
			// Change
			// 
			this.Change.HeaderText = "Change";
			this.Change.MinimumWidth = 6;
			this.Change.Name = "Change";
			this.Change.ReadOnly = true;
			this.Change.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.Change.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.Change.Width = 125;
			// 
			// Read
			// 
			this.Read.HeaderText = "Read";
			this.Read.MinimumWidth = 6;
			this.Read.Name = "Read";
			this.Read.ReadOnly = true;
			this.Read.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.Read.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.Read.Width = 125;
			// 
			// buttonAutholityDelete
			// 
			this.buttonAutholityDelete.Location = new System.Drawing.Point(89, 6);
			this.buttonAutholityDelete.Name = "buttonAutholityDelete";
			this.buttonAutholityDelete.Size = new System.Drawing.Size(75, 23);
			this.buttonAutholityDelete.TabIndex = 1;
			this.buttonAutholityDelete.Text = "Delete";
			this.buttonAutholityDelete.UseVisualStyleBackColor = true;
			this.buttonAutholityDelete.Click += new System.EventHandler(this.buttonAutholityDelete_Click);
			// 
			// checkBoxbuttonAutholityDetail
			// 
			this.checkBoxbuttonAutholityDetail.AutoSize = true;
			this.checkBoxbuttonAutholityDetail.Location = new System.Drawing.Point(195, 10);
			this.checkBoxbuttonAutholityDetail.Name = "checkBoxbuttonAutholityDetail";
			this.checkBoxbuttonAutholityDetail.Size = new System.Drawing.Size(61, 17);
			this.checkBoxbuttonAutholityDetail.TabIndex = 2;
			this.checkBoxbuttonAutholityDetail.Text = "Detail";
			this.checkBoxbuttonAutholityDetail.UseVisualStyleBackColor = true;
			this.checkBoxbuttonAutholityDetail.CheckedChanged += new System.EventHandler(this.checkBoxbuttonAutholityDetail_CheckedChanged);
			// 
			// buttonAutholityAdd
			// 
			this.buttonAutholityAdd.Location = new System.Drawing.Point(8, 6);
			this.buttonAutholityAdd.Name = "buttonAutholityAdd";
			this.buttonAutholityAdd.Size = new System.Drawing.Size(75, 23);
			this.buttonAutholityAdd.TabIndex = 0;
			this.buttonAutholityAdd.Text = "Add";
			this.buttonAutholityAdd.UseVisualStyleBackColor = true;
			this.buttonAutholityAdd.Click += new System.EventHandler(this.buttonAutholityAdd_Click);
			// 
			// tabPageOutput
			// 
			this.tabPageOutput.Controls.Add(this.splitContainerTabOutput);
			this.tabPageOutput.Location = new System.Drawing.Point(4, 22);
			this.tabPageOutput.Name = "tabPageOutput";
			this.tabPageOutput.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageOutput.Size = new System.Drawing.Size(539, 503);
			this.tabPageOutput.TabIndex = 1;
			this.tabPageOutput.Text = "tabOutput";
			this.tabPageOutput.UseVisualStyleBackColor = true;
			// 
			// splitContainerTabOutput
			// 
			this.splitContainerTabOutput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerTabOutput.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainerTabOutput.IsSplitterFixed = true;
			this.splitContainerTabOutput.Location = new System.Drawing.Point(3, 3);
			this.splitContainerTabOutput.Name = "splitContainerTabOutput";
			this.splitContainerTabOutput.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainerTabOutput.Panel1
			// 
			this.splitContainerTabOutput.Panel1.Controls.Add(this.groupBoxOption2);
			this.splitContainerTabOutput.Panel1.Controls.Add(this.textBoxFullPah_Current);
			this.splitContainerTabOutput.Panel1.Controls.Add(this.groupBoxOption1);
			this.splitContainerTabOutput.Panel1.Controls.Add(this.textBoxOutputCount);
			this.splitContainerTabOutput.Panel1.Controls.Add(this.buttonOutputShowWorkbook);
			this.splitContainerTabOutput.Panel1.Controls.Add(this.buttonOutputCancel);
			this.splitContainerTabOutput.Panel1.Controls.Add(this.buttonOutputSave);
			this.splitContainerTabOutput.Panel1.Controls.Add(this.buttonOutputList);
			// 
			// splitContainerTabOutput.Panel2
			// 
			this.splitContainerTabOutput.Panel2.Controls.Add(this.tableLayoutPanelSpreadGear);
			this.splitContainerTabOutput.Size = new System.Drawing.Size(533, 497);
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
			this.groupBoxOption2.Controls.Add(this.checkBoxOutputReverseLookup);
			this.groupBoxOption2.Controls.Add(this.checkBoxOutputReverseLookupInherited);
			this.groupBoxOption2.Location = new System.Drawing.Point(330, 35);
			this.groupBoxOption2.Name = "groupBoxOption2";
			this.groupBoxOption2.Size = new System.Drawing.Size(375, 60);
			this.groupBoxOption2.TabIndex = 22;
			this.groupBoxOption2.TabStop = false;
			this.groupBoxOption2.Text = "Option";
			// 
			// checkBoxOutputShareFolder
			// 
			this.checkBoxOutputShareFolder.AutoSize = true;
			this.checkBoxOutputShareFolder.Checked = true;
			this.checkBoxOutputShareFolder.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxOutputShareFolder.Location = new System.Drawing.Point(113, 15);
			this.checkBoxOutputShareFolder.Name = "checkBoxOutputShareFolder";
			this.checkBoxOutputShareFolder.Size = new System.Drawing.Size(144, 17);
			this.checkBoxOutputShareFolder.TabIndex = 22;
			this.checkBoxOutputShareFolder.Text = "Output Share Folder";
			this.checkBoxOutputShareFolder.UseVisualStyleBackColor = true;
			// 
			// checkBoxOutputAutholity
			// 
			this.checkBoxOutputAutholity.AutoSize = true;
			this.checkBoxOutputAutholity.Checked = true;
			this.checkBoxOutputAutholity.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxOutputAutholity.Location = new System.Drawing.Point(6, 15);
			this.checkBoxOutputAutholity.Name = "checkBoxOutputAutholity";
			this.checkBoxOutputAutholity.Size = new System.Drawing.Size(137, 17);
			this.checkBoxOutputAutholity.TabIndex = 21;
			this.checkBoxOutputAutholity.Text = "F. Output Autholity";
			this.checkBoxOutputAutholity.UseVisualStyleBackColor = true;
			this.checkBoxOutputAutholity.CheckedChanged += new System.EventHandler(this.checkBoxOutputAutholity_CheckedChanged);
			// 
			// checkBoxOutputUserMatrix
			// 
			this.checkBoxOutputUserMatrix.AutoSize = true;
			this.checkBoxOutputUserMatrix.Checked = true;
			this.checkBoxOutputUserMatrix.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxOutputUserMatrix.Location = new System.Drawing.Point(114, 35);
			this.checkBoxOutputUserMatrix.Name = "checkBoxOutputUserMatrix";
			this.checkBoxOutputUserMatrix.Size = new System.Drawing.Size(133, 17);
			this.checkBoxOutputUserMatrix.TabIndex = 24;
			this.checkBoxOutputUserMatrix.Text = "Output UserMatrix";
			this.checkBoxOutputUserMatrix.UseVisualStyleBackColor = true;
			// 
			// checkBoxOutputAutholitySort
			// 
			this.checkBoxOutputAutholitySort.AutoSize = true;
			this.checkBoxOutputAutholitySort.Checked = true;
			this.checkBoxOutputAutholitySort.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxOutputAutholitySort.Location = new System.Drawing.Point(6, 35);
			this.checkBoxOutputAutholitySort.Name = "checkBoxOutputAutholitySort";
			this.checkBoxOutputAutholitySort.Size = new System.Drawing.Size(152, 17);
			this.checkBoxOutputAutholitySort.TabIndex = 23;
			this.checkBoxOutputAutholitySort.Text = "Output Autholity Sort";
			this.checkBoxOutputAutholitySort.UseVisualStyleBackColor = true;
			// 
			// checkBoxOutputReverseLookup
			// 
			this.checkBoxOutputReverseLookup.AutoSize = true;
			this.checkBoxOutputReverseLookup.Location = new System.Drawing.Point(240, 15);
			this.checkBoxOutputReverseLookup.Name = "checkBoxOutputReverseLookup";
			this.checkBoxOutputReverseLookup.Size = new System.Drawing.Size(98, 17);
			this.checkBoxOutputReverseLookup.TabIndex = 25;
			this.checkBoxOutputReverseLookup.Text = "Reverse Lookup (User)";
			this.checkBoxOutputReverseLookup.UseVisualStyleBackColor = true;
			this.checkBoxOutputReverseLookup.CheckedChanged += new System.EventHandler(this.checkBoxOutputReverseLookup_CheckedChanged);
			// 
			// checkBoxOutputReverseLookupInherited
			// 
			this.checkBoxOutputReverseLookupInherited.AutoSize = true;
			this.checkBoxOutputReverseLookupInherited.Enabled = false;
			this.checkBoxOutputReverseLookupInherited.Location = new System.Drawing.Point(240, 35);
			this.checkBoxOutputReverseLookupInherited.Name = "checkBoxOutputReverseLookupInherited";
			this.checkBoxOutputReverseLookupInherited.Size = new System.Drawing.Size(126, 17);
			this.checkBoxOutputReverseLookupInherited.TabIndex = 26;
			this.checkBoxOutputReverseLookupInherited.Text = "Reverse inherited";
			this.checkBoxOutputReverseLookupInherited.UseVisualStyleBackColor = true;
			// 
			// textBoxFullPah_Current
			// 
			this.textBoxFullPah_Current.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.textBoxFullPah_Current.Location = new System.Drawing.Point(0, 108);
			this.textBoxFullPah_Current.Name = "textBoxFullPah_Current";
			this.textBoxFullPah_Current.ReadOnly = true;
			this.textBoxFullPah_Current.Size = new System.Drawing.Size(533, 19);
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
			this.groupBoxOption1.Location = new System.Drawing.Point(7, 35);
			this.groupBoxOption1.Name = "groupBoxOption1";
			this.groupBoxOption1.Size = new System.Drawing.Size(317, 60);
			this.groupBoxOption1.TabIndex = 11;
			this.groupBoxOption1.TabStop = false;
			this.groupBoxOption1.Text = "Option";
			// 
			// checkBoxOutputTree
			// 
			this.checkBoxOutputTree.AutoSize = true;
			this.checkBoxOutputTree.Checked = true;
			this.checkBoxOutputTree.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxOutputTree.Location = new System.Drawing.Point(121, 15);
			this.checkBoxOutputTree.Name = "checkBoxOutputTree";
			this.checkBoxOutputTree.Size = new System.Drawing.Size(114, 17);
			this.checkBoxOutputTree.TabIndex = 12;
			this.checkBoxOutputTree.Text = "B. Output Tree";
			this.checkBoxOutputTree.UseVisualStyleBackColor = true;
			// 
			// labelMaxTreeLevel
			// 
			this.labelMaxTreeLevel.AutoSize = true;
			this.labelMaxTreeLevel.Location = new System.Drawing.Point(119, 38);
			this.labelMaxTreeLevel.Name = "labelMaxTreeLevel";
			this.labelMaxTreeLevel.Size = new System.Drawing.Size(94, 13);
			this.labelMaxTreeLevel.TabIndex = 10;
			this.labelMaxTreeLevel.Text = "Max Tree Level";
			// 
			// checkBoxOutputSize
			// 
			this.checkBoxOutputSize.AutoSize = true;
			this.checkBoxOutputSize.Checked = true;
			this.checkBoxOutputSize.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxOutputSize.Location = new System.Drawing.Point(6, 35);
			this.checkBoxOutputSize.Name = "checkBoxOutputSize";
			this.checkBoxOutputSize.Size = new System.Drawing.Size(110, 17);
			this.checkBoxOutputSize.TabIndex = 14;
			this.checkBoxOutputSize.Text = "E. Output Size";
			this.checkBoxOutputSize.UseVisualStyleBackColor = true;
			this.checkBoxOutputSize.CheckedChanged += new System.EventHandler(this.checkBoxOutputSize_CheckedChanged);
			// 
			// checkBoxOutputTimeStamp
			// 
			this.checkBoxOutputTimeStamp.AutoSize = true;
			this.checkBoxOutputTimeStamp.Checked = true;
			this.checkBoxOutputTimeStamp.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxOutputTimeStamp.Location = new System.Drawing.Point(220, 15);
			this.checkBoxOutputTimeStamp.Name = "checkBoxOutputTimeStamp";
			this.checkBoxOutputTimeStamp.Size = new System.Drawing.Size(150, 17);
			this.checkBoxOutputTimeStamp.TabIndex = 13;
			this.checkBoxOutputTimeStamp.Text = "D. Output TimeStamp";
			this.checkBoxOutputTimeStamp.UseVisualStyleBackColor = true;
			// 
			// numericUpDownOutputTreeLevel
			// 
			this.numericUpDownOutputTreeLevel.Location = new System.Drawing.Point(220, 34);
			this.numericUpDownOutputTreeLevel.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
			this.numericUpDownOutputTreeLevel.Name = "numericUpDownOutputTreeLevel";
			this.numericUpDownOutputTreeLevel.Size = new System.Drawing.Size(82, 19);
			this.numericUpDownOutputTreeLevel.TabIndex = 15;
			this.numericUpDownOutputTreeLevel.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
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
			this.checkBoxOutputFile.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxOutputFile.Location = new System.Drawing.Point(6, 15);
			this.checkBoxOutputFile.Name = "checkBoxOutputFile";
			this.checkBoxOutputFile.Size = new System.Drawing.Size(92, 17);
			this.checkBoxOutputFile.TabIndex = 11;
			this.checkBoxOutputFile.Text = "Output File";
			this.checkBoxOutputFile.UseVisualStyleBackColor = true;
			this.checkBoxOutputFile.CheckedChanged += new System.EventHandler(this.checkBoxOutputFile_CheckedChanged);
			// 
			// textBoxOutputCount
			// 
			this.textBoxOutputCount.Location = new System.Drawing.Point(169, 8);
			this.textBoxOutputCount.Name = "textBoxOutputCount";
			this.textBoxOutputCount.ReadOnly = true;
			this.textBoxOutputCount.Size = new System.Drawing.Size(52, 19);
			this.textBoxOutputCount.Visible = false;
			this.textBoxOutputCount.TabIndex = 20;
			this.textBoxOutputCount.TabStop = false;
			this.textBoxOutputCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// buttonOutputShowWorkbook
			// 
			this.buttonOutputShowWorkbook.Location = new System.Drawing.Point(472, 6);
			this.buttonOutputShowWorkbook.Name = "buttonOutputShowWorkbook";
			this.buttonOutputShowWorkbook.Size = new System.Drawing.Size(98, 23);
			this.buttonOutputShowWorkbook.TabIndex = 3;
			this.buttonOutputShowWorkbook.Text = "Show Workbook";
			this.buttonOutputShowWorkbook.UseVisualStyleBackColor = true;
			this.buttonOutputShowWorkbook.Click += new System.EventHandler(this.buttonOutputShowWorkbook_Click);
			// 
			// buttonOutputCancel
			// 
			this.buttonOutputCancel.Enabled = false;
			this.buttonOutputCancel.Location = new System.Drawing.Point(88, 6);
			this.buttonOutputCancel.Name = "buttonOutputCancel";
			this.buttonOutputCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonOutputCancel.TabIndex = 1;
			this.buttonOutputCancel.Text = "Cancel";
			this.buttonOutputCancel.UseVisualStyleBackColor = true;
			this.buttonOutputCancel.Click += new System.EventHandler(this.buttonOutputCancel_Click);
			// 
			// buttonOutputSave
			// 
			this.buttonOutputSave.Location = new System.Drawing.Point(391, 6);
			this.buttonOutputSave.Name = "buttonOutputSave";
			this.buttonOutputSave.Size = new System.Drawing.Size(75, 23);
			this.buttonOutputSave.TabIndex = 2;
			this.buttonOutputSave.Text = "save";
			this.buttonOutputSave.UseVisualStyleBackColor = true;
			this.buttonOutputSave.Click += new System.EventHandler(this.buttonOutputSave_Click);
			// 
			// buttonOutputList
			// 
			this.buttonOutputList.Location = new System.Drawing.Point(7, 6);
			this.buttonOutputList.Name = "buttonOutputList";
			this.buttonOutputList.Size = new System.Drawing.Size(75, 23);
			this.buttonOutputList.TabIndex = 0;
			this.buttonOutputList.Text = "Output List";
			this.buttonOutputList.UseVisualStyleBackColor = true;
			this.buttonOutputList.Click += new System.EventHandler(this.buttonOutputList_Click);
			// 
			// tableLayoutPanelSpreadGear
			// 
			this.tableLayoutPanelSpreadGear.ColumnCount = 1;
			this.tableLayoutPanelSpreadGear.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelSpreadGear.Controls.Add(this.sgformulaBar, 0, 0);
			this.tableLayoutPanelSpreadGear.Controls.Add(this.sgwbv, 0, 1);
			this.tableLayoutPanelSpreadGear.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelSpreadGear.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanelSpreadGear.Name = "tableLayoutPanelSpreadGear";
			this.tableLayoutPanelSpreadGear.RowCount = 2;
			this.tableLayoutPanelSpreadGear.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tableLayoutPanelSpreadGear.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelSpreadGear.Size = new System.Drawing.Size(533, 366);
			this.tableLayoutPanelSpreadGear.TabIndex = 0;
			// 
			// sgformulaBar
			// 
			this.sgformulaBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sgformulaBar.Location = new System.Drawing.Point(3, 3);
			this.sgformulaBar.Name = "sgformulaBar";
			this.sgformulaBar.Size = new System.Drawing.Size(527, 27);
			this.sgformulaBar.TabIndex = 1;
			this.sgformulaBar.TabStop = false;
			// 
			// sgwbv
			// 
			this.sgwbv.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sgwbv.Location = new System.Drawing.Point(3, 33);
			this.sgwbv.Name = "sgwbv";
			this.sgwbv.Size = new System.Drawing.Size(527, 382);
			this.sgwbv.TabIndex = 2;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
			// 
			// FormMain400_Main
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(752, 570);
			this.Controls.Add(this.tableLayoutPanelMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(760, 600);
			this.Name = "FormMain400_Main";
			this.Text = "Dummy";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
			this.Load += new System.EventHandler(this.FormMain_Load);
			this.Shown += new System.EventHandler(this.FormMain_Shown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormMain_KeyDown);
			this.tableLayoutPanelMain.ResumeLayout(false);
			this.tableLayoutPanelAddressbar.ResumeLayout(false);
			this.tableLayoutPanelAddressbar.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.splitContainerTop.Panel1.ResumeLayout(false);
			this.splitContainerTop.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerTop)).EndInit();
			this.splitContainerTop.ResumeLayout(false);
			this.tabControlMain.ResumeLayout(false);
			this.tabPageAutholity.ResumeLayout(false);
			this.splitContainerTopRightTab1.Panel1.ResumeLayout(false);
			this.splitContainerTopRightTab1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerTopRightTab1)).EndInit();
			this.splitContainerTopRightTab1.ResumeLayout(false);
			this.splitContainerAutolity.Panel1.ResumeLayout(false);
			this.splitContainerAutolity.Panel1.PerformLayout();
			this.splitContainerAutolity.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerAutolity)).EndInit();
			this.splitContainerAutolity.ResumeLayout(false);
			this.splitContainerTopRightBottomBottom.Panel1.ResumeLayout(false);
			this.splitContainerTopRightBottomBottom.Panel2.ResumeLayout(false);
			this.splitContainerTopRightBottomBottom.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerTopRightBottomBottom)).EndInit();
			this.splitContainerTopRightBottomBottom.ResumeLayout(false);
			this.tabPermmit.ResumeLayout(false);
			this.tabNTFS.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvACL)).EndInit();
			this.tabShared.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvShare)).EndInit();
			this.tabPageOutput.ResumeLayout(false);
			this.splitContainerTabOutput.Panel1.ResumeLayout(false);
			this.splitContainerTabOutput.Panel1.PerformLayout();
			this.splitContainerTabOutput.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerTabOutput)).EndInit();
			this.splitContainerTabOutput.ResumeLayout(false);
			this.groupBoxOption2.ResumeLayout(false);
			this.groupBoxOption2.PerformLayout();
			this.groupBoxOption1.ResumeLayout(false);
			this.groupBoxOption1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOutputTreeLevel)).EndInit();
			this.tableLayoutPanelSpreadGear.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
