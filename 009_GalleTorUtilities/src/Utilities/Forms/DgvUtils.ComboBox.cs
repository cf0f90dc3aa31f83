using System;
using System.Windows.Forms;

namespace GalleTor.Utilities
{
    public partial class DgvUtils
    {
        /// <summary>A value picked in a combo-box cell is committed at once, so the row holds it before the cell is left.</summary>
        public static void DataGridViewComboBox_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv != null && dgv.IsCurrentCellDirty && dgv.CurrentCell is DataGridViewComboBoxCell)
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>One click on a combo-box cell opens its list.</summary>
        public static void DataGridViewComboBox_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv == null || e.RowIndex < 0 || e.ColumnIndex < 0 || !(dgv.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewComboBoxCell))
                return;
            dgv.CurrentCell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (dgv.BeginEdit(true))
            {
                ComboBox comboBox = dgv.EditingControl as ComboBox;
                if (comboBox != null)
                    comboBox.DroppedDown = true;
            }
        }
    }
}
