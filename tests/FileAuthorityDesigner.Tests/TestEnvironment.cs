using System;
using System.Collections.Generic;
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
    /// The program's start-up, done once for the test run.
    /// </summary>
    internal static class TestEnvironment
    {
        private static readonly object s_lock = new object();

        public static void Init()
        {
            lock (s_lock)
            {
                if (Messages.IsInitialized) return;
                // the program's own start-up, as Program.Main does it
                Program.Init();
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
        /// Runs the action while a timer answers the modal windows it opens, in turn: each answer
        /// is offered the topmost one and says whether it took it. A window left over once all
        /// answers are given, or that none takes, is closed and fails the test with its text.
        /// </summary>
        public static void Answer(Action action, params Func<Form, bool>[] answers)
        {
            Queue<Func<Form, bool>> queue = new Queue<Func<Form, bool>>(answers);
            List<string> unexpected = new List<string>();
            int tries = 0;
            HashSet<Form> shown = new HashSet<Form>();
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                    if (form == null) return;
                    shown.Add(form);
                    if (queue.Count > 0 && queue.Peek()(form))
                    {
                        queue.Dequeue();
                        tries = 0;
                        return;
                    }
                    // a window no answer takes within five seconds is closed
                    if (queue.Count > 0 && ++tries < 50) return;
                    unexpected.Add(form.Text + ": " + string.Join(" ", AllControls(form).Select(c => c.Text)));
                    form.Close();
                };
                timer.Start();
                action();
            }
            // the program leaves some dialogs to the finalizer, which Mono's forms do not survive
            foreach (Form form in shown.Where(f => !f.IsDisposed))
            {
                form.Dispose();
            }
            Assert.Empty(unexpected);
            Assert.Empty(queue);
        }

        /// <summary>An answer: types the texts into the window's text boxes in turn, then presses the button.</summary>
        public static Func<Form, bool> Press(string buttonText, params string[] texts)
        {
            return form =>
            {
                Button button = AllControls(form).OfType<Button>().FirstOrDefault(b => b.Text == buttonText);
                if (button == null) return false;
                TextBox[] boxes = AllControls(form).OfType<TextBox>().ToArray();
                for (int i = 0; i < texts.Length; i++)
                {
                    boxes[i].Text = texts[i];
                }
                // clicked after this tick, so a window the click opens does not hold the timer
                form.BeginInvoke(button.PerformClick);
                return true;
            };
        }

        /// <summary>An answer: names the file in an open or save dialog and accepts it.</summary>
        public static Func<Form, bool> ChooseFile(string file)
        {
            return form =>
            {
                ComboBox name = AllControls(form).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                if (name == null || form.AcceptButton == null) return false;
                name.Text = file;
                form.BeginInvoke(((Button)form.AcceptButton).PerformClick);
                return true;
            };
        }

        /// <summary>An answer: closes a message box.</summary>
        public static bool CloseMessage(Form form)
        {
            if (form.GetType().Name != "MessageBoxForm") return false;
            form.Close();
            return true;
        }

        public static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in AllControls(control)) yield return child;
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
