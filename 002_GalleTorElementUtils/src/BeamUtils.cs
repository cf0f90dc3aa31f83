using Autodesk.Revit.DB;
using GalleTor.Geometry;
using System.Linq;

namespace GalleTor.ElementUtils
{
    public static partial class BeamUtils
    {
        /// <summary>
        /// The section's width b, height h and flange thickness tf, from the beam or its type, in feet.
        /// </summary>
        public static double GetB(Element beam) => ParameterUtils.GetParameterValueAsDoubleNotNullable(beam, "b");
        public static double GetH(Element beam) => ParameterUtils.GetParameterValueAsDoubleNotNullable(beam, "h");
        public static double GetTF(Element beam) => ParameterUtils.GetParameterValueAsDoubleNotNullable(beam, "tf");

        /// <summary>
        /// Sets the section's width b or height h on the beam or its type, whichever has it.
        /// </summary>
        public static void SetBeamB(Element beam, double value) => SetSize(beam, "b", value);
        public static void SetBeamH(Element beam, double value) => SetSize(beam, "h", value);

        static void SetSize(Element beam, string name, double value)
        {
            bool isInstanceParameter = false;
            beam.GetParameter_InstanceOrType(name, ref isInstanceParameter)?.Set(value);
        }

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
