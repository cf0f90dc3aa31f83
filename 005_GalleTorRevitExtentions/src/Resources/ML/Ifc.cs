/*
 * Holds the string-table keys of the IFC placeholder messages, which are looked up through
 * ML.GetString.
 */
namespace GalleTor.Revit.Extentions.Resources.ML
{
    /// <summary>
    /// The string keys of the IFC placeholders to pipes and ducts.
    /// </summary>
    public static class Ifc
    {
        /// <summary>
        /// Numbered message keys, each valued "ifcMessage" plus its number.
        /// </summary>
        public const string message001 = "ifcMessage001";
        public const string message002 = "ifcMessage002";
        public const string message003 = "ifcMessage003";
        public const string message004 = "ifcMessage004";
        public const string message005 = "ifcMessage005";
        public const string message006 = "ifcMessage006";
        public const string message007 = "ifcMessage007";
        public const string message008 = "ifcMessage008";
        public const string message009 = "ifcMessage009";
        /// <summary>
        /// Named keys for deleting elements and for a wrong size.
        /// </summary>
        public const string messageDeleteElements = "ifcMessageDeleteElements";
        public const string messageWrongSize = "ifcMessageWrongSize";
    }
}
