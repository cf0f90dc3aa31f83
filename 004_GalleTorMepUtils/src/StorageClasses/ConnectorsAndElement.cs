using Autodesk.Revit.DB;

namespace GalleTor.MepUtils.StorageClasses
{
    /// <summary>
    /// A connector of an element and the connector it meets; ChildNode is the pair beyond a
    /// fitting in between.
    /// </summary>
    public class ConnectorsAndElement
    {
        public Connector ComponentConnector { get; set; }
        public Connector ParentConnector { get; set; }
        public ConnectorsAndElement ChildNode { get; set; }
    }
}
