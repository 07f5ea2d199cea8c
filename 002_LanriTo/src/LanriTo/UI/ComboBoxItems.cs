using System;
using DeleakerSDK;

namespace LanriTo.UI
{
	/// <summary>
	/// A module of the Module combo box, shown by file name with its leak count.
	/// </summary>
	class ModuleComboBoxItem
	{
		private IDeAllocationGroupModule _module;

		public IDeAllocationGroupModule Module
		{
			get { return _module; }
		}

		public int LeakCount { get; set; }

		public ModuleComboBoxItem(IDeAllocationGroupModule module)
		{
			_module = module;
			// The count starts as the module's allocation count; the setter lets the caller change
			// the count shown.
			LeakCount = module.AllocationCount;
		}

		public override string ToString()
		{
			// Only the file name is shown, split on either slash. A path with neither slash is
			// shown whole, since LastIndexOfAny then gives -1. Example: "C:\bin\app.dll" with 3
			// leaks shows "app.dll (3)".
			return string.Format("{0} ({1})",
				_module.ModulePath.Substring(_module.ModulePath.LastIndexOfAny(new char[] { '\\', '/' }) + 1), LeakCount);
		}
	}

	class AllModulesComboBoxItem
	{
		public int LeakCount { get; set; }

		public AllModulesComboBoxItem(int leakCount)
		{
			LeakCount = leakCount;
		}

		public override string ToString()
		{
			return string.Format("All modules ({0})", LeakCount);
		}
	}

	class AllLeakTypesComboBoxItem
	{
		public override string ToString()
		{
			return "All leak types";
		}
	}

	class LeakTypeComboBoxItem
	{
		private LeakType _leakType;

		public LeakType LeakType
		{
			get { return _leakType; }
		}

		public LeakTypeComboBoxItem(LeakType leakType)
		{
			_leakType = leakType;
		}

		public override string ToString()
		{
			return LeakTypeExtensions.ToString(_leakType);
		}
	}
}
