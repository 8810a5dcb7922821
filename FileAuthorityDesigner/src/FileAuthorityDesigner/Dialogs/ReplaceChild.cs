/*
 * Replace child permissions: after confirmation, every folder and file below the folder loses its
 * own entries and inherits again (as Explorer's "Replace all child object permission entries with
 * inheritable permission entries from this object"), with a running count.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Resets the permissions of everything below a folder on a worker task while the dialog shows
    /// progress. OK disables both buttons, so the run cannot be cancelled once started. It then
    /// awaits Replace on a thread-pool task, shows a final status and closes with OK. Replace goes
    /// depth first: it handles the files of a folder, then each subfolder's own security, then that
    /// subfolder's contents. The counters m_nTotal and m_nSkip are written by the worker. Show
    /// reads them and hands the label updates to the UI thread through Dispatcher.Invoke.
    /// </summary>
    internal class ReplaceChild : Form
    {
        private readonly string m_strFolder;
        private readonly Label m_labelCurrent = new Label();
        private readonly Label m_labelCount = new Label();
        private readonly Button m_buttonOK = new Button { Name = "buttonOK" };
        private readonly Button m_buttonCancel = new Button { Name = "buttonCancel" };
        private int m_nTotal;
        private int m_nSkip;

        public ReplaceChild(string strFolder)
        {
            // The folder is kept without the long-path prefix; that form is both shown in the
            // dialog and walked by Replace.
            m_strFolder = LongPath.RemovePrefix(strFolder);
            Text = Messages.Message(303);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(560, 236);
            Controls.Add(new Label { Text = Messages.Message(1103) + Environment.NewLine + Environment.NewLine + Messages.Message(10301), Location = new Point(16, 12), Size = new Size(528, 96) });
            Controls.Add(new Label { Text = Messages.Message(1106) + " : " + m_strFolder, Location = new Point(16, 112), Size = new Size(528, 18), AutoEllipsis = true });
            m_labelCurrent.Location = new Point(16, 134);
            m_labelCurrent.Size = new Size(528, 18);
            m_labelCurrent.AutoEllipsis = true;
            m_labelCount.Location = new Point(16, 156);
            m_labelCount.Size = new Size(528, 18);
            m_buttonOK.Text = Messages.Message(FADDefine.MESSAGE_0000001009_OK);
            m_buttonOK.SetBounds(344, 192, 96, 28);
            m_buttonOK.Click += buttonOK_Click;
            m_buttonCancel.Text = Messages.Message(FADDefine.MESSAGE_0000000402_CANCEL);
            m_buttonCancel.SetBounds(448, 192, 96, 28);
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { m_labelCurrent, m_labelCount, m_buttonOK, m_buttonCancel });
            AcceptButton = m_buttonOK;
            CancelButton = m_buttonCancel;
            UIStyle.ApplyToDialog(this, m_buttonOK);
        }

        private async void buttonOK_Click(object sender, EventArgs e)
        {
            m_buttonOK.Enabled = false;
            m_buttonCancel.Enabled = false;
            // The await resumes on the UI thread, so setting DialogResult and closing happen there
            // once the whole tree is done.
            await Task.Run(() => Replace(m_strFolder));
            // ReplaceItem refreshes the labels only now and then, so this final call brings the
            // counts up to the last item.
            Show(Messages.Message(1091));
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Show(string strCurrent)
        {
            // The count text is built on the calling thread, so it captures the counters at the
            // moment of the call.
            string strCount = Messages.Message(1104) + " : " + m_nTotal + "    " + Messages.Message(1105) + " : " + m_nSkip;
            Lib.UI.Dispatcher.Invoke(this, () =>
            {
                m_labelCurrent.Text = Messages.Message(1107) + " : " + strCurrent;
                m_labelCount.Text = strCount;
            });
        }

        /// <summary>
        /// Each item below: inheritance on and its own entries removed. An item that cannot be
        /// changed is counted as skipped and logged.
        /// </summary>
        private void Replace(string strFolder)
        {
            string[] directories;
            try
            {
                // Subfolders are listed before any file is touched. If a listing fails, the folder
                // counts as one skip and none of its subfolders is visited. ReplaceItem catches
                // its own errors, so this catch is reached mainly by listing failures.
                directories = Directory.GetDirectories(strFolder);
                foreach (string strFile in Directory.GetFiles(strFolder))
                {
                    ReplaceItem(strFile, false);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error(strFolder, ex);
                m_nSkip++;
                return;
            }
            // Each subfolder's own entries are reset before its contents are walked.
            foreach (string strDirectory in directories)
            {
                ReplaceItem(strDirectory, true);
                Replace(strDirectory);
            }
        }

        private void ReplaceItem(string strPath, bool IsDirectory)
        {
            // The item is counted before the attempt, so a failed item appears in both the total
            // and the skipped count.
            m_nTotal++;
            try
            {
                FileSystemSecurity security = SecurityStore.Read(strPath, IsDirectory, AccessControlSections.Access);
                // Protection is turned off, so the item inherits again; the second flag only
                // matters when protecting.
                security.SetAccessRuleProtection(false, false);
                // Only explicit rules are taken (explicit true, inherited false), keyed by SID,
                // and gathered into a list before any removal.
                foreach (FileSystemAccessRule rule in security.GetAccessRules(true, false, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>().ToList())
                {
                    security.RemoveAccessRuleSpecific(rule);
                }
                SecurityStore.Write(strPath, IsDirectory, security);
            }
            catch (Exception ex)
            {
                FADLog.Error(strPath, ex);
                m_nSkip++;
            }
            // The labels refresh on the 1st, 51st, 101st and later items, since 1 % 50 and 51 % 50
            // both equal 1.
            if (m_nTotal % 50 == 1)
            {
                Show(strPath);
            }
        }
    }
}
