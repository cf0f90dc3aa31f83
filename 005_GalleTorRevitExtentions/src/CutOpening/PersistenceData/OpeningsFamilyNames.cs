/*
 * Keeps six face opening family names in an XML config file and pushes them into the shared static
 * Constants. OpenConfig loads the file and, if every name is filled in, overwrites the constants;
 * InitDefault writes a file holding the built-in default names. Both methods swallow errors, so a
 * missing or broken file leaves the constants as they were.
 */
using static GalleTor.Utilities.SerializationUtils.Serializer;
using GalleTor.Utilities;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    using Utilities;

    public class OpeningsFamilyNames
    {
        [XmlIgnore]
        public static string FileName = $"OpeningsFamilyNames.xml";

        public string M_Rectangular_Face_Opening_RFA = "M_Rectangular Face Opening";
        public string M_Round_Face_Opening_RFA = "M_Round Face Opening";

        public string I_Rectangular_Face_Opening_RFA = "I_Rectangular Face Opening";
        public string I_Round_Face_Opening_RFA = "I_Round Face Opening";

        public string Rectangular_Face_Opening = "Rectangular Face Opening";
        public string Round_Face_Opening = "Round Face Opening";

        public OpeningsFamilyNames()
        {

        }

        /// <summary>
        /// True as soon as any one of the six names is blank or whitespace, so a config with a
        /// single missing name is rejected as a whole.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrWhiteSpace(M_Rectangular_Face_Opening_RFA) ||
                   string.IsNullOrWhiteSpace(M_Round_Face_Opening_RFA) ||
                   string.IsNullOrWhiteSpace(I_Rectangular_Face_Opening_RFA) ||
                   string.IsNullOrWhiteSpace(I_Round_Face_Opening_RFA) ||
                   string.IsNullOrWhiteSpace(Rectangular_Face_Opening) ||
                   string.IsNullOrWhiteSpace(Round_Face_Opening)
                ;
        }

        /// <summary>
        /// Writes to static state shared by the whole process, so any later code reading Constants
        /// sees these names.
        /// </summary>
        public void AssignClobalConstants()
        {
            Constants.M_Rectangular_Face_Opening_RFA = this.M_Rectangular_Face_Opening_RFA;
            Constants.M_Round_Face_Opening_RFA = this.M_Round_Face_Opening_RFA;
            Constants.I_Rectangular_Face_Opening_RFA = this.I_Rectangular_Face_Opening_RFA;
            Constants.I_Round_Face_Opening_RFA = this.I_Round_Face_Opening_RFA;
            Constants.Rectangular_Face_Opening = this.Rectangular_Face_Opening;
            Constants.Round_Face_Opening = this.Round_Face_Opening;
        }

        /// <summary>
        /// Returns true only after a successful load has been applied; false means the file was
        /// absent, unreadable or incomplete and Constants were not touched.
        /// </summary>
        public static bool OpenConfig(string destFile)
        {
            try
            {
                if (InputOutputUtilities.FileExists(destFile))
                {
                    var config = DeserializeXml(typeof(OpeningsFamilyNames), destFile, false) as OpeningsFamilyNames;
                    if (config != null && !config.IsEmpty())
                    {
                        config.AssignClobalConstants();

                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Serializes a fresh instance, so the file holds the field initializer values; failures
        /// are silent.
        /// </summary>
        public static void InitDefault(string destFile)
        {
            try
            {
                var config = new OpeningsFamilyNames();
                config.SerializeXmlWithPath(destFile);
            }
            catch
            {
            }
        }
    }
}
