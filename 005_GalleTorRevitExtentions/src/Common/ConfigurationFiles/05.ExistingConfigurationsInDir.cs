/*
 * Tracks a list of configuration GUID strings for a directory, stored through the XML helpers in a
 * file named by FileName inside it. GetFromDirectory loads the list, or returns an empty instance
 * when the file is missing or cannot be read. Pesist writes the list back into the directory it is
 * given.
 */
using GalleTor.Revit.Extentions.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
namespace GalleTor.Revit.Extentions.Common.ConfigurationFiles
{
    /// <summary>
    /// List of configurations guids in directory
    /// </summary>
    public class ExistingConfigurationsInDir
    {
        /// <summary>
        /// Although the name ends in .txt, the content is written and read through the XML
        /// serialization helpers.
        /// </summary>
        public static string FileName = "_CopiedConfigs.txt";

        public List<string> ConfigurationsGUIDS { get => _configurationsGUIDS; set => _configurationsGUIDS = value; }

        private List<String> _configurationsGUIDS = new List<string>();

        public ExistingConfigurationsInDir()
        {
        }


        public static ExistingConfigurationsInDir GetFromDirectory(string fullPathToDirectory)
        {
            try
            {
                string fileName = Path.Combine(fullPathToDirectory, FileName);
                if (File.Exists(fileName))
                {
                    ExistingConfigurationsInDir exConfig = ApplicationData.DeserializeXmlFromPath(typeof(ExistingConfigurationsInDir), fileName) as ExistingConfigurationsInDir;
                    if(exConfig != null)
                        return exConfig;
                }

            }
            catch { }
            // Callers always receive an instance, never null, with an empty list when nothing
            // could be loaded.
            return new ExistingConfigurationsInDir();
        }
        public void Pesist(string fullPathToDirectory)
        {
            try
            {
                // The target file is rebuilt from the directory passed in, so the list can be
                // written to a different directory from the one it was read from.
                string fileName = Path.Combine(fullPathToDirectory, FileName);
                ApplicationData.SerializeXmlWithPath(this, fileName);
            }
            catch { }
        }
    }
}
