/*
 * Adds a network place to the folder tree: a server (\\server) or a share (\\server\share).
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Collects a UNC path for a server or share and says which of the two it is. On Connect the
    /// typed text is trimmed of spaces and trailing backslashes and must begin with two
    /// backslashes; if it does, it is stored in m_strNetwork, its kind in m_TypeNetworkConnect, and
    /// the dialog closes with OK. A rejected entry shows a warning and leaves the dialog open.
    /// Closing with the other button returns Cancel and leaves both fields at "" and None. The
    /// caller reads those two public fields after the dialog returns.
    /// </summary>
    internal class NetworkConnect : Form
    {
        public enum TypeNetworkConnect { None, Share, Server }

        /// <summary>
        /// The length is measured after trimming, so "\\a" (3 characters) is the shortest entry
        /// that passes.
        /// </summary>
        private const int MIN_LENGTH = 3;

        public string m_strNetwork = "";
        public TypeNetworkConnect m_TypeNetworkConnect = TypeNetworkConnect.None;
        private readonly TextBox m_textBoxNetwork = new TextBox { Name = "textBoxNetwork" };

        public NetworkConnect()
        {
            Text = Messages.Message(1035);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(440, 124);
            Controls.Add(new Label { Text = Messages.Message(1112), Location = new Point(16, 16), AutoSize = true });
            m_textBoxNetwork.SetBounds(16, 38, 408, 23);
            Controls.Add(m_textBoxNetwork);
            Controls.Add(new Label { Text = Messages.Message(1113) + "   " + Messages.Message(1114), Location = new Point(16, 66), AutoSize = true, ForeColor = Color.Gray });
            Button connect = new Button { Name = "buttonConnect", Text = Messages.Message(1036) };
            connect.SetBounds(224, 88, 96, 28);
            connect.Click += buttonConnect_Click;
            Button close = new Button { Text = Messages.Message(1037), DialogResult = DialogResult.Cancel };
            close.SetBounds(328, 88, 96, 28);
            Controls.Add(connect);
            Controls.Add(close);
            AcceptButton = connect;
            CancelButton = close;
            UIStyle.ApplyToDialog(this, connect);
        }

        private void buttonConnect_Click(object sender, EventArgs e)
        {
            // Spaces go first, then trailing backslashes: "  \\srv\share\  " becomes
            // "\\srv\share".
            string strNetwork = m_textBoxNetwork.Text.Trim().TrimEnd('\\');
            if (!strNetwork.StartsWith(@"\\"))
            {
                MessageDialog.Show(this, Messages.Message(1038), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (strNetwork.Length < MIN_LENGTH)
            {
                // The message is built as the required count followed by the text of message 1039.
                MessageDialog.Show(this, MIN_LENGTH + Messages.Message(1039), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            m_strNetwork = strNetwork;
            // The search for a backslash starts at index 2, after the leading pair. "\\srv" has
            // none there, so it is a Server. "\\srv\share" has one at index 5, so it is a Share,
            // as is any deeper path.
            m_TypeNetworkConnect = strNetwork.IndexOf('\\', 2) < 0 ? TypeNetworkConnect.Server : TypeNetworkConnect.Share;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
