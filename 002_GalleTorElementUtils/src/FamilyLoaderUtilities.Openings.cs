using System.IO;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public static partial class FamilyLoaderUtilities
    {
        /// <summary>
        /// Loads the family file into the document, or (with overwrite) reloads a loaded family of the same name
        /// with its parameter values. The outcome goes into loadFamilyResult: Loaded, NotLoaded when a family of the
        /// name was there and not overwritten, Error for a missing file or a failed load. The component name and
        /// showMessages are the caller's for messages, which this load doesn't show.
        /// </summary>
        public static Family LoadFamily(Document document, string fullPath, bool overwrite, ref LoadFamilyResult loadFamilyResult, string componentName, bool showMessages)
        {
            loadFamilyResult = LoadFamilyResult.Error;
            if (!File.Exists(fullPath))
                return null;
            Family family;
            if (document.LoadFamily(fullPath, new OverwriteFamilyLoadOptions(overwrite), out family))
            {
                loadFamilyResult = LoadFamilyResult.Loaded;
                return family;
            }
            if (!overwrite)
            {
                family = CollectorUtils.GetFamilyByName(document, Path.GetFileNameWithoutExtension(fullPath));
                if (family != null)
                    loadFamilyResult = LoadFamilyResult.NotLoaded;
            }
            return family;
        }
    }
}
