/*
 * Sets up and drives a data-grid-and-tree user control. It exposes events and designer buttons to
 * the host, creates its controllers, and handles tree selection, grid rebinding, sorting and
 * copying parameter values from spaces. The constructor sets the default flags and wires
 * column-header sorting. The host then calls InitializeContentControllers for the tree, parameters
 * and configuration, InitializeCommandsManager for menus and the element preview, and optionally
 * InitializeDynamicSectionBox. The FilterAndSortControl flags are shared state:
 * treeView_MouseClick sets them and treeView_AfterSelect reads them while it rebuilds the grid's
 * table for the selected node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Ac;
using Ac.Mui;
using GalleTor.DebugUtilities;
using GalleTor.ElementExtentions;
using GalleTor.Global;
using GalleTor.MepUtils;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.BIDGUI.CommandManager;
using GalleTor.Revit.Extentions.BIDGUI.CommandsController;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
using GalleTor.Revit.Extentions.Common.Controls.SortMark;
using GalleTor.Revit.Extentions.Migrate2013.Schedules;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using GalleTor.Revit.Extentions.BIDGUI.BidDataTableBuilder;
using GalleTor.Revit.Extentions.BIDGUI.ElementViewController;
using FormShowData = GalleTor.Utilities.FormShowData;
using KeyValue = GalleTor.ElementExtentions.StorageClasses.KeyValue;
using GalleTor.Revit.Extentions.BIDGUI.TreeViewControllers;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.BIDGUI.Interfaces;
using Transaction = Autodesk.Revit.DB.Transaction;
using GalleTor.Revit.UnitUtilities;
using Ac.Gui;

namespace GalleTor.Revit.Extentions.BIDGUI.UserControls
{
    public partial class UcBidData : UserControl
    {
        public event EventHandler OKClick;
        public event EventHandler RefreshClick;
        public event EventHandler CancelClick;
        public event EventHandler SelectCategoriesClick;
        public event EventHandler SelectParametersClick;
        public event EventHandler DrawTableClick;
        public event EventHandler Export2ExcelClick;
        public event EventHandler ConfigureGroupingClick;
        /// <summary>
        /// Read-only accessors hand out the designer-created controls themselves, so a host can
        /// change their visibility, text or enabled state directly.
        /// </summary>
        public Button ButtonOK { get { return buttonOK; } }
        public Button ButtonCancel { get { return buttonCancel; } }
        public Button ButtonConfigureGrouping { get { return buttonConfigureGrouping; } }
        public Button ButtonDrawTable { get { return buttonDrawTable; } }
        public Button ButtonExport2Excel { get { return buttonExport2Excel; } }
        public Button ButtonSelectParameters { get { return buttonSelectParameters; } }
        public Button ButtonSelectCategories { get { return buttonSelectCategories; } }
        public Label LabelSelectedItems { get { return labelSelectedItems; } }
        public event EventHandler AfterSelectParameters;
        public event EventHandler RowCountChanged;
        public event EventHandler DataSourceChanged;
        public event EventHandler TreeAfterSelect;
        public string TreeViewRootName { get; set; }
        /// <summary>
        /// The setter swaps in the caller's dictionary reference as is; later changes made through
        /// either reference are seen by both.
        /// </summary>
        public Dictionary<TreeNode, List<System.Data.DataRow>> TreeRows
        {
            get { return _treeRows; }
            set { _treeRows = value; }
        }

        public List<string> GroupFields
        {
            get { return _groupFields; }
            set { _groupFields = value; }
        }
        public ITreeViewController ITreeViewController { get; set; }
        public DocumentContainer DocumentHolder
        {
            get { return _docHolder; }
            set { _docHolder = value; }
        }
        /// <summary>
        /// Creates an empty holder the first time it is read. Assigning null through the setter
        /// just makes the next read create a new one, so callers like ExtractDataFromModel never
        /// see null here.
        /// </summary>
        public BidDataHolder BidDataHolder
        {
            get
            {
                if (_bidDataHolder == null)
                    _bidDataHolder = new BidDataHolder();
                return _bidDataHolder;
            }
            set { _bidDataHolder = value; }
        }
        /// <summary>
        /// Setting false hides the categories button, but setting true does not show it again, so
        /// this setter can only ever reduce the button's visibility.
        /// </summary>
        public bool AllowMultiCategory
        {
            get { return _allowMultiCategory; }
            set
            {
                _allowMultiCategory = value;
                if (!_allowMultiCategory)
                    buttonSelectCategories.Visible = _allowMultiCategory;

            }
        }

        /// <summary>
        /// As with AllowMultiCategory, true hides the categories button and false leaves it as it
        /// is. The constructor writes the field directly, so that initial true does not hide the
        /// button.
        /// </summary>
        public bool WorkOnlyWithSelectedElements
        {
            get { return _workOnlyWithSelectedElements; }
            set
            {
                _workOnlyWithSelectedElements = value;
                if (_workOnlyWithSelectedElements)
                    buttonSelectCategories.Visible = false;

            }
        }

        /// <summary>
        /// True when the containing form was opened with Show rather than ShowDialog, because
        /// Form.Modal is true only during ShowDialog. The control must already sit on a form when
        /// this is read, since FindForm returns null otherwise.
        /// </summary>
        public bool IsModeless
        {
            get
            {
                Form frmParent = FindForm();

                if (frmParent.Modal == false)
                    return true;
                else
                    return false;
            }
        }

        public event DataGridViewCellCancelEventHandler CellBeginEdit;

        /// <summary>
        /// Defaults are assigned before InitializeComponent, so designer-triggered handlers already
        /// see ExecuteUpdater and ProceedTreeAfterSelect as true.
        /// </summary>
        public UcBidData()
        {
            this.ModelessDomainName = string.Empty;
            ExecuteUpdater = true;
            ProceedTreeAfterSelect = true;
            this._newOldRows = new Dictionary<DataRow, DataRow>();
            _allowMultiCategory = true;
            _workOnlyWithSelectedElements = true;
            CategoryMultiSelect = true;
            performColoring = true;
            InitializeComponent();

            // The sorter handles column-header clicks, and its DataSortChanged callback calls
            // dataGridView_Sorted, which reapplies cell colors after the rows reorder.
            DataGridSort sorter = new DataGridSort();
            sorter.DataSortChanged += dataGridView_Sorted;
            this.dataGridView.ColumnHeaderMouseClick += sorter.SortHandlerFormsWithSortGlyphDirection;

            // The draw-table button starts hidden, and any exception from touching it is swallowed
            // so construction continues.
            try
            {
                if (buttonDrawTable != null)
                    buttonDrawTable.Visible = false;
            }
            catch { }

            // Only at run time is the filter/sort helper created and the texts localized.
            // TreeViewNodeSorter takes a non-generic IComparer, so the generic TreeNode comparer
            // is wrapped before the tree uses it to order nodes.
            if (!DesignMode)
            {
                InitializeFilterAndSortControl();
                Localization.SetControlsText(this);
                treeView.TreeViewNodeSorter =
                    new NonGenericComparer<TreeNode>(
                        new AlphanumComparatorIvariantCultureInfo<TreeNode>());
            }
        }

        /// <summary>
        /// Virtual so derived controls can replace how data is pulled. The base version just
        /// forwards addUserGroups to the holder and returns its result.
        /// </summary>
        public virtual GalleTor.Global.ElementsExtractResult ExtractDataFromModel(bool addUserGroups = false)
        {
            return this.BidDataHolder.ExtractDataFromModel(addUserGroups);
        }


        #region Initializers

        /// <summary>
        /// Must run before any tree click or selection, because treeView_MouseClick and
        /// treeView_AfterSelect dereference FilterAndSortControl without a null check.
        /// </summary>
        public void InitializeFilterAndSortControl()
        {
            FilterAndSortControl = new InternalFilterAndSortControl(this);
        }

        /// <summary>
        /// Controllers are created only if still null, so ones the host assigned beforehand are
        /// kept. The holder's default grouping and parameters are copied in before Init, so Init
        /// can rely on them.
        /// </summary>
        public void InitializeContentControllers(bool initCheckForScheduleColumns, bool initFormulaRecalculateCheckBox, bool initFormMultiConfigurationControllerFull = true, string selectedParametersFileName = "", string selectedGroupingFileName = "", string defaultConfigName = "")
        {
            if (ITreeViewController == null)
                ITreeViewController = new BidDataTreeViewController(this);

            if (FormContentController == null)
                FormContentController = new ElementInfoBidDataController();

            FormContentController.FormDefaultGrouping = this.BidDataHolder.FormDefaultGrouping;

            FormContentController.FormDefaultParameters = this.BidDataHolder.FormDefaultParameters;
            // fill with default data if not
            if (string.IsNullOrWhiteSpace(selectedParametersFileName)
                        && string.IsNullOrWhiteSpace(selectedGroupingFileName))
            {
                FormContentController.GetCategorySelectedParameterXmlFile(
                                                BidDataHolder.Categories,
                                                out selectedParametersFileName,
                                                out selectedGroupingFileName);
            }

            // Init gets the final file names. Filters are then built and the selected parameters
            // are loaded from the initialized controller into the holder, in that order.
            FormContentController.Init(selectedParametersFileName, selectedGroupingFileName);
            FormContentController.InitializeFilters();
            this.BidDataHolder.SelectedParameters = FormContentController.LoadSelectedParameters();
            // The multi-configuration part is optional. When FormMultiConfigurationController is
            // null, setup stops after the parameters are loaded.
            if (FormMultiConfigurationController != null)
            {
                if (initCheckForScheduleColumns)
                {
                    // The schedule color controller is created and its RefreshControlsBidData
                    // handed over before InitController runs, so that step already has the
                    // callback.
                    this.BidDataHolder.ScheduleColorController = new SchedulableFieldColorController(OnSchedulableFieldColorCheckBoxChanged);
                    FormMultiConfigurationController._addSheduleControls = this.BidDataHolder.ScheduleColorController.RefreshControlsBidData;
                }

                FormMultiConfigurationController.InitController(this, initFormMultiConfigurationControllerFull, initFormulaRecalculateCheckBox, defaultConfigName);

                // Any failure while opening formulas is swallowed, so the control stays usable
                // without them.
                try
                {
                    if (initFormulaRecalculateCheckBox)
                        FormMultiConfigurationController.OpenFormulasByCurrentSelectedParametersFile();
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns true only when every link of the chain exists, at least one formula is present
        /// and automatic recalculation on load is switched on. A null anywhere gives false instead
        /// of throwing.
        /// </summary>
        public bool RecalculateAvailable()
        {
            if (FormMultiConfigurationController != null && FormMultiConfigurationController._formulasController != null && FormMultiConfigurationController._formulasController.AvailableFormulasForParameters != null  && FormMultiConfigurationController._formulasController.AvailableFormulasForParameters.Formulas != null && FormMultiConfigurationController._formulasController.AvailableFormulasForParameters.Formulas.Count > 0 && FormMultiConfigurationController._formulasController.AvailableFormulasForParameters.automaticRecalculateOnLoad)
                return true;
            return false;

        }
        /// <summary>
        /// When no controller is passed in, the elements-based controller is created for this
        /// control. The steps below depend on their order: items must exist before they are
        /// assigned to commands and inserted into menus.
        /// </summary>
        public virtual void InitializeCommandsManager(BidDataCommandsController predefinedCommandsController)
        {
            #region Init

            // Prepare BidDataCommandsManager

            // *** Prepare MenuStripItems ***

            // 1) Considering that MenuStrip (toolBarMultipleFunctionStrip) has been created in designer and extended with ToolStripItems
            // 2) Considering that contextMenuStrip has been created and extended with commands
            // 3) BidDataCommandsController will create ToolStripItems for every command
            // 4) ToolStripItem will be assigned to commands from commandManager
            // 5) ToolStripItems created for commands will be added to menuStrip (toolBarMultipleFunctionStrip) and contextMenuStrip
            // 6) if contextMenuStrip does not containe all commands, than new command will be assigned to toolStripItem
            // 7) if contextMenuStrip has more items than menuStrip, the additional elemetns will also be put into menuStrip in the end of Ms
            // 8) and regarding same toolStripItem and command, two separated commands will be created

            if (predefinedCommandsController == null)
                CommandsController = new BidDataCommandsController_Elements(this);
            else
                CommandsController = predefinedCommandsController;

            // Create possibility for toolStrip building vertically or horizontylly
            CommandsController.CreateSideMenuPlaceHolder();

            // Create BitContextMenu and fill with CONSTANT commands ( all possible which should be ) 

            CommandsController.CreateContextMenu();

            // Registering executors, which and how to execute every command
            CommandsController.RegisterExecutors(new List<CommandExecutor> { new ToolStripMenuItemCommandExecutor() });

            // Adding commands to CommandsManager
            CommandsController.AddCommandsToCommandManager();

            // Create ToolStripItems for every command in contextMenu
            CommandsController.CreateContextMenuItems();

            // Initializeng controller preview
            _elementViewControl =
                new ElementViewControl(this, elementObjectColumnName: "ZALTEZAElementHid", docHolder: _docHolder);
            // Initialize controller
            _elementViewControl.InitializeConroller();

            // Enabling controls coloring with BidDataContextMenu

            CommandsController.AssignMenuStripItemInstancesToCommandUiInstances();
            // Fill menuStrip with BitContextMenu and add tooltips and functions
            CommandsController.InsertToolStripItemsToContextMenu(CommandsController.contextMenuStrip, GlobalConstants.GetMainElementContextMenuCommandsOrder(true));

            // Create MenuStripItem from contextMenuItems
            CommandsController.CreateMenuStripItemsFromContexMenuItems();

            // Runs only after the menu strip items exist, because it binds those instances to the
            // commands' UI.
            CommandsController.AssignMenuStripInstancesToCommandUiInstances();

            // Insert created ToolStripItems in MenuStrip
            CommandsController.InsertMenuStripItemsToMenuStripControl(GlobalConstants.GetMainElementCommandsOrderWithElementViewControl());

            // Hide commands with Ac.Command.IsVisible = false
            CommandsController.HideCommands();
            #endregion
        }

        /// <summary>
        /// Uses the current _docHolder, like the element preview. Any failure while creating the
        /// section box or its control is swallowed, which can leave _dynamicSectionBoxCreator unset
        /// or without a control.
        /// </summary>
        public void InitializeDynamicSectionBox(string modellesDomainName = "", bool setSectionBoxOnRowSelection = false)
        {
            try
            {
                _dynamicSectionBoxCreator = new DynamicSectionBoxCreator(
                    this,
                    docHolder: _docHolder,
                    modellesDomainName: modellesDomainName,
                    setSectionBoxOnRowSelection: setSectionBoxOnRowSelection);
                _dynamicSectionBoxCreator.CreateDynamicSectionBoxControl();
            }
            catch { }
        }

        /// <summary>
        /// Needs ITreeViewController to be set, either by the host or by
        /// InitializeContentControllers; otherwise this call throws.
        /// </summary>
        public virtual void UpdateTree()
        {
            ITreeViewController.UpdateTree();
        }

        #endregion


        #region events

        /// <summary>
        /// Copies a value from each element's space onto the element's own parameter of the same
        /// name as the selected grid column. ExecuteUpdater stays false for the whole operation and
        /// is set back to true after the finally block, since every inner exception is swallowed.
        /// </summary>
        public void menuItemCopyValueFromSpace_ClickTask(object sender, EventArgs e)
        {
            ExecuteUpdater = false;
            try
            {
                try
                {
                    string parameterName = null;
                    Parameter parameter = null;
                    List<ElementInfoCS> elementInfos = null;
                    Category category = null;
                    if (ParameterSelectionUtils.GetParameterNameFrom(dataGridView, DocumentHolder.CurrentProjectDocument, ref parameterName, ref parameter, ref elementInfos, ref category)
                        && elementInfos != null && elementInfos.Count > 0
                        && !string.IsNullOrWhiteSpace(parameterName) && parameter != null)
                    {
                        // A single resolved element is replaced by the list BidDataUtils builds
                        // from the grid's rows, so the copy can cover more than one element.
                        if (elementInfos.Count == 1)
                            elementInfos = BidDataUtils.GetGridViewRowsElementInfos(dataGridView);

                        // The spaces give the parameters to copy from.
                        IEnumerable<Element> elements = elementInfos
                            .Where(SpaceIsNotNull)
                            .Select(SelectSpace);

                        // The query is lazy, so Count() and ToList() each run SpaceIsNotNull and
                        // SelectSpace over the element infos again.
                        if (elements != null && elements.Count() > 0)
                        {
                            // Only visible space parameters matching the target parameter's
                            // StorageType are offered, so the copied value fits the target's
                            // storage type.
                            Dictionary<string, GalleTor.ElementExtentions.ParameterInfo> parametersInfo =
                                InstaceTextParametersGetter.GetAllVisibleParametersInfoForCalculateValue(elements.ToList(), parameter.StorageType, true);

                            if (!CollectionUtils.IsEmpty(parametersInfo))
                            {
                                List<KeyValuePair<string, Parameter>> parameters = parametersInfo
                                    .Select(pair => new KeyValuePair<string, Parameter>(pair.Key, pair.Value.Parameter))
                                    .ToList();
                                DataTable parametersTable = BidDataUtils.PrepareDataTable(parameters);
                                string captionParameter = Localization.GetString("globalCaptionParameter");
                                string captionSelect = Localization.GetString("globalCaptionSelectToWhatToCopy");
                                string parameterTypeLabel = "";
                                try
                                {
                                    // If the parameter type cannot be labelled, the header simply
                                    // has no type suffix.
                                    parameterTypeLabel = " [" + LabelUtils.GetLabelFor(parameter.Definition.ParameterType) + "]";
                                }
                                catch
                                {
                                    parameterTypeLabel = "";
                                }

                                FormShowData formShowData = new FormShowData(
                                    parametersTable.DefaultView,
                                    captionSelect,
                                    DataGridViewSelectionMode.FullRowSelect,
                                    new bool[] { true, false },
                                    new int[] { 300 },
                                    new string[] { Localization.GetString("globalCaptionParameterName") + parameterTypeLabel, captionParameter },
                                    0d);
                                formShowData.ShowDataCellDoubleClick += InstaceTextParametersGetter.FormShowData_CellDoubleClick;
                                // Single selection, together with the break below, means only one
                                // source parameter is ever copied.
                                formShowData.dataGrid.MultiSelect = false;
                                // Preselects the row whose "Parameter Name" equals the target's
                                // name, so a same-named space parameter is highlighted at once.
                                formShowData.SetSelectedRow("Parameter Name", parameterName);

                                if (formShowData.ShowDialog() == DialogResult.OK
                                    && formShowData.dataGrid.SelectedRows != null
                                    && formShowData.dataGrid.SelectedRows.Count > 0)
                                {
                                    List<Element> changedElements = new List<Element>();
                                    // Started only after the user confirms with OK. Cancelling the
                                    // dialog skips this, and only the finally block's
                                    // EndTransaction call runs.
                                    StartTransaction(Localization.GetString("menuItemCopyValue"));

                                    foreach (DataGridViewRow selectedRow in formShowData.dataGrid.SelectedRows)
                                    {
                                        // Reads the Parameter object stored in the table's
                                        // "Parameter" column. If the cell holds something else,
                                        // the cast gives null and each element's attempt fails
                                        // inside its own try.
                                        Parameter spaceParameter = selectedRow.Cells["Parameter"].Value as Parameter;
                                        foreach (ElementInfoCS info in elementInfos)
                                        {
                                            try
                                            {
                                                // Elements from linked documents are skipped because
                                                // they cannot be changed from the host document. An
                                                // element is counted only when the copy reports
                                                // success.
                                                if (info != null && info.Element != null && info.Space != null
                                                    && !GalleTor.ElementUtils.DocumentUtils.IsElementLinked(info.Element, DocumentHolder.CurrentProjectDocument)
                                                    && GalleTor.ElementUtils.ParameterUtils.CopyParameterInstanceOrType(info.Element, parameterName, info.Space, spaceParameter.Definition.Name))
                                                {
                                                    changedElements.Add(info.Element);
                                                }
                                            }
                                            catch { }
                                        }
                                        // Leaves after the first selected row, so only one source
                                        // parameter is applied.
                                        break;
                                    }

                                    // Commits and refreshes only the changed elements for this one
                                    // parameter column. When nothing changed, only the finally
                                    // block's EndTransaction(true, false) runs.
                                    if (changedElements.Count > 0)
                                    {
                                        EndTransaction(false, false);
                                        RefreshDataLIGHT(changedElements, new List<string> { parameterName }, false);
                                    }
                                }
                            }
                        }
                    }

                    // Reached even after the copy path has run, but it shows the message only when
                    // no element infos were resolved; the click's sender text becomes the message
                    // box caption.
                    if (elementInfos == null || elementInfos.Count == 0)
                        MessageBox.Show(Localization.GetString("messageNoSelectedElementsInTable"), sender.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch { }
            }
            finally
            {
                EndTransaction(true, false);
            }
            ExecuteUpdater = true;
        }

        /// <summary>
        /// A real mouse click marks the next AfterSelect as user-driven, so it re-applies the
        /// node's row filter instead of keeping the current settings.
        /// </summary>
        private void treeView_MouseClick(object sender, MouseEventArgs e)
        {
            FilterAndSortControl.DataSettingsStarted = false;
            FilterAndSortControl._resetRowFilterGrid = true; // that grid reset to empty will be made during table update in treeView_AfterSelect
        }

        /// <summary>
        /// When ProceedTreeAfterSelect is false, the selection changes without the grid being
        /// rebuilt. Otherwise the new/old row map is emptied, a fresh table is filled for the node,
        /// and the table is shown before TreeAfterSelect is raised.
        /// </summary>
        protected void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (ProceedTreeAfterSelect)
                {
                    if (_newOldRows != null)
                        _newOldRows.Clear();
                    else
                        _newOldRows = new Dictionary<DataRow, DataRow>();

                    // When filtering or sorting settings are being applied (DataSettingsStarted),
                    // the row filter is left as it is instead of being replaced by the node's
                    // filter.
                    if (!FilterAndSortControl.DataSettingsStarted)// to prevent resetting filter in data grid when updating 
                    {
                        FilterAndSortControl.SetRowFilter(e.Node);

                        if (FilterAndSortControl._resetRowFilterGrid)
                        {
                            FilterAndSortControl.RowFilterGrid = new List<KeyValue>();//Clear
                            FilterAndSortControl._resetRowFilterGrid = false;
                        }
                    }


                    // Rows are collected into a separate table and shown only once it is complete,
                    // so the grid is rebound a single time per selection.
                    DataTable tmpDt = GetTmpTable();

                    ViewGridRows(tmpDt, e.Node, BidDataHolder.SelectedElements);

                    // The holder's selected elements act as a one-time preselection: ViewGridRows
                    // uses them, then they are cleared so later node selections start without
                    // them.
                    if (BidDataHolder.SelectedElements != null && BidDataHolder.SelectedElements.Count > 0)
                        BidDataHolder.SelectedElements.Clear();

                    ShowTmpTable(tmpDt);

                    // Not raised when an earlier step throws, because the surrounding catch
                    // swallows the exception.
                    InvokeTreeAfterSelectEventHandler(sender, e);
                }
            }
            catch { }

        }

        /// <summary>
        /// Public so other code can raise TreeAfterSelect too. The null check skips the call when
        /// nothing is subscribed.
        /// </summary>
        public void InvokeTreeAfterSelectEventHandler(object sender, TreeViewEventArgs e)
        {
            if (TreeAfterSelect != null)
                TreeAfterSelect(sender, e);
        }

        /// <summary>
        /// Runs only for a non-null data source. Widths are sized first (when SetColumnsAutoWidth
        /// is on) with the holder's hidden columns passed in, then those columns are hidden, then
        /// the headers are translated.
        /// </summary>
        private void dataGridView_DataSourceChanged(object sender, EventArgs e)
        {
            if (dataGridView.DataSource != null)
            {
                if (SetColumnsAutoWidth)
                    DgvUtils.SetAutoColumnWidths(dataGridView, BidDataHolder.HiddenColumns, 25, false);
                HideHiddenColumns();
                      
                
                try
                {
                    UcBidData form = this;
                    // The exact-type test is false only for a plain UcBidData, so only derived
                    // controls have their predefined parameters replaced. Any failure there is
                    // swallowed.
                    if (!form.GetType().Equals(typeof(UcBidData)))
                    this.BidDataHolder.BidDataPredefinedParameters = BidDataBidGroupingConstants.GetInfiniBimParameters(this.BidDataHolder.AddBidGoupingParameters);
                }
                catch { }
                SetGridMultiLanguage();
            }
        }

        // Colors the Cells
        private void dataGridView_Sorted(object sender, EventArgs e)
        {
            // Sorting reorders the rows, so colors are reapplied. performColoring is forced back
            // to true before ColorCells runs.
            performColoring = true;
            ColorCells();
        }
        #endregion
    }
}
