/*
 * Produces the permission spreadsheet by a depth-first walk from the root path: first an optional
 * share-permission section, then a root row, then for each folder its files followed by each
 * subfolder's row and that subfolder's own subtree. Every item row goes through
 * ListOutputSub_SetCellValue, which writes path, name, tree column, per-account rights,
 * inheritance flag, owner, attributes, timestamps and sizes, and may clear the row again when it
 * holds only inherited rights. The row cursor xsInfo.IDX_RowCount and the account table htUserSids
 * are shared by all these calls. Sheet writes happen under the host's SheetLock, which is released
 * around disk and security reads. Folder sizes are summed bottom-up in FolderFileSize objects and
 * written back to a folder's row once its subtree is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.PasswordCheck;
using FileAuthorityDesigner.Xlsx;
using Message = FileAuthorityDesigner.Lib.Messages;
using FileSystemRights = System.Security.AccessControl.FileSystemRights;
using FileSystemAccessRule = System.Security.AccessControl.FileSystemAccessRule;
using AccessControlType = System.Security.AccessControl.AccessControlType;

namespace FileAuthorityDesigner.Core
{
    // Walks the target directory tree and writes one row per file/folder to
    // the output workbook. UI free: notifications go through IAuthorityOutputHost
    // and exceptions are logged and written to the notes column (no dialog),
    // so the engine cannot block on a modal prompt.
    internal sealed class AuthorityOutputEngine
    {
        /// <summary>
        /// Settings and shared output state for the run: the worksheet, the row cursor
        /// IDX_RowCount, the account table htUserSids and the option flags, one of which
        /// (IscheckBoxOutputAutholity) LicenceChecked can switch off mid-run.
        /// </summary>
        private readonly AuthorityOutputParam m_ThreadParamFAD;
        /// <summary>
        /// Receives path and new-account notifications, and supplies the sheet lock and the cancel
        /// flag that the walk loops poll.
        /// </summary>
        private readonly IAuthorityOutputHost m_host;

        // Output statistics
        public long m_nOutputVisited = 0;
        /// <summary>
        /// Counts rows cleared by the inherited-only omission; each cleared row was also counted in
        /// m_nOutputVisited.
        /// </summary>
        public long m_nOutputOmitted = 0;
        /// <summary>
        /// Counts kept rows whose notes cell holds text other than the password note, plus every
        /// row written by ListOutputSub_SetCellValueOnError.
        /// </summary>
        public long m_nOutputErrors = 0;
        /// <summary>
        /// Counts kept rows that received a password-detection note.
        /// </summary>
        public long m_nOutputPassword = 0;

        /// <summary>
        /// Set only when the row cursor reaches the 99,000,000 cap in ListOutputSub_SetCellValue,
        /// which also requests cancellation.
        /// </summary>
        public bool IsOutputTruncated = false;

        // Excel row and column number definition
        const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder = 5;
        const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser = 6;
        /// <summary>
        /// Header row that receives the "account;full name" label above each account column.
        /// </summary>
        const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountName = 7;

        const int CONST_OUTPUT_EXCEL_COLUMN_Condition = 54;             // Condition output position
        const int CONST_OUTPUT_EXCEL_COLUMN_TreeLevelFilePath = 0;      // Tree hierarchy file path display *when tree display is unchecked
        const int CONST_OUTPUT_EXCEL_COLUMN_FileFullPath = 41;          //   Full path of the folder/file obtained
        const int CONST_OUTPUT_EXCEL_COLUMN_TreeLevel = 42;             // Tree level
        const int CONST_OUTPUT_EXCEL_COLUMN_IsDirectory = 43;           // Indicates whether it is a folder
        const int CONST_OUTPUT_EXCEL_COLUMN_FileName = 44;              // File name
        const int CONST_OUTPUT_EXCEL_COLUMN_FileExtension = 45;         // File extension
        const int CONST_OUTPUT_EXCEL_COLUMN_OWNER = 46;                 // Owner
        const int CONST_OUTPUT_EXCEL_COLUMN_FileAttributes = 47;        // File attributes
        const int CONST_OUTPUT_EXCEL_COLUMN_CreationTime = 48;          // Timestamp(CreationTime)
        const int CONST_OUTPUT_EXCEL_COLUMN_LastWriteTime = 49;         // Timestamp(LastWriteTime)
        const int CONST_OUTPUT_EXCEL_COLUMN_LastAccessTime = 50;        // Timestamp(LastAccessTime)
        const int CONST_OUTPUT_EXCEL_COLUMN_FolderLength = 51;          // Folder file size
        const int CONST_OUTPUT_EXCEL_COLUMN_FolderCount = 52;           // Number of folders (the folder itself is not counted and the child layer is counted)
        const int CONST_OUTPUT_EXCEL_COLUMN_FileCount = 53;             // Number of files
        const int CONST_OUTPUT_EXCEL_COLUMN_FileLength = 54;            // File size
        const int CONST_OUTPUT_EXCEL_COLUMN_Infomation = 55;            // Notes
        const int CONST_OUTPUT_EXCEL_COLUMN_InfelitanceFlg = 56;        // Inheritance flag
        /// <summary>
        /// Account columns start here: the n-th distinct account gets column 57 + n, so with
        /// MAX_COL_AUTHOLITY at 10000 the last account column is 10056 and 10057 is one past it.
        /// </summary>
        const int CONST_OUTPUT_EXCEL_COLUMN_Autholity = 57;             // Location in the permission

        // Maximum tree level column
        const int MAX_COL_TREELEVEL = 41;

        /// <summary>
        /// Once htUserSids holds this many accounts, every further new account maps to column
        /// 10057; rights are still written there but not indexed for reverse lookup.
        /// </summary>
        const int MAX_COL_AUTHOLITY = 10000; // maximum column count in AuthorithSids

        private const string OUTPUT_SYMBOL_INFELLITANCEFLG_Diff = "Diff"; // column 56 when the folder has rules of its own besides the inherited ones
        private const string OUTPUT_SYMBOL_INFELLITANCEFLG_NInf = "NInf"; // column 56 when inheritance is disabled

        /// <summary>
        /// Only used to build the notice text written when share permissions are not output.
        /// </summary>
        private const int REFLESHCOUNT = 10;

        /// <summary>
        /// Written in column 43 for folder rows; the share section also writes this "F" for full
        /// control.
        /// </summary>
        private const string OUTPUT_SYMBOL_ISFOLDER = "F";                 // column 43(IsDirectory)

        // Offline, recall-on-open and recall-on-data-access attributes: the file's data is not local.
        private const FileAttributes FILE_ATTRIBUTES_NOT_LOCAL = FileAttributes.Offline | (FileAttributes)0x00040000 | (FileAttributes)0x00400000;


        /// <summary>
        /// Set to the fixed full path of the folder currently being listed by ListOutput_Sub_File.
        /// </summary>
        string m_strFullPah_Current = "";       // Currently outputting folder or file path

        // Pre-expands upcoming sub-folder listings on background threads while rows
        // are written, hiding per-folder listing latency. Ordering is preserved
        // by taking listings in DFS order.
        FolderListPrefetcher m_folderListPrefetcher = new FolderListPrefetcher(true, false);

        // Account column indexes (CONST_OUTPUT_EXCEL_COLUMN_Autholity + n) recorded in
        // m_ThreadParamFAD.dicReverseLookup for the row currently being written. Cleared by
        // ListOutputSub_SetCellValue on entry; used to remove the row's entries again when
        // the row is omitted.
        private readonly List<int> m_listReverseLookupColumnsOfRow = new List<int>();

        /// <summary>
        /// Replaces the field-initialised prefetcher with one built from this run's file-output and
        /// rights-output options.
        /// </summary>
        public AuthorityOutputEngine(AuthorityOutputParam param, IAuthorityOutputHost host)
        {
            m_ThreadParamFAD = param;
            m_host = host;
            m_folderListPrefetcher = new FolderListPrefetcher(param.IscheckBoxOutputFile, param.IscheckBoxOutputAutholity);
        }

        /// <summary>
        /// Blocks until the host's SheetLock is held; every worksheet write in this class happens
        /// between this call and ReleaseLock_wbv.
        /// </summary>
        private void GetLock_wbv()
        {
            Monitor.Enter(m_host.SheetLock);
        }

        /// <summary>
        /// Exits only if the current thread holds the lock, so it can be called on paths where the
        /// lock was already dropped; with nested entries one call exits only one level.
        /// </summary>
        private void ReleaseLock_wbv()
        {
            if (Monitor.IsEntered(m_host.SheetLock))
            {
                Monitor.Exit(m_host.SheetLock);
            }
        }

        private void DisaplyOutputFullPaht_Current(string strFullPah_Current)
        {
            m_host.OnCurrentPath(strFullPah_Current);
        }

        /// <summary>
        /// Asks the host to stop; the walk loops see it through IsCancelOutputThread and return.
        /// </summary>
        private void CancelOutputThread()
        {
            m_host.RequestCancel();
        }

        private bool IsCancelOutputThread()
        {
            return m_host.IsCancelRequested;
        }

        /// <summary>
        /// Forwards a newly mapped account and its sheet column to the host; the first argument is
        /// ignored.
        /// </summary>
        private void ThreadDisplayGroupOrUserByNTAccount(
            object type,	// Usually null.
            string strNTAccount_LongName_Fixed,
            int nColumn_Auhtolity,
            string strServerName_FileRoot)
        {
            m_host.OnNewAccount(strNTAccount_LongName_Fixed, nColumn_Auhtolity, strServerName_FileRoot);
        }

        // Outputs data by ListOutput_Sub_ShareFolder(), ListOutput_Sub_File(),
        // ListOutputSub_SetCellValue(), ListOutputSub_SetCellValueAutholity() and
        // ListOutputSub_SetCellValueNTAccount().
        public void Walk()
        {
            //Folder before output
            m_ThreadParamFAD.xsInfo.IDX_RowCount = 0;

            // The share section takes the first rows, so the tree rows start after them.
            ListOutput_Sub_ShareFolder(m_ThreadParamFAD.strFullPath);

            // Created before the root row is written, so m_nRowCount is the index the root row
            // will take and its totals can be written back there at the end.
            FolderFileSize folderFileSize = new FolderFileSize(m_ThreadParamFAD.xsInfo.IDX_RowCount);

            // The root row uses level 1 and an empty parent, which makes its name column show the
            // whole path; Directory.Exists decides whether it is marked as a folder.
            ListOutputSub_SetCellValue("", m_ThreadParamFAD.strFullPath, 1, Directory.Exists(LongPath.GetFullPathFix(m_ThreadParamFAD.strFullPath, true)), folderFileSize);
            // Recursion starts at level 1, so an nTreeLevel of 1 yields only the root row.
            ListOutput_Sub_File(m_ThreadParamFAD.strFullPath, 1, folderFileSize);

            // Written last because the root totals are complete only after the whole tree has been
            // walked.
            if (m_ThreadParamFAD.IscheckBoxOutputSize)
            {
                ListOutputSub_SetCellValueFoderFileSize_FoderFileCount(folderFileSize);
            }
        }

        /// <summary>
        /// Writes the share section: on this PC one row per local share, otherwise one row for the
        /// share that holds the path, then a thick border under the last row written.
        /// </summary>
        private void ListOutput_Sub_ShareFolder(string strFullPath)
        {
            if (m_ThreadParamFAD.IscheckBoxOutputShareFolder == false) { return; }

            // Held for the whole section and released in finally; the catch drops it while the
            // error row is written because that method takes the lock itself.
            GetLock_wbv();

            int nCount = 0;
            // The section label goes into column 0 of this row, which the first share row then
            // also uses.
            int nRow = m_ThreadParamFAD.xsInfo.IDX_RowCount + m_ThreadParamFAD.xsInfo.ntemplateHeaderRangeRowCount;

            try
            {
                if (NetShares.IsThisPC(strFullPath))
                {
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, 0].Value = Message.Message(422);

                    Hashtable hashf = ShareFolder.GetThisPC_Shares();
                    if (!(hashf is null))
                    {
                        string strShareServerName_FileRoot = AccountDirectory.ThisPCMachineName;

                        foreach (DictionaryEntry d in hashf)
                        {
                            // Recomputed each pass because IDX_RowCount advances after every
                            // share.
                            nRow = m_ThreadParamFAD.xsInfo.IDX_RowCount + m_ThreadParamFAD.xsInfo.ntemplateHeaderRangeRowCount;

                            ListOutput_Sub_ShareFolder_Sub(nRow, strShareServerName_FileRoot, d.Key.ToString(), d.Value.ToString());

                            m_ThreadParamFAD.xsInfo.IDX_RowCount++;
                            nCount++;
                        }
                    }
                }
                else
                {
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, 0].Value = Message.Message(423);

                    nRow = m_ThreadParamFAD.xsInfo.IDX_RowCount + m_ThreadParamFAD.xsInfo.ntemplateHeaderRangeRowCount;

                    NetShares.SharePath sharePath = NetShares.GetSharePath(strFullPath);

                    ListOutput_Sub_ShareFolder_Sub(nRow, sharePath.ServerName, sharePath.NetName, sharePath.NetPath);

                    m_ThreadParamFAD.xsInfo.IDX_RowCount++;
                    nCount++;
                }

                return;
            }
            catch (Exception ex)
            {
                // Released first because ListOutputSub_SetCellValueOnError enters and exits the
                // lock on its own and advances the row cursor; reacquired afterwards so the
                // finally can release it.
                ReleaseLock_wbv();

                try
                {
                    string strMessageTitle = Message.Message(424);
                    FADLog.Error(strMessageTitle, ex);

                    ListOutputSub_SetCellValueOnError(strFullPath, 0, true, new Exception(strMessageTitle + ex.Message));
                }
                catch
                {
                    // Do nothing
                }

                GetLock_wbv();
            }
            finally
            {
                try
                {
                    // Column 10057 is the account-overflow column, so the border spans the fixed
                    // columns and every account column.
                    XBorder InOutBorder = m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, 0, nRow, 10057].Borders[XBordersIndex.EdgeBottom];
                    InOutBorder.LineStyle = XLineStyle.Continuous;
                    InOutBorder.Weight = XBorderWeight.Thick;
                    InOutBorder.Color = OutputColors.Rule;

                    // When no share row was written, the label row is still taken by advancing the
                    // cursor, and a note is put in it.
                    if (nCount == 0)
                    {
                        m_ThreadParamFAD.xsInfo.IDX_RowCount++;
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value = Message.Message(425);
                    }
                }
                catch
                {
                    // Do nothing
                }

                ReleaseLock_wbv();
            }
        }

        /// <summary>
        /// Writes one share row: path and name, then one cell per account from the share DACL.
        /// Rights are read only when rights output is on, and the licence check may turn it off
        /// first.
        /// </summary>
        private void ListOutput_Sub_ShareFolder_Sub(int nRow, string strServerName_Original, string strNetName, string strNetPath)
        {
            m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileFullPath].Value = strNetPath;
            m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileName].Value = strNetName;

            if (m_ThreadParamFAD.IscheckBoxOutputAutholity)
            {
                LicenceChecked();
            }
            else
            {
                // Without rights output the row carries a notice in the notes column instead of
                // share permissions.
                m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value =
                                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value +
                                        Message.Message(10054) +
                                        Message.Message(10053) +
                                        Message.Message(10055) +
                                        Environment.NewLine +
                                        Message.Message(415) + REFLESHCOUNT.ToString() + Message.Message(416);
                return;
            }

            // A null DACL leaves the row with only a note.
            ShareAce[] shareAces = NetShares.GetDacl(strServerName_Original, strNetName);

            if (shareAces is null)
            {
                m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value =
                    Message.Message(444);

                return;
            }
            foreach (ShareAce shareAce in shareAces)
            {
                string strNTAccount_LongName_Original;

                // An empty ACE name is replaced by a fixed message so it still gets its own
                // account column.
                if (shareAce.Name == "")
                {
                    strNTAccount_LongName_Original = Message.Message(426);
                }
                else
                {
                    strNTAccount_LongName_Original = shareAce.Name;
                }

                // Finds the account's column, creating it and its title cell on first sight.
                int nColumn_Auhtolity = ListOutputSub_SetCellValueNTAccount(strNTAccount_LongName_Original);

                //Authority settings for folders
                string strAutholity = "";

                // Only the strongest of full control, modify and read is shown, followed by + for
                // allow or - otherwise; an allow ACE with Modify gives "M+", and one matching none
                // of the three gives just "+".
                if ((shareAce.fileSystemRights & FileSystemRights.FullControl) == FileSystemRights.FullControl)
                {
                    strAutholity = OUTPUT_SYMBOL_ISFOLDER;
                }
                else if ((shareAce.fileSystemRights & FileSystemRights.Modify) == FileSystemRights.Modify)
                {
                    strAutholity = "M";
                }
                else if ((shareAce.fileSystemRights & FileSystemRights.Read) == FileSystemRights.Read)
                {
                    strAutholity = "R";
                }

                if (shareAce.aceType == AceType.Allow)
                {
                    strAutholity += "+";
                }
                else
                {
                    strAutholity += "-";
                }

                m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, nColumn_Auhtolity].Value = strAutholity;
            }
        }

        /// <summary>
        /// Returns the prefetched rules for the entry at nIndex, or null when rights are not
        /// output, in which case ListOutputSub_SetCellValue loads them itself.
        /// </summary>
        private AccessRulePrefetcher.Loaded TakePrefetched(AccessRulePrefetcher prefetcher, int nIndex)
        {
            if (prefetcher is null) return null;

            return prefetcher.Take(nIndex);
        }

        /// <summary>
        /// Walks one folder: its files first, then each subfolder's row followed at once by that
        /// subfolder's subtree, which gives depth-first row order.
        /// </summary>
        private void ListOutput_Sub_File(string strFullPath, int nCurrentTreeLevel, FolderFileSize folderFileSize_Parent)
        {
            // The level check comes before the increment: with nTreeLevel 3 the root is level 1,
            // its entries level 2, their entries level 3, and a call for a level-3 folder returns
            // here.
            if (nCurrentTreeLevel >= m_ThreadParamFAD.nTreeLevel)
            { return; }
            nCurrentTreeLevel++;

            m_strFullPah_Current = LongPath.GetFullPathFix(strFullPath, true);
            string strFolderFix = m_strFullPah_Current;

            long tListStart = OutputTiming.Start();
            // Takes the listing started earlier by the lookahead, or lists the folder now;
            // failures come back in the listing's exception fields instead of being thrown.
            FolderListPrefetcher.Listing listing = m_folderListPrefetcher.Take(strFolderFix);
            OutputTiming.Add(OutputTiming.Phase.List, tListStart);

            if (m_ThreadParamFAD.IscheckBoxOutputFile)
            {
                //File authority output
                try
                {
                    // A listing failure is rethrown so the catch below writes a single error row
                    // for the folder.
                    if (!(listing.filesException is null)) throw listing.filesException;
                    FileInfo[] files = listing.files;
                    // Full paths are built from the fixed folder path and keep the same index
                    // order as the FileInfo array.
                    string[] trgFile_namesArray = Array.ConvertAll(files, f => Path.Combine(strFolderFix, f.Name));

                    // Built only when rights are output; it loads each entry's rules ahead of the
                    // row writer, addressed by index.
                    AccessRulePrefetcher filePrefetcher = m_ThreadParamFAD.IscheckBoxOutputAutholity
                        ? new AccessRulePrefetcher(trgFile_namesArray, false, files, listing.fileLoads)
                        : null;
                    int fileIdx = 0;
                    //File authority output
                    foreach (string strFullPath_file in trgFile_namesArray)
                    {
                        // On cancel, the remaining files and all subfolders of this folder are
                        // skipped.
                        if (IsCancelOutputThread()) return;

                        AccessRulePrefetcher.Loaded fileBatch = TakePrefetched(filePrefetcher, fileIdx);
                        fileIdx++;
                        // files[fileIdx - 1] matches strFullPath_file because both arrays share
                        // one order. File sizes accrue to folderFileSize_Parent, which is the
                        // listed folder's own totals.
                        ListOutputSub_SetCellValue(strFullPath, strFullPath_file, nCurrentTreeLevel, false, folderFileSize_Parent, fileBatch, files[fileIdx - 1]);
                    }
                }
                catch (Exception ex)
                {
                    // This error occurs when there is no authority to access the folder.
                    string strMessageTitle = Message.Message(427);
                    FADLog.Error(strMessageTitle, ex);
                    // The error row gets the listed folder's path at the child level; an exception
                    // here stops the remaining file rows, but subfolders are still walked.
                    ListOutputSub_SetCellValueOnError(strFullPath, nCurrentTreeLevel, true, new Exception(strMessageTitle + ex.Message));
                }
            }

            //Authority output of the subfolders
            {
                string[] trgFolder_namesArray = null;
                try
                {
                    if (!(listing.directoriesException is null)) throw listing.directoriesException;
                    DirectoryInfo[] subs = listing.directories;
                    trgFolder_namesArray = Array.ConvertAll(subs, d => Path.Combine(strFolderFix, d.Name));

                    // Subfolders at this level are recursed into only while the level stays below
                    // nTreeLevel, so their listings are prefetched only then.
                    bool nextIsDirectory = nCurrentTreeLevel < m_ThreadParamFAD.nTreeLevel;
                    AccessRulePrefetcher dirPrefetcher = m_ThreadParamFAD.IscheckBoxOutputAutholity
                        ? new AccessRulePrefetcher(trgFolder_namesArray, true, subs, listing.directoryLoads)
                        : null;
                    int dirIdx = 0;

                    foreach (string strFullPath_folder in trgFolder_namesArray)
                    {
                        if (IsCancelOutputThread()) return;

                        // Captures the row index the subfolder's row is about to take, so its
                        // totals can be written back there after its subtree.
                        FolderFileSize folderFileSize = new FolderFileSize(m_ThreadParamFAD.xsInfo.IDX_RowCount);

                        if (nextIsDirectory)
                        {
                            // Starts listings for the current subfolder and up to LOOKAHEAD
                            // following ones, so they are ready when recursion reaches them.
                            for (int t = dirIdx; t < trgFolder_namesArray.Length && t <= dirIdx + FolderListPrefetcher.LOOKAHEAD; t++)
                                m_folderListPrefetcher.Start(LongPath.GetFullPathFix(trgFolder_namesArray[t], true));
                        }

                        AccessRulePrefetcher.Loaded dirBatch = TakePrefetched(dirPrefetcher, dirIdx);
                        dirIdx++;
                        long tDisplayStart = OutputTiming.Start();
                        // The host is shown the listed folder's path, not the subfolder's.
                        DisaplyOutputFullPaht_Current(strFullPath);
                        OutputTiming.Add(OutputTiming.Phase.UiPath, tDisplayStart);
                        // The subfolder's own totals object is passed, so the folder counts itself
                        // in m_lFolderCount; that self-count is why one is subtracted when the
                        // count is written.
                        ListOutputSub_SetCellValue(strFullPath, strFullPath_folder, nCurrentTreeLevel, true, folderFileSize, dirBatch, subs[dirIdx - 1]);

                        // Recursion fills folderFileSize with this subtree's sizes and counts
                        // before they are merged into the parent.
                        ListOutput_Sub_File(strFullPath_folder, nCurrentTreeLevel, folderFileSize);

                        if (m_ThreadParamFAD.IscheckBoxOutputSize)
                        {
                            // Merged into the parent before being written, so every level's totals
                            // include all deeper levels.
                            folderFileSize_Parent.Add(folderFileSize);
                            ListOutputSub_SetCellValueFoderFileSize_FoderFileCount(folderFileSize);
                        }
                        folderFileSize = null;
                    }
                }
                catch (Exception ex)
                {
                    // This error occurs when there is no access rights to the folder or when the path is too long.
                    string strMessageTitle = Message.Message(428);
                    FADLog.Error(strMessageTitle, ex);
                    // An exception inside this loop skips the remaining subfolders of this folder.
                    ListOutputSub_SetCellValueOnError(strFullPath, nCurrentTreeLevel, true, new Exception(strMessageTitle + ex.Message));
                }
            }
        }

        /// <summary>
        /// Writes a folder's size and counts to the row recorded in m_nRowCount, or nothing when
        /// that row was omitted and marked -1. Example: root with subfolders A and B, A holding C:
        /// counts are C 1, A 1+1=2, B 1, root 1+2+1=4, written as 3.
        /// </summary>
        private void ListOutputSub_SetCellValueFoderFileSize_FoderFileCount(FolderFileSize folderFileSize)
        {
            if (folderFileSize.m_nRowCount < 0)
                return;

            int nRow = folderFileSize.m_nRowCount + m_ThreadParamFAD.xsInfo.ntemplateHeaderRangeRowCount;

            // When cancelled, the counts are incomplete, so "Cancel" is written instead.
            GetLock_wbv();
            try
            {
                if (IsCancelOutputThread())
                {
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FolderLength].Value = "Cancel";
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FolderCount].Value = "Cancel";
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileCount].Value = "Cancel";
                }
                else
                {
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FolderLength].Value = folderFileSize.m_lFolderSize;
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FolderCount].Value = folderFileSize.m_lFolderCount - 1;
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileCount].Value = folderFileSize.m_lFileCount;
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
        /// Turns rights output off for the rest of the run once nine rows exist without a passed
        /// licence; both share rows and item rows call this before reading rights.
        /// </summary>
        private void LicenceChecked()
        {
            // If the license is not set, the access right information acquisition part will give up because it seems that a large amount of data may be accessed.
            if (!m_ThreadParamFAD.LicencePassed && m_ThreadParamFAD.xsInfo.IDX_RowCount >= 9)
            {
                m_ThreadParamFAD.IscheckBoxOutputAutholity = false;
            }
        }

        /// <summary>
        /// Writes one row at IDX_RowCount plus the header offset, in separately guarded steps so a
        /// failure in one only adds a note. The finally then either clears the row for omission,
        /// stops at the row cap, or advances the row cursor. The lock is held throughout except
        /// around disk and security reads.
        /// </summary>
        private void ListOutputSub_SetCellValue(
            string strFullPath_Parent,
            string strFullPath,
            int nCurrentTreeLevel,
            bool IsDirectory,
            FolderFileSize folderFileSize_Parent,
            AccessRulePrefetcher.Loaded loaded = null,
            FileSystemInfo fileSystemInfo = null)
        {
            long tSvStart = OutputTiming.Start();
            int nRow = m_ThreadParamFAD.xsInfo.IDX_RowCount + m_ThreadParamFAD.xsInfo.ntemplateHeaderRangeRowCount;
            bool isInheritanceOmit = false;
            int nFileNameCol = -1;
            string strPasswordText = null;
            // Counted before any omission, so the visited total includes cleared rows.
            Interlocked.Increment(ref m_nOutputVisited);

            // Reset per-row tracker; ReverseLookup_Add appends account columns
            // as ACEs are processed.
            m_listReverseLookupColumnsOfRow.Clear();

            {
                long tSvLockStart = OutputTiming.Start();
                GetLock_wbv();
                OutputTiming.Add(OutputTiming.Phase.Lock, tSvLockStart);
            }

            try
            {
                // Strips the long-path prefix for display; strFullPath itself is still used for
                // the relative-name step.
                string strFileOrFolderName = LongPath.RemovePrefix(strFullPath);

                try
                {
                    ListOutputSub_SetCellValueBefore(strFileOrFolderName, nCurrentTreeLevel, IsDirectory, nRow);
                }
                catch (Exception ex)
                {
                    try
                    {
                        string strMessage = Message.Message(429);
                        FADLog.Error(strMessage, ex);
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value += strMessage + ex.Message;
                    }
                    catch (Exception ex2)
                    {
                        FADLog.Error("", ex2);
                    }
                }

                // Turn the folder's full path into a relative path.
                string strFileOrFolderName_relative_treeview = "";

                try
                {
                    // Relative name: the whole path for the root; otherwise the parent's length is
                    // cut off, plus one for the separator unless the parent already ends in a
                    // backslash. Parent "C:\Data" and child "C:\Data\a.txt" give "a.txt".
                    if (strFullPath_Parent == "")
                    {
                        strFileOrFolderName_relative_treeview = strFileOrFolderName;
                    }
                    else if (strFullPath_Parent.Substring(strFullPath_Parent.Length - 1) == @"\")
                    {
                        strFileOrFolderName_relative_treeview = strFullPath.Substring(strFullPath_Parent.Length);
                    }
                    else
                    {
                        strFileOrFolderName_relative_treeview = strFullPath.Substring(strFullPath_Parent.Length + 1);
                    }

                    if (IsDirectory)
                    {
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_IsDirectory].Value = OUTPUT_SYMBOL_ISFOLDER;
                    }
                    else
                    {
                        // GetExtension includes the dot, so ".txt" is written as "txt"; a name
                        // without extension gives an empty string and nothing is written.
                        string strFileExtention = Path.GetExtension(strFileOrFolderName_relative_treeview);
                        if (strFileExtention.Length >= 1)
                        {
                            m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileExtension].Value = strFileExtention.Substring(1);
                        }
                    }

                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileName].Value = strFileOrFolderName_relative_treeview;
                }
                catch (Exception ex)
                {
                    try
                    {
                        string strMessage = Message.Message(430);
                        FADLog.Error(strMessage, ex);
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value += strMessage + ex.Message;
                    }
                    catch (Exception ex2)
                    {
                        FADLog.Error("", ex2);
                    }
                }

                // Treeview output
                try
                {
                    if (m_ThreadParamFAD.IscheckBoxOutputTree)
                    {
                        // 41(MAX_COL_TREELEVEL)column is the maximum.
                        int nTmpLevel = (nCurrentTreeLevel > MAX_COL_TREELEVEL) ? MAX_COL_TREELEVEL : nCurrentTreeLevel;
                        // Level 1 goes to column 0; levels above 41 all share column 40, the last
                        // tree column before the full-path column.
                        int nCol = nTmpLevel - 1;
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, nCol].Value = strFileOrFolderName_relative_treeview;
                        if (IsDirectory)
                        {
                            m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, nCol].Font.Bold = true;
                            // Remembered so the bold can be undone if this row is cleared, because
                            // the next row reuses this row index.
                            nFileNameCol = nCol;
                        }
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        string strMessage = Message.Message(431);
                        FADLog.Error(strMessage, ex);
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value += strMessage + ex.Message;
                    }
                    catch (Exception ex2)
                    {
                        FADLog.Error("", ex2);
                    }
                }

                // Output of access rights
                AccessFile accessFile = null;

                try
                {
                    //Files or folders, authority settings
                    AccessRule accessRule = null;

                    if (m_ThreadParamFAD.IscheckBoxOutputAutholity)
                    {
                        LicenceChecked();

                        // Prefetched rules are used as loaded even when loading failed; the
                        // failure is only logged.
                        if (!(loaded is null))
                        {
                            accessRule = loaded.accessRule;
                            if (!(loaded.exception is null))
                                FADLog.Error("", loaded.exception);
                        }
                        else
                        {
                            accessRule = new AccessRule(LongPath.GetFullPathFix(strFullPath, IsDirectory), IsDirectory);
                            accessRule.SetFileSystemInfo(fileSystemInfo);
                            // The lock is dropped while the descriptor and file info are read from
                            // disk and retaken in finally, so it is not held during the reads.
                            try { ReleaseLock_wbv(); accessRule.ForceLoad_AccessControl(); accessRule.ForceLoad_FileInfo(); }
                            catch (Exception exForce) { FADLog.Error("", exForce); }
                            finally { GetLock_wbv(); }
                        }
                        // The same object serves the owner, attribute, timestamp and size reads
                        // below, so the item is loaded once.
                        accessFile = accessRule;
                        int nDifferent = 0;

                        long tSvRulesStart = OutputTiming.Start();
                        int ruleCount = accessRule.Count; // load the access control descriptor
                        OutputTiming.Add(OutputTiming.Phase.Rules, tSvRulesStart);

                        string strNTAccount_LongName_Original = "";

                        for (int IDX_AccessroleRow = 0; IDX_AccessroleRow < accessRule.Count; IDX_AccessroleRow++)
                        {
                            try
                            {
                                strNTAccount_LongName_Original = "";
                                FileSystemAccessRule fileSystemAccessRule = accessRule[IDX_AccessroleRow];

                                // Count the rules that are not inherited.
                                if (!fileSystemAccessRule.IsInherited) { nDifferent++; }

                                //Account name and group name replacement
                                strNTAccount_LongName_Original = fileSystemAccessRule.IdentityReference.Value.ToString();

                                // Each rule lands in its account's column; several rules for one
                                // account share that cell.
                                int nColumn_Auhtolity = ListOutputSub_SetCellValueNTAccount(strNTAccount_LongName_Original);

                                //Authority Output to Correspond to Accounts
                                long tSvAceStart = OutputTiming.Start();
                                ListOutputSub_SetCellValueAutholity(accessRule, IDX_AccessroleRow, fileSystemAccessRule, nRow, nColumn_Auhtolity);
                                // Records row and column for the reverse lookup and for removal
                                // should the row be omitted.
                                ReverseLookup_Add(nRow, nColumn_Auhtolity);
                                OutputTiming.Add(OutputTiming.Phase.Ace, tSvAceStart);
                            }
                            catch (Exception ex)
                            {
                                // Continuation is possible even if the following settings cannot be obtained.
                                try
                                {
                                    // A failing rule only adds a note with its index and account;
                                    // the remaining rules are still written.
                                    string strMessage = Message.Message(432) + IDX_AccessroleRow.ToString() + Message.Message(433) + strNTAccount_LongName_Original + "]";
                                    FADLog.Error(strMessage, ex);
                                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value += strMessage + ex.Message;
                                }
                                catch (Exception ex2)
                                {
                                }
                            }
                        }

                        // Not protected with own rules gives Diff; not protected with only
                        // inherited rules, or none at all, makes the row an omission candidate;
                        // protected gives NInf.
                        if (accessRule.AreAccessRulesNotProtected)
                        {
                            if (nDifferent > 0)
                            {
                                m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_InfelitanceFlg].Value = OUTPUT_SYMBOL_INFELLITANCEFLG_Diff;
                            }
                            else
                            {
                                // All rules are inherited, so the row may be omitted
                                isInheritanceOmit = true;
                            }
                        }
                        else
                        {
                            // If this is a AreAccessRulesProtected (inheritance disabled), you don't even need to write the letter Diff.
                            m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_InfelitanceFlg].Value = OUTPUT_SYMBOL_INFELLITANCEFLG_NInf;
                        }
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        string strMessage = Message.Message(434);
                        FADLog.Error(strMessage, ex);
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value += strMessage + ex.Message;
                    }
                    catch
                    {
                    }
                }

                // Timestamp Obtained
                long tSvStatStart = OutputTiming.Start();
                try
                {
                    // Without rights output no rules were loaded, so a plain file object is read
                    // for the remaining columns, again outside the lock.
                    if (accessFile is null)
                    {
                        accessFile = new AccessFile(LongPath.GetFullPathFix(strFullPath, IsDirectory), IsDirectory);
                        accessFile.SetFileSystemInfo(fileSystemInfo);
                        try { ReleaseLock_wbv(); accessFile.ForceLoad_FileInfo(); }
                        catch (Exception exForce) { FADLog.Error("", exForce); }
                        finally { GetLock_wbv(); }
                    }

                    if (m_ThreadParamFAD.OwnerSettingDisplay)
                    {
                        long tSvOwnerStart = OutputTiming.Start();
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_OWNER].Value = accessFile.Owner;
                        OutputTiming.Add(OutputTiming.Phase.Owner, tSvOwnerStart);
                    }

                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileAttributes].Value = accessFile.fileAttributes.ToString();

                    // Password detection; the result is written to the notes column.
                    // Skipped when the file's data is not local (offline or recall attributes),
                    // so reading it does not trigger a recall.
                    if (m_ThreadParamFAD.IsCheckPassword && !IsDirectory
                        && PasswordDetector.IsTarget(strFullPath)
                        && (accessFile.fileAttributes & FILE_ATTRIBUTES_NOT_LOCAL) == 0)
                    {
                        string strPasswordMessage;
                        try
                        {
                            // The detection reads the file, so it must not hold the sheet lock.
                            ReleaseLock_wbv();
                            strPasswordMessage = PasswordDetector.OutputText(strFullPath);
                        }
                        finally
                        {
                            GetLock_wbv();
                        }
                        // A non-null message is appended after any existing note with a space, and
                        // kept in strPasswordText so the finally can tell it apart from an error.
                        if (!(strPasswordMessage is null))
                        {
                            XRange cellInfo = m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation];
                            string strExisting = Convert.ToString(cellInfo.Value);
                            cellInfo.Value = (string.IsNullOrEmpty(strExisting) ? strPasswordMessage : strExisting + " " + strPasswordMessage);
                            strPasswordText = strPasswordMessage;
                        }
                    }

                    if (m_ThreadParamFAD.IscheckBoxOutputTimeStamp)
                    {
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_CreationTime].Value = accessFile.CreationTime;
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_LastWriteTime].Value = accessFile.LastWriteTime;
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_LastAccessTime].Value = accessFile.LastAccessTime;
                    }

                    if (m_ThreadParamFAD.IscheckBoxOutputSize)
                    {
                        if (IsDirectory)
                        {
                            // For a folder row, folderFileSize_Parent is the folder's own totals
                            // object passed by the caller, so this is its self-count.
                            folderFileSize_Parent.m_lFolderCount++;
                        }
                        else
                        {
                            // For a file row, folderFileSize_Parent is the containing folder's
                            // totals, which receive the size and one file.
                            long lFileSize = accessFile.FileSize;

                            // File size
                            m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileLength].Value = lFileSize;

                            // Parent folder
                            folderFileSize_Parent.m_lFolderSize += lFileSize;

                            folderFileSize_Parent.m_lFileCount++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        string strMessage = Message.Message(435);
                        FADLog.Error(strMessage, ex);
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value += strMessage + ex.Message;
                    }
                    catch (Exception ex2)
                    {
                        FADLog.Error("", ex2);
                    }
                }
                OutputTiming.Add(OutputTiming.Phase.Stat, tSvStatStart);
            }
            catch (Exception ex)
            {
                try
                {
                    FADLog.Error("", ex);
                    // An unexpected error replaces the notes cell rather than appending to it.
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value = ex.Message;
                }
                catch (Exception ex2)
                {
                    FADLog.Error("", ex2);
                }
            }
            finally
            {
                try
                {
                    // Rows of folders whose rules are all inherited are omitted, unless they carry
                    // an error or a password note.
                    string strErrorMessage = Convert.ToString(m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value);
                    // A notes cell counts as an error unless it is empty or exactly the password
                    // message; a password note appended after an error text still counts as an
                    // error.
                    bool isError = ((!string.IsNullOrEmpty(strErrorMessage)) && (strErrorMessage != strPasswordText));

                    // Omission needs the option on, only inherited rules, a level above
                    // nKeepLevel, no error and no password note; with nKeepLevel 2, a level-3 item
                    // holding only inherited rules is cleared.
                    if (m_ThreadParamFAD.IsOmitInherited & isInheritanceOmit & nCurrentTreeLevel > m_ThreadParamFAD.nKeepLevel & !isError & strPasswordText == null)
                    {
                        // We delete that row because the authority already appears in the top-level folder.
                        Interlocked.Increment(ref m_nOutputOmitted);
                        // IDX_RowCount is not advanced, so the next row is written over this
                        // cleared index.
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, 0].EntireRow.ClearContents();
                        if (nFileNameCol >= 0) m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, nFileNameCol].Font.Bold = false;
                        // The whole row is wiped, so any reverse-lookup entries that pointed
                        // at it must go too.
                        if (!(m_ThreadParamFAD.dicReverseLookup is null))
                        {
                            // The list may hold a column twice when one account has several rules;
                            // removing a row that is already gone changes nothing.
                            foreach (int restColumn in m_listReverseLookupColumnsOfRow)
                            {
                                if (m_ThreadParamFAD.dicReverseLookup.TryGetValue(restColumn, out SortedSet<int> rows))
                                {
                                    rows.Remove(nRow);
                                }
                            }
                        }
                        // The folder's row is gone, so its size and counts are not written.
                        if (IsDirectory && !(folderFileSize_Parent is null))
                        {
                            // For a folder this is its own totals object, so -1 stops the later
                            // size write from landing on the reused row.
                            folderFileSize_Parent.m_nRowCount = -1;
                        }
                    }
                    else if (m_ThreadParamFAD.xsInfo.IDX_RowCount >= 99000000)
                    {
                        // If there are more than 99 million rows, the output is cancelled because something is strange.
                        m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value = Message.Message(436) + 99000000.ToString() + ")";
                        IsOutputTruncated = true;
                        if (m_host.IsCommandLine)
                        {
                            System.Console.WriteLine(m_ThreadParamFAD.xsInfo.listWorkSheet.Name + ": " + Message.Message(436) + 99000000.ToString() + ")");
                        }
                        // The row cursor is left where it is, and cancellation makes the walk
                        // loops return.
                        CancelOutputThread();
                    }
                    else
                    {
                        // Error and password counters only count rows that are kept.
                        if (isError) { Interlocked.Increment(ref m_nOutputErrors); }
                        if (strPasswordText != null) { Interlocked.Increment(ref m_nOutputPassword); }

                        // The row is kept, so move on to the next row.
                        m_ThreadParamFAD.xsInfo.IDX_RowCount++;
                    }
                }
                catch (Exception ex)
                {
                    FADLog.Error("", ex);
                }

                // Released after the row decision, so the row cursor and reverse-lookup entries
                // are changed while the lock is held.
                ReleaseLock_wbv();
            }

            OutputTiming.Add(OutputTiming.Phase.Row, tSvStart);
        }

        // As the file path gets longer, the authority gets smaller, so the process passes through this function.
        private void ListOutputSub_SetCellValueAutholity(AccessRule accessRule, int IDX_AccessroleRow, FileSystemAccessRule fileSystemAccessRule, int nRow, int nColumn_Auhtolity)
        {
            // Builds one rule's code: a letter, + for allow or - otherwise, the apply-onto index
            // for folders with <NoPI> when that flag is set, all in brackets when inherited. An
            // inherited allow Modify on a folder with index 0 gives "[M+0]"; a non-inherited allow
            // Read on a file gives "R+".
            string strAutholity = "";

            string strSuffix = "";
            if (fileSystemAccessRule.AccessControlType == AccessControlType.Allow)
            {
                strSuffix = "+";
            }
            else
            {
                strSuffix = "-";
            }

            // The authority for subfolders 
            string strInheritance = "";
            if (accessRule.IsDirectory)
            {
                ItemApplyOnto itemApply = accessRule.GetItemApplyOnto_FromFlags(fileSystemAccessRule.InheritanceFlags, fileSystemAccessRule.PropagationFlags);
                strInheritance = itemApply.m_nApplyOntoIndex.ToString();
                if (itemApply.m_IsApplythesePermissionsToObjects) { strInheritance += "<NoPI>"; }
            }

            string strI;
            string strJ;
            if (accessRule[IDX_AccessroleRow].IsInherited == true)
            {
                strI = "[";
                strJ = "]";
            }
            else
            {
                strI = "";
                strJ = "";
            }

            // Generic rights are listed as GA, GE, GW and GR joined by commas, and no other right
            // is checked for that rule.
            if (accessRule[IDX_AccessroleRow, AccessRuleType.Generic] == true)
            {
                if (accessRule[IDX_AccessroleRow, AccessRuleType.GenericAll] == true)
                {
                    strAutholity += strI + "GA" + strSuffix + strInheritance + strJ + ",";
                }
                if (accessRule[IDX_AccessroleRow, AccessRuleType.GenericExecute] == true)
                {
                    strAutholity += strI + "GE" + strSuffix + strInheritance + strJ + ",";
                }
                if (accessRule[IDX_AccessroleRow, AccessRuleType.GenericWrite] == true)
                {
                    strAutholity += strI + "GW" + strSuffix + strInheritance + strJ + ",";
                }
                if (accessRule[IDX_AccessroleRow, AccessRuleType.GenericRead] == true)
                {
                    strAutholity += strI + "GR" + strSuffix + strInheritance + strJ + ",";
                }
                if (strAutholity.Length > 0) strAutholity = strAutholity.Substring(0, strAutholity.Length - 1);
            }
            else if (accessRule[IDX_AccessroleRow, AccessRuleType.FullControl] == true)
            {
                // Full control is written alone as F.
                strAutholity += strI + "F" + strSuffix + strInheritance + strJ;
            }
            else
            {
                // Files or folders, authority settings
                if (accessRule[IDX_AccessroleRow, AccessRuleType.Modify] == true)
                {
                    // Modify hides E, R and W; otherwise E wins over R, and W is added on its own,
                    // as in "R+,W+".
                    strAutholity += strI + "M" + strSuffix + strInheritance + strJ + ",";
                }
                else
                {
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.ReadAndExecute] == true)
                    {
                        strAutholity += strI + "E" + strSuffix + strInheritance + strJ + ",";
                    }
                    else if (accessRule[IDX_AccessroleRow, AccessRuleType.Read] == true)
                    {
                        strAutholity += strI + "R" + strSuffix + strInheritance + strJ + ",";
                    }

                    if (accessRule[IDX_AccessroleRow, AccessRuleType.Write] == true)
                    {
                        strAutholity += strI + "W" + strSuffix + strInheritance + strJ + ",";
                    }
                }

                // Special rights add S and the individually set rights in parentheses, as in
                // "S+(RData,Delete)"; the list's trailing comma is cut before the closing
                // parenthesis.
                if (accessRule[IDX_AccessroleRow, AccessRuleType.Special] == true)
                {
                    strAutholity += strI + "S" + strSuffix + strInheritance + strJ;
                    strAutholity += "(";

                    // Describe individually only the authority that is valid in ON. The same goes for advanced settings.
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.ExecuteFile, true] == true)
                    {
                        strAutholity += "ExeFile,";
                    }
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.ReadData, true] == true)
                    {
                        strAutholity += "RData,";
                    }
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.ReadAttributes, true] == true)
                    {
                        strAutholity += "RAttr,";
                    }
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.ReadExtendedAttributes, true] == true)
                    {
                        strAutholity += "RExAttr,";
                    }
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.CreateFiles, true] == true)
                    {
                        strAutholity += "CrtFile,";
                    }
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.AppendData, true] == true)
                    {
                        strAutholity += "AData,";
                    }
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.WriteAttributes, true] == true)
                    {
                        strAutholity += "WAttr,";
                    }
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.WriteExtendedAttributes, true] == true)
                    {
                        strAutholity += "WExAttr,";
                    }
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.DeleteSubdirectoriesAndFiles, true] == true)
                    {
                        strAutholity += "DelSub,";
                    }
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.Delete, true] == true)
                    {
                        strAutholity += "Delete,";
                    }
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.ReadPermissions, true] == true)
                    {
                        strAutholity += "RPermi,";
                    }
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.ChangePermissions, true] == true)
                    {
                        strAutholity += "ChgPermi,";
                    }
                    if (accessRule[IDX_AccessroleRow, AccessRuleType.TakeOwnership, true] == true)
                    {
                        strAutholity += "TakeOwn,";
                    }
                    strAutholity = strAutholity.Substring(0, strAutholity.Length - 1);
                    strAutholity += ")" + ",";
                }

                // Removes the last separator left by the steps above.
                if (strAutholity.Length > 0) strAutholity = strAutholity.Substring(0, strAutholity.Length - 1);
            }

            // A rule matching none of the codes is written as N with suffix and apply-onto index,
            // without inheritance brackets.
            if (strAutholity.Length == 0)
            {
                strAutholity += "N" + strSuffix + strInheritance;
            }

            // If there is already an Excel cell entry, it is added with a semicolon as the separator.
            XRange c = m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, nColumn_Auhtolity];
            // Several rules for one account on one row are joined with "; ", as in "[R+1]; W-".
            if (c.Value != null)
            {
                strAutholity = c.Value.ToString() + "; " + strAutholity;
            }

            c.Value = strAutholity;
            c = null;
        }

        /// <summary>
        /// Maps an account name to its sheet column. A known name reuses its column; a new one gets
        /// the next index, a title cell and a host notification; past MAX_COL_AUTHOLITY accounts it
        /// returns 10057 without recording the name.
        /// </summary>
        private int ListOutputSub_SetCellValueNTAccount(string strNTAccount_LongName_Original)
        {
            // Specify the authority column index of the folder.
            int nColumn_Auhtolity = 0;

            UserSid userSid = (UserSid)m_ThreadParamFAD.htUserSids[strNTAccount_LongName_Original];
            if (userSid is null)
            {
                if (m_ThreadParamFAD.htUserSids.Count >= MAX_COL_AUTHOLITY)
                {
                    // When the column limit is reached, the authority will not be output thereafter.
                    nColumn_Auhtolity = 10057;
                }
                else
                {
                    long tSvAccStart = OutputTiming.Start();
                    userSid = new UserSid();
                    // The index equals the count before adding, so accounts get 0, 1, 2 in
                    // first-seen order and the third account lands in column 59.
                    userSid.nColumn = m_ThreadParamFAD.htUserSids.Count;
                    userSid.strNTAccount_LongName_Fixed = AccountName.ToFixed(strNTAccount_LongName_Original, m_ThreadParamFAD.strServerName_Fixed, m_ThreadParamFAD.strServerName_FileRoot);
                    // Keyed by the original name, so two original spellings that fix to the same
                    // name get separate columns.
                    m_ThreadParamFAD.htUserSids.Add(strNTAccount_LongName_Original, userSid);
                    nColumn_Auhtolity = CONST_OUTPUT_EXCEL_COLUMN_Autholity + userSid.nColumn;

                    // Account name row: "account;full name".
                    AccountProperty prop = AccountDirectory.GetPropertyByAccountCached(userSid.strNTAccount_LongName_Fixed, m_ThreadParamFAD.strServerName_FileRoot);
                    string fullName = string.Empty;
                    if (!(prop is null) && !string.IsNullOrEmpty(prop.FullName))
                        fullName = prop.FullName;
                    // The title cell gets "account;" even when no full name was found.
                    m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountName, nColumn_Auhtolity].Value
                        = userSid.strNTAccount_LongName_Fixed + ";" + fullName;

                    string strNTAccount_LongName_Fixed = AccountName.ToFixed(strNTAccount_LongName_Original, m_ThreadParamFAD.strServerName_Fixed, m_ThreadParamFAD.strServerName_FileRoot);

                    ThreadDisplayGroupOrUserByNTAccount(null, strNTAccount_LongName_Fixed, nColumn_Auhtolity, m_ThreadParamFAD.strServerName_FileRoot);
                    OutputTiming.Add(OutputTiming.Phase.Account, tSvAccStart);
                }
            }
            else
            {
                nColumn_Auhtolity = (CONST_OUTPUT_EXCEL_COLUMN_Autholity + userSid.nColumn);
            }

            return nColumn_Auhtolity;
        }

        /// <summary>
        /// Writes the two columns every row has: the display path and the tree level.
        /// </summary>
        private void ListOutputSub_SetCellValueBefore(string strFullPath, int nCurrentTreeLevel, bool IsDirectory, int nRow)
        {
            // Full path entry
            m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_FileFullPath].Value = strFullPath;

            // Folder Level
            m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_TreeLevel].Value = nCurrentTreeLevel;
        }

        /// <summary>
        /// Writes a row holding only path, level and the exception message, counting it as visited
        /// and as an error; callers pass the listed folder's path and the child level.
        /// </summary>
        private void ListOutputSub_SetCellValueOnError(string strFullPath, int nCurrentTreeLevel, bool IsDirectory, Exception ex)
        {
            int nRow = m_ThreadParamFAD.xsInfo.IDX_RowCount + m_ThreadParamFAD.xsInfo.ntemplateHeaderRangeRowCount;
            Interlocked.Increment(ref m_nOutputVisited);
            Interlocked.Increment(ref m_nOutputErrors);

            // Lock function to avoid conflicts with Excel output processing.
            GetLock_wbv();

            try
            {
                string strFileOrFolderName = LongPath.RemovePrefix(strFullPath);

                ListOutputSub_SetCellValueBefore(strFileOrFolderName, nCurrentTreeLevel, IsDirectory, nRow);
                m_ThreadParamFAD.xsInfo.listWorkSheet.Cells[nRow, CONST_OUTPUT_EXCEL_COLUMN_Infomation].Value = ex.Message;

                return;
            }
            catch (Exception exe)
            {
                throw exe;
            }
            finally
            {
                // The error row is taken even if writing it failed.
                ReleaseLock_wbv();
                m_ThreadParamFAD.xsInfo.IDX_RowCount++;
            }
        }

        // Records the row under the account column in the reverse-lookup dictionary and
        // remembers the column for the current row, so an omitted row can be removed again.
        private void ReverseLookup_Add(int nRow, int nColumn_Auhtolity)
        {
            // Nothing to record when the reverse lookup is not output.
            if (!m_ThreadParamFAD.IscheckBoxOutputReverseLookup) return;

            if (nColumn_Auhtolity >= 10057) return;      // 10057 is the bounds-exceeded sentinel from
                                                          // ListOutputSub_SetCellValueNTAccount; never indexed.

            if (!m_ThreadParamFAD.dicReverseLookup.TryGetValue(nColumn_Auhtolity, out SortedSet<int> rows))
            {
                // Each account column keeps a sorted set of sheet rows, created the first time the
                // column is used.
                rows = new SortedSet<int>();
                m_ThreadParamFAD.dicReverseLookup.Add(nColumn_Auhtolity, rows);
            }
            rows.Add(nRow);

            m_listReverseLookupColumnsOfRow.Add(nColumn_Auhtolity);
        }

        /// <summary>
        /// Running totals for one folder: m_nRowCount is the folder's row without the header
        /// offset, or -1 once that row is omitted; m_lFolderCount includes the folder itself; size
        /// and file count cover all files below it within the walked levels.
        /// </summary>
        private class FolderFileSize
        {
            public int m_nRowCount;
            public long m_lFolderSize;
            public long m_lFolderCount;
            public long m_lFileCount;

            public FolderFileSize(int nParentFolder_RowCount)
            {
                m_nRowCount = nParentFolder_RowCount;
            }

            /// <summary>
            /// Merges a finished child folder's totals into this one; the row index is left
            /// untouched.
            /// </summary>
            public void Add(FolderFileSize folderFileSize)
            {
                m_lFolderSize += folderFileSize.m_lFolderSize;
                m_lFolderCount += folderFileSize.m_lFolderCount;
                m_lFileCount += folderFileSize.m_lFileCount;
            }
        }
    }
}
