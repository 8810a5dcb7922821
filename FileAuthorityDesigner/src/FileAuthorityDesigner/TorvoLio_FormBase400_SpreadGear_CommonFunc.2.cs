/*
 * Serializes access to a SpreadsheetGear WorkbookView from worker threads, runs group or user
 * lookups for single worksheet columns either on the thread pool or inline, and waits for them
 * behind a progress dialog. Each thread records what it locked on its own stack, so a release
 * targets the same object even if the view's workbook set was detached or reattached in between. A
 * batch mode lets one thread keep the real lock across nested acquisitions for up to 200 ms. Each
 * work item adds to a shared counter when queued, does its lookup off the UI thread, then writes
 * cells on the UI thread under the lock and subtracts from the counter. ThreadComplate polls that
 * counter and then calls the completion hooks. The overridable hooks throw in this base class, so
 * a subclass has to supply the ones its path reaches.
 */
using Weldaria.Common.Object;
using Weldaria.Common.SpreadGear;
using Weldaria.Win.Class;
using SpreadsheetGear;
using SpreadsheetGear.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// SpreadGearの共通関数からなるフォーム
    /// </summary>
    public class TorvoLio_FormBase400_SpreadGear_CommonFunc : Weldaria.Win.Class.TorvoLio_FormBase300_Thread_AuthorityTab_GroupOrUser
    {
        /// <summary>
        /// SpreadSheets 1 WorkBookを表示するウィジェット
        /// </summary>
        protected SpreadsheetGear.Windows.Forms.WorkbookView m_wbv = null;
        /// <summary>
        /// 数式バー
        /// </summary>
        protected SpreadsheetGear.Windows.Forms.FormulaBar m_sgformulaBar = null;

        /// <summary>
        /// ユーザ並び順
        /// </summary>
        protected const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder = 5;

        /// <summary>
        /// ユーザまたはグループ
        /// </summary>
        protected const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser = 6;

        /// <summary>
        /// ユーザエラー表示
        /// ユーザ出力先名（Excel出力シート上に出力した時にエラーがあれば、エラーがここに表示される）
        /// </summary>
        protected const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountName = 7;

        /// <summary>
        /// Written into the sort-order row as a marker when a lookup produced no account property;
        /// it is an instance field, not a const, despite its name.
        /// </summary>
        protected int CONST_ERROR_GROUPORUSER = 99;

        /// <summary>
        /// 取得に失敗して99が立った時に表示する文字。適切な場所で使用し、最後にclear。
        /// </summary>
        public string SEARCHACCOUNT = "";

        /// <summary>
        /// WorkbookSetをdetachしてSpreadsheetEngineスナップショットを安全に扱うためのもの。
        /// (detach中のgetter参照を防止するために用いる)
        /// </summary>
        private volatile SpreadsheetGear.IWorkbookSet m_detachedWorkbookSet = null;

        /// <summary>
        /// Being ThreadStatic, this starts as null on every thread, which is why RealGetLock_wbv
        /// creates it lazily; each thread pushes what it locked and pops it on release, so a
        /// GetLock/ReleaseLock pair must stay on the same thread.
        /// </summary>
        [ThreadStatic]
        private static Stack<object> t_lockedObjects = null;

        /// <summary>
        /// The longest time, in milliseconds, that the batch thread keeps the real lock before a
        /// release may hand it back.
        /// </summary>
        private const int BATCH_LOCK_MILLISECONDS = 200;

        /// <summary>
        /// Managed thread id of the thread in batch mode; 0 means no batch is active, and
        /// IsBatchLockThread relies on that.
        /// </summary>
        private int m_nBatchLockThreadId = 0;
        /// <summary>
        /// Count of nested GetLock_wbv calls on the batch thread that have not been released yet;
        /// Flush gives up the real lock only when this is 0.
        /// </summary>
        private int m_nBatchLockDepth = 0;
        /// <summary>
        /// True while the batch thread actually holds the underlying lock, so later nested
        /// acquisitions only bump the depth.
        /// </summary>
        private bool m_IsBatchLockHeld = false;
        /// <summary>
        /// Restarted when the batch thread takes the real lock; ReleaseLock_wbv compares it to
        /// BATCH_LOCK_MILLISECONDS.
        /// </summary>
        private readonly Stopwatch m_batchLockStopwatch = new Stopwatch();

        /// <summary>
        /// Created once on first use and reused for every item queued to the thread pool.
        /// </summary>
        private WaitCallback m_waitCallbackThreadDisplayGroupOrUser = null;
        /// <summary>
        /// The progress dialog; created, read and closed only inside lock(syn_formWaitDialog).
        /// </summary>
        private FormWaitDialog m_formWaitDialog = null;
        /// <summary>
        /// Set at the start of ThreadComplate; the timeout and the elapsed seconds in the dialog
        /// are measured from it.
        /// </summary>
        private DateTime m_dateTimeStart;
        /// <summary>
        /// Static, so every form instance of this class shares one lock for its dialog handling.
        /// </summary>
        private static object syn_formWaitDialog = new object();

        /// <summary>
        /// Timeout in seconds for waiting on queued items: 3600 s, one hour.
        /// </summary>
        private const int TIMEOUT_SECOUND = 3600;
        /// <summary>
        /// The quick phase polls at most 5 times; 5 × 100 ms gives about half a second before the
        /// dialog appears.
        /// </summary>
        private const int FIRST_WAIT_COUNT = 5;
        /// <summary>
        /// Passed to Thread.Sleep, so the value is milliseconds: 100 ms per quick poll.
        /// </summary>
        private const int FIRST_WAIT_SLEEP_SEC = 100;
        /// <summary>
        /// Also milliseconds: the dialog thread polls once every 1000 ms.
        /// </summary>
        private const int SECOND_WAIT_SLEEP_SEC = 1000;

        //=====================================================================================
        /// <summary>
        /// WBV専用ロック
        /// </summary>
        protected void GetLock_wbv()
        {
            // On the batch thread, only the first acquisition takes the real lock and starts the
            // stopwatch; later ones only raise the depth. Example: three nested GetLock_wbv calls
            // give one real lock and depth 3.
            if (IsBatchLockThread())
            {
                // batch処理中は200msのみ独占しロックを行う
                if (m_IsBatchLockHeld == false)
                {
                    RealGetLock_wbv();
                    m_IsBatchLockHeld = true;
                    m_batchLockStopwatch.Restart();
                }
                m_nBatchLockDepth++;
                return;
            }

            // Any other thread takes the real lock on each call.
            RealGetLock_wbv();
        }

        /// <summary>
        /// WBV専用ロック解除
        /// </summary>
        protected void ReleaseLock_wbv()
        {
            // On the batch thread a release only lowers the depth, and the real lock is offered
            // back only once 200 ms have passed. Example: Get at 0 ms, Release at 50 ms keeps the
            // lock, so the next Get just raises the depth; a Release at 250 ms with depth 0 frees
            // it.
            if (IsBatchLockThread())
            {
                if (m_nBatchLockDepth > 0)
                {
                    m_nBatchLockDepth--;
                }
                // ロック保持時間が200ms以上経過していたらロック解除
                if (m_batchLockStopwatch.ElapsedMilliseconds >= BATCH_LOCK_MILLISECONDS)
                {
                    FlushBatchLock_wbv();
                }
                return;
            }

            // Release errors are logged, not rethrown, so callers in a finally block, such as
            // CallBackDisplayGroupOrUser, still reach their counter decrement.
            try
            {
                RealReleaseLock_wbv();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
            }
        }

        /// <summary>
        /// WBV専用ロック
        /// </summary>
        private void RealGetLock_wbv()
        {
            // The stack pairs each release with its acquisition on this thread.
            if (t_lockedObjects == null) t_lockedObjects = new Stack<object>();

            // Reads the volatile field once so the null check, the lock and the push all use the
            // same object, even if AttachWorkbookSet_wbv clears the field on the UI thread
            // meanwhile.
            IWorkbookSet detachedWorkbookSet = m_detachedWorkbookSet;
            if (detachedWorkbookSet != null)
            {
                // While detached, the original workbook set is locked instead of the view, and
                // that set is what gets pushed so the release unlocks it too.
                detachedWorkbookSet.GetLock();
                t_lockedObjects.Push(detachedWorkbookSet);
                return;
            }

            // Not detached: the view itself is locked and pushed.
            m_wbv.GetLock();
            t_lockedObjects.Push(m_wbv);
        }

        /// <summary>
        /// WBV専用ロック解除
        /// </summary>
        private void RealReleaseLock_wbv()
        {
            // Pops what this thread locked last; if nothing was recorded, lockedObject is null and
            // the view is released.
            object lockedObject = (t_lockedObjects != null && t_lockedObjects.Count > 0) ? t_lockedObjects.Pop() : null;
            // A popped workbook set is released directly, even if it has been reattached to the
            // view since, so the release matches the object that was locked.
            if (lockedObject is IWorkbookSet)
            {
                IWorkbookSet detachedWorkbookSet = (IWorkbookSet)lockedObject;
                detachedWorkbookSet.ReleaseLock();
                return;
            }
            m_wbv.ReleaseLock();
        }

        //=====================================================================================
        /// <summary>
        /// 静的なWorkbookSetから接続を切り離す（呼出し元スレッドで実行！）
        /// </summary>
        protected void DetachWorkbookSet_wbv()
        {
            // In CUI mode there is no detach, so locks keep going to m_wbv.
            if (TorvoLio_UIMode.IsCUI)
            {
                return;
            }
            try
            {
                // Runs on the UI thread: keeps the view's current workbook set in
                // m_detachedWorkbookSet, where RealGetLock_wbv will lock it, and gives the view a
                // new set from Factory.GetWorkbookSet().
                TorvoLio_Dispatcher.Invoke(this, delegate ()
                {
                    // A second detach returns here, so the kept set is never replaced by the new
                    // set that was put in its place.
                    if (m_detachedWorkbookSet != null) return; // すでに切り離した状態。
                    m_detachedWorkbookSet = m_wbv.ActiveWorkbookSet;     // detached workbook set
                    m_wbv.ActiveWorkbookSet = SpreadsheetGear.Factory.GetWorkbookSet(); // active workbook set
                });
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
            }
        }

        /// <summary>
        /// 切り離した静的なWorkbookSetを再接続する（呼出し元スレッドで実行！）
        /// </summary>
        protected void AttachWorkbookSet_wbv()
        {
            // Quick check before going to the UI thread; it is repeated inside the delegate
            // because the field may change in between.
            if (m_detachedWorkbookSet == null) return; // 切り離していない

            try
            {
                TorvoLio_Dispatcher.Invoke(this, delegate ()
                {
                    IWorkbookSet detachedWorkbookSet = m_detachedWorkbookSet;
                    if (detachedWorkbookSet == null) return; // detachされていない
                    // The kept set goes back on the view before the field is cleared, so locks
                    // taken after this point go to m_wbv again.
                    m_wbv.ActiveWorkbookSet = detachedWorkbookSet; // detached workbook set
                    m_detachedWorkbookSet = null;
                });
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
            }
        }

        /// <summary>
        /// 現在のスレッドがバッチロック中のスレッドかどうかを判定する。
        /// </summary>
        /// <returns>現在のスレッドのIDが登録されているバッチロックスレッドIDと一致する場合はtrue、それ以外はfalse。</returns>
        private bool IsBatchLockThread()
        {
            // Thread id 0 is the "no batch" value, so no thread matches while batching is off.
            return (m_nBatchLockThreadId != 0 && m_nBatchLockThreadId == Thread.CurrentThread.ManagedThreadId);
        }

        //=====================================================================================
        /// <summary>
        /// バッチ処理ロック状態を開始し、現在のフレームワークスレッドIDをバッチロックスレッドとして記録
        /// </summary>
        protected void BeginBatchLock_wbv()
        {
            // Begin only resets the state and records the calling thread; the real lock is taken
            // by the first GetLock_wbv that follows on that thread.
            m_nBatchLockDepth = 0;
            m_IsBatchLockHeld = false;
            m_nBatchLockThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// バッチ処理ロック状態を終了し、管理しているロックを解放
        /// </summary>
        protected void EndBatchLock_wbv()
        {
            // Only the thread that began the batch can end it; calls from other threads do
            // nothing.
            if (!IsBatchLockThread()) return;
            // Depth is forced to 0 so Flush releases the lock even after unbalanced Get/Release
            // calls; Flush must run before the thread id is cleared, because it checks
            // IsBatchLockThread.
            m_nBatchLockDepth = 0;
            FlushBatchLock_wbv();
            m_nBatchLockThreadId = 0;
        }

        /// <summary>
        /// バッチロック状態を最適化
        /// </summary>
        protected void FlushBatchLock_wbv()
        {
            // Releases only when called on the batch thread, while the real lock is held, and with
            // no nested acquisition still open; otherwise it does nothing.
            if (!IsBatchLockThread() || m_IsBatchLockHeld == false || m_nBatchLockDepth > 0) return;
            // The flag is cleared before releasing, so even if the release throws, the next
            // GetLock_wbv on this thread takes the lock again.
            m_IsBatchLockHeld = false;
            try
            {
                RealReleaseLock_wbv();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
            }
        }


        //=== ここから 処理スレッドのためのコード ================================================= ここから

        #region ■How to use.

        /// <summary>
        /// 「Thread処理のための スレッドプールのためのデータ」を取得する
        /// </summary>
        /// <returns></returns>
        protected virtual TorvoLio_SpreadGearThreadParam GetThreadParm()
        {
            // The base version throws; the rest of this class uses the returned parameter object
            // for the item counter, the cancel flag and the worksheet info, so a subclass must
            // override this.
            throw new Exception(TorvoLio_MessageManager.Message(1011));
        }

        #endregion ■How to use.


        #region メソッド変数１：ユーザ名またはユーザの表示１

        //=====================================================================================
        /// <summary>
        /// 「ユーザ名またはユーザ」の表示１。① まずはスレッドにて NTAccountから取得しワーク変数に保存する。
        /// 1つのフォルダに対して、表示する。[Fill行]の場合、「権限付与先」＋「Group名またはユーザ名」
        /// </summary>
        /// <param name="typeThreadDisplayGroupOrUser"></param>
        /// <param name="strNTAccount_LongName_Fixed"></param>
        /// <param name="nColumn_Auhtolity"></param>
        /// <param name="strServerName_FileRoot"></param>
        protected void ThreadDisplayGroupOrUserByNTAccount(TypeThreadDisplayGroupOrUser typeThreadDisplayGroupOrUser,
                                STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed,
                                int nColumn_Auhtolity,
                                STRUCT_strServerName_FileRoot strServerName_FileRoot)
        {
            // Packs the arguments into one work item looked up by NT account; strLDAP_DN_Full
            // stays at its default.
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser = new ClassThreadDisplayGroupOrUser();
            classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser = typeThreadDisplayGroupOrUser;
            classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed = strNTAccount_LongName_Fixed;
            classThreadDisplayGroupOrUser.nColumn_Auhtolity = nColumn_Auhtolity;
            classThreadDisplayGroupOrUser.strServerName_FileRoot = strServerName_FileRoot;

            ThreadDisplayGroupOrUser_Sub(classThreadDisplayGroupOrUser);
        }

        #endregion


        #region メソッド変数１：ユーザ名またはユーザの表示２

        //=====================================================================================
        /// <summary>
        /// 「ユーザ名またはユーザ」の表示２。1つのフォルダに対して、表示する。
        /// </summary>
        /// <param name="typeThreadDisplayGroupOrUser"></param>
        /// <param name="strLDAP_DN_Full"></param>
        /// <param name="nColumn_Auhtolity"></param>
        protected void ThreadDisplayGroupOrUserByCN(TypeThreadDisplayGroupOrUser typeThreadDisplayGroupOrUser, STRUCT_strLDAP_DN_Full strLDAP_DN_Full, int nColumn_Auhtolity)
        {
            // Same work item, this time looked up by distinguished name;
            // strNTAccount_LongName_Fixed stays at its default.
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser = new ClassThreadDisplayGroupOrUser();
            classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser = typeThreadDisplayGroupOrUser;
            classThreadDisplayGroupOrUser.strLDAP_DN_Full = strLDAP_DN_Full;
            classThreadDisplayGroupOrUser.nColumn_Auhtolity = nColumn_Auhtolity;
            classThreadDisplayGroupOrUser.strServerName_FileRoot = TorvoLio_NTAccountString.GetEmpty_strServerName_FileRoot(); //DNがわかるので、`NTNC`や`H17サーバ内`を指定する必要がない。

            ThreadDisplayGroupOrUser_Sub(classThreadDisplayGroupOrUser);
        }

        #endregion


        #region メソッド変数１，２再度メソッド

        //-------------------------------------------------------------------------------------
        protected class ClassThreadDisplayGroupOrUser
        {
            /// <summary>
            /// Selects which pair of subclass hooks handles this item.
            /// </summary>
            public TypeThreadDisplayGroupOrUser typeThreadDisplayGroupOrUser;
            /// <summary>
            /// Worksheet column the results are written to, in rows 5 to 7.
            /// </summary>
            public int nColumn_Auhtolity;
            public STRUCT_strLDAP_DN_Full strLDAP_DN_Full;
            public STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;
            public STRUCT_strServerName_FileRoot strServerName_FileRoot;
            /// <summary>
            /// Filled in by the subclass lookup hook; SetUserColumn_OF_FADSheet_OR_UserMatrixSheet
            /// treats null as a failed lookup.
            /// </summary>
            public TorvoLio_NTAccountProperty torvolio_NTAccountProperty;
        }

        /// <summary>
        /// 「ユーザ名またはユーザ」表示処理の種類
        /// </summary>
        protected enum TypeThreadDisplayGroupOrUser
        {
            /// <summary>
            /// Any value other than Virtual_400 goes to the UserMatrix-only hooks.
            /// </summary>
            Virtual_UserList = 0,
            Virtual_400 = 1,
        }

        /// <summary>
        /// 「ユーザ名またはユーザ」の表示２。
        /// 1つのフォルダに対して、表示する。
        /// </summary>
        /// <param name="classThreadDisplayGroupOrUser"></param>
        //-------------------------------------------------------------------------------------
        private void ThreadDisplayGroupOrUser_Sub(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            try
            {
                // A define picks between queueing on the thread pool and running the whole work
                // item inline on the calling thread.
                if (TORVOLIO_Define.TORVOLIO_DEFINE_SYNCHRO_FOR_DEBUG == TORVOLIO_DEFINE_SYNCHRO.asynchronous)
                {
                    //=================================================
                    //スレッドプール 並列実行 
                    //=================================================
                    if (m_waitCallbackThreadDisplayGroupOrUser == null)
                    {
                        // The delegate is built once and reused for every queued item.
                        m_waitCallbackThreadDisplayGroupOrUser = new WaitCallback(this.ThreadPoolDisplayGroupOrUser);
                    }
                    // The counter that ThreadComplate polls goes up by one per queued item; the
                    // worker lowers it again in CallBackDisplayGroupOrUser's finally block or on
                    // cancel.
                    ThreadPool.QueueUserWorkItem(m_waitCallbackThreadDisplayGroupOrUser, classThreadDisplayGroupOrUser);
                    GetThreadParm().m_ThreadPoolParam.AddCounter();
                }
                else
                {
                    //=================================================
                    //同期実行
                    //=================================================
                    ThreadPoolDisplayGroupOrUser(classThreadDisplayGroupOrUser);
                }
            }
            catch (Exception ex)
            {
                // If queueing fails, the callback runs on the UI thread with the exception, which
                // writes an error and lowers the counter in its finally block; the error text is
                // then also put in the user row of the column.
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                try
                {
                    TorvoLio_Dispatcher.Invoke(this, delegate ()
                    {
                        CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, ex);
                    });
                    // Row 6 of the column gets the message and stack trace so the failure is
                    // visible in the sheet.
                    GetThreadParm().wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = "Error; ThreadDisplayGroupOrUser_Sub; Message=" + ex.Message + "; StackTrace=" + ex.StackTrace; ;
                }
                catch (Exception ex2)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex2);
                }
            }
        }

        /// <summary>
        /// スレッドプール 並列実行
        /// </summary>
        private void ThreadPoolDisplayGroupOrUser(object state)
        {
            // After cancel, an item that has not started yet skips all work but still lowers the
            // counter, so the count can reach zero.
            if (GetThreadParm().m_ThreadPoolParam.GetIsCancel())
            {
                GetThreadParm().m_ThreadPoolParam.SubtractCounter();
                return;
            }


            //３：WorkBookにアクセスしての[Group名またはユーザ名]・[オートフィルタ]の取得準備
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser = null;
            try
            {
                classThreadDisplayGroupOrUser = (ClassThreadDisplayGroupOrUser)state;
                if (state != null)
                {
                    // Lookup phase, run on the worker thread without the WBV lock: Virtual_400
                    // goes to the FAD sheet plus UserMatrix hook, any other type to the UserMatrix
                    // hook.
                    if (classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser == TypeThreadDisplayGroupOrUser.Virtual_400)
                    {
                        ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(classThreadDisplayGroupOrUser);
                    }
                    else
                    {
                        ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(classThreadDisplayGroupOrUser);
                    }
                }



                //２：WorkBookで、[Group名またはユーザ名]・[オートフィルタ]を表示
                if (TORVOLIO_Define.TORVOLIO_DEFINE_SYNCHRO_FOR_DEBUG == TORVOLIO_DEFINE_SYNCHRO.asynchronous)
                {
                    // In asynchronous mode the cell writes go through TorvoLio_Dispatcher.Invoke; in
                    // synchronous mode they run on the current thread.
                    TorvoLio_Dispatcher.Invoke(this, delegate ()
                    {
                        // Write phase: cell updates are sent to the UI thread, where
                        // CallBackDisplayGroupOrUser takes the lock.
                        CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, null);
                    });
                }
                else
                {
                    CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, null);
                }
            }
            catch (Exception ex)
            {
                // An exception from lookup or writing still goes through
                // CallBackDisplayGroupOrUser, so the hook can show the error and the counter is
                // lowered once.
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                try
                {
                    TorvoLio_Dispatcher.Invoke(this, delegate ()
                    {
                        CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, ex);
                    });
                }
                catch
                {
                    //無視
                }
            }
        }
        //-------------------------

        /// <summary>
        /// スレッドで分析したのをコールバックして、FADSheetにユーザ情報追加と、UserMatrixシートにユーザ情報を追加する。
        /// </summary>
        /// <param name="classThreadDisplayGroupOrUser"></param>
        protected virtual void ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            // Lookup hook for Virtual_400 items; it runs on the worker thread and the base version
            // throws.
            throw new Exception(TorvoLio_MessageManager.Message(1012));
        }

        /// <summary>
        /// スレッドで分析したのをコールバックして、UserMatrixシートにユーザ情報を追加する。
        /// </summary>
        /// <param name="classThreadDisplayGroupOrUser"></param>
        protected virtual void ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            // Lookup hook for UserMatrix items; it runs on the worker thread and the base version
            // throws.
            throw new Exception(TorvoLio_MessageManager.Message(1013));
        }

        //-------------------------------------------------------------------------------------
        /// <summary>
        /// 「ユーザ名またはユーザ」の表示（UserMatrixシート）
        /// </summary>
        protected virtual void CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
        {
            // Write hook for UserMatrix items; it is called with the WBV lock held, and param_ex
            // is non-null when an earlier step failed.
            throw new Exception(TorvoLio_MessageManager.Message(1015));
        }

        /// <summary>
        /// 「ユーザ名またはユーザ」の表示（FADSheetとUserMatrixシート）
        /// </summary>
        protected virtual void CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
        {
            // Write hook for Virtual_400 items, called under the WBV lock; the base version
            // throws, which the caller logs and writes into row 6.
            throw new Exception(TorvoLio_MessageManager.Message(1014));
        }

        /// <summary>
        /// 「ユーザ名またはユーザ」の表示のコールバック
        /// </summary>
        private void CallBackDisplayGroupOrUser(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
        {
            try
            {
                //ワークシートのCellにアサインを実行する場合は、ロックが必要。
                GetLock_wbv();

                // The same type routing as the lookup phase, so each item reaches the write hook
                // that matches its lookup hook.
                if (classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser == TypeThreadDisplayGroupOrUser.Virtual_400)
                {
                    CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(classThreadDisplayGroupOrUser, param_ex);
                }
                else
                {
                    CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(classThreadDisplayGroupOrUser, param_ex);
                }
                return;
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                try
                {
                    // Error text goes into row 6 of the item's column; if even that fails, the
                    // second error is only logged.
                    GetThreadParm().wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = "Error; CallBackDisplayGroupOrUser; Message=" + ex.Message + "; StackTrace=" + ex.StackTrace; ;
                }
                catch (Exception ex2)
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex2);
                }
                return;
            }
            finally
            {
                // Runs on success and on failure, so each work item releases the lock and lowers
                // the counter exactly once.
                ReleaseLock_wbv();

                GetThreadParm().m_ThreadPoolParam.SubtractCounter();
            }
        }


        /// <summary>
        /// FADSheetまたはUserMatrixシートにユーザ列を表示する
        /// </summary>
        protected void SetUserColumn_OF_FADSheet_OR_UserMatrixSheet(TorvoLio_SpreadGearWorkSheetInfo wsInfo, ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex, bool flg)
        {
            //---------------------
            if (param_ex == null)
            {
                //---------------------
                if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
                {
                    // No property means the lookup failed: row 5 gets the 99 marker, row 6 gets
                    // the search error message, and the message is logged.
                    wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = CONST_ERROR_GROUPORUSER;

                    string strMessage = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001007_Error_CannotADSearch) + " (@TorvoLio_FormBase400_SpreadGear_CommonFunc.DispalyGroupName.SetUserColumn_OF_FADSheet_OR_UserMatrixSheet)";

                    wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = strMessage;
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", new Exception(strMessage));

                    return;
                }


                // On success row 5 gets the sort order and row 6 the group or user name; row 7 is
                // left to other code.
                wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.nGroupUserSortOrder;
                //名前を表示
                wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.strGroupOrUserName;

                // Color.Empty means no color was assigned; with flg true the caller colors the
                // cells itself, so rows 5, 6 and 7 are left as they are.
                if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.colorGroupOrUser != Color.Empty)
                {
                    if (flg == false)
                    {   //背景色を変更しない場合は、呼出元が指定する。
                        //Group名に応じた背景色
                        wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Interior.Color = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.colorGroupOrUser;
                        //Group名に応じた背景色
                        wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Interior.Color = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.colorGroupOrUser;
                        //Group名に応じた背景色
                        wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountName, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Interior.Color = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.colorGroupOrUser;
                    }
                }
            }
            else
            {
                // When an earlier step failed, only row 6 gets the error text; rows 5 and 7 are
                // not touched.
                string strErrorMesasge = "Error; " + param_ex.Message;

                wsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = strErrorMesasge;
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strErrorMesasge, param_ex);
            }
        }

        #endregion メソッド変数１，２再度メソッド


        #region メソッド共通：進捗ダイアログの表示と消去


        /// <summary>
        /// 進捗ダイアログを表示し、メッセージを設定する
        /// </summary>
        /// <param name="strMessage"></param>
        protected void CallBackformWaitDialog(string strMessage)
        {
            // The first call creates the dialog and shows it owned by this form; later calls only
            // change its message.
            lock (syn_formWaitDialog)
            {
                if (m_formWaitDialog == null)
                {
                    this.m_formWaitDialog = new FormWaitDialog();
                    this.m_formWaitDialog.Show(this);
                }
                m_formWaitDialog.SetMessage(strMessage);
            }
        }

        /// <summary>
        /// 進捗ダイアログが表示中かどうか
        /// </summary>
        /// <returns></returns>
        protected bool IsBeingWaitDialog()
        {
            lock (syn_formWaitDialog)
            {
                // Closing the dialog makes Visible false, and ThreadComplate takes that as a
                // cancel request.
                if (this.m_formWaitDialog != null && this.m_formWaitDialog.Visible == true) return true;
                return false;
            }
        }

        /// <summary>
        /// 進捗ダイアログを閉じる
        /// </summary>
        protected void CloseWaitDialog()
        {
            lock (syn_formWaitDialog)
            {
                if (this.m_formWaitDialog != null)
                {
                    // Closing runs through the dispatcher while the static lock is held; the field
                    // is then set back to null so the next message call creates a new dialog.
                    TorvoLio_Dispatcher.Invoke(this, delegate ()
                    {
                        this.m_formWaitDialog.Close();
                        this.m_formWaitDialog = null;
                    });
                }
            }
        }


        #endregion メソッド 進捗ダイアログの表示と消去


        #region メソッド：Thread処理２のための表示と待機

        //=== ここから スレッドプールのための、表示と待機のコード ================================================= ここから


        /// <summary>
        /// スレッドの待機
        /// </summary>
        protected void ThreadComplate(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            // The start time counts the quick phase too, so the one-hour timeout includes the
            // first half second.
            m_dateTimeStart = DateTime.Now;

            //Start処理で始めた処理が終わるか、0.5秒ほど待つ。
            int index = 0;
            // Quick phase: if the counter is at zero at any poll, completion runs on the UI thread
            // with no dialog. Example: counter zero at the third poll means a return after about
            // 200 ms.
            do
            {
                if (GetThreadParm().m_ThreadPoolParam.GetCounter() > 0)
                    System.Threading.Thread.Sleep(FIRST_WAIT_SLEEP_SEC);
                else
                {
                    TorvoLio_Dispatcher.Invoke(this, delegate ()
                    {
                        //呼出元
                        CallBackDisplayComplete(e, null);
                    });
                    return;
                }
                index++;
            } while (index < FIRST_WAIT_COUNT);

            //THREAD処理が停止しないなら、終わったかどうかを1秒毎に表示
            //WorkbookViewにアクセスする時はCAD_Dispatcher.Invokeにする。
            new Thread(
                delegate ()
                {
                    // Set only when the timeout is hit and shown by CallBackDisplayComplete; the
                    // polling runs on a background thread, so it does not keep the process alive.
                    string strOthreMessage = null;


                    try
                    {
                        // The dialog is opened only if the quick phase did not finish.
                        TorvoLio_Dispatcher.Invoke(this, delegate ()
                        {
                            CallBackformWaitDialog(TorvoLio_MessageManager.Message(1018));
                        });

                        TimeSpan time;
                        int nCount;
                        while (true)
                        {
                            System.Threading.Thread.Sleep(SECOND_WAIT_SLEEP_SEC); //1秒のスリープ

                            // Elapsed time and remaining item count are read once per second.
                            time = (DateTime.Now - m_dateTimeStart);
                            nCount = GetThreadParm().m_ThreadPoolParam.GetCounter();


                            // After 3600 s the shared cancel flag is set so items not yet started
                            // skip their work, e is marked cancelled, and the loop ends with the
                            // timeout message.
                            if (time.TotalSeconds >= TIMEOUT_SECOUND)
                            {
                                strOthreMessage = this.SEARCHACCOUNT + TorvoLio_MessageManager.Message(1019) + System.Environment.NewLine + TIMEOUT_SECOUND.ToString() + TorvoLio_MessageManager.Message(1020);

                                GetThreadParm().m_ThreadPoolParam.SetIsCancel();
                                e.Cancelled = true;

                                break;
                            }
                            else
                            {
                                // While the dialog is open its text shows elapsed seconds and the
                                // remaining count; for example, 42 s with 3 items left.
                                if (IsBeingWaitDialog())
                                {
                                    string strMessage = this.SEARCHACCOUNT + TorvoLio_MessageManager.Message(1021) + System.Environment.NewLine
                                                        + TorvoLio_MessageManager.Message(1022) + time.TotalSeconds.ToString("0") + TorvoLio_MessageManager.Message(1023) + System.Environment.NewLine
                                                        + TorvoLio_MessageManager.Message(1024) + nCount.ToString() + TorvoLio_MessageManager.Message(1025) + System.Environment.NewLine
                                                        + TIMEOUT_SECOUND.ToString() + TorvoLio_MessageManager.Message(1026);

                                    TorvoLio_Dispatcher.Invoke(this, delegate ()
                                    {
                                        CallBackformWaitDialog(strMessage);
                                    });
                                }
                                else
                                {
                                    //進捗ダイアログが閉じられたのでキャンセル
                                    GetThreadParm().m_ThreadPoolParam.SetIsCancel();
                                    // The user closing the dialog is handled the same way as the
                                    // timeout, but without the extra message.
                                    e.Cancelled = true;

                                    break;
                                }
                            }

                            // The count is checked after the message update, so the loop ends
                            // normally once every queued item has lowered the counter.
                            if (nCount <= 0)
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // Errors in the polling loop are sent to CallBackError on the UI
                            // thread; failures while doing so are dropped.
                            TorvoLio_Dispatcher.Invoke(this, delegate ()
                            {
                                CallBackError(ex);
                            });
                        }
                        catch
                        {
                            //無視
                        }
                    }
                    finally
                    {
                        try
                        {
                            //こちらはスレッドが違うので、同期させる必要がある。
                            TorvoLio_Dispatcher.Invoke(this, delegate ()
                            {
                                CallBackDisplayComplete(e, strOthreMessage);
                            });
                        }
                        catch
                        {
                            //無視
                        }
                    }
                })
            { IsBackground = true }.Start();
        }


        //-------------------------------------------------------------------------------------
        /// <summary>
        /// スレッド処理が完了した時の表示処理。
        /// </summary>
        private void CallBackDisplayComplete(TorvoLio_FormBase101_OutputThreadArgs e, string strOthreMessage)
        {
            try
            {
                // The dialog is closed first, so the message boxes and hooks below are not hidden
                // behind it.
                CloseWaitDialog();

                try
                {
                    // Only the timeout path sets this message.
                    if (strOthreMessage != null)
                        TorvoLio_Message.Show(this, strOthreMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    //Excelの出力処理中にエラーが発生
                    if (e.Error != null)
                        TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(346) + e.Error.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    else if (e.Cancelled)
                        DisplayComplete_Cancel(e);
                    else
                        DisplayComplete_OK(e);
                }
                catch (Exception ex)
                {
                    // Errors from the hooks or message boxes above are shown with a Hand icon;
                    // errors from closing the dialog reach the outer handler and get an
                    // Exclamation icon.
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);

                    TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);

                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                // Runs after every outcome, including after an exception from the hooks.
                DisplayComplete_FInaly(e);
            }
        }

        /// <summary>
        /// 処理完了後の処理
        /// e.cancel = false
        /// e.Error == false
        /// </summary>
        /// <param name="e"></param>
        protected virtual void DisplayComplete_OK(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            // Called when e has no error and is not cancelled; the base version throws.
            throw new Exception(TorvoLio_MessageManager.Message(1027));
        }

        /// <summary>
        /// 処理完了後の処理
        /// e.cancel = true
        /// </summary>
        /// <param name="e"></param>
        protected virtual void DisplayComplete_Cancel(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            // Called for a timeout, a closed dialog, or another cancel set on e; the base version
            // throws.
            throw new Exception(TorvoLio_MessageManager.Message(1028));
        }

        /// <summary>
        /// 処理完了後の最終処理
        /// </summary>
        /// <param name="e"></param>
        protected virtual void DisplayComplete_FInaly(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            // The final hook after every completion; the base version throws, and that exception
            // is not caught here.
            throw new Exception(TorvoLio_MessageManager.Message(1029));
        }

        #endregion メソッド：Thread処理２のための表示と待機


        //=== ここまで 処理スレッドのためのコード ================================================= ここまで
    }
}
