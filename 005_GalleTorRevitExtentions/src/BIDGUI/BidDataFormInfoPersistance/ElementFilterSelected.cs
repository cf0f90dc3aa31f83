using System.Collections.Generic;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance
{
    /// <summary>
    /// A choice of fields in their order (the grid's grouping, or its sorting), as kept in an XML file; a saved
    /// grid configuration also carries its name and the UID that ties it to a schedule.
    /// </summary>
    public class ElementFilterSelected
    {
        public List<string> Fields { get; set; } = new List<string>();
        public List<string> Groups { get; set; } = new List<string>();
        public string ConfigurationName { get; set; }
        public string UID { get; set; }

        /// <summary>The choice in the file at the full path; null when the file is missing or unreadable.</summary>
        public static ElementFilterSelected DeserializeXml(string path)
        {
            return ApplicationData.DeserializeXmlFromPath(typeof(ElementFilterSelected), path) as ElementFilterSelected;
        }

        /// <summary>Writes the configuration name into the file, which is made when missing.</summary>
        public static void SetConfigurationName(string path, string configurationName)
        {
            ElementFilterSelected selected = DeserializeXml(path) ?? new ElementFilterSelected();
            selected.ConfigurationName = configurationName;
            ApplicationData.SerializeXmlWithPath(selected, path);
        }

        /// <summary>Writes the UID into the file, which is made when missing.</summary>
        public static void SetConfigurationUID(string path, string uid)
        {
            ElementFilterSelected selected = DeserializeXml(path) ?? new ElementFilterSelected();
            selected.UID = uid;
            ApplicationData.SerializeXmlWithPath(selected, path);
        }
    }
}
