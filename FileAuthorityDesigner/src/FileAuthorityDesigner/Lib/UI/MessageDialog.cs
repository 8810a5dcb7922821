/*
 * In GUI mode it shows a standard message box; in console mode nothing is shown, error and warning
 * texts are printed, and a fixed answer stands in for the user's choice.
 */
using System;
using System.Windows.Forms;

namespace FileAuthorityDesigner.Lib.UI
{
    /// <summary>
    /// MessageBox wrapper that routes to Console.WriteLine in CUI mode.
    /// </summary>
    internal static class MessageDialog
    {
        /// <summary>
        /// Displays a message box. In CUI mode it writes errors and warnings to stdout and
        /// returns a default result for the given buttons.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption,
            MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (UIMode.IsCUI)
            {
                // In CUI mode, ignore informational message boxes.
                if (icon == MessageBoxIcon.Hand || icon == MessageBoxIcon.Exclamation)
                {
                    Console.WriteLine(text);
                }
                // The fixed answers pick the choice that lets work go on (OK, Ignore, Yes), while
                // RetryCancel returns Cancel so no retry is attempted.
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
                        return DialogResult.OK;
                }
            }
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}
