/*
 * Projects points, lines, arcs and curve arrays onto planes, curves and faces in Revit geometry.
 * Plane projection is built on one point routine, which intersects the plane with a line along the
 * normal through the point. The line, array and arc versions send end points (and an arc's middle)
 * through that routine and rebuild the curves. Curve projection uses Revit's Curve.Project. The
 * perpendicular variants compare bounded and unbounded results to reject feet beyond a segment.
 * Most methods catch exceptions and return null or their unchanged input.
 */
using GalleTor.DebugUtilities;
using GalleTor.Utilities;
using System;
using System.Collections.Generic;

namespace GalleTor.Geometry
{
    // helper class for projection operations
    public class ProjectionUtils
    {
        // projection operation : Normal plane and a point, to one Point3D from input Point3D
        public static Autodesk.Revit.DB.XYZ PointProjectionOnPlane(Autodesk.Revit.DB.XYZ n, Autodesk.Revit.DB.XYZ p, Autodesk.Revit.DB.XYZ tp)
        {
            // n2 lies one normal length from tp, so tp and n2 span the line through tp along the
            // normal, which goes to LinePlaneIntersection with the plane's normal and point.
            // Example: plane z=0 through the origin and tp (3,4,7) give n2 (3,4,8), a line that
            // meets the plane at (3,4,0).
            Autodesk.Revit.DB.XYZ n2 = new Autodesk.Revit.DB.XYZ(tp.X + n.X, tp.Y + n.Y, tp.Z + n.Z);
            return IntersectionUtils.LinePlaneIntersection(n, p, tp, n2);
        }

        /// <summary>
        /// Returns the projection only when it is the true perpendicular foot on the curve. It
        /// returns null when the foot lies beyond a bounded segment or when any step throws.
        /// </summary>
        public static Autodesk.Revit.DB.XYZ GetPointProjectedPerpendicular(Autodesk.Revit.DB.Curve line, Autodesk.Revit.DB.XYZ point)
        {
            try
            {
                Autodesk.Revit.DB.XYZ pointProjected = GetPointProjected(line, point);
                // An unbound curve has no ends to clamp to, so its projection is already
                // perpendicular.
                if (!line.IsBound) return pointProjected;

                // For a bounded curve that is not a Line, the as cast yields null, MakeUnbound
                // then throws, and the catch turns that into null.
                Autodesk.Revit.DB.Line newLine = line.Clone() as Autodesk.Revit.DB.Line;
                newLine.MakeUnbound();

                Autodesk.Revit.DB.XYZ pointProjected2 = GetPointProjected(newLine, point);
                double d0 = point.DistanceTo(pointProjected);
                double d1 = point.DistanceTo(pointProjected2);
                // Curve.Project on a bounded curve returns the closest point, which is an end
                // point when the foot is outside. Example with segment (0,0,0)-(10,0,0): point
                // (15,3,0) gives about 5.83 bounded and 3 unbounded, so null; point (5,3,0) gives
                // 3 both ways and returns (5,0,0).
                if (Math.Abs(d0 - d1) < 0.001) return pointProjected;
            }
            catch(Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }

            return null;
        }

        public static Autodesk.Revit.DB.XYZ GetPointProjected(Autodesk.Revit.DB.Curve curve, Autodesk.Revit.DB.XYZ point)
        {
            try
            {
                // A null curve or point, an empty Project result, or a logged exception each give
                // null.
                if (curve != null && point != null)
                {
                    Autodesk.Revit.DB.IntersectionResult result = curve.Project(point);
                    if (result != null && result.XYZPoint != null)
                    {
                        return result.XYZPoint;
                    }
                }
            }
            catch(Exception ex) {
                DebugUtils.WriteLine(" GetPointProjected(Curve curve, XYZ point)  ", ex);
            }
            return null;
        }

        public static Autodesk.Revit.DB.Line LineProjectationOnLine(Autodesk.Revit.DB.Line line, Autodesk.Revit.DB.Line projectToLine)
        {
            try
            {
                if (line != null && projectToLine != null)
                {
                    // Both ends of line are projected onto projectToLine and joined as a new bound
                    // line. If either projection fails, or anything throws, the result is null.
                    Autodesk.Revit.DB.XYZ point1 = GetPointProjected(projectToLine, CurveUtils.GetEndPoint(line, 0));
                    Autodesk.Revit.DB.XYZ point2 = GetPointProjected(projectToLine, CurveUtils.GetEndPoint(line, 1));

                    if (point1 != null && point2 != null)
                        return LineUtils.NewLineBound(point1, point2);
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        ///  This method will provide projection for any point on surface
        /// </summary>
        /// <param name="face"> Surface </param>
        /// <param name="point"> It will need projection</param>
        public static Autodesk.Revit.DB.XYZ GetPointProjected(Autodesk.Revit.DB.Face face, Autodesk.Revit.DB.XYZ point)
        {
            // There is no null guard or catch, so a null face throws to the caller. A null Project
            // result gives null.
            Autodesk.Revit.DB.IntersectionResult result = face.Project(point);
            if (result != null && result.XYZPoint != null)
            {
                return result.XYZPoint;
            }
            return null;
        }
        public static Autodesk.Revit.DB.XYZ GetPointProjectedWith90Deg(Autodesk.Revit.DB.Line line, Autodesk.Revit.DB.XYZ point)
        {
            // This is plain closest-point projection with no check against a bound line's ends, so
            // an end point can come back.
            return GetPointProjected(line, point);
        }

        public static Autodesk.Revit.DB.XYZ PointProjectionOnPlane(Autodesk.Revit.DB.Plane p, Autodesk.Revit.DB.XYZ tp)
        {
            try
            {
                // The Plane is reduced to its Normal and Origin. A null plane or tp throws inside
                // the try and yields null.
                return ProjectionUtils.PointProjectionOnPlane(p.Normal, p.Origin, tp);
            }
            catch { }
            return null;
        }

        public static Autodesk.Revit.DB.Line LineProjectationOnPlane(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Plane plane, Autodesk.Revit.DB.Line line)
        {
            try
            {
                if (plane != null && line != null)
                {
                    // On a null plane or line, or on any exception, the input line itself is
                    // returned, not null.
                    return LineUtils.NewLineBound(ProjectionUtils.PointProjectionOnPlane(plane, LineUtils.GetEndPoint(line, 0)), ProjectionUtils.PointProjectionOnPlane(plane, LineUtils.GetEndPoint(line, 1)));
                }
            }
            catch { }
            return line;
        }

        public static Autodesk.Revit.DB.Line LineProjectationOnPlane(Autodesk.Revit.DB.Plane plane, Autodesk.Revit.DB.Line line)
        {
            try
            {
                if (plane != null && line != null)
                {
                    if (line.IsBound)
                    {
                        return LineUtils.NewLineBound(ProjectionUtils.PointProjectionOnPlane(plane, LineUtils.GetEndPoint(line, 0)), ProjectionUtils.PointProjectionOnPlane(plane, LineUtils.GetEndPoint(line, 1)));
                    }
                    else
                    {
                        // An unbound line has no end points. It is sampled at raw parameters 0 and
                        // 1, the samples are projected and joined, and MakeUnbound makes the
                        // result infinite again.
                        Autodesk.Revit.DB.Line newLine = LineUtils.NewLineBound(ProjectionUtils.PointProjectionOnPlane(plane, line.Evaluate(0, false)), ProjectionUtils.PointProjectionOnPlane(plane, line.Evaluate(1, false)));
                        newLine.MakeUnbound();
                        return newLine;
                    }
                }
            }
            catch { }
            return line;
        }

        public static Autodesk.Revit.DB.CurveArray CurveArrayProjectionOnPlane(Autodesk.Revit.DB.Plane plane, Autodesk.Revit.DB.CurveArray curveArray)
        {
            Autodesk.Revit.DB.CurveArray curveArrayNew = null;
            try
            {
                // A null plane, a null array or an empty array gives null rather than an empty
                // array.
                if (plane != null && curveArray != null && curveArray.Size > 0)
                {
                    curveArrayNew = new Autodesk.Revit.DB.CurveArray();
                    foreach (Autodesk.Revit.DB.Curve curve in curveArray)
                    {
                        // Every curve becomes the straight line between its projected ends, so an
                        // arc becomes its chord. An exception on any one curve makes the whole
                        // result null.
                        curveArrayNew.Append(LineUtils.NewLineBound(ProjectionUtils.PointProjectionOnPlane(plane, CurveUtils.GetEndPoint(curve, 0)), ProjectionUtils.PointProjectionOnPlane(plane, CurveUtils.GetEndPoint(curve, 1))));
                    }
                }
            }
            catch { curveArrayNew = null; }
            return curveArrayNew;
        }

        public static Autodesk.Revit.DB.Curve CurveProjectionOnPlane(Autodesk.Revit.DB.Curve curve, Autodesk.Revit.DB.Plane plane)
        {
            try
            {
                // The projected ends and middle fix a circular arc through those three points.
                // When the arc is not parallel to the plane, the exact shadow is elliptical and
                // matches this arc only at those points.
                if (curve is Autodesk.Revit.DB.Arc)
                {
                    Autodesk.Revit.DB.XYZ p = ProjectionUtils.PointProjectionOnPlane(plane, CurveUtils.GetEndPoint(curve, 0));
                    Autodesk.Revit.DB.XYZ p2 = ProjectionUtils.PointProjectionOnPlane(plane, CurveUtils.GetEndPoint(curve, 1));
                    Autodesk.Revit.DB.XYZ p3 = ProjectionUtils.PointProjectionOnPlane(plane, CurveUtils.GetMiddlePointOfCurve(curve));
                    return Autodesk.Revit.DB.Arc.Create(p, p2, p3);
                }
                // A curve that is not a Line casts to null, LineProjectationOnPlane hands that
                // null back, and ?? returns the curve unprojected.
                return ProjectionUtils.LineProjectationOnPlane(plane, curve as Autodesk.Revit.DB.Line) ?? curve;
            }
            catch { }
            return curve;
        }

        /// Project points perpendicular on line
        public static List<Autodesk.Revit.DB.XYZ> GetPointsProjectedPerpendicular(Autodesk.Revit.DB.Curve line, List<Autodesk.Revit.DB.XYZ> points)
        {
            List<Autodesk.Revit.DB.XYZ> projected = null;
            try {
                if (line != null && !CollectionUtils.IsNullOrEmptyIList(points))
                {
                    projected = new List<Autodesk.Revit.DB.XYZ>();
                    points.ForEach(p => {
                        // Entries keep input order, with null where the foot lies beyond a bounded
                        // segment; the list stays null for a null line or for empty points.
                        projected.Add(GetPointProjectedPerpendicular(line, p));
                    });
                }
            }
            catch {
            }

            return projected;
        }
    }
}
