/*
 * Builds the user matrix sheet: one row per account, and one column per distinct linked account,
 * marked m for a member or o for a group it belongs to. Column keys can be resolved ahead of time,
 * heading cells are filled, then each row is written and new columns are created on first sight,
 * and rows and columns are sorted at the end. Every cell write happens under the host's SheetLock,
 * and the shared htUserSids table maps each key to its column so an account always lands in the
 * same column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Principal;
using System.Threading;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.Core
{
    /// <summary>
    /// UserMatrix シート (ユーザーマトリックス) を生成します。
    /// <para>シートへの書込みは <see cref="IUserMatrixHost"/> の SheetLock で排他します。</para>
    /// </summary>
    internal sealed class UserMatrixSheet
    {
        public const int COL_FREEZEPANE = 3;
        public const int COL_ACCOUNT = 6;
        /// <summary>
        /// Once htUserSids holds this many keys, new accounts get no column of their own and are
        /// written to the single overflow column COL_ACCOUNT + MAX_COL_ACCOUNT, which is 10006.
        /// </summary>
        private const int MAX_COL_ACCOUNT = 10000;
        private const string CELL_MARK_MEMBER = "m";
        private const string CELL_MARK_MEMBEROF = "o";
        private const string CELL_MARK_MAX = "MAX";
        private readonly ThreadParamUserList m_param;
        private readonly string m_strServerName_FileRoot;
        private readonly IUserMatrixHost m_host;
        private readonly bool m_IsNoColor;
        private readonly bool m_IsNeoMax;

        /// <summary>
        /// The key chooses the column, so a DN and an NT account name with the same domain SID
        /// share one column.
        /// </summary>
        private readonly UserMatrixColumnKeys m_columnKeys;

        public UserMatrixSheet(ThreadParamUserList param, string strServerName_FileRoot, IUserMatrixHost host, bool IsNoColor, bool IsNeoMax)
        {
            m_param = param;
            m_strServerName_FileRoot = strServerName_FileRoot;
            m_host = host;
            m_IsNoColor = IsNoColor;
            m_IsNeoMax = IsNeoMax;
            m_columnKeys = new UserMatrixColumnKeys(LookupSid);
        }

        /// <summary>
        /// Resolves a name for the key cache: DNs go through the DN lookup and other names through
        /// the account lookup on the file server. Returns null when nothing is found, when the
        /// DataType is None, or when the identity is not a SecurityIdentifier.
        /// </summary>
        private SecurityIdentifier LookupSid(string strNTAccount_OR_strLDAP_DN_Full)
        {
            AccountProperty torvolio;
            if (AccountName.IsDistinguishedName(strNTAccount_OR_strLDAP_DN_Full))
            {
                torvolio = AccountDirectory.GetPropertyByDNCached(strNTAccount_OR_strLDAP_DN_Full);
            }
            else
            {
                torvolio = AccountDirectory.GetPropertyByAccountCached(strNTAccount_OR_strLDAP_DN_Full, m_strServerName_FileRoot);
            }
            if (torvolio == null || torvolio.GetDataType() == AccountProperty.DataType.None)
            {
                return null;
            }
            return torvolio.IdentityReference as SecurityIdentifier;
        }

        /// <summary>
        /// Fills the key cache for one account's members and groups without touching the sheet, so
        /// later AddRow calls find their keys cached. Does nothing when the matrix is off; errors
        /// are logged and dropped.
        /// </summary>
        public void PrepareColumnKeys(AccountProperty property)
        {
            if (property == null || !m_param.IsBoxUserMatrix)
            {
                return;
            }
            try
            {
                ArrayList mlist = property.GetMembers();
                ArrayList orlist = property.GetMemberOfs();
                if (mlist != null) foreach (string m in mlist) m_columnKeys.Get(m);
                if (orlist != null) foreach (string o in orlist) m_columnKeys.Get(o);
            }
            catch (Exception e)
            {
                FADLog.Error("", e);
            }
        }

        private void GetLock_wbv() 
        {
            Monitor.Enter(m_host.SheetLock);
        }

        /// <summary>
        /// Exits only if this thread holds the lock, so it is safe to call after the early return
        /// in AddRow as well as after its unlocked lookup.
        /// </summary>
        private void ReleaseLock_wbv()
        {
            if(Monitor.IsEntered(m_host.SheetLock))
            {
                Monitor.Exit(m_host.SheetLock);
            }
        }

        /// <summary>
        /// Writes the server name and this PC's domain to column 3 of the first two rows, and the
        /// current time and nMaxRow to column 5. IDX_RowCount is reset before the lock is taken.
        /// </summary>
        public void WriteConditions(string strServerName_Fixed, decimal nMaxRow)
        {
            m_param.xsInfo.IDX_RowCount = 0;
            
            GetLock_wbv();
            try
            {
                m_param.xsInfo.listWorkSheet.Cells[FADDefine.ROW_0_STR_SERVERNAME, 3].Value = strServerName_Fixed;
                m_param.xsInfo.listWorkSheet.Cells[FADDefine.ROW_1_TORVOLIO_NETBIOSNAME, 3].Value = AccountDirectory.ThisPCDomainName;
                m_param.xsInfo.listWorkSheet.Cells[FADDefine.ROW_0_STR_SERVERNAME, 5].Value = DateTime.Now;
                m_param.xsInfo.listWorkSheet.Cells[FADDefine.ROW_1_TORVOLIO_NETBIOSNAME, 5].Value = nMaxRow;
            }
            finally
            {
                ReleaseLock_wbv();
            }
        }

        /// <summary>
        /// The sheet row is nPos plus the template header rows; for example, nPos 0 with
        /// ntemplateHeaderRangeRowCount 8 gives row 8.
        /// </summary>
        public void AddRow(int nPos)
        {
            int nrow = nPos + m_param.xsInfo.ntemplateHeaderRangeRowCount;
            var xsheet = m_param.xsInfo.listWorkSheet;

            GetLock_wbv();
            try
            {
                // A failed lookup leaves the error value, a message and the raw names in the row,
                // and no membership columns.
                if (m_param.m_torvolio_NTAccountProperty == null)
                {
                    xsheet.Cells[nrow, 0].Value = AccountColumns.ERROR_GROUPORUSER;
                    xsheet.Cells[nrow, 1].Value = Messages.Message(FADDefine.MESSAGE_0000001007_Error_CannotADSearch) + " (@TorvoLio_FormBase500_SpreadGear_UserMatrix.DispalyGroupName.UserMatrix_AddRow)";
                    xsheet.Cells[nrow, 2].Value = m_param.strNTAccount_LongName_Fixed;
                    xsheet.Cells[nrow, 3].Value = m_param.strServerName_Fixed;
                    return;
                }

                Color cl = OutputColors.GroupOrUser(m_param.m_torvolio_NTAccountProperty);
                if (cl != Color.Empty && !m_IsNoColor)
                {
                    xsheet.Cells[nrow, 0].Interior.Color = cl;
                    xsheet.Cells[nrow, 1].Interior.Color = cl;
                    xsheet.Cells[nrow, 2].Interior.Color = cl;
                }
                xsheet.Cells[nrow, 0].Value = m_param.m_torvolio_NTAccountProperty.GroupUserSortOrder;
                xsheet.Cells[nrow, 1].Value = m_param.m_torvolio_NTAccountProperty.GroupOrUserName;
                xsheet.Cells[nrow, 2].Value = m_param.m_torvolio_NTAccountProperty.LongNameFixed;
                xsheet.Cells[nrow, 3].Value = m_param.m_torvolio_NTAccountProperty.FullName;
                if (m_param.IsDiplayDetail)
                {
                    xsheet.Cells[nrow, 4].Value = m_param.m_torvolio_NTAccountProperty.Description;
                }

                if (m_param.IsDiplayPath)
                {
                    xsheet.Cells[nrow, 5].Value = m_param.m_torvolio_NTAccountProperty.Path;
                }

                if (m_IsNeoMax)
                {
                    // Prefixes column 5 with the top-level DN and the recursion level, for example
                    // "<DN>;2;", followed by the path if one was written.
                    string rectop = m_param.RecurciveTopLevel_strLDAP_DN_Full + ";" + m_param.nRecurciveLevel_Current.ToString() + ";";
                    xsheet.Cells[nrow, 5].Value = rectop + xsheet.Cells[nrow, 5].Value?.ToString();
                }

                if (m_param.IsBoxUserMatrix)
                {
                    // Without a passed licence, the flag is turned off once IDX_RowCount reaches
                    // 9, but the current row still gets its columns.
                    if (!m_param.LicencePassed)
                    {
                        if (m_param.xsInfo.IDX_RowCount >= 9)
                            m_param.IsBoxUserMatrix = false;
                    }

                    ArrayList mlist = null;
                    ArrayList orlist = null;
                    List<string> mkeys = null;
                    List<string> orkeys = null;
                    // The lock is released while members are fetched and keys resolved, and is
                    // taken back in finally before any cell is written. If anything throws, lists
                    // not yet fetched stay null and are skipped.
                    try
                    {
                        ReleaseLock_wbv();
                        mlist = m_param.m_torvolio_NTAccountProperty.GetMembers();
                        mkeys = m_columnKeys.GetAll(mlist);
                        orlist = m_param.m_torvolio_NTAccountProperty.GetMemberOfs();
                        orkeys = m_columnKeys.GetAll(orlist);
                    }
                    catch (Exception e)
                    {
                        FADLog.Error("", e);
                    }
                    finally
                    {
                        GetLock_wbv();
                    }

                    // GetAll keeps list order, so index m pairs each name with its key.
                    if (mlist != null && mkeys != null)
                    {
                        for (int m = 0; m < mlist.Count; m++)
                        {
                            AddColumn(nrow, (string)mlist[m], mkeys[m], CELL_MARK_MEMBER);
                        }
                    }
                    if (orlist != null && orkeys != null)
                    {
                        for (int o = 0; o < orlist.Count; o++)
                        {
                            AddColumn(nrow, (string)orlist[o], orkeys[o], CELL_MARK_MEMBEROF);
                        }
                    }
                }
            }
            finally
            {
                ReleaseLock_wbv();
            }
        }

        /// <summary>
        /// Called with the sheet lock held, which also guards htUserSids.
        /// </summary>
        private void AddColumn(int nRow, string strNTAccount_OR_strLDAP_DN_Full, string strKey, string strCellMark)
        {
            int ncolumn = 0;
            var xsheet = m_param.xsInfo.listWorkSheet;
            var htUserSids = m_param.htUserSids;
            var workUserSID = htUserSids[strKey];
            bool max = false;

            // 上限の列数を超える場合は列を追加しません
            if (workUserSID == null)
            {
                // A new key gets the next index: with 3 keys stored it gets index 3 and column 9.
                // At 10000 keys, the cell goes to the overflow column as MAX instead.
                if (htUserSids.Count >= MAX_COL_ACCOUNT)
                {
                    max = true;
                    ncolumn = COL_ACCOUNT + MAX_COL_ACCOUNT;
                }
                else //単なるキャッシュミスです
                {
                    UserSid usid = new UserSid();
                    usid.nColumn = htUserSids.Count;
                    htUserSids.Add(strKey, usid);

                    ncolumn = COL_ACCOUNT + usid.nColumn;

                    // Only a new column gets a header: the raw name in row 7, and the host's
                    // lookup by DN or by NT account name for the rest of the column.
                    xsheet.Cells[FADDefine.ROW_7_TORVOLIO_FULLNAME, ncolumn].Value = strNTAccount_OR_strLDAP_DN_Full; 

                    if (AccountName.IsDistinguishedName(strNTAccount_OR_strLDAP_DN_Full))
                    {
                        string strDN = strNTAccount_OR_strLDAP_DN_Full;
                        m_host.LookupColumnByCN(strDN, ncolumn);
                    }
                    else
                    {
                        string strNT = strNTAccount_OR_strLDAP_DN_Full;
                        m_host.LookupColumnByNTAccount(strNT, ncolumn, m_strServerName_FileRoot);
                    }
               }
            }
            else
            {
                ncolumn = COL_ACCOUNT + ((UserSid)workUserSID).nColumn;
            }
            if (max)
            {
                xsheet.Cells[nRow, ncolumn].Value = CELL_MARK_MAX;
            }
            else
            {
                xsheet.Cells[nRow, ncolumn].Value = strCellMark;
            }
        }

        /// <summary>
        /// The end column follows from the stored keys. Rows below the template header are sorted
        /// only on request, while account columns are always sorted.
        /// </summary>
        public void Sort(bool IsRowSort)
        {
            int nCOL_END = SpreadGearFunc.GetColumnEnd(m_param.htUserSids, COL_ACCOUNT, MAX_COL_ACCOUNT);
            if (IsRowSort)
                SpreadGearFunc.SortNtAccount(m_param.xsInfo, XSortOrientation.Rows, m_param.xsInfo.ntemplateHeaderRangeRowCount, 0, nCOL_END);
            SpreadGearFunc.SortNtAccount(m_param.xsInfo, XSortOrientation.Columns, 5, COL_ACCOUNT, nCOL_END);
        }
    }
}
