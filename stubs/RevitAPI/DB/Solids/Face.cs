// Stand-in for the Revit API (Face, PlanarFace, CylindricalFace, FaceArray, FaceArrayIterator): the bounded
// faces of the plain solid kernel, with real projection, intersection, normals and areas.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    public enum FaceIntersectionFaceResult { Intersecting, NonIntersecting, Failure }

    // The loops go counterclockwise about the outward normal (outer loop first, holes clockwise).
    // reversed: the outward normal is opposite to the surface's own normal (after a reflection).
    public abstract class Face : GeometryObject
    {
        internal readonly List<List<Edge>> loops = new List<List<Edge>>();
        internal bool reversed;
        internal Reference reference;
        internal ElementId materialId = ElementId.InvalidElementId;

        internal abstract XYZ At(UV uv);
        internal abstract XYZ SurfaceNormal(UV uv);
        internal abstract UV Closest(XYZ point);
        internal abstract bool Inside(UV uv);
        internal abstract BoundingBoxUV Box();
        // ∫∫ f(point, outward unit normal) dA over the face.
        internal abstract double Integrate(Func<XYZ, XYZ, double> f);
        // Zero on the surface, changing sign across it.
        internal abstract double Level(XYZ point);
        internal abstract Face Transformed(Transform transform);

        internal IEnumerable<Curve> Boundary(List<Edge> loop) => loop.Select(e => e.face1 == this ? e.curve.CreateReversed() : e.curve);
        internal IEnumerable<Curve> Boundary() => loops.SelectMany(Boundary);
        internal bool OnBoundary(XYZ p) => loops.SelectMany(l => l).Any(e => e.curve.Distance(p) <= GeometryTolerance.Vertex);

        public Reference Reference => reference;
        public ElementId MaterialElementId => materialId;
        public double Area => Integrate((p, n) => 1);
        public EdgeArrayArray EdgeLoops => new EdgeArrayArray(loops.Select(l => new EdgeArray(l)));

        public IList<CurveLoop> GetEdgesAsCurveLoops() => loops.Select(l => CurveLoop.Create(Boundary(l).ToList())).ToList();

        public XYZ Evaluate(UV @params) => At(@params);
        public XYZ ComputeNormal(UV point) => SurfaceNormal(point).Normalize() * (reversed ? -1 : 1);
        public bool IsInside(UV point) => Inside(point);
        public BoundingBoxUV GetBoundingBox() => Box();

        // The nearest point of the surface; null when it lies outside the face's boundary.
        public IntersectionResult Project(XYZ point)
        {
            UV uv = Closest(point);
            if (!Inside(uv)) return null;
            XYZ q = At(uv);
            return new IntersectionResult { XYZPoint = q, UVPoint = uv, Distance = q.DistanceTo(point) };
        }

        public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out _);

        // Overlap: the curve crosses the face (results hold the points with the curve's parameter and the
        // face's UV); Subset: the curve lies on the face; Disjoint: no common point.
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray results)
        {
            results = null;
            var samples = curve.IsBound ? curve.Tessellate() : new List<XYZ>();
            if (samples.Count > 0 && samples.All(p => Math.Abs(Level(p)) <= GeometryTolerance.Vertex)
                && Enumerable.Range(0, 9).All(i => Math.Abs(Level(curve.Evaluate(i / 8.0, true))) <= GeometryTolerance.Vertex))
            {
                int inside = samples.Count(p => Inside(Closest(p)));
                return inside == samples.Count ? SetComparisonResult.Subset : inside > 0 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
            }
            var found = new List<IntersectionResult>();
            foreach (double t in Crossings(curve))
            {
                XYZ p = curve.Evaluate(t, false);
                UV uv = Closest(p);
                if (Inside(uv) && !found.Any(r => r.XYZPoint.IsAlmostEqualTo(p, GeometryTolerance.Vertex)))
                    found.Add(new IntersectionResult { XYZPoint = p, UVPoint = uv, Parameter = t, Distance = 0 });
            }
            if (found.Count == 0) return SetComparisonResult.Disjoint;
            results = new IntersectionResultArray();
            foreach (var r in found.OrderBy(r => r.Parameter)) results.Append(r);
            return SetComparisonResult.Overlap;
        }

        // Raw parameters where the curve meets the surface: exact for lines, by bisection otherwise.
        internal virtual IEnumerable<double> Crossings(Curve curve)
        {
            double a = curve.IsBound ? curve.GetEndParameter(0) : 0, b = curve.IsBound ? curve.GetEndParameter(1) : curve.Period;
            int n = Math.Max(64, curve.Tessellate().Count * 4);
            double Lv(double t) => Level(curve.Evaluate(t, false));
            for (int i = 0; i < n; i++)
            {
                double t0 = a + (b - a) * i / n, t1 = a + (b - a) * (i + 1) / n, f0 = Lv(t0), f1 = Lv(t1);
                if (f0 == 0) { yield return t0; continue; }
                if (i == n - 1 && f1 == 0) { yield return t1; continue; }
                if (Math.Sign(f0) == Math.Sign(f1)) continue;
                for (int k = 0; k < 100 && t1 - t0 > 1e-14 * Math.Max(1, Math.Abs(t0)); k++)
                {
                    double tm = (t0 + t1) / 2, fm = Lv(tm);
                    if (Math.Sign(fm) == Math.Sign(f0)) { t0 = tm; f0 = fm; } else t1 = tm;
                }
                yield return (t0 + t1) / 2;
            }
        }

        // Two faces meet when an edge of one meets the other.
        public FaceIntersectionFaceResult Intersect(Face face)
        {
            bool Meets(Face a, Face b) => a.loops.SelectMany(l => l).Any(e => b.Intersect(e.curve) != SetComparisonResult.Disjoint);
            // Only the edges are tested, so a face whose surface crosses the other's inside both
            // boundaries, without an edge of either meeting the other face, gives NonIntersecting
            // in this stub, unlike Revit, which intersects the surfaces themselves and reports
            // such faces as intersecting. Failure is never returned here.
            return Meets(this, face) || Meets(face, this) ? FaceIntersectionFaceResult.Intersecting : FaceIntersectionFaceResult.NonIntersecting;
        }
    }

    // The surface: Origin + u·XVector + v·YVector.
    public class PlanarFace : Face
    {
        internal PlanarFace(XYZ origin, XYZ xVector, XYZ yVector) { Origin = origin; XVector = xVector; YVector = yVector; }

        public XYZ Origin { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }
        public XYZ FaceNormal => XVector.CrossProduct(YVector).Normalize() * (reversed ? -1 : 1);

        internal override XYZ At(UV uv) => Origin + XVector * uv.U + YVector * uv.V;
        internal override XYZ SurfaceNormal(UV uv) => XVector.CrossProduct(YVector);
        internal override UV Closest(XYZ point) => new UV((point - Origin).DotProduct(XVector), (point - Origin).DotProduct(YVector));
        internal override double Level(XYZ point) => (point - Origin).DotProduct(FaceNormal);
        internal override bool Inside(UV uv)
        {
            XYZ p = At(uv);
            return OnBoundary(p) || SolidMath.Winding(Boundary(), Origin, XVector, YVector, p) != 0;
        }

        internal override BoundingBoxUV Box()
        {
            var uvs = Boundary().SelectMany(c => SolidMath.Extremes(c, XVector, YVector)).Select(Closest).ToList();
            return new BoundingBoxUV(uvs.Min(p => p.U), uvs.Min(p => p.V), uvs.Max(p => p.U), uvs.Max(p => p.V));
        }

        internal override double Integrate(Func<XYZ, XYZ, double> f)
        {
            XYZ n = FaceNormal;
            return SolidMath.OverRegion(Boundary(), Origin, XVector, YVector, p => f(p, n)) * (reversed ? -1 : 1);
        }

        // The exact crossing of a line; curves that are not lines by bisection.
        internal override IEnumerable<double> Crossings(Curve curve)
        {
            if (!(curve is Line line)) return base.Crossings(curve);
            double dn = line.Direction.DotProduct(FaceNormal);
            if (Math.Abs(dn) < 1e-12) return Enumerable.Empty<double>();
            double t = -Level(line.Origin) / dn;
            return line.IsInside(t) ? new[] { t } : Enumerable.Empty<double>();
        }

        internal override Face Transformed(Transform transform)
        {
            XYZ x = transform.OfVector(XVector), y = transform.OfVector(YVector);
            return new PlanarFace(transform.OfPoint(Origin), x.Normalize(), y.Normalize()) { reversed = reversed ^ transform.HasReflection, materialId = materialId };
        }
    }

    // The surface: Origin + Radius[0]·cos u + Radius[1]·sin u + Axis·v, with u in [u0, u1] and v in [v0, v1].
    public class CylindricalFace : Face
    {
        internal readonly XYZ radius0, radius1;
        internal readonly double u0, u1, v0, v1;

        internal CylindricalFace(XYZ origin, XYZ axis, XYZ radius0, XYZ radius1, double u0, double u1, double v0, double v1)
        {
            Origin = origin; Axis = axis; this.radius0 = radius0; this.radius1 = radius1;
            this.u0 = u0; this.u1 = u1; this.v0 = v0; this.v1 = v1;
        }

        public XYZ Origin { get; }
        public XYZ Axis { get; }
        public XYZ get_Radius(int index) => index == 0 ? radius0 : index == 1 ? radius1
            : throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("The index must be 0 or 1.");

        double R => radius0.GetLength();

        internal override XYZ At(UV uv) => Origin + radius0 * Math.Cos(uv.U) + radius1 * Math.Sin(uv.U) + Axis * uv.V;
        internal override XYZ SurfaceNormal(UV uv) => (radius1 * Math.Cos(uv.U) - radius0 * Math.Sin(uv.U)).CrossProduct(Axis);
        internal override double Level(XYZ point) { XYZ w = point - Origin; return (w - Axis * w.DotProduct(Axis)).GetLength() - R; }

        internal override UV Closest(XYZ point)
        {
            XYZ w = point - Origin;
            double v = w.DotProduct(Axis), r = R;
            XYZ radial = w - Axis * v;
            double u = radial.GetLength() < 1e-12 ? u0 : Math.Atan2(radial.DotProduct(radius1) / r, radial.DotProduct(radius0) / r);
            return new UV(Wrap(u), v);
        }

        // The angle in [u0, u0 + 2π), or just below u0 when it is within tolerance of it.
        double Wrap(double u)
        {
            double w = u - 2 * Math.PI * Math.Floor((u - u0) / (2 * Math.PI));
            return w > u0 + 2 * Math.PI - GeometryTolerance.Vertex / R ? w - 2 * Math.PI : w;
        }

        internal override bool Inside(UV uv)
        {
            double u = Wrap(uv.U), tu = GeometryTolerance.Vertex / R, tv = GeometryTolerance.Vertex;
            return u >= u0 - tu && u <= u1 + tu && uv.V >= v0 - tv && uv.V <= v1 + tv;
        }

        internal override BoundingBoxUV Box() => new BoundingBoxUV(u0, v0, u1, v1);

        internal override double Integrate(Func<XYZ, XYZ, double> f) =>
            SolidMath.Gauss(u0, u1, 16, u => SolidMath.Gauss(v0, v1, 1, v =>
            {
                var uv = new UV(u, v);
                return f(At(uv), ComputeNormal(uv)) * SurfaceNormal(uv).GetLength();
            }));

        // The exact crossings of a line (the roots of a quadratic); other curves by bisection.
        internal override IEnumerable<double> Crossings(Curve curve)
        {
            if (!(curve is Line line)) return base.Crossings(curve);
            XYZ w = line.Origin - Origin, d = line.Direction;
            XYZ wp = w - Axis * w.DotProduct(Axis), dp = d - Axis * d.DotProduct(Axis);
            double a = dp.DotProduct(dp), b = 2 * wp.DotProduct(dp), c = wp.DotProduct(wp) - R * R, disc = b * b - 4 * a * c;
            if (a < 1e-12 || disc < 0) return Enumerable.Empty<double>();
            double s = Math.Sqrt(disc);
            return new[] { (-b - s) / (2 * a), (-b + s) / (2 * a) }.Distinct().Where(t => line.IsInside(t));
        }

        internal override Face Transformed(Transform transform)
        {
            XYZ axis = transform.OfVector(Axis);
            double scale = axis.GetLength();
            return new CylindricalFace(transform.OfPoint(Origin), axis / scale, transform.OfVector(radius0), transform.OfVector(radius1), u0, u1, v0 * scale, v1 * scale)
                { reversed = reversed ^ transform.HasReflection, materialId = materialId };
        }
    }

    // The kernel makes no cones and no surfaces of revolution; the types serve the callers' type tests.
    public abstract class ConicalFace : Face
    {
        public XYZ Origin { get; internal set; }
        public XYZ Axis { get; internal set; }
    }

    public abstract class RevolvedFace : Face
    {
        public XYZ Origin { get; internal set; }
        public XYZ Axis { get; internal set; }
    }

    public class FaceArray : IEnumerable
    {
        private readonly List<Face> items;

        public FaceArray() { items = new List<Face>(); }
        internal FaceArray(IEnumerable<Face> faces) { items = faces.ToList(); }

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public Face get_Item(int index) => items[index];
        [IndexerName("Items")]
        public Face this[int index] => items[index];
        public void Append(Face item) => items.Add(item);
        public FaceArrayIterator ForwardIterator() => new FaceArrayIterator(items);
        public IEnumerator GetEnumerator() => ForwardIterator();
    }

    public class FaceArrayIterator : IEnumerator
    {
        private readonly List<Face> items;
        private int position = -1;

        internal FaceArrayIterator(IEnumerable<Face> items) { this.items = items.ToList(); }

        public object Current => items[position];
        public bool MoveNext() => ++position < items.Count;
        public void Reset() => position = -1;
    }
}
