using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using LanriTo;
using LanriTo.SnapshotDb;
using Microsoft.Win32;
using Xunit;

namespace DeleakerTests
{
    /// <summary>
    /// Reads back, through the console's XML report and LanriTo.SnapshotDb, what the engine wrote.
    /// </summary>
    [Collection("Registry")]
    public class ReadingTests
    {
        /// <summary>
        /// Data script that the console runs; the tests below expect it to leave two groups, the
        /// first a 48-byte MEMORY group with two hits in module leaky.
        /// </summary>
        static readonly string Prog = Path.Combine(TestUtil.DataDir, "leaky.sh");
        const string Hidden = "<hidden in the demo version>";

        [Fact]
        public void XmlReportOnExitListsTheGroupsWithDetailsHiddenWhileUnregistered()
        {
            var cwd = TestUtil.NewTempDir();
            // A fresh, empty HOME leaves Mono's registry empty, so the console runs unregistered
            // and hides details. The relative "r.xml" is written into cwd.
            TestUtil.RunConsole(TestUtil.NewTempDir(), cwd, "--export-xml-report-on-exit", "r.xml", "--snapshot-name", "N", "--run", Prog);

            var snapshot = XDocument.Load(Path.Combine(cwd, "r.xml")).Root.Element("Snapshot");
            Assert.Equal("N", (string)snapshot.Attribute("Name"));
            var groups = snapshot.Elements("Allocation").ToArray();
            Assert.Equal(2, groups.Length);
            var g = groups[0];
            // The value is printed as 16 zero-padded hex digits, so 0x10 reads
            // "0x0000000000000010".
            Assert.Equal(("0x0000000000000010", "MEMORY", "2", "48", Hidden, Hidden, "leaky"),
                ((string)g.Attribute("Value"), (string)g.Attribute("Type"), (string)g.Attribute("HitCount"), (string)g.Attribute("Size"),
                (string)g.Attribute("FileName"), (string)g.Attribute("Line"), (string)g.Attribute("ModuleName")));
            // The second group carries no Size attribute at all.
            Assert.Null(groups[1].Attribute("Size"));
            // Without the full stack, malloc (no source file) is left out of the frames.
            var entries = g.Element("StackTrace").Elements("StackEntry").ToArray();
            Assert.Equal(2, entries.Length);
            Assert.All(entries.SelectMany(x => x.Attributes()), x => Assert.Equal(Hidden, x.Value));
        }

        [Fact]
        public void ExceptionsSettingsLeaveOutExactlyTheGroupsTheyExclude()
        {
            var dir = TestUtil.NewTempDir();
            var prog = Path.Combine(dir, "prog.sh");
            // Each printf line appends one alloc event: type, value, size, then frames as
            // module|function|file|line. 0x2 has no source file, 0x3 sits in libx.so, 0x4 sits
            // under /opt/dir/, and 0x5 has a second frame in function "known".
            File.WriteAllText(prog, "#!/bin/sh\nprintf '" +
                "alloc\\tOBJECT_TYPE_MEMORY\\t0x1\\t8\\t/opt/app/app|keep|/src/a.c|1\\n" +
                "alloc\\tOBJECT_TYPE_MEMORY\\t0x2\\t8\\t/opt/app/app|nosource||-1\\n" +
                "alloc\\tOBJECT_TYPE_MEMORY\\t0x3\\t8\\t/opt/lib/libx.so|inlib|/src/x.c|2\\n" +
                "alloc\\tOBJECT_TYPE_MEMORY\\t0x4\\t8\\t/opt/dir/liby.so|indir|/src/y.c|3\\n" +
                "alloc\\tOBJECT_TYPE_MEMORY\\t0x5\\t8\\t/opt/app/app|keep|/src/a.c|4\\t/opt/app/app|known|/src/k.c|5\\n' >> \"$DELEAKER_EVENTS\"\n");
            // --run needs the script to be executable.
            System.Diagnostics.Process.Start("chmod", "+x " + prog).WaitForExit();

            string[] Report(bool noSource, bool modules, bool functions)
            {
                var props = new ExceptionsProps
                {
                    IgnoreLeaksWithNoSourceFile = noSource, EnableExcludedModules = modules, SkipFunctionsToSkip = functions,
                    ExcludedModules = new[] { "libx.so" }, ExcludedModuleDirs = new[] { "/opt/dir/" }, FunctionsToSkip = new[] { "known" },
                };
                // The console runs with the real HOME (see below), so it reads these exceptions
                // from the same registry.
                using (var key = Registry.CurrentUser.CreateSubKey(Consts.DeleakerStandaloneExceptionsPropsRegistryKey))
                    LanriTo.Utils.SaveObjectToRegistry(props, key);
                var cwd = TestUtil.NewTempDir();
                TestUtil.RunConsole(System.Environment.GetEnvironmentVariable("HOME"), cwd, "--export-xml-report-on-exit", "r.xml", "--run", prog);
                // TrimStart turns "0x0000000000000001" into "1" for short comparisons.
                return XDocument.Load(Path.Combine(cwd, "r.xml")).Descendants("Allocation").Select(x => x.Attribute("Value").Value.TrimStart('0', 'x')).OrderBy(x => x).ToArray();
            }

            try
            {
                Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Report(false, false, false));
                // Each flag on its own drops only its groups: no source drops 2, excluded modules
                // and dirs drop 3 and 4, and skipped functions drop 5.
                Assert.Equal(new[] { "1", "3", "4", "5" }, Report(true, false, false));
                Assert.Equal(new[] { "1", "2", "5" }, Report(false, true, false));
                Assert.Equal(new[] { "1", "2", "3", "4" }, Report(false, false, true));
            }
            finally
            {
                // Removes the stored exceptions so later tests see defaults; false means a missing
                // key does not throw.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Deleaker\Standalone", false);
            }
        }

        [Fact]
        public void ReadersAndSnapshotFilesHoldWhatTheEngineWrote()
        {
            var cwd = TestUtil.NewTempDir();
            var db = Path.Combine(cwd, "s.dsnapshot");
            foreach (var name in new[] { "A", "B" })
                TestUtil.RunConsole(TestUtil.NewTempDir(), cwd, "--dont-overwrite-snapshot-database", "--save-snapshot-on-exit", "--snapshot-database", db, "--snapshot-name", name, "--run", Prog);
            var snapshots = new SnapshotReader(db).ToArray();
            Assert.Equal(new[] { "A", "B" }, snapshots.Select(x => x.ReadableName));
            long id = snapshots[1].Id;

            var handles = new Filter(true, false, new string[0], false, new string[0], new string[0], true, LeakType.Handles, false, "");
            Assert.Equal(new[] { 0x30UL }, new AllocationGroupReader(db, id, handles, AllocationSortMode.Value, SortOrder.Ascending).Select(x => x.Value));
            var all = new Filter(false, false, new string[0], false, new string[0], new string[0], false, LeakType.Memory, false, "");
            // Paged from 0 with count 1, the group with the fewest hits comes first.
            Assert.Equal(new[] { 0x30UL }, new AllocationGroupReader(db, id, all, AllocationSortMode.HitCount, SortOrder.Ascending, 0, 1).Select(x => x.Value));
            Assert.Equal(new[] { ("/opt/leaky/leaky", 2) }, new AllocationGroupModuleReader(db, id, all).Select(x => (x.ModulePath, x.AllocationCount)));
            Assert.StartsWith("Symbols come", snapshots[1].GetModuleSymbolLoadInformation("/opt/leaky/leaky"));
            Assert.StartsWith("No symbol load information", snapshots[1].GetModuleSymbolLoadInformation("/nowhere"));

            var cls = new ClrClassReader(db, id, "String", ClrClassSortMode.ClassName, SortOrder.Ascending).Single();
            // The class filter "String" matches System.String: one object of 28 bytes.
            Assert.Equal(("System.String", 1, 28L), (cls.ClassName, cls.Count, cls.TotalSize));
            Assert.Equal(1, LanriTo.SnapshotDb.Utils.GetClrObjectsCount(db, id));
            var obj = new ClrObjectReader(db, id, cls.ClassId, ClrObjectSortMode.Size, SortOrder.Ascending).Single();
            Assert.Equal("Leaky.Program.Main()", new ClrShadowStackEntryReader(db, id, obj.ShadowStackId).Single().FunctionSignature);
            // Pages in no sort order.
            Assert.Single(new ClrClassReader(db, id, "", ClrClassSortMode.None, SortOrder.None, 0, 5));
            Assert.Single(new ClrObjectReader(db, id, cls.ClassId, ClrObjectSortMode.None, SortOrder.None, 0, 5));

            var one = Path.Combine(cwd, "one.dsnapshot");
            // Copies only snapshot B into a new file.
            LanriTo.SnapshotDb.Utils.SaveSnapshotToFile(db, one, id, new BackgroundWorker());
            Assert.Equal(new[] { "B" }, new SnapshotReader(one).Select(x => x.Name));
            var both = Path.Combine(cwd, "both.dsnapshot");
            LanriTo.SnapshotDb.Utils.SaveAllSnapshotsToFile(db, both, new BackgroundWorker());
            Assert.Equal(2, new SnapshotReader(both).Count());
        }
    }
}
