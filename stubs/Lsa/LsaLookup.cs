/*
 * Stand-in for the Windows Local Security Authority's name lookup (SID to account name), which
 * Mono has only for the well-known SIDs. Off Windows the domain's and the machines' accounts are
 * looked up by their objectSid in the directory stand-in, under the domain path the caller gives;
 * the NetBIOS name the caller gives becomes the account's prefix.
 */
using System;
using System.DirectoryServices;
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

        private static SearchResult FindOne(string domainPath, string attribute, string value, string load)
        {
            using (DirectoryEntry root = new DirectoryEntry(domainPath))
            using (DirectorySearcher searcher = new DirectorySearcher(root, "(" + attribute + "=" + Escape(value) + ")", new[] { load }))
            {
                SearchResult result = searcher.FindOne();
                return result != null && result.Properties[load] != null && result.Properties[load].Count > 0 ? result : null;
            }
        }

        private static string Escape(string value)
        {
            return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29");
        }
    }
}
