/*
 * Contract that builds a reduced DataTable from a source table, its grouping fields and visible
 * columns, and shows such a table in a DataGridView with stored column widths.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    public interface IDislapayDataTable
    {
        DataTable GetTmpTable(DataTable dataTable, List<string> groupFields, List<string> visibleColumns);

        void ShowTmpTable(DataTable t, bool RefreshDataNeeded, 
            DataGridView dataGridView, List<string> _groupFields, DataTable _dataTable, ParameterDataManager ParameterData, 
            System.EventHandler DataSourceChanged, Dictionary<string, int> _columnsWidths);
    }
}
