/*
 * Builds an Excel report of the permission entries in a loaded authority output that apply to one
 * account, either directly or through its groups. GetIdentities translates the account to a SID,
 * reads its group SIDs from the directory's tokenGroups attribute and then adds three fixed
 * implicit SIDs, each stored with a translated name. Write matches every account name in each
 * output entry against those names, optionally skips inherited entries, writes the matching rows
 * to the first sheet and lists the identities on a second sheet. A failed group lookup does not
 * stop the report; it sets a warning in Result, which Write later prints above the header.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Security.Principal;
using SpreadsheetGear;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// 指定アカウントの実効権限（書き込み無し）。
    /// 自身の SID・グループ SID（tokenGroups）・暗黙の SID（Everyone / Authenticated Users / BUILTIN\Users）を集め、
    /// 出力結果の名称と照合して該当する行を Excel シートに書く。
    /// 組み込みグループ（S-1-5-32-）は名称のドメイン部が異なることがあるため、\ 以降の名称でも照合する。
    /// </summary>
    internal class EffectiveAccess
    {
        /// <summary>
        /// Fixed sheet layout: title, source, note and warning use rows 0 to 3, the column header
        /// is row 4, and data starts at row 5.
        /// </summary>
        private const int ROW_Title = 0;
        private const int ROW_Output = 1;
        private const int ROW_Note = 2;
        private const int ROW_Warning = 3;
        private const int ROW_Header = 4;
        /// <summary>
        /// These indexes are used both for the object[] rows built in Write and for sheet columns,
        /// so the HEADER and CW arrays must list entries in this same order.
        /// </summary>
        private const int COLUMN_No = 0;
        private const int COLUMN_FullPath = 1;
        private const int COLUMN_Type = 2;
        private const int COLUMN_Via = 3;
        private const int COLUMN_Kind = 4;
        private const int COLUMN_DisplayName = 5;
        private const int COLUMN_Permission = 6;
        private const int COLUMN_Grant = 7;
        private const int COLUMN_Deny = 8;
        /// <summary>
        /// HEADER and CW in Write must each have exactly this many entries, because both are
        /// indexed from 0 to COLUMN_Count - 1.
        /// </summary>
        private const int COLUMN_Count = 9;
        /// <summary>組み込みグループ（BUILTIN\）</summary>
        private const string BUILTIN_SID_PREFIX = "S-1-5-32-";

        /// <summary>
        /// Returned from Create: GetIdentities may fill Warning, Create sets Identities from the
        /// list, and Write fills Rows and IsTruncated.
        /// </summary>
        public class Result
        {
            /// <summary>Excel 行数（ヘッダー含まず）</summary>
            public int Rows;

            /// <summary>対象 ID 数（ユーザー + グループ + Everyone）</summary>
            public int Identities;

            /// <summary>100 万行を超えて打ち切ったか</summary>
            public bool IsTruncated;

            /// <summary>グループ情報を読めなかった等の警告</summary>
            public string Warning = "";
        }

        /// <summary>
        /// Everyone is the kind given to all three implicit SIDs, not only to S-1-1-0.
        /// </summary>
        public enum Kind { User, Group, Everyone }

        /// <summary>
        /// One target SID with its translated account name; Name is the key that Write matches
        /// output names against.
        /// </summary>
        public class Identity
        {
            public string Name;
            public string Sid;
            public Kind Kind;
        }

        /// <summary>常に対象に含める暗黙の SID</summary>
        private static readonly string[] s_everyoneSids = new string[]
        {
            "S-1-1-0",  // Everyone
            "S-1-5-11", // Authenticated Users
            "S-1-5-32-545", // BUILTIN\Users
        };

        /// <summary>
        /// GetIdentities must run before Write, because Write turns the warning it may set into the
        /// sheet's warning line. An account name that cannot be translated throws before the output
        /// file is loaded.
        /// </summary>
        public static Result Create(string strAccount, string strOutput, string strReport, bool IsInherited)
        {
            Result result = new Result();
            List<Identity> identities = GetIdentities(strAccount, result);
            result.Identities = identities.Count;

            AuthorityOutput output = AuthorityOutput.Load(strOutput);
            Write(strAccount, output, identities, IsInherited, result, strReport);
            return result;
        }

        /// <summary>
        /// 対象アカウントの SID 一覧（ユーザー SID・グループ SID・暗黙の SID）。
        /// </summary>
        public static List<Identity> GetIdentities(string strAccount, Result result)
        {
            SecurityIdentifier sidUser;
            try
            {
                // Translate throws when the name cannot be mapped; the exception is wrapped with
                // the text of message 10180 plus the account name, so the caller can see which
                // account failed.
                sidUser = (SecurityIdentifier)new NTAccount(strAccount).Translate(typeof(SecurityIdentifier));
            }
            catch (Exception exception)
            {
                throw new Exception(Weldaria.Common.Object.TorvoLio_MessageManager.Message(10180) + strAccount, exception);
            }

            List<Identity> identities = new List<Identity>();
            // Tracks SID strings already added, ignoring case, so a SID that arrives both as a
            // group and as an implicit SID yields one identity, and the kind added first is kept.
            HashSet<string> sids = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            Add(identities, sids, sidUser, Kind.User);

            //----------
            // グループ SID を読む
            //----------

            try
            {
                // Binds to the account's directory object by SID, so no distinguished name is
                // needed. tokenGroups is a constructed attribute that must be requested through
                // RefreshCache before it can be read; it holds the account's transitive group SIDs
                // in binary form.
                using (DirectoryEntry entryAccount = new DirectoryEntry("LDAP://<SID=" + sidUser.Value + ">"))
                {
                    entryAccount.RefreshCache(new string[] { "tokenGroups" });
                    foreach (object objGroup in entryAccount.Properties["tokenGroups"])
                    {
                        // Each value is a binary SID, parsed from offset 0.
                        Add(identities, sids, new SecurityIdentifier((byte[])objGroup, 0), Kind.Group);
                    }
                }
            }
            catch (Exception exception)
            {
                // グループ情報を読めない場合は直接行のみになるため、警告を残す。
                Weldaria.Common.Object.TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("EffectiveAccess.GetIdentities; " + strAccount, exception);

                // Only a warning is recorded; identities already holds the user SID and still gets
                // the implicit SIDs, so the report covers direct and implicit entries only.
                result.Warning = Weldaria.Common.Object.TorvoLio_MessageManager.Message(10179) + strAccount;
            }

            // Added after the groups, so a SID such as BUILTIN\Users that tokenGroups already
            // returned keeps Kind.Group and is not added a second time.
            foreach (string strEveryoneSid in s_everyoneSids)
            {
                Add(identities, sids, new SecurityIdentifier(strEveryoneSid), Kind.Everyone);
            }

            return identities;
        }

        /// <summary>
        /// Appends an identity only when HashSet.Add reports the SID string as new, so the list
        /// keeps first-seen order without repeats.
        /// </summary>
        private static void Add(List<Identity> identities, HashSet<string> sids, SecurityIdentifier sid, Kind kind)
        {
            if (sids.Add(sid.Value) == false)
            {
                return;
            }

            identities.Add(new Identity
            {
                Name = SidNameCache.Translate(sid).Value,
                Sid = sid.Value,
                Kind = kind,
            });
        }

        /// <summary>
        /// 出力の名称を対象 ID に照合する。
        /// 1) 名称完全一致（DOMAIN\名称）
        /// 2) 組み込みグループの補完: 名称の \ 以降が組み込みグループの表示名と一致
        /// </summary>
        private static Identity Match(string strAccount, Dictionary<string, Identity> byName, Dictionary<string, Identity> builtinByShortName)
        {
            // Tries the full name first, then the part after the last backslash against built-in
            // groups only. Example: an output name "PC\Users" misses byName when the identity was
            // translated as "BUILTIN\Users", but its short name "Users" hits builtinByShortName.
            Identity identity;
            if (byName.TryGetValue(strAccount, out identity))
            {
                return identity;
            }

            int nDelimiter = strAccount.LastIndexOf('\\');
            // A name with no backslash is looked up whole.
            string strShort = nDelimiter >= 0 ? strAccount.Substring(nDelimiter + 1) : strAccount;
            if (builtinByShortName.TryGetValue(strShort, out identity))
            {
                return identity;
            }

            return null;
        }

        /// <summary>
        /// Text for the kind column; any kind other than User or Group takes the default branch.
        /// </summary>
        private static string KindText(Kind kind)
        {
            switch (kind)
            {
                case Kind.User: return Weldaria.Common.Object.TorvoLio_MessageManager.Message(10181);
                case Kind.Group: return Weldaria.Common.Object.TorvoLio_MessageManager.Message(10182);
                default: return Weldaria.Common.Object.TorvoLio_MessageManager.Message(10183); // 暗黙の SID（Everyone / Authenticated Users）
            }
        }

        /// <summary>
        /// Builds two case-insensitive indexes over the identities and collects one row per
        /// matching authority. It then writes the main sheet in blocks, adds warnings, the filter,
        /// column widths and a frozen header, fills the identity sheet and saves to strReport.
        /// </summary>
        private static void Write(string strAccount, AuthorityOutput output, List<Identity> identities, bool IsInherited, Result result, string strReport)
        {
            Dictionary<string, Identity> byName = new Dictionary<string, Identity>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, Identity> builtinByShortName = new Dictionary<string, Identity>(StringComparer.OrdinalIgnoreCase);
            foreach (Identity identity in identities)
            {
                // If two identities share a name, the later one replaces the earlier one in this
                // index.
                byName[identity.Name] = identity;
                // Only built-in SIDs (S-1-5-32-) get a short-name entry, so the fallback in Match
                // cannot match a domain account by its short name alone.
                if (identity.Sid.StartsWith(BUILTIN_SID_PREFIX))
                {
                    int nDelimiter = identity.Name.LastIndexOf('\\');
                    builtinByShortName[nDelimiter >= 0 ? identity.Name.Substring(nDelimiter + 1) : identity.Name] = identity;
                }
            }

            // All rows are collected before any cell is written, so the total is known when the
            // truncation limit is applied.
            List<object[]> rows = new List<object[]>();
            foreach (AuthorityOutput.Entry entry in output.Entries)
            {
                foreach (KeyValuePair<string, string> pair in entry.Authorities)
                {
                    // pair.Key is the account name as written in the output, and pair.Value is its
                    // permission text.
                    Identity identity = Match(pair.Key, byName, builtinByShortName);
                    if (identity == null)
                    {
                        continue;
                    }

                    AuthorityText.Grant grant = AuthorityText.GetGrant(pair.Value);
                    // When inherited entries are not wanted, only entries whose grant is classed
                    // as inherited are dropped; every other grant is kept.
                    if (IsInherited == false && grant == AuthorityText.Grant.Inherited)
                    {
                        continue;
                    }

                    string strName;
                    // A missing display name leaves strName null, which the row turns into an
                    // empty cell.
                    output.DisplayNames.TryGetValue(pair.Key, out strName);
                    // The 0 in the first column is a placeholder for the sequence number, which is
                    // set when the row is copied to the sheet.
                    rows.Add(new object[]
                    {
                        0,
                        entry.FullPath,
                        Msg(entry.IsDirectory ? 10104 : 10105),
                        pair.Key,
                        KindText(identity.Kind),
                        strName ?? "",
                        pair.Value,
                        AuthorityText.GrantText(grant),
                        AuthorityText.HasDeny(pair.Value) ? "○" : "",
                    });
                }
            }

            //----------
            // Excel シートを作成する
            //----------

            IWorkbook wb = Factory.GetWorkbook();
            IWorksheet AE_sheet = wb.Worksheets[0];
            AE_sheet.Name = Msg(10171);

            IWorksheet wsSid = wb.Worksheets.Add();
            wsSid.Name = Msg(10172);

            AE_sheet.Cells[ROW_Title, COLUMN_No].Value = Msg(10173) + strAccount + Msg(10174);
            AE_sheet.Cells[ROW_Title, COLUMN_No].Font.Bold = true;
            AE_sheet.Cells[ROW_Output, COLUMN_No].Value = Msg(10176) + output.FilePath + Msg(10197) + output.Root + Msg(10198) + output.OutputDate;
            AE_sheet.Cells[ROW_Note, COLUMN_No].Value = Msg(IsInherited ? 10187 : 10186) + " " + Msg(10178);

            // Header
            string[] HEADER = new string[]
            {
                "No", Msg(10098), Msg(10099), Msg(10177), Msg(10141), Msg(10097), Msg(10100), Msg(10101), Msg(10102)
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

            // 100 万行で頭打ち。配列で 5000 行ずつ書き込む。
            int nRowMax = Convert.ToInt32(1000000);
            // Caps the data so it stays within the first million sheet rows: 1,000,000 - 4 - 1 =
            // 999,995 rows, placed at sheet rows 5 to 999,999.
            int nRows = Math.Min(rows.Count, nRowMax - ROW_Header - 1);
            // Set only when more rows matched than fit; Rows reports the number actually written.
            result.IsTruncated = rows.Count > nRows;
            result.Rows = nRows;

            // Writes at most 5000 rows at a time through a 2-D array assigned to a range in one
            // step. Example: 12,000 rows give blocks 0–4999, 5000–9999 and 10000–11999.
            for (int nStart = 0; nStart < nRows; nStart += 5000)
            {
                int nEnd = Math.Min(nRows, nStart + 5000);
                object[,] values = new object[nEnd - nStart, COLUMN_Count];
                for (int i = nStart; i < nEnd; i++)
                {
                    // Numbers the rows from 1 in match order.
                    rows[i][COLUMN_No] = i + 1;
                    for (int j = 0; j < COLUMN_Count; j++)
                    {
                        values[i - nStart, j] = rows[i][j];
                    }
                }

                // The range runs from sheet row ROW_Header + 1 + nStart to ROW_Header + nEnd
                // inclusive; for the first block of 5000 that is rows 5 to 5004, the same height
                // as the array.
                IRange cells = AE_sheet.Cells[ROW_Header + 1 + nStart, COLUMN_No, ROW_Header + nEnd, COLUMN_Count - 1];
                // Text format keeps paths and permission strings as entered instead of letting
                // them be read as numbers or formulas.
                cells.NumberFormat = "@";
                cells.Value = values;
            }

            // 警告
            List<string> warnings = new List<string>();
            // The warning line joins, in this order, the group-read warning, the truncation notice
            // with the row cap, and the no-match message.
            if (result.Warning != "")
            {
                warnings.Add(result.Warning);
            }
            if (result.IsTruncated)
            {
                warnings.Add(Msg(10093) + nRowMax.ToString());
            }
            if (nRows == 0)
            {
                warnings.Add(Msg(10195));
            }
            if (warnings.Count > 0)
            {
                AE_sheet.Cells[ROW_Warning, COLUMN_No].Value = string.Join(" ", warnings.ToArray());
                AE_sheet.Cells[ROW_Warning, COLUMN_No].Font.Color = System.Drawing.Color.Red;
            }

            // The filter spans the header and the data; with no rows it still covers one row below
            // the header.
            AE_sheet.Cells[ROW_Header, COLUMN_No, ROW_Header + Math.Max(nRows, 1), COLUMN_Count - 1].AutoFilter();

            // 列幅
            int[] CW = new int[] { 7, 60, 10, 28, 18, 18, 16, 16, 7 };
            for (int i = 0; i < COLUMN_Count; i++)
            {
                // Setting a width on one cell sets it for the whole column, so any row would do.
                AE_sheet.Cells[ROW_Output, i].ColumnWidth = CW[i];
            }

            // Freezes rows 0 to 4, so the title and header stay visible while scrolling.
            AE_sheet.WindowInfo.SplitRows = ROW_Header + 1;
            AE_sheet.WindowInfo.FreezePanes = true;

            //----------
            // 対象名称・SID シート
            //----------

            string[] SID_HEADER = new string[]
            {
                Msg(10096), Msg(10141), "SID"
            };
            for (int i = 0; i < SID_HEADER.Length; i++)
            {
                IRange cell = wsSid.Cells[0, i];
                cell.Value = SID_HEADER[i];
                cell.Font.Bold = true;
                cell.Font.Color = System.Drawing.Color.White;
                cell.Interior.Color = AuthorityOutput.HeaderBack;
            }
            // The identity sheet follows list order: the user, then the groups, then the implicit
            // SIDs, without duplicates.
            for (int i = 0; i < identities.Count; i++)
            {
                wsSid.Cells[i + 1, 0].Value = identities[i].Name;
                wsSid.Cells[i + 1, 1].Value = KindText(identities[i].Kind);
                wsSid.Cells[i + 1, 2].Value = identities[i].Sid;
            }
            wsSid.Cells[0, 0].ColumnWidth = 40;
            wsSid.Cells[0, 1].ColumnWidth = 22;
            wsSid.Cells[0, 2].ColumnWidth = 50;

            //----------
            // 保存
            //----------

            AE_sheet.Select();

            // GetFullPath resolves a relative report path against the current directory; the
            // folder is created when it is missing, so SaveAs has a place to write.
            string strFolder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(strReport));
            if (System.IO.Directory.Exists(strFolder) == false)
            {
                System.IO.Directory.CreateDirectory(strFolder);
            }
            wb.SaveAs(strReport, FileFormat.OpenXMLWorkbook);
        }

        /// <summary>
        /// Returns the text for a message ID.
        /// </summary>
        private static string Msg(int nMessageID)
        {
            return Weldaria.Common.Object.TorvoLio_MessageManager.Message(nMessageID);
        }
    }
}
