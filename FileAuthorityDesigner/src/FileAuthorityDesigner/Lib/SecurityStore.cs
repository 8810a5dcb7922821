/*
 * The one way the program reads and writes an item's security (owner and permissions): the
 * Windows calls, or off Windows the NTFS stand-in.
 */
using System.IO;
using System.Security.AccessControl;
using Ntfs;

namespace FileAuthorityDesigner.Lib
{
    internal static class SecurityStore
    {
        public static FileSystemSecurity Read(string path, bool isDirectory, AccessControlSections sections)
        {
            if (NtfsSecurity.Active)
            {
                return NtfsSecurity.Read(path, isDirectory);
            }
            return isDirectory ? new DirectoryInfo(path).GetAccessControl(sections) : new FileInfo(path).GetAccessControl(sections);
        }

        public static void Write(string path, bool isDirectory, FileSystemSecurity security)
        {
            if (NtfsSecurity.Active)
            {
                NtfsSecurity.Write(path, isDirectory, security);
            }
            else if (isDirectory)
            {
                new DirectoryInfo(path).SetAccessControl((DirectorySecurity)security);
            }
            else
            {
                new FileInfo(path).SetAccessControl((FileSecurity)security);
            }
        }
    }
}
