/*
 * Runs a dialog for up to ten rows of domain name, account and password, each with its own
 * test-connect button. The constructor localizes the captions, registers the row text boxes in
 * order, aligns the buttons and fills the rows from FADConfig.fadConval.LDAPPasswords. OK rebuilds
 * that list from the filled rows, protecting each password, and passes it to
 * TorvoLio_DirectoryGetNTAccountPropertyCache. Test connect works from whatever the row shows
 * right now, saved or not.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Weldaria.Win.Class;
using Weldaria.Win.Class.HID;
using Weldaria.Common.Object;
using Weldaria.Win.Forms;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    //------------------------------------------------------------
    public partial class LDAP_Password : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds the three text boxes of one row; its position in m_LDAPPassword_Textboxs is the
        /// row number that the test buttons and the loading loop use.
        /// </summary>
        private struct STRUCT_LDAPPassword_Textbox
        {
            public TextBox textBoxDNSDomainName;
            public TextBox textBoxNTAccount_LongName_Fixed;
            public TextBox textBoxNTAccount_Password;
        }

        /*================================================================================
        * Variable
        ================================================================================*/
        List<STRUCT_LDAPPassword_Textbox> m_LDAPPassword_Textboxs = new List<STRUCT_LDAPPassword_Textbox>();

        /*================================================================================
        * コンストラクタ
        ================================================================================*/
        public LDAP_Password()
        {
            InitializeComponent();
            ShowIcon = false;

            Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001301_LDAPPassword_Title);

            RegButton.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001009_OK);
            CancelButton.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000402_CANCEL);
            labelDescription.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001305_LDAPPassword_Description);
            
            buttonTestConnect_0.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_1.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_2.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_3.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_4.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_5.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_6.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_7.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_8.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);
            buttonTestConnect_9.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001302_LDAPPassword_TestConnect);

            //------------------------------------------------------------
            AddLDAPPassword_Buttons(textBoxDNSDomainName_0, textBoxNTAccount_LongName_Fixed_0, textBoxNTAccount_Password_0);
            // These calls must stay in row order 0 to 9 and run before the button loop and the
            // loading loop, because both index m_LDAPPassword_Textboxs by row number.
            AddLDAPPassword_Buttons(textBoxDNSDomainName_1, textBoxNTAccount_LongName_Fixed_1, textBoxNTAccount_Password_1);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_2, textBoxNTAccount_LongName_Fixed_2, textBoxNTAccount_Password_2);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_3, textBoxNTAccount_LongName_Fixed_3, textBoxNTAccount_Password_3);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_4, textBoxNTAccount_LongName_Fixed_4, textBoxNTAccount_Password_4);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_5, textBoxNTAccount_LongName_Fixed_5, textBoxNTAccount_Password_5);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_6, textBoxNTAccount_LongName_Fixed_6, textBoxNTAccount_Password_6);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_7, textBoxNTAccount_LongName_Fixed_7, textBoxNTAccount_Password_7);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_8, textBoxNTAccount_LongName_Fixed_8, textBoxNTAccount_Password_8);
            AddLDAPPassword_Buttons(textBoxDNSDomainName_9, textBoxNTAccount_LongName_Fixed_9, textBoxNTAccount_Password_9);

            label1.Text = TorvoLio_MessageManager.Message(10274);
            label2.Text = TorvoLio_MessageManager.Message(10275);
            label3.Text = TorvoLio_MessageManager.Message(10276);

            // The button alignment and height check below run after this call, so they read the
            // control positions as they are once the style is applied.
            UIStyle.ApplyToDialog(this, RegButton);

            // 各テストボタンを、textBoxと同じ高さに修正
            Button[] buttons =
            {
                buttonTestConnect_0, buttonTestConnect_1, buttonTestConnect_2, buttonTestConnect_3, buttonTestConnect_4,
                buttonTestConnect_5, buttonTestConnect_6, buttonTestConnect_7, buttonTestConnect_8, buttonTestConnect_9
            };

            for (int i = 0; i < buttons.Length; i++)
            {
                // Each button takes the top and height of the password box in its row and keeps
                // its own left and width; with the designer values, row 0 goes from top 31, height
                // 18 to top 33, height 19.
                TextBox tb = m_LDAPPassword_Textboxs[i].textBoxNTAccount_Password;
                buttons[i].Bounds = new Rectangle(buttons[i].Left, tb.Top, buttons[i].Width, tb.Height);
            }

            // The description label sizes itself to its localized text; with the designer's top of
            // 370 and height of 65 this gives 447, which fits in the 450 client height, so the
            // dialog grows only when the text makes the label taller.
            int requiredClientHeight = labelDescription.Bottom + 12;
            if (ClientSize.Height < requiredClientHeight)
            {
                UIStyle.SetDialogClientSize(this, new Size(ClientSize.Width, requiredClientHeight));
            }

            //------------------------------------------------------------
            int n = 0;
            // Stored entries fill the rows from row 0 in list order, one row per entry, and n
            // counts the rows used so far.
            foreach (STRUCT_LDAPPassword A in FADConfig.fadConval.LDAPPasswords)
            {
                STRUCT_LDAPPassword a = A;
                m_LDAPPassword_Textboxs[n].textBoxDNSDomainName.Text = a.strDNSDomainName.value;
                m_LDAPPassword_Textboxs[n].textBoxNTAccount_LongName_Fixed.Text = a.strNTAccount_LongName_Fixed.value;
                // The stored password is unprotected for the current user, as RegButton_Click
                // protected it; changing either call alone leaves saved passwords unreadable.
                m_LDAPPassword_Textboxs[n].textBoxNTAccount_Password.Text = LdapPasswordStore.Unprotect(a.strNTAccount_Password.value);
                n++;
            }
        }

        private void AddLDAPPassword_Buttons(TextBox textBoxDNSDomainName, TextBox textBoxNTAccount_LongName_Fixed, TextBox textBoxNTAccount_Password)
        {
            STRUCT_LDAPPassword_Textbox a = new STRUCT_LDAPPassword_Textbox();
            a.textBoxDNSDomainName = textBoxDNSDomainName;
            a.textBoxNTAccount_LongName_Fixed = textBoxNTAccount_LongName_Fixed;
            a.textBoxNTAccount_Password = textBoxNTAccount_Password;
            m_LDAPPassword_Textboxs.Add(a);
        }

        /*================================================================================
        // ボタンが押された時の動作
        ================================================================================*/
        //------------------------------------------------------------
        private void RegButton_Click(object sender, EventArgs e)
        {
            // The result is set first, so a caller that shows the dialog modally sees OK when
            // Close runs at the end.
            DialogResult = DialogResult.OK;

            // 値を取り出す
            List<STRUCT_LDAPPassword> a = FADConfig.fadConval.LDAPPasswords;
            // The local variable is the same list object held by the configuration, so clearing it
            // empties the stored entries before the rows are read back in.
            a.Clear();
            foreach (STRUCT_LDAPPassword_Textbox LDAPPassword_Textboxs in m_LDAPPassword_Textboxs)
            {
                // A row is saved only when its domain name is filled; account and password alone
                // are dropped. Saved rows close up, so data in rows 0 and 3 reopens in rows 0 and
                // 1.
                if (LDAPPassword_Textboxs.textBoxDNSDomainName.Text != "")
                {
                    STRUCT_LDAPPassword aa = new STRUCT_LDAPPassword();
                    aa.strDNSDomainName.value = LDAPPassword_Textboxs.textBoxDNSDomainName.Text;
                    aa.strNTAccount_LongName_Fixed.value = LDAPPassword_Textboxs.textBoxNTAccount_LongName_Fixed.Text;
                    // The password is protected for the current user before it goes into the
                    // settings; the constructor reverses this when the dialog opens.
                    aa.strNTAccount_Password.value = LdapPasswordStore.Protect(LDAPPassword_Textboxs.textBoxNTAccount_Password.Text);
                    a.Add(aa);
                }
            }
            // Writes the same list back, now holding only the filled rows in row order.
            FADConfig.fadConval.LDAPPasswords = a;

            // Ntpasswordを更新
            TorvoLio_DirectoryGetNTAccountPropertyCache.SetLDAPPassword(FADConfig.fadConval.LDAPPasswords);

            // Closing happens only after the configuration list and the cache have both been
            // updated.
            Close();
        }

        //------------------------------------------------------------
        private void CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        //------------------------------------------------------------
        private void buttonTestConnect_0_Click(object sender, EventArgs e)
        {
            // Each handler passes its fixed row number, which must match the order in which the
            // rows were registered in the constructor.
            buttonTestConnect_Sub(0);
        }

        private void buttonTestConnect_1_Click(object sender, EventArgs e)
        {
            buttonTestConnect_Sub(1);
        }

        private void buttonTestConnect_2_Click(object sender, EventArgs e)
        {
            buttonTestConnect_Sub(2);
        }
        private void buttonTestConnect_3_Click(object sender, EventArgs e)
        {
            buttonTestConnect_Sub(3);
        }

        private void buttonTestConnect_4_Click(object sender, EventArgs e)
        {
            buttonTestConnect_Sub(4);
        }

        private void buttonTestConnect_5_Click(object sender, EventArgs e)
        {
            buttonTestConnect_Sub(5);
        }

        private void buttonTestConnect_6_Click(object sender, EventArgs e)
        {
            buttonTestConnect_Sub(6);
        }

        private void buttonTestConnect_7_Click(object sender, EventArgs e)
        {
            buttonTestConnect_Sub(7);
        }

        private void buttonTestConnect_8_Click(object sender, EventArgs e)
        {
            buttonTestConnect_Sub(8);
        }

        private void buttonTestConnect_9_Click(object sender, EventArgs e)
        {
            buttonTestConnect_Sub(9);
        }

        /// <summary>
        /// Tests one row. Success means the directory object was built and FindOne returned without
        /// throwing; any exception, including an index outside the registered rows, lands in the
        /// catch.
        /// </summary>
        private void buttonTestConnect_Sub(int nButton)
        {
            try
            {
                STRUCT_LDAPPassword_Textbox a = m_LDAPPassword_Textboxs[nButton];

                STRUCT_strDNSDomainName strDNSDomainName;
                strDNSDomainName.value = a.textBoxDNSDomainName.Text;
                
                STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;
                strNTAccount_LongName_Fixed.value = a.textBoxNTAccount_LongName_Fixed.Text;
                
                STRUCT_strNTAccount_Password strNTAccount_Password;
                // The password is used exactly as typed here; only RegButton_Click runs it through
                // LdapPasswordStore.Protect.
                strNTAccount_Password.value = a.textBoxNTAccount_Password.Text;

                // The domain name from the text box goes through GetLDAP_DN_DC before it reaches
                // the directory object, and the using block disposes that object whether FindOne
                // returns or throws.
                using (TorvoLio_Directory A = new TorvoLio_Directory(TorvoLio_Directory.GetLDAP_DN_DC(strDNSDomainName), strNTAccount_LongName_Fixed, strNTAccount_Password, true))
                {
                    // The result of FindOne is discarded; the call is made only to see whether it
                    // throws.
                    A.FindOne();
                }

                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001303_LDAPPassword_TestConnect_OK), Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                // On failure the localized failure text is written to the error log together with
                // the exception, and then shown to the user with the exception message on a new
                // line.
                string str = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001304_LDAPPassword_TestConnect_NG);
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(str, ex);

                TorvoLio_Message.Show(this, str + "\r\n" + ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }  
        }
    }
}
