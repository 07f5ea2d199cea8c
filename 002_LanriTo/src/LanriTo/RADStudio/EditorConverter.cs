/*
 * Lets a property grid show an Editor as a drop-down of installed editors and turn stored or typed
 * text back into an Editor. Conversion matches the text against display names. An available editor
 * is returned as it is, a name found only among possible editors yields the default editor, and
 * any other text becomes a Custom editor whose name Run treats as an executable path.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Globalization;

using EnvDTE;
using LanriTo;

namespace LanriTo.RADStudio {
    public class EditorConverter : TypeConverter {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // StandardValues will be displayed as a drop-down
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list is rebuilt from the registry and the VS2017 setup query on every call.
            return new TypeConverter.StandardValuesCollection(Editor.GetAvailableEditors());
        }


        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Always enable Editor as String 
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                foreach (Editor _Editor in Editor.GetAvailableEditors())
                {
                    if (_Editor.DisplayName == (string)value)
                    {
                        return _Editor;
                    }
                }
                // if no editor is available but another exists
                // return default editor - should not happen alot
                foreach (Editor _Editor in Editor.GetPossibleEditors())
                {
                    if (_Editor.DisplayName == (string)value)
                    {
                        return Editor.GetDefaultEditor();
                    }
                }
                // Unmatched text, such as a path chosen through Browse, becomes a Custom editor
                // that Run starts directly.
                return new Editor((string)value);
            }
            return base.ConvertFrom(context, culture, value);
        }

    }
}
