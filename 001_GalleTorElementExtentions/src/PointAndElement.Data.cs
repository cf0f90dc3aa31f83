using Autodesk.Revit.DB;

namespace GalleTor.ElementExtentions
{
    public partial class PointAndElement
    {
        /// <summary>What else the caller keeps with the point (for a window projected on a wall, its centre).</summary>
        public object AdditionalData { get; }

        public PointAndElement(XYZ point, Element element, object additionalData)
            : this(point, element)
        {
            AdditionalData = additionalData;
        }
    }
}
