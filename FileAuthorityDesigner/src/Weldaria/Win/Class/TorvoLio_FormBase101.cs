/*
 * Base form for reporting errors. Each helper first writes the exception to the application's text
 * log, then shows a modal message box owned by this form, with the form's title as its caption and
 * a single OK button.
 */
using Weldaria.Common.Object;
using Weldaria.Win.Class;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    /// <summary>
    /// 基本のForm。
    /// </summary>
    public class TorvoLio_FormBase101 : Form
    {
        /// <summary>
        /// 表示ができないほどの致命的なエラー。
        /// </summary>
        /// <param name="ex">Exception</param>
        protected void CallBackError(System.Exception ex)
        {
            TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
            // Shows the exception's own Message text, always with the error icon, so the user sees
            // the raw exception text.
            TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// ボックス作成が出来たので表示。
        /// </summary>
        /// <param name="strMessage">strMessage</param>
        /// <param name="messageBoxIcon">messageBoxIcon</param>
        /// <param name="ex">Exception</param>
        protected void CallBackErrorDetail(string strMessage, MessageBoxIcon messageBoxIcon, System.Exception ex)
        {
            // Unlike CallBackError, both the logged text and the displayed text are the caller's
            // message, and the caller picks the icon.
            TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(strMessage, ex);
            TorvoLio_Message.Show(this, strMessage, this.Text, MessageBoxButtons.OK, messageBoxIcon);
        }
    }
}
