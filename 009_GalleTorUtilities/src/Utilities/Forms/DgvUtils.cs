using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GalleTor.Utilities
{
    /// <summary>
    /// Grid helpers. An instance finds rows as the user types: hook DataGridView_SetCurrentCell to a grid's
    /// KeyPress and the rows are matched on the column KeyFieldName.
    /// </summary>
    public partial class DgvUtils
    {
        /// <summary>Typed keys that follow one another within this time make one search text.</summary>
        const int TypingPause = 1000;

        string _typed = string.Empty;
        int _lastKeyTime;

        /// <summary>The name of the column whose text the typed keys are matched with.</summary>
        public string KeyFieldName { get; set; }

        /// <summary>
        /// Makes current the first row whose KeyFieldName text starts with what the user has typed, without
        /// regard to case; a pause starts a new search text.
        /// </summary>
        public void DataGridView_SetCurrentCell(object sender, KeyPressEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv == null || char.IsControl(e.KeyChar) || string.IsNullOrEmpty(KeyFieldName) || !dgv.Columns.Contains(KeyFieldName))
                return;
            int now = Environment.TickCount;
            _typed = (now - _lastKeyTime > TypingPause ? string.Empty : _typed) + e.KeyChar;
            _lastKeyTime = now;
            DataGridViewRow row = dgv.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => Convert.ToString(r.Cells[KeyFieldName].Value ?? string.Empty)
                .StartsWith(_typed, StringComparison.CurrentCultureIgnoreCase));
            if (row != null && dgv.Columns[KeyFieldName].Visible)
            {
                dgv.CurrentCell = row.Cells[KeyFieldName];
                e.Handled = true;
            }
        }

        /// <summary>The rows that are selected, or that hold a selected cell, in grid order.</summary>
        public static List<DataGridViewRow> GetSelectedRows(DataGridView dgv)
        {
            return dgv.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow)
                .Concat(dgv.SelectedRows.Cast<DataGridViewRow>()).Distinct().OrderBy(r => r.Index).ToList();
        }

        /// <summary>The columns that hold a selected cell, in column order.</summary>
        public static List<DataGridViewColumn> GetSelectedColumns(DataGridView dgv)
        {
            return dgv.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningColumn).Distinct().OrderBy(c => c.Index).ToList();
        }

        /// <summary>The names of the columns that hold a selected cell, in column order.</summary>
        public static List<string> GetSelectedColumnsNames(DataGridView dgv)
        {
            return dgv.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningColumn).Distinct()
                .OrderBy(c => c.Index).Select(c => c.Name).ToList();
        }

        /// <summary>True when all the cells are in one column (so too when there are none).</summary>
        public static bool IsSelectedCellsOnSameColumn(DataGridViewSelectedCellCollection cells)
        {
            return cells.Cast<DataGridViewCell>().Select(c => c.ColumnIndex).Distinct().Count() <= 1;
        }

        /// <summary>True when all the cells are in one row (so too when there are none).</summary>
        public static bool IsSelectedCellsOnSameRow(DataGridViewSelectedCellCollection cells)
        {
            return cells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Distinct().Count() <= 1;
        }

        /// <summary>
        /// Sizes the visible columns to their cells and headers, at least minimumWidth wide; the columns that
        /// are hidden, or named in hiddenColumns, are left out of the sizing. With fixWidths the widths are
        /// set once, so that the user can change them; otherwise they follow the cells.
        /// </summary>
        public static void SetAutoColumnWidths(DataGridView dgv, List<string> hiddenColumns = null, int minimumWidth = 25, bool fixWidths = false)
        {
            foreach (DataGridViewColumn column in dgv.Columns)
            {
                if (!column.Visible || (hiddenColumns != null && hiddenColumns.Contains(column.Name)))
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    continue;
                }
                column.MinimumWidth = minimumWidth;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                if (fixWidths)
                {
                    int width = column.Width;
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    column.Width = width;
                }
            }
        }
    }
}
