using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public static partial class DocumentUtils
    {
        /// <summary>Deletes the elements of the list that are still in the document.</summary>
        public static void DeleteElements(this List<Element> elements, Document document)
        {
            List<ElementId> ids = elements.Where(e => e != null && e.IsValidObject).Select(e => e.Id).ToList();
            if (ids.Count > 0)
                document.Delete(ids);
        }
    }
}
