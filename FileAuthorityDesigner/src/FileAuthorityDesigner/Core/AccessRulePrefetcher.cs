/*
 * Loads the permission entries of the items of one folder on pool threads a few items ahead of
 * the report writer, which takes them in order.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner.Core
{
    internal class AccessRulePrefetcher
    {
        public class Loaded
        {
            public AccessRule accessRule;
            /// <summary>What loading threw; the entries are then as far as they were read.</summary>
            public Exception exception;
        }

        private readonly string[] m_paths;
        private readonly bool m_IsDirectory;
        private readonly FileSystemInfo[] m_infos;
        private readonly Task<Loaded>[] m_loads;

        /// <summary>
        /// loads: those already started by the folder listing (may be null or shorter).
        /// </summary>
        public AccessRulePrefetcher(string[] paths, bool IsDirectory, FileSystemInfo[] infos, Task<Loaded>[] loads)
        {
            m_paths = paths;
            m_IsDirectory = IsDirectory;
            m_infos = infos;
            m_loads = new Task<Loaded>[paths.Length];
            if (loads != null)
            {
                Array.Copy(loads, m_loads, Math.Min(loads.Length, m_loads.Length));
            }
        }

        public Loaded Take(int nIndex)
        {
            for (int i = nIndex; i < m_loads.Length && i <= nIndex + FolderListPrefetcher.LOOKAHEAD; i++)
            {
                if (m_loads[i] == null)
                {
                    string path = m_paths[i];
                    FileSystemInfo info = m_infos[i];
                    m_loads[i] = Task.Run(() => Load(path, m_IsDirectory, info));
                }
            }
            Loaded loaded = m_loads[nIndex].Result;
            m_loads[nIndex] = null;
            return loaded;
        }

        internal static Loaded Load(string path, bool IsDirectory, FileSystemInfo info)
        {
            Loaded loaded = new Loaded();
            loaded.accessRule = new AccessRule(LongPath.GetFullPathFix(path, IsDirectory), IsDirectory);
            loaded.accessRule.SetFileSystemInfo(info);
            try
            {
                loaded.accessRule.ForceLoad_AccessControl();
                loaded.accessRule.ForceLoad_FileInfo();
            }
            catch (Exception ex)
            {
                loaded.exception = ex;
            }
            return loaded;
        }
    }
}
