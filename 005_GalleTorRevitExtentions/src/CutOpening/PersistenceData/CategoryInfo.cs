using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    /// <summary>
    /// An element's category, by id and name; two are equal when their ids are, as the pairs are grouped by it.
    /// </summary>
    public class CategoryInfo
    {
        public int Id;
        public string Name;

        public CategoryInfo()
        {
        }

        public CategoryInfo(Element element)
        {
            if (element != null && element.Category != null)
            {
                Id = element.Category.Id.IntegerValue;
                Name = element.Category.Name;
            }
        }

        public override bool Equals(object obj)
        {
            CategoryInfo other = obj as CategoryInfo;
            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }
}
