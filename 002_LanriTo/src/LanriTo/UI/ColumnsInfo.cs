using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LanriTo.UI
{
	/// <summary>
	/// Keeps every column of a list view, shown or hidden, in display order, with the sort column,
	/// and turns them into a settings string: "TAG,width,shown;...|SORT_TAG,sortOrder".
	/// </summary>
	class ColumnsInfo
	{
		private ListView _listView;
		private List<ColumnHeader> _columns = new List<ColumnHeader>();
		private Dictionary<ColumnHeader, int> _defaultWidths = new Dictionary<ColumnHeader, int>();

		public ColumnHeader SortColumn { get; set; }
		public SortOrder SortOrder { get; set; }

		public IEnumerable<ColumnHeader> AllColumns
		{
			get { return _columns; }
		}

		public ColumnsInfo(ListView listView)
		{
			_listView = listView;
			foreach(ColumnHeader column in listView.Columns)
			{
				_columns.Add(column);
				_defaultWidths[column] = column.Width > 0 ? column.Width : 60;
			}
			_columns.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
		}

		public int GetDefaultWidth(ColumnHeader column)
		{
			return _defaultWidths[column];
		}

		/// <summary>
		/// The number of shown columns that come before the column in display order.
		/// </summary>
		public int GetDisplayIndexForColumnGoingToAdd(ColumnHeader column)
		{
			return _columns.GetRange(0, _columns.IndexOf(column)).FindAll(c => c.ListView == _listView).Count;
		}

		/// <summary>
		/// Called before the list view moves the column, so the shown columns are still in their old
		/// display order.
		/// </summary>
		public void OnColumnReordered(int oldDisplayIndex, int newDisplayIndex)
		{
			List<ColumnHeader> shown = _columns.FindAll(c => c.ListView == _listView);
			ColumnHeader moved = shown[oldDisplayIndex];
			shown.Remove(moved);
			_columns.Remove(moved);
			if(newDisplayIndex < shown.Count)
				{ _columns.Insert(_columns.IndexOf(shown[newDisplayIndex]), moved); }
			else
				{ _columns.Insert(_columns.IndexOf(shown[shown.Count - 1]) + 1, moved); }
		}

		public string GetSettings()
		{
			List<string> columns = _columns.ConvertAll(c =>
				string.Format("{0},{1},{2}", c.Tag, c.Width, c.ListView == _listView ? 1 : 0));
			return string.Join(";", columns) + "|" + (SortColumn != null ? SortColumn.Tag : "") + "," + (int)SortOrder;
		}

		/// <summary>
		/// Puts the columns back in the saved order, width and visibility. Columns the string does
		/// not name keep their place after the named ones; an empty string changes nothing.
		/// </summary>
		public void ApplySettings(string settings)
		{
			if(string.IsNullOrEmpty(settings))
				{ return; }

			// Widths are set while the columns are out of the list, so no width change is reported
			// half way.
			_listView.Columns.Clear();
			string[] parts = settings.Split('|');
			List<ColumnHeader> ordered = new List<ColumnHeader>();
			List<ColumnHeader> shown = new List<ColumnHeader>();
			foreach(string columnSettings in parts[0].Split(';'))
			{
				string[] fields = columnSettings.Split(',');
				ColumnHeader column = _columns.Find(c => (string)c.Tag == fields[0]);
				if(column == null || fields.Length != 3)
					{ continue; }
				column.Width = int.Parse(fields[1]);
				ordered.Add(column);
				if(fields[2] == "1")
					{ shown.Add(column); }
			}
			foreach(ColumnHeader column in _columns)
			{
				if(!ordered.Contains(column))
				{
					ordered.Add(column);
					shown.Add(column);
				}
			}
			_columns = ordered;

			string[] sort = parts[1].Split(',');
			SortColumn = shown.Find(c => (string)c.Tag == sort[0]);
			SortOrder = (SortOrder)int.Parse(sort[1]);

			_listView.Columns.AddRange(_columns.FindAll(c => shown.Contains(c)).ToArray());
		}
	}
}
