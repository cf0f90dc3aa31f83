using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;

namespace GalleTor.Revit.Extentions.BID.WallJoins
{
    /// <summary>
    /// A wall and the end of it that takes part in a join; stored with the wall ends, so the id is kept
    /// as its integer value.
    /// </summary>
    public class IdWallEndType
    {
        public int WallId { get; set; }

        public WallEndType EndType { get; set; }

        public IdWallEndType()
        {
        }

        public IdWallEndType(ElementId wallId, WallEndType endType)
        {
            this.WallId = wallId.IntegerValue;
            this.EndType = endType;
        }

        /// <summary>
        /// Null when the wall is no longer in the document.
        /// </summary>
        public Wall GetWall(Document doc)
        {
            return WallUtilities.GetWall(new ElementId(this.WallId), doc);
        }
    }
}
