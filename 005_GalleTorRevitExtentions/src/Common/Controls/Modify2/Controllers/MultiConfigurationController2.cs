using GalleTor.Revit.Extentions.BIDGUI.BidDataFormMultiConfiguration;
using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// The named configurations of an element browser shown in a dialog (MODIFY2_Mapping): the browser's
    /// configuration bar, with the formulas kept beside the working parameters file, as the BID grid has them.
    /// </summary>
    public class MultiConfigurationController2 : Modless_MulticonfigurationController
    {
        public FormulasController _formulasController;

        public MultiConfigurationController2(string ConfigurationFolder) : base(ConfigurationFolder)
        {
        }

        /// <summary>
        /// With full, the bar is built in the browser's top panel; otherwise only its list and buttons are
        /// refreshed, so an earlier full init must have built them.
        /// </summary>
        public void InitController(ref ElementBrowserModify2 elementBrowser, bool full)
        {
            _formulasController = new FormulasController();
            if (full)
            {
                InitController(ref elementBrowser);
                return;
            }
            _elementBrowser = elementBrowser;
            SetSavedConfiguration();
            SetConfigurationControls();
        }

        /// <summary>Loads the formulas that belong to the browser's working parameters file.</summary>
        public void OpenFormulasByCurrentSelectedParametersFile()
        {
            ElementInfoControlerModify2 controler = _elementBrowser.controler as ElementInfoControlerModify2;
            if (_formulasController != null && controler != null)
            {
                _formulasController.OpenFormulasByCurrentSelectedParametersFile(controler.selectedParametersFileName);
            }
        }
    }
}
