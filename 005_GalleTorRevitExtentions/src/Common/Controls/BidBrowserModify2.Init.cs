/*
 * Initialization and shared behaviour for a WinForms user control that shows a DataTable of Revit
 * element data as a grouping tree beside a grid. The constructor keeps grouping, export, table
 * drawing and the grid context menu disabled until an Init overload runs. The longer overloads
 * store element lists, documents and interference data, then all hand off to the three-argument
 * Init, which loads the grouping filter from the controller, rebuilds the tree and enables the
 * controls. Group names from the filter are turned into ElementFieldGroups flags, so the table is
 * refilled only for groups added since the stored selection. CollectUiData and SetUiData bracket a
 * regrouping: the first snapshots sort, row filter and current cell, and the second reapplies them
 * once the tree is rebuilt.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GalleTor.DebugUtilities;
using GalleTor.ElementExtentions;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.Global;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Forms;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.UniformatClasificationReader;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.Export;
using Ac.Mui;
using ElementFilter = GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.ElementFilter;
using ParameterInfo = GalleTor.ElementExtentions.ParameterInfo;

#endregion

namespace GalleTor.Revit.Extentions.Common.Controls
{
    public partial class BidBrowserModify2 : UserControl
    {
        public List<OpeningInfo> allOpenings = new List<OpeningInfo>();
        private int emptySpatialElementId = -1234567890;
        /// <summary>
        /// Keys are the integer values of element ids, filled from the keys of ElementsDictionary
        /// by the interference-aware Init overload; the field is never cleared there, so repeated
        /// Init calls add to it.
        /// </summary>
        public Dictionary<int, Element> mainInterferenceCheckElements = new Dictionary<int, Element>();
        public List<string> Sort = new List<string>();
        /// <summary>
        /// Reapplied through SetData in SetUiData, while RowFilterGrid below is reapplied through
        /// FilterByCells.
        /// </summary>
        public List<KeyValue> RowFilter = new List<KeyValue>();
        public List<KeyValue> RowFilterGrid = new List<KeyValue>();
        /// <summary>
        /// ColumnIndex and RowIndex hold the cell remembered by CollectUiData; -1 means none, and
        /// SetUiData resets both to -1 after use.
        /// </summary>
        public int ColumnIndex = -1;
        public int RowIndex = -1;

        public string Column_Code = UniformatClasificationReader.GlobalParameters.Column_Code;

        /// <summary>
        /// Snapshot of RowFilter taken by CollectUiData and cleared by SetUiData, so it only lives
        /// across one regrouping.
        /// </summary>
        public List<KeyValue> _rowFilterTmp = new List<KeyValue>();
        public bool isFlat = true;
        public bool RefreshDataNeeded = true;
        /// <summary>
        /// Snapshot of Sort with the same lifetime as _rowFilterTmp.
        /// </summary>
        private List<string> _sortTmp = new List<string>();

        public BidBrowserModify2()
        {
            InitializeComponent();
            try
            {
                // The draw-table button starts hidden; any exception here is swallowed so
                // construction carries on.
                if (buttonDrawTable != null)
                {
                    buttonDrawTable.Visible = false;
                }
            }
            catch
            {
            }
            // Localization and the lookup dictionaries are set up only at run time; the buttons
            // and context menu are disabled until Init enables them, so they cannot act on a
            // missing table or controller.
            if (!DesignMode)
            {
                Localization.SetControlsText(this);
                SetMenuItemsMultiLanguage();
                // These dictionaries are created only here; Init reuses them rather than replacing
                // them.
                _treeRows = new Dictionary<TreeNode, List<DataRow>>();
                _newOldRows = new Dictionary<DataRow, DataRow>();
                _columnsWidths = new Dictionary<string, int>();
                buttonConfigureGrouping.Enabled = false;
                buttonExport2Excel.Enabled = false;
                buttonDrawTable.Enabled = false;
                cmGrid.Enabled = false;
            }

        }

        private void SetMenuItemsMultiLanguage()
        {
            menuItemDeleteRows.Text = Localization.GetString("menuItemDeleteRows");
            menuItemChangeValue.Text = Localization.GetString("menuItemChangeValue");
            menuItemSelectColumn.Text = Localization.GetString("menuItemSelectColumn");
            menuItemSort.Text = Localization.GetString("menuItemSort");
            menuItemFilterBySelectedData.Text = Localization.GetString("menuItemFilterBySelectedData");
            menuItemDistinctValues.Text = Localization.GetString("menuItemDistinctValues");
            menuItemRemoveFilter.Text = Localization.GetString("menuItemRemoveFilter");
            menuItemCopyToClipboard.Text = Localization.GetString("menuItemCopyToClipboard");
        }

        public void setRowCount()
        {
        }

        // Events

        public event EventHandler BeforeSelectColumns;

        public event EventHandler AfterSelectColumns;

        public event EventHandler RowCountChanged;

        public event EventHandler AfterDeletedAllOfSelected;

        public event EventHandler BeforeDelete;

        public event EventHandler AfterDelete;

        public event EventHandler<Common.EventHandlers.ListOfObjectsEventArgs> SetRowFilterEvent;

        public event EventHandler<Common.EventHandlers.BidBrowserSortDataEventArgs> SortDataEvent;


        /// <summary>
        /// Stores the table, application and controller and takes the document from the active UI
        /// document. If reading or deserializing the filter throws, _filter, _filterSelected and
        /// _groupFields keep whatever they held before, and the tree is still rebuilt. UpdateTree
        /// runs after _groupFields is set, so the tree uses the current grouping fields.
        /// </summary>
        public virtual void Init(UIApplication uiApp, DataTable dataTable, BidBrowserControler controler)
        {
            _dataTable = dataTable;

            _uiApp = uiApp;
            _controler = controler;
            _document = _uiApp.ActiveUIDocument.Document;
            _uidoc = new UIDocument(_document);

            try
            {
                controler.GetFilter(out _filter, out _filterSelected);
                _groupFields = _filter.DeserializeSelected().Fields;
            }
            catch
            {
            }
            UpdateTree();
            buttonConfigureGrouping.Enabled = true;
            buttonExport2Excel.Enabled = true;
            buttonDrawTable.Enabled = true;
            cmGrid.Enabled = true;
        }

        /// <summary>
        /// Sets the visible columns first so they are in place when the shared Init rebuilds the
        /// tree.
        /// </summary>
        public void Init(UIApplication uiApp, DataTable dataTable, List<string> visibleColumns,
                         BidBrowserControler controler)
        {
            _visibleColumns = visibleColumns;
            Init(uiApp, dataTable, controler);
        }

        /// <summary>
        /// Also stores the element list and documents that FillMoreElementInfoIfNeeded later passes
        /// to RefillDataTable.
        /// </summary>
        public void Init(UIApplication uiApp, DataTable dataTable, List<string> visibleColumns,
                         BidBrowserControler controler, List<ElementInfoCS> elements,
                         List<Document> allDocuments)
        {
            _allDocuments = allDocuments;
            _elements = elements;
            _visibleColumns = visibleColumns;
            Init(uiApp, dataTable, controler);
        }

        /// <summary>
        /// Interference-aware overload: stores the element-to-elements map, the element-space map
        /// and the run manager, and indexes the map's key elements by id before the shared Init
        /// runs.
        /// </summary>
        public void Init(UIApplication uiApp, DataTable dataTable, List<string> visibleColumns,
                         BidBrowserControler controler, List<ElementInfoCS> elements,
                         Dictionary<Element, List<Element>> elementsDictionary,
                         List<Document> allDocuments, Dictionary<int, int> elementSpaceDictionary,
                         Common.InterferenceCheck.WithTable.I_InterferenceRun InterferenceRunManager)
        {
            _allDocuments = allDocuments;
            _elements = elements;
            ElementsDictionary = elementsDictionary;
            this.elementSpaceDictionary = elementSpaceDictionary;
            this.InterferenceRunManager = InterferenceRunManager;

            // For a duplicate id the element seen first stays; an entry that throws is skipped
            // without stopping the loop.
            if (ElementsDictionary != null && ElementsDictionary.Count > 0)
            {
                if (mainInterferenceCheckElements == null)
                {
                    mainInterferenceCheckElements = new Dictionary<int, Element>();
                }

                foreach (KeyValuePair<Element, List<Element>> keyValuePair in ElementsDictionary)
                {
                    try
                    {
                        if (keyValuePair.Key.Id != null)
                        {
                            if (!mainInterferenceCheckElements.ContainsKey(keyValuePair.Key.Id.IntegerValue))
                            {
                                mainInterferenceCheckElements.Add(keyValuePair.Key.Id.IntegerValue, keyValuePair.Key);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            _visibleColumns = visibleColumns;
            Init(uiApp, dataTable, controler);
        }

        public UIApplication UiApp
        {
            get { return _uiApp; }
            set { _uiApp = value; }
        }

        /// <summary>
        /// Read-only access; the map itself is created once in the constructor.
        /// </summary>
        public  Dictionary<DataRow, DataRow> NewOldRows
        {
            get { return _newOldRows; }
        }

        public ContextMenuStrip GridContextMenu
        {
            get { return cmGrid; }
        }

        public DataGridView DataGridView
        {
            get { return dataGridView; }
        }

        public DataTable DataTable
        {
            get { return _dataTable; }
            set { _dataTable = value; }
        }

        public List<string> GroupFields
        {
            get { return _groupFields; }
        }

        public ElementFilterSelected FilterSelected
        {
            get { return _filterSelected; }
        }

        public Button GenericButton
        {
            get { return btGeneric; }
        }

        public Button GenericButton1
        {
            get { return btGeneric1; }
        }

        public Button ConfigureGroupingButton
        {
            get { return buttonConfigureGrouping; }
        }

        public TreeView TreeView
        {
            get { return treeView; }
        }

        public string TreeViewRootName { get; set; }

        /// <summary>
        /// Returns each column that owns at least one selected cell, once, in the order the
        /// selected cells are listed; an empty list when nothing is selected.
        /// </summary>
        public List<DataGridViewColumn> GetSelectedColumns()
        {
            return
                dataGridView.SelectedCells.Cast<DataGridViewCell>().Select(x => x.OwningColumn).Distinct().ToList();
        }

        /// <summary>
        /// Export runs only when the grid is bound to data.
        /// </summary>
        public virtual void buttonExport2Excel_Click(object sender, EventArgs e)
        {
            if (dataGridView != null && dataGridView.DataSource != null)
            {
                Excel.ExportToExcel(dataGridView);
            }
        }

        private void miCopyToClipboard_Click(object sender, EventArgs e)
        {
            // The clipboard is cleared even when nothing is selected, so an earlier copy cannot be
            // pasted afterwards.
            Clipboard.Clear();
            if (dataGridView.SelectedCells.Count > 0)
            {
                Clipboard.SetDataObject(dataGridView.GetClipboardContent());
            }
        }

        /// <summary>
        /// Takes the first distinct column among the selected cells and selects that column's cell
        /// in every row, adding to the existing selection. The before and after events fire even
        /// when no cell is selected.
        /// </summary>
        private void miSelectColumn_Click(object sender, EventArgs e)
        {
            if (BeforeSelectColumns != null)
            {
                BeforeSelectColumns(sender, e);
            }

            DataGridViewColumn column =
                dataGridView.SelectedCells.Cast<DataGridViewCell>()
                    .Where(x => x.OwningColumn != null)
                    .Select(x => x.OwningColumn)
                    .Distinct()
                    .FirstOrDefault();
            
            if (column != null)
            {
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    row.Cells[column.Index].Selected = true;    
                }
            }
            if (AfterSelectColumns != null)
            {
                AfterSelectColumns(sender, e);
            }
        }

        /// <summary>
        /// Replays the tree's AfterSelect handler for the current node, so the grid is rebuilt from
        /// the selected node rather than only repainted.
        /// </summary>
        public void Refresh()
        {
            var args = new TreeViewEventArgs(treeView.SelectedNode);
            treeView_AfterSelect(treeView, args);
        }

        private void miRemoveFilter_Click(object sender, EventArgs e)
        {
            var args = new TreeViewEventArgs(treeView.SelectedNode);
            // The flag is set before the handler runs so that it resets the grid-level row filter;
            // the row count is then sent as the sender of RowCountChanged with null arguments.
            _resetRowFilterGrid = true;
            treeView_AfterSelect(sender, args);

            if (RowCountChanged != null)
            {
                RowCountChanged(dataGridView.Rows.Count, null);
            }
        }

        /// <summary>
        /// Reads the filter from the controller into locals, not fields, and compares it with the
        /// stored _filterSelected, so the result is only the groups chosen since that selection was
        /// stored.
        /// </summary>
        public ElementFieldGroups GetSelectedGrouping()
        {
            ElementFilterSelected filterSelected;
            ElementFilter filter;
            _controler.GetFilter(out filter, out filterSelected);
            ElementFieldGroups newlyAddedGroups = GetNewlyAddedGroups(filterSelected.Groups);
            return newlyAddedGroups;
        }

        /// <summary>
        /// Same controller read as GetSelectedGrouping, but returns the flags for every selected
        /// group.
        /// </summary>
        public ElementFieldGroups GetSelectedGroups()
        {
            ElementFilterSelected filterSelected;
            ElementFilter filter;
            _controler.GetFilter(out filter, out filterSelected);
            ElementFieldGroups allGroups = GetAllGroups(filterSelected.Groups);
            return allGroups;
        }

        /// <summary>
        /// Refills the table only when groups were added. The parameter dictionaries start empty,
        /// the cross-reference dictionary is a copy of the empty one, and the refilled table
        /// replaces _dataTable before the tree is rebuilt.
        /// </summary>
        public void FillMoreElementInfoIfNeeded(object sender, EventArgs e)
        {
            ElementFilterSelected filterSelected;
            ElementFilter filter;
            _controler.GetFilter(out filter, out filterSelected);
            ElementFieldGroups newlyAddedGroups = GetNewlyAddedGroups(filterSelected.Groups);
            if (newlyAddedGroups != ElementFieldGroups.None)
            {
                var etdt = new ElementsToDataTable(false);
                var paramsDatas = new Dictionary<string, ParameterInfo>();
                var parameters = new HashSet<string>();
                var paramsDatasxRef = new Dictionary<string, ParameterInfo>(paramsDatas);
                var CommonParameterInfos = new List<ParameterInfo>();

                _dataTable = etdt.RefillDataTable(_elements, parameters, ref paramsDatas, ref paramsDatasxRef,
                                                  _allDocuments, true, _dataTable, newlyAddedGroups, _allDocuments);
                UpdateTree();
            }
        }

        /// <summary>
        /// Each name not already in _filterSelected.Groups is mapped to its flag by exact,
        /// case-sensitive match; unknown names add nothing and an empty list gives None. Example:
        /// stored groups ["Common"] and list ["Common","Host","Costs"] give Host | Costs.
        /// _filterSelected must be set, which Init or the grouping button does.
        /// </summary>
        public ElementFieldGroups GetNewlyAddedGroups(List<string> groupList)
        {
            var retValue = ElementFieldGroups.None;
            foreach (string groupName in groupList)
            {
                if (!_filterSelected.Groups.Contains(groupName))
                {
                    if (groupName == "Architectural")
                    {
                        retValue = retValue | ElementFieldGroups.Architectural;
                    }
                    if (groupName == "Common")
                    {
                        retValue = retValue | ElementFieldGroups.Common;
                    }
                    if (groupName == "Host")
                    {
                        retValue = retValue | ElementFieldGroups.Host;
                    }
                    if (groupName == "Mechanical")
                    {
                        retValue = retValue | ElementFieldGroups.Mechanical;
                    }
                    if (groupName == "Costs")
                    {
                        retValue = retValue | ElementFieldGroups.Costs;
                    }
                    if (groupName == "Assembly")
                    {
                        retValue = retValue | ElementFieldGroups.Assembly;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Like GetNewlyAddedGroups without the comparison: ["Host","Foo"] gives Host, and an empty
        /// list gives None.
        /// </summary>
        public ElementFieldGroups GetAllGroups(List<string> groupList)
        {
            var retValue = ElementFieldGroups.None;
            foreach (string groupName in groupList)
            {
                if (groupName == "Architectural")
                {
                    retValue = retValue | ElementFieldGroups.Architectural;
                }
                if (groupName == "Common")
                {
                    retValue = retValue | ElementFieldGroups.Common;
                }
                if (groupName == "Host")
                {
                    retValue = retValue | ElementFieldGroups.Host;
                }
                if (groupName == "Mechanical")
                {
                    retValue = retValue | ElementFieldGroups.Mechanical;
                }
                if (groupName == "Costs")
                {
                    retValue = retValue | ElementFieldGroups.Costs;
                }
                if (groupName == "Assembly")
                {
                    retValue = retValue | ElementFieldGroups.Assembly;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Reloads the filter into the fields and opens the dialog with the button's caption, so
        /// sender must be a Button. On OK the UI state is snapshotted, the group fields are read
        /// again, the tree is rebuilt, the after-events fire, with AfterConfigureQuantity receiving
        /// the data table as sender, and the state is restored. On any other result
        /// ConfigureGroupingOK stays false and the tree is left as it was.
        /// </summary>
        protected virtual void buttonConfigureGrouping_Click(object sender, EventArgs e)
        {
            if (BeforeConfigure != null)
            {
                BeforeConfigure(sender, e);
            }
            ConfigureGroupingOK = false;
            _controler.GetFilter(out _filter, out _filterSelected);
            var frm = new BIDGUI.Forms.FormSortDgv(_filter, _filterSelected, ((Button) sender).Text);
            frm.ShowDialog();
            if (frm.DialogResult == DialogResult.OK)
            {
                CollectUiData();

                _groupFields = _filter.DeserializeSelected().Fields;
                UpdateTree();
                ConfigureGroupingOK = true;

                if (AfterConfigure != null)
                {
                    AfterConfigure(sender, e);
                }

                if (AfterConfigureQuantity != null)
                {
                    AfterConfigureQuantity(_dataTable, e);
                }

                SetUiData();
            }
        }

        public void CollectUiData()
        {
          // Clones are taken so that changes to Sort and RowFilter while the tree is rebuilt do
          // not alter the snapshot.
          _sortTmp = StringUtils.Clone(Sort);
          _rowFilterTmp = KeyValue.Clone(RowFilter);
            
            // Remembers the first selected cell; with no selection, indexing SelectedCells throws,
            // the indices become -1 and the error is logged.
            try
            {
                ColumnIndex = dataGridView.SelectedCells[0].ColumnIndex;
                RowIndex = dataGridView.SelectedCells[0].RowIndex;
            }
            catch (Exception ex)
            {
                ColumnIndex = -1;
                RowIndex = -1;
                DebugUtils.WriteLine(" CollectUiData() ", ex);
            }
        }

        /// <summary>
        /// Reapplies the snapshot in this order: row filter, grid-level cell filter, sort, then
        /// current cell.
        /// </summary>
        public void SetUiData()
        {
            try
            {
                // The row filter is restored only when the snapshot holds entries;
                // DataSettingsStarted is cleared before SetData.
                if (_rowFilterTmp.Count > 0)
                {
                    RowFilter = KeyValue.Clone(_rowFilterTmp);
                    DataSettingsStarted = false;
                    SetData();
                }

                try
                {
                    // A failure while reapplying the grid-level filter is ignored so sorting and
                    // cell restore still run.
                    if (RowFilterGrid.Count > 0)
                    {
                        FilterByCells(RowFilterGrid);
                    }
                }
                catch
                {
                }

                if (_sortTmp.Count > 0)
                {
                    Sort = StringUtils.Clone(_sortTmp);
                    SortDataGridView(Sort);
                }
              // Clearing the snapshots makes a later SetUiData without a new CollectUiData restore
              // nothing.
              _sortTmp = new List<string>();
              _rowFilterTmp = new List<KeyValue>();

                // The remembered cell is restored only if both indices were recorded; if the
                // rebuilt grid no longer has that row or column, the exception is ignored and no
                // cell is set.
                if (ColumnIndex >= 0 && RowIndex >= 0)
                {
                    try
                    {
                        dataGridView.CurrentCell = dataGridView.Rows[RowIndex].Cells[ColumnIndex];
                    }
                    catch
                    {
                    }
                }
                ColumnIndex = -1;
                RowIndex = -1;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" SetUiData() ", ex);
            }
        }
    }
}
