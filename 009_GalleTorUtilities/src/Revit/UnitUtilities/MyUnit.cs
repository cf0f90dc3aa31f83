using Autodesk.Revit.DB;

namespace GalleTor.Revit.UnitUtilities
{
    /// <summary>
    /// Conversions between display units and Revit's internal units.
    /// </summary>
    public static class MyUnit
    {
        public static double CovertToAPI(double value, DisplayUnitType unit)
        {
            return UnitUtils.ConvertToInternalUnits(value, unit);
        }
    }
}
