using System;
using System.Globalization;

namespace GalleTor.Utilities
{
    public static class RegionUtils
    {
        /// <summary>The date in the user's short date format, for example 13.12.2026 or 12/13/2026.</summary>
        public static string GetDateInCurrentShortDateFormate(DateTime date)
        {
            return date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture);
        }
    }
}
