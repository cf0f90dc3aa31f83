using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// The grid of the openings' browser: the group columns (read only) and the visible columns, each row coloured
    /// by its change type, with the helper columns hidden; rows marked not visible (ZALTEZARowVisible false) are
    /// left out, and so are the hosts' rows (those without an OpeningInfo) unless showHostRows.
    /// </summary>
    public class ShowDataTableOpenings : IDislapayDataTable
    {
        public bool showHostRows;

        static readonly List<string> HelperColumns = new List<string> { "UNIQUE_ID", "OpeningInfo", "ZALTEZARowVisible", "PelreLiaHasWHParam",
            "IS_VIRTUAL_ROW", "COPseudoUID", "PelreLiaElementPair", "PelreLiaCutOut", "ZALTEZAElementHIDParameters", "ZALTEZAElementHid",
            "ZALTEZAElementHIDAllParameters", GlobalParametersOpenings.ChangeTypeOpeningFiledName, GlobalParametersOpenings.ColumnName_DamperInfoWithChanges };

        public DataTable GetTmpTable(DataTable dataTable, List<string> groupFields, List<string> visibleColumns)
        {
            DataTable t = new DataTable();
            foreach (string key in groupFields.Where(k => dataTable.Columns.Contains(k) && !t.Columns.Contains(k)))
                t.Columns.Add(key, dataTable.Columns[key].DataType).ReadOnly = true;
            IEnumerable<DataColumn> columns = dataTable.Columns.Cast<DataColumn>()
                .Where(c => visibleColumns == null || visibleColumns.Contains(c.ColumnName));
            foreach (DataColumn column in columns.Where(c => !t.Columns.Contains(c.ColumnName)))
                t.Columns.Add(column.ColumnName, column.DataType);
            return t;
        }

        public void ShowTmpTable(DataTable t, bool RefreshDataNeeded, DataGridView dataGridView, List<string> _groupFields, DataTable _dataTable,
            ParameterDataManager ParameterData, EventHandler DataSourceChanged, Dictionary<string, int> _columnsWidths)
        {
            if (!RefreshDataNeeded)
                return;
            foreach (DataRow row in t.Rows.Cast<DataRow>().ToList())
            {
                bool hidden = t.Columns.Contains("ZALTEZARowVisible") && row["ZALTEZARowVisible"] is bool visible && !visible;
                bool host = t.Columns.Contains("OpeningInfo") && !(row["OpeningInfo"] is OpeningInfo);
                if (hidden || (host && !showHostRows))
                    t.Rows.Remove(row);
            }
            dataGridView.DataSource = null;
            dataGridView.DataSource = t;
            if (ParameterData != null)
                ParameterData.SetToolTips(ref dataGridView);
            foreach (string key in _groupFields.Where(k => dataGridView.Columns.Contains(k)))
                dataGridView.Columns[key].DefaultCellStyle.BackColor = GlobalColorValues.GroupingParameter;
            foreach (string name in HelperColumns.Where(n => dataGridView.Columns.Contains(n)))
                dataGridView.Columns[name].Visible = false;
            foreach (KeyValuePair<string, int> width in _columnsWidths.Where(w => dataGridView.Columns.Contains(w.Key)))
                dataGridView.Columns[width.Key].Width = width.Value;
            if (t.Columns.Contains(GlobalParametersOpenings.ChangeTypeOpeningFiledName))
            {
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    if (row.Cells[GlobalParametersOpenings.ChangeTypeOpeningFiledName].Value is ElementChangeType changeType)
                        row.DefaultCellStyle.BackColor = ElementChangeTypeUtils.GetDataGridViewGroupingColor(changeType);
                }
            }
            DataSourceChanged?.Invoke(dataGridView, EventArgs.Empty);
        }
    }
}
