using Autodesk.Revit.DB;
using System;

namespace GalleTor.Geometry
{
    public static class AngleUtils
    {
        /// <summary>
        /// The angle in [0, π] between the directions of the two curves.
        /// </summary>
        public static double CurveAngle(Curve curve1, Curve curve2)
        {
            return CurveAngle(curve1, VectorUtils.GetVectorOfCurve(curve2));
        }

        public static double CurveAngle(Curve curve, XYZ direction)
        {
            return VectorUtils.GetVectorOfCurve(curve).AngleTo(direction);
        }

        public static double GetRealAngle(XYZ vector1, XYZ vector2)
        {
            return vector1.AngleTo(vector2);
        }

        /// <summary>
        /// How steeply the vector rises out of the horizontal plane, in [0, π/2].
        /// </summary>
        public static double SlopeAngle(XYZ vector)
        {
            return Math.Asin(Math.Min(1, Math.Abs(vector.Normalize().Z)));
        }

        /// <summary>
        /// The angle between the two lines that the vectors span, in [0, π/2]; the orientation of
        /// either vector does not count.
        /// </summary>
        public static double GetMinAngle(XYZ vector1, XYZ vector2)
        {
            double angle = vector1.AngleTo(vector2);
            return Math.Min(angle, Math.PI - angle);
        }
    }
}
