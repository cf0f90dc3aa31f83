/*
 * Represents a box given by four corner points and tests it against curves and other boxes in its
 * own rotated frame. The constructor builds a transform t from the element's facing and width
 * directions. Every test maps the curve ends and the corners through t.Inverse, takes the
 * componentwise min and max of the mapped corners as an axis-aligned box, and hands that box to
 * IntersectUtil. The flag passed to IntersectUtil.IsLineIntersectingBox decides whether merely
 * touching the box counts. The tests catch exceptions and fall back to a default result instead of
 * throwing.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.Geometry;
namespace GalleTor.Revit.Extentions.Calculate.Intersections
{
    public class OrientedXYZBox : XYZBox
    {
        public bool IsGap = false;
        /// <summary>
        /// Rotation from the box's local frame to world coordinates; its inverse maps points into
        /// the frame where the box edges run along the axes. Set only in the constructor.
        /// </summary>
        Transform t;        
        XYZ _p3, _p4;
        public string OpeningUID = "";
        /// <summary>
        /// P3 and P4 complete the four corners together with the base P1 and P2; all four feed the
        /// local min/max box.
        /// </summary>
        public XYZ P3 { get { return _p3; } set { _p3 = value; } }
        public XYZ P4 { get { return _p4; } set { _p4 = value; } }
        public OrientedXYZBox(XYZ p1,XYZ p2, XYZ p3, XYZ p4, XYZ facingDirection, XYZ widthDirection, bool isNotVerticalElement = false) : base(p1,p2)
        {
            _p3 = p3;
            _p4 = p4;
            var middle = p1.GetMiddlePoint(p2);
            XYZ AxisToAlign = new XYZ(0, -1, 0);
            // For elements that are not vertical, the frame comes directly from the width and
            // facing directions, and the rotation set-up below is skipped.
            if (isNotVerticalElement)
            {
                t = TransformUtils.GetTransformToXYPlane(widthDirection, facingDirection, null).Inverse;
                return;
            }
            // A facing direction along plus or minus Z gives no horizontal orientation, so the
            // width direction is measured from X instead; otherwise the facing is measured from
            // -Y. Example: facing +X gives an angle of 90 degrees about Z, and t.Inverse turns +X
            // back onto -Y.
            if (facingDirection.IsVectorsEqualAnySide(XYZ.BasisZ))
            {
                double angle;
                AxisToAlign = new XYZ(1, 0, 0);
                angle = AxisToAlign.AngleOnPlaneTo(widthDirection, XYZ.BasisZ);
                t = Transform.CreateRotationAtPoint(XYZ.BasisZ, angle, XYZ.Zero);
            }
            else
            {
                double angle;
                angle = AxisToAlign.AngleOnPlaneTo(facingDirection, XYZ.BasisZ);
                t = Transform.CreateRotationAtPoint(XYZ.BasisZ, angle, XYZ.Zero);
            }

        }

        /// <summary>
        /// addZ widens the local box by 20 units below and above. includeIntersectionsOnEdge
        /// becomes checkForIsEqual: true accepts a start point inside or on the box as well as edge
        /// and corner hits, while false rejects hits that only graze a face, edge or corner.
        /// </summary>
        public bool IsIntersecting(Curve curve, bool addZ, bool includeIntersectionsOnEdge = true)
        {
            try
            {
                var localCurveDirection = t.Inverse;

                var B1 = localCurveDirection.OfPoint(curve.GetEndPoint(0));
                var B2 = localCurveDirection.OfPoint(curve.GetEndPoint(1));
                XYZ Hit = null;

                var P1p = localCurveDirection.OfPoint(P1);
                var P2p = localCurveDirection.OfPoint(P2);
                var P3p = localCurveDirection.OfPoint(P3);
                var P4p = localCurveDirection.OfPoint(P4);
                var min = new XYZ[] { P1p, P2p, P3p, P4p }.GetXYZMinFromMany();
                var max = new XYZ[] { P1p, P2p, P3p, P4p }.GetXYZMaxFromMany();
                if (addZ)
                {
                    min = min.GetXYZWithZ(min.Z - 20);
                    max = max.GetXYZWithZ(max.Z + 20);
                }
                // The mapped curve ends, held in the locals B1 and B2, form the segment; min and
                // max form the box.
                return IntersectUtil.IsLineIntersectingBox(min, max, B1, B2, ref Hit, includeIntersectionsOnEdge);
            }
            catch
            {                
            }
            return false;
        }

        /// <summary>
        /// Same test without widening, and always in inclusive mode.
        /// </summary>
        public override bool IsIntersecting(Curve curve)
        {
            try
            {               
                XYZ Hit = null;
                XYZ curveStartPoint;
                XYZ PPP1;
                XYZ PPP2;
                XYZ curveEndPoint;
                GetPointsTransformed(out curveStartPoint, curve, out curveEndPoint, out PPP1, out PPP2);

                return IntersectUtil.IsLineIntersectingBox(PPP1, PPP2, curveStartPoint, curveEndPoint, ref Hit, true);
            }
            catch
            {

            }
            return false;
        }

        private void GetPointsTransformed(out XYZ curveStartPoint, Curve curve, out XYZ curveEndPoint, out XYZ PPP1, out XYZ PPP2)
        {
            GetCurvePointsTransformed(out curveStartPoint, curve, out curveEndPoint);
            GetBoxPointsTransformed(out PPP1, out PPP2);
        }

        private void GetCurvePointsTransformed(out XYZ curveStartPoint, Curve curve, out XYZ curveEndPoint)
        {
            var localCurveDirection = t.Inverse;
            curveStartPoint = localCurveDirection.OfPoint(curve.GetEndPoint(0));
            curveEndPoint = localCurveDirection.OfPoint(curve.GetEndPoint(1));
        }

        /// <summary>
        /// Gives the local axis-aligned box: min and max are taken per coordinate over the four
        /// mapped corners, so the box encloses them even when P1 and P2 are not opposite corners.
        /// </summary>
        public void GetBoxPointsTransformed(out XYZ PPP1,out XYZ PPP2 )
        {
            var localCurveDirection = t.Inverse;
            var P1 = localCurveDirection.OfPoint(this.P1);
            var P2 = localCurveDirection.OfPoint(this.P2);
            var P3 = localCurveDirection.OfPoint(this.P3);
            var P4 = localCurveDirection.OfPoint(this.P4);
            PPP1 = new XYZ[] { P1, P2, P3, P4 }.GetXYZMinFromMany();
            PPP2 = new XYZ[] { P1, P2, P3, P4 }.GetXYZMaxFromMany();
        }

        /// <summary>
        /// True only when both curve ends lie inside or on the local box.
        /// </summary>
        public bool IsInBox(Curve curve)
        {
            try
            {
                XYZ curveStartPoint;
                XYZ PPP1;
                XYZ PPP2;
                XYZ curveEndPoint;
                GetPointsTransformed(out curveStartPoint, curve, out curveEndPoint, out PPP1, out PPP2);
                return IntersectUtil.IsInBox(PPP1, PPP2, curveStartPoint, curveEndPoint);
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Works in this box's local frame. It drops a ray 999 units along local -Z from the other
        /// box's min corner, then from its max corner, against this box. If neither hits, it casts
        /// a ray 999 units up from this box's centre against the other box. All three use strict
        /// mode, so grazing contact does not count.
        /// </summary>
        public bool IsPassedBoxAbove(OrientedXYZBox box, XYZ topDirection)
        {
            var intersects = false;
            try
            {
                XYZ PPP1_box;
                XYZ PPP2_box;
                var localBoxDirection = t.Inverse;
                var boxCorners = new XYZ[] { localBoxDirection.OfPoint(box.P1), localBoxDirection.OfPoint(box.P2), localBoxDirection.OfPoint(box.P3), localBoxDirection.OfPoint(box.P4) };
                PPP1_box = boxCorners.GetXYZMinFromMany();
                PPP2_box = boxCorners.GetXYZMaxFromMany();

                
                XYZ PPP1;
                XYZ PPP2;
                GetBoxPointsTransformed(out PPP1, out PPP2);

                XYZ Hit = null;
                intersects = IntersectUtil.IsLineIntersectingBox(PPP1, PPP2, PPP1_box, PPP1_box+XYZ.BasisZ.Negate()*999,ref Hit, false);
                if (!intersects)
                {
                    intersects = IntersectUtil.IsLineIntersectingBox(PPP1, PPP2, PPP2_box, PPP2_box + XYZ.BasisZ.Negate() * 999, ref Hit, false);
                }
                if (!intersects)
                {
                    var middle_box = GalleTor.Geometry.PointUtils.GetMiddlePoint(PPP1, PPP2);
                    intersects = IntersectUtil.IsLineIntersectingBox(PPP1_box, PPP2_box, middle_box, middle_box + XYZ.BasisZ*999, ref Hit, false);
                }

                
            }
            catch
            {

            }
            // An exception leaves whatever result was reached before it.
            return intersects;
        }

        /// <summary>
        /// Projects the four corners onto the plane through the curve's start with normal
        /// frameNormal, then onto the unbounded line of the curve, and returns the smallest
        /// corner-to-line distance; e.g. corner distances 0.5, 1.2, 0.8 and 2.0 give 0.5.
        /// </summary>
        public static double GetDeltaBetweenBoxAndCurve(Curve curve, OrientedXYZBox box, XYZ frameNormal)
        {
            double result = 0;
            try
            {
                var planeBox = new Plane(frameNormal, curve.GetEndPoint(0));
                var frameCurveLink = LineUtils.MakeLineUnbound(curve as Autodesk.Revit.DB.Line);

                var p1 = ProjectionUtils.PointProjectionOnPlane(planeBox, box.P1);
                var p2 = ProjectionUtils.PointProjectionOnPlane(planeBox, box.P2);
                var p3 = ProjectionUtils.PointProjectionOnPlane(planeBox, box.P3);
                var p4 = ProjectionUtils.PointProjectionOnPlane(planeBox, box.P4);
                var p1_curve = Geometry.ProjectionUtils.GetPointProjected(frameCurveLink, p1);
                var p2_curve = Geometry.ProjectionUtils.GetPointProjected(frameCurveLink, p2);
                var p3_curve = Geometry.ProjectionUtils.GetPointProjected(frameCurveLink, p3);
                var p4_curve = Geometry.ProjectionUtils.GetPointProjected(frameCurveLink, p4);

                // Corners whose projection comes back null are left out; if none remain, delta[0]
                // throws and the result stays 0.
                List<double> delta = new List<double>();
                if (p1_curve != null) delta.Add(p1_curve.DistanceTo(p1));
                if (p2_curve != null) delta.Add(p2_curve.DistanceTo(p2));
                if (p3_curve != null) delta.Add(p3_curve.DistanceTo(p3));
                if (p4_curve != null) delta.Add(p4_curve.DistanceTo(p4));
                delta = ((from z in delta orderby z select z)).ToList();
                result = delta[0];

            }
            catch
            {

            }
            return result;
        }

        /// <summary>
        /// Returns the local-to-world rotation; callers map world points into the box frame with
        /// its Inverse.
        /// </summary>
        public Transform GetTransform()
        {
            return t;
        }
    }
}
