/*
 * Stand-in for the disk usage tool's scanner of a volume's file table, which reads the NTFS master
 * file table through the Windows volume API. This one walks the directory tree of the drive (or,
 * off Windows, of the root path it is given) and fills the same result: one number per folder,
 * indexed like file reference numbers with the root at 5, its name, parent, subfolders, and the
 * files, folders and bytes below it. The size on disk is the file length rounded up to 4 KiB
 * clusters. Folders that cannot be read count as empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace FileAuthorityDesigner.DiskUsage
{
    public static class MftScanner
    {
        private const int FRN_ROOT = 5;
        private const long CLUSTER = 4096;

        public class ScanException : Exception
        {
            /// <summary>5 when access is denied, -1 when the drive cannot be scanned.</summary>
            public readonly int ErrorCode;

            public ScanException(int nErrorCode, string strMessage) : base(strMessage)
            {
                ErrorCode = nErrorCode;
            }
        }

        public class Result
        {
            /// <summary>
            /// The drive letter ("C"), or off Windows the root path in a form a file name can hold:
            /// "/" as "root", "/mnt/data" as "mnt_data".
            /// </summary>
            public string Drive;
            public DateTime ScannedAt;
            /// <summary>milliseconds</summary>
            public long Elapsed;
            public string[] Name;
            public int[] Parent;
            /// <summary>null for a folder without subfolders</summary>
            public int[][] Children;
            public long[] Files;
            public long[] Dirs;
            public long[] Total;
            public long[] OnDisk;
            internal string Root;

            /// <summary>
            /// The full path of a folder; the root's is the drive ("C:\"), the name the disk usage
            /// tool shows, saves and compares it by, also off Windows where Drive names a root path.
            /// </summary>
            public string PathOf(int frn)
            {
                return frn == FRN_ROOT ? Drive + ":\\" : Path.Combine(Parent[frn] == FRN_ROOT ? Root : PathOf(Parent[frn]), Name[frn]);
            }
        }

        /// <param name="strDrive">"C:", or off Windows a root path</param>
        /// <param name="progress">gets the number of entries read so far</param>
        /// <param name="IsCancel">null, or asked between folders</param>
        public static Result Scan(string strDrive, Action<int> progress, Func<bool> IsCancel)
        {
            Stopwatch watch = Stopwatch.StartNew();
            string strRoot = strDrive.EndsWith(":") ? strDrive + Path.DirectorySeparatorChar : strDrive;
            if (!Directory.Exists(strRoot))
            {
                throw new ScanException(-1, strDrive);
            }
            List<string> names = new List<string>();
            List<int> parents = new List<int>();
            List<List<int>> children = new List<List<int>>();
            List<long> files = new List<long>(), bytes = new List<long>(), onDisk = new List<long>();
            for (int i = 0; i <= FRN_ROOT; i++)
            {
                names.Add(""); parents.Add(0); children.Add(null); files.Add(0); bytes.Add(0); onDisk.Add(0);
            }
            int nEntries = 0;
            Stack<KeyValuePair<int, string>> pending = new Stack<KeyValuePair<int, string>>();
            pending.Push(new KeyValuePair<int, string>(FRN_ROOT, strRoot));
            List<int> order = new List<int>();
            while (pending.Count > 0)
            {
                if (IsCancel != null && IsCancel())
                {
                    throw new OperationCanceledException();
                }
                KeyValuePair<int, string> folder = pending.Pop();
                order.Add(folder.Key);
                DirectoryInfo info = new DirectoryInfo(folder.Value);
                try
                {
                    foreach (FileInfo file in info.EnumerateFiles())
                    {
                        files[folder.Key]++;
                        bytes[folder.Key] += file.Length;
                        onDisk[folder.Key] += (file.Length + CLUSTER - 1) / CLUSTER * CLUSTER;
                        nEntries++;
                    }
                    foreach (DirectoryInfo dir in info.EnumerateDirectories())
                    {
                        if ((dir.Attributes & FileAttributes.ReparsePoint) != 0) continue;
                        int frn = names.Count;
                        names.Add(dir.Name); parents.Add(folder.Key); children.Add(null); files.Add(0); bytes.Add(0); onDisk.Add(0);
                        if (children[folder.Key] == null) children[folder.Key] = new List<int>();
                        children[folder.Key].Add(frn);
                        pending.Push(new KeyValuePair<int, string>(frn, dir.FullName));
                        nEntries++;
                    }
                }
                catch (UnauthorizedAccessException) when (folder.Key == FRN_ROOT)
                {
                    throw new ScanException(5, strDrive);
                }
                catch (Exception)
                {
                }
                if (progress != null) progress(nEntries);
            }

            Result result = new Result
            {
                Drive = strDrive.EndsWith(":") ? strDrive.TrimEnd(':') : strDrive.Trim('/') == "" ? "root" : strDrive.Trim('/').Replace('/', '_'),
                Root = strRoot,
                ScannedAt = DateTime.Now,
                Name = names.ToArray(),
                Parent = parents.ToArray(),
                Children = children.ConvertAll(c => c == null ? null : c.ToArray()).ToArray(),
                Files = files.ToArray(),
                Dirs = new long[names.Count],
                Total = bytes.ToArray(),
                OnDisk = onDisk.ToArray()
            };
            // Children come after their parents in the walk, so summing in reverse order adds each
            // folder into its parent once its own subtree is complete.
            for (int i = order.Count - 1; i > 0; i--)
            {
                int frn = order[i], parent = result.Parent[frn];
                result.Files[parent] += result.Files[frn];
                result.Dirs[parent] += result.Dirs[frn] + 1;
                result.Total[parent] += result.Total[frn];
                result.OnDisk[parent] += result.OnDisk[frn];
            }
            result.Elapsed = watch.ElapsedMilliseconds;
            return result;
        }
    }
}
