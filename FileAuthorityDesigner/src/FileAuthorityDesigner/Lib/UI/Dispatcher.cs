/*
 * In GUI mode it runs a parameterless delegate on the UI thread of target through Control.Invoke
 * and waits for its result; in console mode it runs the delegate directly on the calling thread,
 * and target is unused.
 */
using System;
using System.Windows.Forms;

namespace FileAuthorityDesigner.Lib.UI
{
    /// <summary>
    /// Cross-thread invocation wrapper that transparently handles GUI/CUI.
    /// In GUI it wraps Control.Invoke; in CUI it wraps Delegate.DynamicInvoke.
    /// </summary>
    internal static class Dispatcher
    {
        public static object Invoke(Control target, Delegate method)
        {
            if (UIMode.IsCUI)
            {
                return method.DynamicInvoke();
            }
            return target.Invoke(method);
        }
    }
}
