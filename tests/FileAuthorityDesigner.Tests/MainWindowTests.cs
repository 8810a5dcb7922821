using System;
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
        private const string Domain = "S-1-5-21-1004336348-1177238915-682003330-";
        private readonly string m_root;

        public MainWindowTests()
        {
            TestEnvironment.Init();
            m_root = Path.Combine(Path.GetTempPath(), "fad-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(m_root, "Docs"));
            File.WriteAllText(Path.Combine(m_root, "plan.txt"), "");
            // owner alice, inheritance off, Sales Staff may modify, SYSTEM full control
            File.WriteAllText(m_root + ".ntfs", m_root + "\t1\t" + Domain + "1103\tD:(A;OICI;0x1301bf;;;" + Domain + "1105)(A;OICI;FA;;;SY)\n");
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
            return Enumerable.Range(0, window.Files.VirtualListSize).Select(i => window.Files.Items[i].Text).ToArray();
        }

        [Fact]
        public void Start_OpensWithItsMenusTreeAndTabs_AndListsAFoldersPermissions()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                Assert.Equal(9, window.Menu.MenuItems.Cast<MenuItem>().Count(m => m.Visible));
                Assert.Equal(3, window.Tree.Nodes.Count);
                Assert.Contains(window.Tree.Nodes[0].Nodes.Cast<TreeNode>(), n => n.Text == "/");
                window.SelectFolder(m_root);
                Assert.Equal(new[] { @"NT AUTHORITY\SYSTEM Full control", @"LOCALHOST\Sales Staff Modify" },
                    window.Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["AccountNameDisplay"].Value + " " + r.Cells["Access"].Value));
                Assert.Equal(new[] { "Docs", "plan.txt" }, FileNames(window));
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
                string created = Path.Combine(m_root, Messages.Message(10504));
                TestEnvironment.Answer(() =>
                {
                    MainWindow.Click(menu["newfolder"]);
                    window.WaitUntil(() => FileNames(window).Length == 3);
                });
                Assert.True(Directory.Exists(created));

                window.Files.Items[Array.IndexOf(FileNames(window), Messages.Message(10504))].Selected = true;
                TestEnvironment.Answer(() =>
                {
                    MainWindow.Click(menu["rename"]);
                    window.WaitUntil(() => FileNames(window).Contains("Reports"));
                    // the permissions shown are still those of the old name, which is gone: a message says so
                }, TestEnvironment.Press(Messages.Message(FADDefine.MESSAGE_0000001009_OK), "Reports"), TestEnvironment.CloseMessage);
                Assert.True(Directory.Exists(Path.Combine(m_root, "Reports")));

                window.Files.Items[Array.IndexOf(FileNames(window), "Reports")].Selected = true;
                TestEnvironment.Answer(() =>
                {
                    MainWindow.Click(menu["delete"]);
                    window.WaitUntil(() => !FileNames(window).Contains("Reports"));
                }, TestEnvironment.Press("Yes"), TestEnvironment.CloseMessage);
                Assert.False(Directory.Exists(Path.Combine(m_root, "Reports")));
            }
        }
    }
}
