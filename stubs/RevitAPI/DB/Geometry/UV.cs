// Stand-in for the Revit API (Autodesk.Revit.DB.UV): real 2D vector math, written from the callers.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public class UV
    {
        private readonly double u, v;

        public UV() { }
        public UV(double u, double v) { this.u = u; this.v = v; }

        public double U => u;
        public double V => v;

        public static UV Zero { get; } = new UV(0, 0);
        public static UV BasisU { get; } = new UV(1, 0);
        public static UV BasisV { get; } = new UV(0, 1);

        public static UV operator +(UV left, UV right) => new UV(left.u + right.u, left.v + right.v);
        public static UV operator -(UV left, UV right) => new UV(left.u - right.u, left.v - right.v);
        public static UV operator -(UV source) => new UV(-source.u, -source.v);
        public static UV operator *(UV left, double value) => new UV(left.u * value, left.v * value);
        public static UV operator *(double value, UV right) => right * value;
        public static UV operator /(UV left, double value)
        {
            if (value == 0) throw new DivideByZeroException("The divisor is zero.");
            return new UV(left.u / value, left.v / value);
        }

        /// <summary>
        /// No method or operator of this stub checks its argument for null, so a null gives a
        /// NullReferenceException where Revit throws ArgumentNullException.
        /// </summary>
        public UV Add(UV source) => this + source;
        public UV Subtract(UV source) => this - source;
        public UV Multiply(double value) => this * value;
        public UV Divide(double value) => this / value;
        public UV Negate() => -this;

        public double DotProduct(UV source) => u * source.u + v * source.v;
        public double CrossProduct(UV source) => u * source.v - v * source.u;
        public double GetLength() => Math.Sqrt(u * u + v * v);
        public UV Normalize()
        {
            double length = GetLength();
            return length > 0 ? new UV(u / length, v / length) : new UV(0, 0);
        }
        public double DistanceTo(UV source) => (this - source).GetLength();

        public bool IsAlmostEqualTo(UV source) => IsAlmostEqualTo(source, GeometryTolerance.Default);
        public bool IsAlmostEqualTo(UV source, double tolerance) =>
            Math.Abs(u - source.u) <= tolerance && Math.Abs(v - source.v) <= tolerance;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9})", u, v);
    }
}
