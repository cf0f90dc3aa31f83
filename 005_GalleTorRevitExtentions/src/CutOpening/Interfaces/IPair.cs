namespace GalleTor.Revit.Extentions.CutOpening.Interfaces
{
    /// <summary>A pair of a cutting element and the element it cuts.</summary>
    public interface IPair
    {
    }
}
