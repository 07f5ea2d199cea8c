// Stand-in part of the Deleaker engine: the snapshot database's reading interfaces, as SQL over the
// file that SnapshotWriter fills, with the rules that LanriTo.SnapshotDb's readers spell out.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace DeleakerSDK
{
    class SnapshotDatabase : IDeSnapshotDatabase, IDeSnapshotCollection
    {
        readonly string _path;

        public SnapshotDatabase(string path)
        {
            _path = path;
        }

        public IDeSnapshotCollection SnapshotCollection => this;

        public IDeSnapshot Find(long id) => Read(" AND rowid = @p0", id).FirstOrDefault();

        public IDeEnumSnapshots Enum() => new EnumSnapshots(Read(""));

        List<IDeSnapshot> Read(string condition, params object[] values)
        {
            return Query(_path, Command("SELECT rowid, Name, IsDiff, BeforeSnapshot_id, AfterSnapshot_id FROM Snapshot WHERE Removed = 0" + condition, values),
                r => (IDeSnapshot)new Snapshot(_path, r.GetInt64(0), r.GetString(1), r.GetInt64(2) == 1, r.GetInt64(3), r.GetInt64(4)));
        }

        internal static SQLiteCommand Command(string sql, params object[] values)
        {
            var command = new SQLiteCommand(sql);
            foreach (var value in values)
                AddParameter(command, value);
            return command;
        }

        internal static string AddParameter(SQLiteCommand command, object value)
        {
            string name = "@p" + command.Parameters.Count;
            command.Parameters.AddWithValue(name, value);
            return name;
        }

        internal static List<T> Query<T>(string path, SQLiteCommand command, Func<SQLiteDataReader, T> read)
        {
            using (var connection = Schema.Open(path))
            using (command)
            {
                command.Connection = connection;
                var list = new List<T>();
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        list.Add(read(reader));
                return list;
            }
        }
    }

    class Snapshot : IDeSnapshot, IDeAllocationGroupCollection, IDeAllocationGroupModuleCollection, IDeModuleCollection
    {
        // ORDER BY of LanriTo.SnapshotDb.AllocationGroupReader, indexed by DeAllocationGroupSortMode.
        static readonly string[] SortColumns = { null, "HitCount", "type, type2", "ModuleName", "ModulePath", "IsSizeAvailable DESC, Size", "FileName", "value", "pid", "Time", "SequenceId", "Tid" };

        readonly string _name;
        readonly bool _isDiff;
        readonly long _before, _after;

        public Snapshot(string path, long id, string name, bool isDiff, long before, long after)
        {
            SnapshotDbPath = path;
            Id = id;
            _name = name;
            _isDiff = isDiff;
            _before = before;
            _after = after;
        }

        public long Id { get; }
        public string SnapshotDbPath { get; }

        public string ReadableName => _name.Length > 0 ? _name : _isDiff ? String.Format("Diff #{0} (#{1} - #{2})", Id, _before, _after) : String.Format("Snapshot #{0}", Id);

        public void Remove()
        {
            using (var connection = Schema.Open(SnapshotDbPath))
            using (var command = SnapshotDatabase.Command("UPDATE Snapshot SET Removed = 1 WHERE rowid = @p0", Id))
            {
                command.Connection = connection;
                command.ExecuteNonQuery();
            }
        }

        public IDeAllocationGroupCollection AllocationGroupCollection => this;
        public IDeAllocationGroupModuleCollection AllocationGroupModuleCollection => this;
        public IDeModuleCollection ModuleCollection => this;

        public IDeEnumAllocationGroups Enum(IDeAllocationGroupFilter filter, DeAllocationGroupSortMode sortMode, DeSortOrder sortOrder, bool useRange, int start, int count)
        {
            var command = new SQLiteCommand();
            string sql = "SELECT rowid, value, type, type2, FileName, LineNumber, ModulePath, ModuleName, HitCount, Is32BitProcess, IsSizeAvailable, Size, StackTrace_id, pid, Time, SequenceId, Tid FROM AllocationGroup" +
                ((AllocationGroupFilter)filter).Where(command, Id, true);
            if (sortMode != DeAllocationGroupSortMode.AllocationGroupSortMode_NoSort)
                sql += " ORDER BY " + SortColumns[(int)sortMode] + (sortOrder == DeSortOrder.SortOrder_Descending ? " DESC" : " ASC");
            if (useRange)
                sql += " LIMIT " + SnapshotDatabase.AddParameter(command, count) + " OFFSET " + SnapshotDatabase.AddParameter(command, start);
            command.CommandText = sql;
            return new EnumAllocationGroups(SnapshotDatabase.Query(SnapshotDbPath, command, r => (IDeAllocationGroup)new AllocationGroup(this, r)));
        }

        public int get_Count(IDeAllocationGroupFilter filter)
        {
            var command = new SQLiteCommand();
            command.CommandText = "SELECT COUNT(*) FROM AllocationGroup" + ((AllocationGroupFilter)filter).Where(command, Id, true);
            return (int)SnapshotDatabase.Query(SnapshotDbPath, command, r => r.GetInt64(0))[0];
        }

        public IDeEnumAllocationGroupModules Enum(IDeAllocationGroupFilter filter)
        {
            var command = new SQLiteCommand();
            command.CommandText = "SELECT ModulePath, COUNT(*) FROM AllocationGroup" + ((AllocationGroupFilter)filter).Where(command, Id, false) + " GROUP BY ModulePath ORDER BY 2 DESC";
            return new EnumAllocationGroupModules(SnapshotDatabase.Query(SnapshotDbPath, command, r => (IDeAllocationGroupModule)new AllocationGroupModule(r.GetString(0), (int)r.GetInt64(1))));
        }

        public IDeEnumModules Enum()
        {
            return new EnumModules(SnapshotDatabase.Query(SnapshotDbPath,
                SnapshotDatabase.Command("SELECT ModulePath, ModuleName, SymbolStatus, SymbolFilePath, SymbolLoadInformation FROM Module WHERE Snapshot_id = @p0", Id),
                r => (IDeModule)new Module(r.GetString(0), r.GetString(1), (int)r.GetInt64(2), r.GetString(3), r.GetString(4))));
        }

        internal string GetModuleSymbolLoadInformation(string modulePath)
        {
            var values = SnapshotDatabase.Query(SnapshotDbPath,
                SnapshotDatabase.Command("SELECT SymbolLoadInformation FROM Module WHERE Snapshot_id = @p0 AND ModulePath = @p1", Id, modulePath), r => r.GetString(0));
            return values.Count > 0 ? values[0] : String.Format("No symbol load information available for {0}", modulePath);
        }
    }

    class AllocationGroupFilter : IDeAllocationGroupFilter
    {
        bool _ignoreLeaksWithNoSourceFile, _skipExcludedFunctions, _skipExcludedModules, _filterByObjectType, _filterByModulePath;
        string[] _excludedModuleDirs = new string[0], _excludedModuleNames = new string[0];
        DeEnumObjectType[] _objectTypes = new DeEnumObjectType[0];
        string _filterModulePath = "";

        public void put_IgnoreLeaksWithNoSourceFile(bool value) => _ignoreLeaksWithNoSourceFile = value;
        public void put_SkipExcludedFunctions(bool value) => _skipExcludedFunctions = value;
        public void put_SkipExcludedModules(bool value) => _skipExcludedModules = value;
        public void put_ExcludedModuleDirs(string[] value) => _excludedModuleDirs = value;
        public void put_ExcludedModuleNames(string[] value) => _excludedModuleNames = value;
        public void put_FilterByObjectType(bool value) => _filterByObjectType = value;
        public void put_ObjectTypes(DeEnumObjectType[] value) => _objectTypes = value;
        public void put_FilterByModulePath(bool value) => _filterByModulePath = value;
        public void put_FilterModulePath(string value) => _filterModulePath = value;

        /// <summary>
        /// The WHERE clause of LanriTo.SnapshotDb.AllocationGroupReader, its values bound to command.
        /// </summary>
        internal string Where(SQLiteCommand command, long snapshotId, bool withModulePath)
        {
            var conditions = new List<string> { "Snapshot_id = " + SnapshotDatabase.AddParameter(command, snapshotId) };
            if (_ignoreLeaksWithNoSourceFile)
                conditions.Add("FileName <> ''");
            if (_skipExcludedFunctions && Api.ExcludedFunctions.Length > 0)
                conditions.Add("rowid NOT IN (SELECT AllocationGroup_id FROM AllocationGroupFunctionName WHERE FunctionName IN (" +
                    String.Join(", ", Api.ExcludedFunctions.Select(x => SnapshotDatabase.AddParameter(command, x))) + "))");
            if (_skipExcludedModules)
            {
                foreach (string dir in _excludedModuleDirs)
                    conditions.Add("ModuleDir <> " + SnapshotDatabase.AddParameter(command, dir.TrimEnd('\\').TrimEnd('/')));
                foreach (string name in _excludedModuleNames)
                {
                    string parameter = SnapshotDatabase.AddParameter(command, name);
                    conditions.Add("ModuleName <> " + parameter + " AND ModulePath <> " + parameter);
                }
            }
            if (_filterByObjectType)
                conditions.Add("type IN (" + String.Join(", ", _objectTypes.Select(x => SnapshotDatabase.AddParameter(command, (int)x))) + ")");
            if (_filterByModulePath && withModulePath)
                conditions.Add("ModulePath = " + SnapshotDatabase.AddParameter(command, _filterModulePath));
            return " WHERE " + String.Join(" AND ", conditions);
        }
    }

    class AllocationGroup : IDeAllocationGroup, IDeStackTrace
    {
        readonly Snapshot _snapshot;
        readonly long _id, _stackTraceId;

        public AllocationGroup(Snapshot snapshot, SQLiteDataReader r)
        {
            _snapshot = snapshot;
            _id = r.GetInt64(0);
            Value = (ulong)r.GetInt64(1);
            ObjectType = (DeEnumObjectType)r.GetInt64(2);
            ObjectType2 = (DeEnumObjectType2)r.GetInt64(3);
            FileName = r.GetString(4);
            Line = (int)r.GetInt64(5);
            ModulePath = r.GetString(6);
            ModuleName = r.GetString(7);
            HitCount = (int)r.GetInt64(8);
            Is32BitProcess = r.GetInt64(9) != 0;
            IsSizeAvailable = r.GetInt64(10) != 0;
            Size = r.GetInt64(11);
            _stackTraceId = r.GetInt64(12);
            Pid = (int)r.GetInt64(13);
            Timestamp = r.GetInt64(14);
            SequenceId = r.GetInt64(15);
            Tid = (int)r.GetInt64(16);
        }

        public ulong Value { get; }
        public bool Is32BitProcess { get; }
        public DeEnumObjectType ObjectType { get; }
        public DeEnumObjectType2 ObjectType2 { get; }
        public int HitCount { get; }
        public bool IsSizeAvailable { get; }
        public long Size { get; }
        public string FileName { get; }
        public int Line { get; }
        public string ModulePath { get; }
        public string ModuleName { get; }
        public int Pid { get; }
        public long Timestamp { get; }
        public long SequenceId { get; }
        public int Tid { get; }
        public IDeStackTrace StackTrace => this;
        public string ModuleSymbolLoadInformation => _snapshot.GetModuleSymbolLoadInformation(ModulePath);

        /// <summary>
        /// Frames in stack order; those without user source are left out when some frame has it and
        /// showFullStack is off. With no user source files, a frame with a file name counts as user source.
        /// </summary>
        public IDeEnumStackEntries Enum(string[] userSourceFiles, bool showFullStack)
        {
            long callerId = SnapshotDatabase.Query(_snapshot.SnapshotDbPath,
                SnapshotDatabase.Command("SELECT CallerStackEntry_id FROM StackTrace WHERE rowid = @p0", _stackTraceId), r => r.GetInt64(0)).DefaultIfEmpty(-1).First();
            var entries = SnapshotDatabase.Query(_snapshot.SnapshotDbPath,
                SnapshotDatabase.Command("SELECT rowid, Name, FileName, ModulePath, FunctionName, Address, LineNumber FROM StackEntry WHERE StackTrace_id = @p0 ORDER BY rowid", _stackTraceId),
                r => new StackEntry(_snapshot, r, callerId, userSourceFiles));
            if (!showFullStack && entries.Any(x => x.SourceCodeAvailable))
                entries = entries.Where(x => x.SourceCodeAvailable).ToList();
            return new EnumStackEntries(entries.ToList<IDeStackEntry>());
        }
    }

    class StackEntry : IDeStackEntry2
    {
        readonly Snapshot _snapshot;

        public StackEntry(Snapshot snapshot, SQLiteDataReader r, long callerId, string[] userSourceFiles)
        {
            _snapshot = snapshot;
            Id = r.GetInt64(0);
            Name = r.GetString(1);
            FileName = r.GetString(2);
            ModulePath = r.GetString(3);
            FunctionName = r.GetString(4);
            Address = r.GetInt64(5);
            Line = (int)r.GetInt64(6);
            ModuleName = ModulePath.Substring(ModulePath.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            IsCaller = Id == callerId;
            SourceCodeAvailable = userSourceFiles.Length == 0 ? FileName.Length > 0 : Array.IndexOf(userSourceFiles, FileName) >= 0;
        }

        public long Id { get; }
        public string Name { get; }
        public int Line { get; }
        public long Address { get; }
        public string FileName { get; }
        public string FunctionName { get; }
        public string ModuleName { get; }
        public string ModulePath { get; }
        public bool IsCaller { get; }
        public bool SourceCodeAvailable { get; }
        public string ModuleSymbolLoadInformation => _snapshot.GetModuleSymbolLoadInformation(ModulePath);

        public string get_NameEx(bool withModuleName) => withModuleName || FunctionName.Length == 0 ? Name : FunctionName;
    }

    class AllocationGroupModule : IDeAllocationGroupModule
    {
        public AllocationGroupModule(string modulePath, int allocationCount)
        {
            ModulePath = modulePath;
            AllocationCount = allocationCount;
        }

        public string ModulePath { get; }
        public int AllocationCount { get; }
    }

    class Module : IDeModule
    {
        public Module(string modulePath, string moduleName, int symbolStatus, string symbolFilePath, string symbolLoadInformation)
        {
            ModulePath = modulePath;
            ModuleName = moduleName;
            SymbolStatus = symbolStatus;
            SymbolFilePath = symbolFilePath;
            SymbolLoadInformation = symbolLoadInformation;
        }

        public string ModuleName { get; }
        public string ModulePath { get; }
        public int SymbolStatus { get; }
        public string SymbolFilePath { get; }
        public string SymbolLoadInformation { get; }
    }

    // The rows are read when the enumerator is made, so its connection is already closed.
    class Enumerator<T>
    {
        readonly List<T> _items;
        int _next;

        public Enumerator(List<T> items)
        {
            _items = items;
        }

        public void Next(uint celt, out T obj, out uint fetched)
        {
            fetched = _next < _items.Count ? 1u : 0u;
            obj = fetched != 0 ? _items[_next++] : default(T);
        }

        public void Close()
        {
        }

        public void Reset()
        {
            _next = 0;
        }
    }

    class EnumSnapshots : Enumerator<IDeSnapshot>, IDeEnumSnapshots { public EnumSnapshots(List<IDeSnapshot> items) : base(items) { } }
    class EnumAllocationGroups : Enumerator<IDeAllocationGroup>, IDeEnumAllocationGroups { public EnumAllocationGroups(List<IDeAllocationGroup> items) : base(items) { } }
    class EnumStackEntries : Enumerator<IDeStackEntry>, IDeEnumStackEntries { public EnumStackEntries(List<IDeStackEntry> items) : base(items) { } }
    class EnumAllocationGroupModules : Enumerator<IDeAllocationGroupModule>, IDeEnumAllocationGroupModules { public EnumAllocationGroupModules(List<IDeAllocationGroupModule> items) : base(items) { } }
    class EnumModules : Enumerator<IDeModule>, IDeEnumModules { public EnumModules(List<IDeModule> items) : base(items) { } }
}
