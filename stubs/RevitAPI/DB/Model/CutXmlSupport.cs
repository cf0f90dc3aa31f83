// Stand-in for the Revit API (the geometry of structural framing; shared parameters bound to a category on the
// instances placed later): a beam or brace placed along a curve is a box along its location line, b wide (the
// symbol's Y) and h deep below the line (Revit's default top justification), from the b and h parameters of the
// instance or else of its type; the parameters bound to a category are given to each family instance of that
// category when it is placed, as Revit does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance
    {
        Solid FramingSolid(Func<string, double> size)
        {
            if (categoryId != BuiltInCategory.OST_StructuralFraming || !(Location is LocationCurve lc) || !(lc.Curve is Line line)) return null;
            double b = size("b"), h = size("h");
            if (!(b > 0 && h > 0)) return null;
            XYZ[] c = { new XYZ(0, -b / 2, -h), new XYZ(0, b / 2, -h), new XYZ(0, b / 2, 0), new XYZ(0, -b / 2, 0) };
            var loop = CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(c[i], c[(i + 1) % 4])).ToList());
            return Solid.Extrude(new[] { loop }, XYZ.BasisX, line.Length);
        }
    }

    public partial class BindingMap
    {
        // The instance parameters bound to the instance's category.
        internal void ApplyTo(Element element)
        {
            foreach (var item in items.Where(i => i.Value is InstanceBinding b && b.Categories.items.Any(c => c.Id.IntegerValue == (int)element.categoryId)))
                if (element.LookupParameter(item.Key.Name) == null)
                    element.AddParameter(item.Key, FamilyManager.StorageOf(item.Key.ParameterType));
        }
    }
}
