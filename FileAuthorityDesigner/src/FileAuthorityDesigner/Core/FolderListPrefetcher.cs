/*
 * Lists folders (subfolders, and files when they are output) on pool threads ahead of the report
 * writer, which takes the listings in its depth-first order; with rights output, the entries of
 * the first items of each listing start loading too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace FileAuthorityDesigner.Core
{
    /// <summary>
    /// Start queues a listing task for each folder path. Take removes that task and waits on it, so
    /// each listing is handed out once. A folder that was never started is listed on the calling
    /// thread.
    /// </summary>
    internal class FolderListPrefetcher
    {
        /// <summary>How many items ahead listings and entries are loaded.</summary>
        public const int LOOKAHEAD = 8;

        /// <summary>
        /// The arrays start empty, so a listing that failed still yields zero items, and its error
        /// is kept separately for folders and for files. The load arrays stay null unless rights
        /// are output.
        /// </summary>
        public class Listing
        {
            public FileInfo[] files = new FileInfo[0];
            public Exception filesException;
            public DirectoryInfo[] directories = new DirectoryInfo[0];
            public Exception directoriesException;
            public Task<AccessRulePrefetcher.Loaded>[] fileLoads;
            public Task<AccessRulePrefetcher.Loaded>[] directoryLoads;
        }

        private readonly bool m_IsFiles;
        private readonly bool m_IsRules;
        /// <summary>
        /// Keys are the exact path strings, with the default case-sensitive comparer. Every access
        /// is made under the lock because Start and Take can run on different threads.
        /// </summary>
        private readonly Dictionary<string, Task<Listing>> m_started = new Dictionary<string, Task<Listing>>();

        public FolderListPrefetcher(bool IsFiles, bool IsRules)
        {
            m_IsFiles = IsFiles;
            m_IsRules = IsRules;
        }

        public void Start(string strFolder)
        {
            lock (m_started)
            {
                // A repeated Start before Take is ignored; a Start after Take lists the folder
                // again.
                if (!m_started.ContainsKey(strFolder))
                {
                    m_started[strFolder] = Task.Run(() => List(strFolder));
                }
            }
        }

        /// <summary>
        /// The folder's listing, started earlier or made now.
        /// </summary>
        public Listing Take(string strFolder)
        {
            Task<Listing> started;
            lock (m_started)
            {
                if (m_started.TryGetValue(strFolder, out started))
                {
                    m_started.Remove(strFolder);
                }
            }
            // List catches listing errors itself, so they reach the caller inside the Listing.
            return started != null ? started.Result : List(strFolder);
        }

        private Listing List(string strFolder)
        {
            Listing listing = new Listing();
            DirectoryInfo folder = new DirectoryInfo(strFolder);
            try
            {
                // Subfolders are always listed; files are listed only when m_IsFiles is set,
                // otherwise files stays empty and fileLoads ends up an empty array.
                listing.directories = folder.GetDirectories();
            }
            catch (Exception ex)
            {
                listing.directoriesException = ex;
            }
            if (m_IsFiles)
            {
                try
                {
                    listing.files = folder.GetFiles();
                }
                catch (Exception ex)
                {
                    listing.filesException = ex;
                }
            }
            if (m_IsRules)
            {
                listing.fileLoads = StartLoads(strFolder, listing.files, false);
                listing.directoryLoads = StartLoads(strFolder, listing.directories, true);
            }
            return listing;
        }

        private static Task<AccessRulePrefetcher.Loaded>[] StartLoads(string strFolder, FileSystemInfo[] items, bool IsDirectory)
        {
            // Only the first LOOKAHEAD items start loading. With 20 files, 8 loads start here, and
            // AccessRulePrefetcher.Take starts the rest as the writer moves forward.
            return items.Take(LOOKAHEAD).Select(item =>
            {
                string path = Path.Combine(strFolder, item.Name);
                return Task.Run(() => AccessRulePrefetcher.Load(path, IsDirectory, item));
            }).ToArray();
        }
    }
}
