using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils.StorageClasses
{
    /// <summary>
    /// A message about an element, for reports that select the element.
    /// </summary>
    public class ElementAndMessage
    {
        public string Message;
        public Element oElement;

        public ElementAndMessage(string message, Element element)
        {
            Message = message;
            oElement = element;
        }
    }
}
