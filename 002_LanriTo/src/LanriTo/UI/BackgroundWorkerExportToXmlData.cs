using System;
using DeleakerSDK;

namespace LanriTo.UI
{
	/// <summary>
	/// The argument of the Export to XML worker.
	/// </summary>
	class BackgroundWorkerExportToXmlData
	{
		public IDeSnapshot Snapshot { get; private set; }
		public string TargetPath { get; private set; }

		public BackgroundWorkerExportToXmlData(IDeSnapshot snapshot, string targetPath)
		{
			Snapshot = snapshot;
			TargetPath = targetPath;
		}
	}
}
