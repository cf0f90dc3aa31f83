/*
 * Orders PointAndItem entries by their points, handing each comparison to an
 * XYZ_ByDirectionComparer built from the constructor's direction.
 */
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Geometry.Comparers;

using Autodesk.Revit.DB;

using System.Collections.Generic;

namespace GalleTor.ElementUtils.Comparers
{
    public class PointAndEdgeDirectionComaparer : IComparer<PointAndItem>
    {
        private XYZ_ByDirectionComparer _xyzComparer;

        public PointAndEdgeDirectionComaparer(XYZ direction, Document doc)
        {
            _xyzComparer = new XYZ_ByDirectionComparer(direction);
        }

        public int Compare(PointAndItem x, PointAndItem y)
        {
            try
            {
                return _xyzComparer.Compare(x.Point, y.Point);
            }
            catch
            {

            }
            // Any exception, such as a null entry, makes the pair count as equal.
            return 0;
        }
    }
}
