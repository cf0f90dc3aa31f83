/*
 * Creates text shared parameters named after data columns, binds them to the categories of a set
 * of Revit elements, writes each element's column values into those parameters and then refreshes
 * the grid. There are two overloads of CreateSharedParametersForCCSS. One takes element-data rows
 * and gives each element the values from its own DataRow. The other gives every element selected
 * in dataGridView the cell values of one grid row. Both build definitions, call
 * SharedParameters.CreateSharedParametersNew inside a transaction and sub-transaction, and ask the
 * user to confirm only when new parameters were reported. After committing, they register the
 * columns and call RefreshDataLIGHT. The menu handlers route each classification command through
 * TaskExecutor to InvokeClassificationForm.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Threading;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.UniformatClasificationReader;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.DebugUtilities;
using GalleTor.Utilities;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
namespace GalleTor.Revit.Extentions.BIDGUI.UserControls
{
    public partial class UcBidData : System.Windows.Forms.UserControl
    {
        #region UCSTATISTICS_EXTENTION
        /// <summary>
        /// Creates shared parameters for CCSS classification params and refreshes revit elements
        /// </summary>
        /// <param name="elementDataRowList"></param>
        public void CreateSharedParametersForCCSS(List<ElementDataRow> elementDataRowList)
        {
            // A null or empty list falls through to the error message box at the end; every other
            // outcome returns earlier without a message.
            if (elementDataRowList != null && elementDataRowList.Count > 0)
            {
                // Get CategorySet for parameter creation
                CategorySet categorySet = new CategorySet();
                // Only categories that allow bound parameters are collected, and each one is added
                // once. A row whose element or category is missing, or that throws while being
                // read, is skipped by the empty catch.
                foreach (ElementDataRow row in elementDataRowList)
                {
                    try
                    {
                        if (row != null && row.element != null && row.element.Category != null)
                        {
                            if (row.element.Category.AllowsBoundParameters && !categorySet.Contains(row.element.Category))
                                categorySet.Insert(row.element.Category);
                        }
                    }
                    catch { }
                }
                // If no element has a bindable category, control reaches the bare return below,
                // and no parameters, message or refresh follow.
                if (categorySet != null && categorySet.Size > 0)
                {

                    // The work below runs only while the grid sits on a form. If it does not, the
                    // method returns silently.
                    var currentForm = FindForm();
                    if (currentForm != null)
                    {
                        // tr stays null when the form is modal, so every later Commit or RollBack
                        // on it checks both Modal and null before it runs.
                        Transaction tr = null;
                        // Only a modeless form opens its own Transaction here. For a modal form,
                        // the SubTransaction below depends on a transaction that is already open
                        // on the document, because the Revit API lets a SubTransaction start only
                        // inside an open Transaction.
                        if (!currentForm.Modal)
                        {
                            tr = new Transaction(BidDataHolder.DocumentHolder.CurrentProjectDocument);
                            tr.Start(ConfigAppDomain.GetComponentDisplayName());
                        }
                        // The sub-transaction encloses only the parameter creation. It is
                        // committed or rolled back before any values are written, so the values
                        // written later belong to the outer transaction.
                        SubTransaction subtransaction = new SubTransaction(BidDataHolder.DocumentHolder.CurrentProjectDocument);
                        subtransaction.Start();
                        try
                        {
                            // Get definitions for parameter creation
                            var definitionsDictionary = new Dictionary<string, GalleTor.Revit.Extentions.Utilities.SharedParameters.Definition>();
                            // Definitions come from the columns of the first row's table, so that
                            // table decides which parameters exist. The write loop further down
                            // reads each row's own table.
                            foreach (DataColumn dataColumn in elementDataRowList[0].dataRow.Table.Columns)
                            {
                                // The GUID and ID columns are identifiers and never become
                                // parameters.
                                if (!dataColumn.ColumnName.Equals(GlobalParameters.column_GUID) &&
                                   !dataColumn.ColumnName.Equals(GlobalParameters.column_ID))
                                {
                                    // The three class columns differ from the other columns only
                                    // in the fifth Definition argument, which is false for them
                                    // and true for the rest. Every other argument is the same.
                                    if (dataColumn.ColumnName.Equals(GlobalParameters.column_CCSClassCodeAndDescription) ||
                                       dataColumn.ColumnName.Equals(GlobalParameters.column_CCSSubClassCodeAndDescription) ||
                                       dataColumn.ColumnName.Equals(GlobalParameters.column_CCSSpaceMainClassDescription))
                                    {
                                        // The dictionary is keyed by column name, so a repeated
                                        // name replaces the earlier definition instead of adding a
                                        // second one.
                                        definitionsDictionary[dataColumn.ColumnName] = new GalleTor.Revit.Extentions.Utilities.SharedParameters.Definition(
                                                                                            dataColumn.ColumnName, ParameterType.Text,
                                                                                            categorySet,
                                                                                            BuiltInParameterGroup.PG_TEXT, // Put shared parameters to group IFC::Classification
                                                                                            false, // No instance parameter, type parameter
                                                                                            false); // Do not recreate if exist
                                    }
                                    else
                                    {
                                        definitionsDictionary[dataColumn.ColumnName] = new GalleTor.Revit.Extentions.Utilities.SharedParameters.Definition(
                                                                                            dataColumn.ColumnName, ParameterType.Text,
                                                                                            categorySet,
                                                                                            BuiltInParameterGroup.PG_TEXT, // Put shared parameters to group IFC::Classification
                                                                                            true, // No instance parameter, type parameter
                                                                                            false); // Do not recreate if exist
                                    }
                                }
                            }
                            // Create shared parameters
                            SharedParameters.CreateSharedParametersNew(BidDataHolder.DocumentHolder.CurrentProjectDocument,
                                                                    "C_S_P.txt",
                                                                    ConfigAppDomain.GetComponentDisplayName(),
                                                                    definitionsDictionary,
                                                                    false, // No message that some are already exist
                                                                    true, // Bind parameters to categories
                                                                    false, // No instance parameter, type parameter
                                                                    false,
                                                                    false,
                                                                    false);
                            // Create message
                            var created = SharedParameters.CreatedParameters;
                            // CreatedParameters and ExistingParameters are read from
                            // SharedParameters after the call. They reflect that call's results
                            // and are not return values.
                            var existing = SharedParameters.ExistingParameters;
                            // The Format call always adds text, so message is never empty after
                            // it. Whether the dialog appears depends only on first.
                            var message = string.Empty;
                            var first = false;
                            // When nothing new was created, first is set. This skips the
                            // confirmation dialog, and the flow goes straight on to write values
                            // and commit.
                            if (string.IsNullOrEmpty(created))
                            {
                                // For example, if CreatedParameters is "", created becomes " - \n"
                                // for the message text and first is true, so no dialog is shown.
                                // If it is "ClassA\n", the dialog is shown with that list.
                                created = created + " - \n";
                                first = true;
                            }
                            // The localized resource "messageSharedParametersCreatedNew" must
                            // contain a {0} placeholder, which receives the created list.
                            message = message + string.Format(Ac.Mui.Localization.GetString("messageSharedParametersCreatedNew"), created);

                            // This flag is cleared only when the user closes the dialog with
                            // anything other than OK, for example Cancel or the window's close
                            // button.
                            var created_succesfully = true;
                            if (!string.IsNullOrEmpty(message) && !first)
                            {
                                if (System.Windows.Forms.MessageBox.Show(message, ConfigAppDomain.GetComponentName(),
                                                                        System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Information) != System.Windows.Forms.DialogResult.OK)
                                    created_succesfully = false;
                            }

                            // On cancel, both the sub-transaction and the outer transaction are
                            // rolled back. The method then returns before any value is written and
                            // before the column autosize at the end.
                            if (!created_succesfully)
                            {
                                subtransaction.RollBack();
                                if (!currentForm.Modal)
                                {
                                    if (tr != null && tr.GetStatus() == TransactionStatus.Started)
                                        tr.RollBack();
                                }
                                return;
                            }

                            // Committing here keeps the new parameters and bindings, so the
                            // GetParameter lookups below can find them on the elements.
                            subtransaction.Commit();

                            // Collects the distinct column names that were written.
                            // RefreshDataLIGHT later receives them as the columns to refresh.
                            List<string> columnsSelected = new List<string>();
                            // Refresh felds
                            foreach (ElementDataRow row in elementDataRowList)
                            {
                                // Each row is paired with its own DataRow, so elements can receive
                                // different values, unlike the grid-row overload.
                                foreach (DataColumn dataColumn in row.dataRow.Table.Columns)
                                {
                                    if (!dataColumn.ColumnName.Equals(GlobalParameters.column_GUID) &&
                                       !dataColumn.ColumnName.Equals(GlobalParameters.column_ID))
                                    {
                                        // Any failure on one column of one element is swallowed,
                                        // so the remaining columns and rows are still written.
                                        try
                                        {
                                            if (!columnsSelected.Contains(dataColumn.ColumnName))
                                                columnsSelected.Add(dataColumn.ColumnName);
                                            // Parameters are looked up by column name. A missing
                                            // parameter, or one whose storage type is not String,
                                            // leaves that element unchanged for that column.
                                            var parammeter = ElementUtils.ParameterUtils.GetParameter(row.element, dataColumn.ColumnName);
                                            if (parammeter != null && parammeter.StorageType == StorageType.String)
                                            {
                                                // A DBNull cell turns into an empty string through
                                                // ToString, so null or empty table values clear the
                                                // parameter instead of being skipped.
                                                if (!string.IsNullOrEmpty(row.dataRow[dataColumn].ToString()))
                                                    parammeter.Set(row.dataRow[dataColumn].ToString());
                                                else
                                                    parammeter.Set("");
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                            // The outer transaction is committed only when this method opened it.
                            // With a modal form, the written values stay in the caller's
                            // transaction.
                            if (!currentForm.Modal)
                            {
                                if (tr != null && tr.GetStatus() == TransactionStatus.Started)
                                    tr.Commit();
                            }

                            // Refresh felds
                            List<Element> elementList = new List<Element>();
                            // Rows with a null element are left out of the list used for the
                            // refresh, even though they counted toward the checks earlier.
                            foreach (ElementDataRow row in elementDataRowList)
                            {
                                if (row != null && row.element != null)
                                    elementList.Add(row.element);
                            }
                            // Refresh felds
                            foreach (DataColumn dataColumn in elementDataRowList[0].dataRow.Table.Columns)
                            {
                                if (!dataColumn.ColumnName.Equals(GlobalParameters.column_GUID) &&
                                   !dataColumn.ColumnName.Equals(GlobalParameters.column_ID))
                                {
                                    try
                                    {
                                        // A failure for one column is logged, and registration
                                        // goes on with the next column.
                                        AddToSelectedAndAllParametersIfNotExist(dataColumn.ColumnName, elementList);
                                    }
                                    catch (Exception ex)
                                    {
                                        DebugUtils.WriteLine("CCSS Classification - shared parameters bidbrowser refresh error", ex);
                                    }
                                }
                            }

                            try
                            {
                                // The refresh runs after the commit, so it reads the values just
                                // written. Its failure is logged and does not undo the
                                // transaction.
                                RefreshDataLIGHT(elementList, columnsSelected, false);
                            }
                            catch (Exception ex)
                            {
                                DebugUtils.WriteLine("CCSS Classification - shared parameters elementbrowser refresh error", ex);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception in the block rolls back whichever transactions are
                            // still in Started state. Nothing is rethrown; the error is only
                            // logged.
                            if (subtransaction != null && subtransaction.GetStatus() == TransactionStatus.Started)
                                subtransaction.RollBack();
                            if (!currentForm.Modal)
                            {
                                if (tr != null && tr.GetStatus() == TransactionStatus.Started)
                                    tr.RollBack();
                            }
                            DebugUtils.WriteLine("CCSS Classification - shared parameters creation error", ex);
                        }
                        // Reached after success or after a logged error, but not after the user
                        // cancels.
                        GalleTor.Utilities.DgvUtils.SetAutoColumnWidths(dataGridView);
                        return;
                    }
                }
                // Reached when the control has no parent form or no element has a bindable
                // category. Nothing is changed and no message is shown.
                return;
            }
            System.Windows.Forms.MessageBox.Show(Ac.Mui.Localization.GetString("messageNoSelectedElementsInTable"), ConfigAppDomain.GetComponentName(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
        /// <summary>
        /// Creates shared parameters for CCSS classification params and refreshes revit elements
        /// </summary>
        /// <param name="dataGridViewRow"></param>
        public void CreateSharedParametersForCCSS(System.Windows.Forms.DataGridViewRow dataGridViewRow)
        {
            // The elements come from the grid's current selection, not from dataGridViewRow. The
            // row only supplies the values and the column list.
            var selectedElements = BidDataUtils.GetSelectedElements(dataGridView);
            // With no selected elements, control skips to the error message box at the end of the
            // method.
            if (selectedElements != null && selectedElements.Count > 0)
            {
                // Get CategorySet for parameter creation
                CategorySet categorySet = new CategorySet();
                // Collects each bindable category once and skips elements that are null, have no
                // category or throw.
                foreach (Element elem in selectedElements)
                {
                    try
                    {
                        if (elem != null && elem.Category != null)
                        {
                            if (elem.Category.AllowsBoundParameters && !categorySet.Contains(elem.Category))
                                categorySet.Insert(elem.Category);
                        }
                    }
                    catch { }
                }
                // With no bindable category, the method returns at the bare return below and shows
                // no message.
                if (categorySet != null && categorySet.Size > 0)
                {
                    // Transaction handling goes through this control's StartTransaction and
                    // StartSubTransaction helpers. There is no check on whether the form is modal.
                    StartTransaction(ConfigAppDomain.GetComponentDisplayName());
                    StartSubTransaction();
                    try
                    {
                        // Get definitions for parameter creation
                        var definitionsDictionary = new Dictionary<string, GalleTor.Revit.Extentions.Utilities.SharedParameters.Definition>();
                        // Parameters are defined only for visible columns. The ID column is
                        // excluded; no GUID check is made here.
                        foreach (System.Windows.Forms.DataGridViewCell cell in dataGridViewRow.Cells)
                        {
                            if (cell.OwningColumn.Visible &&
                               !cell.OwningColumn.Name.Equals(GlobalParameters.column_ID))
                            {
                                // As in the list overload, the three class columns pass false as
                                // the fifth Definition argument, and all other visible columns
                                // pass true.
                                if (cell.OwningColumn.Name.Equals(GlobalParameters.column_CCSClassCodeAndDescription) ||
                                   cell.OwningColumn.Name.Equals(GlobalParameters.column_CCSSubClassCodeAndDescription) ||
                                   cell.OwningColumn.Name.Equals(GlobalParameters.column_CCSSpaceMainClassDescription))
                                {
                                    definitionsDictionary[cell.OwningColumn.Name] = new GalleTor.Revit.Extentions.Utilities.SharedParameters.Definition(
                                                                                            cell.OwningColumn.Name, ParameterType.Text,
                                                                                            categorySet, 
                                                                                            BuiltInParameterGroup.PG_TEXT, // Put shared parameters to group IFC::Classification
                                                                                            false, // No instance parameter, type parameter
                                                                                            false); // Do not recreate if exist
                                }
                                else
                                {
                                    definitionsDictionary[cell.OwningColumn.Name] = new GalleTor.Revit.Extentions.Utilities.SharedParameters.Definition(
                                                                                            cell.OwningColumn.Name, ParameterType.Text,
                                                                                            categorySet, 
                                                                                            BuiltInParameterGroup.PG_TEXT, // Put shared parameters to group IFC::Classification
                                                                                            true, // No instance parameter, type parameter
                                                                                            false); // Do not recreate if exist
                                }
                            }
                        }
                        // Create shared parameters
                        SharedParameters.CreateSharedParametersNew(BidDataHolder.DocumentHolder.CurrentProjectDocument,
                                                                "C_S_P.txt",
                                                                ConfigAppDomain.GetComponentDisplayName(),
                                                                definitionsDictionary,
                                                                false, // No message that some are already exist
                                                                true, // Bind parameters to categories
                                                                false, // No instance parameter, type parameter
                                                                false,
                                                                false,
                                                                false);
                        // Create message
                        var created = SharedParameters.CreatedParameters;
                        var existing = SharedParameters.ExistingParameters;
                        var message = string.Empty;
                        var first = false;
                        // An empty CreatedParameters string sets first and skips the confirmation
                        // dialog. The text " - \n" only fills the message.
                        if (string.IsNullOrEmpty(created))
                        {
                            created = created + " - \n";
                            first = true;
                        }
                        message = message + string.Format(Ac.Mui.Localization.GetString("messageSharedParametersCreatedNew"), created);
                        var created_succesfully = true;
                        if (!string.IsNullOrEmpty(message) && !first)
                        {
                            if (System.Windows.Forms.MessageBox.Show(message, ConfigAppDomain.GetComponentName(),
                                                                    System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Information) != System.Windows.Forms.DialogResult.OK)
                                created_succesfully = false;
                        }

                        // On cancel, both helpers are called with true, the same form the error
                        // handler uses, and the method returns before the column autosize.
                        if (!created_succesfully)
                        {
                            EndSubTransaction(true);
                            EndTransaction(true);
                            return;
                        }

                        // Holds each written column name once, for the RefreshDataLIGHT call after
                        // the commit.
                        List<string> columnsSelected = new List<string>();
                        // Refresh felds
                        foreach (Element element in selectedElements)
                        {
                            // The same cell values from the one grid row are written to every
                            // selected element. For example, with three elements selected and a
                            // row holding "B20", all three get "B20".
                            foreach (System.Windows.Forms.DataGridViewCell cell in dataGridViewRow.Cells)
                            {
                                if (cell.OwningColumn.Visible &&
                                   !cell.OwningColumn.Name.Equals(GlobalParameters.column_ID))
                                {
                                    try
                                    {
                                        if (!columnsSelected.Contains(cell.OwningColumn.Name))
                                            columnsSelected.Add(cell.OwningColumn.Name);
                                        // Only an existing parameter with String storage is
                                        // written. Other elements and columns are left as they
                                        // are.
                                        var parammeter = ElementUtils.ParameterUtils.GetParameter(element, cell.OwningColumn.Name);
                                        if (parammeter != null && parammeter.StorageType == StorageType.String)
                                        {
                                            // If a cell's Value is null, ToString throws inside
                                            // the try. That cell is then skipped for that element,
                                            // and the loop continues.
                                            if (!string.IsNullOrEmpty(cell.Value.ToString()))
                                                parammeter.Set(cell.Value.ToString());
                                            else
                                                parammeter.Set("");
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                        // Called without arguments on success, unlike the cancel and error paths,
                        // which pass true.
                        EndSubTransaction();
                        EndTransaction();
                        // Refresh felds
                        foreach (System.Windows.Forms.DataGridViewCell cell in dataGridViewRow.Cells)
                        {
                            if (cell.OwningColumn.Visible &&
                               !cell.OwningColumn.Name.Equals(GlobalParameters.column_ID))
                            {
                                try
                                {
                                    // Registers each visible non-ID column with the grid for the
                                    // selected elements. A failure is logged per column and does
                                    // not stop the loop.
                                    AddToSelectedAndAllParametersIfNotExist(cell.OwningColumn.Name, selectedElements);
                                }
                                catch (Exception ex)
                                {
                                    DebugUtils.WriteLine("CCSS Classification - shared parameters bidbrowser refresh error", ex);
                                }
                            }
                        }
                        try
                        {
                            // Refreshes only the selected elements and the columns actually
                            // visited. A failure is logged after the transactions have been ended.
                            RefreshDataLIGHT(selectedElements, columnsSelected, false);
                        }
                        catch (Exception ex)
                        {
                            DebugUtils.WriteLine("CCSS Classification - shared parameters elementbrowser refresh error", ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception after the transactions start ends both through the helpers
                        // with true, then logs the error without rethrowing.
                        EndSubTransaction(true);
                        EndTransaction(true);
                        DebugUtils.WriteLine("CCSS Classification - shared parameters creation error", ex);
                    }
                    // Runs after success or after a logged error, but not after a cancel.
                    GalleTor.Utilities.DgvUtils.SetAutoColumnWidths(dataGridView);
                    return;
                }
                // Reached when no selected element has a category that allows bound parameters.
                return;
            }
            System.Windows.Forms.MessageBox.Show(Ac.Mui.Localization.GetString("messageNoSelectedElementsInTable"), ConfigAppDomain.GetComponentName(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
        #endregion 

        #region event_handlers

        /// <summary>
        /// handles menu click: Cuneco objects
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void menuItemCunecoObjects_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// handles menu click: OmniClass classification
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void menuItemOmniClassClassification_Click(object sender, EventArgs e)
        {
            // The click handler only schedules the work. TaskExecutor runs the _ClickTask method
            // with ModelessDomainName, so the form opens through the same modal-or-modeless path
            // as the other classification commands.
            TaskExecutor.ExecuteTaskModalOrModless(() => {menuItemOmniClassClassification_ClickTask(sender, e);}, ModelessDomainName);
        }
        /// <summary>
        /// The task method holds the actual work, so it can be passed to TaskExecutor as a
        /// parameterless lambda while keeping the event arguments.
        /// </summary>
        public void menuItemOmniClassClassification_ClickTask(object sender, EventArgs e)
        {
            // The hierarchical OmniClass view passes false for the third argument, a localized
            // caption, and true for the last argument.
            InvokeClassificationForm(GlobalParameters.File_omniClassClassification, Ac.Mui.Localization.GetString("menuItemOmniClassClassification"), false, Ac.Mui.Localization.GetString("globalCaptionOmniTitle"), true);
        }

        /// <summary>
        /// handles menu click: OmniClass classification flat
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void menuItemOmniClassClassificationFlat_Click(object sender, EventArgs e)
        {
            // Same dispatch as the hierarchical handler, with the flat task method.
            TaskExecutor.ExecuteTaskModalOrModless(() => { menuItemOmniClassClassificationFlat_ClickTask(sender, e); }, ModelessDomainName);
        }
        public void menuItemOmniClassClassificationFlat_ClickTask(object sender, EventArgs e)
        {
            // The flat variant uses the same OmniClass file but passes true for the third
            // argument, an empty caption and false for the last argument, the reverse of the
            // hierarchical call.
            InvokeClassificationForm(GlobalParameters.File_omniClassClassification, Ac.Mui.Localization.GetString("menuItemOmniClassClassificationFlat"), true, "", false);
        }

        /// <summary>
        /// handles menu click: Uniformat classification
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void menuItemUniformatClassification_Click(object sender, EventArgs e)
        {
            // Dispatches the Uniformat task through TaskExecutor with the same domain name as the
            // OmniClass handlers.
            TaskExecutor.ExecuteTaskModalOrModless(() => { menuItemUniformatClassification_ClickTask(sender, e); }, ModelessDomainName);
        }
        public void menuItemUniformatClassification_ClickTask(object sender, EventArgs e)
        {
            // The Uniformat file with the hierarchical argument pattern: false for the third
            // argument, a localized caption and true for the last.
            InvokeClassificationForm(GlobalParameters.File_uniformatClassification, Ac.Mui.Localization.GetString("menuItemUniformatClassification"), false, Ac.Mui.Localization.GetString("globalCaptionUniTitle"), true);
        }

        /// <summary>
        /// handles menu click: Uniformat classification flat
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void menuItemUniformatClassificationFlat_Click(object sender, EventArgs e)
        {
            // The lambda captures sender and e so that the task method gets the original event
            // arguments when TaskExecutor runs it.
            TaskExecutor.ExecuteTaskModalOrModless(() => {
                menuItemUniformatClassificationFlat_ClickTask(sender, e); 
            }, ModelessDomainName);
        }
        /// <summary>
        /// The flat Uniformat task, started only through the click handler above.
        /// </summary>
        public void menuItemUniformatClassificationFlat_ClickTask(object sender, EventArgs e)
        {
            // The flat pattern applied to the Uniformat file: true for the third argument, an
            // empty caption and false for the last.
            InvokeClassificationForm(GlobalParameters.File_uniformatClassification, Ac.Mui.Localization.GetString("menuItemUniformatClassificationFlat"), true, "", false);
        }
        #endregion
    }
}
