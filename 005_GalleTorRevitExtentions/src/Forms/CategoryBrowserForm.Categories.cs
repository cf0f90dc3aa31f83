using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Forms
{
    public partial class CategoryBrowserForm
    {
        /// <summary>
        /// The categories to choose family types from: those of the family types loaded in the document and the
        /// extended ones (when given), limited to the ids of categoryIdsSelections when that is not empty.
        /// </summary>
        public static void FillCategories(Document doc, ref HashSet<ElementId> selectedCategoryIds, HashSet<BuiltInCategory> extendedCategories, List<int> categoryIdsSelections)
        {
            if (selectedCategoryIds == null)
            {
                selectedCategoryIds = new HashSet<ElementId>();
            }
            foreach (FamilySymbol fs in new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>())
            {
                if (fs.Category != null)
                {
                    selectedCategoryIds.Add(fs.Category.Id);
                }
            }
            if (extendedCategories != null)
            {
                foreach (BuiltInCategory bic in extendedCategories)
                {
                    selectedCategoryIds.Add(new ElementId(bic));
                }
            }
            if (categoryIdsSelections != null && categoryIdsSelections.Count > 0)
            {
                selectedCategoryIds.RemoveWhere(id => !categoryIdsSelections.Contains(id.IntegerValue));
            }
        }
    }
}
