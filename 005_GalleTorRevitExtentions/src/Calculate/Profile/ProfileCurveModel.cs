/*
 * Holds a profile's curves sorted into bottom (cut and uncut), top, left and right groups, plus an
 * optional left-to-right line. IntersectWithTop casts an unbounded line through a point and
 * returns the first top curve hit, or else falls back to a midpoint on the closest top curve.
 * AllCurves and GetTotalCurveCount both gather the groups, but AllCurves takes the cut bottom list
 * and the count takes the uncut one, so the two sizes can differ.
 */
using System.Collections.Generic;
using GalleTor.Geometry;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using System.Linq;
using System;

namespace GalleTor.Revit.Extentions.Calculate.Profile
{
    public class ProfileCurveModel
    {
        #region Attribute
        /// <summary>
        /// Cut bottom curves; only AllCurves reads this list, while GetTotalCurveCount reads the
        /// uncut one.
        /// </summary>
        List<Curve> bottomCurves = new List<Curve>();
        public List<Curve> BottomCurves
        {
            get { return bottomCurves; }
            set { bottomCurves = value; }
        }

        List<Curve> bottomCurvesUnCut = new List<Curve>();
        public List<Curve> BottomCurvesUnCut
        {
            get { return bottomCurvesUnCut; }
            set { bottomCurvesUnCut = value; }
        }
        List<Curve> leftSideCurves = new List<Curve>();
        public List<Curve> LeftSideCurves
        {
            get { return leftSideCurves; }
            set { leftSideCurves = value; }
        }
        List<Curve> rightSideCurves = new List<Curve>();
        public List<Curve> RightSideCurves
        {
            get { return rightSideCurves; }
            set { rightSideCurves = value; }
        }
        List<Curve> topCurves = new List<Curve>();
        public List<Curve> TopCurves
        {
            get { return topCurves; }
            set { topCurves = value; }
        }

        /// <summary>
        /// Null until assigned through LeftToRightLine.
        /// </summary>
        Curve _leftToRightLine;

        #endregion
       /// <summary>
       /// The ray is unbounded, so a hit may lie on either side of mid. The first hit in topCurves
       /// order wins, not the nearest one. Any exception, such as First on an empty topCurves,
       /// returns mid unchanged.
       /// </summary>
       public XYZ IntersectWithTop(XYZ mid, XYZ topDir)
        {
            XYZ result = mid;
            try 
            {
                Line tempRay = LineUtils.NewLineUnbound(mid, topDir);
                foreach (var curve in topCurves)
                {
                    var intersection = IntersectionUtils.GetCurvesIntersectionPoint(curve, tempRay);
                    if (intersection != null) { return intersection; }
                }
                // Fallback when no top curve is hit: each curve is ranked by its nearer endpoint
                // to mid. For example, endpoint distances 3 and 7 give key 3, and 5 and 4 give key
                // 4, so the first curve wins.
                var distances = from curve in topCurves
                                let pnt0 = CurveUtils.GetEndPoint(curve, 0)
                                let pnt1 = CurveUtils.GetEndPoint(curve, 1)
                                let distance1 = mid.DistanceTo(pnt0)
                                let distance2 = mid.DistanceTo(pnt1)
                                let minDistance = Math.Min(distance1, distance2)
                                orderby minDistance ascending
                                select curve;
                var newMid = CurveUtils.GetMiddlePointOfCurve(distances.First());
                result = newMid;
            }
            catch { }
            return result;
        }

        public Curve LeftToRightLine
        {
            get { return _leftToRightLine; }
            set { _leftToRightLine = value; }
        }

        /// <summary>
        /// Adds the uncut bottom count rather than the cut one, so this can differ from
        /// AllCurves.Count.
        /// </summary>
        public int GetTotalCurveCount()
        {
            return bottomCurvesUnCut.Count + topCurves.Count + leftSideCurves.Count + rightSideCurves.Count;
        }

        public List<Curve> AllCurves
        {
            get
            {
                var allCurves = new List<Curve>();
                // Returns a new list on each call, in the order bottom, top, left, right, and
                // skips any group that is null or empty.
                if (!CollectionUtils.IsNullOrEmptyIList(bottomCurves))
                { allCurves.AddRange(bottomCurves); }
                if (!CollectionUtils.IsNullOrEmptyIList(topCurves))
                { allCurves.AddRange(topCurves); }
                if (!CollectionUtils.IsNullOrEmptyIList(leftSideCurves))
                { allCurves.AddRange(leftSideCurves); }
                if (!CollectionUtils.IsNullOrEmptyIList(rightSideCurves))
                { allCurves.AddRange(rightSideCurves); }
                return allCurves;
            }
        }
    }
}
