using System.Diagnostics;
using System.IO;
using Xunit;

namespace DeleakerTests
{
    /// <summary>
    /// Runs the Visual Studio package in examples/VSHost, the program that plays Visual Studio, one
    /// scenario per process as the host runs them, and reads what it reports.
    /// </summary>
    public class VSPackageTests
    {
        /// <summary>
        /// From tests/bin/Debug/net48, four levels up is the root, and the same configuration name
        /// gives examples/VSHost/bin/Debug/net48/VSHost.exe.
        /// </summary>
        static readonly string VSHostExe = Path.GetFullPath(Path.Combine(TestUtil.TestsDir, "../../../../examples/VSHost/bin", new DirectoryInfo(TestUtil.TestsDir).Parent.Name, "net48/VSHost.exe"));

        static string RunHost(string scenario)
        {
            var psi = new ProcessStartInfo("mono", "\"" + VSHostExe + "\" " + scenario) { UseShellExecute = false, RedirectStandardOutput = true };
            // A fresh HOME per run, so every scenario starts with an empty registry.
            psi.EnvironmentVariables["HOME"] = TestUtil.NewTempDir();
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
            {
                // Output is read before waiting so a full pipe cannot stall the host.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // The host's output becomes the failure message.
                Assert.True(p.ExitCode == 0, output);
                // Every scenario depends on the package having been loaded first.
                Assert.Contains("package loaded through SetSite; DTE given: True", output);
                return output;
            }
        }

        [Fact]
        public void MenuCommandsAreAddedAndEnableDisableFollowTheSetting()
        {
            string output = RunHost("commands");
            Assert.Contains("commands added: 257 259 260 261 262 263", output);
            // Each toggle shows exactly one of the two commands. The lines are separated by \n as
            // the host prints them.
            Assert.Contains("Enabled True: Enable hidden, Disable visible\nEnabled False: Enable visible, Disable hidden\nEnabled True: Enable hidden, Disable visible", output);
            Assert.Contains("Tools > Options opened at SettingsPage", output);
        }

        [Fact]
        public void OptionPagesAreReadAndWrittenAndUnknownNamesRefused()
        {
            string output = RunHost("options");
            Assert.Contains("Settings.CollectLeaksOnProcessTermination: True -> False", output);
            Assert.Contains("Exceptions.ExcludedModules: [ntdll.dll, kernelbase.dll] -> [libc.so.6]", output);
            Assert.Contains("Symbols.EnableMicrosoftSymbolServers: False -> True", output);
            Assert.Contains("refused: Settings page 'Colours' not found.", output);
            Assert.Contains("refused: Property 'Colour' not found in 'Settings' settings page.", output);
        }

        [Fact]
        public void DebuggingEndsInASnapshotUnlessVisualStudioIsClosing()
        {
            Assert.Contains("program ended\nsnapshots in the tool window: 1, shown: \"Snapshot #1\" with 2 leaks", RunHost("debug"));
            string output = RunHost("close");
            // A stop during closing must add no snapshot; a later stop must add one.
            Assert.Contains("QueryClose, then stop debugging\nsnapshots in the tool window: 0,", output);
            Assert.Contains("stop debugging again\nsnapshots in the tool window: 1, shown: \"Snapshot #1\" with 2 leaks", output);
        }

        [Fact]
        public void ToolWindowHoldsTheControlInTheThemeOfTheDteVersion()
        {
            string output = RunHost("window");
            Assert.Contains("tool window \"Deleaker\" shown: True, holds DeleakerControl: True", output);
            // Both DTE versions show the same list colour but pick different theme providers.
            Assert.Contains("DTE 17.0: VS2010OrHigherThemeProvider, list back colour #996633", output);
            Assert.Contains("DTE 9.0: VS2008OrLowerThemeProvider, list back colour #996633", output);
        }

        [Fact]
        public void ListViewsTakeTheShellsNewColoursWhenTheSystemColoursChange()
        {
            string output = RunHost("theme");
            Assert.Contains("list back colour in the tool window: #996633", output);
            Assert.Matches("system colour change raised on .*FormToHandleSysColorChanged.*; list back colour: #202020", output);
        }

        [Fact]
        public void SourceFilesComeFromTheSolutionAndOpenThroughDte()
        {
            string output = RunHost("source");
            // \1 requires DTE to open the very path that VSUtils found.
            Assert.Matches("source files through VSUtils: (.*/leak.c)\nDTE opened \\1 at line 12", output);
        }

        [Fact]
        public void AutomationWrapperReturnsTheToolWindowsControl()
        {
            Assert.Contains("returns the tool window's control: True", RunHost("automation"));
        }
    }
}
