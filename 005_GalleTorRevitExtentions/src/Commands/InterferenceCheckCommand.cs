using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.Common.RulesConfiguration;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.Utilities.InterferenceCheck;
using GalleTor.Revit.Extentions.Utilities.InterferenceCheck.Controllers;

namespace GalleTor.Revit.Extentions.Commands
{
    /// <summary>
    /// The interference check: the rules grid (kept as InterferenceCheck_RuleParameterConfiguration.xml, by default
    /// the library's) is shown, OK saves it and runs the active rules; the browser then shows, modeless, the clashes
    /// by space and category, each element with the elements it hits, or turned round (by the hit elements). The grid's
    /// menu isolates, unhides and shows the rows' elements; the section box can follow the rows.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class InterferenceCheckCommand : IExternalCommand
    {
        public const string ParametersFile = "InterferenceCheck_Browser.xml";

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;

            InterferenceCheckController controller = new InterferenceCheckController();
            controller.SetApplication(uiApp);
            controller.InitRuleParameterConfiguration();
            using (FormRuleParameterConfiguration rulesForm = new FormRuleParameterConfiguration())
            {
                rulesForm.Text = Ac.Mui.Localization.GetString("commandInterferenceCheck");
                controller.InitRulesControl(rulesForm.rulesControl);
                if (rulesForm.ShowDialog() != DialogResult.OK)
                    return Result.Cancelled;
                controller.SaveRuleParameterConfiguration();
            }

            MEPSystemElementsInterferenceCheck check = new MEPSystemElementsInterferenceCheck(uiApp) { InterferenceController = controller };
            check.RunInterferenceCheck1();
            if (check.ElementsDictionary.Count == 0)
            {
                MessageBox.Show(Ac.Mui.Localization.GetString("messageNoInterferences"), Ac.Mui.Localization.GetString("commandInterferenceCheck"));
                return Result.Cancelled;
            }

            List<Element> clashing = check.ElementsDictionary.Keys.Concat(check.ElementsDictionary.Values.SelectMany(v => v))
                .GroupBy(e => e.Id.IntegerValue).Select(g => g.First()).ToList();
            List<ElementInfoCS> infos = clashing.Select(e => new ElementInfoCS(e, true)).ToList();
            List<Document> allDocuments = new DocumentContainer(uiApp).AllDocuments;

            ElementInfoControlerModify2 controler = new ElementInfoControlerModify2("grouping_" + ParametersFile, ParametersFile)
            {
                FormDefaultParameters = new List<ParameterInfo> { new ParameterInfo("Mark", StorageType.String) }
            };
            FormElementBrowser form = new FormElementBrowser();
            form.Text = Ac.Mui.Localization.GetString("commandInterferenceCheck");
            form.Show();
            ElementBrowserModify2 browser = form.elementBrowser;
            browser.controler = controler;
            BidBrowserModify2 bidBrowser = browser.bidBrowser;
            bidBrowser.ElementsDictionary = check.ElementsDictionary;
            bidBrowser.elementSpaceDictionary = check.ElementSpaceDictionary;
            bidBrowser.CreateSwitchForInterferenceCheckTreeManagement();
            string categoriesName = null;
            browser.Init(uiApp, allDocuments, infos, null, null, false, ref categoriesName);
            form.FormClosed += (s, e) => bidBrowser.SetClashDepenedenceSessionValue();

            // modeless: isolate, unhide and the section box run in the host's external event
            new InterFerenceCheck_BidBrowserElementManager(bidBrowser, ElementsToDataTable.ColumnElement, uiApp, browser.tableLayoutPanelTopControls,
                null, ExternalEventExecutor.EnqueueTask);
            TaskExecutor.SetModellesTaskExecutor(ExternalEventExecutor.EnqueueTask);
            return Result.Succeeded;
        }
    }
}
