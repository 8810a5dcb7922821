namespace FileAuthorityDesigner
{
    partial class LDAP_Password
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
            this.textBoxDNSDomainName_0 = new System.Windows.Forms.TextBox();
            this.RegButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.textBoxNTAccount_LongName_Fixed_0 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_Password_0 = new System.Windows.Forms.TextBox();
            this.buttonTestConnect_0 = new System.Windows.Forms.Button();
            this.textBoxDNSDomainName_1 = new System.Windows.Forms.TextBox();
            this.textBoxDNSDomainName_2 = new System.Windows.Forms.TextBox();
            this.textBoxDNSDomainName_3 = new System.Windows.Forms.TextBox();
            this.textBoxDNSDomainName_4 = new System.Windows.Forms.TextBox();
            this.textBoxDNSDomainName_5 = new System.Windows.Forms.TextBox();
            this.textBoxDNSDomainName_6 = new System.Windows.Forms.TextBox();
            this.textBoxDNSDomainName_7 = new System.Windows.Forms.TextBox();
            this.textBoxDNSDomainName_8 = new System.Windows.Forms.TextBox();
            this.textBoxDNSDomainName_9 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_LongName_Fixed_1 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_LongName_Fixed_2 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_LongName_Fixed_3 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_LongName_Fixed_4 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_LongName_Fixed_5 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_LongName_Fixed_6 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_LongName_Fixed_7 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_LongName_Fixed_8 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_LongName_Fixed_9 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_Password_1 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_Password_2 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_Password_3 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_Password_4 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_Password_5 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_Password_6 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_Password_7 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_Password_8 = new System.Windows.Forms.TextBox();
            this.textBoxNTAccount_Password_9 = new System.Windows.Forms.TextBox();
            this.buttonTestConnect_1 = new System.Windows.Forms.Button();
            this.buttonTestConnect_2 = new System.Windows.Forms.Button();
            this.buttonTestConnect_3 = new System.Windows.Forms.Button();
            this.buttonTestConnect_4 = new System.Windows.Forms.Button();
            this.buttonTestConnect_5 = new System.Windows.Forms.Button();
            this.buttonTestConnect_6 = new System.Windows.Forms.Button();
            this.buttonTestConnect_7 = new System.Windows.Forms.Button();
            this.buttonTestConnect_9 = new System.Windows.Forms.Button();
            this.buttonTestConnect_8 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxDNSDomainName_0
            // 
            this.textBoxDNSDomainName_0.Location = new System.Drawing.Point(34, 33);
            this.textBoxDNSDomainName_0.MaxLength = 128;
            this.textBoxDNSDomainName_0.Name = "textBoxDNSDomainName_0";
            this.textBoxDNSDomainName_0.Size = new System.Drawing.Size(217, 19);
            this.textBoxDNSDomainName_0.TabIndex = 0;
            // 
            // RegButton
            // 
            this.RegButton.Location = new System.Drawing.Point(227, 334);
            this.RegButton.Name = "RegButton";
            this.RegButton.Size = new System.Drawing.Size(75, 23);
            this.RegButton.TabIndex = 40;
            this.RegButton.Text = "OK";
            this.RegButton.UseVisualStyleBackColor = true;
            this.RegButton.Click += new System.EventHandler(this.RegButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Location = new System.Drawing.Point(340, 334);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 23);
            this.CancelButton.TabIndex = 41;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // textBoxNTAccount_LongName_Fixed_0
            // 
            this.textBoxNTAccount_LongName_Fixed_0.Location = new System.Drawing.Point(258, 33);
            this.textBoxNTAccount_LongName_Fixed_0.MaxLength = 128;
            this.textBoxNTAccount_LongName_Fixed_0.Name = "textBoxNTAccount_LongName_Fixed_0";
            this.textBoxNTAccount_LongName_Fixed_0.Size = new System.Drawing.Size(188, 19);
            this.textBoxNTAccount_LongName_Fixed_0.TabIndex = 1;
            // 
            // textBoxNTAccount_Password_0
            // 
            this.textBoxNTAccount_Password_0.Location = new System.Drawing.Point(455, 33);
            this.textBoxNTAccount_Password_0.MaxLength = 128;
            this.textBoxNTAccount_Password_0.Name = "textBoxNTAccount_Password_0";
            this.textBoxNTAccount_Password_0.PasswordChar = '*';
            this.textBoxNTAccount_Password_0.Size = new System.Drawing.Size(168, 19);
            this.textBoxNTAccount_Password_0.TabIndex = 2;
            // 
            // buttonTestConnect_0
            // 
            this.buttonTestConnect_0.Location = new System.Drawing.Point(641, 31);
            this.buttonTestConnect_0.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonTestConnect_0.Name = "buttonTestConnect_0";
            this.buttonTestConnect_0.Size = new System.Drawing.Size(80, 18);
            this.buttonTestConnect_0.TabIndex = 3;
            this.buttonTestConnect_0.Text = "Test Connect";
            this.buttonTestConnect_0.UseVisualStyleBackColor = true;
            this.buttonTestConnect_0.Click += new System.EventHandler(this.buttonTestConnect_0_Click);
            // 
            // textBoxDNSDomainName_1
            // 
            this.textBoxDNSDomainName_1.Location = new System.Drawing.Point(34, 62);
            this.textBoxDNSDomainName_1.MaxLength = 128;
            this.textBoxDNSDomainName_1.Name = "textBoxDNSDomainName_1";
            this.textBoxDNSDomainName_1.Size = new System.Drawing.Size(217, 19);
            this.textBoxDNSDomainName_1.TabIndex = 4;
            // 
            // textBoxDNSDomainName_2
            // 
            this.textBoxDNSDomainName_2.Location = new System.Drawing.Point(34, 92);
            this.textBoxDNSDomainName_2.MaxLength = 128;
            this.textBoxDNSDomainName_2.Name = "textBoxDNSDomainName_2";
            this.textBoxDNSDomainName_2.Size = new System.Drawing.Size(217, 19);
            this.textBoxDNSDomainName_2.TabIndex = 8;
            // 
            // textBoxDNSDomainName_3
            // 
            this.textBoxDNSDomainName_3.Location = new System.Drawing.Point(34, 123);
            this.textBoxDNSDomainName_3.MaxLength = 128;
            this.textBoxDNSDomainName_3.Name = "textBoxDNSDomainName_3";
            this.textBoxDNSDomainName_3.Size = new System.Drawing.Size(217, 19);
            this.textBoxDNSDomainName_3.TabIndex = 12;
            // 
            // textBoxDNSDomainName_4
            // 
            this.textBoxDNSDomainName_4.Location = new System.Drawing.Point(34, 154);
            this.textBoxDNSDomainName_4.MaxLength = 128;
            this.textBoxDNSDomainName_4.Name = "textBoxDNSDomainName_4";
            this.textBoxDNSDomainName_4.Size = new System.Drawing.Size(217, 19);
            this.textBoxDNSDomainName_4.TabIndex = 16;
            // 
            // textBoxDNSDomainName_5
            // 
            this.textBoxDNSDomainName_5.Location = new System.Drawing.Point(34, 182);
            this.textBoxDNSDomainName_5.MaxLength = 128;
            this.textBoxDNSDomainName_5.Name = "textBoxDNSDomainName_5";
            this.textBoxDNSDomainName_5.Size = new System.Drawing.Size(217, 19);
            this.textBoxDNSDomainName_5.TabIndex = 20;
            // 
            // textBoxDNSDomainName_6
            // 
            this.textBoxDNSDomainName_6.Location = new System.Drawing.Point(34, 211);
            this.textBoxDNSDomainName_6.MaxLength = 128;
            this.textBoxDNSDomainName_6.Name = "textBoxDNSDomainName_6";
            this.textBoxDNSDomainName_6.Size = new System.Drawing.Size(217, 19);
            this.textBoxDNSDomainName_6.TabIndex = 24;
            // 
            // textBoxDNSDomainName_7
            // 
            this.textBoxDNSDomainName_7.Location = new System.Drawing.Point(34, 241);
            this.textBoxDNSDomainName_7.MaxLength = 128;
            this.textBoxDNSDomainName_7.Name = "textBoxDNSDomainName_7";
            this.textBoxDNSDomainName_7.Size = new System.Drawing.Size(217, 19);
            this.textBoxDNSDomainName_7.TabIndex = 28;
            // 
            // textBoxDNSDomainName_8
            // 
            this.textBoxDNSDomainName_8.Location = new System.Drawing.Point(34, 270);
            this.textBoxDNSDomainName_8.MaxLength = 128;
            this.textBoxDNSDomainName_8.Name = "textBoxDNSDomainName_8";
            this.textBoxDNSDomainName_8.Size = new System.Drawing.Size(217, 19);
            this.textBoxDNSDomainName_8.TabIndex = 32;
            // 
            // textBoxDNSDomainName_9
            // 
            this.textBoxDNSDomainName_9.Location = new System.Drawing.Point(34, 299);
            this.textBoxDNSDomainName_9.MaxLength = 128;
            this.textBoxDNSDomainName_9.Name = "textBoxDNSDomainName_9";
            this.textBoxDNSDomainName_9.Size = new System.Drawing.Size(217, 19);
            this.textBoxDNSDomainName_9.TabIndex = 36;
            // 
            // textBoxNTAccount_LongName_Fixed_1
            // 
            this.textBoxNTAccount_LongName_Fixed_1.Location = new System.Drawing.Point(258, 62);
            this.textBoxNTAccount_LongName_Fixed_1.MaxLength = 128;
            this.textBoxNTAccount_LongName_Fixed_1.Name = "textBoxNTAccount_LongName_Fixed_1";
            this.textBoxNTAccount_LongName_Fixed_1.Size = new System.Drawing.Size(188, 19);
            this.textBoxNTAccount_LongName_Fixed_1.TabIndex = 5;
            // 
            // textBoxNTAccount_LongName_Fixed_2
            // 
            this.textBoxNTAccount_LongName_Fixed_2.Location = new System.Drawing.Point(258, 92);
            this.textBoxNTAccount_LongName_Fixed_2.MaxLength = 128;
            this.textBoxNTAccount_LongName_Fixed_2.Name = "textBoxNTAccount_LongName_Fixed_2";
            this.textBoxNTAccount_LongName_Fixed_2.Size = new System.Drawing.Size(188, 19);
            this.textBoxNTAccount_LongName_Fixed_2.TabIndex = 9;
            // 
            // textBoxNTAccount_LongName_Fixed_3
            // 
            this.textBoxNTAccount_LongName_Fixed_3.Location = new System.Drawing.Point(258, 123);
            this.textBoxNTAccount_LongName_Fixed_3.MaxLength = 128;
            this.textBoxNTAccount_LongName_Fixed_3.Name = "textBoxNTAccount_LongName_Fixed_3";
            this.textBoxNTAccount_LongName_Fixed_3.Size = new System.Drawing.Size(188, 19);
            this.textBoxNTAccount_LongName_Fixed_3.TabIndex = 13;
            // 
            // textBoxNTAccount_LongName_Fixed_4
            // 
            this.textBoxNTAccount_LongName_Fixed_4.Location = new System.Drawing.Point(258, 154);
            this.textBoxNTAccount_LongName_Fixed_4.MaxLength = 128;
            this.textBoxNTAccount_LongName_Fixed_4.Name = "textBoxNTAccount_LongName_Fixed_4";
            this.textBoxNTAccount_LongName_Fixed_4.Size = new System.Drawing.Size(188, 19);
            this.textBoxNTAccount_LongName_Fixed_4.TabIndex = 17;
            // 
            // textBoxNTAccount_LongName_Fixed_5
            // 
            this.textBoxNTAccount_LongName_Fixed_5.Location = new System.Drawing.Point(258, 182);
            this.textBoxNTAccount_LongName_Fixed_5.MaxLength = 128;
            this.textBoxNTAccount_LongName_Fixed_5.Name = "textBoxNTAccount_LongName_Fixed_5";
            this.textBoxNTAccount_LongName_Fixed_5.Size = new System.Drawing.Size(188, 19);
            this.textBoxNTAccount_LongName_Fixed_5.TabIndex = 21;
            // 
            // textBoxNTAccount_LongName_Fixed_6
            // 
            this.textBoxNTAccount_LongName_Fixed_6.Location = new System.Drawing.Point(258, 211);
            this.textBoxNTAccount_LongName_Fixed_6.MaxLength = 128;
            this.textBoxNTAccount_LongName_Fixed_6.Name = "textBoxNTAccount_LongName_Fixed_6";
            this.textBoxNTAccount_LongName_Fixed_6.Size = new System.Drawing.Size(188, 19);
            this.textBoxNTAccount_LongName_Fixed_6.TabIndex = 25;
            // 
            // textBoxNTAccount_LongName_Fixed_7
            // 
            this.textBoxNTAccount_LongName_Fixed_7.Location = new System.Drawing.Point(258, 241);
            this.textBoxNTAccount_LongName_Fixed_7.MaxLength = 128;
            this.textBoxNTAccount_LongName_Fixed_7.Name = "textBoxNTAccount_LongName_Fixed_7";
            this.textBoxNTAccount_LongName_Fixed_7.Size = new System.Drawing.Size(188, 19);
            this.textBoxNTAccount_LongName_Fixed_7.TabIndex = 29;
            // 
            // textBoxNTAccount_LongName_Fixed_8
            // 
            this.textBoxNTAccount_LongName_Fixed_8.Location = new System.Drawing.Point(258, 270);
            this.textBoxNTAccount_LongName_Fixed_8.MaxLength = 128;
            this.textBoxNTAccount_LongName_Fixed_8.Name = "textBoxNTAccount_LongName_Fixed_8";
            this.textBoxNTAccount_LongName_Fixed_8.Size = new System.Drawing.Size(188, 19);
            this.textBoxNTAccount_LongName_Fixed_8.TabIndex = 33;
            // 
            // textBoxNTAccount_LongName_Fixed_9
            // 
            this.textBoxNTAccount_LongName_Fixed_9.Location = new System.Drawing.Point(258, 299);
            this.textBoxNTAccount_LongName_Fixed_9.MaxLength = 128;
            this.textBoxNTAccount_LongName_Fixed_9.Name = "textBoxNTAccount_LongName_Fixed_9";
            this.textBoxNTAccount_LongName_Fixed_9.Size = new System.Drawing.Size(188, 19);
            this.textBoxNTAccount_LongName_Fixed_9.TabIndex = 37;
            // 
            // textBoxNTAccount_Password_1
            // 
            this.textBoxNTAccount_Password_1.Location = new System.Drawing.Point(455, 62);
            this.textBoxNTAccount_Password_1.MaxLength = 128;
            this.textBoxNTAccount_Password_1.Name = "textBoxNTAccount_Password_1";
            this.textBoxNTAccount_Password_1.PasswordChar = '*';
            this.textBoxNTAccount_Password_1.Size = new System.Drawing.Size(168, 19);
            this.textBoxNTAccount_Password_1.TabIndex = 6;
            // 
            // textBoxNTAccount_Password_2
            // 
            this.textBoxNTAccount_Password_2.Location = new System.Drawing.Point(455, 92);
            this.textBoxNTAccount_Password_2.MaxLength = 128;
            this.textBoxNTAccount_Password_2.Name = "textBoxNTAccount_Password_2";
            this.textBoxNTAccount_Password_2.PasswordChar = '*';
            this.textBoxNTAccount_Password_2.Size = new System.Drawing.Size(168, 19);
            this.textBoxNTAccount_Password_2.TabIndex = 10;
            // 
            // textBoxNTAccount_Password_3
            // 
            this.textBoxNTAccount_Password_3.Location = new System.Drawing.Point(455, 123);
            this.textBoxNTAccount_Password_3.MaxLength = 128;
            this.textBoxNTAccount_Password_3.Name = "textBoxNTAccount_Password_3";
            this.textBoxNTAccount_Password_3.PasswordChar = '*';
            this.textBoxNTAccount_Password_3.Size = new System.Drawing.Size(168, 19);
            this.textBoxNTAccount_Password_3.TabIndex = 14;
            // 
            // textBoxNTAccount_Password_4
            // 
            this.textBoxNTAccount_Password_4.Location = new System.Drawing.Point(455, 154);
            this.textBoxNTAccount_Password_4.MaxLength = 128;
            this.textBoxNTAccount_Password_4.Name = "textBoxNTAccount_Password_4";
            this.textBoxNTAccount_Password_4.PasswordChar = '*';
            this.textBoxNTAccount_Password_4.Size = new System.Drawing.Size(168, 19);
            this.textBoxNTAccount_Password_4.TabIndex = 18;
            // 
            // textBoxNTAccount_Password_5
            // 
            this.textBoxNTAccount_Password_5.Location = new System.Drawing.Point(455, 182);
            this.textBoxNTAccount_Password_5.MaxLength = 128;
            this.textBoxNTAccount_Password_5.Name = "textBoxNTAccount_Password_5";
            this.textBoxNTAccount_Password_5.PasswordChar = '*';
            this.textBoxNTAccount_Password_5.Size = new System.Drawing.Size(168, 19);
            this.textBoxNTAccount_Password_5.TabIndex = 22;
            // 
            // textBoxNTAccount_Password_6
            // 
            this.textBoxNTAccount_Password_6.Location = new System.Drawing.Point(455, 211);
            this.textBoxNTAccount_Password_6.MaxLength = 128;
            this.textBoxNTAccount_Password_6.Name = "textBoxNTAccount_Password_6";
            this.textBoxNTAccount_Password_6.PasswordChar = '*';
            this.textBoxNTAccount_Password_6.Size = new System.Drawing.Size(168, 19);
            this.textBoxNTAccount_Password_6.TabIndex = 26;
            // 
            // textBoxNTAccount_Password_7
            // 
            this.textBoxNTAccount_Password_7.Location = new System.Drawing.Point(455, 241);
            this.textBoxNTAccount_Password_7.MaxLength = 128;
            this.textBoxNTAccount_Password_7.Name = "textBoxNTAccount_Password_7";
            this.textBoxNTAccount_Password_7.PasswordChar = '*';
            this.textBoxNTAccount_Password_7.Size = new System.Drawing.Size(168, 19);
            this.textBoxNTAccount_Password_7.TabIndex = 30;
            // 
            // textBoxNTAccount_Password_8
            // 
            this.textBoxNTAccount_Password_8.Location = new System.Drawing.Point(455, 270);
            this.textBoxNTAccount_Password_8.MaxLength = 128;
            this.textBoxNTAccount_Password_8.Name = "textBoxNTAccount_Password_8";
            this.textBoxNTAccount_Password_8.PasswordChar = '*';
            this.textBoxNTAccount_Password_8.Size = new System.Drawing.Size(168, 19);
            this.textBoxNTAccount_Password_8.TabIndex = 34;
            // 
            // textBoxNTAccount_Password_9
            // 
            this.textBoxNTAccount_Password_9.Location = new System.Drawing.Point(455, 299);
            this.textBoxNTAccount_Password_9.MaxLength = 128;
            this.textBoxNTAccount_Password_9.Name = "textBoxNTAccount_Password_9";
            this.textBoxNTAccount_Password_9.PasswordChar = '*';
            this.textBoxNTAccount_Password_9.Size = new System.Drawing.Size(168, 19);
            this.textBoxNTAccount_Password_9.TabIndex = 38;
            // 
            // buttonTestConnect_1
            // 
            this.buttonTestConnect_1.Location = new System.Drawing.Point(640, 61);
            this.buttonTestConnect_1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonTestConnect_1.Name = "buttonTestConnect_1";
            this.buttonTestConnect_1.Size = new System.Drawing.Size(80, 18);
            this.buttonTestConnect_1.TabIndex = 7;
            this.buttonTestConnect_1.Text = "Test Connect";
            this.buttonTestConnect_1.UseVisualStyleBackColor = true;
            this.buttonTestConnect_1.Click += new System.EventHandler(this.buttonTestConnect_1_Click);
            // 
            // buttonTestConnect_2
            // 
            this.buttonTestConnect_2.Location = new System.Drawing.Point(640, 90);
            this.buttonTestConnect_2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonTestConnect_2.Name = "buttonTestConnect_2";
            this.buttonTestConnect_2.Size = new System.Drawing.Size(80, 18);
            this.buttonTestConnect_2.TabIndex = 11;
            this.buttonTestConnect_2.Text = "Test Connect";
            this.buttonTestConnect_2.UseVisualStyleBackColor = true;
            this.buttonTestConnect_2.Click += new System.EventHandler(this.buttonTestConnect_2_Click);
            // 
            // buttonTestConnect_3
            // 
            this.buttonTestConnect_3.Location = new System.Drawing.Point(640, 122);
            this.buttonTestConnect_3.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonTestConnect_3.Name = "buttonTestConnect_3";
            this.buttonTestConnect_3.Size = new System.Drawing.Size(80, 18);
            this.buttonTestConnect_3.TabIndex = 15;
            this.buttonTestConnect_3.Text = "Test Connect";
            this.buttonTestConnect_3.UseVisualStyleBackColor = true;
            this.buttonTestConnect_3.Click += new System.EventHandler(this.buttonTestConnect_3_Click);
            // 
            // buttonTestConnect_4
            // 
            this.buttonTestConnect_4.Location = new System.Drawing.Point(640, 150);
            this.buttonTestConnect_4.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonTestConnect_4.Name = "buttonTestConnect_4";
            this.buttonTestConnect_4.Size = new System.Drawing.Size(80, 18);
            this.buttonTestConnect_4.TabIndex = 19;
            this.buttonTestConnect_4.Text = "Test Connect";
            this.buttonTestConnect_4.UseVisualStyleBackColor = true;
            this.buttonTestConnect_4.Click += new System.EventHandler(this.buttonTestConnect_4_Click);
            // 
            // buttonTestConnect_5
            // 
            this.buttonTestConnect_5.Location = new System.Drawing.Point(640, 181);
            this.buttonTestConnect_5.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonTestConnect_5.Name = "buttonTestConnect_5";
            this.buttonTestConnect_5.Size = new System.Drawing.Size(80, 18);
            this.buttonTestConnect_5.TabIndex = 23;
            this.buttonTestConnect_5.Text = "Test Connect";
            this.buttonTestConnect_5.UseVisualStyleBackColor = true;
            this.buttonTestConnect_5.Click += new System.EventHandler(this.buttonTestConnect_5_Click);
            // 
            // buttonTestConnect_6
            // 
            this.buttonTestConnect_6.Location = new System.Drawing.Point(640, 210);
            this.buttonTestConnect_6.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonTestConnect_6.Name = "buttonTestConnect_6";
            this.buttonTestConnect_6.Size = new System.Drawing.Size(80, 18);
            this.buttonTestConnect_6.TabIndex = 27;
            this.buttonTestConnect_6.Text = "Test Connect";
            this.buttonTestConnect_6.UseVisualStyleBackColor = true;
            this.buttonTestConnect_6.Click += new System.EventHandler(this.buttonTestConnect_6_Click);
            // 
            // buttonTestConnect_7
            // 
            this.buttonTestConnect_7.Location = new System.Drawing.Point(641, 239);
            this.buttonTestConnect_7.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonTestConnect_7.Name = "buttonTestConnect_7";
            this.buttonTestConnect_7.Size = new System.Drawing.Size(80, 18);
            this.buttonTestConnect_7.TabIndex = 31;
            this.buttonTestConnect_7.Text = "Test Connect";
            this.buttonTestConnect_7.UseVisualStyleBackColor = true;
            this.buttonTestConnect_7.Click += new System.EventHandler(this.buttonTestConnect_7_Click);
            // 
            // buttonTestConnect_9
            // 
            this.buttonTestConnect_9.Location = new System.Drawing.Point(640, 298);
            this.buttonTestConnect_9.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonTestConnect_9.Name = "buttonTestConnect_9";
            this.buttonTestConnect_9.Size = new System.Drawing.Size(80, 18);
            this.buttonTestConnect_9.TabIndex = 39;
            this.buttonTestConnect_9.Text = "Test Connect";
            this.buttonTestConnect_9.UseVisualStyleBackColor = true;
            this.buttonTestConnect_9.Click += new System.EventHandler(this.buttonTestConnect_9_Click);
            // 
            // buttonTestConnect_8
            // 
            this.buttonTestConnect_8.Location = new System.Drawing.Point(640, 269);
            this.buttonTestConnect_8.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonTestConnect_8.Name = "buttonTestConnect_8";
            this.buttonTestConnect_8.Size = new System.Drawing.Size(80, 18);
            this.buttonTestConnect_8.TabIndex = 35;
            this.buttonTestConnect_8.Text = "Test Connect";
            this.buttonTestConnect_8.UseVisualStyleBackColor = true;
            this.buttonTestConnect_8.Click += new System.EventHandler(this.buttonTestConnect_8_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(34, 14);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(217, 13);
            this.label1.TabIndex = 42;
            this.label1.Text = "DNS Domain Name (e.g. exsampl.com)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(259, 14);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(140, 13);
            this.label2.TabIndex = 43;
            this.label2.Text = "User ID (e.g. moon\\abc)";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(456, 14);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(167, 13);
            this.label3.TabIndex = 44;
            this.label3.Text = "Password (e.g. Password123)";
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new System.Drawing.Point(9, 370);
            this.labelDescription.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(675, 65);
            this.labelDescription.TabIndex = 45;
            this.labelDescription.Text = "ADへのアクセス権限を設定します。\r\n例：PCが、\"vega.local\"ドメインにログインしていて、  \"moon.local\" のADへのアクセス権限がない場合に、以下のように設定します。\r\n- DNS Domain Name : moon.local\r\n- User ID: moon\\abc   ※こちらでもよい：moon.local\\abc\r\n- Password: Password123";
            // 
            // LDAP_Password
            // 
            this.AcceptButton = this.RegButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(763, 450);
            this.ControlBox = false;
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonTestConnect_8);
            this.Controls.Add(this.buttonTestConnect_9);
            this.Controls.Add(this.buttonTestConnect_7);
            this.Controls.Add(this.buttonTestConnect_6);
            this.Controls.Add(this.buttonTestConnect_5);
            this.Controls.Add(this.buttonTestConnect_4);
            this.Controls.Add(this.buttonTestConnect_3);
            this.Controls.Add(this.buttonTestConnect_2);
            this.Controls.Add(this.buttonTestConnect_1);
            this.Controls.Add(this.textBoxNTAccount_Password_9);
            this.Controls.Add(this.textBoxNTAccount_Password_8);
            this.Controls.Add(this.textBoxNTAccount_Password_7);
            this.Controls.Add(this.textBoxNTAccount_Password_6);
            this.Controls.Add(this.textBoxNTAccount_Password_5);
            this.Controls.Add(this.textBoxNTAccount_Password_4);
            this.Controls.Add(this.textBoxNTAccount_Password_3);
            this.Controls.Add(this.textBoxNTAccount_Password_2);
            this.Controls.Add(this.textBoxNTAccount_Password_1);
            this.Controls.Add(this.textBoxNTAccount_LongName_Fixed_9);
            this.Controls.Add(this.textBoxNTAccount_LongName_Fixed_8);
            this.Controls.Add(this.textBoxNTAccount_LongName_Fixed_7);
            this.Controls.Add(this.textBoxNTAccount_LongName_Fixed_6);
            this.Controls.Add(this.textBoxNTAccount_LongName_Fixed_5);
            this.Controls.Add(this.textBoxNTAccount_LongName_Fixed_4);
            this.Controls.Add(this.textBoxNTAccount_LongName_Fixed_3);
            this.Controls.Add(this.textBoxNTAccount_LongName_Fixed_2);
            this.Controls.Add(this.textBoxNTAccount_LongName_Fixed_1);
            this.Controls.Add(this.textBoxDNSDomainName_9);
            this.Controls.Add(this.textBoxDNSDomainName_8);
            this.Controls.Add(this.textBoxDNSDomainName_7);
            this.Controls.Add(this.textBoxDNSDomainName_6);
            this.Controls.Add(this.textBoxDNSDomainName_5);
            this.Controls.Add(this.textBoxDNSDomainName_4);
            this.Controls.Add(this.textBoxDNSDomainName_3);
            this.Controls.Add(this.textBoxDNSDomainName_2);
            this.Controls.Add(this.textBoxDNSDomainName_1);
            this.Controls.Add(this.buttonTestConnect_0);
            this.Controls.Add(this.textBoxNTAccount_Password_0);
            this.Controls.Add(this.textBoxNTAccount_LongName_Fixed_0);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.RegButton);
            this.Controls.Add(this.textBoxDNSDomainName_0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LDAP_Password";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Registration of a LDAP Password";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox textBoxDNSDomainName_0;
        private System.Windows.Forms.Button RegButton;
        private new System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.TextBox textBoxNTAccount_LongName_Fixed_0;
        private System.Windows.Forms.TextBox textBoxNTAccount_Password_0;
        private System.Windows.Forms.Button buttonTestConnect_0;
        private System.Windows.Forms.TextBox textBoxDNSDomainName_1;
        private System.Windows.Forms.TextBox textBoxDNSDomainName_2;
        private System.Windows.Forms.TextBox textBoxDNSDomainName_3;
        private System.Windows.Forms.TextBox textBoxDNSDomainName_4;
        private System.Windows.Forms.TextBox textBoxDNSDomainName_5;
        private System.Windows.Forms.TextBox textBoxDNSDomainName_6;
        private System.Windows.Forms.TextBox textBoxDNSDomainName_7;
        private System.Windows.Forms.TextBox textBoxDNSDomainName_8;
        private System.Windows.Forms.TextBox textBoxDNSDomainName_9;
        private System.Windows.Forms.TextBox textBoxNTAccount_LongName_Fixed_1;
        private System.Windows.Forms.TextBox textBoxNTAccount_LongName_Fixed_2;
        private System.Windows.Forms.TextBox textBoxNTAccount_LongName_Fixed_3;
        private System.Windows.Forms.TextBox textBoxNTAccount_LongName_Fixed_4;
        private System.Windows.Forms.TextBox textBoxNTAccount_LongName_Fixed_5;
        private System.Windows.Forms.TextBox textBoxNTAccount_LongName_Fixed_6;
        private System.Windows.Forms.TextBox textBoxNTAccount_LongName_Fixed_7;
        private System.Windows.Forms.TextBox textBoxNTAccount_LongName_Fixed_8;
        private System.Windows.Forms.TextBox textBoxNTAccount_LongName_Fixed_9;
        private System.Windows.Forms.TextBox textBoxNTAccount_Password_1;
        private System.Windows.Forms.TextBox textBoxNTAccount_Password_2;
        private System.Windows.Forms.TextBox textBoxNTAccount_Password_3;
        private System.Windows.Forms.TextBox textBoxNTAccount_Password_4;
        private System.Windows.Forms.TextBox textBoxNTAccount_Password_5;
        private System.Windows.Forms.TextBox textBoxNTAccount_Password_6;
        private System.Windows.Forms.TextBox textBoxNTAccount_Password_7;
        private System.Windows.Forms.TextBox textBoxNTAccount_Password_8;
        private System.Windows.Forms.TextBox textBoxNTAccount_Password_9;
        private System.Windows.Forms.Button buttonTestConnect_1;
        private System.Windows.Forms.Button buttonTestConnect_2;
        private System.Windows.Forms.Button buttonTestConnect_3;
        private System.Windows.Forms.Button buttonTestConnect_4;
        private System.Windows.Forms.Button buttonTestConnect_5;
        private System.Windows.Forms.Button buttonTestConnect_6;
        private System.Windows.Forms.Button buttonTestConnect_7;
        private System.Windows.Forms.Button buttonTestConnect_9;
        private System.Windows.Forms.Button buttonTestConnect_8;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelDescription;
    }
}
