/*
 * Form base class giving derived forms two error handlers: each writes the exception to the
 * application-path error log, then reports it through TorvoLio_Message with the form's title as
 * caption.
 */
using Weldaria.Common.Object;
using System;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    /// <summary>
    ///  共通処理
    /// </summary>
    public class TorvoLio_FormBase100_CommonFunc : Form
    {
        /// <summary>
        /// 例外ハンドラ
        /// </summary>
        /// <param name="ex"></param>
        protected void CallBackError(Exception ex)
        {
            TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
            TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// 例外ハンドラ（詳細表示）
        /// </summary>
        /// <param name="messageBoxIcon"></param>
        /// <param name="ex"></param>
        protected void CallBackErrorDetail(string strMessage, MessageBoxIcon messageBoxIcon, Exception ex)
        {
            // The caller's message is logged with the exception and shown instead of ex.Message;
            // the chosen icon decides whether console mode prints it.
            TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessage, ex);
            TorvoLio_Message.Show(this, strMessage, this.Text, MessageBoxButtons.OK, messageBoxIcon);
        }
    }
}
