using Autodesk.Revit.DB;
using System;

namespace GalleTor.Geometry
{
    /// <summary>
    /// An axis-aligned box given by two opposite corners, in either order.
    /// </summary>
    public class XYZBox
    {
        public XYZ P1 { get; set; }
        public XYZ P2 { get; set; }

        public XYZBox(XYZ p1, XYZ p2)
        {
            P1 = p1;
            P2 = p2;
        }

        /// <summary>
        /// Whether the segment between the curve's end points meets the box; touching a face
        /// counts.
        /// </summary>
        public virtual bool IsIntersecting(Curve curve)
        {
            XYZ min = PointUtils.GetXYZMin(P1, P2);
            XYZ max = PointUtils.GetXYZMax(P1, P2);
            XYZ start = curve.GetEndPoint(0);
            XYZ delta = curve.GetEndPoint(1) - start;
            // The part of the segment (0..1) inside each pair of faces; the three parts must
            // overlap.
            double enter = 0, leave = 1;
            double[] s = { start.X, start.Y, start.Z }, d = { delta.X, delta.Y, delta.Z };
            double[] lo = { min.X, min.Y, min.Z }, hi = { max.X, max.Y, max.Z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12)
                {
                    if (s[i] < lo[i] || s[i] > hi[i])
                        return false;
                    continue;
                }
                double t1 = (lo[i] - s[i]) / d[i], t2 = (hi[i] - s[i]) / d[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                leave = Math.Min(leave, Math.Max(t1, t2));
                if (enter > leave)
                    return false;
            }
            return true;
        }
    }
}
