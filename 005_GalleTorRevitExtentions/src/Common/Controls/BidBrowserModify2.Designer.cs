#region Using Directives

using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Ac;
using Ac.Gui.CommandBars;
using Ac.Mui;


using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers;
using GalleTor.ElementExtentions;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.Utilities;
using ExcelReader;
using GalleTor.Revit.Extentions.DgvFilterPopup;
using GalleTor.ElementUtils;
using GalleTor.Revit.UnitUtilities;
using GalleTor.DebugUtilities;
using GalleTor.GlobalConstants;
using TreeListViewControl;

using GalleTor.Geometry.XYZ;
using GalleTor.Geometry;
using GalleTor.Revit.Extentions.CalculateValue;


#endregion

namespace GalleTor.Revit.Extentions.Common.Controls
{
    public partial class BidBrowserModify2 : UserControl
    {
        #region Additional Collaction for View

        private void GroupByHostIdAndCreateAssemblystFromElementInfo(List<ElementInfoCS> elementsForAssemblies, string nameTemplate)
        {
                        
            AssemblyCreationController assemblyCreationController = new AssemblyCreationController();

            var grouped = from t in elementsForAssemblies
                          let q = t
                          group q by q.HostID into g
                          orderby g.Key ascending
                          select g;

            int assemblyCount = 1;

            var definition = this.FindHostElementsParameters(elementsForAssemblies);
            if (definition == null)
                return;

            int result = 0;

            var newAssemblyTyps = new Dictionary<AssemblyInstance, string>();

            Transaction tr = new Transaction(this._uiApp.ActiveUIDocument.Document);            
            tr.SetName("Create Assembly Instance");
            FailureHandlingOptions failOpt = tr.GetFailureHandlingOptions();
            failOpt.SetFailuresPreprocessor(new NewAssemblyCreatedMessageSwallower());
            failOpt.SetClearAfterRollback(true);
            tr.SetFailureHandlingOptions(failOpt);
            tr.Start();

            foreach (IGrouping<string, ElementInfoCS> g in grouped)
            {                
                ElementId categoryId = null;
                var ids_ = new List<ElementId>();
                int hostIDNumber;
                bool CanTransform = Int32.TryParse(g.Key, out hostIDNumber);

                string value_param_ = ""; 
                if (CanTransform)
                {                    
                    ElementId hostide = new ElementId(hostIDNumber);
                    Element host = CollectorUtils.GetElement(this._uiApp.ActiveUIDocument.Document, hostide);

                    if (definition != null)
                    {
                        Parameter parameter = host.GetParameter(definition);
                        switch (parameter.StorageType)
                        {
                            case StorageType.Integer:
                                {
                                    if (parameter.Definition.ParameterType == ParameterType.YesNo)
                                    {
                                        value_param_ = parameter.AsInteger() > 0 ? "true" : "false";
                                    }
                                    else { value_param_ = parameter.AsInteger().ToString(); }
                                    break;
                                }
                            case StorageType.Double:
                                {
                                    value_param_ = MyUnit.CovertFromApiWithRounding(parameter, false).ToString();
                                    break;
                                }
                            case StorageType.String:
                                {
                                    value_param_ = parameter.AsString();
                                    break;
                                }
                            case StorageType.ElementId:
                                {
                                    ElementId id = parameter.AsElementId();
                                    if (id != null && id.IntegerValue >= 0)
                                    {
                                        Element element = CollectorUtils.GetElement(_uiApp.ActiveUIDocument.Document, id);
                                        value_param_ = element.Name;
                                    }
                                    else value_param_ = "";
                                    break;
                                }
                        }
                    }
                    if (host != null && host.Category != null)
                    {
                        categoryId = host.Category.Id;
                    }
                    if (hostide != null && hostide.IntegerValue != -1)
                    {
                        ids_.Add(hostide);
                    }
                    else
                    {
                        continue;
                    }
                }    

                foreach (ElementInfoCS value in g)
                {
                    int try_id = -1;
                    try
                    {
                        try_id = value.Id;
                    }
                    catch
                    {
                        continue;
                    }
                    ElementId id = new ElementId(try_id);
                    if (id != null && id.IntegerValue != -1)
                    { ids_.Add(id); }
                }
                if (assemblyCreationController.CreateAssembly(ids_, categoryId, this._uiApp.ActiveUIDocument.Document, value_param_, ref assemblyCount, ref newAssemblyTyps))
                {
                    result++;    
                }
            }
            tr.Commit();
            tr.Start();
            int increment = 1;
            foreach (var pair in newAssemblyTyps)
            {
                var name = pair.Value;
                var index = 1;
                if (increment > 1) index = increment;
                for (; ; index++)
                {
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(name))
                        {
                            pair.Key.AssemblyTypeName = name;
                        }
                        break;
                    }
                    catch (Exception exceptioin)
                    {
                        DebugUtils.WriteLine(exceptioin);
                        name = pair.Value + index.ToString();
                        continue;
                    }
                }
            }
            tr.Commit();
            if (result != 0)
            {
                MessageBox.Show(result.ToString() + " assembly(-s) created.", Ac.Mui.Localization.GetString("messageBoxCaptionMessage"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
                                
            }


        private Autodesk.Revit.DB.Definition FindHostElementsParameters(List<ElementInfoCS> elementsForAssemblies)
        {
            var groupedValueHostID = elementsForAssemblies.First().HostID as string;
            var intGroupedValueHostID = 0;
            if (groupedValueHostID != null)
            {
                bool canConvert = int.TryParse(groupedValueHostID, out intGroupedValueHostID);
                if (canConvert)
                {
                    ElementId firstHostElementId = new ElementId(intGroupedValueHostID);
                    Element firstHostElement = CollectorUtils.GetElement(this._uiApp.ActiveUIDocument.Document, firstHostElementId);

                    List<string> allHostElementsParameters = new List<string>();
                    foreach (Parameter parameter in firstHostElement.ParametersSet())
                    {
                        if (parameter != null && parameter.Definition != null)
                            allHostElementsParameters.Add(parameter.Definition.Name);
                    }
                    allHostElementsParameters.Sort();

                    GalleTor.Revit.Extentions.CalculateValue.SelectParameterListForm2 spfl = new GalleTor.Revit.Extentions.CalculateValue.SelectParameterListForm2(allHostElementsParameters, String.Format(Ac.Mui.Localization.GetString("globalCaptionSelectParameterForCategory"), firstHostElement.Category.Name));
                    if (spfl.ShowDialog() == DialogResult.OK)
                    {
                        if (spfl.SelectedId >= 0)
                        {
                            string selectedParameter = "";
                            try
                            {
                                selectedParameter = allHostElementsParameters[spfl.SelectedId];
                            }
                            catch (Exception exc)
                            {
                                DebugUtils.WriteLine(exc);
                            }
                            foreach (Parameter parameter in firstHostElement.ParametersSet())
                            {
                                if (parameter != null && parameter.Definition != null)
                                {
                                    if (parameter.Definition.Name == selectedParameter)
                                    {
                                        return parameter.Definition;
                                    }
                                }
                            }

                        }
                    }

                }
            }
            return null;
        }

        private void GroubByHostIdAndCreateAssemblies(DataTable dt, string nameTemplate)
        {

            AssemblyCreationController assemblyCreationController = new AssemblyCreationController();
            var grouped = from t in dt.AsEnumerable()
                          let q = t
                          group q by q.Field<string>("HostID") into g
                          orderby g.Key ascending
                          select g;

            int assemblyCount = 1;

            var definition = this.FindHostElementsParameters(dt);
            if (definition == null)
                return;

            int result = 0;

            var newAssemblyTyps = new Dictionary<AssemblyInstance, string>();

            Transaction tr = new Transaction(this._uiApp.ActiveUIDocument.Document);
            tr.SetName("Create Assembly Instance");
            FailureHandlingOptions failOpt = tr.GetFailureHandlingOptions();
            failOpt.SetFailuresPreprocessor(new NewAssemblyCreatedMessageSwallower());
            failOpt.SetClearAfterRollback(true);
            tr.SetFailureHandlingOptions(failOpt);
            tr.Start();

            foreach (IGrouping<string, DataRow> g in grouped)
            {
                ElementId categoryId = null;
                var ids_ = new List<ElementId>();
                int hostIDNumber;
                bool CanTransform = Int32.TryParse(g.Key, out hostIDNumber);

                string value_param_ = "";
                if (CanTransform)
                {
                    ElementId hostide = new ElementId(hostIDNumber);
                    Element host = CollectorUtils.GetElement(this._uiApp.ActiveUIDocument.Document, hostide);

                    if (definition != null) 
                    {
                        Parameter parameter = host.GetParameter(definition);
                        switch (parameter.StorageType)
                        {
                            case StorageType.Integer:
                                {
                                    if (parameter.Definition.ParameterType == ParameterType.YesNo)
                                    {
                                        value_param_ = parameter.AsInteger() > 0 ? "true" : "false";
                                    }
                                    else { value_param_ = parameter.AsInteger().ToString(); }
                                    break;
                                }
                            case StorageType.Double:
                                {
                                    value_param_ =  MyUnit.CovertFromApiWithRounding(parameter, false).ToString();                                   
                                    break;
                                }
                            case StorageType.String:
                                {
                                    value_param_ =  parameter.AsString();
                                    break;
                                }
                            case StorageType.ElementId:
                                {
                                    ElementId id = parameter.AsElementId();
                                    if (id != null && id.IntegerValue >= 0)
                                    {
                                        Element element = CollectorUtils.GetElement(_uiApp.ActiveUIDocument.Document, id);
                                        value_param_ = element.Name;
                                    }
                                    else value_param_ = "";
                                    break;
                                }
                        }
                    }

                    if (host != null && host.Category != null)
                    {
                        categoryId = host.Category.Id;
                    }
                    if (hostide != null && hostide.IntegerValue != -1)
                    {
                        ids_.Add(hostide);
                    }
                    else
                    {
                        continue;
                    }
                }

                foreach (DataRow row in g)
                {
                    object id_ = row["Id"];
                    int try_id = -1;
                    try
                    {
                        try_id = (int)id_;
                    }
                    catch
                    {
                        continue;
                    }
                    ElementId id = new ElementId(try_id);
                    if (id != null && id.IntegerValue != -1)
                    { ids_.Add(id); }
                }
                if (assemblyCreationController.CreateAssembly(ids_, categoryId, this._uiApp.ActiveUIDocument.Document, value_param_, ref assemblyCount, ref newAssemblyTyps))
                {
                    result++;
                }
            }
            tr.Commit();
            tr.Start();
            int increment = 1;
            foreach (var pair in newAssemblyTyps)
            {                
                var name = pair.Value;
                var index = 1;
                if (increment > 1) index = increment;
                for(;;index++) {
                    try
                    {
                        if (!AssemblyCreationController.IsAssemblyTypeNameStartingWithString(pair.Key.AssemblyTypeName, name))
                        {
                            pair.Key.AssemblyTypeName = name;
                        }
                        break;
                    }
                    catch (Exception exceptioin) 
                    {
                        DebugUtils.WriteLine(exceptioin);
                        name = pair.Value + index.ToString();
                        continue;
                    }
                }
            }
            tr.Commit();
            if (result != 0)
            {
                MessageBox.Show(result.ToString() + " assembly(-s) created.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }            
        }


        private Autodesk.Revit.DB.Definition FindHostElementsParameters(DataTable dt)
        {

            var grouped = from t in dt.AsEnumerable()
                          let q = t
                          group q by q.Field<string>("HostID") into g
                          orderby g.Key ascending
                          select g;
            

            foreach (IGrouping<string, DataRow> g in grouped)
            {
                int hostIDNumber;
                if (Int32.TryParse(g.Key, out hostIDNumber))
                {
                    ElementId hostide = new ElementId(hostIDNumber);
                    Element host = CollectorUtils.GetElement(this._uiApp.ActiveUIDocument.Document, hostide);
                    List<string> allHostElementsParameters = new List<string>();
                    foreach (Parameter parameter in host.ParametersSet())
                    {
                        if (parameter != null && parameter.Definition != null)
                        allHostElementsParameters.Add(parameter.Definition.Name);
                    }                    
                    allHostElementsParameters.Sort();
                    
                    GalleTor.Revit.Extentions.CalculateValue.SelectParameterListForm2 spfl = new GalleTor.Revit.Extentions.CalculateValue.SelectParameterListForm2(allHostElementsParameters, "Select " + host.Category.Name + " Parameter");
                    if (spfl.ShowDialog() == DialogResult.OK)
                    {
                        if (spfl.SelectedId >= 0)
                        {
                            string selectedParameter = "";
                            try
                            {
                                selectedParameter = allHostElementsParameters[spfl.SelectedId];
                            }
                            catch (Exception exc)
                            {
                                DebugUtils.WriteLine(exc);
                            }
                            foreach (Parameter parameter in host.ParametersSet())
                            {
                                if (parameter != null && parameter.Definition != null)
                                {
                                    if (parameter.Definition.Name == selectedParameter)
                                    {
                                        return parameter.Definition;
                                    }
                                }
                            }

                        }
                    }
                }
            }
            return null;
        }


        internal bool CheckRowFilter(System.Data.DataRow row)
        {
            try
            {
                var filter = dataGridView.DataSource as DataTable;
                if (filter == null) return false;
                bool CheckRow = CheckRowFilter(this.RowFilter, filter, row);
                if (!CheckRow) return false;

                CheckRow = CheckRowFilter(this.RowFilterGrid, filter, row);
                if (!CheckRow) return false;

                return true;
            }
            catch (Exception exc) 
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" CheckRowFilter(DataRow row)  ",exc);
            }
            return false;
        }

        private bool CheckRowFilter(System.Collections.Generic.List<KeyValue> list, DataTable dt, System.Data.DataRow row)
        {
            try
            {
                if (list != null)
                {                    
                    for (int type = 0; type < list.Count; type++)
                    {
                        if (!dt.Columns.Contains(list[type].Key))
                        {
                            return false;
                        }
                        if (row[list[type].Key].ToString() != list[type].Value)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception exc) 
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", exc);
            }

            return false;
        }
        #endregion
                
         private void dataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Выделяет первую ячейку в первой строке
        /// </summary>
        public void SelectFirstCellOfGrid() 
        {
            try
            {
                if (this.dataGridView != null)
                {
                    if (this.dataGridView.Rows != null)
                    {
                        if (this.dataGridView.Rows.Count > 0)
                        {
                            this.dataGridView.ClearSelection();
                            this.dataGridView.Rows[0].Cells[0].Selected = true;
                        }
                    }
                }
            }
            catch { }
        }

        public DataGridView GetDataGridView()
        {
            return this.dataGridView;
        }

        public static void IfColumnSortedBeforeChange(DataGridView dataGridView, out string sort, out List<Tuple<System.Data.DataRow, string>> selectedPrior) 
        {
            sort = "";
            selectedPrior = new List<Tuple<DataRow, string>>();
            try
            {
                if (dataGridView.SortedColumn != null && dataGridView.SortedColumn.Name == dataGridView.SelectedCells[0].OwningColumn.Name)
                {
                    foreach (DataGridViewCell cell in dataGridView.SelectedCells)
                    {
                        selectedPrior.Add(new Tuple<DataRow, string>(((DataRowView)cell.OwningRow.DataBoundItem).Row, dataGridView.SelectedCells[0].OwningColumn.Name));
                    }
                    sort = (dataGridView.DataSource as DataTable).DefaultView.Sort;
                    (dataGridView.DataSource as DataTable).DefaultView.Sort = "";
                    dataGridView.Refresh();
                    dataGridView.ClearSelection();
                    foreach (DataGridViewRow row in dataGridView.Rows)
                    {
                        Tuple<DataRow, string> r = selectedPrior.Find(w => w.Item1.Equals(row.DataBoundItem.CastAs<DataRowView>().Row));
                        if (r != null)
                        {
                            row.Cells[r.Item2].Selected = true;
                        }
                    }
                }
            }
            catch { }
        }

        public static void IfColumnSortedAfterChange(DataGridView dataGridView, string sort, List<Tuple<DataRow, string>> selectedPrior)
        {
            try
            {
                if (sort != "")
                {
                    (dataGridView.DataSource as DataTable).DefaultView.Sort = sort;
                    try
                    {
                        (dataGridView.DataSource as DataTable).DefaultView.Table.AcceptChanges();
                    }
                    catch { }
                    dataGridView.Refresh();
                    dataGridView.ClearSelection();
                    foreach (DataGridViewRow row in dataGridView.Rows)
                    {
                        Tuple<DataRow, string> r = selectedPrior.Find(w => w.Item1.Equals(row.DataBoundItem.CastAs<DataRowView>().Row));
                        if (r != null)
                        {
                            row.Cells[r.Item2].Selected = true;
                        }
                    }
                }
            }
            catch { }
        }
         


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
