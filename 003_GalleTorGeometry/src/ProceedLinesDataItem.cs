/*
 * Pairs a Revit line with a Proceeded flag, which starts false and marks the item as visited.
 */
using Autodesk.Revit.DB;

namespace GalleTor.Geometry
{
    public class ProceedLinesDataItem
    {
        public Line Line;
        public bool Proceeded;
        public ProceedLinesDataItem(Line Line)
        {
            this.Line = Line;
            this.Proceeded = false;
        }
    }

}
