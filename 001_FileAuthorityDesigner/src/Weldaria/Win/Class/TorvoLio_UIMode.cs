namespace Weldaria.Win.Class
{
    /// <summary>
    /// When true, TorvoLio_Message and TorvoLio_Dispatcher bypass dialogs and the UI thread.
    /// </summary>
    public static class TorvoLio_UIMode
    {
        /// <summary>
        /// コンソール実行の場合は、true
        /// ウィンドウズ実行の場合は、false
        /// </summary>
        public static bool IsCUI { get; set; }
    }
}
