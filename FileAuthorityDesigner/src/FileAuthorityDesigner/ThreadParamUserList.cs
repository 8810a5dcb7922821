/*
 * The parameters and running state of a user list or user matrix output, and of one user list
 * search: its options, the account found last and the row it becomes.
 */
using System.Collections;
using System.DirectoryServices;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    public enum UserListMode
    {
        ListView,
        SpreadGear,
    }

    public partial class UserList
    {
        public enum TypeUserListSearchType
        {
            /// <summary>
            /// The typed names are looked up one by one (pick mode's OK).
            /// </summary>
            OK,
            Search,
        }
    }

    public class ThreadParamUserList : OutputThreadParam
    {
        public Xlsx.XSheetInfo xsInfo;
        public Hashtable htUserSids;
        internal AccountProperty m_torvolio_NTAccountProperty;
        public string strNTAccount_LongName_Fixed;
        public string strServerName_Fixed;
        public string RecurciveTopLevel_strLDAP_DN_Full;
        public bool IsDiplayDetail;
        public bool IsDiplayPath;
        public bool IsBoxUserMatrix;
        public bool IsContainComputer;
        public bool LicencePassed;
        public int nRecurciveLevel_Current;
    }

    public class ThreadParamUserList_SearchAccount : ThreadParamUserList
    {
        public string strNTAccount_samAccountName;
        public string strFilterOU;
        /// <summary>
        /// True: the words are account names; false: display names.
        /// </summary>
        public bool blSearch_Option;
        public bool IscheckBoxGroup;
        public bool IscheckBoxUser;
        public bool IscheckBoxOther;
        public bool IscheckBoxWellKnown;
        public bool IsRowSort;
        public UserList.TypeUserListSearchType typeUserListSearchType;
        public UserListMode userListMode;
        internal SearchOpt_Match searchOpt_Match;
        public int nRecurciveLevel;
        public int nRecurciveRowStart;
        public int nRecurciveRowEnd;
        public int nRecurciveRow;
        public int nMaxRow;
        /// <summary>
        /// The list's columns for the account found last: name, prefix, group or user, display
        /// name, description, path.
        /// </summary>
        public string[] lvData;

        public bool IsMaxRowOver
        {
            get { return xsInfo.IDX_RowCount >= nMaxRow; }
        }

        internal void ConvertTorvolioD_NTAccountPropertyAD(SearchResult searchResult)
        {
            AccountProperty accountProperty = new AccountProperty();
            accountProperty.SetAD(searchResult);
            ConvertTorvolioD_NTAccountProperty(accountProperty);
        }

        internal void ConvertTorvolioD_NTAccountPropertyNT(DirectoryEntry directoryEntry)
        {
            AccountProperty accountProperty = new AccountProperty();
            accountProperty.SetNT(directoryEntry, strServerName_Fixed);
            ConvertTorvolioD_NTAccountProperty(accountProperty);
        }

        internal void ConvertTorvolioD_NTAccountPropertyWellKnown(string prefix, string samAccountName)
        {
            AccountProperty accountProperty = new AccountProperty();
            accountProperty.SetWellKnown(prefix, samAccountName);
            ConvertTorvolioD_NTAccountProperty(accountProperty);
        }

        internal void ConvertTorvolioD_NTAccountProperty(AccountProperty accountProperty)
        {
            m_torvolio_NTAccountProperty = accountProperty;
            lvData = new string[]
            {
                accountProperty.SamAccountName,
                accountProperty.Prefix,
                accountProperty.GroupOrUserName,
                accountProperty.FullName,
                accountProperty.Description,
                accountProperty.Path,
            };
        }
    }
}
