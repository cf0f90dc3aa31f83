using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace GalleTor.ElementUtils
{
    public static class GroupUtils
    {
        /// <summary>
        /// A group of the elements of the set.
        /// </summary>
        public static Group NewGroup(Document document, ElementSet elementSet)
        {
            List<ElementId> ids = new List<ElementId>();
            foreach (Element element in elementSet)
                ids.Add(element.Id);
            return document.Create.NewGroup(ids);
        }
    }
}
