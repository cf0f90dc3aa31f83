using System.Collections.Generic;
using System.IO;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.ConfigurationFiles
{
    /// <summary>
    /// Reads the XML files of a folder as objects of one type, each with its file.
    /// </summary>
    public class SerializedTypeProvider
    {
        private string _path;

        public SerializedTypeProvider(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Every *.xml file of the folder that holds a T; files of other kinds are passed over. The list is
        /// read once, so changes to its items last.
        /// </summary>
        public IEnumerable<DeserializedObjectFromFile<T>> GetObjectsAndFileInfoFromPath<T>()
        {
            var result = new List<DeserializedObjectFromFile<T>>();
            if (!Directory.Exists(_path))
                return result;

            foreach (string fullPath in Directory.GetFiles(_path, "*.xml"))
            {
                var item = GetObjectAndFileInfoFromFullPath<T>(fullPath);
                if (item != null)
                    result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Null when the file is missing or holds no T.
        /// </summary>
        public static DeserializedObjectFromFile<T> GetObjectAndFileInfoFromFullPath<T>(string fullPath)
        {
            try
            {
                object item = ApplicationData.DeserializeXmlFromPath(typeof(T), fullPath);
                if (item is T)
                    return new DeserializedObjectFromFile<T>((T)item, fullPath);
            }
            catch
            {
            }
            return null;
        }
    }
}
