// Stand-in for the Revit API (Document.GetUnits and DisplayUnitSystem, Units, FormatOptions): the display unit and
// rounding of each unit type in a project. A project is metric (millimetres, square and cubic metres) unless its model
// file says units="IMPERIAL" (inches to 1/8, square and cubic feet).
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FormatOptions
    {
        public FormatOptions(DisplayUnitType displayUnits, double accuracy) { DisplayUnits = displayUnits; Accuracy = accuracy; }

        public DisplayUnitType DisplayUnits { get; set; }
        /// <summary>The rounding step in display units, for example 0.01.</summary>
        public double Accuracy { get; set; }
    }

    public enum DisplayUnit { IMPERIAL, METRIC }

    public class Units
    {
        readonly Dictionary<UnitType, FormatOptions> options;

        internal Units(DisplayUnit system)
        {
            bool metric = system == DisplayUnit.METRIC;
            options = new Dictionary<UnitType, FormatOptions>
            {
                { UnitType.UT_Length, metric ? new FormatOptions(DisplayUnitType.DUT_MILLIMETERS, 1) : new FormatOptions(DisplayUnitType.DUT_DECIMAL_INCHES, 0.125) },
                { UnitType.UT_Area, new FormatOptions(metric ? DisplayUnitType.DUT_SQUARE_METERS : DisplayUnitType.DUT_SQUARE_FEET, 0.01) },
                { UnitType.UT_Volume, new FormatOptions(metric ? DisplayUnitType.DUT_CUBIC_METERS : DisplayUnitType.DUT_CUBIC_FEET, 0.01) },
                { UnitType.UT_Angle, new FormatOptions(DisplayUnitType.DUT_DECIMAL_DEGREES, 0.01) },
                { UnitType.UT_PipeSize, metric ? new FormatOptions(DisplayUnitType.DUT_MILLIMETERS, 1) : new FormatOptions(DisplayUnitType.DUT_DECIMAL_INCHES, 0.125) },
            };
        }

        public FormatOptions GetFormatOptions(UnitType unitType) =>
            options.TryGetValue(unitType, out var o) ? o : new FormatOptions(DisplayUnitType.DUT_GENERAL, 0.01);
    }

    public partial class Document
    {
        Units units;

        public DisplayUnit DisplayUnitSystem { get; internal set; } = DisplayUnit.METRIC;

        public Units GetUnits() => units ?? (units = new Units(DisplayUnitSystem));
    }
}
