// Stand-in for the Revit API: the plane-region math behind faces, solids and the area of curve loops
// (Green's theorem on the exact curves, winding numbers). Not part of Revit's API.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    internal static class SolidMath
    {
        static readonly double[] gx = { 0, -0.5384693101056831, 0.5384693101056831, -0.9061798459386640, 0.9061798459386640 };
        static readonly double[] gw = { 0.5688888888888889, 0.4786286704993665, 0.4786286704993665, 0.2369268850561891, 0.2369268850561891 };

        // ∫ f(t) dt over [a, b]: five-point Gauss-Legendre on the given number of pieces.
        internal static double Gauss(double a, double b, int pieces, Func<double, double> f)
        {
            double h = (b - a) / pieces, sum = 0;
            for (int i = 0; i < pieces; i++)
                for (int k = 0; k < 5; k++)
                    sum += gw[k] * f(a + h * (i + 0.5 + gx[k] / 2));
            return sum * h / 2;
        }

        // ∫ g(point, first derivative) dt along a bound curve, in its own direction.
        internal static double AlongCurve(Curve c, Func<XYZ, XYZ, double> g) =>
            Gauss(c.GetEndParameter(0), c.GetEndParameter(1), c is Line ? 1 : 16,
                t => g(c.Evaluate(t, false), c.ComputeDerivatives(t, false).BasisX));

        // ∫∫ f over the region that the closed, oriented curves bound in the plane (o, x, y), by Green's
        // theorem: ∮ G dy with G(u, v) = ∫_0^u f(s, v) ds. Outer loops counterclockwise, holes clockwise.
        internal static double OverRegion(IEnumerable<Curve> curves, XYZ o, XYZ x, XYZ y, Func<XYZ, double> f) =>
            curves.Sum(c => AlongCurve(c, (p, d) =>
            {
                double u = (p - o).DotProduct(x), v = (p - o).DotProduct(y);
                return d.DotProduct(y) * Gauss(0, u, 1, s => f(o + x * s + y * v));
            }));

        internal static double SignedArea(IEnumerable<Curve> curves, XYZ o, XYZ x, XYZ y) =>
            curves.Sum(c => AlongCurve(c, (p, d) => ((p - o).DotProduct(x) * d.DotProduct(y) - (p - o).DotProduct(y) * d.DotProduct(x)) / 2));

        // How often the oriented closed curves wind counterclockwise around q (in the plane (o, x, y)).
        // The tessellation is exact for lines; for an arc, a point between a chord and the arc gets the
        // turn that the chord misses.
        internal static int Winding(IEnumerable<Curve> curves, XYZ o, XYZ x, XYZ y, XYZ q)
        {
            double qu = (q - o).DotProduct(x), qv = (q - o).DotProduct(y), angle = 0;
            foreach (Curve c in curves)
            {
                var pts = c.Tessellate().Select(p => new UV((p - o).DotProduct(x) - qu, (p - o).DotProduct(y) - qv)).ToList();
                var arc = c as Arc;
                UV center = arc == null ? null : new UV((arc.Center - o).DotProduct(x) - qu, (arc.Center - o).DotProduct(y) - qv);
                double turn = arc == null ? 0 : Math.Sign(arc.Normal.DotProduct(x.CrossProduct(y)));
                for (int i = 0; i + 1 < pts.Count; i++)
                {
                    UV a = pts[i], b = pts[i + 1];
                    angle += Math.Atan2(a.CrossProduct(b), a.DotProduct(b));
                    if (arc != null && center.GetLength() < arc.Radius
                        && Math.Sign((b - a).CrossProduct(-a)) == -Math.Sign((b - a).CrossProduct(center - a)))
                        angle += 2 * Math.PI * turn;
                }
            }
            return (int)Math.Round(angle / (2 * Math.PI));
        }

        // Points of the curve that bound it along each direction: its tessellation plus the extremes of arcs.
        internal static IEnumerable<XYZ> Extremes(Curve c, params XYZ[] directions)
        {
            foreach (XYZ p in c.Tessellate()) yield return p;
            if (!(c is Arc arc)) yield break;
            foreach (XYZ w in directions)
            {
                double t = Math.Atan2(arc.YDirection.DotProduct(w), arc.XDirection.DotProduct(w));
                foreach (double s in new[] { t, t + Math.PI })
                    if (arc.IsInside(s)) yield return arc.Center + (arc.XDirection * Math.Cos(s) + arc.YDirection * Math.Sin(s)) * arc.Radius;
            }
        }

        // Signed areas about the loops' common plane; each loop counts positive at an even nesting
        // depth and negative at an odd one (a hole).
        internal static List<(List<Curve> loop, double area, int depth)> Nest(IList<CurveLoop> loops, XYZ o, XYZ x, XYZ y)
        {
            var list = loops.Select(l => l.ToList()).ToList();
            var result = new List<(List<Curve>, double, int)>();
            foreach (var loop in list)
            {
                XYZ probe = loop[0].Evaluate(0.5, true);
                int depth = list.Count(other => other != loop && Winding(other, o, x, y, probe) != 0);
                result.Add((loop, SignedArea(loop, o, x, y), depth));
            }
            return result;
        }
    }
}
