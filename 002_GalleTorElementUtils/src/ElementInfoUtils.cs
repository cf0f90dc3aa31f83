using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public static class ElementInfoUtils
    {
        /// <summary>
        /// The element's type, looked up in document or else in the element's own document.
        /// </summary>
        public static Element GetObjectTypeAsElement(Element element, Document document = null)
        {
            if (element == null)
                return null;
            return CollectorUtils.GetElement(document ?? element.Document, element.GetTypeId());
        }
    }
}
