/*
 * Builds a table mapping this machine's disk share names to their local paths, and finds which
 * shares sit directly under a given folder. GetThisPC_Shares_Sub enumerates shares through
 * NetShares, keeps disk shares whose local path resolves, and stores the table in a static field
 * under a lock. The two public getters choose between reusing that table and rebuilding it.
 * GetThisPC_ShareChildFolders reads the cached table, and IsLocalShareFolder checks a name against
 * the child table it returns.
 */
using System;
using System.Collections;
using System.DirectoryServices;

using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    class ShareFolder
    {
        /// <summary>
        /// Cached table; it stays null when no disk share resolved, so each cached call then
        /// enumerates again.
        /// </summary>
        static System.Collections.Hashtable Static_GetThisPC_Shares_Sub = null;
        static object Static_Sync_GetThisPC_Shares_Sub = new object ();

        static System.Collections.Hashtable GetThisPC_Shares_Sub(bool IsUseCache)
        {
            lock (Static_Sync_GetThisPC_Shares_Sub)
            {
                System.Collections.Hashtable strLocalShareFolders = null;

                // A rebuild replaces the cache even when the result is null, so later cached calls
                // see the latest enumeration.
                if (Static_GetThisPC_Shares_Sub == null || IsUseCache == false)
                {

                    string MachineAccountName = AccountDirectory.ThisPCMachineName;

                    NetShares.ShareInfo[] Shares = NetShares.Enum(MachineAccountName);


                    if (Shares != null)
                    {
                        foreach (NetShares.ShareInfo Share in Shares)
                        {
                            if (Share.IsDisk)
                            {
                                string strShareFolderFullName = NetShares.GetLocalPath(MachineAccountName, Share.Name);
                                if (strShareFolderFullName != null)
                                {
                                    // The table is created lazily, so a machine with no resolvable
                                    // disk share yields null rather than an empty table.
                                    if (strLocalShareFolders == null)
                                    {
                                        strLocalShareFolders = new System.Collections.Hashtable();
                                    }
                                    strLocalShareFolders[Share.Name] = strShareFolderFullName;
                                }
                            }
                        }
                    }
                    Static_GetThisPC_Shares_Sub = strLocalShareFolders;
                }

                return Static_GetThisPC_Shares_Sub;
            }
        }

        public static System.Collections.Hashtable GetThisPC_Shares_Cache()
        {
            return GetThisPC_Shares_Sub(true);
        }
        public static System.Collections.Hashtable GetThisPC_Shares()
        {
            return GetThisPC_Shares_Sub(false);
        }

        public static bool IsLocalShareFolder(System.Collections.Hashtable strThisPC_ShareChildFolders, string strFolderName)
        {
            // The lookup uses Hashtable's default comparer, so it is case-sensitive, and a null
            // table matches nothing.
            if (strThisPC_ShareChildFolders != null && strThisPC_ShareChildFolders[strFolderName] != null)
            {
                return true;
            }            
            return false;
        }

        public static System.Collections.Hashtable GetThisPC_ShareChildFolders(string strFolder)
        {

            System.Collections.Hashtable ShareChildFolders = null;

            // Folders not on this machine get null, the same result as a folder with no child
            // shares.
            if (NetShares.IsThisPC(strFolder))
            {
                // Off Windows the folder comes without its trailing separator.
                if (System.IO.Path.DirectorySeparatorChar == '/' && !strFolder.EndsWith("/")) strFolder += "/";
                var ShareFolders = ShareFolder.GetThisPC_Shares_Cache();

                if (ShareFolders != null)
                {
                    foreach (string strShareFolder in ShareFolders.Values)
                    {
                        // Only shares exactly one level below strFolder pass, so strFolder must
                        // end with a separator. With "D:\Data\", "D:\Data\Docs" passes and
                        // "D:\Data\Docs\Old" does not. With "D:\Data", the backslash after "Data"
                        // excludes "D:\Data\Docs".
                        if (strShareFolder != strFolder && strShareFolder.StartsWith(strFolder) && strShareFolder.IndexOf(System.IO.Path.DirectorySeparatorChar, strFolder.Length) == -1)
                        {
                            if (ShareChildFolders == null)
                            {
                                ShareChildFolders = new System.Collections.Hashtable();
                            }
                            string strChildFolderName = strShareFolder.Substring(strFolder.Length);
                            // Only the key matters, and the empty value just marks the name as
                            // present. With "D:\Data\" and the share "D:\Data\Docs", the key is
                            // "Docs".
                            ShareChildFolders[strChildFolderName] = "";
                        }
                    }
                }
            }

            // Null when no share qualifies, so callers must handle null.
            return ShareChildFolders;
        }
    }
}
