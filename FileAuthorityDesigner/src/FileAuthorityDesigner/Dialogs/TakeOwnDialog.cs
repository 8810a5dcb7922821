/*
 * Take ownership: which account becomes the owner - the signed-in user, or the Administrators
 * group or Administrator of the domain or of the machine that holds the item (a domain controller
 * has no accounts of its own).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Turns one of five radio choices into the domain and account that are to become the owner,
    /// returned in retDom and retAcc. The caller fills dcLists and hostName before showing the
    /// dialog. On Load, EnableChoices enables choices 1 and 2 only when this PC is joined to a
    /// domain. It enables choices 3 and 4 only when hostName is set and is not a domain controller
    /// by either test. Answer runs when OK is clicked, before the dialog closes with OK.
    /// </summary>
    internal class TakeOwnDialog : Form
    {
        /// <summary>The server of the item, as given.</summary>
        public string mName;
        /// <summary>The domain controllers (short name → address).</summary>
        public Dictionary<string, string> dcLists = new Dictionary<string, string>();
        /// <summary>The host name of the server of the item.</summary>
        public string hostName;
        /// <summary>
        /// retDom and retAcc are set only by Answer, so after Cancel they keep whatever they held
        /// before.
        /// </summary>
        public string retDom;
        public string retAcc;

        private readonly RadioButton[] m_choices = new RadioButton[5];

        public TakeOwnDialog()
        {
            Text = Messages.Message(1267);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 216);
            GroupBox group = new GroupBox { Text = Messages.Message(1268), Location = new Point(12, 12), Size = new Size(356, 156) };
            for (int i = 0; i < m_choices.Length; i++)
            {
                // The captions are the consecutive messages 1269 to 1273. Choices are referred to
                // by index in EnableChoices and Answer, so the order of the array matters.
                m_choices[i] = new RadioButton { Name = "radioChoice" + i, Text = Messages.Message(1269 + i), Location = new Point(12, 22 + 26 * i), AutoSize = true };
                group.Controls.Add(m_choices[i]);
            }
            // Choice 0, the signed-in user, is checked at first and is never disabled.
            m_choices[0].Checked = true;
            Controls.Add(group);
            Button ok = new Button { Name = "buttonOK", Text = Messages.Message(FADDefine.MESSAGE_0000001009_OK), DialogResult = DialogResult.OK };
            ok.SetBounds(168, 178, 96, 28);
            ok.Click += (sender, e) => Answer();
            Button cancel = new Button { Text = Messages.Message(FADDefine.MESSAGE_0000000402_CANCEL), DialogResult = DialogResult.Cancel };
            cancel.SetBounds(272, 178, 96, 28);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            Load += (sender, e) => EnableChoices();
            UIStyle.ApplyToDialog(this, ok);
        }

        private string Domain
        {
            // The domain or workgroup of this PC is looked up anew each time it is read.
            get { return NetServers.GetDomainInfo(AccountDirectory.ThisPCMachineName).DomainOrWorkgroupName; }
        }

        private void EnableChoices()
        {
            bool IsDomain = NetServers.IsThisPCJoinedToDomain;
            // The dcLists keys are compared with the host name upper-cased. An empty hostName
            // gives false, and so does a host that is a domain controller by either check.
            bool IsLocal = !string.IsNullOrEmpty(hostName) && !dcLists.ContainsKey(hostName.ToUpper()) && !NetServers.IsDomainController(hostName);
            m_choices[1].Enabled = m_choices[2].Enabled = IsDomain;
            m_choices[3].Enabled = m_choices[4].Enabled = IsLocal;
        }

        private void Answer()
        {
            // Choice 0 keeps these defaults, the signed-in user's own domain and name.
            retDom = Environment.UserDomainName;
            retAcc = Environment.UserName;
            if (m_choices[1].Checked || m_choices[2].Checked)
            {
                // Example: choice 2 gives this PC's domain with "Administrator", while choice 1
                // gives the same domain with "Administrators".
                retDom = Domain;
            }
            else if (m_choices[3].Checked || m_choices[4].Checked)
            {
                // Example: choice 3 gives hostName with "Administrators", and choice 4 gives
                // hostName with "Administrator".
                retDom = hostName;
            }
            if (m_choices[1].Checked || m_choices[3].Checked)
            {
                retAcc = "Administrators";
            }
            else if (m_choices[2].Checked || m_choices[4].Checked)
            {
                retAcc = "Administrator";
            }
        }
    }
}
