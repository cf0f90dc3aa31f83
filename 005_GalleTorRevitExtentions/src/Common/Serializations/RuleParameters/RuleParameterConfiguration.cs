using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.Common.Serializations.RuleParameters
{
    public enum RuleParameterConfigurationFieldType
    {
        Text,
        ComboBox,
        ComboBoxCell,
        Boolean
    }

    /// <summary>A column of a rules grid: a text, a choice of the field's list (the same for the column, or a cell's own), or yes/no.</summary>
    public class RuleParameterConfigurationField
    {
        public string Name;
        public string Caption;
        public RuleParameterConfigurationFieldType FieldType;
        public bool Hidden;
        /// <summary>The value is an object, kept as its XML in the data column Name + Serialize_Postfix.</summary>
        public bool Serialize;
    }

    public class RuleParameterConfigurationFields
    {
        public string KeyFieldName;
        public List<RuleParameterConfigurationField> Fields = new List<RuleParameterConfigurationField>();
    }

    /// <summary>A tool's rules: the fields of the grid, the version of the layout and the rules as rows of Data.</summary>
    public class RuleParameterConfiguration
    {
        public int Version;
        public RuleParameterConfigurationFields Fields;
        public DataSet Data;

        /// <summary>The lists the choice fields offer, one table a field, named after it.</summary>
        [XmlIgnore]
        public DataSet FieldDataSources;
    }
}
