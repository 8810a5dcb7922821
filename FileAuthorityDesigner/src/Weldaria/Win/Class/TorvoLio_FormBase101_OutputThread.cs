/*
 * Runs a subclass's output work on its own background thread and reports the outcome through a
 * shared args object. StartOutputThread clears the cancel flag and creates a fresh args object. It
 * then starts a thread that calls StartOutputThread_Sub, records cancellation or any caught
 * exception in the args, and calls CompleteOutputThread_Sub on that same worker thread. The cancel
 * flag is guarded by a lock, so another thread can set it with CancelOutputThread while the worker
 * checks it with IsCancelOutputThread. Subclasses must override both _Sub methods, because the
 * base versions throw.
 */
using Weldaria.Common.Object;
using Weldaria.Win.Class;
using System;
using System.Threading;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    /// <summary>
    /// スレッド出力系のForm。
    /// </summary>
    public partial class TorvoLio_FormBase101_OutputThread : TorvoLio_FormBase101
    {
        /// <summary>
        /// Lock object used only for reads and writes of m_IsCancel.
        /// </summary>
        private readonly object sync_m_IsCancel = new object();
        private Thread m_Thread = null;
        private bool m_IsCancel = false;
        /// <summary>
        /// The worker delegate reads this field rather than a local copy, so it refers to whatever
        /// args object the latest StartOutputThread call created.
        /// </summary>
        private TorvoLio_FormBase101_OutputThreadArgs m_torvolio_FormBase101_OutputThreadArgs;

        #region 固有

        /// <summary>
        /// 出力スレッドを開始します。
        /// </summary>
        protected void StartOutputThread()
        {
            //処理実行中のフラグを消す
            NotCancelOutputThread();

            m_torvolio_FormBase101_OutputThreadArgs = new TorvoLio_FormBase101_OutputThreadArgs();

            ThreadStart start = delegate
            {
                try
                {
                    {
                        //EXCELに出力スレッド・・・
                        try
                        {
                            StartOutputThread_Sub(m_torvolio_FormBase101_OutputThreadArgs);

                            // Cancellation is recorded only when the work method returns normally;
                            // if it throws, Cancelled is not set here and Error holds the
                            // exception instead.
                            if (IsCancelOutputThread() == true)
                            {
                                m_torvolio_FormBase101_OutputThreadArgs.Cancelled = true;
                            }
                        }
                        catch (System.Threading.ThreadAbortException ex)
                        {
                            //強制的なキャンセル
                            m_torvolio_FormBase101_OutputThreadArgs.Error = ex;
                        }
                        catch (Exception ex)
                        {
                            m_torvolio_FormBase101_OutputThreadArgs.Error = ex;
                        }

                        // Called on the worker thread, not the UI thread, whether the work
                        // succeeded, was cancelled or failed, so an override that touches controls
                        // has to marshal to the UI thread.
                        CompleteOutputThread_Sub(m_torvolio_FormBase101_OutputThreadArgs);
                    }
                }
                catch (Exception ex)
                {
                    // Catches exceptions from CompleteOutputThread_Sub, including the base
                    // version's, so they are logged instead of escaping the thread.
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                }
            };

            // This raises the priority of the calling thread, and the priority stays raised after
            // this method returns.
            Thread.CurrentThread.Priority = ThreadPriority.Highest;

            m_Thread = new Thread(start);
            // As a background thread, it does not keep the process alive once the foreground
            // threads end.
            m_Thread.IsBackground = true;
            m_Thread.Priority = ThreadPriority.AboveNormal;
            m_Thread.Start();
        }

        /// <summary>
        /// ExcelにResultを出力するスレッドのキャンセルを解除します。
        /// </summary>
        private void NotCancelOutputThread()
        {
            // Resetting the flag before the new thread starts discards any cancel request made
            // before this call.
            lock (sync_m_IsCancel)
            {
                m_IsCancel = false;
            }
        }

        /// <summary>
        /// ExcelにResultを出力するスレッドをここでキャンセルします。
        /// </summary>
        protected void CancelOutputThread()
        {
            lock (sync_m_IsCancel)
            {
                m_IsCancel = true;
            }
        }

        /// <summary>
        /// ExcelにResultを出力するスレッドをキャンセルしたかどうか。
        /// </summary>
        /// <returns>キャンセルしたかどうか</returns>
        protected bool IsCancelOutputThread()
        {
            lock (sync_m_IsCancel)
            {
                return m_IsCancel;
            }
        }

        /// <summary>
        /// perform processing.
        /// ここは、スレッド内処理です。<br />
        /// 通信系のタイミングでAbortされる場合、
        /// System.Threading.ThreadAbortException が発生します。<br />
        /// </summary>
        protected virtual void StartOutputThread_Sub(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            // The worker catches this exception and stores it in Error, then still calls
            // CompleteOutputThread_Sub.
            throw new Exception("StartOutputThread_Sub; 必ずoverrideしてください。");
        }

        /// <summary>
        /// StartOutputThread_Subの処理が終了したときのイベント。
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected virtual void CompleteOutputThread_Sub(TorvoLio_FormBase101_OutputThreadArgs e)
        {
            throw new Exception("CompleteOutputThread_Sub_Virutal; 必ずoverrideしてください。");
        }

        #endregion 固有

    }
}
