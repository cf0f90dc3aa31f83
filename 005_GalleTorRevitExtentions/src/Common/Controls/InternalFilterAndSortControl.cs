/*
 * Keeps the filter and sort state of a UcBidData and applies it again after the grid is rebuilt.
 * Grid filtering and sorting never change the bound table in place. They copy rows into a fresh
 * table from GetTmpTable, show it with ShowTmpTable, and record each copy in _newOldRows against
 * the first source row, so repeated passes keep the link. CollectUiData and SetUiData bracket a
 * rebuild: the first takes a snapshot, the second reselects, filters, sorts and restores the
 * current cell, then clears the snapshot. TemporaryStoreVisibleElements and
 * TemporaryRestoreSeenElements pair up the same way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GalleTor.DebugUtilities;
using GalleTor.ElementExtentions;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.Common.EventHandlers;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The tree filter, the grid filter and the sort of a UcBidData, and the UI state kept while
    /// its tree is rebuilt.
    /// </summary>
    public class InternalFilterAndSortControl
    {
        public delegate void ListOfObjectsEventHandler(object sender, ListOfObjectsEventArgs e);
        /// <summary>
        /// Raised by SetRowFilter(TreeNode) with the UcBidData as sender and the node as the only
        /// list item. While any handler is attached, RowFilter is not built here.
        /// </summary>
        public event ListOfObjectsEventHandler SetRowFilterEvent;

        /// <summary>
        /// Column names of the current sort. They are replaced on each sort and emptied when a sort
        /// fails.
        /// </summary>
        public List<string> Sort = new List<string>();
        /// <summary>
        /// Field name and string value pairs taken from the selected node's path.
        /// </summary>
        public List<KeyValue> RowFilter = new List<KeyValue>();
        public List<KeyValue> RowFilterGrid = new List<KeyValue>();
        public List<KeyValue> RowFilterForElements = new List<KeyValue>();
        /// <summary>
        /// -1 means no cell is recorded; SetUiData resets both to -1 after use.
        /// </summary>
        public int ColumnIndex = -1;
        public int RowIndex = -1;
        /// <summary>
        /// True only while SetUiData reselects a tree node.
        /// </summary>
        public bool DataSettingsStarted;
        public bool SortTreeView;
        public bool _resetRowFilterGrid;

        private readonly UcBidData _bidData;
        /// <summary>
        /// Snapshot written by CollectUiData and consumed by SetUiData.
        /// </summary>
        private List<string> _sortTmp = new List<string>();
        private List<KeyValue> _rowFilterTmp = new List<KeyValue>();
        /// <summary>
        /// Null means no restriction.
        /// </summary>
        private List<ElementInfoCS> _seenElements;

        public InternalFilterAndSortControl(UcBidData bidData)
        {
            _bidData = bidData;
        }

        public void CollectUiData()
        {
            // Copies, so later changes to Sort or RowFilter leave the snapshot as it was.
            _sortTmp = new List<string>(Sort);
            _rowFilterTmp = new List<KeyValue>(RowFilter);
            // Reading SelectedCells[0] throws when no cell is selected; the catch turns that into
            // -1/-1.
            try
            {
                ColumnIndex = _bidData.dataGridView.SelectedCells[0].ColumnIndex;
                RowIndex = _bidData.dataGridView.SelectedCells[0].RowIndex;
            }
            catch (Exception ex)
            {
                ColumnIndex = -1;
                RowIndex = -1;
                DebugUtils.WriteLine(" CollectUiData() ", ex);
            }
        }

        /// <summary>
        /// Selects again the tree node of the collected row filter, then filters by the grid cells
        /// and sorts, and puts the current cell back.
        /// </summary>
        public void SetUiData()
        {
            try
            {
                if (_rowFilterTmp.Count > 0)
                {
                    RowFilter = new List<KeyValue>(_rowFilterTmp);
                    // The search runs only when the tree has exactly one root; with none or
                    // several roots, no node is reselected.
                    TreeNode node = FindNode(_bidData.treeView.Nodes.Count == 1 ? _bidData.treeView.Nodes[0] : null, RowFilter);
                    if (node != null)
                    {
                        DataSettingsStarted = true;
                        _bidData.treeView.SelectedNode = node;
                        DataSettingsStarted = false;
                    }
                }
                // restored elements that no node selection has shown yet
                if (_bidData.BidDataHolder.SelectedElements != null && _bidData.BidDataHolder.SelectedElements.Count > 0)
                {
                    ShowSelectedElements(_bidData.BidDataHolder.SelectedElements);
                    // Cleared so that the restored elements are shown only once.
                    _bidData.BidDataHolder.SelectedElements.Clear();
                }
                try
                {
                    // Errors of the grid filter are swallowed so that sorting and the cell restore
                    // still run.
                    if (RowFilterGrid.Count > 0)
                        FilterByCells(RowFilterGrid);
                }
                catch { }

                // Sorts whatever the grid shows now, which is the filtered table if a filter was
                // applied. A copy is passed because SortDataGridView keeps the list it is given as
                // Sort.
                if (_sortTmp.Count > 0)
                    SortDataGridView(new List<string>(_sortTmp));
                // The snapshot is cleared so that a second SetUiData without a new CollectUiData
                // does not apply it again.
                _sortTmp = new List<string>();
                _rowFilterTmp = new List<KeyValue>();

                if (ColumnIndex >= 0 && RowIndex >= 0)
                {
                    try
                    {
                        // The recorded indices can lie outside a shorter rebuilt grid; the
                        // exception is ignored.
                        _bidData.dataGridView.CurrentCell = _bidData.dataGridView.Rows[RowIndex].Cells[ColumnIndex];
                    }
                    catch { }
                }
                ColumnIndex = -1;
                RowIndex = -1;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" SetUiData() ", ex);
            }
        }

        /// <summary>
        /// The deepest node below root whose path matches every key of the filter.
        /// </summary>
        private static TreeNode FindNode(TreeNode root, List<KeyValue> filter)
        {
            if (root == null) return null;
            TreeNode found = null;
            foreach (TreeNode child in root.Nodes)
            {
                BidBrowserTreeViewTag tag = child.Tag as BidBrowserTreeViewTag;
                if (tag == null) continue;
                // A child matches when any filter pair has its field name and its value as a
                // string, with null read as "". The first match is taken, and the search goes
                // deeper, falling back to that child. Example: with {Level=L1, Type=Wall} and the
                // path root > L1 > Wall, the Wall node is returned.
                if (filter.Any(kv => kv.Key == tag.FieldName && kv.Value == (tag.FieldValue == null ? "" : tag.FieldValue.ToString())))
                {
                    found = FindNode(child, filter) ?? child;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// The elements of the rows on screen are kept, so that the next selection of a node
        /// shows only them.
        /// </summary>
        public void TemporaryStoreVisibleElements()
        {
            _seenElements = new List<ElementInfoCS>();
            foreach (DataGridViewRow row in _bidData.dataGridView.Rows)
            {
                // Rows whose hidden cell holds no ElementInfoCS are left out.
                ElementInfoCS info = row.Cells["ZALTEZAElementHid"].Value as ElementInfoCS;
                if (info != null)
                    _seenElements.Add(info);
            }
            // all rows of the node are on screen: nothing to restrict
            if (_seenElements.Count >= CountRows(_bidData.treeView.SelectedNode))
                _seenElements = null;
        }

        private int CountRows(TreeNode node)
        {
            if (node == null) return 0;
            int count = _bidData.TreeRows.ContainsKey(node) ? _bidData.TreeRows[node].Count : 0;
            foreach (TreeNode child in node.Nodes)
                count += CountRows(child);
            return count;
        }

        public void TemporaryRestoreSeenElements()
        {
            // An empty list is treated like null, and the store is used only once.
            if (_seenElements != null && _seenElements.Count > 0)
                _bidData.BidDataHolder.SelectedElements = _seenElements;
            _seenElements = null;
        }

        /// <summary>
        /// The filter is raised to the listeners (the sort-filter controller builds it from the
        /// node's tags); without listeners it is built here.
        /// </summary>
        public void SetRowFilter(TreeNode node)
        {
            if (SetRowFilterEvent != null)
            {
                SetRowFilterEvent(_bidData, new ListOfObjectsEventArgs(new List<object> { node }));
            }
            else
            {
                List<BidBrowserTreeViewTag> tags = new List<BidBrowserTreeViewTag>();
                SetRowFilter(node, ref tags);
                // The tags are collected in order from the node up to the root.
                RowFilter = DataSetUtilities.GetKeyValueList4RowFilter(tags);
            }
        }

        /// <summary>
        /// The tags from the node up to the root, the root excluded.
        /// </summary>
        public void SetRowFilter(TreeNode node, ref List<BidBrowserTreeViewTag> fields)
        {
            if (node != null && node.Parent != null)
            {
                // A tag that is not a BidBrowserTreeViewTag is added as null.
                fields.Add(node.Tag as BidBrowserTreeViewTag);
                SetRowFilter(node.Parent, ref fields);
            }
        }

        public List<KeyValue> GetDictionary(List<DataGridViewCell> cells)
        {
            List<KeyValue> filterData = new List<KeyValue>();
            foreach (DataGridViewCell cell in cells)
            {
                // The key is the column name; a null cell becomes "".
                filterData.Add(new KeyValue(cell.OwningColumn.Name, cell.Value == null ? "" : cell.Value.ToString()));
            }
            return filterData;
        }

        public void FilterByCells(List<DataGridViewCell> cells)
        {
            FilterByCells(GetDictionary(cells));
        }

        /// <summary>
        /// Keeps the rows on screen whose cells hold one of the values of each column in the
        /// filter: values of one column are ORed, columns are ANDed.
        /// </summary>
        public void FilterByCells(List<KeyValue> filterData)
        {
            DataTable tmpTable = _bidData.GetTmpTable();
            // For each row, records per filter column whether any of its values matched. Example:
            // with {A=1, A=2, B=x}, a row with A=2 and B=x passes, while A=3 fails. An empty
            // filter leaves the dictionary empty, so All is true and every row is kept.
            Dictionary<string, bool> dict = new Dictionary<string, bool>();
            foreach (DataGridViewRow row in _bidData.dataGridView.Rows)
            {
                dict.Clear();
                foreach (KeyValue keyValue in filterData)
                {
                    if (!dict.ContainsKey(keyValue.Key))
                        dict.Add(keyValue.Key, false);
                    // Each key must name a grid column, or the indexer throws.
                    object value = row.Cells[keyValue.Key].Value;
                    if ((value == null ? "" : value.ToString()) == keyValue.Value)
                        dict[keyValue.Key] = true;
                }
                DataRow dataRow = (row.DataBoundItem as DataRowView).Row;
                DataRow oldDataRow = dataRow;
                // The entry of each visited row is removed, and only kept rows get a new entry
                // that points to the first source row.
                if (_bidData._newOldRows.ContainsKey(dataRow))
                {
                    oldDataRow = _bidData._newOldRows[dataRow];
                    _bidData._newOldRows.Remove(dataRow);
                }
                if (dict.Values.All(b => b))
                {
                    DataRow newDataRow = tmpTable.NewRow();
                    foreach (DataColumn column in tmpTable.Columns)
                        newDataRow[column.ColumnName] = dataRow[column.ColumnName];
                    tmpTable.Rows.Add(newDataRow);
                    _bidData._newOldRows.Add(newDataRow, oldDataRow);
                }
            }
            _bidData.ShowTmpTable(tmpTable);
        }

        public void SortDataGridView(List<string> fields)
        {
            try
            {
                // If the grid is not bound to a DataTable, nothing happens and Sort is unchanged.
                DataTable dt = _bidData.dataGridView.DataSource as DataTable;
                if (dt != null)
                {
                    DataTable tmpTable = _bidData.GetTmpTable();
                    DataView dataView = new DataView(dt);
                    // Fields missing from the table are dropped from the sort string but still
                    // stored in Sort.
                    dataView.Sort = DataSetUtilities.GetSortString4DataView(fields.Where(f => dt.Columns.Contains(f)).ToList());
                    Sort = fields;
                    // Collected separately and swapped in at the end, because the loop still reads
                    // the old pairs.
                    Dictionary<DataRow, DataRow> newOldRows = new Dictionary<DataRow, DataRow>();
                    foreach (DataRowView drv in dataView)
                    {
                        DataRow drNew = tmpTable.NewRow();
                        foreach (DataColumn col in tmpTable.Columns)
                        {
                            if (dt.Columns.Contains(col.ColumnName))
                                drNew[col.ColumnName] = drv[col.ColumnName];
                        }
                        tmpTable.Rows.Add(drNew);
                        DataRow old;
                        // A row that was never copied points to itself.
                        newOldRows.Add(drNew, _bidData._newOldRows.TryGetValue(drv.Row, out old) ? old : drv.Row);
                    }
                    _bidData._newOldRows.Clear();
                    foreach (var pair in newOldRows)
                        _bidData._newOldRows.Add(pair.Key, pair.Value);
                    _bidData.ShowTmpTable(tmpTable);
                }
            }
            catch (Exception e)
            {
                // After a failure Sort is emptied, so a later restore does not repeat the failing
                // sort.
                Sort = new List<string>();
                DebugUtils.WriteLine(" SortDataGridView(List<String> fields) ", e);
            }
        }

        /// <summary>
        /// Shows, below the selected node, only the rows of the given elements.
        /// </summary>
        public void ShowSelectedElements(List<ElementInfoCS> elements)
        {
            TreeNode node = _bidData.treeView.SelectedNode ?? (_bidData.treeView.Nodes.Count > 0 ? _bidData.treeView.Nodes[0] : null);
            if (node == null) return;
            // ViewGridRows rebuilds the rows from the tree, so the old copy pairs are dropped
            // first.
            _bidData._newOldRows.Clear();
            DataTable tmpDt = _bidData.GetTmpTable();
            _bidData.ViewGridRows(tmpDt, node, elements);
            _bidData.ShowTmpTable(tmpDt);
        }

        /// <summary>
        /// True when every key of the list has the element's value, read as the tree and the
        /// saved filters read it.
        /// </summary>
        public bool CheckElement(List<KeyValue> list, ElementInfoCS elementInfo)
        {
            // A null list, and an empty one too, accepts every element.
            if (list == null) return true;
            foreach (KeyValue keyValue in list)
            {
                if (ElementInfoCS.GetValueString(elementInfo, keyValue.Key, null) != keyValue.Value)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True when the row passes the tree filter and the grid filter.
        /// </summary>
        public bool CheckRowFilter(DataRow row, DataTable dt)
        {
            try
            {
                // Both lists must pass; an exception counts as a rejection.
                return CheckRowFilter(RowFilter, dt, row) && CheckRowFilter(RowFilterGrid, dt, row);
            }
            catch (Exception exc)
            {
                DebugUtils.WriteLine(" CheckRowFilter(DataRow row)  ", exc);
            }
            return false;
        }

        private static bool CheckRowFilter(List<KeyValue> list, DataTable dt, DataRow row)
        {
            if (list != null)
            {
                foreach (KeyValue keyValue in list)
                {
                    // A key without a matching column rejects the row.
                    if (!dt.Columns.Contains(keyValue.Key))
                        return false;
                    // Compares by ToString, so DBNull matches only "".
                    if (row[keyValue.Key].ToString() != keyValue.Value)
                        return false;
                }
            }
            return true;
        }
    }
}
