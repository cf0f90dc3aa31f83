using System.IO;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public static class LibraryUtilities
    {
        /// <summary>
        /// The library folder for the display units: its "Metric" or "Imperial" subfolder when there is one,
        /// else the library folder itself (whose files carry the M_ and I_ prefixes); with endWithSeparator the
        /// path ends with a directory separator.
        /// </summary>
        public static string GetLibraryLocation(DisplayUnit displayUnitSystem, string libraryPath, bool endWithSeparator)
        {
            string location = libraryPath ?? "";
            string unitFolder = Path.Combine(location, displayUnitSystem == DisplayUnit.IMPERIAL ? "Imperial" : "Metric");
            if (Directory.Exists(unitFolder))
            {
                location = unitFolder;
            }
            if (endWithSeparator && location.Length > 0 && !location.EndsWith(Path.DirectorySeparatorChar.ToString()) && !location.EndsWith("/") && !location.EndsWith("\\"))
            {
                location += Path.DirectorySeparatorChar;
            }
            return location;
        }
    }
}
