using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections;

namespace ValdeZo
{
    /// <summary>
    /// This class is an implementation of the 'IComparer' interface.
    /// </summary>
    internal class DefaultListViewSorter : IComparer
    {
        /// <summary>
        /// Specifies the column to be sorted
        /// </summary>
        private int m_ColIndex = 0;

        /// <summary>
        /// Specifies the order in which to sort (i.e. 'Ascending').
        /// </summary>
        private SortOrder m_Order = SortOrder.Ascending;

        /// <summary>
        /// Case insensitive comparer object
        /// </summary>
        private CaseInsensitiveComparer ObjectCompare;

        /// <summary>
        /// Class constructor.  Initializes various elements
        /// </summary>
        public DefaultListViewSorter()
            : this(0)
        {
        }

        /// <summary>
        /// Class constructor.  Initializes various elements
        /// </summary>
        /// <param name="sortCol">Column index on the listview that should be sorted</param>
        public DefaultListViewSorter(int sortCol)
        {
            // The index is not checked here; a value outside an item's subitems only fails later,
            // inside Compare. The case-insensitive comparer takes the thread's current culture
            // when it is created.
            m_ColIndex = sortCol;

            // Initialize CaseInsensitiveComparer object
            ObjectCompare = new CaseInsensitiveComparer();
        }

        /// <summary>
        /// Gets/Sets the column to be sorted
        /// </summary>
        public int SortColumn
        {
            set
            {
                m_ColIndex = value;
            }
            get
            {
                return m_ColIndex;
            }
        }

        /// <summary>
        /// Gets/Sets the order in which to sort
        /// </summary>
        public SortOrder SortOrder
        {
            // Any value other than Ascending or Descending, such as None, makes Compare report
            // every pair as equal.
            set
            {
                m_Order = value;
            }
            get
            {
                return m_Order;
            }
        }

        /// <summary>
        /// This method is inherited from the 'IComparer' interface.
        /// It compares the two objects passed using a case insensitive comparison.
        /// </summary>
        /// <param name="x">First object to be compared</param>
        /// <param name="y">Second object to be compared</param>
        /// <returns>The result of the comparison. "0" if equal, positive if 'x' is 
        /// greater and negative if 'y' is greater</returns>
        public int Compare(object x, object y)
        {
            // Both arguments must be ListViewItem, or the cast throws InvalidCastException. Each
            // item needs more than m_ColIndex subitems, or the indexer throws
            // ArgumentOutOfRangeException. Text is compared as strings, so "10" sorts before "9".
            // Descending negates the ascending result, for example -1 becomes 1.
            int compareResult;
            ListViewItem listviewX, listviewY;

            // Cast the objects to be compared to ListViewItem objects
            listviewX = (ListViewItem)x;
            listviewY = (ListViewItem)y;

            // Compare the two items
            compareResult = ObjectCompare.Compare(listviewX.SubItems[m_ColIndex].Text, listviewY.SubItems[m_ColIndex].Text);

            // Calculate correct return value based on object comparison
            if (m_Order == SortOrder.Ascending)
            {
                // Ascending sort is selected, return normal result of compare operation
                return compareResult;
            }
            else if (m_Order == SortOrder.Descending)
            {
                // Descending sort is selected, return negative result of compare operation
                return (-compareResult);
            }
            else
            {
                // Return '0' to indicate they are equal
                return 0;
            }
        }
    }
}
