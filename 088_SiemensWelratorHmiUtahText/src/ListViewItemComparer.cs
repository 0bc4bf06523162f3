/*
 * Orders list view items by the text of one column, compared in the current culture, and reverses
 * the order for Descending; items that aren't ListViewItems, or have fewer sub items than the
 * column, sort as empty text.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>Sorts the items of a list view by the text of one column, in the given order.</summary>
    internal class ListViewItemComparer : IComparer
    {
        private readonly int column;
        private readonly SortOrder order;

        public ListViewItemComparer(int column, SortOrder order)
        {
            this.column = column;
            this.order = order;
        }

        public int Compare(object x, object y)
        {
            int result = string.Compare(TextOf(x), TextOf(y), StringComparison.CurrentCulture);
            // For example, "a" against "b" gives a negative result, which Descending turns
            // positive; None sorts like Ascending.
            return this.order == SortOrder.Descending ? -result : result;
        }

        private string TextOf(object item)
        {
            ListViewItem listViewItem = item as ListViewItem;
            return listViewItem != null && this.column < listViewItem.SubItems.Count ? listViewItem.SubItems[this.column].Text : string.Empty;
        }
    }
}
