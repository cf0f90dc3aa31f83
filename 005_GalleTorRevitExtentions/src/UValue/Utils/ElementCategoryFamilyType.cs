namespace GalleTor.Revit.Extentions.UValue.Utils
{
    /// <summary>A category, family and type combination found among the model's elements.</summary>
    public class ElementCategoryFamilyType
    {
        public string elementCategory;
        public string familyName;
        public string familyType;

        public ElementCategoryFamilyType(string elementCategory, string familyName, string familyType)
        {
            this.elementCategory = elementCategory;
            this.familyName = familyName;
            this.familyType = familyType;
        }
    }
}
