using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementUtils
{
    public static partial class CollectorUtils
    {
        /// <summary>
        /// Returns null for a null document or when the lookup throws.
        /// </summary>
        public static Element GetElement(Document document, ElementId elementId)
        {
            try
            {
                if (document != null)
                    return document.GetElement(elementId);
            }
            catch { }
            return null;
        }

        /// <summary>The element of the integer id, as GetElement(document, ElementId).</summary>
        public static Element GetElement(Document document, int elementId)
        {
            return GetElement(document, new ElementId(elementId));
        }

        public static List<Element> GetElementsOfCategory(Document document, BuiltInCategory category)
        {
            return new FilteredElementCollector(document).OfCategory(category).WhereElementIsNotElementType().ToElements().ToList();
        }

        public static List<Element> GetElementTypesOfCategory(Document document, BuiltInCategory category)
        {
            return new FilteredElementCollector(document).OfCategory(category).WhereElementIsElementType().ToElements().ToList();
        }

        public static List<Element> GetElementTypes(Document document, ElementFilter filter)
        {
            return new FilteredElementCollector(document).WherePasses(filter).WhereElementIsElementType().ToElements().ToList();
        }

        /// <summary>
        /// The elements placed with this type.
        /// </summary>
        public static List<Element> GetAllModelElementsByElementType(ElementType elementType, Document document)
        {
            return new FilteredElementCollector(document).WhereElementIsNotElementType().Where(e => e.GetTypeId() == elementType.Id).ToList();
        }

        public static List<Element> GetElementTypesOfClass(Document document, Type type)
        {
            return new FilteredElementCollector(document).OfClass(type).WhereElementIsElementType().ToElements().ToList();
        }

        public static List<Element> GetElementsOfCategory(Document document, Category category)
        {
            return new FilteredElementCollector(document).OfCategoryId(category.Id).WhereElementIsNotElementType().ToElements().ToList();
        }

        /// <summary>
        /// Drops from the list the elements that were deleted from their document since they were read
        /// (and nulls); a null list stays null.
        /// </summary>
        public static void CheckElementListForDestroyesElements(ref List<Element> elements)
        {
            if (elements != null)
                elements.RemoveAll(e => e == null || !e.IsValidObject);
        }

        /// <summary>
        /// The document's HVAC zones, the default zones among them.
        /// </summary>
        public static List<Zone> GetZones(Document document)
        {
            return new FilteredElementCollector(document).OfClass(typeof(Zone)).Cast<Zone>().ToList();
        }

        /// <summary>
        /// The element with the unique id; null when there is none.
        /// </summary>
        public static Element GetElement(Document document, string uniqueId)
        {
            try
            {
                if (document != null && !string.IsNullOrEmpty(uniqueId))
                    return document.GetElement(uniqueId);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// The elements whose bounding box meets the element's; without the element itself when
        /// excludeElement.
        /// </summary>
        public static List<Element> GetElementsByBoundingBoxXYZ(Element element, bool excludeElement)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            if (box == null)
                return new List<Element>();
            return new FilteredElementCollector(element.Document).WherePasses(new BoundingBoxIntersectsFilter(new Outline(box.Min, box.Max)))
                .Where(e => !excludeElement || e.Id != element.Id).ToList();
        }

    
        public static List<Element> GetElementsOfClass(Document document, Type type)
        {
            return new FilteredElementCollector(document).OfClass(type).WhereElementIsNotElementType().ToElements().ToList();
        }
    }
}
