/*
 * Shared folders: which server a path lives on (UNC paths and mapped drives), the shares of a
 * server, the local folder behind a share and a share's own permissions, through the Windows
 * network management calls declared in NetNative.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace FileAuthorityDesigner.Lib
{
    internal enum AceType
    {
        Allow,
        Deny,
    }

    /// <summary>
    /// One entry of a share's permissions.
    /// </summary>
    internal struct ShareAce
    {
        public string Name;
        public AceType aceType;
        public FileSystemRights fileSystemRights;
    }

    internal static class NetShares
    {
        /// <summary>
        /// Where a path is shared from: \\FS01\Data\Sales gives server FS01, share Data, share
        /// path \\FS01\Data; a drive mapped to \\FS01\Data gives the same, and NetFullPath is the
        /// UNC form of the whole path. A local path keeps this machine as server and no share.
        /// </summary>
        public struct SharePath
        {
            public string ServerName;
            public string NetName;
            public string NetPath;
            public string NetFullPath;
        }

        public struct ShareInfo
        {
            public string Name;
            /// <summary>
            /// A plain disk share: printers, devices, IPC$ and the administrative shares are not.
            /// </summary>
            public bool IsDisk;
        }

        public static SharePath GetSharePath(string fullPath)
        {
            fullPath = LongPath.RemovePrefix(fullPath);
            SharePath sharePath;
            sharePath.ServerName = AccountDirectory.ThisPCMachineName;
            sharePath.NetName = "";
            sharePath.NetPath = "";
            sharePath.NetFullPath = fullPath;
            if (fullPath.Length >= 2 && fullPath[1] == ':')
            {
                // A mapped drive: Z:\Sales on \\FS01\Data becomes \\FS01\Data\Sales.
                StringBuilder remote = new StringBuilder(1024);
                int length = remote.Capacity;
                if (NetNative.WNetGetConnection(fullPath.Substring(0, 2), remote, ref length) == NetNative.NO_ERROR)
                {
                    sharePath.NetFullPath = remote.ToString().TrimEnd(PathChars.CHAR_YEN) + fullPath.Substring(2);
                }
            }
            if (sharePath.NetFullPath.StartsWith(PathChars.YENYEN))
            {
                string[] parts = sharePath.NetFullPath.Substring(PathChars.YENYEN.Length).Split(PathChars.CHAR_YEN);
                sharePath.ServerName = parts[0];
                sharePath.NetName = parts.Length > 1 ? parts[1] : "";
                sharePath.NetPath = PathChars.YENYEN + parts[0] + (parts.Length > 1 ? PathChars.YEN + parts[1] : "");
            }
            return sharePath;
        }

        public static string GetServerName(string fullPath)
        {
            return GetSharePath(fullPath).ServerName;
        }

        /// <summary>
        /// True for a path on this machine, whether written locally or as \\THISPC\share.
        /// </summary>
        public static bool IsThisPC(string fullPath)
        {
            return string.Compare(GetServerName(fullPath), AccountDirectory.ThisPCMachineName, true) == 0;
        }

        /// <summary>
        /// True for a folder that is itself a share: \\FS01\Data, or a local folder shared by
        /// this machine.
        /// </summary>
        public static bool IsRootShareFolder(bool IsDirectory, string fullPath)
        {
            if (IsDirectory == false)
            {
                return false;
            }
            string path = fullPath.TrimEnd(PathChars.CHAR_YEN);
            if (path.StartsWith(PathChars.YENYEN))
            {
                return path.Substring(PathChars.YENYEN.Length).Split(PathChars.CHAR_YEN).Length == 2;
            }
            Hashtable shares = ShareFolder.GetThisPC_Shares_Cache();
            if (shares != null)
            {
                foreach (string localPath in shares.Values)
                {
                    if (string.Compare(localPath.TrimEnd(PathChars.CHAR_YEN), path, true) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The shares of a server; null when they cannot be read.
        /// </summary>
        public static ShareInfo[] Enum(string serverName)
        {
            IntPtr buffer = IntPtr.Zero;
            try
            {
                int entriesRead, totalEntries, resumeHandle = 0;
                if (NetNative.NetShareEnum(serverName, NetNative.SHARE_INFO_LEVEL_1, out buffer, NetNative.MAX_PREFERRED_LENGTH, out entriesRead, out totalEntries, ref resumeHandle) != NetNative.NO_ERROR)
                {
                    return null;
                }
                ShareInfo[] shares = new ShareInfo[entriesRead];
                int size = Marshal.SizeOf(typeof(NetNative.SHARE_INFO_1));
                for (int i = 0; i < entriesRead; i++)
                {
                    NetNative.SHARE_INFO_1 info = (NetNative.SHARE_INFO_1)Marshal.PtrToStructure((IntPtr)((long)buffer + (long)size * i), typeof(NetNative.SHARE_INFO_1));
                    shares[i].Name = info.shi1_netname;
                    shares[i].IsDisk = (info.shi1_type == NetNative.STYPE_DISKTREE);
                }
                return shares;
            }
            finally
            {
                if (buffer != IntPtr.Zero) { NetNative.NetApiBufferFree(buffer); }
            }
        }

        /// <summary>
        /// The local folder a share of the server stands for; null when it cannot be read.
        /// </summary>
        public static string GetLocalPath(string serverName, string netName)
        {
            IntPtr buffer = IntPtr.Zero;
            try
            {
                if (NetNative.NetShareGetInfo(serverName, netName, NetNative.INFO_LEVEL_2, out buffer) != NetNative.NO_ERROR)
                {
                    return null;
                }
                return ((NetNative.SHARE_INFO_2)Marshal.PtrToStructure(buffer, typeof(NetNative.SHARE_INFO_2))).shi2_path;
            }
            finally
            {
                if (buffer != IntPtr.Zero) { NetNative.NetApiBufferFree(buffer); }
            }
        }

        /// <summary>
        /// The share's permissions with account names; null when they cannot be read.
        /// </summary>
        public static ShareAce[] GetDacl(string serverName, string netName)
        {
            IntPtr buffer = IntPtr.Zero;
            try
            {
                if (NetNative.NetShareGetInfo(serverName, netName, NetNative.SHARE_INFO_LEVEL_502, out buffer) != NetNative.NO_ERROR)
                {
                    return null;
                }
                IntPtr sd = ((NetNative.SHARE_INFO_502)Marshal.PtrToStructure(buffer, typeof(NetNative.SHARE_INFO_502))).shi502_security_descriptor;
                if (sd == IntPtr.Zero)
                {
                    return null;
                }
                RawAcl dacl = new RawSecurityDescriptor(CopySecurityDescriptor(sd), 0).DiscretionaryAcl;
                if (dacl == null)
                {
                    return null;
                }
                List<ShareAce> aces = new List<ShareAce>();
                foreach (GenericAce genericAce in dacl)
                {
                    CommonAce ace = genericAce as CommonAce;
                    if (ace == null) { continue; }
                    ShareAce shareAce;
                    shareAce.Name = SidNameCache.Translate(ace.SecurityIdentifier).ToString();
                    shareAce.aceType = ace.AceQualifier == AceQualifier.AccessAllowed ? AceType.Allow : AceType.Deny;
                    shareAce.fileSystemRights = (FileSystemRights)ace.AccessMask;
                    aces.Add(shareAce);
                }
                return aces.ToArray();
            }
            finally
            {
                if (buffer != IntPtr.Zero) { NetNative.NetApiBufferFree(buffer); }
            }
        }

        /// <summary>
        /// Copies a self-relative security descriptor out of the API buffer: its length is the end
        /// of the farthest of owner, group, SACL and DACL behind the 20-byte header.
        /// </summary>
        private static byte[] CopySecurityDescriptor(IntPtr sd)
        {
            int length = 20;
            for (int i = 0; i < 4; i++)
            {
                int offset = Marshal.ReadInt32(sd, 4 + 4 * i);
                if (offset == 0) { continue; }
                int size = i < 2 ? 8 + 4 * Marshal.ReadByte(sd, offset + 1) : (ushort)Marshal.ReadInt16(sd, offset + 2);
                length = Math.Max(length, offset + size);
            }
            byte[] bytes = new byte[length];
            Marshal.Copy(sd, bytes, 0, length);
            return bytes;
        }
    }
}
