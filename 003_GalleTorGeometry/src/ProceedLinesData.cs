/*
 * Wraps each Revit line in an item with a Proceeded flag, then removes near-zero-length lines by
 * extending or trimming their two touching neighbours to meet. It can then chain the remaining
 * lines into groups whose ends touch. Cleanup runs in the constructor, so Data is already trimmed
 * before GetLinesContinuos is called. Both passes use Proceeded as a visited marker, and cleanup
 * resets every flag to false so that chaining starts fresh.
 */
using Autodesk.Revit.DB;
using GalleTor.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.Geometry
{
    public class ProceedLinesData
    {
        /// <summary>
        /// Items are edited in place: cleanup replaces neighbour lines and removes short ones.
        /// </summary>
        public List<ProceedLinesDataItem> Data;
        private List<Line> _lines;
        /// <summary>
        /// Static and public, so a change affects every instance. It is the length below which the
        /// constructor tries to remove a line, and the end-to-end distance below which
        /// GetLinesContinuos keeps an item's own line instead of rebuilding it.
        /// </summary>
        public static double RevitShortCurveTolerance = 0.0025602645572916664;
        public ProceedLinesData(List<Line> lines)
        {
            _lines = lines;
            Data = new List<ProceedLinesDataItem>();
            foreach (var line in lines)
            {
                Data.Add(new ProceedLinesDataItem(line));
            }
            RemoveLinesShorteeThenRevitTolerance();
        }
        void RemoveLinesShorteeThenRevitTolerance()
        {
            List<Line> deleteShortLines = new List<Line>();
            try
            {
                // FindAll takes a snapshot, so removals at the end do not disturb this loop.
                var data = Data.FindAll(x => x.Line.Length < RevitShortCurveTolerance);
                foreach (var item in data)
                {
                    var startPoint = item.Line.GetEndPoint(0);
                    var endPoint = item.Line.GetEndPoint(1);
                    // Marked before the searches so the short line cannot match itself, since its
                    // own ends are at distance 0.
                    item.Proceeded = true;
                    // Nearest unvisited item to the short line's start, where dist is the distance
                    // to that item's nearer end. The query is lazy and runs at ToList below.
                    var intersectionStart = Data
                        .Select(x => new
                        {
                            item = x,
                            dist0 = startPoint.DistanceTo(x.Line.GetEndPoint(0)),
                            dist1 = startPoint.DistanceTo(x.Line.GetEndPoint(1))
                        })
                        .Select(a =>
                            new { a.item, a.dist0, a.dist1, dist = a.dist0 < a.dist1 ? a.dist0 : a.dist1 })
                             .Select(a => new { a.item, a.dist0, a.dist1, a.dist, nextPoint = a.dist0 < a.dist1 ? a.item.Line.GetEndPoint(1) : a.item.Line.GetEndPoint(0) })
                             .OrderBy(a => a.dist)
                             .Where(a => !a.item.Proceeded)
                             .Select(a => new { dist = a.dist, nextPoint = a.nextPoint, dist0 = a.dist0, dist1 = a.dist1, item = a.item });
                    var intersectionEnd = Data
                        .Select(x => new
                        {
                            item = x,
                            dist0 = endPoint.DistanceTo(x.Line.GetEndPoint(0)),
                            dist1 = endPoint.DistanceTo(x.Line.GetEndPoint(1))
                        })
                        .Select(a => new
                        {
                            a.item,
                            a.dist0,
                            a.dist1,
                            dist = a.dist0 < a.dist1 ? a.dist0 : a.dist1
                        })
                        .Select(a => new
                        {
                            a.item,
                            a.dist0,
                            a.dist1,
                            a.dist,
                            nextPoint = a.dist0 < a.dist1 ? a.item.Line.GetEndPoint(1) : a.item.Line.GetEndPoint(0)
                        })
                        .OrderBy(a => a.dist)
                        .Where(a => !a.item.Proceeded)
                        .Select(a => new { dist = a.dist, nextPoint = a.nextPoint, dist0 = a.dist0, dist1 = a.dist1, item = a.item });
                    var intersectionStartItem = intersectionStart.ToList().FirstOrDefault();
                    var intersectionEndItem = intersectionEnd.ToList().FirstOrDefault();
                    // Lines change only when both nearest neighbours touch the short line;
                    // otherwise it stays in Data.
                    if(intersectionStartItem != null && intersectionEndItem != null
                        && DoubleUtilities.IsDoublesEqual(intersectionStartItem.dist, 0)
                        && DoubleUtilities.IsDoublesEqual(intersectionEndItem.dist, 0))
                    {
                        // Unbound copies let the intersection fall beyond the neighbours' current
                        // ends.
                        var line1 = LineUtils.MakeLineUnbound(intersectionStartItem.item.Line);
                        var line2 = LineUtils.MakeLineUnbound(intersectionEndItem.item.Line);
                        var intersectionPoint = IntersectionUtils.GetCurvesIntersectionPoint(line1, line2);
                        if(intersectionPoint != null)
                        {
                            var line1point0 = intersectionStartItem.item.Line.GetEndPoint(0);
                            var line1point1 = intersectionStartItem.item.Line.GetEndPoint(1);
                            // Moves the neighbour's end nearer the intersection and keeps its far
                            // end. Example: neighbour (0,0)-(5,0) with intersection (5.001,0)
                            // becomes (5.001,0)-(0,0). The intersection is passed first, so the
                            // stored direction can reverse.
                            if(intersectionPoint.GetDistance(line1point0) < intersectionPoint.GetDistance(line1point1))
                            {
                                intersectionStartItem.item.Line = LineUtils.NewLineBound(intersectionPoint, line1point1);
                            }
                            else
                            {
                                intersectionStartItem.item.Line = LineUtils.NewLineBound(intersectionPoint, line1point0);
                            }


                            var line2point0 = intersectionEndItem.item.Line.GetEndPoint(0);
                            var line2point1 = intersectionEndItem.item.Line.GetEndPoint(1);
                            if (intersectionPoint.GetDistance(line2point0) < intersectionPoint.GetDistance(line2point1))
                            {
                                intersectionEndItem.item.Line = LineUtils.NewLineBound(intersectionPoint, line2point1);
                            }
                            else
                            {
                                intersectionEndItem.item.Line = LineUtils.NewLineBound(intersectionPoint, line2point0);
                            }
                            // Queued for removal only when an intersection was found and both
                            // neighbours were rebuilt.
                            deleteShortLines.Add(item.Line);
                        }

                    }
                }
                
            }
            catch
            {

            }
            // The catch above discards any exception, ending the trimming loop but keeping edits
            // already made; this block still runs.
            try
            {
                // Clears the flags, including those on skipped short lines, so GetLinesContinuos
                // sees every item as unvisited.
                Data.ForEach(x => x.Proceeded = false);
                if (deleteShortLines.Any())
                    Data.RemoveAll(x => deleteShortLines.Any(y => x.Line.IsCurvesEqualAnyDirection(y)));
            }
            catch
            {
               
            }
        }
        

        /// <summary>
        /// Requires Data to be non-empty, because Data[0] seeds the first group. Returns one list
        /// per run of touching lines, and there is always at least one.
        /// </summary>
        public List<List<Curve>> GetLinesContinuos()
        {
            List<List<Curve>> sumArrayData = new List<List<Curve>>();
            List<Curve> currentArray = new List<Curve>();
            // Cloned so the first group does not hold the item's own Line object.
            var currentSubLine = Data[0].Line.Clone() as Line;
            var endPoint = currentSubLine.GetEndPoint(1);
            currentArray.Add(currentSubLine);
            Data[0].Proceeded = true;
            // Each iteration visits one item, so the cap limits how many items can be chained.
            for (int i = 0; i < 9999; i++)
            {
                var intersectionMiddle = Data
                    .Select(item => new
                    {
                        item = item,
                        dist0 = endPoint.DistanceTo(item.Line.GetEndPoint(0)),
                        dist1 = endPoint.DistanceTo(item.Line.GetEndPoint(1))
                    })
                    .Select(a => new
                    {
                        a.item,
                        a.dist0,
                        a.dist1,
                        dist = a.dist0 < a.dist1 ? a.dist0 : a.dist1
                    })
                    .Select(a => new
                    {
                        a.item,
                        a.dist0,
                        a.dist1,
                        a.dist,
                        nextPoint = a.dist0 < a.dist1 ? a.item.Line.GetEndPoint(1) : a.item.Line.GetEndPoint(0)
                    })
                    .OrderBy(a => a.dist)
                    .Where(a => !a.item.Proceeded)
                    .Select(a => new { dist = a.dist, nextPoint = a.nextPoint, dist0 = a.dist0, dist1 = a.dist1, item = a.item });

                // Ends the walk once every item has been visited.
                if (intersectionMiddle.Count() == 0)
                {
                    break;
                }
                var data = intersectionMiddle.First();
                // A gap over 0.0001 closes the current group. This threshold is separate from
                // RevitShortCurveTolerance.
                if (data.dist > 0.0001)
                {
                    sumArrayData.Add(currentArray);
                    currentArray = new List<Curve>();
                    // The new group starts with the line in its stored direction, so the walk
                    // continues from its end 1.
                    currentSubLine = data.item.Line.Clone() as Line;
                    currentArray.Add(currentSubLine);
                    endPoint = currentSubLine.GetEndPoint(1);
                    data.item.Proceeded = true;
                }
                else
                {
                    Line newLine;
                    // Example: endPoint (10,0) and line (10,5)-(10,0) give dist1 0, so nextPoint
                    // is (10,5). Those two points are 5 apart, so the line is rebuilt as
                    // (10,0)-(10,5), starting exactly at the chain end.
                    if (endPoint.GetDistance(data.nextPoint) < RevitShortCurveTolerance)
                    {
                        // Near-zero span: the item's own line is used as stored, so endPoint
                        // becomes its end 1.
                        newLine = data.item.Line;
                    }
                    else
                    {
                        newLine = LineUtils.NewLineBound(endPoint, data.nextPoint);
                    }
                    currentArray.Add(newLine);
                    endPoint = newLine.GetEndPoint(1);
                    data.item.Proceeded = true;
                }
            }

            // The last group is never added inside the loop, so it is added here.
            sumArrayData.Add(currentArray);

            return sumArrayData;
        }
    }
}
