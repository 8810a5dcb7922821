namespace FileAuthorityDesigner
{
    public partial class FormMain400_Main : FormMain300_OutputTab
    {
        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain400_Main));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            mainMenu1 = new System.Windows.Forms.MainMenu(components);
            menuItemFile = new System.Windows.Forms.MenuItem();
            menuItemClose = new System.Windows.Forms.MenuItem();
            menuBatch = new System.Windows.Forms.MenuItem();
            menuItemBatchClear = new System.Windows.Forms.MenuItem();
            menuItemBatchOpen = new System.Windows.Forms.MenuItem();
            menuItemBatchSave = new System.Windows.Forms.MenuItem();
            menuItemBatchApply = new System.Windows.Forms.MenuItem();
            menuItemView = new System.Windows.Forms.MenuItem();
            menuItemRefresh = new System.Windows.Forms.MenuItem();
            menuItemNetwork = new System.Windows.Forms.MenuItem();
            menuItemConnect = new System.Windows.Forms.MenuItem();
            menuItemDisconnect = new System.Windows.Forms.MenuItem();
            menuItemUserList = new System.Windows.Forms.MenuItem();
            menuItemUserListOutput = new System.Windows.Forms.MenuItem();
            menuItemLicence = new System.Windows.Forms.MenuItem();
            menuItemRegisterLicenceKey = new System.Windows.Forms.MenuItem();
            menuItemTool = new System.Windows.Forms.MenuItem();
            menuItemLanguage = new System.Windows.Forms.MenuItem();
            menuItemDefault = new System.Windows.Forms.MenuItem();
            menuItem4 = new System.Windows.Forms.MenuItem();
            menuItemJapanese = new System.Windows.Forms.MenuItem();
            menuItemEnglish = new System.Windows.Forms.MenuItem();
            menuItemIconColor = new System.Windows.Forms.MenuItem();
            menuItemFetchDir = new System.Windows.Forms.MenuItem();
            menuItemOwnerSettingDisplay = new System.Windows.Forms.MenuItem();
            menuItemEventlog = new System.Windows.Forms.MenuItem();
            menuItemEventlogText = new System.Windows.Forms.MenuItem();
            menuItemLDAPPassword = new System.Windows.Forms.MenuItem();
            menuItemRegisterLDAPPassword = new System.Windows.Forms.MenuItem();
            menuItemHelp = new System.Windows.Forms.MenuItem();
            menuItemVersionInfomation = new System.Windows.Forms.MenuItem();
            menuItemReadMe = new System.Windows.Forms.MenuItem();
            menuItemManual = new System.Windows.Forms.MenuItem();
            menuItemSoftwareLicenseAgreement = new System.Windows.Forms.MenuItem();
            menuItemPurchaseInfo = new System.Windows.Forms.MenuItem();
            menuItemTest = new System.Windows.Forms.MenuItem();
            menuItemTest1 = new System.Windows.Forms.MenuItem();
            menuItemBatchMode = new System.Windows.Forms.MenuItem();
            imageListTreeView = new System.Windows.Forms.ImageList(components);
            imageListListView = new System.Windows.Forms.ImageList(components);
            tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            torvoLio_UC_CompanyLink1 = new Weldaria.Win.UserControl.TorvoLio_UC_CompanyLink();
            tableLayoutPanelAddressbar = new System.Windows.Forms.TableLayoutPanel();
            textBoxOutputFolderPath = new System.Windows.Forms.TextBox();
            panel1 = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            panel2 = new System.Windows.Forms.Panel();
            radioBatch = new System.Windows.Forms.RadioButton();
            radioNormal = new System.Windows.Forms.RadioButton();
            splitContainerTop = new System.Windows.Forms.SplitContainer();
            tvFolders = new System.Windows.Forms.TreeView();
            tabControlMain = new System.Windows.Forms.TabControl();
            tabPageAutholity = new System.Windows.Forms.TabPage();
            splitContainerTopRightTab1 = new System.Windows.Forms.SplitContainer();
            lvFiles = new System.Windows.Forms.ListView();
            splitContainerAutolity = new System.Windows.Forms.SplitContainer();
            lblOwner = new System.Windows.Forms.Label();
            lblOwnLabel = new System.Windows.Forms.Label();
            labelBatchEditing = new System.Windows.Forms.Label();
            buttonTakeOwner = new System.Windows.Forms.Button();
            checkAreAccessRulesProtected = new System.Windows.Forms.CheckBox();
            progressBarAutholity = new System.Windows.Forms.ProgressBar();
            buttonAutholityReplaceChild = new System.Windows.Forms.Button();
            textBoxAutholityFolderPath = new System.Windows.Forms.TextBox();
            buttonAutholityReload = new System.Windows.Forms.Button();
            buttonAutholityCommit = new System.Windows.Forms.Button();
            splitContainerTopRightBottomBottom = new System.Windows.Forms.SplitContainer();
            tabPermmit = new System.Windows.Forms.TabControl();
            tabNTFS = new System.Windows.Forms.TabPage();
            dgvACL = new System.Windows.Forms.DataGridView();
            AccessroleRow = new System.Windows.Forms.DataGridViewTextBoxColumn();
            IsInherited = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            AccessControlType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            GroupOrUser = new System.Windows.Forms.DataGridViewTextBoxColumn();
            AccountNameDisplay = new System.Windows.Forms.DataGridViewLinkColumn();
            AccountName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            AccountNameFixed = new System.Windows.Forms.DataGridViewTextBoxColumn();
            DisplayName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Access = new System.Windows.Forms.DataGridViewTextBoxColumn();
            InheritedFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ApplyOnto = new System.Windows.Forms.DataGridViewComboBoxColumn();
            FileSystemRight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            InheritanceFlags = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PropagationFlags = new System.Windows.Forms.DataGridViewTextBoxColumn();
            IsGenericRead = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsGenericExecute = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsGenericWrite = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsGenericAll = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsFullControl = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsModify = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsReadAndExecute = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsRead = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsWrite = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsSpecial = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsExecuteFile = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsReadData = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsReadAttributes = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsReadExtendedAttributes = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsCreateFiles = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsAppendData = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsWriteAttributes = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsWriteExtendedAttributes = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsDeleteSubdirectoriesAndFiles = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsDelete = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsReadPermissions = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsChangePermissions = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            IsTakeOwnership = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ApplythesePermissionsToObjects = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            tabShared = new System.Windows.Forms.TabPage();
            dgvShare = new System.Windows.Forms.DataGridView();
            Account = new System.Windows.Forms.DataGridViewTextBoxColumn();
            AccessType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            FullControl = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            Change = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            Read = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            buttonAutholityDelete = new System.Windows.Forms.Button();
            checkBoxbuttonAutholityDetail = new System.Windows.Forms.CheckBox();
            buttonAutholityAdd = new System.Windows.Forms.Button();
            tabPageOutput = new System.Windows.Forms.TabPage();
            splitContainerTabOutput = new System.Windows.Forms.SplitContainer();
            groupBoxOption2 = new System.Windows.Forms.GroupBox();
            checkBoxOutputShareFolder = new System.Windows.Forms.CheckBox();
            checkBoxOutputAutholity = new System.Windows.Forms.CheckBox();
            checkBoxOutputUserMatrix = new System.Windows.Forms.CheckBox();
            checkBoxOutputAutholitySort = new System.Windows.Forms.CheckBox();
            checkBoxOutputReverseLookup = new System.Windows.Forms.CheckBox();
            checkBoxOutputReverseLookupInherited = new System.Windows.Forms.CheckBox();
            textBoxFullPah_Current = new System.Windows.Forms.TextBox();
            groupBoxOption1 = new System.Windows.Forms.GroupBox();
            checkBoxOutputTree = new System.Windows.Forms.CheckBox();
            labelMaxTreeLevel = new System.Windows.Forms.Label();
            checkBoxOutputSize = new System.Windows.Forms.CheckBox();
            checkBoxOutputTimeStamp = new System.Windows.Forms.CheckBox();
            numericUpDownOutputTreeLevel = new System.Windows.Forms.NumericUpDown();
            checkBoxOutputFile = new System.Windows.Forms.CheckBox();
            textBoxOutputCount = new System.Windows.Forms.TextBox();
            buttonOutputShowWorkbook = new System.Windows.Forms.Button();
            buttonOutputCancel = new System.Windows.Forms.Button();
            buttonOutputSave = new System.Windows.Forms.Button();
            buttonOutputList = new System.Windows.Forms.Button();
            tableLayoutPanelSpreadGear = new System.Windows.Forms.TableLayoutPanel();
            sgformulaBar = new SpreadsheetGear.Windows.Forms.FormulaBar();
            sgwbv = new SpreadsheetGear.Windows.Forms.WorkbookView();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            tableLayoutPanelMain.SuspendLayout();
            tableLayoutPanelAddressbar.SuspendLayout();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerTop).BeginInit();
            splitContainerTop.Panel1.SuspendLayout();
            splitContainerTop.Panel2.SuspendLayout();
            splitContainerTop.SuspendLayout();
            tabControlMain.SuspendLayout();
            tabPageAutholity.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerTopRightTab1).BeginInit();
            splitContainerTopRightTab1.Panel1.SuspendLayout();
            splitContainerTopRightTab1.Panel2.SuspendLayout();
            splitContainerTopRightTab1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerAutolity).BeginInit();
            splitContainerAutolity.Panel1.SuspendLayout();
            splitContainerAutolity.Panel2.SuspendLayout();
            splitContainerAutolity.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerTopRightBottomBottom).BeginInit();
            splitContainerTopRightBottomBottom.Panel1.SuspendLayout();
            splitContainerTopRightBottomBottom.Panel2.SuspendLayout();
            splitContainerTopRightBottomBottom.SuspendLayout();
            tabPermmit.SuspendLayout();
            tabNTFS.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvACL).BeginInit();
            tabShared.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvShare).BeginInit();
            tabPageOutput.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerTabOutput).BeginInit();
            splitContainerTabOutput.Panel1.SuspendLayout();
            splitContainerTabOutput.Panel2.SuspendLayout();
            splitContainerTabOutput.SuspendLayout();
            groupBoxOption2.SuspendLayout();
            groupBoxOption1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownOutputTreeLevel).BeginInit();
            tableLayoutPanelSpreadGear.SuspendLayout();
            SuspendLayout();
            // 
            // mainMenu1
            // 
            mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemFile, menuBatch, menuItemView, menuItemNetwork, menuItemUserList, menuItemLicence, menuItemTool, menuItemLDAPPassword, menuItemHelp, menuItemTest });
            // 
            // menuItemFile
            // 
            menuItemFile.Index = 0;
            menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemClose });
            menuItemFile.Text = "&File";
            // 
            // menuItemClose
            // 
            menuItemClose.Index = 0;
            menuItemClose.Text = "&Close";
            menuItemClose.Click += menuItemClose_Click;
            // 
            // menuBatch
            // 
            menuBatch.Index = 1;
            menuBatch.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemBatchClear, menuItemBatchOpen, menuItemBatchSave, menuItemBatchApply });
            menuBatch.Text = "&Batch";
            // 
            // menuItemBatchClear
            // 
            menuItemBatchClear.Index = 0;
            menuItemBatchClear.Text = "&Clear setting data";
            menuItemBatchClear.Click += menuItemBatchClear_Click;
            // 
            // menuItemBatchOpen
            // 
            menuItemBatchOpen.Index = 1;
            menuItemBatchOpen.Text = "&Open setting data";
            menuItemBatchOpen.Click += menuItemBatchOpen_Click;
            // 
            // menuItemBatchSave
            // 
            menuItemBatchSave.Index = 2;
            menuItemBatchSave.Text = "&Save setting data";
            menuItemBatchSave.Click += menuItemBatchSave_Click;
            // 
            // menuItemBatchApply
            // 
            menuItemBatchApply.Index = 3;
            menuItemBatchApply.Text = "&Apply";
            menuItemBatchApply.Click += menuItemBatchApply_Click;
            // 
            // menuItemView
            // 
            menuItemView.Index = 2;
            menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemRefresh });
            menuItemView.Text = "&View";
            // 
            // menuItemRefresh
            // 
            menuItemRefresh.Index = 0;
            menuItemRefresh.Text = "&Refresh";
            menuItemRefresh.Click += menuItemRefresh_Click;
            // 
            // menuItemNetwork
            // 
            menuItemNetwork.Index = 3;
            menuItemNetwork.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemConnect, menuItemDisconnect });
            menuItemNetwork.Text = "&Network";
            // 
            // menuItemConnect
            // 
            menuItemConnect.Index = 0;
            menuItemConnect.Text = "&Connect";
            menuItemConnect.Click += menuItemConnect_Click;
            // 
            // menuItemDisconnect
            // 
            menuItemDisconnect.Index = 1;
            menuItemDisconnect.Text = "&Disconnect";
            menuItemDisconnect.Click += menuItemDisconnect_Click;
            // 
            // menuItemUserList
            // 
            menuItemUserList.Index = 4;
            menuItemUserList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemUserListOutput });
            menuItemUserList.Text = "&User List";
            // 
            // menuItemUserListOutput
            // 
            menuItemUserListOutput.Index = 0;
            menuItemUserListOutput.Text = "User List Output";
            menuItemUserListOutput.Click += menuItemUserListOutput_Click;
            // 
            // menuItemLicence
            // 
            menuItemLicence.Index = 5;
            menuItemLicence.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemRegisterLicenceKey });
            menuItemLicence.Text = "&Licence";
            // 
            // menuItemRegisterLicenceKey
            // 
            menuItemRegisterLicenceKey.Index = 0;
            menuItemRegisterLicenceKey.Text = "&Register Professional Licence Key";
            menuItemRegisterLicenceKey.Click += menuItemRegisterLicenceKey_Click;
            // 
            // menuItemTool
            // 
            menuItemTool.Index = 6;
            menuItemTool.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemLanguage, menuItemIconColor, menuItemFetchDir, menuItemOwnerSettingDisplay, menuItemEventlog, menuItemEventlogText });
            menuItemTool.Text = "&Tool";
            // 
            // menuItemLanguage
            // 
            menuItemLanguage.Index = 0;
            menuItemLanguage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemDefault, menuItem4, menuItemJapanese, menuItemEnglish });
            menuItemLanguage.Text = "&Language";
            // 
            // menuItemDefault
            // 
            menuItemDefault.Index = 0;
            menuItemDefault.Text = "&Default";
            menuItemDefault.Click += menuItemDefault_Click;
            // 
            // menuItem4
            // 
            menuItem4.Index = 1;
            menuItem4.Text = "-";
            // 
            // menuItemJapanese
            // 
            menuItemJapanese.Index = 2;
            menuItemJapanese.Text = "&Japanese";
            menuItemJapanese.Click += menuItemJapanese_Click;
            // 
            // menuItemEnglish
            // 
            menuItemEnglish.Index = 3;
            menuItemEnglish.Text = "&English";
            menuItemEnglish.Click += menuItemEnglish_Click;
            // 
            // menuItemIconColor
            // 
            menuItemIconColor.Index = 1;
            menuItemIconColor.Text = "&IconColor";
            menuItemIconColor.Click += menuItemIconColor_Click;
            // 
            // menuItemFetchDir
            // 
            menuItemFetchDir.Index = 2;
            menuItemFetchDir.Text = "&FetchDir";
            menuItemFetchDir.Click += menuItemFetchDir_Click;
            // 
            // menuItemOwnerSettingDisplay
            // 
            menuItemOwnerSettingDisplay.Index = 3;
            menuItemOwnerSettingDisplay.Text = "OwnerSettingDisplay";
            menuItemOwnerSettingDisplay.Click += menuItemOwnerSettingDisplay_Click;
            // 
            // menuItemEventlog
            // 
            menuItemEventlog.Index = 4;
            menuItemEventlog.Text = "Eventlog";
            menuItemEventlog.Click += menuItemEventlog_Click;
            // 
            // menuItemEventlogText
            // 
            menuItemEventlogText.Index = 5;
            menuItemEventlogText.Text = "Eventlog(Text)";
            menuItemEventlogText.Click += menuItemEventlogText_Click;
            // 
            // menuItemLDAPPassword
            // 
            menuItemLDAPPassword.Index = 7;
            menuItemLDAPPassword.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemRegisterLDAPPassword });
            menuItemLDAPPassword.Text = "LDAP Password";
            // 
            // menuItemRegisterLDAPPassword
            // 
            menuItemRegisterLDAPPassword.Index = 0;
            menuItemRegisterLDAPPassword.Text = "Register LDAP Password";
            menuItemRegisterLDAPPassword.Click += menuItemRegisterLDAPPassword_Click;
            // 
            // menuItemHelp
            // 
            menuItemHelp.Index = 8;
            menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemVersionInfomation, menuItemReadMe, menuItemManual, menuItemSoftwareLicenseAgreement, menuItemPurchaseInfo });
            menuItemHelp.Text = "&Help";
            // 
            // menuItemVersionInfomation
            // 
            menuItemVersionInfomation.Index = 0;
            menuItemVersionInfomation.Text = "&Version infomation";
            menuItemVersionInfomation.Click += menuItemVersionInfomation_Click;
            // 
            // menuItemReadMe
            // 
            menuItemReadMe.Index = 1;
            menuItemReadMe.Text = "Read Me (Txt)";
            menuItemReadMe.Click += menuItemReadMe_Click;
            // 
            // menuItemManual
            // 
            menuItemManual.Index = 2;
            menuItemManual.Text = "Operations Manual";
            menuItemManual.Click += menuItemManual_Click;
            // 
            // menuItemSoftwareLicenseAgreement
            // 
            menuItemSoftwareLicenseAgreement.Index = 3;
            menuItemSoftwareLicenseAgreement.Text = "SoftwareLicenseAgreement (PDF)";
            menuItemSoftwareLicenseAgreement.Click += menuItemSoftwareLicenseAgreement_Click;
            // 
            // menuItemPurchaseInfo
            // 
            menuItemPurchaseInfo.Index = 4;
            menuItemPurchaseInfo.Text = "PurchaseInfo";
            menuItemPurchaseInfo.Click += menuItemPurchaseInfo_Click;
            // 
            // menuItemTest
            // 
            menuItemTest.Index = 9;
            menuItemTest.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItemTest1 });
            menuItemTest.Text = "Test";
            menuItemTest.Visible = false;
            // 
            // menuItemTest1
            // 
            menuItemTest1.Index = 0;
            menuItemTest1.Text = "Test1";
            // 
            // menuItemBatchMode
            // 
            menuItemBatchMode.Index = -1;
            menuItemBatchMode.Text = "";
            // 
            // imageListTreeView
            // 
            imageListTreeView.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageListTreeView.ImageStream");
            imageListTreeView.TransparentColor = System.Drawing.Color.Transparent;
            imageListTreeView.Images.SetKeyName(0, "MyComputer.bmp");
            imageListTreeView.Images.SetKeyName(1, "");
            imageListTreeView.Images.SetKeyName(2, "");
            imageListTreeView.Images.SetKeyName(3, "");
            imageListTreeView.Images.SetKeyName(4, "");
            imageListTreeView.Images.SetKeyName(5, "");
            imageListTreeView.Images.SetKeyName(6, "network.bmp");
            imageListTreeView.Images.SetKeyName(7, "MyComputer.bmp");
            imageListTreeView.Images.SetKeyName(8, "MyComputerBlack.bmp");
            imageListTreeView.Images.SetKeyName(9, "FolderCloseHidden.bmp");
            imageListTreeView.Images.SetKeyName(10, "FolderOpenHidden.bmp");
            imageListTreeView.Images.SetKeyName(11, "ShareFolderClose.bmp");
            imageListTreeView.Images.SetKeyName(12, "ShareFolderOpen.bmp");
            imageListTreeView.Images.SetKeyName(13, "FolderCloseNonInheritance.bmp");
            imageListTreeView.Images.SetKeyName(14, "FolderOpenNonInheritance.bmp");
            imageListTreeView.Images.SetKeyName(15, "FolderCloseHiddenNonInheritance.bmp");
            imageListTreeView.Images.SetKeyName(16, "FolderOpenHiddenNonInheritance.bmp");
            imageListTreeView.Images.SetKeyName(17, "ShareFolderCloseNonInheritance.bmp");
            imageListTreeView.Images.SetKeyName(18, "ShareFolderOpenNonInheritance.bmp");
            imageListTreeView.Images.SetKeyName(19, "FolderClosePartInheritance.bmp");
            imageListTreeView.Images.SetKeyName(20, "FolderOpenPartInheritance.bmp");
            imageListTreeView.Images.SetKeyName(21, "FolderCloseHiddenPartInheritance.bmp");
            imageListTreeView.Images.SetKeyName(22, "FolderOpenHiddenPartInheritance.bmp");
            imageListTreeView.Images.SetKeyName(23, "ShareFolderClosePartInheritance.bmp");
            imageListTreeView.Images.SetKeyName(24, "ShareFolderOpenPartInheritance.bmp");
            imageListTreeView.Images.SetKeyName(25, "wait.bmp");
            // 
            // imageListListView
            // 
            imageListListView.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageListListView.ImageStream");
            imageListListView.TransparentColor = System.Drawing.Color.Transparent;
            imageListListView.Images.SetKeyName(0, "");
            imageListListView.Images.SetKeyName(1, "Nothing.ico");
            imageListListView.Images.SetKeyName(2, "FolderCloseHidden.bmp");
            imageListListView.Images.SetKeyName(3, "ShareFolderClose.bmp");
            imageListListView.Images.SetKeyName(4, "FolderCloseNonInheritance.bmp");
            imageListListView.Images.SetKeyName(5, "FolderCloseHiddenNonInheritance.bmp");
            imageListListView.Images.SetKeyName(6, "ShareFolderCloseNonInheritance.bmp");
            imageListListView.Images.SetKeyName(7, "FolderClosePartInheritance.bmp");
            imageListListView.Images.SetKeyName(8, "FolderCloseHiddenPartInheritance.bmp");
            imageListListView.Images.SetKeyName(9, "ShareFolderClosePartInheritance.bmp");
            // 
            // tableLayoutPanelMain
            // 
            tableLayoutPanelMain.ColumnCount = 1;
            tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanelMain.Controls.Add(torvoLio_UC_CompanyLink1, 0, 2);
            tableLayoutPanelMain.Controls.Add(tableLayoutPanelAddressbar, 0, 0);
            tableLayoutPanelMain.Controls.Add(splitContainerTop, 0, 1);
            tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            tableLayoutPanelMain.RowCount = 3;
            tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tableLayoutPanelMain.Size = new System.Drawing.Size(752, 570);
            tableLayoutPanelMain.TabIndex = 3;
            // 
            // torvoLio_UC_CompanyLink1
            // 
            torvoLio_UC_CompanyLink1.Dock = System.Windows.Forms.DockStyle.Fill;
            torvoLio_UC_CompanyLink1.Location = new System.Drawing.Point(4, 544);
            torvoLio_UC_CompanyLink1.Margin = new System.Windows.Forms.Padding(4);
            torvoLio_UC_CompanyLink1.Name = "torvoLio_UC_CompanyLink1";
            torvoLio_UC_CompanyLink1.Size = new System.Drawing.Size(746, 22);
            torvoLio_UC_CompanyLink1.TabIndex = 100;
            torvoLio_UC_CompanyLink1.TabStop = false;
            torvoLio_UC_CompanyLink1.TargetURL = "https://vendor.example/fad/";
            // 
            // tableLayoutPanelAddressbar
            // 
            tableLayoutPanelAddressbar.ColumnCount = 3;
            tableLayoutPanelAddressbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 190F));
            tableLayoutPanelAddressbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 55F));
            tableLayoutPanelAddressbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanelAddressbar.Controls.Add(textBoxOutputFolderPath, 2, 0);
            tableLayoutPanelAddressbar.Controls.Add(panel1, 1, 0);
            tableLayoutPanelAddressbar.Controls.Add(panel2, 0, 0);
            tableLayoutPanelAddressbar.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanelAddressbar.Location = new System.Drawing.Point(3, 3);
            tableLayoutPanelAddressbar.Name = "tableLayoutPanelAddressbar";
            tableLayoutPanelAddressbar.RowCount = 1;
            tableLayoutPanelAddressbar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanelAddressbar.Size = new System.Drawing.Size(748, 24);
            tableLayoutPanelAddressbar.TabIndex = 2;
            // 
            // textBoxOutputFolderPath
            // 
            textBoxOutputFolderPath.Dock = System.Windows.Forms.DockStyle.Fill;
            textBoxOutputFolderPath.Location = new System.Drawing.Point(248, 3);
            textBoxOutputFolderPath.Name = "textBoxOutputFolderPath";
            textBoxOutputFolderPath.ReadOnly = true;
            textBoxOutputFolderPath.Size = new System.Drawing.Size(498, 19);
            textBoxOutputFolderPath.TabIndex = 0;
            // 
            // panel1
            // 
            panel1.Controls.Add(label1);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(193, 3);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(49, 18);
            panel1.TabIndex = 51;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(9, 2);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(46, 13);
            label1.TabIndex = 0;
            label1.Text = "アドレス";
            // 
            // panel2
            // 
            panel2.Controls.Add(radioBatch);
            panel2.Controls.Add(radioNormal);
            panel2.Location = new System.Drawing.Point(3, 3);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(184, 18);
            panel2.TabIndex = 52;
            // 
            // radioBatch
            // 
            radioBatch.AutoSize = true;
            radioBatch.Location = new System.Drawing.Point(102, 0);
            radioBatch.Name = "radioBatch";
            radioBatch.Size = new System.Drawing.Size(95, 17);
            radioBatch.TabIndex = 1;
            radioBatch.Text = "Batch mode";
            radioBatch.UseVisualStyleBackColor = true;
            // 
            // radioNormal
            // 
            radioNormal.AutoSize = true;
            radioNormal.Checked = true;
            radioNormal.Location = new System.Drawing.Point(7, 1);
            radioNormal.Name = "radioNormal";
            radioNormal.Size = new System.Drawing.Size(101, 17);
            radioNormal.TabIndex = 0;
            radioNormal.TabStop = true;
            radioNormal.Text = "Normal mode";
            radioNormal.UseVisualStyleBackColor = true;
            radioNormal.CheckedChanged += radioNormal_CheckedChanged;
            // 
            // splitContainerTop
            // 
            splitContainerTop.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainerTop.Location = new System.Drawing.Point(3, 33);
            splitContainerTop.Name = "splitContainerTop";
            // 
            // splitContainerTop.Panel1
            // 
            splitContainerTop.Panel1.Controls.Add(tvFolders);
            // 
            // splitContainerTop.Panel2
            // 
            splitContainerTop.Panel2.Controls.Add(tabControlMain);
            splitContainerTop.Size = new System.Drawing.Size(748, 504);
            splitContainerTop.SplitterDistance = 197;
            splitContainerTop.TabIndex = 1;
            splitContainerTop.TabStop = false;
            // 
            // tvFolders
            // 
            tvFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            tvFolders.ImageIndex = 0;
            tvFolders.ImageList = imageListTreeView;
            tvFolders.Location = new System.Drawing.Point(0, 0);
            tvFolders.Name = "tvFolders";
            tvFolders.SelectedImageIndex = 0;
            tvFolders.Size = new System.Drawing.Size(197, 504);
            tvFolders.TabIndex = 10;
            tvFolders.BeforeExpand += tvFolders_BeforeExpand;
            tvFolders.BeforeSelect += tvFolders_BeforeSelect;
            tvFolders.DoubleClick += tvFolders_DoubleClick;
            tvFolders.Enter += tvFolders_Enter;
            tvFolders.Leave += tvFolders_Leave;
            // 
            // tabControlMain
            // 
            tabControlMain.Controls.Add(tabPageAutholity);
            tabControlMain.Controls.Add(tabPageOutput);
            tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControlMain.Location = new System.Drawing.Point(0, 0);
            tabControlMain.Name = "tabControlMain";
            tabControlMain.SelectedIndex = 0;
            tabControlMain.Size = new System.Drawing.Size(547, 504);
            tabControlMain.TabIndex = 20;
            tabControlMain.Selecting += tabControlMain_Selecting;
            // 
            // tabPageAutholity
            // 
            tabPageAutholity.Controls.Add(splitContainerTopRightTab1);
            tabPageAutholity.Location = new System.Drawing.Point(4, 22);
            tabPageAutholity.Name = "tabPageAutholity";
            tabPageAutholity.Padding = new System.Windows.Forms.Padding(3);
            tabPageAutholity.Size = new System.Drawing.Size(539, 478);
            tabPageAutholity.TabIndex = 0;
            tabPageAutholity.Text = "tabAutholity";
            tabPageAutholity.UseVisualStyleBackColor = true;
            // 
            // splitContainerTopRightTab1
            // 
            splitContainerTopRightTab1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainerTopRightTab1.Location = new System.Drawing.Point(3, 3);
            splitContainerTopRightTab1.Name = "splitContainerTopRightTab1";
            splitContainerTopRightTab1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerTopRightTab1.Panel1
            // 
            splitContainerTopRightTab1.Panel1.Controls.Add(lvFiles);
            // 
            // splitContainerTopRightTab1.Panel2
            // 
            splitContainerTopRightTab1.Panel2.Controls.Add(splitContainerAutolity);
            splitContainerTopRightTab1.Size = new System.Drawing.Size(533, 472);
            splitContainerTopRightTab1.SplitterDistance = 75;
            splitContainerTopRightTab1.TabIndex = 1;
            splitContainerTopRightTab1.TabStop = false;
            // 
            // lvFiles
            // 
            lvFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            lvFiles.HideSelection = false;
            lvFiles.Location = new System.Drawing.Point(0, 0);
            lvFiles.Name = "lvFiles";
            lvFiles.Size = new System.Drawing.Size(533, 75);
            lvFiles.TabIndex = 1;
            lvFiles.UseCompatibleStateImageBehavior = false;
            lvFiles.View = System.Windows.Forms.View.Details;
            lvFiles.ItemSelectionChanged += lvFiles_ItemSelectionChanged;
            lvFiles.KeyDown += lvFiles_KeyDown;
            lvFiles.MouseDoubleClick += lvFiles_MouseDoubleClick;
            // 
            // splitContainerAutolity
            // 
            splitContainerAutolity.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainerAutolity.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            splitContainerAutolity.Location = new System.Drawing.Point(0, 0);
            splitContainerAutolity.Name = "splitContainerAutolity";
            splitContainerAutolity.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerAutolity.Panel1
            // 
            splitContainerAutolity.Panel1.Controls.Add(lblOwner);
            splitContainerAutolity.Panel1.Controls.Add(lblOwnLabel);
            splitContainerAutolity.Panel1.Controls.Add(labelBatchEditing);
            splitContainerAutolity.Panel1.Controls.Add(buttonTakeOwner);
            splitContainerAutolity.Panel1.Controls.Add(checkAreAccessRulesProtected);
            splitContainerAutolity.Panel1.Controls.Add(progressBarAutholity);
            splitContainerAutolity.Panel1.Controls.Add(buttonAutholityReplaceChild);
            splitContainerAutolity.Panel1.Controls.Add(textBoxAutholityFolderPath);
            splitContainerAutolity.Panel1.Controls.Add(buttonAutholityReload);
            splitContainerAutolity.Panel1.Controls.Add(buttonAutholityCommit);
            // 
            // splitContainerAutolity.Panel2
            // 
            splitContainerAutolity.Panel2.Controls.Add(splitContainerTopRightBottomBottom);
            splitContainerAutolity.Size = new System.Drawing.Size(533, 393);
            splitContainerAutolity.SplitterDistance = 80;
            splitContainerAutolity.TabIndex = 0;
            splitContainerAutolity.TabStop = false;
            // 
            // lblOwner
            // 
            lblOwner.AutoSize = true;
            lblOwner.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 128);
            lblOwner.Location = new System.Drawing.Point(80, 39);
            lblOwner.Name = "lblOwner";
            lblOwner.Size = new System.Drawing.Size(121, 15);
            lblOwner.TabIndex = 16;
            lblOwner.Text = "Owner Account";
            // 
            // lblOwnLabel
            // 
            lblOwnLabel.AutoSize = true;
            lblOwnLabel.Location = new System.Drawing.Point(7, 39);
            lblOwnLabel.Name = "lblOwnLabel";
            lblOwnLabel.Size = new System.Drawing.Size(43, 13);
            lblOwnLabel.TabIndex = 15;
            lblOwnLabel.Text = "Owner";
            // 
            // labelBatchEditing
            // 
            labelBatchEditing.AutoSize = true;
            labelBatchEditing.ForeColor = System.Drawing.Color.Red;
            labelBatchEditing.Location = new System.Drawing.Point(593, 12);
            labelBatchEditing.Name = "labelBatchEditing";
            labelBatchEditing.Size = new System.Drawing.Size(90, 13);
            labelBatchEditing.TabIndex = 14;
            labelBatchEditing.Text = "Batch editing...";
            // 
            // buttonTakeOwner
            // 
            buttonTakeOwner.Location = new System.Drawing.Point(352, 7);
            buttonTakeOwner.Name = "buttonTakeOwner";
            buttonTakeOwner.Size = new System.Drawing.Size(70, 23);
            buttonTakeOwner.TabIndex = 3;
            buttonTakeOwner.Text = "TakeOwn";
            buttonTakeOwner.UseVisualStyleBackColor = true;
            buttonTakeOwner.Click += buttonTakeOwner_Click;
            // 
            // checkAreAccessRulesProtected
            // 
            checkAreAccessRulesProtected.AutoSize = true;
            checkAreAccessRulesProtected.Location = new System.Drawing.Point(429, 10);
            checkAreAccessRulesProtected.Name = "checkAreAccessRulesProtected";
            checkAreAccessRulesProtected.Size = new System.Drawing.Size(178, 17);
            checkAreAccessRulesProtected.TabIndex = 4;
            checkAreAccessRulesProtected.Text = "AreAccessRulesProtected";
            checkAreAccessRulesProtected.UseVisualStyleBackColor = true;
            checkAreAccessRulesProtected.CheckedChanged += checkAreAccessRulesProtected_CheckedChanged;
            checkAreAccessRulesProtected.Click += checkAreAccessRulesProtected_Click;
            // 
            // progressBarAutholity
            // 
            progressBarAutholity.Location = new System.Drawing.Point(82, 7);
            progressBarAutholity.Name = "progressBarAutholity";
            progressBarAutholity.Size = new System.Drawing.Size(70, 23);
            progressBarAutholity.TabIndex = 13;
            // 
            // buttonAutholityReplaceChild
            // 
            buttonAutholityReplaceChild.Location = new System.Drawing.Point(236, 7);
            buttonAutholityReplaceChild.Name = "buttonAutholityReplaceChild";
            buttonAutholityReplaceChild.Size = new System.Drawing.Size(110, 23);
            buttonAutholityReplaceChild.TabIndex = 2;
            buttonAutholityReplaceChild.Text = "Replace (on child)";
            buttonAutholityReplaceChild.UseVisualStyleBackColor = true;
            buttonAutholityReplaceChild.Click += buttonAutholityReplaceChild_Click;
            // 
            // textBoxAutholityFolderPath
            // 
            textBoxAutholityFolderPath.Dock = System.Windows.Forms.DockStyle.Bottom;
            textBoxAutholityFolderPath.Location = new System.Drawing.Point(0, 61);
            textBoxAutholityFolderPath.Name = "textBoxAutholityFolderPath";
            textBoxAutholityFolderPath.ReadOnly = true;
            textBoxAutholityFolderPath.Size = new System.Drawing.Size(533, 19);
            textBoxAutholityFolderPath.TabIndex = 8;
            // 
            // buttonAutholityReload
            // 
            buttonAutholityReload.Location = new System.Drawing.Point(159, 7);
            buttonAutholityReload.Name = "buttonAutholityReload";
            buttonAutholityReload.Size = new System.Drawing.Size(70, 23);
            buttonAutholityReload.TabIndex = 1;
            buttonAutholityReload.Text = "Reload";
            buttonAutholityReload.UseVisualStyleBackColor = true;
            buttonAutholityReload.Click += buttonAutholityReload_Click;
            // 
            // buttonAutholityCommit
            // 
            buttonAutholityCommit.Location = new System.Drawing.Point(4, 7);
            buttonAutholityCommit.Name = "buttonAutholityCommit";
            buttonAutholityCommit.Size = new System.Drawing.Size(70, 23);
            buttonAutholityCommit.TabIndex = 0;
            buttonAutholityCommit.Text = "Commit";
            buttonAutholityCommit.UseVisualStyleBackColor = true;
            buttonAutholityCommit.Click += buttonAutholityCommit_Click;
            // 
            // splitContainerTopRightBottomBottom
            // 
            splitContainerTopRightBottomBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainerTopRightBottomBottom.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            splitContainerTopRightBottomBottom.IsSplitterFixed = true;
            splitContainerTopRightBottomBottom.Location = new System.Drawing.Point(0, 0);
            splitContainerTopRightBottomBottom.Name = "splitContainerTopRightBottomBottom";
            splitContainerTopRightBottomBottom.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerTopRightBottomBottom.Panel1
            // 
            splitContainerTopRightBottomBottom.Panel1.Controls.Add(tabPermmit);
            // 
            // splitContainerTopRightBottomBottom.Panel2
            // 
            splitContainerTopRightBottomBottom.Panel2.Controls.Add(buttonAutholityDelete);
            splitContainerTopRightBottomBottom.Panel2.Controls.Add(checkBoxbuttonAutholityDetail);
            splitContainerTopRightBottomBottom.Panel2.Controls.Add(buttonAutholityAdd);
            splitContainerTopRightBottomBottom.Size = new System.Drawing.Size(533, 309);
            splitContainerTopRightBottomBottom.SplitterDistance = 272;
            splitContainerTopRightBottomBottom.TabIndex = 0;
            splitContainerTopRightBottomBottom.TabStop = false;
            // 
            // tabPermmit
            // 
            tabPermmit.Controls.Add(tabNTFS);
            tabPermmit.Controls.Add(tabShared);
            tabPermmit.Dock = System.Windows.Forms.DockStyle.Fill;
            tabPermmit.Location = new System.Drawing.Point(0, 0);
            tabPermmit.Name = "tabPermmit";
            tabPermmit.SelectedIndex = 0;
            tabPermmit.Size = new System.Drawing.Size(533, 272);
            tabPermmit.TabIndex = 1;
            tabPermmit.Selecting += tabPermmit_Selecting;
            // 
            // tabNTFS
            // 
            tabNTFS.Controls.Add(dgvACL);
            tabNTFS.Location = new System.Drawing.Point(4, 22);
            tabNTFS.Name = "tabNTFS";
            tabNTFS.Padding = new System.Windows.Forms.Padding(3);
            tabNTFS.Size = new System.Drawing.Size(525, 246);
            tabNTFS.TabIndex = 0;
            tabNTFS.Text = "NTFS";
            tabNTFS.UseVisualStyleBackColor = true;
            // 
            // dgvACL
            // 
            dgvACL.AllowUserToAddRows = false;
            dgvACL.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvACL.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvACL.ColumnHeadersHeight = 50;
            dgvACL.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { AccessroleRow, IsInherited, AccessControlType, GroupOrUser, AccountNameDisplay, AccountName, AccountNameFixed, DisplayName, Access, InheritedFrom, ApplyOnto, FileSystemRight, InheritanceFlags, PropagationFlags, IsGenericRead, IsGenericExecute, IsGenericWrite, IsGenericAll, IsFullControl, IsModify, IsReadAndExecute, IsRead, IsWrite, IsSpecial, IsExecuteFile, IsReadData, IsReadAttributes, IsReadExtendedAttributes, IsCreateFiles, IsAppendData, IsWriteAttributes, IsWriteExtendedAttributes, IsDeleteSubdirectoriesAndFiles, IsDelete, IsReadPermissions, IsChangePermissions, IsTakeOwnership, ApplythesePermissionsToObjects });
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvACL.DefaultCellStyle = dataGridViewCellStyle2;
            dgvACL.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvACL.Location = new System.Drawing.Point(3, 3);
            dgvACL.Name = "dgvACL";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvACL.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            dgvACL.RowHeadersWidth = 21;
            dgvACL.RowTemplate.Height = 21;
            dgvACL.Size = new System.Drawing.Size(519, 240);
            dgvACL.TabIndex = 0;
            dgvACL.CellContentClick += dgvACL_CellContentClick;
            dgvACL.CellDoubleClick += dgvACL_CellDoubleClick;
            dgvACL.CellEnter += dgvACL_CellEnter;
            dgvACL.CellPainting += dgvACL_CellPainting;
            dgvACL.CellValueChanged += dgvACL_CellValueChanged;
            dgvACL.CurrentCellChanged += dgvACL_CurrentCellChanged;
            dgvACL.CurrentCellDirtyStateChanged += dgvACL_CurrentCellDirtyStateChanged;
            dgvACL.Click += dgvACL_Click;
            dgvACL.KeyUp += dgvACL_KeyUp;
            // 
            // AccessroleRow
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            AccessroleRow.DefaultCellStyle = dataGridViewCellStyle4;
            AccessroleRow.HeaderText = "AccessroleRow";
            AccessroleRow.MinimumWidth = 6;
            AccessroleRow.Name = "AccessroleRow";
            AccessroleRow.Width = 125;
            // 
            // IsInherited
            // 
            IsInherited.HeaderText = "Is Inherited";
            IsInherited.MinimumWidth = 6;
            IsInherited.Name = "IsInherited";
            IsInherited.ReadOnly = true;
            IsInherited.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            IsInherited.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsInherited.Width = 125;
            // 
            // AccessControlType
            // 
            AccessControlType.HeaderText = "Access Control Type";
            AccessControlType.Items.AddRange(new object[] { "Allow", "Deny" });
            AccessControlType.MinimumWidth = 6;
            AccessControlType.Name = "AccessControlType";
            AccessControlType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            AccessControlType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            AccessControlType.Width = 125;
            // 
            // GroupOrUser
            // 
            GroupOrUser.HeaderText = "Group/User";
            GroupOrUser.MinimumWidth = 6;
            GroupOrUser.Name = "GroupOrUser";
            GroupOrUser.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            GroupOrUser.Width = 200;
            // 
            // AccountNameDisplay
            // 
            AccountNameDisplay.HeaderText = "Account Name";
            AccountNameDisplay.MinimumWidth = 6;
            AccountNameDisplay.Name = "AccountNameDisplay";
            AccountNameDisplay.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            AccountNameDisplay.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            AccountNameDisplay.Width = 200;
            // 
            // AccountName
            // 
            AccountName.HeaderText = "Account Name (Original)";
            AccountName.MinimumWidth = 6;
            AccountName.Name = "AccountName";
            AccountName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            AccountName.Width = 200;
            // 
            // AccountNameFixed
            // 
            AccountNameFixed.HeaderText = "AccountName (Fix BuiltIn)";
            AccountNameFixed.MinimumWidth = 6;
            AccountNameFixed.Name = "AccountNameFixed";
            AccountNameFixed.ReadOnly = true;
            AccountNameFixed.Width = 125;
            // 
            // DisplayName
            // 
            DisplayName.HeaderText = "Display Name";
            DisplayName.MinimumWidth = 6;
            DisplayName.Name = "DisplayName";
            DisplayName.ReadOnly = true;
            DisplayName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            DisplayName.Width = 125;
            // 
            // ApplyOnto
            // 
            ApplyOnto.HeaderText = "Apply onto";
            ApplyOnto.Items.AddRange(new object[] { "This folder only", "This folder, subfolders and files", "This folder and subfolders", "This folder and files", "Subfolders and files only", "Subfolders only", "Files only", "None", "Other" });
            ApplyOnto.MinimumWidth = 6;
            ApplyOnto.Name = "ApplyOnto";
            ApplyOnto.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            ApplyOnto.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            ApplyOnto.Width = 125;
            // 
            // Access
            // 
            Access.HeaderText = "Access";
            Access.MinimumWidth = 6;
            Access.Name = "Access";
            Access.ReadOnly = true;
            Access.Width = 110;
            // 
            // InheritedFrom
            // 
            InheritedFrom.HeaderText = "Inherited from";
            InheritedFrom.MinimumWidth = 6;
            InheritedFrom.Name = "InheritedFrom";
            InheritedFrom.ReadOnly = true;
            InheritedFrom.Width = 150;
            // 
            // FileSystemRight
            // 
            FileSystemRight.HeaderText = "File System Rights";
            FileSystemRight.MinimumWidth = 6;
            FileSystemRight.Name = "FileSystemRight";
            FileSystemRight.Width = 125;
            // 
            // InheritanceFlags
            // 
            InheritanceFlags.HeaderText = "Inheritance Flags";
            InheritanceFlags.MinimumWidth = 6;
            InheritanceFlags.Name = "InheritanceFlags";
            InheritanceFlags.Width = 125;
            // 
            // PropagationFlags
            // 
            PropagationFlags.HeaderText = "Propagation Flags";
            PropagationFlags.MinimumWidth = 6;
            PropagationFlags.Name = "PropagationFlags";
            PropagationFlags.Width = 125;
            // 
            // IsGenericRead
            // 
            IsGenericRead.HeaderText = "Generic Read";
            IsGenericRead.MinimumWidth = 6;
            IsGenericRead.Name = "IsGenericRead";
            IsGenericRead.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsGenericRead.Width = 125;
            // 
            // IsGenericExecute
            // 
            IsGenericExecute.HeaderText = "Generic Execute";
            IsGenericExecute.MinimumWidth = 6;
            IsGenericExecute.Name = "IsGenericExecute";
            IsGenericExecute.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsGenericExecute.Width = 125;
            // 
            // IsGenericWrite
            // 
            IsGenericWrite.HeaderText = "Generic Write";
            IsGenericWrite.MinimumWidth = 6;
            IsGenericWrite.Name = "IsGenericWrite";
            IsGenericWrite.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsGenericWrite.Width = 125;
            // 
            // IsGenericAll
            // 
            IsGenericAll.HeaderText = "Generic All";
            IsGenericAll.MinimumWidth = 6;
            IsGenericAll.Name = "IsGenericAll";
            IsGenericAll.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsGenericAll.Width = 125;
            // 
            // IsFullControl
            // 
            IsFullControl.HeaderText = "Full Control";
            IsFullControl.MinimumWidth = 6;
            IsFullControl.Name = "IsFullControl";
            IsFullControl.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            IsFullControl.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsFullControl.Width = 50;
            // 
            // IsModify
            // 
            IsModify.HeaderText = "Modify";
            IsModify.MinimumWidth = 6;
            IsModify.Name = "IsModify";
            IsModify.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsModify.Width = 50;
            // 
            // IsReadAndExecute
            // 
            IsReadAndExecute.HeaderText = "Read and Execute";
            IsReadAndExecute.MinimumWidth = 6;
            IsReadAndExecute.Name = "IsReadAndExecute";
            IsReadAndExecute.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            IsReadAndExecute.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsReadAndExecute.Width = 50;
            // 
            // IsRead
            // 
            IsRead.HeaderText = "Read";
            IsRead.MinimumWidth = 6;
            IsRead.Name = "IsRead";
            IsRead.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsRead.Width = 50;
            // 
            // IsWrite
            // 
            IsWrite.HeaderText = "Write";
            IsWrite.MinimumWidth = 6;
            IsWrite.Name = "IsWrite";
            IsWrite.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsWrite.Width = 50;
            // 
            // IsSpecial
            // 
            IsSpecial.HeaderText = "Special";
            IsSpecial.MinimumWidth = 6;
            IsSpecial.Name = "IsSpecial";
            IsSpecial.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsSpecial.Width = 125;
            // 
            // IsExecuteFile
            // 
            IsExecuteFile.HeaderText = "Execute File";
            IsExecuteFile.MinimumWidth = 6;
            IsExecuteFile.Name = "IsExecuteFile";
            IsExecuteFile.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsExecuteFile.Width = 50;
            // 
            // IsReadData
            // 
            IsReadData.HeaderText = "Read Data";
            IsReadData.MinimumWidth = 6;
            IsReadData.Name = "IsReadData";
            IsReadData.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsReadData.Width = 125;
            // 
            // IsReadAttributes
            // 
            IsReadAttributes.HeaderText = "Read Attributes";
            IsReadAttributes.MinimumWidth = 6;
            IsReadAttributes.Name = "IsReadAttributes";
            IsReadAttributes.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsReadAttributes.Width = 125;
            // 
            // IsReadExtendedAttributes
            // 
            IsReadExtendedAttributes.HeaderText = "Read Extended Attributes";
            IsReadExtendedAttributes.MinimumWidth = 6;
            IsReadExtendedAttributes.Name = "IsReadExtendedAttributes";
            IsReadExtendedAttributes.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsReadExtendedAttributes.Width = 125;
            // 
            // IsCreateFiles
            // 
            IsCreateFiles.HeaderText = "Create Files";
            IsCreateFiles.MinimumWidth = 6;
            IsCreateFiles.Name = "IsCreateFiles";
            IsCreateFiles.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsCreateFiles.Width = 125;
            // 
            // IsAppendData
            // 
            IsAppendData.HeaderText = "Append Data";
            IsAppendData.MinimumWidth = 6;
            IsAppendData.Name = "IsAppendData";
            IsAppendData.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsAppendData.Width = 125;
            // 
            // IsWriteAttributes
            // 
            IsWriteAttributes.HeaderText = "Write Attributes";
            IsWriteAttributes.MinimumWidth = 6;
            IsWriteAttributes.Name = "IsWriteAttributes";
            IsWriteAttributes.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsWriteAttributes.Width = 125;
            // 
            // IsWriteExtendedAttributes
            // 
            IsWriteExtendedAttributes.HeaderText = "Write Extended Attributes";
            IsWriteExtendedAttributes.MinimumWidth = 6;
            IsWriteExtendedAttributes.Name = "IsWriteExtendedAttributes";
            IsWriteExtendedAttributes.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsWriteExtendedAttributes.Width = 125;
            // 
            // IsDeleteSubdirectoriesAndFiles
            // 
            IsDeleteSubdirectoriesAndFiles.HeaderText = "Delete Subdirectories And Files";
            IsDeleteSubdirectoriesAndFiles.MinimumWidth = 6;
            IsDeleteSubdirectoriesAndFiles.Name = "IsDeleteSubdirectoriesAndFiles";
            IsDeleteSubdirectoriesAndFiles.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsDeleteSubdirectoriesAndFiles.Width = 125;
            // 
            // IsDelete
            // 
            IsDelete.HeaderText = "Delete";
            IsDelete.MinimumWidth = 6;
            IsDelete.Name = "IsDelete";
            IsDelete.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsDelete.Width = 125;
            // 
            // IsReadPermissions
            // 
            IsReadPermissions.HeaderText = "Read Permissions";
            IsReadPermissions.MinimumWidth = 6;
            IsReadPermissions.Name = "IsReadPermissions";
            IsReadPermissions.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsReadPermissions.Width = 125;
            // 
            // IsChangePermissions
            // 
            IsChangePermissions.HeaderText = "Change Permissions";
            IsChangePermissions.MinimumWidth = 6;
            IsChangePermissions.Name = "IsChangePermissions";
            IsChangePermissions.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsChangePermissions.Width = 125;
            // 
            // IsTakeOwnership
            // 
            IsTakeOwnership.HeaderText = "Take Ownership";
            IsTakeOwnership.MinimumWidth = 6;
            IsTakeOwnership.Name = "IsTakeOwnership";
            IsTakeOwnership.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            IsTakeOwnership.Width = 125;
            // 
            // ApplythesePermissionsToObjects
            // 
            ApplythesePermissionsToObjects.HeaderText = "ApplythesePermissionsToObjects";
            ApplythesePermissionsToObjects.MinimumWidth = 6;
            ApplythesePermissionsToObjects.Name = "ApplythesePermissionsToObjects";
            ApplythesePermissionsToObjects.Width = 125;
            // 
            // tabShared
            // 
            tabShared.Controls.Add(dgvShare);
            tabShared.Location = new System.Drawing.Point(4, 22);
            tabShared.Name = "tabShared";
            tabShared.Padding = new System.Windows.Forms.Padding(3);
            tabShared.Size = new System.Drawing.Size(525, 267);
            tabShared.TabIndex = 1;
            tabShared.Text = "Shared";
            tabShared.UseVisualStyleBackColor = true;
            // 
            // dgvShare
            // 
            dgvShare.AllowUserToAddRows = false;
            dgvShare.AllowUserToDeleteRows = false;
            dgvShare.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvShare.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Account, AccessType, FullControl, Change, Read });
            dgvShare.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvShare.Location = new System.Drawing.Point(3, 3);
            dgvShare.Name = "dgvShare";
            dgvShare.RowHeadersWidth = 51;
            dgvShare.RowTemplate.Height = 21;
            dgvShare.Size = new System.Drawing.Size(519, 261);
            dgvShare.TabIndex = 0;
            // 
            // Account
            // 
            Account.HeaderText = "Account";
            Account.MinimumWidth = 6;
            Account.Name = "Account";
            Account.ReadOnly = true;
            Account.Width = 125;
            // 
            // AccessType
            // 
            AccessType.HeaderText = "AccessType";
            AccessType.MinimumWidth = 6;
            AccessType.Name = "AccessType";
            AccessType.ReadOnly = true;
            AccessType.Width = 125;
            // 
            // FullControl
            // 
            FullControl.HeaderText = "FullControl";
            FullControl.MinimumWidth = 6;
            FullControl.Name = "FullControl";
            FullControl.ReadOnly = true;
            FullControl.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            FullControl.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            FullControl.Width = 125;
            // 
            // Change
            // 
            Change.HeaderText = "Change";
            Change.MinimumWidth = 6;
            Change.Name = "Change";
            Change.ReadOnly = true;
            Change.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            Change.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            Change.Width = 125;
            // 
            // Read
            // 
            Read.HeaderText = "Read";
            Read.MinimumWidth = 6;
            Read.Name = "Read";
            Read.ReadOnly = true;
            Read.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            Read.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            Read.Width = 125;
            // 
            // buttonAutholityDelete
            // 
            buttonAutholityDelete.Location = new System.Drawing.Point(89, 6);
            buttonAutholityDelete.Name = "buttonAutholityDelete";
            buttonAutholityDelete.Size = new System.Drawing.Size(75, 23);
            buttonAutholityDelete.TabIndex = 1;
            buttonAutholityDelete.Text = "Delete";
            buttonAutholityDelete.UseVisualStyleBackColor = true;
            buttonAutholityDelete.Click += buttonAutholityDelete_Click;
            // 
            // checkBoxbuttonAutholityDetail
            // 
            checkBoxbuttonAutholityDetail.AutoSize = true;
            checkBoxbuttonAutholityDetail.Location = new System.Drawing.Point(195, 10);
            checkBoxbuttonAutholityDetail.Name = "checkBoxbuttonAutholityDetail";
            checkBoxbuttonAutholityDetail.Size = new System.Drawing.Size(61, 17);
            checkBoxbuttonAutholityDetail.TabIndex = 2;
            checkBoxbuttonAutholityDetail.Text = "Detail";
            checkBoxbuttonAutholityDetail.UseVisualStyleBackColor = true;
            checkBoxbuttonAutholityDetail.CheckedChanged += checkBoxbuttonAutholityDetail_CheckedChanged;
            // 
            // buttonAutholityAdd
            // 
            buttonAutholityAdd.Location = new System.Drawing.Point(8, 6);
            buttonAutholityAdd.Name = "buttonAutholityAdd";
            buttonAutholityAdd.Size = new System.Drawing.Size(75, 23);
            buttonAutholityAdd.TabIndex = 0;
            buttonAutholityAdd.Text = "Add";
            buttonAutholityAdd.UseVisualStyleBackColor = true;
            buttonAutholityAdd.Click += buttonAutholityAdd_Click;
            // 
            // tabPageOutput
            // 
            tabPageOutput.Controls.Add(splitContainerTabOutput);
            tabPageOutput.Location = new System.Drawing.Point(4, 22);
            tabPageOutput.Name = "tabPageOutput";
            tabPageOutput.Padding = new System.Windows.Forms.Padding(3);
            tabPageOutput.Size = new System.Drawing.Size(539, 503);
            tabPageOutput.TabIndex = 1;
            tabPageOutput.Text = "tabOutput";
            tabPageOutput.UseVisualStyleBackColor = true;
            // 
            // splitContainerTabOutput
            // 
            splitContainerTabOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainerTabOutput.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            splitContainerTabOutput.IsSplitterFixed = true;
            splitContainerTabOutput.Location = new System.Drawing.Point(3, 3);
            splitContainerTabOutput.Name = "splitContainerTabOutput";
            splitContainerTabOutput.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerTabOutput.Panel1
            // 
            splitContainerTabOutput.Panel1.Controls.Add(groupBoxOption2);
            splitContainerTabOutput.Panel1.Controls.Add(textBoxFullPah_Current);
            splitContainerTabOutput.Panel1.Controls.Add(groupBoxOption1);
            splitContainerTabOutput.Panel1.Controls.Add(textBoxOutputCount);
            splitContainerTabOutput.Panel1.Controls.Add(buttonOutputShowWorkbook);
            splitContainerTabOutput.Panel1.Controls.Add(buttonOutputCancel);
            splitContainerTabOutput.Panel1.Controls.Add(buttonOutputSave);
            splitContainerTabOutput.Panel1.Controls.Add(buttonOutputList);
            // 
            // splitContainerTabOutput.Panel2
            // 
            splitContainerTabOutput.Panel2.Controls.Add(tableLayoutPanelSpreadGear);
            splitContainerTabOutput.Size = new System.Drawing.Size(533, 497);
            splitContainerTabOutput.SplitterDistance = 127;
            splitContainerTabOutput.TabIndex = 0;
            splitContainerTabOutput.TabStop = false;
            // 
            // groupBoxOption2
            // 
            groupBoxOption2.Controls.Add(checkBoxOutputShareFolder);
            groupBoxOption2.Controls.Add(checkBoxOutputAutholity);
            groupBoxOption2.Controls.Add(checkBoxOutputUserMatrix);
            groupBoxOption2.Controls.Add(checkBoxOutputAutholitySort);
            groupBoxOption2.Controls.Add(checkBoxOutputReverseLookup);
            groupBoxOption2.Controls.Add(checkBoxOutputReverseLookupInherited);
            groupBoxOption2.Location = new System.Drawing.Point(330, 35);
            groupBoxOption2.Name = "groupBoxOption2";
            groupBoxOption2.Size = new System.Drawing.Size(375, 60);
            groupBoxOption2.TabIndex = 22;
            groupBoxOption2.TabStop = false;
            groupBoxOption2.Text = "Option";
            // 
            // checkBoxOutputShareFolder
            // 
            checkBoxOutputShareFolder.AutoSize = true;
            checkBoxOutputShareFolder.Checked = true;
            checkBoxOutputShareFolder.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxOutputShareFolder.Location = new System.Drawing.Point(113, 15);
            checkBoxOutputShareFolder.Name = "checkBoxOutputShareFolder";
            checkBoxOutputShareFolder.Size = new System.Drawing.Size(144, 17);
            checkBoxOutputShareFolder.TabIndex = 22;
            checkBoxOutputShareFolder.Text = "Output Share Folder";
            checkBoxOutputShareFolder.UseVisualStyleBackColor = true;
            // 
            // checkBoxOutputAutholity
            // 
            checkBoxOutputAutholity.AutoSize = true;
            checkBoxOutputAutholity.Checked = true;
            checkBoxOutputAutholity.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxOutputAutholity.Location = new System.Drawing.Point(6, 15);
            checkBoxOutputAutholity.Name = "checkBoxOutputAutholity";
            checkBoxOutputAutholity.Size = new System.Drawing.Size(137, 17);
            checkBoxOutputAutholity.TabIndex = 21;
            checkBoxOutputAutholity.Text = "F. Output Autholity";
            checkBoxOutputAutholity.UseVisualStyleBackColor = true;
            checkBoxOutputAutholity.CheckedChanged += checkBoxOutputAutholity_CheckedChanged;
            // 
            // checkBoxOutputUserMatrix
            // 
            checkBoxOutputUserMatrix.AutoSize = true;
            checkBoxOutputUserMatrix.Checked = true;
            checkBoxOutputUserMatrix.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxOutputUserMatrix.Location = new System.Drawing.Point(114, 35);
            checkBoxOutputUserMatrix.Name = "checkBoxOutputUserMatrix";
            checkBoxOutputUserMatrix.Size = new System.Drawing.Size(133, 17);
            checkBoxOutputUserMatrix.TabIndex = 24;
            checkBoxOutputUserMatrix.Text = "Output UserMatrix";
            checkBoxOutputUserMatrix.UseVisualStyleBackColor = true;
            // 
            // checkBoxOutputAutholitySort
            // 
            checkBoxOutputAutholitySort.AutoSize = true;
            checkBoxOutputAutholitySort.Checked = true;
            checkBoxOutputAutholitySort.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxOutputAutholitySort.Location = new System.Drawing.Point(6, 35);
            checkBoxOutputAutholitySort.Name = "checkBoxOutputAutholitySort";
            checkBoxOutputAutholitySort.Size = new System.Drawing.Size(152, 17);
            checkBoxOutputAutholitySort.TabIndex = 23;
            checkBoxOutputAutholitySort.Text = "Output Autholity Sort";
            checkBoxOutputAutholitySort.UseVisualStyleBackColor = true;
            // 
            // checkBoxOutputReverseLookup
            // 
            checkBoxOutputReverseLookup.AutoSize = true;
            checkBoxOutputReverseLookup.Location = new System.Drawing.Point(240, 15);
            checkBoxOutputReverseLookup.Name = "checkBoxOutputReverseLookup";
            checkBoxOutputReverseLookup.Size = new System.Drawing.Size(98, 17);
            checkBoxOutputReverseLookup.TabIndex = 25;
            checkBoxOutputReverseLookup.Text = "Reverse Lookup (User)";
            checkBoxOutputReverseLookup.UseVisualStyleBackColor = true;
            // 
            // checkBoxOutputReverseLookupInherited
            // 
            checkBoxOutputReverseLookupInherited.AutoSize = true;
            checkBoxOutputReverseLookupInherited.Enabled = false;
            checkBoxOutputReverseLookupInherited.Location = new System.Drawing.Point(240, 35);
            checkBoxOutputReverseLookupInherited.Name = "checkBoxOutputReverseLookupInherited";
            checkBoxOutputReverseLookupInherited.Size = new System.Drawing.Size(126, 17);
            checkBoxOutputReverseLookupInherited.TabIndex = 26;
            checkBoxOutputReverseLookupInherited.Text = "Reverse inherited";
            checkBoxOutputReverseLookupInherited.UseVisualStyleBackColor = true;
            // 
            // textBoxFullPah_Current
            // 
            textBoxFullPah_Current.Dock = System.Windows.Forms.DockStyle.Bottom;
            textBoxFullPah_Current.Location = new System.Drawing.Point(0, 108);
            textBoxFullPah_Current.Name = "textBoxFullPah_Current";
            textBoxFullPah_Current.ReadOnly = true;
            textBoxFullPah_Current.Size = new System.Drawing.Size(533, 19);
            textBoxFullPah_Current.TabIndex = 25;
            // 
            // groupBoxOption1
            // 
            groupBoxOption1.Controls.Add(checkBoxOutputTree);
            groupBoxOption1.Controls.Add(labelMaxTreeLevel);
            groupBoxOption1.Controls.Add(checkBoxOutputSize);
            groupBoxOption1.Controls.Add(checkBoxOutputTimeStamp);
            groupBoxOption1.Controls.Add(numericUpDownOutputTreeLevel);
            groupBoxOption1.Controls.Add(checkBoxOutputFile);
            groupBoxOption1.Location = new System.Drawing.Point(7, 35);
            groupBoxOption1.Name = "groupBoxOption1";
            groupBoxOption1.Size = new System.Drawing.Size(317, 60);
            groupBoxOption1.TabIndex = 11;
            groupBoxOption1.TabStop = false;
            groupBoxOption1.Text = "Option";
            // 
            // checkBoxOutputTree
            // 
            checkBoxOutputTree.AutoSize = true;
            checkBoxOutputTree.Checked = true;
            checkBoxOutputTree.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxOutputTree.Location = new System.Drawing.Point(121, 15);
            checkBoxOutputTree.Name = "checkBoxOutputTree";
            checkBoxOutputTree.Size = new System.Drawing.Size(114, 17);
            checkBoxOutputTree.TabIndex = 12;
            checkBoxOutputTree.Text = "B. Output Tree";
            checkBoxOutputTree.UseVisualStyleBackColor = true;
            // 
            // labelMaxTreeLevel
            // 
            labelMaxTreeLevel.AutoSize = true;
            labelMaxTreeLevel.Location = new System.Drawing.Point(119, 38);
            labelMaxTreeLevel.Name = "labelMaxTreeLevel";
            labelMaxTreeLevel.Size = new System.Drawing.Size(94, 13);
            labelMaxTreeLevel.TabIndex = 10;
            labelMaxTreeLevel.Text = "Max Tree Level";
            // 
            // checkBoxOutputSize
            // 
            checkBoxOutputSize.AutoSize = true;
            checkBoxOutputSize.Checked = true;
            checkBoxOutputSize.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxOutputSize.Location = new System.Drawing.Point(6, 35);
            checkBoxOutputSize.Name = "checkBoxOutputSize";
            checkBoxOutputSize.Size = new System.Drawing.Size(110, 17);
            checkBoxOutputSize.TabIndex = 14;
            checkBoxOutputSize.Text = "E. Output Size";
            checkBoxOutputSize.UseVisualStyleBackColor = true;
            checkBoxOutputSize.CheckedChanged += checkBoxOutputSize_CheckedChanged;
            // 
            // checkBoxOutputTimeStamp
            // 
            checkBoxOutputTimeStamp.AutoSize = true;
            checkBoxOutputTimeStamp.Checked = true;
            checkBoxOutputTimeStamp.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxOutputTimeStamp.Location = new System.Drawing.Point(220, 15);
            checkBoxOutputTimeStamp.Name = "checkBoxOutputTimeStamp";
            checkBoxOutputTimeStamp.Size = new System.Drawing.Size(150, 17);
            checkBoxOutputTimeStamp.TabIndex = 13;
            checkBoxOutputTimeStamp.Text = "D. Output TimeStamp";
            checkBoxOutputTimeStamp.UseVisualStyleBackColor = true;
            // 
            // numericUpDownOutputTreeLevel
            // 
            numericUpDownOutputTreeLevel.Location = new System.Drawing.Point(220, 34);
            numericUpDownOutputTreeLevel.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            numericUpDownOutputTreeLevel.Name = "numericUpDownOutputTreeLevel";
            numericUpDownOutputTreeLevel.Size = new System.Drawing.Size(82, 19);
            numericUpDownOutputTreeLevel.TabIndex = 15;
            numericUpDownOutputTreeLevel.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            numericUpDownOutputTreeLevel.Value = new decimal(new int[] { 9999, 0, 0, 0 });
            // 
            // checkBoxOutputFile
            // 
            checkBoxOutputFile.AutoSize = true;
            checkBoxOutputFile.Checked = true;
            checkBoxOutputFile.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxOutputFile.Location = new System.Drawing.Point(6, 15);
            checkBoxOutputFile.Name = "checkBoxOutputFile";
            checkBoxOutputFile.Size = new System.Drawing.Size(92, 17);
            checkBoxOutputFile.TabIndex = 11;
            checkBoxOutputFile.Text = "Output File";
            checkBoxOutputFile.UseVisualStyleBackColor = true;
            checkBoxOutputFile.CheckedChanged += checkBoxOutputFile_CheckedChanged;
            // 
            // textBoxOutputCount
            // 
            textBoxOutputCount.Location = new System.Drawing.Point(169, 8);
            textBoxOutputCount.Name = "textBoxOutputCount";
            textBoxOutputCount.ReadOnly = true;
            textBoxOutputCount.Size = new System.Drawing.Size(52, 19);
            textBoxOutputCount.TabIndex = 20;
            textBoxOutputCount.TabStop = false;
            textBoxOutputCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // buttonOutputShowWorkbook
            // 
            buttonOutputShowWorkbook.Location = new System.Drawing.Point(472, 6);
            buttonOutputShowWorkbook.Name = "buttonOutputShowWorkbook";
            buttonOutputShowWorkbook.Size = new System.Drawing.Size(98, 23);
            buttonOutputShowWorkbook.TabIndex = 3;
            buttonOutputShowWorkbook.Text = "Show Workbook";
            buttonOutputShowWorkbook.UseVisualStyleBackColor = true;
            buttonOutputShowWorkbook.Click += buttonOutputShowWorkbook_Click;
            // 
            // buttonOutputCancel
            // 
            buttonOutputCancel.Enabled = false;
            buttonOutputCancel.Location = new System.Drawing.Point(88, 6);
            buttonOutputCancel.Name = "buttonOutputCancel";
            buttonOutputCancel.Size = new System.Drawing.Size(75, 23);
            buttonOutputCancel.TabIndex = 1;
            buttonOutputCancel.Text = "Cancel";
            buttonOutputCancel.UseVisualStyleBackColor = true;
            buttonOutputCancel.Click += buttonOutputCancel_Click;
            // 
            // buttonOutputSave
            // 
            buttonOutputSave.Location = new System.Drawing.Point(391, 6);
            buttonOutputSave.Name = "buttonOutputSave";
            buttonOutputSave.Size = new System.Drawing.Size(75, 23);
            buttonOutputSave.TabIndex = 2;
            buttonOutputSave.Text = "save";
            buttonOutputSave.UseVisualStyleBackColor = true;
            buttonOutputSave.Click += buttonOutputSave_Click;
            // 
            // buttonOutputList
            // 
            buttonOutputList.Location = new System.Drawing.Point(7, 6);
            buttonOutputList.Name = "buttonOutputList";
            buttonOutputList.Size = new System.Drawing.Size(75, 23);
            buttonOutputList.TabIndex = 0;
            buttonOutputList.Text = "Output List";
            buttonOutputList.UseVisualStyleBackColor = true;
            buttonOutputList.Click += buttonOutputList_Click;
            // 
            // tableLayoutPanelSpreadGear
            // 
            tableLayoutPanelSpreadGear.ColumnCount = 1;
            tableLayoutPanelSpreadGear.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanelSpreadGear.Controls.Add(sgformulaBar, 0, 0);
            tableLayoutPanelSpreadGear.Controls.Add(sgwbv, 0, 1);
            tableLayoutPanelSpreadGear.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanelSpreadGear.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanelSpreadGear.Name = "tableLayoutPanelSpreadGear";
            tableLayoutPanelSpreadGear.RowCount = 2;
            tableLayoutPanelSpreadGear.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tableLayoutPanelSpreadGear.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanelSpreadGear.Size = new System.Drawing.Size(533, 366);
            tableLayoutPanelSpreadGear.TabIndex = 0;
            // 
            // sgformulaBar
            // 
            sgformulaBar.Dock = System.Windows.Forms.DockStyle.Fill;
            sgformulaBar.Location = new System.Drawing.Point(3, 3);
            sgformulaBar.Name = "sgformulaBar";
            sgformulaBar.Size = new System.Drawing.Size(527, 27);
            sgformulaBar.TabIndex = 1;
            sgformulaBar.TabStop = false;
            // 
            // sgwbv
            // 
            sgwbv.Dock = System.Windows.Forms.DockStyle.Fill;
            sgwbv.Location = new System.Drawing.Point(3, 33);
            sgwbv.Name = "sgwbv";
            sgwbv.Size = new System.Drawing.Size(527, 382);
            sgwbv.TabIndex = 2;
            sgwbv.WorkbookSetState = resources.GetString("sgwbv.WorkbookSetState");
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // FormMain400_Main
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(752, 570);
            Controls.Add(tableLayoutPanelMain);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            Menu = mainMenu1;
            MinimumSize = new System.Drawing.Size(760, 600);
            Name = "FormMain400_Main";
            Text = "Dummy";
            FormClosing += FormMain_FormClosing;
            Load += FormMain_Load;
            Shown += FormMain_Shown;
            KeyDown += FormMain_KeyDown;
            tableLayoutPanelMain.ResumeLayout(false);
            tableLayoutPanelAddressbar.ResumeLayout(false);
            tableLayoutPanelAddressbar.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            splitContainerTop.Panel1.ResumeLayout(false);
            splitContainerTop.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainerTop).EndInit();
            splitContainerTop.ResumeLayout(false);
            tabControlMain.ResumeLayout(false);
            tabPageAutholity.ResumeLayout(false);
            splitContainerTopRightTab1.Panel1.ResumeLayout(false);
            splitContainerTopRightTab1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainerTopRightTab1).EndInit();
            splitContainerTopRightTab1.ResumeLayout(false);
            splitContainerAutolity.Panel1.ResumeLayout(false);
            splitContainerAutolity.Panel1.PerformLayout();
            splitContainerAutolity.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainerAutolity).EndInit();
            splitContainerAutolity.ResumeLayout(false);
            splitContainerTopRightBottomBottom.Panel1.ResumeLayout(false);
            splitContainerTopRightBottomBottom.Panel2.ResumeLayout(false);
            splitContainerTopRightBottomBottom.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerTopRightBottomBottom).EndInit();
            splitContainerTopRightBottomBottom.ResumeLayout(false);
            tabPermmit.ResumeLayout(false);
            tabNTFS.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvACL).EndInit();
            tabShared.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvShare).EndInit();
            tabPageOutput.ResumeLayout(false);
            splitContainerTabOutput.Panel1.ResumeLayout(false);
            splitContainerTabOutput.Panel1.PerformLayout();
            splitContainerTabOutput.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainerTabOutput).EndInit();
            splitContainerTabOutput.ResumeLayout(false);
            groupBoxOption2.ResumeLayout(false);
            groupBoxOption2.PerformLayout();
            groupBoxOption1.ResumeLayout(false);
            groupBoxOption1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownOutputTreeLevel).EndInit();
            tableLayoutPanelSpreadGear.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
