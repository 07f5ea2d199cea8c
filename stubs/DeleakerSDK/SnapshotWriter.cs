// Stand-in part of the Deleaker engine: writes the live allocations of the program into a snapshot.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace DeleakerSDK
{
    internal static class SnapshotWriter
    {
        const string SymbolLoadInformation = "Symbols come from the frames the program reported in its events file";

        /// <summary>
        /// Stores the live allocations grouped by object type and stack; returns the snapshot id.
        /// </summary>
        internal static long Write(string dbPath, string name, IDeSnapshotMakingCallback cb, bool enableMicrosoftSymbolServers, string[] symbolFileLocations)
        {
            cb?.OnStep(DeSnapshotMakingStep.SnapshotMakingStep_CollectingAllocations);
            List<Engine.Allocation> live;
            List<Engine.ClrObject> clrObjects;
            List<string> modules;
            string processPath;
            int pid;
            lock (Engine.Lock)
            {
                Engine.Pump();
                live = Engine.Live.ToList();
                clrObjects = Engine.ClrObjects.ToList();
                modules = Engine.Modules.ToList();
                processPath = Engine.ProcessPath;
                pid = Engine.Pid;
            }
            var groups = live.GroupBy(x => x.Type + "\t" + String.Join("\t", x.Frames.Select(f => f.Text))).ToList();

            cb?.OnStep(DeSnapshotMakingStep.SnapshotMakingStep_SavingSnapshot);
            Schema.Create(dbPath);
            long snapshotId;
            using (var connection = Schema.Open(dbPath))
            using (var transaction = connection.BeginTransaction())
            {
                snapshotId = Insert(connection, "INSERT INTO Snapshot (Name, Time, IsDiff, BeforeSnapshot_id, AfterSnapshot_id, EnableMicrosoftSymbolServers, SymbolFileLocations, Removed) VALUES (@p0, @p1, 0, 0, 0, @p2, @p3, 0)",
                    name ?? "", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), enableMicrosoftSymbolServers ? 1 : 0, String.Join(";", symbolFileLocations));
                if (processPath != null)
                    Insert(connection, "INSERT INTO Process (Snapshot_id, Name, Path, pid) VALUES (@p0, @p1, @p2, @p3)", snapshotId, Engine.ModuleName(processPath), processPath, pid);
                foreach (var module in modules)
                    Insert(connection, "INSERT INTO Module (Snapshot_id, ModulePath, ModuleName, SymbolStatus, SymbolFilePath, SymbolLoadInformation) VALUES (@p0, @p1, @p2, 0, '', @p3)",
                        snapshotId, module, Engine.ModuleName(module), SymbolLoadInformation);

                for (int i = 0; i < groups.Count; ++i)
                {
                    cb?.OnProgress(i, groups.Count);
                    var first = groups[i].First();
                    long stackTraceId = Insert(connection, "INSERT INTO StackTrace (CallerStackEntry_id) VALUES (-1)");
                    for (int j = 0; j < first.Frames.Length; ++j)
                    {
                        var frame = first.Frames[j];
                        long entryId = Insert(connection, "INSERT INTO StackEntry (StackTrace_id, Name, FileName, ModulePath, FunctionName, Address, LineNumber) VALUES (@p0, @p1, @p2, @p3, @p4, 0, @p5)",
                            stackTraceId, Engine.ModuleName(frame.Module) + "!" + frame.Function, frame.File, frame.Module, frame.Function, frame.Line);
                        if (j == first.Caller)
                            Insert(connection, "UPDATE StackTrace SET CallerStackEntry_id = @p0 WHERE rowid = @p1", entryId, stackTraceId);
                    }

                    var caller = first.Caller >= 0 ? first.Frames[first.Caller] : new Engine.Frame { Module = "", Function = "", File = "", Line = -1 };
                    long groupId = Insert(connection, "INSERT INTO AllocationGroup (Snapshot_id, value, type, type2, FileName, LineNumber, ModulePath, ModuleName, ModuleDir, HitCount, Is32BitProcess, IsSizeAvailable, Size, pid, Time, StackTrace_id, SequenceId, Tid) " +
                        "VALUES (@p0, @p1, @p2, 0, @p3, @p4, @p5, @p6, @p7, @p8, 0, @p9, @p10, @p11, @p12, @p13, @p14, 0)",
                        snapshotId, (long)first.Value, (int)first.Type, caller.File, caller.Line, caller.Module, Engine.ModuleName(caller.Module),
                        caller.Module.Substring(0, Math.Max(0, caller.Module.LastIndexOfAny(new[] { '/', '\\' }))), groups[i].Count(),
                        first.Size >= 0 ? 1 : 0, groups[i].Sum(x => Math.Max(0, x.Size)), pid, first.Time, stackTraceId, first.SequenceId);
                    foreach (var functionName in first.Frames.Where(x => x.Function != "").SelectMany(x => new[] { x.Function, Engine.ModuleName(x.Module) + "!" + x.Function }).Distinct())
                        Insert(connection, "INSERT INTO AllocationGroupFunctionName (AllocationGroup_id, FunctionName) VALUES (@p0, @p1)", groupId, functionName);
                }

                // .NET objects: one class row per class name, one shadow stack per object.
                long shadowStackId = (long)new SQLiteCommand("SELECT IFNULL(MAX(shadowStackId), 0) FROM ClrObject", connection).ExecuteScalar();
                long classId = 0;
                foreach (var clrClass in clrObjects.GroupBy(x => x.Class))
                {
                    Insert(connection, "INSERT INTO ClrClass (Snapshot_id, classId, name, objectCount, totalSize, pid) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                        snapshotId, ++classId, clrClass.Key, clrClass.Count(), clrClass.Sum(x => x.Size), pid);
                    foreach (var clrObject in clrClass)
                    {
                        Insert(connection, "INSERT INTO ClrObject (Snapshot_id, classId, name, size, pid, shadowStackId) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                            snapshotId, classId, clrObject.Class, clrObject.Size, pid, ++shadowStackId);
                        for (int j = 0; j < clrObject.Stack.Length; ++j)
                            Insert(connection, "INSERT INTO ClrShadowStackEntry (shadowStackId, entryIndex, functionSignature) VALUES (@p0, @p1, @p2)", shadowStackId, j, clrObject.Stack[j]);
                    }
                }
                transaction.Commit();
            }
            cb?.OnProgress(groups.Count, groups.Count);
            cb?.OnInfo(String.Format("Snapshot #{0}: {1} allocations in {2} groups", snapshotId, live.Count, groups.Count));
            return snapshotId;
        }

        static long Insert(SQLiteConnection connection, string sql, params object[] values)
        {
            using (var command = new SQLiteCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; ++i)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
            return connection.LastInsertRowId;
        }
    }
}
