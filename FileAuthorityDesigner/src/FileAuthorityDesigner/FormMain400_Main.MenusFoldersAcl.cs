/*
 * Wires the main window's menu commands, folder tree, file list and ACL grid events to the class's
 * worker methods. Almost every handler wraps its work so that an exception is written to FADLog
 * and its message is shown in a MessageDialog, and the WinForms event then returns normally.
 * Licence state is kept in GlobalPIDValues.pidValues and is worked out again from whether a file
 * named lic sits in the application base directory each time it may have changed. A tree selection
 * runs through ExecutetvFolders, which bumps a load generation counter and picks a loader by node
 * kind. A file selection builds a path from the tree node's FullPath and loads that entry's ACL
 * into the grid.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.DirectoryServices;
using System.Security.AccessControl;
using System.Security.Principal;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using Weldaria.Win.Class;
using System.Net.NetworkInformation;
using System.Linq;
using static PID.PIDCore;


namespace FileAuthorityDesigner
{
    public partial class FormMain400_Main : FormMain300_OutputTab
    {
        /// <summary>
        /// Only whether a file named lic exists in the base directory decides the status. If it
        /// exists, the status is set to VALID and VersionCode is left as it is. If it is missing,
        /// the status is set to Empty and the version is reset to FREE. The menu caption switches
        /// between two message texts, so the same item both registers and removes a licence.
        /// </summary>
        private void setLicenseMenu()
        {
            if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lic")))
            {
                GlobalPIDValues.pidValues.LicenceStatus = LIC_STATUS.VALID;
                menuItemRegisterLicenceKey.Text = Messages.Message(51);
            }
            else
            {
                menuItemRegisterLicenceKey.Text = Messages.Message(17);
                GlobalPIDValues.pidValues.LicenceStatus = LIC_STATUS.Empty;
                GlobalPIDValues.pidValues.VersionCode = LIC_VERSION.FREE;
            }
        }

        /// <summary>
        /// The menu item toggles. With a VALID status it offers to remove the licence; otherwise it
        /// opens the registration form. Both branches call setLicenseMenu before Init_Title, so the
        /// title is rebuilt only after status and caption match the file on disk.
        /// </summary>
        private void menuItemRegisterLicenceKey_Click(object sender, EventArgs e)
        {
            try
            {
                if (GlobalPIDValues.pidValues.LicenceStatus == LIC_STATUS.VALID)
                {
                    if (MessageDialog.Show(this, Messages.Message(10019), Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        // Choosing Cancel in the confirmation leaves the file, the status and the
                        // title unchanged.
                        File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lic"));
                        setLicenseMenu();
                        Init_Title();
                    }
                }
                else
                {
                    PIDWin_RegFormFAD1 of_Form = new PIDWin_RegFormFAD1();
                    of_Form.ShowDialog();
                    // The status is recomputed whatever the registration dialog returned, because
                    // afterwards only the presence of the lic file matters.
                    setLicenseMenu();
                    Init_Title();
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemRegisterLDAPPassword_Click(object sender, EventArgs e)
        {
            // The LDAP password form is shown modally with no owner window and no error handling
            // of its own.
            LDAP_Password of_Form = new LDAP_Password();
            of_Form.ShowDialog();
        }

        private void menuTest_Click(object sender, EventArgs e)
        {

        }

        private void menuItemRefresh_Click(object sender, EventArgs e)
        {
            // Reloads the folder tree; any exception here is not caught by this handler.
            refreshTree();
        }

        private void menuItemConnect_Click(object sender, EventArgs e)
        {
            try
            {
                // Connect and disconnect each delegate to a ListTreeTop method; a failure is
                // logged and shown but not rethrown.
                ListTreeTop_NetworkConnect();
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemDisconnect_Click(object sender, EventArgs e)
        {
            try
            {
                ListTreeTop_NetworkDisconnect();
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void menuItemVersionInfomation_Click(object sender, EventArgs e)
        {
            try
            {
                // The form is modal with this window as owner, and the using block disposes it
                // when the block ends.
                using (VersionInfomation of_VersionInfomation = new VersionInfomation())
                {
                    of_VersionInfomation.ShowDialog(this);
                    of_VersionInfomation.Dispose();
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void menuItemReadMe_Click(object sender, EventArgs e)
        {
            try
            {
                // readme.txt is kept only when Messages.LCID matches none of the listed cases.
                // ENGLISH and DEFAULT both map to ReadMe_en.txt and JAPANESE maps to
                // ReadMe_ja.txt, so a Japanese LCID opens ReadMe_ja.txt.
                string strReadMeFileName = "readme.txt";

                switch ((Messages.ENUM_LCIDAPP)Messages.LCID)
                {
                    case Messages.ENUM_LCIDAPP.ENGLISH:
                        strReadMeFileName = "ReadMe_en.txt";
                        break;
                    case Messages.ENUM_LCIDAPP.DEFAULT:
                        strReadMeFileName = "ReadMe_en.txt";
                        break;
                    case Messages.ENUM_LCIDAPP.JAPANESE:
                        strReadMeFileName = "ReadMe_ja.txt";
                        break;
                }

                // Only the bare file name is passed, together with this form, to the TorvoLio_MISC
                // helper.
                TorvoLio_MISC.StartProcessOnExecutableDirectoryPath(this, strReadMeFileName);
            }
            catch (Exception ex)
            {
                FADLog.Error("ReadMe.txt", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemManual_Click(object sender, EventArgs e)
        {
            try
            {
                // The link opens through WebLink.OpenWithConfirm with a message text as the
                // prompt. The log label Manual.pdf is only context text for the error entry.
                WebLink.OpenWithConfirm(this, Messages.Message(33), strTargetURLManual);
            }
            catch (Exception ex)
            {
                FADLog.Error("Manual.pdf", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The URL comes from the message table and is looked up again on every access rather than
        /// cached.
        /// </summary>
        private string strTargetURLSoftwareLicenseAgreement
        {
            get
            {
                return Messages.Message(10357);
            }
        }

        private void menuItemSoftwareLicenseAgreement_Click(object sender, EventArgs e)
        {
            try
            {
                WebLink.OpenWithConfirm(this, Messages.Message(34), strTargetURLSoftwareLicenseAgreement);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemUserListOutput_Click(object sender, EventArgs e)
        {
            try
            {
                // Init_SpreadGear runs before ShowDialog, and the form is centred on this window.
                // Failures here are shown with a Warning icon, while the other handlers use Error.
                UserList of_UserList = new UserList();
                of_UserList.Init_SpreadGear();
                of_UserList.StartPosition = FormStartPosition.CenterParent;
                of_UserList.ShowDialog(this);
                of_UserList.Dispose();
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Whichever of the three catches runs, the error is logged and shown and e.Cancel is set.
        /// The tree therefore keeps its previous selection when loading the new node fails. The
        /// finally block restores the cursor in every case.
        /// </summary>
        private void tvFolders_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            try
            {
                ExecutetvFolders(e.Node);
            }
            catch (System.IO.IOException ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
            catch (System.UnauthorizedAccessException ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        private void tvFolders_DoubleClick(object sender, System.EventArgs e)
        {
            try
            {
            }
            finally
            {
                // Double-click does nothing beyond restoring the default cursor.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// This is the one entry point for loading a tree node, used by both BeforeSelect and
        /// Enter.
        /// </summary>
        private void ExecutetvFolders(TreeNode treeNodeCurrent)
        {

            try
            {
                // While m_Skip_ExecutetvFolders is set, a selection loads nothing, and the finally
                // block still resets the cursor.
                if (m_Skip_ExecutetvFolders) return;

                Cursor = Cursors.WaitCursor;
                // A new selection supersedes any folder load still running.
                m_nTreeLoadShownGeneration = ++m_nTreeLoadGeneration;

                // The first permission tab is shown and the owner label is cleared before loading,
                // so data from the previously selected node does not remain visible.
                tabPermmit.SelectedIndex = 0;
                lblOwner.Text = "";

                // The domain servers node is checked before the image switch, so it is handled
                // whatever its image index is.
                if (IsDomainServersNode(treeNodeCurrent))
                {
                    ListTreeTop_DomainServers();
                    return;
                }
                // The node's selected image index decides its kind. Both network computer images
                // share the threaded loader, and any index not listed is treated as a folder and
                // passed to ListTree.
                switch (treeNodeCurrent.SelectedImageIndex)
                {
                    case CONST_TVF_nMyComputerImageSelect://マイコンピュータの場合
                        ListTreeTop_MyComputer();
                        break;
                    case CONST_TVF_nMyNetworkImageSelect://マイネットワークの場合
                        ListTreeTop_MyNetwork();
                        break;
                    case CONST_TVF_nMyNetworkComputerImageSelect://ネットワークコンピュータの場合
                    case CONST_TVF_nMyNetworkComputerBlackImageSelect:
                        ThreadListTreeTop_MyNetworkComputer(treeNodeCurrent);
                        break;
                    default:
                        ListTree(treeNodeCurrent);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // The exception is logged here and thrown again, so the calling handler also logs
                // it, shows it, and for BeforeSelect cancels the selection.
                FADLog.Error("", ex);
                throw ex;
            }
            finally
            {
                // The finally block resets the cursor even after the early returns above.
                Cursor = Cursors.Default;
            }
        }

        private void tvFolders_Enter(object sender, System.EventArgs e)
        {
            try
            {
                // Under Mono the selection can still name a node that a rebuild of the tree removed.
                if (m_tvFolders.SelectedNode == null || m_tvFolders.SelectedNode.TreeView == null) return;
                // Repainting is suspended while the node is loaded, and the finally block calls
                // EndUpdate.
                tvFolders.BeginUpdate();
                m_textBoxAutholityFolderPath.Text = "";
                ExecutetvFolders(m_tvFolders.SelectedNode);
            }
            catch (System.Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                tvFolders.EndUpdate();
            }
        }

        /// <summary>
        /// The event fires for deselection as well as selection, so only the selected item is acted
        /// on. Nothing happens while m_IsRefreshingFileList is set.
        /// </summary>
        private void lvFiles_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                if (m_IsRefreshingFileList) return;
                if (e.IsSelected)
                {
                    // The inner catch handles failures in building the path and loading the ACL,
                    // and shows the full exception text rather than just the message.
                    try
                    {
                        // The path is the tree node's FullPath, a backslash, then the item text.
                        // The flag is true when ImageIndex is any of 0 or 2 through 9: ImageIndex
                        // 3 gives true, while 1 or 10 gives false.
                        dgv_ListDGVAuthority(
                            GetFullPathFromTreeNodeFix((tvFolders.SelectedNode.FullPath + "\\" + e.Item.Text),
                                new[] { 0, 2, 3, 4, 5, 6, 7, 8, 9 }.Where(x => e.Item.ImageIndex.Equals(x)).Count() > 0));
                    }
                    catch (System.Exception ex)
                    {
                        FADLog.Error("", ex);
                        MessageDialog.Show(this, ex.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (System.IO.IOException ex)
            {
                string str_msg = "Drive not ready or directory does not exist.";
                FADLog.Error(str_msg, ex);
                MessageDialog.Show(this, str_msg, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.UnauthorizedAccessException ex)
            {
                var str_msg = "Drive or directory access denided.";
                FADLog.Error(str_msg, ex);
                MessageDialog.Show(this, str_msg, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }

        }

        private void lvFiles_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Double-click and the Return key below both go to lvFiles_Enter_Sub with the list
                // view as sender.
                lvFiles_Enter_Sub(sender);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void lvFiles_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Keys other than Return are ignored.
                if (e.KeyCode == Keys.Return)
                {
                    lvFiles_Enter_Sub(sender);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        /// <summary>
        /// Each ACL grid handler from here on passes its sender and event arguments unchanged to
        /// its _Sub counterpart. An exception is logged and shown instead of leaving the WinForms
        /// event.
        /// </summary>
        private void dgvACL_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                dgvACL_CurrentCellChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void dgvACL_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                // Dirty-state changes are forwarded with the same log-and-show handling as the
                // other grid events.
                dgvACL_CurrentCellDirtyStateChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        private void dgvACL_Click(object sender, EventArgs e)
        {
            try
            {
                dgvACL_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void dgvACL_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                dgvACL_KeyUp_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void dgvACL_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Double-click and content-click on a cell have separate workers; a click on a
                // cell's content can raise both events.
                dgvACL_CellDoubleClick_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dgvACL_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                dgvACL_CellContentClick_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dgvACL_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                dgvACL_CellEnter_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void dgvACL_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Value changes go through the same wrapper, so one failed edit reports an error
                // without stopping later grid events.
                dgvACL_CellValueChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void checkAreAccessRulesProtected_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Toggling the protection checkbox is forwarded like the grid events, with the
                // same logging and message.
                checkAreAccessRulesProtected_CheckedChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void buttonAutholityCommit_Click(object sender, EventArgs e)
        {
            try
            {
                // Committing requires LicenseCheck.CheckLicStatus(this) to return true. When it
                // returns false this handler does nothing more.
                if (LicenseCheck.CheckLicStatus(this))
                    buttonAutholityCommit_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonAutholityReload_Click(object sender, EventArgs e)
        {
            try
            {
                // Reload is not licence-gated, unlike commit.
                buttonAutholityReload_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonAutholityAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // Add and Delete call their workers directly with no licence check.
                buttonAutholityAdd_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonAutholityDelete_Click(object sender, EventArgs e)
        {
            try
            {
                buttonAutholityDelete_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void buttonAutholityReplaceChild_Click(object sender, EventArgs e)
        {
            try
            {
                // The ReplaceChild button calls buttonAutholityReplace_Click_Sub, whose name has
                // no Child part.
                buttonAutholityReplace_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



    }

}
