using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.InsertElements.InsertElements
{
    /// <summary>
    /// Root object read from CategoryList.xml: the categories whose family types can be inserted by rule.
    /// </summary>
    public class CategoryList
    {
        public List<CategoryListItem> Categories;
    }

    /// <summary>
    /// A category to insert, the category of the elements its rules place it by (windows for radiators) and the
    /// rules it may use.
    /// </summary>
    public class CategoryListItem
    {
        public BuiltInCategory Category;
        public BuiltInCategory RelatedCategory;
        public List<ElementInserRulesType> Rules;
    }
}
