using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.Forms;

namespace GalleTor.Revit.Extentions.Utilities
{
    public static partial class FamilySymbolSelectionUtils
    {
        /// <summary>
        /// Asks for one of the document's family types to place openings with: those of the category and, as the
        /// category browser offers them, of the other structural opening categories (windows, doors); null when
        /// none is chosen. The category browser controller is the dialog's caller-side state and isn't needed by the list.
        /// </summary>
        public static FamilySymbol PromptUserToSelectFamilySymbolOpening(UIApplication uiApp, BuiltInCategory category, string caption, CategoryBrowserController categoryBrowserController)
        {
            var categories = new HashSet<int>(GlobalParametersOpenings.StructuralOpeningCategories) { (int)category };
            List<FamilySymbol> symbols = new FilteredElementCollector(uiApp.ActiveUIDocument.Document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .Where(fs => fs.Category != null && categories.Contains(fs.Category.Id.IntegerValue)).ToList();
            return PromptToSelectFamilySymbol(uiApp, caption, symbols);
        }
    }
}
