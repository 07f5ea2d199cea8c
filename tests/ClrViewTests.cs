using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AxHost;
using LanriTo.Automation;
using Xunit;

namespace DeleakerTests
{
    /// <summary>
    /// The .NET objects view in the example IDE, after dotnet-objects.sh: Shop.Order (40 + 48
    /// bytes) and System.String (100 bytes).
    /// </summary>
    [Collection("AxHost")]
    public class ClrViewTests
    {
        /// <summary>
        /// Opens a fresh host with the .NET Objects view shown before the run, then runs to a
        /// snapshot. The caller disposes the returned host.
        /// </summary>
        static HostForm RunToSnapshot()
        {
            HostForm host = AxTestUtil.NewHost();
            AxTestUtil.ShowView(host, ".NET Objects");
            AxTestUtil.RunToSnapshot(host, Path.Combine(TestUtil.DataDir, "dotnet-objects.sh"));
            return host;
        }

        /// <summary>
        /// Joins each row's cell texts with single spaces, e.g. "Shop.Order 2 88 1234" for two
        /// objects of 40 + 48 bytes.
        /// </summary>
        static string[] Rows(ListView list)
        {
            return Enumerable.Range(0, list.Items.Count).Select(i => string.Join(" ", list.Items[i].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
        }

        /// <summary>
        /// Clearing first leaves exactly one selected row, so the detail lists follow only that
        /// row.
        /// </summary>
        static void Pick(ListView list, int index)
        {
            list.SelectedIndices.Clear();
            list.SelectedIndices.Add(index);
        }

        [Fact]
        public void ClassesAreListedWithCountSizeAndPidAndSortByEachColumn()
        {
            using (HostForm host = RunToSnapshot())
            {
                ListView classes = AxTestUtil.Find<ListView>(host, "listViewObjects");
                // The pid is not known in advance, so it is read from the first row and only
                // checked to be a positive integer.
                string pid = classes.Items[0].SubItems[3].Text;
                Assert.True(int.Parse(pid) > 0);
                Assert.Equal(new[] { "System.String 1 100 " + pid, "Shop.Order 2 88 " + pid }, Rows(classes));
                // OnColumnClick is protected, so reflection stands in for a header click.
                MethodInfo click = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                // The clicks build on each other. A first click on a column sorts ascending (name,
                // Count 1 before 2, Size 88 before 100), and a second click on the same column
                // reverses it.
                foreach (var sort in new[] { new { Column = 0, First = "Shop.Order" }, new { Column = 1, First = "System.String" }, new { Column = 1, First = "Shop.Order" }, new { Column = 2, First = "Shop.Order" }, new { Column = 2, First = "System.String" } })
                {
                    click.Invoke(classes, new object[] { new ColumnClickEventArgs(sort.Column) });
                    Assert.StartsWith(sort.First + " ", Rows(classes)[0]);
                }
                // Both rows share one pid, so sorting by it can only be checked to keep both rows.
                click.Invoke(classes, new object[] { new ColumnClickEventArgs(3) });
                Assert.Equal(2, Rows(classes).Length);
            }
        }

        [Fact]
        public void PickingAClassListsItsObjectsAndPickingAnObjectShowsItsShadowStack()
        {
            using (HostForm host = RunToSnapshot())
            {
                ListView classes = AxTestUtil.Find<ListView>(host, "listViewObjects");
                ListView objects = AxTestUtil.Find<ListView>(host, "clrClassObjectsListView");
                ListView stack = AxTestUtil.Find<ListView>(host, "clrShadowStackListView");
                string pid = classes.Items[0].SubItems[3].Text;
                // With nothing picked, the first class, System.String, drives the list: one object
                // of 100 bytes.
                Assert.Equal(new[] { "100 " + pid }, Rows(objects));
                // Index 1 is Shop.Order in the listing order, with System.String first.
                Pick(classes, 1);
                Assert.Equal(new[] { "40 " + pid, "48 " + pid }, Rows(objects));
                Assert.Empty(stack.Items);
                Pick(objects, 1);
                Assert.Equal(new[] { "Shop.Cart.Restock()", "Shop.Program.Main()" }, Rows(stack));

                // Removing the snapshots leaves nothing to show.
                AxTestUtil.Find<ToolStripButton>(host, "buttonRemoveSnapshots").PerformClick();
                Assert.Empty(Rows(classes).Concat(Rows(objects)).Concat(Rows(stack)));
            }
        }

        [Fact]
        public void AutomationListCountsTheClassesAndGivesThemByIndex()
        {
            using (HostForm host = RunToSnapshot())
            {
                IClrObjectsList list = AxTestUtil.Find<LanriTo.UI.ClrObjectsControl>(host, "clrClassesControl").ComWrapper.get_ClrObjectsList();
                Assert.Equal(2, list.get_Count());
                IClrObjectListItem item = list.get_Item(1);
                // TotalSize is compared as a long (88L). A boxed int 88 would not be equal.
                Assert.Equal(new object[] { "Shop.Order", 2, 88L }, new object[] { item.get_ClassName(), item.get_Count(), item.get_TotalSize() });
            }
        }
    }
}
