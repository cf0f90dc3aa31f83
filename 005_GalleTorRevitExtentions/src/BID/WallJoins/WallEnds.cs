/*
 * Keeps, for one wall, its element id, its location curve and one join record per wall end type
 * (start, end, middle), and uses them to undo or change how that end was shortened or lengthened.
 * ResoreToOriginalState brings an end and the walls it joins back to their recorded state through
 * a run of separate transactions. Reverse and LengthenOrShorthenAlreadyDisjoined then reapply the
 * opposite treatment through WallJoinsManager inside a transaction of their own. That transaction
 * is opened only after the restore has committed its own. ChangeGapDistanceBothEnds measures the
 * current gap at a shortened end and moves the end by the difference. For the middle record it
 * does the same on each joined wall and saves that wall's record back through
 * WallJoinsPersistance.
 */
using System;
using GalleTor.Revit.Extentions.Common.FormSettings;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Geometry; 

namespace GalleTor.Revit.Extentions.BID.WallJoins
{
    public class WallEnds
    {
        public Curve Lc;
        public ElementId Id;
        /// <summary>
        /// Null until the first AddWallEndInformation; every public method tests for null before
        /// reading it.
        /// </summary>
        public SerializableDictionary<WallEndType, WallEndInformation> wallEnds;
        public double Ver = 1.0;

        public WallEnds()
        {
        }

        /// <summary>
        /// Captures the id and the current location curve once; later moves of the wall are not
        /// reflected until SetLocationCurve is called.
        /// </summary>
        public WallEnds(Wall wall)
        {
            Id = wall.Id;
            Lc = LocationUtils.GetLocationCurveCurve(wall);
        }

        public void SetLocationCurve(Curve locationCurve)
        {
            Lc = locationCurve;
        }

        /// <summary>
        /// Both branches assign by key, so there is at most one record per end type and a later
        /// record replaces an earlier one.
        /// </summary>
        internal void AddWallEndInformation(WallEndInformation wei)
        {
            if (wallEnds == null)
            {
                wallEnds = new SerializableDictionary<WallEndType, WallEndInformation>();
            }

            if (wallEnds.ContainsKey(wei.EndType))
            {
                wallEnds[wei.EndType] = wei;
            }
            else
            {
                wallEnds[wei.EndType] = wei;
            }
        }

        /// <summary>
        /// Undoes the treatment of one end and applies the opposite one with a gap of 0. A
        /// shortened end is re-done as LenthenOneEnd, a lengthened one as ShorthenOneEnd, and an
        /// end with neither flag is only restored.
        /// </summary>
        public void Reverse(WallEndType endType, UIApplication uiApp, bool useTypeConfig = false)
        {
            #region update existing joins if any
            if (wallEnds != null && wallEnds.ContainsKey(endType) && wallEnds[endType] != null)
            {
                // When the end is shortened and joins a wall that is shortened too, nothing is
                // changed at all.
                if (wallEnds[endType].IsShorthenedAndConnectingShorthenedToo(uiApp.ActiveUIDocument.Document))
                {
                    return; 
                }

                Wall wall = WallUtilities.GetWall(this.Id, uiApp.ActiveUIDocument.Document);

                // The restore commits its own transactions, so it has to finish before tr is
                // started here.
                this.ResoreToOriginalState(endType, uiApp, wall);

                Document doc = uiApp.ActiveUIDocument.Document;

                Transaction tr = new Transaction(doc, "aa");

                tr.Start();

                WallJoinsManager wallJoinsManager = new WallJoinsManager(uiApp);

                if (wallEnds[endType].Shortened)
                {
                    wallJoinsManager.DisallowWallJoinsToOneEnd(wall,
                       0, WallShorteningType.LenthenOneEnd 
                        , endType, false, true);
                }
                else if (wallEnds[endType].Lengthened)
                {
                    wallJoinsManager.DisallowWallJoinsToOneEnd(wall,
                     0, WallShorteningType.ShorthenOneEnd 
                        , endType, false, true);
                }
                tr.Commit();
            }
            #endregion
        }

        /// <summary>
        /// Runs seven transactions in order. It restores the stored records, allows the join at
        /// this end, then allows it at each joined wall's end. After a regeneration it disallows
        /// and re-allows this end, and finally nudges the wall. Each step is committed before the
        /// next begins.
        /// </summary>
        public void ResoreToOriginalState(WallEndType endType, UIApplication uiApp, Wall wall)
        {
            Document doc = uiApp.ActiveUIDocument.Document;

            Transaction tr = new Transaction(doc, "aa");

            tr.Start();

            RestoreOriginalJoinedStateNoAllow(endType, uiApp);
            tr.Commit();

            tr.Start();
            WallUtilities.AllowWallJoinAtEnd(wall, endType);
            tr.Commit();

            tr.Start();
            AllowJoining(endType, uiApp);
            tr.Commit();

            // The regeneration and the disallow share one transaction, and the re-allow follows in
            // the next.
            tr.Start();
            uiApp.ActiveUIDocument.Document.Regenerate();

            WallUtilities.DisallowWallJoinAtEnd(wall, endType);
            tr.Commit();

            tr.Start();
            WallUtilities.AllowWallJoinAtEnd(wall, endType);
            tr.Commit();

            tr.Start();
            try
            {
                // The wall is moved 0.0001 feet along its own direction. For a curve that is not a
                // Line the cast gives null, the Move throws and the catch skips it, so curved
                // walls are not moved.
                Line line = LocationUtils.GetLocationCurveCurve(wall) as Line;

                wall.Location.Move(line.Direction * 0.0001);
            }
            catch
            {
            }

            tr.Commit();
        }

        /// <summary>
        /// Like RestoreOriginalJoinedStateNoAllow, but it also allows the join at each joined
        /// wall's end before restoring that wall's record. It has no catch, so an exception
        /// propagates.
        /// </summary>
        private void RestoreOriginalJoinedState(WallEndType endType, UIApplication uiApp)
        {
            wallEnds[endType].RestoreOriginal(Id, uiApp, endType);
            foreach (IdWallEndType idWallEndType in wallEnds[endType].JoinsTo)
            {
                Wall wall = idWallEndType.GetWall(uiApp.ActiveUIDocument.Document);
                if (wall != null)
                {
                    WallUtilities.AllowWallJoinAtEnd(wall, idWallEndType.EndType);

                    // Inside the loop, wallEnds is the other wall's stored object and no longer
                    // this object's field.
                    WallEnds wallEnds = Common.Controls.Modify2MenuCommands
                       .WallJoinsPersistance.GetWallJoinInformation(wall);

                    if (wallEnds != null)
                    {
                        wallEnds.wallEnds[idWallEndType.EndType].RestoreOriginal(wallEnds.Id, uiApp, idWallEndType.EndType);
                    }

                }
            }
        }

        private void RestoreOriginalJoinedStateNoAllow(WallEndType endType, UIApplication uiApp)
        {
            // Any exception, including a joined wall with no record for that end type, ends the
            // loop at that point and is swallowed.
            try
            {
                wallEnds[endType].RestoreOriginal(Id, uiApp, endType);
                foreach (IdWallEndType idWallEndType in wallEnds[endType].JoinsTo)
                {
                    Wall wall = idWallEndType.GetWall(uiApp.ActiveUIDocument.Document);
                    if (wall != null)
                    {
                        WallEnds wallEnds = Common.Controls.Modify2MenuCommands
                           .WallJoinsPersistance.GetWallJoinInformation(wall);

                        if (wallEnds != null)
                        {
                            wallEnds.wallEnds[idWallEndType.EndType].RestoreOriginal(wallEnds.Id, uiApp, idWallEndType.EndType);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads wallEnds[endType] without a null test, so callers must already have checked that
        /// the entry exists, as Reverse and LengthenOrShorthenAlreadyDisjoined do. Joined walls
        /// that are no longer in the document are skipped.
        /// </summary>
        private void AllowJoining(WallEndType endType, UIApplication uiApp)
        {
            foreach (IdWallEndType idWallEndType in wallEnds[endType].JoinsTo)
            {
                Wall wall = idWallEndType.GetWall(uiApp.ActiveUIDocument.Document);
                if (wall != null)
                {
                    WallUtilities.AllowWallJoinAtEnd(wall, idWallEndType.EndType);
                }
            }
        }

        /// <summary>
        /// Switches an end between shortened and lengthened while keeping its stored gap.
        /// </summary>
        internal void LengthenOrShorthenAlreadyDisjoined(double gapDistanceInFeet, WallShorteningType shorteningType, WallEndType endType, UIApplication uiApp)
        {
            #region update existing joins if any
            if (wallEnds != null && wallEnds.ContainsKey(endType) && wallEnds[endType] != null)
            {
                if (wallEnds[endType].IsShorthenedAndConnectingShorthenedToo(uiApp.ActiveUIDocument.Document) && shorteningType 
                                == WallShorteningType.ShorthenOneEnd)
                {
                     return;
                }

                // No work is done when the end is already in the requested state. For example,
                // Shortened with ShorthenOneEnd returns here, while Shortened with LenthenOneEnd
                // goes on.
                if (wallEnds[endType].Shortened && shorteningType == WallShorteningType.ShorthenOneEnd || 
                          wallEnds[endType].Lengthened && shorteningType == WallShorteningType.LenthenOneEnd)
                {
                    return; 
                }

                Wall wall = WallUtilities.GetWall(this.Id, uiApp.ActiveUIDocument.Document);

                // Any other mix, such as a shortening type other than the two one-end values,
                // still restores the end but matches neither branch below, so nothing is
                // reapplied.
                this.ResoreToOriginalState(endType, uiApp, wall);

                Document doc = uiApp.ActiveUIDocument.Document;

                Transaction tr = new Transaction(doc, "aa");

                tr.Start();

                WallJoinsManager wallJoinsManager = new WallJoinsManager(uiApp);

                if (wallEnds[endType].Shortened && shorteningType == WallShorteningType.LenthenOneEnd)
                {
                    wallJoinsManager.DisallowWallJoinsToOneEnd(wall,
                       wallEnds[endType].GapDistance, WallShorteningType.LenthenOneEnd 
                        , endType, false, true);
                }
                else if ((wallEnds[endType].Lengthened) && shorteningType == WallShorteningType.ShorthenOneEnd)
                {
                    wallJoinsManager.DisallowWallJoinsToOneEnd(wall,
                     wallEnds[endType].GapDistance, WallShorteningType.ShorthenOneEnd 
                        , endType, false, true);
                }

                tr.Commit();
            }
            #endregion
        }

        /// <summary>
        /// Start and End adjust this wall itself; the middle record adjusts the walls that join it.
        /// </summary>
        internal void ChangeGapDistanceBothEnds(double newGapDistance, UIApplication uiApp)
        {
            this.ChangeGapDistanceOneEnd(newGapDistance, WallEndType.Start, uiApp);
            this.ChangeGapDistanceOneEnd(newGapDistance, WallEndType.End, uiApp);
            this.ChangeGapDistanceOneEndMidlle(newGapDistance,WallEndType.Midlle , uiApp);
        }

        /// <summary>
        /// Acts only on a shortened end whose gap can be measured; otherwise the wall and the
        /// stored gap stay as they are.
        /// </summary>
        private void ChangeGapDistanceOneEnd(double newGapDistance, WallEndType endType, UIApplication uiApp, bool firstTime = true)
        {
            #region update existing joins if any
            if (wallEnds != null && wallEnds.ContainsKey(endType) && wallEnds[endType] != null)
            {
                double spanBetweenWalls;

                double spanBetweenWallsForVisualisation = 0;

                spanBetweenWalls = newGapDistance - wallEnds[endType].GapDistance;

                #region wall connected to one end only
                if (wallEnds[endType].Shortened)
                {
                    Wall firstWall = WallUtilities.GetWall(this.Id, uiApp.ActiveUIDocument.Document);
                    spanBetweenWallsForVisualisation = this.RecalculateGapDistance(firstWall, endType, uiApp);

                    // -1 is RecalculateGapDistance's signal that no gap could be measured.
                    if (spanBetweenWallsForVisualisation != -1)
                    {
                        spanBetweenWalls = newGapDistance - spanBetweenWallsForVisualisation;

                        if (firstWall != null)
                        {
                            XYZ invisibleNewPoint = null;

                            // The move is the new gap minus the measured one. With 0.2 ft
                            // measured, a new gap of 0.5 shortens the wall by 0.3, and a new gap
                            // of 0.1 lengthens it by 0.1. A difference of exactly 0 takes the
                            // lengthen branch with 0.
                            if (spanBetweenWalls > 0)
                            {
                                invisibleNewPoint = WallUtilities.MakeWallShorter(firstWall, (int)endType, spanBetweenWalls, uiApp.ActiveUIDocument.Document);
                            }
                            else
                            {
                                spanBetweenWalls = Math.Abs(spanBetweenWalls);
                                invisibleNewPoint = WallUtilities.MakeWallLonger(firstWall, (int)endType, spanBetweenWalls, uiApp.ActiveUIDocument.Document);
                            }

                            // The stored gap is updated only when the helper returned a point.
                            if (null != invisibleNewPoint)
                            {
                                wallEnds[endType].GapDistance = newGapDistance;
                            }
                        }
                    }
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// The other walls' records are loaded and changed as separate objects, so each one is
        /// written back after its gap changes.
        /// </summary>
        private void ChangeGapDistanceOneEndMidlle(double newGapDistance, WallEndType endType, UIApplication uiApp)
        {
            #region update existing joins if any
            if (wallEnds != null && wallEnds.ContainsKey(endType) && wallEnds[endType] != null && endType == WallEndType.Midlle)
            {
                foreach (IdWallEndType idWallEndType in wallEnds[endType].JoinsTo)
                {
                    Wall wall = idWallEndType.GetWall(uiApp.ActiveUIDocument.Document);
                    if (wall != null)
                    {
                        WallEnds wallEnds = Common.Controls.Modify2MenuCommands
                         .WallJoinsPersistance.GetWallJoinInformation(wall);

                        if (wallEnds != null)
                        {
                            wallEnds.ChangeGapDistanceOneEnd(newGapDistance, idWallEndType.EndType, uiApp, false);
                            Common.Controls.Modify2MenuCommands
                         .WallJoinsPersistance.SetWallJoinInformation(wall, wallEnds);
                        }

                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns the distance from this wall's end to the near face of the first joined wall. It
        /// returns -1 when there is no end point, no joined wall is found, this wall is not
        /// straight, or the joined wall is not in line with the end.
        /// </summary>
        private double RecalculateGapDistance(Wall wall, WallEndType endType, UIApplication uiapp)
        {
            var endPoint = WallUtilities.GetWallEndPoint(wall, (int)endType);

            LocationCurve lc = LocationUtils.GetLocationCurve(wall);

            if (endPoint != null)
            {
                foreach (IdWallEndType idWallEndType in wallEnds[endType].JoinsTo)
                {
                    Wall wallSecond = idWallEndType.GetWall(uiapp.ActiveUIDocument.Document);

                    if (wallSecond == null)
                    {
                        continue;
                    }

                    LocationCurve lcSecondWall = LocationUtils.GetLocationCurve(wallSecond);

                    var unboundCurve = WallUtilities.LengthenCurve(
                        lcSecondWall.Curve,                            uiapp.ActiveUIDocument.Document);

                    // The joined wall's curve is extended first, so the end can be projected onto
                    // it even past its ends.
                    var projectedPoint = ProjectionUtils.GetPointProjected(unboundCurve, endPoint);

                    if (null != projectedPoint)
                    {
                        var vector = VectorUtils.GetVector(endPoint, projectedPoint);

                        Line lcLine = lc.Curve as Line;

                        if (lcLine == null)
                        {
                            return -1;
                        }

                        var dir = lcLine.Direction;

                        // A vector from the end to the projection that matches this wall's
                        // direction, or its opposite, means the joined wall lies straight ahead
                        // along this wall's axis.
                        if (vector.IsAlmostEqualTo(dir) || vector.IsAlmostEqualTo(dir.Negate()))
                        {
                            var dist = GetGapDistanceBetweenWalls(wall, wallSecond,
                                endType, idWallEndType.EndType, uiapp);

                            return dist;
                        }
                        else
                        {
                            try
                            {
                                Line lSecond = lcSecondWall.Curve as Line;

                                if (lSecond != null)
                                {
                                    // Second attempt: this wall's axis is built as an unbound line
                                    // through its two end points and intersected with the joined
                                    // wall's line, and the resulting point is tested the same way.
                                    var lineSecond = LineUtils.NewLineUnbound(
                                        CurveUtils.GetEndPoint(lc.Curve, 0), VectorUtils.GetVector(
                                   CurveUtils.GetEndPoint(lc.Curve, 0), CurveUtils.GetEndPoint(lc.Curve, 1)));

                                    if (lcSecondWall.Curve is Line)
                                    {
                                        projectedPoint = IntersectionUtils.GetLinesIntersectionPoint(lineSecond, lcSecondWall.Curve as Line);

                                        if (null != projectedPoint)
                                        {
                                            vector = VectorUtils.GetVector(endPoint, projectedPoint);

                                            dir = (lc.Curve as Line).Direction;

                                            if (vector.IsAlmostEqualTo(dir) || vector.IsAlmostEqualTo(dir.Negate()))
                                            {
                                                var dist = GetGapDistanceBetweenWalls(wall, wallSecond,
                                                    endType, idWallEndType.EndType, uiapp);

                                                return dist;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        // Only the first joined wall that yields a projected point is examined;
                        // the loop never moves on to a later one.
                        return -1;
                    }
                }

            }
            return -1;
        }

        /// <summary>
        /// Intersects this wall's unbound axis with both side-face planes of wall1 and returns the
        /// distance from wall0's end to the nearer intersection. For example, if the faces cross
        /// the axis 2.0 and 2.5 ft beyond the end, the result is 2.0.
        /// </summary>
        private double GetGapDistanceBetweenWalls(Wall wall0, Wall wall1, WallEndType wall0EndType, WallEndType wall1EndType, UIApplication uiApp)
        {
            LocationCurve lc = LocationUtils.GetLocationCurve(wall0);

            Plane plane0, plane1;

            WallUtilities.GetWallSideFacesPlanes(wall1, out plane0, out plane1);

            var unbound = WallUtilities.MakeCurveUnbound(lc.Curve, uiApp.ActiveUIDocument.Document);

            // On the unbound curve, parameters 0 and 1 serve only as two distinct points that
            // define the axis for the plane intersections.
            var p1 = unbound.Evaluate(0, false);
            var p2 = unbound.Evaluate(1, false);

            var intersection0 = IntersectionUtils.LinePlaneIntersection(plane0.Normal, plane0.Origin, p1, p2);
            var intersection1 = IntersectionUtils.LinePlaneIntersection(plane1.Normal, plane1.Origin, p1, p2);

            var wall0EndPoint = CurveUtils.GetEndPoint(lc.Curve, (int)wall0EndType);

            var d0 = wall0EndPoint.DistanceTo(intersection0);
            var d1 = wall0EndPoint.DistanceTo(intersection1);

            if (d0 < d1)
            {
                return d0;
            }

            return d1;
        }
    }
}
