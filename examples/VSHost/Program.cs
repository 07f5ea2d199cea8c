using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DeleakerSDK;
using EnvDTE;
using LanriTo;
using LanriTo.Automation;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Threading;
using Velnofen.DeleakerVSPackage;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace VSHost
{
    /// <summary>
    /// Plays Visual Studio for DeleakerVSPackage: serves the few shell services the package and the
    /// MPF ask for, loads the package through SetSite, gives it the DTE, and then runs one
    /// scenario on this thread. Without a scenario it runs each in a process of its own.
    /// </summary>
    class Program : IServiceProvider, IDeDebuggerConnectionEventListener
    {
        /// <summary>
        /// Each name is both a first argument and a case below. A name with no case makes its
        /// process print this list and return 2, which RunSelf counts as a failure.
        /// </summary>
        static readonly string[] Scenarios = { "commands", "options", "window", "debug", "close", "source", "automation", "theme" };
        /// <summary>
        /// QueryStatus and Exec address every command id in this set.
        /// </summary>
        static Guid CmdSet = new Guid("f3d3e781-66fb-434b-9cdc-d699581765d7");

        readonly Dictionary<Guid, object> _services = new Dictionary<Guid, object>();
        readonly Dictionary<string, object> _globals = new Dictionary<string, object>();
        readonly ManualResetEvent _programExited = new ManualResetEvent(false);
        /// <summary>
        /// The process id keeps the folder apart from other host processes. Each scenario process
        /// deletes its own folder when it returns 0.
        /// </summary>
        readonly string _workDir = Path.Combine(Path.GetTempPath(), "DeleakerVSHost-" + System.Diagnostics.Process.GetCurrentProcess().Id);
        DeleakerVSPackage _package;
        IVsShellPropertyEvents _shellEvents;
        _dispDebuggerEvents_OnEnterRunModeEventHandler _enterRunMode;
        _dispDebuggerEvents_OnEnterDesignModeEventHandler _enterDesignMode;
        Form _toolWindow;
        /// <summary>
        /// Answered by get_Version; Window changes it between calls.
        /// </summary>
        string _dteVersion = "17.0";
        /// <summary>
        /// A 0x00BBGGRR colour, here red 0x99, green 0x66, blue 0x33. GetVSSysColorEx gives it for
        /// every colour id, and Theme changes it.
        /// </summary>
        uint _shellColour = 0x00336699;

        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length == 0)
                return Scenarios.Sum(s => RunSelf(s));
            // Checked before Load, so the debugged program builds no host.
            if (args[0] == "leak")
                return Leak();
            Program host = new Program();
            host.Load();
            // Whatever follows the scenario name is the program to debug and its arguments. When
            // nothing follows, RunUnderEngine runs Leak.
            string[] program = args.Skip(1).ToArray();
            switch (args[0])
            {
                case "commands": host.Commands(); break;
                case "options": host.Options(); break;
                case "window": host.Window(); break;
                case "debug": host.Debug(program); break;
                case "close": host.Close(program); break;
                case "source": host.Source(); break;
                case "automation": host.Automation(); break;
                case "theme": host.Theme(); break;
                // Returns before the cleanup below.
                default: Console.WriteLine("scenarios: " + string.Join(", ", Scenarios)); return 2;
            }
            // Visual Studio closes its tool windows when it exits.
            if (host._toolWindow != null)
                host._toolWindow.Dispose();
            // Recursive, so leak.c and anything else written in the folder go with it.
            Directory.Delete(host._workDir, true);
            return 0;
        }

        static int RunSelf(string scenario)
        {
            Console.WriteLine("== " + scenario);
            // Without the shell, the child shares this console, so the scenario outputs come one
            // after another under their headers.
            System.Diagnostics.Process child = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(typeof(Program).Assembly.Location, scenario) { UseShellExecute = false });
            child.WaitForExit();
            // Any nonzero exit, including one from an unhandled exception, counts as one failure.
            return child.ExitCode == 0 ? 0 : 1;
        }

        /// <summary>
        /// The program debugged in the debug scenarios: it reports two leaks and frees nothing.
        /// </summary>
        static int Leak()
        {
            string me = typeof(Program).Assembly.Location;
            // Each record is one line with tab-separated fields, the last a frame joined by '|'.
            // If DELEAKER_EVENTS is unset, the path is null and AppendAllText throws.
            File.AppendAllText(Environment.GetEnvironmentVariable("DELEAKER_EVENTS"),
                "alloc\tOBJECT_TYPE_MEMORY\t0x10\t64\t" + me + "|MakeBuffer|leak.c|12\n" +
                "alloc\tOBJECT_TYPE_HANDLE\t0x20\t-\t" + me + "|OpenLog|leak.c|20\n");
            return 0;
        }

        #region Visual Studio's part

        void Add<T>(object service)
        {
            // QueryService receives the service type's GUID as guidService. A second Add for the
            // same type replaces the first.
            _services[typeof(T).GUID] = service;
        }

        int IServiceProvider.QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            object service;
            _services.TryGetValue(guidService, out service);
            // GetIUnknownForObject adds a reference for the caller to release. An unknown service
            // gives E_NOINTERFACE with a null pointer.
            ppvObject = service == null ? IntPtr.Zero : Marshal.GetIUnknownForObject(service);
            return service == null ? VSConstants.E_NOINTERFACE : VSConstants.S_OK;
        }

        /// <summary>
        /// The shell's services first, then the package through SetSite, then the DTE, announced as
        /// Visual Studio does when it leaves its zombie state. Settings changes would ask the user,
        /// so silent mode goes on first, and the engine works in a folder of its own.
        /// </summary>
        void Load()
        {
            // This host is Visual Studio, which owns the context the MPF takes.
#pragma warning disable VSSDK005
            JoinableTaskContext context = new JoinableTaskContext();
#pragma warning restore VSSDK005
            Add<SVsActivityLog>(StandIn.Make<IVsActivityLog>(new Members()));
            // The MPF takes its JoinableTaskContext from GetAsyncTaskContext of
            // IVsTaskSchedulerService2, so the object must cast to that interface too.
            Add<SVsTaskSchedulerService>(StandIn.Make<IVsTaskSchedulerService>(new Members { ["GetAsyncTaskContext"] = a => context }, typeof(IVsTaskSchedulerService2)));
            Add<SAsyncServiceProvider>(StandIn.Make<Microsoft.VisualStudio.Shell.IAsyncServiceProvider>(new Members(), typeof(Microsoft.VisualStudio.Shell.Interop.COMAsyncServiceProvider.IAsyncServiceProvider)));
            // a[1] is the out cookie. The sink is kept so that Load can announce the end of the
            // zombie state through it.
            Add<SVsShell>(StandIn.Make<IVsShell>(new Members { ["AdviseShellPropertyChanges"] = a => { _shellEvents = (IVsShellPropertyEvents)a[0]; a[1] = 1u; return 0; } }));
            Add<SVsUIShell>(StandIn.Make<IVsUIShell>(new Members
            {
                ["CreateToolWindow"] = a => { a[9] = CreateFrame((ToolWindowPane)a[2]); return 0; },
                ["PostExecCommand"] = a => { Console.WriteLine("Tools > Options opened at " + new[] { typeof(SettingsPage), typeof(ExceptionsPage), typeof(SymbolsPage) }.First(t => t.GUID == new Guid((string)a[3])).Name); return 0; },
                ["GetVSSysColorEx"] = a => { a[1] = _shellColour; return 0; }
            }, typeof(IVsUIShell2)));

            _package = new DeleakerVSPackage();
            ((IVsPackage)_package).SetSite(this);
            _package.SetProperty("Settings", "SilentMode", true);
            // A folder left by an earlier process with the same id is removed. CreateDte makes it
            // again.
            if (Directory.Exists(_workDir))
                Directory.Delete(_workDir, true);
            _package.SetProperty("Settings", "WorkingDirectory", _workDir);

            // Added only after SetSite, so the DTE can be found only once it is announced on the
            // next line.
            Add<DTE>(CreateDte());
            // Uses the sink saved by AdviseShellPropertyChanges. If the package never advised,
            // _shellEvents is null and this throws.
            _shellEvents.OnShellPropertyChange((int)__VSSPROPID.VSSPROPID_Zombie, false);
            Console.WriteLine("package loaded through SetSite; DTE given: " + DeleakerVSPackage.Initialized);
        }

        /// <summary>
        /// The frame shows the pane's window in a form with the caption the package gave it.
        /// </summary>
        IVsWindowFrame CreateFrame(ToolWindowPane pane)
        {
            Dictionary<int, object> properties = new Dictionary<int, object>();
            return StandIn.Make<IVsWindowFrame>(new Members
            {
                ["SetProperty"] = a => { properties[(int)a[0]] = a[1]; return 0; },
                ["Show"] = a =>
                {
                    // One form serves every Show, and the pane's window is added only once. Later
                    // Shows only refresh the caption.
                    if (_toolWindow == null)
                    {
                        _toolWindow = new Form() { Size = new Size(800, 500) };
                        _toolWindow.Controls.Add((Control)pane.Window);
                    }
                    _toolWindow.Text = (string)properties[(int)__VSFPROPID.VSFPROPID_Caption];
                    _toolWindow.Show();
                    return 0;
                }
            }, typeof(IVsWindowFrame2));
        }

        DTE CreateDte()
        {
            // Load deleted the folder just before, so it is created again here.
            Directory.CreateDirectory(_workDir);
            string source = Path.Combine(_workDir, "leak.c");
            File.WriteAllText(source, "int main() { return 0; }\n");
            // The item has no sub-items, so a walk of the project tree stops there.
            ProjectItems noItems = StandIn.Make<ProjectItems>(new Members { ["GetEnumerator"] = a => new object[0].GetEnumerator() });
            // Only index 1 is answered; any other index throws ArgumentException.
            ProjectItem item = StandIn.Make<ProjectItem>(new Members { ["get_FileCount"] = a => (short)1, ["get_FileNames"] = a => (short)a[0] == 1 ? source : throw new ArgumentException("index"), ["get_ProjectItems"] = a => noItems });
            ProjectItems items = StandIn.Make<ProjectItems>(new Members { ["GetEnumerator"] = a => new[] { item }.GetEnumerator() });
            Project project = StandIn.Make<Project>(new Members { ["get_ProjectItems"] = a => items });
            Projects projects = StandIn.Make<Projects>(new Members { ["GetEnumerator"] = a => new[] { project }.GetEnumerator() });
            Solution solution = StandIn.Make<Solution>(new Members { ["get_Projects"] = a => projects });

            DebuggerEvents debuggerEvents = StandIn.Make<DebuggerEvents>(new Members
            {
                ["add_OnEnterRunMode"] = a => _enterRunMode += (_dispDebuggerEvents_OnEnterRunModeEventHandler)a[0],
                ["add_OnEnterDesignMode"] = a => _enterDesignMode += (_dispDebuggerEvents_OnEnterDesignModeEventHandler)a[0]
            });
            Events events = StandIn.Make<Events>(new Members { ["get_DebuggerEvents"] = a => debuggerEvents });
            // Always design mode, so OnDTEAvailable never sees a session that is already running.
            Debugger debugger = StandIn.Make<Debugger>(new Members { ["get_CurrentMode"] = a => dbgDebugMode.dbgDesignMode });
            // This is the setter behind Globals[name] = value. Automation reads the stored value
            // back.
            Globals globals = StandIn.Make<Globals>(new Members { ["set_VariableValue"] = a => _globals[(string)a[0]] = a[1] });

            // Captured so that GotoLine can report the file that OpenFile was given last.
            string openedFile = null;
            TextSelection selection = StandIn.Make<TextSelection>(new Members { ["GotoLine"] = a => { Console.WriteLine("DTE opened " + openedFile + " at line " + a[0]); return null; } });
            Document document = StandIn.Make<Document>(new Members { ["get_Selection"] = a => selection });
            EnvDTE.Window window = StandIn.Make<EnvDTE.Window>(new Members { ["get_Document"] = a => document });
            ItemOperations itemOperations = StandIn.Make<ItemOperations>(new Members { ["OpenFile"] = a => { openedFile = (string)a[0]; return window; } });

            return StandIn.Make<DTE>(new Members
            {
                ["get_Version"] = a => _dteVersion,
                ["get_Solution"] = a => solution,
                ["get_Events"] = a => events,
                ["get_Debugger"] = a => debugger,
                ["get_Globals"] = a => globals,
                ["get_ItemOperations"] = a => itemOperations
            });
        }

        uint QueryStatus(uint id)
        {
            // The package fills in cmdf. A command it does not handle leaves 0, so it counts as
            // neither supported nor invisible.
            OLECMD[] command = { new OLECMD { cmdID = id } };
            ((IOleCommandTarget)_package).QueryStatus(ref CmdSet, 1, command, IntPtr.Zero);
            return command[0].cmdf;
        }

        void Exec(uint id)
        {
            // A failing HRESULT becomes an exception, and the scenario process then exits nonzero.
            ErrorHandler.ThrowOnFailure(((IOleCommandTarget)_package).Exec(ref CmdSet, id, 0, IntPtr.Zero, IntPtr.Zero));
        }

        /// <summary>
        /// Enters run mode for a launch and runs the program under the engine to its end, as
        /// Visual Studio's debugger would.
        /// </summary>
        void RunUnderEngine(string[] program)
        {
            // Run mode is entered before the process starts, as the debugger does on a launch.
            _enterRunMode(dbgEventReason.dbgEventReasonLaunchProgram);
            if (program.Length == 0)
                program = new[] { typeof(Program).Assembly.Location, "leak" };
            IDeDebuggerConnection connection;
            // Unlike AxHost, the arguments are joined by spaces without quotes, e.g. {"x.exe", "a
            // b"} passes a b as two arguments.
            Api.DeleakerSDK_CreateProcessForDebuggingW(program[0], string.Join(" ", program.Skip(1)), _workDir, IntPtr.Zero, this, out connection);
            // Pumping messages every 50 ms lets work marshalled to this thread run while waiting.
            // The wait ends only when OnStopDebugging or a failed OnCreateProcess sets the event.
            while (!_programExited.WaitOne(50))
                Application.DoEvents();
            Console.WriteLine("program ended");
        }

        #endregion

        #region Scenarios

        void Commands()
        {
            // Prints only the ids the package reports as supported.
            Console.WriteLine("commands added: " + string.Join(" ", new uint[] { 257, 259, 260, 261, 262, 263 }.Where(id => (QueryStatus(id) & (uint)OLECMDF.OLECMDF_SUPPORTED) != 0)));
            Action show = () => Console.WriteLine("Enabled " + _package.GetProperty<bool>("Settings", "Enabled") + ": Enable " + Visibility(262) + ", Disable " + Visibility(263));
            show();
            // Disable first, then Enable, so both visibility states are printed.
            Exec(263);
            show();
            Exec(262);
            show();
            Exec(259);
        }

        string Visibility(uint id)
        {
            return (QueryStatus(id) & (uint)OLECMDF.OLECMDF_INVISIBLE) != 0 ? "hidden" : "visible";
        }

        void Options()
        {
            foreach (Tuple<string, string, object> option in new[] {
                Tuple.Create("Settings", "CollectLeaksOnProcessTermination", (object)false),
                Tuple.Create("Exceptions", "ExcludedModules", (object)new[] { "libc.so.6" }),
                Tuple.Create("Symbols", "EnableMicrosoftSymbolServers", (object)true) })
            {
                object before = _package.GetProperty<object>(option.Item1, option.Item2);
                _package.SetProperty(option.Item1, option.Item2, option.Item3);
                Console.WriteLine(option.Item1 + "." + option.Item2 + ": " + Text(before) + " -> " + Text(_package.GetProperty<object>(option.Item1, option.Item2)));
            }
            // Both calls are expected to throw ArgumentException. Any other exception ends the
            // scenario, and a call that does not throw prints nothing.
            foreach (Action refused in new Action[] {
                () => _package.GetProperty<object>("Colours", "Enabled"),
                () => _package.SetProperty("Settings", "Colour", 1) })
            {
                try
                {
                    refused();
                }
                catch (ArgumentException e)
                {
                    // ArgumentException puts the parameter name on a second line of Message, so
                    // only the first line is kept.
                    Console.WriteLine("refused: " + e.Message.Split('\n')[0]);
                }
            }
        }

        static string Text(object value)
        {
            string[] values = value as string[];
            // E.g. new[] { "libc.so.6" } gives "[libc.so.6]". A null value throws
            // NullReferenceException.
            return values != null ? "[" + string.Join(", ", values) + "]" : value.ToString();
        }

        void Window()
        {
            // This command must reach the frame's Show, or _toolWindow is still null on the next
            // line.
            Exec(257);
            Console.WriteLine("tool window \"" + _toolWindow.Text + "\" shown: " + _toolWindow.Visible + ", holds DeleakerControl: " + (ShownControl() != null));
            foreach (string version in new[] { "17.0", "9.0" })
            {
                // get_Version answers this field, so each pass asks for the provider under another
                // version.
                _dteVersion = version;
                IThemeProvider theme = _package.DeleakerControlHost.GetThemeProvider();
                Console.WriteLine("DTE " + version + ": " + theme.GetType().Name + ", list back colour " + ColorTranslator.ToHtml(theme.GetListViewBackColor()));
            }
        }

        DeleakerControl ShownControl()
        {
            return All(_toolWindow).OfType<DeleakerControl>().FirstOrDefault();
        }

        static IEnumerable<Control> All(Control control)
        {
            // Depth-first, each parent before its children. The control passed in is not included.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>
        /// What the tool window shows of the snapshots: the list and the leak rows of the picked one.
        /// </summary>
        void ShowSnapshots()
        {
            DeleakerControl control = ShownControl();
            // First throws InvalidOperationException when the control holds no ToolStripComboBox.
            ToolStripComboBox snapshots = control.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripComboBox>()).First();
            ListView leaks = (ListView)control.Controls.Find("listViewAllocations", true)[0];
            Console.WriteLine("snapshots in the tool window: " + snapshots.Items.Count + ", shown: \"" + snapshots.Text + "\" with " + leaks.Items.Count + " leaks");
        }

        void Debug(string[] program)
        {
            RunUnderEngine(program);
            // Design mode is entered after the program has ended, as happens when it exits by
            // itself.
            _enterDesignMode(dbgEventReason.dbgEventReasonEndProgram);
            ShowSnapshots();
        }

        void Close(string[] program)
        {
            int canClose;
            RunUnderEngine(program);
            ((IVsPackage)_package).QueryClose(out canClose);
            Console.WriteLine("QueryClose, then stop debugging");
            _enterDesignMode(dbgEventReason.dbgEventReasonStopDebugging);
            ShowSnapshots();
            Console.WriteLine("stop debugging again");
            // A second stop with no new run in between.
            _enterDesignMode(dbgEventReason.dbgEventReasonStopDebugging);
            ShowSnapshots();
        }

        void Source()
        {
            List<string> files = _package.DeleakerControlHost.GetUserSourceFiles();
            Console.WriteLine("source files through VSUtils: " + string.Join(", ", files));
            // files[0] is the leak.c written by CreateDte, and the call throws if the list is
            // empty.
            _package.DeleakerControlHost.ShowSourceCode(files[0], 12);
        }

        void Automation()
        {
            // OnDTEAvailable stores the wrapper through set_VariableValue. If it never ran, this
            // throws KeyNotFoundException.
            IInternalDeleakerControl control = ((IDeleakerControlHost)_globals[DeleakerVSPackage._dteDeleakerControlHostGlobalName]).GetControl();
            Console.WriteLine("automation wrapper in DTE global \"" + DeleakerVSPackage._dteDeleakerControlHostGlobalName + "\" returns the tool window's control: " + ReferenceEquals(control, ShownControl()));
        }

        /// <summary>
        /// Visual Studio's theme switch: the shell answers other colours, and Windows broadcasts
        /// the system colour change to the top-level windows, which this host does on Mono by
        /// raising it on each open form.
        /// </summary>
        void Theme()
        {
            Exec(257);
            ListView leaks = (ListView)ShownControl().Controls.Find("listViewAllocations", true)[0];
            Console.WriteLine("list back colour in the tool window: " + ColorTranslator.ToHtml(leaks.BackColor));
            // From here on, GetVSSysColorEx answers the new colour for every id.
            _shellColour = 0x00202020;
            // OnSystemColorsChanged is protected, so it is reached by reflection. Invoking it on a
            // form calls the form's override.
            System.Reflection.MethodInfo raise = typeof(Control).GetMethod("OnSystemColorsChanged", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // Collected once, so the count printed below matches the forms that were raised on.
            Form[] forms = TopLevelForms().ToArray();
            foreach (Form form in forms)
                raise.Invoke(form, new object[] { EventArgs.Empty });
            Console.WriteLine("theme switched, system colour change raised on " + forms.Length + " top-level forms (" + string.Join(", ", forms.Select(f => f.GetType().Name).Distinct()) + "); list back colour: " + ColorTranslator.ToHtml(leaks.BackColor));
        }

        /// <summary>
        /// The windows Windows broadcasts to: every top-level form with a handle, shown or hidden.
        /// Mono's Application.OpenForms holds only forms that were shown, so its table of native
        /// windows gives the hidden ones too.
        /// </summary>
        static IEnumerable<Form> TopLevelForms()
        {
            // This type exists only in Mono's Windows Forms. Elsewhere it is null and only
            // OpenForms counts.
            Type hwnd = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd");
            IEnumerable<object> handles = hwnd == null ? new object[0] : ((System.Collections.Hashtable)hwnd.GetField("windows", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Keys.Cast<object>();
            return Application.OpenForms.Cast<Form>()
                .Concat(handles.Select(h => Control.FromHandle((IntPtr)h) as Form))
                .Where(f => f != null && f.TopLevel).Distinct();
        }

        #endregion

        #region IDeDebuggerConnectionEventListener

        void IDeDebuggerConnectionEventListener.OnConnectionLost()
        {
        }

        void IDeDebuggerConnectionEventListener.OnCreateProcess(bool bStarted, uint dwLastError, uint pid)
        {
            Console.WriteLine(bStarted ? "program started under the engine" : "program not started: " + dwLastError);
            // Without this, RunUnderEngine would wait forever for a program that never started.
            if (!bStarted)
                _programExited.Set();
        }

        void IDeDebuggerConnectionEventListener.OnLog(DeEnumLogLevel logLevel, int errorHr, string szMessage)
        {
        }

        void IDeDebuggerConnectionEventListener.OnStopDebugging(bool bTerminated, uint exitCode)
        {
            // Set for every end, whether the program was terminated or exited.
            _programExited.Set();
        }

        void IDeDebuggerConnectionEventListener.OnUnhandledException(uint pid, uint ExceptionCode, ulong ExceptionAddress, bool Is32BitProcess, ref bool pbSaveDump, ref string pbstrDumpPath)
        {
        }

        #endregion
    }
}
