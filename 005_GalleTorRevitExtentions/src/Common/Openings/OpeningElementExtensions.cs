using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.Openings
{
    public static class OpeningElementExtensions
    {
        /// <summary>True for an opening of a round family, which has the diameter parameter D.</summary>
        public static bool IsOpeningRound(this Element opening)
        {
            return opening.LookupParameter(GlobalParametersOpenings.D_ParameterName) != null;
        }
    }
}
