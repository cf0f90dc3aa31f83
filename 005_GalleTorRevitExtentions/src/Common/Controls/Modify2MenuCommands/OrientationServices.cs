using System;
using System.Globalization;

using Autodesk.Revit.DB;

using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    /// <summary>
    /// Writes which way an element faces, as a compass point from true north: a family instance by its facing
    /// orientation, a wall by its exterior side. True north is the project's north turned by the angle of its
    /// location.
    /// </summary>
    public static class OrientationServices
    {
        /// <summary>
        /// Writes the compass point of 16 into the element's text parameter; false when the element faces no way
        /// in plan or has no writable text parameter of that name.
        /// </summary>
        public static bool SaveElementOrientation(Element element, string parameterName)
        {
            return CalculateElementOrientation(element, new CalculateOrientationConfig(), parameterName);
        }

        /// <summary>
        /// Writes the orientation as the configuration asks.
        /// </summary>
        public static bool CalculateElementOrientation(Element element, CalculateOrientationConfig config, string parameterName)
        {
            Parameter parameter = ParameterUtils.GetParameter(element, parameterName);
            double? azimuth = GetAzimuth(element);
            if (parameter == null || parameter.IsReadOnly || parameter.StorageType != StorageType.String || azimuth == null)
            {
                return false;
            }

            string text = GetOrientation(azimuth.Value, config.CompassType).ToString();
            if (config.WriteAngle)
            {
                int digits = (int)config.RoundingDigits;
                double angle = Math.Round(azimuth.Value, digits);
                text += " " + (angle >= 360 ? 0 : angle).ToString("F" + digits, CultureInfo.CurrentCulture) + "°";
            }
            return parameter.Set(text);
        }

        // Degrees clockwise from true north, in [0, 360); null when the element faces no way in plan.
        private static double? GetAzimuth(Element element)
        {
            XYZ facing = element is FamilyInstance ? (element as FamilyInstance).FacingOrientation : (element as Wall)?.Orientation;
            if (facing == null)
            {
                return null;
            }

            XYZ north = CalculateCoordinates.GetSharedCoordinatesTransform(element.Document).OfVector(facing);
            if (new XYZ(north.X, north.Y, 0).IsZeroLength())
            {
                return null;
            }
            double degrees = Math.Atan2(north.X, north.Y) * 180 / Math.PI;
            return degrees < 0 ? degrees + 360 : degrees;
        }

        // The nearest of the 16 points, or of the 8 (N, NE, E, ...).
        private static Orientation GetOrientation(double azimuth, CompassType compassType)
        {
            if (compassType == CompassType.c8Point)
            {
                return (Orientation)((int)Math.Round(azimuth / 45) % 8 * 2 + 1);
            }
            return (Orientation)((int)Math.Round(azimuth / 22.5) % 16 + 1);
        }
    }
}
