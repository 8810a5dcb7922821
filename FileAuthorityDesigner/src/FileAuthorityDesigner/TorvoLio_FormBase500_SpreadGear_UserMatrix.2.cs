/*
 * Builds a user matrix worksheet with one row per account and one column per distinct member or
 * group name, marked "m" or "o" for the relationship. Init_SpreadGearManager_UserMatrix must run
 * first, because it stores the shared thread parameter, copies the template header and writes the
 * run metadata. Each UserMatrix_AddRow call fills one account row. In box mode it then calls
 * UserMatrix_AddColumn for every member and memberof name, which allocates columns through the
 * shared htUserSids table. A new column starts a background lookup; the pool and callback
 * overrides here resolve the account and rewrite that column's header cell.
 * SortNtAccount_UserMatrix orders rows and account columns afterwards.
 */
using System;
using System.Windows.Forms;
using System.DirectoryServices;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using System.Collections;

using Weldaria.Common.Object;
using Weldaria.Win.Class;
using Weldaria.Common.SpreadGear;
using Weldaria.Common.APIWrapper;
using Weldaria.Win.Dialog;
using System.Drawing;

namespace FileAuthorityDesigner
{
	/// <summary>
	/// Adds the user matrix layer on top of the common spreadsheet functions. Its state lives in
	/// m_ThreadParamUserMatrix, so every method other than Init assumes Init has already stored it.
	/// </summary>
	public class TorvoLio_FormBase500_SpreadGear_UserMatrix : TorvoLio_FormBase400_SpreadGear_CommonFunc
	{
        /// <summary>
        /// Passed to the template header copy in Init as the freeze pane column.
        /// </summary>
        private const int CONST_OUTPUT_EXCEL_COLUMN_FreezePane = 3;

        /// <summary>
        /// Server and file root kept from Init and forwarded to each NT account lookup that
        /// UserMatrix_AddColumn starts.
        /// </summary>
        private STRUCT_strServerName_FileRoot m_strServerName_FileRoot;

        //=============================================================================================
		protected ThreadParamUserList m_ThreadParamUserMatrix;
		//=============================================================================================

        #region Init_SpreadGearManager_UserMatrix

            const string CELL_MARK_MEMBER = "m";
            /// <summary>
            /// Cell marks: "m" for a name returned by GetMembers, "o" for one returned by
            /// GetMemberofs, and "MAX" in the overflow column once the column table is full.
            /// </summary>
            const string CELL_MARK_MEMBEROF = "o";
            const string CELL_MARK_MAX = "MAX";

            /// <summary>
            /// Upper bound on distinct account columns. With the first column at 6, regular columns
            /// run from 6 to 10005, and overflow marks go to column 10006.
            /// </summary>
            const int MAX_COL_AUTHOLITY = 10000;
            /// <summary>
            /// First account column of the matrix. The metadata cells in Init are placed relative
            /// to it, at columns 3 and 5.
            /// </summary>
            const int CONST_OUTPUT_EXCEL_COLUMN_Autholity = 6;
            /// <summary>
            /// Prepares the sheet for a run. It also resets IDX_RowCount, which AddRow compares
            /// against the unlicensed row limit.
            /// </summary>
            protected void Init_SpreadGearManager_UserMatrix(ThreadParamUserList threadParamUserList,STRUCT_strServerName_Fixed strServerName_Fixed, decimal nMaxRow
                                                                                                        , ProcType_SpreadGearHeaderCopy procType_SpreadGearHeaderCopy
                                                                                                        , STRUCT_strServerName_FileRoot strServerName_FileRoot
                                                            )
            {
                // A null parameter stops setup before any field or sheet cell is touched, so
                // earlier state is kept.
                if (threadParamUserList == null)
                {
                    throw new Exception(TorvoLio_MessageManager.Message(1032));
                }
                m_ThreadParamUserMatrix = threadParamUserList;

                m_strServerName_FileRoot = strServerName_FileRoot;
                

                // Copies the template header into the sheet with column 3 as the freeze pane; the
                // copy mode comes from the caller.
                TorvoLio_SpreadGearFunc.SpreadGearHeaderCopy(m_wbv,m_ThreadParamUserMatrix.wsInfo,TorvoLio_SpreadGearFuncWin.TemplatePath(TorvoLio_MessageManager.Message(1031)), CONST_OUTPUT_EXCEL_COLUMN_FreezePane, procType_SpreadGearHeaderCopy, TorvoLio_MessageManager.Message(1030));

                m_ThreadParamUserMatrix.wsInfo.IDX_RowCount = 0;

                GetLock_wbv();
                try
                {
                  // Metadata block written under the lock: column 3 (6 - 3) holds the server name
                  // in row 0 and this PC's domain in row 1, and column 5 (6 - 1) holds the run
                  // time and nMaxRow.
                  m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[0, CONST_OUTPUT_EXCEL_COLUMN_Autholity-3].Value = strServerName_Fixed.value;
                  m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[1, CONST_OUTPUT_EXCEL_COLUMN_Autholity-3].Value = TorvoLio_Directory.GetThisPC_Domain_ShortName().value;
                  m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[0, CONST_OUTPUT_EXCEL_COLUMN_Autholity - 1].Value = DateTime.Now;
                m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[1, CONST_OUTPUT_EXCEL_COLUMN_Autholity - 1].Value = nMaxRow;
                }
                finally
                {
                    ReleaseLock_wbv();
                }
            }

            /// <summary>
            /// Writes the row for the account currently held in m_ThreadParamUserMatrix and, in box
            /// mode, its membership marks. nPos counts from zero below the header.
            /// </summary>
            protected void UserMatrix_AddRow(int nPos)
            {
                // Data rows start below the template header; for example, nPos 2 with an 8-row
                // header lands on row 10.
                int nRow2 = nPos + m_ThreadParamUserMatrix.wsInfo.ntemplateHeaderRangeRowCount;
                // The lock is held for the whole method except while memberships are read, and the
                // outer finally releases it.
                GetLock_wbv();
                try
                {
                    // Without a resolved account property, the row gets an error mark, an error
                    // text tagged with this method's location, and the raw logon and server names.
                    if (m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty == null)
                    {
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, 0 ].Value = CONST_ERROR_GROUPORUSER;
                        TorvoLio_Directory.GetLDAP_DN_DC(m_ThreadParamUserMatrix.strNTAccount_LongName_Fixed, "");
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, CONST_OUTPUT_EXCEL_Main_Column_GroupName].Value = TorvoLio_MessageManager.Message(FADDefine.MESSAGE_0000001007_Error_CannotADSearch) + " (@TorvoLio_FormBase500_SpreadGear_UserMatrix.DispalyGroupName.UserMatrix_AddRow)";
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, CONST_OUTPUT_EXCEL_Main_Column_LogonName].Value = m_ThreadParamUserMatrix.strNTAccount_LongName_Fixed.value;
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, CONST_OUTPUT_EXCEL_Main_Column_ServerName].Value = m_ThreadParamUserMatrix.strServerName_Fixed.value;
                    }
                    else
                    {
                        System.Drawing.Color colorGroupOrUser = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.colorGroupOrUser;
                        // Colouring applies only when the account has a colour and the CLRRMV
                        // option is off; otherwise the cells keep their current fill.
                        if (colorGroupOrUser != System.Drawing.Color.Empty && FADConfig.fadConval.CLRRMV == false)
                        {
                            m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, 0].Interior.Color = colorGroupOrUser;
                            m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, CONST_OUTPUT_EXCEL_Main_Column_GroupName].Interior.Color = colorGroupOrUser;
                            m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, CONST_OUTPUT_EXCEL_Main_Column_LogonName].Interior.Color = colorGroupOrUser;
                        }

                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, 0 ].Value = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.nGroupUserSortOrder;
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, CONST_OUTPUT_EXCEL_Main_Column_GroupName ].Value = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.strGroupOrUserName;
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, CONST_OUTPUT_EXCEL_Main_Column_LogonName].Value = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.strNTAccount_LongName_Fixed.value;
                        // In this branch, the column named for the server receives the account's
                        // full name.
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, CONST_OUTPUT_EXCEL_Main_Column_ServerName].Value = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.strNTAccount_FullName.value;
                        if (m_ThreadParamUserMatrix.IsDiplayDetail)
                        {
                            m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, CONST_OUTPUT_EXCEL_Main_Column_Description].Value = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.strNTAccount_Descritpion.value;
                        }
                        if (m_ThreadParamUserMatrix.IsDiplayPath)
                        {
                            m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, CONST_OUTPUT_EXCEL_Main_Column_Path].Value = m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.strPath;
                        }
                        // In NeoMax mode the path cell is prefixed with the top-level DN and the
                        // current recursion level. For example, top DN X at level 2 with path P
                        // becomes "X;2;P", or "X;2;" when the cell was empty.
                        if (FADConfig.IsNeoMax)
                        {
                            String s = m_ThreadParamUserMatrix.RecurciveTopLevel_strLDAP_DN_Full + ";" + m_ThreadParamUserMatrix.nRecurciveLevel_Current.ToString() + ";";
                            m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, CONST_OUTPUT_EXCEL_Main_Column_Path].Value = s + m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow2, CONST_OUTPUT_EXCEL_Main_Column_Path].Value?.ToString();
                        }

                        #region BoxUserMatrix
                        if (m_ThreadParamUserMatrix.IsBoxUserMatrix)
                        {
                            // Without a licence, once IDX_RowCount reaches 9, box mode is switched
                            // off for later rows. The current row still gets its marks, because
                            // this check already sits inside the box branch.
                            if (m_ThreadParamUserMatrix.LicencePassed == false && m_ThreadParamUserMatrix.wsInfo.IDX_RowCount >= 9)
                            {
                                m_ThreadParamUserMatrix.IsBoxUserMatrix = false;
                            }
                            ArrayList alstMemberOf = null;
                            ArrayList alstMember = null;
                            try
                            {
                                // The lock is taken again in the finally block, so the outer
                                // finally always has a held lock to release, even when a read
                                // throws.
                                ReleaseLock_wbv();//Authorizaitonの方で時間がかかるので、この期間中の他からの書き込みを受け付けるために一時的にロックを解除
                                alstMember = this.m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.GetMembers();
                                alstMemberOf = this.m_ThreadParamUserMatrix.m_torvolio_NTAccountProperty.GetMemberofs();
                            }
                            catch( Exception ex )
                            {
                                // A failed read is logged and leaves the lists null. If GetMembers
                                // throws, memberofs are not read either, so the row gets no marks.
                                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                            }
                            finally
                            {
                                GetLock_wbv();
                            }

                            #region Member
                            // Members are marked before memberofs, so a name found in both lists
                            // ends with "o" in its cell.
                            if (alstMember != null)
                            {
                                foreach (string strNTAccount_OR_strLDAP_DN_Full in alstMember)
                                {
                                    UserMatrix_AddColumn(nRow2, strNTAccount_OR_strLDAP_DN_Full, CELL_MARK_MEMBER);
                                }
                            }
                            #endregion

                            #region MemberOf
                            if (alstMemberOf != null)
                            {
                                foreach (string strNTAccount_OR_strLDAP_DN_Full in alstMemberOf)
                                {
                                    UserMatrix_AddColumn(nRow2, strNTAccount_OR_strLDAP_DN_Full, CELL_MARK_MEMBEROF);
                                }
                            }
                            #endregion
                        }
                        #endregion
                    }
                    return;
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
            /// Finds or allocates the column for one name and writes the mark into row nRow. It
            /// runs while UserMatrix_AddRow holds the workbook lock.
            /// </summary>
            void UserMatrix_AddColumn(int nRow, String strNTAccount_OR_strLDAP_DN_Full, String strCellMark)
            {
                int nColumn = 0;

                // htUserSids maps each raw name string to its column index, so an NT account name
                // and a DN string are separate keys with separate columns.
                object obSid = m_ThreadParamUserMatrix.htUserSids[strNTAccount_OR_strLDAP_DN_Full];
                bool isOverFlowUser = false;


                if (obSid == null)
                {

                // Once the table holds 10000 names, new names are not stored and all share column
                // 10006 with the MAX mark. Because they are never stored, each later occurrence
                // takes this path again.
                if (m_ThreadParamUserMatrix.htUserSids.Count >= MAX_COL_AUTHOLITY)
                {
                    isOverFlowUser = true;
                    nColumn = 10006;
                }
                else
                {
                        UserSid userSid = new UserSid();
                        // The index is the count before adding, so the first name gets index 0 and
                        // column 6, and the third gets index 2 and column 8.
                        userSid.nColumn = m_ThreadParamUserMatrix.htUserSids.Count;
                        m_ThreadParamUserMatrix.htUserSids.Add(strNTAccount_OR_strLDAP_DN_Full, userSid);

                        nColumn = CONST_OUTPUT_EXCEL_COLUMN_Autholity + userSid.nColumn;
                        // Row 7 first holds the raw name; the callback replaces it with the
                        // resolved logon name when the lookup succeeds.
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[7, nColumn].Value = strNTAccount_OR_strLDAP_DN_Full;

                        if (TorvoLio_NTAccountString.IsNTAccount_CNName(strNTAccount_OR_strLDAP_DN_Full))//CN文字列かどうか=>AD_Searchが必要
                        {
                            STRUCT_strLDAP_DN_Full strLDAP_DN_Full;
                            strLDAP_DN_Full.value = strNTAccount_OR_strLDAP_DN_Full;

                            // The column number travels with the lookup, so the callback knows
                            // which column to fill.
                            ThreadDisplayGroupOrUserByCN(TypeThreadDisplayGroupOrUser.Virtual_UserList, strLDAP_DN_Full, nColumn);

                        }
                        else
                        {
                            STRUCT_strNTAccount_LongName_Fixed strNTAccount_LongName_Fixed;
                            strNTAccount_LongName_Fixed.value = strNTAccount_OR_strLDAP_DN_Full;

                            ThreadDisplayGroupOrUserByNTAccount(TypeThreadDisplayGroupOrUser.Virtual_UserList, strNTAccount_LongName_Fixed, nColumn, m_strServerName_FileRoot);

                        }
                    }
                }
                else
                {
                    // A name seen before reuses its stored column, so every row marks the same
                    // account in the same column.
                    UserSid userSid = (UserSid)obSid;
                    nColumn = CONST_OUTPUT_EXCEL_COLUMN_Autholity + userSid.nColumn;
                }

                // An overflowing name writes MAX instead of its relationship mark, so "m" versus
                // "o" is lost in column 10006.
                if (isOverFlowUser)
                {
                    m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, nColumn].Value = CELL_MARK_MAX;
                }
                else
                {
                    m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[nRow, nColumn].Value = strCellMark;
                }
            }
            #region ThreadPoolDisplayGroupOrUser_UserMatrixSheet_SetUserColumn

                /// <summary>
                /// Pool-side work for a new column. It resolves the account property through the
                /// cache, by NT account when no DN is set and otherwise by DN, and stores it on the
                /// shared object for the callback.
                /// </summary>
                protected override void ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
                {
                    if (classThreadDisplayGroupOrUser.strLDAP_DN_Full.value == null)//NTAccount
                    {
                        classThreadDisplayGroupOrUser.torvolio_NTAccountProperty = TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByNTAccount_Cache(classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed, classThreadDisplayGroupOrUser.strServerName_FileRoot);

                        // A failed lookup is logged with the name and leaves the property null,
                        // which later makes the callback skip the header rewrite.
                        if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
                        {
                            String error = TorvoLio_MessageManager.Message(1033) + classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed.value;
                            TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", new Exception(error));
                            return;
                        }

                    }
                    else
                    {
                        // The DN lookup logs its failure the same way; nothing follows it, so no
                        // early return is needed.
                        classThreadDisplayGroupOrUser.torvolio_NTAccountProperty = TorvoLio_DirectoryGetNTAccountPropertyCache.GetNTAccountPropertyByLDAP_DN_Full_Cache(classThreadDisplayGroupOrUser.strLDAP_DN_Full);
                        if (classThreadDisplayGroupOrUser.torvolio_NTAccountProperty == null)
                        {
                            String error = TorvoLio_MessageManager.Message(1034) + classThreadDisplayGroupOrUser.strLDAP_DN_Full.value;
                            TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", new Exception(error));
                        }
                    }
                }

            #endregion

            #region CallBackDisplayGroupOrUser_UserMatrixSheet_SetUserColumn
                /// <summary>
                /// Runs after the lookup. The shared column routine fills the column from the
                /// result, passing the CLRRMV option, and then row 7 may get the resolved logon
                /// name.
                /// </summary>
                protected override void CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, Exception param_ex)
                {
                    // The shared routine receives the exception and the possibly null property, so
                    // both the failure and success cases are handled there before the header step.
                    SetUserColumn_OF_FADSheet_OR_UserMatrixSheet(
                        m_ThreadParamUserMatrix.wsInfo,
                        classThreadDisplayGroupOrUser,
                        param_ex,
                        FADConfig.fadConval.CLRRMV
                    );


                    // A reported exception or a missing property leaves row 7 with the raw name
                    // written by UserMatrix_AddColumn.
                    if (param_ex == null && classThreadDisplayGroupOrUser.torvolio_NTAccountProperty != null)
                    {
                        //UserMatrixSheeの時だけ、logon名をセットする
                        m_ThreadParamUserMatrix.wsInfo.listWorkSheet.Cells[7, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value = classThreadDisplayGroupOrUser.torvolio_NTAccountProperty.strNTAccount_LongName_Fixed.value;
                    }

                }
            #endregion

        #endregion
        //=============================================================================================

		protected void SortNtAccount_UserMatrix( bool IsRowSort )
		{
			// The end column is computed from the column table, the first account column and the
			// 10000 cap, and both sorts share it.
			int nColumnEnd = SpreadGearFunc.GetColumnEnd( m_ThreadParamUserMatrix.htUserSids, CONST_OUTPUT_EXCEL_COLUMN_Autholity, MAX_COL_AUTHOLITY );
			// The row sort is optional and runs first; the column sort over the account columns,
			// starting at column 6, always runs.
			if( IsRowSort )
			{
				SpreadGearFunc.SortNtAccount( m_wbv, m_ThreadParamUserMatrix.wsInfo, SortOrientation.Rows, m_ThreadParamUserMatrix.wsInfo.ntemplateHeaderRangeRowCount, 0, nColumnEnd ); // 横に集団ソートしたい
			}
			SpreadGearFunc.SortNtAccount( m_wbv, m_ThreadParamUserMatrix.wsInfo, SortOrientation.Columns, 5, CONST_OUTPUT_EXCEL_COLUMN_Autholity, nColumnEnd ); // LogON名で並び替えたい
		}
	}
}
