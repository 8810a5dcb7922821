/*
 * Holds the outcome of one output-thread run: the worker sets Result, Error or Cancelled and the
 * completion hook reads them. The fields have no locking, because the worker and the completion
 * hook run one after the other on the same thread.
 */
using System;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    public class TorvoLio_FormBase101_OutputThreadArgs
    {
        /// <summary>
        /// 結果用オブジェクト
        /// </summary>
        private Object m_objResult;
        public Object Result
        {
            get
            {
                return m_objResult;
            }
            set
            {
                m_objResult = value;
            }
        }

        /// <summary>
        /// 例外メッセージ
        /// </summary>
        private Exception m_Exception;
        /// <summary>
        /// Holds the exception the run threw, including ThreadAbortException; it stays null when
        /// nothing was thrown.
        /// </summary>
        public Exception Error
        {
            get
            {
                return m_Exception;
            }
            set
            {
                m_Exception = value;
            }
        }

        /// <summary>
        /// キャンセルフラグ
        /// </summary>
        private bool m_IsCancelled;
        public bool Cancelled
        {
            get
            {
                return m_IsCancelled;
            }
            set
            {
                m_IsCancelled = value;
            }
        }
    }

}
