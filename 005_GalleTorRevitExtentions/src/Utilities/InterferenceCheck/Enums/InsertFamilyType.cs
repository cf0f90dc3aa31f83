namespace GalleTor.Revit.Extentions.Utilities.InterferenceCheck.Enums
{
    /// <summary>How a rule's element is placed: at a point, or along a line.</summary>
    public enum InsertFamilyType
    {
        Point = 0,
        Line = 1
    }
}
