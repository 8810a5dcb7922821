/*
 * Main form event handlers covering export, display-language switching, batch editing, tree
 * browsing, the share-rights tab and option toggles kept in FADConfig.fadConval. Most handlers
 * delegate to methods outside this file. Any exception is written to FADLog and shown in a modal
 * dialog, so an error does not leave the handler. Batch mode is held in m_batchMode and the
 * pending edits in m_editing. Clear and Apply both replace m_editing with a fresh EditingRoot, and
 * every batch action ends with Reload. Handlers that rebuild the folder tree first copy the
 * network node texts into UNCParam, then call ListTreeTop and LoadNetworkTree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.DirectoryServices;
using FileSystemRights = System.Security.AccessControl.FileSystemRights;

using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Core;
using FileAuthorityDesigner.EditingInfo.Adaptor;
using FileAuthorityDesigner.StartCommand;
using FileAuthorityDesigner.Lib.UI;



namespace FileAuthorityDesigner
{
	public partial class FormMain400_Main : FormMain300_OutputTab, ICommandHost
	{
		/// <summary>
		/// All the UI wrappers below share this shape: they call one worker, and on failure log to
		/// FADLog and show the message under the form caption with a hand icon.
		/// </summary>
		private void checkBoxbuttonAutholityDetail_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				DisplayDetail();

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void dgvACL_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			try
			{
				dgvACL_CellPainting_Sub(sender, e);

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}


		private void checkBoxOutputAutholity_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				checkBoxOutputAutholity_CheckedChanged_Sub(sender, e);

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void checkBoxOutputFile_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				checkBoxOutputFile_CheckedChanged_Sub(sender, e);

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void checkBoxOutputSize_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				checkBoxOutputSize_CheckedChanged_Sub(sender, e);

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		
		/// <summary>
		/// When the authority output option is checked without a VALID licence, only a notice is
		/// shown; OutputList still runs after the dialog closes.
		/// </summary>
		private void buttonOutputList_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (m_checkBoxOutputAutholity.Checked && 
					(PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus != PID.PIDCore.LIC_STATUS.VALID))
				{
					MessageDialog.Show(this, FreeEditionLimit.NoticeText(), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				OutputList();

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void buttonOutputCancel_Click(object sender, System.EventArgs e)
		{
			try
			{
				OutputList_Cancel();

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void buttonOutputSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				buttonOutputSave_Click_Sub(sender, e);

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}


		private void buttonOutputShowWorkbook_Click(object sender, System.EventArgs e)
		{
			try
			{
				buttonOutputShowWorkbook_Click_Sub(sender, e);

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// The default item picks the language from the current culture; menuItem_Click_Sub then
		/// reads LCID back, whichever way it was set.
		/// </summary>
		private void menuItemDefault_Click(object sender, System.EventArgs e)
		{
			try
			{
				Lib.Messages.SetCurrentCultureLCID();
				menuItem_Click_Sub(sender);

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void menuItemJapanese_Click(object sender, System.EventArgs e)
		{
			try
			{
				Lib.Messages.LCID = Lib.Messages.ENUM_LCID.JAPANESE;
				menuItem_Click_Sub(sender);

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void menuItemEnglish_Click(object sender, System.EventArgs e)
		{
			try
			{
				Lib.Messages.LCID = Lib.Messages.ENUM_LCID.ENGLISH;
				menuItem_Click_Sub(sender);

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// The caller must already have set Lib.Messages.LCID, because it is stored as LICD and
		/// used as the key into dicLang to set the culture. The title, main, authority and output
		/// texts are re-initialised after that, so they pick up the new culture. The tree is then
		/// rebuilt, bracketed by SaveNetworkTree before and LoadNetworkTree after.
		/// </summary>
		private void menuItem_Click_Sub(object sender)
		{
			SaveNetworkTree();
			ChangeCheckedItem(sender);
			FADConfig.fadConval.LICD = (int)Lib.Messages.LCID;
			MultiCommon.CultureControl.SetCulture(FADConVal.dicLang[FADConfig.fadConval.LICD]);
			
			Init_Title();
			Init_Main();
			Init_Autholity();
			Init_Output();

			ListTreeTop();
			LoadNetworkTree();
		}

		/// <summary>
		/// Behaves like a radio group: only the item equal to sender ends up checked, and if sender
		/// is not in menuItemLanguage, every item is unchecked.
		/// </summary>
		private void ChangeCheckedItem(object sender)
		{
			foreach (MenuItem item in menuItemLanguage.MenuItems)
			{
				if (item.Equals(sender))
				{
					item.Checked = true;
				}
				else { item.Checked = false; }
			}

		}

		private void buttonTakeOwner_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (LicenseCheck.CheckLicStatus(this))
				{
					buttonTakeOwner_Click_Sub(sender, e);
				}
			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void menuItemPurchaseInfo_Click(object sender, System.EventArgs e)
		{
			using (PurchaseDialog pd = new PurchaseDialog())
			{
				pd.ShowDialog(this);
				pd.Dispose();
			}
		}

		/// <summary>
		/// Discards every pending edit by swapping in an empty EditingRoot, then clears the node
		/// highlighting, logs event 230 and reloads.
		/// </summary>
		private void menuItemBatchClear_Click(object sender, System.EventArgs e)
		{
			m_editing = new EditingInfo.EditingRoot();
			resetNodeColor();
			FADEventLog.WriteEventLog(230, "", "");
			Reload();
		}

		/// <summary>
		/// Node colours are refreshed only after a successful load; a failed load is logged and
		/// shown as a warning, but Reload still runs whenever the dialog returned OK.
		/// </summary>
		private void menuItemBatchOpen_Click(object sender, System.EventArgs e)
		{
			using (OpenFileDialog ofd = new OpenFileDialog())
			{
				ofd.Filter = Lib.Messages.Message(48);
				if (ofd.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						m_editing.LoadFile(ofd.FileName);
						// The event-log text is two lines: a message-text label plus the folder,
						// then a second label plus the file name.
						string logText = Lib.Messages.Message(1203) + System.IO.Path.GetDirectoryName(ofd.FileName);
						logText = logText + "\r\n" + Lib.Messages.Message(1204) + System.IO.Path.GetFileName(ofd.FileName);
						FADEventLog.WriteEventLog(240, logText, "");

						setAllNodeColor();
					}
					catch (Exception ex)
					{
						FADLog.Error("", ex);
						MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					Reload();
				}
			}
		}

		/// <summary>
		/// Saving is refused with an information message when m_editing is null or its root has no
		/// children, so an empty batch file is never written.
		/// </summary>
		private void menuItemBatchSave_Click(object sender, System.EventArgs e)
		{
			if (m_editing == null || m_editing.Root.Children == null || m_editing.Root.Children.Count == 0)
			{
				MessageDialog.Show(this, Lib.Messages.Message(53), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			using (SaveFileDialog sfd = new SaveFileDialog())
			{
				sfd.Filter = Lib.Messages.Message(48);
				if (sfd.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						m_editing.SaveFile(sfd.FileName);
						string logText = Lib.Messages.Message(1203) + System.IO.Path.GetDirectoryName(sfd.FileName);
						logText = logText + "\r\n" + Lib.Messages.Message(1204) + System.IO.Path.GetFileName(sfd.FileName);
						FADEventLog.WriteEventLog(250, logText, "");
					}
					catch (Exception ex)
					{
						FADLog.Error("", ex);
						MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					Reload();
				}
			}
		}

		/// <summary>
		/// BatchExecute reports each problem through the callback, so an empty list means every
		/// edit was applied (event 320). Otherwise, the joined lines go to event 321 and to a
		/// modeless ErrForm.
		/// </summary>
		private void menuItemBatchApply_Click(object sender, System.EventArgs e)
		{
			FADEventLog.WriteEventLog(310, "", "");
			List<string> log = new List<string>();
			m_editing.BatchExecute((x) => {
				log.Add(x);
			});
			if (log.Count == 0)
			{
				FADEventLog.WriteEventLog(320, "", "");
				MessageDialog.Show(this, Lib.Messages.Message(1091), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				FADEventLog.WriteEventLog(321, string.Join("\r\n", log.ToArray<string>()), "");
				ErrForm ef = new ErrForm(log.ToArray<string>()) { Text = Lib.Messages.Message(1092) };
				ef.Show(this);
			}
			// The batch is dropped whether or not errors occurred, so entries that failed are not
			// kept for another attempt.
			m_editing = new EditingInfo.EditingRoot();
			resetNodeColor();
			Reload();
		}

		/// <summary>
		/// Batch menu items and the Batch Mode check follow m_batchMode, while take-ownership is
		/// available only outside batch mode. Forcing tab 0 here, together with
		/// tabControlMain_Selecting, keeps tab 1 unreachable during batch mode. Khaki marks batch
		/// mode, and node colours are cleared on leaving it.
		/// </summary>
		private void SetBatchMenuState()
		{
			Init_Title();
			menuItemBatchMode.Checked = menuItemBatchClear.Enabled = menuItemBatchOpen.Enabled = menuItemBatchSave.Enabled = menuItemBatchApply.Enabled = m_batchMode;

			buttonTakeOwner.Enabled = !m_batchMode;

			tabControlMain.SelectedIndex = 0;

			BackColor = m_batchMode ? Color.Khaki : SystemColors.Control;
			if (!m_batchMode) { resetNodeColor(); }
		}

		private void tabControlMain_Selecting(object sender, TabControlCancelEventArgs e)
		{
			if (m_batchMode && e.TabPageIndex == 1) { e.Cancel = true; }
		}

		/// <summary>
		/// Alt+Left is marked handled so the key goes no further; F5 refreshes the tree without
		/// marking the key handled.
		/// </summary>
		private void FormMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				switch (e.KeyCode)
				{

					case Keys.Left:
						if (e.Alt)
						{
							GoParentFolder();
							e.Handled = true;
						}
						break;
					case Keys.F5:
						refreshTree();
						break;
				}

			}
			catch (Exception ex)
			{
				FADLog.Error("", ex);
				MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// m_batchMode must be set before SetBatchMenuState, which reads it. Entering batch mode
		/// logs event 210 and leaving it logs 220.
		/// </summary>
		private void radioNormal_CheckedChanged(object sender, System.EventArgs e)
		{
			m_batchMode = !radioNormal.Checked;
			if (m_batchMode) FADEventLog.WriteEventLog(210, "", "");
			else FADEventLog.WriteEventLog(220, "", "");
			SetBatchMenuState();
			Reload();
		}

		/// <summary>
		/// Without a valid licence, the option is forced off and the tree is not rebuilt. With one,
		/// the check is toggled and the tree rebuilt. The resulting state is saved to COLORICON in
		/// both cases.
		/// </summary>
		private void menuItemIconColor_Click(object sender, System.EventArgs e)
		{
			if (!LicenseCheck.CheckLicStatus(this))
			{
				menuItemIconColor.Checked = false;
			}
			else
			{
				menuItemIconColor.Checked = !menuItemIconColor.Checked;
				// Snapshot of the network node texts, taken before ListTreeTop rebuilds the tree;
				// e.g. two network nodes give a two-element UNCParam.
				UNCParam = new string[m_treeNodeMyNetwork.Nodes.Count];
				for (int IX = 0; IX < UNCParam.Length; IX++)
				{
					UNCParam[IX] = m_treeNodeMyNetwork.Nodes[IX].Text;
				}
				ListTreeTop();
				LoadNetworkTree();
			}
			FADConfig.fadConval.COLORICON = menuItemIconColor.Checked;
		}


		/// <summary>
		/// One ToolTip is created lazily and reused. An out-of-range index falls back to an empty
		/// rectangle, so the tip appears at 0,2 in the tab control. The tip closes after 3000 ms.
		/// Errors are only logged, never shown.
		/// </summary>
		private void ShowTabNotice(TabControl tabControl, int nTabIndex, string strText)
		{
			try
			{
				if (m_toolTipTabNotice == null)
				{
					m_toolTipTabNotice = new ToolTip();
				}
				Rectangle rect = (nTabIndex >= 0) && (nTabIndex < tabControl.TabCount) ? tabControl.GetTabRect(nTabIndex) : new Rectangle(0, 0, 0, 0);
				m_toolTipTabNotice.Show(strText, tabControl, rect.Left, rect.Bottom + 2, 3000);
			}
			catch (Exception ex)
			{
				FADLog.Error("ShowTabNotice", ex);
			}
		}

		/// <summary>
		/// While tabShared is the selected tab, the share DACL of the selected folder is loaded
		/// into dgvShare and the folder-permission controls are disabled. For any other tab, the
		/// else branch re-enables them.
		/// </summary>
		private void tabPermmit_Selecting(object sender, TabControlCancelEventArgs e)
		{
			if (tabPermmit.SelectedTab == tabPermmit.TabPages["tabShared"])
			{
				#region 指定機能

				if (tvFolders.SelectedNode == null)
				{
					e.Cancel = true;
					return;
				}

				// Only nodes whose SelectedImageIndex is one of these six values may show share
				// rights; for any other node, selection is cancelled and a tooltip notice is shown
				// under the tab.
				if ((new int[] { 11, 17, 23, 12, 18, 24 }).Where(x => tvFolders.SelectedNode.SelectedImageIndex.Equals(x)).Count() <= 0)
				{
					e.Cancel = true;
					ShowTabNotice(tabPermmit, e.TabPageIndex, Lib.Messages.Message(10615));
					return;
				}

				// A failed licence check cancels the selection, as the checks above do.
				if (!LicenseCheck.CheckLicStatus(this))
				{
					e.Cancel = true;
					return;
				}

				ListShareDacl();

				#endregion 指定機能
			}
			else
			{
				buttonAutholityCommit.Enabled =
				buttonAutholityReload.Enabled =
				buttonAutholityReplaceChild.Enabled =
				checkAreAccessRulesProtected.Enabled = buttonAutholityAdd.Enabled = buttonAutholityDelete.Enabled =
				checkBoxbuttonAutholityDetail.Enabled = true;
				buttonTakeOwner.Enabled = !m_batchMode;
			}
		}

		/// <summary>
		/// Behind the licence check: the selected folder's share permissions in dgvShare, the
		/// folder-permission controls disabled meanwhile.
		/// </summary>
		protected void ListShareDacl()
		{
			buttonAutholityCommit.Enabled =
			buttonAutholityReload.Enabled =
			buttonAutholityReplaceChild.Enabled = buttonTakeOwner.Enabled =
			checkAreAccessRulesProtected.Enabled = buttonAutholityAdd.Enabled = buttonAutholityDelete.Enabled =
			checkBoxbuttonAutholityDetail.Enabled = false;
			// Removes index 0 once per row counted at the start, emptying the grid before it
			// is refilled.
			int nLen = dgvShare.Rows.Count;
			for (int IX = 0; IX < nLen; IX++)
			{
				dgvShare.Rows.RemoveAt(0);
			}

			// On this PC, the share is found by matching its path plus a backslash against the
			// full path, ignoring case. For example, a share whose path is C:\Data matches
			// c:\data\ (off Windows the node path has no trailing separator: /srv/Data matches
			// /srv/Data). If no share matches, shareName stays empty when GetDacl is called. For
			// other hosts, GetSharePath supplies both server and share names.
			string strFullPath = GetFullPathFromTreeNodeFix(tvFolders.SelectedNode.FullPath, true);
			string shareName = "";
			string serverName;
			Lib.ShareAce[] dacl;
			if (NetShares.IsThisPC(strFullPath))
			{
				serverName = AccountDirectory.ThisPCMachineName;
				Hashtable shares = ShareFolder.GetThisPC_Shares();
				foreach (DictionaryEntry entry in shares)
				{
					if ((entry.Value.ToString() + (Path.DirectorySeparatorChar == '/' ? "" : "\\")).ToLower() == strFullPath.ToLower())
					{
						shareName = entry.Key.ToString();
						break;
					}
				}
			}
			else
			{
				Lib.NetShares.SharePath sp = Lib.NetShares.GetSharePath(strFullPath);
				serverName = sp.ServerName;
				shareName = sp.NetName;
			}
			// A null DACL shows a warning and returns early, leaving the grid empty and the
			// permission controls disabled.
			dacl = Lib.NetShares.GetDacl(serverName, shareName);
			if (dacl == null)
			{
				MessageDialog.Show(this, Lib.Messages.Message(1264), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			nLen = 0;
			// nLen is reused as the row index; after clearing, rows are appended from 0, so
			// row nLen is always the one just added.
			foreach (Lib.ShareAce ace in dacl)
			{
				dgvShare.Rows.Add();
				dgvShare.Rows[nLen].Cells[0].Value = ace.Name;
				// An aceType of Allow selects message 311 for the type column; every other type
				// selects message 312.
				if (ace.aceType == AceType.Allow)
				{
					dgvShare.Rows[nLen].Cells[1].Value = Lib.Messages.Message(311);
				}
				else
				{
					dgvShare.Rows[nLen].Cells[1].Value = Lib.Messages.Message(312);
				}
				// Masks are tried widest first, and the first whose bits are all present
				// decides the three checkboxes. For example, rights holding every bit of
				// FullControl set cells 2 to 4 true. Rights matching only ReadAndExecute set only
				// cell 4 true. Rights matching none leave the cells unset.
				if ((int)FileSystemRights.FullControl == ((int)FileSystemRights.FullControl & (int)ace.fileSystemRights))
				{
					dgvShare.Rows[nLen].Cells[2].Value = true;
					dgvShare.Rows[nLen].Cells[3].Value = true;
					dgvShare.Rows[nLen].Cells[4].Value = true;
				}
				else if ((int)FileSystemRights.Modify == ((int)FileSystemRights.Modify & (int)ace.fileSystemRights))
				{
					dgvShare.Rows[nLen].Cells[2].Value = false;
					dgvShare.Rows[nLen].Cells[3].Value = true;
					dgvShare.Rows[nLen].Cells[4].Value = true;
				}
				else if ((int)FileSystemRights.ReadAndExecute == ((int)FileSystemRights.ReadAndExecute & (int)ace.fileSystemRights))
				{
					dgvShare.Rows[nLen].Cells[2].Value = false;
					dgvShare.Rows[nLen].Cells[3].Value = false;
					dgvShare.Rows[nLen].Cells[4].Value = true;
				}
				nLen++;
			}
		}

		/// <summary>
		/// Expansion is lazy only when FETCHDIR is on: a node whose single child is the DMY_DIR
		/// placeholder is filled by ExecutetvFolders. EndUpdate sits in finally, so drawing resumes
		/// even when filling fails.
		/// </summary>
		private void tvFolders_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			if (FADConfig.fadConval.FETCHDIR)
			{
				tvFolders.SelectedNode = e.Node;
				if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Text == DMY_DIR)
				{
					try
					{
						tvFolders.BeginUpdate();
						ExecutetvFolders(e.Node);
					}
					catch (Exception ex)
					{
						FADLog.Error("", ex);
						MessageDialog.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					finally
					{
						tvFolders.EndUpdate();
					}
				}
			}
		}

		/// <summary>
		/// The toggle is saved to FETCHDIR and the tree is rebuilt, with the network node texts
		/// captured first as in menuItemIconColor_Click.
		/// </summary>
		private void menuItemFetchDir_Click(object sender, System.EventArgs e)
		{
			menuItemFetchDir.Checked = !menuItemFetchDir.Checked;
			FADConfig.fadConval.FETCHDIR = menuItemFetchDir.Checked;

			UNCParam = new string[m_treeNodeMyNetwork.Nodes.Count];
			for (int IX = 0; IX < UNCParam.Length; IX++)
			{
				UNCParam[IX] = m_treeNodeMyNetwork.Nodes[IX].Text;
			}
			ListTreeTop();
			LoadNetworkTree();
		}

		private void menuItemOwnerSettingDisplay_Click(object sender, EventArgs e)
		{
			menuItemOwnerSettingDisplay.Checked = !menuItemOwnerSettingDisplay.Checked;
			FADConfig.fadConval.OwnerSettingDisplay = menuItemOwnerSettingDisplay.Checked;
			setVisual_OwnerSettingDisplay();
		}
		/// <summary>
		/// Shows or hides the owner label, value and take-ownership button together according to
		/// OwnerSettingDisplay, then rebuilds the tree.
		/// </summary>
		private void setVisual_OwnerSettingDisplay() {
			if (FADConfig.fadConval.OwnerSettingDisplay)
			{
				buttonTakeOwner.Visible = true;
				lblOwnLabel.Visible = true;
				lblOwner.Visible = true;
			}
			else
			{
				buttonTakeOwner.Visible = false;
				lblOwnLabel.Visible = false;
				lblOwner.Visible = false;
			}

			ListTreeTop();
			LoadNetworkTree();
		}


		/// <summary>
		/// These two toggles only store their state in the configuration; nothing else is refreshed
		/// here.
		/// </summary>
		private void menuItemEventlog_Click(object sender, EventArgs e)
		{
			menuItemEventlog.Checked = (!menuItemEventlog.Checked);
			FADConfig.fadConval.Evnetlog = menuItemEventlog.Checked;
		}

		private void menuItemEventlogText_Click(object sender, EventArgs e)
		{
			menuItemEventlogText.Checked = (!menuItemEventlogText.Checked);
			FADConfig.fadConval.EvnetlogText= menuItemEventlogText.Checked;
		}

		private void checkAreAccessRulesProtected_Click(object sender, EventArgs e)
		{
		}

		private void tvFolders_Leave(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The designer components container is disposed only on an explicit dispose, and base
		/// disposal always follows.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
