/*
 * Menu handlers on this partial controller write space-function classification data into Revit
 * elements as text shared parameters. One path loads classification entries into a DataTable,
 * finds the matching row for each selected spatial element by its class-code parameter, and pairs
 * element and row. The other path shows a dialog and applies the single chosen grid row to every
 * selected element. Both paths end in a CreateSharedParametersForCCSS overload, which gathers the
 * elements' categories, creates the parameters inside a sub-transaction, asks the user to confirm,
 * writes the values and refreshes the element browser. The OmniClass and Uniformat items pass a
 * file, caption and options to InvokeClassificationForm through TaskExecutor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using System.Windows.Forms;
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;
using GalleTor.Geometry;
using GalleTor.Revit.Extentions.UniformatClasificationReader;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Utilities;
using GalleTor.Revit.Extentions.Common.Interfaces;
using GalleTor.Revit.Extentions.UniformatClasificationReader.Forms;
using Ac.Mui;
using Ac.Gui.Forms;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers 
{
    public partial class Modify2CommonCommandsCntroller : ElementInfoControlerModify2, IModifyElementsController2
    {
        /// <summary>
        /// Classifies the current selection without showing the dialog. Each space's own class-code
        /// parameter picks its row in the downloaded table, so different spaces can get different
        /// values. Elements with no match are left out of the update.
        /// </summary>
        private void menuItemCunecoUpdateCCSClassifications_Click(object sender, EventArgs e)
        {
            // A null result ends the handler with no message. An empty list gets past this check,
            // but then no pairs are built and nothing is written.
            List<Element> elements = _elementBrowser.GetSelectedElements();
            if (elements != null)
            {
                FormCCSSpaceFunctionClassification frm = new FormCCSSpaceFunctionClassification(_uiApp, _elementBrowser.BidLibraryLocation, GlobalParameters.File_CCSSpaceFunctionClassification);
                // The form is used here only as a loader. It is never shown, so setting
                // InitBidBrowser to false must happen before RetrieveDataFromWeb, which fills
                // UniformatEntries.
                frm.InitBidBrowser = false;
                frm.RetrieveDataFromWeb();
                // If the download yields no entries, the handler stops with no message and no
                // transaction is opened.
                if (frm.UniformatEntries != null && frm.UniformatEntries.Count > 0)
                {
                    // Every pair gets a row from this one table, so all rows share the same
                    // columns. The creation step relies on that when it reads the column set from
                    // the first pair only.
                    DataTable dataTableUniformat = frm.FormDataTableFromEntries(frm.UniformatEntries);
                    List<ElementDataRow> elementDataRowList = new List<ElementDataRow>();
                    foreach (Element elem in elements) 
                    {
                        // Only SpatialElement instances take part, and any other selected element
                        // is skipped. The class code is read from a parameter whose name is the
                        // same as the table column it is matched against.
                        if (elem != null)
                            if (elem is SpatialElement)
                            {
                                Parameter paramClassificationCode = ParameterUtils.GetParameter(elem, GlobalParameters.column_CCSSpaceClassCode);
                                if (paramClassificationCode != null)
                                    if (paramClassificationCode.StorageType == StorageType.String)
                                        if (paramClassificationCode.HasValue)
                                        {
                                            // The value is trimmed, so a stored code with stray
                                            // spaces still matches. A code that is empty after
                                            // trimming is skipped.
                                            string classCode = paramClassificationCode.AsString().Trim();
                                            if (!string.IsNullOrEmpty(classCode))
                                            {
                                                // Single quotes are doubled to escape them in the
                                                // DataTable.Select expression. For example, a code
                                                // A'1 becomes [column] = 'A''1', and an unescaped
                                                // quote would end the literal early.
                                                string filter = string.Format("[{0}] = '{1}'", GlobalParameters.column_CCSSpaceClassCode, classCode.Replace("'", "''"));
                                                // Select returns an empty array when nothing
                                                // matches. If several rows share a code, only the
                                                // first one is used.
                                                DataRow[] dataRow = dataTableUniformat.Select(filter);
                                                if (dataRow != null && dataRow.Count() > 0)
                                                {
                                                    elementDataRowList.Add(new ElementDataRow(elem, dataRow[0]));
                                                }
                                            }
                                        }
                            }
                    }
                    // CreateSharedParametersForCCSS is called only when at least one space found a
                    // matching row.
                    if (elementDataRowList != null && elementDataRowList.Count > 0)
                    {
                        CreateSharedParametersForCCSS(elementDataRowList);
                    }
                }
            }
        }

        /// <summary>
        /// The two dialog entry points differ only in the fromWeb flag they pass: true for the
        /// Cuneco item and false for the other.
        /// </summary>
        private void menuItemCunecoCCSSpaceFunctionClassification_Click(object sender, EventArgs e)
        {
            this.InvokeCCSSpaceFunctionClassification(true);
        }

        private void menuItemCCSSpaceFunctionClassification_Click(object sender, EventArgs e)
        {
            this.InvokeCCSSpaceFunctionClassification(false);
        }

        private void InvokeCCSSpaceFunctionClassification(bool fromWeb)
        {
            FormCCSSpaceFunctionClassification frm = new FormCCSSpaceFunctionClassification(_uiApp, _elementBrowser.BidLibraryLocation, GlobalParameters.File_CCSSpaceFunctionClassification);
            // FromWeb has to be set before ShowDialog, since the form reads it while it is open.
            frm.FromWeb = fromWeb;
            var result = frm.ShowDialog();
            // Nothing is changed unless the user confirms with OK and a row was selected. In that
            // case the single selected grid row goes to the DataGridViewRow overload.
            if (result == DialogResult.OK && frm.selectedRow != null)
            {
                this.CreateSharedParametersForCCSS(frm.selectedRow);
            }
        }

        /// <summary>
        /// Creates a shared parameter for each table column except GUID and ID, bound to every
        /// category of the paired elements. It then writes each pair's row values into its element.
        /// All changes happen inside an optional outer transaction and a sub-transaction.
        /// </summary>
        private void CreateSharedParametersForCCSS(List<ElementDataRow> elementDataRowList)
        {
            if (elementDataRowList != null && elementDataRowList.Count > 0)
            {
                // The set holds each category once and only categories that allow bound
                // parameters. The new parameters are bound to these categories, so elements from
                // other categories never receive them.
                CategorySet categorySet = new CategorySet();
                foreach (ElementDataRow elementDataRow in elementDataRowList) {
                    // The empty catch drops any element whose category check throws, so the
                    // remaining elements still contribute their categories.
                    try
                    {
                        if (elementDataRow != null)
                            if (elementDataRow.element != null)
                                if (elementDataRow.element.Category != null)
                                    if (elementDataRow.element.Category.AllowsBoundParameters)
                                        if (!categorySet.Contains(elementDataRow.element.Category))
                                            categorySet.Insert(elementDataRow.element.Category);
                    }
                    catch
                    {
                    }
                }
                // If no category qualifies, or the MODIFY2_TEST form is not open, the method
                // returns without changes or a message.
                if (categorySet != null && categorySet.Size > 0)
                {
                    Form frmMODIFY2 = FormUtilities.GetFormOpen("MODIFY2_TEST");
                    if (frmMODIFY2 != null)
                    {
                        Transaction  transaction_frmMODIFY2 = null;
                        // An outer transaction is opened here only when the form is modeless. The
                        // Revit API lets a sub-transaction start only inside an open transaction,
                        // so in the modal case one must already be open in _document.
                        if (!frmMODIFY2.Modal)
                        {
                            transaction_frmMODIFY2 = new Transaction(_document);
                            transaction_frmMODIFY2.Start(ConfigAppDomain.GetComponentDisplayName());
                        }
                        SubTransaction subTransSharedparam = new SubTransaction(_document);
                        subTransSharedparam.Start();
                        try
                        {
                            // The indexer replaces any earlier entry with the same key, so a
                            // repeated column name gives one definition rather than an exception.
                            Dictionary<string, SharedParameters.Definition> sharedParameterDefinitions = new Dictionary<string, SharedParameters.Definition>();
                            foreach (DataColumn column in elementDataRowList[0].dataRow.Table.Columns)
                            {
                                #region ParamsThatNeedsHyperLinkName
                                if (!column.ColumnName.Equals(GlobalParameters.column_GUID) &&
                                     !column.ColumnName.Equals(GlobalParameters.column_ID))
                                {
                                    // These three columns get definitions that differ from the
                                    // rest only in the fifth constructor argument: false here,
                                    // true for every other column.
                                    if (column.ColumnName.Equals(GlobalParameters.column_CCSClassCodeAndDescription) ||
                                         column.ColumnName.Equals(GlobalParameters.column_CCSSubClassCodeAndDescription) ||
                                         column.ColumnName.Equals(GlobalParameters.column_CCSSpaceMainClassDescription))
                                    {
                                        sharedParameterDefinitions[column.ColumnName] = new SharedParameters.Definition(column.ColumnName,
                                                ParameterType.Text, categorySet, BuiltInParameterGroup.PG_DATA, false, false);
                                    }
                                    else
                                    {
                                        sharedParameterDefinitions[column.ColumnName] = new SharedParameters.Definition(column.ColumnName, 
                                                ParameterType.Text, categorySet, BuiltInParameterGroup.PG_DATA, true, false);
                                    }
                                }
                                #endregion
                            }
                            // The creation call writes its results to the static
                            // SharedParameters.CreatedParameters. That property must be read
                            // straight after this call, before any other creation call could
                            // replace it.
                            SharedParameters.CreateSharedParametersNew(_uiApp.ActiveUIDocument.Document, "C_S_P.txt", ConfigAppDomain.GetComponentDisplayName(), sharedParameterDefinitions, false, true, false, false, false, false);
                            string created = SharedParameters.CreatedParameters;
                            string message = string.Empty;
                            bool createConfirm = false;
                            // An empty CreatedParameters means nothing new was created. The text
                            // is then padded with " - " and createConfirm is set, so the dialog
                            // below is skipped and the values are written without asking.
                            if (string.IsNullOrEmpty(created))
                            {
                                created = created + " - \n";
                                createConfirm = true;
                            }
                            message = message + string.Format(Localization.GetString("messageSharedParametersCreatedNew"), created);
                            bool okResult = true;
                            // The OK/Cancel prompt appears only when parameters were actually
                            // created. Cancel rolls back the sub-transaction and any outer
                            // transaction started here, then returns without writing values or
                            // resizing columns.
                            if (!string.IsNullOrEmpty(message) && !createConfirm)
                            {
                                if (MessageBox.Show(message, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
                                {
                                    okResult = false;
                                }
                            }
                            if (!okResult)
                            {
                                subTransSharedparam.RollBack();
                                if (!frmMODIFY2.Modal)
                                {
                                    if (transaction_frmMODIFY2 != null)
                                        if (transaction_frmMODIFY2.GetStatus() == TransactionStatus.Started)
                                            transaction_frmMODIFY2.RollBack();
                                }
                                return;
                            }
                            // The sub-transaction is committed before the outer one, as the API
                            // requires; the outer one is committed once the values are written.
                            subTransSharedparam.Commit();
                            // Collects each written column name once. This list tells the browser
                            // refresh which parameters to reload.
                            List<string> allExistingAndNewParams = new List<string>();
                            foreach (ElementDataRow elementDataRow in elementDataRowList)
                            {
                                #region ParamsThatNeedsHyperLinkName
                                // Each pair reads the columns of its own row's table. Only
                                // string-storage parameters are set, and parameters with other
                                // storage types or missing from the element are skipped.
                                foreach (DataColumn column in elementDataRow.dataRow.Table.Columns)
                                {
                                    if (!column.ColumnName.Equals(GlobalParameters.column_GUID) &&
                                         !column.ColumnName.Equals(GlobalParameters.column_ID))
                                    {
                                        try
                                        {
                                            if (!allExistingAndNewParams.Contains(column.ColumnName))
                                                allExistingAndNewParams.Add(column.ColumnName);
                                            Parameter parameter = ParameterUtils.GetParameter(elementDataRow.element, column.ColumnName);
                                            if (parameter != null)
                                            {
                                                if (parameter.StorageType == StorageType.String)
                                                {
                                                    // A DBNull cell gives an empty string from ToString,
                                                    // so empty and null table values both clear the
                                                    // parameter to "".
                                                    if (!string.IsNullOrEmpty(elementDataRow.dataRow[column].ToString()))
                                                    {
                                                        parameter.Set(elementDataRow.dataRow[column].ToString());
                                                    }
                                                    else
                                                    {
                                                        parameter.Set("");
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                #endregion
                            }
                            // The outer transaction is committed only if this method started it.
                            // In the modal case, committing is left to whoever owns the
                            // transaction already open.
                            if (!frmMODIFY2.Modal)
                            {
                                if (transaction_frmMODIFY2 != null)
                                    if (transaction_frmMODIFY2.GetStatus() == TransactionStatus.Started)
                                        transaction_frmMODIFY2.Commit();
                            }
                            // Null pairs and null elements are skipped when building this list,
                            // which the browser uses to add the new columns.
                            List<Element> elementsList = new List<Element>();
                            foreach (ElementDataRow elementDataRow in elementDataRowList)
                            {
                                if (elementDataRow != null)
                                    if (elementDataRow.element != null)
                                        elementsList.Add(elementDataRow.element);
                            }
                            #region UpdateBidBrowser
                            // Runs after the commit, so the parameters already exist in the
                            // document when the browser is told to show them. A failure for one
                            // column is logged and does not stop the others.
                            foreach (DataColumn column in elementDataRowList[0].dataRow.Table.Columns)
                            {
                                if (!column.ColumnName.Equals(GlobalParameters.column_GUID) &&
                                     !column.ColumnName.Equals(GlobalParameters.column_ID))
                                {
                                    try
                                    {
                                        _elementBrowser.AddToAllParametersIfNeeded(column.ColumnName, elementsList);
                                        _elementBrowser.AddToSelectedParameters(column.ColumnName);
                                    }
                                    catch (Exception ex)
                                    {
                                        DebugUtils.WriteLine("CCSS Classification - shared parameters bidbrowser refresh error", ex);
                                    }
                                }
                            }
                            #endregion
                            try
                            {
                                // Reloads the browser data for only the collected parameter names.
                                // Failures are logged, because the model changes have already been
                                // committed.
                                _elementBrowser.RefreshDataLIGHT("", allExistingAndNewParams, false, true, false);
                            }
                            catch (Exception ex)
                            {
                                DebugUtils.WriteLine("CCSS Classification - shared parameters elementbrowser refresh error", ex);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (subTransSharedparam != null)
                                if (subTransSharedparam.GetStatus() == TransactionStatus.Started)
                                    subTransSharedparam.RollBack();
                            if (!frmMODIFY2.Modal)
                            {
                                if (transaction_frmMODIFY2 != null)
                                    if (transaction_frmMODIFY2.GetStatus() == TransactionStatus.Started)
                                        transaction_frmMODIFY2.RollBack();
                            }
                            DebugUtils.WriteLine("CCSS Classification - shared parameters creation error", ex);
                        }
                        #region AfterAll
                        // This runs after both the success path and the exception path, but not
                        // after the user cancels, since that path returns earlier.
                        DgvUtils.SetAutoColumnWidths(_elementBrowser.bidBrowser.dataGridView, null, 25);
                        #endregion
                    }
                }
            }
            else 
            {
                // Shown when the pair list is null or empty.
                MessageBox.Show(Localization.GetString("messageNoSelectedElementsInTable"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Applies one classification row to every selected element, so all of them get identical
        /// values. The selection is read when this method runs, which is after the dialog has
        /// closed.
        /// </summary>
        private void CreateSharedParametersForCCSS(DataGridViewRow dataGridViewRow)
        {
            // A null or empty selection jumps to the error message in the outer else branch.
            List<Element> elementsList = _elementBrowser.GetSelectedElements();
            if (elementsList != null && elementsList.Count > 0)
            {
                // Categories are collected the same way as in the list-based overload: each
                // category once, only those that allow bound parameters, and per-element failures
                // ignored.
                CategorySet categorySet = new CategorySet();
                foreach (Element elem in elementsList) {
                    try
                    {
                        if (elem != null)
                            if (elem.Category != null)
                                if (elem.Category.AllowsBoundParameters)
                                    if (!categorySet.Contains(elem.Category))
                                        categorySet.Insert(elem.Category);
                    }
                    catch
                    {
                    }
                }
                if (categorySet != null && categorySet.Size > 0)
                {
                    Form frmMODIFY2 = FormUtilities.GetFormOpen("MODIFY2_TEST");
                    if (frmMODIFY2 != null)
                    {
                        Transaction transaction_frmMODIFY2 = null;
                        // The transaction handling matches the list-based overload: an outer
                        // transaction is started only for a modeless form, and the sub-transaction
                        // is always started.
                        if (!frmMODIFY2.Modal)
                        {
                            transaction_frmMODIFY2 = new Transaction(_document);
                            transaction_frmMODIFY2.Start(ConfigAppDomain.GetComponentDisplayName());
                        }
                        SubTransaction subTransSharedparam = new SubTransaction(_document);
                        subTransSharedparam.Start();
                        try
                        {
                            Dictionary<string, SharedParameters.Definition> sharedParameterDefinitions = new Dictionary<string, SharedParameters.Definition>();
                            // Parameter names come from the grid's columns rather than a
                            // DataTable. Only visible columns are used and ID is excluded, so
                            // hidden columns are never created or written.
                            foreach (DataGridViewCell dataGridViewCell in dataGridViewRow.Cells)
                            {
                                #region ParamsThatNeedsHyperLinkName
                                if (dataGridViewCell.OwningColumn.Visible &&
                                     !dataGridViewCell.OwningColumn.Name.Equals(GlobalParameters.column_ID))
                                {
                                    // The same three columns get false for the fifth Definition
                                    // argument, and all other visible columns get true.
                                    if (dataGridViewCell.OwningColumn.Name.Equals(GlobalParameters.column_CCSClassCodeAndDescription) ||
                                         dataGridViewCell.OwningColumn.Name.Equals(GlobalParameters.column_CCSSubClassCodeAndDescription) ||
                                         dataGridViewCell.OwningColumn.Name.Equals(GlobalParameters.column_CCSSpaceMainClassDescription))
                                    {
                                        sharedParameterDefinitions[dataGridViewCell.OwningColumn.Name] = new SharedParameters.Definition(dataGridViewCell.OwningColumn.Name,
                                                ParameterType.Text, categorySet, BuiltInParameterGroup.PG_DATA, false, false);
                                    }
                                    else
                                    {
                                        sharedParameterDefinitions[dataGridViewCell.OwningColumn.Name] = new SharedParameters.Definition(dataGridViewCell.OwningColumn.Name, 
                                                ParameterType.Text, categorySet, BuiltInParameterGroup.PG_DATA, true, false);
                                    }
                                }
                                #endregion
                            }
                            SharedParameters.CreateSharedParametersNew(_uiApp.ActiveUIDocument.Document, "C_S_P.txt", ConfigAppDomain.GetComponentDisplayName(), sharedParameterDefinitions, false, true, false, false, false, false);
                            string created = SharedParameters.CreatedParameters;
                            string message = string.Empty;
                            bool createConfirm = false;
                            // As in the list-based overload, the confirmation prompt is skipped
                            // when no parameter was newly created.
                            if (string.IsNullOrEmpty(created))
                            {
                                created = created + " - \n";
                                createConfirm = true;
                            }
                            message = message + string.Format(Localization.GetString("messageSharedParametersCreatedNew"), created);
                            bool okResult = true;
                            if (!string.IsNullOrEmpty(message) && !createConfirm)
                            {
                                if (MessageBox.Show(message, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
                                {
                                    okResult = false;
                                }
                            }
                            // Cancel rolls back both transactions and leaves the browser
                            // unrefreshed.
                            if (!okResult)
                            {
                                subTransSharedparam.RollBack();
                                if (!frmMODIFY2.Modal)
                                {
                                    if (transaction_frmMODIFY2 != null)
                                        if (transaction_frmMODIFY2.GetStatus() == TransactionStatus.Started)
                                            transaction_frmMODIFY2.RollBack();
                                }
                                return;
                            }
                            // The sub-transaction must be committed before the outer transaction
                            // can commit below.
                            subTransSharedparam.Commit();
                            List<string> allExistingAndNewParams = new List<string>();
                            foreach (Element elem in elementsList)
                            {
                                #region ParamsThatNeedsHyperLinkName
                                // Every selected element receives the same set of cell values.
                                foreach (DataGridViewCell dataGridViewCell in dataGridViewRow.Cells)
                                {
                                    if (dataGridViewCell.OwningColumn.Visible &&
                                         !dataGridViewCell.OwningColumn.Name.Equals(GlobalParameters.column_ID))
                                    {
                                        try
                                        {
                                            if (!allExistingAndNewParams.Contains(dataGridViewCell.OwningColumn.Name))
                                                allExistingAndNewParams.Add(dataGridViewCell.OwningColumn.Name);
                                            Parameter parameter = ParameterUtils.GetParameter(elem, dataGridViewCell.OwningColumn.Name);
                                            if (parameter != null)
                                            {
                                                if (parameter.StorageType == StorageType.String)
                                                {
                                                    // If a cell's Value is null, ToString throws here.
                                                    // The catch below swallows it, so that parameter is
                                                    // left unchanged on the element.
                                                    if (!string.IsNullOrEmpty(dataGridViewCell.Value.ToString()))
                                                    {
                                                        parameter.Set(dataGridViewCell.Value.ToString());
                                                    }
                                                    else
                                                    {
                                                        parameter.Set("");
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                #endregion
                            }
                            // The outer transaction is committed only when it was started here,
                            // which is the modeless case.
                            if (!frmMODIFY2.Modal)
                            {
                                if (transaction_frmMODIFY2 != null)
                                    if (transaction_frmMODIFY2.GetStatus() == TransactionStatus.Started)
                                        transaction_frmMODIFY2.Commit();
                            }
                            #region UpdateBidBrowser
                            // Refreshes the browser with the same visible, non-ID column names,
                            // passing the selection list to AddToAllParametersIfNeeded.
                            foreach (DataGridViewCell dataGridViewCell in dataGridViewRow.Cells)
                            {
                                if (dataGridViewCell.OwningColumn.Visible &&
                                     !dataGridViewCell.OwningColumn.Name.Equals(GlobalParameters.column_ID))
                                {
                                    try
                                    {
                                        _elementBrowser.AddToAllParametersIfNeeded(dataGridViewCell.OwningColumn.Name, elementsList);
                                        _elementBrowser.AddToSelectedParameters(dataGridViewCell.OwningColumn.Name);
                                    }
                                    catch (Exception ex)
                                    {
                                        DebugUtils.WriteLine("CCSS Classification - shared parameters bidbrowser refresh error", ex);
                                    }
                                }
                            }
                            #endregion
                            try
                            {
                                _elementBrowser.RefreshDataLIGHT("", allExistingAndNewParams, false, true, false);
                            }
                            catch (Exception ex)
                            {
                                DebugUtils.WriteLine("CCSS Classification - shared parameters elementbrowser refresh error", ex);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (subTransSharedparam != null)
                                if (subTransSharedparam.GetStatus() == TransactionStatus.Started)
                                    subTransSharedparam.RollBack();
                            if (!frmMODIFY2.Modal)
                            {
                                if (transaction_frmMODIFY2 != null)
                                    if (transaction_frmMODIFY2.GetStatus() == TransactionStatus.Started)
                                        transaction_frmMODIFY2.RollBack();
                            }
                            DebugUtils.WriteLine("CCSS Classification - shared parameters creation error", ex);
                        }
                        #region AfterAll
                        DgvUtils.SetAutoColumnWidths(_elementBrowser.bidBrowser.dataGridView, null, 25);
                        #endregion
                    }
                }
            }
            else 
            {
                MessageBox.Show(Localization.GetString("messageNoSelectedElementsInTable"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Each classification item runs its work through TaskExecutor.ExecuteTaskModalOrModless,
        /// with sender and e captured by the lambda. The work itself runs in the matching
        /// _ClickTask method.
        /// </summary>
        private void menuItemOmniClassClassification_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemOmniClassClassification_ClickTask(sender, e), "");
        }
        private void menuItemOmniClassClassification_ClickTask(object sender, EventArgs e)
        {
            // Non-flat variants pass false as the third argument, a localized title as the fourth
            // and true as the last. The Flat variants pass true, an empty string and false for the
            // same arguments.
            this.InvokeClassificationForm(GlobalParameters.File_omniClassClassification, 
                Localization.GetString("menuItemOmniClassClassification"),
                false, Localization.GetString("globalCaptionOmniTitle"), true);
        }

        private void menuItemOmniClassClassificationFlat_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemOmniClassClassificationFlat_ClickTask(sender, e), "");
        }
        private void menuItemOmniClassClassificationFlat_ClickTask(object sender, EventArgs e)
        {
            this.InvokeClassificationForm(GlobalParameters.File_omniClassClassification,
                Localization.GetString("menuItemOmniClassClassificationFlat"), true, "", false);
        }

        private void menuItemUniformatClassification_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemUniformatClassification_ClickTask(sender, e), "");
        }
        private void menuItemUniformatClassification_ClickTask(object sender, EventArgs e)
        {
            // The Uniformat pair uses the same argument pattern as the OmniClass pair but reads
            // the Uniformat classification file.
            this.InvokeClassificationForm(GlobalParameters.File_uniformatClassification, 
                Localization.GetString("menuItemUniformatClassification"),
                false, Localization.GetString("globalCaptionUniTitle"), true);
        }

        private void menuItemUniformatClassificationFlat_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => this.menuItemUniformatClassificationFlat_ClickTask(sender, e), "");
        }
        private void menuItemUniformatClassificationFlat_ClickTask(object sender, EventArgs e)
        {
            this.InvokeClassificationForm(GlobalParameters.File_uniformatClassification,
                Localization.GetString("menuItemUniformatClassificationFlat"), true, "", false);
        }
    }
}
