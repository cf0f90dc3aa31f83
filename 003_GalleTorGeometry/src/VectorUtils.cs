using System;
using Autodesk.Revit.DB;

namespace GalleTor.Geometry
{
    public static partial class VectorUtils
    {
        /// <summary>
        /// The unit vector from p1 towards p2.
        /// </summary>
        public static XYZ GetVector(XYZ p1, XYZ p2)
        {
            return (p2 - p1).Normalize();
        }

        /// <summary>
        /// The unit vector from the start of the curve to its end; a line's direction.
        /// </summary>
        public static XYZ GetVectorOfCurve(this Curve curve)
        {
            Line line = curve as Line;
            if (line != null)
                return line.Direction;
            return GetVector(CurveUtils.GetEndPoint(curve, 0), CurveUtils.GetEndPoint(curve, 1));
        }

        public static bool IsVectorsEqual(XYZ vector1, XYZ vector2)
        {
            return vector1.IsAlmostEqualTo(vector2);
        }

        public static bool IsVectorsEqual(XYZ vector1, XYZ vector2, double tolerance)
        {
            return vector1.IsAlmostEqualTo(vector2, tolerance);
        }

        /// <summary>
        /// True for vectors at right angles to each other.
        /// </summary>
        public static bool IsVectorsPerpendicular(XYZ vector1, XYZ vector2)
        {
            return Math.Abs(vector1.Normalize().DotProduct(vector2.Normalize())) < 1e-9;
        }

        /// <summary>
        /// True for vectors along one line, pointing either way.
        /// </summary>
        public static bool IsCollinearVectors(this XYZ vector1, XYZ vector2, double tolerance)
        {
            return vector1.Normalize().CrossProduct(vector2.Normalize()).GetLength() <= tolerance;
        }

        /// <summary>
        /// The signed distance from p1 to p2 along the vector.
        /// </summary>
        public static double GetDistanceByVector(XYZ p1, XYZ p2, XYZ vector)
        {
            return PointUtils.GetDistance(p1, p2, vector);
        }

        /// <summary>
        /// The instance's up direction, from its hand and facing orientations.
        /// </summary>
        public static XYZ GetFamilyInstanceCrossProduct(FamilyInstance familyInstance)
        {
            return familyInstance.HandOrientation.CrossProduct(familyInstance.FacingOrientation);
        }

        /// <summary>
        /// True when the vector has a positive component along side.
        /// </summary>
        public static bool IsVectorPointingToSide(this XYZ vector, XYZ side)
        {
            return vector.DotProduct(side) > 0;
        }

        /// <summary>
        /// The distance from p1 to p2 along the vector; defaultValue when it can't be measured.
        /// </summary>
        public static double GetDistanceByVector(XYZ p1, XYZ p2, XYZ vector, double defaultValue)
        {
            return PointUtils.GetDistance(p1, p2, vector, defaultValue);
        }

        /// <summary>
        /// True for equal vectors or vectors pointing opposite ways.
        /// </summary>
        public static bool IsVectorsEqualAnySide(this XYZ vector1, XYZ vector2)
        {
            return vector1.IsAlmostEqualTo(vector2) || vector1.IsAlmostEqualTo(vector2.Negate());
        }

        /// <summary>
        /// True when the vector's component along side is above the tolerance.
        /// </summary>
        public static bool IsVectorPointingToSide(this XYZ vector, XYZ side, double tolerance)
        {
            return vector.DotProduct(side) > tolerance;
        }
    }
}
