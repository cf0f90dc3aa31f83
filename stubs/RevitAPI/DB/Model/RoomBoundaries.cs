// Stand-in for the Revit API (SpatialElement.GetBoundarySegments, BoundarySegment, SpatialElementBoundaryOptions): the
// segments of a room's or space's boundary loop, each with the element it runs along: a wall standing at the room's base
// whose location line is parallel to the segment, no farther from its middle than half the wall's width.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class SpatialElementBoundaryOptions { }

    public class BoundarySegment
    {
        readonly Curve curve;

        internal BoundarySegment(Curve curve, ElementId elementId)
        {
            this.curve = curve;
            ElementId = elementId;
        }

        public ElementId ElementId { get; }
        public ElementId LinkElementId => ElementId.InvalidElementId;
        public Curve GetCurve() => curve.Clone();

        // One loop; no loop for an element without a boundary.
        internal static IList<IList<BoundarySegment>> Of(SpatialElement room)
        {
            var loops = new List<IList<BoundarySegment>>();
            if (room.boundary.Count == 0) return loops;
            double z = room.Level?.Elevation ?? room.boundary[0].GetEndPoint(0).Z;
            var walls = room.Document.elements.Values.OfType<Wall>().ToList();
            loops.Add(room.boundary.Select(c => new BoundarySegment(c.Clone(), walls.FirstOrDefault(w => Along(w, c, z))?.Id ?? ElementId.InvalidElementId)).ToList());
            return loops;
        }

        static bool Along(Wall wall, Curve segment, double z)
        {
            var line = (wall.Location as LocationCurve)?.Curve;
            if (line == null) return false;
            double bottom = line.GetEndPoint(0).Z, top = bottom + (wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM)?.AsDouble() ?? 0);
            if (z < bottom - GeometryTolerance.Vertex || z >= top) return false;
            XYZ mid = segment.Evaluate(0.5, true);
            var at = line.Project(new XYZ(mid.X, mid.Y, bottom));
            if (at == null || at.Distance > wall.Width / 2 + GeometryTolerance.Vertex) return false;
            XYZ a = segment.ComputeDerivatives(0.5, true).BasisX.Normalize(), b = line.ComputeDerivatives(at.Parameter, false).BasisX.Normalize();
            return Math.Abs(a.X * b.Y - a.Y * b.X) < 1e-6;
        }
    }
}
