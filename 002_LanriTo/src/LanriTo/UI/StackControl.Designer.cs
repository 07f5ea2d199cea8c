namespace LanriTo.UI
{
    partial class StackControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
            this.contextMenuStack = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemStackShowSourceCode = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemStackCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemStackCopyAll = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemStackAddFunctionToExceptionList = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemStackAddFunctionWithModuleNameToExceptionList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemStackSymbolLoadInformation = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemStackSymbolsSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemShowFullStack = new System.Windows.Forms.ToolStripMenuItem();
            this.listViewStack = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSource = new System.Windows.Forms.ColumnHeader();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.StackToolbar = new ToolStripEx();
            this.buttonGoToSourceCode = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.buttonCopySelectedStackEntries = new System.Windows.Forms.ToolStripButton();
            this.buttonCopyStack = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuStack.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.StackToolbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripSeparator10
            // 
            toolStripSeparator10.Name = "toolStripSeparator10";
            toolStripSeparator10.Size = new System.Drawing.Size(215, 6);
            // 
            // toolStripSeparator11
            // 
            toolStripSeparator11.Name = "toolStripSeparator11";
            toolStripSeparator11.Size = new System.Drawing.Size(215, 6);
            // 
            // contextMenuStack
            // 
            this.contextMenuStack.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemStackShowSourceCode,
            toolStripSeparator10,
            this.menuItemStackCopy,
            this.menuItemStackCopyAll,
            toolStripSeparator11,
            this.menuItemStackAddFunctionToExceptionList,
            this.menuItemStackAddFunctionWithModuleNameToExceptionList,
            this.toolStripSeparator3,
            this.menuItemStackSymbolLoadInformation,
            this.menuItemStackSymbolsSettings,
            this.toolStripSeparator14,
            this.menuItemShowFullStack});
            this.contextMenuStack.Name = "contextMenuStack";
            this.contextMenuStack.Size = new System.Drawing.Size(219, 204);
            this.contextMenuStack.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStack_Opening);
            // 
            // menuItemStackShowSourceCode
            // 
            this.menuItemStackShowSourceCode.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.menuItemStackShowSourceCode.Name = "menuItemStackShowSourceCode";
            this.menuItemStackShowSourceCode.Size = new System.Drawing.Size(218, 22);
            this.menuItemStackShowSourceCode.Text = "Show Source Code";
            this.menuItemStackShowSourceCode.Click += new System.EventHandler(this.menuItemStackShowSourceCode_Click);
            // 
            // menuItemStackCopy
            // 
            this.menuItemStackCopy.Name = "menuItemStackCopy";
            this.menuItemStackCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.menuItemStackCopy.Size = new System.Drawing.Size(218, 22);
            this.menuItemStackCopy.Text = "Copy";
            this.menuItemStackCopy.Click += new System.EventHandler(this.menuItemStackCopy_Click);
            // 
            // menuItemStackCopyAll
            // 
            this.menuItemStackCopyAll.Name = "menuItemStackCopyAll";
            this.menuItemStackCopyAll.Size = new System.Drawing.Size(218, 22);
            this.menuItemStackCopyAll.Text = "Copy All";
            this.menuItemStackCopyAll.Click += new System.EventHandler(this.menuItemStackCopyAll_Click);
            // 
            // menuItemStackAddFunctionToExceptionList
            // 
            this.menuItemStackAddFunctionToExceptionList.Name = "menuItemStackAddFunctionToExceptionList";
            this.menuItemStackAddFunctionToExceptionList.Size = new System.Drawing.Size(218, 22);
            this.menuItemStackAddFunctionToExceptionList.Text = "toolStripMenuItem5";
            this.menuItemStackAddFunctionToExceptionList.Click += new System.EventHandler(this.menuItemStackAddFunctionToExceptionList_Click);
            // 
            // menuItemStackAddFunctionWithModuleNameToExceptionList
            // 
            this.menuItemStackAddFunctionWithModuleNameToExceptionList.Name = "menuItemStackAddFunctionWithModuleNameToExceptionList";
            this.menuItemStackAddFunctionWithModuleNameToExceptionList.Size = new System.Drawing.Size(218, 22);
            this.menuItemStackAddFunctionWithModuleNameToExceptionList.Text = "toolStripMenuItem5";
            this.menuItemStackAddFunctionWithModuleNameToExceptionList.Click += new System.EventHandler(this.menuItemStackAddFunctionWithModuleNameToExceptionList_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(215, 6);
            // 
            // menuItemStackSymbolLoadInformation
            // 
            this.menuItemStackSymbolLoadInformation.Name = "menuItemStackSymbolLoadInformation";
            this.menuItemStackSymbolLoadInformation.Size = new System.Drawing.Size(218, 22);
            this.menuItemStackSymbolLoadInformation.Text = "Symbol Load Information...";
            this.menuItemStackSymbolLoadInformation.Click += new System.EventHandler(this.menuItemStackSymbolLoadInformation_Click);
            // 
            // menuItemStackSymbolsSettings
            // 
            this.menuItemStackSymbolsSettings.Name = "menuItemStackSymbolsSettings";
            this.menuItemStackSymbolsSettings.Size = new System.Drawing.Size(218, 22);
            this.menuItemStackSymbolsSettings.Text = "Symbol Settings...";
            this.menuItemStackSymbolsSettings.Click += new System.EventHandler(this.menuItemStackSymbolsSettings_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(215, 6);
            // 
            // menuItemShowFullStack
            // 
            this.menuItemShowFullStack.Name = "menuItemShowFullStack";
            this.menuItemShowFullStack.Size = new System.Drawing.Size(218, 22);
            this.menuItemShowFullStack.Text = "Show Full Stack";
            this.menuItemShowFullStack.Click += new System.EventHandler(this.menuItemShowFullStack_Click);
            // 
            // listViewStack
            // 
            this.listViewStack.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewStack.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderSource});
            this.listViewStack.ContextMenuStrip = this.contextMenuStack;
            this.listViewStack.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewStack.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.listViewStack.FullRowSelect = true;
            this.listViewStack.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewStack.HideSelection = false;
            this.listViewStack.Location = new System.Drawing.Point(3, 26);
            this.listViewStack.Name = "listViewStack";
            this.listViewStack.Size = new System.Drawing.Size(663, 340);
            this.listViewStack.TabIndex = 9;
            this.listViewStack.UseCompatibleStateImageBehavior = false;
            this.listViewStack.View = System.Windows.Forms.View.Details;
            this.listViewStack.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewStack_ItemSelectionChanged);
            this.listViewStack.DoubleClick += new System.EventHandler(this.listViewStack_DoubleClick);
            this.listViewStack.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewStack_KeyDown);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Name";
            // 
            // columnHeaderSource
            // 
            this.columnHeaderSource.Text = "Source File";
            this.columnHeaderSource.Width = 138;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.StackToolbar, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.listViewStack, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(669, 369);
            this.tableLayoutPanel1.TabIndex = 10;
            // 
            // StackToolbar
            // 
            this.StackToolbar.GripMargin = new System.Windows.Forms.Padding(0);
            this.StackToolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.StackToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonGoToSourceCode,
            this.toolStripSeparator1,
            this.buttonCopySelectedStackEntries,
            this.buttonCopyStack,
            this.toolStripSeparator2});
            this.StackToolbar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.StackToolbar.Location = new System.Drawing.Point(0, 0);
            this.StackToolbar.Name = "StackToolbar";
            this.StackToolbar.Padding = new System.Windows.Forms.Padding(0);
            this.StackToolbar.Size = new System.Drawing.Size(669, 23);
            this.StackToolbar.TabIndex = 10;
            this.StackToolbar.Text = "toolStripEx1";
            // 
            // buttonGoToSourceCode
            // 
            this.buttonGoToSourceCode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonGoToSourceCode.Name = "buttonGoToSourceCode";
            this.buttonGoToSourceCode.Size = new System.Drawing.Size(126, 20);
            this.buttonGoToSourceCode.Text = "Show Source Code";
            this.buttonGoToSourceCode.ToolTipText = "Follow to source code";
            this.buttonGoToSourceCode.Click += new System.EventHandler(this.buttonGoToSourceCode_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
            // 
            // buttonCopySelectedStackEntries
            // 
            this.buttonCopySelectedStackEntries.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonCopySelectedStackEntries.Name = "buttonCopySelectedStackEntries";
            this.buttonCopySelectedStackEntries.Size = new System.Drawing.Size(55, 20);
            this.buttonCopySelectedStackEntries.Text = "Copy";
            this.buttonCopySelectedStackEntries.ToolTipText = "Copy selected stack entries to clipboard";
            this.buttonCopySelectedStackEntries.Click += new System.EventHandler(this.buttonCopySelectedStackEntries_Click);
            // 
            // buttonCopyStack
            // 
            this.buttonCopyStack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonCopyStack.Name = "buttonCopyStack";
            this.buttonCopyStack.Size = new System.Drawing.Size(72, 20);
            this.buttonCopyStack.Text = "Copy All";
            this.buttonCopyStack.ToolTipText = "Copy the stack to clipboard";
            this.buttonCopyStack.Click += new System.EventHandler(this.buttonCopyStack_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
            // 
            // StackControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "StackControl";
            this.Size = new System.Drawing.Size(669, 369);
            this.contextMenuStack.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.StackToolbar.ResumeLayout(false);
            this.StackToolbar.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ContextMenuStrip contextMenuStack;
        private System.Windows.Forms.ToolStripMenuItem menuItemStackShowSourceCode;
        private System.Windows.Forms.ToolStripMenuItem menuItemStackCopy;
        private System.Windows.Forms.ToolStripMenuItem menuItemStackCopyAll;
        private System.Windows.Forms.ToolStripMenuItem menuItemStackAddFunctionToExceptionList;
        private System.Windows.Forms.ToolStripMenuItem menuItemStackAddFunctionWithModuleNameToExceptionList;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem menuItemStackSymbolLoadInformation;
        private System.Windows.Forms.ToolStripMenuItem menuItemStackSymbolsSettings;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripMenuItem menuItemShowFullStack;
        private System.Windows.Forms.ListView listViewStack;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ToolStripEx StackToolbar;
        private System.Windows.Forms.ToolStripButton buttonGoToSourceCode;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton buttonCopySelectedStackEntries;
        private System.Windows.Forms.ToolStripButton buttonCopyStack;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        internal System.Windows.Forms.ColumnHeader columnHeaderSource;
    }
}
