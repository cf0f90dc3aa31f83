/*
 * Modify-elements controller contract, initialised with an ElementBrowserModify2 passed by
 * reference.
 */
namespace GalleTor.Revit.Extentions.Common.Interfaces
{
    public interface IModifyElementsController2
    {
        void InitController(ref Controls.ElementBrowserModify2 elementBrowser);
    }
}
