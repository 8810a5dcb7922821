/*
 * Returns the folder that contains the running executable by dropping the file name from
 * Application.ExecutablePath.
 */
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    public class TorvoLio_FileWin
    {
        /// <summary>
        /// EXEが存在するディレクトリ
        /// </summary>
        public static string GetExecutableDirectoryPath()
        {
            return System.IO.Path.GetDirectoryName(Application.ExecutablePath);
        }
    }
}
