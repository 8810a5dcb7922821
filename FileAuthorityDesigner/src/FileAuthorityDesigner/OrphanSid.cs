/*
 * Finds the access rules and owners on files and folders that still point at deleted domain
 * accounts, optionally strips those rules, and writes an Excel report. Analyze loads a saved
 * authority output and builds a Plan. The Plan holds one Item per domain-SID rule or owner, plus
 * one SidInfo per distinct SID whose status is looked up once. Execute then runs Remove when
 * asked, which fills each removable Item's Result. It then passes every Item, removable or not, to
 * Write. Plan.Sids is keyed case-insensitively, so the upper-cased Item.Sid values always find
 * their SidInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Text.RegularExpressions;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;
using Lsa;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// 削除済みドメインアカウントのSID残留権限を抽出、除去する
    /// </summary>
    class OrphanSid
    {
        // ドメインアカウントのSID
        private static readonly Regex s_regexDomainSid = new Regex(@"^S-1-5-21-\d+-\d+-\d+-\d+$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Appended after the trailing RID is cut off, giving the Domain Users group SID of the
        /// same domain.
        /// </summary>
        private const string RID_DOMAIN_USERS = "-513";

        public enum Status
        {
            Deleted,    // 本体SIDが解決できず、RID513で解決できる
            Unknown,    // 本体SIDもRID513も解決できない
            Resolved    // 本体SIDが解決できる
        }

        /// <summary>
        /// Per-SID summary shared by every Item with that SID; Rules counts its non-inherited rule
        /// items and Owners counts the entries it owns.
        /// </summary>
        public class SidInfo
        {
            public string Sid;
            public Status Status;
            public int Rules;
            public int Owners;
        }

        public class Plan
        {
            public AuthorityOutput Output;

            /// <summary>
            /// Counts Items, not paths, so a path holding two deleted SIDs contributes two.
            /// </summary>
            public int RemovableRules
            {
                get
                {
                    int n = 0;
                    foreach (Item i in Items) if (IsRemovable(i)) n++;
                    return n;
                }
            }

            /// <summary>
            /// Distinct paths among removable items, compared without case, so it can be less than
            /// RemovableRules.
            /// </summary>
            public int RemovablePaths
            {
                get
                {
                    HashSet<string> h = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (Item i in Items) if (IsRemovable(i)) h.Add(i.Entry.FullPath);
                    return h.Count;
                }
            }

            public bool IsRemovable( Item item )
            {
                // Owner items are reported but never removed; an item is removable only when its
                // SID status is Deleted, not Unknown.
                return (! item.IsOwner) && (Sids[item.Sid].Status == Status.Deleted);
            }

            public List<Item> Items = new List<Item>();
            public Dictionary<string, SidInfo> Sids = new Dictionary<string, SidInfo>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// One row of the report; for owner items Permission, Grant and Result start empty and Deny
        /// is false.
        /// </summary>
        public class Item
        {
            public AuthorityOutput.Entry Entry;

            public string Sid;
            public bool IsOwner = false;
            public string Permission = "";
            public string Grant = "";
            public bool Deny = false;
            public string Result = "";
        }

        /// <summary>
        /// ドメインアカウントのSIDの権限を抽出
        /// </summary>
        /// <param name="strOutput">権限ファイル群を参照するオリジナル出力ファイル</param>
        /// <returns>除去、出力の共通基盤</returns>
        public static Plan Analyze( string strOutput )
        {
            Plan plan = new Plan();
            plan.Output = AuthorityOutput.Load(strOutput);

            foreach ( AuthorityOutput.Entry entry in plan.Output.Entries )
            {
                foreach ( KeyValuePair<string, string> pair in entry.Authorities )
                {
                    // Only keys shaped like S-1-5-21 followed by four numbers are considered, so
                    // built-in and local well-known SIDs never become items.
                    if (! s_regexDomainSid.IsMatch(pair.Key)) continue;

                    AuthorityText.Grant grant = AuthorityText.GetGrant(pair.Value);
                    // Inherited entries are skipped because they come from a parent and are
                    // handled where they are set explicitly.
                    if (grant != AuthorityText.Grant.Inherited)
                    {
                        plan.Items.Add(new Item()
                        {
                            Entry = entry,
                            Sid = pair.Key.ToUpper(),
                            Permission = pair.Value,
                            Grant = AuthorityText.GrantText(grant),
                            Deny = AuthorityText.HasDeny(pair.Value)
                        });
                        GetSidInfo(plan, pair.Key).Rules++;
                    }
                }
                // An entry's owner is checked separately from its rules, so the same SID on one
                // path can yield both an owner item and a rule item.
                if (s_regexDomainSid.IsMatch(entry.Owner))
                {
                    plan.Items.Add(new Item()
                    {
                        Entry = entry,
                        Sid = entry.Owner.ToUpper(),
                        IsOwner = true
                    });
                    GetSidInfo(plan, entry.Owner).Owners++;
                }
            }
            return plan;
        }

        /// <summary>
        /// Creates the SidInfo on first sight of a SID and runs the network lookup only then; later
        /// occurrences, in any letter case, reuse it.
        /// </summary>
        private static SidInfo GetSidInfo( Plan plan, string strSid )
        {
            SidInfo info;
            if (! plan.Sids.TryGetValue(strSid, out info))
            {
                info = new SidInfo() { Sid = strSid.ToUpper(), Status = CheckStatus(strSid) };
                plan.Sids.Add(strSid, info);
            }
            return info;
        }

        /// <summary>
        /// Example: S-1-5-21-1-2-3-1105 fails to translate, so S-1-5-21-1-2-3-513 is tried. If that
        /// group resolves, the domain answers and the account is treated as deleted. If it does
        /// not, the domain itself is unreachable and the result is Unknown.
        /// </summary>
        private static Status CheckStatus( string strSid )
        {
            if (CanTranslate(strSid)) return Status.Resolved;
            if (! CanTranslate(strSid.Substring(0, strSid.LastIndexOf('-')) + RID_DOMAIN_USERS)) return Status.Unknown;
            return Status.Deleted;
        }

        /// <summary>
        /// Any failure, such as a malformed SID or an unmapped identity, counts as not translatable
        /// rather than propagating.
        /// </summary>
        private static bool CanTranslate( string strSid )
        {
            try
            {
                // Off Windows the LSA's stand-in answers for the directory's accounts.
                if (LsaLookup.Active) return SidNameCache.Translate(new SecurityIdentifier(strSid)) is NTAccount;
                new SecurityIdentifier(strSid).Translate(typeof(NTAccount));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Removed and Errors are counted per item, so a failing path with three SIDs adds three to
        /// Errors.
        /// </summary>
        public class Result
        {
            public int Items;
            public int Removed;
            public int Errors;
            public bool IsTruncated;
        }

        /// <summary>
        /// 権限の除去と出力を実施
        /// </summary>
        /// <param name="plan">除去、出力の共通基盤</param>
        /// <param name="IsRemove">true:除去する、false:除去しない</param>
        /// <param name="strReport">確認用の出力ファイル</param>
        /// <returns>処理結果</returns>
        public static Result Execute( Plan plan, bool IsRemove, string strReport )
        {
            // Without removal the counts stay zero and every Result stays empty.
            Result result = IsRemove ? Remove(plan) : new Result();
            result.Items = plan.Items.Count;

            // The report always lists all extracted items, including resolved and unknown SIDs,
            // not only the removable ones.
            Write(plan, plan.Items, IsRemove, result, strReport);
            return result;
        }

        /// <summary>
        /// 除去対象
        /// </summary>
        /// <param name="plan">除去、出力の共通基盤</param>
        /// <returns>除去対象</returns>
        public static List<Item> RemovableItems( Plan plan )
        {
            return plan.Items.FindAll(plan.IsRemovable);
        }

        /// <summary>
        /// 対象パスの権限から該当SIDの権限を一括除去
        /// </summary>
        /// <param name="plan">除去、出力の共通基盤</param>
        /// <returns>処理結果</returns>
        public static Result Remove( Plan plan )
        {
            Result result = new Result();
            // Groups removable items by path so each file's security is read and written once,
            // whatever the number of SIDs removed from it; order keeps first-seen path order.
            Dictionary<string, List<Item>> byPath = new Dictionary<string, List<Item>>(StringComparer.OrdinalIgnoreCase);
            List<string> order = new List<string>();
            foreach (Item i in RemovableItems(plan))
            {
                List<Item> li;
                if (!byPath.TryGetValue(i.Entry.FullPath, out li))
                {
                    li = new List<Item>();
                    byPath.Add(i.Entry.FullPath, li);
                    order.Add(i.Entry.FullPath);
                }
                li.Add(i);
            }

            foreach (string strPath in order)
            {
                List<Item> items = byPath[strPath];
                // The directory flag is taken from the first item of the group.
                bool IsDirectory = items[0].Entry.IsDirectory;
                try
                {
                    AccessRule rules = new AccessRule(LongPath.GetFullPathFix(strPath, IsDirectory), IsDirectory);
                    // All SIDs for this path are removed from one in-memory rule set before the
                    // single write below; if the write throws, none of this path's items are
                    // counted as removed.
                    foreach (Item i in items) rules.RemoveAllRulesOf(new SecurityIdentifier(i.Sid));
                    rules.SetAccessRuleToSecurity();
                    foreach (Item i in items) { i.Result = Msg(10214); result.Removed++; } // 削除済みアカウントの権限を除去した
                }
                catch (Exception e)
                {
                    FADLog.Error("OrphanSid.Remove; " + strPath, e);
                    // The exception message is appended to every item of the failed path, and
                    // processing continues with the next path.
                    foreach (Item i in items) { i.Result = Msg(10215) + e.Message; result.Errors++; } // 権限を除去できなかった
                }
            }
            return result;
        }

        /// <summary>
        /// SIDの状況
        /// </summary>
        /// <param name="plan">除去、出力の共通基盤</param>
        /// <param name="item">抽出エントリー</param>
        /// <returns>表示値</returns>
        public static string StatusText( Plan plan, Item item )
        {
            return StatusText(plan.Sids[item.Sid].Status);
        }

        private static string StatusText( Status status )
        {
            switch (status)
            {
                case Status.Deleted: return Msg(10210); // 削除済みアカウント
                case Status.Unknown: return Msg(10211); // 判別不能
                default: return Msg(10212); // 解決済み
            }
        }

        /// <summary>
        /// 対象SIDの権限リストと権限を持つアイテム一覧
        /// </summary>
        /// <param name="strReport">出力ファイルパス</param>
        public static void Write( Plan plan, List<Item> items, bool IsRemove, Result result, string strReport )
        {
            // Layout on the first sheet: rows 0 to 3 hold title, source, note and warnings, row 4
            // holds headers, and data starts at row 5.
            XWorkbook book = XWorkbook.New();
            XSheet sheet = book.Worksheets[0];
            sheet.Name = Msg(10201); // 権限一覧

            XSheet sidSheet = book.AddSheet("SID");

            // タイトル、出力元、備考
            sheet.Cells[ROW_Title, 0].Value = Msg(10202); // 削除済みアカウント残留権限
            sheet.Cells[ROW_Title, 0].Font.Bold = true;
            sheet.Cells[ROW_Output, 0].Value = Msg(10176) + plan.Output.FilePath + Msg(10197) + plan.Output.Root + Msg(10198) + plan.Output.OutputDate; // 出力元
            sheet.Cells[ROW_Note, 0].Value = Msg(10203) + " " + (IsRemove ? Msg(10204) : Msg(10205)); // 備考
            string[] astrHeader = { "No", Msg(10098), Msg(10099), Msg(10142), "SID", Msg(10206), Msg(10100), Msg(10101), Msg(10102), Msg(10207) };
            for (int c = 0; c < COLUMN_Count; c++)
            {
                XRange cval = sheet.Cells[ROW_Header, c];
                cval.Value = astrHeader[c];
                cval.Font.Bold = true;
                cval.Font.Color = Color.White;
                cval.Interior.Color = AuthorityOutput.HeaderBack;
                cval.HorizontalAlignment = XHAlign.Center;
            }
            int nLimit = Convert.ToInt32(1000000);
            // The limit leaves room for the five rows above the data: 1000000 - 4 - 1 = 999995
            // data rows at most; extra items are dropped and flagged.
            int nCount = Math.Min(items.Count, nLimit - ROW_Header - 1);
            result.IsTruncated = items.Count > nCount;
            // Rows are written in blocks of 5000 as one 2D array. For 12000 items the blocks are
            // 0-4999, 5000-9999 and 10000-11999, and the first lands on sheet rows 5 to 5004.
            for (int r = 0; r < nCount; r += 5000)
            {
                int rEnd = Math.Min(nCount, r + 5000);
                object[,] cvals = new object[rEnd - r, COLUMN_Count];
                for (int i = r; i < rEnd; i++)
                {
                    Item item = items[i];
                    int ix = i - r;
                    cvals[ix, COLUMN_No] = i + 1;
                    cvals[ix, COLUMN_FullPath] = item.Entry.FullPath;
                    cvals[ix, COLUMN_Type] = Msg(item.Entry.IsDirectory ? 10104 : 10105);
                    cvals[ix, COLUMN_Target] = Msg(item.IsOwner ? 10133 : 10132);
                    cvals[ix, COLUMN_Sid] = item.Sid;
                    cvals[ix, COLUMN_Status] = StatusText(plan.Sids[item.Sid].Status);
                    cvals[ix, COLUMN_Permission] = item.Permission;
                    cvals[ix, COLUMN_Grant] = item.Grant;
                    cvals[ix, COLUMN_Deny] = item.Deny ? "○" : "";
                    cvals[ix, COLUMN_Result] = item.Result;
                }
                XRange range = sheet.Cells[ROW_Header + 1 + r, 0, ROW_Header + rEnd, COLUMN_Count - 1];
                // Text format is set before the values so paths, SIDs and the number column are
                // stored as entered and not converted by the spreadsheet.
                range.NumberFormat = "@";
                range.Value = cvals;
            }

            List<string> astrHint = new List<string>();
            // Warnings are joined into the single cell of row 3 and coloured red only when at
            // least one applies.
            if (nCount == 0) astrHint.Add(Msg(10208)); // 対象なし
            if (result.Errors > 0) astrHint.Add(Msg(10209) + result.Errors); // 権限の除去に失敗
            if (result.IsTruncated) astrHint.Add(Msg(10093) + nLimit); // 件数増大
            if (astrHint.Count > 0)
            {
                sheet.Cells[ROW_Warning, 0].Value = String.Join(" ", astrHint.ToArray());
                sheet.Cells[ROW_Warning, 0].Font.Color = Color.Red;
            }

            // The filter spans the header row plus at least one row, so it is still created when
            // there are no data rows.
            sheet.Cells[4, 0, 4 + Math.Max(nCount, 1), COLUMN_Count - 1].AutoFilter();
            // Widths follow the COLUMN_ order, and the array needs COLUMN_Count entries.
            int[] anWidth = { 7, 60, 10, 10, 50, 18, 14, 16, 7, 30 };
            for (int c = 0; c < COLUMN_Count; c++)
                sheet.Cells[ROW_Title, c].ColumnWidth = anWidth[c];
            sheet.WindowInfo.SplitRows = ROW_Header + 1;
            sheet.WindowInfo.FreezePanes = true;

            // 2枚目の“SID”シート
            string[] astrSidHeader = { "SID", Msg(10206), Msg(10132), Msg(10133) };
            for (int c = 0; c < astrSidHeader.Length; c++)
            {
                XRange cval = sidSheet.Cells[0, c];
                cval.Value = astrSidHeader[c];
                cval.Font.Bold = true;
                cval.Font.Color = Color.White;
                cval.Interior.Color = AuthorityOutput.HeaderBack;
            }
            int y = 1;
            // One row per distinct SID in dictionary order, including resolved ones, with the
            // counts collected during Analyze.
            foreach (SidInfo si in plan.Sids.Values)
            {
                sidSheet.Cells[y, 0].Value = si.Sid;
                sidSheet.Cells[y, 1].Value = StatusText(si.Status);
                sidSheet.Cells[y, 2].Value = si.Rules;
                sidSheet.Cells[y, 3].Value = si.Owners;
                y++;
            }
            // The note is placed after one blank row below the last SID.
            sidSheet.Cells[y + 1, 0].Value = Msg(10213);
            sidSheet.Cells[0, 0].ColumnWidth = 50;
            sidSheet.Cells[0, 1].ColumnWidth = 22;
            sidSheet.Cells[0, 2].ColumnWidth = 10;
            sidSheet.Cells[0, 3].ColumnWidth = 10;

            // Makes the item list the active sheet when the file is opened, then creates the
            // report folder if needed before saving.
            sheet.Select();
            string strOutPath = Path.GetDirectoryName(Path.GetFullPath(strReport));
            if (! Directory.Exists(strOutPath)) Directory.CreateDirectory(strOutPath);
            book.SaveAs(strReport);
        }

        /// <summary>
        /// Column indices must match the order of astrHeader and anWidth in Write; COLUMN_Count is
        /// the length of both.
        /// </summary>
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
        private const int COLUMN_Count = 10;
        private const int ROW_Title = 0;
        private const int ROW_Output = 1;
        private const int ROW_Note = 2;
        private const int ROW_Warning = 3;
        private const int ROW_Header = 4;

        /// <summary>
        /// All user-facing text comes from the message table by number.
        /// </summary>
        private static string Msg( int nMessageID )
        {
            return Messages.Message(nMessageID);
        }

    }
}
