// Stand-in for the Deleaker engine's debugger: it runs the program and, as it cannot hook a Linux
// process, reads the allocations the program reports in the DELEAKER_EVENTS file (see README).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace DeleakerSDK
{
    internal static class Engine
    {
        internal class Frame
        {
            public string Text, Module, Function, File;
            public int Line;
        }

        internal class Allocation
        {
            public DeEnumObjectType Type;
            public ulong Value;
            public long Size; // -1 when the program did not report it
            public Frame[] Frames;
            public int Caller; // index into Frames, -1 if there is none
            public long Time;
            public long SequenceId; // the running number of its alloc line, from 1
        }

        internal class ClrObject
        {
            public string Class;
            public long Size;
            public string[] Stack;
        }

        class Connection : IDeDebuggerConnection
        {
        }

        internal static IDeCallback Callback;
        internal static bool Monitor = true;
        internal static int MaxStackDepth = Api.DefaultMaxStackDepth;
        internal static readonly HashSet<DeEnumObjectType> DisabledTypes = new HashSet<DeEnumObjectType>();
        // Until a host sets its own lists, the engine's defaults apply.
        internal static string[] IntermediateModules = Api.DefaultIntermediateModules;
        internal static string[] IntermediateFunctions = Api.DefaultIntermediateFunctions;
        internal static string[] MonitorableModules = new string[0];

        // The state of the last program run; it is kept after the program exits.
        internal static readonly object Lock = new object();
        internal static readonly List<Allocation> Live = new List<Allocation>();
        internal static readonly List<ClrObject> ClrObjects = new List<ClrObject>();
        internal static readonly List<string> Modules = new List<string>();
        internal static string ProcessPath;
        internal static int Pid;
        static string _eventsPath;
        static long _eventsRead;
        static long _sequenceId;

        static readonly int[] FatalSignals = { 4, 6, 7, 8, 11 }; // SIGILL, SIGABRT, SIGBUS, SIGFPE, SIGSEGV

        internal static IDeDebuggerConnection Start(string exePath, string args, string workingDir, IDeDebuggerConnectionEventListener listener)
        {
            new Thread(() => Run(exePath, args, workingDir, listener)) { IsBackground = true }.Start();
            return new Connection();
        }

        static void Run(string exePath, string args, string workingDir, IDeDebuggerConnectionEventListener listener)
        {
            var info = new ProcessStartInfo(exePath, args) { UseShellExecute = false, WorkingDirectory = workingDir ?? "" };
            lock (Lock)
            {
                Live.Clear();
                ClrObjects.Clear();
                Modules.Clear();
                ProcessPath = exePath;
                Pid = 0;
                _eventsPath = Path.Combine(Path.GetTempPath(), "deleaker_events_" + Guid.NewGuid().ToString("N") + ".txt");
                _eventsRead = 0;
                _sequenceId = 0;
                info.EnvironmentVariables["DELEAKER_EVENTS"] = _eventsPath;
            }

            Process process;
            try
            {
                process = Process.Start(info);
            }
            catch (Exception e)
            {
                int error = (e as Win32Exception)?.NativeErrorCode ?? 0;
                Log(listener, DeEnumLogLevel.LL_ERROR, error, String.Format("Couldn't start {0}: {1}", exePath, e.Message));
                listener.OnCreateProcess(false, (uint)error, 0);
                return;
            }

            uint pid = (uint)process.Id;
            lock (Lock)
                Pid = process.Id;
            listener.OnCreateProcess(true, 0, pid);
            Log(listener, DeEnumLogLevel.LL_INFO, 0, String.Format("Started process {0}: {1} {2}", pid, exePath, args));
            Log(listener, DeEnumLogLevel.LL_INFO, 0, "Allocations are read from " + _eventsPath);
            Callback?.OnStartedProcessDebugging(pid, Path.GetFileName(exePath));

            // The lines are read as they come, so each allocation is stamped near its time.
            while (!process.WaitForExit(100))
                Pump();
            int exitCode = process.ExitCode;
            lock (Lock)
            {
                Pump();
                File.Delete(_eventsPath);
                _eventsPath = null;
                Log(listener, DeEnumLogLevel.LL_INFO, 0, String.Format("Process {0} exited with code {1}; {2} allocations are live", pid, exitCode, Live.Count));
            }

            // Mono reports a death by signal as 128 + signal.
            int signal = exitCode - 128;
            if (FatalSignals.Contains(signal))
            {
                bool saveDump = false;
                string dumpPath = null;
                // This stub passes the signal number as the exception code, 0 as the exception
                // address and false for a 32-bit process, whatever the program did; a Windows
                // debugger reports the exception's own code and address.
                listener.OnUnhandledException(pid, (uint)signal, 0, false, ref saveDump, ref dumpPath);
                if (saveDump && dumpPath != null)
                {
                    // The dump here is only a short text note of the pid, the signal and the time,
                    // not a memory dump of the process.
                    File.WriteAllText(dumpPath, String.Format("pid {0}\nsignal {1}\ntime {2:o}\n", pid, signal, DateTime.UtcNow));
                    Log(listener, DeEnumLogLevel.LL_WARNING, 0, String.Format("Unhandled exception (signal {0}); dump saved to {1}", signal, dumpPath));
                }
            }

            Callback?.OnStoppedProcessDebugging(pid);
            listener.OnStopDebugging(signal > 0, (uint)exitCode);
        }

        static void Log(IDeDebuggerConnectionEventListener listener, DeEnumLogLevel level, int error, string message)
        {
            Api.DeleakerSDK_WriteLogW(message + "\r\n");
            listener.OnLog(level, error, message);
        }

        /// <summary>
        /// Applies the complete lines that the program has appended since the last call.
        /// </summary>
        internal static void Pump()
        {
            lock (Lock)
            {
                if (_eventsPath == null || !File.Exists(_eventsPath))
                    return;
                byte[] bytes;
                using (var stream = new FileStream(_eventsPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    stream.Position = _eventsRead;
                    bytes = new byte[stream.Length - _eventsRead];
                    stream.Read(bytes, 0, bytes.Length);
                }
                int end = Array.LastIndexOf(bytes, (byte)'\n') + 1;
                _eventsRead += end;
                foreach (var line in Encoding.UTF8.GetString(bytes, 0, end).Split('\n'))
                {
                    try
                    {
                        Apply(line.TrimEnd('\r').Split('\t'));
                    }
                    catch (FormatException)
                    {
                        Api.DeleakerSDK_WriteLogW("Malformed event line: " + line + "\r\n");
                    }
                }
            }
        }

        static void Apply(string[] f)
        {
            if (!Monitor)
                return;
            if (f[0] == "alloc" && f.Length >= 4)
            {
                long sequenceId = ++_sequenceId;
                DeEnumObjectType type;
                if (!Enum.TryParse(f[1], out type) || DisabledTypes.Contains(type))
                    return;
                var frames = f.Skip(4).Take(MaxStackDepth).Select(ParseFrame).ToArray();
                int caller = Array.FindIndex(frames, x => !IntermediateModules.Contains(ModuleName(x.Module), StringComparer.OrdinalIgnoreCase) && !IntermediateFunctions.Contains(x.Function));
                if (caller < 0 && frames.Length > 0)
                    caller = 0;
                if (MonitorableModules.Length > 0 && (caller < 0 || !MonitorableModules.Contains(ModuleName(frames[caller].Module), StringComparer.OrdinalIgnoreCase)))
                    return;
                Live.Add(new Allocation
                {
                    Type = type,
                    Value = Convert.ToUInt64(f[2], 16),
                    Size = f[3] == "-" ? -1 : long.Parse(f[3]),
                    Frames = frames,
                    Caller = caller,
                    Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    SequenceId = sequenceId,
                });
                Modules.AddRange(frames.Select(x => x.Module).Where(x => x != "" && !Modules.Contains(x)).Distinct());
            }
            else if (f[0] == "free" && f.Length >= 2)
            {
                ulong value = Convert.ToUInt64(f[1], 16);
                int i = Live.FindIndex(x => x.Value == value);
                if (i >= 0)
                    Live.RemoveAt(i);
            }
            else if (f[0] == "clr" && f.Length >= 3)
            {
                ClrObjects.Add(new ClrObject { Class = f[1], Size = long.Parse(f[2]), Stack = f.Skip(3).ToArray() });
            }
        }

        static Frame ParseFrame(string text)
        {
            var p = text.Split('|');
            if (p.Length != 4)
                throw new FormatException();
            return new Frame { Text = text, Module = p[0], Function = p[1], File = p[2], Line = int.Parse(p[3]) };
        }

        internal static string ModuleName(string modulePath)
        {
            return modulePath.Substring(modulePath.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        }
    }
}
