using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.Common.Openings;

namespace GalleTor.Revit.Extentions.CutOpening
{
    /// <summary>Which elements the cut openings work with.</summary>
    public static class ElementChecker
    {
        /// <summary>IFC placeholders (pipes and ducts as family instances or direct shapes) are recognised as such.</summary>
        public static bool ENABLE_IFC_ELEMENTS = true;

        /// <summary>True for an element of a category that cuts openings (pipes, ducts, cable trays, conduits and their kin).</summary>
        public static bool IsTypeSupported(Element element)
        {
            return element != null && element.Category != null
                && GlobalParametersOpenings.predefinedCategoriesCutting.Contains(element.Category.Id.IntegerValue);
        }

        /// <summary>True for a horizontal host: a floor, ceiling, roof or structural foundation.</summary>
        public static bool IsHostHorizontalCategory(Element host)
        {
            if (host == null || host.Category == null)
                return false;
            int id = host.Category.Id.IntegerValue;
            return id == (int)BuiltInCategory.OST_Floors || id == (int)BuiltInCategory.OST_Ceilings
                || id == (int)BuiltInCategory.OST_Roofs || id == (int)BuiltInCategory.OST_StructuralFoundation;
        }
    }
}
