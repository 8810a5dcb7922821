/*
 * Handles the main form's menu, button, tab, tree and key events. Most handlers wrap a _Sub call
 * or a short action in try/catch, so an exception is logged and shown instead of escaping the
 * event. The language items set the message manager's LCID, and menuItem_Click_Sub then rebuilds
 * every section and the tree around a save and reload of the network tree. m_batchMode and
 * m_editing are shared by the batch radio, the batch menu items, the tab guard and the take-owner
 * button. The shared-permissions tab reads a share's ACEs and fills dgvShare. The view options
 * each flip a menu check, store it in FADConfig.fadConval and usually rebuild the tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Forms;

using FileAuthorityDesigner;
using FileAuthorityDesigner.EditingInfo.Adaptor;
using FileAuthorityDesigner.MultiPlex.Server;
using Weldaria.Common.Object;
using Weldaria.Win.Class;



namespace FileAuthorityDesigner
{
	/// <summary>
	///		MainForm 的摘要。
	/// </summary>
	public partial class FormMain400_Main : FormMain300_OutputTab
	{
		#region デザイナで生成されたコード

		private void dgvACL_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			try
			{
			dgvACL_CellPainting_Sub(sender, e);
			}
			catch (Exception f)
			{
				// The catch blocks here follow one pattern: log the exception with an empty first
				// argument, then show only its message with a hand icon and the form title as
				// caption. The batch file handlers use an exclamation icon instead.
				TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
				TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void checkBoxOutputAutholity_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
			checkBoxOutputAutholity_CheckedChanged_Sub(sender, e);
			}
			catch (Exception f)
			{
				TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
				TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			
		}

		private void checkBoxOutputFile_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
			checkBoxOutputFile_CheckedChanged_Sub(sender, e);
			}
			catch (Exception f)
			{
				TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
				TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			
		}

		private void checkBoxOutputSize_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
			checkBoxOutputSize_CheckedChanged_Sub(sender, e);
			}
			catch (Exception f)
			{
				TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
				TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			
		}

        private void buttonOutputList_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A missing or invalid licence does not stop the export here. The notice is shown
                // and then OutputList still runs, because nothing returns after it. The literal 10
                // is placed between messages 415 and 416.
                if ( m_checkBoxOutputAutholity.Checked && PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus != PID.PIDCore.LIC_STATUS.VALID )
                {
                    TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(10054) + TorvoLio_MessageManager.Message(10053) + TorvoLio_MessageManager.Message(10055) + System.Environment.NewLine + TorvoLio_MessageManager.Message(415) + 10.ToString() + TorvoLio_MessageManager.Message(416), Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                OutputList();
            }
            catch (Exception f)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
                TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            
        }

        private void buttonOutputCancel_Click(object sender, System.EventArgs e)
        {
            try
            {
                OutputList_Cancel();
            }
            catch (Exception f)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
                TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            
        }

		private void buttonOutputSave_Click(object sender, System.EventArgs e)
		{			
			try
			{
			buttonOutputSave_Click_Sub(sender, e);
			}
			catch (Exception f)
			{
				TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
				TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			
		}

		private void buttonOutputShowWorkbook_Click(object sender, System.EventArgs e)
		{			
			try
			{
			buttonOutputShowWorkbook_Click_Sub(sender, e);
			}
			catch (Exception f)
			{
				TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
				TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			
		}

		private void menuItemDefault_Click(object sender, System.EventArgs e)
		{			
			try
			{
			// Starts from the current culture's LCID cast to the enum, and anything other than
			// JAPANESE falls back to ENGLISH. For example, a German culture ends up with English
			// messages.
			TorvoLio_MessageManager.LCID = (TorvoLio_MessageManager.ENUM_LCID)System.Globalization.CultureInfo.CurrentCulture.LCID;
			if(TorvoLio_MessageManager.LCID != TorvoLio_MessageManager.ENUM_LCID.JAPANESE)
			TorvoLio_MessageManager.LCID =  TorvoLio_MessageManager.ENUM_LCID.ENGLISH;
				menuItem_Click_Sub(sender);
			}
			catch (Exception f)
			{
				TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
				TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			
		}

		private void menuItemJapanese_Click(object sender, System.EventArgs e)
		{			
			try
			{
			TorvoLio_MessageManager.LCID = TorvoLio_MessageManager.ENUM_LCID.JAPANESE;
			menuItem_Click_Sub(sender);
			}
			catch (Exception f)
			{
				TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
				TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			
		}

		private void menuItemEnglish_Click(object sender, System.EventArgs e)
		{			
			try
			{
			TorvoLio_MessageManager.LCID = TorvoLio_MessageManager.ENUM_LCID.ENGLISH;
			menuItem_Click_Sub(sender);
			}
			catch (Exception f)
			{
				TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
				TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			
		}

		/// <summary>
		/// The order matters. The network tree is saved before the language changes and reloaded
		/// only after ListTreeTop relists the top, so the save and load bracket the rebuild of the
		/// title, main, authority and output sections.
		/// </summary>
		private void menuItem_Click_Sub(object sender)
		{			
			SaveNetworkTree();
		
		ChangeCheckedItem(sender);
		// The chosen LCID is stored in the config as an int, and that same int is the key used to
		// look up the culture in FADConVal.dicLang.
		FADConfig.fadConval.LICD = (int)TorvoLio_MessageManager.LCID;
		MultiCommon.CultureControl.SetCulture(FADConVal.dicLang[FADConfig.fadConval.LICD]);
		Init_Title();
		Init_Main();
		Init_Autholity();
		Init_Output();
		
			ListTreeTop();
			LoadNetworkTree();
		}

		/// <summary>
		/// Checks the language items like radio buttons: only the item equal to sender is checked.
		/// A sender that is not among menuItemLanguage's items leaves them all unchecked.
		/// </summary>
		private void ChangeCheckedItem(Object sender)
		{
			foreach ( System.Windows.Forms.MenuItem menuItemCultureInfo in menuItemLanguage.MenuItems )
			{
				if ( menuItemCultureInfo.Equals(sender) ) 
				{ 
					menuItemCultureInfo.Checked = true;
				}
				else
				{
					menuItemCultureInfo.Checked = false;
				}
			}
		}

		private void buttonTakeOwner_Click(object sender, System.EventArgs e)
		{
			try
			{
                // When the licence check returns false the handler returns at once, so ownership
                // is never taken without a licence.
                if (LicenseCheck.CheckLicStatus(this) == false)
                {
                    // no license, nothing to do here anymore
                    return;
                }

			    buttonTakeOwner_Click_Sub(sender, e);		
			}
			catch (Exception f)
			{
				TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
				TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void menuItemPurchaseInfo_Click(object sender, System.EventArgs e)
		{
			// The using block disposes the purchase dialog once its modal ShowDialog returns.
			using (PurchaseDialog form = new PurchaseDialog())
			{
				form.ShowDialog(this);
			}
		}

		private void menuItemBatchClear_Click(object sender, EventArgs e)
		{
			// Discards all queued batch edits by replacing the editing root with an empty one.
			// Node colours are reset before event 230 is logged and the view is reloaded.
			m_editing = new EditingInfo.EditingRoot();
			resetNodeColor();
			FADEventLog.WriteEventLog(230, "", "");
			Reload();
		}

		private void menuItemBatchOpen_Click(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog())
			{
				dialog.Filter = TorvoLio_MessageManager.Message(48);
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						// On success the directory and the file name go into event 240 on separate
						// lines, and every node is recoloured. On failure the error is shown, yet
						// Reload below still runs in both cases.
						m_editing.LoadFile(dialog.FileName);
						FADEventLog.WriteEventLog(240, TorvoLio_MessageManager.Message(1203) + Path.GetDirectoryName(dialog.FileName) + "\r\n" + TorvoLio_MessageManager.Message(1204) + Path.GetFileName(dialog.FileName), "");
						setAllNodeColor();
					}
					catch (Exception g)
					{
						TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", g);
						TorvoLio_Message.Show(this, g.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					Reload();
				}
			}
		}

		private void menuItemBatchSave_Click(object sender, EventArgs e)
		{
			// Refuses to save when nothing is queued, that is when the editing root is null or its
			// root has null or zero children. In that case message 53 is shown before any dialog
			// opens.
			if (m_editing == null || m_editing.Root.Children == null || m_editing.Root.Children.Count == 0)
			{
				TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(53), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			using (var dialog = new SaveFileDialog())
			{
				dialog.Filter = TorvoLio_MessageManager.Message(48);
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						m_editing.SaveFile(dialog.FileName);
						FADEventLog.WriteEventLog(250, TorvoLio_MessageManager.Message(1203) + Path.GetDirectoryName(dialog.FileName) + "\r\n" + TorvoLio_MessageManager.Message(1204) + Path.GetFileName(dialog.FileName), "");
					}
					catch (Exception g)
					{
						TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", g);
						TorvoLio_Message.Show(this, g.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					Reload();
				}
			}
		}

		/// <summary>
		/// Runs the queued edits. BatchExecute reports each line through the callback, which
		/// collects it into log. An empty log counts as success and gives message 1091. Otherwise
		/// the joined lines go to event 321 and a non-modal ErrForm lists them.
		/// </summary>
		private void menuItemBatchApply_Click(object sender, EventArgs e)
		{
			FADEventLog.WriteEventLog(310, "", "");

			var log = new List<string>();
			m_editing.BatchExecute(x => log.Add(x));
			if (log.Count == 0)
			{
				FADEventLog.WriteEventLog(320, "", "");
				TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(1091), Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
			{
				FADEventLog.WriteEventLog(321, string.Join("\r\n", log.ToArray()), "");
				new ErrForm(log.ToArray())
				{
					Text = TorvoLio_MessageManager.Message(1092),
				}.Show((IWin32Window)this);
			}
			// The editing root is replaced whatever the outcome, so queued edits are dropped even
			// when some of them failed.
			m_editing = new EditingInfo.EditingRoot();
			resetNodeColor();
			Reload();
		}

		/// <summary>
		/// Brings the controls in line with m_batchMode. The chained assignments copy it into every
		/// batch item. Example with m_batchMode true: Save and Apply become true, then Open, then
		/// Clear, and finally the BatchMode check becomes true. With it false all of them become
		/// false.
		/// </summary>
		void SetBatchMenuState()
		{
			Init_Title();
			var menuItemBatchApply = this.menuItemBatchApply;
			var menuItemBatchSave = this.menuItemBatchSave;
			var menuItemBatchClear = this.menuItemBatchClear;
			var menuItemBatchOpen = this.menuItemBatchOpen;
			menuItemBatchSave.Enabled = menuItemBatchApply.Enabled = m_batchMode;
			menuItemBatchOpen.Enabled = menuItemBatchSave.Enabled;
			menuItemBatchClear.Enabled = menuItemBatchOpen.Enabled;
			menuItemBatchMode.Checked = menuItemBatchClear.Enabled;

			// In batch mode take-owner is disabled, the first tab is forced and the form
			// background turns Khaki. Leaving batch mode also resets the node colours.
			buttonTakeOwner.Enabled = !m_batchMode;
			tabControlMain.SelectedIndex = 0;
			BackColor = m_batchMode ? Color.Khaki : SystemColors.Control;
			if (!m_batchMode)
				resetNodeColor();
		}

		private void tabControlMain_Selecting(object sender, TabControlCancelEventArgs e)
		{
			// The page at index 1 cannot be selected while batch mode is on.
			if (m_batchMode && e.TabPageIndex == 1)
				e.Cancel = true;
		}

		private void FormMain_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// Alt+Left goes to the parent folder and marks the key handled. F5 refreshes the
				// tree but leaves Handled unset.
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
			catch (Exception f)
			{
				TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
				TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		//batch
		private void radioNormal_CheckedChanged(object sender, EventArgs e)
		{
			// Batch mode is on whenever radioNormal is unchecked. Because CheckedChanged fires on
			// both checking and unchecking, each switch logs event 210 (entering) or 220
			// (leaving).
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
            // Without a licence the option is forced off and the tree is not rebuilt. The final
            // line stores the check into the config in either case.
            if (LicenseCheck.CheckLicStatus(this) == false)
            {
                // no license: mark it as off so the settings are right
                this.menuItemIconColor.Checked = false;
            }
            else
            {
			menuItemIconColor.Checked = !menuItemIconColor.Checked;

			// Records the text of each node under the static m_treeNodeMyNetwork into UNCParam
			// before the tree is relisted and reloaded.
			UNCParam = new string[FormMain200_AuthorityTab.m_treeNodeMyNetwork.Nodes.Count];
            for (int i = 0; i < UNCParam.Length; i++)
            {
                UNCParam[i] = FormMain200_AuthorityTab.m_treeNodeMyNetwork.Nodes[i].Text;
            }

			ListTreeTop();
			LoadNetworkTree();
            }
			FADConfig.fadConval.COLORICON = menuItemIconColor.Checked;
		}

		private void tabPermmit_Selecting(object sender, TabControlCancelEventArgs e)
		{
			// This branch runs when tabPermmit.SelectedTab is the page named tabShared. The change
			// is cancelled if no folder node is selected or if the node's SelectedImageIndex is
			// not in the listed set.
			if (tabPermmit.SelectedTab == tabPermmit.TabPages["tabShared"])
			{
				//共有を選択した場合
				if (tvFolders.SelectedNode == null)
				{
					e.Cancel = true;
					return;
				}
				//親PC、共有の構造がわからず無理やりなので簡略化
				if (new int[] { 11, 17, 23, 12, 18, 24 }.Where(x => tvFolders.SelectedNode.SelectedImageIndex.Equals(x)).Count() <= 0)
				{
					e.Cancel = true;
					return;
				}

                // A licence failure switches back to the first page and returns before any control
                // is disabled.
                if (LicenseCheck.CheckLicStatus(this) == false)
                {
                    tabPermmit.SelectedIndex = 0;
                    return;
                }

                // Disables the authority editing controls while share permissions are shown. The
                // else branch re-enables them, but take-owner only outside batch mode.
                buttonAutholityCommit.Enabled = false;
				buttonAutholityReload.Enabled = false;
				buttonAutholityReplaceChild.Enabled = false;
				buttonTakeOwner.Enabled = false;
				checkAreAccessRulesProtected.Enabled = false;
				buttonAutholityAdd.Enabled = false;
				buttonAutholityDelete.Enabled = false;
				checkBoxbuttonAutholityDetail.Enabled = false;

				TorvoLio_API_Advapi32.STRUCT_ACE[] m_SACL;

				// The row count is captured before the loop, so removing at index 0 that many
				// times empties the grid exactly.
				int intRowIndex_ACL = dgvShare.Rows.Count;
				for (int i = 0; i < intRowIndex_ACL; i++)
				{
					dgvShare.Rows.RemoveAt(0);
				}
				string strTargetDirPath = GetFullPathFromTreeNodeFix(tvFolders.SelectedNode.FullPath, true);
				string strShareName = "";
				STRUCT_strServerName_Original strTargetServerName;
                // For a path on this PC, the server is this machine's short name. The share is the
                // first entry whose path plus a trailing backslash matches the target
                // case-insensitively; for example, share path C:\Data matches target c:\data\. For
                // other paths, the server and share name come from GetNetSharePath.
                if (TorvoLio_API_NetApi32.IsThisPC_FullPath(strTargetDirPath))
				{
					strTargetServerName.value = TorvoLio_Directory.GetThisPC_Machine_ShortName().value;
					foreach (DictionaryEntry de in ShareFolder.GetThisPC_Shares())
					{
						if((de.Value.ToString() + "\\").ToLower() == strTargetDirPath.ToLower())
						{
							strShareName = de.Key.ToString();
							break;
						}
					}
				}
				else
				{
					var strargetShare = TorvoLio_API_NetApi32.GetNetSharePath(strTargetDirPath);
					strTargetServerName = strargetShare.strServerName_Original;
					strShareName = strargetShare.strNetName;
				}
					
				// A null DACL shows message 1264 and returns, which leaves the grid empty and the
				// editing controls disabled.
				m_SACL = TorvoLio_API_NetApi32.NetShareGetInfo_DACL(strTargetServerName, strShareName);				
				if (m_SACL == null)
				{
					TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(1264), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				intRowIndex_ACL = 0;
				// Adds one row per ACE. Column 0 holds the account's long name, and column 1 holds
				// message 311 for access-allowed or 312 otherwise.
				foreach (TorvoLio_API_Advapi32.STRUCT_ACE s_ace in m_SACL)
				{
					TorvoLio_API_Advapi32.STRUCT_ACE s_ace_Copy = s_ace;
					dgvShare.Rows.Add();
					dgvShare.Rows[intRowIndex_ACL].Cells[0].Value = s_ace_Copy.strNTAccount_LongName_Original.value;
					if (s_ace_Copy.aceType == TorvoLio_API_Advapi32.STRUCT_ACE.AceTypeEnum.AccessAllowed)
					{
						dgvShare.Rows[intRowIndex_ACL].Cells[1].Value = TorvoLio_MessageManager.Message(311);
					}
					else
					{
						dgvShare.Rows[intRowIndex_ACL].Cells[1].Value = TorvoLio_MessageManager.Message(312);
					}
					// The masks are tested in order, widest first. Rights containing the first
					// mask tick columns 2 to 4, the second mask ticks 3 and 4, and the third ticks
					// only 4. If no mask is fully contained, columns 2 to 4 are left untouched.
					if ((2032127 & (Int32)s_ace_Copy.fileSystemRights) == 2032127)
					{
						dgvShare.Rows[intRowIndex_ACL].Cells[2].Value = true;
						dgvShare.Rows[intRowIndex_ACL].Cells[3].Value = true;
						dgvShare.Rows[intRowIndex_ACL].Cells[4].Value = true;
					}
					else if ((197055 & (Int32)s_ace_Copy.fileSystemRights) == 197055)
					{
						dgvShare.Rows[intRowIndex_ACL].Cells[2].Value = false;
						dgvShare.Rows[intRowIndex_ACL].Cells[3].Value = true;
						dgvShare.Rows[intRowIndex_ACL].Cells[4].Value = true;
					}
					else if ((131241 & (Int32)s_ace_Copy.fileSystemRights) == 131241)
					{
						dgvShare.Rows[intRowIndex_ACL].Cells[2].Value = false;
						dgvShare.Rows[intRowIndex_ACL].Cells[3].Value = false;
						dgvShare.Rows[intRowIndex_ACL].Cells[4].Value = true;
					}
					intRowIndex_ACL++;
				}
			}
			else
			{
				buttonAutholityCommit.Enabled = true;
				buttonAutholityReload.Enabled = true;
				buttonAutholityReplaceChild.Enabled = true;
				buttonTakeOwner.Enabled = !m_batchMode;
				checkAreAccessRulesProtected.Enabled = true;
				buttonAutholityAdd.Enabled = true;
				buttonAutholityDelete.Enabled = true;
				checkBoxbuttonAutholityDetail.Enabled = true;
			}
		}
		/// <summary>
		/// Loads children only on expand, and only when FETCHDIR is on. The expanding node is
		/// selected, and ExecutetvFolders runs only if the node's sole child is the DMY_DIR
		/// placeholder. EndUpdate sits in finally, so tree painting resumes even if loading throws.
		/// </summary>
		private void tvFolders_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			//delay load
			if(FADConfig.fadConval.FETCHDIR)
            {
				tvFolders.SelectedNode = e.Node;
				if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Text == DMY_DIR)
				{
					try
					{
						tvFolders.BeginUpdate();
						ExecutetvFolders(e.Node);
					}
					catch (Exception f)
					{
						TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", f);
						TorvoLio_Message.Show(this, f.Message.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					finally
					{
						tvFolders.EndUpdate();
					}
				}
			}            
		}

		private void menuItemFetchDir_Click(object sender, EventArgs e)
		{
			// Flips FETCHDIR, records the network node texts into UNCParam, then rebuilds the tree
			// so the new loading mode applies.
			menuItemFetchDir.Checked = !menuItemFetchDir.Checked;
			FADConfig.fadConval.FETCHDIR = menuItemFetchDir.Checked;
			UNCParam = new string[FormMain200_AuthorityTab.m_treeNodeMyNetwork.Nodes.Count];
			for (int i = 0; i < UNCParam.Length; i++)
			{
				UNCParam[i] = FormMain200_AuthorityTab.m_treeNodeMyNetwork.Nodes[i].Text;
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
		/// Shows or hides the take-owner button and both owner labels together according to the
		/// config flag, then rebuilds the tree.
		/// </summary>
		private void setVisual_OwnerSettingDisplay()
		{
			if(FADConfig.fadConval.OwnerSettingDisplay)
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

		private void menuItemEventlog_Click(object sender, EventArgs e)
		{
			// The event-log options only flip the check and store it in the config. Nothing else
			// is refreshed.
			menuItemEventlog.Checked = !menuItemEventlog.Checked;
			FADConfig.fadConval.Evnetlog = menuItemEventlog.Checked;
		}

		private void menuItemEventlogText_Click(object sender, EventArgs e)
		{
			menuItemEventlogText.Checked = !menuItemEventlogText.Checked;
			FADConfig.fadConval.EvnetlogText = menuItemEventlogText.Checked;
		}
		private void checkAreAccessRulesProtected_Click(object sender, EventArgs e)
		{

		}

        private void tvFolders_Leave(object sender, EventArgs e)
        {

        }

		/// <summary>
		/// 使用されているリソースに後処理を実行します。 
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container components are disposed only on an explicit dispose (disposing true).
			// base.Dispose runs in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
	}
}
