using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils.StorageClasses
{
    /// <summary>
    /// A parameter of an element, by its id, whose value on the element a schedule filters by; with IsHiddenField
    /// the schedule field that carries the filter is hidden when the schedule had to add it.
    /// </summary>
    public class ElementAndParameter
    {
        public Element Element;
        public ElementId ParameterId;
        public bool IsHiddenField;

        public ElementAndParameter(Element element, ElementId parameterId, bool isHiddenField)
        {
            Element = element;
            ParameterId = parameterId;
            IsHiddenField = isHiddenField;
        }
    }
}
