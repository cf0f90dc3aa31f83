using System.Xml.Serialization;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// The settings of one virtual grid (the defaults' spacing and elevation) with its rectangle: the origin
    /// corner, the X direction and the lengths along X and Y. Stored as XML on each member of the grid.
    /// </summary>
    public class VirtualGridInfo : VirtualGridInfoDefaults
    {
        public VirtualGridInfo() { }

        public VirtualGridInfo(Element host, bool wallBased = false)
        {
            VirtualGridInfoDefaults defaults = wallBased
                ? GetVirtualGridDefaultsWall(host != null ? host.Document : null)
                : GetVirtualGridDefaultsSpace(host != null ? host.Document : null);
            CopyFrom(defaults);
            WallBased = wallBased;
            if (host != null)
            {
                HostId = host.Id.IntegerValue;
                HostIsLinked = host.Document.IsLinked;
            }
        }

        public void CopyFrom(VirtualGridInfoDefaults defaults)
        {
            Throw = defaults.Throw;
            Distance_X = defaults.Distance_X;
            Distance_Y = defaults.Distance_Y;
            Distances_Round_To = defaults.Distances_Round_To;
            Min_Distance_From_Wall = defaults.Min_Distance_From_Wall;
            Diffuser_Elevation = defaults.Diffuser_Elevation;
            MaximumCountX = defaults.MaximumCountX;
            MaximumCountY = defaults.MaximumCountY;
        }

        public bool WallBased { get; set; }
        public WallEndType WallEnd { get; set; } = WallEndType.Start;
        public int HostId { get; set; } = -1;
        public bool HostIsLinked { get; set; }
        public int ReferencePlaneId { get; set; } = -1;
        public bool FaceBasedReplaceWithFloor { get; set; }
        public double Length_X { get; set; }
        public double Length_Y { get; set; }

        public double OriginX { get; set; }
        public double OriginY { get; set; }
        public double OriginZ { get; set; }
        public double DirectionX { get; set; } = 1;
        public double DirectionY { get; set; }

        [XmlIgnore]
        public XYZ Origin
        {
            get { return new XYZ(OriginX, OriginY, OriginZ); }
            set { OriginX = value.X; OriginY = value.Y; OriginZ = value.Z; }
        }

        /// <summary>The grid's X axis, horizontal; Y is Z × X in a space and Z on a wall.</summary>
        [XmlIgnore]
        public XYZ Direction
        {
            get { return new XYZ(DirectionX, DirectionY, 0); }
            set { XYZ d = new XYZ(value.X, value.Y, 0).Normalize(); DirectionX = d.X; DirectionY = d.Y; }
        }
    }
}
