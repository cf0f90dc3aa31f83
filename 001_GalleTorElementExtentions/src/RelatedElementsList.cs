using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.ElementExtentions
{
    /// <summary>An element with the elements found for it (a room's doors, for example) and a tag of the caller's.</summary>
    public class RelatedElementsList
    {
        public Element MainElement { get; }
        public List<Element> RelatedElements { get; } = new List<Element>();
        public object AdditionalObject { get; set; }

        public RelatedElementsList(Element mainElement)
        {
            MainElement = mainElement;
        }

        public void AddRelatedElement(Element element)
        {
            RelatedElements.Add(element);
        }
    }
}
