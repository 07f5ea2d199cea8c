using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AxHost;
using LanriTo;
using LanriTo.Automation;
using LanriTo.SnapshotDb;
using LanriTo.UI.Ax;
using Xunit;

namespace DeleakerTests
{
    /// <summary>
    /// The automation object of the control in the example IDE, and the IDE's theme and options.
    /// </summary>
    [Collection("AxHost")]
    public class AutomationThemeTests
    {
        [Fact]
        public void AutomationObjectSetsOptionsTakesListsAndRemovesSnapshots()
        {
            using (HostForm host = AxTestUtil.NewHost())
            {
                DeleakerControl control = AxTestUtil.Find<DeleakerControl>(host, "DeleakerControl");
                IDeleakerControl automation = (IDeleakerControl)control.GetIDeleakerControl();
                automation.put_Property("Exceptions", "IgnoreLeaksWithNoSourceFile", false);
                Assert.Equal(false, automation.get_Property("Exceptions", "IgnoreLeaksWithNoSourceFile"));
                Assert.False(automation.IsSnapshotAvailable());

                host.Run(AxTestUtil.Leaky);
                AxTestUtil.WaitFor(() => automation.IsSnapshotAvailable());
                // The run's own end-of-program snapshot is #1, so the one made here must be listed
                // as #2 and be the last in the database.
                long id = automation.MakeSnapshot();
                Assert.Equal(id, new SnapshotReader(control.Host.GetSnapshotDbPath()).Last().Id);
                Assert.Equal("Snapshot #2", AxTestUtil.Find<ToolStripComboBox>(host, "comboBoxSnapshots").SelectedItem);

                ListView view = AxTestUtil.Find<ListView>(host, "listViewAllocations");
                IAllocationsList allocations = automation.get_AllocationsControl().get_AllocationsList();
                Assert.Equal(2, allocations.get_Count());
                Assert.Equal(view.VirtualListSize, allocations.get_Count());
                for (int i = 0; i < allocations.get_Count(); i++)
                {
                    IAllocationListItem item = allocations.get_Item(i);
                    // Cell 0 of a row should hold the source file and cell 2 the hit count; every
                    // item is expected to report line number -1.
                    string[] cells = view.Items[i].ToString().Split('\t');
                    Assert.Equal(new object[] { cells[0], cells[2], -1 }, new object[] { item.get_SourceFile(), item.get_HitCount().ToString(), item.get_LineNumber() });
                }

                AxTestUtil.ShowView(host, ".NET Objects");
                ListView classes = AxTestUtil.Find<ListView>(host, "listViewObjects");
                IClrObjectsList objects = automation.get_ClrObjectsControl().get_ClrObjectsList();
                Assert.Equal(1, objects.get_Count());
                // The class list and the automation list must agree on the class name and its
                // object count.
                Assert.Equal(classes.Items[0].Text + " " + classes.Items[0].SubItems[1].Text, objects.get_Item(0).get_ClassName() + " " + objects.get_Item(0).get_Count());

                // Removing must empty both the automation's availability and the snapshot combo
                // box.
                automation.RemoveSnapshots();
                Assert.False(automation.IsSnapshotAvailable());
                Assert.Empty(AxTestUtil.Find<ToolStripComboBox>(host, "comboBoxSnapshots").Items);
            }
        }

        [Fact]
        public void ListViewsAndToolStripsTakeTheHostsColours()
        {
            using (HostForm host = AxTestUtil.NewHost())
            {
                ListView list = AxTestUtil.Find<ListView>(host, "listViewAllocations");
                ToolStrip strip = AxTestUtil.Find<ToolStrip>(host, "toolStripSnapshots");
                Assert.Equal(Colour(host, DeleakerAxControlHostThemeColor.LISTVIEW_BACKGROUND), list.BackColor);
                Assert.Equal(Colour(host, DeleakerAxControlHostThemeColor.LISTVIEW_FOREGROUND), list.ForeColor);
                using (Bitmap bitmap = new Bitmap(strip.Width, strip.Height))
                {
                    strip.DrawToBitmap(bitmap, new Rectangle(Point.Empty, strip.Size));
                    // The pixel 5 px in from the right edge at mid height is taken as the strip
                    // background, where no item is expected to be drawn.
                    Assert.Equal(Colour(host, DeleakerAxControlHostThemeColor.TOOLSTRIP_GRADIENTBEGIN).ToArgb(), bitmap.GetPixel(strip.Width - 5, strip.Height / 2).ToArgb());
                }
            }
        }

        [Fact]
        public void OptionTheHostAnswersOverridesTheStoredOne()
        {
            using (HostForm host = AxTestUtil.NewHost())
            {
                // The stored value is true; a host answer of false must win over it, and clearing
                // the host's answers falls back to the stored true.
                host.AxControl.Set_Enabled(true);
                host.HostProperties["Settings/Enabled"] = false;
                Assert.False(host.AxControl.Get_Enabled());
                host.HostProperties.Clear();
                Assert.True(host.AxControl.Get_Enabled());
            }
        }

        static Color Colour(HostForm host, DeleakerAxControlHostThemeColor color)
        {
            // GetColor gives an OLE colour, which is converted before comparing with the controls'
            // colours.
            return ColorTranslator.FromOle(host.GetColor(color));
        }
    }
}
