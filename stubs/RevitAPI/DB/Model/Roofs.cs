// Stand-in for the Revit API (Ceiling, CeilingType, RoofBase, RoofType, FootPrintRoof, CurveElement, ModelCurve,
// ModelLine, ModelArc, ModelCurveArray, Creation.Document.NewFootPrintRoof): ceilings and roofs are slabs over
// their sketch loops, as thick as their type's layers; a footprint roof is flat.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class CeilingType : HostObjAttributes { }
    public class RoofType : HostObjAttributes { }

    // The sketch lies at the ceiling's underside; the ceiling rises from it by its type's thickness.
    public class Ceiling : CeilingAndFloor
    {
        internal readonly List<List<Curve>> sketch = new List<List<Curve>>();

        internal Ceiling() { categoryId = BuiltInCategory.OST_Ceilings; }

        internal override List<GeometryObject> BuildGeometry(Options options) =>
            Sketches.Slab(this, options, sketch, (Document?.GetElement(GetTypeId()) as HostObjAttributes)?.Thickness ?? 0);

        internal override bool CanMove => true;
        internal override void TransformBy(Transform transform) => Sketches.Transform(this, sketch, transform);
        internal override void Save(XElement x) { base.Save(x); Sketches.Save(x, sketch); }
        internal override void Load(XElement x) { base.Load(x); Sketches.Load(x, sketch); }
    }

    public class RoofBase : HostObject
    {
        internal RoofBase() { categoryId = BuiltInCategory.OST_Roofs; }
        public RoofType RoofType => Document?.GetElement(GetTypeId()) as RoofType;
    }

    // The footprint lies at the roof's base (its level's elevation); the roof rises from it by its Thickness
    // parameter, else by its type's thickness. The footprint's model curves belong to the roof.
    public class FootPrintRoof : RoofBase
    {
        internal readonly List<List<Curve>> sketch = new List<List<Curve>>();

        internal override List<GeometryObject> BuildGeometry(Options options) =>
            Sketches.Slab(this, options, sketch, get_Parameter(BuiltInParameter.ROOF_ATTR_THICKNESS_PARAM)?.AsDouble() ?? RoofType?.Thickness ?? 0);

        internal override bool CanMove => true;
        internal override void TransformBy(Transform transform) => Sketches.Transform(this, sketch, transform);
        internal override void Save(XElement x) { base.Save(x); Sketches.Save(x, sketch); }
        internal override void Load(XElement x) { base.Load(x); Sketches.Load(x, sketch); }
    }

    public abstract class CurveElement : Element
    {
        public Curve GeometryCurve => (Location as LocationCurve)?.Curve;
    }

    // A model curve of a sketch (owner) is deleted, moved and copied with the element whose sketch it is.
    public abstract class ModelCurve : CurveElement
    {
        internal ElementId owner = ElementId.InvalidElementId;

        internal override bool DependsOn(ElementId id) => owner == id;
        internal override void MapIds(Func<ElementId, ElementId> map) { base.MapIds(map); owner = map(owner); }
        internal override void Save(XElement x) { base.Save(x); if (owner != ElementId.InvalidElementId) x.SetAttributeValue("owner", owner.IntegerValue); }
        internal override void Load(XElement x) { base.Load(x); owner = new ElementId((int?)x.Attribute("owner") ?? -1); }
    }

    public class ModelLine : ModelCurve { }
    public class ModelArc : ModelCurve { }

    public class ModelCurveArray : IEnumerable
    {
        readonly List<ModelCurve> items = new List<ModelCurve>();

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public ModelCurve get_Item(int index) => items[index];
        [IndexerName("Items")]
        public ModelCurve this[int index] => items[index];
        public void Append(ModelCurve modelCurve) => items.Add(modelCurve);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    // Sketch loops of ceilings and roofs; not part of Revit's API.
    internal static class Sketches
    {
        // The curves, in order, make one or more closed loops.
        internal static List<List<Curve>> Loops(CurveArray profile)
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
            return loops;
        }

        // The prism from the loops up by the thickness.
        internal static List<GeometryObject> Slab(Element e, Options options, List<List<Curve>> sketch, double thickness) =>
            sketch.Count == 0 || !(thickness > 0) ? new List<GeometryObject>()
            : e.GeometryOf(options, Solid.Extrude(sketch.Select(l => CurveLoop.Create(l.ToList())).ToList(), XYZ.BasisZ, thickness));

        internal static void Transform(Element e, List<List<Curve>> sketch, Transform transform)
        {
            e.Document?.CheckModifiable();
            foreach (var loop in sketch)
                for (int i = 0; i < loop.Count; i++) loop[i] = loop[i].CreateTransformed(transform);
        }

        internal static void Save(XElement x, List<List<Curve>> sketch) =>
            x.Add(new XElement("Sketch", sketch.Select(l => new XElement("Loop", l.Select(ModelXml.WriteCurve)))));

        internal static void Load(XElement x, List<List<Curve>> sketch)
        {
            foreach (var lx in x.Element("Sketch")?.Elements("Loop") ?? Enumerable.Empty<XElement>())
                sketch.Add(lx.Elements("Curve").Select(ModelXml.ReadCurve).ToList());
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        // The footprint is moved to the level's elevation; one model curve is made per footprint curve.
        public FootPrintRoof NewFootPrintRoof(CurveArray footPrint, Level level, RoofType roofType, out ModelCurveArray footPrintToModelCurvesMapping)
        {
            if (footPrint == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("footPrint");
            if (level == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("level");
            if (roofType == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("roofType");
            var loops = Sketches.Loops(footPrint);
            var down = Transform.CreateTranslation(new XYZ(0, 0, level.Elevation - loops[0][0].GetEndPoint(0).Z));
            var roof = document.Add(new FootPrintRoof { typeId = roofType.Id, LevelId = level.Id });
            roof.Name = roofType.Name;
            roof.sketch.AddRange(loops.Select(l => l.Select(c => c.CreateTransformed(down)).ToList()));
            roof.AddBuiltIn(BuiltInParameter.ROOF_ATTR_THICKNESS_PARAM, "Thickness", StorageType.Double, roofType.Thickness).IsReadOnly = true;
            if (document.CurrentPhaseId != ElementId.InvalidElementId) roof.CreatedPhaseId = document.CurrentPhaseId;
            footPrintToModelCurvesMapping = new ModelCurveArray();
            foreach (var c in roof.sketch.SelectMany(l => l))
            {
                var mc = document.Add(c is Arc ? new ModelArc() : (ModelCurve)new ModelLine());
                mc.owner = roof.Id;
                mc.Location = new LocationCurve(c.Clone());
                footPrintToModelCurvesMapping.Append(mc);
            }
            return roof;
        }
    }
}
