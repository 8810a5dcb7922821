/*
 * Collects the Win32 interop used to query servers, shares, local group membership, domain join
 * state and domain controllers, together with path constants and option enums for account lookup.
 * The structs mirror native records that the netapi32 functions return in a buffer they allocate
 * themselves. A call's result is compared with NERR_Success before that buffer is read. The
 * entries are then read out and the buffer is released with NetApiBufferFree.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.DirectoryServices;

namespace FileAuthorityDesigner.Lib
{
    enum NetJoinStatus
    {
        NetSetupUnknownStatus = 0,
        NetSetupUnjoined,
        NetSetupWorkgroupName,
        NetSetupDomainName
    }
    static class NetNative
    {
        /// <summary>
        /// Net API functions return 0 on success and a nonzero error code otherwise, so each result
        /// is tested against this before its output buffer is touched.
        /// </summary>
        public const int NERR_Success = 0;
        public const int NO_ERROR = 0;
        /// <summary>
        /// Information levels: the number picks the structure the API fills (SERVER_INFO_101,
        /// LOCALGROUP_MEMBERS_INFO_2, LOCALGROUP_USERS_INFO_0, SHARE_INFO_1/2/502).
        /// </summary>
        public const int SERVER_INFO_LEVEL_101 = 101;
        public const int INFO_LEVEL_2 = 2;
        public const int LEVEL_0 = 0;
        public const int SHARE_INFO_LEVEL_1 = 1;
        public const int SHARE_INFO_LEVEL_502 = 502;
        /// <summary>
        /// Passed as prefMaxLen so the API allocates a buffer large enough for every entry in one
        /// call, instead of returning the data in pieces.
        /// </summary>
        public const uint MAX_PREFERRED_LENGTH = 0xFFFFFFFF;

        /// <summary>
        /// Base share types sit in the low bits of the type field, and the TEMPORARY and SPECIAL
        /// flags are OR-ed on top. Mask the value before comparing it with a base type: a special
        /// disk share reads 0x80000000, not 0x0.
        /// </summary>
        public const uint STYPE_DISKTREE = 0x0;
        public const uint STYPE_PRINTQ = 0x1;
        public const uint STYPE_DEVICE = 0x2;
        public const uint STYPE_IPC = 0x3;
        public const uint STYPE_TEMPORARY = 0x40000000;
        public const uint STYPE_SPECIAL = 0x80000000;

        /// <summary>
        /// Server role bits as reported in sv101_type, tested with a bitwise AND.
        /// </summary>
        public const uint SV_TYPE_DOMAIN_CTRL = 0x00000008;
        public const uint SV_TYPE_DOMAIN_BAKCTRL = 0x00000010;

        /// <summary>
        /// DsGetDcName flags: the first says the supplied domain name is a flat NetBIOS name, the
        /// second asks for DNS-form names in the result.
        /// </summary>
        public const uint DS_IS_FLAT_NAME = 0x00010000;
        public const uint DS_RETURN_DNS_NAME = 0x40000000;

        /// <summary>
        /// Sequential layout with the Unicode charset makes each string field marshal as a pointer
        /// to a wide string inside the native buffer. Field order and widths must match the native
        /// record exactly, or every later field is read at the wrong offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SERVER_INFO_101
        {
            public int sv101_platform_id;

            public string sv101_name;

            public int sv101_version_major;

            public int sv101_version_minor;

            public int sv101_type;

            public string sv101_comment;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHARE_INFO_1
        {
            public string shi1_netname;

            public uint shi1_type;

            public string shi1_remark;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHARE_INFO_2
        {
            public string shi2_netname;

            public uint shi2_type;

            public string shi2_remark;

            public uint shi2_permissions;

            public uint shi2_max_uses;

            public uint shi2_current_uses;

            public string shi2_path;

            public string shi2_passwd;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHARE_INFO_502
        {
            public string shi502_netname;

            public uint shi502_type;

            public string shi502_remark;

            public int shi502_permissions;

            public int shi502_max_uses;

            public int shi502_current_uses;

            public string shi502_path;

            /// <summary>
            /// Kept as raw pointers rather than strings. The security descriptor points into the
            /// same API buffer and is valid only until that buffer is freed.
            /// </summary>
            public IntPtr shi502_passwd;

            public int shi502_reserved;

            public IntPtr shi502_security_descriptor;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct LOCALGROUP_MEMBERS_INFO_2
        {
            /// <summary>
            /// Points to a SID inside the returned buffer, so it must be converted or copied before
            /// NetApiBufferFree is called.
            /// </summary>
            public IntPtr lgrmi2_sid;
            public int lgrmi2_sidusage;
            public string lgrmi2_domainandname;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct LOCALGROUP_USERS_INFO_0
        {
            public string lgrui0_name;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DOMAIN_CONTROLLER_INFO
        {
            public string DomainControllerName;

            public string DomainControllerAddress;

            public uint DomainControllerAddressType;

            public Guid DomainGuid;

            public string DomainName;

            public string DnsForestName;

            public uint Flags;

            public string DcSiteName;

            public string ClientSiteName;
        }

        /// <summary>
        /// Releases buffers allocated by the Net and DsGetDcName calls below; leaving one
        /// unreleased leaks unmanaged memory on every call.
        /// </summary>
        [DllImport("netapi32.dll", ExactSpelling = true)]
        public static extern int NetApiBufferFree(IntPtr buffer);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int NetServerGetInfo(string serverName, int level, out IntPtr buffer);

        /// <summary>
        /// The returned name buffer also belongs to the API and is freed with NetApiBufferFree.
        /// </summary>
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int NetGetJoinInformation(string server, out IntPtr nameBuffer, out NetJoinStatus status);

        /// <summary>
        /// resumeHandle starts at zero. entriesRead counts the records in this buffer and
        /// totalEntries those that exist, so a smaller entriesRead means further calls are needed.
        /// </summary>
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int NetShareEnum(string serverName, int level, out IntPtr buffer, uint prefMaxLen, out int entriesRead, out int totalEntries, ref int resumeHandle);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int NetShareGetInfo(string serverName, string netName, int level, out IntPtr buffer);

        /// <summary>
        /// remoteNameLength is counted in characters and is updated with the required size when the
        /// StringBuilder is too small.
        /// </summary>
        [DllImport("mpr.dll", EntryPoint = "WNetGetConnectionW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int WNetGetConnection(string localName, System.Text.StringBuilder remoteName, ref int remoteNameLength);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int NetLocalGroupGetMembers(string serverName, string localGroupName, int level, out IntPtr buffer, uint prefMaxLen, out int entriesRead, out int totalEntries, ref int resumeHandle);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int NetUserGetLocalGroups(string serverName, string userName, int level, int flags, out IntPtr buffer, uint prefMaxLen, out int entriesRead, out int totalEntries);

        /// <summary>
        /// An explicit W entry point with ExactSpelling binds the Unicode export directly.
        /// </summary>
        [DllImport("netapi32.dll", EntryPoint = "DsGetDcNameW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int DsGetDcName(string computerName, string domainName, IntPtr domainGuid, string siteName, uint flags, out IntPtr domainControllerInfo);
    }

    static class PathChars
    {
        /// <summary>
        /// Two backslashes open a UNC path such as \\server\share, while YEN and CHAR_YEN are the
        /// single separator in string and char form.
        /// </summary>
        public const string YENYEN = @"\\";
        public const string YEN = @"\";
        public const char CHAR_YEN = '\\';
    }

    enum SearchOpt_Match
    {
        Partial = 0,
        Forward = 1,
    }

    enum WinNTFind
    {
        SearchSID = 0,
        SearchDirect = 1,
        SearchLoop_Compare_UpperCase = 2,
    }

    enum AccountNameType
    {
        BUILTIN,
        NTAUTHORITY,
        NTSERVICE,
        SEARCH_WINNT_ThisPC,
        SEARCH_WINNT_NotThisPC,
        SEARCH_AD_ThisPCDomain,
        SEARCH_AD_NotThisPCDomain,
        WELLKNOWN,
        UNKNOWN,
        APPPKGAUTHORITY,
    }

    enum AccountPropertyLoad
    {
        Group_SID,
        Group_SID_Description,
        Group_SID_Description_Member,
    }

    enum LdapLoad
    {
        SetPropertiesToLoad_All = 0,
        SetLDAPPropertiesToLoad_NotUsed,
        SetLDAPPropertiesToLoad_UserDefine,
    }

}
