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
        /// The elements whose bounding box holds the point.
        /// </summary>
        public static FilteredElementCollector GetFilteredElementCollectorByPointContains(Document document, XYZ point)
        {
            return new FilteredElementCollector(document).WherePasses(new BoundingBoxIntersectsFilter(new Outline(point, point)));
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
