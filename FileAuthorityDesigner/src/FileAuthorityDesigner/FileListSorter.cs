/*
 * Orders ListView file rows: directories first, then by the chosen column's value from the
 * FileListKey in each item's Tag, with ties broken by a natural-number comparison of the item
 * text. Toggle sets Column and Order. ShowSortIcon shows them as header arrows through Win32
 * messages. Off Windows, names are compared by CompareLogical and no arrow is drawn.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// An item whose Tag is not a FileListKey sorts as a file with zero size and minimum dates.
    /// </summary>
    internal class FileListKey {
        public bool IsDirectory;
        public long Size;
        public DateTime Created;
        public DateTime Modified;
    }

    internal class FileListSorter : IComparer
    {
        /// <summary>
        /// Win32 list-view and header message and format-flag values used by ShowSortIcon.
        /// </summary>
        private const int LVM_GETHEADER = 0x101F;
        private const int HDM_GETITEM = 0x120B;
        private const int HDM_SETITEM = 0x120C;
        private const int HDI_FORMAT = 0x0004;
        private const int HDF_SORTUP = 0x0400;
        private const int HDF_SORTDOWN = 0x0200;

        public const int COLUMN_Name = 0;
        public const int COLUMN_Size = 1;
        public const int COLUMN_Created = 2;
        public const int COLUMN_Modified = 3;

        /// <summary>
        /// One of the COLUMN_ values; any other value sorts by name only.
        /// </summary>
        public int Column;
        public SortOrder Order = SortOrder.Ascending;

        /// <summary>shlwapi and user32 exist only on Windows; elsewhere the same order is computed here.</summary>
        private static readonly bool s_IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern int StrCmpLogicalW(string x, string y);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref HDITEM lParam);

        /// <summary>
        /// Field order and types must match the native header item layout, because it is passed by
        /// reference to SendMessage.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct HDITEM
        {
            public int mask;
            public int cxy;
            public IntPtr pszText;
            public IntPtr hbm;
            public int cchTextMax;
            public int fmt;
            public IntPtr lParam;
            public int iImage;
            public int iOrder;
            public uint type;
            public IntPtr pvFilter;
            public uint state;
        }

        public int Compare(object x, object y)
        {
            var itemX = (ListViewItem)x;
            var itemY = (ListViewItem)y;
            var keyX = itemX.Tag as FileListKey ?? new FileListKey();
            var keyY = itemY.Tag as FileListKey ?? new FileListKey();

            // This returns before the direction is applied, so directories stay on top in
            // descending order too.
            if (keyX.IsDirectory != keyY.IsDirectory) return keyX.IsDirectory ? -1 : 1;

            int order;
            switch (Column) {
                case COLUMN_Size: order = keyX.Size.CompareTo(keyY.Size); break;
                case COLUMN_Created: order = keyX.Created.CompareTo(keyY.Created); break;
                case COLUMN_Modified: order = keyX.Modified.CompareTo(keyY.Modified); break;
                default: order = 0; break;
            }
            if (order == 0) order = s_IsWindows ? StrCmpLogicalW(itemX.Text, itemY.Text) : CompareLogical(itemX.Text, itemY.Text);

            return Order == SortOrder.Descending ? -order : order;
        }

        /// <summary>
        /// The order of StrCmpLogicalW: runs of digits compare by their value, the rest ignoring
        /// case, so "file2" comes before "file10".
        /// </summary>
        internal static int CompareLogical(string x, string y)
        {
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int nStartX = i, nStartY = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are dropped and then the longer run is larger: "10" against
                    // "9" compares lengths 2 and 1. "007" and "7" are equal and the scan goes on.
                    string strX = x.Substring(nStartX, i - nStartX).TrimStart('0'), strY = y.Substring(nStartY, j - nStartY).TrimStart('0');
                    int n = strX.Length != strY.Length ? strX.Length.CompareTo(strY.Length) : string.CompareOrdinal(strX, strY);
                    if (n != 0) return n;
                }
                else
                {
                    // A single character is compared by the current culture, ignoring case.
                    int n = string.Compare(x, i, y, j, 1, StringComparison.CurrentCultureIgnoreCase);
                    if (n != 0) return n;
                    i++;
                    j++;
                }
            }
            // When one string runs out, the one with less left comes first: "file" before "file2".
            return (x.Length - i).CompareTo(y.Length - j);
        }

        /// <summary>
        /// Clicking the same column again reverses the direction; a new column starts ascending.
        /// </summary>
        public void Toggle(int nColumn)
        {
            if (Column == nColumn) {
                Order = Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            } else {
                Column = nColumn;
                Order = SortOrder.Ascending;
            }
        }

        public void ShowSortIcon(ListView listView)
        {
            if (!s_IsWindows) return;
            var hHeader = SendMessage(listView.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
            if (hHeader == IntPtr.Zero) return;
            for (int i = 0; i < listView.Columns.Count; i++) {
                // HDI_FORMAT limits the get and set calls to the fmt field; only the sort flags
                // change, and every other column loses its arrow.
                var hdItem = new HDITEM { mask = HDI_FORMAT };
                SendMessage(hHeader, HDM_GETITEM, (IntPtr)i, ref hdItem);
                hdItem.fmt &= ~(HDF_SORTUP | HDF_SORTDOWN);
                if (i == Column) hdItem.fmt |= Order == SortOrder.Ascending ? HDF_SORTUP : HDF_SORTDOWN;
                SendMessage(hHeader, HDM_SETITEM, (IntPtr)i, ref hdItem);
            }
        }
    }
}
