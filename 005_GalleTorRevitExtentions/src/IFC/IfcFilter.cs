using Autodesk.Revit.DB;
using ElementCategoryFilter = GalleTor.ElementUtils.SelectionFilter.ElementCategoryFilter;

namespace GalleTor.Revit.Extentions.IFC
{
    /// <summary>
    /// Lets the user pick only placeholders of the given categories.
    /// </summary>
    public class IfcFilter : ElementCategoryFilter
    {
        public IfcFilter(BuiltInCategory[] categories, bool allowReferences) : base(categories, allowReferences)
        {
        }
    }
}
