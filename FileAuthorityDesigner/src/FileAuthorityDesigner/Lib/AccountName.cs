/*
 * An account name taken apart: the prefix (domain, computer or well-known authority) and the SAM
 * account name, with the kind of lookup that the prefix calls for (AccountNameType). Also the
 * helpers the directory code needs on names: the well-known accounts and their SIDs, SIDs read
 * from a directory value, distinguished names and the BUILTIN prefix fixed to the file server.
 */
using System;
using System.Collections;
using System.DirectoryServices;
using System.Security.Principal;

namespace FileAuthorityDesigner.Lib
{
    internal class AccountName
    {
        public const string BUILTIN = "BUILTIN";
        public const string NT_AUTHORITY = "NT AUTHORITY";
        public const string NT_SERVICE = "NT SERVICE";
        public const string APPLICATION_PACKAGE_AUTHORITY = "APPLICATION PACKAGE AUTHORITY";

        /// <summary>
        /// Well-known account name → its prefix ("" for names shown without one); the names
        /// compare ignoring case, as Windows does.
        /// </summary>
        public static readonly Hashtable WellKnownPrefixes = new Hashtable(StringComparer.OrdinalIgnoreCase);
        private static readonly Hashtable s_wellKnownSids = new Hashtable(StringComparer.OrdinalIgnoreCase);

        static AccountName()
        {
            string[,] accounts =
            {
                { "", "Everyone", "S-1-1-0" },
                { "", "CREATOR OWNER", "S-1-3-0" },
                { "", "CREATOR GROUP", "S-1-3-1" },
                { NT_AUTHORITY, "DIALUP", "S-1-5-1" },
                { NT_AUTHORITY, "NETWORK", "S-1-5-2" },
                { NT_AUTHORITY, "BATCH", "S-1-5-3" },
                { NT_AUTHORITY, "INTERACTIVE", "S-1-5-4" },
                { NT_AUTHORITY, "SERVICE", "S-1-5-6" },
                { NT_AUTHORITY, "ANONYMOUS LOGON", "S-1-5-7" },
                { NT_AUTHORITY, "ENTERPRISE DOMAIN CONTROLLERS", "S-1-5-9" },
                { NT_AUTHORITY, "SELF", "S-1-5-10" },
                { NT_AUTHORITY, "Authenticated Users", "S-1-5-11" },
                { NT_AUTHORITY, "TERMINAL SERVER USER", "S-1-5-13" },
                { NT_AUTHORITY, "REMOTE INTERACTIVE LOGON", "S-1-5-14" },
                { NT_AUTHORITY, "SYSTEM", "S-1-5-18" },
                { NT_AUTHORITY, "LOCAL SERVICE", "S-1-5-19" },
                { NT_AUTHORITY, "NETWORK SERVICE", "S-1-5-20" },
                { BUILTIN, "Administrators", "S-1-5-32-544" },
                { BUILTIN, "Users", "S-1-5-32-545" },
                { BUILTIN, "Guests", "S-1-5-32-546" },
                { BUILTIN, "Power Users", "S-1-5-32-547" },
                { BUILTIN, "Account Operators", "S-1-5-32-548" },
                { BUILTIN, "Server Operators", "S-1-5-32-549" },
                { BUILTIN, "Print Operators", "S-1-5-32-550" },
                { BUILTIN, "Backup Operators", "S-1-5-32-551" },
                { BUILTIN, "Replicator", "S-1-5-32-552" },
                { BUILTIN, "Remote Desktop Users", "S-1-5-32-555" },
                { BUILTIN, "Network Configuration Operators", "S-1-5-32-556" },
                { APPLICATION_PACKAGE_AUTHORITY, "ALL APPLICATION PACKAGES", "S-1-15-2-1" },
            };
            for (int i = 0; i < accounts.GetLength(0); i++)
            {
                WellKnownPrefixes[accounts[i, 1]] = accounts[i, 0];
                s_wellKnownSids[accounts[i, 1]] = accounts[i, 2];
            }
        }

        public string Prefix { get; private set; }
        public string SamAccountName { get; private set; }
        public AccountNameType Type { get; private set; }
        /// <summary>
        /// "Group (Global Security Group)", "User" …; set only for a directory search result.
        /// </summary>
        public string GroupOrUserNameForAD { get; private set; } = "";

        /// <summary>
        /// PREFIX\name, or the name alone when there is no prefix (Everyone, an unknown SID).
        /// </summary>
        public string LongNameFixed
        {
            get { return Prefix == "" ? SamAccountName : Prefix + PathChars.YEN + SamAccountName; }
        }

        private AccountName(string prefix, string samAccountName, string serverNameFileRoot)
        {
            Prefix = prefix ?? "";
            SamAccountName = samAccountName ?? "";
            Type = Classify(Prefix, SamAccountName, serverNameFileRoot ?? "");
        }

        /// <summary>
        /// Which lookup an account needs: the well-known authorities by their prefix, this
        /// machine's and the file server's (when not a domain controller) accounts through WinNT,
        /// everything else through the directory of its domain.
        /// </summary>
        private static AccountNameType Classify(string prefix, string sam, string serverNameFileRoot)
        {
            if (prefix == "")
            {
                if (WellKnownPrefixes.ContainsKey(sam)) { return AccountNameType.WELLKNOWN; }
                return AccountNameType.UNKNOWN;
            }
            switch (prefix.ToUpperInvariant())
            {
                case BUILTIN: return AccountNameType.BUILTIN;
                case NT_AUTHORITY: return AccountNameType.NTAUTHORITY;
                case NT_SERVICE: return AccountNameType.NTSERVICE;
                case APPLICATION_PACKAGE_AUTHORITY: return AccountNameType.APPPKGAUTHORITY;
            }
            if (string.Compare(prefix, AccountDirectory.ThisPCMachineName, true) == 0)
            {
                return AccountNameType.SEARCH_WINNT_ThisPC;
            }
            if (string.Compare(prefix, serverNameFileRoot, true) == 0 && NetServers.IsDomainController(prefix) == false)
            {
                return AccountNameType.SEARCH_WINNT_NotThisPC;
            }
            if (string.Compare(prefix, AccountDirectory.ThisPCDomainName, true) == 0)
            {
                return AccountNameType.SEARCH_AD_ThisPCDomain;
            }
            return AccountNameType.SEARCH_AD_NotThisPCDomain;
        }

        public static AccountName FromFixed(string longNameFixed)
        {
            return FromFixed(longNameFixed, "");
        }

        /// <summary>
        /// Splits PREFIX\name at its first backslash; a name without one has no prefix.
        /// </summary>
        public static AccountName FromFixed(string longNameFixed, string serverNameFileRoot)
        {
            int yen = longNameFixed.IndexOf(PathChars.CHAR_YEN);
            if (yen < 0)
            {
                return new AccountName("", longNameFixed, serverNameFileRoot);
            }
            return new AccountName(longNameFixed.Substring(0, yen), longNameFixed.Substring(yen + 1), serverNameFileRoot);
        }

        public static AccountName FromParts(string prefix, string samAccountName)
        {
            return new AccountName(prefix, samAccountName, "");
        }

        /// <summary>
        /// As FromParts, with BUILTIN replaced by the server whose accounts they are.
        /// </summary>
        public static AccountName FromParts(string prefix, string samAccountName, string serverNameFixed)
        {
            if (string.Compare(prefix, BUILTIN, true) == 0)
            {
                prefix = serverNameFixed;
            }
            return new AccountName(prefix, samAccountName, serverNameFixed);
        }

        /// <summary>
        /// The name an ACL entry stands for on the server it was read from: BUILTIN\Users on FS01
        /// is FS01\Users, on a domain controller DOMAIN\Users; other names stay as they are.
        /// </summary>
        public static string ToFixed(string longNameOriginal, string serverNameFixed, string serverNameFileRoot)
        {
            AccountName name = FromFixed(longNameOriginal, serverNameFileRoot);
            if (name.Type != AccountNameType.BUILTIN)
            {
                return longNameOriginal;
            }
            return FromParts(name.Prefix, name.SamAccountName, serverNameFixed).LongNameFixed;
        }

        /// <summary>
        /// The name of a directory object: its samaccountname under the NetBIOS name of its domain,
        /// taken as the first DC= label of its path (LDAP://DC01/CN=x,DC=corp,DC=example → CORP).
        /// Values may come as numbers or as text and may be missing.
        /// </summary>
        public static AccountName FromSearchResult(SearchResult searchResult)
        {
            string sam = FirstValue(searchResult, AccountDirectory.AD_PROPERTY_SAMACCOUNTNAME)?.ToString() ?? "";
            string prefix = "";
            foreach (string part in StripServer(searchResult.Path).Split(','))
            {
                if (part.Trim().StartsWith(AccountDirectory.DCEQ, StringComparison.OrdinalIgnoreCase))
                {
                    prefix = part.Trim().Substring(AccountDirectory.DCEQ.Length).ToUpperInvariant();
                    break;
                }
            }
            AccountName name = new AccountName(prefix, sam, "");
            object samAccountType = FirstValue(searchResult, AccountDirectory.AD_PROPERTY_SAMACCOUNTTYPE);
            object groupType = FirstValue(searchResult, AccountDirectory.AD_PROPERTY_GROUPTYPE);
            name.GroupOrUserNameForAD = AccountDirectory.GetSamAccountTypeAndGroupTypeString(
                samAccountType == null ? 0 : Convert.ToInt32(samAccountType),
                groupType == null ? 0 : Convert.ToInt32(groupType));
            return name;
        }

        private static object FirstValue(SearchResult searchResult, string propertyName)
        {
            ResultPropertyValueCollection values = searchResult.Properties[propertyName];
            return (values != null && values.Count > 0) ? values[0] : null;
        }

        /// <summary>
        /// The SID of a well-known account, or of an unknown account whose name is a SID; null
        /// for any other name.
        /// </summary>
        public IdentityReference GetWellKnownSid()
        {
            if (Type == AccountNameType.UNKNOWN && SamAccountName.StartsWith("S-1-"))
            {
                return new SecurityIdentifier(SamAccountName);
            }
            string sid = s_wellKnownSids[SamAccountName] as string;
            return sid == null ? null : new SecurityIdentifier(sid);
        }

        /// <summary>
        /// The SID in an objectSid value: binary as Windows gives it, or its S-1-… text.
        /// </summary>
        public static IdentityReference GetIdentityReference(object objectSid)
        {
            byte[] bytes = objectSid as byte[];
            return bytes != null ? new SecurityIdentifier(bytes, 0) : new SecurityIdentifier(objectSid.ToString());
        }

        /// <summary>
        /// True for CN=…, also after a server part (host/CN=…) and in any letter case.
        /// </summary>
        public static bool IsDistinguishedName(string name)
        {
            return StripServer(name).StartsWith(AccountDirectory.CNEQ, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The value of the first component: CN=Sales\, East,OU=Groups,DC=corp → Sales, East.
        /// </summary>
        public static string GetShortNameFromDN(string dn)
        {
            string first = StripServer(dn);
            int equal = first.IndexOf('=');
            string value = "";
            for (int i = equal + 1; i < first.Length; i++)
            {
                if (first[i] == '\\' && i + 1 < first.Length)
                {
                    value += first[++i];
                }
                else if (first[i] == ',')
                {
                    break;
                }
                else
                {
                    value += first[i];
                }
            }
            return value.Trim();
        }

        /// <summary>
        /// Drops LDAP:// and a server part before the distinguished name.
        /// </summary>
        private static string StripServer(string path)
        {
            if (path.StartsWith(AccountDirectory.LDAP_PREFIX, StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(AccountDirectory.LDAP_PREFIX.Length);
            }
            int slash = path.IndexOf('/');
            int equal = path.IndexOf('=');
            return (slash >= 0 && (equal < 0 || slash < equal)) ? path.Substring(slash + 1) : path;
        }
    }
}
