/*
 * Restricts a pick to family instances, so system elements such as walls and floors are refused.
 * Subelement references are never accepted.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace GalleTor.ElementUtils.SelectionFilter
{
    /// <summary>
    /// Accepts family instances only.
    /// </summary>
    public class FamilyInstanceFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            return elem is FamilyInstance;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
