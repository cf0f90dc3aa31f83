using Autodesk.Revit.DB;

namespace GalleTor.MepUtils
{
    /// <summary>
    /// Two connectors that were connected to each other.
    /// </summary>
    public class ConnectorsPair
    {
        public ConnectorsPair(Connector first, Connector second)
        {
            First = first;
            Second = second;
        }

        public Connector First { get; set; }
        public Connector Second { get; set; }
    }
}
