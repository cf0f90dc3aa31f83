/*
 * Builds a grouping tree from the rows of _dataTable and shows the rows under the selected tree
 * node in the grid through a temporary table. UpdateTree walks each row down one tree level per
 * entry in _groupFields and records the row in _treeRows under the deepest node it reaches. On
 * selection, ViewGridRows collects the rows of that node's subtree into a table shaped by
 * GetTmpTable, and ShowTmpTable binds it. _newOldRows links every temporary row to its source row,
 * and the filter methods rebuild the temporary table from the rows currently shown while carrying
 * that link forward. When treeViewController or _displayDTController is set, tree building or
 * display is handed to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Ac.Mui;

using Autodesk.Revit.DB;

using GalleTor.ElementExtentions;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.Geometry;
using GalleTor.Utilities;
using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces;
using GalleTor.Revit.Extentions.Common.Interfaces;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    public partial class BidBrowserModify2 : UserControl
    {
        /// <summary>
        /// Обновить данные -> к выводу данные в TreeView.
        /// </summary>
        public virtual void UpdateTree()
        {
            // The tree is built here only without a controller; otherwise the whole job goes to
            // treeViewController at the end of the method.
            if (treeViewController == null)
            {
                // A null or empty ElementsDictionary selects the grouping tree built from
                // _dataTable; a filled dictionary selects the dictionary-based builders in the
                // else branch.
                if ((ElementsDictionary == null) ||
                    (ElementsDictionary != null && ElementsDictionary.Count == 0))
                {
                    // _treeRows is keyed by TreeNode objects, so it is cleared together with the
                    // nodes; otherwise it would keep entries for nodes that no longer exist.
                    this._treeRows.Clear();
                    treeView.Nodes.Clear();

                    // Repainting is suspended until EndUpdate below, so adding many nodes does not
                    // redraw the tree each time.
                    treeView.BeginUpdate();
                    TreeNode topNode = null;
                    // Root caption priority: TreeViewRootName if set, then the project name, then
                    // the localized document caption.
                    if (string.IsNullOrEmpty(this.TreeViewRootName))
                    {
                        if (_uidoc != null && _uidoc.Document != null &&
                            _uidoc.Document.ProjectInformation != null &&
                            !string.IsNullOrEmpty(_uidoc.Document.ProjectInformation.Name))
                        {
                            topNode = treeView.Nodes.Add(_uidoc.Document.ProjectInformation.Name);
                        }
                        else
                        {
                            topNode = treeView.Nodes.Add(Localization.GetString("globalCaptionDocument"));
                        }
                    }
                    else
                    {
                        topNode = treeView.Nodes.Add(TreeViewRootName);
                    }


                    // Sorting the view by the group fields brings rows with equal group values
                    // together, so child nodes are created in sorted order. If building the sort
                    // string or applying it throws, the view stays unsorted and the tree is still
                    // built.
                    if (SortTreeView)
                    {
                        try
                        {
                            string sortString = DataSetUtilities.GetSortString4DataView((_groupFields));
                            _dataTable.DefaultView.Sort = sortString;
                        }
                        catch { }
                    }
                    // Each row starts at the root and descends one level per group field, reusing
                    // a child with the same value or creating one.
                    foreach (DataRowView rowView in _dataTable.DefaultView)
                    {
                        DataRow row = rowView.Row;
                        TreeNode node = topNode;
                        foreach (string key in _groupFields)
                        {
                            // Group fields that are not columns of _dataTable are skipped, so that
                            // level is simply absent for every row.
                            if (_dataTable.Columns.Contains(key))
                            {
                                object fieldValue = row[key];
                                TreeNode newNode = null;
                                // Linear search among the current node's children. The match uses
                                // Equals on the boxed cell values, so values of different types
                                // (for example 5 and "5") give separate nodes.
                                foreach (TreeNode nd in node.Nodes)
                                {
                                    BidBrowserTreeViewTag tag = nd.Tag as BidBrowserTreeViewTag;
                                    if (fieldValue.Equals(tag.FieldValue))
                                    {
                                        newNode = nd;
                                        break;
                                    }
                                }
                                if (newNode == null)
                                {
                                    // A DataRow returns DBNull.Value for an empty cell, and its
                                    // ToString() is empty, so such cells go under the localized
                                    // "empty" caption. The tag still holds the original value, so
                                    // later DBNull cells find this same node through Equals.
                                    if (fieldValue == null ||
                                        string.IsNullOrEmpty(fieldValue.ToString()))
                                    {
                                        newNode = node.Nodes.Add
                                            (TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                                    }
                                    else
                                    {
                                        newNode = node.Nodes.Add(fieldValue.ToString());
                                    }
                                    // The tag keeps the column name and the raw value; the search
                                    // above relies on it for every child created here. Example:
                                    // with group fields Level and Category, a row with Level=1 and
                                    // Category=Walls creates root/1/Walls, and a second row with
                                    // the same values reuses both nodes.
                                    newNode.Tag = new BidBrowserTreeViewTag(key, fieldValue, null);
                                }
                                node = newNode;
                            }
                        }
                        // Rows are stored only under the deepest node reached, not under its
                        // ancestors; ViewGridRows recurses through subnodes to collect rows for a
                        // higher node.
                        if (!_treeRows.ContainsKey(node))
                        {
                            _treeRows.Add(node, new List<DataRow>());
                        }

                        _treeRows[node].Add(row);
                    }
                    // Drawing resumes, then the root is expanded and selected. Setting
                    // SelectedNode raises the tree's AfterSelect event.
                    treeView.EndUpdate();
                    topNode.Expand();
                    treeView.SelectedNode = topNode;
                    if (SortTreeView)
                    {
                        // The sort is reset so later scans of DefaultView, such as the
                        // GetDataRowBy… lookups, see the table's own order.
                        _dataTable.DefaultView.Sort = "";
                    }
                }
                else
                {
                    // In dictionary mode no column counts as a grouping column, so GetTmpTable and
                    // ShowTmpTable add no read-only or highlighted group columns.
                    if (_groupFields != null)
                    {
                        _groupFields.Clear();
                    }
                    // => тогда строится дерево по ElementsDictionary
                    if (this.treeView.Nodes.Count == 0)
                    {

                        // => тогда строится дерево по ElementsDictionary
                        if (_checkBoxInverseTreeDependence == null)
                        {
                            // Without the checkbox the category → element dependence layout is
                            // always used.
                            this.CreateTreeByDocumentCategoryElementDependence();
                        }
                        else
                        {
                            // A checked box selects the inverse layout; unchecked falls back to
                            // the default one.
                            if (_checkBoxInverseTreeDependence.Checked)
                            {
                                this.CreateTreeByDocumentCategoryClashElementElement();
                            }
                            else
                            {
                                this.CreateTreeByDocumentCategoryElementDependence();
                            }
                        }
                    }
                    treeView.EndUpdate();
                    // The first root is selected only when nothing is selected yet; an existing
                    // selection is kept and expanded.
                    if (treeView.Nodes.Count > 0 && treeView.SelectedNode == null)
                    {
                        treeView.SelectedNode = treeView.Nodes[0];
                    }
                    else
                    {
                        treeView.SelectedNode?.Expand();
                    }
                    if (SortTreeView)
                    {
                        _dataTable.DefaultView.Sort = "";
                    }
                }
            }
            else
            {
                // The controller receives the current group field list and does the whole build
                // itself.
                treeViewController.UpdateTree(_groupFields);
            }
        }

        /// <summary>
        /// Получить строку из таблицы данных по коду категории
        /// </summary>
        public DataRow GetDataRowByUniformatCode(string code)
        {
            // Linear scan of DefaultView that returns the first row whose Column_Code value equals
            // the code, or null. Equals compares the boxed cell value, so it matches only a string
            // cell with the same text. A row that throws on access is skipped.
            DataRow row = null;
            foreach (DataRowView rowView in _dataTable.DefaultView)
            {
                DataRow rowCur = rowView.Row;
                try
                {
                    if (rowCur[Column_Code].Equals(code))
                    {
                        row = rowCur;
                        break;
                    }
                }
                catch { }
            }
            return row;
        }

        /// <summary>
        /// Обработчик события, происходящего при выборе одной из вкладок Дерева
        /// </summary>
        public virtual void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Nodes tagged with TreeViewNodeCommands are not data groups. The owning form
                // handles them if it implements the interface, and the grid is not refilled.
                TreeViewNodeCommands nodeCommand = e.Node.Tag as TreeViewNodeCommands;
                if (nodeCommand != null)
                {
                    ITreeViewNodeCommandsProceeder form = this.FindForm() as ITreeViewNodeCommandsProceeder;
                    if (form != null)
                    {
                        form.AfterSelect(ref dataGridView, e.Node);
                    }
                    return;
                }
                // The row mapping is rebuilt for the new temporary table that ViewGridRows fills
                // below.
                _newOldRows.Clear();
                DataTable tmpTable = GetTmpTable();
                //2018.12.20 - добавляем признак "не идет настройка"
                if (!DataSettingsStarted)
                {
                    // The row filter is applied only when settings are not being edited.
                    SetRowFilter(e.Node);
                    //2020.11.13 для comboBoxFilter всегда очищать RowFilterGrid кроме случаев точечного выделения элементов в документе
                    if (_resetRowFilterGrid)
                    {
                        this.RowFilterGrid = new List<KeyValue>();
                        _resetRowFilterGrid = false;
                    }
                }
                // Fills tmpTable with the rows of the selected node and all of its subnodes, then
                // binds it.
                ViewGridRows(tmpTable, e.Node);
                ShowTmpTable(tmpTable);
                if (TreeAfterSelect != null)
                {
                    TreeAfterSelect.Invoke(sender, e);
                }
                if (RowCountChanged != null)
                {
                    // Listeners get the grid's row count as the sender argument.
                    RowCountChanged.Invoke(dataGridView.Rows.Count, null);
                    
                }
                // Selecting all rows is optional and skipped for an empty grid. Any exception in
                // this handler ends it silently.
                if (SelectAllRowsAfterTreeViewSelectionChanged &&
                    dataGridView != null && dataGridView.Rows.Count > 0)
                {
                    this.SelectAllRows(sender, e);
                }
            }
            catch {
            }
        }
        #region RemoveElementsFromDataTableTreeView(HashSet<int> ElementIdsForRemove)
        /// <summary>
        /// Перестройка дерева и таблицы после
        /// удаления элементов (в свойствах АПС полей)
        /// </summary>
        /// <param name="ElementIdsForRemove">Id РАЗМЕЩАЕМЫХ ЭЛЕМЕНТОВ</param>
        public void RemoveElementsFromDataTableTreeView(HashSet<int> ElementIdsForRemove)
        {
            // A null or empty id set leaves the table and the grid unchanged.
            if (ElementIdsForRemove != null && ElementIdsForRemove.Count > 0)
            {
                HashSet<DataRow> dataRowsForRemove = new HashSet<DataRow>();
                // Rows are collected first and removed afterwards, because removing from Rows
                // while enumerating it would break the enumeration. The cast requires the "Id"
                // column to hold int values.
                foreach (DataRow row in _dataTable.Rows)
                {
                    if (ElementIdsForRemove.Contains((int)row["Id"]))
                    {
                        if (!dataRowsForRemove.Contains(row))
                        {
                            dataRowsForRemove.Add(row);
                        }
                    }
                }
                if (dataRowsForRemove != null && dataRowsForRemove.Count > 0)
                {
                    foreach (DataRow row in dataRowsForRemove)
                    {
                        // Rows.Remove detaches the row. _treeRows may still reference it, but
                        // ViewGridRows skips Detached rows, so it no longer reaches the grid.
                        _dataTable.Rows.Remove(row);
                    }
                    // Commits the removals so the table has no pending deletions.
                    _dataTable.AcceptChanges();
                }

                try
                {
                    // The grid rows are copied into an ArrayList so rows can be removed while
                    // iterating. The grid is handled separately because it shows the temporary
                    // table, not _dataTable.
                    foreach (DataGridViewRow row in new System.Collections.ArrayList(this.dataGridView.Rows))
                    {
                        // The set is created anew for each grid row, so it holds at most that one
                        // row.
                        HashSet<DataGridViewRow>
                            dataGridRowsForRemove = new HashSet<DataGridViewRow>();
                        if (ElementIdsForRemove.Contains((int)row.Cells["Id"].Value))
                        {
                            if (!dataGridRowsForRemove.Contains(row))
                            {
                                dataGridRowsForRemove.Add(row);
                            }
                        }
                        if (dataGridRowsForRemove != null && dataGridRowsForRemove.Count > 0)
                        {
                            foreach (DataGridViewRow row2 in dataGridRowsForRemove)
                            {
                                dataGridView.Rows.Remove(row2);
                            }
                        }
                    }
                }
                catch { }
            }
        }
        #endregion
        #region void AddNewDataRowentryToTreeView()
        /// <summary>
        /// Перестройка дерева после добавления элементов (в свойствах АПС полей)
        /// </summary>
        public void AddNewDataRowentryToTreeView()
        {
            // Unlike UpdateTree, the existing first root is reused; a new root is created only for
            // an empty tree, and TreeViewRootName is not consulted for it.
            treeView.BeginUpdate();
            TreeNode topNode = null;
            if (treeView.Nodes == null ||
                treeView.Nodes.Count == 0)
            {
                if (_uidoc != null && _uidoc.Document != null &&
                    _uidoc.Document.ProjectInformation != null &&
                    !string.IsNullOrEmpty(_uidoc.Document.ProjectInformation.Name))
                {
                    topNode = treeView.Nodes.Add(_uidoc.Document.ProjectInformation.Name);
                }
                else
                {
                    topNode = treeView.Nodes.Add(Localization.GetString("globalCaptionDocument"));
                }
            }
            else
            {
                topNode = treeView.Nodes[0];
            }
            // All rows of _dataTable are walked in table order, not through the sorted view, with
            // the same descent as in UpdateTree.
            foreach (DataRow row in _dataTable.Rows)
            {
                DataRow rowCur = row;
                TreeNode node = topNode;
                foreach (string key in _groupFields)
                {
                    if (_dataTable.Columns.Contains(key))
                    {
                        object fieldValue = rowCur[key];
                        TreeNode newNode = null;
                        foreach (TreeNode nd in node.Nodes)
                        {
                            BidBrowserTreeViewTag tag = nd.Tag as BidBrowserTreeViewTag;
                            if (fieldValue.Equals(tag.FieldValue))
                            {
                                newNode = nd;
                                break;
                            }
                        }
                        if (newNode == null)
                        {
                            if (fieldValue == null ||
                                string.IsNullOrEmpty(fieldValue.ToString()))
                            {
                                newNode = node.Nodes.Add
                                    (TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                            }
                            else
                            {
                                newNode = node.Nodes.Add(fieldValue.ToString());
                            }
                            newNode.Tag = new BidBrowserTreeViewTag(key, fieldValue, null);
                        }
                        node = newNode;
                    }
                }
                if (!_treeRows.ContainsKey(node))
                {
                    _treeRows.Add(node, new List<DataRow>());
                }
                // Rows already listed under the node are not added again, so repeated calls add
                // only new rows. The check is a linear List.Contains.
                if (!_treeRows[node].Contains(rowCur))
                {
                    _treeRows[node].Add(rowCur);
                }
            }
            treeView.EndUpdate();
        }
        #endregion
        #region GetDataRowByElementId(int elementId)
        /// <summary>
        /// Получить строку из таблицы данных по id размещаемого элемента
        /// </summary>
        public DataRow GetDataRowByElementId(int elementId)
        {
            // Finds the row whose hidden "ZALTEZAElementHid" cell holds an ElementInfoCS with the
            // given Id. It returns the first match in DefaultView order, or null.
            DataRow row = null;
            foreach (DataRowView rowView in _dataTable.DefaultView)
            {
                DataRow rowCur = rowView.Row;
                try
                {
                    ElementInfoCS info = rowCur["ZALTEZAElementHid"] as ElementInfoCS;
                    if (info != null && info.Id == elementId)
                    {
                        row = rowCur;
                        break;
                    }
                }
                catch { }
            }
            return row;
        }
        #endregion
        #region GetDataRowByElementIdEPP(int elementId)
        /// <summary>
        /// Получить строку из таблицы данных по id размещаемого элемента
        /// </summary>
        public DataRow GetDataRowByElementIdEPP(int elementId)
        {
            // Same scan as GetDataRowByElementId, but compares the Revit element's
            // ElementId.IntegerValue. A row whose info has no element throws inside the try and is
            // skipped.
            DataRow row = null;
            foreach (DataRowView rowView in _dataTable.DefaultView)
            {
                DataRow rowCur = rowView.Row;
                try
                {
                    ElementInfoCS info = rowCur["ZALTEZAElementHid"] as ElementInfoCS;
                    if (info != null && info.Element.Id.IntegerValue == elementId)
                    {
                        row = rowCur;
                        break;
                    }
                }
                catch { }
            }
            return row;
        }
        #endregion
        #region "miFilterBySelectedData_Click" - фильтрация по выбранным ячейкам
        /// <summary>
        /// Фильтрация по выбранным ячейкам
        /// </summary>
        void miFilterBySelectedData_Click(object sender, EventArgs e)
        {
            // The selected cells are kept in the selected field, turned into (column name, value
            // text) pairs stored in RowFilterGrid, and the shown rows are filtered by those pairs.
            this.selected = new List<DataGridViewCell>();
            foreach (DataGridViewCell cell in dataGridView.SelectedCells)
            {
                this.selected.Add(cell);
            }
            RowFilterGrid = this.GetDictionary(this.selected);
            this.FilterByCells(RowFilterGrid);
            if (RowCountChanged != null)
            {
                RowCountChanged.Invoke(dataGridView.Rows.Count, null);
            }
        }
        #region List<KeyValue> GetDictionary(List<DataGridViewCell> cells)
        /// <summary>
        /// Перевод данных из List<DataGridViewCell> в List<KeyValue>
        /// </summary>
        List<KeyValue> GetDictionary(List<DataGridViewCell> cells)
        {
            List<KeyValue> filterData = new List<KeyValue>();
            foreach (DataGridViewCell cell in cells)
            {
                // Values become text here; the list overload of FilterByCells compares grid cells
                // by ToString() against these strings.
                filterData.Add(new KeyValue(cell.OwningColumn.Name, cell.Value.ToString()));
            }
            return filterData;
        }
        #endregion
        #region void FilterByCells(List<DataGridViewCell> cells)
        /// <summary>
        /// Отфильтровать по ячейкам
        /// </summary>
        void FilterByCells(List<DataGridViewCell> cells)
        {
            DataTable tmpTable = GetTmpTable();
            // The dictionary holds one flag per column index that has selected cells. It is
            // cleared for each grid row.
            Dictionary<int, bool> dict = new Dictionary<int, bool>(cells.Count);
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                dict.Clear();
                foreach (DataGridViewCell cell in cells)
                {
                    // Within one column, the flag becomes true if the row equals any selected cell
                    // of that column, so values in the same column act as OR.
                    if (!dict.ContainsKey(cell.ColumnIndex))
                    {
                        dict.Add(cell.ColumnIndex, false);
                    }
                    if (row.Cells[cell.ColumnIndex].Value.Equals(cell.Value))
                    {
                        dict[cell.ColumnIndex] = true;
                    }
                }
                // Across columns all flags must be true (AND). Example: selected Category=Walls,
                // Category=Doors and Level=1 keep a row with Category Doors and Level 1, and drop
                // one with Level 2. With no cells, the dictionary is empty and every row is kept.
                bool isOk = true;
                foreach (bool b in dict.Values)
                {
                    if (!b)
                    {
                        isOk = false;
                        break;
                    }
                }
                // The grid row is bound to a row of the current temporary table. Its source row is
                // taken from _newOldRows; if the row has no entry, it is treated as the source
                // itself.
                DataRow dataRow = (row.DataBoundItem as DataRowView).Row;
                DataRow oldDataRow = null;
                if (_newOldRows.ContainsKey(dataRow))
                {
                    oldDataRow = _newOldRows[dataRow];
                    // The entry is removed for every shown row, kept or not, so only rows of the
                    // new table stay in the mapping.
                    _newOldRows.Remove(dataRow);
                }
                else
                {
                    oldDataRow = dataRow;
                }
                if (isOk)
                {
                    DataRow newDataRow = tmpTable.NewRow();
                    foreach (DataColumn column in tmpTable.Columns)
                    {
                        // Copied by column name, so every column of the new temporary table must
                        // exist in the currently bound table.
                        newDataRow[column.ColumnName] = dataRow[column.ColumnName];
                    }
                    tmpTable.Rows.Add(newDataRow);
                    _newOldRows.Add(newDataRow, oldDataRow);
                }
            }
            ShowTmpTable(tmpTable);
        }
        #endregion
        #region FilterByCells(List<KeyValue> filterData)
        /// <summary>
        /// Отфильтровать по ячейкам
        /// </summary>
        public void FilterByCells(List<KeyValue> filterData)
        {
            DataTable tmpTable = GetTmpTable();
            Dictionary<int, bool> dict = new Dictionary<int, bool>(filterData.Count);
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                dict.Clear();
                foreach (KeyValue keyValue in filterData)
                {
                    // Columns are looked up by name in the grid, and the cell text is compared
                    // with the stored string. Grouping into OR within a column and AND across
                    // columns works as in the cell overload.
                    DataGridViewColumn column = dataGridView.Columns[keyValue.Key];
                    if (!dict.ContainsKey(column.Index))
                    {
                        dict.Add(column.Index, false);
                    }
                    if (row.Cells[column.Index].Value.ToString() == keyValue.Value)
                    {
                        dict[column.Index] = true;
                    }
                }
                bool isOk = true;
                foreach (bool b in dict.Values)
                {
                    if (!b)
                    {
                        isOk = false;
                        break;
                    }
                }
                DataRow dataRow = (row.DataBoundItem as DataRowView).Row;
                DataRow oldDataRow = null;
                if (_newOldRows.ContainsKey(dataRow))
                {
                    oldDataRow = _newOldRows[dataRow];
                    _newOldRows.Remove(dataRow);
                }
                else
                {
                    oldDataRow = dataRow;
                }
                // Kept rows are copied into a new temporary table and linked to the same source
                // row as before, so the filters can be chained.
                if (isOk)
                {
                    DataRow newDataRow = tmpTable.NewRow();
                    foreach (DataColumn column in tmpTable.Columns)
                    {
                        newDataRow[column.ColumnName] = dataRow[column.ColumnName];
                    }
                    tmpTable.Rows.Add(newDataRow);
                    _newOldRows.Add(newDataRow, oldDataRow);
                }
            }
            ShowTmpTable(tmpTable);
        }
        #endregion
        #region FilterRows(ShowRow<object> showRow)
        /// <summary>
        /// Отфильтровать строки
        /// </summary>
        public void FilterRows(ShowRow<object> showRow)
        {
            DataTable tmpTable = GetTmpTable();
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                DataRow dataRow = (row.DataBoundItem as DataRowView).Row;
                // Unlike FilterByCells, the indexer is used here, so every shown row must already
                // have a mapping entry.
                DataRow oldDataRow = _newOldRows[dataRow];
                _newOldRows.Remove(dataRow);
                // A null predicate drops every row; otherwise the delegate decides for each row of
                // the currently bound table.
                if (showRow != null && showRow.Invoke(dataRow))
                {
                    DataRow newDataRow = tmpTable.NewRow();
                    foreach (DataColumn column in tmpTable.Columns)
                    {
                        // Columns that cannot be copied are left at their default values and the
                        // row is still added.
                        try
                        {
                            newDataRow[column.ColumnName] = dataRow[column.ColumnName];
                        }
                        catch { }
                    }
                    tmpTable.Rows.Add(newDataRow);
                    _newOldRows.Add(newDataRow, oldDataRow);
                }
            }
            ShowTmpTable(tmpTable);
        }
        #endregion
        /// <summary>
        /// Показать временную таблицу
        /// </summary>
        public virtual void ShowTmpTable(DataTable t)
        {
            // Without a display controller, the first call made while RefreshDataNeeded is false
            // only sets the flag and returns without binding; later calls bind the table.
            if (this._displayDTController == null)
            {
                if (!RefreshDataNeeded)
                {
                    RefreshDataNeeded = true;
                    return;
                }
                // The grid is unbound before the new table is set, so it rebuilds its columns from
                // t.
                this.dataGridView.DataSource = null;
                GC.Collect();
                this.dataGridView.DataSource = t;

                // ToolTip не создан, если в datgridview_ControlAdded
                if (this.ParameterData != null)
                {
                    // Tooltips are reapplied after every rebind because the grid columns were
                    // recreated.
                    this.ParameterData.SetToolTips(ref dataGridView);
                }

                foreach (string key in _groupFields)
                {
                    if (_dataTable.Columns.Contains(key))
                    {
                        // Grouping columns get a pale yellow background (ARGB 255, 255, 255, 128)
                        // to set them apart from editable columns.
                        dataGridView.Columns[key].DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(255, 255, 255, 128);
                    }
                }
                //2017.03.16
                if (this.DataSourceChanged != null)
                {
                    this.DataSourceChanged.Invoke(this.dataGridView, new EventArgs());
                }
            }
            else
            {
                // The controller receives everything the branch above uses, plus the stored column
                // widths.
                _displayDTController.ShowTmpTable(t, RefreshDataNeeded, dataGridView, _groupFields,
                    _dataTable, ParameterData, DataSourceChanged, _columnsWidths);
            }
            // Column widths are recomputed after both display paths.
            DgvUtils.SetAutoColumnWidths(dataGridView, null, 25, true);
        }
        #endregion
        /// <summary>
        /// Builds an empty schema without rows. Group columns come first and are read-only; then
        /// come either the listed visible columns in list order, or every other column of
        /// _dataTable in table order. A column is never added twice.
        /// </summary>
        public virtual DataTable GetTmpTable()
        {
            if (_displayDTController == null)
            {
                DataTable t = new DataTable();
                foreach (string key in _groupFields)
                {
                    if (_dataTable.Columns.Contains(key) && !t.Columns.Contains(key))
                    {
                        t.Columns.Add(key, _dataTable.Columns[key].DataType).ReadOnly = true;
                    }
                }
                if (_visibleColumns != null)
                {
                    foreach (string key in _visibleColumns)
                    {
                        // Visible columns that are also group fields are skipped; they were
                        // already added as read-only columns.
                        if (_dataTable.Columns.Contains(key, true) && !_groupFields.Contains(key) &&
                            !t.Columns.Contains(key, true))
                        {
                            t.Columns.Add(key, _dataTable.Columns[key].DataType);
                        }
                    }
                }
                else
                {
                    foreach (DataColumn column in _dataTable.Columns)
                    {
                        if (!_groupFields.Contains(column.ColumnName) && !t.Columns.Contains(column.ColumnName))
                        {
                            t.Columns.Add(column.ColumnName, column.DataType);
                        }
                    }
                }
                return t;
            }
            // A display controller, when set, builds the schema itself from the same three inputs.
            return _displayDTController.GetTmpTable(_dataTable, _groupFields, _visibleColumns);
        }
        public void SelectAllRows(object sender, TreeViewEventArgs e)
        {
            // The method repeats its caller's conditions, so it can also be called directly, such
            // as from an event, without selecting in an empty grid.
            if (SelectAllRowsAfterTreeViewSelectionChanged &&
                dataGridView != null && dataGridView.Rows.Count > 0)
            {
                try
                {
                    if (BeforeSelectColumns != null)
                    {
                        BeforeSelectColumns(sender, e);
                    }
                    // SelectingAllRows is true only while SelectAll runs, letting selection
                    // handlers tell a bulk selection apart. BeforeSelectColumns runs before it and AfterSelectColumns after it.
                    SelectingAllRows = true;
                    dataGridView.SelectAll();
                    SelectingAllRows = false;
                    if (AfterSelectColumns != null)
                    {
                        AfterSelectColumns(sender, e);
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Заполняет таблицу временных данных по TreeView
        /// </summary>
        public virtual void ViewGridRows(DataTable t, TreeNode node)
        {
            // The presence of a display controller only changes the order in which rows are
            // collected.
            bool nodeCanBeNull = true;
            try
            {
                if (this._displayDTController != null)
                {
                    nodeCanBeNull = false;
                }
            }
            catch { }
            // Without a controller, subnode rows come before the node's own rows. Example: a root
            // whose child A holds r1 and r2 and whose child B holds r3 gives r1, r2, r3 when the
            // root is selected.
            if (nodeCanBeNull)
            {
                foreach (TreeNode subNode in node.Nodes)
                {
                    ViewGridRows(t, subNode);
                }
                if (_treeRows.ContainsKey(node))
                {
                    foreach (DataRow row in _treeRows[node])
                    {
                        // Deleted and detached rows, such as those taken out by
                        // RemoveElementsFromDataTableTreeView, are skipped even though _treeRows
                        // still lists them.
                        if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                        {
                            DataRow newRow = t.NewRow();
                            foreach (DataColumn column in t.Columns)
                            {
                                newRow[column.ColumnName] = row[column.ColumnName];
                            }
                            // Each copy is linked to its source row, so edits and later filters
                            // can reach the row in _dataTable.
                            _newOldRows.Add(newRow, row);
                            t.Rows.Add(newRow);
                        }
                    }
                }
            }
            else
            {
                // With a display controller, the node's own rows come first, followed by the rows
                // of its subnodes.
                if (_treeRows.ContainsKey(node))
                {
                    foreach (DataRow row in _treeRows[node])
                    {
                        if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                        {
                            DataRow newRow = t.NewRow();
                            foreach (DataColumn column in t.Columns)
                            {
                                newRow[column.ColumnName] = row[column.ColumnName];
                            }
                            _newOldRows.Add(newRow, row);
                            t.Rows.Add(newRow);
                        }
                    }
                }
                //TreeNode für die Unteräste
                foreach (TreeNode subNode in node.Nodes)
                {
                    //rekursiver Aufruf dieser Funktion
                    ViewGridRows(t, subNode);
                }
            }
        }
        #region public delegate bool ShowRow<in T>(T dataRow);
        /// <summary>
        /// Определяет, отображать ли строку данных
        /// </summary>
        /// <typeparam name="T">T dataRow - строка данных</typeparam>
        public delegate bool ShowRow<in T>(T dataRow);
        #endregion
    }
}
