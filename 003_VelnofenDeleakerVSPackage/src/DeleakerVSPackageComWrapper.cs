/*
 * Exposes the package to COM automation as IDeleakerControlHost: GetControl returns whatever the
 * package's IDeleakerControl_GetControl gives, and no other state is kept.
 */
using LanriTo.Automation;

namespace Velnofen.DeleakerVSPackage
{
	internal class DeleakerVSPackageComWrapper : IDeleakerControlHost
	{
		DeleakerVSPackage _deleakerVSPackage;

		public DeleakerVSPackageComWrapper(DeleakerVSPackage deleakerVSPackage)
		{
			_deleakerVSPackage = deleakerVSPackage;
		}

		#region IDeleakerControlHost Members

		public LanriTo.Automation.IInternalDeleakerControl GetControl()
		{
			return _deleakerVSPackage.IDeleakerControl_GetControl();
		}

		#endregion
	}
}
