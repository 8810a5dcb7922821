/*
 * Exercises the spreadsheet layer end to end. A workbook built in memory is written to .xlsx and
 * read back, and number formats are rendered as display text. Sorting a range must move styles
 * with their values, and a workbook over the row limit is written as tab-separated text. The sheet
 * view must paint cell fills, a report built on the template must load back into AuthorityOutput,
 * and the reverse-lookup sheet and the file list sorter are checked. Each test that writes a file
 * uses a unique temporary path and deletes it in finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FileAuthorityDesigner.Core;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;
using Xunit;

namespace FileAuthorityDesigner.Tests
{
    public class XlsxTests
    {
        /// <summary>
        /// A GUID in the "N" form has no hyphens, so each call gives a fresh name in the shared
        /// temp folder.
        /// </summary>
        private static string TempFile(string strExtension)
        {
            return Path.Combine(Path.GetTempPath(), "fadtest_" + Guid.NewGuid().ToString("N") + strExtension);
        }

        [Fact]
        public void WrittenWorkbook_ReadsBackWithSheetsValuesTypesStylesPanesFilterAndLinks()
        {
            var workbook = XWorkbook.New();
            XSheet list = workbook.Sheets[0];
            list.Name = "FAD";
            // The apostrophe in this sheet name forces link addresses to quote it, with the
            // apostrophe doubled.
            XSheet other = workbook.AddSheet("It's");
            var when = new DateTime(2026, 12, 15, 8, 5, 9);
            list.Cells[0, 0].Value = "title";
            list.Cells[0, 0].Font.Bold = true;
            list.Cells[1, 1].Value = 1234567.0;
            list.Cells[1, 1].NumberFormat = "#,##0";
            list.Cells[1, 2].Value = true;
            list.Cells[1, 3].Value = when;
            list.Cells[2, 0].Value = " padded ";
            list.Cells[2, 0].Font.Color = Color.White;
            list.Cells[2, 0].Interior.Color = Color.FromArgb(31, 78, 120);
            // Indexes are zero-based, so this range is A3:D3; the border is set on the whole range
            // but later read from its last cell.
            XBorder border = list.Cells[2, 0, 2, 3].Borders[XBordersIndex.EdgeBottom];
            border.LineStyle = XLineStyle.Continuous;
            border.Weight = XBorderWeight.Thick;
            list.Cells[0, 1].ColumnWidth = 30;
            // Rows 1..3 and columns 0..3 give the address A2:D4 that is asserted after reading.
            list.Cells[1, 0, 3, 3].AutoFilter();
            // A split of 2 rows and 1 column with FreezePanes set must come back as FreezeRows 2
            // and FreezeColumns 1.
            list.WindowInfo.SplitRows = 2;
            list.WindowInfo.SplitColumns = 1;
            list.WindowInfo.FreezePanes = true;
            other.Cells[0, 0].Formula = "=HYPERLINK(\"#'FAD'!A2\",2)";
            // Links both ways: FAD A1 points at It's C6 (row 5, column 2), and that cell points
            // back at FAD A1, as the two Location checks show.
            SheetLinks.LinkBoth(list, 0, 0, other, 5, 2);
            // Selecting a cell on the second sheet is expected to make it the active sheet after
            // the round trip.
            other.Cells[0, 0].Select();

            string file = TempFile(".xlsx");
            try
            {
                XlsxWriter.Write(workbook, file);
                XWorkbook read = XlsxReader.Read(file);

                Assert.Equal(new[] { "FAD", "It's" }, read.Sheets.Select(s => s.Name));
                Assert.Same(read.Sheets[1], read.ActiveSheet);
                XSheet fad = read.Sheets[0];
                Assert.Equal("title", fad.Cells[0, 0].Value);
                Assert.Equal(1234567.0, fad.Cells[1, 1].Value);
                Assert.Equal(true, fad.Cells[1, 2].Value);
                // The DateTime has to come back exact to the second, not just as a serial number.
                Assert.Equal(when, fad.Cells[1, 3].Value);
                // Leading and trailing spaces have to survive the write and the read.
                Assert.Equal(" padded ", fad.Cells[2, 0].Value);
                Assert.True(fad.Cells[0, 0].Font.Bold);
                Assert.Equal("#,##0", fad.Cells[1, 1].NumberFormat);
                Assert.Equal(Color.White.ToArgb(), fad.Cells[2, 0].Font.Color.ToArgb());
                Assert.Equal(Color.FromArgb(31, 78, 120).ToArgb(), fad.Cells[2, 0].Interior.Color.ToArgb());
                Assert.Equal(XBorderWeight.Thick, fad.Cells[2, 3].Borders[XBordersIndex.EdgeBottom].Weight);
                // D2 lies outside the bordered range and must have no bottom border, so the edge
                // belongs only to the range's own cells.
                Assert.Equal(XLineStyle.None, fad.Cells[1, 3].Borders[XBordersIndex.EdgeBottom].LineStyle);
                Assert.Equal(30, fad.Cells[0, 1].ColumnWidth);
                Assert.Equal(new[] { 2, 1 }, new[] { fad.FreezeRows, fad.FreezeColumns });
                Assert.Equal("A2:D4", fad.AutoFilter.Address);
                XHyperlink link = Assert.Single(fad.Hyperlinks);
                // The sheet name is quoted and its apostrophe doubled, the usual spreadsheet
                // escape.
                Assert.Equal("#'It''s'!C6", link.Location);
                // The formula text is stored and read back as written, not evaluated.
                Assert.Equal("=HYPERLINK(\"#'FAD'!A2\",2)", read.Sheets[1].Cells[0, 0].Formula);
                Assert.Equal("#'FAD'!A1", read.Sheets[1].Hyperlinks.Single(l => l.Row == 5 && l.Column == 2).Location);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void NumberFormats_DisplayAsASpreadsheetShowsThem()
        {
            Color color;
            // General prints the shortest plain form of the number.
            Assert.Equal("1234.5", XNumberFormat.Format(1234.5, "General", out color));
            // #,##0 rounds to whole units and groups thousands: 1234567.8 becomes 1,234,568.
            Assert.Equal("1,234,568", XNumberFormat.Format(1234567.8, "#,##0", out color));
            // A percent format multiplies by 100: 0.25 becomes 25.0%.
            Assert.Equal("25.0%", XNumberFormat.Format(0.25, "0.0%", out color));
            // The same mm means month after yyyy but minutes after hh.
            Assert.Equal("2026/12/15 08:05:09", XNumberFormat.Format(new DateTime(2026, 12, 15, 8, 5, 9), "yyyy/mm/dd hh:mm:ss", out color));
            // Times are fractions of a day: 0.5208333333 × 24 = 12.5 hours, which shows as 12:30.
            Assert.Equal("12:30", XNumberFormat.Format(0.5208333333, "h:mm", out color));
            // A text value passes through a number format unchanged.
            Assert.Equal("text", XNumberFormat.Format("text", "#,##0", out color));
            // A negative value takes the second section, which has no minus sign, so -1.5 shows as
            // 1.50, and the [Red] tag sets the out color.
            Assert.Equal("1.50", XNumberFormat.Format(-1.5, "0.00;[Red]0.00", out color));
            Assert.Equal(Color.Red, color);
            // Zero takes the third section, a quoted literal printed as it stands.
            Assert.Equal("- ", XNumberFormat.Format(0.0, "0;-0;\"- \"", out color));
            // Booleans display in upper case, as a spreadsheet shows them.
            Assert.Equal("TRUE", XNumberFormat.Format(true, "General", out color));
        }

        [Fact]
        public void SortNtAccount_ByRowsAndByColumns_KeepsEachStyleWithItsValue()
        {
            TestEnvironment.Init();
            var workbook = XWorkbook.New();
            XSheet sheet = workbook.Sheets[0];
            // Only these three fields of XSheetInfo are filled in for the sort calls below.
            var info = new XSheetInfo { listWorkSheet = sheet, ntemplateHeaderRangeRowCount = 2, IDX_RowCount = 3 };
            // Rows 2..4 sorted by columns 0..2; the fill marks where each row's cells went.
            object[][] rows = { new object[] { 2.0, "b", "x" }, new object[] { 1.0, "z", "y" }, new object[] { 2.0, "a", "w" } };
            Color[] fills = { Color.Red, Color.Green, Color.Blue };
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                {
                    sheet.Cells[2 + r, c].Value = rows[r][c];
                    sheet.Cells[2 + r, c].Interior.Color = fills[r];
                }
            // Trace: the keys (2,b), (1,z), (2,a) sort to (1,z), (2,a), (2,b), so column 1 reads
            // z, a, b and the fills follow as Green, Blue, Red.
            SpreadGearFunc.SortNtAccount(info, XSortOrientation.Rows, 2, 0, 2);
            Assert.Equal(new object[] { "z", "a", "b" }, new[] { sheet.Cells[2, 1].Value, sheet.Cells[3, 1].Value, sheet.Cells[4, 1].Value });
            Assert.Equal(new[] { Color.Green, Color.Blue, Color.Red }.Select(c => c.ToArgb()), new[] { 2, 3, 4 }.Select(r => sheet.Cells[r, 2].Interior.Color.ToArgb()));

            // Columns 5..7 sorted by rows 0..2 (the account header rows); a blank key goes last.
            var columns = new Dictionary<int, string> { { 5, "Users" }, { 6, null }, { 7, "Admins" } };
            foreach (var pair in columns)
            {
                sheet.Cells[0, pair.Key].Value = pair.Value;
                // For the blank key the concatenation gives "data of ", because a null string
                // joins as empty.
                sheet.Cells[3, pair.Key].Value = "data of " + pair.Value;
                if (pair.Value == "Admins") sheet.Cells[3, pair.Key].Font.Bold = true;
            }
            // The headers Users, blank, Admins in columns 5..7 become Admins, Users, blank, and
            // the bold cell under Admins moves to column 5 with it.
            SpreadGearFunc.SortNtAccount(info, XSortOrientation.Columns, 0, 5, 7);
            Assert.Equal(new object[] { "Admins", "Users", null }, new[] { 5, 6, 7 }.Select(c => sheet.Cells[0, c].Value));
            Assert.Equal("data of Admins", sheet.Cells[3, 5].Value);
            Assert.True(sheet.Cells[3, 5].Font.Bold);
            // Column 6 now holds the Users column, whose data cell was never bold.
            Assert.False(sheet.Cells[3, 6].Font.Bold);
        }

        [Fact]
        public void OverTheExcelRowLimit_TheWorkbookIsWrittenAsText()
        {
            var workbook = XWorkbook.New();
            XSheet sheet = workbook.Sheets[0];
            sheet.Cells[0, 0].Value = 1234.0;
            sheet.Cells[0, 0].NumberFormat = "#,##0";
            sheet.Cells[0, 2].Value = "a\tb";
            // MAX_ROWS used as a zero-based index is one row past the limit, so the sheet has
            // MAX_ROWS + 1 rows and counts as over it.
            sheet.Cells[XSheet.MAX_ROWS, 0].Value = "last";
            Assert.True(workbook.IsOverExcelLimit);

            string file = TempFile(".xlsx");
            try
            {
                // OutputWorkbookFile chooses the format: over the limit the file keeps its .xlsx
                // name but holds text.
                OutputWorkbookFile.Write(workbook, file);
                using (var reader = new StreamReader(file))
                {
                    // The first line holds the formatted value 1,234, an empty cell for column B,
                    // and the tab-containing text in quotes.
                    Assert.Equal("1,234\t\t\"a\tb\"", reader.ReadLine());
                    string line, last = null;
                    int n = 1;
                    while ((line = reader.ReadLine()) != null) { last = line; n++; }
                    // n starts at 1 for the line already read, so it equals the row count,
                    // MAX_ROWS + 1.
                    Assert.Equal(XSheet.MAX_ROWS + 1, n);
                    Assert.Equal("last", last);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Exposes the protected OnPaint so the test can paint the view into a bitmap rather than
        /// the screen.
        /// </summary>
        private sealed class PaintableView : XSheetView
        {
            public void PaintTo(Graphics g) { OnPaint(new PaintEventArgs(g, ClientRectangle)); }
        }

        [Fact]
        public void SheetView_PaintsAWorkbookWithItsFills()
        {
            TestEnvironment.Init();
            var workbook = XWorkbook.New();
            XSheet sheet = workbook.Sheets[0];
            for (int c = 0; c < 4; c++)
            {
                sheet.Cells[0, c].Value = "Header " + c;
                sheet.Cells[0, c].Interior.Color = Color.FromArgb(31, 78, 120);
                sheet.Cells[1, c].Value = c * 1000.5;
            }
            sheet.Cells[1, 0].NumberFormat = "#,##0.0";
            sheet.Cells[2, 0].Formula = "=HYPERLINK(\"#'Sheet1'!A1\",1)";
            sheet.WindowInfo.SplitRows = 1;
            sheet.WindowInfo.FreezePanes = true;
            string marker = Guid.NewGuid().ToString("N");
            // The log file is shared by the whole day's runs; this marker lets only lines written
            // after it be checked.
            FADLog.Error("before paint " + marker, null);

            using (var form = new Form { Size = new Size(600, 400) })
            using (var view = new PaintableView { Dock = DockStyle.Fill })
            using (var bitmap = new Bitmap(580, 360))
            {
                form.Controls.Add(view);
                form.Show();
                // The workbook is set after Show, and DoEvents lets the view lay out before
                // painting.
                view.SetWorkbook(workbook);
                Application.DoEvents();
                using (Graphics g = Graphics.FromImage(bitmap))
                    view.PaintTo(g);
                // Every second pixel in each direction is sampled, so nFill counts about a quarter
                // of the fill pixels; more than 100 means the header band was drawn.
                int nFill = 0;
                for (int x = 0; x < bitmap.Width; x += 2)
                    for (int y = 0; y < bitmap.Height; y += 2)
                        if (bitmap.GetPixel(x, y).ToArgb() == Color.FromArgb(31, 78, 120).ToArgb()) nFill++;
                Assert.True(nFill > 100, "header fill painted: " + nFill);
                form.Close();
            }
            // A failed paint is logged as an error after the marker.
            string log = Path.Combine(FADLog.LogFolder, "FAD_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            string[] lines = File.ReadAllLines(log);
            // FindLastIndex takes the newest marker, so lines left by earlier runs are ignored.
            int nMarker = Array.FindLastIndex(lines, l => l.Contains(marker));
            Assert.DoesNotContain(lines.Skip(nMarker + 1), l => l.Contains("XSheetView"));
        }

        [Fact]
        public void ReportOnTheTemplate_LoadsBackAsEntriesWithAccountsAndMarks()
        {
            TestEnvironment.Init();
            XlsxTemplate.Result tpl = XlsxTemplate.NewWorkbook(OutputTemplate.Path(Messages.Message(420)), "FAD", 20);
            Assert.Equal(8, tpl.HeaderRowCount);
            XSheet fad = tpl.Sheet;
            // The 20 passed to NewWorkbook comes back as the frozen column count, below 8 header
            // rows.
            Assert.Equal(new[] { 8, 20 }, new[] { fad.FreezeRows, fad.FreezeColumns });
            Assert.False(string.IsNullOrEmpty(fad.Cells[7, 41].Value as string));
            XlsxTemplate.Result matrix = XlsxTemplate.AddSheet(fad.Workbook, OutputTemplate.Path(Messages.Message(1031)), "UserMatrix", 3);
            Assert.Equal(new[] { "FAD", "UserMatrix" }, fad.Workbook.Sheets.Select(s => s.Name));
            Assert.Equal(8, matrix.HeaderRowCount);

            var when = new DateTime(2026, 12, 1, 9, 30, 0);
            fad.Cells[1, 54].Value = when;
            // An account header has the form account;display name; BUILTIN\Users has no display
            // name and is expected to map to an empty string.
            fad.Cells[7, 57].Value = @"VEGA\taro;Taro Yamada";
            fad.Cells[7, 58].Value = @"BUILTIN\Users";
            // The third row repeats the first path; only two entries are expected, and the owner
            // checked is the first row's.
            object[][] rows =
            {
                new object[] { @"C:\Share", 1.0, "F", @"BUILTIN\Administrators", "", "M+0", "[R+0]" },
                new object[] { @"C:\Share\a.txt", 2.0, "", @"VEGA\taro", "NInf", "", "R-" },
                new object[] { @"C:\Share", 1.0, "F", "duplicate", "", "F+0", "" },
            };
            for (int r = 0; r < rows.Length; r++)
            {
                fad.Cells[8 + r, 41].Value = rows[r][0];
                fad.Cells[8 + r, 42].Value = rows[r][1];
                fad.Cells[8 + r, 43].Value = rows[r][2];
                fad.Cells[8 + r, 46].Value = rows[r][3];
                fad.Cells[8 + r, 56].Value = rows[r][4];
                fad.Cells[8 + r, 57].Value = rows[r][5];
                fad.Cells[8 + r, 58].Value = rows[r][6];
            }
            // With only the first flag set, the mark is "Incomplete:Licence", as the loaded value
            // confirms.
            AuthorityOutput.MarkIncomplete(fad, AuthorityOutput.IncompleteMarkFor(true, false, false, false));

            string file = TempFile(".xlsx");
            try
            {
                XlsxWriter.Write(fad.Workbook, file);
                AuthorityOutput output = AuthorityOutput.Load(file);

                Assert.Equal("2026/12/01 09:30:00", output.OutputDate);
                Assert.Equal("Incomplete:Licence", output.IncompleteMark);
                Assert.Equal(@"C:\Share", output.Root);
                Assert.Equal(2, output.Entries.Count);
                // The lower-case key finds the entry for C:\Share, so ByPath lookups ignore case.
                AuthorityOutput.Entry folder = output.ByPath[@"c:\share"];
                Assert.True(folder.IsDirectory);
                Assert.Equal(@"BUILTIN\Administrators", folder.Owner);
                Assert.Equal("M+0", folder.Authorities[@"VEGA\taro"]);
                AuthorityOutput.Entry file2 = output.ByPath[@"C:\Share\a.txt"];
                Assert.False(file2.IsDirectory);
                Assert.Equal("NInf", file2.InheritanceFlg);
                // The file row's cell under VEGA\taro is empty, so that account gets no key for
                // it.
                Assert.False(file2.Authorities.ContainsKey(@"VEGA\taro"));
                Assert.Equal("Taro Yamada", output.DisplayNames[@"VEGA\taro"]);
                Assert.Equal("", output.DisplayNames[@"BUILTIN\Users"]);
            }
            finally
            {
                File.Delete(file);
            }
            // The remaining cases fix the mapping: with the fourth flag set and the others true it
            // is "Incomplete:Stopped"; the other combinations here give an empty mark.
            Assert.Equal("", AuthorityOutput.IncompleteMarkFor(true, true, true, false));
            Assert.Equal("", AuthorityOutput.IncompleteMarkFor(true, true, false, false));
            Assert.Equal("Incomplete:Stopped", AuthorityOutput.IncompleteMarkFor(true, true, true, true));
            Assert.Equal("", AuthorityOutput.IncompleteMarkFor(false, false, false, true));
        }

        [Fact]
        public void ReverseLookupSheet_ListsEachAccountsEntriesWithLinks()
        {
            TestEnvironment.Init();
            XSheet fad = XWorkbook.New().Sheets[0];
            fad.Name = "FAD";
            fad.Cells[7, 57].Value = @"VEGA\taro;Taro Yamada";
            fad.Cells[7, 58].Value = @"BUILTIN\Users";
            fad.Cells[8, 41].Value = @"C:\Share";
            fad.Cells[8, 43].Value = "F";
            fad.Cells[9, 41].Value = @"C:\Share\a.txt";
            fad.Cells[8, 57].Value = "M+0";
            fad.Cells[9, 57].Value = "[R+0]";
            fad.Cells[9, 58].Value = "R-";
            // Each account column is mapped to the sorted sheet rows it appears on.
            var lookup = new Dictionary<int, SortedSet<int>> { { 57, new SortedSet<int> { 8, 9 } }, { 58, new SortedSet<int> { 9 } } };

            // The delegate gives extra text per account, which is joined to the display name as
            // "Taro Yamada / Sales".
            ReverseLookupSheet.Result result = ReverseLookupSheet.Write(fad, lookup, false, 1000000, account => account == @"VEGA\taro" ? "Sales" : "");
            XSheet sheet = result.Sheet;
            Assert.False(result.IsTruncated);
            // Writing the lookup sheet leaves FAD as the active sheet.
            Assert.Same(fad, fad.Workbook.ActiveSheet);
            Assert.Equal(new object[] { @"BUILTIN\Users", @"VEGA\taro", null }, new[] { 4, 5, 6 }.Select(r => sheet.Cells[r, 1].Value));
            // R- under BUILTIN\Users is shown as the deny symbol.
            Assert.Equal(AuthorityText.SYMBOL_DENY, sheet.Cells[4, 7].Value);
            Assert.Equal("Taro Yamada / Sales", sheet.Cells[5, 2].Value);
            Assert.Equal(Messages.Message(10104), sheet.Cells[5, 4].Value);
            // Zero-based row 9 is sheet row 10? No: the link targets FAD A9, which is zero-based
            // row 8, the C:\Share entry, and shows 9 as its label.
            Assert.Equal("=HYPERLINK(\"#'FAD'!A9\",9)", sheet.Cells[5, 8].Formula);
            // The filter spans the header row 4 through row 6 and columns A to I.
            Assert.Equal("A4:I6", sheet.AutoFilter.Address);

            // A limit of 6 marks the result as truncated, yet the first rows still match the
            // untruncated sheet.
            ReverseLookupSheet.Result inherited = ReverseLookupSheet.Write(fad, lookup, true, 6, account => "");
            Assert.True(inherited.IsTruncated);
            Assert.Equal(new object[] { @"BUILTIN\Users", @"VEGA\taro", null }, new[] { 4, 5, 6 }.Select(r => inherited.Sheet.Cells[r, 1].Value));
        }

        [Fact]
        public void FileListSorter_PutsFoldersFirstAndNumbersInNaturalOrder()
        {
            var items = new[] { "file10.txt", "File2.txt", "Zeta", "file1.txt" }
                .Select(name => new ListViewItem(name) { Tag = new FileListKey { IsDirectory = name == "Zeta" } }).ToList();
            var sorter = new FileListSorter();
            // Folders come first, then names compare case-insensitively with their numbers by
            // value, so 1 < 2 < 10.
            items.Sort(sorter.Compare);
            Assert.Equal(new[] { "Zeta", "file1.txt", "File2.txt", "file10.txt" }, items.Select(i => i.Text));
            // Toggling the name column reverses the file order, while the folder stays first.
            sorter.Toggle(FileListSorter.COLUMN_Name);
            items.Sort(sorter.Compare);
            Assert.Equal(new[] { "Zeta", "file10.txt", "File2.txt", "file1.txt" }, items.Select(i => i.Text));
        }
    }
}
