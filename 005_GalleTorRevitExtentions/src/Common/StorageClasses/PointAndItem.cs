/*
 * A mutable pair of a point and a value of any type T, both set by the constructor and replaceable
 * through their properties.
 */
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.StorageClasses
{
    public class PointAndItem<T>
    {
        private XYZ point;

        public XYZ Point
        {
            get { return point; }
            set { point = value; }
        }
        private T item;

        public T Item
        {
            get { return item; }
            set { item = value; }
        }

        public PointAndItem(XYZ point, T item)
        {
            this.point = point;
            this.item = item;
        }
    }
}
