using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using GalleTor.ElementUtils;
using GalleTor.Geometry;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    /// <summary>
    /// Writes the elevation of the top or bottom of elements into a length parameter.
    /// </summary>
    public class CalculateElevations
    {
        /// <summary>
        /// The code's last letter is the position, T the top and B the bottom of the element's geometry (of its
        /// location when it has none); a first letter P gives the elevation in the project's coordinates, L above the
        /// element's level, anything else (T, B alone) in the shared coordinates. Elements of other documents, without
        /// a level for L or without a writable number parameter of that name are passed over.
        /// </summary>
        public static void CalculateElevationss(string code, List<Element> elements, string parameterName, UIApplication uiApp, bool showProgress)
        {
            Document document = uiApp.ActiveUIDocument.Document;
            bool top = code.EndsWith("T");
            char system = code.Length > 1 ? code[0] : 'S';
            double sharedElevation = CalculateCoordinates.GetSharedCoordinatesTransform(document).Origin.Z;

            if (showProgress)
            {
                ProgressUtilities.ShowProgressWithInitByMlCode("menuItemCalculateElevations", elements.Count, true);
            }
            foreach (Element element in elements)
            {
                if (showProgress)
                {
                    ProgressUtilities.IncrementProgressCounter();
                }
                Parameter parameter = ParameterUtils.GetParameter(element, parameterName);
                double? elevation = GetElevation(element, top);
                if (element.Document != document || parameter == null || parameter.IsReadOnly || parameter.StorageType != StorageType.Double
                    || elevation == null)
                {
                    continue;
                }

                if (system == 'P')
                {
                    parameter.Set(elevation.Value);
                }
                else if (system == 'L')
                {
                    Level level = LevelUtils.GetLevel(element);
                    if (level != null)
                    {
                        parameter.Set(elevation.Value - level.ProjectElevation);
                    }
                }
                else
                {
                    parameter.Set(elevation.Value + sharedElevation);
                }
            }
            if (showProgress)
            {
                ProgressUtilities.Hide();
            }
        }

        // The height of the top or bottom of the element's geometry, else of its location, in the project's
        // coordinates.
        private static double? GetElevation(Element element, bool top)
        {
            BoundingBoxXYZ box = element.get_Geometry(new Options())?.GetBoundingBox();
            if (box != null)
            {
                return top ? box.Max.Z : box.Min.Z;
            }

            XYZ point = LocationUtils.GetLocationPointPoint(element);
            if (point != null)
            {
                return point.Z;
            }

            Curve curve = LocationUtils.GetLocationCurveCurve(element);
            if (curve != null)
            {
                double z0 = curve.GetEndPoint(0).Z, z1 = curve.GetEndPoint(1).Z;
                return top ? System.Math.Max(z0, z1) : System.Math.Min(z0, z1);
            }
            return null;
        }
    }
}
