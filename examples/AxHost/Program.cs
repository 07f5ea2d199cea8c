using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DeleakerSDK;
using LanriTo.UI.Ax;

namespace AxHost
{
    /// <summary>
    /// Does an IDE's part for DeleakerAxControl: shows it, runs the program named on the command
    /// line under the engine as a debugger would, and takes a snapshot when that program ends.
    /// What the control and the engine tell the IDE is written to the console. The IDE has a dark
    /// theme, and answers for the options in HostProperties itself.
    /// </summary>
    public class HostForm : Form, IDeleakerAxControlHost, IDeleakerAxControlHost2, IDeleakerAxControlHost3, IDeleakerAxControlHostTheme, IDeDebuggerConnectionEventListener
    {
        public readonly DeleakerAxControl AxControl = new DeleakerAxControl();
        public readonly Dictionary<string, object> HostProperties = new Dictionary<string, object>();

        public HostForm()
        {
            Text = "AxHost";
            ClientSize = new Size(900, 600);
            AxControl.Dock = DockStyle.Fill;
            Controls.Add(AxControl);
            AxControl.Init(this);
        }

        /// <summary>
        /// The arguments are passed to the engine quoted, as one string.
        /// </summary>
        public void Run(string program, params string[] arguments)
        {
            IDeDebuggerConnection connection;
            Api.DeleakerSDK_CreateProcessForDebuggingW(program, string.Join(" ", arguments.Select(a => "\"" + a + "\"")), null, IntPtr.Zero, this, out connection);
        }

        public void OnPropertyChanged(string name)
        {
            Console.WriteLine("Property changed: " + name);
        }

        public void ShowWindow()
        {
            Show();
            Activate();
        }

        public void ShowSourceCode(string path, int line)
        {
            Console.WriteLine("Show source code: {0}({1})", path, line);
        }

        public void OnDebuggingStarted()
        {
            Console.WriteLine("Debugging started");
        }

        public void OnDebuggingStopped()
        {
            Console.WriteLine("Debugging stopped");
        }

        public IDeleakerAxControlHostTheme GetTheme()
        {
            return this;
        }

        /// <summary>
        /// HostProperties keys are "page/name"; 1 leaves the option to the control.
        /// </summary>
        public int GetProperty(string page, string name, out object value)
        {
            return HostProperties.TryGetValue(page + "/" + name, out value) ? 0 : 1;
        }

        /// <summary>
        /// Text, links and borders are light on dark backgrounds.
        /// </summary>
        public int GetColor(DeleakerAxControlHostThemeColor color)
        {
            string name = color.ToString();
            bool foreground = name.EndsWith("TEXT") || name.EndsWith("FOREGROUND") || name.EndsWith("BORDER") || name == "LINK";
            return ColorTranslator.ToOle(foreground ? Color.FromArgb(241, 241, 241) : Color.FromArgb(45, 45, 48));
        }

        public void OnConnectionLost()
        {
            Console.WriteLine("Connection lost");
        }

        public void OnCreateProcess(bool bStarted, uint dwLastError, uint pid)
        {
            Console.WriteLine(bStarted ? "Process started: " + pid : "Process not started: error " + dwLastError);
        }

        public void OnLog(DeEnumLogLevel logLevel, int errorHr, string szMessage)
        {
            Console.WriteLine("{0}: {1}", logLevel, szMessage);
        }

        /// <summary>
        /// Comes on the engine's thread; the snapshot is taken on the form's.
        /// </summary>
        public void OnStopDebugging(bool bTerminated, uint exitCode)
        {
            Console.WriteLine("Process exited: " + exitCode);
            BeginInvoke(new Action(AxControl.StartTakingSnapshot));
        }

        public void OnUnhandledException(uint pid, uint ExceptionCode, ulong ExceptionAddress, bool Is32BitProcess, ref bool pbSaveDump, ref string pbstrDumpPath)
        {
            Console.WriteLine("Unhandled exception in {0}: {1}", pid, ExceptionCode);
        }

        [STAThread]
        static void Main(string[] args)
        {
            HostForm form = new HostForm();
            if (args.Length > 0)
                form.Shown += (sender, e) => form.Run(args[0], args.Skip(1).ToArray());
            Application.Run(form);
        }
    }
}
