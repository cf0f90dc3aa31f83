using System;

using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm
{
    /// <summary>
    /// How an orientation is written: the compass point of 8 or 16, and with WriteAngle the angle from true north
    /// after it, rounded to RoundingDigits places. Kept in the user's settings between runs.
    /// </summary>
    [Serializable]
    public class CalculateOrientationConfig
    {
        private const string FileName = "CalculateOrientationConfig.xml";

        public CompassType CompassType { get; set; } = CompassType.c16Point;
        public RoundingDigits RoundingDigits { get; set; } = RoundingDigits.Zero;
        public bool WriteAngle { get; set; }

        /// <summary>
        /// The kept configuration, or the defaults when none is kept.
        /// </summary>
        public static CalculateOrientationConfig GetConfiguration()
        {
            return ApplicationData.DeserializeXml(typeof(CalculateOrientationConfig), FileName) as CalculateOrientationConfig
                ?? new CalculateOrientationConfig();
        }

        public void Save()
        {
            ApplicationData.SerializeXml(this, FileName);
        }
    }
}
