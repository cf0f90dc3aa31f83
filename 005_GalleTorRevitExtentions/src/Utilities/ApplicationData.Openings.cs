using System.IO;

namespace GalleTor.Revit.Extentions.Utilities
{
    public static partial class ApplicationData
    {
        /// <summary>
        /// Copies the file into the settings folder under the given name (replacing an older copy) and gives the
        /// copy's path; null when the file can't be copied.
        /// </summary>
        public static string CopyFile2IsolatedStorage(string fullPath, string fileName)
        {
            try
            {
                string target = GetFileName(fileName, true);
                File.Copy(fullPath, target, true);
                return target;
            }
            catch (IOException)
            {
            }
            catch (System.UnauthorizedAccessException)
            {
            }
            return null;
        }
    }
}
