using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public static class AssemblyUtils
    {
        /// <summary>The members of the assembly.</summary>
        public static List<Element> GetMembers(AssemblyInstance assembly)
        {
            return assembly.GetMemberIds().Select(id => assembly.Document.GetElement(id)).Where(e => e != null).ToList();
        }

        /// <summary>The members of the assembly and the instances nested in them, at any depth.</summary>
        public static List<Element> GetAllAssemblyElements(AssemblyInstance assembly)
        {
            List<Element> elements = new List<Element>();
            foreach (Element member in GetMembers(assembly))
            {
                elements.Add(member);
                FamilyInstance familyInstance = member as FamilyInstance;
                if (familyInstance != null && SubComponentsUtils.GetSubComponents(familyInstance) != null)
                    SubComponentsUtils.GetAllLowestLevelSubcomonents(familyInstance, ref elements, true);
            }
            return elements;
        }

        /// <summary>Adds the element to the assembly's members.</summary>
        public static void AddMember(ref AssemblyInstance assembly, Element element)
        {
            assembly.AddMemberIds(new List<ElementId> { element.Id });
        }
    }
}
