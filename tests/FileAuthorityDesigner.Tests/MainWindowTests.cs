/*
 * Drives the main window through its menus, folder tree, file list and dialogs against a temporary
 * folder that each test creates. The constructor makes a fresh folder with a Docs subfolder and an
 * empty plan.txt, writes a .ntfs data file beside it with the folder's owner, an inheritance flag
 * and an SDDL access list, and points FAD_NTFS_DATA at that file. Dispose clears the variable and
 * deletes both the folder and the file. Tests that change other shared state (environment
 * variables, the config, the places file, language or option toggles) put it back in finally
 * blocks. Dialogs are handled by TestEnvironment.Answer callbacks, and WaitUntil pumps messages
 * while background listing finishes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using Xunit;

namespace FileAuthorityDesigner.Tests
{
    /// <summary>
    /// The main window's own jobs, driven through its menus, tree, lists and dialogs; a folder of
    /// the test's own, its permissions kept by the NTFS stand-in.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// A shared prefix: account SIDs are formed by appending a relative id, as the data line in
        /// the constructor does with 1103 and 1105.
        /// </summary>
        private const string Domain = "S-1-5-21-1004336348-1177238915-682003330-";
        private readonly string m_root;

        public MainWindowTests()
        {
            TestEnvironment.Init();
            // A GUID in the name keeps each test's folder apart from every other test's.
            m_root = Path.Combine(Path.GetTempPath(), "fad-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(m_root, "Docs"));
            File.WriteAllText(Path.Combine(m_root, "plan.txt"), "");
            // owner alice, inheritance off, Sales Staff may modify, SYSTEM full control
            File.WriteAllText(m_root + ".ntfs", m_root + "\t1\t" + Domain + "1103\tD:(A;OICI;0x1301bf;;;" + Domain + "1105)(A;OICI;FA;;;SY)\n");
            // The variable is set for the whole process, so Dispose must clear it.
            Environment.SetEnvironmentVariable("FAD_NTFS_DATA", m_root + ".ntfs");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("FAD_NTFS_DATA", null);
            Directory.Delete(m_root, true);
            File.Delete(m_root + ".ntfs");
        }

        private static string[] FileNames(MainWindow window)
        {
            // The file list is virtual, so names are read by index up to VirtualListSize.
            return Enumerable.Range(0, window.Files.VirtualListSize).Select(i => window.Files.Items[i].Text).ToArray();
        }

        [Fact]
        public void Start_OpensWithItsMenusTreeAndTabs_AndListsAFoldersPermissions()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                // The checks expect 9 visible top-level menus, three root nodes in the tree, and
                // the drive "/" under the first root.
                Assert.Equal(9, window.Menu.MenuItems.Cast<MenuItem>().Count(m => m.Visible));
                Assert.Equal(3, window.Tree.Nodes.Count);
                Assert.Contains(window.Tree.Nodes[0].Nodes.Cast<TreeNode>(), n => n.Text == "/");
                window.SelectFolder(m_root);
                // The grid shows the two entries of the data file's access list, SYSTEM first.
                Assert.Equal(new[] { @"NT AUTHORITY\SYSTEM Full control", @"LOCALHOST\Sales Staff Modify" },
                    window.Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["AccountNameDisplay"].Value + " " + r.Cells["Access"].Value));
                Assert.Equal(new[] { "Docs", "plan.txt" }, FileNames(window));
                // My Computer chosen while a folder still loads: the folder's load is dropped
                window.Tree.SelectedNode = window.Tree.SelectedNode.Nodes.Cast<TreeNode>().First(n => n.Text == "Docs");
                window.Tree.SelectedNode = window.Tree.Nodes[0];
                // The condition is true at once, so WaitUntil only pumps its last 30 steps of 10
                // ms each, about 300 ms.
                window.WaitUntil(() => true);
                // An empty grid shows that the Docs load was dropped.
                Assert.Equal(0, window.Grid.Rows.Count);
            }
        }

        [Fact]
        public void AddressBar_GoesToALocalFolder_AndSaysWhenAPathIsMissing()
        {
            string docs = Path.Combine(m_root, "Docs");
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                TestEnvironment.Answer(() =>
                {
                    window.TypeAddress(docs);
                    // The wait ends only once the tree has reached Docs and its permissions are
                    // listed.
                    window.WaitUntil(() => window.Tree.SelectedNode != null && window.Tree.SelectedNode.Text == "Docs" && window.Grid.Rows.Count > 0);
                });
                Assert.Equal(Path.GetFileName(m_root), window.Tree.SelectedNode.Parent.Text);
                // A missing path brings up a message; once it is closed, the selection is still
                // Docs.
                TestEnvironment.Answer(() => window.TypeAddress(Path.Combine(docs, "missing")), TestEnvironment.CloseMessage);
                Assert.Equal("Docs", window.Tree.SelectedNode.Text);
            }
        }

        [Fact]
        public void ShareTab_RefusedWithoutALicence_AndBehindTheCheckListsTheSharesPermissions()
        {
            // the stand-in's share Data made this test's folder
            string shared = Path.Combine(m_root, "Docs"), standard = Environment.GetEnvironmentVariable("FAD_NETAPI_DATA");
            // The standard share data is copied with /srv/Data replaced by this test's Docs
            // folder, and GetThisPC_Shares reloads the shares from it.
            File.WriteAllText(m_root + ".netapi", File.ReadAllText(standard).Replace("/srv/Data", shared));
            Environment.SetEnvironmentVariable("FAD_NETAPI_DATA", m_root + ".netapi");
            ShareFolder.GetThisPC_Shares();
            try
            {
                using (MainWindow window = new MainWindow())
                {
                    window.Show();
                    window.SelectFolder(shared);
                    TabControl tabs = (TabControl)window.Controls.Find("tabPermmit", true).Single();
                    // Choosing tab 1 without a licence is refused with a message, and the tab goes
                    // back to 0.
                    TestEnvironment.Answer(() => tabs.SelectedIndex = 1, TestEnvironment.CloseMessage);
                    Assert.Equal(0, tabs.SelectedIndex);
                    Assert.True(window.Grid.Visible);

                    // ShowSharePermissions calls ListShareDacl directly, skipping the licence
                    // check.
                    TestEnvironment.Answer(window.ShowSharePermissions);
                    DataGridView shares = (DataGridView)window.Controls.Find("dgvShare", true).Single();
                    // the columns: account, type, full control, change, read
                    Assert.Equal(new[] { "Everyone 311 False False True", @"LOCALHOST\Sales Staff 311 False True True", @"LOCALHOST\bob 312 True True True" },
                        shares.Rows.Cast<DataGridViewRow>().Select(r => string.Join(" ", r.Cells[0].Value,
                            r.Cells[1].Value.Equals(Messages.Message(311)) ? 311 : 312, r.Cells[2].Value, r.Cells[3].Value, r.Cells[4].Value)));
                }
            }
            finally
            {
                // Restoring the variable and reloading the shares gives later tests the standard
                // shares again.
                Environment.SetEnvironmentVariable("FAD_NETAPI_DATA", standard);
                ShareFolder.GetThisPC_Shares();
                File.Delete(m_root + ".netapi");
            }
        }

        [Fact]
        public void DomainServers_ListTheDirectorysServers_AndAServersShares()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                TreeNode servers = window.Tree.Nodes[2];
                // The third root's caption is message 10279 followed by the server it asks, in
                // parentheses.
                Assert.Equal(Messages.Message(10279) + " (localhost)", servers.Text);
                window.Tree.SelectedNode = servers;
                // Selecting the node starts a background listing, so the test waits for both
                // server nodes.
                window.WaitUntil(() => servers.Nodes.Count == 2);
                Assert.Equal(new[] { @"\\FS01", @"\\LOCALHOST" }, servers.Nodes.Cast<TreeNode>().Select(n => n.Text));
                TreeNode controller = servers.Nodes[1];
                window.Tree.SelectedNode = controller;
                // The second server's two shares are listed under it once it is selected.
                window.WaitUntil(() => controller.Nodes.Count == 2);
                Assert.Equal(new[] { "NETLOGON", "SYSVOL" }, controller.Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
        }

        [Fact]
        public void Grid_ARowsTypeChanged_KeepsItsKindAndDisplayName_AndCanBeCommitted()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                window.SelectFolder(m_root);
                DataGridViewRow sales = window.Grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["AccountName"].Value == @"LOCALHOST\Sales Staff");
                // DisplayName is filled in by a lookup after listing, so the test waits for it
                // before and after changing the type.
                window.WaitUntil(() => "Sales Staff".Equals(sales.Cells["DisplayName"].Value));
                sales.Cells["AccessControlType"].Value = AccessRuleChoices.AccessControlTypeItems[1];
                window.WaitUntil(() => "Sales Staff".Equals(sales.Cells["DisplayName"].Value));
                Assert.Equal(new object[] { AccessRuleChoices.AccessControlTypeItems[1], "Sales Staff" }, new[] { sales.Cells["AccessControlType"].Value, sales.Cells["DisplayName"].Value });
                // GroupOrUser is filled in, and the commit button is enabled for the changed row.
                Assert.NotEqual("", sales.Cells["GroupOrUser"].Value);
                Assert.True(window.Controls.Find("buttonAutholityCommit", true).Single().Enabled);
            }
        }

        [Fact]
        public void Browse_TheFileListsMenu_MakesRenamesAndDeletesAFolder()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                window.SelectFolder(m_root);
                ToolStripItemCollection menu = window.Files.ContextMenuStrip.Items;
                // A new folder takes its name from message 10504.
                string created = Path.Combine(m_root, Messages.Message(10504));
                TestEnvironment.Answer(() =>
                {
                    MainWindow.ClickItem(menu["newfolder"]);
                    // Three entries: Docs, plan.txt and the new folder.
                    window.WaitUntil(() => FileNames(window).Length == 3);
                });
                Assert.True(Directory.Exists(created));

                window.Files.Items[Array.IndexOf(FileNames(window), Messages.Message(10504))].Selected = true;
                TestEnvironment.Answer(() =>
                {
                    MainWindow.ClickItem(menu["rename"]);
                    window.WaitUntil(() => FileNames(window).Contains("Reports"));
                }, TestEnvironment.Press(Messages.Message(FADDefine.MESSAGE_0000001009_OK), "Reports"));
                Assert.True(Directory.Exists(Path.Combine(m_root, "Reports")));

                window.Files.Items[Array.IndexOf(FileNames(window), "Reports")].Selected = true;
                TestEnvironment.Answer(() =>
                {
                    MainWindow.ClickItem(menu["delete"]);
                    window.WaitUntil(() => !FileNames(window).Contains("Reports"));
                }, TestEnvironment.Press("Yes"));
                Assert.False(Directory.Exists(Path.Combine(m_root, "Reports")));
            }
        }

        [Fact]
        public void FileList_Properties_AskTheShellForTheSelectedFile()
        {
            // the shell stand-in writes what it is asked here
            Environment.SetEnvironmentVariable("FAD_SHELL_LOG", m_root + ".shell");
            try
            {
                using (MainWindow window = new MainWindow())
                {
                    window.Show();
                    window.SelectFolder(m_root);
                    ListViewItem plan = window.Files.Items[Array.IndexOf(FileNames(window), "plan.txt")];
                    plan.Selected = plan.Focused = true;
                    TestEnvironment.Answer(() => MainWindow.ClickItem(window.Files.ContextMenuStrip.Items["properties"]));
                }
                // Exactly one line, naming plan.txt's full path.
                Assert.Equal(new[] { "shell32 properties " + Path.Combine(m_root, "plan.txt") }, File.ReadAllLines(m_root + ".shell"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("FAD_SHELL_LOG", null);
                File.Delete(m_root + ".shell");
            }
        }

        [Fact]
        public void NetworkPlaces_ConnectedAndDisconnected_AreKeptWhenTheWindowCloses()
        {
            // the places file ships beside the program (here the test runner)
            string places = File.Exists(NetworkPlacesFile.FullPath) ? File.ReadAllText(NetworkPlacesFile.FullPath) : null;
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.xml"), NetworkPlacesFile.FullPath, true);
            string config = File.Exists(FADConVal.ConfigPath) ? File.ReadAllText(FADConVal.ConfigPath) : null;
            try
            {
                // There is no using block, because the menu closes the window and IsDisposed is
                // checked afterwards.
                MainWindow window = new MainWindow();
                window.Show();
                foreach (string place in new[] { @"\\FS01", @"\\LOCALHOST" })
                {
                    // Each place is added through Item(18, 19), and the dialog is answered with
                    // message 1036's button and the place's text.
                    TestEnvironment.Answer(() => window.Item(18, 19).PerformClick(), TestEnvironment.Press(Messages.Message(1036), place));
                }
                TreeNode network = window.Tree.Nodes[1];
                Assert.Equal(new[] { @"\\FS01", @"\\LOCALHOST" }, network.Nodes.Cast<TreeNode>().Select(n => n.Text));
                TestEnvironment.Answer(() =>
                {
                    window.Tree.SelectedNode = network.Nodes[0];
                    window.Item(18, 20).PerformClick();
                    // The first place is removed with Item(18, 20), and Item(12, 13) then closes
                    // the window.
                    window.Item(12, 13).PerformClick();
                });
                Assert.True(window.IsDisposed);
                // After the window closes, both the places file and the config's UNC list hold
                // only the remaining place.
                Assert.Equal(new[] { @"\\LOCALHOST" }, NetworkPlacesFile.Load());
                Assert.Equal(new[] { @"\\LOCALHOST" }, FADConVal.ReadConfig().UNC);
            }
            finally
            {
                if (places == null) { File.Delete(NetworkPlacesFile.FullPath); } else { File.WriteAllText(NetworkPlacesFile.FullPath, places); }
                // The finally block also deletes the "_Old" file that sits beside the places file.
                File.Delete(NetworkPlacesFile.FullPath + "_Old");
                if (config == null) { File.Delete(FADConVal.ConfigPath); } else { File.WriteAllText(FADConVal.ConfigPath, config); }
            }
        }

        [Fact]
        public void OutputTab_TheReportIsShownUnderTheOptions()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                // Any message boxes shown while the report is built are closed.
                TestEnvironment.CloseMessageBoxes(() => window.OutputPermissions(m_root));
                // the view takes the area of its table, under the Output tab's options
                Rectangle view = window.View.Bounds;
                // The bounds are added to the failure message so a wrong layout shows where the
                // view ended up.
                Assert.True(window.View.Visible && view.Height > 100 && window.View.Parent.ClientRectangle.Contains(view), view.ToString());
            }
        }

        [Fact]
        public void OutputTab_SavedAsText_DatesReadAsDates()
        {
            string text = m_root + ".tsv";
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                TestEnvironment.CloseMessageBoxes(() => window.OutputPermissions(m_root));
                Button save = TestEnvironment.AllControls(window).OfType<Button>().Single(b => b.Name == "buttonOutputSave");
                // Save is answered by choosing the .tsv path and then closing the message that
                // follows.
                TestEnvironment.Answer(save.PerformClick, TestEnvironment.ChooseFile(text), TestEnvironment.CloseMessage);
            }
            try
            {
                // Today's date in yyyy/MM/dd form must appear in the saved text.
                Assert.Contains(DateTime.Now.ToString("yyyy/MM/dd"), File.ReadAllText(text));
            }
            finally
            {
                File.Delete(text);
            }
        }

        [Fact]
        public void OutputTab_ReverseInherited_FollowsReverseLookup()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                CheckBox[] boxes = TestEnvironment.AllControls(window).OfType<CheckBox>().ToArray();
                CheckBox lookup = boxes.Single(c => c.Name == "checkBoxOutputReverseLookup");
                // The authority box is checked first, then reverse lookup is turned on and off.
                boxes.Single(c => c.Name == "checkBoxOutputAutholity").Checked = true;
                lookup.Checked = true;
                // The inherited box is enabled only while reverse lookup is checked.
                Assert.True(boxes.Single(c => c.Name == "checkBoxOutputReverseLookupInherited").Enabled);
                lookup.Checked = false;
                Assert.False(boxes.Single(c => c.Name == "checkBoxOutputReverseLookupInherited").Enabled);
            }
        }

        [Fact]
        public void Language_JapaneseThenEnglish_RenamesTheMenusAndTabs()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                try
                {
                    // Items 28, 29 and 30 switch to Japanese; the finally block uses 28, 29 and 31
                    // to switch back.
                    window.Item(28, 29, 30).PerformClick();
                    Assert.Equal(Messages.ENUM_LCID.JAPANESE, Messages.LCID);
                    Assert.Equal("ファイル(&F)", window.Menu.MenuItems[0].Text);
                    // The config holds 1041, the Windows locale id for Japanese.
                    Assert.Equal(1041, FADConfig.fadConval.LICD);
                }
                finally
                {
                    window.Item(28, 29, 31).PerformClick();
                }
                Assert.Equal("File(&F)", window.Menu.MenuItems[0].Text);
            }
        }

        [Fact]
        public void Options_OwnerDisplayAndFolderPrefetch_ShowTheOwnerAndMarkFoldersWithSubfolders()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                try
                {
                    // Items 55 and 56 are toggles; the finally block clicks them again, and the
                    // test then asserts both settings are off.
                    window.Item(28, 56).PerformClick();
                    window.Item(28, 55).PerformClick();
                    // the drive now shows that it can be opened
                    Assert.NotEmpty(window.Tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "/").Nodes);
                    window.SelectFolder(m_root);
                    // The owner is shown as a display name followed by the account in parentheses.
                    Assert.Equal(@"Alice Able (LOCALHOST\alice)", window.Owner);
                }
                finally
                {
                    window.Item(28, 56).PerformClick();
                    window.Item(28, 55).PerformClick();
                }
                Assert.False(FADConfig.fadConval.OwnerSettingDisplay || FADConfig.fadConval.FETCHDIR);
            }
        }

        [Fact]
        public void LogMenu_DetailedLog_MarksTheTitleUntilItIsTurnedOff()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                string title = window.Text;
                // turned on with a note of what the detailed log records
                TestEnvironment.Answer(() => window.Item(28, 10281, 10282).PerformClick(), TestEnvironment.CloseMessage);
                Assert.Equal(title + "  -  " + Messages.Message(10284), window.Text);
                Assert.True(FADLog.IsDetail);
                // A second click turns the detailed log off, and the title goes back to what it
                // was.
                window.Item(28, 10281, 10282).PerformClick();
                Assert.Equal(title, window.Text);
            }
        }

        [Fact]
        public void Licence_AKeyIsRefused_AndTheWindowStaysTheFreeEdition()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                // refused with a message; cancelled with a notice
                TestEnvironment.Answer(() => window.Item(16, 17).PerformClick(),
                    TestEnvironment.Press(MultiCommon.CultureControl.GetResString("FRM_REG_BTN_REG"), "FAD1-2345-6789-ABCD"),
                    TestEnvironment.CloseMessage,
                    TestEnvironment.Press(MultiCommon.CultureControl.GetResString("FRM_REG_BTN_CAN")),
                    TestEnvironment.CloseMessage);
                // The title still carries message 10051 in parentheses, and the first item of menu
                // 16 still reads message 17.
                Assert.Contains("(" + Messages.Message(10051) + ")", window.Text);
                Assert.Equal(Messages.Message(17), window.Item(16).MenuItems[0].Text);
            }
        }

        [Fact]
        public void Help_TheManualOpensOnlyAfterAYes()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                string question = null;
                TestEnvironment.Answer(() => window.Item(23, 26).PerformClick(), form =>
                {
                    // The question dialog's captions are joined; exactly Yes and No are expected,
                    // and No is pressed so the manual is not opened.
                    question = string.Join(" ", form.Controls.Cast<Control>().Select(c => c.Text));
                    return TestEnvironment.Press("No")(form);
                });
                Assert.Equal("Yes No", question);
            }
        }
    }
}
