/*
 * Static helpers for Revit XYZ points: tolerance-based equality, componentwise min and max
 * corners, midpoints, nearest and farthest picks, several kinds of distance, projection tests
 * against lines and faces, and sorting or picking by direction. The class holds no state, and some
 * methods call others: GetPointWithZ and Get2DDistance go through GetXYZWithZ, GetDistinctPoints
 * through EqualsXYZ, GetCurveEndIndexCloserToPoint through GetDistance, and OrderPointsByCentroid
 * through GetMeanPoint. Most methods catch exceptions and return null, false, 0 or a default value
 * instead of throwing, and many log the error through DebugUtils.WriteLine. SortPointsInDirection
 * and SortPointsByMultipleDirections reorder the caller's list, while FindPoint works on a copy.
 */
using GalleTor.DebugUtilities;
using GalleTor.Geometry.Comparers;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using Point = Autodesk.Revit.DB.XYZ;
using GalleTor.Utilities;

namespace GalleTor.Geometry
{
  public class PointUtils
  {
    /// <summary>
    /// True only when both points are non-null and Revit's IsAlmostEqualTo accepts them. Any
    /// exception is swallowed and gives false, so two null points are not equal.
    /// </summary>
    public static bool IsTwoPointsEqual( Point p1, Point p2 )
    {
      try
      {
        if ( p1 != null &&
             p2 != null &&
             p1.IsAlmostEqualTo( p2 ) )
        {
          return true;
        }
      }
      catch
      {
      }
      return false;
    }

    /// <summary>
    /// Each axis is tested on its own against treshold through DoubleUtilities.IsDoublesEqual, so
    /// the tolerance applies per coordinate and not to the distance between the points. A null
    /// point or an exception gives false.
    /// </summary>
    public static bool IsTwoPointsEqualByDoubleComparison( Point p1,
                                                           Point p2,
                                                           double treshold = 0.0001 )
    {
      try
      {
        if ( p1 != null &&
             p2 != null &&
             DoubleUtilities.IsDoublesEqual( p1.X, p2.X, treshold ) &&
             DoubleUtilities.IsDoublesEqual( p1.Y, p2.Y, treshold ) &&
             DoubleUtilities.IsDoublesEqual( p1.Z, p2.Z, treshold ) )
        {
          return true;
        }
      }
      catch
      {
      }
      return false;
    }

    /// <summary>
    /// Builds the componentwise minimum corner, so (1,5,2) and (3,0,4) give (1,0,2). A null
    /// argument throws inside the try, and the method returns null.
    /// </summary>
    public static Point GetXYZMin( Point p1, Point p2 )
    {
      try
      {
        return new Point( Math.Min( p1.X, p2.X ),
                                                Math.Min( p1.Y, p2.Y ),
                                                Math.Min( p1.Z, p2.Z ) );
      }
      catch
      {
      }
      return null;
    }

    /// <summary>
    /// Builds the componentwise maximum corner, so (1,5,2) and (3,0,4) give (3,5,4). A null
    /// argument ends in null.
    /// </summary>
    public static XYZ GetXYZMax( XYZ p1, XYZ p2 )
    {
      try
      {
        return new Point( Math.Max( p1.X, p2.X ),
                                                Math.Max( p1.Y, p2.Y ),
                                                Math.Max( p1.Z, p2.Z ) );
      }
      catch
      {
      }
      return null;
    }

    /// <summary>
    /// Copies the coordinates into a new point. There is no null check, so a null argument throws.
    /// </summary>
    public static Point CloneXYZ( Point xYZ )
    {
      return new Point( xYZ.X, xYZ.Y, xYZ.Z );
    }

    /// <summary>
    /// Averages the two endpoints, so (0,0,0) and (2,4,6) give (1,2,3). When either point is null
    /// the result is the origin, not null, so callers cannot tell that case apart from a real
    /// midpoint at the origin.
    /// </summary>
    public static Point GetLineMiddle( XYZ startPoint, XYZ endPoint )
    {
      var middlePoint = new Point( 0, 0, 0 );
      if ( startPoint != null && endPoint != null )
      {
        middlePoint = ( startPoint + endPoint ) / 2;
      }
      return middlePoint;
    }

    /// <summary>
    /// Walks half the distance from point1 along the unit direction toward point2, which lands on
    /// the same midpoint as GetLineMiddle for distinct points. A failure, such as a null argument,
    /// is logged and gives null.
    /// </summary>
    public static Point GetMiddlePoint( Point point1, Point point2 )
    {
      try
      {
        var dist = point1.DistanceTo( point2 );
        var dir = ( point2 - point1 ).Normalize();
        var middlePoint = point1 + dir * dist / 2;

        return middlePoint;
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " GetMiddlePoint(XYZ point1, XYZ point2)  ", e );
      }
      return null;

    }

    /// <summary>
    /// Builds an unbound line through the first two points and requires every point, the first two
    /// included, to lie on it according to CurveUtils.IsPointOnCurve. Fewer than two points gives
    /// false, and so does any logged exception, for example one raised while the line is built.
    /// </summary>
    public static bool ArePointsOnOneLine( Document document, Point[] points )
    {
      try
      {
        if ( points.Length >= 2 )
        {
          var dir = VectorUtils.GetVector( points[ 0 ], points[ 1 ] );
          var tmpLine = LineUtils.NewLineUnbound( points[ 0 ], dir );
          foreach ( var item in points )
          {
            if ( !CurveUtils.IsPointOnCurve( tmpLine, item ) )
              return false;
          }
          return true;
        }
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " ArePointsOnOneLine(Document document, XYZ[] points)  ", e );
      }
      return false;
    }

    /// <summary>
    /// Keeps the first occurrence of each point and drops later ones that EqualsXYZ finds almost
    /// equal, so the cost grows with the square of the count. A null list gives an empty list.
    /// Because EqualsXYZ is false for null, every null entry is kept.
    /// </summary>
    public static List<Point> GetDistinctPoints( List<Point> allPoints )
    {
      var uniquePoints = new List<Point>();
      try
      {
        if ( allPoints != null )
        {
          foreach ( var point in allPoints )
          {
            if ( !uniquePoints.Any( x => EqualsXYZ( x, point ) ) )
            {
              uniquePoints.Add( point );
            }
          }
        }
      }
      catch
      {
      }
      return uniquePoints;
    }

    /// <summary>
    /// Does the same test as IsTwoPointsEqual. Null on either side or an exception gives false.
    /// </summary>
    public static bool EqualsXYZ( Point p1, Point p2 )
    {
      try
      {
        if ( p1 != null && p2 != null )
        {
          return p1.IsAlmostEqualTo( p2 );
        }
      }
      catch
      {
      }
      return false;
    }

    /// <summary>
    /// Returns the end of c1 that is farther from commonPoint, despite the local's name. For a
    /// curve from (0,0,0) to (10,0,0) and commonPoint (1,0,0), dis1 is 1 and dis2 is 9, so end 1 is
    /// returned.
    /// </summary>
    public static Point GetMostDistantPoint( Curve c1, XYZ commonPoint )
    {
      try
      {
        var nearestPoint = CurveUtils.GetEndPoint( c1, 0 );

        var dis1 = commonPoint.DistanceTo( CurveUtils.GetEndPoint( c1, 0 ) );
        var dis2 = commonPoint.DistanceTo( CurveUtils.GetEndPoint( c1, 1 ) );

        // The comparison is strict, so when both ends are equally far away end 0 is kept.
        if ( dis2 > dis1 )
          nearestPoint = CurveUtils.GetEndPoint( c1, 1 );



        return nearestPoint;
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " aaaa  ", e );
      }

      return null;
    }

    /// <summary>
    /// Returns the end of c1 that is nearer to commonPoint. With the same example as above, end 0
    /// at distance 1 wins. On a tie end 0 is kept, because only a strictly larger dis1 switches to
    /// end 1.
    /// </summary>
    public static Point GetNearestPoint( Curve c1, XYZ commonPoint )
    {
      try
      {
        var nearestPoint = CurveUtils.GetEndPoint( c1, 0 );

        var dis1 = commonPoint.DistanceTo( CurveUtils.GetEndPoint( c1, 0 ) );
        var dis2 = commonPoint.DistanceTo( CurveUtils.GetEndPoint( c1, 1 ) );

        if ( dis1 > dis2 )
          nearestPoint = CurveUtils.GetEndPoint( c1, 1 );



        return nearestPoint;
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " aaaa  ", e );
      }

      return null;
    }
    /// <summary>
    /// Sorts every candidate by its distance to point and takes the first. OrderBy is stable, so on
    /// a tie the earliest candidate in the list wins. An empty list gives null through
    /// FirstOrDefault, and a null list or a null entry is logged and gives null.
    /// </summary>
    public static Point GetNearestPoint( XYZ point, List<XYZ> points )
    {
      try
      {
        var allPoints = points.Select( item => new { item, dist = point.DistanceTo( item ) } )
                              .OrderBy( a => a.dist )
                              .Select( a => a.item );
        return allPoints.FirstOrDefault();
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " GetNearestPoint(XYZ point, List<XYZ> points)  ", e );
      }
      return null;
    }
    /// <summary>
    /// Both location curves are cast with as, so a curve that is not a Line reaches
    /// LineUtils.GetCommonPoint as null.
    /// </summary>
    public static Point GetCommonPoint( Element element1, Element element2 )
    {
      try
      {
        var c1 = LocationUtils.GetLocationCurveCurve( element1 ) as Line;
        var c2 = LocationUtils.GetLocationCurveCurve( element2 ) as Line;

        return LineUtils.GetCommonPoint( c1, c2 );
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " GetCommonPoint(Element element1, Element element2)  ", e );
      }
      return null;

    }

    /// <summary>
    /// Mirrors GetNearestPoint with a descending sort, so the farthest candidate wins and the
    /// earliest one wins on a tie. An empty list gives null.
    /// </summary>
    public static Point GetMostDistantPoint( List<XYZ> points, XYZ point )
    {
      try
      {
        var allPoints = points.Select( item => new { item, dist = point.DistanceTo( item ) } )
                              .OrderByDescending( a => a.dist )
                              .Select( a => a.item );
        return allPoints.FirstOrDefault();
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " aaaa  ", e );
      }

      return null;
    }

    /// <summary>
    /// Returns a new point with the Z value replaced, and the input point is not changed. A null p
    /// falls through and is returned, which is null.
    /// </summary>
    public static Point GetXYZWithZ( Point p, double z )
    {
      if ( p != null )
      {
        try
        {
          return new Point( p.X, p.Y, z );
        }
        catch
        {
        }

      }
      return p;
    }

    public static Point GetPointWithZ( Point p, double z = 0 )
    {
      return GetXYZWithZ( p, z );
    }

    /// <summary>
    /// Projects point onto the bound segment and onto an unbound line with the same start and
    /// direction. An unbound boundLine gives false straight away, and so does a null projection.
    /// </summary>
    public static bool IsPointInBoundLimits( Autodesk.Revit.ApplicationServices.Application application, Point point, Line boundLine )
    {
      if ( !boundLine.IsBound )
        return false;

      var lineDir = ( LineUtils.GetEndPoint( boundLine, 1 ) - LineUtils.GetEndPoint( boundLine, 0 ) ).Normalize();
      var unboundLine = LineUtils.NewLineUnbound( LineUtils.GetEndPoint( boundLine, 0 ), lineDir );

      var pPoint1 = ProjectionUtils.GetPointProjected( boundLine, point );
      if ( pPoint1 != null )
      {
        var pPoint2 = ProjectionUtils.GetPointProjected( unboundLine, point );
        if ( pPoint2 != null )
        {
          var dist1 = pPoint1.DistanceTo( point );
          var dist2 = pPoint2.DistanceTo( point );
          // True when the segment projection is no more than 1e-6 farther from the point than the
          // infinite-line projection. Take the line from (0,0,0) to (10,0,0): the point (5,3,0)
          // gives 3 and 3, so the result is true. For (12,3,0), a segment projection that stays on
          // the segment at (10,0,0) is about 3.61 away against 3, so the result is false.
          if ( dist2 - dist1 + 1.0E-06 > 0 )
            return true;
        }
      }
      return false;
    }



    /// <summary>
    /// Returns the point with the smallest Z, the earliest on a tie. An empty list gives null, and
    /// a null list or a null entry is logged and gives null.
    /// </summary>
    public static Point GetLowestPoint( List<Point> points )
    {
      try
      {
        var allPoints = points.Select( item => new { item, z = item.Z } ).OrderBy( a => a.z ).Select( a => a.item );
        return allPoints.FirstOrDefault();
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " GetLowestPoint(List<XYZ> points)  ", e );
      }

      return null;
    }

    /// <summary>
    /// Returns defaultValue when either point is null or the call fails, so a default of 0 looks
    /// the same as two coincident points.
    /// </summary>
    public static double GetDistance( Point p1, Point p2, double defaultValue = 0 )
    {
      try
      {
        if ( p1 != null && p2 != null )
          return p1.DistanceTo( p2 );
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " GetDistance(XYZ p1, XYZ p2, double defaultValue)  ", e );

      }

      return defaultValue;
    }

    /// <summary>
    /// Uses the unsigned distance and makes it negative when VectorUtils.IsVectorPointingToSide
    /// reports that the p1 to p2 vector is not on positiveVec's side. A failure returns 0.
    /// </summary>
    public static double GetDistanceWithSign( Point p1, Point p2, Point positiveVec )
    {
      try
      {
        var dist = p1.DistanceTo( p2 );
        var vec = VectorUtils.GetVector( p1, p2 );
        if ( !VectorUtils.IsVectorPointingToSide( vec, positiveVec ) )
          dist = -dist;

        return dist;
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " GetDistance(XYZ p1, XYZ p2, double defaultValue)  ", e );
      }
      return 0;
    }

    public static double GetDistanceInVerctorWithSign( Point p1, Point p2, Point positiveVec )
    {
      try
      {
        var dist = p1.DistanceTo( p2 );
        var vec = VectorUtils.GetVector( p1, p2 );
        // The distance is scaled by the dot product, so the result is the signed component along
        // positiveVec only if both vectors are unit length. With those, a distance of 10 at 60
        // degrees to positiveVec gives 5.
        var dot = positiveVec.DotProduct( vec );
        dist = dist * dot;
        return dist;
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " GetDistance(XYZ p1, XYZ p2, double defaultValue)  ", e );

      }
      return 0;
    }

    /// <summary>
    /// Projects both points onto a line through the origin along vec and measures between the
    /// projections, so only the separation along vec counts and the result is never negative. With
    /// vec (1,0,0), the points (1,5,0) and (4,-2,7) give 3. A failure returns defaultValue.
    /// </summary>
    public static double GetDistance( Point p1, Point p2, Point vec, double defaultValue = 0 )
    {
      try
      {
        var line = LineUtils.NewLineUnbound( new Point( 0, 0, 0 ), vec );


        var pPoint1 = ProjectionUtils.GetPointProjected( line, p1 );
        var pPoint2 = ProjectionUtils.GetPointProjected( line, p2 );

        return pPoint1.DistanceTo( pPoint2 );

      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " GetDistance(XYZ p1, XYZ p2, double defaultValue)  ", e );


      }

      return defaultValue;
    }

    /// <summary>
    /// Flattens both points to Z = 0 before measuring, so (0,0,0) and (3,4,100) give 5. A null
    /// point or a failure gives 0.
    /// </summary>
    public static double Get2DDistance( Point p0, Point p1 )
    {
      try
      {
        if ( p0 != null && p1 != null )
          return GetXYZWithZ( p0, 0 )
          .DistanceTo( GetXYZWithZ( p1, 0 ) );
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( "  double Get2DDistance(XYZ p0, XYZ p1)  ", e );

      }
      return 0;
    }

    /// <summary>
    /// A point counts as on the face when its projection onto the face is almost equal to it. A
    /// null projection gives false, and there is no exception handling here.
    /// </summary>
    public static bool IsPointOnFace( Face face, Point point )
    {
      var pointProjected = ProjectionUtils.GetPointProjected( face, point );
      if ( pointProjected != null && pointProjected.IsAlmostEqualTo( point ) )
        return true;

      return false;
    }

    public static Point GetCommonPointFirst( Curve curveMain, Curve curveSecond, int pointCount )
    {
      try
      {
        // Samples at 0, 1/n, ... up to 1 on the normalized parameter, so both curve ends are
        // tested; pointCount of 0 gives an infinite step and no usable samples.
        var oneStep = 1d / pointCount;

        for ( int i = 0; i <= pointCount; i++ )
        {
          var div = oneStep * i;
          var pointMainEval = curveMain.Evaluate( div, true );
          var pointProj = ProjectionUtils.GetPointProjected( curveSecond, pointMainEval );
          // The first sample of curveMain that lies within 0.001 of its projection onto
          // curveSecond is returned. The result is therefore a point of curveMain near where the
          // curves meet, only as close as the sample spacing allows, and null when no sample
          // qualifies.
          if ( pointMainEval.DistanceTo( pointProj ) < 0.001d )
            return pointMainEval;
        }
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " GetCommonPointFirst(Curve curveMain, Curve curveSecond, int pointCount)  ", e );
      }
      return null;
    }

    /// <summary>
    /// Keeps the highest Z seen so far, and the strict comparison keeps the earliest of equal tops.
    /// An empty list returns null. A null entry after the first point throws, is logged, and leaves
    /// the best point found up to that entry as the result.
    /// </summary>
    public static Point GetTopPoint( List<XYZ> oPoints )
    {
      XYZ tPoint = null;
      try
      {
        foreach ( var item in oPoints )
        {
          if ( tPoint == null )
            tPoint = item;
          else
          {
            if ( tPoint.Z < item.Z )
              tPoint = item;
          }
        }
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " GetTopPoint(List<Autodesk.Revit.DB.XYZ> oPoints)  ", e );
      }

      return tPoint;
    }

    public static Point GetTopPoint( Curve curve )
    {
      try
      {

        var start = CurveUtils.GetEndPoint( curve, 0 );
        var end = CurveUtils.GetEndPoint( curve, 1 );
        // The comparison is strict, so when both ends have the same Z the end point is returned.
        if ( start.Z > end.Z )
          return start;
        else
          return end;
      }
      catch ( Exception e )
      {
        DebugUtils.WriteLine( " GetTopPoint(Autodesk.Revit.DB.Curve oLine)  ", e );

      }

      return null;
    }

    /// <summary>
    /// Takes the componentwise minimum over any number of points. An empty array makes Min throw,
    /// and so does a null entry; either way the result is null.
    /// </summary>
    public static XYZ GetXYZMinFromMany( params XYZ[] points )
    {
      try
      {
        var minX = points.Min( x => x.X );
        var minY = points.Min( x => x.Y );
        var minZ = points.Min( x => x.Z );
        return new XYZ( minX, minY, minZ );
      }
      catch
      { }
      return null;
    }

    public static XYZ GetXYZMaxFromMany( params XYZ[] points )
    {
      try
      {
        // These locals hold maxima despite their names. An empty array or a null entry gives null.
        var minX = points.Max( x => x.X );
        var minY = points.Max( x => x.Y );
        var minZ = points.Max( x => x.Z );
        return new XYZ( minX, minY, minZ );
      }
      catch
      { }
      return null;

    }

    /// <summary>
    /// Returns point + dist * vec. vec is not normalized, so the point moves dist times the length
    /// of vec. A null point or vector gives null.
    /// </summary>
    public static Point OffsetPoint( Point point, double dist, Point vec )
    {
      Point newPoint = null;
      try
      {
        if ( point != null && vec != null )
          newPoint = ( dist * vec ) + point;

      }
      catch
      {
      }
      return newPoint;
    }

    /// <summary>
    /// Changes the caller's list in place, removing every point almost equal to any entry of
    /// pointsToRemove. There is no exception handling, so a null in either list throws.
    /// </summary>
    public static void RemoveFromList( ref List<Point> points, List<Point> pointsToRemove )
    {
      foreach ( var pToRemove in pointsToRemove )
      {
        points.RemoveAll( x => x.IsAlmostEqualTo( pToRemove ) );
      }
    }

    public static Point GetMeanPoint( List<Point> points )
    {
      Point meanPoint = null;
      try
      {
        // Null or empty lists give null. Null entries are skipped in both the sum and the count,
        // so (0,0,0), null, (2,0,0) and (4,6,0) give (2,2,0).
        if ( !CollectionUtils.IsNullOrEmptyIList( points ) )
        {
          var v = 0;
          meanPoint = new Point();
          foreach ( var item in points )
          {
            if ( item != null )
            {
              v++;
              meanPoint += item;
            }
          }
          meanPoint /= Convert.ToDouble( v );
        }
      }
      catch
      {
        meanPoint = null;
      }
      return meanPoint;
    }

    /// <summary>
    /// Null candidates are dropped before the sort. If none are left, First throws, and the
    /// swallowed exception gives null.
    /// </summary>
    public static Point GetClossetPointTo( Point point, params Point[] getClossestFrom )
    {
      try
      {
        if ( point != null && getClossestFrom != null )
        {
          var list = getClossestFrom.ToList();

          list.RemoveAll( x => x == null );

          return list.OrderBy( x => x.DistanceTo( point ) ).First();
        }
      }
      catch { }
      return null;
    }

    /// <summary>
    /// Returns 0 or 1 for the end nearer to point, with 0 on a tie. It returns -1 for a null
    /// argument, an unbound curve or a failure, so callers must check for -1 before using the value
    /// as an end index.
    /// </summary>
    public static int GetCurveEndIndexCloserToPoint( Curve curve, Point point )
    {
      try
      {
        if ( curve != null && point != null )
        {
          if ( curve.IsBound )
          {
            int returnValue = 0;
            if ( GetDistance( CurveUtils.GetEndPoint( curve, 0 ), point, 0 ) > GetDistance( CurveUtils.GetEndPoint( curve, 1 ), point, 0 ) )
              returnValue = 1;

            return returnValue;
          }
        }
      }
      catch { }
      return -1;
    }

    /// <summary>
    /// Narrows a copy of the list in stages. It sorts by primaryDir's comparer and, when
    /// secondaryDir is given, keeps the first floor(n/2) points. It then sorts those by
    /// secondaryDir and halves again, and finally takes the first point, after a sort by thirdDir
    /// when that is given. Eight points become four, then two, then one. Without secondaryDir it
    /// returns the first point after the primary sort. A null or empty list gives null.
    /// </summary>
    public static Point FindPoint( List<Point> points, Point primaryDir, Point secondaryDir, Point thirdDir )
    {
      if ( !CollectionUtils.IsNullOrEmptyIList( points ) )
      {
        if ( points.Count == 1 )
        {
          return points[ 0 ];
        }
        else
        {
          var returnPoint = points.Select( x => x ).ToList();
          var ptComparer = new XYZ_ByDirectionComparer( primaryDir );
          returnPoint.Sort( ptComparer );
          if ( secondaryDir != null )
          {
            var removeForFirstCount = (int)Math.Floor( returnPoint.Count / 2.0 );
            var removeSecondCount = returnPoint.Count - removeForFirstCount;
            // The removal starts at floor(n/2), so three points keep one and five keep two. With
            // two or more points this never empties the list.
            returnPoint.RemoveRange( removeForFirstCount, removeSecondCount );

            if ( returnPoint.Count == 1 )
            {
              return returnPoint[ 0 ];
            }
            else
            {
              ptComparer = new XYZ_ByDirectionComparer( secondaryDir );
              returnPoint.Sort( ptComparer );
              removeForFirstCount = (int)Math.Floor( returnPoint.Count / 2.0 );
              removeSecondCount = returnPoint.Count - removeForFirstCount;
              returnPoint.RemoveRange( removeForFirstCount, removeSecondCount );
              if ( thirdDir != null )
              {
                ptComparer = new XYZ_ByDirectionComparer( thirdDir );
                returnPoint.Sort( ptComparer );
                return returnPoint.FirstOrDefault();
              }
              else
              {
                return returnPoint.FirstOrDefault();
              }
            }
          }
          else
          {
            return returnPoint.FirstOrDefault();
          }

        }
      }

      return null;
    }

    /// <summary>
    /// Sorts the caller's list in place and returns the same instance, not a copy.
    /// </summary>
    public static List<Point> SortPointsInDirection( List<Point> points, Point dir )
    {
      var ptComparer = new XYZ_ByDirectionComparer( dir );
      points.Sort( ptComparer );
      return points;
    }
    public static List<Point> SortPointsByMultipleDirections( List<Point> points, Point primaryDir, Point secondaryDir )
    {
      // The third direction is passed as null, so only the two given directions take part in the
      // ordering.
      var ptComparer = new XYZ_ByMultipleDirectionComparer( primaryDir, secondaryDir, null );
      points.Sort( ptComparer );
      return points;
    }
    /// <summary>
    /// Orders points by their angle around the mean point, measured from dir on the plane of normal.
    /// </summary>
    public static List<Point> OrderPointsByCentroid( List<Point> points, Point normal, Point dir )
    {
      var meanPt = GetMeanPoint( points );

      var pointsDir = new List<KeyValuePair<double, Point>>();
      var dirGoing = dir;
      foreach ( var pt in points )
      {
        var ptDir = ( pt - meanPt ).Normalize();
        // Revit's AngleOnPlaneTo gives a radian angle from 0 up to 2π, measured from the point's
        // direction to dirGoing about normal. It is converted to degrees here, so the sort runs
        // once around the circle.
        var angle = ptDir.AngleOnPlaneTo( dirGoing, normal ) * ( 180 / Math.PI );
        // Points at exactly the same angle from the centre are all kept.
        pointsDir.Add( new KeyValuePair<double, Point>( angle, pt ) );
      }

      // The pairs are sorted by angle (stably) and their points are read back in that order,
      // which is what carries the angle order out.
      pointsDir = pointsDir.OrderBy( kv => kv.Key )
          .ToList();

      return pointsDir.Select( kv => kv.Value ).ToList();
    }

    /// <summary>
    /// Returns a new list of shifted points, and the input sequence is left unchanged.
    /// </summary>
    public static IEnumerable<Point> MovePoints( IEnumerable<Point> points, Point moveVector )
    {
      var newPoints = new List<Point>();
      foreach ( var pt in points )
      {
        newPoints.Add( pt + moveVector );
      }
      return newPoints;
    }
  }
}
