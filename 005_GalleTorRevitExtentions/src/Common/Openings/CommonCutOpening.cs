using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.Openings
{
    public static class CommonCutOpening
    {
        /// <summary>The element cut by the pair (its Linked element), looked up by id in the documents in turn; null when none has it.</summary>
        public static Element GetHost(Serialization.PelreLiaElementPair pair, List<Document> allDocuments)
        {
            foreach (var document in allDocuments)
            {
                var host = document.GetElement(new ElementId(pair.Linked.Id));
                if (host != null)
                    return host;
            }
            return null;
        }
    }
}
