// Stand-in for the Revit API (BeamSystem, Structure.Rebar, Structure.RebarShape): plain elements that refer to
// their beams, host and shape by id.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    // The profile is the system's sketch; the beams are family instances of their own.
    public class BeamSystem : Element
    {
        internal readonly List<Curve> profile = new List<Curve>();
        internal readonly List<ElementId> beams = new List<ElementId>();
        internal ElementId beamTypeId = ElementId.InvalidElementId;

        public FamilySymbol BeamType => Document?.GetElement(beamTypeId) as FamilySymbol;

        public CurveArray Profile
        {
            get
            {
                var array = new CurveArray();
                foreach (var c in profile) array.Append(c.Clone());
                return array;
            }
        }

        // The beams still in the document.
        public ICollection<ElementId> GetBeamIds() => beams.Where(id => Document?.GetElement(id) != null).ToList();

        internal override bool CanMove => true;

        internal override void TransformBy(Transform transform)
        {
            Document?.CheckModifiable();
            for (int i = 0; i < profile.Count; i++) profile[i] = profile[i].CreateTransformed(transform);
        }

        internal override void MapIds(Func<ElementId, ElementId> map)
        {
            base.MapIds(map);
            beamTypeId = map(beamTypeId);
            for (int i = 0; i < beams.Count; i++) beams[i] = map(beams[i]);
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.SetAttributeValue("beamType", beamTypeId.IntegerValue);
            x.SetAttributeValue("beams", string.Join(" ", beams.Select(id => id.IntegerValue)));
            x.Add(new XElement("Profile", profile.Select(ModelXml.WriteCurve)));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            beamTypeId = new ElementId((int?)x.Attribute("beamType") ?? -1);
            beams.AddRange(((string)x.Attribute("beams") ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => new ElementId(int.Parse(s))));
            profile.AddRange(x.Element("Profile")?.Elements("Curve").Select(ModelXml.ReadCurve) ?? Enumerable.Empty<Curve>());
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    // Rebar is deleted, moved and copied with its host.
    public class Rebar : Element
    {
        internal ElementId hostId = ElementId.InvalidElementId, shapeId = ElementId.InvalidElementId;

        internal Rebar() { categoryId = BuiltInCategory.OST_Rebar; }

        public ElementId GetHostId() => hostId;
        public ElementId RebarShapeId => shapeId;

        internal override bool DependsOn(ElementId id) => hostId == id;

        internal override void MapIds(Func<ElementId, ElementId> map)
        {
            base.MapIds(map);
            hostId = map(hostId);
            shapeId = map(shapeId);
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.SetAttributeValue("host", hostId.IntegerValue);
            x.SetAttributeValue("shape", shapeId.IntegerValue);
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            hostId = new ElementId((int?)x.Attribute("host") ?? -1);
            shapeId = new ElementId((int?)x.Attribute("shape") ?? -1);
        }
    }

    /// <summary>
    /// Adds nothing to ElementType here, while Revit's RebarShape also gives its shape definition
    /// and its style and hook settings.
    /// </summary>
    public class RebarShape : ElementType { }
}
