/*
 * The department of a domain account (its directory "department"), for the reverse-lookup sheet;
 * each account is looked up once per report.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner.Core
{
    /// <summary>
    /// Results are kept in m_departments, including "" for failures, so a failed lookup is not
    /// retried by the same instance.
    /// </summary>
    internal class AccountDepartment
    {
        private const string AD_PROPERTY_DEPARTMENT = "department";
        /// <summary>
        /// Names that differ only in letter case share one cache entry.
        /// </summary>
        private readonly Dictionary<string, string> m_departments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// "" for an account of no domain, without a department, or that cannot be looked up.
        /// </summary>
        public string Get(string strNTAccount_LongName_Fixed)
        {
            string department;
            if (m_departments.TryGetValue(strNTAccount_LongName_Fixed, out department))
            {
                return department;
            }
            department = "";
            try
            {
                AccountName name = AccountName.FromFixed(strNTAccount_LongName_Fixed);
                // Only the two directory-search name types are queried; any other account is
                // cached as "" without a lookup.
                if (name.Type == AccountNameType.SEARCH_AD_ThisPCDomain || name.Type == AccountNameType.SEARCH_AD_NotThisPCDomain)
                {
                    using (LdapSearcher searcher = new LdapSearcher(AccountDirectory.GetLdapPathForAccount(strNTAccount_LongName_Fixed, "")))
                    {
                        searcher.SetPropertiesToLoad(new[] { AD_PROPERTY_DEPARTMENT });
                        // FindOne takes the first match for the account's SamAccountName.
                        searcher.SetFilterAccount(true, name.SamAccountName, true);
                        SearchResult result = searcher.FindOne();
                        // If the result lacks the property, the null-conditional makes the
                        // comparison false, so the department stays "".
                        if (result != null && result.Properties[AD_PROPERTY_DEPARTMENT]?.Count > 0)
                        {
                            department = result.Properties[AD_PROPERTY_DEPARTMENT][0].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and "" is cached for the account.
                FADLog.Error(strNTAccount_LongName_Fixed, ex);
            }
            m_departments[strNTAccount_LongName_Fixed] = department;
            return department;
        }
    }
}
