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

        /// <summary>
        /// The elements whose bounding box meets the vertical line from the point up by the distance (down when
        /// it is negative).
        /// </summary>
        public static FilteredElementCollector GetFilteredElementCollectorByPoint(Document document, XYZ point, double upDistance)
        {
            XYZ other = point + XYZ.BasisZ * upDistance;
            XYZ min = new XYZ(point.X, point.Y, System.Math.Min(point.Z, other.Z));
            XYZ max = new XYZ(point.X, point.Y, System.Math.Max(point.Z, other.Z));
            return new FilteredElementCollector(document).WherePasses(new BoundingBoxIntersectsFilter(new Outline(min, max)));
        }

        /// <summary>
        /// The elements whose bounding box holds the point.
        /// </summary>
        public static FilteredElementCollector GetFilteredElementCollectorByPointContains(Document document, XYZ point)
        {
            return new FilteredElementCollector(document).WherePasses(new BoundingBoxIntersectsFilter(new Outline(point, point)));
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
