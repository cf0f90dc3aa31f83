/*
 * Implements the context-menu actions of a WinForms control that shows Revit element data in a
 * tree beside a DataGridView: copying, column selection, deleting rows together with their linked
 * model elements, distinct-value and selection filters, sorting, and sort-mark numbering.
 * Model-changing actions are routed through TaskExecutor.ExecuteTaskModalOrModless with
 * ModelessDomainName. Their task methods open a transaction through DocumentHolder, which happens
 * only in modeless mode, and commit it on success. Each task method then calls
 * EndTransaction(true, false) in its finally block. Row deletion relies on _newOldRows mapping
 * each displayed row to its source row. All filtering and sorting is delegated to
 * FilterAndSortControl.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using Ac;
using Ac.Gui;

using GalleTor.Utilities;
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;
using GalleTor.MepUtils;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormMultiConfiguration;
using GalleTor.Revit.Extentions.BIDGUI.ElementViewController;
using GalleTor.Revit.Extentions.BIDGUI.CommandsController;
using GalleTor.Revit.Extentions.BIDGUI.Forms;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Utilities;

using GalleTor.ElementExtentions;


using GalleTor.Revit.Extentions.BIDGUI.Utils;

using GalleTor.Revit.Extentions.Common.Controls.SortGrids;
using GalleTor.Revit.Extentions.Common.Controls.SortMark;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;



namespace GalleTor.Revit.Extentions.BIDGUI.UserControls
{
    public partial class UcBidData : UserControl
    {
        /// <summary>
        /// Raised by menuItemSelectColumn_Click around the loop that selects a whole column, and
        /// only when at least one cell is selected.
        /// </summary>
        public event EventHandler BeforeSelectColumns;
        public event EventHandler AfterSelectColumns;
        public event System.Data.DataRowChangeEventHandler RowDeleted;
        /// <summary>
        /// Invoked inside the delete transaction before rows are collected; AfterDelete runs in the
        /// finally block, so it fires even when deletion failed.
        /// </summary>
        public EventHandler BeforeDelete;
        public EventHandler AfterDelete;
        /// <summary>
        /// use this event to clean up after AfterDelete, e.g. filtering
        /// </summary>
        public EventHandler AfterDeletedAllOfSelected;

        /// <summary>
        /// Rebuilt on each menuItemFilterBySelectedData_Click from the grid's selected cells, and
        /// used to build the row filter dictionary.
        /// </summary>
        List<DataGridViewCell> selected = new List<DataGridViewCell>();

        List<object> cellValues = null;

        /// <summary>
        /// Passed to TaskExecutor.ExecuteTaskModalOrModless by the delete and sort-mark handlers to
        /// choose the execution context.
        /// </summary>
        public string ModelessDomainName;
        
        public EventHandler BeforeConfigure;
        public EventHandler AfterConfigure;

        public bool ExecuteUpdater;
        protected bool AllowCellValueChanged;
        public bool ProceedTreeAfterSelect;
        public bool SetColumnsAutoWidth;

        /// <summary>
        /// This collection holds the row group that are binded to the leaf level nodes in the tree and is used to select respective rows in the grid when leafe level nodes are selected
        /// </summary>
        Dictionary<TreeNode, List<DataRow>> _treeRows = new Dictionary<TreeNode, List<DataRow>>();

        /// <summary>
        /// for linking a table by duplicating it
        /// </summary>
        public Dictionary<DataRow, DataRow> _newOldRows = new Dictionary<DataRow, DataRow>();
        
        List<string> _groupFields = new List<string>(); // stores the names of columns used for grouping that are not in dataTable

        public string LibraryLocation;
       
        public BidDataCommandsController CommandsController;
        
        /// <summary>
        /// this is a reference to the holder of the document and content of the Revit document
        /// </summary>
        DocumentContainer _docHolder;

        /// <summary>
        /// this is a reference to the holder for all data regarding initial File and bidDataSetting.xml
        /// </summary>
        BidDataHolder _bidDataHolder;
        /// <summary>
        /// allows changing categories in document after BidData form is open
        /// </summary>
        bool _allowMultiCategory;

        bool _workOnlyWithSelectedElements;

        /// <summary>
        /// Defines should the tree control has multi-select option
        /// </summary>
        public bool CategoryMultiSelect;

        /// <summary>
        /// Receives every filter and sort request from the menu handlers, and temporarily holds the
        /// current cell position while sorting.
        /// </summary>
        public InternalFilterAndSortControl FilterAndSortControl;
        public ElementInfoBidDataController FormContentController;
        public MultiConfigurationController FormMultiConfigurationController;
        public ElementViewControl _elementViewControl;
        public DynamicSectionBoxCreator _dynamicSectionBoxCreator;

        public ParameterDataManager ParameterData;

        public bool performColoring;

        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.TreeView treeView;
        public System.Windows.Forms.DataGridView dataGridView;
        public System.Windows.Forms.TableLayoutPanel tableLayoutPanelTree;
        public System.Windows.Forms.SplitContainer splitContainerTreeAndDataGridView;
        public System.Windows.Forms.TableLayoutPanel tableLayoutPanelGrouping;
        public System.Windows.Forms.TableLayoutPanel tableLayoutPanelButtons;
        public System.Windows.Forms.TableLayoutPanel tableLayoutPanelLeftSide;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelBottomStrip;
        private System.Windows.Forms.Label labelSelectedItems;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOKCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonSelectParameters;
        private System.Windows.Forms.Button buttonSelectCategories;
        private System.Windows.Forms.Button buttonExport2Excel;
        private System.Windows.Forms.Button buttonDrawTable;
        private System.Windows.Forms.Button buttonConfigureGrouping;
        public System.Windows.Forms.TableLayoutPanel tableLayoutPanelMainControl;
        public System.Windows.Forms.TableLayoutPanel tableLayoutPanelDynamic;

        #region transactions simplified
        /// <summary>
        /// DOES NOTHING IF FORM IS IN MODAL MODE
        /// </summary>
        /// <param name="transactionName"></param>
        public void StartTransaction(string transactionName)
        {
            // In modal mode no transaction is opened here and EndTransaction is equally a no-op,
            // so the two must be called as a pair.
            if (IsModeless)
            {
                DocumentHolder.StartTransaction(transactionName);
            }
        }
        /// <summary>
        /// DOES NOTHING IF FORM IS IN MODAL MODE
        /// </summary>
        public void EndTransaction(bool rollback = false, bool dispose = false)
        {
            if (IsModeless)
            {
                DocumentHolder.CommitTransaction(rollback, dispose);
            }
        }

        /// <summary>
        /// works regardles of the type of form
        /// </summary>
        public void StartSubTransaction()
        {
            // Unlike StartTransaction, this is not gated by IsModeless; a sub-transaction is
            // opened in both modal and modeless mode.
            DocumentHolder.StartSubTransaction();
        }
        /// <summary>
        /// works regardles of the type of form
        /// </summary>
        public void EndSubTransaction(bool rollback = false, bool dispose = false)
        {
            DocumentHolder.CommitSubTransaction(rollback, dispose);
        }
        
        #endregion
        
        public void menuItemCopyToClipboard_Click(object sender, EventArgs e)
        {

            // The clipboard is cleared first, so with no selected cells it ends up empty instead
            // of keeping its earlier content.
            Clipboard.Clear();
            if (dataGridView.SelectedCells.Count > 0)
            {
                Clipboard.SetDataObject(dataGridView.GetClipboardContent());
            }

        }

        public void menuItemSelectColumn_Click(object sender, EventArgs e)
        {
            if (dataGridView.SelectedCells != null && dataGridView.SelectedCells.Count > 0)
            {
                if (BeforeSelectColumns != null)
                    BeforeSelectColumns(sender, e);

                // Only the column of the first selected cell is used; that column is selected in
                // every grid row and added to the existing selection.
                int indsel = dataGridView.SelectedCells[0].OwningColumn.Index;
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    row.Cells[indsel].Selected = true;
                }

                if (AfterSelectColumns != null)
                    AfterSelectColumns(sender, e);
            }
        }

        public void menuItemDeleteRows_Click(object sender, EventArgs e)
        {
            // The real work runs in meuItemDeleteRows_ClickTask, wrapped so that TaskExecutor can
            // run it in the modal or modeless context named by ModelessDomainName.
            TaskExecutor.ExecuteTaskModalOrModless(() => meuItemDeleteRows_ClickTask(sender, e), ModelessDomainName);
        }
        
        /// <summary>
        /// do not use this as an event listener - use the above method instead
        /// </summary>
        private void meuItemDeleteRows_ClickTask(object sender, EventArgs e)
        {
            // Only whole-row selections count; if only cells are selected, nothing is deleted and
            // the method just hides progress at the end.
            if (dataGridView.SelectedRows.Count > 0)
            {
                ElementSet elementSetForDelete = null;

                try
                {
                    // The transaction takes its name from sender.ToString(), which is normally the
                    // text of the clicked menu item.
                    StartTransaction(sender.ToString());

                    if (BeforeDelete != null)
                        this.BeforeDelete(sender, e);

                    // DataRows are gathered before any deletion, so the loop below works on a
                    // fixed list while deleted rows drop out of the bound grid.
                    List<DataRow> dataRows = new List<DataRow>(dataGridView.SelectedRows.Count);
                    elementSetForDelete = new ElementSet();
                    foreach (DataGridViewRow row in dataGridView.SelectedRows)
                    {
                        dataRows.Add(((DataRowView)row.DataBoundItem).Row);

                        // Only grids with the hidden "ZALTEZAElementHid" column have linked model
                        // elements; for other grids, deleting only removes rows.
                        if (row.DataGridView.Columns.Contains("ZALTEZAElementHid"))
                        {
                            this.ExtractElementForDelete(elementSetForDelete, row);
                        }
                    }
                    DataTable dataTable = (DataTable)dataGridView.DataSource;

                    Ac.Gui.Forms.Progress.Show(Ac.Mui.Localization.GetString("messageBoxCaptionDeletingElements"), true);
                    Ac.Gui.Forms.Progress.ProgressMargue();

                    // For example, with 3 selected rows the progress comment shows 1, 2 and 3
                    // against a total of 3.
                    int countR = dataRows.Count;
                    int count = dataRows.Count; // number of rows to be deleted - same as number of selected rows
                    for (int i = 0; i < dataRows.Count; i++)
                    {
                        Ac.Gui.Forms.Progress.SetComment(string.Format(Ac.Mui.Localization.GetString("messageDeletingElement"), (i + 1).ToString(), count));
                        // The dictionary indexer throws when a row has no source entry; the catch
                        // below then shows the message and the finally block rolls back. Each
                        // mapping is removed, and both the source row and the displayed copy are
                        // deleted.
                        DataRow dataRowInSource = this._newOldRows[dataRows[i]];

                        this._newOldRows.Remove(dataRows[i]);

                        dataRowInSource.Delete();
                        dataRows[i].Delete();
                    }

                    // Model elements are deleted only after the grid rows. The holder's optional
                    // FilterElementsForDelete delegate can narrow the set beforehand.
                    if (elementSetForDelete != null && elementSetForDelete.Size > 0)
                    {
                        if (this.BidDataHolder.FilterElementsForDelete != null)
                        {
                            elementSetForDelete = this.BidDataHolder.FilterElementsForDelete.Invoke(elementSetForDelete);
                        }
                        DeleteElements(elementSetForDelete);
                    }

                    if (this.AfterDeletedAllOfSelected != null)
                        this.AfterDeletedAllOfSelected(sender, e);

                    ProgressUtilities.Hide();

                    // The tree is rebuilt from the remaining rows before the transaction is
                    // committed.
                    UpdateTree();

                    EndTransaction(false);
                }
                catch (Exception ex)
                {
                    DebugUtils.WriteLine("meuItemDeleteRows_ClickTask(object sender, EventArgs e)", ex);
                    ProgressUtilities.Hide();
                    MessageBox.Show(ex.Message, Ac.Mui.Localization.GetString("messageBoxCaptionDeletingElements"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // Runs on every path, including after the commit above. When an exception was
                    // caught and reported above, this call is what ends the open transaction
                    // with rollback.
                    EndTransaction(true, false);

                    if (this.AfterDelete != null)
                        this.AfterDelete(sender, e);
                }
            }

            // Progress is hidden on every path, including when no rows were selected.
            ProgressUtilities.Hide();
        }

        /// <summary>
        /// The "ZALTEZAElementHid" cell may hold either a raw Element or an ElementInfoCS; anything
        /// else is ignored. Failures from Insert are swallowed, so one bad element does not stop
        /// collection of the rest.
        /// </summary>
        protected void ExtractElementForDelete(ElementSet elementSetForDelete, DataGridViewRow row)
        {
            if (row.Cells["ZALTEZAElementHid"].Value is Element)
            {
                Element element = row.Cells["ZALTEZAElementHid"].Value as Element;

                try
                {
                    elementSetForDelete.Insert(element);
                }
                catch
                {

                }
            }
            if (row.Cells["ZALTEZAElementHid"].Value is ElementInfoCS)
            {
                ElementInfoCS elementInfo = row.Cells["ZALTEZAElementHid"].Value as ElementInfoCS;
                if (elementInfo != null && elementInfo.Element != null)
                {
                    try
                    {
                        elementSetForDelete.Insert(elementInfo.Element);
                    }
                    catch
                    {

                    }
                }
            }

        }

        /// <summary>
        /// Exceptions from the deletion are caught here and not passed on, so the caller continues
        /// to its commit with the grid rows already removed.
        /// </summary>
        protected void DeleteElements(ElementSet elementSetForDelete)
        {
            try
            {
                if (elementSetForDelete != null && elementSetForDelete.Size > 0)
                {
                    DocumentUtils.DeleteElement(DocumentHolder.CurrentProjectDocument, elementSetForDelete);
                }
            }
            catch
            {

            }
        }


        public void menuItemDistinctValues_Click(object sender, EventArgs e)
        {
            // Finds the distinct columns of the selected cells. A checkbox column is kept even
            // when its cell value is null; other columns need a non-null value.
            IEnumerable<DataGridViewColumn> distinctColumns = dataGridView.SelectedCells.Cast<DataGridViewCell>().Where(c => c.OwningColumn is DataGridViewCheckBoxColumn ? true : c.Value != null).Select(c => c.OwningColumn).Distinct();

            DataTable dataTable = new DataTable();
            Dictionary<string, string> headers = new Dictionary<string, string>();
            // Columns are added in grid order, not selection order, and a name already present,
            // compared case-insensitively, is skipped.
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                if (distinctColumns.Contains(column) && !dataTable.Columns.Contains(column.Name, true))
                {
                    dataTable.Columns.Add(column.Name, column.ValueType);
                    headers.Add(column.Name, column.HeaderText);
                }
            }

            foreach (DataGridViewColumn column in distinctColumns)
            {
                // For each column, empty formatted values are dropped and the rest are ordered and
                // deduplicated. Checkbox cells contribute their raw Value, all others their
                // FormattedValue.
                IEnumerable<object> values = dataGridView.Rows.Cast<DataGridViewRow>().
                                                Where(r => r.Cells[column.Name].FormattedValue != null && !string.IsNullOrEmpty(r.Cells[column.Name].FormattedValue.ToString())).
                                                OrderBy(c => c.Cells[column.Name].FormattedValue).
                                                Select(r => r.Cells[column.Name] is DataGridViewCheckBoxCell ? r.Cells[column.Name].Value : r.Cells[column.Name].FormattedValue).
                                                Distinct();
                // Each column fills the table from row 0 on its own, so a table row does not
                // correspond to a grid row. With 5 distinct values in one column and 2 in another,
                // the table has 5 rows and the second column is null in rows 3 to 5.
                int currentRowInd = 0;
                foreach (object value in values)
                {
                    DataRow currRow;
                    if (currentRowInd < dataTable.Rows.Count)
                    {
                        currRow = dataTable.Rows[currentRowInd];
                    }
                    else
                    {
                        currRow = dataTable.NewRow();
                        dataTable.Rows.Add(currRow);
                    }

                    currRow[column.Name] = value;
                    currentRowInd++;
                }
            }


            DistinctValuesForm dvf = new DistinctValuesForm(dataTable, headers);

            // Each column gets 120 pixels, and the total is applied only when it lies between 300
            // and the control's width. For example, 3 columns give 360 and are applied, while 2
            // columns give 240 and the form keeps its default width.
            double columnsWidths = dataTable.Columns.Count * 120;

            if (columnsWidths < this.Width && columnsWidths > 300)
            {
                dvf.Width = (int)columnsWidths;
            }

            dvf.ShowDialog();

            if (dvf.DialogResult == DialogResult.OK)
            {
                List<DataGridViewCell> selectedCells = new List<DataGridViewCell>();

                // Each cell picked in the dialog is mapped back to the first grid row with an
                // equal Value in the column of the same name; the break stops at that first match.
                foreach (DataGridViewCell cell in dvf.SelectedCells)
                {
                    foreach (DataGridViewRow dataGridRow in dataGridView.Rows)
                    {
                        if (cell.Value.Equals(dataGridRow.Cells[cell.OwningColumn.Name].Value))
                        {
                            selectedCells.Add(dataGridRow.Cells[cell.OwningColumn.Name]);
                            break;
                        }
                    }
                }

              
                // The filter dictionary is stored first, then FilterByCells is called with the
                // cell list itself.
                FilterAndSortControl.RowFilterGrid = FilterAndSortControl.GetDictionary(selectedCells);
                FilterAndSortControl.FilterByCells(selectedCells);
            }
            
        }

        public void menuItemFilterSelectedEleemnts_Click(object sender, EventArgs e)
        {
            try
            {
                // Works only when categories are set. Selected elements are read from the active
                // UI document, limited to those category ids, converted to ElementInfoCS, and
                // shown through FilterAndSortControl.
                if (this.BidDataHolder.CategoriesAreSet())
                {
                    List<int> categories = this.BidDataHolder.CategoriesId;
                    if (categories != null && categories.Count > 0)
                    {
                        List<Element> sel = SelectionUtils.GetElementsFromSelection(this.BidDataHolder.DocumentHolder.ActiveUiDocument, categories);
                        if (sel != null && sel.Count > 0)
                        {
                            List<ElementInfoCS> selElements = this.BidDataHolder.ConvertElementsToElementInfo(sel);
                            if (selElements != null && selElements.Count > 0)
                            {
                                FilterAndSortControl.ShowSelectedElements(selElements);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        public void menuItemFilterBySelectedData_Click(object sender, EventArgs e)
        {
            // A new list replaces the field each time, so filters built from earlier selections
            // are not combined with this one.
            this.selected = new List<DataGridViewCell>();
            foreach (DataGridViewCell cell in dataGridView.SelectedCells)
            {

                selected.Add(cell);
            }
            FilterAndSortControl.RowFilterGrid = FilterAndSortControl.GetDictionary(selected);
            FilterAndSortControl.FilterByCells(FilterAndSortControl.RowFilterGrid);

        }

        public void menuItemSort_Click(object sender, EventArgs e)
        {
            // The controller builds filter objects from the grid's current columns; the dialog
            // edits _elementFilter, and the chosen fields are read back from it afterwards.
            BidDataSortControler _bidDataSortControler = new BidDataSortControler(this.dataGridView);

            BidDataFormInfoPersistance.ElementFilter _elementFilter;
            ElementFilterSelected _elementFilterSelected;
            _bidDataSortControler.GetFilter(out _elementFilter, out _elementFilterSelected);

            try
            {
                // Remembers the current cell. With no selected cell, index 0 throws, and -1 is
                // stored as the marker for no position.
                FilterAndSortControl.ColumnIndex = this.dataGridView.SelectedCells[0].ColumnIndex;
                FilterAndSortControl.RowIndex = this.dataGridView.SelectedCells[0].RowIndex;
            }
            catch
            {
                FilterAndSortControl.ColumnIndex = -1;
                FilterAndSortControl.RowIndex = -1;
            }
            FormSortDgv f = new FormSortDgv(_elementFilter, _elementFilterSelected, Ac.Mui.Localization.GetString("message052"));
            f.ShowDialog();

            if (f.DialogResult == DialogResult.OK)
            {
                try
                {
                    List<string> result = _elementFilter.DeserializeSelected().Fields;
                

                    FilterAndSortControl.SortDataGridView(result);
                    // The cell at the same row and column indices is made current again after
                    // sorting, which may now be a different data row; an out-of-range index is
                    // ignored.
                    if (FilterAndSortControl.ColumnIndex >= 0 && FilterAndSortControl.RowIndex >= 0)
                    {
                        try
                        {
                            dataGridView.CurrentCell = dataGridView.Rows[FilterAndSortControl.RowIndex].Cells[FilterAndSortControl.ColumnIndex];
                        }
                        catch
                        {

                        }
                    }
                }
                catch(Exception ex)
                {
                    DebugUtils.WriteLine("miSort_Click(object sender, EventArgs e)", ex);
                }
            }

            // The stored position is reset on every path so that a later sort does not reuse it.
            FilterAndSortControl.ColumnIndex = -1;
            FilterAndSortControl.RowIndex = -1;
            
        }

        public void menuItemSortMark_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemSortMark_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemSortMark_ClickTask(object sender, EventArgs e)
        {
            try
            {
                string parName = null;
                List<Element> elements = BidDataUtils.GetSelectedElements(dataGridView);
                // With zero or one selected element the action applies to every element in the
                // grid rows; passing string.Empty to GetGridViewRowsElements requests all rows.
                if (elements == null || (elements != null && (elements.Count == 0 || elements.Count == 1)))
                {
                    elements = BidDataUtils.GetGridViewRowsElements(dataGridView, string.Empty);
                }

                if (elements != null && elements.Count > 0)
                {
                    this.StartTransaction(Ac.Mui.Localization.GetString("FormSortMark_TabPageSortMark"));

                    List<Category> categories = this.ExtractAvailableCategoriesFromElements(elements);
                    // When all elements belong to the grids category, every grid element from the
                    // holder is sorted, not only the ones selected. The transaction is committed
                    // before the displayed columns are updated.
                    if (categories.Count == 1 && categories[0].Id.IntegerValue == (int)BuiltInCategory.OST_Grids) // in case category is OST_GRIDS
                    {
                        elements = this.BidDataHolder.GetAllElementsAsElementsForCategory((int)BuiltInCategory.OST_Grids);
                        if (elements != null && elements.Count > 0)
                        {
                            SortGrids.Sort(this.DocumentHolder.CurrentProjectDocument, true, null, elements);
                            this.EndTransaction(false);

                            // The column name defaults to "Name" and is replaced by the label of
                            // the DATUM_TEXT parameter when that label can be read.
                            parName = "Name";
                            string elementIDName = null;
                            try
                            {
                                elementIDName = LabelUtils.GetLabelFor(BuiltInParameter.DATUM_TEXT);
                                if (!string.IsNullOrWhiteSpace(elementIDName))
                                    parName = elementIDName;
                            }
                            catch
                            {

                            }
                            // Both calls run before the refresh. Its flag is true when either the
                            // name parameter or the Type parameter had to be added to the selected
                            // and all-parameter lists.
                            bool st = this.AddToSelectedAndAllParametersIfNotExist(parName, elements);
                            bool et = this.AddToSelectedAndAllParametersIfNotExist(ParameterInfo.GetTypeParameterInfo());

                            this.RefreshDataLIGHT(elements, new List<string> { parName, "Type" }, st | et);
                        }
                    }
                    else
                    {
                        Autodesk.Revit.DB.Parameter mark = null;
                        // ParameterSelectionUtils fills parName and mark by reference, and sorting
                        // continues only when it returns true. SortMark.Sort uses the category of
                        // the first element and returns the affected elements in resultElems.
                        if (ParameterSelectionUtils.GetParameterForSortMark(this.dataGridView, DocumentHolder.CurrentProjectDocument, ref parName, ref mark, elements))
                        {
                            List<Element> resultElems = null;
                            if (SortMark.Sort(this.DocumentHolder.UiApp, elements[0].Category, parName, ref elements, out resultElems, LibraryLocation, false, true))
                            {
                                bool st = this.AddToSelectedAndAllParametersIfNotExist(parName, resultElems);
                                // The commit happens only when Sort succeeds. On all other paths
                                // the finally call below ends the open transaction with rollback.
                                this.EndTransaction(false);
                                this.RefreshDataLIGHT(resultElems, new List<string> { parName }, st);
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
                this.EndTransaction(true, false);
            }

            // Hides progress shown by the sorting routines, including after a failure.
            Ac.Gui.Forms.Progress.Hide();
        }

        public void menuItemRemoveFilter_Click(object sender, EventArgs e)
        {
            // Sets the reset flag on the filter control, then replays the tree's AfterSelect
            // handler for the currently selected node, so that node's rows are applied again
            // without the row filter.
            TreeViewEventArgs f = new TreeViewEventArgs(treeView.SelectedNode);
            this.FilterAndSortControl._resetRowFilterGrid = true;
            treeView_AfterSelect(sender, f);
        }
    }
}
