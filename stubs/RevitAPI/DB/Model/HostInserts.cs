// Stand-in for the Revit API (HostObject.FindInserts, WallSweepType, CompoundStructure.IsVerticallyCompound,
// IsCoreLayer and ClearWallSweeps, HostObjAttributes.SetCompoundStructure): the inserts of a host are the family
// instances it hosts; each cuts an opening through a straight wall or a floor, as big as its Width and Height
// (along the wall, up from its point) or Width and Depth (in a floor), so the host's faces carry inner loops
// until the insert is deleted. A wall opening that would reach the wall's outline is not cut.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum WallSweepType { Sweep = 0, Reveal = 1 }

    public partial class HostObject
    {
        // The stand-in has no openings, shadows or embedded walls of its own: the inserts are the hosted instances.
        public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts) =>
            Inserts().Select(i => i.Id).ToList();

        internal IEnumerable<FamilyInstance> Inserts() =>
            Document == null ? Enumerable.Empty<FamilyInstance>() : Document.elements.Values.OfType<FamilyInstance>().Where(i => i.hostId == Id);

        internal static double InsertSize(FamilyInstance insert, string name) =>
            (insert.LookupParameter(name) ?? insert.Symbol?.LookupParameter(name))?.AsDouble() ?? 0;
    }

    public partial class Wall
    {
        // A straight wall with inserts: its elevation (the location line up to the height, less the openings)
        // on the interior face, pushed through the width towards the exterior.
        internal Solid SolidWithInserts(Line line, double height, double width)
        {
            var openings = Inserts().Where(i => i.Location is LocationPoint && InsertSize(i, "Width") > 0 && InsertSize(i, "Height") > 0).ToList();
            if (openings.Count == 0) return null;
            XYZ d = line.Direction, o = XYZ.BasisZ.CrossProduct(d).Normalize(), up = XYZ.BasisZ * height;
            XYZ a = line.GetEndPoint(0) - o * (width / 2), b = line.GetEndPoint(1) - o * (width / 2);
            var loops = new List<CurveLoop> { Rectangle(a, b, b + up, a + up) };
            foreach (var insert in openings)
            {
                XYZ p = ((LocationPoint)insert.Location).Point;
                double s = (p - a).DotProduct(d), w = InsertSize(insert, "Width"), h = InsertSize(insert, "Height");
                XYZ bottom = a + d * (s - w / 2) + XYZ.BasisZ * (p.Z - a.Z), along = d * w, rise = XYZ.BasisZ * h;
                // An opening that reaches the wall's outline would notch it; the stand-in cuts only openings within.
                double e = GeometryTolerance.Vertex;
                if (s - w / 2 < e || s + w / 2 > line.Length - e || p.Z - a.Z < e || p.Z + h - a.Z > height - e) continue;
                loops.Add(Rectangle(bottom, bottom + along, bottom + along + rise, bottom + rise));
            }
            return loops.Count == 1 ? null : Solid.Extrude(loops, o, width);
        }

        static CurveLoop Rectangle(params XYZ[] c) =>
            CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(c[i], c[(i + 1) % 4])).ToList());
    }

    public partial class Floor
    {
        // The insert's Width × Depth around its point, turned with it, at the floor's bottom.
        internal IEnumerable<CurveLoop> InsertLoops(double bottomZ)
        {
            foreach (var insert in Inserts().Where(i => i.Location is LocationPoint && InsertSize(i, "Width") > 0 && InsertSize(i, "Depth") > 0))
            {
                double w = InsertSize(insert, "Width"), dp = InsertSize(insert, "Depth");
                var t = insert.GetTransform();
                var c = new[] { new XYZ(-w / 2, -dp / 2, 0), new XYZ(w / 2, -dp / 2, 0), new XYZ(w / 2, dp / 2, 0), new XYZ(-w / 2, dp / 2, 0) }
                    .Select(p => { var q = t.OfPoint(p); return new XYZ(q.X, q.Y, bottomZ); }).ToArray();
                yield return CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(c[i], c[(i + 1) % 4])).ToList());
            }
        }
    }

    public partial class CompoundStructure
    {
        // The stand-in's structures are layered through the thickness only, never in vertical regions.
        public bool IsVerticallyCompound => false;

        // The core lies from the first to the last structural layer; without one, every layer is core.
        public bool IsCoreLayer(int layerIdx)
        {
            var core = layers.Select((l, i) => new { l, i }).Where(x => x.l.Function == MaterialFunctionAssignment.Structure
                || x.l.Function == MaterialFunctionAssignment.StructuralDeck).Select(x => x.i).ToList();
            return core.Count == 0 || (layerIdx >= core.Min() && layerIdx <= core.Max());
        }

        // The stand-in's structures carry no sweeps or reveals, so there is none of either kind to remove.
        public void ClearWallSweeps(WallSweepType wallSweepType) { }
    }

    public partial class HostObjAttributes
    {
        public void SetCompoundStructure(CompoundStructure structure)
        {
            Document?.CheckModifiable();
            layers.Clear();
            layers.AddRange(structure.GetLayers().Select((l, i) => l.Copy(i)));
            var p = get_Parameter(this is WallType ? BuiltInParameter.WALL_ATTR_WIDTH_PARAM : BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM);
            if (p != null) p.value = layers.Sum(l => l.Width);
        }
    }
}
