/*
 * Refreshes the bid data grid and its group tree after changes in the Revit model, writes grid
 * cell edits back into Revit parameters, recalculates formulas, and adds rows to the grid and tree
 * one at a time. Most refresh methods follow the same pattern: switch performColoring off, call
 * the FilterAndSortControl store and collect methods, change the table through BidDataHolder,
 * rebuild the tree, restore and set the filter state, then turn coloring back on and call
 * ColorCells. Editing depends on the AllowCellValueChanged flag, which CellBeginEdit sets,
 * CellValidating and CellValueChanged read, and CellValueChanged clears. An accepted edit runs
 * through TaskExecutor inside a transaction, then calls UpdateBoundedTableRowValue, which
 * refreshes the affected row through RefreshDataTable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;

using Ac;
using L = Ac.Mui.Localization;

using GalleTor;
using GalleTor.DebugUtilities;
using GalleTor.Utilities;
using GalleTor.ElementUtils;
using GalleTor.ElementExtentions;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.Revit.ExcelReader;
using GalleTor.Revit.Extentions.Common.Controls;

using GalleTor.Revit.Extentions.BIDGUI;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.CalculateValue;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;

using GalleTor.Revit.Extentions.BIDGUI.CommandsController;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormMultiConfiguration;

namespace GalleTor.Revit.Extentions.BIDGUI.UserControls
{
    public partial class UcBidData : UserControl
    {
        #region Refresh data methods

       
        /// <summary>
        /// Metod for updating DataTable and TreeView ONLY with refresh all data 
        /// </summary>
        public void RefreshBidControllWithData()
        {
            // Coloring is switched off while the whole table is rebuilt. Because the catch below
            // swallows every exception, the flag is always set back to true and ColorCells always
            // runs, even when a step fails.
            performColoring = false;
            try
            {
                // CollectUiData runs before the table is replaced and SetUiData runs after it.
                // Every refresh in this file keeps this order around its data change.
                FilterAndSortControl.CollectUiData();
                // The table is rebuilt from the holder's current categories and the elements
                // extracted for them. The second extraction argument is passed as null.
                RefreshBidControllWithData(this.BidDataHolder.Categories,this.BidDataHolder.ExtractElemenentByCategories(this.BidDataHolder.Categories, null));

                // Formulas are refilled and calculated only when RecalculateAvailable allows it.
                // Otherwise the rebuilt table keeps whatever values extraction produced.
                if (RecalculateAvailable())
                {

                    // Refilling and calculating run as one action through TaskExecutor under
                    // ModelessDomainName. The calculation always follows the refill inside that
                    // action.
                    TaskExecutor.ExecuteTaskModalOrModless(() =>
                    {
                        this.BidDataHolder.RefillAllFormulas(this.DocumentHolder, this.LibraryLocation, this._newOldRows, FormMultiConfigurationController._formulasController.AvailableFormulasForParameters, true);
                        this.BidDataHolder.CalculatFormulas();
                    }, ModelessDomainName);
                }

                FilterAndSortControl.SetUiData();
            }
            catch { }
            performColoring = true;
            ColorCells();
        }

        /// <summary>
        /// Refreshing Datable and TreeView with new added parameters.
        /// </summary>
        /// <param name="proceedElements">Elements may be added new parameterts, formulas or extracted new additinoal data</param>
        /// <param name="proceedParameterNames">Parameters that
        /// </param>
        public void RefreshDataTable(ref List<Element> proceedElements, List<string> proceedParameterNames)
        {
            // The element list is passed by ref because destroyed elements are pruned from it in
            // place. UpdateBoundedTableRowValue reads the pruned list afterwards to decide whether
            // its element still exists.
            performColoring = false;
            try
            {
                if (proceedElements != null)
                {
                    // Nothing happens for an empty element list or null parameter names. Unlike
                    // the LIGHT refresh, this method does not touch FilterAndSortControl or the
                    // tree and only rewrites row values.
                    if (proceedElements.Count > 0 && proceedParameterNames != null && proceedElements.Count > 0)
                    {
                        // Rows of removed items are cleared from the table before the element list
                        // is pruned, so the refill below only meets rows that still exist.
                        this.BidDataHolder.CheckTableForRemovedItems();
                        CollectorUtils.CheckElementListForDestroyesElements(ref proceedElements);
                        // The list is checked again because pruning may have emptied it. For
                        // example, a single edited element that has since been deleted leaves
                        // nothing to refill.
                        if (proceedElements != null && proceedElements.Count > 0)
                        {
                            this.BidDataHolder.RefillValues(proceedElements, proceedParameterNames);
                        }
                    }
                }
            }
            catch { }
            performColoring = true;
            ColorCells();
        }

        /// <summary>
        /// LIGHT - only part of bid data refreshed by selection form revit
        /// Default refresh on data updated in elements
        /// </summary>
        /// <param name="proceedElements">Stored information was changed for proceedElements</param>
        /// <param name="proceedParameterNames">Stored informaition is changed for proceedParameterNames</param>
        public void RefreshDataLIGHT(List<Element> proceedElements, List<string> proceedParameterNames , bool addedNewParameter = false)
        {
            performColoring = false;
            try
            {
                if (proceedElements != null)
                {
                    if (proceedElements.Count > 0 && proceedParameterNames != null && proceedElements.Count > 0)
                    {
                        // The visible elements are stored before the UI data is collected. They
                        // are restored in the reverse order at the end: seen elements first, then
                        // SetUiData.
                        FilterAndSortControl.TemporaryStoreVisibleElements();
                        FilterAndSortControl.CollectUiData();

                        this.BidDataHolder.CheckTableForRemovedItems();
                        CollectorUtils.CheckElementListForDestroyesElements(ref proceedElements);

                        if (proceedElements != null && proceedElements.Count > 0)
                        {
                            // Type parameter values are shared by every instance of a type, so
                            // changing one can affect rows that are not in the given element list.
                            bool hasTypeParameter = ParameterUtils.ContainsTypeParameter(proceedParameterNames, proceedElements);

                            // A full refill of every element is chosen for a new parameter, for a
                            // type parameter, or when the list is as long as AllElements. Only the
                            // counts are compared: 40 of 40 elements refills everything, while 3
                            // of 40 with instance parameters refills just those 3 rows.
                            if (addedNewParameter || hasTypeParameter || proceedElements.Count == this.BidDataHolder.AllElements.Count)
                            {
                                this.BidDataHolder.RefillAllElementsValues(proceedParameterNames);
                            }
                            else
                            {
                                this.BidDataHolder.RefillValues(proceedElements, proceedParameterNames);
                            }
                        }

                        // The tree is rebuilt after the values change and before the filter state
                        // is restored, so the restored filter applies to the new tree.
                        UpdateTree();

                        FilterAndSortControl.TemporaryRestoreSeenElements();
                        FilterAndSortControl.SetUiData();

                    }
                }
            }
            catch { }
            performColoring = true;
            ColorCells();
        }

        /// <summary>
        /// Refresh Bid Data by element infos or saved parameters -NO ADDITIONAL DATA information
        /// </summary>
        /// <param name="proceedElements">Stored informaition is changed for proceedElements</param>
        public void RefreshElementInfoCS(List<Element> proceedElements)
        {
            performColoring = false;
            try
            {
                if (proceedElements != null)
                {
                    if (proceedElements.Count > 0)
                    {
                        FilterAndSortControl.TemporaryStoreVisibleElements();
                        FilterAndSortControl.CollectUiData();

                        // This path skips the removed-item check and the pruning of destroyed
                        // elements used by the other partial refreshes. The element infos are
                        // refilled directly for the given list.
                        this.BidDataHolder.RefillElementInfosValues(proceedElements);
                        
                        UpdateTree();

                        FilterAndSortControl.TemporaryRestoreSeenElements();
                        FilterAndSortControl.SetUiData();

                    }
                }
            }
            catch { }
            performColoring = true;
            ColorCells();
        }

        /// <summary>
        /// Refresh Bid Data by element basic informations - NO <see cref="Element.Info"/>
        /// </summary>
        /// <param name="proceedElements">Stored informaition is changed for proceedElements</param>
        public void CheckBidDataElementsForClean(List<Element> proceedElements)
        {
            // The element list only has to be non-empty; its contents are never passed on. The
            // work is the removed-item check over the whole table plus a tree rebuild, with no
            // store or restore of visible elements.
            performColoring = false;
            try
            {
                if (proceedElements != null)
                {
                    if (proceedElements.Count > 0)
                    {
                        FilterAndSortControl.CollectUiData();
                        
                        this.BidDataHolder.CheckTableForRemovedItems();

                        UpdateTree();

                        FilterAndSortControl.SetUiData();
                    }
                }
            }
            catch { }
            performColoring = true;
            ColorCells();
        }

        /// <summary>
        /// Refresh all data by updating information and saved parameters (selected with GUI or loaded from storage)
        /// NO ADDITIONAL DATA
        /// </summary>
        /// <param name="proceedElements">Elements may be changed with new added revit parameters</param>
        public void RefreshDataLightByUpdatingInfoAndSavedParameters(List<Element> proceedElements)
        {
            performColoring = false;
            try
            {
                if (proceedElements != null)
                {
                    if (proceedElements.Count > 0)
                    {
                        // This is the same sequence as the LIGHT refresh, but the refill covers
                        // element infos and saved parameters for the pruned list and passes null
                        // as the table argument.
                        FilterAndSortControl.TemporaryStoreVisibleElements();
                        FilterAndSortControl.CollectUiData();
                        this.BidDataHolder.CheckTableForRemovedItems();
                        CollectorUtils.CheckElementListForDestroyesElements(ref proceedElements);

                        // Refill Element infos and save parameters with new information
                        if (proceedElements != null && proceedElements.Count > 0)
                            this.BidDataHolder.RefillElementInfosAndSelectedParametersValues(proceedElements, null);

                        // The tree is rebuilt whether or not any element survived pruning, because
                        // the removed-item check may already have dropped rows.
                        UpdateTree();

                        FilterAndSortControl.TemporaryRestoreSeenElements();
                        FilterAndSortControl.SetUiData();

                    }
                }
            }
            catch { }
            performColoring = true;
            ColorCells();
        }

        /// <summary>
        /// Refresh all data by updating information and saved parameters (selected with GUI or loaded from storage)
        /// ONLY WITHOUT refrshing Tree. Should be used from Formula refresh ATM 
        /// </summary>
        /// <param name="proceedElements">Elements may be changed with new added revit parameters</param>
        public void RefreshDataLightByUpdatingInfoAndSavedParametersWithoutRefreshigTree(List<Element> proceedElements)
        {
            // This variant leaves the tree and FilterAndSortControl untouched. It works directly
            // on the table bound to the grid.
            performColoring = false;
            try
            {
                if (proceedElements != null)
                {
                    if (proceedElements.Count > 0)
                    {
                        // The grid may be bound to a DataTable or to a DataView over one; in both
                        // cases the underlying table is used. If it is neither, dataTable stays
                        // null, the column loop throws, and the catch ends the method with nothing
                        // refilled.
                        DataTable dataTable = dataGridView.DataSource as DataTable;

                        if (dataTable == null && dataGridView.DataSource is DataView)
                        {
                            dataTable = (dataGridView.DataSource as DataView).Table;
                        }

                        // Read-only columns are unlocked so the refill can write into them. Their
                        // names are kept so exactly those columns are locked again afterwards.
                        HashSet<string> disabledColumns = new HashSet<string>();

                        foreach (DataColumn column in dataTable.Columns)
                        {
                            if (column.ReadOnly == true)
                            {
                                column.ReadOnly = false;
                                disabledColumns.Add(column.ColumnName);
                            }
                        }



                        // The removed-item check runs twice: once against the table the grid shows
                        // and once through the overload with no argument.
                        this.BidDataHolder.CheckTableForRemovedItems(dataTable);
                        this.BidDataHolder.CheckTableForRemovedItems();
                        CollectorUtils.CheckElementListForDestroyesElements(ref proceedElements);

                        // Refill Element infos and save parameters with new information
                        if (proceedElements != null && proceedElements.Count > 0)
                        {
                            // The refill runs once with the grid's table and once with null, the
                            // same pairing as the removed-item checks above.
                            this.BidDataHolder.RefillElementInfosAndSelectedParametersValues(proceedElements,dataTable);
                            this.BidDataHolder.RefillElementInfosAndSelectedParametersValues(proceedElements,null);
                        }

                        // Only the columns unlocked earlier are locked again; columns that were
                        // already editable stay editable.
                        if (disabledColumns != null && disabledColumns.Count > 0)
                        {
                            foreach (string x in disabledColumns)
                            {
                                dataTable.Columns[x].ReadOnly = true;
                            }
                        }
                    }
                }
            }
            catch { }
            performColoring = true;
            ColorCells();
        }

        /// <summary>
        /// Refresh all data by updating information and saved parameters (selected with GUI or loaded from storage)
        /// on ALL ELEMENTS in the project
        /// </summary>
        public void RefreshAllDataByUpdatingInfoAndSavedParametersWithAdditionalData()
        {
            // This refresh covers every element in the table, including additional data. It
            // differs from RefreshAllDataByUpdatingInfoAndSavedParameters only in the refill call
            // it makes.
            performColoring = false;
            try
            {
                FilterAndSortControl.TemporaryStoreVisibleElements();
                FilterAndSortControl.CollectUiData();

                this.BidDataHolder.CheckTableForRemovedItems();

                // With a null or empty DT the refill is skipped, but the tree is still rebuilt and
                // the filter state restored.
                if (this.BidDataHolder.DT != null && this.BidDataHolder.DT.Rows != null && this.BidDataHolder.DT.Rows.Count > 0)
                {
                    // Refill Element infos and save parameters with new information from FULL
                    this.BidDataHolder.RefillAllElementInfosAndSelectedParametersValuesWithAdditionalData();
                }

                UpdateTree();

                FilterAndSortControl.TemporaryRestoreSeenElements();
                FilterAndSortControl.SetUiData();

            }
            catch { }
            performColoring = true;
            ColorCells();
        }

        /// <summary>
        /// Refresh all data by updating information and saved parameters (selected with GUI or loaded from storage)
        /// on ALL ELEMENTS in the project
        /// </summary>
        public void RefreshAllDataByUpdatingInfoAndSavedParameters()
        {
            // RecalculateAllFormulas calls this method after writing formula results, so the whole
            // table picks up the new parameter values.
            performColoring = false;
            try
            {
                FilterAndSortControl.TemporaryStoreVisibleElements();
                FilterAndSortControl.CollectUiData();

                this.BidDataHolder.CheckTableForRemovedItems();

                if (this.BidDataHolder.DT != null && this.BidDataHolder.DT.Rows != null && this.BidDataHolder.DT.Rows.Count > 0)
                {
                    // Refill Element infos and save parameters with new information from FULL
                    this.BidDataHolder.RefillAllElementInfosAndSelectedParametersValues();
                }

                UpdateTree();

                FilterAndSortControl.TemporaryRestoreSeenElements();
                FilterAndSortControl.SetUiData();

            }
            catch { }
            performColoring = true;
            ColorCells();
        }

        /// <summary>
        /// Refresh Bid Data by eliminating not existing elements - NO <see cref="Element.Info"/>, parameter refresh
        /// </summary>
        public void RefreshTreeByEliminatingDestryedElementsInMainTable()
        {
            // Only rows of removed items are dropped and the tree rebuilt; no values are refilled.
            // UpdateBoundedTableRowValue uses it when the edited element no longer exists.
            performColoring = false;
            try
            {
                FilterAndSortControl.TemporaryStoreVisibleElements();
                FilterAndSortControl.CollectUiData();

                this.BidDataHolder.CheckTableForRemovedItems();

                UpdateTree();

                FilterAndSortControl.TemporaryRestoreSeenElements();
                FilterAndSortControl.SetUiData();
            }
            catch { }
            performColoring = true;
            ColorCells();
        }

        #endregion

        #region Bid Data create and event handlers

        /// <summary>
        /// With exactly one category in the holder, that list is returned unchanged. With zero or
        /// several categories, the categories are derived from the given elements.
        /// </summary>
        public List<Category> ExtractAvailableCategoriesFromElements(List<Element> elements)
        {
            if (this.BidDataHolder.Categories.Count == 1)
            {
                return this.BidDataHolder.Categories;
            }
            else
            {
                return CategoryUtils.ExtractAvailableCategoriesFromElements(elements);
            }
        }

        /// <summary>
        /// Executes on double click event on dataGridView control
        /// </summary>
        protected virtual void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click opens the change-value command only under all of these conditions:
            // the column is editable, the command is registered, the selection resolves to one
            // element, and the parameter is writable and stores an ElementId. CellBeginEdit
            // refuses inline editing for exactly those ElementId parameters.
            if (dataGridView.SelectedCells.Count > 0 && dataGridView.SelectedCells[0].OwningColumn.ReadOnly == false)
            {
                if (this.CommandsController != null)
                    if (this.CommandsController._commandManager.Commands.ContainsKey(GlobalConstants.menuItemChangeValue))
                    {
                        List<ElementAndParameterInfoList> elementsAndParameters = BidDataUtils.GetSelectedElementsAndReadParameters(dataGridView);

                        if (elementsAndParameters != null && elementsAndParameters.Count == 1)
                        {
                            ParameterInfo P = elementsAndParameters[0].GetParameterFromList(dataGridView.SelectedCells[0].OwningColumn.Name);

                            if (P != null && P.IsReadOnly == false && P.StorageType == StorageType.ElementId)
                            {
                                menuItemChangeValue_Click(sender, null);
                           }
                        }
                    }
            }
        }

        /// <summary>
        /// Executes when cell begin edit
        /// Editing is cancelled for linked elements, element id and read-only parameters
        /// </summary>
        protected virtual void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            
            // With no selected cells nothing is cancelled here. Otherwise a single resolved
            // element is checked on its own terms, and any other selection falls back to the
            // column's ReadOnly flag.
            if (dataGridView.SelectedCells.Count>0)
            {
                List<ElementAndParameterInfoList> elementsAndParameters = BidDataUtils.GetSelectedElementsAndReadParameters(dataGridView);

                if (elementsAndParameters != null && elementsAndParameters.Count == 1)
                {
                    // Elements from linked documents are never edited inline, whatever their
                    // parameter allows.
                    if (DocumentUtils.IsElementLinked(elementsAndParameters[0].Element,this.DocumentHolder.CurrentProjectDocument))
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        ParameterInfo P = elementsAndParameters[0].GetParameterFromList(dataGridView.SelectedCells[0].OwningColumn.Name);

                        // Parameters that store an ElementId are blocked inline and edited through
                        // the double-click command instead. Read-only parameters are blocked
                        // outright.
                        if (P != null && (P.StorageType == StorageType.ElementId || P.IsReadOnly == true))
                        {
                            e.Cancel = true;
                        }
                    }
                }
                else
                {
                    if (dataGridView.SelectedCells[0].OwningColumn.ReadOnly == true)
                    {
                        e.Cancel = true;
                    }
                }
            }
            

            // Only an edit that was not cancelled is forwarded to the control's own CellBeginEdit
            // event and arms AllowCellValueChanged. That flag is what lets validation and
            // write-back run.
            if (e.Cancel == false)
            {
                if (CellBeginEdit != null)
                {
                    CellBeginEdit(sender, e);
                }
                
                AllowCellValueChanged = true;
            }
        }

        /// <summary>
        /// Executes when form control fires CellValidating event
        /// </summary>
        protected virtual void dataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Validation runs only inside an edit armed by CellBeginEdit. Other value changes are
            // not checked here.
            if (AllowCellValueChanged == true)
            {
                try
                {
                    // Empty or whitespace text is accepted without any parsing.
                    if (e.FormattedValue != null &&
                        string.IsNullOrWhiteSpace(e.FormattedValue.ToString()) == false)
                    {
                        List<ElementAndParameterInfoList> elementsAndParameters = BidDataUtils.GetSelectedElementsAndReadParameters(dataGridView);

                        if (elementsAndParameters != null && elementsAndParameters.Count == 1)
                        {
                            string columnName = dataGridView.Columns[e.ColumnIndex].Name;
                            ParameterInfo P = elementsAndParameters[0].GetParameterFromList(columnName);

                            // Only parameters stored as Double are checked. Text, integer and
                            // ElementId parameters pass validation unchanged.
                            if (P != null && P.StorageType == StorageType.Double)
                            {
                                double tempValue = 0;
                                bool cancelValue = true;

                                // A plain number is tried first. Only if that fails is the text
                                // parsed with the document's units and the parameter's unit type,
                                // which can accept input written with a unit that the plain parse
                                // rejects.
                                if (DoubleUtilities.TryParse(e.FormattedValue.ToString(), out tempValue))
                                {
                                    cancelValue = false;
                                }

                                if (cancelValue == true)
                                {
                                    Document doc = this.DocumentHolder.CurrentProjectDocument;

                                    doc.GetUnits();

                                    if (UnitFormatUtils.TryParse(doc.GetUnits(),
                                                                 P.P.Definition.UnitType,
                                                                 e.FormattedValue.ToString(),
                                                                 out tempValue))
                                    {
                                        cancelValue = false;
                                    }
                                }
                                // The edit is rejected only when both parses fail.
                                e.Cancel = cancelValue;
                            }
                        }
                    }
                }
                catch
                {
                    // Any exception while resolving the parameter or parsing rejects the value, so
                    // the cell stays in edit.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Executes when cell tiggers CellValueChanged event
        /// </summary>
        protected virtual void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Write-back happens only for an edit armed by CellBeginEdit. The flag is cleared
            // after each handled change, so the next change needs a new CellBeginEdit.
            if (AllowCellValueChanged == true)
            {
                try
                {
                    // Header cells report an index of -1 and are ignored.
                    if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                    {
                        Action async = null;
                        {
                            List<ElementAndParameterInfoList> elementsAndParameters = BidDataUtils.GetSelectedElementsAndReadParameters(dataGridView);

                            if (elementsAndParameters != null && elementsAndParameters.Count == 1 &&
                                elementsAndParameters[0].ParameterInfoList != null && elementsAndParameters[0].ParameterInfoList.Count > 0)
                            {
                                string columnName = dataGridView.Columns[e.ColumnIndex].Name;
                                ParameterInfo P = elementsAndParameters[0].GetParameterFromList(columnName);

                                if (P != null)
                                {
                                    // The element's parameter list is cut down to the one edited
                                    // parameter. The task requires exactly one parameter before it
                                    // writes anything.
                                    elementsAndParameters[0].ParameterInfoList = new List<ParameterInfo>() { P };

                                    if (async == null)
                                    {
                                        // The action captures the resolved element and parameter
                                        // and the event arguments, so the task writes to the same
                                        // cell even if it runs later through the modeless path.
                                        async = () => dataGridView_CellValueChanged_Task(elementsAndParameters, e);
                                    }
                                    
                                    TaskExecutor.ExecuteTaskModalOrModless(async, ModelessDomainName);
                                }
                            }
                        }
                    }
                }
                catch
                { // Do nothing
                }

                AllowCellValueChanged = false;
            }
        }

       

        /// <summary>
        /// The value is written to the Revit parameter inside a transaction. On success the
        /// document is regenerated, the transaction ended, and the grid row refreshed from the
        /// model.
        /// </summary>
        private void dataGridView_CellValueChanged_Task(List<ElementAndParameterInfoList> elementsAndParameters, DataGridViewCellEventArgs e)
        {
            try
            {
                if (elementsAndParameters != null && elementsAndParameters.Count == 1 &&
                    elementsAndParameters[0].ParameterInfoList != null && elementsAndParameters[0].ParameterInfoList.Count == 1)
                {
                    ParameterInfo P = elementsAndParameters[0].ParameterInfoList[0];

                    if (P != null)
                    {
                        // The transaction is named with the same localized caption as the
                        // change-value menu item.
                        StartTransaction(L.GetString("menuItemChangeValue")); // Set Value

                        // The value written is the one the grid has already stored in the cell.
                        // Nothing after this runs unless the setter reports success.
                        if (ParameterUtils.SetParameterValueNonApi(this.DocumentHolder.CurrentProjectDocument, P.P,
                                                                   dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value) == true)
                        {
                            // The document is regenerated and the active view refreshed before the
                            // transaction ends, so values read from the model afterwards reflect
                            // the change.
                            DocumentRefreshUtils.RegenerateWithRefreshActiveView(this.DocumentHolder.ActiveUiDocument);

                            EndTransaction(false, false);


                            // The row is updated from the model after the transaction, so the cell
                            // shows the value Revit stored rather than the raw typed text.
                            UpdateBoundedTableRowValue(e, elementsAndParameters[0].Element, P.P);
                        }
                    }
                }
            }
            catch { }
            finally
            {
                EndTransaction(true); // rollback
            }
        }

        /// <summary>
        /// The single element is refreshed through RefreshDataTable. If it survives, the cell and
        /// its mapped row are set to the parameter's display string; otherwise the table is cleaned
        /// of removed items.
        /// </summary>
        public void UpdateBoundedTableRowValue(DataGridViewCellEventArgs e, Element element, Parameter p)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                // A one-element list is passed by ref, so after the call an empty or null list
                // means the element was destroyed.
                List<Element> elementList = new List<Element>() { element };

                RefreshDataTable(ref elementList, new List<string>() {p.Definition.Name});

                if (elementList != null && elementList.Count > 0)
                {
                    // The value comes from the parameter's string form, so the cell shows the
                    // formatted text rather than the typed input.
                    object cellValue = ParameterUtils.GetParameterValueString(p, false);

                    dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = cellValue;

                    // The grid row's bound item is cast to DataRowView, which holds while the grid
                    // is bound to a DataTable or a DataView.
                    DataRow dr = ((DataRowView)dataGridView.Rows[e.RowIndex].DataBoundItem).Row;

                    // _newOldRows maps a row of the grid's table to another row. Only rows with an
                    // entry there receive the copied value.
                    if (this._newOldRows.ContainsKey(dr) == true)
                    {
                        DataRow oldDataRow = this._newOldRows[dr];

                        if (oldDataRow != null)
                        {
                            // The source row kept in _newOldRows gets the same value so both stay in
                            // step; its table orders its columns otherwise, so it is written by name.
                            oldDataRow[dataGridView.Columns[e.ColumnIndex].DataPropertyName] = cellValue;
                        }
                    }
                }
                else
                {
                    // REMOVED DATA
                    RefreshTreeByEliminatingDestryedElementsInMainTable(); 
                }
            }
        }

        #region Shaded all cells in datagridview doesn't have coloring

        /// <summary>
        /// Shaded all cells in datagridview doesn't have coloring
        /// </summary>
        public void OnSchedulableFieldColorCheckBoxChanged(bool isChecked)
        {
            try
            {
                // Coloring is forced on and the grid redrawn. The checkbox state passed in is not
                // read here.
                performColoring = true;
                ColorCells();
                dataGridView.Refresh();
            }
            catch
            {
                ;
            }
        }
        #endregion

        public void RecalculateAllFormulas()
        {
            try
            {
                // Recalculation needs rows in DT and a ParameterInfoList column, from which the
                // row elements are read.
                if (this.BidDataHolder.DT != null && this.BidDataHolder.DT.Rows != null &&
                    this.BidDataHolder.DT.Rows.Count > 0 && this.BidDataHolder.DT.Columns.Contains("ParameterInfoList"))
                {
                    List<Element> rowElements = BidDataUtils.GetDataTableRowsElements(this.BidDataHolder.DT);

                    if (rowElements != null && rowElements.Count > 0)
                    {
                        ProgressUtilities.ShowProgress(L.GetString("messageRecalculatingParameterValuesByFormulas"),
                                                       true, true);

                        // The check family is picked from the display unit system. METRIC uses
                        // M_FormulaCheckFamily.rfa under LibraryLocation, and any other value uses
                        // I_FormulaCheckFamily.rfa.
                        string location = System.IO.Path.Combine(this.LibraryLocation,
                                                   this.DocumentHolder.DisplayUnitSystem != DisplayUnit.METRIC
                                                   ? "I_FormulaCheckFamily.rfa"
                                                   : "M_FormulaCheckFamily.rfa");

                        // Each available formula is calculated over all row elements. Cancellation
                        // is checked before and after each calculation, so a stop request takes
                        // effect between formulas, not during one.
                        foreach (ParameterFormulas pf in this.FormMultiConfigurationController._formulasController.AvailableFormulasForParameters.Formulas)
                        {
                            if (ProgressUtilities.WasTerminatedByUser())
                            {
                                break;
                            }
                            // Formulas without a current formula, without a target parameter, or
                            // with blank text are skipped, and their status is not shown.
                            if (pf != null && pf.CurrentFormula != null && pf.Parameter != null &&
                                 string.IsNullOrWhiteSpace(pf.CurrentFormula.formulaTXT) == false)
                            {
                                ProgressUtilities.SetStatus(string.Format(L.GetString("messageCalculatingFormula"), 
                                                                          pf.CurrentFormula.formulaTXT));

                                pf.CurrentFormula.CalculateFormulaForElements(this.DocumentHolder.CurrentProjectDocument,
                                                                              rowElements,
                                                                              pf.Parameter,
                                                                              location,
                                                                              this.IsModeless);
                            }
                            if (ProgressUtilities.WasTerminatedByUser())
                            {
                                break;
                            }
                        }

                        // The progress window is hidden before the full refresh, so the refresh
                        // runs without it. The refresh still runs after a user cancel, with the
                        // formulas done so far.
                        ProgressUtilities.Hide();

                        // All element infos and saved parameters are reloaded so the grid shows
                        // the values the formulas wrote.
                        RefreshAllDataByUpdatingInfoAndSavedParameters();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Adding new datarows to grid added after last created TreeView with additional information
        /// </summary>
        public void AddNewDataRowsToGrid(DataTable newDataTable)
        {
            try
            {
                // As elsewhere, a grid bound to a DataView is handled through its underlying
                // table.
                DataTable oldDataTabel = dataGridView.DataSource as DataTable;

                if (oldDataTabel == null && dataGridView.DataSource is DataView)
                {
                    oldDataTabel = (dataGridView.DataSource as DataView).Table;
                }

                if (oldDataTabel != null && oldDataTabel.Columns != null)
                {
                    // Only new rows that pass the current row filter are added, so the grid stays
                    // consistent with the active filter.
                    foreach (DataRow newR in newDataTable.Rows)
                    {
                        if (this.FilterAndSortControl.CheckRowFilter(newR, oldDataTabel))
                        {
                            DataRow dr = oldDataTabel.NewRow();

                            // Values are copied by column name. A column the new table lacks
                            // throws and is skipped, leaving the default value. For example, with
                            // grid columns A, B and C and new columns A and C, column B keeps its
                            // default.
                            foreach (DataColumn column in oldDataTabel.Columns)
                            {
                                try
                                {
                                    dr[column.ColumnName] = newR[column.ColumnName];
                                }
                                catch
                                { // doesn't use column information - column could be calculated field or have couser select CN.
                                }
                            }

                            oldDataTabel.Rows.Add(dr);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Failures are logged instead of shown, and rows added before the failure stay in
                // the grid.
                DebugUtils.WriteLine(" AddNewDataRowsToGrid(DataTable newDataTable)  ", err);
            }
        }

        /// <summary>
        /// Remove datarows from grid added after last created TreeView with additional information
        /// </summary>
        public void RemoveDataRowsFromGrid(List<int> elementIdsForRemove)
        {
            // The work is delegated to BidDataUtils, which receives the grid control itself.
            BidDataUtils.RemoveDataRowsFromGrid(this.dataGridView, elementIdsForRemove);
        }

        /// <summary>
        /// Adding new datarows to grid added after last created TreeView with additional information
        /// </summary>
        public void AddNewDataRowentryToTreeView()
        {
            // BeginUpdate and EndUpdate enclose the whole rebuild so the tree repaints once at the
            // end.
            treeView.BeginUpdate();

            TreeNode tn = null;

            // An empty tree gets a root named after the project information, or a localized
            // fallback when that name is blank. Otherwise the first existing node is used as the
            // root.
            if (treeView.Nodes == null || treeView.Nodes.Count == 0)
            {
                if (string.IsNullOrWhiteSpace(this.BidDataHolder.DocumentHolder.ProjectInformationName) == false)
                {
                    tn = treeView.Nodes.Add(this.BidDataHolder.DocumentHolder.ProjectInformationName);
                }
                else
                {
                    tn = treeView.Nodes.Add(L.GetString("globalCaptionDocument"));
                }
            }
            else
            {
                tn = treeView.Nodes[0];
            }

            // Every row in DT is walked, not only new ones, so repeated calls depend on the reuse
            // of nodes and the duplicate check below.
            foreach (DataRow dr in this.BidDataHolder.DT.Rows)
            {
                DataRow cRow = dr;

                TreeNode pn = tn;

                // Each row descends one level per group field, in _groupFields order. Fields that
                // DT lacks are skipped, so the row attaches higher up. With fields Level and Type,
                // a row with L1 and Wall A lands under root, then L1, then Wall A.
                foreach (string gField in _groupFields)
                {
                    if (this.BidDataHolder.DT.Columns.Contains(gField) == true)
                    {
                        object value = cRow[gField];

                        TreeNode next = null;

                        foreach (TreeNode item in pn.Nodes)
                        {
                            BidBrowserTreeViewTag tag = item.Tag as BidBrowserTreeViewTag;

                            // An existing child is reused when its tag holds an equal value. An
                            // empty cell reads as DBNull, and since DBNull equals DBNull, all
                            // empty values share one node.
                            if (value.Equals(tag.FieldValue))
                            {
                                next = item;
                                break;
                            }
                        }

                        if (next == null)
                        {
                            // DBNull converts to an empty string, so empty cells get the localized
                            // empty caption instead of blank text.
                            if (value == null || string.IsNullOrEmpty(value.ToString()))
                            {
                                next = pn.Nodes.Add(TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                            }
                            else
                            {
                                next = pn.Nodes.Add(value.ToString());
                            }

                            // The tag keeps the group field and the raw cell value, which later
                            // rows compare against to find this node.
                            next.Tag = new BidBrowserTreeViewTag(gField, value);
                        }

                        pn = next;
                    }
                }

                // _treeRows maps each leaf node to its rows. A list is created the first time a
                // node is reached.
                if (_treeRows.ContainsKey(pn) == false)
                {
                    _treeRows.Add(pn, new List<DataRow>());
                }

                // The containment check keeps a row from being listed twice when this method runs
                // again over the same DT.
                if (_treeRows[pn].Contains(cRow) == false)
                {
                    _treeRows[pn].Add(cRow);
                }
            }

            treeView.EndUpdate();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The designer's components container is disposed only on an explicit dispose, not
            // during finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
