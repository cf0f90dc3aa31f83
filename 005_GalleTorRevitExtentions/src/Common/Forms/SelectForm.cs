/*
 * Fills a grid on load from one table of a data set and checks the rows that also appear in the
 * chosen table. On OK, rewrites the chosen table from the checked rows. Each grid row's Tag is its
 * source DataRow, which moves with the row when it is reordered and is what OK imports.
 * VisibleColumns and VisibleColumnsHeaders are read only on Load, so set them before showing the
 * form.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;

namespace GalleTor.Revit.Extentions.Common.Forms
{
    /// <summary>
    /// Rows of a table of the data set checked or not; OK writes the checked rows, in the order shown, into the
    /// table of the chosen rows (selectedTableName). The move panel moves the current row up or down.
    /// </summary>
    public partial class SelectForm : Form
    {
        private DataSet _dataSet;
        private string _tableName;
        private string _selectedTableName;

        public string[] VisibleColumns { get; set; }
        public string[] VisibleColumnsHeaders { get; set; }

        public DataGridViewAutoSizeColumnsMode AutoSizeColumnsMode
        {
            get { return dataGridView.AutoSizeColumnsMode; }
            set { dataGridView.AutoSizeColumnsMode = value; }
        }

        public SelectForm(ref DataSet dataSet, string tableName, string selectedTableName)
        {
            InitializeComponent();
            Localization.SetControlsText(this);
            _dataSet = dataSet;
            _tableName = tableName;
            _selectedTableName = selectedTableName;
        }

        public void HidePanelMove()
        {
            panelMove.Visible = false;
        }

        private void SelectForm_Load(object sender, EventArgs e)
        {
            DataTable table = _dataSet.Tables[_tableName];
            DataTable selected = _dataSet.Tables[_selectedTableName];
            // Without VisibleColumns, every column of the table is shown. Headers fall back to the
            // column name where VisibleColumnsHeaders is missing or too short.
            string[] columns = VisibleColumns ?? table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            for (int i = 0; i < columns.Length; i++)
            {
                int index = dataGridView.Columns.Add(columns[i], VisibleColumnsHeaders != null && i < VisibleColumnsHeaders.Length ? VisibleColumnsHeaders[i] : columns[i]);
                // Data columns are read-only, so the check box column, cell 0, is the only
                // editable one.
                dataGridView.Columns[index].ReadOnly = true;
            }
            foreach (DataRow dr in table.Rows)
            {
                // A row is checked when some chosen row matches it in every shown column, compared
                // as text. With only Name shown, a chosen row named A checks each row named A.
                bool isSelected = selected.Rows.Cast<DataRow>().Any(s => columns.All(c => Equals(s[c]?.ToString(), dr[c]?.ToString())));
                int index = dataGridView.Rows.Add(new object[] { isSelected }.Concat(columns.Select(c => dr[c])).ToArray());
                dataGridView.Rows[index].Tag = dr;
            }
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
            MoveCurrentRow(-1);
        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            MoveCurrentRow(1);
        }

        private void MoveCurrentRow(int step)
        {
            DataGridViewRow row = dataGridView.CurrentRow;
            if (row == null || row.Index + step < 0 || row.Index + step >= dataGridView.Rows.Count)
                return;
            int index = row.Index + step;
            // Removing shifts later rows up, so inserting at index lands one place on. For rows A,
            // B, C with B current and step 1, index is 2, removing gives A, C, and inserting gives
            // A, C, B.
            dataGridView.Rows.Remove(row);
            dataGridView.Rows.Insert(index, row);
            dataGridView.CurrentCell = row.Cells[0];
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Commits a check box still being edited, so the last click counts.
            dataGridView.EndEdit();
            DataTable selected = _dataSet.Tables[_selectedTableName];
            selected.Rows.Clear();
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (Convert.ToBoolean(row.Cells[0].Value))
                    selected.ImportRow((DataRow)row.Tag);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
