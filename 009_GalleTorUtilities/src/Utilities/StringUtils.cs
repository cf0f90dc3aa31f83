using System;
using System.Linq;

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

        /// <summary>A copy of the list; an empty one for null.</summary>
        public static System.Collections.Generic.List<string> Clone(System.Collections.Generic.List<string> list)
        {
            return list == null ? new System.Collections.Generic.List<string>() : new System.Collections.Generic.List<string>(list);
        }

        /// <summary>
        /// Reads a number written in the user's culture or with a decimal point.
        /// </summary>
        public static bool TryParse(this string text, out double value)
        {
            return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out value)
                || double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// The items of a list written one a line or split by semicolons, trimmed, without empty
        /// ones.
        /// </summary>
        public static string[] GetParsedStringData(string data)
        {
            if (string.IsNullOrEmpty(data))
                return new string[0];
            return data.Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        }
    }

    public static class InputOutputUtilities
    {
        public static bool FileExists(string path)
        {
            return !string.IsNullOrEmpty(path) && System.IO.File.Exists(path);
        }

        /// <summary>True when the name can stand as a file name on Windows: not blank, none of \ / : * ? " &lt; &gt; |.</summary>
        public static bool ValidateFileName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name.IndexOfAny("\\/:*?\"<>|".ToCharArray()) < 0
                && name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>The file name with its extension; an empty path gives an empty name.</summary>
        public static string GetFileName(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : System.IO.Path.GetFileName(path.Replace('\\', '/'));
        }

        /// <summary>Copies a file over the target (its folder is created); false when the source is missing.</summary>
        public static bool CopyFile(string source, string target)
        {
            if (!FileExists(source)) return false;
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
            System.IO.File.Copy(source, target, true);
            return true;
        }

        /// <summary>Deletes the file when it is there.</summary>
        public static void DeleteFile(string path)
        {
            if (FileExists(path))
                System.IO.File.Delete(path);
        }
    }
}
