using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.Interfaces;

namespace GalleTor.Revit.Extentions.Common.Forms
{
    /// <summary>
    /// The window of the element browser. When a configuration controller has replaced the browser's working files
    /// (IExitCodes), the browser reloads them.
    /// </summary>
    public partial class FormElementBrowser : Form, IExitCodes
    {
        public FormElementBrowser()
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
        }

        public void CloseDataRefresh()
        {
            elementBrowser.RefreshDataHEAVY(false, false);
            if (elementBrowser.FormMultiConfigurationController != null)
                elementBrowser.FormMultiConfigurationController.SetSavedConfiguration();
        }
    }
}
