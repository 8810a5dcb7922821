/*
 * The signed-in user against an item's permissions: whether the rules still let the user read
 * the item and change its permissions, and whether the user owns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using FileAuthorityDesigner.Lib;
using Lsa;

namespace FileAuthorityDesigner
{
    internal static class CurrentUser
    {
        private const FileSystemRights NeededRights = FileSystemRights.ReadPermissions | FileSystemRights.ChangePermissions;

        /// <summary>
        /// The user and the groups of the user's token; off Windows those of the LSA stand-in.
        /// </summary>
        private static List<SecurityIdentifier> Identities()
        {
            if (LsaLookup.Active)
            {
                return LsaLookup.LogonSids().ToList();
            }
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            List<SecurityIdentifier> sids = identity.Groups.Select(g => (SecurityIdentifier)g.Translate(typeof(SecurityIdentifier))).ToList();
            sids.Add(identity.User);
            return sids;
        }

        /// <summary>
        /// True when the rules allow the user (or a group of the user) to read and change the
        /// permissions, and no rule denies that.
        /// </summary>
        public static bool HasAccessAuthority(List<FileSystemAccessRule> rules)
        {
            List<SecurityIdentifier> identities = Identities();
            FileSystemRights allowed = 0;
            foreach (FileSystemAccessRule rule in rules)
            {
                SecurityIdentifier sid;
                try
                {
                    sid = rule.IdentityReference as SecurityIdentifier ?? SidNameCache.ToSid(rule.IdentityReference.Value);
                }
                catch (IdentityNotMappedException)
                {
                    continue;
                }
                if (!identities.Contains(sid))
                {
                    continue;
                }
                if (rule.AccessControlType == AccessControlType.Deny && (rule.FileSystemRights & NeededRights) != 0)
                {
                    return false;
                }
                if (rule.AccessControlType == AccessControlType.Allow)
                {
                    allowed |= rule.FileSystemRights;
                }
            }
            return (allowed & NeededRights) == NeededRights;
        }

        public static bool AreYouOwner(string owner)
        {
            return string.Compare(owner, WindowsIdentity.GetCurrent().Name, true) == 0;
        }
    }
}
