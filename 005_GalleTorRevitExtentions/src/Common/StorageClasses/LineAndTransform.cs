/*
 * Pairs a geometry line with the transform that carries it into model coordinates; a null
 * transform means the line is already there. GetCenterLine collects such pairs from an element's
 * geometry. It keeps only lines that have a Reference, run perpendicular to searchDirection, and
 * lie at zero distance from the element's location curve.
 */
using System.Collections.Generic;
using GalleTor.Utilities;
using GalleTor.Geometry;
using GalleTor.MepUtils;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.StorageClasses
{
    public class LineAndTransform
    {
        public Line L;
        public Transform T;

        public LineAndTransform(Line l, Transform t)
        {
            L = l;
            T = t;   
           
        }

        public XYZ GetDirection()
        {
            if(T==null)
            return L.Direction;
            return T.OfVector(L.Direction);
        }

        public Curve GetLineInModelSpace(Document doc)
        {
            if (T == null)
                return L;
            // Each end point is transformed separately and a new bound line is built between them.
            return GalleTor.Geometry.LineUtils.NewLineBound(T.OfPoint(GalleTor.Geometry.CurveUtils.GetEndPoint(L, 0)), T.OfPoint(GalleTor.Geometry.CurveUtils.GetEndPoint(L, 1)));
        }


        public static List<LineAndTransform> GetCenterLine(Element element, XYZ searchDirection)
        {
            List<LineAndTransform> result = new List<LineAndTransform>();
            try
            {
     
                Transform FabricationTransform = null;

                var lines = GalleTor.Geometry.LineUtils.GetLinesAntTransformsAll(element, out FabricationTransform, true);
                if (lines != null && lines.Count > 0)
                    lines.ForEach(x => result.Add(new LineAndTransform(x.Item1, x.Item2)));

                // Both searchDirection and its negation are tested, so the sign of the search
                // vector does not matter.
                result = result.FindAll(x => x.L.Reference != null && (VectorUtils.IsVectorsPerpendicular(searchDirection, x.GetDirection()) || VectorUtils.IsVectorsPerpendicular(searchDirection.Negate(), x.GetDirection())));
              
                var lc = GalleTor.Geometry.LocationUtils.GetLocationCurveCurve(element);
                // Lines are moved into model space before their distance to the location curve is
                // measured, so only lines lying on that curve survive.
                result.RemoveAll(x => !DoubleUtilities.IsDoublesEqual(0, GalleTor.Geometry.CurveUtils.GetDistanceBetweenParallelLines(lc, x.GetLineInModelSpace(element.Document))));
            }
            catch { }
            return result;
        }
    }
}
