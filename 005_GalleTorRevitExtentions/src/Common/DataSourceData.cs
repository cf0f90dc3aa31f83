using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.Common
{
    /// <summary>
    /// The list a rule parameter's value is chosen from: a table whose ValueName column is stored, whose
    /// DisplayName column is shown and whose ObjectValueName column holds the object behind a row. ValueStrings
    /// are the display names chosen.
    /// </summary>
    public class DataSourceData
    {
        [XmlIgnore]
        public DataTable DataTable;
        public string ValueName;
        public string DisplayName;
        public string ObjectValueName;
        public string SortName;
        public List<string> ValueStrings;

        public string ValueStrings_ToString()
        {
            return ValueStrings == null ? string.Empty : string.Join("; ", ValueStrings);
        }

        /// <summary>The values of the rows whose display names are chosen, in the same form as ValueStrings_ToString.</summary>
        public string GetValueByDisplayName()
        {
            if (DataTable == null || ValueStrings == null)
                return ValueStrings_ToString();
            return string.Join("; ", ValueStrings.Select(name => DataTable.Rows.Cast<DataRow>()
                .FirstOrDefault(r => r[DisplayName]?.ToString() == name)?[ValueName]?.ToString() ?? name));
        }

        /// <summary>DataSet: the values are chosen in a list (DataSet holds the table DataTableName and the chosen rows).</summary>
        public DataSourceDataType DataSourceType;
        [XmlIgnore]
        public DataSet DataSet;
        public string DataTableName;

        /// <summary>The object of the row whose display name is the chosen one (the first of ValueStrings); null when none is.</summary>
        public object GetObjectValueBySelectedDisplayName()
        {
            return ValueStrings == null || ValueStrings.Count == 0 ? null : GetObjectValueByName(ValueStrings[0]);
        }

        /// <summary>The object of the row with this display name; null when no row has it.</summary>
        public object GetObjectValueByName(string displayName)
        {
            DataRow row = DataTable?.Rows.Cast<DataRow>().FirstOrDefault(r => r[DisplayName]?.ToString() == displayName);
            return row == null || row[ObjectValueName] == System.DBNull.Value ? null : row[ObjectValueName];
        }
    }
}
