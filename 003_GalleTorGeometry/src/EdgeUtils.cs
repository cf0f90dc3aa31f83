/*
 * Compares, classifies and converts Revit edges by working on the curves returned by AsCurve and
 * on those curves' end points. IsEqual and AreConnected are the two primitives, and
 * GroupConnectedEdges combines them to build chains of touching edges. CheckIfLoopIsClosed and
 * GetPoints use fixed distances of their own, 0.0001 and 0.001. Most methods catch exceptions and
 * return what they had built so far, so a failure shows up as a shorter list or a false result
 * rather than a throw. The class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using GalleTor.Utilities;

namespace GalleTor.Geometry
{
  public class EdgeUtils
  {
    /// <summary>
    /// Two nulls count as equal and one null as unequal. Arcs must both be arcs and share their
    /// middle point, because two arcs with the same end points can still bulge to different sides.
    /// The final test accepts curves running in opposite directions.
    /// </summary>
    public static bool IsEqual(Edge e1, Edge e2)
    {
      if (e1 == null && e2 == null)
        return true;
      else if (e1 != null && e2 == null || e1 == null && e2 != null)
        return false;

      bool e1IsArc = e1.AsCurve() is Arc;
      bool e2IsArc = e2.AsCurve() is Arc;

      if (e1IsArc && !e2IsArc)
        return false;
      else if (!e1IsArc && e2IsArc)
        return false;
      if (e1IsArc && e2IsArc && !CurveUtils.GetMiddlePointOfCurve(e1.AsCurve()).IsAlmostEqualTo(CurveUtils.GetMiddlePointOfCurve(e2.AsCurve())))
        return false;

      if (!CurveUtils.IsCurvesEqualAnyDirection(e1.AsCurve(), e2.AsCurve()))
        return false;

      return true;
    }

    public static bool AreConnected(Edge e1, Edge e2)
    {
      try
      {
        if (e1 != null && e2 != null)
        {
          Curve c1 = e1.AsCurve();
          Curve c2 = e2.AsCurve();

          // Any of the four end-point pairings counts, so edges touch whether they meet
          // head-to-tail, tail-to-head, start-to-start or end-to-end.
          if (CurveUtils.GetEndPoint(c1, 1).IsAlmostEqualTo(CurveUtils.GetEndPoint(c2, 0)) ||
             CurveUtils.GetEndPoint(c1, 0).IsAlmostEqualTo(CurveUtils.GetEndPoint(c2, 1)) ||
             CurveUtils.GetEndPoint(c1, 0).IsAlmostEqualTo(CurveUtils.GetEndPoint(c2, 0)) ||
             CurveUtils.GetEndPoint(c1, 1).IsAlmostEqualTo(CurveUtils.GetEndPoint(c2, 1)))
            return true;
        }
      }
      catch { }
      // Null edges, and any exception while reading the curves, give false.
      return false;
    }

    /// <summary>
    /// Only edges whose curve is a Line are kept, and arcs and other curves are dropped. When t is
    /// given, each line is replaced by its transformed copy, and a null from that transform skips
    /// the line. A null doc or a null edges list gives an empty list.
    /// </summary>
    public static List<Line> GetEdgesAsLines(Document doc, List<Edge> edges, Transform t)
    {
      List<Line> lines = new List<Line>();
      try
      {
        if (doc != null && edges != null)
        {
          foreach (Edge e in edges)
          {
            if (e != null)
            {
              Curve c = e.AsCurve();
              if (c != null && c as Line != null)
              {
                Line l = c as Line;
                if (t != null)
                {
                  l = TransformUtils.GetLineTransformed(t, l);
                }
                if (l != null)
                {
                  lines.Add(l);
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        DebugUtils.WriteLine("  GetEdgesAsLines(Document doc, List<Edge> faceEdges, Transform t)  ", ex);
      }
      return lines;
    }

    /// <summary>
    /// Returnes edges as curves
    /// </summary>
    public static List<Curve> GetEdgesAsCurves(EdgeArray edges)
    {
      List<Curve> curves = new List<Curve>();
      try
      {
        if (edges != null)
        {
          foreach (Edge e in edges)
          {
            if (e != null)
            {
              Curve c = e.AsCurve();
              if (c != null)
              {
                curves.Add(c);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        DebugUtils.WriteLine("  GetEdgesAsLines(Document doc, List<Edge> faceEdges, Transform t)  ", ex);
      }
      return curves;
    }

    /// <summary>
    /// Works like the EdgeArray overload, but exceptions are swallowed without logging, leaving
    /// only the curves gathered before the failure.
    /// </summary>
    public static List<Curve> GetEdgesAsCurves(List<Edge> edges)
    {
      List<Curve> curves = new List<Curve>();
      try
      {
        if (edges != null)
        {
          foreach (Edge e in edges)
          {
            if (e != null)
            {
              Curve c = e.AsCurve();
              if (c != null)
              {
                curves.Add(c);
              }
            }
          }
        }
      }
      catch (Exception)
      {
      }
      return curves;
    }

    public static List<Edge> ConvertToList(EdgeArray edgeArray)
    {
      return GetEgdesFromEdgeArray(edgeArray);
    }

    public static List<Edge> GetEgdesFromEdgeArray(EdgeArray ea)
    {
      List<Edge> l_Edges = new List<Edge>();
      try
      {
        // A null array makes the foreach throw, which is caught and logged, so the result is an
        // empty list.
        foreach (Edge e in ea)
        {
          l_Edges.Add(e);
        }
      }
      catch (Exception ex)
      {
        DebugUtils.WriteLine(" GetEgdesFromEdgeArray(EdgeArray ea)  ", ex);
      }
      return l_Edges;
    }

    public static Edge FindEdgeWithEndPointInPoint(List<Edge> edges, int endPoint, XYZ point)
    {
      // endPoint selects the start (0) or the end (1) of each curve. The first edge whose chosen
      // end lies at zero distance from point, within DoubleUtilities' tolerance, is returned, or
      // null when none does.
      return edges.Where(x => DoubleUtilities.IsDoublesEqual(CurveUtils.GetEndPoint(x.AsCurve(), endPoint).DistanceTo(point), 0)).FirstOrDefault();
    }

    /// <summary>
    /// Returns true when every non-null edge has both end points within 0.0001 of an end point of
    /// some other edge. For A-B, B-C, C-A every end is matched, so the result is true. For the open
    /// chain A-B, B-C the A end is unmatched, so the result is false. An empty list is true, and
    /// one single loop is not required: two separate closed triangles also pass.
    /// </summary>
    public static bool CheckIfLoopIsClosed(List<Edge> edges)
    {
      bool result = true;

      Dictionary<int, Edge> tempEdges = new Dictionary<int, Edge>();
      for (int i = 0; i < edges.Count; i++)
      {
        tempEdges.Add(i, edges[i]);
      }

      Dictionary<int, Edge> connectedEdges = new Dictionary<int, Edge>();
      Dictionary<int, Edge> notConnectedEdges = new Dictionary<int, Edge>();
      Dictionary<int, XYZ> movedEdgeEndPoints = new Dictionary<int, XYZ>();

      foreach (KeyValuePair<int, Edge> edge1 in tempEdges)
      {
        // An edge whose curve throws here is left out of both dictionaries, so it cannot make the
        // result false.
        try
        {
          if (edge1.Value != null)
          {
            bool isPoint1Connected = false;
            bool isPoint2Connected = false;

            XYZ point1 = CurveUtils.GetEndPoint(edge1.Value.AsCurve(), 0);
            XYZ point2 = CurveUtils.GetEndPoint(edge1.Value.AsCurve(), 1);

            foreach (KeyValuePair<int, Edge> edge2 in tempEdges)
            {
              try
              {
                if (edge2.Key != edge1.Key && edge2.Value != null)
                {
                  XYZ point3 = CurveUtils.GetEndPoint(edge2.Value.AsCurve(), 0);
                  XYZ point4 = CurveUtils.GetEndPoint(edge2.Value.AsCurve(), 1);

                  if ((point1.DistanceTo(point3) < 0.0001 || point1.DistanceTo(point4) < 0.0001))
                  {
                    isPoint1Connected = true;
                  }

                  if ((point2.DistanceTo(point3) < 0.0001 || point2.DistanceTo(point4) < 0.0001))
                  {
                    isPoint2Connected = true;
                  }
                }
              }
              catch
              {
              }
            }

            // An edge counts as connected only when both of its ends matched; any loose end puts
            // it in notConnectedEdges, whose count alone decides the result below.
            if (isPoint1Connected && isPoint2Connected != false)
            {
              connectedEdges.Add(edge1.Key, edge1.Value);
            }
            else
            {
              notConnectedEdges.Add(edge1.Key, edge1.Value);
              if (!isPoint1Connected && isPoint2Connected != false)
              {
                movedEdgeEndPoints.Add(edge1.Key, point1);
              }
              else if (!isPoint2Connected)
              {
                if (isPoint1Connected)
                {
                  movedEdgeEndPoints.Add(edge1.Key, point2);
                }
              }
            }
          }
        }
        catch
        {
        }
      }

      if (notConnectedEdges != null && notConnectedEdges.Count > 0)
      {
        result = false;
      }

      return result;
    }

    public static List<List<Edge>> GroupConnectedEdges(List<Edge> edges)
    {
      List<List<Edge>> result = new List<List<Edge>>();

      try
      {
        // Connectivity is judged by AreConnected against edges already grouped, repeating passes in
        // list order until a group stops growing.
        List<Edge> tempEdges = new List<Edge>(edges);
        // A null edges list throws in the copy above, and the catch then returns an empty result.
        if (!CollectionUtils.IsNullOrEmptyIList(tempEdges))
        {
          // For example, with AB, CD, BC: AB seeds a group, the first pass adds BC, the second
          // pass adds CD through BC, and the third adds nothing, so one group results.
          foreach (Edge e1 in edges)
          {
            // Skips edges that IsEqual an edge already placed in any group, so a new group starts
            // only from an edge not yet grouped.
            if (!result.Any(g => g.Any(i=> IsEqual(i, e1))))
            {
              List<Edge> group = new List<Edge>();
              group.Add(e1);

              bool added = true;
              while (added)
              {
                added = false;
                foreach (Edge e2 in edges)
                {
                  // An edge met before its link in the list joins on a later pass.
                  if (!group.Any(x => IsEqual(x, e2)))
                  {
                    // An edge that IsEqual a group member is never added again, so duplicate edges
                    // appear once per group.
                    if (group.Any(x => AreConnected(x, e2)))
                    {
                      group.Add(e2);
                      added = true;
                    }
                  }
                }
              }

              result.Add(group);
            }
          }
        }
      }
      catch
      {
      }

      return result;
    }

    public static List<Edge> FindEdgesOnPlane(List<Edge> edges, Plane p)
    {
      List<Edge> edgesOnPlane = new List<Edge>();

      if (!CollectionUtils.IsNullOrEmptyIList(edges) && p != null)
      {
        foreach (Edge e in edges)
        {
          // Only the two end points are tested, and each must project onto p at its own position
          // within IsAlmostEqualTo's tolerance. A curved edge with both ends on the plane is kept
          // even if its middle leaves the plane.
          if (ProjectionUtils.PointProjectionOnPlane(p, CurveUtils.GetEndPoint(e.AsCurve(), 0)).IsAlmostEqualTo(CurveUtils.GetEndPoint(e.AsCurve(), 0)) &&
              ProjectionUtils.PointProjectionOnPlane(p, CurveUtils.GetEndPoint(e.AsCurve(), 1)).IsAlmostEqualTo(CurveUtils.GetEndPoint(e.AsCurve(), 1)))
          {
            edgesOnPlane.Add(e);
          }
        }
      }

      return edgesOnPlane;
    }

    public static List<XYZ> GetPoints(List<Edge> edges)
    {
      List<XYZ> points = new List<XYZ>();

      try
      {
        foreach (Edge edge in edges)
        {
          // Points from each edge are appended as they come, so an end point shared by two edges
          // appears once per edge. An exception stops the loop and returns the points gathered so
          // far.
          List<XYZ> tempPoints = GetPoints(edge);

          if (!CollectionUtils.IsNullOrEmptyIList(tempPoints))
          {
            points.AddRange(tempPoints);
          }
        }
      }
      catch
      {
      }

      return points;
    }

    public static List<XYZ> GetPoints(Edge e)
    {
      List<XYZ> points = new List<XYZ>();

      try
      {
        // A tessellated point within 0.001 of a point already kept is dropped; for points 0.0005
        // apart, only the first is kept. Each new point is compared with every point kept so far.
        IList<XYZ> pointsInEdge = e.Tessellate();
        foreach (XYZ p in pointsInEdge)
        {
          IEnumerable<KeyValuePair<double, XYZ>> closePointInList = points.Select(item => new KeyValuePair<XYZ, double>(item, Math.Abs(p.DistanceTo(item)))).Where(a => a.Value < 0.001).Select(a => new KeyValuePair<double, XYZ>(a.Value, a.Key));

          if (closePointInList.Count() == 0)
          {
            points.Add(p);
          }
        }
      }
      catch
      {
      }

      return points;
    }
  }
}
