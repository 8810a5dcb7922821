/*
 * Stand-in for the Windows Local Security Authority's name lookups (SID to account name and back),
 * which Mono has only for the well-known SIDs, and for the groups of the signed-in user's token.
 * Off Windows the domain's and the machines' accounts are looked up by their objectSid or
 * sAMAccountName in the directory stand-in, under the domain path the caller gives; the NetBIOS
 * name the caller gives becomes the account's prefix. The token groups of an account are its
 * groups found through memberOf, nested ones included, and a user's primary group.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Security.Principal;

namespace Lsa
{
    public static class LsaLookup
    {
        public static readonly bool Active = Environment.OSVersion.Platform != PlatformID.Win32NT;

        /// <summary>
        /// NETBIOS\name of the account with this SID; null when the directory has none.
        /// </summary>
        public static NTAccount ToName(SecurityIdentifier sid, string domainPath, string netBiosName)
        {
            SearchResult result = FindOne(domainPath, "objectSid", sid.Value, "sAMAccountName");
            return result == null ? null : new NTAccount(netBiosName, result.Properties["sAMAccountName"][0].ToString());
        }

        /// <summary>
        /// The SID of NETBIOS\name (the prefix is not looked at); null when the directory has none.
        /// </summary>
        public static SecurityIdentifier ToSid(NTAccount account, string domainPath)
        {
            string name = account.Value.Substring(account.Value.IndexOf('\\') + 1);
            SearchResult result = FindOne(domainPath, "sAMAccountName", name, "objectSid");
            return result == null ? null : new SecurityIdentifier(result.Properties["objectSid"][0].ToString());
        }

        /// <summary>
        /// The groups a plain sign-in puts in the user's token: Everyone, Authenticated Users and
        /// Users (this machine's user is no account of the directory).
        /// </summary>
        public static SecurityIdentifier[] LogonSids()
        {
            return new[] { new SecurityIdentifier("S-1-1-0"), new SecurityIdentifier("S-1-5-11"), new SecurityIdentifier("S-1-5-32-545") };
        }

        /// <summary>
        /// The groups of the account with this SID, nested groups included, as the token groups
        /// of Active Directory hold them: found through memberOf in the directory stand-in. A
        /// user's token also holds its primary group (primaryGroupID, Domain Users when absent),
        /// which memberOf leaves out, and the groups that one is nested in.
        /// </summary>
        public static List<SecurityIdentifier> TokenGroups(SecurityIdentifier sid, string domainPath)
        {
            List<SecurityIdentifier> groups = new List<SecurityIdentifier>();
            SearchResult account = FindOne(domainPath, "objectSid", sid.Value, "objectSid", "memberOf", "objectClass", "primaryGroupID");
            Queue<string> pending = new Queue<string>(Values(account, "memberOf"));
            if (sid.AccountDomainSid != null && Values(account, "objectClass").Contains("user", StringComparer.OrdinalIgnoreCase))
            {
                SecurityIdentifier primary = new SecurityIdentifier(sid.AccountDomainSid.Value + "-"
                    + (Values(account, "primaryGroupID").FirstOrDefault() ?? "513"));
                groups.Add(primary);
                foreach (string parent in Values(FindOne(domainPath, "objectSid", primary.Value, "memberOf"), "memberOf")) pending.Enqueue(parent);
            }
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            string server = domainPath.Substring(0, domainPath.IndexOf('/', "LDAP://".Length) + 1);
            while (pending.Count > 0)
            {
                string dn = pending.Dequeue();
                if (!seen.Add(dn)) continue;
                using (DirectoryEntry group = new DirectoryEntry(server + dn))
                using (DirectorySearcher searcher = new DirectorySearcher(group, "(objectClass=*)", new[] { "objectSid", "memberOf" }, SearchScope.Base))
                {
                    SearchResult result = searcher.FindOne();
                    foreach (string groupSid in Values(result, "objectSid")) groups.Add(new SecurityIdentifier(groupSid));
                    foreach (string parent in Values(result, "memberOf")) pending.Enqueue(parent);
                }
            }
            return groups;
        }

        /// <summary>The values of an attribute of a result (none when the result or the attribute is missing).</summary>
        private static IEnumerable<string> Values(SearchResult result, string attribute)
        {
            ResultPropertyValueCollection values = result == null ? null : result.Properties[attribute];
            return values == null ? Enumerable.Empty<string>() : values.Cast<object>().Select(v => v.ToString()).ToList();
        }

        /// <summary>The entry whose attribute has this value, with the attributes to load; null when none has the first of them.</summary>
        private static SearchResult FindOne(string domainPath, string attribute, string value, params string[] load)
        {
            using (DirectoryEntry root = new DirectoryEntry(domainPath))
            using (DirectorySearcher searcher = new DirectorySearcher(root, "(" + attribute + "=" + Escape(value) + ")", load))
            {
                SearchResult result = searcher.FindOne();
                return result != null && result.Properties[load[0]] != null && result.Properties[load[0]].Count > 0 ? result : null;
            }
        }

        private static string Escape(string value)
        {
            return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29");
        }
    }
}
