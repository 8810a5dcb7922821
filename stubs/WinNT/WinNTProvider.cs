/*
 * Stand-in for the WinNT:// directory provider (a machine's local groups and users), which Mono
 * does not have. Off Windows a machine's local accounts are read from the directory stand-in,
 * where they are kept under the machine's entry CN=<machine>,CN=Computers of the domain, as
 * objects of the classes User and Group. On Windows every member passes the real provider's
 * answer through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Runtime.CompilerServices;

namespace WinNT
{
    public static class WinNTProvider
    {
        public static readonly bool Active = Environment.OSVersion.Platform != PlatformID.Win32NT;

        private static readonly ConditionalWeakTable<DirectoryEntry, List<string>> s_schemaFilters = new ConditionalWeakTable<DirectoryEntry, List<string>>();

        /// <summary>
        /// What WinNT://machine,Computer stands for: LDAP://host/DC=corp and FS01 give
        /// LDAP://host/CN=FS01,CN=Computers,DC=corp.
        /// </summary>
        public static string RootPath(string domainPath, string machine)
        {
            int dn = domainPath.IndexOf('/', "LDAP://".Length) + 1;
            return domainPath.Substring(0, dn) + "CN=" + machine + ",CN=Computers," + domainPath.Substring(dn);
        }

        /// <summary>
        /// What root/name stands for: the account entry CN=name under the machine's entry.
        /// </summary>
        public static string ChildPath(string rootPath, string name)
        {
            int dn = rootPath.IndexOf('/', "LDAP://".Length) + 1;
            return rootPath.Substring(0, dn) + "CN=" + name + "," + rootPath.Substring(dn);
        }

        /// <summary>
        /// The classes Children keeps (DirectoryEntries.SchemaFilter).
        /// </summary>
        public static IList SchemaFilter(DirectoryEntry entry)
        {
            return Active ? s_schemaFilters.GetOrCreateValue(entry) : entry.Children.SchemaFilter;
        }

        public static IEnumerable Children(DirectoryEntry entry)
        {
            if (!Active)
            {
                return entry.Children;
            }
            List<string> filter = s_schemaFilters.GetOrCreateValue(entry);
            List<DirectoryEntry> children = new List<DirectoryEntry>();
            foreach (DirectoryEntry child in entry.Children)
            {
                if (filter.Count == 0 || filter.Exists(c => string.Compare(c, child.SchemaClassName, true) == 0))
                {
                    children.Add(child);
                }
            }
            return children;
        }

        /// <summary>
        /// The account name (the directory gives CN=name).
        /// </summary>
        public static string Name(DirectoryEntry entry)
        {
            string name = entry.Name;
            return Active && name.IndexOf('=') >= 0 ? name.Substring(name.IndexOf('=') + 1) : name;
        }

        /// <summary>
        /// Binds the entry: throws when the account does not exist.
        /// </summary>
        public static object NativeObject(DirectoryEntry entry)
        {
            return Active ? entry.Properties.Count : entry.NativeObject;
        }
    }
}
