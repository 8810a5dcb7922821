using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using Xunit;

// The program keeps its messages, settings and log switches in static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FileAuthorityDesigner.Tests
{
    /// <summary>
    /// The start-up steps that every test needs, done once for the test run.
    /// </summary>
    internal static class TestEnvironment
    {
        private static readonly object s_lock = new object();

        public static void Init()
        {
            lock (s_lock)
            {
                if (Messages.IsInitialized) return;
                Messages.Init();
                FADDefine.Init_Dic();
                FADConfig.fadConval = new FADConVal();
            }
        }

        /// <summary>
        /// Today's lines of the program's log that hold the text.
        /// </summary>
        public static string[] LogLinesWith(string text)
        {
            string file = Path.Combine(FADLog.LogFolder, "FAD_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            return File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Contains(text)).ToArray() : new string[0];
        }

        /// <summary>
        /// Runs the action and presses the button with the text in each modal dialog it shows.
        /// </summary>
        public static void PressInDialogs(Action action, string buttonText)
        {
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Button button in Application.OpenForms.Cast<Form>().Where(f => f.Modal).SelectMany(f => f.Controls.OfType<Button>()).Where(b => b.Text == buttonText).ToList())
                    {
                        button.PerformClick();
                    }
                };
                timer.Start();
                action();
            }
        }

        /// <summary>
        /// Runs the action and presses OK on each message box it shows (Mono's are modal windows
        /// of the class MessageBoxForm); returns how many there were.
        /// </summary>
        public static int CloseMessageBoxes(Action action)
        {
            int count = 0;
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        count++;
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return count;
        }
    }
}
