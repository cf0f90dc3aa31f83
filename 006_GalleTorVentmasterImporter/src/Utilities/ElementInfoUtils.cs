/*
 * Returns the type element of an element by taking its type id and fetching it from the element's
 * own document through CollectorUtils; a null element or any exception gives null.
 */
using Autodesk.Revit.DB;

namespace GalleTor.VentmasterImporter.Utilities
{
    public static class ElementInfoUtils
    {
        public static Element GetObjectTypeAsElement(Element element, Document doc = null)
        {
            try
            {
                if (element != null)
                {
                    ElementId elementId = element.GetTypeId();
                    if (doc == null)
                        return CollectorUtils.GetElement(element.Document, elementId);
                    else
                        return CollectorUtils.GetElement(element.Document, elementId);
                }
            }
            catch { }
            return null;
        }
    }
}
