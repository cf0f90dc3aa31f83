using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace GalleTor.ElementUtils
{
    public static class ViewUtils
    {
        /// <summary>
        /// Selects the elements in their document's UI and shows them in the active view. Elements of another
        /// document than the first's are left out.
        /// </summary>
        public static void ShowAndSelectElements(this List<Element> elements)
        {
            if (elements == null || elements.Count == 0)
                return;
            Document document = elements[0].Document;
            List<ElementId> ids = elements.Where(e => e.Document == document).Select(e => e.Id).ToList();
            UIDocument uiDocument = new UIDocument(document);
            uiDocument.Selection.SetElementIds(ids);
            uiDocument.ShowElements(ids);
        }
    }
}
