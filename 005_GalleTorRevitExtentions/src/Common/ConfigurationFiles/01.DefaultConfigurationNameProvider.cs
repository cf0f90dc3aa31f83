/*
 * Keeps the name of the default configuration and stores it as XML in a file with a fixed name
 * inside a given directory. GetDefaultConfigInfo reads that file and remembers its location, or
 * falls back to a new instance with an empty name bound to the same location. Persist then writes
 * the current state back there.
 */
using System.Xml.Serialization;
using System.IO;
using GalleTor.Revit.Extentions.Utilities;
namespace GalleTor.Revit.Extentions.Common.ConfigurationFiles
{
    public class DefaultConfigurationNameProvider
    {
        private string _fullPath;

        /// <summary>
        /// FileName is static, so changing it redirects every later load and save that builds a
        /// path from it.
        /// </summary>
        public static string FileName { get => _fileName; set => _fileName = value; }
        public string ConfigurationName { get => _ConfigurationName; set => _ConfigurationName = value; }

        public DefaultConfigurationNameProvider()
        {
        }

        public DefaultConfigurationNameProvider(string path)
        {
            // Only this constructor and GetDefaultConfigInfo set the path; an instance from the
            // parameterless constructor has none to persist to.
            _fullPath = Path.Combine(path, DefaultConfigurationNameProvider._fileName);
        }



        public void Persist()
        {
            try
            {
                ApplicationData.SerializeXmlWithPath(this, _fullPath);
            }
            catch { }
        }

        public static DefaultConfigurationNameProvider GetDefaultConfigInfo(string path)
        {
            try
            {
                string fullPath = Path.Combine(path, DefaultConfigurationNameProvider._fileName);
                DefaultConfigurationNameProvider p = ApplicationData.DeserializeXmlFromPath(typeof(DefaultConfigurationNameProvider), fullPath) as DefaultConfigurationNameProvider;
                if (p != null)
                {
                    // Set here so that a later Persist writes back to the file that was just read.
                    p._fullPath = fullPath;
                    return p;
                }
            }
            catch
            {
            }
            // A missing or unreadable file, or one that does not yield this type, ends here.
            return new DefaultConfigurationNameProvider(path);
        }
        private string _ConfigurationName = "";
        private static string _fileName = "_Default_Configuration.xml";
    }
}
