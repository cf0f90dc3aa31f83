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

        public static List<Element> GetElementTypesOfClass(Document document, Type type)
        {
            return new FilteredElementCollector(document).OfClass(type).WhereElementIsElementType().ToElements().ToList();
        }
    }
}
