// Stand-in for the Revit API (UIDocument.RefreshActiveView): redraws the active view during a command,
// inside a transaction too. The stand-in draws no views, so a refresh has nothing to redraw.
namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        public void RefreshActiveView()
        {
        }
    }
}
