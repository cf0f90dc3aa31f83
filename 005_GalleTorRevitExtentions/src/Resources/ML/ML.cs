using Ac.Mui;

namespace GalleTor.Revit.Extentions.Resources.ML
{
    /// <summary>The tools' texts: a key of the classes beside it (AreasCalculator.labelDoors, …) read through Localization.</summary>
    public static class ML
    {
        public static string GetString(string key)
        {
            return Localization.GetString(key);
        }
    }
}
