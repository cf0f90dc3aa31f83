using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.ElementData
{
    /// <summary>
    /// The group and number keys and the numbers an element got in the last run of one category and mark
    /// parameter, which non-compact numbering reuses.
    /// </summary>
    [Serializable]
    public class SMLastSortData
    {
        public string CategoryName;
        public string ParameterName;
        public SMLastSortDataItems DataItems = new SMLastSortDataItems();

        public SMLastSortData() { }

        public SMLastSortData(string categoryName, string parameterName)
        {
            CategoryName = categoryName;
            ParameterName = parameterName;
        }

        /// <summary>
        /// The key under which the data is kept in SMElementData, e.g. "Doors:Mark".
        /// </summary>
        public static string GetName(string categoryName, string parameterName)
        {
            return categoryName + ":" + parameterName;
        }

        public string GetName()
        {
            return GetName(CategoryName, ParameterName);
        }

        public string Serialize()
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(SMLastSortData)).Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Null when the text is no data of this kind.
        /// </summary>
        public static SMLastSortData DeSerialize(string text)
        {
            try
            {
                using (StringReader reader = new StringReader(text))
                {
                    return new XmlSerializer(typeof(SMLastSortData)).Deserialize(reader) as SMLastSortData;
                }
            }
            catch
            {
                return null;
            }
        }
    }

    [Serializable]
    public class SMLastSortDataItem
    {
        public string Name;
        public string Value;

        public SMLastSortDataItem() { }

        public SMLastSortDataItem(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    [Serializable]
    public class SMLastSortDataItems : List<SMLastSortDataItem>
    {
        public bool ContainsKey(string name)
        {
            return this.Any(x => x.Name == name);
        }

        /// <summary>
        /// The value of the first item of that name; DBNull where it had none, so it goes into a table cell.
        /// </summary>
        public object GetValue(string name)
        {
            SMLastSortDataItem item = this.FirstOrDefault(x => x.Name == name);
            if (item == null || item.Value == null)
                return DBNull.Value;
            return item.Value;
        }
    }
}
