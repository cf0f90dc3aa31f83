using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using System;
using System.Linq;

namespace GalleTor.Geometry
{
    public class LineUtils
    {
        /// <summary>
        /// With pointsOfCurve a bound line from p1 to p2; else an unbound line through p1 along
        /// the direction p2.
        /// </summary>
        public static Line NewLine(XYZ p1, XYZ p2, bool pointsOfCurve)
        {
            return pointsOfCurve ? NewLineBound(p1, p2) : NewLineUnbound(p1, p2);
        }

        /// <summary>
        /// Null when the points are too close for a line.
        /// </summary>
        /// <summary>
        /// The lines of the element's geometry, each with the transform of the instance it stands in (null for
        /// lines in model space). fabricationTransform is the transform of a fabrication part, null otherwise.
        /// </summary>
        public static System.Collections.Generic.List<Tuple<Line, Transform>> GetLinesAntTransformsAll(Element element, out Transform fabricationTransform, bool includeNonVisibleObjects)
        {
            fabricationTransform = null;
            var result = new System.Collections.Generic.List<Tuple<Line, Transform>>();
            var options = new Options { ComputeReferences = true, IncludeNonVisibleObjects = includeNonVisibleObjects };
            foreach (GeometryObject geometryObject in element.get_Geometry(options) ?? Enumerable.Empty<GeometryObject>())
            {
                if (geometryObject is Line line)
                    result.Add(Tuple.Create(line, (Transform)null));
                else if (geometryObject is GeometryInstance instance)
                    foreach (Line symbolLine in instance.GetSymbolGeometry().OfType<Line>())
                        result.Add(Tuple.Create(symbolLine, instance.Transform));
            }
            return result;
        }

        public static Line NewLineBound(XYZ p1, XYZ p2)
        {
            try
            {
                return Line.CreateBound(p1, p2);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" NewLineBound(XYZ p1, XYZ p2) ", e);
            }
            return null;
        }

        public static Line NewLineUnbound(XYZ origin, XYZ direction)
        {
            try
            {
                return Line.CreateUnbound(origin, direction);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" NewLineUnbound(XYZ origin, XYZ direction) ", e);
            }
            return null;
        }

        public static XYZ GetEndPoint(Curve curve, int index)
        {
            return CurveUtils.GetEndPoint(curve, index);
        }

        public static void LengthenLine(ref XYZ pStart, ref XYZ pEnd, double lengthenStart, double lengthenEnd)
        {
            CurveUtils.LengthenLine(ref pStart, ref pEnd, lengthenStart, lengthenEnd);
        }

        public static Line LengthenLine(Line inputLine, double lengthenStart, double lengthenEnd)
        {
            return CurveUtils.LengthenLine(inputLine, lengthenStart, lengthenEnd);
        }

        public static Line MakeLineUnbound(Line line)
        {
            return NewLineUnbound(line.Origin, line.Direction);
        }

        public static Line ReverseLine(Line line)
        {
            return NewLineBound(GetEndPoint(line, 1), GetEndPoint(line, 0));
        }

        /// <summary>
        /// The line itself when it already runs along direction, else reversed.
        /// </summary>
        public static Line MakeLineGoDirection(Line line, XYZ direction)
        {
            if (line == null || direction == null || line.Direction.DotProduct(direction) >= 0)
                return line;
            return ReverseLine(line);
        }

        /// <summary>
        /// The point where the two lines, taken as unbound, meet; null for parallel lines.
        /// </summary>
        public static XYZ GetCommonPoint(Line line1, Line line2)
        {
            return IntersectionUtils.GetCurvesIntersectionPoint(MakeLineUnbound(line1), MakeLineUnbound(line2));
        }

        /// <summary>
        /// Revit cannot make lines shorter than its short-curve tolerance.
        /// </summary>
        public static bool IsLineLengthValid(Autodesk.Revit.ApplicationServices.Application application, double length)
        {
            return length > application.ShortCurveTolerance;
        }

        /// <summary>
        /// The line laid flat at the height of its start point.
        /// </summary>
        public static Line GetHorizontalLineFromStartPoint(Line line)
        {
            XYZ start = GetEndPoint(line, 0);
            XYZ end = GetEndPoint(line, 1);
            return NewLineBound(start, new XYZ(end.X, end.Y, start.Z));
        }

        /// <summary>
        /// Same start and same end, within Revit's point tolerance.
        /// </summary>
        public static bool AreLinesEqual(Line line1, Line line2)
        {
            return line1 != null && line2 != null && CurveUtils.IsCurvesEqual(line1, line2);
        }

        /// <summary>
        /// The bound line moved by the vector.
        /// </summary>
        public static Line MoveLine(Line line, XYZ vector)
        {
            return NewLineBound(GetEndPoint(line, 0) + vector, GetEndPoint(line, 1) + vector);
        }
    }
}
