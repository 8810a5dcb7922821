/*
 * Runs a delegate either directly on the calling thread or through Control.Invoke on the target
 * control's UI thread, depending on the console-mode flag.
 */
using System;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    public static class TorvoLio_Dispatcher
    {
        /// <summary>
        /// Control.Invokeは、CUI環境では、フリーズしてしまう(Windows上では起動するが動かない)
        /// Consoleモードで呼び出す際に、このメソッドを呼び出しください。
        /// </summary>
        /// <param name="target"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public static object Invoke(Control target, Delegate method)
        {
            // CUIモードの場合、UIスレッドが動かないので、スルーする
            if (TorvoLio_UIMode.IsCUI)
            {
                // Runs on the calling thread with no arguments and never touches target.
                return method.DynamicInvoke();
            }
            else
            {
                return target.Invoke(method);
            }
        }
    }
}
