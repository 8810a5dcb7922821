/*
 * The risk check: reads an authority output and lists the permissions that give broad groups
 * (Everyone, Anonymous Logon, Authenticated Users, Users, Domain Users) more than read access,
 * that is any right beyond read and execute, allowed. The list is written as a report workbook;
 * nothing on the folders is touched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Text.RegularExpressions;
using FileAuthorityDesigner.ExcelApply;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner
{
    internal static class RiskCheck
    {
        /// <summary>Everyone, Anonymous Logon, Authenticated Users, BUILTIN\Users</summary>
        private static readonly string[] s_broadSids = { "S-1-1-0", "S-1-5-7", "S-1-5-11", "S-1-5-32-545" };

        /// <summary>Domain Users of any domain</summary>
        private static readonly Regex s_regexDomainUsers = new Regex(@"^S-1-5-21-\d+-\d+-\d+-513$");

        /// <summary>read and execute, and the generic read and execute rights</summary>
        private const uint READ_RIGHTS = 0x000200A9 | 0x80000000 | 0x20000000;

        private const int ROW_Limit = 1000000;

        /// <summary>
        /// Writes the report and returns its number of rows. Rules only inherited from the parent
        /// folder are left out unless IsInherited.
        /// </summary>
        public static int Create(string strOutput, string strReport, bool IsInherited)
        {
            AuthorityOutput output = AuthorityOutput.Load(strOutput);
            Dictionary<string, bool> broad = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            foreach (string strAccount in output.DisplayNames.Keys)
            {
                broad[strAccount] = IsBroadGroup(strAccount);
            }

            List<object[]> rows = new List<object[]>();
            foreach (AuthorityOutput.Entry entry in output.Entries)
            {
                foreach (KeyValuePair<string, string> auth in entry.Authorities)
                {
                    if (broad[auth.Key] && IsMoreThanRead(auth.Value, entry.IsDirectory, IsInherited))
                    {
                        rows.Add(new object[] { rows.Count + 1, entry.FullPath, Msg(entry.IsDirectory ? 10104 : 10105), auth.Key,
                            output.DisplayNames[auth.Key], auth.Value, AuthorityText.GrantText(AuthorityText.GetGrant(auth.Value)) });
                    }
                }
            }
            Write(output, rows, IsInherited, strReport);
            return Math.Min(rows.Count, ROW_Limit - 5);
        }

        /// <summary>The account named in the output is one of the broad groups (by its SID).</summary>
        public static bool IsBroadGroup(string strAccount)
        {
            SecurityIdentifier sid;
            try
            {
                sid = strAccount.StartsWith("S-1-", StringComparison.OrdinalIgnoreCase) ? new SecurityIdentifier(strAccount) : SidNameCache.ToSid(strAccount);
            }
            catch (Exception)
            {
                return false;
            }
            return Array.IndexOf(s_broadSids, sid.Value) >= 0 || s_regexDomainUsers.IsMatch(sid.Value);
        }

        /// <summary>An allow rule in the permission text grants a right beyond read and execute.</summary>
        public static bool IsMoreThanRead(string strPermission, bool IsDirectory, bool IsInherited)
        {
            string strError;
            List<CellAce> aces = PermissionCell.Parse(strPermission, IsDirectory, out strError);
            if (aces == null)
            {
                return false;
            }
            foreach (CellAce ace in aces)
            {
                if (!ace.IsDeny && (IsInherited || !ace.IsInherited) && (ace.Rights & ~READ_RIGHTS) != 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static void Write(AuthorityOutput output, List<object[]> rows, bool IsInherited, string strReport)
        {
            XWorkbook workbook = XWorkbook.New();
            XSheet sheet = workbook.Worksheets[0];
            sheet.Name = Msg(10537);
            string[] headers = { "No", Msg(10098), Msg(10099), Msg(10096), Msg(10097), Msg(10100), Msg(10101) };
            int nRows = Math.Min(rows.Count, ROW_Limit - 5);
            object[,] values = new object[nRows, headers.Length];
            for (int i = 0; i < nRows; i++)
            {
                for (int c = 0; c < headers.Length; c++) values[i, c] = rows[i][c];
            }
            string strOutput = Msg(10176) + output.FilePath + Msg(10197) + output.Root + Msg(10198) + output.OutputDate;
            UnusedAccount.WriteSheet(sheet, Msg(10532), strOutput, Msg(IsInherited ? 10187 : 10186), headers, values, new int[] { 7, 60, 10, 28, 20, 30, 16 });
            string strWarning = nRows == 0 ? Msg(10536) : rows.Count > nRows ? Msg(10093) + ROW_Limit : "";
            if (strWarning != "")
            {
                sheet.Cells[3, 0].Value = strWarning;
                sheet.Cells[3, 0].Font.Color = Color.Red;
            }

            string strDirectory = Path.GetDirectoryName(Path.GetFullPath(strReport));
            if (!Directory.Exists(strDirectory)) Directory.CreateDirectory(strDirectory);
            workbook.SaveAs(strReport);
        }

        private static string Msg(int nMessageID)
        {
            return Messages.Message(nMessageID);
        }
    }
}
