/*
 * Lists the modules of a snapshot in a sortable details view, with a context menu for symbol load
 * information, symbol settings, hiding leaks from a module and copying rows. Initialize must run
 * first: it stores the DeleakerControl that the menu handlers use and subscribes to host property
 * changes. UpdateModuleList refills the list with one ModuleItem per module. Selection changes and
 * changes to the host's ExcludedModules property refresh the menu items' text, enabled state and
 * check mark.
 */
using System;
using System.Windows.Forms;
using LanriTo.SnapshotDb;
using DeleakerSDK;

namespace LanriTo.UI
{
    public partial class ModulesControl : UserControl, IHostedByDeleakerControl
    {
        private DeleakerControl _deleakerControl;
        private IDeSnapshot _snapshot;

        public ModulesControl()
        {
            InitializeComponent();
        }

        public void Initialize(DeleakerControl deleakerControl)
        {
            this._deleakerControl = deleakerControl;
            // The handler keeps the hide-leaks check mark in step when the exclusion list changes
            // elsewhere.
            this._deleakerControl.Host.PropertyChanged += Host_PropertyChanged;
            this.menuItemModuleCopy.Image = Resources.CopyImage;
            this.menuItemModuleCopyAll.Image = Resources.CopyAllImage;
            // The list starts sorted by module name; the two Update calls set the menu for an
            // empty selection.
            this.listViewModules.SortListView(this.columnHeaderModulesModuleName.Index);
            this.UpdateMenuItemModuleSymbolLoadInformation();
            this.UpdateMenuItemModuleAddToExceptionList();
        }

        private void Host_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if ("ExcludedModules" == e.PropertyName)
            {
                UpdateMenuItemModuleAddToExceptionList();
            }
        }

        private void listViewModules_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            this.listViewModules.SortListView(e.Column);
        }

        private void listViewModules_DoubleClick(object sender, EventArgs e)
        {
            OnItemModuleSymbolLoadInformation();
        }

        private void listViewModules_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            UpdateMenuItemModuleSymbolLoadInformation();
            UpdateMenuItemModuleAddToExceptionList();
        }

        public void UpdateModuleList(IDeSnapshot snapshot)
        {
            // The list is cleared first, so a null snapshot leaves it empty and stores null as the
            // current snapshot.
            this.listViewModules.Items.Clear();
            this._snapshot = snapshot;
            if (null == this._snapshot)
            {
                return;
            }
            // The wrapper is told how to close, step and reset the native enumerator; Next is
            // asked for one module at a time, and the using block disposes the wrapper once the
            // loop ends.
            using (var enumerator = new DeEnumXXXWrapper<IDeEnumModules, IDeModule>(
                    this._snapshot.ModuleCollection.Enum()
                    , enumeratorInstance => enumeratorInstance.Close()
                    , (IDeEnumModules enumModules, out IDeModule obj, out uint fetched) => enumModules.Next(1, out obj, out fetched)
                    , enumeratorInstance => enumeratorInstance.Reset()
                ))
            {
                foreach (IDeModule module in enumerator)
                {
                    this.listViewModules.Items.Add(new ModuleItem(this, this.listViewModules, module));
                }
            }
        }

        private void CopySelectedModuleEntries()
        {
            this.listViewModules.CopySelectedItems();
        }

        private void CopyAllModuleEntries()
        {
            this.listViewModules.CopyAllEntries();
        }

        private void OnItemModuleSymbolLoadInformation()
        {
            // Does nothing without a selection; when several rows are selected, only the first
            // selected one is shown.
            if (0 == this.listViewModules.SelectedIndices.Count)
            {
                return;
            }
            ModuleItem item = (ModuleItem)this.listViewModules.Items[this.listViewModules.SelectedIndices[0]];
            SymbolLoadInformationForm form = new SymbolLoadInformationForm(this._deleakerControl.Host, item.Module.SymbolLoadInformation);
            // The dialog is modal, so it is disposed right after the user closes it.
            form.ShowDialog();
            form.Dispose();
        }
        private void menuItemModuleSymbolLoadInformation_Click(object sender, EventArgs e)
        {
            OnItemModuleSymbolLoadInformation();
        }

        private void menuItemModuleSymbolSettings_Click(object sender, EventArgs e)
        {
            this._deleakerControl.Host.ShowSymbolsPage();
        }


        private void menuItemModuleAddToExceptionList_Click(object sender, EventArgs e)
        {
            this._deleakerControl.OnMenuItemAddModuleToExceptionList_Click(this.listViewModules, this.menuItemModuleAddToExceptionList);
        }

        private void menuItemModuleCopy_Click(object sender, EventArgs e)
        {
            this.CopySelectedModuleEntries();
        }

        private void menuItemModuleCopyAll_Click(object sender, EventArgs e)
        {
            this.CopyAllModuleEntries();
        }

        private void UpdateMenuItemModuleSymbolLoadInformation()
        {
            // Enabled only with a selection; the label names the first selected module or falls
            // back to a generic text.
            this.menuItemModuleSymbolLoadInformation.Enabled = this.listViewModules.SelectedIndices.Count > 0;
            if (this.listViewModules.SelectedIndices.Count > 0)
            {
                ModuleItem item = (ModuleItem)this.listViewModules.Items[this.listViewModules.SelectedIndices[0]];
                this.menuItemModuleSymbolLoadInformation.Text = string.Format(Resources.SymbolLoadInformationMenuItemTextTemplate, item.Module.ModuleName);
            }
            else
            {
                this.menuItemModuleSymbolLoadInformation.Text = Resources.NoSymbolLoadInformationMenuItemTextTemplate;
            }
        }

        private void UpdateMenuItemModuleAddToExceptionList()
        {
            this.menuItemModuleAddToExceptionList.Enabled = this.listViewModules.SelectedIndices.Count > 0;
            if (this.listViewModules.SelectedIndices.Count > 0)
            {
                ModuleItem item = (ModuleItem)this.listViewModules.Items[this.listViewModules.SelectedIndices[0]];
                // Checked when any excluded entry matches the module's name or full path, ignoring
                // case, so an entry foo.dll also marks a module named Foo.dll.
                this.menuItemModuleAddToExceptionList.Checked = Array.Exists(this._deleakerControl.Host.GetProperty<string[]>("Exceptions", "ExcludedModules"), s => 0 == string.Compare(s, item.Module.ModuleName, ignoreCase: true) || 0 == string.Compare(s, item.Module.ModulePath, ignoreCase: true));
                this.menuItemModuleAddToExceptionList.Text = string.Format(Resources.HideLeaksFromModuleTemplate, item.Module.ModuleName);
            }
            else
            {
                this.menuItemModuleAddToExceptionList.Text = Resources.HideLeaksFromModule;
            }
        }
    }

    /// <summary>
    /// One list row for a module; it keeps the module so menu handlers can read its symbol
    /// information and name.
    /// </summary>
    class ModuleItem : ListViewItem, IListViewItemWithModuleName
    {
        private IDeModule _module;
        public IDeModule Module { get { return this._module; } }

        public ModuleItem(ModulesControl modulesControl, ListView listView, IDeModule module)
        {
            this._module = module;
            // One empty subitem per column is added first so the indexed writes below have slots
            // to fill. Each value is placed by its header's Index, which stays fixed even when the
            // user reorders columns.
            for (int index = 0; index < listView.Columns.Count; index++)
            {
                this.SubItems.Add("");
            }
            this.SubItems[modulesControl.columnHeaderModulesModuleName.Index].Text = _module.ModuleName;
            this.SubItems[modulesControl.columnHeaderModulesModulePath.Index].Text = _module.ModulePath;
            this.SubItems[modulesControl.columnHeaderModulesSymbolStatus.Index].Text = SymTypeHelper.SymTypeToString(_module.SymbolStatus);
            this.SubItems[modulesControl.columnHeaderModulesSymbolName.Index].Text = _module.SymbolFilePath;
        }

        public override string ToString()
        {
            return ListViewExtensions.ListViewItemToString(this);
        }

        public string GetModuleName()
        {
            return this._module.ModuleName;
        }
    }
    
}
