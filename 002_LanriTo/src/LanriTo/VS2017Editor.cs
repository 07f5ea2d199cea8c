/*
 * Opens a source file at a line in a Visual Studio instance through its DTE automation object. It
 * first attaches to a running instance registered under the DTE 15.0 ProgID. Failing that, it
 * launches the devenv stored for this editor with -Embedding. It then polls the running object
 * table once a second, for up to 120 seconds, until an entry naming the new process id appears.
 * Installed instances are enumerated the same way as in LanriTo.RADStudio.VS2017Editor, which
 * hands its line-based Run to ShowSourceCode.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using System.Threading;
using EnvDTE;
using LanriTo.RADStudio;

namespace LanriTo
{
    public class VS2017Editor : Editor
    {
        /// <summary>
        /// GetActiveObject resolves this ProgID and returns the instance registered as active in
        /// the running object table.
        /// </summary>
        const string _dteVersion = "VisualStudio.DTE.15.0";
        private string _path;

        [DllImport("ole32.dll")]
        private static extern int CreateBindCtx(uint reserved, out IBindCtx ppbc);

        public VS2017Editor(string path) : base(string.Format("<Visual Studio 2017> [{0}]", path))
        {
            _path = path;
        }
        
        public static List<VS2017Editor> GetEditors()
        {
            List<VS2017Editor> editors = new List<VS2017Editor>();
            try
            {
                Type type = Type.GetTypeFromCLSID(new Guid("177F0C4A-1CD3-4DE7-A32C-71DBBB9FA36D"));
                var query = (ISetupConfiguration2)Activator.CreateInstance(type);
                var e = query.EnumAllInstances();

                if (e != null)
                {
                    uint fetched;
                    var instances = new ISetupInstance[1];
                    // The loop stops on the first call that fetches nothing; each fetched instance
                    // adds one devenv.exe path.
                    do
                    {
                        e.Next(1, out instances[0], out fetched);
                        if (fetched > 0)
                        {
                            editors.Add(new VS2017Editor(instances[0].GetInstallationPath() + @"\Common7\IDE\devenv.exe"));
                        }
                    } while (fetched > 0);
                }
            }
            catch (Exception)
            {
            }
            return editors;
        }

        public void Run(string sourcePath)
        {
            System.Diagnostics.Process.Start(_path, string.Format("\"{0}\"", sourcePath));
        }

        public void ShowSourceCode(string devEnvPath, string sourcePath, int sourceLineNumber)
        {
            DTE dte;

            try
            {
                // A COMException here means no instance is registered as active, so a new one is
                // launched and looked up by its process id.
                dte = (EnvDTE.DTE)Marshal.GetActiveObject(_dteVersion);
            }
            catch (COMException)
            {
                dte = CreateDteInstance(_path);
            }

            IntPtr MainWindowHandle = dte.Application.MainWindow.HWnd;

            dte.Application.MainWindow.Activate();
            TextSelection selection = dte.ItemOperations.OpenFile(sourcePath, "{00000000-0000-0000-0000-000000000000}").Document.Selection as TextSelection;
            // Passing true selects the whole target line rather than only moving the caret to it.
            selection.GotoLine(sourceLineNumber, true);
        }

        private static DTE CreateDteInstance(string devenvPath)
        {
            DTE ret = null;
            System.Diagnostics.Process devenvProc = null; 

            ProcessStartInfo si = new ProcessStartInfo();
            // -Embedding follows the COM convention of starting a program as an automation server;
            // the window is hidden and the working directory is the devenv folder.
            si.Arguments = @"-Embedding";
            si.CreateNoWindow = true;
            si.FileName = devenvPath;
            si.WindowStyle = ProcessWindowStyle.Hidden;
            si.WorkingDirectory = Path.GetDirectoryName(devenvPath);

            try
            {
                devenvProc = System.Diagnostics.Process.Start(si);
            }
            catch (Exception)
            {
                // A failed start returns null instead of throwing.
                return null;
            }

            if (devenvProc == null)
            {
                return null;
            }

            // Disposing the Process object only frees the handle and does not stop devenv, whose
            // DTE has already been fetched or timed out.
            ret = GetDTE(devenvProc.Id, 120);
            devenvProc.Dispose();
            
            return ret;
        }

        private static DTE GetDTE(int processId, int timeout)
        {
            DTE res = null;
            DateTime start = DateTime.Now;

            // Because it sleeps before each probe, the first check comes after one second, so a
            // timeout of 120 allows roughly 120 probes before null is returned.
            while (res == null && DateTime.Now.Subtract(start).TotalSeconds < timeout)
            {
                System.Threading.Thread.Sleep(1000);
                res = GetDTE(processId);
            }

            return res;
        }

        private static DTE GetDTE(int processId)
        {
            object runningObject = null;
            IBindCtx bindCtx = null;
            IRunningObjectTable rot = null;
            IEnumMoniker enumMoniker = null;

            try
            {
                // A failing HRESULT from CreateBindCtx becomes an exception; the finally still
                // releases whatever was obtained.
                Marshal.ThrowExceptionForHR(CreateBindCtx(0, out bindCtx));
                bindCtx.GetRunningObjectTable(out rot);
                rot.EnumRunning(out enumMoniker);

                IMoniker[] moniker = new IMoniker[1];
                IntPtr numberFetched = IntPtr.Zero;
                // Next returns 0 (S_OK) only when it fetched the one requested moniker;
                // numberFetched is a null pointer, so the count itself is not read.
                while (enumMoniker.Next(1, moniker, numberFetched) == 0)
                {
                    IMoniker runningObjectMoniker = moniker[0];

                    string name = null;

                    try
                    {
                        if (runningObjectMoniker != null)
                        {
                            runningObjectMoniker.GetDisplayName(bindCtx, null, out name);
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Do nothing, there is something in the ROT that we do not have access to.
                    }

                    // Moniker names look like "!VisualStudio.DTE.15.0:1234", version then process
                    // id; the pattern accepts any version number and only this whole id.
                    Regex monikerRegex = new Regex(@"!VisualStudio.DTE\.\d+\.\d+\:" + processId + "$", RegexOptions.IgnoreCase);
                    if (!string.IsNullOrEmpty(name) && monikerRegex.IsMatch(name))
                    {
                        // The first matching entry is fetched and kept for the caller; only the
                        // enumerator, the table and the bind context are released below.
                        Marshal.ThrowExceptionForHR(rot.GetObject(runningObjectMoniker, out runningObject));
                        break;
                    }
                }
            }
            finally
            {
                if (enumMoniker != null)
                {
                    Marshal.ReleaseComObject(enumMoniker);
                }

                if (rot != null)
                {
                    Marshal.ReleaseComObject(rot);
                }

                if (bindCtx != null)
                {
                    Marshal.ReleaseComObject(bindCtx);
                }
            }

            // No match, or an object that is not a DTE, gives null, which the polling overload
            // treats as not ready yet.
            return runningObject as DTE;
        }
    }
}
