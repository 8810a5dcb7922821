/*
 * Drives the Tool menu's review tools through the main window and calls some of their classes
 * directly. A CommandLineFolder fixture shared by the class's tests supplies a folder root and a
 * permission report for it. Dialogs are handled through TestEnvironment.Answer, whose handlers
 * return false while a form isn't ready and true once they have dealt with it. Output and Entry
 * build AuthorityOutput models by hand so AuditDiff.Compare can be checked without touching the
 * disk. The history test puts back its config setting and removes the folder it adds in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using Xunit;

namespace FileAuthorityDesigner.Tests
{
    /// <summary>
    /// The review tools of the Tool menu, on the permission report of a folder of the test's own.
    /// </summary>
    public class ReviewToolsTests : IClassFixture<CommandLineFolder>
    {
        /// <summary>
        /// One fixture instance serves every test of the class, so a test that changes its tree
        /// must undo the change.
        /// </summary>
        private readonly CommandLineFolder m_folder;

        public ReviewToolsTests(CommandLineFolder folder)
        {
            m_folder = folder;
        }

        [Fact]
        public void ToolMenu_OpensEachTool()
        {
            List<string> opened = new List<string>();
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                // Caption IDs of the menu items, in order; the expected form names below match
                // them one to one, and two of the items open ExcelApplyForm.
                foreach (int nCaption in new[] { 10153, 10170, 10200, 10342, 10531, 10377, 10405, 10430, 10475, 10515, 10555, 10571 })
                {
                    // The handler records the form's type name and closes it, so a missing or
                    // different form shows up in the final list.
                    TestEnvironment.Answer(() => window.Item(28, nCaption).PerformClick(), form =>
                    {
                        opened.Add(form.GetType().Name);
                        form.Close();
                        return true;
                    });
                }
            }
            Assert.Equal(new[] { "AuditDiffForm", "EffectiveAccessForm", "OrphanSidForm", "UnusedAccountForm", "RiskCheckForm", "DiskUsageForm",
                "PasswordFilesForm", "FileHashForm", "ExcelApplyForm", "ExcelApplyForm", "ChangeHistoryForm", "OutputHistoryForm" }, opened);
        }

        [Fact]
        public void RiskCheck_ListsWhereDomainUsersMayModify()
        {
            string report = Path.Combine(m_folder.Root, "risk.xlsx");
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                // Three dialogs are answered in turn: the first gets the fixture's report and the
                // output path, the second gets No, and the third is closed with its button.
                TestEnvironment.Answer(() => window.Item(28, 10531).PerformClick(),
                    TestEnvironment.Press(Messages.Message(10158), m_folder.Report, report),
                    TestEnvironment.Press("No"),
                    TestEnvironment.Press(Messages.Message(10165)));
            }
            Xlsx.XSheet sheet = Xlsx.XlsxReader.Read(report).Sheets[0];
            // the folder's own rule; its subfolder only inherits it
            Assert.Equal(@"LOCALHOST\Domain Users", sheet.Cells[5, 3].Value);
            Assert.Null(sheet.Cells[6, 3].Value);
        }

        [Fact]
        public void UnusedAccounts_TheCheckShowsTheAccountsTheirPermissionsAndTheSummary()
        {
            string[] accounts = null;
            int nPermissions = -1;
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                TestEnvironment.Answer(() => window.Item(28, 10342).PerformClick(),
                    TestEnvironment.Press(Messages.Message(10228), m_folder.Report),
                    form =>
                    {
                        Control[] controls = TestEnvironment.AllControls(form).ToArray();
                        // done once the summary shows
                        if (!controls.OfType<Label>().Any(l => l.Text.StartsWith(Messages.Message(10350).Substring(0, 10)))) return false;
                        DataGridView[] grids = controls.OfType<DataGridView>().ToArray();
                        // The account list is found by its first column header; Single requires
                        // exactly one other grid, the permissions list.
                        DataGridView list = grids.Single(g => g.Columns[0].HeaderText == Messages.Message(10329));
                        accounts = list.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToArray();
                        nPermissions = grids.Single(g => g != list).RowCount;
                        form.Close();
                        return true;
                    });
            }
            Assert.Contains(@"LOCALHOST\bob", accounts);
            Assert.True(nPermissions > 0);
        }

        [Fact]
        public void OrphanSid_RemovedBehindTheLicenceCheck_LeavesTheOtherRules()
        {
            string tree = Path.Combine(m_folder.Root, "tree");
            OrphanSid.Plan plan = OrphanSid.Analyze(m_folder.Report);
            // Analyze reads the fixture's report and Remove applies the resulting plan; exactly
            // one rule is expected to go.
            OrphanSid.Result result = OrphanSid.Remove(plan);
            Assert.Equal(1, result.Removed);
            AccessRule rule = new AccessRule(tree, true);
            // Identities are compared as SID strings, so the removed rule's SID must be absent
            // while the other four rules remain.
            string[] sids = Enumerable.Range(0, rule.Count).Select(i => SidNameCache.ToSid(rule[i].IdentityReference.Value).Value).ToArray();
            Assert.DoesNotContain(CommandLineFolder.Domain + "1999", sids);
            Assert.Equal(4, sids.Length);
        }

        [Fact]
        public void OutputHistory_KeepsEachReportOfTheOutputTab_AndComparesTheLastTwo()
        {
            string tree = Path.Combine(m_folder.Root, "tree");
            // The setting is global, so it is saved here and restored in finally.
            string saved = FADConfig.fadConval.OutputHistoryFolder;
            FADConfig.fadConval.OutputHistoryFolder = Path.Combine(m_folder.Root, "history");
            try
            {
                using (MainWindow window = new MainWindow())
                {
                    window.Show();
                    // each run first notes the free edition's limit
                    TestEnvironment.Answer(() => window.OutputPermissions(tree), TestEnvironment.CloseMessage);
                    window.WaitUntil(() => Directory.Exists(FADConfig.fadConval.OutputHistoryFolder));
                    // Adding a subfolder between the two runs gives the second report a difference
                    // for the comparison to find.
                    Directory.CreateDirectory(Path.Combine(tree, "c"));
                    // the kept reports are named to the second
                    Thread.Sleep(1100);
                    TestEnvironment.Answer(() => window.OutputPermissions(tree), TestEnvironment.CloseMessage);
                    window.WaitUntil(() => Directory.GetFiles(FADConfig.fadConval.OutputHistoryFolder, "*.xlsx", SearchOption.AllDirectories).Length == 2);
                    TestEnvironment.Answer(() => window.Item(28, 10571).PerformClick(), form =>
                    {
                        ListView list = form.Controls.OfType<ListView>().Single();
                        // The handler returns false until both reports are listed, then selects
                        // the first and presses the compare button.
                        if (list.Items.Count < 2) return false;
                        list.Items[0].Selected = true;
                        return TestEnvironment.Press(Messages.Message(10578))(form);
                    }, TestEnvironment.Press("No"), TestEnvironment.Press(Messages.Message(10165)));
                }
                // Single requires that the comparison wrote exactly one AuditDiff workbook.
                string diff = Directory.GetFiles(FADConfig.fadConval.OutputHistoryFolder, "AuditDiff_*.xlsx", SearchOption.AllDirectories).Single();
                Assert.Contains(Path.Combine(tree, "c"), Xlsx.XlsxReader.Read(diff).Sheets[0].Cells[5, 3].Value as string);
            }
            finally
            {
                FADConfig.fadConval.OutputHistoryFolder = saved;
                Directory.Delete(Path.Combine(tree, "c"));
            }
        }

        private static AuthorityOutput Output(params AuthorityOutput.Entry[] entries)
        {
            // Every entry goes both into the ordered list and into the index by full path.
            AuthorityOutput output = new AuthorityOutput();
            foreach (AuthorityOutput.Entry entry in entries)
            {
                output.Entries.Add(entry);
                output.ByPath.Add(entry.FullPath, entry);
            }
            return output;
        }

        private static AuthorityOutput.Entry Entry(string path, string owner, string flag, params string[] accountAndRights)
        {
            AuthorityOutput.Entry entry = new AuthorityOutput.Entry { FullPath = path, IsDirectory = true, Owner = owner, InheritanceFlg = flag };
            // Arguments are read in pairs, account then rights; an odd count throws at i + 1.
            for (int i = 0; i < accountAndRights.Length; i += 2) entry.Authorities[accountAndRights[i]] = accountAndRights[i + 1];
            return entry;
        }

        [Fact]
        public void AuditDiff_ListsChangedRightsOwnersAndItems_AndInheritedOnlyChangesWhereInheritanceChanged()
        {
            // Between the two models the root changes owner, changes the group's rights, gains one
            // account and loses another. a changes only an inherited entry, b changes from
            // inheriting to having its own entry, one item disappears and one is added.
            AuthorityOutput previous = Output(
                Entry(@"C:\Data", @"VEGA\taro", "NInf", @"VEGA\Sales", "M+1", @"VEGA\hanako", "R+1"),
                Entry(@"C:\Data\a", @"VEGA\taro", "", @"VEGA\Sales", "[M+1]"),
                Entry(@"C:\Data\b", @"VEGA\taro", "", @"VEGA\Sales", "[M+1]"),
                Entry(@"C:\Data\gone", @"VEGA\taro", ""));
            AuthorityOutput current = Output(
                Entry(@"C:\Data", @"VEGA\jiro", "NInf", @"VEGA\Sales", "R+1", @"VEGA\Users", "R+1"),
                Entry(@"C:\Data\a", @"VEGA\taro", "", @"VEGA\Sales", "[R+1]"),
                Entry(@"C:\Data\b", @"VEGA\taro", "NInf", @"VEGA\Sales", "R+1"),
                Entry(@"C:\Data\new", @"VEGA\taro", ""));
            // Each change renders as Kind, Target, path, account, previous and current, so an
            // empty field leaves a double space. The comparison is ordered: the root's changes,
            // then b's, then added items, then removed items.
            Assert.Equal(new[]
            {
                @"Changed Owner C:\Data  VEGA\taro VEGA\jiro",
                @"Changed Permission C:\Data VEGA\Sales M+1 R+1",
                @"Added Permission C:\Data VEGA\Users  R+1",
                @"Removed Permission C:\Data VEGA\hanako R+1 ",
                // a's change is only inherited from the folder above: not listed
                @"Changed Inheritance C:\Data\b  " + Messages.Message(10149) + " " + Messages.Message(10151),
                @"Changed Permission C:\Data\b VEGA\Sales [M+1] R+1",
                @"Added Item C:\Data\new   ",
                @"Removed Item C:\Data\gone   ",
            }, AuditDiff.Compare(previous, current, false).Select(c => c.Kind + " " + c.Target + " " + c.Entry.FullPath + " " + c.Account + " " + c.Previous + " " + c.Current));
            // With the flag set, the inherited-only change on a is reported as well.
            Assert.Contains(AuditDiff.Compare(previous, current, true), c => c.Entry.FullPath == @"C:\Data\a" && c.Current == "[R+1]");
        }
    }
}
