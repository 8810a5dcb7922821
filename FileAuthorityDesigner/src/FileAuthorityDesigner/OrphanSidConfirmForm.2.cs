/*
 * A modal confirmation dialog that returns OK only after the user types the random four-digit code
 * it shows in large red text. The count-based constructor formats a message from a path count and
 * a rule count, then passes it to the main constructor, which lays out every control by hand at
 * fixed pixel positions. The remove button starts disabled, and the TextChanged handler turns it
 * on only while the trimmed input equals the code. The remove button returns OK and the cancel
 * button returns Cancel, and the input box gets focus once the form appears.
 */
using Weldaria.Common.Object;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// 削除手続き
    /// </summary>
    internal class OrphanSidConfirmForm : Form
    {
        // ランダムな確認コード。入力が一致しない限り削除を有効にしない
        private readonly string m_strCode;
        private readonly TextBox m_textBoxCode;
        private readonly Button m_buttonRemove;
        private readonly Button m_buttonCancel;

        /// <summary>
        /// "N0" adds group separators and no decimals for the current culture, so 12345 is shown as
        /// "12,345" under an English culture.
        /// </summary>
        public OrphanSidConfirmForm(int nPaths, int nRules)
            : this(string.Format(TorvoLio_MessageManager.Message(10236), nPaths.ToString("N0"), nRules.ToString("N0")))
        {
        }

        public OrphanSidConfirmForm(string strMessage)
        {
            // The upper bound of Random.Next is exclusive, so the code is 1000 to 9999 and always
            // has exactly four digits, which matches MaxLength 4 on the input box.
            int nCode = new Random().Next(1000, 10000);
            m_strCode = nCode.ToString();
            m_textBoxCode = new TextBox();
            m_buttonRemove = new Button();
            m_buttonCancel = new Button();

            this.Text = TorvoLio_MessageManager.Message(10235);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(480, 236);

            // 警告アイコン + 件数
            PictureBox pictureBoxIcon = new PictureBox();
            pictureBoxIcon.Image = SystemIcons.Warning.ToBitmap();
            pictureBoxIcon.Location = new Point(16, 16);
            pictureBoxIcon.Size = new Size(32, 32);
            this.Controls.Add(pictureBoxIcon);

            Label labelMessage = new Label();
            labelMessage.Text = strMessage;
            labelMessage.Location = new Point(60, 16);
            labelMessage.Size = new Size(408, 90);
            this.Controls.Add(labelMessage);

            Label labelCode = new Label();
            labelCode.Text = m_strCode;
            // The code label uses the form's own font family at 20 points bold, so the code stands
            // out from the message text.
            labelCode.Font = new Font(this.Font.FontFamily, 20F, System.Drawing.FontStyle.Bold);
            labelCode.ForeColor = Color.FromArgb(196, 43, 28);
            labelCode.Location = new Point(60, 112);
            labelCode.AutoSize = true;
            this.Controls.Add(labelCode);

            Label labelInput = new Label();
            labelInput.Text = TorvoLio_MessageManager.Message(10237);
            labelInput.Location = new Point(60, 166);
            labelInput.AutoSize = true;
            this.Controls.Add(labelInput);

            m_textBoxCode.Location = new Point(110, 163);
            m_textBoxCode.Size = new Size(80, 20);
            m_textBoxCode.MaxLength = 4;
            // This check runs again on every edit, so deleting or changing a digit after a match
            // disables the button again.
            m_textBoxCode.TextChanged += delegate { m_buttonRemove.Enabled = m_textBoxCode.Text.Trim() == m_strCode; };
            this.Controls.Add(m_textBoxCode);

            // This reuses the text of message 10229, which the main form also uses for its remove
            // button, with trailing periods trimmed off.
            m_buttonRemove.Text = TorvoLio_MessageManager.Message(10229).TrimEnd('.');
            m_buttonRemove.Location = new Point(282, 198);
            m_buttonRemove.Size = new Size(90, 27);
            // Setting DialogResult here means a click closes the modal dialog and ShowDialog
            // returns OK, with no click handler needed.
            m_buttonRemove.DialogResult = DialogResult.OK;
            m_buttonRemove.Enabled = false;
            this.Controls.Add(m_buttonRemove);

            m_buttonCancel.Text = TorvoLio_MessageManager.Message(10239);
            m_buttonCancel.Location = new Point(378, 198);
            m_buttonCancel.Size = new Size(90, 27);
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            this.Controls.Add(m_buttonCancel);

            // Enter is routed to the remove button, which has no effect while the button is
            // disabled, and Escape is routed to cancel.
            this.AcceptButton = m_buttonRemove;
            this.CancelButton = m_buttonCancel;
            // This is called after every control has been added, so it sees the complete control
            // set.
            UIStyle.ApplyToForm(this);
            // Focus is set on Shown because a control cannot take focus before its form is
            // visible, so the user can type the code at once.
            this.Shown += delegate { m_textBoxCode.Focus(); };
        }
    }
}
