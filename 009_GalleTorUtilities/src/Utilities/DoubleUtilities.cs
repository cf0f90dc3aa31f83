using System;

namespace GalleTor.Utilities
{
    public static class DoubleUtilities
    {
        public const double Tolerance = 1.0e-9;

        public static bool IsDoublesEqual(this double value1, double value2)
        {
            return IsDoublesEqual(value1, value2, Tolerance);
        }

        public static bool IsDoublesEqual(double value1, double value2, double tolerance)
        {
            return Math.Abs(value1 - value2) <= tolerance;
        }

        /// <summary>
        /// Reads a number written in the user's culture or with a decimal point.
        /// </summary>
        public static bool TryParse(string text, out double value)
        {
            return StringUtils.TryParse(text, out value);
        }

        /// <summary>
        /// The value rounded to the nearest multiple of interval (152.4 to 150 for 10).
        /// </summary>
        public static double RoundOff(double value, int interval)
        {
            return Math.Round(value / interval) * interval;
        }
    }
}
