/*
 * Keeps the directory passwords of the settings file unreadable to other users (the Windows data
 * protection of the current user) and hands the stored entries to the directory lookups.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace FileAuthorityDesigner.Lib
{
    internal static class LdapPasswordStore
    {
        public static string Protect(string password)
        {
            if (string.IsNullOrEmpty(password)) { return ""; }
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser));
        }

        public static string Unprotect(string protectedPassword)
        {
            if (string.IsNullOrEmpty(protectedPassword)) { return ""; }
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(protectedPassword), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// From now on each domain's lookups sign in with its stored account.
        /// </summary>
        public static void Apply(List<LdapPasswordEntry> entries)
        {
            List<AccountDirectory.LdapCredential> credentials = new List<AccountDirectory.LdapCredential>();
            foreach (LdapPasswordEntry entry in entries)
            {
                AccountDirectory.LdapCredential credential;
                credential.DnsDomainName = entry.strDNSDomainName.value ?? "";
                credential.UserName = entry.strNTAccount_LongName_Fixed.value;
                credential.Password = Unprotect(entry.strNTAccount_Password.value);
                credentials.Add(credential);
            }
            AccountDirectory.SetLdapCredentials(credentials);
        }
    }
}
