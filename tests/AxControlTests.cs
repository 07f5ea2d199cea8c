using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxHost;
using Microsoft.Win32;
using Xunit;

namespace DeleakerTests
{
    /// <summary>
    /// Drives DeleakerAxControl in the example IDE (examples/AxHost), its window shown under Xvfb
    /// and its messages pumped on the test's thread. Each host starts with empty settings and its
    /// own engine working folder.
    /// </summary>
    static class AxTestUtil
    {
        public static readonly string Leaky = Path.Combine(TestUtil.DataDir, "leaky.sh");

        /// <summary>
        /// resetSettings false keeps what earlier hosts wrote to the registry, so a second host can
        /// be checked for settings saved by the first.
        /// </summary>
        public static HostForm NewHost(bool resetSettings = true)
        {
            if (resetSettings)
            {
                // The final false lets the delete pass when the key does not exist yet.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Deleaker\Properties", false);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Deleaker\Properties\Settings"))
                    key.SetValue("WorkingDirectory", TestUtil.NewTempDir());
            }
            HostForm host = new HostForm();
            host.Show();
            return host;
        }

        /// <summary>
        /// Runs the program (leaky.sh by default) and waits for its snapshot to be listed.
        /// </summary>
        public static void RunToSnapshot(HostForm host, string program = null, params string[] arguments)
        {
            // The count is read before the run, so the wait also works when snapshots are already
            // listed.
            int count = Find<ToolStripComboBox>(host, "comboBoxSnapshots").Items.Count;
            host.Run(program ?? Leaky, arguments);
            WaitFor(() => Find<ToolStripComboBox>(host, "comboBoxSnapshots").Items.Count == count + 1);
        }

        /// <summary>
        /// Polls the condition every 20 ms for up to 30 s and fails the test on timeout.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                // The test runs on the window's thread, so messages must be pumped here or the
                // control never updates.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Brings a view's tab to the front, as a user does before using it.
        /// </summary>
        public static void ShowView(HostForm host, string tabText)
        {
            TabControl tabs = Descendants(host).OfType<TabControl>().First();
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().First(p => p.Text == tabText);
            Application.DoEvents();
        }

        /// <summary>
        /// Depth first, each control before its children.
        /// </summary>
        public static IEnumerable<Control> Descendants(Control root)
        {
            return root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        /// <summary>
        /// A control by name, or a tool strip or context menu item by name.
        /// </summary>
        public static T Find<T>(Control root, string name) where T : class
        {
            // Returns the first match in that order, or null when nothing matches.
            foreach (Control control in Descendants(root))
            {
                if (control.Name == name && control is T)
                    return control as T;
                // Tool strip items are not controls, so items of each tool strip and context menu
                // are searched too, drop-down children included.
                foreach (ToolStrip strip in new[] { control as ToolStrip, control.ContextMenuStrip }.Where(s => s != null))
                    foreach (ToolStripItem item in AllItems(strip.Items))
                        if (item.Name == name && item is T)
                            return item as T;
            }
            return null;
        }

        static IEnumerable<ToolStripItem> AllItems(ToolStripItemCollection items)
        {
            return items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem d ? AllItems(d.DropDownItems) : new ToolStripItem[0]));
        }

        /// <summary>
        /// Runs show, which opens a modal dialog, and hands the dialog to onDialog, which closes it
        /// (or it is closed after onDialog).
        /// </summary>
        public static void WithDialog(Action show, Action<Form> onDialog)
        {
            // show() blocks in the dialog's modal loop; the timer ticks inside that loop and so
            // reaches the dialog.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                // Disposed on the first modal form found, so onDialog runs only once.
                timer.Dispose();
                try
                {
                    onDialog(dialog);
                }
                finally
                {
                    // A failed check must not leave the dialog open for the next test.
                    if (dialog.Visible)
                        dialog.Close();
                }
            };
            timer.Start();
            show();
        }
    }

    [Collection("AxHost")]
    public class AxControlTests
    {
        [Fact]
        public void ShowsTheControlAndPicksTheSnapshotTakenWhenTheProgramEnds()
        {
            using (HostForm host = AxTestUtil.NewHost())
            {
                Assert.NotNull(AxTestUtil.Find<LanriTo.DeleakerControl>(host, "DeleakerControl"));
                AxTestUtil.RunToSnapshot(host);
                ToolStripComboBox snapshots = AxTestUtil.Find<ToolStripComboBox>(host, "comboBoxSnapshots");
                Assert.Equal("Snapshot #1", snapshots.Items[0]);
                Assert.Equal(0, snapshots.SelectedIndex);
            }
        }

        [Fact]
        public void ModulesViewListsCopiesHidesAndShowsSymbolLoadInformation()
        {
            using (HostForm host = AxTestUtil.NewHost())
            {
                AxTestUtil.RunToSnapshot(host);
                AxTestUtil.ShowView(host, "Modules");
                ListView modules = AxTestUtil.Find<ListView>(host, "listViewModules");
                // Sorted so the check does not depend on listing order.
                Assert.Equal(new[] { "leaky", "libc.so.6" }, modules.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(s => s));
                ListViewItem leaky = modules.Items.Cast<ListViewItem>().First(i => i.Text == "leaky");
                Assert.Contains("leaky\t/opt/leaky/leaky\tNo symbols loaded", leaky.ToString());
                leaky.Selected = true;

                AxTestUtil.Find<ToolStripMenuItem>(host, "menuItemModuleCopy").PerformClick();
                Assert.Equal(leaky.ToString(), Clipboard.GetText());
                AxTestUtil.Find<ToolStripMenuItem>(host, "menuItemModuleCopyAll").PerformClick();
                // Two modules give two lines, with no line break after the last.
                Assert.Equal(2, Clipboard.GetText().Split('\n').Length);

                AxTestUtil.Find<ToolStripMenuItem>(host, "menuItemModuleAddToExceptionList").PerformClick();
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Deleaker\Properties\Exceptions"))
                    Assert.Contains("leaky", (string[])key.GetValue("ExcludedModules"));
                // The menu item is shown checked once its module is on the exception list.
                Assert.True(AxTestUtil.Find<ToolStripMenuItem>(host, "menuItemModuleAddToExceptionList").Checked);

                string information = null;
                AxTestUtil.WithDialog(() => AxTestUtil.Find<ToolStripMenuItem>(host, "menuItemModuleSymbolLoadInformation").PerformClick(),
                    dialog => information = dialog.Controls.OfType<TextBox>().Single().Text);
                // SnapshotWriter stores this text as every module's symbol load information.
                Assert.StartsWith("Symbols come from", information);
            }
        }

        [Fact]
        public void LogViewCountsMessagesByLevelAndCopiesSavesAndClears()
        {
            using (HostForm host = AxTestUtil.NewHost())
            {
                AxTestUtil.RunToSnapshot(host);
                AxTestUtil.ShowView(host, "Log");
                LanriTo.UI.LogControl log = AxTestUtil.Find<LanriTo.UI.LogControl>(host, "logControl");
                RichTextBox all = AxTestUtil.Find<RichTextBox>(host, "richTextBoxAllMessages");
                // The snapshot writer reports "Snapshot #N: ..." when it saves, and that lands in
                // the log.
                Assert.Contains("Snapshot #1:", all.Text);
                // Counted before the two messages below are added, so the total must grow by
                // exactly 2.
                int count = all.Lines.Count(l => l.Length > 0);
                log.OnMessage(DeleakerSDK.DeEnumLogLevel.LL_WARNING, "a warning");
                log.OnMessage(DeleakerSDK.DeEnumLogLevel.LL_ERROR, "an error");
                Assert.Equal(string.Format("All Messages ({0})", count + 2), AxTestUtil.Find<ToolStripButton>(host, "buttonAllMessages").Text);
                Assert.Equal("Warnings (1)", AxTestUtil.Find<ToolStripButton>(host, "buttonWarnings").Text);
                Assert.Equal("Errors (1)", AxTestUtil.Find<ToolStripButton>(host, "buttonErrors").Text);

                // With only errors shown, Copy All copies just that one line, ended by CRLF.
                AxTestUtil.Find<ToolStripButton>(host, "buttonErrors").PerformClick();
                AxTestUtil.Find<ToolStripButton>(host, "buttonCopyAll").PerformClick();
                Assert.Equal("an error\r\n", Clipboard.GetText());

                string path = Path.Combine(TestUtil.NewTempDir(), "log.txt");
                AxTestUtil.WithDialog(() => AxTestUtil.Find<ToolStripButton>(host, "buttonSave").PerformClick(), dialog =>
                {
                    // Mono's file dialog: the editable combo box is the file name.
                    AxTestUtil.Descendants(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    ((Button)dialog.AcceptButton).PerformClick();
                });
                Assert.Equal("an error\r\n", File.ReadAllText(path));

                AxTestUtil.Find<ToolStripButton>(host, "buttonClear").PerformClick();
                Assert.Equal("", all.Text);
                // After clearing, a button shows no count in brackets, not "(0)".
                Assert.Equal("Errors", AxTestUtil.Find<ToolStripButton>(host, "buttonErrors").Text);
            }
        }

        [Fact]
        public void SecondSnapshotCanBeTakenAndPickedAndRemovingEmptiesTheList()
        {
            using (HostForm host = AxTestUtil.NewHost())
            {
                AxTestUtil.RunToSnapshot(host);
                ToolStripComboBox snapshots = AxTestUtil.Find<ToolStripComboBox>(host, "comboBoxSnapshots");
                ListView modules = AxTestUtil.Find<ListView>(host, "listViewModules");
                // Taking a snapshot adds #2 and selects it.
                AxTestUtil.Find<ToolStripButton>(host, "buttonTakeSnapshot").PerformClick();
                Assert.Equal(new object[] { "Snapshot #1", "Snapshot #2" }, snapshots.Items.Cast<object>());
                Assert.Equal(1, snapshots.SelectedIndex);
                // Emptied first, so the two modules seen after picking #1 must have been reloaded
                // from that snapshot.
                modules.Items.Clear();
                snapshots.SelectedIndex = 0;
                Assert.Equal(2, modules.Items.Count);

                AxTestUtil.Find<ToolStripButton>(host, "buttonRemoveSnapshots").PerformClick();
                Assert.Empty(snapshots.Items);
                // Removing the snapshots must clear the modules view as well.
                Assert.Empty(modules.Items);
            }
        }

        [Fact]
        public void EnabledAndOptionsAreKeptInTheRegistryAndTheLicenceIsUnregistered()
        {
            using (HostForm host = AxTestUtil.NewHost())
            {
                Assert.Equal("Unregistered", host.AxControl.GetLicenseStatus());
                Assert.True(host.AxControl.Get_Enabled());
                host.AxControl.Set_Enabled(false);
                // Settings are not reset, so this host must read the false stored by the first.
                using (HostForm second = AxTestUtil.NewHost(resetSettings: false))
                    Assert.False(second.AxControl.Get_Enabled());

                AxTestUtil.WithDialog(host.AxControl.ShowSettingsPage, dialog =>
                {
                    PropertyGrid grid = AxTestUtil.Descendants(dialog).OfType<PropertyGrid>().First(g => g.SelectedObject is LanriTo.SettingsProps);
                    ((LanriTo.SettingsProps)grid.SelectedObject).ShowFullStack = true;
                    ((Button)dialog.AcceptButton).PerformClick();
                });
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Deleaker\Properties\Settings"))
                    Assert.Equal(1, key.GetValue("ShowFullStack"));
            }
        }

        [Fact]
        public void HostHearsDebuggingStartAndStop()
        {
            // The host writes debugging start and stop to standard output, so it is captured here.
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                using (HostForm host = AxTestUtil.NewHost())
                    AxTestUtil.RunToSnapshot(host);
            }
            finally
            {
                // Restored in finally so a failed run does not leave Console.Out redirected for
                // later tests.
                Console.SetOut(stdout);
            }
            Assert.Contains("Debugging started" + Environment.NewLine, output.ToString());
            Assert.Contains("Debugging stopped" + Environment.NewLine, output.ToString());
        }
    }
}
