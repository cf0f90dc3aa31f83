using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils.StorageClasses
{
    /// <summary>
    /// A point (or vector) that serializes to XML, as its three coordinates.
    /// </summary>
    public class XYZPoint
    {
        public double X;
        public double Y;
        public double Z;

        public XYZPoint()
        {
        }

        public XYZPoint(XYZ point)
        {
            X = point.X;
            Y = point.Y;
            Z = point.Z;
        }

        [System.Xml.Serialization.XmlIgnore]
        public XYZ XYZ
        {
            get { return GetXYZ(); }
        }

        public XYZ GetXYZ()
        {
            return new XYZ(X, Y, Z);
        }
    }
}
