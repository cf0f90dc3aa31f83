using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Migrate2013.Schedules
{
    /// <summary>
    /// A parameter of a schedule's field, with the element whose value of it the schedule filters by;
    /// ParameterId is a built-in parameter's id unless IsShared.
    /// </summary>
    public class ElementAndParameter
    {
        public Element Element { get; }
        public ElementId ParameterId { get; }
        public bool IsShared { get; }

        public ElementAndParameter(Element element, ElementId parameterId, bool isShared)
        {
            Element = element;
            ParameterId = parameterId;
            IsShared = isShared;
        }
    }
}
