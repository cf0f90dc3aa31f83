/*
 * Gathers family types from the document, labels each "Family : Type", sorts the labels and shows
 * them in a FormListSelector, returning the FamilySymbol picked. Candidates come either from one
 * built-in category of the active document or, through the extension method, from a set of
 * category ids narrowed by hosting behaviour; the openings variant builds its own list and then
 * uses the same dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Common.Controls;

namespace GalleTor.Revit.Extentions.Utilities
{
    /// <summary>
    /// Lets the user choose a family type ("Family : Type") from a list; null when the choice is cancelled or
    /// there is nothing to choose.
    /// </summary>
    public static partial class FamilySymbolSelectionUtils
    {
        public static FamilySymbol PromptToSelectFamilySymbol(UIApplication uiApp, string caption, List<FamilySymbol> familySymbols)
        {
            // Without candidates no dialog is shown at all.
            if (familySymbols == null || familySymbols.Count == 0)
            {
                return null;
            }
            // Each label is the key and the symbol itself the value, so the dialog hands back the
            // element rather than its text; sorting the labels orders by family name first, then
            // type name, and two types with the same label both stay in the list.
            List<KeyValuePair<string, object>> items = familySymbols
                .Select(fs => new KeyValuePair<string, object>(fs.FamilyName + " : " + fs.Name, fs))
                .OrderBy(item => item.Key).ToList();
            using (FormListSelector form = new FormListSelector(items))
            {
                // With no caption the form keeps its own title.
                if (!string.IsNullOrEmpty(caption))
                {
                    form.Text = caption;
                }
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The `as` cast gives null if the selected value is not a FamilySymbol.
                    return form.SelectedId as FamilySymbol;
                }
            }
            return null;
        }

        public static FamilySymbol PromptUserToSelectFamilySymbol(UIApplication uiApp, BuiltInCategory category, string caption)
        {
            List<FamilySymbol> symbols = new FilteredElementCollector(uiApp.ActiveUIDocument.Document)
                .OfClass(typeof(FamilySymbol)).OfCategory(category).Cast<FamilySymbol>().ToList();
            return PromptToSelectFamilySymbol(uiApp, caption, symbols);
        }

        /// <summary>
        /// The family types of the categories whose families are hosted in one of the given ways.
        /// </summary>
        public static List<FamilySymbol> FilterOutByFamilyHostingBehaviour(this HashSet<ElementId> categoryIds, Document doc, List<FamilyHostingBehavior> hostingBehaviours)
        {
            // Symbols without a category are skipped; categories are matched by ElementId, and
            // each symbol's hosting behaviour is read through HostUtils.
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .Where(fs => fs.Category != null && categoryIds.Contains(fs.Category.Id)
                    && hostingBehaviours.Contains(HostUtils.GetFamilyHostingBehavior(fs))).ToList();
        }
    }
}
