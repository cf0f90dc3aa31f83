/*
 * Implements the UcBidData grid's context-menu edit actions: copying and pasting one column's
 * values between rows, copying one parameter into another, changing a value or material across
 * selected rows, showing room wall data, and running formula-based calculations. Most edit actions
 * are wrapped in a delegate and handed to TaskExecutor.ExecuteTaskModalOrModless with
 * ModelessDomainName. The wrapped work then runs in the matching _Task or helper method. The
 * transaction-based task bodies share one pattern. They clear ExecuteUpdater and call
 * StartTransaction. After applying changes, they call EndTransaction(false, false) and
 * RefreshDataLIGHT only when at least one element changed. They then call EndTransaction(true,
 * false) in a finally block and restore ExecuteUpdater. Copy and paste share the cellValues list:
 * menuItemCopy_Click fills it in row order, and menuItemPaste_Click writes it down consecutive
 * rows starting at one selected cell.
 */
using Ac;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormMultiConfiguration;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Controls.RoomData.HellperClasses;
using GalleTor.Revit.Extentions.Common.Controls.SortMark;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.CalculateValue;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Revit.Extentions.Utilities;
using Autodesk.Revit.DB;
using Ac.Mui;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalleTor.Revit.Extentions.CalculateValue.NoneApi;
using GalleTor.ElementExtentions.StorageClasses;
using System.Windows.Forms;
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;
using GalleTor.ElementExtentions;
using GalleTor.Utilities;
using GalleTor.ElementUtils.StorageClasses;

namespace GalleTor.Revit.Extentions.BIDGUI.UserControls
{
    /// <summary>
    /// ucBidData class.
    /// </summary>
    public partial class UcBidData : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Handles the Click event of the menuItemCopy control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void menuItemCopy_Click(object sender, System.EventArgs e)
        {
            // The list is reset on every copy, so an empty or failed selection leaves nothing to
            // paste rather than the values of the previous copy.
            cellValues = new List<object>();
            // The dictionary is keyed by row index, so only values are kept, not their source
            // column. Paste later writes them into whatever column holds the target cell.
            Dictionary<int, object> cells = new Dictionary<int, object>();
            {
                try
                {
                    foreach (DataGridViewCell cell in this.dataGridView.SelectedCells)
                    {
                        // Two selected cells in the same row make Add throw on the duplicate key.
                        // The catch then leaves cellValues empty, so copy works only with one cell
                        // per row.
                        cells.Add(cell.RowIndex, cell.Value);
                    }
                    if (cells != null && cells.Count > 0)
                    {
                        // Sorting by row index gives top-to-bottom order whatever order the cells
                        // were picked in. For example, cells picked in rows 5, 2 and 3 give the
                        // values of rows 2, 3 and 5. Gaps between rows are not kept, so paste
                        // writes these three values into consecutive rows.
                        this.cellValues.AddRange(cells.OrderBy(x => x.Key).ToDictionary(x => x.Key, x => x.Value).Values.ToList());
                        return;
                    }
                }
                catch
                {
                    this.cellValues = new List<object>();
                }
                return;
            }
        }

        /// <summary>
        /// Handles the Click event of the menuItemPaste control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void menuItemPaste_Click(object sender, System.EventArgs e)
        {
            // Paste needs exactly one target cell; with several selected cells nothing happens. A
            // null cellValues also stops it, while an empty list passes this check but produces no
            // edits below.
            if (this.dataGridView.SelectedCells.Count == 1 && this.cellValues != null)
            {
                DataGridViewCell selectedCell = this.dataGridView.SelectedCells[0];
                // Each copied value goes one row further down from the target. For example, three
                // values pasted at row 7 go to rows 7, 8 and 9.
                int index = selectedCell.RowIndex;
                List<ElementParameterAndObject> elementsToModify = new List<ElementParameterAndObject>();
                {
                    foreach (object value in this.cellValues)
                    {
                        // A value that would land past the last grid row is dropped, as is every
                        // value after it.
                        if (index < this.dataGridView.Rows.Count)
                        {
                            var element_Param_Information_List = Utils.BidDataUtils.GetElementAndReadParameters(this.dataGridView.Rows[index]);

                            if (element_Param_Information_List != null)
                            {
                                // The parameter is found by the target column's name on each row's
                                // element. A row whose element lacks the parameter is skipped but
                                // still consumes one value, because index advances anyway.
                                var foundParameter = element_Param_Information_List.GetParameterFromList(selectedCell.OwningColumn.Name, StorageType.None);
                                if (foundParameter != null)
                                {
                                    elementsToModify.Add(new ElementParameterAndObject(element_Param_Information_List.Element, foundParameter.P, value));
                                }
                            }
                        }
                        index++;
                    }
                }
                // All edits are collected first and applied in one deferred action, so a single
                // transaction covers the whole paste.
                if (elementsToModify != null && elementsToModify.Count > 0)
                {
                    Action a = delegate ()
                    {
                        // The target column's name is also the only column that
                        // SetValuesForElementsAndParameter_Task refreshes afterwards.
                        SetValuesForElementsAndParameter_Task(selectedCell.OwningColumn.Name, elementsToModify);
                    };
                    TaskExecutor.ExecuteTaskModalOrModless(a, this.ModelessDomainName);
                }
            }

        }

        /// <summary>
        /// Sets the values for elements and parameter.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="elementsToModify">The elements to modify.</param>
        public void SetValuesForElementsAndParameter_Task(string parameterName, List<ElementParameterAndObject> elementsToModify)
        {
            // ExecuteUpdater stays false through the transaction and the refresh, and is set back
            // to true only after the finally block.
            ExecuteUpdater = false;
            try
            {
                // An empty or null list skips StartTransaction, but the finally block below still
                // calls EndTransaction(true, false).
                if (elementsToModify != null && elementsToModify.Count > 0)
                {
                    StartTransaction("menuItemCopyValue".GetString());
                    List<Element> proceedElements = new List<Element>();
                    foreach (var elementInfo in elementsToModify)
                    {
                        if (elementInfo != null && elementInfo.Element != null && elementInfo.Param != null)
                        {
                            // An element is counted only when SetParameterValueNonApi reports
                            // success, and a false result just skips it. An exception ends the
                            // whole loop and is logged by the catch below, without a message to
                            // the user.
                            if (ParameterUtils.SetParameterValueNonApi(this.DocumentHolder.CurrentProjectDocument, elementInfo.Param, elementInfo.Value))
                            {
                                proceedElements.Add(elementInfo.Element);
                            }
                        }
                    }
                    // The refresh is limited to the changed elements and to parameterName, and
                    // passes false as the last argument.
                    if (proceedElements != null && proceedElements.Count > 0)
                    {
                        EndTransaction(false, false);
                        RefreshDataLIGHT(proceedElements, new List<string>() { parameterName }, false);
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine("SetValuesForElementsAndParameter_Task(string parameterName, List<ElementParameterAndObject> elementsToModify) ", e);
            }
            finally
            {
                // This runs on every path: after the success-path EndTransaction(false, false),
                // after a logged exception, and when nothing was changed.
                this.EndTransaction(true, false);
            }
            ExecuteUpdater = true;
        }
        
        #region Update/Set Values

        /// <summary>
        /// Handles the Click event of the menuItemCopyValue control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void menuItemCopyValue_Click(object sender, System.EventArgs e)
        {
            // The deferred task reuses the original sender, so its ToString() later serves as the
            // caption of the warning message.
            Action a = delegate ()
            {
                menuItemCopyValue_ClickTask(sender, e);
            };
            TaskExecutor.ExecuteTaskModalOrModless(a, this.ModelessDomainName);
        }

        /// <summary>
        /// Menus the item update value_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public void menuItemCopyValue_ClickTask(object sender, System.EventArgs e)
        {
            ExecuteUpdater = false;
            try
            {
                Category category = null;
                string parameterName = null;
                Parameter parameter = null;
                List<Element> elements = null;
                
                // GetParameterNameFrom fills the target parameter name, parameter, elements and
                // category through ref arguments. A false result ends the action without any
                // message.
                if (ParameterSelectionUtils.GetParameterNameFrom(this.dataGridView,this.DocumentHolder.CurrentProjectDocument, ref parameterName, ref parameter, ref elements, ref category))
                {
                    if (elements != null && elements.Count > 0 && !string.IsNullOrWhiteSpace(parameterName))
                    {
                        // The source candidates are the columns with AutoSizeMode other than None
                        // whose name resolves, through SelectedRow, to a parameter on the current
                        // row's element. Columns that element lacks are left out of the list.
                        var dataGridViewColumns = this.dataGridView.Columns.Cast<System.Windows.Forms.DataGridViewColumn>().Where(v => v.AutoSizeMode != System.Windows.Forms.DataGridViewAutoSizeColumnMode.None).Select(i => new { Name = i.Name, Parameter = SelectedRow(i.Index) }).Where(f => f.Parameter != null).Select(f => new KeyValuePair<string, Parameter>(f.Name, f.Parameter)).ToList();

                        DataTable allProjectParams = Utils.BidDataUtils.PrepareDataTable(dataGridViewColumns);
                        
                        string caption = Localization.GetString("globalCaptionParameter");
                        string message = Localization.GetString("globalCaptionSelectToWhatToCopy");
                        // The picker lists the candidates with row-wide, single-row selection. Its
                        // double-click handler comes from InstaceTextParametersGetter.
                        FormShowData oFormShowData = new FormShowData(allProjectParams.DefaultView, message, DataGridViewSelectionMode.FullRowSelect, new bool[] { true, false }, new int[] { 300 }, new string[] { Localization.GetString("globalCaptionParameterName") + " [" + ParameterType.Text.ToString() + "]", caption });
                        oFormShowData.ShowDataCellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(InstaceTextParametersGetter.FormShowData_CellDoubleClick);
                        oFormShowData.dataGrid.MultiSelect = false;
                        // Nothing is copied unless the dialog returns OK with a row selected.
                        if (oFormShowData.ShowDialog() == System.Windows.Forms.DialogResult.OK && oFormShowData.dataGrid.SelectedRows != null && oFormShowData.dataGrid.SelectedRows.Count > 0)
                        {
                            // When the selection gave a single element, the target list is
                            // replaced by whatever GetGridViewRowsElements returns for the grid
                            // with an empty filter.
                            if (elements.Count == 1)
                            {
                                elements = Utils.BidDataUtils.GetGridViewRowsElements(this.dataGridView, "");
                            }
                            if (elements != null && elements.Count > 0)
                            {
                                // The result of AddToSelectedAndAllParametersIfNotExist is kept
                                // and passed as the last RefreshDataLIGHT argument, unlike paste
                                // and change-value, which pass false.
                                bool updateParameters = AddToSelectedAndAllParametersIfNotExist(parameterName, elements);
                                var dataGridViewSelectedRows = oFormShowData.dataGrid.SelectedRows;
                                List<Element> proceedElements = new List<Element>();
                                StartTransaction("menuItemCopyValue".GetString());
                                // MultiSelect is off, so this loop normally sees one row. That
                                // row's "Parameter" cell supplies the source parameter, whose
                                // definition name is used for every element.
                                foreach (System.Windows.Forms.DataGridViewRow row in dataGridViewSelectedRows)
                                {
                                    Parameter selectedParameter = row.Cells["Parameter"].Value as Parameter;
                                    foreach (Element element in elements)
                                    {
                                        try
                                        {
                                            // Linked elements are skipped. For the others,
                                            // CopyParameterInstanceOrType copies from the source
                                            // definition name into parameterName, and only a true
                                            // result counts the element. A throw for one element
                                            // is swallowed so the rest continue.
                                            if (element != null && !(DocumentUtils.IsElementLinked(element, this.DocumentHolder.CurrentProjectDocument)) && ParameterUtils.CopyParameterInstanceOrType(element, selectedParameter.Definition.Name, parameterName))
                                            {
                                                proceedElements.Add(element);
                                            }
                                        }
                                        catch { }
                                    }
                                }

                                // Only parameterName is refreshed, even though the source column
                                // was read, because only the target changed.
                                if (proceedElements.Count > 0)
                                {
                                    this.EndTransaction(false, false);
                                    RefreshDataLIGHT(proceedElements, new List<string>() { parameterName }, updateParameters);
                                }
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show(("messageNoSelectedElementsInTable".GetString()), (sender).ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            }
                        }
                    }
                    // This check runs after the dialog branch whatever its outcome, so an empty
                    // element list is warned about here too.
                    if (elements == null || (elements != null && elements.Count == 0))
                    {
                        System.Windows.Forms.MessageBox.Show(("messageNoSelectedElementsInTable".GetString()), (sender).ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                }
            }
            catch { }
            finally
            {
                // EndTransaction(true, false) runs even when GetParameterNameFrom failed and no
                // transaction was started.
                EndTransaction(true, false);
            }
            ExecuteUpdater = true;
        }

        /// <summary>
        /// The parameter of the column in the current row's element (instance, else type); null
        /// when the element has none.
        /// </summary>
        private Parameter SelectedRow(int columnIndex)
        {
            // Without a current row, every column resolves to null and the copy-value picker ends
            // up empty.
            if (dataGridView.CurrentRow == null) return null;
            // The element always comes from the current row, so the column list offered in
            // menuItemCopyValue_ClickTask depends on which row has focus.
            Element element = BidDataUtils.GetElementFromDataGridRow(dataGridView.CurrentRow, DocumentHolder.CurrentProjectDocument, false);
            return element == null ? null : ParameterUtils.GetParameter_InstanceOrType(element, dataGridView.Columns[columnIndex].Name);
        }


        /// <summary>
        /// Menus the item update value of row_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public virtual void menuItemChangeValue_Click(object sender, System.EventArgs e)
        {
            Action a = delegate ()
            {
                menuItemChangeValue_ClickTask(sender, e);
            };
            // This method is virtual, so a derived control can replace how the change-value task
            // is scheduled.
            TaskExecutor.ExecuteTaskModalOrModless(a, this.ModelessDomainName);
        }


        /// <summary>
        /// Menus the item update value of row_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public virtual void menuItemChangeValue_ClickTask(object sender, System.EventArgs e)
        {
            ExecuteUpdater = false;
            try
            {
                // Each entry pairs a selected row's element with the parameters read for it. All
                // later branches work only on these rows.
                List<ElementAndParameterInfoList> eles_Params_Vals = Utils.BidDataUtils.GetSelectedElementsAndReadParameters(this.dataGridView);


                if (eles_Params_Vals != null && eles_Params_Vals.Count > 0)
                {
                    List<System.Windows.Forms.DataGridViewColumn> selectedColumns = DgvUtils.GetSelectedColumns(this.dataGridView);

                    if (selectedColumns != null && selectedColumns.Count > 0)
                    {
                        // Only the first selected column is used; any further selected columns are
                        // ignored.
                        string parameterName = selectedColumns[0].Name;
                        // The path depends on the column's parameters. If
                        // CheckIfListContainsElementIdParameterStorageType is false, the value is
                        // typed in FormGetValue. Otherwise a material parameter goes to
                        // ChangeMaterial and a family type goes to
                        // menuItemReplaceNestedType_Click_Task. Any other ElementId parameter
                        // falls through with no action.
                        if (!ElementAndParameterInfoList.CheckIfListContainsElementIdParameterStorageType(eles_Params_Vals, parameterName))
                        {//IF SELECTED PARAMETER IS NOT OF THE ElementId TYPE

                            // The first row's parameter supplies the storage type and unit type
                            // for the input form. If that row lacks the parameter, the change is
                            // abandoned even when other rows have it.
                            ParameterInfo selectedParameterInfo = eles_Params_Vals[0].GetParameterFromList(parameterName, StorageType.None);
                            if (selectedParameterInfo != null)
                            {
                                // The form is seeded with the first selected cell and the project
                                // document's units, so it can read and convert the typed value.
                                FormGetValue oFormGetValue = new FormGetValue(Localization.GetString("menuItemChangeValue"),
                                    this.dataGridView.SelectedCells[0],
                                    selectedParameterInfo.StorageType,
                                    this.DocumentHolder.CurrentProjectDocument.GetUnits(),
                                    selectedParameterInfo.P.Definition.UnitType);

                                if (oFormGetValue.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    string actionCaption;
                                    // The transaction name is the localized menu caption when
                                    // sender's text contains "datagrid" in any letter case.
                                    // Otherwise it is whatever sender.ToString() returns.
                                    if (sender.ToString().ToLower().Contains("datagrid"))
                                    {
                                        actionCaption = Localization.GetString("menuItemChangeValue");
                                    }
                                    else
                                    {
                                        actionCaption = sender.ToString();
                                    }
                                    StartTransaction(actionCaption);
                                    List<Element> proceedElements = new List<Element>();
                                    List<string> proceedParameters = new List<string>();
                                    foreach (ElementAndParameterInfoList element_Param_Val in eles_Params_Vals)
                                    {
                                        try
                                        {
                                            // Elements from linked documents are skipped. A throw
                                            // for one element is swallowed, so the other rows are
                                            // still written.
                                            if (element_Param_Val.Element != null && !(DocumentUtils.IsElementLinked(element_Param_Val.Element, this.DocumentHolder.CurrentProjectDocument)))
                                            {
                                                ParameterInfo paramInfo = element_Param_Val.GetParameterFromList(parameterName, StorageType.None);
                                                // Read-only parameters are skipped, and the same
                                                // ReturnValueObject is written to every remaining
                                                // row.
                                                if (paramInfo != null && !paramInfo.IsReadOnly && ParameterUtils.SetParameterValueNonApi(this.DocumentHolder.CurrentProjectDocument, paramInfo.P, oFormGetValue.ReturnValueObject))
                                                {
                                                    proceedElements.Add(element_Param_Val.Element);
                                                    // Only parameterName is ever added, so
                                                    // proceedParameters holds at most one entry.
                                                    if (!proceedParameters.Any(s => s == parameterName))
                                                    {
                                                        proceedParameters.Add(parameterName);
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }
                                    // A single success is enough to take the success path with
                                    // EndTransaction(false, false) and the refresh.
                                    if (proceedElements.Count > 0 && proceedParameters.Count > 0)
                                    {
                                        this.EndTransaction(false, false);
                                        RefreshDataLIGHT(proceedElements, proceedParameters, false);
                                    }
                                }
                            }
                        }
                        else if (ElementAndParameterInfoList.CheckIfListContainsMaterialTypeParameter(eles_Params_Vals, parameterName))
                        {
                            string actionCaption;
                            if (sender.ToString().ToLower().Contains("datagrid"))
                            {
                                actionCaption = Localization.GetString("menuItemChangeValue");
                            }
                            else
                            {
                                actionCaption = sender.ToString();
                            }
                            StartTransaction(actionCaption);
                            List<Element> proceedElements = new List<Element>();
                            // ChangeMaterial shows its own material picker and replaces
                            // proceedElements with a new list. Its returned material name is not
                            // used here.
                            ChangeMaterial(parameterName, eles_Params_Vals, ref proceedElements);

                            if (proceedElements != null && proceedElements.Count > 0)
                            {
                                this.EndTransaction(false, false);
                                RefreshDataLIGHT(proceedElements, new List<string>() { parameterName }, false);
                            }
                        }
                        else if (ElementAndParameterInfoList.CheckIfListContainsFamilyTypeParameterType(eles_Params_Vals, parameterName)) 
                        {
                            // No transaction is started before this call, yet the finally block
                            // below still calls EndTransaction(true, false) after it returns.
                            menuItemReplaceNestedType_Click_Task(sender, e);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" menuItemChangeValue_Click(System.Object sender, System.EventArgs e)  ", exception);
            }
            finally
            {
                // This runs for every branch, including when the rows or columns were empty.
                EndTransaction(true, false);
            }
            ExecuteUpdater = true;
        }

        /// <summary>
        /// Changes the material.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="elementsToChange">The elements to change.</param>
        /// <param name="proceedElements">The proceed elements.</param>
        /// <returns></returns>
        public string ChangeMaterial(string parameterName, List<ElementAndParameterInfoList> elementsToChange, ref List<Element> proceedElements)
        {
            // The caller's list is replaced rather than appended to, so it holds only this call's
            // successes.
            proceedElements = new List<Element>();
            string eleType = string.Empty;
            // A sample parameter found across all rows decides whether this is a material
            // parameter. If it is not, no picker is shown and the method returns an empty string.
            ParameterInfo sampleParamInfo = ElementAndParameterInfoList.GetParameterFromList(elementsToChange, parameterName, StorageType.ElementId);
            if (sampleParamInfo != null && sampleParamInfo.StorageType == StorageType.ElementId && sampleParamInfo.ParameterType == ParameterType.Material)
            {
                DataTable allMatTable = BidDataUtils.PrepareDataTAbleForChangeMaterial(DocumentHolder.CurrentProjectDocument);
                if (allMatTable != null)
                {
                    // The material picker allows a single row and opens with a width of 300.
                    FormShowData oFormShowData = new FormShowData(allMatTable.DefaultView, "Change Material", DataGridViewSelectionMode.FullRowSelect, new bool[] { true, false }, new int[] { 300 }, new string[] { "Material", "" });
                    oFormShowData.Width = 300;
                    oFormShowData.EnableDoubleClick();
                    oFormShowData.dataGrid.MultiSelect = false;
                    if (oFormShowData.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        var dataGridViewSelectedRows = oFormShowData.dataGrid.SelectedRows;

                        ElementId matId = null;
                        // Only the first selected row is read. Its "CategoryId" cell holds the
                        // ElementId that is written to every element.
                        foreach (System.Windows.Forms.DataGridViewRow row in dataGridViewSelectedRows)
                        {
                            matId = (ElementId)row.Cells["CategoryId"].Value;
                            break;
                        }
                        if (matId != null)
                        {
                            foreach (ElementAndParameterInfoList element_Param_Val in elementsToChange)
                            {
                                try
                                {
                                    // The id is resolved in each element's own document, so an
                                    // element whose document has no element with that id is left
                                    // unchanged.
                                    Element oMaterial = CollectorUtils.GetElement(element_Param_Val.Element.Document, matId);
                                    if (oMaterial != null)
                                    {
                                        ParameterInfo matParam = element_Param_Val.GetParameterFromList(parameterName, StorageType.ElementId);
                                        // The write needs each row's parameter to be writable,
                                        // stored as ElementId and of Material type. A row failing
                                        // any check is skipped silently.
                                        if (matParam != null && sampleParamInfo.P != null && !matParam.IsReadOnly && matParam.StorageType == StorageType.ElementId && matParam.ParameterType == ParameterType.Material)
                                        {
                                            if (matParam.P.Set(matId))
                                            {
                                                proceedElements.Add(element_Param_Val.Element);
                                            }
                                        }
                                        // The name comes from the first element whose document
                                        // resolves the id, whether or not Set succeeded there.
                                        if (string.IsNullOrWhiteSpace(eleType))
                                        {
                                            eleType = oMaterial.Name;
                                        }
                                    }
                                }
                                catch { }
                            }

                        }

                    }
                }
            }
            // The returned material name is empty when the dialog was cancelled, nothing was
            // selected, or no document resolved the id.
            return eleType;
        }

        /// <summary>
        /// Menus the item show room less wall_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public void menuItemShowRoomDataLessWall_Click(object sender, System.EventArgs e)
        {
            // Both room-data menu items share ShowRoomsData and differ only in the
            // WallCalculationMetod passed.
            ShowRoomsData(WallCalculationMetod.LessWall);
        }


        /// <summary>
        /// Menus the item show rooms data by ceiling height_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public void menuItemShowRoomsDataByCeilingHeight_Click(object sender, System.EventArgs e)
        {
            ShowRoomsData(WallCalculationMetod.CeilingHeight);
        }


        /// <summary>
        /// Shows the rooms data.
        /// </summary>
        /// <param name="oWallCalculationMetod">The o wall calculation metod.</param>
        public void ShowRoomsData(WallCalculationMetod oWallCalculationMetod)
        {

            // The ids of the grid selection come back as a DataTable. A null table ends the method
            // without any message.
            DataTable elementIds = BidDataUtils.GetSelectionIds(this.dataGridView);
            if (elementIds != null)
            {

                DataSet RoomData = new DataSet();
                if (elementIds != null)
                {
                    bool result = false;
                    // GetRoomsWalls fills RoomData, including the RoomCurves table shown below,
                    // and may replace elementIds through ref. A false result returns without
                    // showing anything.
                    result = RoomWalls.GetRoomsWalls(this.DocumentHolder.UiApp, ref RoomData, ref elementIds, oWallCalculationMetod, false, true, null, true);
                    if (!result)
                    {
                        return;
                    }
                    FormShowRoomsData oFormShowRoomsData = new FormShowRoomsData(RoomData.Tables["RoomCurves"], elementIds, this.DocumentHolder.UiApp, "MultipleSegmentDataCompact");
                    // The form is told whether this control runs modeless before it is shown
                    // modally.
                    oFormShowRoomsData.initTransaction4Modless = this.IsModeless;
                    oFormShowRoomsData.ShowDialog();
                }


                // The RoomCurves table is removed after the form closes. If GetRoomsWalls returned
                // false, the early return above skips this step.
                if (RoomData.Tables.Contains("RoomCurves"))
                {
                    RoomData.Tables.Remove("RoomCurves");
                }
            }

        }

        /// <summary>
        /// Menus the item calculate value_ click_ with formulas persistance.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void menuItemCalculateValue_Click_WithFormulasPersistance(object sender, System.EventArgs e)
        {
            string parameterName = null;
            Parameter parameter = null;
            List<Element> elements = null;
            Category category = null;

            if (ParameterSelectionUtils.GetParameterNameFrom(this.dataGridView, this.DocumentHolder.CurrentProjectDocument, ref parameterName, ref parameter, ref elements, ref category))
            {
                // As in copy-value, a single element is replaced by what GetGridViewRowsElements
                // returns for the grid.
                if (elements.Count == 1)
                {
                    elements = Utils.BidDataUtils.GetGridViewRowsElements(this.dataGridView, "");
                }
                if (elements != null)
                {
                    try
                    {
                        Action a = null;
                        bool hasType = true; 
                        // GetParameter may change elements through ref and reports through
                        // hasType. The ParameterInfo below receives the negation of hasType.
                        Parameter selectedParameter = ParameterSelectionUtils.GetParameter(this.dataGridView, parameterName, ref elements, ref hasType);
                        ParameterInfo selectedParameterInfo = new ParameterInfo(selectedParameter, !hasType);
                        if(selectedParameter != null)
                        { 
                            // When the host form is not modal, the work is routed through
                            // TaskExecutor; when it is modal, the form runs directly in this call.
                            if (!this.FindForm().Modal)
                            {
                                a = delegate ()
                                {
                                    CalculateValueWithFormulasForm(category, elements, selectedParameterInfo);
                                };
                                TaskExecutor.ExecuteTaskModalOrModless(a, this.ModelessDomainName);
                            }
                            else
                            {
                                CalculateValueWithFormulasForm(category, elements, selectedParameterInfo);
                            }
                        }
                    }
                    catch (Exception calculateValueEx)
                    {
                        // Any exception hides the progress display and then shows the exception
                        // message in an error box.
                        GalleTor.Revit.Extentions.Utilities.ProgressUtilities.Hide();
                        System.Windows.Forms.MessageBox.Show(calculateValueEx.Message, Localization.GetString("messageBoxCaptionMessage"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the value with formulas form.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="elements">The elements.</param>
        /// <param name="selectedParameterInfo">The parameter.</param>
        private void CalculateValueWithFormulasForm(Category category, List<Element> elements, ParameterInfo selectedParameterInfo)
        {
            ExecuteUpdater = false;
            ParameterFormulas parameterFormulas = null;
            // Stored formulas are looked up only when the controller exists and holds at least one
            // formula. Otherwise the calculation form gets null.
            if (this.FormMultiConfigurationController != null && this.FormMultiConfigurationController._formulasController != null && this.FormMultiConfigurationController._formulasController.AvailableFormulasForParameters.Formulas != null && this.FormMultiConfigurationController._formulasController.AvailableFormulasForParameters.Formulas.Count > 0)
            {
                parameterFormulas = this.FormMultiConfigurationController._formulasController.GetFormulasForParameter(selectedParameterInfo);
            }
            string formulaCheckFrameLocation = this.LibraryLocation;
            // A non-metric display unit system picks the I_ check family, and metric picks the M_
            // one. For example, METRIC with LibraryLocation "lib" gives lib combined with
            // "M_FormulaCheckFamily.rfa".
            if (this.DocumentHolder.DisplayUnitSystem != DisplayUnit.METRIC)
            {
                formulaCheckFrameLocation = System.IO.Path.Combine(formulaCheckFrameLocation, "I_FormulaCheckFamily.rfa");
            }
            else
            {
                formulaCheckFrameLocation = System.IO.Path.Combine(formulaCheckFrameLocation, "M_FormulaCheckFamily.rfa");
            }
            // Parameters offered to formulas are those visible for the category and filtered by
            // the target's storage type. The same dictionary is handed to the form.
            var typeInfoParamsDict = InstaceTextParametersGetter.GetAllVisibleParametersInfoForCalculateValue(this.DocumentHolder.CurrentProjectDocument, category,selectedParameterInfo.StorageType, true);
            var allVisibleParametersInfoDict = typeInfoParamsDict;
            CalculateValueWithFormulas calculateValueWithFormulas = new CalculateValueWithFormulas(this.DocumentHolder.CurrentProjectDocument, allVisibleParametersInfoDict, elements, selectedParameterInfo, parameterFormulas);
            try
            {
                // A missing family file becomes an empty path instead of stopping the form, and
                // any error from the file check is swallowed.
                calculateValueWithFormulas.PathForFormulaCheckFamily = (System.IO.File.Exists(formulaCheckFrameLocation)) ? formulaCheckFrameLocation : string.Empty;
            }
            catch
            {

            }
            // Results are applied only when the dialog returns OK with at least one calculated
            // element. The parameter column is added first, and then the values are assigned and
            // the grid refreshed.
            if (calculateValueWithFormulas.ShowDialog() == System.Windows.Forms.DialogResult.OK && calculateValueWithFormulas.ElementsAfterCalculation != null && calculateValueWithFormulas.ElementsAfterCalculation.Count > 0)
            {
                this.AddToSelectedAndAllParametersIfNotExist(selectedParameterInfo);
                List<object> selectedCalculatedValues = calculateValueWithFormulas.SelectedCalculatedValues;

                this.AssignCalculatedValuesAndRefreshDataGrid(selectedParameterInfo.Name, calculateValueWithFormulas.ElementsAfterCalculation, selectedCalculatedValues);
            }
            // Formula changes are saved whether or not the calculation was applied, because this
            // check is separate from the OK branch. Without a controller they are dropped.
            if (calculateValueWithFormulas.UpdateFormulas)
            {
                if (this.FormMultiConfigurationController != null && this.FormMultiConfigurationController._formulasController != null)
                {
                    this.FormMultiConfigurationController._formulasController.AddUpdateFormulas(calculateValueWithFormulas.FormulasForParameter);
                    // The formulas are added to the controller before
                    // SaveFormulasByCurrentSelectedParametersFile writes the file.
                    this.FormMultiConfigurationController.SaveFormulasByCurrentSelectedParametersFile();
                }
            }
            ExecuteUpdater = true;
        }


        #endregion
    }
}
