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
    }
}
