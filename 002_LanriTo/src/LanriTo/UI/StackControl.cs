/*
 * Shows the stack trace of one allocation group as rows in a list view, and offers actions on the
 * selected row: jump to source, copy rows, view symbol load information, and add or remove the
 * function in the host's "FunctionsToSkip" exception list. All settings are read from and written
 * to the host owned by the DeleakerControl passed to Initialize, so Initialize must run before any
 * stack is shown or any action is clicked. The "ShowFullStack" setting is shared by a toolbar
 * checkbox and a context-menu item. Host_PropertyChanged keeps both in sync, and a change rebuilds
 * the list through UpdateStack, which keeps the selected entry by Id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LanriTo.SnapshotDb;
using DeleakerSDK;

namespace LanriTo.UI
{
    public partial class StackControl : UserControl, IHostedByDeleakerControl
    {
        /// <summary>
        /// Set only by Initialize; every host access below goes through it.
        /// </summary>
        DeleakerControl _deleakerControl = null;
        /// <summary>
        /// Remembers the last group passed to ShowStack, so the parameterless ShowStack can rebuild
        /// the list after the full-stack setting changes.
        /// </summary>
        IDeAllocationGroup _allocationGroup = null;
        CheckBox  _checkBoxShowFullStack = new CheckBox();
        ToolTip _toolTipShowFullStack = new ToolTip();

        public StackControl()
        {
            InitializeComponent();

            // A width of -2 makes the last column, "Source File", stretch over the remaining width
            // of the list view.
            listViewStack.Columns[listViewStack.Columns.Count - 1].Width = -2;

            buttonCopyStack.Image = Resources.CopyAllImage;
            buttonCopySelectedStackEntries.Image = Resources.CopyImage;

            buttonGoToSourceCode.Image = Resources.GoToSourceCodeImage;

            menuItemStackCopy.Image = Resources.CopyImage;
            menuItemStackCopyAll.Image = Resources.CopyAllImage;
            menuItemStackShowSourceCode.Image = Resources.GoToSourceCodeImage;

            _checkBoxShowFullStack.Text = "Show Full Stack";
            _checkBoxShowFullStack.BackColor = System.Drawing.Color.Transparent;
            _checkBoxShowFullStack.FlatStyle = FlatStyle.Standard;
            _checkBoxShowFullStack.Font = StackToolbar.Font;
            // A CheckBox is a Control, not a ToolStripItem, so it is wrapped in a
            // ToolStripControlHost; inserting at Count appends it after the last separator.
            StackToolbar.Items.Insert(StackToolbar.Items.Count, new ToolStripControlHost(_checkBoxShowFullStack));
            _checkBoxShowFullStack.CheckedChanged += new EventHandler(CheckBoxShowFullStack_CheckedChanged);

            // Delays are in milliseconds: the tip appears after 1 s, stays 5 s, and takes 0.5 s to
            // reappear. ShowAlways shows it even when the form is inactive.
            _toolTipShowFullStack.AutoPopDelay = 5000;
            _toolTipShowFullStack.InitialDelay = 1000;
            _toolTipShowFullStack.ReshowDelay = 500;
            _toolTipShowFullStack.ShowAlways = true;
            _toolTipShowFullStack.SetToolTip(_checkBoxShowFullStack, "Show all stack entries");

            // The list is still empty here, so these calls disable the source-code controls, set
            // the "no information" symbol text and hide both exception-list items, all without
            // touching the host.
            UpdateStackSourceCodeControlsAvailability();
            UpdateMenuItemStackSymbolLoadInformation();
            UpdateMenuItemStackAddToExceptionList();
        }

        public void Initialize(DeleakerControl deleakerControl)
        {
            _deleakerControl = deleakerControl;
            menuItemShowFullStack.Checked = deleakerControl.Host.GetProperty<bool>("Settings", "ShowFullStack");

            // Subscribing makes setting changes made elsewhere reach this control through
            // Host_PropertyChanged.
            deleakerControl.Host.PropertyChanged += new PropertyChangedEventHandler(Host_PropertyChanged);
            // If the setting is true, this raises CheckedChanged, which writes the same value back
            // and calls UpdateStack. No group is stored yet, so ShowStack returns early.
            _checkBoxShowFullStack.Checked = deleakerControl.Host.GetProperty<bool>("Settings", "ShowFullStack");
        }

        public void Update(IDeAllocationGroup allocationGroup)
        {
            // A null group clears the rows and hides the exception items, but leaves
            // _allocationGroup as it was.
            if (allocationGroup == null)
            {
                listViewStack.Items.Clear();
                UpdateMenuItemStackAddToExceptionList();
            }
            else
            {
                ShowStack(allocationGroup);
            }
        }

        void Host_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ShowFullStack":
                    {
                        // Both controls re-read the stored value rather than toggling, so they
                        // match the host no matter which control made the change.
                        _checkBoxShowFullStack.Checked = _deleakerControl.Host.GetProperty<bool>("Settings", "ShowFullStack");
                        menuItemShowFullStack.Checked = _deleakerControl.Host.GetProperty<bool>("Settings", "ShowFullStack");
                    }
                    break;
                case "FunctionsToSkip":
                    {
                        // The exception list changed, so the check marks on the two exception
                        // items must be recomputed.
                        UpdateMenuItemStackAddToExceptionList();
                    }
                    break;
            }
        }

        /// <summary>
        /// Only these two controls follow the selection directly; the exception items are refreshed
        /// when the context menu opens.
        /// </summary>
        private void listViewStack_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            UpdateStackSourceCodeControlsAvailability();
            UpdateMenuItemStackSymbolLoadInformation();
        }

        private void UpdateStackSourceCodeControlsAvailability()
        {
            bool available = IsCurrentStackEntrySourceCodeAvailable();
            menuItemStackShowSourceCode.Enabled = available;
            buttonGoToSourceCode.Enabled = available;
        }

        private void UpdateMenuItemStackSymbolLoadInformation()
        {
            // Defaults are set first, so any path without a selected entry that has a module name
            // leaves the item disabled with the "no information" text.
            menuItemStackSymbolLoadInformation.Enabled = false;
            menuItemStackSymbolLoadInformation.Text = Resources.NoSymbolLoadInformationMenuItemTextTemplate;

            if (listViewStack.SelectedIndices.Count > 0)
            {
                // Only the first selected row is used, even when several rows are selected.
                StackEntryItem item = (StackEntryItem)listViewStack.Items[listViewStack.SelectedIndices[0]];
                if (item.StackEntry.ModuleName.Length > 0)
                {
                    menuItemStackSymbolLoadInformation.Text = String.Format(Resources.SymbolLoadInformationMenuItemTextTemplate, item.StackEntry.ModuleName);
                    menuItemStackSymbolLoadInformation.Enabled = true;
                }
            }
        }

        private bool IsCurrentStackEntrySourceCodeAvailable()
        {
            if (listViewStack.SelectedItems.Count > 0)
            {
                // The 'as' cast guards against rows that are not StackEntryItem; those, and
                // entries with an empty FileName, report no source.
                StackEntryItem item = listViewStack.SelectedItems[0] as StackEntryItem;
                if (item != null)
                {
                    if (item.StackEntry.FileName.Length > 0)
                        return true;
                }
            }
            return false;
        }

        private void listViewStack_DoubleClick(object sender, EventArgs e)
        {
            ShowCurrentStackEntrySourceCode();
        }

        private void ShowCurrentStackEntrySourceCode()
        {
            if (listViewStack.SelectedItems.Count > 0)
            {
                // Does nothing when nothing is selected; otherwise opens the first selected
                // entry's file at its line.
                if (listViewStack.SelectedItems[0] is StackEntryItem item)
                    _deleakerControl.ShowSourceCode(item.StackEntry.FileName, item.StackEntry.Line);
            }
        }

        public void ShowStack()
        {
            // Nothing has been shown yet, so there is nothing to rebuild.
            if (_allocationGroup == null)
                return;
            ShowStack(_allocationGroup);
        }

        public void ShowStack(IDeAllocationGroup allocationGroup)
        {
            // The group is stored before the null check, so ShowStack(null) also forgets the
            // previous group.
            _allocationGroup = allocationGroup;
            listViewStack.Items.Clear();

            if (allocationGroup == null)
                return;

            // The enumeration depends on the user source files and the current ShowFullStack
            // value, which is why a change to that setting needs a rebuild.
            List<string> userSourceFiles = _deleakerControl.Host.GetUserSourceFiles();

            // The three lambdas give the wrapper its close, fetch-one-entry and reset operations.
            // The using block ends the wrapper's lifetime once all rows are added.
            using (DeEnumXXXWrapper<IDeEnumStackEntries, IDeStackEntry> stackEntries = new DeEnumXXXWrapper<IDeEnumStackEntries, IDeStackEntry>(
                allocationGroup.StackTrace.Enum(userSourceFiles.ToArray(), _deleakerControl.Host.GetProperty<bool>("Settings", "ShowFullStack")),
                (IDeEnumStackEntries x) => { x.Close(); },
                (IDeEnumStackEntries x, out IDeStackEntry obj, out uint fetched) => { x.Next(1, out obj, out fetched); },
                (IDeEnumStackEntries x) => { x.Reset(); }))
            {
                // The typed foreach casts each IDeStackEntry to IDeStackEntry2; an entry that
                // doesn't implement it throws InvalidCastException.
                foreach (IDeStackEntry2 stackEntry in stackEntries)
                {
                    License licenseInformation = _deleakerControl.Host.GetLicenseInformation();
                    // Counts as licensed only when license information exists and _registered is
                    // true.
                    bool isLicensed = licenseInformation != null && licenseInformation._registered == true;
                    ListViewItem item = listViewStack.Items.Add(new StackEntryItem(this, listViewStack, isLicensed, _allocationGroup, stackEntry));
                    // The caller entry is selected and scrolled into view. Selecting rows here
                    // raises ItemSelectionChanged, which refreshes the source and symbol controls.
                    if (stackEntry.IsCaller)
                    {
                        item.Selected = true;
                        listViewStack.EnsureVisible(item.Index);
                    }

                    // Entries without source code are drawn in gray text.
                    if (!stackEntry.SourceCodeAvailable)
                        item.ForeColor = SystemColors.GrayText;
                }
            }

            UpdateMenuItemStackAddToExceptionList();
        }

        private void menuItemShowFullStack_Click(object sender, EventArgs e)
        {
            // The menu item does not toggle itself when clicked, so the new value is the inverse
            // of its current check. The check mark then follows through Host_PropertyChanged.
            _deleakerControl.Host.SetProperty("Settings", "ShowFullStack", !menuItemShowFullStack.Checked);
            UpdateStack();
        }

        private void CheckBoxShowFullStack_CheckedChanged(object sender, EventArgs e)
        {
            _deleakerControl.Host.SetProperty("Settings", "ShowFullStack", _checkBoxShowFullStack.Checked);
            UpdateStack();
        }

        private void UpdateStack()
        {
            // Keeps the selection across a rebuild. For example, if the entry with Id 42 is
            // selected and the full stack is switched on, the loop finds Id 42 in the new rows and
            // reselects it. If that Id is gone, the caller selection made by ShowStack stays.
            bool foundSelection = false;
            long? currentStackEntryID = -1;
            if (listViewStack.SelectedItems.Count > 0)
            {
                // The direct cast relies on ShowStack adding only StackEntryItem rows.
                currentStackEntryID = ((StackEntryItem)listViewStack.SelectedItems[0]).StackEntry.Id;
                foundSelection = true;
            }

            ShowStack();

            if (foundSelection)
            {
                for (int i = 0; i < listViewStack.Items.Count; i++)
                {
                    if (((StackEntryItem)listViewStack.Items[i]).StackEntry.Id == currentStackEntryID)
                    {
                        listViewStack.EnsureVisible(i);
                        // Clearing first replaces the caller selection made by ShowStack, so only
                        // the restored entry stays selected.
                        listViewStack.SelectedIndices.Clear();
                        listViewStack.Items[i].Selected = true;
                        break;
                    }
                }
            }
        }

        private void buttonGoToSourceCode_Click(object sender, EventArgs e)
        {
            ShowCurrentStackEntrySourceCode();
        }

        private void buttonCopyStack_Click(object sender, EventArgs e)
        {
            CopyAllStackEntries();
        }

        private void menuItemStackCopy_Click(object sender, EventArgs e)
        {
            CopySelectedStackEntries();
        }

        private void menuItemStackCopyAll_Click(object sender, EventArgs e)
        {
            CopyAllStackEntries();
        }

        private void CopySelectedStackEntries()
        {
            listViewStack.CopySelectedItems();
        }

        private void CopyAllStackEntries()
        {
            listViewStack.CopyAllEntries();
        }

        private void listViewStack_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData must equal Enter exactly, so Enter with a modifier such as Shift is ignored.
            if (e.KeyData == Keys.Enter)
                ShowCurrentStackEntrySourceCode();
        }

        private void buttonCopySelectedStackEntries_Click(object sender, EventArgs e)
        {
            CopySelectedStackEntries();
        }

        private void UpdateMenuItemStackAddToExceptionList()
        {
            // All separators are shown before the items are hidden or revealed, and duplicated
            // ones are hidden at the end, so the menu is tidied from the same state every time.
            Utils.ShowAllMenuSeparators(contextMenuStack);
            menuItemStackAddFunctionToExceptionList.Available = false;
            menuItemStackAddFunctionToExceptionList.Enabled = false;
            menuItemStackAddFunctionWithModuleNameToExceptionList.Available = false;
            menuItemStackAddFunctionWithModuleNameToExceptionList.Enabled = false;

            // Both items stay hidden unless the first selected entry has a non-empty function
            // name.
            if (listViewStack.SelectedIndices.Count > 0)
            {
                StackEntryItem StackEntryItem = (StackEntryItem)listViewStack.Items[listViewStack.SelectedIndices[0]];
                if (StackEntryItem.StackEntry.FunctionName.Length > 0)
                {
                    menuItemStackAddFunctionToExceptionList.Enabled = true;
                    menuItemStackAddFunctionToExceptionList.Available = true;
                    // Checked when the list already holds the name, ignoring case; "ALLOC" matches
                    // a row named "Alloc".
                    menuItemStackAddFunctionToExceptionList.Checked = Array.Exists<string>(_deleakerControl.Host.GetProperty<string[]>("Exceptions", "FunctionsToSkip"), 
                        (string s) => { return String.Compare(s, StackEntryItem.StackEntry.FunctionName, true) == 0;});
                    menuItemStackAddFunctionToExceptionList.Text = String.Format(Resources.HideLeaksFromFunctionTemplate, StackEntryItem.StackEntry.FunctionName);
                    // Module-qualified form joined by '!', for example "a.dll!Alloc" for function
                    // Alloc in module a.dll.
                    String FunctionNameWithModuleName = String.Format("{0}!{1}", StackEntryItem.StackEntry.ModuleName, StackEntryItem.StackEntry.FunctionName);
                    menuItemStackAddFunctionWithModuleNameToExceptionList.Enabled = true;
                    menuItemStackAddFunctionWithModuleNameToExceptionList.Available = true;
                    menuItemStackAddFunctionWithModuleNameToExceptionList.Checked = Array.Exists<string>(_deleakerControl.Host.GetProperty<string[]>("Exceptions", "FunctionsToSkip"),
                        (string s) => { return String.Compare(s, FunctionNameWithModuleName, true) == 0; });
                    menuItemStackAddFunctionWithModuleNameToExceptionList.Text = String.Format(Resources.HideLeaksFromFunctionTemplate, FunctionNameWithModuleName);
                }
            }
            Utils.HideDuplicatedSeparators(contextMenuStack);
        }

        private void menuItemStackSymbolLoadInformation_Click(object sender, EventArgs e)
        {
            if (listViewStack.SelectedIndices.Count == 0)
                return;

            StackEntryItem item = (StackEntryItem)listViewStack.Items[listViewStack.SelectedIndices[0]];
            // The dialog opens only when the entry has a module path.
            if (item.StackEntry.ModulePath.Length > 0)
            {
                SymbolLoadInformationForm form = new SymbolLoadInformationForm(_deleakerControl.Host, item.StackEntry.ModuleSymbolLoadInformation);
                form.ShowDialog();
            }
        }

        private void contextMenuStack_Opening(object sender, CancelEventArgs e)
        {
            // Recomputed on every opening because selection changes don't update these items and
            // the exception list may have changed.
            UpdateMenuItemStackAddToExceptionList();
        }

        /// <summary>
        /// Lets both exception-list click handlers share one routine that differs only in which
        /// name string it builds.
        /// </summary>
        public delegate string GetFunctionNameDelegate(IDeStackEntry stackEntry);

        private void menuItemStackAddFunctionToExceptionList_Click(object sender, EventArgs e)
        {
            AddFunctionToExceptionListHandler(sender, (IDeStackEntry x) => { return x.FunctionName; });
        }

        private void menuItemStackAddFunctionWithModuleNameToExceptionList_Click(object sender, EventArgs e)
        {
            AddFunctionToExceptionListHandler(sender, (IDeStackEntry x) => { return String.Format("{0}!{1}", x.ModuleName, x.FunctionName);  });
        }

        private void AddFunctionToExceptionListHandler(object sender, GetFunctionNameDelegate getFunctionName)
        {
            if (listViewStack.SelectedIndices.Count > 0)
            {
                StackEntryItem item = (StackEntryItem)listViewStack.Items[listViewStack.SelectedIndices[0]];
                var functionName = getFunctionName.Invoke(item.StackEntry);
                string[] functionNames = _deleakerControl.Host.GetProperty<string[]>("Exceptions", "FunctionsToSkip");
                // Case-insensitive match on the chosen name, used both to find the name and to
                // remove it.
                Predicate<string> isFunctionName = (string s) => { return String.Compare(s, functionName, true) == 0; };
                bool found = Array.Exists<string>(functionNames, isFunctionName);

                // The click does not toggle Checked, so the check shown before the click decides
                // the action: unchecked adds the name, checked removes it.
                if (!((sender as ToolStripMenuItem).Checked))
                {
                    // The name is added only if no case-insensitive match exists, so the list gets
                    // no duplicates.
                    if (!found)
                    {
                        List<string> FunctionsToSkip = new List<string>();
                        FunctionsToSkip.AddRange(functionNames);
                        FunctionsToSkip.Add(functionName);
                        _deleakerControl.Host.SetProperty("Exceptions", "FunctionsToSkip", FunctionsToSkip.ToArray());

                        // The confirmation dialog appears only when the
                        // "ShowFunctionAddedToExceptionsDialog" setting is true.
                        if (_deleakerControl.Host.GetProperty<bool>("Settings", "ShowFunctionAddedToExceptionsDialog"))
                        {
                            FunctionAddedToExceptionsListDialog dialog = new FunctionAddedToExceptionsListDialog(_deleakerControl.Host);
                            dialog.ShowDialog();
                        }

                        // Adding a name also sets SkipFunctionsToSkip to true; removing one leaves
                        // that setting unchanged.
                        _deleakerControl.Host.SetProperty("Exceptions", "SkipFunctionsToSkip", true);
                    }
                }
                else
                {
                    if (found)
                    {
                        List<string> FunctionsToSkip = new List<string>();
                        FunctionsToSkip.AddRange(functionNames);
                        // Removes every case-insensitive match; a list holding "Alloc" and "ALLOC"
                        // loses both.
                        FunctionsToSkip.RemoveAll(isFunctionName);
                        _deleakerControl.Host.SetProperty("Exceptions", "FunctionsToSkip", FunctionsToSkip.ToArray());
                    }
                }
            }
        }

        private void menuItemStackSymbolsSettings_Click(object sender, EventArgs e)
        {
            _deleakerControl.Host.ShowSymbolsPage();
        }

        private void menuItemStackShowSourceCode_Click(object sender, EventArgs e)
        {
            ShowCurrentStackEntrySourceCode();
        }
    }
}
