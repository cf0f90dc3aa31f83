using Autodesk.Revit.DB;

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
    }
}
