using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils.StorageClasses
{
    /// <summary>
    /// A value to be written into one parameter of an element.
    /// </summary>
    public class ElementParameterAndObject
    {
        public Element Element;
        public Parameter Param;
        public object Value;

        public ElementParameterAndObject(Element element, Parameter param, object value)
        {
            Element = element;
            Param = param;
            Value = value;
        }
    }
}
