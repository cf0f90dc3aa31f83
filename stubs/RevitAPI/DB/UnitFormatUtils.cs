// Stand-in for the Revit API (UnitFormatUtils.TryParse): a number, optionally followed by a unit symbol of the unit
// type, read into Revit's internal units; a number without a symbol is in the project's display units.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Autodesk.Revit.DB
{
    public static class UnitFormatUtils
    {
        static readonly Dictionary<UnitType, Dictionary<string, DisplayUnitType>> symbols = new Dictionary<UnitType, Dictionary<string, DisplayUnitType>>
        {
            { UnitType.UT_Length, LengthSymbols() },
            { UnitType.UT_PipeSize, LengthSymbols() },
            { UnitType.UT_Area, new Dictionary<string, DisplayUnitType> { { "m²", DisplayUnitType.DUT_SQUARE_METERS }, { "m2", DisplayUnitType.DUT_SQUARE_METERS }, { "ft²", DisplayUnitType.DUT_SQUARE_FEET }, { "SF", DisplayUnitType.DUT_SQUARE_FEET } } },
            { UnitType.UT_Volume, new Dictionary<string, DisplayUnitType> { { "m³", DisplayUnitType.DUT_CUBIC_METERS }, { "m3", DisplayUnitType.DUT_CUBIC_METERS }, { "ft³", DisplayUnitType.DUT_CUBIC_FEET }, { "CF", DisplayUnitType.DUT_CUBIC_FEET } } },
            { UnitType.UT_Angle, new Dictionary<string, DisplayUnitType> { { "°", DisplayUnitType.DUT_DECIMAL_DEGREES } } },
        };

        static Dictionary<string, DisplayUnitType> LengthSymbols() => new Dictionary<string, DisplayUnitType>
        {
            { "mm", DisplayUnitType.DUT_MILLIMETERS }, { "cm", DisplayUnitType.DUT_CENTIMETERS }, { "m", DisplayUnitType.DUT_METERS },
            { "'", DisplayUnitType.DUT_DECIMAL_FEET }, { "\"", DisplayUnitType.DUT_DECIMAL_INCHES },
        };

        /// <summary>
        /// One number with at most one unit symbol from the small table is read here, unlike Revit,
        /// which also reads mixed forms such as feet and inches together.
        /// </summary>
        static readonly Regex quantity = new Regex(@"^\s*([-+]?(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?)\s*(\S*)\s*$");

        public static bool TryParse(Units units, UnitType unitType, string stringToParse, out double value)
        {
            value = 0;
            var match = quantity.Match(stringToParse ?? "");
            if (units == null || !match.Success) return false;
            var number = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            var symbol = match.Groups[2].Value;
            DisplayUnitType unit;
            if (symbol == "")
                unit = units.GetFormatOptions(unitType).DisplayUnits;
            else if (!symbols.TryGetValue(unitType, out var known) || !known.TryGetValue(symbol, out unit))
                return false;
            value = UnitUtils.ConvertToInternalUnits(number, unit);
            return true;
        }
    }
}
