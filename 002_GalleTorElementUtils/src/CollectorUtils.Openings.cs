using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public static partial class CollectorUtils
    {
        /// <summary>The loaded family of that name; null when there is none.</summary>
        public static Family GetFamilyByName(Document document, string name)
        {
            return new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == name);
        }

        /// <summary>The family types of the category.</summary>
        public static List<FamilySymbol> GetFamilySymbolsOfCategory(Document document, BuiltInCategory category)
        {
            return new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).OfCategory(category).Cast<FamilySymbol>().ToList();
        }

        /// <summary>The type of that name in the family of that name, among the given types; null when none is.</summary>
        public static FamilySymbol GetFamilySymbolByNameAndFamilyName(string symbolName, string familyName, List<FamilySymbol> symbols)
        {
            return symbols.FirstOrDefault(s => s.Name == symbolName && s.FamilyName == familyName);
        }
    }
}
