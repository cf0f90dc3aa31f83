/*
 * Fetches an element by id, giving null for a null document or when the lookup throws, so callers
 * need only a null check.
 */
using Autodesk.Revit.DB;

namespace GalleTor.VentmasterImporter.Utilities
{
    public static class CollectorUtils
    {
        public static Element GetElement(Document oDocument, ElementId elementId)
        {
            try
            {
                if (oDocument != null)
                    return oDocument.GetElement(elementId);
            }
            catch { return null; }
            return null;
        }
    }
}
