using System;
using System.IO;

namespace GalleTor.Revit.Extentions.Utilities
{
    /// <summary>
    /// The add-in's settings files: XML files in the user's application-data folder (GalleTor/Extentions), or
    /// at a full path.
    /// </summary>
    public static partial class ApplicationData
    {
        public static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalleTor", "Extentions");

        /// <summary>
        /// The full path of a settings file; a name without an extension gets ".xml". With deleteIfExist an
        /// existing file is deleted first.
        /// </summary>
        public static string GetFileName(string fileName, bool deleteIfExist)
        {
            string path = Path.Combine(Folder, Path.HasExtension(fileName) ? fileName : fileName + ".xml");
            if (deleteIfExist && File.Exists(path))
                File.Delete(path);
            return path;
        }

        /// <summary>What GetFileName does with a file that is already there.</summary>
        public enum FileExistsAction { None, Delete }

        /// <summary>
        /// The full path of a settings file, also in a sub-folder (created when missing), or of a settings
        /// sub-folder that is there; with Delete an existing file is deleted first.
        /// </summary>
        public static string GetFileName(string fileName, FileExistsAction action)
        {
            if (!Path.HasExtension(fileName) && Directory.Exists(Path.Combine(Folder, fileName)))
                return Path.Combine(Folder, fileName);
            string path = GetFileName(fileName, action == FileExistsAction.Delete);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        public static string GetFilePath(string fileName)
        {
            return GetFileName(fileName, FileExistsAction.None);
        }

        /// <summary>
        /// Renames a file given by full path or as a settings file (a relative path); a file already at the new
        /// path is replaced.
        /// </summary>
        public static void RenameFile(string oldPath, string newPath)
        {
            if (!Path.IsPathRooted(oldPath)) oldPath = GetFileName(oldPath, false);
            if (!Path.IsPathRooted(newPath)) newPath = GetFileName(newPath, FileExistsAction.None);
            if (!File.Exists(oldPath)) return;
            if (File.Exists(newPath))
                File.Delete(newPath);
            File.Move(oldPath, newPath);
        }

        /// <summary>A file in the folder that all of GalleTor's tools share (GalleTor/Tools); with deleteIfExist an existing file is deleted first.</summary>
        public static string GetFileNameInToolsFolder(string fileName, bool deleteIfExist)
        {
            string path = Path.Combine(Path.GetDirectoryName(Folder), "Tools", fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (deleteIfExist && File.Exists(path))
                File.Delete(path);
            return path;
        }

        /// <summary>Writes the object to the settings file; an error is thrown to the caller.</summary>
        public static void SerializeXml(object serializationObject, string fileName)
        {
            SerializeXmlWithPath(serializationObject, GetFileName(fileName, false));
        }

        public static void SerializeXmlWithPath(object serializationObject, string fullPath)
        {
            Serializer.SerializeXml(serializationObject, fullPath);
        }

        /// <summary>The object read from the file; null when the file is missing or unreadable.</summary>
        public static object DeserializeXmlFromPath(Type type, string fullPath)
        {
            return File.Exists(fullPath) ? GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXmlFromFile(type, fullPath) : null;
        }

        /// <summary>The object read from the settings file; null when it is missing or unreadable.</summary>
        public static object DeserializeXml(Type type, string fileName)
        {
            return DeserializeXmlFromPath(type, GetFileName(fileName, false));
        }

        public static void DeleteFile(string fileName)
        {
            File.Delete(GetFileName(fileName, false));
        }
    }
}
