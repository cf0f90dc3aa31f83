using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementUtils
{
    public static class SelectionUtils
    {
        /// <summary>
        /// The selected elements whose category id is in categoryIds.
        /// </summary>
        public static List<Element> GetElementsFromSelection(UIDocument uiDocument, List<int> categoryIds)
        {
            return uiDocument.Selection.GetElementIds().Select(id => uiDocument.Document.GetElement(id))
                .Where(e => e != null && e.Category != null && categoryIds.Contains(e.Category.Id.IntegerValue)).ToList();
        }

        /// <summary>
        /// The reference the user picks in the document's view; cancelled tells of Escape.
        /// </summary>
        public static Reference PromptUserToSelectInModelReference(Document document, ObjectType objectType, ISelectionFilter filter, string prompt, ref bool cancelled)
        {
            try
            {
                cancelled = false;
                return new UIDocument(document).Selection.PickObject(objectType, filter, prompt);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                cancelled = true;
            }
            return null;
        }

        /// <summary>
        /// The element the user picks; null when the pick is cancelled and cancelling is allowed.
        /// </summary>
        public static Element PromptUserToSelectInModel(this UIDocument uiDocument, ObjectType objectType, ISelectionFilter filter, string prompt, bool allowCancel)
        {
            try
            {
                Reference reference = uiDocument.Selection.PickObject(objectType, filter, prompt);
                return uiDocument.Document.GetElement(reference);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                if (!allowCancel)
                    throw;
            }
            return null;
        }
    }
}
