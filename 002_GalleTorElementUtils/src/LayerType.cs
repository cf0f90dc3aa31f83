namespace GalleTor.ElementUtils
{
    /// <summary>
    /// Which faces of a host object are meant.
    /// </summary>
    public enum LayerType
    {
        Top,
        Bottom,
        Interior,
        Exterior,
        Side
    }
}
