// Stand-in for the Revit API (Autodesk.Revit.DB.XYZ): real vector math, written from the callers.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        private readonly double x, y, z;

        public XYZ() { }
        public XYZ(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }

        public double X => x;
        public double Y => y;
        public double Z => z;

        public static XYZ Zero { get; } = new XYZ(0, 0, 0);
        public static XYZ BasisX { get; } = new XYZ(1, 0, 0);
        public static XYZ BasisY { get; } = new XYZ(0, 1, 0);
        public static XYZ BasisZ { get; } = new XYZ(0, 0, 1);

        public static XYZ operator +(XYZ left, XYZ right) => new XYZ(left.x + right.x, left.y + right.y, left.z + right.z);
        public static XYZ operator -(XYZ left, XYZ right) => new XYZ(left.x - right.x, left.y - right.y, left.z - right.z);
        public static XYZ operator -(XYZ source) => new XYZ(-source.x, -source.y, -source.z);
        public static XYZ operator *(XYZ left, double value) => new XYZ(left.x * value, left.y * value, left.z * value);
        public static XYZ operator *(double value, XYZ right) => right * value;
        public static XYZ operator /(XYZ left, double value)
        {
            if (value == 0) throw new DivideByZeroException("The divisor is zero.");
            return new XYZ(left.x / value, left.y / value, left.z / value);
        }

        /// <summary>
        /// No method or operator of this stub checks its argument for null, so a null gives a
        /// NullReferenceException where Revit throws ArgumentNullException.
        /// </summary>
        public XYZ Add(XYZ source) => this + source;
        public XYZ Subtract(XYZ source) => this - source;
        public XYZ Multiply(double value) => this * value;
        public XYZ Divide(double value) => this / value;
        public XYZ Negate() => -this;

        public double DotProduct(XYZ source) => x * source.x + y * source.y + z * source.z;
        public XYZ CrossProduct(XYZ source) =>
            new XYZ(y * source.z - z * source.y, z * source.x - x * source.z, x * source.y - y * source.x);
        public double TripleProduct(XYZ middle, XYZ right) => DotProduct(middle.CrossProduct(right));

        public double GetLength() => Math.Sqrt(x * x + y * y + z * z);
        public XYZ Normalize()
        {
            double length = GetLength();
            return length > 0 ? new XYZ(x / length, y / length, z / length) : new XYZ(0, 0, 0);
        }
        public bool IsUnitLength() => Math.Abs(GetLength() - 1) <= GeometryTolerance.Default;
        public bool IsZeroLength() => GetLength() <= GeometryTolerance.Default;

        public double DistanceTo(XYZ source) => (this - source).GetLength();

        // The angle between the two vectors, in [0, π].
        public double AngleTo(XYZ source) => Math.Atan2(CrossProduct(source).GetLength(), DotProduct(source));

        // The angle from this vector to right, both projected onto the plane of normal, measured
        // counterclockwise around normal, in [0, 2π).
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            XYZ n = normal.Normalize();
            XYZ a = this - n * DotProduct(n), b = right - n * right.DotProduct(n);
            double angle = Math.Atan2(n.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            if (angle < 0) angle += 2 * Math.PI;
            return angle >= 2 * Math.PI ? 0 : angle;
        }

        public bool IsAlmostEqualTo(XYZ source) => IsAlmostEqualTo(source, GeometryTolerance.Default);
        public bool IsAlmostEqualTo(XYZ source, double tolerance) =>
            Math.Abs(x - source.x) <= tolerance && Math.Abs(y - source.y) <= tolerance && Math.Abs(z - source.z) <= tolerance;

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9}, {2:F9})", x, y, z);
    }
}
