/*
 * Handles the main window's menu commands and the events of the folder tree, file list and ACL
 * grid for a form that views and edits folder access rules. Licence state comes only from whether
 * a file named lic exists in the application base directory: setLicenseMenu turns that into the
 * global licence values and the menu text, and the register/delete handler calls it again, then
 * Init_Title, after every change. A tree selection goes through ExecutetvFolders, which picks how
 * to fill the tree from the node's kind; the m_Skip_ExecutetvFolders flag can suppress this. A
 * file-list selection loads that item's ACL into the grid unless m_IsRefreshingFileList is set.
 * Most grid and button handlers just call a matching _Sub method inside one pattern: log the
 * exception with the shared short-error logger and show its message in a box, so the exception
 * goes no further.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.DirectoryServices;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Security.AccessControl;             //FileSystemSecurityを使用。指定フォルダのセキュリティ/ACLを扱ったりするために必要。


using SpreadsheetGear;
using Weldaria.Common.Object;
using Weldaria.Common.Common001;
using Weldaria.Win.Class;


namespace FileAuthorityDesigner
{
    public partial class FormMain400_Main : FormMain300_OutputTab
    {
        ///<summary>
        ///画面メニュー - ■ライセンスキー登録
        ///</summary>
        private void setLicenseMenu()
        {

            // The status depends only on whether the lic file exists, not on what it contains. The
            // check runs again on every call, so it picks up the deletion done in the click
            // handler below.
            if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lic")))
            {
                // Only the status changes here. VersionCode keeps its current value, while the
                // else branch also forces it to FREE.
                PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus = PID.PIDCore.LIC_STATUS.VALID;

                menuItemRegisterLicenceKey.Text = TorvoLio_MessageManager.Message(51);
            }
            else
            {
                // The same menu item swaps between two message texts, so it acts as the register
                // command when no key file exists and as the delete command when one does.
                menuItemRegisterLicenceKey.Text = TorvoLio_MessageManager.Message(17);
                PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus = PID.PIDCore.LIC_STATUS.Empty;
                PID.PIDCore.GlobalPIDValues.pidValues.VersionCode = PID.PIDCore.LIC_VERSION.FREE;
            }
        }


        ///<summary>
        ///画面メニュー - ■ライセンスキー登録
        ///</summary>
        private void menuItemRegisterLicenceKey_Click(object sender, EventArgs e)
        {
            // An exception from deleting the file or from the dialog is logged and shown here. If
            // it happens before setLicenseMenu runs, the menu text and status keep their old
            // values.
            try
            {

                // When the status is VALID the item only offers deletion, after an OK/Cancel
                // prompt. Cancel leaves both the file and the status as they are.
                if (PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus == PID.PIDCore.LIC_STATUS.VALID)
                {
                    //有効であれば、削除のみ出来る事を通知する
                    if (TorvoLio_Message.Show(this, TorvoLio_MessageManager.Message(10019), Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        // File.Delete does not throw when the file is already gone, so a key file
                        // removed outside the program still leads to the reset below.
                        File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lic"));
                        // Re-reading after the delete sets the status to Empty and the version to
                        // FREE and restores the register text. Init_Title then rebuilds the window
                        // title from that state.
                        setLicenseMenu();

                        this.Init_Title();
                    }
                }
                else
                {
                    // The dialog's DialogResult is ignored. Success is judged only by
                    // setLicenseMenu checking the lic file again after the dialog closes.
                    PIDWin_RegFormFAD1 pisRegFormFAD1 = new PIDWin_RegFormFAD1();
                    pisRegFormFAD1.ShowDialog();

                    setLicenseMenu();

                    this.Init_Title();
                }


            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



        ///<summary>
        ///画面メニュー - LDAPサーバー設定用パスワードの登録
        ///</summary>
        private void menuItemRegisterLDAPPassword_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the password dialog closes, and nothing here reads its
            // result. Failures are not caught in this handler.
            LDAP_Password LDAP_Password = new LDAP_Password();
            LDAP_Password.ShowDialog();
        }



        //-------------------------------------------------------------------------------------
        //■メニュー - 処理(98Test)
        //-------------------------------------------------------------------------------------
        private void menuTest_Click(object sender, EventArgs e)
        {
           
        }


        //-------------------------------------------------------------------------------------
        ///<summary>
        ///メニュー - 処理 - 更新
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void menuItemRefresh_Click(object sender, EventArgs e)
        {
            // This handler has no try/catch of its own, so an exception from refreshTree is not
            // logged or shown here, unlike the handlers around it.
            refreshTree();
        }




        //-------------------------------------------------------------------------------------
        ///<summary>
        ///メニュー - 処理 - ネットワークの接続
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void menuItemConnect_Click(object sender, EventArgs e)
        {

            try
            {
                // The connect work is done by ListTreeTop_NetworkConnect. A failure is logged and
                // shown, and the form stays as it was.
                ListTreeTop_NetworkConnect();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        //-------------------------------------------------------------------------------------
        ///<summary>
        ///メニュー - 処理 - ネットワークの切断
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void menuItemDisconnect_Click(object sender, EventArgs e)
        {

            try
            {
                // Same pattern as connect: ListTreeTop_NetworkDisconnect does the work, and any
                // exception is logged and shown instead of being passed on.
                ListTreeTop_NetworkDisconnect();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        //-------------------------------------------------------------------------------------
        ///<summary>
        ///メニュー - ヘルプ - バージョン情報
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void menuItemVersionInfomation_Click(object sender, EventArgs e)
        {
            try
            {
                // The using block disposes the version dialog once it closes, because a form shown
                // with ShowDialog is not disposed automatically when it closes.
                using (VersionInfomation VersionInfomation = new VersionInfomation())
                {
                    VersionInfomation.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        //-------------------------------------------------------------------------------------
        ///<summary>
        ///画面メニュー - テキスト - ReadMe.txt
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void menuItemReadMe_Click(object sender, EventArgs e)
        {
            try
            {
                // This is the fallback name, kept only when the current LCID matches none of the
                // three cases below.
                string message = "readme.txt";


                // For example, with the JAPANESE LCID the name becomes ReadMe_ja.txt. ENGLISH and
                // DEFAULT both map to ReadMe_en.txt.
                switch (TorvoLio_MessageManager.LCID)
                {
                    case (int)TorvoLio_MessageManager.ENUM_LCIDAPP.ENGLISH:
                        message = "ReadMe_en.txt";
                        break;
                    case (int)TorvoLio_MessageManager.ENUM_LCIDAPP.JAPANESE:
                        message = "ReadMe_ja.txt";
                        break;
                    case (int)TorvoLio_MessageManager.ENUM_LCIDAPP.DEFAULT:
                        message = "ReadMe_en.txt";
                        break;
                }



                // Only the bare file name is passed to the helper. Any error it raises is logged
                // below under the fixed label ReadMe.txt, whichever language variant was chosen.
                TorvoLio_MISC.StartProcessOnExecutableDirectoryPath(this, message);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("ReadMe.txt", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



        //-------------------------------------------------------------------------------------
        ///<summary>
        ///画面メニュー - テキスト - マニュアル
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void menuItemManual_Click(object sender, EventArgs e)
        {
            try
            {
                // The address comes from the strTargetURLManual property and the caption from
                // message 33. The log label Manual.pdf is fixed text.
                TorvoLio_WebSite.GotoWebSite_String(this, TorvoLio_MessageManager.Message(33), strTargetURLManual);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("Manual.pdf", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        //-------------------------------------------------------------------------------------
        ///<summary>
        ///画面メニュー - テキスト - ソフトウエア使用許諾契約書
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void menuItemSoftwareLicenseAgreement_Click(object sender, EventArgs e)
        {
            try
            {
                // The address comes from the strTargetURLSoftwareLicenseAgreement property below,
                // and the caption from message 34.
                TorvoLio_WebSite.GotoWebSite_String(this, TorvoLio_MessageManager.Message(34), strTargetURLSoftwareLicenseAgreement);  
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// This read-only property fetches the licence agreement address from the message table on
        /// every access. Nothing is cached.
        /// </summary>
        private string strTargetURLSoftwareLicenseAgreement
        {
            get
            {
                return TorvoLio_MessageManager.Message(10357);

            }
        }
      

        //-------------------------------------------------------------------------------------
        ///<summary>
        ///メニュー - 出力 - ユーザーリストの出力
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void menuItemUserListOutput_Click(object sender, EventArgs e)
        {        
            try
            {
                // A new UserList form is built on each click. Init_SpreadGear is called before
                // ShowDialog, so its setup is finished before the dialog opens.
                UserList UserList = new UserList();
                UserList.Init_SpreadGear();

                // CenterParent works here because the owner form is passed to ShowDialog on the
                // next line.
                UserList.StartPosition = FormStartPosition.CenterParent;
                UserList.ShowDialog(this);
                // Dispose is called explicitly because a form shown with ShowDialog is not
                // disposed when it closes.
                UserList.Dispose();
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                // Unlike the other handlers, this one shows failures with a warning icon and only
                // the exception message.
                TorvoLio_Message.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }




        //-------------------------------------------------------------------------------------
        ///<summary>
        ///フォルダツリー(tvFolders)画面表示
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void tvFolders_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {

            // BeforeSelect lets this handler veto a selection. Every catch below sets e.Cancel, so
            // a node that failed to load never becomes the selected node.
            try
            {
                ExecutetvFolders(e.Node);
            }
            catch (IOException ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);


                // Cancelling keeps the previous node selected, so the tree and the panes stay in
                // step with the last node that loaded successfully.
                e.Cancel = true;
            }
            catch (UnauthorizedAccessException ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

                e.Cancel = true;
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

                e.Cancel = true;
            }
            finally
            {
                // The cursor is reset here on every outcome, including cancelled selections, after
                // ExecutetvFolders has already reset it in its own finally.
                Cursor = Cursors.Default;
            }
        }


        private void tvFolders_DoubleClick(object sender, EventArgs e)
        {         

            try
            {
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }



        /// <summary>
        /// フォルダツリー(tvFolders)画面表示
        /// </summary>
        /// <param name="treeNodeCurrent"></param>
        private void ExecutetvFolders(TreeNode treeNodeCurrent)
        {
            try
            {
                // While the skip flag is true the method returns before touching the cursor, tab
                // or owner label, so selection changes made during that time fill nothing. The
                // finally below still runs.
                if (m_Skip_ExecutetvFolders == true)
                {
                    return;
                }

                Cursor = Cursors.WaitCursor;


                // Each load switches the permissions tab back to its first page and clears the
                // owner label before the new node's contents arrive.
                tabPermmit.SelectedIndex = 0;
                lblOwner.Text = "";


                // The domain-servers check runs before the image-index switch, so such a node is
                // always handled there, whatever its image index.
                if (IsDomainServersNode(treeNodeCurrent) == true)
                {
                    ListTreeTop_DomainServers();

                }
                else
                {

                    // The node's SelectedImageIndex alone decides how it is loaded. The case
                    // comments give the meaning of each index.
                    switch (treeNodeCurrent.SelectedImageIndex)
                    {
                        //マイコンピューター
                        case 0:
                            ListTreeTop_MyComputer();

                            break;


                        //ネットワーク
                        case 6:
                            ListTreeTop_MyNetwork();
                            break;


                        //ネットワークコンピューター
                        case 7:
                        // Indices 7 and 8 share one path, which passes the node itself to
                        // ThreadListTreeTop_MyNetworkComputer.
                        case 8:

                            ThreadListTreeTop_MyNetworkComputer(treeNodeCurrent);

                            break;

                        default:

                            // Any other image index falls through to ListTree, which works on the
                            // selected node itself.
                            ListTree(treeNodeCurrent);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                // The exception is logged here and then thrown again. Callers such as
                // tvFolders_BeforeSelect log it a second time, show it and cancel the selection.
                throw ex;
            }
            finally
            {
                // This finally also runs after the early return for the skip flag, so the cursor
                // always ends as Default.
                Cursor = Cursors.Default;
            }
        }

        //-------------------------------------------------------------------------------------
        //■TreeView処理
        //-------------------------------------------------------------------------------------

        /// <summary>
        /// 以下のチェックを行い、TreeView内のEnterを押下すると、TreeViewの開閉が動作しない点を出来る限り抑止する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvFolders_Enter(object sender, EventArgs e)
        {
            try
            {
                // ツリー上を選択していない場合
                if (this.m_tvFolders.SelectedNode == null)
                {
                    // With no selected node there is nothing to reload, so entering the tree does
                    // nothing.
                    return;
                }


                // BeginUpdate stops the tree from repainting while the selected node reloads.
                // EndUpdate in the finally block resumes painting even if the load throws.
                tvFolders.BeginUpdate();


                // The authority folder path box is cleared before the reload, so it does not keep
                // showing the previous path if the reload fails.
                this.m_textBoxAutholityFolderPath.Text = "";

                // This runs the same loading as a selection, so entering the tree refreshes the
                // node that is already selected.
                ExecutetvFolders(this.m_tvFolders.SelectedNode);

            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                tvFolders.EndUpdate();
            }
        }


        #region ListView

        private void lvFiles_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                // While the file list is being refreshed, selection events are ignored, so no ACL
                // load starts in the middle of that refresh.
                if (m_IsRefreshingFileList == true)
                {
                    return;
                }


                // ItemSelectionChanged also fires when an item is deselected. Only the newly
                // selected item loads its ACL.
                if (e.IsSelected == true)
                {

                    // a) ディレクトリ, b) 書き込み・実行権限がもたれたファイル, それ以外はNG
                    // 意味が薄いが、あらかじめIndexを用意して現在値とのAny比較してみた
                    try
                    {
                        // The path is the tree node's FullPath, a backslash, and the item text.
                        // The flag is true when the item's ImageIndex is in the listed array: an
                        // item with ImageIndex 3 gives true, and one with ImageIndex 1 gives
                        // false. Both values go to GetFullPathFromTreeNodeFix, and its result goes
                        // to dgv_ListDGVAuthority.
                        dgv_ListDGVAuthority(GetFullPathFromTreeNodeFix(tvFolders.SelectedNode.FullPath + "\\" + e.Item.Text, new int[] { 0, 2, 3, 4, 5, 6, 7, 8, 9 }.Where(x => e.Item.ImageIndex.Equals(x)).Count() > 0));
                    }
                    catch (Exception ex)
                    {
                        // This catch handles every exception from building the path and loading
                        // the ACL, and it shows ex.ToString(), which includes the stack trace.
                        TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                        TorvoLio_Message.Show(this, ex.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (IOException ex)
            {
                // The outer catches replace IO and access errors with fixed English text, and the
                // log gets the same text along with the exception.
                string message = "Drive not ready or directory does not exist.";
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(message, ex);
                TorvoLio_Message.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (UnauthorizedAccessException ex)
            {
                string message = "Drive or directory access denided.";
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort(message, ex);
                TorvoLio_Message.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
#endregion ListView




        //-------------------------------------------------------------------------------------
        ///<summary>
        /// フォルダ選択ダブルクリック時の処理
        /// 処理を以下に移す。
        /// lvFiles_Enter_Sub(object sender)
        /// </summary>
        //-------------------------------------------------------------------------------------
        private void lvFiles_MouseDoubleClick(object sender, MouseEventArgs e)
        {

            try
            {
                // Double-click and Enter both go through lvFiles_Enter_Sub, so opening an item
                // works the same way by mouse or keyboard.
                lvFiles_Enter_Sub(sender);

            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



        //-------------------------------------------------------------------------------------
        ///<summary>
        /// Enter 押下時の処理。
        /// lvFiles_Enter_Sub(object sender)
        /// </summary>
        //-------------------------------------------------------------------------------------
        private void lvFiles_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter is handled. Other keys are left to the ListView's normal handling.
                if (e.KeyCode == Keys.Enter)
                {
                    lvFiles_Enter_Sub(sender);
                }
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



        /// <summary>
        /// カレントセル変更時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvACL_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                // From here on, each grid handler only wraps a _Sub method with a matching name.
                // The work happens there, and the wrapper just logs and shows any exception.
                dgvACL_CurrentCellChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


    

        /// <summary>
        /// カレントセルの編集状態変更時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvACL_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                // Dirty-state changes go through their own _Sub method, separate from the
                // value-changed handler below.
                dgvACL_CurrentCellDirtyStateChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

       

        //-------------------------------------------------------------------------------------
        ///<summary>
        ///クリック時の処理
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void dgvACL_Click(object sender, EventArgs e)
        {
            try
            {
                // Click and KeyUp have separate _Sub methods, so each input path must be changed
                // in its own method.
                dgvACL_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        



        //-------------------------------------------------------------------------------------
        ///<summary>
        ///キーを離した際の処理
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void dgvACL_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                dgvACL_KeyUp_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        //-------------------------------------------------------------------------------------
        ///<summary>
        /// セルのダブルクリック時の処理
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void dgvACL_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Double-click and content-click events carry the cell position in
                // DataGridViewCellEventArgs, and it is passed on unchanged.
                dgvACL_CellDoubleClick_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //-------------------------------------------------------------------------------------
        ///<summary>
        ///セル内のコンテンツのクリック時の処理
        ///</summary>
        //-------------------------------------------------------------------------------------  	
        private void dgvACL_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                dgvACL_CellContentClick_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        //-------------------------------------------------------------------------------------
        ///<summary>
        ///セルに入った際の処理
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void dgvACL_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Cell entry is passed on with its event arguments. Any error is shown but does
                // not stop focus from moving.
                dgvACL_CellEnter_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


     


        /// <summary>
        /// DataGridView内でセル値が変更された際に、挿入/削除を自動判断し右ペイン(ACL Groups Users)へ反映する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvACL_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // The insert-or-delete decision for the right pane is made in
                // dgvACL_CellValueChanged_Sub. This wrapper only reports failures.
                dgvACL_CellValueChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }




        /// <summary>
        /// 現在のフォルダセキュリティ/ACLを再読込し、ImportAccessRuleしている場合には、ユーザが指定した以外の値は元に戻す
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkAreAccessRulesProtected_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Reloading the security settings and restoring values the user did not choose
                // happens in the _Sub method. This handler only logs and shows errors.
                checkAreAccessRulesProtected_CheckedChanged_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        //-------------------------------------------------------------------------------------
        ///<summary>
        ///セキュリティボタンクリック
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void buttonAutholityCommit_Click(object sender, EventArgs e)
        {
            try
            {
                // The licence check runs before any commit, so without a valid licence
                // buttonAutholityCommit_Click_Sub is never reached. The reload, add, delete and
                // replace buttons below do not check the licence here.
                if (LicenseCheck.CheckLicStatus(this) == false)
                {
                    return; //ライセンスキーが有効でなければ、何もせずリターン
                }

                buttonAutholityCommit_Click_Sub(sender, e);

            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }




        //-------------------------------------------------------------------------------------
        ///<summary>
        /// 最新の情報に更新
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void buttonAutholityReload_Click(object sender, EventArgs e)
        {
            try
            {
                // Reload has no licence check, so the current security settings can be read again
                // at any time.
                buttonAutholityReload_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }




        //-------------------------------------------------------------------------------------
        ///<summary>
        ///新規追加
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void buttonAutholityAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // Adding an entry has no licence check here. Only the commit step above is gated.
                buttonAutholityAdd_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



        //-------------------------------------------------------------------------------------
        ///<summary>
        ///削除
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void buttonAutholityDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // Deleting an entry is passed to buttonAutholityDelete_Click_Sub with no licence
                // check here.
                buttonAutholityDelete_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        //-------------------------------------------------------------------------------------
        ///<summary>
        ///サブフォルダ及びファイルのアクセス許可エントリの置き換え
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void buttonAutholityReplaceChild_Click(object sender, EventArgs e)
        {
            try
            {
                // The replace-child button calls buttonAutholityReplace_Click_Sub, whose name does
                // not carry the Child suffix.
                buttonAutholityReplace_Click_Sub(sender, e);
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }







        //-------------------------------------------------------------------------------------
        ///<summary>
        ///dgvAclBasicの表示の切り替え
        ///</summary>
        //-------------------------------------------------------------------------------------
        private void checkBoxbuttonAutholityDetail_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // DisplayDetail takes no arguments, so it must read the check box state itself to
                // switch the dgvAclBasic display.
                DisplayDetail();
                
            }
            catch (Exception ex)
            {
                TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("", ex);
                TorvoLio_Message.Show(this, ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            
        }


    }
}
