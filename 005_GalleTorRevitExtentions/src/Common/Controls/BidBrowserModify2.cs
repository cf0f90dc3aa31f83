/*
 * Holds the shared state of a browser control that pairs a TreeView with a DataGridView bound to a
 * DataTable of Revit element rows, along with its openings-related setup, row deletion and
 * relation lookups. The Init methods store the UI application, active document, controller and
 * filter, add required bookkeeping columns to the visible-column list, and enable the grouping,
 * export and draw-table buttons and the grid context menu. Deleting selected rows removes each
 * bound DataRow together with its paired row from _newOldRows, can delete the linked Revit
 * elements through handlers, and then calls UpdateTree. In a modeless form this work goes through
 * a named task executor inside a transaction. InitJoinTable builds ElementRelations, and the
 * lookup methods use it to resolve related rows by unique id or opening id.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers;
using GalleTor.Revit.Extentions.Common.Controls.Modify3;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces;
using GalleTor.Revit.Extentions.DrawDataTable;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Revit.Extentions.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Ac.Gui.Forms;
using Ac.Mui;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.Common.InterferenceCheck.WithTable;
using GalleTor.Revit.Extentions.UniformatClasificationReader;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Geometry;
using GalleTor.Utilities;
#endregion
namespace GalleTor.Revit.Extentions.Common.Controls
{
  public partial class BidBrowserModify2 : UserControl
  {
    /// <summary>
    /// Created in InitOpenings from the document passed as currentDocument, not from the active
    /// document.
    /// </summary>
    public OpeningsProjectInfoPersistence _openingsPersistance;
    /// <summary>
    /// Replaced on every InitOpenings call with the list the caller passes in.
    /// </summary>
    public List<GalleTor.ElementExtentions.DocumentInfo> SelectedLinkedDocumentInformationData = null;
    /// <summary>
    /// Built by InitJoinTable with two untyped, and therefore string, columns, ElementID and
    /// JoinsToElementID; the GetRelatedRows methods read it and need InitJoinTable to have run
    /// first.
    /// </summary>
    public DataTable ElementRelations = null;
    public DataTable AdditionalInfo = null;
    CheckBox _checkBoxInverseTreeDependence = null;
    #region internal class to preserve the state of TreeView Elements selection in child objects
    /// <summary>
    /// Static, so every instance of the control shares this one dictionary.
    /// </summary>
    static Dictionary<string, bool> _selectedClashDepenedence = new Dictionary<string, bool>();
    /// <summary>
    /// InitOpenings sets this to a ShowDataTableOpenings instance with showHostRows turned on.
    /// </summary>
    public IDislapayDataTable _displayDTController = null;
    /// <summary>
    /// InitOpenings creates an OpeningsTreeView when this is null; an existing OpeningsTreeView or
    /// OpeningsTreeViewReverse is kept and pointed back at this control.
    /// </summary>
    public ITreeViewController treeViewController = null;
     List<Document> _allDocuments;
    public List<ElementInfoCS> _elements = null;
    public List<ParameterInfo> _allParameters = null;
    public List<ParameterInfo> _selectedParameter = null;
    public Dictionary<Element, List<Element>> ElementsDictionary = null;
    public Dictionary<int, int> elementSpaceDictionary = null;
    public GalleTor.Revit.Extentions.Common.InterferenceCheck.WithTable.I_InterferenceRun InterferenceRunManager = null;
    public GalleTor.Revit.Extentions.Common.InterferenceCheck.WithTable.I_InterferenceRun InterferenceRunManagerTable = null;
    public ParameterDataManager ParameterData;
    public DataTable _dataTable = null;

    public bool DataSettingsStarted;
    public bool SortTreeView ;
    #endregion internal class to preserve the state of TreeView Elements selection in child objects

    #region private methods

    #region Event delegates

    public EventHandler BeforeConfigure = null;
    public EventHandler AfterConfigure = null;
    public EventHandler AfterConfigureQuantity = null;


    public event EventHandler OpeningsCommandBeforeStarted = null;
    public event EventHandler OpeningsCommandAfterFinished = null;
    public event EventHandler OpeningdCommandCanceled = null;
    public event EventHandler OpeningsCommandError = null;
    public event DataRowChangeEventHandler RowDeleted = null;
    /// <summary>
    /// Applied to the collected element set just before DeleteElements, and only when a RowDeleted
    /// handler is attached; it may return a smaller set.
    /// </summary>
    public Func<ElementSet, ElementSet> FilterElementsForDelete = null;
    #endregion

    #region OpeninsControler Events
    public bool SelectAllRowsAfterTreeViewSelectionChanged;
    /// <summary>
    /// Raised before any row is collected for deletion.
    /// </summary>
    public event EventHandler DeleteRowActionStarted;
    /// <summary>
    /// Raised once after the last selected row is deleted, and raised again on the failure path
    /// after rollback.
    /// </summary>
    public event EventHandler DeleteRowAction;
    /// <summary>
    /// Raised after the element deletion step and before the progress window closes.
    /// </summary>
    public event EventHandler DeleteRowActionFinished;
    #endregion OpeninsControler Events

    #region ListOfObjectsSelect
    public delegate void ListOfObjectsEventHandler(List<Element> selection);
    private ListOfObjectsEventHandler SelectionChangedEvent;
    /// <summary>
    /// The custom add and remove accessors combine handlers into the private SelectionChangedEvent
    /// field, so the class can invoke that delegate directly.
    /// </summary>
    public event ListOfObjectsEventHandler ListOfObjectsSelectedChanged
    {
      add
      {
        SelectionChangedEvent = (ListOfObjectsEventHandler)System.Delegate.Combine(this.SelectionChangedEvent, value);
      }
      remove
      {
        SelectionChangedEvent = (ListOfObjectsEventHandler)System.Delegate.Remove(this.SelectionChangedEvent, value);
      }
    }
    public bool initTransaction4Modless = false;
    #endregion ListOfObjectsSelect

    #region Sort data in Datagridview and in DataTable Events and custom declarations
    public delegate void SortDataEventHandler(object sender, EventArgs e, string columnName);
    private SortDataEventHandler sortDataChanged;
    /// <summary>
    /// Uses the same accessor pattern and stores handlers in the private sortDataChanged field.
    /// </summary>
    public event SortDataEventHandler SortDataChanged
    {
      add
      {
        sortDataChanged = (SortDataEventHandler)System.Delegate.Combine(this.sortDataChanged, value);
      }
      remove
      {
        sortDataChanged = (SortDataEventHandler)System.Delegate.Remove(this.sortDataChanged, value);
      }
    }

    #endregion Sort Events and custom declarations

    #region Assembly extensions
    public bool UniformatReader = false;
    public List<UniformatEntry> UniformatEntries = null;
    public List<UniformatEntry> CCSSEntries = null;
    #endregion Assembly Extensions

    #region Constructors utilities
    public TreeSearchText treeSearch;
    #endregion Constructors utilities


    protected bool ConfigureGroupingOK = false;
    protected UIApplication _uiApp = null;
    public BidBrowserControler _controler = null;

    // key is a treenode in the browser, value is the grid rows that the node is representing
    // this is used for additional backup selecting that is not natively supported in the
    // tree view object
    public Dictionary<TreeNode, List<DataRow>> _treeRows = null;
    public BIDGUI.BidDataFormInfoPersistance.ElementFilter _filter = null;
    public ElementFilterSelected _filterSelected = null;
    public List<string> _groupFields = null;
    /// <summary>
    /// Maps each grid-bound row (the key) to its paired row. The delete path looks up every
    /// selected row here, so a missing key throws KeyNotFoundException and sends the delete into
    /// its rollback branch.
    /// </summary>
    private Dictionary<DataRow, DataRow> _newOldRows = null;

    /// <summary>
    /// The Init methods add bookkeeping columns to this list in place, so the caller's list object
    /// gets changed too.
    /// </summary>
    public List<string> _visibleColumns;
    protected Document _document;
    public UIDocument _uidoc;
    public Dictionary<string, int> _columnsWidths;
    private bool sorted = false; // A flag to control the sorting event (whether is fired or not.)

    public bool _resetRowFilterGrid = false;

    #region Datagridview utility methods

    private List<DataGridViewCell> selected;

    #endregion

    #region overidden UserControlMethods
      #endregion
    #endregion private methods

    #region events

    public bool SelectingAllRows = false;
     #endregion

    #region EVENT SETTINGS

    public Func<DataGridView, bool> changeValueCustom;
     #endregion

    #region Designer controls
    private System.ComponentModel.IContainer components = null;
    public System.Windows.Forms.TreeView treeView;
    public System.Windows.Forms.DataGridView dataGridView;
    public System.Windows.Forms.ContextMenuStrip cmGrid;
    public System.Windows.Forms.Button btGeneric;
    public System.Windows.Forms.Button btGeneric1;
    public System.Windows.Forms.Button buttonExport2Excel;
    public System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    public System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.ToolStripMenuItem menuItemCopyToClipboard;
    public System.Windows.Forms.ToolStripMenuItem menuItemSelectColumn;
    private System.Windows.Forms.ToolStripMenuItem menuItemFilterBySelectedData;
    private System.Windows.Forms.ToolStripMenuItem menuItemRemoveFilter;
    private System.Windows.Forms.ToolStripMenuItem menuItemDistinctValues;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    public System.Windows.Forms.Button buttonDrawTable;
    public System.Windows.Forms.Button buttonConfigureGrouping;
    private System.Windows.Forms.ToolStripMenuItem menuItemSort;
    private System.Windows.Forms.ToolStripMenuItem menuItemCreateAssembly;
    public System.Windows.Forms.ImageList imageList;
    public System.Windows.Forms.TableLayoutPanel tableLayoutPanelGrouping;
    public System.Windows.Forms.TableLayoutPanel tableLayoutPanelButtons;
    public System.Windows.Forms.ToolStripMenuItem menuItemChangeValue;
    public System.Windows.Forms.ToolStripMenuItem menuItemDeleteRows;
    public System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    public System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    public System.Windows.Forms.TableLayoutPanel tableLayoutPanelLeftSide;
    #endregion

     #region public methods
    #region OLD Events methods

    #endregion OLD Events methods
    #region Load/Reload data methods

    #endregion Load/Reload data methods
    #region Assembly methods

    #endregion Assembly methods

    #region Public Custom Methods

    /// <summary>
    /// Decides whether the host form is modeless and, if so, gets the named task executor. It then
    /// turns off the grid's new-row placeholder and opens TableDataFormatForm modally with that
    /// executor.
    /// </summary>
    public virtual void buttonDrawTable_Click(object sender, EventArgs e)
    {
      #region TaskManager
      bool ModelessTaskManager = false;
      var modalForm = this.FindForm();
      // A missing parent form is handled like a modal one, so no executor is created and
      // ExecutorForm stays null.
      if (modalForm != null && !modalForm.Modal )
      {
        ModelessTaskManager = true;
      }
      System.Action<System.Action> ExecutorForm = null;
      if (ModelessTaskManager)
      {
        ExecutorForm = TaskExecutor.GetModellesTaskExecutor("GalleTor.Revit.Extentions.Modeless_Task_Executor");
      }
      #endregion
      dataGridView.AllowUserToAddRows = false;
      TableDataFormatForm tdForm = new TableDataFormatForm(dataGridView, _uiApp, ExecutorForm);
      tdForm.initTransaction4Modless = ModelessTaskManager;
      tdForm.ShowDialog();
    }

    /// <summary>
    /// A modeless host form queues the delete through the named task executor, and nothing runs if
    /// that lookup returns null. A modal form runs the delete at once on the calling thread.
    /// </summary>
    private void miDeleteRows_Click(object sender, EventArgs e)
    {
      #region Modeless
      var mForm = this.FindForm();
      if (!mForm.Modal)
      {
        var ExecutorForm = TaskExecutor.GetModellesTaskExecutor("GalleTor.Revit.Extentions.Modeless_Task_Executor");
        ExecutorForm?.Invoke(()=>miDeleteRows_ClickTask(sender, e));
      }
      else
      {
        miDeleteRows_ClickTask(sender, e);
      }
      #endregion
    }
    /// <summary>
    /// Deletes the selected grid rows and their paired rows and can also delete the linked Revit
    /// elements. On any exception it rolls back the transaction and restores the rows it has
    /// already deleted.
    /// </summary>
    private void miDeleteRows_ClickTask(object sender, EventArgs e)
    {
      // With no selected rows, nothing happens and no events are raised.
      if (dataGridView.SelectedRows.Count > 0)
      {
        Transaction trans = null;
        // Records each deleted row together with its paired row, so the catch block can undo
        // exactly what was done.
        var deletedPairs = new List<KeyValuePair<DataRow, DataRow>>();
        try
        {
          #region Modeless
          var mForm = this.FindForm();
          if (!mForm.Modal)
          {
            // Opens the transaction only for a modeless form and names it after the form's
            // caption; in the modal case trans stays null.
            trans = TransactionUtilities.Start(_document, mForm.Text);
          }
          #endregion
          DeleteRowActionStarted?.Invoke(sender, e);
          // Copies the selected rows into a list first, so the deletion loop below works on a
          // fixed set.
          var toDelete = new List<DataRow>(dataGridView.SelectedRows.Count);
          var elementSet = new ElementSet();

          // Walk the selected grid rows, keeping each bound DataRow for deletion. An element from
          // the hidden "ZALTEZAElementHid" column is collected only when a RowDeleted handler is
          // attached and that column exists.
          foreach (DataGridViewRow row in dataGridView.SelectedRows)
          {
            toDelete.Add(((DataRowView)row.DataBoundItem).Row);
            if (RowDeleted != null && row.DataGridView.Columns.Contains("ZALTEZAElementHid"))
            {
              // The hidden cell may hold either a bare Element or an ElementInfoCS that wraps one;
              // each case is checked separately, and a failed Insert is ignored.
              if (row.Cells["ZALTEZAElementHid"].Value is Element)
              {
                var e1 = row.Cells["ZALTEZAElementHid"].Value as Element;
                if (e != null)
                {
                  try
                  {
                    elementSet.Insert(e1);
                  }
                  catch
                  {
                  }
                }
              }

              if (row.Cells["ZALTEZAElementHid"].Value is ElementInfoCS)
              {
                var e1 = row.Cells["ZALTEZAElementHid"].Value as ElementInfoCS;
                if (e1 != null && e1.Element != null)
                {
                  try
                  {
                    elementSet.Insert(e1.Element);
                  }
                  catch
                  {
                  }
                }
              }
            }
          }
          DataTable dataTable = (DataTable)dataGridView.DataSource;
          // The progress window stays open for the whole loop and is hidden on both the success
          // path and the failure path.
          Progress.Show(Localization.GetString("messageBoxCaptionDeletingElements"), true);
          Progress.ProgressMargue();
          // count equals the number of rows, so DeleteRowAction fires only when i reaches the last
          // index; for 3 selected rows it fires once, after i = 2.
          int count = toDelete.Count;
          int totalCount = toDelete.Count;
          for (int i = 0; i < toDelete.Count; i++)
          {
            Progress.SetComment(string.Format(Localization.GetString("messageDeletingElement"), (i + 1).ToString(), totalCount));
            // Finds the paired row before any change is made, so a missing mapping throws before
            // this row is deleted.
            var drGrid = this._newOldRows[toDelete[i]];
            deletedPairs.Add(new KeyValuePair<DataRow, DataRow>(toDelete[i], drGrid));
            // Removes the mapping before the rows are deleted, and the catch block puts it back
            // for every recorded pair.
            _newOldRows.Remove(toDelete[i]);
            drGrid.Delete();
            toDelete[i].Delete();
            if ((count - 1 == i) && (DeleteRowAction != null))
            {
              DeleteRowAction(sender, e);
            }
          }

          // Revit elements are deleted only when a RowDeleted handler is attached; without one,
          // only the table rows are removed.
          if (RowDeleted != null)
          {
            if (FilterElementsForDelete != null)
            {
              elementSet = FilterElementsForDelete(elementSet);
            }
            DeleteElements(elementSet);
          }

          if (DeleteRowActionFinished != null)
          {
            DeleteRowActionFinished(sender, e);
          }
          Progress.Hide();
          // UpdateTree runs before the commit, so an exception thrown by the events, the element
          // deletion or the tree update still reaches the rollback.
          UpdateTree();
          #region Modeless
          if (null != trans)
          {
            TransactionUtilities.Commit(trans);
          }
          #endregion
        }
        catch (Exception ex)
        {
          #region Modeless
          // Rolls back the transaction that the modeless branch started above.
          TransactionUtilities.RollBack(trans);
          #endregion

          // Restore the rows already deleted so the table matches the rolled back model.
          foreach (var pair in deletedPairs)
          {
            // DataRow.RejectChanges on a row marked Deleted returns it to its previous state; the
            // RowState check makes sure only rows that were actually marked get restored.
            if (pair.Value.RowState == DataRowState.Deleted) pair.Value.RejectChanges();
            if (pair.Key.RowState == DataRowState.Deleted) pair.Key.RejectChanges();
            _newOldRows[pair.Key] = pair.Value;
          }

          Progress.Hide();
          // Shows the error, then raises DeleteRowAction so listeners still get notified after a
          // failed delete.
          MessageBox.Show(ex.Message);
          if (DeleteRowAction != null)
          {
            DeleteRowAction(sender, e);
          }
        }
      }
    }
    #endregion
    #region OpeningsSpecific to Move to OpeningsSpecific class





    /// <summary>
    ///  Set the variable of the controller needed for the parameterCellChanged event
    /// </summary>
    public void InitOpenings(UIApplication uiApp, DataTable dataTable, List<string> visibleColumns, BidBrowserControler controler, Document currentDocument, List<GalleTor.ElementExtentions.DocumentInfo> SelectedLinkedDocumentInformationData)
    {
      // The stored list is the caller's own list, not a copy.
      this.SelectedLinkedDocumentInformationData = SelectedLinkedDocumentInformationData;

      // A null list is replaced with a new local list, and that new list becomes _visibleColumns.
      if (visibleColumns == null)
        visibleColumns = new List<string>();

      // Each required column is added only when it is missing, so calling this again does not
      // create duplicates.
      if (!visibleColumns.Contains("UNIQUE_ID"))
      {
        visibleColumns.Add("UNIQUE_ID");
      }

      if (!visibleColumns.Contains("OpeningInfo"))
      {
        visibleColumns.Add("OpeningInfo");
      }

      if (!visibleColumns.Contains("ZALTEZARowVisible"))
      {
        visibleColumns.Add("ZALTEZARowVisible");
      }

      if (!visibleColumns.Contains("PelreLiaHasWHParam"))
      {
        visibleColumns.Add("PelreLiaHasWHParam");
      }

      if (!visibleColumns.Contains("IS_VIRTUAL_ROW"))
        visibleColumns.Add("IS_VIRTUAL_ROW");

      if (!visibleColumns.Contains(GlobalParametersOpenings.ChangeTypeOpeningFiledName))
            visibleColumns.Add(GlobalParametersOpenings.ChangeTypeOpeningFiledName);
      _visibleColumns = visibleColumns;
      _dataTable = dataTable;


      _uiApp = uiApp;
      _controler = controler;
      // _document comes from the active UI document, while currentDocument is used only for the
      // openings persistence below.
      _document = _uiApp.ActiveUIDocument.Document;
      _uidoc = new UIDocument(_document);
      // The controller supplies both filters through out parameters, and the grouping fields come
      // from the selected filter after it is deserialized.
      _controler.GetFilter(out _filter, out _filterSelected);
      _groupFields = _filter.DeserializeSelected().Fields;
      buttonConfigureGrouping.Enabled = true;
      buttonExport2Excel.Enabled = true;
      buttonDrawTable.Enabled = true;
      cmGrid.Enabled = true;
      _openingsPersistance = OpeningsProjectInfoPersistence.Init(currentDocument, true);

      // If a controller of another type is already set, it is left unchanged and its bidBrowser is
      // not updated.
      if (treeViewController == null)
      {
        var controller = new OpeningsTreeView();
        controller.bidBrowser = this;
        this.treeViewController = controller;
      }
      else
      {
        if (this.treeViewController is OpeningsTreeView)
        {
          var controller = this.treeViewController as OpeningsTreeView;
          controller.bidBrowser = this;
          this.treeViewController = controller;
        }
        else if (this.treeViewController is OpeningsTreeViewReverse)
        {
          var controller = this.treeViewController as OpeningsTreeViewReverse;
          controller.bidBrowser = this;
          this.treeViewController = controller;
        }
      }

      // The extra semicolon is an empty statement and has no effect.
      _displayDTController = new ShowDataTableOpenings() { showHostRows = true, }; ;

      // Called last, after all state above has been set, so the tree is built from the new
      // columns, filter and controllers.
      UpdateTree();
    }



    /// <summary>
    ///  Set the variable of the controller needed for the parameterCellChanged event
    /// </summary>
    public void InitCutOpening(UIApplication uiApp, DataTable dataTable, List<string> visibleColumns, BidBrowserControler controler, Document currentDocument)
    {
      // Stores the list without a null check, so callers must pass a non-null list; the required
      // columns are then added to that same list.
      _visibleColumns = visibleColumns;
      if (!_visibleColumns.Contains("IS_VIRTUAL_ROW"))
        _visibleColumns.Add("IS_VIRTUAL_ROW");
      if (!_visibleColumns.Contains("ZALTEZARowVisible"))
        _visibleColumns.Add("ZALTEZARowVisible");
      if (!_visibleColumns.Contains("UNIQUE_ID"))
      {
        _visibleColumns.Add("UNIQUE_ID");
      }
      if (!_visibleColumns.Contains("COPseudoUID"))
        _visibleColumns.Add("COPseudoUID");
      if (!_visibleColumns.Contains("PelreLiaElementPair"))
        _visibleColumns.Add("PelreLiaElementPair");

      if (!_visibleColumns.Contains("PelreLiaCutOut"))
            _visibleColumns.Add("PelreLiaCutOut");


            if (!_visibleColumns.Contains("ZALTEZAElementHIDParameters"))
        _visibleColumns.Add("ZALTEZAElementHIDParameters");

      // The delete path reads elements from the ZALTEZAElementHid column added here.
      if (!_visibleColumns.Contains("ZALTEZAElementHid"))
        _visibleColumns.Add("ZALTEZAElementHid");

      if (!_visibleColumns.Contains("ZALTEZAElementHIDAllParameters"))
        _visibleColumns.Add("ZALTEZAElementHIDAllParameters");

      // Unlike InitOpenings, this sets no tree or display controller and does not call UpdateTree.
      _dataTable = dataTable;
      _uiApp = uiApp;
      _controler = controler;
      _document = _uiApp.ActiveUIDocument.Document;
      _uidoc = new UIDocument(_document);
      _controler.GetFilter(out _filter, out _filterSelected);
      _groupFields = _filter.DeserializeSelected().Fields;
      buttonConfigureGrouping.Enabled = true;
      buttonExport2Excel.Enabled = true;
      buttonDrawTable.Enabled = true;
      cmGrid.Enabled = true;
    }

    public void InitCutOpeningDampers(UIApplication uiApp, DataTable dataTable, List<string> visibleColumns, BidBrowserControler controler)
    {
      // A null or empty list keeps the earlier _visibleColumns. If no earlier list exists, the
      // Contains call below throws a NullReferenceException, so the first call needs a non-empty
      // list.
      if (visibleColumns != null && visibleColumns.Count > 0)
      {
        _visibleColumns = visibleColumns;
      }
      if (!_visibleColumns.Contains("IS_VIRTUAL_ROW"))
        _visibleColumns.Add("IS_VIRTUAL_ROW");
      if (!_visibleColumns.Contains("ZALTEZARowVisible"))
        _visibleColumns.Add("ZALTEZARowVisible");
      if (!_visibleColumns.Contains("UNIQUE_ID"))
      {
        _visibleColumns.Add("UNIQUE_ID");
      }
      if (!_visibleColumns.Contains(GlobalParametersOpenings.ChangeTypeOpeningFiledName))
            _visibleColumns.Add(GlobalParametersOpenings.ChangeTypeOpeningFiledName);

      if (!_visibleColumns.Contains(GlobalParametersOpenings.ColumnName_DamperInfoWithChanges))
            _visibleColumns.Add(GlobalParametersOpenings.ColumnName_DamperInfoWithChanges);

      if (!_visibleColumns.Contains("ZALTEZAElementHIDParameters"))
        _visibleColumns.Add("ZALTEZAElementHIDParameters");

      if (!_visibleColumns.Contains("ZALTEZAElementHid"))
        _visibleColumns.Add("ZALTEZAElementHid");

      if (!_visibleColumns.Contains("ZALTEZAElementHIDAllParameters"))
        _visibleColumns.Add("ZALTEZAElementHIDAllParameters");


      // Sets the same document, controller, filter and button state as InitCutOpening, and
      // likewise does not call UpdateTree.
      _dataTable = dataTable;
      _uiApp = uiApp;
      _controler = controler;
      _document = _uiApp.ActiveUIDocument.Document;
      _uidoc = new UIDocument(_document);
      _controler.GetFilter(out _filter, out _filterSelected);
      _groupFields = _filter.DeserializeSelected().Fields;
      buttonConfigureGrouping.Enabled = true;
      buttonExport2Excel.Enabled = true;
      buttonDrawTable.Enabled = true;
      cmGrid.Enabled = true;
    }

    /// <summary>
    ///  Set the variable of the controller needed for the join
    /// </summary>
    public void InitJoinTable(List<Tuple<ElementInfoCS, DataRow>> dTuples)
    {
      // Replaces any earlier relation table, so only the tuples from the latest call remain.
      ElementRelations = new DataTable();
      ElementRelations.Columns.Add("ElementID");
      ElementRelations.Columns.Add("JoinsToElementID");
      foreach (Tuple<ElementInfoCS, DataRow> _tuple in dTuples)
      {
        try
        {
          // Adds one relation per tuple from the element's UniqueId to the row's OpeningCutsUID
          // value. A tuple that throws, for example because of a null element or a missing column,
          // is skipped without notice.
          ElementRelations.Rows.Add(_tuple.Item1.Element.UniqueId, _tuple.Item2["OpeningCutsUID"]);
          ElementRelations.AcceptChanges();
        }
        catch
        {

        }
      }
    }

    /// <summary>
    /// Returns the table rows joined to the first relation whose ElementID equals UniqueId. For
    /// example, the relation (A, B) makes GetRelatedRows("A", dt) return the rows of dt whose
    /// UNIQUE_ID is "B". When nothing matches, it returns an empty list, never null.
    /// </summary>
    public List<DataRow> GetRelatedRows(string UniqueId, DataTable dt)
    {
        foreach (DataRow drRel in ElementRelations.Rows)
        {
          if (UniqueId == drRel["ElementID"].ToString())
          {
            // Field<string> requires the UNIQUE_ID column of dt to be string-typed, otherwise it
            // throws an InvalidCastException. Any later relations for the same element are
            // ignored, because the method returns here.
            var query = from r in dt.AsEnumerable()
                        where r.Field<string>("UNIQUE_ID") == (drRel["JoinsToElementID"].ToString())
                        select r;
            var relatedRows = query.ToList();
            return relatedRows;
          }
        }

      return new List<DataRow>();
    }

    /// <summary>
    /// Works like GetRelatedRows, but compares UniqueId against a UNIQUE_ID column of the relation
    /// rows instead of ElementID.
    /// </summary>
    public List<DataRow> GetRelatedRowsREFACTORED(string UniqueId, DataTable dt)
    {
        foreach (DataRow drRel in ElementRelations.Rows)
        {
          if (UniqueId == drRel["UNIQUE_ID"].ToString())
          {
            var query = from r in dt.AsEnumerable()
                        where r.Field<string>("UNIQUE_ID") == (drRel["JoinsToElementID"].ToString())
                        select r;
            var relatedRows = query.ToList();
            return relatedRows;
          }
        }

      return new List<DataRow>();
    }

    /// <summary>
    /// Looks the other way from GetRelatedRows, collecting the rows of every element whose relation
    /// points to UniqueId. For example, the relations (A, X) and (C, X) make
    /// GetRelatedRowsFormJoinsTo("X", dt) return the rows for A followed by the rows for C, and
    /// duplicates are possible.
    /// </summary>
    public List<DataRow> GetRelatedRowsFormJoinsTo(string UniqueId, DataTable dt)
    {
      var relationshipRows = from r in ElementRelations.AsEnumerable()
                             where r.Field<string>("JoinsToElementID") == (UniqueId)
                             select r;

      var relatedRows = new List<DataRow>();
      foreach (var drRel in relationshipRows)
      {
        var query = from r in dt.AsEnumerable()
                    where r.Field<string>("UNIQUE_ID") == (drRel["ElementID"].ToString())
                    select r;
        relatedRows.AddRange(query.ToList());
      }

      return relatedRows;
    }



    /// <summary>
    /// Scans linearly and returns the first row whose UNIQUE_ID text equals UniqueId. Rows that
    /// throw, for example when the column is missing, are skipped, and it returns null when nothing
    /// matches.
    /// </summary>
    public DataRow GetDataRowUniqueID(DataTable dt, string UniqueId)
    {
      foreach (DataRow _dr in dt.Rows)
      {
        try
        {
          if (_dr["UNIQUE_ID"].ToString() == UniqueId)
          {
            return _dr;
          }
        }
        catch
        {

        }
      }

      return null;
    }

    /// <summary>
    /// Does the same linear first-match search, but on the ElementID column used by the relation
    /// and additional-info tables.
    /// </summary>
    public DataRow GetAditionalInfoDataRowUniqueID(DataTable dt, string UniqueId)
    {
      foreach (DataRow _dr in dt.Rows)
      {
        try
        {
          if (_dr["ElementID"].ToString() == UniqueId)
          {
            return _dr;
          }
        }
        catch
        {

        }
      }

      return null;
    }

    /// <summary>
    /// Identical to GetDataRowUniqueID: it returns the first row whose UNIQUE_ID text matches, or
    /// null.
    /// </summary>
    public DataRow GetAditionalInfoDataRowUniqueIDREFACTORED(DataTable dt, string UniqueId)
    {
      foreach (DataRow _dr in dt.Rows)
      {
        try
        {
          if (_dr["UNIQUE_ID"].ToString() == UniqueId)
          {
            return _dr;
          }
        }
        catch
        {

        }
      }

      return null;
    }

    /// <summary>
    /// Matches the openingID of the OpeningInfo stored in each row. An openingID of -1 never
    /// matches, even when elId is -1. A cell that is not an OpeningInfo, such as a DBNull value,
    /// makes the cast throw, and that row is skipped.
    /// </summary>
    public DataRow GetAditionalInfoDataRowOpInfoID(DataTable dt, int elId)
    {
      foreach (DataRow _dr in dt.Rows)
      {
        try
        {
          var _opInfo = (OpeningInfo)_dr["OpeningInfo"];
          if (_opInfo != null)
          {
            if (_opInfo.openingID != -1)
            {
              if (_opInfo.openingID == elId)
              {
                return _dr;
              }
            }
          }
        }
        catch
        {

        }
      }

      return null;
    }
    #endregion
    #region public Internal methods

    /// <summary>
    /// Rows.Remove takes the first matching row out of _dataTable right away, instead of marking it
    /// Deleted as the delete path does. An unknown uid leaves the table unchanged.
    /// </summary>
    internal void MAIN_DATATABLE_DeleteByID(string uid)
    {
      var dataRow = GetDataRowUniqueID(_dataTable, uid);
      if (dataRow != null)
      {
        _dataTable.Rows.Remove(dataRow);
      }
    }

    #endregion
    #endregion public methods
  }
}
