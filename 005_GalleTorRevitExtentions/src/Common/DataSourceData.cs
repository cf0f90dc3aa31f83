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
    }
}
