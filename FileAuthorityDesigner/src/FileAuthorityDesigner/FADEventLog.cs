using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    //============================================================
    // 操作の記録(イベントログ)
    // Each operation (event id, its text and the path it concerns) goes to the Windows event log
    // (Tool > Event Log; Windows only, not masked: it is an audit record) and to the text log
    // log\FADEventlog_yyyyMMdd.tsv (Tool > Event Log(Text); masked like FAD_*.log), whose columns
    // the change history reads: time, user, event id, level, operation, operation machine,
    // destination machine, process id, then one column per line of the text.
    //============================================================
    internal static class FADEventLog
    {
        private const string LogPrefix = "FADEventlog_";
        private const string LogExt = ".tsv";
        private const string EventSource = "FileAuthorityDesigner";
        private static readonly object s_lock = new object();
        private static readonly Encoding s_encoding = new UTF8Encoding(true);

        /// <summary>
        /// Off while an operation that writes its own entries runs (replace child permissions).
        /// </summary>
        public static bool EventLoggingFlag = true;

        public static void WriteEventLog(int nEvent, string strText)
        {
            WriteEventLog(nEvent, strText, "");
        }

        public static void WriteEventLog(int nEvent, string strText, string strPath)
        {
            if (!EventLoggingFlag || FADConfig.fadConval == null)
            {
                return;
            }
            // 失敗のイベント: 111 権限変更, 141 所有者, 321 バッチ適用
            bool IsFailure = (nEvent == 111 || nEvent == 141 || nEvent == 321);
            string strOperation = Messages.Message(11000 + nEvent);
            string strDestination = string.IsNullOrEmpty(strPath) ? AccountDirectory.ThisPCMachineName : NetShares.GetServerName(strPath);
            string[] cells =
            {
                Messages.Message(1216) + AccountDirectory.ThisPCMachineName,
                Messages.Message(1217) + strDestination,
                Messages.Message(1219) + Process.GetCurrentProcess().Id,
            };
            string strBody = string.Join("\r\n", cells) + "\r\n" + (strText ?? "");
            if (FADConfig.fadConval.Evnetlog && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                try
                {
                    EventLog.WriteEntry(EventSource, strOperation + "\r\n" + strBody,
                        IsFailure ? EventLogEntryType.Error : EventLogEntryType.Information, nEvent);
                }
                catch (Exception ex)
                {
                    FADLog.Error("FADEventLog; " + nEvent, ex);
                }
            }
            // The text event log is one of the logs that Log ▸ record logs turns off (message 10361).
            if (FADConfig.fadConval.EvnetlogText && FADLog.IsEnabled)
            {
                DateTime dtNow = DateTime.Now;
                string strLine = string.Join("\t", new[] {
                    dtNow.ToString("yyyy/MM/dd HH:mm:ss"),
                    Environment.UserDomainName + "\\" + Environment.UserName,
                    nEvent.ToString(),
                    IsFailure ? "Error" : "Information",
                    strOperation,
                    cells[0], cells[1], cells[2],
                    string.Join("\t", (strText ?? "").Replace("\t", " ").Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)) });
                try
                {
                    lock (s_lock)
                    {
                        Directory.CreateDirectory(FADLog.LogFolder);
                        File.AppendAllText(Path.Combine(FADLog.LogFolder, LogPrefix + dtNow.ToString("yyyyMMdd") + LogExt),
                            FADLog.MaskText(strLine) + "\r\n", s_encoding);
                    }
                }
                catch (Exception ex)
                {
                    FADLog.Error(Messages.Message(1218), ex);
                }
            }
        }
    }
}
