/*
 * Shows a progress dialog with no close button while a long permission job runs, so the user can
 * tell the program is still working. The constructor lays out the target path, a status line and a
 * description. It then starts a half-second timer whose ticks call UpdateStatus, which reads the
 * elapsed time from a stopwatch started with the form and, when an ItemCounter is given, that
 * counter's running total. The remaining-time estimate comes from that total and the supplied
 * rate, and DurationText formats it. Disposing the form stops the timer and cancels the counter.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime;
using System.Threading;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    //============================================================
    // 権限設定の進行中ダイアログ
    // 目的:長い処理のため「落ちたのか動いているのか」を常に示す
    // 条件:閉じるボタンを付けない
    //============================================================
    internal class CommitProgressForm : Form
    {
        /// <summary>
        /// May be null; then only the elapsed time is shown and nothing is cancelled on dispose.
        /// </summary>
        private readonly ItemCounter m_counter;
        /// <summary>
        /// Items per second: UpdateStatus divides the item count by it to get the total seconds,
        /// and a value of zero or less turns the estimate off.
        /// </summary>
        private readonly double m_dRate;
        private readonly Label m_labelStatus = new Label();
        private readonly System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();
        private readonly Stopwatch m_stopwatch = Stopwatch.StartNew();
        /// <summary>
        /// Guards Dispose so the timer and the counter are released only once, even if Dispose runs
        /// again.
        /// </summary>
        private bool m_IsDisposed;

        //============================================================
        // 画面構築
        // 目的:対象パスを見せて処理の対象を利用者が取り違えないようにする
        //============================================================
        public CommitProgressForm(string strPath, ItemCounter counter, double dRate)
        {
            m_counter = counter;
            m_dRate = dRate;

            Text = Messages.Message(10302);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ShowInTaskbar = false;
            ShowIcon = false;
            ClientSize = new Size(520, 116);

            Label labelPath = new Label();
            labelPath.Bounds = new Rectangle(14, 14, 492, 20);
            labelPath.AutoEllipsis = true;
            // AutoEllipsis trims a long path with an ellipsis to fit the fixed label width instead
            // of wrapping it.
            labelPath.Text = strPath;
            Controls.Add(labelPath);

            m_labelStatus.Bounds = new Rectangle(14, 40, 492, 20);
            Controls.Add(m_labelStatus);

            UIStyle.AddDescription(this, Messages.Message(10304), new Rectangle(14, 66, 492, 40));

            UIStyle.ApplyToDialog(this);

            m_timer.Interval = 500;
            m_timer.Tick += (sender, e) => UpdateStatus();
            m_timer.Start();
            // Called once directly so the status line is filled right away rather than after the
            // first 500 ms tick.
            UpdateStatus();
        }

        //============================================================
        // 進行状況の更新
        // 目的:経過時間・項目数・概算を表示し続ける
        //============================================================
        private void UpdateStatus()
        {
            TimeSpan elapsed = m_stopwatch.Elapsed;
            // Whole minutes plus two-digit seconds, with no hour field: 125.4 s gives "2:05" and
            // 3725 s gives "62:05".
            string strElapsed = (int)elapsed.TotalMinutes + ":" + elapsed.Seconds.ToString("00");
            if (m_counter == null)
            {
                m_labelStatus.Text = string.Format(Messages.Message(10306), strElapsed);
                return;
            }

            string strText = string.Format(Messages.Message(10303), strElapsed, m_counter.Count.ToString("#,0"));

            //概算は項目数と処理速度から出す。数え終わるまでは出さない
            if (!m_counter.IsComplete)
            {
                strText += Messages.Message(10305);
            }
            else if (m_dRate > 0)
            {
                // Estimated total time minus time already spent: 12,000 items at 100 per second is
                // 120 s, so after 45 s this gives 75 s left.
                double dSeconds = m_counter.Count / m_dRate - elapsed.TotalSeconds;
                // Five seconds or less uses a fixed message in place of a duration.
                string strEstimatedText = dSeconds > 5 ? 
                    string.Format(Messages.Message(10309), DurationText(dSeconds)) :
                    Messages.Message(10310);
                strText += strEstimatedText;
            }
            m_labelStatus.Text = strText;
        }

        //============================================================
        // 残り時間の表示
        // 目的:分と秒が混ざる中途半端な表現にしない
        //============================================================
        public static string DurationText(double dSeconds)
        {
            if (dSeconds < 60)
            {
                // Seconds are rounded up and never shown below 1, so 0.2 s gives 1.
                return string.Format(Messages.Message(10311), Math.Max(1, (int)Math.Ceiling(dSeconds)));
            }
            // Minutes are rounded up: 75 s gives 2 and 3,700 s gives 62.
            int nMinute = (int)Math.Ceiling(dSeconds / 60);
            if (nMinute < 60)
            {
                return string.Format(Messages.Message(10312), nMinute);
            }
            // Hours and leftover minutes: 62 minutes becomes 1 and 2.
            return string.Format(Messages.Message(10313),  nMinute / 60, nMinute % 60);
        }

        //============================================================
        // 後始末
        // 目的:閉じた場合に数え上げのスレッドを止める
        //============================================================
        protected override void Dispose(bool disposing)
        {
            if (disposing && !m_IsDisposed)
            {
                m_IsDisposed = true;
                m_timer.Stop();
                m_timer.Dispose();
                if (m_counter != null)
                {
                    // Stops the background count when the dialog closes, so it does not keep
                    // walking folders after the job ends.
                    m_counter.Cancel();
                }
            }
            base.Dispose(disposing);
        }
    }
}
