// Stand-in for the Revit API (HostObject, Wall, WallType, Floor, FloorType): walls are boxes along their
// location line, floors prisms under their sketch, both computed from the model's sizes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public enum WallKind { Unknown = -1, Basic = 0, Curtain = 1, Stacked = 2 }

    public partial class HostObject : Element { }
    public partial class HostObjAttributes : ElementType { }
    public class CeilingAndFloor : HostObject { }

    public class WallType : HostObjAttributes
    {
        public WallKind Kind { get; internal set; } = WallKind.Basic;
        public double Width => get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM)?.AsDouble() ?? 0;

        internal override void Save(XElement x) { base.Save(x); x.SetAttributeValue("kind", Kind); }
        internal override void Load(XElement x) { base.Load(x); Kind = (WallKind)Enum.Parse(typeof(WallKind), (string)x.Attribute("kind") ?? "Basic"); }
    }

    // The location line is the wall's centre line at its base; the wall rises by its unconnected height
    // and is as wide as its type. Orientation, the exterior side, is Z × the direction of the line.
    public partial class Wall : HostObject
    {
        public bool Flipped { get; internal set; }
        public WallType WallType => Document?.GetElement(GetTypeId()) as WallType;
        public double Width => WallType?.Width ?? 0;

        public XYZ Orientation
        {
            get
            {
                var curve = (Location as LocationCurve)?.Curve;
                if (curve == null) return null;
                XYZ o = XYZ.BasisZ.CrossProduct(curve.ComputeDerivatives(0.5, true).BasisX).Normalize();
                return Flipped ? -o : o;
            }
        }

        // The base offset moves the location line up; the stand-in has no level elevations.
        public static Wall Create(Document document, Curve curve, ElementId wallTypeId, ElementId levelId, double height, double offset, bool flip, bool structural)
        {
            if (!(document.GetElement(wallTypeId) is WallType type))
                throw new Autodesk.Revit.Exceptions.ArgumentException("wallTypeId is not the id of a wall type.");
            if (curve == null || !curve.IsBound || !(height > 0))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The wall needs a bound curve and a positive height.");
            // A null levelId gives the wall an invalid level in this stub, unlike Revit, which
            // throws on a null argument.
            var wall = document.Add(new Wall { categoryId = BuiltInCategory.OST_Walls, typeId = wallTypeId, LevelId = levelId ?? ElementId.InvalidElementId, Flipped = flip });
            wall.Name = type.Name;
            wall.Location = new LocationCurve(offset == 0 ? curve.Clone() : curve.CreateTransformed(Transform.CreateTranslation(new XYZ(0, 0, offset))));
            wall.AddBuiltIn(BuiltInParameter.WALL_USER_HEIGHT_PARAM, "Unconnected Height", StorageType.Double, height);
            wall.AddBuiltIn(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT, "Structural", StorageType.Integer, structural ? 1 : 0);
            if (structural) wall.StructuralUsage = Structure.StructuralWallUsage.Bearing;
            return wall;
        }

        internal override List<GeometryObject> BuildGeometry(Options options)
        {
            var curve = (Location as LocationCurve)?.Curve;
            double height = get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM)?.AsDouble() ?? 0, width = Width;
            if (curve == null || !(height > 0) || !(width > 0)) return new List<GeometryObject>();
            return GeometryOf(options, PaintFaces((curve is Line line ? SolidWithInserts(line, height, width) : null)
                ?? Solid.Extrude(new[] { CurveLoop.CreateViaThicken(curve, width, XYZ.BasisZ) }, XYZ.BasisZ, height)));
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            if (Flipped) x.SetAttributeValue("flipped", true);
            if (StructuralUsage != Structure.StructuralWallUsage.NonBearing) x.SetAttributeValue("usage", StructuralUsage);
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            Flipped = (bool?)x.Attribute("flipped") ?? false;
            usage = (Structure.StructuralWallUsage)Enum.Parse(typeof(Structure.StructuralWallUsage), (string)x.Attribute("usage") ?? "NonBearing");
        }
    }

    public class FloorType : HostObjAttributes
    {
        public bool IsFoundationSlab { get; internal set; }

        internal override void Save(XElement x) { base.Save(x); if (IsFoundationSlab) x.SetAttributeValue("foundationSlab", true); }
        internal override void Load(XElement x) { base.Load(x); IsFoundationSlab = (bool?)x.Attribute("foundationSlab") ?? false; }
    }

    // The sketch is the floor's top; the floor reaches down by its thickness (its own parameter, else read-only
    // from its type's layers or default thickness, as Revit computes it).
    public partial class Floor : CeilingAndFloor
    {
        internal readonly List<List<Curve>> sketch = new List<List<Curve>>();

        public FloorType FloorType => Document?.GetElement(GetTypeId()) as FloorType;

        internal override List<GeometryObject> BuildGeometry(Options options)
        {
            double t = get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM)?.AsDouble() ?? 0;
            if (sketch.Count == 0 || !(t > 0)) return new List<GeometryObject>();
            var down = Transform.CreateTranslation(new XYZ(0, 0, -t));
            var loops = sketch.Select(l => CurveLoop.Create(l.Select(c => c.CreateTransformed(down)).ToList())).ToList();
            loops.AddRange(InsertLoops(sketch[0][0].GetEndPoint(0).Z - t));
            return GeometryOf(options, Solid.Extrude(loops, XYZ.BasisZ, t));
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.Add(new XElement("Sketch", sketch.Select(l => new XElement("Loop", l.Select(ModelXml.WriteCurve)))));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            if (get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM) == null)
            {
                var p = AddBuiltIn(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM, "Thickness", StorageType.Double);
                p.IsReadOnly = true;
                p.computed = () => FloorType?.Thickness;
            }
            foreach (var lx in x.Element("Sketch")?.Elements("Loop") ?? Enumerable.Empty<XElement>())
                sketch.Add(lx.Elements("Curve").Select(ModelXml.ReadCurve).ToList());
        }
    }
}
