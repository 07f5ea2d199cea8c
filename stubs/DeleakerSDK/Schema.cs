// Stand-in part of the Deleaker engine: the snapshot database's tables, as LanriTo.SnapshotDb reads them.
using System.Data.SQLite;

namespace DeleakerSDK
{
    internal static class Schema
    {
        internal const string Tables = @"
CREATE TABLE IF NOT EXISTS Snapshot (Name TEXT NOT NULL, Time DATETIME NOT NULL, IsDiff INTEGER NOT NULL, BeforeSnapshot_id INTEGER NOT NULL, AfterSnapshot_id INTEGER NOT NULL, EnableMicrosoftSymbolServers INTEGER NOT NULL, SymbolFileLocations TEXT NOT NULL, Removed INTEGER NOT NULL);
CREATE TABLE IF NOT EXISTS Process (Snapshot_id INTEGER NOT NULL, Name TEXT NOT NULL, Path TEXT NOT NULL, pid INTEGER NOT NULL);
CREATE TABLE IF NOT EXISTS Module (Snapshot_id INTEGER NOT NULL, ModulePath TEXT NOT NULL, ModuleName TEXT NOT NULL, SymbolStatus INTEGER NOT NULL, SymbolFilePath TEXT NOT NULL, SymbolLoadInformation TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS AllocationGroup (Snapshot_id INTEGER NOT NULL, value INTEGER NOT NULL, type INTEGER NOT NULL, type2 INTEGER NOT NULL, FileName TEXT NOT NULL, LineNumber INTEGER NOT NULL, ModulePath TEXT NOT NULL, ModuleName TEXT NOT NULL, ModuleDir TEXT NOT NULL, HitCount INTEGER NOT NULL, Is32BitProcess INTEGER NOT NULL, IsSizeAvailable INTEGER NOT NULL, Size INTEGER NOT NULL, pid INTEGER NOT NULL, Time INTEGER NOT NULL, StackTrace_id INTEGER NOT NULL, SequenceId INTEGER NOT NULL, Tid INTEGER NOT NULL);
CREATE TABLE IF NOT EXISTS AllocationGroupFunctionName (AllocationGroup_id INTEGER NOT NULL, FunctionName TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS StackTrace (CallerStackEntry_id INTEGER NOT NULL);
CREATE TABLE IF NOT EXISTS StackEntry (StackTrace_id INTEGER NOT NULL, Name TEXT NOT NULL, FileName TEXT NOT NULL, ModulePath TEXT NOT NULL, FunctionName TEXT NOT NULL, Address INTEGER NOT NULL, LineNumber INTEGER NOT NULL);
CREATE TABLE IF NOT EXISTS ClrClass (Snapshot_id INTEGER NOT NULL, classId INTEGER NOT NULL, name TEXT NOT NULL, objectCount INTEGER NOT NULL, totalSize INTEGER NOT NULL, pid INTEGER NOT NULL);
CREATE TABLE IF NOT EXISTS ClrObject (Snapshot_id INTEGER NOT NULL, classId INTEGER NOT NULL, name TEXT NOT NULL, size INTEGER NOT NULL, pid INTEGER NOT NULL, shadowStackId INTEGER NOT NULL);
CREATE TABLE IF NOT EXISTS ClrShadowStackEntry (shadowStackId INTEGER NOT NULL, entryIndex INTEGER NOT NULL, functionSignature TEXT NOT NULL);";

        internal static SQLiteConnection Open(string path)
        {
            var connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = path }.ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Creates the file and its tables if missing; an existing database is left as it is.
        /// </summary>
        internal static void Create(string path)
        {
            using (var connection = Open(path))
            using (var command = new SQLiteCommand(Tables, connection))
                command.ExecuteNonQuery();
        }
    }
}
