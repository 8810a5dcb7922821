/*
 * An item's security as it will be once the batch is applied: the security on disk with the
 * item's pending edits, and the rules it will inherit from its parent's merged security when the
 * parent or any folder above has edits of its own (else the inherited rules on disk).
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using FileAuthorityDesigner.EditingInfo.Adaptor;

namespace FileAuthorityDesigner.EditingInfo
{
    public class MergedSecurity
    {
        private readonly List<FileSystemAccessRule> m_inherited;

        public EditingFileInfo EditingFileInfo { get; private set; }

        /// <summary>
        /// The security on disk with the item's own edits: its explicit rules and protection.
        /// </summary>
        public IFileSystemSecurity FileSystemSecurity { get; private set; }

        public bool Inherited { get; private set; }

        public MergedSecurity(IFileSystem fs, EditingFileInfo info)
        {
            EditingFileInfo = info;
            string path = info.GetFullPath();
            bool isDirectory = fs.IsDirectory(path);
            FileSystemSecurity security = fs.GetCurrentFileSystemInfo(path).GetAccessControl().Core;
            bool replaced = false;
            bool ancestorEdited = false;
            for (EditingDirectoryInfo parent = info.Parent; parent != null; parent = parent.Parent)
            {
                replaced |= parent.IsExecuteReplace;
                ancestorEdited |= parent.IsEdited;
            }
            Inherited = info.Inherited ?? (replaced || !security.AreAccessRulesProtected);
            List<FileSystemAccessRule> inheritedOnDisk = security.GetAccessRules(false, true, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>().ToList();
            if (info.IsRulesEdited || replaced)
            {
                foreach (FileSystemAccessRule rule in EditingAccessRule.OwnRules(security))
                {
                    security.RemoveAccessRuleSpecific(rule);
                }
                foreach (EditingAccessRule rule in info.IsRulesEdited ? info.AccessRules : new List<EditingAccessRule>())
                {
                    security.AddAccessRule((FileSystemAccessRule)fs.CreateFileSystemAccessRule(rule.Identity, rule.FileSystemRights, rule.InheritanceFlags, rule.PropagationFlags, rule.AccessControlType).Core);
                }
            }
            security.SetAccessRuleProtection(!Inherited, false);
            FileSystemSecurity = new RealFileSystemSecurity(security);

            if (!Inherited)
            {
                m_inherited = new List<FileSystemAccessRule>();
            }
            else if ((ancestorEdited || info.Inherited == true) && info.Parent != null && info.Parent.Parent != null)
            {
                m_inherited = new MergedSecurity(fs, info.Parent).Handed(isDirectory);
            }
            else
            {
                m_inherited = inheritedOnDisk;
            }
        }

        /// <summary>
        /// The rules, explicit first: each with its account name in Core and its SID as Identity.
        /// </summary>
        public IEnumerable<IFileSystemAccessRule> GetAccessRules()
        {
            FileSystemSecurity security = FileSystemSecurity.Core;
            return EditingAccessRule.OwnRules(security).Concat(m_inherited).Select(rule =>
                new RealFileSystemAccessRule((FileSystemAccessRule)security.AccessRuleFactory(
                    SidNameCache.Translate((SecurityIdentifier)rule.IdentityReference), (int)rule.FileSystemRights, rule.IsInherited,
                    rule.InheritanceFlags, rule.PropagationFlags, rule.AccessControlType), rule.IdentityReference)).ToList();
        }

        public bool IsInheritedRule(IFileSystemAccessRule rule)
        {
            return rule.IsInherited;
        }

        /// <summary>
        /// The rules a child takes from this item, as NTFS hands them down: a file takes object
        /// inherit rules, a folder container inherit rules (and object inherit ones as inherit
        /// only); no-propagate rules reach the child but no further.
        /// </summary>
        private List<FileSystemAccessRule> Handed(bool isDirectory)
        {
            List<FileSystemAccessRule> handed = new List<FileSystemAccessRule>();
            FileSystemSecurity security = FileSystemSecurity.Core;
            foreach (FileSystemAccessRule rule in EditingAccessRule.OwnRules(security).Concat(m_inherited))
            {
                bool objectInherit = (rule.InheritanceFlags & InheritanceFlags.ObjectInherit) != 0;
                bool containerInherit = (rule.InheritanceFlags & InheritanceFlags.ContainerInherit) != 0;
                bool noPropagate = (rule.PropagationFlags & PropagationFlags.NoPropagateInherit) != 0;
                InheritanceFlags inheritance = InheritanceFlags.None;
                PropagationFlags propagation = PropagationFlags.None;
                if (isDirectory ? !containerInherit && (!objectInherit || noPropagate) : !objectInherit)
                {
                    continue;
                }
                if (isDirectory && !noPropagate)
                {
                    inheritance = rule.InheritanceFlags;
                    propagation = containerInherit ? PropagationFlags.None : PropagationFlags.InheritOnly;
                }
                handed.Add((FileSystemAccessRule)security.AccessRuleFactory(rule.IdentityReference, (int)rule.FileSystemRights, true,
                    inheritance, propagation, rule.AccessControlType));
            }
            return handed;
        }
    }
}
