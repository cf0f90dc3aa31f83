// Stand-in for the Revit API (Autodesk.Revit.DB.HermiteSpline): a cubic Hermite spline; the callers test curves for this type.
using System;
using System.Collections.Generic;
using System.Linq;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;

namespace Autodesk.Revit.DB
{
    // Through the control points, parameterized by chord length, tangents from the neighbouring points.
    public class HermiteSpline : Curve
    {
        private readonly List<XYZ> points, tangents;
        private readonly List<double> knots;
        private readonly bool periodic;

        private HermiteSpline(IList<XYZ> controlPoints, bool periodic)
        {
            this.periodic = periodic;
            points = controlPoints.ToList();
            var p = periodic ? points.Concat(new[] { points[0] }).ToList() : points;
            knots = new List<double> { 0 };
            for (int i = 1; i < p.Count; i++) knots.Add(knots[i - 1] + p[i].DistanceTo(p[i - 1]));
            int n = points.Count;
            tangents = new List<XYZ>();
            for (int i = 0; i < n; i++)
            {
                bool hasPrev = periodic || i > 0, hasNext = periodic || i < n - 1;
                XYZ prev = points[(i - 1 + n) % n], next = points[(i + 1) % n];
                double hp = points[i].DistanceTo(prev), hn = next.DistanceTo(points[i]);
                if (!hasPrev) tangents.Add((next - points[i]) / hn);
                else if (!hasNext) tangents.Add((points[i] - prev) / hp);
                else tangents.Add(((next - points[i]) / hn * hp + (points[i] - prev) / hp * hn) / (hp + hn));
            }
            startParam = 0; endParam = knots[knots.Count - 1]; bound = true;
        }

        public static HermiteSpline Create(IList<XYZ> controlPoints, bool periodic)
        {
            if (controlPoints == null || controlPoints.Count < 2) throw new ArgumentException("At least two control points are needed.");
            for (int i = 1; i < controlPoints.Count; i++)
                if (controlPoints[i].DistanceTo(controlPoints[i - 1]) < GeometryTolerance.ShortCurve)
                    throw new ArgumentException("Consecutive control points are too close.");
            return new HermiteSpline(controlPoints, periodic);
        }

        public IList<XYZ> ControlPoints => points.ToList();
        public IList<XYZ> Tangents => tangents.ToList();

        internal override bool Cyclic => periodic;
        internal override double PeriodLength => knots[knots.Count - 1];
        internal override bool CanBeUnbound => false;
        internal override double DomainStart => 0;
        internal override double DomainEnd => knots[knots.Count - 1];
        internal override int SegmentCount(double t0, double t1) =>
            (int)Math.Ceiling(8 * (knots.Count - 1) * (t1 - t0) / knots[knots.Count - 1] - 1e-9);

        // The piece that holds t, with u in [0, 1] on it (outside the ends of an open spline, u runs on).
        private int Piece(ref double t, out double u, out double h)
        {
            double last = knots[knots.Count - 1];
            if (periodic) t -= last * Math.Floor(t / last);
            int i = 0;
            while (i < knots.Count - 2 && t > knots[i + 1]) i++;
            h = knots[i + 1] - knots[i];
            u = (t - knots[i]) / h;
            return i;
        }

        private XYZ Blend(double t, int order)
        {
            int i = Piece(ref t, out double u, out double h), j = (i + 1) % points.Count;
            double u2 = u * u, u3 = u2 * u;
            double[] c = order == 0 ? new[] { 2 * u3 - 3 * u2 + 1, u3 - 2 * u2 + u, -2 * u3 + 3 * u2, u3 - u2 }
                : order == 1 ? new[] { 6 * u2 - 6 * u, 3 * u2 - 4 * u + 1, -6 * u2 + 6 * u, 3 * u2 - 2 * u }
                : new[] { 12 * u - 6, 6 * u - 4, -12 * u + 6, 6 * u - 2 };
            XYZ sum = points[i] * c[0] + tangents[i] * (h * c[1]) + points[j] * c[2] + tangents[j] * (h * c[3]);
            return sum / Math.Pow(h, order);
        }

        internal override XYZ At(double t) => Blend(t, 0);
        internal override XYZ FirstDerivative(double t) => Blend(t, 1);
        internal override XYZ SecondDerivative(double t) => Blend(t, 2);

        private static HermiteSpline Bounded(HermiteSpline spline, double s, double e)
        {
            spline.startParam = s; spline.endParam = e;
            return spline;
        }

        internal override Curve Copy() => Bounded(new HermiteSpline(points, periodic), startParam, endParam);

        internal override Curve Reversed()
        {
            var reversed = periodic ? new[] { points[0] }.Concat(Enumerable.Reverse(points.Skip(1))).ToList() : Enumerable.Reverse(points).ToList();
            double last = knots[knots.Count - 1];
            return Bounded(new HermiteSpline(reversed, periodic), last - endParam, last - startParam);
        }

        internal override Curve Transformed(Transform transform)
        {
            double scale = transform.OfVector(XYZ.BasisX).GetLength();
            return Bounded(new HermiteSpline(points.Select(transform.OfPoint).ToList(), periodic), startParam * scale, endParam * scale);
        }

        internal override Curve Offset(double distance, XYZ referenceVector) =>
            throw new InvalidOperationException("The offset of a spline is not supported.");
    }
}
