/*
 * The permission entries of one file or folder, read through SecurityStore with their account
 * names, and what each entry grants as the permission dialogs of Windows show it: generic rights,
 * the basic permissions (full control … write), "special" when the rights are more than the basic
 * ones checked, and the advanced rights. Also what an entry applies to, from its inheritance and
 * propagation flags, and the text the event log gets for a change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using FileAuthorityDesigner.EditingInfo.Adaptor;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// The rights the grid shows, in the order of its columns (IsGenericRead … IsTakeOwnership).
    /// </summary>
    internal enum AccessRuleType
    {
        Generic,
        GenericRead, GenericExecute, GenericWrite, GenericAll,
        FullControl, Modify, ReadAndExecute, Read, Write,
        Special,
        ExecuteFile, ReadData, ReadAttributes, ReadExtendedAttributes, CreateFiles, AppendData,
        WriteAttributes, WriteExtendedAttributes, DeleteSubdirectoriesAndFiles, Delete,
        ReadPermissions, ChangePermissions, TakeOwnership,
    }

    /// <summary>
    /// One right: the bits it stands for and the grid column that shows it.
    /// </summary>
    internal class AccessRuleMapping
    {
        public int nAutholityColumnIndex = -1;
        public int nRights;
    }

    /// <summary>
    /// What an entry of a folder applies to: the index into AccessRuleChoices.ApplyOntoItems and
    /// whether it reaches only the folder's direct children (no-propagate).
    /// </summary>
    internal class ItemApplyOnto
    {
        public int m_nApplyOntoIndex;
        public bool m_IsApplythesePermissionsToObjects;
    }

    internal enum ItemApplyOntoType
    {
        ThisFolderOnly, ThisFolderSubfoldersAndFiles, ThisFolderAndSubfolders, ThisFolderAndFiles,
        SubfoldersAndFilesOnly, SubfoldersOnly, FilesOnly, ThisObjectOnly,
    }

    /// <summary>
    /// The "Applies to" choices of Windows and their inheritance and propagation flags.
    /// </summary>
    internal static class ItemApplyOntoSpec
    {
        private static readonly InheritanceFlags[] s_inheritance =
        {
            InheritanceFlags.None,
            InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
            InheritanceFlags.ContainerInherit,
            InheritanceFlags.ObjectInherit,
            InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
            InheritanceFlags.ContainerInherit,
            InheritanceFlags.ObjectInherit,
            InheritanceFlags.None,
        };

        public static Tuple<InheritanceFlags, PropagationFlags> ToFileSystemType(ItemApplyOntoType type, bool IsApplythesePermissionsToObjects)
        {
            if (type < ItemApplyOntoType.ThisFolderOnly || type > ItemApplyOntoType.ThisObjectOnly)
            {
                throw new Exception(Messages.Message(1002) + (int)type + Messages.Message(1003) + IsApplythesePermissionsToObjects);
            }
            PropagationFlags propagation = PropagationFlags.None;
            if (type >= ItemApplyOntoType.SubfoldersAndFilesOnly && type <= ItemApplyOntoType.FilesOnly)
            {
                propagation |= PropagationFlags.InheritOnly;
            }
            // No-propagate only means something for an entry that is inherited.
            if (IsApplythesePermissionsToObjects && s_inheritance[(int)type] != InheritanceFlags.None)
            {
                propagation |= PropagationFlags.NoPropagateInherit;
            }
            return Tuple.Create(s_inheritance[(int)type], propagation);
        }

        public static ItemApplyOnto GetItemApplyOnto_FromFlags(bool IsDirectory, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags)
        {
            ItemApplyOnto itemApplyOnto = new ItemApplyOnto();
            itemApplyOnto.m_IsApplythesePermissionsToObjects = (propagationFlags & PropagationFlags.NoPropagateInherit) != 0;
            bool IsInheritOnly = (propagationFlags & PropagationFlags.InheritOnly) != 0;
            if (!IsDirectory && inheritanceFlags == InheritanceFlags.None && !IsInheritOnly)
            {
                itemApplyOnto.m_nApplyOntoIndex = (int)ItemApplyOntoType.ThisObjectOnly;
                return itemApplyOnto;
            }
            for (int i = (int)ItemApplyOntoType.ThisFolderOnly; i < (int)ItemApplyOntoType.ThisObjectOnly; i++)
            {
                Tuple<InheritanceFlags, PropagationFlags> flags = ToFileSystemType((ItemApplyOntoType)i, false);
                if (flags.Item1 == inheritanceFlags && flags.Item2 == (propagationFlags & PropagationFlags.InheritOnly))
                {
                    itemApplyOnto.m_nApplyOntoIndex = i;
                    return itemApplyOnto;
                }
            }
            throw new Exception(Messages.Message(1004) + inheritanceFlags + Messages.Message(1005) + propagationFlags);
        }
    }

    internal class AccessRule : AccessFile
    {
        protected const int GENERIC_ALL = 0x10000000;
        protected const int GENERIC_EXECUTE = 0x20000000;
        protected const int GENERIC_WRITE = 0x40000000;
        protected const int GENERIC_READ = unchecked((int)0x80000000);
        protected const int SYNCHRONIZE = 0x100000;

        /// <summary>
        /// Indexed by AccessRuleType; the grid columns are set by AccessRuleDGV.InitMappings.
        /// </summary>
        public static readonly AccessRuleMapping[] Mappings = CreateMappings();

        /// <summary>
        /// The entries in the order of the access control list, named by account; null until
        /// loaded.
        /// </summary>
        protected List<FileSystemAccessRule> m_rules;

        public AccessRule(string strFullPath, bool IsDirectory) : base(strFullPath, IsDirectory)
        {
        }

        private static AccessRuleMapping[] CreateMappings()
        {
            int[] rights =
            {
                GENERIC_ALL | GENERIC_EXECUTE | GENERIC_WRITE | GENERIC_READ,
                GENERIC_READ, GENERIC_EXECUTE, GENERIC_WRITE, GENERIC_ALL,
                (int)FileSystemRights.FullControl, (int)FileSystemRights.Modify, (int)FileSystemRights.ReadAndExecute,
                (int)FileSystemRights.Read, (int)FileSystemRights.Write,
                0,
                (int)FileSystemRights.ExecuteFile, (int)FileSystemRights.ReadData, (int)FileSystemRights.ReadAttributes,
                (int)FileSystemRights.ReadExtendedAttributes, (int)FileSystemRights.CreateFiles, (int)FileSystemRights.AppendData,
                (int)FileSystemRights.WriteAttributes, (int)FileSystemRights.WriteExtendedAttributes,
                (int)FileSystemRights.DeleteSubdirectoriesAndFiles, (int)FileSystemRights.Delete,
                (int)FileSystemRights.ReadPermissions, (int)FileSystemRights.ChangePermissions, (int)FileSystemRights.TakeOwnership,
            };
            return rights.Select(r => new AccessRuleMapping { nRights = r }).ToArray();
        }

        public bool IsDirectory
        {
            get { return m_IsDirectory; }
        }

        /// <summary>
        /// The item with its pending batch edits (AccessRuleDGV in batch mode); null: as it is.
        /// </summary>
        protected virtual EditingInfo.MergedSecurity Merged
        {
            get { return null; }
        }

        protected FileSystemSecurity Security
        {
            get { return Merged != null ? Merged.FileSystemSecurity.Core : m_IsDirectory ? directorySecurity : fileSecurity; }
        }

        /// <summary>
        /// Reads the security now (it is read on first use otherwise).
        /// </summary>
        public void ForceLoad_AccessControl()
        {
            if (m_rules == null)
            {
                m_rules = Security.GetAccessRulesEx(Merged);
            }
        }

        public int Count
        {
            get { ForceLoad_AccessControl(); return m_rules.Count; }
        }

        public FileSystemAccessRule this[int nIndex]
        {
            get { ForceLoad_AccessControl(); return m_rules[nIndex]; }
        }

        /// <summary>
        /// Whether the entry grants the right as the permission dialog shows it: a basic
        /// permission when all its rights are there, special when the rights go beyond the basic
        /// permissions that are on, an advanced right when its bit is there.
        /// </summary>
        public bool this[int nIndex, AccessRuleType type]
        {
            get { return HasRight((int)this[nIndex].FileSystemRights, type, false); }
        }

        /// <summary>
        /// With special, an advanced right counts only when it is one of the special rights, that
        /// is not part of a basic permission that is on.
        /// </summary>
        public bool this[int nIndex, AccessRuleType type, bool special]
        {
            get { return HasRight((int)this[nIndex].FileSystemRights, type, special); }
        }

        protected static bool HasRight(int rights, AccessRuleType type, bool special)
        {
            int bits = Mappings[(int)type].nRights;
            switch (type)
            {
                case AccessRuleType.Generic:
                case AccessRuleType.GenericRead:
                case AccessRuleType.GenericExecute:
                case AccessRuleType.GenericWrite:
                case AccessRuleType.GenericAll:
                    return (rights & bits) != 0;
                case AccessRuleType.FullControl:
                case AccessRuleType.Modify:
                case AccessRuleType.ReadAndExecute:
                case AccessRuleType.Read:
                case AccessRuleType.Write:
                    return (rights & bits) == bits;
                case AccessRuleType.Special:
                    return SpecialRights(rights) != 0;
                default:
                    return (rights & bits) != 0 && (!special || (SpecialRights(rights) & bits) != 0);
            }
        }

        /// <summary>
        /// The rights that no basic permission that is on covers (synchronize aside).
        /// </summary>
        private static int SpecialRights(int rights)
        {
            int covered = SYNCHRONIZE;
            for (AccessRuleType type = AccessRuleType.FullControl; type <= AccessRuleType.Write; type++)
            {
                if (HasRight(rights, type, false))
                {
                    covered |= Mappings[(int)type].nRights;
                }
            }
            return rights & (int)FileSystemRights.FullControl & ~covered;
        }

        public bool AreAccessRulesNotProtected
        {
            get { return !Security.AreAccessRulesProtectedEx(Merged); }
        }

        public ItemApplyOnto GetItemApplyOnto_FromFlags(InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags)
        {
            return ItemApplyOntoSpec.GetItemApplyOnto_FromFlags(m_IsDirectory, inheritanceFlags, propagationFlags);
        }

        /// <summary>
        /// Drops the item's own entries for the account (the inherited ones stay).
        /// </summary>
        public void RemoveAllRulesOf(SecurityIdentifier sid)
        {
            Security.PurgeAccessRules(sid);
            m_rules = null;
        }

        /// <summary>
        /// Writes the security (with the changes made to it) to the item.
        /// </summary>
        public virtual void SetAccessRuleToSecurity()
        {
            SecurityStore.Write(m_strFullPath, m_IsDirectory, Security);
        }

        /// <summary>
        /// The change from before to after for the event log: each own entry added, removed or
        /// with other rights, with its account, type, rights and flags.
        /// </summary>
        public static string BuiltEventLogString(AccessRule before, AccessRule after)
        {
            List<FileSystemAccessRule> old = Own(before);
            List<FileSystemAccessRule> now = Own(after);
            StringBuilder text = new StringBuilder();
            foreach (FileSystemAccessRule rule in now)
            {
                FileSystemAccessRule was = old.FirstOrDefault(o => SameEntry(o, rule));
                if (was == null)
                {
                    AppendRule(text, 1213, rule, null);
                }
                else if (was.FileSystemRights != rule.FileSystemRights)
                {
                    AppendRule(text, 1214, rule, was);
                }
            }
            foreach (FileSystemAccessRule rule in old.Where(o => !now.Any(n => SameEntry(o, n))))
            {
                AppendRule(text, 1215, rule, null);
            }
            return text.ToString();
        }

        private static List<FileSystemAccessRule> Own(AccessRule accessRule)
        {
            return Enumerable.Range(0, accessRule.Count).Select(i => accessRule[i]).Where(r => !r.IsInherited).ToList();
        }

        private static bool SameEntry(FileSystemAccessRule a, FileSystemAccessRule b)
        {
            return a.IdentityReference.Value == b.IdentityReference.Value && a.AccessControlType == b.AccessControlType
                && a.InheritanceFlags == b.InheritanceFlags && a.PropagationFlags == b.PropagationFlags;
        }

        private static void AppendRule(StringBuilder text, int nChange, FileSystemAccessRule rule, FileSystemAccessRule was)
        {
            text.AppendLine(" == " + Messages.Message(nChange) + " == ");
            text.AppendLine(Messages.Message(1207) + rule.IdentityReference.Value);
            text.AppendLine(Messages.Message(1208) + rule.AccessControlType);
            text.AppendLine(Messages.Message(1209) + (was == null ? "" : was.FileSystemRights + " -> ") + rule.FileSystemRights);
            text.AppendLine(Messages.Message(1210) + rule.InheritanceFlags);
            text.AppendLine(Messages.Message(1212) + rule.PropagationFlags);
        }
    }
}
