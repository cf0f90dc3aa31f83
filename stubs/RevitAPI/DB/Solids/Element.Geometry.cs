// Stand-in for the Revit API (Element.get_Geometry, GetGeometryObjectFromReference; FamilyInstance's
// transform and geometry): geometry computed from each element's location and size.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        // The element's own geometry in model coordinates; null for an element without geometry.
        internal virtual List<GeometryObject> BuildGeometry(Options options) => null;

        public GeometryElement get_Geometry(Options options)
        {
            if (options == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("options");
            var objects = BuildGeometry(options);
            return objects == null ? null : new GeometryElement(objects);
        }

        // The face or edge of this element's geometry that the reference names; null if there is none.
        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            if (reference?.path == null || reference.ElementId != Id) return null;
            var solids = get_Geometry(new Options { ComputeReferences = true })?.Solids() ?? Enumerable.Empty<Solid>();
            return solids.SelectMany(s => s.faces.Cast<GeometryObject>().Concat(s.edges))
                .FirstOrDefault(g => ((g as Face)?.reference ?? (g as Edge)?.reference)?.path == reference.path);
        }

        // A solid of the element's own, named for references when the options ask for them.
        internal List<GeometryObject> GeometryOf(Options options, params Solid[] solids)
        {
            if (options.ComputeReferences) Solid.NameReferences(solids, Id);
            return solids.Cast<GeometryObject>().ToList();
        }
    }

    // The symbol geometry is a box from the instance's or else the symbol's Width (along the symbol's X),
    // Depth (Y) and Height (Z) parameters, centred on the origin in X and Y and standing on it; without all
    // three the symbol has no solid. The instance sits at its location point, turned about Z by its rotation.
    public partial class FamilyInstance
    {
        public override Transform GetTransform()
        {
            if (Location is LocationCurve lc) return CurveFrame(lc.Curve);
            if (!(Location is LocationPoint lp)) return Transform.Identity;
            var t = Transform.CreateRotation(XYZ.BasisZ, lp.Rotation) * (tilt ?? Transform.Identity) * Flips;
            t.Origin = lp.Point;
            return t;
        }

        // The stand-in models no coping.
        public ICollection<ElementId> GetCopingIds() => new List<ElementId>();

        public XYZ FacingOrientation => GetTransform().BasisY;
        public XYZ HandOrientation => GetTransform().BasisX;

        // In the coordinates of the family, before joins and cuts.
        public GeometryElement GetOriginalGeometry(Options options) => new GeometryElement(SymbolSolids(options));

        internal override List<GeometryObject> BuildGeometry(Options options) =>
            new List<GeometryObject> { new GeometryInstance(Symbol, GetTransform(), new GeometryElement(SymbolSolids(options)), Id) };

        List<GeometryObject> SymbolSolids(Options options)
        {
            double Size(string name) => (LookupParameter(name) ?? Symbol?.LookupParameter(name))?.AsDouble() ?? 0;
            double w = Size("Width"), d = Size("Depth"), h = Size("Height");
            var result = new List<GeometryObject>();
            var own = DirectShape.RoundSolid(Size) ?? FramingSolid(Size);
            if (own != null)
            {
                if (options.ComputeReferences && Symbol != null) Solid.NameReferences(new[] { own }, Symbol.Id);
                result.Add(own);
                return result;
            }
            if (!(w > 0 && d > 0 && h > 0)) return result;
            XYZ[] c = { new XYZ(-w / 2, -d / 2, 0), new XYZ(w / 2, -d / 2, 0), new XYZ(w / 2, d / 2, 0), new XYZ(-w / 2, d / 2, 0) };
            var loop = CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(c[i], c[(i + 1) % 4])).ToList());
            var solid = Solid.Extrude(new[] { loop }, XYZ.BasisZ, h);
            PaintFaces(solid);
            if (options.ComputeReferences && Symbol != null) Solid.NameReferences(new[] { solid }, Symbol.Id);
            result.Add(solid);
            return result;
        }
    }
}
