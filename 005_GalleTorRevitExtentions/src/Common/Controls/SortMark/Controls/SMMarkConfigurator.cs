/*
 * Shows an SMMark as a grid: RefreshGrid builds a lookup table of parameter ids and names from
 * Choices and a parts table with one row per part, and binds both. Edits flow back one cell at a
 * time through Parts_ColumnChanged, which writes into the part at the same row index. Add, Remove,
 * Up and Down change _mark and then rebuild the grid, as do the setters of Mark, Parameter and
 * AllParameters. Parts are edited in place, so the SMMark object handed to Mark changes as the
 * user types.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;

using Ac.Mui;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls
{
    /// <summary>
    /// Edits the parts of a mark in place: each part is a parameter's value (or letter, or zero-padded
    /// number from a start number) between a prefix and a suffix.
    /// </summary>
    partial class SMMarkConfigurator
    {
        private SMMark _mark = new SMMark();
        private SMParameter _parameter;
        private SMParameters _allParameters = new SMParameters();
        private SMParameters _usedParameters = new SMParameters();
        /// <summary>
        /// Set while RefreshGrid runs, so Parts_ColumnChanged ignores any change made while the
        /// tables are built and bound.
        /// </summary>
        private bool _refreshing;

        public SMMarkConfigurator()
        {
            InitializeComponent();
            Load += SMMarkConfigurator_Load;
        }

        private void SMMarkConfigurator_Load(object sender, EventArgs e)
        {
            Localization.SetControlsText(this);
            // Header texts are set here in code by key, with the designer's text passed alongside.
            this.ColumnParameter.HeaderText = Localization.GetString("SMMarkConfigurator_ColumnParameter", "Parameter");
            this.ColumnPrefix.HeaderText = Localization.GetString("SMMarkConfigurator_ColumnPrefix", "Prefix");
            this.ColumnSpaces.HeaderText = Localization.GetString("SMMarkConfigurator_ColumnSpaces", "Digits");
            this.ColumnStartNr.HeaderText = Localization.GetString("SMMarkConfigurator_ColumnStartNr", "Start");
            this.ColumnSuffix.HeaderText = Localization.GetString("SMMarkConfigurator_ColumnSuffix", "Suffix");
            this.ColumnLetters.HeaderText = Localization.GetString("SMMarkConfigurator_ColumnLetters", "Letters");
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public SMMark Mark
        {
            get { return _mark; }
            set
            {
                _mark = value ?? new SMMark();
                RefreshGrid();
            }
        }

        /// <summary>
        /// The parameter the mark is written to; it is not offered as a part of the mark.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public SMParameter Parameter
        {
            get { return _parameter; }
            set
            {
                _parameter = value;
                RefreshGrid();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public SMParameters AllParameters
        {
            get { return _allParameters; }
            set
            {
                _allParameters = value ?? new SMParameters();
                RefreshGrid();
            }
        }

        /// <summary>
        /// The parameters the rules use; Add proposes the first of them that the mark lacks.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public SMParameters UsedParameters
        {
            get { return _usedParameters; }
            // No rebuild here: these parameters only steer which one Add proposes.
            set { _usedParameters = value ?? new SMParameters(); }
        }

        /// <summary>
        /// The parameters a part can take: all but the mark's own, plus those the parts already have.
        /// </summary>
        private SMParameters Choices()
        {
            // Example: AllParameters {A, B, M} with M as Parameter, and a part using X, gives {A,
            // B, X}. Adding the parts' own parameters keeps each row's current value in the combo
            // list, even when it is M or missing from AllParameters.
            SMParameters choices = new SMParameters();
            foreach (SMParameter parameter in _allParameters)
            {
                if (parameter != _parameter)
                    choices.AddIfNotContains(parameter);
            }
            foreach (SMMarkPart part in _mark)
            {
                if (part.Parameter != null)
                    choices.AddIfNotContains(part.Parameter);
            }
            return choices;
        }

        private void RefreshGrid()
        {
            _refreshing = true;
            try
            {
                // Combo lookup rows: Id is the value stored in a cell, Name is what the list
                // shows.
                DataTable parameters = new DataTable("parameters");
                parameters.Columns.Add("Id", typeof(string));
                parameters.Columns.Add("Name", typeof(string));
                foreach (SMParameter parameter in Choices())
                    parameters.Rows.Add(parameter.ID().Value, parameter.DisplayName);

                // One row per part, in mark order; Parts_ColumnChanged, SelectedIndex and MoveItem
                // all take a row's index as its part's index.
                DataTable parts = new DataTable("parts");
                parts.Columns.Add("ParameterId", typeof(string));
                parts.Columns.Add("Prefix", typeof(string));
                parts.Columns.Add("Spaces", typeof(int));
                parts.Columns.Add("StartNr", typeof(int));
                parts.Columns.Add("Suffix", typeof(string));
                parts.Columns.Add("Letters", typeof(bool));
                foreach (SMMarkPart part in _mark)
                    parts.Rows.Add(part.Parameter == null ? null : part.Parameter.ID().Value, part.Prefix, part.Spaces, part.StartNr, part.Suffix, part.Letters);
                // Attached only after the rows are filled, so building the table writes nothing
                // back into the parts.
                parts.ColumnChanged += Parts_ColumnChanged;

                // The grid is unbound while the combo column's list is replaced, and is bound to
                // the new parts table only once that list is in place.
                this.DataGridViewMark.DataSource = null;
                this.ColumnParameter.DataSource = parameters;
                this.ColumnParameter.ValueMember = "Id";
                this.ColumnParameter.DisplayMember = "Name";
                this.DataGridViewMark.DataSource = parts;
            }
            finally
            {
                _refreshing = false;
            }
        }

        /// <summary>
        /// Writes an edited cell into its part; rows and parts share their index.
        /// </summary>
        private void Parts_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (_refreshing)
                return;

            // Rows cannot be added or deleted from the grid, so a row's position matches its part;
            // the range check drops any row that does not.
            int index = e.Row.Table.Rows.IndexOf(e.Row);
            if (index < 0 || index >= _mark.Count)
                return;

            SMMarkPart part = _mark[index];
            // Empty cells arrive as DBNull and become null before the casts below.
            object value = e.ProposedValue is DBNull ? null : e.ProposedValue;
            switch (e.Column.ColumnName)
            {
                case "ParameterId":
                    // An id not among Choices leaves the part's parameter as it was, though the
                    // cell keeps the new id.
                    SMParameter parameter = Choices().FirstOrDefault(x => x.ID().Value == (string)value);
                    if (parameter != null)
                        part.Parameter = parameter;
                    break;
                case "Prefix":
                    part.Prefix = (string)value;
                    break;
                case "Spaces":
                    // Empty becomes 0 and negatives are clamped: -3 gives 0.
                    part.Spaces = value == null ? 0 : Math.Max(0, (int)value);
                    break;
                case "StartNr":
                    // An empty start number falls back to 1.
                    part.StartNr = value == null ? 1 : (int)value;
                    break;
                case "Suffix":
                    part.Suffix = (string)value;
                    break;
                case "Letters":
                    // An empty check box counts as false.
                    part.Letters = value != null && (bool)value;
                    break;
            }
        }

        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            SMParameters choices = Choices();
            // Prefers the first used parameter that is on offer and on no part yet, otherwise the
            // first choice, even one already used. Example: used {A, B} with A on a part gives B;
            // with both A and B on parts it gives the first of Choices.
            SMParameter parameter = _usedParameters.FirstOrDefault(x => choices.Contains(x) && !_mark.Any(y => y.Parameter == x))
                ?? choices.FirstOrDefault();
            // Nothing is added when Choices is empty.
            if (parameter == null)
                return;

            _mark.Add(new SMMarkPart(parameter, 0, 1, "", "", false));
            RefreshGrid();
        }

        private void ButtonRemove_Click(object sender, EventArgs e)
        {
            int index = SelectedIndex();
            if (index < 0)
                return;

            _mark.RemoveAt(index);
            RefreshGrid();
        }

        private void ButtonUp_Click(object sender, EventArgs e)
        {
            MoveItem(-1);
        }

        private void ButtonDown_Click(object sender, EventArgs e)
        {
            MoveItem(1);
        }

        private void MoveItem(int step)
        {
            int index = SelectedIndex();
            // Example: three parts, row 2 and step 1 give 3, which lies past the end, so nothing
            // moves.
            int newIndex = index + step;
            if (index < 0 || newIndex < 0 || newIndex >= _mark.Count)
                return;

            SMMarkPart part = _mark[index];
            _mark.RemoveAt(index);
            _mark.Insert(newIndex, part);
            RefreshGrid();
            // The rebuild rebinds the grid, so the moved row is made current again and further
            // clicks keep moving the same part.
            this.DataGridViewMark.CurrentCell = this.DataGridViewMark.Rows[newIndex].Cells[0];
        }

        private int SelectedIndex()
        {
            // -1 means there is no part to act on, also when the current row lies past the end of
            // _mark.
            if (this.DataGridViewMark.CurrentRow == null || this.DataGridViewMark.CurrentRow.Index >= _mark.Count)
                return -1;
            return this.DataGridViewMark.CurrentRow.Index;
        }

        /// <summary>
        /// Shows a part's parameter by its name where the combo shows the stored id.
        /// </summary>
        private void DataGridViewMark_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only string ids in the parameter column are translated; an id not in Choices is
            // shown as it is.
            if (e.ColumnIndex != this.ColumnParameter.Index || !(e.Value is string))
                return;

            SMParameter parameter = Choices().FirstOrDefault(x => x.ID().Value == (string)e.Value);
            if (parameter != null)
            {
                e.Value = parameter.DisplayName;
                e.FormattingApplied = true;
            }
        }

        private void DataGridViewMark_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Swallows the grid's data errors, such as text typed into a number column, so the
            // grid throws none of them.
            e.ThrowException = false;
        }
    }
}
