/*
 * Pairs an element with the DocumentInfo of the document it was found in, and can tag a whole
 * sequence of elements from one document at once.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    /// <summary>An element with the document (and link instance) it was found in.</summary>
    public class ElementAndDocumentInformation
    {
        public Element oElement;
        public DocumentInfo DocInfo;

        public ElementAndDocumentInformation(Element element, DocumentInfo docInfo)
        {
            oElement = element;
            DocInfo = docInfo;
        }

        /// <summary>
        /// Keeps the elements' order and gives every entry the same docInfo; an empty sequence
        /// yields an empty list.
        /// </summary>
        public static List<ElementAndDocumentInformation> ConvertToList(DocumentInfo docInfo, IEnumerable<Element> elements)
        {
            List<ElementAndDocumentInformation> list = new List<ElementAndDocumentInformation>();
            foreach (Element element in elements)
                list.Add(new ElementAndDocumentInformation(element, docInfo));
            return list;
        }
    }
}
