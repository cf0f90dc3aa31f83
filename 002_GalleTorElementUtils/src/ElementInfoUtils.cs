using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace GalleTor.ElementUtils
{
    public static partial class ElementInfoUtils
    {
        public static ElementId GetElementTypeId(Element element)
        {
            return element == null ? ElementId.InvalidElementId : element.GetTypeId();
        }

        public static ElementType GetElementType(Element element)
        {
            ElementId typeId = GetElementTypeId(element);
            return typeId == ElementId.InvalidElementId ? null : element.Document.GetElement(typeId) as ElementType;
        }

        /// <summary>The family name of the type, or of the element's type; empty when there is none.</summary>
        public static string GetFamilyName(this Element element)
        {
            ElementType type = element as ElementType ?? GetElementType(element);
            return type == null ? string.Empty : type.FamilyName ?? string.Empty;
        }

        public static ElementType GetObjectTypeAsElementType(this Element element)
        {
            return GetObjectTypeAsElement(element) as ElementType;
        }

        /// <summary>
        /// An id for the element that is unique across the open documents.
        /// </summary>
        public static string GetElementUniqueSpecificId(this Element element)
        {
            return element.Document.Title + ":" + element.UniqueId;
        }

        /// <summary>
        /// The material of the first pipe segment that the type's routing preferences use.
        /// </summary>
        public static Material GetPipeTypeMaterial(PipeType pipeType)
        {
            RoutingPreferenceManager manager = pipeType.RoutingPreferenceManager;
            if (manager.GetNumberOfRules(RoutingPreferenceRuleGroupType.Segments) == 0)
                return null;
            Segment segment = pipeType.Document.GetElement(manager.GetRule(RoutingPreferenceRuleGroupType.Segments, 0).MEPPartId) as Segment;
            return segment == null ? null : pipeType.Document.GetElement(segment.MaterialId) as Material;
        }

        /// <summary>
        /// The names of the element's family and type, and the two as Revit shows them ("Family : Type"); an
        /// element without a type gives empty names. With findSpace, a family instance's space is given too.
        /// </summary>
        public static void GetFamilyAndTypeInfo(Element element, ref string familyName, ref string familyType, ref string typeName, ref Space space, bool findSpace)
        {
            ElementType type = element as ElementType ?? GetObjectTypeAsElementType(element);
            familyName = type?.FamilyName ?? string.Empty;
            familyType = type?.Name ?? string.Empty;
            typeName = type == null ? string.Empty : familyName + " : " + familyType;
            if (findSpace && element is FamilyInstance instance)
                space = instance.Space;
        }

        /// <summary>As above, without the space.</summary>
        public static void GetFamilyAndTypeInfo(Element element, ref string familyName, ref string familyType, ref string typeName, ref Space space)
        {
            GetFamilyAndTypeInfo(element, ref familyName, ref familyType, ref typeName, ref space, false);
        }

        /// <summary>
        /// The family's types.
        /// </summary>
        public static List<FamilySymbol> Symbols(Family family)
        {
            return family.GetFamilySymbolIds().Select(id => family.Document.GetElement(id)).OfType<FamilySymbol>().ToList();
        }

        /// <summary>
        /// "Family : Type" of the element, as Revit shows it.
        /// </summary>
        public static string GetFamilyAndTypeName(Element element)
        {
            string familyName = null, familyType = null, typeName = null;
            Space space = null;
            GetFamilyAndTypeInfo(element, ref familyName, ref familyType, ref typeName, ref space, false);
            return typeName;
        }

        /// <summary>
        /// The element's type, looked up in document or else in the element's own document.
        /// </summary>
        public static Element GetObjectTypeAsElement(this Element element, Document document = null)
        {
            if (element == null)
                return null;
            return CollectorUtils.GetElement(document ?? element.Document, element.GetTypeId());
        }

        /// <summary>
        /// True when every element is a family instance, all of one category, so that one type of
        /// that category can be chosen for them all.
        /// </summary>
        public static bool CheckIfChangeTypeIsAvailable(List<Element> elements)
        {
            List<Element> invalid = new List<Element>();
            List<Element> valid = CheckIfChangeTypeIsAvailable(elements, ref invalid);
            return invalid.Count == 0 && valid.Select(e => e.Category.Id.IntegerValue).Distinct().Count() == 1;
        }

        /// <summary>
        /// The elements that can take another type, family instances with a type; the others are added
        /// to invalidElements.
        /// </summary>
        public static List<Element> CheckIfChangeTypeIsAvailable(List<Element> elements, ref List<Element> invalidElements)
        {
            List<Element> valid = new List<Element>();
            foreach (Element element in elements)
            {
                if (element is FamilyInstance instance && instance.Symbol != null && element.Category != null)
                    valid.Add(element);
                else
                    invalidElements.Add(element);
            }
            return valid;
        }

        /// <summary>
        /// True when every element is a family instance of one family, which is given back.
        /// </summary>
        public static bool CheckIfChangeTypeIsAvailable(List<Element> elements, out Family family)
        {
            List<Element> invalid = new List<Element>();
            List<Family> families = CheckIfChangeTypeIsAvailable(elements, ref invalid)
                .Select(e => ((FamilyInstance)e).Symbol.Family).Where(f => f != null).GroupBy(f => f.Id.IntegerValue).Select(g => g.First()).ToList();
            family = invalid.Count == 0 && families.Count == 1 ? families[0] : null;
            return family != null;
        }
    
        /// <summary>The name of the face's material; empty when it has none.</summary>
        public static string GetFaceMaterialName(Document document, Face face)
        {
            Material material = document.GetElement(face.MaterialElementId) as Material;
            return material == null ? string.Empty : material.Name;
        }
    }
}
