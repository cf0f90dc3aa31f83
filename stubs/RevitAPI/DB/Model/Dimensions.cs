// Stand-in for the Revit API (Dimension, DimensionType, SpotDimensionType, DimensionStyleType): a dimension keeps
// its dimension line as its location curve.
using System;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public enum DimensionStyleType { Linear = 0, Angular = 1, Radial = 2, ArcLength = 3, SpotElevation = 4, SpotCoordinate = 5, SpotSlope = 6, Diameter = 7 }

    public class DimensionType : ElementType
    {
        public DimensionStyleType StyleType { get; internal set; }

        internal override void Save(XElement x) { base.Save(x); x.SetAttributeValue("style", StyleType); }

        internal override void Load(XElement x)
        {
            base.Load(x);
            StyleType = (DimensionStyleType)Enum.Parse(typeof(DimensionStyleType), (string)x.Attribute("style") ?? "Linear");
        }
    }

    public class SpotDimensionType : DimensionType { }

    // Curve is, as in Revit, the unbound line of a linear dimension, from the start of its dimension line.
    public class Dimension : Element
    {
        public DimensionType DimensionType => Document?.GetElement(GetTypeId()) as DimensionType;

        public Curve Curve
        {
            get
            {
                var c = (Location as LocationCurve)?.Curve;
                return c is Line line && line.IsBound ? Line.CreateUnbound(line.GetEndPoint(0), line.Direction) : c?.Clone();
            }
        }
    }
}
