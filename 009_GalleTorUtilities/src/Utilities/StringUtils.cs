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
    }
}
