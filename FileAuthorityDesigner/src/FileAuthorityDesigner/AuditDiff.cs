/*
 * The audit report: compares two authority outputs of the same tree and lists what changed
 * between them, item by item: folders and files added or removed, owners, the inheritance setting,
 * and each account's permission text. A sheet of changes and a summary sheet with the counts are
 * written as a workbook; nothing on the folders is touched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Create drives the report: Compare builds the list of changes, Create tallies them into
    /// Result.Counts, and Write puts the list and the tallies into a workbook saved at the report
    /// path.
    /// </summary>
    internal static class AuditDiff
    {
        /// <summary>
        /// The ordinals are used as the first index of Result.Counts and as indexes into the kind
        /// labels in Write, so the order here must match that label array.
        /// </summary>
        public enum Kind { Added, Removed, Changed }

        /// <summary>What changed, in the order of the summary's columns.</summary>
        public enum Target { Permission, Owner, Inheritance, Item }

        /// <summary>
        /// Entry is the current output's entry, except for a removed item, where it is the previous
        /// output's entry. Account is set only for permission changes, and Previous and Current
        /// stay "" for added or removed items.
        /// </summary>
        public class Change
        {
            public Kind Kind;
            public Target Target;
            public AuthorityOutput.Entry Entry;
            public string Account = "";
            public string Previous = "";
            public string Current = "";
        }

        /// <summary>
        /// Warning is "" when the two outputs are of the same folder.
        /// </summary>
        public class Result
        {
            /// <summary>
            /// Counts every change found, including any cut from the change sheet by the row limit.
            /// </summary>
            public int Total;
            public bool IsTruncated;
            public string Warning = "";
            /// <summary>[Kind, Target] → number of changes</summary>
            public int[,] Counts = new int[3, 4];
        }

        /// <summary>
        /// The change sheet takes at most ROW_Limit - 5 changes, so 1,000,000 allows 999,995 rows.
        /// </summary>
        private const int ROW_Limit = 1000000;

        public static Result Create(string strPrevious, string strCurrent, string strReport, bool IsInherited)
        {
            AuthorityOutput previous = AuthorityOutput.Load(strPrevious);
            AuthorityOutput current = AuthorityOutput.Load(strCurrent);
            Result result = new Result();
            // A different root only produces a warning; the comparison and the report go ahead
            // anyway.
            if (!string.Equals(previous.Root, current.Root, StringComparison.OrdinalIgnoreCase))
            {
                result.Warning = Msg(10139) + previous.Root + " / " + current.Root;
            }
            List<Change> changes = Compare(previous, current, IsInherited);
            result.Total = changes.Count;
            foreach (Change change in changes)
            {
                // Example: an owner change is Kind.Changed (2) with Target.Owner (1), so it adds
                // one to Counts[2, 1].
                result.Counts[(int)change.Kind, (int)change.Target]++;
            }
            Write(previous, current, changes, IsInherited, result, strReport);
            return result;
        }

        /// <summary>
        /// Items of the current output in its order, then the items that are gone. Changes of
        /// permissions that are only inherited on both sides are left out unless IsInherited, or
        /// unless the item's inheritance setting itself changed.
        /// </summary>
        public static List<Change> Compare(AuthorityOutput previous, AuthorityOutput current, bool IsInherited)
        {
            List<Change> changes = new List<Change>();
            foreach (AuthorityOutput.Entry entry in current.Entries)
            {
                AuthorityOutput.Entry before;
                // Items are matched by FullPath. A path missing from the previous output is
                // reported as one Added item, with no owner or permission rows of its own.
                if (!previous.ByPath.TryGetValue(entry.FullPath, out before))
                {
                    changes.Add(new Change { Kind = Kind.Added, Target = Target.Item, Entry = entry });
                    continue;
                }
                // Compared ignoring case, so an owner that differs only in letter case is not
                // reported.
                if (!string.Equals(before.Owner, entry.Owner, StringComparison.OrdinalIgnoreCase))
                {
                    changes.Add(new Change { Kind = Kind.Changed, Target = Target.Owner, Entry = entry, Previous = before.Owner, Current = entry.Owner });
                }
                // This flag is also used below: while it is set, permission changes that are
                // inherited on both sides are still reported.
                bool IsInheritanceChanged = before.InheritanceFlg != entry.InheritanceFlg;
                if (IsInheritanceChanged)
                {
                    changes.Add(new Change { Kind = Kind.Changed, Target = Target.Inheritance, Entry = entry, Previous = InheritanceText(before.InheritanceFlg), Current = InheritanceText(entry.InheritanceFlg) });
                }
                // The current output's accounts come first, then those found only in the previous
                // output, so each account is checked once and removed accounts come last.
                List<string> accounts = new List<string>(entry.Authorities.Keys);
                foreach (string strAccount in before.Authorities.Keys)
                {
                    if (!entry.Authorities.ContainsKey(strAccount)) accounts.Add(strAccount);
                }
                foreach (string strAccount in accounts)
                {
                    string strBefore, strAfter;
                    // An account absent on one side leaves that side null, and the null decides
                    // whether the change counts as added or removed.
                    before.Authorities.TryGetValue(strAccount, out strBefore);
                    entry.Authorities.TryGetValue(strAccount, out strAfter);
                    // Case-sensitive comparison, so a change in letter case alone is reported as a
                    // change.
                    if (strBefore == strAfter) continue;
                    if (!IsInherited && !IsInheritanceChanged
                        && AuthorityText.GetGrant(strBefore ?? "") == AuthorityText.Grant.Inherited
                        && AuthorityText.GetGrant(strAfter ?? "") == AuthorityText.Grant.Inherited) continue;
                    // Example: "R" before and nothing after gives Removed; nothing before gives
                    // Added; two different texts give Changed.
                    changes.Add(new Change
                    {
                        Kind = strBefore == null ? Kind.Added : strAfter == null ? Kind.Removed : Kind.Changed,
                        Target = Target.Permission,
                        Entry = entry,
                        Account = strAccount,
                        Previous = strBefore ?? "",
                        Current = strAfter ?? ""
                    });
                }
            }
            // This second pass appends removed items after all changes to current items, in the
            // previous output's order.
            foreach (AuthorityOutput.Entry entry in previous.Entries)
            {
                if (!current.ByPath.ContainsKey(entry.FullPath))
                {
                    changes.Add(new Change { Kind = Kind.Removed, Target = Target.Item, Entry = entry });
                }
            }
            return changes;
        }

        /// <summary>The inheritance column: "" inherited, Diff inherited with rules added, NInf not inherited.</summary>
        private static string InheritanceText(string strFlg)
        {
            // Any flag other than the DIFF and NINF constants, including an unknown one, gets the
            // text of message 10149.
            if (strFlg == AuthorityOutput.INHERITANCEFLG_DIFF) return Msg(10150);
            if (strFlg == AuthorityOutput.INHERITANCEFLG_NINF) return Msg(10151);
            return Msg(10149);
        }

        private static string OutputText(AuthorityOutput output)
        {
            return output.FilePath + Msg(10197) + output.Root + Msg(10198) + output.OutputDate;
        }

        private static void Write(AuthorityOutput previous, AuthorityOutput current, List<Change> changes, bool IsInherited, Result result, string strReport)
        {
            XWorkbook workbook = XWorkbook.New();
            XSheet changeSheet = workbook.Worksheets[0];
            changeSheet.Name = Msg(10122);
            XSheet summarySheet = workbook.AddSheet(Msg(10121));

            string[] kinds = { Msg(10129), Msg(10130), Msg(10131) };
            string[] targets = { Msg(10132), Msg(10133), Msg(10134), Msg(10135) };
            string[] headers = { "No", Msg(10141), Msg(10142), Msg(10098), Msg(10099), Msg(10096), Msg(10124), Msg(10125) };
            // Example: with 1,200,000 changes, 999,995 rows are written and IsTruncated becomes
            // true, while Total and Counts still cover all 1,200,000.
            int nRows = Math.Min(changes.Count, ROW_Limit - 5);
            result.IsTruncated = changes.Count > nRows;
            // The columns follow the headers array: number, kind, target, path, folder or file,
            // account, previous text, current text.
            object[,] values = new object[nRows, headers.Length];
            for (int i = 0; i < nRows; i++)
            {
                Change change = changes[i];
                values[i, 0] = i + 1;
                values[i, 1] = kinds[(int)change.Kind];
                values[i, 2] = targets[(int)change.Target];
                values[i, 3] = change.Entry.FullPath;
                values[i, 4] = Msg(change.Entry.IsDirectory ? 10104 : 10105);
                values[i, 5] = change.Account;
                values[i, 6] = change.Previous;
                values[i, 7] = change.Current;
            }
            string strOutput = Msg(10124) + ": " + OutputText(previous) + "   " + Msg(10125) + ": " + OutputText(current);
            // There are eight widths, one for each header column.
            UnusedAccount.WriteSheet(changeSheet, Msg(10123), strOutput, Msg(IsInherited ? 10138 : 10137), headers, values, new int[] { 7, 10, 16, 60, 10, 28, 30, 30 });

            // All warnings share a single red cell, in this order: different roots, no changes,
            // truncation.
            List<string> warnings = new List<string>();
            if (result.Warning != "") warnings.Add(result.Warning);
            if (changes.Count == 0) warnings.Add(Msg(10152));
            if (result.IsTruncated) warnings.Add(Msg(10093) + ROW_Limit);
            if (warnings.Count > 0)
            {
                changeSheet.Cells[3, 0].Value = string.Join(" ", warnings.ToArray());
                changeSheet.Cells[3, 0].Font.Color = Color.Red;
            }

            // The summary: the two outputs, then the number of changes by kind and target.
            summarySheet.Cells[0, 0].Value = Msg(10123);
            summarySheet.Cells[0, 0].Font.Bold = true;
            string[] outputHeader = { "", Msg(10126), Msg(10127), Msg(10128) };
            HeaderRow(summarySheet, 2, outputHeader);
            AuthorityOutput[] outputs = { previous, current };
            for (int i = 0; i < 2; i++)
            {
                // Message 10125 follows 10124, so the labels for previous and current match the
                // column headers used on the change sheet.
                summarySheet.Cells[3 + i, 0].Value = Msg(10124 + i);
                summarySheet.Cells[3 + i, 1].Value = outputs[i].FilePath;
                summarySheet.Cells[3 + i, 2].Value = outputs[i].OutputDate;
                summarySheet.Cells[3 + i, 3].Value = outputs[i].Root;
            }
            List<string> countHeaders = new List<string> { Msg(10141) };
            countHeaders.AddRange(targets);
            countHeaders.Add(Msg(10136));
            HeaderRow(summarySheet, 6, countHeaders.ToArray());
            // There is one more pass than there are kinds. The last pass (k == 3) writes the total
            // row, which sums every kind, so kind rows land on rows 7–9 and the total on row 10.
            for (int k = 0; k <= kinds.Length; k++)
            {
                summarySheet.Cells[7 + k, 0].Value = k < kinds.Length ? kinds[k] : Msg(10136);
                int nTotal = 0;
                for (int t = 0; t < targets.Length; t++)
                {
                    int n = 0;
                    // A kind row takes only Counts[k, t], while the total row adds Counts over all
                    // three kinds for that target.
                    for (int kk = 0; kk < kinds.Length; kk++) if (k == kinds.Length || kk == k) n += result.Counts[kk, t];
                    summarySheet.Cells[7 + k, 1 + t].Value = n;
                    nTotal += n;
                }
                // The final column holds the row's sum across the four targets.
                summarySheet.Cells[7 + k, 1 + targets.Length].Value = nTotal;
            }
            summarySheet.Cells[0, 0].ColumnWidth = 14;
            summarySheet.Cells[0, 1].ColumnWidth = 60;
            summarySheet.Cells[0, 2].ColumnWidth = 20;
            summarySheet.Cells[0, 3].ColumnWidth = 60;

            // The workbook is selected on the change sheet, so it opens there.
            changeSheet.Select();
            // A relative report path is resolved against the current directory, and a missing
            // folder is created before saving.
            string strDirectory = Path.GetDirectoryName(Path.GetFullPath(strReport));
            if (!Directory.Exists(strDirectory)) Directory.CreateDirectory(strDirectory);
            workbook.SaveAs(strReport);
        }

        /// <summary>
        /// Writes headers from column 0 of the given row, in bold white text on
        /// AuthorityOutput.HeaderBack.
        /// </summary>
        private static void HeaderRow(XSheet sheet, int nRow, string[] headers)
        {
            for (int i = 0; i < headers.Length; i++)
            {
                XRange cell = sheet.Cells[nRow, i];
                cell.Value = headers[i];
                cell.Font.Bold = true;
                cell.Font.Color = Color.White;
                cell.Interior.Color = AuthorityOutput.HeaderBack;
            }
        }

        private static string Msg(int nMessageID)
        {
            return Messages.Message(nMessageID);
        }
    }
}
