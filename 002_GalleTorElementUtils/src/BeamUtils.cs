using Autodesk.Revit.DB;
using GalleTor.Geometry;
using System.Linq;

namespace GalleTor.ElementUtils
{
    public static class BeamUtils
    {
        /// <summary>
        /// A point of the beam's location line raised by the beam's z offset.
        /// </summary>
        public static XYZ RecalculateBeamPoint(Element beam, XYZ point)
        {
            return point + new XYZ(0, 0, beam.GetParameterValueAsDoubleNotNullable(BuiltInParameter.Z_OFFSET_VALUE));
        }

        /// <summary>
        /// The point carried down to the bottom of the beam's solids.
        /// </summary>
        public static XYZ RecalculateBeamPointToBottomFace(Element beam, XYZ point)
        {
            XYZ recalculated = RecalculateBeamPoint(beam, point);
            var solids = SolidUtilities.GetSolids(beam);
            if (solids == null || solids.Count == 0)
                return recalculated;
            double bottom = solids.SelectMany(s => s.Edges.Cast<Edge>()).SelectMany(e => e.Tessellate()).Min(p => p.Z);
            return new XYZ(recalculated.X, recalculated.Y, bottom);
        }
    }
}
