// Stand-in for the Revit API (SketchPlane; View's origin, direction and sketch plane): work planes.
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
        /// <summary>
        /// Every view starts with this plan-view direction in this stub; in Revit the direction
        /// follows the view's kind and orientation, so elevations and sections look sideways.
        /// </summary>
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
