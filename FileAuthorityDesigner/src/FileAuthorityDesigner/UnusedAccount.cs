/*
 * Reads a permissions-output workbook and finds domain user accounts that meet the set conditions:
 * disabled, no recent logon, inside an OU, or named by hand. It then lists each one's explicit
 * rules and ownerships per path. Analyze resolves each listed name to a SID, reads its directory
 * object and fills a Plan with accounts, items and unmatched manual names. The caller may clear
 * Account.Selected before Remove, which strips the selected SIDs from each path's ACL and records
 * an outcome on each item. Write then builds a two-sheet report from the plan, reading item.Result
 * and the Result counts.
 */
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;
using Lsa;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text.RegularExpressions;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// 権限出力Excelを読み、不要と思われるアカウントの権限AceをACLから除去する
    /// </summary>
    internal class UnusedAccount
    {
        /// <summary>
        /// 条件判定
        /// </summary>
        /// <param name="strOutput">権限出力Excel</param>
        /// <param name="conditions">条件</param>
        /// <returns><para>判定結果</para>
        /// </returns>
        public static Plan Analyze(string strOutput, Conditions conditions)
        {
            // The plan carries the conditions and the loaded output, so Remove and Write need only
            // the plan.
            Plan plan = new Plan();
            plan.Conditions = conditions;
            plan.Output = AuthorityOutput.Load(strOutput);
            //自身のSIDは対象外とする
            // (Off Windows the signed-in user is no account of the directory stand-in.)
            string strSelfSid = LsaLookup.Active ? "" : WindowsIdentity.GetCurrent().User.Value;
            //条件ごとによる判定
            HashSet<string> hashManual = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string strManual in conditions.Manual)
            {
                if (strManual.Trim() != "") { hashManual.Add(strManual.Trim()); }
            }
            // Collects the manual entries that matched a listed name; those left unmatched go to
            // NotFound after the loop.
            HashSet<string> hashManualFound = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            DateTime now = DateTime.Now;
            // With Days at 180, dtLast is 180 days before now: a date 181 days back qualifies for
            // NoLogon, and one 179 days back does not.
            DateTime dtLast = now.AddDays(-conditions.Days);
            Dictionary<string, Account> accountMap = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, string> kv in plan.Output.DisplayNames)
            {
                string strID = kv.Key;
                // For "DOM\alice", LastIndexOf gives 3 and the substring is "alice". A name
                // without a backslash gives -1, so the whole name is kept.
                string strRelativeID = strID.Substring(strID.LastIndexOf('\\') + 1);//domain\user
                bool isManual = hashManual.Contains(strID) || hashManual.Contains(strRelativeID);
                // Stores the form of the entry that matched, full name first, so that the NotFound
                // check compares the same string held in hashManual.
                if (isManual) { hashManualFound.Add(hashManual.Contains(strID) ? strID : strRelativeID); }
                Account account = new Account() { Name = strID, DisplayName = kv.Value };
                // The manual match is recorded before the SID lookup. A manually named account
                // whose SID does not resolve therefore counts as found but still leaves the plan
                // at the null check.
                if (isManual) { account.Reasons |= Reason.Manual; }
                //NTAccountからSIDを取得する
                SecurityIdentifier sid = null;
                // Translate throws for names that do not resolve. The exception is swallowed and
                // the account is left out of the plan.
                // (SidNameCache asks the LSA's stand-in off Windows.)
                try { sid = SidNameCache.ToSid(strID); }
                catch (Exception) { }
                if (sid == null) { continue; }
                // Only SIDs of the form S-1-5-21-x-y-z-RID pass the pattern. A RID below
                // RID_FIRST_USER, such as ...-512, is skipped, while ...-1105 is kept. Well-known
                // SIDs like S-1-5-32-544 fail the match entirely.
                Match match = s_regexDomainSid.Match(sid.Value);
                if (!match.Success || int.Parse(match.Groups[1].Value) < RID_FIRST_USER || sid.Value == strSelfSid)
                {//ドメインの一般ユーザのSIDではない
                    continue;
                }
                account.Sid = sid.Value;
                // Directory-based reasons are added only when ReadDirectory returns true. For a
                // computer or a failed lookup, only a Manual reason can keep the account, and then
                // its Note holds the failure message.
                if (ReadDirectory(account))
                {
                    if (conditions.Disabled && account.IsDisabled) { account.Reasons |= Reason.Disabled; }
                    // An account that never logged on falls back to its creation time. Created 200
                    // days ago with Days at 180, it qualifies. With neither value known, NoLogon
                    // is never set.
                    DateTime? dtChecked = account.LastLogon ?? account.Created;
                    if (conditions.NoLogon && dtChecked.HasValue && dtChecked.Value < dtLast) { account.Reasons |= Reason.NoLogon; }
                    if (conditions.OU != "" && IsInOU(account.OU, conditions.OU)) { account.Reasons |= Reason.InOU; }
                }
                // Accounts that met no condition are left out, so accountMap holds only planned
                // accounts.
                if (account.Reasons == Reason.None) { continue; }
                plan.Accounts.Add(account);
                accountMap.Add(account.Name, account);
            }
            foreach (string strManual in hashManual)
            {
                if (!hashManualFound.Contains(strManual)) { plan.NotFound.Add(strManual); }
            }
            //行ごとの権限を選定する
            foreach (AuthorityOutput.Entry entry in plan.Output.Entries)
            {
                // Authorities maps account names to permission text. Only names present in
                // accountMap become items.
                foreach (KeyValuePair<string, string> kv in entry.Authorities)
                {
                    Account account;
                    if (!accountMap.TryGetValue(kv.Key, out account)) { continue; }
                    AuthorityText.Grant grant = AuthorityText.GetGrant(kv.Value);
                    // Rows marked as inherited from a parent are not listed or counted. Only
                    // grants set on the path itself become items.
                    if (grant == AuthorityText.Grant.Inherited) { continue; }//親から継承した行
                    plan.Items.Add(new Item() { Entry = entry, Account = account, Permission = kv.Value, Grant = AuthorityText.GrantText(grant), Deny = AuthorityText.HasDeny(kv.Value) });
                    account.Rules++;
                }
                Account ownerAccount;
                // Ownership becomes a separate item flagged IsOwner. IsRemovable rejects such
                // items, so they appear only in the report and in Owners.
                if (entry.Owner != "" && accountMap.TryGetValue(entry.Owner, out ownerAccount))
                {
                    plan.Items.Add(new Item() { Entry = entry, Account = ownerAccount, IsOwner = true });
                    ownerAccount.Owners++;
                }
            }
            return plan;
        }

        #region Directory Services
        //ReadDirectory で使うDirectory Servicesのプロパティ
        private static readonly string[] s_aryAttributes = new string[] { "objectClass", "userAccountControl", "lastLogonTimestamp", "whenCreated", "distinguishedName" };

        /// <summary>
        /// アクティブディレクトリからユーザ情報を読み取る
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <returns>ユーザの場合true (コンピュータの場合false)</returns>
        private static bool ReadDirectory(Account account)
        {
            // Any exception is logged and turned into a Note with a false result, so one bad
            // account does not stop Analyze.
            try
            {
                // Binds directly to the object by SID. Base scope reads only that object. Off
                // Windows the directory stand-in has no binding by SID: the object is searched by
                // its objectSid in the domain.
                using (DirectoryEntry entryRoot = LsaLookup.Active ? new DirectoryEntry(LdapSearcher.WithServer(AccountDirectory.GetThisPCLdapPath())) : new DirectoryEntry("LDAP://<SID=" + account.Sid + ">"))
                using (DirectorySearcher searcher = LsaLookup.Active ? new DirectorySearcher(entryRoot, "(objectSid=" + account.Sid + ")", s_aryAttributes, SearchScope.Subtree)
                    : new DirectorySearcher(entryRoot, "(objectClass=*)", s_aryAttributes, SearchScope.Base))
                {
                    SearchResult result = searcher.FindOne();
                    // No object found sets the note and returns false, so only a Manual reason can
                    // keep the account.
                    if (result == null) { account.Note = Msg(10318); return false; }

                    bool isUser = false;
                    // objectClass holds several values. A computer object also lists "user", so
                    // the computer test returns before isUser can matter.
                    foreach (object objClass in result.Properties["objectClass"])
                    {
                        string strObjectClass = objClass.ToString();
                        if (strObjectClass == "computer") { return false; }//削除対象外
                        if (strObjectClass == "user") { isUser = true; }
                    }
                    if (Has(result, "userAccountControl"))
                    { account.IsDisabled = (Convert.ToInt32(result.Properties["userAccountControl"][0]) & UF_ACCOUNTDISABLE) != 0; }
                    if (Has(result, "lastLogonTimestamp"))
                    {
                        // lastLogonTimestamp is a Windows FILETIME (100-ns ticks since 1601 UTC).
                        // A value of 0 means no logon, and LastLogon then stays null. FromFileTime
                        // yields local time.
                        long lastLogonUtc = Convert.ToInt64(result.Properties["lastLogonTimestamp"][0]);
                        if (lastLogonUtc > 0) { account.LastLogon = DateTime.FromFileTime(lastLogonUtc); }
                    }
                    if (Has(result, "whenCreated"))
                    {
                        // Mono's directory client gives the generalized time as text.
                        object created = result.Properties["whenCreated"][0];
                        // The value may arrive as a DateTime or as generalized-time text. Text is
                        // parsed as UTC and both forms end as local time, matching LastLogon for
                        // the NoLogon comparison.
                        account.Created = (created as DateTime? ?? DateTime.ParseExact(created.ToString(), "yyyyMMddHHmmss.0Z", System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal)).ToLocalTime();
                    }
                    if (Has(result, "distinguishedName"))
                    {
                        string strDN = result.Properties["distinguishedName"][0].ToString();
                        // Drops the object's own RDN. "CN=a\,b,OU=Sales,DC=ex,DC=com" skips the
                        // escaped comma and gives "OU=Sales,DC=ex,DC=com". A DN without a parent
                        // gives "".
                        int offsetOU = IndexOfParent(strDN);
                        account.OU = offsetOU >= 0 ? strDN.Substring(offsetOU + 1) : "";
                    }
                    return isUser;
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("UnusedAccount.ReadDirectory; " + account.Name, ex);
                account.Note = Msg(10318);
                return false;
            }
        }

        /// <summary>
        /// The object has the attribute. (Mono leaves an attribute the object lacks out of the
        /// result, where Windows gives it without values.)
        /// </summary>
        private static bool Has(SearchResult result, string strName)
        {
            // Both checks are needed, because an absent attribute can show up as null or as an
            // empty collection.
            return result.Properties[strName] != null && result.Properties[strName].Count > 0;
        }

        /// <summary>
        /// エスケープされていない最初の区切り文字,の位置を返す
        /// </summary>
        /// <param name="strDN">識別名</param>
        /// <returns>位置 (見つからない場合-1)</returns>
        private static int IndexOfParent(string strDN)
        {
            for (int i = 0; i < strDN.Length; i++)
            {
                // A backslash makes the loop skip the next character, so an escaped comma is never
                // taken as the separator.
                if (strDN[i] == '\\') { i++; }//エスケープ文字
                else if (strDN[i] == ',') { return i; }
            }
            return -1;
        }

        /// <summary>
        /// 所属OUの判定
        /// </summary>
        /// <param name="strAccountOU">アカウントの所属OU</param>
        /// <param name="strOU">指定OU</param>
        /// <returns>所属の場合true</returns>
        public static bool IsInOU(string strAccountOU, string strOU)
        {
            strOU = strOU.Trim();
            if (strAccountOU == "" || strOU == "") { return false; }
            // A value containing "=" is treated as a DN and matches that OU or any OU nested under
            // it. For example, "OU=Sales,DC=ex,DC=com" matches "OU=East,OU=Sales,DC=ex,DC=com".
            if (strOU.Contains("=")) { return strAccountOU.Equals(strOU, StringComparison.OrdinalIgnoreCase) || strAccountOU.EndsWith("," + strOU, StringComparison.OrdinalIgnoreCase); }
            // A bare name matches an OU component at any level. The added commas keep "Sales" from
            // matching "OU=Sales2".
            return ("," + strAccountOU + ",").IndexOf(",OU=" + strOU + ",", StringComparison.OrdinalIgnoreCase) >= 0;
        }
        #endregion Directory Services

        /// <summary>
        /// アカウントの判定理由の表示
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <returns>表示文字列</returns>
        public static string ReasonText(Account account)
        {
            List<string> list = new List<string>();
            // Reasons are listed in a fixed order: disabled, no logon, OU, manual. An account with
            // Reason.None yields "".
            if ((account.Reasons & Reason.Disabled) != 0) { list.Add(Msg(10319)); }
            if ((account.Reasons & Reason.NoLogon) != 0) { list.Add(Msg(10320)); }
            if ((account.Reasons & Reason.InOU) != 0) { list.Add(Msg(10321)); }
            if ((account.Reasons & Reason.Manual) != 0) { list.Add(Msg(10322)); }
            return string.Join(Msg(10323), list.ToArray());
        }

        /// <summary>
        /// 最終ログオンの表示
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <returns>表示文字列 (空欄:SIDなし、または判定メモあり)</returns>
        public static string LastLogonText(Account account)
        {
            if (account.LastLogon.HasValue) { return account.LastLogon.Value.ToString("yyyy/MM/dd"); }
            // The message appears only when the SID resolved and no note was set, meaning the
            // directory was read but gave no logon. Otherwise the cell stays blank.
            return account.Sid != "" && account.Note == "" ? Msg(10324) : "";
        }

        /// <summary>
        /// 不要アカウントの権限を削除する
        /// </summary>
        /// <param name="plan">判定結果</param>
        /// <returns>結果</returns>
        public static Result Remove(Plan plan)
        {
            Result result = new Result();
            //パス単位でグループ化し、記録順の一意なパスリストを保持する
            Dictionary<string, List<Item>> groups = new Dictionary<string, List<Item>>(StringComparer.OrdinalIgnoreCase);
            List<string> orderedPaths = new List<string>();
            foreach (Item item in plan.RemovableItems())
            {
                List<Item> list;
                if (!groups.TryGetValue(item.Entry.FullPath, out list)) { list = new List<Item>(); groups.Add(item.Entry.FullPath, list); orderedPaths.Add(item.Entry.FullPath); }
                list.Add(item);
            }
            foreach (string strPath in orderedPaths)
            {
                List<Item> group = groups[strPath];
                // Items in one group share a path, so the first item's directory flag stands for
                // all of them.
                bool isDirectory = group[0].Entry.IsDirectory;
                try
                {
                    AccessRule rule = new AccessRule(LongPath.GetFullPathFix(strPath, isDirectory), isDirectory);
                    // All rules of every selected SID are removed in memory first, then written in
                    // one save. A failing save therefore leaves that path's rules as they were in
                    // the report.
                    foreach (Item item in group) { rule.RemoveAllRulesOf(new SecurityIdentifier(item.Account.Sid)); }
                    rule.SetAccessRuleToSecurity();
                    // Removed counts items, not individual rules, and is set only after the save
                    // succeeded.
                    foreach (Item item in group) { item.Result = Msg(10214); result.Removed++; }
                }
                catch (Exception ex)
                {
                    FADLog.Error("UnusedAccount.Remove; " + strPath, ex);
                    // Every item of a failed path gets the error text and is counted in Errors.
                    // The remaining paths still run.
                    foreach (Item item in group) { item.Result = Msg(10215) + ex.Message; result.Errors++; }
                }
            }
            return result;
        }

        #region Write Excel
        /// <summary>
        /// 不要アカウント判定の実施結果Excelを作成する
        /// </summary>
        /// <param name="plan">判定結果</param>
        /// <param name="accounts">アカウント判定データ</param>
        /// <param name="items">権限判定データ</param>
        /// <param name="IsRemove">除去時はtrue</param>
        /// <param name="result">結果</param>
        /// <param name="strReport">出力ファイル名</param>
        public static void Write(Plan plan, List<Account> accounts, List<Item> items, bool IsRemove, Result result, string strReport)
        {
            XWorkbook workbook = XWorkbook.New();
            XSheet accountSheet = workbook.Worksheets[0];
            accountSheet.Name = Msg(10325);
            XSheet itemSheet = workbook.AddSheet("");
            itemSheet.Name = Msg(10326);
            //条件
            string strConditions = ConditionsText(plan.Conditions);
            // The second row of each sheet names the source workbook, its root and its output
            // date.
            string strOutput = Msg(10176) + plan.Output.FilePath + Msg(10197) + plan.Output.Root + Msg(10198) + plan.Output.OutputDate;

            //1.アカウントのブロック
            string strResult = Msg(10327) + " " + Msg(IsRemove ? 10328 : 10205);
            string[] aryAccountHeader = new string[] { "No", Msg(10329), Msg(10330), Msg(10331), Msg(10332), Msg(10333), Msg(10334), "OU", Msg(10132), Msg(10133), "SID", Msg(10335) };
            // Rows run parallel to accounts. The mark in column 1 reflects Selected at write time.
            object[,] aryAccounts = new object[accounts.Count, aryAccountHeader.Length];
            for (int row = 0; row < accounts.Count; row++)
            {
                Account account = accounts[row];
                aryAccounts[row, 0] = row + 1;
                aryAccounts[row, 1] = account.Selected ? "○" : "";
                aryAccounts[row, 2] = account.Name;
                aryAccounts[row, 3] = account.DisplayName;
                aryAccounts[row, 4] = ReasonText(account);
                aryAccounts[row, 5] = LastLogonText(account);
                aryAccounts[row, 6] = account.Created.HasValue ? account.Created.Value.ToString("yyyy/MM/dd") : "";
                aryAccounts[row, 7] = account.OU;
                aryAccounts[row, 8] = account.Rules;
                aryAccounts[row, 9] = account.Owners;
                aryAccounts[row, 10] = account.Sid;
                aryAccounts[row, 11] = account.Note;
            }
            // Each widths array must have at least as many entries as its header, because
            // WriteSheet indexes it by column.
            WriteSheet(accountSheet, Msg(10336), strOutput, strConditions, aryAccountHeader, aryAccounts, new int[] { 7, 9, 28, 20, 30, 14, 12, 40, 8, 8, 48, 30 });
            if (plan.NotFound.Count > 0)
            {//ドメインに見つからない
                // Row 3 (ROW_Warning) is left empty by WriteSheet and holds red warnings above the
                // header.
                accountSheet.Cells[3, 0].Value = Msg(10337) + string.Join(", ", plan.NotFound.ToArray());
                accountSheet.Cells[3, 0].Font.Color = Color.Red;
            }

            //2.権限のブロック
            string[] aryItemHeader = new string[] { "No", Msg(10098), Msg(10099), Msg(10142), Msg(10330), Msg(10100), Msg(10101), Msg(10102), Msg(10207) };
            int nMaxLen = 1000000;
            // Keeps the header, the rows above it and the data within nMaxLen rows. With 1,200,000
            // items, 999,995 are written and IsTruncated is set. Result must be non-null even when
            // nothing was removed.
            int nListOffset = Math.Min(items.Count, nMaxLen - ROW_Header - 1);
            result.IsTruncated = items.Count > nListOffset;
            object[,] aryItems = new object[nListOffset, aryItemHeader.Length];
            for (int i = 0; i < nListOffset; i++)
            {
                Item item = items[i];
                aryItems[i, 0] = i + 1;
                aryItems[i, 1] = item.Entry.FullPath;
                aryItems[i, 2] = Msg(item.Entry.IsDirectory ? 10104 : 10105);
                aryItems[i, 3] = Msg(item.IsOwner ? 10133 : 10132);
                aryItems[i, 4] = item.Account.Name;
                aryItems[i, 5] = item.Permission;
                aryItems[i, 6] = item.Grant;
                aryItems[i, 7] = item.Deny ? "○" : "";
                aryItems[i, 8] = item.Result;
            }
            WriteSheet(itemSheet, Msg(10338), strOutput, strResult, aryItemHeader, aryItems, new int[] { 7, 60, 10, 10, 28, 14, 16, 7, 30 });
            List<string> list = new List<string>();
            // All item warnings share one red cell: no rows, the error count, and the truncation
            // limit.
            if (nListOffset == 0) { list.Add(Msg(10339)); }
            if (result.Errors > 0) { list.Add(Msg(10209) + result.Errors.ToString()); }
            if (result.IsTruncated) { list.Add(Msg(10093) + nMaxLen.ToString()); }
            if (list.Count > 0)
            {
                itemSheet.Cells[3, 0].Value = string.Join(" ", list.ToArray());
                itemSheet.Cells[3, 0].Font.Color = Color.Red;
            }

            // Selecting the account sheet makes it the one shown when the file opens. The target
            // folder is created when missing so SaveAs can write.
            accountSheet.Select();
            string strDirectory = Path.GetDirectoryName(Path.GetFullPath(strReport));
            if (!Directory.Exists(strDirectory)) { Directory.CreateDirectory(strDirectory); }
            workbook.SaveAs(strReport);
        }

        /// <summary>
        /// ワークシートの作成
        /// </summary>
        /// <param name="ws">ワークシート</param>
        /// <param name="strTitle">タイトル</param>
        /// <param name="strOutput">権限出力Excel</param>
        /// <param name="strNote">注釈</param>
        /// <param name="headers">項目名</param>
        /// <param name="values">データ</param>
        /// <param name="widths">項目幅</param>
        internal static void WriteSheet(XSheet ws, string strTitle, string strOutput, string strNote, string[] headers, object[,] values, int[] widths)
        {
            // Fixed layout: title, source, note, warning row, header, then data from ROW_Header+1.
            ws.Cells[ROW_Title, 0].Value = strTitle; ws.Cells[ROW_Title, 0].Font.Bold = true;
            ws.Cells[ROW_Output, 0].Value = strOutput;
            ws.Cells[ROW_Note, 0].Value = strNote;
            for (int i = 0; i < headers.Length; i++)
            {
                XRange header = ws.Cells[ROW_Header, i];
                header.Value = headers[i]; header.Font.Bold = true; header.Font.Color = Color.White;
                header.Interior.Color = AuthorityOutput.HeaderBack; header.HorizontalAlignment = XHAlign.Center;

                // Setting the width through the title-row cell sizes the whole column.
                ws.Cells[ROW_Title, i].ColumnWidth = widths[i];
            }

            int nDataRows = values.GetLength(0);
            const int CHUNK_ROWS = 5000;
            // Writes in blocks of 5000 rows. 12,000 rows go as 0–4999, 5000–9999 and 10000–11999;
            // the first block fills sheet rows 5 to 5004 inclusive.
            for (int start = 0; start < nDataRows; start += CHUNK_ROWS)
            {
                int end = Math.Min(nDataRows, start + CHUNK_ROWS);
                object[,] chunk = new object[end - start, headers.Length];
                for (int i = start; i < end; i++)
                    for (int j = 0; j < headers.Length; j++) { chunk[i - start, j] = values[i, j]; }

                XRange dataRange = ws.Cells[ROW_Header + 1 + start, 0, ROW_Header + end, headers.Length - 1];
                // Text format is applied before the values, so names, SIDs and dates stay text.
                dataRange.NumberFormat = "@";
                dataRange.Value = chunk;
            }

            // The filter always spans the header plus at least one row, even when there is no
            // data.
            ws.Cells[ROW_Header, 0, ROW_Header + Math.Max(nDataRows, 1), headers.Length - 1].AutoFilter();
            // Freezes everything above the data, keeping the header visible while scrolling.
            ws.WindowInfo.SplitRows = ROW_Header + 1;
            ws.WindowInfo.FreezePanes = true;
        }

        /// <summary>
        /// 条件の表示文字列
        /// </summary>
        /// <param name="conditions">条件</param>
        /// <returns>表示文字列</returns>
        public static string ConditionsText(Conditions conditions)
        {
            List<string> list = new List<string>();
            if (conditions.Disabled) { list.Add(Msg(10319)); }
            // The day count is inserted into the message format, so the report shows the threshold
            // actually used.
            if (conditions.NoLogon) { list.Add(string.Format(Msg(10340), conditions.Days)); }
            if (conditions.OU != "") { list.Add("OU: " + conditions.OU); }
            if (conditions.Manual.Count > 0) { list.Add(Msg(10322) + ": " + string.Join(", ", conditions.Manual.ToArray())); }
            return Msg(10341) + string.Join(Msg(10323), list.ToArray());
        }
        #endregion Write Excel

        /// <summary>
        /// メッセージ文字列の取得
        /// </summary>
        /// <param name="nMessageID">メッセージID</param>
        /// <returns>メッセージ文字列</returns>
        private static string Msg(int nMessageID) { return Messages.Message(nMessageID); }

        /// <summary>
        /// The defaults enable the disabled and no-logon tests with a 180-day threshold, and leave
        /// the OU and manual tests off.
        /// </summary>
        public class Conditions
        {
            public bool Disabled = true;    //無効化されているアカウントを対象にする
            public bool NoLogon = true;     //一定期間ログオンしないアカウントを対象にする
            public int Days = 180;          //ログオン日数の閾値
            public string OU = "";          //指定OU内のアカウントを対象にする
            public List<string> Manual = new List<string>(); //手動で指定するアカウント（ドメイン\名前）
        }

        /// <summary>
        /// Rules and Owners are counted by Analyze. Selected starts true, so every account's items
        /// are removable until a caller clears it.
        /// </summary>
        public class Account
        {
            public string Name;
            public string DisplayName = "";
            public string Sid = "";
            public Reason Reasons;
            public bool IsDisabled;
            public DateTime? LastLogon;
            public DateTime? Created;
            public string OU = "";
            public int Rules;
            public int Owners;
            public string Note = "";
            public bool Selected = true;
        }

        /// <summary>
        /// Values combine as bits, so Disabled|Manual is 9 and ReasonText lists both.
        /// </summary>
        [Flags]
        public enum Reason
        {
            None = 0,
            Disabled = 1 << 0,
            NoLogon = 1 << 1,
            InOU = 1 << 2,
            Manual = 1 << 3,
        }

        /// <summary>
        /// Owner items never pass IsRemovable. Result stays "" until Remove sets it.
        /// </summary>
        public class Item
        {
            public AuthorityOutput.Entry Entry;
            public Account Account;
            public string Permission = "";
            public bool IsOwner;
            public bool Deny;
            public string Grant = "";
            public string Result = "";
        }

        public class Plan
        {
            public AuthorityOutput Output;
            public Conditions Conditions;
            public List<Account> Accounts = new List<Account>();
            public List<Item> Items = new List<Item>();
            public List<string> NotFound = new List<string>();

            /// <summary>
            /// 権限ルールの除去対象か
            /// </summary>
            /// <param name="item">行ごとの権限</param>
            /// <returns>除去対象の場合true</returns>
            public bool IsRemovable(Item item) { return !item.IsOwner && item.Account.Selected && item.Account.Sid != ""; }
            /// <summary>
            /// 除去対象のルール一覧
            /// </summary>
            public List<Item> RemovableItems() { return Items.FindAll(IsRemovable); }
            /// <summary>
            /// 除去対象のルール数
            /// </summary>
            public int RemovableRules { get { return RemovableItems().Count; } }
            /// <summary>
            /// 除去対象のパス数
            /// </summary>
            public int RemovablePaths { get { HashSet<string> set = new HashSet<string>(StringComparer.OrdinalIgnoreCase); foreach (Item item in RemovableItems()) { set.Add(item.Entry.FullPath); } return set.Count; } }
            /// <summary>
            /// 除去対象に選ばれているアカウント数
            /// </summary>
            public int SelectedAccounts { get { return Accounts.FindAll(a => a.Selected).Count; } }
        }

        /// <summary>
        /// Filled by Remove and by Write (IsTruncated). Write reads Errors for its warning.
        /// </summary>
        public class Result
        {
            public int Removed;
            public int Errors;
            public bool IsTruncated;
        }

        #region 定数
        private const int RID_FIRST_USER = 1000;                //組み込みアカウントを除外するユーザRIDの開始値
        private const int UF_ACCOUNTDISABLE = 0x00000002;       //userAccountControlの無効化フラグ
        /// <summary>
        /// Group 1 captures the last sub-authority, the RID compared with RID_FIRST_USER.
        /// </summary>
        private static readonly Regex s_regexDomainSid = new Regex(@"^S-1-5-21-\d+-\d+-\d+-(\d+)$", RegexOptions.IgnoreCase);

        //シート上の行位置(0始まり)
        private const int ROW_Title = 0;     //タイトル
        private const int ROW_Output = 1;    //権限出力Excel
        private const int ROW_Note = 2;      //表の上の注釈
        private const int ROW_Warning = 3;   //警告
        /// <summary>
        /// Data rows start right after this row, and the frozen pane and autofilter are anchored
        /// here.
        /// </summary>
        private const int ROW_Header = 4;    //項目名の行
        #endregion 定数
    }
}
