/*
 * Form base class for a two-stage background task whose steps the derived form supplies.
 * ThreadDisplayGroupOrUser calls ThreadDisplayGroupOrUser_Sub on the caller's thread to get a
 * parameter object. It then passes that object to ThreadPoolDisplayGroupOrUser, either on a
 * thread-pool thread or inline, depending on a synchronization setting. That method runs
 * ThreadPoolDisplayGroupOrUser_Sub and marshals CallBackDisplayGroupOrUser_Sub to the UI thread,
 * with null on success or the exception on failure. All three hooks must be overridden, because
 * the base versions throw.
 */
using Weldaria.Common.Object;
using System;
using System.Threading;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    /// <summary>
    ///     グループかユーザかを表示する   
    /// </summary>
    public class TorvoLio_FormBase300_Thread_AuthorityTab_GroupOrUser : TorvoLio_FormBase200_Thread_OutputTab_Start
    {
        /// <summary>
        /// コールバック メソッドを表すデリゲートクラス
        /// </summary>
        private System.Threading.WaitCallback m_waitCallbackThreadDisplayGroupOrUser;

        /// <summary>
        /// グループかユーザかを表示する
        /// </summary>
        protected void ThreadDisplayGroupOrUser()
        {
            try
            {
                // ディレクトリサーチャクラスのデータ取得処理
                Object paramObj = ThreadDisplayGroupOrUser_Sub();

                    // When the setting is asynchronous, the work is queued to the thread pool and
                    // the call returns at once; any other value runs it inline and blocks the
                    // caller until the UI callback has run.
                    if (TORVOLIO_Define.TORVOLIO_DEFINE_SYNCHRO_FOR_DEBUG == TORVOLIO_DEFINE_SYNCHRO.asynchronous)
                {
                    // The delegate is created on first use and reused for every later call.
                    if (this.m_waitCallbackThreadDisplayGroupOrUser == null)
                    {
                        this.m_waitCallbackThreadDisplayGroupOrUser = new System.Threading.WaitCallback(ThreadPoolDisplayGroupOrUser);
                    }
                    ThreadPool.QueueUserWorkItem(this.m_waitCallbackThreadDisplayGroupOrUser, paramObj);
                }
                else
                {
                    ThreadPoolDisplayGroupOrUser(paramObj);
                }
            }
            catch (Exception ex)
            {
                // This is reached only when the first stage or the queueing throws; errors in the
                // pooled stage are handled inside ThreadPoolDisplayGroupOrUser instead.
                TorvoLio_Dispatcher.Invoke(this, new MethodInvoker(
                    delegate ()
                    {
                        CallBackError(ex);
                    }));
            }
        }

        /// <summary>
        /// グループかユーザかを表示する使うスレッドのサブ処理
        /// </summary>
        protected virtual Object ThreadDisplayGroupOrUser_Sub()
        {
            throw new Exception("ThreadDisplayGroupOrUser_Sub; 必ずoverrideしてください。");
        }

        /// <summary>
        /// スレッドのイベントハンドラ
        /// </summary>
        /// <param name="state"></param>
        private void ThreadPoolDisplayGroupOrUser(Object state)
        {
            try
            {
                ThreadPoolDisplayGroupOrUser_Sub(state);

                // Outside console mode, Control.Invoke blocks this thread until the UI thread has
                // run the callback.
                TorvoLio_Dispatcher.Invoke(this, new MethodInvoker(
                    delegate ()
                    {
                        CallBackDisplayGroupOrUser(null);
                    }));
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);

                // If marshaling the error callback also fails, the original exception is logged a
                // second time and nothing is rethrown, so this thread does not pass it on.
                try
                {
                    TorvoLio_Dispatcher.Invoke(this, new MethodInvoker(
                        delegate ()
                        {
                            CallBackDisplayGroupOrUser(ex);
                        }));
                }
                catch
                {
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                }
            }
        }

        /// <summary>
        /// スレッドのイベントハンドラのサブ処理
        /// </summary>
        /// <param name="state"></param>
        protected virtual void ThreadPoolDisplayGroupOrUser_Sub(Object state)
        {
            throw new Exception("ThreadPoolDisplayGroupOrUser_Sub; 必ずoverrideしてください。");
        }

        /// <summary>
        /// スレッドのコールバック処理
        /// </summary>
        /// <param name="param_ex"></param>
        private void CallBackDisplayGroupOrUser(Exception param_ex)
        {
            // Any exception from the derived callback is logged and shown as a warning with its
            // message, so it stays inside the UI thread's Invoke call.
            try
            {
                CallBackDisplayGroupOrUser_Sub(param_ex);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// スレッドのコールバックのサブ処理
        /// </summary>
        /// <param name="param_ex"></param>
        protected virtual void CallBackDisplayGroupOrUser_Sub(Exception param_ex)
        {
            throw new Exception("CallBackDisplayGroupOrUser_Sub; 必ずoverrideしてください。");
        }
    }
}
