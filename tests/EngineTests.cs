using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DeleakerSDK;
using LanriTo;
using LanriTo.SnapshotDb;
using Microsoft.Win32;
using Xunit;

namespace DeleakerTests
{
    /// <summary>
    /// Runs tests/data/leaky.sh, which reports its allocations, under DeleakerConsole.exe.
    /// </summary>
    [Collection("Registry")]
    public class EngineTests
    {
        static readonly string Prog = Path.Combine(TestUtil.DataDir, "leaky.sh");

        /// <summary>
        /// Each run gets a fresh HOME, so no stored settings apply.
        /// </summary>
        static string Run(string cwd, params string[] args)
        {
            return TestUtil.RunConsole(TestUtil.NewTempDir(), cwd, args).Output;
        }

        static AllocationGroup[] Groups(string db, long snapshotId)
        {
            // This filter hides nothing. Groups are sorted by value ascending, so the lowest
            // address comes first.
            var noFilter = new Filter(false, false, new string[0], false, new string[0], new string[0], false, LeakType.Memory, false, "");
            return new AllocationGroupReader(db, snapshotId, noFilter, AllocationSortMode.Value, SortOrder.Ascending).ToArray();
        }

        [Fact]
        public void RunsTheProgramWithItsArgumentsInItsFolder()
        {
            var dir = TestUtil.NewTempDir();
            // "b c" checks that an argument holding a space arrives as one argument.
            var output = Run(TestUtil.NewTempDir(), "--process-working-directory", dir, "--run", Prog, "a", "b c");
            // The program writes to the console's own output, so the engine's lines may come between.
            Assert.Contains("arg: [a]\n", output);
            Assert.Contains("arg: [b c]\n", output);
            Assert.Contains("pwd: " + dir + "\n", output);
            Assert.Contains("LL_INFO: Started process", output);
            Assert.Contains("exited with code 0", output);
        }

        [Fact]
        public void SnapshotOnExitHoldsTheUnfreedAllocationsGroupedByTypeAndStack()
        {
            var cwd = TestUtil.NewTempDir();
            var db = Path.Combine(cwd, "s.dsnapshot");
            string[] args = { "--save-snapshot-on-exit", "--snapshot-database", db, "--snapshot-name", "N", "--run", Prog };
            Run(cwd, args);

            // One run with --save-snapshot-on-exit must leave exactly one snapshot.
            var snapshot = new SnapshotReader(db).Single();
            Assert.Equal("N", snapshot.Name);
            var groups = Groups(db, snapshot.Id);
            Assert.Equal(2, groups.Length);
            var g = groups[0];
            // Two unfreed allocations with the same stack fold into one group with hit count 2.
            Assert.Equal((0x10UL, DeEnumObjectType.OBJECT_TYPE_MEMORY, 2, true, 48L, "/src/leaky.c", 12, "/opt/leaky/leaky", "leaky"),
                (g.Value, g.Type, g.HitCount, g.IsSizeAvailable, g.Size, g.FileName, g.Line, g.ModulePath, g.ModuleName));
            // A handle group reports no size.
            Assert.Equal((DeEnumObjectType.OBJECT_TYPE_HANDLE, 1, false), (groups[1].Type, groups[1].HitCount, groups[1].IsSizeAvailable));
            // The caller skips malloc in libc (default intermediate function and module).
            var stack = new StackEntryReader(db, snapshot.Id, g.Id, new Hashtable(), true).ToArray();
            Assert.Equal(new[] { "malloc", "make_buffer", "main" }, stack.Select(x => x.FunctionName));
            Assert.Equal(new[] { false, true, false }, stack.Select(x => x.IsCaller));
            Assert.Equal(new[] { "/lib/libc.so.6", "/opt/leaky/leaky" }, new ModuleReader(snapshot.Id, db).Select(x => x.ModulePath));
            Assert.Equal("leaky.sh", new ProcessReader(snapshot.Id, db).Single().Name);

            // Rerunning with the same arguments replaces the database, so it still holds one
            // snapshot. With --dont-overwrite-snapshot-database the next snapshot is added, giving
            // two.
            Run(cwd, args);
            Assert.Single(new SnapshotReader(db));
            Run(cwd, new[] { "--dont-overwrite-snapshot-database" }.Concat(args).ToArray());
            Assert.Equal(2, new SnapshotReader(db).Count());
        }

        [Fact]
        public void PeriodicSnapshotsHoldTheAllocationsLiveAtTheirTime()
        {
            var cwd = TestUtil.NewTempDir();
            var db = Path.Combine(cwd, "s.dsnapshot");
            Run(cwd, "--save-snapshot-period", "1", "--snapshot-database", db, "--run", Prog, "slow");

            // leaky.sh slow holds two allocations for 1.5 s, then one for 1.5 s.
            var live = new SnapshotReader(db).Select(s => Groups(db, s.Id).Sum(x => x.HitCount)).ToArray();
            // A one-second period over about three seconds of run gives at least two snapshots.
            Assert.True(live.Length >= 2);
            Assert.Equal(new[] { 2, 1 }, live.Take(2));
            // Live counts never rise from one snapshot to the next.
            Assert.Equal(live.OrderByDescending(x => x), live);
        }

        [Fact]
        public void CrashLeavesADumpUnderAFreeName()
        {
            var dumps = TestUtil.NewTempDir();
            Run(dumps, "--crash-dump-directory", dumps, "--run", Prog, "crash");
            var dump = Directory.GetFiles(dumps).Single();
            // The first dump takes index 0 after the process id.
            Assert.Matches(@"/\d+_0\.dmp$", dump);
            Assert.Contains("signal 11", File.ReadAllText(dump));

            // This time leaky.sh takes <pid>_0.dmp itself before it crashes.
            var taken = TestUtil.NewTempDir();
            // The extra argument names the folder in which leaky.sh claims <pid>_0.dmp, so the
            // dump must move on to index 1.
            Run(taken, "--crash-dump-directory", taken, "--run", Prog, "crash", taken);
            var first = Directory.GetFiles(taken, "*_0.dmp").Single();
            Assert.True(File.Exists(first.Replace("_0.dmp", "_1.dmp")));
        }

        [Fact]
        public void AProgramThatCannotStartEndsTheConsoleWithoutASnapshot()
        {
            var cwd = TestUtil.NewTempDir();
            var db = Path.Combine(cwd, "s.dsnapshot");
            var output = Run(cwd, "--save-snapshot-on-exit", "--snapshot-database", db, "--run", Path.Combine(cwd, "missing"));
            Assert.Contains("LL_ERROR: Couldn't start", output);
            // A process that never started leaves no snapshot, even with --save-snapshot-on-exit.
            Assert.Empty(new SnapshotReader(db));
        }

        [Fact]
        public void OnlyTheMonitoredLeakTypesAreRecorded()
        {
            var cwd = TestUtil.NewTempDir();
            var db = Path.Combine(cwd, "s.dsnapshot");
            try
            {
                // Only handles are monitored, so the memory allocations of leaky.sh must not
                // appear at all.
                using (var key = Registry.CurrentUser.CreateSubKey(Consts.DeleakerStandaloneSettingsPropsRegistryKey))
                    key.SetValue("LeakTypesToMonitor", "Handles");
                // The console reads the settings that this process stored, under the same HOME.
                TestUtil.RunConsole(System.Environment.GetEnvironmentVariable("HOME"), cwd, "--save-snapshot-on-exit", "--snapshot-database", db, "--run", Prog);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Deleaker\Standalone", false);
            }
            Assert.Equal(DeEnumObjectType.OBJECT_TYPE_HANDLE, Groups(db, new SnapshotReader(db).Single().Id).Single().Type);
        }
    }
}
