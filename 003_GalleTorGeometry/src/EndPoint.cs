/*
 * Pairs an integer index with a Revit XYZ point, both settable after construction.
 */
using Autodesk.Revit.DB;

namespace GalleTor.Geometry
{
    public class EndPoint
    {
        public int EndIndex { get; set; }

        public XYZ Point { get; set; }

        public EndPoint(int endIndex, XYZ point)
        {
            this.EndIndex = endIndex;
            this.Point = point;
        }
    }
}
