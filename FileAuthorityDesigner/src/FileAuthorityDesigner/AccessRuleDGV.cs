/*
 * The Authority tab's grid over one item's permission entries: a row per entry (inherited rows
 * read-only), edits of rights, type, apply-onto and no-propagate on the entries themselves, and
 * the commit that writes the item's own entries and its inheritance. In batch mode it works on
 * the item merged with its pending edits, and the commit records the edit instead of writing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using FileAuthorityDesigner.EditingInfo;
using FileAuthorityDesigner.EditingInfo.Adaptor;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    internal class AccessRuleDGV : AccessRule
    {
        private readonly DataGridView m_dgv;
        private readonly MergedSecurity m_merged;
        /// <summary>
        /// Where the inherited entries come from (not known for a merged batch view).
        /// </summary>
        private Dictionary<string, string> m_sources;

        public bool IsDoingListDGV { get; private set; }

        /// <summary>
        /// The last change rewrote the whole row, its name cells included.
        /// </summary>
        public bool IsAllRewrite { get; private set; }

        public AccessRuleDGV(string strFullPath, bool IsDirectory, DataGridView dgv, EditingRoot editing) : base(strFullPath, IsDirectory)
        {
            m_dgv = dgv;
            m_merged = editing.GetMergedSecurity(strFullPath);
        }

        protected override MergedSecurity Merged
        {
            get { return m_merged; }
        }

        /// <summary>
        /// Points each right at its grid column (IsFullControl …).
        /// </summary>
        public static void InitMappings(DataGridView dgv)
        {
            for (AccessRuleType type = AccessRuleType.GenericRead; type <= AccessRuleType.TakeOwnership; type++)
            {
                Mappings[(int)type].nAutholityColumnIndex = dgv.Columns["Is" + type].Index;
            }
        }

        private static AccessRuleType FindAccessRuleMappingFromAutholityColumnIndex(int nColumn)
        {
            for (int i = 1; i < Mappings.Length; i++)
            {
                if (Mappings[i].nAutholityColumnIndex == nColumn)
                {
                    return (AccessRuleType)i;
                }
            }
            throw new Exception(Messages.Message(1001) + nColumn);
        }

        private DataGridViewCell Cell(int nRow, string strColumn)
        {
            return m_dgv.Rows[nRow].Cells[strColumn];
        }

        public string GetServerName_FIleRoot()
        {
            return NetShares.GetServerName(m_strFullPath);
        }

        public string GetServerName_Fixed()
        {
            return NetServers.GetFixedNameFromFullPath(LongPath.RemovePrefix(m_strFullPath));
        }

        public List<FileSystemAccessRule> HavingRuleList()
        {
            ForceLoad_AccessControl();
            return new List<FileSystemAccessRule>(m_rules);
        }

        public bool IsInheritedForBacth(FileSystemAccessRule rule)
        {
            return rule.IsInheritedEx(m_merged);
        }

        /// <summary>
        /// Fills the grid, one row per entry.
        /// </summary>
        public void ListDGV()
        {
            IsDoingListDGV = true;
            try
            {
                ForceLoad_AccessControl();
                m_sources = m_merged == null ? PermissionView.InheritanceSources(m_strFullPath, m_IsDirectory, Dacl()) : null;
                m_dgv.Rows.Clear();
                for (int i = 0; i < m_rules.Count; i++)
                {
                    m_dgv.Rows.Add();
                    WriteRow(i);
                }
            }
            finally
            {
                IsDoingListDGV = false;
            }
        }

        private void WriteRow(int nRow)
        {
            FileSystemAccessRule rule = m_rules[nRow];
            bool IsInherited = IsInheritedForBacth(rule);
            string strAccount = rule.IdentityReference.Value;
            DataGridViewRow row = m_dgv.Rows[nRow];
            Cell(nRow, "AccessroleRow").Value = nRow;
            Cell(nRow, "IsInherited").Value = IsInherited;
            Cell(nRow, "AccessControlType").Value = AccessRuleChoices.AccessControlTypeItems[rule.AccessControlType == AccessControlType.Allow ? 0 : 1];
            Cell(nRow, "GroupOrUser").Value = "";
            Cell(nRow, "GroupOrUser").Style.BackColor = Color.Empty;
            Cell(nRow, "AccountNameDisplay").Value = strAccount;
            Cell(nRow, "AccountName").Value = strAccount;
            Cell(nRow, "AccountNameFixed").Value = AccountName.ToFixed(strAccount, GetServerName_Fixed(), GetServerName_FIleRoot());
            Cell(nRow, "DisplayName").Value = "";
            Cell(nRow, "Access").Value = PermissionView.AccessText(rule.FileSystemRights, rule.InheritanceFlags, m_IsDirectory);
            Cell(nRow, "InheritedFrom").Value = IsInherited ? InheritedFrom(rule) : "";
            ItemApplyOnto applyOnto = null;
            try
            {
                applyOnto = GetItemApplyOnto_FromFlags(rule.InheritanceFlags, rule.PropagationFlags);
            }
            catch (Exception ex)
            {
                FADLog.Error(m_strFullPath, ex);
            }
            Cell(nRow, "ApplyOnto").Value = applyOnto == null ? null : AccessRuleChoices.ApplyOntoItems[applyOnto.m_nApplyOntoIndex];
            Cell(nRow, "FileSystemRight").Value = rule.FileSystemRights.ToString();
            Cell(nRow, "InheritanceFlags").Value = rule.InheritanceFlags.ToString();
            Cell(nRow, "PropagationFlags").Value = rule.PropagationFlags.ToString();
            for (AccessRuleType type = AccessRuleType.GenericRead; type <= AccessRuleType.TakeOwnership; type++)
            {
                row.Cells[Mappings[(int)type].nAutholityColumnIndex].Value = this[nRow, type];
            }
            Cell(nRow, "ApplythesePermissionsToObjects").Value = (rule.PropagationFlags & PropagationFlags.NoPropagateInherit) != 0;
            // Inherited entries are shown, not edited: they belong to a folder above.
            row.ReadOnly = IsInherited;
            row.DefaultCellStyle.BackColor = IsInherited ? UIStyle.GridInheritedBack : Color.Empty;
            row.DefaultCellStyle.ForeColor = IsInherited ? UIStyle.GridInheritedFore : Color.Empty;
        }

        private byte[] Dacl()
        {
            RawAcl dacl = new RawSecurityDescriptor(Security.GetSecurityDescriptorBinaryForm(), 0).DiscretionaryAcl;
            if (dacl == null)
            {
                return null;
            }
            byte[] binary = new byte[dacl.BinaryLength];
            dacl.GetBinaryForm(binary, 0);
            return binary;
        }

        private string InheritedFrom(FileSystemAccessRule rule)
        {
            try
            {
                return PermissionView.FindSource(m_sources, new FileSystemAccessRule(SidNameCache.ToSid(rule.IdentityReference.Value),
                    rule.FileSystemRights, rule.InheritanceFlags, rule.PropagationFlags, rule.AccessControlType)) ?? "";
            }
            catch (IdentityNotMappedException)
            {
                return "";
            }
        }

        private void Rewrite(int nRow, FileSystemAccessRule rule)
        {
            m_rules[nRow] = rule;
            IsDoingListDGV = true;
            try
            {
                WriteRow(nRow);
            }
            finally
            {
                IsDoingListDGV = false;
            }
            IsAllRewrite = true;
        }

        private static FileSystemAccessRule With(FileSystemAccessRule rule, int rights, InheritanceFlags inheritance, PropagationFlags propagation, AccessControlType type)
        {
            // An entry keeps at least synchronize; one with nothing else is left out at commit.
            return new FileSystemAccessRule(rule.IdentityReference, (FileSystemRights)(rights == 0 ? SYNCHRONIZE : rights), inheritance, propagation, type);
        }

        /// <summary>
        /// Adds an own entry (read and execute) for the account unless it has one of that type;
        /// false when it has.
        /// </summary>
        public bool DGV_AddRow(string strNTAccount_LongName_Fixed, int nAccessControlTypeIndex, int nApplyOntoIndex)
        {
            if (AccountDirectory.GetPropertyByAccountCached(strNTAccount_LongName_Fixed, GetServerName_FIleRoot()) == null)
            {
                throw new Exception(Messages.Message(1006) + strNTAccount_LongName_Fixed);
            }
            ForceLoad_AccessControl();
            AccessControlType type = nAccessControlTypeIndex == 0 ? AccessControlType.Allow : AccessControlType.Deny;
            if (m_rules.Any(r => !IsInheritedForBacth(r) && r.AccessControlType == type && string.Compare(r.IdentityReference.Value, strNTAccount_LongName_Fixed, true) == 0))
            {
                return false;
            }
            Tuple<InheritanceFlags, PropagationFlags> flags = m_IsDirectory
                ? ItemApplyOntoSpec.ToFileSystemType((ItemApplyOntoType)nApplyOntoIndex, false)
                : Tuple.Create(InheritanceFlags.None, PropagationFlags.None);
            FileSystemAccessRule rule = new FileSystemAccessRule(new NTAccount(strNTAccount_LongName_Fixed),
                FileSystemRights.ReadAndExecute | FileSystemRights.Synchronize, flags.Item1, flags.Item2, type);
            // Canonical place: own denies first, then own allows, then the inherited entries.
            int nRow = m_rules.TakeWhile(r => !IsInheritedForBacth(r) && (r.AccessControlType == AccessControlType.Deny || type == AccessControlType.Allow)).Count();
            m_rules.Insert(nRow, rule);
            ListDGV();
            return true;
        }

        public void DGV_RemoveRow(int nRow)
        {
            m_rules.RemoveAt(nRow);
            ListDGV();
        }

        /// <summary>
        /// Turns the right of the clicked column on or off. Off keeps what a smaller permission
        /// holds: full control off leaves modify, modify off read and execute with write, read and
        /// execute off leaves read.
        /// </summary>
        public void DGV_ChangeRow_Rights(int nRow, int nColumn)
        {
            AccessRuleType type = FindAccessRuleMappingFromAutholityColumnIndex(nColumn);
            FileSystemAccessRule rule = m_rules[nRow];
            int rights = (int)rule.FileSystemRights;
            int bits = Mappings[(int)type].nRights;
            if (!this[nRow, type])
            {
                rights |= bits;
            }
            else
            {
                int kept = 0;
                switch (type)
                {
                    case AccessRuleType.FullControl: kept = Mappings[(int)AccessRuleType.Modify].nRights; break;
                    case AccessRuleType.Modify: kept = Mappings[(int)AccessRuleType.ReadAndExecute].nRights | Mappings[(int)AccessRuleType.Write].nRights; break;
                    case AccessRuleType.ReadAndExecute: kept = Mappings[(int)AccessRuleType.Read].nRights; break;
                }
                rights &= ~(bits & ~kept);
            }
            Rewrite(nRow, With(rule, rights, rule.InheritanceFlags, rule.PropagationFlags, rule.AccessControlType));
        }

        public void DGV_ChangeRow_ApplythesePermissionsToObjects(int nRow)
        {
            FileSystemAccessRule rule = m_rules[nRow];
            if (!m_IsDirectory || rule.InheritanceFlags == InheritanceFlags.None)
            {
                return;
            }
            Rewrite(nRow, With(rule, (int)rule.FileSystemRights, rule.InheritanceFlags, rule.PropagationFlags ^ PropagationFlags.NoPropagateInherit, rule.AccessControlType));
        }

        /// <summary>
        /// Takes the type and apply-onto chosen in the row's combo boxes.
        /// </summary>
        public void DGV_ChangeRowCombobox(int nRow)
        {
            FileSystemAccessRule rule = m_rules[nRow];
            AccessControlType type = Equals(Cell(nRow, "AccessControlType").Value, AccessRuleChoices.AccessControlTypeItems[1]) ? AccessControlType.Deny : AccessControlType.Allow;
            InheritanceFlags inheritance = rule.InheritanceFlags;
            PropagationFlags propagation = rule.PropagationFlags;
            int nApplyOnto = Array.IndexOf(AccessRuleChoices.ApplyOntoItems, Cell(nRow, "ApplyOnto").Value);
            if (m_IsDirectory && nApplyOnto >= 0)
            {
                Tuple<InheritanceFlags, PropagationFlags> flags = ItemApplyOntoSpec.ToFileSystemType((ItemApplyOntoType)nApplyOnto, (propagation & PropagationFlags.NoPropagateInherit) != 0);
                inheritance = flags.Item1;
                propagation = flags.Item2;
            }
            Rewrite(nRow, With(rule, (int)rule.FileSystemRights, inheritance, propagation, type));
        }

        /// <summary>
        /// Own entries before inherited ones, and among the own entries denies before allows.
        /// </summary>
        public bool AreAccessRulesCanonical()
        {
            ForceLoad_AccessControl();
            return m_rules.Select(CanonicalRank).SequenceEqual(m_rules.Select(CanonicalRank).OrderBy(r => r));
        }

        private int CanonicalRank(FileSystemAccessRule rule)
        {
            return IsInheritedForBacth(rule) ? 2 : rule.AccessControlType == AccessControlType.Deny ? 0 : 1;
        }

        /// <summary>
        /// Puts the entries in canonical order (kept in memory until the commit).
        /// </summary>
        public void CanonicalizeDacl()
        {
            m_rules = m_rules.OrderBy(CanonicalRank).ToList();
        }

        public ArrayList GetArraystrNTAccount_LongNames_Fixed()
        {
            ArrayList names = new ArrayList();
            for (int nRow = 0; nRow < m_dgv.Rows.Count; nRow++)
            {
                string strName = (string)Cell(nRow, "AccountNameFixed").Value;
                if (!names.Contains(strName))
                {
                    names.Add(strName);
                }
            }
            return names;
        }

        /// <summary>
        /// Shows group or user, its colour and the display name of each row's account, from the
        /// account lookups made before; an error of those lookups is shown instead.
        /// </summary>
        public void DispalyGroupName(Exception ex)
        {
            for (int nRow = 0; nRow < m_dgv.Rows.Count; nRow++)
            {
                if (ex != null)
                {
                    Cell(nRow, "GroupOrUser").Value = "Error; " + ex.Message;
                    continue;
                }
                AccountProperty account = AccountDirectory.GetPropertyByAccountCached((string)Cell(nRow, "AccountNameFixed").Value, GetServerName_FIleRoot());
                if (account != null)
                {
                    Cell(nRow, "GroupOrUser").Value = account.GroupOrUserName;
                    Cell(nRow, "GroupOrUser").Style.BackColor = account.ColorGroupOrUser;
                    Cell(nRow, "DisplayName").Value = account.FullName;
                }
            }
        }

        /// <summary>
        /// Writes the entries of the grid: the item's own ones in their order (an entry with no
        /// right left is dropped) over the inheritance it has. In batch mode the result is recorded
        /// as the item's pending edit.
        /// </summary>
        public override void SetAccessRuleToSecurity()
        {
            ForceLoad_AccessControl();
            FileSystemSecurity security = m_merged != null ? Security : SecurityStore.Read(m_strFullPath, m_IsDirectory, AccessControlSections.Access);
            foreach (FileSystemAccessRule rule in security.GetAccessRules(true, false, typeof(SecurityIdentifier)))
            {
                security.RemoveAccessRuleSpecific(rule);
            }
            foreach (FileSystemAccessRule rule in m_rules.Where(r => !IsInheritedForBacth(r) && ((int)r.FileSystemRights & ~SYNCHRONIZE) != 0))
            {
                SecurityIdentifier sid = rule.IdentityReference as SecurityIdentifier ?? SidNameCache.ToSid(rule.IdentityReference.Value);
                security.AddAccessRule(new FileSystemAccessRule(sid, rule.FileSystemRights, rule.InheritanceFlags, rule.PropagationFlags, rule.AccessControlType));
            }
            if (m_merged != null)
            {
                m_merged.SetDiffData(security);
            }
            else
            {
                SecurityStore.Write(m_strFullPath, m_IsDirectory, security);
            }
            m_rules = null;
        }

        /// <summary>
        /// Inheritance off, the inherited entries kept as the item's own.
        /// </summary>
        public void SetAccessRuleProtectionCopy()
        {
            SetProtection(true, true);
        }

        /// <summary>
        /// Inheritance off, the inherited entries dropped.
        /// </summary>
        public void SetAccessRuleProtectionDelete()
        {
            SetProtection(true, false);
        }

        /// <summary>
        /// Inheritance on again.
        /// </summary>
        public void SetAccessRuleProtectionNotProtect()
        {
            SetProtection(false, false);
        }

        private void SetProtection(bool IsProtected, bool preserveInheritance)
        {
            FileSystemSecurity security = SecurityStore.Read(m_strFullPath, m_IsDirectory, AccessControlSections.Access);
            security.SetAccessRuleProtection(IsProtected, preserveInheritance);
            SecurityStore.Write(m_strFullPath, m_IsDirectory, security);
            m_rules = null;
        }
    }

    /// <summary>
    /// The entries an item had when it was last shown, to check the next batch load against.
    /// </summary>
    internal class ShadowAccessRule
    {
        public string fullPath;
        public List<FileSystemAccessRule> arc;

        public ShadowAccessRule(string fullPath, List<FileSystemAccessRule> arc)
        {
            this.fullPath = fullPath;
            this.arc = arc;
        }
    }
}
