// Stand-in for the Revit API (Autodesk.Revit.DB.CurveLoop): a chain of curves with real math, written from the callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
using ArgumentNullException = Autodesk.Revit.Exceptions.ArgumentNullException;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;

namespace Autodesk.Revit.DB
{
    // Each curve must start where the one before ends (within Revit's vertex tolerance).
    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> curves = new List<Curve>();

        public CurveLoop() { }

        public static CurveLoop Create(IList<Curve> curves)
        {
            if (curves == null) throw new ArgumentNullException("curves");
            var loop = new CurveLoop();
            foreach (Curve curve in curves) loop.Append(curve);
            return loop;
        }

        public static CurveLoop CreateViaCopy(CurveLoop original) => Create(original.curves);

        public void Append(Curve curve)
        {
            if (curve == null) throw new ArgumentNullException("curve");
            if (!curve.IsBound) throw new ArgumentException("The curve is unbound.");
            if (curves.Count > 0 && curves[curves.Count - 1].GetEndPoint(1).DistanceTo(curve.GetEndPoint(0)) > GeometryTolerance.Vertex)
                throw new ArgumentException("The curve is not contiguous with the curves of the loop: it must start where the last curve ends.");
            curves.Add(curve.Clone());
        }

        public int NumberOfCurves() => curves.Count;

        public bool IsOpen() =>
            curves.Count == 0 || curves[curves.Count - 1].GetEndPoint(1).DistanceTo(curves[0].GetEndPoint(0)) > GeometryTolerance.Vertex;

        public double GetExactLength() => curves.Sum(c => c.Length);

        public bool HasPlane() => FindPlane() != null;

        // Origin: the start of the first curve; XVec: its start tangent; Normal: turns the loop
        // counterclockwise.
        public Plane GetPlane() => FindPlane() ?? throw new InvalidOperationException("The curve loop is not planar.");

        private Plane FindPlane()
        {
            if (curves.Count == 0) return null;
            var points = new List<XYZ>();
            foreach (Curve c in curves) { var t = c.Tessellate(); points.AddRange(t.Take(t.Count - 1)); }
            points.Add(curves[curves.Count - 1].GetEndPoint(1));
            XYZ o = points[0], n = XYZ.Zero;
            for (int i = 1; i + 1 < points.Count; i++) n += (points[i] - o).CrossProduct(points[i + 1] - o);
            double extent = points.Max(p => p.DistanceTo(o));
            if (n.GetLength() <= 1e-9 * extent * extent)
            {
                var arc = curves.OfType<Arc>().FirstOrDefault();
                if (arc == null) return null;
                n = arc.Normal;
            }
            n = n.Normalize();
            if (points.Any(p => Math.Abs((p - o).DotProduct(n)) > 1e-6)) return null;
            XYZ d = curves[0].ComputeDerivatives(curves[0].GetEndParameter(0), false).BasisX;
            XYZ x = (d - n * d.DotProduct(n)).Normalize();
            return new Plane(o, x, n.CrossProduct(x), n);
        }

        // A closed loop of four lines in the plane, each turning by a right angle.
        public bool IsRectangular(Plane plane)
        {
            if (plane == null) throw new ArgumentNullException("plane");
            if (curves.Count != 4 || IsOpen() || curves.Any(c => !(c is Line))) return false;
            var lines = curves.Cast<Line>().ToList();
            for (int i = 0; i < 4; i++)
            {
                XYZ d = lines[i].Direction, next = lines[(i + 1) % 4].Direction;
                if (Math.Abs(d.DotProduct(plane.Normal)) > GeometryTolerance.Angle || Math.Abs(d.DotProduct(next)) > GeometryTolerance.Angle) return false;
                if (Math.Abs((lines[i].GetEndPoint(0) - plane.Origin).DotProduct(plane.Normal)) > GeometryTolerance.Vertex) return false;
            }
            return true;
        }

        public void Transform(Transform transform)
        {
            for (int i = 0; i < curves.Count; i++) curves[i] = curves[i].CreateTransformed(transform);
        }

        public void Flip()
        {
            curves.Reverse();
            for (int i = 0; i < curves.Count; i++) curves[i] = curves[i].CreateReversed();
        }

        // A closed loop around the curve: its offsets by ±thickness/2 and the two lines between their ends.
        public static CurveLoop CreateViaThicken(Curve pCurve, double thickness, XYZ normal)
        {
            if (!(thickness > 0)) throw new ArgumentException("The thickness must be positive.");
            Curve c1 = pCurve.CreateOffset(thickness / 2, normal), c2 = pCurve.CreateOffset(-thickness / 2, normal).CreateReversed();
            return Create(new List<Curve>
            {
                c1, Line.CreateBound(c1.GetEndPoint(1), c2.GetEndPoint(0)), c2, Line.CreateBound(c2.GetEndPoint(1), c1.GetEndPoint(0))
            });
        }

        // Each curve moves by offsetDist along tangent × normal (outwards for a counterclockwise loop);
        // neighbours are extended or trimmed to meet again.
        public static CurveLoop CreateViaOffset(CurveLoop original, double offsetDist, XYZ normal)
        {
            var source = original.curves;
            var offsets = source.Select(c => c.CreateOffset(offsetDist, normal)).ToList();
            var starts = offsets.Select(c => c.GetEndPoint(0)).ToList();
            var ends = offsets.Select(c => c.GetEndPoint(1)).ToList();
            int n = offsets.Count;
            bool closed = !original.IsOpen();
            for (int i = 0; i < n; i++)
            {
                int j = i + 1;
                if (j == n) { if (!closed) break; j = 0; }
                if (ends[i].DistanceTo(starts[j]) <= GeometryTolerance.Vertex) continue;
                XYZ corner = source[i].GetEndPoint(1);
                var meet = CurveIntersector.CarrierPoints(offsets[i], offsets[j]).OrderBy(p => p.DistanceTo(corner)).FirstOrDefault();
                ends[i] = starts[j] = meet ?? throw new InvalidOperationException("The offset curves do not meet.");
            }
            var result = new List<Curve>();
            for (int i = 0; i < n; i++)
            {
                if (offsets[i] is Arc arc) result.Add(arc.Between(starts[i], ends[i]));
                else if (offsets[i] is Line line && (ends[i] - starts[i]).DotProduct(line.Direction) > 0) result.Add(Line.CreateBound(starts[i], ends[i]));
                else throw new InvalidOperationException("The offset is too large for the curve loop.");
            }
            return Create(result);
        }

        public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
