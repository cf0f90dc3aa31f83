// Stand-in for the Revit API (Document.GetUnits, Units, FormatOptions): the display unit and rounding of each
// unit type in a project, metric by default (millimetres, square and cubic metres, degrees).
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

    public class Units
    {
        readonly Dictionary<UnitType, FormatOptions> options = new Dictionary<UnitType, FormatOptions>
        {
            { UnitType.UT_Length, new FormatOptions(DisplayUnitType.DUT_MILLIMETERS, 1) },
            { UnitType.UT_Area, new FormatOptions(DisplayUnitType.DUT_SQUARE_METERS, 0.01) },
            { UnitType.UT_Volume, new FormatOptions(DisplayUnitType.DUT_CUBIC_METERS, 0.01) },
            { UnitType.UT_Angle, new FormatOptions(DisplayUnitType.DUT_DECIMAL_DEGREES, 0.01) },
            { UnitType.UT_PipeSize, new FormatOptions(DisplayUnitType.DUT_MILLIMETERS, 1) },
        };

        public FormatOptions GetFormatOptions(UnitType unitType) =>
            options.TryGetValue(unitType, out var o) ? o : new FormatOptions(DisplayUnitType.DUT_GENERAL, 0.01);
    }

    public partial class Document
    {
        Units units;

        public Units GetUnits() => units ?? (units = new Units());
    }
}
