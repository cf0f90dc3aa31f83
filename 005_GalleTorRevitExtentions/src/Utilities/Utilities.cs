using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Utilities
{
    public static class Utilities
    {
        /// <summary>
        /// The name the document gives the category.
        /// </summary>
        public static string GetLabelFor(Document document, BuiltInCategory category)
        {
            return Category.GetCategory(document, category).Name;
        }
    }
}
