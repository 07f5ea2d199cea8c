/*
 * Lists the Visual Studio instances reported by the setup configuration COM query and opens files
 * in them. Each instance becomes an editor whose path is its installation folder plus
 * \Common7\IDE\devenv.exe. Opening at a line is handed to LanriTo.VS2017Editor with the same path,
 * while opening without a line starts that devenv with the quoted file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace LanriTo.RADStudio {
    public class VS2017Editor : Editor
    {
        private string _path;

        public VS2017Editor(string path) : base(string.Format("<Visual Studio 2017> [{0}]", path))
        {
            _path = path;
        }

        public static List<VS2017Editor> GetEditors()
        {
            List<VS2017Editor> editors = new List<VS2017Editor>();
            // Without Windows there is no setup server, and asking Mono for a COM object aborts it.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return editors;
            // Any failure while creating or walking the query leaves an empty or partly filled
            // list instead of an exception.
            try
            {
                Type setupType = Type.GetTypeFromCLSID(new Guid("177F0C4A-1CD3-4DE7-A32C-71DBBB9FA36D"));
                ISetupConfiguration2 setup = (ISetupConfiguration2)Activator.CreateInstance(setupType);
                IEnumSetupInstances instances = setup.EnumAllInstances();

                if (instances != null)
                {
                    while (true)
                    {
                        ISetupInstance instance;
                        uint fetched;
                        instances.Next(1, out instance, out fetched);
                        // Next reports zero fetched once the enumeration is exhausted, which ends
                        // the loop.
                        if (fetched == 0)
                        {
                            break;
                        }
                        editors.Add(new VS2017Editor(instance.GetInstallationPath() + @"\Common7\IDE\devenv.exe"));
                    }
                }
            }
            catch (Exception)
            {
            }
            return editors;
        }

        public void Run(string sourcePath)
        {
            // The quotes keep a source path with spaces as a single argument.
            Process.Start(_path, string.Format("\"{0}\"", sourcePath));
        }

        public override void Run(string sourcePath, int line)
        {
            new LanriTo.VS2017Editor(_path).ShowSourceCode(_path, sourcePath, line);
        }
    }
}
