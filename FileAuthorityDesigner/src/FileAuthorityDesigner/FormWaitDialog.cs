/*
 * A modeless window that tells how a long account lookup is going; the user closes it (or presses
 * Cancel) to give up waiting, which its owner reads as a cancel.
 */
using System.Drawing;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    public class FormWaitDialog : Form
    {
        private readonly Label m_message = new Label();

        public FormWaitDialog()
        {
            Button cancel = new Button();
            cancel.Text = Messages.Message(FADDefine.MESSAGE_0000000402_CANCEL);
            cancel.Dock = DockStyle.Bottom;
            cancel.Click += (sender, e) => Close();
            m_message.Dock = DockStyle.Fill;
            m_message.Padding = new Padding(12);
            Controls.Add(m_message);
            Controls.Add(cancel);
            CancelButton = cancel;
            ClientSize = new Size(420, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            UIStyle.ApplyToDialog(this);
        }

        public void SetMessage(string message)
        {
            Text = Owner != null ? Owner.Text : Application.ProductName;
            m_message.Text = message;
        }
    }
}
