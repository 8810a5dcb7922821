/*
 * Checks reading and writing of folder and file permissions on a temporary tree per test, whose
 * security data lives in a text store named by the FAD_NTFS_DATA environment variable. The
 * constructor builds a folder with one subfolder and one empty file and writes a single store line
 * for the root; Dispose clears the variable and deletes both the tree and the store. Entries
 * renders a path's rules as sorted strings with inherited ones in brackets, so a test can compare
 * whole rule sets, and Grid builds a grid with the column names the editing classes look up. The
 * tests go through AccessRule, AccessRuleDGV, the main window, the batch editing model and
 * ownership transfer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Windows.Forms;
using FileAuthorityDesigner.EditingInfo;
using FileAuthorityDesigner.EditingInfo.Adaptor;
using FileAuthorityDesigner.Lib;
using Xunit;

namespace FileAuthorityDesigner.Tests
{
    /// <summary>
    /// Permissions of folders in a temporary directory, kept by the NTFS stand-in in a store of
    /// the test's own (FAD_NTFS_DATA); accounts of the sample domain (stubs/directory).
    /// </summary>
    public class PermissionsTests : IDisposable
    {
        /// <summary>
        /// SID prefix of the sample domain; each account's SID in the store line is this prefix
        /// with a relative ID appended.
        /// </summary>
        private const string Domain = "S-1-5-21-1004336348-1177238915-682003330-";
        private readonly string m_root;
        private readonly string m_child;
        private readonly string m_file;

        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own tree (a GUID in "N"
        /// format, without hyphens) and its own store, and no test sees another's edits.
        /// </summary>
        public PermissionsTests()
        {
            TestEnvironment.Init();
            m_root = Path.Combine(Path.GetTempPath(), "fad-" + Guid.NewGuid().ToString("N"));
            m_child = Path.Combine(m_root, "Sales");
            m_file = Path.Combine(m_child, "plan.txt");
            // Creating the subfolder also creates the root; the file is then written empty inside
            // the subfolder.
            Directory.CreateDirectory(m_child);
            File.WriteAllText(m_file, "");
            // The store sits beside the root, not inside it, so the recursive delete in Dispose
            // leaves it and it needs its own delete. Fields are tab-separated: path, a flag, owner
            // SID, then the access list in SDDL, where OICI (object and container inherit) is why
            // the subfolder and the file show both entries as inherited.
            string store = m_root + ".ntfs";
            // the folder: owner alice, inheritance off, Sales Staff may modify, SYSTEM full control
            File.WriteAllText(store, m_root + "\t1\t" + Domain + "1103\tD:(A;OICI;0x1301bf;;;" + Domain + "1105)(A;OICI;FA;;;SY)\n");
            Environment.SetEnvironmentVariable("FAD_NTFS_DATA", store);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("FAD_NTFS_DATA", null);
            Directory.Delete(m_root, true);
            File.Delete(m_root + ".ntfs");
        }

        /// <summary>
        /// Each rule becomes "Type Identity Rights", bracketed when inherited, and the list is
        /// sorted ordinally so the assertions don't depend on read order; for example, the root's
        /// group entry reads "Allow LOCALHOST\Sales Staff Modify, Synchronize".
        /// </summary>
        private static string[] Entries(string path, bool isDirectory)
        {
            AccessRule rule = new AccessRule(LongPath.GetFullPathFix(path, isDirectory), isDirectory);
            return Enumerable.Range(0, rule.Count).Select(i => (rule[i].IsInherited ? "[" : "") + rule[i].AccessControlType + " "
                + rule[i].IdentityReference.Value + " " + rule[i].FileSystemRights + (rule[i].IsInherited ? "]" : "")).OrderBy(e => e, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// The Authority tab's grid, with the columns of the main window.
        /// </summary>
        private static DataGridView Grid(bool isDirectory)
        {
            // With no placeholder new row, Rows.Count equals the number of rules, which the Commit
            // test relies on when it expects 2.
            DataGridView grid = new DataGridView { AllowUserToAddRows = false };
            foreach (string name in new[] { "AccessroleRow", "GroupOrUser", "AccountName", "AccountNameFixed", "DisplayName", "Access", "InheritedFrom", "FileSystemRight", "InheritanceFlags", "PropagationFlags" })
            {
                grid.Columns.Add(name, name);
            }
            grid.Columns.Add(new DataGridViewLinkColumn { Name = "AccountNameDisplay" });
            DataGridViewComboBoxColumn type = new DataGridViewComboBoxColumn { Name = "AccessControlType" };
            type.Items.AddRange(AccessRuleChoices.AccessControlTypeItems);
            grid.Columns.Add(type);
            DataGridViewComboBoxColumn applyOnto = new DataGridViewComboBoxColumn { Name = "ApplyOnto" };
            // A folder gets the first 7 apply-onto choices and a file gets the first 8.
            applyOnto.Items.AddRange(AccessRuleChoices.ApplyOntoItems.Take(isDirectory ? 7 : 8).ToArray());
            grid.Columns.Add(applyOnto);
            // One check-box column for each AccessRuleType except the first, named "Is" plus the
            // member name (IsRead, IsReadAndExecute and so on), then the inherited and
            // apply-to-objects boxes.
            foreach (string name in Enum.GetNames(typeof(AccessRuleType)).Skip(1).Select(n => "Is" + n).Concat(new[] { "IsInherited", "ApplythesePermissionsToObjects" }))
            {
                grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = name });
            }
            // Called last, once every column exists; the Commit test later takes a column index
            // from AccessRule.Mappings.
            AccessRuleDGV.InitMappings(grid);
            return grid;
        }

        [Fact]
        public void Entries_AndOwner_ReadBackAsStored_AndChildrenInherit()
        {
            AccessRule folder = new AccessRule(m_root, true);
            // Inheritance is off for the root, so its entries are its own and none of them is
            // bracketed.
            Assert.False(folder.AreAccessRulesNotProtected);
            Assert.Equal("LOCALHOST\\alice", folder.Owner);
            Assert.Equal(new[] { "Allow LOCALHOST\\Sales Staff Modify, Synchronize", "Allow NT AUTHORITY\\SYSTEM FullControl" }, Entries(m_root, true));
            // Single fails the test if the group appears zero times or more than once.
            int sales = Enumerable.Range(0, folder.Count).Single(i => folder[i].IdentityReference.Value == "LOCALHOST\\Sales Staff");
            Assert.True(folder[sales, AccessRuleType.Modify]);
            Assert.False(folder[sales, AccessRuleType.FullControl]);
            // Apply-onto index 1 is what this entry's inheritance and propagation flags map to;
            // the Commit test adds its rule with the same index.
            Assert.Equal(1, folder.GetItemApplyOnto_FromFlags(folder[sales].InheritanceFlags, folder[sales].PropagationFlags).m_nApplyOntoIndex);

            // The file has no store line of its own, yet it shows both root entries as inherited
            // and reports the root's owner.
            Assert.Equal(new[] { "[Allow LOCALHOST\\Sales Staff Modify, Synchronize]", "[Allow NT AUTHORITY\\SYSTEM FullControl]" }, Entries(m_file, false));
            Assert.Equal("LOCALHOST\\alice", new AccessRule(m_file, false).Owner);
            // the grid tells where an inherited entry comes from
            DataGridView grid = Grid(false);
            // With no editing root (null), the grid is listed straight from the disk state.
            new AccessRuleDGV(m_file, false, grid, null).ListDGV();
            // Both entries come from the root, so every row names the root as its source, and an
            // inherited row is read-only.
            Assert.All(grid.Rows.Cast<DataGridViewRow>(), row => Assert.Equal(m_root, row.Cells["InheritedFrom"].Value));
            Assert.True(grid.Rows[0].ReadOnly);
        }

        [Fact]
        public void Commit_ChangesTheEntries_AndAChildShowsTheInheritedChange()
        {
            DataGridView grid = Grid(true);
            AccessRuleDGV dgv = new AccessRuleDGV(m_root, true, grid, null);
            dgv.ListDGV();
            Assert.Equal(2, grid.Rows.Count);
            // Authority tab ▸ Add: bob, deny, this folder, subfolders and files
            Assert.True(dgv.DGV_AddRow("LOCALHOST\\bob", 1, 1));
            Assert.False(dgv.DGV_AddRow("LOCALHOST\\bob", 1, 1));
            Assert.Equal("LOCALHOST\\bob", grid.Rows[0].Cells["AccountNameDisplay"].Value);
            // read and execute off: read stays
            dgv.DGV_ChangeRow_Rights(0, AccessRule.Mappings[(int)AccessRuleType.ReadAndExecute].nAutholityColumnIndex);
            Assert.Equal(false, grid.Rows[0].Cells["IsReadAndExecute"].Value);
            Assert.Equal(true, grid.Rows[0].Cells["IsRead"].Value);
            // The SYSTEM row is found by identity rather than by position, because the added row
            // has shifted the others.
            dgv.DGV_RemoveRow(Enumerable.Range(0, dgv.Count).Single(i => dgv[i].IdentityReference.Value == "NT AUTHORITY\\SYSTEM"));
            // Only this call writes to the store; the checks below read it back through new
            // AccessRule objects.
            dgv.SetAccessRuleToSecurity();

            Assert.Equal(new[] { "Allow LOCALHOST\\Sales Staff Modify, Synchronize", "Deny LOCALHOST\\bob Read, Synchronize" }, Entries(m_root, true));
            // The file inherits the changed set: the SYSTEM entry is gone and the deny entry is
            // present.
            Assert.Equal(new[] { "[Allow LOCALHOST\\Sales Staff Modify, Synchronize]", "[Deny LOCALHOST\\bob Read, Synchronize]" }, Entries(m_file, false));
        }

        [Fact]
        public void AuthorityTab_InheritanceOffWithCopy_AndOnAgain_ThroughItsQuestions()
        {
            // Each TestEnvironment.Answer call runs an action and answers the dialogs it raises
            // with the given handlers, in order.
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                window.SelectFolder(m_child);
                TestEnvironment.Answer(() =>
                {
                    window.InheritanceBox.Checked = false;
                    // Waits until the store shows the subfolder as protected and the box is
                    // enabled again, meaning the change has finished.
                    window.WaitUntil(() => !new AccessRule(m_child, true).AreAccessRulesNotProtected && window.InheritanceBox.Enabled);
                }, TestEnvironment.Press(Messages.Message(1010)));
                // Copy turns the inherited entries into the subfolder's own entries: the same two
                // rules, now without brackets.
                Assert.Equal(new[] { "Allow LOCALHOST\\Sales Staff Modify, Synchronize", "Allow NT AUTHORITY\\SYSTEM FullControl" }, Entries(m_child, true));
                // the file now inherits from the folder's own (copied) entries
                Assert.Equal(2, Entries(m_file, false).Length);

                TestEnvironment.Answer(() =>
                {
                    window.InheritanceBox.Checked = true;
                    window.WaitUntil(() => new AccessRule(m_child, true).AreAccessRulesNotProtected && window.InheritanceBox.Enabled);
                }, TestEnvironment.Press(Messages.Message(FADDefine.MESSAGE_0000001009_OK)));
                // Turning inheritance back on keeps the copied entries and adds the inherited ones
                // again, so each rule appears twice, once bracketed.
                Assert.Equal(new[] { "Allow LOCALHOST\\Sales Staff Modify, Synchronize", "Allow NT AUTHORITY\\SYSTEM FullControl", "[Allow LOCALHOST\\Sales Staff Modify, Synchronize]", "[Allow NT AUTHORITY\\SYSTEM FullControl]" }, Entries(m_child, true));

                // a folder gone before its state could be read: a message, the box set back
                Directory.Delete(m_child, true);
                TestEnvironment.Answer(() =>
                {
                    window.InheritanceBox.Checked = false;
                    // The box ends up checked again: after the message closes, the window puts it
                    // back.
                    window.WaitUntil(() => window.InheritanceBox.Checked && window.InheritanceBox.Enabled);
                }, TestEnvironment.Press(Messages.Message(1010)), TestEnvironment.CloseMessage);
            }
        }

        [Fact]
        public void Inheritance_OffWithRemove_LeavesNoEntries()
        {
            AccessRuleDGV file = new AccessRuleDGV(m_file, false, Grid(false), null);
            // Remove drops the inherited entries as well, leaving the file protected and with no
            // entries at all.
            file.SetAccessRuleProtectionDelete();
            Assert.Empty(Entries(m_file, false));
            Assert.False(new AccessRule(m_file, false).AreAccessRulesNotProtected);
        }

        [Fact]
        public void TakeOwnership_OfAFolderAndEverythingBelow()
        {
            // With the recursive flag, ownership changes on the root and on the file below it. An
            // unknown account throws IdentityNotMappedException instead of returning false.
            Assert.True(TakeOwnerObject.TakeOwnerFiles(m_root, "LOCALHOST", "bob", true));
            Assert.Equal("LOCALHOST\\bob", new AccessRule(m_root, true).Owner);
            Assert.Equal("LOCALHOST\\bob", new AccessRule(m_file, false).Owner);
            Assert.Throws<System.Security.Principal.IdentityNotMappedException>(() => TakeOwnerObject.TakeOwnerFiles(m_root, "LOCALHOST", "nobody", true));
        }

        [Fact]
        public void Batch_RecordsEdits_SavesAndLoadsThem_AndAppliesThemWithAReplace()
        {
            EditingRoot editing = new EditingRoot();
            // A new EditingRoot holds no differences for any path.
            Assert.False(EditingExtensions.HasDiff(editing, m_child));
            // an edit in batch mode goes to the batch, not to the disk
            AccessRuleDGV root = new AccessRuleDGV(m_root, true, Grid(true), editing);
            root.ListDGV();
            Assert.True(root.DGV_AddRow("LOCALHOST\\carol", 0, 1));
            // In batch mode this records the edit, while the store still holds only the root's two
            // entries.
            root.SetAccessRuleToSecurity();
            Assert.True(EditingExtensions.HasDiff(editing, m_root));
            Assert.Equal(2, Entries(m_root, true).Length);
            // the child inheritance off with copy, the file given its own entry, then replaced by the root
            EditingExtensions.RemoveInheritance(editing, m_child, RemoveInheritanceOption.Copy);
            AccessRuleDGV child = new AccessRuleDGV(m_child, true, Grid(true), editing);
            Assert.False(child.AreAccessRulesNotProtected);
            // the copy holds what the root is to hand down, carol included
            Assert.Equal(3, Enumerable.Range(0, child.Count).Count(i => !child.IsInheritedForBacth(child[i])));
            // Replacing from the root discards the subfolder's own edit, so the subfolder no
            // longer shows a difference.
            EditingExtensions.ExecuteReplace(editing, m_root);
            Assert.False(EditingExtensions.HasDiff(editing, m_child));

            string file = m_root + ".xml";
            // Round trip: the loaded root still holds the root edit, and saving it again produces
            // identical text.
            editing.SaveFile(file);
            string saved = File.ReadAllText(file);
            EditingRoot loaded = new EditingRoot();
            loaded.LoadFile(file);
            Assert.True(EditingExtensions.HasDiff(loaded, m_root));
            // loaded, it saves the same again
            loaded.SaveFile(file);
            Assert.Equal(saved, File.ReadAllText(file));
            File.Delete(file);

            List<string> log = new List<string>();
            // BatchExecute reports problems through the callback, so an empty log means every edit
            // was applied.
            loaded.BatchExecute(log.Add);
            Assert.Empty(log);
            // a second apply changes nothing
            string applied = File.ReadAllText(m_root + ".ntfs");
            loaded.BatchExecute(log.Add);
            Assert.Equal(applied, File.ReadAllText(m_root + ".ntfs"));
            Assert.False(EditingExtensions.HasDiff(loaded, m_root));
            Assert.Equal(new[] { "Allow LOCALHOST\\Sales Staff Modify, Synchronize", "Allow LOCALHOST\\carol ReadAndExecute, Synchronize", "Allow NT AUTHORITY\\SYSTEM FullControl" }, Entries(m_root, true));
            // The file inherits all three root entries and has none of its own.
            Assert.All(Entries(m_file, false), e => Assert.StartsWith("[", e));
            Assert.Equal(3, Entries(m_file, false).Length);
        }

        [Fact]
        public void Batch_ClearDropsEdits_AReloadAnsweredCancelKeepsThem_AndAVanishedPathIsReported()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                window.SelectFolder(m_child);
                // In batch mode the cleared box records an edit instead of writing to the disk.
                window.BatchMode = true;
                TestEnvironment.Answer(() => window.InheritanceBox.Checked = false, TestEnvironment.Press(Messages.Message(1010)));
                // Reload answered Cancel keeps the folder's edits, and its mark in the tree
                Button reload = (Button)window.Controls.Find("buttonAutholityReload", true)[0];
                TestEnvironment.Answer(reload.PerformClick, TestEnvironment.Press("Cancel"));
                // The crimson colour marks the edited node in the tree, and it stays after Reload
                // is cancelled.
                Assert.Equal(System.Drawing.Color.Crimson, window.Tree.SelectedNode.ForeColor);
            }

            EditingRoot editing = new EditingRoot();
            EditingExtensions.RemoveInheritance(editing, m_file, RemoveInheritanceOption.Remove);
            Assert.True(EditingExtensions.HasDiff(editing, m_file));
            // ClearEditingData drops the recorded edit for that path only.
            EditingExtensions.ClearEditingData(editing, m_file);
            Assert.False(EditingExtensions.HasDiff(editing, m_file));

            EditingExtensions.SetInheritance(editing, m_child);
            EditingExtensions.RemoveInheritance(editing, m_file, RemoveInheritanceOption.Remove);
            // The file is deleted after its edit is recorded, so applying the batch reports
            // exactly one entry, which starts with the file path.
            File.Delete(m_file);
            List<string> log = new List<string>();
            editing.BatchExecute(log.Add);
            Assert.StartsWith(m_file, Assert.Single(log));
        }

        [Fact]
        public void Batch_AReplaceOfAVanishedFolderIsReported_AndTheRestIsApplied()
        {
            string other = Path.Combine(m_root, "Other");
            Directory.CreateDirectory(other);
            EditingRoot editing = new EditingRoot();
            // The subfolder is replaced and then deleted before the batch runs, and the edit on
            // the other folder is recorded after it.
            EditingExtensions.ExecuteReplace(editing, m_child);
            EditingExtensions.RemoveInheritance(editing, other, RemoveInheritanceOption.Remove);
            Directory.Delete(m_child, true);
            List<string> log = new List<string>();
            editing.BatchExecute(log.Add);
            // The single log entry names the vanished subfolder, yet the other folder's Remove is
            // still applied and leaves no entries.
            Assert.StartsWith(m_child, Assert.Single(log));
            Assert.Empty(Entries(other, true));
        }
    }
}
