using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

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

        /// <summary>The group the element is a member of; null when none.</summary>
        public static Group GetGroup(Element element)
        {
            return new FilteredElementCollector(element.Document).OfClass(typeof(Group)).Cast<Group>()
                .FirstOrDefault(g => g.GetMemberIds().Contains(element.Id));
        }

        /// <summary>The members of the group; null for no group.</summary>
        public static List<Element> GetGroupElements(Group group)
        {
            if (group == null)
                return null;
            return group.GetMemberIds().Select(id => group.Document.GetElement(id)).Where(e => e != null).ToList();
        }

        /// <summary>The members of the group, the members of groups nested in it taking the nested group's place.</summary>
        public static List<Element> GetAllGroupElements(Group group)
        {
            List<Element> elements = new List<Element>();
            foreach (Element member in GetGroupElements(group) ?? new List<Element>())
            {
                if (member is Group)
                    elements.AddRange(GetAllGroupElements((Group)member));
                else
                    elements.Add(member);
            }
            return elements;
        }
    }
}
