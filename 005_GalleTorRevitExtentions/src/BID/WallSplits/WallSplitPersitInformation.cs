/*
 * Holds a wall's split record, with one WallSplitPersitInfo per wall end, and can apply a new gap
 * width to the walls it names. For each end, it finds the wall by UID and uses
 * RecalculateGapDistance to measure the current gap to the wall across it. It then shortens or
 * lengthens that wall end through WallUtilities by half the difference. The stored GapDistance
 * changes only when the wall end was actually moved, and moving walls needs an open transaction.
 * WallSplitPersistance saves and loads this object together with SchemaVersion.
 */
using GalleTor.Revit.Extentions.BID.WallJoins;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;
using GalleTor.Revit.Extentions.Common.FormSettings;
using Autodesk.Revit.DB;
using System;

namespace GalleTor.Revit.Extentions.BID.WallSplits
{
    public class WallSplitPersitInformation
    {
        /// <summary>
        /// Keyed by wall end, so each end holds at most one split.
        /// </summary>
        public SerializableDictionary<WallEndType, WallSplitPersitInfo> WallEndsSplits;
        public Double SchemaVersion = 1.0;

        public WallSplitPersitInformation() : base()
        {
            // The dictionary starts out empty, so AddSplit and the lookups below never see a null
            // map on a new object.
            WallEndsSplits = new SerializableDictionary<WallEndType, WallSplitPersitInfo>();
        }

        public void AddSplit(WallEndType wallEnd, WallSplitPersitInfo splitInfo)
        {
            // Adding a split for an end that already has one replaces the old entry.
            if(WallEndsSplits.ContainsKey(wallEnd))
            {
                WallEndsSplits[wallEnd] = splitInfo;
            }
            else
            {
                WallEndsSplits.Add(wallEnd, splitInfo);
            }
        }

        public void ChangeGapDistanceBothEnds(double newGapDistance, Document doc)
        {
            // Start is handled before End, and an end without a record is skipped.
            ChangeGapDistanceOneEnd(newGapDistance, WallEndType.Start, doc);
            ChangeGapDistanceOneEnd(newGapDistance, WallEndType.End, doc);
        }

        private void ChangeGapDistanceOneEnd(double newGapDistance, WallEndType endType, Document doc, bool firstTime = true)
        {
            // Only ends whose record exists and whose wall-across-the-gap UID is not blank are
            // changed.
            if ( WallEndsSplits != null && WallEndsSplits.ContainsKey(endType) && WallEndsSplits[endType] != null)
            {
                double realGapDistance = 0;
                double gapDifference = newGapDistance - WallEndsSplits[endType].GapDistance;
                
                if (!String.IsNullOrWhiteSpace(WallEndsSplits[endType].SplittedWallAfterGapUID))
                {
                    Wall wall = WallUtilities.GetWall(WallEndsSplits[endType].WallUID, doc);
                    
                    // A result of -1 means the gap could not be measured, and then nothing is
                    // moved.
                    realGapDistance = RecalculateGapDistance(wall, endType, doc);
                    double unSpliittedPart = realGapDistance - newGapDistance;

                    if(realGapDistance != -1) 
                    {
                        // This is half the change from the measured gap to the new gap. Example:
                        // measured 4 and new 6 gives 1, so this end is shortened by 1. Measured 4
                        // and new 2 gives -1, so this end is lengthened by 1.
                        gapDifference = -(realGapDistance - newGapDistance) / 2;
                        if (wall != null)
                        {
                            XYZ newPoint = null;
                            if (gapDifference > 0)
                            {
                                newPoint = WallUtilities.MakeWallShorter(wall, (int)endType, gapDifference, doc);
                            }
                            else
                            {
                                gapDifference = Math.Abs(gapDifference);
                                newPoint = WallUtilities.MakeWallLonger(wall, (int)endType, gapDifference, doc);
                            }

                            // A null point means the wall's location is not a straight line and
                            // was not moved, so the stored gap stays as it was.
                            if (newPoint != null)
                            {
                                WallEndsSplits[endType].GapDistance = newGapDistance;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 when the wall end has no point, the wall across the gap is gone, or the end
        /// is not on the extended line of the wall across the gap.
        /// </summary>
        private double RecalculateGapDistance(Wall wall, WallEndType endType, Document doc)
        {
            // Reads this wall's end point and checks whether it lies on the extended line of the
            // wall across the gap. If it does, it measures from that point to the attached wall's
            // facing end.
            XYZ point = WallUtilities.GetWallEndPoint(wall, (int)endType);
            LocationCurve lc = Geometry.LocationUtils.GetLocationCurve(wall);
            if (point != null)
            {
                Wall attachedWall = WallUtilities.GetWall(WallEndsSplits[endType].SplittedWallAfterGapUID, doc);
                if (attachedWall == null)
                {
                    return -1;
                }
                LocationCurve attchedWallLc = Geometry.LocationUtils.GetLocationCurve(attachedWall);

                Curve extendedCurve = WallUtilities.LengthenCurve(attchedWallLc.Curve, doc);
                XYZ pointProjected = Geometry.ProjectionUtils.GetPointProjected(extendedCurve, point);
                // The projection equals the point only when the end lies on the extended line,
                // within Revit's point tolerance.
                if (pointProjected != null && pointProjected.IsAlmostEqualTo(point))
                {
                    XYZ unitVector = Geometry.VectorUtils.GetVector(point, pointProjected);
                    
                    XYZ wallDirection = (lc.Curve as Line)?.Direction;

                    // The attached wall's facing end is its opposite end, so Start pairs with End
                    // and End pairs with Start.
                    WallEndType end = WallEndType.Start;
                    if (endType == WallEndType.Start)
                        end = WallEndType.End;

                    return GetGapDistanceBetweenWalls(wall, attachedWall, endType, end, doc);
                }
                return -1;
            }
            return -1;
        }

        private double GetGapDistanceBetweenWalls(Wall wall0, Wall wall1, WallEndType wall0EndType, WallEndType wall1EndType, Document doc)
        {

            // Measures between the two end points with VectorUtils along wall0's location-line
            // vector. The vector is reversed when wall0's Start faces wall1's End.
            XYZ wallEndPoint0 = WallUtilities.GetWallEndPoint(wall0, (int)wall0EndType);
            XYZ wallEndPoint1 = WallUtilities.GetWallEndPoint(wall1, (int)wall1EndType);

            double gapDistance = -1;
            if (wall0EndType == WallEndType.Start && wall1EndType == WallEndType.End)
            {
                gapDistance = Geometry.VectorUtils.GetDistanceByVector(wallEndPoint0, wallEndPoint1, GalleTor.Geometry.LocationUtils.GetVectorOfElementLocationLine(wall0).Negate(), -1);
            }
            else
            {
                gapDistance = Geometry.VectorUtils.GetDistanceByVector(wallEndPoint0, wallEndPoint1, GalleTor.Geometry.LocationUtils.GetVectorOfElementLocationLine(wall0), -1);
            }
            
            return gapDistance;
        }
    }
    /// <summary>
    /// Split data for one wall end. WallUID names the wall whose end is moved,
    /// SplittedWallAfterGapUID names the wall across the gap, and GapDistance is the gap last
    /// applied, in feet. A public parameterless constructor and read-write properties give it the
    /// shape XML serializers build objects from.
    /// </summary>
    public class WallSplitPersitInfo
    {
        public WallSplitPersitInfo()
        {

        }

        private string _originalWallUID;
        public string OriginalWallUID
        {
            get { return _originalWallUID; }
            set { _originalWallUID = value; }
        }


        private string _wallUID;
        public string WallUID
        {
            get { return _wallUID; }
            set { _wallUID = value; }
        }


        private double _gapDistance;
        public double GapDistance
        {
            get { return _gapDistance; }
            set { _gapDistance = value; }
        }

        private string _splittedWallAfterGapUID;
        public string SplittedWallAfterGapUID
        {
            get { return _splittedWallAfterGapUID; }
            set { _splittedWallAfterGapUID = value; }
        }

    }
}
