/*
 * Form base class that runs a derived form's output work on one background thread and then hands a
 * shared result object to a completion hook on that same thread. StartOutputThread clears the
 * cancel flag, creates a fresh args object and starts the thread. The worker calls
 * StartOutputThread_Sub, marks the args cancelled if CancelOutputThread was called in the
 * meantime, and records an ordinary exception in Error. It then calls CompleteOutputThread_Sub.
 * Derived forms must override both hooks, because the base versions throw.
 */
using Weldaria.Common.Object;
using System;
using System.Threading;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    public class TorvoLio_FormBase200_Thread_OutputTab_Start : TorvoLio_FormBase100_CommonFunc
    {
        /// <summary>
        /// スレッド
        /// </summary>
        private Thread m_Thread;

        /// <summary>
        /// キャンセルフラグ
        /// </summary>
        private object sync_m_IsCancel = new object();
        /// <summary>
        /// Cancel request flag; it is read and written only under sync_m_IsCancel, so the UI thread
        /// and the worker see a consistent value.
        /// </summary>
        private bool m_IsCancel;

        /// <summary>
        /// Args for the most recent run; each StartOutputThread call replaces them, and both hooks
        /// receive them.
        /// </summary>
        private TorvoLio_FormBase101_OutputThreadArgs m_torvolio_FormBase101_OutputThreadArgs;

        /// <summary>
        /// 出力スレッドを開始する
        /// </summary>
        protected void StartOutputThread()
        {
            NotCancelOutputThread();
            m_torvolio_FormBase101_OutputThreadArgs = new TorvoLio_FormBase101_OutputThreadArgs();

            ThreadStart wts = new ThreadStart(() =>
            {
                try
                {
                    try
                    {
                       StartOutputThread_Sub(m_torvolio_FormBase101_OutputThreadArgs);
                        
                        // Cancellation is checked only after the sub-step returns, so the work
                        // must poll IsCancelOutputThread itself to stop early; a cancel that
                        // arrives after this check leaves Cancelled false.
                        if (IsCancelOutputThread())
                        {
                            m_torvolio_FormBase101_OutputThreadArgs.Cancelled = true;
                        }
                    }
                    catch (ThreadAbortException ex)
                    {
                        m_torvolio_FormBase101_OutputThreadArgs.Error = ex;
                    }
                    catch (Exception ex)
                    {
                        m_torvolio_FormBase101_OutputThreadArgs.Error = ex;
                    }

                    // Runs on the worker thread even after an error, so overrides must marshal UI
                    // updates, for example through TorvoLio_Dispatcher.Invoke.
                    CompleteOutputThread_Sub(m_torvolio_FormBase101_OutputThreadArgs);
                }
                catch (Exception ex)
                {
                    // Failures from the completion hook are only logged and do not reach the UI.
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                }
            });

            Thread.CurrentThread.Priority = ThreadPriority.Highest;
            m_Thread = new Thread(wts);
            // As a background thread, it does not keep the process alive once the foreground
            // threads have exited.
            m_Thread.IsBackground = true;
            m_Thread.Priority = ThreadPriority.AboveNormal;// 優先順位をつける
            m_Thread.Start();
        }

        private void NotCancelOutputThread()
        {
            lock (sync_m_IsCancel)
            {
                m_IsCancel = false;
            }
        }

        /// <summary>
        /// 出力スレッドを中止する
        /// </summary>
        protected void CancelOutputThread()
        {
            lock (sync_m_IsCancel)
            {
                m_IsCancel = true;
            }
        }

        /// <summary>
        /// 出力スレッドをキャンセルしたか
        /// </summary>
        /// <returns></returns>
        protected bool IsCancelOutputThread()
        {
            lock (sync_m_IsCancel)
            {
                return m_IsCancel;
            }
        }

        /// <summary>
        /// 出力スレッド
        /// </summary>
        protected virtual void StartOutputThread_Sub(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            throw new Exception("StartOutputThread_Sub; 必ずoverrideしてください。");
        }

        /// <summary>
        /// 出力スレッドの終了
        /// </summary>
        protected virtual void CompleteOutputThread_Sub(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            throw new Exception("CompleteOutputThread_Sub_Virutal; 必ずoverrideしてください。");
        }
    }
}
