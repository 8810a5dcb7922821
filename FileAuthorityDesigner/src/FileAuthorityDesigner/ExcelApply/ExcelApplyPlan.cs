/*
 * Compares the rights recorded in an exported permissions workbook with the explicit access rules
 * now set on each file and folder, and turns every difference into an ApplyItem. Build loads the
 * workbook and resolves each account column to a SID once. For every row it then reads the live
 * ACL and emits Add, Change, Remove, Inheritance or Error items, optionally remapping accounts and
 * paths through ApplyOptions. Apply groups the selected, error-free items by path, re-reads each
 * ACL, changes only what still matches what Build saw, writes once per path, reads back to verify
 * and logs each change. MakeReport renders a plan, before or after applying, as a one-sheet
 * workbook.
 */
using System; 
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.ExcelApply
{
    ///////////////////////////////////////////////////////////////////////
    // 作業表の差分計算と適用
    internal static class ExcelApplyPlan
    {
        /// <summary>
        /// The top four bits of an access mask, the generic rights; Build turns any wanted entry
        /// with one of these bits set into an error item instead of a change.
        /// </summary>
        private const uint GENERIC_MASK = 0xF0000000;

        /// <summary>
        /// Runs without ApplyOptions: accounts and paths are used as written, foreign-domain SIDs
        /// are still resolved, and an unreadable path adds no path-level error row.
        /// </summary>
        public static ApplyPlan Build(string strFile , Func<bool> IsCancel , Action<int , int> progress)
        {
            return Build(strFile , null , IsCancel , progress);
        }

        /// <summary>
        /// IsCancel is polled before each row and stops the scan early, returning the partial plan;
        /// progress receives (rows done, total rows).
        /// </summary>
        public static ApplyPlan Build(string strFile , ApplyOptions options , Func<bool> IsCancel , Action<int , int> progress)
        {
            return Build(strFile , options , null , IsCancel , progress);
        }

        /// <summary>
        /// The cell an edit was made in: the row's path and the account of its column.
        /// </summary>
        public static string CellKey(string strPath , string strAccount)
        {
            return strPath.TrimEnd('\\' , '/') + "|" + strAccount;
        }

        /// <summary>
        /// onlyCells: compare only these cells (CellKey; null for every cell).
        /// </summary>
        public static ApplyPlan Build(string strFile , ApplyOptions options , ICollection<string> onlyCells , Func<bool> IsCancel , Action<int , int> progress)
        {
            var load = AuthorityOutput.Load(strFile);
            var plan = new ApplyPlan();
            plan.SourceFile = strFile;
            plan.OutputDate = load.OutputDate;
            plan.CheckedAt = DateTime.Now;
            plan.Accounts = load.DisplayNames.Count;
            // Keyed by the workbook's account text, case-insensitive; a null SID marks an account
            // that could not be resolved or was skipped, and it only produces errors on rows that
            // want rights for it.
            var accounts = new Dictionary<string , SecurityIdentifier>(StringComparer.OrdinalIgnoreCase);
            var mapped = new Dictionary<string , string>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in load.DisplayNames)
            {
                // Mapping changes only the name that is resolved and shown; the original key still
                // selects the cell in each row.
                var strAccountMapped = (null == options) ? kv.Key : options.MapAccount(kv.Key);
                mapped[kv.Key] = strAccountMapped;
                // 移行元のドメインSIDはそのまま指定しても解決できないため、移行先では省略する
                bool IsForeignDomainSid = (null != options) && kv.Key.StartsWith("S-1-5-21-", StringComparison.OrdinalIgnoreCase);
                // ResolveAccount returns null rather than throwing when a name cannot be
                // translated.
                accounts[kv.Key] = IsForeignDomainSid ? null : ResolveAccount(strAccountMapped);
            }

            int nIndex = 0;
            foreach (var entry in load.Entries)
            {
                // Cancel is checked before counting, so the plan holds only rows that were fully
                // processed.
                if ((null != IsCancel) && IsCancel()) break;
                nIndex++;
                // Fires every 50 rows and on the last one, e.g. 120 rows report 50, 100 and 120.
                if (null != progress) if ((0 == nIndex % 50) || (nIndex == load.Entries.Count)) progress(nIndex,load.Entries.Count);

                var strPath = entry.FullPath;

                // A row output without permission data (free-edition limit) says nothing about the
                // permissions: it is skipped rather than read as "no permissions".
                if (string.IsNullOrEmpty(entry.InheritanceFlg) && (0 == entry.Authorities.Count))
                {
                    plan.SkippedRows++;
                    continue;
                }

                if (null != options)
                {
                    strPath = options.MapPath(entry.FullPath);
                    // A null from MapPath drops the row entirely; it is not counted in Rows.
                    if (null == strPath) continue;
                }
                plan.Rows++;
                string strReadError;
                bool IsProtectedBefore;
                // Returns null if the ACL cannot be read, with the exception text in strReadError;
                // IsProtectedBefore tells whether inheritance is currently blocked.
                var explicits = ReadExplicit(strPath , entry.IsDirectory , out strReadError , out IsProtectedBefore);
                // With options, an unreadable path becomes one error row with an empty account and
                // its account columns are skipped; without options it falls through, so each
                // account wanting rights reports the read error below.
                if ((null != options) && (null == explicits))
                {
                    var errItem = new ApplyItem();
                    errItem.Path = strPath;
                    errItem.IsDirectory = entry.IsDirectory;
                    errItem.Account = "";
                    AddError(plan , errItem , strReadError);
                    continue;
                }

                // 継承の中断/再開
                if ((null != options) && options.IsInheritance)
                {
                    // Only the exact text "NInf" means inheritance should be blocked; any other
                    // value, including empty, means inherited.
                    bool IsProtectedAfter = (entry.InheritanceFlg == "NInf");
                    if (IsProtectedAfter != IsProtectedBefore)
                    {
                        var inheritItem = new ApplyItem();
                        inheritItem.Path = strPath;
                        inheritItem.IsDirectory = entry.IsDirectory;
                        inheritItem.Account = Messages.Message(10521);
                        inheritItem.Kind = ApplyKind.Inheritance;
                        inheritItem.IsProtectedBefore = IsProtectedBefore;
                        inheritItem.IsProtectedAfter = IsProtectedAfter;
                        // Apply handles inheritance items of a path before its account items.
                        plan.Items.Add(inheritItem);
                    }
                }

                foreach (var pair in load.DisplayNames)
                {
                    var strAccount = pair.Key;
                    if ((null != onlyCells) && !onlyCells.Contains(CellKey(entry.FullPath , strAccount))) continue;
                    string strCell;
                    // An account without a cell in this row passes null to Parse.
                    entry.Authorities.TryGetValue(strAccount , out strCell);
                    string strError;
                    // A null result means the cell text could not be parsed; strError holds the
                    // reason.
                    var desired = PermissionCell.Parse(strCell , entry.IsDirectory , out strError);

                    var item = new ApplyItem();
                    item.Path = strPath;
                    item.IsDirectory = entry.IsDirectory;
                    item.Account = mapped[strAccount];
                    item.Sid = accounts[strAccount];

                    if (null == desired) 
                    { 
                        AddError(plan , item , string.Format(Messages.Message(10485) , strError));
                        continue;
                    }
                    var after = new List<CellAce>();
                    // Inherited entries in the cell are dropped, since only explicit rules are
                    // compared and written, matching what ReadExplicit reads.
                    foreach (var ace in desired)
                        if (!ace.IsInherited) after.Add(ace);
                    item.After = after;

                    // An unresolved account is an error only if the row asks for rights; an empty
                    // wanted set is skipped silently.
                    if (null == item.Sid)
                    {
                        if (0 < after.Count)
                            AddError(plan , item , Messages.Message(10486));
                        continue;
                    }
                    if (null == explicits)
                    {
                        if (0 < after.Count)
                            AddError(plan , item , strReadError);
                        continue;
                    }
                    List<CellAce> before;
                    // If the SID has no explicit rules now, Before keeps the value ApplyItem
                    // starts with.
                    if (explicits.TryGetValue(item.Sid.Value , out before)) item.Before = before;

                    // Equal sets mean nothing to do, so no item is added for this account.
                    if (PermissionCell.SameSet(item.Before , item.After)) continue;

                    // Any wanted entry carrying a generic bit makes the whole account item an
                    // error.
                    foreach (var ace in after)
                        if (0 != (ace.Rights & GENERIC_MASK))
                            item.Error = Messages.Message(10487);
                    if (null != item.Error) { AddError(plan , item , item.Error); continue; }

                    // Kind follows the counts: no current rules gives Add, no wanted rules gives
                    // Remove, both non-empty gives Change; e.g. before {Read}, after {} is a
                    // Remove.
                    if (0 == item.Before.Count) item.Kind = ApplyKind.Add;
                    else if (0 == after.Count) item.Kind = ApplyKind.Remove;
                    else item.Kind = ApplyKind.Change;
                    plan.Items.Add(item);
                }
            }
            return plan;
        }

        /// <summary>
        /// How many permissions the selected changes take away (not how many rows they are).
        /// </summary>
        public static int SelectedRemoveCount(ApplyPlan plan)
        {
            int nCount = 0;
            foreach (var item in plan.Items)
            {
                if (!item.IsSelected || (null != item.Error) || (ApplyKind.Inheritance == item.Kind)) continue;
                foreach (var ace in item.Before)
                    if (!item.After.Exists(a => a.Key == ace.Key)) nCount++;
            }
            return nCount;
        }

        /// <summary>
        /// Removals worth a second question: ten or more, and at least half as many as the
        /// selected changes.
        /// </summary>
        public static bool IsManyRemovals(int nRemovalCount , int nSelected)
        {
            return (10 <= nRemovalCount) && (nSelected <= nRemovalCount * 2);
        }

        /// <summary>
        /// Error items are added unselected so Apply leaves them out; they still appear in the
        /// report with their message.
        /// </summary>
        private static void AddError(ApplyPlan plan , ApplyItem item , string strError)
        {
            item.Kind = ApplyKind.Error;
            item.Error = strError;
            item.IsSelected = false;
            plan.Items.Add(item);
        }

        ///////////////////////////////////////////////////////////////////
        // アカウント名をSIDに解決する
        internal static SecurityIdentifier ResolveAccount(string strAccount)
        {
            // Text starting with "S-1-" is parsed as a SID string; a malformed one returns null
            // without trying a name lookup.
            if (strAccount.StartsWith("S-1-" , StringComparison.OrdinalIgnoreCase))
            {
                try { return new SecurityIdentifier(strAccount); }
                catch (Exception) { return null; }
            }
            var candidates = new List<string>();
            candidates.Add(strAccount);
            // 貼付先の表記が未反映でも適用できるように、英語名も候補にする
            int nSep = strAccount.IndexOf('\\');
            // E.g. "HOST\Administrators" also tries "BUILTIN\Administrators", since Substring
            // keeps the backslash; a name without a backslash, or starting with one, gets only
            // itself.
            if (0 < nSep) candidates.Add("BUILTIN" + strAccount.Substring(nSep));

            foreach (string c in candidates)
            {
                // The first candidate that translates wins; failures are swallowed and null is
                // returned if none resolves.
                try { return SidNameCache.ToSid(c); }
                catch (Exception) { }
            }
            return null;
        }

        private static Dictionary<string , List<CellAce>> ReadExplicit(string strPath , bool isDirectory , out string strError)
        {
            bool IsProtected;
            return ReadExplicit(strPath , isDirectory , out strError , out IsProtected);
        }

        /// <summary>
        /// Groups the current explicit rules by SID string, case-insensitive, into lists of
        /// CellAce. Any failure, such as a missing path or denied access, returns null with the
        /// exception message, and IsProtected then stays false.
        /// </summary>
        private static Dictionary<string , List<CellAce>> ReadExplicit(string strPath , bool isDirectory , out string strError , out bool IsProtected)
        {
            strError = null;
            IsProtected = false;
            var dict = new Dictionary<string , List<CellAce>>(StringComparer.OrdinalIgnoreCase);
            try
            {
                var security = GetSecurity(strPath , isDirectory);
                IsProtected = security.AreAccessRulesProtected;
                // Explicit rules only, identities as SIDs, so the keys match item.Sid.Value in
                // Build and Apply.
                var rules = security.GetAccessRules(true , false , typeof(SecurityIdentifier));
                foreach (FileSystemAccessRule rule in rules)
                {
                    var ace = ToCellAce(rule , isDirectory);
                    List<CellAce> list;
                    if (!dict.TryGetValue(rule.IdentityReference.Value , out list))
                    {
                        list = new List<CellAce>();
                        dict[rule.IdentityReference.Value] = list;
                    }
                    list.Add(ace);
                }
                return dict;
            }
            catch (Exception e)
            {
                strError = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Tries the path as given, then the form from LongPath.GetFullPathFix; it must exist as
        /// the right kind, folder or file, otherwise this throws and callers record a read or apply
        /// error.
        /// </summary>
        private static string ResolvePath(string strPath , bool isDirectory)
        {
            if (isDirectory ? Directory.Exists(strPath) : File.Exists(strPath)) return strPath;
            string strFixed = LongPath.GetFullPathFix(strPath , isDirectory);
            if (isDirectory ? Directory.Exists(strFixed) : File.Exists(strFixed)) return strFixed;
            if (isDirectory) throw new DirectoryNotFoundException(Messages.Message(10488) + strPath);
            throw new FileNotFoundException(Messages.Message(10488) + strPath);
        }

        /// <summary>
        /// Only the Access section is requested from the file system.
        /// </summary>
        private static FileSystemSecurity GetSecurity(string strPath , bool isDirectory)
        {
            string strFixed = ResolvePath(strPath , isDirectory);
            return SecurityStore.Read(strFixed , isDirectory , AccessControlSections.Access);
        }

        /// <summary>
        /// Rights go through PermissionCell.Normalize so they compare with parsed cells; apply-onto
        /// and no-propagate settings are filled for folders only, so file entries keep CellAce
        /// defaults.
        /// </summary>
        private static CellAce ToCellAce(FileSystemAccessRule rule , bool isDirectory)
        {
            var ace = new CellAce();
            ace.IsInherited = rule.IsInherited;
            ace.IsDeny = (rule.AccessControlType == AccessControlType.Deny);
            ace.Rights = PermissionCell.Normalize((uint)rule.FileSystemRights);
            if (isDirectory)
            {
                var type = ItemApplyOntoSpec.GetItemApplyOnto_FromFlags(true , rule.InheritanceFlags , rule.PropagationFlags);
                ace.ApplyOnto = type.m_nApplyOntoIndex;
                ace.IsNoPI = type.m_IsApplythesePermissionsToObjects;
            }
            return ace;
        }

        ///////////////////////////////////////////////////////////////////
        // 適用
        public static void Apply(ApplyPlan plan , Func<bool> IsCancel , Action<int , int> progress)
        {
            // Selected non-error items grouped by path in first-seen order, so each path's ACL is
            // read and written once.
            var paths = new Dictionary<string , List<ApplyItem>>(StringComparer.OrdinalIgnoreCase);
            var orderedPaths = new List<string>();
            foreach (var item in plan.Items)
            {
                if (!item.IsSelected) continue;
                if (ApplyKind.Error == item.Kind) continue;
                List<ApplyItem> list;
                if (!paths.TryGetValue(item.Path , out list))
                {
                    list = new List<ApplyItem>();
                    paths[item.Path] = list;
                    orderedPaths.Add(item.Path);
                }
                list.Add(item);
            }
            // Collects every path with an account item that is left out, unselected or in error;
            // inheritance items don't count. Blocking inheritance on such a path is refused below,
            // so a break is only made where every account change of that path goes in with it.
            var breakAppliedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in plan.Items)
            {
                if (ApplyKind.Inheritance == item.Kind) continue;
                if ((!item.IsSelected) || (ApplyKind.Error == item.Kind))
                    breakAppliedPaths.Add(item.Path);
            }

            int nIndex = 0;
            foreach (var path in orderedPaths)
            {
                // Cancelling returns at once; paths not reached keep a null Result, which the
                // report shows as empty or as the unselected text.
                if ((null != IsCancel) && IsCancel()) return;
                nIndex++;
                if (null != progress) progress(nIndex , orderedPaths.Count);
                var items = paths[path];
                // The file-or-folder kind is taken from the first item of the path.
                bool IsDirectory = items[0].IsDirectory;
                try
                {
                    // The ACL is read fresh here, not reused from Build.
                    var security = GetSecurity(path , IsDirectory);
                    var before = new Dictionary<string , List<CellAce>>(StringComparer.OrdinalIgnoreCase);
                    foreach (FileSystemAccessRule rule in security.GetAccessRules(true , false , typeof(SecurityIdentifier)))
                    {
                        List<CellAce> list;
                        if (!before.TryGetValue(rule.IdentityReference.Value , out list))
                        {
                            list = new List<CellAce>();
                            before[rule.IdentityReference.Value] = list;
                        }
                        list.Add(ToCellAce(rule , IsDirectory));
                    }

                    // 値を取得し直し、その時点でも差分計算時と同じ状態にある行だけ変更する
                    var applied = new List<ApplyItem>();
                    foreach (var item in items)
                    {
                        // SetAccessRuleProtection with false as its second argument drops
                        // inherited rules when blocking rather than copying them as explicit ones.
                        if (ApplyKind.Inheritance != item.Kind) continue;
                        if (security.AreAccessRulesProtected != item.IsProtectedBefore)
                        {
                            item.Result = Messages.Message(10489);
                            continue;
                        }
                        // Blocking is refused on paths where some account change is left out.
                        if (item.IsProtectedAfter && breakAppliedPaths.Contains(path))
                        {
                            item.Result = Messages.Message(10552);
                            continue;
                        }
                        security.SetAccessRuleProtection(item.IsProtectedAfter , false);
                        applied.Add(item);
                    }
                    foreach (var item in items)
                    {
                        if (ApplyKind.Inheritance == item.Kind) continue;
                        List<CellAce> current;
                        // A SID absent from the fresh read counts as having no rules, matching an
                        // Add item's empty Before.
                        if (!before.TryGetValue(item.Sid.Value , out current)) current = new List<CellAce>();
                        // Drift since Build skips the item without touching its rules.
                        if (!PermissionCell.SameSet(current , item.Before))
                        {
                            item.Result = Messages.Message(10489);
                            continue;
                        }
                        // 既存エントリを削除したうえで再作成する
                        security.PurgeAccessRules(item.Sid);
                        // Entries with zero rights are not written, so a wanted set made only of
                        // them leaves the SID with no explicit rules.
                        foreach (var ace in item.After)
                        {
                            if (0 == ace.Rights) continue;
                            var flagsInherit = InheritanceFlags.None;
                            var flagsPropagation = PropagationFlags.None;
                            var accessType = ace.IsDeny ? AccessControlType.Deny : AccessControlType.Allow;
                            if (IsDirectory)
                            {
                                // Folder rules take inheritance and propagation flags from the
                                // apply-onto index and no-propagate flag; file rules keep None for
                                // both.
                                var pair = ItemApplyOntoSpec.ToFileSystemType((ItemApplyOntoType)ace.ApplyOnto , ace.IsNoPI);
                                flagsInherit = pair.Item1;
                                flagsPropagation = pair.Item2;
                            }
                            security.AddAccessRule(new FileSystemAccessRule(
                                item.Sid ,
                                (FileSystemRights)ace.Rights ,
                                flagsInherit ,
                                flagsPropagation ,
                                accessType));
                        }
                        // At this point the change is only in the in-memory security object;
                        // nothing is written yet.
                        applied.Add(item);
                    }
                    // If every item of the path was skipped, the ACL is not written.
                    if (0 == applied.Count) continue;

                    // One write covers all applied items of the path; if it throws, the catch
                    // marks each item still without a Result as failed.
                    string fullPath = ResolvePath(path , IsDirectory);
                    SecurityStore.Write(fullPath , IsDirectory , security);

                    // 再読込して確認
                    string verifyError;
                    bool verifyProtected;
                    // A failed read-back leaves verify null, so every applied item is reported as
                    // unconfirmed.
                    var verify = ReadExplicit(path , IsDirectory , out verifyError , out verifyProtected);
                    foreach (var item in applied)
                    {
                        if (ApplyKind.Inheritance == item.Kind)
                        {
                            item.IsApplied = true;
                            item.Result = ((null != verify) && (verifyProtected == item.IsProtectedAfter))
                                ? Messages.Message(10490) : Messages.Message(10491);
                            // Logged whether or not verification matched: event 120 for
                            // inheritance items, 110 for account items.
                            WriteEventLogSafe(120 , item.BeforeText + " -> " + item.AfterText , path);
                            continue;
                        }
                        var after = new List<CellAce>();
                        if ((null != verify) && verify.ContainsKey(item.Sid.Value)) after = verify[item.Sid.Value];
                        item.IsApplied = true;
                        // On a mismatch the result also shows the rules actually found, formatted
                        // by PermissionCell.Format.
                        item.Result = ((null != verify) && PermissionCell.SameSet(after , item.After))
                            ? Messages.Message(10490) : Messages.Message(10491) + PermissionCell.Format(after);
                        WriteEventLogSafe(110 , item.Account + ": " + item.BeforeText + " -> " + item.AfterText , path);
                    }
                }
                catch (Exception e)
                {
                    // Items that already have a Result, skipped or verified, keep it; only the
                    // others get the error text.
                    foreach (var item in items)
                        if (null == item.Result) item.Result = Messages.Message(10492) + e.Message;
                    FADLog.Error("ExcelApply.Apply" , e);
                }
            }
        }

        /// <summary>
        /// Event-log failures go to FADLog and are swallowed, so a failed log write never marks an
        /// applied change as failed.
        /// </summary>
        private static void WriteEventLogSafe(int nEvent , string strMessage , string strPath)
        {
            try { FADEventLog.WriteEventLog(nEvent , Messages.Message(1203) + strPath + "\r\n" + strMessage , strPath); }
            catch (Exception e) { FADLog.Error("ExcelApply.EventLog" , e); }
        }

        ///////////////////////////////////////////////////////////////////
        // 結果表を作る
        public static XWorkbook MakeReport(ApplyPlan plan , bool IsAfterApply , bool IsMigration = false)
        {
            // Layout: title in row 0, source file and check time in row 1, counts in row 2,
            // headers in row 4, one item per row from row 5; IsMigration swaps the title and the
            // after-column header.
            var wb = XWorkbook.New();
            var s = wb.Sheets[0];
            s.Name = "ExcelApply";

            s.Cells[0 , 0].Value = Messages.Message(IsMigration ? 10515 : 10475);
            s.Cells[0 , 0].Font.Bold = true;
            s.Cells[1 , 0].Value = plan.SourceFile;
            s.Cells[1 , 1].Value = plan.CheckedAt;
            s.Cells[1 , 1].NumberFormat = "yyyy/mm/dd hh:mm:ss";
            s.Cells[2 , 0].Value = string.Format(Messages.Message(10480) ,
                plan.Rows.ToString("#,0") , plan.Accounts.ToString("#,0") , plan.Items.Count.ToString("#,0"));

            var headers = new string[] { Messages.Message(10395), Messages.Message(10476), Messages.Message(10477), Messages.Message(10478), Messages.Message(IsMigration ? 10526 : 10479), Messages.Message(10481) };
            for (int i = 0; i < headers.Length; i++)
            {
                var c = s.Cells[4 , i];
                c.Value = headers[i];
                c.Font.Bold = true;
                c.Font.Color = System.Drawing.Color.White; 
                c.Interior.Color = OutputColors.Header;
            }

            int nRow = 5;
            foreach (var item in plan.Items)
            {
                s.Cells[nRow , 0].Value = item.Path;
                s.Cells[nRow , 1].Value = item.Account;
                s.Cells[nRow , 2].Value = KindText(item);
                s.Cells[nRow , 3].Value = item.BeforeText;
                s.Cells[nRow , 4].Value = item.AfterText;
                var cellResult = s.Cells[nRow , 5];
                // After applying, a non-error item shows its Result, or empty if selected but
                // never reached, or the unselected text; before applying the column is empty.
                // Error items always show their Error.
                if (ApplyKind.Error != item.Kind) cellResult.Value = IsAfterApply ? (item.Result ?? (item.IsSelected ? "" : Messages.Message(10493))) : "";
                else cellResult.Value = item.Error;
                nRow++;
            }

            // Widths set through row 0 cells apply to the whole columns.
            s.Cells[0 , 0].ColumnWidth = 60;
            s.Cells[0 , 1].ColumnWidth = 30;
            s.Cells[0 , 2].ColumnWidth = 12;
            s.Cells[0 , 3].ColumnWidth = 28;
            s.Cells[0 , 4].ColumnWidth = 28;
            s.Cells[0 , 5].ColumnWidth = 40;
            // The filter spans the header to the last item row; with no items nRow stays 5, so
            // Max(4, 5) still gives rows 4 to 5.
            s.Cells[4 , 0 , System.Math.Max(nRow - 1 , 5) , 5].AutoFilter();
            // Rows 0 to 4 stay frozen so the header remains visible while scrolling.
            s.WindowInfo.SplitRows = 5;
            s.WindowInfo.FreezePanes = true;
            return wb;
        }

        public static string KindText(ApplyItem item)
        {
            switch (item.Kind)
            {
                case ApplyKind.Add: return Messages.Message(10482);
                case ApplyKind.Change: return Messages.Message(10483);
                case ApplyKind.Remove: return Messages.Message(10484);
                case ApplyKind.Inheritance: return Messages.Message(10525);
                // Error, and any kind not listed, falls to this text.
                default: return Messages.Message(10494);
            }
        }
    }
}
