/*
 * One stored directory credential: DNS domain, account and the protected password, each as a
 * value field (the shape LDAP_Password and the settings file use).
 */
namespace FileAuthorityDesigner.Lib
{
    public class LdapPasswordEntry
    {
        public StrValue strDNSDomainName;
        public StrValue strNTAccount_LongName_Fixed;
        public StrValue strNTAccount_Password;

        public struct StrValue
        {
            public string value;
        }
    }
}
