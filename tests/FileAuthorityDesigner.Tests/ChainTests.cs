/*
 * Tests the ordered-completion helper, the saved list of network places, the Output tab's
 * permission report and the Replace Child dialog. The last two build a fresh folder tree under the
 * temp path and set FAD_NTFS_DATA to a text file of tab-separated lines, each giving a path, two
 * fields and an SDDL descriptor; the code under test reads the permissions from that file and
 * writes them back to it. Each test restores the variable and deletes the tree and the file in
 * finally, so tests never share permission data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;
using Xunit;

namespace FileAuthorityDesigner.Tests
{
    /// <summary>
    /// The plumbing and dialogs of the Authority and Output tabs.
    /// </summary>
    public class ChainTests
    {
        [Fact]
        public void OrderedCompletion_WritesInBeginOrder_WhateverOrderWorkEnds()
        {
            List<int> written = new List<int>();
            List<Exception> errors = new List<Exception>();
            // The writer runs each write at once on the completing thread, and exceptions go to
            // the errors list instead of being thrown.
            OrderedCompletion completion = new OrderedCompletion(write => write(), errors.Add);
            // All 20 tickets are taken in order before any work completes, which fixes the order
            // of the writes.
            OrderedCompletion.Ticket[] tickets = Enumerable.Range(0, 20).Select(i => completion.Begin()).ToArray();
            // Completes the tickets from 19 down to 0 on parallel threads, with 0 to 2 ms sleeps,
            // so the completion order differs from the begin order.
            Parallel.ForEach(Enumerable.Range(0, 20).Reverse(), i =>
            {
                Thread.Sleep(i % 3);
                // Ticket 7 completes with no write, and the write for ticket 9 throws after
                // recording itself.
                completion.Complete(tickets[i], i == 7 ? null : () => { lock (written) { written.Add(i); } if (i == 9) throw new InvalidOperationException(); });
            });
            // The writes come out as 0 to 19 without 7, in begin order. 10 to 19 still appear, so
            // neither the missing write nor the throwing one holds back later tickets.
            Assert.Equal(Enumerable.Range(0, 20).Where(i => i != 7), written);
            Assert.IsType<InvalidOperationException>(Assert.Single(errors));
        }

        [Fact]
        public void NetworkPlaces_SurviveSaveAndLoad()
        {
            TestEnvironment.Init();
            string file = NetworkPlacesFile.FullPath;
            // Keeps any existing file so that finally can put it back, or deletes the file when
            // there was none.
            string saved = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                NetworkPlacesFile.Save(new List<string> { @"\\FS01", @"\\FS01\Data" });
                // Load returns the places in the order they were saved.
                Assert.Equal(new[] { @"\\FS01", @"\\FS01\Data" }, NetworkPlacesFile.Load());
            }
            finally
            {
                if (saved == null) { File.Delete(file); } else { File.WriteAllText(file, saved); }
            }
        }

        [Fact]
        public void OutputTab_WritesEachItemsRightsPerAccount_UnlicensedOnlyForTheFirstRows()
        {
            TestEnvironment.Init();
            string root = Path.Combine(Path.GetTempPath(), "fad-" + Guid.NewGuid().ToString("N"));
            // Twelve subfolders, d00 to d11, give enough rows to pass the ten-row unlicensed
            // limit.
            for (int i = 0; i < 12; i++)
            {
                Directory.CreateDirectory(Path.Combine(root, "d" + i.ToString("00")));
            }
            string store = root + ".ntfs";
            // Only the root has an entry, so the subfolders carry inherited rights.
            File.WriteAllText(store, root + "\t1\t\tD:(A;OICI;FA;;;SY)(A;OICI;0x1200a9;;;BU)\n");
            Environment.SetEnvironmentVariable("FAD_NTFS_DATA", store);
            try
            {
                using (MainWindow window = new MainWindow())
                {
                    window.Show();
                    // The one message box expected is raised while the report is written.
                    Assert.Equal(1, TestEnvironment.CloseMessageBoxes(() => window.OutputPermissions(root)));
                    XSheet fad = window.Workbook["FAD"];
                    // Searches columns 57 to 66 of row 7 for the header that starts with SYSTEM.
                    // First throws if there is none.
                    int system = Enumerable.Range(57, 10).First(c => (fad.Cells[7, c].Value as string ?? "").StartsWith(@"NT AUTHORITY\SYSTEM;"));
                    // BUILTIN\Users is named after the machine it belongs to
                    int users = Enumerable.Range(57, 10).First(c => (fad.Cells[7, c].Value as string ?? "").Contains(@"\Users;"));
                    // the report's rows from 8 on: the shares of this machine, then the folder and its 12
                    // subfolders; without a licence, rights stop after ten rows (the notice says so)
                    int[] items = Enumerable.Range(8, 30).Where(r => fad.Cells[r, 42].Value != null).ToArray();
                    // Rows with a value in column 42 are the report's items: 13 of them.
                    Assert.Equal(13, items.Length);
                    Assert.Equal("NInf", fad.Cells[items[0], 56].Value);
                    foreach (int r in items)
                    {
                        bool IsRoot = r == items[0];
                        // The root's rights are shown plainly and the inherited ones in brackets.
                        // Only rows 8 to 17 have rights: row 18 gives 18 - 8 = 10, which is past
                        // the limit, so its cell is null.
                        Assert.Equal(r - 8 < 10 ? (IsRoot ? "F+1" : "[F+1]") : null, fad.Cells[r, system].Value);
                        Assert.Equal(r - 8 < 10 ? (IsRoot ? "E+1" : "[E+1]") : null, fad.Cells[r, users].Value);
                    }
                    // Makes sure at least one row lies past the limit, so the null branch is
                    // actually checked.
                    Assert.Contains(items, r => r - 8 >= 10);
                    Assert.Equal("Incomplete:Licence", fad.Cells[4, 54].Value);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("FAD_NTFS_DATA", null);
                Directory.Delete(root, true);
                File.Delete(store);
            }
        }

        [Fact]
        public void ReplaceChild_GivesEveryItemBelowTheFolderItsInheritanceBack()
        {
            TestEnvironment.Init();
            string root = Path.Combine(Path.GetTempPath(), "fad-" + Guid.NewGuid().ToString("N"));
            // Two levels below the root, with a file in the deepest folder, so the dialog has
            // nested items to process.
            string sub = Path.Combine(root, "a", "b");
            Directory.CreateDirectory(sub);
            File.WriteAllText(Path.Combine(sub, "f.txt"), "");
            string store = root + ".ntfs";
            // below the folder: a protected folder with an own entry, and a file with an own entry
            File.WriteAllLines(store, new[]
            {
                root + "\t1\t\tD:(A;OICI;FA;;;SY)",
                Path.Combine(root, "a") + "\t1\t\tD:(A;OICI;FA;;;BA)",
                Path.Combine(sub, "f.txt") + "\t0\t\tD:(A;;FA;;;WD)",
            });
            Environment.SetEnvironmentVariable("FAD_NTFS_DATA", store);
            try
            {
                using (ReplaceChild dialog = new ReplaceChild(root))
                {
                    dialog.Show();
                    ((Button)dialog.Controls.Find("buttonOK", true).Single()).PerformClick();
                    // The dialog hides itself when the work ends. Waits up to 500 passes of 10 ms.
                    for (int i = 0; i < 500 && dialog.Visible; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }
                // Checks only the items below the root. The root keeps its own entry.
                foreach (string path in new[] { Path.Combine(root, "a"), sub, Path.Combine(sub, "f.txt") })
                {
                    AccessRule rule = new AccessRule(path, Directory.Exists(path));
                    Assert.True(rule.AreAccessRulesNotProtected);
                    // An own entry would show " (own)", so each item now holds just the inherited
                    // SYSTEM entry, and the own entries of a and f.txt are gone.
                    Assert.Equal(new[] { "NT AUTHORITY\\SYSTEM" }, Enumerable.Range(0, rule.Count).Select(i => rule[i].IdentityReference.Value + (rule[i].IsInherited ? "" : " (own)")));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("FAD_NTFS_DATA", null);
                Directory.Delete(root, true);
                File.Delete(store);
            }
        }
    }
}
