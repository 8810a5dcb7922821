namespace FileAuthorityDesigner.Lib.UI
{
    /// <summary>
    /// When true, MessageDialog and Dispatcher bypass dialogs and the UI thread.
    /// </summary>
    public static class UIMode
    {
        /// <summary>
        /// コンソール実行の場合は、true
        /// ウィンドウズ実行の場合は、false
        /// </summary>
        public static bool IsCUI { get; set; }
    }
}
