/*
 * Shows a message box; in console mode it skips the dialog and returns a fixed answer for each
 * button set, so callers can run without anyone at the keyboard.
 */
using System;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    public static class TorvoLio_Message
    {
        static public DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (TorvoLio_UIMode.IsCUI)
            {
                // Only error and warning icons print the text; information and question messages
                // stay silent in console mode.
                if (icon == MessageBoxIcon.Hand || icon == MessageBoxIcon.Exclamation)
                {
                    Console.WriteLine(text);
                }

                // Example: YesNo returns Yes, so a confirmation goes ahead; RetryCancel returns
                // Cancel and AbortRetryIgnore returns Ignore.
                switch (buttons)
                {
                    case MessageBoxButtons.OK:
                    case MessageBoxButtons.OKCancel:
                        return DialogResult.OK;
                    case MessageBoxButtons.AbortRetryIgnore:
                        return DialogResult.Ignore;
                    case MessageBoxButtons.YesNoCancel:
                    case MessageBoxButtons.YesNo:
                        return DialogResult.Yes;
                    case MessageBoxButtons.RetryCancel:
                        return DialogResult.Cancel;
                    default:
                        break;
                }

                return DialogResult.OK;
            }

            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}
