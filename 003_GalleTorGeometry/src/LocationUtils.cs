using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using Microsoft.VisualBasic.CompilerServices;

namespace GalleTor.Geometry
{
  /// <summary>
  /// Static helpers that read an element's Location as a point, curve or line, optionally moved
  /// into host coordinates or copied before use.
  /// </summary>
  public class LocationUtils
   {

        /// <summary>
        /// Gets the location of the element
        /// </summary>
        /// <param name="element">The element</param>    
        /// <returns>The Revit location, default null</returns>
        public static Location GetLocation(Element element)
        {
          return element.Location;
        }

        /// <summary>
        /// Gets the location curve of the specified element
        /// </summary>
        /// <param name="element">The element</param>    
        /// <returns>The Revit location curve, default null</returns>
        public static LocationCurve GetLocationCurve(Element element)
        {
          // check for null
          if ((element.Location != null) && (element.Location is LocationCurve))
          {
            // The "is" test already rules out null, so the null check before it changes nothing. A
            // null element throws here, because this overload does not catch.
            return element.Location as LocationCurve;
          }

          // nothing found
          return null;
        }

        /// <summary>
        /// Gets the location curve of the specified element
        /// </summary>
        /// <param name="element">The element</param>    
        /// <returns>The Revit location Curve, default null</returns>
        public static Curve GetLocationCurveCurve(Element element)
        {
          // check for null
          if (element != null && (element.Location != null) && (element.Location is LocationCurve))
          {
            // The returned curve is the one held by the location, not a copy. Use
            // GetLocationCurveCurveAsCopy when the caller will change it.
            LocationCurve curveLocation = element.Location as LocationCurve;
            if (curveLocation.Curve != null)
            {
              return curveLocation.Curve;
            }
          }

          // nothing found
          return null;
        }

        /// <summary>
        /// Gets the location point of the specified element
        /// </summary>
        /// <param name="element">The element</param>    
        /// <returns>The Revit location point, default null</returns>
        public static LocationPoint GetLocationPoint(Element element)
        {
            // A null element throws on element.Location and is caught, so null in gives null out.
            try
            {
                // check for null
                if (element.Location == null)
                {
                    return null;
                }

                // check for point object
                if (element.Location is LocationPoint)
                {
                    LocationPoint location = element.Location as LocationPoint;
                    return location;
                }
         

            }
            catch (Exception ex)
            { }

            // nothing found
            return null;
        }

        /// <summary>
        /// Gets the location point of the specified element
        /// </summary>
        /// <param name="element">The element</param>    
        /// <returns>The Revit location point, default null</returns>
        public static XYZ GetLocationPointPoint(Element element)
        {
            // A null element is caught like in GetLocationPoint and gives null. Elements placed by
            // a curve also give null.
            try
            {
                // check for null
                if (element.Location == null)
                {
                    return null;
                }

                // check for point object
                if (element.Location is LocationPoint)
                {
                    LocationPoint location = element.Location as LocationPoint;
                    return location.Point;
                }
           
            }
            catch (Exception ex)
            { }
            // nothing found
            return null;
        }


        /// <summary>
        /// Gets the location point of the specified element
        /// </summary>
        /// <param name="element">The element</param>    
        /// <returns>The Revit location XYZ, default null</returns>
        public static XYZ GetLocationPointPoint(Element element, Instance linkedDocInstance)
        {
            // The point is read in the element's own document coordinates, then moved by the link
            // instance transform into the host model.
            XYZ location = GetLocationPointPoint(element);
            try {
                // check for null
                if (location != null && linkedDocInstance != null)
                {
                    // A null instance leaves the point untransformed, so the result is then in the
                    // element's own document coordinates.
                    Transform transform = linkedDocInstance.GetTransform();
                    location = transform.OfPoint(location);
                   
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  " , ex);
            }
            // nothing found
            return location;
        }

        /// <summary>
        /// Checks if element1 location curve and element2 location curve are collinear 
        /// </summary>
        /// <param name="element1">The element1</param>
        /// <param name="element2">The element2</param>
        /// <returns></returns>
        public static bool IsCollinearLocationCurveCurves(Element element1, Element element2, ref XYZ commonPoint)
        {
            try
            {
                // commonPoint is reset before any work, so a caller never sees a value left over
                // from a previous call.
                commonPoint = null;

                Curve curve1 = GetLocationCurveCurve(element1);
                Curve curve2 = GetLocationCurveCurve(element2);

                // Either curve may be null here when an element has no location curve; how that is
                // handled rests with CurveUtils.IsCollinearCurves.
                return CurveUtils.IsCollinearCurves(curve1, curve2, ref commonPoint);

            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" IsCollinearLocationCurveCurves(Element element1, Element element2, ref XYZ commonPoint)  ", ex);
            }

            return false;
        }

        /// <summary>
        /// Checks if element1 location curve and element2 location curve are collinear 
        /// </summary>
        /// <param name="element1">The element1</param>
        /// <param name="element2">The element2</param>
        /// <returns></returns>
        public static bool IsCollinearLocationCurveCurves(Element element1, Element element2)
        {
            // Overload for callers that do not need the shared point. The point is computed and
            // then dropped.
            XYZ tempPoint = null;
            return IsCollinearLocationCurveCurves(element1, element2, ref tempPoint);
        }

     

        /// <summary>
        /// Gets the location point left of a wall, based on the wall orientation!!
        /// </summary>
        /// <param name="wall">The wall</param>
        /// <param name="leftPoint">The result of the location left point</param>
        /// <returns>Returns 0 if it is start point, returns 1 if it is the end point</returns>
        public static int GetLeftPointOfLocationLineOfCurtainWallByItsOrientation(Wall wall, ref XYZ leftPoint)
        {
            // Any failure, including a wall without a location curve, falls to the catch and
            // returns 0 with leftPoint left as it was.
            try
            {
                Curve curve = null;
                if (wall.Location is LocationCurve)
                {
                    curve = (wall.Location as LocationCurve).Curve;
                }

                // Midpoint of the chord between the two end points. For an arc this is not a point
                // on the curve.
                XYZ middlePoint = (CurveUtils.GetEndPoint(curve, 0) + CurveUtils.GetEndPoint(curve, 1)) / 2;

                // Z cross Orientation is the horizontal direction along the wall face. For
                // Orientation (0,1,0) it gives (-1,0,0).
                XYZ normal = XYZ.BasisZ.CrossProduct(wall.Orientation);

                // Unit direction from the start point toward the middle, which for a straight wall
                // is the direction from start to end.
                XYZ vector = (middlePoint - CurveUtils.GetEndPoint(curve, 0)).Normalize();

                // A flipped wall has its orientation reversed, so the choice of end is swapped in
                // the else branch to keep the same physical side.
                if (!wall.Flipped)
                {
                    // IsAlmostEqualTo uses Revit's default tolerance. A curved wall whose chord is
                    // not parallel to the normal falls to the else branch.
                    if (vector.IsAlmostEqualTo(-normal))
                    {
                        leftPoint = CurveUtils.GetEndPoint(curve, 0);
                        return 0;
                    }
                    else
                    {
                        leftPoint = CurveUtils.GetEndPoint(curve, 1);
                        return 1;
                    }
                }
                else
                {
                    if (vector.IsAlmostEqualTo(-normal))
                    {
                        leftPoint = CurveUtils.GetEndPoint(curve, 1);
                        return 1;
                    }
                    else
                    {
                        leftPoint = CurveUtils.GetEndPoint(curve, 0);
                        return 0;
                    }

                }
            }
            catch
            {
                return 0;
            }

        }

        /// <summary>
        /// Gets the location line of the specified element
        /// </summary>
        /// <param name="element">The element</param>    
        /// <returns>The Revit location line, default null</returns>
        public static Line GetLocationCurveLine(Element element)
        {
            // A null element or a curve that is not a Line both give null.
            try
            {
                // check for null
                Curve curve = GetLocationCurveCurve(element);
                if ((curve != null) && (curve is Line))
                {
                    return (curve as Line);
                }
            }
            catch
            {
            }

            // nothing found
            return null;
        }


        /// <summary>
        /// Gets the location line of the specified element
        /// </summary>
        /// <param name="element">The element</param>    
        /// <returns>The Revit location line, default null</returns>
        public static Line GetLocationCurveLineAsCopy(Element element)
        {
            try
            {
                // check for null
                Curve curve = GetLocationCurveCurve(element);
                if ((curve != null)  && (curve is Line))
                {
                    // Lengthening by zero at both ends yields a new Line, so the caller can change
                    // it without affecting the element's location.
                    return LineUtils.LengthenLine(curve as Line, 0, 0);
                }
            }
            catch
            {
            }

            // nothing found
            return null;
        }

        /// <summary>
        /// Gets the location line of the specified element
        /// </summary>
        /// <param name="element">The element</param>    
        /// <returns>The Revit location line, default null</returns>
        public static Curve GetLocationCurveCurveAsCopy(Element element)
        {
            try
            {
                // check for null
                Curve curve = GetLocationCurveCurve(element);
                // A null curve throws on Clone, which is caught and gives null.
                return curve.Clone();
            }
            catch
            {
            }

            // nothing found
            return null;
        }

        /// <summary>
        /// Set the curve of the given LocationCurve instance 
        /// </summary>
        /// <param name="element">The location Curve element</param>
        /// <param name="curve">The curve</param>
        /// <returns></returns>
        public static bool SetLocationCurveCurve(Element element, Curve curve)
        {
            try
            {
                // Only elements placed by a curve can be moved this way. Point-placed elements
                // return false without change.
                if ((element != null) && (curve != null) && (element.Location != null) && (element.Location is LocationCurve))
                {
                    LocationCurve locationCurve = element.Location as LocationCurve;
                    // Assigning the curve changes the model, so this must run inside an open
                    // transaction. Otherwise Revit throws, the error is logged and false is
                    // returned.
                    locationCurve.Curve = curve;
                    return true;

                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" SetLocationCurveCurve(Element element, Curve curve)  ", ex);
            }
            return false;
          
        }


        /// <summary>
        /// Get the the tessellated polyline of the location line
        /// </summary>
        /// <param name="element">The element</param>
        /// <returns></returns>
        public static List<XYZ> GetPointsTessellatedOfLocationLine(Element element)
        {
            try
            {

                Curve curve = GetLocationCurveCurve(element);
                if (curve == null)
                {
                    return null;
                }
                // Tessellate gives points along the curve, including both ends. A line gives just
                // its two end points.
                return curve.Tessellate().ToList();

            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetPointsTessellatedOfLocationLine(Element element)  ", ex);
            }
            return null;
        }

        /// <summary>
        /// Gets the vector of the location line of the element from end point to start point!!! otherwise it returns null: vector of end point - start point
        /// </summary>
        /// <param name="element">The element</param>
        /// <returns></returns>
        public static XYZ GetVectorOfElementLocationLine(Element element)
        {
            try
            {

                Curve curve = GetLocationCurveCurve(element);
                // Works the same for arcs, which go straight to GetVectorOfCurve;
                // GetVectorOfElementLocationCurve handles arcs on their own.
                return VectorUtils.GetVectorOfCurve(curve);

            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetVectorOfElementLocationLine(Element element)  ", ex);
            }
            return null;
        }

        /// <summary>
        /// Gets the vector of the location curve of the element from end point to start point!!! otherwise it returns null: vector of end point - start point
        /// </summary>
        /// <param name="element">The element</param>
        /// <returns></returns>
        public static XYZ GetVectorOfElementLocationCurve(Element element)
        {
            try
            {

                Curve curve = GetLocationCurveCurve(element);

                // An arc has no single direction, so the tangent at its start (end index 0) is
                // used instead of a chord vector.
                if (curve is Arc)
                {
                    Arc arc = curve as Arc;
                    return CurveUtils.GetArcTangetVectorAtEnd(arc, 0);
                }

                return VectorUtils.GetVectorOfCurve(curve);

            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetVectorOfElementLocationLine(Element element)  ", ex);
            }
            return null;
        }


        /// <summary>
        /// Gets the middle point of the location curve of the specified element
        /// </summary> 
        /// <param name="el">the element</param>       
        /// <returns>The middle point</returns>
        public static XYZ GetMiddlePointOfElementLocationCurve(Element el)
        {
            try {
                Curve curve = GetLocationCurveCurve(el);
                // A null curve is passed on; the result then depends on
                // CurveUtils.GetMiddlePointOfCurve, and any exception is logged with null
                // returned.
                return CurveUtils.GetMiddlePointOfCurve(curve);
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetMiddlePointOfElementLocationCurve(Element el)  ", ex);
            }
            return null;
        }



        /// <summary>
        /// Gets the middle point of the locationPoint or LocationCurve of location of the specified element
        /// </summary>
        /// <param name="element">The element</param>
        /// <returns></returns>
        public static XYZ GelLocationMiddlePoint(Element element)
        {
            try
            {
                if (element != null && element.Location != null)
                {
                    #region LocationPoint
                    if (element.Location is LocationPoint)
                    {
                        // For a point location the point itself is treated as the middle.
                        return LocationUtils.GetLocationPointPoint(element);
                    }

                    #endregion

                    #region LocationCurve
                    if (element.Location is LocationCurve)
                    {
                        return GetMiddlePointOfElementLocationCurve(element);
                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GelLocationMiddlePoint(Element element)  ", ex);
            }
            return null;
        }


        /// <summary>
        /// Get the element location Curve as line unbound version of the line!!!
        /// </summary>
        /// <param name="element">The element</param>        
        /// <returns>If it is a line, an unbound version of it, else null</returns>
        public static Line GetLocationCurveCurveAsLineUnbound(Element element)
        {
            try
            {
                // check for null
                Line line = GetLocationCurveCurve(element) as Line;
                if (line != null)
                {
                    // Clone first, because MakeUnbound changes the curve in place and would
                    // otherwise alter the line held by the element's location.
                    Line clonedLine = line.Clone() as Line;
                    clonedLine.MakeUnbound();
                    return clonedLine;
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetLocationCurveCurveAsLineUnbound(Element element)  ", ex);
            }

            // nothing found
            return null;
        }


        /// <summary>
        /// Gets the location curve of the specified element
        /// </summary>
        /// <param name="element">The grid element</param>    
        /// <returns>The Revit curve of the grid, default null</returns>
        public static Curve GetGridCurve(Element element)
        {
            // check for null 
            try
            {
                // "is" also filters out null, so a null or non-grid element gives null.
                if (element is Grid)
                {
                    Grid grid = element as Grid;
                    if (grid.Curve != null)
                    {
                        return grid.Curve;
                    }
                }    
            }
            catch
            {
            }
            

            // nothing found
            return null;
        }


    }
}
