using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LanriTo
{
    public static class ListViewExtensions
    {
        private const string SortUpMark = " \u25B2";
        private const string SortDownMark = " \u25BC";

        /// <summary>
        /// Estimated from the font, since the header is not a control of its own.
        /// </summary>
        public static int GetListViewHeaderHeight(this ListView listView)
        {
            return listView.Font.Height + 10;
        }

        /// <summary>
        /// Marks the sorted column with an arrow after its caption and clears the mark elsewhere.
        /// </summary>
        public static void SetSortIcon(this ListView listView, int column, SortOrder order)
        {
            foreach (ColumnHeader header in listView.Columns)
            {
                string text = header.Text;
                if (text.EndsWith(SortUpMark) || text.EndsWith(SortDownMark))
                    text = text.Substring(0, text.Length - SortUpMark.Length);
                if (header.Index == column && order != SortOrder.None)
                    text += order == SortOrder.Ascending ? SortUpMark : SortDownMark;
                header.Text = text;
            }
        }

        /// <summary>
        /// The cells separated by tabs, in column order.
        /// </summary>
        public static string ListViewItemToString(ListViewItem item)
        {
            List<string> cells = new List<string>();
            foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                cells.Add(subItem.Text);
            return string.Join("\t", cells.ToArray());
        }

        /// <summary>
        /// A click on the sorted column reverses the order; another column sorts ascending.
        /// </summary>
        public static void SortListView(this ListView listView, int column)
        {
            ListViewColumnSorter sorter = listView.ListViewItemSorter as ListViewColumnSorter;
            if (sorter == null)
            {
                sorter = new ListViewColumnSorter();
                listView.ListViewItemSorter = sorter;
            }
            if (sorter.SortColumn == column)
                sorter.Order = sorter.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                sorter.SortColumn = column;
                sorter.Order = SortOrder.Ascending;
            }
            listView.Sort();
            listView.SetSortIcon(column, sorter.Order);
        }

        public static void CopySelectedItems(this ListView listView)
        {
            List<string> lines = new List<string>();
            foreach (int index in listView.SelectedIndices)
                lines.Add(listView.Items[index].ToString());
            SetClipboardText(lines);
        }

        public static void CopyAllEntries(this ListView listView)
        {
            List<string> lines = new List<string>();
            int count = listView.VirtualMode ? listView.VirtualListSize : listView.Items.Count;
            for (int index = 0; index < count; index++)
                lines.Add(listView.Items[index].ToString());
            SetClipboardText(lines);
        }

        public static ColumnHeader GetColumnByDisplayIndex(this ListView listView, int displayIndex)
        {
            foreach (ColumnHeader header in listView.Columns)
            {
                if (header.DisplayIndex == displayIndex)
                    return header;
            }
            return null;
        }

        /// <summary>
        /// Clipboard.SetText throws on an empty string, so nothing is copied from an empty list.
        /// </summary>
        private static void SetClipboardText(List<string> lines)
        {
            if (lines.Count > 0)
                Clipboard.SetText(string.Join(Environment.NewLine, lines.ToArray()), TextDataFormat.UnicodeText);
        }
    }
}
