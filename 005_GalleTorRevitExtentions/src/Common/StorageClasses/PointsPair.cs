using System;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.StorageClasses
{
    /// <summary>
    /// Two points, such as the ends of an edge or of an axis.
    /// </summary>
    public class PointsPair
    {
        public XYZ Point0 { get; set; }
        public XYZ Point1 { get; set; }

        /// <summary>For XML serialization, as a cutting element's IFC data is stored with its pair.</summary>
        public PointsPair()
        {
        }

        public PointsPair(XYZ point0, XYZ point1)
        {
            Point0 = point0;
            Point1 = point1;
        }

        public double GetDistance()
        {
            return Point0.DistanceTo(Point1);
        }

        /// <summary>
        /// The distance rounded to the digits, so that equal lengths compare equal.
        /// </summary>
        public double GetDistance(int digits)
        {
            return Math.Round(GetDistance(), digits);
        }

        /// <summary>
        /// The unit vector from Point0 to Point1.
        /// </summary>
        public XYZ GetVector()
        {
            return (Point1 - Point0).Normalize();
        }

        public Line ToLine(Document document)
        {
            return Line.CreateBound(Point0, Point1);
        }

        /// <summary>
        /// The line from the lower point to the higher one.
        /// </summary>
        public Line ToLinePositiveZ(Document document)
        {
            return Point0.Z <= Point1.Z ? Line.CreateBound(Point0, Point1) : Line.CreateBound(Point1, Point0);
        }
    }
}
