using Ac.Mui;

namespace GalleTor.Revit.Extentions.Resources.ML
{
    /// <summary>
    /// The text of a string key of the add-in's string tables.
    /// </summary>
    public static class ML
    {
        public static string GetString(string key)
        {
            return Localization.GetString(key);
        }
    }
}
