using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.StorageClasses
{
    /// <summary>
    /// The shape of a MEP section.
    /// </summary>
    public enum Shape
    {
        None,
        Undefined,
        Rectangular,
        Round,
        Oval
    }

    /// <summary>
    /// What is read from a placeholder solid to insert a MEP curve in its place: the category, the
    /// section's shape and sizes, the axis end points and the element it was read from.
    /// </summary>
    public class InsertElementData
    {
        public BuiltInCategory Category { get; set; }
        public Shape Shape { get; set; }
        public double Dimention0 { get; set; }
        public double Dimention1 { get; set; }
        public PointsPair LocationPoints { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public Element CreatedFrom { get; set; }
    }
}
