using System;

namespace LanriTo.UI
{
	/// <summary>
	/// Represents the method that gets called when user clicks selects a group of allocations
	/// in the current tool window or in the editor's allocation margin (when editor integration
	/// is enabled).
	/// </summary>
	public delegate void OnCurrentAllocationChangedEventHandler(Object sender, DeleakerSDK.IDeAllocationGroup allocationGroup);
}
