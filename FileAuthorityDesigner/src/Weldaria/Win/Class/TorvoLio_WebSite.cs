/*
 * Passes a URL to Process.Start after the user answers Yes. The LinkLabel variant uses a fixed
 * prompt from TorvoLio_MessageManager and marks the link visited; the string variant uses the
 * caller's prompt.
 */
using Weldaria.Common.Object;
using System;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    public class TorvoLio_WebSite
    {
        /// <summary>
        /// Webサイトを開く（LinkLabel）
        /// </summary>
        /// <param name="strURL"></param>
        public static void GotoWebSite_Linklabel(Form form , LinkLabel linkLabel ,string strURL)
        {
            // Any exception, whether from the prompt or from Process.Start, is swallowed, so a
            // failure leaves neither a message nor a log entry.
            try
            {
                DialogResult result = TorvoLio_Message.Show(form , TorvoLio_MessageManager.Message(2021),form.Text ,MessageBoxButtons.YesNo ,MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    // The link is marked visited before Process.Start, so it stays marked even if
                    // starting fails.
                    linkLabel.LinkVisited = true;
                    System.Diagnostics.Process.Start(strURL);
                }
            }
            catch(System.Exception)
            {}
        }

        /// <summary>
        /// Webサイトを開く
        /// </summary>
        /// <param name="strURL"></param>
        public static void GotoWebSite_String(Form form, string strMessage , string strURL)
        {
            try
            {
                DialogResult result = TorvoLio_Message.Show(form, strMessage, form.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    System.Diagnostics.Process.Start(strURL);
                }
            }
            catch (System.Exception)
            { }
        }
    }
}
