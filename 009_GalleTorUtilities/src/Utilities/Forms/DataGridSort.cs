using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GalleTor.Utilities
{
    /// <summary>
    /// Sorts a grid by the column whose header is clicked: ascending first, then the other way round on each
    /// further click of the same header, with the sort glyph showing the direction. Only columns whose SortMode
    /// is Programmatic: the grid sorts Automatic ones by itself, and NotSortable ones stay as they are.
    /// </summary>
    public class DataGridSort
    {
        public event EventHandler DataSortChanged;

        public void SortHandlerFormsWithSortGlyphDirection(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            if (dataGridView == null || e.Button != MouseButtons.Left || e.ColumnIndex < 0)
                return;

            DataGridViewColumn column = dataGridView.Columns[e.ColumnIndex];
            if (column.SortMode != DataGridViewColumnSortMode.Programmatic)
                return;

            ListSortDirection direction = column.HeaderCell.SortGlyphDirection == SortOrder.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;

            dataGridView.Sort(column, direction);

            foreach (DataGridViewColumn c in dataGridView.Columns)
                c.HeaderCell.SortGlyphDirection = SortOrder.None;
            column.HeaderCell.SortGlyphDirection = direction == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;

            DataSortChanged?.Invoke(dataGridView, EventArgs.Empty);
        }
    }
}
