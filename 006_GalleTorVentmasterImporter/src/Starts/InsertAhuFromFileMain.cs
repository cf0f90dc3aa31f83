/*
 * Lets the user pick a saved unit file, reads its units through the data service and loads them
 * into Revit. In a family document only the first unit is applied to the open family. In a project
 * document every unit is loaded as a family, and when exactly one was loaded the user is asked to
 * place an instance of its first type. The progress window appears after the file is chosen and is
 * hidden on each path that returns after that point.
 */
using Ac.Gui.Forms;
using Ac.Mui;
using GalleTor.VentmasterImporter.Model;
using GalleTor.VentmasterImporter.Service.DataService;
using GalleTor.VentmasterImporter.Service.DialogService;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GalleTor.VentmasterImporter.Starts
{
    internal class InsertAhuFromFileMain
    {
        internal static Result InsertAhuFromFile(UIApplication uiApp)
        {
            Document oDocument = uiApp.ActiveUIDocument.Document;
            IVentmasterDataService oDataService = VentmasterFileDataService.Service;
            IFileDialogService oFileDialogService = new VentmasterFileDialogService();
            IMessageDialogService oMessageDialogService = new MessageDialogService();

            // Cancel returns Cancelled before anything is read; the filter lists *.rv5 files
            // first.
            if (oFileDialogService.Show("(*.rv5)|*.rv5| All files (*.*)|*.*") == DialogResult.Cancel)
                return Result.Cancelled;

            Progress.Show(Localization.GetString("titleLoading"), true);
            Progress.SetStatus(Localization.GetString("messageLoadingAHUFamilies"));

            var ahus = oDataService.GetData(oFileDialogService.Path);

            // A null and an empty result both end with a message and Failed.
            if (ahus == null || ahus.Count == 0)
            {
                Progress.Hide(true);
                oMessageDialogService.Show(Localization.GetString("messageFailedLoadingAhuFamily"), Localization.GetString("titleFailedLoadingAhuFamily"), MessageBoxButtons.OK);
                return Result.Failed;
            }

            if (oDocument.IsFamilyDocument)
            {
                ahus.First().LoadAhuFamilyOnTemplate(uiApp, oFileDialogService.Path);
                Progress.Hide(true);
            }
            else
            {
                List<Family> ahuFamilies = new List<Family>();
                // Null results stay in the list, so the check below can tell that a unit did not
                // load.
                ahus.ForEach(ahu => ahuFamilies.Add(ahu.LoadAhuFamily(uiApp, oFileDialogService.Path)));

                Progress.Hide(true);

                FamilySymbol symbol = null;

                if (ahuFamilies != null && ahuFamilies.Count != 0)
                {
                    // One null entry fails the whole command without a message, even if other
                    // units loaded.
                    if (!ahuFamilies.Any(f => f == null))
                    {
                        // Every entry is non-null here, so the count equals the list size, e.g. 3
                        // for three loaded units.
                        int _Count = ahuFamilies.Count(ahu => ahu != null);
                        oMessageDialogService.Show(string.Format(Localization.GetString("messageSuccessfullyLoaded"), _Count), Localization.GetString("titleSuccessfullyLoaded"), MessageBoxButtons.OK);

                        // PLACE FAMILY
                        if (ahuFamilies.Count == 1)
                            symbol = oDocument.GetElement(ahuFamilies.First().GetFamilySymbolIds().FirstOrDefault()) as FamilySymbol;
                    }
                    else
                    {
                        return Result.Failed;
                    }
                }
                else
                {
                    return Result.Failed;
                }

                // Placement is offered only when a single family was loaded and its first type id
                // resolves to a FamilySymbol; with two or more families the command ends after the
                // success message.
                if (symbol != null)
                    uiApp.ActiveUIDocument.PromptForFamilyInstancePlacement(symbol);
            }

            return Result.Succeeded;
        }
    }
}
