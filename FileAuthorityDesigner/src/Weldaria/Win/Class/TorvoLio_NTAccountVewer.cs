/*
 * Shows the directory properties of one NT account or LDAP group in a window: its group/user name,
 * its prefix, whether it is domain, local or well-known, and two lists of the names it contains
 * and the names it belongs to. An account is loaded through Init_NTAccount, or through Init_CN
 * when the key is a full LDAP DN. Both look the account up, store it in
 * m_torvolio_NTAccountProperty and hand over to Init_Sub, which fills the controls, rebuilds both
 * lists and appends the key to the history combo box. Double-clicking a row, the back and next
 * buttons and picking a history entry all go back through Init_CN or Init_NTAccount. Two flags
 * keep history navigation from adding entries again. The three threaded overrides look up each
 * listed name and then write the group/user name and colour into the first column of every row.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Weldaria.Win.Class;
using Weldaria.Common.Class;
using Weldaria.Common.Object;

namespace Weldaria.Win.Class
{
    /// <summary>
    /// Window that shows one account and lets the user step through related accounts, keeping a
    /// history of every account opened.
    /// </summary>
    public class TorvoLio_NTAccountVewer : Weldaria.Win.Class.TorvoLio_FormBase300_Thread_AuthorityTab_GroupOrUser
    {
        #region プライベート変数設定
        #region プロパティ変数
        /// <summary>
        /// Account now on show; it is replaced only when a lookup returns non-null, so a failed
        /// lookup leaves the previous account and its lists in place.
        /// </summary>
        TorvoLio_NTAccountProperty m_torvolio_NTAccountProperty;
        /// <summary>
        /// Becomes true in the Load handler; Init_Sub starts the threaded row update only after
        /// this, so a call to Init_NTAccount before the form is shown fills the lists and leaves
        /// the update to Load.
        /// </summary>
        private bool m_IsLoaded = false;
        /// <summary>
        /// Server/file root given to Init_NTAccount; history navigation, double-click and the
        /// NT-account cache lookups reuse it, and it stays the empty value from the constructor
        /// until Init_NTAccount is first called.
        /// </summary>
        private STRUCT_strServerName_FileRoot m_strServerName_FileRoot;
        #endregion
        #region 定数
        /// <summary>
        /// Column order of both list views: 0 holds the group/user name filled in by
        /// UpdateListView, 1 the NT account or short CN name, 2 the full LDAP DN, or "" for non-AD
        /// rows.
        /// </summary>
        private const int LISTVIEW_COLUMN_GROUPORUSER = 0;
        private const int LISTVIEW_COLUMN_NTACCOUNT = 1;
        private const int LISTVIEW_COLUMN_DETAIL = 2;
        /// <summary>
        /// Pixel widths for the three columns, re-applied each time ClearList rebuilds the columns.
        /// </summary>
        private const int COLUMN_WIDTH_1 = 50;
        private const int COLUMN_WIDTH_2 = 150;
        private const int COLUMN_WIDTH_3 = 150;
        /// <summary>
        /// Localized base title; Init_Sub appends " - " and the account name to it.
        /// </summary>
        private string TITLE = TorvoLio_MessageManager.Message(2040);
        #endregion
        #endregion
        /// <summary>
        /// Set by the history handler so that the Init_Sub it triggers does not add the entry being
        /// revisited again.
        /// </summary>
        private bool Skip_AddItem;
        /// <summary>
        /// Set while Init_Sub adds and selects a new history entry, so the SelectedIndexChanged
        /// raised by that selection does not reload the same account.
        /// </summary>
        private bool Skip_comboBoxHistory_SelectedIndexChanged;
        #region コンストラクタ
        /// <summary>
        /// Replaces the designer captions with localized messages and starts with an empty
        /// server/file root.
        /// </summary>
        public TorvoLio_NTAccountVewer()
        {
            InitializeComponent();
            ShowIcon = false;
            groupBoxDomainOrLocal.Text = TorvoLio_MessageManager.Message(2054);
            radioButtonDomain.Text = TorvoLio_MessageManager.Message(2055);
            radioButtonLocal.Text = TorvoLio_MessageManager.Message(2056);
            label4.Text = TorvoLio_MessageManager.Message(2052);
            label2.Text = TorvoLio_MessageManager.Message(2053);
            label1.Text = TorvoLio_MessageManager.Message(2050);
            label5.Text = TorvoLio_MessageManager.Message(2051);
            buttonGoBack.Text = "←";
            buttonGoNext.Text = "→";
            this.Text = TITLE;
            this.m_strServerName_FileRoot = Weldaria.Common.Object.TorvoLio_NTAccountString.GetEmpty_strServerName_FileRoot();
        }

        /// <summary>
        /// Starts the first threaded update of list rows that may already have been filled by an
        /// Init_* call made before the form was shown.
        /// </summary>
        private void TorvoLio_EnterNTAccount_Load(object sender, EventArgs e)
        {
            m_IsLoaded = true;
            ThreadDisplayGroupOrUser();
        }
        #endregion
        #region 公開メソッド
        /// <summary>
        /// Loads an account keyed by its full LDAP DN; the DN itself becomes the history entry,
        /// while the text box shows the NT account name taken from the loaded property.
        /// </summary>
        private void Init_CN(STRUCT_strLDAP_DN_Full strCN_Name_LongName)
        {
            try
            {
                // The top panel stays disabled until the lookup fails, throws, or Init_Sub's
                // finally block re-enables it.
                EnableControl(false);
                TorvoLio_NTAccountProperty torvolio_NTAccountProperty = TorvoLio_DirectoryGetNTAccountProperty.GetNTAccountPropertyByCN(Weldaria.Common.Object.TorvoLio_DirectoryGetNTAccountProperty.TypeTorvoLio_NTAccountProperty.Group_SID_Description_Member, strCN_Name_LongName);
                // No account found: log, show the message and re-enable the panel; the history and
                // the current account are left unchanged.
                if (torvolio_NTAccountProperty == null)
                {
                    string strMessage = TorvoLio_MessageManager.Message(2041) + Environment.NewLine + "Key; strCN_Name_LongName=" + strCN_Name_LongName.value + Environment.NewLine + "(PG = TorvoLio_NTAccountVewer.Init-->TorvoLio_DirectoryFindOneEx.GetNTAccountProperty_Realtime)";
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessage, new Exception(strMessage));
                    TorvoLio_Message.Show(this, strMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    EnableControl(true);
                }
                else
                {
                    m_torvolio_NTAccountProperty = torvolio_NTAccountProperty;
                    TorvoLio_NTAccountString ntAccount = new TorvoLio_NTAccountString(m_torvolio_NTAccountProperty.strNTAccount_LongName_Fixed);
                    textBoxNTAccount_LongName_Fixed.Text = m_torvolio_NTAccountProperty.strNTAccount_LongName_Fixed.value;
                    Init_Sub(strCN_Name_LongName.value);
                }

            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                EnableControl(true);
            }
        }
        /// <summary>
        /// Public entry point: loads an account by NT account name, and the name becomes the
        /// history entry.
        /// </summary>
        public void Init_NTAccount(STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed, STRUCT_strServerName_FileRoot strServerName_FileRoot)
        {
            try
            {
                // Stored before the lookup, so it is kept for later navigation even when the
                // lookup fails.
                this.m_strServerName_FileRoot = strServerName_FileRoot;

                EnableControl(false);
                TorvoLio_NTAccountProperty torvolio_NTAccountProperty = TorvoLio_DirectoryGetNTAccountProperty.GetNTAccountPropertyByNTAccount(Weldaria.Common.Object.TorvoLio_DirectoryGetNTAccountProperty.TypeTorvoLio_NTAccountProperty.Group_SID_Description_Member, strNTAccount_LongName_Fixed, strServerName_FileRoot);
                if (torvolio_NTAccountProperty == null)
                {
                    string strMessage = TorvoLio_MessageManager.Message(2041) + Environment.NewLine + "Key; strNTAccount_LongName_Fixed=" + strNTAccount_LongName_Fixed.value + Environment.NewLine + "(PG = TorvoLio_NTAccountVewer.Init-->TorvoLio_DirectoryFindOneEx.GetNTAccountProperty_Realtime)";
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessage, new Exception(strMessage));
                    TorvoLio_Message.Show(this, strMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    EnableControl(true);
                }
                else
                {
                    m_torvolio_NTAccountProperty = torvolio_NTAccountProperty;
                    textBoxNTAccount_LongName_Fixed.Text = strNTAccount_LongName_Fixed.value;
                    Init_Sub(strNTAccount_LongName_Fixed.value);
                }

            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                EnableControl(true);
            }
        }
        /// <summary>
        /// Fills the form from m_torvolio_NTAccountProperty and records strHistory in the history
        /// unless Skip_AddItem is set; any exception is logged and shown, and the panel is always
        /// re-enabled.
        /// </summary>
        private void Init_Sub(string strHistory)
        {
            try
            {
                textBoxMessage.Text = TorvoLio_MessageManager.Message(2042);
                this.Text = TITLE + " - " + textBoxNTAccount_LongName_Fixed.Text;
                textGroupOrUserName.Text = m_torvolio_NTAccountProperty.strGroupOrUserName;
                textBoxDomainOrMachineName1.Text = m_torvolio_NTAccountProperty.strNTAccount_Prifix.value;
                // The disabled radio buttons only display the account type; a type outside the
                // three cases leaves them as they were.
                switch (m_torvolio_NTAccountProperty.GetDataType())
                {
                    case TorvoLio_NTAccountProperty.DataType.AD:
                        // AD accounts whose samAccountName is "Domain Users" get an extra warning
                        // in the message box in place of the default text.
                        if ("Domain Users" == m_torvolio_NTAccountProperty.strNTAccount_samAccountName.value)
                        {
                            textBoxMessage.Text = "■「Domain Users」" + TorvoLio_MessageManager.Message(2043) + Environment.NewLine + TorvoLio_MessageManager.Message(2044);
                        }
                        radioButtonDomain.Checked = true;
                        break;
                    case TorvoLio_NTAccountProperty.DataType.NT:
                        radioButtonLocal.Checked = true;
                        break;
                    case TorvoLio_NTAccountProperty.DataType.WellKnown:
                        radioButtonWellKnown.Checked = true;
                        break;
                    default:
                        break;
                }
                // ClearList must run first, because ListView.Clear also removes the columns, and
                // AddListView fills items into the rebuilt three columns.
                ClearList();
                AddListView(m_torvolio_NTAccountProperty.GetDataType(), m_torvolio_NTAccountProperty.GetMembers(), listViewMember);
                AddListView(m_torvolio_NTAccountProperty.GetDataType(), m_torvolio_NTAccountProperty.GetMemberofs(), listViewMemberof);

                // Before Load, the Load handler starts this update instead.
                if (m_IsLoaded)
                {
                    ThreadDisplayGroupOrUser();
                }

                //履歴更新
                if (!Skip_AddItem)
                {
                    //履歴更新を行わない為のフラグon
                    Skip_comboBoxHistory_SelectedIndexChanged = true;
                    //新規アイテム追加
                    int intNewIndex = this.comboBoxHistory.Items.Add(strHistory);
                    //追加したアイテムを選択
                    this.comboBoxHistory.SelectedIndex = intNewIndex;
                    //履歴更新を行わない為のフラグoff
                    Skip_comboBoxHistory_SelectedIndexChanged = false;
                }

                //ポジション
                this.textBoxPos.Text = (this.comboBoxHistory.SelectedIndex + 1).ToString();

                // Example: 3 entries with index 1 selected show position "2" and enable both
                // buttons; at index 0 Back is disabled, at index 2 Next is disabled.
                if (this.comboBoxHistory.SelectedIndex == 0)
                {
                    buttonGoBack.Enabled = false;
                }
                else
                {
                    buttonGoBack.Enabled = true;
                }
                if (this.comboBoxHistory.SelectedIndex < this.comboBoxHistory.Items.Count - 1)
                {
                    buttonGoNext.Enabled = true;
                }
                else
                {
                    buttonGoNext.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs after both success and failure, so the panel disabled by Init_CN or
                // Init_NTAccount is released here.
                EnableControl(true);
            }
        }
        /// <summary>
        /// Enables or disables only the top panel (history, buttons, text boxes); the list views in
        /// the lower panel stay usable.
        /// </summary>
        private void EnableControl(bool IsEnabled)
        {
            try
            {
                splitContainerMain.Panel1.Enabled = IsEnabled;
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Adds one row per string in arrayList, reading each string as a full DN for AD accounts
        /// or as an NT account name for local ones; a null list adds nothing.
        /// </summary>
        private void AddListView(TorvoLio_NTAccountProperty.DataType dataType, ArrayList arrayList, System.Windows.Forms.ListView lv)
        {

            if (arrayList != null)
            {
                // The same array is refilled for every row; column 0 is never written here and is
                // filled later by UpdateListView.
                string[] strColums = new string[3];
                lv.BeginUpdate();
                foreach (string strNTAccountOrCN_Name_LongName in arrayList)
                {
                    ListViewItem lvItem;
                    switch (dataType)
                    {
                        // Example: a full DN is shortened by ConvertCNNameLongToShort for column
                        // 1, and the full DN is kept in column 2 so that double-click and
                        // UpdateListView can use it.
                        case TorvoLio_NTAccountProperty.DataType.AD:
                            STRUCT_strLDAP_DN_Full strLDAP_DN_Full;
                            strLDAP_DN_Full.value = strNTAccountOrCN_Name_LongName;
                            string strCN_Name_shortName = TorvoLio_Directory.ConvertCNNameLongToShort(strLDAP_DN_Full).value;
                            strColums[LISTVIEW_COLUMN_NTACCOUNT] = strCN_Name_shortName;
                            strColums[LISTVIEW_COLUMN_DETAIL] = strNTAccountOrCN_Name_LongName;

                            break;
                        // The empty detail column is what UpdateListView later tests to choose the
                        // NT-account lookup over the DN lookup.
                        case TorvoLio_NTAccountProperty.DataType.NT:
                            strColums[LISTVIEW_COLUMN_NTACCOUNT] = strNTAccountOrCN_Name_LongName;
                            strColums[LISTVIEW_COLUMN_DETAIL] = "";
                            break;
                        // Well-known accounts cannot be listed; the exception reaches Init_Sub's
                        // catch, which logs and shows it.
                        case TorvoLio_NTAccountProperty.DataType.WellKnown:
                            throw new Exception("TorvoLio_NTAccountVewer.AddListView; " + TorvoLio_MessageManager.Message(2045));
                    }
                    lvItem = new ListViewItem(strColums, 0);
                    lv.Items.Add(lvItem);
                }
                // Setting the sorter sorts the list at once by the group/user column.
                lv.ListViewItemSorter = new TorvoLio_ListViewItemComparer(LISTVIEW_COLUMN_GROUPORUSER);
                lv.EndUpdate();
            }
        }
        /// <summary>
        /// Clears items and columns of both lists and rebuilds the three columns; the middle header
        /// differs between the member list and the member-of list.
        /// </summary>
        private void ClearList()
        {
            listViewMember.Clear();
            listViewMember.Columns.Add(Weldaria.Common.Object.TorvoLio_MessageManager.Message(2046), COLUMN_WIDTH_1, HorizontalAlignment.Left);
            listViewMember.Columns.Add(Weldaria.Common.Object.TorvoLio_MessageManager.Message(2047), COLUMN_WIDTH_2, HorizontalAlignment.Left);
            listViewMember.Columns.Add(Weldaria.Common.Object.TorvoLio_MessageManager.Message(2048), COLUMN_WIDTH_3, HorizontalAlignment.Left);
            listViewMemberof.Clear();
            listViewMemberof.Columns.Add(Weldaria.Common.Object.TorvoLio_MessageManager.Message(2046), COLUMN_WIDTH_1, HorizontalAlignment.Left);
            listViewMemberof.Columns.Add(Weldaria.Common.Object.TorvoLio_MessageManager.Message(2049), COLUMN_WIDTH_2, HorizontalAlignment.Left);
            listViewMemberof.Columns.Add(Weldaria.Common.Object.TorvoLio_MessageManager.Message(2048), COLUMN_WIDTH_3, HorizontalAlignment.Left);
        }
        #endregion

        #region ボタン押下処理
        private void buttonOK_Click(object sender, EventArgs e)
        {

        }
        #endregion

        #region コントロールのイベント
        /// <summary>
        /// Re-sorts the member list by the clicked column.
        /// </summary>
        private void listViewMember_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Set the ListViewItemSorter property to a new ListViewItemComparer 
            // object. Setting this property immediately sorts the 
            // ListView using the ListViewItemComparer object.
            try
            {
                this.listViewMember.ListViewItemSorter = new TorvoLio_ListViewItemComparer(e.Column);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void listViewMemberof_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Set the ListViewItemSorter property to a new ListViewItemComparer 
            // object. Setting this property immediately sorts the 
            // ListView using the ListViewItemComparer object.
            try
            {
                this.listViewMemberof.ListViewItemSorter = new TorvoLio_ListViewItemComparer(e.Column);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region ダブルクリック
        /// <summary>
        /// Opens the account in the row that has focus.
        /// </summary>
        private void listViewMember_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                listViewItem_DoubleClick(listViewMember.FocusedItem);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void listViewMemberof_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                listViewItem_DoubleClick(listViewMemberof.FocusedItem);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Opens the account in a row as a new step of history: every entry after the current one
        /// is removed first, so the entry added by Init_Sub becomes the last one.
        /// </summary>
        private void listViewItem_DoubleClick(ListViewItem listViewItem)
        {
            try
            {
                if (m_torvolio_NTAccountProperty != null)
                {
                    int intPos = comboBoxHistory.SelectedIndex;
                    //リストの末尾側の削除
                    int len = comboBoxHistory.Items.Count;
                    // Example: 5 entries with index 1 selected give i = 2, 3, 4, so RemoveAt(2)
                    // runs three times and indices 0 and 1 remain.
                    for (int i = intPos + 1; i < len; i++)
                    {
                        comboBoxHistory.Items.RemoveAt(intPos + 1);
                    }
                    // The type of the account on show decides how the row is read, since
                    // AddListView built every row of both lists by that same type.
                    switch (m_torvolio_NTAccountProperty.GetDataType())
                    {
                        case TorvoLio_NTAccountProperty.DataType.AD:
                            STRUCT_strLDAP_DN_Full strLDAP_DN_Full;
                            STRUCT_strNTAccount_Prifix strNTAccount_Prifix;

                            // AD rows keep the full DN in the detail column.
                            strLDAP_DN_Full.value = listViewItem.SubItems[2].Text;
                            strNTAccount_Prifix.value = textBoxDomainOrMachineName1.Text;
                            Init_CN(strLDAP_DN_Full);

                            break;
                        case TorvoLio_NTAccountProperty.DataType.WellKnown:
                        case TorvoLio_NTAccountProperty.DataType.NT:
                            STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;

                            // Local and well-known rows are opened by the NT account name in
                            // column 1, with the stored server/file root.
                            strNTAccount_LongName_Fixed.value = listViewItem.SubItems[1].Text;
                            Init_NTAccount(strNTAccount_LongName_Fixed, m_strServerName_FileRoot);

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region ボタン
        /// <summary>
        /// Moving the selection raises SelectedIndexChanged, which loads that entry without adding
        /// history; the button is disabled at index 0.
        /// </summary>
        private void buttonGoBack_Click(object sender, EventArgs e)
        {
            try
            {
                comboBoxHistory.SelectedIndex--;
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Same as Back in the other direction; the button is disabled on the last entry.
        /// </summary>
        private void buttonGoNext_Click(object sender, EventArgs e)
        {
            try
            {
                comboBoxHistory.SelectedIndex++;
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        /// <summary>
        /// Loads the selected history entry with Skip_AddItem set, so the history is not extended;
        /// the handler does nothing while Init_Sub itself is selecting a new entry.
        /// </summary>
        private void comboBoxHistory_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (Skip_comboBoxHistory_SelectedIndexChanged)
                {
                    return;
                }

                //アイテム追加しない
                Skip_AddItem = true;

                string strNTAccountOrCN_Name_LongName = this.comboBoxHistory.SelectedItem.ToString();


                // History entries are full DNs from Init_CN or NT account names from
                // Init_NTAccount, and IsNTAccount_CNName sends each back to the loader it came
                // from.
                if (TorvoLio_NTAccountString.IsNTAccount_CNName(strNTAccountOrCN_Name_LongName))
                {
                    STRUCT_strLDAP_DN_Full strCN_Name_LongName;
                    strCN_Name_LongName.value = strNTAccountOrCN_Name_LongName;
                    Init_CN(strCN_Name_LongName);
                }
                else
                {
                    STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;
                    strNTAccount_LongName_Fixed.value = strNTAccountOrCN_Name_LongName;
                    Init_NTAccount(strNTAccount_LongName_Fixed, m_strServerName_FileRoot);
                }

                //アイテム追加する
                Skip_AddItem = false;
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        #region スレッド表示制御
        /// <summary>
        /// Hands the account on show to the inherited threaded update as its state object; before
        /// any account is loaded this is null.
        /// </summary>
        protected override object ThreadDisplayGroupOrUser_Sub()
        {
            return m_torvolio_NTAccountProperty;
        }
        /// <summary>
        /// Looks up every member and member-of name of the passed account, one lookup per name;
        /// null state or null lists are skipped.
        /// </summary>
        protected override void ThreadPoolDisplayGroupOrUser_Sub(object state)
        {
            if (state != null)
            {
                TorvoLio_NTAccountProperty torvolio_NTAccountProperty = (TorvoLio_NTAccountProperty)state;

                ArrayList arrayListMember = torvolio_NTAccountProperty.GetMembers();
                if (arrayListMember != null)
                {
                    foreach (string strNTAccountOrCN_Name_LongName in arrayListMember)
                    {
                        ThreadPoolDisplayGroupOrUser_Sub_Cache(strNTAccountOrCN_Name_LongName);
                    }
                }

                ArrayList arrayListMemberof = torvolio_NTAccountProperty.GetMemberofs();
                if (arrayListMemberof != null)
                {
                    foreach (string strNTAccountOrCN_Name_LongName in arrayListMemberof)
                    {
                        ThreadPoolDisplayGroupOrUser_Sub_Cache(strNTAccountOrCN_Name_LongName);
                    }
                }
            }
        }
        /// <summary>
        /// Picks the cache lookup by the string's form: full DNs use the DN lookup, anything else
        /// the NT-account lookup with the stored server/file root; the result is discarded.
        /// </summary>
        private void ThreadPoolDisplayGroupOrUser_Sub_Cache(string strNTAccountOrCN)
        {

            if (TorvoLio_NTAccountString.IsNTAccount_CNName(strNTAccountOrCN))
            {
                STRUCT_strLDAP_DN_Full strUsersOrGroupName_DN_Full;

                strUsersOrGroupName_DN_Full.value = strNTAccountOrCN;

                TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByLDAP_DN_Full_Cache(strUsersOrGroupName_DN_Full);
            }
            else
            {
                STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;

                strNTAccount_LongName_Fixed.value = strNTAccountOrCN;

                TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByNTAccount_Cache(strNTAccount_LongName_Fixed, m_strServerName_FileRoot);
            }
        }
        /// <summary>
        /// Refreshes both lists with the result of the threaded step; a non-null param_ex marks
        /// every row as failed.
        /// </summary>
        protected override void CallBackDisplayGroupOrUser_Sub(Exception param_ex)
        {
            try
            {
                UpdateListView(listViewMember, param_ex);
                UpdateListView(listViewMemberof, param_ex);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Fills column 0 of every row with the account's group/user name and colour, between
        /// BeginUpdate and EndUpdate; EndUpdate sits in finally so a failure cannot leave the list
        /// frozen.
        /// </summary>
        private void UpdateListView(System.Windows.Forms.ListView lv, Exception param_ex)
        {
            lv.BeginUpdate();
            try
            {
                foreach (ListViewItem item in lv.Items)
                {
                    if (param_ex == null)
                    {
                        try
                        {
                            TorvoLio_NTAccountProperty torvolio_NTAccountProperty = null;
                            // An empty detail column marks a non-AD row, as written by
                            // AddListView.
                            if (item.SubItems[LISTVIEW_COLUMN_DETAIL].Text == "")
                            {
                                //CN名がない場合
                                STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;
                                strNTAccount_LongName_Fixed.value = item.SubItems[LISTVIEW_COLUMN_NTACCOUNT].Text;

                                torvolio_NTAccountProperty = TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByNTAccount_Cache(strNTAccount_LongName_Fixed, m_strServerName_FileRoot);
                            }
                            else
                            {
                                //CN名がある場合
                                STRUCT_strLDAP_DN_Full strLDAP_DN_Full;
                                strLDAP_DN_Full.value = item.SubItems[LISTVIEW_COLUMN_DETAIL].Text;

                                torvolio_NTAccountProperty = TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByLDAP_DN_Full_Cache(strLDAP_DN_Full);
                            }
                            // Assumes the cache lookup returns an account; a null result throws
                            // and ends up in the per-row catch below.
                            item.SubItems[LISTVIEW_COLUMN_GROUPORUSER].Text = torvolio_NTAccountProperty.strGroupOrUserName;
                            Color colorGroupOrUser = torvolio_NTAccountProperty.colorGroupOrUser;
                            // UseItemStyleForSubItems must be false, or WinForms ignores the
                            // sub-item's BackColor; Color.Empty leaves the row's default style.
                            if (colorGroupOrUser != Color.Empty)
                            {
                                item.UseItemStyleForSubItems = false;
                                item.SubItems[LISTVIEW_COLUMN_GROUPORUSER].BackColor = colorGroupOrUser;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing row gets an error text and a log entry, and the loop
                            // carries on with the next row.
                            string strMessage = "Error; " + ex.Message;
                            item.SubItems[LISTVIEW_COLUMN_GROUPORUSER].Text = "Error; " + strMessage;
                            TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessage, ex);
                        }
                    }
                    else
                    {
                        // With a failed threaded step, each row shows that exception's message and
                        // no lookup is made.
                        item.SubItems[LISTVIEW_COLUMN_GROUPORUSER].Text = "Error; " + param_ex.Message;
                    }
                }
            }
            finally
            {
                lv.EndUpdate();
            }
        }
        #endregion

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer component container, then the base form.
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
        /// Designer layout: the top panel of the split container has a fixed height and holds the
        /// account fields, history and buttons, and the bottom panel holds the two lists side by
        /// side; texts set here are overwritten in the constructor where it localizes them.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBoxNTAccount_LongName_Fixed = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.listViewMember = new System.Windows.Forms.ListView();
            this.listViewMemberof = new System.Windows.Forms.ListView();
            this.label4 = new System.Windows.Forms.Label();
            this.textGroupOrUserName = new System.Windows.Forms.TextBox();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.textBoxMessage = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxPos = new System.Windows.Forms.TextBox();
            this.buttonGoNext = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxHistory = new System.Windows.Forms.ComboBox();
            this.buttonGoBack = new System.Windows.Forms.Button();
            this.groupBoxDomainOrLocal = new System.Windows.Forms.GroupBox();
            this.radioButtonWellKnown = new System.Windows.Forms.RadioButton();
            this.textBoxDomainOrMachineName1 = new System.Windows.Forms.TextBox();
            this.radioButtonLocal = new System.Windows.Forms.RadioButton();
            this.radioButtonDomain = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.groupBoxDomainOrLocal.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(551, 17);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // textBoxNTAccount_LongName_Fixed
            // 
            this.textBoxNTAccount_LongName_Fixed.Location = new System.Drawing.Point(153, 73);
            this.textBoxNTAccount_LongName_Fixed.Name = "textBoxNTAccount_LongName_Fixed";
            this.textBoxNTAccount_LongName_Fixed.ReadOnly = true;
            this.textBoxNTAccount_LongName_Fixed.Size = new System.Drawing.Size(368, 19);
            this.textBoxNTAccount_LongName_Fixed.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 76);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(126, 12);
            this.label2.TabIndex = 6;
            this.label2.Text = "アカウント名(BuiltIn修正)";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.listViewMember, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.listViewMemberof, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 284F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(656, 284);
            this.tableLayoutPanel1.TabIndex = 9;
            // 
            // listViewMember
            // 
            this.listViewMember.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewMember.FullRowSelect = true;
            this.listViewMember.Location = new System.Drawing.Point(3, 3);
            this.listViewMember.Name = "listViewMember";
            this.listViewMember.Size = new System.Drawing.Size(322, 278);
            this.listViewMember.TabIndex = 0;
            this.listViewMember.UseCompatibleStateImageBehavior = false;
            this.listViewMember.View = System.Windows.Forms.View.Details;
            this.listViewMember.DoubleClick += new System.EventHandler(this.listViewMember_DoubleClick);
            this.listViewMember.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewMember_ColumnClick);
            // 
            // listViewMemberof
            // 
            this.listViewMemberof.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewMemberof.FullRowSelect = true;
            this.listViewMemberof.Location = new System.Drawing.Point(331, 3);
            this.listViewMemberof.Name = "listViewMemberof";
            this.listViewMemberof.Size = new System.Drawing.Size(322, 278);
            this.listViewMemberof.TabIndex = 1;
            this.listViewMemberof.UseCompatibleStateImageBehavior = false;
            this.listViewMemberof.View = System.Windows.Forms.View.Details;
            this.listViewMemberof.DoubleClick += new System.EventHandler(this.listViewMemberof_DoubleClick);
            this.listViewMemberof.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewMemberof_ColumnClick);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 59);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(79, 12);
            this.label4.TabIndex = 8;
            this.label4.Text = "グループ/ユーザ";
            // 
            // textGroupOrUserName
            // 
            this.textGroupOrUserName.Location = new System.Drawing.Point(153, 56);
            this.textGroupOrUserName.Name = "textGroupOrUserName";
            this.textGroupOrUserName.ReadOnly = true;
            this.textGroupOrUserName.Size = new System.Drawing.Size(368, 19);
            this.textGroupOrUserName.TabIndex = 0;
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerMain.IsSplitterFixed = true;
            this.splitContainerMain.Location = new System.Drawing.Point(0, 0);
            this.splitContainerMain.Name = "splitContainerMain";
            this.splitContainerMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainerMain.Panel1.Controls.Add(this.textBoxMessage);
            this.splitContainerMain.Panel1.Controls.Add(this.label5);
            this.splitContainerMain.Panel1.Controls.Add(this.textBoxPos);
            this.splitContainerMain.Panel1.Controls.Add(this.buttonGoNext);
            this.splitContainerMain.Panel1.Controls.Add(this.label1);
            this.splitContainerMain.Panel1.Controls.Add(this.comboBoxHistory);
            this.splitContainerMain.Panel1.Controls.Add(this.buttonGoBack);
            this.splitContainerMain.Panel1.Controls.Add(this.buttonCancel);
            this.splitContainerMain.Panel1.Controls.Add(this.groupBoxDomainOrLocal);
            this.splitContainerMain.Panel1.Controls.Add(this.label2);
            this.splitContainerMain.Panel1.Controls.Add(this.label4);
            this.splitContainerMain.Panel1.Controls.Add(this.textBoxNTAccount_LongName_Fixed);
            this.splitContainerMain.Panel1.Controls.Add(this.textGroupOrUserName);
            this.splitContainerMain.Panel2.Controls.Add(this.tableLayoutPanel1);
            this.splitContainerMain.Size = new System.Drawing.Size(656, 426);
            this.splitContainerMain.SplitterDistance = 138;
            this.splitContainerMain.TabIndex = 11;
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.Location = new System.Drawing.Point(153, 116);
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.ReadOnly = true;
            this.textBoxMessage.Size = new System.Drawing.Size(368, 19);
            this.textBoxMessage.TabIndex = 19;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 119);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(50, 12);
            this.label5.TabIndex = 18;
            this.label5.Text = "メッセージ";
            // 
            // textBoxPos
            // 
            this.textBoxPos.Location = new System.Drawing.Point(567, 92);
            this.textBoxPos.Name = "textBoxPos";
            this.textBoxPos.ReadOnly = true;
            this.textBoxPos.Size = new System.Drawing.Size(43, 19);
            this.textBoxPos.TabIndex = 17;
            this.textBoxPos.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // buttonGoNext
            // 
            this.buttonGoNext.Location = new System.Drawing.Point(614, 92);
            this.buttonGoNext.Name = "buttonGoNext";
            this.buttonGoNext.Size = new System.Drawing.Size(37, 19);
            this.buttonGoNext.TabIndex = 16;
            this.buttonGoNext.Text = "次へ";
            this.buttonGoNext.UseVisualStyleBackColor = true;
            this.buttonGoNext.Click += new System.EventHandler(this.buttonGoNext_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 97);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 15;
            this.label1.Text = "履歴";
            // 
            // comboBoxHistory
            // 
            this.comboBoxHistory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHistory.FormattingEnabled = true;
            this.comboBoxHistory.Location = new System.Drawing.Point(153, 94);
            this.comboBoxHistory.Name = "comboBoxHistory";
            this.comboBoxHistory.Size = new System.Drawing.Size(368, 20);
            this.comboBoxHistory.TabIndex = 14;
            this.comboBoxHistory.SelectedIndexChanged += new System.EventHandler(this.comboBoxHistory_SelectedIndexChanged);
            // 
            // buttonGoBack
            // 
            this.buttonGoBack.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.buttonGoBack.Location = new System.Drawing.Point(527, 92);
            this.buttonGoBack.Name = "buttonGoBack";
            this.buttonGoBack.Size = new System.Drawing.Size(37, 19);
            this.buttonGoBack.TabIndex = 13;
            this.buttonGoBack.Text = "前へ";
            this.buttonGoBack.UseVisualStyleBackColor = true;
            this.buttonGoBack.Click += new System.EventHandler(this.buttonGoBack_Click);
            // 
            // groupBoxDomainOrLocal
            // 
            this.groupBoxDomainOrLocal.Controls.Add(this.radioButtonWellKnown);
            this.groupBoxDomainOrLocal.Controls.Add(this.textBoxDomainOrMachineName1);
            this.groupBoxDomainOrLocal.Controls.Add(this.radioButtonLocal);
            this.groupBoxDomainOrLocal.Controls.Add(this.radioButtonDomain);
            this.groupBoxDomainOrLocal.Location = new System.Drawing.Point(12, 6);
            this.groupBoxDomainOrLocal.Name = "groupBoxDomainOrLocal";
            this.groupBoxDomainOrLocal.Size = new System.Drawing.Size(509, 44);
            this.groupBoxDomainOrLocal.TabIndex = 11;
            this.groupBoxDomainOrLocal.TabStop = false;
            this.groupBoxDomainOrLocal.Text = "Domain or Local";
            // 
            // radioButtonWellKnown
            // 
            this.radioButtonWellKnown.AutoSize = true;
            this.radioButtonWellKnown.Enabled = false;
            this.radioButtonWellKnown.Location = new System.Drawing.Point(190, 18);
            this.radioButtonWellKnown.Name = "radioButtonWellKnown";
            this.radioButtonWellKnown.Size = new System.Drawing.Size(77, 16);
            this.radioButtonWellKnown.TabIndex = 16;
            this.radioButtonWellKnown.TabStop = true;
            this.radioButtonWellKnown.Text = "WellKnown";
            this.radioButtonWellKnown.UseVisualStyleBackColor = true;
            // 
            // textBoxDomainOrMachineName1
            // 
            this.textBoxDomainOrMachineName1.Location = new System.Drawing.Point(299, 15);
            this.textBoxDomainOrMachineName1.Name = "textBoxDomainOrMachineName1";
            this.textBoxDomainOrMachineName1.ReadOnly = true;
            this.textBoxDomainOrMachineName1.Size = new System.Drawing.Size(191, 19);
            this.textBoxDomainOrMachineName1.TabIndex = 15;
            // 
            // radioButtonLocal
            // 
            this.radioButtonLocal.AutoSize = true;
            this.radioButtonLocal.Enabled = false;
            this.radioButtonLocal.Location = new System.Drawing.Point(109, 18);
            this.radioButtonLocal.Name = "radioButtonLocal";
            this.radioButtonLocal.Size = new System.Drawing.Size(50, 16);
            this.radioButtonLocal.TabIndex = 1;
            this.radioButtonLocal.TabStop = true;
            this.radioButtonLocal.Text = "Local";
            this.radioButtonLocal.UseVisualStyleBackColor = true;
            // 
            // radioButtonDomain
            // 
            this.radioButtonDomain.AutoSize = true;
            this.radioButtonDomain.Enabled = false;
            this.radioButtonDomain.Location = new System.Drawing.Point(22, 18);
            this.radioButtonDomain.Name = "radioButtonDomain";
            this.radioButtonDomain.Size = new System.Drawing.Size(61, 16);
            this.radioButtonDomain.TabIndex = 0;
            this.radioButtonDomain.TabStop = true;
            this.radioButtonDomain.Text = "Domain";
            this.radioButtonDomain.UseVisualStyleBackColor = true;
            // 
            // TorvoLio_NTAccountVewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(656, 426);
            this.Controls.Add(this.splitContainerMain);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(662, 451);
            this.Name = "TorvoLio_NTAccountVewer";
            this.Text = "TorvoLio_NTAccountViwer";
            this.Load += new System.EventHandler(this.TorvoLio_EnterNTAccount_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel1.PerformLayout();
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            this.groupBoxDomainOrLocal.ResumeLayout(false);
            this.groupBoxDomainOrLocal.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Designer-created controls; buttonCancel is also the form's CancelButton, so Escape
        /// closes the window.
        /// </summary>
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TextBox textBoxNTAccount_LongName_Fixed;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ListView listViewMemberof;
        private System.Windows.Forms.ListView listViewMember;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textGroupOrUserName;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.GroupBox groupBoxDomainOrLocal;
        private System.Windows.Forms.RadioButton radioButtonLocal;
        private System.Windows.Forms.RadioButton radioButtonDomain;
        private System.Windows.Forms.TextBox textBoxDomainOrMachineName1;
        private System.Windows.Forms.RadioButton radioButtonWellKnown;
        private System.Windows.Forms.Button buttonGoBack;
        private System.Windows.Forms.ComboBox comboBoxHistory;
        private System.Windows.Forms.Button buttonGoNext;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxPos;
        private System.Windows.Forms.TextBox textBoxMessage;
        private System.Windows.Forms.Label label5;
        #endregion
    }
}
