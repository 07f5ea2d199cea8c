/*
 * Shows a drop-down list for picking an Editor in a property grid: the browse entry first, then
 * every available editor, with the current one preselected. The list box and editor service are
 * kept in fields so the selection handler can reach them. Picking any item closes the drop-down,
 * and EditValue then returns the chosen item. Picking Browse first asks for an executable and
 * replaces that entry with a Custom editor for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using EnvDTE;
using LanriTo;

namespace LanriTo.RADStudio {
    public class EditorTypeEditor : UITypeEditor {
        ListBox _EditorsListBox = new ListBox();
        IWindowsFormsEditorService _editorService;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            _editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            _EditorsListBox.Items.Clear();
            _EditorsListBox.SelectionMode = SelectionMode.One;
            // Detaching first keeps repeated EditValue calls on this reused list box from adding
            // the handler more than once.
            _EditorsListBox.SelectedValueChanged -= new EventHandler(OnListBoxSelectedValueChanged);
            _EditorsListBox.SelectedValueChanged += new EventHandler(OnListBoxSelectedValueChanged);
            _EditorsListBox.DisplayMember = "DisplayName";

            _EditorsListBox.Items.Add(new BrowseEditor());
            int selectedId;
            foreach (Editor editor in Editor.GetAvailableEditors())
            {
            selectedId = _EditorsListBox.Items.Add(editor);
                // value is compared by its text, which for an Editor is its display name, so the
                // current editor is preselected.
                if (editor.DisplayName.Equals(value?.ToString()))
                {
                    _EditorsListBox.SelectedIndex = selectedId;
                }
            }
            // Blocks until the selection handler calls CloseDropDown or the user dismisses the
            // list.
            _editorService.DropDownControl(_EditorsListBox);
            if (_EditorsListBox.SelectedItem == null)
            {
                // With nothing selected, for example after a cancelled file dialog, the current
                // value is kept.
                return value;
            }

            return _EditorsListBox.SelectedItem;
        }

        private void OnListBoxSelectedValueChanged(object sender, EventArgs e)
        {
            if (( _EditorsListBox.SelectedItem != null ) && ( _EditorsListBox.SelectedItem is BrowseEditor ))
            {
                OpenFileDialog browse = new OpenFileDialog();
                if (DialogResult.OK == browse.ShowDialog())
                {

                    _EditorsListBox.Items.Remove(_EditorsListBox.SelectedItem);
                    // Selecting the new item raises this handler again; that call sees a plain
                    // Editor and only closes the drop-down.
                    _EditorsListBox.SelectedIndex = _EditorsListBox.Items.Add(new Editor(browse.FileName));
                }
                else
                {
                    // Clearing the selection makes EditValue return the original value.
                    _EditorsListBox.SelectedItem = null;
                }
            }
            _editorService.CloseDropDown();
        }
    }
}
