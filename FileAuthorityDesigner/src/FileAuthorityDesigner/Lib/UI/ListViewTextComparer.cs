/*
 * Orders ListView items by the text of one subitem column, chosen at construction and defaulting
 * to column 0, using culture-sensitive string comparison.
 */
using System.Collections;
using System.Windows.Forms;

namespace FileAuthorityDesigner.Lib.UI
{
    public class ListViewTextComparer : IComparer
    {
        private int col;

        public ListViewTextComparer()
        {
            col = 0;
        }

        public ListViewTextComparer(int column)
        {
            col = column;
        }

        public int Compare(object x, object y)
        {
            return string.Compare((( ListViewItem)x).SubItems[col].Text,(( ListViewItem)y).SubItems[col].Text);
        }
    }
}
