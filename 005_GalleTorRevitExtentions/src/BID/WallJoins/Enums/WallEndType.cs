namespace GalleTor.Revit.Extentions.BID.WallJoins.Enums
{
    /// <summary>
    /// Where the junction is at the wall relative to the junction with another wall
    /// </summary>
    public enum WallEndType
    {
        /// <summary>
        /// Invalid is -1, so it lies outside the valid indexes 0 to 2.
        /// </summary>
        Invalid = -1,
        Start = 0,
        End = 1,
        Midlle = 2
    };
}
