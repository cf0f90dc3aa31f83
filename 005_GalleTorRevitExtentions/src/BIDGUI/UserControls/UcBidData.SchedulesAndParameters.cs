/*
 * Toolbar and context-menu handlers of the bid data control, each starting from the elements
 * behind the selected grid rows. One handler builds or refreshes a Revit schedule for the active
 * saved configuration. Others create parameters through a normative library, a general creator
 * dialog or a shared-parameter dialog, write today's date into a text parameter, or apply CCS
 * space classifications. Several handlers set ExecuteUpdater to false while they run, wrap model
 * changes in StartTransaction/EndTransaction, and refresh the grid afterwards. The public Click
 * handlers pass the real work to TaskExecutor.ExecuteTaskModalOrModless under ModelessDomainName.
 */
using System;
using System.Windows.Forms;

using System.Collections.Generic;
using System.Linq;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.Revit.Extentions.Migrate2013.Schedules;
using GalleTor.ElementUtils;
using GalleTor.ElementExtentions;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Common.Controls.DataReader;
using System.Data;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.UniformatClasificationReader;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormMultiConfiguration;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using Ac.Mui;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Utilities;
using GalleTor.DebugUtilities;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.BIDGUI.BidDataTableBuilder;
using GalleTor.Revit.Extentions.BIDGUI;
namespace GalleTor.Revit.Extentions.BIDGUI.UserControls
{
    public partial class UcBidData : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Builds a schedule for the active configuration, or updates the one already tied to it.
        /// It returns silently when no rows are selected or the categories give no usable schedule
        /// category. It stops with a message when no configuration name is available.
        /// </summary>
        public void menuItemCreateSchedule_ClickTask (object sender, EventArgs e)
        {
            List<Element> SelectedElements = GalleTor.Revit.Extentions.BIDGUI.Utils.BidDataUtils.GetSelectedElements(this.dataGridView);
            if (((SelectedElements == null) 
                        || (SelectedElements.Count <= 0))) {
                return;
            }
            // The schedule category comes from all categories held by BidDataHolder, not only from
            // the selected rows. A null or invalid id skips schedule work entirely, but
            // ExecuteUpdater is still set back to true at the end.
            ElementId RevitCategoryID = ScheduleUtils.GetCategoryIdForSchedule(this.BidDataHolder.Categories);
            if (((RevitCategoryID != null) 
                        && (RevitCategoryID != ElementId.InvalidElementId))) {
                // An empty SelectedParameters list is replaced by the saved selection from
                // FormContentController, so the field list below is never built from an empty
                // selection when saved settings exist.
                if ((0 < this.BidDataHolder.SelectedParameters.Count)) {
                }
                else {
                    this.BidDataHolder.SelectedParameters = FormContentController.LoadSelectedParameters();
                }

                // The schedule field ids merge the current grouping fields, the bid grouping
                // parameters, the selected parameters and all known parameters.
                var ParameterIds = GalleTor.ElementExtentions.ParameterInfo.GetFieldsParametrIds(this._groupFields, BidDataBidGroupingConstants.GetBidGroupingParameterInfos(true), this.BidDataHolder.SelectedParameters, this.BidDataHolder.AllParameters);
                var Node = this.treeView.SelectedNode;
                var ListTagHolderForRowFilter = new List<GalleTor.Revit.Extentions.Common.Controls.BidBrowserTreeViewTag>();
                // SetRowFilter fills the list through ref with the tree tags on the path of the
                // selected node. These tags become key/value pairs, and each key names a parameter
                // that GetElementsAndPars resolves against the selected elements.
                FilterAndSortControl.SetRowFilter(Node, ref ListTagHolderForRowFilter);
                List<KeyValue> _tmpKeyValues = GalleTor.Revit.Extentions.Utilities.DataSetUtilities.GetKeyValueList4RowFilter(ListTagHolderForRowFilter);
                List<ElementAndParameter> _ElementAndParameters = new List<ElementAndParameter>();
                this.GetElementsAndPars(SelectedElements, _tmpKeyValues, _ElementAndParameters);
                string _ConfigurationUid = "";
                // Any failure reading the configuration UID or name is swallowed and leaves an
                // empty string. An empty name then leads to the message below.
                try {

                    if (FormMultiConfigurationController != null)
                    {
                        _ConfigurationUid = this.FormMultiConfigurationController.GetActiveConfigurationUID();
                    }
                } catch {
                    // NOTHING
                } 
                
                string _ConfigurationName = "";
                try {
                    if (FormMultiConfigurationController != null)
                    {
                        _ConfigurationName = this.FormMultiConfigurationController.GetActiveConfigurationName();
                    }
                } catch {
                    // NOTHING
                }
                
                // This check returns before ExecuteUpdater is changed, so the updater flag stays
                // as it was.
                if (String.IsNullOrWhiteSpace(_ConfigurationName)) {
                    MessageBoxUtilities.ShowMessage1(Localization.GetString("messageNoScheduleSavedConf"), MessageBoxIcon.Exclamation, true, false);
                    return;
                }
                
                this.ExecuteUpdater = false;
                ViewSchedule _ExistingSchedule = null;
                // The existing schedule is found through the ScheduleInfo extended data that was
                // stored under the configuration UID when the schedule was first created.
                if (!String.IsNullOrWhiteSpace(_ConfigurationName)) {
                    _ExistingSchedule = ScheduleInfoDataPersistance.GetScheduleByExtendedDataScheduleInfo(this.DocumentHolder.CurrentProjectDocument, _ConfigurationUid);
                }
                
                ScheduleManager _ScheduleManager = new ScheduleManager();
                try {
                    if (_ExistingSchedule == null) {
                        // Creation runs outside the transaction opened here. The transaction below
                        // only records the UID on the configuration and on the new schedule.
                        ViewSchedule _TmpCreatedSchedule = _ScheduleManager.CreateShedule(this.DocumentHolder.CurrentProjectDocument, RevitCategoryID, ParameterIds, _ElementAndParameters, _ConfigurationName, this.IsModeless);
                        if (!String.IsNullOrWhiteSpace(_ConfigurationName)) {
                            // A configuration without a UID gets a new Guid string.
                            // SetConfigurationUID and PersistOn store the same value, so the next
                            // run finds this schedule by that UID and takes the update branch.
                            if (string.IsNullOrWhiteSpace(_ConfigurationUid)) {
                                Guid _g = Guid.NewGuid();
                                _ConfigurationUid = _g.ToString();
                            }
                            
                            if ((_TmpCreatedSchedule != null) && !string.IsNullOrWhiteSpace(_ConfigurationUid)) {
                                this.StartTransaction(Localization.GetString("menuItemCreateUpdateSchedule"));
                                this.FormMultiConfigurationController.SetConfigurationUID(_ConfigurationUid);
                                ScheduleInfo _TmpScheduleInfo = new ScheduleInfo(_ConfigurationUid);
                                _TmpScheduleInfo.PersistOn(_TmpCreatedSchedule);
                                DocumentRefreshUtils.RegenerateWithRefreshActiveView(this.DocumentHolder.CurrentProjectDocument);
                                this.EndTransaction(false, false);
                            }
                        }
                        
                    } else {
                        this.StartTransaction(Localization.GetString("menuItemCreateUpdateSchedule"));
                        // Updating reuses the same category, field ids and element/parameter pairs
                        // as creation, and passes null as the last argument.
                        _ScheduleManager.UpdateSchedule(this.DocumentHolder.CurrentProjectDocument, RevitCategoryID, ParameterIds, _ElementAndParameters, _ExistingSchedule, null);
                        DocumentRefreshUtils.RegenerateWithRefreshActiveView(this.DocumentHolder.CurrentProjectDocument);
                        this.EndTransaction(false, false);
                    }
                
                } catch {
                    // NOTHING;
                } finally {
                    // This runs on every exit from the try, after the explicit
                    // EndTransaction(false, false) calls, and also after an exception that the
                    // empty catch swallowed.
                    this.EndTransaction(true);
                }
            }
            
            this.ExecuteUpdater = true;
        }
        
        /// <summary>
        /// For each filter key it adds at most one ElementAndParameter to elAndPar. Bid grouping
        /// parameters are tried first, then the selected parameters. Only built-in parameters
        /// count. The entry always uses the first selected element, whichever element actually
        /// carried the parameter.
        /// </summary>
        private void GetElementsAndPars (List<Element> selectedElements, List<KeyValue> kvps, List<ElementAndParameter> elAndPar)
        {
            foreach (KeyValue kvp in kvps) {
                bool ProcessedBidParameters = false;
                foreach (ParameterInfo par in BidDataBidGroupingConstants.GetBidGroupingParameterInfos(true)) {
                    // Keys are matched by the display name from GetParameterInfoName, so two
                    // parameter infos with the same name resolve to the first one in the list.
                    if (kvp.Key == GalleTor.ElementExtentions.ParameterInfo.GetParameterInfoName(par)) {
                            foreach (Element element in selectedElements) {
                                if (element != null && par.IsBuiltinParameter) {
                                    // The lookup tries the element instance first and then its
                                    // type element. A type-only parameter such as a type mark
                                    // still counts as found.
                                    Parameter _parameter = ParameterUtils.GetParameter(element, (BuiltInParameter)par.ParameterId);
                                    if (_parameter == null) {
                                        _parameter = ParameterUtils.GetParameter(element.GetObjectTypeAsElement(), (BuiltInParameter)par.ParameterId);
                                    }
                                    
                                    if (_parameter != null) {
                                        ProcessedBidParameters = true;
                                        // The break ends the scan over elements. The check on
                                        // ProcessedBidParameters below then ends the scan over bid
                                        // grouping parameters, so a key adds one entry at most.
                                        elAndPar.Add(new ElementAndParameter(selectedElements.First(), new ElementId(par.ParameterId), false));
                                        break;
                                    }
                                }
                            }
                    

                        if (ProcessedBidParameters) {
                            break;
                        }
                    }
                }
                
                // The selected parameters are used only when no bid grouping parameter matched the
                // key. Here GetParameter_InstanceOrType does the instance-then-type lookup in one
                // call.
                if (!ProcessedBidParameters) {
                    foreach (ParameterInfo _par in this.BidDataHolder.SelectedParameters) {
                        if (ParameterInfo.GetParameterInfoName(_par) == kvp.Key) {
                            foreach (Element element in selectedElements) {
                                if (element != null && _par.IsBuiltinParameter) {
                                        Parameter _parameter = ParameterUtils.GetParameter_InstanceOrType(element, (BuiltInParameter)_par.ParameterId);
                                        if (_parameter != null) {
                                            ProcessedBidParameters = true;
                                            elAndPar.Add(new ElementAndParameter(selectedElements.First(), new ElementId(_par.ParameterId), false));
                                            break;
                                        }
                                }
                            }
                            // The scan stops at the first selected parameter whose name matches
                            // the key, even when no selected element carries it. A later parameter
                            // with the same name is never tried.
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Creates parameters for the selected rows. It uses the normative library when
        /// LibraryLocation is set, and the general parameter creator dialog otherwise. Selections
        /// that span more than one category are refused.
        /// </summary>
        public void menuItemShowGeneralParameterCreationForm_Click (object sender, EventArgs e)
        {
            var _SelectedElements = GalleTor.Revit.Extentions.BIDGUI.Utils.BidDataUtils.GetSelectedElements(this.dataGridView);
            if (((_SelectedElements == null) 
                        || (_SelectedElements.Count <= 0))) {
                MessageBox.Show(Localization.GetString("messagePleaseSelectOneDataRow"), Localization.GetString("messageBoxCaptionMessage"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            
            // Category ids are collected as integers. Elements with no category or an invalid
            // category id are skipped, so they never count as a second category.
            HashSet<Int32> _CatIds = new HashSet<Int32>();
            foreach (Element _el in _SelectedElements) {
                if (_el != null && _el.Category != null && _el.Category.Id != null && _el.Category.Id != Autodesk.Revit.DB.ElementId.InvalidElementId)
                    if (!_CatIds.Contains(_el.Category.Id.IntegerValue))  _CatIds.Add(_el.Category.Id.IntegerValue);
            }
            
            if (_CatIds.Count > 1) {
                MessageBox.Show(Localization.GetString("messagePleaseSelectOnlyOneCartegory"), Localization.GetString("messageBoxCaptionMessage"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            
            // This path uses a transaction with a nested sub-transaction. Both are committed with
            // false only when ManageData reports Succeeded. A failure result, or an exception,
            // ends both with true. The method returns here in every case, so the dialog below is
            // reached only when LibraryLocation is blank.
            if (!string.IsNullOrWhiteSpace(this.LibraryLocation))
            {
                this.StartTransaction(sender.ToString());
                this.StartSubTransaction();
                try {
                    var _NormativeData = new GalleTor.Revit.Extentions.Common.Normatives.NormativeData(this.DocumentHolder.UiApp, this.LibraryLocation);
                    // With one category, ElementAt(0) is that category. When no selected element
                    // had a valid category, the set is empty, ElementAt throws, and the catch ends
                    // both transactions with true.
                    _NormativeData.CategoryId = _CatIds.ElementAt(0);
                    _NormativeData.Elements = _SelectedElements;
                    string _CommandTitle = Localization.GetString("menuItemShowGeneralParameterCreationForm");
                    // ManageData receives a fixed name-prefix string and the localized command
                    // title.
                    var _Result = _NormativeData.ManageData("PV_M_", _CommandTitle);
                    if (_Result == Autodesk.Revit.UI.Result.Succeeded)
                    {
                        // The document is regenerated both before and after the grid refresh, so
                        // the reread values and anything the refresh changes are both regenerated
                        // before the commit.
                        DocumentRefreshUtils.RegenerateDocument(this.DocumentHolder.CurrentProjectDocument);
                        this.RefreshAllDataByUpdatingInfoAndSavedParameters();
                        DocumentRefreshUtils.RegenerateDocument(this.DocumentHolder.CurrentProjectDocument);
                        this.EndSubTransaction(false);
                        this.EndTransaction(false, false);
                    } else {
                        this.EndSubTransaction(true);
                        this.EndTransaction(true);
                    }
                    return;
                } catch {
                    this.EndSubTransaction(true);
                    this.EndTransaction(true);
                    return;
                }
            }
            
            var _Form = new GeneralParameterCreatorForm(this.DocumentHolder.UiApp, Localization.GetString("commandCreateParametes"), _SelectedElements);
            // The grid is refreshed only when the dialog closes with OK. Any other result leaves
            // the data untouched.
            if (_Form.ShowDialog() != DialogResult.OK) {
                return;
            }
            
            this.RefreshAllDataByUpdatingInfoAndSavedParameters();
        }
        
        public virtual void menuItemCreateInfinityParameters_Click (object sender, EventArgs e)
        {
        }
        
        public virtual void menuItemChangeInfiniBIMParameterValue_Click (object sender, EventArgs e)
        {
        }
        
        public virtual void menuItemConvertInfiniBimParameterToShared_Click (object sender, EventArgs e)
        {
        }

        public virtual void menuItemCreateSharedParameters_Click (object sender, EventArgs e)
        {
            // Runs the shared-parameter creation through TaskExecutor, using the modeless domain
            // name, so the work happens in the context the executor provides rather than directly
            // in the click handler.
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemCreateSharedParameters_Click_Task(sender, e), this.ModelessDomainName);
        }
        
        /// <summary>
        /// Asks for one shared parameter in a dialog, binds it to the categories of the selected
        /// elements, shows which parameters were created or already existed, and then refreshes
        /// only that parameter's column.
        /// </summary>
        public virtual void menuItemCreateSharedParameters_Click_Task (object sender, EventArgs e)
        {
            List<Element> SelectedElements = BidDataUtils.GetSelectedElements(this.dataGridView);
            if (((SelectedElements == null) 
                        || (SelectedElements.Count <= 0))) {
                return;
            }
            
            List<Autodesk.Revit.DB.Category> Categories = CategoryUtils.ExtractAvailableCategoriesFromElements(SelectedElements);
            // Categories that do not allow binding are removed. When none remain, the method
            // returns before any dialog is shown.
            Categories = CategoryUtils.FilterOutCategoriesWHichDoNotAllowBounding(Categories);
            if (((Categories == null) 
                        || (Categories.Count <= 0))) {
                return;
            }
            
            try {
                var _ParameterTypesByUnitGroup = Common.Controls.DataReader.UnitTypeEnumerator.GetGroupedParameterTypesByUnitGroup(this.DocumentHolder.CurrentProjectDocument);
                var _ExisytingSharedParameters = SharedParameterInfo.GetSharedParameterInfoDefinitions(this.DocumentHolder.CurrentProjectDocument, false);
                Forms.FormAddSharedParameter ParameterForm = new Forms.FormAddSharedParameter(this.DocumentHolder.CurrentProjectDocument, _ExisytingSharedParameters, _ParameterTypesByUnitGroup);
                // Cancelling, or closing without a parameter, returns through the finally block.
                // ExecuteUpdater has not been changed yet at that point.
                if ((ParameterForm.ShowDialog() != DialogResult.OK) || ParameterForm.ParameterForCreation == null) {
                    return;
                }
                
                this.ExecuteUpdater = false;
                this.StartTransaction(sender.ToString());
                
                // By default the shared parameter file and group are the tool's own file and the
                // component display name, and the existing-parameters form is shown.
                string filename = SharedParameters.tools4RevitSharedFile;
                string grouename = ConfigAppDomain.GetComponentDisplayName();
                bool defineAndShowFormForExistingParameters = true;
                bool useExistedOne = false;
                try {
                    // Custom settings are used only when UseGeneral is off, both file and group
                    // are non-blank, and the file exists on disk. An exception while checking them
                    // keeps the defaults.
                    if ((ParameterForm.Settings != null) && 
                        (!ParameterForm.Settings.UseGeneral) &&
                        (!string.IsNullOrWhiteSpace(ParameterForm.Settings.File)) && 
                        (!string.IsNullOrWhiteSpace(ParameterForm.Settings.Group)) && 
                        (System.IO.File.Exists(ParameterForm.Settings.File))) {
                        filename = ParameterForm.Settings.File;
                        grouename = ParameterForm.Settings.Group;
                        defineAndShowFormForExistingParameters = false;
                        useExistedOne = true;
                    }
                } catch {
                    // Nothing
                }

                

                var _Definitions = new Dictionary<string, SharedParameters.Definition>();
                
                var _CategorySet = new CategorySet();
                foreach (var _cat in Categories) {
                    _CategorySet.Insert(_cat);
                }
                
                // The definitions are keyed by parameter name, so this call holds exactly one
                // definition. The final argument is the negation of the form's Instance flag.
                _Definitions[ParameterForm.ParameterForCreation.Name] = new SharedParameters.Definition(ParameterForm.ParameterForCreation.Name, ParameterForm.ParameterForCreation.ParameterType, _CategorySet, ParameterForm.ParameterForCreation.ParameterGroup, true, (!ParameterForm.ParameterForCreation.Instance));
                SharedParameters.CreateSharedParametersNew(this.DocumentHolder.CurrentProjectDocument, filename, grouename, _Definitions, false, defineAndShowFormForExistingParameters, useExistedOne);
                // The storage type is read back from all elements after creation, so the later
                // refresh treats the new column with the type Revit actually assigned.
                ParameterForm.ParameterForCreation.StorageType = ParameterInfo.GetStorageType(this.BidDataHolder.AllElements, ParameterForm.ParameterForCreation);
                
                string created = SharedParameters.CreatedParameters;
                string existed = SharedParameters.ExistingParameters;
                // A message appears only when at least one of the created and existing lists is
                // non-blank. An empty list is shown as " - " on its own line. For example, existed
                // = "" becomes " - \n" before it is formatted into the message.
                if(!((string.IsNullOrWhiteSpace(created)) && (string.IsNullOrWhiteSpace(existed))))
                {
                    string messege = string.Empty;
                    if(string.IsNullOrEmpty(existed))
                        existed = existed + " - \n";
                    messege = messege + string.Format(Localization.GetString("messageSharedParametersExist"),existed);
                    messege = messege + "\n";
                    if(string.IsNullOrEmpty(created))
                        created = created + " - \n";
                    messege = messege + string.Format(Localization.GetString("messageSharedParametersCreatedNew"),created);
                    if(!string.IsNullOrEmpty(messege))
                        System.Windows.Forms.MessageBox.Show(messege,ConfigAppDomain.GetComponentDisplayName(),System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
                }
				
                this.EndTransaction();
                
                
                // The returned flag tells RefreshDataLIGHT whether the parameter was newly added
                // to the selected and all-parameter lists.
                bool _AddToSelectedParameters = this.AddToSelectedAndAllParametersIfNotExist(ParameterForm.ParameterForCreation);
                
                // Only the new parameter's column is reloaded, but it is reloaded across all
                // elements, not only the selected ones.
                this.RefreshDataLIGHT(this.BidDataHolder.AllElementsAsElements, new List<string>() {ParameterForm.ParameterForCreation.Name}, _AddToSelectedParameters);
            } catch {
            } finally  {
                // The finally block calls EndTransaction(true) after the earlier EndTransaction(),
                // on normal and swallowed-error paths alike.
                this.EndTransaction(true);
            }
            
            this.ExecuteUpdater = true;
        }
        
        public void menuItemWriteCurrentDate_Click (object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemWriteCurrentDate_ClickTask(sender, e), this.ModelessDomainName);
        }
        
        /// <summary>
        /// Writes today's date, in the current region's short date format, into a text parameter of
        /// the selected elements. The parameter and elements come from the grid column and rows.
        /// </summary>
        public void menuItemWriteCurrentDate_ClickTask (object sender, EventArgs e)
        {
            this.ExecuteUpdater = false;
            string _ParameterName = null;
            List<Element> _SelectedElements = null;
            DataGridView _DataGridView = this.dataGridView;
            bool _IsHostElementColumn = false;
            Category _TmpCategory = null;
            // The helper sets _IsHostElementColumn through out, and can replace the category,
            // parameter name, elements and grid through ref. The method continues only when the
            // helper returns true.
            bool _DidWeCreateParameter = (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out _IsHostElementColumn, ref _TmpCategory, ref _ParameterName, ref _SelectedElements, ref _DataGridView, this.DocumentHolder.CurrentProjectDocument, StorageType.String));
            if (_DidWeCreateParameter) {
                try {
                    this.StartTransaction(Localization.GetString("menuItemWriteCurrentDate"));
                    if (_IsHostElementColumn) {
                        // For a host element column the target name is replaced by a text instance
                        // parameter obtained for the returned category. That helper call takes
                        // empty strings and zeros as its remaining arguments.
                        _ParameterName = Common.Controls.SortMark.InstaceTextParametersGetter.GetParameter(this.DocumentHolder.CurrentProjectDocument, _TmpCategory, "", ParameterType.Text, "", 0, 0);
                    }
                    
                    if ((!String.IsNullOrWhiteSpace(_ParameterName) && (!CollectionUtils.IsNullOrEmptyIList(_SelectedElements)))) {
                        var _Today = RegionUtils.GetDateInCurrentShortDateFormate(DateTime.Now);
                        List<Element> _SuccesfullyUpdatedElements = new List<Element>();
                        foreach (Element _element in _SelectedElements) {
                            // Elements where setting the value fails are left out, so only
                            // elements that were actually written are refreshed afterwards.
                            if (ParameterUtils.SetParameterValue(_element, _ParameterName, _Today))
                                _SuccesfullyUpdatedElements.Add(_element);
                        }
                        
                        // The transaction is ended with false only when at least one element was
                        // updated. Otherwise nothing is committed here, and the finally block ends
                        // it with true.
                        if (!CollectionUtils.IsNullOrEmptyIList(_SuccesfullyUpdatedElements)) {
                            this.EndTransaction(false, false);
                            var _AddToSelectedParameters = AddToSelectedAndAllParametersIfNotExist(_ParameterName, _SuccesfullyUpdatedElements);
                            RefreshDataLIGHT(_SuccesfullyUpdatedElements, new List<string>() {_ParameterName}, _AddToSelectedParameters);
                        }
                    }
                } catch {
                    // NOTHING;
                } finally {
                    this.EndTransaction(true, false);
                }
            }
            
            this.ExecuteUpdater = true;
        }
        
    
        
        
        /// <summary>
        /// Applies CCS classifications from the web data to the selected spatial elements whose
        /// class code parameter already holds a value. It runs directly, without TaskExecutor, and
        /// checks only for a null selection.
        /// </summary>
        public void menuItemCunecoUpdateCCSClassifications_Click (object sender, EventArgs e)
        {
            List<Element> SelectedElements = GalleTor.Revit.Extentions.BIDGUI.Utils.BidDataUtils.GetSelectedElements(this.dataGridView);
            if (SelectedElements != null)
            {
                var _Form = new UniformatClasificationReader.Forms.FormCCSSpaceFunctionClassification(this.BidDataHolder.DocumentHolder.UiApp, LibraryLocation,  GlobalParameters.File_CCSSpaceFunctionClassification);
                // InitBidBrowser is set to false and the form is never shown. The form serves only
                // as a source of downloaded entries.
                _Form.InitBidBrowser = false;
                _Form.RetrieveDataFromWeb();

                if (_Form.UniformatEntries != null && _Form.UniformatEntries.Count > 0)
                {
                    DataTable _Data = _Form.FormDataTableFromEntries(_Form.UniformatEntries);

                    List<ElementDataRow> _SelectedRow = new List<ElementDataRow>();
                    foreach (Element _el in SelectedElements)
                        if (_el != null && _el is SpatialElement)
                        {
                            Parameter _CcsClassCodeParameter = ParameterUtils.GetParameter(_el, GlobalParameters.column_CCSSpaceClassCode);
                            if (_CcsClassCodeParameter != null && _CcsClassCodeParameter.StorageType == Autodesk.Revit.DB.StorageType.String && _CcsClassCodeParameter.HasValue && !String.IsNullOrEmpty(_CcsClassCodeParameter.AsString().Trim()))
                            {
                                // Single quotes are doubled, as DataTable.Select expressions
                                // require. A code of A'1 gives the filter [column] = 'A''1'.
                                var _Filter = String.Format("[{0}] = '{1}'", GlobalParameters.column_CCSSpaceClassCode, _CcsClassCodeParameter.AsString().Trim().Replace("'", "''"));
                                var _Rows = _Data.Select(_Filter);
                                // When several rows share the code, only the first match is paired
                                // with the element.
                                if (_Rows != null && _Rows.Count() > 0)
                                    _SelectedRow.Add(new ElementDataRow(_el, _Rows[0]));
                            }
                        }

                    if (_SelectedRow != null && _SelectedRow.Count > 0)
                        this.CreateSharedParametersForCCSS(_SelectedRow);
                }
            }

        }

        /// <summary>
        /// This handler and the next differ only in the fromWeb flag passed to
        /// InvokeCCSSpaceFunctionClassification.
        /// </summary>
        public void menuItemCunecoCCSSpaceFunctionClassification_Click (object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.InvokeCCSSpaceFunctionClassification(true), this.ModelessDomainName);
        }

        public void menuItemCCSSpaceFunctionClassification_Click (object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.InvokeCCSSpaceFunctionClassification(false), this.ModelessDomainName);
        }

        /// <summary>
        /// Shows the CCS space function classification dialog. When it closes with OK and a
        /// selected row is set, shared parameters are created from that row. fromWeb is handed to
        /// the form before it is shown.
        /// </summary>
        public void InvokeCCSSpaceFunctionClassification(bool fromWeb)
        {
            var _Form = new GalleTor.Revit.Extentions.UniformatClasificationReader.Forms.FormCCSSpaceFunctionClassification(this.BidDataHolder.DocumentHolder.UiApp, LibraryLocation, GlobalParameters.File_CCSSpaceFunctionClassification);
            _Form.FromWeb = fromWeb;
            var _DialRes = _Form.ShowDialog();
            if (_DialRes == DialogResult.OK && _Form.selectedRow != null)
            {
                this.CreateSharedParametersForCCSS(_Form.selectedRow);
            }
        }
    }
}
