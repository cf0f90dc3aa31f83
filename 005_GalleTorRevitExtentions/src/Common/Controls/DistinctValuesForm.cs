using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Shows the distinct values of some grid columns, one list a column under the column's caption, to pick
    /// the values to filter by.
    /// </summary>
    public class DistinctValuesForm : FormShowData
    {
        readonly Dictionary<string, string> _headers;

        /// <summary>headers: the caption of each column of the table, by column name.</summary>
        public DistinctValuesForm(DataTable dataTable, Dictionary<string, string> headers)
            : base(dataTable.DefaultView, Ac.Mui.Localization.GetString("menuItemDistinctValues"), DataGridViewSelectionMode.CellSelect, true)
        {
            _headers = headers;
            HideMessage = true;
            dataGrid.DataBindingComplete += (sender, e) => SetColumns();
            SetColumns();
        }

        /// <summary>The picked cells that hold a value; each cell's column is named as the grid column it lists.</summary>
        public List<DataGridViewCell> SelectedCells
        {
            get
            {
                return dataGrid.SelectedCells.Cast<DataGridViewCell>()
                    .Where(c => c.Value != null && !(c.Value is DBNull))
                    .OrderBy(c => c.ColumnIndex).ThenBy(c => c.RowIndex).ToList();
            }
        }

        void SetColumns()
        {
            foreach (DataGridViewColumn column in dataGrid.Columns)
            {
                // Each column is a list of its own, so sorting one must not move the others.
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                if (_headers != null && _headers.TryGetValue(column.Name, out string header))
                    column.HeaderText = header;
            }
        }
    }
}
