using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Forms;

namespace GalleTor.Revit.Extentions.Utilities
{
    public static partial class FamilySymbolSelectionUtils
    {
        /// <summary>
        /// Asks for one of the document's family types of the category to place openings with; null when none is
        /// chosen. The category browser controller is the dialog's caller-side state and isn't needed by the list.
        /// </summary>
        public static FamilySymbol PromptUserToSelectFamilySymbolOpening(UIApplication uiApp, BuiltInCategory category, string caption, CategoryBrowserController categoryBrowserController)
        {
            return PromptUserToSelectFamilySymbol(uiApp, category, caption);
        }
    }
}
