namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The text search of the browser's tree, which the browser holds in its field treeSearch; nothing of the
    /// browser calls it, so it has no members yet.
    /// </summary>
    public class TreeSearchText
    {
    }
}
