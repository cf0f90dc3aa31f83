using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementUtils
{
    public static class FilteredElementCollectorUtils
    {
        /// <summary>
        /// The elements whose bounding box meets a cube of the given half size around the point.
        /// </summary>
        public static FilteredElementCollector GetFilteredElementCollectorByPointCubic(Document document, XYZ point, double size)
        {
            XYZ half = new XYZ(size, size, size);
            return new FilteredElementCollector(document).WherePasses(new BoundingBoxIntersectsFilter(new Outline(point - half, point + half)));
        }
    
        /// <summary>The elements whose bounding box meets the element's (without it); elements only, no types, with the flag.</summary>
        public static FilteredElementCollector GetFilteredElementCollectorByBoundingBoxXYZ(Element element, bool whereElementIsNotElementType)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            FilteredElementCollector collector = GetFilteredElementCollectorByBoundingBoxXYZ(element.Document, box.Min, box.Max, whereElementIsNotElementType);
            return collector.Excluding(new List<ElementId>() { element.Id });
        }

        /// <summary>The elements whose bounding box meets the box from min to max; elements only, no types, with the flag.</summary>
        public static FilteredElementCollector GetFilteredElementCollectorByBoundingBoxXYZ(Document document, XYZ min, XYZ max, bool whereElementIsNotElementType)
        {
            FilteredElementCollector collector = new FilteredElementCollector(document).WherePasses(new BoundingBoxIntersectsFilter(new Outline(min, max)));
            return whereElementIsNotElementType ? collector.WhereElementIsNotElementType() : collector;
        }
    }

    public static class ElementFilterUtils
    {
        public static IList<ElementFilter> GetCategoryFilter(List<int> categoryIds)
        {
            return categoryIds.Select(id => (ElementFilter)new ElementCategoryFilter(new ElementId(id))).ToList();
        }
    }
}
