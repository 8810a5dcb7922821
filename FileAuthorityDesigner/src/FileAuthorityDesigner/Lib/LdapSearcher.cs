/*
 * One directory search under an LDAP path: the entry to search from (signed in with the
 * credentials stored for its domain, or with the ones given), the attributes to load and the
 * filter. Without a filter it reads the object at the path itself.
 */
using System;
using System.DirectoryServices;
using System.Text;

namespace FileAuthorityDesigner.Lib
{
    internal class LdapSearcher : IDisposable
    {
        private static readonly bool s_IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        private readonly DirectoryEntry m_entry;
        private readonly DirectorySearcher m_searcher;

        public LdapSearcher(string path)
        {
            path = WithServer(path);
            AccountDirectory.LdapCredential credential;
            if (AccountDirectory.TryGetLdapCredential(AccountDirectory.ConvertDnDcToDnsDomainName(path), out credential))
            {
                m_entry = new DirectoryEntry(path, credential.UserName, credential.Password, AuthenticationTypes.Secure);
            }
            else
            {
                m_entry = new DirectoryEntry(path);
            }
            m_searcher = new DirectorySearcher(m_entry);
            m_searcher.Filter = "(objectClass=*)";
            m_searcher.SearchScope = SearchScope.Base;
        }

        public LdapSearcher(string path, int sizeLimit) : this(path)
        {
            m_searcher.SizeLimit = sizeLimit;
        }

        /// <summary>
        /// Signs in with the given account instead of the stored one; secure asks for a signed
        /// (Kerberos/NTLM) bind rather than a plain one.
        /// </summary>
        public LdapSearcher(string path, string userName, string password, bool secure)
        {
            m_entry = new DirectoryEntry(WithServer(path), userName, password, secure ? AuthenticationTypes.Secure : AuthenticationTypes.None);
            m_searcher = new DirectorySearcher(m_entry);
            m_searcher.Filter = "(objectClass=*)";
            m_searcher.SearchScope = SearchScope.Base;
        }

        public void Dispose()
        {
            m_searcher.Dispose();
            m_entry.Dispose();
        }

        public void SetPropertiesToLoad(string[] properties)
        {
            m_searcher.PropertiesToLoad.Clear();
            m_searcher.PropertiesToLoad.AddRange(properties);
        }

        public void SetPropertiesToLoad_All()
        {
            m_searcher.PropertiesToLoad.Clear();
        }

        /// <summary>
        /// Only the path of each hit is wanted.
        /// </summary>
        public void SetPropertiesToLoad_NotUsed()
        {
            m_searcher.PropertiesToLoad.Clear();
            m_searcher.PropertiesToLoad.Add(AccountDirectory.AD_PROPERTY_NAME);
        }

        /// <summary>
        /// One account by its account name, or by its display name; exact, or else starting with
        /// the given text.
        /// </summary>
        public void SetFilterAccount(bool exact, string samAccountName, bool IsSearchByAccountName)
        {
            SetSubtreeFilter("(" + NameAttribute(IsSearchByAccountName) + "=" + Escape(samAccountName) + (exact ? "" : "*") + ")");
        }

        /// <summary>
        /// The chosen kinds of account whose name starts with (Forward) or contains (Partial) the
        /// words; empty words match every name.
        /// </summary>
        public void SetFilterAccountMatch(bool group, bool other, bool user, bool computer, string words, bool IsSearchByAccountName, SearchOpt_Match match)
        {
            string filter = "(&" + AccountDirectory.GetADCondition(group, other, user, computer);
            if (!string.IsNullOrEmpty(words))
            {
                filter += "(" + NameAttribute(IsSearchByAccountName) + "=" + (match == SearchOpt_Match.Partial ? "*" : "") + Escape(words) + "*)";
            }
            SetSubtreeFilter(filter + ")");
        }

        public SearchResult FindOne()
        {
            return m_searcher.FindOne();
        }

        public SearchResultCollection FindAll()
        {
            return m_searcher.FindAll();
        }

        private void SetSubtreeFilter(string filter)
        {
            m_searcher.Filter = filter;
            m_searcher.SearchScope = SearchScope.Subtree;
        }

        private static string NameAttribute(bool IsSearchByAccountName)
        {
            return IsSearchByAccountName ? AccountDirectory.AD_PROPERTY_SAMACCOUNTNAME : AccountDirectory.AD_PROPERTY_NAME;
        }

        /// <summary>
        /// Filter value escaping (RFC 4515): a typed * ( ) or \ is matched as itself.
        /// </summary>
        private static string Escape(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '(' || c == ')' || c == '\\' || c == '\0')
                {
                    sb.Append('\\').Append(((int)c).ToString("x2"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Windows finds a domain controller for a path without a server (LDAP://DC=corp,DC=example);
        /// Mono's provider would take the DN for the server, so there the domain's DNS name
        /// (corp.example) is named as the server.
        /// </summary>
        internal static string WithServer(string path)
        {
            if (s_IsWindows || !path.StartsWith(AccountDirectory.LDAP_PREFIX, StringComparison.OrdinalIgnoreCase))
            {
                return path;
            }
            string dn = path.Substring(AccountDirectory.LDAP_PREFIX.Length);
            int slash = dn.IndexOf('/');
            int equal = dn.IndexOf('=');
            if (equal < 0 || (slash >= 0 && slash < equal))
            {
                return path;
            }
            return AccountDirectory.LDAP_PREFIX + AccountDirectory.ConvertDnDcToDnsDomainName(dn.ToUpperInvariant()) + "/" + dn;
        }
    }
}
