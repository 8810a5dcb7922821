/*
 * Converts permission cells between text and structured entries, and models a plan of permission
 * changes built from them. PermissionCell.Parse splits a cell into ';' segments and then into
 * comma tokens, merges tokens within a segment, and normalizes each resulting rights mask. Format
 * turns the entries back into tokens. SameSet compares two entry sets by merged, normalized
 * rights. ApplyOptions maps source paths and account domains onto the target side. Each ApplyItem
 * holds one path and account with its before and after entries, and ApplyPlan collects the items
 * together with their source details.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Text.RegularExpressions;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner.ExcelApply
{
    internal static class PermissionCell
    {
        /// <summary>
        /// GENERIC_MASK is the union of the four generic bits above. Normalize and Format use it to
        /// treat any generic entry as generic-only.
        /// </summary>
        private const uint GENERIC_ALL   = 0x10000000;
        private const uint GENERIC_EXECUTE = 0x20000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint GENERIC_READ  = 0x80000000;
        private const uint GENERIC_MASK  = 0xF0000000;
        private const uint SYNCHRONIZE   = 0x00100000;
        private const uint FULL          = 0x001F01FF;

        /// <summary>
        /// Lookup is case-insensitive, so "m+" and "M+" parse alike. S and N both start at zero: S
        /// gains bits from its bracketed list, and N stays empty.
        /// </summary>
        private static readonly Dictionary<string, uint> s_codes = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            { "GA", GENERIC_ALL }, { "GE", GENERIC_EXECUTE }, { "GW", GENERIC_WRITE }, { "GR", GENERIC_READ },
            { "F", FULL },
            { "M", 0x000301BFu },
            { "E", 0x000200A9u },
            { "R", 0x00020089u },
            { "W", 0x00000116u },
            { "S", 0u }, { "N", 0u }
        };

        /// <summary>
        /// The order of this array sets the order in which Format lists names inside S(...).
        /// SpecialBit scans it linearly, case-insensitively.
        /// </summary>
        private static readonly KeyValuePair<string, uint>[] s_special = new KeyValuePair<string, uint>[]
        {
            new KeyValuePair<string, uint>("ExeFile", 0x0020), new KeyValuePair<string, uint>("RData", 0x0001),
            new KeyValuePair<string, uint>("RAttr", 0x0080), new KeyValuePair<string, uint>("RExAttr", 0x0008),
            new KeyValuePair<string, uint>("CrtFile", 0x0002), new KeyValuePair<string, uint>("AData", 0x0004),
            new KeyValuePair<string, uint>("WAttr", 0x0100), new KeyValuePair<string, uint>("WExAttr", 0x0010),
            new KeyValuePair<string, uint>("DelSub", 0x0040), new KeyValuePair<string, uint>("Delete", 0x10000),
            new KeyValuePair<string, uint>("RPermi", 0x20000), new KeyValuePair<string, uint>("ChgPermi", 0x40000),
            new KeyValuePair<string, uint>("TakeOwn", 0x80000)
        };

        /// <summary>
        /// Groups: 1 and 6 are the optional brackets that mark an inherited entry, 2 is the code, 3
        /// is allow (+) or deny (-), 4 is the apply-onto digit, 5 is &lt;NoPI&gt;, and 7 is the
        /// parenthesized list of special-right names.
        /// </summary>
        private static readonly Regex s_token = new Regex(@"^\s*(\[)?\s*(GA|GE|GW|GR|F|M|E|R|W|S|N)\s*([+\-])\s*([0-7])?\s*(<NoPI>)?\s*(\])?\s*(?:\(([^)]*)\))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>Reduces a raw ACCESS_MASK to its generic bits, to full control, or to the rights without SYNCHRONIZE.</summary>
        public static uint Normalize(uint rights)
        {
            // If any generic bit is set, every specific bit is dropped. For example, 0x80000001
            // becomes 0x80000000.
            if ((rights & GENERIC_MASK) != 0)
                return rights & GENERIC_MASK;

            if ((rights & FULL) == FULL)
                return FULL;

            // Clearing SYNCHRONIZE lets masks read from a system compare equal to cell masks. For
            // example, 0x00120089 becomes 0x00020089, which is the R mask.
            return rights & ~SYNCHRONIZE;
        }

        /// <summary>
        /// Returns the entries in first-seen order. On any bad token it returns null and sets
        /// strError to that token or special-right name. An empty or whitespace cell yields an
        /// empty list with a null error.
        /// </summary>
        public static List<CellAce> Parse(string strCell, bool isDirectory, out string strError)
        {
            strError = null;
            var aces = new List<CellAce>();

            if (string.IsNullOrWhiteSpace(strCell)) return aces;

            foreach (string strSegment in strCell.Split(';'))
            {
                if (strSegment.Trim().Length == 0) continue;

                // Entries with the same inheritance flag and key collapse to one entry with the rights united.
                var merged = new Dictionary<string, CellAce>();
                // Keeps the insertion order for output, because the merge dictionary has no order.
                // Merging happens only within one ';' segment, so equal tokens in different
                // segments stay as separate entries.
                var order = new List<CellAce>();

                foreach (string strToken in SplitTokens(strSegment))
                {
                    Match m = s_token.Match(strToken);
                    // Rejects tokens the pattern does not match and tokens with only one bracket.
                    if (!m.Success || m.Groups[1].Success != m.Groups[6].Success)
                    {
                        strError = strToken.Trim();
                        return null;
                    }

                    string strName = m.Groups[2].Value.ToUpperInvariant();
                    uint rights = s_codes[strName];

                    if (strName == "S")
                    {
                        // S must carry a (names) list. Any unknown name fails the whole parse.
                        if (!m.Groups[7].Success) { strError = strToken.Trim(); return null; }
                        foreach (string strIndividual in m.Groups[7].Value.Split(','))
                        {
                            uint bit = SpecialBit(strIndividual.Trim());
                            if (bit == 0) { strError = strIndividual.Trim(); return null; }
                            rights |= bit;
                        }
                    }
                    else if (m.Groups[7].Success)
                    {
                        strError = strToken.Trim(); return null; // (bits) only on S
                    }

                    int nApplyOnto = m.Groups[4].Success ? int.Parse(m.Groups[4].Value) : -1;
                    // For directories the digit is required and must be between 0 and 6, even
                    // though the pattern accepts 7. For files, the digit and <NoPI> are accepted
                    // but discarded.
                    if (isDirectory && (nApplyOnto < 0 || nApplyOnto > 6)) { strError = strToken.Trim(); return null; }
                    if (!isDirectory) nApplyOnto = -1;

                    var ace = new CellAce
                    {
                        IsInherited = m.Groups[1].Success,
                        IsDeny = m.Groups[3].Value == "-",
                        ApplyOnto = nApplyOnto,
                        IsNoPI = isDirectory && m.Groups[5].Success
                    };

                    string strKey = (ace.IsInherited ? "I" : "E") + ace.Key;
                    CellAce existing;
                    if (merged.TryGetValue(strKey, out existing))
                    {
                        existing.Rights |= rights;
                        // RawRights keeps the united rights before normalization. Only Rights is
                        // normalized below.
                        existing.RawRights |= rights;
                    }
                    else
                    {
                        ace.Rights = rights;
                        ace.RawRights = rights;
                        merged[strKey] = ace;
                        order.Add(ace);
                    }
                }

                foreach (CellAce ace in order)
                {
                    // Normalization runs only after all tokens of the segment are united, so a
                    // generic token anywhere in the segment removes the specific bits of the
                    // others.
                    ace.Rights = Normalize(ace.Rights);
                    aces.Add(ace);
                }
            }

            return aces;
        }

        /// <summary>Splits a segment at top-level commas; commas inside (&#8230;) stay with their token.</summary>
        private static IEnumerable<string> SplitTokens(string strSegment)
        {
            // nDepth never drops below zero, so a stray ')' cannot make later commas count as
            // nested.
            int nDepth = 0, nStart = 0;
            for (int i = 0; i < strSegment.Length; i++)
            {
                char c = strSegment[i];
                if (c == '(') nDepth++;
                else if (c == ')') nDepth = Math.Max(0, nDepth - 1);
                else if (c == ',' && nDepth == 0)
                {
                    // Empty pieces between commas are skipped rather than returned, so "R+,,W+"
                    // yields two tokens.
                    if (strSegment.Substring(nStart, i - nStart).Trim().Length > 0)
                        yield return strSegment.Substring(nStart, i - nStart);
                    nStart = i + 1;
                }
            }
            if (strSegment.Substring(nStart).Trim().Length > 0)
                yield return strSegment.Substring(nStart);
        }

        private static uint SpecialBit(string strName)
        {
            foreach (KeyValuePair<string, uint> bit in s_special)
                if (string.Equals(bit.Key, strName, StringComparison.OrdinalIgnoreCase)) return bit.Value;
            return 0;
        }

        /// <summary>Renders one entry as it appears in the Excel cell.</summary>
        public static string Format(CellAce ace)
        {
            // The apply-onto digit and <NoPI> are written only when ApplyOnto is 0 or more. File
            // entries use -1, so they render with just + or -.
            string strOption = (ace.IsDeny ? "-" : "+") + (ace.ApplyOnto >= 0 ? ace.ApplyOnto + (ace.IsNoPI ? "<NoPI>" : "") : "");
            string strOpen = ace.IsInherited ? "[" : "";
            string strClose = ace.IsInherited ? "]" : "";

            var parts = new List<string>();
            uint rights = ace.Rights;

            // Generic bits each become a separate token and the function returns early, so
            // specific bits are not rendered alongside them.
            if ((rights & GENERIC_MASK) != 0)
            {
                if ((rights & GENERIC_ALL) != 0) parts.Add(strOpen + "GA" + strOption + strClose);
                if ((rights & GENERIC_EXECUTE) != 0) parts.Add(strOpen + "GE" + strOption + strClose);
                if ((rights & GENERIC_WRITE) != 0) parts.Add(strOpen + "GW" + strOption + strClose);
                if ((rights & GENERIC_READ) != 0) parts.Add(strOpen + "GR" + strOption + strClose);
                return string.Join(",", parts);
            }

            if ((rights & FULL) == FULL)
                return strOpen + "F" + strOption + strClose;

            uint handled = 0;
            const uint MODIFY = 0x000301BF;
            const uint EXEC_READ = 0x000200A9;
            const uint READ = 0x00020089;
            const uint WRITE = 0x00000116;

            // M takes priority. Otherwise E is preferred over R, because R's bits are a subset of
            // E's, and W is checked independently. For example, 0x000200C9 gives R, and the
            // leftover 0x40 is rendered as S(DelSub).
            if ((rights & MODIFY) == MODIFY) { parts.Add(strOpen + "M" + strOption + strClose); handled |= MODIFY; }
            else
            {
                if ((rights & EXEC_READ) == EXEC_READ) { parts.Add(strOpen + "E" + strOption + strClose); handled |= EXEC_READ; }
                else if ((rights & READ) == READ) { parts.Add(strOpen + "R" + strOption + strClose); handled |= READ; }
                if ((rights & WRITE) == WRITE) { parts.Add(strOpen + "W" + strOption + strClose); handled |= WRITE; }
            }

            // Bits not covered by the chosen codes are listed by name in s_special order, so Parse
            // can rebuild the same mask.
            uint rest = rights & ~handled;
            if (rest != 0)
            {
                var sb = new System.Text.StringBuilder(strOpen + "S" + strOption + strClose + "(");
                bool first = true;
                foreach (KeyValuePair<string, uint> bit in s_special)
                {
                    if ((rest & bit.Value) != 0)
                    {
                        if (!first) sb.Append(",");
                        sb.Append(bit.Key);
                        first = false;
                    }
                }
                parts.Add(sb.Append(")").ToString());
            }

            // A mask of zero renders as N with its option.
            return parts.Count == 0 ? "N" + strOption : string.Join(",", parts);
        }

        public static string Format(IEnumerable<CellAce> aces)
        {
            var parts = new List<string>();
            foreach (CellAce ace in aces) parts.Add(Format(ace));
            // Entries are joined with "; ", so Parse reads each one back as its own segment.
            return string.Join("; ", parts);
        }

        /// <summary>True when both entry sets grant the same normalized rights for each allow/deny and inheritance option.</summary>
        public static bool SameSet(IEnumerable<CellAce> a, IEnumerable<CellAce> b)
        {
            // Both sides are merged first, so token order and splitting do not matter. Only the
            // final normalized mask per option key is compared.
            Dictionary<string, uint> ma = Merge(a), mb = Merge(b);
            if (ma.Count != mb.Count) return false;
            foreach (KeyValuePair<string, uint> pair in ma)
            {
                uint other;
                if (!mb.TryGetValue(pair.Key, out other) || other != pair.Value) return false;
            }
            return true;
        }

        private static Dictionary<string, uint> Merge(IEnumerable<CellAce> aces)
        {
            var merged = new Dictionary<string, uint>();
            foreach (CellAce ace in aces)
            {
                // The key omits IsInherited, so inherited and explicit entries with the same allow
                // or deny, digit and NoPI flag unite here, unlike in Parse.
                string key = (ace.IsDeny ? "-" : "+") + ace.ApplyOnto + (ace.IsNoPI ? "N" : "");
                uint cur;
                merged.TryGetValue(key, out cur);
                merged[key] = cur | ace.Rights;
            }
            foreach (string key in new List<string>(merged.Keys))
            {
                merged[key] = Normalize(merged[key]);
                // Options whose normalized rights are zero are removed. An N entry therefore never
                // makes two sets differ.
                if (merged[key] == 0) merged.Remove(key);
            }
            return merged;
        }
    }

    /// <summary>
    /// Holds one path and account row of the plan. For the Inheritance kind, the protected flags
    /// replace the entry lists in the text views.
    /// </summary>
    internal sealed class ApplyItem
    {
        public string Path;
        public bool IsDirectory;
        public string Account;                // as written in the cell
        /// <summary>
        /// Holds the SID for Account, which is kept separately as the text written in the cell.
        /// </summary>
        public System.Security.Principal.SecurityIdentifier Sid;
        public ApplyKind Kind;
        public string Error;
        public string Result;
        public bool IsApplied;
        public List<CellAce> Before = new List<CellAce>();
        public List<CellAce> After = new List<CellAce>();
        /// <summary>
        /// New items start selected.
        /// </summary>
        public bool IsSelected = true;
        public bool IsProtectedBefore;         // Inheritance kind only
        public bool IsProtectedAfter;

        /// <summary>Existing permissions in a cell-like rendering.</summary>
        public string BeforeText => Kind == ApplyKind.Inheritance ? InheritanceText(IsProtectedBefore) : PermissionCell.Format(Before);
        /// <summary>
        /// Both texts use the same rendering, so Before and After can be compared side by side in
        /// cell notation.
        /// </summary>
        public string AfterText => Kind == ApplyKind.Inheritance ? InheritanceText(IsProtectedAfter) : PermissionCell.Format(After);

        private static string InheritanceText(bool IsProtected)
        {
            // Chooses one of two messages depending on whether inheritance is protected.
            return Messages.Message(IsProtected ? 10523 : 10522);
        }
    }

    internal sealed class ApplyOptions
    {
        public string SourceRoot;             // root of the source-side paths, e.g. C:
        public string TargetRoot;
        /// <summary>
        /// The pairs are read in order by MapAccount, and the first domain match wins. ParseMap is
        /// the source of these pairs.
        /// </summary>
        public List<KeyValuePair<string, string>> AccountMap = new List<KeyValuePair<string, string>>();
        public bool IsInheritance = true;

        /// <summary>Maps a source-side path to its target-side path, or null when it lies outside SourceRoot.</summary>
        public string MapPath(string strPath)
        {
            // Trailing backslashes are trimmed from both roots so that "C:" and "C:\" match alike.
            // For example, with SourceRoot "C:" and TargetRoot "D:\Data", "C:\Work\a" maps to
            // "D:\Data\Work\a", and "C:Work" maps to null.
            string strRoot = SourceRoot.TrimEnd('\\');
            if (string.Equals(strPath.TrimEnd('\\'), strRoot, StringComparison.OrdinalIgnoreCase))
            {
                string strTarget = TargetRoot.TrimEnd('\\');
                // A bare drive target gains a backslash. For example, with TargetRoot "D:", the
                // root itself maps to "D:\" rather than the drive-relative "D:".
                return strTarget.EndsWith(":") ? strTarget + "\\" : strTarget;
            }
            if (strPath.StartsWith(strRoot + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                return TargetRoot.TrimEnd('\\') + strPath.Substring(strRoot.Length);
            return null;
        }

        public string MapAccount(string strAccount)
        {
            // Only a DOMAIN\name form is remapped. A name with no backslash, or one that starts
            // with it, is returned unchanged.
            int nSlash = strAccount.IndexOf('\\');
            if (nSlash <= 0) return strAccount;

            string strDomain = strAccount.Substring(0, nSlash);
            foreach (KeyValuePair<string, string> pair in AccountMap)
            {
                if (string.Equals(strDomain, pair.Key, StringComparison.OrdinalIgnoreCase))
                    return pair.Value + strAccount.Substring(nSlash);
            }
            return strAccount;
        }

        /// <summary>Parses "source → target" lines (also ->, = or tab); blank lines and leading # are ignored.</summary>
        public static List<KeyValuePair<string, string>> ParseMap(string strText)
        {
            var map = new List<KeyValuePair<string, string>>();
            // A null text is treated as empty. Both CRLF and LF line ends are accepted.
            foreach (string strLine in (strText ?? "").Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
            {
                string strTrim = strLine.Trim();
                if (strTrim.Length == 0 || strTrim.StartsWith("#")) continue;
                // The split happens at the first separator found, and the rest of the line stays
                // in the second part. Lines without a non-empty value on both sides are dropped
                // silently.
                string[] a = strTrim.Split(new[] { "→", "->", "=", "\t" }, 2, StringSplitOptions.None);
                if (a.Length == 2 && a[0].Trim().Length > 0 && a[1].Trim().Length > 0)
                    map.Add(new KeyValuePair<string, string>(a[0].Trim().TrimEnd('\\'), a[1].Trim().TrimEnd('\\')));
            }
            return map;
        }
    }

    /// <summary>
    /// Groups the items checked from one source file together with counts of rows and accounts.
    /// CheckedAt records when the check ran, and OutputDate is kept as text.
    /// </summary>
    internal sealed class ApplyPlan
    {
        public string SourceFile;
        public string OutputDate;
        public DateTime CheckedAt;
        public int Rows;
        public int Accounts;
        /// <summary>Rows without permission data, left out of the comparison.</summary>
        public int SkippedRows;
        public List<ApplyItem> Items = new List<ApplyItem>();
    }
}
