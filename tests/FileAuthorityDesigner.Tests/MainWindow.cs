using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.Tests
{
    /// <summary>
    /// The main window as a user drives it: folders clicked in the tree, the Output tab's
    /// report, the Authority tab's inheritance box.
    /// </summary>
    internal class MainWindow : FormMain400_Main
    {
        public XWorkbook Workbook { get { return m_xWorkbook; } }

        public XSheetView View { get { return m_xView; } }

        public CheckBox InheritanceBox { get { return m_checkAreAccessRulesProtected; } }

        public TreeView Tree { get { return m_tvFolders; } }

        public DataGridView Grid { get { return m_dgvACL; } }

        public ListView Files { get { return m_lvFiles; } }

        public string Owner { get { return m_labelOwner.Text; } }

        /// <summary>Batch mode, as its button sets it behind the edition's check.</summary>
        public bool BatchMode { set { m_batchMode = value; } }

        /// <summary>
        /// Clicks an item of a shortcut menu (Mono's PerformClick does not tell the menu).
        /// </summary>
        public static void ClickItem(ToolStripItem item)
        {
            typeof(ToolStrip).GetMethod("OnItemClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(item.Owner, new object[] { new ToolStripItemClickedEventArgs(item) });
        }

        /// <summary>
        /// The menu item reached through the captions with these message ids, from the menu bar.
        /// </summary>
        public MenuItem Item(params int[] anMessageID)
        {
            Menu menu = Menu;
            foreach (int nMessageID in anMessageID)
            {
                menu = menu.MenuItems.Cast<MenuItem>().First(m => m.Text.TrimEnd('.') == FileAuthorityDesigner.Lib.Messages.Message(nMessageID).TrimEnd('.'));
            }
            return (MenuItem)menu;
        }

        /// <summary>
        /// Clicks the folder's nodes under My Computer, from its drive down; each click lists the
        /// node's subfolders, and at last its permissions, in the background.
        /// </summary>
        public void SelectFolder(string folder)
        {
            Application.DoEvents();
            TreeNode node = m_tvFolders.Nodes[0].Nodes.Cast<TreeNode>().First(n => folder.StartsWith(n.Text));
            foreach (string name in folder.Substring(node.Text.Length).Split(Path.DirectorySeparatorChar).Where(n => n != ""))
            {
                ClickNode(node, () => node.Nodes.Cast<TreeNode>().Any(n => n.Text == name));
                node = node.Nodes.Cast<TreeNode>().First(n => n.Text == name);
            }
            ClickNode(node, () => m_textBoxAutholityFolderPath.Text.EndsWith(node.Text) && m_dgvACL.Rows.Count > 0 && !IsDoingList);
        }

        /// <summary>
        /// Lets the window work until the condition holds, and for a progress bar's last 100 ms
        /// step after that.
        /// </summary>
        public void WaitUntil(System.Func<bool> condition)
        {
            for (int i = 0; i < 1000 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            for (int i = 0; i < 30; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private void ClickNode(TreeNode node, System.Func<bool> IsListed)
        {
            m_tvFolders.SelectedNode = node;
            node.Expand();
            for (int i = 0; i < 1000 && !IsListed(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Types the path into the address bar and presses Enter.
        /// </summary>
        public void TypeAddress(string path)
        {
            TextBox box = m_textBoxOutputFolderPath.TextBoxObject;
            box.Text = path;
            typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });
        }

        /// <summary>
        /// What the Share tab shows once the licence check has passed.
        /// </summary>
        public void ShowSharePermissions()
        {
            ListShareDacl();
        }

        /// <summary>
        /// A double click on a cell of the shown report, which asks to edit it.
        /// </summary>
        public void EditCell(int nRow, int nColumn)
        {
            typeof(XSheetView).GetMethod("RaiseCellEditRequested", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(m_xView, new object[] { nRow, nColumn });
        }

        public void OutputPermissions(string folder)
        {
            SelectFolder(folder);
            Control page = m_buttonOutputList;
            while (!(page is TabPage)) page = page.Parent;
            ((TabControl)page.Parent).SelectedTab = (TabPage)page;
            m_checkBoxOutputAutholity.Checked = true;
            m_buttonOutputList.PerformClick();
            for (int i = 0; i < 3000 && !m_buttonOutputSave.Enabled; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
