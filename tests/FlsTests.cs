using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using LanriTo;
using Xunit;

namespace DeleakerTests
{
    /// <summary>
    /// Parallel runs are disabled because DELEAKER_FLS_CLIENT is set for the whole process.
    /// </summary>
    [CollectionDefinition("FLS", DisableParallelization = true)]
    public class FlsCollection { }

    /// <summary>
    /// The floating licence path, with the refusing licence server client of stubs/FlsClient.
    /// It sets DELEAKER_FLS_CLIENT for the whole process, so it runs alone.
    /// </summary>
    [Collection("FLS")]
    public class FlsTests : IDisposable
    {
        static readonly string Client = Path.Combine(TestUtil.TestsDir, "DeleakerFlsClient.exe");
        /// <summary>
        /// Dispose deletes this file, so each test starts without saved server details.
        /// </summary>
        static readonly string XmlPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Deleaker", "DeleakerFloatingLicenseServerClient.xml");

        /// <summary>
        /// Every override does nothing. The tests use only the floating-licence members inherited
        /// from the base class.
        /// </summary>
        class Host : DeleakerControlHost
        {
            public override T GetProperty<T>(string Page, string Name) { return default(T); }
            public override void SetProperty(string Page, string Name, object Value) { }
            public override void ShowExceptionsPage() { }
            public override void ShowSettingsPage() { }
            public override void ShowSymbolsPage() { }
            public override void ShowWindow() { }
            public override void ShowSourceCode(string Path, int LineNumber) { }
        }

        public FlsTests()
        {
            // The folder may not exist yet, and the file at XmlPath cannot be written without it.
            Directory.CreateDirectory(Path.GetDirectoryName(XmlPath));
            Environment.SetEnvironmentVariable("DELEAKER_FLS_CLIENT", Client);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DELEAKER_FLS_CLIENT", null);
            File.Delete(XmlPath);
        }

        static int ClientCount()
        {
            // Clients started by this process: /proc/<pid>/stat names the parent fourth.
            var self = Process.GetCurrentProcess().Id.ToString();
            return Directory.GetDirectories("/proc").Count(d =>
            {
                // The command name in stat sits in parentheses and may hold spaces, so the split
                // starts after ')'. For "123 (mono) S 45 ...", the rest " S 45 ..." splits into
                // "", "S", "45", so index 2 is the parent pid. Processes that exit while being
                // read count as not matching.
                try { return File.ReadAllText(Path.Combine(d, "cmdline")).Contains("DeleakerFlsClient.exe") && File.ReadAllText(Path.Combine(d, "stat")).Split(')')[1].Split(' ')[2] == self; }
                catch (Exception) { return false; }
            });
        }

        [Fact]
        public void ConsoleWaitsForALeaseThatNeverComes()
        {
            new Host().SetFlsDetails(new FlsDetails("127.0.0.1", true));
            // The console is started directly rather than through TestUtil.RunConsole, because
            // here it never exits and has to be killed.
            var psi = new ProcessStartInfo("mono", "\"" + TestUtil.ConsoleExe + "\" --help") { UseShellExecute = false, RedirectStandardOutput = true };
            psi.EnvironmentVariables["HOME"] = TestUtil.NewTempDir();
            using (var p = Process.Start(psi))
            {
                var lines = new System.Collections.Generic.List<string>();
                // A separate thread drains stdout so the console never blocks on a full pipe. The
                // lock guards the list against the polling loop.
                var reader = new Thread(() => { string l; while ((l = p.StandardOutput.ReadLine()) != null) lock (lines) lines.Add(l); });
                reader.Start();
                // Polls for up to 300 × 100 ms = 30 s for the failure line.
                for (int i = 0; i < 300 && !lines.ToArray().Contains("Failed to connect to license server..."); ++i)
                    Thread.Sleep(100);
                // One more second shows the console goes on waiting after the failure rather than
                // exiting.
                Thread.Sleep(1000);
                Assert.False(p.HasExited);
                p.Kill();
                // Killing the process closes its stdout, which lets the reader thread finish.
                reader.Join();
                Assert.Contains("Connecting to license server...", lines);
                Assert.Contains("Failed to connect to license server...", lines);
                Assert.DoesNotContain(lines, l => l.Contains("unregistered") || l.Contains("Usage:"));
            }
        }

        [Fact]
        public void WithoutAnEnabledServerTheConsoleGoesOnUnregistered()
        {
            // Checked first with no saved details, then with a server saved but disabled.
            Assert.Contains("This program is unregistered", TestUtil.RunConsole(TestUtil.NewTempDir(), TestUtil.NewTempDir(), "--help").Output);
            new Host().SetFlsDetails(new FlsDetails("127.0.0.1", false));
            Assert.Contains("This program is unregistered", TestUtil.RunConsole(TestUtil.NewTempDir(), TestUtil.NewTempDir(), "--help").Output);
        }

        [Fact]
        public void HostSavesDetailsTestsTheServerAndStopsTheClient()
        {
            var host = new Host();
            host.SetFlsDetails(new FlsDetails("127.0.0.1:5000", true));
            var details = host.GetFlsDetails();
            Assert.Equal("127.0.0.1:5000", details._address);
            Assert.True(details._enabled);
            // The stub client refuses connections, so the connection test fails.
            Assert.False(host.TestFlsConnection("127.0.0.1"));

            var failed = new ManualResetEvent(false);
            host.RegistrationServiceStateChanged += s => { if (s == RegistrationServiceState.FailedToConnectToLicenseServer) failed.Set(); };
            // Only clients whose parent is this process are counted, so other runs do not skew the
            // numbers.
            int before = ClientCount();
            host.StartRegistrationService();
            Assert.True(failed.WaitOne(30000));
            Assert.Equal(before + 1, ClientCount());
            Assert.Null(host.GetLicenseInformation());
            host.StopRegistrationService();
            // Gives the stopped client time to exit before counting again.
            Thread.Sleep(500);
            Assert.Equal(before, ClientCount());
        }
    }
}
