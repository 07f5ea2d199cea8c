/*
 * Reads rows from a SQLite snapshot database and hands each one out as a small read-only object:
 * processes, modules, snapshots, managed classes and objects, shadow-stack frames and native stack
 * frames. Each reader class gets its connection in its constructor, executes its query right away,
 * and is its own enumerator, so a foreach consumes the live data reader, and a second pass needs
 * Reset, which re-executes the stored command. MoveNext reads one row, casts its columns by
 * position into a new object, and Current returns that object until the next successful read.
 * Callers must Dispose a reader to release its connection, command and data reader.
 * StackEntryReader also pre-scans its frames so it can hide those without source.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace LanriTo.SnapshotDb {

/// <summary>
/// Streams the processes recorded for one snapshot, built row by row from Name, Path and pid.
/// </summary>
public class ProcessReader : IEnumerable<Process>, IEnumerator<Process>, IDisposable {
    /// <summary>
    /// The connection, command and reader stay open for the life of the object and are released
    /// together in Dispose.
    /// </summary>
    SQLiteConnection _connection;
    SQLiteCommand _command;
    SQLiteDataReader _reader;
    /// <summary>
    /// Row built by the last successful MoveNext; it is null before the first one.
    /// </summary>
    Process _currentProcess;

    /// <summary>
    /// The query runs here, not on the first MoveNext, so a bad path or SQL error throws from the
    /// constructor.
    /// </summary>
    public ProcessReader(Int64 snapshotId, string snapshotDbPath) {
        string sql = "SELECT Name, Path, pid FROM Process WHERE Snapshot_id = @Snapshot_id";
        _connection = Utils.GetDBConnection(snapshotDbPath);
        _command = new SQLiteCommand(sql, _connection);
        // The id is bound as a parameter rather than spliced into the SQL text.
        _command.Parameters.AddWithValue("Snapshot_id", snapshotId);
        _reader = _command.ExecuteReader();
    }

    /// <summary>
    /// Returns this instead of a fresh enumerator, so two loops over one reader share a position;
    /// once the rows are used up, a second loop sees nothing until Reset is called.
    /// </summary>
    public IEnumerator<Process> GetEnumerator() {
        return this;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this;
    }

    /// <summary>
    /// After MoveNext returns false this still holds the previous row's object.
    /// </summary>
    public Process Current {
        get {
            return _currentProcess;
        }
    }

    /// <summary>
    /// Each field is set to null after disposal, so a second Dispose does nothing and MoveNext
    /// afterwards returns false because _reader is null.
    /// </summary>
    public void Dispose() {
        if (_connection !=null) {
            _connection.Dispose();
            _connection = null;
        }
        if (_command !=null) {
            _command.Dispose();
            _command = null;
        }
        if (_reader !=null) {
            _reader.Dispose();
            _reader = null;
        }
    }

    object System.Collections.IEnumerator.Current {
        get {
            return this._currentProcess;
        }
    }

    /// <summary>
    /// Columns are read by position in SELECT order: 0 Name, 1 Path, 2 pid. The pid arrives as a
    /// boxed 64-bit integer, so it must be unboxed to Int64 before narrowing; for example, a stored
    /// 4242 comes back as Int64 4242 and becomes int 4242. A NULL column fails the cast and throws.
    /// </summary>
    public bool MoveNext() {
        if (_reader == null) {
            return false;
        }
        bool ret = _reader.Read();
        if (ret) {
            String Name = (string)_reader[0];
            String Path = (string)_reader[1];
            int pid = (int)(Int64)_reader[2];
            _currentProcess = new Process(Name, Path, pid);
        }
        return ret;
    }

    /// <summary>
    /// Disposes the open data reader and re-executes the same command, so the next MoveNext starts
    /// again at the first row; after Dispose, _command is null and nothing is reopened.
    /// </summary>
    public void Reset() {
        if (_reader != null) {
            _reader.Dispose();
        }
        if (_command!=null) {
            _reader = _command.ExecuteReader();
        }
    }
}

/// <summary>
/// Read-only set of leak-filtering options; each Enable or FilterBy flag is paired with the value
/// it guards. Arrays are kept as passed, so a caller who later changes an array sees the change
/// here.
/// </summary>
public class Filter {
    bool _IgnoreLeaksWithNoSourceFile;
    bool _EnableExcludedFunctions;
    string[] _ExcludedFunctions;
    bool _EnableExcludedModules;
	string[]  _ExcludedModuleDirs;
    string[] _ExcludedModuleNames;
    bool _FilterByLeakType;
    LeakType _FilterLeakType;
    bool _FilterByModulePath;
    string _FilterModulePath;

    public bool IgnoreLeaksWithNoSourceFile {
        get {
            return this._IgnoreLeaksWithNoSourceFile;
        }
    }
        public bool EnableExcludedFunctions {
            get {
                return this._EnableExcludedFunctions;
            }
        }
        public string[] ExcludedFunctions {
            get {
                return this._ExcludedFunctions;
            }
        }
        public bool EnableExcludedModules {
            get {
                return this._EnableExcludedModules;
            }
        }
        public string[] ExcludedModuleDirs {
            get {
                return this._ExcludedModuleDirs;
            }
        }
        public string[] ExcludedModuleNames {
            get {
                return this._ExcludedModuleNames;
            }
        }
        public bool FilterByLeakType {
            get {
                return _FilterByLeakType;
            }
        }
        public LeakType FilterLeakType {
            get {
                return _FilterLeakType;
            }
        }
        public bool FilterByModulePath {
            get {
                return this._FilterByModulePath;
            }
        }
        public string FilterModulePath {
            get {
                return this._FilterModulePath;
            }
        }
    /// <summary>
    /// Stores each argument without checks; null arrays and strings are accepted.
    /// </summary>
    public Filter(bool IgnoreLeaksWithNoSourceFile, bool EnableExcludedFunctions, string[] ExcludedFunctions, bool EnableExcludedModules, string[] ExcludedModuleDirs, string [] ExcludedModuleNames, bool FilterByLeakType, LeakType FilterLeakType, bool FilterByModulePath, string FilterModulePath) {
        _IgnoreLeaksWithNoSourceFile = IgnoreLeaksWithNoSourceFile;
        _EnableExcludedFunctions = EnableExcludedFunctions;
        _ExcludedFunctions =ExcludedFunctions;
        _EnableExcludedModules = EnableExcludedModules;
        _ExcludedModuleDirs = ExcludedModuleDirs;
        _ExcludedModuleNames = ExcludedModuleNames;
        _FilterByLeakType = FilterByLeakType;
        _FilterLeakType = FilterLeakType;
        _FilterByModulePath = FilterByModulePath;
        _FilterModulePath = FilterModulePath;
    }
}


/// <summary>
/// Streams the managed objects of one class in one snapshot, optionally sorted and paged.
/// </summary>
public class ClrObjectReader : IEnumerable<ClrObject>, IEnumerator<ClrObject>, IDisposable
{
    SQLiteConnection _connection;
    SQLiteCommand _command;
    SQLiteDataReader _reader;
    ClrObject _current;

    /// <summary>
    /// Unpaged form: useRange is false, so the zero start and count are never written into the SQL.
    /// </summary>
    public ClrObjectReader(
            string snapshotDbPath,
            Int64 snapshotId,
            Int64 classId,
            ClrObjectSortMode sortMode,
            System.Windows.Forms.SortOrder sortOrder)
        : this(snapshotDbPath, snapshotId, classId, sortMode, sortOrder, false, 0, 0) {

    }

    /// <summary>
    /// Paged form: for example, startIndex 100 and count 50 add LIMIT 50 OFFSET 100, giving rows
    /// 101 to 150 of the sorted result.
    /// </summary>
    public ClrObjectReader(
        string snapshotDbPath,
        Int64 snapshotId,
        Int64 classId,
        ClrObjectSortMode sortMode,
        System.Windows.Forms.SortOrder sortOrder,
        Int32 startIndex,
        Int32 count)
        : this(snapshotDbPath, snapshotId, classId, sortMode, sortOrder, true, startIndex, count) {
        }

    /// <summary>
    /// Builds the SQL in a fixed order, the base filter, then ORDER BY, then LIMIT and OFFSET,
    /// because SQLite requires ORDER BY to come before LIMIT.
    /// </summary>
    private ClrObjectReader(
        string snapshotDbPath,
        Int64 snapshotId,
        Int64 classId,
        ClrObjectSortMode sortMode,
        System.Windows.Forms.SortOrder sortOrder,
        Boolean useRange,
        Int32 startIndex,
        Int32 count) {

        string sql = "SELECT size, pid, shadowStackId FROM ClrObject WHERE Snapshot_id = @Snapshot_id AND classId = @classId";
         // With sort mode None no ORDER BY is added, and row order is whatever SQLite returns.
         if (sortMode != ClrObjectSortMode.None) {
             sql = sql + " ORDER BY ";
             string fieldName;
             // The column name comes from a sort-mode lookup; when the lookup gives none, the text
             // falls back to name.
             if (ClrObjectSortModeDbFields.GetFieldName(sortMode, out fieldName)) {
                 sql = sql + " " + fieldName + " ";
             } else {
                 sql = sql + " name ";
             }
            // Any order other than Descending, including None, sorts ascending.
            sql = sql + ((sortOrder == System.Windows.Forms.SortOrder.Descending) ? " DESC " : " ASC ");
        }
        if (useRange) {
            // Both numbers are Int32 and are formatted into the text. A count of 0 returns no
            // rows, and in SQLite a negative LIMIT means no upper bound.
            sql = sql + string.Format(" LIMIT {0} OFFSET {1};", count, startIndex);
        }

        _connection = Utils.GetDBConnection(snapshotDbPath);
        _command = new SQLiteCommand(sql, _connection);
        // Both named placeholders in the WHERE clause are bound here.
        _command.Parameters.AddWithValue("Snapshot_id", snapshotId);
        _command.Parameters.AddWithValue("classId", classId);
        _reader = _command.ExecuteReader();
    }

    public IEnumerator<ClrObject> GetEnumerator() {
        return this;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this;
    }

    public ClrObject Current {
        get { return _current; }
    }

    public void Dispose() {
        if (_connection != null) {
            _connection.Dispose();
            _connection = null;
        }
        if (_command != null) {
            _command.Dispose();
            _command = null;
        }
        if (_reader != null) {
            _reader.Dispose();
            _reader = null;
        }
    }

    object System.Collections.IEnumerator.Current {
        get { return _current; }
    }

    /// <summary>
    /// Columns in SELECT order: size, pid, shadowStackId. The shadowStackId is the key that
    /// ClrShadowStackEntryReader filters on to list this object's frames.
    /// </summary>
    public bool MoveNext() {
        if (_reader == null) return false;
        bool retval = _reader.Read();
        if (retval) {
            Int64 size = (Int64)_reader[0];
            int pid = (int)(Int64)_reader[1];
            Int64 shadowStackId = (Int64)_reader[2];
            _current = new ClrObject(size, pid, shadowStackId);
        }
        return retval;
    }

    /// <summary>
    /// Re-executes the stored command so enumeration restarts from the first matching row.
    /// </summary>
    public void Reset() {
        if (_reader != null) _reader.Dispose();
        if (_command != null) _reader = _command.ExecuteReader();
    }
}

/// <summary>
/// Streams the managed classes of one snapshot with their object count and total size, optionally
/// filtered by a name substring, sorted and paged.
/// </summary>
public class ClrClassReader : IEnumerable<ClrClass>, IEnumerator<ClrClass>, IDisposable {
    SQLiteConnection _connection;
    SQLiteCommand _command;
    SQLiteDataReader _reader;
    ClrClass _current;

    public ClrClassReader(
            string snapshotDbPath,
            Int64 snapshotId,
            string classNameFilter,
            ClrClassSortMode sortMode,
            System.Windows.Forms.SortOrder sortOrder)
        : this(snapshotDbPath, snapshotId, classNameFilter, sortMode, sortOrder, false, 0, 0) {

    }

    public ClrClassReader(
        string snapshotDbPath,
        Int64 snapshotId,
        string classNameFilter,
        ClrClassSortMode sortMode,
        System.Windows.Forms.SortOrder sortOrder,
        Int32 startIndex,
        Int32 count)
        : this(snapshotDbPath, snapshotId, classNameFilter, sortMode, sortOrder, true, startIndex, count) {
    }

    private ClrClassReader(
        string snapshotDbPath,
        Int64 snapshotId,
        string classNameFilter,
        ClrClassSortMode sortMode,
        System.Windows.Forms.SortOrder sortOrder,
        Boolean useRange,
        Int32 startIndex,
        Int32 count) {

        string sql = "SELECT classId, name, objectCount, totalSize, pid FROM ClrClass WHERE Snapshot_id = @Snapshot_id";
        // An empty filter adds no LIKE clause, though the parameter is still bound below. A null
        // filter is not equal to "", so it adds the clause, and the concatenation below turns it
        // into %%, which matches every non-null name.
        if (classNameFilter != "") {
            sql = sql + " AND name LIKE @classNameFilter ";
        }

        if (sortMode != ClrClassSortMode.None) {
            sql = sql + " ORDER BY ";
            string fieldName;
            // ClrClassSortModeDbFields maps four modes to columns; any mode it lacks falls back to
            // sorting by name.
            if (ClrClassSortModeDbFields.GetFieldName(sortMode, out fieldName)) {
                sql = sql + " " + fieldName + " ";
            }
            else {
                sql = sql + " name ";
            }
            // Any order other than Descending sorts ascending.
            sql = sql + ((sortOrder == System.Windows.Forms.SortOrder.Descending) ? " DESC " : " ASC ");
        }
        if (useRange) {
            // Paging works as in ClrObjectReader: startIndex 0 and count 20 give LIMIT 20 OFFSET
            // 0, the first twenty classes.
            sql = sql + string.Format(" LIMIT {0} OFFSET {1};", count, startIndex);
        }

        _connection = Utils.GetDBConnection(snapshotDbPath);
        _command = new SQLiteCommand(sql, _connection);
        _command.Parameters.AddWithValue("Snapshot_id", snapshotId);
        // Wrapping in % makes LIKE a substring match: Foo becomes %Foo%, which matches MyFooBar. A
        // % or _ typed in the filter keeps its wildcard meaning, and SQLite LIKE ignores case for
        // ASCII letters by default.
        _command.Parameters.AddWithValue("classNameFilter", "%"+ classNameFilter +"%");
        _reader = _command.ExecuteReader();
    }

    public IEnumerator<ClrClass> GetEnumerator() {
        return this;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this;
    }

    public ClrClass Current {
        get { return _current; }
    }

    public void Dispose() {
        if (_connection != null) {
            _connection.Dispose();
            _connection = null;
        }
        if (_command != null) {
            _command.Dispose();
            _command = null;
        }
        if (_reader != null) {
            _reader.Dispose();
            _reader = null;
        }
    }

    object System.Collections.IEnumerator.Current {
        get { return _current; }
    }

    /// <summary>
    /// Columns in SELECT order: classId, name, objectCount, totalSize, pid. objectCount and pid are
    /// stored as 64-bit integers and narrowed to int.
    /// </summary>
    public bool MoveNext() {
        if (_reader == null) return false;
        bool retval = _reader.Read();
        if (retval) {
            Int64 classId = (Int64)_reader[0];
            string name = (string)_reader[1];
            int objectCount = (int)(Int64)_reader[2];
            Int64 totalSize = (Int64)_reader[3];
            int pid = (int)(Int64)_reader[4];
            _current = new ClrClass(classId, name, objectCount, totalSize, pid);
        }
        return retval;
    }

    /// <summary>
    /// Re-executes the stored command with the same filter, sort and range.
    /// </summary>
    public void Reset() {
        if (_reader != null) _reader.Dispose();
        if (_command != null) _reader = _command.ExecuteReader();
    }
}

/// <summary>
/// One frame of a managed shadow stack, holding only its function signature.
/// </summary>
public class ClrShadowStackEntry {
    string _functionSignature;

    public string FunctionSignature {
        get { return this._functionSignature; }
    }

    public ClrShadowStackEntry(String functionSignature) {
        _functionSignature = functionSignature;
    }
}

/// <summary>
/// Streams the native stack frames of one allocation group, marks the caller frame, and, unless the
/// full stack is requested, hides frames without source whenever at least one frame in the trace
/// has source.
/// </summary>
public class StackEntryReader : IEnumerable<StackEntry>, IEnumerator<StackEntry>, IDisposable {
    SQLiteConnection _Connection;
    SQLiteCommand _Command;
    SQLiteDataReader _Reader;
    /// <summary>
    /// Keys are source file names. When the table is empty, any frame with a non-empty file name
    /// counts as having source.
    /// </summary>
    System.Collections.Hashtable _UserSourceFiles;
    bool _ShowFullStack;
    /// <summary>
    /// True only when the allocation group row exists; otherwise no command is built and MoveNext
    /// returns false.
    /// </summary>
    bool _CanEnumerate;
    long _StackTraceId;
    bool _Is32BitProcess;
    /// <summary>
    /// Rowid of the caller StackEntry, or -1 when the StackTrace row is missing.
    /// </summary>
    long _CallerId;
    /// <summary>
    /// Set by the pre-scan in the constructor; it decides whether MoveNext hides frames without
    /// source.
    /// </summary>
    bool _IsThereEntryWithSourceCodeAvailable;
    StackEntry _CurrentStackEntry;

    /// <summary>
    /// Runs three lookups on one connection, then opens the streaming reader: the allocation group
    /// row, the caller id, and a pre-scan of the frames. The pre-scan has to finish first, because
    /// whether a frame is hidden depends on whether any frame anywhere in the trace has source.
    /// </summary>
    public StackEntryReader(string SnapshotDbPath, Int64 SnapshotId, Int64 AllocationId, System.Collections.Hashtable UserSourceFiles,  bool ShowFullStack)  {
        _UserSourceFiles = UserSourceFiles;
        _ShowFullStack = ShowFullStack;
        string sql = "SELECT StackTrace_id, Is32BitProcess FROM AllocationGroup WHERE rowid = @rowid";
        _Connection = Utils.GetDBConnection(SnapshotDbPath);

        // The short-lived commands and readers are released by using blocks, while _Connection
        // stays open for _Command.
        using (SQLiteCommand cmd = new SQLiteCommand(sql, _Connection)) {
            cmd.Parameters.AddWithValue("rowid", AllocationId);
            using (SQLiteDataReader sqlReader = cmd.ExecuteReader()) {
                // If no row has that rowid, every field keeps its default and _Reader stays null.
                if (sqlReader.Read()) {
                    _CanEnumerate = true;
                    _StackTraceId = (Int64)sqlReader[0];
                    // Any nonzero stored value counts as a 32-bit process.
                    _Is32BitProcess = (0 != (Int64)sqlReader[1]);
                    _CallerId = GetStackTraceStackEntryCallerId(_Connection, _StackTraceId);
                    // ORDER BY rowid returns frames in insertion order. The same SQL text serves
                    // both the pre-scan and the stream, so both see the same frames in the same
                    // order.
                    sql = "SELECT Name, FileName, ModulePath, FunctionName, Address, LineNumber, rowid FROM StackEntry WHERE StackTrace_id = @StackTrace_id ORDER BY rowid";

                    _IsThereEntryWithSourceCodeAvailable = false;
                    using (SQLiteCommand cmd2 = new SQLiteCommand(sql, _Connection)) {
                        cmd2.Parameters.AddWithValue("StackTrace_id", _StackTraceId);
                        using (SQLiteDataReader sqlReader2 = cmd2.ExecuteReader()) {
                            while (sqlReader2.Read()) {
                                string FileName = (String)sqlReader2[1];
                                
                                // With an empty table, a.cpp counts and an empty file name does
                                // not. With a table holding a.cpp, only a file name found as a key
                                // counts.
                                if ( _UserSourceFiles.Count == 0 ? (FileName.Length > 0) : _UserSourceFiles.ContainsKey(FileName)) {
                                    _IsThereEntryWithSourceCodeAvailable = true;
                                    // One match is enough to set the flag, so the remaining frames
                                    // are not read.
                                    break;
                                }
                            }
                        }
                    }

                    // A separate command over the same query, so streaming starts again at the
                    // first frame, independent of the finished pre-scan.
                    _Command = new SQLiteCommand(sql, _Connection);
                    _Command.Parameters.AddWithValue("StackTrace_id", _StackTraceId);
                    _Reader = _Command.ExecuteReader();
                }
            }
        }
    }

    public IEnumerator<StackEntry> GetEnumerator() {
        return this;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this;
    }

    public StackEntry Current {
        get { return _CurrentStackEntry; }
    }

    public void Dispose() {
        if (_Connection != null) {
            _Connection.Dispose();
            _Connection = null;
        }
        if (_Command != null) {
            _Command.Dispose();
            _Command = null;
        }
        if (_Reader != null) {
            _Reader.Dispose();
            _Reader = null;
        }
    }

    object System.Collections.IEnumerator.Current {
        get { return this._CurrentStackEntry; }
    }

    /// <summary>
    /// Loops past hidden frames and returns false as soon as rows run out; Current then keeps the
    /// last frame it returned.
    /// </summary>
    public bool MoveNext() {
        if (_Reader == null) return false;
        if (!_CanEnumerate) return false;

        Boolean RetVal;
        do {
            RetVal = _Reader.Read();
            if (!RetVal) {
                return false;
            }

            String Name = (String)_Reader[0];
            String FileName = (String)_Reader[1];
            String ModulePath = (String)_Reader[2];
            String FunctionName = (String)_Reader[3];
            Int64 Address = (Int64)_Reader[4];
            // The line number is stored as a 64-bit integer and narrowed to Int32.
            Int32 Line = (Int32)(Int64)_Reader[5];
            Int64 Id = (Int64)_Reader[6];
            // This must stay the same test as in the constructor's pre-scan; if they differed, the
            // pre-scan could find source while this loop hid every frame.
            bool bSourceCodeAvailable = _UserSourceFiles.Count == 0 ? (FileName.Length > 0) : _UserSourceFiles.ContainsKey(FileName);

            // Example: frames ntdll (no file), app.cpp, kernel32 (no file), with ShowFullStack
            // false and an empty table. The pre-scan sets the flag, so only app.cpp is returned;
            // with ShowFullStack true, all three are. If no frame has source, the flag stays false
            // and every frame is returned, so this filter never hides the whole trace.
            if (_IsThereEntryWithSourceCodeAvailable && !_ShowFullStack && !bSourceCodeAvailable) {
                continue;
            }

            // Rowids are unique in the table, so at most one frame in a trace is marked as the
            // caller.
            bool bIsCaller = (_CallerId == Id);



            _CurrentStackEntry = new StackEntry(Id, Name, FileName, ModulePath, FunctionName, Address, Line, bIsCaller, bSourceCodeAvailable, _Is32BitProcess);

            break;
        } while (true);

        return RetVal;
    }

    /// <summary>
    /// Re-executes the frame query. The pre-scan flag and caller id keep the values computed in the
    /// constructor.
    /// </summary>
    public void Reset() {
        if (_Reader != null) _Reader.Dispose();
        if (_Command != null) _Reader = _Command.ExecuteReader();
    }


    /// <summary>
    /// Looks up the StackTrace row by rowid and returns its CallerStackEntry_id, or -1 when no row
    /// exists. A NULL column fails the cast to long and throws.
    /// </summary>
    long GetStackTraceStackEntryCallerId(SQLiteConnection Connection , long StackTraceId) {
        String sql = "SELECT CallerStackEntry_id FROM StackTrace WHERE rowid = @rowid";
        using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
        {
            cmd.Parameters.AddWithValue("rowid", StackTraceId);
            using (SQLiteDataReader sqlReader = cmd.ExecuteReader()) {
                if (sqlReader.Read()) {
                    return (long)sqlReader[0];
                }
            }
        }
        return -1;
    }
}



/// <summary>
/// Streams the modules of one snapshot with their symbol loading details.
/// </summary>
public class ModuleReader : IEnumerable<Module>, IEnumerator<Module>, IDisposable {
    SQLiteConnection _connection;
    SQLiteCommand _command;
    SQLiteDataReader _reader;
    Module _currentModule;


    public ModuleReader(Int64 SnapshotId, string SnapshotDbPath) {
        string sql = "SELECT ModulePath, ModuleName, SymbolStatus, SymbolFilePath, SymbolLoadInformation FROM Module WHERE Snapshot_id = @Snapshot_id " ;

        _connection = Utils.GetDBConnection(SnapshotDbPath);
        _command = new SQLiteCommand(sql, _connection);
        _command.Parameters.AddWithValue("Snapshot_id", SnapshotId);
        _reader = _command.ExecuteReader();
    }

    public IEnumerator<Module> GetEnumerator() {
        return this;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this;
    }

    public Module Current {
        get {
            return _currentModule;
        }
    }

    public void Dispose() {
        if (_connection != null) {
            _connection.Dispose();
            _connection = null;
        }
        if (_command != null) {
            _command.Dispose();
            _command = null;
        }
        if (_reader !=null) {
            _reader.Dispose();
            _reader = null;
        }
    }

    object System.Collections.IEnumerator.Current {
        get {
            return this._currentModule;
        }
    }

    /// <summary>
    /// Columns in SELECT order: ModulePath, ModuleName, SymbolStatus, SymbolFilePath,
    /// SymbolLoadInformation. A NULL in any string column fails its cast and throws.
    /// </summary>
    public bool MoveNext() {
        if (_reader == null) {
            return false;
        }
        bool ret = _reader.Read();
        if (ret) {
            String ModulePath = (string)_reader[0];
            String ModuleName = (string)_reader[1];
            // The status is stored as a 64-bit integer, narrowed to int, and passed on without
            // being interpreted here.
            int SymbolStatus = (int)(Int64)_reader[2];
            string SymbolFilePath = (string)_reader[3];
            string SymbolLoadInformation = (string)_reader[4];
            _currentModule = new Module(ModulePath, ModuleName, SymbolStatus, SymbolFilePath, SymbolLoadInformation);
        }
        return ret;
    }

    /// <summary>
    /// Re-executes the module query so enumeration restarts at the first module.
    /// </summary>
    public void Reset() {
        if (_reader != null) {
            _reader.Dispose();
        }
        if (_command!=null) {
            _reader = _command.ExecuteReader();
        }
    }
}

/// <summary>
/// Streams the frames of one managed shadow stack, the stack whose id a ClrObject carries.
/// </summary>
public class ClrShadowStackEntryReader : IEnumerable<ClrShadowStackEntry>, IEnumerator<ClrShadowStackEntry>, IDisposable {
    SQLiteConnection _connection;
    SQLiteCommand _command;
    SQLiteDataReader _reader;
    ClrShadowStackEntry _current;

    public ClrShadowStackEntryReader(string snapshotDbPath, Int64 snapshotId, Int64 shadowStackId) {
        // ORDER BY entryIndex returns the frames in their stored index order.
        string sql = "SELECT functionSignature FROM ClrShadowStackEntry WHERE shadowStackId = @shadowStackId ORDER BY entryIndex";

        _connection = Utils.GetDBConnection(snapshotDbPath);
        _command = new SQLiteCommand(sql, _connection);
        _command.Parameters.AddWithValue("shadowStackId", shadowStackId);
        _reader = _command.ExecuteReader();
    }

    public IEnumerator<ClrShadowStackEntry> GetEnumerator() {
        return this;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this;
    }

    public ClrShadowStackEntry Current {
        get { return _current; }
    }

    public void Dispose() {
        if (_connection != null) {
            _connection.Dispose();
            _connection = null;
        }
        if (_command != null) {
            _command.Dispose();
            _command = null;
        }
        if (_reader != null) {
            _reader.Dispose();
            _reader = null;
        }
    }

    object System.Collections.IEnumerator.Current {
        get { return _current; }
    }

    /// <summary>
    /// Reads the single column functionSignature into a new entry; a NULL value fails the cast and
    /// throws.
    /// </summary>
    public bool MoveNext() {
        if (_reader == null) return false;
        bool retval = _reader.Read();
        if (retval) {
            String functionSignature = (string)_reader[0];
            _current = new ClrShadowStackEntry(functionSignature);
        }
        return retval;
    }

    public void Reset() {
        if (_reader != null) _reader.Dispose();
        if (_command != null) _reader = _command.ExecuteReader();
    }
}

/// <summary>
/// Static map from class sort mode to the ClrClass column used in ORDER BY. The static constructor
/// fills it once before first use, and None has no entry.
/// </summary>
public class ClrClassSortModeDbFields {

    static System.Collections.Generic.Dictionary<ClrClassSortMode, string> _clrClassSortModeToString = new System.Collections.Generic.Dictionary<ClrClassSortMode, string>();

    static ClrClassSortModeDbFields() {
        _clrClassSortModeToString[ClrClassSortMode.ClassName] = "name";
        _clrClassSortModeToString[ClrClassSortMode.TotalSize] = "totalSize";
        _clrClassSortModeToString[ClrClassSortMode.Count] = "objectCount";
        _clrClassSortModeToString[ClrClassSortMode.ProcessId] = "pid";
    }

    /// <summary>
    /// Returns false with fieldName null for any mode not in the map, such as None; callers then
    /// fall back to name.
    /// </summary>
    public static bool GetFieldName(ClrClassSortMode clrClassSortMode, out string fieldName) {
        return _clrClassSortModeToString.TryGetValue(clrClassSortMode, out fieldName);
    }

}


/// <summary>
/// Read-only record of one process in a snapshot: name, executable path and pid.
/// </summary>
public class Process {
    string _name;
    string _path;
    int _pid;


    public string Name {
        get { return _name; }
    }

    public string Path {
        get {
            return _path;
        }
    }

    public int Pid {
        get {
            return _pid;
        }
    }

    public Process(string name, string path, int pid) {
        _name = name;
        _path = path;
        _pid = pid;
    }
}


/// <summary>
/// One managed object row; ShadowStackId is the key for its frames in ClrShadowStackEntryReader.
/// </summary>
public class ClrObject {
    Int64 _size;
    Int32 _pid;
    Int64 _shadowStackId;

    public Int64 Size {
        get { return _size; }
    }

    public Int32 Pid {
        get { return _pid; }
    }
    
    public Int64 ShadowStackId {
        get { return _shadowStackId; }
    }

    public ClrObject(Int64 size, Int32 pid, Int64 shadowStackId) {
        _size = size;
        _pid = pid;
        _shadowStackId = shadowStackId;
    }
}


/// <summary>
/// Streams the snapshots in a database, skipping removed ones, and passes the database path into
/// each Snapshot it builds.
/// </summary>
public class SnapshotReader : IEnumerable<Snapshot>, IEnumerator<Snapshot>, IDisposable {
    String _SnapshotDbPath;
    SQLiteConnection _Connection;
    SQLiteCommand _Command;
    SQLiteDataReader _Reader;
    Snapshot _CurrentSnapshot;

    public SnapshotReader(string SnapshotDbPath) {
        this._SnapshotDbPath = SnapshotDbPath;
        // Rows whose Removed value is anything other than 0 are left out.
        string sqlStr = "SELECT rowid, Name, Time, IsDiff, BeforeSnapshot_id, AfterSnapshot_id, EnableMicrosoftSymbolServers, SymbolFileLocations FROM Snapshot WHERE Removed = 0";

        _Connection = Utils.GetDBConnection(SnapshotDbPath);
        _Command = new SQLiteCommand(sqlStr, _Connection);
        _Reader = _Command.ExecuteReader();
    }


    public IEnumerator<Snapshot> GetEnumerator() {
        return this;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this;
    }

    public Snapshot Current {
        get {
            return this._CurrentSnapshot;
        }
    }

    public void Dispose() {
        if (_Connection !=null) {
            _Connection.Dispose();
            _Connection = null;
        }
        if (_Command !=null) {
            _Command.Dispose();
            _Command = null;
        }
        if (_Reader !=null) {
            _Reader.Dispose();
            _Reader = null;
        }
    }

    object System.Collections.IEnumerator.Current {
        get {
            return this._CurrentSnapshot;
        }
    }

    public bool MoveNext() {
        if (_Reader == null) {
            return false;
        }
        bool ret = _Reader.Read();
        if (ret) {
            Int64 Id = (Int64)_Reader[0];
            string Name = (string)_Reader[1];
            // The provider must return the Time column as a DateTime; any other boxed type throws
            // InvalidCastException.
            DateTime Time = (DateTime)_Reader[2];
            // IsDiff is true only for exactly 1; for example, 2 gives false, while the symbol
            // server flag below treats any nonzero value as true.
            bool IsDiff = ((Int64)_Reader[3] == 1);
            // Both snapshot ids are read for every row, so a NULL in these columns throws even
            // when the snapshot is not a diff.
            Int64 BeforeSnapshotId = (Int64)_Reader[4];
            Int64 AfterSnapshotId = (Int64)_Reader[5];
            bool EnableMicrosoftSymbolServers = !(0 == (Int32)(Int64)_Reader[6]);
            string SymbolFileLocations = (string)_Reader[7];
            this._CurrentSnapshot = new Snapshot(_SnapshotDbPath, Id, Name, Time, IsDiff, BeforeSnapshotId, AfterSnapshotId, EnableMicrosoftSymbolServers, SymbolFileLocations);
        }
        return ret;

    }

    /// <summary>
    /// Re-executes the snapshot query so enumeration starts again at the first snapshot.
    /// </summary>
    public void Reset() {
        if (_Reader != null) {
            _Reader.Dispose();
        }
        if (_Command!=null) {
            _Reader = _Command.ExecuteReader();
        }
    }
}



/// <summary>
/// Read-only description of one loaded module and the result of loading its symbols.
/// </summary>
public class Module {
    string _ModulePath;
    string _ModuleName;
    int _SymbolStatus;
    string _SymbolFilePath;
    string _SymbolLoadInformation;



    public string ModulePath {
        get {
            return _ModulePath;
        }
    }

    public string ModuleName {
        get {
            return _ModuleName;
        }
    }

    public int SymbolStatus {
        get {
            return _SymbolStatus;
        }
    }

    public string SymbolFilePath {
        get {
            return _SymbolFilePath;
        }
    }

    public string SymbolLoadInformation {
        get {
            return _SymbolLoadInformation;
        }
    }

    public Module(string ModulePath, string ModuleName, int SymbolStatus, string    SymbolFilePath, string SymbolLoadInformation) {
        _ModulePath = ModulePath;
        _ModuleName = ModuleName;
        _SymbolStatus = SymbolStatus;
        _SymbolFilePath = SymbolFilePath;
        _SymbolLoadInformation = SymbolLoadInformation;
    }
}


/// <summary>
/// One native stack frame as returned by StackEntryReader. ModuleName is derived from ModulePath
/// rather than stored.
/// </summary>
public class StackEntry {
    long _Id;
    string _Name;
    string _FileName;
    string _ModulePath;
    long _Address;
    int _Line;
    bool _IsCaller;
    bool _SourceCodeAvailable;
    bool _Is32BitProcess;
    String _ModuleName;
    String _FunctionName;

    public long Id {
        get {
            return this._Id;
        }
    }

    public string Name {
        get {
            return this._Name;
        }
    }

    public string FileName {
        get {
            return this._FileName;
        }
    }

    public string ModulePath {
        get {
            return this._ModulePath;
        }
    }

    public long Address {
        get {
            return this._Address;
        }
    }

    public int Line {
        get {
            return this._Line;
        }
    }

    public bool IsCaller {
        get {
            return this._IsCaller;
        }
    }

    public bool SourceCodeAvailable {
        get {
            return this._SourceCodeAvailable;
       }
    }

    public bool Is32BitProcess {
        get {
            return _Is32BitProcess;
        }
    }

    public string ModuleName {
        get {
            return this._ModuleName;
        }
    }

    public string FunctionName {
        get {
            return this._FunctionName;
        }
    }

    public StackEntry(long Id, string Name, string FileName, string ModulePath, string FunctionName, long Address, int Line, bool IsCaller, bool SourceCodeAvailable, bool Is32BitProcess) {
        _Id = Id;
        _Name = Name;
        _FileName = FileName;
        _ModulePath = ModulePath;
        _Address = Address;
        _Line = Line;
        _IsCaller = IsCaller;
        _SourceCodeAvailable = SourceCodeAvailable;
        _Is32BitProcess = Is32BitProcess;
        _FunctionName = FunctionName;


        // For example, C:\app\lib.dll gives lib.dll, and an empty path leaves the name empty. A
        // null ModulePath throws on the Length check.
        _ModuleName = "";
        if (_ModulePath.Length > 0) {
            try {
                _ModuleName = System.IO.Path.GetFileName(_ModulePath);
            } catch (System.ArgumentException) {
                //Probably the file name is invalid
            }
        }
    }


}


/// <summary>
/// Read-only pair of a module path and the number of allocations attributed to it.
/// </summary>
public class AllocationGroupModule {
    string _ModulePath;
    int _AllocationCount;

    public string ModulePath {
        get {
            return this._ModulePath;
        }
    }

    public int AllocationCount {
        get {
            return this._AllocationCount;
        }
    }

    public AllocationGroupModule(string ModulePath, int AllocationCount) {
        _ModulePath = ModulePath;
        _AllocationCount = AllocationCount;
    }
}

}
