/*
 * Adds shared parameters for each pipe connection of an AHU family to a Revit family document. The
 * overload taking a family document resolves the shared parameter file once through
 * GetSharedParametersFile. That call may repoint the application to a fixed file under the user's
 * documents folder and create it. The overload then passes the file to the per-connection overload
 * for every connection. Each connection yields three definitions, reused by name when already
 * present in their group, and each is added to the family as a type parameter under the built-in
 * group named like the definition's group.
 */
using GalleTor.VentmasterImporter.Model;
using GalleTor.VentmasterImporter.Utilities;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.VentmasterImporter.Service.ParameterService
{
    internal class AhuParameterCreationService : IAhuParameterCreationService
    {
        private const string SharedParamsFile = "VentmasterSharedParameters.txt";

        /// <summary>
        /// Single instance built by the static constructor; the private constructor keeps other
        /// code from making more, though the Service setter can replace it.
        /// </summary>
        private static AhuParameterCreationService _service;
        private AhuParameterCreationService()
        { }

        static AhuParameterCreationService()
        {
            _service = new AhuParameterCreationService();
        }

        public static AhuParameterCreationService Service
        {
            get { return _service; }
            set { _service = value; }
        }

        /// <summary>
        /// The open file is kept only when its Filename equals the fixed path exactly; when no file
        /// is open, or another one is, the fixed file is created and made current.
        /// </summary>
        private DefinitionFile GetSharedParametersFile(Application app)
        {
            DefinitionFile definitionFile = app.OpenSharedParameterFile();

            string paramsFile = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\VentmasterV5\MyProjects\" + SharedParamsFile;

            if (definitionFile == null || definitionFile.Filename != paramsFile)
            {
                definitionFile = CreateSharedParamsFile(app, paramsFile);
            }

            return definitionFile;
        }

        /// <summary>
        /// Looking up the name first makes repeated calls for the same pipe name return the
        /// existing definition instead of creating a second one with that name.
        /// </summary>
        private ExternalDefinition CreateSharedParameter(DefinitionGroup group, ExternalDefinitionCreationOptions option)
        {
            if (group.Definitions.Any(d => d.Name == option.Name))
                return group.Definitions.First(d => d.Name == option.Name) as ExternalDefinition;

            return group.Definitions.Create(option) as ExternalDefinition;
        }

        /// <summary>
        /// Creates the folder if needed, writes a new file through SharedParameterUtils, points the
        /// application at it and opens it; the result stays null if opening throws.
        /// </summary>
        private DefinitionFile CreateSharedParamsFile(Application app, string fileName)
        {
            DefinitionFile sharedParametersFile = null;

            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileName));

            SharedParameterUtils.CreateNewSharedParametersFile(fileName);
            app.SharedParametersFilename = fileName;

            try
            {
                sharedParametersFile = app.OpenSharedParameterFile();
            }
            catch { }

            return sharedParametersFile;
        }

        public void CreatePipeConnectionParameters(DefinitionFile definitionFile, FamilyManager familyManager, PipeConnection pipeConnection)
        {
            // Group names are BuiltInParameterGroup member names such as "PG_IFC", so the
            // AddParameter step below can parse each owner group name back into the enum.
            DefinitionGroup definitionGroup_IfcParameters = SharedParameterUtils.GetOrCreateGroupDefinition(definitionFile, BuiltInParameterGroup.PG_IFC.ToString());
            DefinitionGroup definitionGroup_Mechanical = SharedParameterUtils.GetOrCreateGroupDefinition(definitionFile, BuiltInParameterGroup.PG_MECHANICAL.ToString());

            // Names are the pipe name plus a suffix: a pipe named "Supply" gives "Supply Flow",
            // "Supply Pressure Drop" and "Supply Diameter".
            ExternalDefinitionCreationOptions optFlow = new ExternalDefinitionCreationOptions(pipeConnection.PipeName + " Flow", ParameterType.HVACAirflow);
            ExternalDefinitionCreationOptions optPressure = new ExternalDefinitionCreationOptions(pipeConnection.PipeName + " Pressure Drop", ParameterType.HVACPressure);
            ExternalDefinitionCreationOptions optDiameter = new ExternalDefinitionCreationOptions(pipeConnection.PipeName + " Diameter", ParameterType.PipeSize);

            List<ExternalDefinition> externalDefinitions = new List<ExternalDefinition>()
            {
                CreateSharedParameter(definitionGroup_IfcParameters, optFlow),
                CreateSharedParameter(definitionGroup_IfcParameters, optPressure),
                CreateSharedParameter(definitionGroup_Mechanical,optDiameter)
            };

            // Flow and pressure drop land under PG_IFC and diameter under PG_MECHANICAL, recovered
            // from the owner group name; the false argument makes each a type parameter rather
            // than an instance parameter.
            externalDefinitions.ForEach(d => familyManager.AddParameter(d, (BuiltInParameterGroup)Enum.Parse(typeof(BuiltInParameterGroup), d.OwnerGroup.Name), false));
        }

        /// <summary>
        /// The file is resolved before the loop, so an empty sequence adds nothing but may still
        /// create or switch the shared parameter file.
        /// </summary>
        public void CreatePipeConnectionParameters(Document familyDoc, IEnumerable<PipeConnection> pipeConnections)
        {
            DefinitionFile sharedParametersFile = GetSharedParametersFile(familyDoc.Application);

            foreach (PipeConnection pipeConnection in pipeConnections)
                CreatePipeConnectionParameters(sharedParametersFile, familyDoc.FamilyManager, pipeConnection);
        }
    }
}
