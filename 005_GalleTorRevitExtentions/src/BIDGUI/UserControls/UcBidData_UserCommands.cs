/*
 * Implements the popup menu commands of the data grid. Each command acts on the Revit elements
 * selected in the grid, and they cover replacing a type with parameter mapping, renaming types
 * from parameter values, changing the family type, replacing nested types, calculating
 * orientation, drawing area boundaries and creating a schedule. Each _Click handler here passes
 * its task method to TaskExecutor.ExecuteTaskModalOrModless under ModelessDomainName. The task
 * methods shown here set ExecuteUpdater to false and open a transaction with StartTransaction.
 * They call EndTransaction(false, false) only when something actually changed, always call
 * EndTransaction(true, false) in a finally block, and then set ExecuteUpdater back to true. After
 * a commit, most commands refresh the grid through RefreshDataLight..., RefreshAllData... or
 * RefreshDataLIGHT, so the data shown matches the model again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Ac;
using Ac.Mui;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using GalleTor.Utilities;
using GalleTor.DebugUtilities;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Revit.Extentions.Forms;
using GalleTor.Revit.Extentions.Common;
using Ac.Gui;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.BIDGUI.Forms;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
using GalleTor.Revit.Extentions.BID;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.BIDGUI.Forms.NamingConfiguration;

using System.Linq;
using System.Xml.Serialization;
using System.Web;


namespace GalleTor.Revit.Extentions.BIDGUI.UserControls
{ 
    public partial class UcBidData : UserControl
    {
        
        #region MODIFY 2 POPUP MENU COMMANDS

        #region COMMANDS: TASKING AND COORDINATION
        #region REPLACE ELEMENT (SPECIAL) - PREVIOUSLY CALLED 'CHANGE FAMILY WITH MAPPING'
        /// <summary>
        /// Replaces the type of the selected family instances with a symbol the user picks in
        /// CategoryBrowserForm. Chosen parameter values are carried across: each element's values
        /// are saved before ChangeTypeId and written back afterwards. Elements that cannot change
        /// type are reported, and the user can open a log of them.
        /// </summary>
        public  void menuItemReplaceElementWithMapping_ClickTask(object sender, EventArgs e)
        {
            // Stays false for the whole command and is set back at the end, after the catch-all
            // handler, so it is restored even when the body throws.
            ExecuteUpdater = false;
   
            try
            {
                //GET SELECTED ELEMENTS (IF ANY)
                List<Element> selectedElements =  BidDataUtils.GetSelectedElements(dataGridView);
                // An empty or null selection skips everything, and only the finally block and the
                // closing lines run.
                if (selectedElements != null && selectedElements.Count > 0)
                {
                    //CHECK IF THERE ARE INVALID ELEMETNS FOR ELEMENT CHANGE
                    List<Element> invalidElementsForChange = new List<Element>();
                    //CHECK SELECTED ELEMENTS FOR VALIDITY IN CHANGE FAMILY TYPE AND RETURN COLLECTION OF INVALID ELEMENTS FOR CHANGE     
                    List<Element> validType = ElementInfoUtils.CheckIfChangeTypeIsAvailable(selectedElements, ref invalidElementsForChange);
               
                    //LOG INVALID CHANGE TYPE ELEMENTS
                    if (!CollectionUtils.IsNullOrEmptyIList(invalidElementsForChange))
                    {
                        // If every selected element is invalid, only an information message is
                        // shown. Example: 3 selected and 3 invalid gives the message only, while 3
                        // selected and 1 invalid asks whether to show the report and then goes on
                        // with the 2 valid elements.
                        if (invalidElementsForChange.Count == selectedElements.Count)
                        {
                            //SHOW MESSAGE THAT ALL SELECTED ELEMENTS ARE INVALID FOR CHANGE
                            MessageBoxUtilities.ShowMessage1(Localization.GetString("messageSelectedElementsAreNotValidForTypeChange"), MessageBoxIcon.Asterisk, true, false);
                        }
                        else
                        {
                            // The report is optional, and the command continues with the valid
                            // elements whichever answer the user gives.
                            DialogResult result = MessageBoxUtilities.ShowMessageYesNo(Localization.GetString("messageInvalidElementsForElementChangeFound"), MessageBoxIcon.Asterisk, true, false);
                            if (result == DialogResult.Yes)
                            {
                                // Writes one log line per invalid element and shows the logger
                                // window, as implemented in
                                // FormLoggerReportForInvalidTypeChangeElements below.
                                FormLoggerReportForInvalidTypeChangeElements(invalidElementsForChange);
                            }
                        }
                    }

                    // The category of the first valid element decides which types the browser
                    // offers, so all valid elements are expected to share that category.
                    if (validType != null && validType.Count > 0)
                    {
                        CategoryBrowserForm form = new CategoryBrowserForm();
                        form.ShowKeepOldDimensionsCheckBox(false);  //ORIGINAL CHANGE ELEMENT CROPS DIMENSIONS
                        form.buttonEditFamilySetVisible(false);
                        form.buttonCloseVisible(true);
                        form.buttonOkVisible(true);
                        // The browser is initialised with the full selection, not just the valid
                        // subset.
                        form.InitializeForTypeChange(DocumentHolder.UiApp, validType[0].Category.Id, selectedElements);
                        form.Text = Localization.GetString("menuItemReplaceElement");

                        // Cancel, or OK with no type chosen, ends the command without opening a
                        // transaction.
                        if (form.ShowDialog() == DialogResult.OK && form.SelectedElementId != null)
                        {
                            // Parameters are read from the elements while they still have their
                            // old type; they form the source side of the mapping form.
                            List<ParameterInfo> oldParamInfosForElements = ParameterInfo.ExtractParametersFromElements(selectedElements, true);
                            ElementId selectedTypeId = form.SelectedElementId;
                            // If the chosen id does not resolve to a FamilySymbol, the command
                            // ends without changes.
                            FamilySymbol selectedFamilySymbol = CollectorUtils.GetElement(DocumentHolder.CurrentProjectDocument, selectedTypeId) as FamilySymbol;
                            
                            if (selectedFamilySymbol != null)
                            {
                                // Parameters of the target symbol form the destination side of the
                                // mapping; with none, the command ends silently.
                                List<ParameterInfo> newParamInfosForSymbol = ParameterInfo.ExtractParametersFromSymbol(DocumentHolder.CurrentProjectDocument, selectedFamilySymbol, true, true);
                                if (!CollectionUtils.IsNullOrEmptyIList(newParamInfosForSymbol))
                                {
                                    // The using block disposes the mapping form once the user has
                                    // answered it.
                                    using (SelectParametersAndMappingForm paramForm = new SelectParametersAndMappingForm(oldParamInfosForElements, newParamInfosForSymbol))
                                    {                                      
                                        
                                        #region INIT EVENT LOCAL FOR KEY_PRESS
                                        {//INIT EVENT LOCAL FOR KEY_PRESS
                                            // A DgvUtils instance with KeyFieldName "Description"
                                            // is attached to KeyPress on the dgAvailable grid. The
                                            // handler delegate is the only thing that holds the
                                            // instance alive, and it lives only as long as the
                                            // form.
                                            paramForm.Text = Localization.GetString("buttonSelectParameters");
                                            DgvUtils dgvUtils = new DgvUtils();
                                            dgvUtils.KeyFieldName = "Description";
                                            paramForm.dgAvailable.KeyPress += dgvUtils.DataGridView_SetCurrentCell;  
                                        }              
                                        #endregion INIT EVENT LOCAL FOR KEY_PRESS
                                     
                                        paramForm.ShowDialog();
                                        // The result is read from the form's DialogResult property
                                        // after ShowDialog returns.
                                        if (paramForm.DialogResult == DialogResult.OK)
                                        {
                                            // Only these user-selected parameters are saved and
                                            // restored for each element.
                                            List<ParameterInfo> selectedParameterInfosToKeep = paramForm.SelectedParameters;
                   
                                            //BEGIN THE TRANSACTION
                                            StartTransaction(sender.ToString());

                                            // Progress is shown only if no progress window is open
                                            // yet. It is hidden after a commit and again
                                            // unconditionally at the end of the method.
                                            if (!Ac.Gui.Forms.Progress.IsShown)
                                            {
                                                ProgressUtilities.Show(Localization.GetString("globalCaptionProceedingData"), true);
                                            }

                                            // Becomes true only when at least one element actually
                                            // receives the new type, and only then is the
                                            // transaction committed.
                                            bool changedType = false;
                                            foreach (Element el in selectedElements)
                                            {
                                                // Elements that fail IsValidType for the chosen id
                                                // are skipped, including those reported earlier as
                                                // invalid.
                                                if (el.IsValidType(form.SelectedElementId))
                                                {
                                                    FamilyInstance famIns = el as FamilyInstance;
                                                    // Elements already on the chosen symbol are left
                                                    // alone and don't set changedType.
                                                    if (famIns.Symbol.Id != form.SelectedElementId)
                                                    {
                                                        //SAVE PARAMETERS BEFORE CHANGING TYPE !!!!
                                                        List<ParameterInfo> typeParamsToKeep = ParameterInfo.SaveParameters(el, selectedParameterInfosToKeep);

                                                        //CHANGE THE TYPE OF THE ELEMENT
                                                        el.ChangeTypeId(form.SelectedElementId);

                                                        //RESTORE SAVED PARAMETERS AFTER CHANGING TYPE !!!!
                                                        if (!CollectionUtils.IsNullOrEmptyIList(typeParamsToKeep))
                                                        {
                                                            // Values are written back only when SaveParameters
                                                            // returned some; otherwise the element keeps
                                                            // whatever values the new type gives it.
                                                            ParameterInfo.RestoreParameters(el, typeParamsToKeep);
                                                        }
                                    
                                                        changedType = true;
                                                    }
                                                }
                                            }
                                            // When no element changed, nothing is committed and
                                            // the open transaction is closed by the finally block.
                                            if (changedType)
                                            {
                                                // COMMAND IS FINISHING - COMMIT
                                                EndTransaction(false, false);

                                                // REFRESH GRID AND COMBOS
                                                RefreshDataLightByUpdatingInfoAndSavedParameters(selectedElements);

                                                // Hidden here right after the refresh; the call at
                                                // the end of the method covers the paths that never
                                                // reach this point.
                                                ProgressUtilities.Hide(true);
                                            }

                                        }   
                                    }                                  
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is only written to the debug output, and the finally block and
                // closing lines still run.
                DebugUtils.WriteLine(" ReplaceFamilyType()  ", ex);
            }
            finally
            {
                // Runs on every path, including after a successful commit above.
                EndTransaction(true, false);
            }

            // Hides the progress window whether or not the command got as far as showing it.
            ProgressUtilities.Hide(true);
            ExecuteUpdater = true;
        }
        #endregion REPLACE ELEMENT (SPECIAL) - PREVIOUSLY CALLED 'CHANGE FAMILY WITH MAPPING'

        #region GENERATE REPORT FOR INVALID ELEMENTS FOR ELEMENT CHANGE
        /// <summary>
        /// Builds one message per invalid element, using the localized format with the element's
        /// name and id, and shows them together in the logger. Null or empty input does nothing,
        /// and any failure is swallowed.
        /// </summary>
        public void FormLoggerReportForInvalidTypeChangeElements(List<Element> invalidElementsForChange)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(invalidElementsForChange))
                {
                    List<ElementAndMessage> selectedElementsAndMessages = new List<ElementAndMessage>();     
                    foreach (Element element in invalidElementsForChange)
                    {
                        // The per-element try keeps one failing element from dropping the messages
                        // of the others.
                        try
                        {
                            // Null elements and elements with InvalidElementId get no line.
                            if (element != null && element.Id != ElementId.InvalidElementId)
                            {
                                selectedElementsAndMessages.Add(new ElementAndMessage(string.Format(Localization.GetString("messageElementIsInvalidForTypeChange"), element.Name, element.Id), element));
                            }
                        }
                        catch
                        {
                        }
                    }
                    // The logger is shown only when at least one message was built.
                    if (!CollectionUtils.IsNullOrEmptyIList(selectedElementsAndMessages))
                    {
                        Logger.WriteLines(selectedElementsAndMessages);
                        Logger.Show(Localization.GetString("labelInvalidChangeTypeElementsReport"), true);
                    }
                }
            }
            catch
            {
            }
        }
        #endregion GENERATE REPORT FOR INVALID ELEMENTS FOR ELEMENT CHANGE
        #endregion COMMANDS: TASKING AND COORDINATION

        #region COMMANDS: INPUT INTO REVIT
        #region RENAME TYPE NAME BY CONFIGURATION
        /// <summary>
        /// Runs the rename task through TaskExecutor so it can execute in modal or modeless mode.
        /// </summary>
        public void menuItemRenameTypeNameByConfiguration_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() =>
            {
                menuItemRenameTypeNameByConfiguration_ClickTask(sender, e);
            }, ModelessDomainName);
        }

        /// <summary>
        /// Renames the types of the selected elements by joining prefix, parameter value and
        /// postfix for each parameter chosen in FormNamingConfiguration. Each type is renamed once,
        /// and clashes inside the same category and family get a running number.
        /// </summary>
        public void menuItemRenameTypeNameByConfiguration_ClickTask(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            try
            {
                //GET SELECTED ELEMENTS (IF ANY)
                List<Element> selectedElements = BidDataUtils.GetSelectedElements(dataGridView);
                if (!CollectionUtils.IsNullOrEmptyIList(selectedElements))
                {
                    // Only parameters shared by all selected elements can take part in the name;
                    // if there are none, a message is shown instead.
                    List<ParameterInfo> commonParams = ParameterInfo.ExtractCommonParametersFromElements(selectedElements, true);
                    if (!CollectionUtils.IsNullOrEmptyIList(commonParams))
                    {
                        List<ParameterInfoRename> allParameters = new List<ParameterInfoRename>();
                        foreach (ParameterInfo info in commonParams)
                        {
                            // Each parameter starts with an empty prefix and postfix, which the
                            // naming form lets the user fill in.
                            allParameters.Add(new ParameterInfoRename("", "", info));
                        }


                        if (!CollectionUtils.IsNullOrEmptyIList(allParameters))
                        {
                            // The configuration file depends on the grid's categories (see
                            // GetTypeNamingConfigFileNameByCategories).
                            // ApplicationData.GetFileName resolves it with FileExistsAction.None.
                            string file = GetTypeNamingConfigFileNameByCategories();
                            FormNamingConfiguration _form = new FormNamingConfiguration(ApplicationData.GetFileName(file, ApplicationData.FileExistsAction.None));
                            _form.AllParameters = allParameters;
                            // AllParameters has to be assigned before InitializeData, which builds
                            // the form's content from it.
                            _form.InitializeData();

                            _form.ShowDialog();
                            // Cancel, or an empty choice of parameters, ends the command with no
                            // transaction.
                            if (_form.DialogResult == DialogResult.OK && _form.SelectedParametersForNumbering != null && _form.SelectedParametersForNumbering.Count > 0)
                            {
                                List<ParameterInfoRename> selectedparams = _form.SelectedParametersForNumbering;

                                // Records the type ids already renamed, because many selected
                                // instances can share one type and each type must be renamed only
                                // once.
                                List<ElementId> renamedTypes = new List<ElementId>();
                                //START TRANSACTION
                                Dictionary<string, int> renamedTypeNames = new Dictionary<string, int>();
                                // renamedTypeNames, declared just above, maps an identifier made
                                // of category id, family name and new name to the number of times
                                // that name has been given so far.
                                StartTransaction(sender.ToString());
                                ProgressUtilities.Show(Localization.GetString("globalCaptionProceedingData"), true);
                                // The counter total is the number of selected elements, and it is
                                // advanced once per element, including skipped ones.
                                ProgressUtilities.InitCounter(selectedElements.Count, false);
                                bool updated = false;
                                foreach (Element elem in selectedElements)
                                {
                                    // Elements from linked documents are skipped, because their
                                    // types belong to another document.
                                    if (!DocumentUtils.IsElementLinked(elem, DocumentHolder.CurrentProjectDocument))
                                    {                                        
                                        ElementId typeId = ElementInfoUtils.GetElementTypeId(elem);
                                        // Skips elements without a type and types already renamed
                                        // through an earlier instance.
                                        if (typeId != ElementId.InvalidElementId && !renamedTypes.Any(id => id == typeId))
                                        {
                                            string newTypeName = string.Empty;
                                            // Example: Width with prefix "W" and postfix "-",
                                            // followed by Height with prefix "H", on values 900
                                            // and 2100 gives "W900-H2100". A parameter missing on
                                            // the element adds nothing, its prefix and postfix
                                            // included.
                                            foreach (ParameterInfoRename paramInfo in selectedparams)
                                            {
                                                Parameter param = ParameterInfo.GetParameter(elem, paramInfo.ParameterInfo);
                                                if (param != null)
                                                {
                                                    newTypeName = newTypeName + paramInfo.Prefix + ParameterUtils.GetParameterValueString(param) + paramInfo.Postfix;
                                                }
                                            }
                                            // An empty or whitespace name leaves the type
                                            // untouched and out of renamedTypes, so a later
                                            // instance of the same type can still try.
                                            if (!string.IsNullOrWhiteSpace(newTypeName))
                                            {
                                                try
                                                {
                                                    ElementType type = ElementInfoUtils.GetElementType(elem);
                                                    if (type != null)
                                                    {
                                                        // Example: three types of one family and category
                                                        // that all yield "W900" become "W900", "W900 1" and
                                                        // "W900 2". The first adds the identifier with count
                                                        // 1, and each later one appends the current count
                                                        // and then raises it.
                                                        string identifier = (type.Category == null ? "" : "" + type.Category.Id).ToString() + ElementInfoUtils.GetFamilyName(type) + newTypeName;
                                                        if (renamedTypeNames.ContainsKey(identifier))
                                                        {
                                                            newTypeName = newTypeName + " " + renamedTypeNames[identifier]; 
                                                        }
                                                        // The type is recorded before the rename. If setting
                                                        // Name throws, the catch swallows the error, the
                                                        // type stays recorded and the counter is not
                                                        // advanced.
                                                        renamedTypes.Add(typeId);
                                                        type.Name = newTypeName;
                                                        updated = true;
                                                        if (!renamedTypeNames.ContainsKey(identifier))
                                                        {
                                                            renamedTypeNames.Add(identifier, 1);
                                                        }
                                                        else
                                                        {
                                                            renamedTypeNames[identifier] = renamedTypeNames[identifier] + 1;
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                                    ProgressUtilities.IncrementProgressCounter(false);
                                }
                                // Commit, full refresh and hiding progress happen only when at
                                // least one type was renamed.
                                if (updated)
                                {
                                    EndTransaction(false, false);
                                    RefreshAllDataByUpdatingInfoAndSavedParameters();
                                    ProgressUtilities.Hide(true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Shown when the selected elements have no parameter in common.
                        MessageBoxUtilities.ShowMessage1(Localization.GetString("messageNoCommonParametersInSelectedElements"), MessageBoxIcon.Asterisk, true, false);
                    }                    
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only written to the debug output, under the same label the other
                // commands use.
                DebugUtils.WriteLine(" ReplaceFamilyType()  ", ex);
            }
            finally
            {
                EndTransaction(true, false);
            }

            ProgressUtilities.Hide(true);
            ExecuteUpdater = true;
        }       
        #endregion RENAME TYPE NAME BY CONFIGURATION
        #region RENAME TYPE NAME BY NUMBERING
        /// <summary>
        /// Picks the naming configuration file from the grid's categories. Example: a single
        /// category named "Doors" gives "TypeNamingConfiguration__Doors.xml", while no category,
        /// several categories or a null entry give "TypeNamingConfiguration_Default.xml".
        /// </summary>
        public string GetTypeNamingConfigFileNameByCategories()
        {
            string file = "TypeNamingConfiguration_Default.xml";
            if (BidDataHolder.Categories != null && BidDataHolder.Categories.Count == 1 && BidDataHolder.Categories[0] != null)
            {
                file = "TypeNamingConfiguration__" + BidDataHolder.Categories[0].Name + ".xml";
            }
            return file;
        }
        #endregion RENAME TYPE NAME BY NUMBERING
        #region CHANGE ELEMENT TYPE
        /// <summary>
        /// Runs the change-type task through TaskExecutor, modal or modeless.
        /// </summary>
        public  void menuItemChangeType_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() =>
            {
                menuItemChangeType_ClickTask(sender, e);
            }, ModelessDomainName);
        }

        /// <summary>
        /// Offers every symbol of the family the selected elements share, then switches each
        /// selected family instance to the symbol the user picks. No parameters are carried across.
        /// </summary>
        public  void menuItemChangeType_ClickTask(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            try
            {
                //GET SELECTED ELEMENTS (IF ANY)
                List<Element> selectedElements =  BidDataUtils.GetSelectedElements(dataGridView);
                if (selectedElements != null && selectedElements.Count > 0)
                {
                    Family family = null;
                    //CHECK SELECTED ELEMENTS FOR VALIDITY IN CHANGE FAMILY TYPE
                    bool valid = ElementInfoUtils.CheckIfChangeTypeIsAvailable(selectedElements, out family);
                    
                    // Continues only when CheckIfChangeTypeIsAvailable reports the selection as
                    // valid and returns the shared family.
                    if (valid && family != null)
                    {
                        //MAKE SIMPLE FORM WITH THE LIST OF ALL FAMILYSYMBOLS (FAMILY TYPES) AVAILABLE FOR THE ABOVE FAMILY
                        System.Data.DataTable dt = new System.Data.DataTable();
                        // The name column is what the user sees and sorts by; the id column
                        // carries the ElementId read back after the choice.
                        dt.Columns.Add("FamilySymbolName", typeof(string));
                        dt.Columns.Add("FamilySymbolId", typeof(ElementId));
                        foreach (FamilySymbol symbol in ElementInfoUtils.Symbols(family))
                        {
                            dt.Rows.Add(symbol.Name, symbol.Id);                       
                        }
                        if (dt.Rows != null && dt.Rows.Count > 0)
                        {
                            // The sort applies to DefaultView, which is the view handed to
                            // FormShowData.
                            dt.DefaultView.Sort = "FamilySymbolName";
                            FormShowData _form = new FormShowData(dt.DefaultView, "Change Family Type", DataGridViewSelectionMode.FullRowSelect, new bool[] { true, false }, new int[] { 300 }, new string[] { "Family Type", "" }, 0);
                            _form.EnableDoubleClick();
                            // Single selection, so at most one symbol is chosen.
                            _form.dataGrid.MultiSelect = false;

                            if (_form.ShowDialog() == DialogResult.OK)
                            {

                                DataGridViewSelectedRowCollection selectedRows = _form.dataGrid.SelectedRows;
                                if (selectedRows != null && selectedRows.Count > 0)
                                {
                                    ElementId elementId = null;
                                    // Only the first selected row is read; the loop breaks right
                                    // after it.
                                    foreach (DataGridViewRow row in selectedRows)
                                    {
                                        elementId = (ElementId)row.Cells["FamilySymbolId"].Value;
                                        break;
                                    }

                                    bool changedType = false;
                                    // The transaction is opened only when a usable symbol id was
                                    // read.
                                    if (elementId != null && elementId != ElementId.InvalidElementId)
                                    {
                                        //BEGIN THE TRANSACTION
                                        StartTransaction(sender.ToString());

                                        foreach (Element el in selectedElements)
                                        {
                                            // Elements that are not FamilyInstance are skipped
                                            // without a message.
                                            FamilyInstance famIns = el as FamilyInstance;
                                            if (famIns != null)
                                            {
                                                // Instances already on the chosen symbol are not
                                                // touched and don't count as a change.
                                                if (famIns.Symbol.Id != elementId)
                                                {
                                                    el.ChangeTypeId(elementId);
                                                    changedType = true;
                                                }
                                            }
                                        }
                                    }

                                    // Commit and a light refresh of just the selected elements
                                    // happen only after at least one change.
                                    if (changedType)
                                    {
                                        // COMMAND IS FINISHING - COMMIT
                                        EndTransaction(false, false);

                                        // REFRESH GRID AND COMBOS
                                        RefreshDataLightByUpdatingInfoAndSavedParameters(selectedElements);

                                        ProgressUtilities.Hide(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are written to the debug output only, and the finally block closes
                // any open transaction.
                DebugUtils.WriteLine(" ReplaceFamilyType()  ", ex);
            }
            finally
            {
                EndTransaction(true, false);
            }

            ProgressUtilities.Hide(true);
            ExecuteUpdater = true;
        }       
        #endregion CHANGE ELEMENT TYPE
        #region REPLACE NESTED TYPE       
        /// <summary>
        /// Runs the nested-type replacement task through TaskExecutor, modal or modeless.
        /// </summary>
        public  void menuItemReplaceNestedType_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() =>
            {
                menuItemReplaceNestedType_Click_Task(sender, e);
            }, ModelessDomainName);
        }

        /// <summary>
        /// Hands the whole replacement to ReplaceNestedTypeCommand.ReplaceNestedType inside a
        /// transaction, then commits and fully refreshes when that call returns true.
        /// </summary>
        public  void menuItemReplaceNestedType_Click_Task(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            try
            {
                // If the sender's text contains "datagrid" in any letter case, the localized menu
                // caption names the transaction; otherwise the sender's text is used.
                this.StartTransaction((sender.ToString().ToLower().Contains("datagrid") ? Localization.GetString("menuItemReplaceNestedType") : sender.ToString()));
                if (ReplaceNestedTypeCommand.ReplaceNestedType(DocumentHolder.UiApp, dataGridView))
                {
                    this.EndTransaction(false, false);
                    RefreshAllDataByUpdatingInfoAndSavedParameters();
                }
            }
            finally
            {
                // This method has no catch, so an exception still reaches the caller, but only
                // after the transaction is closed and ExecuteUpdater is restored.
                this.EndTransaction(true, false);
                ExecuteUpdater = true;
            }
        }
        
        #endregion REPLACE NESTED TYPE

        #region CALCULATE ORIENTATION

        /// <summary>
        /// Runs the orientation task through TaskExecutor, modal or modeless.
        /// </summary>
        public void menuItemCalculateOrientationConf_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() =>
            {
                menuItemCalculateOrientationConf_ClickTask(sender, e);
            }, ModelessDomainName);
        }

        /// <summary>
        /// Writes an orientation result into a text parameter of the chosen elements using the
        /// settings from CalculateOrientationForm. The parameter and its category come from
        /// CopyHostElementMarkCommand's grid helper.
        /// </summary>
        public void menuItemCalculateOrientationConf_ClickTask(object sender, EventArgs e)
        {
            ExecuteUpdater = false;

            //GET ALL VISIBLE SELECTED ELEMENTS AND RELATED DATA
            string hostElementCategoryName = null;
            List<Element> selectedElements = null;       
            DataGridView dataGrid = dataGridView;
            bool copyHostMarkInputParameter = false;
            Autodesk.Revit.DB.Category revitCategory = null;
            // Fills the selection, the category, the parameter name and the input flag from the
            // grid, limited to String parameters. When it returns false, no transaction is opened
            // and only ExecuteUpdater is restored.
            if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out copyHostMarkInputParameter, ref revitCategory,
                ref hostElementCategoryName, ref selectedElements, ref dataGrid, DocumentHolder.CurrentProjectDocument, StorageType.String))
            {
                try
                {
                    StartTransaction(sender.ToString());
                    // When the flag is set, the parameter name is taken from
                    // InstaceTextParametersGetter.GetParameter for the category, with Text as the
                    // parameter type.
                    if (copyHostMarkInputParameter)
                    {
                        hostElementCategoryName = Common.Controls.SortMark.InstaceTextParametersGetter.GetParameter(DocumentHolder.CurrentProjectDocument, revitCategory, "",
                            ParameterType.Text, "", 0, 0, false);
                    }

                    // Without a parameter name, nothing is written and the finally block closes
                    // the transaction.
                    if (!string.IsNullOrWhiteSpace(hostElementCategoryName))
                    {
                        // A single selected row widens the command to every element of that
                        // category held in BidDataHolder. Example: 1 row selected covers the whole
                        // category, while 2 rows cover just those 2 elements.
                        if (selectedElements.Count == 1)
                        {
                            //ALL ELEMENTS IN CURRENT DATAGRID
                            selectedElements = BidDataHolder.GetAllElementsAsElementsForCategory(revitCategory.Id.IntegerValue);
                        }

                        if (selectedElements != null && selectedElements.Count > 0)
                        {
                            // Loads the saved configuration, which becomes the dialog's
                            // DataContext, so settings the user changes in the dialog are in
                            // Config when it closes.
                            GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm.CalculateOrientationConfig Config = GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm.CalculateOrientationConfig.GetConfiguration();

                            CalculateOrientationForm windows = new CalculateOrientationForm();
                            windows.Title = Localization.GetString("menuItemCalculateOrientationConf");
                            windows.DataContext = Config;
                            // ShowDialog returns a nullable bool, which is cast here; only a true
                            // result runs the calculation.
                            if ((bool)windows.ShowDialog())
                            {//IF USER ACTION IS OK
                                List<Element> updatedElements = new List<Element>();
                                foreach (Element element in selectedElements)
                                {
                                    // Elements whose orientation was not written are left out of
                                    // the commit check and the refresh.
                                    bool updated = OrientationServices.CalculateElementOrientation(element, Config, hostElementCategoryName);
                                    if (updated)
                                    {
                                        updatedElements.Add(element);
                                    }
                                }

                                if (updatedElements != null && updatedElements.Count > 0)
                                {
                                    // COMMAND IS FINISHING - COMMIT
                                    EndTransaction(false, false);
                                    // Adds the parameter to the grid's parameter lists if it is
                                    // missing. The result tells RefreshDataLIGHT whether a column
                                    // was added.
                                    bool parameterAdded = AddToSelectedAndAllParametersIfNotExist(hostElementCategoryName, updatedElements);

                                    RefreshDataLIGHT(updatedElements, new List<string>() { hostElementCategoryName }, parameterAdded);
                                }
                            }
                        }
                    }                            
                }
                catch
                {
                }
                finally
                {
                    EndTransaction(true, false);
                }
            }
            ExecuteUpdater = true;
        }
        #endregion CALCULATE ORIENTATION

        #region DRAW AREA BOUNDARIES
        /// <summary>
        /// Runs the area-boundary task through TaskExecutor, modal or modeless.
        /// </summary>
        public void menuItemDrawAreaBoundaries_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() =>
            {
                menuItemDrawAreaBoundaries_Click_Task(sender, e);
            }, ModelessDomainName);
        }

        /// <summary>
        /// Passes the selected elements to AreaManager.DrawAreaBoundaryCurves and commits only when
        /// that call returns Result.Succeeded. The grid is not refreshed afterwards.
        /// </summary>
        public void menuItemDrawAreaBoundaries_Click_Task(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            try
            {                                        
                // The manager is created before the selection check, even when nothing ends up
                // being drawn.
                AreaManager areaManager = new AreaManager(DocumentHolder.CurrentProjectDocument);
                List<Element> selectedElements = BidDataUtils.GetSelectedElements(dataGridView);
                if (selectedElements != null && selectedElements.Count > 0)
                {
                    StartTransaction(sender.ToString());
                    Result result = areaManager.DrawAreaBoundaryCurves(selectedElements);
                    // Any other result leaves the transaction to the finally block without a
                    // commit.
                    if (result == Result.Succeeded)
                    {                            
                        EndTransaction(false, false);                            
                    }
                }
            }
            catch
            {
            }
            finally
            {
                EndTransaction(true, false);
            }
            ExecuteUpdater = true;
        }
        #endregion DRAW AREA BOUNDARIES

        #region CREATE SCHEDULE
        /// <summary>
        /// Runs menuItemCreateSchedule_ClickTask through TaskExecutor in the same way as the other
        /// menu handlers.
        /// </summary>
        public void menuItemCreateSchedule_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() =>
            {
                menuItemCreateSchedule_ClickTask(sender, e);
            }, ModelessDomainName);
        }
        #endregion CREATE SCHEDULE
        #endregion COMMANDS: INPUT INTO REVIT

        #endregion MODIFY 2 POPUP MENU COMMANDS

       
    }
}
