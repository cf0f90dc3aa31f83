using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace GalleTor.ElementExtentions
{
    public partial class ParameterInfoBase
    {
        /// <summary>
        /// The shared parameter's definition in the shared-parameter file SharedParametersFilePath (the
        /// application's current file when none is set; created when missing), in the group SharedGroupOwner
        /// ("GalleTor" when none is set): found by name, else created with ParameterType and SharedGUID. With
        /// restoreSharedParametersFile the application's own file is set back afterwards. Null when it can't be had.
        /// </summary>
        public Definition CreateSharedParameterDefinition(UIApplication uiApp, bool restoreSharedParametersFile)
        {
            var application = uiApp.Application;
            string previousFile = application.SharedParametersFilename;
            try
            {
                if (!string.IsNullOrEmpty(SharedParametersFilePath))
                {
                    if (!File.Exists(SharedParametersFilePath))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(SharedParametersFilePath)));
                        File.WriteAllText(SharedParametersFilePath, "");
                    }
                    application.SharedParametersFilename = SharedParametersFilePath;
                }
                DefinitionFile file = application.OpenSharedParameterFile();
                if (file == null)
                    return null;
                string groupName = string.IsNullOrEmpty(SharedGroupOwner) ? "GalleTor" : SharedGroupOwner;
                DefinitionGroup group = file.Groups[groupName] ?? file.Groups.Create(groupName);
                Definition definition = group.Definitions[Name];
                if (definition == null)
                {
                    var options = new ExternalDefinitionCreationOptions(Name, ParameterType);
                    Guid guid;
                    if (Guid.TryParse(SharedGUID, out guid))
                        options.GUID = guid;
                    definition = group.Definitions.Create(options);
                }
                return definition;
            }
            finally
            {
                if (restoreSharedParametersFile)
                    application.SharedParametersFilename = previousFile;
            }
        }
    }
}
