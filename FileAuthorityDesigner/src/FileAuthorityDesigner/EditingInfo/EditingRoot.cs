/*
 * The pending batch edits of a session: a tree whose first level is the volumes (C:, \\server, or
 * the "" before "/") and whose lower levels are one path component each.
 */
using System.IO;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner.EditingInfo
{
    public class EditingRoot
    {
        private EditingDirectoryInfo m_root = new EditingDirectoryInfo { Name = "" };

        public EditingDirectoryInfo Root
        {
            get { return m_root; }
            set
            {
                m_root = value ?? new EditingDirectoryInfo { Name = "" };
                m_root.Parent = null;
                m_root.Children = m_root.Children;
            }
        }

        /// <summary>
        /// The node of an item: the one in the tree, or else a new one that joins the tree only
        /// when it is edited (a lookup does not make the batch non-empty).
        /// </summary>
        public EditingFileInfo GetEditingFileInfo(IFileSystem fs, string path)
        {
            string[] names = EditingFileInfoExtensions.SplitPath(path);
            EditingDirectoryInfo current = m_root;
            for (int i = 0; i < names.Length; i++)
            {
                bool IsLast = (i == names.Length - 1);
                EditingFileInfo found = current.Children.Find(c => string.Compare(c.Name, names[i], true) == 0);
                if (found == null)
                {
                    found = IsLast && !fs.IsDirectory(path) ? new EditingFileInfo() : new EditingDirectoryInfo();
                    found.Name = names[i];
                    found.Parent = current;
                }
                if (IsLast)
                {
                    return found;
                }
                current = found as EditingDirectoryInfo;
                if (current == null)
                {
                    throw new DirectoryNotFoundException(path);
                }
            }
            return m_root;
        }
    }
}
