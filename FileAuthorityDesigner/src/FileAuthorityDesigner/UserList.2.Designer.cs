namespace FileAuthorityDesigner
{
    partial class UserList
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserList));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBoxKey = new System.Windows.Forms.GroupBox();
            this.radioDisplay = new System.Windows.Forms.RadioButton();
            this.radioAccount = new System.Windows.Forms.RadioButton();
            this.labelAccessControlType = new System.Windows.Forms.Label();
            this.comboBoxAccessControlType = new System.Windows.Forms.ComboBox();
            this.labelApplyOnto = new System.Windows.Forms.Label();
            this.textBoxDomainOrMachineName1 = new System.Windows.Forms.TextBox();
            this.comboBoxApplyOnto = new System.Windows.Forms.ComboBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.groupBoxDomainOrLocal = new System.Windows.Forms.GroupBox();
            this.checkContainComputer = new System.Windows.Forms.CheckBox();
            this.radioButtonLocal = new System.Windows.Forms.RadioButton();
            this.radioButtonDomain = new System.Windows.Forms.RadioButton();
            this.labelAccountName = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.textBoxAccountName = new System.Windows.Forms.TextBox();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.textBoxFilterOU = new System.Windows.Forms.TextBox();
            this.labelFilterOU = new System.Windows.Forms.Label();
            this.groupBoxMatch = new System.Windows.Forms.GroupBox();
            this.radioButtonMatchPartial = new System.Windows.Forms.RadioButton();
            this.radioButtonMatchForward = new System.Windows.Forms.RadioButton();
            this.groupBoxRecurciveType = new System.Windows.Forms.GroupBox();
            this.numericUpDownRecurciveAnyLevel = new System.Windows.Forms.NumericUpDown();
            this.labelRecurciveRow = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.numericUpDownRecurciveRowEnd = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownRecurciveRowStart = new System.Windows.Forms.NumericUpDown();
            this.radioButtonRecurciveAny = new System.Windows.Forms.RadioButton();
            this.radioButtonRecurcive1 = new System.Windows.Forms.RadioButton();
            this.radioButtonRecurcive0 = new System.Windows.Forms.RadioButton();
            this.buttonSearchCancel = new System.Windows.Forms.Button();
            this.groupBoxOutput = new System.Windows.Forms.GroupBox();
            this.checkBoxDisplayDetail = new System.Windows.Forms.CheckBox();
            this.checkBoxUserMatrix = new System.Windows.Forms.CheckBox();
            this.checkBoxDisplayPath = new System.Windows.Forms.CheckBox();
            this.groupBoxGroupOrUser = new System.Windows.Forms.GroupBox();
            this.checkBoxWellKnown = new System.Windows.Forms.CheckBox();
            this.checkBoxOther = new System.Windows.Forms.CheckBox();
            this.checkBoxUser = new System.Windows.Forms.CheckBox();
            this.checkBoxGroup = new System.Windows.Forms.CheckBox();
            this.labelCounter = new System.Windows.Forms.Label();
            this.textBoxOutputCount = new System.Windows.Forms.TextBox();
            this.textBoxDomainOrMachineName2 = new System.Windows.Forms.TextBox();
            this.numericUpDownMaxRow = new System.Windows.Forms.NumericUpDown();
            this.labelMaxRow = new System.Windows.Forms.Label();
            this.textBoxSearchWord = new System.Windows.Forms.TextBox();
            this.labelSearchWord = new System.Windows.Forms.Label();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.tabControlUserList = new System.Windows.Forms.TabControl();
            this.tabPageUserList_List = new System.Windows.Forms.TabPage();
            this.splitContainer4 = new System.Windows.Forms.SplitContainer();
            this.buttonTorvoLio_NTAccountVewer = new System.Windows.Forms.Button();
            this.listViewUserList = new System.Windows.Forms.ListView();
            this.tabPageUserList_Excel = new System.Windows.Forms.TabPage();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.textExcelProgress = new System.Windows.Forms.TextBox();
            this.buttonOutputShowWorkbook = new System.Windows.Forms.Button();
            this.buttonOutputSave = new System.Windows.Forms.Button();
            this.tableLayoutPanelSpreadGear = new System.Windows.Forms.TableLayoutPanel();
            this.sgformulaBar = new SpreadsheetGear.Windows.Forms.FormulaBar();
            this.sgwb = new SpreadsheetGear.Windows.Forms.WorkbookView();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBoxKey.SuspendLayout();
            this.groupBoxDomainOrLocal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.groupBoxMatch.SuspendLayout();
            this.groupBoxRecurciveType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRecurciveAnyLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRecurciveRowEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRecurciveRowStart)).BeginInit();
            this.groupBoxOutput.SuspendLayout();
            this.groupBoxGroupOrUser.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxRow)).BeginInit();
            this.tabControlUserList.SuspendLayout();
            this.tabPageUserList_List.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).BeginInit();
            this.splitContainer4.Panel1.SuspendLayout();
            this.splitContainer4.Panel2.SuspendLayout();
            this.splitContainer4.SuspendLayout();
            this.tabPageUserList_Excel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.tableLayoutPanelSpreadGear.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxKey);
            this.splitContainer1.Panel1.Controls.Add(this.labelAccessControlType);
            this.splitContainer1.Panel1.Controls.Add(this.comboBoxAccessControlType);
            this.splitContainer1.Panel1.Controls.Add(this.labelApplyOnto);
            this.splitContainer1.Panel1.Controls.Add(this.textBoxDomainOrMachineName1);
            this.splitContainer1.Panel1.Controls.Add(this.comboBoxApplyOnto);
            this.splitContainer1.Panel1.Controls.Add(this.buttonClose);
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxDomainOrLocal);
            this.splitContainer1.Panel1.Controls.Add(this.labelAccountName);
            this.splitContainer1.Panel1.Controls.Add(this.buttonOK);
            this.splitContainer1.Panel1.Controls.Add(this.textBoxAccountName);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(721, 659);
            this.splitContainer1.SplitterDistance = 110;
            this.splitContainer1.TabIndex = 3;
            // 
            // groupBoxKey
            // 
            this.groupBoxKey.Controls.Add(this.radioDisplay);
            this.groupBoxKey.Controls.Add(this.radioAccount);
            this.groupBoxKey.Location = new System.Drawing.Point(351, 4);
            this.groupBoxKey.Name = "groupBoxKey";
            this.groupBoxKey.Size = new System.Drawing.Size(200, 43);
            this.groupBoxKey.TabIndex = 19;
            this.groupBoxKey.TabStop = false;
            this.groupBoxKey.Text = "Serach Key";
            // 
            // radioDisplay
            // 
            this.radioDisplay.AutoSize = true;
            this.radioDisplay.Location = new System.Drawing.Point(96, 18);
            this.radioDisplay.Name = "radioDisplay";
            this.radioDisplay.Size = new System.Drawing.Size(90, 16);
            this.radioDisplay.TabIndex = 1;
            this.radioDisplay.Text = "DisplayName";
            this.radioDisplay.UseVisualStyleBackColor = true;
            this.radioDisplay.CheckedChanged += new System.EventHandler(this.radioDisplay_Changed);
            // 
            // radioAccount
            // 
            this.radioAccount.AutoSize = true;
            this.radioAccount.Checked = true;
            this.radioAccount.Location = new System.Drawing.Point(6, 18);
            this.radioAccount.Name = "radioAccount";
            this.radioAccount.Size = new System.Drawing.Size(80, 16);
            this.radioAccount.TabIndex = 0;
            this.radioAccount.TabStop = true;
            this.radioAccount.Text = "NTAccount";
            this.radioAccount.UseVisualStyleBackColor = true;
            this.radioAccount.CheckedChanged += new System.EventHandler(this.radioAccount_Changed);
            // 
            // labelAccessControlType
            // 
            this.labelAccessControlType.AutoSize = true;
            this.labelAccessControlType.Location = new System.Drawing.Point(7, 56);
            this.labelAccessControlType.Name = "labelAccessControlType";
            this.labelAccessControlType.Size = new System.Drawing.Size(109, 12);
            this.labelAccessControlType.TabIndex = 18;
            this.labelAccessControlType.Text = "AccessControl Type";
            // 
            // comboBoxAccessControlType
            // 
            this.comboBoxAccessControlType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAccessControlType.FormattingEnabled = true;
            this.comboBoxAccessControlType.Location = new System.Drawing.Point(217, 53);
            this.comboBoxAccessControlType.Name = "comboBoxAccessControlType";
            this.comboBoxAccessControlType.Size = new System.Drawing.Size(87, 20);
            this.comboBoxAccessControlType.TabIndex = 5;
            // 
            // labelApplyOnto
            // 
            this.labelApplyOnto.AutoSize = true;
            this.labelApplyOnto.Location = new System.Drawing.Point(314, 57);
            this.labelApplyOnto.Name = "labelApplyOnto";
            this.labelApplyOnto.Size = new System.Drawing.Size(62, 12);
            this.labelApplyOnto.TabIndex = 16;
            this.labelApplyOnto.Text = "Apply Onto";
            // 
            // textBoxDomainOrMachineName1
            // 
            this.textBoxDomainOrMachineName1.Location = new System.Drawing.Point(456, 78);
            this.textBoxDomainOrMachineName1.Name = "textBoxDomainOrMachineName1";
            this.textBoxDomainOrMachineName1.ReadOnly = true;
            this.textBoxDomainOrMachineName1.Size = new System.Drawing.Size(77, 19);
            this.textBoxDomainOrMachineName1.TabIndex = 8;
            // 
            // comboBoxApplyOnto
            // 
            this.comboBoxApplyOnto.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxApplyOnto.FormattingEnabled = true;
            this.comboBoxApplyOnto.Location = new System.Drawing.Point(387, 53);
            this.comboBoxApplyOnto.Name = "comboBoxApplyOnto";
            this.comboBoxApplyOnto.Size = new System.Drawing.Size(315, 20);
            this.comboBoxApplyOnto.TabIndex = 6;
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(625, 16);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // groupBoxDomainOrLocal
            // 
            this.groupBoxDomainOrLocal.Controls.Add(this.checkContainComputer);
            this.groupBoxDomainOrLocal.Controls.Add(this.radioButtonLocal);
            this.groupBoxDomainOrLocal.Controls.Add(this.radioButtonDomain);
            this.groupBoxDomainOrLocal.Location = new System.Drawing.Point(5, 4);
            this.groupBoxDomainOrLocal.Name = "groupBoxDomainOrLocal";
            this.groupBoxDomainOrLocal.Size = new System.Drawing.Size(330, 43);
            this.groupBoxDomainOrLocal.TabIndex = 2;
            this.groupBoxDomainOrLocal.TabStop = false;
            this.groupBoxDomainOrLocal.Text = "Domain or Local";
            // 
            // checkContainComputer
            // 
            this.checkContainComputer.AutoSize = true;
            this.checkContainComputer.Location = new System.Drawing.Point(168, 15);
            this.checkContainComputer.Name = "checkContainComputer";
            this.checkContainComputer.Size = new System.Drawing.Size(116, 16);
            this.checkContainComputer.TabIndex = 2;
            this.checkContainComputer.Text = "Contain Computer";
            this.checkContainComputer.UseVisualStyleBackColor = true;
            // 
            // radioButtonLocal
            // 
            this.radioButtonLocal.AutoSize = true;
            this.radioButtonLocal.Location = new System.Drawing.Point(99, 15);
            this.radioButtonLocal.Name = "radioButtonLocal";
            this.radioButtonLocal.Size = new System.Drawing.Size(50, 16);
            this.radioButtonLocal.TabIndex = 1;
            this.radioButtonLocal.TabStop = true;
            this.radioButtonLocal.Text = "Local";
            this.radioButtonLocal.UseVisualStyleBackColor = true;
            this.radioButtonLocal.CheckedChanged += new System.EventHandler(this.radioButtonLocal_CheckedChanged);
            // 
            // radioButtonDomain
            // 
            this.radioButtonDomain.AutoSize = true;
            this.radioButtonDomain.Location = new System.Drawing.Point(22, 15);
            this.radioButtonDomain.Name = "radioButtonDomain";
            this.radioButtonDomain.Size = new System.Drawing.Size(61, 16);
            this.radioButtonDomain.TabIndex = 0;
            this.radioButtonDomain.TabStop = true;
            this.radioButtonDomain.Text = "Domain";
            this.radioButtonDomain.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.radioButtonDomain.UseVisualStyleBackColor = true;
            this.radioButtonDomain.CheckedChanged += new System.EventHandler(this.radioButtonDomain_CheckedChanged);
            // 
            // labelAccountName
            // 
            this.labelAccountName.AutoSize = true;
            this.labelAccountName.Location = new System.Drawing.Point(7, 81);
            this.labelAccountName.Name = "labelAccountName";
            this.labelAccountName.Size = new System.Drawing.Size(58, 12);
            this.labelAccountName.TabIndex = 11;
            this.labelAccountName.Text = "UserName";
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(541, 77);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 9;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // textBoxAccountName
            // 
            this.textBoxAccountName.Location = new System.Drawing.Point(217, 78);
            this.textBoxAccountName.Name = "textBoxAccountName";
            this.textBoxAccountName.Size = new System.Drawing.Size(233, 19);
            this.textBoxAccountName.TabIndex = 7;
            this.textBoxAccountName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxAccountName_KeyDown);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.textBoxFilterOU);
            this.splitContainer2.Panel1.Controls.Add(this.labelFilterOU);
            this.splitContainer2.Panel1.Controls.Add(this.groupBoxMatch);
            this.splitContainer2.Panel1.Controls.Add(this.groupBoxRecurciveType);
            this.splitContainer2.Panel1.Controls.Add(this.buttonSearchCancel);
            this.splitContainer2.Panel1.Controls.Add(this.groupBoxOutput);
            this.splitContainer2.Panel1.Controls.Add(this.groupBoxGroupOrUser);
            this.splitContainer2.Panel1.Controls.Add(this.labelCounter);
            this.splitContainer2.Panel1.Controls.Add(this.textBoxOutputCount);
            this.splitContainer2.Panel1.Controls.Add(this.textBoxDomainOrMachineName2);
            this.splitContainer2.Panel1.Controls.Add(this.numericUpDownMaxRow);
            this.splitContainer2.Panel1.Controls.Add(this.labelMaxRow);
            this.splitContainer2.Panel1.Controls.Add(this.textBoxSearchWord);
            this.splitContainer2.Panel1.Controls.Add(this.labelSearchWord);
            this.splitContainer2.Panel1.Controls.Add(this.buttonSearch);
            this.splitContainer2.Panel2.Controls.Add(this.tabControlUserList);
            this.splitContainer2.Size = new System.Drawing.Size(719, 543);
            this.splitContainer2.SplitterDistance = 170;
            this.splitContainer2.TabIndex = 0;
            // 
            // textBoxFilterOU
            // 
            this.textBoxFilterOU.Location = new System.Drawing.Point(217, 28);
            this.textBoxFilterOU.Name = "textBoxFilterOU";
            this.textBoxFilterOU.Size = new System.Drawing.Size(233, 19);
            this.textBoxFilterOU.TabIndex = 14;
            // 
            // labelFilterOU
            // 
            this.labelFilterOU.AutoSize = true;
            this.labelFilterOU.Location = new System.Drawing.Point(5, 30);
            this.labelFilterOU.Name = "labelFilterOU";
            this.labelFilterOU.Size = new System.Drawing.Size(48, 12);
            this.labelFilterOU.TabIndex = 27;
            this.labelFilterOU.Text = "FilterOU";
            // 
            // groupBoxMatch
            // 
            this.groupBoxMatch.Controls.Add(this.radioButtonMatchPartial);
            this.groupBoxMatch.Controls.Add(this.radioButtonMatchForward);
            this.groupBoxMatch.Location = new System.Drawing.Point(5, 109);
            this.groupBoxMatch.Name = "groupBoxMatch";
            this.groupBoxMatch.Size = new System.Drawing.Size(227, 37);
            this.groupBoxMatch.TabIndex = 26;
            this.groupBoxMatch.TabStop = false;
            this.groupBoxMatch.Text = "Match";
            // 
            // radioButtonMatchPartial
            // 
            this.radioButtonMatchPartial.AutoSize = true;
            this.radioButtonMatchPartial.Checked = true;
            this.radioButtonMatchPartial.Location = new System.Drawing.Point(105, 15);
            this.radioButtonMatchPartial.Name = "radioButtonMatchPartial";
            this.radioButtonMatchPartial.Size = new System.Drawing.Size(56, 16);
            this.radioButtonMatchPartial.TabIndex = 1;
            this.radioButtonMatchPartial.TabStop = true;
            this.radioButtonMatchPartial.Text = "Partial";
            this.radioButtonMatchPartial.UseVisualStyleBackColor = true;
            // 
            // radioButtonMatchForward
            // 
            this.radioButtonMatchForward.AutoSize = true;
            this.radioButtonMatchForward.Location = new System.Drawing.Point(14, 15);
            this.radioButtonMatchForward.Name = "radioButtonMatchForward";
            this.radioButtonMatchForward.Size = new System.Drawing.Size(64, 16);
            this.radioButtonMatchForward.TabIndex = 0;
            this.radioButtonMatchForward.Text = "Forward";
            this.radioButtonMatchForward.UseVisualStyleBackColor = true;
            // 
            // groupBoxRecurciveType
            // 
            this.groupBoxRecurciveType.Controls.Add(this.numericUpDownRecurciveAnyLevel);
            this.groupBoxRecurciveType.Controls.Add(this.labelRecurciveRow);
            this.groupBoxRecurciveType.Controls.Add(this.label1);
            this.groupBoxRecurciveType.Controls.Add(this.numericUpDownRecurciveRowEnd);
            this.groupBoxRecurciveType.Controls.Add(this.numericUpDownRecurciveRowStart);
            this.groupBoxRecurciveType.Controls.Add(this.radioButtonRecurciveAny);
            this.groupBoxRecurciveType.Controls.Add(this.radioButtonRecurcive1);
            this.groupBoxRecurciveType.Controls.Add(this.radioButtonRecurcive0);
            this.groupBoxRecurciveType.Location = new System.Drawing.Point(238, 109);
            this.groupBoxRecurciveType.Name = "groupBoxRecurciveType";
            this.groupBoxRecurciveType.Size = new System.Drawing.Size(401, 59);
            this.groupBoxRecurciveType.TabIndex = 25;
            this.groupBoxRecurciveType.TabStop = false;
            this.groupBoxRecurciveType.Text = "RecurciveType";
            // 
            // numericUpDownRecurciveAnyLevel
            // 
            this.numericUpDownRecurciveAnyLevel.Enabled = false;
            this.numericUpDownRecurciveAnyLevel.Location = new System.Drawing.Point(304, 16);
            this.numericUpDownRecurciveAnyLevel.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.numericUpDownRecurciveAnyLevel.Name = "numericUpDownRecurciveAnyLevel";
            this.numericUpDownRecurciveAnyLevel.Size = new System.Drawing.Size(77, 19);
            this.numericUpDownRecurciveAnyLevel.TabIndex = 28;
            this.numericUpDownRecurciveAnyLevel.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownRecurciveAnyLevel.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
            // 
            // labelRecurciveRow
            // 
            this.labelRecurciveRow.AutoSize = true;
            this.labelRecurciveRow.Location = new System.Drawing.Point(10, 38);
            this.labelRecurciveRow.Name = "labelRecurciveRow";
            this.labelRecurciveRow.Size = new System.Drawing.Size(78, 12);
            this.labelRecurciveRow.TabIndex = 27;
            this.labelRecurciveRow.Text = "RecurciveRow";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(207, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(11, 12);
            this.label1.TabIndex = 27;
            this.label1.Text = "-";
            // 
            // numericUpDownRecurciveRowEnd
            // 
            this.numericUpDownRecurciveRowEnd.Location = new System.Drawing.Point(231, 37);
            this.numericUpDownRecurciveRowEnd.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numericUpDownRecurciveRowEnd.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownRecurciveRowEnd.Name = "numericUpDownRecurciveRowEnd";
            this.numericUpDownRecurciveRowEnd.Size = new System.Drawing.Size(77, 19);
            this.numericUpDownRecurciveRowEnd.TabIndex = 23;
            this.numericUpDownRecurciveRowEnd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownRecurciveRowEnd.Value = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            // 
            // numericUpDownRecurciveRowStart
            // 
            this.numericUpDownRecurciveRowStart.Location = new System.Drawing.Point(113, 37);
            this.numericUpDownRecurciveRowStart.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numericUpDownRecurciveRowStart.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownRecurciveRowStart.Name = "numericUpDownRecurciveRowStart";
            this.numericUpDownRecurciveRowStart.Size = new System.Drawing.Size(77, 19);
            this.numericUpDownRecurciveRowStart.TabIndex = 22;
            this.numericUpDownRecurciveRowStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownRecurciveRowStart.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // radioButtonRecurciveAny
            // 
            this.radioButtonRecurciveAny.AutoSize = true;
            this.radioButtonRecurciveAny.Location = new System.Drawing.Point(199, 15);
            this.radioButtonRecurciveAny.Name = "radioButtonRecurciveAny";
            this.radioButtonRecurciveAny.Size = new System.Drawing.Size(94, 16);
            this.radioButtonRecurciveAny.TabIndex = 2;
            this.radioButtonRecurciveAny.Text = "RecurciveAny";
            this.radioButtonRecurciveAny.UseVisualStyleBackColor = true;
            this.radioButtonRecurciveAny.CheckedChanged += new System.EventHandler(this.radioButtonRecurciveAny_CheckedChanged);
            // 
            // radioButtonRecurcive1
            // 
            this.radioButtonRecurcive1.AutoSize = true;
            this.radioButtonRecurcive1.Location = new System.Drawing.Point(96, 15);
            this.radioButtonRecurcive1.Name = "radioButtonRecurcive1";
            this.radioButtonRecurcive1.Size = new System.Drawing.Size(80, 16);
            this.radioButtonRecurcive1.TabIndex = 1;
            this.radioButtonRecurcive1.Text = "Recurcive1";
            this.radioButtonRecurcive1.UseVisualStyleBackColor = true;
            this.radioButtonRecurcive1.CheckedChanged += new System.EventHandler(this.radioButtonRecurcive1_CheckedChanged);
            // 
            // radioButtonRecurcive0
            // 
            this.radioButtonRecurcive0.AutoSize = true;
            this.radioButtonRecurcive0.Checked = true;
            this.radioButtonRecurcive0.Location = new System.Drawing.Point(6, 15);
            this.radioButtonRecurcive0.Name = "radioButtonRecurcive0";
            this.radioButtonRecurcive0.Size = new System.Drawing.Size(59, 16);
            this.radioButtonRecurcive0.TabIndex = 0;
            this.radioButtonRecurcive0.TabStop = true;
            this.radioButtonRecurcive0.Text = "Normal";
            this.radioButtonRecurcive0.UseVisualStyleBackColor = true;
            this.radioButtonRecurcive0.CheckedChanged += new System.EventHandler(this.radioButtonRecurcive0_CheckedChanged);
            // 
            // buttonSearchCancel
            // 
            this.buttonSearchCancel.Enabled = false;
            this.buttonSearchCancel.Location = new System.Drawing.Point(627, 6);
            this.buttonSearchCancel.Name = "buttonSearchCancel";
            this.buttonSearchCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonSearchCancel.TabIndex = 13;
            this.buttonSearchCancel.Text = "Cancel";
            this.buttonSearchCancel.UseVisualStyleBackColor = true;
            this.buttonSearchCancel.Click += new System.EventHandler(this.buttonSearchCancel_Click);
            // 
            // groupBoxOutput
            // 
            this.groupBoxOutput.Controls.Add(this.checkBoxDisplayDetail);
            this.groupBoxOutput.Controls.Add(this.checkBoxUserMatrix);
            this.groupBoxOutput.Controls.Add(this.checkBoxDisplayPath);
            this.groupBoxOutput.Location = new System.Drawing.Point(238, 52);
            this.groupBoxOutput.Name = "groupBoxOutput";
            this.groupBoxOutput.Size = new System.Drawing.Size(212, 54);
            this.groupBoxOutput.TabIndex = 15;
            this.groupBoxOutput.TabStop = false;
            this.groupBoxOutput.Text = "Output";
            // 
            // checkBoxDisplayDetail
            // 
            this.checkBoxDisplayDetail.AutoSize = true;
            this.checkBoxDisplayDetail.Location = new System.Drawing.Point(6, 15);
            this.checkBoxDisplayDetail.Name = "checkBoxDisplayDetail";
            this.checkBoxDisplayDetail.Size = new System.Drawing.Size(92, 16);
            this.checkBoxDisplayDetail.TabIndex = 18;
            this.checkBoxDisplayDetail.Text = "DisplayDetail";
            this.checkBoxDisplayDetail.UseVisualStyleBackColor = true;
            // 
            // checkBoxUserMatrix
            // 
            this.checkBoxUserMatrix.AutoSize = true;
            this.checkBoxUserMatrix.Location = new System.Drawing.Point(6, 35);
            this.checkBoxUserMatrix.Name = "checkBoxUserMatrix";
            this.checkBoxUserMatrix.Size = new System.Drawing.Size(80, 16);
            this.checkBoxUserMatrix.TabIndex = 20;
            this.checkBoxUserMatrix.Text = "UserMatrix";
            this.checkBoxUserMatrix.UseVisualStyleBackColor = true;
            this.checkBoxUserMatrix.CheckedChanged += new System.EventHandler(this.checkBoxUserMatrix_CheckedChanged);
            // 
            // checkBoxDisplayPath
            // 
            this.checkBoxDisplayPath.AutoSize = true;
            this.checkBoxDisplayPath.Location = new System.Drawing.Point(113, 15);
            this.checkBoxDisplayPath.Name = "checkBoxDisplayPath";
            this.checkBoxDisplayPath.Size = new System.Drawing.Size(83, 16);
            this.checkBoxDisplayPath.TabIndex = 19;
            this.checkBoxDisplayPath.Text = "Diplay Path";
            this.checkBoxDisplayPath.UseVisualStyleBackColor = true;
            // 
            // groupBoxGroupOrUser
            // 
            this.groupBoxGroupOrUser.Controls.Add(this.checkBoxWellKnown);
            this.groupBoxGroupOrUser.Controls.Add(this.checkBoxOther);
            this.groupBoxGroupOrUser.Controls.Add(this.checkBoxUser);
            this.groupBoxGroupOrUser.Controls.Add(this.checkBoxGroup);
            this.groupBoxGroupOrUser.Location = new System.Drawing.Point(5, 52);
            this.groupBoxGroupOrUser.Name = "groupBoxGroupOrUser";
            this.groupBoxGroupOrUser.Size = new System.Drawing.Size(227, 54);
            this.groupBoxGroupOrUser.TabIndex = 14;
            this.groupBoxGroupOrUser.TabStop = false;
            this.groupBoxGroupOrUser.Text = "Group/User";
            // 
            // checkBoxWellKnown
            // 
            this.checkBoxWellKnown.AutoSize = true;
            this.checkBoxWellKnown.Checked = true;
            this.checkBoxWellKnown.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxWellKnown.Location = new System.Drawing.Point(103, 35);
            this.checkBoxWellKnown.Name = "checkBoxWellKnown";
            this.checkBoxWellKnown.Size = new System.Drawing.Size(78, 16);
            this.checkBoxWellKnown.TabIndex = 17;
            this.checkBoxWellKnown.Text = "WellKnown";
            this.checkBoxWellKnown.UseVisualStyleBackColor = true;
            // 
            // checkBoxOther
            // 
            this.checkBoxOther.AutoSize = true;
            this.checkBoxOther.Checked = true;
            this.checkBoxOther.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxOther.Location = new System.Drawing.Point(12, 35);
            this.checkBoxOther.Name = "checkBoxOther";
            this.checkBoxOther.Size = new System.Drawing.Size(52, 16);
            this.checkBoxOther.TabIndex = 16;
            this.checkBoxOther.Text = "Other";
            this.checkBoxOther.UseVisualStyleBackColor = true;
            // 
            // checkBoxUser
            // 
            this.checkBoxUser.AutoSize = true;
            this.checkBoxUser.Checked = true;
            this.checkBoxUser.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUser.Location = new System.Drawing.Point(103, 15);
            this.checkBoxUser.Name = "checkBoxUser";
            this.checkBoxUser.Size = new System.Drawing.Size(48, 16);
            this.checkBoxUser.TabIndex = 15;
            this.checkBoxUser.Text = "User";
            this.checkBoxUser.UseVisualStyleBackColor = true;
            // 
            // checkBoxGroup
            // 
            this.checkBoxGroup.AutoSize = true;
            this.checkBoxGroup.Checked = true;
            this.checkBoxGroup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxGroup.Location = new System.Drawing.Point(12, 15);
            this.checkBoxGroup.Name = "checkBoxGroup";
            this.checkBoxGroup.Size = new System.Drawing.Size(54, 16);
            this.checkBoxGroup.TabIndex = 14;
            this.checkBoxGroup.Text = "Group";
            this.checkBoxGroup.UseVisualStyleBackColor = true;
            // 
            // labelCounter
            // 
            this.labelCounter.AutoSize = true;
            this.labelCounter.Location = new System.Drawing.Point(487, 88);
            this.labelCounter.Name = "labelCounter";
            this.labelCounter.Size = new System.Drawing.Size(45, 12);
            this.labelCounter.TabIndex = 24;
            this.labelCounter.Text = "Counter";
            // 
            // textBoxOutputCount
            // 
            this.textBoxOutputCount.Location = new System.Drawing.Point(562, 85);
            this.textBoxOutputCount.Name = "textBoxOutputCount";
            this.textBoxOutputCount.ReadOnly = true;
            this.textBoxOutputCount.Size = new System.Drawing.Size(77, 19);
            this.textBoxOutputCount.TabIndex = 22;
            this.textBoxOutputCount.TabStop = false;
            this.textBoxOutputCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxDomainOrMachineName2
            // 
            this.textBoxDomainOrMachineName2.Location = new System.Drawing.Point(456, 7);
            this.textBoxDomainOrMachineName2.Name = "textBoxDomainOrMachineName2";
            this.textBoxDomainOrMachineName2.ReadOnly = true;
            this.textBoxDomainOrMachineName2.Size = new System.Drawing.Size(77, 19);
            this.textBoxDomainOrMachineName2.TabIndex = 11;
            // 
            // numericUpDownMaxRow
            // 
            this.numericUpDownMaxRow.Location = new System.Drawing.Point(562, 64);
            this.numericUpDownMaxRow.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.numericUpDownMaxRow.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMaxRow.Name = "numericUpDownMaxRow";
            this.numericUpDownMaxRow.Size = new System.Drawing.Size(77, 19);
            this.numericUpDownMaxRow.TabIndex = 21;
            this.numericUpDownMaxRow.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownMaxRow.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            // 
            // labelMaxRow
            // 
            this.labelMaxRow.AutoSize = true;
            this.labelMaxRow.Location = new System.Drawing.Point(487, 66);
            this.labelMaxRow.Name = "labelMaxRow";
            this.labelMaxRow.Size = new System.Drawing.Size(48, 12);
            this.labelMaxRow.TabIndex = 20;
            this.labelMaxRow.Text = "MaxRow";
            // 
            // textBoxSearchWord
            // 
            this.textBoxSearchWord.Location = new System.Drawing.Point(217, 7);
            this.textBoxSearchWord.Name = "textBoxSearchWord";
            this.textBoxSearchWord.Size = new System.Drawing.Size(233, 19);
            this.textBoxSearchWord.TabIndex = 10;
            this.textBoxSearchWord.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxSearchWord_KeyDown);
            this.textBoxSearchWord.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSearchWord_KeyPress);
            // 
            // labelSearchWord
            // 
            this.labelSearchWord.AutoSize = true;
            this.labelSearchWord.Location = new System.Drawing.Point(5, 11);
            this.labelSearchWord.Name = "labelSearchWord";
            this.labelSearchWord.Size = new System.Drawing.Size(65, 12);
            this.labelSearchWord.TabIndex = 22;
            this.labelSearchWord.Text = "SearchWord";
            // 
            // buttonSearch
            // 
            this.buttonSearch.Location = new System.Drawing.Point(541, 6);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(75, 23);
            this.buttonSearch.TabIndex = 12;
            this.buttonSearch.Text = "Search";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // tabControlUserList
            // 
            this.tabControlUserList.Controls.Add(this.tabPageUserList_List);
            this.tabControlUserList.Controls.Add(this.tabPageUserList_Excel);
            this.tabControlUserList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlUserList.Location = new System.Drawing.Point(0, 0);
            this.tabControlUserList.Name = "tabControlUserList";
            this.tabControlUserList.SelectedIndex = 0;
            this.tabControlUserList.Size = new System.Drawing.Size(719, 369);
            this.tabControlUserList.TabIndex = 31;
            // 
            // tabPageUserList_List
            // 
            this.tabPageUserList_List.Controls.Add(this.splitContainer4);
            this.tabPageUserList_List.Location = new System.Drawing.Point(4, 22);
            this.tabPageUserList_List.Name = "tabPageUserList_List";
            this.tabPageUserList_List.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageUserList_List.Size = new System.Drawing.Size(711, 472);
            this.tabPageUserList_List.TabIndex = 0;
            this.tabPageUserList_List.Text = "List";
            this.tabPageUserList_List.UseVisualStyleBackColor = true;
            // 
            // splitContainer4
            // 
            this.splitContainer4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer4.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer4.IsSplitterFixed = true;
            this.splitContainer4.Location = new System.Drawing.Point(3, 3);
            this.splitContainer4.Name = "splitContainer4";
            this.splitContainer4.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer4.Panel1.Controls.Add(this.buttonTorvoLio_NTAccountVewer);
            this.splitContainer4.Panel2.Controls.Add(this.listViewUserList);
            this.splitContainer4.Size = new System.Drawing.Size(705, 466);
            this.splitContainer4.SplitterDistance = 30;
            this.splitContainer4.TabIndex = 0;
            this.splitContainer4.TabStop = false;
            // 
            // buttonTorvoLio_NTAccountVewer
            // 
            this.buttonTorvoLio_NTAccountVewer.Location = new System.Drawing.Point(498, 5);
            this.buttonTorvoLio_NTAccountVewer.Name = "buttonTorvoLio_NTAccountVewer";
            this.buttonTorvoLio_NTAccountVewer.Size = new System.Drawing.Size(132, 23);
            this.buttonTorvoLio_NTAccountVewer.TabIndex = 31;
            this.buttonTorvoLio_NTAccountVewer.Text = "NTAccountVewer";
            this.buttonTorvoLio_NTAccountVewer.UseVisualStyleBackColor = true;
            this.buttonTorvoLio_NTAccountVewer.Click += new System.EventHandler(this.buttonTorvoLio_NTAccountVewer_Click);
            // 
            // listViewUserList
            // 
            this.listViewUserList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewUserList.HideSelection = false;
            this.listViewUserList.Location = new System.Drawing.Point(0, 0);
            this.listViewUserList.Name = "listViewUserList";
            this.listViewUserList.Size = new System.Drawing.Size(705, 432);
            this.listViewUserList.TabIndex = 0;
            this.listViewUserList.UseCompatibleStateImageBehavior = false;
            this.listViewUserList.View = System.Windows.Forms.View.Details;
            this.listViewUserList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewUserList_ColumnClick);
            this.listViewUserList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewUserList_ItemSelectionChanged);
            this.listViewUserList.DoubleClick += new System.EventHandler(this.listViewUserList_DoubleClick);
            this.listViewUserList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewUserList_KeyDown);
            // 
            // tabPageUserList_Excel
            // 
            this.tabPageUserList_Excel.Controls.Add(this.splitContainer3);
            this.tabPageUserList_Excel.Location = new System.Drawing.Point(4, 22);
            this.tabPageUserList_Excel.Name = "tabPageUserList_Excel";
            this.tabPageUserList_Excel.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageUserList_Excel.Size = new System.Drawing.Size(711, 343);
            this.tabPageUserList_Excel.TabIndex = 1;
            this.tabPageUserList_Excel.Text = "Excel";
            this.tabPageUserList_Excel.UseVisualStyleBackColor = true;
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer3.IsSplitterFixed = true;
            this.splitContainer3.Location = new System.Drawing.Point(3, 3);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer3.Panel1.Controls.Add(this.textExcelProgress);
            this.splitContainer3.Panel1.Controls.Add(this.buttonOutputShowWorkbook);
            this.splitContainer3.Panel1.Controls.Add(this.buttonOutputSave);
            this.splitContainer3.Panel2.Controls.Add(this.tableLayoutPanelSpreadGear);
            this.splitContainer3.Size = new System.Drawing.Size(705, 337);
            this.splitContainer3.SplitterDistance = 28;
            this.splitContainer3.TabIndex = 2;
            // 
            // textExcelProgress
            // 
            this.textExcelProgress.Location = new System.Drawing.Point(197, 4);
            this.textExcelProgress.Name = "textExcelProgress";
            this.textExcelProgress.ReadOnly = true;
            this.textExcelProgress.Size = new System.Drawing.Size(575, 19);
            this.textExcelProgress.TabIndex = 34;
            // 
            // buttonOutputShowWorkbook
            // 
            this.buttonOutputShowWorkbook.Location = new System.Drawing.Point(93, 2);
            this.buttonOutputShowWorkbook.Name = "buttonOutputShowWorkbook";
            this.buttonOutputShowWorkbook.Size = new System.Drawing.Size(98, 23);
            this.buttonOutputShowWorkbook.TabIndex = 33;
            this.buttonOutputShowWorkbook.Text = "Show Workbook";
            this.buttonOutputShowWorkbook.UseVisualStyleBackColor = true;
            this.buttonOutputShowWorkbook.Click += new System.EventHandler(this.buttonOutputShowWorkbook_Click);
            // 
            // buttonOutputSave
            // 
            this.buttonOutputSave.Location = new System.Drawing.Point(15, 2);
            this.buttonOutputSave.Name = "buttonOutputSave";
            this.buttonOutputSave.Size = new System.Drawing.Size(75, 23);
            this.buttonOutputSave.TabIndex = 32;
            this.buttonOutputSave.Text = "save";
            this.buttonOutputSave.UseVisualStyleBackColor = true;
            this.buttonOutputSave.Click += new System.EventHandler(this.buttonOutputSave_Click);
            // 
            // tableLayoutPanelSpreadGear
            // 
            this.tableLayoutPanelSpreadGear.ColumnCount = 1;
            this.tableLayoutPanelSpreadGear.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelSpreadGear.Controls.Add(this.sgformulaBar, 0, 0);
            this.tableLayoutPanelSpreadGear.Controls.Add(this.sgwb, 0, 1);
            this.tableLayoutPanelSpreadGear.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelSpreadGear.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelSpreadGear.Name = "tableLayoutPanelSpreadGear";
            this.tableLayoutPanelSpreadGear.RowCount = 2;
            this.tableLayoutPanelSpreadGear.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelSpreadGear.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelSpreadGear.Size = new System.Drawing.Size(705, 305);
            this.tableLayoutPanelSpreadGear.TabIndex = 35;
            // 
            // sgformulaBar
            // 
            this.sgformulaBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgformulaBar.Location = new System.Drawing.Point(3, 3);
            this.sgformulaBar.Name = "sgformulaBar";
            this.sgformulaBar.Size = new System.Drawing.Size(699, 26);
            this.sgformulaBar.TabIndex = 0;
            this.sgformulaBar.TabStop = false;
            // 
            // sgwb
            // 
            this.sgwb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgwb.Location = new System.Drawing.Point(3, 33);
            this.sgwb.Name = "sgwb";
            this.sgwb.Size = new System.Drawing.Size(699, 325);
            this.sgwb.TabIndex = 1;
            this.sgwb.WorkbookSetState = resources.GetString("sgwb.WorkbookSetState");
            // 
            // UserList
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(721, 659);
            this.Controls.Add(this.splitContainer1);
            this.MinimumSize = new System.Drawing.Size(660, 500);
            this.Name = "UserList";
            this.Shown += new System.EventHandler(this.UserList_Shown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBoxKey.ResumeLayout(false);
            this.groupBoxKey.PerformLayout();
            this.groupBoxDomainOrLocal.ResumeLayout(false);
            this.groupBoxDomainOrLocal.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.groupBoxMatch.ResumeLayout(false);
            this.groupBoxMatch.PerformLayout();
            this.groupBoxRecurciveType.ResumeLayout(false);
            this.groupBoxRecurciveType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRecurciveAnyLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRecurciveRowEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRecurciveRowStart)).EndInit();
            this.groupBoxOutput.ResumeLayout(false);
            this.groupBoxOutput.PerformLayout();
            this.groupBoxGroupOrUser.ResumeLayout(false);
            this.groupBoxGroupOrUser.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxRow)).EndInit();
            this.tabControlUserList.ResumeLayout(false);
            this.tabPageUserList_List.ResumeLayout(false);
            this.splitContainer4.Panel1.ResumeLayout(false);
            this.splitContainer4.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).EndInit();
            this.splitContainer4.ResumeLayout(false);
            this.tabPageUserList_Excel.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel1.PerformLayout();
            this.splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this.tableLayoutPanelSpreadGear.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label labelAccountName;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.TextBox textBoxAccountName;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.ListView listViewUserList;
        private System.Windows.Forms.GroupBox groupBoxDomainOrLocal;
        private System.Windows.Forms.RadioButton radioButtonLocal;
        private System.Windows.Forms.RadioButton radioButtonDomain;
        private System.Windows.Forms.TextBox textBoxDomainOrMachineName1;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label labelApplyOnto;
        private System.Windows.Forms.ComboBox comboBoxApplyOnto;
        private System.Windows.Forms.Label labelAccessControlType;
        private System.Windows.Forms.ComboBox comboBoxAccessControlType;
        private System.Windows.Forms.Label labelMaxRow;
        private System.Windows.Forms.NumericUpDown numericUpDownMaxRow;
        private System.Windows.Forms.Label labelSearchWord;
        private System.Windows.Forms.TextBox textBoxSearchWord;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.CheckBox checkContainComputer;
        private System.Windows.Forms.TextBox textBoxDomainOrMachineName2;
        private System.Windows.Forms.TabControl tabControlUserList;
        private System.Windows.Forms.TabPage tabPageUserList_List;
        private System.Windows.Forms.TabPage tabPageUserList_Excel;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.TextBox textBoxOutputCount;
        private System.Windows.Forms.Button buttonOutputShowWorkbook;
        private System.Windows.Forms.Button buttonOutputSave;
        private SpreadsheetGear.Windows.Forms.WorkbookView sgwb;
        private System.Windows.Forms.Label labelCounter;
        private System.Windows.Forms.CheckBox checkBoxDisplayPath;
        private System.Windows.Forms.CheckBox checkBoxDisplayDetail;
        private System.Windows.Forms.GroupBox groupBoxGroupOrUser;
        private System.Windows.Forms.CheckBox checkBoxGroup;
        private System.Windows.Forms.GroupBox groupBoxOutput;
        private System.Windows.Forms.CheckBox checkBoxOther;
        private System.Windows.Forms.CheckBox checkBoxUser;
        private System.Windows.Forms.CheckBox checkBoxUserMatrix;
        private System.Windows.Forms.Button buttonSearchCancel;
        private System.Windows.Forms.TextBox textExcelProgress;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSpreadGear;
        private SpreadsheetGear.Windows.Forms.FormulaBar sgformulaBar;
        private System.Windows.Forms.CheckBox checkBoxWellKnown;
        private System.Windows.Forms.SplitContainer splitContainer4;
        private System.Windows.Forms.Button buttonTorvoLio_NTAccountVewer;
        private System.Windows.Forms.GroupBox groupBoxKey;
        private System.Windows.Forms.RadioButton radioDisplay;
        private System.Windows.Forms.RadioButton radioAccount;
        private System.Windows.Forms.GroupBox groupBoxRecurciveType;
        private System.Windows.Forms.RadioButton radioButtonRecurciveAny;
        private System.Windows.Forms.RadioButton radioButtonRecurcive1;
        private System.Windows.Forms.RadioButton radioButtonRecurcive0;
        private System.Windows.Forms.GroupBox groupBoxMatch;
        private System.Windows.Forms.RadioButton radioButtonMatchPartial;
        private System.Windows.Forms.RadioButton radioButtonMatchForward;
        private System.Windows.Forms.NumericUpDown numericUpDownRecurciveRowEnd;
        private System.Windows.Forms.NumericUpDown numericUpDownRecurciveRowStart;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelRecurciveRow;
        private System.Windows.Forms.NumericUpDown numericUpDownRecurciveAnyLevel;
        private System.Windows.Forms.Label labelFilterOU;
        private System.Windows.Forms.TextBox textBoxFilterOU;
    }
}
