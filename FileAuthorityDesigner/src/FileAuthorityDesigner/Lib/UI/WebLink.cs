/*
 * Asks a Yes/No question titled with the form's caption and opens the URL only on Yes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace FileAuthorityDesigner.Lib.UI
{
    internal static class WebLink
    {
        public static void OpenWithConfirm(Form form, string strMessage, string strUrl)
        {
            try
            {
                DialogResult res = MessageDialog.Show(form, strMessage, form.Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {
                    // In console mode MessageDialog answers Yes, so the URL opens without a
                    // prompt.
                    Process.Start(strUrl);
                }
            }
            catch (Exception ex)
            {
                // Any failure, from the dialog or from Process.Start, is logged with the URL and
                // not rethrown.
                FADLog.Error("WebLink; " + strUrl, ex);
            }
        }
    }
}
