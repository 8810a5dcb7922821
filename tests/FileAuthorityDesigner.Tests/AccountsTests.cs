/*
 * Exercises the account layer through its dialogs and static helpers: the user list's search and
 * pick, its sheet output with the membership matrix, the account viewer, the LDAP password dialog
 * and store, the share listing and the sorting of account names into kinds. Each test calls
 * TestEnvironment.Init first and then drives a form as a user would, by finding controls by name,
 * setting them and pressing buttons. Searches and some lists are filled in the background, so the
 * helpers pump the message loop until the form is done. The LDAP test changes the shared
 * configuration and restores it in finally, so lookups in later tests sign in as before.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Windows.Forms;
using FileSystemRights = System.Security.AccessControl.FileSystemRights;
using FileAuthorityDesigner.Core;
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
        /// <summary>
        /// Searches the whole control tree, nested containers included, for the control of that
        /// name. Single throws when there is no match or more than one, so a renamed or duplicated
        /// control fails the test at once, and the cast throws if the control is of another type.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Types the word, ticks the kinds and presses Search; returns "prefix\\name" of each row.
        /// </summary>
        private static string[] Search(UserList list, string word, bool group, bool user, bool wellKnown)
        {
            // Every search criterion is set before the click, so a search never runs with criteria
            // left over from the previous call.
            Find<TextBox>(list, "textBoxSearchWord").Text = word;
            Find<CheckBox>(list, "checkBoxGroup").Checked = group;
            Find<CheckBox>(list, "checkBoxUser").Checked = user;
            Find<CheckBox>(list, "checkBoxOther").Checked = group;
            Find<CheckBox>(list, "checkBoxWellKnown").Checked = wellKnown;
            Button search = Find<Button>(list, "buttonSearch");
            search.PerformClick();
            // The click starts the search, and the button stays disabled while it runs. Each pass
            // calls DoEvents so the UI thread can handle the search's completion, then sleeps 10
            // ms; 500 passes give about five seconds.
            for (int i = 0; i < 500 && !search.Enabled; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            // Fails with a message when the search has not ended, rather than reading a list that
            // is only partly filled.
            Assert.True(search.Enabled, "the search did not end");
            // Builds one string per row from every list view of that name: sub-item 1 is the
            // prefix and sub-item 0 the name. An empty prefix gives the bare name, e.g.
            // "Everyone". Sorting makes the result independent of the order the directory returns.
            return list.Controls.Find("listViewUserList", true).Cast<ListView>().SelectMany(v => v.Items.Cast<ListViewItem>()).ToList().Cast<ListViewItem>()
                .Select(i => (i.SubItems[1].Text == "" ? "" : i.SubItems[1].Text + "\\") + i.SubItems[0].Text).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void UserList_FindsDomainLocalAndWellKnownAccounts()
        {
            TestEnvironment.Init();
            // as the Authority tab's Add opens it for a folder of this machine, a domain controller
            using (UserList list = new UserList())
            {
                // The dialog opens for this machine's fixed name with true. The next assert shows
                // it starts in Domain mode.
                list.Init_ListView(NetServers.GetFixedName(AccountDirectory.ThisPCMachineName), true);
                list.Show();
                Assert.True(Find<RadioButton>(list, "radioButtonDomain").Checked);
                // In the mode the dialog opens with, "b" also finds alice, whose full name Alice
                // Able contains a b (see the sheet test). After switching to radioAccount, "a"
                // finds only names that contain it, so bob is left out.
                Assert.Equal(new[] { "LOCALHOST\\alice", "LOCALHOST\\bob" }, Search(list, "b", false, true, false));
                Find<RadioButton>(list, "radioAccount").Checked = true;
                Assert.Equal(new[] { "LOCALHOST\\Administrator", "LOCALHOST\\alice", "LOCALHOST\\carol" }, Search(list, "a", false, true, false));
                Assert.Equal(new[] { "LOCALHOST\\File Readers" }, Search(list, "rea", true, false, false));
                // With the OU filter set, an empty word with both kinds ticked still yields only
                // carol. The filter is cleared afterwards so that later searches are not limited
                // to Sales.
                Find<TextBox>(list, "textBoxFilterOU").Text = "Sales";
                Assert.Equal(new[] { "LOCALHOST\\carol" }, Search(list, "", true, true, false));
                Find<TextBox>(list, "textBoxFilterOU").Text = "";

                // In Local mode the machine's own groups and users are listed under the LOCALHOST
                // prefix. Unticking groups in the next search leaves only svc-backup.
                Find<RadioButton>(list, "radioButtonLocal").Checked = true;
                Assert.Equal(new[] { "LOCALHOST\\Backup Operators", "LOCALHOST\\Print Operators", "LOCALHOST\\svc-backup" }, Search(list, "", true, true, false));
                Assert.Equal(new[] { "LOCALHOST\\svc-backup" }, Search(list, "", false, true, false));
                // BUILTIN\\Network Configuration Operators is not offered: it stands for the server's own group
                Assert.Equal(new[] { "NT AUTHORITY\\NETWORK", "NT AUTHORITY\\NETWORK SERVICE" }, Search(list, "network", false, false, true));

                // picking: each typed name must match one account
                Find<RadioButton>(list, "radioButtonDomain").Checked = true;
                // Two names in one comma-separated field. bob resolves in the domain, and Everyone
                // resolves as a well-known account with no prefix. Both kinds are ticked so that
                // each name can match.
                Find<TextBox>(list, "textBoxAccountName").Text = "bob, Everyone";
                Find<CheckBox>(list, "checkBoxUser").Checked = true;
                Find<CheckBox>(list, "checkBoxWellKnown").Checked = true;
                Find<Button>(list, "buttonOK").PerformClick();
                Assert.Equal(DialogResult.OK, list.DialogResult);
                // The found names keep the order in which they were typed, not sorted order.
                Assert.Equal(new[] { "LOCALHOST\\bob", "Everyone" }, list.m_strFound_strFoundstrNTAccount_LongName_Fixeds.Cast<string>());
            }
        }

        /// <summary>
        /// The user list with its sheet in view, as User List ▸ Output shows it.
        /// </summary>
        private class UserListOutput : UserList
        {
            /// <summary>
            /// Exposes GetSheetInfo through a subclass, so the test can read the sheet the dialog
            /// has built.
            /// </summary>
            public Xlsx.XSheetInfo Sheet { get { return GetSheetInfo(); } }
        }

        [Fact]
        public void UserListOutput_WritesTheAccountsAndTheirMatrix()
        {
            TestEnvironment.Init();
            using (UserListOutput list = new UserListOutput())
            {
                // Init_SpreadGear prepares the dialog for sheet output, as opposed to
                // Init_ListView, which prepares it for picking.
                list.Init_SpreadGear();
                list.Show();
                Find<RadioButton>(list, "radioAccount").Checked = true;
                // without a licence the matrix is offered with its free-edition limit, and says so
                Assert.Equal(1, TestEnvironment.CloseMessageBoxes(() => Find<CheckBox>(list, "checkBoxUserMatrix").Checked = true));
                // An empty word with groups and users ticked lists every account, which gives the
                // ten rows checked below.
                Search(list, "", true, true, false);

                Xlsx.XSheet sheet = list.Sheet.listWorkSheet;
                // Data rows begin right after the template's header rows.
                int first = list.Sheet.ntemplateHeaderRangeRowCount;
                Assert.Equal(10, list.Sheet.IDX_RowCount);
                // Maps each account name in column 2 to its row. ToDictionary throws on a
                // duplicate, so this also checks that each account appears once.
                Dictionary<string, int> rows = Enumerable.Range(first, 10).ToDictionary(r => (string)sheet.Cells[r, 2].Value);
                // Column 1 holds the account's kind and column 3 its full name.
                Assert.Equal("User", sheet.Cells[rows["LOCALHOST\\alice"], 1].Value);
                Assert.Equal("Alice Able", sheet.Cells[rows["LOCALHOST\\alice"], 3].Value);
                // the matrix: a column per related account, o where the row is a member of it, m
                // where it is a member of the row
                int salesStaff = Enumerable.Range(UserMatrixSheet.COL_ACCOUNT, 30)
                    .Single(c => (string)sheet.Cells[FADDefine.ROW_7_TORVOLIO_FULLNAME, c].Value == "LOCALHOST\\Sales Staff");
                // The matrix column for Sales Staff is found by scanning 30 columns from
                // COL_ACCOUNT for its full name in row 7. Row 6 of that column holds its kind.
                Assert.Equal("Group (Global Security Group)", sheet.Cells[FADDefine.ROW_6_USER_NAME, salesStaff].Value);
                Assert.Equal("o", sheet.Cells[rows["LOCALHOST\\alice"], salesStaff].Value);
                Assert.Equal("o", sheet.Cells[rows["LOCALHOST\\bob"], salesStaff].Value);
                // File Readers gets m because Sales Staff is a member of it, the same relation the
                // viewer test lists under listViewMemberof.
                Assert.Equal("m", sheet.Cells[rows["LOCALHOST\\File Readers"], salesStaff].Value);
                // carol has no relation to Sales Staff, so her cell stays empty rather than
                // holding a blank string.
                Assert.Null(sheet.Cells[rows["LOCALHOST\\carol"], salesStaff].Value);
            }
        }

        /// <summary>
        /// Returns the text of one sub-item column for every row, in the list's own order, so the
        /// asserts also check the order.
        /// </summary>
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
                // Column 1 shows display names, not account names.
                Assert.Equal(new[] { "Alice Able", "Bob Baker" }, Column(viewer, "listViewMember", 1));
                Assert.Equal(new[] { "File Readers" }, Column(viewer, "listViewMemberof", 1));
                // the background pass fills in the kind of each member
                for (int i = 0; i < 200 && Column(viewer, "listViewMember", 0).Contains(""); i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                // The loop waits up to 200 passes of 20 ms while any kind cell is still empty.
                Assert.Equal(new[] { "User", "User" }, Column(viewer, "listViewMember", 0));

                // a user is also in Domain Users, which no member attribute lists
                viewer.Init_NTAccount("LOCALHOST\\alice", AccountDirectory.ThisPCMachineName);
                // Calling Init_NTAccount again on the same viewer replaces both lists rather than
                // adding to them.
                Assert.Equal(new[] { "Sales Staff", "Domain Users" }, Column(viewer, "listViewMemberof", 1));
                viewer.Close();
            }
            // A static lookup with an empty third argument, outside any dialog. A domain local
            // group reports IsGroup false, and its kind text is "Alias (Domain Local Security
            // Group)".
            AccountProperty group = AccountDirectory.GetPropertyByAccount(AccountPropertyLoad.Group_SID_Description_Member, "LOCALHOST\\File Readers", "");
            Assert.False(group.IsGroup);
            Assert.Equal("Alias (Domain Local Security Group)", group.GroupOrUserName);
            Assert.Equal("S-1-5-21-1004336348-1177238915-682003330-1106", group.IdentityReference.Value);
            AccountProperty wellKnown = AccountDirectory.GetPropertyByAccount(AccountPropertyLoad.Group_SID_Description_Member, "NT AUTHORITY\\Authenticated Users", "");
            // An NT AUTHORITY account gets "NTAUTHORITY" as its kind, with no space.
            Assert.Equal("NTAUTHORITY", wellKnown.GroupOrUserName);
            Assert.Equal("S-1-5-11", wellKnown.IdentityReference.Value);
            // An account that does not exist gives null rather than an exception.
            Assert.Null(AccountDirectory.GetPropertyByAccount(AccountPropertyLoad.Group_SID, "LOCALHOST\\nobody", ""));
        }

        [Fact]
        public void LdapPassword_TestsTheSignInAndStoresItProtected()
        {
            TestEnvironment.Init();
            // The failure message is trimmed, so it matches the text as it appears in log lines.
            string failed = Messages.Message(FADDefine.MESSAGE_0000001304_LDAPPassword_TestConnect_NG).Trim();
            try
            {
                using (LDAP_Password dialog = new LDAP_Password())
                {
                    dialog.Show();
                    Find<TextBox>(dialog, "textBoxDNSDomainName_0").Text = "localhost";
                    Find<TextBox>(dialog, "textBoxNTAccount_LongName_Fixed_0").Text = "CN=Alice Able,CN=Users,DC=localhost";
                    Find<TextBox>(dialog, "textBoxNTAccount_Password_0").Text = "alice-secret";
                    // The log is counted before the test starts, so failures logged by earlier
                    // runs do not affect the result.
                    int failures = TestEnvironment.LogLinesWith(failed).Length;
                    // The right password still shows one message box, but it adds no failure line
                    // to the log.
                    Assert.Equal(1, TestEnvironment.CloseMessageBoxes(() => Find<Button>(dialog, "buttonTestConnect_0").PerformClick()));
                    Assert.Equal(failures, TestEnvironment.LogLinesWith(failed).Length);
                    Find<TextBox>(dialog, "textBoxNTAccount_Password_0").Text = "wrong";
                    // The wrong password adds exactly one failure line.
                    Assert.Equal(1, TestEnvironment.CloseMessageBoxes(() => Find<Button>(dialog, "buttonTestConnect_0").PerformClick()));
                    Assert.Equal(failures + 1, TestEnvironment.LogLinesWith(failed).Length);

                    // RegButton stores what is typed at that moment, i.e. the wrong password.
                    Find<Button>(dialog, "RegButton").PerformClick();
                }
                LdapPasswordEntry entry = Assert.Single(FADConfig.fadConval.LDAPPasswords);
                // The stored value differs from the typed text, but Unprotect gives it back.
                Assert.NotEqual("wrong", entry.strNTAccount_Password.value);
                Assert.Equal("wrong", LdapPasswordStore.Unprotect(entry.strNTAccount_Password.value));
                // lookups in that domain now sign in with the stored account, and fail with it
                Assert.ThrowsAny<Exception>(() => AccountDirectory.FindOneLdapByAccount(AccountDirectory.GetThisPCLdapPath(), LdapLoad.SetPropertiesToLoad_All, "alice", null));
            }
            finally
            {
                // Runs even when an assert fails. Clearing the entries and applying the empty list
                // stops later lookups from signing in with the wrong password.
                FADConfig.fadConval.LDAPPasswords.Clear();
                LdapPasswordStore.Apply(FADConfig.fadConval.LDAPPasswords);
            }
            // Once the entries are cleared, alice is found again, which shows that the earlier
            // failure came from the stored account.
            Assert.NotNull(AccountDirectory.FindOneLdapByAccount(AccountDirectory.GetThisPCLdapPath(), LdapLoad.SetPropertiesToLoad_All, "alice", null));
        }

        [Fact]
        public void Shares_OfThisMachineAndTheirPermissionsAreListed()
        {
            TestEnvironment.Init();
            // Maps each share name to its local path.
            Hashtable shares = ShareFolder.GetThisPC_Shares();
            Assert.Equal(new[] { "Data", "Public" }, shares.Keys.Cast<string>().OrderBy(k => k));
            Assert.Equal("/srv/Data", shares["Data"]);
            // Only the exact path of a share counts as a root share folder; a folder below it does
            // not.
            Assert.True(NetShares.IsRootShareFolder(true, "/srv/Data"));
            Assert.False(NetShares.IsRootShareFolder(true, "/srv/Data/Sub"));

            // Entries come back in the order of the share's access list. A share that does not
            // exist gives null rather than an empty array.
            ShareAce[] aces = NetShares.GetDacl(AccountDirectory.ThisPCMachineName, "Data");
            Assert.Equal(3, aces.Length);
            Assert.Equal("Everyone", aces[0].Name);
            Assert.Equal(AceType.Allow, aces[0].aceType);
            Assert.Equal(FileSystemRights.ReadAndExecute | FileSystemRights.Synchronize, aces[0].fileSystemRights);
            Assert.Equal("LOCALHOST\\Sales Staff", aces[1].Name);
            Assert.Equal("LOCALHOST\\bob", aces[2].Name);
            Assert.Equal(AceType.Deny, aces[2].aceType);
            Assert.Equal(FileSystemRights.FullControl, aces[2].fileSystemRights);
            Assert.Null(NetShares.GetDacl(AccountDirectory.ThisPCMachineName, "Nothing"));
        }

        [Fact]
        public void AccountNames_AreClassifiedAndFixedToTheirServer()
        {
            TestEnvironment.Init();
            // The lowercase "everyone" is still well-known, so the match ignores case. A SID that
            // names no known account is UNKNOWN.
            Assert.Equal(AccountNameType.WELLKNOWN, AccountName.FromFixed("everyone").Type);
            Assert.Equal(AccountNameType.UNKNOWN, AccountName.FromFixed("S-1-5-21-1-2-3-4000").Type);
            Assert.Equal(AccountNameType.NTAUTHORITY, AccountName.FromFixed("NT AUTHORITY\\SYSTEM").Type);
            Assert.Equal(AccountNameType.SEARCH_WINNT_ThisPC, AccountName.FromFixed(AccountDirectory.ThisPCMachineName + "\\x").Type);
            // the file server's own accounts are local unless it is a domain controller
            Assert.Equal(AccountNameType.SEARCH_WINNT_NotThisPC, AccountName.FromFixed("FS01\\x", "FS01").Type);
            // LOCALHOST is a domain controller, so its accounts are looked up in the directory,
            // while FS01's are local.
            Assert.Equal(AccountNameType.SEARCH_AD_NotThisPCDomain, AccountName.FromFixed("LOCALHOST\\x", "LOCALHOST").Type);

            // BUILTIN is replaced by the server's name, while a domain account keeps its domain.
            // FromParts gives the same fixed name as ToFixed.
            Assert.Equal("FS01\\Users", AccountName.ToFixed("BUILTIN\\Users", "FS01", "FS01"));
            Assert.Equal("CORP\\alice", AccountName.ToFixed("CORP\\alice", "FS01", "FS01"));
            Assert.Equal("FS01\\Users", AccountName.FromParts("BUILTIN", "Users", "FS01").LongNameFixed);

            Assert.True(AccountName.IsDistinguishedName("ldap://localhost/cn=Bob Baker,cn=Users,dc=localhost"));
            Assert.False(AccountName.IsDistinguishedName("LOCALHOST\\bob"));
            // The escaped comma in the first RDN is part of the name, and the backslash is
            // dropped.
            Assert.Equal("Sales, East", AccountName.GetShortNameFromDN("CN=Sales\\, East,OU=Groups,DC=corp"));
        }
    }
}
