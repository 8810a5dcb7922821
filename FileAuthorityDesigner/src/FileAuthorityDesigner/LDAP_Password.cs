/*
 * Edits the per-domain directory credentials kept in FADConfig.fadConval.LDAPPasswords through a
 * fixed grid of ten rows. Each row has a domain box, a user box, a masked password box and a test
 * button. The constructor builds and localizes the form, resizes it for the description text,
 * registers the rows in m_LDAPPassword_Textboxs in row order, then fills them from the stored
 * entries. OK rebuilds the stored list from the rows, encrypted, and passes it to
 * LdapPasswordStore.Apply, while Cancel leaves the configuration untouched. A test button binds
 * with its row's current, unsaved text.
 */
namespace FileAuthorityDesigner {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using FileAuthorityDesigner.Lib;
    using FileAuthorityDesigner.Lib.UI;

    /// <summary>
    /// パスワード入力画面。
    /// </summary>  
    public class LDAP_Password : Form {
        /// <summary>
        /// Holds the three text boxes of one row so that a single list index reaches all of them.
        /// </summary>
        private struct STRUCT_LDAPPassword_Textbox {
            public TextBox      textBoxDNSDomainName;
            public TextBox      textBoxNTAccount_LongName_Fixed;
            public TextBox      textBoxNTAccount_Password;
        }
        /// <summary>
        /// Row table filled in the constructor in order 0 to 9, so an index here is the row number
        /// used by the test buttons, the loading loop and the button alignment loop; it always
        /// holds exactly ten rows.
        /// </summary>
        private List<STRUCT_LDAPPassword_Textbox>  m_LDAPPassword_Textboxs = new List<STRUCT_LDAPPassword_Textbox>();
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox textBoxDNSDomainName_0;
        private System.Windows.Forms.Button RegButton;
        private System.Windows.Forms.Button buttonCancel;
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

        /// <summary>
        /// The order of steps matters: controls must exist before captions and sizes are set, and
        /// rows must be registered before the button alignment and the data loading index into the
        /// row table.
        /// </summary>
        public LDAP_Password() {
            InitializeComponent();
            this.ShowIcon = false;
            // Captions come from the message catalog at run time, so the texts set in
            // InitializeComponent only show when nothing replaces them.
            this.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001301_LDAPPassword_Title);
            RegButton.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001009_OK);
            buttonCancel.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000000402_CANCEL);
            labelDescription.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001305_LDAPPassword_Description);
            
            // 説明ラベル(論理文: 右端はみ出し対策)
            labelDescription.AutoSize = true;                                                           // AutoSize有効化
            // A height of 0 in MaximumSize leaves the height unlimited, so the label wraps within
            // the width left of a 12-pixel right margin. With the designer values, 763 − 9 − 12
            // gives 742 pixels.
            labelDescription.MaximumSize = new Size(this.ClientSize.Width - labelDescription.Left -12,0); // 右端はみ出し防止の幅制限まで自動調整
            // The client height needed to show the whole description plus a 12-pixel bottom
            // margin. With the designer values, 370 + 65 + 12 gives 447.
            int intClientSize_HeightNeed = (labelDescription.Top + labelDescription.PreferredSize.Height) + 12; // 説明文字列を表示するのに必要なClientSize.Height

            // FORM高さの再調整
            if (this.ClientSize.Height < intClientSize_HeightNeed) {
                // Height includes the caption and borders, so adding the client-area shortfall to
                // Height raises ClientSize by that same amount. The form only grows here and never
                // shrinks.
                this.Height += (intClientSize_HeightNeed - this.ClientSize.Height);
            }

            buttonTestConnect_0.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_1.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_2.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_3.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_4.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_5.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_6.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_7.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_8.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_9.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);

            // Registration order sets the row indices: the n-th call becomes row n and must match
            // buttonTestConnect_n and its handler's argument.
            AddLDAPPassword_Buttons(textBoxDNSDomainName_0, textBoxNTAccount_LongName_Fixed_0, textBoxNTAccount_Password_0);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_1, textBoxNTAccount_LongName_Fixed_1, textBoxNTAccount_Password_1);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_2, textBoxNTAccount_LongName_Fixed_2, textBoxNTAccount_Password_2);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_3, textBoxNTAccount_LongName_Fixed_3, textBoxNTAccount_Password_3);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_4, textBoxNTAccount_LongName_Fixed_4, textBoxNTAccount_Password_4);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_5, textBoxNTAccount_LongName_Fixed_5, textBoxNTAccount_Password_5);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_6, textBoxNTAccount_LongName_Fixed_6, textBoxNTAccount_Password_6);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_7, textBoxNTAccount_LongName_Fixed_7, textBoxNTAccount_Password_7);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_8, textBoxNTAccount_LongName_Fixed_8, textBoxNTAccount_Password_8);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_9, textBoxNTAccount_LongName_Fixed_9, textBoxNTAccount_Password_9);

            label1.Text = FileAuthorityDesigner.Lib.Messages.Message(10274);
            label2.Text = FileAuthorityDesigner.Lib.Messages.Message(10275);
            label3.Text = FileAuthorityDesigner.Lib.Messages.Message(10276);

            // The button alignment and the final height check below run after this call, so they
            // work on whatever layout it leaves.
            UIStyle.ApplyToDialog(this, RegButton);
            // 接続テストボタンの高さをパスワード入力欄と揃える(InitializeComponentでは各ボタンのTop/Heightが微妙に異なっていた)
            Button[]    buttons     = new Button[] {buttonTestConnect_0, buttonTestConnect_1, buttonTestConnect_2, buttonTestConnect_3, buttonTestConnect_4, buttonTestConnect_5, buttonTestConnect_6, buttonTestConnect_7, buttonTestConnect_8, buttonTestConnect_9};
            // The buttons array is in row order, so buttons[i] pairs with row i. Each button keeps
            // its Left and Width but takes the Top and Height of its row's password box. With the
            // designer values, row 0 moves from Top 31, Height 18 to Top 33, Height 19.
            for (int i = 0; i <buttons.Length ; i++) {
                Button              b = buttons[i];
                TextBox             t = m_LDAPPassword_Textboxs[i].textBoxNTAccount_Password;
                b.Bounds    = new Rectangle(b.Left ,t.Top, b.Width, t.Height);
            }
            // 説明ラベル位置調整([取消]ボタンとかぶらないように)
            int intRegButton_Top = labelDescription.Bottom + 12;
            // Grows the client area only when the description's bottom plus a 12-pixel margin lies
            // below it; a larger form is left as it is.
            if (ClientSize.Height <intRegButton_Top) {
                UIStyle.SetDialogClientSize(this, new Size(ClientSize.Width, intRegButton_Top));
            }

            //-------------------
            // 入力データ表示
            //-------------------
            int     i2 = 0;
            // Stored entries fill rows in list order from row 0, so the list must hold at most ten
            // entries. Rows past the last entry keep their empty designer text. The stored
            // password is decrypted for display, which reverses what RegButton_Click does with
            // Protect.
            foreach ( LdapPasswordEntry p in FADConfig.fadConval.LDAPPasswords) {
                LdapPasswordEntry   lp = p;
                m_LDAPPassword_Textboxs[i2].textBoxDNSDomainName.Text = lp.strDNSDomainName.value;
                m_LDAPPassword_Textboxs[i2].textBoxNTAccount_LongName_Fixed.Text = lp.strNTAccount_LongName_Fixed.value;
                m_LDAPPassword_Textboxs[i2].textBoxNTAccount_Password.Text = LdapPasswordStore.Unprotect(lp.strNTAccount_Password.value);
                i2++;
                      }
        }

        /// <summary>
        /// 入力欄の組を一覧に登録する。
        /// </summary>
        /// <param name="textBoxDNSDomainName">DNSドメイン名入力欄。</param>
        /// <param name="textBoxNTAccount_LongName_Fixed">ユーザーID入力欄。</param>
        /// <param name="textBoxNTAccount_Password">パスワード入力欄。</param>
        private void AddLDAPPassword_Buttons(TextBox textBoxDNSDomainName,TextBox textBoxNTAccount_LongName_Fixed,TextBox textBoxNTAccount_Password) {
            STRUCT_LDAPPassword_Textbox strctTextbox = new STRUCT_LDAPPassword_Textbox();
            strctTextbox.textBoxDNSDomainName = textBoxDNSDomainName;
            strctTextbox.textBoxNTAccount_LongName_Fixed = textBoxNTAccount_LongName_Fixed;
            strctTextbox.textBoxNTAccount_Password = textBoxNTAccount_Password;

            // 配列に格納
            this.m_LDAPPassword_Textboxs.Add(strctTextbox);
        }

        /// <summary>
        /// ボタンOKクリックイベント。
        /// </summary>
        /// <param name="sender">イベントソース。</param>
        /// <param name="e">イベント引数。</param>
        private void RegButton_Click(object sender, System.EventArgs e) {
            // DialogResult is set before the configuration is rewritten, and Close at the end
            // finishes the dialog with OK.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            // v is the configuration's own list object, so Clear empties the stored entries in
            // place before they are rebuilt from the rows.
            List<LdapPasswordEntry> v = FADConfig.fadConval.LDAPPasswords;
            v.Clear();

            foreach (STRUCT_LDAPPassword_Textbox tb in this.m_LDAPPassword_Textboxs) {
                // A row counts only when its domain box is non-empty; user and password text in a
                // row without a domain is dropped. Rows are compacted: with rows 0 and 2 filled,
                // the entries come out as 0 and 1 and reload into rows 0 and 1.
                if (tb.textBoxDNSDomainName.Text != "") {
                    LdapPasswordEntry p = new LdapPasswordEntry();
                    p.strDNSDomainName.value = tb.textBoxDNSDomainName.Text;
                    p.strNTAccount_LongName_Fixed.value = tb.textBoxNTAccount_LongName_Fixed.Text;
                    // The password is stored only in protected form, and the constructor reverses
                    // it with LdapPasswordStore.Unprotect, so changing one side means changing the
                    // other.
                    p.strNTAccount_Password.value = LdapPasswordStore.Protect(tb.textBoxNTAccount_Password.Text);
                   
                    v.Add(p);
                }
            }

            // v is the same list that was read, so this assignment keeps the same object; Apply
            // then receives the freshly rebuilt entries.
            FADConfig.fadConval.LDAPPasswords = v;
            LdapPasswordStore.Apply(FADConfig.fadConval.LDAPPasswords);
            this.Close();

        }

        /// <summary>
        /// ボタンキャンセルクリックイベント。
        /// </summary>
        /// <param name="sender">イベントソース。</param>
        /// <param name="e">イベント引数。</param>
        private void buttonCancel_Click(object sender, System.EventArgs e) {
            // Nothing in the configuration has been written at this point, since only
            // RegButton_Click changes it. This form also sets buttonCancel as its CancelButton, so
            // Escape ends up here too.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Each test button handler only passes its fixed row index to buttonTestConnect_Sub.
        /// </summary>
        private void buttonTestConnect_0_Click(object sender, System.EventArgs e) {
            buttonTestConnect_Sub(0);
        }
        private void buttonTestConnect_1_Click(object sender, System.EventArgs e) {
            buttonTestConnect_Sub(1);
        }
        private void buttonTestConnect_2_Click(object sender, System.EventArgs e) {
            buttonTestConnect_Sub(2);
        }
        private void buttonTestConnect_3_Click(object sender, System.EventArgs e) {
            buttonTestConnect_Sub(3);
        }
        private void buttonTestConnect_4_Click(object sender, System.EventArgs e) {
            buttonTestConnect_Sub(4);
        }
        private void buttonTestConnect_5_Click(object sender, System.EventArgs e) {
            buttonTestConnect_Sub(5);
        }
        private void buttonTestConnect_6_Click(object sender, System.EventArgs e) {
            buttonTestConnect_Sub(6);
        }
        private void buttonTestConnect_7_Click(object sender, System.EventArgs e) {
            buttonTestConnect_Sub(7);
        }
        private void buttonTestConnect_8_Click(object sender, System.EventArgs e) {
            buttonTestConnect_Sub(8);
        }
        private void buttonTestConnect_9_Click(object sender, System.EventArgs e) {
            buttonTestConnect_Sub(9);
        }

        /// <summary>
        /// Tests the row's current text, not the saved entry, so a password can be checked before
        /// pressing OK. The domain text becomes an LDAP path through AccountDirectory.GetLdapPath,
        /// a searcher opens with the row's credentials, and one FindOne forces the bind. Its result
        /// is discarded. Any exception from any step, including a bad path, failed authentication
        /// or lookup, is logged and shown with its message. The configuration is never changed
        /// here.
        /// </summary>
        private void buttonTestConnect_Sub(int nButton) {
            try {
                STRUCT_LDAPPassword_Textbox  textbox = m_LDAPPassword_Textboxs[nButton];
                // The variable name says NetBIOS, but it holds the text of the DNS domain box.
                string strNTAccount_NbDomainName = textbox.textBoxDNSDomainName.Text;
                string strNTAccount_LongName = textbox.textBoxNTAccount_LongName_Fixed.Text;
                string strNTAccount_Password = textbox.textBoxNTAccount_Password.Text;

                // パスをDNSから取得
                string strDomainLdapPath = AccountDirectory.GetLdapPath(strNTAccount_NbDomainName, "");
                // The using block disposes the searcher even when FindOne throws, before control
                // reaches the catch.
                using (LdapSearcher ldapSearcher = new LdapSearcher(strDomainLdapPath,strNTAccount_LongName,strNTAccount_Password,true)) { // AD接続
                    _ = ldapSearcher.FindOne();
                }
                // The success message is reached only when the path lookup, connection and search
                // all ran without an exception.
                MessageDialog.Show(this,Messages.Message(FADDefine.MESSAGE_0000001303_LDAPPassword_TestConnect_OK), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information); // 接続成功
            } catch (System.Exception ex) {
                string strErrMsg = Messages.Message(FADDefine.MESSAGE_0000001304_LDAPPassword_TestConnect_NG);
                FADLog.Error(strErrMsg, ex); // 接続失敗
                MessageDialog.Show(this,strErrMsg + "\r\n" + ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        /// <summary>
        /// 使用するリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージドリソースが破棄される場合は true、破棄されない場合は false</param>
        protected override void Dispose(bool disposing) {
            // Releases the designer container's components only on an explicit dispose;
            // base.Dispose then releases the form and its child controls.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the ten rows about 30 pixels apart with a tab order that runs row by row, four
        /// stops per row (domain, user, password, test), then OK and Cancel. Every text box is
        /// limited to 128 characters, and the password boxes mask input with '*'.
        /// </summary>
        private void InitializeComponent() {
            this.textBoxDNSDomainName_0 = new System.Windows.Forms.TextBox();
            this.RegButton = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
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
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(340, 334);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 41;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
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
            this.labelDescription.Text = "ADへのアクセス権限を設定します。\r\n例：PCが、\"vega.local\"ドメインにログインしていて、  " +
    "\"moon.local\" のADへのアクセス権限がない場合に、以下のように設定します。\r\n- DNS Domain Name : mo" +
    "on.local\r\n- User ID: moon\\abc   ※こちらでもよい：moon.local\\abc\r\n- Password: Password1" +
    "23";
            // 
            // LDAP_Password
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(763, 450);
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
            this.Controls.Add(this.buttonCancel);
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
    }
}
