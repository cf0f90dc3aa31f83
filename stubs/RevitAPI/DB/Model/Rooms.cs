// Stand-in for the Revit API (SpatialElement, Architecture.Room, Mechanical.Space, Area, Document.GetRoomAtPoint and
// GetSpaceAtPoint, FamilyInstance.Room, Space, FromRoom and ToRoom, Space.Room): a room or space is the prism over
// its boundary loop, from its level up to its height, in its phase.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    // The boundary is a closed loop in plan; the element starts at its level's elevation (else at the loop's
    // height) and rises by its height (8 feet unless given). Its phase is its Phase parameter, else its phase created.
    public class SpatialElement : Element
    {
        internal readonly List<Curve> boundary = new List<Curve>();
        internal double height = 8;

        public Level Level => Document?.GetElement(LevelId) as Level;

        public double UnboundedHeight => height;

        internal bool Contains(XYZ point)
        {
            if (point == null || boundary.Count == 0) return false;
            double z0 = Level?.Elevation ?? boundary[0].GetEndPoint(0).Z;
            if (point.Z < z0 - GeometryTolerance.Vertex || point.Z > z0 + height + GeometryTolerance.Vertex) return false;
            return SolidMath.Winding(boundary, XYZ.Zero, XYZ.BasisX, XYZ.BasisY, point) != 0;
        }

        internal bool InPhase(Phase phase)
        {
            var own = get_Parameter(BuiltInParameter.ROOM_PHASE)?.AsElementId() ?? ElementId.InvalidElementId;
            if (own == ElementId.InvalidElementId) own = CreatedPhaseId;
            return phase == null || own == ElementId.InvalidElementId || own == phase.Id;
        }

        internal override bool CanMove => true;

        internal override void TransformBy(Transform transform)
        {
            Document?.CheckModifiable();
            for (int i = 0; i < boundary.Count; i++) boundary[i] = boundary[i].CreateTransformed(transform);
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.SetAttributeValue("height", height.ToString("R", CultureInfo.InvariantCulture));
            x.Add(new XElement("Boundary", boundary.Select(ModelXml.WriteCurve)));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            height = (double?)x.Attribute("height") ?? 8;
            boundary.AddRange(x.Element("Boundary")?.Elements("Curve").Select(ModelXml.ReadCurve) ?? Enumerable.Empty<Curve>());
        }

        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) => BoundarySegment.Of(this);

        // The plan area inside the boundary loop (square feet).
        public double Area
        {
            get
            {
                var points = boundary.SelectMany(c => { var t = c.Tessellate(); return t.Take(t.Count - 1); }).ToList();
                double sum = 0;
                for (int i = 0; i < points.Count; i++)
                {
                    XYZ a = points[i], b = points[(i + 1) % points.Count];
                    sum += a.X * b.Y - b.X * a.Y;
                }
                return System.Math.Abs(sum) / 2;
            }
        }

        // The corners of the box around the prism over the boundary (none without a boundary).
        internal IEnumerable<XYZ> PrismCorners()
        {
            if (boundary.Count == 0) yield break;
            double z0 = Level?.Elevation ?? boundary[0].GetEndPoint(0).Z;
            foreach (var p in boundary.SelectMany(c => c.Tessellate()))
            {
                yield return new XYZ(p.X, p.Y, z0);
                yield return new XYZ(p.X, p.Y, z0 + height);
            }
        }
    }

    public partial class Document
    {
        // In the last phase of the project.
        public Architecture.Room GetRoomAtPoint(XYZ point) => GetRoomAtPoint(point, elements.Values.OfType<Phase>().LastOrDefault());

        public Architecture.Room GetRoomAtPoint(XYZ point, Phase phase) =>
            elements.Values.OfType<Architecture.Room>().FirstOrDefault(r => r.InPhase(phase) && r.IsPointInRoom(point));

        public Mechanical.Space GetSpaceAtPoint(XYZ point) => GetSpaceAtPoint(point, elements.Values.OfType<Phase>().LastOrDefault());

        public Mechanical.Space GetSpaceAtPoint(XYZ point, Phase phase) =>
            elements.Values.OfType<Mechanical.Space>().FirstOrDefault(r => r.InPhase(phase) && r.IsPointInSpace(point));
    }

    // The room at the instance's location point, or at the middle of its location curve.
    public partial class FamilyInstance
    {
        public Architecture.Room Room => Document?.GetRoomAtPoint(RoomPoint());
        public Architecture.Room get_Room(Phase phase) => Document?.GetRoomAtPoint(RoomPoint(), phase);
        public Mechanical.Space Space => Document?.GetSpaceAtPoint(RoomPoint());

        // The rooms on either side of a door or window: ToRoom where it faces, FromRoom behind it, just past its
        // host wall's faces.
        public Architecture.Room get_FromRoom(Phase phase) => SideRoom(-1, phase);
        public Architecture.Room get_ToRoom(Phase phase) => SideRoom(1, phase);

        Architecture.Room SideRoom(int side, Phase phase)
        {
            var point = RoomPoint();
            if (point == null) return null;
            double offset = ((Host as Wall)?.Width ?? 0) / 2 + 0.5;
            return Document?.GetRoomAtPoint(point + FacingOrientation * (side * offset), phase);
        }

        XYZ RoomPoint() => (Location as LocationPoint)?.Point ?? (Location as LocationCurve)?.Curve.Evaluate(0.5, true);
    }

    // An area of an area plan; the stand-in keeps it as a spatial element with a point.
    public class Area : SpatialElement
    {
        internal Area() { categoryId = BuiltInCategory.OST_Areas; }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement
    {
        internal Room() { categoryId = BuiltInCategory.OST_Rooms; }

        public bool IsPointInRoom(XYZ point) => Contains(point);
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Space : SpatialElement
    {
        internal Space() { categoryId = BuiltInCategory.OST_MEPSpaces; }

        public bool IsPointInSpace(XYZ point) => Contains(point);

        // The room at the space's location point, in the space's phase.
        public Architecture.Room Room =>
            Location is LocationPoint lp ? Document?.GetRoomAtPoint(lp.Point, Document.GetElement(CreatedPhaseId) as Phase) : null;
    }
}
