using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DeleakerSDK;
using LanriTo.Automation;
using LanriTo.SnapshotDb;
using LanriTo.UI;

namespace LanriTo
{
    /// <summary>
    /// The hub of the UI: the snapshots of the host's database above the Leaks, .NET Objects,
    /// Modules and Log views. Picking a snapshot shows it in every view.
    /// </summary>
    public class DeleakerControl : UserControl, IDeSnapshotMakingCallback, IInternalDeleakerControl, IDeleakerControl
    {
        private DeleakerControlHost _host;
        private bool _registrationServiceStarted;
        /// <summary>
        /// Kept in the same order as comboBoxSnapshots.Items, so a combo index is an index into
        /// this list.
        /// </summary>
        private List<Snapshot> _snapshots = new List<Snapshot>();

        private ToolStrip toolStripSnapshots;
        private ToolStripButton buttonTakeSnapshot;
        private ToolStripComboBox comboBoxSnapshots;
        private ToolStripButton buttonRemoveSnapshots;
        private Label labelExtensionLoadedAfterDebuggingStarted;
        private TabControl tabControlViews;
        private SplitContainer splitContainerLeaks;
        private AllocationsControl allocationsControl;
        private StackControl stackControl;
        private ClrAllocationsControl clrAllocationsControl;
        private ModulesControl modulesControl;
        private LogControl logControl;

        public DeleakerControlHost Host { get { return _host; } }

        /// <summary>
        /// Null while the host gives no theme.
        /// </summary>
        public ApplyTheme ApplyTheme { get; private set; }

        /// <summary>
        /// With startRegistrationService the host's licence is read at once, so GetLicenseStatus
        /// can answer.
        /// </summary>
        public DeleakerControl(DeleakerControlHost host, bool startRegistrationService)
        {
            _host = host;
            InitializeComponent();
            // After InitializeComponent, because Apply walks the controls; a null provider leaves
            // the default colours.
            IThemeProvider themeProvider = _host.GetThemeProvider();
            if (themeProvider != null)
                ApplyTheme = new ApplyTheme(this, themeProvider);

            // The Leaks view selects into the Stack view, so it must know it before Initialize.
            allocationsControl.StackControl = stackControl;
            foreach (IHostedByDeleakerControl view in new IHostedByDeleakerControl[] { stackControl, allocationsControl, clrAllocationsControl, modulesControl, logControl })
                view.Initialize(this);
            // After Initialize, so the controls the views create there are themed too.
            if (ApplyTheme != null)
                ApplyTheme.Apply();

            // Unhooked in Dispose, so the host stops calling into a disposed control.
            _host.OnMakeSnapshot += Host_OnMakeSnapshot;
            if (startRegistrationService)
            {
                _host.StartRegistrationService();
                // Remembered so Dispose stops the service only when this control started it.
                _registrationServiceStarted = true;
            }
            // -1 asks for no pick, so the views start empty until a snapshot is chosen.
            UpdateSnapshotList(-1);
        }

        /// <summary>
        /// The host raises OnMakeSnapshot, which Host_OnMakeSnapshot answers; null and -1 mean an
        /// unnamed snapshot of every process and thread.
        /// </summary>
        public void StartMakingSnapshot(string name, int pid, int tid)
        {
            _host.MakeSnapshot(name, pid, tid);
        }

        public string GetLicenseStatus()
        {
            License license = _host.GetLicenseInformation();
            // A null licence counts as unregistered.
            return (license != null && license._registered) ? "Registered" : "Unregistered";
        }

        public void ShowSourceCode(string file, int line)
        {
            _host.ShowSourceCode(file, line);
        }

        /// <summary>
        /// The menu item was checked when the selected item's module is already excluded, so a
        /// checked item takes the module out of the list and an unchecked one adds it.
        /// </summary>
        public void OnMenuItemAddModuleToExceptionList_Click(ListView listView, ToolStripMenuItem menuItem)
        {
            // Only the first selected item is used; with none selected nothing changes.
            if (0 == listView.SelectedIndices.Count)
                return;
            // Every item of the list must implement IListViewItemWithModuleName, or this cast
            // throws InvalidCastException.
            string moduleName = ((IListViewItemWithModuleName)listView.Items[listView.SelectedIndices[0]]).GetModuleName();
            // The property must be an array, even an empty one; a null one makes the List
            // constructor throw.
            List<string> excludedModules = new List<string>(_host.GetProperty<string[]>("Exceptions", "ExcludedModules"));
            if (menuItem.Checked)
            {
                // Case-insensitive, and every match is removed, not just the first.
                excludedModules.RemoveAll(s => 0 == string.Compare(s, moduleName, ignoreCase: true));
                _host.SetProperty("Exceptions", "ExcludedModules", excludedModules.ToArray());
            }
            else
            {
                excludedModules.Add(moduleName);
                _host.SetProperty("Exceptions", "ExcludedModules", excludedModules.ToArray());
                // Adding a module also switches the list on; removing one leaves the switch as it
                // is.
                _host.SetProperty("Exceptions", "EnableExcludedModules", true);
            }
        }

        public void ShowExtensionLoadedAfterDebuggingStarted(bool show)
        {
            labelExtensionLoadedAfterDebuggingStarted.Visible = show;
        }

        public IInternalDeleakerControl GetIDeleakerControl()
        {
            return this;
        }

        #region IDeleakerControl

        public object get_Property(string page, string name)
        {
            return _host.GetProperty<object>(page, name);
        }

        public void put_Property(string page, string name, object value)
        {
            _host.SetProperty(page, name, value);
        }

        public long MakeSnapshot()
        {
            // Unlike the Take Snapshot button, this returns the new snapshot's id to the client.
            return _host.MakeSnapshot(null, -1, -1);
        }

        public void RemoveSnapshots()
        {
            IDeSnapshotDatabase database;
            // Only the snapshots read at the last refresh are removed; any added to the database
            // since then stay.
            Api.DeleakerSDK_OpenSnapshotDatabase(_host.GetSnapshotDbPath(), out database);
            foreach (Snapshot snapshot in _snapshots)
                database.SnapshotCollection.Find(snapshot.Id).Remove();
            // Re-reads the database; -1 picks nothing, so the views are emptied.
            UpdateSnapshotList(-1);
        }

        public bool IsSnapshotAvailable()
        {
            return _snapshots.Count > 0;
        }

        public IAllocationsControl get_AllocationsControl()
        {
            return (IAllocationsControl)allocationsControl.ComWrapper;
        }

        public IClrObjectsControl get_ClrObjectsControl()
        {
            return clrAllocationsControl.ClrClassesControl.ComWrapper;
        }

        #endregion

        /// <summary>
        /// May run on any thread; the list is refreshed on the control's thread and the new
        /// snapshot picked.
        /// </summary>
        private void Host_OnMakeSnapshot(object sender, MakeSnapshotEventArgs e)
        {
            long snapshotId;
            // This control is the callback, so OnInfo and OnStep write to the Log view while the
            // snapshot is made.
            Api.DeleakerSDK_MakeSnapshot(_host.GetSnapshotDbPath(), e.Name, e.Pid, e.Tid, this, out snapshotId);
            // Tells the raiser of the event where the new snapshot lives.
            e.SnapshotData = new SnapshotData(_host.GetSnapshotDbPath(), snapshotId);
            // Synchronous, so the new snapshot is listed and picked before the handler returns to
            // the host.
            this.SafeInvoke(() => UpdateSnapshotList(snapshotId), InvokeType.Synchronous);
        }

        /// <summary>
        /// Lists the snapshots not removed and picks the one with snapshotIdToPick; with none
        /// picked, the views are emptied.
        /// </summary>
        private void UpdateSnapshotList(long snapshotIdToPick)
        {
            // Both lists are rebuilt together so that their indices stay aligned.
            _snapshots.Clear();
            comboBoxSnapshots.Items.Clear();
            foreach (Snapshot snapshot in new SnapshotReader(_host.GetSnapshotDbPath()))
            {
                _snapshots.Add(snapshot);
                comboBoxSnapshots.Items.Add(snapshot.ReadableName);
            }
            int index = _snapshots.FindIndex(s => s.Id == snapshotIdToPick);
            // With no match the views are emptied here, because setting SelectedIndex to -1 below
            // picks nothing.
            if (index < 0)
                PickSnapshot(null);
            // For a match this raises SelectedIndexChanged, which picks the snapshot; clearing the
            // items reset the selection, so the event fires even when the index is the same as
            // before.
            comboBoxSnapshots.SelectedIndex = index;
            buttonRemoveSnapshots.Enabled = _snapshots.Count > 0;
        }

        private void PickSnapshot(Snapshot snapshot)
        {
            // A null snapshot empties every view.
            IDeSnapshot deSnapshot = null;
            if (snapshot != null)
            {
                IDeSnapshotDatabase database;
                Api.DeleakerSDK_OpenSnapshotDatabase(snapshot.SnapshotDbPath, out database);
                deSnapshot = database.SnapshotCollection.Find(snapshot.Id);
            }
            allocationsControl.UpdateAllocationView(deSnapshot);
            modulesControl.UpdateModuleList(deSnapshot);
            // The .NET view takes the Snapshot itself rather than the engine's object.
            clrAllocationsControl.UpdateView(snapshot);
        }

        private void comboBoxSnapshots_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 comes from clearing or emptying the list, and UpdateSnapshotList has already
            // dealt with the views.
            if (comboBoxSnapshots.SelectedIndex >= 0)
                PickSnapshot(_snapshots[comboBoxSnapshots.SelectedIndex]);
        }

        private void buttonTakeSnapshot_Click(object sender, EventArgs e)
        {
            // The id is dropped; the new snapshot is picked through Host_OnMakeSnapshot.
            StartMakingSnapshot(null, -1, -1);
        }

        private void buttonRemoveSnapshots_Click(object sender, EventArgs e)
        {
            RemoveSnapshots();
        }

        #region IDeSnapshotMakingCallback

        /// <summary>
        /// Long operations, control handles and progress are not shown; only info messages and
        /// steps reach the Log view.
        /// </summary>
        void IDeSnapshotMakingCallback.OnContinueLongOperation(DeEnumLongOperation longOperation)
        {
        }

        void IDeSnapshotMakingCallback.OnControlAvailable(IDeSnapshotMakingControl pControl)
        {
        }

        void IDeSnapshotMakingCallback.OnInfo(string strMessage)
        {
            // Runs during DeleakerSDK_MakeSnapshot, on the thread that made that call.
            logControl.OnMessage(DeEnumLogLevel.LL_INFO, strMessage);
        }

        void IDeSnapshotMakingCallback.OnProgress(int nCurrent, int nTotal)
        {
        }

        void IDeSnapshotMakingCallback.OnStep(DeSnapshotMakingStep step)
        {
            logControl.OnMessage(DeEnumLogLevel.LL_INFO, step.ToString());
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooked first, so a snapshot finishing during teardown does not reach disposed
                // views.
                _host.OnMakeSnapshot -= Host_OnMakeSnapshot;
                if (_registrationServiceStarted)
                    _host.StopRegistrationService();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order in which controls are added matters for docking: the tool strip, added last,
        /// takes the top first, the notice sits below it, and the tabs fill the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStripSnapshots = new ToolStrip();
            this.buttonTakeSnapshot = new ToolStripButton();
            this.comboBoxSnapshots = new ToolStripComboBox();
            this.buttonRemoveSnapshots = new ToolStripButton();
            this.labelExtensionLoadedAfterDebuggingStarted = new Label();
            this.tabControlViews = new TabControl();
            this.splitContainerLeaks = new SplitContainer();
            this.allocationsControl = new AllocationsControl();
            this.stackControl = new StackControl();
            this.clrAllocationsControl = new ClrAllocationsControl();
            this.modulesControl = new ModulesControl();
            this.logControl = new LogControl();
            this.SuspendLayout();

            this.buttonTakeSnapshot.Name = "buttonTakeSnapshot";
            this.buttonTakeSnapshot.Text = "Take Snapshot";
            this.buttonTakeSnapshot.Image = Resources.SaveSnapshotImage;
            this.buttonTakeSnapshot.Click += new EventHandler(this.buttonTakeSnapshot_Click);
            this.comboBoxSnapshots.Name = "comboBoxSnapshots";
            this.comboBoxSnapshots.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSnapshots.Size = new Size(250, 23);
            this.comboBoxSnapshots.SelectedIndexChanged += new EventHandler(this.comboBoxSnapshots_SelectedIndexChanged);
            this.buttonRemoveSnapshots.Name = "buttonRemoveSnapshots";
            this.buttonRemoveSnapshots.Text = "Remove Snapshots";
            this.buttonRemoveSnapshots.Image = Resources.RemoveSnapshot;
            this.buttonRemoveSnapshots.Click += new EventHandler(this.buttonRemoveSnapshots_Click);
            this.toolStripSnapshots.Name = "toolStripSnapshots";
            this.toolStripSnapshots.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripSnapshots.Items.AddRange(new ToolStripItem[] { this.buttonTakeSnapshot, new ToolStripLabel("Snapshot:"), this.comboBoxSnapshots, this.buttonRemoveSnapshots });

            this.labelExtensionLoadedAfterDebuggingStarted.Dock = DockStyle.Top;
            this.labelExtensionLoadedAfterDebuggingStarted.AutoSize = false;
            this.labelExtensionLoadedAfterDebuggingStarted.Height = 24;
            this.labelExtensionLoadedAfterDebuggingStarted.TextAlign = ContentAlignment.MiddleLeft;
            this.labelExtensionLoadedAfterDebuggingStarted.BackColor = SystemColors.Info;
            this.labelExtensionLoadedAfterDebuggingStarted.ForeColor = SystemColors.InfoText;
            this.labelExtensionLoadedAfterDebuggingStarted.Text = "Deleaker was loaded after debugging had started: restart debugging to find leaks.";
            this.labelExtensionLoadedAfterDebuggingStarted.Visible = false;

            this.allocationsControl.Name = "allocationsControl";
            this.allocationsControl.Dock = DockStyle.Fill;
            this.stackControl.Name = "stackControl";
            this.stackControl.Dock = DockStyle.Fill;
            this.splitContainerLeaks.Dock = DockStyle.Fill;
            this.splitContainerLeaks.Orientation = Orientation.Horizontal;
            this.splitContainerLeaks.Panel1.Controls.Add(this.allocationsControl);
            this.splitContainerLeaks.Panel2.Controls.Add(this.stackControl);
            this.clrAllocationsControl.Name = "clrAllocationsControl";
            this.clrAllocationsControl.Dock = DockStyle.Fill;
            this.modulesControl.Name = "modulesControl";
            this.modulesControl.Dock = DockStyle.Fill;
            this.logControl.Name = "logControl";
            this.logControl.Dock = DockStyle.Fill;

            this.tabControlViews.Dock = DockStyle.Fill;
            AddView("Leaks", this.splitContainerLeaks);
            AddView(".NET Objects", this.clrAllocationsControl);
            AddView("Modules", this.modulesControl);
            AddView("Log", this.logControl);

            this.Controls.Add(this.tabControlViews);
            this.Controls.Add(this.labelExtensionLoadedAfterDebuggingStarted);
            this.Controls.Add(this.toolStripSnapshots);
            this.Name = "DeleakerControl";
            this.Size = new Size(900, 560);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void AddView(string text, Control view)
        {
            TabPage page = new TabPage(text);
            page.Controls.Add(view);
            this.tabControlViews.TabPages.Add(page);
        }
    }
}
