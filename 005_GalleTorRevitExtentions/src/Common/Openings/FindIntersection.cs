using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Geometry;

namespace GalleTor.Revit.Extentions.Common.Openings
{
    public static class FindIntersection
    {
        /// <summary>The points where the line crosses the host's faces, with each point's face added to faces.</summary>
        public static List<XYZ> FindIntersectionsMethod(Line line, Element host, ref List<Face> faces, UIApplication uiApp)
        {
            return IntersectionUtils.FindIntersectionsMethod(line, host, ref faces, uiApp);
        }
    }
}
