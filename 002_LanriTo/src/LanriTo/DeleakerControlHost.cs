/*
 * Hosts the native leak-detection SDK for a Windows Forms front end: subclasses supply settings
 * through GetProperty and SetProperty. Init pushes those settings into the SDK through Api,
 * registers this object as its callback, then raises Initialized, and OnPropertyChanged re-applies
 * single settings as they change. Licensing is read from the SDK directly unless a license server
 * is configured in an XML file and a client executable is named by an environment variable; in
 * that case a background loop talks to that client process over line-based stdin and stdout.
 * Progress is reported through RegistrationServiceStateChanged, and StopRegistrationService
 * releases the license and kills the client. The SDK callbacks at the end become plain .NET
 * events.
 */
using DeleakerSDK;

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading;

namespace LanriTo
{
    /// <summary>
    /// Concrete hosts derive from this class and supply the settings store and page navigation;
    /// Init registers the instance itself with the SDK as its callback object.
    /// </summary>
    public abstract class DeleakerControlHost : IDeCallback, IDeCallback2, IRegistrationService
    {
        /// <summary>
        /// Filled by Init from the SDK; stays null until Init has run.
        /// </summary>
        private string _SnapshotDbPath;
        /// <summary>
        /// Set to true only at the end of Init, after every setting has been applied, so
        /// IsInitialized stays false if Init throws partway.
        /// </summary>
        private bool _Initialized = false;

        /// <summary>
        /// Guards creation of the shared client process and serializes each whole license exchange
        /// in GetLicense; C# locks are reentrant, so GetLicense can call GetFlsClient while already
        /// holding it.
        /// </summary>
        private object _registrationServiceLock = new object();

        /// <summary>
        /// Runs the license-refresh loop on a thread-pool thread; cancellation support lets
        /// StopRegistrationService ask the loop to end.
        /// </summary>
        private BackgroundWorker _getLicenseWorker = new BackgroundWorker()
        {
            WorkerSupportsCancellation = true
        };

        /// <summary>
        /// Read once when the object is built; null or empty means the license server path is
        /// unavailable, which IsFlsSupported reports.
        /// </summary>
        private readonly String _flsClientPath = Environment.GetEnvironmentVariable("DELEAKER_FLS_CLIENT");
        /// <summary>
        /// Latest license, written by StartRegistrationService on the local path or by the worker
        /// after each successful server reply; null until then.
        /// </summary>
        private License _license;
        /// <summary>
        /// One long-lived client process, created lazily by GetFlsClient and reused for license
        /// requests and release.
        /// </summary>
        private Process _flsClient;

        /// <summary>
        /// Settings are addressed by page and name; this class reads pages Settings, Exceptions and
        /// Symbols.
        /// </summary>
        public abstract T GetProperty<T>(string Page, string Name);
        public abstract void SetProperty(string Page, string Name, object Value);

        public abstract void ShowExceptionsPage();
        public abstract void ShowSettingsPage();
        public abstract void ShowSymbolsPage();
        public abstract void ShowWindow();
        public abstract void ShowSourceCode(string Path, int LineNumber);

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler Initialized;
        public event MakeSnapshotEventHandler OnMakeSnapshot;
        public event OnStartedProcessDebuggingEventHandler StartedProcessDebugging;
        public event OnStoppedProcessDebuggingEventHandler StoppedProcessDebugging;
        public event OnSnapshotDatabaseClearedEventHandler SnapshotDatabaseCleared;
        public event EventHandler RestartRequired;
        public void CallRestartRequired()
        {
            if (RestartRequired != null)
                RestartRequired(this, new EventArgs());
        }

        /// <summary>
        /// Overridable hooks with neutral defaults: not a special host, no-op debugging
        /// notifications, an empty source list and no theme provider.
        /// </summary>
        public virtual bool IsRADStudioHost()
        {
            return false;
        }
        public virtual void OnDebuggingStarted()
        {
        }
        public virtual void OnDebuggingStopped()
        {
        }
        public virtual List<string> GetUserSourceFiles()
        {
            return new List<string>();
        }
        public virtual IThemeProvider GetThemeProvider()
        {
            return null;
        }

        public string GetSnapshotDbPath()
        {
            return _SnapshotDbPath;
        }

        public DeleakerControlHost()
        {
        }

        /// <summary>
        /// The working directory and maximum stack depth are handed to the SDK before
        /// DeleakerSDK_Init and are never re-applied later; OnPropertyChanged only asks for a
        /// restart when either one changes. Logging, callback registration and the snapshot path
        /// come after Init.
        /// </summary>
        public void Init(DeEnumApplicationType applicationType)
        {
            SetupWorkingDirectory();

            Api.DeleakerSDK_SetMaxStackDepth(GetProperty<int>("Settings", "MaxStackDepth"));
            Api.DeleakerSDK_Init(applicationType, DeEnumProcessType.Unknown);
            SetupLog();
            // From this call on, the SDK can call this object's callback members.
            Api.DeleakerSDK_RegisterCallback(this);
            Api.DeleakerSDK_GetSnapshotDbPath(out _SnapshotDbPath);

            // Monitoring, fast-track, leak types and profiler mode are also re-applied one by one
            // in OnPropertyChanged, so a new setting needs handling in both places.
            Api.DeleakerSDK_EnableOption((uint)DeEnumOption.OPT_MONITOR, GetProperty<bool>("Settings", "Enabled"));
            Api.DeleakerSDK_EnableOption((uint)DeEnumOption.OPT_HEAP_ALLOCATIONS_FASTTRACK, GetProperty<bool>("Settings", "FastTrackHeapAllocations"));
            UpdateLeakTypesToMonitor();
            Api.DeleakerSDK_SetProfilerMode(GetProperty<DeEnumProfilerMode>("Settings", "ProfilerMode"));

            // Module, symbol-path and symbol-cache settings go through the same helpers that
            // OnPropertyChanged calls.
            SetMonitorableModuleNames();
            SetEnableSymbolFileLocations();
            SetSymbolFileLocations();
            SetEnableMicrosoftSymbolServers();
            SetSymbolsCacheDirectory();

            _Initialized = true;

            // Handlers already see IsInitialized return true.
            if (Initialized != null)
                Initialized(this, new EventArgs());
        }

        public bool IsInitialized()
        {
            return _Initialized;
        }

        public event RegistrationServiceStateChangedEvent RegistrationServiceStateChanged;

        public bool IsFlsSupported()
        {
            return !String.IsNullOrEmpty(_flsClientPath);
        }

        public License GetLicenseInformation()
        {
            return _license;
        }

        /// <summary>
        /// Starts the client executable on first use, with stdin and stdout redirected and no
        /// window, and returns that same process on every later call; returns null when no client
        /// path is set.
        /// </summary>
        private Process GetFlsClient()
        {
            lock (_registrationServiceLock)
            {
                if (!IsFlsSupported())
                    return null;

                if (_flsClient == null)
                {
                    Process flsClient = new Process();
                    flsClient.StartInfo.FileName = _flsClientPath;
                    flsClient.StartInfo.UseShellExecute = false;
                    flsClient.StartInfo.RedirectStandardInput = true;
                    flsClient.StartInfo.RedirectStandardOutput = true;
                    flsClient.StartInfo.CreateNoWindow = true;
                    flsClient.Start();
                    _flsClient = flsClient;
                }

                return _flsClient;
            }
        }

        /// <summary>
        /// Picks one of two exclusive paths from the saved server details. With no client path, no
        /// config file, or the server disabled, it reads the license synchronously from the SDK and
        /// raises Ready before returning; otherwise it starts the worker, which raises its own
        /// state changes later.
        /// </summary>
        public void StartRegistrationService()
        {
            // The worker has no DoWork handler until this line runs.
            _getLicenseWorker.DoWork += new DoWorkEventHandler(_getLicenseWorker_DoWork);

            FlsDetails flsDetails = GetFlsDetails();
            if (!IsFlsSupported() || flsDetails == null || !flsDetails._enabled)
            {
                string serialKey;
                Api.DeleakerSDK_GetSerialKey(out serialKey);

                Api.LicenseInformation licenseInformation = new Api.LicenseInformation();
                // If the SDK cannot fill the license structure, a License is still stored with
                // null information, so GetLicenseInformation returns a non-null object on this
                // path either way.
                if (Api.DeleakerSDK_GetLicenseInformation(ref licenseInformation))
                {
                    _license = new License
                    {
                        _licenseInformation = licenseInformation,
                        _registered = Api.DeleakerSDK_IsRegistered(),
                        _serialKey = serialKey,
                        _flsAddress = null
                    };
                }
                else
                {
                    _license = new License
                    {
                        _licenseInformation = null,
                        _registered = Api.DeleakerSDK_IsRegistered(),
                        _serialKey = serialKey,
                        _flsAddress = null
                    };
                }

                RegistrationServiceStateChanged?.Invoke(RegistrationServiceState.Ready);
            }

            // The details travel as the worker argument, so DoWork does not read the file again.
            if (IsFlsSupported() && flsDetails != null && flsDetails._enabled)
                _getLicenseWorker.RunWorkerAsync(flsDetails);
        }

        /// <summary>
        /// Loops until cancelled: each round makes one license request under the lock, then waits
        /// the stored refresh period. For example, with a refresh period of 300, a successful round
        /// is followed by a 300000 ms sleep. Any exception, such as a malformed number or a closed
        /// pipe, ends the loop for good after raising FailedToConnectToLicenseServer.
        /// </summary>
        private void _getLicenseWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Log(String.Format("_getLicenseWorker_DoWork entered"));
            FlsDetails flsDetails = e.Argument as FlsDetails;

            // One request and reply. The request is command 1 followed by server address, machine
            // name, SDK build date and current user id, one per line.
            void GetLicense()
            {
                Log(String.Format("GetLicense entered"));
                // Holding the lock for the whole exchange, sleeps included, keeps other lock
                // holders from mixing lines on the same pipes.
                lock (_registrationServiceLock)
                {
                    RegistrationServiceStateChanged?.Invoke(RegistrationServiceState.ConnectingToLicenseServer);

                    string reply = null;

                    Process flsClient = GetFlsClient();

                    Log(String.Format($"flsClient PID: {flsClient.Id}"));

                    StreamWriter client_StandardInput = flsClient.StandardInput;
                    // AutoFlush sends each WriteLine to the client at once; otherwise the client
                    // could wait for input while this side blocks in ReadLine.
                    client_StandardInput.AutoFlush = true;
                    StreamReader client_StandardOutput = flsClient.StandardOutput;

                    client_StandardInput.WriteLine("1");
                    client_StandardInput.WriteLine(flsDetails._address);
                    string machineName;
                    // If the machine name can't be read, an empty line is sent instead, so the
                    // request keeps its fixed line count.
                    try
                    {
                        machineName = Environment.MachineName;
                    }
                    catch (Exception)
                    {
                        machineName = "";
                    }
                    client_StandardInput.WriteLine(machineName);
                    var issueDeBuildTicks = Api.DeleakerSDK_GetBuildDate();
                    client_StandardInput.WriteLine(issueDeBuildTicks.ToString());
                    // Sends back the id from the last successful reply; before any reply, null
                    // becomes an empty line.
                    string currentUserId = _license?._userId;
                    client_StandardInput.WriteLine(currentUserId ?? "");
                    reply = client_StandardOutput.ReadLine();

                    Log("flsClient reply: " + reply);
                    // Reply 1 means failure and is followed by one Base64 line holding UTF-16
                    // text, which is read here so the next exchange starts at a fresh reply.
                    if (reply == "1")
                    {
                        RegistrationServiceStateChanged?.Invoke(RegistrationServiceState.FailedToConnectToLicenseServer);

                        string lastErrorExplanation = Encoding.Unicode.GetString(Convert.FromBase64String(client_StandardOutput.ReadLine()));
                        // The two sleeps delay the next attempt by 8 seconds in all, plus the
                        // refresh period when an earlier license is stored, because the loop
                        // sleeps that as well.
                        Thread.Sleep(3 * 1000);
                        RegistrationServiceStateChanged?.Invoke(RegistrationServiceState.WaitingForReconnectingToLicenseServer);
                        Thread.Sleep(5 * 1000);
                    }
                    else if (reply == "0")
                    {
                        Api.EnumLicenseState state = (Api.EnumLicenseState)(int.Parse(client_StandardOutput.ReadLine()));
                        Log($"state: {state}");

                        string userName = client_StandardOutput.ReadLine();
                        Log("userName: " + userName);

                        string utcEpochSeconds = client_StandardOutput.ReadLine();
                        DateTime? expirationDate = null;
                        if (!String.IsNullOrEmpty(utcEpochSeconds))
                            expirationDate = Utils.UnixTimeStampToDateTime(long.Parse(utcEpochSeconds));
                        Log($"expirationDate: {expirationDate}");

                        utcEpochSeconds = client_StandardOutput.ReadLine();
                        DateTime? maxBuildDate = null;
                        if (!String.IsNullOrEmpty(utcEpochSeconds))
                            maxBuildDate = Utils.UnixTimeStampToDateTime(long.Parse(utcEpochSeconds));
                        Log($"maxBuildDate: {maxBuildDate}");

                        string tryGetLicenseAgainPeriodString = client_StandardOutput.ReadLine();
                        int tryGetLicenseAgainPeriod = int.Parse(tryGetLicenseAgainPeriodString);
                        Log($"tryGetLicenseAgainPeriod: {tryGetLicenseAgainPeriod}");

                        currentUserId = client_StandardOutput.ReadLine();
                        Log("userId: " + currentUserId);

                        string refreshLicensePeriodString = client_StandardOutput.ReadLine();
                        int refreshLicensePeriod = int.Parse(refreshLicensePeriodString);
                        Log($"refreshLicensePeriod: {refreshLicensePeriod}");

                        // When no seat is free, the stored license stays as it was and the worker
                        // waits the retry period the server sent; a value of 60 sleeps 60000 ms,
                        // and the loop may then also sleep the refresh period if a license is
                        // stored.
                        if (Api.EnumLicenseState.SERIAL_STATE_FLAG_MAX_USERS_REACHED == state)
                        {
                            RegistrationServiceStateChanged?.Invoke(RegistrationServiceState.WaitingForReconnectingToLicenseServer);
                            Thread.Sleep(tryGetLicenseAgainPeriod * 1000);
                        }
                        else
                        {
                            // A missing date is stored as year, month and day all zero; only state
                            // VALID counts as registered, and the serial key is empty because this
                            // license comes from the server.
                            _license = new License
                            {
                                _licenseInformation = new Api.LicenseInformation
                                {
                                    _state = state,
                                    _userName = userName,
                                    _expirationDateYear = expirationDate.HasValue ? (ushort)expirationDate.Value.Year : (ushort)0,
                                    _expirationDateMonth = expirationDate.HasValue ? (byte)expirationDate.Value.Month : (byte)0,
                                    _expirationDateDay = expirationDate.HasValue ? (byte)expirationDate.Value.Day : (byte)0,
                                    _maxBuildDateYear = maxBuildDate.HasValue ? (ushort)maxBuildDate.Value.Year : (ushort)0,
                                    _maxBuildDateMonth = maxBuildDate.HasValue ? (byte)maxBuildDate.Value.Month : (byte)0,
                                    _maxBuildDateDay = maxBuildDate.HasValue ? (byte)maxBuildDate.Value.Day : (byte)0
                                },
                                _serialKey = "",
                                _registered = state == Api.EnumLicenseState.SERIAL_STATE_FLAG_VALID,
                                _flsAddress = flsDetails._address,
                                _userId = currentUserId,
                                _refreshLicensePeriod = refreshLicensePeriod
                            };

                            RegistrationServiceStateChanged?.Invoke(RegistrationServiceState.Ready);
                            Log($"Obtained license");
                        }
                    }
                    else
                    {
                        // Any other reply, including null once the client's output has ended, is
                        // only logged.
                        Log("Unexpected reply: " + reply);
                    }
                }
            }

            Log(String.Format($"flsDetails: {flsDetails}"));
            try
            {
                while (true)
                {
                    GetLicense();

                    // Cancellation is checked only here, right after a request; a stop that comes
                    // during the refresh sleep lets one more request run before the loop ends.
                    if (_getLicenseWorker.CancellationPending)
                        break;

                    // With no license stored there is no wait here, so the next request follows at
                    // once.
                    if(_license != null)
                    {
                        Thread.Sleep(_license._refreshLicensePeriod * 1000);
                    }
                }
            }
            catch (Exception)
            {
                RegistrationServiceStateChanged?.Invoke(RegistrationServiceState.FailedToConnectToLicenseServer);
            }
        }

        /// <summary>
        /// Sends command 2 with the stored server address and user id over the shared client and
        /// logs the one-line reply. It returns early with no license; errors are logged and
        /// reported as FailedToConnectToLicenseServer, not thrown.
        /// </summary>
        private void ReleaseLicense()
        {
            Log($"ReleaseLicense() entered");
            if (_license == null)
            {
                Log($"ReleaseLicense() exited; reason: _license is null");
                return;
            }

            if (IsFlsSupported())
            {
                try
                {
                    RegistrationServiceStateChanged?.Invoke(RegistrationServiceState.ReleasingLicense);

                    string reply = null;

                    Process flsClient = GetFlsClient();
                    StreamWriter client_StandardInput = flsClient.StandardInput;
                    client_StandardInput.AutoFlush = true;
                    StreamReader client_StandardOutput = flsClient.StandardOutput;

                    client_StandardInput.WriteLine("2");
                    client_StandardInput.WriteLine(_license._flsAddress);
                    client_StandardInput.WriteLine(_license._userId);
                    reply = client_StandardOutput.ReadLine();

                    Log("Reply: " + reply);
                }
                catch (Exception e)
                {
                    Log($"ReleaseLicense() exited; reason: exception {e}");
                    RegistrationServiceStateChanged?.Invoke(RegistrationServiceState.FailedToConnectToLicenseServer);
                }
                Log($"ReleaseLicense() exited");
            }
            else
            {
                Log($"ReleaseLicense() exited; reason: IsFlsSupported() returned false");
            }
        }

        /// <summary>
        /// The worker is asked to cancel, then subscribers are dropped, so the release below raises
        /// no state events. The license is released through the still-running client, and only then
        /// is the client killed.
        /// </summary>
        public void StopRegistrationService()
        {
            Log($"StopRegistrationService() entered");
            _getLicenseWorker?.CancelAsync();
            RegistrationServiceStateChanged = null;
            ReleaseLicense();
            if (_flsClient != null)
                _flsClient.Kill();
            Log($"StopRegistrationService() exited");
        }

        /// <summary>
        /// Both GetFlsDetails and SetFlsDetails use this path under the machine-wide application
        /// data folder, so every user of the machine shares one file.
        /// </summary>
        static string GetFlsDataPath()
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Deleaker"), "DeleakerFloatingLicenseServerClient.xml");
        }

        /// <summary>
        /// Returns null when the file is absent. A missing address reads as empty, and enabled is
        /// true only for the exact lowercase value "true", so "True" or "1" count as disabled.
        /// </summary>
        public FlsDetails GetFlsDetails()
        {
            String serverDataPath = GetFlsDataPath();
            Log($"GetFlsDetails: serverDataPath: {serverDataPath}");
            if (File.Exists(serverDataPath))
            {
                Log($"{serverDataPath} exists");
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, Load fetches no external DTDs or entities named in the file.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(serverDataPath);

                XmlNode serverNode = xmlDoc.SelectSingleNode("/config/server");
                return new FlsDetails(
                    serverNode.Attributes["address"]?.Value ?? "",
                    "true" == (serverNode.Attributes["enabled"]?.Value ?? ""));
            }

            Log($"{serverDataPath} doesn't exist");
            return null;
        }

        /// <summary>
        /// Writes the config/server element with address and enabled attributes that GetFlsDetails
        /// reads, replacing the whole file; enabled is written in lowercase to match that reader.
        /// </summary>
        public void SetFlsDetails(FlsDetails flsDetails)
        {
            XmlDocument xmlDoc = new XmlDocument();

            XmlElement configElement = xmlDoc.CreateElement("config");
            xmlDoc.AppendChild(configElement);

            XmlElement serverElement = xmlDoc.CreateElement("server");

            XmlAttribute serverAttribute_address = xmlDoc.CreateAttribute("address");
            serverAttribute_address.Value = flsDetails._address;
            serverElement.Attributes.Append(serverAttribute_address);

            XmlAttribute serverAttribute_enabled = xmlDoc.CreateAttribute("enabled");
            serverAttribute_enabled.Value = flsDetails._enabled ? "true" : "false";
            serverElement.Attributes.Append(serverAttribute_enabled);

            configElement.AppendChild(serverElement);

            xmlDoc.Save(GetFlsDataPath());
        }

        /// <summary>
        /// Checks an address with a separate, short-lived client instead of the shared one, sending
        /// command 0 and the address. Here reply 1 means success, unlike the license request, where
        /// 1 means failure. Any exception, for example from an empty client path, yields false.
        /// </summary>
        public bool TestFlsConnection(string address)
        {
            try
            {
                Log("TestFlsConnection. _flsClientPath: " + _flsClientPath + ", address: " + address);
                using (Process flsClient = new Process())
                {
                    flsClient.StartInfo.FileName = _flsClientPath;
                    flsClient.StartInfo.UseShellExecute = false;
                    flsClient.StartInfo.RedirectStandardInput = true;
                    flsClient.StartInfo.RedirectStandardOutput = true;
                    flsClient.StartInfo.CreateNoWindow = true;
                    flsClient.Start();

                    try
                    {
                        StreamWriter client_StandardInput = flsClient.StandardInput;
                        client_StandardInput.AutoFlush = true;
                        StreamReader client_StandardOutput = flsClient.StandardOutput;
                        client_StandardInput.WriteLine("0");
                        client_StandardInput.WriteLine(address);
                        String reply = client_StandardOutput.ReadLine();
                        return reply == "1";
                    }
                    finally
                    {
                        // Killed in finally, so the test client is ended whether the reply was
                        // read or an exception escaped.
                        flsClient.Kill();
                    }

                }
            }
            catch (Exception e)
            {
                Log($"Exception: {e}");
                return false;
            }
        }

        /// <summary>
        /// Builds an access list that grants the built-in Users group Modify rights, inherited by
        /// subfolders and files.
        /// </summary>
        static System.Security.AccessControl.DirectorySecurity CreateDirectorySecurityWritableForEveryone()
        {
            System.Security.AccessControl.DirectorySecurity directorySecurity = new System.Security.AccessControl.DirectorySecurity();
            directorySecurity.ModifyAccessRule(System.Security.AccessControl.AccessControlModification.Add,
                new System.Security.AccessControl.FileSystemAccessRule(
                    new System.Security.Principal.SecurityIdentifier(
                        System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null),
                        System.Security.AccessControl.FileSystemRights.Modify,
                        System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit,
                        System.Security.AccessControl.PropagationFlags.None,
                        System.Security.AccessControl.AccessControlType.Allow),
                out _);
            return directorySecurity;
        }
        /// <summary>
        /// The directory is created with that access list before the SDK is pointed at it.
        /// </summary>
        private void SetupWorkingDirectory()
        {
            string workingDirectory = GetProperty<string>("Settings", "WorkingDirectory");

            System.IO.Directory.CreateDirectory(workingDirectory, CreateDirectorySecurityWritableForEveryone());
            Api.DeleakerSDK_SetWorkingDirW(workingDirectory);
        }

        /// <summary>
        /// With logging on, the file name holds year, month, day and process id without zero
        /// padding; month 3 and process 4321 give the parts 3 and 4321, so each process writes its
        /// own file per day. The level setting is cast straight to the SDK's log level enum.
        /// </summary>
        private void SetupLog()
        {
            if (GetProperty<bool>("Settings", "EnableLog"))
            {
                string logDirectory = GetProperty<string>("Settings", "LogDirectory");
                System.IO.Directory.CreateDirectory(logDirectory);
                string logFileName = string.Format("log_{0}_{1}_{2}_{3}.txt", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, Process.GetCurrentProcess().Id);
                Api.DeleakerSDK_SetLogFileW(System.IO.Path.Combine(logDirectory, logFileName));
                Api.DeleakerSDK_EnableDebugLog(true);
                Api.DeleakerSDK_SetDebugLogLevel((Api.LogLevel)GetProperty<int>("Settings", "LogLevel"));
            }
            else
            {
                Api.DeleakerSDK_EnableDebugLog(false);
            }
        }

        /// <summary>
        /// An empty string is sent when the module list is turned off.
        /// </summary>
        private void SetMonitorableModuleNames()
        {
            if (GetProperty<bool>("Exceptions", "EnableMonitorableModules"))
                Api.DeleakerSDK_SetMonitorableModuleNamesW(Utils.GetConcatenatedStrings(GetProperty<string[]>("Exceptions", "MonitorableModules")));
            else
                Api.DeleakerSDK_SetMonitorableModuleNamesW("");
        }

        private void SetSymbolFileLocations()
        {
            Api.DeleakerSDK_SetSymbolFileLocations(GetProperty<string[]>("Symbols", "SymbolFileLocations"));
        }

        private void SetEnableMicrosoftSymbolServers()
        {
            Api.DeleakerSDK_EnableMicrosoftSymbolServers(GetProperty<bool>("Symbols", "EnableMicrosoftSymbolServers"));
        }

        private void SetEnableSymbolFileLocations()
        {
            Api.DeleakerSDK_EnableSymbolFileLocations(GetProperty<bool>("Symbols", "EnableSymbolFileLocations"));
        }

        /// <summary>
        /// A directory that cannot be created is only logged; the path is still handed to the SDK.
        /// </summary>
        private void SetSymbolsCacheDirectory()
        {
            string symbolsCacheDirectory = GetProperty<string>("Symbols", "SymbolsCacheDirectory");
            try
            {
                System.IO.Directory.CreateDirectory(symbolsCacheDirectory);
            }
            catch (Exception e)
            {
                Log($"Couldn't create symbols cache directory: {e}");
            }
            Api.DeleakerSDK_SetSymbolsCacheDirectoryW(symbolsCacheDirectory);
        }

        /// <summary>
        /// Writes through the SDK's own log, adding a CRLF line ending.
        /// </summary>
        public void Log(string text)
        {
            Api.DeleakerSDK_WriteLogW(text + "\r\n");
        }

        /// <summary>
        /// Applies a changed setting to the SDK where that can happen live, asks for a restart for
        /// WorkingDirectory and MaxStackDepth, then logs the change and forwards it to
        /// PropertyChanged.
        /// </summary>
        public virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Turning the log on needs confirmation: any answer but Yes, Cancel included, sets
            // EnableLog back to false and returns without logging or forwarding this change.
            // Turning it off, or confirming, re-runs SetupLog.
            if (e.PropertyName == "EnableLog")
            {
                if (GetProperty<bool>("Settings", "EnableLog"))
                {
                    if (DialogResult.Yes != MessageBox.Show("Are you sure you want to enable Deleaker debug log?\r\n\r\n" + "Enable the log only if Deleaker developers asked for them\r\n" +
                        "When logging enabled, Deleaker is working slower because it is collecting debug information", Resources.ProductName, MessageBoxButtons.YesNoCancel))
                    {
                        SetProperty("Settings", "EnableLog", false);
                        return;
                    }
                }
                SetupLog();
            }
            // EnableLog is handled above, outside this chain, so it also reaches the logging and
            // forwarding at the end.
            if (e.PropertyName == "LogDirectory")
                SetupLog();
            else
                if (e.PropertyName == "WorkingDirectory")
                MessageBox.Show("Please restart to apply new value of working directory", Resources.ProductName);
            else
            if (e.PropertyName == "EnableMonitorableModules" || e.PropertyName == "MonitorableModules")
                SetMonitorableModuleNames();
            else
            if (e.PropertyName == "EnableMicrosoftSymbolServers")
                SetEnableMicrosoftSymbolServers();
            else
            if (e.PropertyName == "SymbolFileLocations")
                SetSymbolFileLocations();
            else
            if (e.PropertyName == "EnableSymbolFileLocations")
                SetEnableSymbolFileLocations();
            else
            if (e.PropertyName == "SymbolsCacheDirectory")
                SetSymbolsCacheDirectory();
            else
            if (e.PropertyName == "MaxStackDepth")
                MessageBox.Show("Please restart the application to apply new value of maximum stack depth");
            else
            if (e.PropertyName == "Enabled")
                Api.DeleakerSDK_EnableOption((uint)DeEnumOption.OPT_MONITOR, GetProperty<bool>("Settings", "Enabled"));
            else
            if (e.PropertyName == "FastTrackHeapAllocations")
                Api.DeleakerSDK_EnableOption((uint)DeEnumOption.OPT_HEAP_ALLOCATIONS_FASTTRACK, GetProperty<bool>("Settings", "FastTrackHeapAllocations"));
            else
            if (e.PropertyName == "LeakTypesToMonitor")
                UpdateLeakTypesToMonitor();
            else
            if (e.PropertyName == "ProfilerMode")
                Api.DeleakerSDK_SetProfilerMode(GetProperty<DeEnumProfilerMode>("Settings", "ProfilerMode"));

            Log(string.Format("Property \"{0}\" has changed", e.PropertyName));

            if (PropertyChanged != null)
                PropertyChanged(sender, e);
        }

        /// <summary>
        /// With AllLeakTypes set, one call enables everything. Otherwise every known leak type is
        /// visited, and each of its object types is enabled or disabled by whether the type is in
        /// the chosen list, so types left out are turned off explicitly.
        /// </summary>
        void UpdateLeakTypesToMonitor()
        {
            LeakTypesToMonitor leakTypesToMonitor = GetProperty<LeakTypesToMonitor>("Settings", "LeakTypesToMonitor");
            if (leakTypesToMonitor.AllLeakTypes)
            {
                Api.DeleakerSDK_EnableAllAllocationTypes();
            }
            else
            {
                var appliedLeakTypes = new List<LeakType>();
                appliedLeakTypes.AddRange(leakTypesToMonitor.LeakTypes);

                foreach (LeakType leakType in LeakTypeExtensions.GetAllLeakTypes())
                {
                    bool enable = appliedLeakTypes.Contains(leakType);
                    foreach (DeEnumObjectType objectType in LeakTypeExtensions.ToObjectTypes(leakType))
                    {
                        Api.DeleakerSDK_EnableAllocationType(objectType, enable);
                    }
                }
            }
        }

        /// <summary>
        /// Raises OnMakeSnapshot and returns the Id of e.SnapshotData as it stands after the
        /// handlers have run.
        /// </summary>
        public long MakeSnapshot(string Name, int pid, int tid)
        {
            MakeSnapshotEventArgs e = new MakeSnapshotEventArgs(Name, pid, tid);

            if (OnMakeSnapshot != null)
                OnMakeSnapshot(this, e);

            return e.SnapshotData.Id;
        }

        /// <summary>
        /// Turns the SDK notification into a StartedProcessDebugging event carrying the process id
        /// and name.
        /// </summary>
        public void OnStartedProcessDebugging(uint pid, string name)
        {
            OnStartedProcessDebuggingEventArgs e = new OnStartedProcessDebuggingEventArgs(pid, name);

            if (StartedProcessDebugging != null)
                StartedProcessDebugging(this, e);
        }

        /// <summary>
        /// Turns the SDK notification into a StoppedProcessDebugging event carrying the process id.
        /// </summary>
        public void OnStoppedProcessDebugging(uint pid)
        {
            OnStoppedProcessDebuggingEventArgs e = new OnStoppedProcessDebuggingEventArgs(pid);

            if (StoppedProcessDebugging != null)
                StoppedProcessDebugging(this, e);
        }
        /// <summary>
        /// Raises SnapshotDatabaseCleared with empty event data.
        /// </summary>
        public void OnSnapshotDatabaseCleared()
        {
            if (SnapshotDatabaseCleared != null)
                SnapshotDatabaseCleared(this, new OnSnapshotDatabaseClearedEventArgs());
        }
    }
}
