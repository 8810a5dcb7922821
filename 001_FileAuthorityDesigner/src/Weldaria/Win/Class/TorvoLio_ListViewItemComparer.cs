using System.Collections;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    public class TorvoLio_ListViewItemComparer : IComparer
    {
        private int col;

        public TorvoLio_ListViewItemComparer()
        {
            col = 0;
        }

        public TorvoLio_ListViewItemComparer(int column)
        {
            col = column;
        }

        public int Compare(object x, object y)
        {
            // Culture-sensitive text compare of one column, so numbers sort as text and 10 comes
            // before 9.
            return string.Compare((( ListViewItem)x).SubItems[col].Text,(( ListViewItem)y).SubItems[col].Text);
        }
    }
}
