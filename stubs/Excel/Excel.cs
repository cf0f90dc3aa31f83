// Compile-only stand-in for Microsoft.Office.Interop.Excel: the interfaces and enums that 008 calls, with the
// interop's names, optional parameters and enum values. Nothing implements them: under Mono
// Marshal.GetTypeFromCLSID throws, so 008's start of Excel (OpenExcel) runs only where Excel is installed.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        bool ScreenUpdating { get; set; }
        bool EnableEvents { get; set; }
        bool DisplayAlerts { get; set; }
        Workbooks Workbooks { get; }
        void Quit();
    }

    public interface Workbooks
    {
        Workbook Open(string Filename, [Optional] object UpdateLinks, [Optional] object ReadOnly, [Optional] object Format,
            [Optional] object Password, [Optional] object WriteResPassword, [Optional] object IgnoreReadOnlyRecommended,
            [Optional] object Origin, [Optional] object Delimiter, [Optional] object Editable, [Optional] object Notify,
            [Optional] object Converter, [Optional] object AddToMru, [Optional] object Local, [Optional] object CorruptLoad);
    }

    public interface Workbook
    {
        void SaveAs([Optional] object Filename, [Optional] object FileFormat, [Optional] object Password,
            [Optional] object WriteResPassword, [Optional] object ReadOnlyRecommended, [Optional] object CreateBackup,
            [Optional] XlSaveAsAccessMode AccessMode, [Optional] object ConflictResolution,
            [Optional] object AddToMru, [Optional] object TextCodepage, [Optional] object TextVisualLayout,
            [Optional] object Local);

        void Close([Optional] object SaveChanges, [Optional] object Filename, [Optional] object RouteWorkbook);
    }

    public enum XlCorruptLoad
    {
        xlRepairFile = 1
    }

    public enum XlFileFormat
    {
        xlOpenXMLWorkbookMacroEnabled = 52
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public enum XlSaveConflictResolution
    {
        xlUserResolution = 1
    }
}
