using Autodesk.Revit.Attributes;
using GalleTor.Revit.Extentions.Commands;
using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers;
using GalleTor.Revit.Extentions.InsertElements.InsertElements;

namespace GalleTor.Revit.Extentions.InsertElements.Commands
{
    /// <summary>
    /// The element browser with the smart hangers' grid commands (SmartHangersMenuController): "Calculate Elevation
    /// From Host Level" in place of the other elevation and coordinate commands.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SmartHangersBrowserCommand : ElementBrowserCommand
    {
        protected override Modify2CommonCommandsCntroller NewControler()
        {
            return new SmartHangersMenuController();
        }
    }
}
