using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using GalleTor.ElementUtils;
using GalleTor.Geometry;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    /// <summary>
    /// Marks where framing lies on the project's grids, as Revit marks columns: a point's mark names the grid
    /// nearest to it and the nearest grid that crosses that one, "A-1" (the grid running more along X first).
    /// A beam's start and end marks are those of its ends; its location mark joins them, "A/1-2" when both lie
    /// on one grid, else "A-1/B-2". An element placed by a point has that point's mark for all three.
    /// </summary>
    public class StructuralFramingGrids
    {
        public enum LocationMarkType
        {
            StartLocationMark,
            LocationMark,
            EndLocationMark
        }

        private readonly Document _document;

        public StructuralFramingGrids(UIApplication uiApp)
        {
            _document = uiApp.ActiveUIDocument.Document;
        }

        /// <summary>
        /// Writes the marks into the elements' text parameter; the elements written are returned. Elements of
        /// other documents, without a location or without a writable text parameter of that name are passed over,
        /// and nothing is written in a project without grids.
        /// </summary>
        public List<Element> SetLocationMarks(List<Element> elements, string parameterName, LocationMarkType locationMarkType, bool showProgress)
        {
            List<Element> marked = new List<Element>();
            List<Grid> grids = new FilteredElementCollector(_document).OfClass(typeof(Grid)).Cast<Grid>()
                .Where(g => CurveUtils.GetGridCurve(g) != null).ToList();
            if (grids.Count == 0)
            {
                return marked;
            }

            if (showProgress)
            {
                ProgressUtilities.ShowProgressWithInit(GetLocationMarkName(locationMarkType), elements.Count, true);
            }
            foreach (Element element in elements)
            {
                if (showProgress)
                {
                    ProgressUtilities.IncrementProgressCounter();
                }
                Parameter parameter = ParameterUtils.GetParameter(element, parameterName);
                if (element.Document != _document || parameter == null || parameter.IsReadOnly || parameter.StorageType != StorageType.String)
                {
                    continue;
                }

                string mark = GetLocationMark(element, locationMarkType, grids);
                if (mark != null && parameter.Set(mark))
                {
                    marked.Add(element);
                }
            }
            if (showProgress)
            {
                ProgressUtilities.Hide();
            }
            return marked;
        }

        private static string GetLocationMarkName(LocationMarkType locationMarkType)
        {
            switch (locationMarkType)
            {
                case LocationMarkType.StartLocationMark:
                    return FramingLocationGlobalConstants.FramingStartLocationMark;
                case LocationMarkType.EndLocationMark:
                    return FramingLocationGlobalConstants.FramingEndLocationMark;
                default:
                    return FramingLocationGlobalConstants.FramingLocationMark;
            }
        }

        private static string GetLocationMark(Element element, LocationMarkType locationMarkType, List<Grid> grids)
        {
            Curve curve = LocationUtils.GetLocationCurveCurve(element);
            if (curve == null)
            {
                XYZ point = LocationUtils.GetLocationPointPoint(element);
                return point == null ? null : string.Join("-", GetGridNames(point, grids));
            }

            List<string> start = GetGridNames(curve.GetEndPoint(0), grids), end = GetGridNames(curve.GetEndPoint(1), grids);
            switch (locationMarkType)
            {
                case LocationMarkType.StartLocationMark:
                    return string.Join("-", start);
                case LocationMarkType.EndLocationMark:
                    return string.Join("-", end);
            }

            string common = start.FirstOrDefault(end.Contains);
            if (common != null && start.Count == 2 && end.Count == 2)
            {
                return common + "/" + start.First(n => n != common) + "-" + end.First(n => n != common);
            }
            return string.Join("-", start) + "/" + string.Join("-", end);
        }

        // The grid nearest to the point in plan and the nearest one crossing it, the one running more along X first.
        private static List<string> GetGridNames(XYZ point, List<Grid> grids)
        {
            List<Grid> byDistance = grids.OrderBy(g => GetPlanDistance(CurveUtils.GetGridCurve(g), point)).ToList();
            Grid first = byDistance[0];
            Grid second = byDistance.Skip(1).FirstOrDefault(g => !CurveUtils.AreParallel(CurveUtils.GetGridCurve(first), CurveUtils.GetGridCurve(g)));
            if (second == null)
            {
                return new List<string> { first.Name };
            }
            return new[] { first, second }.OrderByDescending(g => Math.Abs(VectorUtils.GetVectorOfCurve(CurveUtils.GetGridCurve(g)).X))
                .Select(g => g.Name).ToList();
        }

        private static double GetPlanDistance(Curve curve, XYZ point)
        {
            XYZ start = curve.GetEndPoint(0);
            XYZ flat = new XYZ(point.X, point.Y, start.Z);
            Line line = curve as Line;
            if (line != null)
            {
                return Line.CreateUnbound(start, line.Direction).Distance(flat);
            }
            return curve.Distance(flat);
        }
    }
}
