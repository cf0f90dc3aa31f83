/*
 * Implements the grid and tree commands of BidBrowserModify2: context-menu actions on selected
 * cells, sorting, restoring a tree path and creating assemblies. A menu sort or a SortDataEvent
 * handler copies rows into a temporary table from GetTmpTable, and _newOldRows maps each displayed
 * row to its source row so that CellValueChanged can write edits back to the source row.
 * ColumnIndex and RowIndex carry the selected cell across a sort and are reset to -1 after use.
 * The sorted flag links the grid's Sorted event to the header click that follows it. SetData walks
 * RowFilter down the tree once per DataSettingsStarted cycle, and a tree click re-arms it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.Interfaces;
using GalleTor.Revit.Extentions.Common.EventHandlers;
using GalleTor.DebugUtilities;
using System.Drawing;
using Ac;
using GalleTor.ElementExtentions;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Utilities;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.Forms;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    public partial class BidBrowserModify2 : UserControl
    {
        private void miDistinctValues_Click(object sender, EventArgs e)
        {            
            // Several selected cells in one column yield that column once, so each column appears
            // once in the distinct-values table.
            var selCells = (from selectedCell in dataGridView.SelectedCells.Cast<DataGridViewCell>()
                           where selectedCell.OwningColumn != null
                           select selectedCell.OwningColumn).Distinct();

            DataTable dataTable = new DataTable();

            Dictionary<string, string> colHeaders = new Dictionary<string, string>();

            foreach (DataGridViewColumn col in dataGridView.Columns)
            {
                if (selCells.Contains(col))
                {
                    // Skips a column that the table already holds under the same name, which also
                    // keeps colHeaders.Add from failing on a duplicate key.
                    if (!dataTable.Columns.Contains(col.Name, true))
                    {
                        dataTable.Columns.Add(col.Name, col.ValueType);                       
                        colHeaders.Add(col.Name, col.HeaderText);                        
                    }
                }
            }

            foreach (var column in selCells)
            {
                // Null cells are dropped, and the values are sorted before duplicates are removed,
                // so each column lists its distinct values in ascending order.
                var rowCollection = (from DataGridViewRow row in dataGridView.Rows
                                     where row.Cells[column.Name].Value != null
                                     orderby row.Cells[column.Name].Value
                                     select row.Cells[column.Name].Value).Distinct();

                // Columns share rows by position: row i holds the i-th distinct value of every
                // column. A column with fewer values leaves its cells in later rows null, and a
                // longer column appends new rows.
                int index = 0;
                foreach (object value in rowCollection)
                {
                    DataRow row = null;
                    if (index < dataTable.Rows.Count)
                    {
                        row = dataTable.Rows[index];
                    }
                    else
                    {
                        row = dataTable.NewRow();
                        dataTable.Rows.Add(row);
                    }
                    row[column.Name] = value;
                    index++;
                }


            }           
            DistinctValuesForm distinctValuesForm = new DistinctValuesForm(dataTable, colHeaders);

            // About 120 pixels per column, applied only when that exceeds 300 and is narrower than
            // this control. For example, 3 columns give 360 and 2 columns give 240, which keeps
            // the form's default width.
            double width = dataTable.Columns.Count*120;
            if (width < this.Width && width>300)
            {
                distinctValuesForm.Width = (int)width;
            }

            distinctValuesForm.ShowDialog();
            if (distinctValuesForm.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                List<DataGridViewCell> selectedCells = new List<DataGridViewCell>();

                // Each value picked in the form is mapped back to the first grid row whose cell in
                // the same column Equals it. Only that one cell is collected, because the loop
                // breaks there.
                foreach (DataGridViewCell cellFromForm in distinctValuesForm.SelectedCells)
                {
                    foreach (DataGridViewRow row in dataGridView.Rows)
                    {
                        if (cellFromForm.Value.Equals(row.Cells[cellFromForm.OwningColumn.Name].Value))
                        {
                            selectedCells.Add(row.Cells[cellFromForm.OwningColumn.Name]);
                            break;
                        }
                    }
                }

                // RowFilterGrid is set from the mapped grid cells before FilterByCells runs on the
                // same list.
                RowFilterGrid = GetDictionary(selectedCells);

                FilterByCells(selectedCells);
            }

            // Raised whether or not the dialog was confirmed, so listeners always receive the
            // current grid row count.
            if (RowCountChanged != null)
            {
                RowCountChanged(dataGridView.Rows.Count, null);
            }
        }

        private void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A negative RowIndex means a header cell, which has no bound row.
            if (e.RowIndex >= 0)
            {
                // The bound row is the key in _newOldRows and the value is its source row, so an
                // edit in the displayed temporary table is copied column by column into the source
                // row.
                DataRow rowOld = ((DataRowView)dataGridView.Rows[e.RowIndex].DataBoundItem).Row;

                if (_newOldRows.ContainsKey(rowOld))
                {
                    DataRow rowSorted = _newOldRows[rowOld];

                    foreach (DataColumn column in rowOld.Table.Columns)
                    {
                        // A column the target cannot take, for example one it lacks or a value it
                        // rejects, is skipped silently, so the other columns are still copied.
                        try
                        {
                            rowSorted[column.ColumnName] = rowOld[column.ColumnName];
                        }
                        catch
                        {

                        }
                    }
                }
            }
        }

        private void cmGrid_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            List<DataGridViewColumn> cols = GetSelectedColumns();
            menuItemChangeValue.Enabled = false;
            menuItemSelectColumn.Enabled = false;
            
            // Selecting a column and changing a value are offered only when the selection spans
            // exactly one column. Changing a value also needs that column to be writable.
            if (cols.Count == 1)
            {
                menuItemSelectColumn.Enabled = true;
                if (!cols[0].ReadOnly)
                {
                    menuItemChangeValue.Enabled = true;
                }
            }
            // Whether delete is enabled is left to ElementInfoControler, and only while the menu
            // item exists and is visible.
            if ((menuItemDeleteRows != null) && (menuItemDeleteRows.Visible))
            {
                ElementInfoControler.EnableElementDeleteMenu(ref menuItemDeleteRows, dataGridView, _uiApp);
            }

            // A single read-only cell anywhere in the selection disables Change Value, even when
            // its column is writable.
            foreach (DataGridViewCell cell in dataGridView.SelectedCells)
            {
                if (cell.ReadOnly)
                {
                    menuItemChangeValue.Enabled = false;
                    break;
                }
            }
        }

        public virtual void miChangeValue_Click(object sender, EventArgs e)
        {
            // A custom handler replaces the built-in dialog entirely.
            if (changeValueCustom != null)
            {
                changeValueCustom(dataGridView);

                return;
            }
            if (dataGridView.SelectedCells.Count > 0)
            {
                // The first selected cell is passed to the prompt form, and the value it returns
                // is written to every writable selected cell.
                FormGetValue frm = new FormGetValue(Ac.Mui.Localization.GetString("menuItemChangeValue"), dataGridView.SelectedCells[0]);
                frm.ShowDialog();
                if (frm.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    string sortPrevious = "";
                    List<Tuple<DataRow, string>> changeValues = new List<Tuple<DataRow, string>>();
                    // The sort state is captured before the cells change and handed to
                    // IfColumnSortedAfterChange after them. The assignments must stay between
                    // these two calls.
                    IfColumnSortedBeforeChange(dataGridView, out sortPrevious, out changeValues);
                    
                    foreach (DataGridViewCell cell in dataGridView.SelectedCells)
                    {
                        if (!cell.ReadOnly)
                        {
                            cell.Value = frm.ReturnValue;
                        }
                    }
                    IfColumnSortedAfterChange(dataGridView, sortPrevious, changeValues);
                    buttonExport2Excel.Focus();
                }
            }
        }

        private void ChangeFamilyTypeEPP()
        {
        }

        private void DeleteElements(ElementSet elementSetForDelete)
        {
            try
            {
                // Deletion runs only with a non-empty set and a live UI application. Any exception
                // from the document call is swallowed.
                if ((elementSetForDelete != null) && (elementSetForDelete.Size > 0) && (_uiApp != null))
                {
                    ElementUtils.DocumentUtils.DeleteElement(_uiApp.ActiveUIDocument.Document, elementSetForDelete);
                }
            }
            catch
            {

            }
        }
        
        private void BidBrowser_Load(object sender, EventArgs e)
        {
            try
            {
                // When the grid is shorter than the tree, the difference becomes the bottom margin
                // of the grouping button. For example, a tree of 400 and a grid of 370 give a
                // margin of 30.
                if ((dataGridView.Height != treeView.Height) && (dataGridView.Height<treeView.Height))
                {
                    buttonConfigureGrouping.Margin = new Padding(buttonConfigureGrouping.Margin.Left, buttonConfigureGrouping.Margin.Top, buttonConfigureGrouping.Margin.Right, treeView.Height - dataGridView.Height);
                }
            }
            catch
            {

            }
        }

        private void dataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
        }

        public void SetDataTable(DataTable dataTable)
        {
            // Only stores the table. Nothing is rebound to the grid here.
            _dataTable = dataTable;
        }

        private void miSort_Click(object sender, EventArgs e)
        {


            var sortControler = new BidDataSortControler(dataGridView);

            BIDGUI.BidDataFormInfoPersistance.ElementFilter elementFilter = null;
            ElementFilterSelected elementFilterSelected = null;

            // Both filter objects come from the sort controller built on the current grid and are
            // passed to the sort form.
            sortControler.GetFilter(out elementFilter, out elementFilterSelected);


            // Remembers the selected cell so it can be reselected after sorting. With no
            // selection, indexing SelectedCells throws, and both indices become -1.
            try
            {
                this.ColumnIndex = dataGridView.SelectedCells[0].ColumnIndex;
                this.RowIndex = dataGridView.SelectedCells[0].RowIndex;
            }
            catch
            {
                ColumnIndex = -1;
                RowIndex = -1;
            }
            
            BIDGUI.Forms.FormSortDgv frm = new BIDGUI.Forms.FormSortDgv(elementFilter, elementFilterSelected, Ac.Mui.Localization.GetString("message052"));
            
            frm.ShowDialog();
            if (frm.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                try
                {

                    // The fields chosen in the form are read back from elementFilter after the
                    // dialog closes.
                    var elementFilterConfiguration = elementFilter.DeserializeSelected();
                    List<string> fieldsSelected = elementFilterConfiguration.Fields;
                    SortDataGridView(fieldsSelected);

                    if ((this.ColumnIndex >= 0) && (this.RowIndex >= 0))
                    {
                        try
                        {
                            dataGridView.CurrentCell = dataGridView.Rows[RowIndex].Cells[ColumnIndex];
                        }
                        catch
                        {

                        }
                    }


                }
                catch (Exception ex)
                {
                    DebugUtils.WriteLine("miSort_Click(object sender, EventArgs e)", ex);
                }

            }

            // Reset unconditionally so that a later sort or header click does not restore a stale
            // position.
            ColumnIndex = -1;
            RowIndex = -1;
        }

        public void SortDataGridView(List<string> fields)
        {
            try
            {
                DataTable dt = dataGridView.DataSource as DataTable;
                // The previous map is kept so that re-sorting an already temporary table still
                // points at the first source rows. If T1 maps to S and T2 is copied from T1, T2 is
                // mapped to S, not to T1.
                Dictionary<DataRow, DataRow> oldRows = new Dictionary<DataRow, DataRow>(_newOldRows);
                _newOldRows.Clear();
                // If the data source is not a DataTable, the map stays cleared and nothing is
                // shown.
                if (dt != null)
                {
                    // We use temporary table insted of filter the real data 
                    // because it is posible to back to the real data
                    DataTable tmpTable = GetTmpTable();

                    // Without a SortDataEvent handler, the rows are copied in the order of the source
                    // table's default view. Only columns that the temporary table also has are
                    // copied. Each new row maps to the source row of the row it copies.
                    if (SortDataEvent == null)
                    {
                        var dataView = dt.DefaultView;

                        // Setup the sort
                        dataView.Sort = DataSetUtilities.GetSortString4DataView(fields);
                        // Sort is recorded only on this path. With a handler, Sort keeps its
                        // earlier value.
                        this.Sort = fields;



                        foreach (DataRowView drv in dataView)
                        {
                            DataRow drNew = tmpTable.NewRow();
                            foreach (DataColumn col in dt.Columns)
                            {
                                if (tmpTable.Columns.Contains(col.ColumnName))
                                {
                                    drNew[col.ColumnName] = drv[col.ColumnName];
                                }
                            }
                            tmpTable.Rows.Add(drNew);
                            _newOldRows.Add(drNew, oldRows.ContainsKey(drv.Row) ? oldRows[drv.Row] : drv.Row);

                        }
                    }
                    else
                    {
                        // The handler receives the source table, the empty temporary table, the
                        // fields and the live map, and must fill both the table and the map.
                        BidBrowserSortDataEventArgs e = new BidBrowserSortDataEventArgs(dt, tmpTable, fields, _newOldRows);
                        SortDataEvent(this, e);
                    }
                    ShowTmpTable(tmpTable);
                }
            }
            catch (Exception e)
            {
                // After any failure, Sort is emptied so that it does not claim an order that was
                // not applied.
                Sort = new List<string>();
                DebugUtils.WriteLine(" SortDataGridView(List<String> fields) ", e);
            }
        }


        public void SetData()
        {
            // The flag is set before the tree checks, so a call that bails out still blocks later
            // calls until treeView_MouseClick clears it.
            if (DataSettingsStarted)
            {
                return;
            }
            DataSettingsStarted = true;
            if (treeView.Nodes == null)
            {
                return;
            }
            // Restoration needs exactly one root node.
            if (treeView.Nodes.Count != 1)
            {
                return;
            }

            bool allNodesFound = false;
            int index = 0;
            ExpandNodes(treeView.Nodes[0], ref index, ref allNodesFound);

            // If any level of RowFilter had no matching node, the filter is replaced with an empty
            // list and the root is selected.
            if (!allNodesFound)
            {
                try
                {
                    RowFilter = new List<KeyValue>();
                    treeView.SelectedNode = treeView.Nodes[0];
                    treeView.Focus();
                }
                catch
                {

                }

            }
        }

        private void ExpandNodes(TreeNode node, ref int index, ref bool allNodesFound)
        {
            // Once every RowFilter level is matched, the node reached is selected. With an empty
            // RowFilter, that node is the root and allNodesFound stays false.
            if (RowFilter.Count <= index)
            {
                treeView.SelectedNode = node;
                treeView.Focus();
                return;
            }
            bool exist = false;
            foreach (TreeNode tmpNode in node.Nodes)
            {
                // A node matches a level by its text, or by the localized empty caption when the
                // filter value is empty.
                if (tmpNode.Text == RowFilter[index].Value.ToString() || (tmpNode.Text == TranslationUtilities.GetMessageText("globalCaptionEmptyPlus") && String.IsNullOrEmpty(RowFilter[index].Value.ToString())))
                {
                    tmpNode.Expand();
                    index++;
                    allNodesFound = true;
                    exist = true;
                    ExpandNodes(tmpNode, ref index, ref allNodesFound);
                    break;
                }
            }
            // A match whose deeper levels all matched keeps allNodesFound true. No match, or a
            // failure deeper down, leaves it false. For RowFilter [A, B] with A present but no
            // child B under it, the call inside A sets false, and the root call keeps it false.
            if (exist && allNodesFound)
            {
                return;
            }
            allNodesFound = false;
        }

        /// <summary>
        /// The first available handler wins: the form's IBidBrowserForm, then its sort-filter
        /// controller, then the SetRowFilterEvent event. With none of these, RowFilter is just cleared.
        /// </summary>
        private void SetRowFilter(TreeNode node)
        {
            var form = this.FindForm();

            if (form is IBidBrowserForm)
            {
                ((IBidBrowserForm)form).SetRowFilter(node);
            }
            else if ((form is IBidBrowserSortFilter2) && (((IBidBrowserSortFilter2)form).SortFilterController != null))
            {
                ((IBidBrowserSortFilter2)form).SortFilterController.SetRowFilter(this, node);
            }
            else if (SetRowFilterEvent != null)
            {
                // The node is passed as the only element of the list.
                List<object> objs = new List<object>();
                objs.Add(node);
                ListOfObjectsEventArgs e = new ListOfObjectsEventArgs(objs);
                SetRowFilterEvent(this, e);
            }
            else
            {
                RowFilter.Clear();
            }

        }

        private void SetRowFilter(TreeNode node, ref List<BidBrowserTreeViewTag> fields)
        {
            // Adds tags from the given node up to, but not including, the root, leaf first. For
            // root > A > B, starting at B adds B's tag and then A's tag. A tag of another type is
            // added as null.
            if (node.Parent != null)
            {
                fields.Add(node.Tag as BidBrowserTreeViewTag);
                SetRowFilter(node.Parent, ref fields);
            }
        }

        private void dataGridView_Sorted(object sender, EventArgs e)
        {
            // Arms dataGridView_ColumnHeaderMouseClick and records the selected cell so it can be
            // reselected after the header click.
            sorted = true;
            try
            {
                this.ColumnIndex = dataGridView.SelectedCells[0].ColumnIndex;
                this.RowIndex = dataGridView.SelectedCells[0].RowIndex;
            }
            catch (Exception ex)
            {
                ColumnIndex = -1;
                RowIndex = -1;
                DebugUtils.WriteLine(" dataGridView_Sorted(object sender, EventArgs e) ", ex);
            }           
        }

        private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Acts only after dataGridView_Sorted has set the flag, and clears it at the end, so
            // each grid sort is handled once. Sort is replaced by the single clicked column.
            // Without SortDataEvent, only Sort and the current cell change.
            if (sorted)
            {
                Sort = new List<string>();
                try
                {
                    // The grid's own sort stands. A SortDataEvent handler may additionally rebuild
                    // the rows in a temporary table.
                    Sort.Add(dataGridView.Columns[e.ColumnIndex].Name);
                    if (SortDataEvent != null)
                    {
                        DataTable dt = dataGridView.DataSource as DataTable;
                        _newOldRows.Clear();
                        if (dt != null)
                        {
                            // We use temporary table insted of filter the real data 
                            // because it is posible to back to the real data
                            DataTable tmpTable = GetTmpTable();
                            BidBrowserSortDataEventArgs eSort = new BidBrowserSortDataEventArgs(dt, tmpTable, Sort, _newOldRows);
                            SortDataEvent(this, eSort);
                            // Shows eSort.Temporary rather than tmpTable, so a handler may supply
                            // a different table.
                            ShowTmpTable(eSort.Temporary);                            
                        }
                    }
                    SetCurrentCell();
                }
                catch (Exception ex)
                {
                    DebugUtils.WriteLine(" dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) ", ex);
                }
                // Both indices are cleared again here, because SetCurrentCell resets them only
                // when both were non-negative.
                ColumnIndex = -1;
                RowIndex = -1;
                GC.Collect();
                sorted = false;
            }
        }
        private void SetCurrentCell()
        {
            // Restores only a recorded position. The finally block clears it even when the row or
            // column no longer exists after the sort.
            if ((this.ColumnIndex >= 0) && (this.RowIndex >= 0))
            {
                try
                {
                    dataGridView.CurrentCell = dataGridView.Rows[RowIndex].Cells[ColumnIndex];
                }
                catch
                {
                }
                finally
                {
                    RowIndex = -1;
                    ColumnIndex = -1;
                }
            }

        }

        private void treeView_MouseClick(object sender, MouseEventArgs e)
        {
            // Re-arms SetData and marks the grid row filter for reset on the next pass.
            DataSettingsStarted = false;
            _resetRowFilterGrid = true;
        }
        /// <summary>
        /// Selected Rows or Cells in dataGridView
        /// </summary>
        public void menuItemCreateAssembly_Click(object sender, EventArgs e)
        {
            string Name = "";
            
            // Every grid row is used, not only the selected ones, when one row or one cell is
            // selected, when all selected cells share a row, or when nothing is selected, since an
            // empty selection counts as one row.
            if ((dataGridView.SelectedRows.Count == 1) ||
                (dataGridView.SelectedCells.Count == 1) ||
                IsSelectedCellsOnSameRow(dataGridView.SelectedCells)
                )
            {
                List<ElementInfoCS> elementInfoCSs = new List<ElementInfoCS>();
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    // A cell value that is not an ElementInfoCS is added as null. The assembly
                    // name passed on is always empty.
                    elementInfoCSs.Add(row.Cells["ZALTEZAElementHid"].Value as ElementInfoCS);
                }

                GroupByHostIdAndCreateAssemblystFromElementInfo(elementInfoCSs, Name);
            }
            else if ((dataGridView.SelectedRows.Count > 1) ||
                !IsSelectedCellsOnSameRow(dataGridView.SelectedCells)
                )
            {
                List<ElementInfoCS> elementInfoCSs = new List<ElementInfoCS>();
                List<int> rowIndexes = new List<int>();
                foreach (DataGridViewRow row in dataGridView.SelectedRows)
                {
                    elementInfoCSs.Add(row.Cells["ZALTEZAElementHid"].Value as ElementInfoCS);
                    rowIndexes.Add(row.Index);                    
                }

                // Adds rows reached only through selected cells. Such a row is added once for each
                // of its selected cells, because rowIndexes is not updated in this loop.
                foreach (DataGridViewCell cell in dataGridView.SelectedCells)
                {
                    if (!rowIndexes.Contains(cell.RowIndex))
                    {
                        elementInfoCSs.Add(cell.OwningRow.Cells["ZALTEZAElementHid"].Value as ElementInfoCS);
                    }
                    
                }

                GroupByHostIdAndCreateAssemblystFromElementInfo(elementInfoCSs, Name);
            }
        }


        /// <summary>
        /// Determines whether [is selected cells on same row] [the specified data grid view selected cell collection].
        /// </summary>
        /// <param name="dataGridViewSelectedCellCollection">The data grid view selected cell collection.</param>
        /// <returns>
        ///   <c>true</c> if [is selected cells on same row] [the specified data grid view selected cell collection]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSelectedCellsOnSameRow(DataGridViewSelectedCellCollection dataGridViewSelectedCellCollection)
        {
            // The first cell's row is the reference. An empty or one-cell selection returns true.
            // For cells in rows 3, 3 and 5, the result is false at the third cell.
            int rowIndex = -1;
            foreach (DataGridViewCell cell in dataGridViewSelectedCellCollection)
            {
                if (rowIndex != -1)
                {
                    if (cell.RowIndex != rowIndex)
                    {
                        return false;
                    }
                }
                else
                {
                    rowIndex = cell.RowIndex;
                }
            }
            return true;
        }
    }
}
