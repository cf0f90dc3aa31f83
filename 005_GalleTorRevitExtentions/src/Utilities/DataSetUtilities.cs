using System.Data;

namespace GalleTor.Revit.Extentions.Utilities
{
    public static class DataSetUtilities
    {
        /// <summary>A RowFilter that matches a field's value as text, for example [Code] = 'A''1'.</summary>
        public static string GetString4RowFilter(string fieldName, object value)
        {
            return "[" + fieldName.Replace("]", "\\]") + "] = '" + (value?.ToString() ?? "").Replace("'", "''") + "'";
        }

        /// <summary>The current rows of the table whose field has this value.</summary>
        public static DataView GetDataView(DataTable table, string fieldName, object value)
        {
            return new DataView(table, GetString4RowFilter(fieldName, value), "", DataViewRowState.CurrentRows);
        }
    }
}
