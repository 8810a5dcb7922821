/*
 * Fills a user-list sheet with directory users found under a chosen LDAP path, or reads account,
 * password and pwdLastSet columns back from the active sheet and applies them to each account.
 * Both button handlers confirm first, then ExecThread builds a fresh m_ThreadParam and starts the
 * one BackgroundWorker, whose DoWork picks the job by ProcedureNo. The worker touches the workbook
 * only between GetLock and ReleaseLock, checks CancellationPending once per row and returns the
 * processed-row count as its result. RunWorkerCompleted reports the outcome, re-enables the
 * buttons and drops m_ThreadParam.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Weldaria.Win;
using Weldaria.Win.Class;
using Weldaria.Common.SpreadGear;
using SpreadsheetGear.Windows.Forms;
using System.DirectoryServices;
using System.ComponentModel;
using Weldaria.Common.Object;
using SpreadsheetGear;

namespace Weldaria.Win.UserControl
{
    public partial class TorvoLio_UC_SpUserManagement : TorvoLio_UserControl_0100
    {
        /// <summary>
        /// Per-run state shared by the worker methods and RunWorkerCompleted: the job number, the
        /// target worksheet info with its row counter, and the running BackgroundWorker. It is
        /// created in ExecThread and set to null when the run completes.
        /// </summary>
        TorvoLio_SpreadGearThreadParam_UAD m_ThreadParam;
        /// <summary>
        /// Attributes loaded for the plain user list; ThreadListUser writes each one's first value
        /// to its own column. When the detail box is checked, all properties are loaded instead.
        /// </summary>
        private static readonly string[] LDAPPropertiesToLoad = { "adspath", "samaccountname", "displayname", "mail" };

        /// <summary>
        /// Job numbers stored in m_ThreadParam.ProcedureNo and switched on in
        /// backgroundWorker_DoWork; any other value makes the worker do nothing.
        /// </summary>
        private const int PROCEDURE_LISTUSER = 0;
        private const int PROCEDURE_UPDATEPASSWORD = 1;

        /// <summary>
        /// Zero-based sheet rows: the header sits on ROW_HEADER and the first user on ROW_DETAIL.
        /// ThreadUpdatePassword uses the literal values 8 and 9 for the same rows.
        /// </summary>
        private const int ROW_HEADER = 8;
        private const int ROW_DETAIL = 9;

        /// <summary>
        /// Cells stamped with the list time, the update time and the searched directory path above
        /// the table.
        /// </summary>
        private const int CREATEDATE_ROW = 2;
        private const int CREATEDATE_COL = 2;
        private const int UPDATEDATE_ROW = 4;
        private const int UPDATEDATE_COL = 2;
        private const int PATH_ROW = 6;
        private const int PATH_COL = 2;

        /// <summary>
        /// The list writes No, Path, Account, DiplayName, Mail and, in detail mode,
        /// DetailInfomation. It leaves Password, pwdLastSet and Infomation unwritten; the update
        /// reads Password and pwdLastSet from those columns and writes its status to Infomation.
        /// </summary>
        private const int COLUMN_NO = 0;
        private const int COLUMN_PATH = 1;
        private const int COLUMN_Account = 2;
        private const int COLUMN_Password = 3;
        private const int COLUMN_pwdLastSet = 4;
        private const int COLUMN_Infomation = 5;

        private const int COLUMN_DiplayName = 6;
        private const int COLUMN_Mail = 7;
        private const int COLUMN_DetailInfomation = 8;

        /// <summary>
        /// Passed to the header copy as the column where the frozen pane is placed.
        /// </summary>
        private const int CONST_OUTPUT_EXCEL_COLUMN_FreezePane = 2; //凍結フレーム位置

        /// <summary>
        /// Set through DirectoryPath by the hosting code. An empty value stops the list job; the
        /// update job does not use it.
        /// </summary>
        private string strDirectoryPath = "";

        /// <summary>
        /// The template is looked up next to the running executable, and its header is copied into
        /// a new sheet with this sheet name.
        /// </summary>
        private const string TEMPLATENAME = "UserManagementDesiner.xlsx";
        private const string SHEET_NAME = "UsetList";

        public TorvoLio_UC_SpUserManagement()
        {
            InitializeComponent();
        }
        
        private void TorvoLio_UC_SpUserManagement_Load(object sender, EventArgs e)
        {
            // The view's workbook set is loaded from resources by InitializeComponent. Closing its
            // workbooks here leaves the view empty until a list is fetched.
            this.workbookView1.GetLock();
            try 
            {
                this.workbookView1.ActiveWorkbookSet.Workbooks.Close();
            }
            finally
            {
                this.workbookView1.ReleaseLock();
            }
        }

        public string DirectoryPath
        {
            get => strDirectoryPath;
            set => strDirectoryPath = value;
        }

        private void buttonShowWorkbook_Click(object sender, EventArgs e)
        {
            try
            {
                // Errors from the helper are shown as a message box rather than left to escape the
                // click handler.
                TorvoLio_SpreadGearFuncWin.ShowWorkboook(this.ParentForm, this.workbookView1);
            }
            catch (Exception excep)
            {
                TorvoLio_Message.Show(this.ParentForm, excep.Message.ToString(), this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonSaveWorkbook_Click(object sender, EventArgs e)
        {
            try
            {
                // The string passed here is used as the default file name offered by the save
                // dialog helper.
                TorvoLio_SpreadGearFuncWin.SaveFileDialog(this.ParentForm, this.workbookView1, "UserList");
            }
            catch (Exception excep)
            {
                TorvoLio_Message.Show(this.ParentForm, excep.Message.ToString(), this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonOutputCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // This only sets CancellationPending. The worker sees it at the start of the next
                // row, so the row in progress still finishes.
                this.backgroundWorker.CancelAsync();
            }
            catch (Exception excep)
            {
                TorvoLio_Message.Show(this.ParentForm, excep.Message.ToString(), this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonListUser_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the list job needs a directory path; the update job searches from this PC's
                // RootDSE.
                if (this.strDirectoryPath == "")
                {
                    TorvoLio_Message.Show(this.ParentForm, "どこかのディレクトリを選択して下さい。", this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (TorvoLio_Message.Show(this.ParentForm, "「ユーザ一覧が取得」されますがほんとうに実行してもよろしいですか？", this.ParentForm.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    ExecThread(PROCEDURE_LISTUSER);
                }
            }
            catch (Exception excep)
            {
                TorvoLio_Message.Show(this.ParentForm, excep.Message.ToString(), this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonUpdatePassword_Click(object sender, EventArgs e)
        {
            try
            {
                if (TorvoLio_Message.Show(this.ParentForm, "「パスワードが更新」されますが、ほんとうに実行してもよろしいですか？", this.ParentForm.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    ExecThread(PROCEDURE_UPDATEPASSWORD);
                }
            }
            catch (Exception excep)
            {
                TorvoLio_Message.Show(this.ParentForm, excep.Message.ToString(), this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        /// <summary>
        /// Starts one background job. While a job runs, a second call returns at once because of
        /// IsBusy, and the start buttons are disabled. A fresh m_ThreadParam is created for each
        /// run, so nothing carries over from an earlier job.
        /// </summary>
        private void ExecThread(int ProcedureNo)
        {
            try
            {
                if (this.backgroundWorker.IsBusy) { return; }

                EnabledButtonOnThread(true);

                m_ThreadParam = new TorvoLio_SpreadGearThreadParam_UAD();
                m_ThreadParam.wsInfo = new TorvoLio_SpreadGearWorkSheetInfo();
                m_ThreadParam.ProcedureNo = ProcedureNo;
                
                this.backgroundWorker.RunWorkerAsync();
            }
            catch (Exception excep)
            {
                TorvoLio_Message.Show(this.ParentForm, excep.Message.ToString(), this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                System.GC.Collect();
                
                // Stores the worker so the job methods can check CancellationPending through
                // m_ThreadParam.
                m_ThreadParam.bgWorker = (BackgroundWorker)sender;
                switch (m_ThreadParam.ProcedureNo)
                {
                    case PROCEDURE_LISTUSER:
                        ThreadListUser(sender, e);
                        break;
                    case PROCEDURE_UPDATEPASSWORD:
                        ThreadUpdatePassword(sender, e);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception excep)
            {
                // Rethrowing lets BackgroundWorker pass the exception to RunWorkerCompleted as
                // e.Error.
                throw excep;
            }
        }

        private void ThreadListUser(object sender, DoWorkEventArgs e)
        {
            // Sets up m_ThreadParam.wsInfo with a new sheet built from the template header, after
            // closing the workbooks already open, and with the frozen pane at column 2. Every
            // later cell write in this method goes through wsInfo.listWorkSheet.
            TorvoLio_SpreadGearFunc.SpreadGearHeaderCopy(
                this.workbookView1,
                m_ThreadParam.wsInfo,
                System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + @"\" + TEMPLATENAME,
                CONST_OUTPUT_EXCEL_COLUMN_FreezePane,
                ProcType_SpreadGearHeaderCopy.WorkbooksClose_AddNewSheetToAddNewWorkbook,
                SHEET_NAME);

            try
            {
                
                this.workbookView1.GetLock();
                // Each block of writes takes the view lock and releases it afterwards, so the view
                // is not redrawn in the middle of a change.
                m_ThreadParam.wsInfo.listWorkSheet.Cells[CREATEDATE_ROW, CREATEDATE_COL].Value = DateTime.Now;
                this.workbookView1.ReleaseLock();
                
                STRUCT_strNTAccount_LongName_Fixed uacu;
                uacu.value = this.NTAccount;

                STRUCT_strLDAP_DN_DC ldapaddress;
                ldapaddress.value = this.strDirectoryPath;

                STRUCT_strNTAccount_Password uacp;
                uacp.value = this.NTPassword;

                

                // The connection uses the user's chosen path and the account and password held by
                // the base control. It is disposed when the block ends, including on a cancel
                // return.
                using (TorvoLio_Directory d = new TorvoLio_Directory(ldapaddress, uacu, uacp))
                {
                    if (this.checkBoxDetailInfomation.Checked)
                    {
                        d.SetPropertiesToLoad_All();
                    }
                    else
                    {
                        d.SetPropertiesToLoad(LDAPPropertiesToLoad);
                    }

                    this.workbookView1.GetLock();
                    m_ThreadParam.wsInfo.listWorkSheet.Cells[PATH_ROW, PATH_COL].Value = d.GetDirectoryPath();
                    d.SetFilterUsers();
                    this.workbookView1.ReleaseLock();

                    SearchResultCollection sr;
                    try
                    {
                        sr = d.FindAll();
                    }
                    catch (Exception)
                    {
                        // A failed search shows its own message and returns normally.
                        // RunWorkerCompleted therefore sees no error and reports completion with
                        // whatever count wsInfo holds.
                        TorvoLio_Message.Show(this.ParentForm, "ADの検索に失敗しました。" + Environment.NewLine + "対処方法" + Environment.NewLine + "①「実行ユーザ変更」", this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    foreach (SearchResult searchResult in sr)
                    {
                        // The cancel check runs before the lock is taken, so returning here leaves
                        // no lock held.
                        if (m_ThreadParam.bgWorker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                        this.workbookView1.GetLock();

                        // Rows are placed by the running counter. For example, when IDX_RowCount
                        // is 2, the user goes to row 11 and its No cell shows 3.
                        int row = ROW_DETAIL + m_ThreadParam.wsInfo.IDX_RowCount;
                        m_ThreadParam.wsInfo.listWorkSheet.Cells[row, COLUMN_NO].Value = m_ThreadParam.wsInfo.IDX_RowCount + 1;

                        try
                        {
                            // Each attribute read is wrapped on its own. A failure on one value,
                            // such as a user with no mail, leaves only that cell blank and the row
                            // is still written.
                            m_ThreadParam.wsInfo.listWorkSheet.Cells[row, COLUMN_PATH].Value = TorvoLio_Directory.FormatDirectoryPath(searchResult.Properties["adspath"][0].ToString());
                        }
                        catch { }

                        try
                        {
                            m_ThreadParam.wsInfo.listWorkSheet.Cells[row, COLUMN_Account].Value = searchResult.Properties["samaccountname"][0].ToString();
                        }
                        catch { }

                        try
                        {
                            m_ThreadParam.wsInfo.listWorkSheet.Cells[row, COLUMN_DiplayName].Value = searchResult.Properties["displayname"][0].ToString();
                        }
                        catch { }

                        try
                        {
                            m_ThreadParam.wsInfo.listWorkSheet.Cells[row, COLUMN_Mail].Value = searchResult.Properties["mail"][0].ToString();
                        }
                        catch { }

                        if (this.checkBoxDetailInfomation.Checked)
                        {
                            try
                            {
                                string infomation = "";

                                // Joins the first value of every returned property into one cell
                                // as bracketed pairs, for example
                                // "[samaccountname=x][displayname=y]". If any property read fails,
                                // the whole detail cell is skipped.
                                foreach (string key in searchResult.Properties.PropertyNames)
                                {
                                    infomation += "[" + key + "=" + searchResult.Properties[key][0].ToString() + "]";
                                }
                                m_ThreadParam.wsInfo.listWorkSheet.Cells[row, COLUMN_DetailInfomation].Value = infomation;
                            }
                            catch { }
                        }

                        this.workbookView1.ReleaseLock();

                        // The counter goes up only after the row is written, so it equals the
                        // number of rows output and becomes the job's result.
                        m_ThreadParam.wsInfo.IDX_RowCount++;
                        m_ThreadParam.SpreadDisplayReflesh();
                    }

                    sr.Dispose();
                }
            }
            catch (Exception excep)            
            {
                throw excep;
            }
            finally
            {
                // The result is set even when an exception escapes. The extra ReleaseLock covers
                // exits that happen while the lock is held, and any exception it throws is
                // ignored.
                e.Result = m_ThreadParam.wsInfo.IDX_RowCount;
                try
                {
                    this.workbookView1.ReleaseLock();
                }
                catch { }
            }            
        }

        private void ThreadUpdatePassword(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.workbookView1.GetLock();
                m_ThreadParam.wsInfo.listWorkSheet = this.workbookView1.ActiveWorksheet;
                // The current region around the header's first cell is the block of adjacent
                // filled cells. For example, a header row plus 5 user rows gives 6 rows;
                // subtracting the header leaves 5, so rows 9 to 13 are processed. A blank row ends
                // the block.
                IRange dataRange = m_ThreadParam.wsInfo.listWorkSheet.Cells[8, 0].CurrentRegion;
                this.workbookView1.ReleaseLock();

                STRUCT_strNTAccount_LongName_Fixed uacu;
                uacu.value = this.NTAccount;

                STRUCT_strNTAccount_Password uacp;
                uacp.value = this.NTPassword;

                // Accounts are searched from this PC's RootDSE, not from DirectoryPath. Only the
                // Account column of the sheet chooses which user is updated.
                using (TorvoLio_Directory d = new TorvoLio_Directory(TorvoLio_Directory.GetThisPC_LDAP_RootDSE(), uacu, uacp))
                {
                    int RowCount = dataRange.Rows.Count - 1;
                    for (int i_dataCount = 0; i_dataCount < RowCount; i_dataCount++)
                    {
                        this.workbookView1.GetLock();
                        try
                        {
                            // Cancelling here returns while the lock is held. The outer finally
                            // releases it.
                            if (m_ThreadParam.bgWorker.CancellationPending)
                            {
                                e.Cancel = true;
                                return;
                            }

                            int RowCountEX = i_dataCount + 9;

                            object objStrAccount = m_ThreadParam.wsInfo.listWorkSheet.Cells[RowCountEX, COLUMN_Account].Value;
                            if (objStrAccount == null)
                            {
                                // Skipped rows release the lock themselves, because continue jumps
                                // past the ReleaseLock at the end of the loop body. They do not
                                // add to IDX_RowCount.
                                m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value = "NG; Error(Account)=アカウント名がNULLです。";
                                this.workbookView1.ReleaseLock();
                                continue;
                            }

                            DirectoryEntry entry;
                            try
                            {
                                STRUCT_strNTAccount_samAccountName uacs;
                                uacs.value = objStrAccount.ToString();

                                d.SetFilterUser(uacs);
                                // Any exception from setting the filter, searching or getting the
                                // entry marks the row as a failed search and moves on.
                                entry = d.FindOne().GetDirectoryEntry();
                            }
                            catch (Exception)
                            {
                                m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value = "NG; Error(Account)=ADの検索に失敗しました。";
                                this.workbookView1.ReleaseLock();
                                continue;
                            }

                            bool IsError = false;
                            // The status is cleared first and then built up as "; ..." fragments;
                            // the OK or NG prefix is added at the end. For example, an empty
                            // Password with pwdLastSet 0 that commits without error ends as "OK;
                            // Info(Password)=SKIP".
                            m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value = "";

                            try
                            {
                                object objStrPassword = m_ThreadParam.wsInfo.listWorkSheet.Cells[RowCountEX, COLUMN_Password].Value;
                                if (objStrPassword == null)
                                {
                                    m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value = m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value + "; Info(Password)=SKIP";
                                }
                                else
                                {
                                    // An empty Password cell skips the password change but still
                                    // lets pwdLastSet be applied.
                                    entry.Invoke("SetPassword", new object[] { objStrPassword.ToString() });
                                }
                            }
                            catch (Exception)
                            {
                                IsError = true;
                                m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value = m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value + "; Error(Password)=設定に失敗しました。";
                            }

                            try
                            {
                                object objpwdLastSet = m_ThreadParam.wsInfo.listWorkSheet.Cells[RowCountEX, COLUMN_pwdLastSet].Value;
                                if (objpwdLastSet == null)
                                {
                                    m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value = m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value + "; Info(pwdLastSet)=SKIP";
                                }
                                else
                                {
                                    // The cell value is parsed through its text. A numeric 1 reads
                                    // as "1" and is accepted, while 1.5 or other text fails to
                                    // parse and is reported as a pwdLastSet failure.
                                    int intpwdLastSet = int.Parse(objpwdLastSet.ToString());
                                    if (intpwdLastSet == 0 || intpwdLastSet == 1)
                                    {
                                        // In Active Directory, writing 0 to pwdLastSet requires a
                                        // password change at next logon, and writing -1 sets it to
                                        // the current time. Here the sheet value 1 maps to -1 and
                                        // 0 maps to 0.
                                        entry.Properties["pwdLastSet"].Value = (intpwdLastSet == 1) ? -1 : 0;
                                    }
                                    else 
                                    {
                                        IsError = true;
                                        m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value = m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value + "; Error(pwdLastSet)=0or1以外が指定されました。";
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                IsError = true;
                                m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value = m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value + "; Error(pwdLastSet)=設定に失敗しました。";
                            }

                            try
                            {
                                // Commits the property changes for this entry. A failure marks the
                                // row NG and appends the exception text.
                                entry.CommitChanges();
                            }
                            catch (Exception excep)
                            {
                                IsError = true;
                                m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value = m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value + "; Error(CommitChanges)=失敗しました。" + excep.Message;
                            }

                            string ok;
                            if (IsError)
                            {
                                ok = "NG";
                            }
                            else
                            {
                                ok = "OK";
                            }
                            // If any step set IsError, the row gets NG; otherwise OK. The prefix
                            // goes in front of the fragments gathered above.
                            m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value = ok + m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value?.ToString();

                            m_ThreadParam.wsInfo.IDX_RowCount++;
                            m_ThreadParam.SpreadDisplayReflesh();
                        }
                        catch (Exception excep)
                        {
                            // Any other failure in the row is still recorded on the sheet, and the
                            // row does not add to IDX_RowCount.
                            m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value = "NG" + m_ThreadParam.wsInfo.listWorkSheet.Cells[i_dataCount + 9, COLUMN_Infomation].Value?.ToString() + "; Error=" + excep.Message;
                        }
                        this.workbookView1.ReleaseLock();

                    }
                }

                this.workbookView1.GetLock();
                // The update time is stamped only when the loop ends without cancelling, because a
                // cancel returns before reaching this line.
                m_ThreadParam.wsInfo.listWorkSheet.Cells[UPDATEDATE_ROW, UPDATEDATE_COL].Value = DateTime.Now;
                this.workbookView1.ReleaseLock();
            }
            finally
            {
                e.Result = m_ThreadParam.wsInfo.IDX_RowCount;
                try
                {
                    this.workbookView1.ReleaseLock();
                }
                catch { }
            }
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // Shows the raw ProgressPercentage value as the processed count.
                this.textBoxCount.Text = e.ProgressPercentage.ToString();
            }
            catch (Exception excep)
            {
                TorvoLio_Message.Show(this.ParentForm, excep.Message.ToString(), this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// With true, the workbook and start buttons are disabled, Cancel is enabled and the count
        /// is reset to "0". With false, the buttons switch back.
        /// </summary>
        private void EnabledButtonOnThread(bool IsStart)
        {
            this.buttonShowWorkbook.Enabled = !IsStart;
            this.buttonSaveWorkbook.Enabled = !IsStart;

            this.buttonListUser.Enabled = !IsStart;
            this.buttonUpdatePassword.Enabled = !IsStart;
            this.buttonOutputCancel.Enabled = IsStart;

            if (IsStart)
            {
                this.textBoxCount.Text = "0";
            }
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    TorvoLio_Message.Show(this.ParentForm, "エラー:" + e.Error.Message, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (e.Cancelled)
                {
                    // The cancelled and successful paths both call MoveActiveRow with the rows
                    // written so far.
                    TorvoLio_SpreadGearFunc.MoveActiveRow(this.workbookView1, m_ThreadParam.wsInfo);

                    TorvoLio_Message.Show(this.ParentForm, "キャンセルされました。", this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    TorvoLio_SpreadGearFunc.MoveActiveRow(this.workbookView1, m_ThreadParam.wsInfo);

                    // Result is read only on the success path, since BackgroundWorker throws when
                    // Result is read after an error or a cancellation.
                    int resultInt = (int)e.Result;
                    this.textBoxCount.Text = resultInt.ToString();
                    TorvoLio_Message.Show(this.ParentForm, resultInt.ToString() + "個の処理を完了しました。", this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                EnabledButtonOnThread(false);

                // Drops the per-run state. The next ExecThread creates a new one.
                m_ThreadParam.wsInfo = null;
                m_ThreadParam = null;

                System.GC.Collect();
            }
            catch (Exception excep)
            {
                TorvoLio_Message.Show(this.ParentForm, excep.Message.ToString(), this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
