using Autodesk.Revit.DB;

namespace GalleTor.Revit.UnitUtilities
{
    public static partial class MyUnit
    {
        /// <summary>
        /// A value in internal units as text in the document's display unit of its unit type (a length by default),
        /// rounded to the accuracy the document shows it with.
        /// </summary>
        public static string ConvertFromApiToVisibleStringValue(double value, Document document, UnitType unitType = UnitType.UT_Length)
        {
            DisplayUnitType unit = document.GetUnits().GetFormatOptions(unitType).DisplayUnits;
            return ConvertFromApiWithRounding(value, unit, unitType, document).ToString("0.########", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>A value in the document's display unit of the unit type, in internal units.</summary>
        public static double CovertToAPI(double value, Document document, UnitType unitType)
        {
            return UnitUtils.ConvertToInternalUnits(value, document.GetUnits().GetFormatOptions(unitType).DisplayUnits);
        }

        /// <summary>A value given in one display unit, in another.</summary>
        public static double CovertBetweenValues(this double value, DisplayUnitType from, DisplayUnitType to)
        {
            return UnitUtils.Convert(value, from, to);
        }
    }
}
