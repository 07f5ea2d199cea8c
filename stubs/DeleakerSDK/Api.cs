// Stand-in for DeleakerSDK.Api, the entry points of the native Deleaker engine (see README, "The engine stand-in").
// The snapshot-reading entry points are in Api.Reading.cs.
using System;
using System.IO;
using System.Linq;

namespace DeleakerSDK
{
    public static partial class Api
    {
        public enum LogLevel
        {
            Errors = 0,
            Warnings = 1,
            Info = 2,
            Debug = 3,
        }

        public enum EnumLicenseState
        {
            SERIAL_STATE_FLAG_VALID = 1,
            SERIAL_STATE_FLAG_MAX_USERS_REACHED = 2,
        }

        public struct LicenseInformation
        {
            public EnumLicenseState _state;
            public string _userName;
            public ushort _expirationDateYear;
            public byte _expirationDateMonth;
            public byte _expirationDateDay;
            public ushort _maxBuildDateYear;
            public byte _maxBuildDateMonth;
            public byte _maxBuildDateDay;
        }

        static readonly object _logLock = new object();
        static string _logFile;
        static bool _logEnabled;
        static LogLevel _logLevel;
        static string _workingDir;
        static string _snapshotDbPath;
        static DeEnumApplicationType _applicationType;
        static DeEnumProfilerMode _profilerMode;
        static string[] _symbolFileLocations = new string[0];
        static bool _enableSymbolFileLocations;
        static bool _enableMicrosoftSymbolServers;
        static string _symbolsCacheDir;

        internal const int DefaultMaxStackDepth = 64;

        #region Engine and options

        public static int DeleakerSDK_Init(DeEnumApplicationType appType, DeEnumProcessType procType)
        {
            _applicationType = appType;
            _snapshotDbPath = Path.Combine(_workingDir ?? Path.GetTempPath(), "snapshots.dsnapshot");
            Schema.Create(_snapshotDbPath);
            return 0;
        }

        public static int DeleakerSDK_SetMaxStackDepth(int depth)
        {
            Engine.MaxStackDepth = depth;
            return 0;
        }

        public static int DeleakerSDK_RegisterCallback(IDeCallback cb)
        {
            Engine.Callback = cb;
            return 0;
        }

        public static int DeleakerSDK_EnableOption(uint option, bool enable)
        {
            if (option == (uint)DeEnumOption.OPT_MONITOR)
                Engine.Monitor = enable;
            return 0;
        }

        public static int DeleakerSDK_SetProfilerMode(DeEnumProfilerMode mode)
        {
            _profilerMode = mode;
            return 0;
        }

        public static int DeleakerSDK_SetWorkingDirW(string dir)
        {
            _workingDir = dir;
            return 0;
        }

        public static int DeleakerSDK_EnableAllAllocationTypes()
        {
            Engine.DisabledTypes.Clear();
            return 0;
        }

        public static int DeleakerSDK_EnableAllocationType(DeEnumObjectType t, bool enable)
        {
            if (enable)
                Engine.DisabledTypes.Remove(t);
            else
                Engine.DisabledTypes.Add(t);
            return 0;
        }

        public static int DeleakerSDK_SetIntermediateModules(string[] v)
        {
            Engine.IntermediateModules = v ?? new string[0];
            return 0;
        }

        public static int DeleakerSDK_SetIntermediateFunctions(string[] v)
        {
            Engine.IntermediateFunctions = v ?? new string[0];
            return 0;
        }

        public static int DeleakerSDK_SetExcludedFunctions(string[] v)
        {
            ExcludedFunctions = v ?? new string[0];
            return 0;
        }

        /// <summary>
        /// The global "known leaks" list that a filter's SkipExcludedFunctions applies.
        /// </summary>
        internal static string[] ExcludedFunctions = new string[0];

        /// <summary>
        /// Names are separated by ';' (or newlines); "" lifts the restriction.
        /// </summary>
        public static int DeleakerSDK_SetMonitorableModuleNamesW(string names)
        {
            Engine.MonitorableModules = (names ?? "").Split(new[] { ';', '\r', '\n', '\0' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
            return 0;
        }

        public static int DeleakerSDK_CreateProcessForDebuggingW(string exePath, string args, string workingDir, IntPtr env, IDeDebuggerConnectionEventListener listener, out IDeDebuggerConnection conn)
        {
            conn = Engine.Start(exePath, args, workingDir, listener);
            return 0;
        }

        public static int DeleakerSDK_SetSymbolFileLocations(string[] paths)
        {
            _symbolFileLocations = paths ?? new string[0];
            return 0;
        }

        public static int DeleakerSDK_EnableSymbolFileLocations(bool enable)
        {
            _enableSymbolFileLocations = enable;
            return 0;
        }

        public static int DeleakerSDK_EnableMicrosoftSymbolServers(bool enable)
        {
            _enableMicrosoftSymbolServers = enable;
            return 0;
        }

        public static int DeleakerSDK_SetSymbolsCacheDirectoryW(string dir)
        {
            _symbolsCacheDir = dir;
            return 0;
        }

        #endregion

        #region Logging

        public static int DeleakerSDK_SetLogFileW(string path)
        {
            lock (_logLock)
                _logFile = path;
            return 0;
        }

        public static int DeleakerSDK_EnableDebugLog(bool enable)
        {
            lock (_logLock)
                _logEnabled = enable;
            return 0;
        }

        public static int DeleakerSDK_SetDebugLogLevel(LogLevel lvl)
        {
            _logLevel = lvl;
            return 0;
        }

        public static int DeleakerSDK_WriteLogW(string text)
        {
            lock (_logLock)
            {
                if (_logEnabled && _logFile != null)
                    File.AppendAllText(_logFile, text);
            }
            return 0;
        }

        #endregion

        #region Licence: the stand-in is never registered

        public static int DeleakerSDK_GetSerialKey(out string key)
        {
            key = "";
            return 0;
        }

        public static bool DeleakerSDK_GetLicenseInformation(ref LicenseInformation info)
        {
            return false;
        }

        public static bool DeleakerSDK_IsRegistered()
        {
            return false;
        }

        public static bool DeleakerSDK_GetRegisteredUserName(out string name)
        {
            name = "";
            return false;
        }

        public static long DeleakerSDK_GetBuildDate()
        {
            return new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;
        }

        #endregion

        #region Snapshot database (writing)

        public static int DeleakerSDK_GetSnapshotDbPath(out string path)
        {
            path = _snapshotDbPath;
            return 0;
        }

        public static int DeleakerSDK_CreateSnapshotDatabase(string path)
        {
            Schema.Create(path);
            return 0;
        }

        public static int DeleakerSDK_MakeSnapshot(string dbPath, string name, int pid, int tid, IDeSnapshotMakingCallback cb, out long snapshotId)
        {
            snapshotId = SnapshotWriter.Write(dbPath, name, cb, _enableMicrosoftSymbolServers, _symbolFileLocations);
            return 0;
        }

        /// <summary>
        /// The stand-in resolves no symbols, so there is nothing to refresh in stored snapshots.
        /// </summary>
        public static int DeleakerSDK_UpdateSnapshots(IDeSnapshotMakingCallback cb)
        {
            cb?.OnInfo("Snapshots are up to date");
            return 0;
        }

        #endregion

        #region Defaults and install folder (usable before Init)

        public static int DeleakerSDK_GetDefaultExcludedFunctions(out string[] v)
        {
            v = new[] { "_initterm", "_getptd", "setlocale" };
            return 0;
        }

        public static int DeleakerSDK_GetDefaultExcludedModules(out string[] v)
        {
            v = new[] { "ntdll.dll", "kernelbase.dll" };
            return 0;
        }

        public static int DeleakerSDK_GetDefaultExcludedModuleDirs(out string[] v)
        {
            v = new string[0];
            return 0;
        }

        internal static readonly string[] DefaultIntermediateFunctions = { "malloc", "calloc", "realloc", "operator new", "operator new[]" };
        internal static readonly string[] DefaultIntermediateModules = { "msvcrt.dll", "ucrtbase.dll", "libc.so.6" };

        public static int DeleakerSDK_GetDefaultIntermediateFunctions(out string[] v)
        {
            v = (string[])DefaultIntermediateFunctions.Clone();
            return 0;
        }

        public static int DeleakerSDK_GetDefaultIntermediateModules(out string[] v)
        {
            v = (string[])DefaultIntermediateModules.Clone();
            return 0;
        }

        public static int DeleakerSDK_GetDefaultMaxStackDepth()
        {
            return DefaultMaxStackDepth;
        }

        public static int DeleakerSDK_GetDeleakerDir(out string dir)
        {
            dir = Path.GetDirectoryName(typeof(Api).Assembly.Location);
            return 0;
        }

        #endregion
    }
}
