using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.StorageClasses
{
    /// <summary>
    /// Points gathered per plane, by index, such as the corners of the two end profiles of a
    /// placeholder solid.
    /// </summary>
    public class PlaneData
    {
        public class PlaneItem
        {
            public Plane Plane { get; set; }
            public List<XYZ> Points { get; } = new List<XYZ>();
        }

        public SortedDictionary<int, PlaneItem> Items { get; } = new SortedDictionary<int, PlaneItem>();

        public void AddItem(int index, Plane plane, XYZ point)
        {
            PlaneItem item;
            if (!Items.TryGetValue(index, out item))
            {
                item = new PlaneItem { Plane = plane };
                Items.Add(index, item);
            }
            item.Points.Add(point);
        }

        /// <summary>
        /// The centre of each plane's points, each point counted once, in the order of the indexes.
        /// </summary>
        public List<XYZ> GetMidlePoints()
        {
            var result = new List<XYZ>();
            foreach (var item in Items.Values)
            {
                var distinct = new List<XYZ>();
                foreach (var point in item.Points)
                {
                    if (!distinct.Any(p => p.IsAlmostEqualTo(point)))
                        distinct.Add(point);
                }
                result.Add(distinct.Aggregate(XYZ.Zero, (sum, p) => sum + p) / distinct.Count);
            }
            return result;
        }
    }
}
