using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementUtils
{
    public static class CategoryUtils
    {
        /// <summary>
        /// The built-in category the category stands for; its id is the enum's value.
        /// </summary>
        public static BuiltInCategory GetBuiltInCategory(Category category)
        {
            return (BuiltInCategory)category.Id.IntegerValue;
        }

        /// <summary>
        /// The categories of the active document by name: those of the ids, or without ids the categories
        /// of its elements (views aside).
        /// </summary>
        public static Dictionary<string, Category> ChooseCategory(UIApplication uiApp, HashSet<int> categoryIds)
        {
            Document document = uiApp.ActiveUIDocument.Document;
            IEnumerable<Category> categories = categoryIds != null && categoryIds.Count > 0
                ? categoryIds.Select(id => GetCategory(document, (BuiltInCategory)id))
                : new FilteredElementCollector(document).WhereElementIsNotElementType().Where(e => !(e is View)).Select(e => e.Category);
            var result = new Dictionary<string, Category>();
            foreach (Category category in categories)
            {
                if (category != null && !result.ContainsKey(category.Name))
                    result.Add(category.Name, category);
            }
            return result;
        }

        public static Category GetCategory(Document document, BuiltInCategory category)
        {
            return VentmasterImporter.Utilities.CategoryUtils.GetCategory(document, category);
        }

        /// <summary>
        /// The categories of the elements, each once, in the order they first come.
        /// </summary>
        public static List<Category> ExtractAvailableCategoriesFromElements(List<Element> elements)
        {
            return elements.Where(e => e != null && e.Category != null).Select(e => e.Category)
                .GroupBy(c => c.Id.IntegerValue).Select(g => g.First()).ToList();
        }

        /// <summary>
        /// The categories that project parameters can be bound to.
        /// </summary>
        public static List<Category> FilterOutCategoriesWHichDoNotAllowBounding(List<Category> categories)
        {
            return categories.Where(c => c != null && c.AllowsBoundParameters).ToList();
        }
    }
}
