/*
 * The real file system's items and rules behind the batch-edit interfaces; security is read and
 * written through SecurityStore.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner.EditingInfo.Adaptor
{
    /// <summary>
    /// Wraps the framework's rule and security objects for the batch-edit interfaces.
    /// RealFileSystemAccessRule forwards every rights, flags and inheritance property to the
    /// wrapped FileSystemAccessRule and keeps only Identity separate. RealFileInfo reads and writes
    /// one path's security through SecurityStore. RealDirectoryInfo differs only in making
    /// IsDirectory true, so the same calls open the path as a folder.
    /// </summary>
    public class RealFileSystemAccessRule : IFileSystemAccessRule
    {
        private readonly FileSystemAccessRule m_core;

        /// <summary>
        /// Without a separate identity, the rule is shown under its own IdentityReference.
        /// </summary>
        public RealFileSystemAccessRule(FileSystemAccessRule core) : this(core, core.IdentityReference)
        {
        }

        /// <summary>
        /// A rule shown under one identity (an account name) and kept under another (its SID).
        /// </summary>
        public RealFileSystemAccessRule(FileSystemAccessRule core, IdentityReference identity)
        {
            m_core = core;
            Identity = identity;
        }

        /// <summary>
        /// The wrapped rule is exposed untyped, so callers cast it back when they need the
        /// framework object.
        /// </summary>
        public object Core { get { return m_core; } }
        public object Identity { get; private set; }
        public AccessControlType AccessControlType { get { return m_core.AccessControlType; } }
        public FileSystemRights FileSystemRights { get { return m_core.FileSystemRights; } }
        public InheritanceFlags InheritanceFlags { get { return m_core.InheritanceFlags; } }
        public PropagationFlags PropagationFlags { get { return m_core.PropagationFlags; } }
        public bool IsInherited { get { return m_core.IsInherited; } }
    }

    class RealFileInfo : IFileSystemInfo
    {
        private readonly string m_path;

        public RealFileInfo(string path)
        {
            m_path = path;
        }

        /// <summary>
        /// The subclass overrides this, so one Read/Write path serves both files and folders.
        /// </summary>
        protected virtual bool IsDirectory { get { return false; } }

        public IFileSystemSecurity GetAccessControl()
        {
            // The access rules and the owner are both read, and the result is wrapped for the edit
            // code.
            return new RealFileSystemSecurity(SecurityStore.Read(m_path, IsDirectory, AccessControlSections.Access | AccessControlSections.Owner));
        }

        public void SetAccessControl(IFileSystemSecurity security)
        {
            // What is written is the framework security object held inside the wrapper, not the
            // wrapper itself.
            SecurityStore.Write(m_path, IsDirectory, security.Core);
        }
    }

    class RealDirectoryInfo : RealFileInfo
    {
        public RealDirectoryInfo(string path) : base(path)
        {
        }

        protected override bool IsDirectory { get { return true; } }
    }
}
