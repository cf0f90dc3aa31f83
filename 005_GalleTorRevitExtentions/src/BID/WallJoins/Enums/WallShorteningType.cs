namespace GalleTor.Revit.Extentions.BID.WallJoins.Enums
{
    /// <summary>
    /// Specify where and how walls need to be shortened
    /// </summary>
    public enum WallShorteningType
    {
        AtStartPoint,
        AtEndPoint,
        AtBothEnds,
        ShorthenOneEnd,
        LenthenOneEnd
    }
}
