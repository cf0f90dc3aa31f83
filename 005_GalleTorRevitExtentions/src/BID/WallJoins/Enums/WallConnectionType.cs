namespace GalleTor.Revit.Extentions.BID.WallJoins.Enums
{
    /// <summary>
    /// Types of connections between walls.
    /// </summary>
    public enum WallConnectionType
    {
        /// <summary>
        /// Walls are connected at the Start and End points.
        /// </summary>
        EndToEnd,

        /// <summary>
        /// Walls are connected at the End point of one wall to the centreline of the other wall.
        /// </summary>
        TType,

        /// <summary>
        /// Walls are connected at the Start and End points, but with a gap between them where they join up.
        /// </summary>
        EndToEndWithGap,

        /// <summary>
        /// Walls are not connected.
        /// </summary>
        NoConnection,

        /// <summary>
        /// A T connection with a gap between the wall end and the other wall.
        /// </summary>
        TTypeWithGap
    }
}
