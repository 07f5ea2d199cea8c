namespace LanriTo.UI {
  public partial class ClrObjectsControl : System.Windows.Forms.UserControl {
    private System.ComponentModel.IContainer components;

    #region Component Designer generated code
    protected override void Dispose( bool Disposing ) {
      if (Disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose( Disposing );
    }

    private void InitializeComponent() {
      this.listViewObjects = new ClrClassesListView();
      this.columnHeaderClassName = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderCount = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderTotalSize = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderPid = new System.Windows.Forms.ColumnHeader();
      this.SuspendLayout();
      this.listViewObjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
      this.columnHeaderClassName,
      this.columnHeaderCount,
      this.columnHeaderTotalSize,
      this.columnHeaderPid});
      this.listViewObjects.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listViewObjects.FullRowSelect = true;
      this.listViewObjects.HideSelection = false;
      this.listViewObjects.Location = new System.Drawing.Point(0, 0);
      this.listViewObjects.Margin = new System.Windows.Forms.Padding(0);
      this.listViewObjects.Name = "listViewObjects";
      this.listViewObjects.Size = new System.Drawing.Size(483, 333);
      this.listViewObjects.TabIndex = 0;
      this.listViewObjects.UseCompatibleStateImageBehavior = false;
      this.listViewObjects.View = System.Windows.Forms.View.Details;
      this.listViewObjects.VirtualMode = true;
      this.listViewObjects.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewObjects_ColumnClick);
      this.listViewObjects.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.listViewObjects_RetrieveVirtualItem);
      this.listViewObjects.CacheVirtualItems += new System.Windows.Forms.CacheVirtualItemsEventHandler(this.listViewObjects_CacheVirtualItems);
      // 
      // columnHeaderClassName
      // 
      this.columnHeaderClassName.Text = "Class Name";
      this.columnHeaderClassName.Width = 139;
      // 
      // columnHeaderCount
      // 
      this.columnHeaderCount.Text = "Count";
      // 
      // columnHeaderTotalSize
      // 
      this.columnHeaderTotalSize.Text = "Total Size";
      this.columnHeaderTotalSize.Width = 180;
      // 
      // columnHeaderPid
      // 
      this.columnHeaderPid.Text = "Process Id";
      this.columnHeaderPid.Width = 72;
      // 
      // ClrObjectsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.listViewObjects);
      this.Name = "ClrObjectsControl";
      this.Size = new System.Drawing.Size(483, 333);
      this.ResumeLayout(false);

    }

  #endregion

    internal ClrClassesListView listViewObjects;
    internal System.Windows.Forms.ColumnHeader columnHeaderClassName;
    internal System.Windows.Forms.ColumnHeader columnHeaderTotalSize;
    internal System.Windows.Forms.ColumnHeader columnHeaderCount;
    internal System.Windows.Forms.ColumnHeader columnHeaderPid;
  }
}
