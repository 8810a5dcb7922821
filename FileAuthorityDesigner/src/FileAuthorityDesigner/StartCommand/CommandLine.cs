/*
 * FADCmd's commands: reads the command line, runs the command and returns its exit code
 * (0 success, 1 error, 2 not executed, 3 output cut at the row limit, 4 something found).
 * A command is its name, its values in order, then "/switch value" pairs; the switches and their
 * defaults are those of the help text (messages 1231-1252). Removing permissions and batch files
 * keep the licence and Enterprise checks of the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileAuthorityDesigner.EditingInfo;
using FileAuthorityDesigner.EditingInfo.Adaptor;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;
using static PID.PIDCore;

namespace FileAuthorityDesigner.StartCommand
{
    /// <summary>
    /// Run is the entry point. It returns an exit code, and Execute sends the first argument to one
    /// handler per command. Parse turns the rest into a Parameters object, and the handler reads
    /// its values and switches. Parameter problems are thrown as ParameterException, so Run can
    /// tell them (exit code 2) apart from failures during the run (exit code 1).
    /// </summary>
    internal static class CommandLine
    {
        /// <summary>A parameter error: the command is not executed.</summary>
        private sealed class ParameterException : Exception
        {
            public ParameterException(string strMessage) : base(strMessage) { }
        }

        /// <summary>The command's values and the positions of its switches' values.</summary>
        private sealed class Parameters
        {
            /// <summary>
            /// The whole command line, command name included, so the switch positions stored in
            /// Switches index straight into it.
            /// </summary>
            public string[] Args;
            /// <summary>
            /// The positional values after the command name, as many as the command asked Parse
            /// for.
            /// </summary>
            public string[] Values;
            /// <summary>
            /// Switch name to the index of its value in Args; lookups ignore case, and a repeated
            /// switch keeps its last position.
            /// </summary>
            public Dictionary<string, int> Switches = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// An absent switch gives the default. A value that bool.TryParse rejects reports its
            /// 1-based position. For example, with "/dir D:\Data /list yes" the value sits at index
            /// 3, so the message cites 4.
            /// </summary>
            public bool Bool(string strName, bool IsDefault)
            {
                int nIndex;
                if (!Switches.TryGetValue(strName, out nIndex)) return IsDefault;
                bool value;
                if (!bool.TryParse(Args[nIndex], out value)) throw new ParameterException(Msg(1140) + (nIndex + 1));
                return value;
            }

            /// <summary>
            /// The range is inclusive at both ends, and a non-number and an out-of-range number
            /// give the same message.
            /// </summary>
            public int Int(string strName, int nDefault, int nMin, int nMax)
            {
                int nIndex;
                if (!Switches.TryGetValue(strName, out nIndex)) return nDefault;
                int value;
                if (!int.TryParse(Args[nIndex], out value) || value < nMin || value > nMax) throw new ParameterException(Msg(1139) + (nIndex + 1));
                return value;
            }

            /// <summary>
            /// The value is returned as typed, with no check.
            /// </summary>
            public string Text(string strName, string strDefault)
            {
                int nIndex;
                return Switches.TryGetValue(strName, out nIndex) ? Args[nIndex] : strDefault;
            }

            /// <summary>The report file: /file, or a timestamped name in the current folder.</summary>
            public string Report(string strPrefix, string strExtension)
            {
                // A relative /file is resolved against the current folder. The default name has
                // the form Prefix_yyyyMMdd_HHmmss plus the extension, so two runs within the same
                // second get the same name.
                return Path.GetFullPath(Text("/file", strPrefix + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + strExtension));
            }
        }

        /// <summary>
        /// Outcomes: no arguments or "/?" show the help and return 2. A licence message also gives
        /// 2 without running anything. A ParameterException prints its message and gives 2. Any
        /// other exception is logged with the full command line and gives 1. The closing message
        /// has one text for 1, one for 2, and a shared one for 0, 3 and 4.
        /// </summary>
        public static int Run(string[] args)
        {
            // "/?" is compared exactly, so "/?" in any other form falls through to Execute as an
            // unknown command.
            if (args.Length == 0 || args[0] == "/?")
            {
                Help();
                return 2;
            }
            Console.WriteLine(Msg(1179));
            int nExitCode;
            try
            {
                // A non-null licence message means the command must not run, and Execute is not
                // called.
                nExitCode = PID.PIDCmd.ShowLicenseMessageCmd() != null ? 2 : Execute(args);
            }
            catch (ParameterException ex)
            {
                Console.WriteLine(ex.Message);
                nExitCode = 2;
            }
            catch (Exception ex)
            {
                // The log entry carries the whole command line so the failing call can be
                // repeated.
                FADLog.Error("FADCmd " + string.Join(" ", args), ex);
                Console.WriteLine(Msg(1144) + " " + ex.Message);
                nExitCode = 1;
            }
            // 1181 is printed for errors, 1182 for commands not executed, and 1180 for everything
            // else, including results cut at the row limit (3) and results found (4).
            Console.WriteLine(Msg(nExitCode == 1 ? 1181 : nExitCode == 2 ? 1182 : 1180));
            return nExitCode;
        }

        private static int Execute(string[] args)
        {
            // Command names ignore case. Each case tells Parse how many positional values to take
            // and which switches are allowed, while /batch checks its own arguments.
            switch (args[0].ToLowerInvariant())
            {
                case "/dir":
                    return Dir(Parse(args, 1, "/list", "/tree", "/stamp", "/size", "/auth", "/share", "/sort", "/user", "/reverse", "/reverseinherited", "/omitinherited", "/keeplevel", "/level", "/file", "/format"));
                case "/batch":
                    return Batch(args);
                case "/diff":
                    return Diff(Parse(args, 2, "/file", "/diffinherited"));
                case "/access":
                    return Access(Parse(args, 2, "/file", "/accessinherited"));
                case "/orphan":
                    return Orphan(Parse(args, 1, "/file", "/remove"));
                case "/unused":
                    return Unused(Parse(args, 1, "/disabled", "/days", "/ou", "/accounts", "/file", "/remove"));
                default:
                    throw new ParameterException(Msg(1142) + args[0]);
            }
        }

        /// <summary>
        /// The command's values, then "/switch value" pairs of the named switches.
        /// </summary>
        private static Parameters Parse(string[] args, int nValues, params string[] astrSwitch)
        {
            // The cited position is that of the first missing value. For example, "/diff a" has
            // two arguments but needs three, so position 3 is reported.
            if (args.Length < 1 + nValues) throw new ParameterException(Msg(1141) + (args.Length + 1));
            Parameters parameters = new Parameters { Args = args, Values = args.Skip(1).Take(nValues).ToArray() };
            // After the values, the arguments are read in pairs, so an odd argument left over is
            // either a stray value or a switch without its value.
            for (int i = 1 + nValues; i < args.Length; i += 2)
            {
                // Something at a switch position that does not start with "/", such as an extra
                // positional value, is rejected. The value itself may start with "/".
                if (!args[i].StartsWith("/")) throw new ParameterException(Msg(1151));
                if (!astrSwitch.Contains(args[i], StringComparer.OrdinalIgnoreCase)) throw new ParameterException(Msg(1142) + args[i]);
                // i + 2 is the 1-based position of the value that is missing.
                if (i + 1 >= args.Length) throw new ParameterException(Msg(1141) + (i + 2));
                // The name is stored as typed; the case-insensitive dictionary still finds it
                // under its lowercase name.
                parameters.Switches[args[i]] = i + 1;
            }
            return parameters;
        }

        /// <summary>
        /// The permission report of a folder, written by the main window's Output tab, which is
        /// made but not shown.
        /// </summary>
        private static int Dir(Parameters parameters)
        {
            // Dir takes exactly one value, the folder, and it must already exist.
            string strFolder = parameters.Values[0];
            if (!Directory.Exists(strFolder)) throw new ParameterException(Msg(1137));
            string strFormat = parameters.Text("/format", "xlsx").ToLowerInvariant();
            if (strFormat != "xlsx" && strFormat != "txt")
            {
                // This is reachable only when /format was given, because the default "xlsx"
                // passes, so the lookup of its position cannot fail.
                throw new ParameterException(Msg(1138) + (parameters.Switches["/format"] + 1));
            }
            OutputAuthorityCommand command = new OutputAuthorityCommand();
            // The folder is made absolute against the current folder before it is handed to the
            // window settings.
            command.Gui.TargetDirectoryPath = LongPath.GetFullPathFix(Path.GetFullPath(strFolder), true);
            command.Gui.CheckBoxOutputFile = parameters.Bool("/list", true);
            command.Gui.CheckBoxOutputTree = parameters.Bool("/tree", true);
            command.Gui.CheckBoxOutputTimeStamp = parameters.Bool("/stamp", true);
            command.Gui.CheckBoxOutputSize = parameters.Bool("/size", true);
            command.Gui.CheckBoxOutputAutholity = parameters.Bool("/auth", true);
            command.Gui.CheckBoxOutputShareFolder = parameters.Bool("/share", true);
            command.Gui.CheckBoxOutputAutholitySort = parameters.Bool("/sort", true);
            command.Gui.CheckBoxOutputUserMatrix = parameters.Bool("/user", true);
            command.Gui.CheckBoxOutputReverseLookup = parameters.Bool("/reverse", false);
            command.Gui.CheckBoxOutputReverseLookupInherited = parameters.Bool("/reverseinherited", false);
            command.Gui.CheckBoxOutputOmitInherited = parameters.Bool("/omitinherited", false);
            // The keep level must lie in 1 to 41 and the tree level in 1 to 9999; outside these
            // ranges Int throws.
            command.Gui.NumericUpDownOutputKeepLevel = parameters.Int("/keeplevel", 2, 1, 41);
            command.Gui.NumericUpDownOutputTreeLevel = parameters.Int("/level", 9999, 1, 9999);
            command.OutputFileFormat = strFormat == "txt" ? FileFormat.UnicodeText : FileFormat.OpenXMLWorkbook;
            // The extension follows the format, so "/format txt" gives a .txt default name.
            command.OutputFilePath = parameters.Report("FileList", strFormat == "txt" ? ".txt" : ".xlsx");
            // The form is disposed when the command ends, whether it succeeded or not.
            using (FormMain400_Main form = new FormMain400_Main())
            {
                // A failed run returns 1 and prints no path. After a successful run,
                // OutputFilePath holds the file actually written.
                if (!((ICommandHost)form).ExecuteCommand(command))
                {
                    return 1;
                }
                Console.WriteLine(command.OutputFilePath);
                return form.IsOutputTruncated ? 3 : 0;
            }
        }

        /// <summary>
        /// Applies a batch file as Batch ▸ Apply does; each problem is printed.
        /// </summary>
        private static int Batch(string[] args)
        {
            // Exactly one value, the batch file, is allowed and no switches are accepted, so any
            // third argument is rejected.
            if (args.Length < 2) throw new ParameterException(Msg(1145));
            if (args.Length > 2) throw new ParameterException(Msg(1151));
            if (!string.Equals(Path.GetExtension(args[1]), ".xml", StringComparison.OrdinalIgnoreCase)) throw new ParameterException(Msg(1146));
            // The licence and edition are checked before the file is loaded, so an unlicensed call
            // reads nothing.
            if (GlobalPIDValues.pidValues.LicenceStatus != LIC_STATUS.VALID) throw new ParameterException(Msg(1147));
            if (GlobalPIDValues.pidValues.VersionCode != LIC_VERSION.ENTERPRISE) throw new ParameterException(Msg(1152));
            EditingRoot editing = new EditingRoot();
            editing.LoadFile(args[1]);
            List<string> problems = new List<string>();
            // Problems are collected while the batch runs and printed together afterwards; one or
            // more problems make the exit code 1.
            editing.BatchExecute(problems.Add);
            problems.ForEach(Console.WriteLine);
            return problems.Count == 0 ? 0 : 1;
        }

        private static int Diff(Parameters parameters)
        {
            // Diff takes the two values in order. Its report name starts with AuditDiff, and
            // inherited rules are compared only when /diffinherited is true.
            AuditDiff.Result result = AuditDiff.Create(parameters.Values[0], parameters.Values[1], parameters.Report("AuditDiff", ".xlsx"), parameters.Bool("/diffinherited", false));
            Console.WriteLine(Msg(10166) + result.Total.ToString("N0"));
            WriteIfAny(result.Warning);
            // A cut report gives 3 even when differences were found; otherwise any difference
            // gives 4.
            return result.IsTruncated ? 3 : result.Total > 0 ? 4 : 0;
        }

        private static int Access(Parameters parameters)
        {
            string strAccount = parameters.Values[0];
            EffectiveAccess.Result result = EffectiveAccess.Create(strAccount, parameters.Values[1],
                parameters.Report("EffectiveAccess_" + strAccount.Replace('\\', '_'), ".xlsx"), parameters.Bool("/accessinherited", false));
            Console.WriteLine(Msg(10193) + result.Rows.ToString("N0"));
            WriteIfAny(result.Warning);
            // Access never returns 4: rows found are not treated as a finding.
            return result.IsTruncated ? 3 : 0;
        }

        private static int Orphan(Parameters parameters)
        {
            bool IsRemove = parameters.Bool("/remove", false);
            // Removal rights are checked before the analysis, so a refused removal costs no scan.
            CheckRemoval(IsRemove);
            OrphanSid.Plan plan = OrphanSid.Analyze(parameters.Values[0]);
            // The count of removable items, not of listed items, decides whether removal goes
            // ahead and what Outcome receives.
            int nFound = OrphanSid.RemovableItems(plan).Count;
            // With nothing to remove, a removal request falls back to a listing, so the report
            // name and exit code follow the listing rules.
            if (IsRemove && nFound == 0)
            {
                Console.WriteLine(Msg(10226));
                IsRemove = false;
            }
            OrphanSid.Result result = OrphanSid.Execute(plan, IsRemove, parameters.Report(IsRemove ? "DeletedAccounts_Removed" : "DeletedAccounts", ".xlsx"));
            Console.WriteLine(Msg(10224) + result.Items.ToString("N0") + (IsRemove ? Msg(10222) + result.Removed.ToString("N0") : ""));
            return Outcome(result.IsTruncated, IsRemove, result.Errors, nFound);
        }

        private static int Unused(Parameters parameters)
        {
            UnusedAccount.Conditions conditions = new UnusedAccount.Conditions();
            conditions.Disabled = parameters.Bool("/disabled", true);
            // 0 days turns the no-logon condition off rather than matching every account.
            conditions.Days = parameters.Int("/days", 180, 0, int.MaxValue);
            conditions.NoLogon = conditions.Days > 0;
            conditions.OU = parameters.Text("/ou", "");
            // The accounts are split on ";", trimmed, and empty entries are dropped. For example,
            // "a; ;b" gives the two names a and b.
            conditions.Manual = parameters.Text("/accounts", "").Split(';').Select(a => a.Trim()).Where(a => a != "").ToList();
            // At least one condition must be active, or nothing would be selected.
            if (!conditions.Disabled && !conditions.NoLogon && conditions.OU == "" && conditions.Manual.Count == 0)
            {
                throw new ParameterException(Msg(10355));
            }
            bool IsRemove = parameters.Bool("/remove", false);
            CheckRemoval(IsRemove);
            UnusedAccount.Plan plan = UnusedAccount.Analyze(parameters.Values[0], conditions);
            // When removing, the report lists only the removable items; otherwise it lists every
            // item.
            List<UnusedAccount.Item> items = IsRemove ? plan.RemovableItems() : plan.Items;
            // Nothing is removed when only listing; an empty result is passed on instead.
            UnusedAccount.Result result = IsRemove ? UnusedAccount.Remove(plan) : new UnusedAccount.Result();
            UnusedAccount.Write(plan, plan.Accounts, items, IsRemove, result, parameters.Report(IsRemove ? "UnusedAccounts_Removed" : "UnusedAccounts", ".xlsx"));
            Console.WriteLine(string.Format(Msg(10356), plan.Accounts.Count.ToString("N0"), plan.Items.Count.ToString("N0")) + (IsRemove ? Msg(10222) + result.Removed.ToString("N0") : ""));
            return Outcome(result.IsTruncated, IsRemove, result.Errors, plan.Accounts.Count);
        }

        /// <summary>Removal needs a valid licence of the Enterprise edition.</summary>
        private static void CheckRemoval(bool IsRemove)
        {
            // Listing needs no licence check; only removal requires a valid Enterprise licence.
            if (IsRemove && (GlobalPIDValues.pidValues.LicenceStatus != LIC_STATUS.VALID || GlobalPIDValues.pidValues.VersionCode != LIC_VERSION.ENTERPRISE))
            {
                throw new ParameterException(Msg(10225));
            }
        }

        /// <summary>3 cut at the row limit; removing: 1 on errors, else 0; listing: 4 when found.</summary>
        private static int Outcome(bool IsTruncated, bool IsRemove, int nErrors, int nFound)
        {
            // Truncation comes first. For example, a removal with 2 errors returns 1, and a
            // listing with 5 found returns 4.
            if (IsTruncated) return 3;
            if (IsRemove) return nErrors > 0 ? 1 : 0;
            return nFound > 0 ? 4 : 0;
        }

        private static void WriteIfAny(string strText)
        {
            // An empty warning prints nothing, so no blank line appears.
            if (strText != "") Console.WriteLine(strText);
        }

        /// <summary>The help text: messages 1231 to 1252.</summary>
        private static void Help()
        {
            // The help text is 22 messages printed in order.
            for (int nMessageID = 1231; nMessageID <= 1252; nMessageID++)
            {
                Console.WriteLine(Msg(nMessageID));
            }
        }

        private static string Msg(int nMessageID)
        {
            return Messages.Message(nMessageID);
        }
    }
}
