using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using LanriTo;
using DeleakerSDK;
using System.Windows.Forms;

namespace Velnofen.DeleakerVSPackage
{
	// This class implements the tool window exposed by this package and hosts a user control.
	//
	// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
	// usually implemented by the package implementer.
	//
	// This class derives from the ToolWindowPane class provided from the MPF in order to use its
	// implementation of the IVsWindowPane interface.
	#region ObjectsToolWindow
	[Guid(GuidList.guidObjectsToolWindowPersistanceString)]
	public class ObjectsToolWindow : ToolWindowPane
	{
		/// <summary>
		/// The panel exists from construction and is what Window returns. The leak control is added
		/// to it later, once the package has initialized.
		/// </summary>
		private Panel _Panel = null;
		private DeleakerControl _deleakerControl = null;
        private bool _Initialized = false;

        public DeleakerControl DeleakerControl
        {
			get { return this._deleakerControl; }
        }

        public ObjectsToolWindow() : base(null) {
			// Everything created in this block is made under the system-aware DPI context.
			using (new DpiScope(WinApi.DPI_AWARENESS_CONTEXT.DPI_AWARENESS_CONTEXT_SYSTEM_AWARE)) {
				this._Panel = new Panel();
				this._Panel.Dock = DockStyle.Fill;
				this._Panel.Margin = new Padding(0);

				// Set the window title reading it from the resources.
				this.Caption = Resources.ObjectsToolWindowTitle;

				this.BitmapResourceID = 301;
				this.BitmapIndex = 0;

				// If the package is not ready yet, setup waits for the static OnInitialized event.
				if (DeleakerVSPackage.Initialized)
					Init();
				else
					DeleakerVSPackage.OnInitialized += DeleakerVSPackage_OnInitialized;
            }
        }

		private void DeleakerVSPackage_OnInitialized(object sender, EventArgs e)
        {
			DeleakerVSPackage.OnInitialized -= DeleakerVSPackage_OnInitialized;
			this.Init();
		}

        private void Init()
        {
            // Guards against adding a second DeleakerControl if Init is reached twice.
            if (this._Initialized)
                return;

            string registeredUserName;
            if (Api.DeleakerSDK_GetRegisteredUserName(out registeredUserName))
                this.Caption += " - Registered to: " + registeredUserName;

            // Needs DeleakerVSPackage._Package, which the package constructor sets.
            this._deleakerControl = new DeleakerControl(DeleakerVSPackage._Package.DeleakerControlHost, true);
            this._deleakerControl.Dock = DockStyle.Fill;
			this._deleakerControl.Margin = new Padding(0);

            this._Panel.Controls.Add(this._deleakerControl);

            this._Initialized = true;
        }

		/// <summary>
		/// This property returns the handle to the user control that should
		/// be hosted in the Tool Window.
		/// </summary>
		override public IWin32Window Window
		{
			get { return this._Panel; }
		}

        #region Automation

        /// <summary>
        /// DeleakerControl is null until Init has run, so calling this earlier throws a
        /// NullReferenceException.
        /// </summary>
        public void StartMakingSnapshot()
        {
            this._deleakerControl.StartMakingSnapshot(null, -1, -1);
        }
        #endregion

    }
    #endregion
}
