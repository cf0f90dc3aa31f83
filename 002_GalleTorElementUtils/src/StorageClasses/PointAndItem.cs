using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils.StorageClasses
{
    /// <summary>
    /// A point that stands for an item, for sorting items by where they lie.
    /// </summary>
    public class PointAndItem
    {
        public XYZ Point { get; set; }
    }
}
