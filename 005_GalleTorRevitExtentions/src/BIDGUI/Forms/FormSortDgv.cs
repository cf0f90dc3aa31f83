/*
 * Lets the user choose which of the filter's fields are used, and in what order, by checking them
 * in a list and moving them up or down. Each distinct field name appears once: first the names
 * already in the selection, checked and in their stored order, then the remaining ones unchecked.
 * OK writes the checked names, from the top down, into the selection and hands it to the filter's
 * SerializeSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;

namespace GalleTor.Revit.Extentions.BIDGUI.Forms
{
    /// <summary>
    /// Picks fields of the filter and their order (the grid's sort or grouping): the checked fields, from the
    /// top down. On OK they are the selection's fields, saved through the filter.
    /// </summary>
    public partial class FormSortDgv : Form
    {
        readonly ElementFilter _filter;
        readonly ElementFilterSelected _selected;

        public FormSortDgv(ElementFilter filter, ElementFilterSelected selected, string caption)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            Text = caption;
            _filter = filter;
            _selected = selected ?? new ElementFilterSelected();
            List<string> selectedFields = _selected.Fields ?? new List<string>();
            // Fields sharing a name are merged; the text comes from the first one's mlCode through
            // localization, or is the name itself when mlCode is empty.
            Dictionary<string, string> fields = filter.Fields.GroupBy(f => f.Name).ToDictionary(g => g.Key,
                g => string.IsNullOrEmpty(g.First().mlCode) ? g.Key : Ac.Mui.Localization.GetString(g.First().mlCode));

            // Stored names that the filter no longer has are dropped.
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

        /// <summary>
        /// Nothing selected gives index -1 and does nothing, as does a move past either end, e.g.
        /// index 0 with step -1 gives -1.
        /// </summary>
        void MoveSelected(int step)
        {
            int index = checkedListBoxFields.SelectedIndex;
            int newIndex = index + step;
            if (index < 0 || newIndex < 0 || newIndex >= checkedListBoxFields.Items.Count)
                return;
            object item = checkedListBoxFields.Items[index];
            // Removing and inserting the item loses its check, so the state is read first and
            // restored at the new place.
            bool isChecked = checkedListBoxFields.GetItemChecked(index);
            checkedListBoxFields.Items.RemoveAt(index);
            checkedListBoxFields.Items.Insert(newIndex, item);
            checkedListBoxFields.SetItemChecked(newIndex, isChecked);
            // Keeping the moved item selected lets repeated clicks move it further.
            checkedListBoxFields.SelectedIndex = newIndex;
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            // CheckedItems follows list order, so the stored order is the order shown from top to
            // bottom.
            _selected.Fields = checkedListBoxFields.CheckedItems.Cast<FieldItem>().Select(f => f.Name).ToList();
            _filter.SerializeSelected(_selected);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
