using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using DeleakerSDK;

namespace LanriTo
{
    public static class Utils
    {
        /// <summary>
        /// Stores every public read/write property under its name: bool and int as DWORD, string
        /// and string[] as they are, anything else as the text of the property's TypeConverter.
        /// A null value removes the stored one.
        /// </summary>
        public static void SaveObjectToRegistry(object obj, RegistryKey key)
        {
            PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(obj);
            foreach (PropertyInfo property in obj.GetType().GetProperties())
            {
                if (!property.CanRead || !property.CanWrite)
                    continue;
                object value = property.GetValue(obj, null);
                if (value == null)
                    key.DeleteValue(property.Name, false);
                else if (value is bool)
                    key.SetValue(property.Name, (bool)value ? 1 : 0, RegistryValueKind.DWord);
                else if (value is int || value is string || value is string[])
                    key.SetValue(property.Name, value);
                else
                    key.SetValue(property.Name, descriptors[property.Name].Converter.ConvertToInvariantString(value));
            }
        }

        /// <summary>
        /// The reverse of SaveObjectToRegistry; a property with no stored value keeps its current
        /// value.
        /// </summary>
        public static void LoadObjectFromRegistry(object obj, RegistryKey key)
        {
            PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(obj);
            foreach (PropertyInfo property in obj.GetType().GetProperties())
            {
                if (!property.CanRead || !property.CanWrite)
                    continue;
                object value = key.GetValue(property.Name);
                if (value == null)
                    continue;
                Type type = property.PropertyType;
                if (type == typeof(bool) || type == typeof(int))
                    value = Convert.ChangeType(value, type);
                else if (type != typeof(string) && type != typeof(string[]))
                    value = descriptors[property.Name].Converter.ConvertFromInvariantString((string)value);
                property.SetValue(obj, value, null);
            }
        }

        public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
        {
            return SnapshotDb.Utils.DateTimeFromUnixTimestampSeconds(unixTimeStamp).ToLocalTime();
        }

        /// <summary>
        /// Joins the names with ';', the form DeleakerSDK_SetMonitorableModuleNamesW takes.
        /// </summary>
        public static string GetConcatenatedStrings(string[] strings)
        {
            return strings == null ? "" : string.Join(";", strings);
        }

        public static bool AreArrayEqual(string[] a, string[] b)
        {
            if (a == null || b == null)
                return a == b;
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i])
                    return false;
            return true;
        }

        public static bool Is64BitWindows()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// Reports progress in percent when the worker allows it; a cancel stops the copy and
        /// removes the partial target.
        /// </summary>
        public static void CopyFileWithProgress(string source, string target, BackgroundWorker worker)
        {
            byte[] buffer = new byte[1024 * 1024];
            bool cancelled = false;
            using (FileStream input = File.OpenRead(source))
            using (FileStream output = File.Create(target))
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (worker.CancellationPending)
                    {
                        cancelled = true;
                        break;
                    }
                    output.Write(buffer, 0, read);
                    if (worker.WorkerReportsProgress)
                        worker.ReportProgress((int)(input.Position * 100 / input.Length));
                }
            }
            if (cancelled)
                File.Delete(target);
        }

        public static string GetAllocationTypeName(DeEnumObjectType type, DeEnumObjectType2 type2)
        {
            string name = type.ToString();
            if (name.StartsWith("OBJECT_TYPE_"))
                name = name.Substring("OBJECT_TYPE_".Length);
            return 0 != (int)type2 ? name + " " + type2 : name;
        }

        public static void ShowAllMenuSeparators(ContextMenuStrip menu)
        {
            foreach (ToolStripItem item in menu.Items)
                if (item is ToolStripSeparator)
                    item.Available = true;
        }

        /// <summary>
        /// Hides separators at either end of the menu and those following another separator,
        /// counting only available items.
        /// </summary>
        public static void HideDuplicatedSeparators(ContextMenuStrip menu)
        {
            ToolStripItem previous = null;
            foreach (ToolStripItem item in menu.Items)
            {
                if (!item.Available)
                    continue;
                if (item is ToolStripSeparator && (previous == null || previous is ToolStripSeparator))
                    item.Available = false;
                else
                    previous = item;
            }
            if (previous is ToolStripSeparator)
                previous.Available = false;
        }

        public static void ToolStripComboBoxDropDownHandlerToAdjustDropDownWidth(object sender)
        {
            ToolStripComboBox comboBox = (ToolStripComboBox)sender;
            int width = comboBox.DropDownWidth;
            foreach (object item in comboBox.Items)
                width = Math.Max(width, TextRenderer.MeasureText(item.ToString(), comboBox.Font).Width + SystemInformation.VerticalScrollBarWidth);
            comboBox.DropDownWidth = width;
        }

        public static string RemoveInvalidCharactersFromFileName(string fileName)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(c.ToString(), "");
            return fileName;
        }

        /// <summary>
        /// Returns the path when the file exists, otherwise asks the user where it is; null when
        /// the user cancels.
        /// </summary>
        public static string QueryUserForFile(string path)
        {
            if (File.Exists(path))
                return path;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = path;
                dialog.FileName = Path.GetFileName(path);
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        /// <summary>
        /// Returns the path with the letter case it has on disk; a path that does not exist is
        /// returned as given.
        /// </summary>
        public static string GetExactPathName(string path)
        {
            if (!File.Exists(path) && !Directory.Exists(path))
                return path;
            DirectoryInfo info = new DirectoryInfo(path);
            if (info.Parent == null)
                return info.Name.ToUpper();
            return Path.Combine(GetExactPathName(info.Parent.FullName), info.Parent.GetFileSystemInfos(info.Name)[0].Name);
        }
    }
}
