/*
 * Applies the pending batch edits to the items: folders before what is below them, each item
 * written once; a replace then resets every item below the folder to inherit only. A failure is
 * reported through the log callback and the rest goes on.
 */
using System;
using System.Linq;
using System.Security.AccessControl;

namespace FileAuthorityDesigner.EditingInfo
{
    /// <summary>
    /// Walks the pending-edit tree and applies it to disk. For each child, in list order, its own
    /// edits are written first. Then, if it is a folder marked for replace, every item below it on
    /// disk is reset. Then its recorded children are visited. Since the replace runs before the
    /// recorded children, any edits recorded below after the replace are applied on top of it.
    /// Write does a read-change-write for each item and catches every exception, so one failure is
    /// logged and the walk goes on.
    /// </summary>
    public static class BatchExecutor
    {
        public static void Execute(IFileSystem fs, EditingDirectoryInfo root, Action<string> logout)
        {
            // The children are walked from a copy of the list.
            foreach (EditingFileInfo child in root.Children.ToList())
            {
                // A folder marked only for replace also counts as edited, but Apply then finds
                // nothing to write and returns.
                if (child.IsEdited)
                {
                    Apply(fs, child, logout);
                }
                EditingDirectoryInfo dir = child as EditingDirectoryInfo;
                if (dir != null)
                {
                    if (dir.IsExecuteReplace)
                    {
                        ReplaceBelow(fs, dir.GetFullPath(), logout);
                    }
                    Execute(fs, dir, logout);
                }
            }
        }

        private static void Apply(IFileSystem fs, EditingFileInfo info, Action<string> logout)
        {
            string path = info.GetFullPath();
            if (!info.IsRulesEdited && !info.Inherited.HasValue)
            {
                return;
            }
            Write(fs, path, logout, security =>
            {
                if (info.Inherited.HasValue)
                {
                    // Protection is the opposite of Inherited: true means inherit, so protection
                    // is off. Preserve is false, because copying inherited rules was already done
                    // into AccessRules when inheritance was removed.
                    security.SetAccessRuleProtection(!info.Inherited.Value, false);
                }
                if (info.IsRulesEdited)
                {
                    // The item's current explicit rules are removed first, so that AccessRules
                    // becomes its complete explicit set.
                    RemoveOwnRules(fs, security);
                    foreach (EditingAccessRule rule in info.AccessRules)
                    {
                        // Each stored rule is rebuilt through fs from its saved identity, rights,
                        // flags and type.
                        security.AddAccessRule(fs.CreateFileSystemAccessRule(rule.Identity, rule.FileSystemRights, rule.InheritanceFlags, rule.PropagationFlags, rule.AccessControlType));
                    }
                }
            });
        }

        private static void ReplaceBelow(IFileSystem fs, string folder, Action<string> logout)
        {
            string[] paths;
            try
            {
                // If the folder cannot be listed, nothing below it is reset and the failure goes
                // to both logs.
                paths = fs.GetFilesAndDirectories(folder);
            }
            catch (Exception e)
            {
                // A folder that cannot be listed (gone since) is reported as an item is by Write.
                FADLog.Error(folder, e);
                logout(folder + Environment.NewLine + e.Message);
                return;
            }
            foreach (string path in paths)
            {
                Write(fs, path, logout, security =>
                {
                    // This is the same reset as for a replaced item: inheritance on and explicit
                    // rules removed.
                    security.SetAccessRuleProtection(false, false);
                    RemoveOwnRules(fs, security);
                });
                // A folder's own security is reset before its contents are visited.
                if (fs.IsDirectory(path))
                {
                    ReplaceBelow(fs, path, logout);
                }
            }
        }

        private static void RemoveOwnRules(IFileSystem fs, IFileSystemSecurity security)
        {
            // The explicit rules are taken by SID from the framework object, and each is removed
            // through a rule built by fs.
            foreach (FileSystemAccessRule rule in EditingAccessRule.OwnRules(security.Core))
            {
                security.RemoveAccessRuleAll(fs.CreateFileSystemAccessRule(rule.IdentityReference, rule.FileSystemRights, rule.InheritanceFlags, rule.PropagationFlags, rule.AccessControlType));
            }
        }

        private static void Write(IFileSystem fs, string path, Action<string> logout, Action<IFileSystemSecurity> change)
        {
            try
            {
                IFileSystemInfo item = fs.GetCurrentFileSystemInfo(path);
                IFileSystemSecurity security = item.GetAccessControl();
                // The log is cleared before the change, so LogInfo and _nErrorCount describe only
                // this item.
                security.ClearLogInfo();
                change(security);
                item.SetAccessControl(security);
                // Errors that the security object recorded without throwing are reported too, and
                // the walk goes on.
                if (security._nErrorCount > 0)
                {
                    logout(path + Environment.NewLine + security.LogInfo);
                }
            }
            catch (Exception e)
            {
                // Each report starts with the path on its own line, followed by the message.
                FADLog.Error(path, e);
                logout(path + Environment.NewLine + e.Message);
            }
        }
    }
}
