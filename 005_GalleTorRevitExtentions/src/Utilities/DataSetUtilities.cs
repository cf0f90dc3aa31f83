using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.Revit.Extentions.Common.Controls;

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

        /// <summary>A DataView sort over the fields in their order, for example [Level] ASC, [Mark] ASC.</summary>
        public static string GetSortString4DataView(List<string> fields)
        {
            return string.Join(", ", fields.Select(f => "[" + f.Replace("]", "\\]") + "] ASC"));
        }

        /// <summary>A row filter with the field and value of each tree tag; a null value matches the empty text.</summary>
        public static List<KeyValue> GetKeyValueList4RowFilter(List<BidBrowserTreeViewTag> tags)
        {
            return tags.Where(t => t != null).Select(t => new KeyValue(t.FieldName, t.FieldValue == null ? "" : t.FieldValue.ToString())).ToList();
        }

        /// <summary>A row filter with the field and value of each tag of the openings' trees.</summary>
        public static List<KeyValue> GetKeyValueList4RowFilter(List<Common.Controls.Modify3.Classes.TreeViewTag> tags)
        {
            return GetKeyValueList4RowFilter(tags.Cast<BidBrowserTreeViewTag>().ToList());
        }

        /// <summary>The field's value as a yes/no; false when the row lacks the field or holds no value there.</summary>
        public static bool GetValueBool(DataRow row, string fieldName)
        {
            if (!row.Table.Columns.Contains(fieldName) || row.IsNull(fieldName))
                return false;
            return System.Convert.ToBoolean(row[fieldName]);
        }
    }
}
