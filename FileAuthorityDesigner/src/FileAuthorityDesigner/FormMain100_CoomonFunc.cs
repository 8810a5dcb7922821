/*
 * Provides image-list index constants for the folder list and tree views, plus helpers that the
 * main form uses on tree paths, drives, dates and sizes. Tree node paths start with a root label
 * followed by backslash-separated parts. GetFullPathFromTreeNode strips that label to get a file
 * system path, and GetFullPathFromTreeNodeFix passes the result to Lib.LongPath.GetFullPathFix.
 * DriveList chooses WMI or .NET DriveInfo by checking the directory separator. MYCOMPUTER and
 * MYNETWORK start empty, and while MYCOMPUTER is empty, IsMyComputerNodes treats every path as
 * lying under the computer root.
 */
using System;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// FormMain 共通定数格納
    /// </summary>
    public class FormMain100_CoomonFunc : TorvoLio_FormBase500_SpreadGear_UserMatrix
    {
        // ListView用 イメージ番号
        protected const int CONST_LVF_nFolderImage = 0; //フォルダ
        /// <summary>
        /// Every ListView folder kind has a plain, hidden and shared image, in three groups:
        /// inherited at 0, 2 and 3, non-inherited at 4 to 6, and part-inherited at 7 to 9.
        /// </summary>
        protected const int CONST_LVF_nUnknown = 1; // アクセス不可
        protected const int CONST_LVF_nFolderHiddenImage = 2;
        protected const int CONST_LVF_nFolderShaerImage = 3;
        protected const int CONST_LVF_nFolderImageNonInheritance = 4; //フォルダ imageが個別の場合わけです。
        protected const int CONST_LVF_nFolderHiddenImageNonInheritance = 5;
        protected const int CONST_LVF_nFolderShaerImageNonInheritance = 6;//LVF 継承無効の場合の配列番号 V1.0.14
        protected const int CONST_LVF_nFolderImagePartInheritance = 7; //フォルダ imageが個別の場合わけです。 (継承が一部の場合)
        protected const int CONST_LVF_nFolderHiddenImagePartInheritance = 8;
        protected const int CONST_LVF_nFolderShaerImagePartInheritance = 9;


        /// <summary>
        /// TreeView用のイメージ番号
        /// </summary>
        //マイコンピュータ
        protected const int CONST_TVF_nMyComputerImage = 0;
        /// <summary>
        /// In the tree, the normal and selected images of the root nodes and computers share one
        /// index, so those nodes do not change look when selected.
        /// </summary>
        protected const int CONST_TVF_nMyComputerImageSelect = 0;
        //マイネットワーク、共有パス一覧
        protected const int CONST_TVF_nMyNetworkImage = 6;
        protected const int CONST_TVF_nMyNetworkImageSelect = 6;
        //共有パス一覧の各処理端末
        protected const int CONST_TVF_nMyNetworkComputerImage = 7; // 通常のイメージ
        protected const int CONST_TVF_nMyNetworkComputerImageSelect = 7; // 通常のイメージ
        protected const int CONST_TVF_nMyNetworkComputerBlackImage = 8;// 消えゆくのイメージ
        protected const int CONST_TVF_nMyNetworkComputerBlackImageSelect = 8;// 消えゆくのイメージ

        //通常のフォルダ  (継承が有効の場合)
        protected const int CONST_TVF_nFolderImage = 1;
        protected const int CONST_TVF_nFolderImageSelect = 2;
        protected const int CONST_TVF_nFolderHiddenImage = 9;
        protected const int CONST_TVF_nFolderHiddenImageSelect = 10;
        protected const int CONST_TVF_nFolderShaerImage = 11;
        protected const int CONST_TVF_nFolderShaerImageSelect = 12;

        //通常のフォルダ 継承が無効の場合
        protected const int CONST_TVF_nFolderImageNonInheritance = 13;
        protected const int CONST_TVF_nFolderImageSelectNonInheritance = 14;
        protected const int CONST_TVF_nFolderHiddenImageNonInheritance = 15;
        protected const int CONST_TVF_nFolderHiddenImageSelectNonInheritance = 16;
        protected const int CONST_TVF_nFolderShaerImageNonInheritance = 17;
        protected const int CONST_TVF_nFolderShaerImageSelectNonInheritance = 18;
        //通常のフォルダ 継承が部分的にできない場合
        protected const int CONST_TVF_nFolderShaerImagePartInheritance = 23;
        protected const int CONST_TVF_nFolderShaerImageSelectPartInheritance = 24;
        protected const int CONST_TVF_nFolderImagePartInheritance = 19;
        protected const int CONST_TVF_nFolderImageSelectPartInheritance = 20;
        protected const int CONST_TVF_nFolderHiddenImagePartInheritance = 21;
        protected const int CONST_TVF_nFolderHiddenImageSelectPartInheritance = 22;


        protected const int CONST_TVF_nWaitImage = 25;

        // ドライブ
        protected const int CONST_TVF_nFolderDiskDriveType = 2;
        protected const int CONST_TVF_nFolderDiskImage = 3;
        protected const int CONST_TVF_nFolderDiskImageSelect = 3;
        protected const int CONST_TVF_nLocalDiskDriveType = 3;
        protected const int CONST_TVF_nLocalDiskImage = 3;
        protected const int CONST_TVF_nLocalDiskImageSelect = 3;
        protected const int CONST_TVF_nNetworkDriveType = 4;
        protected const int CONST_TVF_nNetworkImage = 5;
        protected const int CONST_TVF_nNetworkImageSelect = 5;
        protected const int CONSD_TVF_nCDDriveType = 5;
        protected const int CONSD_TVF_nCDImage = 4;
        protected const int CONSD_TVF_nCDImageSelect = 4;
        protected const string KEYNAME = @"Software\Microsoft\Windows\ShellNoRoam\MUICache";

        /// <summary>
        /// Root labels of the tree, compared as a case-insensitive prefix of a node's full path.
        /// </summary>
        public string MYCOMPUTER = "";
        public string MYNETWORK = "";


        /// <summary>
        /// フォルダ名取得
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        protected string GetPathName( string strPath )
        {
            // Returns the part after the last backslash only: "C:\a\b" gives "b", a trailing
            // backslash gives "", and a string with no backslash comes back whole.
            string[] strTmp = strPath.Split('\\');
            int      intAry = strTmp.Length;
            return   strTmp[intAry - 1];
        }

        /// <summary>
        /// TABLEボタンのテキスト取得
        /// /TreeViewからの呼出用
        /// </summary>
        /// <param name="strFullPathTreeNode"></param>
        /// <param name="IsDirectory"></param>
        /// <returns></returns>
        protected string GetFullPathFromTreeNodeFix( string strFullPathTreeNode, bool IsDirectory )
        {
            // Strips the tree root first, then lets the long-path helper adjust the result
            // according to whether it names a directory.
            return Lib.LongPath.GetFullPathFix( GetFullPathFromTreeNode( strFullPathTreeNode), IsDirectory );
        }

        /// <summary>	
        ///  フォルダパスを作成
        /// </summary>
        /// <param name="strFullPathTreeNode"></param>
        /// <returns></returns>
        protected string GetFullPathFromTreeNode( string strFullPathTreeNode )
        {
            int idx;
            if ( IsMyComputerNodes( strFullPathTreeNode ) )
            {
                // Drops the label and its separator. For example, "PC\C:\\Windows" with MYCOMPUTER
                // "PC" becomes "C:\\Windows", and the Replace then collapses the doubled separator
                // after the drive root to give "C:\Windows". Passing the bare label "PC" throws,
                // since the start index exceeds the length.
                strFullPathTreeNode = strFullPathTreeNode.Substring( MYCOMPUTER.Length + 1 );
                strFullPathTreeNode = strFullPathTreeNode.Replace( "\\\\", "\\" );
                // Off Windows the drive is the root "/", which the tree's separator follows the
                // same way, and the separators are the system's: "PC\/\tmp\a" gives "/tmp/a".
                if ( System.IO.Path.DirectorySeparatorChar == '/' ) strFullPathTreeNode = strFullPathTreeNode.Replace( "/\\", "/" ).Replace( '\\', '/' );

            }
            else
            {

                // For any other root, everything up to the first backslash is removed:
                // "Network\server\share" gives "server\share", and a lone root label gives "".
                idx = strFullPathTreeNode.IndexOf( @"\" );
                if ( idx < 0 )
                {
                    strFullPathTreeNode = "";

                }
                else
                {

                    strFullPathTreeNode = strFullPathTreeNode.Substring( idx + 1 );
                }
            }
            return strFullPathTreeNode;
        }

        /// <summary>
        /// マイコン判定 文字列で判定するのは何かし注意が必要
        /// </summary>
        /// <param name="strFullPath"></param>
        /// <returns></returns>
        protected bool IsMyComputerNodes( string strFullPath )
        {
            // A label that merely starts with the MYCOMPUTER text, such as "PCs" when MYCOMPUTER
            // is "PC", also counts as a match.
            if ( strFullPath.StartsWith( MYCOMPUTER, StringComparison.OrdinalIgnoreCase ) )
            {
                return true;
            }


            return false;
        }


        /// <summary>
        ///  ドライ部列挙
        /// </summary>
        /// <returns></returns>
        protected System.Management.ManagementObjectCollection GetDrives()
        {
            // Queries WMI for all logical disks. System.Management is Windows-only, so DriveList
            // calls this only on the Windows branch.
            System.Management.ManagementObjectSearcher mos = new System.Management.ManagementObjectSearcher(
                                                                                    "SELECT * From Win32_LogicalDisk ");

            return mos.Get();
        }

        /// <summary>
        /// Name and WMI drive type (2 removable, 3 local, 4 network, 5 CD-ROM) of each logical
        /// disk. Off Windows, where WMI is missing, they come from the drives .NET reports.
        /// </summary>
        protected System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, int>> DriveList()
        {
            // A '/' separator is used as the test for a non-Windows platform. Because this is an
            // iterator, the check runs only when the caller starts enumerating.
            if (System.IO.Path.DirectorySeparatorChar == '/')
            {
                // DriveType numbers its kinds as WMI does.
                foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives())
                {
                    yield return new System.Collections.Generic.KeyValuePair<string, int>(drive.Name, (int)drive.DriveType);
                }
                yield break;
            }
            // Each WMI object gives a Name such as "C:" and a numeric DriveType, which is parsed
            // from its text form.
            foreach (System.Management.ManagementObject managementObject in GetDrives())
            {
                yield return new System.Collections.Generic.KeyValuePair<string, int>(managementObject["Name"].ToString(), int.Parse(managementObject["DriveType"].ToString()));
            }
        }

        protected string FormatDate( DateTime dtDate )
        {
            // Uses the current culture's short date and short time patterns, joined by a space.
            return dtDate.ToShortDateString().ToString() + " " + dtDate.ToShortTimeString().ToString();
        }

        protected string FormatSize( long lSize )
        {
            string strSize = "";
            long   lKB = 0;
            // Sizes below 1 KB are never shown as fractions: 0 gives "0 KB", and any other value
            // below 1024, negatives included, gives "1 KB".
            if ( lSize < 1024 )
            {
                if ( lSize == 0 )
                {
                    strSize = "0";
                }
                else
                {
                    strSize = "1";
                }

            }
            else
            {
                // Integer division truncates, so 1536 bytes gives 1. The fresh NumberFormatInfo
                // uses "," grouping and two decimals: 1048576 bytes gives 1024, formatted as
                // "1,024.00", which becomes "1,024" after ".00" is removed.
                lKB = lSize / 1024;
                //KBの場合は、小数点以下を表示しない
                strSize = lKB.ToString( "n", new System.Globalization.NumberFormatInfo() );
                strSize = strSize.Replace( ".00", "" );

            }
            return strSize + " KB";
        }
    }
}
