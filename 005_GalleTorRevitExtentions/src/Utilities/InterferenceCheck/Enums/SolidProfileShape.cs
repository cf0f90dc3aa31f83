namespace GalleTor.Revit.Extentions.Utilities.InterferenceCheck.Enums
{
    /// <summary>The solid a rule checks around its element.</summary>
    public enum SolidProfileShape
    {
        ElementSolid = 0,
        Prism = 1,
        Cilinder = 2,
        Sphere = 3,
        HalfSphere = 4
    }
}
