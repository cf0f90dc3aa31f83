// Stand-in for the Revit API (FamilyInstance.flipHand, flipFacing, HandFlipped, FacingFlipped, FromRoom, ToRoom): a
// flip turns the instance over its own Y-Z plane (hand) or X-Z plane (facing), so its HandOrientation or
// FacingOrientation and its geometry follow; the rooms are those on either side of a door or window.
namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance
    {
        internal bool handFlipped, facingFlipped;

        public bool HandFlipped => handFlipped;
        public bool FacingFlipped => facingFlipped;

        public void flipHand() { Document?.CheckModifiable(); handFlipped = !handFlipped; }
        public void flipFacing() { Document?.CheckModifiable(); facingFlipped = !facingFlipped; }

        // Applied before the instance's turn, in the family's coordinates.
        internal Transform Flips => new Transform(XYZ.Zero, handFlipped ? -XYZ.BasisX : XYZ.BasisX, facingFlipped ? -XYZ.BasisY : XYZ.BasisY, XYZ.BasisZ);

        // The room on the facing side and the one behind, half a foot beyond the host wall's faces, in the last phase.
        public Architecture.Room ToRoom => RoomBeside(1);
        public Architecture.Room FromRoom => RoomBeside(-1);

        Architecture.Room RoomBeside(int side)
        {
            if (!(Location is LocationPoint lp) || Document == null) return null;
            double reach = ((Host as Wall)?.Width ?? 0) / 2 + 0.5;
            return Document.GetRoomAtPoint(lp.Point + FacingOrientation * (side * reach));
        }
    }
}
