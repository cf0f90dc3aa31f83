using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.BID;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers;
using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;

namespace GalleTor.Revit.Extentions.Commands
{
    /// <summary>
    /// Opens the element browser, modeless, on the elements of the selected elements' categories (of the model and
    /// its links), with their rows selected; with nothing selected a category dialog asks. The columns and grouping
    /// are the working files ElementBrowser_&lt;Category&gt;.xml and grouping_ElementBrowser_&lt;Category&gt;.xml, by
    /// default the library's (library/ElementBrowser/OST_&lt;Category&gt;.xml and grouping_OST_&lt;Category&gt;.xml).
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ElementBrowserCommand : IExternalCommand
    {
        public const string LibraryFolder = "ElementBrowser";

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;
            Document doc = uiApp.ActiveUIDocument.Document;

            List<Element> selection = uiApp.ActiveUIDocument.Selection.GetElementIds().Select(id => doc.GetElement(id)).Where(e => e != null && e.Category != null).ToList();
            List<Category> categories = selection.GroupBy(e => e.Category.Id.IntegerValue).Select(g => g.First().Category).ToList();
            if (categories.Count == 0)
            {
                ModifyElementsCategories categorySelector = new ModifyElementsCategories(doc);
                if (!categorySelector.PromptSelectCategoryWithCategoryGroupingTabs(null) || categorySelector.SelectedCategories == null || categorySelector.SelectedCategories.Count == 0)
                    return Result.Cancelled;
                categories = categorySelector.SelectedCategories;
            }
            HashSet<int> categoryIds = new HashSet<int>(categories.Select(c => c.Id.IntegerValue));

            List<Document> allDocuments = new DocumentContainer(uiApp).AllDocuments;
            List<ElementInfoCS> infos = allDocuments.SelectMany(d => new FilteredElementCollector(d).WhereElementIsNotElementType()
                    .Where(e => e.Category != null && categoryIds.Contains(e.Category.Id.IntegerValue)))
                .Select(e => new ElementInfoCS(e, true) { ReadOnly = e.Document != doc }).ToList();
            HashSet<ElementInfoCS> selected = new HashSet<ElementInfoCS>(infos.Where(i => selection.Contains(i.Element)));

            string library = Path.Combine(Path.GetDirectoryName(typeof(ElementBrowserCommand).Assembly.Location), "library");
            string selectedParametersFile = "ElementBrowser_" + (categories.Count == 1 ? categories[0].Name : "_MultiCategoryConfig") + ".xml";
            // the grid's commands: elevations and classifications
            Modify2CommonCommandsCntroller controler = NewControler();
            controler.LibraryLocation = library;
            controler.Init("grouping_" + selectedParametersFile, selectedParametersFile);
            controler.DefaultConfiguration = new DefaultConfigurationControler(controler, LibraryFolder);

            // shown first: the grid binds its columns once its form is on screen
            FormElementBrowser form = new FormElementBrowser();
            form.Show();
            ElementBrowserModify2 browser = form.elementBrowser;
            browser.BidLibraryLocation = library;
            browser.controler = controler;
            string categoriesName = null;
            if (!browser.Init(uiApp, allDocuments, infos, selected, categoryIds, true, ref categoriesName))
            {
                form.Close();
                return Result.Cancelled;
            }
            form.Text += " - " + categoriesName;
            controler.InitController(ref browser);
            Modless_MulticonfigurationController configurations = new Modless_MulticonfigurationController(GlobalConstantsBid.Folder_MultiConfigurationController2)
            {
                SortFilterController = new SortFilterController2(GlobalConstantsBid.Folder_MultiConfigurationController2_SFS)
            };
            configurations.InitController(ref browser);

            // modeless: the browser's model changes run in the host's external event
            TaskExecutor.SetModellesTaskExecutor(ExternalEventExecutor.EnqueueTask);
            return Result.Succeeded;
        }

        /// <summary>The controller of the grid's commands.</summary>
        protected virtual Modify2CommonCommandsCntroller NewControler()
        {
            return new Modify2CommonCommandsCntroller();
        }
    }
}
