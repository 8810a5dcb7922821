/*
 * An account column of a report sheet: its index among the account columns and the account's
 * name with BUILTIN fixed to its server.
 */
namespace FileAuthorityDesigner
{
    internal class UserSid
    {
        public int nColumn;
        public string strNTAccount_LongName_Fixed;
    }
}
