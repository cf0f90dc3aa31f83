using Autodesk.Revit.DB;
using System;

namespace GalleTor.Revit.UnitUtilities
{
    /// <summary>
    /// Conversions between display units and Revit's internal units.
    /// </summary>
    public static partial class MyUnit
    {
        public static double CovertToAPI(this double value, DisplayUnitType unit)
        {
            return UnitUtils.ConvertToInternalUnits(value, unit);
        }

        public static double CovertFromAPI(DisplayUnitType unit, double value)
        {
            return UnitUtils.ConvertFromInternalUnits(value, unit);
        }

        /// <summary>A value in internal units in the document's display unit of its unit type.</summary>
        public static double CovertFromAPI(Document document, UnitType unitType, double value)
        {
            return UnitUtils.ConvertFromInternalUnits(value, document.GetUnits().GetFormatOptions(unitType).DisplayUnits);
        }

        /// <summary>
        /// The parameter's value in its display unit; with round, rounded to the accuracy that its document shows
        /// its unit type with.
        /// </summary>
        public static double CovertFromApiWithRounding(Parameter parameter, bool round)
        {
            if (!round)
                return CovertFromAPI(parameter.DisplayUnitType, parameter.AsDouble());
            return ConvertFromApiWithRounding(parameter.AsDouble(), parameter.DisplayUnitType, parameter.Definition.UnitType, parameter.Element.Document);
        }

        /// <summary>
        /// A value in internal units in the given display unit, rounded to the accuracy that the document shows
        /// its unit type with.
        /// </summary>
        public static double ConvertFromApiWithRounding(double value, DisplayUnitType unit, UnitType unitType, Document document, bool unused1 = false, bool unused2 = false)
        {
            double accuracy = document.GetUnits().GetFormatOptions(unitType).Accuracy;
            double converted = UnitUtils.ConvertFromInternalUnits(value, unit);
            return accuracy > 0 ? Math.Round(converted / accuracy) * accuracy : converted;
        }

        /// <summary>The decimal places that the document shows the unit type with, for example 2 for an accuracy of 0.01.</summary>
        public static int GetDispalyUnitRounding(DisplayUnitType unit, UnitType unitType, Document document)
        {
            double accuracy = document.GetUnits().GetFormatOptions(unitType).Accuracy;
            return accuracy > 0 && accuracy < 1 ? (int)Math.Ceiling(-Math.Log10(accuracy) - 1e-9) : 0;
        }

        /// <summary>A length in metres in the user's units: feet for "Imperial", else metres.</summary>
        public static double MetersToUserUnits(double meters, string unitSystem)
        {
            return unitSystem == "Imperial" ? UnitUtils.Convert(meters, DisplayUnitType.DUT_METERS, DisplayUnitType.DUT_DECIMAL_FEET) : meters;
        }

        /// <summary>
        /// A length in feet as whole and fractional inches, to the nearest 1/2^precision of an inch,
        /// for example 1 1/2"; with inchMark the inch sign follows.
        /// </summary>
        public static string CovertFromAPI_Fractional(Document document, UnitType unitType, double value, bool inchMark = true, int precision = 8)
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
