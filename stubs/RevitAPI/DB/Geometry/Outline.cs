// Stand-in for the Revit API (Autodesk.Revit.DB.Outline): an axis-aligned box, written from the callers.
using System;

namespace Autodesk.Revit.DB
{
    // A positive tolerance widens the tests.
    public class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint)
        {
            MinimumPoint = minimumPoint;
            MaximumPoint = maximumPoint;
        }

        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }

        public bool IsEmpty => MinimumPoint.X > MaximumPoint.X || MinimumPoint.Y > MaximumPoint.Y || MinimumPoint.Z > MaximumPoint.Z;

        public void AddPoint(XYZ point)
        {
            XYZ lo = MinimumPoint, hi = MaximumPoint;
            MinimumPoint = new XYZ(Math.Min(lo.X, point.X), Math.Min(lo.Y, point.Y), Math.Min(lo.Z, point.Z));
            MaximumPoint = new XYZ(Math.Max(hi.X, point.X), Math.Max(hi.Y, point.Y), Math.Max(hi.Z, point.Z));
        }

        public bool Contains(XYZ point, double tolerance) =>
            Within(MinimumPoint, point, tolerance) && Within(point, MaximumPoint, tolerance);

        public bool ContainsOtherOutline(Outline outline, double tolerance) =>
            Within(MinimumPoint, outline.MinimumPoint, tolerance) && Within(outline.MaximumPoint, MaximumPoint, tolerance);

        public bool Intersects(Outline outline, double tolerance) =>
            Within(MinimumPoint, outline.MaximumPoint, tolerance) && Within(outline.MinimumPoint, MaximumPoint, tolerance);

        // Each coordinate of low is at most the same coordinate of high, plus tolerance.
        private static bool Within(XYZ low, XYZ high, double tolerance) =>
            low.X <= high.X + tolerance && low.Y <= high.Y + tolerance && low.Z <= high.Z + tolerance;
    }
}
