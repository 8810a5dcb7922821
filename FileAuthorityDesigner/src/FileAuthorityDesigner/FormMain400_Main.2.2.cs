/*
 * Event handlers of the main form, grouped here, each pass the user's action on to a worker method
 * or change shared settings and then refresh the screen. Most handlers wrap a `_Sub` method or a
 * helper in the same try/catch: the exception goes to the text log and then to an error box, so a
 * failure never leaves the event. The language menu, the icon-colour, directory-fetch and
 * owner-display options each write a value into `FADConfig.fadConval` and then rebuild the folder
 * tree through `ListTreeTop` and `LoadNetworkTree`. Batch mode, set from `radioNormal`, collects
 * edits in `m_editing` and runs them together on Apply. The share tab reads the share DACL of the
 * selected folder into `dgvShare`.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Weldaria.Common.Const;
using Weldaria.Common.Object;
using Weldaria.DotNetWrapper;
using SpreadsheetGear;
using PID;
using PID.PIDCore;
using FileAuthorityDesigner.Helper;
using FileAuthorityDesigner.EditingInfo.Adaptor;
using System.Management;
using MultiCommon;
using Weldaria.Win.Class;

namespace FileAuthorityDesigner
{
    public partial class FormMain400_Main : FormMain300_OutputTab
    {
        /// <summary>
        /// Painting errors are logged and shown rather than thrown, so one bad cell shows a message
        /// instead of ending the paint event; the same log-then-show pattern is used by every
        /// wrapper below.
        /// </summary>
        private void dgvACL_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {

                this.dgvACL_CellPainting_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void checkBoxOutputAutholity_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.checkBoxOutputAutholity_CheckedChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void checkBoxOutputFile_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.checkBoxOutputFile_CheckedChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void checkBoxOutputSize_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.checkBoxOutputSize_CheckedChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonOutputList_Click(object sender, EventArgs e)
        {
            try
            {
                // The licence warning is informational only: if the authority output box is
                // checked and the licence is not VALID, the message is shown, but `OutputList`
                // still runs afterwards.
                if (m_checkBoxOutputAutholity.Checked &&
                   GlobalPIDValues.pidValues.LicenceStatus != LIC_STATUS.VALID)
                {
                    TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(FADMessageID.messageID_10054) + TorvoLio_MessageManager.Message(FADMessageID.messageID_10053) + TorvoLio_MessageManager.Message(FADMessageID.messageID_10055) + Environment.NewLine +
                                  TorvoLio_MessageManager.Message(FADMessageID.messageID_415) + 10.ToString() + TorvoLio_MessageManager.Message(FADMessageID.messageID_416), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                OutputList();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonOutputCancel_Click(object sender, EventArgs e)
        {
            try
            {
                OutputList_Cancel();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonOutputSave_Click(object sender, EventArgs e)
        {
            try
            {
                this.buttonOutputSave_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonOutputShowWorkbook_Click(object sender, EventArgs e)
        {
            try
            {
                this.buttonOutputShowWorkbook_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemDefault_Click(object sender, EventArgs e)
        {
            try
            {
                // Takes the LCID from the current culture; every value other than Japanese falls
                // back to English, so only those two languages can be chosen.
                TorvoLio_MessageManager.LCID = (TorvoLio_MessageManager.ENUM_LCID)System.Globalization.CultureInfo.CurrentCulture.LCID;
                if (TorvoLio_MessageManager.LCID != TorvoLio_MessageManager.ENUM_LCID.JAPANESE)
                {
                    TorvoLio_MessageManager.LCID = TorvoLio_MessageManager.ENUM_LCID.ENGLISH;
                }
                menuItem_Click_Sub(sender);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemJapanese_Click(object sender, EventArgs e)
        {
            try
            {
                TorvoLio_MessageManager.LCID = TorvoLio_MessageManager.ENUM_LCID.JAPANESE;
                menuItem_Click_Sub(sender);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemEnglish_Click(object sender, EventArgs e)
        {
            try
            {
                TorvoLio_MessageManager.LCID = TorvoLio_MessageManager.ENUM_LCID.ENGLISH;
                menuItem_Click_Sub(sender);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The order matters: the network tree is saved before the forms are reinitialised in the
        /// new culture and loaded again at the end, so nodes the user added under the network root
        /// are restored after the rebuild.
        /// </summary>
        private void menuItem_Click_Sub(object sender)
        {
            SaveNetworkTree();
            ChangeCheckedItem(sender);
            // The enum is stored as an int and then used as the key into `FADConVal.dicLang`, so
            // an LCID with no entry in that dictionary would throw here.
            FADConfig.fadConval.LICD = ((int)TorvoLio_MessageManager.LCID);
            CultureControl.SetCulture(FADConVal.dicLang[FADConfig.fadConval.LICD]);
            Init_Title();
            Init_Main();
            Init_Autholity();
            Init_Output();
            ListTreeTop();
            LoadNetworkTree();
        }

        private void ChangeCheckedItem(object sender)
        {
            // Checks only the clicked language item and clears all the others, so exactly one item
            // under `menuItemLanguage` stays checked.
            foreach (MenuItem mi in menuItemLanguage.MenuItems)
            {
                if (mi.Equals(sender))
                {
                    mi.Checked = true;
                }
                else
                {
                    mi.Checked = false;
                }
            }
        }

        private void buttonTakeOwner_Click(object sender, EventArgs e)
        {
            try
            {
                // Taking ownership needs a licence status accepted by
                // `LicenseCheck.CheckLicStatus`; otherwise the handler returns without acting.
                if (LicenseCheck.CheckLicStatus(this) == false)
                {
                    return;
                }
                this.buttonTakeOwner_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void menuItemPurchaseInfo_Click(object sender, EventArgs e)
        {
            // 購入情報を開く
            using (PurchaseDialog form = new PurchaseDialog())
            {
                // Shows the purchase information dialog modally; the `using` block also disposes
                // it when the block ends.
                form.ShowDialog(this);
                form.Dispose();
            }
        }

        private void menuItemBatchClear_Click(object sender, EventArgs e)
        {
            // Replacing `m_editing` with a new `EditingRoot` throws away every pending batch edit;
            // the node colours that marked edited folders are then reset and the view reloaded.
            m_editing = new EditingInfo.EditingRoot();
            resetNodeColor();
            FADEventLog.WriteEventLog(230, "", "");
            Reload();
        }

        private void menuItemBatchOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = TorvoLio_MessageManager.Message(48);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        // Loads saved batch edits into the existing `m_editing`; node colours are
                        // updated only when the load succeeds, but `Reload` runs in both cases.
                        m_editing.LoadFile(dialog.FileName);
                        string str;
                        // The event log text has two lines, built from message 1203 plus the
                        // directory and message 1204 plus the file name; the save handler builds
                        // the same text.
                        str = TorvoLio_MessageManager.Message(1203) + Path.GetDirectoryName(dialog.FileName);
                        str += "\r\n" + TorvoLio_MessageManager.Message(1204) + Path.GetFileName(dialog.FileName);
                        FADEventLog.WriteEventLog(240, str, "");

                        setAllNodeColor();
                    }
                    catch (Exception ex)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                        TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    Reload();
                }
            }
        }

        private void menuItemBatchSave_Click(object sender, EventArgs e)
        {
            // Saving is refused with message 53 when there is nothing to save, either no editing
            // root or a root with no children.
            if (m_editing == null || m_editing.Root.Children == null || m_editing.Root.Children.Count == 0)
            {
                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(53), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = TorvoLio_MessageManager.Message(48);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        m_editing.SaveFile(dialog.FileName);
                        string str;
                        str = TorvoLio_MessageManager.Message(1203) + Path.GetDirectoryName(dialog.FileName);
                        str += "\r\n" + TorvoLio_MessageManager.Message(1204) + Path.GetFileName(dialog.FileName);
                        FADEventLog.WriteEventLog(250, str, "");
                    }
                    catch (Exception ex)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                        TorvoLio_Message.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    Reload();
                }
            }
        }

        private void menuItemBatchApply_Click(object sender, EventArgs e)
        {
            // Event 310 records the start of the batch run; 320 is then written for a run with no
            // errors and 321 with the joined error lines.
            FADEventLog.WriteEventLog(310, "", "");

            var log = new List<String>();

            // `BatchExecute` reports each problem through the callback, so an empty `log`
            // afterwards means every edit was applied without error.
            m_editing.BatchExecute((x) => log.Add(x));

            if (log.Count == 0)
            {
                FADEventLog.WriteEventLog(320, "", "");
                TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(1091), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                FADEventLog.WriteEventLog(321, string.Join("\r\n", log.ToArray()), "");
                // The error window is shown modelessly with one entry per logged line, and the
                // form goes on to clear the batch at once.
                new ErrForm(log.ToArray()) { Text = TorvoLio_MessageManager.Message(1092) }.Show(this);
            }
            // The batch is always discarded after Apply, whether or not errors were reported, so
            // failed edits must be entered again.
            m_editing = new EditingInfo.EditingRoot();
            resetNodeColor();
            Reload();
        }

        /// <summary>
        /// Brings every control that depends on batch mode into line with `m_batchMode`; it is
        /// called after every mode change.
        /// </summary>
        private void SetBatchMenuState()
        {
            Init_Title();
            // The chained assignment gives the Batch Mode check mark and the enabled state of all
            // four batch menu items the same value, `m_batchMode`.
            menuItemBatchMode.Checked
                = menuItemBatchClear.Enabled
                = menuItemBatchOpen.Enabled
                = menuItemBatchSave.Enabled
                = menuItemBatchApply.Enabled
                = m_batchMode;
            buttonTakeOwner.Enabled = !m_batchMode;
            // Switches back to the first tab, because `tabControlMain_Selecting` blocks the tab at
            // index 1 while batch mode is on.
            tabControlMain.SelectedIndex = 0;
            // The khaki background is the visible sign that batch mode is on; leaving batch mode
            // also clears the node colours of edited folders.
            this.BackColor = m_batchMode ? Color.Khaki : SystemColors.Control;

            if (!m_batchMode)
            {
                resetNodeColor();
            }
        }

        private void tabControlMain_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // While in batch mode the tab at index 1 cannot be selected; other tabs are not
            // affected.
            if (m_batchMode && e.TabPageIndex == 1)
            {
                e.Cancel = true;
            }
        }

        private void FormMain_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.Left:
                        // Alt+Left moves to the parent folder and marks the key as handled; plain
                        // Left is left to the focused control.
                        if (e.Alt)
                        {
                            GoParentFolder();
                            e.Handled = true;
                        }
                        break;

                    case Keys.F5:
                        // F5 rebuilds the tree, and the key is not marked as handled.
                        refreshTree();
                        break;
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void radioNormal_CheckedChanged(object sender, EventArgs e)
        {
            // Batch mode is the inverse of the Normal radio button, so it turns on when Normal is
            // unchecked; event 210 logs entering batch mode and 220 logs leaving it.
            m_batchMode = !radioNormal.Checked;
            if (m_batchMode)
            {
                FADEventLog.WriteEventLog(210, "", "");
            }
            else
            {
                FADEventLog.WriteEventLog(220, "", "");
            }
            SetBatchMenuState();
            Reload();
        }

        private void menuItemIconColor_Click(object sender, EventArgs e)
        {
            // Without a licence the option is forced off and the tree is not rebuilt; the result,
            // on or off, is still written to `COLORICON` in both cases.
            if (LicenseCheck.CheckLicStatus(this) == false)
            {
                this.menuItemIconColor.Checked = false;
            }
            else
            {
                this.menuItemIconColor.Checked = !this.menuItemIconColor.Checked;
                // Copies the text of each node under `m_treeNodeMyNetwork` into `UNCParam` before
                // `ListTreeTop` and `LoadNetworkTree` rebuild the tree; an empty network node
                // gives an empty array.
                UNCParam = new string[FormMain200_AuthorityTab.m_treeNodeMyNetwork.Nodes.Count];
                for (int i = 0; i < UNCParam.Length; i++)
                {
                    UNCParam[i] = FormMain200_AuthorityTab.m_treeNodeMyNetwork.Nodes[i].Text;
                }
                this.ListTreeTop();
                this.LoadNetworkTree();
            }
            FADConfig.fadConval.COLORICON = this.menuItemIconColor.Checked;
        }

        private void tabPermmit_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // The share tab opens only for a selected folder whose `SelectedImageIndex` is one of
            // the six listed values, and only with a valid licence; any other selection cancels
            // the switch.
            if (tabPermmit.SelectedTab == tabPermmit.TabPages["tabShared"])
            {
                if (tvFolders.SelectedNode == null)
                {
                    e.Cancel = true;
                    return;
                }

                if (new int[] {  11, 17, 23,  // .NET4.5で noImage 以降の番号に+1したため
                                 12, 18, 24 }.Where(x => tvFolders.SelectedNode.SelectedImageIndex.Equals(x)).Count() <= 0)
                {
                    e.Cancel = true;
                    return;
                }

                if (LicenseCheck.CheckLicStatus(this) == false)
                {
                    // A failed licence check moves the tab control back to index 0 instead of
                    // cancelling the event.
                    this.tabPermmit.SelectedIndex = 0;
                    return;
                }

                // The share view is read-only, so every button and check box that edits the NTFS
                // authority is disabled while it is shown; the `else` branch turns them back on.
                buttonAutholityCommit.Enabled = false;
                buttonAutholityReload.Enabled = false;
                buttonAutholityReplaceChild.Enabled = false;
                buttonTakeOwner.Enabled = false;
                this.checkAreAccessRulesProtected.Enabled = false;
                buttonAutholityAdd.Enabled = false;
                buttonAutholityDelete.Enabled = false;
                checkBoxbuttonAutholityDetail.Enabled = false;

                // Delete
                Int32 cells = dgvShare.Rows.Count;
                // Removes row 0 once for each row counted at the start, which empties the grid
                // before the new entries are added.
                for (int i = 0; i < cells; i++)
                {
                    dgvShare.Rows.RemoveAt(0);
                }

                // The second argument `true` is passed to `GetFullPathFromTreeNodeFix`; the local
                // branch below compares share paths with a trailing backslash against this path.
                string folderPath = GetFullPathFromTreeNodeFix(tvFolders.SelectedNode.FullPath,true);
                string netName = "";
                TorvoLio_API_Advapi32.STRUCT_ACE[] share_ExplicitDACL;
                // A local folder's share is found by matching its path against this PC's share
                // list, compared without regard to case, with a backslash appended to each share
                // path; a remote path is split into server and share name by `GetNetSharePath`.
                if (TorvoLio_API_NetApi32.IsThisPC_FullPath(folderPath)) // UNCは使用できない為、ローカルの判定を行っているのです
                {
                    STRUCT_strServerName_Original buf_strServerName_Original;
                    buf_strServerName_Original.value = TorvoLio_Directory.GetThisPC_Machine_ShortName().value;
                    foreach (DictionaryEntry de in ShareFolder.GetThisPC_Shares()) // この処理は相当時間がかかることがある。。。
                    {
                        // Only the first matching share is used; if none matches, `netName` stays
                        // empty when the DACL is queried.
                        if ((de.Value.ToString() + @"\").ToLower() == folderPath.ToLower())
                        {
                            netName = de.Key.ToString();
                            break;
                        }
                    }
                    share_ExplicitDACL = TorvoLio_API_NetApi32.NetShareGetInfo_DACL(buf_strServerName_Original, netName);
                }
                else
                {
                    TorvoLio_API_NetApi32.STRUCT_NetSharePath buf_NetSharePath = TorvoLio_API_NetApi32.GetNetSharePath(folderPath);
                    STRUCT_strServerName_Original buf_strServerName_Original = buf_NetSharePath.strServerName_Original;
                    netName = buf_NetSharePath.strNetName;
                    share_ExplicitDACL = TorvoLio_API_NetApi32.NetShareGetInfo_DACL(buf_strServerName_Original, netName);
                }
                // A null DACL shows message 1264 and returns with the editing buttons still
                // disabled and the grid empty.
                if (share_ExplicitDACL == null)
                {
                    TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(FADMessageID.messageID_1264), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                Int32 i2 = 0;
                foreach (TorvoLio_API_Advapi32.STRUCT_ACE ace in share_ExplicitDACL)
                {
                    // Each ACE adds one row: column 0 is the account name and column 1 is allow
                    // (message 311) for the allowed ACE type and deny (message 312) for any other
                    // type.
                    TorvoLio_API_Advapi32.STRUCT_ACE ace2 = ace;

                    dgvShare.Rows.Add();
                    dgvShare.Rows[i2].Cells[0].Value = ace2.strNTAccount_LongName_Original.value;
                    if ((Byte)ace2.aceType == TorvoLio_API_Advapi32.ACCESS_ALLOWED_ACE_TYPE)
                    {
                        dgvShare.Rows[i2].Cells[1].Value = TorvoLio_MessageManager.Message(311); // 許可
                    }
                    else
                    {
                        dgvShare.Rows[i2].Cells[1].Value = TorvoLio_MessageManager.Message(312); // 拒否
                    }
                    // The masks are tested from widest to narrowest, and each smaller mask lies
                    // fully inside the one before it: 0x1F01FF contains 0x301BF, which contains
                    // 0x200A9. Full control sets cells 2 to 4 true, modify sets only cells 3 and
                    // 4, and read-and-execute sets only cell 4; rights that match none of the
                    // masks leave those cells unset.
                    if ((int.Parse("1F01FF", System.Globalization.NumberStyles.HexNumber) & (int)ace2.fileSystemRights) == int.Parse("1F01FF", System.Globalization.NumberStyles.HexNumber)) // flbit.FullControl
                    {
                        dgvShare.Rows[i2].Cells[2].Value = true;
                        dgvShare.Rows[i2].Cells[3].Value = true;
                        dgvShare.Rows[i2].Cells[4].Value = true;
                    }
                    else if ((int.Parse("301BF", System.Globalization.NumberStyles.HexNumber) & (int)ace2.fileSystemRights) == int.Parse("301BF", System.Globalization.NumberStyles.HexNumber)) // flbit.Modify
                    {
                        dgvShare.Rows[i2].Cells[2].Value = false;
                        dgvShare.Rows[i2].Cells[3].Value = true;
                        dgvShare.Rows[i2].Cells[4].Value = true;
                    }
                    else if ((int.Parse("200A9", System.Globalization.NumberStyles.HexNumber) & (int)ace2.fileSystemRights) == int.Parse("200A9", System.Globalization.NumberStyles.HexNumber)) // flbit.ReadAndExecute
                    {
                        dgvShare.Rows[i2].Cells[2].Value = false;
                        dgvShare.Rows[i2].Cells[3].Value = false;
                        dgvShare.Rows[i2].Cells[4].Value = true;
                    }
                    i2++;
                }
            }
            else
            {
                buttonAutholityCommit.Enabled = true;
                buttonAutholityReload.Enabled = true;
                buttonAutholityReplaceChild.Enabled = true;
                buttonTakeOwner.Enabled = !m_batchMode;
                this.checkAreAccessRulesProtected.Enabled = true;
                buttonAutholityAdd.Enabled = true;
                buttonAutholityDelete.Enabled = true;
                checkBoxbuttonAutholityDetail.Enabled = true;
            }
        }


        private void tvFolders_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (FADConfig.fadConval.FETCHDIR == true)
            {
                // The node being expanded also becomes the selected node, but only while
                // `FETCHDIR` is on.
                tvFolders.SelectedNode = e.Node;
                // A node whose only child is the `DMY_DIR` placeholder has not been read yet, so
                // its folders are fetched now; a node already filled is expanded without reading
                // the disk again.
                if ((e.Node.Nodes.Count == 1) && (e.Node.Nodes[0].Text == DMY_DIR))
                {
                    try
                    {
                        tvFolders.BeginUpdate(); // 更新開始 EndUpdate で更新する。
                        // できるだけフォルダの再読み込みを減らす
                        ExecutetvFolders(e.Node);
                    }
                    catch (Exception ex)
                    {
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                        TorvoLio_Message.Show(this, ex.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        // `EndUpdate` is placed in `finally` so the tree starts drawing again even
                        // when reading the folders fails.
                        tvFolders.EndUpdate();
                    }
                }
            }
        }

        private void menuItemFetchDir_Click(object sender, EventArgs e)
        {
            // Toggles lazy folder fetching, stores it in `FETCHDIR`, then saves the network node
            // texts and rebuilds the tree in the same way as the icon-colour option.
            this.menuItemFetchDir.Checked = !this.menuItemFetchDir.Checked;
            FADConfig.fadConval.FETCHDIR = this.menuItemFetchDir.Checked;
            UNCParam = new string[FormMain200_AuthorityTab.m_treeNodeMyNetwork.Nodes.Count];
            for (int i = 0; i < UNCParam.Length; i++)
            {
                UNCParam[i] = FormMain200_AuthorityTab.m_treeNodeMyNetwork.Nodes[i].Text;
            }
            this.ListTreeTop();
            this.LoadNetworkTree();
        }

        private void menuItemOwnerSettingDisplay_Click(object sender, EventArgs e)
        {
            // Toggles whether the owner controls are shown, stores the choice in
            // `OwnerSettingDisplay`, and applies it at once.
            this.menuItemOwnerSettingDisplay.Checked = !this.menuItemOwnerSettingDisplay.Checked;
            FADConfig.fadConval.OwnerSettingDisplay = this.menuItemOwnerSettingDisplay.Checked;
            setVisual_OwnerSettingDisplay();
        }

        private void setVisual_OwnerSettingDisplay()
        {
            // The owner button and both owner labels are shown or hidden together; the tree is
            // then rebuilt so it matches the new setting.
            if (FADConfig.fadConval.OwnerSettingDisplay == true)
            {
                this.buttonTakeOwner.Visible = true;
                this.lblOwnLabel.Visible = true;
                this.lblOwner.Visible = true;
            }
            else
            {
                this.buttonTakeOwner.Visible = false;
                this.lblOwnLabel.Visible = false;
                this.lblOwner.Visible = false;
            }
            this.ListTreeTop();
            this.LoadNetworkTree();
        }

        private void menuItemEventlog_Click(object sender, EventArgs e)
        {
            // Writing to the event log is switched only through this flag; no other state changes
            // here.
            this.menuItemEventlog.Checked = !this.menuItemEventlog.Checked;
            FADConfig.fadConval.Evnetlog = this.menuItemEventlog.Checked;
        }

        private void menuItemEventlogText_Click(object sender, EventArgs e)
        {
            // The text-file event log has its own flag, set on its own, apart from `Evnetlog`.
            this.menuItemEventlogText.Checked = !this.menuItemEventlogText.Checked;
            FADConfig.fadConval.EvnetlogText = this.menuItemEventlogText.Checked;
        }

        private void checkAreAccessRulesProtected_Click(object sender, EventArgs e)
        {
        }

        private void tvFolders_Leave(object sender, EventArgs e)
        {
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// Disposes the designer's `components` container only when called from `Dispose()` and
        /// only when it exists, then lets the base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
