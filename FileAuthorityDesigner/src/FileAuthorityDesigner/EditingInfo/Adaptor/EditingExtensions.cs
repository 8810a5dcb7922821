/*
 * Connects the editing model (EditingRoot, MergedSecurity, EditingFileInfo) to the real Windows
 * file system and its access-control types. Each extension that takes a MergedSecurity answers
 * from that edit data when it is non-null and otherwise reads the live ACL. Most EditingRoot
 * extensions look up the EditingFileInfo for a path through RealFileSystem.Instance and forward
 * the call to it. RealFileSystem and RealFileSystemSecurity wrap System.IO and FileSystemSecurity
 * behind IFileSystem and IFileSystemSecurity, and the security wrapper records each rule change in
 * a text log with an error count. SaveFile and LoadFile round-trip root.Root through
 * XmlSerializer.
 */
using FileAuthorityDesigner.Lib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Serialization;

namespace FileAuthorityDesigner.EditingInfo.Adaptor
{
    public static class EditingExtensions
    {
        // EditingFileStatusから元の型に合わせる拡張メンバ
        public static bool IsInheritedEx(this FileSystemAccessRule core, MergedSecurity editing)
            => editing != null ? editing.IsInheritedRule(new RealFileSystemAccessRule(core)) : core.IsInherited;

        /// <summary>
        /// With edit data present, protection is the inverse of the edit's Inherited flag, so an
        /// entry edited to inherit reports unprotected rules.
        /// </summary>
        public static bool AreAccessRulesProtectedEx(this ObjectSecurity core, MergedSecurity editing)
            => editing != null ? !editing.Inherited : core.AreAccessRulesProtected;

        // 編集情報をマージしてセキュリティ情報にする拡張メンバ
        public static MergedSecurity GetMergedSecurity(this EditingRoot root, string path)
            => root != null ? new MergedSecurity(RealFileSystem.Instance, root.GetEditingFileInfo(RealFileSystem.Instance, path)) : null;

        // 編集情報・セキュリティ情報に差分があるか
        public static bool HasDiff(this EditingRoot root, string path)
            => root.GetEditingFileInfo(RealFileSystem.Instance, path).HasDiff(RealFileSystem.Instance);

        // SecureIDと.NET standardのIdentityReferenceの混在問題を回避するための拡張メソッド
        public static List<FileSystemAccessRule> GetAccessRulesEx(this FileSystemSecurity src, MergedSecurity editing)
            => editing != null ? editing.GetAccessRules().Select((IFileSystemAccessRule e) => (FileSystemAccessRule)e.Core).ToList() : GetAccessRulesNTAccount(src);

        /// <summary>
        /// Fetches both explicit and inherited rules keyed by SecurityIdentifier, then rebuilds
        /// each one with its identity replaced by the name from SidNameCache, keeping rights,
        /// inheritance, propagation and allow/deny unchanged, so the list has one entry per source
        /// rule.
        /// </summary>
        private static List<FileSystemAccessRule> GetAccessRulesNTAccount(FileSystemSecurity src)
        {
            var sids = src.GetAccessRules(true, true, typeof(SecurityIdentifier));
            var result = new List<FileSystemAccessRule>(sids.Count);
            foreach (FileSystemAccessRule ar in sids)
            {
                // The cast holds because the rules were requested with typeof(SecurityIdentifier).
                IdentityReference nt = SidNameCache.Translate((SecurityIdentifier)ar.IdentityReference);
                result.Add((FileSystemAccessRule)src.AccessRuleFactory(
                    nt, (int)ar.FileSystemRights, ar.IsInherited, ar.InheritanceFlags, ar.PropagationFlags, ar.AccessControlType));
            }
            return result;
        }

        // DirectoryInfo.GetAccessControlの置き換え
        public static DirectorySecurity GetAccessControlEx(this DirectoryInfo info, MergedSecurity editing)
            => editing != null ? (DirectorySecurity)editing.FileSystemSecurity.Core : (DirectorySecurity)SecurityStore.Read(info.FullName, true, AccessControlSections.Access | AccessControlSections.Owner);

        /// <summary>
        /// File counterpart of the directory overload; it passes false to SecurityStore.Read where
        /// the directory version passes true, and both read the Access and Owner sections.
        /// </summary>
        public static FileSecurity GetAccessControlEx(this FileInfo info, MergedSecurity editing)
            => editing != null ? (FileSecurity)editing.FileSystemSecurity.Core : (FileSecurity)SecurityStore.Read(info.FullName, false, AccessControlSections.Access | AccessControlSections.Owner);

        // セキュリティ情報をもとに編集情報を生成する拡張メンバ
        public static MergedSecurity SetDiffData(this MergedSecurity edting, FileSystemSecurity security)
        {
            // Rebuilds the stored diff from the given security, then wraps the same
            // EditingFileInfo in a new MergedSecurity so the returned object is built from the
            // updated data.
            edting.EditingFileInfo.SetDiffData(RealFileSystem.Instance, new RealFileSystemSecurity(security));
            return new MergedSecurity(RealFileSystem.Instance, edting.EditingFileInfo);
        }

        // XML形式で編集情報をファイルにセーブするメソッド
        public static void SaveFile(this EditingRoot root, string path)
        {
            // ルートフォルダにEXTENDED_LENGTH_PATH_PREFIXが入っていたら除いておく
            root.Root.Children[0].Name = LongPath.RemovePrefix(root.Root.Children[0].Name);
            var types = new Type[] { typeof(EditingRoot) };
            // The serializer is typed to the runtime type of root.Root, with EditingRoot supplied
            // as an extra known type.
            var serializer = new System.Xml.Serialization.XmlSerializer(root.Root.GetType(), types);
            // StreamWriter(path) creates the file or overwrites an existing one.
            using (var w = new StreamWriter(path))
                serializer.Serialize(w, root.Root);
        }

        // 読み込んだ最初の編集情報を、型を戻しながらチェック
        private static List<EditingFileInfo> checkEditingDirectoryInfo(List<EditingFileInfo> chd)
        {
            // Walks the tree depth first, recursing into each directory's Children before
            // restoring the identities of that entry's own rules; the list is changed in place and
            // returned as is.
            for (int i = 0; i < chd.Count; i++)
            {
                EditingDirectoryInfo id = chd[i] as EditingDirectoryInfo;
                if (id != null)
                {
                    checkEditingDirectoryInfo(id.Children);
                }
                foreach (var ear in chd[i].AccessRules)
                {
                    try
                    {
                        // A string in SID form (S-1-...) parses into a SecurityIdentifier;
                        // anything else, such as an account name, throws and is kept as the raw
                        // string, which CreateFileSystemAccessRule later falls back to as a string
                        // identity.
                        ear.Identity = new SecurityIdentifier(ear.Identity_str);
                    }
                    catch (Exception)
                    {
                        ear.Identity = ear.Identity_str;
                    }
                }
            }
            return chd;
        }

        // XML形式の編集情報ファイルからデータ構造を復元する拡張メソッド
        public static void LoadFile(this EditingRoot root, string path)
        {
            // Checking first raises a FileNotFoundException carrying the localized message rather
            // than the one StreamReader would produce.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(string.Format(Messages.Message(450),path));
            }

            // Typed to EditingDirectoryInfo, the same type SaveFile writes as root.Root.
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(EditingDirectoryInfo));
            using (var s = new StreamReader(path))
            {
                root.Root = serializer.Deserialize(s) as EditingDirectoryInfo;

                root.Root.Children[0].Name = root.Root.Children[0].Name;

                // idで始まっている可能性のあるSIDをチェックと型変更をしておく
                root.Root.Children = EditingExtensions.checkEditingDirectoryInfo(root.Root.Children);
            }
        }


        /// <summary>
        /// These entries locate the EditingFileInfo for path and delegate to it, passing
        /// RealFileSystem.Instance where the operation needs file-system access.
        /// </summary>
        public static void ClearEditingData(this EditingRoot root, string path)
            => root.GetEditingFileInfo(RealFileSystem.Instance, path).ClearEditingData();

        public static void SetInheritance(this EditingRoot root, string path)
            => root.GetEditingFileInfo(RealFileSystem.Instance, path).SetInheritance();

        public static bool HasGenericRights(this EditingRoot root, string path)
            => root.GetEditingFileInfo(RealFileSystem.Instance, path).HasGenericRights(RealFileSystem.Instance);

        public static void RemoveInheritance(this EditingRoot root, string path, RemoveInheritanceOption option)
            => root.GetEditingFileInfo(RealFileSystem.Instance, path).RemoveInheritance(RealFileSystem.Instance, option);

        public static void ExecuteReplace(this EditingRoot root, string path)
            => root.GetEditingFileInfo(RealFileSystem.Instance, path).ExecuteReplace();

        /// <summary>
        /// Applies the whole edited tree to disk via BatchExecutor, handing it the logout callback
        /// for log text.
        /// </summary>
        public static void BatchExecute(this EditingRoot root, Action<string> logout)
            => BatchExecutor.Execute(RealFileSystem.Instance, root.Root, logout);
    }

    // 実体あり
    class RealFileSystem : IFileSystem
    {
        /// <summary>
        /// The private constructor leaves Instance as the only object, shared by every caller in
        /// this file.
        /// </summary>
        private RealFileSystem()
        {
        }
        public static readonly RealFileSystem Instance = new RealFileSystem();

        /// <summary>
        /// Anything that is not an existing directory, including a path that does not exist, is
        /// treated as a file.
        /// </summary>
        public IFileSystemInfo GetCurrentFileSystemInfo(string path)
            => IsDirectory(path) ? new RealDirectoryInfo(path) : new RealFileInfo(path);

        public IFileSystemSecurity CreateEmptySystemSecurity(string path)
        {
            FileSystemSecurity face;
            if (!IsDirectory(path))
            {
                face = new FileSecurity();
            }
            else
            {
                face = new DirectorySecurity();
            }
            return new RealFileSystemSecurity(face);
        }

        // identityはNT Accountもしくは文字列で渡してくる前提になっている
        // IdentityReferenceで渡された時はそのまま使い、それ以外は文字列として扱う
        public IFileSystemAccessRule CreateFileSystemAccessRule(object identity,
            FileSystemRights fileSystemRights, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType accessControlType)
        {
            // A string identity fails the IdentityReference cast with InvalidCastException, so the
            // catch rebuilds the rule from identity.ToString() through the string-name overload of
            // FileSystemAccessRule.
            try
            {
                return new RealFileSystemAccessRule(new FileSystemAccessRule((IdentityReference)identity, fileSystemRights,
                    inheritanceFlags, propagationFlags, accessControlType));
            }
            catch (Exception)
            {
                return new RealFileSystemAccessRule(new FileSystemAccessRule(identity.ToString(), fileSystemRights,
                    inheritanceFlags, propagationFlags, accessControlType));
            }
        }

        public bool IsDirectory(string path) => Directory.Exists(path);

        /// <summary>
        /// Union drops duplicates and keeps files ahead of directories.
        /// </summary>
        public string[] GetFilesAndDirectories(string path)
            => Directory.GetFiles(path).Union(Directory.GetDirectories(path)).ToArray();
    }

    /// <summary>
    /// Wraps a FileSystemSecurity; rule additions and removals append to LogInfo and count failures
    /// in _nErrorCount instead of throwing, and ClearLogInfo resets both.
    /// </summary>
    public class RealFileSystemSecurity : IFileSystemSecurity
    {
        public bool AreAccessRulesProtected => Core.AreAccessRulesProtected;

        public FileSystemSecurity Core { get; private set; }

        public System.Text.StringBuilder LogInfo { get; private set; }

        public int _nErrorCount { get; set; }

        public RealFileSystemSecurity(FileSystemSecurity core)
        {
            Core = core;
            LogInfo = new System.Text.StringBuilder();
            _nErrorCount = 0;
        }

        /// <summary>
        /// Rules are translated to NTAccount by the framework and wrapped eagerly into a list.
        /// </summary>
        public IEnumerable<IFileSystemAccessRule> GetAccessRules()
            => Core.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount))
            .Cast<FileSystemAccessRule>().Select(e => new RealFileSystemAccessRule(e)).ToList();

        /// <summary>
        /// The call is logged only after it returns, so a throwing call leaves no log line.
        /// </summary>
        public void SetAccessRuleProtection(bool isProtect, bool preserveInheritance)
        {
            Core.SetAccessRuleProtection(isProtect, preserveInheritance);
            LogInfo.AppendLine(Messages.Message(1206) + ", SetAccessRuleProtection ,isProtect=" + isProtect.ToString() + ", preserveInheritance=" + preserveInheritance.ToString());
        }

        /// <summary>
        /// True means inherited rules apply, i.e. the ACL is not protected.
        /// </summary>
        public bool GetInheritance()
        {
            if (Core.AreAccessRulesProtected)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public void RemoveAccessRuleAll(IFileSystemAccessRule rule)
        {
            // Logged before the attempt, so a failed removal shows the intended rule followed by
            // an NG line.
            makeLogRule(changeType.Delete, rule);
            try
            {
                // FileSystemSecurity.RemoveAccessRuleAll removes every rule with the same identity
                // and allow/deny type, whatever its rights.
                Core.RemoveAccessRuleAll((FileSystemAccessRule)rule.Core);
            }
            catch (Exception e)
            {
                LogInfo.AppendLine("NG(RemoveAccessRuleAll);Identity=" + rule.Identity.ToString() + "(" + e.Message);
                _nErrorCount++;
            }
        }
        public void AddAccessRule(IFileSystemAccessRule rule)
        {
            makeLogRule(changeType.Add, rule);
            try
            {
                // FileSystemSecurity.AddAccessRule may merge the rule with an existing compatible
                // one rather than adding a separate entry.
                Core.AddAccessRule((FileSystemAccessRule)rule.Core);
            }
            catch (Exception e)
            {
                LogInfo.AppendLine("NG(AddAccessRule);Identity=" + rule.Identity.ToString() + "(" + e.Message);
                _nErrorCount++;
            }
        }

        public void ClearLogInfo()
        {
            LogInfo.Clear();
            _nErrorCount = 0;
        }
        private enum changeType
        {
            Add,
            Change,
            Delete
        }
        /// <summary>
        /// Writes a localized header for Add or Delete, then labelled lines for identity,
        /// allow/deny, rights and inheritance flags; any exception is swallowed so logging never
        /// stops the change itself.
        /// </summary>
        private void makeLogRule(changeType type, IFileSystemAccessRule rule)
        {
            try
            {
                switch (type)
                {
                    case changeType.Add:
                        LogInfo.AppendLine(" == " + Messages.Message(1213) + " == ");
                        break;
                    case changeType.Delete:
                        LogInfo.AppendLine(" == " + Messages.Message(1215) + " == ");
                        break;
                }
                LogInfo.AppendLine(Messages.Message(1207) + rule.Identity?.ToString());
                LogInfo.AppendLine(Messages.Message(1208) + rule.AccessControlType.ToString());
                LogInfo.AppendLine(Messages.Message(1209) + rule.FileSystemRights.ToString());
                LogInfo.AppendLine(Messages.Message(1210) + rule.InheritanceFlags.ToString());
            }
            catch (Exception) { }
        }
    }
}
