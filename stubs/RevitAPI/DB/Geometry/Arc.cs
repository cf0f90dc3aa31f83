// Stand-in for the Revit API (Autodesk.Revit.DB.Arc): a circular arc with real math, written from the callers.
using System;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;

namespace Autodesk.Revit.DB
{
    // Counterclockwise around Normal = XDirection × YDirection; the raw parameter is the angle from
    // XDirection; a range of 2π or more makes a full, unbound circle.
    public class Arc : Curve
    {
        private readonly XYZ center, xDir, yDir;
        private readonly double radius;

        private Arc(XYZ center, double radius, XYZ xDir, XYZ yDir, double startAngle, double endAngle)
        {
            this.center = center; this.radius = radius; this.xDir = xDir; this.yDir = yDir;
            startParam = startAngle; endParam = endAngle; bound = true;
            if (endAngle - startAngle >= 2 * Math.PI - 1e-12) { startParam = 0; endParam = 2 * Math.PI; bound = false; }
        }

        // The arc from end0 through pointOnArc to end1; XDirection points to end0, so it starts at angle 0.
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            XYZ a = end0 - pointOnArc, b = end1 - pointOnArc, axb = a.CrossProduct(b);
            double l = axb.GetLength();
            if (end0.DistanceTo(end1) < GeometryTolerance.ShortCurve || a.IsZeroLength() || b.IsZeroLength()
                || l <= 1e-9 * a.GetLength() * b.GetLength())
                throw new ArgumentException("The points are collinear or too close to each other.");
            XYZ c = pointOnArc + (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(axb) / (2 * l * l);
            XYZ n = (pointOnArc - end0).CrossProduct(end1 - end0).Normalize();
            double r = end0.DistanceTo(c);
            XYZ x = (end0 - c) / r, y = n.CrossProduct(x), v = end1 - c;
            double sweep = Math.Atan2(v.DotProduct(y), v.DotProduct(x));
            if (sweep <= 0) sweep += 2 * Math.PI;
            return new Arc(c, r, x, y, 0, sweep);
        }

        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            if (!(radius > 0)) throw new ArgumentException("The radius must be positive.");
            if (!(endAngle > startAngle)) throw new ArgumentException("The end angle must be greater than the start angle.");
            if (!xAxis.IsUnitLength() || !yAxis.IsUnitLength() || Math.Abs(xAxis.DotProduct(yAxis)) > GeometryTolerance.Default)
                throw new ArgumentException("xAxis and yAxis must be normalized and perpendicular.");
            if (radius * Math.Min(endAngle - startAngle, 2 * Math.PI) < GeometryTolerance.ShortCurve)
                throw new ArgumentException("Curve length is too small for Revit's tolerance.");
            return new Arc(center, radius, xAxis, yAxis, startAngle, endAngle);
        }

        public static Arc Create(Plane plane, double radius, double startAngle, double endAngle) =>
            Create(plane.Origin, radius, startAngle, endAngle, plane.XVec, plane.YVec);

        public XYZ Center => center;
        public double Radius => radius;
        public XYZ Normal => xDir.CrossProduct(yDir);
        public XYZ XDirection => xDir;
        public XYZ YDirection => yDir;

        internal override XYZ At(double t) => center + (xDir * Math.Cos(t) + yDir * Math.Sin(t)) * radius;
        internal override XYZ FirstDerivative(double t) => (yDir * Math.Cos(t) - xDir * Math.Sin(t)) * radius;
        internal override XYZ SecondDerivative(double t) => (xDir * Math.Cos(t) + yDir * Math.Sin(t)) * -radius;
        internal override bool Cyclic => true;
        internal override double LengthBetween(double t0, double t1) => (t1 - t0) * radius;

        internal override int SegmentCount(double t0, double t1)
        {
            double step = Math.Min(Math.PI / 16, 2 * Math.Acos(Math.Max(0, 1 - 0.002 / radius)));
            return (int)Math.Ceiling((t1 - t0) / step - 1e-9);
        }

        internal override double Closest(XYZ point)
        {
            XYZ v = point - center;
            double px = v.DotProduct(xDir), py = v.DotProduct(yDir);
            return Math.Abs(px) + Math.Abs(py) < 1e-15 ? startParam : Wrap(Math.Atan2(py, px));
        }

        internal override Curve Copy() => new Arc(center, radius, xDir, yDir, startParam, endParam);

        // The reversed arc turns around the opposite normal: same XDirection, YDirection negated.
        internal override Curve Reversed() =>
            bound ? new Arc(center, radius, xDir, -yDir, -endParam, -startParam) : new Arc(center, radius, xDir, -yDir, 0, 2 * Math.PI);

        internal override Curve Transformed(Transform transform)
        {
            XYZ x = transform.OfVector(xDir);
            double scale = x.GetLength();
            return new Arc(transform.OfPoint(center), radius * scale, x / scale, transform.OfVector(yDir) / scale, startParam, endParam);
        }

        // tangent × referenceVector points away from the centre when referenceVector is along Normal.
        internal override Curve Offset(double distance, XYZ referenceVector)
        {
            XYZ r = referenceVector.Normalize(), n = Normal;
            if (r.IsZeroLength() || r.CrossProduct(n).GetLength() > GeometryTolerance.Angle)
                throw new ArgumentException("The reference vector must be perpendicular to the plane of the arc.");
            double newRadius = radius + distance * Math.Sign(r.DotProduct(n));
            if (!(newRadius > 0)) throw new ArgumentException("The offset leaves no arc.");
            return new Arc(center, newRadius, xDir, yDir, startParam, endParam);
        }

        // The same circle from start to end, counterclockwise (used when offset loops are trimmed).
        internal Arc Between(XYZ start, XYZ end)
        {
            double t0 = Closest(start), t1 = Closest(end);
            while (t1 <= t0) t1 += 2 * Math.PI;
            return new Arc(center, radius, xDir, yDir, t0, t1);
        }
    }
}
