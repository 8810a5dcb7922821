/*
 * An owner as Windows shows it: "Display name (DOMAIN\account)".
 */
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    internal static class OwnerText
    {
        /// <summary>
        /// DOMAIN\alice becomes "Alice Able (DOMAIN\alice)" (the account name when it has no
        /// display name); an owner without a domain, such as a SID, stays as it is.
        /// </summary>
        public static string ToWindowsStyle(string strOwner)
        {
            int nYen = strOwner.IndexOf('\\');
            if (nYen < 0)
            {
                return strOwner;
            }
            AccountProperty account = AccountDirectory.GetPropertyByAccountCached(strOwner, "");
            string strName = account != null && !string.IsNullOrEmpty(account.FullName) ? account.FullName : strOwner.Substring(nYen + 1);
            return strName + " (" + strOwner + ")";
        }
    }
}
