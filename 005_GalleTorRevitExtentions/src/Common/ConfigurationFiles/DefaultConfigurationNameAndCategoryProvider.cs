/*
 * Stores a default configuration name and category, kept as XML in a fixed file name inside a
 * given directory. GetDefaultConfigInfo reads that file back. If the read fails or gives null, it
 * returns a new instance with empty names that points at the same file. FileName is static, so
 * changing it redirects every later read and write.
 */
using System.IO;
using System.Xml.Serialization;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.ConfigurationFiles
{
    public class DefaultConfigurationNameAndCategoryProvider
    {
        public static string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        private static string _fileName = "_Default_Configuration.xml";
        public string ConfigurationName
        {
            get { return _ConfigurationName; }
            set { _ConfigurationName = value; }
        }
        private string _ConfigurationName = "";
        /// <summary>
        /// Private, so XmlSerializer does not write it; it is restored by hand after loading.
        /// </summary>
        private string _fullPath;
        public string CategoryName
        {
            get { return _CategoryName; }
            set { _CategoryName = value; }
        }
        private string _CategoryName = "";
        /// <summary>
        /// XmlSerializer needs a parameterless constructor to deserialize.
        /// </summary>
        public DefaultConfigurationNameAndCategoryProvider() { }
        public DefaultConfigurationNameAndCategoryProvider(string path)
        {
            _fullPath = Path.Combine(path, _fileName);
        }
        /// <summary>
        /// Writes to the path argument combined with FileName, not to _fullPath.
        /// </summary>
        public void Persist(string path)
        {
            try
            {
                // Write failures are swallowed, so the caller gets no sign the file was not saved.
                ApplicationData.SerializeXmlWithPath(this, Path.Combine(path, _fileName));
            }
            catch { }
        }
        public static DefaultConfigurationNameAndCategoryProvider GetDefaultConfigInfo(string path)
        {
            try
            {
                var infoFile = Path.Combine(path, _fileName);
                var defConfigProvider = ApplicationData.DeserializeXmlFromPath(typeof(DefaultConfigurationNameAndCategoryProvider), infoFile) as DefaultConfigurationNameAndCategoryProvider;
                if (defConfigProvider != null)
                {
                    defConfigProvider._fullPath = infoFile;
                    return defConfigProvider;
                }
            }
            catch { }
            // Fallback for a missing, unreadable or wrongly typed file: empty names, with
            // _fullPath set by the constructor.
            return new DefaultConfigurationNameAndCategoryProvider(path);
        }
    }
}
