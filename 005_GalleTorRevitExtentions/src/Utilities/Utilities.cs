using Autodesk.Revit.DB;
using GalleTor.ElementUtils;

namespace GalleTor.Revit.Extentions.Utilities
{
    public static class Utilities
    {
        /// <summary>The name of the category in the document (its label, as Revit shows it).</summary>
        public static string GetLabelFor(this Document document, BuiltInCategory builtInCategory)
        {
            Category category = CategoryUtils.GetCategory(document, builtInCategory);
            return category == null ? builtInCategory.ToString() : category.Name;
        }
    }
}
