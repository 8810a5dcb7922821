/*
 * Pending batch edits, one node per item in a tree of path components (EditingRoot holds it): the
 * explicit rules an item is to have, whether it is to inherit, and for a folder whether its
 * children's permissions are to be replaced. Nodes are saved and loaded as XML, so their state is
 * in public read/write members; the parent link is rebuilt after loading.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Serialization;

namespace FileAuthorityDesigner.EditingInfo
{
    public enum RemoveInheritanceOption
    {
        /// <summary>The inherited rules become the item's own.</summary>
        Copy,
        /// <summary>The inherited rules are dropped.</summary>
        Remove,
    }

    /// <summary>
    /// One explicit rule of an edited item.
    /// </summary>
    public class EditingAccessRule
    {
        private string m_identityStr;

        /// <summary>
        /// The account: a SecurityIdentifier, or an account name when a loaded SID did not parse.
        /// </summary>
        [XmlIgnore]
        public object Identity;

        public string Identity_str
        {
            get { return Identity != null ? Identity.ToString() : m_identityStr; }
            set { m_identityStr = value; }
        }

        public FileSystemRights FileSystemRights;
        public InheritanceFlags InheritanceFlags;
        public PropagationFlags PropagationFlags;
        public AccessControlType AccessControlType;

        public EditingAccessRule()
        {
        }

        /// <summary>
        /// From a rule whose Identity is the account's SID.
        /// </summary>
        public EditingAccessRule(IFileSystemAccessRule rule)
        {
            Identity = rule.Identity;
            FileSystemRights = rule.FileSystemRights;
            InheritanceFlags = rule.InheritanceFlags;
            PropagationFlags = rule.PropagationFlags;
            AccessControlType = rule.AccessControlType;
        }

        internal bool SameAs(FileSystemAccessRule rule)
        {
            return Identity_str == rule.IdentityReference.Value && FileSystemRights == rule.FileSystemRights
                && InheritanceFlags == rule.InheritanceFlags && PropagationFlags == rule.PropagationFlags
                && AccessControlType == rule.AccessControlType;
        }

        /// <summary>
        /// The explicit rules of a security, by SID.
        /// </summary>
        internal static List<FileSystemAccessRule> OwnRules(FileSystemSecurity security)
        {
            return security.GetAccessRules(true, false, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>().ToList();
        }
    }

    [XmlInclude(typeof(EditingDirectoryInfo))]
    public class EditingFileInfo
    {
        public string Name { get; set; }

        /// <summary>
        /// The explicit rules the item is to have; they stand only while IsRulesEdited.
        /// </summary>
        public List<EditingAccessRule> AccessRules { get; set; } = new List<EditingAccessRule>();

        public bool IsRulesEdited { get; set; }

        /// <summary>
        /// Whether the item is to inherit from its parent; null leaves it as it is.
        /// </summary>
        public bool? Inherited { get; set; }

        [XmlIgnore]
        public EditingDirectoryInfo Parent { get; set; }

        /// <summary>
        /// Any pending edit on this item itself.
        /// </summary>
        internal virtual bool IsEdited
        {
            get { return IsRulesEdited || Inherited.HasValue; }
        }

        /// <summary>
        /// True when applying the edits would change the item as it is on disk.
        /// </summary>
        public bool HasDiff(IFileSystem fs)
        {
            if (!IsEdited)
            {
                return false;
            }
            IFileSystemSecurity live = fs.GetCurrentFileSystemInfo(this.GetFullPath()).GetAccessControl();
            if (Inherited.HasValue && Inherited.Value != live.GetInheritance())
            {
                return true;
            }
            if (!IsRulesEdited)
            {
                return false;
            }
            List<FileSystemAccessRule> own = EditingAccessRule.OwnRules(live.Core);
            return own.Count != AccessRules.Count || AccessRules.Where((rule, i) => !rule.SameAs(own[i])).Any();
        }

        /// <summary>
        /// Records the item's security as edited in the grid: its own rules and its inheritance.
        /// </summary>
        public void SetDiffData(IFileSystem fs, IFileSystemSecurity security)
        {
            AccessRules = EditingAccessRule.OwnRules(security.Core).Select(r => new EditingAccessRule(new Adaptor.RealFileSystemAccessRule(r))).ToList();
            IsRulesEdited = true;
            Inherited = !security.AreAccessRulesProtected;
            Attach();
        }

        public virtual void ClearEditingData()
        {
            AccessRules.Clear();
            IsRulesEdited = false;
            Inherited = null;
        }

        public void SetInheritance()
        {
            Inherited = true;
            Attach();
        }

        /// <summary>
        /// Inheritance off: the item keeps its own rules and, with Copy, the inherited ones too.
        /// </summary>
        public void RemoveInheritance(IFileSystem fs, RemoveInheritanceOption option)
        {
            MergedSecurity merged = new MergedSecurity(fs, this);
            AccessRules = merged.GetAccessRules().Where(r => option == RemoveInheritanceOption.Copy || !r.IsInherited)
                .Select(r => new EditingAccessRule(r)).ToList();
            IsRulesEdited = true;
            Inherited = false;
            Attach();
        }

        /// <summary>
        /// Whether a rule of the edited item holds generic rights (GENERIC_ALL … GENERIC_READ).
        /// </summary>
        public bool HasGenericRights(IFileSystem fs)
        {
            return new MergedSecurity(fs, this).GetAccessRules().Any(r => ((int)r.FileSystemRights & unchecked((int)0xF0000000)) != 0);
        }

        /// <summary>
        /// Replacing the children's permissions is a folder's; a file has no children.
        /// </summary>
        public virtual void ExecuteReplace()
        {
        }

        /// <summary>
        /// Puts a node found only for a lookup into the tree, with its parents.
        /// </summary>
        internal void Attach()
        {
            if (Parent != null && !Parent.Children.Contains(this))
            {
                Parent.Children.Add(this);
                Parent.Attach();
            }
        }
    }

    public class EditingDirectoryInfo : EditingFileInfo
    {
        private List<EditingFileInfo> m_children = new List<EditingFileInfo>();

        public List<EditingFileInfo> Children
        {
            get { return m_children; }
            set
            {
                m_children = value ?? new List<EditingFileInfo>();
                // Loaded nodes have no parent link: it is set down the whole tree.
                foreach (EditingFileInfo child in m_children)
                {
                    child.Parent = this;
                    EditingDirectoryInfo dir = child as EditingDirectoryInfo;
                    if (dir != null)
                    {
                        dir.Children = dir.Children;
                    }
                }
            }
        }

        /// <summary>
        /// Every item below is to take this folder's inheritable rules and lose its own.
        /// </summary>
        public bool IsExecuteReplace { get; set; }

        internal override bool IsEdited
        {
            get { return base.IsEdited || IsExecuteReplace; }
        }

        public override void ClearEditingData()
        {
            base.ClearEditingData();
            IsExecuteReplace = false;
        }

        /// <summary>
        /// The children's own edits are lost: they are replaced.
        /// </summary>
        public override void ExecuteReplace()
        {
            IsExecuteReplace = true;
            Children.Clear();
            Attach();
        }
    }
}
