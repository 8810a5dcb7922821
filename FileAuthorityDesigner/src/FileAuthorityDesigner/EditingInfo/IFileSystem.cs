/*
 * What the batch-edit model needs of the file system: items, their security and its rules. The
 * real file system implements it in EditingInfo.Adaptor.
 */
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Text;

namespace FileAuthorityDesigner.EditingInfo
{
    public interface IFileSystem
    {
        IFileSystemInfo GetCurrentFileSystemInfo(string path);
        IFileSystemSecurity CreateEmptySystemSecurity(string path);
        IFileSystemAccessRule CreateFileSystemAccessRule(object identity, FileSystemRights fileSystemRights, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType accessControlType);
        bool IsDirectory(string path);
        string[] GetFilesAndDirectories(string path);
    }

    /// <summary>
    /// One item: reads and writes its security.
    /// </summary>
    public interface IFileSystemInfo
    {
        IFileSystemSecurity GetAccessControl();
        void SetAccessControl(IFileSystemSecurity security);
    }

    public interface IFileSystemSecurity
    {
        bool AreAccessRulesProtected { get; }
        FileSystemSecurity Core { get; }
        IEnumerable<IFileSystemAccessRule> GetAccessRules();
        void SetAccessRuleProtection(bool isProtect, bool preserveInheritance);
        bool GetInheritance();
        void RemoveAccessRuleAll(IFileSystemAccessRule rule);
        void AddAccessRule(IFileSystemAccessRule rule);
        /// <summary>
        /// The changes made and the ones that failed, since ClearLogInfo.
        /// </summary>
        StringBuilder LogInfo { get; }
        int _nErrorCount { get; set; }
        void ClearLogInfo();
    }

    public interface IFileSystemAccessRule
    {
        object Core { get; }
        object Identity { get; }
        AccessControlType AccessControlType { get; }
        FileSystemRights FileSystemRights { get; }
        InheritanceFlags InheritanceFlags { get; }
        PropagationFlags PropagationFlags { get; }
        bool IsInherited { get; }
    }
}
