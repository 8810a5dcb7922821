/*
 * A small modal dialog: a message, an optional note under it and a row of buttons; each button
 * records its answer and closes the dialog (closing it otherwise leaves the answer as it was).
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
    internal class ChoiceDialog : Form
    {
        protected readonly Label m_labelNote = new Label();

        /// <summary>
        /// In batch mode nothing is written yet: the note says so instead.
        /// </summary>
        public void ShowBatchNote()
        {
            m_labelNote.Text = Lib.Messages.Message(47);
        }

        protected void Build(string strTitle, string strMessage, string strNote, params Tuple<string, Action>[] buttons)
        {
            Text = strTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(520, 0);
            Label label = new Label { Text = strMessage, Location = new Point(16, 16), MaximumSize = new Size(488, 0), AutoSize = true };
            Controls.Add(label);
            m_labelNote.Text = strNote;
            m_labelNote.ForeColor = Color.FromArgb(196, 43, 28);
            m_labelNote.Location = new Point(16, label.Bottom + 12);
            m_labelNote.AutoSize = true;
            Controls.Add(m_labelNote);
            int x = ClientSize.Width - 16;
            int y = m_labelNote.Bottom + 16;
            for (int i = buttons.Length - 1; i >= 0; i--)
            {
                Tuple<string, Action> answer = buttons[i];
                Button button = new Button { Text = answer.Item1, Size = new Size(96, 28) };
                x -= button.Width;
                button.Location = new Point(x, y);
                x -= 8;
                button.Click += (sender, e) => { answer.Item2(); Close(); };
                Controls.Add(button);
                if (i == 0)
                {
                    AcceptButton = button;
                }
            }
            ClientSize = new Size(ClientSize.Width, y + 28 + 16);
            UIStyle.ApplyToDialog(this);
        }
    }
}
