// Stand-in for the Revit API (DirectShape; Creation.Document.NewDuct):
// a placeholder's own solid. A family symbol (or instance) with a Diameter and a Length is a cylinder along its X,
// centred on the origin and standing on it, made of two half-cylinder faces and two ends; with a Segments count
// of 3 or more it is a prism of that many sides inscribed in the circle instead. A DirectShape keeps its shape in
// the model as the same sizes (or a box of Width, Depth and Height) at its point.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    public class DirectShape : Element
    {
        internal XYZ origin = XYZ.Zero;

        internal static Solid RoundSolid(Func<string, double> size)
        {
            double diameter = size("Diameter"), length = size("Length");
            int segments = (int)Math.Round(size("Segments"));
            if (!(diameter > 0 && length > 0)) return null;
            double r = diameter / 2;
            XYZ centre = new XYZ(-length / 2, 0, r);
            List<Curve> loop;
            if (segments >= 3)
            {
                var c = Enumerable.Range(0, segments).Select(i => centre + XYZ.BasisY * (r * Math.Cos(2 * Math.PI * i / segments))
                    + XYZ.BasisZ * (r * Math.Sin(2 * Math.PI * i / segments))).ToList();
                loop = Enumerable.Range(0, segments).Select(i => (Curve)Line.CreateBound(c[i], c[(i + 1) % segments])).ToList();
            }
            else
                loop = new List<Curve> { Arc.Create(centre, r, 0, Math.PI, XYZ.BasisY, XYZ.BasisZ), Arc.Create(centre, r, Math.PI, 2 * Math.PI, XYZ.BasisY, XYZ.BasisZ) };
            return Solid.Extrude(new[] { CurveLoop.Create(loop) }, XYZ.BasisX, length);
        }

        double Size(string name) => LookupParameter(name)?.AsDouble() ?? 0;

        internal override List<GeometryObject> BuildGeometry(Options options)
        {
            var solid = RoundSolid(Size);
            double w = Size("Width"), d = Size("Depth"), h = Size("Height");
            if (solid == null && w > 0 && d > 0 && h > 0)
            {
                XYZ[] c = { new XYZ(-w / 2, -d / 2, 0), new XYZ(w / 2, -d / 2, 0), new XYZ(w / 2, d / 2, 0), new XYZ(-w / 2, d / 2, 0) };
                solid = Solid.Extrude(new[] { CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(c[i], c[(i + 1) % 4])).ToList()) }, XYZ.BasisZ, h);
            }
            if (solid == null) return new List<GeometryObject>();
            return GeometryOf(options, solid.Transformed(Transform.CreateTranslation(origin), r => r));
        }

        internal override void Save(XElement x) { base.Save(x); x.Add(ModelXml.WriteXYZ("Origin", origin)); }

        internal override void Load(XElement x)
        {
            base.Load(x);
            if (x.Element("Origin") != null) origin = ModelXml.ReadXYZ(x.Element("Origin"));
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        // A duct of the type between the points, on the highest level at or below the first point (else the
        // lowest level), with the default size of 1 ft (diameter, or width and height).
        public Duct NewDuct(XYZ point1, XYZ point2, DuctType ductType)
        {
            if (ductType == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("ductType");
            var levels = document.elements.Values.OfType<Level>().OrderBy(l => l.Elevation).ToList();
            var level = levels.LastOrDefault(l => l.Elevation <= point1.Z + GeometryTolerance.Vertex) ?? levels.FirstOrDefault();
            var duct = MEPCurve.NewCurve<Duct>(document, BuiltInCategory.OST_DuctCurves, ductType.Id, level?.Id ?? ElementId.InvalidElementId, point1, point2);
            if (ductType.Shape == ConnectorProfileType.Round)
                duct.AddBuiltIn(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, "Diameter", StorageType.Double, 1.0);
            else
            {
                duct.AddBuiltIn(BuiltInParameter.RBS_CURVE_WIDTH_PARAM, "Width", StorageType.Double, 1.0);
                duct.AddBuiltIn(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, "Height", StorageType.Double, 1.0);
            }
            return duct;
        }
    }
}
