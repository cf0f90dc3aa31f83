namespace GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses
{
    /// <summary>
    /// The kind of a truss member: a plate (chord, P in CncConnectionType) or a stud (web, S).
    /// </summary>
    public enum CNCElementType
    {
        PLATE,
        STUD_MIDDLE
    }
}
