using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GalleTor.Utilities
{
    public static class DgvUtils
    {
        /// <summary>The rows that are selected, or that hold a selected cell, in grid order.</summary>
        public static List<DataGridViewRow> GetSelectedRows(DataGridView dgv)
        {
            return dgv.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow)
                .Concat(dgv.SelectedRows.Cast<DataGridViewRow>()).Distinct().OrderBy(r => r.Index).ToList();
        }
    }
}
