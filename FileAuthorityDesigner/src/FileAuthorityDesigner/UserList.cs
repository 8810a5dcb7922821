/*
 * Runs an account search dialog in one of two modes chosen by the caller: Init_ListView fills a
 * list from which the user picks accounts plus access rule options, and Init_SpreadGear writes
 * each hit as a row of a workbook view. Both modes go through SearchAccount, which copies the
 * dialog's options into a fresh ThreadParamUserList_SearchAccount. A pick (OK) runs the lookup
 * synchronously with a row limit of one, while a search runs SearchAccount_Sub on the base class
 * output thread. SearchAccount_Sub queries the local machine through WinNT, or the domain through
 * LDAP with optional recursion into group members, then adds well-known identities. Every hit
 * passes through AddUserList_Sub, which appends it and bumps the shared row counter that paces
 * screen refreshes; the base class completion hooks then re-enable the controls and, in SpreadGear
 * mode, sort and show the workbook.
 */
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using System;
using System.Collections;
using System.DirectoryServices;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.AccessControl;
using System.Windows.Forms;
using WinNT;

namespace FileAuthorityDesigner
{
    #region UserList
    public partial class UserList : TorvoLio_FormBase500_SpreadGear_UserMatrix
    {
        /// <summary>
        /// Set by Init_ListView or Init_SpreadGear and read by Clear, ButtonEnabled, the refresh
        /// code and the search code to choose list or workbook behaviour; one of the two Init
        /// methods must run before any search.
        /// </summary>
        UserListMode m_UserListMode;
        /// <summary>
        /// Copied from comboBoxApplyOnto only when buttonOK_Click_Sub accepts every name, so it
        /// stays -1 when the dialog is closed without an accepted pick; the access type index below
        /// follows the same rule.
        /// </summary>
        public int m_nSelectIndexApplyOnto = -1;
        public int m_nSelectIndexAccessControlType = -1;
        /// <summary>
        /// Filled by SetFoundFirstNTAccount during an OK pick with one "prefix\name" or bare name
        /// per accepted entry, in the order typed; it is recreated on every OK attempt, so a failed
        /// attempt leaves only the entries found before the failing name.
        /// </summary>
        public System.Collections.ArrayList m_strFound_strFoundstrNTAccount_LongName_Fixeds;
        /// <summary>
        /// Server or machine name given to the Init methods; it is the WinNT search target and the
        /// Local text, and the account viewer builds long names with it.
        /// </summary>
        private string m_strServerName_Fixed;
        /// <summary>
        /// Allows checkContainComputer to be enabled when Domain is chosen; Init_ListView clears
        /// it, so computer accounts can be included only in SpreadGear mode.
        /// </summary>
        private Boolean m_ContainComputerFlag = true;
        /// <summary>
        /// While true, SetTextBoxDomainName returns at once; Init_Sub_DomainLocalOption sets it
        /// while flipping the radio buttons so their CheckedChanged handlers do not refill the name
        /// boxes and clear results for each intermediate state.
        /// </summary>
        private bool SkipSetTextBoxDomainName;
        /// <summary>
        /// Workbook mode refreshes the counter every 10 rows; the same value is inserted into the
        /// licence notice of checkBoxUserMatrix_CheckedChanged.
        /// </summary>
        private const int DISPLAY_OUTPUT_COUNTER_MOD = 10;
        /// <summary>
        /// List mode repaints every m_ScreenUpdateMOD_1st rows while the count is at most this
        /// value and every m_ScreenUpdateMOD_2nd rows after it, e.g. at 10, 20 ... 50, then 100,
        /// 200.
        /// </summary>
        private int m_ScreenUpdateMOD_1stMax = 50;
        private int m_ScreenUpdateMOD_1st = 10;
        private int m_ScreenUpdateMOD_2nd = 100;
        /// <summary>
        /// Options and running state of the current search; replaced by each SearchAccount call and
        /// shared by the search code and the completion hooks, which read its row count.
        /// </summary>
        private ThreadParamUserList_SearchAccount m_ThreadParamUserList_SearchAccount;
        /// <summary>
        /// Completion text set by DisplayComplete_OK and held until DisplayComplete_FInaly writes
        /// it to textExcelProgress, after ScreenUpdate_End has cleared that box.
        /// </summary>
        private String m_strCompleted = null;
        /// <summary>
        /// Remembers whether the Group/User box should be enabled once a search ends;
        /// subRadioButtonRecurcive keeps it in step with the recursion choice.
        /// </summary>
        private Boolean m_groupBoxGroupOrUserEnabled = true;
        /// <summary>
        /// Indexes of lvData columns in the list view; the viewer button reads the prefix from
        /// SubItems[1] and the short name from SubItems[0].
        /// </summary>
        private const int LISTVIEW_COLUMN_NTACCOUNT_SHORTNAME = 0;
        private const int LISTVIEW_COLUMN_NTACCOUNT_PRIFIX = 1;
        private const int LISTVIEW_COLUMN_NTACCOUNT_GROUPORUSER = 2;

        /// <summary>
        /// Lays the search controls out from their measured text after the labels are loaded from
        /// messages, growing boxes and shifting neighbours rightwards but never shrinking anything
        /// below its designer size; it ends by sizing the top splitter panel and widening the form.
        /// </summary>
        private void FitSearchArea()
        {
            // Places Domain, Local and Contain Computer left to right with a 12 pixel gap, e.g.
            // Domain at 22 with a preferred width of 61 ends at 83, so Local starts at 95.
            int x = this.radioButtonDomain.Left;
            foreach (Control c in new Control[] { this.radioButtonDomain, this.radioButtonLocal, this.checkContainComputer })
            {
                c.Left = x;
                c.Width = c.PreferredSize.Width;
                x = c.Right + 12;
            }
            this.groupBoxDomainOrLocal.Width = Math.Max(this.groupBoxDomainOrLocal.Width, x);
            // Moves the key box so it starts 6 pixels right of the Domain/Local box when that box
            // has grown into it; a negative shift is ignored, so the key box never moves left.
            int shiftKey = this.groupBoxDomainOrLocal.Right + 6 - this.groupBoxKey.Left;
            if (shiftKey > 0) this.groupBoxKey.Left += shiftKey;
            this.groupBoxKey.Width = Math.Max(this.groupBoxKey.Width,
                this.radioDisplay.Left + this.radioDisplay.PreferredSize.Width + 12);
            this.buttonClose.Left = Math.Max(this.buttonClose.Left, this.groupBoxKey.Right + 12);

            // The match and recursion options exist only under FADConfig.IsNeoMax; when hidden
            // they are also left out of the panel height computed below.
            this.groupBoxMatch.Visible = FADConfig.IsNeoMax;
            this.groupBoxRecurciveType.Visible = FADConfig.IsNeoMax;
            // Moves the right column of each check box group so it clears the widest left-column
            // label plus twice the gap.
            PlaceSecondColumn(new Control[] { this.checkBoxGroup, this.checkBoxOther }, new Control[] { this.checkBoxUser, this.checkBoxWellKnown }, 6);
            PlaceSecondColumn(new Control[] { this.checkBoxDisplayDetail, this.checkBoxUserMatrix }, new Control[] { this.checkBoxDisplayPath }, 6);
            // Grows each option box to fit its caption plus 18 pixels, and its children plus 12
            // pixels across and 6 down.
            foreach (GroupBox box in new GroupBox[] { this.groupBoxGroupOrUser, this.groupBoxOutput })
            {
                box.Width = Math.Max(box.Width, TextRenderer.MeasureText(box.Text, box.Font).Width + 18);
                int maxRight = 0;
                int maxBottom = 0;
                foreach (Control check in box.Controls)
                {
                    int preferred = (check is CheckBox) ? Math.Max(check.Width, check.PreferredSize.Width) : check.Width;
                    maxRight = Math.Max(maxRight, check.Left + preferred);
                    maxBottom = Math.Max(maxBottom, check.Top + Math.Max(check.Height, check.PreferredSize.Height));
                }
                box.Width = Math.Max(box.Width, maxRight + 12);
                box.Height = Math.Max(box.Height, maxBottom + 6);
            }
            // Keeps the Output box at least 6 pixels right of the Group/User box, which may have
            // just grown.
            this.groupBoxOutput.Left = Math.Max(this.groupBoxOutput.Left,
                this.groupBoxGroupOrUser.Right + 6);
            // With the designer layout the Output box ends at 450, so 462 - 487 = -25 and nothing
            // moves; only when the box passes 475 do the row-limit and counter controls shift
            // right together.
            int totalShiftKey = (this.groupBoxOutput.Right + 12) - Math.Min(this.labelMaxRow.Left, this.labelCounter.Left);
            if (totalShiftKey > 0)
            {
                foreach (Control c in new Control[] { this.labelMaxRow, this.labelCounter, this.numericUpDownMaxRow, this.textBoxOutputCount })
                    c.Left += totalShiftKey;
            }
            // Both number fields line up 6 pixels after the wider of their two labels.
            int refX = Math.Max(this.labelMaxRow.Left + this.labelMaxRow.PreferredSize.Width,
                this.labelCounter.Left + this.labelCounter.PreferredSize.Width) + 6;
            this.numericUpDownMaxRow.Left = Math.Max(this.numericUpDownMaxRow.Left, refX);
            this.textBoxOutputCount.Left = this.numericUpDownMaxRow.Left;
            int controlHight = 0;
            foreach (Control c in new Control[] { this.groupBoxGroupOrUser, this.groupBoxOutput, this.textBoxOutputCount, this.labelCounter })
                controlHight = Math.Max(controlHight, c.Bottom);
            if (FADConfig.IsNeoMax) controlHight = Math.Max(controlHight, Math.Max(this.groupBoxMatch.Bottom, this.groupBoxRecurciveType.Bottom));
            // Replaces the fixed splitter distance set in the constructor with the bottom of the
            // tallest option control plus 6 pixels.
            this.splitContainer2.SplitterDistance = controlHight + 6;
            int clientWidth = 0;
            foreach (Control c in new Control[] { this.buttonClose, this.buttonSearchCancel, this.numericUpDownMaxRow, this.textBoxOutputCount, this.groupBoxKey })
                clientWidth = Math.Max(clientWidth, c.Right);
            // Widens the form only when the rightmost control plus an 18 pixel margin does not fit
            // in the client area.
            if (this.ClientSize.Width < clientWidth + 18) this.Width += (clientWidth + 18) - this.ClientSize.Width;
        }
        /// <summary>
        /// Moves every control in second to at least the widest right edge of first plus 2 × nGap,
        /// e.g. Group at 12 with preferred width 54 and gap 6 gives 78, so User stays at 103;
        /// controls are never moved left.
        /// </summary>
        private static void PlaceSecondColumn(Control[] first, Control[] second, int nGap)
        {
            int shiftKey = 0;
            foreach (Control c in first) shiftKey = Math.Max(shiftKey, c.Left + c.PreferredSize.Width + nGap * 2);
            foreach (Control c in second) c.Left = Math.Max(c.Left, shiftKey);
        }
        /// <summary>
        /// Attaches help texts from the message table to the search options with a 15 second
        /// display time; the domain/local group and both of its radio buttons share one text.
        /// </summary>
        private void AddToolTips()
        {
            ToolTip tt = new ToolTip();
            tt.AutoPopDelay = 15000;
            tt.SetToolTip(this.groupBoxDomainOrLocal, FileAuthorityDesigner.Lib.Messages.Message(10452));
            tt.SetToolTip(this.radioButtonDomain, FileAuthorityDesigner.Lib.Messages.Message(10452));
            tt.SetToolTip(this.radioButtonLocal, FileAuthorityDesigner.Lib.Messages.Message(10452));
            tt.SetToolTip(this.checkContainComputer, FileAuthorityDesigner.Lib.Messages.Message(10453));
            tt.SetToolTip(this.checkBoxGroup, FileAuthorityDesigner.Lib.Messages.Message(10454));
            tt.SetToolTip(this.checkBoxUser, FileAuthorityDesigner.Lib.Messages.Message(10455));
            tt.SetToolTip(this.checkBoxOther, FileAuthorityDesigner.Lib.Messages.Message(10456));
            tt.SetToolTip(this.checkBoxWellKnown, FileAuthorityDesigner.Lib.Messages.Message(10457));
            tt.SetToolTip(this.checkBoxDisplayDetail, FileAuthorityDesigner.Lib.Messages.Message(10458));
            tt.SetToolTip(this.checkBoxDisplayPath, FileAuthorityDesigner.Lib.Messages.Message(10459));
            tt.SetToolTip(this.checkBoxUserMatrix, FileAuthorityDesigner.Lib.Messages.Message(10460));
            tt.SetToolTip(this.textBoxFilterOU, FileAuthorityDesigner.Lib.Messages.Message(10461));
            tt.SetToolTip(this.labelFilterOU, FileAuthorityDesigner.Lib.Messages.Message(10461));
            tt.SetToolTip(this.numericUpDownMaxRow, FileAuthorityDesigner.Lib.Messages.Message(10462));
            tt.SetToolTip(this.groupBoxKey, FileAuthorityDesigner.Lib.Messages.Message(10463));
        }
        /// <summary>
        /// Loads every visible text from the message table, then applies the style and measures the
        /// layout; FitSearchArea must run after the texts are set because it sizes controls from
        /// them. A failure is logged and shown rather than thrown, so the form can appear partly
        /// set up.
        /// </summary>
        public UserList()
        {
            try
            {
                InitializeComponent();
                this.listViewUserList.FullRowSelect = true;
                this.ShowIcon = false;
                this.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000001055_UserList/*1055*/);
                this.labelAccessControlType.Text = FileAuthorityDesigner.Lib.Messages.Message(1056/*1056*/);
                this.labelApplyOnto.Text = FileAuthorityDesigner.Lib.Messages.Message(1057/*1057*/);
                this.buttonSearch.Text = FileAuthorityDesigner.Lib.Messages.Message(1058/*1058*/);
                this.labelAccountName.Text = FileAuthorityDesigner.Lib.Messages.Message(1059/*1059*/);
                this.groupBoxDomainOrLocal.Text = FileAuthorityDesigner.Lib.Messages.Message(1060/*1060*/);
                this.radioButtonDomain.Text = FileAuthorityDesigner.Lib.Messages.Message(1061/*1061*/);
                this.radioButtonLocal.Text = FileAuthorityDesigner.Lib.Messages.Message(1062/*1062*/);
                this.labelMaxRow.Text = FileAuthorityDesigner.Lib.Messages.Message(1063/*1063*/);
                this.labelCounter.Text = FileAuthorityDesigner.Lib.Messages.Message(1064/*1064*/);
                this.labelSearchWord.Text = FileAuthorityDesigner.Lib.Messages.Message(1065/*1065*/);
                this.labelFilterOU.Text = FileAuthorityDesigner.Lib.Messages.Message(10082/*10082*/);
                this.buttonClose.Text = FileAuthorityDesigner.Lib.Messages.Message(1037/*1037*/);
                this.checkContainComputer.Text = FileAuthorityDesigner.Lib.Messages.Message(1066/*1066*/);
                this.groupBoxGroupOrUser.Text = FileAuthorityDesigner.Lib.Messages.Message(1067/*1067*/);
                this.checkBoxGroup.Text = FileAuthorityDesigner.Lib.Messages.Message(1068/*1068*/);
                this.checkBoxUser.Text = FileAuthorityDesigner.Lib.Messages.Message(1069/*1069*/);
                this.checkBoxOther.Text = FileAuthorityDesigner.Lib.Messages.Message(1070/*1070*/);
                this.checkBoxWellKnown.Text = FileAuthorityDesigner.Lib.Messages.Message(1071/*1071*/);
                this.groupBoxOutput.Text = FileAuthorityDesigner.Lib.Messages.Message(401/*401*/);
                this.checkBoxDisplayPath.Text = FileAuthorityDesigner.Lib.Messages.Message(1072/*1072*/);
                this.checkBoxDisplayDetail.Text = FileAuthorityDesigner.Lib.Messages.Message(1073/*1073*/);
                this.checkBoxUserMatrix.Text = FileAuthorityDesigner.Lib.Messages.Message(411/* 411 */);
                this.groupBoxKey.Text = FileAuthorityDesigner.Lib.Messages.Message(1253);
                this.radioAccount.Text = FileAuthorityDesigner.Lib.Messages.Message(1254);
                this.radioDisplay.Text = FileAuthorityDesigner.Lib.Messages.Message(1255);
                this.groupBoxRecurciveType.Text = FileAuthorityDesigner.Lib.Messages.Message(1256);
                this.radioButtonRecurcive0.Text = FileAuthorityDesigner.Lib.Messages.Message(1257);
                this.radioButtonRecurcive1.Text = FileAuthorityDesigner.Lib.Messages.Message(1258);
                this.radioButtonRecurciveAny.Text = FileAuthorityDesigner.Lib.Messages.Message(1259);
                this.groupBoxMatch.Text = FileAuthorityDesigner.Lib.Messages.Message(1260);
                this.radioButtonMatchForward.Text = FileAuthorityDesigner.Lib.Messages.Message(1261);
                this.radioButtonMatchPartial.Text = FileAuthorityDesigner.Lib.Messages.Message(1262);
                this.labelRecurciveRow.Text = FileAuthorityDesigner.Lib.Messages.Message(1263);
                // Raises the row limit ceiling to 1,000,000 rows.
                this.numericUpDownMaxRow.Maximum = 1000000;
                // Starting splitter heights for each option set; FitSearchArea below replaces them
                // with a measured value.
                if (FADConfig.IsNeoMax)
                {
                    this.splitContainer2.SplitterDistance = 170;
                }
                else
                {
                    this.splitContainer2.SplitterDistance = 105;
                }
                this.buttonSearchCancel.Text = FileAuthorityDesigner.Lib.Messages.Message(FADDefine.MESSAGE_0000000402_CANCEL);
                // With scaling off, the pixel positions computed in FitSearchArea are used as they
                // stand.
                this.AutoScaleMode = AutoScaleMode.None;
                UIStyle.ApplyToForm(this, buttonSearch);
                this.FitSearchArea();
                this.AddToolTips();
            }
            catch (Exception exp)
            {
                FADLog.Error("", exp);
                MessageDialog.Show(this, exp.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Prepares workbook mode: points the base class view fields at the two panels before
        /// EnsureXView, targets this PC's fixed name for local searches, and keeps only the
        /// workbook tab. The pick controls (access type, apply-onto, account name, OK) are disabled
        /// because this mode returns no selection.
        /// </summary>
        public void Init_SpreadGear()
        {
            m_UserListMode = UserListMode.SpreadGear;
            m_wbv = sgwb;
            m_sgformulaBar = sgformulaBar;
            EnsureXView();

            String strThisPCName;
            strThisPCName = FileAuthorityDesigner.Lib.AccountDirectory.ThisPCMachineName;
            Init_Sub_DomainLocalOption(FileAuthorityDesigner.Lib.NetServers.GetFixedName(strThisPCName));
            // Renames the second tab before removing the first, so the kept tab carries the new
            // text once it becomes index 0.
            this.tabControlUserList.TabPages[1].Text = FileAuthorityDesigner.Lib.Messages.Message(1074/*1074*/);
            this.tabControlUserList.TabPages.RemoveAt(0);
            this.labelAccessControlType.Enabled = false;
            this.comboBoxAccessControlType.Enabled = false;
            this.labelApplyOnto.Enabled = false;
            this.comboBoxApplyOnto.Enabled = false;
            this.labelAccountName.Enabled = false;
            this.textBoxAccountName.Enabled = false;
            this.textBoxDomainOrMachineName1.Enabled = false;
            this.buttonOK.Enabled = false;

            this.buttonOutputSave.Text = FileAuthorityDesigner.Lib.Messages.Message(403/*403*/);
            this.buttonOutputShowWorkbook.Text = FileAuthorityDesigner.Lib.Messages.Message(404/*404*/);

            this.checkBoxWellKnown.Checked = false;
            // Under NeoMax only groups are searched by default, the same set the recursion options
            // force.
            if (FADConfig.IsNeoMax)
            {
                this.checkBoxGroup.Checked = true;
                this.checkBoxOther.Checked = false;
                this.checkBoxUser.Checked = false;
                this.checkBoxWellKnown.Checked = false;
            }
        }
        /// <summary>
        /// Prepares pick mode for a target server and a directory or file target: computer accounts
        /// are excluded, the workbook tab and matrix option are removed, the search key radio
        /// follows the saved SRCKEY setting, and the two access rule combo boxes are filled from
        /// AccessRuleChoices.
        /// </summary>
        public void Init_ListView(string strServerName_Fixed , bool IsDirectory)
        {
            this.m_ContainComputerFlag = false;
            this.checkContainComputer.Enabled = false;
            m_UserListMode = UserListMode.ListView;
            Init_Sub_DomainLocalOption(strServerName_Fixed);
            this.tabControlUserList.TabPages[0].Text = FileAuthorityDesigner.Lib.Messages.Message(1075/*1075*/);
            this.tabControlUserList.TabPages.RemoveAt(1);
            this.checkBoxUserMatrix.Enabled = false;
            if (FADConfig.fadConval.SRCKEY)
            {
                this.radioAccount.Checked = true;
                this.radioDisplay.Checked = false;
            }
            else
            {
                this.radioAccount.Checked = false;
                this.radioDisplay.Checked = true;
            }
            Clear();
            this.buttonTorvoLio_NTAccountVewer.Text = FileAuthorityDesigner.Lib.Messages.Message(1076/*1076*/);
            this.comboBoxAccessControlType.Items.Clear();
            for (int i = 0; i < FileAuthorityDesigner.Lib.AccessRuleChoices.AccessControlTypeItems.Length; i++)
            {
                this.comboBoxAccessControlType.Items.Add(FileAuthorityDesigner.Lib.AccessRuleChoices.AccessControlTypeItems[i]);
            }
            this.comboBoxAccessControlType.SelectedIndex = 0;

            int min = 0;
            int max = 0;
            // A directory target lists ApplyOntoItems 0 through 6 (seven entries); a file target
            // lists 0 through 7 (eight entries).
            if (IsDirectory)
            {
                max = 6;
            }
            else
            {
                max = 7;
            }
            this.comboBoxApplyOnto.Items.Clear();
            for (int i = min; i <= max; i++)
            {
                this.comboBoxApplyOnto.Items.Add(FileAuthorityDesigner.Lib.AccessRuleChoices.ApplyOntoItems[i]);
            }
            // A directory leaves the choice open with index 1 preselected; a file locks the box on
            // index 7, the eighth entry, which only the file range contains.
            if (IsDirectory)
            {
                this.comboBoxApplyOnto.Enabled = true;
                this.comboBoxApplyOnto.SelectedIndex = 1;
            }
            else
            {
                this.comboBoxApplyOnto.Enabled = false;
                this.comboBoxApplyOnto.SelectedIndex = 7;
            }
        }
        /// <summary>
        /// Decides which of Domain and Local can be chosen and which starts checked. Not joined to
        /// a domain: Local only. Joined and the server is not this PC's domain name: both, Domain
        /// checked. Server equals the domain name but not, ignoring case, this machine's name:
        /// Domain only. Server equals both: Local only if it also equals
        /// Environment.UserDomainName, else both with Domain checked. The name boxes are then
        /// filled once for the final state.
        /// </summary>
        private void Init_Sub_DomainLocalOption(string strServerName_Fixed)
        {
            m_strServerName_Fixed = strServerName_Fixed;
            SkipSetTextBoxDomainName = true;
            if (FileAuthorityDesigner.Lib.NetServers.IsThisPCJoinedToDomain)
            {
                if (strServerName_Fixed == FileAuthorityDesigner.Lib.AccountDirectory.ThisPCDomainName)
                {
                    if (strServerName_Fixed.ToLower() == System.Environment.MachineName.ToLower())
                    {
                        if (strServerName_Fixed == System.Environment.UserDomainName)
                        {
                            this.radioButtonDomain.Enabled = false;
                            this.radioButtonDomain.Checked = false;
                            this.radioButtonLocal.Enabled = true;
                            this.radioButtonLocal.Checked = true;
                        }
                        else
                        {
                            this.radioButtonDomain.Enabled = true;
                            this.radioButtonDomain.Checked = true;
                            this.radioButtonLocal.Enabled = true;
                            this.radioButtonLocal.Checked = false;
                        }
                    }
                    else
                    {
                        this.radioButtonDomain.Enabled = true;
                        this.radioButtonDomain.Checked = true;
                        this.radioButtonLocal.Enabled = false;
                        this.radioButtonLocal.Checked = false;
                    }
                }
                else
                {
                    this.radioButtonDomain.Enabled = true;
                    this.radioButtonDomain.Checked = true;
                    this.radioButtonLocal.Enabled = true;
                    this.radioButtonLocal.Checked = false;
                }
            }
            else
            {
                this.radioButtonDomain.Enabled = false;
                this.radioButtonDomain.Checked = false;
                this.radioButtonLocal.Enabled = true;
                this.radioButtonLocal.Checked = true;
            }
            // The guard is lifted before the single refresh, which also clears earlier results
            // through Clear.
            SkipSetTextBoxDomainName = false;
            SetTextBoxDomainName(this.radioButtonDomain.Checked);
        }
        /// <summary>
        /// Saves the workbook through the base class dialog and writes event 740 with the folder
        /// and file name; an empty return, as from a cancelled dialog, logs nothing.
        /// </summary>
        private void buttonOutputSave_Click(object sender, EventArgs e)
        {
            try
            {
                string strXWorkbookFnameFull = SaveOutputWorkbookDialog("UserList");
                if (!string.IsNullOrEmpty(strXWorkbookFnameFull))
                {
                    string strMessage = FileAuthorityDesigner.Lib.Messages.Message(1203) + Path.GetDirectoryName(strXWorkbookFnameFull);
                    strMessage += Environment.NewLine + FileAuthorityDesigner.Lib.Messages.Message(1204) + Path.GetFileName(strXWorkbookFnameFull);
                    FADEventLog.WriteEventLog(740, strMessage);
                }
            }
            catch (Exception exp)
            {
                FADLog.Error("", exp);
                MessageDialog.Show(this, exp.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Opens the workbook through the base class and logs event 760 with the search word and
        /// the target name in parentheses; errors are logged and shown, not thrown.
        /// </summary>
        private void buttonOutputShowWorkbook_Click(object sender, EventArgs e)
        {
            try
            {
                OpenOutputWorkbookInExcel("UserList");
                FADEventLog.WriteEventLog(760, this.textBoxSearchWord.Text + "(" + this.textBoxDomainOrMachineName2.Text + ")");
            }
            catch (Exception exp)
            {
                FADLog.Error("", exp);
                MessageDialog.Show(this, exp.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Opens the account viewer for the first selected row only, rebuilding its long name from
        /// the prefix in column 1, the short name in column 0 and m_strServerName_Fixed; the viewer
        /// is modal and disposed on return, and focus goes back to the list in both branches.
        /// </summary>
        private void buttonTorvoLio_NTAccountVewer_Click(object sender, EventArgs e)
        {
            if (this.listViewUserList.SelectedItems.Count == 0)
            {
                MessageDialog.Show(this, FileAuthorityDesigner.Lib.Messages.Message(1077/*1077*/),
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                NTAccountViewer nTAccountViewer = new NTAccountViewer();
                string strNTAccount_PriFix = "", strNTAccount_Sub = "", strServerName = "";
                strNTAccount_PriFix = this.listViewUserList.SelectedItems[0].SubItems[LISTVIEW_COLUMN_NTACCOUNT_PRIFIX].Text;
                strNTAccount_Sub = this.listViewUserList.SelectedItems[0].SubItems[LISTVIEW_COLUMN_NTACCOUNT_SHORTNAME].Text;
                strServerName = m_strServerName_Fixed;
                string strNTAccount_LongName_Fixed = FileAuthorityDesigner.Lib.AccountName.FromParts(strNTAccount_PriFix, strNTAccount_Sub, strServerName).LongNameFixed;
                string strServerName_Fixed = strServerName;
                nTAccountViewer.Init_NTAccount(strNTAccount_LongName_Fixed, strServerName_Fixed);
                nTAccountViewer.StartPosition = FormStartPosition.CenterParent;
                nTAccountViewer.ShowDialog(this);
                nTAccountViewer.Dispose();
            }
            this.listViewUserList.Focus();
        }
        /// <summary>
        /// Copies the selection into the account box the same way ItemSelectionChanged does, then
        /// tries to accept it; with nothing selected it still validates whatever the box already
        /// holds. Like Enter, it acts only while OK is enabled, so not during a search.
        /// </summary>
        private void listViewUserList_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                if (!this.buttonOK.Enabled)
                {
                    return;
                }
                if (this.listViewUserList.SelectedItems.Count != 0)
                {
                    if (this.listViewUserList.SelectedItems.Count == 1)
                    {
                        if (this.radioAccount.Checked)
                        {
                            this.textBoxAccountName.Text = this.listViewUserList.SelectedItems[0].Text;
                        }
                        else
                        {
                            // With the display-name key, column 3 of the row is copied instead of
                            // the account text.
                            this.textBoxAccountName.Text = this.listViewUserList.SelectedItems[0].SubItems[3].Text;
                        }
                    }
                    else
                    {
                        // Several rows are joined with " ,", which buttonOK_Click_Sub later splits
                        // on the comma and trims, e.g. "user1 ,user2" becomes "user1" and "user2".
                        this.textBoxAccountName.Text = "";
                        for (int i = 0; i < this.listViewUserList.SelectedItems.Count; i++)
                        {
                            if (i > 0)
                            {
                                this.textBoxAccountName.Text += " ,";
                            }
                            if (this.radioAccount.Checked)
                            {
                                this.textBoxAccountName.Text += this.listViewUserList.SelectedItems[i].Text;
                            }
                            else
                            {
                                this.textBoxAccountName.Text += this.listViewUserList.SelectedItems[i].SubItems[3].Text;
                            }

                        }
                    }
                }
                buttonOK_Click_Sub(this.radioAccount.Checked);
            }
            catch (Exception exp)
            {
                FADLog.Error("", exp);
                MessageDialog.Show(this, exp.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Keeps the account box in step with the selection: empty for none, the chosen key for
        /// one, and a " ,"-joined list for several.
        /// </summary>
        private void listViewUserList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                if (this.listViewUserList.SelectedItems.Count == 0)
                {
                    this.textBoxAccountName.Text = "";
                }
                else if (this.listViewUserList.SelectedItems.Count == 1)
                {
                    if (this.radioAccount.Checked)
                    {
                        this.textBoxAccountName.Text = this.listViewUserList.SelectedItems[0].Text;
                    }
                    else
                    {
                        this.textBoxAccountName.Text = this.listViewUserList.SelectedItems[0].SubItems[3].Text;
                    }
                }
                else
                {
                    this.textBoxAccountName.Text = "";
                    for (int i = 0; i < this.listViewUserList.SelectedItems.Count; i++)
                    {
                        if (i > 0)
                        {
                            this.textBoxAccountName.Text += " ,";
                        }
                        if (this.radioAccount.Checked)
                        {
                            this.textBoxAccountName.Text += this.listViewUserList.SelectedItems[i].Text;
                        }
                        else
                        {
                            this.textBoxAccountName.Text += this.listViewUserList.SelectedItems[i].SubItems[3].Text;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                FADLog.Error("", exp);
                MessageDialog.Show(this, exp.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Each header click installs a new comparer for that column; ClearListView resets it to
        /// null so fresh results keep arrival order.
        /// </summary>
        private void listViewUserList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            this.listViewUserList.ListViewItemSorter = new ListViewTextComparer(e.Column);
        }
        /// <summary>
        /// Enter accepts the selection only while OK is enabled, which rules it out during a search
        /// and in workbook mode.
        /// </summary>
        private void listViewUserList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                if (!this.buttonOK.Enabled)
                {
                    return;
                }
                buttonOK_Click_Sub(radioAccount.Checked);
            }
        }
        /// <summary>
        /// Only the radio that became checked acts, so one switch refreshes the name boxes once
        /// rather than twice.
        /// </summary>
        private void radioButtonDomain_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonDomain.Checked)
            {
                SetTextBoxDomainName(true);
            }
        }
        private void radioButtonLocal_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonLocal.Checked)
            {
                SetTextBoxDomainName(false);
            }
        }
        /// <summary>
        /// Only warns when the matrix is chosen without a VALID licence status; the box stays
        /// checked, and SearchAccount records the status separately in LicencePassed.
        /// </summary>
        private void checkBoxUserMatrix_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxUserMatrix.Checked && PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus != PID.PIDCore.LIC_STATUS.VALID)
            {
                MessageDialog.Show(this, FileAuthorityDesigner.Lib.Messages.Message(10054/* 10054 */) +
                    FileAuthorityDesigner.Lib.Messages.Message(10053/* 10053 */) + FileAuthorityDesigner.Lib.Messages.Message(10055/* 10055 */) + Environment.NewLine +
                    FileAuthorityDesigner.Lib.Messages.Message(1078/*1078*/) + DISPLAY_OUTPUT_COUNTER_MOD.ToString() + FileAuthorityDesigner.Lib.Messages.Message(1079/*1079*/),
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// Shows the search target in both read-only name boxes: this PC's domain name for Domain,
        /// m_strServerName_Fixed for Local. Contain Computer is enabled for Domain only when
        /// m_ContainComputerFlag allows it and is always disabled for Local. Earlier results are
        /// cleared because they belong to the previous target.
        /// </summary>
        private void SetTextBoxDomainName(bool IsDomain)
        {
            if (SkipSetTextBoxDomainName) return;
            if (IsDomain)
            {
                this.textBoxDomainOrMachineName1.Text = FileAuthorityDesigner.Lib.AccountDirectory.ThisPCDomainName;
                this.textBoxDomainOrMachineName2.Text = FileAuthorityDesigner.Lib.AccountDirectory.ThisPCDomainName;
                if (m_ContainComputerFlag)
                {
                    this.checkContainComputer.Enabled = true;
                }
            }
            else
            {
                this.textBoxDomainOrMachineName1.Text = m_strServerName_Fixed;
                this.textBoxDomainOrMachineName2.Text = m_strServerName_Fixed;
                this.checkContainComputer.Enabled = false;
            }
            Clear();
        }
        /// <summary>
        /// Clears the result area of the current mode: the list and its columns in pick mode, the
        /// workbook view otherwise.
        /// </summary>
        private void Clear()
        {
            if (m_UserListMode == UserListMode.ListView)
            {
                ClearListView();
            }
            else
            {
                ClearSpreadGear();
            }
        }
        //This is Listview mode only
        private void buttonOK_Click(object sender, EventArgs e)
        {
            buttonOK_Click_Sub(this.radioAccount.Checked);
            this.textBoxAccountName.Focus();
        }
        /// <summary>
        /// Enter in the account box runs the same validation as OK, without checking whether OK is
        /// enabled.
        /// </summary>
        private void textBoxAccountName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                buttonOK_Click_Sub(this.radioAccount.Checked);
            }
        }
        /// <summary>
        /// Validates the account box and closes the dialog with OK. Each comma-separated, trimmed
        /// name is looked up synchronously and must match exactly one account; the first name with
        /// zero or several matches shows its count and name and leaves the dialog open. Only when
        /// all names pass are the combo box indexes stored and DialogResult set.
        /// </summary>
        private void buttonOK_Click_Sub(Boolean blSrcOpt)
        {
            if (this.textBoxAccountName.Text == "")
            {
                MessageDialog.Show(this, FileAuthorityDesigner.Lib.Messages.Message(1080/*1080*/),
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            else
            {
                string[] tmpTextBoxS = this.textBoxAccountName.Text.Split(',');
                this.m_strFound_strFoundstrNTAccount_LongName_Fixeds = new System.Collections.ArrayList();
                for (int i = 0; i < tmpTextBoxS.Length; i++)
                {
                    // Each name runs a full SearchAccount that replaces the parameter object; only
                    // the result list created above carries over between names.
                    int nCount = SearchAccount(UserList.TypeUserListSearchType.OK, tmpTextBoxS[i].Trim(), blSrcOpt);
                    if (nCount != 1)
                    {
                        MessageDialog.Show(this, FileAuthorityDesigner.Lib.Messages.Message(1081/*1081*/) + Environment.NewLine +
                            "(Count=+" + nCount + "; NTAccountName=" + tmpTextBoxS[i].Trim() + ")",
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                }
                this.m_nSelectIndexApplyOnto = this.comboBoxApplyOnto.SelectedIndex;
                this.m_nSelectIndexAccessControlType = this.comboBoxAccessControlType.SelectedIndex;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
        /// <summary>
        /// Logs event 750 with the search word and target, then starts a background search; its
        /// return value is 0 for a search, so it is not used.
        /// </summary>
        private void buttonSearch_Click(object sender, EventArgs e)
        {
            FADEventLog.WriteEventLog(750, FileAuthorityDesigner.Lib.Messages.Message(1205) + this.textBoxSearchWord.Text + "(" + this.textBoxDomainOrMachineName2.Text + ")");
            SearchAccount(TypeUserListSearchType.Search, this.textBoxSearchWord.Text, this.radioAccount.Checked);
            this.textBoxSearchWord.Focus();
        }
        /// <summary>
        /// True only when Domain is chosen and Contain Computer is both checked and enabled; Local,
        /// or a disabled box in pick mode, gives false even if the box is ticked.
        /// </summary>
        public Boolean IsContainComputer()
        {
            if (this.radioButtonDomain.Checked)
            {
                if ((this.checkContainComputer.Checked && this.checkContainComputer.Enabled))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same as the Search button, but skipped while Search is disabled, that is while a search
        /// runs.
        /// </summary>
        private void textBoxSearchWord_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                if (!this.buttonSearch.Enabled)
                {
                    return;
                }
                FADEventLog.WriteEventLog(750, FileAuthorityDesigner.Lib.Messages.Message(1205) + this.textBoxSearchWord.Text + "(" + this.textBoxDomainOrMachineName2.Text + ")");
                SearchAccount(TypeUserListSearchType.Search, this.textBoxSearchWord.Text, this.radioAccount.Checked);
            }
        }
        private void textBoxSearchWord_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        /// <summary>
        /// Asks the base class to stop the output thread; the search loops notice it through
        /// IsCancelOutputThread between rows.
        /// </summary>
        private void buttonSearchCancel_Click(object sender, EventArgs e)
        {
            CancelOutputThread();
        }
        /// <summary>
        /// Switches the dialog between idle (true) and searching (false), with Cancel always in the
        /// opposite state. In workbook mode OK and the account box stay disabled in both states.
        /// The Group/User box is not disabled during a search; when idle it takes the state
        /// remembered in m_groupBoxGroupOrUserEnabled.
        /// </summary>
        private void ButtonEnabled(Boolean bEnabled)
        {
            this.buttonOK.Enabled = bEnabled;
            this.textBoxAccountName.Enabled = bEnabled;
            if (m_UserListMode == UserListMode.SpreadGear)
            {
                this.buttonOK.Enabled = false;
                this.textBoxAccountName.Enabled = false;
            }
            this.buttonClose.Enabled = bEnabled;
            this.buttonSearch.Enabled = bEnabled;
            this.buttonSearchCancel.Enabled = !bEnabled;
            if (bEnabled)
            {
                this.groupBoxGroupOrUser.Enabled = m_groupBoxGroupOrUserEnabled;
            }
            this.groupBoxOutput.Enabled = bEnabled;
            this.numericUpDownMaxRow.Enabled = bEnabled;
            this.numericUpDownRecurciveRowStart.Enabled = bEnabled;
            this.numericUpDownRecurciveRowEnd.Enabled = bEnabled;
            this.groupBoxDomainOrLocal.Enabled = bEnabled;
        }
        /// <summary>
        /// Suspends list painting for a list-mode search and shows the starting count, which
        /// SearchAccount has just reset to 0.
        /// </summary>
        private void ScreenUpdate_Begin()
        {
            if (m_UserListMode == UserListMode.ListView)
            {
                listViewUserList.BeginUpdate();
                FileAuthorityDesigner.Lib.UI.Dispatcher.Invoke(this, (MethodInvoker)(() => { textBoxOutputCount.Text = m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount.ToString(); }));
            }
        }
        /// <summary>
        /// Counts the row just added and lets the mode-specific method decide whether to repaint,
        /// so IDX_RowCount equals the number of rows shown so far.
        /// </summary>
        private void ScreenUpdate_Refresh()
        {
            m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount++;
            if (m_UserListMode == UserListMode.ListView)
            {
                DisaplyOutputCounter_ListView();
            }
            else
            {
                DisaplyOutputCounter_SpreadGear();
            }
        }
        /// <summary>
        /// Repaints the list and counter on a step that widens after the first rows: at 50 rows, 50
        /// &gt; 50 is false and 50 % 10 = 0 repaints; at 60 rows, 60 % 100 = 60 skips; the next
        /// repaint is at 100. The EndUpdate and BeginUpdate pair flushes pending items while
        /// leaving painting suspended.
        /// </summary>
        private void DisaplyOutputCounter_ListView()
        {
            int nMOD = 0;
            if (m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount > m_ScreenUpdateMOD_1stMax)
            {
                nMOD = m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount % m_ScreenUpdateMOD_2nd;
            }
            else
            {
                nMOD = m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount % m_ScreenUpdateMOD_1st;
            }
            if (nMOD == 0)
            {
                FileAuthorityDesigner.Lib.UI.Dispatcher.Invoke(this, (MethodInvoker)(() => { listViewUserList.EndUpdate(); listViewUserList.BeginUpdate(); }));
                FileAuthorityDesigner.Lib.UI.Dispatcher.Invoke(this, (MethodInvoker)(() => { textBoxOutputCount.Text = m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount.ToString(); }));
            }
        }
        /// <summary>
        /// Workbook mode has no list to repaint; it only updates the counter every
        /// DISPLAY_OUTPUT_COUNTER_MOD rows.
        /// </summary>
        private void DisaplyOutputCounter_SpreadGear()
        {
            if (m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount % DISPLAY_OUTPUT_COUNTER_MOD == 0)
            {
                FileAuthorityDesigner.Lib.UI.Dispatcher.Invoke(this, (MethodInvoker)(() => { textBoxOutputCount.Text = m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount.ToString(); }));
            }
        }
        /// <summary>
        /// Closes the BeginUpdate left open by ScreenUpdate_Begin and the refresh pairs, or clears
        /// the progress text in workbook mode, then shows the final count.
        /// </summary>
        private void ScreenUpdate_End()
        {
            if (m_UserListMode == UserListMode.ListView)
            {
                listViewUserList.EndUpdate();
            }
            else
            {
                textExcelProgress.Text = "";
            }
            textBoxOutputCount.Text = m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount.ToString();
        }
        /// <summary>
        /// Copies every search option from the controls into a fresh parameter object, so a running
        /// search does not see later edits, and resets the row count. An OK lookup runs on the
        /// calling thread and returns the number of matches; a Search disables the controls,
        /// prepares the list or a new workbook, starts the output thread and returns 0.
        /// </summary>
        private int SearchAccount(TypeUserListSearchType typeUserListSearchType, String strAccountName, Boolean blSrcOpt)
        {
            this.m_ThreadParamUserList_SearchAccount = new ThreadParamUserList_SearchAccount();
            this.m_ThreadParamUserList_SearchAccount.xsInfo = new FileAuthorityDesigner.Xlsx.XSheetInfo();
            this.m_ThreadParamUserList_SearchAccount.m_ThreadPoolParam = new ThreadPoolParam();
            this.m_ThreadParamUserList_SearchAccount.strServerName_Fixed = this.textBoxDomainOrMachineName1.Text;
            this.m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName = strAccountName;

            this.m_ThreadParamUserList_SearchAccount.strFilterOU = this.textBoxFilterOU.Text;
            this.m_ThreadParamUserList_SearchAccount.blSearch_Option = blSrcOpt;

            this.m_ThreadParamUserList_SearchAccount.typeUserListSearchType = typeUserListSearchType;
            this.m_ThreadParamUserList_SearchAccount.userListMode = m_UserListMode;
            this.m_ThreadParamUserList_SearchAccount.IsContainComputer = IsContainComputer();
            this.m_ThreadParamUserList_SearchAccount.IscheckBoxGroup = this.checkBoxGroup.Checked;
            this.m_ThreadParamUserList_SearchAccount.IscheckBoxUser = this.checkBoxUser.Checked;
            this.m_ThreadParamUserList_SearchAccount.IscheckBoxOther = this.checkBoxOther.Checked;
            this.m_ThreadParamUserList_SearchAccount.IscheckBoxWellKnown = this.checkBoxWellKnown.Checked;
            this.m_ThreadParamUserList_SearchAccount.IsDiplayPath = this.checkBoxDisplayPath.Checked;
            this.m_ThreadParamUserList_SearchAccount.IsDiplayDetail = this.checkBoxDisplayDetail.Checked;
            this.m_ThreadParamUserList_SearchAccount.IsBoxUserMatrix = this.checkBoxUserMatrix.Checked;
            // The recursion level, match mode and recursion row range come from the NeoMax
            // controls; otherwise recursion is off and rows are sorted at the end. RecurciveAny
            // takes its depth from the level box, at most 99.
            if (FADConfig.IsNeoMax)
            {
                this.m_ThreadParamUserList_SearchAccount.IsRowSort = false;
                if (this.radioButtonRecurcive0.Checked) this.m_ThreadParamUserList_SearchAccount.nRecurciveLevel = 0;
                else if (this.radioButtonRecurcive1.Checked) this.m_ThreadParamUserList_SearchAccount.nRecurciveLevel = 1;
                else if (this.radioButtonRecurciveAny.Checked) this.m_ThreadParamUserList_SearchAccount.nRecurciveLevel = (int)this.numericUpDownRecurciveAnyLevel.Value;
                if(this.radioButtonMatchForward.Checked) this.m_ThreadParamUserList_SearchAccount.searchOpt_Match = SearchOpt_Match.Forward;
                else if(this.radioButtonMatchPartial.Checked) this.m_ThreadParamUserList_SearchAccount.searchOpt_Match = SearchOpt_Match.Partial;
                this.m_ThreadParamUserList_SearchAccount.nRecurciveRowStart = (int)this.numericUpDownRecurciveRowStart.Value;
                this.m_ThreadParamUserList_SearchAccount.nRecurciveRowEnd = (int)this.numericUpDownRecurciveRowEnd.Value;
            }
            else
            {
                this.m_ThreadParamUserList_SearchAccount.nRecurciveLevel = 0;
                this.m_ThreadParamUserList_SearchAccount.IsRowSort = true;
            }
            // LicencePassed is true only for a VALID licence status.
            this.m_ThreadParamUserList_SearchAccount.LicencePassed = false;
            if (PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus == PID.PIDCore.LIC_STATUS.VALID)
            {
                this.m_ThreadParamUserList_SearchAccount.LicencePassed = true;
            }
            this.m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount = 0;
            // An OK pick never calls ButtonEnabled or the output thread, so the controls keep
            // their state while it runs.
            if (typeUserListSearchType == TypeUserListSearchType.OK)
            {
                return SearchAccount_Sub();
            }
            else
            {
                ButtonEnabled(false);
                ScreenUpdate_Begin();
                if (m_UserListMode == UserListMode.ListView)
                {
                    ClearListView();
                }
                else
                {
                    string strSheetNtAccount = "";
                    // Workbook mode builds a new workbook for the matrix with the row limit and an
                    // empty sheet account name, and hides the view until the search ends.
                    Init_SpreadGearManager_UserMatrix(this.m_ThreadParamUserList_SearchAccount, this.m_strServerName_Fixed, this.numericUpDownMaxRow.Value, ProcType_SpreadGearHeaderCopy.WorkbooksClose_AddNewSheetToAddNewWorkbook, strSheetNtAccount);
                    SetOutputViewVisible(false);
                }
                StartOutputThread();
                return 0;
            }
        }
        /// <summary>
        /// Runs the search body for the output thread; in workbook mode it first gives the
        /// parameters a fresh SID table. The result is the row count read from the parameters, and
        /// any exception is passed to CallBackError through the dispatcher, with a failure of that
        /// call ignored.
        /// </summary>
        protected override void StartOutputThread_Sub(FormBase101_OutputThreadArgs e)
        {
            try
            {
                GC.Collect();
                if (m_UserListMode != UserListMode.ListView)
                {
                    m_ThreadParamUserList_SearchAccount.htUserSids = new Hashtable();
                }
                int nCount = SearchAccount_Sub();
                e.Result = this.m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount;
            }
            catch (Exception exp)
            {
                try
                {
                    FileAuthorityDesigner.Lib.UI.Dispatcher.Invoke(this, (MethodInvoker)(() => { CallBackError(exp); }));
                }
                catch { }
            }
        }
        /// <summary>
        /// Hands completion to ThreadComplate, showing any error as a warning instead of letting it
        /// escape.
        /// </summary>
        protected override void CompleteOutputThread_Sub(FormBase101_OutputThreadArgs e)
        {
            try
            {
                ThreadComplate(e);
            }
            catch (Exception exp)
            {
                FADLog.Error("", exp);
                MessageDialog.Show(this, exp.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// In workbook mode passes IsRowSort to SortNtAccount_UserMatrix, stores the completion
        /// text with the final count and flashes the window if inactive; the view is restored in
        /// the finally block even if sorting fails. List mode does nothing here.
        /// </summary>
        protected override void DisplayComplete_OK(FormBase101_OutputThreadArgs e)
        {
            if (m_UserListMode == UserListMode.SpreadGear)
            {
                try
                {
                    SortNtAccount_UserMatrix(m_ThreadParamUserList_SearchAccount.IsRowSort);
                    m_strCompleted = FileAuthorityDesigner.Lib.Messages.Message(437/*437*/) + e.Result.ToString() + FileAuthorityDesigner.Lib.Messages.Message(438/*438*/);
                    UIStyle.FlashIfInactive(this);
                }
                finally
                {
                    DisplayComplete_FInaly_Sub();
                }
            }
        }
        /// <summary>
        /// After a cancelled search the user is asked whether to sort the rows gathered so far; the
        /// view is restored whatever the answer.
        /// </summary>
        protected override void DisplayComplete_Cancel(FormBase101_OutputThreadArgs e)
        {
            try
            {
                if (MessageDialog.Show(this, FileAuthorityDesigner.Lib.Messages.Message(439/*439*/) + Environment.NewLine + SEARCHACCOUNT, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    SortNtAccount_UserMatrix(m_ThreadParamUserList_SearchAccount.IsRowSort);
                }
            }
            finally
            {
                DisplayComplete_FInaly_Sub();
            }
        }
        /// <summary>
        /// Order matters: ScreenUpdate_End ends list updates and clears the progress text before
        /// the controls come back, and the stored completion text is written last so it is not
        /// wiped.
        /// </summary>
        protected override void DisplayComplete_FInaly(FormBase101_OutputThreadArgs e)
        {
            ScreenUpdate_End();
            ButtonEnabled(true);
            DisplayComplete_FInaly_Sub();
            if (m_strCompleted != null)
            {
                textExcelProgress.Text = m_strCompleted;
                m_strCompleted = null;
            }
        }
        /// <summary>
        /// In workbook mode shows the workbook, logging but not rethrowing a display error, and
        /// then makes the view visible again; in both modes it refreshes the counter. It can run
        /// more than once per search, since the OK and cancel hooks call it as well as
        /// DisplayComplete_FInaly.
        /// </summary>
        protected void DisplayComplete_FInaly_Sub()
        {
            if (m_UserListMode == UserListMode.SpreadGear)
            {
                try
                {
                    ShowWorkbookInView();
                }
                catch (Exception exp)
                {
                    FADLog.Error("", exp);
                }
                SetOutputViewVisible(true);
            }
            textBoxOutputCount.Text = m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount.ToString();
        }
        /// <summary>
        /// Gives the base class this search's parameter object, which is null until the first
        /// SearchAccount call.
        /// </summary>
        protected override OutputThreadParam GetThreadParm()
        {
            return m_ThreadParamUserList_SearchAccount;
        }
        protected override FileAuthorityDesigner.Xlsx.XSheetInfo GetSheetInfo()
        {
            return m_ThreadParamUserList_SearchAccount.xsInfo;
        }
        //this function have no error throw code
        private int SearchAccount_Sub()
        {
            // Sets the row limit (1 for an OK pick, the Max Row value for a search), then runs the
            // sources in a fixed order: Local uses WinNT only when Group or User is ticked, Domain
            // uses LDAP when Group, User, Other or computers are wanted, and well-known identities
            // are added last in either case. The return is the shared row count.
            try
            {
                if (this.m_ThreadParamUserList_SearchAccount.typeUserListSearchType == TypeUserListSearchType.OK)
                {
                    this.m_ThreadParamUserList_SearchAccount.nMaxRow = 1;
                }
                else
                {
                    this.m_ThreadParamUserList_SearchAccount.nMaxRow = (int)this.numericUpDownMaxRow.Value;
                }
                // The radio and the row limit above are read from the controls here, while every
                // other option was copied earlier by SearchAccount.
                if (this.radioButtonLocal.Checked)
                {
                    if (this.m_ThreadParamUserList_SearchAccount.IscheckBoxGroup || this.m_ThreadParamUserList_SearchAccount.IscheckBoxUser)
                    {
                        SearchUser_WINNT();
                    }
                }
                else
                {
                    if (this.m_ThreadParamUserList_SearchAccount.IscheckBoxGroup || this.m_ThreadParamUserList_SearchAccount.IscheckBoxUser ||
                        this.m_ThreadParamUserList_SearchAccount.IscheckBoxOther || this.m_ThreadParamUserList_SearchAccount.IsContainComputer)
                    {
                        SearchUser_LDAP();
                    }
                }
                if (this.m_ThreadParamUserList_SearchAccount.IscheckBoxWellKnown)
                {
                    SearchUser_WellKnow();
                }
            }
            catch (Exception exp)
            {
                FileAuthorityDesigner.Lib.UI.Dispatcher.Invoke(this, (MethodInvoker)(() => { CallBackError(exp); }));
            }
            return this.m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount;
        }

        /// <summary>
        /// ListView.Clear removes columns as well as items, so the six headers are added again;
        /// column 3 is the one the display-name key copies.
        /// </summary>
        private void ClearListView()
        {
            this.listViewUserList.Clear();
            this.listViewUserList.Columns.Add(FileAuthorityDesigner.Lib.Messages.Message(1084/*1084*/), 150, HorizontalAlignment.Left);
            this.listViewUserList.Columns.Add(FileAuthorityDesigner.Lib.Messages.Message(1085/*1085*/), 75, HorizontalAlignment.Left);
            this.listViewUserList.Columns.Add(FileAuthorityDesigner.Lib.Messages.Message(313/*313*/), 75, HorizontalAlignment.Left);
            this.listViewUserList.Columns.Add(FileAuthorityDesigner.Lib.Messages.Message(354/*354*/), 150, HorizontalAlignment.Left);
            this.listViewUserList.Columns.Add(FileAuthorityDesigner.Lib.Messages.Message(1086/*1086*/), 150, HorizontalAlignment.Left);
            this.listViewUserList.Columns.Add(FileAuthorityDesigner.Lib.Messages.Message(1087/*1087*/), 150, HorizontalAlignment.Left);
            this.listViewUserList.ListViewItemSorter = null;
        }
        private void ClearSpreadGear()
        {
            ClearWorkbookInView();
        }

        /// <summary>
        /// An OK pick asks for one entry by account name under this PC's LDAP path, loading only
        /// group and SID data, and counts it directly. A search with an empty word runs one
        /// unfiltered query; under NeoMax the word is split at commas and each piece, untrimmed,
        /// gets its own query sharing the row limit; otherwise the whole word is one query.
        /// </summary>
        private void SearchUser_LDAP()
        {
            if (this.m_ThreadParamUserList_SearchAccount.IsMaxRowOver)
            {
                return;
            }
            if (this.m_ThreadParamUserList_SearchAccount.typeUserListSearchType == TypeUserListSearchType.OK)
            {
                string[] strLDAPPropertiesToLoad_For_GetTypeOf = FileAuthorityDesigner.Lib.AccountDirectory.GetLdapProperties(FileAuthorityDesigner.Lib.AccountPropertyLoad.Group_SID);
                SearchResult searchResult = FileAuthorityDesigner.Lib.AccountDirectory.FindOneLdapByAccount(FileAuthorityDesigner.Lib.AccountDirectory.GetThisPCLdapPath(), FileAuthorityDesigner.Lib.LdapLoad.SetLDAPPropertiesToLoad_UserDefine,
                    this.m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName, strLDAPPropertiesToLoad_For_GetTypeOf, this.m_ThreadParamUserList_SearchAccount.blSearch_Option);
                if (searchResult != null)
                {
                    this.m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyAD(searchResult);
                    SetFoundFirstNTAccount(TypeSetFoundFirstNTAccount.FIndLDAP);

                    this.m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount++;
                }
            }
            else
            {
                if (m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName.Length == 0)
                {
                    SearchUser_LDAP_Sub("");
                }
                else if (FADConfig.IsNeoMax)
                {
                    string[] strNTAccount_samAccountNameS = m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName.Split(',');
                    foreach (string strNTAccount_samAccountName in strNTAccount_samAccountNameS)
                    {
                        SearchUser_LDAP_Sub(strNTAccount_samAccountName);
                    }
                }
                else
                {
                    SearchUser_LDAP_Sub(m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName);
                }
            }
        }
        /// <summary>
        /// Runs one LDAP query under the root narrowed by the filter OU, with the row limit as the
        /// searcher size, and adds each hit. Under NeoMax with recursion on, each top-level hit
        /// bumps nRecurciveRow and only hits whose count lies from nRecurciveRowStart to
        /// nRecurciveRowEnd have their members expanded, e.g. start 3 and end 5 expand the 3rd, 4th
        /// and 5th hits.
        /// </summary>
        private void SearchUser_LDAP_Sub(string strSearch)
        {
            using (LdapSearcher ldapSearcher = new LdapSearcher(FileAuthorityDesigner.Lib.AccountDirectory.GetLdapPath("", this.m_ThreadParamUserList_SearchAccount.strFilterOU), m_ThreadParamUserList_SearchAccount.nMaxRow))
            {
                string[] propertiesToLoad = GetLDAPPropertiesToLoad();
                ldapSearcher.SetPropertiesToLoad(propertiesToLoad);
                string strSearchWords = strSearch;

                ldapSearcher.SetFilterAccountMatch(this.m_ThreadParamUserList_SearchAccount.IscheckBoxGroup, this.m_ThreadParamUserList_SearchAccount.IscheckBoxOther, this.m_ThreadParamUserList_SearchAccount.IscheckBoxUser, this.m_ThreadParamUserList_SearchAccount.IsContainComputer, strSearchWords, this.m_ThreadParamUserList_SearchAccount.blSearch_Option,
                    this.m_ThreadParamUserList_SearchAccount.searchOpt_Match);
                using (SearchResultCollection searchResultCollection = ldapSearcher.FindAll())
                {
                    foreach (SearchResult searchResult2 in searchResultCollection)
                    {
                        if (IsCancelOutputThread()) return;
                        this.m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyAD(searchResult2);
                        // Each top-level hit is tagged as level 0 and recorded as the root of any
                        // member rows that follow it.
                        if (FADConfig.IsNeoMax)
                        {
                            this.m_ThreadParamUserList_SearchAccount.nRecurciveLevel_Current = 0;
                            this.m_ThreadParamUserList_SearchAccount.RecurciveTopLevel_strLDAP_DN_Full = this.m_ThreadParamUserList_SearchAccount.m_torvolio_NTAccountProperty.LongNameFixed;
                        }
                        AddUserList_Sub(this.m_ThreadParamUserList_SearchAccount);
                        // The row limit is checked after every add, here and in the recursion, so
                        // the search stops as soon as the limit is reached.
                        if (this.m_ThreadParamUserList_SearchAccount.IsMaxRowOver)
                        {
                            return;
                        }
                        if (FADConfig.IsNeoMax && this.m_ThreadParamUserList_SearchAccount.nRecurciveLevel != 0)
                        {
                            m_ThreadParamUserList_SearchAccount.nRecurciveRow++;
                            if (this.m_ThreadParamUserList_SearchAccount.nRecurciveRowStart <= this.m_ThreadParamUserList_SearchAccount.nRecurciveRow
                                && this.m_ThreadParamUserList_SearchAccount.nRecurciveRow <= this.m_ThreadParamUserList_SearchAccount.nRecurciveRowEnd)
                            {
                                string strLDAP_DN_Full = searchResult2.Path.Substring("LDAP://".Length);
                                int nLevel = 0;
                                SearchUser_LDAP_Recurcive(strLDAP_DN_Full, nLevel);
                                if (this.m_ThreadParamUserList_SearchAccount.IsMaxRowOver)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds the members of one group depth-first, each tagged with its depth, and follows each
        /// member in turn. nLevel is raised before the check, so with nRecurciveLevel 1 the call
        /// from a top-level hit (0 → 1) lists direct members and their calls (1 → 2) return at
        /// once. The only stop conditions are this depth, the row limit and cancellation.
        /// </summary>
        private void SearchUser_LDAP_Recurcive(string strLDAP_DN_Full, int nLevel)
        {
            nLevel++;
            if (this.m_ThreadParamUserList_SearchAccount.nRecurciveLevel < nLevel)
            {
                return;
            }
            string strSearchLevel = strLDAP_DN_Full;
            ArrayList memberS = FileAuthorityDesigner.Lib.AccountDirectory.GetPropertyByDN(FileAuthorityDesigner.Lib.AccountPropertyLoad.Group_SID_Description_Member, strSearchLevel).GetMembers();
            // A null member list ends this branch without adding anything.
            if (memberS != null)
            {
                foreach (string text in memberS)
                {
                    string strDN = text;
                    // Each member's properties are read before the cancel check, so a cancel takes
                    // effect after at most one more lookup.
                    AccountProperty accountProperty = FileAuthorityDesigner.Lib.AccountDirectory.GetPropertyByDN(FileAuthorityDesigner.Lib.AccountPropertyLoad.Group_SID_Description_Member, strDN);
                    if (IsCancelOutputThread()) return;
                    this.m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountProperty(accountProperty);
                    this.m_ThreadParamUserList_SearchAccount.nRecurciveLevel_Current = nLevel;
                    AddUserList_Sub(this.m_ThreadParamUserList_SearchAccount);
                    if (this.m_ThreadParamUserList_SearchAccount.IsMaxRowOver)
                    {
                        return;
                    }
                    SearchUser_LDAP_Recurcive(text, nLevel);
                }
            }
        }

        /// <summary>
        /// Loads the largest property set the chosen output needs: member data for the matrix,
        /// description for detail, else only group and SID data; the matrix wins when both are
        /// ticked.
        /// </summary>
        private string[] GetLDAPPropertiesToLoad()
        {
            string[] strLDAPPropertiesToLoad = null;
            if (this.m_ThreadParamUserList_SearchAccount.IsBoxUserMatrix)
            {
                strLDAPPropertiesToLoad = FileAuthorityDesigner.Lib.AccountDirectory.GetLdapProperties(FileAuthorityDesigner.Lib.AccountPropertyLoad.Group_SID_Description_Member);
            }
            else if (this.m_ThreadParamUserList_SearchAccount.IsDiplayDetail)
            {
                strLDAPPropertiesToLoad = FileAuthorityDesigner.Lib.AccountDirectory.GetLdapProperties(FileAuthorityDesigner.Lib.AccountPropertyLoad.Group_SID_Description);
            }
            else
            {
                strLDAPPropertiesToLoad = FileAuthorityDesigner.Lib.AccountDirectory.GetLdapProperties(FileAuthorityDesigner.Lib.AccountPropertyLoad.Group_SID);
            }
            return strLDAPPropertiesToLoad;
        }

        /// <summary>
        /// Searches the local side of m_strServerName_Fixed. An OK pick finds one entry by name
        /// with an upper-case comparison; a search lists the WinNT root's children limited to the
        /// ticked schema classes and passes each through the search-word filter. Nothing runs if
        /// the row limit is already reached.
        /// </summary>
        private void SearchUser_WINNT()
        {
            if (this.m_ThreadParamUserList_SearchAccount.IsMaxRowOver)
            {
                return;
            }
            string strServerName = m_strServerName_Fixed;
            if (this.m_ThreadParamUserList_SearchAccount.typeUserListSearchType == TypeUserListSearchType.OK)
            {
                DirectoryEntry directoryEntryToSearch = FileAuthorityDesigner.Lib.AccountDirectory.FindOneWinNT(
                    FileAuthorityDesigner.Lib.WinNTFind.SearchLoop_Compare_UpperCase, strServerName, this.m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName, m_ThreadParamUserList_SearchAccount.blSearch_Option);
                if (directoryEntryToSearch != null)
                {
                    this.m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyNT(directoryEntryToSearch);
                    SetFoundFirstNTAccount(TypeSetFoundFirstNTAccount.FindWINNT);
                    this.m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount++;
                }
            }
            else
            {
                if (this.m_ThreadParamUserList_SearchAccount.IscheckBoxGroup || this.m_ThreadParamUserList_SearchAccount.IscheckBoxUser)
                {
                    using (DirectoryEntry directoryEntry = new DirectoryEntry(FileAuthorityDesigner.Lib.AccountDirectory.GetWinNTRoot(strServerName)))
                    {
                        if (this.m_ThreadParamUserList_SearchAccount.IscheckBoxGroup)
                        {
                            // SchemaFilter restricts Children to these classes; with both ticked,
                            // groups and users are enumerated together.
                            WinNTProvider.SchemaFilter(directoryEntry).Add("Group");
                        }
                        if (this.m_ThreadParamUserList_SearchAccount.IscheckBoxUser)
                        {
                            WinNTProvider.SchemaFilter(directoryEntry).Add("User");
                        }
                        foreach (DirectoryEntry directoryEntry2 in WinNTProvider.Children(directoryEntry))
                        {
                            if (IsCancelOutputThread()) return;
                            this.m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyNT(directoryEntry2);
                            AddUserList_Sub_StartWith_ForWinNT_WellKnown_OnSearch(this.m_ThreadParamUserList_SearchAccount);
                            if (this.m_ThreadParamUserList_SearchAccount.IsMaxRowOver)
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds entries from AccountName.WellKnownPrefixes, keyed by account name with the base as
        /// value, skipping every BUILTIN entry. An OK pick looks the typed name up as an exact key
        /// and returns whether or not it matched; a search walks all keys through the search-word
        /// filter.
        /// </summary>
        private void SearchUser_WellKnow()
        {
            if (this.m_ThreadParamUserList_SearchAccount.IsMaxRowOver)
            {
                return;
            }
            if (this.m_ThreadParamUserList_SearchAccount.typeUserListSearchType == TypeUserListSearchType.OK)
            {
                object objWellKnownBase = FileAuthorityDesigner.Lib.AccountName.WellKnownPrefixes[this.m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName];
                if (objWellKnownBase != null)
                {
                    if (objWellKnownBase.ToString() != "BUILTIN")
                    {
                        string strWellKnownBase = objWellKnownBase.ToString();
                        this.m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyWellKnown(
                            strWellKnownBase, m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName);
                        SetFoundFirstNTAccount(TypeSetFoundFirstNTAccount.FindWellKnown);
                        this.m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount++;
                    }
                    return;
                }
            }
            else
            {
                foreach (string strWellKnwonNT in FileAuthorityDesigner.Lib.AccountName.WellKnownPrefixes.Keys)
                {
                    if (IsCancelOutputThread()) return;
                    object objWellKnownBase = FileAuthorityDesigner.Lib.AccountName.WellKnownPrefixes[strWellKnwonNT];
                    if (objWellKnownBase.ToString() != "BUILTIN")
                    {
                        string strWellKnownBase = objWellKnownBase.ToString();
                        string strWellKnownNT = strWellKnwonNT;
                        this.m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyWellKnown(strWellKnownBase, strWellKnownNT);
                        AddUserList_Sub_StartWith_ForWinNT_WellKnown_OnSearch(this.m_ThreadParamUserList_SearchAccount);
                        if (this.m_ThreadParamUserList_SearchAccount.IsMaxRowOver)
                        {
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies a directory entry's Name and SchemaClassName at construction.
        /// </summary>
        private class UserInfo
        {
            public string Name;
            public string SchemaClassName;
            public UserInfo(DirectoryEntry node)
            {
                Name = node.Name;
                SchemaClassName = node.SchemaClassName;
            }
        }
        /// <summary>
        /// Tells SetFoundFirstNTAccount which lookup produced the hit; the method body does not
        /// branch on it.
        /// </summary>
        private enum TypeSetFoundFirstNTAccount
        {
            FIndLDAP,
            FindWINNT,
            FindWellKnown,
        }
        private void SetFoundFirstNTAccount(TypeSetFoundFirstNTAccount typeSetFoundFirstNTAccount)
        {
            foreach (DictionaryEntry dicEnt in FileAuthorityDesigner.Lib.AccountName.WellKnownPrefixes)
            {
                if (dicEnt.Value.ToString() != "BUILTIN")
                {
                    string strWellKnownBase = dicEnt.Value.ToString();
                    if (String.Compare(dicEnt.Key.ToString(), m_ThreadParamUserList_SearchAccount.m_torvolio_NTAccountProperty.SamAccountName, /*ignoreCase:*/true) == 0)
                    { //Well known
                        m_ThreadParamUserList_SearchAccount.ConvertTorvolioD_NTAccountPropertyWellKnown(strWellKnownBase, m_ThreadParamUserList_SearchAccount.strNTAccount_samAccountName);
                        break;
                    }
                }
            }
            string str = "";
            if (m_ThreadParamUserList_SearchAccount.lvData[1] == "")
            {
                str = m_ThreadParamUserList_SearchAccount.m_torvolio_NTAccountProperty.SamAccountName;
            }
            else
            {
                str = m_ThreadParamUserList_SearchAccount.lvData[1] + "\\" + m_ThreadParamUserList_SearchAccount.m_torvolio_NTAccountProperty.SamAccountName;
            }
            this.m_strFound_strFoundstrNTAccount_LongName_Fixeds.Add(str);
        }
        /// <summary>
        /// Filters WinNT and well-known candidates against the search word: an empty word passes
        /// everything, while a non-empty one passes only in a Search and only when it occurs
        /// anywhere in SamAccountName, ignoring case, e.g. "ser" matches "User1".
        /// </summary>
        private void AddUserList_Sub_StartWith_ForWinNT_WellKnown_OnSearch(ThreadParamUserList_SearchAccount threadParamUserList_SearchAccount)
        {
            Boolean IsHit = false;
            if (threadParamUserList_SearchAccount.strNTAccount_samAccountName != "")
            {
                if (threadParamUserList_SearchAccount.m_torvolio_NTAccountProperty.SamAccountName.IndexOf(threadParamUserList_SearchAccount.strNTAccount_samAccountName, StringComparison.OrdinalIgnoreCase) >= 0
                    && threadParamUserList_SearchAccount.typeUserListSearchType == TypeUserListSearchType.Search)
                {
                    IsHit = true;
                }
            }
            else
            {
                IsHit = true;
            }
            if (IsHit)
            {
                AddUserList_Sub(threadParamUserList_SearchAccount);
            }
        }
        /// <summary>
        /// Adds the current hit as a row and counts it. In list mode the item is built through the
        /// dispatcher from lvData with image index 0, and a non-empty group/user colour is applied
        /// to that column only. In workbook mode UserMatrix_AddRow gets the count before this row
        /// is counted, so the first row is written with 0.
        /// </summary>
        private void AddUserList_Sub(ThreadParamUserList_SearchAccount threadParamUserList_SearchAccount)
        {
            if (m_UserListMode == UserListMode.ListView)
            {
                FileAuthorityDesigner.Lib.UI.Dispatcher.Invoke(this, (MethodInvoker)(() =>
                {
                    ListViewItem listViewItem = new ListViewItem(threadParamUserList_SearchAccount.lvData, 0);
                    Color colorGroupOrUser = threadParamUserList_SearchAccount.m_torvolio_NTAccountProperty.ColorGroupOrUser;
                    if (colorGroupOrUser != Color.Empty)
                    {
                        // Sub-item colours are ignored while the item style applies to sub-items,
                        // so this must be switched off first.
                        listViewItem.UseItemStyleForSubItems = false;
                        listViewItem.SubItems[LISTVIEW_COLUMN_NTACCOUNT_GROUPORUSER].BackColor = colorGroupOrUser;
                    }
                    this.listViewUserList.Items.Add(listViewItem);
                }
                ));
            }
            else
            {
                UserMatrix_AddRow(this.m_ThreadParamUserList_SearchAccount.xsInfo.IDX_RowCount);
            }
            ScreenUpdate_Refresh();
        }
        /// <summary>
        /// Puts the cursor in the search word box when the dialog first appears.
        /// </summary>
        private void UserList_Shown(object sender, EventArgs e)
        {
            textBoxSearchWord.Focus();
        }

        /// <summary>
        /// Saves the chosen search key in FADConfig so the next Init_ListView starts with it;
        /// radioDisplay_Changed writes the same value from the other radio.
        /// </summary>
        private void radioAccount_Changed(object sender, EventArgs e)
        {
            if (radioAccount.Checked == true)
            {
                FADConfig.fadConval.SRCKEY = true;
            }
            else
            {
                FADConfig.fadConval.SRCKEY = false;
            }
        }

        private void radioDisplay_Changed(object sender, EventArgs e)
        {
            if (radioDisplay.Checked == true)
            {
                FADConfig.fadConval.SRCKEY = false;
            }
            else
            {
                FADConfig.fadConval.SRCKEY = true;
            }
        }

        /// <summary>
        /// Normal search: the depth box is locked and the type check boxes become free.
        /// </summary>
        private void radioButtonRecurcive0_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownRecurciveAnyLevel.Enabled = false;
            subRadioButtonRecurcive(true);
        }

        /// <summary>
        /// One-level and any-level recursion both lock the type boxes to Group only; only any-level
        /// enables the depth box.
        /// </summary>
        private void radioButtonRecurcive1_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownRecurciveAnyLevel.Enabled = false;
            subRadioButtonRecurcive(false);
        }

        private void radioButtonRecurciveAny_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownRecurciveAnyLevel.Enabled = true;
            subRadioButtonRecurcive(false);
        }
        /// <summary>
        /// Enables the Group/User box only for a normal search and remembers that for
        /// ButtonEnabled; any recursive mode ticks Group alone and clears the other types, so
        /// recursion starts from groups only.
        /// </summary>
        private void subRadioButtonRecurcive(Boolean IsRecurcive0)
        {
            this.groupBoxGroupOrUser.Enabled = IsRecurcive0;
            m_groupBoxGroupOrUserEnabled = this.groupBoxGroupOrUser.Enabled;
            if (!IsRecurcive0)
            {
                this.checkBoxGroup.Checked = true;
                this.checkBoxOther.Checked = false;
                this.checkBoxUser.Checked = false;
                this.checkBoxWellKnown.Checked = false;
            }
        }
    }
    #endregion UserList
}
