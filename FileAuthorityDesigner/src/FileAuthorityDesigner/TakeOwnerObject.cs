/*
 * Take ownership: makes an account the owner of an item and, on request, of everything below it.
 * On Windows the take-ownership and restore privileges are enabled for it first.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// TakeOwnerFiles resolves the account to a SID once, enables the two privileges on Windows,
    /// and then hands the path to SetOwner. SetOwner walks any folder tree depth-first and records
    /// whether every item succeeded.
    /// </summary>
    internal static class TakeOwnerObject
    {
        /// <summary>
        /// False when an item could not be changed (logged); the others are still changed.
        /// </summary>
        public static bool TakeOwnerFiles(string strFullPath, string strDomain, string strAccount, bool IsRecursive)
        {
            // The domain and account are joined as "domain\account". This runs outside any try, so
            // a failure to resolve the name reaches the caller instead of being logged.
            SecurityIdentifier owner = SidNameCache.ToSid(strDomain + "\\" + strAccount);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // The privileges are enabled for the whole process before the first change, and
                // whether enabling worked is not checked.
                EnablePrivilege("SeTakeOwnershipPrivilege");
                EnablePrivilege("SeRestorePrivilege");
            }
            // A path that is not an existing directory, including a missing one, is treated as a
            // file.
            return SetOwner(strFullPath, Directory.Exists(strFullPath), owner, IsRecursive);
        }

        private static bool SetOwner(string strPath, bool IsDirectory, SecurityIdentifier owner, bool IsRecursive)
        {
            bool IsSuccess = true;
            try
            {
                // Only the owner section is read; the new owner is set on it and written back.
                FileSystemSecurity security = SecurityStore.Read(strPath, IsDirectory, AccessControlSections.Owner);
                security.SetOwner(owner);
                SecurityStore.Write(strPath, IsDirectory, security);
            }
            catch (Exception ex)
            {
                // A failure on this item is logged, and its children are still visited.
                FADLog.Error(strPath, ex);
                IsSuccess = false;
            }
            // Children are visited even when the folder's own owner could not be set.
            if (IsDirectory && IsRecursive)
            {
                try
                {
                    // Folders come before files. The & operator does not short-circuit, so every
                    // child is processed after a failure, and one false keeps the result false.
                    foreach (string strChild in Directory.GetDirectories(strPath))
                    {
                        IsSuccess &= SetOwner(strChild, true, owner, true);
                    }
                    foreach (string strChild in Directory.GetFiles(strPath))
                    {
                        IsSuccess &= SetOwner(strChild, false, owner, true);
                    }
                }
                catch (Exception ex)
                {
                    // A failed listing stops the remaining children of this folder only, and the
                    // failure is logged against the folder.
                    FADLog.Error(strPath, ex);
                    IsSuccess = false;
                }
            }
            return IsSuccess;
        }

        #region Windows privileges
        private const uint TOKEN_ADJUST_PRIVILEGES = 0x20;
        private const uint TOKEN_QUERY = 0x8;
        private const uint SE_PRIVILEGE_ENABLED = 0x2;

        // The LUID follows the count directly (4-byte packing, as in winnt.h).
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TOKEN_PRIVILEGES
        {
            /// <summary>
            /// Holds exactly one privilege entry; the count must stay 1 to match the single LUID
            /// and attributes pair.
            /// </summary>
            public uint PrivilegeCount;
            public long Luid;
            public uint Attributes;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr process, uint access, out IntPtr token);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupPrivilegeValue(string system, string name, out long luid);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(IntPtr token, bool disableAll, ref TOKEN_PRIVILEGES state, uint length, IntPtr previous, IntPtr returnLength);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// A privilege the account does not hold stays off; setting the owner then fails for items
        /// the account may not take.
        /// </summary>
        private static void EnablePrivilege(string strName)
        {
            IntPtr token;
            // If the token cannot be opened, the privilege stays off silently and later owner
            // changes may fail.
            if (!OpenProcessToken(System.Diagnostics.Process.GetCurrentProcess().Handle, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out token))
            {
                return;
            }
            try
            {
                TOKEN_PRIVILEGES privileges = new TOKEN_PRIVILEGES { PrivilegeCount = 1, Attributes = SE_PRIVILEGE_ENABLED };
                // A null system name looks the privilege up on the local computer; an unknown name
                // skips the adjustment.
                if (LookupPrivilegeValue(null, strName, out privileges.Luid))
                {
                    // No previous state is requested, so the buffer length is 0.
                    AdjustTokenPrivileges(token, false, ref privileges, 0, IntPtr.Zero, IntPtr.Zero);
                }
            }
            finally
            {
                // The token handle is closed even when the lookup or adjustment fails.
                CloseHandle(token);
            }
        }
        #endregion
    }
}
