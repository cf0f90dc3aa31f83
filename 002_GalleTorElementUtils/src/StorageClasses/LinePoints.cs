using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace GalleTor.ElementUtils.StorageClasses
{
    /// <summary>
    /// The two end points of a line, serializable to XML.
    /// </summary>
    public class LinePoints
    {
        public XYZPoint P0;
        public XYZPoint P1;

        public LinePoints()
        {
        }

        public LinePoints(Line line)
            : this(line.GetEndPoint(0), line.GetEndPoint(1))
        {
        }

        public LinePoints(XYZ p0, XYZ p1)
        {
            P0 = new XYZPoint(p0);
            P1 = new XYZPoint(p1);
        }

        /// <summary>The bound line between the points; null when they are too close for one.</summary>
        public Line GetGeometryLine(UIApplication uiApp)
        {
            XYZ p0 = P0.GetXYZ();
            XYZ p1 = P1.GetXYZ();
            if (p0.DistanceTo(p1) <= uiApp.Application.ShortCurveTolerance)
                return null;
            return Line.CreateBound(p0, p1);
        }
    }

    /// <summary>
    /// The control points of a hermite spline (a flexible duct's or pipe's path), serializable to XML.
    /// </summary>
    public class HermiteSplineLine
    {
        public System.Collections.Generic.List<XYZPoint> ControlPoints = new System.Collections.Generic.List<XYZPoint>();

        public HermiteSplineLine()
        {
        }

        public HermiteSplineLine(HermiteSpline spline)
        {
            foreach (XYZ point in spline.ControlPoints)
                ControlPoints.Add(new XYZPoint(point));
        }
    }
}
