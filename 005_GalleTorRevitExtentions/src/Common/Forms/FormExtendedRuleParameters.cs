/*
 * Shows a RuleParameterSet as a grid with caption, value and hidden RuleParameter columns, and
 * writes edited values back on OK. FillGrid builds one row per visible parameter in the
 * constructor, choosing the cell type by data type and source. ReadGrid copies the cells back into
 * the same RuleParameter objects, found through the hidden column. OK reads the grid before asking
 * ExternalFormValidator, so the set already holds the new values when the validator sees them,
 * including when it cancels.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using GalleTor.Global;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;

namespace GalleTor.Revit.Extentions.Common.Forms
{
    /// <summary>
    /// A rule parameter set edited as rows of caption and value: yes/no as check boxes, one choice from a table
    /// as a list, a choice of several (a DataSet source) through the caller's cell click, other values as text.
    /// OK writes the values back into the set once the caller's validator accepts it.
    /// </summary>
    public partial class FormExtendedRuleParameters : Form
    {
        private RuleParameterSet _ruleParameterSet;
        private Document _document;
        /// <summary>
        /// When true, every row is read-only, whatever each parameter's own ReadOnly says.
        /// </summary>
        private bool _readOnly;

        public FormExitCodes ExitCode;
        public bool LocateOnMousePoint { get; set; }

        public event DataGridViewCellEventHandler ExternalCellClickEventHandler;
        public event CancelEventHandler ExternalFormValidator;

        public FormExtendedRuleParameters(RuleParameterSet ruleParameterSet, string caption, bool readOnly, Document document)
        {
            InitializeComponent();
            Localization.SetControlsText(this);
            Text = caption;
            _ruleParameterSet = ruleParameterSet;
            _readOnly = readOnly;
            _document = document;
            // The grid is filled only here, so the set's parameters must be complete before the
            // form is created; later changes to the set are not shown.
            FillGrid();
        }

        /// <summary>Hides the button that switches to another configuration.</summary>
        public void HideButtons()
        {
            buttonConfigurations.Visible = false;
        }

        private void FillGrid()
        {
            // A CaptionWidth of 0 or less keeps the designer's width of 200.
            if (_ruleParameterSet.CaptionWidth > 0)
                dgData.Columns["Caption"].Width = _ruleParameterSet.CaptionWidth;
            foreach (RuleParameter rp in _ruleParameterSet.RuleParameters.Where(item => !item.Hidden))
            {
                DataGridViewCell cell;
                if (rp.DataType == typeof(bool))
                {
                    bool value;
                    // Any value that does not parse as a boolean, including null or empty, shows
                    // unchecked.
                    cell = new DataGridViewCheckBoxCell() { Value = bool.TryParse(rp.ValueString, out value) && value };
                }
                else if (rp.DataSource != null && rp.DataSource.DataSourceType == DataSourceDataType.DataSet)
                {
                    cell = new DataGridViewTextBoxCell();
                    // The cell is passed by ref, so whatever cell SetDataSource2 leaves in the
                    // variable is the one added to the row.
                    rp.SetDataSource2(ref cell);
                }
                else if (rp.DataSource != null && rp.DataSource.DataTable != null)
                {
                    DataGridViewComboBoxCell combo = new DataGridViewComboBoxCell();
                    foreach (System.Data.DataRow dr in rp.DataSource.DataTable.Rows)
                        combo.Items.Add(dr[rp.DataSource.DisplayName].ToString());
                    // Only the first chosen display name is shown, and one that matches no row
                    // leaves the list empty: ValueStrings ["B"] with rows A and C shows nothing.
                    string chosen = rp.DataSource.ValueStrings?.FirstOrDefault();
                    if (chosen != null && combo.Items.Contains(chosen))
                        combo.Value = chosen;
                    cell = combo;
                }
                else
                {
                    cell = new DataGridViewTextBoxCell() { Value = rp.ValueString };
                }
                // The row is built with its cells before it joins the grid, so each cell knows its column.
                DataGridViewRow row = new DataGridViewRow();
                row.Cells.Add(new DataGridViewTextBoxCell() { Value = rp.Caption });
                row.Cells.Add(cell);
                row.Cells.Add(new DataGridViewTextBoxCell() { Value = rp });
                dgData.Rows.Add(row);
                if (rp.Separtator)
                    row.DefaultCellStyle.Font = new System.Drawing.Font(dgData.Font, System.Drawing.FontStyle.Bold);
                row.ReadOnly = _readOnly || rp.ReadOnly;
                // DataSet values cannot be typed in even when the row is editable, and ReadGrid
                // skips them as well, so they change only outside this grid.
                if (rp.DataSource != null && rp.DataSource.DataSourceType == DataSourceDataType.DataSet)
                    row.Cells["Value"].ReadOnly = true;
            }
        }

        /// <summary>The values of the rows written into the set.</summary>
        private void ReadGrid()
        {
            foreach (DataGridViewRow row in dgData.Rows)
            {
                RuleParameter rp = row.Cells["RuleParameter"].Value as RuleParameter;
                object value = row.Cells["Value"].Value;
                if (rp == null || rp.Separtator)
                    continue;
                if (rp.DataSource != null && rp.DataSource.DataSourceType == DataSourceDataType.DataSet)
                    continue;
                if (rp.DataSource != null && rp.DataSource.DataTable != null)
                {
                    // A list value becomes a one-item ValueStrings and ValueString holds the same
                    // text: "B" gives ["B"] and "B", while no choice gives an empty list and an
                    // empty string.
                    rp.DataSource.ValueStrings = value == null ? new System.Collections.Generic.List<string>() : new System.Collections.Generic.List<string>() { value.ToString() };
                    rp.ValueString = rp.DataSource.ValueStrings_ToString();
                }
                else
                {
                    // Check boxes hold a bool, so ValueString becomes "True" or "False", which
                    // FillGrid parses back.
                    rp.ValueString = value == null ? string.Empty : value.ToString();
                }
            }
        }

        private void FormExtendedRuleParameters_Load(object sender, EventArgs e)
        {
            if (LocateOnMousePoint)
            {
                StartPosition = FormStartPosition.Manual;
                Location = Cursor.Position;
            }
        }

        private void dgData_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
                ExternalCellClickEventHandler?.Invoke(sender, e);
        }

        private void dgData_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Check boxes and lists commit on every change instead of on leaving the cell, so a
            // click goes straight into the value.
            if (dgData.CurrentCell is DataGridViewCheckBoxCell || dgData.CurrentCell is DataGridViewComboBoxCell)
                dgData.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The edit is ended first so that a text cell still being typed in is included in
            // ReadGrid.
            dgData.EndEdit();
            ReadGrid();
            CancelEventArgs args = new CancelEventArgs();
            ExternalFormValidator?.Invoke(_ruleParameterSet, args);
            if (args.Cancel)
                return;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void buttonConfigurations_Click(object sender, EventArgs e)
        {
            ExitCode = FormExitCodes.SetConfiguration;
            // The dialog closes with Retry and ExitCode set, and the grid is not read, so edits
            // made here are not written into the set.
            DialogResult = DialogResult.Retry;
            Close();
        }
    }
}
