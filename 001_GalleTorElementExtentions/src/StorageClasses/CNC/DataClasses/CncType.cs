namespace GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses
{
    /// <summary>
    /// The CNC export the joints are classified for. The code passes it through and names no kind
    /// of export yet, and the joint geometry does not depend on it.
    /// </summary>
    public enum CncType
    {
    }
}
