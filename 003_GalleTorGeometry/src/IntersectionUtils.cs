using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using System;
using System.Collections.Generic;

namespace GalleTor.Geometry
{
    public partial class IntersectionUtils
    {
        /// <summary>
        /// Where the line through l0 and l1 meets the plane with normal n through p; null when
        /// the line runs parallel to the plane.
        /// </summary>
        public static XYZ LinePlaneIntersection(XYZ n, XYZ p, XYZ l0, XYZ l1)
        {
            XYZ direction = l1 - l0;
            double denominator = n.DotProduct(direction);
            if (Math.Abs(denominator) < 1.0e-12)
                return null;
            return l0 + direction * (n.DotProduct(p - l0) / denominator);
        }

        /// <summary>
        /// Where the line itself meets the plane: a bound line must reach it, it is not extended.
        /// </summary>
        public static XYZ LinePlaneIntersectionRealNotProjection(Plane plane, Line line)
        {
            if (plane == null || line == null)
                return null;
            XYZ start = line.IsBound ? line.GetEndPoint(0) : line.Origin;
            XYZ end = line.IsBound ? line.GetEndPoint(1) : line.Origin + line.Direction;
            XYZ point = LinePlaneIntersection(plane.Normal, plane.Origin, start, end);
            if (point != null && line.IsBound && line.Distance(point) > 1.0e-9)
                return null;
            return point;
        }

        /// <summary>
        /// The first point the two curves share; null when they do not meet.
        /// </summary>
        public static XYZ GetCurvesIntersectionPoint(Curve curve1, Curve curve2)
        {
            try
            {
                IntersectionResultArray results;
                if (curve1.Intersect(curve2, out results) == SetComparisonResult.Overlap && results != null && results.Size > 0)
                    return results.get_Item(0).XYZPoint;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetCurvesIntersectionPoint(Curve curve1, Curve curve2) ", e);
            }
            return null;
        }

        /// <summary>
        /// The points where the curve crosses the faces of the element; for each point its face
        /// is added to faces, so the two lists run in step.
        /// </summary>
        public static List<XYZ> FindIntersectionsMethod(Curve curve, Element element, ref List<Face> faces, Application application)
        {
            List<XYZ> points = new List<XYZ>();
            if (faces == null)
                faces = new List<Face>();
            foreach (Face face in FaceUtils.GetFacesAll(element))
            {
                IntersectionResultArray results;
                if (face.Intersect(curve, out results) == SetComparisonResult.Overlap && results != null)
                {
                    foreach (IntersectionResult result in results)
                    {
                        points.Add(result.XYZPoint);
                        faces.Add(face);
                    }
                }
            }
            return points;
        }

        /// <summary>
        /// Where the two lines, taken as endless, cross; null when they run parallel or pass each other
        /// without meeting.
        /// </summary>
        public static XYZ GetLinesIntersectionPoint(Line line1, Line line2)
        {
            if (line1 == null || line2 == null)
                return null;
            XYZ p1 = line1.IsBound ? line1.GetEndPoint(0) : line1.Origin;
            XYZ p2 = line2.IsBound ? line2.GetEndPoint(0) : line2.Origin;
            XYZ d1 = line1.Direction, d2 = line2.Direction;
            XYZ cross = d1.CrossProduct(d2);
            double denominator = cross.DotProduct(cross);
            if (denominator < 1.0e-12)
                return null;
            XYZ w = p2 - p1;
            XYZ point1 = p1 + d1 * (w.CrossProduct(d2).DotProduct(cross) / denominator);
            XYZ point2 = p2 + d2 * (w.CrossProduct(d1).DotProduct(cross) / denominator);
            return point1.IsAlmostEqualTo(point2) ? point1 : null;
        }

        /// <summary>
        /// The points where the curve meets the face; empty when they do not meet.
        /// </summary>
        public static List<XYZ> GetIntersections(Curve curve, Face face)
        {
            List<XYZ> points = new List<XYZ>();
            IntersectionResultArray results;
            if (face.Intersect(curve, out results) == SetComparisonResult.Overlap && results != null)
            {
                foreach (IntersectionResult result in results)
                    points.Add(result.XYZPoint);
            }
            return points;
        }

        /// <summary>
        /// The points where the curve crosses the faces of the element.
        /// </summary>
        public static List<XYZ> FindIntersectionsMethod(Curve curve, Element element)
        {
            List<Face> faces = null;
            return FindIntersectionsMethod(curve, element, ref faces, element.Document.Application);
        }
    }
}
