using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace GalleTor.Geometry
{
    public partial class IntersectionUtils
    {
        /// <summary>The points where the curve crosses the faces of the element, with each point's face added to faces.</summary>
        public static List<XYZ> FindIntersectionsMethod(Curve curve, Element element, ref List<Face> faces, UIApplication uiApp)
        {
            return FindIntersectionsMethod(curve, element, ref faces, uiApp.Application);
        }

        /// <summary>
        /// The points where the line crosses the faces of the element, with each point's face added to faces, and the
        /// transform of the element's geometry (a family instance's placement) in transform.
        /// </summary>
        public static List<XYZ> FindIntersectionsMethodEPP(Line line, Element element, ref List<Face> faces, Application application, out Transform transform)
        {
            transform = GeometryObjectUtils.GetTransformFromElementGeometry(application, element);
            return FindIntersectionsMethod(line, element, ref faces, application);
        }
    }
}
