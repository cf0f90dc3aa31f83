/*
 * Writes values into Revit element parameters for rows picked in the bid data grid, inside the
 * control's own transactions. InvokeClassificationForm lets the user pick a classification code in
 * UniformatClassificationForm. It then either writes that one code into an existing text
 * parameter, or creates shared text parameters for the chosen rows and fills them. The copy-value
 * handlers pass their task to TaskExecutor. The task lets the user pick a parameter of matching
 * storage type on each row's host element or room and copies its value into the target parameter
 * of that row's element. Each path that changes elements then calls RefreshDataLIGHT with those
 * elements and parameter names, and the copy tasks switch ExecuteUpdater off while they run.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Ac;
using GalleTor.DebugUtilities;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using GalleTor.Revit.Extentions.Common.Controls.SortMark;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
using GalleTor.Revit.Extentions.Utilities;
using Ac.Mui;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using GalleTor.Utilities;

using GalleTor.Revit.Extentions.UniformatClasificationReader.Forms;
using GalleTor.Revit.Extentions.UniformatClasificationReader;

#endregion

namespace GalleTor.Revit.Extentions.BIDGUI.UserControls
{
    public partial class UcBidData : UserControl
    {
        /// <summary>
        /// Shows the classification form for the selected grid rows and applies the picked code.
        /// With createSharedParameters false, the chosen code goes into one text parameter that the
        /// grid reports. With it true, one shared text parameter is created per row code the form
        /// returns and filled on the selected elements. flat switches the form between flat and
        /// leveled mode. levelTitle supplies the form's level title and, when not flat, the level
        /// prefix of the code column. Any exception that escapes the inner handlers is shown to the
        /// user in a message box.
        /// </summary>
        public virtual void InvokeClassificationForm(string fileName, string formName, bool flat = true, string levelTitle = "", bool createSharedParameters = false)
        {
            try
            {
                List<Element> Elements = BidDataUtils.GetSelectedElements(dataGridView);
                // Distinct category names of the selected elements; elements with no category or
                // an empty category name are skipped, and a name seen twice is kept once.
                List<string> oCategories = new List<string>();
                if (Elements != null)
                {
                    foreach (Element element in Elements)
                        if (element != null && element.Category != null && !string.IsNullOrEmpty(element.Category.Name))
                            if (!oCategories.Contains(element.Category.Name)) oCategories.Add(element.Category.Name);
                }

                // The form receives the UI application, LibraryLocation and the classification
                // file name it reads from.
                UniformatClassificationForm Form = new UniformatClassificationForm(BidDataHolder.DocumentHolder.UiApp, LibraryLocation, fileName);
                Form.LevelTitleString = levelTitle;
                Form.Text = formName;
                Form.isFlat = flat;
                if (!flat)
                {
                    // The first space-separated token of levelTitle is taken as the level number.
                    // For "2 Systems" it is "2", and the code column becomes "2 " followed by
                    // GlobalParameters.Column_Code. An empty levelTitle yields an empty token,
                    // leaving only a leading space before the column name.
                    string[] levelParams = levelTitle.Split(' ');
                    string levelNumber = levelParams[0];
                    Form.Column_Code = levelNumber + " " + GlobalParameters.Column_Code;
                }

                // The form starts on the all-categories entry and narrows to a single category
                // only when the selection spans exactly one category name; none, or two or more,
                // keep the all-categories value.
                Form.SelectedElementCategoryName = GlobalParameters.All_CategoryName;
                if (oCategories != null && oCategories.Count == 1)
                {
                    Form.SelectedElementCategoryName = oCategories[0];
                }

                // Nothing is written when the dialog is cancelled or returns an empty code.
                if (Form.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(Form.codeValue))
                {
                    if (!createSharedParameters)
                    {
                        string parameterName = null;
                        List<Element> selectedElements = null;
                        DataGridView gridView = this.dataGridView;
                        bool isSymbolsMode = false;
                        Category category = null;
                        // The helper fills the symbols-mode flag, the category, the target
                        // parameter name and the selected elements from the grid, restricted to
                        // string storage. When it returns false, nothing is written and no
                        // transaction is started.
                        if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out isSymbolsMode, ref category, ref parameterName, ref selectedElements, ref gridView, this.BidDataHolder.DocumentHolder.CurrentProjectDocument, StorageType.String))
                            try
                            {
                                StartTransaction(Localization.GetString("menuItemOmniClassClassification"));

                                // In symbols mode the name taken from the grid is not used; the
                                // name comes from InstaceTextParametersGetter.GetParameter for the
                                // category instead.
                                if (isSymbolsMode)
                                    parameterName = InstaceTextParametersGetter.GetParameter(BidDataHolder.DocumentHolder.CurrentProjectDocument, category, "", ParameterType.Text, "", 0, 0, false, false);

                                // Returning here still runs the finally block, so the transaction
                                // opened above is ended.
                                if (string.IsNullOrWhiteSpace(parameterName)) { return; }

                                // With zero or one selected element, the write widens to every
                                // element the holder lists for the category, so a single selected
                                // row classifies the whole category.
                                if (selectedElements.Count == 0)
                                    selectedElements = this.BidDataHolder.GetAllElementsAsElementsForCategory(category.Id.IntegerValue);
                                if (selectedElements.Count == 1)
                                    selectedElements = this.BidDataHolder.GetAllElementsAsElementsForCategory(category.Id.IntegerValue);

                                // Only string-stored parameters take the code. An element whose
                                // parameter is missing, has another storage type, or throws on Set
                                // is skipped without stopping the loop.
                                foreach (Element element in selectedElements)
                                {
                                    try
                                    {
                                        Parameter parameter = ParameterUtils.GetParameter(element, parameterName);
                                        if (parameter != null && parameter.StorageType == StorageType.String)
                                        {
                                            parameter.Set(Form.codeValue);
                                        }
                                    }
                                    catch { }
                                }

                                //Add Parameter To Categories if parameter Not Found - default shared parameter
                                //If parameter from categories then it's all ok
                                bool hostParameterWasAdded = AddToSelectedAndAllParametersIfNotExist(parameterName, selectedElements);
                                // The refresh runs before the finally block ends the transaction
                                // and passes on whether AddToSelectedAndAllParametersIfNotExist
                                // reported adding the parameter.
                                RefreshDataLIGHT(selectedElements, new List<string>() { parameterName }, hostParameterWasAdded);
                            }
                            catch { }
                            finally { EndTransaction(false); }
                    }
                    else
                    {
                        // This branch reads the grid selection again rather than reusing the list
                        // taken for the category names; an empty selection ends in the error
                        // message below.
                        List<Element> selectedItems = BidDataUtils.GetSelectedElements(dataGridView);
                        if (selectedItems != null && selectedItems.Count > 0)
                        {
                            // The categories the new shared parameters bind to: those of the
                            // selected elements plus those the form reports from its opened file,
                            // each kept once and only if it allows bound parameters.
                            CategorySet categories = new CategorySet();
                            foreach (Element selectedItem in selectedItems)
                                try
                                {
                                    // An exception from one element's category is swallowed, so
                                    // one row cannot stop the collection.
                                    if (selectedItem != null && selectedItem.Category != null && selectedItem.Category.AllowsBoundParameters)
                                        if (!categories.Contains(selectedItem.Category)) categories.Insert(selectedItem.Category);
                                }
                                catch { }

                            if (Form.OpenedFileCategories != null && Form.OpenedFileCategories.Count > 0)
                                foreach (KeyValuePair<int, Category> OpenedFileCategory in Form.OpenedFileCategories)
                                    try
                                    {
                                        // Categories from the opened file must have an id and
                                        // allow bound parameters. A failure is logged and that
                                        // category is skipped.
                                        if (OpenedFileCategory.Value != null && OpenedFileCategory.Value.Id != null && OpenedFileCategory.Value.AllowsBoundParameters)
                                            if (!categories.Contains(OpenedFileCategory.Value)) categories.Insert(OpenedFileCategory.Value);
                                    }
                                    catch (Exception exc1)
                                    {
                                        DebugUtils.WriteLine("Uniformat Classification - shared parameters categories assignement", exc1);
                                    }

                            // Parameters are created only when there is at least one bindable
                            // category and at least one selected row code; otherwise the branch
                            // ends without a message.
                            if (categories != null && categories.Size > 0 && Form.SelectedRowCodes != null && Form.SelectedRowCodes.Count > 0)
                            {
                                // A sub-transaction is opened inside the outer transaction, and
                                // each exit below ends the sub-transaction first, then the
                                // transaction.
                                StartTransaction(ConfigAppDomain.GetComponentDisplayName());
                                StartSubTransaction();
                                try
                                {
                                    // One text definition per row code key, placed in the text
                                    // parameter group and bound to the whole category set. A
                                    // repeated key overwrites the earlier definition, so each name
                                    // is defined once.
                                    Dictionary<string, GalleTor.Revit.Extentions.Utilities.SharedParameters.Definition> oParameters = new Dictionary<string, GalleTor.Revit.Extentions.Utilities.SharedParameters.Definition>();
                                    foreach (var Info in Form.SelectedRowCodes)
                                        oParameters[Info.Key] = new GalleTor.Revit.Extentions.Utilities.SharedParameters.Definition(Info.Key, ParameterType.Text, categories,
                                            BuiltInParameterGroup.PG_TEXT, true, false);

                                    // The names this call created are read back from the static
                                    // SharedParameters.CreatedParameters string just after it.
                                    GalleTor.Revit.Extentions.Utilities.SharedParameters.CreateSharedParametersNew(BidDataHolder.DocumentHolder.CurrentProjectDocument, "C_S_P.txt", ConfigAppDomain.GetComponentDisplayName(), oParameters, false, true, false, false, false, false);
                                    string createdParameters = Utilities.SharedParameters.CreatedParameters;
                                    string existingParameters = Utilities.SharedParameters.ExistingParameters;
                                    string messageCreated = string.Empty;
                                    bool sharedParameterNotCreated = false;
                                    // When nothing new was created, the list becomes a dash
                                    // placeholder and the confirmation prompt is skipped. The
                                    // values are then written to parameters that already exist,
                                    // without asking.
                                    if (string.IsNullOrEmpty(createdParameters))
                                    {
                                        createdParameters = createdParameters + " - \n";
                                        sharedParameterNotCreated = true;
                                    }
                                    messageCreated = messageCreated + string.Format(Localization.GetString("messageSharedParametersCreatedNew"), createdParameters);
                                    bool isOk = true;
                                    if (!string.IsNullOrEmpty(messageCreated) && !sharedParameterNotCreated)
                                    {
                                        // Pressing Cancel on the list of created parameters ends
                                        // the sub-transaction and the transaction with true and
                                        // returns before any value is written.
                                        if (MessageBox.Show(messageCreated, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
                                            isOk = false;
                                    }

                                    if (!isOk)
                                    {
                                        EndSubTransaction(true);
                                        EndTransaction(true);
                                        return;
                                    }

                                    // keys collects each row code name once, in first-seen order,
                                    // for the combined refresh at the end.
                                    List<string> keys = new List<string>();
                                    foreach (Element selectedItem in selectedItems)
                                    {
                                        foreach (var Info in Form.SelectedRowCodes)
                                            try
                                            {
                                                if (!keys.Contains(Info.Key)) keys.Add(Info.Key);

                                                // Each selected element gets every row code. An
                                                // empty or null value is written as an empty string,
                                                // which clears any previous value; absent or
                                                // non-string parameters are skipped.
                                                Parameter parameter = ParameterUtils.GetParameter(selectedItem, Info.Key);
                                                if (parameter != null && parameter.StorageType == StorageType.String)
                                                {
                                                    if (!string.IsNullOrEmpty(Info.Value))
                                                        parameter.Set(Info.Value);
                                                    else
                                                        parameter.Set("");
                                                }
                                            }
                                            catch { }
                                    }
                                    // Both are ended with false before the grid is refreshed, so
                                    // the refreshes below run outside the transactions.
                                    EndSubTransaction(false);
                                    EndTransaction(false);

                                    //Add Parameter To Categories if parameters Not Found - created shared parameter
                                    foreach (var Info in Form.SelectedRowCodes)
                                    {
                                        try
                                        {
                                            //If parameter from categories then it's all ok
                                            bool hostParameterWasAdded = AddToSelectedAndAllParametersIfNotExist(Info.Key, selectedItems);

                                            // Each key is refreshed on its own with its own added
                                            // flag. A failure for one key is logged without
                                            // stopping the others.
                                            RefreshDataLIGHT(selectedItems, new List<string>() { Info.Key }, hostParameterWasAdded);
                                        }
                                        catch (Exception exc2)
                                        {
                                            DebugUtils.WriteLine("Uniformat Classification - shared parameters bidbrowser refresh error", exc2);
                                        }
                                    }
                                    try
                                    {
                                        // A final refresh covers all written keys together, with
                                        // the added flag set to false.
                                        RefreshDataLIGHT(selectedItems, keys, false);
                                    }
                                    catch (Exception exc2)
                                    {
                                        DebugUtils.WriteLine("Uniformat Classification - shared parameters elementbrowser refresh error", exc2);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    // A failure in creation or writing ends the sub-transaction
                                    // and the transaction with true; it is only logged, not shown
                                    // to the user.
                                    EndSubTransaction(true);
                                    EndTransaction(true);
                                    DebugUtils.WriteLine("Uniformat Classification - shared parameters creation error", exc);
                                }
                            }
                        }
                        else
                        {
                            // Shown when the grid has no selected elements at the time the
                            // shared-parameter branch runs.
                            MessageBox.Show(Localization.GetString("messageNoSelectedElementsInTable"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
        }

        /// <summary>
        /// Passes the copy-from-host task to TaskExecutor with ModelessDomainName, which decides
        /// whether it runs modally or modelessly.
        /// </summary>
        public void menuItemCopyValueFromHost_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCopyValueFromHost_ClickTask(sender, e), ModelessDomainName);
        }

        /// <summary>
        /// Copies into the grid's current parameter the value of a parameter the user picks on each
        /// row's host element. ExecuteUpdater is off during the work and is set back after the
        /// finally block; since the catch swallows every exception, it is reset on error too. The
        /// transaction is ended with false only when at least one element changed, and the finally
        /// block calls EndTransaction(true) on every exit, including after that.
        /// </summary>
        public void menuItemCopyValueFromHost_ClickTask(object sender, EventArgs e)
        {
            this.ExecuteUpdater = false;
            try
            {
                string parameterName = null;
                Parameter parameterSample = null;
                List<ElementInfoCS> elementInfos = null;
                Category category = null;
                // GetParameterNameFrom supplies the target parameter name, a sample parameter
                // whose storage type filters the sources, and the element infos of the selected
                // rows; all three must be present to continue.
                if (ParameterSelectionUtils.GetParameterNameFrom(dataGridView, DocumentHolder.CurrentProjectDocument, ref parameterName, ref parameterSample, ref elementInfos, ref category))
                    if (elementInfos != null && elementInfos.Count > 0 && !string.IsNullOrWhiteSpace(parameterName) && parameterSample != null)
                    {
                        //workaround when 1 element is selected
                        if (elementInfos.Count == 1)
                            elementInfos = BidDataUtils.GetGridViewRowsElementInfos(dataGridView);

                        // The hosts give the parameters to copy from. The per-element check below
                        // still repeats the host test.
                        var Elements = elementInfos.Where(HostElementIsNotNull).Select(SelectHostElement);
                        // Count() runs the deferred query. If no row has a host, nothing is shown
                        // and nothing is written.
                        if (Elements != null && Elements.Count() > 0)
                        {
                            // Lists the visible parameters on those hosts whose storage type
                            // matches the target parameter, so only compatible sources are
                            // offered.
                            Dictionary<string, ParameterInfo> parameters = InstaceTextParametersGetter.GetAllVisibleParametersInfoForCalculateValue(Elements.ToList(), parameterSample.StorageType, true);
                            if (!CollectionUtils.IsEmpty(parameters))
                            {
                                // Each entry pairs a parameter name with one sample Parameter from
                                // the hosts, which PrepareDataTable turns into the rows of the
                                // picker.
                                var items = parameters.Select(ParameterInfo => new KeyValuePair<string, Parameter>(ParameterInfo.Key, ParameterInfo.Value.Parameter)).ToList();

                                DataTable Table = BidDataUtils.PrepareDataTable(items);
                                string captionParameter = Localization.GetString("globalCaptionParameter");
                                string message3 = Localization.GetString("globalCaptionSelectToWhatToCopy");
                                string typeString = "";
                                try
                                {
                                    // The name column header shows the target parameter's type
                                    // label in brackets; if the label lookup throws, the header
                                    // stays plain.
                                    typeString = " [" + LabelUtils.GetLabelFor(parameterSample.Definition.ParameterType) + "]";
                                }
                                catch { typeString = ""; }
                                FormShowData Form1 = new FormShowData(Table.DefaultView, message3, DataGridViewSelectionMode.FullRowSelect, new bool[] { true, false },
                                new int[] { 300 }, new string[] { Localization.GetString("globalCaptionParameterName") + typeString, captionParameter }, 0);
                                Form1.ShowDataCellDoubleClick += InstaceTextParametersGetter.FormShowData_CellDoubleClick;
                                // Multi-select is off, so at most one source parameter is picked
                                // and the loop over selected rows below runs at most once.
                                Form1.dataGrid.MultiSelect = false;

                                // Preselects the row whose name equals the target parameter, so a
                                // host parameter with the same name is offered first.
                                Form1.SetSelectedRow("Parameter Name", parameterName);

                                if (Form1.ShowDialog() == DialogResult.OK && Form1.dataGrid.SelectedRows != null && Form1.dataGrid.SelectedRows.Count > 0)
                                {
                                    DataGridViewSelectedRowCollection oRows = Form1.dataGrid.SelectedRows;
                                    List<Element> oChangedElements = new List<Element>();
                                    List<string> names = new List<string>() { parameterName };

                                    StartTransaction(Localization.GetString("menuItemCopyValue"));

                                    foreach (DataGridViewRow dataGridViewRow in oRows)
                                    {
                                        // Only the picked parameter's definition name is used.
                                        // CopyParameterInstanceOrType reads the value again, by
                                        // that name, from each row's own host.
                                        Parameter selectedParameter = dataGridViewRow.Cells["Parameter"].Value as Parameter;
                                        foreach (var eh in elementInfos)
                                            try
                                            {
                                                // Rows without an element or host are skipped, and
                                                // elements from linked documents are never written.
                                                // Only elements for which the copy returns true are
                                                // collected for the refresh; an element that throws
                                                // is skipped.
                                                if (eh != null && eh.Element != null && eh.HostElement != null)
                                                    if (!DocumentUtils.IsElementLinked(eh.Element, DocumentHolder.CurrentProjectDocument))
                                                        if (ParameterUtils.CopyParameterInstanceOrType(eh.Element, parameterName, eh.HostElement, selectedParameter.Definition.Name))
                                                            oChangedElements.Add(eh.Element);
                                            }
                                            catch { }
                                    }

                                    // If no element changed, the transaction is not ended with
                                    // false here, and only the finally call with true ends it.
                                    if (oChangedElements.Count > 0)
                                    {
                                        EndTransaction(false);
                                        RefreshDataLIGHT(oChangedElements, names);
                                    }
                                }
                            }
                        }
                    }

                // Also shown when GetParameterNameFrom returns false and leaves the element infos
                // null; the caption is the sender's ToString text.
                if (elementInfos == null || (elementInfos != null && elementInfos.Count == 0))
                {
                    System.Windows.Forms.MessageBox.Show(Localization.GetString("messageNoSelectedElementsInTable"), sender.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch { }
            finally
            {
                EndTransaction(true);
            }
            this.ExecuteUpdater = true;
        }

        /// <summary>
        /// Same pass to TaskExecutor as for hosts, for the room copy task.
        /// </summary>
        public void menuItemCopyValueFromRoom_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCopyValueFromRoom_ClickTask(sender, e), ModelessDomainName);
        }

        /// <summary>
        /// Same flow as the host copy task, but the value sources are the rooms recorded in each
        /// row's element info instead of its host element. The transaction and updater handling
        /// match the host version.
        /// </summary>
        public void menuItemCopyValueFromRoom_ClickTask(object sender, EventArgs e)
        {
            this.ExecuteUpdater = false;
            try
            {
                string parameterName = null;
                Parameter parameterSample = null;
                List<ElementInfoCS> elementInfos = null;
                Category category = null;
                if (ParameterSelectionUtils.GetParameterNameFrom(dataGridView, DocumentHolder.CurrentProjectDocument, ref parameterName, ref parameterSample, ref elementInfos, ref category))
                    if (elementInfos != null && elementInfos.Count > 0 && !string.IsNullOrWhiteSpace(parameterName) && parameterSample != null)
                    {
                        //workaround when 1 element is selected
                        if (elementInfos.Count == 1)
                            elementInfos = BidDataUtils.GetGridViewRowsElementInfos(dataGridView);

                        // The rooms give the parameters to copy from.
                        var Elements = elementInfos.Where(RoomIsNotNull).Select(SelectRoom);
                        // Only rows with a room contribute source parameters. If none has one, the
                        // method ends without a message.
                        if (Elements != null && Elements.Count() > 0)
                        {
                            // Sources are limited to visible parameters on the rooms with the
                            // target's storage type.
                            Dictionary<string, ParameterInfo> parameters = InstaceTextParametersGetter.GetAllVisibleParametersInfoForCalculateValue(Elements.ToList(), parameterSample.StorageType, true);
                            if (!CollectionUtils.IsEmpty(parameters))
                            {
                                var items = parameters.Select(ParameterInfo => new KeyValuePair<string, Parameter>(ParameterInfo.Key, ParameterInfo.Value.Parameter)).ToList();

                                DataTable Table = BidDataUtils.PrepareDataTable(items);
                                string captionParameter = Localization.GetString("globalCaptionParameter");
                                string message3 = Localization.GetString("globalCaptionSelectToWhatToCopy");
                                string typeString = "";
                                try
                                {
                                    typeString = " [" + LabelUtils.GetLabelFor(parameterSample.Definition.ParameterType) + "]";
                                }
                                catch { typeString = ""; }
                                FormShowData Form1 = new FormShowData(Table.DefaultView, message3, DataGridViewSelectionMode.FullRowSelect, new bool[] { true, false },
                                new int[] { 300 }, new string[] { Localization.GetString("globalCaptionParameterName") + typeString, captionParameter }, 0);
                                Form1.ShowDataCellDoubleClick += InstaceTextParametersGetter.FormShowData_CellDoubleClick;
                                Form1.dataGrid.MultiSelect = false;

                                // As for hosts, the row matching the target name is preselected.
                                Form1.SetSelectedRow("Parameter Name", parameterName);

                                if (Form1.ShowDialog() == DialogResult.OK && Form1.dataGrid.SelectedRows != null && Form1.dataGrid.SelectedRows.Count > 0)
                                {
                                    DataGridViewSelectedRowCollection oRows = Form1.dataGrid.SelectedRows;
                                    List<Element> oChangedElements = new List<Element>();
                                    List<string> names = new List<string>() { parameterName };

                                    StartTransaction(Localization.GetString("menuItemCopyValue"));

                                    foreach (DataGridViewRow dataGridViewRow in oRows)
                                    {
                                        Parameter selectedParameter = dataGridViewRow.Cells["Parameter"].Value as Parameter;
                                        foreach (var eh in elementInfos)
                                            try
                                            {
                                                // Each element takes the value from its own room, by
                                                // the picked definition name. Linked elements and
                                                // rows without a room are skipped.
                                                if (eh != null && eh.Element != null && eh.Room != null)
                                                    if (!DocumentUtils.IsElementLinked(eh.Element, DocumentHolder.CurrentProjectDocument))
                                                        if (ParameterUtils.CopyParameterInstanceOrType(eh.Element, parameterName, eh.Room, selectedParameter.Definition.Name))
                                                            oChangedElements.Add(eh.Element);
                                            }
                                            catch { }
                                    }

                                    // The transaction is ended with false and the grid refreshed
                                    // only when at least one element changed.
                                    if (oChangedElements.Count > 0)
                                    {
                                        EndTransaction(false);
                                        RefreshDataLIGHT(oChangedElements, names);
                                    }
                                }
                            }
                        }
                    }

                // Same empty-selection message as in the host task.
                if (elementInfos == null || (elementInfos != null && elementInfos.Count == 0))
                {
                    System.Windows.Forms.MessageBox.Show(Localization.GetString("messageNoSelectedElementsInTable"), sender.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch { }
            finally
            {
                EndTransaction(true);
            }
            this.ExecuteUpdater = true;
        }

        /// <summary>
        /// Passes the space copy task to TaskExecutor in the same modal-or-modeless way.
        /// </summary>
        public void menuItemCopyValueFromSpace_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCopyValueFromSpace_ClickTask(sender, e), ModelessDomainName);
        }
    }
}
