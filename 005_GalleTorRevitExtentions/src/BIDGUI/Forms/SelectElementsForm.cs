using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GalleTor.ElementExtentions;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.BIDGUI.Forms
{
    /// <summary>
    /// Picks the parameters shown as the grid's columns, in their order: the available ones on the left (all
    /// parameters of the elements, or only those all elements have), the selected ones on the right.
    /// </summary>
    public partial class SelectElementsForm : Form
    {
        readonly List<ParameterInfo> _allParameters;
        readonly List<ParameterInfo> _commonParameters;

        public SelectElementsForm(List<ParameterInfo> allParameters, List<ParameterInfo> commonParameters, List<ParameterInfo> selectedParameters)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            _allParameters = allParameters ?? new List<ParameterInfo>();
            _commonParameters = commonParameters ?? new List<ParameterInfo>();
            foreach (ParameterInfo parameter in selectedParameters ?? new List<ParameterInfo>())
                AddRow(dgSelected, parameter);
            FillAvailable();
        }

        /// <summary>The selected parameters in the order shown.</summary>
        public List<ParameterInfo> SelectedParameters
        {
            get { return dgSelected.Rows.Cast<DataGridViewRow>().Select(r => (ParameterInfo)r.Tag).ToList(); }
        }

        static void AddRow(DataGridView grid, ParameterInfo parameter)
        {
            int index = grid.Rows.Add(ParameterInfo.GetParameterInfoName(parameter));
            grid.Rows[index].Tag = parameter;
        }

        // The parameters of the chosen list that are not selected, in natural order of their names.
        void FillAvailable()
        {
            List<ParameterInfo> selected = SelectedParameters;
            var comparer = new AlphanumComparatorIvariantCultureInfo<string>();
            dgAvailable.Rows.Clear();
            foreach (ParameterInfo parameter in (checkBoxCommonParameters.Checked ? _commonParameters : _allParameters)
                .Where(p => ParameterInfo.GetFromList(selected, p) == null)
                .OrderBy(p => ParameterInfo.GetParameterInfoName(p), comparer))
                AddRow(dgAvailable, parameter);
        }

        static List<DataGridViewRow> SelectedRows(DataGridView grid)
        {
            return grid.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).ToList();
        }

        void buttonAdd_Click(object sender, System.EventArgs e)
        {
            foreach (DataGridViewRow row in SelectedRows(dgAvailable))
            {
                dgAvailable.Rows.Remove(row);
                AddRow(dgSelected, (ParameterInfo)row.Tag);
            }
        }

        void buttonRemove_Click(object sender, System.EventArgs e)
        {
            foreach (DataGridViewRow row in SelectedRows(dgSelected))
                dgSelected.Rows.Remove(row);
            FillAvailable();
        }

        void buttonUp_Click(object sender, System.EventArgs e)
        {
            MoveSelected(-1);
        }

        void buttonDown_Click(object sender, System.EventArgs e)
        {
            MoveSelected(1);
        }

        // Moves the selected rows one place up or down, as a block that stops at the first or last place.
        void MoveSelected(int step)
        {
            List<DataGridViewRow> rows = SelectedRows(dgSelected);
            if (rows.Count == 0 || (step < 0 && rows[0].Index == 0) || (step > 0 && rows[rows.Count - 1].Index == dgSelected.Rows.Count - 1))
                return;
            if (step > 0)
                rows.Reverse();
            foreach (DataGridViewRow row in rows)
            {
                int index = row.Index + step;
                dgSelected.Rows.Remove(row);
                dgSelected.Rows.Insert(index, row);
            }
            dgSelected.ClearSelection();
            foreach (DataGridViewRow row in rows)
                row.Selected = true;
        }

        void checkBoxCommonParameters_CheckedChanged(object sender, System.EventArgs e)
        {
            FillAvailable();
        }
    }
}
