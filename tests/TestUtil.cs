using System;
using System.Diagnostics;
using System.IO;

namespace DeleakerTests
{
    /// <summary>
    /// Runs the built programs as their users do, each in a new HOME so that Mono's registry
    /// (~/.mono/registry) starts empty.
    /// </summary>
    static class TestUtil
    {
        public static readonly string TestsDir = Path.GetDirectoryName(typeof(TestUtil).Assembly.Location);
        public static readonly string ConsoleExe = Path.Combine(TestsDir, "DeleakerConsole.exe");
        public static readonly string DataDir = Path.Combine(TestsDir, "data");

        public static string NewTempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "deleaker-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Runs DeleakerConsole.exe under Mono with HOME set to home, in the folder cwd, and returns
        /// its exit code with everything it printed.
        /// </summary>
        public static (int ExitCode, string Output) RunConsole(string home, string cwd, params string[] args)
        {
            var psi = new ProcessStartInfo("mono") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = cwd };
            psi.Arguments = Quote(ConsoleExe);
            foreach (var a in args)
                psi.Arguments += " " + Quote(a);
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                var output = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(120000))
                    p.Kill();
                return (p.ExitCode, output + err.Result);
            }
        }

        static string Quote(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
