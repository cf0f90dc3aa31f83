using System.IO;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Utilities
{
    public static class BrowseUtilities
    {
        /// <summary>
        /// Asks for a file, starting at the given path; a save dialog when save is set. Gives the chosen path, or
        /// an empty string when the dialog is cancelled.
        /// </summary>
        public static string BrowseForFilePath(string initialPath, string filter, bool save, bool checkFileExists)
        {
            using (FileDialog dialog = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog())
            {
                dialog.Filter = filter;
                dialog.CheckFileExists = checkFileExists;
                if (!string.IsNullOrWhiteSpace(initialPath))
                {
                    string folder = Directory.Exists(initialPath) ? initialPath : Path.GetDirectoryName(initialPath);
                    if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                        dialog.InitialDirectory = folder;
                    if (File.Exists(initialPath))
                        dialog.FileName = Path.GetFileName(initialPath);
                }
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : string.Empty;
            }
        }
    }
}
