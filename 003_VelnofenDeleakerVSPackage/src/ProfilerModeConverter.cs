using LanriTo;
using DeleakerSDK;

namespace Velnofen.DeleakerVSPackage
{
	/// <summary>
	/// Re-declares LanriTo.ProfilerModeConverter in this namespace and adds nothing.
	/// </summary>
	public class ProfilerModeConverter : LanriTo.ProfilerModeConverter
	{
	}
}
