using Autodesk.Revit.DB;

namespace GalleTor.ElementExtentions
{
    /// <summary>A point and the element it was taken from.</summary>
    public partial class PointAndElement
    {
        public XYZ Point { get; }
        public Element Element { get; }

        public PointAndElement(XYZ point, Element element)
        {
            Point = point;
            Element = element;
        }
    }
}
