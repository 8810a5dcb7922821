/*
 * What a command line asks of the window: the output options of the Output tab, the report file
 * to write, and a progress line on the console while it runs.
 */
using System;
using System.Threading;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.StartCommand
{
    public class GuiSettingCommand
    {
        public string TargetDirectoryPath;
        public bool CheckBoxOutputFile;
        public bool CheckBoxOutputTree;
        public bool CheckBoxOutputTimeStamp;
        public bool CheckBoxOutputSize;
        public bool CheckBoxOutputAutholity;
        public bool CheckBoxOutputShareFolder;
        public bool CheckBoxOutputAutholitySort;
        public bool CheckBoxOutputUserMatrix;
        public bool CheckBoxOutputReverseLookup;
        public bool CheckBoxOutputReverseLookupInherited;
        public bool CheckBoxOutputOmitInherited;
        public bool CheckBoxOutputPassword;
        public decimal NumericUpDownOutputTreeLevel;
        public decimal NumericUpDownOutputKeepLevel;
    }

    public class OutputAuthorityCommand
    {
        public GuiSettingCommand Gui = new GuiSettingCommand();
        /// <summary>Where the report goes; after the run, where it went.</summary>
        public string OutputFilePath;
        public FileFormat OutputFileFormat;
    }

    /// <summary>
    /// Rewrites one console line with the given text every second until disposed.
    /// </summary>
    public sealed class CommandProgress : IDisposable
    {
        private readonly Timer m_timer;
        private readonly DateTime m_start = DateTime.Now;
        private readonly Func<TimeSpan, string> m_text;
        private int m_nLastLength;

        /// <summary>Only on a console that a person reads (not redirected).</summary>
        public static bool IsEnabled
        {
            get { return !Console.IsOutputRedirected; }
        }

        private CommandProgress(Func<TimeSpan, string> text)
        {
            m_text = text;
            m_timer = new Timer(state => Write(), null, 1000, 1000);
        }

        public static CommandProgress Start(Func<TimeSpan, string> text)
        {
            return new CommandProgress(text);
        }

        private void Write()
        {
            lock (m_timer)
            {
                string text = m_text(DateTime.Now - m_start);
                Console.Write("\r" + text.PadRight(m_nLastLength));
                m_nLastLength = text.Length;
            }
        }

        public void Dispose()
        {
            m_timer.Dispose();
            lock (m_timer)
            {
                if (m_nLastLength > 0)
                {
                    Console.Write("\r" + new string(' ', m_nLastLength) + "\r");
                }
            }
        }
    }
}
