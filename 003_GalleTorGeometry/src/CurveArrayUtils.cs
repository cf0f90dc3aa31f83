/*
 * Static helpers for Revit curve collections: they chain loose lines into ordered contours, split
 * arcs into straight chords, merge collinear or connected curves, build CurveLoops, pick loops by
 * area or edge length, and take Z extremes and inside/outside tests over profiles. Most methods
 * take a list or CurveArray and return a new collection. The chaining helpers share one pattern:
 * arcs are first tessellated into bound lines by GetLinesTessellated, then grouped into continuous
 * runs by ProceedLinesData. Endpoints are matched with fixed tolerances of 0.001 or 0.01 rather
 * than exact equality. Many methods catch every exception and return null, an empty collection or
 * their input unchanged, so callers must handle those results.
 */
using GalleTor.DebugUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.IFC;
using GalleTor.Utilities;
using GalleTor.Geometry.Comparers;

namespace GalleTor.Geometry
{
    public class CurveArrayUtils
    {

        /// <summary>
        /// Orders lines into one open chain running from a free end. The first pass finds a line
        /// with an endpoint that no other line touches and turns it so that free end is its start.
        /// The while loop then adds each touching line in turn. Returns null if no free end exists
        /// (a closed loop), if the lines split into separate chains, or on any exception. Example:
        /// A (1,0,0)-(0,0,0) and B (1,0,0)-(2,0,0): A's end (0,0,0) is free, so A becomes
        /// (0,0,0)-(1,0,0); the chain end (1,0,0) meets B's start, so B is kept as is and the
        /// result is [A reversed, B].
        /// </summary>
        public static List<Line> GetContinuosContourLines(Application app, List<Line> lineList)
        {
            try
            {
                // Keys are the input indices, so the chain can mark lines as used by index even
                // when two lines are geometrically identical.
                var linesDict1 = new Dictionary<int, Line>();
                for (int i = 0; i < lineList.Count; i++)
                {
                    linesDict1.Add(i, lineList[i]);
                }

                if (linesDict1 == null)
                {
                    return null;
                }

                Dictionary<int, Line> processedLinesDict = new Dictionary<int, Line>();
                int processedIndex = -1;

                // Stops at the first line that has a free endpoint; later lines are not examined
                // once one is found.
                foreach (var kvp in linesDict1)
                {
                    bool foundAtStart = false;
                    bool foundAtEnd = false;

                    var line = kvp.Value;
                    var pointAtStart = LineUtils.GetEndPoint(line, 0);
                    var pointAtEnd = LineUtils.GetEndPoint(line, 1);

                    foreach (var kvp1 in linesDict1)
                    {
                        if (kvp.Key != kvp1.Key)
                        {
                            var lineCompare = kvp1.Value;

                            var pointAtStartCompare = LineUtils.GetEndPoint(lineCompare, 0);
                            var pointAtEndCompare = LineUtils.GetEndPoint(lineCompare, 1);

                            var dist0 = pointAtStartCompare.DistanceTo(pointAtStart);
                            var dist1 = pointAtEndCompare.DistanceTo(pointAtStart);

                            // An endpoint counts as touched when either endpoint of another line
                            // lies within 0.001 of it; written as !(d > 0.001), which also treats
                            // a NaN distance as touching.
                            if (!(dist0 > 0.001) || !(dist1 > 0.001))
                            {
                                foundAtStart = true;
                            }

                            var dist2 = pointAtStartCompare.DistanceTo(pointAtEnd);
                            var dist3 = pointAtEndCompare.DistanceTo(pointAtEnd);

                            if (!(dist2 > 0.001) || !(dist3 > 0.001))
                            {
                                foundAtEnd = true;
                            }
                        }
                    }

                    // A free start keeps the line's direction, so the chain begins at that start.
                    if (!foundAtStart)
                    {
                        processedIndex = kvp.Key;

                        var lineOriented = LineUtils.NewLine(pointAtStart, pointAtEnd, true);

                        processedLinesDict.Add(processedIndex, lineOriented);

                        break;
                    }

                    // Only the end is free, so the line is rebuilt end-to-start and the free end
                    // becomes the chain's start.
                    if (!foundAtEnd)
                    {
                        processedIndex = kvp.Key;

                        var lineReversed = LineUtils.NewLine(pointAtEnd, pointAtStart, true);

                        processedLinesDict.Add(processedIndex, lineReversed);

                        break;
                    }
                }

                // Follows the chain from that free end, each next line turned to run onward.
                while (processedIndex >= 0 && processedLinesDict.Count < linesDict1.Count)
                {
                    // Endpoint 1 of the last added line is always the open end of the chain,
                    // because every added line is oriented to run away from the chain.
                    var chainEnd = LineUtils.GetEndPoint(processedLinesDict[processedIndex], 1);
                    var next = linesDict1.FirstOrDefault(l => !processedLinesDict.ContainsKey(l.Key)
                        && Math.Min(LineUtils.GetEndPoint(l.Value, 0).DistanceTo(chainEnd), LineUtils.GetEndPoint(l.Value, 1).DistanceTo(chainEnd)) <= 0.001);
                    if (next.Value == null)
                    {
                        break;
                    }
                    processedIndex = next.Key;
                    // If the matched line touches by its start it is added unchanged; otherwise it
                    // touches by its end and is reversed before being added.
                    bool runsOnward = LineUtils.GetEndPoint(next.Value, 0).DistanceTo(chainEnd) <= 0.001;
                    processedLinesDict.Add(processedIndex, runsOnward ? next.Value : LineUtils.ReverseLine(next.Value));
                }
                lineList = processedLinesDict.Values.ToList();

                if (lineList == null)
                {
                    return null;
                }

                // A count mismatch means the walk stopped at a gap or branch before using every
                // line, or never started because no free end was found. An empty input gives two
                // zero counts and returns an empty list.
                if (linesDict1.Count != lineList.Count)
                {
                    return null;
                }

                return lineList;
            }
            catch (Exception)
            {
                        
            }
            return null;
        }


        /// <summary>
        /// Single-list form: wraps the list, calls the nested-list overload and unwraps its only
        /// result.
        /// </summary>
        public static List<Curve> MoveCurvesTessellated(Application app, List<Curve> curveList, XYZ vector, double distance)
        {
            List<List<Curve>> testList = new List<List<Curve>>();

            testList.Add(curveList);

            var resultList = MoveCurvesTessellated(app, testList, vector, distance);

            return resultList[0];
        }
        /// <summary>
        /// Shifts every curve by vector * distance and returns it as straight chords, one list per
        /// input list. Arcs and other curves become several bound lines, one per pair of
        /// consecutive tessellation points, so the output has more, shorter members than the input.
        /// The offset length is distance times the length of vector, because vector is not
        /// normalized. Example: vector (0,0,1) with distance 3 moves point (1,2,0) to (1,2,3).
        /// </summary>
        public static List<List<Curve>> MoveCurvesTessellated(Application app, List<List<Curve>> curveList, XYZ vector, double distance)
        {
            List<List<Curve>> result = new List<List<Curve>>();

            foreach (List<Curve> curveItems in curveList)
            {
                List<Curve> resultItems = new List<Curve>();
                foreach (Curve curve in curveItems)
                {
                    // For a Line, Tessellate yields its two endpoints, so it stays one segment.
                    var pointList = curve.Tessellate();

                    for (int i = 0; i < pointList.Count - 1; i++)
                    {
                        var sp0 = pointList[i] + vector * distance;
                        var sp1 = pointList[i + 1] + vector * distance;

                        var ll = LineUtils.NewLineBound(sp0, sp1);
                        resultItems.Add(ll);
                    }
                }
                result.Add(resultItems);
            }
            return result;
        }

        /// <summary>
        /// Builds a CurveLoop from each inner list and returns, as a one-element list, the loop
        /// with the largest area. A strict comparison keeps the first loop on ties. Returns null
        /// when curveList is empty. CurveLoop.Append needs each curve to start where the previous
        /// one ends, so an unordered list throws, and nothing here catches it.
        /// </summary>
        public static List<CurveLoop> GetCurveLoopListMax(List<List<Curve>> curveList)
        {
            double maxVolume = double.MinValue;
            List<CurveLoop> result = null;
            foreach (List<Curve> curveItem in curveList)
            {
                CurveLoop curveLoop = new CurveLoop();
                foreach (Curve curve in curveItem)
                {
                    curveLoop.Append(curve);
                }
                List<CurveLoop> geoList = new List<CurveLoop>();
                geoList.Add(curveLoop);
               // The value compared is the area computed by the IFC exporter utility over this
               // single loop.
               var volume =  ExporterIFCUtils.ComputeAreaOfCurveLoops(geoList);

                if(volume > maxVolume)
                {
                    result = geoList;
                    maxVolume = volume;
                }
            }
            return result;
        }

        public static List<CurveLoop> GetCurveLoopListWithReverse(Document doc, 
            List<Line> linesTesselated, 
            ref List<Line> lines)
        {
            List<CurveLoop> result = new List<CurveLoop>();

            List<Curve> curveUnbound = new List<Curve>();

            Application app = doc.Application;

            var create = app.Create;

            // Holds the end of the last emitted segment; null means the next segment starts a new
            // loop in its own direction.
            XYZ startTest = null;

            int i = 0;
            int fwd = 1;
            int count = linesTesselated.Count;

            bool afterLast = false;

            // Counts the lines handled in the current loop, starting at -1 so the first line is 0
            // and the second is 1; the backward jump is only tried when the second line fails to
            // connect.
            int j = -1;
            int k = i;
            while (k < count)
            {
                if (afterLast)
                {
                    if (k == 0)
                        break;
                }

                bool restartFromLast;
                do
                {
                    restartFromLast = false;
                    j++;

                    var line = linesTesselated[k];

                    var linePoints = line.Tessellate().ToList();

                    for (int n = 0; n < linePoints.Count - 1; n++)
                    {
                        XYZ sp0 = null;
                        XYZ sp1 = null;

                        // With no current end point, the segment is taken in its own direction and
                        // its end becomes the point to match.
                        if (startTest == null)
                        {
                            sp0 = linePoints[n].CloneXYZ();
                            sp1 = linePoints[n + 1].CloneXYZ();
                            startTest = linePoints[n + 1].CloneXYZ();
                        }
                        else
                        {
                            double dist1 = (startTest.DistanceTo(linePoints[n]));
                            double dist2 = (startTest.DistanceTo(linePoints[n + 1]));

                            // Whichever segment endpoint lies within 0.001 of the chain end
                            // becomes the new start; the other endpoint becomes the next point to
                            // match.
                            if (dist1 < 0.001)
                            {
                                sp0 = linePoints[n].CloneXYZ();
                                sp1 = linePoints[n + 1].CloneXYZ();
                                startTest = linePoints[n + 1].CloneXYZ();
                            }
                            else if (dist2 < 0.001)
                            {
                                sp0 = linePoints[n + 1].CloneXYZ();
                                sp1 = linePoints[n].CloneXYZ();
                                startTest = linePoints[n].CloneXYZ();
                            }
                            else
                            {
                                // The second line does not touch the first line's end, so the walk
                                // restarts at the last line and moves backward (fwd = -1), trying
                                // to continue from the last line instead. The segment of this line
                                // is not added. j is lowered so that the retried line counts as
                                // the second one again.
                                if (!afterLast && j == 1)
                                {
                                    afterLast = true;
                                    j--;
                                    fwd = -1;
                                    k = count - 1;
                                    restartFromLast = true;
                                    break;
                                }

                                // Any other gap closes the current loop; the segment that did not
                                // fit starts a new loop and the walk goes forward again.
                                // CurveLoop.Create throws if the collected segments are not
                                // contiguous.
                                CurveLoop curveLoop = CurveLoop.Create(curveUnbound);
                                result.Add(curveLoop);
                                afterLast = false;
                                j = 0;
                                fwd = 1;
                                startTest = null;
                                curveUnbound = new List<Curve>();

                                sp0 = linePoints[n].CloneXYZ();
                                sp1 = linePoints[n + 1].CloneXYZ();
                                startTest = linePoints[n + 1].CloneXYZ();
                            }
                        }
                        Curve curveUnbund = LineUtils.NewLineBound(sp0, sp1);
                        curveUnbound.Add(curveUnbund);
                    }
                } while (restartFromLast);

                // Moves forward or backward according to fwd; on a backward walk the loop check at
                // the top stops on reaching index 0, which was already used.
                k = k + fwd;
            }

            // Whatever segments remain form the last loop, so the result always ends with one more
            // loop than the number of gaps closed above.
            CurveLoop curveLoop0 = CurveLoop.Create(curveUnbound);
            result.Add(curveLoop0);
            return result;
        }
        /// <summary>
        /// Returns both endpoints of every curve in order, so an endpoint shared by two curves
        /// appears twice.
        /// </summary>
        public static List<XYZ> GetPointsAll(CurveArray curveArray)
        {
            List<XYZ> result = new List<XYZ>();
            foreach (Curve curve in curveArray)
            {
                result.Add(CurveUtils.GetEndPoint(curve, 0));
                result.Add(CurveUtils.GetEndPoint(curve, 1));
            }
            return result;
        }
        /// <summary>
        /// Collects the points that the GetCurvePoints extension reports for each curve, passing
        /// includeArcMidle through. A null list gives an empty result. When distinct is true, the
        /// points are reduced by PointUtils.GetDistinctPoints.
        /// </summary>
        public static List<XYZ> GetAllPoints(List<Curve> curves, bool distinct = false, bool includeArcMidle = false)
        {
            List<XYZ> result = new List<XYZ>();

            if (curves != null)
            {
                foreach (Curve curve in curves)
                {
                    result.AddRange(curve.GetCurvePoints(includeArcMidle));
                }
            }

            // The non-short-circuit & is safe here because both operands are plain booleans with
            // no side effects.
            if (distinct & !CollectionUtils.IsNullOrEmptyIList(result))
            {
                result = PointUtils.GetDistinctPoints(result);
            }

            return result;
        }

        /// <summary>
        /// Tessellates the curves into lines, groups them into continuous chains and makes a
        /// CurveLoop from each chain. No exception is caught, so a chain that CurveLoop.Create
        /// rejects makes the whole call throw.
        /// </summary>
        public static List<CurveLoop> GetCurveLoopList(List<Curve> curveList)
        {
            List<List<Curve>> lineSet = GetContinuosLines(curveList);

            List<CurveLoop> result = new List<CurveLoop>();
            foreach (List<Curve> curves in lineSet)
            {
                CurveLoop ccl = CurveLoop.Create(curves);
                result.Add(ccl);
            }
            
            return result;
        }

        /// <summary>
        /// Arcs and other curves become chords first, because ProceedLinesData works on lines only.
        /// </summary>
        private static List<List<Curve>> GetContinuosLines(List<Curve> curveList)
        {
            List<Line> tunbundLines = GetLinesTessellated(curveList);

            ProceedLinesData pld = new ProceedLinesData(tunbundLines);

            var continuousLines = pld.GetLinesContinuos();

            return continuousLines;
        }

        /// <summary>
        /// Incase of arc, it is necessary to transform arc into array of unbounded lines
        /// </summary>
        /// <param name="curveList"></param>
        /// <returns></returns>
        public static List<Line> GetLinesTessellated(List<Curve> curveList)
        {
            // Lines are cloned, so the returned lines are separate objects from the input curves;
            // every other curve is replaced by bound chords between consecutive tessellation
            // points.
            List<Line> facesLines = new List<Line>();
            foreach (Curve curve in curveList)
            {
                if (curve is Line)
                {
                    facesLines.Add(curve.Clone() as Line);
                }
                else
                {
                    var edgesUt = curve.Tessellate().ToList();
                    for (int i = 0; i < edgesUt.Count - 1; i++)
                    {
                        var faceLine = LineUtils.NewLineBound(edgesUt[i], edgesUt[i + 1]);
                        facesLines.Add(faceLine);
                    }
                }
            }
            return facesLines;
        }

        /// <summary>
        /// Merges collinear lines. It repeatedly takes the first unprocessed line, extends it to an
        /// infinite line, gathers every unprocessed line with both endpoints on it, marks them
        /// processed, and replaces them with one bound line between the two farthest points.
        /// Example: (0,0)-(1,0) and (1,0)-(3,0) become (3,0)-(0,0). Collinear lines with a gap
        /// between them, such as (0,0)-(1,0) and (5,0)-(6,0), also become a single line from 0 to
        /// 6. An empty input returns an empty list; an exception is logged and gives null.
        /// </summary>
        public static List<Line> ConsolidateLines(Application application, List<Line> lines)
        {
            try
            {
                List<Line> result = new List<Line>();

                ProceedLinesData pld = new ProceedLinesData(lines);
                while (true)
                {
                    var ls = pld.Data.Where(item => !item.Proceeded).ToList();

                    if (ls.Count == 0)
                    {
                        return result;
                    }

                    // The copy is made unbound so IsPointOnCurve tests against the infinite line
                    // rather than the segment.
                    var testLine = ls[0].Line.Clone() as Line;

                    testLine.MakeUnbound();

                    // The query is lazy and is evaluated twice, once by First and once by the
                    // foreach. It does not filter on Proceeded, so marking items during the loop
                    // does not change what either pass sees.
                    var crossing = ls
                        .Select(item => new { item, p0 = LineUtils.GetEndPoint(item.Line, 0) })
                        .Select(a => new { a, p1 = LineUtils.GetEndPoint(a.item.Line, 1) })
                        .Select(a => new { a, boundResult0 = testLine.IsPointOnCurve(a.a.p0) })
                        .Select(a => new { a, boundResult1 = testLine.IsPointOnCurve(a.a.p1) })
                        .Where(a => a.a.boundResult0 && a.boundResult1)
                        .Select(a => new { p0 = a.a.a.a.p0, p1 = a.a.a.p1, item = a.a.a.a.item });

                    List<XYZ> allPoints = new List<XYZ>();

                    // The seed line always lies on its own extension, so crossing always has at
                    // least one item and First cannot fail.
                    var firstPointInLine = crossing.First().p0;
                    
                    foreach (var itemPoints in crossing)
                    {
                        allPoints.Add(itemPoints.p0);
                        allPoints.Add(itemPoints.p1);
                        itemPoints.item.Proceeded = true;
                    }

                    // The point farthest from any point on the line is one extreme, and the point
                    // farthest from that extreme is the other, so these two span every gathered
                    // endpoint.
                    var startPt = PointUtils.GetMostDistantPoint(allPoints, firstPointInLine);
                    var endPt = PointUtils.GetMostDistantPoint(allPoints, startPt);

                    Line lineConsolidaded = LineUtils.NewLineBound(startPt, endPt);

                    result.Add(lineConsolidaded);
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return null;
        }

        /// <summary>
        /// Returns the curve whose projected point lies closest to point, and sets foundPoint to
        /// that projection. Ties keep the earlier curve. A null or empty list returns null before
        /// foundPoint is touched; an exception is logged and also returns null.
        /// </summary>
        public static Curve GetNearestCurve(List<Curve> curves, XYZ point, ref XYZ foundPoint)
        {
            try
            {
                if (curves == null)
                {
                    return null;
                }
                if (curves.Count == 0)
                {
                    return null;
                }

                double minDist = double.MaxValue;
                Curve resultCurve = null;
                foundPoint = null;
                foreach (Curve curve in curves)
                {
                    // ProjectionUtils decides the projected point, so the distance is to that
                    // point, not necessarily to the nearest endpoint.
                    XYZ lPoint = ProjectionUtils.GetPointProjected(curve, point);
                    var dist = point.DistanceTo(lPoint);
                    if (dist < minDist)
                    {
                        resultCurve = curve;
                        foundPoint = lPoint;

                        minDist = dist;
                    }
                }

                return resultCurve;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return null;
        }
        /// <summary>
        /// Builds a full circle as one CurveLoop from two half arcs in the plane spanned by BasisX
        /// and BasisY. A single arc cannot form a closed CurveLoop, so the circle is split at angle
        /// π. Returns a one-element list, or null after logging an exception.
        /// </summary>
        public static List<CurveLoop> GetCircle(Application application, XYZ point, double radius, XYZ BasisX, XYZ BasisY)
        {
            try
            {
                CurveLoop curveLoop = new CurveLoop();
                XYZ centerPoint = point;

                // The first half runs from 0 to π and the second from π to 2π, so the second
                // starts where the first ends, as Append requires.
                Arc arc1 = CurveUtils.NewArc(centerPoint, radius, 0, Math.PI, BasisX, BasisY);
                Arc arc2 = CurveUtils.NewArc(centerPoint, radius, Math.PI, 2*Math.PI, BasisX, BasisY);

                curveLoop.Append(arc1);
                curveLoop.Append(arc2);

                return new List<CurveLoop>() { curveLoop };
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetCircle(Application application, XYZ point, double radius, XYZ BasisX, XYZ BasisY)  ", ex);
            }
            return null;
        }

        /// <summary>
        /// Returns the edge loop with the largest summed ApproximateLength. For a planar face this
        /// is usually the outer boundary.
        /// </summary>
        public static EdgeArray GetLongestEdgeLoop(EdgeArrayArray edgeArrayArray)
        {
            // Starting at -1 lets even a loop of total length 0 replace the initial pick.
            double maxDist = -1;
            EdgeArray maxLine = edgeArrayArray[0];
            foreach (EdgeArray edgeArray in edgeArrayArray)
            {
                double dist = 0;
                foreach (Edge edge in edgeArray)
                {
                    dist = dist + edge.ApproximateLength;
                }
                if (dist > maxDist)
                {
                    maxDist = dist;
                    maxLine = edgeArray;
                }
            }
            return maxLine;
        }

        /// <summary>
        /// Returns every edge loop except the one with the largest summed length, in order of
        /// decreasing length. With zero or one loop the result is empty.
        /// </summary>
        public static List<EdgeArray> GetInnerEdgeLoops(EdgeArrayArray edgeArrayArray)
        {
            List<EdgeArray> edges = new List<EdgeArray>();

            List<Tuple<double, EdgeArray>> xs = new List<Tuple<double, EdgeArray>>();

            foreach (EdgeArray edgeArray in edgeArrayArray)
            {
                double dist = 0;
                foreach (Edge edge in edgeArray)
                {
                    dist = dist + edge.ApproximateLength;
                }

                xs.Add(new Tuple<double, EdgeArray>(dist, edgeArray));
            }

            if (xs.Count > 1)
            {
                // OrderByDescending is stable, so among loops of equal top length the first one in
                // input order is the one skipped. Example: lengths 40, 10, 8 return the 10 and 8
                // loops.
                edges = xs.OrderByDescending(x => x.Item1).Skip(1).Select(x => x.Item2).ToList<EdgeArray>();
            }
            return edges;
        }


        /// <summary>
        /// Same chaining as GetCurveLoopList, but returns only the first continuous chain as a list
        /// of lines, without building loops.
        /// </summary>
        public static List<Curve> GetContinuosLinesFromCurveList(List<Curve> curveList)
        {
            List<Line> tunbundLines = GetLinesTessellated(curveList);

            ProceedLinesData pld = new ProceedLinesData(tunbundLines);

            var continuousLines = pld.GetLinesContinuos();

            // If ProceedLinesData produces no chain, indexing the empty result throws.
            return continuousLines[0];
        }


        /// <summary>
        /// Returns the highest endpoint Z over the array. Points inside a curve, such as the top of
        /// an arc, are not checked; FindBiggestZ tessellates cyclic curves for that. An exception
        /// is logged and the maximum found so far is returned.
        /// </summary>
        public static double GetTopZ(CurveArray oCurveArray)
        {
            // An empty array returns this starting value of -1E+18 unchanged.
            double zMax = -1E+18;
            try
            {
                CurveArrayIterator curveArrayIterator = oCurveArray.ForwardIterator();
                while (curveArrayIterator.MoveNext())
                {
                    Curve curve = curveArrayIterator.Current as Curve;
                    if (zMax < CurveUtils.GetEndPoint(curve, 0).Z)
                    {
                        zMax = CurveUtils.GetEndPoint(curve, 0).Z;
                    }
                    if (zMax < CurveUtils.GetEndPoint(curve, 1).Z)
                    {
                        zMax = CurveUtils.GetEndPoint(curve, 1).Z;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetTopZ(Autodesk.Revit.DB.CurveArray oCurveArray)  ", ex);
            }
            return zMax;
        }
        /// <summary>
        /// Ray-casting test for whether the side to the right of line, seen from normal, lies
        /// inside profile. A short ray is cast from the line's midpoint toward that side; an odd
        /// number of crossings means inside. Example: a square from (0,0) to (10,10), line
        /// (0,0)-(10,0), normal (0,0,1). The side vector is (0,-1,0), the ray runs below the square
        /// and crosses nothing, so the count is 0 and the result is false.
        /// </summary>
        public static bool RightOfLineIsInsideOfCurveArray(Application application, Line line, XYZ normal, CurveArray profile)
        {
            XYZ direction = (LineUtils.GetEndPoint(line, 1) - LineUtils.GetEndPoint(line, 0)).Normalize();
            XYZ midllePoint = (LineUtils.GetEndPoint(line, 0) + LineUtils.GetEndPoint(line, 1)) / 2;

            // direction × normal points to the right of the line when viewed looking down normal.
            var crossProduct = direction.CrossProduct(normal);
            var crossProductNormalize = crossProduct.Normalize();
            // The ray starts 0.01 off the line so the line's own curve is not hit at the midpoint,
            // and it ends 500 units out; profile edges beyond that length are not counted.
            Line testingLine = LineUtils.NewLineBound(midllePoint + crossProductNormalize*0.01, midllePoint + crossProductNormalize * 500);

            int countOfIntersections = 0;

            foreach (Curve curve in profile)
            {
                IntersectionResultArray intResArray = null;
                SetComparisonResult result = curve.Intersect(testingLine, out intResArray);
                if (result == SetComparisonResult.Overlap)
                {
                    foreach (IntersectionResult r in intResArray)
                    {
                        XYZ point = r.XYZPoint;
                        // A hit at a curve's start is skipped, so a ray through a vertex shared by
                        // two curves is counted once, at the end of the other curve, not twice.
                        if (point.DistanceTo(CurveUtils.GetEndPoint(curve, 0)) < 0.001)
                        {
                            continue;
                        }
                        else
                        {
                            countOfIntersections++;
                        }
                    }
                }
            }

            // An odd count means the ray left the region once more than it entered, so its start
            // was inside.
            if (countOfIntersections % 2 == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds which curves in oLines attach to oLine's start and end. A curve attaches when one
        /// of its endpoints lies within 0.01 of that end and its other endpoint lies more than 0.01
        /// from oLine. This excludes oLine itself and any curve lying along it. If several curves
        /// attach at one end, the last one in the array is kept. Returns true when at least one end
        /// found a curve.
        /// </summary>
        public static bool GetConnectedLines(Curve oLine, CurveArray oLines, ref Curve oLineAtStart, ref Curve oLineAtEnd)
        {
            oLineAtStart = null;
            oLineAtEnd = null;
            foreach (Curve curve in oLines)
            {
                bool Connected_to_Start = false;
                bool Connected_to_End = false;
                // & binds tighter than |, so this reads (touch by endpoint 0 and far endpoint 1
                // off the line) or (touch by endpoint 1 and far endpoint 0 off the line).
                if ((CurveUtils.GetEndPoint(oLine, 0).DistanceTo(CurveUtils.GetEndPoint(curve, 0)) < 0.01) & (oLine.Distance(CurveUtils.GetEndPoint(curve, 1)) > 0.01) |
                (CurveUtils.GetEndPoint(oLine, 0).DistanceTo(CurveUtils.GetEndPoint(curve, 1)) < 0.01) & (oLine.Distance(CurveUtils.GetEndPoint(curve, 0)) > 0.01))
                {
                    Connected_to_Start = true;
                }
                if ((CurveUtils.GetEndPoint(oLine, 1).DistanceTo(CurveUtils.GetEndPoint(curve, 0)) < 0.01) & (oLine.Distance(CurveUtils.GetEndPoint(curve, 1)) > 0.01) |
                 (CurveUtils.GetEndPoint(oLine, 1).DistanceTo(CurveUtils.GetEndPoint(curve, 1)) < 0.01) & (oLine.Distance(CurveUtils.GetEndPoint(curve, 0)) > 0.01))
                {
                    Connected_to_End = true;
                }
                if (Connected_to_Start)
                {
                    oLineAtStart = curve;
                }
                if (Connected_to_End)
                {
                    oLineAtEnd = curve;
                }
            }
            // Each out parameter was reset to null at entry, so a non-null value here always comes
            // from the loop above.
            if (oLineAtStart != null | oLineAtEnd != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Builds a CurveLoop from the array and asks whether it is rectangular in its own plane.
        /// Any exception, such as unordered curves that Append rejects or a loop with no plane,
        /// gives false.
        /// </summary>
        public static bool IsRectangular(CurveArray curveArray)
        {
            CurveLoop curveLoop;

            try
            {
                curveLoop = new CurveLoop();

                foreach (Curve curve in curveArray)
                {
                    curveLoop.Append(curve);
                }

                // GetPlane supplies the plane, so the caller does not need to know the loop's
                // orientation.
                return curveLoop.IsRectangular(curveLoop.GetPlane());

            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Highest Z over the array. Non-cyclic curves only check their start and end, found with
        /// normalized parameters 0 and 1. Cyclic curves, such as arcs, are tessellated so a bulge
        /// above the endpoints counts. An empty array returns double.MinValue.
        /// </summary>
        public static double FindBiggestZ(CurveArray cArrWall)
        {
            double Max = double.MinValue;

            foreach (Curve curve in cArrWall)
            {
                if (!curve.IsCyclic)
                {
                    if (curve.Evaluate(0, true).Z > Max)
                    {
                        Max = curve.Evaluate(0, true).Z;
                    }

                    if (curve.Evaluate(1, true).Z > Max)
                    {
                        Max = curve.Evaluate(1, true).Z;
                    }
                }
                else
                {
                    // The tessellation points approximate the curve, so the returned maximum is
                    // close to, not exactly at, the curve's true highest point.
                    var arcTessellate = curve.Tessellate();
                    foreach (var item in arcTessellate)
                    {
                        if (item.Z > Max)
                        {
                            Max = item.Z;
                        }
                    }
                }
            }
            return Max;
        }

        /// <summary>
        /// Lowest Z, mirroring FindBiggestZ: endpoints for non-cyclic curves, tessellation points
        /// for cyclic ones. An empty array returns double.MaxValue.
        /// </summary>
        public static double FindSmallestZ(CurveArray cArrWall)
        {
            double Min = double.MaxValue;

            foreach (Curve curve in cArrWall)
            {
                if (!curve.IsCyclic)
                {
                    if (curve.Evaluate(0, true).Z < Min)
                    {
                        Min = curve.Evaluate(0, true).Z;
                    }

                    if (curve.Evaluate(1, true).Z < Min)
                    {
                        Min = curve.Evaluate(1, true).Z;
                    }
                }
                else
                {
                    var arcTessellate = curve.Tessellate();
                    foreach (var item in arcTessellate)
                    {
                        if (item.Z < Min)
                        {
                            Min = item.Z;
                        }
                    }
                }
            }
            return Min;
        }

        /// <summary>
        /// Copies the array's curves into a list in enumeration order. A null array gives an empty
        /// list, and an exception leaves whatever was copied before it.
        /// </summary>
        public static List<Curve> ToList(CurveArray ca)
        {
            List<Curve> result = new List<Curve>();

            try
            {
                if (ca != null)
                {
                    foreach (Curve curve in ca)
                    {
                        result.Add(curve);
                    }
                }
            }
            catch
            {

            }
            return result;
        }

        /// <summary>
        /// Appends the curves to a new CurveArray in list order; a null list gives an empty array.
        /// </summary>
        public static CurveArray GetCurveArray(List<Curve> curves)
        {
            CurveArray curveArray = new CurveArray();

            if (curves != null)
            {
                foreach (Curve curve in curves)
                {
                    curveArray.Append(curve);
                }
            }

            return curveArray;
        }

        /// <summary>
        /// Drops dangling curves from a loop by keeping only curves whose two endpoints each touch
        /// some other curve. The filtered list is returned only if it still has more than two
        /// curves and CheckIfLoopIsClosed accepts it; otherwise, and on fewer than three curves or
        /// any exception, the input list is returned. Example: a square plus a spur sticking out
        /// from one corner loses the spur, whose free end touches nothing.
        /// </summary>
        public static List<Curve> EliminateRedundandCurvesFromClosedLoop(List<Curve> curves)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(curves) && curves.Count > 2)
                {
                    List<Curve> result = new List<Curve>();
                    foreach (Curve curve in curves)
                    {
                        var ep0 = CurveUtils.GetEndPoint(curve, 0);
                        var ep1 = CurveUtils.GetEndPoint(curve, 1);

                        // Every curve equal to the current one is excluded, so a duplicate copy of
                        // a curve cannot count as its neighbour.
                        var curvesFloating = curves.FindAll(x => !CurveUtils.IsCurvesEqual(curve, x));

                        var curveContains0 = curvesFloating.GetCurveByEndPointEqualToPoint(ep0);
                        var curveContains1 = curvesFloating.GetCurveByEndPointEqualToPoint(ep1);

                        if (curveContains0 != null && curveContains1 != null)
                        {
                            result.Add(curve);
                        }
                    }

                    // The input is kept when filtering leaves no valid closed loop, so the method
                    // never returns a broken loop in its place.
                    if (result.Count > 2 && result.CheckIfLoopIsClosed())
                    {
                        return result;
                    }
                }
            }
            catch
            {

            }
            return curves;
        }

        /// <summary>
        /// Keeps the first of each group of curves that are equal in either direction, in original
        /// order. Arrays of size 0 or 1, and any exception, return the input array itself.
        /// </summary>
        public static CurveArray RemoveDuplicates(CurveArray curveArray)
        {
            try
            {
                if (curveArray.Size != 0 && curveArray.Size > 1)
                {
                    List<Curve> items = new List<Curve>();
                    CurveArray resultCa = new CurveArray();
                    foreach (Curve c in curveArray)
                    {
                        // Each new curve is compared with all kept ones, so the cost grows with
                        // the square of the array size.
                        if (!items.Any(x => x.IsCurvesEqualAnyDirection(c)))
                        {
                            items.Add(c);
                            resultCa.Append(c);
                        }
                    }
                    return resultCa;
                }
            }
            catch
            {

            }
            return curveArray;
        }

        /// <summary>
        /// Same as GetCurveArray, but any exception while appending is swallowed and the curves
        /// appended so far are returned.
        /// </summary>
        public static CurveArray ConvertToArray(List<Curve> curvesList)
        {
            CurveArray curveArray = new CurveArray();
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(curvesList))
                {
                    foreach (Curve curve in curvesList)
                    {
                        curveArray.Append(curve);
                    }
                }
            }
            catch
            {

            }

            return curveArray;
        }

        /// <summary>
        /// Greedily merges curves into longer ones. Each unused curve seeds a group. Other unused
        /// curves are tried against the seed: lines must be parallel within 0.01, and two arcs must
        /// not already form a closed pair. CurveUtils.ConnectCurves decides whether they join. The
        /// result has one curve per group, ordered by seed index. Lists with fewer than two curves,
        /// and any exception, return the input.
        /// </summary>
        public static List<Curve> ConnectecConnectedParallelCurves(List<Curve> curves)
        {
            List<Curve> result = new List<Curve>();
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(curves) && curves.Count > 1)
                {
                    List<int> usedIndices = new List<int>();
                    for (int i = 0; i < curves.Count; i++)
                    {
                        if (!usedIndices.Any(x => x == i))
                        {
                            usedIndices.Add(i);
                            Curve firstCurve = curves[i];
                            for (int j = 0; j < curves.Count; j++)
                            {
                                if (!usedIndices.Any(x => x == j))
                                {
                                    // Line-with-arc pairs are never tried; only line-line and
                                    // arc-arc pairs can merge.
                                    if ((firstCurve is Line && curves[j] is Line && CurveUtils.AreParallel(firstCurve, curves[j], 0.01))
                                     || (firstCurve is Arc && curves[j] is Arc && !(new List<Curve> { firstCurve, curves[j] }).CheckIfLoopIsClosed()))
                                    {
                                        Curve resultantCurve = CurveUtils.ConnectCurves(firstCurve, curves[j]);
                                        if (resultantCurve != null)
                                        {
                                            firstCurve = resultantCurve;
                                            usedIndices.Add(j);
                                            // Setting j to -1 restarts the scan at 0, because the
                                            // longer merged curve may now reach curves that were
                                            // skipped earlier.
                                            j = -1;
                                        }
                                    }
                                }
                            }
                            result.Add(firstCurve);
                        }
                    }
                    return result;
                }
                else
                {
                    return curves;
                }

            }
            catch
            {
                return curves;
            }
        }

        /// <summary>
        /// Orders curves by the angle of their midpoint around the centroid of all their points,
        /// measured in the plane with the given normal from the midpoint's direction to
        /// rotationVector. A curve whose midpoint lies along rotationVector from the centroid gets
        /// angle 0 and comes first.
        /// </summary>
        public static List<Curve> OrderCurvesByCentroid(List<Curve> curves, XYZ normal, XYZ rotationVector)
        {
            try
            {
                // Points are not deduplicated, so a shared endpoint weighs twice in the mean.
                XYZ centroid = GetAllPoints(curves).GetMeanPoint();

                Dictionary<double, Curve> curveDict = new Dictionary<double, Curve>();
                foreach (Curve curve in curves)
                {
                    XYZ dirToMedium = (curve.GetMiddlePointOfCurve() - centroid).Normalize();

                    // The angle is converted to degrees only for the sort key; the order would be
                    // the same in radians.
                    double angle = dirToMedium.AngleOnPlaneTo(rotationVector, normal) * (180.0d / Math.PI);

                    // Two curves with the same angle make Add throw, and the catch then returns
                    // the input list in its original order.
                    curveDict.Add(angle, curve);
                }
                curveDict = curveDict.OrderBy(kv => kv.Key).ToDictionary(k => k.Key, k => k.Value);

                return curveDict.Values.ToList();
            }
            catch
            {

            }
            return curves;
        }


        /// <summary>
        /// Sorts the caller's list in place with CurveByDirectionComparer and returns that same
        /// list, so the argument itself is reordered. List.Sort is not stable, so curves the
        /// comparer treats as equal may change places.
        /// </summary>
        public static List<Curve> OrderCurvesByDirection(List<Curve> curves, XYZ dir)
        {
            List<Curve> result = null;

            var sortTest = new CurveByDirectionComparer(dir);

            curves.Sort(sortTest);

            result = curves;

            return result;
        }
    }
}
