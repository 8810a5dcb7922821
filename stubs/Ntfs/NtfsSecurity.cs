/*
 * Stand-in for NTFS security (File/Directory GetAccessControl and SetAccessControl), which Mono
 * does not have. It keeps, per item, the owner, whether inheritance is off (protected) and the
 * explicit entries, and computes the inherited entries from the ancestors on every read, as NTFS
 * does: object inherit reaches files, container inherit reaches folders, inherit-only entries do
 * not apply to the folder that holds them and no-propagate entries stop after one level.
 *
 * The store is the text file named by the environment variable FAD_NTFS_DATA (without it, memory
 * only): one line per item, "path<TAB>protected (0/1)<TAB>owner SID (or empty)<TAB>explicit
 * entries as SDDL (D:...)". The line for "/" is the root default that everything below inherits
 * from; without one, the root is owned by Administrators and gives SYSTEM and Administrators full
 * control and Users read and execute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Ntfs
{
    public static class NtfsSecurity
    {
        public static readonly bool Active = Environment.OSVersion.Platform != PlatformID.Win32NT;

        private const string Root = "/";
        private const string RootOwner = "S-1-5-32-544";
        private const string RootDacl = "D:(A;OICI;FA;;;SY)(A;OICI;FA;;;BA)(A;OICI;0x1200a9;;;BU)";
        private static readonly object s_lock = new object();
        private static Dictionary<string, Item> s_items;
        private static string s_loadedFile;
        private static DateTime s_loadedTime;

        private sealed class Item
        {
            public bool Protected;
            public string Owner;
            public string Dacl;
        }

        public static FileSystemSecurity Read(string path, bool isDirectory)
        {
            string full = Normalize(path);
            if (isDirectory ? !Directory.Exists(full) : !File.Exists(full))
            {
                throw isDirectory ? new DirectoryNotFoundException(path) : new FileNotFoundException(path, path);
            }
            lock (s_lock)
            {
                Load();
                bool isProtected;
                SecurityIdentifier owner;
                RawAcl dacl = new RawAcl(GenericAcl.AclRevision, 0);
                foreach (KeyValuePair<CommonAce, string> entry in Effective(full, isDirectory, out isProtected, out owner))
                {
                    dacl.InsertAce(dacl.Count, entry.Key);
                }
                RawSecurityDescriptor descriptor = new RawSecurityDescriptor(
                    ControlFlags.DiscretionaryAclPresent | ControlFlags.SelfRelative, owner, null, null, dacl);
                byte[] binary = new byte[descriptor.BinaryLength];
                descriptor.GetBinaryForm(binary, 0);
                FileSystemSecurity security = isDirectory ? new DirectorySecurity() : new FileSecurity();
                security.SetSecurityDescriptorBinaryForm(binary);
                // Mono drops the protected flag when it parses a descriptor: it is kept apart.
                if (isProtected)
                {
                    security.SetAccessRuleProtection(true, false);
                }
                return security;
            }
        }

        /// <summary>
        /// Stores the owner, the protected flag and the explicit entries; inherited entries are
        /// recomputed on read, except under a protected item, where they become its own.
        /// </summary>
        public static void Write(string path, bool isDirectory, FileSystemSecurity security)
        {
            string full = Normalize(path);
            lock (s_lock)
            {
                Load();
                bool isProtected = security.AreAccessRulesProtected;
                RawSecurityDescriptor given = new RawSecurityDescriptor(security.GetSecurityDescriptorBinaryForm(), 0);
                RawAcl own = new RawAcl(GenericAcl.AclRevision, 0);
                foreach (CommonAce ace in (given.DiscretionaryAcl ?? new RawAcl(GenericAcl.AclRevision, 0)).OfType<CommonAce>())
                {
                    if ((ace.AceFlags & AceFlags.Inherited) == 0 || isProtected)
                    {
                        own.InsertAce(own.Count, new CommonAce(ace.AceFlags & ~AceFlags.Inherited, ace.AceQualifier, ace.AccessMask, ace.SecurityIdentifier, false, null));
                    }
                }
                Item item;
                string owner = given.Owner?.Value ?? (s_items.TryGetValue(full, out item) ? item.Owner : "");
                s_items[full] = new Item
                {
                    Protected = isProtected,
                    Owner = owner,
                    Dacl = new RawSecurityDescriptor(ControlFlags.DiscretionaryAclPresent | ControlFlags.SelfRelative, null, null, null, own).GetSddlForm(AccessControlSections.Access),
                };
                Save();
            }
        }

        /// <summary>
        /// The item's entries: its own, then (unless protected) those its parent hands down.
        /// </summary>
        private static List<KeyValuePair<CommonAce, string>> Effective(string full, bool isDirectory, out bool isProtected, out SecurityIdentifier owner)
        {
            Item item;
            if (!s_items.TryGetValue(full, out item) && full == Root)
            {
                item = new Item { Protected = true, Owner = RootOwner, Dacl = RootDacl };
            }
            // (Mono's parser refuses an empty "D:".)
            RawSecurityDescriptor stored = item == null || !item.Dacl.Contains("(") ? null : new RawSecurityDescriptor(item.Dacl);
            isProtected = item != null && item.Protected;
            owner = item != null && item.Owner != "" ? new SecurityIdentifier(item.Owner) : null;
            List<KeyValuePair<CommonAce, string>> dacl = new List<KeyValuePair<CommonAce, string>>();
            if (stored != null && stored.DiscretionaryAcl != null)
            {
                dacl.AddRange(stored.DiscretionaryAcl.OfType<CommonAce>().Select(ace => new KeyValuePair<CommonAce, string>(ace, full)));
            }
            if (full == Root)
            {
                return dacl;
            }
            bool parentProtected;
            SecurityIdentifier parentOwner;
            List<KeyValuePair<CommonAce, string>> handed = Effective(Path.GetDirectoryName(full) ?? Root, true, out parentProtected, out parentOwner);
            owner = owner ?? parentOwner;
            if (!isProtected)
            {
                foreach (KeyValuePair<CommonAce, string> entry in handed)
                {
                    CommonAce ace = entry.Key;
                    AceFlags flags;
                    if (Inherits(ace.AceFlags, isDirectory, out flags))
                    {
                        dacl.Add(new KeyValuePair<CommonAce, string>(new CommonAce(flags | AceFlags.Inherited, ace.AceQualifier, ace.AccessMask, ace.SecurityIdentifier, false, null), entry.Value));
                    }
                }
            }
            return dacl;
        }

        /// <summary>
        /// Each inherited entry of the item with the folder it comes from.
        /// </summary>
        public static List<KeyValuePair<CommonAce, string>> InheritedFrom(string path, bool isDirectory)
        {
            string full = Normalize(path);
            lock (s_lock)
            {
                Load();
                bool isProtected;
                SecurityIdentifier owner;
                return Effective(full, isDirectory, out isProtected, out owner).Where(entry => entry.Value != full).ToList();
            }
        }

        /// <summary>
        /// Whether a parent's entry reaches a child, and with which flags: a file takes object
        /// inherit entries (no flags left); a folder takes container inherit entries (flags kept,
        /// inherit-only cleared) and passes object inherit alone on as inherit-only; no-propagate
        /// ends the inheritance at this level.
        /// </summary>
        private static bool Inherits(AceFlags flags, bool isDirectory, out AceFlags result)
        {
            bool objectInherit = (flags & AceFlags.ObjectInherit) != 0;
            bool containerInherit = (flags & AceFlags.ContainerInherit) != 0;
            bool noPropagate = (flags & AceFlags.NoPropagateInherit) != 0;
            result = AceFlags.None;
            if (!isDirectory)
            {
                return objectInherit;
            }
            if (containerInherit)
            {
                result = noPropagate ? AceFlags.None : flags & (AceFlags.ObjectInherit | AceFlags.ContainerInherit);
                return true;
            }
            if (objectInherit && !noPropagate)
            {
                result = AceFlags.ObjectInherit | AceFlags.InheritOnly;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The program writes Windows paths: its '\\' separators name the same items as '/'.
        /// </summary>
        private static string Normalize(string path)
        {
            string full = Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
            return full.Length > 1 ? full.TrimEnd(Path.DirectorySeparatorChar) : full;
        }

        private static string DataFile
        {
            get { return Environment.GetEnvironmentVariable("FAD_NTFS_DATA"); }
        }

        private static void Load()
        {
            string file = DataFile;
            DateTime time = file != null && File.Exists(file) ? File.GetLastWriteTimeUtc(file) : DateTime.MinValue;
            if (s_items != null && file == s_loadedFile && time == s_loadedTime)
            {
                return;
            }
            s_items = new Dictionary<string, Item>();
            if (time != DateTime.MinValue)
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] fields = line.Split('\t');
                    if (fields.Length == 4 && !line.StartsWith("#"))
                    {
                        s_items[fields[0]] = new Item { Protected = fields[1] == "1", Owner = fields[2], Dacl = fields[3] };
                    }
                }
            }
            s_loadedFile = file;
            s_loadedTime = time;
        }

        private static void Save()
        {
            string file = DataFile;
            if (file == null)
            {
                return;
            }
            File.WriteAllLines(file, s_items.OrderBy(i => i.Key, StringComparer.Ordinal)
                .Select(i => i.Key + "\t" + (i.Value.Protected ? "1" : "0") + "\t" + i.Value.Owner + "\t" + i.Value.Dacl));
            s_loadedTime = File.GetLastWriteTimeUtc(file);
        }
    }
}
