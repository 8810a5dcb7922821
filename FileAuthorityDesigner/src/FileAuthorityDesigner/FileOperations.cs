/*
 * Create folder, rename and delete from the file list's shortcut menu. On Windows deleted items
 * go to the Recycle Bin; elsewhere they are deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using Microsoft.VisualBasic.FileIO;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Offers three shortcut-menu file operations on the file list: create a folder, rename an item
    /// and delete items. Each one sends its file-system call through Run, which catches any
    /// exception, logs it, shows a warning and reports success as a bool. Rename gets the new name
    /// from a modal dialog that AskName builds in code. Delete asks for confirmation once for the
    /// whole selection, then handles each item on its own.
    /// </summary>
    internal static class FileOperations
    {
        /// <summary>
        /// Creates "New Folder" in the folder, numbered when the name is taken.
        /// </summary>
        public static void CreateFolder(IWin32Window owner, string strFolder)
        {
            // The base name comes from the message table. If "New Folder" and "New Folder (2)"
            // already exist, the loop stops at "New Folder (3)". A file with the same name also
            // counts as taken.
            string strName = Messages.Message(10504);
            string strPath = Path.Combine(strFolder, strName);
            for (int n = 2; Directory.Exists(strPath) || File.Exists(strPath); n++)
            {
                strPath = Path.Combine(strFolder, strName + " (" + n + ")");
            }
            Run(owner, () => Directory.CreateDirectory(strPath));
        }

        /// <summary>
        /// Asks for the new name and renames the item.
        /// </summary>
        public static void Rename(IWin32Window owner, string strPath, bool IsDirectory)
        {
            // The long-path prefix and trailing separators are removed so that GetFileName returns
            // the last component. For example, "C:\Data\x\" gives "x" rather than an empty string.
            string strFull = LongPath.RemovePrefix(strPath).TrimEnd('\\', '/');
            string strOld = Path.GetFileName(strFull);
            string strNew = AskName(owner, strOld);
            // AskName returns null on cancel. It trims the text, so an answer of "x " for an item
            // named "x" counts as unchanged and does nothing.
            if (string.IsNullOrEmpty(strNew) || strNew == strOld)
            {
                return;
            }
            // The explicit list applies the Windows rules on every platform, because the
            // platform's invalid-name list can be shorter. Any separator is rejected, so a rename
            // can never move the item to another folder.
            if (strNew.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || strNew.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) >= 0)
            {
                MessageDialog.Show(owner, Messages.Message(10508), Messages.Message(10505), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string strTarget = Path.Combine(Path.GetDirectoryName(strFull), strNew);
            Run(owner, () =>
            {
                if (IsDirectory) { Directory.Move(strFull, strTarget); } else { File.Move(strFull, strTarget); }
            });
        }

        /// <summary>
        /// Deletes the items (path, is folder) after asking; true when something was deleted.
        /// </summary>
        public static bool Delete(IWin32Window owner, List<KeyValuePair<string, bool>> targets)
        {
            // An empty selection returns false at once, without asking.
            if (targets.Count == 0 || MessageDialog.Show(owner, string.Format(Messages.Message(10509), targets.Count), Messages.Message(10506),
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                return false;
            }
            bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            bool IsDeleted = false;
            foreach (KeyValuePair<string, bool> target in targets)
            {
                string strPath = LongPath.RemovePrefix(target.Key).TrimEnd('\\', '/');
                // Every item is tried even after an earlier one fails, and each failure shows its
                // own warning. The method returns true when at least one item was deleted.
                IsDeleted |= Run(owner, () =>
                {
                    if (target.Value)
                    {
                        // Only Windows uses the Recycle Bin. Elsewhere a folder is deleted
                        // recursively and cannot be recovered.
                        if (IsWindows) { FileSystem.DeleteDirectory(strPath, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin); }
                        else { Directory.Delete(strPath, true); }
                    }
                    else
                    {
                        if (IsWindows) { FileSystem.DeleteFile(strPath, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin); }
                        else { File.Delete(strPath); }
                    }
                });
            }
            return IsDeleted;
        }

        /// <summary>
        /// Runs the action and returns true. On an exception it logs the error, shows the message
        /// with the exception text and returns false.
        /// </summary>
        private static bool Run(IWin32Window owner, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                FADLog.Error("FileOperations", ex);
                MessageDialog.Show(owner, Messages.Message(10510) + Environment.NewLine + ex.Message, Messages.Message(10506), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        private static string AskName(IWin32Window owner, string strName)
        {
            using (Form form = new Form())
            {
                TextBox box = new TextBox { Text = strName, Location = new System.Drawing.Point(12, 32), Width = 360 };
                Button ok = new Button { Text = Messages.Message(FADDefine.MESSAGE_0000001009_OK), DialogResult = DialogResult.OK, Location = new System.Drawing.Point(216, 64) };
                Button cancel = new Button { Text = Messages.Message(FADDefine.MESSAGE_0000000402_CANCEL), DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(297, 64) };
                form.Controls.Add(new Label { Text = Messages.Message(10507), Location = new System.Drawing.Point(12, 10), AutoSize = true });
                form.Controls.AddRange(new Control[] { box, ok, cancel });
                form.Text = Messages.Message(10505);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                form.ClientSize = new System.Drawing.Size(384, 100);
                UIStyle.ApplyToDialog(form, ok);
                // Returns the trimmed text on OK and null on cancel. The using block disposes of
                // the form either way.
                return form.ShowDialog(owner) == DialogResult.OK ? box.Text.Trim() : null;
            }
        }
    }
}
