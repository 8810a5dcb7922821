/*
 * Provides Windows Forms base classes that run an export job on a dedicated background thread and
 * load group or user data either on the thread pool or inline. FormBase200 resets a lock-guarded
 * cancel flag, then runs StartOutputThread_Sub. It records any failure or cancellation in a fresh
 * FormBase101 args object and always hands that object to CompleteOutputThread_Sub. FormBase300
 * gets a parameter from ThreadDisplayGroupOrUser_Sub and passes it to
 * ThreadPoolDisplayGroupOrUser_Sub. It then reports the outcome through
 * CallBackDisplayGroupOrUser_Sub, with null meaning success. Every hook throws unless a derived
 * form overrides it.
 */
using FileAuthorityDesigner.Lib;
using System;
using System.Threading;
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// FormBase用のスレッドの引数。必要に応じて、継承してください。
    /// </summary>
    public class FormBase101_OutputThreadArgs
    {
        /// <summary>
        /// Never written by the base classes, so only overrides of StartOutputThread_Sub fill it
        /// for CompleteOutputThread_Sub to read.
        /// </summary>
        public object Result { get; set; } = null;

        /// <summary>
        /// Holds whatever StartOutputThread_Sub threw, including ThreadAbortException; it stays
        /// null on normal return.
        /// </summary>
        public Exception Error { get; set; } = null;

        /// <summary>
        /// Set only when the work returns without throwing and a cancel was requested; a thrown
        /// exception leaves it false.
        /// </summary>
        public bool Cancelled { get; set; } = false;
    }

    /// <summary>
    /// FormBaseで複数のクラスで呼ばれているメソッドをここに集約してあります。
    /// </summary>
    public class FormBase100_CommonFunc : Form
    {
        #region エラー表示


        /// <summary>
        /// エラー表示をします。
        /// </summary>
        protected void CallBackError(Exception ex)
        {
            // The log entry gets an empty message, while the dialog shows the exception's own
            // message under the form's Text caption.
            FADLog.Error("", ex);
            Lib.UI.MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Unlike CallBackError, this shows the caller's message and icon rather than ex.Message.
        /// </summary>
        protected void CallBackErrorDetail(string strMessage, MessageBoxIcon messageBoxIcon, Exception ex = null)
        {
            FADLog.Error(strMessage, ex);
            Lib.UI.MessageDialog.Show(this, strMessage, Text, MessageBoxButtons.OK, messageBoxIcon);
        }


        #endregion



    }

    /// <summary>
    /// FormBase200_Thread_OutputTab_Start
    /// 出力タブのスレッドの動作。
    /// </summary>
    public class FormBase200_Thread_OutputTab_Start : FormBase100_CommonFunc
    {
        /// <summary>
        /// Guards m_IsCancel, since the UI thread sets it and the worker thread reads it.
        /// </summary>
        private readonly object sync_m_IsCancel = new object();
        private Thread m_Thread = null;
        private bool m_IsCancel = false;
        private FormBase101_OutputThreadArgs m_OutputThreadArgs = null;

        /// <summary>
        /// スレッドの開始
        /// </summary>
        protected void StartOutputThread()
        {
            // The flag is reset before the new run, so a cancel left over from an earlier run
            // cannot stop this one at once.
            NotCancelOutputThread();

            // A new args object per run means a Result or Error from an earlier run never reaches
            // this completion.
            m_OutputThreadArgs = new FormBase101_OutputThreadArgs();

            ThreadStart threadStart = new ThreadStart(() =>
            {
                try
                {
                    // onDoWork.
                    try
                    {
                        // Cancellation is cooperative: this call runs to its end unless the
                        // override polls IsCancelOutputThread and returns early.
                        StartOutputThread_Sub(m_OutputThreadArgs);
                        // cancel check.
                        if (IsCancelOutputThread())
                        {
                            // The flag is checked again after the work returns, so a cancel
                            // requested late in the work still marks the run as cancelled.
                            m_OutputThreadArgs.Cancelled = true;
                        }
                    }
                    catch (ThreadAbortException ex)
                    {
                        m_OutputThreadArgs.Error = ex;
                    }
                    catch (Exception ex)
                    {
                        // The failure is not shown here; it is passed to CompleteOutputThread_Sub
                        // through the args, which runs on this worker thread, not the UI thread.
                        m_OutputThreadArgs.Error = ex;
                    }

                    // onRunInterfaceThreadComplite
                    CompleteOutputThread_Sub(m_OutputThreadArgs);
                }
                catch (Exception ex)
                {
                    // Only exceptions thrown by CompleteOutputThread_Sub reach this catch, and
                    // they are logged but never shown to the user.
                    FADLog.Error("", ex);
                }
            });

            Thread.CurrentThread.Priority = ThreadPriority.Highest;
            m_Thread = new Thread(threadStart);
            // A background thread does not keep the process alive, so closing the app ends an
            // unfinished export.
            m_Thread.IsBackground = true;
            m_Thread.Priority = ThreadPriority.AboveNormal;
            m_Thread.Start();
        }

        /// <summary>
        /// キャンセル処理をしていない状態にします。
        /// </summary>
        private void NotCancelOutputThread()
        {
            lock (sync_m_IsCancel)
            {
                m_IsCancel = false;
            }
        }

        /// <summary>
        /// キャンセル処理をします。
        /// </summary>
        protected void CancelOutputThread()
        {
            lock (sync_m_IsCancel)
            {
                // Setting the flag only asks the work to stop; the thread is never aborted or
                // joined.
                m_IsCancel = true;
            }
        }

        /// <summary>
        /// キャンセル処理がされているかどうかを返します。
        /// </summary>
        protected bool IsCancelOutputThread()
        {
            lock (sync_m_IsCancel)
            {
                return m_IsCancel;
            }
        }

        /// <summary>
        /// 実際のスレッドの処理をここに書いてください。
        /// </summary>
        protected virtual void StartOutputThread_Sub(FormBase101_OutputThreadArgs e)
        {
            // Always throws when not overridden; the worker catches it and passes it on as Error.
            throw new Exception("StartOutputThread_Sub; 必ずoverrideしてください。");
        }

        /// <summary>
        /// 実際のスレッドの処理が終わった後の処理をここに書いてください。
        /// </summary>
        protected virtual void CompleteOutputThread_Sub(FormBase101_OutputThreadArgs e)
        {
            throw new Exception("CompleteOutputThread_Sub_Virutal; 必ずoverrideしてください。");
        }
    }

    /// <summary>
    /// FormBase300_Thread_AuthorityTab_GroupOrUser
    /// 権限Tabでのスレッドの動作です。
    /// </summary>
    public class FormBase300_Thread_AuthorityTab_GroupOrUser : FormBase200_Thread_OutputTab_Start
    {
        #region 権限タブのスレッド表示


        /// <summary>
        /// 権限タブで利用するスレッドプール。
        /// </summary>
        private WaitCallback m_waitCallbackThreadDisplayGroupOrUser = null;

        /// <summary>
        /// 権限タブでのスレッド開始。
        /// この中からThreadPoolDisplayGroupOrUserを呼び出しています。
        /// </summary>
        protected void ThreadDisplayGroupOrUser()
        {
            try
            {
                // This runs on the calling thread before any queuing, so its exceptions go to the
                // catch below.
                var param = ThreadDisplayGroupOrUser_Sub();

                // スレッドプールを利用する場合は、WaitCallbackでなければならない。
                if (DebugSwitch.IsAsynchronous)
                {
                    // The delegate is created on first use and then reused for later calls.
                    if (m_waitCallbackThreadDisplayGroupOrUser == null)
                    {
                        m_waitCallbackThreadDisplayGroupOrUser = new WaitCallback(ThreadPoolDisplayGroupOrUser);

                    }
                    ThreadPool.QueueUserWorkItem(m_waitCallbackThreadDisplayGroupOrUser, param);
                }
                else
                {
                    // スレッドプールを使わず同期処理で行う場合。
                    ThreadPoolDisplayGroupOrUser(param);

                }

            }
            catch (Exception ex)
            {
                // Failures of the setup step or of queuing are shown through CallBackError, passed
                // to Lib.UI.Dispatcher.Invoke with this form.
                Lib.UI.Dispatcher.Invoke(this, new MethodInvoker(delegate() { CallBackError(ex); }));
            }
        }

        /// <summary>
        /// 権限タブでのスレッド開始。
        /// Sub
        /// </summary>
        protected virtual object ThreadDisplayGroupOrUser_Sub()
        {
            throw new Exception("ThreadDisplayGroupOrUser_Sub; 必ずoverrideしてください。");
        }


        /// <summary>
        /// 権限タブで利用するスレッド処理。
        /// </summary>
        private void ThreadPoolDisplayGroupOrUser(object state)
        {
            try
            {
                ThreadPoolDisplayGroupOrUser_Sub(state);

                // A null argument tells the callback that the work succeeded.
                Lib.UI.Dispatcher.Invoke(this, new MethodInvoker(delegate() { CallBackDisplayGroupOrUser(null); }));
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                try
                {
                    // On failure the same callback gets the exception, so overrides must tell
                    // success from error by testing for null.
                    Lib.UI.Dispatcher.Invoke(this, new MethodInvoker(delegate() { CallBackDisplayGroupOrUser(ex); }));
                }
                catch
                {
                    // If the dispatch itself fails, the original work exception is logged again,
                    // not the dispatch error.
                    FADLog.Error("", ex); // 念のためここでエラーが発生したらログ有効。
                }

            }
        }

        /// <summary>
        /// 権限タブで利用するスレッド処理。
        /// Sub
        /// </summary>
        protected virtual void ThreadPoolDisplayGroupOrUser_Sub(object state)
        {
            throw new Exception("ThreadPoolDisplayGroupOrUser_Sub; 必ずoverrideしてください。");
        }


        /// <summary>
        /// 権限タブで利用するスレッド処理。
        /// </summary>
        private void CallBackDisplayGroupOrUser(Exception param_ex)
        {
            try
            {
                // When param_ex is not null, the override is the only place that error is shown to
                // the user, since ThreadPoolDisplayGroupOrUser only logs it.
                CallBackDisplayGroupOrUser_Sub(param_ex);
            }
            catch (Exception ex2)
            {
                FADLog.Error("", ex2);
                // Errors from the override are shown with a warning icon, unlike the error icon
                // CallBackError uses.
                Lib.UI.MessageDialog.Show(this, ex2.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 権限タブで利用するスレッド処理。
        /// 
        /// </summary>
        protected virtual void CallBackDisplayGroupOrUser_Sub(Exception param_ex)
        {
            throw new Exception("CallBackDisplayGroupOrUser_Sub; 必ずoverrideしてください。");
        }
        #endregion


    }

}
