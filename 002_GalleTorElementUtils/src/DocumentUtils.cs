using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementUtils
{
    public static partial class DocumentUtils
    {
        /// <summary>
        /// Deletes the element and what depends on it; returns all deleted ids, or null when the
        /// element could not be deleted.
        /// </summary>
        public static ICollection<ElementId> DeleteElement(this Document document, ElementId elementId)
        {
            try
            {
                return document.Delete(elementId);
            }
            catch { }
            return null;
        }

        public static ICollection<ElementId> DeleteElement(this Element element)
        {
            return DeleteElement(element.Document, element.Id);
        }

        public static ICollection<ElementId> DeleteElement(this Document document, Element element)
        {
            return DeleteElement(document, element.Id);
        }

        /// <summary>
        /// Deletes the elements of the set and what depends on them; returns all deleted ids, or null when
        /// they could not be deleted.
        /// </summary>
        public static ICollection<ElementId> DeleteElement(Document document, ElementSet elements)
        {
            try
            {
                return document.Delete(elements.Cast<Element>().Select(e => e.Id).ToList());
            }
            catch { }
            return null;
        }

        /// <summary>
        /// The document and the documents of its loaded Revit links, each once.
        /// </summary>
        public static List<Document> GetAllDocuments(Document document)
        {
            var documents = new List<Document> { document };
            foreach (RevitLinkInstance link in new FilteredElementCollector(document).OfClass(typeof(RevitLinkInstance)))
            {
                Document linked = link.GetLinkDocument();
                if (linked != null && !documents.Contains(linked))
                    documents.Add(linked);
            }
            return documents;
        }

        /// <summary>
        /// The documents of the document's loaded Revit links, each once.
        /// </summary>
        public static List<Document> GetLinkedDocuments(Document document)
        {
            return GetAllDocuments(document).Where(d => d != document).ToList();
        }

        /// <summary>
        /// Deletes the elements with these unique ids; ids not in the document are skipped.
        /// </summary>
        public static void DeleteElements(Document document, List<string> uniqueIds)
        {
            List<ElementId> ids = uniqueIds.Select(id => document.GetElement(id)).Where(e => e != null).Select(e => e.Id).ToList();
            if (ids.Count > 0)
                document.Delete(ids);
        }

        /// <summary>
        /// Deletes the elements of the document among the given ones.
        /// </summary>
        public static void DeleteElements(this List<Element> elements, Document document)
        {
            List<ElementId> ids = elements.Where(e => e != null && e.Document == document).Select(e => e.Id).ToList();
            if (ids.Count > 0)
                document.Delete(ids);
        }

        /// <summary>
        /// True for an element of another document than the project's, as the elements of its Revit links are.
        /// </summary>
        public static bool IsElementLinked(Element element, Document projectDocument)
        {
            return !element.Document.Equals(projectDocument);
        }

        /// <summary>True when the document is the active (project) document, not one of its links.</summary>
        public static bool IsActiveUIDocument(Document activeDocument, Document document)
        {
            return document != null && document.Equals(activeDocument);
        }

        /// <summary>The element of the id; null when there is none.</summary>
        public static Element GetElement(this Document document, int id)
        {
            return document.GetElement(new ElementId(id));
        }

        /// <summary>The Revit link instances of the document.</summary>
        public static List<RevitLinkInstance> GetLinkedDocumentsInstances(Document document)
        {
            return new FilteredElementCollector(document).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>().ToList();
        }

        /// <summary>The loaded documents of the link instances, each once.</summary>
        public static List<Document> GetLinkedDocumentsFromLinkElements(List<RevitLinkInstance> instances, Document document)
        {
            List<Document> documents = new List<Document>();
            foreach (RevitLinkInstance instance in instances)
            {
                Document linked = instance.GetLinkDocument();
                if (linked != null && linked != document && !documents.Contains(linked))
                    documents.Add(linked);
            }
            return documents;
        }
    }

    public static class DocumentRefreshUtils
    {
        public static void RegenerateDocument(this Document document)
        {
            document.Regenerate();
        }

        public static void RegenerateDocument(Autodesk.Revit.UI.UIApplication uiApp)
        {
            uiApp.ActiveUIDocument.Document.Regenerate();
        }

        public static void RegenerateWithRefreshActiveView(this Document document)
        {
            document.Regenerate();
        }

        public static void RegenerateWithRefreshActiveView(this Autodesk.Revit.UI.UIDocument uiDocument)
        {
            uiDocument.Document.Regenerate();
            uiDocument.RefreshActiveView();
        }
    }

    public static partial class TransformationUtils
    {
        public static void MoveElement(this Element element, XYZ translation)
        {
            ElementTransformUtils.MoveElement(element.Document, element.Id, translation);
        }

        /// <summary>
        /// Turns the element about the axis by the angle; with regenerate the document is
        /// regenerated afterwards.
        /// </summary>
        public static void RotateElement(Document document, ElementId elementId, Line axis, double angle, bool regenerate)
        {
            ElementTransformUtils.RotateElement(document, elementId, axis, angle);
            if (regenerate)
                document.Regenerate();
        }

        /// <summary>
        /// A copy of the element moved by the vector; null when it cannot be copied.
        /// </summary>
        public static Element CopyElement(this Element element, XYZ vector)
        {
            try
            {
                ICollection<ElementId> ids = ElementTransformUtils.CopyElement(element.Document, element.Id, vector);
                return element.Document.GetElement(ids.First());
            }
            catch { }
            return null;
        }

        /// <summary>
        /// count - 1 free copies of the element in a row along the translation, which leads to the
        /// second member (moveToSecond) or to the last one; the copies in order, empty on failure.
        /// </summary>
        public static List<Element> ArrayWithoutAssociate(Element element, Document document, View view, bool moveToSecond, XYZ translation, int count)
        {
            try
            {
                ICollection<ElementId> ids = LinearArray.ArrayWithoutAssociate(document, view, element.Id, count, translation,
                    moveToSecond ? ArrayAnchorMember.Second : ArrayAnchorMember.Last);
                return ids.Select(id => document.GetElement(id)).Where(e => e != null).ToList();
            }
            catch { }
            return new List<Element>();
        }

        /// <summary>Moves the element; with regenerate the document is regenerated after. True once it is moved.</summary>
        public static bool MoveElement(this Element element, XYZ translation, bool regenerate)
        {
            element.MoveElement(translation);
            if (regenerate)
                element.Document.Regenerate();
            return true;
        }
    }
}
