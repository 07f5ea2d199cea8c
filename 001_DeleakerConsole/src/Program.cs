/*
 * Runs a program under the Deleaker SDK debugger from the command line and records its leak
 * snapshots. Program.Main only builds a Runner, and the Runner's constructor carries out the whole
 * session. It loads the Settings, Exceptions and Symbols property objects from the registry and
 * starts the registration service. It then parses the arguments, starts the target process with
 * itself as event listener, and blocks on _debuggerStopped until a debugger callback sets it,
 * taking periodic snapshots while it waits if asked. After a real process exit it exports an XML
 * report and/or saves an exit snapshot, reading options through GetProperty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using LanriTo;
using DeleakerSDK;

namespace DeleakerConsole
{
    class Program
    {
        static void Main(string[] args)
        {
            // The Runner's constructor runs the entire session and returns only when it is over,
            // so Main needs nothing after it.
            new Runner(args);
        }
    }

    /// <summary>
    /// Acts as the SDK's control host, as the debugger event listener passed to process creation,
    /// and as the progress callback for snapshot making and XML export.
    /// </summary>
    class Runner
        : DeleakerControlHost
        , IDeDebuggerConnectionEventListener
        , IDeSnapshotMakingCallback
    {
        /// <summary>
        /// Null unless --export-xml-report-on-exit was given; after parsing it is made absolute
        /// against the current directory.
        /// </summary>
        string _xmlReportPathOnExit;
        /// <summary>
        /// Optional snapshot name used for both the XML-report snapshot and the
        /// --save-snapshot-on-exit snapshot; null leaves the name to the SDK.
        /// </summary>
        string _exitSnapshotName;
        string _exePath;
        string _exeWorkingDir;
        bool _saveSnapshotOnExit;
        /// <summary>
        /// When false, an existing file at _snapshotDatabasePath is deleted and a new database is
        /// created before any snapshot is saved.
        /// </summary>
        bool _dontOverwriteSnapshotDatabase;
        /// <summary>
        /// Set only when --save-snapshot-period parses as an integer; it selects the timed waiting
        /// loop instead of a plain wait.
        /// </summary>
        bool _saveSnapshotsPeriodically;
        string _snapshotDatabasePath;
        /// <summary>
        /// Set only by OnStopDebugging, so the exit-time report and snapshot are skipped when the
        /// session ends through a lost connection or a failed start.
        /// </summary>
        bool _processExited;
        SettingsProps _settingsProps = new SettingsProps();
        ExceptionsProps _exceptionsProps = new ExceptionsProps();
        SymbolsProps _symbolsProps = new SymbolsProps();
        /// <summary>
        /// Maps the page names "Settings", "Exceptions" and "Symbols" to their property objects so
        /// GetProperty can find a value by page and property name.
        /// </summary>
        Dictionary<String, Object> _propPageToPropObject = new Dictionary<string, object>();
        /// <summary>
        /// Accumulates the quoted target command line built from every argument after the exe path.
        /// </summary>
        String _exeArgs = "";
        /// <summary>
        /// Period in seconds; the default is replaced by the parsed value whenever the option is
        /// given, and it is only used once that option has set _saveSnapshotsPeriodically.
        /// </summary>
        int _saveSnapshotPeriod = 3000;
        /// <summary>
        /// Dumps go to the temporary directory unless --crash-dump-directory names another one.
        /// </summary>
        String _crashDumpDirectory = Path.GetTempPath();
        /// <summary>
        /// Manual reset, so once a callback sets it every later wait returns at once, which ends
        /// the periodic loop for good.
        /// </summary>
        EventWaitHandle _debuggerStopped = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <summary>
        /// State of the argument parser: each mode says how to treat the next argument.
        /// </summary>
        enum ParserMode
        {
            /// <summary>
            /// Expects an option name; flag options keep the parser in this mode.
            /// </summary>
            ReadOption,
            ReadXmlReportOnExit,
            ReadExitSnapshotName,
            ReadSaveSnapshotPeriod,
            ReadSnapshotDatabasePath,
            ReadProcessWorkingDir,
            /// <summary>
            /// After the exe path the parser moves to SaveProcessArgument and never leaves it.
            /// </summary>
            ReadProcessExePath,
            /// <summary>
            /// Terminal mode: every remaining argument, even one that looks like an option, becomes
            /// part of the target's command line.
            /// </summary>
            SaveProcessArgument,
            ReadCrashDumpDirectory,
        }

        public Runner(String[] args)
        {
            try
            {
                Console.WriteLine(String.Format("{0} [Version {1}]\r\n{2}\r\n",
                    Resources.ProductName,
                    FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion,
                    Resources.Copyrights));
                // These keys are the page names passed to GetProperty by the SDK calls and filters
                // below.
                _propPageToPropObject.Add("Settings", _settingsProps);
                _propPageToPropObject.Add("Exceptions", _exceptionsProps);
                _propPageToPropObject.Add("Symbols", _symbolsProps);

                // CreateSubKey opens the key, creating it if absent, so a first run loads from an
                // empty key instead of failing.
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(LanriTo.Consts.DeleakerStandaloneSettingsPropsRegistryKey))
                    LanriTo.Utils.LoadObjectFromRegistry(_settingsProps, key);

                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(LanriTo.Consts.DeleakerStandaloneExceptionsPropsRegistryKey))
                    LanriTo.Utils.LoadObjectFromRegistry(_exceptionsProps, key);

                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(LanriTo.Consts.DeleakerStandaloneSymbolsPropsRegistryKey))
                    LanriTo.Utils.LoadObjectFromRegistry(_symbolsProps, key);

                // Init runs before the argument check, so even a run with no arguments reaches the
                // finally block, which stops the registration service.
                Init(DeEnumApplicationType.ApplicationType_Standalone);

                if (args.Length < 1)
                {
                    Console.Error.WriteLine("Error: no arguments provided. Use DeleakerConsole.exe --help to get help");
                    return;
                }

                // With a license server, the constructor blocks until the service reports Ready,
                // so no debugging starts without a leased license.
                if (IsFlsSupported())
                {
                    var licenseLeased = new EventWaitHandle(false, EventResetMode.ManualReset);
                    // Progress messages are printed only until the first lease; afterwards only
                    // connection failures are reported.
                    bool firstTimeLicenseLeased = false;
                    this.RegistrationServiceStateChanged += delegate(RegistrationServiceState state)
                    {
                        switch (state)
                        {
                            case RegistrationServiceState.ConnectingToLicenseServer:
                                if (!firstTimeLicenseLeased)
                                    Console.WriteLine("Connecting to license server...");
                                break;
                            case RegistrationServiceState.Ready:
                                if (!firstTimeLicenseLeased)
                                    Console.WriteLine("Leased the license");
                                // Releases the WaitOne below; Ready may arrive again later, and
                                // setting the already-set event again has no further effect.
                                licenseLeased.Set();
                                break;
                            case RegistrationServiceState.WaitingForReconnectingToLicenseServer:
                                if (!firstTimeLicenseLeased)
                                    Console.WriteLine("Reconnecting to license server...");
                                break;
                            case RegistrationServiceState.ReleasingLicense:
                                if (!firstTimeLicenseLeased)
                                    Console.WriteLine("Releasing license...");
                                break;
                            case RegistrationServiceState.FailedToConnectToLicenseServer:
                                Console.WriteLine("Failed to connect to license server...");
                                break;
                        }
                    };
                    StartRegistrationService();
                    // Waits with no timeout: if the server never becomes Ready, the program stays
                    // here.
                    licenseLeased.WaitOne();
                    firstTimeLicenseLeased = true;
                }
                else
                {
                    StartRegistrationService();
                }

                var licInfo = GetLicenseInformation();
                // Both the registered flag and the nullable license record must be present before
                // the user name can be printed.
                if (licInfo != null && licInfo._registered && licInfo._licenseInformation != null)
                    Console.WriteLine(String.Format("This program is registered to: {0}\r\n", licInfo._licenseInformation.Value._userName));
                else
                    Console.WriteLine("This program is unregistered\r\n");

                // Help is recognized only as the first argument; elsewhere it is rejected as an
                // unknown option.
                if (args[0] == "/?" || args[0] == "/help" || args[0] == "--help")
                {
                    ShowUsage();
                    return;
                }

                // Maps each option to the mode for the following argument; flag options map back
                // to ReadOption, so they take no value.
                var parserModes = new Dictionary<String, ParserMode>()
                {
                    { "--export-xml-report-on-exit", ParserMode.ReadXmlReportOnExit },
                    { "--snapshot-name", ParserMode.ReadExitSnapshotName },
                    { "--save-snapshot-on-exit", ParserMode.ReadOption },
                    { "--dont-overwrite-snapshot-database", ParserMode.ReadOption },
                    { "--save-snapshot-period", ParserMode.ReadSaveSnapshotPeriod },
                    { "--snapshot-database", ParserMode.ReadSnapshotDatabasePath },
                    { "--run", ParserMode.ReadProcessExePath },
                    { "--process-working-directory", ParserMode.ReadProcessWorkingDir },
                    { "--crash-dump-directory", ParserMode.ReadCrashDumpDirectory },
                };

                var parserMode = ParserMode.ReadOption;
                for (int i = 0; i < args.Length; ++i)
                {
                    switch (parserMode)
                    {
                        case ParserMode.ReadOption:
                            {
                                var option = args[i];

                                // Flags are recorded here because their dictionary entry only
                                // keeps the parser in ReadOption.
                                if (option == "--save-snapshot-on-exit")
                                    _saveSnapshotOnExit = true;
                                else if (option == "--dont-overwrite-snapshot-database")
                                    _dontOverwriteSnapshotDatabase = true;

                                // An unknown option ends the program before any process is
                                // started.
                                if (!parserModes.TryGetValue(option, out parserMode))
                                {
                                    Console.Error.WriteLine("Error: unknown option {0}\r\nUse DeleakerConsole.exe --help to get help", option);
                                    return;
                                }

                                break;
                            }
                        case ParserMode.ReadXmlReportOnExit:
                            _xmlReportPathOnExit = args[i];
                            parserMode = ParserMode.ReadOption;
                            break;
                        case ParserMode.ReadExitSnapshotName:
                            _exitSnapshotName = args[i];
                            parserMode = ParserMode.ReadOption;
                            break;
                        case ParserMode.ReadSaveSnapshotPeriod:
                            // On failure TryParse sets the period to 0, but the program returns at
                            // once, so that value is never used.
                            if (!int.TryParse(args[i], out _saveSnapshotPeriod))
                            {
                                Console.Error.WriteLine("{0} is not an integer", args[i]);
                                return;
                            }

                            _saveSnapshotsPeriodically = true;
                            parserMode = ParserMode.ReadOption;
                            break;
                        case ParserMode.ReadSnapshotDatabasePath:
                            _snapshotDatabasePath = args[i];
                            parserMode = ParserMode.ReadOption;
                            break;
                        case ParserMode.ReadProcessExePath:
                            _exePath = args[i];
                            // The exe path is the last value the parser reads as an option
                            // argument; everything after it goes to the target.
                            parserMode = ParserMode.SaveProcessArgument;
                            break;
                        case ParserMode.ReadProcessWorkingDir:
                            _exeWorkingDir = args[i];
                            parserMode = ParserMode.ReadOption;
                            break;
                        case ParserMode.SaveProcessArgument:
                            // Example: the arguments /opt, a"b and C:\dir\ become "/opt" "a\"b"
                            // "C:\dir\\": the quote in a"b gains a backslash, and the trailing
                            // backslash is doubled so it does not escape the closing quote.
                            if (_exeArgs.Length > 0)
                                _exeArgs += " ";
                            // Each argument is wrapped in double quotes and separated by single
                            // spaces. Embedded quotes are escaped, and so are the backslashes
                            // before them or before the closing quote.
                            _exeArgs += String.Format("\"{0}\"", Regex.Replace(Regex.Replace(args[i], @"(\\*)""", @"$1$1\"""), @"(\\+)\z", "$1$1"));
                            break;
                        case ParserMode.ReadCrashDumpDirectory:
                            _crashDumpDirectory = args[i];
                            parserMode = ParserMode.ReadOption;
                            break;
                    }
                }

                if (_xmlReportPathOnExit != null)
                {
                    // A relative report path is resolved now, against the directory
                    // DeleakerConsole was started in, rather than later during export.
                    if (!Path.IsPathRooted(_xmlReportPathOnExit))
                        _xmlReportPathOnExit = Path.Combine(Environment.CurrentDirectory, _xmlReportPathOnExit);

                    try
                    {
                        // Rejects a report path that names an existing directory, since the report
                        // must be written as a file.
                        if (Directory.Exists(_xmlReportPathOnExit) && (File.GetAttributes(_xmlReportPathOnExit) & FileAttributes.Directory) == FileAttributes.Directory)
                        {
                            Console.Error.WriteLine("Error: file \"{0}\" exists, but it's a directory. Please specify a path to a regular file", _xmlReportPathOnExit);
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("Error: couldn't get full path of \"{0}\", error: {1}", _xmlReportPathOnExit, e);
                        return;
                    }
                }

                // Both snapshot modes write into the database file, so its path must be known
                // before the process starts.
                if (_saveSnapshotOnExit || _saveSnapshotsPeriodically)
                {
                    if (_snapshotDatabasePath == null)
                    {
                        Console.Error.WriteLine("No snapshot database path specified. Please use --snapshot-database");
                        return;
                    }
                }

                // These module and function lists are passed to the SDK before the process is
                // created, so they apply from the first recorded allocation.
                Api.DeleakerSDK_SetIntermediateModules(GetProperty<String[]>("Settings", "IntermediateModules"));
                Api.DeleakerSDK_SetIntermediateFunctions(GetProperty<String[]>("Settings", "IntermediateFunctions"));
                Api.DeleakerSDK_SetExcludedFunctions(GetProperty<String[]>("Exceptions", "FunctionsToSkip"));

                if (_exePath == null)
                {
                    Console.Error.WriteLine("Error: no exe path specified");
                    ShowUsage();
                    return;
                }

                // The exe path is made absolute against the current directory, independent of any
                // working directory given for the target.
                _exePath = System.IO.Path.GetFullPath(_exePath);

                IDeDebuggerConnection connection;
                // Passing this makes the listener callbacks below report the end of the session
                // through _debuggerStopped.
                Api.DeleakerSDK_CreateProcessForDebuggingW(_exePath, _exeArgs, _exeWorkingDir, IntPtr.Zero, this, out connection);

                // A fresh database is made unless the user asked to append; a failed delete is
                // ignored, and the SDK then creates the database at that path.
                if (!_dontOverwriteSnapshotDatabase && _snapshotDatabasePath != null)
                {
                    try
                    {
                        File.Delete(_snapshotDatabasePath);
                    }
                    catch (Exception)
                    {
                    }

                    Api.DeleakerSDK_CreateSnapshotDatabase(_snapshotDatabasePath);
                }

                if (_saveSnapshotsPeriodically)
                {
                    // WaitOne returns false on timeout, which takes one snapshot, and true once
                    // debugging stops, which ends the loop; for example, a period of 3 waits 3000
                    // ms between snapshots.
                    while (!_debuggerStopped.WaitOne(_saveSnapshotPeriod * 1000))
                    {
                        Console.WriteLine("Started taking snapshot...");
                        long snapshotId;
                        Api.DeleakerSDK_MakeSnapshot(_snapshotDatabasePath, null, -1, -1, this, out snapshotId);
                        Console.WriteLine("Snapshot has been saved to {0}", _snapshotDatabasePath);
                    }
                }
                else
                {
                    _debuggerStopped.WaitOne();
                }

                // Exit-time output is produced only when the debugged process really stopped, not
                // when the connection was lost or the start failed.
                if (_processExited)
                {
                    if (_xmlReportPathOnExit != null)
                    {
                        long snapshotId;
                        // The report snapshot is written to GetSnapshotDbPath() and read back by
                        // the returned id to get the snapshot object for export.
                        Api.DeleakerSDK_MakeSnapshot(GetSnapshotDbPath(), _exitSnapshotName, -1, -1, this, out snapshotId);

                        IDeSnapshotDatabase snapshotDb;
                        Api.DeleakerSDK_OpenSnapshotDatabase(GetSnapshotDbPath(), out snapshotDb);
                        var snapshot = snapshotDb.SnapshotCollection.Find(snapshotId);

                        IDeAllocationGroupFilter filter;
                        // The filter takes its leak-skipping rules from the Exceptions page so the
                        // report matches the configured exclusions.
                        Api.DeleakerSDK_CreateAllocationGroupFilter(out filter);
                        filter.put_IgnoreLeaksWithNoSourceFile(GetProperty<bool>("Exceptions", "IgnoreLeaksWithNoSourceFile"));
                        filter.put_SkipExcludedFunctions(GetProperty<bool>("Exceptions", "SkipFunctionsToSkip"));
                        filter.put_SkipExcludedModules(GetProperty<bool>("Exceptions", "EnableExcludedModules"));
                        filter.put_ExcludedModuleDirs(GetProperty<String[]>("Exceptions", "ExcludedModuleDirs"));
                        filter.put_ExcludedModuleNames(GetProperty<String[]>("Exceptions", "ExcludedModules"));

                        try
                        {
                            // Export errors are printed rather than rethrown, so a failed report
                            // still lets the exit snapshot below be saved.
                            LanriTo.SnapshotDb.Utils.ExportToXml(snapshot, _xmlReportPathOnExit, DeAllocationGroupSortMode.AllocationGroupSortMode_NoSort, filter, DeSortOrder.SortOrder_Descending, this);
                        }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine("Error: an exception occured while exporting snapshot to xml file: {0}", e);
                        }
                    }

                    // This is a second snapshot, separate from the report snapshot, saved to the
                    // user's database under the same optional name.
                    if (_saveSnapshotOnExit)
                    {
                        Console.WriteLine("Started taking snapshot...");
                        long snapshotId;
                        Api.DeleakerSDK_MakeSnapshot(_snapshotDatabasePath, _exitSnapshotName, -1, -1, this, out snapshotId);
                        Console.WriteLine("Snapshot has been saved to {0}", _snapshotDatabasePath);
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including the early returns for bad arguments, so the
                // registration service is always told to stop.
                StopRegistrationService();
            }
        }

        void ShowUsage()
        {
            // {0} is filled with the running executable's file name so the usage text matches
            // however the tool was renamed.
            Console.WriteLine(String.Format(
@"DeleakerConsole: a command line tool created to automate taking and exporting snapshots.
            
Usage:

{0} [--export-xml-report-on-exit <report path>]
    [--snapshot-database <snapshot database path>]
    [--save-snapshot-on-exit]
    [--save-snapshot-period <saving snapshot period>]
    [--crash-dump-directory <a directory for crash dumps>]
    [--process-working-directory <exe working directory>]
    [--help]
    --run <exe path> [<arguments>]

Options:

--export-xml-report-on-exit <report path>

    Optional.
    If specified, DeleakerConsole.exe creates an xml leaks report on the process exit.
    <report path> is a file path, not a directory.

--snapshot-database <snapshot database path>

    Required if either --save-snapshot-on-exit or --save-snapshot-period are specified.
    If specified, DeleakerConsole.exe saves snapshots (*.dsnapshot that can be opened in the Deleaker UI) to the file <snapshot database path>.

--dont-overwrite-snapshot-database

    Optional.
    If specified, DeleakerConsole.exe doesn't remove a snapshot database before saving snapshots. Instead new snapshots are added to the database.
    By default, DeleakerConsole.exe removes a snapshot database before saving snapshots.

--save-snapshot-on-exit

    Optional.
    If specified, DeleakerConsole.exe saves a snapshot on the process exit.
    If specified, also use --snapshot-database to set snapshot database path.

--snapshot-name

    Optional.
    Specifies the name of the snapshot to be saved when the process exits.
    Use this option together with --save-snapshot-on-exit or --export-xml-report-on-exit.

--save-snapshot-period <saving snapshot period>

    Optional.
    If specified, DeleakerConsole.exe saves a set of snapshots each <saving snapshot period> seconds.
    If specified, also use --snapshot-database to set snapshot database path.

--crash-dump-directory <crashDumpsDirectory>

    Optional.
    If specified, DeleakerConsole.exe saves a dump to the directory <crashDumpsDirectory> if the process crashes.
    crashDumpsDirectory is a directory path, not a file.

--process-working-directory processWorkingDirectory

    Optional.
    If specified, DeleakerConsole.exe uses directory <processWorkingDirectory> as a working directory for the process.

Parameters:

--help
    Shows this help.

--run <exePath> [arguments]

    Required.
    DeleakerConsole.exe starts the process <exePath> with optional arguments arguments.
    IMPORTANT: place this parameter to the end of the command line as DeleakerConsole.exe treats everything after --run as a command line to start a new process.

Examples:

DeleakerConsole.exe --export-xml-report-on-exit exit_report.xml --crash-dump-directory . --run C:\Repo\App\trunk\bin\App.exe /someOption

    Runs C:\Repo\App\trunk\bin\App.exe /someOption.
    If the process crashes, a dump will be stored to a current directory.
    When the process exits, the report will be saved to exit_report.xml.

DeleakerConsole.exe --save-snapshot-on-exit --snapshot-database leaks.dsnapshot --run C:\Repo\App\trunk\bin\App.exe /someOption

    Runs C:\Repo\App\trunk\bin\App.exe /someOption.
    When the process exits, the snapshot will be saved to leaks.dsnapshot.

DeleakerConsole.exe --save-snapshot-period 3 --snapshot-database leaks.dsnapshot --run C:\Repo\App\trunk\bin\App.exe /someOption

    Runs C:\Repo\App\trunk\bin\App.exe /someOption.
    Saves new snapshot each 3 seconds to leaks.dsnapshot.
", Path.GetFileName(Assembly.GetExecutingAssembly().Location)));
        }

        #region IDeleakerControlHost Members

        /// <summary>
        /// Reads a public property by reflection from the object registered for Page; a null array
        /// is replaced by an empty array of the element type, so callers such as the SDK setters
        /// get string[0] instead of null.
        /// </summary>
        public override T GetProperty<T>(string Page, string Name)
        {
            Object obj;
            _propPageToPropObject.TryGetValue(Page, out obj);
            var value = obj.GetType().GetProperty(Name).GetGetMethod().Invoke(obj, null);
            if (value == null)
            {
                var type = typeof(T);
                if (type.IsArray)
                    value = Array.CreateInstance(type.GetElementType(), 0);
            }
            return (T)value;
        }

        /// <summary>
        /// Settings are only read in this host; writes requested through it are dropped.
        /// </summary>
        public override void SetProperty(string Page, string Name, object Value)
        {
        }

        /// <summary>
        /// The console host has no pages or windows, so these show requests do nothing.
        /// </summary>
        public override void ShowExceptionsPage()
        {
        }

        public override void ShowSettingsPage()
        {
        }

        public override void ShowSymbolsPage()
        {
        }

        public override void ShowWindow()
        {
        }

        public override void ShowSourceCode(string Path, int LineNumber)
        {
        }

        #endregion

        #region IDeDebuggerConnectionEventListener Members

        /// <summary>
        /// Ends the wait in the constructor without marking the process as exited, so no exit
        /// report or snapshot is made.
        /// </summary>
        public void OnConnectionLost()
        {
            _debuggerStopped.Set();
        }

        /// <summary>
        /// A failed start must release the constructor's wait, or it would block forever on a
        /// process that never ran.
        /// </summary>
        public void OnCreateProcess(bool bStarted, uint dwLastError, uint pid)
        {
            if (!bStarted)
                _debuggerStopped.Set();
        }

        /// <summary>
        /// The HRESULT argument is not printed; only the level and message reach the console.
        /// </summary>
        public void OnLog(DeEnumLogLevel logLevel, int errorHr, string szMessage)
        {
            Console.WriteLine("{0}: {1}", logLevel, szMessage);
        }

        /// <summary>
        /// The flag is set before the event so the constructor sees it as soon as its wait returns.
        /// </summary>
        public void OnStopDebugging(bool bTerminated, uint exitCode)
        {
            _processExited = true;
            _debuggerStopped.Set();
        }

        /// <summary>
        /// Every unhandled exception gets a dump; for example, pid 1234 gives 1234_0.dmp in the
        /// dump directory, or 1234_1.dmp if that file exists.
        /// </summary>
        public void OnUnhandledException(uint pid, uint ExceptionCode, ulong ExceptionAddress, bool Is32BitProcess, ref bool pbSaveDump, ref string pbstrDumpPath)
        {
            pbSaveDump = true;
            pbstrDumpPath = GetUnexistingFilePath(_crashDumpDirectory, pid.ToString(), "dmp");
        }

        #endregion

        #region IDeSnapshotMakingCallback Members

        /// <summary>
        /// Snapshot progress is not shown; only informational messages are printed.
        /// </summary>
        public void OnContinueLongOperation(DeEnumLongOperation longOperation)
        {
        }

        public void OnControlAvailable(IDeSnapshotMakingControl pControl)
        {
        }

        public void OnInfo(string strMessage)
        {
            Console.WriteLine(strMessage);
        }

        public void OnProgress(int nCurrent, int nTotal)
        {
        }

        public void OnStep(DeSnapshotMakingStep step)
        {
        }

        #endregion

        #region Helper Functions ("private" members)

        /// <summary>
        /// Counts up from 0 and returns the first name not present on disk, so it only returns once
        /// a free name is found; another writer could still create that file before the dump is
        /// saved.
        /// </summary>
        string GetUnexistingFilePath(String directory, String baseName, String extension)
        {
            for (Int32 i = 0; ; ++i)
            {
                var path = Path.Combine(directory, String.Format("{0}_{1}.{2}", baseName, i, extension));
                if (!File.Exists(path))
                    return path;
            }
        }

        #endregion
    }
}
