using System.IO;
using LanriTo;
using Microsoft.Win32;
using Xunit;

namespace DeleakerTests
{
    /// <summary>
    /// Shares the "Registry" collection with other tests that write the user's settings keys, so
    /// they never run at the same time.
    /// </summary>
    [Collection("Registry")]
    public class ConsoleTests
    {
        [Fact]
        public void HelpPrintsBannerLicenceAndUsage()
        {
            // A fresh HOME and working directory keep stored settings out of this run.
            var r = TestUtil.RunConsole(TestUtil.NewTempDir(), TestUtil.NewTempDir(), "--help");
            Assert.Equal(0, r.ExitCode);
            Assert.Contains("[Version ", r.Output);
            Assert.Contains("This program is unregistered", r.Output);
            Assert.Contains("--run <exe path> [<arguments>]", r.Output);
        }

        [Fact]
        public void ArgumentErrorsAreReported()
        {
            var home = TestUtil.NewTempDir();
            var cwd = TestUtil.NewTempDir();
            Assert.Contains("Error: no arguments provided", TestUtil.RunConsole(home, cwd).Output);
            Assert.Contains("Error: unknown option --bogus", TestUtil.RunConsole(home, cwd, "--bogus").Output);
            // Each run carries exactly one faulty option, so the reported error can be matched to
            // it.
            Assert.Contains("x is not an integer", TestUtil.RunConsole(home, cwd, "--save-snapshot-period", "x", "--run", "a").Output);
            Assert.Contains("No snapshot database path specified", TestUtil.RunConsole(home, cwd, "--save-snapshot-on-exit", "--run", "a").Output);
            var noExe = TestUtil.RunConsole(home, cwd, "--snapshot-database", "d").Output;
            Assert.Contains("Error: no exe path specified", noExe);
            Assert.Contains("Usage:", noExe);
            Assert.Contains("it's a directory", TestUtil.RunConsole(home, cwd, "--export-xml-report-on-exit", cwd, "--run", "a").Output);
        }

        [Fact]
        public void SettingsComeFromTheUsersRegistry()
        {
            // Stored in this process's registry (the runner's HOME), which the console then reads.
            var logDir = TestUtil.NewTempDir();
            // The cache directory does not exist yet. Finding it afterwards shows the console read
            // the symbols settings.
            var cacheDir = Path.Combine(TestUtil.NewTempDir(), "cache");
            var settings = new SettingsProps { EnableLog = true, LogDirectory = logDir };
            var symbols = new SymbolsProps { SymbolsCacheDirectory = cacheDir };
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(Consts.DeleakerStandaloneSettingsPropsRegistryKey))
                    Utils.SaveObjectToRegistry(settings, key);
                using (var key = Registry.CurrentUser.CreateSubKey(Consts.DeleakerStandaloneSymbolsPropsRegistryKey))
                    Utils.SaveObjectToRegistry(symbols, key);

                // This must be this process's own HOME, or the console would not see the keys just
                // written.
                TestUtil.RunConsole(System.Environment.GetEnvironmentVariable("HOME"), TestUtil.NewTempDir(), "--help");

                Assert.NotEmpty(Directory.GetFiles(logDir, "log_*.txt"));
                Assert.True(Directory.Exists(cacheDir));
            }
            finally
            {
                // false keeps the cleanup from throwing when the tree is already gone.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Deleaker\Standalone", false);
            }
        }
    }
}
