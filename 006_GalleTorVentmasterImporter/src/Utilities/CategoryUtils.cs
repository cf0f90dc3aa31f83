/*
 * Gets a document's category for a built-in category, returning null when the lookup throws.
 */
using Autodesk.Revit.DB;

namespace GalleTor.VentmasterImporter.Utilities
{
    public static class CategoryUtils
    {
        public static Category GetCategory(Document document, BuiltInCategory category)
        {
            try
            {
                return document.Settings.Categories[category];
            }
            catch { }
            return null;
        }
    }
}
