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

        /// <summary>
        /// Shows the elements in the active view; elements of another document than the first's are left out.
        /// </summary>
        public static void ShowElements(List<Element> elements)
        {
            if (elements == null || elements.Count == 0)
                return;
            Document document = elements[0].Document;
            new UIDocument(document).ShowElements(elements.Where(e => e.Document == document).Select(e => e.Id).ToList());
        }

        /// <summary>
        /// Shows the elements of the set that belong to the UI document in its active view.
        /// </summary>
        public static void ShowElements(UIDocument uiDocument, ElementSet elements)
        {
            uiDocument.ShowElements(elements.Cast<Element>().Where(e => e.Document == uiDocument.Document).Select(e => e.Id).ToList());
        }

        /// <summary>
        /// Hides the elements in the view; throws when one of them cannot be hidden there.
        /// </summary>
        public static void HideElements<T>(View view, List<T> elements) where T : Element
        {
            if (elements != null && elements.Count > 0)
                view.HideElements(elements.Select(e => e.Id).ToList());
        }

        public static void UnHideElements(View view, List<Element> elements)
        {
            if (elements != null && elements.Count > 0)
                view.UnhideElements(elements.Select(e => e.Id).ToList());
        }

        /// <summary>Hides the element in the view.</summary>
        public static void HideElement(View view, Element element)
        {
            view.HideElements(new List<ElementId> { element.Id });
        }

        public static void UnHideElement(View view, Element element)
        {
            view.UnhideElements(new List<ElementId> { element.Id });
        }
    }
}
