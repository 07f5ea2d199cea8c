/*
 * Shows the leak groups of one snapshot in a virtual-mode list view, with module and leak-type
 * combo boxes, filter menus and a column chooser around it. UpdateAllocationView is the entry
 * point for a new snapshot. It rebuilds the engine filter from the combo boxes and the host's
 * "Exceptions" properties, refills the module combo box and sets the virtual list size from the
 * filtered count. Rows are then pulled on demand through FillCache, which asks the snapshot for
 * one sorted, filtered page at a time. Filter menu clicks only write host properties, and
 * Host_PropertyChanged updates checkmarks and reruns UpdateAllocationView. StackControl must be
 * set before Initialize is called, because sorting and view updates call _stackControl.Update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EnvDTE;

using DeleakerSDK;

using LanriTo.Automation;
using LanriTo.SnapshotDb;

namespace LanriTo.UI
{
	public partial class AllocationsControl : UserControl, IHostedByDeleakerControl
	{
		/// <summary>
		/// Backing field for ComWrapper: it is created on the first read and the same wrapper is
		/// returned after that.
		/// </summary>
		private AllocationsControlComWrapper _comWrapper;

		public IAllocationsList ComWrapper
		{
			get
			{
				if(_comWrapper == null)
					{ _comWrapper = new AllocationsControlComWrapper(this); }

				return _comWrapper;
			}
		}

		/// <summary>
		/// Write-only. It must be assigned before Initialize runs, because Initialize sorts the
		/// list and selects combo entries, and both paths call _stackControl.Update.
		/// </summary>
		public StackControl StackControl
		{
			set { this._stackControl = value; }
		}

		/// <summary>
		/// Takes the last entry of SelectedIndices, so with several rows selected the most recently
		/// listed one wins. Reading Items[] in virtual mode goes through RetrieveVirtualItem, so
		/// this may fill the row cache. Returns null when nothing is selected.
		/// </summary>
		private AllocationItem CurrentAllocationItem
		{
			get
			{
				ListView.SelectedIndexCollection selectedIndices = listViewAllocations.SelectedIndices;
				if(selectedIndices.Count > 0)
					{ return listViewAllocations.Items[selectedIndices[selectedIndices.Count - 1]] as AllocationItem; }

				return null;
			}
		}

		/// <summary>
		/// Null when nothing is selected or the selected entry is not a ModuleComboBoxItem;
		/// GetFilter then turns module-path filtering off.
		/// </summary>
		private ModuleComboBoxItem CurrentModuleComboBoxItem
		{
			get
			{
				if(toolStripComboBoxModule.SelectedItem != null
					&& toolStripComboBoxModule.SelectedItem is ModuleComboBoxItem)
					{ return (ModuleComboBoxItem)toolStripComboBoxModule.SelectedItem; }

				return null;
			}
		}

		/// <summary>
		/// Null when the selection is not a LeakTypeComboBoxItem; GetFilter then turns leak-type
		/// filtering off.
		/// </summary>
		private LeakTypeComboBoxItem CurrentLeakTypeComboBoxItem
		{
			get
			{
				if(toolStripComboBoxLeakType.SelectedItem != null
					&& toolStripComboBoxLeakType.SelectedItem is LeakTypeComboBoxItem)
					{ return (LeakTypeComboBoxItem)toolStripComboBoxLeakType.SelectedItem; }

				return null;
			}
		}

		#region Private Fields

		// Store a reference to the deleaker control, in order to get some useful information from it,
		// e.g. exception list.
		private DeleakerControl _deleakerControl;
		/// <summary>
		/// Pane that shows the stack of the selected group; it is given null whenever the selection
		/// is cleared or the view is rebuilt.
		/// </summary>
		private StackControl _stackControl;

		/// <summary>
		/// Snapshot now shown. While it is null, FillCache, UpdateModulesComboBox, export and the
		/// symbol menu do nothing, and the info labels are hidden.
		/// </summary>
		private IDeSnapshot _snapshot;

		/// <summary>
		/// Null until the first SortObjectsListView call; UpdateAllocationView reads its Index, so
		/// Initialize always sets it first.
		/// </summary>
		private ColumnHeader _sortColumn;
		/// <summary>
		/// Cast straight to DeSortOrder when querying the engine, so the list and the XML export
		/// share one order value.
		/// </summary>
		private SortOrder _sortOrder = SortOrder.Descending;

		/// <summary>
		/// Fixed first entry of the module combo box. It is reinserted at index 0 on every refill,
		/// and its LeakCount is set to the sum over all listed modules.
		/// </summary>
		private AllModulesComboBoxItem _allModulesComboBoxItem;

		/// <summary>
		/// Overlay placed inside the list view and shown only when the virtual list is empty.
		/// </summary>
		private Label _labelNoLeaks = new Label();

		/// <summary>
		/// Holds column order, visibility, widths and sort state, and serializes them to the host
		/// setting "AllocationListColumnsInfo".
		/// </summary>
		private ColumnsInfo _columnsInfo;

		/// <summary>
		/// Cleared while code changes the module combo box, so its SelectedIndexChanged handler
		/// does not rebuild the view midway. Only the module handler checks it; the leak-type
		/// handler does not.
		/// </summary>
		private bool _handleComboBoxSelectedIndexChanged = true;

		/// <summary>
		/// First list index held in _itemCache. With start 100 and 256 items the cache covers
		/// indices 100 to 355.
		/// </summary>
		private int _cacheStartIndex = 0;
		/// <summary>
		/// Null means no rows are cached. Every change of sort or filter sets it to null so stale
		/// rows are never returned.
		/// </summary>
		private List<AllocationItem> _itemCache = null;

		/// <summary>
		/// Engine filter used for row pages, the row count, module enumeration and XML export;
		/// UpdateFilter replaces it.
		/// </summary>
		private IDeAllocationGroupFilter _filter;

		/// <summary>
		/// Module path to combo entry, used to restore the previous module selection after a
		/// refill. Add throws on a duplicate path, so each path may appear only once per refill.
		/// </summary>
		private Dictionary<string, ModuleComboBoxItem> _moduleComboBoxItemByModulePath =
			new Dictionary<string, ModuleComboBoxItem>();

		/// <summary>
		/// Hosted in toolStripFilter just before their designer placeholders; the placeholders
		/// themselves stay hidden.
		/// </summary>
		private ImageLabel _labelHiddenAllocationsInfo = new ImageLabel();
		private Label _labelShownAllocationsInfo = new Label();

		#endregion

		/// <summary>
		/// Equals the number of groups that pass _filter, since UpdateAllocationView sets
		/// VirtualListSize from that count.
		/// </summary>
		public int AllocationCount
		{
			get { return listViewAllocations.VirtualListSize; }
		}

		/// <summary>
		/// Only builds the designer controls; nothing works until Initialize is called.
		/// </summary>
		public AllocationsControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Wires the control to the host: registers theming, hosts the info labels, fills the combo
		/// boxes, reads the filter flags, restores columns and sort, and builds the first filter.
		/// </summary>
		public void Initialize(DeleakerControl deleakerControl)
		{
			_deleakerControl = deleakerControl;
			// Every later exception-setting change reaches the list through this subscription.
			_deleakerControl.Host.PropertyChanged += Host_PropertyChanged;

			// ApplyTheme may be absent; when present, the placeholder labels are registered to
			// keep a non-default text colour.
			if(_deleakerControl.ApplyTheme != null)
			{
				_deleakerControl.ApplyTheme.AddControlToForceUseNonDefaultTextColor(
					labelHiddenAllocationsInfoPlaceholder);
				_deleakerControl.ApplyTheme.AddControlToForceUseNonDefaultTextColor(
					labelShownAllocationsInfoPlaceholder);
			}


			#region init statistics controls
			_labelHiddenAllocationsInfo.Visible = false;
			_labelHiddenAllocationsInfo.TextAlign = ContentAlignment.MiddleLeft;
			_labelHiddenAllocationsInfo.BackColor = SystemColors.Info;
			_labelHiddenAllocationsInfo.ForeColor = SystemColors.InfoText;
			_labelHiddenAllocationsInfo.Image = Resources.WarningImage;
			// Inserting at the placeholder's index puts the hosted label just before it in the
			// strip.
			toolStripFilter.Items.Insert(toolStripFilter.Items.IndexOf(labelHiddenAllocationsInfoPlaceholder),
				new ToolStripControlHost(_labelHiddenAllocationsInfo));

			_labelShownAllocationsInfo.Visible = false;
			_labelShownAllocationsInfo.TextAlign = ContentAlignment.MiddleCenter;
			_labelShownAllocationsInfo.BackColor = SystemColors.MenuHighlight;
			_labelShownAllocationsInfo.ForeColor = SystemColors.MenuText;
			toolStripFilter.Items.Insert(toolStripFilter.Items.IndexOf(labelShownAllocationsInfoPlaceholder),
				new ToolStripControlHost(_labelShownAllocationsInfo));
			#endregion


			#region init images
			buttonFilters.Image = Resources.FiltersImage;
			buttonExport.Image = Resources.ExportImage;
			buttonSelectColumns.Image = Resources.SelectColumnsImage;

			menuItemExportToXml.Image = Resources.XmlImage;

			menuItemAllocationCopy.Image = Resources.CopyImage;
			menuItemAllocationCopyAll.Image = Resources.CopyAllImage;

			menuItemAllocationShowSourceCode.Image = Resources.GoToSourceCodeImage;
			#endregion

			#region init filtering group controls
			// move "all modules" combo box item to it's place in list
			_allModulesComboBoxItem = new AllModulesComboBoxItem(0);
			toolStripComboBoxModule.Items.Insert(0, _allModulesComboBoxItem);
			// This fires SelectedIndexChanged, which calls UpdateAllocationView(null); that clears
			// the stack pane and hides the labels, then returns because no snapshot is set yet.
			toolStripComboBoxModule.SelectedIndex = 0;

			// Same pattern for leak types: an "all" entry at index 0, then one entry per type
			// appended below it.
			toolStripComboBoxLeakType.Items.Insert(0, new AllLeakTypesComboBoxItem());
			toolStripComboBoxLeakType.SelectedIndex = 0;

			foreach(LeakType leakType in LeakTypeExtensions.GetAllLeakTypes())
				{ toolStripComboBoxLeakType.Items.Add(new LeakTypeComboBoxItem(leakType)); }
			#endregion

			#region init controls for virtual mode
			this._labelNoLeaks.AutoSize = true;
			this._labelNoLeaks.Text = "No leaks found\r\nCheck filters above:\r\n\"Module\", \"Leak type\" and \"Filters\"\r\n";
			this._labelNoLeaks.TextAlign = ContentAlignment.MiddleCenter;
			// Centred horizontally just under the column header; listViewAllocations_Resize
			// repeats this calculation on every resize.
			this._labelNoLeaks.Location = new Point(
				listViewAllocations.Width / 2 - this._labelNoLeaks.Width / 2,
				listViewAllocations.GetListViewHeaderHeight());
			// Rebuilt from the label's own font at 1.5 times its point size, in bold.
			this._labelNoLeaks.Font = new Font(this._labelNoLeaks.Font.FontFamily,
				this._labelNoLeaks.Font.SizeInPoints * 1.5f, FontStyle.Bold, GraphicsUnit.Point);
			this._labelNoLeaks.Visible = false;
			listViewAllocations.Controls.Add(this._labelNoLeaks);
			#endregion

			// With no selection yet, these leave Show Source Code disabled and the module and
			// symbol items hidden.
			UpdateAllocationSourceCodeControlsAvailability();
			UpdateMenuItemAllocationAddToExceptionList();
			UpdateMenuItemAllocationSymbolLoadInformation();

			// The Filters drop-down and the context menu mirror the same three host flags, so both
			// sets of checkmarks are read here and again in Host_PropertyChanged.
			menuItemFilterHideLeaksWithNoSource.Checked =
				_deleakerControl.Host.GetProperty<bool>("Exceptions", "IgnoreLeaksWithNoSourceFile");
			menuItemFiltersIgnoreExcludedModules.Checked =
				_deleakerControl.Host.GetProperty<bool>("Exceptions", "EnableExcludedModules");
			menuItemFiltersHideKnownLeaks.Checked =
				_deleakerControl.Host.GetProperty<bool>("Exceptions", "SkipFunctionsToSkip");

			menuItemHideLeaksWithNoSourceFile.Checked =
				_deleakerControl.Host.GetProperty<bool>("Exceptions", "IgnoreLeaksWithNoSourceFile");
			menuItemIgnoreExcludedModules.Checked =
				_deleakerControl.Host.GetProperty<bool>("Exceptions", "EnableExcludedModules");
			menuItemAllocationHideKnownLeaks.Checked =
				_deleakerControl.Host.GetProperty<bool>("Exceptions", "SkipFunctionsToSkip");

			#region apply columns settings
			_columnsInfo = new ColumnsInfo(listViewAllocations);
			// Restores saved column layout and sort. When the saved settings carry no sort column,
			// Hit Count descending is used.
			_columnsInfo.ApplySettings(_deleakerControl.Host.GetProperty<string>("Settings", "AllocationListColumnsInfo"));
			if(_columnsInfo.SortColumn == null)
			{
				_columnsInfo.SortColumn = columnHeaderHitCount;
				_columnsInfo.SortOrder = SortOrder.Descending;

				// With _sortColumn still null and Hit Count given, SortObjectsListView chooses
				// Descending, matching the order stored in the line above.
				SortObjectsListView(columnHeaderHitCount);
			}
			else
				{ SortObjectsListView(_columnsInfo.SortColumn, _columnsInfo.SortOrder); }

			// Passing -1 for both indices means no reorder is being reported; the menu is built
			// fresh from all known columns.
			FillSelectColumnMenuItems(listViewAllocations, buttonSelectColumns, -1, -1);
			#endregion

			// Builds a filter even before any snapshot exists, so _filter is never null once
			// Initialize returns.
			UpdateFilter();
		}

		/// <summary>
		/// This updates checkmarks, and the rows when an exception setting changes. The click
		/// handlers write the negated value to the host, and the checkmark changes only when this
		/// event comes back.
		/// </summary>
		private void Host_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "IgnoreLeaksWithNoSourceFile")
			{
				menuItemFilterHideLeaksWithNoSource.Checked =
					_deleakerControl.Host.GetProperty<bool>("Exceptions", "IgnoreLeaksWithNoSourceFile");
				menuItemHideLeaksWithNoSourceFile.Checked =
					_deleakerControl.Host.GetProperty<bool>("Exceptions", "IgnoreLeaksWithNoSourceFile");
			}
			else if(e.PropertyName == "EnableExcludedModules")
			{
				menuItemFiltersIgnoreExcludedModules.Checked =
					_deleakerControl.Host.GetProperty<bool>("Exceptions", "EnableExcludedModules");
				menuItemIgnoreExcludedModules.Checked =
					_deleakerControl.Host.GetProperty<bool>("Exceptions", "EnableExcludedModules");
			}
			else if(e.PropertyName == "SkipFunctionsToSkip")
			{
				menuItemFiltersHideKnownLeaks.Checked =
					_deleakerControl.Host.GetProperty<bool>("Exceptions", "SkipFunctionsToSkip");
				menuItemAllocationHideKnownLeaks.Checked =
					_deleakerControl.Host.GetProperty<bool>("Exceptions", "SkipFunctionsToSkip");
			}
			else if(e.PropertyName == "ExcludedModules")
				{ UpdateMenuItemAllocationAddToExceptionList(); }

			// Any of these six keys can change which rows pass the filter, including the two that
			// have no checkmark here, so the whole view is rebuilt when a snapshot is shown.
			if(_snapshot != null && Array.IndexOf(new string[] { "IgnoreLeaksWithNoSourceFile", "EnableExcludedModules",
				"SkipFunctionsToSkip", "ExcludedModules", "ExcludedModuleDirs", "FunctionsToSkip" }, e.PropertyName) >= 0)
				{ UpdateAllocationView(_snapshot); }
		}

		#region Controls Availability Management
		/// <summary>
		/// Show Source Code is enabled only when the selected group has a non-empty file name.
		/// </summary>
		private void UpdateAllocationSourceCodeControlsAvailability()
		{
			bool bEnabled = false;

			AllocationItem allocationItem = CurrentAllocationItem;
			if(allocationItem != null)
				{ bEnabled = allocationItem.AllocationGroup.FileName.Length > 0; }

			menuItemAllocationShowSourceCode.Enabled = bEnabled;
		}

		private void UpdateMenuItemAllocationAddToExceptionList()
		{
			// Starts hidden and disabled so the item stays off when nothing is selected or the
			// group has no module name.
			menuItemAllocationAddToExceptionList.Available = false;
			menuItemAllocationAddToExceptionList.Enabled = false;

			if(listViewAllocations.SelectedIndices.Count > 0)
			{
				// Uses the first selected index, whereas CurrentAllocationItem uses the last one.
				AllocationItem allocationItem =
					(AllocationItem)listViewAllocations.Items[listViewAllocations.SelectedIndices[0]];
				if(allocationItem.AllocationGroup.ModuleName.Length > 0)
				{
					menuItemAllocationAddToExceptionList.Enabled = true;
					menuItemAllocationAddToExceptionList.Available = true;

					string[] excludedModules = _deleakerControl.Host.GetProperty<string[]>("Exceptions", "ExcludedModules");

					// Checked when the excluded list holds either the module name or the full
					// module path, compared case-insensitively; for example "Foo.dll" matches a
					// group whose module name is "FOO.DLL".
					menuItemAllocationAddToExceptionList.Checked = Array.Exists(excludedModules, s =>
						String.Compare(s, allocationItem.AllocationGroup.ModuleName, true) == 0
						|| String.Compare(s, allocationItem.AllocationGroup.ModulePath, true) == 0
						);

					menuItemAllocationAddToExceptionList.Text = string.Format(
						Resources.HideLeaksFromModuleTemplate, allocationItem.AllocationGroup.ModuleName);
				}
			}
		}

		/// <summary>
		/// Resets to the no-information text, hidden and disabled, then shows the item with the
		/// module name only when the first selected group has one.
		/// </summary>
		private void UpdateMenuItemAllocationSymbolLoadInformation()
		{
			menuItemAllocationSymbolLoadInformation.Enabled = false;
			menuItemAllocationSymbolLoadInformation.Visible = false;
			menuItemAllocationSymbolLoadInformation.Text =
				Resources.NoSymbolLoadInformationMenuItemTextTemplate;

			if(listViewAllocations.SelectedIndices.Count > 0)
			{
				AllocationItem allocationItem =
					(AllocationItem)listViewAllocations.Items[listViewAllocations.SelectedIndices[0]];
				if(allocationItem.AllocationGroup.ModuleName.Length > 0)
				{
					menuItemAllocationSymbolLoadInformation.Text =
						string.Format(Resources.SymbolLoadInformationMenuItemTextTemplate,
							allocationItem.AllocationGroup.ModuleName);

					menuItemAllocationSymbolLoadInformation.Enabled = true;
					menuItemAllocationSymbolLoadInformation.Visible = true;
				}
			}
		}
		#endregion

		/// <summary>
		/// Shared by both combo boxes to widen the drop-down to fit its entries.
		/// </summary>
		private void toolStripComboBox_DropDown(object sender, EventArgs e)
		{
			Utils.ToolStripComboBoxDropDownHandlerToAdjustDropDownWidth(sender);
		}

		#region Modules Combo Box - Event Handlers and Methods
		private void toolStripComboBoxModule_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Skips rebuilds caused by code that fills or reselects this combo box.
			if(!_handleComboBoxSelectedIndexChanged)
				{ return; }

			if(toolStripComboBoxModule.SelectedItem == null)
				{ return; }

			UpdateAllocationView(_snapshot);
		}
		#endregion

		private void UpdateFilter()
		{
			_filter = GetFilter(true);
		}

		/// <summary>
		/// With applyFilters false, only the leak-type choice is applied; every exception setting
		/// and the module choice are left out. UpdateAllocationsInfoLabels counts with both forms
		/// to get the hidden total. Each call creates a new engine filter object.
		/// </summary>
		private IDeAllocationGroupFilter GetFilter(bool applyFilters)
		{
			bool bApplyObjectType;
			// Memory is only a default value; it has no effect while bApplyObjectType is false.
			LeakType objectType = LeakType.Memory;
			if(CurrentLeakTypeComboBoxItem != null)
			{
				bApplyObjectType = true;
				objectType = CurrentLeakTypeComboBoxItem.LeakType;
			}
			else
				{ bApplyObjectType = false; }

			Boolean bApplyModulePath;
			string filterModulePath = "";
			if(CurrentModuleComboBoxItem != null)
			{
				filterModulePath = CurrentModuleComboBoxItem.Module.ModulePath;
				bApplyModulePath = true;
			}
			else
				{ bApplyModulePath = false; }

			IDeAllocationGroupFilter filter;
			Api.DeleakerSDK_CreateAllocationGroupFilter(out filter);

			// The leak-type setting sits outside the applyFilters block, so both forms of the
			// filter respect the leak-type combo box.
			filter.put_FilterByObjectType(bApplyObjectType);
			filter.put_ObjectTypes(objectType.ToObjectTypes());

			if(applyFilters)
			{
				filter.put_IgnoreLeaksWithNoSourceFile(_deleakerControl.Host.GetProperty<bool>(
					"Exceptions", "IgnoreLeaksWithNoSourceFile"));

				// The filter skips the engine's list of known leaks, so it is given the current one.
				Api.DeleakerSDK_SetExcludedFunctions(_deleakerControl.Host.GetProperty<string[]>("Exceptions", "FunctionsToSkip"));
				filter.put_SkipExcludedFunctions(_deleakerControl.Host.GetProperty<bool>(
					"Exceptions", "SkipFunctionsToSkip"));

				filter.put_SkipExcludedModules(_deleakerControl.Host.GetProperty<bool>(
					"Exceptions", "EnableExcludedModules"));
				filter.put_ExcludedModuleDirs(
					_deleakerControl.Host.GetProperty<string[]>("Exceptions", "ExcludedModuleDirs"));
				filter.put_ExcludedModuleNames(
					_deleakerControl.Host.GetProperty<string[]>("Exceptions", "ExcludedModules"));

				// Module-path filtering is inside the applyFilters block, so the unfiltered count
				// ignores the chosen module.
				filter.put_FilterByModulePath(bApplyModulePath);
				filter.put_FilterModulePath(filterModulePath);
			}

			return filter;
		}
		#region Leak Type Combo Box - Event Handlers and Methods

		/// <summary>
		/// Unlike the module handler, this one has no guard flag, so it also runs when Initialize
		/// selects the first entry.
		/// </summary>
		private void toolStripComboBoxLeakType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(toolStripComboBoxLeakType.SelectedItem == null)
				{ return; }

			UpdateAllocationView(_snapshot);
		}
		#endregion

		#region Filters Menu - Event Handlers and Methods
		private void menuItemFilterHideLeaksWithNoSource_Click(object sender, EventArgs e)
		{
			// Writes the negated checkmark to the host; the checkmark itself changes only when
			// Host_PropertyChanged handles the change.
			_deleakerControl.Host.SetProperty("Exceptions", "IgnoreLeaksWithNoSourceFile",
				!menuItemFilterHideLeaksWithNoSource.Checked);
		}

		private void menuItemFiltersIgnoreExcludedModules_Click(object sender, EventArgs e)
		{
			_deleakerControl.Host.SetProperty("Exceptions", "EnableExcludedModules",
				!menuItemFiltersIgnoreExcludedModules.Checked);
		}

		private void menuItemFiltersHideKnownLeaks_Click(object sender, EventArgs e)
		{
			_deleakerControl.Host.SetProperty("Exceptions", "SkipFunctionsToSkip",
				!menuItemFiltersHideKnownLeaks.Checked);
		}

		private void menuItemViewExceptionsSettings_Click(object sender, EventArgs e)
		{
			// Opens the host's exceptions page; any edits there come back through
			// Host_PropertyChanged.
			_deleakerControl.Host.ShowExceptionsPage();
		}
		#endregion

		#region Export Menu - Event Handlers and Methods
		private void menuItemExportToXml_Click(object sender, EventArgs e)
		{
			if(_snapshot != null)
			{
				// Offers the snapshot's readable name, with characters invalid in file names
				// removed, as the default file name.
				saveFileDialogExportToXml.FileName =
					Utils.RemoveInvalidCharactersFromFileName(_snapshot.ReadableName);
				if(saveFileDialogExportToXml.ShowDialog() == DialogResult.OK)
				{
					// The progress form runs backgroundWorkerExportToXml with the snapshot and
					// target path, and stays modal until the worker finishes.
					BackgroundWorkerProgressForm progressForm =
						new BackgroundWorkerProgressForm(Resources.ExportToXmlProgressFormCaption,
							backgroundWorkerExportToXml,
							new BackgroundWorkerExportToXmlData(_snapshot, saveFileDialogExportToXml.FileName));
					progressForm.ShowDialog();
					progressForm.Dispose();
				}
			}
		}
		#endregion

		#region Virtual Mode Event Handlers and Methods

		private void listViewAllocations_CacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
		{
			// Skips the fetch when the requested range already lies inside the cache. For example,
			// with the cache at 0 to 255 a request for 10 to 40 returns at once, while 250 to 300
			// refetches exactly those 51 rows.
			if(_itemCache != null
				&& e.StartIndex >= _cacheStartIndex
				&& e.EndIndex < _cacheStartIndex + _itemCache.Count)
			{
				return;
			}

			FillCache(e.StartIndex, e.EndIndex - e.StartIndex + 1);
		}

		private void listViewAllocations_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Sort first, so that _sortOrder holds the new order before it is stored in the column
			// settings.
			SortObjectsListView(listViewAllocations.Columns[e.Column]);

			_columnsInfo.SortColumn = listViewAllocations.Columns[e.Column];
			_columnsInfo.SortOrder = _sortOrder;
			_deleakerControl.Host.SetProperty("Settings", "AllocationListColumnsInfo", _columnsInfo.GetSettings());
		}

		private void listViewAllocations_DoubleClick(object sender, EventArgs e)
		{
			ShowCurrentAllocationSource();
		}

		private void listViewAllocations_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			// Normally served from the page filled by CacheVirtualItems. On a miss, a page of 256
			// rows starting at the requested index is fetched.
			AllocationItem item = GetCachedItem(e.ItemIndex);
			if(item == null)
			{
				FillCache(e.ItemIndex, 256);
				_deleakerControl.Host.Log(string.Format("Cache is ready, start = {0}, count = {1}",
					_cacheStartIndex, _itemCache.Count));

				item = GetCachedItem(e.ItemIndex);
				if(item == null)
				{
					_deleakerControl.Host.Log(string.Format(
						"Item index = {0} still is not in the cache: start = {1}, count = {2}",
						e.ItemIndex, _cacheStartIndex, _itemCache.Count));

					// When the engine returns fewer rows than the index needs, an item with no
					// allocation group is supplied, so the list view always receives an item.
					License license = _deleakerControl.Host.GetLicenseInformation();

					item = new AllocationItem(license != null && license._registered, this, listViewAllocations, null);
				}
			}

			e.Item = item;
		}

		private void listViewAllocations_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			OnAllocationListSelectionChanged();
		}

		private void listViewAllocations_Resize(object sender, EventArgs e)
		{
			_labelNoLeaks.Location = new Point(
				listViewAllocations.Width / 2 - _labelNoLeaks.Width / 2,
				listViewAllocations.GetListViewHeaderHeight());
		}

		private void listViewAllocations_ColumnReordered(object sender, ColumnReorderedEventArgs e)
		{
			// Records the move in ColumnsInfo, saves it, and rebuilds the column menu in the new
			// order.
			_columnsInfo.OnColumnReordered(e.OldDisplayIndex, e.NewDisplayIndex);
			_deleakerControl.Host.SetProperty("Settings", "AllocationListColumnsInfo", _columnsInfo.GetSettings());

			FillSelectColumnMenuItems(listViewAllocations, buttonSelectColumns, e.OldDisplayIndex, e.NewDisplayIndex);
		}

		private void listViewAllocations_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
		{
			// _columnsInfo is null until Initialize creates it, so width changes before that are
			// not saved.
			if(_columnsInfo != null)
				{ _deleakerControl.Host.SetProperty("Settings", "AllocationListColumnsInfo", _columnsInfo.GetSettings()); }
		}

		private void FillSelectColumnMenuItems(ListView ListView, ToolStripDropDownButton Button,
				int OldDisplayIndex, int NewDisplayIndex)
		{
			// Old items are unhooked before being discarded, then one item is created per known
			// column, hidden ones included; each is checked when its column is present in the
			// list.
			foreach(SelectColumnMenuItem menuItem in buttonSelectColumns.DropDownItems)
				menuItem.Click -= SelectColumnMenuItem_OnClick;

			buttonSelectColumns.DropDownItems.Clear();

			foreach(ColumnHeader columnHeader in _columnsInfo.AllColumns)
			{
				SelectColumnMenuItem menuItem = new SelectColumnMenuItem(columnHeader);
				menuItem.Click += SelectColumnMenuItem_OnClick;
				buttonSelectColumns.DropDownItems.Add(menuItem);
			}

			foreach(SelectColumnMenuItem menuItem in buttonSelectColumns.DropDownItems)
				menuItem.UpdateChecked(listViewAllocations);
		}

		private void SelectColumnMenuItem_OnClick(object sender, EventArgs e)
		{
			SelectColumnMenuItem menuItem = (SelectColumnMenuItem)sender;
			// A checked item means the column is shown, so this click removes it.
			if(menuItem.Checked)
			{
				// Removing the sort column moves the sort to the next display position, wrapping
				// to 0. For example, with 5 columns and the sort column at display index 4, 4 + 1
				// equals the count, so the column at index 0 becomes the sort column. This runs
				// before Remove, so the count still includes the column being removed.
				if(listViewAllocations.Columns.Count != 0 && _sortColumn == menuItem.Column)
				{
					int displayIndex = menuItem.Column.DisplayIndex + 1;
					if(displayIndex == listViewAllocations.Columns.Count)
						displayIndex = 0;
					_sortColumn = listViewAllocations.GetColumnByDisplayIndex(displayIndex);
					_columnsInfo.SortColumn = _sortColumn;
				}
				listViewAllocations.Columns.Remove(menuItem.Column);
			}
			else
			{
				// The position is taken before Add, then applied after, since Add places the
				// column at the end.
				int displayIndex = _columnsInfo.GetDisplayIndexForColumnGoingToAdd(menuItem.Column);
				listViewAllocations.Columns.Add(menuItem.Column);
				menuItem.Column.DisplayIndex = displayIndex;
				if(menuItem.Column.Width <= 0)
					menuItem.Column.Width = _columnsInfo.GetDefaultWidth(menuItem.Column);
			}

			_deleakerControl.Host.SetProperty("Settings", "AllocationListColumnsInfo", _columnsInfo.GetSettings());

			// Toggled by hand after the column change; the rebuild below resets the cache and sort
			// icon for the new column set.
			menuItem.Checked = !menuItem.Checked;

			UpdateAllocationView(_snapshot);
		}
		#endregion

		/// <summary>
		/// Replaces the whole cache with count rows starting at startIndex, in the current sort and
		/// filter order; the wrapper closes the engine enumerator when disposed. With no snapshot
		/// the cache is left as it was.
		/// </summary>
		private void FillCache(int startIndex, int count)
		{
			if(_snapshot == null)
				{ return; }

			using(DeEnumXXXWrapper<IDeEnumAllocationGroups, IDeAllocationGroup> enumerator =
				new DeEnumXXXWrapper<IDeEnumAllocationGroups, IDeAllocationGroup>(
					_snapshot.AllocationGroupCollection.Enum(_filter, GetSortMode(), (DeSortOrder)_sortOrder,
						true, startIndex, count),
					(IDeEnumAllocationGroups x) => x.Close(),
					(IDeEnumAllocationGroups groupEnum, out IDeAllocationGroup obj, out uint fetched) =>
						groupEnum.Next(1, out obj, out fetched),
					(IDeEnumAllocationGroups x) => x.Reset()))
			{
				_itemCache = new List<AllocationItem>();

				foreach(IDeAllocationGroup allocationGroup in enumerator)
				{
					// Read for each row, and each row is built with that registration flag.
					License license = _deleakerControl.Host.GetLicenseInformation();

					bool isRegistered = license != null && license._registered;
					_itemCache.Add(new AllocationItem(isRegistered, this, listViewAllocations, allocationGroup));
				}
			}
			// Set only after the list is rebuilt; GetCachedItem pairs this start with the new
			// list.
			_cacheStartIndex = startIndex;
		}

		private AllocationItem GetCachedItem(int Index)
		{
			// Maps a list index into the cache. With start 100 and 256 items, index 150 reads slot
			// 50, while index 356 is a miss and returns null.
			if(_itemCache != null && Index >= _cacheStartIndex && Index < _cacheStartIndex + _itemCache.Count)
				{ return _itemCache[Index - _cacheStartIndex]; }

			return null;
		}

		#region Copy To Clipboard
		private void CopySelectedAllocations()
		{
			listViewAllocations.CopySelectedItems();
		}

		/// <summary>
		/// Runs backgroundWorkerCopyAllocationsToClipboard under a modal progress form, which is
		/// disposed after it closes.
		/// </summary>
		private void CopyAllAllocations()
		{
			BackgroundWorkerProgressForm copyAllocationsProgressForm =
				new BackgroundWorkerProgressForm(Resources.CopyAllocationsToClipboardProgressFormCaption,
					this.backgroundWorkerCopyAllocationsToClipboard);
			copyAllocationsProgressForm.ShowDialog();
			copyAllocationsProgressForm.Dispose();
		}

		/// <summary>
		/// Runs on a worker thread. It reports progress as 100*i/Count, for example 25 at row 50 of
		/// 200, and stops without touching the clipboard when cancelled.
		/// </summary>
		private void backgroundWorkerCopyAllocationsToClipboard_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker worker = (BackgroundWorker)sender;

			if(listViewAllocations.Items.Count > 0)
			{
				string objectsRepresentation = "";

				for(int i = 0; i < listViewAllocations.Items.Count; ++i)
				{
					if(worker.CancellationPending)
						{ return; }

					worker.ReportProgress(100*i/listViewAllocations.Items.Count);

					// A virtual row is read through the row cache, which only the UI thread fills.
					this.SafeInvoke(new Action(() => objectsRepresentation += listViewAllocations.Items[i].ToString()), InvokeType.Synchronous);
					objectsRepresentation += "\r\n";
				}

				// The clipboard is set on the UI thread, because the clipboard needs an STA
				// thread; an empty string is never written.
				this.SafeInvoke(new Action(() =>
				{
					if(objectsRepresentation != "")
						Clipboard.SetText(objectsRepresentation);
				}), InvokeType.Synchronous);
			}
		}
		#endregion

		#region Sort Object List View - Event Handlers and Methods
		/// <summary>
		/// SortOrder.None tells the overload below to choose the order from the current state.
		/// </summary>
		private void SortObjectsListView(ColumnHeader column)
		{
			SortObjectsListView(column, SortOrder.None);
		}

		/// <summary>
		/// An explicit order is used as given. Clicking the current sort column flips the order.
		/// Hit Count or Size chosen while no column is sorted yet starts Descending, and any other
		/// new column starts Ascending. For example, with Hit Count sorted descending, clicking
		/// Size gives Ascending and clicking Size again gives Descending.
		/// </summary>
		private void SortObjectsListView(ColumnHeader column, SortOrder sortOrder)
		{
			if(sortOrder != SortOrder.None)
				{ _sortOrder = sortOrder; }
			else if(_sortColumn == column)
				{ _sortOrder = (SortOrder.Ascending == _sortOrder) ? SortOrder.Descending : SortOrder.Ascending; }
			else
			{
				if(_sortColumn == null && (column == columnHeaderHitCount || column == columnHeaderSize))
					{ _sortOrder = SortOrder.Descending; }
				else
					{ _sortOrder = SortOrder.Ascending; }
			}

			_sortColumn = column;

			// Drops cached rows so the list refetches them in the new order when repainted.
			_itemCache = null;
			listViewAllocations.Invalidate();

			listViewAllocations.SetSortIcon(column.Index, _sortOrder);

			// The row under the selected index may now be a different group, so the stack pane is
			// refreshed.
			_stackControl.Update(CurrentAllocationItem != null ?
				CurrentAllocationItem.AllocationGroup : null);
		}
		#endregion

		#region Update List View With Current Snapshot
		/// <summary>
		/// Updates view of snapshot
		/// </summary>
		internal void UpdateAllocationView(IDeSnapshot snapshot)
		{
			_snapshot = snapshot;

			// Clears the stack pane and empties the list first, so no rows from the old snapshot
			// or filter stay visible.
			_stackControl.Update(null);
			listViewAllocations.VirtualListSize = 0;
			listViewAllocations.Invalidate();

			// Runs before the early return so the labels are hidden when the snapshot is null; it
			// builds its own filters and does not depend on _filter.
			UpdateAllocationsInfoLabels();

			if(_snapshot == null)
				{ return; }

			// The filter is rebuilt before the module list, since UpdateModulesComboBox enumerates
			// modules through _filter.
			UpdateFilter();
			UpdateModulesComboBox();

			listViewAllocations.Focus();

			// This count becomes VirtualListSize, so row indices run from 0 to count - 1.
			int count = _snapshot.AllocationGroupCollection.get_Count(_filter);

			// Toggling virtual mode is used here as a mean to completely
			// clear any sub-items icons that may be left from the last time
			listViewAllocations.VirtualMode = false;
			listViewAllocations.VirtualMode = true;

			// _sortColumn is set by Initialize, so Index is always available here.
			listViewAllocations.SetSortIcon(_sortColumn.Index, _sortOrder);

			_itemCache = null;
			listViewAllocations.VirtualListSize = count;

			listViewAllocations.Invalidate();

			// Selecting row 0 raises ItemSelectionChanged, which updates the stack pane and menus;
			// with no rows, the same update is called directly.
			if(listViewAllocations.Items.Count > 0)
			{
				listViewAllocations.SelectedIndices.Clear();
				listViewAllocations.SelectedIndices.Add(0);
			}
			else
				{ OnAllocationListSelectionChanged(); }

			this._labelNoLeaks.Visible = listViewAllocations.VirtualListSize == 0;
		}

		private void UpdateAllocationsInfoLabels()
		{
			if(_snapshot != null)
			{
				// "All" here still respects the leak-type choice. For example, 120 groups of the
				// chosen type with 100 passing the filters give "20 hidden" and "100 of 120
				// shown".
				int cntAll = this._snapshot.AllocationGroupCollection.get_Count(GetFilter(false));
				int cntShown = this._snapshot.AllocationGroupCollection.get_Count(GetFilter(true));
				int cntHidden = cntAll - cntShown;

				_labelHiddenAllocationsInfo.Visible = cntHidden != 0;
				_labelHiddenAllocationsInfo.Text = string.Format("{0} hidden", cntHidden);

				_labelShownAllocationsInfo.Visible = cntAll != 0;
				_labelShownAllocationsInfo.Text = cntAll == cntShown ?
					string.Format("All {0} shown", cntShown) : string.Format("{0} of {1} shown", cntShown, cntAll);

				// A strip host keeps its control's size, so each label is sized to its new text.
				_labelHiddenAllocationsInfo.Size = _labelHiddenAllocationsInfo.PreferredSize;
				_labelShownAllocationsInfo.Size = _labelShownAllocationsInfo.PreferredSize;
			}
			else
			{
				_labelHiddenAllocationsInfo.Visible = false;
				_labelShownAllocationsInfo.Visible = false;
			}
		}

		/// <summary>
		/// Rebuilds the module list from the snapshot while keeping the previous choice. The guard
		/// flag is cleared around each programmatic selection so no view rebuild is triggered.
		/// </summary>
		private void UpdateModulesComboBox()
		{
			if(_snapshot == null)
			{
				return;
			}

			// Remembered before the list is cleared, so it can be selected again afterwards.
			ModuleComboBoxItem currentModuleComboBoxItem = null;
			if(toolStripComboBoxModule.SelectedItem != null
				&& toolStripComboBoxModule.SelectedItem is ModuleComboBoxItem)
				{ currentModuleComboBoxItem = (ModuleComboBoxItem)toolStripComboBoxModule.SelectedItem; }

			this._handleComboBoxSelectedIndexChanged = false;

			toolStripComboBoxModule.Items.Clear();
			this._moduleComboBoxItemByModulePath.Clear();

			// move "all modules" combo box item to it's place in list
			toolStripComboBoxModule.Items.Insert(0, _allModulesComboBoxItem);

			toolStripComboBoxModule.SelectedIndex = 0;

			this._handleComboBoxSelectedIndexChanged = true;


			int globalLeakCount = 0;
			using(DeEnumXXXWrapper<IDeEnumAllocationGroupModules, IDeAllocationGroupModule> enumerator =
				new DeEnumXXXWrapper<IDeEnumAllocationGroupModules, IDeAllocationGroupModule>(
					_snapshot.AllocationGroupModuleCollection.Enum(_filter), x => x.Close(),
					(IDeEnumAllocationGroupModules moduleEnum, out IDeAllocationGroupModule obj, out uint fetched) =>
						moduleEnum.Next(1, out obj, out fetched),
					(IDeEnumAllocationGroupModules x) => x.Reset()))
			{
				foreach(IDeAllocationGroupModule deAllocationGroupModule in enumerator)
				{
					// Each module is appended and indexed by path, and its allocation count is
					// added to the total shown on the all-modules entry.
					ModuleComboBoxItem comboBoxItem = new ModuleComboBoxItem(deAllocationGroupModule);
					toolStripComboBoxModule.Items.Insert(toolStripComboBoxModule.Items.Count, comboBoxItem);
					_moduleComboBoxItemByModulePath.Add(deAllocationGroupModule.ModulePath, comboBoxItem);
					globalLeakCount += deAllocationGroupModule.AllocationCount;
				}
			}

			// if there is no such module anymore, re-add last selected (need to do it after regular modules are added to the list
			if(currentModuleComboBoxItem != null)
			{
				this._handleComboBoxSelectedIndexChanged = false;
				ModuleComboBoxItem curComboBoxItem;
				if(_moduleComboBoxItemByModulePath.TryGetValue(currentModuleComboBoxItem.Module.ModulePath, out curComboBoxItem))
					{ toolStripComboBoxModule.SelectedItem = curComboBoxItem; }
				else
				{
					// add it to allow back-and-forth selecting
					toolStripComboBoxModule.Items.Insert(toolStripComboBoxModule.Items.Count, currentModuleComboBoxItem);

					toolStripComboBoxModule.SelectedItem = currentModuleComboBoxItem;
					currentModuleComboBoxItem.LeakCount = 0;
					_moduleComboBoxItemByModulePath.Add(currentModuleComboBoxItem.Module.ModulePath, currentModuleComboBoxItem);
				}
				this._handleComboBoxSelectedIndexChanged = true;
			}

			// Now readd all combo box items so that their displayed text reflects the updated leak counts.
			// This is not beautiful at all, but looks like it works.

			this._allModulesComboBoxItem.LeakCount = globalLeakCount;
			// Items are reinserted so their display text picks up the new leak counts.
			RefreshComboBox(toolStripComboBoxModule);
		}

		/// <summary>
		/// Removes and reinserts each item at its own index so the combo box re-reads its text,
		/// then restores the selection. The guard flag stays cleared throughout, so no view rebuild
		/// is triggered.
		/// </summary>
		private void RefreshComboBox(ToolStripComboBox ComboBox)
		{
			_handleComboBoxSelectedIndexChanged = false;

			object selectedItem = ComboBox.SelectedItem;

			for(int i = 0; i < ComboBox.Items.Count; ++i)
			{
				object comboBoxItem = ComboBox.Items[i];
				ComboBox.Items.RemoveAt(i);
				ComboBox.Items.Insert(i, comboBoxItem);
			}

			if(selectedItem != null)
				{ ComboBox.SelectedItem = selectedItem; }

			_handleComboBoxSelectedIndexChanged = true;
		}
		#endregion

		#region Source Code Menu - Event Handlers and Methods
		private void menuItemAllocationShowSourceCode_Click(object sender, EventArgs e)
		{
			ShowCurrentAllocationSource();
		}

		/// <summary>
		/// Uses the last selected row, like CurrentAllocationItem, and opens its group's file at
		/// its line through DeleakerControl.
		/// </summary>
		private void ShowCurrentAllocationSource()
		{
			ListView.SelectedIndexCollection selectedIndices = listViewAllocations.SelectedIndices;
			if(selectedIndices.Count > 0)
			{
				AllocationItem allocationItem =
					listViewAllocations.Items[selectedIndices[selectedIndices.Count - 1]] as AllocationItem;

				_deleakerControl.ShowSourceCode(allocationItem.AllocationGroup.FileName,
					allocationItem.AllocationGroup.Line);
			}
		}
		#endregion

		#region Copy Menu - Event Handlers and Methods
		private void menuItemAllocationCopy_Click(object sender, EventArgs e)
		{
			CopySelectedAllocations();
		}

		private void menuItemAllocationCopyAll_Click(object sender, EventArgs e)
		{
			CopyAllAllocations();
		}
		#endregion

		#region Exceptions Menu Items - Event Handlers and Methods
		private void menuItemHideLeaksWithNoSourceFile_Click(object sender, EventArgs e)
		{
			_deleakerControl.Host.SetProperty("Exceptions", "IgnoreLeaksWithNoSourceFile",
				!menuItemHideLeaksWithNoSourceFile.Checked);
		}

		private void menuItemIgnoreExcludedModules_Click(object sender, EventArgs e)
		{
			_deleakerControl.Host.SetProperty("Exceptions", "EnableExcludedModules",
				!menuItemIgnoreExcludedModules.Checked);
		}

		private void menuItemAllocationAddToExceptionList_Click(object sender, EventArgs e)
		{
			// Adding or removing the module is handed to DeleakerControl along with the list and
			// this item; any resulting change to ExcludedModules comes back through
			// Host_PropertyChanged.
			_deleakerControl.OnMenuItemAddModuleToExceptionList_Click(
				listViewAllocations, menuItemAllocationAddToExceptionList);
		}

		private void menuItemAllocationHideKnownLeaks_Click(object sender, EventArgs e)
		{
			_deleakerControl.Host.SetProperty("Exceptions", "SkipFunctionsToSkip",
				!menuItemAllocationHideKnownLeaks.Checked);
		}
		#endregion

		#region Symbols Menu Items - Event Handlers and Methods
		private void menuItemAllocationSymbolLoadInformation_Click(object sender, EventArgs e)
		{
			// Uses the first selected row, like the menu-text update, and opens the form only when
			// the group has a module path and a snapshot is shown.
			if(listViewAllocations.SelectedIndices.Count > 0)
			{
				AllocationItem allocationItem =
					(AllocationItem)listViewAllocations.Items[listViewAllocations.SelectedIndices[0]];

				if(allocationItem.AllocationGroup.ModulePath.Length > 0 && _snapshot != null)
				{
					SymbolLoadInformationForm symbolLoadInformationForm =
						new SymbolLoadInformationForm(_deleakerControl.Host,
							allocationItem.AllocationGroup.ModuleSymbolLoadInformation);
					symbolLoadInformationForm.ShowDialog();
					symbolLoadInformationForm.Dispose();
				}
			}
		}

		private void menuItemAllocationSymbolSettings_Click(object sender, EventArgs e)
		{
			_deleakerControl.Host.ShowSymbolsPage();
		}
		#endregion

		/// <summary>
		/// Keeps the stack pane and the three selection-dependent menu items in step with the
		/// selection.
		/// </summary>
		private void OnAllocationListSelectionChanged()
		{
			_stackControl.Update(CurrentAllocationItem != null ?
				CurrentAllocationItem.AllocationGroup : null);

			UpdateAllocationSourceCodeControlsAvailability();
			UpdateMenuItemAllocationSymbolLoadInformation();
			UpdateMenuItemAllocationAddToExceptionList();
		}

		/// <summary>
		/// Recomputes the same menu state just before the context menu appears, so it matches the
		/// row under the current selection.
		/// </summary>
		private void contextMenuAllocation_Opening(object sender, CancelEventArgs e)
		{
			UpdateMenuItemAllocationAddToExceptionList();
			UpdateMenuItemAllocationSymbolLoadInformation();
			UpdateAllocationSourceCodeControlsAvailability();
		}

		#region Exports - Event Handlers and Methods
		/// <summary>
		/// Maps the sort column to the engine's sort mode by identity. A null or unmatched column
		/// falls back to sorting by value.
		/// </summary>
		private DeAllocationGroupSortMode GetSortMode()
		{
			if(_sortColumn != null)
			{
				if(_sortColumn == columnHeaderHitCount)
					return DeAllocationGroupSortMode.DEALLOCATIONGROUPSORTMODE_BY_COUNT;
				if(_sortColumn == columnHeaderLeakType)
					return DeAllocationGroupSortMode.DEALLOCATIONGROUPSORTMODE_BY_LEAK_TYPE;
				if(_sortColumn == columnHeaderModuleName)
					return DeAllocationGroupSortMode.DEALLOCATIONGROUPSORTMODE_BY_MODNAME;
				if(_sortColumn == columnHeaderModulePath)
					return DeAllocationGroupSortMode.DEALLOCATIONGROUPSORTMODE_BY_MODPATH;
				if(_sortColumn == columnHeaderSize)
					return DeAllocationGroupSortMode.DEALLOCATIONGROUPSORTMODE_BY_SIZE;
				if(_sortColumn == columnHeaderSourceFile)
					return DeAllocationGroupSortMode.DEALLOCATIONGROUPSORTMODE_BY_SOURCE_FILE;
				if(_sortColumn == columnHeaderValue)
					return DeAllocationGroupSortMode.DEALLOCATIONGROUPSORTMODE_BY_VALUE;
				if(_sortColumn == columnHeaderPid)
					return DeAllocationGroupSortMode.DEALLOCATIONGROUPSORTMODE_BY_PID;
				if(_sortColumn == columnHeaderTimestamp)
					return DeAllocationGroupSortMode.DEALLOCATIONGROUPSORTMODE_BY_TIMESTAMP;
				if(_sortColumn == columnHeaderSequenceId)
					return DeAllocationGroupSortMode.DEALLOCATIONGROUPSORTMODE_BY_SEQUENCE_ID;
				if(_sortColumn == columnHeaderTid)
					return DeAllocationGroupSortMode.DEALLOCATIONGROUPSORTMODE_BY_TID;
			}

			return DeAllocationGroupSortMode.DEALLOCATIONGROUPSORTMODE_BY_VALUE;
		}

		/// <summary>
		/// Runs on the worker thread and reads _filter, GetSortMode and _sortOrder at that moment,
		/// so the file uses the same filter and order as the list.
		/// </summary>
		private void backgroundWorkerExportToXml_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorkerExportToXmlData data = (BackgroundWorkerExportToXmlData)e.Argument;

			SnapshotDb.Utils.ExportToXml(data.Snapshot, data.TargetPath, GetSortMode(), _filter, (DeSortOrder)_sortOrder, _deleakerControl.Host);
		}

		/// <summary>
		/// Used through the COM wrapper; it gives the same count as AllocationCount.
		/// </summary>
		internal int IAllocationsList_get_Count()
		{
			return listViewAllocations.VirtualListSize;
		}

		/// <summary>
		/// Reading Items[index] in virtual mode goes through RetrieveVirtualItem and the row cache,
		/// so a far index can trigger a page fetch.
		/// </summary>
		internal IAllocationListItem IAllocationsList_get_Item(int index)
		{
			return (AllocationItem)listViewAllocations.Items[index];
		}

		#endregion
	}
}
