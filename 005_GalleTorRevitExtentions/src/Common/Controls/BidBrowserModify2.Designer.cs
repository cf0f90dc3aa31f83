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
using Ac.Mui;


using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers;
using GalleTor.ElementExtentions;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.Utilities;
using GalleTor.ElementUtils;
using GalleTor.Revit.UnitUtilities;
using GalleTor.DebugUtilities;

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
                        switch (parameter != null ? parameter.StorageType : StorageType.None)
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
                        switch (parameter != null ? parameter.StorageType : StorageType.None)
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
         


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanelLeftSide = new System.Windows.Forms.TableLayoutPanel();
            this.treeView = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.tableLayoutPanelGrouping = new System.Windows.Forms.TableLayoutPanel();
            this.buttonConfigureGrouping = new System.Windows.Forms.Button();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.cmGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemCopyToClipboard = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSelectColumn = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFilterBySelectedData = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDistinctValues = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemRemoveFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemSort = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemChangeValue = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemDeleteRows = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemCreateAssembly = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
            this.buttonExport2Excel = new System.Windows.Forms.Button();
            this.buttonDrawTable = new System.Windows.Forms.Button();
            this.btGeneric = new System.Windows.Forms.Button();
            this.btGeneric1 = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanelLeftSide.SuspendLayout();
            this.tableLayoutPanelGrouping.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.cmGrid.SuspendLayout();
            this.tableLayoutPanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanelButtons, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanelLeftSide);
            this.splitContainer1.Panel2.Controls.Add(this.dataGridView);
            this.splitContainer1.Size = new System.Drawing.Size(800, 450);
            this.splitContainer1.SplitterDistance = 250;
            this.splitContainer1.TabIndex = 0;
            // 
            // tableLayoutPanelLeftSide
            // 
            this.tableLayoutPanelLeftSide.ColumnCount = 1;
            this.tableLayoutPanelLeftSide.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelLeftSide.Controls.Add(this.treeView, 0, 0);
            this.tableLayoutPanelLeftSide.Controls.Add(this.tableLayoutPanelGrouping, 0, 1);
            this.tableLayoutPanelLeftSide.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelLeftSide.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelLeftSide.Name = "tableLayoutPanelLeftSide";
            this.tableLayoutPanelLeftSide.RowCount = 2;
            this.tableLayoutPanelLeftSide.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelLeftSide.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelLeftSide.TabIndex = 0;
            // 
            // treeView
            // 
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.HideSelection = false;
            this.treeView.ImageList = this.imageList;
            this.treeView.Name = "treeView";
            this.treeView.TabIndex = 0;
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.treeView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseClick);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // tableLayoutPanelGrouping
            // 
            this.tableLayoutPanelGrouping.AutoSize = true;
            this.tableLayoutPanelGrouping.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelGrouping.ColumnCount = 1;
            this.tableLayoutPanelGrouping.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelGrouping.Controls.Add(this.buttonConfigureGrouping, 0, 0);
            this.tableLayoutPanelGrouping.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelGrouping.Name = "tableLayoutPanelGrouping";
            this.tableLayoutPanelGrouping.RowCount = 1;
            this.tableLayoutPanelGrouping.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelGrouping.TabIndex = 1;
            // 
            // buttonConfigureGrouping
            // 
            this.buttonConfigureGrouping.AutoSize = true;
            this.buttonConfigureGrouping.Name = "buttonConfigureGrouping";
            this.buttonConfigureGrouping.TabIndex = 0;
            this.buttonConfigureGrouping.Text = "Configure Grouping";
            this.buttonConfigureGrouping.UseVisualStyleBackColor = true;
            this.buttonConfigureGrouping.Click += new System.EventHandler(this.buttonConfigureGrouping_Click);
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.ContextMenuStrip = this.cmGrid;
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.TabIndex = 0;
            this.dataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellValueChanged);
            this.dataGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_ColumnHeaderMouseClick);
            this.dataGridView.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView_ColumnWidthChanged);
            this.dataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView_DataError);
            this.dataGridView.Sorted += new System.EventHandler(this.dataGridView_Sorted);
            this.dataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridView_UserDeletingRow);
            // 
            // cmGrid
            // 
            this.cmGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemCopyToClipboard,
            this.menuItemSelectColumn,
            this.menuItemFilterBySelectedData,
            this.menuItemDistinctValues,
            this.menuItemRemoveFilter,
            this.toolStripSeparator1,
            this.menuItemSort,
            this.menuItemChangeValue,
            this.toolStripSeparator2,
            this.menuItemDeleteRows,
            this.toolStripSeparator3,
            this.menuItemCreateAssembly});
            this.cmGrid.Name = "cmGrid";
            this.cmGrid.Opening += new System.ComponentModel.CancelEventHandler(this.cmGrid_Opening);
            // 
            // menuItemCopyToClipboard
            // 
            this.menuItemCopyToClipboard.Name = "menuItemCopyToClipboard";
            this.menuItemCopyToClipboard.Text = "Copy";
            this.menuItemCopyToClipboard.Click += new System.EventHandler(this.miCopyToClipboard_Click);
            // 
            // menuItemSelectColumn
            // 
            this.menuItemSelectColumn.Name = "menuItemSelectColumn";
            this.menuItemSelectColumn.Text = "Select Column";
            this.menuItemSelectColumn.Click += new System.EventHandler(this.miSelectColumn_Click);
            // 
            // menuItemFilterBySelectedData
            // 
            this.menuItemFilterBySelectedData.Name = "menuItemFilterBySelectedData";
            this.menuItemFilterBySelectedData.Text = "Filter by Selected Data";
            this.menuItemFilterBySelectedData.Click += new System.EventHandler(this.miFilterBySelectedData_Click);
            // 
            // menuItemDistinctValues
            // 
            this.menuItemDistinctValues.Name = "menuItemDistinctValues";
            this.menuItemDistinctValues.Text = "Distinct Values";
            this.menuItemDistinctValues.Click += new System.EventHandler(this.miDistinctValues_Click);
            // 
            // menuItemRemoveFilter
            // 
            this.menuItemRemoveFilter.Name = "menuItemRemoveFilter";
            this.menuItemRemoveFilter.Text = "Remove Filter";
            this.menuItemRemoveFilter.Click += new System.EventHandler(this.miRemoveFilter_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // menuItemSort
            // 
            this.menuItemSort.Name = "menuItemSort";
            this.menuItemSort.Text = "Sort";
            this.menuItemSort.Click += new System.EventHandler(this.miSort_Click);
            // 
            // menuItemChangeValue
            // 
            this.menuItemChangeValue.Name = "menuItemChangeValue";
            this.menuItemChangeValue.Text = "Change Value";
            this.menuItemChangeValue.Click += new System.EventHandler(this.miChangeValue_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // menuItemDeleteRows
            // 
            this.menuItemDeleteRows.Name = "menuItemDeleteRows";
            this.menuItemDeleteRows.Text = "Delete Rows";
            this.menuItemDeleteRows.Click += new System.EventHandler(this.miDeleteRows_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // menuItemCreateAssembly
            // 
            this.menuItemCreateAssembly.Name = "menuItemCreateAssembly";
            this.menuItemCreateAssembly.Text = "Create Assemblies";
            this.menuItemCreateAssembly.Click += new System.EventHandler(this.menuItemCreateAssembly_Click);
            // 
            // tableLayoutPanelButtons
            // 
            this.tableLayoutPanelButtons.AutoSize = true;
            this.tableLayoutPanelButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelButtons.ColumnCount = 5;
            this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelButtons.Controls.Add(this.buttonExport2Excel, 0, 0);
            this.tableLayoutPanelButtons.Controls.Add(this.buttonDrawTable, 1, 0);
            this.tableLayoutPanelButtons.Controls.Add(this.btGeneric, 2, 0);
            this.tableLayoutPanelButtons.Controls.Add(this.btGeneric1, 3, 0);
            this.tableLayoutPanelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
            this.tableLayoutPanelButtons.RowCount = 1;
            this.tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelButtons.TabIndex = 1;
            // 
            // buttonExport2Excel
            // 
            this.buttonExport2Excel.AutoSize = true;
            this.buttonExport2Excel.Name = "buttonExport2Excel";
            this.buttonExport2Excel.TabIndex = 0;
            this.buttonExport2Excel.Text = "Export to Excel";
            this.buttonExport2Excel.UseVisualStyleBackColor = true;
            this.buttonExport2Excel.Click += new System.EventHandler(this.buttonExport2Excel_Click);
            // 
            // buttonDrawTable
            // 
            this.buttonDrawTable.AutoSize = true;
            this.buttonDrawTable.Name = "buttonDrawTable";
            this.buttonDrawTable.TabIndex = 1;
            this.buttonDrawTable.Text = "Draw Table";
            this.buttonDrawTable.UseVisualStyleBackColor = true;
            this.buttonDrawTable.Click += new System.EventHandler(this.buttonDrawTable_Click);
            // 
            // btGeneric
            // 
            this.btGeneric.AutoSize = true;
            this.btGeneric.Name = "btGeneric";
            this.btGeneric.TabIndex = 2;
            this.btGeneric.UseVisualStyleBackColor = true;
            this.btGeneric.Visible = false;
            // 
            // btGeneric1
            // 
            this.btGeneric1.AutoSize = true;
            this.btGeneric1.Name = "btGeneric1";
            this.btGeneric1.TabIndex = 3;
            this.btGeneric1.UseVisualStyleBackColor = true;
            this.btGeneric1.Visible = false;
            // 
            // BidBrowserModify2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "BidBrowserModify2";
            this.Size = new System.Drawing.Size(800, 500);
            this.Load += new System.EventHandler(this.BidBrowser_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanelLeftSide.ResumeLayout(false);
            this.tableLayoutPanelLeftSide.PerformLayout();
            this.tableLayoutPanelGrouping.ResumeLayout(false);
            this.tableLayoutPanelGrouping.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.cmGrid.ResumeLayout(false);
            this.tableLayoutPanelButtons.ResumeLayout(false);
            this.tableLayoutPanelButtons.PerformLayout();
            this.ResumeLayout(false);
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
