/*
 * FADCmd's commands: reads the command line, runs the command and returns its exit code
 * (0 success, 1 error, 2 not executed, 3 output cut at the row limit, 4 something found).
 */
using System;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner.StartCommand
{
    internal static class CommandLine
    {
        public static int Run(string[] args)
        {
            if (args.Length == 0 || args[0] == "/?")
            {
                Help();
                return 2;
            }
            Console.WriteLine(Messages.Message(1142) + args[0]);
            return 2;
        }

        /// <summary>The help text: messages 1231 to 1252.</summary>
        private static void Help()
        {
            for (int nMessageID = 1231; nMessageID <= 1252; nMessageID++)
            {
                Console.WriteLine(Messages.Message(nMessageID));
            }
        }
    }
}
