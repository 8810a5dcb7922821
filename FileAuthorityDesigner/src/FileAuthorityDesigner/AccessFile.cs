/*
 * Wraps one file or folder path and lazily reads its file-system metadata and access-control
 * security, caching each object on first use. The parameterless constructor fills a process-wide
 * table of domain controller short names and addresses once, and only on a domain-joined machine.
 * The Owner property uses that table, plus a second static table that maps "SID;SERVER" keys to
 * "SERVER\name" strings, to turn the owner SID into a readable account name. The second table is
 * built by listing a server's local users and groups when normal translation fails on a UNC path.
 * Callers may supply FileSystemInfo or security objects in advance so the lazy getters skip their
 * own reads. Timestamps, attributes and size come from the directory or the file object, chosen by
 * the directory flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO; 
using System.Security.AccessControl; 
using System.Security.Principal; 

using FileAuthorityDesigner.Lib;
using System.DirectoryServices;

namespace FileAuthorityDesigner
{
    //ファイル（フォルダ）のアクセス制御情報クラス                ////////////////////////////////////////////////////////////////
    class AccessFile
    {
        /// <summary>
        /// Maps the upper-cased short host name of each domain controller to its IP address. The
        /// table is replaced as a whole and never edited in place, so readers see either the empty
        /// table or the finished one.
        /// </summary>
        private static volatile Dictionary<string, string> dcList = new Dictionary<string, string>();
        /// <summary>
        /// Set in finally even when loading throws, so later constructors do not retry a failed
        /// lookup.
        /// </summary>
        private static volatile bool s_dcListLoaded = false;
        private static readonly Object s_dcListLock = new Object();

        /// <summary>
        /// Keys are "SID;SERVER" and values are "SERVER\account". Owner fills this table without a
        /// lock, and ClearOwnerCache does not empty it.
        /// </summary>
        static Dictionary<String, String> sidbf = new Dictionary<String, String>();
        /// <summary>
        /// Servers whose local accounts have already been listed into sidbf.
        /// </summary>
        private static HashSet<String> sidbfLoaded = new HashSet<String>();
        protected bool m_IsDirectory = false;
        protected String m_strFullPath = "";
        private DirectoryInfo m_directoryInfo;
        private FileInfo m_fileInfo;
        private DirectorySecurity m_directorySecurity;
        private FileSecurity m_fileSecurity;

        /// <summary>
        /// Double-checked lock: the unlocked test skips the lock once loading is done, and the
        /// locked test stops a waiting thread from loading again. This constructor never calls
        /// Init, so the path stays empty.
        /// </summary>
        public AccessFile()
        {
            if (s_dcListLoaded == false)
            {
                lock (s_dcListLock)
                {
                    if (s_dcListLoaded == false)
                    {
                        try
                        {
                            // ドメインに参加しているWindows PCのみ動作
                            if (NetServers.IsThisPCJoinedToDomain)
                            {
                                Dictionary<String, String> dcListWk = new Dictionary<string, string>();

                                System.DirectoryServices.ActiveDirectory.DomainControllerCollection dCC =
                                    System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain().DomainControllers;
                                foreach (System.DirectoryServices.ActiveDirectory.DomainController DC in dCC)
                                {
                                    // Keeps only the first label of the DNS name, upper-cased, so
                                    // "dc01.corp.local" becomes "DC01" and matches the upper-cased
                                    // server name that Owner looks up. If two names shorten to the
                                    // same key, the first address is kept.
                                    String name = DC.Name.Split('.')[0].ToUpper();
                                    if (dcListWk.ContainsKey(name) == false)
                                    {
                                        dcListWk.Add(name, DC.IPAddress);
                                    }
                                }
                                dcList = dcListWk;
                            }
                        }
                        catch (Exception ex)
                        {
                            FADLog.Error("AccessFile(Constructor)",ex);
                        }
                        finally
                        {
                            s_dcListLoaded = true;
                        }
                    }
                }
            }
        }

        public AccessFile(String strFullPath, bool IsDirectory)
        {
            Init(strFullPath, IsDirectory);
        }

        /// <summary>
        /// Takes the item's file information as the caller has already read it.
        /// </summary>
        public void SetFileSystemInfo(FileSystemInfo fileSystemInfo)
        {
            // At most one cast succeeds; the other field becomes null and is later created from
            // the path on demand. A null argument clears both fields.
            m_directoryInfo = fileSystemInfo as DirectoryInfo;
            m_fileInfo = fileSystemInfo as FileInfo;
        }

        public static void ClearOwnerCache()
        {
            // Only forgets which servers were listed. The sidbf entries stay, so listing a server
            // again adds only SIDs not already present.
            sidbfLoaded.Clear();
        }

        /// <summary>
        /// Sets only the path and the kind; the lazy info and security fields keep whatever they
        /// already hold.
        /// </summary>
        protected void Init(String strFullPath, bool IsDirectory)
        {
            m_strFullPath = strFullPath;
            m_IsDirectory = IsDirectory;
        }

        public String GetFullPath()
        {
            return m_strFullPath;
        }

        /// <summary>
        /// Built from the path on first use unless SetFileSystemInfo supplied one.
        /// </summary>
        protected DirectoryInfo directoryInfo
        {
            get
            {
                if (m_directoryInfo == null)
                {
                    m_directoryInfo = new DirectoryInfo(m_strFullPath);
                }
                return m_directoryInfo;
            }
        }

        public FileAttributes fileAttributes
        {
            get
            {
                // The object is chosen by the stored flag, not by what actually exists on disk.
                if (m_IsDirectory)
                {
                    return directoryInfo.Attributes;
                }
                else
                {
                    return fileInfo.Attributes;
                }
            }
        }

        protected FileInfo fileInfo
        {
            get
            {
                if (m_fileInfo == null)
                {
                    m_fileInfo = new FileInfo(m_strFullPath);
                }
                return m_fileInfo;
            }
        }

        protected FileSecurity fileSecurity
        {
            get
            {
                if (m_fileSecurity == null)
                {
                    // Requests access rules, owner and group, reads them once and reuses them. The
                    // directory getter passes true here instead of false.
                    m_fileSecurity = (FileSecurity)SecurityStore.Read(m_strFullPath, false, AccessControlSections.Access | AccessControlSections.Owner | AccessControlSections.Group);
                }
                return m_fileSecurity;
            }
        }

        protected DirectorySecurity directorySecurity
        {
            get
            {
                if (m_directorySecurity == null)
                {
                    m_directorySecurity = (DirectorySecurity)SecurityStore.Read(m_strFullPath, true, AccessControlSections.Access | AccessControlSections.Owner | AccessControlSections.Group);
                }
                return m_directorySecurity;
            }
        }

        /// <summary>
        /// Fills only an empty slot, so an object that is already loaded or supplied is kept.
        /// </summary>
        protected void SetSecurityForOwner(DirectorySecurity security)
        {
            if (m_directorySecurity == null)
            {
                m_directorySecurity = security;
            }
        }
        protected void SetSecurityForOwner(FileSecurity security)
        {
            if (m_fileSecurity == null)
            {
                m_fileSecurity = security;
            }
        }

        //正常に取得できない場合の切り分け
        public String Owner
        {
            get
            {
                //サーバ名のない絶対パスを得る
                String strNetPath = NetShares.GetSharePath(m_strFullPath).NetFullPath;
                // Returned unchanged when both the translation and the fallback fail.
                String retOwner = "Unknown";
                String ServerName = NetShares.GetServerName(strNetPath).ToUpper();
                try  
                {
                    //取り方の種類によって\\ServerName\を返す場合有り。マスク不能。
                    var refId = SidNameCache.Translate((SecurityIdentifier)(m_IsDirectory ? directorySecurity.GetOwner(typeof(SecurityIdentifier)) : fileSecurity.GetOwner(typeof(SecurityIdentifier))));
                    var refNtAccount = refId as NTAccount;
                    if (refNtAccount == null)
                    {
                        throw new IdentityNotMappedException(); //例外を投げてcatchへ
                    }
                    // For example, "BUILTIN\Administrators" on server SRV01 becomes
                    // "SRV01\Administrators". If SRV01 is a domain controller it becomes
                    // "CORP\Administrators" when the user's domain is CORP.
                    retOwner = refNtAccount.ToString().Replace("BUILTIN", ServerName);
                    if (dcList.ContainsKey(ServerName.ToUpper()))
                    {
                        retOwner = retOwner.Replace(ServerName, System.Environment.UserDomainName);
                    }
                }
                catch
                {
                    // 管理者所有アクセス不可時に所有者が何者か不明で、UAC連続発生による捕捉不能な状態を回避
                    // ドメイン、UACの細かな条件の影響を受けることがあるのでtry catchを被せる
                    try
                    {
                        // The fallback runs only for UNC paths; local paths keep "Unknown".
                        if (strNetPath.StartsWith(@"\\"))
                        {
                            // From here on, the raw SID string is the result whenever no name is
                            // found for it.
                            retOwner = (m_IsDirectory ? directorySecurity.GetOwner(typeof(SecurityIdentifier)) : fileSecurity.GetOwner(typeof(SecurityIdentifier))).ToString();
                            if (sidbf.ContainsKey(retOwner + ";" + ServerName))
                            {
                                retOwner = sidbf[retOwner + ";" + ServerName];
                            }
                            else
                            {
                                // Each non-empty server is listed at most once. A SID missing
                                // after the listing stays as its SID string, and later calls
                                // return that string without querying the server again.
                                if (ServerName != "" && !sidbfLoaded.Contains(ServerName))
                                {
                                    String retSID = "";
                                    using (DirectoryEntry ent = new DirectoryEntry("WinNT://" + ServerName))
                                    {
                                        // Limits the WinNT provider's children to local groups and
                                        // users.
                                        ent.Children.SchemaFilter.Add("Group");
                                        ent.Children.SchemaFilter.Add("User");
                                        foreach (DirectoryEntry grp in ent.Children)
                                        {
                                            retSID = new SecurityIdentifier((Byte[])grp.Properties["objectSid"].Value, 0).Value.ToString();
                                            if (sidbf.ContainsKey(retSID + ";" + ServerName) == false)
                                            {
                                                sidbf.Add(retSID + ";" + ServerName, ServerName + @"\" + grp.Properties["Name"].Value.ToString());
                                            }
                                            grp.Dispose();
                                        }
                                    }
                                    sidbfLoaded.Add(ServerName);
                                    if (sidbf.ContainsKey(retOwner + ";" + ServerName))
                                    {
                                        retOwner = sidbf[retOwner + ";" + ServerName];
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors in the fallback are only logged. The owner value held at that
                        // point, "Unknown" or the SID string, is still returned.
                        FADLog.Error("", ex );
                    }
                }
                return retOwner;
            }
        }
        public DateTime CreationTime
        {
            get
            {
                if (m_IsDirectory)
                {
                    return directoryInfo.CreationTime;
                }
                else
                {
                    return fileInfo.CreationTime;
                }
            }
        }

        /// <summary>
        /// Creates the cached info object now instead of waiting for the first property read.
        /// </summary>
        public void ForceLoad_FileInfo()
        {
            if (m_IsDirectory)
            {
                DirectoryInfo di = directoryInfo; // 強制Load
            }
            else
            {
                FileInfo di = fileInfo; // 強制Load
            }
        }


        public DateTime LastWriteTime
        {
            get
            {
                if (m_IsDirectory)
                {
                    return directoryInfo.LastWriteTime;
                }
                else
                {
                    return fileInfo.LastWriteTime;
                }
            }
        }

        public DateTime LastAccessTime
        {
            get
            {
                if (m_IsDirectory)
                {
                    return directoryInfo.LastAccessTime;
                }
                else
                {
                    return fileInfo.LastAccessTime;
                }
            }
        }
        /// <summary>
        /// Directories report 0 rather than the total size of their contents.
        /// </summary>
        public Int64 FileSize
        {
            get
            {
                if (m_IsDirectory)
                {
                    return 0;
                }
                else 
                {
                    return fileInfo.Length;
                }
            }
        }
    }
}
