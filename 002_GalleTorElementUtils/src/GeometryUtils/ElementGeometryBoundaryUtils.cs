/*
 * Finds extreme points of Revit element geometry along given directions, and the boundary curves
 * an element depends on. Most methods collect edge endpoints from GetEdgesAsCurves and sort them
 * with direction comparers built from the given vectors. The point ranked first by each comparer
 * is the result, and negated vectors pick the opposite end. Methods that build comparers from
 * edges or vectors catch every exception and return null, or an empty list for the curve search.
 * The boundary search deletes the element inside a sub-transaction and rolls it back, so the
 * caller must already have a transaction open.
 */
using GalleTor.Geometry;
using GalleTor.Geometry.Comparers;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementUtils.GeometryUtils
{
    public static class ElementGeometryBoundaryUtils
    {
        /// <summary>
        ///     Get furthest point of element
        /// </summary>
        /// <param name="element"></param>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static XYZ GetMostDistantPointOfElement(Element element, XYZ vector)
        {
            XYZ maxPoint = null;
            try
            {
                var edgesAsCurves = element.GetEdgesAsCurves();
                var curveByDirectionComparer = new CurveByDirectionComparer(vector);
                edgesAsCurves.Sort(curveByDirectionComparer);
                var points = new List<XYZ>
                {
                    edgesAsCurves.First().GetEndPoint(0),
                    edgesAsCurves.First().GetEndPoint(1),
                    edgesAsCurves.Last().GetEndPoint(0),
                    edgesAsCurves.Last().GetEndPoint(1)
                };
                var byDirectionComparer = new XYZ_ByDirectionComparer(vector);
                points.Sort(byDirectionComparer);
                maxPoint = points.First();
            }
            catch
            {
            }

            return maxPoint;
        }

        /// <summary>
        /// Gets the edges and passes them to GetMostDistantPointsOfCurves, which sets both out
        /// points. Both points stay null on any exception.
        /// </summary>
        public static void GetMostDistantPointsOfElement(Element element, XYZ vector, out XYZ firstPoint,
            out XYZ lastPoint)
        {
            firstPoint = null;
            lastPoint = null;
            try
            {
                var edgesAsCurves = element.GetEdgesAsCurves();
                GetMostDistantPointsOfCurves(element.Document, edgesAsCurves, vector, ref firstPoint, ref lastPoint);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sorts the caller's edgeCurves list in place. It takes the four endpoints of the first
        /// and last curves, then ranks them once by vector and once by its negation. For example,
        /// with vector (1,0,0) the negated comparer is built from (-1,0,0), and lastPoint is the
        /// point that ranks first from that opposite end.
        /// </summary>
        public static void GetMostDistantPointsOfCurves(Document doc, List<Curve> edgeCurves, XYZ vector,
            ref XYZ firstPoint,
            ref XYZ lastPoint)
        {
            firstPoint = null;
            lastPoint = null;
            try
            {
                var curveByDirectionComparer = new CurveByDirectionComparer(vector);
                edgeCurves.Sort(curveByDirectionComparer);
                var points = new List<XYZ>
                {
                    edgeCurves.First().GetEndPoint(0),
                    edgeCurves.First().GetEndPoint(1),
                    edgeCurves.Last().GetEndPoint(0),
                    edgeCurves.Last().GetEndPoint(1)
                };
                var byDirectionComparer = new XYZ_ByDirectionComparer(vector);
                points.Sort(byDirectionComparer);

                firstPoint = points.First();
                // The points are sorted again with a fresh comparer, so their order from the first
                // sort does not affect lastPoint.
                byDirectionComparer = new XYZ_ByDirectionComparer(vector.Negate());
                points.Sort(byDirectionComparer);
                lastPoint = points.First();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike the single-vector overload, this one ranks every endpoint of every edge, and the
        /// three vectors decide the order together. Only mainVector is negated for lastPoint; the
        /// secondary and third vectors keep their sign in both sorts.
        /// </summary>
        public static void GetMostDistantPointsOfElement(Element element, XYZ mainVector, XYZ secondaryVector,
            XYZ thirdVector, out XYZ firstPoint,
            out XYZ lastPoint)
        {
            firstPoint = null;
            lastPoint = null;
            try
            {
                var edgesAsCurves = element.GetEdgesAsCurves();
                var byDirectionComparer = new XYZ_ByTripleDirectionComparer(mainVector, secondaryVector, thirdVector);
                var points = new List<XYZ>();
                // Shared endpoints of adjacent edges are added more than once. Duplicates do not
                // change which point sorts first.
                edgesAsCurves.ForEach(x =>
                {
                    points.Add(x.GetEndPoint(0));
                    points.Add(x.GetEndPoint(1));
                });
                points.Sort(byDirectionComparer);
                firstPoint = points.First();


                byDirectionComparer = new XYZ_ByTripleDirectionComparer(mainVector.Negate(), secondaryVector, thirdVector);
                points.Sort(byDirectionComparer);
                lastPoint = points.First();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each corner is the first point under one sign combination of leftVector and topVector.
        /// The four combinations are (+,+) for bottomLeft, (-,+) for bottomRight, (+,-) for topLeft
        /// and (-,-) for topRight. frontVector is never negated.
        /// </summary>
        public static void GetMostDistantPointsOfElement(Element element, XYZ leftVector,
            XYZ frontVector, XYZ topVector, out XYZ bottomLeft, out XYZ bottomRight, out XYZ topLeft,
            out XYZ topRight)
        {
            bottomLeft = null;
            bottomRight = null;
            topLeft = null;
            topRight = null;
            try
            {
                var edgesAsCurves = element.GetEdgesAsCurves();
                var byDirectionComparer = new XYZ_ByTripleDirectionComparer(leftVector, frontVector, topVector);
                var points = new List<XYZ>();
                edgesAsCurves.ForEach(x =>
                {
                    points.Add(x.GetEndPoint(0));
                    points.Add(x.GetEndPoint(1));
                });
                points.Sort(byDirectionComparer);
                bottomLeft = points.First();


                byDirectionComparer = new XYZ_ByTripleDirectionComparer(leftVector.Negate(), frontVector, topVector);
                points.Sort(byDirectionComparer);
                bottomRight = points.First();
                byDirectionComparer = new XYZ_ByTripleDirectionComparer(leftVector, frontVector, topVector.Negate());
                points.Sort(byDirectionComparer);
                topLeft = points.First();
                byDirectionComparer = new XYZ_ByTripleDirectionComparer(leftVector.Negate(), frontVector, topVector.Negate());
                points.Sort(byDirectionComparer);
                topRight = points.First();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Deleting an element returns the ids of the element and of everything deleted with it.
        /// Rolling back restores them, so those ids can still be resolved afterwards.
        /// </summary>
        public static List<Curve> GetBoundaryCurvesByDeletingElement(Element elem)
        {
            var boundaryCurves = new List<Curve>();
            try
            {
                ICollection<ElementId> elementIds = null;
                // The SubTransaction needs an enclosing open Transaction on the document. Without
                // one, Start throws, and the outer catch returns an empty list.
                using (var t = new SubTransaction(elem.Document))
                {
                    t.Start();
                    // The ids are read before RollBack. After the rollback the document is
                    // unchanged, but the list still names the dependent elements.
                    elementIds = elem.Document.DeleteElement(elem.Id);
                    t.RollBack();
                }


                if (elementIds != null && elementIds.Count > 0)
                {
                    foreach (var elementId in elementIds)
                        try
                        {
                            var e = CollectorUtils.GetElement(elem.Document, elementId);
                            if (e != null && e is ModelLine)
                            {
                                var curve = (e as ModelLine).GeometryCurve;
                                boundaryCurves.Add(curve);
                            }
                        }
                        catch
                        {
                        }

                    if (!boundaryCurves.IsNullOrEmptyIList())
                    {
                        // Drops each curve for which GetConnectedCurvesOnEndsOfCurve returns null
                        // or an empty list against the collected curves. Only ModelLine curves
                        // that pass this check are returned.
                        boundaryCurves.RemoveAll(x =>
                            boundaryCurves.GetConnectedCurvesOnEndsOfCurve(x).IsNullOrEmptyIList());
                    }
                }
            }
            catch
            {
            }

            return boundaryCurves;
        }


        /// <summary>
        /// Casts to Element and delegates. This wrapper's catch also absorbs exceptions from the
        /// Element overload, which has no try block of its own.
        /// </summary>
        public static XYZ GetFirstPointByDirection(List<FamilyInstance> elements, XYZ dir)
        {
            try
            {
                return GetFirstPointByDirection(elements.Cast<Element>().ToList(), dir);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Pools the curve points of every element's edges and removes duplicates with
        /// GetDistinctPoints. It returns the point the direction comparer ranks first, or null when
        /// the list is null or empty or no points are found.
        /// </summary>
        public static XYZ GetFirstPointByDirection(List<Element> elements, XYZ dir)
        {
            if (!elements.IsNullOrEmptyIList())
            {
                var points = new List<XYZ>();
                foreach (var element in elements)
                {
                    var curves = element.GetEdgesAsCurves();
                    if (!curves.IsNullOrEmptyIList())
                    {
                        var list = curves.GetPointsOfCurves();
                        if (!list.IsNullOrEmptyIList()) points.AddRange(list);
                    }
                }

                if (!points.IsNullOrEmptyIList())
                {
                    points = points.GetDistinctPoints();
                    var byDirectionComparer = new XYZ_ByDirectionComparer(dir);
                    points.Sort(byDirectionComparer);
                    return points.First();
                }
            }

            return null;
        }
    }
}
