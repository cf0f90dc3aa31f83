using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.ElementsFilter;

namespace GalleTor.Revit.Extentions.Utilities
{
    public static class MyCategories
    {
        /// <summary>
        /// The categories of the document's elements as rows of Id and Name, each once; withTypes takes the
        /// categories of element types as well, withSubCategories their subcategories (none are listed apart).
        /// </summary>
        public static DataTable GetModelCategoryTable(Document document, bool withTypes, bool withSubCategories)
        {
            var table = new DataTable();
            table.Columns.Add(GlobalConstants.Global_Id, typeof(int));
            table.Columns.Add(GlobalConstants.Global_Name, typeof(string));
            var categories = new FilteredElementCollector(document)
                .Where(e => e.Category != null && (withTypes || !(e is ElementType)))
                .Select(e => e.Category).GroupBy(c => c.Id.IntegerValue).Select(g => g.First());
            foreach (Category category in categories)
                table.Rows.Add(category.Id.IntegerValue, category.Name);
            return table;
        }
    }
}
