/*
 * Drives the grid of the bid data control: it builds a column-only table from the holder's full
 * table, fills it by walking the grouping tree and copying each node's rows, binds it to the grid,
 * and then colors and locks cells for each parameter. ViewGridRows maps each copied row to its
 * source row in _newOldRows. ShowTmpTable ends that path: it rebinds, sets tooltips, raises
 * DataSourceChanged and then calls ColorCells, so coloring comes after every rebind made through
 * it. The button handlers first pass control to an assigned external event and return. Only when
 * no such event is set do they run their own behaviour, which often ends in UpdateTree, with
 * filter state stored before and restored after.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Ac;
using Ac.Mui;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.BID;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormMultiConfiguration;
using GalleTor.Revit.Extentions.BIDGUI.BidDataTableBuilder;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.DrawDataTable;
using GalleTor.Revit.Extentions.Export;
using GalleTor.Revit.Extentions.Migrate2013.Schedules;
using GalleTor.Utilities;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.BIDGUI.UserControls
{
    public partial class UcBidData : UserControl
    {
        /// <summary>
        /// Sets each cell's back color and read-only flag from two hidden values in its row: the
        /// parameter list in "ParameterInfoList" and the element in "ZALTEZAElementHid". It runs
        /// only when performColoring is set and the grid has at least one row and one column. Later
        /// assignments overwrite earlier ones. For example, a cell for a shared parameter that is
        /// missing from the schedule's fields first gets the shared color and then the
        /// not-schedulable color.
        /// </summary>
        public virtual void ColorCells()
        {
            if (performColoring && dataGridView.Rows != null && dataGridView.Rows.Count > 0 && dataGridView.Columns != null && dataGridView.Columns.Count > 0)
            {
                //Cell formating can give huge perfomance degradation.
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    // An exception inside a row stops coloring for that row only. The loop carries
                    // on with the next row.
                    try
                    {
                        //Extract informations for every element.
                        var selectedParameteres = row.Cells["ParameterInfoList"].Value as List<ParameterInfo>;
                        var elementInfo = row.Cells["ZALTEZAElementHid"].Value as ElementInfoCS;

                        // Rows that lack either the parameter list or the element are left with
                        // default colors and editability.
                        if (selectedParameteres != null && elementInfo != null)
                        {
                            foreach (DataGridViewColumn dgvColumn in dataGridView.Columns)
                            {
                                // Programmatic sort mode is set again on every column for each
                                // row. Clicking a header then shows no automatic sort, so any
                                // sorting must be done in code.
                                dgvColumn.SortMode = DataGridViewColumnSortMode.Programmatic;

                                //Hidden and group by columns only get the grouping coloring.
                                if (BidDataHolder.HiddenColumns.Any(p => p == dgvColumn.Name) || _groupFields.Any(p => p == dgvColumn.Name))
                                {
                                    // Schedule coloring for these columns needs a color
                                    // controller, its static check flag and a non-null field list.
                                    // It also applies only to group columns, so a hidden column
                                    // that is not a group column gets no color in this branch.
                                    if (BidDataHolder.ScheduleColorController != null && SchedulableFieldColorController._isChecked
                                        && BidDataHolder.ScheduleColorController.SchedulableFields != null
                                        && _groupFields.Any(p => p == dgvColumn.Name))
                                    {
                                        // The predefined grouping parameters are built lazily on
                                        // first use, as SetGridMultiLanguage also does.
                                        if (BidDataHolder.BidDataPredefinedParameters == null)
                                        {
                                            this.BidDataHolder.BidDataPredefinedParameters = BidDataBidGroupingConstants.GetBidGroupingParameterInfos(BidDataHolder.AddBidGoupingParameters);
                                        }

                                        // Group columns are matched by name against the predefined
                                        // list. A name that is not in the list leaves the cell
                                        // unchanged, without even the grouping color.
                                        ParameterInfo groupParamInfo = BidDataHolder.BidDataPredefinedParameters.Where(p => p.Name == dgvColumn.Name).FirstOrDefault();
                                        if (groupParamInfo != null)
                                        {
                                            var res1 = BidDataHolder.ScheduleColorController.SchedulableFields.Any(p => p.ParameterId == groupParamInfo.ParameterId);
                                            // A group parameter absent from the schedule fields
                                            // gets the not-schedulable color. If it is present and
                                            // listed in ScheduleNoFiltersparameters, it gets the
                                            // not-filterable color; otherwise it gets the plain
                                            // grouping color.
                                            if (!res1)
                                            {
                                                row.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_NotSchedulableField;
                                            }
                                            else
                                            {
                                                if (GlobalConstantsBid.ScheduleNoFiltersparameters.Contains(groupParamInfo.ParameterId))
                                                {
                                                    row.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.NotFilterableSchedulaleFieldColor;
                                                }
                                                else if (_groupFields.Contains(dgvColumn.Name))
                                                {
                                                    row.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.GroupingParameter;
                                                }
                                            }
                                        }
                                    }
                                    else if (_groupFields.Contains(dgvColumn.Name))
                                    {
                                        // Without schedule coloring, group columns get only the
                                        // grouping color, and hidden non-group columns are left as
                                        // they are.
                                        row.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.GroupingParameter;
                                    }
                                    // Skipping the rest of the loop keeps hidden and group columns
                                    // out of the read-only handling below, so their ReadOnly flag
                                    // is never set here.
                                    continue;
                                }

                                // A column whose name is not among the row's parameters has no
                                // value for this element, so the cell is locked. Grouping
                                // parameter names get the read-only color and other names get the
                                // no-parameter color.
                                if (!selectedParameteres.Any(p => p.Name == dgvColumn.Name))
                                {
                                    if (GlobalConstantsBid.BidGroupingParameters.Contains(dgvColumn.Name))
                                    {
                                        row.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_readOnlyValue;
                                        row.Cells[dgvColumn.Name].ReadOnly = true;
                                        continue;
                                    }
                                    row.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_noParameter;
                                    row.Cells[dgvColumn.Name].ReadOnly = true;
                                    continue;
                                }

                                //Columns with parameteres.
                                ParameterInfo paramInfo;

                                // A read-only element locks every parameter column, whatever the
                                // parameter's own flags say. Because of the continue, schedule
                                // coloring is also skipped for these cells.
                                if (elementInfo.ReadOnly)
                                {
                                    row.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_readOnlyValue;
                                    row.Cells[dgvColumn.Name].ReadOnly = true;
                                    continue;
                                }

                                paramInfo = selectedParameteres.Where(p => p.Name == dgvColumn.Name).FirstOrDefault();
                                if (paramInfo == null)
                                {
                                    continue;
                                }

                                // Three cases lock the cell: a parameter flagged read-only, a
                                // parameter with that caption ML code, or a parameter with that
                                // built-in parameter id. The else-if chain gives shared parameters
                                // priority, so a shared type parameter shows the shared color and
                                // not the type color.
                                if (paramInfo.IsReadOnly || paramInfo.mlCode == "globalCaptionType"
                                    || paramInfo.BuiltinParam == (BuiltInParameter)(-1002050))
                                {
                                    row.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_readOnlyValue;
                                    row.Cells[dgvColumn.Name].ReadOnly = true;
                                }
                                else if (paramInfo.IsShared)
                                {
                                    row.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_sharedParameter;
                                }
                                else if (!paramInfo.Instance)
                                {
                                    row.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_typeParameter;
                                }

                                //Schedulable field color selection.
                                if (BidDataHolder.ScheduleColorController != null && SchedulableFieldColorController._isChecked
                                    && BidDataHolder.ScheduleColorController.SchedulableFields != null)
                                {
                                    // This check also runs for cells just locked above, so the
                                    // not-schedulable color can replace the read-only color while
                                    // the cell stays read-only.
                                    var res = BidDataHolder.ScheduleColorController.SchedulableFields.Any(p => p.ParameterId == paramInfo.ParameterId);
                                    if (!res)
                                    {
                                        row.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_NotSchedulableField;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        #region Grid methods

        /// <summary>
        /// Hides each grid column named in HiddenColumns and skips names the grid does not have.
        /// Columns are only ever hidden here, never shown again.
        /// </summary>
        private void HideHiddenColumns()
        {
            if (BidDataHolder.HiddenColumns != null && BidDataHolder.HiddenColumns.Count > 0)
            {
                foreach (string hiddenColumn in BidDataHolder.HiddenColumns)
                {
                    if (dataGridView.Columns.Contains(hiddenColumn))
                    {
                        dataGridView.Columns[hiddenColumn].Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets localized column headers from each parameter's mlCode, skipping parameters with no
        /// code and columns not in the grid. If the selection is empty, it is first reloaded from
        /// the persisted configuration. The predefined list is applied second, so its header wins
        /// when both lists name the same column.
        /// </summary>
        public virtual void SetGridMultiLanguage()
        {
            if (BidDataHolder.SelectedParameters.Count == 0)
            {
                this.BidDataHolder.SelectedParameters = FormContentController.LoadSelectedParameters();
            }

            if (BidDataHolder.BidDataPredefinedParameters == null)
            {
                this.BidDataHolder.BidDataPredefinedParameters = BidDataBidGroupingConstants.GetBidGroupingParameterInfos(BidDataHolder.AddBidGoupingParameters);
            }

            //Selected parameteres.
            if (BidDataHolder.SelectedParameters != null)
            {
                foreach (ParameterInfo parInfo in BidDataHolder.SelectedParameters)
                {
                    if (!string.IsNullOrEmpty(parInfo.mlCode) && dataGridView.Columns.Contains(parInfo.Name))
                    {
                        dataGridView.Columns[parInfo.Name].HeaderText = Localization.GetString(parInfo.mlCode);
                    }
                }
            }

            if (BidDataHolder.BidDataPredefinedParameters != null && BidDataHolder.BidDataPredefinedParameters.Count > 0)
            {
                foreach (ParameterInfo parInfo in BidDataHolder.BidDataPredefinedParameters)
                {
                    if (parInfo != null && !string.IsNullOrEmpty(parInfo.mlCode) && dataGridView.Columns.Contains(parInfo.Name))
                    {
                        dataGridView.Columns[parInfo.Name].HeaderText = Localization.GetString(parInfo.mlCode);
                    }
                }
            }
        }

        /// <summary>
        /// Traverses in post-order: the rows of child nodes are added before the node's own rows,
        /// so deeper groups come first in the table. Deleted and detached source rows are skipped.
        /// When viewOnlyElements is null or empty, no filtering is applied.
        /// </summary>
        public virtual void ViewGridRows(DataTable t, TreeNode node, List<ElementInfoCS> viewOnlyElements)
        {
            foreach (TreeNode tn in node.Nodes)
            {
                ViewGridRows(t, tn, viewOnlyElements);
            }

            if (_treeRows.ContainsKey(node))
            {
                foreach (DataRow row in _treeRows[node])
                {
                    if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                    {
                        //An empty viewOnlyElements list means that every element is viewed.
                        if (!viewOnlyElements.IsNullOrEmpty() && CheckIfRowShouldBeOmmited(row, viewOnlyElements))
                        { continue; }

                        // Values are copied by the column names of t, so every column of t must
                        // exist in the source row or the indexer throws. GetTmpTable adds only
                        // columns that exist in BidDataHolder.DT.
                        var newrow = t.NewRow();
                        foreach (DataColumn dgColumn in t.Columns)
                        {
                            newrow[dgColumn.ColumnName] = row[dgColumn.ColumnName];
                        }
                        // Each copy is mapped to the row it came from before it is added to t.
                        _newOldRows.Add(newrow, row);
                        t.Rows.Add(newrow);
                    }
                }
            }
        }

        /// <summary>
        /// Check if element should be omitt from being added into the datatable.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="viewOnlyElements"></param>
        /// <returns></returns>
        protected virtual bool CheckIfRowShouldBeOmmited(DataRow row, List<ElementInfoCS> viewOnlyElements)
        {
            // Returns true, meaning omit the row, only when the row's element is not in the list
            // according to the list's Contains. If reading the hidden element column throws, the
            // exception is swallowed and false is returned, so the row is kept.
            try
            {
                if (!viewOnlyElements.Contains(row["ZALTEZAElementHid"] as ElementInfoCS))
                {
                    return true;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Recursively traverses through the root node and adds the selected rows to our temporary table.
        /// </summary>
        /// <param name="t">Temporary table.</param>
        /// <param name="node">Node which contains the rows.</param>
        public virtual void ViewGridRows(DataTable t, TreeNode node)
        {
            // Same traversal and copying as the filtered overload, with every live row included.
            foreach (TreeNode tn in node.Nodes)
            {
                ViewGridRows(t, tn);
            }

            if (_treeRows.ContainsKey(node))
            {
                foreach (DataRow row in _treeRows[node])
                {
                    if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                    {
                        var newrow = t.NewRow();
                        foreach (DataColumn dgColumn in t.Columns)
                        {
                            newrow[dgColumn.ColumnName] = row[dgColumn.ColumnName];
                        }
                        _newOldRows.Add(newrow, row);
                        t.Rows.Add(newrow);
                    }
                }
            }
        }

        /// <summary>
        /// Build a temporary table which will be as data source.
        /// </summary>
        public virtual DataTable GetTmpTable()
        {
            // Builds an empty table in column order: group fields, selected parameters, hidden
            // columns, then additional visible columns. Each column takes its data type from
            // BidDataHolder.DT and is added only if DT has it and it is not already present. A
            // name that appears in several lists therefore keeps its first position and its first
            // read-only setting.
            DataTable dt = new DataTable();

            //Add group parameters.
            if (!_groupFields.IsNullOrEmpty())
            {
                foreach (var _groupField in _groupFields)
                {
                    if (BidDataHolder.DT.Columns.Contains(_groupField) && !dt.Columns.Contains(_groupField))
                    {
                        dt.Columns.Add(_groupField,                          //group by param name,
                            BidDataHolder.DT.Columns[_groupField].DataType). //group by param data type,
                             ReadOnly = true;                                //ReadOnly because can't edit gorup header.
                    }
                }
            }

            //Add selected parameter columns.
            if (!BidDataHolder.SelectedParameters.IsNullOrEmpty())
            {
                foreach (var _selParameter in BidDataHolder.SelectedParameters)
                {
                    try
                    {
                        //Group by parameter written in group row so do not add it a second time.
                        if (!_groupFields.Contains(_selParameter.Name) &&
                            BidDataHolder.DT.Columns.Contains(_selParameter.Name, true) && // contains ignore case
                            !dt.Columns.Contains(_selParameter.Name, true))
                        {
                            // The try around each parameter means one failing column does not stop
                            // the remaining selected parameters from being added.
                            dt.Columns.Add(_selParameter.Name, BidDataHolder.DT.Columns[_selParameter.Name].DataType);
                        }
                    }
                    catch { }
                }
            }

            //Add hidden column.(Elementhid, PATH, ...)
            if (!BidDataHolder.HiddenColumns.IsNullOrEmpty())
            {
                foreach (var _hiddenColumn in BidDataHolder.HiddenColumns)
                {
                    if (BidDataHolder.DT.Columns.Contains(_hiddenColumn) && !dt.Columns.Contains(_hiddenColumn))
                    {
                        dt.Columns.Add(_hiddenColumn, BidDataHolder.DT.Columns[_hiddenColumn].DataType).ReadOnly = true;
                    }
                }
            }

            //Add additional visible columns.
            if (!BidDataHolder.AdditionalVisibleColumns.IsNullOrEmpty())
            {
                foreach (var _visibleColumn in BidDataHolder.AdditionalVisibleColumns)
                {
                    if (BidDataHolder.DT.Columns.Contains(_visibleColumn) && !dt.Columns.Contains(_visibleColumn))
                    {
                        dt.Columns.Add(_visibleColumn, BidDataHolder.DT.Columns[_visibleColumn].DataType);
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Binds t to the grid after first clearing the old source. Tooltips are set once the new
        /// columns exist. Subscribers to DataSourceChanged run before ColorCells, so they see the
        /// grid before it is colored.
        /// </summary>
        public virtual void ShowTmpTable(DataTable t)
        {
            dataGridView.DataSource = null;
            GC.Collect();
            dataGridView.DataSource = t;

            if (this.ParameterData != null)
            {
                this.ParameterData.SetToolTips(ref this.dataGridView);
            }

            //Invoke DataGridViewDataFinished event.
            if (this.DataSourceChanged != null)
            {
                this.DataSourceChanged(this.dataGridView, new EventArgs());
            }

            ColorCells();
        }

        #endregion
        #region CLICK METHODS AND EVENTS

        /// <summary>
        /// An assigned SelectCategoriesClick replaces this behaviour completely. Otherwise the user
        /// picks categories and their elements are extracted. Nothing changes if the prompt is
        /// cancelled, no category is chosen, or no elements are found. In modeless mode, the parent
        /// form is made visible again through the task executor.
        /// </summary>
        public virtual void buttonSelectCategories_Click(object sender, EventArgs e)
        {
            if (this.SelectCategoriesClick != null)
            {
                this.SelectCategoriesClick(sender, e);
                return;
            }

            #region Task Related Changes
            var categorySelector = new GalleTor.Revit.Extentions.BID.ModifyElementsCategories(BidDataHolder.DocumentHolder.CurrentProjectDocument);
            categorySelector.PreselectedCategories = BidDataHolder.Categories;
            categorySelector.CategoryIds = BidDataHolder.PredefinedCategories;
            categorySelector.MultiSelect = BidDataHolder.CategoryMultiSelect;

            if (categorySelector.PromptSelectCategoryWithCategoryGroupingTabs(null))
            {
                if (categorySelector.SelectedCategories != null && categorySelector.SelectedCategories.Count > 0)
                {
                    var allElementInfosCs = BidDataHolder.ExtractElemenentByCategories(categorySelector.SelectedCategories, null);
                    if (allElementInfosCs != null && allElementInfosCs.Count > 0)
                    {
                        RefreshBidControllWithData(categorySelector.SelectedCategories, allElementInfosCs);
                        if (this.IsModeless)
                            GalleTor.Revit.Extentions.TaskExecuteExtensions.TaskExecutor.ExecuteTaskModalOrModless(() =>
                            {
                                this.FindForm().Visible = true;
                            }, ModelessDomainName);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Replaces the holder's data with the new categories and elements, then rebuilds the
        /// control. The order is: clear collections, store the new data, initialize controllers,
        /// build the table, set the title, update the tree, apply the sort filter and hide
        /// commands. A null or empty element list leaves everything untouched.
        /// </summary>
        public virtual void RefreshBidControllWithData(List<Category> categories, List<ElementInfoCS> allDocsElementInfosCs)
        {
            if (allDocsElementInfosCs != null && allDocsElementInfosCs.Count > 0)
            {
                //Clear out data object for revit bid
                this.BidDataHolder.ClearOutCategoriesAndElementCollections();
                this.BidDataHolder.ClearOutParametersCollections();

                //Categories and data collections.
                this.BidDataHolder.Categories = categories;
                this.BidDataHolder.AllElements = allDocsElementInfosCs;

                //Controllers data initialization.
                this.InitializeContentControllers(initCheckForScheduleColumns: !(this.BidDataHolder.ScheduleColorController == null),
                    initFormulaRecalculateCheckBox: !(FormMultiConfigurationController == null || FormMultiConfigurationController._formulasController == null));

                //Build datatable.
                this.BidDataHolder.BuildTable();

                //Setup tree and tree nodes.
                this.SetFormNameByCategories();
                this.UpdateTree();

                //Setup multiconfiguration controller.
                if (FormMultiConfigurationController != null)
                {
                    FormMultiConfigurationController.SetSortFilter();
                }

                //Hide unnecesary commands.
                //If bidData User conrol could not have commandController means that we are perfoming operations.
                //on different screen and can not use commands we just simply hide them.
                if (CommandsController != null)
                {
                    CommandsController.HideCommands();
                }
            }
        }

        /// <summary>
        /// Keeps the form title in the form "base - category" when exactly one category is
        /// selected. For example, "Bid Data - Walls" with two categories becomes "Bid Data", and
        /// "Bid Data" with only Doors becomes "Bid Data - Doors". The cut is made at the first " -
        /// ", so any text after it is dropped. Exceptions, such as a missing parent form, are
        /// ignored.
        /// </summary>
        public void SetFormNameByCategories()
        {
            try
            {
                int indx = this.FindForm().Text.IndexOf(" - ");
                if (indx != -1)
                {
                    if (BidDataHolder.Categories.Count == 1)
                        this.FindForm().Text = this.FindForm().Text.Substring(0, indx) + " - " + BidDataHolder.Categories[0].Name;
                    else
                        this.FindForm().Text = this.FindForm().Text.Substring(0, indx);
                }
                else if (BidDataHolder.Categories.Count == 1)
                    this.FindForm().Text += " - " + BidDataHolder.Categories[0].Name;
            }
            catch { }
        }

        /// <summary>
        /// An assigned SelectParametersClick replaces this handler. The dialog receives all, common
        /// and currently selected parameters. Nothing changes unless the dialog returns OK.
        /// </summary>
        private void buttonSelectParameters_Click(object sender, EventArgs e)
        {
            if (SelectParametersClick != null)
            {
                SelectParametersClick(sender, e);
                return;
            }

            var elementFom = new GalleTor.Revit.Extentions.BIDGUI.Forms.SelectElementsForm(BidDataHolder.AllParameters, BidDataHolder.CommonParameters, BidDataHolder.SelectedParameters);
            elementFom.Text = Localization.GetString("buttonSelectParameters");

            // Key presses in the available-parameters grid are routed through DgvUtils, keyed on
            // the Description column.
            var dgvUtils = new DgvUtils();
            dgvUtils.KeyFieldName = @"Description";
            elementFom.dgAvailable.KeyPress += new KeyPressEventHandler(dgvUtils.DataGridView_SetCurrentCell);

            elementFom.ShowDialog();
            if (elementFom.DialogResult == DialogResult.OK)
            {
                // The new selection is persisted first and then stored in the holder. If
                // AfterSelectParameters is assigned, it takes over and the tree is not rebuilt
                // here.
                FormContentController.SaveSelectedParameters(elementFom.SelectedParameters);
                this.BidDataHolder.SelectedParameters = elementFom.SelectedParameters;

                if (this.AfterSelectParameters != null)
                {
                    this.AfterSelectParameters(null, null);
                    return;
                }

                // Visible elements are stored before the UI state is collected. Missing values are
                // then filled for the new parameters, the tree is rebuilt, and the stored
                // visibility and UI state are restored in that order.
                FilterAndSortControl.TemporaryStoreVisibleElements();

                FilterAndSortControl.CollectUiData();

                this.BidDataHolder.AddMissingValues();
                UpdateTree();

                FilterAndSortControl.TemporaryRestoreSeenElements();

                FilterAndSortControl.SetUiData();
            }
        }

        /// <summary>
        /// Reloads the persisted parameter selection and rebuilds the tree. It does nothing without
        /// a FormContentController, and any exception is ignored.
        /// </summary>
        public void RefreshBIDDataByReloadingSelectedParametersAndGrouping()
        {
            try
            {
                if (FormContentController != null)
                {
                    this.BidDataHolder.SelectedParameters = FormContentController.LoadSelectedParameters();
                    UpdateTree();
                }
            }
            catch { }
        }

        /// <summary>
        /// Clears the element row filter by assigning an empty list, then rebuilds the tree so that
        /// all rows are shown again.
        /// </summary>
        public void ResetInternalRowFilter()
        {
            try
            {
                if (FilterAndSortControl != null)
                {
                    FilterAndSortControl.RowFilterForElements = new List<GalleTor.ElementExtentions.StorageClasses.KeyValue>();
                    UpdateTree();
                }
            }
            catch { }
        }

        /// <summary>
        /// An assigned DrawTableClick replaces this handler. Otherwise drawing runs through the
        /// task executor under ModelessDomainName.
        /// </summary>
        private void buttonDrawTable_Click(object sender, EventArgs e)
        {
            if (DrawTableClick != null)
            {
                DrawTableClick(sender, e);
                return;
            }

            GalleTor.Revit.Extentions.TaskExecuteExtensions.TaskExecutor.ExecuteTaskModalOrModless(() => { buttonDrawTableTask_Click(); }, ModelessDomainName);
        }

        /// <summary>
        /// When the parent form is not modal, the format form is told to start its own transaction
        /// and draw on the current active view. Turning off AllowUserToAddRows removes the grid's
        /// empty new-row line before the grid is handed over.
        /// </summary>
        private void buttonDrawTableTask_Click()
        {
            bool drawOnCurrentActiveView = false;
            var appCastWindow = this.FindForm();

            if (appCastWindow != null && !appCastWindow.Modal)
                drawOnCurrentActiveView = true;

            Action<Action> execute_delegate = null;

            dataGridView.AllowUserToAddRows = false;
            TableDataFormatForm df = new TableDataFormatForm(dataGridView, BidDataHolder.DocumentHolder.UiApp, execute_delegate);
            df.initTransaction4Modless = drawOnCurrentActiveView;
            df.ShowDialog();
        }

        /// <summary>
        /// An assigned Export2ExcelClick replaces this handler. The export runs only when the grid
        /// has a data source.
        /// </summary>
        public virtual void buttonExport2Excel_Click(object sender, EventArgs e)
        {
            if (this.Export2ExcelClick != null)
            {
                this.Export2ExcelClick(sender, e);
                return;
            }

            if (dataGridView != null && dataGridView.DataSource != null)
            {
                Excel.ExportToExcel(dataGridView);
            }
        }

        /// <summary>
        /// An assigned ConfigureGroupingClick replaces this handler. BeforeConfigure is raised even
        /// if the user then cancels the grouping selection, and the button's text is passed as the
        /// selection caption.
        /// </summary>
        public virtual void buttonConfigureGrouping_Click(object sender, EventArgs e)
        {
            if (this.ConfigureGroupingClick != null)
            {
                this.ConfigureGroupingClick(sender, e);
                return;
            }

            if (BeforeConfigure != null)
            {
                BeforeConfigure(sender, e);
            }

            if (FormContentController.InvokeGroupingSelection((sender as Button).Text, null))
            {
                // UI state is collected before visible elements are stored; the select-parameters
                // path uses the opposite order. AfterConfigure runs after visibility is restored
                // and before the UI state is reapplied.
                FilterAndSortControl.CollectUiData();
                FilterAndSortControl.TemporaryStoreVisibleElements();

                UpdateTree();

                FilterAndSortControl.TemporaryRestoreSeenElements();

                if (AfterConfigure != null)
                {
                    AfterConfigure(sender, e);
                }

                FilterAndSortControl.SetUiData();
            }
        }

        #endregion
        #region Button events

        /// <summary>
        /// The OK, Refresh and Cancel buttons only forward to their assigned events and do nothing
        /// when those events are unassigned.
        /// </summary>
        public void buttonOK_Click(object sender, EventArgs e)
        {
            if (OKClick != null)
                OKClick(sender, e);
        }

        public void buttonRefreshClick(object sender, EventArgs e)
        {
            if (RefreshClick != null)
                RefreshClick(sender, e);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (CancelClick != null)
                CancelClick(sender, e);
        }

        private void dataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            dgvRowsChanged(sender, e);
        }

        private void dataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            dgvRowsChanged(sender, e);
        }

        /// <summary>
        /// RowCountChanged is raised first, and then the count label is updated. Exactly one row
        /// shows the singular caption, and any other count, including zero, is formatted into the
        /// plural caption. Rows.Count includes the placeholder new row whenever AllowUserToAddRows
        /// is on.
        /// </summary>
        private void dgvRowsChanged(object sender, EventArgs e)
        {
            if (RowCountChanged != null)
            {
                RowCountChanged(sender, e);
            }

            if (dataGridView.Rows != null)
            {
                //Show number of selected items (add, remove)
                labelSelectedItems.Text = dataGridView.Rows.Count != 1
                                    ? string.Format(Localization.GetString(
                                    "globalCaptionSelectedItems"), dataGridView.Rows.Count)
                                    : Localization.GetString("globalCaptionSelected1Item");
            }
            else
            {
                labelSelectedItems.Text = string.Format(
                 Localization.GetString("globalCaptionSelectedItems"), 0);
            }
        }

        /// <summary>
        /// Returns true only when a parameter info is found or created for the name and is newly
        /// added to the selection. Only in that case is the selection persisted.
        /// </summary>
        public bool AddToSelectedAndAllParametersIfNotExist(string parameterName, List<Element> elements)
        {
            bool res = false;
            var parInfo = BidDataHolder.AddToAllParametersIfNeeded(parameterName, elements);
            if (parInfo != null && BidDataHolder.AddToSelectedParameters(parInfo))
            {
                FormContentController.SaveSelectedParameters(BidDataHolder.SelectedParameters);
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Same as the name-based overload, but with an existing parameter info. A null argument
        /// returns false, and the all-parameters list is updated whether or not the selection
        /// changes.
        /// </summary>
        public bool AddToSelectedAndAllParametersIfNotExist(ParameterInfo pI)
        {
            bool res = false;
            if (pI != null)
            {
                BidDataHolder.AddToAllParametersIfNeeded(pI);
                if (BidDataHolder.AddToSelectedParameters(pI))
                {
                    FormContentController.SaveSelectedParameters(BidDataHolder.SelectedParameters);
                    res = true;
                }
            }
            return res;
        }

        #endregion
    }
}
