/*
 * The dialog of a review tool that reads authority outputs and writes a report: a row per input
 * workbook, the report to create, one option, and Create / Close. The tool's work runs off the UI
 * thread while the dialog shows that it is busy; afterwards the user may open the report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Subclasses pass the message ids and the report prefix to the constructor and implement
    /// Create. This class lays out the rows, checks for empty boxes, runs Create off the UI thread
    /// and offers to open the result.
    /// </summary>
    internal abstract class ReportToolForm : Form
    {
        /// <summary>
        /// There is one box per entry of anInputLabel, in order. Create receives their texts in
        /// this order, and Browse treats the last box as the one that suggests the report name.
        /// </summary>
        private readonly List<TextBox> m_inputs = new List<TextBox>();
        private readonly TextBox m_textBoxReport = new TextBox();
        private readonly CheckBox m_checkBoxOption = new CheckBox();
        private readonly Button m_buttonCreate = new Button();
        private readonly Button m_buttonClose = new Button();
        private readonly Label m_labelStatus = new Label();
        private readonly string m_strReportPrefix;
        private readonly int m_nMissingMessage;

        /// <param name="anInputLabel">message ids of the input workbooks' labels, one row each</param>
        /// <param name="nMissingMessage">message id shown when a box is empty</param>
        /// <param name="strReportPrefix">start of the report name suggested beside the last input</param>
        protected ReportToolForm(int nTitle, int nDescription, int[] anInputLabel, int nOption, int nMissingMessage, string strReportPrefix)
        {
            m_nMissingMessage = nMissingMessage;
            m_strReportPrefix = strReportPrefix;
            Text = Messages.Message(nTitle);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // With scaling off, the fixed pixel positions below are used as they stand.
            AutoScaleMode = AutoScaleMode.None;

            UIStyle.AddDescription(this, Messages.Message(nDescription), new Rectangle(12, 12, 616, 54));
            // Rows are 32 pixels apart, starting at 76, and everything below follows the last row:
            // with two inputs, the report row is at 140, the option at 173, the status at 201, the
            // buttons at 226, and the client height is 261.
            int y = 76;
            foreach (int nLabel in anInputLabel)
            {
                TextBox textBox = new TextBox();
                m_inputs.Add(textBox);
                AddRow(y, Messages.Message(nLabel), textBox, false);
                y += 32;
            }
            AddRow(y, Messages.Message(10196), m_textBoxReport, true);

            m_checkBoxOption.Text = Messages.Message(nOption);
            m_checkBoxOption.Location = new Point(185, y + 33);
            m_checkBoxOption.AutoSize = true;
            Controls.Add(m_checkBoxOption);

            m_labelStatus.Location = new Point(12, y + 61);
            m_labelStatus.Size = new Size(616, 18);
            Controls.Add(m_labelStatus);

            m_buttonCreate.Text = Messages.Message(10158);
            m_buttonCreate.Location = new Point(442, y + 86);
            m_buttonCreate.Size = new Size(90, 25);
            m_buttonCreate.Click += buttonCreate_Click;
            Controls.Add(m_buttonCreate);

            m_buttonClose.Text = Messages.Message(10165);
            m_buttonClose.Location = new Point(538, y + 86);
            m_buttonClose.Size = new Size(90, 25);
            m_buttonClose.Click += (sender, e) => Close();
            Controls.Add(m_buttonClose);

            ClientSize = new Size(640, y + 121);
            // Enter runs Create and Esc closes the dialog.
            AcceptButton = m_buttonCreate;
            CancelButton = m_buttonClose;

            UIStyle.ApplyToForm(this, m_buttonCreate);
        }

        /// <summary>
        /// Writes the report from the inputs; runs off the UI thread and returns the text shown
        /// when it is done.
        /// </summary>
        protected abstract string Create(string[] astrInput, string strReport, bool IsOption);

        private void AddRow(int y, string strLabel, TextBox textBox, bool IsSave)
        {
            // The label sits 3 pixels lower, and the browse button 1 pixel higher, to line up with
            // the text box.
            Controls.Add(new Label { Text = strLabel, Location = new Point(12, y + 3), Size = new Size(170, 18) });
            textBox.Location = new Point(185, y);
            textBox.Size = new Size(355, 20);
            Controls.Add(textBox);
            Button button = new Button { Text = Messages.Message(10159), Location = new Point(546, y - 1), Size = new Size(82, 23) };
            // The lambda captures this row's box and mode, so each browse button fills its own
            // box.
            button.Click += (sender, e) => Browse(textBox, IsSave);
            Controls.Add(button);
        }

        private void Browse(TextBox textBox, bool IsSave)
        {
            // The report row gets a save dialog and the input rows an open dialog; all of them use
            // the filter of message 10164.
            using (FileDialog dialog = IsSave ? new SaveFileDialog() : new OpenFileDialog())
            {
                dialog.Filter = Messages.Message(10164);
                // Cancelling leaves the box unchanged and suggests nothing.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                textBox.Text = dialog.FileName;
            }
            // A name is suggested only when the last input is chosen and the report box is still
            // empty: the input's folder, the prefix, the local time as yyyyMMdd_HHmmss and .xlsx.
            // A name that was already typed is kept.
            if (textBox == m_inputs[m_inputs.Count - 1] && m_textBoxReport.Text == "")
            {
                m_textBoxReport.Text = Path.Combine(Path.GetDirectoryName(textBox.Text), m_strReportPrefix + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx");
            }
        }

        private async void buttonCreate_Click(object sender, EventArgs e)
        {
            // All values are read here on the UI thread, because Create runs on a pool thread and
            // must not touch the controls.
            string[] astrInput = m_inputs.ConvertAll(t => AuthorityOutput.ToPathText(t.Text)).ToArray();
            string strReport = AuthorityOutput.ToPathText(m_textBoxReport.Text);
            bool IsOption = m_checkBoxOption.Checked;
            // If any box is empty after conversion, the missing message is shown and nothing is
            // disabled.
            if (Array.IndexOf(astrInput, "") >= 0 || strReport == "")
            {
                MessageDialog.Show(this, Messages.Message(m_nMissingMessage), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            SetBusy(true);
            try
            {
                // An exception thrown in Create is rethrown at this await and handled by the catch
                // below.
                string strMessage = await Task.Run(() => Create(astrInput, strReport, IsOption));
                if (MessageDialog.Show(this, strMessage + Environment.NewLine + Messages.Message(10162),
                    Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    // The report opens in the program associated with its file type.
                    Process.Start(strReport);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error(GetType().Name, ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // This runs after success, after failure and after either message box, so the
                // dialog is always re-enabled.
                SetBusy(false);
            }
        }

        private void SetBusy(bool IsBusy)
        {
            // Only the form's direct controls are switched, and they include the Close button, so
            // it is disabled while busy too.
            foreach (Control control in Controls)
            {
                control.Enabled = !IsBusy;
            }
            // The status label is re-enabled so that its busy text is not drawn greyed.
            m_labelStatus.Enabled = true;
            m_labelStatus.Text = IsBusy ? Messages.Message(10160) : "";
            Cursor = IsBusy ? Cursors.WaitCursor : Cursors.Default;
        }
    }
}
