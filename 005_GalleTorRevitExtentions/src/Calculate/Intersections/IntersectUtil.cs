/*
 * Tests a segment against an axis-aligned box given by its min corner B1 and max corner B2. Every
 * coordinate is first rounded to five decimals, so near-equal values compare equal.
 * IsLineIntersectingBox rejects segments lying wholly beyond one side of the box, then either
 * accepts a start point inside the box or searches the six face planes in turn. For each plane it
 * pairs GetIntersection, which interpolates where the segment crosses it, with InBox, which checks
 * that the point lies within that face. The checkForIsEqual flag decides whether touching a face,
 * edge or corner counts as an intersection.
 */
using Autodesk.Revit.DB;
using GalleTor.Geometry;
using System;
using System.Linq;
using System.Security.Policy;
namespace GalleTor.Revit.Extentions.Calculate.Intersections
{
    public class IntersectUtil
    {
        /// <summary>
        /// Returns true if the line is between or intersects the box
        /// </summary>
        /// <param name="B1">box 1 min</param>
        /// <param name="B2">box 2 max</param>
        /// <param name="L1">line point 1</param>
        /// <param name="L2">line point 2</param>
        /// <param name="Hit">The hit point on the surface of the box</param>
        /// <returns></returns>
        public static bool IsLineIntersectingBox(XYZ B1, XYZ B2, XYZ L1, XYZ L2, ref XYZ Hit, bool checkForIsEqual)
        {
            // Keeps the caller's flag, because checkForIsEqual is overwritten before the second
            // stage, yet the edge-hit filter at the end still needs the original choice.
            var use_z_comparision = checkForIsEqual;
            // Rounding to five decimals makes points that differ only by floating noise compare
            // equal, which the exact == tests on box bounds further down rely on.
            B1 = new XYZ((Math.Round(B1.X, 5)), (Math.Round(B1.Y, 5)), (Math.Round(B1.Z, 5)));
            B2 = new XYZ((Math.Round(B2.X, 5)), (Math.Round(B2.Y, 5)), (Math.Round(B2.Z, 5)));
            L1 = new XYZ((Math.Round(L1.X, 5)), (Math.Round(L1.Y, 5)), (Math.Round(L1.Z, 5)));
            L2 = new XYZ((Math.Round(L2.X, 5)), (Math.Round(L2.Y, 5)), (Math.Round(L2.Z, 5)));
            // Slab rejection: if both endpoints lie beyond the same bound on any axis, the segment
            // cannot reach the box, e.g. both X values below B1.X.
            if ((L2.X < B1.X) && (L1.X < B1.X)) return false;
            if ((L2.X > B2.X) && (L1.X > B2.X)) return false;
            if ((L2.Y < B1.Y) && (L1.Y < B1.Y)) return false;
            if ((L2.Y > B2.Y) && (L1.Y > B2.Y)) return false;
            if ((L2.Z < B1.Z) && (L1.Z < B1.Z)) return false;
            if ((L2.Z > B2.Z) && (L1.Z > B2.Z)) return false;
            // In inclusive mode a start point inside or on the box is itself the hit, so the
            // identical test below only ever runs in strict mode.
            if (checkForIsEqual)
            {
                if (L1.X >= B1.X && L1.X <= B2.X && L1.Y >= B1.Y && L1.Y <= B2.Y && L1.Z >= B1.Z && L1.Z <= B2.Z)
                {
                    Hit = L1;
                    return true;
                }
            }
            // Strict mode with the start inside: Hit is the start, and z becomes a second point of
            // the segment within the box, either the end point or where the segment leaves through
            // a face.
            if (L1.X >= B1.X && L1.X <= B2.X && L1.Y >= B1.Y && L1.Y <= B2.Y && L1.Z >= B1.Z && L1.Z <= B2.Z)
            // Делаем проверку, проходит ли труба сечение целиком?
            {
                Hit = L1;
                XYZ z = null;
                if (L2.X >= B1.X && L2.X <= B2.X && L2.Y >= B1.Y && L2.Y <= B2.Y && L2.Z >= B1.Z && L2.Z <= B2.Z)
                {
                    z = L2;
                }

                // Tries the min faces X, Y, Z, then the max faces, stopping at the first crossing
                // that lies on its face; GetIntersection here rejects an endpoint sitting exactly
                // on the plane.
                if (z == null)
                {
                    
                    if ((GetIntersection(L1.X - B1.X, L2.X - B1.X, L1, L2, ref z, true) && InBox(z, B1, B2, 1, true)))
                    { }
                    else
                    if ((GetIntersection(L1.Y - B1.Y, L2.Y - B1.Y, L1, L2, ref z, true) && InBox(z, B1, B2, 2, true)))
                    { }
                    else
                    if ((GetIntersection(L1.Z - B1.Z, L2.Z - B1.Z, L1, L2, ref z, true) && InBox(z, B1, B2, 3, true)))
                    { }
                    else
                    if ((GetIntersection(L1.X - B2.X, L2.X - B2.X, L1, L2, ref z, true) && InBox(z, B1, B2, 1, true)))
                    { }
                    else
                    if ((GetIntersection(L1.Y - B2.Y, L2.Y - B2.Y, L1, L2, ref z, true) && InBox(z, B1, B2, 2, true)))
                    { }
                    else
                    if ((GetIntersection(L1.Z - B2.Z, L2.Z - B2.Z, L1, L2, ref z, true) && InBox(z, B1, B2, 3, true)))
                    { }
                }
                // Rejects a segment whose inside part runs along a face: if the start and z share
                // a coordinate that equals a box bound, e.g. both Z equal B2.Z, the segment only
                // grazes the top face and no hit is reported.
                if (z != null)
                {
                    if ((Hit.X == z.X) && (Hit.Z==z.Z))
                    {
                        if ((Hit.Z == B1.Z) || (Hit.Z == B2.Z))
                            {
                                Hit = null;
                                return false;
                            }
                    }
                    if ((Hit.Y == z.Y) && (Hit.Z == z.Z))
                    {
                        if ((Hit.Z == B1.Z) || (Hit.Z == B2.Z))
                            {
                                Hit = null;
                                return false;
                            }
                    }
                    if (Hit.Z == z.Z && (Hit.Z == B1.Z || Hit.Z == B2.Z))
                    {
                        Hit = null;
                        return false;
                    }
                    // Extends the grazing test to all three axes: both points on the same min or
                    // max bound means the inside part lies in that face.
                    if (
                        ((Hit.Z == B1.Z) && (z.Z == B1.Z)) || ((Hit.Z == B2.Z) && (z.Z == B2.Z))
                        ||
                        ((Hit.X == B1.X) && (z.X == B1.X)) || ((Hit.X == B2.X) && (z.X == B2.X))
                        ||
                        ((Hit.Y == B1.Y) && (z.Y == B1.Y)) || ((Hit.Y == B2.Y) && (z.Y == B2.Y))
                        )
                    {
                        Hit = null;
                        return false;
                    }
                    // Otherwise the segment enters the box volume, and Hit stays at the start
                    // point.
                    return true;
                }
            }

            // начало второй части проверки, для линий которые не проходят сечения целиком
            checkForIsEqual = true;
            // Second stage, reached when the start is outside the box or no z was found: the first
            // of the six face-plane crossings, in the same order as above, that lands within its
            // face becomes Hit.
            if (
                (GetIntersection(L1.X - B1.X, L2.X - B1.X, L1, L2, ref Hit, checkForIsEqual) && InBox(Hit, B1, B2, 1, checkForIsEqual)) ||
                (GetIntersection(L1.Y - B1.Y, L2.Y - B1.Y, L1, L2, ref Hit, checkForIsEqual) && InBox(Hit, B1, B2, 2, checkForIsEqual)) ||
                (GetIntersection(L1.Z - B1.Z, L2.Z - B1.Z, L1, L2, ref Hit, checkForIsEqual) && InBox(Hit, B1, B2, 3, checkForIsEqual)) ||
                (GetIntersection(L1.X - B2.X, L2.X - B2.X, L1, L2, ref Hit, checkForIsEqual) && InBox(Hit, B1, B2, 1, checkForIsEqual)) ||
                (GetIntersection(L1.Y - B2.Y, L2.Y - B2.Y, L1, L2, ref Hit, checkForIsEqual) && InBox(Hit, B1, B2, 2, checkForIsEqual)) ||
                (GetIntersection(L1.Z - B2.Z, L2.Z - B2.Z, L1, L2, ref Hit, checkForIsEqual) && InBox(Hit, B1, B2, 3, checkForIsEqual))
                )
            {
                {
                    // When the caller asked for strict mode, a hit lying on two or three bounds at
                    // once, i.e. on an edge or corner, is not counted; e.g. Hit with X = B1.X and
                    // Z = B2.Z gives Truth = 2 and returns false.
                    if (!use_z_comparision)
                    {
                        if (Truth(new bool[] { (Hit.Z == B1.Z || Hit.Z == B2.Z), (Hit.X == B1.X || Hit.X == B2.X), (Hit.Y == B1.Y || Hit.Y == B2.Y) }) >= 2)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

/// <summary>
/// Counts how many of the given flags are true; used to tell how many box bounds a hit point lies
/// on.
/// </summary>
public static int Truth(params bool[] booleans)
{
	return booleans.Count(b => b);
}

        /// <summary>
        /// True when both endpoints lie inside or on the box, which assumes B1 is the componentwise
        /// min and B2 the max; no rounding is applied here.
        /// </summary>
        public static bool IsInBox(XYZ B1, XYZ B2, XYZ L1, XYZ L2)
        {
            if ((L1.X >= B1.X && L1.X <= B2.X && L1.Y >= B1.Y && L1.Y <= B2.Y && L1.Z >= B1.Z && L1.Z <= B2.Z)
                &&
                L2.X >= B1.X && L2.X <= B2.X && L2.Y >= B1.Y && L2.Y <= B2.Y && L2.Z >= B1.Z && L2.Z <= B2.Z
                )
                return true;
            return false;
        }
        /// <summary>
        /// Finds the point where the segment P1-P2 crosses the plane given by the signed distances
        /// </summary>
        public static bool GetIntersection(Double fDst1, Double fDst2, XYZ P1, XYZ P2, ref XYZ Hit, bool checkForIsEqual)
        {
            // fDst1 and fDst2 are the endpoints' signed distances from the plane, so a positive
            // product means both lie on one side. With the flag true a zero product, meaning an
            // endpoint on the plane, is also rejected, so only strict crossings count.
            if (checkForIsEqual)
            {
                if (fDst1 * fDst2 >= 0)
                    return false;
            }
            else
            {
                if (fDst1 * fDst2 > 0)
                    return false;
            }

            // Guards the division below; in the permissive branch both distances can be zero when
            // the segment lies in the plane.
            if (fDst1 == fDst2)
                return false;
            // Linear interpolation at the distance's zero: with fDst1 = -2 and fDst2 = 3 the
            // factor is 2 / 5 = 0.4, so Hit lies 40 percent of the way from P1 to P2.
            Hit = P1 + (P2 - P1) * (-fDst1 / (fDst2 - fDst1));
            return true;
        }
        /// <summary>
        /// Checks whether the hit point lies within the box face of the given axis
        /// </summary>
        public static bool InBox(XYZ Hit, XYZ B1, XYZ B2, int Axis, bool checkForIsEqual = true)
        {
            // Axis 1, 2 and 3 name the X, Y and Z face planes, so each case checks the two other
            // coordinates. The flag chooses inclusive bounds, which let a hit on a face border
            // count, or strict ones. Any other Axis value returns false.
            if (checkForIsEqual)
            {
                if (Axis == 1 && Hit.Z >= B1.Z && Hit.Z <= B2.Z && Hit.Y >= B1.Y && Hit.Y <= B2.Y)
                    return true;
                if (Axis == 2 && Hit.Z >= B1.Z && Hit.Z <= B2.Z && Hit.X >= B1.X && Hit.X <= B2.X)
                    return true;
                if (Axis == 3 && Hit.X >= B1.X && Hit.X <= B2.X && Hit.Y >= B1.Y && Hit.Y <= B2.Y)
                    return true;
            }
            else
            {
                if (Axis == 1 && Hit.Z > B1.Z && Hit.Z < B2.Z && Hit.Y > B1.Y && Hit.Y < B2.Y)
                    return true;
                if (Axis == 2 && Hit.Z > B1.Z && Hit.Z < B2.Z && Hit.X > B1.X && Hit.X < B2.X)
                    return true;
                if (Axis == 3 && Hit.X > B1.X && Hit.X < B2.X && Hit.Y > B1.Y && Hit.Y < B2.Y)
                    return true;
            }
            return false;
        }

        public static double GetDistanceBetweenParallelLines(Document doc, Curve curve1, Curve curve2)
        {
            // Measures from curve1's start point to the infinite line through curve2, so the
            // result is the gap between the curves only when they are parallel; null curves or any
            // exception give 0.
            try
            {
                if (curve1 != null && curve2 != null)
                {

                    var line = Geometry.LineUtils.NewLineUnbound(
                        curve2.GetEndPoint(0),
                        curve2.GetVectorOfCurve());

                    var intersect = line.GetPointProjected(curve1.GetEndPoint(0));
                    return intersect.DistanceTo(curve1.GetEndPoint(0));
                }
            }
            catch
            {

            }
            return 0;
        }
    }
}
