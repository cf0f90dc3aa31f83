// Stand-in for the Revit API (Autodesk.Revit.DB.Ellipse): an elliptical arc with real math; the callers test curves for this type.
using System;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;

namespace Autodesk.Revit.DB
{
    // Center + RadiusX·cos t·XDirection + RadiusY·sin t·YDirection.
    public class Ellipse : Curve
    {
        private readonly XYZ center, xDir, yDir;
        private readonly double radiusX, radiusY;

        private Ellipse(XYZ center, double radiusX, double radiusY, XYZ xDir, XYZ yDir, double startParameter, double endParameter)
        {
            this.center = center; this.radiusX = radiusX; this.radiusY = radiusY; this.xDir = xDir; this.yDir = yDir;
            startParam = startParameter; endParam = endParameter; bound = true;
            if (endParameter - startParameter >= 2 * Math.PI - 1e-12) { startParam = 0; endParam = 2 * Math.PI; bound = false; }
        }

        // Equal radii give an Arc, as in Revit.
        public static Curve CreateCurve(XYZ center, double xRadius, double yRadius, XYZ xAxis, XYZ yAxis, double startParameter, double endParameter)
        {
            if (!(xRadius > 0) || !(yRadius > 0)) throw new ArgumentException("The radii must be positive.");
            if (!(endParameter > startParameter)) throw new ArgumentException("The end parameter must be greater than the start parameter.");
            if (!xAxis.IsUnitLength() || !yAxis.IsUnitLength() || Math.Abs(xAxis.DotProduct(yAxis)) > GeometryTolerance.Default)
                throw new ArgumentException("xAxis and yAxis must be normalized and perpendicular.");
            if (Math.Abs(xRadius - yRadius) <= GeometryTolerance.Default)
                return Arc.Create(center, xRadius, startParameter, endParameter, xAxis, yAxis);
            return new Ellipse(center, xRadius, yRadius, xAxis, yAxis, startParameter, endParameter);
        }

        public XYZ Center => center;
        public double RadiusX => radiusX;
        public double RadiusY => radiusY;
        public XYZ XDirection => xDir;
        public XYZ YDirection => yDir;
        public XYZ Normal => xDir.CrossProduct(yDir);

        internal override XYZ At(double t) => center + xDir * (radiusX * Math.Cos(t)) + yDir * (radiusY * Math.Sin(t));
        internal override XYZ FirstDerivative(double t) => yDir * (radiusY * Math.Cos(t)) - xDir * (radiusX * Math.Sin(t));
        internal override XYZ SecondDerivative(double t) => -(xDir * (radiusX * Math.Cos(t)) + yDir * (radiusY * Math.Sin(t)));
        internal override bool Cyclic => true;

        internal override int SegmentCount(double t0, double t1)
        {
            double r = Math.Max(radiusX, radiusY), step = Math.Min(Math.PI / 32, 2 * Math.Acos(Math.Max(0, 1 - 0.002 / r)));
            return (int)Math.Ceiling((t1 - t0) / step - 1e-9);
        }

        internal override Curve Copy() => new Ellipse(center, radiusX, radiusY, xDir, yDir, startParam, endParam);

        internal override Curve Reversed() => bound
            ? new Ellipse(center, radiusX, radiusY, xDir, -yDir, -endParam, -startParam)
            : new Ellipse(center, radiusX, radiusY, xDir, -yDir, 0, 2 * Math.PI);

        internal override Curve Transformed(Transform transform)
        {
            XYZ x = transform.OfVector(xDir), y = transform.OfVector(yDir);
            double sx = x.GetLength(), sy = y.GetLength();
            return new Ellipse(transform.OfPoint(center), radiusX * sx, radiusY * sy, x / sx, y / sy, startParam, endParam);
        }

        internal override Curve Offset(double distance, XYZ referenceVector) =>
            throw new InvalidOperationException("The offset of an ellipse is not an ellipse.");
    }
}
