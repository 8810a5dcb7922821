/*
 * Drives the Tool menu's tools as a user would, each on files it creates under the root of the
 * shared CommandLineFolder fixture, and checks their grids and the .xlsx reports they save.
 * RunTool opens a fresh MainWindow, clicks the tool's menu entry by message id, and hands
 * TestEnvironment.Answer a chain of callbacks for the dialogs that follow; a callback returns
 * false while its dialog is not ready yet. Results and CellOf read saved reports back through
 * XlsxReader. The apply tests then call ExcelApplyPlan.Build and Apply directly, because the
 * dialog itself refuses to apply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Security.AccessControl;
using FileAuthorityDesigner.ExcelApply;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;
using Xunit;

namespace FileAuthorityDesigner.Tests
{
    /// <summary>
    /// The file tools of the Tool menu, each on sample files of the test's own.
    /// </summary>
    public class FileToolsTests : IClassFixture<CommandLineFolder>
    {
        /// <summary>
        /// The fixture is shared by every test in the class, so each test works in a subfolder of
        /// its own under m_folder.Root, or reads the fixture's "tree" folder and Report.
        /// </summary>
        private readonly CommandLineFolder m_folder;

        public FileToolsTests(CommandLineFolder folder)
        {
            m_folder = folder;
        }

        private static T Find<T>(Form form) where T : Control
        {
            // First throws if the form has no control of the type; the first one in AllControls
            // order is taken.
            return TestEnvironment.AllControls(form).OfType<T>().First();
        }

        private static Button Button(Form form, string text, int nIndex = 0)
        {
            // nIndex picks among buttons with the same caption; for example, 1 gives the second
            // "..." button.
            return TestEnvironment.AllControls(form).OfType<Button>().Where(b => b.Text == text).ElementAt(nIndex);
        }

        private static string[] Row(DataGridView grid, int nRow)
        {
            // Convert.ToString turns an empty cell's null into "", so rows compare as plain
            // strings.
            return Enumerable.Range(0, grid.ColumnCount).Select(c => Convert.ToString(grid.Rows[nRow].Cells[c].Value)).ToArray();
        }

        /// <summary>Column 0 to column 1 of a saved report's rows from the row given.</summary>
        private static Dictionary<string, string> Results(string file, int nFirstRow)
        {
            XSheet sheet = XlsxReader.Read(file).Sheets[0];
            // With nFirstRow 5 and a sheet of 7 rows, only rows 5 and 6 are read. ToDictionary
            // throws on a repeated path, so each path must appear once.
            return Enumerable.Range(nFirstRow, sheet.RowCount - nFirstRow).ToDictionary(r => (string)sheet.Cells[r, 0].Value, r => (string)sheet.Cells[r, 1].Value);
        }

        /// <summary>Runs the Tool menu's entry with the answers, in a main window of its own.</summary>
        private static void RunTool(int nCaption, params Func<Form, bool>[] answers)
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                // The tool is reached through the menu with message id 28 and then the tool's own
                // caption id.
                TestEnvironment.Answer(() => window.Item(28, nCaption).PerformClick(), answers);
            }
        }

        /// <summary>
        /// Runs an apply tool of the Tool menu: the inputs filled, the differences of the check
        /// counted, and Apply refused, as the free edition may not write permissions.
        /// </summary>
        private static int CheckedDifferences(int nCaption, Func<Form, bool> fill)
        {
            // The count stays -1 if the grid answer never runs, and no difference count can match
            // that.
            int nItems = -1;
            RunTool(nCaption, fill,
                form =>
                {
                    DataGridView grid = Find<DataGridView>(form);
                    // An empty grid means the check has not finished, so false leaves the dialog
                    // to be answered later.
                    if (grid.RowCount == 0) return false;
                    nItems = grid.RowCount;
                    // The row count is taken first; then message 10498's button is pressed, the
                    // message that follows is closed, and 10165's button is pressed.
                    return TestEnvironment.Press(Messages.Message(10498))(form);
                },
                TestEnvironment.CloseMessage,
                TestEnvironment.Press(Messages.Message(10165)));
            return nItems;
        }

        /// <summary>An answer: closes the tool once the file it saves is written.</summary>
        private static Func<Form, bool> CloseOnceWritten(string file)
        {
            return form =>
            {
                // The tool stays open until the saved file exists on disk.
                if (!File.Exists(file)) return false;
                form.Close();
                return true;
            };
        }

        /// <summary>The row of the path and the column of the account in a report's FAD sheet.</summary>
        private static int[] CellOf(XSheet fad, string path, string account)
        {
            // The row is the first row from 8 down whose column 41 equals the path in ToPathText
            // form. The column is the first of columns 57 to 156 whose header in row 7 starts with
            // the account and a semicolon. Each First throws if no match exists.
            return new[]
            {
                Enumerable.Range(8, fad.RowCount - 8).First(r => AuthorityOutput.ToPathText(fad.Cells[r, 41].Value) == path),
                Enumerable.Range(57, 100).First(c => ((string)fad.Cells[7, c].Value ?? "").StartsWith(account + ";")),
            };
        }

        [Fact]
        public void DiskUsage_TotalsASampleTree_AndComparesWithTheSavedResult()
        {
            string disk = Path.Combine(m_folder.Root, "disk");
            Directory.CreateDirectory(Path.Combine(disk, "a"));
            File.WriteAllBytes(Path.Combine(disk, "a", "x.bin"), new byte[5000]);
            File.WriteAllBytes(Path.Combine(disk, "y.bin"), new byte[100]);
            string saved = Path.Combine(m_folder.Root, "disk.xlsx");
            string[] root = null, folder = null;
            RunTool(10377,
                form =>
                {
                    // the sample tree is offered like a local root
                    ComboBox roots = Find<ComboBox>(form);
                    // Items.Add returns the new entry's index, which is selected at once.
                    roots.SelectedIndex = roots.Items.Add(disk);
                    return TestEnvironment.Press(Messages.Message(10380))(form);
                },
                form => Find<DataGridView>(form).RowCount > 0 && TestEnvironment.Press(Messages.Message(10381))(form),
                TestEnvironment.ChooseFile(saved),
                form =>
                {
                    if (!File.Exists(saved)) return false;
                    // A 3000-byte file is added only after the first result is saved, so the
                    // second run differs by exactly 3000 bytes.
                    File.WriteAllBytes(Path.Combine(disk, "a", "z.bin"), new byte[3000]);
                    return TestEnvironment.Press(Messages.Message(10380))(form);
                },
                form => Find<DataGridView>(form).RowCount > 0 && TestEnvironment.Press(Messages.Message(10382))(form),
                TestEnvironment.ChooseFile(saved),
                form =>
                {
                    DataGridView grid = Find<DataGridView>(form);
                    // Column 6 becomes visible only once the comparison with the saved result is
                    // shown.
                    if (!grid.Columns[6].Visible) return false;
                    root = Row(grid, 0);
                    folder = Row(grid, 1);
                    form.Close();
                    return true;
                });
            // size, files, folders and the change since the saved result
            Assert.Equal(new[] { DiskUsage.DiskUsageForm.SizeText(8100), "3", "1", "+" + DiskUsage.DiskUsageForm.SizeText(3000) }, new[] { root[2], root[4], root[5], root[6] });
            // Folder a holds 5000 + 3000 = 8000 bytes in 2 files. Its name is the last
            // space-separated word of the trimmed first cell.
            Assert.Equal(new[] { "a", DiskUsage.DiskUsageForm.SizeText(8000), "2", "+" + DiskUsage.DiskUsageForm.SizeText(3000) }, new[] { folder[0].Trim().Split(' ').Last(), folder[2], folder[4], folder[6] });
        }

        [Fact]
        public void PasswordFiles_FindsTheProtectedFile_AndNotThePlainOne()
        {
            string documents = Path.Combine(m_folder.Root, "documents");
            Directory.CreateDirectory(documents);
            // Only locked.pdf has /Encrypt in its trailer. notes.txt also holds the text /Encrypt,
            // but it is not a PDF.
            File.WriteAllText(Path.Combine(documents, "locked.pdf"), "%PDF-1.4\n1 0 obj <<>> endobj\ntrailer\n<< /Root 1 0 R /Encrypt 2 0 R >>\n%%EOF\n");
            File.WriteAllText(Path.Combine(documents, "open.pdf"), "%PDF-1.4\n1 0 obj <<>> endobj\ntrailer\n<< /Root 1 0 R >>\n%%EOF\n");
            File.WriteAllText(Path.Combine(documents, "notes.txt"), "/Encrypt");
            string report = Path.Combine(m_folder.Root, "passwords.xlsx");
            RunTool(10405,
                form =>
                {
                    // every document listed, not only the protected ones
                    Find<CheckBox>(form).Checked = false;
                    return TestEnvironment.Press(Messages.Message(10380), documents)(form);
                },
                form => Button(form, Messages.Message(10381)).Enabled && TestEnvironment.Press(Messages.Message(10381))(form),
                TestEnvironment.ChooseFile(report),
                CloseOnceWritten(report));
            Dictionary<string, string> results = Results(report, 5);
            Assert.Equal(Messages.Message(10414), results[Path.Combine(documents, "locked.pdf")]);
            Assert.Equal(Messages.Message(10415), results[Path.Combine(documents, "open.pdf")]);
            // Exactly two rows: the text file holding /Encrypt is not listed at all.
            Assert.Equal(2, results.Count);
        }

        [Fact]
        public void FileHash_ComparedWithTheSavedResult_ReportsAChangedAndADeletedFile()
        {
            string files = Path.Combine(m_folder.Root, "hashed");
            Directory.CreateDirectory(files);
            File.WriteAllText(Path.Combine(files, "same.txt"), "same");
            File.WriteAllText(Path.Combine(files, "changed.txt"), "before");
            File.WriteAllText(Path.Combine(files, "deleted.txt"), "deleted");
            string first = Path.Combine(m_folder.Root, "hash1.xlsx"), second = Path.Combine(m_folder.Root, "hash2.xlsx");
            // Save waits for its button to be enabled and for a control captioned with message
            // 10380 to be present.
            Func<Form, bool> save = form => Button(form, Messages.Message(10381)).Enabled && TestEnvironment.AllControls(form).Any(b => b.Text == Messages.Message(10380))
                && TestEnvironment.Press(Messages.Message(10381))(form);
            RunTool(10430,
                TestEnvironment.Press(Messages.Message(10380), files),
                save,
                TestEnvironment.ChooseFile(first),
                form =>
                {
                    if (!File.Exists(first)) return false;
                    // changed.txt gets new content of a different length, and deleted.txt is
                    // removed before the second run.
                    File.WriteAllText(Path.Combine(files, "changed.txt"), "after, longer");
                    File.Delete(Path.Combine(files, "deleted.txt"));
                    // the earlier result is chosen with the second "..." button
                    form.BeginInvoke(Button(form, "...", 1).PerformClick);
                    return true;
                },
                TestEnvironment.ChooseFile(first),
                TestEnvironment.Press(Messages.Message(10380)),
                save,
                TestEnvironment.ChooseFile(second),
                CloseOnceWritten(second));
            // Rows from 5 on map each path to its comparison result.
            Dictionary<string, string> results = Results(second, 5);
            Assert.Equal(Messages.Message(10436), results[Path.Combine(files, "same.txt")]);
            Assert.Equal(Messages.Message(10437), results[Path.Combine(files, "changed.txt")]);
            Assert.Equal(Messages.Message(10440), results[Path.Combine(files, "deleted.txt")]);
        }

        [Fact]
        public void ChangeHistory_ListsAnInheritanceChange_AndExportsIt()
        {
            string folder = Path.Combine(m_folder.Root, "tree", "history");
            Directory.CreateDirectory(folder);
            string export = Path.Combine(m_folder.Root, "history.xlsx");
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                // Tool > Event Log (Text) turns the text log on
                window.Item(28, 58).PerformClick();
                try
                {
                    window.SelectFolder(folder);
                    TestEnvironment.Answer(() =>
                    {
                        window.InheritanceBox.Checked = false;
                        // The wait ends once the folder's rules read as protected and the box is
                        // enabled again; the question this raises is answered with message 1010's
                        // button.
                        window.WaitUntil(() => !new AccessRule(folder, true).AreAccessRulesNotProtected && window.InheritanceBox.Enabled);
                    }, TestEnvironment.Press(Messages.Message(1010)));
                    TestEnvironment.Answer(() => window.Item(28, 10555).PerformClick(),
                        form => Find<DataGridView>(form).RowCount > 0 && TestEnvironment.Press(Messages.Message(10381))(form),
                        TestEnvironment.ChooseFile(export),
                        CloseOnceWritten(export));
                }
                finally
                {
                    window.Item(28, 58).PerformClick();
                }
            }
            // Row 4 is checked as the newest entry, which should be the inheritance change just
            // made.
            XSheet sheet = XlsxReader.Read(export).Sheets[0];
            // time, user, operation, target, detail, machine; newest first
            Assert.Equal(Messages.Message(11120), sheet.Cells[4, 2].Value);
            Assert.Equal(folder, sheet.Cells[4, 3].Value);
        }

        [Fact]
        public void ExcelApply_EditedReport_ChecksInTheDialog_AndAppliesBehindTheLicenceCheck()
        {
            string tree = Path.Combine(m_folder.Root, "tree");
            string edited = Path.Combine(m_folder.Root, "edited.xlsx");
            // the report as a user edits it: bob gets the rights Sales Staff have on the folder
            XWorkbook workbook = XlsxReader.Read(m_folder.Report);
            XSheet fad = workbook.Sheets.First(s => s.Name == "FAD");
            int[] bob = CellOf(fad, tree, @"LOCALHOST\bob"), sales = CellOf(fad, tree, @"LOCALHOST\Sales Staff");
            // One cell is copied from the other account, so the check should find exactly one
            // difference.
            fad.Cells[bob[0], bob[1]].Value = fad.Cells[sales[0], sales[1]].Value;
            XlsxWriter.Write(workbook, edited);

            int nItems = CheckedDifferences(10475, TestEnvironment.Press(Messages.Message(10380), edited));
            Assert.Equal(1, nItems);
            // The rights are read before the apply so the test can show that applying changed
            // them.
            FileSystemRights bobBefore = Rights(tree, "bob");

            // Build and Apply are called directly with null arguments, past the dialog that
            // refuses to apply.
            ApplyPlan plan = ExcelApplyPlan.Build(edited, null, null);
            ExcelApplyPlan.Apply(plan, null, null);
            Assert.Equal(ApplyKind.Change, plan.Items.Single().Kind);
            Assert.Equal(Messages.Message(10490), plan.Items.Single().Result);
            // Synchronize aside, which the cells leave out
            Assert.NotEqual(bobBefore, Rights(tree, "bob"));
            // After the apply, both accounts hold the same rights on the folder.
            Assert.Equal(Rights(tree, "Sales Staff"), Rights(tree, "bob"));
        }

        [Fact]
        public void Migration_ReportOfOneTree_AppliedToAnother_BehindTheLicenceCheck()
        {
            string tree = Path.Combine(m_folder.Root, "tree");
            string target = Path.Combine(m_folder.Root, "moved");
            // The target has a subfolder a, so the source's subfolder has a place to map to.
            Directory.CreateDirectory(Path.Combine(target, "a"));
            int nItems = CheckedDifferences(10515, form =>
            {
                // file, source root, target folder
                TextBox[] boxes = TestEnvironment.AllControls(form).OfType<TextBox>().OrderBy(b => b.Top).ToArray();
                boxes[0].Text = m_folder.Report;
                boxes[1].Text = tree;
                boxes[2].Text = target;
                return TestEnvironment.Press(Messages.Message(10380))(form);
            });
            // the folder's break of inheritance, its four accounts, and the deleted account, which
            // the target's domain cannot know
            Assert.Equal(6, nItems);

            // SourceRoot and TargetRoot map each path under the tree folder to the same path under
            // moved.
            ApplyPlan plan = ExcelApplyPlan.Build(m_folder.Report, new ApplyOptions { SourceRoot = tree, TargetRoot = target }, null, null);
            ExcelApplyPlan.Apply(plan, null, null);
            // the subfolder is mapped too, and only inherits
            Assert.Equal(2, plan.Rows);
            Assert.Equal(FileSystemRights.ReadAndExecute, Rights(target, "bob"));
            // inheritance is not broken where a change of the folder is left out
            Assert.Equal(Messages.Message(10552), plan.Items.Single(i => i.Kind == ApplyKind.Inheritance).Result);
            // AreAccessRulesNotProtected true means the target still inherits.
            Assert.True(new AccessRule(target, true).AreAccessRulesNotProtected);
        }

        [Fact]
        public void ShownReport_EditedCell_IsCheckedForApplying()
        {
            string tree = Path.Combine(m_folder.Root, "tree");
            int nItems = -1;
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                // The folder is listed and its report shown; CloseMessage closes the message that
                // comes at the end.
                TestEnvironment.Answer(() => window.OutputPermissions(tree), TestEnvironment.CloseMessage);
                XSheet fad = window.Workbook.Sheets.First(s => s.Name == "FAD");
                int[] bob = CellOf(fad, tree, @"LOCALHOST\bob");
                int nRow = bob[0], nColumn = bob[1];
                // The old value is kept so the test can show the edit changed the cell.
                object before = fad.Cells[nRow, nColumn].Value;
                // bob's cell of the folder gets one more entry: modify
                TestEnvironment.Answer(() => window.EditCell(nRow, nColumn),
                    TestEnvironment.Press(Messages.Message(10601)),
                    form =>
                    {
                        DataGridView grid = Find<DataGridView>(form);
                        DataGridViewColumn rights = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == Messages.Message(10599));
                        // EndEdit commits any edit in progress before the last row's rights cell
                        // is set directly.
                        grid.EndEdit();
                        grid.Rows[grid.RowCount - 1].Cells[rights.Index].Value = Messages.Message(10255);
                        return TestEnvironment.Press(Messages.Message(FADDefine.MESSAGE_0000001009_OK))(form);
                    });
                Assert.NotEqual(before, fad.Cells[nRow, nColumn].Value);
                // The caption is message 10605 formatted with 1, and Single fails unless exactly
                // one button has that text.
                Button apply = TestEnvironment.AllControls(window).OfType<Button>().Single(b => b.Text == string.Format(Messages.Message(10605), 1));
                TestEnvironment.Answer(apply.PerformClick, form =>
                {
                    DataGridView grid = Find<DataGridView>(form);
                    if (grid.RowCount == 0) return false;
                    nItems = grid.RowCount;
                    // The row count is taken before message 10165's button closes the dialog.
                    return TestEnvironment.Press(Messages.Message(10165))(form);
                });
            }
            Assert.Equal(1, nItems);
        }

        private static FileSystemRights Rights(string path, string account)
        {
            AccessRule rule = new AccessRule(path, true);
            // Single throws unless exactly one rule's identity ends in a backslash and the account
            // name. Synchronize is masked off, so ReadAndExecute | Synchronize compares as
            // ReadAndExecute.
            return Enumerable.Range(0, rule.Count).Select(i => rule[i]).Single(r => r.IdentityReference.Value.EndsWith("\\" + account)).FileSystemRights & ~FileSystemRights.Synchronize;
        }
    }
}
