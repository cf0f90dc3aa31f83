using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace GalleTor.ElementUtils
{
    public static class HostUtils
    {
        /// <summary>
        /// How the type's family is hosted (wall, floor, ceiling, roof, face or none).
        /// </summary>
        public static FamilyHostingBehavior GetFamilyHostingBehavior(FamilySymbol familySymbol)
        {
            if (familySymbol == null || familySymbol.Family == null)
            {
                return FamilyHostingBehavior.None;
            }
            return familySymbol.Family.GetFamilyHostingBehavior();
        }

        /// <summary>
        /// The elements of the host's document whose host, as getHost gives it, is the host; with recursive the
        /// elements hosted by those too.
        /// </summary>
        public static List<Element> GetHostedElements(Element host, Func<Element, Element> getHost, bool recursive)
        {
            List<Element> hosted = new FilteredElementCollector(host.Document).WhereElementIsNotElementType().ToElements()
                .Where(e => e.Id != host.Id && getHost(e)?.Id == host.Id).ToList();
            if (recursive)
            {
                foreach (Element e in hosted.ToList())
                    hosted.AddRange(GetHostedElements(e, getHost, true));
            }
            return hosted;
        }

        /// <summary>The instances hosted by the element, at any depth, and the parts made from it.</summary>
        public static List<Element> FindElementsHostetByElement(Element element, UIApplication uiApp)
        {
            List<Element> hosted = GetHostedElements(element, e => (e as FamilyInstance)?.Host, true);
            hosted.AddRange(PartUtils.GetAssociatedParts(element.Document, element.Id, true, true).Select(id => element.Document.GetElement(id)).Where(e => e != null));
            return hosted;
        }
    }
}
