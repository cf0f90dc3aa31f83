/*
 * Refreshes an AHU family placed in a project from the source file recorded on it. It refuses
 * family documents, checks that the external application is installed and lets the user pick an
 * element. It then reads the file path from a parameter of that element and starts the application
 * in update mode with that path. Finally it reloads every unit read back from the file. Result
 * becomes Succeeded only when the start succeeded, the file exists and every unit reloads into a
 * family.
 */
using Ac.Gui.Forms;
using Ac.Mui;
using GalleTor.VentmasterImporter.Service.ApplicationService;
using GalleTor.VentmasterImporter.Service.DataService;
using GalleTor.VentmasterImporter.Service.DialogService;
using GalleTor.VentmasterImporter.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GalleTor.VentmasterImporter.Starts
{
    internal class UpdateAhuMain
    {
        internal static Result UpdateAhu(UIApplication uiApp)
        {
            // Failed is the default, so a pick that is not a FamilyInstance, or lacks the path
            // parameter, falls through to it without a message.
            Result result = Result.Failed;
            IVentmasterApplicationService applicationService = new VentmasterApplicationService();
            IVentmasterDataService oDataService = VentmasterFileDataService.Service;
            IMessageDialogService messageDialogService = new MessageDialogService();
            Document oDocument = uiApp.ActiveUIDocument.Document;

            if (oDocument.IsFamilyDocument)
            {
                messageDialogService.Show(Localization.GetString("messageUpdateNotAllowed"), Localization.GetString("titleNotAllowed"), MessageBoxButtons.OK);
                return Result.Cancelled;
            }

            if (!applicationService.IsVentmasterInstalled)
            {
                messageDialogService.Show(Localization.GetString("messageVentmasterNotFound"), Localization.GetString("titleNotFound"), MessageBoxButtons.OK);
                return Result.Cancelled;
            }

            Reference rFaimlyInstance = null;

            try
            {
                // PickObject throws when the user aborts the pick, e.g. with Escape; any exception
                // here is treated as Cancelled.
                rFaimlyInstance = uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.Element, "Select AHU instance.");
            }
            catch
            {
                return Result.Cancelled;
            }

            FamilyInstance familyInstance = oDocument.GetElement(rFaimlyInstance.ElementId) as FamilyInstance;

            if (familyInstance != null)
            {
                // The path comes from a parameter named "VentMaster File Path" found through
                // ParameterUtils; without it the command ends with Failed.
                var filePathParam = ParameterUtils.GetParameter_InstanceOrType(familyInstance, "VentMaster File Path");
                if (filePathParam != null)
                {
                    Progress.Show(Localization.GetString("titleWaiting"), true);
                    Progress.SetStatus(Localization.GetString("messageWaitingForVentmaster"));
                    Progress.HideCancelButton();

                    // Double quotes are stripped from the stored path so it cannot close the
                    // quoted argument early, e.g. a"b.rv5 becomes ab.rv5; a null value becomes an
                    // empty string.
                    bool started = applicationService.Start(true,
                        "-rvcmd=\"update\"",
                        "-rvvmclientname=\"" + System.Environment.UserName + "\"",
                        "-rvvmfilename=\"" + (filePathParam.AsString() ?? string.Empty).Replace("\"", string.Empty) + "\""
                        );

                    Progress.SetTitle(Localization.GetString("titleUpdating"));
                    Progress.SetStatus(Localization.GetString("messageUpdatingAHUFamilies"));
                    Progress.BringToFront();

                    // The existence check uses the raw parameter value, not the quote-stripped
                    // text passed to the application.
                    if (started && File.Exists(filePathParam.AsString()))
                    {
                        var ahus = oDataService.GetData(filePathParam.AsString());
                        // ToList makes every unit load before All checks the results, so one null
                        // family does not stop the others from loading.
                        if (ahus != null && ahus.Select(ahu => ahu.LoadAhuFamily(uiApp, filePathParam.AsString())).ToList().All(f => f != null))
                        {
                            result = Result.Succeeded;
                        }
                    }
                }
            }
            Progress.Hide(true);
            return result;
        }
    }
}
