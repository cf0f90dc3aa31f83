using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public static class HostUtils
    {
        /// <summary>
        /// How the type's family is hosted (wall, floor, ceiling, roof, face or none).
        /// </summary>
        public static FamilyHostingBehavior GetFamilyHostingBehavior(FamilySymbol familySymbol)
        {
            if (familySymbol == null || familySymbol.Family == null)
            {
                return FamilyHostingBehavior.None;
            }
            return familySymbol.Family.GetFamilyHostingBehavior();
        }
    }
}
