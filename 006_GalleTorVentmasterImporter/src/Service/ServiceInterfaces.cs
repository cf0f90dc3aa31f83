/*
 * Declares the service contracts that the importer codes against, grouped by namespace. They cover
 * reading Ventmaster data and loading an AHU DXF into a Revit document, file and message dialogs,
 * and mapping data objects to unit, section and connection models. They also cover writing those
 * models onto a family's FamilyManager, creating pipe connection parameters, and starting an
 * external application. Only signatures are declared here.
 */
using GalleTor.VentmasterImporter.Model;
using GalleTor.VentmasterImporter.Service.DataService;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GalleTor.VentmasterImporter.Service.DataService
{
    public interface IVentmasterDataService
    {
        /// <summary>
        /// Returns a list for one file path, so a single file can yield several units.
        /// </summary>
        List<AirHandlingUnit> GetData(string filePath);
        /// <summary>
        /// The ImportUnit and the target Document are passed in, and the call returns the ElementId
        /// of what it loads.
        /// </summary>
        ElementId LoadAhuDxf(string filePath, string dxfName, ImportUnit unit, Document doc);
    }
}

namespace GalleTor.VentmasterImporter.Service.DialogService
{
    public interface IFileDialogService
    {
        string Path { get; set; }
        DialogResult Show();
        /// <summary>
        /// Both Show overloads return a WinForms DialogResult, so callers branch on OK or Cancel.
        /// </summary>
        DialogResult Show(string filter);
    }

    public interface IMessageDialogService
    {
        void Show(string message, string caption, MessageBoxButtons buttons);
    }
}

namespace GalleTor.VentmasterImporter.Service.MapperService
{
    public interface IAhuMapperService
    {
        AirHandlingUnit MapToAhu(AhuData ahuData);
        AhuSection MapToAhuSection(AhuObjectData ahuObjectData);
        AirConnection MapToAirConnection(AhuObjectData ahuObjectData);
        PipeConnection MapToPipeConnection(AhuObjectData ahuObjectData);
        /// <summary>
        /// FamilyManager writes act on the family's current type and must run inside a transaction
        /// on the family document, as Revit requires for any change.
        /// </summary>
        void MapAhuInfoToFamily(FamilyManager familyManager, AirHandlingUnit ahu);
        void MapAirConnectionInfoToFamily(FamilyManager familyManager, AirConnection airConnection);
        void MapPipeConnectionInfoToFamily(FamilyManager familyManager, PipeConnection pipeConnection);
    }
}

namespace GalleTor.VentmasterImporter.Service.ParameterService
{
    public interface IAhuParameterCreationService
    {
        /// <summary>
        /// One overload works on a single connection with a shared-parameter DefinitionFile; the
        /// other takes a family Document and many connections.
        /// </summary>
        void CreatePipeConnectionParameters(DefinitionFile definitionFile, FamilyManager familyManager, PipeConnection pipeConnection);
        void CreatePipeConnectionParameters(Document familyDoc, IEnumerable<PipeConnection> pipeConnections);
    }
}

namespace GalleTor.VentmasterImporter.Service.ApplicationService
{
    public interface IApplicationService
    {
        /// <summary>
        /// The bool result is the outcome of starting, and the parameters array is passed through
        /// as given.
        /// </summary>
        bool Start(bool waitForExit, params object[] parameters);
    }

    public interface IVentmasterApplicationService : IApplicationService
    {
        bool IsVentmasterInstalled { get; }
    }
}

namespace GalleTor.VentmasterImporter.Service.ApplicationService.Ventmaster
{
    /// <summary>
    /// The AHU types a new Ventmaster project can start with; each name is passed as -rvahutype.
    /// </summary>
    public enum rvAhuType
    {
        Indoor,
        Outdoor,
        Compact
    }
}
