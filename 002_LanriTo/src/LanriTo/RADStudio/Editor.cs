/*
 * Chooses and runs the program that opens a source file at a given line: the system default
 * handler, a Visual Studio version reached through its DTE ProgID, a user-chosen executable, or a
 * VS2017 instance. Two static tables map each DTE ProgID to its EditorType and back. A ProgID
 * counts as installed when its key exists under HKEY_CLASSES_ROOT. The list builders put the
 * system default first, then installed DTE versions, then the results of VS2017Editor.GetEditors.
 * DisplayName is both the text shown in lists and the value matched when text is converted back to
 * an Editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms.Design;
using Microsoft.Win32;

using LanriTo;

namespace LanriTo.RADStudio {
    public class Editor {
        /// <summary>
        /// The string constructor stores its argument here as given; when EditorType is Custom, the
        /// base Run starts this text as an executable.
        /// </summary>
        public string DisplayName;
        public EditorType EditorType;

        static private Hashtable _DteVersionToEditorType;
        /// <summary>
        /// Reverse of the ProgID table; SystemDefault and Custom have no entry, so lookups for them
        /// miss.
        /// </summary>
        static private Hashtable _EditorTypeToDteVersion;

        static Editor()
        {
            _DteVersionToEditorType = new Hashtable();
            _EditorTypeToDteVersion = new Hashtable();

            _DteVersionToEditorType.Add("VisualStudio.DTE.8.0", EditorType.VS2005);
            _DteVersionToEditorType.Add("VisualStudio.DTE.9.0", EditorType.VS2008);
            _DteVersionToEditorType.Add("VisualStudio.DTE.10.0", EditorType.VS2010);
            _DteVersionToEditorType.Add("VisualStudio.DTE.11.0", EditorType.VS2012);
            _DteVersionToEditorType.Add("VisualStudio.DTE.12.0", EditorType.VS2013);
            _DteVersionToEditorType.Add("VisualStudio.DTE.14.0", EditorType.VS2015);
            // Each ProgID maps to a distinct EditorType, so the reverse Add never meets a
            // duplicate key.
            foreach (string DteVersion in _DteVersionToEditorType.Keys)
            {
                _EditorTypeToDteVersion.Add(_DteVersionToEditorType[DteVersion], DteVersion);
            }
        }

        /// <summary>
        /// Every editor built from a string is Custom, including BrowseEditor and VS2017Editor.
        /// </summary>
        public Editor(string DisplayName)
        {
            this.DisplayName = DisplayName;
            this.EditorType = EditorType.Custom;
        }

        public Editor(EditorType EditorType)
        {
            switch (EditorType)
            {
                case EditorType.SystemDefault: DisplayName = "<System Default>"; break;
                case EditorType.VS2005: DisplayName = "<Visual Studio 2005>"; break;
                case EditorType.VS2008: DisplayName = "<Visual Studio 2008>"; break;
                case EditorType.VS2010: DisplayName = "<Visual Studio 2010>"; break;
                case EditorType.VS2012: DisplayName = "<Visual Studio 2012>"; break;
                case EditorType.VS2013: DisplayName = "<Visual Studio 2013>"; break;
                case EditorType.VS2015: DisplayName = "<Visual Studio 2015>"; break;
                case EditorType.Custom: DisplayName = "Browse..."; break;
            }
            this.EditorType = EditorType;
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Opens the source file at the line: a custom editor is started with the quoted file path
        /// and the line as its arguments, the system default opens the file, a Visual Studio
        /// version gets it through its DTE.
        /// </summary>
        public virtual void Run(string sourcePath, int line)
        {
            if (EditorType == EditorType.Custom)
                Process.Start(DisplayName, string.Format("\"{0}\" {1}", sourcePath, line));
            else if (EditorType == EditorType.SystemDefault)
                Process.Start(sourcePath);
            else
            {
                // Passing throwOnError as true makes an unregistered ProgID throw instead of
                // returning a null type; the new instance is then shown and left under the user's
                // control.
                EnvDTE.DTE dte = (EnvDTE.DTE)Activator.CreateInstance(Type.GetTypeFromProgID(GetDteVersion(), true));
                dte.MainWindow.Visible = true;
                dte.UserControl = true;
                ((EnvDTE.TextSelection)dte.ItemOperations.OpenFile(sourcePath).Document.Selection).GotoLine(line, true);
            }
        }

        /// <summary>
        /// For example, VS2013 gives "VisualStudio.DTE.12.0"; SystemDefault and Custom give null.
        /// </summary>
        public string GetDteVersion()
        {
            if (_EditorTypeToDteVersion.ContainsKey(this.EditorType))
            {
                return (string)_EditorTypeToDteVersion[this.EditorType];
            }
            return null;
        }

        /// <summary>
        /// Each registered ProgID overwrites the choice, so the last match in Hashtable enumeration
        /// order is returned; with none registered, the system default is returned.
        /// </summary>
        public static Editor GetDefaultEditor()
        {
            EditorType EditorType = EditorType.SystemDefault;
            foreach (string DteVersion in _DteVersionToEditorType.Keys)
            {
                if (IsVSInstalledByProgID(DteVersion))
                {
                    EditorType = (EditorType)_DteVersionToEditorType[DteVersion];
                }
            }
            return new Editor(EditorType);
        }

        private static bool IsVSInstalledByProgID(string ProgId)
        {
            try
            {
                using (RegistryKey VS = Registry.ClassesRoot.OpenSubKey(ProgId))
                {
                    return ((null != VS));
                }
            }
            catch (System.Security.SecurityException)
            {
                // if failed to access registry location return default
                return false;
            }
        }

        /// <summary>
        /// Enum.GetValues yields declaration order, so installed versions come oldest first;
        /// SystemDefault has no ProgID, so it is not listed twice.
        /// </summary>
        public static List<Editor> GetAvailableEditors()
        {
            List<Editor> Editors = new List<Editor>();
            Editors.Add(new Editor(EditorType.SystemDefault));
            foreach (EditorType EditorTypeValue in Enum.GetValues(typeof(EditorType)))
            {
                if (_EditorTypeToDteVersion.ContainsKey(EditorTypeValue) && IsVSInstalledByProgID((string)_EditorTypeToDteVersion[EditorTypeValue]))
                {
                    Editors.Add(new Editor(EditorTypeValue));
                }
            }
            foreach (VS2017Editor editor in VS2017Editor.GetEditors())
            {
                Editors.Add(editor);
            }
            return Editors;
        }

        /// <summary>
        /// Yields the same set as GetAvailableEditors, but the version order follows Hashtable
        /// enumeration.
        /// </summary>
        public static List<Editor> GetPossibleEditors()
        {
            List<Editor> Editors = new List<Editor>();
            Editors.Add(new Editor(EditorType.SystemDefault));
            foreach (string DteVersion in _DteVersionToEditorType.Keys)
            {
                if (IsVSInstalledByProgID(DteVersion))
                {
                    Editors.Add(new Editor((EditorType)_DteVersionToEditorType[DteVersion]));
                }
            }

            foreach (VS2017Editor editor in VS2017Editor.GetEditors())
            {
                Editors.Add(editor);
            }

            return Editors;
        }
    }

    /// <summary>
    /// Placeholder entry whose selection makes EditorTypeEditor ask for an executable.
    /// </summary>
    public class BrowseEditor : Editor
    {
        public BrowseEditor() : base("Browse...") { }
    }
}
