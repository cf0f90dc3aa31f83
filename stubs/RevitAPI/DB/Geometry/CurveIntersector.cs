// Stand-in for the Revit API: the curve/curve intersection behind Curve.Intersect, with Revit's result kinds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    // Lines and arcs exactly; other curves through their tessellation.
    internal static class CurveIntersector
    {
        private const double Eps = 1e-9;

        // Overlap: the curves meet (resultArray holds the points, or the ends of a shared stretch);
        // Equal: the same point set; Subset/Superset: a bound line inside an unbound one, or two
        // collinear lines that touch at one point (then resultArray holds it); Disjoint: no common point.
        internal static SetComparisonResult Intersect(Curve a, Curve b, out IntersectionResultArray resultArray)
        {
            resultArray = null;
            var points = new List<XYZ>();
            SetComparisonResult? kind = null;
            if (a is Line la && b is Line lb && Collinear(la, lb)) kind = SameCarrier(a, b, points);
            else if (a is Arc aa && b is Arc ab && Cocircular(aa, ab)) kind = SameCarrier(a, b, points);
            else points.AddRange(CarrierPoints(a, b).Where(p => OnCurve(a, p, out _) && OnCurve(b, p, out _)));
            points = Distinct(points);
            if (points.Count > 0)
            {
                resultArray = new IntersectionResultArray();
                foreach (XYZ p in points)
                {
                    OnCurve(a, p, out double ta);
                    OnCurve(b, p, out double tb);
                    resultArray.Append(new IntersectionResult { XYZPoint = p, Parameter = ta, UVPoint = new UV(ta, tb) });
                }
            }
            return kind ?? (points.Count > 0 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint);
        }

        private static bool Collinear(Line a, Line b) =>
            a.Direction.CrossProduct(b.Direction).GetLength() <= Eps && (b.Origin - a.Origin).CrossProduct(a.Direction).GetLength() <= Eps;

        private static bool Cocircular(Arc a, Arc b) =>
            a.Center.DistanceTo(b.Center) <= Eps && Math.Abs(a.Radius - b.Radius) <= Eps && a.Normal.CrossProduct(b.Normal).GetLength() <= Eps;

        // Two curves on one line or one circle: compare the parameter ranges on a.
        private static SetComparisonResult SameCarrier(Curve a, Curve b, List<XYZ> points)
        {
            if (!a.bound) return b.bound ? SetComparisonResult.Superset : SetComparisonResult.Equal;
            if (!b.bound) return SetComparisonResult.Subset;
            double s = a.startParam, e = a.endParam, tol = Eps / a.FirstDerivative(s).GetLength();
            double u0 = a.Closest(b.GetEndPoint(0)), u1 = a.Closest(b.GetEndPoint(1));
            var pieces = new List<double[]>();
            if (a is Line)
            {
                double lo = Math.Min(u0, u1), hi = Math.Max(u0, u1);
                if (Math.Abs(lo - s) <= tol && Math.Abs(hi - e) <= tol) return SetComparisonResult.Equal;
                lo = Math.Max(lo, s); hi = Math.Min(hi, e);
                if (hi < lo - tol) return SetComparisonResult.Disjoint;
                if (hi - lo <= tol) { points.Add(a.At((lo + hi) / 2)); return SetComparisonResult.Subset; }
                pieces.Add(new[] { lo, hi });
            }
            else
            {
                double length = b.endParam - b.startParam, from = ((Arc)a).Normal.DotProduct(((Arc)b).Normal) > 0 ? u0 : u1;
                if (from > s + 2 * Math.PI - tol) from -= 2 * Math.PI;
                if (Math.Abs(from - s) <= tol && Math.Abs(length - (e - s)) <= tol) return SetComparisonResult.Equal;
                foreach (double shift in new[] { 0, -2 * Math.PI })
                {
                    double lo = Math.Max(from + shift, s), hi = Math.Min(from + shift + length, e);
                    if (hi >= lo - tol) pieces.Add(new[] { lo, Math.Max(lo, hi) });
                }
                if (pieces.Count == 0) return SetComparisonResult.Disjoint;
            }
            foreach (var piece in pieces)
            {
                points.Add(a.At(piece[0]));
                if (piece[1] - piece[0] > tol) points.Add(a.At(piece[1]));
            }
            return SetComparisonResult.Overlap;
        }

        // Whether p (a point of the curve's carrier) lies between the ends, and its parameter there.
        internal static bool OnCurve(Curve c, XYZ p, out double t)
        {
            t = c.Closest(p);
            if (!c.bound) return true;
            double tol = Eps / Math.Max(c.FirstDerivative(t).GetLength(), 1e-300);
            if (c.Cyclic && t > c.endParam + tol && t >= c.startParam + c.PeriodLength - tol) t -= c.PeriodLength;
            if (t < c.startParam - tol || t > c.endParam + tol) return false;
            t = Math.Max(c.startParam, Math.Min(c.endParam, t));
            return true;
        }

        private static List<XYZ> Distinct(List<XYZ> points)
        {
            var result = new List<XYZ>();
            foreach (XYZ p in points)
                if (!result.Any(q => q.DistanceTo(p) <= 10 * Eps)) result.Add(p);
            return result;
        }

        // The common points of the unbound carriers (whole lines and circles).
        internal static List<XYZ> CarrierPoints(Curve a, Curve b)
        {
            if (a is Line l1 && b is Line l2) return LineLine(l1, l2);
            if (a is Line l && b is Arc c) return LineCircle(l, c);
            if (a is Arc c1 && b is Line l3) return LineCircle(l3, c1);
            if (a is Arc c2 && b is Arc c3) return CircleCircle(c2, c3);
            return a is Line || a is Arc ? Approximate(b, a) : Approximate(a, b);
        }

        private static List<XYZ> LineLine(Line a, Line b)
        {
            XYZ d1 = a.Direction, d2 = b.Direction, w = a.Origin - b.Origin;
            double c = d1.DotProduct(d2), denom = 1 - c * c;
            if (denom <= Eps * Eps) return new List<XYZ>();
            double t1 = (c * d2.DotProduct(w) - d1.DotProduct(w)) / denom, t2 = d2.DotProduct(w) + t1 * c;
            XYZ p1 = a.Origin + d1 * t1, p2 = b.Origin + d2 * t2;
            return p1.DistanceTo(p2) <= Eps ? new List<XYZ> { (p1 + p2) / 2 } : new List<XYZ>();
        }

        private static List<XYZ> LineCircle(Line line, Arc arc)
        {
            XYZ n = arc.Normal, c = arc.Center, d = line.Direction, o = line.Origin;
            double r = arc.Radius, dn = d.DotProduct(n), on = (o - c).DotProduct(n);
            var result = new List<XYZ>();
            if (Math.Abs(dn) <= Eps)
            {
                if (Math.Abs(on) > Eps) return result;
                XYZ foot = o + d * (c - o).DotProduct(d);
                double h = foot.DistanceTo(c);
                if (h > r + Eps) return result;
                if (Math.Abs(h - r) <= Eps) { result.Add(foot); return result; }
                double k = Math.Sqrt(r * r - h * h);
                result.Add(foot - d * k);
                result.Add(foot + d * k);
                return result;
            }
            XYZ p = o + d * (-on / dn);
            if (Math.Abs(p.DistanceTo(c) - r) <= Eps) result.Add(p);
            return result;
        }

        private static List<XYZ> CircleCircle(Arc a, Arc b)
        {
            XYZ n1 = a.Normal, n2 = b.Normal, c1 = a.Center, c2 = b.Center;
            double r1 = a.Radius, r2 = b.Radius;
            var result = new List<XYZ>();
            if (n1.CrossProduct(n2).GetLength() > Eps)
            {
                double k = n1.DotProduct(n2), e1 = n1.DotProduct(c1), e2 = n2.DotProduct(c2);
                XYZ p0 = (n1 * (e1 - e2 * k) + n2 * (e2 - e1 * k)) / (1 - k * k);
                return LineCircle(Line.CreateUnbound(p0, n1.CrossProduct(n2)), a).Where(p => Math.Abs(p.DistanceTo(c2) - r2) <= Eps).ToList();
            }
            XYZ v = c2 - c1;
            double dist = v.GetLength();
            if (Math.Abs(v.DotProduct(n1)) > Eps || dist <= Eps || dist > r1 + r2 + Eps || dist < Math.Abs(r1 - r2) - Eps) return result;
            XYZ u = v / dist;
            double x = (dist * dist + r1 * r1 - r2 * r2) / (2 * dist), h = Math.Sqrt(Math.Max(0, r1 * r1 - x * x));
            XYZ m = c1 + u * x, side = n1.CrossProduct(u);
            result.Add(m + side * h);
            if (h > Eps) result.Add(m - side * h);
            return result;
        }

        // A curve that is neither a line nor an arc: its tessellation finds the points, then
        // alternating projections onto both carriers refine them.
        private static List<XYZ> Approximate(Curve curve, Curve other)
        {
            // Points come only from the tessellation, so a touch or crossing that no segment
            // reaches is not reported, and neither is one whose two projections are still further
            // than Eps apart after 200 rounds; Revit's Curve.Intersect works on the exact curves.
            var result = new List<XYZ>();
            var polyline = curve.Tessellate();
            for (int i = 0; i + 1 < polyline.Count; i++)
            {
                var segment = Line.Through(polyline[i], polyline[i + 1]);
                foreach (XYZ guess in CarrierPoints(segment, other).Where(p => OnCurve(segment, p, out _)))
                {
                    XYZ q = guess, q1 = guess, q2 = guess;
                    for (int k = 0; k < 200; k++)
                    {
                        q1 = curve.At(curve.Closest(q));
                        q2 = other.At(other.Closest(q1));
                        if (q1.DistanceTo(q2) <= Eps / 10) break;
                        q = q2;
                    }
                    if (q1.DistanceTo(q2) <= Eps) result.Add((q1 + q2) / 2);
                }
            }
            return Distinct(result);
        }
    }
}
