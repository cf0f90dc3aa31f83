/*
 * Menu handlers on the grid control that write marks, orientations, swing directions and areas
 * into Revit elements, or replace their family or type. Each Click handler passes its task
 * counterpart to TaskExecutor.ExecuteTaskModalOrModless under ModelessDomainName, and each task
 * clears ExecuteUpdater while it runs and sets it back at its end. The parameter-writing tasks
 * read the category, value and selection from the grid, widen a one-row selection to every element
 * of that category held by BidDataHolder, and write inside a transaction. On success they end the
 * transaction, add the column if needed and refresh only the touched rows with RefreshDataLIGHT.
 * The replace tasks instead configure a CategoryBrowserForm whose OK callback belongs to a
 * CategoryBrowserController, then refresh or check the original elements.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using GalleTor.ElementUtils;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.ElementExtentions;
using GalleTor.Utilities;
using GalleTor.DebugUtilities;

using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.Forms;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using GalleTor.Revit.Extentions.Common.Controls.SortMark;
using GalleTor.Revit.Extentions.Common.Controls.SwingDirection;

using Ac.Mui;
using GalleTor.Revit.Extentions.BID.ModifyElementsMenuItems;
using Ac.Gui.Forms;

namespace GalleTor.Revit.Extentions.BIDGUI.UserControls
{
    public partial class UcBidData : UserControl
    {
        /// <summary>
        /// Writes location marks of the given kind to elements through StructuralFramingGrids,
        /// gathering category, value and selection the same way as the copy-host-mark task. Unlike
        /// the menu tasks below, it is not routed through TaskExecutor here, and an empty selection
        /// is widened to the whole category rather than to the selected grid rows.
        /// </summary>
        public void SetFramingLocationMarkClick(StructuralFramingGrids.LocationMarkType locationMarkType)
        {
            // Cleared for the whole operation and restored at PageEnd, which is reached on every
            // path, including the early exit when the grid supplies no data.
            ExecuteUpdater = false;
            string markValue = null;
            List<Element> selection = null;
            DataGridView targetGridView = dataGridView;
            bool takeValueFromBidColumn = false;
            Category targetCategory = null;

            // Fills takeValueFromBidColumn, targetCategory, markValue, selection and
            // targetGridView from the grid, asking for String storage; when it returns false, no
            // transaction is opened and control drops straight to PageEnd.
            if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out takeValueFromBidColumn,
                        ref targetCategory, ref markValue, ref selection, ref targetGridView, DocumentHolder.CurrentProjectDocument,
                        StorageType.String))
            {
                try
                { // main try
                    // Opened inside the try so that the finally block ends it on every path,
                    // including exceptions swallowed by the empty catch and the goto below.
                    StartTransaction(Localization.GetString("menuItemSetFramingLocationMark"));

                    // When set, the grid-derived markValue is replaced by the text parameter that
                    // InstaceTextParametersGetter.GetParameter returns for the category; markValue
                    // is later used as the name of the written parameter and of the refreshed grid
                    // column.
                    if (takeValueFromBidColumn)
                    {
                        markValue = InstaceTextParametersGetter.GetParameter(DocumentHolder.CurrentProjectDocument, targetCategory, "",
                                            ParameterType.Text, "", 0, 0, false, false);
                    }

                    if (string.IsNullOrWhiteSpace(markValue))
                    {
                        // The goto leaves the try block, so the finally block runs
                        // EndTransaction(true, false) before control reaches PageEnd; nothing is
                        // written.
                        goto PageEnd;
                    }

                    // With no rows supplied by the grid, every element of the category held by
                    // BidDataHolder becomes the target.
                    if (selection.Count == 0)
                    {
                        selection = this.BidDataHolder.GetAllElementsAsElementsForCategory(targetCategory.Id.IntegerValue);
                    }

                    // A single row is treated as a request for its whole category: one selected
                    // row yields every element BidDataHolder holds for that category id, not just
                    // the selected element.
                    if (selection.Count == 1)
                    { // only one element selected
                        selection = this.BidDataHolder.GetAllElementsAsElementsForCategory(targetCategory.Id.IntegerValue);
                    }

                    if (selection != null && selection.Count > 0)
                    {
                        // SetLocationMarks returns the elements it changed, and only that result
                        // set, not the full selection, is refreshed below.
                        StructuralFramingGrids framingGridsEngine 
                            = new StructuralFramingGrids(DocumentHolder.UiApp);
                        List<Element> resultSet =
                            framingGridsEngine.SetLocationMarks(selection, markValue, locationMarkType, true);

                        if (resultSet != null && resultSet.Count > 0)
                        {
                            // EndTransaction(false, false) is called before the column is added
                            // and the rows refreshed, so the refresh reads the model after this
                            // call; the finally block still calls EndTransaction(true, false)
                            // afterwards.
                            EndTransaction(false, false);
                            // The returned flag tells whether a column for markValue had to be
                            // added, and it is passed to RefreshDataLIGHT together with that
                            // single column name.
                            bool markParameterCreated = AddToSelectedAndAllParametersIfNotExist(markValue, resultSet);
                            RefreshDataLIGHT(resultSet, new List<string>() { markValue }, markParameterCreated);
                        }
                    }
                }
                catch { }
                finally
                {
                    // Runs after success, after the goto and after any swallowed exception.
                    EndTransaction(true, false);
                } // main try
            }

            PageEnd:
            ExecuteUpdater = true;
        }

        /// <summary>
        /// Runs the task through TaskExecutor.ExecuteTaskModalOrModless under ModelessDomainName;
        /// sender and e are captured by the lambda and passed through unchanged.
        /// </summary>
        public void menuItemReplaceCurtainWall_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemReplaceCurtainWall_Click_Task(sender, e),
                                                    ModelessDomainName);
        }

        /// <summary>
        /// Replaces curtain walls with window family instances chosen in a CategoryBrowserForm. The
        /// grid's selected curtain walls are used; when that list is null or empty, every curtain
        /// wall BidDataHolder holds is used instead, so the command works without a selection.
        /// </summary>
        public void menuItemReplaceCurtainWall_Click_Task(object sender, EventArgs e)
        {
            ExecuteUpdater = false;

            List<Element> selection = BidDataUtils.GetSelectedCurtainWallsElements(dataGridView);
            if (selection == null || (selection != null && selection.Count == 0))
            {
                selection = this.BidDataHolder.GetAllCurtainWallsElements();
            }

            if (selection != null && selection.Count > 0)
            {
                // The ids go to both the controller and the form; an empty id list ends the
                // command before any dialog is built.
                List<int> elementIds = GeneralUtils.GetElementIds(selection);

                if (elementIds != null && elementIds.Count > 0)
                {
                    // Windows is the category offered in the browser; the source elements are
                    // curtain walls.
                    ElementId targetCategoryId = new ElementId( BuiltInCategory.OST_Windows );

                    // A new Form that is never shown serves as owner for both the controller's and
                    // the form's Initialize calls.
                    Form owner = new Form();
                    CategoryBrowserForm categoryBrowserForm = new CategoryBrowserForm();
                    CategoryBrowserController categoryBrowserController = new CategoryBrowserController();
                    // The controller is initialized, then its methods are wired as the form's OK
                    // and keep-old-dimensions callbacks, and only then does the form's Initialize
                    // receive the same controller; pressing OK runs
                    // replaceCurtainWallWithWindowCall on these ids.
                    categoryBrowserController.Initialize(DocumentHolder.UiApp, targetCategoryId, elementIds, owner);
                    categoryBrowserForm.buttonOkCallBack(categoryBrowserController.replaceCurtainWallWithWindowCall);
                    categoryBrowserForm.cbKeepOldDimensionsCallBack(categoryBrowserController.cbKeepOldDimensionsCheckedChanged);
                    categoryBrowserForm.Initialize(DocumentHolder.UiApp, targetCategoryId, elementIds, owner, 
                                                    categoryBrowserController);

                    // Filter out those categoryfamily who have windowstyle === skylight...
                    Int32 targetBuiltinParameterValue = 4;
                    // Families of the Windows category whose integer built-in parameter -1012843
                    // holds 4 are removed from the offered list; the replace-window task applies
                    // the same id and value in both include-only and exclude form.
                    categoryBrowserForm.ExcludeCategoryFamilyHavingBuiltinParameter(targetCategoryId, 
                                                                                (BuiltInParameter)(-1012843), StorageType.Integer, targetBuiltinParameterValue);

                    // This command shows both the keep-old-dimensions checkbox and the type-name
                    // configuration button.
                    categoryBrowserForm.ShowKeepOldDimensionsCheckBox(true);
                    categoryBrowserForm.buttonTypeNameConfigurationVisible(true);
                    categoryBrowserForm.SetFormCaption(Localization.GetString("menuItemReplaceCurtainWallWithWindow"));

                    // The replacement happens in the controller callback; after OK,
                    // CheckBidDataElementsForClean receives the original curtain wall list, not
                    // the new windows. Cancel leaves the grid untouched.
                    if (categoryBrowserForm.ShowDialog() == DialogResult.OK)
                    {
                        CheckBidDataElementsForClean(selection);
                    }
                }
            }
            ExecuteUpdater = true;
        }

        /// <summary>
        /// Same wrapper pattern: the door task runs through TaskExecutor under ModelessDomainName.
        /// </summary>
        public void menuItemReplaceDoor_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemReplaceDoor_Click_Task(sender, e),
                                                    ModelessDomainName);
        }

        /// <summary>
        /// Replaces selected door elements through the same controller and form setup as the
        /// curtain wall command, but with replaceWithDoorCall and no fallback: with no grid
        /// selection nothing happens.
        /// </summary>
        public void menuItemReplaceDoor_Click_Task(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            List<Element> selection = BidDataUtils.GetSelectedElements(dataGridView);
            if (selection != null && selection.Count > 0)
            {
                // Remove from the seletion elements which are not DoorsFraming
                selection.RemoveAll(element => element.Category.Id.IntegerValue != -2000023);

                if (selection != null && selection.Count > 0)
                {
                    List<int> elementIds = GeneralUtils.GetElementIds(selection);

                    if (elementIds != null && elementIds.Count > 0)
                    {
                        // Doors is the category offered in the browser.
                        ElementId targetCategoryId = new ElementId((int)BuiltInCategory.OST_Doors);

                        Form owner = new Form();
                        CategoryBrowserForm categoryBrowserForm = new CategoryBrowserForm();
                        CategoryBrowserController categoryBrowserController = new CategoryBrowserController();
                        categoryBrowserController.Initialize(DocumentHolder.UiApp, targetCategoryId, elementIds, owner);
                        categoryBrowserForm.buttonOkCallBack(categoryBrowserController.replaceWithDoorCall);
                        categoryBrowserForm.cbKeepOldDimensionsCallBack(categoryBrowserController.cbKeepOldDimensionsCheckedChanged);

                        categoryBrowserForm.Initialize(DocumentHolder.UiApp, targetCategoryId, elementIds, owner, 
                                                        categoryBrowserController);

                        categoryBrowserForm.ShowKeepOldDimensionsCheckBox(true);
                        categoryBrowserForm.buttonTypeNameConfigurationVisible(true);
                        categoryBrowserForm.SetFormCaption(Ac.Mui.Localization.GetString("menuItemReplaceDoor"));

                        // After OK, RefreshElementInfoCS receives the filtered list, so only the
                        // remaining door rows are refreshed.
                        if (categoryBrowserForm.ShowDialog() == DialogResult.OK)
                        {
                            RefreshElementInfoCS(selection);
                        }
                    }
                }
            }

            ExecuteUpdater = true;
        }

        /// <summary>
        /// Same wrapper pattern for the window replacement task.
        /// </summary>
        public void menuItemReplaceWindow_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemReplaceWindow_Click_Task(sender, e),
                                                    ModelessDomainName);
        }

        /// <summary>
        /// Replaces the selected grid elements with window family types; unlike the curtain wall
        /// command, an empty selection does nothing.
        /// </summary>
        public void menuItemReplaceWindow_Click_Task(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            List<Element> selection = BidDataUtils.GetSelectedElements(dataGridView);
            if (selection != null && selection.Count > 0)
            {
                List<int> elementIds = GeneralUtils.GetElementIds(selection);

                if (elementIds != null && elementIds.Count > 0)
                {
                    ElementId targetCategoryId = new ElementId( BuiltInCategory.OST_Windows );

                    Form owner = new Form();
                    CategoryBrowserForm categoryBrowserForm = new CategoryBrowserForm();

                    // Picks one of two dialog setups depending on whether every selected id is
                    // reported as a skylight. For example, three selected elements that all
                    // qualify take the first branch, while two qualifying elements and one other
                    // take the else branch.
                    if (SelectionUtils.isAllSelectedSkylights(elementIds, DocumentHolder.UiApp))
                    {
                        CategoryBrowserController categoryBrowserController = new CategoryBrowserController();
                        categoryBrowserController.Initialize(DocumentHolder.UiApp, targetCategoryId, elementIds, owner);
                        categoryBrowserForm.buttonOkCallBack(categoryBrowserController.replaceWithSkylightCall);
                        categoryBrowserForm.cbKeepOldDimensionsCallBack(categoryBrowserController.cbKeepOldDimensionsCheckedChanged);
                        categoryBrowserForm.Initialize(DocumentHolder.UiApp, targetCategoryId, elementIds, owner,
                                                        categoryBrowserController);

                        Int32 targetBuiltinParameterValue = 4;
                        // This branch wires replaceWithSkylightCall and offers only families whose
                        // parameter -1012843 holds 4; the else branch passes the same parameter
                        // and value to ExcludeCategoryFamilyHavingBuiltinParameter instead.
                        categoryBrowserForm.IncludeOnlyCategoryFamilyHavingBuiltinParameter(targetCategoryId,
                                                                                        (BuiltInParameter)(-1012843), StorageType.Integer, targetBuiltinParameterValue);
                    }
                    else
                    {
                        CategoryBrowserController categoryBrowserController = new CategoryBrowserController();
                        categoryBrowserController.Initialize(DocumentHolder.UiApp, targetCategoryId, elementIds, owner);
                        // Ordinary window replacement wires replaceWithWindowCall; the type-name
                        // configuration button is made visible only in this branch.
                        categoryBrowserForm.buttonOkCallBack(categoryBrowserController.replaceWithWindowCall);
                        categoryBrowserForm.cbKeepOldDimensionsCallBack(categoryBrowserController.cbKeepOldDimensionsCheckedChanged);
                        categoryBrowserForm.Initialize(DocumentHolder.UiApp, targetCategoryId, elementIds, owner,
                                                        categoryBrowserController);

                        // Filter out those categoryfamily who have windowstyle === skylight...
                        categoryBrowserForm.buttonTypeNameConfigurationVisible(true);
                        Int32 targetBuiltinParameterValue = 4;
                        categoryBrowserForm.ExcludeCategoryFamilyHavingBuiltinParameter(targetCategoryId,
                                                                                        (BuiltInParameter)(-1012843), StorageType.Integer, targetBuiltinParameterValue);
                    }

                    // Both branches share the same caption, set after either setup.
                    categoryBrowserForm.SetFormCaption(Ac.Mui.Localization.GetString("menuItemReplaceWindow"));

                    if (categoryBrowserForm.ShowDialog() == DialogResult.OK)
                    {
                        // The original selection list is refreshed after OK, whichever branch was
                        // taken.
                        RefreshElementInfoCS(selection);
                    }
                }
            }
            ExecuteUpdater = true;
        }

        /// <summary>
        /// Same wrapper pattern for the area calculation task.
        /// </summary>
        public void menuItemCalculateAreas_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemCalculateAreas_ClickTask(sender, e),
                                                    ModelessDomainName);
        }

        /// <summary>
        /// Calculates a value per element with the CalculateAreas engine and writes it into the
        /// parameter named by the grid, then refreshes only the elements that accepted the value.
        /// </summary>
        public void menuItemCalculateAreas_ClickTask(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            Category targetCategory = null;
            String targetParameterName = string.Empty;
            List<Element> selection = new List<Element>();
            DataGridView targetGridView = dataGridView;
            try
            {
                // Unlike the mark tasks, the transaction is opened before the grid data is read,
                // so even a refused data read ends in the finally block's EndTransaction.
                StartTransaction(Localization.GetString("menuItemCalculateAreas"));
                // Fills targetCategory, targetParameterName and selection; the selection it
                // returns is overwritten below by a fresh read of the grid.
                if (GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands.CalculateAreas.CalculateAreasGetDataFromDataGrid(ref targetCategory,
                                        ref targetParameterName, ref selection,
                                        ref targetGridView, DocumentHolder.CurrentProjectDocument))
                {
                    ProgressUtilities.ShowByCode("globalCaptionProceedingData");

                    // An empty or whitespace parameter name ends the task with nothing written;
                    // the transaction is still ended and the progress hidden.
                    if ( !string.IsNullOrWhiteSpace(targetParameterName) )
                    {
                        selection = BidDataUtils.GetSelectedElements(dataGridView);
                        // A single selected row is widened to the whole category. A null
                        // targetCategory keeps that one element.
                        if (selection != null && selection.Count == 1 && targetCategory != null)
                        {
                            selection = this.BidDataHolder.GetAllElementsAsElementsForCategory(targetCategory.Id.IntegerValue);
                        }

                        if (selection != null && selection.Count > 0)
                        {
                            GalleTor.Revit.Extentions.BID.ModifyElementsMenuItems.CalculateAreas calculateAreasEngine =
                                new GalleTor.Revit.Extentions.BID.ModifyElementsMenuItems.CalculateAreas(DocumentHolder.UiApp);

                            // Calculate runs inside its own sub-transaction, ended with
                            // EndSubTransaction(true, false) before any value is written in the
                            // outer transaction.
                            StartSubTransaction();
                            List<ElementAndObject> resultSet = calculateAreasEngine.Calculate(selection);
                            EndSubTransaction(true, false);

                            if (resultSet != null && resultSet.Count > 0 && resultSet != null && resultSet.Count > 0)
                            {
                                List<Element> elementsModified = new List<Element>();
                                // Each pair is written under its own catch, so a failing element
                                // is skipped and the rest still get their value; only elements for
                                // which SetParameterValue returned true are collected.
                                foreach (var pair in resultSet)
                                {
                                    try
                                    {
                                        if (ParameterUtils.SetParameterValue(pair.Element, targetParameterName, pair.Value))
                                        {
                                            elementsModified.Add(pair.Element);
                                        }
                                    }
                                    catch { }
                                }

                                // If no write succeeded, no column is added and no rows are
                                // refreshed.
                                if (elementsModified != null && elementsModified.Count > 0)
                                {
                                    EndTransaction(false, false);
                                    bool collumnCreated = AddToSelectedAndAllParametersIfNotExist(targetParameterName, elementsModified);
                                    RefreshDataLIGHT(elementsModified, new List<string>() { targetParameterName }, collumnCreated);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            finally
            {
                EndTransaction(true, false);
            }
            // Runs after the finally block on every path, including when the grid supplied no data
            // and progress was never shown.
            ProgressUtilities.Hide(true);
            ExecuteUpdater = true;
        }

        /// <summary>
        /// Same wrapper pattern for the copy-host-mark task.
        /// </summary>
        public void menuItemCopyHostElementMark_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemCopyHostElementMark_ClickTask(sender, e),
                                                    ModelessDomainName);
        }

        /// <summary>
        /// Writes host element marks into the parameter named by markValue with
        /// CopyHostElementMarkCommand.CopyHostElementMark. When the grid supplies an empty list,
        /// the selected rows of the target category are used; if exactly one such row results, the
        /// whole category is used. For example, three selected rows stay three elements, and one
        /// becomes all elements of the category.
        /// </summary>
        public void menuItemCopyHostElementMark_ClickTask(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            string markValue = null;
            List<Element> selection = null;
            DataGridView targetGridView = dataGridView;
            bool takeValueFromBidColumn = false;
            Category targetCategory = null;

            if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out takeValueFromBidColumn, 
                        ref targetCategory, ref markValue, ref selection, ref targetGridView, DocumentHolder.CurrentProjectDocument,
                        StorageType.String))
            {
                try
                { // main try
                    // Opened only after the grid data was accepted, so a refused read neither
                    // opens nor ends a transaction.
                    StartTransaction(Localization.GetString("menuItemCopyHostElementMark"));

                    if (takeValueFromBidColumn)
                    {
                        markValue = InstaceTextParametersGetter.GetParameter(DocumentHolder.CurrentProjectDocument, targetCategory, "",
                                            ParameterType.Text, "", 0, 0, false, false);
                    }

                    if (string.IsNullOrWhiteSpace(markValue))
                    {
                        // The goto passes through the finally block, which ends the transaction,
                        // and then through the Hide call at PageEnd, even though progress is shown
                        // only further down.
                        goto PageEnd;
                    }

                    if ( selection != null && selection.Count == 0 && targetCategory != null ) 
                    {
                        selection = BidDataUtils.GetSelectedElementsOfCategory(dataGridView, targetCategory.Id.IntegerValue);
                    }

                    if (selection != null && selection.Count == 1 && targetCategory != null)
                    { // only one element selected
                        selection = this.BidDataHolder.GetAllElementsAsElementsForCategory(targetCategory.Id.IntegerValue);
                    }

                    if (selection != null && selection.Count > 0)
                    {
                        // Progress appears only once there is something to process and is hidden
                        // after PageEnd on every path.
                        ProgressUtilities.ShowByCode("globalCaptionProceedingData");

                        // When the copy reports success, the whole selection is refreshed, not
                        // only the elements whose mark changed.
                        if ( CopyHostElementMarkCommand.CopyHostElementMark(markValue, selection) )
                        {
                            EndTransaction(false, false);
                            bool markParameterCreated = AddToSelectedAndAllParametersIfNotExist(markValue, selection);
                            RefreshDataLIGHT(selection, new List<string>() { markValue }, markParameterCreated);
                        }

                    }
                }
                catch { }
                finally
                {
                    EndTransaction(true, false);
                } // main try
            }

            PageEnd:
            ProgressUtilities.Hide(true);
            ExecuteUpdater = true;
        }

        /// <summary>
        /// Same wrapper pattern for the swing direction task.
        /// </summary>
        public void menuItemSetSwingDirection_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemSetSwingDirection_ClickTask(sender, e),
                                                    ModelessDomainName);
        }

        /// <summary>
        /// Writes swing direction values into the parameter named by markValue, with the same value
        /// gathering and selection widening as the copy-host-mark task. The optional caption and
        /// sender arguments of SwingDirection.Write are left null or false here.
        /// </summary>
        public void menuItemSetSwingDirection_ClickTask(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            string markValue = null;
            List<Element> selection = null;
            DataGridView targetGridView = dataGridView;
            bool takeValueFromBidColumn = false;
            Category targetCategory = null;

            if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out takeValueFromBidColumn,
                        ref targetCategory, ref markValue, ref selection, ref targetGridView, DocumentHolder.CurrentProjectDocument,
                        StorageType.String))
            {
                try
                { // main try
                    StartTransaction(Localization.GetString("menuItemSetSwingDirection"));

                    if (takeValueFromBidColumn)
                    {
                        markValue = InstaceTextParametersGetter.GetParameter(DocumentHolder.CurrentProjectDocument, targetCategory, "",
                                            ParameterType.Text, "", 0, 0, false, false);
                    }

                    if (string.IsNullOrWhiteSpace(markValue))
                    {
                        goto PageEnd;
                    }

                    if (selection != null && selection.Count == 0)
                    {
                        // An empty list from the grid is replaced by the selected rows of the
                        // target category, then widened below if exactly one row remains.
                        selection = BidDataUtils.GetSelectedElementsOfCategory(dataGridView, targetCategory.Id.IntegerValue);
                    }

                    if (selection != null && selection.Count == 1)
                    { // only one element selected
                        selection = this.BidDataHolder.GetAllElementsAsElementsForCategory(targetCategory.Id.IntegerValue);
                    }

                    if (selection != null && selection.Count > 0)
                    {
                        // The selection is passed by ref, so Write may replace the list; the
                        // column add and the refresh use whatever list it leaves.
                        if (SwingDirection.Write(DocumentHolder.CurrentProjectDocument, targetCategory, markValue, ref selection, 
                                                    null, null, false, null, false, false))
                        {
                            EndTransaction(false, false);
                            bool paramCreated = AddToSelectedAndAllParametersIfNotExist(markValue, selection);
                            RefreshDataLIGHT(selection, new List<string>() { markValue }, paramCreated);
                        }
                    }
                }
                catch { }
                finally
                {
                    EndTransaction(true, false);
                } // main try
            }

            PageEnd:
            ExecuteUpdater = true;
        }

        /// <summary>
        /// Same wrapper pattern for the orientation task.
        /// </summary>
        public void menuItemCalculateOrientation_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemCalculateOrientation_ClickTask(sender, e),
                                                    ModelessDomainName);
        }

        /// <summary>
        /// Saves each element's orientation into the parameter named by markValue. There is no
        /// fallback for an empty grid selection, which writes nothing; only a single row is widened
        /// to the whole category.
        /// </summary>
        public void menuItemCalculateOrientation_ClickTask(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            string markValue = null;
            List<Element> selection = null;
            DataGridView targetGridView = dataGridView;
            bool takeValueFromBidColumn = false;
            Category targetCategory = null;

            if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out takeValueFromBidColumn,
                        ref targetCategory, ref markValue, ref selection, ref targetGridView, DocumentHolder.CurrentProjectDocument,
                        StorageType.String))
            {
                try
                { // main try
                    StartTransaction(Localization.GetString("menuItemCalculateOrientation"));

                    if (takeValueFromBidColumn)
                    {
                        markValue = InstaceTextParametersGetter.GetParameter(DocumentHolder.CurrentProjectDocument, targetCategory, "",
                                            ParameterType.Text, "", 0, 0, false, false);
                    }

                    if (string.IsNullOrWhiteSpace(markValue))
                    {
                        goto PageEnd;
                    }

                    if (selection != null && selection.Count == 1)
                    { // only one element selected
                        selection = this.BidDataHolder.GetAllElementsAsElementsForCategory(targetCategory.Id.IntegerValue);
                    }

                    if (selection != null && selection.Count > 0)
                    {
                        ProgressUtilities.ShowByCode("globalCaptionProceedingData");

                        List<Element> proceededElements = new List<Element>();

                        // Each element is handled separately, and only those for which
                        // SaveElementOrientation returned true are collected for the column add
                        // and the refresh.
                        foreach (Element element in selection)
                        {
                            if (OrientationServices.SaveElementOrientation(element, markValue))
                            {
                                proceededElements.Add(element);
                            }
                        }

                        if (proceededElements != null && proceededElements.Count > 0)
                        {
                            EndTransaction(false, false);
                            bool markParameterCreated = AddToSelectedAndAllParametersIfNotExist(markValue, proceededElements);
                            RefreshDataLIGHT(proceededElements, new List<string>() { markValue }, markParameterCreated);
                        }
                    }
                }
                catch { }
                finally
                {
                    EndTransaction(true, false);
                } // main try
            }

            PageEnd:
            ProgressUtilities.Hide(true);
            ExecuteUpdater = true;
        }

        /// <summary>
        /// Same wrapper pattern for the hand/flip orientation task.
        /// </summary>
        public void menuItemWriteHandFlipOrientation_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemWriteHandFlipOrientation_ClickTask(sender, e),
                                                    ModelessDomainName);
        }

        /// <summary>
        /// Uses the same SwingDirection.Write path as the swing direction task, but passes the two
        /// localized captions for not flipped or mirrored and for flipped or mirrored, true flags
        /// and the sender's text. As in the orientation task, only a one-row selection is widened;
        /// an empty one writes nothing.
        /// </summary>
        public void menuItemWriteHandFlipOrientation_ClickTask(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            string markValue = null;
            List<Element> selection = null;
            DataGridView targetGridView = dataGridView;
            bool takeValueFromBidColumn = false;
            Category targetCategory = null;

            if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out takeValueFromBidColumn,
                        ref targetCategory, ref markValue, ref selection, ref targetGridView, DocumentHolder.CurrentProjectDocument,
                        StorageType.String))
            {
                try
                { // main try
                    StartTransaction(Localization.GetString("menuItemWriteHandFlipOrientation"));

                    if (takeValueFromBidColumn)
                    {
                        markValue = InstaceTextParametersGetter.GetParameter(DocumentHolder.CurrentProjectDocument, targetCategory, "",
                                            ParameterType.Text, "", 0, 0, false, false);
                    }

                    if (string.IsNullOrWhiteSpace(markValue))
                    {
                        goto PageEnd;
                    }

                    if (selection != null && selection.Count == 1)
                    { // only one element selected
                        selection = this.BidDataHolder.GetAllElementsAsElementsForCategory(targetCategory.Id.IntegerValue);
                    }

                    if (selection != null && selection.Count > 0)
                    {
                        // The selection is passed by ref, so the refresh below uses the list Write
                        // leaves behind.
                        if (SwingDirection.Write(DocumentHolder.CurrentProjectDocument, targetCategory, markValue, ref selection,
                                                    Localization.GetString("globalCaptionNotFlippedMirrored"), Localization.GetString("globalCaptionFlippedMirrored"), true, 
                                                    sender.ToString(), true, false))
                        {
                            EndTransaction(false, false);
                            bool paramCreated = AddToSelectedAndAllParametersIfNotExist(markValue, selection);
                            RefreshDataLIGHT(selection, new List<string>() { markValue }, paramCreated);
                        }
                    }
                }
                catch { }
                finally
                {
                    EndTransaction(true, false);
                } // main try
            }

            PageEnd:
            ExecuteUpdater = true;
        }

        /// <summary>
        /// Same wrapper pattern for the type replacement task.
        /// </summary>
        public void menuItemReplaceType_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemReplaceType_ClickTask(sender, e),
                                                    ModelessDomainName);
        }

        /// <summary>
        /// Changes the family type of the selected instances to one picked in a
        /// CategoryBrowserForm, keeping the values of the selected grid columns across the change.
        /// </summary>
        public void menuItemReplaceType_ClickTask(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            try
            {
                List<Element> selection = BidDataUtils.GetSelectedElements(dataGridView);
                if (selection != null && selection.Count > 0)
                {
                    // Read before the dialog opens; these names decide which parameter values are
                    // saved and restored around each type change.
                    List<string> columnNames = DgvUtils.GetSelectedColumnsNames(dataGridView);
                    // If the selection doesn't qualify for a type change, no dialog is shown and
                    // nothing changes.
                    if (ElementInfoUtils.CheckIfChangeTypeIsAvailable(selection))
                    {
                        CategoryBrowserForm cbf = new CategoryBrowserForm();
                        cbf.ShowKeepOldDimensionsCheckBox(false);
                        cbf.buttonEditFamilySetVisible(false);
                        cbf.buttonCloseVisible(true);
                        cbf.buttonOkVisible(true);
                        // The browser lists types of the first selected element's category only;
                        // each element is still checked against the chosen type with IsValidType
                        // below.
                        cbf.InitializeForTypeChange(DocumentHolder.UiApp, selection[0].Category.Id, selection);
                        cbf.Text = Localization.GetString("menuItemReplaceElement");

                        if (cbf.ShowDialog() == DialogResult.OK)
                        {
                            // The transaction is opened only after OK and is named with
                            // sender.ToString(); Cancel opens none, and the finally block still
                            // calls EndTransaction.
                            StartTransaction(sender.ToString());

                            if (cbf.SelectedElementId != null)
                            {

                                // Progress is shown only when it is not already visible, so an
                                // existing progress display is reused.
                                if (!Progress.IsShown)
                                {
                                    ProgressUtilities.Show(Localization.GetString("globalCaptionProceedingData"), true);
                                }

                                List<ParameterInformation> piList = null;
                                bool hasChanged = false;
                                foreach (Element element in selection)
                                {
                                    // Elements that already have the chosen symbol, or for which
                                    // the type is not valid, are skipped. For example, with five
                                    // selected elements of which two already use the chosen type,
                                    // three are changed.
                                    if (element.IsValidType(cbf.SelectedElementId) && (element as FamilyInstance).Symbol.Id != cbf.SelectedElementId)
                                    {
                                        // Values are saved before ChangeTypeId and restored by
                                        // name afterwards, so the selected columns keep their
                                        // values after the type change.
                                        piList = ParameterInformation.SaveParameters(element as FamilyInstance, columnNames);
                                        element.ChangeTypeId(cbf.SelectedElementId);
                                        ParameterInformation.RestoreParameterByName(element as FamilyInstance, piList);
                                        hasChanged = true;
                                    }
                                }

                                // The transaction is ended and the rows refreshed only if at least
                                // one element changed type.
                                if (hasChanged)
                                {
                                    EndTransaction(false, false);
                                    RefreshDataLightByUpdatingInfoAndSavedParameters(selection);
                                    ProgressUtilities.Hide(true);
                                }
                            }
                        }

                        
                    }
                }
            }
            catch ( Exception ex )
            {
                // Exceptions are written to the debug log instead of being swallowed silently; the
                // finally block still ends the transaction, and progress is hidden afterwards.
                DebugUtils.WriteLine(" ReplaceFamilyType()  ", ex);
            }
            finally
            {
                EndTransaction(true, false);
            }
            ProgressUtilities.Hide(true);
            ExecuteUpdater = true;
        }

        /// <summary>
        /// Same wrapper pattern: runs menuItemReplaceElementWithMapping_ClickTask through
        /// TaskExecutor under ModelessDomainName.
        /// </summary>
        public void menuItemReplaceElementWithMapping_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemReplaceElementWithMapping_ClickTask(sender, e),
                                                    ModelessDomainName);
        }
    }
}
