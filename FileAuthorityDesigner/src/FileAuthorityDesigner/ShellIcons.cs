/*
 * Icons of the file list: the shell's small icon of a file type (Windows; elsewhere there is no
 * shell icon), and an icon made from a bitmap.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace FileAuthorityDesigner
{
    internal static class ShellIcons
    {
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string path, uint attributes, ref SHFILEINFO info, uint size, uint flags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr icon);

        /// <summary>The small icon of ".txt" files and the like; null when there is none.</summary>
        public static Icon ByExtension(string strExtension)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return null;
            }
            SHFILEINFO info = new SHFILEINFO();
            SHGetFileInfo("x" + strExtension, FILE_ATTRIBUTE_NORMAL, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON | SHGFI_SMALLICON | SHGFI_USEFILEATTRIBUTES);
            if (info.hIcon == IntPtr.Zero)
            {
                return null;
            }
            Icon icon = (Icon)Icon.FromHandle(info.hIcon).Clone();
            DestroyIcon(info.hIcon);
            return icon;
        }

        /// <summary>An icon of its own (the bitmap may be disposed afterwards).</summary>
        public static Icon FromBitmap(Bitmap bitmap)
        {
            IntPtr handle = bitmap.GetHicon();
            Icon icon = (Icon)Icon.FromHandle(handle).Clone();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                DestroyIcon(handle);
            }
            return icon;
        }
    }
}
