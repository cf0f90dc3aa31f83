using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace GalleTor.ElementUtils
{
    public static partial class BeamUtils
    {
        /// <summary>
        /// The two directions across a framing element: for a beam (a location curve) the horizontal one
        /// across its axis and the one at right angles to both; for a column (a location point) its hand and
        /// facing orientations. Left as they are for other elements.
        /// </summary>
        public static void GetSideVectors(Element beam, ref XYZ sideVectorFirst, ref XYZ sideVectorSecond)
        {
            LocationCurve locationCurve = beam.Location as LocationCurve;
            if (locationCurve != null && locationCurve.Curve is Line)
            {
                XYZ axis = ((Line)locationCurve.Curve).Direction;
                XYZ across = axis.CrossProduct(XYZ.BasisZ);
                if (across.GetLength() < 1e-9)
                    across = XYZ.BasisX;
                sideVectorFirst = across.Normalize();
                sideVectorSecond = sideVectorFirst.CrossProduct(axis).Normalize();
                return;
            }
            FamilyInstance instance = beam as FamilyInstance;
            if (instance != null && beam.Location is LocationPoint)
            {
                sideVectorFirst = instance.HandOrientation;
                sideVectorSecond = instance.FacingOrientation;
            }
        }

        /// <summary>
        /// Where the line (lengthened by 100 at each end) enters and leaves the framing element: the two hits on
        /// its planar faces farthest apart, with their faces and the element's geometry transform. Left as they
        /// are when the line meets fewer than two faces.
        /// </summary>
        public static void GetOuterIntersectionDataFromBeam(UIApplication uiApp, Element beam, Line oLine,
            ref List<XYZ> intersectionPoints, ref List<Tuple<Face, Transform>> faces)
        {
            Transform transform = GalleTor.Geometry.GeometryObjectUtils.GetTransformFromElementGeometry(uiApp.Application, beam);
            Line line = GalleTor.Geometry.LineUtils.LengthenLine(oLine, 100, 100);
            List<Tuple<Face, XYZ>> hits = new List<Tuple<Face, XYZ>>();
            foreach (Face face in GalleTor.Geometry.FaceUtils.GetFacesAll(beam))
            {
                if (!(face is PlanarFace))
                    continue;
                IntersectionResultArray results;
                if (face.Intersect(line, out results) == SetComparisonResult.Overlap && results != null)
                {
                    foreach (IntersectionResult result in results)
                        hits.Add(new Tuple<Face, XYZ>(face, result.XYZPoint));
                }
            }
            double max = -1;
            Tuple<Face, XYZ> first = null, second = null;
            for (int i = 0; i < hits.Count; i++)
            {
                for (int j = i + 1; j < hits.Count; j++)
                {
                    double distance = hits[i].Item2.DistanceTo(hits[j].Item2);
                    if (distance > max)
                    {
                        max = distance;
                        first = hits[i];
                        second = hits[j];
                    }
                }
            }
            if (first == null || max < 1e-9)
                return;
            intersectionPoints = new List<XYZ> { first.Item2, second.Item2 };
            faces = new List<Tuple<Face, Transform>> { new Tuple<Face, Transform>(first.Item1, transform), new Tuple<Face, Transform>(second.Item1, transform) };
        }

        /// <summary>The direction of the framing element's location line; null when it has none.</summary>
        public static XYZ GetBeamLocationLineVector(Element beam)
        {
            Line line = (beam.Location as LocationCurve)?.Curve as Line;
            return line?.Direction;
        }

        /// <summary>True when the line runs along the framing element's location line (parallel to it, either way).</summary>
        public static bool CheckLocationLineColinearityWithBeamLocationLine(Line line, Element beam)
        {
            XYZ direction = GetBeamLocationLineVector(beam);
            return direction != null && line != null && line.Direction.CrossProduct(direction).GetLength() < 1e-6;
        }
    }
}
