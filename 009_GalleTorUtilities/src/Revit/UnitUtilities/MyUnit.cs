using Autodesk.Revit.DB;
using System;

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

        /// <summary>
        /// A length in feet as whole and fractional inches, to the nearest 1/2^precision of an inch,
        /// for example 1 1/2"; with inchMark the inch sign follows.
        /// </summary>
        public static string CovertFromAPI_Fractional(Document document, UnitType unitType, double value, bool inchMark, int precision)
        {
            int denominator = 1 << precision;
            long units = (long)Math.Round(value * 12 * denominator);
            long whole = units / denominator, rest = units % denominator;
            while (rest != 0 && rest % 2 == 0)
            {
                rest /= 2;
                denominator /= 2;
            }
            string text = rest == 0 ? whole.ToString() : (whole == 0 ? "" : whole + " ") + rest + "/" + denominator;
            return inchMark ? text + "\"" : text;
        }
    }
}
