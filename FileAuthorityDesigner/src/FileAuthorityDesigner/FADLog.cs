/*
 * Writes the program's diagnostic records as one tab-separated line each, into a per-day UTF-8
 * file in a log folder beside the executable, and bundles recent records into a support zip. Init
 * removes old files at start-up. Info, Summary and Error capture the caller's file, member and
 * line and pass them to Write. Write checks the enable and detail switches from FADConfig,
 * flattens each field with Clean, masks the whole line through MaskText and appends it under a
 * shared lock. CreateSupportZip reads the chosen files into memory, lets a masker learn them all,
 * then masks and stores each entry. Write, Init and MaskText swallow their own exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using FileAuthorityDesigner.Lib;
using Microsoft.Win32.SafeHandles;

namespace FileAuthorityDesigner
{
    //============================================================
    // ログ出力
    //============================================================
    internal static class FADLog
    {
        private const string LogPrefix = "FAD_";
        private const string LogExt = ".log";
        /// <summary>
        /// Init deletes files last written more than 60 days ago.
        /// </summary>
        private const int KeepDays = 60;
        /// <summary>
        /// Shared by MaskText and Write, so the lazily built masker and the file appends are never
        /// used by two threads at once.
        /// </summary>
        private static readonly object s_lock = new object();
        private static readonly Encoding s_encoding = new UTF8Encoding(true);//BOM付きにして Excel で正しく開けるようにする
        /// <summary>
        /// Built on the first masked write and kept for the life of the process; the support zip
        /// builds its own instance over the same map file.
        /// </summary>
        private static FADLogMasker s_masker = null;
        /// <summary>
        /// Starts false, so only errors are written until IsDetail is set.
        /// </summary>
        private static bool s_isDetail;

        private enum LogKind { INFO, SUMMARY, ERROR }

        public static string LogFolder
        {
            // Derived from the executable's folder, not the working directory, so the location
            // does not depend on how the program is started.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"); }
        }

        //============================================================
        // 詳細ログの切替
        // 補足:実行中のフラグと設定値の両方を書き換える
        //============================================================
        public static bool IsDetail
        {
            get { return s_isDetail; }
            set
            {
                s_isDetail = value;
                // Before the settings are loaded, only the runtime flag changes.
                if (FADConfig.fadConval != null)
                {
                    FADConfig.fadConval.DEBUG = value;
                }
            }
        }

        public static bool IsEnabled
        {
            // With no settings loaded yet, logging is on.
            get { return FADConfig.fadConval == null || FADConfig.fadConval.LogEnabled; }
        }

        public static bool IsMask
        {
            // With no settings loaded yet, masking is off.
            get { return FADConfig.fadConval != null && FADConfig.fadConval.LogMask; }
        }

        //============================================================
        // マスク対応表の保存先
        //============================================================
        public static string MapFile
        {
            get { return Path.Combine(LogFolder, "FADLogMap.txt"); }
        }

        //============================================================
        // 出力前のマスク処理
        //============================================================
        public static string MaskText(string strText)
        {
            // Returns the text unchanged when it is empty or masking is off, without touching the
            // map file.
            if (!IsMask || string.IsNullOrEmpty(strText)) 
            {
                return strText;
            }
            lock (s_lock)
            {
                try
                {
                    if (s_masker == null)
                    {
                        s_masker = new FADLogMasker(MapFile);
                    }
                    return s_masker.Mask(strText);
                }
                catch (Exception)
                {
                    // If the masker cannot be built or fails, the text is returned unmasked, so
                    // the record is still written.
                    return strText;
                }
            }
        }

        //============================================================
        // AP 開始時の初期化
        // 目的:記録の登録と、保持日数を過ぎた記録の削除
        //============================================================
        public static void Init()
        {
            try
            {
                // Nothing has been logged yet, so there is nothing to remove.
                if (!Directory.Exists(LogFolder))
                {
                    return;
                }
                // Uses the current time of day, so a file written 60 days and one hour ago is
                // removed.
                DateTime dtLimit = DateTime.Now.AddDays(-KeepDays);
                //掃除は決まったパターンの記録だけを対象に絞る(ログフォルダ内の他の資料は触らない)
                foreach (string strPattern in new[]{"FAD_*.log", "EAPApp_*.txt", "EAPSystem_*.txt"})
                {
                    // One try covers the whole cleanup, so the first file that cannot be read or
                    // deleted ends the cleanup for the rest.
                    foreach (string strFile in Directory.GetFiles(LogFolder, strPattern))
                    {
                        if (File.GetLastWriteTime(strFile) < dtLimit)
                        {
                            File.Delete(strFile);
                        }
                    }
                }
            }
            catch (Exception)
            {
                //記録の失敗で AP を止めない
            }
        }

        //============================================================
        // 詳細ログ(詳細ログ有効時のみ)
        //============================================================
        public static void Info(string strMessage, [CallerLineNumber] int line = 0,
            [CallerMemberName] string name = "", [CallerFilePath] string path = "")
        {
            // Checked here as well as in Write, so the location string is not built at all when
            // detail logging is off.
            if (IsDetail)
            {
                // The location looks like "Form1.cs(Load:42)"; only the file name of the caller's
                // path is kept.
                Write(LogKind.INFO,
                    Path.GetFileName(path) + "(" + name + ":" + line + ")", strMessage, null);
            }
        }

        //============================================================
        // エラーログ(記録が有効なら常に)
        //============================================================
        public static void Error(string strMessage, Exception ex, [CallerLineNumber] int line = 0,
            [CallerMemberName] string name = "", [CallerFilePath] string path = "")
        {
            Write(LogKind.ERROR, Path.GetFileName(path) + "(" + name + ":" + line + ")", strMessage, ex);
        }

        //============================================================
        // 要約ログ(詳細ログ有効時のみ)
        //============================================================
        public static void Summary(string strMessage, [CallerLineNumber] int line = 0,
            [CallerMemberName] string name = "", [CallerFilePath] string path = "")
        {
            // Write drops SUMMARY records when detail logging is off, just as it does for INFO.
            Write(LogKind.SUMMARY, Path.GetFileName(path) + "(" + name + ":" + line + ")", strMessage, null);
        }

        //============================================================
        // 書き込み
        //============================================================
        private static void Write(
            LogKind kind, string strLocation, string strMessage, Exception ex)
        {
            // Errors need only logging to be enabled; the other kinds also need detail logging.
            if (!IsEnabled || (kind != LogKind.ERROR && !IsDetail))
            {
                return;
            }
            try
            {
                // Taken once, so the timestamp in the line and the dated file name agree, even
                // around midnight.
                DateTime dtNow = DateTime.Now;
                string strExName = "";
                string strExMessage = "";
                string strExTrace = "";
                if (ex != null)
                {
                    strExName = ex.GetType().FullName;
                    strExMessage = ex.Message;
                    strExTrace = ex.StackTrace ?? "";
                    // Each inner exception is appended after " ⇒ " with its type, message and own
                    // stack trace, from the outermost inward.
                    for (Exception inner = ex.InnerException; 
                        inner != null; inner = inner.InnerException)
                    {
                        strExTrace += " ⇒ " + inner.GetType().FullName + ": " 
                            + inner.Message + " " + inner.StackTrace;
                    }
                }
                // Column order: timestamp with milliseconds, kind, managed thread id, location,
                // message, exception type, exception message, stack trace.
                string strLine = string.Join("\t", new[]{
                    dtNow.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                    kind.ToString(),
                    Thread.CurrentThread.ManagedThreadId.ToString(),
                    Clean(strLocation),
                    Clean(strMessage),
                    strExName,
                    Clean(strExMessage),
                    Clean(strExTrace)});
                // Masked outside the file lock; MaskText takes the same lock itself while it uses
                // the masker.
                strLine = MaskText(strLine);
                lock (s_lock)
                {
                    // Created on first write, since Init does nothing when the folder is missing.
                    if (!Directory.Exists(LogFolder))
                    {
                        Directory.CreateDirectory(LogFolder);
                    }
                    string strFile = Path.Combine(LogFolder, 
                        LogPrefix + dtNow.ToString("yyyyMMdd") + LogExt);
                    // Checked before the writer opens the file, because opening in append mode
                    // creates it.
                    bool IsNew = !File.Exists(strFile);
                    using (StreamWriter writer = new StreamWriter(strFile, true, s_encoding))
                    {
                        if (IsNew)
                        {
                            // A new day's file starts with a header line ahead of its first
                            // record.
                            writer.WriteLine(Messages.Message(10285));
                        }
                        writer.WriteLine(strLine);
                    }
                }
            }
            catch (Exception)
            {
                //記録の失敗で AP を止めない
            }
        }

        //============================================================
        // 1 レコード化
        // 目的:タブ・改行を記録の構造に触れないよう潰す
        //============================================================
        private static string Clean(string strText)
        {
            if (string.IsNullOrEmpty(strText))
            {
                return "";
            }
            // "\r\n" is replaced first, so a Windows line break becomes one marker, not two:
            // "a\r\nb\tc" becomes "a ⏎ b c".
            return strText.Replace("\r\n", " ⏎ ").Replace("\n", " ⏎ ")
                .Replace("\r", " ⏎ ").Replace("\t", " ").Trim();
        }

        //============================================================
        // サポート用 zip の作成
        // 目的:指定日数ぶんの記録と動作環境を 1 ファイルにまとめる(マスク指定時はマスクする)
        // 補足:対象ファイルは他の AP も開いている場合があるので、読み取り共有で開く
        //============================================================
        public static int CreateSupportZip(string strZip, bool IsMaskZip,
            int nDays, string strEnvironment, out string strKeyFile)
        {
            // Stays null unless masking was done.
            strKeyFile = null;
            FADLogMasker masker = IsMaskZip ? new FADLogMasker(MapFile) : null;
            // Counts whole days including today: nDays 1 keeps only files written since midnight,
            // and nDays 7 keeps today and the six days before. Zero or a negative value puts the
            // limit after today, so no log file is taken.
            DateTime dtLimit = DateTime.Today.AddDays(-nDays + 1);
            int nCount = 0;
            if (File.Exists(strZip))
            {
                // Removed first, so the archive is always built fresh.
                File.Delete(strZip);
            }

            //同梱する記録はすべて先にメモリへ読み込む。
            //マスクする場合は全ファイルを一度読ませてから対応表を作らないと、
            //ファイルをまたぐ同じ値が別のマスクになってしまう
            List<KeyValuePair<string, string>> files = new List<KeyValuePair<string, string>>();
            // The environment text is always the first entry and is not included in the returned
            // count.
            files.Add(new KeyValuePair<string, string>("environment.txt", strEnvironment));
            if (Directory.Exists(LogFolder))
            {
                List<string> targets = new List<string>();
                // These patterns differ from the ones Init deletes: event-log exports are added
                // here, and one of Init's text patterns is left out.
                foreach (string strPattern in new[]{"FAD_*.log", "FADEventlog_*.tsv", "EAPApp_*.txt"})
                {
                    targets.AddRange(Directory.GetFiles(LogFolder, strPattern));
                }
                // Sorted so entries appear in a stable name order, whatever order the file system
                // lists them in.
                targets.Sort(StringComparer.OrdinalIgnoreCase);
                foreach (string strFile in targets)
                {
                    if (File.GetLastWriteTime(strFile) < dtLimit)
                    {
                        continue;//指定日数より古いものは送らない
                    }
                    // Sharing that also allows writing and deleting lets the file be read while
                    // this or another process is appending to it.
                    using (FileStream stream = new FileStream(strFile, FileMode.Open, FileAccess.Read,
                        FileShare.Read | FileShare.Write | FileShare.Delete))
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true))
                    {
                        files.Add(new KeyValuePair<string, string>(
                            Path.GetFileName(strFile), reader.ReadToEnd()));
                    }
                    nCount++;
                }
            }

            // Every entry, including the environment text, is learned before any is masked, so the
            // same value gets one mask across all entries.
            if (masker != null)
            {
                foreach (KeyValuePair<string, string> file in files)
                {
                    masker.Learn(file.Value);
                }
            }
            using (ZipArchive archive = ZipFile.Open(strZip, ZipArchiveMode.Create))
            {
                foreach (KeyValuePair<string, string> file in files)
                {
                    AddText(archive, file.Key, file.Value, masker);
                }
            }
            // The map file that pairs masks with real values is reported back to the caller; it is
            // not put in the zip.
            if (masker != null)
            {
                strKeyFile = MapFile;
            }
            // Only the log files taken are counted, not the environment entry.
            return nCount;
        }

        private static void AddText(ZipArchive zip, string strName, 
            string strText, FADLogMasker masker)
        {
            if (masker != null)
            {
                strText = masker.Mask(strText);
            }
            // Disposing the writer closes the entry stream, which must happen before the next
            // entry is created in a zip opened for creation.
            using (StreamWriter writer = new StreamWriter(
                zip.CreateEntry(strName, CompressionLevel.Optimal).Open(), s_encoding))
            {
                writer.Write(strText);
            }
        }
    }
}
