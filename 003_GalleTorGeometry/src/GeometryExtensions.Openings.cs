/*
 * Extension forms for planes, points, curves and elements that hand on to the static helpers.
 * LinePlaneIntersection passes the plane's normal and origin and the line's two end points to
 * IntersectionUtils, which solves for the endless line through them.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Geometry
{
    public static partial class GeometryExtensions
    {
        /// <summary>Where the (unbounded) line meets the plane; null when it runs parallel to it.</summary>
        public static XYZ LinePlaneIntersection(this Plane plane, Line line) =>
            IntersectionUtils.LinePlaneIntersection(plane.Normal, plane.Origin, line.GetEndPoint(0), line.GetEndPoint(1));

        public static XYZ PointProjectionOnPlane(this Plane plane, XYZ point) => ProjectionUtils.PointProjectionOnPlane(plane, point);
        public static List<Face> GetFacesAll(this Element element) => FaceUtils.GetFacesAll(element);
        /// <summary>
        /// IntersectionUtils.GetCurvesIntersectionPoint gives a point only for an Overlap result
        /// and catches exceptions, so it can return null where GetIntersectPointFirst returns a
        /// point.
        /// </summary>
        public static XYZ GetCurvesIntersectionPoint(this Curve curve1, Curve curve2) => IntersectionUtils.GetCurvesIntersectionPoint(curve1, curve2);
        public static bool EqualsXYZ(this XYZ point1, XYZ point2) => PointUtils.EqualsXYZ(point1, point2);
    }
}
