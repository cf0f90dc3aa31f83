using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;

namespace GalleTor.Revit.Extentions.BID.WallJoins
{
    /// <summary>
    /// Two walls joined at one place: Wall0 at its end Wall0EndType, Wall1 at Wall1EndType. In a T
    /// connection Wall0 is the wall whose end meets the side of Wall1, and Wall1EndType is Midlle.
    /// </summary>
    public class WallsToConnectJoin
    {
        public WallConnectionType connectionType;

        public Wall Wall0;
        public Wall Wall1;

        public WallEndType Wall0EndType;
        public WallEndType Wall1EndType;

        public Wall TTypeJoiner
        {
            get { return this.Wall0; }
        }

        public Wall TTypeJoinsTo
        {
            get { return this.Wall1; }
        }

        internal bool IsSameJoin(WallsToConnectJoin other)
        {
            return (other.Wall0.Id == this.Wall0.Id && other.Wall0EndType == this.Wall0EndType && other.Wall1.Id == this.Wall1.Id && other.Wall1EndType == this.Wall1EndType)
                || (other.Wall0.Id == this.Wall1.Id && other.Wall0EndType == this.Wall1EndType && other.Wall1.Id == this.Wall0.Id && other.Wall1EndType == this.Wall0EndType);
        }
    }
}
