/*
 * Combines selection filters so that an element or reference passes only when each of them accepts
 * it. Checking stops at the first refusal.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace GalleTor.ElementUtils.SelectionFilter
{
    /// <summary>
    /// Accepts what every one of its filters accepts.
    /// </summary>
    public class LogicalAndSelectionFilter : ISelectionFilter
    {
        private readonly List<ISelectionFilter> _filters;

        public LogicalAndSelectionFilter(List<ISelectionFilter> filters)
        {
            // A null list becomes empty, and with no filters TrueForAll accepts everything.
            _filters = filters ?? new List<ISelectionFilter>();
        }

        public bool AllowElement(Element elem)
        {
            return _filters.TrueForAll(f => f.AllowElement(elem));
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return _filters.TrueForAll(f => f.AllowReference(reference, position));
        }
    }
}
