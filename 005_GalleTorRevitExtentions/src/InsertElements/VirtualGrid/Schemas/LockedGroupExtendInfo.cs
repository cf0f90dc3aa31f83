namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Schemas
{
    /// <summary>
    /// How a locked group grows with its grid: new grid points get elements (ExtendX, ExtendY) or stay empty.
    /// </summary>
    public class LockedGroupExtendInfo
    {
        public bool ExtendX { get; set; } = true;
        public bool ExtendY { get; set; } = true;
    }
}
