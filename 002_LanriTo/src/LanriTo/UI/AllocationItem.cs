using System;
using System.Windows.Forms;
using DeleakerSDK;
using LanriTo.Automation;

namespace LanriTo.UI
{
	/// <summary>
	/// One row of the allocation list: a group of allocations with the same type and stack. Source
	/// file and line are shown only when registered.
	/// </summary>
	class AllocationItem : ListViewItem, IAllocationListItem, IListViewItemWithModuleName
	{
		private const string HiddenText = "<hidden in the demo version>";

		private bool _isRegistered;
		private IDeAllocationGroup _allocationGroup;

		public IDeAllocationGroup AllocationGroup
		{
			get { return _allocationGroup; }
		}

		/// <summary>
		/// A null group gives a row of empty cells.
		/// </summary>
		public AllocationItem(bool isRegistered, AllocationsControl owner, ListView list, IDeAllocationGroup group)
		{
			_isRegistered = isRegistered;
			_allocationGroup = group;

			for(int i = 1; i < list.Columns.Count; ++i)
				{ SubItems.Add(""); }

			if(group == null)
				{ return; }

			// Hidden columns are not in list.Columns, so only the shown ones are filled.
			foreach(ColumnHeader column in list.Columns)
			{
				string text = "";
				if(column == owner.columnHeaderSourceFile)
					{ text = get_SourceFile() + (isRegistered && group.Line != -1 ? ", line " + group.Line : ""); }
				else if(column == owner.columnHeaderValue)
					{ text = "0x" + group.Value.ToString(group.Is32BitProcess ? "x8" : "x16"); }
				else if(column == owner.columnHeaderHitCount)
					{ text = group.HitCount.ToString(); }
				else if(column == owner.columnHeaderLeakType)
					{ text = Utils.GetAllocationTypeName(group.ObjectType, group.ObjectType2); }
				else if(column == owner.columnHeaderModuleName)
					{ text = group.ModuleName; }
				else if(column == owner.columnHeaderModulePath)
					{ text = group.ModulePath; }
				else if(column == owner.columnHeaderSize && group.IsSizeAvailable)
					{ text = group.Size.ToString(); }
				else if(column == owner.columnHeaderPid)
					{ text = group.Pid.ToString(); }
				else if(column == owner.columnHeaderTimestamp)
					{ text = Utils.UnixTimeStampToDateTime(group.Timestamp).ToString(); }
				else if(column == owner.columnHeaderSequenceId)
					{ text = group.SequenceId.ToString(); }
				else if(column == owner.columnHeaderTid && group.Tid != 0)
					{ text = group.Tid.ToString(); }
				SubItems[column.Index].Text = text;
			}
		}

		public string get_SourceFile()
		{
			return _isRegistered ? _allocationGroup.FileName : HiddenText;
		}

		public int get_HitCount()
		{
			return _allocationGroup.HitCount;
		}

		public int get_LineNumber()
		{
			return _isRegistered ? _allocationGroup.Line : -1;
		}

		public string GetModuleName()
		{
			return _allocationGroup.ModuleName;
		}

		public override string ToString()
		{
			return ListViewExtensions.ListViewItemToString(this);
		}
	}
}
