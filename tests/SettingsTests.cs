using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using LanriTo;
using LanriTo.RADStudio;
using LanriTo.UI;
using LanriTo.UI.Ax;
using Microsoft.Win32;
using Xunit;

namespace DeleakerTests
{
    // Shares the host's registry keys and the options dialog with the AxHost tests.
    [Collection("AxHost")]
    public class SettingsTests
    {
        const string HostKey = @"Software\Deleaker\Properties";

        [Fact]
        public void PropsSurviveTheRegistryRoundTripAndMissingValuesKeepDefaults()
        {
            var settings = new SettingsProps { SilentMode = true, ProfilerMode = 1, LogLevel = 3, MaxStackDepth = 7, WorkingDirectory = "/w",
                IntermediateModules = new[] { "a.dll", "b.dll" }, Editor = new Editor("/opt/ed"), FastTrackHeapAllocations = false,
                LeakTypesToMonitor = new LeakTypesToMonitor { LeakTypes = new[] { LeakType.GDI, LeakType.Atom } } };
            var exceptions = new ExceptionsProps { MonitorableModules = new[] { "m.dll" }, EnableMonitorableModules = true, IgnoreLeaksWithNoSourceFile = false };
            var symbols = new SymbolsProps { SymbolFileLocations = new[] { "/s", "http://s" }, EnableMicrosoftSymbolServers = true, SymbolsCacheDirectory = "/c" };
            foreach (var props in new object[] { settings, exceptions, symbols })
            {
                var loaded = Activator.CreateInstance(props.GetType());
                // The values must differ from defaults first, or the round trip would pass without
                // loading anything.
                Assert.NotEqual(Describe(props), Describe(loaded));
                // One subkey per type keeps same-named values from mixing.
                using (var key = Registry.CurrentUser.CreateSubKey(@"Software\DeleakerTests\" + props.GetType().Name))
                {
                    Utils.SaveObjectToRegistry(props, key);
                    Utils.LoadObjectFromRegistry(loaded, key);
                }
                Assert.Equal(Describe(props), Describe(loaded));
            }

            var partial = new SettingsProps();
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\DeleakerTests\Partial"))
            {
                // Only SilentMode is stored, as DWORD 1; every other property must keep its
                // default.
                key.SetValue("SilentMode", 1);
                Utils.LoadObjectFromRegistry(partial, key);
            }
            Assert.Equal(Describe(new SettingsProps { SilentMode = true }), Describe(partial));
        }

        [Fact]
        public void ConvertersAndEditorsRoundTrip()
        {
            var props = TypeDescriptor.GetProperties(typeof(SettingsProps));
            var profilerMode = props["ProfilerMode"].Converter;
            // The order of the standard values matches the stored numbers: "Unmanaged only" is 0
            // and "Managed only" is 1.
            Assert.Equal(new object[] { "Unmanaged only", "Managed only" }, profilerMode.GetStandardValues().Cast<object>().Select(profilerMode.ConvertToString));
            Assert.Equal(1, profilerMode.ConvertFromString("Managed only"));
            Assert.Equal("Debug", props["LogLevel"].Converter.ConvertToString(3));
            Assert.Equal(2, props["LogLevel"].Converter.ConvertFromString("Info"));
            var leakTypes = props["LeakTypesToMonitor"].Converter;
            // The text lists GDI first, yet it equals Atom, GDI here. The host check below
            // compares the same text with GDI, Atom, so equality ignores order.
            Assert.Equal(new LeakTypesToMonitor { LeakTypes = new[] { LeakType.Atom, LeakType.GDI } }, leakTypes.ConvertFromString("GDI objects, Atoms"));
            Assert.Equal("All", leakTypes.ConvertToString(leakTypes.ConvertFromString("All")));
            // Blank lines are dropped and entries are trimmed.
            Assert.Equal(new[] { "a", "b" }, props["IntermediateModules"].Converter.ConvertFromString("a\r\n\r\n b "));
            Assert.Equal(EditorType.SystemDefault, ((Editor)props["Editor"].Converter.ConvertFromString("<System Default>")).EditorType);
            // Any text other than "<System Default>" becomes a custom editor path.
            Assert.Equal(EditorType.Custom, ((Editor)props["Editor"].Converter.ConvertFromString("/opt/ed")).EditorType);

            // No Visual Studio here: only the system default is offered, after the Browse entry.
            Assert.Equal(new[] { "<System Default>" }, Editor.GetAvailableEditors().Select(e => e.DisplayName));
            var service = new DropDownService();
            // Index 0 is the Browse entry, so 1 picks the system default.
            service.Pick = c => ((ListBox)c).SelectedIndex = 1;
            var picked = (Editor)new EditorTypeEditor().EditValue(null, service, new Editor("/opt/ed"));
            Assert.Equal(EditorType.SystemDefault, picked.EditorType);

            // The default holds every leak type. Unchecking the first leaves all the others.
            service.Pick = c => ((CheckedListBox)c).SetItemChecked(0, false);
            var edited = (LeakTypesToMonitor)new LeakTypesToMonitorTypeEditor().EditValue(null, service, Consts.DefaultLeakTypesToMonitor);
            Assert.Equal(LeakTypeExtensions.GetAllLeakTypes().Skip(1), edited.LeakTypes);
            service.Pick = c => ((CheckedListBox)c).SetItemChecked(0, true);
            // Checking it again restores the full set, so AllLeakTypes is true.
            Assert.True(((LeakTypesToMonitor)new LeakTypesToMonitorTypeEditor().EditValue(null, service, edited)).AllLeakTypes);
        }

        [Fact]
        public void CustomEditorFromTheSettingsRunsWithFileAndLine()
        {
            var dir = TestUtil.NewTempDir();
            var script = Path.Combine(dir, "editor.sh");
            // The script records "$1:$2", so a path with a space must arrive as one argument.
            File.WriteAllText(script, "#!/bin/sh\necho \"$1:$2\" > \"" + Path.Combine(dir, "args") + "\"\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            var settings = new SettingsProps();
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\DeleakerTests\Editor"))
            {
                // A plain path stored under Editor loads as a custom editor.
                key.SetValue("Editor", script);
                Utils.LoadObjectFromRegistry(settings, key);
            }

            settings.Editor.Run("/src/my file.cpp", 42);

            var args = Path.Combine(dir, "args");
            // The editor runs as a separate process; wait up to 100 × 100 ms = 10 s for its
            // output.
            for (int i = 0; i < 100 && !File.Exists(args); i++)
                Thread.Sleep(100);
            Assert.Equal("/src/my file.cpp:42", File.ReadAllText(args).Trim());
        }

        [Fact]
        public void SettingsPageStoresOnOkOnlyRefusesBadTextAndANewHostReadsItBack()
        {
            var host = new DeleakerControlHostImpl(new AxHostStub());
            // Kept so the check after Cancel can show that nothing was stored.
            var stored = Registry.CurrentUser.OpenSubKey(HostKey + @"\Settings").GetValue("LogLevel");
            ShowSettingsPage(host, form =>
            {
                // The grid accepts this text. Only Cancel keeps it out of the registry and the
                // host.
                Assert.Null(SetText(Grid(form, "Settings"), "LogLevel", "Warnings"));
                return form.CancelButton;
            });
            Assert.Equal(stored, Registry.CurrentUser.OpenSubKey(HostKey + @"\Settings").GetValue("LogLevel"));
            Assert.NotEqual(1, host.GetProperty<int>("Settings", "LogLevel"));

            ShowSettingsPage(host, form =>
            {
                var tabs = form.Controls.OfType<TabControl>().Single();
                Assert.Equal(new[] { "Settings", "Exceptions", "Symbols" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.Equal("Settings", tabs.SelectedTab.Text);
                var settings = Grid(form, "Settings");
                Assert.Null(SetText(settings, "IntermediateModules", "a.dll\r\nb.dll"));
                Assert.Null(SetText(settings, "LeakTypesToMonitor", "GDI objects, Atoms"));
                // An unknown leak type name must be refused, not dropped.
                Assert.NotNull(SetText(settings, "LeakTypesToMonitor", "GDI objects, Bogus"));
                Assert.Null(SetText(settings, "ProfilerMode", "Managed only"));
                Assert.Null(SetText(settings, "LogLevel", "Debug"));
                Assert.NotNull(SetText(settings, "LogLevel", "Loud"));
                Assert.Null(SetText(settings, "Editor", "/opt/ed"));
                Assert.Null(SetText(Grid(form, "Exceptions"), "MonitorableModules", "m.dll"));
                Assert.Null(SetText(Grid(form, "Symbols"), "SymbolFileLocations", "/sym"));
                // OK stores all three pages at once.
                return form.AcceptButton;
            });

            // A new host has only the registry to go on, so these values prove that they were
            // saved.
            var again = new DeleakerControlHostImpl(new AxHostStub());
            Assert.Equal(new[] { "a.dll", "b.dll" }, again.GetProperty<string[]>("Settings", "IntermediateModules"));
            Assert.Equal(new LeakTypesToMonitor { LeakTypes = new[] { LeakType.GDI, LeakType.Atom } }, again.GetProperty<LeakTypesToMonitor>("Settings", "LeakTypesToMonitor"));
            Assert.Equal(1, again.GetProperty<int>("Settings", "ProfilerMode"));
            Assert.Equal(3, again.GetProperty<int>("Settings", "LogLevel"));
            Assert.Equal("/opt/ed", again.GetProperty<Editor>("Settings", "Editor").DisplayName);
            Assert.Equal(new[] { "m.dll" }, again.GetProperty<string[]>("Exceptions", "MonitorableModules"));
            Assert.Equal(new[] { "/sym" }, again.GetProperty<string[]>("Symbols", "SymbolFileLocations"));
        }

        static string Describe(object props)
        {
            // Compares objects by their writable settings as invariant strings, not by reference.
            return string.Join("\n", TypeDescriptor.GetProperties(props).Cast<PropertyDescriptor>().Where(p => !p.IsReadOnly)
                .Select(p => p.Name + "=" + p.Converter.ConvertToInvariantString(p.GetValue(props))));
        }

        /// <summary>
        /// Shows the host's modal options dialog; once it is up, act edits it and names the button
        /// to press. A failed assertion inside is rethrown here.
        /// </summary>
        static void ShowSettingsPage(DeleakerControlHostImpl host, Func<Form, IButtonControl> act)
        {
            Exception failure = null;
            // A Windows Forms timer ticks on the UI thread inside the modal loop that
            // ShowSettingsPage runs, so act can drive the dialog from there.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<OptionsForm>().FirstOrDefault();
                if (form == null)
                    return;
                // Stopped before act so the tick does not re-enter while the click's handlers run.
                timer.Stop();
                try { act(form).PerformClick(); }
                catch (Exception ex) { failure = ex; form.Close(); }
            };
            timer.Start();
            // Blocks until the dialog closes. On failure the form is closed so this returns.
            host.ShowSettingsPage();
            timer.Dispose();
            if (failure != null)
                throw failure;
        }

        static PropertyGrid Grid(Form form, string page)
        {
            return form.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Single(p => p.Text == page).Controls.OfType<PropertyGrid>().Single();
        }

        /// <summary>
        /// Enters text for a property as the grid's text box does (Mono's GridEntry.SetValue);
        /// returns the grid's error, or null when the value was taken.
        /// </summary>
        static string SetText(PropertyGrid grid, string name, string text)
        {
            // The selected item may sit inside a category; climbing to the root lets the search
            // cover every property.
            var root = grid.SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            var item = Flatten(root).First(i => i.PropertyDescriptor != null && i.PropertyDescriptor.Name == name);
            var args = new object[] { text, null };
            // Calls the grid entry's SetValue(object, out string) by reflection; the out message
            // lands in args[1].
            var taken = (bool)item.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() }).Invoke(item, args);
            // A refusal without a message still returns non-null.
            return taken ? null : (string)args[1] ?? "refused";
        }

        static System.Collections.Generic.IEnumerable<GridItem> Flatten(GridItem item)
        {
            return new[] { item }.Concat(item.GridItems.Cast<GridItem>().SelectMany(Flatten));
        }

        class DropDownService : IServiceProvider, IWindowsFormsEditorService
        {
            public Action<Control> Pick;
            /// <summary>
            /// Returns itself for any service type, so type editors get it as their
            /// IWindowsFormsEditorService.
            /// </summary>
            public object GetService(Type serviceType) { return this; }
            /// <summary>
            /// Runs Pick at once instead of showing a drop-down; the editor reads the control's
            /// state afterwards.
            /// </summary>
            public void DropDownControl(Control control) { Pick(control); }
            public void CloseDropDown() { }
            /// <summary>
            /// Any dialog an editor opens counts as cancelled.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) { return DialogResult.Cancel; }
        }

        class AxHostStub : IDeleakerAxControlHost
        {
            public void OnPropertyChanged(string name) { }
            public void ShowWindow() { }
            public void ShowSourceCode(string path, int line) { }
        }
    }
}
