/*
 * Restricts an interactive pick to elements whose category id, compared as an integer, matches one
 * of the given built-in categories. References pass only when allowReferences was set.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System.Linq;

namespace GalleTor.ElementUtils.SelectionFilter
{
    /// <summary>
    /// Lets the user pick only elements of the given categories.
    /// </summary>
    public class ElementCategoryFilter : ISelectionFilter
    {
        private readonly BuiltInCategory[] _categories;
        private readonly bool _allowReferences;

        public ElementCategoryFilter(BuiltInCategory[] categories, bool allowReferences = false, object context = null)
        {
            _categories = categories;
            _allowReferences = allowReferences;
        }

        public bool AllowElement(Element element)
        {
            // An element without a category is always refused.
            return element != null && element.Category != null && _categories.Any(c => (int)c == element.Category.Id.IntegerValue);
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return _allowReferences;
        }
    }
}
