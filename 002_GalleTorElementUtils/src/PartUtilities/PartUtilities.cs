using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils.PartUtilities
{
    public static class PartUtilities
    {
        /// <summary>The parts made from the element, and the parts made from those parts.</summary>
        public static List<Part> GetAllParts(Element element)
        {
            List<Part> parts = new List<Part>();
            ICollection<ElementId> ids = PartUtils.GetAssociatedParts(element.Document, element.Id, true, true);
            foreach (ElementId id in ids)
            {
                Part part = element.Document.GetElement(id) as Part;
                if (part != null) parts.Add(part);
            }
            return parts;
        }

        /// <summary>The element the part was made from, following parts made from parts; null when not found.</summary>
        public static Element GetPartParent(Part part)
        {
            Element parent = part;
            while (parent is Part)
            {
                LinkElementId source = ((Part)parent).GetSourceElementIds().FirstOrDefault();
                if (source == null) return null;
                parent = part.Document.GetElement(source.HostElementId);
            }
            return parent;
        }
    }
}
