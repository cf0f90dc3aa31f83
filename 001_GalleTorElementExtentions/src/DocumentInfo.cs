using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.ElementExtentions
{
    /// <summary>
    /// A document that elements come from, with the link instance that places it in the host project (null for
    /// the host project itself).
    /// </summary>
    public class DocumentInfo
    {
        public Document document;
        public Instance instance;
        public string documentTitle;

        public DocumentInfo(Document document, Instance instance)
        {
            this.document = document;
            this.instance = instance;
            documentTitle = document?.Title;
        }

        /// <summary>The loaded Revit links of the document, one entry per linked document (its first instance).</summary>
        public static List<DocumentInfo> GetLinkedDocumentsInformation(Document document)
        {
            return GetLinkedDocumentsInformation(document, false);
        }

        /// <summary>
        /// The loaded Revit links of the document; with eachLinkInstance every instance of a link (copies of it
        /// pasted into the project) is an entry of its own, with its own placement.
        /// </summary>
        internal static List<DocumentInfo> GetLinkedDocumentsInformation(Document document, bool eachLinkInstance)
        {
            var infos = new List<DocumentInfo>();
            foreach (RevitLinkInstance link in new FilteredElementCollector(document).OfClass(typeof(RevitLinkInstance)))
            {
                Document linked = link.GetLinkDocument();
                if (linked != null && (eachLinkInstance || !infos.Any(i => i.documentTitle == linked.Title)))
                    infos.Add(new DocumentInfo(linked, link));
            }
            return infos;
        }

        /// <summary>The entries of the loaded Revit links of the document that place one of the given documents.</summary>
        public static List<DocumentInfo> GetLinkedDocumentsInformation(Document document, List<Document> documents)
        {
            return GetLinkedDocumentsInformation(document, true).Where(i => documents.Contains(i.document)).ToList();
        }

        /// <summary>The entry of the element's document; null when none holds it.</summary>
        public static DocumentInfo GetLinkedDocument(List<DocumentInfo> documents, Element element)
        {
            return documents?.FirstOrDefault(d => d.document != null && d.document.Equals(element.Document));
        }

        /// <summary>The entry whose link instance has this unique id; null when none has.</summary>
        public static DocumentInfo GetLinkedDocument(List<DocumentInfo> documents, string instanceUniqueId)
        {
            return documents?.FirstOrDefault(d => d.instance != null && d.instance.UniqueId == instanceUniqueId);
        }

        /// <summary>Every entry of the element's document, one for each instance that places it.</summary>
        public static List<DocumentInfo> GetLinkedDocumentEPP(List<DocumentInfo> documents, Element element)
        {
            return documents?.Where(d => d.document != null && d.document.Equals(element.Document)).ToList();
        }

        /// <summary>The link instance in the document that places the linked document; null when there is none.</summary>
        public static Instance GetDocumentInstance(Document document, Document linkedDocument)
        {
            return new FilteredElementCollector(document).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>()
                .FirstOrDefault(l => linkedDocument.Equals(l.GetLinkDocument()));
        }
    }
}
