/*
 * The kept permission reports: each output of the Output tab is saved under the history folder,
 * one folder per output target (named by a hash of its path, which target.txt holds), as
 * yyyyMMdd_HHmmss.xlsx; only the newest Keep of each target stay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.History
{
    internal static class OutputHistory
    {
        private const string TargetFile = "target.txt";
        private const string TimeFormat = "yyyyMMdd_HHmmss";

        public class Target
        {
            public string Path;
            public string Folder;
            public int Count;
            public DateTime Latest;
        }

        public class Item
        {
            public DateTime Time;
            public long Size;
            public string File;
        }

        /// <summary>How many reports of a target are kept (0: none).</summary>
        public static int Keep
        {
            get { return FADConfig.fadConval == null ? 0 : FADConfig.fadConval.OutputHistoryKeep; }
        }

        /// <summary>The folder of the settings, or "history" beside the program.</summary>
        public static string RootFolder
        {
            get
            {
                string folder = FADConfig.fadConval == null ? "" : FADConfig.fadConval.OutputHistoryFolder;
                return string.IsNullOrEmpty(folder) ? System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "history") : folder;
            }
        }

        /// <summary>
        /// Saves the report of a target and drops the oldest beyond Keep; returns the file.
        /// </summary>
        public static string Save(XWorkbook workbook, string strTarget, DateTime time)
        {
            string folder = System.IO.Path.Combine(RootFolder, Hash(strTarget));
            Directory.CreateDirectory(folder);
            File.WriteAllText(System.IO.Path.Combine(folder, TargetFile), strTarget, Encoding.UTF8);
            string file = System.IO.Path.Combine(folder, time.ToString(TimeFormat) + ".xlsx");
            XlsxWriter.Write(workbook, file);
            foreach (Item old in List(folder).Skip(Keep))
            {
                File.Delete(old.File);
            }
            return file;
        }

        public static List<Target> Targets()
        {
            List<Target> targets = new List<Target>();
            if (!Directory.Exists(RootFolder))
            {
                return targets;
            }
            foreach (string folder in Directory.GetDirectories(RootFolder))
            {
                string targetFile = System.IO.Path.Combine(folder, TargetFile);
                List<Item> items = List(folder);
                if (File.Exists(targetFile) && items.Count > 0)
                {
                    targets.Add(new Target { Path = File.ReadAllText(targetFile, Encoding.UTF8), Folder = folder, Count = items.Count, Latest = items[0].Time });
                }
            }
            return targets.OrderBy(t => t.Path, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>The reports of a target, newest first.</summary>
        public static List<Item> List(string folder)
        {
            List<Item> items = new List<Item>();
            foreach (string file in Directory.GetFiles(folder, "*.xlsx"))
            {
                DateTime time;
                if (DateTime.TryParseExact(System.IO.Path.GetFileNameWithoutExtension(file), TimeFormat, null, System.Globalization.DateTimeStyles.None, out time))
                {
                    items.Add(new Item { Time = time, Size = new FileInfo(file).Length, File = file });
                }
            }
            return items.OrderByDescending(i => i.Time).ToList();
        }

        /// <summary>Where the comparison of two reports of a target goes.</summary>
        public static string ReportPath(string folder, Item previous, Item current)
        {
            return System.IO.Path.Combine(folder, "diff", "AuditDiff_" + previous.Time.ToString(TimeFormat) + "_" + current.Time.ToString(TimeFormat) + ".xlsx");
        }

        private static string Hash(string strTarget)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(strTarget.TrimEnd('\\', '/').ToLowerInvariant()));
                return string.Concat(hash.Take(8).Select(b => b.ToString("x2")));
            }
        }
    }
}
