/*
 * Shows a modal confirmation dialog with a random four-digit code and enables its confirm button
 * only while the typed text matches that code. The count-based constructor formats message 10236
 * with the path and rule counts; the other constructors first build every control through the
 * message-only constructor, then replace the button text or the title.
 */
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
    internal class OrphanSidConfirmForm : Form
    {
        /// <summary>
        /// Chosen once per dialog instance, so reopening the dialog gives a new code.
        /// </summary>
        readonly string m_strCode;
        readonly TextBox m_textBoxCode;
        readonly Button m_buttonRemove;
        readonly Button m_buttonCancel;

        /// <summary>
        /// Counts are formatted with N0 before they go into the message.
        /// </summary>
        public OrphanSidConfirmForm(int nPaths, int nRules)
            : this(string.Format(FileAuthorityDesigner.Lib.Messages.Message(10236),
                nPaths.ToString("N0"), nRules.ToString("N0")))
        {
        }

        public OrphanSidConfirmForm(string strMessage, string strButton)
            : this(strMessage)
        {
            m_buttonRemove.Text = strButton;
        }

        public OrphanSidConfirmForm(string strMessage, string strButton, string strTitle)
            : this(strMessage, strButton)
        {
            Text = strTitle;
        }

        public OrphanSidConfirmForm(string strMessage)
        {
            // The upper bound of Next is exclusive, so the code lies between 1000 and 9999 and
            // always has four digits, which matches MaxLength on the input box.
            Random random = new Random();
            int nCode = random.Next(1000, 10000);
            m_strCode = nCode.ToString();
            m_textBoxCode = new TextBox();
            m_buttonRemove = new Button();
            m_buttonCancel = new Button();
            Text = Messages.Message(10235);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(480, 236);

            PictureBox pictureBox = new PictureBox();
            pictureBox.Image = SystemIcons.Warning.ToBitmap();
            pictureBox.Location = new Point(16, 16);
            pictureBox.Size = new Size(32, 32);
            Controls.Add(pictureBox);

            Label label = new Label();
            label.Text = strMessage;
            label.Location = new Point(60, 16);
            label.Size = new Size(408, 90);
            Controls.Add(label);

            Label labelCode = new Label();
            labelCode.Text = m_strCode;
            labelCode.Font = new Font(Font.FontFamily, 20.0f, FontStyle.Bold);
            labelCode.ForeColor = Color.FromArgb(196, 43, 28);
            labelCode.Location = new Point(60, 112);
            labelCode.AutoSize = true;
            Controls.Add(labelCode);

            Label labelInput = new Label();
            labelInput.Text = Messages.Message(10237);
            labelInput.Location = new Point(60, 166);
            labelInput.AutoSize = true;
            Controls.Add(labelInput);

            m_textBoxCode.Location = new Point(110, 163);
            m_textBoxCode.Size = new Size(80, 20);
            m_textBoxCode.MaxLength = 4;
            // Checked on every edit: the button is enabled only while the trimmed text equals the
            // code, and disabled again as soon as it differs.
            m_textBoxCode.TextChanged += delegate { m_buttonRemove.Enabled = m_textBoxCode.Text.Trim() == m_strCode; };
            Controls.Add(m_textBoxCode);

            // Trailing periods are trimmed from the shared remove-button text.
            m_buttonRemove.Text = Messages.Message(10229).TrimEnd('.');
            m_buttonRemove.Location = new Point(282, 198);
            m_buttonRemove.Size = new Size(90, 27);
            // Clicking it closes the dialog and makes ShowDialog return OK, which the caller
            // requires before removing anything.
            m_buttonRemove.DialogResult = DialogResult.OK;
            m_buttonRemove.Enabled = false;
            Controls.Add(m_buttonRemove);

            m_buttonCancel.Text = Messages.Message(10239);
            m_buttonCancel.Location = new Point(378, 198);
            m_buttonCancel.Size = new Size(90, 27);
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(m_buttonCancel);

            AcceptButton = m_buttonRemove;
            CancelButton = m_buttonCancel;
            UIStyle.ApplyToForm(this);
            // Focus moves to the input box once the dialog is visible, so the code can be typed
            // right away.
            Shown += delegate { m_textBoxCode.Focus(); };
        }
    }
}
