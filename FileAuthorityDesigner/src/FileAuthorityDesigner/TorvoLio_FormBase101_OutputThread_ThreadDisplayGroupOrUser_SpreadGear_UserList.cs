/*
 * Builds a user-matrix worksheet in which each row describes one group or user account and each
 * column from index 6 onward stands for an account that the row account has as a member or is a
 * member of. Init_SpreadGearManager_UserMatrix must run first: it stores the thread parameters
 * that every other method reads and copies the template header. UserMatrix_AddRow fills one row
 * and calls UserMatrix_AddColumn for each related account, which assigns columns through the
 * shared htUserSids table. New columns are filled by the base class's display methods, whose two
 * overrides here resolve the account and write its header cell. The sheet is written only while
 * the lock from GetLock_wbv is held.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using SpreadsheetGear;
using Weldaria.Common.Object;
using Weldaria.Common.SpreadGear;

namespace FileAuthorityDesigner
{
    public class TorvoLio_FormBase101_OutputThread_ThreadDisplayGroupOrUser_SpreadGear_UserList:TorvoLio_FormBase101_OutputThread_ThreadDisplayGroupOrUser_SpreadGear
    {
        
        /// <summary>
        /// Column 3 is where the template freezes panes; it also holds the server name and domain
        /// cells in header rows 0 and 1.
        /// </summary>
        private const int CONST_OUTPUT_EXCEL_COLUMN_FreezePane = 3;
        private STRUCT_strServerName_FileRoot m_strServerName_FileRoot;
        protected ThreadParamUserList m_ThreadParamUserMatrix;
        private const string CELL_MARK_MEMBER = "m";
        private const string CELL_MARK_MEMBEROF = "o";
        private const string CELL_MARK_MAX = "MAX";
        /// <summary>
        /// The matrix has at most 10000 distinct account columns, starting at column 6. Regular
        /// columns therefore run from 6 to 10005, and column 10006 collects every overflow mark.
        /// </summary>
        private const int MAX_COL_AUTHOLITY = 10000;
        private const int CONST_OUTPUT_EXCEL_COLUMN_Autholity = 6;

        /// <summary>
        /// Throws when threadParamUserList is null, before any field is set. The row counter is
        /// reset here, so a second call starts the row count again.
        /// </summary>
        protected void Init_SpreadGearManager_UserMatrix(ThreadParamUserList threadParamUserList, STRUCT_strServerName_Fixed strServerName_Fixed, decimal nMaxRow, ProcType_SpreadGearHeaderCopy procType_SpreadGearHeaderCopy, STRUCT_strServerName_FileRoot strServerName_FileRoot)
        {
            if (threadParamUserList == null)
            {
                throw new Exception(TorvoLio_MessageManager.Message(1032));
            }
            //Copy From Template and Setting
            m_ThreadParamUserMatrix = threadParamUserList;
            m_strServerName_FileRoot = strServerName_FileRoot;
            // The template file sits in the executable's directory, and its name comes from
            // message 1031. The header is copied into the worksheet held by wsInfo.
            TorvoLio_SpreadGearFunc.SpreadGearHeaderCopy(m_wbv, m_ThreadParamUserMatrix.wsInfo, Path.GetDirectoryName(Application.ExecutablePath) + "\\" + TorvoLio_MessageManager.Message(1031), CONST_OUTPUT_EXCEL_COLUMN_FreezePane, procType_SpreadGearHeaderCopy, TorvoLio_MessageManager.Message(1030));
            m_ThreadParamUserMatrix.wsInfo.IDX_RowCount = 0;
            //Add Basic Data
            GetLock_wbv();
            try
            {
                // Header cells are placed relative to the freeze column. Column 3 gets the server
                // name in row 0 and the domain short name in row 1; column 5 gets the current time
                // in row 0 and nMaxRow in row 1.
                m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[0, CONST_OUTPUT_EXCEL_COLUMN_FreezePane].Value = strServerName_Fixed.value;
                m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[1, CONST_OUTPUT_EXCEL_COLUMN_FreezePane].Value = TorvoLio_Directory.GetThisPC_Domain_ShortName().value;
                m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[0, CONST_OUTPUT_EXCEL_COLUMN_FreezePane + 2].Value = DateTime.Now;
                m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[1, CONST_OUTPUT_EXCEL_COLUMN_FreezePane + 2].Value = nMaxRow;
            }
            finally
            {
                ReleaseLock_wbv();
            }
        }

        protected void UserMatrix_AddRow(int nPos)
        {
            //0:index
            //1:DisplayName
            //2:NtAccount
            //3:ServerName
            //4:Description
            //5:Path


            // Add CONST_ROWS_HEADDER_COUNT
            int nRow = nPos + m_ThreadParamUserMatrix.wsInfo.ntemplateHeaderRangeRowCount;
            // The lock is held for the whole row except around the directory lookups below. The
            // outer finally releases it once, which balances this acquire and the inner
            // re-acquire.
            GetLock_wbv();
            try
            {
                // No account property was resolved, so the row becomes an error row. It shows the
                // error marker, the message with the LDAP DN, the account name and the server.
                if ((m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty == null))
                {
                    //Colum0:-1
                    m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 0].Value = CONST_ERROR_GROUPORUSER;
                    //Colum1
                    STRUCT_strLDAP_DN_DC strLDAP_DN_DC = TorvoLio_Directory.GetLDAP_DN_DC(m_ThreadParamUserMatrix.strNTAccount_LongName_Fixed, "");
                    m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 1].Value = TorvoLio_MessageManager.Message(1016) + "; strLDAP_DN_DC=" + strLDAP_DN_DC.value;
                    //Colum2
                    m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 2].Value = m_ThreadParamUserMatrix.strNTAccount_LongName_Fixed.value;
                    //Colum3
                    m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 3].Value = m_ThreadParamUserMatrix.strServerName_Fixed.value;
                }
                else
                {
                    //BackColor
                    System.Drawing.Color BackColor = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.colorGroupOrUser;
                    // Both conditions are always evaluated because of the non-short-circuit
                    // operator. Only the first three cells are colored, and only when a color
                    // exists and CLRRMV is off.
                    if ((BackColor != System.Drawing.Color.Empty) & ((!FADConfig.fadConfig.CLRRMV)))
                    {
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 0].Interior.Color = BackColor;
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 1].Interior.Color = BackColor;
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 2].Interior.Color = BackColor;
                    }
                    m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 0].Value = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.nGroupUserSortOrder;
                    m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 1].Value = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.strGroupOrUserName;
                    m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 2].Value = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.strNTAccount_LongName_Fixed.value;
                    m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 3].Value = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.strNTAccount_FullName.value;
                    if ((m_ThreadParamUserMatrix.IsDiplayDetail))
                    {
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 4].Value = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.strNTAccount_Descritpion.value;
                    }
                    if ((m_ThreadParamUserMatrix.IsDiplayPath))
                    {
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 5].Value = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.strPath;
                    }
                    // When IsPeldaLix is set, column 5 is prefixed with the top-level DN and the
                    // recursion level, separated by semicolons. The prefix goes in front of the
                    // path if IsDiplayPath already wrote it, and in front of an empty value
                    // otherwise.
                    if ((FADConfig.IsPeldaLix))
                    {
                        string strDisplay = m_ThreadParamUserMatrix.RecurciveTopLevel_strLDAP_DN_Full + ";" + m_ThreadParamUserMatrix.nRecurciveLevel_Current + ";";
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 5].Value = strDisplay + m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, 5].Value;
                    }
                    if ((m_ThreadParamUserMatrix.IsBoxUserMatrix))
                    {
                        // Without a licence, the flag is cleared once IDX_RowCount reaches 9.
                        // Later rows then skip the member columns, but this row still gets them
                        // because the block has already been entered.
                        if ((!m_ThreadParamUserMatrix.LicencePassed))
                        {
                            if ((m_ThreadParamUserMatrix.wsInfo.IDX_RowCount >= 9))
                            {
                                //Just 10
                                m_ThreadParamUserMatrix.IsBoxUserMatrix = false;
                            }
                        }
                        ArrayList arraylistMembers = null;
                        ArrayList arraylistMemberofs = null;
                        //Area TorvoLio_Directory.GetAllMemberOfOrMemberByCache Taking Too Long
                        try
                        {
                            // The workbook lock is released while members and member-ofs are
                            // fetched, since these lookups can take long. Other threads can then
                            // write to the sheet meanwhile. A failure is only logged, which leaves
                            // one or both lists null so that their columns are skipped.
                            ReleaseLock_wbv();
                            arraylistMembers = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.GetMembers();
                            arraylistMemberofs = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.GetMemberofs();
                        }
                        catch (Exception ex)
                        {
                            TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                        }
                        finally
                        {
                            GetLock_wbv();
                        }

                        if (((arraylistMembers) != null))
                        {
                            foreach (string dn in arraylistMembers)
                            {
                                UserMatrix_AddColumn(nRow, dn, CELL_MARK_MEMBER);
                            }
                        }
                        // Member-of marks are written after member marks. If an account appears in
                        // both lists, it shares one column and its cell ends as "o".
                        if (((arraylistMemberofs) != null))
                        {
                            foreach (string dn in arraylistMemberofs)
                            {
                                UserMatrix_AddColumn(nRow, dn, CELL_MARK_MEMBEROF);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ReleaseLock_wbv();
            }
        }

        /// <summary>
        /// Maps an account string to its matrix column and writes the mark at that column in nRow.
        /// The same string always reuses the column first assigned to it.
        /// </summary>
        private void UserMatrix_AddColumn(int nRow, string strNTAccountOrCN, string strCellMark)
        {
            int nColumn = 0;
            object objectHash = m_ThreadParamUserMatrix.htUserSids[strNTAccountOrCN];
            bool IsMarkMax = false;
            if ((objectHash == null))
            {
                // Once 10000 accounts are registered, new ones are not added to the table. They
                // all write "MAX" into column 10000 + 6 = 10006.
                if ((m_ThreadParamUserMatrix.htUserSids.Count >= MAX_COL_AUTHOLITY))
                {
                    IsMarkMax = true;
                    nColumn = 10000 + 6;
                }
                else
                {
                    UserSid torvolio_UserSid = new UserSid();
                    // The column index is the table count before the add. For example, the first
                    // account gets index 0, which is sheet column 6, and the third gets index 2,
                    // which is column 8.
                    torvolio_UserSid.nColumn = m_ThreadParamUserMatrix.htUserSids.Count;
                    m_ThreadParamUserMatrix.htUserSids.Add(strNTAccountOrCN, torvolio_UserSid);
                    nColumn = CONST_OUTPUT_EXCEL_COLUMN_Autholity + torvolio_UserSid.nColumn;
                    // Row 7 is the column header row. It first receives the raw string, and the
                    // callback below later overwrites it with the resolved long name.
                    m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[7, nColumn].Value = strNTAccountOrCN;
                    // A CN-style string is resolved by its LDAP DN. Anything else is treated as an
                    // NT account and resolved against the file-root server saved at init. Either
                    // way the target column is passed along.
                    if (TorvoLio_NTAccountString.IsNTAccount_CNName(strNTAccountOrCN))
                    {
                        STRUCT_strLDAP_DN_Full strLDAP_DN_Full;
                        strLDAP_DN_Full.value = strNTAccountOrCN;
                        ThreadDisplayGroupOrUserByCN(TypeThreadDisplayGroupOrUser.Virtual_UserList, strLDAP_DN_Full, nColumn);
                    }
                    else
                    {
                        STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;
                        strNTAccount_LongName_Fixed.value = strNTAccountOrCN;
                        ThreadDisplayGroupOrUserByNTAccount(TypeThreadDisplayGroupOrUser.Virtual_UserList, strNTAccount_LongName_Fixed, nColumn, this.m_strServerName_FileRoot);
                    }
                }
            }
            else
            {
                nColumn = CONST_OUTPUT_EXCEL_COLUMN_Autholity + ((UserSid)objectHash).nColumn;
            }
            if (IsMarkMax)
                m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, nColumn].Value = CELL_MARK_MAX;
            else
            m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, nColumn].Value = strCellMark;
        }

        /// <summary>
        /// Looks up the account property from the directory cache. It searches by NT account and
        /// file-root server when no CN name is set, and by LDAP DN otherwise. A null result is only
        /// logged, and the callback below then skips the header rewrite.
        /// </summary>
        protected override void ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(TorvoLio_FormBase101_OutputThread_ThreadDisplayGroupOrUser_SpreadGear.ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            if (((classThreadDisplayGroupOrUser.strCN_Name_LongName.value == null)))
            {
                classThreadDisplayGroupOrUser.torvolio_NTAccountProperty = TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByNTAccount_Cache(classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed, classThreadDisplayGroupOrUser.strServerName_FileRoot);
                if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
                {
                    string strError = TorvoLio_MessageManager.Message(1033) + classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed.value;
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", new Exception(strError));
                }
            }
            else
            {
                classThreadDisplayGroupOrUser.torvolio_NTAccountProperty = TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByLDAP_DN_Full_Cache(classThreadDisplayGroupOrUser.strCN_Name_LongName);
                if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
                {
                    string strError = TorvoLio_MessageManager.Message(1034) + classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed.value;
                    TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", new Exception(strError));
                }
            }
        }
        protected override void CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(TorvoLio_FormBase101_OutputThread_ThreadDisplayGroupOrUser_SpreadGear.ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
        {
            // The column is filled through the shared helper in both the error and success cases,
            // with CLRRMV controlling the coloring. Only on success with a resolved property is
            // header row 7 replaced by the account's long name.
            SetUserColumn_OF_FADSheet_OR_UserMatrixSheet(m_ThreadParamUserMatrix.wsInfo, classThreadDisplayGroupOrUser, param_ex,FADConfig.fadConfig.CLRRMV);
            if ((param_ex == null) & (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty != null))
            {
                m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[7, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.strNTAccount_LongName_Fixed.value;
            }
        }

        protected void SortNtAccount_UserMatrix(bool IsRowSort)
        {
            // The last account column is derived from the htUserSids table, with a start of column
            // 6 and a cap of 10000. Both sorts use this column as their right edge.
            int nColumnEnd = SpreadGearFunc.GetColumnEnd(m_ThreadParamUserMatrix.htUserSids, CONST_OUTPUT_EXCEL_COLUMN_Autholity, MAX_COL_AUTHOLITY);
            // The row sort is optional and starts below the template header rows, at column 0. The
            // column sort after it always runs, starting at row 5 and covering only the account
            // columns from column 6.
            if ((IsRowSort))
            {
                SpreadGearFunc.SortNtAccount(m_wbv, m_ThreadParamUserMatrix.wsInfo, SortOrientation.Rows, m_ThreadParamUserMatrix.wsInfo.ntemplateHeaderRangeRowCount, 0, nColumnEnd);
            }
            //Second
            SpreadGearFunc.SortNtAccount(m_wbv, m_ThreadParamUserMatrix.wsInfo, SortOrientation.Columns, 5, CONST_OUTPUT_EXCEL_COLUMN_Autholity, nColumnEnd);
        }
        
    }
}
