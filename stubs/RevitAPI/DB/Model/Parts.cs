// Stand-in for the Revit API (Part): a part is an element with its own geometry; its edges as curves
// come from the solids of that geometry.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Part : Element
    {
        public IList<Curve> GetEdgesAsCurves() =>
            (get_Geometry(new Options())?.Solids() ?? Enumerable.Empty<Solid>()).SelectMany(s => s.edges).Select(e => e.AsCurve()).ToList();
    }
}
