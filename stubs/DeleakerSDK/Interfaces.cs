// Stand-in for the COM interfaces of the Deleaker engine's interop assembly (see README, "The engine stand-in").
namespace DeleakerSDK
{
    // Implemented by the host (LanriTo.DeleakerControlHost).
    public interface IDeCallback
    {
        long MakeSnapshot(string Name, int pid, int tid);
        void OnStartedProcessDebugging(uint pid, string name);
        void OnStoppedProcessDebugging(uint pid);
    }

    public interface IDeCallback2
    {
        void OnSnapshotDatabaseCleared();
    }

    // Implemented by the caller of DeleakerSDK_CreateProcessForDebuggingW.
    public interface IDeDebuggerConnectionEventListener
    {
        void OnConnectionLost();
        void OnCreateProcess(bool bStarted, uint dwLastError, uint pid);
        void OnLog(DeEnumLogLevel logLevel, int errorHr, string szMessage);
        void OnStopDebugging(bool bTerminated, uint exitCode);
        void OnUnhandledException(uint pid, uint ExceptionCode, ulong ExceptionAddress, bool Is32BitProcess, ref bool pbSaveDump, ref string pbstrDumpPath);
    }

    public interface IDeDebuggerConnection
    {
    }

    // Implemented by the caller of DeleakerSDK_MakeSnapshot / DeleakerSDK_UpdateSnapshots.
    public interface IDeSnapshotMakingCallback
    {
        void OnContinueLongOperation(DeEnumLongOperation longOperation);
        void OnControlAvailable(IDeSnapshotMakingControl pControl);
        void OnInfo(string strMessage);
        void OnProgress(int nCurrent, int nTotal);
        void OnStep(DeSnapshotMakingStep step);
    }

    public interface IDeSnapshotMakingControl
    {
    }

    public interface IDeSnapshotDatabase
    {
        IDeSnapshotCollection SnapshotCollection { get; }
    }

    public interface IDeSnapshotCollection
    {
        IDeSnapshot Find(long id);
        IDeEnumSnapshots Enum();
    }

    public interface IDeSnapshot
    {
        long Id { get; }
        string SnapshotDbPath { get; }
        string ReadableName { get; }
        void Remove();
        IDeAllocationGroupCollection AllocationGroupCollection { get; }
        IDeAllocationGroupModuleCollection AllocationGroupModuleCollection { get; }
        IDeModuleCollection ModuleCollection { get; }
    }

    public interface IDeAllocationGroupCollection
    {
        IDeEnumAllocationGroups Enum(IDeAllocationGroupFilter filter, DeAllocationGroupSortMode sortMode, DeSortOrder sortOrder, bool useRange, int start, int count);
        int get_Count(IDeAllocationGroupFilter filter);
    }

    public interface IDeAllocationGroup
    {
        ulong Value { get; }
        bool Is32BitProcess { get; }
        DeEnumObjectType ObjectType { get; }
        DeEnumObjectType2 ObjectType2 { get; }
        int HitCount { get; }
        bool IsSizeAvailable { get; }
        long Size { get; }
        string FileName { get; }
        int Line { get; }
        string ModulePath { get; }
        string ModuleName { get; }
        int Pid { get; }
        long Timestamp { get; } // seconds since the Unix epoch
        long SequenceId { get; }
        int Tid { get; } // 0 when the engine knows no thread
        IDeStackTrace StackTrace { get; }
        string ModuleSymbolLoadInformation { get; }
    }

    public interface IDeStackTrace
    {
        IDeEnumStackEntries Enum(string[] userSourceFiles, bool showFullStack);
    }

    public interface IDeStackEntry
    {
        string Name { get; }
        int Line { get; }
        long Address { get; }
        string FileName { get; }
        string FunctionName { get; }
        string ModuleName { get; }
        string ModulePath { get; }
    }

    public interface IDeStackEntry2 : IDeStackEntry
    {
        string get_NameEx(bool withModuleName);
        bool IsCaller { get; }
        bool SourceCodeAvailable { get; }
        long Id { get; }
        string ModuleSymbolLoadInformation { get; }
    }

    public interface IDeAllocationGroupModuleCollection
    {
        IDeEnumAllocationGroupModules Enum(IDeAllocationGroupFilter filter);
    }

    public interface IDeAllocationGroupModule
    {
        string ModulePath { get; }
        int AllocationCount { get; }
    }

    public interface IDeModuleCollection
    {
        IDeEnumModules Enum();
    }

    public interface IDeModule
    {
        string ModuleName { get; }
        string ModulePath { get; }
        int SymbolStatus { get; }
        string SymbolFilePath { get; }
        string SymbolLoadInformation { get; }
    }

    // Enumerators: Next sets fetched to 0 at the end.
    public interface IDeEnumSnapshots
    {
        void Next(uint celt, out IDeSnapshot obj, out uint fetched);
        void Close();
        void Reset();
    }

    public interface IDeEnumAllocationGroups
    {
        void Next(uint celt, out IDeAllocationGroup obj, out uint fetched);
        void Close();
        void Reset();
    }

    public interface IDeEnumStackEntries
    {
        void Next(uint celt, out IDeStackEntry obj, out uint fetched);
        void Close();
        void Reset();
    }

    public interface IDeEnumAllocationGroupModules
    {
        void Next(uint celt, out IDeAllocationGroupModule obj, out uint fetched);
        void Close();
        void Reset();
    }

    public interface IDeEnumModules
    {
        void Next(uint celt, out IDeModule obj, out uint fetched);
        void Close();
        void Reset();
    }

    public interface IDeAllocationGroupFilter
    {
        void put_IgnoreLeaksWithNoSourceFile(bool value);
        void put_SkipExcludedFunctions(bool value);
        void put_SkipExcludedModules(bool value);
        void put_ExcludedModuleDirs(string[] value);
        void put_ExcludedModuleNames(string[] value);
        void put_FilterByObjectType(bool value);
        void put_ObjectTypes(DeEnumObjectType[] value);
        void put_FilterByModulePath(bool value);
        void put_FilterModulePath(string value);
    }
}
