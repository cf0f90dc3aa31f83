/*
 * Entry point that opens the new-project dialog once the application service reports the external
 * application as installed. If it is not installed, a message is shown and Failed is returned.
 * Otherwise the modal dialog runs, and Succeeded is returned when it closes, whether or not the
 * user chose Open.
 */
using Ac.Gui.Forms;
using Ac.Mui;
using GalleTor.VentmasterImporter.Service.ApplicationService;
using GalleTor.VentmasterImporter.Service.DialogService;
using GalleTor.VentmasterImporter.UI.Base;
using GalleTor.VentmasterImporter.UI.View;
using GalleTor.VentmasterImporter.UI.ViewModel;
using Autodesk.Revit.UI;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace GalleTor.VentmasterImporter.Starts
{
    internal static class OpenVentmasterMain
    {
        internal static Result OpenVentmaster(UIApplication uiApp)
        {
            IVentmasterApplicationService applicationService = new VentmasterApplicationService();
            IMessageDialogService messageDialogService = new MessageDialogService();

            if (!applicationService.IsVentmasterInstalled)
            {
                messageDialogService.Show(Localization.GetString("messageVentmasterNotFound"), Localization.GetString("titleNotFound"), MessageBoxButtons.OK);
                return Result.Failed;
            }

            ShowInsertAhuView();

            return Result.Succeeded;
        }

        /// <summary>
        /// The WPF dialog is kept in a method of its own, so the check above also runs where WPF
        /// cannot be loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowInsertAhuView()
        {
            // The view model gets a second service instance, separate from the one used for the
            // install check.
            InsertAhuView view = new InsertAhuView(new InsertAhuViewModel(new VentmasterApplicationService()));
            view.ShowDialog();
        }
    }
}
