// Stand-in for the Revit API (Solid, GeometryCreationUtilities, ExporterIFCUtils.ComputeAreaOfCurveLoops): a
// boundary representation built by extruding planar loops of lines and arcs, with real volume, areas and centroid.
using System;
using System.Collections.Generic;
using System.Linq;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;

namespace Autodesk.Revit.DB
{
    public class Solid : GeometryObject
    {
        internal readonly List<Face> faces;
        internal readonly List<Edge> edges;

        internal Solid(List<Face> faces, List<Edge> edges) { this.faces = faces; this.edges = edges; }

        public FaceArray Faces => new FaceArray(faces);
        public EdgeArray Edges => new EdgeArray(edges);
        public double SurfaceArea => faces.Sum(f => f.Area);

        // The divergence theorem: V = ⅓ ∮ p·n dA.
        public double Volume => faces.Sum(f => f.Integrate((p, n) => p.DotProduct(n))) / 3;

        // ∫ x dV = ½ ∮ x² n_x dA, and so on for y and z.
        public XYZ ComputeCentroid()
        {
            double v = Volume;
            if (Math.Abs(v) < 1e-12) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The solid has no volume.");
            double M(Func<XYZ, double> c) => faces.Sum(f => f.Integrate((p, n) => c(p) * c(p) * c(n))) / (2 * v);
            return new XYZ(M(p => p.X), M(p => p.Y), M(p => p.Z));
        }

        // Min and Max are in the coordinates of Transform, a translation to the centre of the box.
        public BoundingBoxXYZ GetBoundingBox()
        {
            var box = Box();
            if (box == null) return null;
            XYZ centre = (box.MinimumPoint + box.MaximumPoint) / 2;
            return new BoundingBoxXYZ { Transform = Transform.CreateTranslation(centre), Min = box.MinimumPoint - centre, Max = box.MaximumPoint - centre };
        }

        internal Outline Box()
        {
            var points = edges.SelectMany(e => SolidMath.Extremes(e.curve, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ)).ToList();
            if (points.Count == 0) return null;
            var box = new Outline(points[0], points[0]);
            foreach (XYZ p in points) box.AddPoint(p);
            return box;
        }

        // A copy moved by the transform; a reflection turns the loops and edges round so that the loops
        // stay counterclockwise about the outward normals.
        internal Solid Transformed(Transform transform, Func<Reference, Reference> references)
        {
            bool flip = transform.HasReflection;
            var newEdges = edges.Select(e =>
            {
                Curve c = e.curve.CreateTransformed(transform);
                return new Edge(flip ? c.CreateReversed() : c) { reference = e.reference == null ? null : references(e.reference) };
            }).ToList();
            var newFaces = faces.Select(f => { var g = f.Transformed(transform); g.reference = f.reference == null ? null : references(f.reference); return g; }).ToList();
            for (int i = 0; i < edges.Count; i++)
            {
                newEdges[i].face0 = newFaces[faces.IndexOf(edges[i].face0)];
                newEdges[i].face1 = newFaces[faces.IndexOf(edges[i].face1)];
            }
            for (int i = 0; i < faces.Count; i++)
                foreach (var loop in faces[i].loops)
                {
                    var mapped = loop.Select(e => newEdges[edges.IndexOf(e)]).ToList();
                    if (flip) mapped.Reverse();
                    newFaces[i].loops.Add(mapped);
                }
            return new Solid(newFaces, newEdges);
        }

        // References for the faces and edges of an element's solids: one index over faces, then edges.
        internal static void NameReferences(IEnumerable<Solid> solids, ElementId elementId)
        {
            int index = 0;
            foreach (var solid in solids)
            {
                foreach (var f in solid.faces) f.reference = new Reference(elementId, index++ + ":SURFACE", ElementReferenceType.REFERENCE_TYPE_SURFACE);
                foreach (var e in solid.edges) e.reference = new Reference(elementId, index++ + ":LINEAR", ElementReferenceType.REFERENCE_TYPE_LINEAR);
            }
        }

        // The prism over the loops: faces bottom, top, then one side face per curve (a PlanarFace for a
        // line, a CylindricalFace for an arc); edges bottom, top, then the vertical ones at the curve ends.
        internal static Solid Extrude(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            if (profileLoops == null || profileLoops.Count == 0) throw new ArgumentException("There must be at least one curve loop.");
            if (!(extrusionDist > 0)) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("The extrusion distance must be positive.");
            if (extrusionDir == null || extrusionDir.IsZeroLength()) throw new ArgumentException("The extrusion direction has zero length.");
            if (profileLoops.Any(l => l == null || l.NumberOfCurves() == 0 || l.IsOpen() || !l.HasPlane()))
                throw new ArgumentException("The curve loops must be closed and planar.");
            XYZ n = extrusionDir.Normalize(), D = n * extrusionDist;
            Plane plane = profileLoops[0].GetPlane();
            if (plane.Normal.CrossProduct(n).GetLength() > GeometryTolerance.Angle)
                throw new ArgumentException("The extrusion direction must be perpendicular to the plane of the curve loops.");
            if (profileLoops.SelectMany(l => l).Any(c => c.Tessellate().Any(p => Math.Abs((p - plane.Origin).DotProduct(n)) > GeometryTolerance.Vertex)))
                throw new ArgumentException("The curve loops must lie in one plane.");
            if (profileLoops.SelectMany(l => l).Any(c => !(c is Line) && !(c is Arc)))
                throw new ArgumentException("The stand-in extrudes only lines and arcs.");
            XYZ o = plane.Origin, x = plane.XVec, y = n.CrossProduct(x);

            // Outer loops counterclockwise about n, holes clockwise.
            var loops = new List<List<Curve>>();
            foreach (var (loop, area, depth) in SolidMath.Nest(profileLoops, o, x, y))
            {
                if (Math.Abs(area) < 1e-9) throw new ArgumentException("A curve loop encloses no area.");
                if (area > 0 == (depth % 2 == 0)) loops.Add(loop);
                else loops.Add(loop.AsEnumerable().Reverse().Select(c => c.CreateReversed()).ToList());
            }

            var bottom = new PlanarFace(o, x, -y);
            var top = new PlanarFace(o + D, x, y);
            var sides = new List<Face>();
            List<Edge> bottoms = new List<Edge>(), tops = new List<Edge>(), verticals = new List<Edge>();
            var move = Transform.CreateTranslation(D);
            foreach (var loop in loops)
            {
                int m = loop.Count;
                var side = loop.Select(c => c is Line l ? new PlanarFace(l.GetEndPoint(0), l.Direction, n)
                    : (Face)new CylindricalFace(((Arc)c).Center, n, ((Arc)c).XDirection * ((Arc)c).Radius, ((Arc)c).YDirection * ((Arc)c).Radius,
                        c.GetEndParameter(0), c.GetEndParameter(1), 0, extrusionDist)).ToList();
                var b = loop.Select(c => new Edge(c.Clone())).ToList();
                var t = loop.Select(c => new Edge(c.CreateTransformed(move))).ToList();
                var v = loop.Select(c => new Edge(Line.CreateBound(c.GetEndPoint(1), c.GetEndPoint(1) + D))).ToList();
                for (int k = 0; k < m; k++)
                {
                    b[k].face0 = side[k]; b[k].face1 = bottom;
                    t[k].face0 = top; t[k].face1 = side[k];
                    v[k].face0 = side[k]; v[k].face1 = side[(k + 1) % m];
                    side[k].loops.Add(new List<Edge> { b[k], v[k], t[k], v[(k + m - 1) % m] });
                }
                top.loops.Add(t);
                bottom.loops.Add(b.AsEnumerable().Reverse().ToList());
                sides.AddRange(side); bottoms.AddRange(b); tops.AddRange(t); verticals.AddRange(v);
            }
            return new Solid(new List<Face> { bottom, top }.Concat(sides).ToList(), bottoms.Concat(tops).Concat(verticals).ToList());
        }
    }

    public static class GeometryCreationUtilities
    {
        // The loops must be closed and lie in one plane perpendicular to the direction; inner loops make holes.
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist) =>
            Solid.Extrude(profileLoops, extrusionDir, extrusionDist);
    }
}

namespace Autodesk.Revit.DB
{
    // The stand-in models no solid-solid cuts between elements.
    public static class SolidSolidCutUtils
    {
        public static ICollection<ElementId> GetCuttingSolids(Element element) => new List<ElementId>();
    }
}

namespace Autodesk.Revit.DB.IFC
{
    public static class ExporterIFCUtils
    {
        // The area that the loops enclose: a loop inside an odd number of others is a hole.
        public static double ComputeAreaOfCurveLoops(IList<CurveLoop> curveLoops)
        {
            if (curveLoops == null || curveLoops.Count == 0) return 0;
            if (curveLoops.Any(l => l.IsOpen() || !l.HasPlane()))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The curve loops must be closed and planar.");
            Plane plane = curveLoops[0].GetPlane();
            return SolidMath.Nest(curveLoops, plane.Origin, plane.XVec, plane.YVec).Sum(l => Math.Abs(l.area) * (l.depth % 2 == 0 ? 1 : -1));
        }
    }
}
