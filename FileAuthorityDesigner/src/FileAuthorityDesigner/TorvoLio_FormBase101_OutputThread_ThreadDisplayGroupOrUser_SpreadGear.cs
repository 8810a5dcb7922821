/*
 * Runs group-or-user lookups for sheet columns on thread-pool threads, writes each result into
 * fixed rows of a SpreadsheetGear worksheet, and waits for all of them before reporting
 * completion. Each request is packed into a ClassThreadDisplayGroupOrUser and queued, and the
 * shared outstanding-work counter is raised. A worker hook processes the request. The form's
 * thread then locks the workbook view, runs a callback hook that fills the column, and lowers the
 * counter. ThreadComplate polls that counter briefly, then starts a background thread that shows a
 * wait dialog, refreshes it every second, and cancels on timeout or when the user closes the
 * dialog. The lookups, worksheet parameters and final OK, cancel and cleanup steps come from
 * virtual methods whose defaults here throw, so a derived form supplies them.
 */
using System;
using System.Windows.Forms;
using Weldaria;
using Weldaria.Win.Class;
using Weldaria.Common.Object;
using Weldaria.Common;
using Weldaria.Common.SQLite;
using Weldaria.Common.Oracle;
using Weldaria.Common.ComboBox;
using Weldaria.Win.ComboBox;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using Weldaria.Common.SpreadGear;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Eight virtual members here (GetThreadParm, two worker hooks, two callback hooks and three
    /// DisplayComplete steps) throw a message-id exception by default. A derived form must override
    /// every one that its type values reach.
    /// </summary>
    public class TorvoLio_FormBase101_OutputThread_ThreadDisplayGroupOrUser_SpreadGear : Weldaria.Win.Class.TorvoLio_FormBase101_OutputThread_ThreadDisplayGroupOrUser
    {
        /// <summary>
        /// Workbook view whose GetLock/ReleaseLock pair guards every callback that writes cells. It
        /// is never assigned in this class, so a derived form must set it before any callback runs.
        /// </summary>
        protected SpreadsheetGear.Windows.Forms.WorkbookView m_wbv;

        protected SpreadsheetGear.Windows.Forms.FormulaBar m_sgformulaBar;

        /// <summary>
        /// Excel出力用の行番号の位置 自動配置 : SortOrder
        /// </summary>
        protected const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder = 5;

        /// <summary>
        /// Excel出力用の行番号の位置 名称 : グループ, ユーザー
        /// </summary>
        protected const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser = 6;

        /// <summary>
        /// Excel出力用の行番号の位置 名称 : STRUCT_strNTAccount_LongName_FixedをLongName出力
        /// </summary>
        protected const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountName = 7;

        /// <summary>
        /// Carries one column's work to a pool thread and back to the UI thread. nColumn_Auhtolity
        /// is the sheet column, and the worker fills torvolio_NTAccountProperty for
        /// SetUserColumn_OF_FADSheet_OR_UserMatrixSheet.
        /// </summary>
        protected class ClassThreadDisplayGroupOrUser
        {
            /// <summary>
            /// Selects the pair of hooks used for this item. Virtual_400 goes to the FADSheet
            /// hooks, and any other value goes to the UserMatrixSheet hooks.
            /// </summary>
            public TypeThreadDisplayGroupOrUser typeThreadDisplayGroupOrUser;

            //Virtual_UserList
            public int nColumn_Auhtolity;     

            //硬直名
            public Weldaria.Common.Object.STRUCT_strLDAP_DN_Full strCN_Name_LongName;

            //NTAccountName
            public Weldaria.Common.Object.STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;
            /// <summary>
            /// Filled by the NTAccount path. The CN path sets it to the empty value from
            /// TorvoLio_NTAccountString.
            /// </summary>
            public Weldaria.Common.Object.STRUCT_strServerName_FileRoot strServerName_FileRoot;

            //Virtual_400
            public Weldaria.Common.Object.TorvoLio_NTAccountProperty torvolio_NTAccountProperty;
        }

        /// <summary>
        /// Only Virtual_400 is tested explicitly anywhere in this class. Virtual_UserList, like any
        /// other value, falls into the else branches.
        /// </summary>
        protected enum TypeThreadDisplayGroupOrUser
        {
            /// <summary>
            /// Routes to the UserMatrixSheet column hooks.
            /// </summary>
            Virtual_UserList=0,
            /// <summary>
            /// Routes to the FADSheet column-and-matrix-row hooks.
            /// </summary>
            Virtual_400=1,
        }

        /// <summary>
        /// Written into the sort-order row when a lookup returned no property object, so those
        /// columns carry sort value 99.
        /// </summary>
        protected int CONST_ERROR_GROUPORUSER = 99;

        /// <summary>
        /// Created on first use in ThreadDisplayGroupOrUser_Sub and reused for every later queued
        /// item.
        /// </summary>
        private System.Threading.WaitCallback m_waitCallbackThreadDisplayGroupOrUser;

        /// <summary>
        /// 待機中のメッセージを表示するフォーム
        /// </summary>
        private FormWaitDialog m_formWaitDialog;

        /// <summary>
        /// スレッドの起動時間で処理のキャンセルを判断する
        /// </summary>
        private DateTime m_dateTimeStart;

        /// <summary>
        /// 処理が完了する最大の秒数
        /// </summary>
        private const int TIMEOUT_SECOUND = 3600;

        /// <summary>
        /// 最初のスレッド処理の待機回数
        /// </summary>
        private const int FIRST_WAIT_COUNT = 5;

        /// <summary>
        /// This value is passed to Thread.Sleep, so each quick poll waits 100 milliseconds. Five
        /// polls wait about half a second in total before the background waiting thread takes over.
        /// </summary>
        private const int FIRST_WAIT_SLEEP_SEC = 100;

        /// <summary>
        /// 2番目のスレッド開始待機時間(msec)
        /// </summary>
        private const int SECOND_WAIT_SLEEP_SEC = 1000;

        /// <summary>
        /// Text placed in front of the wait-dialog and timeout messages.
        /// </summary>
        public string SEARCHACCOUNT = "";

        public TorvoLio_FormBase101_OutputThread_ThreadDisplayGroupOrUser_SpreadGear()
            : base()
        {
        }

        /// <summary>
        /// Takes the workbook-set lock of m_wbv. It is paired with ReleaseLock_wbv in the finally
        /// of CallBackDisplayGroupOrUser.
        /// </summary>
        protected void GetLock_wbv()
        {
            this.m_wbv.GetLock();
        }

        /// <summary>
        /// A failure to release is logged and swallowed. This lets the caller's finally go on to
        /// decrement the work counter, and ThreadComplate waits on that counter.
        /// </summary>
        protected void ReleaseLock_wbv()
        {
            try
            {
                this.m_wbv.ReleaseLock();
            }
            catch (Exception e)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", e);
            }
        }

        /// <summary>
        /// The counter, cancel flag and worksheet info used throughout this class are reached only
        /// through this method. The default throws, so every path here fails until a derived class
        /// returns a parameter object.
        /// </summary>
        protected virtual Weldaria.Common.SpreadGear.TorvoLio_SpreadGearThreadParam GetThreadParm()
        {
            throw new Exception(Weldaria.Common.Object.TorvoLio_MessageManager.Message(1011));
        }

        /// <summary>
        /// Builds the work item from an NT account name and server root; strCN_Name_LongName keeps
        /// its default.
        /// </summary>
        protected void ThreadDisplayGroupOrUserByNTAccount(TypeThreadDisplayGroupOrUser typeThreadDisplayGroupOrUser, STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed, int nColumn_Auhtolity
            , Weldaria.Common.Object.STRUCT_strServerName_FileRoot strServerName_FileRoot
            )
        {
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser = new ClassThreadDisplayGroupOrUser();
            classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser = typeThreadDisplayGroupOrUser;
            classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed = strNTAccount_LongName_Fixed;
            classThreadDisplayGroupOrUser.nColumn_Auhtolity = nColumn_Auhtolity;
            classThreadDisplayGroupOrUser.strServerName_FileRoot = strServerName_FileRoot;

            ThreadDisplayGroupOrUser_Sub(classThreadDisplayGroupOrUser);
        }

        /// <summary>
        /// Builds the work item from a full LDAP DN. strNTAccount_LongName_Fixed keeps its default,
        /// and the server root is explicitly set to empty.
        /// </summary>
        protected void ThreadDisplayGroupOrUserByCN(TypeThreadDisplayGroupOrUser typeThreadDisplayGroupOrUser, STRUCT_strLDAP_DN_Full strCN_Name_LongName, int nColumn_Auhtolity)
        {
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser = new ClassThreadDisplayGroupOrUser();
            classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser = typeThreadDisplayGroupOrUser;
            classThreadDisplayGroupOrUser.strCN_Name_LongName = strCN_Name_LongName;
            classThreadDisplayGroupOrUser.nColumn_Auhtolity = nColumn_Auhtolity;
            classThreadDisplayGroupOrUser.strServerName_FileRoot = Weldaria.Common.Object.TorvoLio_NTAccountString.GetEmpty_strServerName_FileRoot();

            ThreadDisplayGroupOrUser_Sub(classThreadDisplayGroupOrUser);
        }

        /// <summary>
        /// Queues one work item and raises the outstanding counter. The matching decrement happens
        /// in CallBackDisplayGroupOrUser's finally, or in the worker's early return when already
        /// cancelled.
        /// </summary>
        private void ThreadDisplayGroupOrUser_Sub(
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser
            )
        {
            try
            {
                if (this.m_waitCallbackThreadDisplayGroupOrUser == null)
                {
                    //スレッドプールから空いているスレッドを起動させるメソッドを記載
                    this.m_waitCallbackThreadDisplayGroupOrUser = new System.Threading.WaitCallback(ThreadPoolDisplayGroupOrUser);
                }
                //スレッドプールにスレッド起動を依頼する
                System.Threading.ThreadPool.QueueUserWorkItem(this.m_waitCallbackThreadDisplayGroupOrUser, classThreadDisplayGroupOrUser);

                // Every successful queue must be paired with one SubtractCounter. Otherwise
                // GetCounter never reaches zero, and ThreadComplate waits until the 3600-second
                // timeout.
                this.GetThreadParm().m_ThreadPoolParam.AddCounter();
            }
            catch (Exception e)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", e);

                try
                {
                    // If queuing or counting failed, the item's callback still runs on the form's
                    // thread with the exception, so its column shows an error.
                    TorvoLio_Dispatcher.Invoke(this,

                        //このメソッドはスレッドプールで起動するスレッドから呼ばれているので、フォームが作成したスレッドではない
                        //オーナードローを使うと、System.InvalidOperationExceptionエラーが発生して異常終了する
                        //上記回避方法：Invokeを使い、フォーム作成スレッドに処理を依頼すれば良い
                    new MethodInvoker(() =>
                        {
                            CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, e);
                        }
                        )

                     );

                    // Writes to the group-or-user row after the Invoke call returns, putting the
                    // message and stack trace into that column.
                    this.GetThreadParm().wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value =
               "Error; ThreadDisplayGroupOrUser_Sub; " + "Message=" + e.Message + "; " + "StackTrace=" + e.StackTrace;
                }
                catch (Exception e2)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", e2);
                }

            }

        }

        /// <summary>
        /// Worker entry on a thread-pool thread. It runs the type-specific lookup hook off the UI
        /// thread, then hands the item back to the form's thread. The callback is handed back with
        /// null on success or with the caught exception on failure.
        /// </summary>
        private void ThreadPoolDisplayGroupOrUser(object state)
        {
            //既にキャンセルされている場合、スレッドを動かさない
            if (this.GetThreadParm().m_ThreadPoolParam.GetIsCancel() == true)
            {
                //末端の中でカウンタを減らせ
                this.GetThreadParm().m_ThreadPoolParam.SubtractCounter();
                // No callback is scheduled on this path, so the decrement must happen here.
                // Skipping it would leave the counter above zero.
                return;
            }

            // Declared before the try so that the catch block can still pass the item, if the cast
            // succeeded, to the callback.
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser = null;


            try
            {
                //ClassThreadDisplayGroupOrUserにキャストする。
                classThreadDisplayGroupOrUser = (ClassThreadDisplayGroupOrUser)state;

                //フォームの情報を取得する
                //デリゲートはInvokeが必須
                //フォームのスレッドを別スレッドから呼ばないと、スレッドエラーが発生して異常終了する。
                //別スレッドからフォームのデリゲートを呼ぶ場合はInvokeを使えば良い
                //フォーム内のフォームクラス初期化に失敗すると、ここで処理が止まってしまったので注意
                //System.InvalidOperationExceptionが発生、ボタン一つを操作するのに時間がはるほど時間がかかる。。
                if (state != null)
                {
                    // Same routing as in the callback: Virtual_400 selects the FADSheet hook, and
                    // every other type selects the UserMatrixSheet hook.
                    if (classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser == TypeThreadDisplayGroupOrUser.Virtual_400)
                    {
                        ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(classThreadDisplayGroupOrUser);
                    }
                    else
                    {
                        ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(classThreadDisplayGroupOrUser);
                    }
                }

                // A null exception tells the callback hooks that the lookup finished. They then
                // read torvolio_NTAccountProperty.
                TorvoLio_Dispatcher.Invoke(this,
                            //このメソッドはスレッドプールで起動するスレッドから呼ばれているので、フォームが作成したスレッドではない
                            //オーナードローを使うと、System.InvalidOperationExceptionエラーが発生して異常終了する
                            //上記回避方法：Invokeを使い、フォーム作成スレッドに処理を依頼すれば良い
                   new MethodInvoker(() =>
                        {
                            CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, null);
                        }
                        )
                     );
            }
            catch (Exception e)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", e);

                try
                {
            // Reports the worker's exception through the same callback so the column is still
            // written and the counter still decremented. An Invoke failure is ignored here.
            TorvoLio_Dispatcher.Invoke(this,
                        //このメソッドはスレッドプールで起動するスレッドから呼ばれているので、フォームが作成したスレッドではない
                        //オーナードローを使うと、System.InvalidOperationExceptionエラーが発生して異常終了する
                        //上記回避方法：Invokeを使い、フォーム作成スレッドに処理を依頼すれば良い
               new MethodInvoker(() =>
                        {
                            this.CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, e);
                        }
                        )
                     );
                }
                catch
                {
                }
            }
        }

            /// <summary>
            /// Runs on a pool thread for Virtual_400 items. The default throws, and that exception
            /// reaches the callback as param_ex.
            /// </summary>
            protected virtual void ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
            {
                throw new Exception(Weldaria.Common.Object.TorvoLio_MessageManager.Message(1012));
            }

            /// <summary>
            /// Runs on a pool thread for non-Virtual_400 items. The default throws, and that
            /// exception reaches the callback as param_ex.
            /// </summary>
            protected virtual void ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
            {
                throw new Exception(Weldaria.Common.Object.TorvoLio_MessageManager.Message(1013));
            }

            /// <summary>
            /// Runs on the form's thread under the workbook lock for non-Virtual_400 items.
            /// param_ex is null when the worker succeeded.
            /// </summary>
            protected virtual void CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
            {
                throw new Exception(Weldaria.Common.Object.TorvoLio_MessageManager.Message(1015));
            }

            /// <summary>
            /// Runs on the form's thread under the workbook lock for Virtual_400 items. param_ex is
            /// null when the worker succeeded.
            /// </summary>
            protected virtual void CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
            {
                throw new Exception(Weldaria.Common.Object.TorvoLio_MessageManager.Message(1014));
            }

        /// <summary>
        /// Runs on the form's thread for each dispatched item. It holds the workbook lock while the
        /// hook writes cells. The finally releases the lock and lowers the counter once per item,
        /// even when the hook or the error write throws.
        /// </summary>
        private void CallBackDisplayGroupOrUser(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser,Exception param_ex)
        {
            try
            {
                this.GetLock_wbv();

                if (classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser == TypeThreadDisplayGroupOrUser.Virtual_400)
                {
                    this.CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(classThreadDisplayGroupOrUser, param_ex);
                }
                else
                {
                    this.CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(classThreadDisplayGroupOrUser, param_ex);
                }

            }
            catch (Exception e)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", e);

                try
                {
                    // A hook failure overwrites the group-or-user row of this column with the
                    // error text. A failure while writing is only logged.
                    this.GetThreadParm().wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value =
                        "Error; CallBackDisplayGroupOrUser; " + "Message=" + e.Message + "; " + "StackTrace=" + e.StackTrace;
                }
                catch (Exception e2)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", e2);
                }

            }
            finally
            {
                this.ReleaseLock_wbv();
                //末端の中でカウンターを減らせ
                this.GetThreadParm().m_ThreadPoolParam.SubtractCounter();
            }
        }


        /// <summary>
        /// Fills one column from a finished lookup, with three outcomes. On a worker exception,
        /// only the name row gets an error. On a missing property, the sort row gets 99, the name
        /// row gets message 1016 plus a DC string, and the method returns early. Otherwise the sort
        /// and name rows get the values. For example, sort order 3 with a non-empty color and flg
        /// false writes 3, then the name, and colors all three title rows. Row indexes 5 to 7 are
        /// zero-based in SpreadsheetGear's Cells indexer.
        /// </summary>
        protected void SetUserColumn_OF_FADSheet_OR_UserMatrixSheet(TorvoLio_SpreadGearWorkSheetInfo wsInfo, ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex,bool flg)
        {
            if (param_ex == null)
            {
                // A null property with no exception means the worker finished without producing
                // account details.
                if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
                {
                    //情報に失敗すると、ここに来そう
                    wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = this.CONST_ERROR_GROUPORUSER;


                    //ユーザーが存在しないのでProperty情報を取得できない
                    Weldaria.Common.Object.STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed = new STRUCT_strNTAccount_LongName_Fixed();
                    // Copies only the name value into a new struct, then derives the
                    // domain-component string from it to include in the error text.
                    strNTAccount_LongName_Fixed.value = classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed.value;
                    STRUCT_strLDAP_DN_DC strLDAP_DN_DC = Weldaria.Common.Object.TorvoLio_Directory.GetLDAP_DN_DC(strNTAccount_LongName_Fixed, "");
                    string strError = TorvoLio_MessageManager.Message(1016) + "; strLDAP_DN_DC=" + strLDAP_DN_DC.value;
                    wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = strError;
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", new Exception(strError));
                    // Returning here skips the coloring step, so error columns keep their existing
                    // interior color.
                    return;
                }

                //情報がフォーム上で準備完了したら値を入れる
                wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.nGroupUserSortOrder;
                wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.strGroupOrUserName;


                //カラー情報設定
                System.Drawing.Color color = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.colorGroupOrUser;
                // Color.Empty means no color was assigned. Passing flg true also suppresses
                // coloring while still writing the values.
                if (color != System.Drawing.Color.Empty && flg == false)
                {
                    wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Interior.Color = color;
                    wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Interior.Color = color;
                    wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountName, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Interior.Color = color;
                }
            }
            else
            {
                //情報に失敗すると、ここに来そう
                string strError = "Error; " + param_ex.Message;
                // Only the name row is written on this path. The sort-order row keeps whatever it
                // held before.
                wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = strError;
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strError, param_ex);
            }
        }

        /// <summary>
        /// Creates and shows the wait dialog, owned by this form, on first call. Later calls only
        /// replace its message. It must run on the form's thread, which is why ThreadComplate's
        /// background thread calls it through Invoke.
        /// </summary>
        protected void CallBackformWaitDialog(string strMessage)
        {
            lock (syn_formWaitDialog)
            {
                if (this.m_formWaitDialog == null)
                {
                    this.m_formWaitDialog = new FormWaitDialog();
                    this.m_formWaitDialog.Show(this);
                }

             
                this.m_formWaitDialog.SetMessage(strMessage);
            }
        }

        /// <summary>
        /// 待機中のメッセージを開いているか
        /// </summary>
        /// <returns></returns>
        protected bool IsBeingWaitDialog()
        {
            lock (syn_formWaitDialog)
            {
                // A dialog the user has closed is no longer Visible, and the waiting loop treats a
                // false result as a cancel request.
                if (this.m_formWaitDialog != null && this.m_formWaitDialog.Visible == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Closes the dialog and clears the field on the form's thread. The next
        /// CallBackformWaitDialog then creates a fresh dialog.
        /// </summary>
        protected void CloseWaitDialog()
        {
            lock (syn_formWaitDialog)
            {
                if (this.m_formWaitDialog != null)
                {
                    TorvoLio_Dispatcher.Invoke(this,
                        //このメソッドはスレッドプールで起動するスレッドから呼ばれているので、フォームが作成したスレッドではない
                        //オーナードローを使うと、System.InvalidOperationExceptionエラーが発生して異常終了する
                        //上記回避方法：Invokeを使い、フォーム作成スレッドに処理を依頼すれば良い
                        new MethodInvoker(() =>
                        {
                            this.m_formWaitDialog.Close();
                            this.m_formWaitDialog = null;

                        }
                        )
                     );
                }
            }
        }

        /// <summary>
        /// スレッド処理完了
        /// </summary>
        protected void ThreadComplate(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            //スレッド開始の時間を求める
            m_dateTimeStart = System.DateTime.Now;

            //最初だけ簡単に完了を確認する
            //ほとんどの場合、ここでスレッドが完了し、フォームがすぐに閉じるようになる
            for (int nCount = 0; nCount < FIRST_WAIT_COUNT; nCount++)
            {
                // A positive count means queued items have not yet finished their callbacks.
                if (this.GetThreadParm().m_ThreadPoolParam.GetCounter() > 0)
                {
                    //スレッドプールスレッドが動き終わるのスリーブ
                    //あまりにも早すぎると、待機中のメッセージが開かなくなる
                    System.Threading.Thread.Sleep(FIRST_WAIT_SLEEP_SEC);
                }
                else
                {
                    //スレッドに多数残ってしまったり、スレッドの実行指示と実行状態判断の間に処理がり差し込まると誤る可能性があるが、許容する

                    TorvoLio_Dispatcher.Invoke(this,
                     new MethodInvoker(() =>
                     {
                         // Fast path: everything finished within the quick polls. Completion is
                         // reported without a wait dialog or timeout message. If the count is
                         // still positive after the fifth poll, the loop ends and the background
                         // waiter starts without another check.
                         CallBackDisplayComplete(e, null);

                     }
                     )
                    );

                    //終了
                    return;
                }
            }

            //スレッドプールスレッドが動き終わるのを待つスレッドを作成する 
            System.Threading.Thread thread = new System.Threading.Thread
                (
                    new System.Threading.ThreadStart

                    (
                        new Action

                        (
                         () =>
                         {
                             // Stays null unless the timeout branch runs. CallBackDisplayComplete
                             // shows it only when it is non-null.
                             string strOthreMessage = null;
                             try
                             {
                                 TorvoLio_Dispatcher.Invoke(this,

                                     //このメソッドはスレッドプールで起動するスレッドから呼ばれているので、フォームが作成したスレッドではない
                                     //オーナードローを使うと、System.InvalidOperationExceptionエラーが発生して異常終了する
                                     //上記回避方法：Invokeを使い、フォーム作成スレッドに処理を依頼すれば良い
                                     new MethodInvoker(() =>
                                     {

                                         //表示しないで終了する場合があるので、表示のタイミングがイベントをレイスして
                                         //数十秒から数分時差があっても仕方がないと許容する
                                         CallBackformWaitDialog(TorvoLio_MessageManager.Message(1018));

                                     }
                                     )
                                  );

                                 // Each pass sleeps one second, reads the elapsed time and
                                 // remaining count, then either cancels, refreshes the dialog or
                                 // cancels on a closed dialog. After that it stops once the count
                                 // is zero or below.
                                 for (; ; )
                                 {
                                     System.Threading.Thread.Sleep(SECOND_WAIT_SLEEP_SEC);

                                     //処理の経過時間を計る
                                     TimeSpan timeSpan = System.DateTime.Now - m_dateTimeStart;

                                     //スレッド残量を確認する 0ならば動いていない
                                     int nCurentCount = this.GetThreadParm().m_ThreadPoolParam.GetCounter();


                                     // Elapsed time is measured from the start of ThreadComplate,
                                     // so the quick polls count toward it. For example, 3600.2
                                     // seconds elapsed meets the limit. The cancel flag then makes
                                     // queued workers that have not started return immediately.
                                     if (timeSpan.TotalSeconds >= TIMEOUT_SECOUND)
                                     {
                                         strOthreMessage = this.SEARCHACCOUNT
                                            + TorvoLio_MessageManager.Message(1019)
                                            + Environment.NewLine
                                            + TIMEOUT_SECOUND.ToString()
                                            + TorvoLio_MessageManager.Message(1020);

                                         this.GetThreadParm().m_ThreadPoolParam.SetIsCancel();
                                         e.Cancelled = true;
                                         break;
                                     }
                                     else if (IsBeingWaitDialog() == true)
                                     {
                                         // Seconds are rounded with the "0" format. For example,
                                         // 12.6 seconds elapsed is shown as 13, next to the
                                         // current remaining count and the 3600-second limit.
                                         string strMessage = this.SEARCHACCOUNT
                                            + TorvoLio_MessageManager.Message(1021)
                                            + Environment.NewLine
                                            + TorvoLio_MessageManager.Message(1022)
                                            + timeSpan.TotalSeconds.ToString("0")
                                            + TorvoLio_MessageManager.Message(1023)
                                            + Environment.NewLine
                                            + TorvoLio_MessageManager.Message(1024)
                                            + nCurentCount.ToString()
                                            + TorvoLio_MessageManager.Message(1025)
                                            + Environment.NewLine
                                            + TIMEOUT_SECOUND.ToString()
                                            + TorvoLio_MessageManager.Message(1026);

                                         TorvoLio_Dispatcher.Invoke(this,
                                         //このメソッドはスレッドプールで起動するスレッドから呼ばれているので、フォームが作成したスレッドではない
                                         //オーナードローを使うと、System.InvalidOperationExceptionエラーが発生して異常終了する
                                         //上記回避方法：Invokeを使い、フォーム作成スレッドに処理を依頼すれば良い
                                         new MethodInvoker(() =>
                                         {
                                             //待機中Messageが開いている場合
                                             CallBackformWaitDialog(strMessage);

                                         }
                                         )
                                     );


                                     }
                                     else
                                     {
                                         //待機中Messageを人為的に閉じた場合。
                                         this.GetThreadParm().m_ThreadPoolParam.SetIsCancel();
                                         // Cancellation is signalled both to pending workers,
                                         // through the shared flag, and to the completion step,
                                         // through e.Cancelled, which selects
                                         // DisplayComplete_Cancel.
                                         e.Cancelled = true;
                                         break;
                                     }

                                     // The count is read before the dialog update. The last
                                     // message shown therefore reports zero remaining before the
                                     // loop exits.
                                     if (nCurentCount <= 0)
                                     {
                                         //抜ける条件
                                         break;
                                     }
                                 }
                             }
                             catch (Exception ex)
                             {
                                 try
                                 {
                                     TorvoLio_Dispatcher.Invoke(this,
                                         //このメソッドはスレッドプールで起動するスレッドから呼ばれているので、フォームが作成したスレッドではない
                                         //オーナードローを使うと、System.InvalidOperationExceptionエラーが発生して異常終了する
                                         //上記回避方法：Invokeを使い、フォーム作成スレッドに処理を依頼すれば良い
                                         new MethodInvoker(() =>
                                         {

                                             // An unexpected failure in the waiting loop is passed
                                             // to CallBackError on the form's thread. The finally
                                             // below still reports completion.
                                             CallBackError(ex);

                                         }
                                         )
                                     );
                                 }
                                 catch
                                 {
                                 }

                             }
                             finally
                             {
                                 try
                                 {
                                     TorvoLio_Dispatcher.Invoke(this,
                                         //このメソッドはスレッドプールで起動するスレッドから呼ばれているので、フォームが作成したスレッドではない
                                         //オーナードローを使うと、System.InvalidOperationExceptionエラーが発生して異常終了する
                                         //上記回避方法：Invokeを使い、フォーム作成スレッドに処理を依頼すれば良い
                                         new MethodInvoker(() =>
                                         {
                                             // Always runs, whether the loop exited normally,
                                             // timed out, was cancelled or threw. The dialog is
                                             // therefore always closed and a DisplayComplete step
                                             // always follows.
                                             CallBackDisplayComplete(e, strOthreMessage);

                                         }
                                         )
                                     );
                                 }
                                 catch
                                 {
                                 }
                             }


                         }
                        )

                     )

                )
                { IsBackground = true };//スレッド優先度は背景にする

            // As a background thread, this waiter does not keep the process alive if the
            // application exits while it is still polling.
            thread.Start();
        }

        /// <summary>
        /// Closes the wait dialog first, then shows the timeout message if there is one. The result
        /// is chosen in the order error, then cancelled, then OK. A failure in those steps is
        /// logged and shown, and DisplayComplete_FInaly runs in every case.
        /// </summary>
        private void CallBackDisplayComplete(TorvoLio_FormBase101_OutputThreadArgs e, string strOthreMessage)
        {
            try
            {
                this.CloseWaitDialog();

                try
                {
                    if (strOthreMessage != null)
                    {
                        TorvoLio_Message.Show(this, strOthreMessage, this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }

                    if (e.Error != null)
                    {
                        // Message 346 is used as a prefix to the error's own message. An error
                        // takes precedence even when Cancelled is also set.
                        TorvoLio_Message.Show(this, Weldaria.Common.Object.TorvoLio_MessageManager.Message(346) + e.Error.Message, this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                    else if (e.Cancelled == true)
                    {
                        this.DisplayComplete_Cancel(e);
                    }
                    else
                    {
                        this.DisplayComplete_OK(e);
                    }
                }
                catch (Exception e1)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", e1);
                    TorvoLio_Message.Show(this, e1.Message, this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            finally
            {
                this.DisplayComplete_FInaly(e);
            }

        }

        /// <summary>
        /// Called for an uncancelled, error-free run. The default throws, which the caller logs and
        /// shows as an error.
        /// </summary>
        protected virtual void DisplayComplete_OK(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            throw new Exception(Weldaria.Common.Object.TorvoLio_MessageManager.Message(1027));
        }

        /// <summary>
        /// Called when the timeout or the closed dialog set e.Cancelled.
        /// </summary>
        protected virtual void DisplayComplete_Cancel(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            throw new Exception(Weldaria.Common.Object.TorvoLio_MessageManager.Message(1028));
        }

        /// <summary>
        /// Called from the finally of CallBackDisplayComplete after every outcome. An exception
        /// thrown here is not caught by that method.
        /// </summary>
        protected virtual void DisplayComplete_FInaly(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            throw new Exception(Weldaria.Common.Object.TorvoLio_MessageManager.Message(1029));
        }

        /// <summary>
        /// Static, so every instance of this form class shares the one lock around its own
        /// m_formWaitDialog field.
        /// </summary>
        private static object syn_formWaitDialog = new object();
    }
}
