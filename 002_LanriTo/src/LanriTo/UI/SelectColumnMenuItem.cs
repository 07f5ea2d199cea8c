using System;
using System.Windows.Forms;

namespace LanriTo.UI
{
	/// <summary>
	/// A "Columns" drop-down item, checked while its column is shown.
	/// </summary>
	class SelectColumnMenuItem : ToolStripMenuItem
	{
		private ColumnHeader _column;

		public ColumnHeader Column
		{
			get { return _column; }
		}

		public SelectColumnMenuItem(ColumnHeader column)
			: base(column.Text.TrimEnd(' ', '\u25B2', '\u25BC'))
		{
			_column = column;
		}

		public void UpdateChecked(ListView listView)
		{
			Checked = _column.ListView == listView;
		}
	}
}
