using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LanriTo.UI
{
    /// <summary>
    /// One page per props object, each a PropertyGrid. The grids edit copies, which are written
    /// back to the props objects only on OK, so Cancel changes nothing.
    /// </summary>
    public class OptionsForm : Form
    {
        private object[] _propObjects;
        private object[] _copies;

        private TabControl _tabControl = new TabControl();

        public OptionsForm(object[] propObjects, Type pageToSelect)
        {
            _propObjects = propObjects;
            _copies = new object[propObjects.Length];
            Text = "Options";
            Size = new Size(640, 520);
            StartPosition = FormStartPosition.CenterParent;
            _tabControl.Dock = DockStyle.Fill;
            for (int i = 0; i < propObjects.Length; i++)
            {
                // Each props type needs a public parameterless constructor for this copy.
                _copies[i] = Activator.CreateInstance(propObjects[i].GetType());
                CopyProperties(propObjects[i], _copies[i]);
                // Each props type needs a DisplayNameAttribute for its tab title; without one this
                // line throws.
                TabPage page = new TabPage(((DisplayNameAttribute)TypeDescriptor.GetAttributes(propObjects[i])[typeof(DisplayNameAttribute)]).DisplayName);
                PropertyGrid grid = new PropertyGrid();
                grid.Dock = DockStyle.Fill;
                grid.SelectedObject = _copies[i];
                page.Controls.Add(grid);
                _tabControl.TabPages.Add(page);
                // When no type matches pageToSelect, the first tab stays selected.
                if (propObjects[i].GetType() == pageToSelect)
                    _tabControl.SelectedTab = page;
            }

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            // This runs only for OK. Cancel never copies back, so the originals stay untouched.
            ok.Click += (sender, e) =>
            {
                for (int i = 0; i < _propObjects.Length; i++)
                    CopyProperties(_copies[i], _propObjects[i]);
            };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(_tabControl);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Sets only the values that differ, so the target raises PropertyChanged for real changes.
        /// </summary>
        private static void CopyProperties(object source, object target)
        {
            foreach (PropertyInfo property in source.GetType().GetProperties())
            {
                if (!property.CanRead || !property.CanWrite)
                    continue;
                object value = property.GetValue(source, null);
                // Reference values such as string[] are assigned, not cloned, so the copy and the
                // original then share the same instance.
                if (!Equals(value, property.GetValue(target, null)))
                    property.SetValue(target, value, null);
            }
        }
    }
}
