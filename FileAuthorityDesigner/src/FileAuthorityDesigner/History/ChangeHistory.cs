/*
 * Reads the change-history TSV files in the log folder beside the executable and turns each
 * recognised line into an Entry for display. Load reads every matching file, passes each line to
 * Parse and returns the entries newest first. Parse keeps only lines with a known event number and
 * a valid timestamp, picks the machine and target path out of labelled cells, and joins the
 * remaining cells into one detail string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace FileAuthorityDesigner.History
{
    ///////////////////////////////////////////////////////////////////////
    // ログフォルダの履歴ファイル（FADEventlog_*.tsv）を読む
    internal static class ChangeHistory
    {
        public sealed class Entry
        {
            public DateTime Time;
            public string User;
            public int EventId;
            public string Operation;
            public string Target;   // 対象パス
            public string Detail;
            public string Machine;
            public bool IsFailure;
        }

        public static string LogFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory , "log"); }
        }

        /// <summary>
        /// nFiles counts every file found, including ones that fail to read; a missing folder gives
        /// an empty list and 0.
        /// </summary>
        public static List<Entry> Load(out int nFiles)
        {
            var list = new List<Entry>();
            nFiles = 0;
            if (!Directory.Exists(LogFolder)) return list;
            foreach (var file in Directory.GetFiles(LogFolder , "FADEventlog_*.tsv"))
            {
                nFiles++;
                foreach (var line in ReadLines(file))
                {
                    var entry = Parse(line);
                    if (null != entry) list.Add(entry);
                }
            }
            // Newest first; List.Sort is not stable, so entries with equal times have no fixed
            // order.
            list.Sort(delegate(Entry a , Entry b) { return b.Time.CompareTo(a.Time); });
            return list;
        }

        private static IEnumerable<string> ReadLines(string strFile)
        {
            var list = new List<string>();
            try
            {
                // The share flags let a file still open for writing be read; on a read error it is
                // logged and any lines read before it are kept.
                using (var fs = new FileStream(strFile , FileMode.Open , FileAccess.Read , FileShare.ReadWrite | FileShare.Delete))
                using (var sr = new StreamReader(fs , Encoding.UTF8 , true))
                {
                    string strLine;
                    while (null != (strLine = sr.ReadLine())) list.Add(strLine);
                }
            }
            catch (Exception e)
            {
                FADLog.Error("ChangeHistory.ReadLines; " + strFile , e);
            }
            return list;
        }

        /// <summary>
        /// Only these event numbers are kept; those also in s_failures are flagged as failures.
        /// </summary>
        private static readonly HashSet<int> s_events = new HashSet<int>(new int[] { 110 , 111 , 120 , 130 , 140 , 141 , 260 , 270 , 280 , 310 , 320 , 321 , 330 });
        private static readonly HashSet<int> s_failures = new HashSet<int>(new int[] { 111 , 141 , 321 });

        /// <summary>
        /// StripLabel trims trailing spaces from each label before matching, so the spacing here
        /// doesn't matter.
        /// </summary>
        private static readonly string[] s_pathLabels = { "パス : " , "Path : " , "路径 : " , "경로 :" , "Pfad : " , "Ruta: " , "Đường dẫn :" };
        private static readonly string[] s_machineLabels = { "操作先 : " , "Destination Machine : " , "操作元 : " , "Operation Machine : " };

        internal static Entry Parse(string strLine)
        {
            var cells = strLine.Split('\t');
            // Columns used: 0 time, 1 user, 2 event, 4 operation, 5 or 6 machine, 8 onwards
            // details; fewer than 8 cells drops the line.
            if ((cells.Length < 8) || (!int.TryParse(cells[2] , out int nEvent)) || (!s_events.Contains(nEvent))) return null;
            if (!DateTime.TryParseExact(cells[0] , "yyyy/MM/dd HH:mm:ss" , CultureInfo.InvariantCulture , DateTimeStyles.None , out DateTime time)) return null;

            var entry = new Entry();
            entry.Time = time;
            entry.User = cells[1];
            entry.EventId = nEvent;
            entry.Operation = cells[4];
            entry.IsFailure = s_failures.Contains(nEvent);
            // Column 6 is used unless blank, else column 5; after the label is stripped, anything
            // from " (" is cut, e.g. "Destination Machine : HOST (x)" gives "HOST".
            entry.Machine = StripLabel(cells[6].Trim().Length > 0 ? cells[6] : cells[5] , s_machineLabels);
            int nParen = entry.Machine.IndexOf(" (" , StringComparison.Ordinal);
            if (nParen > 0) entry.Machine = entry.Machine.Substring(0 , nParen);

            var details = new List<string>();
            entry.Target = "";
            for (int i = 8 ; i < cells.Length ; i++)
            {
                var strCell = cells[i].Trim();
                if (0 == strCell.Length) continue;
                // A cell of only dashes becomes a "|" separator, never at the start and never
                // twice in a row.
                if (0 == strCell.Trim('-').Length) { if (details.Count > 0 && details[details.Count - 1] != "|") details.Add("|"); continue; }
                string strInner = StripLabel(strCell , s_pathLabels);
                // The first cell with a path label becomes Target; later labelled cells stay in
                // the details as they are.
                if ((0 == entry.Target.Length) && (strInner != strCell)) entry.Target = strInner.Trim();
                else details.Add(strCell);
            }
            if ((details.Count > 0) && (details[details.Count - 1] == "|")) details.RemoveAt(details.Count - 1);
            // E.g. ["A", "|", "B"] joins to "A / | / B", which becomes "A  |  B".
            entry.Detail = string.Join(" / " , details.ToArray()).Replace(" / | / " , "  |  ");
            return entry;
        }

        /// <summary>
        /// Case-sensitive prefix match on the trimmed label; the first match wins, and unmatched
        /// text is returned unchanged.
        /// </summary>
        private static string StripLabel(string strText , string[] labels)
        {
            foreach (var label in labels)
                if (strText.StartsWith(label.TrimEnd() , StringComparison.Ordinal))
                    return strText.Substring(label.TrimEnd().Length).Trim();
            return strText;
        }
    }
}
