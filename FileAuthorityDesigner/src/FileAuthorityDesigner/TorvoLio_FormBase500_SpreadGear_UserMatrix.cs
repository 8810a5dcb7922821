/*
 * Drives a user-against-permission matrix sheet. Initialisation copies the template header, builds
 * a UserMatrixSheet with this form as its host, and writes the search conditions. The sheet asks
 * for account lookups through IUserMatrixHost, by distinguished name or by NT account name. A
 * pool-thread step resolves the account property from the directory cache, and the callback then
 * fills the user column and writes the long name into the worksheet. Init must run before AddRow
 * or Sort, since both use the sheet without a null check.
 */
using FileAuthorityDesigner.Core;
using FileAuthorityDesigner.Lib;
using System;

namespace FileAuthorityDesigner
{
    public class TorvoLio_FormBase500_SpreadGear_UserMatrix : TorvoLio_FormBase400_SpreadGear_CommonFunc, IUserMatrixHost
    {
        /// <summary>
        /// Freeze-pane column passed to the header copy in Init.
        /// </summary>
        private const int CONST_OUTPUT_EXCEL_COLUMN_FreezePane = 3;

        /// <summary>
        /// Shared between the matrix sheet and the lookup callbacks, which read its xsInfo
        /// worksheet; assigned only in Init.
        /// </summary>
        protected ThreadParamUserList m_ThreadParamUserMatrix = null;

        /// <summary>
        /// Created in Init. PrepareColumnKeys skips when it is null, but AddRow and Sort do not.
        /// </summary>
        private UserMatrixSheet m_userMatrix = null;

        private const int CONST_OUTPUT_EXCEL_COLUMN_Autholity = 6;

        #region SpreadGearManager_UserList関連

        protected void Init_SpreadGearManager_UserMatrix(ThreadParamUserList threadParamUserList, string strServerName_Fixed, decimal nMaxRow, ProcType_SpreadGearHeaderCopy procType_SpreadGearHeaderCopy, string strServerName_FileRoot)
        {
            // A null parameter throws before any field is touched, so earlier state is kept.
            if (null == threadParamUserList) { throw new Exception(Messages.Message(1032)); }
            m_ThreadParamUserMatrix = threadParamUserList;
            // The header is copied into the worksheet before the sheet object is built and its
            // conditions are written.
            XlsxHeaderCopy(m_ThreadParamUserMatrix.xsInfo, OutputTemplate.Path(Messages.Message(1031)), CONST_OUTPUT_EXCEL_COLUMN_FreezePane, procType_SpreadGearHeaderCopy, Messages.Message(1030));
            m_userMatrix = new UserMatrixSheet(m_ThreadParamUserMatrix, strServerName_FileRoot, this, FADConfig.fadConval.CLRRMV, FADConfig.IsNeoMax);
            m_userMatrix.WriteConditions(strServerName_Fixed, nMaxRow);
        }

        protected void UserMatrix_AddRow(int nPos)
        {
            m_userMatrix.AddRow(nPos);
        }

        internal void UserMatrix_PrepareColumnKeys(AccountProperty property)
        {
            if (m_userMatrix != null)
                m_userMatrix.PrepareColumnKeys(property);
        }

        #region IUserMatrixHost実装

        /// <summary>
        /// Hands the form's own SheetLock to the sheet, so both lock on the same object.
        /// </summary>
        object IUserMatrixHost.SheetLock => SheetLock;

        void IUserMatrixHost.LookupColumnByCN(string strLDAP_DN_Full, int nColumn)
        {
            // Queues the lookup under the Virtual_UserList type, carrying the column so the result
            // can be placed later.
            ThreadDisplayGroupOrUserByCN(TypeThreadDisplayGroupOrUser.Virtual_UserList, strLDAP_DN_Full, nColumn);
        }

        void IUserMatrixHost.LookupColumnByNTAccount(string strNTAccount_LongName_Fixed, int nColumn, string strServerName_FileRoot)
        {
            ThreadDisplayGroupOrUserByNTAccount(TypeThreadDisplayGroupOrUser.Virtual_UserList, strNTAccount_LongName_Fixed, nColumn, strServerName_FileRoot);
        }
        #endregion

        /// <summary>
        /// With no DN, the account is resolved by NT account name and file-root server; otherwise
        /// by DN. A failed lookup is logged and leaves torvolio_NTAccountProperty null, which the
        /// callback checks.
        /// </summary>
        protected override void ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            if (classThreadDisplayGroupOrUser.strLDAP_DN_Full == null)
            {
                classThreadDisplayGroupOrUser.torvolio_NTAccountProperty = AccountDirectory.GetPropertyByAccountCached(classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed, classThreadDisplayGroupOrUser.strServerName_FileRoot);
                if (null == classThreadDisplayGroupOrUser.torvolio_NTAccountProperty)
                {
                    string strMsg = Messages.Message(1033) + classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed;
                    FADLog.Error("", new Exception(strMsg), 108, "ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn", "C:\\work\\rel3032\\FileAuthorityDesigner_v3_dnf45\\FAD\\TorvoLio_FormBase500_SpreadGear_UserMatrix.cs");
                    return;
                }
            }
            else
            {
                classThreadDisplayGroupOrUser.torvolio_NTAccountProperty = AccountDirectory.GetPropertyByDNCached(classThreadDisplayGroupOrUser.strLDAP_DN_Full);
                if (null == classThreadDisplayGroupOrUser.torvolio_NTAccountProperty)
                {
                    string strMsg = Messages.Message(1034) + classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed;
                    FADLog.Error("", new Exception(strMsg), 117, "ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn", "C:\\work\\rel3032\\FileAuthorityDesigner_v3_dnf45\\FAD\\TorvoLio_FormBase500_SpreadGear_UserMatrix.cs");
                }
            }
        }

        protected override void CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
        {
            // Called even on error or a null property, so the shared helper sees param_ex as well.
            SetUserColumn_OF_FADSheet_OR_UserMatrixSheet(m_ThreadParamUserMatrix.xsInfo, classThreadDisplayGroupOrUser, param_ex, FADConfig.fadConval.CLRRMV);
            // The long name is written only when there is no exception and the account resolved.
            if (null == param_ex && classThreadDisplayGroupOrUser.torvolio_NTAccountProperty != null)
            {
                // Row 7 of the list worksheet, in the column carried by the lookup request.
                m_ThreadParamUserMatrix.xsInfo.listWorkSheet.Cells[7, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.LongNameFixed;
            }
        }

        protected void SortNtAccount_UserMatrix(bool IsRowSort)
        {
            // The flag is passed unchanged to the sheet's Sort.
            m_userMatrix.Sort(IsRowSort);
        }

        #endregion
    }
}
