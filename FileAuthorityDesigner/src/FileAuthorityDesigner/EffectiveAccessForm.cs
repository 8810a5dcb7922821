/*
 * Collects an account name, two file paths and an inherited-permissions flag, then runs
 * EffectiveAccess.Create on a thread pool thread to build the report. AddRow builds each label and
 * text box row and, when asked, a browse button wired to Browse. Browse fills the box from a
 * standard file dialog and can propose a report name. buttonCreate_Click checks the inputs and
 * calls SetBusy to lock the dialog. It then awaits the job, shows the row count and any warning,
 * and offers to open the report. The dialog is unlocked whether the job succeeded or threw.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;

namespace FileAuthorityDesigner
{
    //============================================================
    // 見かけ上の取得権限表の作成ダイアログ
    // 目的:対象アカウントが各フォルダの NTFS 権限に対して実際に何を取得できるかを Excel 化する
    // 注意:重い処理は UI スレッドから分離し、処理中は状態表示を出す
    //============================================================
    internal class EffectiveAccessForm : Form
    {
        private readonly TextBox m_textBoxAccount = new TextBox();
        private readonly TextBox m_textBoxOutput = new TextBox();
        private readonly TextBox m_textBoxReport = new TextBox();
        private readonly CheckBox m_checkBoxInherited = new CheckBox();
        private readonly Button m_buttonCreate = new Button();
        private readonly Button m_buttonClose = new Button();
        private readonly Label m_labelStatus = new Label();

        //============================================================
        // 画面構築
        //============================================================
        public EffectiveAccessForm()
        {       
            Text = Messages.Message(10175);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // The layout uses fixed pixel positions, so automatic scaling is turned off to keep
            // them lined up.
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(640, 261);

            UIStyle.AddDescription(this, Messages.Message(10184), new Rectangle(12, 12, 616, 54));
            AddRow(76, Messages.Message(10188), m_textBoxAccount);
            // false gives this row an open-file dialog rather than a save dialog.
            AddRow(108, Messages.Message(10189), m_textBoxOutput, false);
            // true gives the report row a save dialog.
            AddRow(140, Messages.Message(10196), m_textBoxReport, true);

            m_checkBoxInherited.Text = Messages.Message(10190);
            m_checkBoxInherited.Location = new Point(185, 173);
            m_checkBoxInherited.AutoSize = true;
            Controls.Add(m_checkBoxInherited);

            m_labelStatus.Location = new Point(12, 201);
            m_labelStatus.Size = new Size(616, 18);
            Controls.Add(m_labelStatus);

            m_buttonCreate.Text = Messages.Message(10158); 
            m_buttonCreate.Location = new Point(442, 226);
            m_buttonCreate.Size = new Size(90, 25);
            m_buttonCreate.Click += buttonCreate_Click;
            Controls.Add(m_buttonCreate);

            m_buttonClose.Text = Messages.Message(10165); 
            m_buttonClose.Location = new Point(538, 226);
            m_buttonClose.Size = new Size(90, 25);
            m_buttonClose.Click += (sender, e) => Close();
            Controls.Add(m_buttonClose);

            // Enter runs the job and Esc closes the dialog.
            AcceptButton = m_buttonCreate;
            CancelButton = m_buttonClose;

            UIStyle.ApplyToForm(this, m_buttonCreate);
        }

        //============================================================
        // 入力行の追加
        // 目的:ラベル、入力欄、任意の参照ボタンをダイアログ幅にそろえて配置する
        //============================================================
        private void AddRow(int y, string strLabel, TextBox textBox, bool? IsSave = null)
        {
            Label label = new Label();
            label.Text = strLabel;
            label.Location = new Point(12, y + 3);
            label.Size = new Size(170, 18);
            Controls.Add(label);

            textBox.Location = new Point(185, y);
            // The narrower box ends at 540, so the 82-pixel button fits at 546 and ends at 628,
            // the same right edge as a full-width box (185 + 443).
            textBox.Size = IsSave == null ? new Size(443, 20) : new Size(355, 20);//ボタンがつく場合は少し小さくしておく
            Controls.Add(textBox);

            if (IsSave != null)
            {
                Button button = new Button();
                button.Text = Messages.Message(10159);
                button.Location = new Point(546, y - 1);
                button.Size = new Size(82, 23);
                // IsSave always has a value here, because the button is only created when it is
                // not null.
                button.Click += (sender, e) => Browse(textBox, IsSave.Value);
                Controls.Add(button);
            }
        }

        //============================================================
        // 参照ダイアログ
        // 目的:入力と保存先を標準ダイアログで指定する
        // 補足:出力欄の参照でレポート欄が空なら、同じ場所へレポート名を提示する
        //============================================================
        private void Browse(TextBox textBox, bool IsSave)
        {
            using (FileDialog dialog = IsSave ? new SaveFileDialog() : new OpenFileDialog())
            {
                dialog.Filter = Messages.Message(10164); 
                // Starts the dialog at the current path if one was typed.
                if (textBox.Text != "")
                {
                    try
                    {
                        // Path methods throw ArgumentException on text that is not a valid path;
                        // the dialog then opens with its defaults.
                        dialog.InitialDirectory = Path.GetDirectoryName(textBox.Text);
                        dialog.FileName = Path.GetFileName(textBox.Text);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    // Cancelling leaves the text box and the report suggestion untouched.
                    return;
                }
                textBox.Text = dialog.FileName;
            }
            // Runs only after a file was chosen for the input row, and only when no report path
            // was typed, so a user's entry is never overwritten.
            if (textBox == m_textBoxOutput && m_textBoxReport.Text == "")
            {
                string strAccount = m_textBoxAccount.Text.Trim().Replace('\\', '_');
                // The report is proposed in the chosen file's folder. The account part is left out
                // when the account box is empty, and the current time is added in yyyyMMdd_HHmmss
                // form.
                m_textBoxReport.Text = Path.Combine(
                    Path.GetDirectoryName(textBox.Text),
                    "EffectiveAccess_" + (strAccount == "" ? "" : strAccount + "_") + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx");
            }
        }

        //============================================================
        // 作成実行
        // 目的:処理中を明示したうえで重い作成処理を別スレッドで実行する
        //============================================================
        private async void buttonCreate_Click(object sender, EventArgs e)
        {
            // Every input is read on the UI thread before the job starts, so the background task
            // never touches the controls.
            string strAccount = m_textBoxAccount.Text.Trim();
            string strOutput = m_textBoxOutput.Text.Trim();
            string strReport = m_textBoxReport.Text.Trim();
            bool IsInherited = m_checkBoxInherited.Checked;

            // All three text fields are required; the check box is not.
            if (strAccount == "" || strOutput == "" || strReport == "")
            {
                MessageDialog.Show(this, 
                    Messages.Message(10192),
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            SetBusy(true);
            try
            {
                // Awaiting returns to the UI thread, so the message boxes below run on it. An
                // exception from Create is rethrown here and handled by the catch.
                EffectiveAccess.Result result = await Task.Run(() =>
                    EffectiveAccess.Create(strAccount, strOutput, strReport, IsInherited));

                // The row count gets group separators, for example 12345 shows as "12,345" in an
                // English culture.
                string strMessage = Messages.Message(10191) + result.Rows.ToString("N0");
                if (result.Warning != "")
                {
                    strMessage += System.Environment.NewLine + result.Warning;
                }
                if (MessageDialog.Show(this, 
                    strMessage + System.Environment.NewLine + Messages.Message(10162), 
                    Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    // Opens the report with the program registered for its file type; a failure
                    // here also lands in the catch below.
                    Process.Start(strReport);
                }
            }
            catch (Exception ex)
            {
                // Error records are written whatever the detail-log setting, then the message is
                // shown to the user.
                FADLog.Error("EffectiveAccessForm", ex);
                MessageDialog.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Runs on every path, so the dialog never stays locked.
                SetBusy(false);
            }
        }

        //============================================================
        // 処理中表示
        // 目的:処理中は操作を止め、処理中であることを明確にする
        //============================================================
        private void SetBusy(bool IsBusy)
        {
            // Only the form's direct children are switched. This includes the close button, so the
            // dialog cannot be cancelled through it while the job runs.
            foreach (Control control in Controls)
            {
                control.Enabled = !IsBusy;
            }
            // Kept enabled so the busy text is not drawn greyed out.
            m_labelStatus.Enabled = true;
            m_labelStatus.Text = IsBusy ? Messages.Message(10160) : "";
            Cursor = IsBusy ? Cursors.WaitCursor : Cursors.Default;
        }
    }
}
