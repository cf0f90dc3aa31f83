using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.InsertElements.InsertElements
{
    /// <summary>
    /// The family types chosen for insertion, each with the category item that lists its rules.
    /// </summary>
    public class FamilySymbolsData
    {
        public List<FamilySymbol> FamilySymbols = new List<FamilySymbol>();
        public List<CategoryListItem> CategoryItems = new List<CategoryListItem>();
    }
}
