using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.BIDGUI.Forms
{
    /// <summary>
    /// Picks the fields the grid is sorted by, and their order: the checked fields, from the top down. On OK
    /// the list of selected field names given is rewritten with them.
    /// </summary>
    public partial class FormSortDgv : Form
    {
        readonly List<string> _selectedFields;

        /// <summary>fields: the caption of each field by its name; selectedFields: the names sorted by now.</summary>
        public FormSortDgv(Dictionary<string, string> fields, List<string> selectedFields, string caption)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            Text = caption;
            _selectedFields = selectedFields;

            foreach (string name in selectedFields.Where(fields.ContainsKey))
                checkedListBoxFields.Items.Add(new FieldItem(name, fields[name]), true);
            foreach (var field in fields.Where(f => !selectedFields.Contains(f.Key)))
                checkedListBoxFields.Items.Add(new FieldItem(field.Key, field.Value), false);
        }

        class FieldItem
        {
            public FieldItem(string name, string text) { Name = name; Text = text; }
            public string Name { get; }
            public string Text { get; }
            public override string ToString() { return Text; }
        }

        void buttonUp_Click(object sender, EventArgs e)
        {
            MoveSelected(-1);
        }

        void buttonDown_Click(object sender, EventArgs e)
        {
            MoveSelected(1);
        }

        void MoveSelected(int step)
        {
            int index = checkedListBoxFields.SelectedIndex;
            int newIndex = index + step;
            if (index < 0 || newIndex < 0 || newIndex >= checkedListBoxFields.Items.Count)
                return;
            object item = checkedListBoxFields.Items[index];
            bool isChecked = checkedListBoxFields.GetItemChecked(index);
            checkedListBoxFields.Items.RemoveAt(index);
            checkedListBoxFields.Items.Insert(newIndex, item);
            checkedListBoxFields.SetItemChecked(newIndex, isChecked);
            checkedListBoxFields.SelectedIndex = newIndex;
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            _selectedFields.Clear();
            _selectedFields.AddRange(checkedListBoxFields.CheckedItems.Cast<FieldItem>().Select(f => f.Name));
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
