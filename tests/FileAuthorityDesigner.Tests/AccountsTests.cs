using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Windows.Forms;
using FileSystemRights = System.Security.AccessControl.FileSystemRights;
using FileAuthorityDesigner.Lib;
using WinNT;
using Xunit;

namespace FileAuthorityDesigner.Tests
{
    /// <summary>
    /// The account layer against the stand-ins that .ci/run starts: the sample domain LOCALHOST in
    /// the local slapd (stubs/directory) and this machine as its domain controller in the netapi32
    /// data (stubs/netapi32).
    /// </summary>
    public class AccountsTests
    {
        private static List<string> Names(SearchResultCollection results)
        {
            return results.Cast<SearchResult>().Select(r => AccountName.FromSearchResult(r).LongNameFixed).ToList();
        }

        [Fact]
        public void DomainSearch_FindsTheChosenKindsByPartOfTheirName()
        {
            TestEnvironment.Init();
            // as the user list searches the domain of this machine
            using (LdapSearcher searcher = new LdapSearcher(AccountDirectory.GetLdapPath("", ""), 100))
            {
                searcher.SetPropertiesToLoad(AccountDirectory.GetLdapProperties(AccountPropertyLoad.Group_SID_Description));
                searcher.SetFilterAccountMatch(false, false, true, false, "a", true, SearchOpt_Match.Partial);
                Assert.Equal(new[] { "LOCALHOST\\Administrator", "LOCALHOST\\alice", "LOCALHOST\\carol" }, Names(searcher.FindAll()).OrderBy(n => n));

                searcher.SetFilterAccountMatch(true, true, false, false, "Sales", false, SearchOpt_Match.Forward);
                Assert.Equal(new[] { "LOCALHOST\\Sales Staff" }, Names(searcher.FindAll()));
            }
            // an OU narrows the search
            using (LdapSearcher searcher = new LdapSearcher(AccountDirectory.GetLdapPath("", "Sales"), 100))
            {
                searcher.SetFilterAccountMatch(true, true, true, true, "", true, SearchOpt_Match.Partial);
                Assert.Equal(new[] { "LOCALHOST\\carol" }, Names(searcher.FindAll()));
            }
        }

        private static string[] Column(Form form, string listName, int column)
        {
            ListView list = (ListView)form.Controls.Find(listName, true).Single();
            return list.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void AccountViewer_ListsAGroupsMembersAndAUsersGroups()
        {
            TestEnvironment.Init();
            using (NTAccountViewer viewer = new NTAccountViewer())
            {
                viewer.Init_NTAccount("LOCALHOST\\Sales Staff", AccountDirectory.ThisPCMachineName);
                viewer.Show();
                Assert.Equal(new[] { "Alice Able", "Bob Baker" }, Column(viewer, "listViewMember", 1));
                Assert.Equal(new[] { "File Readers" }, Column(viewer, "listViewMemberof", 1));
                // the background pass fills in the kind of each member
                for (int i = 0; i < 200 && Column(viewer, "listViewMember", 0).Contains(""); i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.Equal(new[] { "User", "User" }, Column(viewer, "listViewMember", 0));

                // a user is also in Domain Users, which no member attribute lists
                viewer.Init_NTAccount("LOCALHOST\\alice", AccountDirectory.ThisPCMachineName);
                Assert.Equal(new[] { "Sales Staff", "Domain Users" }, Column(viewer, "listViewMemberof", 1));
                viewer.Close();
            }
            AccountProperty group = AccountDirectory.GetPropertyByAccount(AccountPropertyLoad.Group_SID_Description_Member, "LOCALHOST\\File Readers", "");
            Assert.False(group.IsGroup);
            Assert.Equal("Alias (Domain Local Security Group)", group.GroupOrUserName);
            Assert.Equal("S-1-5-21-1004336348-1177238915-682003330-1106", group.IdentityReference.Value);
            AccountProperty wellKnown = AccountDirectory.GetPropertyByAccount(AccountPropertyLoad.Group_SID_Description_Member, "NT AUTHORITY\\Authenticated Users", "");
            Assert.Equal("NTAUTHORITY", wellKnown.GroupOrUserName);
            Assert.Equal("S-1-5-11", wellKnown.IdentityReference.Value);
            Assert.Null(AccountDirectory.GetPropertyByAccount(AccountPropertyLoad.Group_SID, "LOCALHOST\\nobody", ""));
        }

        [Fact]
        public void LocalAccounts_AreListedWithTheirKindAndGroups()
        {
            TestEnvironment.Init();
            // as the user list's Local search walks the machine it was opened for
            string server = NetServers.GetFixedName(AccountDirectory.ThisPCMachineName);
            Assert.Equal("LOCALHOST", server);
            using (DirectoryEntry root = new DirectoryEntry(AccountDirectory.GetWinNTRoot(server)))
            {
                WinNTProvider.SchemaFilter(root).Add("Group");
                WinNTProvider.SchemaFilter(root).Add("User");
                Dictionary<string, AccountProperty> accounts = new Dictionary<string, AccountProperty>();
                foreach (DirectoryEntry entry in WinNTProvider.Children(root))
                {
                    AccountProperty property = new AccountProperty();
                    property.SetNT(entry, server);
                    accounts.Add(property.LongNameFixed, property);
                }
                Assert.Equal(new[] { "LOCALHOST\\Backup Operators", "LOCALHOST\\Print Operators", "LOCALHOST\\svc-backup" }, accounts.Keys.OrderBy(k => k));
                AccountProperty user = accounts["LOCALHOST\\svc-backup"];
                Assert.True(user.IsUser);
                Assert.Equal("Backup Service", user.FullName);
                Assert.Equal(new[] { "LOCALHOST\\Backup Operators" }, user.GetMemberOfs().Cast<string>());
                AccountProperty group = accounts["LOCALHOST\\Print Operators"];
                Assert.Equal("Group", group.GroupOrUserName);
                Assert.Equal("S-1-5-32-550", group.IdentityReference.Value);
                Assert.Equal(new[] { "LOCALHOST\\alice" }, group.GetMembers().Cast<string>());
            }
        }

        [Fact]
        public void LdapPasswordTestConnection_SucceedsOnlyWithTheRightPassword()
        {
            TestEnvironment.Init();
            // as the LDAP password dialog's test button does
            string path = AccountDirectory.GetLdapPath("localhost", "");
            using (LdapSearcher searcher = new LdapSearcher(path, "CN=Alice Able,CN=Users,DC=localhost", "alice-secret", true))
            {
                Assert.NotNull(searcher.FindOne());
            }
            using (LdapSearcher searcher = new LdapSearcher(path, "CN=Alice Able,CN=Users,DC=localhost", "wrong", true))
            {
                Assert.ThrowsAny<Exception>(() => searcher.FindOne());
            }
        }

        [Fact]
        public void StoredPasswords_AreProtectedAndUsedForTheirDomain()
        {
            TestEnvironment.Init();
            string protectedPassword = LdapPasswordStore.Protect("alice-secret");
            Assert.NotEqual("alice-secret", protectedPassword);
            Assert.Equal("alice-secret", LdapPasswordStore.Unprotect(protectedPassword));

            LdapPasswordEntry entry = new LdapPasswordEntry();
            entry.strDNSDomainName.value = "LocalHost";
            entry.strNTAccount_LongName_Fixed.value = "CN=Alice Able,CN=Users,DC=localhost";
            entry.strNTAccount_Password.value = LdapPasswordStore.Protect("wrong");
            try
            {
                LdapPasswordStore.Apply(new List<LdapPasswordEntry> { entry });
                AccountDirectory.LdapCredential credential;
                Assert.True(AccountDirectory.TryGetLdapCredential("localhost", out credential));
                Assert.Equal("wrong", credential.Password);
                // lookups in that domain now sign in with the stored account, and fail with it
                Assert.ThrowsAny<Exception>(() => AccountDirectory.FindOneLdapByAccount(AccountDirectory.GetThisPCLdapPath(), LdapLoad.SetPropertiesToLoad_All, "alice", null));
            }
            finally
            {
                LdapPasswordStore.Apply(new List<LdapPasswordEntry>());
            }
            Assert.NotNull(AccountDirectory.FindOneLdapByAccount(AccountDirectory.GetThisPCLdapPath(), LdapLoad.SetPropertiesToLoad_All, "alice", null));
        }

        [Fact]
        public void Shares_OfThisMachineAndTheirPermissionsAreListed()
        {
            TestEnvironment.Init();
            Hashtable shares = ShareFolder.GetThisPC_Shares();
            Assert.Equal(new[] { "Data", "Public" }, shares.Keys.Cast<string>().OrderBy(k => k));
            Assert.Equal("/srv/Data", shares["Data"]);
            Assert.True(NetShares.IsRootShareFolder(true, "/srv/Data"));
            Assert.False(NetShares.IsRootShareFolder(true, "/srv/Data/Sub"));

            ShareAce[] aces = NetShares.GetDacl(AccountDirectory.ThisPCMachineName, "Data");
            Assert.Equal(3, aces.Length);
            Assert.Equal("Everyone", aces[0].Name);
            Assert.Equal(AceType.Allow, aces[0].aceType);
            Assert.Equal(FileSystemRights.ReadAndExecute | FileSystemRights.Synchronize, aces[0].fileSystemRights);
            Assert.Equal(AceType.Deny, aces[2].aceType);
            Assert.Equal(FileSystemRights.FullControl, aces[2].fileSystemRights);
            Assert.Null(NetShares.GetDacl(AccountDirectory.ThisPCMachineName, "Nothing"));
        }

        [Fact]
        public void AccountNames_AreClassifiedAndFixedToTheirServer()
        {
            TestEnvironment.Init();
            Assert.Equal(AccountNameType.WELLKNOWN, AccountName.FromFixed("everyone").Type);
            Assert.Equal(AccountNameType.UNKNOWN, AccountName.FromFixed("S-1-5-21-1-2-3-4000").Type);
            Assert.Equal(AccountNameType.NTAUTHORITY, AccountName.FromFixed("NT AUTHORITY\\SYSTEM").Type);
            Assert.Equal(AccountNameType.SEARCH_WINNT_ThisPC, AccountName.FromFixed(AccountDirectory.ThisPCMachineName + "\\x").Type);
            // the file server's own accounts are local unless it is a domain controller
            Assert.Equal(AccountNameType.SEARCH_WINNT_NotThisPC, AccountName.FromFixed("FS01\\x", "FS01").Type);
            Assert.Equal(AccountNameType.SEARCH_AD_NotThisPCDomain, AccountName.FromFixed("LOCALHOST\\x", "LOCALHOST").Type);

            Assert.Equal("FS01\\Users", AccountName.ToFixed("BUILTIN\\Users", "FS01", "FS01"));
            Assert.Equal("CORP\\alice", AccountName.ToFixed("CORP\\alice", "FS01", "FS01"));
            Assert.Equal("FS01\\Users", AccountName.FromParts("BUILTIN", "Users", "FS01").LongNameFixed);

            Assert.True(AccountName.IsDistinguishedName("ldap://localhost/cn=Bob Baker,cn=Users,dc=localhost"));
            Assert.False(AccountName.IsDistinguishedName("LOCALHOST\\bob"));
            Assert.Equal("Sales, East", AccountName.GetShortNameFromDN("CN=Sales\\, East,OU=Groups,DC=corp"));
        }
    }
}
