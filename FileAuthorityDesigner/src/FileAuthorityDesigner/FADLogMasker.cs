using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    internal class FADLogMasker
    {
        /// <summary>
        /// Characters that end a name or path segment, in addition to whitespace and backslash; the
        /// UNC server name also stops at these and at '/'.
        /// </summary>
        private const string Stop = @"\t;""'<>|\r\n,、。";
        private const string Word = @"[^\\\s\t;""'<>|\r\n,、。]+";
        /// <summary>
        /// Words joined by single spaces, so "Program Files" stays one segment. A space followed by
        /// an opening parenthesis, arrow, hyphen, slash, colon or a U+3040-block character ends the
        /// match. In "C:\Program Files\App (x86)", the last segment matched is "App".
        /// </summary>
        private const string Words = @"[^\\\s\t;""'<>|\r\n,、。]+(?: (?![(（→\-/:\u3040-ゟ])" + Word + ")*";

        /// <summary>
        /// Accounts in these domains pass through MaskLine unchanged; matching ignores case.
        /// </summary>
        private static readonly HashSet<string> s_keepDomains = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "BUILTIN", "NT AUTHORITY", "NT SERVICE", "APPLICATION PACKAGE AUTHORITY",
            "NT VIRTUAL MACHINE", "IIS APPPOOL", "Window Manager", "Font Driver Host"
        };
        /// <summary>
        /// These names stay in clear as account user names and are never used as literal or learned
        /// patterns.
        /// </summary>
        private static readonly HashSet<string> s_keepNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "Administrator", "Administrators", "Domain Admins", "Domain Users", "Domain Computers",
            "Domain Guests", "Domain Controllers", "Enterprise Admins", "Schema Admins", "Users",
            "Guests", "Guest", "Everyone", "SYSTEM", "CREATOR OWNER", "CREATOR GROUP",
            "Authenticated Users", "Power Users", "Backup Operators", "Server Operators",
            "Account Operators", "Print Operators"
        };
        /// <summary>
        /// Path segments with these names, after trimming, are left unmasked. This includes the
        /// first segment after a UNC server.
        /// </summary>
        private static readonly HashSet<string> s_keepFolders = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "Windows", "System32", "SysWOW64", "Program Files", "Program Files (x86)",
            "ProgramData", "Users", "Public", "Desktop", "Documents", "AppData",
            "Local", "Roaming", "Temp", "UNC", "SYSVOL", "NETLOGON",
            "C$", "D$", "E$", "ADMIN$", "IPC$"
        };

        private readonly string m_strMapFile;
        /// <summary>
        /// Kind, then original value (ignoring case), then token. The same text can hold different
        /// tokens under different kinds.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> m_maps = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Highest number issued per kind; the next token for that kind uses this value plus one.
        /// </summary>
        private readonly Dictionary<string, int> m_counts = new Dictionary<string, int>();

        private readonly List<KeyValuePair<Regex, string>> m_literals = new List<KeyValuePair<Regex, string>>();

        /// <summary>
        /// Version strings of the application, runtime and OS; these look like IPv4 addresses and
        /// must not become IP tokens.
        /// </summary>
        private readonly HashSet<string> m_keepVersions = new HashSet<string>();
        private Regex m_regexKnown;
        /// <summary>
        /// Learned value to token for the kinds in s_knownKinds, filled only by RebuildKnown; the
        /// dirty flag is set by Token when one of those kinds gets a new value.
        /// </summary>
        private readonly Dictionary<string, string> m_known = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private bool m_IsKnownDirty;
        /// <summary>
        /// Order decides ownership: when a value sits in several of these maps, RebuildKnown keeps
        /// the token from the first kind listed.
        /// </summary>
        private static readonly string[] s_knownKinds = { "S", "P", "N", "U" };

        /// <summary>
        /// "\\?\UNC\srv\x" becomes "\\srv\x", so the UNC rule sees it; "\\?\C:\x" becomes "C:\x".
        /// </summary>
        private static readonly Regex s_regexLongPrefix = new Regex(@"\\\\\?\\(UNC\\)?", RegexOptions.IgnoreCase);
        /// <summary>
        /// Only the domain part is tokenized and the RID after it stays: "S-1-5-21-1-2-3-500"
        /// becomes "S-1-5-21-N0001-500".
        /// </summary>
        private static readonly Regex s_regexSid = new Regex(@"S-1-5-21-\d+-\d+-\d+");
        private static readonly Regex s_regexUnc = new Regex(@"\\\\([^\\\s" + Stop + @"/]+)((?:\\(?:" + Words + @")?)*)");
        /// <summary>
        /// The lookbehind stops a match on a letter-colon inside a word or right after a backslash.
        /// </summary>
        private static readonly Regex s_regexDrive = new Regex(@"(?<![\w\\])([A-Za-z]:)((?:\\(?:" + Words + @")?)+)");
        /// <summary>
        /// Domain names start alphanumeric and run to 63 characters, or are one of the two
        /// space-containing authorities. The user part uses Words, with parentheses and brackets
        /// also excluded.
        /// </summary>
        private static readonly Regex s_regexAccount = new Regex(@"(?<![\\\w.:$-])([A-Za-z0-9][A-Za-z0-9_.-]{0,62}|NT AUTHORITY|NT SERVICE)\\(" + Words.Replace(@"[^\\\s", @"[^\\\s()（）\[\]") + ")");
        private static readonly Regex s_regexMac = new Regex(@"\b(?:[0-9A-Fa-f]{2}[-:]){5}[0-9A-Fa-f]{2}\b");
        /// <summary>
        /// Digits or dots on either side block a match, so "1.2.3.4.5" is left alone.
        /// </summary>
        private static readonly Regex s_regexIp = new Regex(@"(?<![\d.])(?:\d{1,3}\.){3}\d{1,3}(?![\d.])");
        private static readonly Regex s_regexToken = new Regex(@"^(D|F|S|H|U|P|N|IP|MAC)\d{4,}");
        /// <summary>
        /// A whole value that is already a token, with an optional extension; Token and
        /// MaskSegments leave such values as they are, so masking masked text changes nothing.
        /// </summary>
        private static readonly Regex s_regexAlready = new Regex(@"^(D|F|S|H|U|P|N|IP|MAC)\d{4,}(\.[A-Za-z0-9]+)?$");

        public FADLogMasker(string strMapFile)
        {
            m_strMapFile = strMapFile;
            // The map is loaded first, so counters continue from tokens issued in earlier runs.
            LoadMap();

            var words = new List<KeyValuePair<string, string>>();
            try {
                var strDomainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                if (!string.IsNullOrEmpty(strDomainName)) words.Add(new KeyValuePair<string, string>(strDomainName, "N"));
            } catch (Exception) {}
            words.Add(new KeyValuePair<string, string>(Environment.MachineName, "P"));
            words.Add(new KeyValuePair<string, string>(Environment.UserDomainName, "N"));
            words.Add(new KeyValuePair<string, string>(Environment.UserName, "U"));
            // Longest names are added first, so a name that contains a shorter one is replaced as
            // a whole.
            words.Sort((a, b) => b.Key.Length.CompareTo(a.Key.Length));
            foreach (var kv in words) {
                // Names shorter than three characters, or well-known names such as "Users", would
                // match too widely and are skipped.
                if (kv.Key.Length < 3 || s_keepNames.Contains(kv.Key)) continue;
                m_literals.Add(new KeyValuePair<Regex, string>(
                    new Regex(@"(?<![\w])" + Regex.Escape(kv.Key) + @"(?![\w])", RegexOptions.IgnoreCase), kv.Value));
            }

            m_keepVersions.Add(Application.ProductVersion);
            m_keepVersions.Add(Environment.Version.ToString());
            m_keepVersions.Add(Environment.OSVersion.Version.ToString());

            RebuildKnown();
        }

        /// <summary>
        /// Each line holds token, kind and value, separated by tabs. Lines whose first column is
        /// not a token (such as the header) are skipped, and a later line overrides an earlier one
        /// for the same value. If reading fails, the part already read stays.
        /// </summary>
        private void LoadMap()
        {
            if (m_strMapFile == null || !File.Exists(m_strMapFile)) return;
            try {
                foreach (var strLine in File.ReadAllLines(m_strMapFile, Encoding.UTF8)) {
                    var cols = strLine.Split('\t');
                    if (cols.Length < 3 || !s_regexToken.IsMatch(cols[0])) continue;
                    var strKind = cols[1];
                    GetMap(strKind)[cols[2]] = cols[0];
                    int n;
                    // "D0042" yields 42, which raises the D counter only if it is higher.
                    if (int.TryParse(Regex.Match(cols[0], @"\d+").Value, out n)) {
                        int intCount;
                        m_counts.TryGetValue(strKind, out intCount);
                        if (n > intCount) m_counts[strKind] = n;
                    }
                }
            } catch (Exception) {}
        }

        private Dictionary<string, string> GetMap(string strKind)
        {
            Dictionary<string, string> map;
            if (!m_maps.TryGetValue(strKind, out map)) {
                map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                m_maps[strKind] = map;
            }
            return map;
        }

        /// <summary>
        /// Learned values are collected and escaped into one word-bounded alternation. Short,
        /// well-known and SID values are skipped, and so are values already taken by an earlier
        /// kind. The regex is null when nothing is left.
        /// </summary>
        private void RebuildKnown()
        {
            m_known.Clear();
            var alternatives = new List<string>();
            foreach (var strKind in s_knownKinds) {
                Dictionary<string, string> map;
                if (!m_maps.TryGetValue(strKind, out map)) continue;
                foreach (var kv in map) {
                    if (kv.Key.Length < 3 || s_keepNames.Contains(kv.Key) || m_known.ContainsKey(kv.Key) || kv.Key.StartsWith("S-1-")) continue;
                    m_known[kv.Key] = kv.Value;
                    alternatives.Add(Regex.Escape(kv.Key));
                }
            }
            alternatives.Sort((a, b) => b.Length.CompareTo(a.Length));     // 最長一致
            m_regexKnown = alternatives.Count == 0 ? null : new Regex(
                @"(?<![\w])(?:" + string.Join("|", alternatives) + @")(?![\w])", RegexOptions.IgnoreCase);
            m_IsKnownDirty = false;
        }

        /// <summary>
        /// Runs Mask only to issue tokens and discards its text. The rebuild then makes the learned
        /// names apply in later Mask calls.
        /// </summary>
        public void Learn(string strText)
        {
            Mask(strText);
            RebuildKnown();
        }

        /// <summary>
        /// Lines are masked one at a time and rejoined with "\r\n"; a trailing line break is not
        /// kept.
        /// </summary>
        public string Mask(string strText)
        {
            var sb = new StringBuilder();
            using (var reader = new StringReader(strText)) {
                string strLine;
                var IsFirst = true;
                while ((strLine = reader.ReadLine()) != null) {
                    if (!IsFirst) sb.Append("\r\n");
                    IsFirst = false;
                    sb.Append(MaskLine(strLine));
                }
            }
            // The rebuild runs after the loop, so names learned here take effect only in the next
            // call.
            if (m_IsKnownDirty) RebuildKnown();
            return sb.ToString();
        }

        private string MaskLine(string strLine)
        {
            strLine = s_regexLongPrefix.Replace(strLine, m => m.Groups[1].Success ? @"\\" : "");

            strLine = s_regexSid.Replace(strLine, m => "S-1-5-21-" + Token("N", m.Value));
            // The marker pair protects the whole masked path from every later rule.
            strLine = s_regexUnc.Replace(strLine, m =>
                '\u0001' + @"\\" + Token("S", m.Groups[1].Value) + MaskSegments(m.Groups[2].Value, true) + '\u0002');
            strLine = Outside(strLine, s => s_regexDrive.Replace(s, m =>
                '\u0001' + m.Groups[1].Value + MaskSegments(m.Groups[2].Value, false) + '\u0002'));

            strLine = Outside(strLine, s => s_regexAccount.Replace(s, m => {
                var strDomain = m.Groups[1].Value;
                var strUser = m.Groups[2].Value;
                if (s_keepDomains.Contains(strDomain)) return m.Value;
                // Trailing spaces of the user part are kept but do not take part in the lookup or
                // the token.
                var strTail = strUser.Substring(strUser.TrimEnd().Length);
                strUser = strUser.TrimEnd();
                return Token("N", strDomain) + "\\" + (s_keepNames.Contains(strUser) ? strUser : Token("U", strUser)) + strTail;
            }));
            foreach (var literal in m_literals) {
                var pair = literal;
                strLine = Outside(strLine, s => pair.Key.Replace(s, m => Token(pair.Value, m.Value)));
            }
            if (m_regexKnown != null) {
                strLine = Outside(strLine, s => m_regexKnown.Replace(s, m => m_known[m.Value]));
            }

            strLine = Outside(strLine, s => s_regexMac.Replace(s, m => Token("MAC", m.Value)));
            // Loopback addresses, known version strings and numbers right after a version label
            // stay as they are.
            strLine = Outside(strLine, s => s_regexIp.Replace(s, m =>
                m_keepVersions.Contains(m.Value) || m.Value.StartsWith("127.") || IsVersion(s, m.Index) ? m.Value : Token("IP", m.Value)));

            return strLine.Replace("\u0001", "").Replace("\u0002", "");
        }

        private static string Outside(string strLine, Func<string, string> replace)
        {
            var sb = new StringBuilder();
            int next = 0;
            while (next < strLine.Length) {
                var intStart = strLine.IndexOf('\u0001', next);
                if (intStart < 0) {
                    sb.Append(replace(strLine.Substring(next)));
                    break;
                }
                var intEnd = strLine.IndexOf('\u0002', intStart);
                if (intEnd < 0) intEnd = strLine.Length - 1;
                sb.Append(replace(strLine.Substring(next, intStart - next)));
                sb.Append(strLine, intStart, intEnd - intStart + 1);
                next = intEnd + 1;
            }
            return sb.ToString();
        }

        private static bool IsVersion(string strLine, int nIndex)
        {
            return Regex.IsMatch(strLine.Substring(Math.Max(0, nIndex - 10), Math.Min(10, nIndex)),
                @"(Ver\.?|Version|v)[ :=]*$", RegexOptions.IgnoreCase);
        }

        private string MaskSegments(string strSegments, bool IsUnc)
        {
            if (string.IsNullOrEmpty(strSegments)) return strSegments;
            // Empty parts, such as the one from a trailing backslash, stay empty, so the
            // separators are kept when joined.
            var parts = strSegments.Split('\\');
            var IsHost = IsUnc;
            for (int i = 0; i < parts.Length; i++) {
                var strName = parts[i];
                if (strName.Length == 0) continue;
                if (IsHost) {
                    IsHost = false;
                    if (!s_keepFolders.Contains(strName.Trim())) parts[i] = Token("H", strName);
                    continue;
                }
                if (s_keepFolders.Contains(strName.Trim())) continue;
                var strExt = Path.GetExtension(strName);
                if (s_regexAlready.IsMatch(strName)) continue;
                // A dot and one to five alphanumerics count as an extension, and the token keeps
                // it: "report.docx" becomes "F0003.docx". A longer suffix, as in "data.config1",
                // makes the segment a D token.
                if (strExt.Length >= 2 && strExt.Length <= 6 && Regex.IsMatch(strExt, @"^\.[A-Za-z0-9]+$"))
                    parts[i] = Token("F", strName) + strExt;
                else
                    parts[i] = Token("D", strName);
            }
            return string.Join(@"\", parts);
        }

        private string Token(string strKind, string strValue)
        {
            if (s_regexAlready.IsMatch(strValue)) return strValue;
            var map = GetMap(strKind);
            string strToken;
            if (!map.TryGetValue(strValue, out strToken)) {
                int intCount;
                m_counts.TryGetValue(strKind, out intCount);
                // The counter is padded to four digits: after 9, the next S token is "S0010". Past
                // 9999 it grows to five digits, which still matches the token patterns.
                strToken = strKind + (++intCount).ToString("0000");
                m_counts[strKind] = intCount;
                map[strValue] = strToken;
                if (Array.IndexOf(s_knownKinds, strKind) >= 0) m_IsKnownDirty = true;
                if (m_strMapFile != null) {
                    try {
                        var strDir = Path.GetDirectoryName(m_strMapFile);
                        if (!Directory.Exists(strDir)) Directory.CreateDirectory(strDir);
                        var IsNew = !File.Exists(m_strMapFile);
                        // A new file gets a header line first, which LoadMap later skips. Write
                        // failures are ignored, and the mapping stays in memory.
                        File.AppendAllText(m_strMapFile,
                            (IsNew ? Messages.Message(10286) + "\r\n" : "") + strToken + "\t" + strKind + "\t" + strValue + "\r\n",
                            new UTF8Encoding(true));
                    } catch (Exception) {}
                }
            }
            return strToken;
        }
    }
}
