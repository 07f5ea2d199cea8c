using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using AxHost;
using LanriTo;
using Xunit;

namespace DeleakerTests
{
    /// <summary>
    /// Drives the Leaks view (AllocationsControl with its StackControl) in the example IDE, after a
    /// program that leaks memory in "app" and a handle with no source file in "libio.so".
    /// </summary>
    [Collection("AxHost")]
    public class LeaksViewTests
    {
        const string Hidden = "<hidden in the demo version>";
        /// <summary>
        /// The static constructor writes the script once for the whole class.
        /// </summary>
        static readonly string Script = Path.Combine(TestUtil.NewTempDir(), "two-modules.sh");

        static LeaksViewTests()
        {
            // The script saves its pid to "$0.pid" and appends events to the file named by
            // DELEAKER_EVENTS. Allocations 0x10 and 0x20 of 16 bytes each share stack $m, so they
            // form one group: hit count 2, size 2 × 16 = 32. The handle at 0x30 has its top frame
            // in libio.so with no source file (line -1).
            File.WriteAllText(Script, "echo $$ > \"$0.pid\"\nev() { printf \"$@\" >> \"$DELEAKER_EVENTS\"; }\n" +
                "m='\\t16\\t/opt/app/app|make_buffer|/src/app.c|12\\t/opt/app/app|main|/src/app.c|50\\t/lib/libc.so.6|__libc_start_main||-1\\n'\n" +
                "ev \"alloc\\tOBJECT_TYPE_MEMORY\\t0x10$m\"\nev \"alloc\\tOBJECT_TYPE_MEMORY\\t0x20$m\"\n" +
                "ev 'alloc\\tOBJECT_TYPE_HANDLE\\t0x30\\t-\\t/opt/app/libio.so|open_file||-1\\t/opt/app/app|main|/src/app.c|51\\n'\n");
        }

        static HostForm Start(params string[] arguments)
        {
            HostForm host = AxTestUtil.NewHost();
            // Without arguments, the two-module script runs under /bin/sh.
            AxTestUtil.RunToSnapshot(host, "/bin/sh", arguments.Length > 0 ? arguments : new[] { Script });
            return host;
        }

        static T Find<T>(Control root, string name) where T : class
        {
            return AxTestUtil.Find<T>(root, name);
        }

        static void Click(HostForm host, string name)
        {
            Find<ToolStripMenuItem>(host, name).PerformClick();
        }

        static DeleakerControlHost Settings(HostForm host)
        {
            return Find<DeleakerControl>(host, "DeleakerControl").Host;
        }

        /// <summary>
        /// Each row's cells, tab separated, in column order.
        /// </summary>
        static string[] Rows(HostForm host)
        {
            ListView list = Find<ListView>(host, "listViewAllocations");
            // The row count comes from VirtualListSize, since the list runs in virtual mode.
            return Enumerable.Range(0, list.VirtualListSize).Select(i => list.Items[i].ToString()).ToArray();
        }

        static object Field(object o, string name)
        {
            // Looks up only non-public instance fields, so the name must match such a field
            // exactly.
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static void Raise(ListView list, string method, EventArgs e)
        {
            // These ListView handlers are protected, so reflection stands in for real header
            // clicks and drags.
            typeof(ListView).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { e });
        }

        [Fact]
        public void ListsOneRowPerGroupAndFiltersByModuleAndLeakTypeWithCounts()
        {
            // Starts one second early so a timestamp cut to whole seconds still falls inside the
            // range.
            DateTime started = DateTime.Now.AddSeconds(-1);
            using (HostForm host = Start())
            {
                // Leaks with no source file are hidden by default. This click shows them, bringing
                // in the handle row.
                Click(host, "menuItemFilterHideLeaksWithNoSource");
                // Process Id, Timestamp (local, checked on its own), Sequence # and an empty Thread Id.
                string pid = File.ReadAllText(Script + ".pid").Trim();
                var rows = Rows(host).Select(r => r.Split('\t').ToList()).ToList();
                foreach (var cells in rows)
                {
                    // Timestamp is cell 8, in local time. It is checked for range and then dropped
                    // from the exact comparison.
                    Assert.InRange(DateTime.Parse(cells[8]), started, DateTime.Now);
                    cells.RemoveAt(8);
                }
                // The memory group has hit count 2 and size 32, and the handle has no size.
                // Sequence numbers are 1 and 3 because 0x20 was the second event. Thread Id is
                // empty.
                Assert.Equal(new[] {
                    Hidden + "\t0x0000000000000010\t2\tMEMORY\tapp\t/opt/app/app\t32\t" + pid + "\t1\t",
                    Hidden + "\t0x0000000000000030\t1\tHANDLE\tlibio.so\t/opt/app/libio.so\t\t" + pid + "\t3\t" }, rows.Select(r => string.Join("\t", r)));

                ToolStripComboBox modules = Find<ToolStripComboBox>(host, "toolStripComboBoxModule");
                // Sorted before comparing, so the combo's own item order does not matter.
                Assert.Equal(new[] { "All modules (2)", "app (1)", "libio.so (1)" }, modules.Items.Cast<object>().Select(x => x.ToString()).OrderBy(x => x));
                modules.SelectedItem = modules.Items.Cast<object>().Single(x => x.ToString() == "libio.so (1)");
                Assert.Equal("0x0000000000000030", Rows(host).Single().Split('\t')[1]);
                object control = Find<LanriTo.UI.AllocationsControl>(host, "allocationsControl");
                Label hidden = (Label)Field(control, "_labelHiddenAllocationsInfo"), shown = (Label)Field(control, "_labelShownAllocationsInfo");
                // With only libio.so selected, the app group is hidden: 1 hidden, 1 of 2 shown.
                Assert.Equal("1 hidden", hidden.Text);
                Assert.Equal("1 of 2 shown", shown.Text);
                // The whole text fits on the screen.
                Assert.All(new[] { hidden, shown }, l => Assert.True(l.Width >= l.PreferredWidth, l.Text + ": " + l.Width));

                // Resets the module filter to all modules, so only the leak-type filter acts.
                modules.SelectedIndex = 0;
                ToolStripComboBox leakTypes = Find<ToolStripComboBox>(host, "toolStripComboBoxLeakType");
                leakTypes.SelectedItem = leakTypes.Items.Cast<object>().Single(x => x.ToString() == "Memory");
                Assert.Equal("0x0000000000000010", Rows(host).Single().Split('\t')[1]);
                Assert.Equal("All 1 shown", shown.Text);
            }
        }

        [Fact]
        public void FilterTogglesChangeTheExceptionsSettingsAndTheRows()
        {
            using (HostForm host = Start())
            {
                // By default only the app group shows, because the handle has no source file.
                Assert.Single(Rows(host));
                Click(host, "menuItemFilterHideLeaksWithNoSource");
                Assert.False(Settings(host).GetProperty<bool>("Exceptions", "IgnoreLeaksWithNoSourceFile"));
                Assert.Equal(2, Rows(host).Length);

                // Settings changed through the host apply to the rows at once.
                Settings(host).SetProperty("Exceptions", "ExcludedModules", new[] { "libio.so" });
                Assert.Single(Rows(host));
                Click(host, "menuItemFiltersIgnoreExcludedModules");
                Assert.False(Settings(host).GetProperty<bool>("Exceptions", "EnableExcludedModules"));
                Assert.Equal(2, Rows(host).Length);

                Settings(host).SetProperty("Exceptions", "FunctionsToSkip", new[] { "open_file" });
                Assert.Single(Rows(host));
                Click(host, "menuItemFiltersHideKnownLeaks");
                Assert.False(Settings(host).GetProperty<bool>("Exceptions", "SkipFunctionsToSkip"));
                Assert.Equal(2, Rows(host).Length);
            }
        }

        [Fact]
        public void ColumnHeaderClickSortsBothWays()
        {
            using (HostForm host = Start())
            {
                Click(host, "menuItemFilterHideLeaksWithNoSource");
                ListView list = Find<ListView>(host, "listViewAllocations");
                // The column is found by its tag rather than its position, since columns can be
                // hidden and reordered.
                int value = list.Columns.Cast<ColumnHeader>().Single(c => (string)c.Tag == "VALUE").Index;
                Raise(list, "OnColumnClick", new ColumnClickEventArgs(value));
                Assert.Equal(new[] { "0x0000000000000010", "0x0000000000000030" }, Rows(host).Select(r => r.Split('\t')[1]));
                // A second click on the same column reverses the order.
                Raise(list, "OnColumnClick", new ColumnClickEventArgs(value));
                Assert.Equal(new[] { "0x0000000000000030", "0x0000000000000010" }, Rows(host).Select(r => r.Split('\t')[1]));
            }
        }

        [Fact]
        public void HiddenShownAndReorderedColumnsComeBackInANewHost()
        {
            using (HostForm host = Start())
            {
                ListView list = Find<ListView>(host, "listViewAllocations");
                ToolStripDropDownButton columns = Find<ToolStripDropDownButton>(host, "buttonSelectColumns");
                columns.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Process Id").PerformClick();
                columns.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Value").PerformClick();
                Assert.DoesNotContain(list.Columns.Cast<ColumnHeader>(), c => c.Text == "Value");
                // Rows have 11 cells. Hiding Process Id and Value leaves 9.
                Assert.Equal(9, Rows(host)[0].Split('\t').Length);
                columns.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Value").PerformClick();
                // Showing Value again puts it back at display index 1, its former place.
                Assert.Equal(1, list.Columns.Cast<ColumnHeader>().Single(c => c.Text == "Value").DisplayIndex);
                // Dragging Size (display index 6) to the front.
                Raise(list, "OnColumnReordered", new ColumnReorderedEventArgs(6, 0, list.Columns.Cast<ColumnHeader>().Single(c => c.Text == "Size")));
            }
            // resetSettings: false keeps the saved layout. Process Id stays hidden, Size comes
            // first, and the ▼ marks Hit Count as the sort column.
            using (HostForm host = AxTestUtil.NewHost(resetSettings: false))
            {
                ListView list = Find<ListView>(host, "listViewAllocations");
                Assert.Equal(new[] { "Size", "Source File", "Value", "Hit Count ▼", "Leak Type", "Module Name", "Module Path", "Timestamp", "Sequence #", "Thread Id" },
                    list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
            }
        }

        [Fact]
        public void CopiesRowsAndExportsTheConsoleXmlReport()
        {
            using (HostForm host = Start())
            {
                Click(host, "menuItemFilterHideLeaksWithNoSource");
                // With row 1 added to the selection, Copy takes both rows.
                Find<ListView>(host, "listViewAllocations").SelectedIndices.Add(1);
                Click(host, "menuItemAllocationCopy");
                // Copy joins rows with Environment.NewLine and adds no trailing line end.
                Assert.Equal(string.Join(Environment.NewLine, Rows(host)), Clipboard.GetText());
                Click(host, "menuItemAllocationCopyAll");
                // Copy All uses "\r\n" on every platform and ends with one.
                Assert.Equal(string.Join("\r\n", Rows(host)) + "\r\n", Clipboard.GetText());

                string path = Path.Combine(TestUtil.NewTempDir(), "leaks.xml");
                // Mono's file dialog: its file name box and Save button.
                object save = Field(Find<LanriTo.UI.AllocationsControl>(host, "allocationsControl"), "saveFileDialogExportToXml");
                // These are Mono's private FileDialog fields: the file name box and the Save
                // button.
                Func<string, object> part = name => typeof(FileDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(save);
                AxTestUtil.WithDialog(() => Click(host, "menuItemExportToXml"), dialog =>
                {
                    ((ComboBox)part("fileNameComboBox")).Text = path;
                    ((Button)part("openSaveButton")).PerformClick();
                });
                XElement snapshot = XDocument.Load(path).Root.Element("Snapshot");
                Assert.Equal("Snapshot #1", (string)snapshot.Attribute("Name"));
                // The export keeps list order: the memory group (2) before the handle (1).
                Assert.Equal(new[] { "2", "1" }, snapshot.Elements("Allocation").Select(a => (string)a.Attribute("HitCount")));
                // The export hides file names just as the list does.
                Assert.Equal(Hidden, (string)snapshot.Element("Allocation").Attribute("FileName"));
            }
        }

        [Fact]
        public void HidesLeaksFromTheModuleAndShowsItsSymbolLoadInformation()
        {
            using (HostForm host = Start())
            {
                // With no-source leaks hidden, the selected row is the app group, so excluding
                // "app" leaves no rows.
                Click(host, "menuItemAllocationAddToExceptionList");
                Assert.Contains("app", Settings(host).GetProperty<string[]>("Exceptions", "ExcludedModules"));
                Assert.Empty(Rows(host));

                // Turns excluded modules off so a row comes back to ask for symbol information.
                Click(host, "menuItemFiltersIgnoreExcludedModules");
                string information = null;
                AxTestUtil.WithDialog(() => Click(host, "menuItemAllocationSymbolLoadInformation"),
                    dialog => { information = dialog.Controls.OfType<TextBox>().Single().Text; dialog.Close(); });
                Assert.StartsWith("Symbols come from", information);
            }
        }

        [Fact]
        public void StackViewShowsFramesHidesLeaksFromAFunctionAndGoesToSource()
        {
            using (HostForm host = Start())
            {
                ListView stack = Find<ListView>(host, "listViewStack");
                // Function names and source files are hidden in this version. By default the two
                // app frames show and the libc frame does not.
                string frame = "app!(function name and line number are available in full version)\t" + Hidden + "\t";
                Assert.Equal(new[] { frame, frame }, stack.Items.Cast<ListViewItem>().Select(i => i.ToString()));
                Assert.True(stack.Items[0].Selected);
                Click(host, "menuItemShowFullStack");
                Assert.True(Settings(host).GetProperty<bool>("Settings", "ShowFullStack"));
                Assert.Equal(3, stack.Items.Count);
                Assert.True(stack.Items[0].Selected);

                // The example host writes go-to-source requests to the console. Restoring
                // Console.Out in finally keeps later tests from writing into this buffer.
                StringWriter output = new StringWriter();
                TextWriter stdout = Console.Out;
                Console.SetOut(output);
                try
                {
                    Find<ToolStripButton>(host, "buttonGoToSourceCode").PerformClick();
                }
                finally
                {
                    Console.SetOut(stdout);
                }
                Assert.Equal("Show source code: /src/app.c(12)" + Environment.NewLine, output.ToString());

                AxTestUtil.WithDialog(() => Click(host, "menuItemStackAddFunctionToExceptionList"), dialog =>
                {
                    // Checking the box is what turns ShowFunctionAddedToExceptionsDialog off.
                    dialog.Controls.OfType<CheckBox>().Single().Checked = true;
                    dialog.Close();
                });
                Assert.Contains("make_buffer", Settings(host).GetProperty<string[]>("Exceptions", "FunctionsToSkip"));
                Assert.False(Settings(host).GetProperty<bool>("Settings", "ShowFunctionAddedToExceptionsDialog"));
                // Skipping make_buffer hides the memory group, and the handle is still hidden for
                // having no source file.
                Assert.Empty(Rows(host));
            }
        }

        [Fact]
        public void SnapshotWithNoLeaksShowsTheHint()
        {
            using (HostForm host = Start(AxTestUtil.Leaky, "slow"))
            {
                Assert.Empty(Rows(host));
                Label hint = (Label)Field(Find<LanriTo.UI.AllocationsControl>(host, "allocationsControl"), "_labelNoLeaks");
                Assert.True(hint.Visible);
                // An empty snapshot shows the "No leaks found" hint instead of an empty list.
                Assert.StartsWith("No leaks found", hint.Text);
            }
        }
    }
}
