/*
 * Caches account-property lookups in two static hashtables: one keyed by the full LDAP DN, the
 * other by the account name joined with the server/file-root value, each guarded by its own lock
 * object. On a miss, the inherited directory lookup runs with Group_SID, and whatever it returns
 * is stored and handed back. SetLDAPPassword first clears these caches and the base classes'
 * caches, then registers per-domain credentials in TorvoLio_Directory's shared table, so earlier
 * results do not outlive a credential change.
 */
namespace Weldaria.Common.Object
{
	public class TorvoLio_DirectoryGetNTAccountPropertyCache : TorvoLio_DirectoryGetNTAccountProperty
    {
        /// <summary>
        /// Maps a DN string to its looked-up property object; only
        /// GetNTAccountPropertyByLDAP_DN_Full_Cache reads or fills it, under
        /// syncObject_GetNTAccountPropertyByLDAP_DN_Full_Cache.
        /// </summary>
        private static System.Collections.Hashtable m_htGetNTAccountPropertyByLDAP_DN_Full_Cache = new System.Collections.Hashtable();
        static object syncObject_GetNTAccountPropertyByLDAP_DN_Full_Cache = new object();
        /// <summary>
        /// Drops every entry by swapping in fresh hashtables instead of removing keys one by one.
        /// </summary>
        protected static void CacheClear_For_TorvoLio_TorvoLio_DirectoryGetNTAccountPropertyCache()
        {
            m_htGetNTAccountPropertyByLDAP_DN_Full_Cache = new System.Collections.Hashtable();
            m_htsyncObject_GetNTAccountPropertyByNTAccount_Cache = new System.Collections.Hashtable();
        }
        /// <summary>
        /// Clears the inherited caches as well as this class's two, so no cached lookup remains
        /// from before the call.
        /// </summary>
        private static void CacheClearAll()
        {
            CacheClear_For_TorvoLio_Directory();
            CacheClear_For_TorvoLio_DirectoryFindOne();
            CacheClear_For_TorvoLio_DirectoryGetNTAccountProperty();
            CacheClear_For_TorvoLio_TorvoLio_DirectoryGetNTAccountPropertyCache();
        }
        public static void SetLDAPPassword(System.Collections.Generic.List<STRUCT_LDAPPassword> LDAPPasswords)
        {
            try
            {
                CacheClearAll();
                
                // Each entry with a non-empty domain name is registered at most once; a domain
                // already in the table keeps its earlier credentials.
                foreach (STRUCT_LDAPPassword LDAPPassword in LDAPPasswords)
                {
                    STRUCT_LDAPPassword LDAPPasswordITem = LDAPPassword;
                    if (LDAPPasswordITem.strDNSDomainName.value != "")
                    {
                        if (TorvoLio_Directory.Static_ht_strDNSDomainName_From_strDNSDomainName.ContainsKey(LDAPPasswordITem.strDNSDomainName.value)  == false)
                        {

                            // Builds a fresh struct rather than editing the caller's item, storing
                            // the lowercased domain and the password as returned by Unprotect.
                            LDAPPasswordITem = new STRUCT_LDAPPassword();
                            LDAPPasswordITem.strDNSDomainName.value = LDAPPassword.strDNSDomainName.value.ToLower();
                            LDAPPasswordITem.strNTAccount_LongName_Fixed.value = LDAPPassword.strNTAccount_LongName_Fixed.value;
                            LDAPPasswordITem.strNTAccount_Password.value = FileAuthorityDesigner.Lib.LdapPasswordStore.Unprotect(LDAPPassword.strNTAccount_Password.value);
                            // The table key is lowercased too, so "Corp.Local" is stored under
                            // "corp.local".
                            TorvoLio_Directory.Static_ht_strDNSDomainName_From_strDNSDomainName[LDAPPassword.strDNSDomainName.value.ToLower()] = LDAPPasswordITem;
                        }
                    }
                }
            }
            catch (System.Exception Ex)
            {
                // Logs the failure, then rethrows it to the caller.
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", Ex,78 , "SetLDAPPassword", @"C:\Users\administrator\source\repos\FileAuthorityDesigner_v3_dnf45\Weldaria_dnf45\WeldariaCore\Weldaria.Common.Object\TorvoLio_DirectoryGetNTAccountPropertyCache.cs");
                throw Ex;
            }
        }
        public static TorvoLio_NTAccountProperty GetNTAccountPropertyByLDAP_DN_Full_Cache(STRUCT_strLDAP_DN_Full strLDAP_DN_Full)
        {
            lock (syncObject_GetNTAccountPropertyByLDAP_DN_Full_Cache)
            {
                // A stored entry is returned as-is, even if the original lookup returned null.
                if (m_htGetNTAccountPropertyByLDAP_DN_Full_Cache.ContainsKey(strLDAP_DN_Full.value))
                {
                    return (TorvoLio_NTAccountProperty)m_htGetNTAccountPropertyByLDAP_DN_Full_Cache[strLDAP_DN_Full.value];
                }

                // A miss performs the directory lookup inside the lock, so concurrent callers for
                // any DN wait for it.
                TorvoLio_NTAccountProperty torvolio = TorvoLio_DirectoryGetNTAccountProperty.GetNTAccountPropertyByCN(TypeTorvoLio_NTAccountProperty.Group_SID, strLDAP_DN_Full);
                m_htGetNTAccountPropertyByLDAP_DN_Full_Cache[strLDAP_DN_Full.value] = torvolio;
                return torvolio;
            }
        }
        private static System.Collections.Hashtable m_htsyncObject_GetNTAccountPropertyByNTAccount_Cache = new System.Collections.Hashtable();
        static object syncObject_GetNTAccountPropertyByNTAccount_Cache = new object();
        public static TorvoLio_NTAccountProperty GetNTAccountPropertyByNTAccount_Cache(STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed, STRUCT_strServerName_FileRoot strServerName_FileRoot)
        {

            lock (syncObject_GetNTAccountPropertyByNTAccount_Cache)
            {
                string sKey = strNTAccount_LongName_Fixed.value + strServerName_FileRoot.value;
                if (m_htsyncObject_GetNTAccountPropertyByNTAccount_Cache.ContainsKey(sKey))
                {
                    return (TorvoLio_NTAccountProperty)m_htsyncObject_GetNTAccountPropertyByNTAccount_Cache[sKey];
                }

                // The result is cached for this exact name-and-server pair until the next clear.
                TorvoLio_NTAccountProperty torvolio = TorvoLio_DirectoryGetNTAccountProperty.GetNTAccountPropertyByNTAccount(TypeTorvoLio_NTAccountProperty.Group_SID, strNTAccount_LongName_Fixed, strServerName_FileRoot);
                m_htsyncObject_GetNTAccountPropertyByNTAccount_Cache[sKey] = torvolio;
                return torvolio;
            }

        }
    }
}
