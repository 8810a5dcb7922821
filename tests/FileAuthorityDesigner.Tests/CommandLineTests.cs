/*
 * Runs FADCmd.exe under mono as a child process and checks its exit code, its printed messages and
 * the files it writes. CommandLineFolder is the xUnit class fixture: it is built once for all of
 * CommandLineTests, creates tree/a with permissions kept in the file that FAD_NTFS_DATA names, and
 * writes the baseline report with /dir, which the /diff, /access, /orphan and /unused tests read.
 * Help and refused parameters give exit code 2, success gives 0, and commands that report findings
 * give 4 in these cases. Dispose deletes the folder and the permission file and clears the
 * variable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FileAuthorityDesigner.Lib;
using Xunit;

namespace FileAuthorityDesigner.Tests
{
    /// <summary>
    /// A folder of the test's own, its permissions kept by the NTFS stand-in, and its permission
    /// report written once by FADCmd /dir.
    /// </summary>
    public sealed class CommandLineFolder : IDisposable
    {
        /// <summary>
        /// A relative ID is appended to this prefix to form an account's SID; for example, Domain +
        /// "1999" is the SID the orphan test expects.
        /// </summary>
        public const string Domain = "S-1-5-21-1004336348-1177238915-682003330-";
        /// <summary>
        /// A new GUID per fixture keeps runs from sharing a folder.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "fad-" + Guid.NewGuid().ToString("N"));
        public readonly string Report;
        /// <summary>
        /// Recorded instead of asserted, and checked for 0 by the Dir test.
        /// </summary>
        public readonly int DirExitCode;

        public CommandLineFolder()
        {
            TestEnvironment.Init();
            Directory.CreateDirectory(Path.Combine(Root, "tree", "a"));
            // SYSTEM full control, Sales Staff modify, bob (disabled) read, a deleted account, and
            // Domain Users modify
            File.WriteAllText(Root + ".ntfs", Path.Combine(Root, "tree") + "\t1\t\tD:(A;OICI;FA;;;SY)(A;OICI;0x1301bf;;;" + Domain + "1105)(A;OICI;0x1200a9;;;" + Domain + "1104)(A;OICI;0x1200a9;;;" + Domain + "1999)(A;OICI;0x1301bf;;;" + Domain + "513)\n");
            // Set before any Run, because the child process inherits this process's environment.
            Environment.SetEnvironmentVariable("FAD_NTFS_DATA", Root + ".ntfs");
            Report = Path.Combine(Root, "report.xlsx");
            string output;
            // The baseline report is written inside Root, so Dispose removes it along with the
            // tree.
            DirExitCode = Run(out output, "/dir", Path.Combine(Root, "tree"), "/file", Report);
        }

        /// <summary>FADCmd.exe with the arguments, in the folder; its exit code and what it printed.</summary>
        public int Run(out string output, params string[] args)
        {
            // The program is found next to the test assembly. Each argument is quoted so that
            // paths with spaces stay one argument.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FADCmd.exe") + "\" "
                + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                // Redirecting output requires UseShellExecute to be false. The working directory
                // makes relative /file names land in Root.
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Root,
            };
            using (Process process = Process.Start(info))
            {
                // Reads all output before waiting. Waiting first could block for good if the child
                // filled the pipe buffer.
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("FAD_NTFS_DATA", null);
            Directory.Delete(Root, true);
            File.Delete(Root + ".ntfs");
        }
    }

    /// <summary>
    /// FADCmd's commands, run as FADCmd.exe processes: exit code, message and the file written.
    /// </summary>
    public class CommandLineTests : IClassFixture<CommandLineFolder>
    {
        private readonly CommandLineFolder m_folder;

        /// <summary>
        /// xUnit passes in the single shared fixture instance.
        /// </summary>
        public CommandLineTests(CommandLineFolder folder)
        {
            m_folder = folder;
        }

        [Fact]
        public void Help_AndParameterErrors_AreNotExecuted()
        {
            string output;
            // Every case here gives exit code 2 and prints the matching message, some followed by
            // the offending value, such as "4" or "/colour".
            Assert.Equal(2, m_folder.Run(out output, "/?"));
            Assert.Contains(Messages.Message(1232), output);
            Assert.Equal(2, m_folder.Run(out output, "/dir", Path.Combine(m_folder.Root, "missing")));
            Assert.Contains(Messages.Message(1137), output);
            Assert.Equal(2, m_folder.Run(out output, "/dir", m_folder.Root, "/level", "deep"));
            Assert.Contains(Messages.Message(1139) + "4", output);
            Assert.Equal(2, m_folder.Run(out output, "/dir", m_folder.Root, "/colour", "red"));
            Assert.Contains(Messages.Message(1142) + "/colour", output);
            // batch files and removal are refused without a licence of the Enterprise edition
            Assert.Equal(2, m_folder.Run(out output, "/batch", "edits.xml"));
            Assert.Contains(Messages.Message(1147), output);
            Assert.Equal(2, m_folder.Run(out output, "/orphan", m_folder.Report, "/remove", "true"));
            Assert.Contains(Messages.Message(10225), output);
        }

        [Fact]
        public void Dir_WritesTheReport_AndDiffFindsAFolderAddedSince()
        {
            // Checks the baseline run from the fixture.
            Assert.Equal(0, m_folder.DirExitCode);
            AuthorityOutput output = AuthorityOutput.Load(m_folder.Report);
            // Entries come in tree order, the folder first and then its subfolder.
            Assert.Equal(new[] { "tree", "a" }, output.Entries.Select(e => Path.GetFileName(e.FullPath)));
            Assert.Equal("F+1", output.Entries[0].Authorities[@"NT AUTHORITY\SYSTEM"]);

            // The folder b is created after the baseline report. It is removed in finally, so the
            // other tests that share the fixture see the original tree.
            string added = Path.Combine(m_folder.Root, "tree", "b");
            Directory.CreateDirectory(added);
            try
            {
                string text;
                string later = Path.Combine(m_folder.Root, "later.txt");
                // The text format lists the new folder's full path.
                Assert.Equal(0, m_folder.Run(out text, "/dir", Path.Combine(m_folder.Root, "tree"), "/file", later, "/format", "txt"));
                Assert.Contains(added, File.ReadAllText(later));
                string laterReport = Path.Combine(m_folder.Root, "later.xlsx");
                Assert.Equal(0, m_folder.Run(out text, "/dir", Path.Combine(m_folder.Root, "tree"), "/file", laterReport));
                // The comparison gives exit code 4 and message 10166 followed by 1. The relative
                // diff.xlsx is written into Root, the working directory.
                Assert.Equal(4, m_folder.Run(out text, "/diff", m_folder.Report, laterReport, "/file", "diff.xlsx"));
                Assert.Contains(Messages.Message(10166) + "1", text);
                Assert.True(File.Exists(Path.Combine(m_folder.Root, "diff.xlsx")));
            }
            finally
            {
                Directory.Delete(added);
            }
        }

        [Fact]
        public void Access_ListsWhereAUserHasRightsThroughItsGroups()
        {
            string output;
            // alice holds no entry of her own on the folder. She is reported through her groups.
            Assert.Equal(0, m_folder.Run(out output, "/access", @"LOCALHOST\alice", m_folder.Report, "/file", "access.xlsx"));
            Assert.Contains(Messages.Message(10193) + "2", output);
            Xlsx.XSheet sheet = Xlsx.XlsxReader.Read(Path.Combine(m_folder.Root, "access.xlsx")).Sheets[0];
            // the rows below the header: the folder, reached through the Sales Staff group and
            // through Domain Users, alice's primary group
            Assert.Equal(new[] { @"LOCALHOST\Domain Users", @"LOCALHOST\Sales Staff" }, new[] { sheet.Cells[5, 3].Value, sheet.Cells[6, 3].Value }.OrderBy(v => v));
        }

        [Fact]
        public void Orphan_FindsTheRightsOfADeletedAccount()
        {
            string output;
            // The deleted account's SID is found in the report, giving exit code 4 and message
            // 10224 followed by 1.
            Assert.Equal(4, m_folder.Run(out output, "/orphan", m_folder.Report, "/file", "orphan.xlsx"));
            Assert.Contains(Messages.Message(10224) + "1", output);
            Xlsx.XSheet sheet = Xlsx.XlsxReader.Read(Path.Combine(m_folder.Root, "orphan.xlsx")).Sheets[0];
            Assert.Equal(CommandLineFolder.Domain + "1999", sheet.Cells[5, 4].Value);
        }

        [Fact]
        public void Unused_FindsADisabledAccountWithRights()
        {
            string output;
            // With /days 0 the disabled bob is reported, and the message is formatted with 1 and
            // 1.
            Assert.Equal(4, m_folder.Run(out output, "/unused", m_folder.Report, "/days", "0", "/file", "unused.xlsx"));
            Assert.Contains(string.Format(Messages.Message(10356), 1, 1), output);
            Xlsx.XSheet sheet = Xlsx.XlsxReader.Read(Path.Combine(m_folder.Root, "unused.xlsx")).Sheets[0];
            Assert.Equal(@"LOCALHOST\bob", sheet.Cells[5, 2].Value);
        }
    }
}
