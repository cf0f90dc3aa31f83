using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    /// <summary>
    /// The extension forms of the LevelUtils helpers.
    /// </summary>
    public static class LevelExtensions
    {
        public static Level GetLevel(this Element element) => LevelUtils.GetLevel(element);
        public static Level GetLevelByElementInfoCS(this Element element) => LevelUtils.GetLevel(element);
    }
}
