/*
 * Static helpers for Revit walls. They turn an id, a UID or a UI application into a Wall, read and
 * move the ends of a wall's location line, collect its side faces, and turn joins on or off at its
 * ends. Wall ends come in either as WallEndType or as an int index. The enum is cast to int
 * wherever CurveUtils or Revit's WallUtils needs an index. MakeWallShorter and MakeWallLonger
 * rewrite the LocationCurve in place, so they change the model and need an open transaction.
 * GetWallFaces collects exterior side faces before interior ones, and GetWallSideFacesPlanes
 * builds its planes in that same order.
 */
using System;
using System.Collections.Generic;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Geometry;


namespace GalleTor.Revit.Extentions.BID.WallJoins
{
    public static class WallUtilities
    {
        /// <summary>
        /// Returns null when no element is found or when the element is not a Wall. CollectorUtils
        /// does the lookup.
        /// </summary>
        public static Wall GetWall(ElementId wallId, Document doc)
        {
            Element lineElem = GalleTor.ElementUtils.CollectorUtils.GetElement(doc, wallId);
            if (lineElem != null && lineElem is Wall)
                return lineElem as Wall;
            return null;
        }

        /// <summary>
        /// Works like the ElementId overload but finds the element by its string UID, which is the
        /// form split records use to store walls.
        /// </summary>
        public static Wall GetWall(string wallUID, Document doc)
        {
            Element lineElem = GalleTor.ElementUtils.CollectorUtils.GetElement(doc, wallUID);
            if (lineElem != null && lineElem is Wall)
                return lineElem as Wall;
            return null;
        }

        /// <summary>
        /// Uses the document of the active UI document. Returns null when uiApp is null.
        /// </summary>
        public static Wall GetWall(ElementId wallId, UIApplication uiApp)
        {
            if (uiApp != null)
            {
                return GetWall(wallId, uiApp.ActiveUIDocument.Document);
            }
            return null;
        }

        /// <summary>
        /// Picks the end of the location curve that is nearer to the point, and a tie goes to
        /// Start. Example: a point 3 ft from the start and 5 ft from the end gives Start, while 5
        /// and 3 gives End.
        /// </summary>
        public static WallEndType GetWallEndFromClickedPoint(this Wall wall, XYZ point)
        {
            Curve curve = LocationUtils.GetLocationCurveCurve(wall);
            
            double startDistanceToPoint = CurveUtils.GetEndPoint(curve, 0).DistanceTo(point);
            double endDistanceToPoint = CurveUtils.GetEndPoint(curve, 1).DistanceTo(point);

            if (endDistanceToPoint < startDistanceToPoint)
                return WallEndType.End;

            return WallEndType.Start;
        }

        /// <summary>
        /// Make a given wall end shorter accordingly to a passed in wall end und wall ends distance
        /// </summary>
        /// <param name="wall"> The wall</param>
        /// <param name="wallEnd">wall end</param>
        /// <param name="distanceToShorthenInFeet">Wall end distance. Decimal representation (in feet)</param>
        /// <param name="doc">Revit document</param>
        /// <returns>The new point</returns>
        public static XYZ MakeWallShorter(Wall wall, int wallEnd, double distanceToShorthenInFeet, Document doc)
        {
            // Moves the chosen end inward along a straight location line by the given distance and
            // writes the new bound line back, which moves the wall. Returns the new end point.
            // Returns null when the wall has no location curve or the curve is not a Line, and
            // nothing changes in that case. wallEnd should be 0 or 1.
            LocationCurve lc = GalleTor.Geometry.LocationUtils.GetLocationCurve(wall);
            if (lc != null)
            {
                // Maps 0 to 1 and 1 to 0, giving the index of the other end.
                int oppositeEnd = Math.Abs(wallEnd - 1);
                XYZ shorthenUnitVector = null;

                XYZ newPoint = null;
                if (lc.Curve is Line)
                {
                    Line line = lc.Curve as Line;
                    // This is the unit vector from the moved end toward the other end. Example:
                    // for line (0,0,0)-(10,0,0) with wallEnd 1 and distance 2, the vector is
                    // (-1,0,0), the new point is (8,0,0), and the curve becomes (0,0,0)-(8,0,0).
                    shorthenUnitVector = (CurveUtils.GetEndPoint(line, oppositeEnd).Subtract(CurveUtils.GetEndPoint(line, wallEnd))).Normalize();
                    newPoint = CurveUtils.GetEndPoint(line, wallEnd) + shorthenUnitVector * distanceToShorthenInFeet;

                    // The end that stays is read from the old line, so only the chosen end moves.
                    if (wallEnd == 0)
                    {
                        lc.Curve = LineUtils.NewLineBound(newPoint, CurveUtils.GetEndPoint(line, 1));
                    }
                    else if (wallEnd == 1)
                    {
                        lc.Curve = LineUtils.NewLineBound(CurveUtils.GetEndPoint(line, 0), newPoint);
                    }
                }

                return newPoint;
            }
            return null;
        }

        public static XYZ MakeWallLonger(Wall wall, int wallEnd, double distanceToLenthenInFeet, Document doc)
        {
            // Mirrors MakeWallShorter but moves the chosen end outward by the distance. It has the
            // same null returns and updates the location curve in place the same way.
            LocationCurve lc = GalleTor.Geometry.LocationUtils.GetLocationCurve(wall);
            if (lc != null)
            {
                int oppositeEnd = Math.Abs(wallEnd - 1);
                XYZ shorthenUnitVector = null;

                XYZ newPoint = null;
                if (lc.Curve is Line)
                {
                    Line line = lc.Curve as Line;

                    shorthenUnitVector = (CurveUtils.GetEndPoint(line, oppositeEnd).Subtract(CurveUtils.GetEndPoint(line, wallEnd))).Normalize();
                    // The inward vector is negated so it points away from the wall. Example: for
                    // line (0,0,0)-(10,0,0) with wallEnd 0 and distance 2, inward is (1,0,0), the
                    // new point is (-2,0,0), and the curve becomes (-2,0,0)-(10,0,0).
                    newPoint = CurveUtils.GetEndPoint(line, wallEnd) + shorthenUnitVector.Negate() * distanceToLenthenInFeet;

                    if (wallEnd == 0)
                    {
                        lc.Curve = LineUtils.NewLineBound(newPoint, CurveUtils.GetEndPoint(line, 1));
                    }
                    else if (wallEnd == 1)
                    {
                        lc.Curve = LineUtils.NewLineBound(CurveUtils.GetEndPoint(line, 0), newPoint);
                    }
                }

                return newPoint;
            }
            return null;
        }

        public static XYZ GetWallEndPoint(Wall w, int endPoint)
        {
            // Returns null when the wall has no location curve. endPoint is the curve end index,
            // passed on to CurveUtils.
            LocationCurve lc = GalleTor.Geometry.LocationUtils.GetLocationCurve(w);

            if (lc != null)
                return CurveUtils.GetEndPoint(lc.Curve, endPoint);
            
            return null;
        }
        /// <summary>
        /// Find the planes that are placed on the two sides of the wall
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="sidePlane0"></param>
        /// <param name="sidePlane1"></param>
        public static void GetWallSideFacesPlanes(Wall wall, out Plane sidePlane0, out Plane sidePlane1)
        {
            // Both outputs start null and stay null if no planar side face is found. The first
            // planar face fills sidePlane0 and each later one overwrites sidePlane1, so with more
            // than two planar faces sidePlane1 holds the last one.
            sidePlane0 = null;
            sidePlane1 = null;
            List<Face> faces = GetWallFaces(wall);

            foreach (Face face in faces)
            {
                if (face is PlanarFace)
                {
                    PlanarFace planarFace = face as PlanarFace;
                    Plane plane = new Plane(planarFace.FaceNormal, planarFace.Origin);
                    
                    if (sidePlane0 == null)
                        sidePlane0 = plane;
                    else
                        sidePlane1 = plane;
                }
            }
        }

        public static List<Face> GetWallFaces(Wall wall)
        {
            // Exterior side faces come first and interior ones after, so sidePlane0 comes from the
            // exterior side whenever that side has a planar face.
            List<Face> faces = new List<Face>();
            IList<Reference> facesRefs =  HostObjectUtils.GetSideFaces(wall, ShellLayerType.Exterior);
            GetFaces(wall, ref faces, facesRefs);

            facesRefs = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Interior);
            GetFaces(wall, ref faces, facesRefs);

            return faces;
        }

        /// <summary>
        /// Appends to the caller's list. It skips a null reference list, null references, and any
        /// geometry that is not a Face.
        /// </summary>
        private static void GetFaces(Wall wall, ref List<Face> faces, IList<Reference> facesRefs)
        {
            if (facesRefs != null)
            {
                foreach (Reference ref0 in facesRefs)
                {
                    if (ref0 != null)
                    {
                        GeometryObject obj = wall.GetGeometryObjectFromReference(ref0);
                        if (obj is Face)
                            faces.Add(obj as Face);
                    }
                }
            }
        }


        /// <summary>
        /// Make Unbound lines.
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static Curve MakeCurveUnbound(Curve curve, Document doc)
        {
            // Lines go to LineUtils.MakeLineUnbound, and any other curve comes back unchanged.
            if (curve is Line)
            {
                Line line = curve as Line;
                Autodesk.Revit.ApplicationServices.Application application = doc.Application;
                Line newLine = GalleTor.Geometry.LineUtils.MakeLineUnbound(line);
                return newLine;
            }
            return curve;
        }

        /// <summary>
        /// Lengthent Very much a given curve so that it passes a given wall
        /// This is necessary in order to see the Wall the Wall End of a Wall 
        /// touch the plane defined by the lengthened line
        /// </summary>
        /// <param name="curve">curve</param>
        /// <param name="doc">Revit document</param>
        /// <returns></returns>
        public static Curve LengthenCurve(Curve curve, Document doc)
        {
            // For a Line, builds a new bound line from the start point shifted 1000 feet along the
            // line's direction and the end point shifted 1000 feet against it. Other curves come
            // back unchanged. RecalculateGapDistance calls this before projecting a wall end onto
            // the line.
            double toStart = 1000.0;
            double toEnd = 1000.0;
            if (curve is Line)
            {
                Line line = curve as Line;
                
                XYZ newPointStart = CurveUtils.GetEndPoint(line, 0) + line.Direction * toStart;
                XYZ newPointEnd = CurveUtils.GetEndPoint(line, 1) + line.Direction.Negate() * toEnd;
                Line lengthenedLine = LineUtils.NewLineBound(newPointStart, newPointEnd);

                return lengthenedLine;
            }
            return curve;
        }

        /// <summary>
        /// Only Start and End pass, so any other enum value makes the join helpers below do
        /// nothing.
        /// </summary>
        internal static bool IsWallEndValid(WallEndType wallEndType)
        {
            if (wallEndType == WallEndType.Start || wallEndType == WallEndType.End)
                return true;
            return false;
        }

        public static void DisallowWallJoinAtEnd(Wall wall, WallEndType endType)
        {
            // The enum value is cast to the int end index that Revit's WallUtils takes.
            if(IsWallEndValid(endType))
                Autodesk.Revit.DB.WallUtils.DisallowWallJoinAtEnd(wall, (int)endType);
        }

        public static void AllowWallJoinAtEnd(Wall wall, WallEndType endType)
        {
            if(IsWallEndValid(endType))
                Autodesk.Revit.DB.WallUtils.AllowWallJoinAtEnd(wall, (int)endType);
        }

        /// <summary>
        /// Allow joins at both ends of a wall
        /// </summary>
        /// <param name="wall"></param>
        public static void AllowWallJoins(Wall wall)
        {
            // Any exception is swallowed. An exception from the Start call also means the End call
            // never runs.
            try
            {
                Autodesk.Revit.DB.WallUtils.AllowWallJoinAtEnd(wall, (int)WallEndType.Start);
                Autodesk.Revit.DB.WallUtils.AllowWallJoinAtEnd(wall, (int)WallEndType.End);
            }
            catch
            { }
        }

        public static void DisAllowWallJoins(Wall wall)
        {
            try
            {
                Autodesk.Revit.DB.WallUtils.DisallowWallJoinAtEnd(wall, (int)WallEndType.Start);
                Autodesk.Revit.DB.WallUtils.DisallowWallJoinAtEnd(wall, (int)WallEndType.End);
            }
            catch
            { }
        }

        /// <summary>
        /// There is no exception handling here. A failure stops the loop, and walls already
        /// processed keep their disallowed joins.
        /// </summary>
        internal static void DisallowWallJoinsToWalls(List<Wall> selectedWalls)
        {
            foreach (Wall wall in selectedWalls)
            {
                Autodesk.Revit.DB.WallUtils.DisallowWallJoinAtEnd(wall, (int)WallEndType.Start);
                Autodesk.Revit.DB.WallUtils.DisallowWallJoinAtEnd(wall, (int)WallEndType.End);
            }
        }

        public static List<PlanarFace> GetWallSidePlanarFaces(HostObject ho, ShellLayerType shellLayerType)
        {
            // Returns null when Revit gives no reference list or when any call throws. Returns an
            // empty list when the side has no planar faces, and faces that are not planar are
            // dropped.
            List<PlanarFace> planarFaces = null;
            try
            {
                IList<Reference> refList = HostObjectUtils.GetSideFaces(ho, shellLayerType);
                if (refList != null)
                {
                    planarFaces = new List<PlanarFace>();
                    foreach (Reference reference in refList)
                    {
                        GeometryObject geoObj = ho.GetGeometryObjectFromReference(reference);
                        if (geoObj is PlanarFace)
                        {
                            planarFaces.Add(geoObj as PlanarFace);
                        }
                    }
                }
            }
            catch
            {
                planarFaces = null;
            }

            return planarFaces;
        }
    }
}
