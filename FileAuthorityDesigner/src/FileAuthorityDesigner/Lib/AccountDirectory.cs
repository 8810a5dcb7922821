/*
 * Resolves account names to directory entries and their properties, either through LDAP queries
 * against Active Directory or through WinNT binding to a machine's local accounts, and turns
 * samAccountType and groupType codes into readable text. A domain lookup runs from the account
 * name through GetDnsDomainName and GetLdapPath to an LDAP search, while local lookups go through
 * GetWinNTRoot and FindOneWinNT; GetPropertyByAccount picks the route from the account name type.
 * Intermediate results live in static tables shared by all threads: naming contexts, DNS names,
 * WinNT roots, unreachable servers and LDAP paths, credentials and fetched properties.
 * SetLdapCredentials empties all of them, so it should run before lookups that rely on the new
 * credentials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.VisualBasic;
using System.IO.Compression;
using System.ComponentModel;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using WinNT;

namespace FileAuthorityDesigner.Lib
{
    internal static class AccountDirectory
    {
        /// <summary>
        /// Sign-in details for one DNS domain; SetLdapCredentials stores a copy keyed by the
        /// lower-cased domain name and TryGetLdapCredential hands it back.
        /// </summary>
        internal struct LdapCredential
        {
            public string DnsDomainName;
            public string UserName;
            public string Password;
        }

        // LDAP ディレクトリサービスとドメイン アカウントを検索するための情報
        public const string LDAP_PREFIX = "LDAP://";
        /// <summary>
        /// Distinguished-name component prefixes used when building and parsing LDAP paths such as
        /// OU=Sales,DC=corp,DC=example,DC=com.
        /// </summary>
        public const string CNEQ = "CN=";
        public const string OUEQ = "OU=";
        public const string DCEQ = "DC=";
        public const string COMMA = ",";
        public const string NTACCOUNT_DOMAIN_USERS = "Domain Users";
        /// <summary>
        /// Attribute names requested from Active Directory; the s_propertiesGroup_* arrays below
        /// are built from them.
        /// </summary>
        public const string AD_PROPERTY_OBJECTSID = "objectsid";
        public const string AD_PROPERTY_MEMBER = "member";
        public const string AD_PROPERTY_MEMBEROF = "memberof";
        public const string AD_PROPERTY_SAMACCOUNTTYPE = "samaccounttype";
        public const string AD_PROPERTY_GROUPTYPE = "groupType";
        public const string AD_PROPERTY_SAMACCOUNTNAME = "samaccountname";
        public const string AD_PROPERTY_NAME = "name";
        public const string AD_PROPERTY_DESCRIPTION = "Description";

        /// <summary>
        /// Property names read from WinNT directory entries; objectSid is read as a byte array in
        /// FindOneWinNT.
        /// </summary>
        public const string NT_PROPERTY_OBJECTSID = "objectSid";
        public const string NT_PROPERTY_DESCRIPTION = "Description";
        public const string NT_PROPERTY_FULLNAME = "FullName";

        // ローカルコンピューター(L3の親)の情報
        private static string s_thisPCMachineName;
        /// <summary>
        /// Filled by the ThisPC properties on first read; not guarded by a lock, but every thread
        /// would compute the same value from Environment.
        /// </summary>
        private static string s_thisPCDomainName;

        // Ldap各種情報
        private static readonly object s_lock = new object();
        /// <summary>
        /// Guarded by s_lock together with the next four tables; caches the DC= naming context per
        /// DNS domain name, where the empty key stands for this computer's own domain as read from
        /// RootDSE.
        /// </summary>
        private static readonly Hashtable s_dnDcFromDnsDomainName = new Hashtable();
        /// <summary>
        /// Maps a NetBIOS prefix of an account name to its DNS domain name, filled by
        /// GetDnsDomainName.
        /// </summary>
        private static readonly Hashtable s_dnsDomainNameFromNetBios = new Hashtable();
        /// <summary>
        /// Maps a server name to its WinNT container path as found by GetWinNTRoot.
        /// </summary>
        private static readonly Hashtable s_winNTRoot = new Hashtable();
        /// <summary>
        /// Servers whose WinNT root could not be found; GetWinNTRoot skips the directory query for
        /// them and throws instead. Only the keys are used.
        /// </summary>
        private static readonly Dictionary<string, string> s_winNTRootFailed = new Dictionary<string, string>();
        /// <summary>
        /// Holds LdapCredential values keyed by lower-cased DNS domain name.
        /// </summary>
        private static readonly Hashtable s_ldapCredentials = new Hashtable();
        /// <summary>
        /// Attribute sets returned by GetLdapProperties for each AccountPropertyLoad level; each
        /// array is shared by all callers, so its contents must not be changed.
        /// </summary>
        private static readonly string[] s_propertiesGroup_SID = new string[]
        {
            AD_PROPERTY_SAMACCOUNTNAME,
            AD_PROPERTY_NAME,
            AD_PROPERTY_SAMACCOUNTTYPE,
            AD_PROPERTY_GROUPTYPE,
            AD_PROPERTY_OBJECTSID
        };
        private static readonly string[] s_propertiesGroup_SID_Description = new string[]
        {
            AD_PROPERTY_SAMACCOUNTNAME,
            AD_PROPERTY_NAME,
            AD_PROPERTY_SAMACCOUNTTYPE,
            AD_PROPERTY_GROUPTYPE,
            AD_PROPERTY_OBJECTSID,
            AD_PROPERTY_DESCRIPTION
        };
        private static readonly string[] s_propertiesGroup_SID_Description_Member = new string[]
        {
            AD_PROPERTY_SAMACCOUNTNAME,
            AD_PROPERTY_NAME,
            AD_PROPERTY_SAMACCOUNTTYPE,
            AD_PROPERTY_GROUPTYPE,
            AD_PROPERTY_OBJECTSID,
            AD_PROPERTY_DESCRIPTION,
            AD_PROPERTY_MEMBEROF,
            AD_PROPERTY_MEMBER
        };
        /// <summary>
        /// LDAP paths whose search threw a COMException; GetPropertyByAccount skips them until
        /// ClearFailedLdap or SetLdapCredentials empties the set. Comparison ignores case, so paths
        /// differing only in letter case count as one entry.
        /// </summary>
        private static readonly HashSet<string> s_failedLdapPath = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // DN/アカウントごとの取得結果キャッシュ
        private static readonly Hashtable s_propertyByDN = new Hashtable();
        /// <summary>
        /// Each property cache has its own lock, held for the whole directory query in the Cached
        /// methods, so one slow lookup makes every other caller of the same cache wait.
        /// </summary>
        private static readonly object s_propertyByDNLock = new object();
        /// <summary>
        /// Keyed by the account name with the file root server name appended.
        /// </summary>
        private static readonly Hashtable s_propertyByAccount = new Hashtable();
        private static readonly object s_propertyByAccountLock = new object();

        // Winntに関する情報
        private const int SAM_DOMAIN_OBJECT = 0x00000000;
        /// <summary>
        /// samAccountType codes matched in GetSamAccountTypeString and written into filters by
        /// GetADCondition.
        /// </summary>
        private const int SAM_GROUP_OBJECT = 0x10000000;
        private const int SAM_NON_SECURITY_GROUP_OBJECT = 0x10000001;
        private const int SAM_ALIAS_OBJECT = 0x20000000;
        private const int SAM_NON_SECURITY_ALIAS_OBJECT = 0x20000001;
        private const int SAM_USER_OBJECT = 0x30000000;
        private const int SAM_MACHINE_ACCOUNT = 0x30000001;
        private const int SAM_TRUST_ACCOUNT = 0x30000002;
        private const int SAM_APP_BASIC_GROUP = 0x40000000;
        private const int SAM_APP_QUERY_GROUP = 0x40000001;
        // 種類
        private const uint ADS_GROUP_TYPE_BUILTIN_LOCAL_GROUP = 0x00000001;
        /// <summary>
        /// groupType bit flags; GetGroupTypeString matches only the exact combinations listed
        /// there, so any extra bit gives "Other".
        /// </summary>
        private const uint ADS_GROUP_TYPE_GLOBAL_GROUP = 0x00000002;
        private const uint ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP = 0x00000004;
        private const uint ADS_GROUP_TYPE_UNIVERSAL_GROUP = 0x00000008;
        /// <summary>
        /// The top bit of a 32-bit value, which is why security groups arrive as negative ints and
        /// are compared as uint.
        /// </summary>
        private const uint ADS_GROUP_TYPE_SECURITY_ENABLED = 0x80000000;

        // プロパティマネージャ
        public static string ThisPCMachineName
        {
            // Filled on first read and kept, so a later rename of the machine is not seen while
            // the process runs.
            get
            {
                if (s_thisPCMachineName == null)
                {
                    s_thisPCMachineName = Environment.MachineName;
                }
                return s_thisPCMachineName;
            }
        }
        /// <summary>
        /// Environment.UserDomainName is the domain of the signed-in user, which can differ from
        /// the domain the computer belongs to.
        /// </summary>
        public static string ThisPCDomainName
        {
            get
            {
                if (s_thisPCDomainName == null)
                {
                    s_thisPCDomainName = Environment.UserDomainName;
                }
                return s_thisPCDomainName;
            }
        }

        // SamAccountTypeGroupTypeの取得（静的 メソッド）
        private static string GetSamAccountTypeString(int nSamaccounttype)
        {
            // Codes outside the listed constants give an empty string.
            switch (nSamaccounttype)
            {
                case SAM_DOMAIN_OBJECT:
                    return "Domain";
                case SAM_GROUP_OBJECT:
                    return "Group";
                case SAM_NON_SECURITY_GROUP_OBJECT:
                    return "Non Security Group";
                case SAM_ALIAS_OBJECT:
                    return "Alias";
                case SAM_NON_SECURITY_ALIAS_OBJECT:
                    return "Non Security Alias";
                case SAM_USER_OBJECT:
                    return "User";
                case SAM_MACHINE_ACCOUNT:
                    return "Machine Account";
                case SAM_TRUST_ACCOUNT:
                    return "Trust Account";
                case SAM_APP_BASIC_GROUP:
                    return "App Basic Group";
                case SAM_APP_QUERY_GROUP:
                    return "App Query Group";
                default:
                    return "";
            }
        }
        private static string GetGroupTypeString(int nGroupType)
        {
            // Reinterpreting the bits lets a negative groupType such as
            // ADS_GROUP_TYPE_GLOBAL_GROUP | ADS_GROUP_TYPE_SECURITY_ENABLED (0x80000002) match the
            // uint cases; the unchecked cast keeps the bit pattern unchanged.
            uint unGroupType = unchecked((uint)nGroupType);
            switch (unGroupType)
            {
                case ADS_GROUP_TYPE_BUILTIN_LOCAL_GROUP | ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP | ADS_GROUP_TYPE_SECURITY_ENABLED:
                    return "Domain Local BuiltIn Security Group";
                case ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP | ADS_GROUP_TYPE_SECURITY_ENABLED:
                    return "Domain Local Security Group";
                case ADS_GROUP_TYPE_GLOBAL_GROUP | ADS_GROUP_TYPE_SECURITY_ENABLED:
                    return "Global Security Group";
                case ADS_GROUP_TYPE_UNIVERSAL_GROUP | ADS_GROUP_TYPE_SECURITY_ENABLED:
                    return "Universal Security Group";
                case ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP:
                    return "Domain Local Distribution Group";
                case ADS_GROUP_TYPE_GLOBAL_GROUP:
                    return "Global Distribution Group";
                case ADS_GROUP_TYPE_UNIVERSAL_GROUP:
                    return "Universal Distribution Group";
                default:
                    return "Other";
            }
        }
        /// <summary>
        /// Example: SAM_GROUP_OBJECT with groupType 0x80000002 gives "Group (Global Security
        /// Group)"; a groupType of 0 leaves only the samAccountType text, and an unlisted
        /// samAccountType with a nonzero groupType gives " (Other)" with a leading space.
        /// </summary>
        public static string GetSamAccountTypeAndGroupTypeString(int nSamaccounttype, int nGroupType)
        {
            string str = GetSamAccountTypeString(nSamaccounttype);
            if (nGroupType != 0)
            {
                str += " (" + GetGroupTypeString(nGroupType) + ")";
            }
            return str;
        }

        /// <summary>
        /// Builds an LDAP filter on samaccounttype for the chosen account kinds. One kind gives a
        /// single clause, e.g. users give (samaccounttype=805306368); two or more are wrapped in an
        /// OR, e.g. groups and users give (|(samaccounttype=268435456)(samaccounttype=805306368)).
        /// </summary>
        internal static string GetADCondition(bool IsContainGroup, bool IsContainAlias, bool IsContainUser, bool IsContainComputer)
        {
            int nCount = 0;
            string sResult = "";

            if (IsContainGroup)
            {
                nCount += 1;
                sResult += "(" + AD_PROPERTY_SAMACCOUNTTYPE + "=" + SAM_GROUP_OBJECT.ToString() + ")";
            }
            if (IsContainAlias)
            {
                nCount += 1;
                sResult += "(" + AD_PROPERTY_SAMACCOUNTTYPE + "=" + SAM_ALIAS_OBJECT.ToString() + ")";
            }
            if (IsContainUser)
            {
                nCount += 1;
                sResult += "(" + AD_PROPERTY_SAMACCOUNTTYPE + "=" + SAM_USER_OBJECT.ToString() + ")";
            }
            if (IsContainComputer)
            {
                nCount += 1;
                sResult += "(" + AD_PROPERTY_SAMACCOUNTTYPE + "=" + SAM_MACHINE_ACCOUNT.ToString() + ")";
            }

            // Choosing no kind throws rather than returning an empty filter.
            if (nCount == 0)
            {
                throw new Exception("Error; GetADCondition_Group_Alias_User_Machine; nCount=0");
            }
            else if (nCount != 1)
            {
                sResult = "(|" + sResult + ")";
            }
            return sResult;
        }

        // AD情報の取得(公開 メソッド)
        public static string GetThisPCLdapPath()
        {
            // An empty domain name makes GetLdapPath read this computer's default naming context
            // from RootDSE.
            return GetLdapPath("", "");
        }
        public static string GetLdapPathForAccount(string longNameFixed, string filterOU)
        {
	        // The DNS domain is resolved from the part of the account name before the backslash.
	        return GetLdapPath(GetDnsDomainName(longNameFixed), filterOU);
        }
        public static string GetLdapPath(string dnsDomainName, string filterOU)
        {
	        string dnDc = "";
	        bool b;
	        try
	        {
		        // 引数:( 空文字列, filterOU) ===> 実行したコンピューターのdomain O、OU   :LDAP
		        // 引数:( Construct,   filterOU) ===> Construct domain、OU              :Domain
		        lock (s_lock)
		        {
			        // The cache is read and written under s_lock, but the directory lookup runs
			        // outside it, so two threads may resolve the same domain at once and both
			        // store the same value.
			        b = s_dnDcFromDnsDomainName.ContainsKey(dnsDomainName);
			        if (b)
			        {
				        dnDc = (string)(s_dnDcFromDnsDomainName[dnsDomainName]);
			        }
		        }
		        if (b==false)
		        {
			        if (dnsDomainName == "")
			        {
				        dnDc = GetThisPCRootDse();
			        }
			        else
			        {
				        dnDc = ConvertDnsDomainNameToDnDc(dnsDomainName);
			        }
			        lock (s_lock)
			        {
				        s_dnDcFromDnsDomainName[dnsDomainName] = dnDc;
			        }
		        }
	        }
	        catch (Exception ex)
	        {
		        // エラーログ出力
		        FADLog.Error("", ex);
		        throw;
	        }
	        if (filterOU == "")
	        {
		        // LDAP://
		        return LDAP_PREFIX + dnDc;
	        }
	        else
	        {
		        // LDAP://+OU＋, LDAP:... ＋OU、LDAP:..ExcludeDomain.. ＋OU＋,
		        // strFilterOU:xxx/xxx/xxx (末尾スラッシュはない。先頭スラッシュもない。)
		        string[] strFilterOUSY = filterOU.Split('/');
		        string strOUs = "";
		        // Walking the segments backwards reverses their order; blank segments such as
		        // those from a doubled slash are dropped, while kept segments are used untrimmed.
		        for (int i = strFilterOUSY.Length - 1; i >= 0; i--)
		        {
			        if (strFilterOUSY[i].Trim() != "")
			        {
				        strOUs += OUEQ + strFilterOUSY[i] + ",";
			        }
		        }
		        return LDAP_PREFIX + strOUs + dnDc;
	        }
        }

        /// <summary>
        /// Example: corp.example.com becomes DC=corp,DC=example,DC=com; each dot-separated label
        /// becomes one DC= component.
        /// </summary>
        private static string ConvertDnsDomainNameToDnDc(string dnsDomainName)
        {
	        string cnf = "";
	        string[] strDnsName = dnsDomainName.Split('.');
	        for (int i = 0; i < strDnsName.Length; i++)
	        {
		        if (cnf == "")
		        {
			        cnf = cnf + DCEQ + strDnsName[i];
		        }
		        else
		        {
			        cnf = cnf + ",DC=" + strDnsName[i];
		        }
	        }
	        return cnf;
        }
        internal static string ConvertDnDcToDnsDomainName(string ldapPath)
        {
	        string dnDcFrom;
	        // Cutting at the first DC= drops the LDAP prefix and the CN and OU parts before
	        // splitting.
	        int num = ldapPath.IndexOf(DCEQ);
	        if (num >= 0)
	        {
		        dnDcFrom = ldapPath.Substring(num);
	        }
	        else
	        {
		        dnDcFrom = ldapPath;
	        }
	        string ret = "";
	        string[] array = dnDcFrom.Split(',');
	        foreach (string text in array)
	        {
		        if (text.StartsWith(DCEQ))
		        {
			        if (ret == "")
			        {
				        ret += text.Substring(3);
			        }
			        else
			        {
				        ret = ret + "." + text.Substring(3);
			        }
		        }
	        }
	        return ret;
        }
        /// <summary>
        /// Binds to RootDSE without a server name, letting the system pick a domain controller, and
        /// returns its defaultNamingContext, the DC= form of that domain such as
        /// DC=corp,DC=example,DC=com. Failures are logged and rethrown.
        /// </summary>
        private static string GetThisPCRootDse()
        {
	        try
	        {
		        // Mono cannot bind RootDSE without a server: there the domain this machine has
		        // joined gives the naming context through its DNS name.
		        if (Environment.OSVersion.Platform != PlatformID.Win32NT)
		        {
			        return ConvertDnsDomainNameToDnDc(NetServers.GetDnsDomainName(NetServers.GetDomainInfo(ThisPCMachineName).DomainOrWorkgroupName));
		        }
		        using (DirectoryEntry directoryEntry = new DirectoryEntry(LDAP_PREFIX + "RootDSE"))
		        {
			        return directoryEntry.Properties["defaultNamingContext"][0] as string;
		        }
	        }
	        catch (Exception ex)
	        {
		        // エラーログ出力
		        FADLog.Error("", ex);
		        throw;
	        }
        }
        /// <summary>
        /// Takes the text before the first backslash of an account name such as CORP\name, or the
        /// whole name when there is none, resolves it through NetServers.GetDnsDomainName and
        /// caches the answer per prefix. Errors are logged and rethrown without caching.
        /// </summary>
        public static string GetDnsDomainName(string longNameFixed)
        {
	        try
	        {
		        // 接頭語取得
		        string[] strNTAccountSelect = longNameFixed.Split('\\');
		        // DNSNameの取得
		        lock (s_lock)
		        {
			        if (s_dnsDomainNameFromNetBios.ContainsKey(strNTAccountSelect[0]))
			        {
				        return (string)(s_dnsDomainNameFromNetBios[strNTAccountSelect[0]]);
			        }
		        }
		        // Runs outside s_lock so other cache readers do not wait on the network;
		        // concurrent callers may both look up and store the same prefix.
		        string dnsDomainName = NetServers.GetDnsDomainName(strNTAccountSelect[0]);
		        lock (s_lock)
		        {
			        s_dnsDomainNameFromNetBios[strNTAccountSelect[0]] = dnsDomainName;
		        }
		        return dnsDomainName;
	        }
	        catch (Exception ex)
	        {
		        // エラーログ出力
		        FADLog.Error("", ex);
		        throw;
	        }
        }

        public static string GetWinNTRoot(string serverNameOriginal)
        {
	        try
	        {
		        // サーバ名から取得
		        lock (s_lock)
		        {
			        if (s_winNTRoot.ContainsKey(serverNameOriginal))
			        {
				        return s_winNTRoot[serverNameOriginal].ToString();
			        }
		        }
		        // サーバ取得
		        string winNTRoot = null;
		        bool failed;
		        // DNS is checked on every uncached call, even for servers already marked failed;
		        // an empty address list throws before any WinNT binding, and Dns.GetHostEntry
		        // itself throws for names it cannot resolve.
		        if (Dns.GetHostEntry(serverNameOriginal).AddressList.Length <= 0)
		        {
			        throw new Exception("GetWinNT_RootLOCAL; IP address was zero during  conversion from NetBios name. ; NetBIOS Name =" + serverNameOriginal);
		        }
		        lock (s_lock)
		        {
			        failed = s_winNTRootFailed.ContainsKey(serverNameOriginal);
		        }
		        if (WinNTProvider.Active)
		        {
			        winNTRoot = WinNTProvider.RootPath(LdapSearcher.WithServer(GetThisPCLdapPath()), serverNameOriginal);
		        }
		        else if (failed == false)
		        {
			        using (DirectoryEntry directoryEntry = new DirectoryEntry("WinNT://" + serverNameOriginal + ",Computer"))
			        {
				        // Only the first child is needed; its Parent.Path is the container path,
				        // so the loop breaks at once.
				        foreach (DirectoryEntry directoryEntry2 in directoryEntry.Children)
				        {
					        winNTRoot = directoryEntry2.Parent.Path;
					        directoryEntry2.Dispose();
					        break;
				        }
			        }
		        }
		        // Null here means either that the server was marked failed earlier or that it had
		        // no enumerable children.
		        if (winNTRoot == null)
		        {
			        lock (s_lock)
			        {
				        s_winNTRootFailed.Add(serverNameOriginal, "");
			        }
			        throw new Exception("'Static_WinNTRootLOCAL' could not be created.");
		        }
		        lock (s_lock)
		        {
			        s_winNTRoot[serverNameOriginal] = winNTRoot;
		        }
		        return winNTRoot;
	        }
	        catch (Exception ex)
	        {
		        // エラーログ出力
		        FADLog.Error("", ex);
		        throw;
	        }
        }
        /// <summary>
        /// Finds a local group or user on a server through WinNT. SearchLoop_Compare_UpperCase
        /// enumerates groups and users and compares case-insensitively, by account name or by full
        /// name depending on IsSearchByAccountName; SearchSID compares the string form of each
        /// objectSid; any other mode returns an entry bound to root/samAccountName without checking
        /// that it exists, so a missing account surfaces only when the entry is first used. Returns
        /// null when nothing matches.
        /// </summary>
        public static DirectoryEntry FindOneWinNT(WinNTFind find, string serverNameOriginal, string samAccountName, bool IsSearchByAccountName)
        {
	        // For modes other than SearchSID, a server reported as a domain controller gives null
	        // at once, and a name starting with S-1-5-21- is switched to SID comparison. An
	        // explicit SearchSID request skips the domain controller check.
	        if (find != WinNTFind.SearchSID)
	        {
		        if (NetServers.IsDomainController(serverNameOriginal))
		        {
			        return null;
		        }
		        // SIDで探す場合(SID)
		        if (samAccountName.StartsWith("S-1-5-21-"))
		        {
			        find = WinNTFind.SearchSID;
		        }
	        }
	        // 検索
	        if (find == WinNTFind.SearchLoop_Compare_UpperCase || find == WinNTFind.SearchSID)
	        {
		        // ループしながら探す
		        DirectoryEntry source = new DirectoryEntry(GetWinNTRoot(serverNameOriginal));
                using (source)
		        {
			        // SchemaFilter limits enumeration to Group and User objects, so other object
			        // classes under the computer are not visited.
			        WinNTProvider.SchemaFilter(source).Add("Group");
			        WinNTProvider.SchemaFilter(source).Add("User");
					foreach (DirectoryEntry directoryEntry in WinNTProvider.Children(source))
					{
						if (find == WinNTFind.SearchLoop_Compare_UpperCase)
						{
							if (IsSearchByAccountName)
							{
								// 1文字目が大文字小文字を区別するので、自作で実装する。
								if (string.Compare(WinNTProvider.Name(directoryEntry), samAccountName.ToString(), true) != 0)
								{
									continue;
								}
								return directoryEntry;
							}
							else
							{
								// 1文字目が大文字小文字を区別するので、自作で実装する。
								if (string.Compare(directoryEntry.Properties["fullname"].Value?.ToString() ?? "", samAccountName.ToString(), true) != 0)
								{
									continue;
								}
								return directoryEntry;
							}
						}
						// SIDの比較
						else if (directoryEntry.Properties[NT_PROPERTY_OBJECTSID].Count > 0 && 0 == string.Compare(AccountName.GetIdentityReference(directoryEntry.Properties[NT_PROPERTY_OBJECTSID][0]).ToString(), samAccountName.ToString(), true))
						{
							// Reached only when the entry has an objectSid whose string form
							// equals samAccountName ignoring case; entries without an objectSid
							// are skipped.
							return directoryEntry;
						}
					}
				}
		        return null;
	        }
	        // WinNT名から取得
	        return new DirectoryEntry(WinNTProvider.Active ? WinNTProvider.ChildPath(GetWinNTRoot(serverNameOriginal), samAccountName) : GetWinNTRoot(serverNameOriginal) + "/" + samAccountName);
        }

        /// <summary>
        /// Replaces all stored credentials and empties every cache and failure list, because
        /// results fetched under the old credentials may no longer hold. Entries with an empty
        /// domain name are ignored. Errors are logged and rethrown.
        /// </summary>
        public static void SetLdapCredentials(List<LdapCredential> credentials)
        {
	        try
	        {
		        lock (s_lock)
		        {
			        s_dnDcFromDnsDomainName.Clear();
			        s_dnsDomainNameFromNetBios.Clear();
			        s_ldapCredentials.Clear();
		        }
		        ClearFailedLdapOnly();
		        // キャッシュをクリアする
		        lock (s_propertyByDNLock)
		        {
			        s_propertyByDN.Clear();
		        }
		        lock (s_propertyByAccountLock)
		        {
			        s_propertyByAccount.Clear();
		        }
		        foreach (LdapCredential ldapCredential in credentials)
		        {
			        if (ldapCredential.DnsDomainName != "")
			        {
				        lock (s_lock)
				        {
					        if (s_ldapCredentials.ContainsKey(ldapCredential.DnsDomainName) == false)
					        {
						        LdapCredential value;
						        // The domain name is lower-cased both in the stored copy and in
						        // the key, so TryGetLdapCredential finds it whatever case callers
						        // use.
						        value.DnsDomainName = ldapCredential.DnsDomainName.ToLower();
						        value.UserName = ldapCredential.UserName;
						        value.Password = ldapCredential.Password;
						        s_ldapCredentials[ldapCredential.DnsDomainName.ToLower()] = value;
					        }
				        }
			        }
		        }
	        }
	        catch (Exception ex)
	        {
		        // エラーログ出力
		        FADLog.Error("", ex);
		        throw;
	        }
        }

        /// <summary>
        /// Looks up credentials by lower-cased domain name under s_lock; returns false with a
        /// default credential when none is stored or the stored value is null.
        /// </summary>
        internal static bool TryGetLdapCredential(string dnsDomainName, out LdapCredential credential)
        {
	        lock (s_lock)
	        {
		        credential = default(LdapCredential);
		        if (s_ldapCredentials.ContainsKey(dnsDomainName.ToLower()) == false)
		        {
			        return false;
		        }
		        object obj = s_ldapCredentials[dnsDomainName.ToLower()];
		        if (obj == null)
		        {
			        return false;
		        }
		        credential = (LdapCredential)obj;
		        return true;
	        }
        }

        /// <summary>
        /// Maps each AccountPropertyLoad level to its attribute list; each level adds to the
        /// previous one, first the description and then memberof and member. Any other value
        /// throws.
        /// </summary>
        public static string[] GetLdapProperties(AccountPropertyLoad load)
        {
	        switch (load)
	        {
		        case AccountPropertyLoad.Group_SID:
			        return s_propertiesGroup_SID;
		        case AccountPropertyLoad.Group_SID_Description:
			        return s_propertiesGroup_SID_Description;
		        case AccountPropertyLoad.Group_SID_Description_Member:
			        return s_propertiesGroup_SID_Description_Member;
		        default:
			        throw new Exception("Unexpected error.");
	        }
        }

        /// <summary>
        /// Overload that matches on account name.
        /// </summary>
        public static SearchResult FindOneLdapByAccount(string ldapPath, LdapLoad load, string samAccountName, string[] propertiesToLoad)
        {
	        return FindOneLdapByAccount(ldapPath, load, samAccountName, propertiesToLoad, true);
        }

        /// <summary>
        /// Searches below ldapPath for one account; IsSearchByAccountName is passed to
        /// LdapSearcher.SetFilterAccount to choose what the name is compared with. The searcher is
        /// disposed before the method returns.
        /// </summary>
        public static SearchResult FindOneLdapByAccount(string ldapPath, LdapLoad load, string samAccountName, string[] propertiesToLoad, bool IsSearchByAccountName)
        {
	        using (LdapSearcher ldapSearcher = new LdapSearcher(ldapPath))
	        {
		        SetPropertiesToLoad(ldapSearcher, load, propertiesToLoad);
		        ldapSearcher.SetFilterAccount(true, samAccountName, IsSearchByAccountName);
		        return ldapSearcher.FindOne();
	        }
        }
        /// <summary>
        /// Binds straight to the object's DN instead of searching from a domain root.
        /// </summary>
        private static SearchResult FindOneLdapByDN(LdapLoad load, string dn, string[] propertiesToLoad)
        {
	        using (LdapSearcher ldapSearcher = new LdapSearcher(LDAP_PREFIX + dn))
	        {
		        SetPropertiesToLoad(ldapSearcher, load, propertiesToLoad);
		        return ldapSearcher.FindOne();
	        }
        }

        /// <summary>
        /// Keeps each LdapLoad mode consistent with its argument: UserDefine needs a non-null list,
        /// while All and NotUsed need null, and a mismatch throws before any search. Unlisted enum
        /// values leave the searcher unchanged.
        /// </summary>
        private static void SetPropertiesToLoad(LdapSearcher searcher, LdapLoad load, string[] propertiesToLoad)
        {
	        switch (load)
	        {
		        case LdapLoad.SetPropertiesToLoad_All:
			        if (propertiesToLoad != null)
			        {
				        throw new Exception("Error; FindOne_AtLDAPRootDSESetPropertiesToLoad_All, but value is set.");
			        }
			        searcher.SetPropertiesToLoad_All();
			        break;
		        case LdapLoad.SetLDAPPropertiesToLoad_UserDefine:
			        if (propertiesToLoad == null)
			        {
				        throw new Exception("Error; FindOne_AtLDAPRootDSESetLDAPPropertiesToLoad_UserDefine, but value is Null.");
			        }
			        searcher.SetPropertiesToLoad(propertiesToLoad);
			        break;
		        case LdapLoad.SetLDAPPropertiesToLoad_NotUsed:
			        if (propertiesToLoad != null)
			        {
				        throw new Exception("Error; FindOne_AtLDAPRootDSESetLDAPPropertiesToLoad_NotUsed, but value is set.");
			        }
			        searcher.SetPropertiesToLoad_NotUsed();
			        break;
	        }
        }

        /// <summary>
        /// Lets callers retry LDAP paths previously marked as failed.
        /// </summary>
        public static void ClearFailedLdap()
        {
	        ClearFailedLdapOnly();
        }

        /// <summary>
        /// Locks on the set itself, as GetPropertyByAccount does.
        /// </summary>
        private static void ClearFailedLdapOnly()
        {
	        lock (s_failedLdapPath)
	        {
		        s_failedLdapPath.Clear();
	        }
        }

        /// <summary>
        /// Reads the attributes chosen by load from the object at dn. Errors are logged, not
        /// rethrown. Because result is created before the search, callers receive an unfilled
        /// AccountProperty rather than null when the DN matches nothing or the search throws.
        /// </summary>
        public static AccountProperty GetPropertyByDN(AccountPropertyLoad load, string dn)
        {
	        AccountProperty result = null;
	        try
	        {
		        result = new AccountProperty();
		        SearchResult searchResult = FindOneLdapByDN(LdapLoad.SetLDAPPropertiesToLoad_UserDefine, dn, GetLdapProperties(load));
		        if (searchResult != null)
		        {
			        result = new AccountProperty();
			        result.SetAD(searchResult);
		        }
	        }
	        catch (Exception ex)
	        {
		        FADLog.Error("Error = Could not serch. (GetNTAccountPropertyByCN)", ex);
	        }
	        return result;
        }
        /// <summary>
        /// Chooses the lookup route from AccountName.FromFixed: LDAP for Active Directory accounts,
        /// direct WinNT binding for machine accounts, and well-known data for built-in, NT
        /// authority, service, well-known, unknown and app package names. Returns null when nothing
        /// is found, when the domain's LDAP path is marked failed, or on any error; errors are
        /// logged, not rethrown.
        /// </summary>
        public static AccountProperty GetPropertyByAccount(AccountPropertyLoad load, string longNameFixed, string serverNameFileRoot)
        {
	        AccountProperty result = null;
	        string text = "";
	        try
	        {
		        AccountName accountName = AccountName.FromFixed(longNameFixed, serverNameFileRoot);
		        switch (accountName.Type)
		        {
			        case AccountNameType.SEARCH_AD_ThisPCDomain:
			        case AccountNameType.SEARCH_AD_NotThisPCDomain:
			        {
				        string[] ldapProperties = GetLdapProperties(load);
				        // LDAPパス作成
				        text = GetLdapPathForAccount(longNameFixed, "");
				        // LDAP
				        lock (s_failedLdapPath)
				        {
					        // 失敗済みのLDAPパスは探索しない
					        if (s_failedLdapPath.Contains(text))
					        {
						        // Leaves the switch with result still null; the lock is released
						        // as control exits its block.
						        break;
					        }
				        }
				        // LDAP取得
				        SearchResult value = FindOneLdapByAccount(text, LdapLoad.SetLDAPPropertiesToLoad_UserDefine, accountName.SamAccountName, ldapProperties);
				        // An empty result is logged but does not mark the path failed; only
				        // exceptions do.
				        if (value == null)
				        {
					        FADLog.Error("", new Exception("TorvoLio_DirectoryGetNTAccountProperty.GetNTAccountProperty; 検索結果がありませんでした。 ;TypeTorvoLio_NTAccountProperty=" + load.ToString() + "; strNTAccount_LongName_Fixed=" + longNameFixed));
					        break;
				        }
				        result = new AccountProperty();
				        result.SetAD(value);
				        break;
			        }
			        case AccountNameType.SEARCH_WINNT_ThisPC:
			        case AccountNameType.SEARCH_WINNT_NotThisPC:
			        {
				        // Prefix serves as the server name; SearchDirect binds without
				        // enumerating, so a missing account does not give null here.
				        DirectoryEntry directoryEntry = FindOneWinNT(WinNTFind.SearchDirect, accountName.Prefix, accountName.SamAccountName, true);
				        if (directoryEntry != null)
				        {
					        result = new AccountProperty();
					        result.SetNT(directoryEntry, accountName.Prefix);
				        }
				        break;
			        }
			        case AccountNameType.BUILTIN:
			        case AccountNameType.NTAUTHORITY:
			        case AccountNameType.NTSERVICE:
			        case AccountNameType.WELLKNOWN:
			        case AccountNameType.UNKNOWN:
			        case AccountNameType.APPPKGAUTHORITY:
				        result = new AccountProperty();
				        result.SetWellKnown(accountName);
				        break;
		        }
	        }
	        catch (Exception ex)
	        {
		        FADLog.Error("Error = Could not search (GetNTAccountPropertyByNTAccount);strLDAP_DN_DC=" + text + ";strNTAccount_LongName_Fixed=" + longNameFixed + "; strServerName_FileRoot=" + serverNameFileRoot, ex);
		        // Only COMExceptions from the Active Directory branch mark the path failed,
		        // because text stays empty in the other branches. After that, every account in the
		        // same domain returns null until the set is cleared.
		        if (text != "" && ex is COMException)
		        {
			        lock (s_failedLdapPath)
			        {
				        s_failedLdapPath.Add(text);
			        }
		        }
	        }
	        return result;
        }
        /// <summary>
        /// Caches GetPropertyByDN results per DN using only the Group_SID attribute set; entries
        /// stay until SetLdapCredentials clears the cache.
        /// </summary>
        public static AccountProperty GetPropertyByDNCached(string dn)
        {
            lock (s_propertyByDNLock)
            {
				if (s_propertyByDN.ContainsKey(dn))
				{
					return (AccountProperty)(s_propertyByDN[dn]);
				}
	            AccountProperty sid_UserGroup = GetPropertyByDN(AccountPropertyLoad.Group_SID, dn);

                // Stored even when the lookup failed, so a failing DN is not queried again.
                s_propertyByDN[dn] = sid_UserGroup;
				return sid_UserGroup;
			}
        }
        /// <summary>
        /// Caches GetPropertyByAccount results with the Group_SID attribute set, keyed by the
        /// account name followed directly by the server name. Null results are cached too, so an
        /// account that was not found is not searched again until SetLdapCredentials clears the
        /// cache.
        /// </summary>
        public static AccountProperty GetPropertyByAccountCached(string longNameFixed, string serverNameFileRoot)
        {
            lock (s_propertyByAccountLock)
            {
				string key = longNameFixed + serverNameFileRoot;
				if (s_propertyByAccount.ContainsKey(key))
				{
					return (AccountProperty)(s_propertyByAccount[key]);
				}
	            AccountProperty sid_UserGroup = GetPropertyByAccount(AccountPropertyLoad.Group_SID, longNameFixed, serverNameFileRoot);

                s_propertyByAccount[key] = sid_UserGroup;
				return sid_UserGroup;
			}
        }

    }
}
