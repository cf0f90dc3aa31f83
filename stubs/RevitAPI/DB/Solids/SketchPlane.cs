// Stand-in for the Revit API (SketchPlane; View's origin, direction and sketch plane; Creation.Document's
// NewReferencePlane and NewFloor): work planes and the creation of reference planes and floors.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class SketchPlane : Element
    {
        Plane plane;

        public static SketchPlane Create(Document document, Plane plane)
        {
            if (plane == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("plane");
            return document.Add(new SketchPlane { plane = plane });
        }

        public Plane GetPlane() => plane;

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.Add(ModelXml.WriteXYZ("Origin", plane.Origin), ModelXml.WriteXYZ("XVec", plane.XVec), ModelXml.WriteXYZ("YVec", plane.YVec));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            plane = Plane.CreateByOriginAndBasis(ModelXml.ReadXYZ(x.Element("Origin")), ModelXml.ReadXYZ(x.Element("XVec")), ModelXml.ReadXYZ(x.Element("YVec")));
        }
    }

    // A plan view by default: origin at zero, looking down (ViewDirection points to the viewer).
    public partial class View
    {
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        public XYZ ViewDirection { get; internal set; } = XYZ.BasisZ;
        internal ElementId sketchPlaneId = ElementId.InvalidElementId;

        public SketchPlane SketchPlane
        {
            get => Document?.GetElement(sketchPlaneId) as SketchPlane;
            set { Document?.CheckModifiable(); sketchPlaneId = value?.Id ?? ElementId.InvalidElementId; }
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            if (!Origin.IsAlmostEqualTo(XYZ.Zero)) x.Add(ModelXml.WriteXYZ("Origin", Origin));
            if (!ViewDirection.IsAlmostEqualTo(XYZ.BasisZ)) x.Add(ModelXml.WriteXYZ("ViewDirection", ViewDirection));
            if (sketchPlaneId != ElementId.InvalidElementId) x.SetAttributeValue("sketchPlane", sketchPlaneId.IntegerValue);
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            if (x.Element("Origin") != null) Origin = ModelXml.ReadXYZ(x.Element("Origin"));
            if (x.Element("ViewDirection") != null) ViewDirection = ModelXml.ReadXYZ(x.Element("ViewDirection"));
            sketchPlaneId = new ElementId((int?)x.Attribute("sketchPlane") ?? -1);
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        public ReferencePlane NewReferencePlane(XYZ bubbleEnd, XYZ freeEnd, XYZ cutVec, View pView)
        {
            var normal = (freeEnd - bubbleEnd).CrossProduct(cutVec);
            if (normal.IsZeroLength())
                throw new Autodesk.Revit.Exceptions.ArgumentException("The cut vector is parallel to the plane's direction.");
            return document.Add(new ReferencePlane { categoryId = BuiltInCategory.OST_CLines, BubbleEnd = bubbleEnd, FreeEnd = freeEnd, Normal = normal.Normalize() });
        }

        // The curves, in order, form one or more closed loops; the floor takes its type's default thickness.
        public Floor NewFloor(CurveArray profile, FloorType floorType, Level level, bool structural)
        {
            var loops = new List<List<Curve>>();
            var open = new List<Curve>();
            foreach (Curve c in profile)
            {
                if (open.Count > 0 && open.Last().GetEndPoint(1).DistanceTo(c.GetEndPoint(0)) > GeometryTolerance.Vertex)
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The profile curves must follow each other.");
                open.Add(c.Clone());
                if (open.Last().GetEndPoint(1).DistanceTo(open[0].GetEndPoint(0)) <= GeometryTolerance.Vertex) { loops.Add(open); open = new List<Curve>(); }
            }
            if (loops.Count == 0 || open.Count > 0) throw new Autodesk.Revit.Exceptions.ArgumentException("The profile must be closed.");
            var floor = document.Add(new Floor { categoryId = BuiltInCategory.OST_Floors, typeId = floorType?.Id ?? ElementId.InvalidElementId, LevelId = level?.Id ?? ElementId.InvalidElementId });
            floor.sketch.AddRange(loops);
            if (floorType != null) floor.Name = floorType.Name;
            var thickness = floorType?.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM)?.AsDouble() ?? 0;
            floor.AddBuiltIn(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM, "Thickness", StorageType.Double, thickness).IsReadOnly = true;
            return floor;
        }
    }
}
