/*
 * Searches for accounts in a directory over LDAP, on a machine through the WinNT provider, and in
 * a table of well-known accounts, then either returns picked names to the caller or lists every
 * hit in a SpreadsheetGear workbook view. The caller picks the mode once: Init_ListView fills a
 * list and enables the OK path, and Init_SpreadGear writes rows to the workbook and turns the OK
 * path off. Each search copies the form's options into m_ThreadParamUserList_SearchAccount, the
 * object the search, row-adding and counter methods all share. A Search runs on the base class's
 * output thread and hands rows to the UI through TorvoLio_Dispatcher.Invoke. OK runs at once on
 * the UI thread with a one-row limit, to confirm that each typed name matches exactly once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.DirectoryServices;
using System.Security.Principal;
using System.Text.RegularExpressions;

using Weldaria.Common.Object;
using Weldaria.Common.SpreadGear;
using Weldaria.Win.Class;

using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using PID.PIDCore;
using System.Management;


namespace FileAuthorityDesigner
{
    public partial class UserList : TorvoLio_FormBase500_SpreadGear_UserMatrix
    {
        /// <summary>
        /// Set by Init_SpreadGear or Init_ListView before anything else runs. Clear,
        /// AddUserList_Sub, the counter methods and the completion handlers all branch on it, so it
        /// must be set before the first call that clears or adds rows.
        /// </summary>
        UserListMode m_UserListMode;
        /// <summary>
        /// Tells SetFoundFirstNTAccount which lookup found the exact match in OK mode: directory,
        /// local machine or well-known table. Each OK branch passes its own value.
        /// </summary>
        private enum TypeSetFoundFirstNTAccount { FIndLDAP, FindWINNT, FindWellKnown }

        /// <summary>
        /// Copied from comboBoxApplyOnto only when buttonOK_Click_Sub confirms every name. If the
        /// dialog closes any other way it stays -1.
        /// </summary>
        public int m_nSelectIndexApplyOnto = -1;
        /// <summary>
        /// Copied from comboBoxAccessControlType together with the Apply Onto index, just before
        /// the dialog closes with DialogResult.OK.
        /// </summary>
        public int m_nSelectIndexAccessControlType = -1;
        /// <summary>
        /// Null until the first OK attempt. buttonOK_Click_Sub swaps in an empty list on every
        /// attempt, and SetFoundFirstNTAccount appends one long name, such as "PREFIX\name", for
        /// each match found in OK mode, in the order the names were typed.
        /// </summary>
        public ArrayList m_strFound_strFoundstrNTAccount_LongName_Fixeds = null;

        /// <summary>
        /// The server or machine name given at init. Local searches, the Local textboxes and the
        /// file root passed to the NTAccount viewer all use it.
        /// </summary>
        STRUCT_strServerName_Fixed m_strServerName_Fixed;

        /// <summary>
        /// True while Init_Sub_DomainLocalOption flips the Domain and Local radio buttons. Each
        /// flip fires a CheckedChanged handler, and this flag stops those handlers from filling the
        /// textboxes and clearing the results halfway through. One explicit call follows once the
        /// flag is cleared.
        /// </summary>
        private bool SkipSetTextBoxDomainName;

        /// <summary>
        /// In spreadsheet mode the row counter is repainted every 10 rows. The unlicensed
        /// UserMatrix warning also shows this number as its row limit.
        /// </summary>
        private const int DISPLAY_OUTPUT_COUNTER_MOD = 10;

        /// <summary>
        /// Holds the state of the current search: options, the row count in wsInfo.IDX_RowCount,
        /// and the account being converted. SearchAccount replaces it on every call, and
        /// GetThreadParm hands it to the base class.
        /// </summary>
        ThreadParamUserList_SearchAccount m_ThreadParamUserList_SearchAccount;

        /// <summary>
        /// Column positions in the list built by ClearListView. Column 0 is the short account name,
        /// column 1 is the prefix, and column 2 is the group-or-user cell that AddUserList_Sub may
        /// colour. The display-name key reads the fourth column, index 3.
        /// </summary>
        private const int LISTVIEW_COLUMN_NTACCOUNT_SHORTNAME = 0;
        private const int LISTVIEW_COLUMN_NTACCOUNT_PRIFIX = 1;
        private const int LISTVIEW_COLUMN_NTACCOUNT_GROUPORUSER = 2;

        // XPで、
        private bool m_ContainComputerFlag = true;

        // 一番最初の行はすぐに更新、以降はMAXに達した場合、
        private int m_ScreenUpdateMOD_1stMax = 50;
        // それ以下だと、下記
        private int m_ScreenUpdateMOD_1st = 10;
        // 大量の場合、
        private int m_ScreenUpdateMOD_2nd = 100;

        /// <summary>
        /// The enabled state that ButtonEnabled(true) gives back to the Group/User box after a
        /// search. subRadioButtonRecurcive sets it, so a recursive mode keeps the box disabled
        /// after searches end.
        /// </summary>
        bool m_groupBoxGroupOrUserEnabled = true;

        /// <summary>
        /// Builds the designer controls, then swaps their texts for messages from
        /// TorvoLio_MessageManager. Any exception is logged and shown instead of thrown, so the
        /// form can still open with only part of its setup done.
        /// </summary>
        public UserList()
        {
            try
            {
                InitializeComponent();
                // Whole-row selection lets a click on any column select the row whose column 0 or
                // column 3 fills the account box.
                listViewUserList.FullRowSelect = true;

                ShowIcon = false;

                #region "Message"
                this.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001055_UserList);
                labelAccessControlType.Text = TorvoLio_MessageManager.Message(1056);
                labelApplyOnto.Text = TorvoLio_MessageManager.Message(1057);
                buttonSearch.Text = TorvoLio_MessageManager.Message(1058);
                labelAccountName.Text = TorvoLio_MessageManager.Message(1059);
                groupBoxDomainOrLocal.Text = TorvoLio_MessageManager.Message(1060);
                radioButtonDomain.Text = TorvoLio_MessageManager.Message(1061);
                radioButtonLocal.Text = TorvoLio_MessageManager.Message(1062);
                labelMaxRow.Text = TorvoLio_MessageManager.Message(1063);
                labelCounter.Text = TorvoLio_MessageManager.Message(1064);
                labelSearchWord.Text = TorvoLio_MessageManager.Message(1065);
                labelFilterOU.Text = TorvoLio_MessageManager.Message(10082);
                buttonClose.Text = TorvoLio_MessageManager.Message(1037);
                checkContainComputer.Text = TorvoLio_MessageManager.Message(1066);
                groupBoxGroupOrUser.Text = TorvoLio_MessageManager.Message(1067);
                checkBoxGroup.Text = TorvoLio_MessageManager.Message(1068);
                checkBoxUser.Text = TorvoLio_MessageManager.Message(1069);
                checkBoxOther.Text = TorvoLio_MessageManager.Message(1070);
                checkBoxWellKnown.Text = TorvoLio_MessageManager.Message(1071);
                groupBoxOutput.Text = TorvoLio_MessageManager.Message(401);
                checkBoxDisplayPath.Text = TorvoLio_MessageManager.Message(1072);
                checkBoxDisplayDetail.Text = TorvoLio_MessageManager.Message(1073);
                checkBoxUserMatrix.Text = TorvoLio_MessageManager.Message(411);
                groupBoxKey.Text = TorvoLio_MessageManager.Message(1253);
                radioAccount.Text = TorvoLio_MessageManager.Message(1254);
                radioDisplay.Text = TorvoLio_MessageManager.Message(1255);
                groupBoxRecurciveType.Text = TorvoLio_MessageManager.Message(1256);
                radioButtonRecurcive0.Text = TorvoLio_MessageManager.Message(1257);
                radioButtonRecurcive1.Text = TorvoLio_MessageManager.Message(1258);
                radioButtonRecurciveAny.Text = TorvoLio_MessageManager.Message(1259);
                groupBoxMatch.Text = TorvoLio_MessageManager.Message(1260);
                radioButtonMatchForward.Text = TorvoLio_MessageManager.Message(1261);
                radioButtonMatchPartial.Text = TorvoLio_MessageManager.Message(1262);
                labelRecurciveRow.Text = TorvoLio_MessageManager.Message(1263);

                // Raises the upper limit that the designer set to 99999, so up to 1,000,000 rows
                // can be asked for. The default of 500 stays.
                numericUpDownMaxRow.Maximum = 1000000;

                // Stand標準では、サーバファイル過剰アクセスまでに設定
                // Neo Maxでは、さらにフィルタ機能追加。
                if (FADConfig.IsNeoMax)
                {
                    // The designer places the Match and RecurciveType boxes at y=109. A 170-pixel
                    // top panel shows them. The 105-pixel panel used otherwise ends above them and
                    // hides them, while the search word, FilterOU, Group/User and Output rows stay
                    // visible.
                    splitContainer2.SplitterDistance = 170;
                }
                else
                {
                    splitContainer2.SplitterDistance = 105;
                }

                buttonSearchCancel.Text = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000000402_CANCEL);
                #endregion

                // Turns off automatic scaling, so the pixel positions and the splitter distances
                // set above stay as given.
                AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
                //ボタン：形状
                UIStyle.ApplyToForm(this, new Button[] { buttonSearch });
            }
            catch (Exception ex)
            {
                // Errors during setup are logged first, then shown in a box titled with the form
                // text, which may already have been localised.
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Switches to spreadsheet mode. The base class's m_wbv and m_sgformulaBar must point at
        /// this form's workbook view and formula bar before any clear or search, because
        /// ClearSpreadGear, Init_SpreadGearManager_UserMatrix and the show/hide steps all use those
        /// fields.
        /// </summary>
        public void Init_SpreadGear()
        {
            // The mode is set first because Init_Sub_DomainLocalOption ends in
            // SetTextBoxDomainName, then Clear. Clear chooses the workbook path only when the mode
            // is not ListView, and that path uses m_wbv, which is assigned next.
            m_UserListMode = UserListMode.SpreadGear;

            m_wbv = sgwb;
            m_sgformulaBar = sgformulaBar;
            STRUCT_strServerName_Original strServerName_Original;
            // The server name comes from this PC's short machine name, so the Domain/Local choice
            // is judged against the local machine.
            strServerName_Original.value = TorvoLio_Directory.GetThisPC_Machine_ShortName().value;

            Init_Sub_DomainLocalOption(TorvoLio_API_NetApi32.GetServerName_Fixed(strServerName_Original));

            // タブ[0：リスト・1：Excel]の内の、Excelタブのみを使用。(ExcelファイルにアタッチしたSpreadGearを使用）
            // 強制的に、Excelタブ対応、(Listには行かないように）
            tabControlUserList.TabPages[1].Text = TorvoLio_MessageManager.Message(1074);
            // The Excel page is retitled while it is still at index 1. Removing index 0 then
            // leaves it as the only page, so the List page can't be reached.
            tabControlUserList.TabPages.RemoveAt(0);

            // Spreadsheet mode only browses and exports, so every control used to pick an account
            // and return it is disabled. ButtonEnabled also keeps buttonOK and textBoxAccountName
            // off after each search.
            labelAccessControlType.Enabled = false;
            comboBoxAccessControlType.Enabled = false;
            labelApplyOnto.Enabled = false;
            comboBoxApplyOnto.Enabled = false;
            labelAccountName.Enabled = false;
            textBoxAccountName.Enabled = false;
            textBoxDomainOrMachineName1.Enabled = false;
            buttonOK.Enabled = false;

            buttonOutputSave.Text = TorvoLio_MessageManager.Message(403);
            buttonOutputShowWorkbook.Text = TorvoLio_MessageManager.Message(404);
            // UserMatrixを表示させるのは手間かかるので、
            checkBoxWellKnown.Checked = false;

            // 軽量版Neoでは、Groupしか使わないので、他はOFF 
            if (FADConfig.IsNeoMax)
            {
                // With IsNeoMax set, the filter starts as Group only, which overrides the
                // well-known setting made just above.
                checkBoxGroup.Checked = true;
                checkBoxOther.Checked = false;
                checkBoxUser.Checked = false;
                checkBoxWellKnown.Checked = false;
            }
        }
        /// <summary>
        /// Switches to picking mode. IsDirectory decides which Apply Onto entries are offered and
        /// whether that box can be changed.
        /// </summary>
        public void Init_ListView(STRUCT_strServerName_Fixed strServerName_Fixed, bool IsDirectory)
        {
            // With the flag false, SetTextBoxDomainName never re-enables Contain Computer.
            // IsContainComputer checks that the box is enabled, so computer accounts are never
            // requested in this mode.
            m_ContainComputerFlag = false;
            checkContainComputer.Enabled = false;

            // Set before Init_Sub_DomainLocalOption because its closing Clear must build the list
            // columns, not clear the workbook.
            m_UserListMode = UserListMode.ListView;

            Init_Sub_DomainLocalOption(strServerName_Fixed);

            // タブ[0：リスト・1：Excel]の内の、Listタブのみを使用。
            // 強制的に、Listタブ対応、(Excelには行かないように）
            tabControlUserList.TabPages[0].Text = TorvoLio_MessageManager.Message(1075);
            // Removing index 1 leaves the List page as the only page.
            tabControlUserList.TabPages.RemoveAt(1);
            // UserMatrixは、Excel使用出力に限定
            checkBoxUserMatrix.Enabled = false;

            // 軍相としての情報からの設定 
            if (FADConfig.fadConval.SRCKEY)
            {
                // Restores the last key choice stored in FADConfig.fadConval.SRCKEY. Setting
                // Checked fires radioAccount_Changed and radioDisplay_Changed, which write the
                // same value back.
                radioAccount.Checked = true;
                radioDisplay.Checked = false;
            }
            else
            {
                radioAccount.Checked = false;
                radioDisplay.Checked = true;
            }


            // カラム構成
            Clear();

            buttonTorvoLio_NTAccountVewer.Text = TorvoLio_MessageManager.Message(1076);

            // ListViewでは、Tabで連動させないので、
            comboBoxAccessControlType.Items.Clear();
            // Every access-control type item is offered, and the first one is selected.
            for (int i = 0; i < TorvoLio_FileRights.strAccessContorolTypeItems.Length; i++)
            {
                comboBoxAccessControlType.Items.Add(TorvoLio_FileRights.strAccessContorolTypeItems[i]);
            }
            comboBoxAccessControlType.SelectedIndex = 0;

            // stop is inclusive. A directory gets entries 0..6, seven items, with index 1 selected
            // and the box enabled. A file gets entries 0..7, eight items, with index 7 selected
            // and the box locked.
            int start = 0;
            int stop = 0;
            if (IsDirectory)
            {
                stop = 6;
            }
            else
            {
                stop = 7;
            }
            comboBoxApplyOnto.Items.Clear();
            for (int i = start; i <= stop; i++)
            {
                comboBoxApplyOnto.Items.Add(TorvoLio_FileRights.strApplyOntoItems[i]);
            }
            if (IsDirectory)
            {
                comboBoxApplyOnto.Enabled = true;
                comboBoxApplyOnto.SelectedIndex = 1;
            }
            else
            {
                comboBoxApplyOnto.Enabled = false;
                comboBoxApplyOnto.SelectedIndex = 7;
            }
        }
        /// <summary>
        /// Decides which of Domain and Local can be chosen, from whether this PC is joined to a
        /// domain and how the server name compares with the domain and machine names. For example,
        /// on a PC named PC1 joined to CORP with server "CORP", only Domain is allowed. With server
        /// "OTHER", both are allowed and Domain is checked. On a PC not joined to a domain, only
        /// Local is allowed.
        /// </summary>
        private void Init_Sub_DomainLocalOption(STRUCT_strServerName_Fixed strServerName_Fixed)
        {
            m_strServerName_Fixed = strServerName_Fixed;
            // Stops SetTextBoxDomainName from running on every radio toggle below, because each
            // toggle would clear the results.
            SkipSetTextBoxDomainName = true;
            if (TorvoLio_API_NetApi32.IsJoinDomain_ThisPC_Machine)
            {
                // 参加しているドメインと一致したら
                if (strServerName_Fixed.value == TorvoLio_Directory.GetThisPC_Domain_ShortName().value)
                {
                    // The machine name is compared case-insensitively. A server name equal to both
                    // the domain name and this machine's name falls to the next branch.
                    if (strServerName_Fixed.value.ToLower() != Environment.MachineName.ToLower()) // 決め打ち
                    {
                        radioButtonDomain.Enabled = true;
                        radioButtonDomain.Checked = true;
                        radioButtonLocal.Enabled = false;
                        radioButtonLocal.Checked = false;
                    }
                    else
                    {
                        // 又はClient（Domain⇒ファイルサーバ）だった時、
                        if (strServerName_Fixed.value == Environment.UserDomainName)
                        {
                            // The server equals the domain, the machine and the user's logon
                            // domain, so the account database is the local one and only Local is
                            // offered.
                            radioButtonDomain.Enabled = false;
                            radioButtonDomain.Checked = false;
                            radioButtonLocal.Enabled = true;
                            radioButtonLocal.Checked = true;
                        }
                        else
                        {
                            radioButtonDomain.Enabled = true;
                            radioButtonDomain.Checked = true;
                            radioButtonLocal.Enabled = true;
                            radioButtonLocal.Checked = false;
                        }
                    }
                }
                else // ドメインはあるが、ドメインサーバだった時
                {
                    radioButtonDomain.Enabled = true;
                    radioButtonDomain.Checked = true;
                    radioButtonLocal.Enabled = true;
                    radioButtonLocal.Checked = false;
                }
            }
            else // ドメインに参加していない時、
            {
                // A PC outside any domain has no directory to query, so only the local WinNT
                // search is possible.
                radioButtonDomain.Enabled = false;
                radioButtonDomain.Checked = false;
                radioButtonLocal.Enabled = true;
                radioButtonLocal.Checked = true;
            }
            // The flag is cleared before the explicit call, because SetTextBoxDomainName returns
            // at once while it is set.
            SkipSetTextBoxDomainName = false;
            // Fills both name textboxes for the chosen source and clears old results, once, after
            // all radio changes are done.
            SetTextBoxDomainName(radioButtonDomain.Checked);
        }

        /// <summary>
        /// Saves the workbook through a file dialog. An empty name means the dialog was cancelled,
        /// and then no event-log entry is written. A save logs the directory and the file name as
        /// two lines.
        /// </summary>
        private void buttonOutputSave_Click(object sender, EventArgs e)
        {
            try
            {
                string strFileName = TorvoLio_SpreadGearFuncWin.SaveFileDialog(this, sgwb, "UserList");
                if (!string.IsNullOrEmpty(strFileName))
                {
                    string strEventLogMessage = TorvoLio_MessageManager.Message(1203) + Path.GetDirectoryName(strFileName);
                    strEventLogMessage += "\r\n" + TorvoLio_MessageManager.Message(1204) + Path.GetFileName(strFileName);
                    FADEventLog.WriteEventLog(FADDefine.EVENTLOG_0000000740_EXPORT_USERLIST, strEventLogMessage, "");
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the workbook outside the form, then logs the search word with the domain or
        /// machine name in brackets.
        /// </summary>
        private void buttonOutputShowWorkbook_Click(object sender, EventArgs e)
        {
            try
            {
                TorvoLio_SpreadGearFuncWin.ShowWorkboook(this, sgwb);
                FADEventLog.WriteEventLog(FADDefine.EVENTLOG_0000000760_SHOW_USERLIST, textBoxSearchWord.Text + "(" + textBoxDomainOrMachineName2.Text + ")", "");
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Needs a selected row. The long account name is built from the row's prefix and
        /// short-name columns plus the server from init. The modal viewer is disposed after it
        /// closes, and focus goes back to the list whether or not a row was selected.
        /// </summary>
        private void buttonTorvoLio_NTAccountVewer_Click(object sender, EventArgs e)
        {
            if (listViewUserList.SelectedItems.Count == 0)
            {
                // 定義書かれたNTAccountを見る際にNTAccountを選んでください。
                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(1077), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                TorvoLio_NTAccountVewer _TorvoLio_NTAccountVewer = new TorvoLio_NTAccountVewer();
                STRUCT_strNTAccount_Prifix strNTAccount_Prifix;
                strNTAccount_Prifix.value = listViewUserList.SelectedItems[0].SubItems[LISTVIEW_COLUMN_NTACCOUNT_PRIFIX].Text;
                STRUCT_strNTAccount_samAccountName strNTAccount_sAMAccountName;
                strNTAccount_sAMAccountName.value = listViewUserList.SelectedItems[0].SubItems[LISTVIEW_COLUMN_NTACCOUNT_SHORTNAME].Text;
                STRUCT_strServerName_FileRoot strServerName_FileRoot;
                strServerName_FileRoot.value = m_strServerName_Fixed.value;
                TorvoLio_NTAccountString _TorvoLio_NTAccountString = new TorvoLio_NTAccountString(strNTAccount_Prifix, strNTAccount_sAMAccountName, strServerName_FileRoot);
                _TorvoLio_NTAccountVewer.Init_NTAccount(_TorvoLio_NTAccountString.strNTAccount_LongName_Fixed, strServerName_FileRoot);
                _TorvoLio_NTAccountVewer.StartPosition = FormStartPosition.CenterParent;
                _TorvoLio_NTAccountVewer.ShowDialog(this);
                _TorvoLio_NTAccountVewer.Dispose();
            }

            listViewUserList.Focus();
        }

        /// <summary>
        /// Fills the account box from the selection the same way ItemSelectionChanged does, then
        /// runs the OK check, which closes the dialog on success. With nothing selected, the box
        /// keeps its text and the check still runs on that text.
        /// </summary>
        private void listViewUserList_DoubleClick(object sender, EventArgs e)
        {
            // OKが使えなければ、何もしない。
            if (!buttonOK.Enabled) return;
            try
            {
                if (listViewUserList.SelectedItems.Count != 0)
                {
                    if (listViewUserList.SelectedItems.Count == 1)
                    {
                        // The NTAccount key uses the row's first column, the short name. The
                        // display-name key uses the fourth column.
                        if (radioAccount.Checked)
                        {
                            textBoxAccountName.Text = listViewUserList.SelectedItems[0].Text;
                        }
                        else
                        {
                            textBoxAccountName.Text = listViewUserList.SelectedItems[0].SubItems[3].Text;
                        }
                    }
                    else
                    {
                        // Several rows are joined with " ,", for example "GroupA ,GroupB".
                        // buttonOK_Click_Sub splits on the comma and trims, which gives "GroupA"
                        // and "GroupB".
                        textBoxAccountName.Text = "";
                        for (int i = 0; i < listViewUserList.SelectedItems.Count; i++)
                        {
                            if (i > 0)
                            {
                                textBoxAccountName.Text += " ,";
                            }
                            if (radioAccount.Checked)
                            {
                                textBoxAccountName.Text += listViewUserList.SelectedItems[i].Text;
                            }
                            else
                            {
                                textBoxAccountName.Text += listViewUserList.SelectedItems[i].SubItems[3].Text;
                            }
                        }
                    }
                }
                buttonOK_Click_Sub(radioAccount.Checked);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Keeps the account box in step with the selection. No selection empties it, one row
        /// copies its key column, and several rows are joined with " ," for the OK check to split
        /// again.
        /// </summary>
        private void listViewUserList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                if (listViewUserList.SelectedItems.Count == 0)
                {
                    textBoxAccountName.Text = "";
                }
                else if (listViewUserList.SelectedItems.Count == 1)
                {
                    if (radioAccount.Checked)
                    {
                        textBoxAccountName.Text = listViewUserList.SelectedItems[0].Text;
                    }
                    else
                    {
                        textBoxAccountName.Text = listViewUserList.SelectedItems[0].SubItems[3].Text;
                    }
                }
                else
                {
                    textBoxAccountName.Text = "";
                    for (int i = 0; i < listViewUserList.SelectedItems.Count; i++)
                    {
                        if (i > 0)
                        {
                            textBoxAccountName.Text += " ,";
                        }
                        if (radioAccount.Checked)
                        {
                            textBoxAccountName.Text += listViewUserList.SelectedItems[i].Text;
                        }
                        else
                        {
                            textBoxAccountName.Text += listViewUserList.SelectedItems[i].SubItems[3].Text;
                        }
                    }
                }
            }
            catch (Exception exce)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exce);
                TorvoLio_Message.Show(this, exce.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Assigning a new comparer re-sorts by the clicked column. ClearListView resets the sorter
        /// to null, so a new search lists rows in the order they arrived.
        /// </summary>
        private void listViewUserList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            listViewUserList.ListViewItemSorter = new TorvoLio_ListViewItemComparer(e.Column);
        }

        /// <summary>
        /// Enter in the list acts as OK, but only while the OK button is enabled, which
        /// ButtonEnabled turns off during a search.
        /// </summary>
        private void listViewUserList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // OKで無ければ、何もしない。
                if (!buttonOK.Enabled) return;
                buttonOK_Click_Sub(radioAccount.Checked);

            }
        }
        /// <summary>
        /// Copies a DirectoryEntry's name and schema class into plain fields.
        /// </summary>
        private class UserInfo
        {
            public string Name;
            public string SchemaClassName;
            public UserInfo(System.DirectoryServices.DirectoryEntry node)
            {
                Name = node.Name;
                SchemaClassName = node.SchemaClassName;
            }
        }

        /// <summary>
        /// Both radio handlers fire on a switch, once for the button turning off and once for the
        /// one turning on. Acting only on the checked side means SetTextBoxDomainName runs once.
        /// </summary>
        private void radioButtonDomain_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonDomain.Checked)
            {
                SetTextBoxDomainName(true);
            }
        }
        private void radioButtonLocal_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonLocal.Checked)
            {
                SetTextBoxDomainName(false);
            }
        }
        /// <summary>
        /// Warns when UserMatrix is ticked without a VALID licence. The message quotes
        /// DISPLAY_OUTPUT_COUNTER_MOD as the row limit.
        /// </summary>
        private void checkBoxUserMatrix_CheckedChanged(object sender, EventArgs e)
        {
            // ライセンスの無い状態であれば、出力の際、10件を超えたら、行かないように、
            if (checkBoxUserMatrix.Checked)
            {
                if (GlobalPIDValues.pidValues.LicenceStatus != LIC_STATUS.VALID)
                {
                    TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(10054) + TorvoLio_MessageManager.Message(10053) + TorvoLio_MessageManager.Message(10055) + Environment.NewLine + TorvoLio_MessageManager.Message(1078) + DISPLAY_OUTPUT_COUNTER_MOD.ToString() + TorvoLio_MessageManager.Message(1079), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }
        
        /// <summary>
        /// Points both name textboxes at the search source: this PC's domain short name for Domain,
        /// or m_strServerName_Fixed for Local. SearchAccount later reads
        /// textBoxDomainOrMachineName1 as the server. Old results came from the other source, so
        /// they are cleared.
        /// </summary>
        private void SetTextBoxDomainName(bool IsDomain)
        {
            if (SkipSetTextBoxDomainName) return;

            if (IsDomain)
            {
                textBoxDomainOrMachineName1.Text = TorvoLio_Directory.GetThisPC_Domain_ShortName().value;
                textBoxDomainOrMachineName2.Text = TorvoLio_Directory.GetThisPC_Domain_ShortName().value;
                // Contain Computer is re-enabled only in spreadsheet mode, because Init_ListView
                // clears m_ContainComputerFlag. Local always disables it.
                if (m_ContainComputerFlag)
                {
                    checkContainComputer.Enabled = true;
                }
            }
            else
            {
                textBoxDomainOrMachineName1.Text = m_strServerName_Fixed.value;
                textBoxDomainOrMachineName2.Text = m_strServerName_Fixed.value;
                checkContainComputer.Enabled = false;
            }
            Clear();
        }
        /// <summary>
        /// Empties whichever output the current mode uses. In ListView mode this also rebuilds the
        /// column headers.
        /// </summary>
        private void Clear()
        {
            if (m_UserListMode == UserListMode.ListView)
            {
                ClearListView();
            }
            else
            {
                ClearSpreadGear();
            }
        }

        /// <summary>
        /// Focus goes back to the name box, so the user can correct a name that didn't match.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            buttonOK_Click_Sub(radioAccount.Checked);
            textBoxAccountName.Focus();
        }
        private void textBoxAccountName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                buttonOK_Click_Sub(radioAccount.Checked);
            }
        }
        /// <summary>
        /// Confirms each comma-separated name with a synchronous OK-mode search, which must return
        /// exactly one hit. The first failure shows the count and the name, then returns with the
        /// dialog still open. When every name passes, the combo indices are stored and the dialog
        /// closes with OK. blSrcOpt true searches by NTAccount, false by display name.
        /// </summary>
        private void buttonOK_Click_Sub(bool blSrcOpt)
        {
            if (textBoxAccountName.Text == "")
            {
                /*　名前を入力して下さい　*/
                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(1080), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string[] NTAccountNames = textBoxAccountName.Text.Split(',');

            // A fresh list on every attempt, so names confirmed by an earlier failed attempt don't
            // carry over.
            m_strFound_strFoundstrNTAccount_LongName_Fixeds = new ArrayList();
            for (int i = 0; i < NTAccountNames.Length; i++)
            {
                // The count is the number of rows found in OK mode. Either the directory or the
                // local lookup can add one, and the well-known lookup another, so a name found in
                // two places gives 2 and is rejected like one found nowhere.
                int cnt = SearchAccount(TypeUserListSearchType.OK, NTAccountNames[i].Trim(), blSrcOpt);
                if (cnt != 1)
                {
                    /* 完全一致する名前がありません*/
                    TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(1081) + Environment.NewLine + "(Count=+" + cnt.ToString() + "; NTAccountName=" + NTAccountNames[i].Trim() + ")", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            #region "情報を変数に登録するだけ"
            m_nSelectIndexApplyOnto = comboBoxApplyOnto.SelectedIndex;
            m_nSelectIndexAccessControlType = comboBoxAccessControlType.SelectedIndex;


            DialogResult = DialogResult.OK;
            Close();
            #endregion
        }
        /// <summary>
        /// In spreadsheet mode a search is refused while the workbook is open outside the form.
        /// Otherwise the search is logged, and SearchAccount starts it on the output thread. Its
        /// return value is ignored here.
        /// </summary>
        private void buttonSearch_Click(object sender, EventArgs e)
        {
            // Excelの動作中であるならば、同じExcelを使う場合ができない。
            // Excelの内容をListViewへ。(ListViewに対応してなさすぎ。)
            if (m_UserListMode == UserListMode.SpreadGear)
            {
                if (TorvoLio_SpreadGearFuncWin.IfShowWorkboookThenErrorMessage(this))
                {
                    return;
                }
            }

            FADEventLog.WriteEventLog(FADDefine.EVENTLOG_0000000750_SEARCH_USERLIST, TorvoLio_MessageManager.Message(1205) + textBoxSearchWord.Text + "(" + textBoxDomainOrMachineName2.Text + ")", "");
            SearchAccount(TypeUserListSearchType.Search, textBoxSearchWord.Text, radioAccount.Checked);
            textBoxSearchWord.Focus();
        }
        /// <summary>
        /// True only when Domain is chosen and Contain Computer is both ticked and enabled. A
        /// ticked box left disabled, as in ListView mode, gives false.
        /// </summary>
        public bool IsContainComputer()
        {
            if (radioButtonDomain.Checked)
            {
                if (checkContainComputer.Checked && checkContainComputer.Enabled)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Enter starts the same search as the button, with the same log entry, but skips the
        /// open-workbook check and doesn't move focus.
        /// </summary>
        private void textBoxSearchWord_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // ボタンが使えなければそのままreturn
                if (!buttonSearch.Enabled) return;

                FADEventLog.WriteEventLog(FADDefine.EVENTLOG_0000000750_SEARCH_USERLIST, TorvoLio_MessageManager.Message(1205) + textBoxSearchWord.Text + "(" + textBoxDomainOrMachineName2.Text + ")", "");
                SearchAccount(TypeUserListSearchType.Search, textBoxSearchWord.Text, radioAccount.Checked);
            }
        }

        private void textBoxSearchWord_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Asks the base class to stop. Each search loop polls IsCancelOutputThread between
        /// entries, so rows already added stay.
        /// </summary>
        private void buttonSearchCancel_Click(object sender, EventArgs e)
        {
            CancelOutputThread();
        }
        /// <summary>
        /// Called with false when a search starts and with true when it ends. The Cancel button
        /// always takes the opposite state. In spreadsheet mode, OK and the account box stay off
        /// whatever the argument. Disabling leaves the Group/User box alone, and enabling restores
        /// it to m_groupBoxGroupOrUserEnabled. The max-row, row-range and Domain/Local controls are
        /// locked, so values the worker reads can't change mid-search.
        /// </summary>
        private void ButtonEnabled(bool bEnabled)
        {
            buttonOK.Enabled = bEnabled;
            textBoxAccountName.Enabled = bEnabled;
            if (m_UserListMode == UserListMode.SpreadGear)
            {
                // 検索を行っている最中に、OKボタンを押した時に閉じるとバグるため、終了まで禁止に。
                buttonOK.Enabled = false;
                // Excelの出力については、たぶんOK。
                textBoxAccountName.Enabled = false;
            }
            // バグる所があるので、封印⇒検索終了を待っていただきます。
            buttonClose.Enabled = bEnabled;
            buttonSearch.Enabled = bEnabled;
            buttonSearchCancel.Enabled = !bEnabled;
            if (bEnabled)
            {
                groupBoxGroupOrUser.Enabled = m_groupBoxGroupOrUserEnabled;
            }
            groupBoxOutput.Enabled = bEnabled;
            numericUpDownMaxRow.Enabled = bEnabled;
            numericUpDownRecurciveRowStart.Enabled = bEnabled;
            numericUpDownRecurciveRowEnd.Enabled = bEnabled;
            groupBoxDomainOrLocal.Enabled = bEnabled;
        }
        /// <summary>
        /// Stops the list from repainting while rows are added, and shows the starting count. Runs
        /// before the worker starts, and ScreenUpdate_End must balance it with EndUpdate.
        /// </summary>
        private void ScreenUpdate_Begin()
        {
            if (m_UserListMode == UserListMode.ListView)
            {
                listViewUserList.BeginUpdate();
                TorvoLio_Dispatcher.Invoke(
                    this,
                    delegate ()
                    {
                        textBoxOutputCount.Text = m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount.ToString();
                    }
                );
            }
        }
        /// <summary>
        /// Runs after every added row. The shared row count goes up by one, so AddUserList_Sub's
        /// next row index and the count reported at completion both move on.
        /// </summary>
        private void ScreenUpdate_Refresh()
        {
            m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount++;
            if (m_UserListMode == UserListMode.ListView)
            {
                DisaplyOutputCounter_ListView();
            }
            else
            {
                DisaplyOutputCounter_SpreadGear();
            }
        }
        /// <summary>
        /// Repainting is slow, so the list is refreshed only at intervals. Up to 50 rows it
        /// refreshes every 10: at 10, 20, 30, 40 and 50. Past 50 it refreshes only at multiples of
        /// 100, so rows 60 to 90 are shown at 100.
        /// </summary>
        private void DisaplyOutputCounter_ListView()
        {
            // 画面への表示には時間がかかる。
            int ScreenUpdateMOD;

            // 通常カウント
            ScreenUpdateMOD = 0;
            if (m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount > m_ScreenUpdateMOD_1stMax)
            {
                ScreenUpdateMOD = m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount % m_ScreenUpdateMOD_2nd;
            }
            else
            {

                ScreenUpdateMOD = m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount % m_ScreenUpdateMOD_1st;
            }

            if (ScreenUpdateMOD == 0)
            {

                // 表示
                TorvoLio_Dispatcher.Invoke(
                    this,
                    delegate ()
                    {
                        // EndUpdate followed by BeginUpdate paints the rows gathered so far once,
                        // then goes back to batching.
                        listViewUserList.EndUpdate();
                        listViewUserList.BeginUpdate();
                    }
                );
                TorvoLio_Dispatcher.Invoke(
                    this,
                    delegate ()
                    {
                        textBoxOutputCount.Text = m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount.ToString();
                    }
                );
            }
        }
        /// <summary>
        /// The workbook view is hidden during the search, so only the counter text is refreshed,
        /// every 10 rows.
        /// </summary>
        private void DisaplyOutputCounter_SpreadGear()
        {
            if (m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount % DISPLAY_OUTPUT_COUNTER_MOD == 0)
            {
                TorvoLio_Dispatcher.Invoke(
                    this,
                    delegate ()
                    {
                        textBoxOutputCount.Text = m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount.ToString();
                    }
                );
            }
        }
        /// <summary>
        /// Balances ScreenUpdate_Begin with EndUpdate in ListView mode. In spreadsheet mode it
        /// clears the progress text. Either way it shows the final row count.
        /// </summary>
        private void ScreenUpdate_End()
        {
            if (m_UserListMode == UserListMode.ListView)
            {
                listViewUserList.EndUpdate();
            }
            else
            {
                // Excelは途中経過の文面を残しておく。
                textExcelProgress.Text = "";
            }
            textBoxOutputCount.Text = m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount.ToString();
        }

        // Searchボタンの時、
        private int SearchAccount(TypeUserListSearchType typeUserListSearchType, string strAccountName, bool blSrcOpt)
        {
            // 検索のための変数設定
            #region "Set Value"
            m_ThreadParamUserList_SearchAccount = new ThreadParamUserList_SearchAccount();
            // A new parameter object for each call captures the form's options at that moment, so
            // a running search isn't affected by a later one. This object and the base class share
            // the worksheet info, which holds the row count, and the thread-pool parameters.
            m_ThreadParamUserList_SearchAccount.wsInfo = new TorvoLio_SpreadGearWorkSheetInfo();
            m_ThreadParamUserList_SearchAccount.m_ThreadPoolParam = new ThreadPoolParam();

            // The target is whatever SetTextBoxDomainName last put in the first name box: this
            // PC's domain or the fixed server.
            m_ThreadParamUserList_SearchAccount.strServerName_Fixed.value = textBoxDomainOrMachineName1.Text;
            m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName.value = strAccountName;
            m_ThreadParamUserList_SearchAccount.strFilterOU = textBoxFilterOU.Text;

            // true searches by NTAccount name, false by display name, as chosen in the key group.
            m_ThreadParamUserList_SearchAccount.blSearch_Option.value = blSrcOpt;

            m_ThreadParamUserList_SearchAccount.typeUserListSearchType = typeUserListSearchType;
            m_ThreadParamUserList_SearchAccount.userListMode = m_UserListMode;

            m_ThreadParamUserList_SearchAccount.IsContainComputer = IsContainComputer();
            m_ThreadParamUserList_SearchAccount.IscheckBoxGroup = checkBoxGroup.Checked;
            m_ThreadParamUserList_SearchAccount.IscheckBoxUser = checkBoxUser.Checked;
            m_ThreadParamUserList_SearchAccount.IscheckBoxOther = checkBoxOther.Checked;
            m_ThreadParamUserList_SearchAccount.IscheckBoxWellKnown = checkBoxWellKnown.Checked;

            m_ThreadParamUserList_SearchAccount.IsDiplayPath = checkBoxDisplayPath.Checked;
            m_ThreadParamUserList_SearchAccount.IsDiplayDetail = checkBoxDisplayDetail.Checked;
            m_ThreadParamUserList_SearchAccount.IsBoxUserMatrix = checkBoxUserMatrix.Checked;

            // Only IsNeoMax reads the recursion, match and row-range controls, and it leaves rows
            // unsorted. Other builds always search at level 0 with row sorting on, and leave
            // searchOpt_Match unset.
            if (FADConfig.IsNeoMax)
            {
                // Rowソートについて、
                m_ThreadParamUserList_SearchAccount.IsRowSort = false;


                if (radioButtonRecurcive0.Checked)
                {
                    m_ThreadParamUserList_SearchAccount.nRecurciveLevel = 0;
                }
                else if (radioButtonRecurcive1.Checked)
                {
                    m_ThreadParamUserList_SearchAccount.nRecurciveLevel = 1;
                }
                else if (radioButtonRecurciveAny.Checked)
                {
                    // The designer limits the Any level to 0..99, with a default of 99.
                    m_ThreadParamUserList_SearchAccount.nRecurciveLevel = (int)numericUpDownRecurciveAnyLevel.Value;
                }

                if (radioButtonMatchForward.Checked)
                {
                    m_ThreadParamUserList_SearchAccount.searchOpt_Match = SearchOpt_Match.Forward;
                }
                else if (radioButtonMatchPartial.Checked)
                {
                    m_ThreadParamUserList_SearchAccount.searchOpt_Match = SearchOpt_Match.Partial;
                }
                
                // These bound which top-level directory results get their members expanded,
                // counted from 1, for example 1..1,000,000 by default. Results outside the range
                // are still listed.
                m_ThreadParamUserList_SearchAccount.nRecurciveRowStart = (int)numericUpDownRecurciveRowStart.Value;
                m_ThreadParamUserList_SearchAccount.nRecurciveRowEnd = (int)numericUpDownRecurciveRowEnd.Value;

            }
            else
            {
                m_ThreadParamUserList_SearchAccount.nRecurciveLevel = 0;             // Userのみの検索+           Matrixが機能しない
                m_ThreadParamUserList_SearchAccount.IsRowSort = true;
            }

            m_ThreadParamUserList_SearchAccount.LicencePassed = false;
            // LicencePassed is true only for a VALID licence. Any other status leaves it false.
            if (GlobalPIDValues.pidValues.LicenceStatus == LIC_STATUS.VALID) m_ThreadParamUserList_SearchAccount.LicencePassed = true;       // 正規ライセンスだったとき、

            m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount = 0;

            #endregion

            // 目視確認したい場合、
            if (typeUserListSearchType == TypeUserListSearchType.OK)
            {
                // OK mode doesn't use the worker thread. SearchAccount_Sub runs here and its row
                // count is returned straight to buttonOK_Click_Sub.
                return SearchAccount_Sub();        // マルチスレッドで動作しないからそのままSub
            }
            else
            {
                // ボタンを使用不可に、
                ButtonEnabled(false);

                // 出力待ち領域
                ScreenUpdate_Begin();

                // まっさらにしておく。
                if (m_UserListMode == UserListMode.ListView)
                {
                    // Empties the list and resets its sorter before the worker adds rows.
                    ClearListView();
                }
                else
                {
                    // Spreadsheet mode gets a new sheet with headers from
                    // Init_SpreadGearManager_UserMatrix, with the max-row limit and an empty file
                    // root. The view and formula bar stay hidden until DisplayComplete_FInaly_Sub
                    // shows them again.
                    STRUCT_strServerName_FileRoot strServerName_FileRoot_FIRST;
                    strServerName_FileRoot_FIRST.value = "";

                    Init_SpreadGearManager_UserMatrix(m_ThreadParamUserList_SearchAccount, m_strServerName_Fixed, numericUpDownMaxRow.Value, ProcType_SpreadGearHeaderCopy.WorkbooksClose_AddNewSheetToAddNewWorkbook, strServerName_FileRoot_FIRST);
                    m_wbv.Visible = false;
                    m_sgformulaBar.Visible = false;
                }


                // 検索を別スレッドへ、戻り値なし
                StartOutputThread();
            }

            // A started Search returns 0 at once. The real count reaches the completion handlers
            // through e.Result.
            return 0;
        }

        /// <summary>
        /// Runs on the output thread. Spreadsheet mode starts an empty SID table for the UserMatrix
        /// rows. The row count is stored as e.Result for DisplayComplete_OK. Errors are passed to
        /// CallBackError on the UI thread, and a failure of that hand-off is ignored.
        /// </summary>
        protected override void StartOutputThread_Sub(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            try
            {
                //Excel⇒List&Excelの移行を楽にしておく、
                System.GC.Collect();
                if (m_UserListMode != UserListMode.ListView)
                {
                    m_ThreadParamUserList_SearchAccount.htUserSids = new Hashtable();
                }

                SearchAccount_Sub();
                e.Result = m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount;
            }
            catch (Exception ex)
            {
                // 下記を隔離しても、上星で正常終了してしまう。

                try
                {
                    TorvoLio_Dispatcher.Invoke(
                        this,
                        () =>
                        {
                            CallBackError(ex);
                        }
                    );
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Runs the base class's completion, which goes on to the OK, Cancel and final display
        /// handlers. A failure there is logged and shown as a warning.
        /// </summary>
        protected override void CompleteOutputThread_Sub(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            try
            {

                ThreadComplate(e);

            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
        }

        /// <summary>
        /// Only spreadsheet mode reports here: it sorts the sheet, shows the count taken from
        /// e.Result, and makes the view visible again even if sorting throws.
        /// </summary>
        protected override void DisplayComplete_OK(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            //処理内で戻り値がもらえないので、ここで呼び出し
            if (m_UserListMode == UserListMode.SpreadGear)
            {
                try
                {
                    // とりあえず、Excel開いていれば並び替える。
                    SortNtAccount_UserMatrix(m_ThreadParamUserList_SearchAccount.IsRowSort);
                    int count = (int)e.Result;

                    TorvoLio_Message.Show(this, count.ToString() + TorvoLio_MessageManager.Message(438), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                finally
                {
                    DisplayComplete_FInaly_Sub();
                }
            }
        }
        /// <summary>
        /// After a cancel, asks whether to sort the partial sheet. The view is shown again whatever
        /// the answer.
        /// </summary>
        protected override void DisplayComplete_Cancel(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            try
            {
                if (TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(439) + Environment.NewLine + SEARCHACCOUNT, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // とりあえず、Excel開いていれば並び替える。
                    SortNtAccount_UserMatrix(m_ThreadParamUserList_SearchAccount.IsRowSort);
                }
            }
            finally
            {
                DisplayComplete_FInaly_Sub();
            }
        }
        /// <summary>
        /// Runs after either outcome. It ends list batching, re-enables the controls and shows the
        /// output. DisplayComplete_FInaly_Sub may already have run in the OK or Cancel handler;
        /// running it again only resets visibility and the count text.
        /// </summary>
        protected override void DisplayComplete_FInaly(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            ScreenUpdate_End();

            // ボタンを使用可に、
            ButtonEnabled(true);

            // スプレッドなら出力見えない状態にするな、
            DisplayComplete_FInaly_Sub();
        }
        protected void DisplayComplete_FInaly_Sub()
        {
            if (m_UserListMode == UserListMode.SpreadGear)
            {
                m_wbv.Visible = true;
                m_sgformulaBar.Visible = true;
            }
            textBoxOutputCount.Text = m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount.ToString();
        }

        /// <summary>
        /// Gives the base class the current search's shared state for its spreadsheet and thread
        /// handling.
        /// </summary>
        protected override TorvoLio_SpreadGearThreadParam GetThreadParm()
        {
            return m_ThreadParamUserList_SearchAccount;
        }

        /// <summary>
        /// The search body for both modes. OK caps the result at one row, and Search uses the
        /// max-row control. Local searches the machine only when Group or User is ticked. Domain
        /// queries the directory when any of Group, User, Other or Contain Computer applies.
        /// Well-known accounts are added when that box is ticked. Errors are passed to
        /// CallBackError, and the row count is returned either way.
        /// </summary>
        private int SearchAccount_Sub()
        {
            try
            {
                if (m_ThreadParamUserList_SearchAccount.typeUserListSearchType == TypeUserListSearchType.OK)
                {
                    m_ThreadParamUserList_SearchAccount.nMaxRow = 1;
                }
                else
                {
                    m_ThreadParamUserList_SearchAccount.nMaxRow = (int)numericUpDownMaxRow.Value;
                }

                if (radioButtonLocal.Checked)
                {
                    if (m_ThreadParamUserList_SearchAccount.IscheckBoxGroup || m_ThreadParamUserList_SearchAccount.IscheckBoxUser)
                    {
                        SearchUser_WINNT(); // ユーザや、グループの一覧を下記に
                    }
                }
                else
                {
                    if (m_ThreadParamUserList_SearchAccount.IscheckBoxGroup || m_ThreadParamUserList_SearchAccount.IscheckBoxUser || m_ThreadParamUserList_SearchAccount.IscheckBoxOther || m_ThreadParamUserList_SearchAccount.IsContainComputer)
                    {
                        SearchUser_LDAP();  // ユーザや、グループの一覧を下記に(プロパティの制御はSub内部)
                    }
                }

                if (m_ThreadParamUserList_SearchAccount.IscheckBoxWellKnown)
                {
                    SearchUser_WellKnow(); // ユーザや、グループの一覧を、
                }
            }
            catch (Exception ex)
            {
                // 下記を隔離しても、上星で正常終了してしまう。
                TorvoLio_Dispatcher.Invoke(
                            this,
                            () =>
                            {
                                CallBackError(ex);
                            }
                );
            }

            return m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount;
        }
        private void ClearListView()
        {
            // Clear removes the columns as well as the items, so all six headers are rebuilt in
            // the order the LISTVIEW_COLUMN constants expect.
            listViewUserList.Clear();
            listViewUserList.Columns.Add(TorvoLio_MessageManager.Message(1084), 150, HorizontalAlignment.Left);
            listViewUserList.Columns.Add(TorvoLio_MessageManager.Message(1085), 75, HorizontalAlignment.Left);
            listViewUserList.Columns.Add(TorvoLio_MessageManager.Message(313), 75, HorizontalAlignment.Left);
            listViewUserList.Columns.Add(TorvoLio_MessageManager.Message(354), 150, HorizontalAlignment.Left);
            listViewUserList.Columns.Add(TorvoLio_MessageManager.Message(1086), 150, HorizontalAlignment.Left);
            listViewUserList.Columns.Add(TorvoLio_MessageManager.Message(1087), 150, HorizontalAlignment.Left);
            // 小技
            // sort前の状態に戻してやる。
            listViewUserList.ListViewItemSorter = null;
        }
        private void ClearSpreadGear()
        {
            TorvoLio_SpreadGearFunc.Clear(m_wbv);
        }
        /// <summary>
        /// OK mode looks up the exact name from the RootDSE with only group and SID properties,
        /// then records a hit and counts it. Search mode with an empty word runs one search for
        /// everything. IsNeoMax runs one search for each comma-separated piece, so "GroupA,GroupB"
        /// makes two queries. Other builds pass the whole text as one query.
        /// </summary>
        private void SearchUser_LDAP()
        {
            if (m_ThreadParamUserList_SearchAccount.IsMaxRowOver) return;

            if (m_ThreadParamUserList_SearchAccount.typeUserListSearchType == TypeUserListSearchType.OK)
            {
                #region "目視確認用
                // プロパティ制御
                // プロパティ制御(対象としている全て)
                string[] loadProoerty = TorvoLio_DirectoryGetNTAccountProperty.GetLDAPProperties(TorvoLio_DirectoryGetNTAccountProperty.TypeTorvoLio_NTAccountProperty.Group_SID);
                SearchResult searchResult = TorvoLio_DirectoryFindOne.FindOne_LDAPByNTAccount(TorvoLio_Directory.GetThisPC_LDAP_RootDSE(), TorvoLio_DirectoryFindOne.TypeFindOne_LDAP.SetLDAPPropertiesToLoad_UserDefine, m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName, loadProoerty, m_ThreadParamUserList_SearchAccount.blSearch_Option);
                if (searchResult != null)
                {
                    // PC直接LDAPで見つけた
                    m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyAD(searchResult);
                    SetFoundFirstNTAccount(TypeSetFoundFirstNTAccount.FIndLDAP);
                    m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount++;
                }
                #endregion
            }
            else
            {
                if (m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName.value.Length == 0)
                {
                    // 空の場合は、一括処理
                    SearchUser_LDAP_Sub("");
                    return;
                }
                if (FADConfig.IsNeoMax)
                {
                    // , 区切りの時、複数の場合はそのまま複数検索。
                    string[] strConditionList = m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName.value.Split(',');
                    // The pieces aren't trimmed, so "GroupA, GroupB" searches for " GroupB" with
                    // its leading space.
                    foreach (string strCondition in strConditionList)
                    {
                        // １つ１つ検索対象として、且つ空検索で無い
                        SearchUser_LDAP_Sub(strCondition);
                    }
                }
                else
                {
                    // , 区切りの時、複数の場合はそのまま複数検索。
                    // stanndardは今まで通り
                    SearchUser_LDAP_Sub(m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName.value);
                }
            }
        }
        /// <summary>
        /// Builds a directory search rooted at the FilterOU under the domain, capped at nMaxRow
        /// results. It loads only the properties the output options need and filters by account
        /// type, name, key and match mode. Each result is added as a row. For recursive IsNeoMax
        /// searches, in-range results then have their members listed beneath them.
        /// </summary>
        private void SearchUser_LDAP_Sub(string strSearch)
        {
            STRUCT_strDNSDomainName strDNSDomainName;
            strDNSDomainName.value = "";

            using (TorvoLio_Directory torvolio_directory = new TorvoLio_Directory(TorvoLio_Directory.GetLDAP_DN_DC(strDNSDomainName, m_ThreadParamUserList_SearchAccount.strFilterOU), m_ThreadParamUserList_SearchAccount.nMaxRow))
            {
                //------------------------------------------------
                // プロパティ制御
                string[] loadProoerty = GetLDAPPropertiesToLoad();
                torvolio_directory.SetPropertiesToLoad(loadProoerty);
                //------------------------------------------------

                STRUCT_strNTAccount_samAccountName strNTAccount_samAccountName;
                strNTAccount_samAccountName.value = strSearch;
                torvolio_directory.SetFilterNTAccountPrifix(m_ThreadParamUserList_SearchAccount.IscheckBoxGroup, m_ThreadParamUserList_SearchAccount.IscheckBoxOther, m_ThreadParamUserList_SearchAccount.IscheckBoxUser, m_ThreadParamUserList_SearchAccount.IsContainComputer, strNTAccount_samAccountName, m_ThreadParamUserList_SearchAccount.blSearch_Option, m_ThreadParamUserList_SearchAccount.searchOpt_Match);

                using (SearchResultCollection results = torvolio_directory.FindAll())
                {
                    foreach (SearchResult result in results)
                    {
                        // キャンセルされた場合、終了
                        if (IsCancelOutputThread())
                        {
                            return;
                        }

                        m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyAD(result);
                        // 階層情報、最初は情報無しなんで、0にしておく、
                        if (FADConfig.IsNeoMax)
                        {
                            // A top-level result is level 0. Its own long name is kept as the root
                            // for every member row listed beneath it.
                            m_ThreadParamUserList_SearchAccount.nRecurciveLevel_Current = 0;

                            // 最上位のLDAP_DN_Fullを格納、
                            m_ThreadParamUserList_SearchAccount.RecurciveTopLevel_strLDAP_DN_Full = m_ThreadParamUserList_SearchAccount.m_torvolio_NTAccountProperty.strNTAccount_LongName_Fixed.value;
                        }

                        AddUserList_Sub(m_ThreadParamUserList_SearchAccount);
                        // 指定行数以上であれば、、
                        if (m_ThreadParamUserList_SearchAccount.IsMaxRowOver) return;

                        if (FADConfig.IsNeoMax && m_ThreadParamUserList_SearchAccount.nRecurciveLevel != 0)
                        {
                            // nRecurciveRow lives on the shared search state, so it keeps counting
                            // across all comma-separated pieces of one search. With start 3 and
                            // end 5, only the third, fourth and fifth top-level results are
                            // expanded.
                            m_ThreadParamUserList_SearchAccount.nRecurciveRow++;
                            // 範囲指定
                            if (m_ThreadParamUserList_SearchAccount.nRecurciveRowStart <= m_ThreadParamUserList_SearchAccount.nRecurciveRow && m_ThreadParamUserList_SearchAccount.nRecurciveRow <= m_ThreadParamUserList_SearchAccount.nRecurciveRowEnd)
                            {
                                string strLDAP_DN_Full = result.Path.Substring("LDAP://".Length);

                                //---------------------------------------------------------------------------------------------------------
                                int nLevel = 0;
                                SearchUser_LDAP_Recurcive(strLDAP_DN_Full, nLevel);
                                //---------------------------------------------------------------------------------------------------------
                                // 指定件数以上であれば、、
                                if (m_ThreadParamUserList_SearchAccount.IsMaxRowOver) return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Depth-first walk of group members. nLevel rises on entry, so with nRecurciveLevel 1 the
        /// direct members are listed at level 1 and the next call, at level 2, returns at once. No
        /// visited set is kept, so an account reached along two paths is listed once per path. The
        /// level limit, cancellation and the row limit bound the walk.
        /// </summary>
        private void SearchUser_LDAP_Recurcive(string strLDAP_DN_Full, int nLevel)
        {
            nLevel++;

            if (m_ThreadParamUserList_SearchAccount.nRecurciveLevel < nLevel) return;

            //-----------------------------------------------------------------------------------------------------------
            STRUCT_strLDAP_DN_Full strLDAP_DN_Full_Get;
            strLDAP_DN_Full_Get.value = strLDAP_DN_Full;
            // Reads the member list of the given entry. When the lookup gives no list, nothing is
            // added at this level.
            ArrayList al = TorvoLio_DirectoryGetNTAccountProperty.GetNTAccountPropertyByCN(TorvoLio_DirectoryGetNTAccountProperty.TypeTorvoLio_NTAccountProperty.Group_SID_Description_Member, strLDAP_DN_Full_Get).GetMembers();
            if (al != null)
            {
                foreach (string strObject in al)
                {
                    //------------------------------------------
                    // ★GetNTAccountPropertyByCN内で、cn=Userの部分は消しています。★
                    // 理由：cn=User,cn=<ドメイン名> のようなオブジェクトがMemberリストに含まれている
                    //       ドメイン・ユーザメニューから、このオブジェクトに対して
                    //       ユーザの変更をすると、.NetFrameworkのデータエラー(0xC00000FD)にて、
                    //       強制終了してしまうので、回避処置として、ここで削除しています。
                    //       -> cn=Userは必ずあるはずだ、
                    //------------------------------------------
                    // 再帰で見ておく、なおかつ、キーはLDAP_DN_Fullであるべきだ。
                    STRUCT_strLDAP_DN_Full strLDAP_DN_Full_Member;
                    strLDAP_DN_Full_Member.value = strObject;
                    TorvoLio_NTAccountProperty torvolio_NTAccountProperty;
                    torvolio_NTAccountProperty = TorvoLio_DirectoryGetNTAccountProperty.GetNTAccountPropertyByCN(TorvoLio_DirectoryGetNTAccountProperty.TypeTorvoLio_NTAccountProperty.Group_SID_Description_Member, strLDAP_DN_Full_Member);
                    // キャンセルされた場合、終了
                    if (IsCancelOutputThread())
                    {
                        return;
                    }
                    // Each member is converted and tagged with its depth before being added, so
                    // its row shows how far it sits below the top-level group.
                    m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountProperty(torvolio_NTAccountProperty);
                    m_ThreadParamUserList_SearchAccount.nRecurciveLevel_Current = nLevel;

                    AddUserList_Sub(m_ThreadParamUserList_SearchAccount);
                    // 指定件数以上であれば、、ここで再帰、をやめる
                    if (m_ThreadParamUserList_SearchAccount.IsMaxRowOver) return;
                    //-----------------------------------------------------------------------------------------------------------
                    SearchUser_LDAP_Recurcive(strObject, nLevel);
                }
            }
        }

        /// <summary>
        /// Chooses the smallest property set the output needs. UserMatrix also loads members,
        /// DisplayDetail adds descriptions, and otherwise only group and SID are loaded. UserMatrix
        /// takes priority when both are ticked.
        /// </summary>
        private string[] GetLDAPPropertiesToLoad()
        {
            string[] loadProoerty = null;
            if (m_ThreadParamUserList_SearchAccount.IsBoxUserMatrix)
            {
                loadProoerty = TorvoLio_DirectoryGetNTAccountProperty.GetLDAPProperties(TorvoLio_DirectoryGetNTAccountProperty.TypeTorvoLio_NTAccountProperty.Group_SID_Description_Member);
            }
            else if (m_ThreadParamUserList_SearchAccount.IsDiplayDetail)
            {
                loadProoerty = TorvoLio_DirectoryGetNTAccountProperty.GetLDAPProperties(TorvoLio_DirectoryGetNTAccountProperty.TypeTorvoLio_NTAccountProperty.Group_SID_Description);
            }
            else
            {
                loadProoerty = TorvoLio_DirectoryGetNTAccountProperty.GetLDAPProperties(TorvoLio_DirectoryGetNTAccountProperty.TypeTorvoLio_NTAccountProperty.Group_SID);
            }
            return loadProoerty;
        }

        /// <summary>
        /// OK mode looks for an exact, upper-case compared name on the fixed server. Search mode
        /// lists the machine's groups and users and keeps those whose names contain the search
        /// word. The root entry is disposed when the loop ends or returns early.
        /// </summary>
        private void SearchUser_WINNT()
        {
            if (m_ThreadParamUserList_SearchAccount.IsMaxRowOver) return;
            // DirectoryEntryのリストを取得する場合はAccountを指定するだけでOK
            STRUCT_strServerName_Original strServerName_Original;
            strServerName_Original.value = m_strServerName_Fixed.value;

            if (m_ThreadParamUserList_SearchAccount.typeUserListSearchType == TypeUserListSearchType.OK)
            {
                #region "目視確認用
                // WINNTからSIDを見つけた
                DirectoryEntry de = TorvoLio_DirectoryFindOne.FindOne_WinNT(TorvoLio_DirectoryFindOne.TypeFindOne_WinNT.SearchLoop_Compare_UpperCase, strServerName_Original, m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName, m_ThreadParamUserList_SearchAccount.blSearch_Option.value);
                if (de != null)
                {
                    m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyNT(de);
                    SetFoundFirstNTAccount(TypeSetFoundFirstNTAccount.FindWINNT);
                    m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount++;
                }
                #endregion
            }
            else if (checkBoxGroup.Checked || checkBoxUser.Checked)
            {
                // クローズしないと、Excel掃除されない
                using (DirectoryEntry de = new DirectoryEntry(TorvoLio_Directory.GetWinNT_Root(strServerName_Original)))
                {
                    // ディレクトリ以下のアカウントを取得
                    if (m_ThreadParamUserList_SearchAccount.IscheckBoxGroup) de.Children.SchemaFilter.Add("Group");
                    if (m_ThreadParamUserList_SearchAccount.IscheckBoxUser) de.Children.SchemaFilter.Add("User");
                    foreach (DirectoryEntry node in de.Children)
                    {
                        // キャンセルされた場合、終了
                        if (IsCancelOutputThread())
                        {
                            return;
                        }
                        m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyNT(node);
                        // 検索条件にuserbとかmachineとか特定ドメイン・マシンに対して調べると、many many出る。w⇒通信切断状態になる。
                        AddUserList_Sub_StartWith_ForWinNT_WellKnown_OnSearch(m_ThreadParamUserList_SearchAccount);

                        // 指定件数以上であれば、、
                        if (m_ThreadParamUserList_SearchAccount.IsMaxRowOver) return;
                    }
                }
            }
        }
        /// <summary>
        /// Well-known accounts come from a fixed table keyed by name. Entries whose prefix is
        /// "BUILTIN" are skipped in both modes. OK looks up the typed name as a key. Search walks
        /// every key and keeps names containing the search word.
        /// </summary>
        private void SearchUser_WellKnow()
        {
            if (m_ThreadParamUserList_SearchAccount.IsMaxRowOver) return;

            if (m_ThreadParamUserList_SearchAccount.typeUserListSearchType == TypeUserListSearchType.OK)
            {
                #region "目視確認用"
                // WellKnow
                object objPrifix = TorvoLio_NTAccountString.GetWellKnownPrifixs()[m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName.value];
                if (objPrifix != null &&
                    objPrifix.ToString() != "BUILTIN"
                    )
                {
                    STRUCT_strNTAccount_Prifix strNTAccount_Prifix;
                    strNTAccount_Prifix.value = objPrifix.ToString();
                    m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyWellKnown(strNTAccount_Prifix, m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName);
                    SetFoundFirstNTAccount(TypeSetFoundFirstNTAccount.FindWellKnown);
                    m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount++;
                }
                #endregion
            }
            else
            {
                foreach (string strWellKnow in TorvoLio_NTAccountString.GetWellKnownPrifixs().Keys)
                {
                    // キャンセルされた場合、終了
                    if (IsCancelOutputThread())
                    {
                        return;
                    }
                    object objPrifix = TorvoLio_NTAccountString.GetWellKnownPrifixs()[strWellKnow];
                    if (objPrifix.ToString() != "BUILTIN")
                    {
                        STRUCT_strNTAccount_Prifix strNTAccount_Prifix;
                        strNTAccount_Prifix.value = objPrifix.ToString();
                        STRUCT_strNTAccount_samAccountName strNTAccount_samAccountName;
                        strNTAccount_samAccountName.value = strWellKnow;
                        m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyWellKnown(strNTAccount_Prifix, strNTAccount_samAccountName);
                        AddUserList_Sub_StartWith_ForWinNT_WellKnown_OnSearch(m_ThreadParamUserList_SearchAccount);
                        // 指定件数以上であれば、、
                        if (m_ThreadParamUserList_SearchAccount.IsMaxRowOver) return;
                    }
                }
            }
        }

        /// <summary>
        /// Records the long name of the account just found in OK mode. If its short name matches a
        /// non-BUILTIN well-known key, ignoring case, it is first converted to its well-known form.
        /// The prefix column then decides the format: empty gives the bare name, otherwise
        /// "PREFIX\name", for example "CORP\GroupA".
        /// </summary>
        private void SetFoundFirstNTAccount(TypeSetFoundFirstNTAccount typeSetFoundFirstNTAccount)
        {
            foreach (DictionaryEntry de in TorvoLio_NTAccountString.GetWellKnownPrifixs())
            {
                if (de.Value.ToString() != "BUILTIN")
                {
                    STRUCT_strNTAccount_Prifix strNTAccount_Prifix;
                    strNTAccount_Prifix.value = de.Value.ToString();

                    if (string.Compare(de.Key.ToString(), m_ThreadParamUserList_SearchAccount.m_torvolio_NTAccountProperty.strNTAccount_samAccountName.value, true) == 0)
                    {
                        m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyWellKnown(strNTAccount_Prifix, m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName);
                        break;
                    }
                }
            }

            // 漏れ対策
            STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;
            strNTAccount_LongName_Fixed.value = "";
            if (m_ThreadParamUserList_SearchAccount.lvData[1] == "") // 実質BUILT_IN
            {
                strNTAccount_LongName_Fixed.value = m_ThreadParamUserList_SearchAccount.m_torvolio_NTAccountProperty.strNTAccount_samAccountName.value;
            }
            else
            {
                strNTAccount_LongName_Fixed.value = m_ThreadParamUserList_SearchAccount.lvData[1] + "\\" + m_ThreadParamUserList_SearchAccount.m_torvolio_NTAccountProperty.strNTAccount_samAccountName.value;
            }
            m_strFound_strFoundstrNTAccount_LongName_Fixeds.Add(strNTAccount_LongName_Fixed);
        }

        /// <summary>
        /// Filters entries that arrive unfiltered from the machine listing and the well-known
        /// table. An empty search word keeps every entry. Otherwise an entry is kept when its name
        /// contains the word anywhere, ignoring case, and the search type is Search. For example,
        /// "adm" keeps "Administrator" and "SiteAdmins".
        /// </summary>
        private void AddUserList_Sub_StartWith_ForWinNT_WellKnown_OnSearch(ThreadParamUserList_SearchAccount threadParamUserList_SearchAccount)
        {
            // 指定アカウントで始まる（完全一致）。
            bool strFLFlag = false;
            if (threadParamUserList_SearchAccount.strNTAccount_samAccountName.value != "")
            {
                if (threadParamUserList_SearchAccount.m_torvolio_NTAccountProperty.strNTAccount_samAccountName.value.IndexOf(threadParamUserList_SearchAccount.strNTAccount_samAccountName.value, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // 検索のみ選んでいるか、LIKEのみ
                    // 完全に一致だったらそのまま出していたようだ
                    // なので、"WinNTでは、検索のみ対応
                    if (threadParamUserList_SearchAccount.typeUserListSearchType == TypeUserListSearchType.Search)
                    {
                        strFLFlag = true;
                    }
                }
            }
            else
            {
                strFLFlag = true;
            }
            if (strFLFlag)
            {
                AddUserList_Sub(threadParamUserList_SearchAccount);
            }
        }

        /// <summary>
        /// Adds the converted account as one row. In ListView mode the item is built on the UI
        /// thread from lvData. In spreadsheet mode it is written at the current row count. The
        /// count is then increased by ScreenUpdate_Refresh.
        /// </summary>
        private void AddUserList_Sub(ThreadParamUserList_SearchAccount threadParamUserList_SearchAccount)
        {
            if (m_UserListMode == UserListMode.ListView)
            {
                TorvoLio_Dispatcher.Invoke(
                    this,
                    delegate ()
                    {
                        ListViewItem lvItem = new ListViewItem(threadParamUserList_SearchAccount.lvData, 0);
                        Color clr = threadParamUserList_SearchAccount.m_torvolio_NTAccountProperty.colorGroupOrUser;
                        if (clr != Color.Empty)
                        {
                            // A sub-item's own BackColor only shows when the item style is
                            // switched off for its sub-items. The group-or-user cell is coloured
                            // only when a colour is set.
                            lvItem.UseItemStyleForSubItems = false;
                            lvItem.SubItems[LISTVIEW_COLUMN_NTACCOUNT_GROUPORUSER].BackColor = clr;
                        }
                        listViewUserList.Items.Add(lvItem);
                    }
                );
            }
            else
            {
                UserMatrix_AddRow(m_ThreadParamUserList_SearchAccount.wsInfo.IDX_RowCount);
            }
            ScreenUpdate_Refresh();
        }

        private void UserList_Shown(object sender, EventArgs e)
        {
            textBoxSearchWord.Focus();
        }

        /// <summary>
        /// Both key handlers store the choice in FADConfig.fadConval.SRCKEY, where Init_ListView
        /// reads it the next time the form opens. A switch fires both handlers, and they store the
        /// same value.
        /// </summary>
        private void radioAccount_Changed(object sender, EventArgs e)
        {
            if (radioAccount.Checked)
            {
                FADConfig.fadConval.SRCKEY = true;
            }
            else
            {
                FADConfig.fadConval.SRCKEY = false;
            }
        }

        private void radioDisplay_Changed(object sender, EventArgs e)
        {
            if (radioDisplay.Checked)
            {
                FADConfig.fadConval.SRCKEY = false;
            }
            else
            {
                FADConfig.fadConval.SRCKEY = true;
            }
        }

        /// <summary>
        /// Normal, level 0, re-enables the Group/User box and turns off the custom level spinner.
        /// </summary>
        private void radioButtonRecurcive0_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownRecurciveAnyLevel.Enabled = false;
            subRadioButtonRecurcive(true);
        }
        private void radioButtonRecurcive1_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownRecurciveAnyLevel.Enabled = false;
            subRadioButtonRecurcive(false);
        }

        /// <summary>
        /// Any level enables the spinner, whose value SearchAccount reads as the recursion depth.
        /// </summary>
        private void radioButtonRecurciveAny_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownRecurciveAnyLevel.Enabled = true;
            subRadioButtonRecurcive(false);
        }

        /// <summary>
        /// A recursive mode locks the Group/User box on Group only, with the other types cleared,
        /// so only groups are searched and their members expanded. Normal gives the box back
        /// without changing the ticks.
        /// </summary>
        private void subRadioButtonRecurcive(bool IsRecurcive0)
        {
            // group/User 無効状態による強制的にGroupを機能させる
            groupBoxGroupOrUser.Enabled = IsRecurcive0;
            // Recorded so that ButtonEnabled(true) after a search restores this state instead of
            // re-enabling the box.
            m_groupBoxGroupOrUserEnabled = groupBoxGroupOrUser.Enabled;
            if (!IsRecurcive0)
            {
                checkBoxGroup.Checked = true;
                checkBoxOther.Checked = false;
                checkBoxUser.Checked = false;
                checkBoxWellKnown.Checked = false;
            }
        }
    }
}
