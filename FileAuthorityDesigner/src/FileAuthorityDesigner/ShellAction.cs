/*
 * Shell helpers for paths that may carry a \\?\ prefix: they turn the path into its plain form,
 * open Explorer at it, and show the shell Properties dialog for it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace FileAuthorityDesigner
{
    internal static class ShellAction
    {
        private const uint SEE_MASK_INVOKEIDLIST = 0x0000000C;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHELLEXECUTEINFO
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public string lpVerb;
            public string lpFile;
            public string lpParameters;
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        public static string ToDisplayPath(string strPath)
        {
            // "\\?\UNC\srv\share" becomes "\\srv\share", and "\\?\C:\x" becomes "C:\x"; other
            // paths are returned as they are.
            if (strPath.StartsWith(@"\\?\UNC\", StringComparison.OrdinalIgnoreCase)) return @"\\" + strPath.Substring(8);
            if (strPath.StartsWith(@"\\?\")) return strPath.Substring(4);
            return strPath;
        }

        public static void OpenInExplorer(string strPath, bool IsDirectory)
        {
            // Trailing backslashes are trimmed, and a bare drive gets one back: "C:\" becomes
            // "C:", then "C:\".
            var strDisplayPath = ToDisplayPath(strPath).TrimEnd('\\');
            if (strDisplayPath.EndsWith(":")) strDisplayPath += '\\';

            // A directory is opened itself; a file is shown selected in its parent folder.
            var strArguments = IsDirectory
                ? "\"" + strDisplayPath + "\""
                : "/select,\"" + strDisplayPath + "\"";
            Process.Start("explorer.exe", strArguments);
        }

        public static void ShowProperties(IntPtr hOwner, string strPath)
        {
            // SEE_MASK_INVOKEIDLIST is needed for the "properties" verb to open the shell dialog;
            // hOwner parents it.
            var info = new SHELLEXECUTEINFO {
                cbSize = Marshal.SizeOf(typeof(SHELLEXECUTEINFO)),
                hwnd = hOwner,
                lpVerb = "properties",
                lpFile = ToDisplayPath(strPath),
                nShow = 1,                                                               // SW_SHOWNORMAL
                fMask = SEE_MASK_INVOKEIDLIST
            };
            // On failure the last Win32 error, captured through SetLastError, is thrown as a
            // Win32Exception.
            if (!ShellExecuteEx(ref info)) {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }
    }
}
