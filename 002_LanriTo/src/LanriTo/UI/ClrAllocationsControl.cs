/*
 * Hosts three linked views of managed allocations in one user control: a class list on the left,
 * the objects of the picked class at top right, and the shadow stack of the picked object at
 * bottom right. The constructor only builds the layout, and Initialize must run next, since it
 * stores the host control that the toolbar click handler reads and it wires up the selection
 * handlers. Initialize also lifts each area's view out of its tab control into a plain panel under
 * a one-button toolbar. Data then flows one way: UpdateView hands in a snapshot, picking a class
 * refills the objects list, and picking an object refills the shadow stack.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DeleakerSDK;
using System.ComponentModel;

namespace LanriTo.UI {
        public class ClrAllocationsControl : UserControl, IHostedByDeleakerControl {
                /// <summary>
                /// Passes through to the list view inside the classes control, so callers can reach
                /// the class list without touching the inner control.
                /// </summary>
                public ClrClassesListView ClrClassesListView {
                        get { return clrClassesControl.ClrClassesListView; }
                }

                /// <summary>
                /// Gives code in the same assembly the whole classes control, not only its list
                /// view.
                /// </summary>
                internal ClrClassesControl ClrClassesControl {
                        get { return clrClassesControl; }
                }

                /// <summary>
                /// Only builds the controls and their layout; the toolbar buttons have no click
                /// handlers and no images until Initialize runs.
                /// </summary>
                public ClrAllocationsControl () {
                        InitializeComponent ();
                }

                /// <summary>
                /// Repeats one pattern for the classes, objects and shadow-stack areas: set the
                /// toolbar image, move the tab page contents into a new fill panel, swap that panel
                /// in for the tab control, tag the button with its panel, hook and click the
                /// button. A second call would subscribe every click and selection handler again.
                /// </summary>
                public void Initialize (DeleakerControl deleakerControl) {
                        // Must be stored before any PerformClick below, because
                        // OnSelectPanelButtonClick asks this control's Host for the theme
                        // provider.
                        _deleakerControl = deleakerControl;
                        // Passes the same host on to the embedded classes control.
                        clrClassesControl.Initialize (deleakerControl);

                        // The button image comes from resources here; the layout code sets only
                        // text, size and transparency.
                        buttonClrClasses.Image = Resources.ClrClassesImage;
                        // Zero margin and fill docking let the new panel take the whole cell the
                        // tab control had.
                        Panel panel = new Panel ();
                        panel.Margin = new Padding (0);
                        panel.Dock = DockStyle.Fill;
                        // Each tab page holds one panel from the layout code; adding it to the new
                        // panel takes it out of the tab page, so the tab page is left empty.
                        foreach (TabPage tabPage in tabControlClrClasses.TabPages) {
                                foreach (Control c in tabPage.Controls) {
                                        panel.Controls.Add (c);
                                }
                        }
                        // Removing the tab control drops the tab header strip, so only the toolbar
                        // button names the area from here on.
                        tableLayoutPanelClrClasses.Controls.Remove (tabControlClrClasses);
                        // RowCount is 2 for this table, so RowCount - 1 is row 1, the 100 percent
                        // row under the auto-sized toolbar row 0.
                        tableLayoutPanelClrClasses.Controls.Add (panel, 0, tableLayoutPanelClrClasses.RowCount - 1);
                        // The click handler and the loop below both cast Tag to Panel, so any
                        // ToolStripButton on this strip needs a Panel in Tag before the loop runs.
                        buttonClrClasses.Tag = panelClrClasses;
                        // The strip holds just buttonClrClasses, so this hooks one button and
                        // docks panelClrClasses to fill.
                        foreach (ToolStripItem item in toolStripExClrClasses.Items) {
                                ToolStripButton b = item as ToolStripButton;
                                if (b != null) {
                                        b.Click += new EventHandler (OnSelectPanelButtonClick);
                                        ((Panel)b.Tag).Dock = DockStyle.Fill;
                                }
                        }
                        // Runs OnSelectPanelButtonClick at once, which marks the button as chosen
                        // and makes panelClrClasses visible.
                        buttonClrClasses.PerformClick ();
                        // From now on each change of class selection refills the objects list
                        // through clrClassesListView_SelectedIndexChanged.
                        clrClassesControl.ClrClassesListView.SelectedIndexChanged += new EventHandler (clrClassesListView_SelectedIndexChanged);

                        // Same steps as the classes area, for the objects list in the upper half
                        // of the right-hand split.
                        buttonClrObjects.Image = Resources.ClrObjectsImage;
                        panel = new Panel ();
                        panel.Margin = new Padding (0);
                        panel.Dock = DockStyle.Fill;
                        foreach (TabPage tabPage in tabControlClrObjects.TabPages) {
                                foreach (Control c in tabPage.Controls) {
                                        panel.Controls.Add (c);
                                }
                        }
                        tableLayoutPanelClrObjects.Controls.Remove (tabControlClrObjects);
                        // RowCount is 2 here as well, so the panel lands in row 1 below the
                        // toolbar.
                        tableLayoutPanelClrObjects.Controls.Add (panel, 0, tableLayoutPanelClrObjects.RowCount - 1);
                        // Tags the button with panelClrObjects for the cast in
                        // OnSelectPanelButtonClick.
                        buttonClrObjects.Tag = panelClrObjects;
                        foreach (ToolStripItem item in toolStripClrObjects.Items) {
                                ToolStripButton b = item as ToolStripButton;
                                if (b != null) {
                                        b.Click += new EventHandler (OnSelectPanelButtonClick);
                                        ((Panel)b.Tag).Dock = DockStyle.Fill;
                                }
                        }
                        // Marks the Objects button and shows panelClrObjects.
                        buttonClrObjects.PerformClick ();
                        // Each change of object selection now refills the shadow stack through
                        // clrClassObjectsListView_SelectedIndexChanged.
                        clrClassObjectsListView.SelectedIndexChanged += new EventHandler(clrClassObjectsListView_SelectedIndexChanged);

                        // Same steps once more, for the shadow stack in the lower half of the
                        // right-hand split.
                        buttonShadowStack.Image = Resources.ShadowStackImage;
                        panel = new Panel ();
                        panel.Margin = new Padding (0);
                        panel.Dock = DockStyle.Fill;
                        foreach (TabPage tabPage in tabControlClrObject.TabPages) {
                                foreach (Control c in tabPage.Controls) {
                                        panel.Controls.Add (c);
                                }
                        }
                        tableLayoutPanelClrObject.Controls.Remove (tabControlClrObject);
                        // Row 1 again, since this table also has RowCount 2.
                        tableLayoutPanelClrObject.Controls.Add (panel, 0, tableLayoutPanelClrObject.RowCount - 1);
                        buttonShadowStack.Tag = panelShadowStack;
                        foreach (ToolStripItem item in toolStripClrObject.Items) {
                                ToolStripButton b = item as ToolStripButton;
                                if (b != null) {
                                        b.Click += new EventHandler (OnSelectPanelButtonClick);
                                        ((Panel)b.Tag).Dock = DockStyle.Fill;
                                }
                        }
                        // Marks the Shadow Stack button and shows panelShadowStack; all three
                        // areas are visible once Initialize returns.
                        buttonShadowStack.PerformClick ();
                }

                /// <summary>
                /// Shows the classes of the picked snapshot, or nothing for null. Refilling the class
                /// list selects its first class, which refills the other two views.
                /// </summary>
                internal void UpdateView (LanriTo.SnapshotDb.Snapshot snapshot) {
                        // Set before the class list is refilled, so the shadow-stack view already
                        // holds the new snapshot when a selection made during the refill reaches
                        // it.
                        clrShadowStackListView.Snapshot = snapshot;
                        // Empties the objects list first, so objects from the previous snapshot do
                        // not stay on screen if the refill leaves no class selected, for example
                        // with a null snapshot.
                        clrClassObjectsListView.Update (null, null);
                        clrClassesControl.UpdateView (snapshot);
                }

                /// <summary>
                /// Marks the clicked button as chosen and shows only its panel, going over every
                /// ToolStripButton on the same strip. Each strip here has one button, so a click
                /// always leaves that button chosen and its panel visible; the loop would hide the
                /// panels of other buttons if more were added to a strip.
                /// </summary>
                void OnSelectPanelButtonClick (object sender, EventArgs e) {
                        ToolStripButton b = (ToolStripButton)sender;
                        // Read on every click, so this fails with a null reference if a button is
                        // clicked before Initialize has stored the host.
                        IThemeProvider themeProvider = _deleakerControl.Host.GetThemeProvider ();
                        foreach (ToolStripItem item in b.Owner.Items) {
                                ToolStripButton bt = item as ToolStripButton;
                                if (bt != null) {
                                        // With no theme provider the chosen button is shown by
                                        // background color; with one, CheckState is set instead
                                        // and left for the themed renderer to draw.
                                        if (themeProvider == null)
                                                bt.BackColor = bt == b ? SystemColors.GradientActiveCaption : SystemColors.Control;
                                        else
                                                bt.CheckState = bt == b ? CheckState.Checked : CheckState.Unchecked;
                                        ((Panel)bt.Tag).Visible = bt == b;
                                }
                        }
                }

                /// <summary>
                /// Only the first selected index counts, so with several classes selected the
                /// objects list shows the first one. Snapshot and class come from the picked item,
                /// not from the snapshot last passed to UpdateView. With nothing selected the
                /// objects list is emptied.
                /// </summary>
                void clrClassesListView_SelectedIndexChanged (object sender, EventArgs e) {
                        if (clrClassesControl.ClrClassesListView.SelectedIndices.Count > 0) {
                                // The cast throws unless every item the class list returns is a
                                // ClrClassItem.
                                ClrClassItem item = (ClrClassItem)clrClassesControl.ClrClassesListView.Items [clrClassesControl.ClrClassesListView.SelectedIndices [0]];
                                clrClassObjectsListView.Update (item.Snapshot, item.ClrClass);
                        } else {
                                clrClassObjectsListView.Update (null, null);
                        }
                }

                /// <summary>
                /// Mirrors the class handler one level down: the first selected object fills the
                /// shadow stack, and with no selection the shadow stack is emptied.
                /// </summary>
                void clrClassObjectsListView_SelectedIndexChanged (object sender, EventArgs e) {
                        if (clrClassObjectsListView.SelectedIndices.Count > 0) {
                                // The objects list runs in virtual mode, so reading Items here
                                // asks the list for the item rather than reading a stored
                                // collection; the result must be a ClrObjectItem or the cast
                                // throws.
                                ClrObjectItem item = (ClrObjectItem)clrClassObjectsListView.Items [clrClassObjectsListView.SelectedIndices [0]];
                                clrShadowStackListView.Update (item.ClrObject);
                        } else {
                                clrShadowStackListView.Update (null);
                        }
                }

                /// <summary>
                /// Disposes the component container when one exists, then lets the base class
                /// dispose the control and its children.
                /// </summary>
                protected override void Dispose (bool disposing) {
                        if (disposing && (components != null)) {
                                components.Dispose ();
                        }

                        base.Dispose (disposing);
                }

                /// <summary>
                /// Builds the layout: splitContainer1 splits left and right, with the classes area
                /// on the left and splitContainer2 on the right, which stacks the objects area
                /// above the shadow-stack area. Each area is a two-row table with a toolbar above a
                /// tab control that holds one tab page, which holds a panel with the view.
                /// Initialize later swaps each tab control for a plain panel.
                /// </summary>
                void InitializeComponent () {
                            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
                            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
                            this.tableLayoutPanelClrClasses = new System.Windows.Forms.TableLayoutPanel();
                            this.tabPageClrClasses = new System.Windows.Forms.TabPage();
                            this.tabControlClrClasses = new System.Windows.Forms.TabControl();
                            this.panelClrClasses = new System.Windows.Forms.Panel();
                            this.tableLayoutPanelClrObjects = new System.Windows.Forms.TableLayoutPanel();
                            this.tabControlClrObjects = new System.Windows.Forms.TabControl();
                            this.tabPageClrObjects = new System.Windows.Forms.TabPage();
                            this.panelClrObjects = new System.Windows.Forms.Panel();
                            this.tableLayoutPanelClrObject = new System.Windows.Forms.TableLayoutPanel();
                            this.tabControlClrObject = new System.Windows.Forms.TabControl();
                            this.tabPageShadowStack = new System.Windows.Forms.TabPage();
                            this.panelShadowStack = new System.Windows.Forms.Panel();
                            this.toolStripExClrClasses = new ToolStripEx();
                            this.buttonClrClasses = new System.Windows.Forms.ToolStripButton();
                            this.clrClassesControl = new LanriTo.UI.ClrClassesControl();
                            this.toolStripClrObjects = new ToolStripEx();
                            this.buttonClrObjects = new System.Windows.Forms.ToolStripButton();
                            this.clrClassObjectsListView = new LanriTo.UI.ClrClassObjectsListView();
                            this.toolStripClrObject = new ToolStripEx();
                            this.buttonShadowStack = new System.Windows.Forms.ToolStripButton();
                            this.clrShadowStackListView = new LanriTo.UI.ClrShadowStackListView();
                            // Layout is held back on every container while properties are set, so
                            // that sizes and docking are applied in one pass at the end and not
                            // after each assignment.
                            this.splitContainer1.Panel1.SuspendLayout();
                            this.splitContainer1.Panel2.SuspendLayout();
                            this.splitContainer1.SuspendLayout();
                            this.splitContainer2.Panel1.SuspendLayout();
                            this.splitContainer2.Panel2.SuspendLayout();
                            this.splitContainer2.SuspendLayout();
                            this.tableLayoutPanelClrClasses.SuspendLayout();
                            this.tabPageClrClasses.SuspendLayout();
                            this.tabControlClrClasses.SuspendLayout();
                            this.panelClrClasses.SuspendLayout();
                            this.tableLayoutPanelClrObjects.SuspendLayout();
                            this.tabControlClrObjects.SuspendLayout();
                            this.tabPageClrObjects.SuspendLayout();
                            this.panelClrObjects.SuspendLayout();
                            this.tableLayoutPanelClrObject.SuspendLayout();
                            this.tabControlClrObject.SuspendLayout();
                            this.tabPageShadowStack.SuspendLayout();
                            this.panelShadowStack.SuspendLayout();
                            this.toolStripExClrClasses.SuspendLayout();
                            this.toolStripClrObjects.SuspendLayout();
                            this.toolStripClrObject.SuspendLayout();
                            this.SuspendLayout();
                            // 
                            // splitContainer1
                            // 
                            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
                            // Fill docking makes the fixed size below a starting value only; the
                            // split tracks the control's size once it is shown.
                            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
                            this.splitContainer1.Name = "splitContainer1";
                            // 
                            // splitContainer1.Panel1
                            // 
                            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanelClrClasses);
                            // 
                            // splitContainer1.Panel2
                            // 
                            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
                            this.splitContainer1.Size = new System.Drawing.Size(858, 528);
                            // With a width of 858 and the splitter at 298, the right pane gets 858
                            // - 298 - 4 = 556, the width given to splitContainer2, taking the
                            // default splitter width of 4.
                            this.splitContainer1.SplitterDistance = 298;
                            this.splitContainer1.TabIndex = 0;
                            // 
                            // splitContainer2
                            // 
                            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
                            this.splitContainer2.Name = "splitContainer2";
                            // Horizontal orientation places the objects area above the
                            // shadow-stack area.
                            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
                            // 
                            // splitContainer2.Panel1
                            // 
                            this.splitContainer2.Panel1.Controls.Add(this.tableLayoutPanelClrObjects);
                            // 
                            // splitContainer2.Panel2
                            // 
                            this.splitContainer2.Panel2.Controls.Add(this.tableLayoutPanelClrObject);
                            this.splitContainer2.Size = new System.Drawing.Size(556, 528);
                            // Height check: 277 for the top pane plus a 4 pixel splitter leaves
                            // 528 - 277 - 4 = 247, the height of tableLayoutPanelClrObject.
                            this.splitContainer2.SplitterDistance = 277;
                            this.splitContainer2.TabIndex = 0;
                            // 
                            // tableLayoutPanelClrClasses
                            // 
                            this.tableLayoutPanelClrClasses.ColumnCount = 1;
                            this.tableLayoutPanelClrClasses.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
                            this.tableLayoutPanelClrClasses.Controls.Add(this.toolStripExClrClasses, 0, 0);
                            this.tableLayoutPanelClrClasses.Controls.Add(this.tabControlClrClasses, 0, 1);
                            this.tableLayoutPanelClrClasses.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.tableLayoutPanelClrClasses.Location = new System.Drawing.Point(0, 0);
                            this.tableLayoutPanelClrClasses.Name = "tableLayoutPanelClrClasses";
                            // Initialize relies on this table having its fill row last, since it
                            // adds the replacement panel at row RowCount - 1.
                            this.tableLayoutPanelClrClasses.RowCount = 2;
                            // Row 0 auto-sizes to the 25 pixel toolbar and row 1 takes the rest,
                            // 528 - 25 = 503, the height set for tabControlClrClasses.
                            this.tableLayoutPanelClrClasses.RowStyles.Add(new System.Windows.Forms.RowStyle());
                            this.tableLayoutPanelClrClasses.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
                            this.tableLayoutPanelClrClasses.Size = new System.Drawing.Size(298, 528);
                            this.tableLayoutPanelClrClasses.TabIndex = 0;
                            // 
                            // tabPageClrClasses
                            // 
                            this.tabPageClrClasses.Controls.Add(this.panelClrClasses);
                            this.tabPageClrClasses.Location = new System.Drawing.Point(4, 22);
                            this.tabPageClrClasses.Name = "tabPageClrClasses";
                            this.tabPageClrClasses.Padding = new System.Windows.Forms.Padding(3);
                            this.tabPageClrClasses.Size = new System.Drawing.Size(290, 477);
                            this.tabPageClrClasses.TabIndex = 0;
                            // Tab captions are seen only until Initialize removes the tab
                            // controls; after that the toolbar buttons carry the names.
                            this.tabPageClrClasses.Text = "Classes";
                            this.tabPageClrClasses.UseVisualStyleBackColor = true;
                            // 
                            // tabControlClrClasses
                            // 
                            this.tabControlClrClasses.Controls.Add(this.tabPageClrClasses);
                            this.tabControlClrClasses.Dock = System.Windows.Forms.DockStyle.Fill;
                            // Offset 25 puts the tab control just under the toolbar row; the same
                            // holds for the other two tab controls.
                            this.tabControlClrClasses.Location = new System.Drawing.Point(0, 25);
                            this.tabControlClrClasses.Margin = new System.Windows.Forms.Padding(0);
                            this.tabControlClrClasses.Name = "tabControlClrClasses";
                            this.tabControlClrClasses.SelectedIndex = 0;
                            this.tabControlClrClasses.Size = new System.Drawing.Size(298, 503);
                            this.tabControlClrClasses.TabIndex = 1;
                            // 
                            // panelClrClasses
                            // 
                            this.panelClrClasses.Controls.Add(this.clrClassesControl);
                            this.panelClrClasses.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.panelClrClasses.Location = new System.Drawing.Point(3, 3);
                            this.panelClrClasses.Name = "panelClrClasses";
                            this.panelClrClasses.Size = new System.Drawing.Size(284, 471);
                            this.panelClrClasses.TabIndex = 0;
                            // 
                            // tableLayoutPanelClrObjects
                            // 
                            this.tableLayoutPanelClrObjects.ColumnCount = 1;
                            this.tableLayoutPanelClrObjects.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
                            this.tableLayoutPanelClrObjects.Controls.Add(this.toolStripClrObjects, 0, 0);
                            // Same two-row shape as the classes table, with 556 x 277 split into
                            // 25 for the toolbar and 252 for the tab control.
                            this.tableLayoutPanelClrObjects.Controls.Add(this.tabControlClrObjects, 0, 1);
                            this.tableLayoutPanelClrObjects.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.tableLayoutPanelClrObjects.Location = new System.Drawing.Point(0, 0);
                            this.tableLayoutPanelClrObjects.Name = "tableLayoutPanelClrObjects";
                            this.tableLayoutPanelClrObjects.RowCount = 2;
                            this.tableLayoutPanelClrObjects.RowStyles.Add(new System.Windows.Forms.RowStyle());
                            this.tableLayoutPanelClrObjects.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
                            this.tableLayoutPanelClrObjects.Size = new System.Drawing.Size(556, 277);
                            this.tableLayoutPanelClrObjects.TabIndex = 0;
                            // 
                            // tabControlClrObjects
                            // 
                            this.tabControlClrObjects.Controls.Add(this.tabPageClrObjects);
                            this.tabControlClrObjects.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.tabControlClrObjects.Location = new System.Drawing.Point(0, 25);
                            this.tabControlClrObjects.Margin = new System.Windows.Forms.Padding(0);
                            this.tabControlClrObjects.Name = "tabControlClrObjects";
                            this.tabControlClrObjects.SelectedIndex = 0;
                            this.tabControlClrObjects.Size = new System.Drawing.Size(556, 252);
                            this.tabControlClrObjects.TabIndex = 1;
                            // 
                            // tabPageClrObjects
                            // 
                            this.tabPageClrObjects.Controls.Add(this.panelClrObjects);
                            this.tabPageClrObjects.Location = new System.Drawing.Point(4, 22);
                            this.tabPageClrObjects.Name = "tabPageClrObjects";
                            this.tabPageClrObjects.Padding = new System.Windows.Forms.Padding(3);
                            this.tabPageClrObjects.Size = new System.Drawing.Size(548, 226);
                            this.tabPageClrObjects.TabIndex = 0;
                            this.tabPageClrObjects.Text = "Objects";
                            this.tabPageClrObjects.UseVisualStyleBackColor = true;
                            // 
                            // panelClrObjects
                            // 
                            this.panelClrObjects.Controls.Add(this.clrClassObjectsListView);
                            this.panelClrObjects.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.panelClrObjects.Location = new System.Drawing.Point(3, 3);
                            this.panelClrObjects.Margin = new System.Windows.Forms.Padding(0);
                            this.panelClrObjects.Name = "panelClrObjects";
                            this.panelClrObjects.Size = new System.Drawing.Size(542, 220);
                            this.panelClrObjects.TabIndex = 0;
                            // 
                            // tableLayoutPanelClrObject
                            // 
                            this.tableLayoutPanelClrObject.ColumnCount = 1;
                            this.tableLayoutPanelClrObject.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
                            this.tableLayoutPanelClrObject.Controls.Add(this.toolStripClrObject, 0, 0);
                            // Same two-row shape again, 247 high: 25 for the toolbar and 222 for
                            // the tab control.
                            this.tableLayoutPanelClrObject.Controls.Add(this.tabControlClrObject, 0, 1);
                            this.tableLayoutPanelClrObject.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.tableLayoutPanelClrObject.Location = new System.Drawing.Point(0, 0);
                            this.tableLayoutPanelClrObject.Margin = new System.Windows.Forms.Padding(0);
                            this.tableLayoutPanelClrObject.Name = "tableLayoutPanelClrObject";
                            this.tableLayoutPanelClrObject.RowCount = 2;
                            this.tableLayoutPanelClrObject.RowStyles.Add(new System.Windows.Forms.RowStyle());
                            this.tableLayoutPanelClrObject.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
                            this.tableLayoutPanelClrObject.Size = new System.Drawing.Size(556, 247);
                            this.tableLayoutPanelClrObject.TabIndex = 0;
                            // 
                            // tabControlClrObject
                            // 
                            this.tabControlClrObject.Controls.Add(this.tabPageShadowStack);
                            this.tabControlClrObject.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.tabControlClrObject.Location = new System.Drawing.Point(0, 25);
                            this.tabControlClrObject.Margin = new System.Windows.Forms.Padding(0);
                            this.tabControlClrObject.Name = "tabControlClrObject";
                            this.tabControlClrObject.SelectedIndex = 0;
                            this.tabControlClrObject.Size = new System.Drawing.Size(556, 222);
                            this.tabControlClrObject.TabIndex = 1;
                            // 
                            // tabPageShadowStack
                            // 
                            this.tabPageShadowStack.Controls.Add(this.panelShadowStack);
                            this.tabPageShadowStack.Location = new System.Drawing.Point(4, 22);
                            this.tabPageShadowStack.Name = "tabPageShadowStack";
                            this.tabPageShadowStack.Padding = new System.Windows.Forms.Padding(3);
                            this.tabPageShadowStack.Size = new System.Drawing.Size(548, 196);
                            this.tabPageShadowStack.TabIndex = 0;
                            this.tabPageShadowStack.Text = "Shadow Stack";
                            this.tabPageShadowStack.UseVisualStyleBackColor = true;
                            // 
                            // panelShadowStack
                            // 
                            this.panelShadowStack.Controls.Add(this.clrShadowStackListView);
                            this.panelShadowStack.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.panelShadowStack.Location = new System.Drawing.Point(3, 3);
                            this.panelShadowStack.Margin = new System.Windows.Forms.Padding(0);
                            this.panelShadowStack.Name = "panelShadowStack";
                            this.panelShadowStack.Size = new System.Drawing.Size(542, 190);
                            this.panelShadowStack.TabIndex = 0;
                            // 
                            // toolStripExClrClasses
                            // 
                            this.toolStripExClrClasses.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
                            // One button per strip; Initialize hooks each ToolStripButton it finds
                            // here, so buttons added later join the show and hide handling.
                            this.toolStripExClrClasses.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonClrClasses});
                            this.toolStripExClrClasses.Location = new System.Drawing.Point(0, 0);
                            this.toolStripExClrClasses.Name = "toolStripExClrClasses";
                            this.toolStripExClrClasses.Size = new System.Drawing.Size(298, 25);
                            this.toolStripExClrClasses.TabIndex = 0;
                            this.toolStripExClrClasses.Text = "toolStripEx1";
                            // 
                            // buttonClrClasses
                            // 
                            // Magenta pixels in the button images are drawn as transparent.
                            this.buttonClrClasses.ImageTransparentColor = System.Drawing.Color.Magenta;
                            this.buttonClrClasses.Name = "buttonClrClasses";
                            this.buttonClrClasses.Size = new System.Drawing.Size(65, 22);
                            this.buttonClrClasses.Text = "Classes";
                            // 
                            // clrClassesControl
                            // 
                            this.clrClassesControl.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.clrClassesControl.Location = new System.Drawing.Point(0, 0);
                            this.clrClassesControl.Name = "clrClassesControl";
                            this.clrClassesControl.Size = new System.Drawing.Size(284, 471);
                            this.clrClassesControl.TabIndex = 0;
                            // 
                            // toolStripClrObjects
                            // 
                            this.toolStripClrObjects.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
                            this.toolStripClrObjects.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonClrObjects});
                            this.toolStripClrObjects.Location = new System.Drawing.Point(0, 0);
                            this.toolStripClrObjects.Name = "toolStripClrObjects";
                            this.toolStripClrObjects.Size = new System.Drawing.Size(556, 25);
                            this.toolStripClrObjects.TabIndex = 0;
                            this.toolStripClrObjects.Text = "toolStripEx1";
                            // 
                            // buttonClrObjects
                            // 
                            this.buttonClrObjects.ImageTransparentColor = System.Drawing.Color.Magenta;
                            this.buttonClrObjects.Name = "buttonClrObjects";
                            this.buttonClrObjects.Size = new System.Drawing.Size(67, 22);
                            this.buttonClrObjects.Text = "Objects";
                            // 
                            // clrClassObjectsListView
                            // 
                            this.clrClassObjectsListView.Dock = System.Windows.Forms.DockStyle.Fill;
                            // Full-row selection lets a click anywhere on a row pick the object
                            // whose shadow stack is shown.
                            this.clrClassObjectsListView.FullRowSelect = true;
                            this.clrClassObjectsListView.Location = new System.Drawing.Point(0, 0);
                            this.clrClassObjectsListView.Margin = new System.Windows.Forms.Padding(0);
                            this.clrClassObjectsListView.Name = "clrClassObjectsListView";
                            this.clrClassObjectsListView.Size = new System.Drawing.Size(542, 220);
                            this.clrClassObjectsListView.TabIndex = 0;
                            this.clrClassObjectsListView.UseCompatibleStateImageBehavior = false;
                            this.clrClassObjectsListView.View = System.Windows.Forms.View.Details;
                            // Virtual mode means the list view supplies items on request, which is
                            // why the selection handler reads Items by index rather than keeping
                            // its own copy.
                            this.clrClassObjectsListView.VirtualMode = true;
                            // 
                            // toolStripClrObject
                            // 
                            this.toolStripClrObject.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
                            this.toolStripClrObject.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonShadowStack});
                            this.toolStripClrObject.Location = new System.Drawing.Point(0, 0);
                            this.toolStripClrObject.Name = "toolStripClrObject";
                            this.toolStripClrObject.Size = new System.Drawing.Size(556, 25);
                            this.toolStripClrObject.TabIndex = 0;
                            this.toolStripClrObject.Text = "toolStripClrObject";
                            // 
                            // buttonShadowStack
                            // 
                            this.buttonShadowStack.ImageTransparentColor = System.Drawing.Color.Magenta;
                            this.buttonShadowStack.Name = "buttonShadowStack";
                            this.buttonShadowStack.Size = new System.Drawing.Size(100, 22);
                            this.buttonShadowStack.Text = "Shadow Stack";
                            // 
                            // clrShadowStackListView
                            // 
                            this.clrShadowStackListView.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.clrShadowStackListView.FullRowSelect = true;
                            // Column headers on the shadow stack do not respond to clicks.
                            this.clrShadowStackListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
                            // HideSelection off keeps the chosen row highlighted after focus moves
                            // to another view.
                            this.clrShadowStackListView.HideSelection = false;
                            this.clrShadowStackListView.Location = new System.Drawing.Point(0, 0);
                            this.clrShadowStackListView.Margin = new System.Windows.Forms.Padding(0);
                            this.clrShadowStackListView.Name = "clrShadowStackListView";
                            this.clrShadowStackListView.Size = new System.Drawing.Size(542, 190);
                            this.clrShadowStackListView.TabIndex = 0;
                            this.clrShadowStackListView.UseCompatibleStateImageBehavior = false;
                            this.clrShadowStackListView.View = System.Windows.Forms.View.Details;
                            // 
                            // ClrAllocationsControl
                            // 
                            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                            this.Controls.Add(this.splitContainer1);
                            this.Name = "ClrAllocationsControl";
                            this.Size = new System.Drawing.Size(858, 528);
                            // Layout is resumed without an immediate pass; the tables and toolbars
                            // then get an explicit PerformLayout, and the final ResumeLayout on
                            // the control itself is also made without one.
                            this.splitContainer1.Panel1.ResumeLayout(false);
                            this.splitContainer1.Panel2.ResumeLayout(false);
                            this.splitContainer1.ResumeLayout(false);
                            this.splitContainer2.Panel1.ResumeLayout(false);
                            this.splitContainer2.Panel2.ResumeLayout(false);
                            this.splitContainer2.ResumeLayout(false);
                            this.tableLayoutPanelClrClasses.ResumeLayout(false);
                            this.tableLayoutPanelClrClasses.PerformLayout();
                            this.tabPageClrClasses.ResumeLayout(false);
                            this.tabControlClrClasses.ResumeLayout(false);
                            this.panelClrClasses.ResumeLayout(false);
                            this.tableLayoutPanelClrObjects.ResumeLayout(false);
                            this.tableLayoutPanelClrObjects.PerformLayout();
                            this.tabControlClrObjects.ResumeLayout(false);
                            this.tabPageClrObjects.ResumeLayout(false);
                            this.panelClrObjects.ResumeLayout(false);
                            this.tableLayoutPanelClrObject.ResumeLayout(false);
                            this.tableLayoutPanelClrObject.PerformLayout();
                            this.tabControlClrObject.ResumeLayout(false);
                            this.tabPageShadowStack.ResumeLayout(false);
                            this.panelShadowStack.ResumeLayout(false);
                            this.toolStripExClrClasses.ResumeLayout(false);
                            this.toolStripExClrClasses.PerformLayout();
                            this.toolStripClrObjects.ResumeLayout(false);
                            this.toolStripClrObjects.PerformLayout();
                            this.toolStripClrObject.ResumeLayout(false);
                            this.toolStripClrObject.PerformLayout();
                            this.ResumeLayout(false);

                }

                /// <summary>
                /// Null until Initialize; read on each toolbar click for the host's theme provider.
                /// </summary>
                DeleakerControl _deleakerControl;
                IContainer components;
                SplitContainer splitContainer1;
                SplitContainer splitContainer2;
                TableLayoutPanel tableLayoutPanelClrClasses;
                ToolStripEx toolStripExClrClasses;
                ToolStripButton buttonClrClasses;
                /// <summary>
                /// Still referenced after Initialize takes it out of the table, but no longer
                /// shown.
                /// </summary>
                TabControl tabControlClrClasses;
                TabPage tabPageClrClasses;
                /// <summary>
                /// Tag of buttonClrClasses; its Visible flag is what the button click sets.
                /// </summary>
                Panel panelClrClasses;
                ClrClassesControl clrClassesControl;
                TableLayoutPanel tableLayoutPanelClrObjects;
                ToolStripEx toolStripClrObjects;
                ToolStripButton buttonClrObjects;
                TabControl tabControlClrObjects;
                TabPage tabPageClrObjects;
                Panel panelClrObjects;
                /// <summary>
                /// Filled through its Update method with a snapshot and class, or with two nulls to
                /// clear it.
                /// </summary>
                ClrClassObjectsListView clrClassObjectsListView;
                TableLayoutPanel tableLayoutPanelClrObject;
                ToolStripEx toolStripClrObject;
                ToolStripButton buttonShadowStack;
                TabControl tabControlClrObject;
                TabPage tabPageShadowStack;
                Panel panelShadowStack;
                /// <summary>
                /// Takes the snapshot through its Snapshot property in UpdateView and a single
                /// object, or null to clear, through Update.
                /// </summary>
                ClrShadowStackListView clrShadowStackListView;
        }
}
