using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LanriTo.SnapshotDb;
using DeleakerSDK;

namespace LanriTo.UI
{
    partial class ModulesControl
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
            if (disposing && (components != null))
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
            this.listViewModules = new System.Windows.Forms.ListView();
            this.columnHeaderModulesModuleName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderModulesModulePath = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderModulesSymbolStatus = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderModulesSymbolName = new System.Windows.Forms.ColumnHeader();
            this.contextMenuModule = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemModuleSymbolLoadInformation = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemModuleSymbolSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemModuleAddToExceptionList = new System.Windows.Forms.ToolStripMenuItem();
            ToolStripSeparator separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemModuleCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemModuleCopyAll = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuModule.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripSeparator13
            // 
            separator1.Name = "toolStripSeparator13";
            separator1.Size = new System.Drawing.Size(228, 6);
            // 
            // listViewModules
            // 
            this.listViewModules.AllowColumnReorder = true;
            this.listViewModules.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewModules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderModulesModuleName,
            this.columnHeaderModulesModulePath,
            this.columnHeaderModulesSymbolStatus,
            this.columnHeaderModulesSymbolName});
            this.listViewModules.ContextMenuStrip = this.contextMenuModule;
            this.listViewModules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewModules.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.listViewModules.FullRowSelect = true;
            this.listViewModules.HideSelection = false;
            this.listViewModules.Location = new System.Drawing.Point(0, 0);
            this.listViewModules.Margin = new System.Windows.Forms.Padding(0);
            this.listViewModules.Name = "listViewModules";
            this.listViewModules.Size = new System.Drawing.Size(556, 294);
            this.listViewModules.TabIndex = 4;
            this.listViewModules.UseCompatibleStateImageBehavior = false;
            this.listViewModules.View = System.Windows.Forms.View.Details;
            this.listViewModules.DoubleClick += new System.EventHandler(this.listViewModules_DoubleClick);
            this.listViewModules.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewModules_ColumnClick);
            this.listViewModules.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewModules_ItemSelectionChanged);
            // 
            // columnHeaderModulesModuleName
            // 
            this.columnHeaderModulesModuleName.Text = "Name";
            this.columnHeaderModulesModuleName.Width = 89;
            // 
            // columnHeaderModulesModulePath
            // 
            this.columnHeaderModulesModulePath.Text = "Path";
            this.columnHeaderModulesModulePath.Width = 144;
            // 
            // columnHeaderModulesSymbolStatus
            // 
            this.columnHeaderModulesSymbolStatus.Text = "Symbol Status";
            this.columnHeaderModulesSymbolStatus.Width = 305;
            // 
            // columnHeaderModulesSymbolName
            // 
            this.columnHeaderModulesSymbolName.Text = "Symbol Name";
            this.columnHeaderModulesSymbolName.Width = 118;
            // 
            // contextMenuModule
            // 
            this.contextMenuModule.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemModuleSymbolLoadInformation,
            this.menuItemModuleSymbolSettings,
            this.toolStripSeparator16,
            this.menuItemModuleAddToExceptionList,
            separator1,
            this.menuItemModuleCopy,
            this.menuItemModuleCopyAll});
            this.contextMenuModule.Name = "contextMenuModule";
            this.contextMenuModule.Size = new System.Drawing.Size(232, 126);
            // 
            // menuItemModuleSymbolLoadInformation
            // 
            this.menuItemModuleSymbolLoadInformation.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.menuItemModuleSymbolLoadInformation.Name = "menuItemModuleSymbolLoadInformation";
            this.menuItemModuleSymbolLoadInformation.Size = new System.Drawing.Size(231, 22);
            this.menuItemModuleSymbolLoadInformation.Text = "Symbol Load Information...";
            this.menuItemModuleSymbolLoadInformation.Click += new System.EventHandler(this.menuItemModuleSymbolLoadInformation_Click);
            // 
            // menuItemModuleSymbolSettings
            // 
            this.menuItemModuleSymbolSettings.Name = "menuItemModuleSymbolSettings";
            this.menuItemModuleSymbolSettings.Size = new System.Drawing.Size(231, 22);
            this.menuItemModuleSymbolSettings.Text = "Symbol Settings...";
            this.menuItemModuleSymbolSettings.Click += new System.EventHandler(this.menuItemModuleSymbolSettings_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(228, 6);
            // 
            // menuItemModuleAddToExceptionList
            // 
            this.menuItemModuleAddToExceptionList.Name = "menuItemModuleAddToExceptionList";
            this.menuItemModuleAddToExceptionList.Size = new System.Drawing.Size(231, 22);
            this.menuItemModuleAddToExceptionList.Text = "Hide Leaks From This Module";
            this.menuItemModuleAddToExceptionList.Click += new System.EventHandler(this.menuItemModuleAddToExceptionList_Click);
            // 
            // menuItemModuleCopy
            // 
            this.menuItemModuleCopy.Name = "menuItemModuleCopy";
            this.menuItemModuleCopy.ShortcutKeys = ((Keys)((Keys.Control | Keys.C)));
            this.menuItemModuleCopy.Size = new System.Drawing.Size(231, 22);
            this.menuItemModuleCopy.Text = "Copy";
            this.menuItemModuleCopy.Click += new System.EventHandler(this.menuItemModuleCopy_Click);
            // 
            // menuItemModuleCopyAll
            // 
            this.menuItemModuleCopyAll.Name = "menuItemModuleCopyAll";
            this.menuItemModuleCopyAll.Size = new System.Drawing.Size(231, 22);
            this.menuItemModuleCopyAll.Text = "Copy All";
            this.menuItemModuleCopyAll.Click += new System.EventHandler(this.menuItemModuleCopyAll_Click);
            // 
            // ModulesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listViewModules);
            this.Name = "ModulesControl";
            this.Size = new System.Drawing.Size(556, 294);            
            this.contextMenuModule.ResumeLayout(false);
            this.ResumeLayout(false);            
        }

        #endregion

        private ListView listViewModules;
        internal ColumnHeader columnHeaderModulesModuleName;
        internal ColumnHeader columnHeaderModulesModulePath;
        internal ColumnHeader columnHeaderModulesSymbolStatus;
        internal ColumnHeader columnHeaderModulesSymbolName;
        private ContextMenuStrip contextMenuModule;
        private ToolStripMenuItem menuItemModuleSymbolLoadInformation;
        private ToolStripMenuItem menuItemModuleSymbolSettings;
        private ToolStripSeparator toolStripSeparator16;
        private ToolStripMenuItem menuItemModuleAddToExceptionList;
        private ToolStripMenuItem menuItemModuleCopy;
        private ToolStripMenuItem menuItemModuleCopyAll;
    }
}
