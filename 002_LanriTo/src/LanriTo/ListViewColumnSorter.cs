using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace LanriTo
{
    /// This class is an implementation of the 'IComparer' interface.
    public class ListViewColumnSorter : IComparer
	{                
        /// Specifies the column to be sorted
        private int _ColumnToSort = -1;
        /// Specifies the order in which to sort (i.e. 'Ascending').
        private SortOrder _OrderOfSort;
        /// Default comparer for the column values (strings or integers)
        private IComparer _Comparer;
        /// <summary>
        /// Chosen through SortAsInt, which also swaps the comparer; set the property, not this
        /// field.
        /// </summary>
        private bool _SortAsInt;

        /// Class constructor.  Initializes various elements
        public ListViewColumnSorter()
        {
            // Setting the property rather than the field makes sure the comparer is never null.
            SortAsInt = false;
		}

        /// This method is inherited from the IComparer interface.  It compares the sort column
        /// of the two items, as text or as integers.
        /// The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'
        public int Compare(object x, object y)
        {
            // The column index defaults to -1, so SortColumn must be set before sorting or the
            // subitem lookup throws.
            int compareResult;
            ListViewItem listviewX, listviewY;
            
            // Cast the objects to be compared to ListViewItem objects
            listviewX = (ListViewItem)x;
            listviewY = (ListViewItem)y;

            if (_SortAsInt)
            {
                // Int32.Parse throws on any cell that is not an integer, such as blank or grouped
                // digits, so SortAsInt suits numeric columns only.
                compareResult = _Comparer.Compare(
                    Int32.Parse(listviewX.SubItems[_ColumnToSort].Text), 
                    Int32.Parse(listviewY.SubItems[_ColumnToSort].Text));
            }
            else
            {
                // Comparer<string>.Default compares with the current culture, not ordinally.
                compareResult = _Comparer.Compare(
                    listviewX.SubItems[_ColumnToSort].Text, 
                    listviewY.SubItems[_ColumnToSort].Text);
            }
            
            // Calculate correct return value based on object comparison
            if (_OrderOfSort == SortOrder.Ascending)
            {
                return compareResult;
            }
            else if (_OrderOfSort == SortOrder.Descending)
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

        /// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '-1').
        public int SortColumn
        { 
            set { _ColumnToSort = value; }
            get { return _ColumnToSort; }
        }

        /// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
        public SortOrder Order
        { 
            set { _OrderOfSort = value; }
            get { return _OrderOfSort; }
        }

        public bool SortAsInt
        {
            get { return _SortAsInt; }
            set 
            {
                _SortAsInt = value;
                // The comparer must match the value type passed to Compare; a string comparer
                // given ints would throw.
                _Comparer = _SortAsInt ?
                    (IComparer)Comparer<int>.Default :
                    (IComparer)Comparer<string>.Default;
            }
        }
    }
}
