using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.Normatives
{
    /// <summary>
    /// A general parameter to give elements: its name, type, binding and the value written, in the document's
    /// display units for numbers with a unit.
    /// </summary>
    public class GeneralParameterItem
    {
        public string Name = "";
        public ParameterType ParameterType = ParameterType.Text;
        public bool Instance = true;
        public string Value = "";
    }
}
