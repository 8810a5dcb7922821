/*
 * Lists the domain SIDs left in a loaded authority output that no longer resolve to an account
 * name, and can remove their permission entries. Analyze scans each entry's non-inherited
 * authority names and its owner, keeps those shaped like a domain SID, and records one Item per
 * occurrence plus one SidInfo per SID. Each SidInfo's status is decided once, by name translation.
 * Execute optionally calls Remove, which rewrites the ACL of each affected path, and then Write
 * builds the report from the same Plan, so the report shows the per-row removal results. Owner
 * rows and SIDs whose status is not Deleted are reported but never removed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SpreadsheetGear;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// 出力結果の権限行・所有者行に残るドメイン SID のうち、名前解決できないもの
    /// （削除済みアカウント）を棚卸しする。削除は明示的な操作に限り、権限行のみを対象とする。
    /// </summary>
    internal class OrphanSid
    {
        /// <summary>
        /// Relative ID of the domain's Domain Users group; CheckStatus uses it to test whether the
        /// SID's domain can still be resolved.
        /// </summary>
        private const string RID_DOMAIN_USERS = "-513";
        private const int ROW_Title = 0;
        private const int ROW_Output = 1;
        private const int ROW_Note = 2;
        private const int ROW_Warning = 3;
        /// <summary>
        /// Same layout as the other reports: title, source, note and warning in rows 0 to 3, header
        /// at row 4, data from row 5.
        /// </summary>
        private const int ROW_Header = 4;
        private const int COLUMN_No = 0;
        private const int COLUMN_FullPath = 1;
        private const int COLUMN_Type = 2;
        private const int COLUMN_Target = 3;
        private const int COLUMN_Sid = 4;
        private const int COLUMN_Status = 5;
        private const int COLUMN_Permission = 6;
        private const int COLUMN_Grant = 7;
        private const int COLUMN_Deny = 8;
        private const int COLUMN_Result = 9;
        /// <summary>
        /// HEADER and CW in Write must list exactly this many entries, in the order of these
        /// indexes.
        /// </summary>
        private const int COLUMN_Count = 10;
        /// <summary>ドメイン SID 末尾が「-RID」形式</summary>
        private static readonly Regex s_regexDomainSid = new Regex(@"^S-1-5-21-\d+-\d+-\d+-\d+$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Deleted: the SID does not translate but its domain's Domain Users group does. Unknown:
        /// neither translates. Resolved: the SID translates.
        /// </summary>
        public enum Status { Deleted, Unknown, Resolved }

        /// <summary>
        /// Per-SID totals for the SID sheet; Rules counts permission-entry items and Owners counts
        /// owner items.
        /// </summary>
        public class SidInfo
        {
            public string Sid;
            public Status Status;

            /// <summary>権限行の出現数</summary>
            public int Rules;

            /// <summary>所有者行の出現数</summary>
            public int Owners;
        }

        /// <summary>
        /// One report row, either a permission entry or the owner of a path. For owner rows
        /// Permission, Grant and Deny stay empty; Result is filled only by Remove.
        /// </summary>
        public class Item
        {
            public AuthorityOutput.Entry Entry;
            public string Sid;

            /// <summary>所有者行か（削除不可）</summary>
            public bool IsOwner;

            public string Permission = "";
            public string Grant = "";
            public bool Deny;
            public string Result = "";
        }

        /// <summary>
        /// Shared by Remove and Write. Sids is keyed by SID ignoring case, and Item.Sid is
        /// upper-cased, so each item finds its entry.
        /// </summary>
        public class Plan
        {
            public AuthorityOutput Output;

            /// <summary>SID ごとの集計</summary>
            public Dictionary<string, SidInfo> Sids = new Dictionary<string, SidInfo>(StringComparer.OrdinalIgnoreCase);

            /// <summary>出力順の行</summary>
            public List<Item> Items = new List<Item>();

            /// <summary>削除できる行数（権限行で対象が削除済み）</summary>
            public int RemovableRules
            {
                // Counts the items that IsRemovable accepts.
                get
                {
                    int n = 0;
                    foreach (Item item in Items)
                    {
                        if (IsRemovable(item) == true)
                        {
                            n++;
                        }
                    }
                    return n;
                }
            }

            /// <summary>削除対象となる物理パス数</summary>
            public int RemovablePaths
            {
                // Counts distinct paths among the removable items; several entries on one path
                // count once.
                get
                {
                    HashSet<string> paths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (Item item in Items)
                    {
                        if (IsRemovable(item) == true)
                        {
                            paths.Add(item.Entry.FullPath);
                        }
                    }
                    return paths.Count;
                }
            }

            public bool IsRemovable(Item item)
            {
                // Every item's SID has an entry in Sids, because Analyze calls GetSidInfo for each
                // item it adds.
                return item.IsOwner == false && Sids[item.Sid].Status == Status.Deleted;
            }
        }

        /// <summary>
        /// Items is the total row count; Removed and Errors count items, not paths.
        /// </summary>
        public class Result
        {
            public int Items;
            public int Removed;
            public int Errors;
            public bool IsTruncated;
        }

        /// <summary>
        /// 出力結果に残るドメイン SID（継承以外の権限行と所有者行）を集計する。
        /// </summary>
        public static Plan Analyze(string strOutput)
        {
            Plan plan = new Plan();
            plan.Output = AuthorityOutput.Load(strOutput);

            foreach (AuthorityOutput.Entry entry in plan.Output.Entries)
            {
                foreach (KeyValuePair<string, string> pair in entry.Authorities)
                {
                    // Keeps only names of the form S-1-5-21-a-b-c-rid, matched ignoring case;
                    // names the output already shows as account names are skipped.
                    if (s_regexDomainSid.IsMatch(pair.Key) == false)
                    {
                        continue;
                    }

                    AuthorityText.Grant grant = AuthorityText.GetGrant(pair.Value);
                    // Inherited entries are skipped, so only entries classed otherwise become
                    // items.
                    if (grant == AuthorityText.Grant.Inherited)
                    {
                        continue;
                    }

                    plan.Items.Add(new Item
                    {
                        Entry = entry,
                        Sid = pair.Key.ToUpper(),
                        Permission = pair.Value,
                        Grant = AuthorityText.GrantText(grant),
                        Deny = AuthorityText.HasDeny(pair.Value),
                    });
                    // The first call for a SID also decides its status, so the status is checked
                    // once per distinct SID.
                    GetSidInfo(plan, pair.Key).Rules++;
                }

                // The owner is tested with the same pattern; IsOwner marks the item so IsRemovable
                // never accepts it.
                if (s_regexDomainSid.IsMatch(entry.Owner) == true)
                {
                    plan.Items.Add(new Item
                    {
                        Entry = entry,
                        Sid = entry.Owner.ToUpper(),
                        IsOwner = true,
                    });
                    GetSidInfo(plan, entry.Owner).Owners++;
                }
            }

            return plan;
        }

        /// <summary>
        /// Returns the existing SidInfo, or creates one and runs the translation check the first
        /// time a SID is seen.
        /// </summary>
        private static SidInfo GetSidInfo(Plan plan, string strSid)
        {
            SidInfo info;
            if (plan.Sids.TryGetValue(strSid, out info) == false)
            {
                info = new SidInfo
                {
                    Sid = strSid.ToUpper(),
                    Status = CheckStatus(strSid)
                };
                plan.Sids.Add(strSid, info);
            }
            return info;
        }

        private static Status CheckStatus(string strSid)
        {
            if (CanTranslate(strSid) == true)
            {
                return Status.Resolved;
            }

            // Replaces the last component with 513. Example: S-1-5-21-1-2-3-1105 becomes
            // S-1-5-21-1-2-3-513. Analyze only passes SIDs that match the regex, so a dash is
            // present.
            string strDomainUsers = strSid.Substring(0, strSid.LastIndexOf('-')) + RID_DOMAIN_USERS;
            // If the domain's own Domain Users group does not translate either, the domain cannot
            // be checked, so the SID is not classed as deleted.
            if (CanTranslate(strDomainUsers) == false)
            {
                return Status.Unknown;
            }

            return Status.Deleted;
        }

        /// <summary>
        /// Translate throws when the SID has no mapping or the lookup fails; any exception counts
        /// as not translatable.
        /// </summary>
        private static bool CanTranslate(string strSid)
        {
            try
            {
                new System.Security.Principal.SecurityIdentifier(strSid).Translate(typeof(System.Security.Principal.NTAccount));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 実行。IsRemove が true なら削除済み SID の権限行を取り除いてから、結果を Excel に書く。
        /// </summary>
        public static Result Execute(Plan plan, bool IsRemove, string strReport)
        {
            // Without removal a fresh Result is used, so Removed and Errors stay zero and every
            // Result cell is empty.
            Result result = IsRemove == true ? Remove(plan) : new Result();
            result.Items = plan.Items.Count;
            Write(plan, plan.Items, IsRemove, result, strReport);
            return result;
        }

        public static List<Item> RemovableItems(Plan plan)
        {
            // Returns the removable items in output order.
            return plan.Items.FindAll(plan.IsRemovable);
        }

        /// <summary>
        /// Groups the removable items by path in first-seen order, then rewrites each path's ACL
        /// once: it removes every rule of each listed SID and writes the ACL back. A failure on one
        /// path marks all of that path's items with the error text, and the loop continues with the
        /// next path.
        /// </summary>
        public static Result Remove(Plan plan)
        {
            Result result = new Result();
            Dictionary<string, List<Item>> itemsPath = new Dictionary<string, List<Item>>(StringComparer.OrdinalIgnoreCase);
            List<string> paths = new List<string>();
            foreach (Item item in RemovableItems(plan))
            {
                List<Item> items;
                if (itemsPath.TryGetValue(item.Entry.FullPath, out items) == false)
                {
                    items = new List<Item>();
                    itemsPath.Add(item.Entry.FullPath, items);
                    paths.Add(item.Entry.FullPath);
                }
                items.Add(item);
            }

            foreach (string strPath in paths)
            {
                List<Item> items = itemsPath[strPath];
                // All items of one path share its entry, so the first item's directory flag
                // applies to the whole path.
                bool IsDirectory = items[0].Entry.IsDirectory;
                try
                {
                    AccessRule accessRule = new AccessRule(Weldaria.Common.Object.TorvoLio_File.GetFullPathFix(strPath, IsDirectory), IsDirectory);
                    foreach (Item item in items)
                    {
                        accessRule.RemoveAllRulesOf(new System.Security.Principal.SecurityIdentifier(item.Sid));
                    }
                    // Items are marked as removed only after this write returns; any exception
                    // before it sends every item of the path to the error branch.
                    accessRule.SetAccessRuleToSecurity();
                    foreach (Item item in items)
                    {
                        item.Result = Msg(10214); // 削除した
                        // Counts items, so one path can add several to Removed.
                        result.Removed++;
                    }
                }
                catch (Exception exception)
                {
                    Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("OrphanSid.Remove; " + strPath, exception);
                    foreach (Item item in items)
                    {
                        item.Result = Msg(10215) + exception.Message;
                        result.Errors++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Looks up the status of the item's SID in the plan and returns its text.
        /// </summary>
        public static string StatusText(Plan plan, Item item)
        {
            return StatusText(plan.Sids[item.Sid].Status);
        }

        private static string StatusText(Status status)
        {
            switch (status)
            {
                case Status.Deleted: return Msg(10210); // 削除済み
                case Status.Unknown: return Msg(10211); // 判定不可
                default: return Msg(10212); // 解決済み
            }
        }

        /// <summary>
        /// Writes one row per item, up to the cap, then warnings, the filter, column widths and a
        /// frozen header. It then fills the SID sheet with each SidInfo's status and counts, adds a
        /// closing note and saves. With IsRemove set, the note line uses message 10204 instead of
        /// 10205.
        /// </summary>
        public static void Write(Plan plan, List<Item> items, bool IsRemove, Result result, string strReport)
        {
            //----------
            // Excel シートを作成する
            //----------

            IWorkbook wb = Factory.GetWorkbook();
            IWorksheet AE_sheet = wb.Worksheets[0];
            AE_sheet.Name = Msg(10201);

            IWorksheet wsSid = wb.Worksheets.Add();
            wsSid.Name = "SID";

            AE_sheet.Cells[ROW_Title, COLUMN_No].Value = Msg(10202);
            AE_sheet.Cells[ROW_Title, COLUMN_No].Font.Bold = true;
            AE_sheet.Cells[ROW_Output, COLUMN_No].Value = Msg(10176) + plan.Output.FilePath + Msg(10197) + plan.Output.Root + Msg(10198) + plan.Output.OutputDate;
            AE_sheet.Cells[ROW_Note, COLUMN_No].Value = Msg(10203) + " " + Msg(IsRemove == true ? 10204 : 10205);

            // Header
            string[] HEADER = new string[]
            {
                "No", Msg(10098), Msg(10099), Msg(10142), "SID", Msg(10206), Msg(10100), Msg(10101), Msg(10102), Msg(10207)
            };
            for (int i = 0; i < COLUMN_Count; i++)
            {
                IRange cell = AE_sheet.Cells[ROW_Header, i];
                cell.Value = HEADER[i];
                cell.Font.Bold = true;
                cell.Font.Color = System.Drawing.Color.White;
                cell.Interior.Color = AuthorityOutput.HeaderBack;
                cell.HorizontalAlignment = HAlign.Center;
            }

            // 100 万行で頭打ち
            int nRowMax = Convert.ToInt32(1000000);
            // Same cap as elsewhere: at most 1,000,000 - 4 - 1 = 999,995 rows, so the last data
            // row is sheet row 999,999.
            int nRows = Math.Min(items.Count, nRowMax - ROW_Header - 1);
            // Set even when nothing was removed; result.Items still holds the full count set by
            // Execute.
            result.IsTruncated = items.Count > nRows;

            // 配列で 5000 行ずつ書き込む。
            for (int nStart = 0; nStart < nRows; nStart += 5000)
            {
                int nEnd = Math.Min(nRows, nStart + 5000);
                object[,] values = new object[nEnd - nStart, COLUMN_Count];
                for (int i = nStart; i < nEnd; i++)
                {
                    Item item = items[i];
                    int n = i - nStart;
                    values[n, COLUMN_No] = i + 1;
                    values[n, COLUMN_FullPath] = item.Entry.FullPath;
                    values[n, COLUMN_Type] = Msg(item.Entry.IsDirectory ? 10104 : 10105);
                    // Shows whether the row is an owner (message 10133) or a permission entry
                    // (message 10132).
                    values[n, COLUMN_Target] = Msg(item.IsOwner ? 10133 : 10132);
                    values[n, COLUMN_Sid] = item.Sid;
                    values[n, COLUMN_Status] = StatusText(plan.Sids[item.Sid].Status);
                    values[n, COLUMN_Permission] = item.Permission;
                    values[n, COLUMN_Grant] = item.Grant;
                    values[n, COLUMN_Deny] = item.Deny == true ? "○" : "";
                    // Empty unless Remove ran and reached this item's path.
                    values[n, COLUMN_Result] = item.Result;
                }

                IRange cells = AE_sheet.Cells[ROW_Header + 1 + nStart, COLUMN_No, ROW_Header + nEnd, COLUMN_Count - 1];
                cells.NumberFormat = "@"; // SID 等が数式扱いにならないよう文字列指定
                cells.Value = values;
            }

            // 警告
            List<string> warnings = new List<string>();
            // Warnings are joined in this order: nothing found, the error count, then the
            // truncation notice with the row cap.
            if (nRows == 0)
            {
                warnings.Add(Msg(10208));
            }
            if (result.Errors > 0)
            {
                warnings.Add(Msg(10209) + result.Errors.ToString());
            }
            if (result.IsTruncated == true)
            {
                warnings.Add(Msg(10093) + nRowMax.ToString());
            }
            if (warnings.Count > 0)
            {
                AE_sheet.Cells[ROW_Warning, COLUMN_No].Value = string.Join(" ", warnings.ToArray());
                AE_sheet.Cells[ROW_Warning, COLUMN_No].Font.Color = System.Drawing.Color.Red;
            }

            // The filter covers the header and the data, and at least one row below the header
            // when there is no data.
            AE_sheet.Cells[ROW_Header, COLUMN_No, ROW_Header + Math.Max(nRows, 1), COLUMN_Count - 1].AutoFilter();

            // 列幅
            int[] CW = new int[] { 7, 60, 10, 10, 50, 18, 14, 16, 7, 30 };
            for (int i = 0; i < COLUMN_Count; i++)
            {
                AE_sheet.Cells[ROW_Output, i].ColumnWidth = CW[i];
            }

            AE_sheet.WindowInfo.SplitRows = ROW_Header + 1;
            AE_sheet.WindowInfo.FreezePanes = true;

            //----------
            // SID シート
            //----------

            string[] SID_HEADER = new string[]
            {
                "SID", Msg(10206), Msg(10132), Msg(10133)
            };
            for (int i = 0; i < SID_HEADER.Length; i++)
            {
                IRange cell = wsSid.Cells[0, i];
                cell.Value = SID_HEADER[i];
                cell.Font.Bold = true;
                cell.Font.Color = System.Drawing.Color.White;
                cell.Interior.Color = AuthorityOutput.HeaderBack;
            }

            int ns = 1;
            // One row per distinct SID, starting below the header at row 1.
            foreach (SidInfo info in plan.Sids.Values)
            {
                wsSid.Cells[ns, 0].Value = info.Sid;
                wsSid.Cells[ns, 1].Value = StatusText(info.Status);
                wsSid.Cells[ns, 2].Value = info.Rules;
                wsSid.Cells[ns, 3].Value = info.Owners;
                ns++;
            }
            // The closing note is placed one blank row below the last SID.
            wsSid.Cells[ns + 1, 0].Value = Msg(10213);
            wsSid.Cells[0, 0].ColumnWidth = 50;
            wsSid.Cells[0, 1].ColumnWidth = 22;
            wsSid.Cells[0, 2].ColumnWidth = 10;
            wsSid.Cells[0, 3].ColumnWidth = 10;

            //----------
            // 保存
            //----------

            AE_sheet.Select();

            // Creates the report folder if it is missing, resolving a relative path against the
            // current directory before SaveAs.
            string strFolder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(strReport));
            if (System.IO.Directory.Exists(strFolder) == false)
            {
                System.IO.Directory.CreateDirectory(strFolder);
            }
            wb.SaveAs(strReport, FileFormat.OpenXMLWorkbook);
        }

        private static string Msg(int nMessageID)
        {
            return Weldaria.Common.Object.TorvoLio_MessageManager.Message(nMessageID);
        }
    }
}
