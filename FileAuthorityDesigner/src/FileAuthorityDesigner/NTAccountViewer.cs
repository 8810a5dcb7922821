/*
 * Shows one account's properties, lists its members and the groups it belongs to, and keeps a
 * history of the accounts visited. Init_NTAccount (public) looks an account up by name and server,
 * and Init_CN looks one up by distinguished name; both hand off to Init_Sub. Init_Sub fills the
 * header, rebuilds the two list views and appends the lookup key to comboBoxHistory. Once the form
 * has loaded, the overridden hooks pass the current property as state, make a Cached lookup for
 * every listed entry, and then on the callback fill each row's type column from those lookups.
 * Back and Next only move the combo's selection; its handler reloads that entry, with Skip_AddItem
 * and Skip_comboBoxHistory_SelectedIndexChanged keeping the two paths from re-triggering each
 * other.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using FileAuthorityDesigner;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;

namespace FileAuthorityDesigner
{
	/// <summary>
	/// これはPGによって表示した場合である。
	/// </summary>
	internal class NTAccountViewer:FormBase300_Thread_AuthorityTab_GroupOrUser
	{
		/// <summary>
		/// The account now shown; null until an Init lookup succeeds. It is the state handed to the
		/// background pass, and double-click navigation does nothing while it is null.
		/// </summary>
		private AccountProperty m_accountProperty = null;
		/// <summary>
		/// Set only in Load; until then Init_Sub does not start the background pass, so an Init
		/// made before the form is shown relies on Load to start it.
		/// </summary>
		private bool m_IsLoaded = false;
		/// <summary>
		/// Server passed with every lookup by account name; set by Init_NTAccount and reused by
		/// navigation, caching and UpdateListView, and stays empty if only DN lookups have run.
		/// </summary>
		string m_strServerName_FileRoot = "";
		/// <summary>
		/// Column 0 stays empty until the callback writes the type. Column 1 holds the short or
		/// account name. Column 2 holds the DN for AD entries and is empty otherwise, and
		/// UpdateListView relies on that emptiness to choose the lookup.
		/// </summary>
		const int LISTVIEW_COLUMN_GROUPORUSER = 0;
		const int LISTVIEW_COLUMN_NTACCOUNT = 1;
		const int LISTVIEW_COLUMN_DETAIL = 2;
		/// <summary>
		/// Pixel widths used by ClearList for the three columns of both lists.
		/// </summary>
		const int COLUMN_WIDTH_1 = 50;
		const int COLUMN_WIDTH_2 = 150;
		const int COLUMN_WIDTH_3 = 150;
		string TITLE = Messages.Message(2040);
		/// <summary>
		/// True while the history handler reloads an entry, so Init_Sub does not append that entry
		/// a second time.
		/// </summary>
		bool Skip_AddItem = false;
		/// <summary>
		/// True while Init_Sub selects the entry it just appended, so the change handler does not
		/// reload the same account recursively.
		/// </summary>
		bool Skip_comboBoxHistory_SelectedIndexChanged = false;
		
		/// <summary>
		/// Replaces the designer's fixed texts with message-table texts and arrow captions; no
		/// account is loaded until a caller runs Init_NTAccount.
		/// </summary>
		public NTAccountViewer()
		{
			InitializeComponent();
			ShowIcon = false;
			groupBoxDomainOrLocal.Text = Messages.Message(2054);
			radioButtonDomain.Text = Messages.Message(2055);
			radioButtonLocal.Text = Messages.Message(2056);
			label4.Text = Messages.Message(2052);
			label2.Text = Messages.Message(2053);
			label1.Text = Messages.Message(2050);
			label5.Text = Messages.Message(2051);
			buttonGoBack.Text = "←";
			buttonGoNext.Text = "→";
			this.Text = TITLE;
			m_strServerName_FileRoot = "";
		}

		#region NTAccountViewer_Load
		/// <summary>
		/// Starts the background pass for whatever an earlier Init loaded; with no account loaded,
		/// the state is null and the pass does nothing.
		/// </summary>
		private void NTAccountViewer_Load(object sender, EventArgs e)
		{
			this.m_IsLoaded = true;
			this.ThreadDisplayGroupOrUser();
		}
		#endregion NTAccountViewer_Load

		#region Init_CN
		/// <summary>
		/// DN counterpart of Init_NTAccount, reached from AD list rows and from history entries in
		/// DN form. The text box shows LongNameFixed, but the history key is the DN, so going back
		/// repeats a DN lookup.
		/// </summary>
		private void Init_CN(string strCN_Name_LongName)
		{
			try
			{
				// Panel1 stays disabled during the lookup; it is re-enabled on every error path
				// here, and otherwise by Init_Sub's finally.
				this.EnableControl(false);
				AccountProperty accountProperty = AccountDirectory.GetPropertyByDN(AccountPropertyLoad.Group_SID_Description_Member, strCN_Name_LongName);
				if (accountProperty == null)
				{
					string message = Messages.Message(2041) 
						+ Environment.NewLine + "Key; strCN_Name_LongName=" + strCN_Name_LongName 
						+ Environment.NewLine + "(PG = TorvoLio_NTAccountVewer.Init-->TorvoLio_DirectoryFindOneEx.GetNTAccountProperty_Realtime)";
					FADLog.Error(message, new Exception(message));
					MessageDialog.Show(this, message, this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
					this.EnableControl(true);
				}
				else
				{
					this.m_accountProperty = accountProperty;
					AccountName.FromFixed(this.m_accountProperty.LongNameFixed);
					this.textBoxNTAccount_LongName_Fixed.Text = this.m_accountProperty.LongNameFixed;
					this.Init_Sub(strCN_Name_LongName);
				}
			}
			catch(Exception exception)
			{
				FADLog.Error("", exception);
				MessageDialog.Show(this, exception.Message.ToString(), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.EnableControl(true);
			}
		}
		#endregion Init_CN

		#region Init_NTAccount
		/// <summary>
		/// 画面表示のキーを、Account(MachinaName+\+SamAccount)にすること以外は、
		/// Init_CNと同じため、共用化できない。
		/// </summary>
		/// <param name="strNTAccount_LongName_Fixed"></param>
		/// <param name="strServerName_FileRoot"></param>
		public void Init_NTAccount(string strNTAccount_LongName_Fixed, string strServerName_FileRoot)
		{
			try
			{
				// Stored before the lookup, so a failed lookup still replaces the server used by
				// later navigation.
				this.m_strServerName_FileRoot = strServerName_FileRoot;
				this.EnableControl(false);
				AccountProperty accountProperty = AccountDirectory.GetPropertyByAccount(AccountPropertyLoad.Group_SID_Description_Member, strNTAccount_LongName_Fixed, strServerName_FileRoot);
				if (accountProperty == null)
				{
					string message = Messages.Message(2041) 
						+ Environment.NewLine + "Key; strNTAccount_LongName_Fixed=" + strNTAccount_LongName_Fixed 
						+ Environment.NewLine + "(PG = TorvoLio_NTAccountVewer.Init-->TorvoLio_DirectoryFindOneEx.GetNTAccountProperty_Realtime)";
					FADLog.Error(message, new Exception(message));
					MessageDialog.Show(this, message, this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
					this.EnableControl(true);
				}
				else
				{
					this.m_accountProperty = accountProperty;
					// Unlike Init_CN, the text box shows the key exactly as it was passed in.
					this.textBoxNTAccount_LongName_Fixed.Text = strNTAccount_LongName_Fixed;
					this.Init_Sub(strNTAccount_LongName_Fixed);
				}
			}
			catch(Exception exception)
			{
				FADLog.Error("", exception);
				MessageDialog.Show(this, exception.Message.ToString(), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.EnableControl(true);
			}
		}
		#endregion

		#region Init_Sub
		/// <summary>
		/// Shared display step; strHistory is the key that was used for the lookup, so replaying it
		/// later through the history combo reaches the same Init method again.
		/// </summary>
		private void Init_Sub(string strHistory)
		{
			try
			{
				this.textBoxMessage.Text = Messages.Message(2042);
				this.Text = TITLE + " - " + this.textBoxNTAccount_LongName_Fixed.Text;
				this.textGroupOrUserName.Text = this.m_accountProperty.GroupOrUserName;
				this.textBoxDomainOrMachineName1.Text = this.m_accountProperty.Prefix;
				// The radio buttons are disabled in the designer, so they only show which kind of
				// account this is.
				switch(this.m_accountProperty.GetDataType())
				{
					case AccountProperty.DataType.AD:
						if("Domain Users" == this.m_accountProperty.SamAccountName)
						{
							this.textBoxMessage.Text = "■「Domain Users」" + Messages.Message(2043) + Environment.NewLine 
								+ Messages.Message(2044);
						}
						this.radioButtonDomain.Checked	= true;
						break;
					case AccountProperty.DataType.NT:
						this.radioButtonLocal.Checked	= true;
						break;
					case AccountProperty.DataType.WellKnown:
						this.radioButtonWellKnown.Checked	= true;
						break;
				}

				// ListView.Clear also removes the columns, so ClearList has to run before rows are
				// added.
				this.ClearList();
				/*
				本クラスのデータソースであるm_accountPropertyの中には、メンバ一覧、メンバーOf一覧は分類済みのデータがコピーされているのみであり、SIDは含まれていないが、
				このクラスのライフタイム間では、TorvoLio_AccountPropertyの定数が書き換わることはないようにプログラムされているため、これでいい。
				*/
				this.AddListView(this.m_accountProperty.GetDataType(), this.m_accountProperty.GetMembers(), this.listViewMember);
				this.AddListView(this.m_accountProperty.GetDataType(), this.m_accountProperty.GetMemberOfs(), this.listViewMemberof);

				// Before Load, this is skipped, and Load starts the pass instead.
				if(this.m_IsLoaded)	ThreadDisplayGroupOrUser();

				// Double-click trims forward history first, so the appended key always lands right
				// after the current one. Example: history [A,B,C] at B, double-click D; C is
				// removed and D is added, giving [A,B,D], position 3, Back enabled, Next disabled.
				if(this.Skip_AddItem == false)
				{
					this.Skip_comboBoxHistory_SelectedIndexChanged = true;
					int index = this.comboBoxHistory.Items.Add(strHistory);
					this.comboBoxHistory.SelectedIndex = index;
					this.Skip_comboBoxHistory_SelectedIndexChanged = false;
				}
				// Position shown to the user is one-based.
				this.textBoxPos.Text = (this.comboBoxHistory.SelectedIndex+1).ToString();
				this.buttonGoBack.Enabled = (this.comboBoxHistory.SelectedIndex!=0);
				this.buttonGoNext.Enabled = (this.comboBoxHistory.SelectedIndex<this.comboBoxHistory.Items.Count-1);
			}
			catch(Exception exception)
			{
				FADLog.Error("", exception);
				MessageDialog.Show(this, exception.Message.ToString(), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			finally
			{
				this.EnableControl(true);
			}
		}
		#endregion

		#region EnableControl
		private void EnableControl(bool IsEnabled)
		{
			try
			{
				this.splitContainerMain.Panel1.Enabled = IsEnabled;
			}
			catch(Exception exception)
			{
				FADLog.Error("", exception);
				MessageDialog.Show(this, exception.Message.ToString(), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		#endregion

		#region AddListView
		/// <summary>
		/// The type of the shown account decides each row's layout: an AD account's entries are
		/// DNs, split into a short name plus the DN, while an NT account's entries are account
		/// names with an empty detail column. A WellKnown account with entries throws here, and
		/// Init_Sub's catch reports it.
		/// </summary>
		private void AddListView(AccountProperty.DataType dataType, ArrayList arrayList, System.Windows.Forms.ListView lv)
		{
			if(arrayList != null)
			{
				string[] subItems = new string[3];

				lv.BeginUpdate();
				foreach(string strMemberCN in arrayList)
				{
					switch(dataType)
					{
						case AccountProperty.DataType.AD:
							//subItems[0]は、あとで書き換えるのでいまは空欄。
							subItems[LISTVIEW_COLUMN_NTACCOUNT] = AccountName.GetShortNameFromDN(strMemberCN);
							subItems[LISTVIEW_COLUMN_DETAIL] = strMemberCN;
							break;
						case AccountProperty.DataType.NT:
							subItems[LISTVIEW_COLUMN_NTACCOUNT] = strMemberCN;
							subItems[LISTVIEW_COLUMN_DETAIL] = "";
							break;
						case AccountProperty.DataType.WellKnown:
							throw new Exception("TorvoLio_NTAccountVewer.AddListView; " + Messages.Message(2045));
					}
					ListViewItem listViewItem = new ListViewItem(subItems, 0);
					lv.Items.Add(listViewItem);
				}
				// Sorts by the type column, which is still blank at this point.
				lv.ListViewItemSorter = new ListViewTextComparer(0);
				lv.EndUpdate();
			}
		}
		#endregion

		#region ClearList
		/// <summary>
		/// The two lists differ only in the heading of the second column.
		/// </summary>
		private void ClearList()
		{
			this.listViewMember.Clear();
			this.listViewMember.Columns.Add(Messages.Message(2046), COLUMN_WIDTH_1, HorizontalAlignment.Left);
			this.listViewMember.Columns.Add(Messages.Message(2047), COLUMN_WIDTH_2, HorizontalAlignment.Left);
			this.listViewMember.Columns.Add(Messages.Message(2048), COLUMN_WIDTH_3, HorizontalAlignment.Left);

			this.listViewMemberof.Clear();
			this.listViewMemberof.Columns.Add(Messages.Message(2046), COLUMN_WIDTH_1, HorizontalAlignment.Left);
			this.listViewMemberof.Columns.Add(Messages.Message(2049), COLUMN_WIDTH_2, HorizontalAlignment.Left);
			this.listViewMemberof.Columns.Add(Messages.Message(2048), COLUMN_WIDTH_3, HorizontalAlignment.Left);
		}
		#endregion

		#region listViewMember_ColumnClick
		/// <summary>
		/// Assigning a new sorter re-sorts the list by the clicked column.
		/// </summary>
		private void listViewMember_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			try
			{
				this.listViewMember.ListViewItemSorter = new ListViewTextComparer(e.Column);
			}
			catch(Exception exception)
			{
				FADLog.Error("", exception);
				MessageDialog.Show(this, exception.Message.ToString(), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		#endregion

		#region listViewMemberof_ColumnClick
		private void listViewMemberof_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			try
			{
				this.listViewMemberof.ListViewItemSorter = new ListViewTextComparer(e.Column);
			}
			catch(Exception exception)
			{
				FADLog.Error("", exception);
				MessageDialog.Show(this, exception.Message.ToString(), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		#endregion

		#region listViewMember_DoubleClick
		private void listViewMember_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				this.listViewItem_DoubleClick(this.listViewMember.FocusedItem);
			}
			catch(Exception exception)
			{
				FADLog.Error("", exception);
				MessageDialog.Show(this, exception.Message.ToString(), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		#endregion

		#region listViewMemberof_DoubleClick
		private void listViewMemberof_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				this.listViewItem_DoubleClick(this.listViewMemberof.FocusedItem);
			}
			catch(Exception exception)
			{
				FADLog.Error("", exception);
				MessageDialog.Show(this, exception.Message.ToString(), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		#endregion

		#region listViewItem_DoubleClick
		/// <summary>
		/// Trims forward history and then loads the clicked row, taking the DN column for an AD
		/// account and the name column for NT or WellKnown.
		/// </summary>
		private void listViewItem_DoubleClick(ListViewItem listViewItem)
		{
			try
			{
				if(this.m_accountProperty != null)
				{
					int idxhistory = this.comboBoxHistory.SelectedIndex;
					int itemCount = this.comboBoxHistory.Items.Count;
					// Removes itemCount-idxhistory-1 entries by always deleting the one after the
					// current index. Example: 5 entries at index 1 leaves indexes 0 and 1.
					for(int i=idxhistory+1; i<itemCount; i++)
					{
						this.comboBoxHistory.Items.RemoveAt(idxhistory+1);
					}
					switch(this.m_accountProperty.GetDataType())
					{
						case AccountProperty.DataType.AD:
							this.Init_CN(listViewItem.SubItems[LISTVIEW_COLUMN_DETAIL].Text);
							break;
						case AccountProperty.DataType.WellKnown:
						case AccountProperty.DataType.NT:
							this.Init_NTAccount(listViewItem.SubItems[LISTVIEW_COLUMN_NTACCOUNT].Text, this.m_strServerName_FileRoot);
							break;
					}
				}
			}
			catch(Exception exception)
			{
				FADLog.Error("", exception);
				MessageDialog.Show(this, exception.Message.ToString(), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		#endregion

		#region buttonGoBack_Click
		/// <summary>
		/// Changing SelectedIndex raises SelectedIndexChanged, which does the reload; Init_Sub
		/// disables this button at index 0.
		/// </summary>
		private void buttonGoBack_Click(object sender, EventArgs e)
		{
			try
			{
				this.comboBoxHistory.SelectedIndex--;
			}
			catch(Exception exception)
			{
				FADLog.Error("", exception);
				MessageDialog.Show(this, exception.Message.ToString(), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		#endregion

		#region buttonGoNext_Click
		/// <summary>
		/// Init_Sub disables this button at the last index.
		/// </summary>
		private void buttonGoNext_Click(object sender, EventArgs e)
		{
			try
			{
				this.comboBoxHistory.SelectedIndex++;
			}
			catch(Exception exception)
			{
				FADLog.Error("", exception);
				MessageDialog.Show(this, exception.Message.ToString(), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		#endregion

		#region comboBoxHistory_SelectedIndexChanged
		/// <summary>
		/// Picks the Init method from the stored key's form, with Skip_AddItem set so the history
		/// is not extended. Both Init methods catch their own errors, so the flag reset below is
		/// reached after a failed lookup.
		/// </summary>
		private void comboBoxHistory_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if(this.Skip_comboBoxHistory_SelectedIndexChanged)
				{
					return;
				}
				this.Skip_AddItem = true;
				string str = this.comboBoxHistory.SelectedItem.ToString();
				if(AccountName.IsDistinguishedName(str))
				{
					this.Init_CN(str);
				}
				else
				{
					this.Init_NTAccount(str, this.m_strServerName_FileRoot);
				}
				this.Skip_AddItem = false;
			}
			catch(Exception exception)
			{
				FADLog.Error("", exception);
				MessageDialog.Show(this, exception.Message.ToString(), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		#endregion

		#region ThreadDisplayGroupOrUser_Sub
		/// <summary>
		/// The state for the background pass is the property on screen when the pass starts.
		/// </summary>
		protected override object ThreadDisplayGroupOrUser_Sub()
		{
			return this.m_accountProperty;
		}
		#endregion ThreadDisplayGroupOrUser_Sub
		
		#region ThreadPoolDisplayGroupOrUser_Sub
		/// <summary>
		/// スレッドプールのメソッド。
		/// このクラスでは初期化として、コントロールに表示しているユーザ、グループの属性をキャッシュしておくだけでよい。
		/// </summary>
		/// <param name="state"></param>
		protected override void ThreadPoolDisplayGroupOrUser_Sub(object state)
		{
			// Null state means no account was loaded. Members are walked first, then member-ofs.
			if(state != null)
			{
				AccountProperty accountProperty = (AccountProperty)state;				
				ArrayList arrayList;
				arrayList = accountProperty.GetMembers();
				if (arrayList != null)
				{
					foreach(string strNTAccountOrCN in arrayList)
					{
						this.ThreadPoolDisplayGroupOrUser_Sub_Cache(strNTAccountOrCN);
					}
				}
				arrayList = accountProperty.GetMemberOfs();
				if (arrayList != null)
				{
					foreach(string strNTAccountOrCN in arrayList)
					{
						this.ThreadPoolDisplayGroupOrUser_Sub_Cache(strNTAccountOrCN);
					}
				}
			}
		}
		#endregion ThreadPoolDisplayGroupOrUser_Sub
		
		/// <summary>
		/// NTAccountをキーにしてアカウント情報を取得して、キャッシュする。
		/// </summary>
		/// <param name="strNTAccountOrCN"></param>
		private void ThreadPoolDisplayGroupOrUser_Sub_Cache(string strNTAccountOrCN)
		{
			// The return value is dropped; these are the same Cached lookups, on the same keys,
			// that UpdateListView makes in the callback.
			if(AccountName.IsDistinguishedName(strNTAccountOrCN) == true)
			{
				AccountProperty accountProperty = AccountDirectory.GetPropertyByDNCached(strNTAccountOrCN);
			}
			else
			{
				AccountProperty accountProperty = AccountDirectory.GetPropertyByAccountCached(strNTAccountOrCN, this.m_strServerName_FileRoot);
			}
		}

		#region CallBackDisplayObjectGroupOrUser_Sub
		/// <summary>
		/// An error from the background pass is shown in every row of both lists.
		/// </summary>
		protected override void CallBackDisplayGroupOrUser_Sub(Exception param_ex)
		{
			this.UpdateListView(this.listViewMember, param_ex);
			this.UpdateListView(this.listViewMemberof, param_ex);
		}
		#endregion CallBackDisplayObjectGroupOrUser_Sub
		
		#region UpdateListView
		/// <summary>
		/// For each row, looks up by account name and server when the detail column is empty,
		/// otherwise by DN. It writes the type into column 0 and colours it when the property has a
		/// colour.
		/// </summary>
		private void UpdateListView(ListView lv, Exception param_ex)
		{
			lv.BeginUpdate();
			try
			{
				foreach(ListViewItem lvi in lv.Items)
				{
					if(param_ex == null)
					{
						try
						{
							AccountProperty accountProperty = null;
							if (lvi.SubItems[LISTVIEW_COLUMN_DETAIL].Text == "")
							{
								accountProperty = AccountDirectory.GetPropertyByAccountCached(lvi.SubItems[LISTVIEW_COLUMN_NTACCOUNT].Text, this.m_strServerName_FileRoot);
							}
							else
							{
								accountProperty = AccountDirectory.GetPropertyByDNCached(lvi.SubItems[LISTVIEW_COLUMN_DETAIL].Text);
							}
							lvi.SubItems[LISTVIEW_COLUMN_GROUPORUSER].Text = accountProperty.GroupOrUserName;
							Color color = accountProperty.ColorGroupOrUser;
							if(color != Color.Empty)
							{
								// Without this, the item's style overrides the sub-item BackColor,
								// and the colour would not show.
								lvi.UseItemStyleForSubItems = false;
								lvi.SubItems[LISTVIEW_COLUMN_GROUPORUSER].BackColor = color;
							}
						}
						catch(Exception exception)
						{
							// A failure is written into its own row and logged, and the remaining
							// rows are still filled.
							string mes = "Error; " + exception.Message;
							lvi.SubItems[0].Text = "Error; " + mes;
							FADLog.Error(mes, exception);
						}
					}
					else
					{
						lvi.SubItems[0].Text = "Error; " + param_ex.Message;
					}
				}
			}
			finally
			{
				// Drawing resumes even if a row lookup throws outside the per-row catch.
				lv.EndUpdate();
			}
		}
		#endregion UpdateListView

		#region Windows Form デザイナで生成されたコード
		/// <summary>
		/// Releases the designer container, then the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Panel1 of the split container is fixed at 138 pixels, so resizing the dialog grows only
		/// the two lists. buttonCancel is the CancelButton, so Esc closes the dialog.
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
			// 
			// splitContainerMain.Panel1
			// 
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
			// 
			// splitContainerMain.Panel2
			// 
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
			// NTAccountViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(656, 426);
			this.Controls.Add(this.splitContainerMain);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(662, 451);
			this.Name = "NTAccountViewer";
			this.Text = "TorvoLio_NTAccountViwer";
			this.Load += new System.EventHandler(this.NTAccountViewer_Load);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.splitContainerMain.Panel1.ResumeLayout(false);
			this.splitContainerMain.Panel1.PerformLayout();
			this.splitContainerMain.Panel2.ResumeLayout(false);
			this.splitContainerMain.ResumeLayout(false);
			this.groupBoxDomainOrLocal.ResumeLayout(false);
			this.groupBoxDomainOrLocal.PerformLayout();
			this.ResumeLayout(false);

		}
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textBoxNTAccount_LongName_Fixed;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.ListView listViewMemberof;
		private System.Windows.Forms.ListView listViewMember;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textGroupOrUserName;
		/// <summary>
		/// Panel1 holds the header, history and buttons, and is the only part EnableControl
		/// disables; the lists in Panel2 stay usable.
		/// </summary>
		private System.Windows.Forms.SplitContainer splitContainerMain;
		private System.Windows.Forms.GroupBox groupBoxDomainOrLocal;
		private System.Windows.Forms.RadioButton radioButtonLocal;
		private System.Windows.Forms.RadioButton radioButtonDomain;
		private System.Windows.Forms.TextBox textBoxDomainOrMachineName1;
		private System.Windows.Forms.RadioButton radioButtonWellKnown;
		private System.Windows.Forms.Button buttonGoBack;
		/// <summary>
		/// A drop-down list the user cannot type into, so its entries come only from Init_Sub.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxHistory;
		private System.Windows.Forms.Button buttonGoNext;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxPos;
		private System.Windows.Forms.TextBox textBoxMessage;
		private System.Windows.Forms.Label label5;
		private System.ComponentModel.IContainer components;

		#endregion Windows Form デザイナで生成されたコード
	}
}
