/*
 * Fills the header cells of each account column in a spreadsheet-backed form, then tracks when
 * every account lookup has finished. ThreadDisplayGroupOrUserByNTAccount and
 * ThreadDisplayGroupOrUserByCN wrap one column's lookup key in a work item.
 * ThreadDisplayGroupOrUser_Sub runs that item on the thread pool or inline, the virtual worker
 * step fills torvolio_NTAccountProperty, and CallBackDisplayGroupOrUser writes the result while
 * holding the workbook view lock. All of these share a pending counter and a cancel flag from
 * GetThreadParm. ThreadComplate waits for the counter to reach zero, showing a progress dialog,
 * and then hands the outcome to the virtual DisplayComplete_* methods.
 */
#define DISPLAY_GROUPUSER_VIA_GUI_NTACCOUNT
#undef DISPLAY_GROUPUSER_VIA_OLD_NTACCOUNT_TOKENGROUP
#define DISPLAY_GROUPUSER_VIA_CN
using System;
using System.Threading;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using Weldaria.Win.Class;
using Weldaria.Win.LibraryOfCommonForm;
using Weldaria.Common.SpreadGear;
using Weldaria.Common.Account;
using Weldaria.Common.Object;

namespace FileAuthorityDesigner
{
    public class TorvoLio_FormBase400_SpreadGear_CommonFunc : TorvoLio_FormBase300_Thread_AuthorityTab_GroupOrUser
    {

        /// <summary>
        /// Workbook view whose lock is held around every result write made by
        /// CallBackDisplayGroupOrUser.
        /// </summary>
        protected WorkbookView m_wbv;
        protected FormulaBar m_sgformulaBar;

        /// <summary>
        /// Zero-based row indices, as taken by the Cells[row, column] indexer, of the three header
        /// cells of each account column: sort order, group-or-user name and account name. Only the
        /// first two get values here, while all three can get the account colour.
        /// </summary>
        protected const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder = 5;
        protected const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser = 6;
        protected const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountName = 7;

        #region WorkBookのロック、ロック解除 ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Takes the SpreadsheetGear workbook-set lock; each call must be matched by
        /// ReleaseLock_wbv, as CallBackDisplayGroupOrUser does in its finally block.
        /// </summary>
        protected void GetLock_wbv()
        {
            m_wbv.GetLock();
        }

        /// <summary>
        /// Releases the lock and only logs a failure, so a caller's finally block can still go on
        /// to lower the pending counter.
        /// </summary>
        protected void ReleaseLock_wbv()
        {
            try
            {
                m_wbv.ReleaseLock();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
            }
        }
        #endregion 

        #region スレッド制御 ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Supplies the shared state for one run: m_ThreadPoolParam holds the pending counter and
        /// cancel flag, and wsInfo holds the sheet whose cells are written. It is called from pool
        /// threads, the watcher thread and the UI thread. The base version only throws, so every
        /// path here needs a derived form that overrides it.
        /// </summary>
        protected virtual TorvoLio_SpreadGearThreadParam GetThreadParm()
        {
            throw new Exception(TorvoLio_MessageManager.Message(1011));
        }

        /// <summary>
        /// Value written into the sort-order cell when a lookup gives no account property.
        /// </summary>
        protected int CONST_ERROR_GROUPORUSER = 99;
        /// <summary>
        /// Selects the sheet variant: Virtual_400 routes both the worker and the callback to the
        /// FADSheet methods, and any other value routes them to the UserMatrixSheet methods.
        /// </summary>
        protected enum TypeThreadDisplayGroupOrUser { Virtual_UserList, Virtual_400 };
        /// <summary>
        /// Work item for one account column: which sheet variant to fill, the target column, and
        /// the lookup key (an LDAP DN or an account name). The lookup fills in
        /// torvolio_NTAccountProperty.
        /// </summary>
        protected class ClassThreadDisplayGroupOrUser
        {
            public TypeThreadDisplayGroupOrUser typeThreadDisplayGroupOrUser;
            public int nColumn_Auhtolity;
            /// <summary>
            /// Only one of the two keys is set, depending on which ThreadDisplayGroupOrUserBy
            /// method built the item.
            /// </summary>
            public STRUCT_strLDAP_DN_Full strLDAP_DN_Full;
            public STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;
            public STRUCT_strServerName_FileRoot strServerName_FileRoot;
            public TorvoLio_NTAccountProperty torvolio_NTAccountProperty;
        }

        /// <summary>
        /// Dispatches a lookup by account name for one column, keeping the server and file root
        /// with it.
        /// </summary>
        protected void ThreadDisplayGroupOrUserByNTAccount(TypeThreadDisplayGroupOrUser typeThreadDisplayGroupOrUser, STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed, int nColumn_Auhtolity, STRUCT_strServerName_FileRoot strServerName_FileRoot)
        {
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser = new ClassThreadDisplayGroupOrUser();
            classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser = typeThreadDisplayGroupOrUser;
            classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed = strNTAccount_LongName_Fixed;
            classThreadDisplayGroupOrUser.nColumn_Auhtolity = nColumn_Auhtolity;
            classThreadDisplayGroupOrUser.strServerName_FileRoot = strServerName_FileRoot;

            ThreadDisplayGroupOrUser_Sub(classThreadDisplayGroupOrUser);
        }

        /// <summary>
        /// Dispatches a lookup by LDAP distinguished name; no server or file root applies, so the
        /// empty value from GetEmpty_strServerName_FileRoot is stored.
        /// </summary>
        protected void ThreadDisplayGroupOrUserByCN(TypeThreadDisplayGroupOrUser typeThreadDisplayGroupOrUser, STRUCT_strLDAP_DN_Full strLDAP_DN_Full, int nColumn_Auhtolity)
        {
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser = new ClassThreadDisplayGroupOrUser();
            classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser = typeThreadDisplayGroupOrUser;
            classThreadDisplayGroupOrUser.strLDAP_DN_Full = strLDAP_DN_Full;
            classThreadDisplayGroupOrUser.nColumn_Auhtolity = nColumn_Auhtolity;
            classThreadDisplayGroupOrUser.strServerName_FileRoot = TorvoLio_NTAccountString.GetEmpty_strServerName_FileRoot();

            ThreadDisplayGroupOrUser_Sub(classThreadDisplayGroupOrUser);
        }

        /// <summary>
        /// Dispatches one work item. In asynchronous mode it goes to the thread pool and the shared
        /// counter is raised by one for it; otherwise it runs at once on the calling thread.
        /// </summary>
        private void ThreadDisplayGroupOrUser_Sub(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            try
            {
                if (TORVOLIO_Define.TORVOLIO_DEFINE_SYNCHRO_FOR_DEBUG == TORVOLIO_DEFINE_SYNCHRO.asynchronous)
                {
                    // The delegate is built on first use and reused for every later item.
                    if (m_waitCallbackThreadDisplayGroupOrUser == null) m_waitCallbackThreadDisplayGroupOrUser = new WaitCallback(this.ThreadPoolDisplayGroupOrUser);
                    ThreadPool.QueueUserWorkItem(m_waitCallbackThreadDisplayGroupOrUser, classThreadDisplayGroupOrUser);
                    GetThreadParm().m_ThreadPoolParam.AddCounter();
                }
                else
                {
                    ThreadPoolDisplayGroupOrUser(classThreadDisplayGroupOrUser);
                }
            }
            catch (Exception ex1)
            {
                // If queuing or inline running fails, the failure still goes through the callback
                // on the UI thread, so the column shows the error and the callback's finally block
                // runs as it does for a finished item. The name cell is then overwritten with the
                // message and stack trace.
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex1);

                try
                {
                    TorvoLio_Dispatcher.Invoke(this, delegate ()
                    {
                        CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, ex1);
                    });
                    GetThreadParm().wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = "Error; ThreadDisplayGroupOrUser_Sub; Message=" + ex1.Message + "; StackTrace=" + ex1.StackTrace;
                }
                catch (Exception ex2)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex2);
                }
            }
        }

        /// <summary>
        /// Body of one work item, run on a pool thread or inline. It calls the virtual worker step
        /// that performs the lookup and then the callback; in asynchronous mode the callback is
        /// marshalled to the UI thread because it writes to the sheet.
        /// </summary>
        private void ThreadPoolDisplayGroupOrUser(object state)
        { 
            // After a cancel, items still waiting in the queue skip both the lookup and the
            // callback and only take themselves off the counter.
            if (GetThreadParm().m_ThreadPoolParam.GetIsCancel())
            {
                GetThreadParm().m_ThreadPoolParam.SubtractCounter();
                return;
            }
            
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser = null;

            try
            {
                classThreadDisplayGroupOrUser = (ClassThreadDisplayGroupOrUser)state;

                if (state != null)
                {
                    if (classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser == TypeThreadDisplayGroupOrUser.Virtual_400)
                    {
                        ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(classThreadDisplayGroupOrUser);
                    }
                    else
                    {
                        ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(classThreadDisplayGroupOrUser);
                    }
                }

                if (TORVOLIO_Define.TORVOLIO_DEFINE_SYNCHRO_FOR_DEBUG == TORVOLIO_DEFINE_SYNCHRO.asynchronous)
                {
                    TorvoLio_Dispatcher.Invoke(this, delegate ()
                    {
                        CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, null);
                    });
                }
                else
                {
                    CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, null);
                }
            }
            catch (Exception exThread)
            {
                // An exception from the worker step is passed to the callback as param_ex, so the
                // column shows the error instead of account data.
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", exThread);

                try
                {
                    TorvoLio_Dispatcher.Invoke(this, delegate ()
                    {
                        CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, exThread);
                    });
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Worker step for Virtual_400 items, run off the UI thread. The base version only throws,
        /// and that exception reaches the callback as param_ex.
        /// </summary>
        protected virtual void ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            throw new Exception(TorvoLio_MessageManager.Message(1012));
        }

        /// <summary>
        /// Worker step for the user-matrix variant, called the same way as the FADSheet step above.
        /// </summary>
        protected virtual void ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            throw new Exception(TorvoLio_MessageManager.Message(1013));
        }

        /// <summary>
        /// UI-side step for the user-matrix variant, run while the workbook view lock is held;
        /// param_ex is null on success. The base version throws, and CallBackDisplayGroupOrUser
        /// logs that and writes it into the name cell.
        /// </summary>
        protected virtual void CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
        {
            throw new Exception(TorvoLio_MessageManager.Message(1015));
        }

        /// <summary>
        /// UI-side step for Virtual_400 items, run under the same lock and with the same param_ex
        /// rule as the user-matrix step.
        /// </summary>
        protected virtual void CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
        {
            throw new Exception(TorvoLio_MessageManager.Message(1014));
        }

        /// <summary>
        /// In asynchronous mode this runs on the UI thread, holding the workbook lock around the
        /// variant-specific write. Whatever happens, the finally block releases the lock and lowers
        /// the counter by one, and that decrement is what lets ThreadComplate see the run finish.
        /// </summary>
        private void CallBackDisplayGroupOrUser(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
        {
            try
            {
                GetLock_wbv();

                if (classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser == TypeThreadDisplayGroupOrUser.Virtual_400)
                {
                    CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(classThreadDisplayGroupOrUser, param_ex);
                }
                else
                {
                    CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(classThreadDisplayGroupOrUser, param_ex);
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);

                try
                {
                    // The error text replaces the name cell of the affected column, so a failed
                    // column stays visible in the sheet.
                    GetThreadParm().wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = "Error; CallBackDisplayGroupOrUser; Message=" + ex.Message + "; StackTrace=" + ex.StackTrace;
                }
                catch (Exception ex2)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex2);
                }
            }
            finally
            {
                ReleaseLock_wbv();
                GetThreadParm().m_ThreadPoolParam.SubtractCounter();
            }
        }

        /// <summary>
        /// Writes one lookup result into the header cells of its column, in three cases. With no
        /// exception and a property, the sort order and name go into their rows, and when the
        /// property has a colour and flg is false, all three header cells take that colour. With no
        /// exception but a null property, the sort-order cell gets 99 and the name cell gets a
        /// search error that is also logged. With an exception, only the name cell is set, to
        /// "Error; " plus its message.
        /// </summary>
        protected void SetUserColumn_OF_FADSheet_OR_UserMatrixSheet(TorvoLio_SpreadGearWorkSheetInfo wsInfo, ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex, bool flg)
        {
            if (param_ex == null)
            {
                if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
                {
                    wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = CONST_ERROR_GROUPORUSER;
                    string error = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001007_Error_CannotADSearch) + " (@TorvoLio_FormBase400_SpreadGear_CommonFunc.DispalyGroupName.SetUserColumn_OF_FADSheet_OR_UserMatrixSheet)";
                    wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = error;
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", new Exception(error));
                   return;
                }

                wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.nGroupUserSortOrder;
                wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.strGroupOrUserName;
                System.Drawing.Color colorGroupOrUser = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.colorGroupOrUser;
                // Color.Empty means no colour was assigned, so existing cell fills are left alone;
                // a true flg also leaves them.
                if(colorGroupOrUser != System.Drawing.Color.Empty && flg==false)
                {
                    wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Interior.Color = colorGroupOrUser;
                    wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Interior.Color = colorGroupOrUser;
                    wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountName, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Interior.Color = colorGroupOrUser;
                }

                return;
            }

            string errorError = "Error; " + param_ex.Message;
            wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = errorError;
            TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(errorError, param_ex);
        }

        private System.Threading.WaitCallback m_waitCallbackThreadDisplayGroupOrUser;
        #endregion ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        
        #region FormWaitDialogを初期化するスレッド ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// The lock object is static, so every form instance shares it, while the dialog field it
        /// guards belongs to each instance.
        /// </summary>
        private static object syn_formWaitDialog = new object();
        private FormWaitDialog m_formWaitDialog = null;
        /// <summary>
        /// Text put in front of the progress and timeout messages.
        /// </summary>
        public string SEARCHACCOUNT = "";

        /// <summary>
        /// Must run on the UI thread, since the first call creates the dialog and shows it owned by
        /// this form; later calls only change its text. The watcher thread reaches it through
        /// TorvoLio_Dispatcher.Invoke.
        /// </summary>
        protected void CallBackformWaitDialog(string strMessage)
        {
            lock (syn_formWaitDialog)
            {
                if (m_formWaitDialog == null)
                {
                    m_formWaitDialog = new FormWaitDialog();
                    m_formWaitDialog.Show(this);
                }

                m_formWaitDialog.SetMessage(strMessage);
            }
        }

        /// <summary>
        /// True only while a dialog exists and is visible; the watcher treats false as the dialog
        /// having been closed and cancels the run.
        /// </summary>
        protected bool IsBeingWaitDialog()
        {
            lock (syn_formWaitDialog)
            {
                if (m_formWaitDialog != null && m_formWaitDialog.Visible == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Closes the dialog on the UI thread and clears the field so the next run creates a new
        /// one; with no dialog open it does nothing.
        /// </summary>
        protected void CloseWaitDialog()
        {
            lock (syn_formWaitDialog)
            {
                if (m_formWaitDialog != null)
                {
                    TorvoLio_Dispatcher.Invoke(this, delegate ()
                    {
                        m_formWaitDialog.Close();
                        m_formWaitDialog = null;
                    });
                }
            }
        }
        #endregion ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        #region スレッド終了の処理 ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Elapsed time, and so the timeout, is measured from entry to ThreadComplate and includes
        /// the first half-second of polling.
        /// </summary>
        private DateTime m_dateTimeStart;

        /// <summary>
        /// Maximum wait in seconds (one hour) before the run is cancelled.
        /// </summary>
        private const int TIMEOUT_SECOUND = 3600;

        /// <summary>
        /// Quick phase: up to 5 checks; the sleep values below are milliseconds passed to
        /// Thread.Sleep, 100 in the quick phase and 1000 per pass in the slow phase.
        /// </summary>
        private const int FIRST_WAIT_COUNT = 5;
        private const int FIRST_WAIT_SLEEP_SEC = 100;
        private const int SECOND_WAIT_SLEEP_SEC = 1000;

        /// <summary>
        /// Waits for the pending lookups, then reports the outcome through CallBackDisplayComplete
        /// on the UI thread once per call. Finished work is seen only through the counter, which
        /// must drop to zero or below.
        /// </summary>
        protected void ThreadComplate(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            m_dateTimeStart = DateTime.Now;

            #region 0.5秒以内にスレッドが完了する場合は、CallBackDisplayComplate関数を実行し、本処理を抜ける。 
            // The counter is checked at about 0, 100, 200, 300 and 400 ms, and if it is zero at
            // any check the result is shown with no dialog. After the fifth sleep the loop ends
            // without a last check, and the slow phase takes over even if the work has just
            // finished.
            int i = 0;
            do
            {
                if (GetThreadParm().m_ThreadPoolParam.GetCounter() > 0)
                {
                    System.Threading.Thread.Sleep(FIRST_WAIT_SLEEP_SEC);
                }
                else
                {
                    TorvoLio_Dispatcher.Invoke(this, delegate ()
                    {
                        CallBackDisplayComplete(e, null);
                    });
                    return;
                }
                i++;
            }
            while (i < FIRST_WAIT_COUNT);
            #endregion 
            
            #region Thread起動
            // The slow phase runs on a background thread so the UI thread stays free to run the
            // callbacks and update the dialog; as a background thread it does not keep the process
            // alive.
            new Thread(new ThreadStart(delegate ()
            {
                string strOthreMessage = null;

                try
                {
                    TorvoLio_Dispatcher.Invoke(this, delegate ()
                    {
                        CallBackformWaitDialog(TorvoLio_MessageManager.Message(1018));
                    });

                    TimeSpan timeDuration;
                    int counter;

                    // Each pass sleeps one second first, so the slow phase lasts at least a
                    // second. For example, 125 s in with 3 items left, the dialog shows 125 and 3.
                    do
                    {
                        System.Threading.Thread.Sleep(SECOND_WAIT_SLEEP_SEC);

                        timeDuration = DateTime.Now - m_dateTimeStart;
                        counter = GetThreadParm().m_ThreadPoolParam.GetCounter();

                        // The timeout check comes before the progress update: the run is marked
                        // cancelled, queued items start skipping, and a message naming the limit
                        // is kept for CallBackDisplayComplete.
                        if (timeDuration.TotalSeconds >= TIMEOUT_SECOUND)
                        {
                            strOthreMessage = SEARCHACCOUNT + TorvoLio_MessageManager.Message(1019) + System.Environment.NewLine + TIMEOUT_SECOUND.ToString() + TorvoLio_MessageManager.Message(1020);
                            GetThreadParm().m_ThreadPoolParam.SetIsCancel();
                            e.Cancelled = true;
                            break;
                        }

                        if (IsBeingWaitDialog())
                        {
                            string strMessage = SEARCHACCOUNT + TorvoLio_MessageManager.Message(1021) + System.Environment.NewLine + TorvoLio_MessageManager.Message(1022) + timeDuration.TotalSeconds.ToString("0") + TorvoLio_MessageManager.Message(1023) + System.Environment.NewLine + TorvoLio_MessageManager.Message(1024) + counter.ToString() + TorvoLio_MessageManager.Message(1025) + System.Environment.NewLine + TIMEOUT_SECOUND.ToString() + TorvoLio_MessageManager.Message(1026);

                            TorvoLio_Dispatcher.Invoke(this, delegate ()
                            {
                                CallBackformWaitDialog(strMessage);
                            });
                        }
                        else
                        {
                            // The dialog is gone or hidden, so the wait stops and the run counts
                            // as cancelled.
                            GetThreadParm().m_ThreadPoolParam.SetIsCancel();
                            e.Cancelled = true;
                            break;
                        }
                    } while (counter > 0);
                }
                catch (Exception ex1)
                {
                    // Errors in the watcher are reported through CallBackError on the UI thread;
                    // the finally block still reports completion.
                    try
                    {
                        TorvoLio_Dispatcher.Invoke(this, delegate ()
                        {
                            CallBackError(ex1);
                        });
                    }
                    catch
                    { }
                }
                finally
                {
                    try
                    {
                        // Completion is reported after every pass through the watcher, and
                        // strOthreMessage is set only by a timeout.
                        TorvoLio_Dispatcher.Invoke(this, delegate ()
                        {
                            CallBackDisplayComplete(e, strOthreMessage);
                        });
                    }
                    catch
                    { }
                }
            }))
            { IsBackground = true }.Start();
            #endregion
        }
        
        /// <summary>
        /// Closes the wait dialog, shows any timeout message, then picks one outcome: an error in e
        /// comes before cancellation, which comes before success. DisplayComplete_FInaly runs in
        /// every case, even when closing the dialog or a message box fails.
        /// </summary>
        private void CallBackDisplayComplete(TorvoLio_FormBase101_OutputThreadArgs e, string strOthreMessage)
        {
            try
            {
                CloseWaitDialog();

                try
                {
                    if (strOthreMessage != null)
                    {
                        TorvoLio_Message.Show(this, strOthreMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    if (e.Error != null)
                    {
                        TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(346) + e.Error.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (e.Cancelled)
                    {
                        DisplayComplete_Cancel(e);
                    }
                    else
                    {
                        DisplayComplete_OK(e);
                    }
                }
                catch (Exception ex)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                    TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex2)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex2);
                TorvoLio_Message.Show(this, ex2.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                DisplayComplete_FInaly(e);
            }
        }

        /// <summary>
        /// Success handler; the base version only throws, and CallBackDisplayComplete then logs
        /// that exception and shows it.
        /// </summary>
        protected virtual void DisplayComplete_OK(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            throw new Exception(TorvoLio_MessageManager.Message(1027));
        }

        /// <summary>
        /// Cancellation handler, used for a timeout or a closed dialog; the base version only
        /// throws, and that exception is logged and shown the same way.
        /// </summary>
        protected virtual void DisplayComplete_Cancel(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            throw new Exception(TorvoLio_MessageManager.Message(1028));
        }

        /// <summary>
        /// Runs after every outcome from CallBackDisplayComplete's finally block; an exception from
        /// it is not caught by CallBackDisplayComplete.
        /// </summary>
        protected virtual void DisplayComplete_FInaly(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            throw new Exception(TorvoLio_MessageManager.Message(1029));
        }

        #endregion ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    }
}
