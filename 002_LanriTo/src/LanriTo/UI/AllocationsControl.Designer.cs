namespace LanriTo.UI
{
	partial class AllocationsControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
			System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
			System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
			this.listViewAllocations = new System.Windows.Forms.ListView();
			this.columnHeaderSourceFile = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderValue = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderHitCount = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderLeakType = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderModuleName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderModulePath = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSize = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPid = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderTimestamp = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSequenceId = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderTid = new System.Windows.Forms.ColumnHeader();
			this.contextMenuAllocation = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuItemAllocationShowSourceCode = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemAllocationCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemAllocationCopyAll = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemHideLeaksWithNoSourceFile = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemIgnoreExcludedModules = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemAllocationAddToExceptionList = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemAllocationHideKnownLeaks = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemAllocationSymbolLoadInformation = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemAllocationSymbolSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripToolBar = new LanriTo.UI.ToolStripEx();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripComboBoxModule = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripComboBoxLeakType = new System.Windows.Forms.ToolStripComboBox();
			this.buttonExport = new System.Windows.Forms.ToolStripDropDownButton();
			this.menuItemExportToXml = new System.Windows.Forms.ToolStripMenuItem();
			this.buttonSelectColumns = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.buttonFilters = new System.Windows.Forms.ToolStripDropDownButton();
			this.menuItemFilterHideLeaksWithNoSource = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemFiltersIgnoreExcludedModules = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemFiltersHideKnownLeaks = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemViewExceptionsSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.labelHiddenAllocationsInfoPlaceholder = new System.Windows.Forms.ToolStripLabel();
			this.labelShownAllocationsInfoPlaceholder = new System.Windows.Forms.ToolStripLabel();
			this.toolStripFilter = new System.Windows.Forms.ToolStrip();
			this.backgroundWorkerCopyAllocationsToClipboard = new System.ComponentModel.BackgroundWorker();
			this.backgroundWorkerExportToXml = new System.ComponentModel.BackgroundWorker();
			this.saveFileDialogExportToXml = new System.Windows.Forms.SaveFileDialog();
			tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			tableLayoutPanel1.SuspendLayout();
			this.contextMenuAllocation.SuspendLayout();
			this.toolStripToolBar.SuspendLayout();
			this.toolStripFilter.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(this.listViewAllocations, 0, 2);
			tableLayoutPanel1.Controls.Add(this.toolStripToolBar, 0, 0);
			tableLayoutPanel1.Controls.Add(this.toolStripFilter, 0, 1);
			tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 3;
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel1.Size = new System.Drawing.Size(799, 435);
			tableLayoutPanel1.TabIndex = 0;
			// 
			// listViewAllocations
			// 
			this.listViewAllocations.AllowColumnReorder = true;
			this.listViewAllocations.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listViewAllocations.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderSourceFile,
            this.columnHeaderValue,
            this.columnHeaderHitCount,
            this.columnHeaderLeakType,
            this.columnHeaderModuleName,
            this.columnHeaderModulePath,
            this.columnHeaderSize,
            this.columnHeaderPid,
            this.columnHeaderTimestamp,
            this.columnHeaderSequenceId,
            this.columnHeaderTid});
			this.listViewAllocations.ContextMenuStrip = this.contextMenuAllocation;
			this.listViewAllocations.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewAllocations.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.listViewAllocations.FullRowSelect = true;
			this.listViewAllocations.HideSelection = false;
			this.listViewAllocations.LabelWrap = false;
			this.listViewAllocations.Location = new System.Drawing.Point(0, 48);
			this.listViewAllocations.Margin = new System.Windows.Forms.Padding(0);
			this.listViewAllocations.Name = "listViewAllocations";
			this.listViewAllocations.Size = new System.Drawing.Size(799, 387);
			this.listViewAllocations.TabIndex = 10;
			this.listViewAllocations.UseCompatibleStateImageBehavior = false;
			this.listViewAllocations.View = System.Windows.Forms.View.Details;
			this.listViewAllocations.VirtualMode = true;
			this.listViewAllocations.Resize += new System.EventHandler(this.listViewAllocations_Resize);
			this.listViewAllocations.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listViewAllocations_ColumnWidthChanged);
			this.listViewAllocations.DoubleClick += new System.EventHandler(this.listViewAllocations_DoubleClick);
			this.listViewAllocations.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewAllocations_ColumnClick);
			this.listViewAllocations.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.listViewAllocations_RetrieveVirtualItem);
			this.listViewAllocations.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewAllocations_ItemSelectionChanged);
			this.listViewAllocations.ColumnReordered += new System.Windows.Forms.ColumnReorderedEventHandler(this.listViewAllocations_ColumnReordered);
			this.listViewAllocations.CacheVirtualItems += new System.Windows.Forms.CacheVirtualItemsEventHandler(this.listViewAllocations_CacheVirtualItems);
			// 
			// columnHeaderSourceFile
			// 
			this.columnHeaderSourceFile.Tag = "SOURCE_FILE";
			this.columnHeaderSourceFile.Text = "Source File";
			this.columnHeaderSourceFile.Width = 106;
			// 
			// columnHeaderValue
			// 
			this.columnHeaderValue.Tag = "VALUE";
			this.columnHeaderValue.Text = "Value";
			this.columnHeaderValue.Width = 150;
			// 
			// columnHeaderHitCount
			// 
			this.columnHeaderHitCount.Tag = "HIT_COUNT";
			this.columnHeaderHitCount.Text = "Hit Count";
			this.columnHeaderHitCount.Width = 107;
			// 
			// columnHeaderLeakType
			// 
			this.columnHeaderLeakType.Tag = "LEAK_TYPE";
			this.columnHeaderLeakType.Text = "Leak Type";
			this.columnHeaderLeakType.Width = 104;
			// 
			// columnHeaderModuleName
			// 
			this.columnHeaderModuleName.Tag = "MODULE_NAME";
			this.columnHeaderModuleName.Text = "Module Name";
			this.columnHeaderModuleName.Width = 120;
			// 
			// columnHeaderModulePath
			// 
			this.columnHeaderModulePath.Tag = "MODULE_PATH";
			this.columnHeaderModulePath.Text = "Module Path";
			this.columnHeaderModulePath.Width = 83;
			// 
			// columnHeaderSize
			// 
			this.columnHeaderSize.Tag = "SIZE";
			this.columnHeaderSize.Text = "Size";
			this.columnHeaderSize.Width = 68;
			// 
			// columnHeaderPid
			// 
			this.columnHeaderPid.Tag = "PID";
			this.columnHeaderPid.Text = "Process Id";
			// 
			// columnHeaderTimestamp
			// 
			this.columnHeaderTimestamp.Tag = "Timestamp";
			this.columnHeaderTimestamp.Text = "Timestamp";
			// 
			// columnHeaderSequenceId
			// 
			this.columnHeaderSequenceId.Tag = "SEQUENCE_ID";
			this.columnHeaderSequenceId.Text = "Sequence #";
			// 
			// columnHeaderTid
			// 
			this.columnHeaderTid.Tag = "TID";
			this.columnHeaderTid.Text = "Thread Id";
			// 
			// contextMenuAllocation
			// 
			this.contextMenuAllocation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemAllocationShowSourceCode,
            toolStripSeparator12,
            this.menuItemAllocationCopy,
            this.menuItemAllocationCopyAll,
            toolStripMenuItem2,
            this.menuItemHideLeaksWithNoSourceFile,
            this.menuItemIgnoreExcludedModules,
            this.menuItemAllocationAddToExceptionList,
            this.menuItemAllocationHideKnownLeaks,
            this.toolStripSeparator15,
            this.menuItemAllocationSymbolLoadInformation,
            this.menuItemAllocationSymbolSettings});
			this.contextMenuAllocation.Name = "contextMenuAllocation";
			this.contextMenuAllocation.Size = new System.Drawing.Size(262, 220);
			this.contextMenuAllocation.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuAllocation_Opening);
			// 
			// menuItemAllocationShowSourceCode
			// 
			this.menuItemAllocationShowSourceCode.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
			this.menuItemAllocationShowSourceCode.Name = "menuItemAllocationShowSourceCode";
			this.menuItemAllocationShowSourceCode.Size = new System.Drawing.Size(261, 22);
			this.menuItemAllocationShowSourceCode.Text = "Show Source Code";
			this.menuItemAllocationShowSourceCode.Click += new System.EventHandler(this.menuItemAllocationShowSourceCode_Click);
			// 
			// toolStripSeparator12
			// 
			toolStripSeparator12.Name = "toolStripSeparator12";
			toolStripSeparator12.Size = new System.Drawing.Size(258, 6);
			// 
			// menuItemAllocationCopy
			// 
			this.menuItemAllocationCopy.Name = "menuItemAllocationCopy";
			this.menuItemAllocationCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
			this.menuItemAllocationCopy.Size = new System.Drawing.Size(261, 22);
			this.menuItemAllocationCopy.Text = "Copy";
			this.menuItemAllocationCopy.Click += new System.EventHandler(this.menuItemAllocationCopy_Click);
			// 
			// menuItemAllocationCopyAll
			// 
			this.menuItemAllocationCopyAll.Name = "menuItemAllocationCopyAll";
			this.menuItemAllocationCopyAll.Size = new System.Drawing.Size(261, 22);
			this.menuItemAllocationCopyAll.Text = "Copy All";
			this.menuItemAllocationCopyAll.Click += new System.EventHandler(this.menuItemAllocationCopyAll_Click);
			// 
			// toolStripMenuItem2
			// 
			toolStripMenuItem2.Name = "toolStripMenuItem2";
			toolStripMenuItem2.Size = new System.Drawing.Size(258, 6);
			// 
			// menuItemHideLeaksWithNoSourceFile
			// 
			this.menuItemHideLeaksWithNoSourceFile.AutoToolTip = true;
			this.menuItemHideLeaksWithNoSourceFile.Name = "menuItemHideLeaksWithNoSourceFile";
			this.menuItemHideLeaksWithNoSourceFile.Size = new System.Drawing.Size(261, 22);
			this.menuItemHideLeaksWithNoSourceFile.Text = "Hide Leaks With No Source File";
			this.menuItemHideLeaksWithNoSourceFile.Click += new System.EventHandler(this.menuItemHideLeaksWithNoSourceFile_Click);
			// 
			// menuItemIgnoreExcludedModules
			// 
			this.menuItemIgnoreExcludedModules.Name = "menuItemIgnoreExcludedModules";
			this.menuItemIgnoreExcludedModules.Size = new System.Drawing.Size(261, 22);
			this.menuItemIgnoreExcludedModules.Text = "Hide Leaks From Excluded Modules";
			this.menuItemIgnoreExcludedModules.Click += new System.EventHandler(this.menuItemIgnoreExcludedModules_Click);
			// 
			// menuItemAllocationAddToExceptionList
			// 
			this.menuItemAllocationAddToExceptionList.Name = "menuItemAllocationAddToExceptionList";
			this.menuItemAllocationAddToExceptionList.Size = new System.Drawing.Size(261, 22);
			this.menuItemAllocationAddToExceptionList.Text = "Hide Leaks From This Module";
			this.menuItemAllocationAddToExceptionList.Click += new System.EventHandler(this.menuItemAllocationAddToExceptionList_Click);
			// 
			// menuItemAllocationHideKnownLeaks
			// 
			this.menuItemAllocationHideKnownLeaks.Name = "menuItemAllocationHideKnownLeaks";
			this.menuItemAllocationHideKnownLeaks.Size = new System.Drawing.Size(261, 22);
			this.menuItemAllocationHideKnownLeaks.Text = "Hide Known Leaks";
			this.menuItemAllocationHideKnownLeaks.Click += new System.EventHandler(this.menuItemAllocationHideKnownLeaks_Click);
			// 
			// toolStripSeparator15
			// 
			this.toolStripSeparator15.Name = "toolStripSeparator15";
			this.toolStripSeparator15.Size = new System.Drawing.Size(258, 6);
			// 
			// menuItemAllocationSymbolLoadInformation
			// 
			this.menuItemAllocationSymbolLoadInformation.Name = "menuItemAllocationSymbolLoadInformation";
			this.menuItemAllocationSymbolLoadInformation.Size = new System.Drawing.Size(261, 22);
			this.menuItemAllocationSymbolLoadInformation.Text = "Symbol Load Information...";
			this.menuItemAllocationSymbolLoadInformation.Click += new System.EventHandler(this.menuItemAllocationSymbolLoadInformation_Click);
			// 
			// menuItemAllocationSymbolSettings
			// 
			this.menuItemAllocationSymbolSettings.Name = "menuItemAllocationSymbolSettings";
			this.menuItemAllocationSymbolSettings.Size = new System.Drawing.Size(261, 22);
			this.menuItemAllocationSymbolSettings.Text = "Symbol Settings...";
			this.menuItemAllocationSymbolSettings.Click += new System.EventHandler(this.menuItemAllocationSymbolSettings_Click);
			// 
			// toolStripToolBar
			// 
			this.toolStripToolBar.GripMargin = new System.Windows.Forms.Padding(0);
			this.toolStripToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.toolStripComboBoxModule,
            this.toolStripLabel2,
            this.toolStripComboBoxLeakType,
            this.buttonExport,
            this.buttonSelectColumns,
            this.toolStripSeparator});
			this.toolStripToolBar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
			this.toolStripToolBar.Location = new System.Drawing.Point(0, 0);
			this.toolStripToolBar.Name = "toolStripToolBar";
			this.toolStripToolBar.Size = new System.Drawing.Size(799, 23);
			this.toolStripToolBar.TabIndex = 9;
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Size = new System.Drawing.Size(48, 15);
			this.toolStripLabel1.Text = "Module";
			// 
			// toolStripComboBoxModule
			// 
			this.toolStripComboBoxModule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.toolStripComboBoxModule.DropDownWidth = 200;
			this.toolStripComboBoxModule.Name = "toolStripComboBoxModule";
			this.toolStripComboBoxModule.Size = new System.Drawing.Size(200, 23);
			this.toolStripComboBoxModule.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxModule_SelectedIndexChanged);
			this.toolStripComboBoxModule.DropDown += new System.EventHandler(this.toolStripComboBox_DropDown);
			// 
			// toolStripLabel2
			// 
			this.toolStripLabel2.Name = "toolStripLabel2";
			this.toolStripLabel2.Size = new System.Drawing.Size(57, 15);
			this.toolStripLabel2.Text = "Leak type";
			// 
			// toolStripComboBoxLeakType
			// 
			this.toolStripComboBoxLeakType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.toolStripComboBoxLeakType.DropDownWidth = 150;
			this.toolStripComboBoxLeakType.Name = "toolStripComboBoxLeakType";
			this.toolStripComboBoxLeakType.Size = new System.Drawing.Size(125, 23);
			this.toolStripComboBoxLeakType.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxLeakType_SelectedIndexChanged);
			this.toolStripComboBoxLeakType.DropDown += new System.EventHandler(this.toolStripComboBox_DropDown);
			// 
			// buttonExport
			// 
			this.buttonExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemExportToXml});
			this.buttonExport.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.Size = new System.Drawing.Size(69, 20);
			this.buttonExport.Text = "Export";
			this.buttonExport.ToolTipText = "Export snapshots";
			// 
			// menuItemExportToXml
			// 
			this.menuItemExportToXml.Name = "menuItemExportToXml";
			this.menuItemExportToXml.Size = new System.Drawing.Size(157, 22);
			this.menuItemExportToXml.Text = "Export to XML...";
			this.menuItemExportToXml.Click += new System.EventHandler(this.menuItemExportToXml_Click);
			// 
			// buttonSelectColumns
			// 
			this.buttonSelectColumns.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonSelectColumns.Name = "buttonSelectColumns";
			this.buttonSelectColumns.Size = new System.Drawing.Size(84, 20);
			this.buttonSelectColumns.Text = "Columns";
			this.buttonSelectColumns.ToolTipText = "Select Columns";
			// 
			// toolStripSeparator
			// 
			this.toolStripSeparator.Name = "toolStripSeparator";
			this.toolStripSeparator.Size = new System.Drawing.Size(6, 23);
			// 
			// toolStripFilter
			// 
			this.toolStripFilter.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripFilter.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonFilters,
            this.labelHiddenAllocationsInfoPlaceholder,
            this.labelShownAllocationsInfoPlaceholder});
			this.toolStripFilter.Location = new System.Drawing.Point(0, 23);
			this.toolStripFilter.Name = "toolStripFilter";
			this.toolStripFilter.Size = new System.Drawing.Size(799, 25);
			this.toolStripFilter.TabIndex = 11;
			// 
			// buttonFilters
			// 
			this.buttonFilters.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFilterHideLeaksWithNoSource,
            this.menuItemFiltersIgnoreExcludedModules,
            this.menuItemFiltersHideKnownLeaks,
            this.toolStripMenuItem3,
            this.menuItemViewExceptionsSettings});
			this.buttonFilters.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonFilters.Name = "buttonFilters";
			this.buttonFilters.Size = new System.Drawing.Size(67, 22);
			this.buttonFilters.Text = "Filters";
			// 
			// menuItemFilterHideLeaksWithNoSource
			// 
			this.menuItemFilterHideLeaksWithNoSource.Name = "menuItemFilterHideLeaksWithNoSource";
			this.menuItemFilterHideLeaksWithNoSource.Size = new System.Drawing.Size(261, 22);
			this.menuItemFilterHideLeaksWithNoSource.Text = "Hide Leaks With No Source File";
			this.menuItemFilterHideLeaksWithNoSource.Click += new System.EventHandler(this.menuItemFilterHideLeaksWithNoSource_Click);
			// 
			// menuItemFiltersIgnoreExcludedModules
			// 
			this.menuItemFiltersIgnoreExcludedModules.Name = "menuItemFiltersIgnoreExcludedModules";
			this.menuItemFiltersIgnoreExcludedModules.Size = new System.Drawing.Size(261, 22);
			this.menuItemFiltersIgnoreExcludedModules.Text = "Hide Leaks From Excluded Modules";
			this.menuItemFiltersIgnoreExcludedModules.Click += new System.EventHandler(this.menuItemFiltersIgnoreExcludedModules_Click);
			// 
			// menuItemFiltersHideKnownLeaks
			// 
			this.menuItemFiltersHideKnownLeaks.Name = "menuItemFiltersHideKnownLeaks";
			this.menuItemFiltersHideKnownLeaks.Size = new System.Drawing.Size(261, 22);
			this.menuItemFiltersHideKnownLeaks.Text = "Hide Known Leaks";
			this.menuItemFiltersHideKnownLeaks.Click += new System.EventHandler(this.menuItemFiltersHideKnownLeaks_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(258, 6);
			// 
			// menuItemViewExceptionsSettings
			// 
			this.menuItemViewExceptionsSettings.Name = "menuItemViewExceptionsSettings";
			this.menuItemViewExceptionsSettings.Size = new System.Drawing.Size(261, 22);
			this.menuItemViewExceptionsSettings.Text = "View Exceptions...";
			this.menuItemViewExceptionsSettings.Click += new System.EventHandler(this.menuItemViewExceptionsSettings_Click);
			// 
			// labelHiddenAllocationsInfoPlaceholder
			// 
			this.labelHiddenAllocationsInfoPlaceholder.BackColor = System.Drawing.Color.Red;
			this.labelHiddenAllocationsInfoPlaceholder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.labelHiddenAllocationsInfoPlaceholder.ForeColor = System.Drawing.Color.Red;
			this.labelHiddenAllocationsInfoPlaceholder.Name = "labelHiddenAllocationsInfoPlaceholder";
			this.labelHiddenAllocationsInfoPlaceholder.Size = new System.Drawing.Size(213, 22);
			this.labelHiddenAllocationsInfoPlaceholder.Text = "labelHiddenAllocationsInfoPlaceholder";
			this.labelHiddenAllocationsInfoPlaceholder.Visible = false;
			// 
			// labelShownAllocationsInfoPlaceholder
			// 
			this.labelShownAllocationsInfoPlaceholder.Name = "labelShownAllocationsInfoPlaceholder";
			this.labelShownAllocationsInfoPlaceholder.Size = new System.Drawing.Size(210, 22);
			this.labelShownAllocationsInfoPlaceholder.Text = "labelShownAllocationsInfoPlaceholder";
			this.labelShownAllocationsInfoPlaceholder.Visible = false;
			// 
			// backgroundWorkerCopyAllocationsToClipboard
			// 
			this.backgroundWorkerCopyAllocationsToClipboard.WorkerReportsProgress = true;
			this.backgroundWorkerCopyAllocationsToClipboard.WorkerSupportsCancellation = true;
			this.backgroundWorkerCopyAllocationsToClipboard.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerCopyAllocationsToClipboard_DoWork);
			// 
			// backgroundWorkerExportToXml
			// 
			this.backgroundWorkerExportToXml.WorkerReportsProgress = true;
			this.backgroundWorkerExportToXml.WorkerSupportsCancellation = true;
			this.backgroundWorkerExportToXml.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerExportToXml_DoWork);
			// 
			// saveFileDialogExportToXml
			// 
			this.saveFileDialogExportToXml.DefaultExt = "xml";
			this.saveFileDialogExportToXml.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
			// 
			// AllocationsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(tableLayoutPanel1);
			this.Name = "AllocationsControl";
			this.Size = new System.Drawing.Size(799, 435);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			this.contextMenuAllocation.ResumeLayout(false);
			this.toolStripToolBar.ResumeLayout(false);
			this.toolStripToolBar.PerformLayout();
			this.toolStripFilter.ResumeLayout(false);
			this.toolStripFilter.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private LanriTo.UI.ToolStripEx toolStripToolBar;
		private System.Windows.Forms.ToolStripLabel toolStripLabel1;
		private System.Windows.Forms.ToolStripComboBox toolStripComboBoxModule;
		private System.Windows.Forms.ToolStripLabel toolStripLabel2;
		private System.Windows.Forms.ToolStripComboBox toolStripComboBoxLeakType;
		private System.Windows.Forms.ToolStripDropDownButton buttonFilters;
		private System.Windows.Forms.ToolStripMenuItem menuItemFilterHideLeaksWithNoSource;
		private System.Windows.Forms.ToolStripMenuItem menuItemFiltersIgnoreExcludedModules;
		private System.Windows.Forms.ToolStripMenuItem menuItemFiltersHideKnownLeaks;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem menuItemViewExceptionsSettings;
		private System.Windows.Forms.ToolStripDropDownButton buttonExport;
		private System.Windows.Forms.ToolStripMenuItem menuItemExportToXml;
		private System.Windows.Forms.ToolStripDropDownButton buttonSelectColumns;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
		private System.Windows.Forms.ListView listViewAllocations;
		internal System.Windows.Forms.ColumnHeader columnHeaderSourceFile;
		internal System.Windows.Forms.ColumnHeader columnHeaderValue;
		internal System.Windows.Forms.ColumnHeader columnHeaderHitCount;
		internal System.Windows.Forms.ColumnHeader columnHeaderLeakType;
		internal System.Windows.Forms.ColumnHeader columnHeaderModuleName;
		internal System.Windows.Forms.ColumnHeader columnHeaderModulePath;
		internal System.Windows.Forms.ColumnHeader columnHeaderSize;
		internal System.Windows.Forms.ColumnHeader columnHeaderPid;
		internal System.Windows.Forms.ColumnHeader columnHeaderTimestamp;
		private System.ComponentModel.BackgroundWorker backgroundWorkerCopyAllocationsToClipboard;
		private System.Windows.Forms.ContextMenuStrip contextMenuAllocation;
		private System.Windows.Forms.ToolStripMenuItem menuItemAllocationShowSourceCode;
		private System.Windows.Forms.ToolStripMenuItem menuItemAllocationCopy;
		private System.Windows.Forms.ToolStripMenuItem menuItemAllocationCopyAll;
		private System.Windows.Forms.ToolStripMenuItem menuItemHideLeaksWithNoSourceFile;
		private System.Windows.Forms.ToolStripMenuItem menuItemIgnoreExcludedModules;
		private System.Windows.Forms.ToolStripMenuItem menuItemAllocationAddToExceptionList;
		private System.Windows.Forms.ToolStripMenuItem menuItemAllocationHideKnownLeaks;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
		private System.Windows.Forms.ToolStripMenuItem menuItemAllocationSymbolLoadInformation;
		private System.Windows.Forms.ToolStripMenuItem menuItemAllocationSymbolSettings;
		private System.ComponentModel.BackgroundWorker backgroundWorkerExportToXml;
		private System.Windows.Forms.SaveFileDialog saveFileDialogExportToXml;
		internal System.Windows.Forms.ColumnHeader columnHeaderSequenceId;
		internal System.Windows.Forms.ColumnHeader columnHeaderTid;
		private System.Windows.Forms.ToolStripLabel labelHiddenAllocationsInfoPlaceholder;
		private System.Windows.Forms.ToolStripLabel labelShownAllocationsInfoPlaceholder;
		private System.Windows.Forms.ToolStrip toolStripFilter;
	}
}
