namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// The tree of the sprinklers' interference check: each checked element under its grouping fields, with the
    /// elements it hits below it, as the default intersection tree builds it.
    /// </summary>
    internal class SprinklerSystemIntersectTreeViewController : DefaultIntersectTreeViewController
    {
    }
}
