/*
 * Static helpers for Revit curves, mostly lines and arcs: reading end and middle points through
 * wrappers that return null on failure, comparing curves, testing whether points or curves lie on
 * one another, testing parallelism, lengthening, reversing, splitting and joining curves, and
 * ordering a set of curves into a contiguous chain. The arc helpers convert between chord lengths,
 * arc lengths, central angles and raw parameters, and move points along an arc by rotating them
 * about its center and normal. GetArcAngleOfOffset feeds GetRawParameterByPoint, which feeds
 * GetArcNormalAtPoint, which in turn sets the offset sign in GetArcOffsetedToPlusRadiusSide. Many
 * methods catch exceptions and return a fallback (null, false, 0, the input curve or a
 * straight-line result), so callers must check for those values. The class holds no fields, and
 * distance tests use fixed tolerances, mostly 0.001.
 */
using GalleTor.DebugUtilities;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.Geometry
{
    public class CurveUtils
    {
        /// <summary>
        /// Offsets the arc within its own plane, choosing the offset sign by comparing two
        /// directions at the arc's start. With reversed set, the offset is always negative,
        /// whatever the comparison gave. If anything throws, the input arc is returned unchanged,
        /// so the caller cannot tell a failed offset from a zero one.
        /// </summary>
        public static Arc GetArcOffsetedToPlusRadiusSide(Arc arc, double offset, bool reversed = false)
        {
            try
            {
                // Second-derivative direction at the start point, found through the raw parameter
                // that GetRawParameterByPoint computes. For a circle this direction points toward
                // the center.
                XYZ arcNormal = GetArcNormalAtPoint(arc, GetEndPoint(arc, 0));
                // Tangent at normalized parameter 0 crossed with the arc normal. When the tangent
                // runs counterclockwise about the normal, the result points away from the center:
                // a tangent of +Y with a normal of +Z gives +X.
                XYZ arcNormalActual = arc.ComputeDerivatives(0, true).BasisX.Normalize().CrossProduct(arc.Normal);
                // The two directions differ when the cross product points outward and the
                // derivative direction points inward, and that case gives a positive offset. When
                // they match, the offset is negative. The sign of the caller's value is discarded
                // in both cases.
                if (!VectorUtils.IsVectorsEqual(arcNormalActual, arcNormal))
                {
                    offset = Math.Abs(offset);
                }
                else
                {
                    offset = -Math.Abs(offset);
                }

                // This runs after the comparison, so reversed overrides it and forces the offset
                // onto the negative side.
                if (reversed)
                {
                    offset = -Math.Abs(offset);
                }
                // The offset is taken along arc.Normal. The result is cast with as, so a non-arc
                // result comes back as null and is not replaced by the original arc.
                return arc.CreateOffset(offset, arc.Normal) as Arc;
            }
            catch
            {

            }
            return arc;
        }





        //!
        //! ARC UTILS METHODS
        //!

        public static double GetLinearDistanceFromArDistance(Arc arc, double arcDistance)
        {
            double angle = arcDistance / arc.Radius;
            double linearDistance = Math.Sin(angle / 2) * arc.Radius * 2;
            return linearDistance;
        }

        /// <summary>
        /// Rescales a distance measured on a circle whose radius is R + arcRadiusOffset onto the
        /// arc's own radius R. The result reduces to offset·R/(R + arcRadiusOffset). For R = 10,
        /// arcRadiusOffset = 2 and offset = 12, the angle is 1 rad and the method returns 10.
        /// </summary>
        public static double GetDistanceOnArc(Arc arc, double offset, double arcRadiusOffset)
        {
            double pi = 3.14159265358979;
            // A sum of zero, when arcRadiusOffset equals -R, makes the angle infinite or NaN
            // rather than throwing.
            double angleOffset = offset / (arc.Radius + arcRadiusOffset);
            double circlePercentageOffset = angleOffset / (pi * 2);
            double distanceWithRadiusOffset = (pi * 2) * arc.Radius * circlePercentageOffset;
            return distanceWithRadiusOffset;
        }

        /// <summary>
        /// Returns the unit tangent at one end of the arc. end is a normalized parameter, so 0
        /// gives the start and 1 gives the end. A null arc, any other end value, or an exception
        /// yields null.
        /// </summary>
        public static XYZ GetArcTangetVectorAtEnd(Arc arc, int end)
        {
            try
            {
                if (arc != null)
                {
                    if (end == 0 || end == 1)
                    {
                        // ComputeDerivatives puts the first derivative in BasisX. It is normalized
                        // because its length scales with the radius.
                        return arc.ComputeDerivatives(end, true).BasisX.Normalize();
                    }
                }
            }
            catch
            {

            }
            return null;
        }

        // Calculate midpoint between 2 points on an arc with respect to way of arc (from start to end counter clockwise)
        public static XYZ CalculateArcMidPoint(Arc arc, double startDegree, double endDegree)
        {
            double pi = 3.14159265358979;
            // Lets GetArcStartEndDegree adjust both angles before averaging. The end angle is
            // passed by ref, so it may be rewritten too.
            startDegree = GetArcStartEndDegree(arc, startDegree, ref endDegree);
            double midpointDegree = (startDegree + endDegree) / 2;
            // Wraps the average into the range -2π to 2π. One full turn changes nothing for sin
            // and cos, so the loops only keep the number small.
            while (midpointDegree > 2 * pi)
            {
                midpointDegree -= 2 * pi;
            }
            while (midpointDegree < -2 * pi)
            {
                midpointDegree += 2 * pi;
            }
            XYZ pos = arc.Center + arc.Radius * (Math.Cos(midpointDegree) * arc.XDirection + Math.Sin(midpointDegree) * arc.YDirection);
            return pos;
        }

        /// <summary>
        /// Returns the possibly adjusted start angle and rewrites endDegree through ref. When the
        /// inverted branch runs, both angles are mirrored for an arc whose normal points down.
        /// </summary>
        public static double GetArcStartEndDegree(Arc arc, double startDegree, ref double endDegree)
        {
            double pi = 3.14159265358979;
            bool isNormalInverted = arc.Normal.Z == -1;
            isNormalInverted = false;
            if (isNormalInverted)
            {
                // When both angles are positive, each is mirrored to 2π minus itself: start π/4
                // and end π/2 become 7π/4 and 3π/2.
                if (startDegree > 0 && endDegree > 0)
                {
                    startDegree = (2 * pi) - startDegree;
                    endDegree = (2 * pi) - endDegree;
                }
                else if (startDegree < 0)
                {
                    // When start is negative, the angles swap and both change sign, so start -π/2
                    // and end π/4 become start -π/4 and end π/2.
                    double temp = endDegree;
                    endDegree = -1 * startDegree;
                    startDegree = -1 * temp;
                }
            }

            return startDegree;
        }

        /// <summary>
        /// Measures along the arc between two points. Both points are projected onto the arc's
        /// plane, and a third point is taken from the chord midpoint pushed onto the arc. The three
        /// points build a temporary arc whose length is returned. The third point decides which way
        /// around the circle the arc goes.
        /// </summary>
        public static double GetDistanceOnArc(Arc arc, XYZ leftP, XYZ rightP)
        {
            Plane arcPlane = CurveUtils.GetArcPlane(arc);
            leftP = ProjectionUtils.PointProjectionOnPlane(arcPlane, leftP);
            rightP = ProjectionUtils.PointProjectionOnPlane(arcPlane, rightP);
            var midP = PointUtils.GetMiddlePoint(leftP, rightP);
            midP = ProjectionUtils.GetPointProjected(arc, midP);
            // Arc.Create throws when the points coincide or are collinear, and this method does
            // not catch that. GetDistanceOnSurface catches it and falls back to a 2D distance.
            Arc arc3 = Arc.Create(leftP, rightP, midP);
            return arc3.ApproximateLength;
        }

        /// <summary>
        /// Converts a chord length into the matching arc length: central angle 2·asin(L/2R), times
        /// R. For R = 10 and L = 10, the angle is π/3 and the result is about 10.47.
        /// </summary>
        public static double GetLengthOnArc(Arc arc, double linearLength)
        {
            try
            {
                // A chord longer than the diameter makes Math.Asin return NaN without throwing, so
                // NaN comes back instead of the linearLength fallback.
                double arcAngle = GetArcAngleOfOffset(linearLength, arc);
                double arcFullLength = 2 * Math.PI * arc.Radius;
                double lengthLength = arcFullLength * (arcAngle / (2 * Math.PI));
                return lengthLength;
            }
            catch
            {

            }
            // This fallback is reached only through an exception, for example a null arc.
            return linearLength;
        }
        /// <summary>
        /// Finds the raw parameter of a point on the arc by starting from the nearer end and moving
        /// by the central angle that matches the chord from that end to the point. The parameter is
        /// treated as an angle. For end parameters 0 and π/2, R = 10 and a chord of 10 from the
        /// start, the result is π/3.
        /// </summary>
        public static double GetRawParameterByPoint(Arc arc, XYZ pointOnArc)
        {
            try
            {
                XYZ endPoint0 = GetEndPoint(arc, 0);
                XYZ endPoint1 = GetEndPoint(arc, 1);
                XYZ closestEnd = PointUtils.GetClossetPointTo(pointOnArc, endPoint0, endPoint1);
                double parameterEnd = arc.GetEndParameter(0);
                bool reversed = false;
                // When the point is nearer the end, the angle is subtracted from the end parameter
                // instead: with the same numbers measured from the end, the result is π/2 - π/3 =
                // π/6.
                if (closestEnd.IsAlmostEqualTo(endPoint1))
                {
                    parameterEnd = arc.GetEndParameter(1);
                    reversed = true;
                }

                double distanceOffset = PointUtils.GetDistance(closestEnd, pointOnArc);
                double offsetAngle = CurveUtils.GetArcAngleOfOffset(distanceOffset, arc);
                if (reversed)
                {
                    offsetAngle = -offsetAngle;
                }
                return parameterEnd + offsetAngle;
            }
            catch
            {

            }
            // An exception returns 0, which cannot be told apart from a valid parameter of 0.
            return 0;
        }
        /// <summary>
        /// Moves a point by an arc-length offset along an arc, by rotating it about the arc center.
        /// For any other curve type, or when rotation fails, the point is translated in a straight
        /// line by linerVector·offset.
        /// </summary>
        public static XYZ PushOnCurveByCurve(Curve curve, XYZ point, XYZ linerVector, double offset)
        {
            try
            {
                if (curve is Arc)
                {
                    Transform rotateTransform = GetArcRotateTransform(curve, linerVector, offset);
                    XYZ transformedPoint = rotateTransform.OfPoint(point);
                    return transformedPoint;
                }
            }
            catch
            {

            }
            return point + (linerVector * offset);
        }

        /// <summary>
        /// Builds a rotation about arc.Normal through arc.Center by offset / R, so the point
        /// travels offset along the circle. With R = 5 and offset 2.5, the rotation is 0.5 rad. If
        /// curve is not an Arc, arc is null and the next line throws; the callers catch that.
        /// </summary>
        public static Transform GetArcRotateTransform(Curve curve, XYZ linerVector, double offset)
        {
            Arc arc = curve as Arc;
            double rotateAngle = offset / arc.Radius;
            XYZ vectorOfRide = VectorUtils.GetVectorOfCurve(arc);
            // The rotation is positive only when linerVector equals the curve's own direction
            // vector. Any other vector, even a perpendicular one, flips the sign.
            if (!VectorUtils.IsVectorsEqual(vectorOfRide, linerVector))
            {
                rotateAngle = -rotateAngle;
            }
            Transform rotateTransform = Transform.CreateRotationAtPoint(arc.Normal, rotateAngle, arc.Center);
            return rotateTransform;
        }

        /// <summary>
        /// Same as PushOnCurveByCurve, except that offset is read as a chord length, so the
        /// rotation is 2·asin(offset/2R). With R = 5 and offset 5, the point turns π/3 and ends up
        /// exactly 5 away in a straight line.
        /// </summary>
        public static XYZ PushOnCurveLineary(Curve curve, XYZ point, XYZ linerVector, double offset)
        {
            try
            {
                if (curve is Arc)
                {
                    Arc arc = curve as Arc;
                    double rotateAngle = GetArcAngleOfOffset(offset, arc);
                    XYZ vectorOfRide = VectorUtils.GetVectorOfCurve(arc);
                    if (!VectorUtils.IsVectorsEqual(vectorOfRide, linerVector))
                    {
                        rotateAngle = -rotateAngle;
                    }
                    Transform rotateTransform = Transform.CreateRotationAtPoint(arc.Normal, rotateAngle, arc.Center);
                    XYZ transformedPoint = rotateTransform.OfPoint(point);
                    return transformedPoint;
                }
            }
            catch
            {

            }
            return point + (linerVector * offset);
        }


        /// <summary>
        /// Converts a chord length into the central angle it spans: 2·asin(offset / 2R). A negative
        /// offset gives a negative angle. An offset over 2R makes Math.Asin return NaN.
        /// </summary>
        public static double GetArcAngleOfOffset(double offset, Arc arc)
        {
            double centralAngleTheta1 = offset / 2 / arc.Radius;
            double rotateAngle = Math.Asin(centralAngleTheta1);
            rotateAngle *= 2;

            return rotateAngle;
        }
        /// <summary>
        /// Sweep angle in radians, from length divided by radius.
        /// </summary>
        public static double GetArcAngle(Arc arc)
        {
            return arc.ApproximateLength / arc.Radius;
        }
        /// <summary>
        /// Extends an arc at each end by an arc-length distance; lines are extended by straight
        /// distances. The start is pushed against the curve direction and the end along it, then
        /// the arc is rebuilt through the old parameter midpoint, so it stays on the same circle.
        /// Negative amounts move the ends inward.
        /// </summary>
        public static Curve LenthenCurveArc(Curve c, double lengthenStart, double lenthenEnd)
        {
            try
            {
                if (c != null)
                {
                    if (c is Arc)
                    {
                        XYZ centerPoint = c.Evaluate(0.5, true);
                        XYZ start = PushOnCurveByCurve(c, GetEndPoint(c, 0), (VectorUtils.GetVectorOfCurve(c)).Negate(), lengthenStart);
                        XYZ end = PushOnCurveByCurve(c, GetEndPoint(c, 1), (VectorUtils.GetVectorOfCurve(c)), lenthenEnd);
                        // NewArc returns null when the points cannot form an arc, so this method
                        // can return null rather than the input curve.
                        return CurveUtils.NewArc(start, end, centerPoint);
                    }
                    else
                    {
                        var sp = GetEndPoint(c, 0);
                        var ep = GetEndPoint(c, 1);
                        LineUtils.LengthenLine(ref sp, ref ep, lengthenStart, lenthenEnd);
                        return LineUtils.NewLineBound(sp, ep);
                    }
                }
            }
            catch
            {

            }
            // The input curve comes back for a null input or any exception.
            return c;
        }
        /// <summary>
        /// Same as LenthenCurveArc, except that the arc ends move by chord distances through
        /// PushOnCurveLineary rather than by arc lengths.
        /// </summary>
        public static Curve LenthenCurve(Curve c, double lengthenStart, double lenthenEnd)
        {
            try
            {
                if (c != null)
                {
                    if (c is Arc)
                    {
                        XYZ centerPoint = c.Evaluate(0.5, true);
                        XYZ start = PushOnCurveLineary(c, GetEndPoint(c, 0), (VectorUtils.GetVectorOfCurve(c)).Negate(), lengthenStart);
                        XYZ end = PushOnCurveLineary(c, GetEndPoint(c, 1), (VectorUtils.GetVectorOfCurve(c)), lenthenEnd);
                        return CurveUtils.NewArc(start, end, centerPoint);
                    }
                    else
                    {
                        var sp = GetEndPoint(c, 0);
                        var ep = GetEndPoint(c, 1);
                        LineUtils.LengthenLine(ref sp, ref ep, lengthenStart, lenthenEnd);
                        return LineUtils.NewLineBound(sp, ep);
                    }
                }
            }
            catch
            {

            }
            return c;
        }
        /// <summary>
        /// Returns an unbounded copy. Cloning leaves the caller's bound curve unchanged, while a
        /// curve that is already unbound is returned as the same instance.
        /// </summary>
        public static Curve MakeUnbound(Curve c)
        {

            if (c.IsBound)
            {
                Curve c1 = c.Clone();
                c1.MakeUnbound();
                return c1;
            }
            return c;
        }
        /// <summary>
        /// Convenience overload that discards the reversal flag.
        /// </summary>
        public static Curve MakeCurveGoDirection(Curve c, XYZ directionForCurve)
        {
            bool curveWasReversed = false;
            return MakeCurveGoDirection(c, directionForCurve, out curveWasReversed);
        }
        /// <summary>
        /// Reverses the curve when its direction vector points against directionForCurve, meaning a
        /// negative dot product. A perpendicular direction gives a dot product of 0 and keeps the
        /// curve as it is. A reversal produces a new curve from CreateReversed.
        /// </summary>
        public static Curve MakeCurveGoDirection(Curve c, XYZ directionForCurve, out bool curveWasReversed)
        {
            curveWasReversed = false;
            if (c != null)
            {
                var vec = VectorUtils.GetVectorOfCurve(c);
                var dotProduct = vec.DotProduct(directionForCurve);
                if (dotProduct < 0)
                {
                    c = c.CreateReversed();
                    curveWasReversed = true;
                }
            }
            return c;
        }
        /// <summary>
        /// Two curves count as connected when any end of one matches any end of the other by
        /// PointUtils' point comparison, so head-to-head and tail-to-tail contacts count as well.
        /// </summary>
        public static Boolean AreConnected(Curve c1, Curve c2)
        {
            try
            {
                if ((c1 != null) && (c2 != null))
                {
                    if (PointUtils.IsTwoPointsEqualByDoubleComparison(GetEndPoint(c1, 1), GetEndPoint(c2, 0)) ||
                        PointUtils.IsTwoPointsEqualByDoubleComparison(GetEndPoint(c1, 0), GetEndPoint(c2, 1)) ||
                        PointUtils.IsTwoPointsEqualByDoubleComparison(GetEndPoint(c1, 0), GetEndPoint(c2, 0)) ||
                        PointUtils.IsTwoPointsEqualByDoubleComparison(GetEndPoint(c1, 1), GetEndPoint(c2, 1)))
                    {
                        return true;
                    }
                }
            }
            catch
            {

            }
            return false;
        }
        /// <summary>
        /// Returns the shared point, always taken from c1. The pairings are checked in a fixed
        /// order: c1 end to c2 start, c1 start to c2 end, start to start, then end to end. If c1
        /// touches c2 at both ends, the first match in that order wins.
        /// </summary>
        public static XYZ GetConnectionPoint(Curve c1, Curve c2)
        {
            try
            {
                if ((c1 != null) && (c2 != null))
                {
                    if (PointUtils.IsTwoPointsEqualByDoubleComparison(GetEndPoint(c1, 1), GetEndPoint(c2, 0)))
                    {
                        return GetEndPoint(c1, 1);
                    }
                    else if (PointUtils.IsTwoPointsEqualByDoubleComparison(GetEndPoint(c1, 0), GetEndPoint(c2, 1)))
                    {
                        return GetEndPoint(c1, 0);
                    }
                    else if (PointUtils.IsTwoPointsEqualByDoubleComparison(GetEndPoint(c1, 0), GetEndPoint(c2, 0)))
                    {
                        return GetEndPoint(c1, 0);
                    }
                    else if (PointUtils.IsTwoPointsEqualByDoubleComparison(GetEndPoint(c1, 1), GetEndPoint(c2, 1)))
                    {
                        return GetEndPoint(c1, 1);
                    }
                }
            }
            catch
            {


            }
            return null;
        }
        /// <summary>
        /// Compares in one direction only: starts must match, ends must match, and so must
        /// parameter midpoints. The midpoint test separates two arcs that share ends but bulge to
        /// opposite sides. A null curve throws here, because nothing catches it.
        /// </summary>
        public static Boolean IsCurvesEqual(Curve curve, Curve curve_2)
        {
            if (CurveUtils.GetEndPoint(curve, 0).IsAlmostEqualTo(CurveUtils.GetEndPoint(curve_2, 0)) && CurveUtils.GetEndPoint(curve, 1).IsAlmostEqualTo(CurveUtils.GetEndPoint(curve_2, 1)) && PointUtils.IsTwoPointsEqualByDoubleComparison(CurveUtils.GetMiddlePointOfCurve(curve), CurveUtils.GetMiddlePointOfCurve(curve_2)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Compares regardless of direction. An arc never equals a non-arc. Two arcs must also
        /// share a midpoint, which stays the same when an arc is reversed. Two non-arcs are
        /// compared by their endpoints only.
        /// </summary>
        public static Boolean IsCurvesEqualAnyDirection(Curve curve, Curve curve_2)
        {
            bool curveArc = curve is Arc;
            bool curve2Arc = curve_2 is Arc;
            if (curveArc && !curve2Arc)
            {
                return false;
            }
            else if (!curveArc && curve2Arc)
            {
                return false;
            }
            else if (curveArc && curve2Arc)
            {
                if (!CurveUtils.GetMiddlePointOfCurve(curve).IsAlmostEqualTo(CurveUtils.GetMiddlePointOfCurve(curve_2)))
                {
                    return false;
                }
            }

            if (CurveUtils.GetEndPoint(curve, 0).IsAlmostEqualTo(CurveUtils.GetEndPoint(curve_2, 0)) && CurveUtils.GetEndPoint(curve, 1).IsAlmostEqualTo(CurveUtils.GetEndPoint(curve_2, 1)))
            {
                return true;
            }
            else if (CurveUtils.GetEndPoint(curve, 0).IsAlmostEqualTo(CurveUtils.GetEndPoint(curve_2, 1)) && CurveUtils.GetEndPoint(curve, 1).IsAlmostEqualTo(CurveUtils.GetEndPoint(curve_2, 0)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when any curve in the list equals c in the same direction. A null list throws
        /// inside the try and returns false.
        /// </summary>
        public static Boolean IsCurvesEqual(Curve c, List<Curve> curves)
        {
            try
            {
                foreach (Curve c2 in curves)
                {
                    if (IsCurvesEqual(c, c2))
                    {
                        return true;
                    }
                }

            }
            catch
            {


            }
            return false;
        }
        /// <summary>
        /// Null-safe wrapper: a null curve or any exception from GetEndPoint yields null, which
        /// later comparisons in this class must tolerate or catch.
        /// </summary>
        public static XYZ GetEndPoint(Curve curve, int index)
        {
            try
            {
                if (curve != null)
                {
                    return curve.GetEndPoint(index);
                }
            }
            catch
            {


            }
            return null;
        }
        /// <summary>
        /// Evaluates at normalized parameter 0.5. For lines and arcs, that is the point halfway
        /// along the curve.
        /// </summary>
        public static XYZ GetMiddlePointOfCurve(Curve curve)
        {
            try
            {
                if (curve != null)
                {
                    return curve.Evaluate(0.5, true);
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetMiddlePointOfCurve(Curve curve)  ", ex);
            }
            return null;
        }
        /// <summary>
        /// Moves each end outward along the line by its own amount. Start (0,0,0), end (10,0,0),
        /// lengthenStart 2 and lengthenEnd 3 give (-2,0,0) and (13,0,0). Both new points are
        /// computed before either ref is written, so the end's direction uses the original start.
        /// </summary>
        public static void LengthenLine(ref XYZ pStart, ref XYZ pEnd, double lengthenStart, double lengthenEnd)
        {

            XYZ newPStart = pStart + ((pStart - pEnd).Normalize() * lengthenStart);
            XYZ newPEnd = pEnd + ((pEnd - pStart).Normalize() * lengthenEnd);
            pStart = newPStart;
            pEnd = newPEnd;
        }

        /// <summary>
        /// Same arithmetic on a Line, returning a new bound line. If the new points cannot make a
        /// line, for example when negative amounts collapse it, the input line is returned.
        /// </summary>
        public static Line LengthenLine(Line inputLine, double lengthenStart, double lengthenEnd)
        {

            try
            {
                XYZ pStart = GetEndPoint(inputLine, 0);
                XYZ pEnd = GetEndPoint(inputLine, 1);
                XYZ newPStart = pStart + ((pStart - pEnd).Normalize() * lengthenStart);
                XYZ newPEnd = pEnd + ((pEnd - pStart).Normalize() * lengthenEnd);
                pStart = newPStart;
                pEnd = newPEnd;
                return LineUtils.NewLineBound(pStart, pEnd);
            }
            catch
            {

            }
            return inputLine;
        }

        /// <summary>
        /// Checks only that the two endpoints lie within 0.001 in Z, so a tilted arc whose ends
        /// share a height also passes. A null curve throws here.
        /// </summary>
        public static Boolean IsHorizontal(Curve curve)
        {
            var pStart = GetEndPoint(curve, 0);
            var pEnd = GetEndPoint(curve, 1);
            if (Math.Abs(pStart.Z - pEnd.Z) < 0.001)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only lines can be vertical here: their endpoints must agree within 0.001 in X and in Y.
        /// Arcs and other curve types return false.
        /// </summary>
        public static bool IsCurveVertical(Curve curve)
        {
            try
            {
                if (curve != null)
                {
                    if (curve is Autodesk.Revit.DB.Line)
                    {
                        var pStart = GetEndPoint(curve, 0);
                        var pEnd = GetEndPoint(curve, 1);
                        if (Math.Abs(pStart.X - pEnd.X) < 0.001 && Math.Abs(pStart.Y - pEnd.Y) < 0.001)
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" IsLineVertical(Autodesk.Revit.DB.Line line)  ", ex);
            }
            return false;
        }

        /// <summary>
        /// A point is on the curve when its projection onto the curve lies within 0.001 of it. Any
        /// exception, such as a null projection, returns false.
        /// </summary>
        public static Boolean IsPointOnCurve(Curve curve, XYZ point)
        {
            try
            {

                XYZ projectedPoint = ProjectionUtils.GetPointProjected(curve, point);
                if (projectedPoint.DistanceTo(point) < 0.001)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }

            return false;
        }
        /// <summary>
        /// True only for points on the curve that match neither endpoint.
        /// </summary>
        public static Boolean IsPointOnMiddleOfCurveNotOnEnds(Curve curve, XYZ point)
        {

            try
            {
                if (IsPointOnCurve(curve, point))
                {
                    return !PointUtils.IsTwoPointsEqualByDoubleComparison(GetEndPoint(curve, 0), point) &&
                            !PointUtils.IsTwoPointsEqualByDoubleComparison(GetEndPoint(curve, 1), point);
                }
            }
            catch
            {


            }
            return false;
        }
        /// <summary>
        /// Overload that discards the common point. Null curves return false before the other
        /// overload is called.
        /// </summary>
        public static Boolean IsCollinearCurves(Curve curve1, Curve curve2)
        {
            if ((curve1 != null) && (curve2 != null))
            {
                XYZ commonPoint = null;
                return IsCollinearCurves(curve1, curve2, ref commonPoint);
            }
            return false;
        }

        /// <summary>
        /// Compares only direction vectors: an angle within 0.001 rad of 0 or π counts as
        /// collinear, so parallel curves that are some distance apart also return true. commonPoint
        /// is set only when both curves are lines.
        /// </summary>
        public static Boolean IsCollinearCurves(Curve curve1, Curve curve2, ref XYZ commonPoint)
        {
            try
            {
                XYZ dirElem = VectorUtils.GetVectorOfCurve(curve1);
                XYZ dirGrid = VectorUtils.GetVectorOfCurve(curve2);

                // The inner catch keeps a failure to find a common point from skipping the angle
                // test.
                try
                {
                    Line l1 = curve1 as Line;
                    Line l2 = curve2 as Line;
                    if (l1 != null && l2 != null)
                    {
                        commonPoint = LineUtils.GetCommonPoint(l1, l2);
                    }
                }
                catch
                {

                }
                var angle = dirElem.AngleTo(dirGrid);
                if (Math.Abs(angle) < 0.001
                        || Math.Abs(Math.PI - angle) < 0.001)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {

                DebugUtils.WriteLine(" IsCollinearLocationCurveCurves(Element element1, Element element2, ref XYZ commonPoint)  ", ex);
            }

            return false;
        }
        /// <summary>
        /// Checks only that both endpoints of curve1 project onto curve2 within 0.001. Points
        /// between the ends are not tested.
        /// </summary>
        public static Boolean IsOnCurve(Curve curve1, Curve curve2)
        {

            try
            {
                var point = ProjectionUtils.GetPointProjected(curve2, GetEndPoint(curve1, 0));

                if (GetEndPoint(curve1, 0).DistanceTo(point) > 0.001)
                {
                    return false;
                }

                point = ProjectionUtils.GetPointProjected(curve2, GetEndPoint(curve1, 1));

                if (GetEndPoint(curve1, 1).DistanceTo(point) > 0.001)
                {
                    return false;
                }

                return true;

            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }

            return false;
        }
        /// <summary>
        /// Same test as IsPointOnCurve, with the same 0.001 tolerance.
        /// </summary>
        public static Boolean IsOnCurve(Curve curve, XYZ point)
        {
            try
            {
                var projectPoint = ProjectionUtils.GetPointProjected(curve, point);

                if (projectPoint.DistanceTo(point) < 0.001)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" IsOnCurve(Curve curve, XYZ point)  ", ex);
            }
            return false;
        }
        /// <summary>
        /// Same test with a tolerance chosen by the caller. The comparison is strict, so a distance
        /// equal to the tolerance fails.
        /// </summary>
        public static Boolean IsOnCurve(Curve curve, XYZ point, double tolerance)
        {
            try
            {
                var projectPoint = ProjectionUtils.GetPointProjected(curve, point);


                if (projectPoint.DistanceTo(point) < tolerance)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" IsOnCurve(Curve curve, XYZ point)  ", ex);
            }
            return false;
        }

        /// <summary>
        /// Uses Curve.Distance directly instead of a projection, with the same 0.001 threshold.
        /// </summary>
        public static Boolean IsOnCurveByDistance(Curve curve, XYZ point)
        {
            try
            {

                if (curve.Distance(point) < 0.001)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" IsOnCurve(Curve curve, XYZ point)  ", ex);
            }
            return false;
        }

        /// <summary>
        /// Three-point arc through both ends and a point on the curve. Invalid input such as
        /// collinear or coincident points returns null instead of throwing.
        /// </summary>
        public static Arc NewArc(XYZ end0, XYZ end1, XYZ pointOnCurve)
        {
            Arc arc = null;
            try
            {
                arc = Arc.Create(end0, end1, pointOnCurve);
            }
            catch { }
            return arc;
        }
        /// <summary>
        /// Arc on a plane with the given radius, angles in radians from the plane's X axis. Returns
        /// null on failure.
        /// </summary>
        public static Arc NewArc(Plane plane, double radius, double startAngle, double endAngle)
        {
            Arc arc = null;
            try
            {
                arc = Arc.Create(plane, radius, startAngle, endAngle);
            }
            catch { }
            return arc;
        }
        /// <summary>
        /// Arc from a center, radius, angles and in-plane axes. Returns null on failure.
        /// </summary>
        public static Arc NewArc(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            Arc arc = null;
            try
            {
                arc = Arc.Create(center, radius, startAngle, endAngle, xAxis, yAxis);
            }
            catch { }
            return arc;
        }


        /// <summary>
        /// Points that Revit's tessellation places along the curve. Returns null on failure.
        /// </summary>
        public static List<XYZ> GetPointsTessellated(Curve curve)
        {
            try
            {
                return curve.Tessellate().ToList<XYZ>();
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetPointsTessellated(Curve curve)  ", ex);
            }
            return null;
        }
        /// <summary>
        /// An empty list returns true, since no point fails. A null list throws inside the try and
        /// returns false.
        /// </summary>
        public static Boolean ArePointsOnCurve(Curve curve, List<XYZ> points)
        {
            try
            {

                foreach (XYZ point in points)
                {
                    if (!IsPointOnCurve(curve, point))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" ArePointsOnCurve(Curve curve, List<XYZ> points)  ", ex);
            }
            return false;
        }


        /// <summary>
        /// Returns a grid's curve for an element only when it is a Grid; any other element returns
        /// null.
        /// </summary>
        public static Curve GetGridCurve(Element gridElement)
        {
            try
            {
                if (gridElement is Grid)
                {
                    return GetGridCurve(gridElement as Grid);
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetGridCurve(Element gridElement)  ", ex);
            }
            return null;
        }
        public static Curve GetGridCurve(Grid grid)
        {
            try
            {
                if (grid != null && grid.Curve != null)
                {
                    return grid.Curve;
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetGridCurve(Grid grid)  ", ex);
            }
            return null;
        }






        /// <summary>
        /// Parallel when the angle from AngleUtils.CurveAngle is within the tolerance, in radians,
        /// of 0 or π, so curves running in opposite directions count as parallel.
        /// </summary>
        public static bool AreParallel(Curve oCurve1, Curve oCurve2, double tollerance = 0.01)
        {
            if (oCurve1 != null && oCurve2 != null)
            {
                double angle = AngleUtils.CurveAngle(oCurve1, oCurve2);
                return Math.Abs(angle) < tollerance || Math.Abs(angle - Math.PI) < tollerance;
            }
            return false;
        }
        /// <summary>
        /// Same test against a direction vector.
        /// </summary>
        public static bool AreParallel(Curve oCurve1, XYZ dir, double tollerance = 0.01)
        {
            if (oCurve1 != null && dir != null)
            {
                double angle = AngleUtils.CurveAngle(oCurve1, dir);
                return Math.Abs(angle) < tollerance || Math.Abs(angle - Math.PI) < tollerance;
            }
            return false;
        }

        public static bool IsTheSameLineBounds(Curve line1, Line line2)
        {
            return IsTheSameLineBounds(GetEndPoint(line1, 0), GetEndPoint(line1, 1),
                GetEndPoint(line2, 0), GetEndPoint(line2, 1));
        }
        /// <summary>
        /// The &amp; and | are not short-circuit, and &amp; binds tighter, so this reads
        /// (start-start and end-end) or (start-end and end-start). All four distances are always
        /// computed. A null endpoint throws. The match tolerance is 0.01.
        /// </summary>
        public static bool IsTheSameLineBounds(XYZ line1EndPoint0, XYZ line1EndPoint1,
            XYZ line2EndPoint0, XYZ line2EndPoint1)
        {
            if (line1EndPoint0.DistanceTo(line2EndPoint0) < 0.01 &
                line1EndPoint1.DistanceTo(line2EndPoint1) < 0.01 |
                line1EndPoint0.DistanceTo(line2EndPoint1) < 0.01 &
                line1EndPoint1.DistanceTo(line2EndPoint0) < 0.01)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws an unbounded line through curve2's start along its direction and measures from
        /// curve1's start to its projection on that line. Only one point of curve1 is used, so the
        /// result is the gap only when the curves are parallel. Failure returns 0, which matches
        /// coincident lines.
        /// </summary>
        public static double GetDistanceBetweenParallelLines(Curve curve1, Curve curve2)
        {
            try
            {
                if (curve1 != null && curve2 != null)
                {
                    var curve2Line = LineUtils.NewLineUnbound(GetEndPoint(curve2, 0), VectorUtils.GetVectorOfCurve(curve2));
                    var projectedPoint = ProjectionUtils.GetPointProjected(curve2Line, GetEndPoint(curve1, 0));
                    return projectedPoint.DistanceTo(GetEndPoint(curve1, 0));
                }
            }
            catch
            {

            }
            return 0;
        }

        /// <summary>
        /// Same measurement, with the sign decided by signVector through
        /// PointUtils.GetDistanceWithSign.
        /// </summary>
        public static double GetDistanceBetweenParallelLinesWithSign(Curve curve1, Curve curve2, XYZ signVector)
        {
            try
            {
                if (curve1 != null && curve2 != null)
                {
                    var curve2Line = LineUtils.NewLineUnbound(GetEndPoint(curve2, 0), VectorUtils.GetVectorOfCurve(curve2));
                    var projectedPoint = ProjectionUtils.GetPointProjected(curve2Line, GetEndPoint(curve1, 0));
                    return PointUtils.GetDistanceWithSign(projectedPoint, GetEndPoint(curve1, 0), signVector);
                }
            }
            catch
            {

            }
            return 0;
        }

        /// <summary>
        /// Copies into a new list. A null array or a failure partway through returns the items
        /// copied so far, which may be none.
        /// </summary>
        public static List<Curve> ConvertCurveArrayToList(CurveArray curveArray)
        {
            var c = new List<Curve>();
            try
            {
                foreach (Curve item in curveArray)
                {
                    c.Add(item);
                }
            }
            catch
            {

            }
            return c;
        }

        /// <summary>
        /// Approximate length, or 0 for a null curve or any failure.
        /// </summary>
        public static double GetLength(Curve insertCurve)
        {
            try
            {
                if (insertCurve != null)
                {
                    return insertCurve.ApproximateLength;
                }
            }
            catch
            {

            }
            return 0;
        }

        /// <summary>
        /// Passes when every non-null curve has both ends within 0.0001 of an end of some other
        /// curve. Null entries are skipped. An empty list passes. The test compares each pair of
        /// curves, and it does not check that the curves form a single loop, so two separate closed
        /// loops also pass.
        /// </summary>
        public static bool CheckIfLoopIsClosed(List<Curve> curves)
        {
            bool result = true;
            // The dictionary keys are list positions, so duplicate curve objects still count as
            // separate entries and can match each other.
            var indexedCurves = new Dictionary<int, Curve>();
            for (int i = 0; i < curves.Count; i++)
            {
                indexedCurves.Add(i, curves[i]);
            }
            var closeCurves = new Dictionary<int, Curve>();
            var notClosedCurves = new Dictionary<int, Curve>();

            var notClosedPoints = new Dictionary<int, XYZ>();
            foreach (var c in indexedCurves)
            {
                try
                {

                    if (c.Value != null)
                    {
                        bool hasFirstPoint = false;
                        bool hasSecondPoint = false;
                        XYZ cp1 = GetEndPoint(c.Value, 0);
                        XYZ cp2 = GetEndPoint(c.Value, 1);
                        foreach (var c1 in indexedCurves)
                        {
                            try
                            {

                                // Skipping the same key stops a curve from matching its own ends.
                                if (c1.Key != c.Key)
                                {

                                    if (c1.Value != null)
                                    {
                                        XYZ cp11 = GetEndPoint(c1.Value, 0);
                                        XYZ cp12 = GetEndPoint(c1.Value, 1);

                                        if (cp1.DistanceTo(cp11) < 0.0001
                                            || cp1.DistanceTo(cp12) < 0.0001)
                                        {
                                            hasFirstPoint = true;
                                        }
                                        if (cp2.DistanceTo(cp11) < 0.0001
                                            || cp2.DistanceTo(cp12) < 0.0001)
                                        {
                                            hasSecondPoint = true;
                                        }
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }

                        if (hasFirstPoint && (hasSecondPoint == true))
                        {
                            closeCurves.Add(c.Key, c.Value);
                        }
                        else
                        {
                            // The open ends are recorded only when exactly one end matched, but
                            // only the count of notClosedCurves decides the result.
                            notClosedCurves.Add(c.Key, c.Value);
                            if (!hasFirstPoint && (hasSecondPoint == true))
                            {
                                notClosedPoints.Add(c.Key, cp1);
                            }
                            else if (!hasSecondPoint)
                            {
                                if (hasFirstPoint)
                                {
                                    notClosedPoints.Add(c.Key, cp2);
                                }
                            }
                        }
                    }
                }
                catch
                {

                }
            }
            if (notClosedCurves != null && notClosedCurves.Count > 0)
            {
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Lines are reversed through LineUtils. Arcs are rebuilt from swapped ends and the old
        /// midpoint, which keeps them on the same circle. Other curve types and null return null.
        /// </summary>
        public static Curve ReverseCurve(Curve c)
        {
            if (c != null)
            {
                if (c is Line)
                {
                    return LineUtils.ReverseLine(c as Line);
                }
                else if (c is Arc)
                {
                    var StartPoint = GetEndPoint(c, 0);
                    var EndPoint = GetEndPoint(c, 1);
                    var arcMidPoint = GetMiddlePointOfCurve(c);
                    return CurveUtils.NewArc(EndPoint, StartPoint, arcMidPoint);
                }
            }
            return null;
        }
        /// <summary>
        /// Orders a closed set of curves into a chain, starting from curves[0] and keeping its
        /// direction. Each step appends an unused curve whose start matches the last curve's end,
        /// or reverses one whose end matches it. Returns null unless every curve ends up in the
        /// chain.
        /// </summary>
        public static List<Curve> GetContiguosCurves(List<Curve> curves)
        {
            if (curves.Count > 0 && CheckIfLoopIsClosed(curves))
            {

                List<Curve> islanCurvess2 = new List<Curve>() { curves[0] };

                try
                {
                    bool keepGoing = true;
                    while (keepGoing)
                    {
                        bool obtainedNewCurve = false;
                        var lastC = islanCurvess2.Last();
                        var lastCp1 = GetEndPoint(lastC, 0);
                        var lastCp2 = GetEndPoint(lastC, 1);

                        foreach (Curve c in curves)
                        {
                            // A curve is unused when no chained curve equals it in either
                            // direction, which also covers reversed copies. Duplicate curves in
                            // the input are therefore never added twice, so the count never
                            // reaches curves.Count and the result is null.
                            if (!islanCurvess2.Any(x => CurveUtils.IsCurvesEqualAnyDirection(x, c)))
                            {
                                var cTest2Cp1 = lastCp2.IsAlmostEqualTo(GetEndPoint(c, 0));
                                var cTest2Cp2 = (lastCp1).IsAlmostEqualTo(GetEndPoint(c, 0));

                                var cTest1Cp1 = (lastCp1).IsAlmostEqualTo(GetEndPoint(c, 1));
                                var cTest1Cp2 = lastCp2.IsAlmostEqualTo(GetEndPoint(c, 1));

                                bool found = (cTest2Cp1 || cTest2Cp2 || cTest1Cp1 || cTest1Cp2);
                                if (found)
                                {
                                    // The forward match wins first. The reversal is only tried
                                    // when c touches the last curve's end with its own end and
                                    // does not touch the last curve's start at all. For A running
                                    // 0→1 and B running 2→1, B is reversed to 1→2 and appended.
                                    if (cTest2Cp1)
                                    {
                                        islanCurvess2.Add(c);
                                        obtainedNewCurve = true;
                                        break; //break from 'curves.ForEach' and add the new c curve
                                    }
                                    else if (!cTest1Cp1 && !cTest2Cp2)
                                    {
                                        if (cTest1Cp2)
                                        {
                                            var c2 = ReverseCurve(c);
                                            if (c2 != null)
                                            {
                                                islanCurvess2.Add(c2);
                                                obtainedNewCurve = true;
                                                break; //break from 'curves.ForEach' and add the new c curve
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The loop stops when a pass adds nothing or when every curve is placed.
                        // Each pass scans from the start of the list again.
                        if (!obtainedNewCurve || islanCurvess2.Count == curves.Count)
                        {
                            keepGoing = false;
                        }
                    }
                    if (islanCurvess2.Count == curves.Count)
                    {
                        return islanCurvess2;
                    }
                }
                catch
                {

                }
            }
            return null;
        }

        /// <summary>
        /// Builds a CurveLoop in list order and asks Revit whether it is a rectangle on its own
        /// plane. Any exception, from appending, getting the plane or the test, returns false.
        /// </summary>
        public static bool IsRectangular(List<Curve> curves)
        {
            try
            {
                var curveLoop = new CurveLoop();
                foreach (var curve in curves)
                {
                    curveLoop.Append(curve);
                }
                var plane = curveLoop.GetPlane();
                return curveLoop.IsRectangular(plane);
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Collects two endpoints per curve, and the parameter midpoint of arcs when requested.
        /// Shared endpoints appear once per curve unless distinct asks PointUtils to remove
        /// duplicates.
        /// </summary>
        public static List<XYZ> GetPointsOfCurves(List<Curve> curves, bool includeMidPointOfArc = false, bool distinct = false)
        {
            var points = new List<XYZ>();
            if (!curves.IsNullOrEmptyIList())
            {
                foreach (var c in curves)
                {
                    var tempPoints = GetCurvePoints(c, includeMidPointOfArc);
                    if (!tempPoints.IsNullOrEmptyIList())
                    {
                        points.AddRange(tempPoints);
                    }
                }
            }
            if (distinct)
            {
                if (!points.IsNullOrEmptyIList())
                {
                    points = PointUtils.GetDistinctPoints(points);
                }
            }
            return points;
        }

        /// <summary>
        /// Point order is start, end, then the arc midpoint when included. ConnectCurves relies on
        /// the end points coming first.
        /// </summary>
        public static List<XYZ> GetCurvePoints(Curve c, bool includeMidPointOfArc = false)
        {
            var points = new List<XYZ>();
            if (c != null)
            {
                points.Add(CurveUtils.GetEndPoint(c, 0));
                points.Add(CurveUtils.GetEndPoint(c, 1));
                if (includeMidPointOfArc)
                {
                    if (c is Arc)
                    {
                        points.Add(CurveUtils.GetMiddlePointOfCurve(c));
                    }
                }
            }
            return points;
        }

        /// <summary>
        /// Returns the first curve in list order with an end at the point, or null.
        /// </summary>
        public static Curve GetCurveByEndPointEqualToPoint(List<Curve> curves, XYZ point)
        {
            try
            {
                if (!curves.IsNullOrEmptyIList())
                {
                    foreach (var c in curves)
                    {
                        if (GetEndPoint(c, 0).IsAlmostEqualTo(point) || (GetEndPoint(c, 1).IsAlmostEqualTo(point)))
                        {
                            return c;
                        }
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Finds the first pair, in nested list order, of connected curves that are not equal in
        /// either direction, so the same curve in both lists never matches itself. The ref outputs
        /// are written only when true is returned.
        /// </summary>
        public static bool FindConnectedCurves(List<Curve> curves1, List<Curve> curves2, ref Curve curve1, ref Curve curve2)
        {
            bool result = false;
            try
            {
                if (!curves1.IsNullOrEmptyIList() && !curves2.IsNullOrEmptyIList())
                {
                    foreach (var c1 in curves1)
                    {
                        foreach (var c2 in curves2)
                        {
                            if (!CurveUtils.IsCurvesEqualAnyDirection(c1, c2))
                            {
                                result = CurveUtils.AreConnected(c1, c2);
                                if (result)
                                {
                                    curve1 = c1;
                                    curve2 = c2;
                                    result = true;
                                    break;
                                }
                            }
                        }
                        if (result)
                        {
                            break;
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Plane through the arc center with the arc's normal, or null for a null arc.
        /// </summary>
        public static Plane GetArcPlane(Arc arc)
        {
            if (arc != null)
            {
                return new Plane(arc.Normal, arc.Center);
            }
            return null;
        }

        // Moves an Arc Curve but keeps its normal
        public static Curve MoveArcOnPlaneWithOrigin(Arc arc, XYZ point)
        {
            try
            {
                var arcPlane = new Plane(arc.Normal, point);

                XYZ newEndPoint0 = ProjectionUtils.PointProjectionOnPlane(arcPlane, GetEndPoint(arc, 0));
                XYZ newEndPoint1 = ProjectionUtils.PointProjectionOnPlane(arcPlane, GetEndPoint(arc, 1));
                XYZ newMidPoint = ProjectionUtils.PointProjectionOnPlane(arcPlane, GetMiddlePointOfCurve(arc));

                return Autodesk.Revit.DB.Arc.Create(newEndPoint0, newEndPoint1, newMidPoint);
            }
            catch { }
            // The original arc comes back when building the moved arc fails.
            return arc;
        }
        /// <summary>
        /// Second derivative at the point's raw parameter, normalized, which for a circle points
        /// toward the center. The point is first projected onto the arc, and its parameter comes
        /// from GetRawParameterByPoint. Returns null on failure.
        /// </summary>
        public static XYZ GetArcNormalAtPoint(Arc hostArc, XYZ pointOnArc)
        {
            try
            {
                var result = hostArc.ComputeDerivatives(GetRawParameterByPoint(hostArc, ProjectionUtils.GetPointProjected(hostArc, pointOnArc)), false);
                return result.BasisY.Normalize();
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Unit first derivative, the tangent, at the same raw parameter. Returns null on failure.
        /// </summary>
        public static XYZ GetArcTangetVectorAtPoint(Arc hostArc, XYZ pointOnArc)
        {
            try
            {
                var result = hostArc.ComputeDerivatives(GetRawParameterByPoint(hostArc, ProjectionUtils.GetPointProjected(hostArc, pointOnArc)), false);
                return result.BasisX.Normalize();
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Measures along the arc for arcs. Any other curve type, or an arc that fails, falls back
        /// to PointUtils.Get2DDistance between the points.
        /// </summary>
        public static double GetDistanceOnSurface(Curve curve, XYZ leftP, XYZ rightP)
        {
            try
            {
                if (curve != null)
                {
                    if (curve is Arc)
                    {
                        return GetDistanceOnArc(curve as Arc, leftP, rightP);
                    }
                }
            }
            catch { }
            return PointUtils.Get2DDistance(leftP, rightP);
        }
        /// <summary>
        /// Moves a point along an arc by an arc-length offset, or in a straight line for any other
        /// curve type or on failure.
        /// </summary>
        public static XYZ OffsetPointOnCurve(Curve curve, XYZ point, XYZ direction, double offset)
        {
            try
            {
                if (curve is Arc)
                {
                    return PushOnCurveByCurve(curve as Arc, point, direction, offset);
                }
            }
            catch { }
            return point + (direction * offset);
        }

        /// <summary>
        /// Splits only lines, at a point on the line that is not an endpoint. Each piece must be at
        /// least shortCurveTolerance long, equality included. Anything else returns null.
        /// </summary>
        public static List<Curve> SplitCurve(Curve c, XYZ p, double shortCurveTolerance)
        {
            if (c != null && p != null)
            {

                if (c is Line)
                {
                    if (IsPointOnCurve(c, p))
                    {
                        var startPoint = GetEndPoint(c, 0);
                        var endPoint = GetEndPoint(c, 1);
                        if (!p.IsAlmostEqualTo(startPoint) && !p.IsAlmostEqualTo(endPoint))
                        {
                            if (((p.DistanceTo(startPoint) > shortCurveTolerance)
                                ||
                                (
                                DoubleUtilities.IsDoublesEqual(p.DistanceTo(startPoint), shortCurveTolerance)
                                )))
                            {
                                if ((p.DistanceTo(endPoint) > shortCurveTolerance) ||
                                (
                                DoubleUtilities.IsDoublesEqual(p.DistanceTo(endPoint), shortCurveTolerance)
                                ))
                                {
                                    // Both pieces start at the split point, so the first runs
                                    // backward toward the original start.
                                    var c1 = LineUtils.NewLineBound(p, startPoint);
                                    var c2 = LineUtils.NewLineBound(p, endPoint);
                                    return new List<Curve>() { c1, c2 };
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Rules out endpoints first and then checks the projection distance against 0.001.
        /// </summary>
        public static bool IsOnCurveAndNotEndPoint(Curve curve, XYZ point)
        {
            try
            {
                var p0 = GetEndPoint(curve, 0);
                var p1 = GetEndPoint(curve, 1);

                if (!PointUtils.IsTwoPointsEqualByDoubleComparison(p0, point) &&
                    !PointUtils.IsTwoPointsEqualByDoubleComparison(p1, point))
                {
                    var projectPoint = ProjectionUtils.GetPointProjected(curve, point);

                    if (projectPoint.DistanceTo(point) < 0.001)
                    {
                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" IsOnCurve(Curve curve, XYZ point)  ", ex);
            }
            return false;
        }

        /// <summary>
        /// All curves with an end at the point. Both arguments must be non-null, or the result is
        /// null.
        /// </summary>
        public static List<Curve> GetCurvesWithEndPoint(List<Curve> curves, XYZ point)
        {
            if (curves != null && point != null)
            {
                return curves.FindAll(x => PointUtils.IsTwoPointsEqualByDoubleComparison(x.GetEndPoint(0), point) ||
                                     PointUtils.IsTwoPointsEqualByDoubleComparison(x.GetEndPoint(1), point));
            }
            return null;
        }
        /// <summary>
        /// Curves touching either end of c, leaving out curves equal to c in the same direction. A
        /// reversed copy of c therefore counts as connected.
        /// </summary>
        public static List<Curve> GetConnectedCurvesOnEndsOfCurve(List<Curve> curves, Curve c)
        {
            if (curves != null && c != null)
            {
                var sp = CurveUtils.GetEndPoint(c, 0);
                var ep = CurveUtils.GetEndPoint(c, 1);
                return curves.FindAll(x => !CurveUtils.IsCurvesEqual(c, x) &&
                    (x.GetEndPoint(0).IsAlmostEqualTo(sp) ||
                    x.GetEndPoint(1).IsAlmostEqualTo(sp) ||
                    x.GetEndPoint(0).IsAlmostEqualTo(ep) ||
                    x.GetEndPoint(1).IsAlmostEqualTo(ep)));
            }
            return null;
        }
        /// <summary>
        /// Merges two curves that share an end into one curve. Arcs are merged only when their
        /// radius and center match within 0.001. Any other pair is joined as a line between the two
        /// free ends. Returns null when the curves do not touch, when the arcs do not match, or on
        /// failure.
        /// </summary>
        public static Curve ConnectCurves(Curve c1, Curve c2)
        {
            Curve result = null;
            try
            {
                if (c1 != null && c2 != null)
                {
                    var connectionPoint = CurveUtils.GetConnectionPoint(c1, c2);
                    if (connectionPoint != null)
                    {
                        if (c1 is Arc && c2 is Arc)
                        {
                            var xDir = (c1 as Arc).XDirection;
                            var c1Arc = c1 as Arc;
                            var c2Arc = c2 as Arc;

                            if (DoubleUtilities.IsDoublesEqual(c1Arc.Radius, c2Arc.Radius, 0.001)
                                && PointUtils.IsTwoPointsEqualByDoubleComparison(c1Arc.Center, c2Arc.Center, 0.001))
                            {
                                // The free ends are the points that do not match the connection
                                // point, and they are sorted along c1's XDirection. The arc is
                                // then rebuilt through the connection point, which lies between
                                // them.
                                var c1ArcEnd = (CurveUtils.GetCurvePoints(c1Arc, false)).Find(p => !PointUtils.IsTwoPointsEqualByDoubleComparison(p, connectionPoint));
                                var c2ArcEnd = (CurveUtils.GetCurvePoints(c2Arc, false)).Find(p => !PointUtils.IsTwoPointsEqualByDoubleComparison(p, connectionPoint));
                                var sortedPoints = PointUtils.SortPointsInDirection(new List<XYZ>() { c1ArcEnd, c2ArcEnd }, xDir);
                                result = CurveUtils.NewArc(sortedPoints[0], sortedPoints[1], connectionPoint);
                                // A rebuilt arc with a different radius is discarded, and null is
                                // returned.
                                if (!DoubleUtilities.IsDoublesEqual(c1Arc.Radius, (result as Arc).Radius, 0.001))
                                {
                                    result = null;
                                }
                            }
                        }
                        else
                        {
                            // After the shared point is removed, the two free ends remain. The
                            // line is then turned to match c1's direction, and c1 must be a Line
                            // for that cast; otherwise the catch returns null.
                            var points = CurveUtils.GetPointsOfCurves(new List<Curve>() { c1, c2 });
                            points.RemoveAll(x => PointUtils.IsTwoPointsEqualByDoubleComparison(x, connectionPoint));
                            result = LineUtils.NewLine(points[0], points[1], pointsOfCurve: true);
                            result = LineUtils.MakeLineGoDirection(result as Line, (c1 as Line).Direction);
                        }
                    }
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Start and end of each non-null curve, in order. Endpoints that came back null are
        /// dropped.
        /// </summary>
        public static List<XYZ> GetEndPoints(IEnumerable<Curve> curves)
        {
            var result = new List<XYZ>();
            if (curves != null)
            {
                foreach (var c in curves)
                {
                    if (c != null)
                    {
                        result.Add(GetEndPoint(c, 0));
                        result.Add(GetEndPoint(c, 1));
                    }
                }
            }
            result.RemoveAll(point => point == null);
            return result;
        }
        /// <summary>
        /// Same as GetEndPoints, but each point is tagged 0 for start or 1 for end, and tags are
        /// kept when null points are removed.
        /// </summary>
        public static List<EndPoint> GetEndPointsWithIndex(IEnumerable<Curve> curves)
        {
            var result = new List<EndPoint>();
            if (curves != null)
            {
                foreach (var c in curves)
                {
                    if (c != null)
                    {
                        result.Add(new EndPoint(0, GetEndPoint(c, 0)));
                        result.Add(new EndPoint(1, GetEndPoint(c, 1)));
                    }
                }
            }
            result.RemoveAll(point => point.Point == null);
            return result;
        }
    }
}
