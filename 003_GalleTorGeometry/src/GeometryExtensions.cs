/*
 * Gathers one-line extension methods over Revit curves, points, faces, edge arrays and elements,
 * so callers can chain the static helpers of this namespace. Most hand their arguments on
 * unchanged. GetIntersectPointFirst calls Curve.Intersect itself. GetEdgesAsCurves collects the
 * edges of every solid SolidUtilities.GetSolids returns and then converts them. IsLineVertical
 * tests the line's direction against Z.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.Geometry
{
    /// <summary>
    /// The extension forms of the Geometry helpers, each handing on to the static method.
    /// </summary>
    public static partial class GeometryExtensions
    {
        /// <summary>
        /// Hands on to CurveUtils. CurveByDirectionComparer sorts curves by this same middle point.
        /// </summary>
        public static XYZ GetMiddlePointOfCurve(this Curve curve) => CurveUtils.GetMiddlePointOfCurve(curve);
        public static List<XYZ> GetCurvePoints(this Curve curve, bool includeMidPointOfArc = false) => CurveUtils.GetCurvePoints(curve, includeMidPointOfArc);
        public static bool IsPointOnCurve(this Curve curve, XYZ point) => CurveUtils.IsPointOnCurve(curve, point);
        public static bool IsCurvesEqualAnyDirection(this Curve curve, Curve curve2) => CurveUtils.IsCurvesEqualAnyDirection(curve, curve2);
        public static Curve GetCurveByEndPointEqualToPoint(this List<Curve> curves, XYZ point) => CurveUtils.GetCurveByEndPointEqualToPoint(curves, point);
        public static bool CheckIfLoopIsClosed(this List<Curve> curves) => CurveUtils.CheckIfLoopIsClosed(curves);
        public static EdgeArray GetLongestEdgeLoop(this EdgeArrayArray edgeArrayArray) => CurveArrayUtils.GetLongestEdgeLoop(edgeArrayArray);
        public static XYZ CloneXYZ(this XYZ point) => PointUtils.CloneXYZ(point);
        public static double GetDistance(this XYZ point1, XYZ point2) => PointUtils.GetDistance(point1, point2);
        public static XYZ GetMeanPoint(this List<XYZ> points) => PointUtils.GetMeanPoint(points);
        public static List<XYZ> GetDistinctPoints(this List<XYZ> points) => PointUtils.GetDistinctPoints(points);
        /// <summary>
        /// GetAllPoints further down takes its flags in the other order (distinct, then arc middle)
        /// and uses CurveArrayUtils, so positional booleans are not interchangeable between the
        /// two.
        /// </summary>
        public static List<XYZ> GetPointsOfCurves(this List<Curve> curves, bool includeMidPointOfArc = false, bool distinct = false) => CurveUtils.GetPointsOfCurves(curves, includeMidPointOfArc, distinct);
        public static XYZ GetPointProjected(this Curve curve, XYZ point) => ProjectionUtils.GetPointProjected(curve, point);
        /// <summary>
        /// A separate CurveUtils method from IsPointOnCurve above; its result is set there, not
        /// here.
        /// </summary>
        public static bool IsOnCurve(this Curve curve, XYZ point) => CurveUtils.IsOnCurve(curve, point);

        /// <summary>
        /// The first point the curves share, where they cross or where one touches or overlaps the
        /// other; null when they do not meet.
        /// </summary>
        public static XYZ GetIntersectPointFirst(this Curve curve, Curve other)
        {
            // Intersect fills results through the out parameter. A Disjoint result means the
            // curves share no point.
            IntersectionResultArray results;
            // There is no try/catch here, so an exception thrown by Intersect reaches the caller.
            SetComparisonResult result = curve.Intersect(other, out results);
            // Every result except Disjoint is accepted, including touching and overlapping curves.
            // The null and Size checks keep get_Item(0) from being read when no array or an empty
            // one comes back.
            return result != SetComparisonResult.Disjoint && results != null && results.Size > 0 ? results.get_Item(0).XYZPoint : null;
        }

        public static XYZ GetXYZWithZ(this XYZ point, double z) => PointUtils.GetXYZWithZ(point, z);
        public static List<Curve> GetConnectedCurvesOnEndsOfCurve(this List<Curve> curves, Curve curve) => CurveUtils.GetConnectedCurvesOnEndsOfCurve(curves, curve);
        public static Curve GetLocationCurveCurve(this Element element) => LocationUtils.GetLocationCurveCurve(element);
        public static LocationCurve GetLocationCurve(this Element element) => LocationUtils.GetLocationCurve(element);
        public static List<Solid> GetSolids(this Element element) => SolidUtilities.GetSolids(element);
        /// <summary>
        /// A null options value is passed on as null; SolidUtilities decides what to use in its
        /// place.
        /// </summary>
        public static List<Tuple<Transform, Solid>> GetSolidsAndTransforms(this Element element, Options options = null) => SolidUtilities.GetSolidsAndTransforms(element, options);

        /// <summary>
        /// The edges of the element's solids as curves.
        /// </summary>
        public static List<Curve> GetEdgesAsCurves(this Element element) =>
            EdgeUtils.GetEdgesAsCurves(SolidUtilities.GetSolids(element).SelectMany(s => s.Edges.Cast<Edge>()).ToList());

        public static XYZ GetXYZMax(this XYZ point1, XYZ point2) => PointUtils.GetXYZMax(point1, point2);
        public static XYZ GetXYZMinFromMany(this XYZ[] points) => PointUtils.GetXYZMinFromMany(points);
        public static XYZ GetXYZMaxFromMany(this XYZ[] points) => PointUtils.GetXYZMaxFromMany(points);

        public static XYZ GetLocationPointPoint(this Element element) => LocationUtils.GetLocationPointPoint(element);
        public static XYZ GetMiddlePoint(this XYZ point1, XYZ point2) => PointUtils.GetMiddlePoint(point1, point2);
        public static XYZ GetArcTangetVectorAtPoint(this Arc hostArc, XYZ pointOnArc) => CurveUtils.GetArcTangetVectorAtPoint(hostArc, pointOnArc);
        public static bool IsCurvesEqual(this Curve curve, Curve curve2) => CurveUtils.IsCurvesEqual(curve, curve2);
        /// <summary>
        /// Returns (p2 - p1) normalized, so the result is a unit direction and not the raw
        /// difference. For example, (0,0,0) to (3,4,0) gives (0.6,0.8,0).
        /// </summary>
        public static XYZ GetVector(this XYZ p1, XYZ p2) => VectorUtils.GetVector(p1, p2);
        /// <summary>
        /// Flag order is distinct first, then arc middle, the reverse of GetPointsOfCurves.
        /// </summary>
        public static List<XYZ> GetAllPoints(this List<Curve> curves, bool distinct = false, bool includeArcMidle = false) => CurveArrayUtils.GetAllPoints(curves, distinct, includeArcMidle);
        public static List<Curve> ToList(this CurveArray curveArray) => CurveArrayUtils.ToList(curveArray);
        public static List<Edge> GetEdges(this Face face) => FaceUtils.GetEdges(face);
        public static XYZ GetNormal(this Face face) => FaceUtils.GetNormal(face);
        public static XYZ GetFaceCenter(this Face face) => FaceUtils.GetFaceCenter(face);
        /// <summary>
        /// IsHorizontal goes to CurveUtils. The IsLineVertical form after it compares normalized
        /// directions by cross product within 1e-9, so a line pointing down also gives True, and it
        /// only ever yields True or False.
        /// </summary>
        public static bool IsHorizontal(this Line line) => CurveUtils.IsHorizontal(line);

        /// <summary>
        /// True for a line along Z, False for any other.
        /// </summary>
        public static Microsoft.VisualBasic.TriState IsLineVertical(this Line line) =>
            line.Direction.IsCollinearVectors(XYZ.BasisZ, 1.0e-9) ? Microsoft.VisualBasic.TriState.True : Microsoft.VisualBasic.TriState.False;
    }
}
