using System;

namespace GalleTor.Utilities
{
    public static class StringUtils
    {
        /// <summary>
        /// True when text starts with start.
        /// </summary>
        public static bool CompareByLeft(string text, string start)
        {
            return text != null && start != null && text.StartsWith(start, StringComparison.Ordinal);
        }
    }

    public static class InputOutputUtilities
    {
        public static bool FileExists(string path)
        {
            return !string.IsNullOrEmpty(path) && System.IO.File.Exists(path);
        }

        /// <summary>The file name with its extension; an empty path gives an empty name.</summary>
        public static string GetFileName(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : System.IO.Path.GetFileName(path.Replace('\\', '/'));
        }
    }
}
