using System;
using Autodesk.Revit.DB;

namespace GalleTor.Geometry
{
    public static partial class VectorUtils
    {
        /// <summary>
        /// True for vectors along one line, pointing either way.
        /// </summary>
        public static bool AreParallel(this XYZ vector1, XYZ vector2)
        {
            return vector1.Normalize().CrossProduct(vector2.Normalize()).GetLength() < 1e-6;
        }

        public static XYZ GetCrossProduct(this XYZ vector1, XYZ vector2)
        {
            return vector1.CrossProduct(vector2);
        }

        /// <summary>
        /// The curve's direction, turned so that its largest coordinate is positive.
        /// </summary>
        public static XYZ GetVectorOfCurveByToPositiveDirection(this Curve curve)
        {
            XYZ v = GetVectorOfCurve(curve);
            double largest = v.X;
            if (Math.Abs(v.Y) > Math.Abs(largest))
                largest = v.Y;
            if (Math.Abs(v.Z) > Math.Abs(largest))
                largest = v.Z;
            return largest < 0 ? v.Negate() : v;
        }

        /// <summary>True for a vector along Z (either way).</summary>
        public static bool IsVertical(XYZ vector)
        {
            return AreParallel(vector, XYZ.BasisZ);
        }

        /// <summary>
        /// The direction up the slope of a face at the point: Z laid into the face's plane; for a level face, where
        /// there is no slope, the face's normal turned upwards.
        /// </summary>
        public static XYZ GetSlopeVector(this XYZ point, XYZ faceNormal)
        {
            XYZ normal = faceNormal.Normalize();
            XYZ up = XYZ.BasisZ - normal * XYZ.BasisZ.DotProduct(normal);
            if (up.GetLength() < 1e-9)
                return normal.Z < 0 ? normal.Negate() : normal;
            return up.Normalize();
        }
    }
}
