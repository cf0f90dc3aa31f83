using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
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

        /// <summary>
        /// Makes the elements of the UI document among the given ones its selection; with showElements they are
        /// shown in the active view too.
        /// </summary>
        public static void SelectElements(UIDocument uiDocument, List<Element> elements, bool showElements)
        {
            List<ElementId> ids = elements.Where(e => e != null && e.Document == uiDocument.Document).Select(e => e.Id).ToList();
            uiDocument.Selection.SetElementIds(ids);
            if (showElements && ids.Count > 0)
                uiDocument.ShowElements(ids);
        }

        /// <summary>
        /// True when every element of the ids is a window whose family has the window style 4, a skylight.
        /// </summary>
        public static bool isAllSelectedSkylights(List<int> elementIds, UIApplication uiApp)
        {
            Document document = uiApp.ActiveUIDocument.Document;
            return elementIds.Count > 0 && elementIds.All(id =>
            {
                Family family = (document.GetElement(new ElementId(id)) as FamilyInstance)?.Symbol?.Family;
                Parameter windowStyle = family?.get_Parameter((BuiltInParameter)(-1012843));
                return windowStyle != null && windowStyle.AsInteger() == 4;
            });
        }

        /// <summary>The selected elements of the document in its UI.</summary>
        public static List<Element> GetElementsSelected(Document document)
        {
            UIDocument uiDocument = new UIDocument(document);
            return uiDocument.Selection.GetElementIds().Select(id => document.GetElement(id)).Where(e => e != null).ToList();
        }

        public static void ClearSelection(this UIDocument uiDocument)
        {
            uiDocument.Selection.SetElementIds(new List<ElementId>());
        }

        /// <summary>Makes the instances the selection.</summary>
        public static void SelectElements(this UIDocument uiDocument, List<FamilyInstance> elements)
        {
            uiDocument.Selection.SetElementIds(elements.Where(e => e != null).Select(e => e.Id).ToList());
        }

        /// <summary>
        /// The element the user picks and the point picked on it; null when the pick is cancelled and
        /// cancelling is allowed.
        /// </summary>
        public static Element PromptUserToSelectInModel(this UIDocument uiDocument, ObjectType objectType, ISelectionFilter filter, string prompt, out XYZ pickedPoint, bool allowCancel)
        {
            pickedPoint = null;
            try
            {
                Reference reference = uiDocument.Selection.PickObject(objectType, filter, prompt);
                pickedPoint = reference.GlobalPoint;
                return uiDocument.Document.GetElement(reference);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                if (!allowCancel)
                    throw;
            }
            return null;
        }

        /// <summary>
        /// The selected elements of the category that are of the class (or derive from it).
        /// </summary>
        public static List<Element> GetElementsSelected(UIApplication uiApp, BuiltInCategory category, System.Type type)
        {
            return GetElementsFromSelection(uiApp.ActiveUIDocument, new List<int> { (int)category }).Where(e => type.IsInstanceOfType(e)).ToList();
        }

        /// <summary>
        /// The elements the user picks one after another until Escape, each once; with a filter only the elements
        /// it allows can be picked.
        /// </summary>
        public static List<Element> PromptUserToSelectInModelMultiEscape(UIDocument uiDocument, ObjectType objectType, ISelectionFilter filter, string prompt)
        {
            List<Element> elements = new List<Element>();
            try
            {
                while (true)
                {
                    Element element = uiDocument.Document.GetElement(uiDocument.Selection.PickObject(objectType, filter, prompt));
                    if (element != null && !elements.Any(e => e.Id == element.Id))
                        elements.Add(element);
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }
            return elements;
        }
    }
}
