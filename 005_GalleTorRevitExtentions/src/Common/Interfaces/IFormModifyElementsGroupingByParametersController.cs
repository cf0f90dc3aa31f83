namespace GalleTor.Revit.Extentions.Common.Interfaces
{
    public interface IFormModifyElementsGroupingByParametersController
    {
        void InitController(ref Controls.ElementBrowser elementBrowser);
    }

    public interface IFormModifyElementsGroupingByParametersControllerCompact
    {
        void InitController(ref Controls.ElementBrowserCompact elementBrowser);
    }

}
