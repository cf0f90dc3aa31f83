// Stand-in for the Revit API (Autodesk.Revit.DB.Line): a bound or unbound straight line with real math, written from the callers.
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;

namespace Autodesk.Revit.DB
{
    // The raw parameter is the distance from Origin along the unit Direction: a bound line runs 0 … Length.
    public class Line : Curve
    {
        private readonly XYZ origin, direction;

        private Line(XYZ origin, XYZ direction, double startParameter, double endParameter, bool isBound)
        {
            this.origin = origin; this.direction = direction;
            startParam = startParameter; endParam = endParameter; bound = isBound;
        }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            // A null endpoint fails here with a NullReferenceException. Revit throws
            // ArgumentNullException for a null argument, and for a too-short curve it documents
            // ArgumentsInconsistentException rather than a plain ArgumentException.
            if (endpoint1.DistanceTo(endpoint2) < GeometryTolerance.ShortCurve)
                throw new ArgumentException("Curve length is too small for Revit's tolerance (as identified by Application.ShortCurveTolerance).");
            return Through(endpoint1, endpoint2);
        }

        public static Line CreateUnbound(XYZ origin, XYZ direction)
        {
            // A null direction fails here with a NullReferenceException, where Revit throws
            // ArgumentNullException.
            if (direction.IsZeroLength()) throw new ArgumentException("The direction has zero length.");
            return new Line(origin, direction.Normalize(), 0, 0, false);
        }

        // A bound line without the length check, for segments inside the stand-in.
        internal static Line Through(XYZ endpoint1, XYZ endpoint2)
        {
            double length = endpoint1.DistanceTo(endpoint2);
            return new Line(endpoint1, (endpoint2 - endpoint1) / length, 0, length, true);
        }

        public XYZ Origin => origin;
        public XYZ Direction => direction;

        internal override XYZ At(double t) => origin + direction * t;
        internal override XYZ FirstDerivative(double t) => direction;
        internal override XYZ SecondDerivative(double t) => XYZ.Zero;
        internal override bool Cyclic => false;
        internal override int SegmentCount(double t0, double t1) => 1;
        internal override double Closest(XYZ point) => (point - origin).DotProduct(direction);
        internal override double LengthBetween(double t0, double t1) => t1 - t0;

        internal override Curve Copy() => new Line(origin, direction, startParam, endParam, bound);

        internal override Curve Reversed() =>
            bound ? new Line(At(endParam), -direction, 0, endParam - startParam, true) : new Line(origin, -direction, 0, 0, false);

        internal override Curve Transformed(Transform transform)
        {
            XYZ d = transform.OfVector(direction);
            double scale = d.GetLength();
            return new Line(transform.OfPoint(origin), d / scale, startParam * scale, endParam * scale, bound);
        }

        internal override Curve Offset(double distance, XYZ referenceVector)
        {
            XYZ side = direction.CrossProduct(referenceVector);
            if (side.IsZeroLength()) throw new ArgumentException("The reference vector is parallel to the line.");
            return new Line(origin + side.Normalize() * distance, direction, startParam, endParam, bound);
        }
    }
}
