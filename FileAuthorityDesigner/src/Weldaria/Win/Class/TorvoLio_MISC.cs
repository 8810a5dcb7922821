/*
 * Starts a file that sits beside the running executable: it joins the executable's folder and the
 * given name with a backslash, then hands the form and the path to TorvoLio_Process.StartProcess.
 */
using Weldaria.Common.Object;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    public static class TorvoLio_MISC
    {
        /// <summary>
        /// プロセスを起動する（exeフォルダ）
        /// </summary>
        /// <param name="strFileName"></param>
        public static void StartProcessOnExecutableDirectoryPath(Form form, string strFileName)
        {
            TorvoLio_Process.StartProcess(form, TorvoLio_FileWin.GetExecutableDirectoryPath() + @"\" + strFileName);
        }
    }
}
