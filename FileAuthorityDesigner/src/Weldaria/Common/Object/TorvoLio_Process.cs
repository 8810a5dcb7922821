/*
 * Starts a file with the program the system associates with it.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace Weldaria.Common.Object
{
    public static class TorvoLio_Process
    {
        /// <summary>
        /// The form is the owner the caller reports a failure over; the exception is left to it.
        /// </summary>
        public static void StartProcess(Form form, string strFilePath)
        {
            Process.Start(new ProcessStartInfo(strFilePath) { UseShellExecute = true });
        }
    }
}
