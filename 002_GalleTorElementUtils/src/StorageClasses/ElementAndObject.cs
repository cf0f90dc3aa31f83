using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils.StorageClasses
{
    /// <summary>
    /// A value computed for an element, to be written into one of its parameters.
    /// </summary>
    public class ElementAndObject
    {
        public Element Element;
        public object Value;

        public ElementAndObject(Element element, object value)
        {
            Element = element;
            Value = value;
        }
    }
}
