/*
 * Loads groups or users in two phases. ThreadDisplayGroupOrUser calls ThreadDisplayGroupOrUser_Sub
 * on the calling thread to build a parameter, then queues ThreadPoolDisplayGroupOrUser on the
 * thread pool with that parameter. The pool work calls ThreadPoolDisplayGroupOrUser_Sub. It then
 * hands CallBackDisplayGroupOrUser to TorvoLio_Dispatcher.Invoke, passing null on success or the
 * caught exception on failure. Subclasses override all three _Sub methods, since the base versions
 * throw.
 */
using Weldaria.Common.Object;
using Weldaria.Win.Class;
using System;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    /// <summary>
    /// グループ・ユーザ取得スレッド系のForm。
    /// </summary>
    public partial class TorvoLio_FormBase101_OutputThread_ThreadDisplayGroupOrUser : TorvoLio_FormBase101_OutputThread
    {
        /// <summary>
        /// Created on the first call and reused for every later queue request.
        /// </summary>
        private WaitCallback m_waitCallbackThreadDisplayGroupOrUser = null;

        /// <summary>
        /// グループの読み込みスレッドを開始します。
        /// </summary>
        protected void ThreadDisplayGroupOrUser()
        {
            if (m_waitCallbackThreadDisplayGroupOrUser == null)
            {
                m_waitCallbackThreadDisplayGroupOrUser = new WaitCallback(ThreadPoolDisplayGroupOrUser);
            }

            try
            {
                // If this call or the queueing throws, the pool work never runs, and CallBackError
                // is used instead of CallBackDisplayGroupOrUser.
                object parameter = ThreadDisplayGroupOrUser_Sub();// ← スレッド外処理

                //▼グループ一覧作成スレッド開始
                System.Threading.ThreadPool.QueueUserWorkItem(m_waitCallbackThreadDisplayGroupOrUser, parameter);
            }
            catch (System.Exception ex)
            {
                TorvoLio_Dispatcher.Invoke(this, new MethodInvoker(delegate
                {
                    CallBackError(ex);
                }));
            }
        }

        /// <summary>
        /// ThreadDisplayGroupOrUser_Subの処理。
        /// ここは、スレッド外処理です。
        /// </summary>
        protected virtual object ThreadDisplayGroupOrUser_Sub()
        {
            throw new Exception("ThreadDisplayGroupOrUser_Sub; 必ずoverrideしてください。");
        }

        private void ThreadPoolDisplayGroupOrUser(object state)
        {
            try
            {
                ThreadPoolDisplayGroupOrUser_Sub(state);

                // If this Invoke throws, the catch below logs that exception and tries the
                // callback again, passing the exception.
                TorvoLio_Dispatcher.Invoke(this, new MethodInvoker(delegate
                {
                    CallBackDisplayGroupOrUser(null);
                }));
            }
            catch (System.Exception ex)
            {
                // Logged before the callback so the failure is recorded even if passing it to the
                // form fails.
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);

                try
                {
                    TorvoLio_Dispatcher.Invoke(this, new MethodInvoker(delegate
                    {
                        CallBackDisplayGroupOrUser(ex);
                    }));
                }
                catch
                {
                    // A failure to pass the error to the form is swallowed, and the original
                    // exception is logged a second time, not the new one.
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                }
            }
        }

        /// <summary>
        /// ThreadPoolDisplayGroupOrUser_Subの処理。
        /// ここは、スレッド内処理です。
        /// </summary>
        protected virtual void ThreadPoolDisplayGroupOrUser_Sub(object state)
        {
            throw new Exception("ThreadPoolDisplayGroupOrUser_Sub; 必ずoverrideしてください。");
        }

        private void CallBackDisplayGroupOrUser(System.Exception param_ex)
        {
            try
            {
                // Exceptions from the subclass callback stop here; they are logged and shown as a
                // warning box rather than rethrown.
                CallBackDisplayGroupOrUser_Sub(param_ex);
            }
            catch (System.Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        protected virtual void CallBackDisplayGroupOrUser_Sub(System.Exception param_ex)
        {
            throw new Exception("CallBackDisplayGroupOrUser_Sub; 必ずoverrideしてください。");
        }

    }
}
