using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementUtils
{
    public static class CollectorUtils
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
    }
}
