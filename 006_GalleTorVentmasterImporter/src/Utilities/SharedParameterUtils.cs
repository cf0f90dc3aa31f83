/*
 * Forwards shared-parameter file creation and group get-or-create calls unchanged to
 * GalleTor.ElementUtils.SharedParameterUtils, so importer code can reach them from its own
 * Utilities namespace.
 */
using Autodesk.Revit.DB;

namespace GalleTor.VentmasterImporter.Utilities
{
    /// <summary>The importer's name for GalleTor.ElementUtils.SharedParameterUtils.</summary>
    public static class SharedParameterUtils
    {
        public static void CreateNewSharedParametersFile(string fileName) =>
            GalleTor.ElementUtils.SharedParameterUtils.CreateNewSharedParametersFile(fileName);

        public static DefinitionGroup GetOrCreateGroupDefinition(DefinitionFile definitionFile, string groupName) =>
            GalleTor.ElementUtils.SharedParameterUtils.GetOrCreateGroupDefinition(definitionFile, groupName);
    }
}
