using System.Collections.Generic;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance
{
    /// <summary>
    /// The fields the grid offers for a choice (grouping or sorting), and the settings file under
    /// SerializationName in which the choice made from them is kept.
    /// </summary>
    public class ElementFilter
    {
        public List<Field> Fields { get; set; } = new List<Field>();
        /// <summary>The groups the fields belong to (Field.GroupCollection names them).</summary>
        public List<Group> Groups { get; set; } = new List<Group>();
        public string SerializationName { get; set; }

        /// <summary>The choice kept in the settings file; null when none is kept.</summary>
        public ElementFilterSelected DeserializeSelected()
        {
            return ApplicationData.DeserializeXml(typeof(ElementFilterSelected), SerializationName) as ElementFilterSelected;
        }

        public void SerializeSelected(ElementFilterSelected selected)
        {
            ApplicationData.SerializeXml(selected, SerializationName);
        }
    }

    /// <summary>A field to choose: the column's name and the localization key of its caption.</summary>
    public class Field
    {
        public string Name { get; set; }
        public string mlCode { get; set; }
        /// <summary>The names of the groups the field belongs to.</summary>
        public List<string> GroupCollection { get; set; } = new List<string>();
    }

    /// <summary>A group of fields, by its name.</summary>
    public class Group
    {
        public string Name { get; set; }
    }
}
