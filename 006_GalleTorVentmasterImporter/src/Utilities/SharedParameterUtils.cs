using Autodesk.Revit.DB;
using System.IO;

namespace GalleTor.VentmasterImporter.Utilities
{
    public static class SharedParameterUtils
    {
        /// <summary>
        /// Makes an empty shared parameter file; an existing file is kept, so its parameters keep
        /// their GUIDs.
        /// </summary>
        public static void CreateNewSharedParametersFile(string fileName)
        {
            if (!File.Exists(fileName))
                File.WriteAllText(fileName, string.Empty);
        }

        public static DefinitionGroup GetOrCreateGroupDefinition(DefinitionFile definitionFile, string groupName)
        {
            return definitionFile.Groups[groupName] ?? definitionFile.Groups.Create(groupName);
        }
    }
}
