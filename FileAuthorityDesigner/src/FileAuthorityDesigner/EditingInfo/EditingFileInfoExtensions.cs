/*
 * Paths of the batch-edit tree: an item's full path from its node, a folder's node from a path of
 * the folder tree (whose captions put the volume under other nodes, so it is found by its end).
 */
using System.IO;
using System.Linq;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner.EditingInfo
{
    public static class EditingFileInfoExtensions
    {
        private static readonly char[] s_separators = Path.DirectorySeparatorChar == '\\' ? new[] { '\\', '/' } : new[] { '/' };

        /// <summary>
        /// C:\Data\x → C:, Data, x; \\srv\share\x → \\srv, share, x; /srv/x → "", srv, x.
        /// </summary>
        internal static string[] SplitPath(string path)
        {
            path = LongPath.RemovePrefix(path);
            string trimmed = path.TrimEnd(s_separators);
            path = trimmed.Length == 0 ? path.Substring(0, 1) : trimmed;
            if (path.StartsWith(@"\\"))
            {
                string[] parts = path.Substring(2).Split(s_separators);
                parts[0] = @"\\" + parts[0];
                return parts;
            }
            return path == "/" ? new[] { "" } : path.Split(s_separators);
        }

        public static string GetFullPath(this EditingFileInfo info)
        {
            string path = info.Name;
            for (EditingDirectoryInfo parent = info.Parent; parent != null && parent.Parent != null; parent = parent.Parent)
            {
                path = parent.Name + Path.DirectorySeparatorChar + path;
            }
            return path.Length == 0 ? Path.DirectorySeparatorChar.ToString() : path;
        }

        /// <summary>
        /// The folder whose full path ends the (lower-case) tree path, the longest such; null if
        /// none.
        /// </summary>
        public static EditingDirectoryInfo Find(this EditingDirectoryInfo root, string lowerTreePath)
        {
            EditingDirectoryInfo best = null;
            int bestLength = -1;
            foreach (EditingDirectoryInfo dir in root.Children.OfType<EditingDirectoryInfo>())
            {
                string full = dir.GetFullPath().ToLower();
                if (full.Length > bestLength && lowerTreePath.EndsWith(full)
                    && (full.Length == lowerTreePath.Length || s_separators.Contains(lowerTreePath[lowerTreePath.Length - full.Length - 1]) || s_separators.Contains(full[0])))
                {
                    best = dir;
                    bestLength = full.Length;
                }
                EditingDirectoryInfo below = dir.Find(lowerTreePath);
                if (below != null && below.GetFullPath().Length > bestLength)
                {
                    best = below;
                    bestLength = below.GetFullPath().Length;
                }
            }
            return best;
        }
    }
}
