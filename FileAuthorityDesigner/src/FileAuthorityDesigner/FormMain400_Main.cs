/*
 * Sets up the main window's menus and start-up state, and handles the diagnostic logging commands.
 * SetMenu assigns every menu caption from Messages and applies licence-dependent choices. The
 * first time it runs, it also adds the review and maintenance tool entries and a logging submenu
 * under the Tool menu; later calls only refresh their captions and check marks. FormMain_Load
 * restores grid column widths, splitter positions, window bounds and UNC paths from
 * FADConfig.fadConval. FormMain_Shown then fills the computer and network trees. The logging
 * handlers flip settings in FADConfig or FADLog, mirror them in menu check marks and the title
 * bar, and can bundle logs into a support ZIP together with a text summary of the environment.
 */
using FileAuthorityDesigner.ExcelApply;
using FileAuthorityDesigner.FileHash;
using FileAuthorityDesigner.History;
using FileAuthorityDesigner.PasswordCheck;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using FileAuthorityDesigner.StartCommand;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// メイン
    /// </summary>
    public partial class FormMain400_Main : FormMain300_OutputTab, ICommandHost
    {
        #region function
        /// <summary>
        /// メニュー表示テキストの設定
        /// </summary>
        private void SetMenu()
        {
            //
            // File
            //
            radioNormal.Text = Messages.Message(49);
            // Captions for the two radio buttons come from the message table like every other
            // label in this method.
            radioBatch.Text = Messages.Message(50);

            LayoutAddressBar();

            menuItemFile.Text = Messages.Message(12);
            menuItemClose.Text = Messages.Message(13);

            menuBatch.Text = Messages.Message(FADDefine.MESSAGE_0000000041_Menu_Batch_Execute);
            menuItemBatchClear.Text = Messages.Message(FADDefine.MESSAGE_0000000043_Menu_Batch_Clear);
            menuItemBatchOpen.Text = Messages.Message(FADDefine.MESSAGE_0000000044_Menu_Batch_OpenXML);
            menuItemBatchSave.Text = Messages.Message(FADDefine.MESSAGE_0000000045_Menu_Batch_SaveXML);
            menuItemBatchApply.Text = Messages.Message(FADDefine.MESSAGE_0000000046_Menu_Batch_Apply);

            //
            // View
            //
            menuItemView.Text = Messages.Message(14);
            menuItemRefresh.Text = Messages.Message(15);

            //
            // Licence
            //
            menuItemLicence.Text = Messages.Message(16);
            // A valid licence turns this entry into a change-licence command; in any other status
            // it keeps the register caption.
            if (PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus == PID.PIDCore.LIC_STATUS.VALID)
            {
                menuItemRegisterLicenceKey.Text = Messages.Message(51);   // ライセンス情報変更
            }
            else
            {
                menuItemRegisterLicenceKey.Text = Messages.Message(17);
            }
            //
            // Network
            //
            menuItemNetwork.Text = Messages.Message(18);
            menuItemConnect.Text = Messages.Message(19);
            menuItemDisconnect.Text = Messages.Message(20);

            menuItemUserList.Text = Messages.Message(21);
            menuItemUserListOutput.Text = Messages.Message(22);

            //
            // Help
            //
            menuItemHelp.Text = Messages.Message(23);
            menuItemVersionInfomation.Text = Messages.Message(24);
            menuItemReadMe.Text = Messages.Message(25);
            menuItemReadMe.Visible = false;
            menuItemManual.Text = Messages.Message(26);
            menuItemSoftwareLicenseAgreement.Text = Messages.Message(27);
            menuItemSoftwareLicenseAgreement.Visible = false;
            menuItemPurchaseInfo.Text = Messages.Message(37);
            // For any version code other than UNUSED, the purchase entry is removed from the Help
            // menu unless the licence is time limited. With UNUSED it stays and is enabled.
            if (PID.PIDCore.GlobalPIDValues.pidValues.VersionCode != PID.PIDCore.PIDVersion.UNUSED)
            {
                // TRIAL以外は無効
                if (!PID.PIDCore.GlobalPIDValues.pidValues.IsWithTimeLimit())
                {
                    menuItemPurchaseInfo.Enabled = false;
                    // Removal only detaches the item from the Help menu, so a second call finds
                    // nothing to remove and does no harm.
                    menuItemHelp.MenuItems.Remove(menuItemPurchaseInfo);
                }
            }
            else
            {
                menuItemPurchaseInfo.Enabled = true;
            }
            //
            // Tool
            //
            menuItemTool.Text = Messages.Message(28);
            menuItemLanguage.Text = Messages.Message(29);
            menuItemJapanese.Text = Messages.Message(30);
            menuItemEnglish.Text = Messages.Message(31);
            menuItemDefault.Text = Messages.Message(35);
            //
            // Tree
            //
            MYCOMPUTER = Messages.Message(101);
            // These fields hold the labels for the tree's root nodes, so they take the current
            // language each time the menus are set.
            MYNETWORK = Messages.Message(102);
            // SEARCH
            SEARCHACCOUNT = Messages.Message(1017);

            //
            // ExtendedTool
            //
            // IconColor
            menuItemIconColor.Text = Messages.Message(54);
            // With version code UNUSED, coloured icons are forced off in both the menu and the
            // saved setting, whatever was stored before.
            if (PID.PIDCore.GlobalPIDValues.pidValues.VersionCode == PID.PIDCore.PIDVersion.UNUSED)
            {
                menuItemIconColor.Checked = false;
                FADConfig.fadConval.COLORICON = false;
            }
            else
            {
                menuItemIconColor.Checked = FADConfig.fadConval.COLORICON;
            }
            // FetchDir
            menuItemFetchDir.Text = Messages.Message(55);
            menuItemFetchDir.Checked = FADConfig.fadConval.FETCHDIR;
            // owner setting display
            menuItemOwnerSettingDisplay.Text = Messages.Message(56);
            menuItemOwnerSettingDisplay.Checked = FADConfig.fadConval.OwnerSettingDisplay;
            // Applies the owner-setting display choice to the screen straight after its check mark
            // is set from the config.
            setVisual_OwnerSettingDisplay();
            // eventlog
            menuItemEventlog.Text = Messages.Message(57);
            menuItemEventlog.Checked = FADConfig.fadConval.Evnetlog;
            menuItemEventlogText.Text = Messages.Message(58);
            menuItemEventlogText.Checked = FADConfig.fadConval.EvnetlogText;
            // LDAP Password
            menuItemLDAPPassword.Text = Messages.Message(FADDefine.MESSAGE_0000000059_Menu_LDAP_Password);
            menuItemRegisterLDAPPassword.Text = Messages.Message(FADDefine.MESSAGE_0000000060_Menu_LDAP_Password_Register);


            // ------------------- 2026/01 ---------------------------
            // 認可レビュー・運用Tool群 メニュー入口（「ツール」配下に集約）
            //   現場導線： ①前回から何が動いたか(監査ログ差分) ②実効アクセス確認 ③孤立SID棚卸し
            // ------------------- 2026/01 ---------------------------
            if (m_menuItemAuditDiff == null)
            {
                // The null check on m_menuItemAuditDiff makes this block run once. Repeated
                // SetMenu calls skip it and only reset the captions below, so no separator or item
                // is added twice.
                menuItemTool.MenuItems.Add("-");

                m_menuItemAuditDiff = new MenuItem();
                // The first four entries go to named handlers further down. The rest use inline
                // delegates that open a modal dialog owned by this form and dispose it once it
                // closes.
                m_menuItemAuditDiff.Click += new System.EventHandler(menuItemAuditDiff_Click);
                menuItemTool.MenuItems.Add(m_menuItemAuditDiff);

                m_menuItemEffectiveAccess = new MenuItem();
                m_menuItemEffectiveAccess.Click += new System.EventHandler(menuItemEffectiveAccess_Click);
                menuItemTool.MenuItems.Add(m_menuItemEffectiveAccess);

                m_menuItemOrphanSid = new MenuItem();
                m_menuItemOrphanSid.Click += new System.EventHandler(menuItemOrphanSid_Click);
                menuItemTool.MenuItems.Add(m_menuItemOrphanSid);

                m_menuItemUnusedAccount = new MenuItem();
                m_menuItemUnusedAccount.Click += new System.EventHandler(menuItemUnusedAccount_Click);
                menuItemTool.MenuItems.Add(m_menuItemUnusedAccount);

                m_menuItemRiskCheck = new MenuItem();
                m_menuItemRiskCheck.Click += delegate {
                    using (RiskCheckForm f = new RiskCheckForm()) { f.ShowDialog(this); }
                };
                menuItemTool.MenuItems.Add(m_menuItemRiskCheck);

                m_menuItemDiskUsage = new MenuItem();
                m_menuItemDiskUsage.Click += delegate {
                    using (FileAuthorityDesigner.DiskUsage.DiskUsageForm f = new FileAuthorityDesigner.DiskUsage.DiskUsageForm()) { f.ShowDialog(this); }
                };
                menuItemTool.MenuItems.Add(m_menuItemDiskUsage);

                m_menuItemPasswordFiles = new MenuItem();
                m_menuItemPasswordFiles.Click += delegate {
                    using (FileAuthorityDesigner.PasswordCheck.PasswordFilesForm f = new FileAuthorityDesigner.PasswordCheck.PasswordFilesForm()) { f.ShowDialog(this); }
                };
                menuItemTool.MenuItems.Add(m_menuItemPasswordFiles);

                m_menuItemFileHash = new MenuItem();
                m_menuItemFileHash.Click += delegate {
                    using (FileAuthorityDesigner.FileHash.FileHashForm f = new FileAuthorityDesigner.FileHash.FileHashForm()) { f.ShowDialog(this); }
                };
                menuItemTool.MenuItems.Add(m_menuItemFileHash);

                m_menuItemExcelApply = new MenuItem();
                m_menuItemExcelApply.Click += delegate {
                    using (FileAuthorityDesigner.ExcelApply.ExcelApplyForm f = new FileAuthorityDesigner.ExcelApply.ExcelApplyForm()) { f.ShowDialog(this); }
                };
                menuItemTool.MenuItems.Add(m_menuItemExcelApply);

                m_menuItemMigration = new MenuItem();
                m_menuItemMigration.Click += delegate {
                    // The migration entry opens the same ExcelApplyForm as the entry above, built
                    // with the constructor argument true.
                    using (FileAuthorityDesigner.ExcelApply.ExcelApplyForm f = new FileAuthorityDesigner.ExcelApply.ExcelApplyForm(true)) { f.ShowDialog(this); }
                };
                menuItemTool.MenuItems.Add(m_menuItemMigration);

                m_menuItemChangeHistory = new MenuItem();
                m_menuItemChangeHistory.Click += delegate {
                    using (FileAuthorityDesigner.History.ChangeHistoryForm f = new FileAuthorityDesigner.History.ChangeHistoryForm()) { f.ShowDialog(this); }
                };
                menuItemTool.MenuItems.Add(m_menuItemChangeHistory);

                m_menuItemOutputHistory = new MenuItem();
                m_menuItemOutputHistory.Click += delegate {
                    // The delegate reads the output folder text box when the item is clicked, not
                    // when the menu is built, so the dialog gets whatever path is shown at that
                    // moment.
                    using (FileAuthorityDesigner.History.OutputHistoryForm f = new FileAuthorityDesigner.History.OutputHistoryForm(m_textBoxOutputFolderPath.Text)) { f.ShowDialog(this); }
                };
                menuItemTool.MenuItems.Add(m_menuItemOutputHistory);
            }
            // Captions are set outside the creation block so they follow the current language on
            // every call. The entries that open a dialog get a trailing ellipsis.
            m_menuItemAuditDiff.Text = Messages.Message(10153);
            m_menuItemEffectiveAccess.Text = Messages.Message(10170);
            m_menuItemOrphanSid.Text = Messages.Message(10200);
            m_menuItemUnusedAccount.Text = Messages.Message(10342);
            m_menuItemRiskCheck.Text = Messages.Message(10531) + "...";
            m_menuItemDiskUsage.Text = Messages.Message(10377) + "...";
            m_menuItemPasswordFiles.Text = Messages.Message(10405) + "...";
            m_menuItemFileHash.Text = Messages.Message(10430) + "...";
            m_menuItemExcelApply.Text = Messages.Message(10475) + "...";
            m_menuItemMigration.Text = Messages.Message(10515) + "...";
            m_menuItemChangeHistory.Text = Messages.Message(10555) + "...";
            m_menuItemOutputHistory.Text = Messages.Message(10571) + "...";

            // ---- 調査用ログ（メニュー構築） ----
            if (m_menuItemLog == null)
            {
                // Builds the logging submenu once: enable, mask and detail toggles, open folder, a
                // separator, then masked and unmasked support-log export.
                m_menuItemLog = new MenuItem();
                m_menuItemLogEnabled = new MenuItem();
                m_menuItemLogEnabled.Click += new System.EventHandler(this.menuItemLogEnabled_Click);
                m_menuItemLogMask = new MenuItem();
                m_menuItemLogMask.Click += new System.EventHandler(this.menuItemLogMask_Click);
                m_menuItemLogDetail = new MenuItem();
                m_menuItemLogDetail.Click += new System.EventHandler(this.menuItemLogDetail_Click);
                m_menuItemLogFolder = new MenuItem();
                m_menuItemLogFolder.Click += delegate (object sender, EventArgs e) { OpenLogFolder(); };
                m_menuItemLogSaveMask = new MenuItem();
                // Both export entries share SaveSupportLog and differ only in the mask flag.
                m_menuItemLogSaveMask.Click += delegate (object sender, EventArgs e) { SaveSupportLog(true); };
                m_menuItemLogSave = new MenuItem();
                m_menuItemLogSave.Click += delegate (object sender, EventArgs e) { SaveSupportLog(false); };
                m_menuItemLog.MenuItems.AddRange(new MenuItem[] { m_menuItemLogEnabled, m_menuItemLogMask, m_menuItemLogDetail, m_menuItemLogFolder,
                    new MenuItem("-"), m_menuItemLogSaveMask, m_menuItemLogSave });
                // Index is the position of menuItemEventlogText inside its parent menu, so the
                // logging submenu lands just after it. This needs menuItemEventlogText to sit
                // directly in menuItemTool.
                menuItemTool.MenuItems.Add(menuItemEventlogText.Index + 1, m_menuItemLog);
            }
            m_menuItemLog.Text = Messages.Message(10281);
            m_menuItemLogEnabled.Text = Messages.Message(10358);
            // Check marks are read back from FADLog on every call, so they always match the
            // logging state in effect.
            m_menuItemLogEnabled.Checked = FADLog.IsEnabled;
            m_menuItemLogMask.Text = Messages.Message(10359);
            m_menuItemLogMask.Checked = FADLog.IsMask;
            m_menuItemLogDetail.Text = Messages.Message(10282);
            m_menuItemLogDetail.Checked = FADLog.IsDetail;
            m_menuItemLogFolder.Text = Messages.Message(10283);
            m_menuItemLogSaveMask.Text = Messages.Message(10287);
            m_menuItemLogSave.Text = Messages.Message(10288);
        }

        // ================================================================
        // 調査用ログ（メニュー／タイトルバー表示）
        // ================================================================

        /// <summary>ERROR以上を記録する／しないを切り替える</summary>
        private void menuItemLogEnabled_Click(object sender, EventArgs e)
        {
            // Confirmation is asked only when logging is currently on, so switching it off needs a
            // Yes while switching it on happens at once.
            if (FADLog.IsEnabled)
            {
                DialogResult y = MessageDialog.Show(this, Messages.Message(10361),
                    this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (y != DialogResult.Yes) { return; }
            }
            // The toggle changes the saved config value. The check mark is then read from
            // FADLog.IsEnabled, so it shows the state FADLog reports after the change.
            FADConfig.fadConval.LogEnabled = !FADConfig.fadConval.LogEnabled;
            m_menuItemLogEnabled.Checked = FADLog.IsEnabled;
        }

        private void menuItemLogMask_Click(object sender, EventArgs e)
        {
            // Flips the saved mask setting and reads the check mark back from FADLog.IsMask, as in
            // the enable toggle.
            FADConfig.fadConval.LogMask = !FADConfig.fadConval.LogMask;
            m_menuItemLogMask.Checked = FADLog.IsMask;
            if (FADLog.IsMask)
            {
                // Only when masking has just been switched on does the user see a notice that
                // includes the path of FADLog.MapFile.
                MessageDialog.Show(this, string.Format(Messages.Message(10360), FADLog.MapFile),
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>詳細ログの切替</summary>
        private void menuItemLogDetail_Click(object sender, EventArgs e)
        {
            // Unlike the enable and mask toggles, detail mode is flipped directly on FADLog rather
            // than through FADConfig.
            FADLog.IsDetail = !FADLog.IsDetail;
            m_menuItemLogDetail.Checked = FADLog.IsDetail;
            // The title bar is refreshed in both directions, so the marker is added when detail
            // turns on and removed when it turns off.
            UpdateTitleLogMode();
            if (FADLog.IsDetail)
            {
                // The environment summary is written as one log line by joining its lines with " /
                // ".
                FADLog.Info("Detailed log ON: " + EnvironmentText().Replace(Environment.NewLine, " / "));
                MessageDialog.Show(this, Messages.Message(10291),
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>詳細ログ時は、タイトルに印を載せる。</summary>
        private void UpdateTitleLogMode()
        {
            // Until m_strTitleBase has been set, the title is left alone, so calls made that early
            // have no effect.
            if (m_strTitleBase == null) { return; }
            // The title is always rebuilt from the stored base text, so repeated toggles never
            // stack more than one marker.
            this.Text = m_strTitleBase + (FADLog.IsDetail ? "  -  " + Messages.Message(10284) : "");
        }

        /// <summary>ログフォルダを開く</summary>
        private void OpenLogFolder()
        {
            try
            {
                // Creating the folder first gives Explorer an existing path to open; if it already
                // exists, nothing changes.
                Directory.CreateDirectory(FADLog.LogFolder);
                // The path is wrapped in quotes so folders with spaces reach Explorer as a single
                // argument.
                System.Diagnostics.Process.Start("explorer.exe", "\"" + FADLog.LogFolder + "\"");
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown as a warning instead of being passed on to the
                // menu click.
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>サポート用ログ（ZIP）を作成する。IsMask=true はマスク済みZIP。</summary>
        private void SaveSupportLog(bool IsMask)
        {
            // The dialog starts on the desktop. Its suggested name is FAD_log_ plus the current
            // date and time as yyyyMMdd_HHmm, then _masked for the masked export, then .zip.
            using (var dlg = new SaveFileDialog())
            {
                dlg.Filter = Messages.Message(10292);
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                dlg.FileName = "FAD_log_" + DateTime.Now.ToString("yyyyMMdd_HHmm") + (IsMask ? "_masked" : "") + ".zip";
                // Cancelling the dialog leaves without creating anything.
                if (dlg.ShowDialog(this) != DialogResult.OK) { return; }
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    string msg;
                    // The environment summary goes into the ZIP. msg comes back from
                    // CreateSupportZip and appears only in the masked-export message.
                    FADLog.CreateSupportZip(dlg.FileName, IsMask, 14, EnvironmentText(), out msg);
                    // The cursor is reset on the success path here and in the catch block, because
                    // there is no finally to do it.
                    this.Cursor = Cursors.Default;
                    string done = (IsMask ? string.Format(Messages.Message(10289), dlg.FileName, msg) : string.Format(Messages.Message(10290), dlg.FileName));
                    MessageDialog.Show(this, done, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // "/select," makes Explorer open the containing folder with the new ZIP
                    // highlighted.
                    System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + dlg.FileName + "\"");
                }
                catch (Exception ex)
                {
                    this.Cursor = Cursors.Default;
                    FADLog.Error("SaveSupportLog", ex);
                    MessageDialog.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        // ---- OS表示名（レジストリから取得。取得できなければ Environment.OSVersion） ----
        private static string OSText()
        {
            // Any registry error is swallowed so that the Environment.OSVersion fallback below is
            // used instead.
            try
            {
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    if (key != null)
                    {
                        // DisplayVersion is used when present, otherwise ReleaseId. Missing values
                        // concatenate as empty text, so the result reads like "ProductName 22H2
                        // (build 19045.1234)" and never throws for a missing value.
                        return key.GetValue("ProductName") + " " + (key.GetValue("DisplayVersion") ?? key.GetValue("ReleaseId"))
                            + " (build " + key.GetValue("CurrentBuild") + "." + key.GetValue("UBR") + ")";
                    }
                }
            }
            catch (Exception) { }
            // Reached when the key cannot be opened or reading it fails.
            return Environment.OSVersion.ToString();
        }

        /// <summary>サポートログに添える実行環境（.NET/OS/ドメイン参加/FAD設定/ネットワーク登録数）。</summary>
        private string EnvironmentText()
        {
            var sb = new System.Text.StringBuilder();
            // Falls back to the current window title when m_strTitleBase has not been set yet.
            sb.AppendLine("FAD: " + (m_strTitleBase ?? this.Text));
            sb.AppendLine("Version: " + Application.ProductVersion);
            sb.AppendLine("Created: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            sb.AppendLine("OS: " + OSText() + (Environment.Is64BitOperatingSystem ? " (64bit)" : " (32bit)")
                + "  Process: " + (Environment.Is64BitProcess ? "64bit" : "32bit"));
            sb.AppendLine("CLR: " + (Environment.Version != null ? Environment.Version.ToString() : "") + "  .NET 4.6.2 or later: True");
            sb.AppendLine("Machine: " + Environment.MachineName + "  User: " + Environment.UserDomainName + @"\" + Environment.UserName
                + "  Domain joined: " + FileAuthorityDesigner.Lib.NetServers.IsThisPCJoinedToDomain);
            sb.AppendLine("Language: " + FileAuthorityDesigner.Lib.Messages.LCID);
            // The settings line is written only when the config object exists. For LDAP passwords
            // only their count is included, never the stored values.
            if (FADConfig.fadConval != null)
            {
                sb.AppendLine("Settings: DetailedLog=" + FADLog.IsDetail + "  FetchDir=" + FADConfig.fadConval.FETCHDIR
                    + "  ColorIcon=" + FADConfig.fadConval.COLORICON + "  OwnerSettingDisplay=" + FADConfig.fadConval.OwnerSettingDisplay
                    + "  EventLog=" + FADConfig.fadConval.Evnetlog + "  EventLogText=" + FADConfig.fadConval.EvnetlogText
                    + "  LDAPPasswords=" + (FADConfig.fadConval.LDAPPasswords != null ? FADConfig.fadConval.LDAPPasswords.Count : 0));
            }
            // Counts the direct child nodes under the network tree root, or writes 0 if that node
            // has not been created.
            sb.AppendLine("Network (registered): " + (m_treeNodeMyNetwork != null ? m_treeNodeMyNetwork.Nodes.Count : 0));
            return sb.ToString();
        }

        /// <summary>
        /// 未使用権限の洗い出し
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemUnusedAccount_Click(object sender, EventArgs e)
        {
            // Modal dialog owned by the main form; the using block disposes it once it closes.
            using (UnusedAccountForm frm = new UnusedAccountForm())
            {
                frm.ShowDialog(this);
            }
        }

        // ---- 2026/01 入口メニュー（ツール配下） ----

        private void menuItemOrphanSid_Click(object sender, EventArgs e)
        {
            // Same modal, dispose-on-close pattern as the other tool entries.
            using (OrphanSidForm frm = new OrphanSidForm())
            {
                frm.ShowDialog(this);
            }
        }

        private void menuItemAuditDiff_Click(object sender, EventArgs e)
        {
            using (AuditDiffForm frm = new AuditDiffForm())
            {
                frm.ShowDialog(this);
            }
        }

        private void menuItemEffectiveAccess_Click(object sender, EventArgs e)
        {
            using (EffectiveAccessForm frm = new EffectiveAccessForm())
            {
                frm.ShowDialog(this);
            }
        }

        /// <summary>
        /// メインフォームのコントロールを有効・無効化する
        /// </summary>
        /// <param name="IsEnabled">true(有効) / false(無効)</param>
        protected override void ScreenEanbled(bool IsEnabled)
        {
            try
            {
                // The flag is stored first so it is recorded even if one of the assignments below
                // throws.
                m_IsScreenEanbled = IsEnabled;

                // Disabling the main layout panel disables every control inside it, alongside the
                // listed top-level menus.
                tableLayoutPanelMain.Enabled = IsEnabled;
                menuItemFile.Enabled = IsEnabled;
                menuItemView.Enabled = IsEnabled;
                menuItemLicence.Enabled = IsEnabled;
                menuItemNetwork.Enabled = IsEnabled;
                menuItemUserList.Enabled = IsEnabled;
                menuItemHelp.Enabled = IsEnabled;
            }
            catch (Exception ex)
            {
                // A failure here is logged and shown as a warning rather than passed on to the
                // caller.
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message,
                     this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region event
        /// <summary>
        /// Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormMain_Load(object sender, EventArgs e)
        {
            // ダブルバッファを有効にする
            try
            {
                // Double buffering together with painting everything in WM_PAINT reduces flicker
                // when the form is resized or redrawn.
                this.SetStyle(ControlStyles.ResizeRedraw, true);
                this.SetStyle(ControlStyles.DoubleBuffer, true);
                this.SetStyle(ControlStyles.UserPaint, true);
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(),
                     this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The start position is chosen here, but the bounds set below replace the location
            // whenever saved or default bounds are applied.
            StartPosition = FormStartPosition.WindowsDefaultLocation;

            // ACL情報
            // 前回の列幅を保持していれば反映する
            String[] colWidthStr = (FADConfig.fadConval.DGVCOLS != null && FADConfig.fadConval.DGVCOLS.Length > 0) ? FADConfig.fadConval.DGVCOLS.Split(',') : null;
            // Saved widths are applied only when the comma list has exactly one entry per column.
            // For example, with ten columns the text "30,72,70,220,120,120,150,250,70,60" is used;
            // a list of nine entries falls back to the defaults below.
            if (colWidthStr != null && colWidthStr.Length == dgvACL.Columns.Count)
            {
                for (int col = 0; col < colWidthStr.Length; col++)
                {
                    // A negative saved entry keeps the column's current width instead of applying
                    // that value.
                    if (col <= dgvACL.ColumnCount && int.Parse(colWidthStr[col]) >= 0)
                    {
                        dgvACL.Columns[col].Width = int.Parse(colWidthStr[col]);
                    }
                }
            }
            else
            {
                for (int col = 0; col < dgvACL.ColumnCount; col++)
                {
                    // Every column first gets 30 pixels, then the named columns below are widened.
                    // Those column names must exist in dgvACL.
                    dgvACL.Columns[col].Width = 30;
                }
                dgvACL.Columns["AccessControlType"].Width = 72;
                dgvACL.Columns["GroupOrUser"].Width = 70;
                dgvACL.Columns["AccountNameDisplay"].Width = 220;
                dgvACL.Columns["DisplayName"].Width = 120;
                dgvACL.Columns["Access"].Width = 120;
                dgvACL.Columns["InheritedFrom"].Width = 150;
                dgvACL.Columns["ApplyOnto"].Width = 250;
                // 詳細情報
                dgvACL.Columns["ApplythesePermissionsToObjects"].Width = 70;
                dgvACL.Columns["FileSystemRight"].Width = 60;
            }

            // 幅復元の後に列幅を調整する
            EnsureColumnWidths();

            // 初期設定を表示する
            DisplayDetail();

            // 共有情報
            if (FADConfig.fadConval.SHDGVCOLS != null && FADConfig.fadConval.SHDGVCOLS.Length > 0)
            {
                // When a saved share-width string exists but its entry count differs from the
                // column count, no widths are changed and the 100-pixel default below is not used
                // either.
                String[] shareColWidthStr = FADConfig.fadConval.SHDGVCOLS.Split(',');
                if (shareColWidthStr.Length == dgvShare.Columns.Count)
                {
                    for (int col = 0; col < shareColWidthStr.Length; col++)
                    {
                        if (col <= dgvShare.ColumnCount && int.Parse(shareColWidthStr[col]) >= 0)
                        {
                            dgvShare.Columns[col].Width = int.Parse(shareColWidthStr[col]);
                        }
                    }
                }
            }
            else
            {
                for (int col = 0; col < dgvShare.ColumnCount; col++)
                {
                    dgvShare.Columns[col].Width = 100;
                }
            }

            // WindowsStateの制御
            try
            {
                //  前回値を復元する
                if (FADConfig.fadConval.X <= 0) { FADConfig.fadConval.X = 0; }
                if (FADConfig.fadConval.Y <= 0) { FADConfig.fadConval.Y = 0; }
                // Saved size is used only when both height and width are positive; otherwise size
                // and position come from SetDefaultWindowBounds.
                if (0 < FADConfig.fadConval.HEIGHT && 0 < FADConfig.fadConval.WIDTH)
                {
                    SetDesktopLocation(FADConfig.fadConval.X, FADConfig.fadConval.Y);
                    this.Height = FADConfig.fadConval.HEIGHT;
                    this.Width = FADConfig.fadConval.WIDTH;
                }
                else
                {
                    SetDefaultWindowBounds();
                }
                // STATE is saved as an int; any value that is not one of the three FormWindowState
                // members opens the window in Normal state.
                switch (FADConfig.fadConval.STATE)
                {
                    case (int)FormWindowState.Normal: WindowState = FormWindowState.Normal; break;
                    case (int)FormWindowState.Minimized: WindowState = FormWindowState.Minimized; break;
                    case (int)FormWindowState.Maximized: WindowState = FormWindowState.Maximized; break;
                    default: WindowState = FormWindowState.Normal; break;
                }

                this.MinimumSize = new Size(768, 680);

                if (FADConfig.fadConval.PNLDIS != null)
                {
                    // PNLDIS holds two comma-separated splitter distances, for the top splitter
                    // and then the right tab splitter. For example, "300,250" sets both, while a
                    // zero or negative entry leaves that splitter unchanged.
                    string[] value = FADConfig.fadConval.PNLDIS.Split(',');
                    if (value.Length == 2)
                    {
                        if (0 < int.Parse(value[0])) splitContainerTop.SplitterDistance = int.Parse(value[0]);
                        if (0 < int.Parse(value[1])) splitContainerTopRightTab1.SplitterDistance = int.Parse(value[1]);
                    }
                }
            }
            catch { }
            // 前回のUNCパスを復元する
            if (FADConfig.fadConval.UNC.Count > 0) { UNCParam = FADConfig.fadConval.UNC.ToArray(); }


        }


        /// <summary>保存値が無いとき、初期画面サイズを表示中モニタの作業領域とDPIから決める（96DPI=1100x760）。</summary>
        private void SetDefaultWindowBounds()
        {
            // The working area excludes the taskbar on the monitor that holds the form.
            Rectangle wa = Screen.FromControl(this).WorkingArea;
            // Scale never drops below 1, so displays under 96 DPI still get the 1100x760 base
            // client size.
            float scale = Math.Max(1f, WindowDpi() / 96f);
            Size clientWant = new Size((int)Math.Round(1100 * scale), (int)Math.Round(760 * scale));
            Size frame = Size - ClientSize;
            // The wanted client size plus the window frame is capped at the working area. At 120
            // DPI, scale 1.25 gives a 1375x950 client; with a 16x39 frame that is 1391x989, which
            // fits a 1920x1040 area.
            int w = Math.Min(clientWant.Width + frame.Width, wa.Width);
            int h = Math.Min(clientWant.Height + frame.Height, wa.Height);
            // Centres the window in the working area with integer division; in the example above,
            // left is 264 and top is 25 from the area's origin.
            Bounds = new Rectangle(wa.Left + (wa.Width - w) / 2, wa.Top + (wa.Height - h) / 2, w, h);
        }

        /// <summary>
        ///  Shown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormMain_Shown(object sender, EventArgs e)
        {
            // 起動時に、コンピュータとネットワークのツリーを構成する
            try
            {
                // 1. コンピュータ
                ListTreeTop();
                // 2. ネットワーク
                LoadNetworkTree();
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message.ToString(),
                     this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion
    }
}
