/*
 * Two grouping-by-parameters controller contracts, full and Compact, each initialised with an
 * ElementBrowserModify2 passed by reference so that it can be replaced.
 */
namespace GalleTor.Revit.Extentions.Common.Interfaces
{
    public interface IFormModifyElementsGroupingByParametersController
    {
        void InitController(ref Controls.ElementBrowserModify2 elementBrowser);
    }

    public interface IFormModifyElementsGroupingByParametersControllerCompact
    {
        void InitController(ref Controls.ElementBrowserModify2 elementBrowser);
    }

}
