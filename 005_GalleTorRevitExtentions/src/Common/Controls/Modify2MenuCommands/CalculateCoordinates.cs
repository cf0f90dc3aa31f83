using System.Globalization;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using GalleTor.Geometry;
using GalleTor.Revit.UnitUtilities;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    /// <summary>
    /// Gives where an element lies as text, "X: x; Y: y; Z: z": the start, middle or end of its location (a point
    /// location is all three; an element without a location is at the middle of its box), in the project's
    /// coordinates or in the shared coordinates of the project's location.
    /// </summary>
    public class CalculateCoordinates
    {
        public enum CurveCalculationtype
        {
            SharedStartPoint,
            SharedMiddlePoint,
            SharedEndPoint,
            ProjectStartPoint,
            ProjectMiddlePoint,
            ProjectEndPoint
        }

        private readonly Document _document;
        private readonly bool _inDisplayUnits;
        private readonly Transform _sharedTransform;

        /// <summary>
        /// With inDisplayUnits the coordinates are written in the document's length units, rounded as it shows
        /// lengths; otherwise in feet.
        /// </summary>
        public CalculateCoordinates(UIApplication uiApp, bool inDisplayUnits)
        {
            _document = uiApp.ActiveUIDocument.Document;
            _inDisplayUnits = inDisplayUnits;
            _sharedTransform = GetSharedCoordinatesTransform(_document);
        }

        /// <summary>
        /// The point's text; empty when the element has neither a location nor geometry.
        /// </summary>
        public string CalculateCoordinatess(Element element, CurveCalculationtype pointType)
        {
            XYZ point = GetPoint(element, pointType);
            if (point == null)
            {
                return string.Empty;
            }

            if (pointType == CurveCalculationtype.SharedStartPoint || pointType == CurveCalculationtype.SharedMiddlePoint
                || pointType == CurveCalculationtype.SharedEndPoint)
            {
                point = _sharedTransform.OfPoint(point);
            }
            return string.Format("X: {0}; Y: {1}; Z: {2}", FormatLength(point.X), FormatLength(point.Y), FormatLength(point.Z));
        }

        /// <summary>
        /// Maps the project's coordinates to the shared ones of its active location: turned by the location's
        /// angle to true north, then moved to its east-west, north-south and elevation.
        /// </summary>
        public static Transform GetSharedCoordinatesTransform(Document document)
        {
            ProjectPosition position = document.ActiveProjectLocation.GetProjectPosition(XYZ.Zero);
            Transform rotation = Transform.CreateRotation(XYZ.BasisZ, position.Angle);
            Transform translation = Transform.CreateTranslation(new XYZ(position.EastWest, position.NorthSouth, position.Elevation));
            return translation.Multiply(rotation);
        }

        private static XYZ GetPoint(Element element, CurveCalculationtype pointType)
        {
            Curve curve = LocationUtils.GetLocationCurveCurve(element);
            if (curve != null)
            {
                switch (pointType)
                {
                    case CurveCalculationtype.SharedStartPoint:
                    case CurveCalculationtype.ProjectStartPoint:
                        return CurveUtils.GetEndPoint(curve, 0);
                    case CurveCalculationtype.SharedEndPoint:
                    case CurveCalculationtype.ProjectEndPoint:
                        return CurveUtils.GetEndPoint(curve, 1);
                    default:
                        return CurveUtils.GetMiddlePointOfCurve(curve);
                }
            }

            XYZ point = LocationUtils.GetLocationPointPoint(element);
            if (point != null)
            {
                return point;
            }

            BoundingBoxXYZ box = element.get_Geometry(new Options())?.GetBoundingBox();
            return box == null ? null : (box.Min + box.Max) / 2;
        }

        private string FormatLength(double value)
        {
            if (!_inDisplayUnits)
            {
                return value.ToString("0.####", CultureInfo.CurrentCulture);
            }

            DisplayUnitType unit = _document.GetUnits().GetFormatOptions(UnitType.UT_Length).DisplayUnits;
            int digits = MyUnit.GetDispalyUnitRounding(unit, UnitType.UT_Length, _document);
            double converted = MyUnit.ConvertFromApiWithRounding(value, unit, UnitType.UT_Length, _document);
            return converted.ToString("F" + digits, CultureInfo.CurrentCulture);
        }
    }
}
