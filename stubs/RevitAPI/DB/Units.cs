// Stand-in for the Revit API (DisplayUnitType and UnitUtils): conversions to Revit's internal units
// (feet, square and cubic feet, radians, kilograms, seconds), with the real factors.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum DisplayUnitType
    {
        DUT_UNDEFINED = -2, DUT_CUSTOM = -1,
        DUT_METERS = 0, DUT_CENTIMETERS = 1, DUT_MILLIMETERS = 2, DUT_DECIMAL_FEET = 3, DUT_DECIMAL_INCHES = 6,
        DUT_SQUARE_FEET = 11, DUT_SQUARE_METERS = 12, DUT_CUBIC_FEET = 13, DUT_CUBIC_METERS = 14, DUT_DECIMAL_DEGREES = 15,
        DUT_GENERAL = 17, DUT_KILOGRAMS_MASS = 30, DUT_PASCALS = 50, DUT_KILOPASCALS = 51, DUT_WATTS = 60, DUT_KILOWATTS = 61,
        DUT_AMPERES = 70, DUT_CUBIC_METERS_PER_HOUR = 80, DUT_CUBIC_METERS_PER_SECOND = 81, DUT_LITERS_PER_SECOND = 82,
        DUT_CUBIC_FEET_PER_MINUTE = 83, DUT_CURRENCY = 90, DUT_RADIANS = 91,
    }

    public static class UnitUtils
    {
        const double Ft = 0.3048, Ft3 = Ft * Ft * Ft;

        // Internal value = display value * factor.
        static readonly Dictionary<DisplayUnitType, double> factors = new Dictionary<DisplayUnitType, double>
        {
            { DisplayUnitType.DUT_METERS, 1 / Ft }, { DisplayUnitType.DUT_CENTIMETERS, 0.01 / Ft },
            { DisplayUnitType.DUT_MILLIMETERS, 0.001 / Ft }, { DisplayUnitType.DUT_DECIMAL_FEET, 1 },
            { DisplayUnitType.DUT_DECIMAL_INCHES, 1 / 12.0 }, { DisplayUnitType.DUT_SQUARE_FEET, 1 },
            { DisplayUnitType.DUT_SQUARE_METERS, 1 / (Ft * Ft) }, { DisplayUnitType.DUT_CUBIC_FEET, 1 },
            { DisplayUnitType.DUT_CUBIC_METERS, 1 / Ft3 }, { DisplayUnitType.DUT_DECIMAL_DEGREES, Math.PI / 180 },
            { DisplayUnitType.DUT_RADIANS, 1 }, { DisplayUnitType.DUT_GENERAL, 1 }, { DisplayUnitType.DUT_CURRENCY, 1 },
            { DisplayUnitType.DUT_KILOGRAMS_MASS, 1 }, { DisplayUnitType.DUT_AMPERES, 1 },
            // kg/(ft s^2) per Pa and kg ft^2/s^3 per W
            { DisplayUnitType.DUT_PASCALS, Ft }, { DisplayUnitType.DUT_KILOPASCALS, 1000 * Ft },
            { DisplayUnitType.DUT_WATTS, 1 / (Ft * Ft) }, { DisplayUnitType.DUT_KILOWATTS, 1000 / (Ft * Ft) },
            { DisplayUnitType.DUT_CUBIC_METERS_PER_SECOND, 1 / Ft3 }, { DisplayUnitType.DUT_CUBIC_METERS_PER_HOUR, 1 / Ft3 / 3600 },
            { DisplayUnitType.DUT_LITERS_PER_SECOND, 0.001 / Ft3 }, { DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE, 1 / 60.0 },
        };

        static double Factor(DisplayUnitType unit)
        {
            if (!factors.TryGetValue(unit, out double f))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The display unit " + unit + " has no conversion.");
            return f;
        }

        public static double ConvertToInternalUnits(double value, DisplayUnitType displayUnit) => value * Factor(displayUnit);
        public static double ConvertFromInternalUnits(double value, DisplayUnitType displayUnit) => value / Factor(displayUnit);
        public static double Convert(double value, DisplayUnitType from, DisplayUnitType to) => value * Factor(from) / Factor(to);
    }
}
