using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Global;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Revit.Extentions.Utilities;
using ElementFilter = GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.ElementFilter;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The element browser: the BidBrowserModify2 tree and grid over a table of the elements (ElementsToDataTable)
    /// with the columns and grouping of the controler's working files, the number of rows above it, and the
    /// writing of a changed cell to its element's parameter.
    /// </summary>
    public partial class ElementBrowserModify2 : UserControl
    {
        public BidBrowserControler controler;
        public UIApplication uiApp;
        public string BidLibraryLocation;
        public Modless_MulticonfigurationController FormMultiConfigurationController;
        public List<Document> AllDocuments;
        public List<ElementInfoCS> Elements;
        public HashSet<ElementId> Categories;

        private bool _writingValue;

        public ElementBrowserModify2()
        {
            InitializeComponent();
            if (!DesignMode)
            {
                Ac.Mui.Localization.SetControlsText(this);
                bidBrowser.RowCountChanged += (sender, e) => SetRowsCountCallBack(sender is int count ? count : bidBrowser.dataGridView.Rows.Count);
                bidBrowser.DataSourceChanged += HideHelperColumns;
                bidBrowser.RowDeleted += ElementRowDeleted;
                bidBrowser.dataGridView.CellBeginEdit += dataGridView_CellBeginEdit;
                bidBrowser.dataGridView.CellValueChanged += dataGridView_CellValueChanged;
            }
        }

        /// <summary>
        /// Shows the elements (of the documents, the first the current project) with the columns and grouping of
        /// the controler's working files; with selectInitialElements the rows of the selected elements are
        /// selected. The categories' names are handed back for the caption; false when there are no elements.
        /// </summary>
        public bool Init(UIApplication uiApp, List<Document> allDocuments, List<ElementInfoCS> elements, HashSet<ElementInfoCS> selectedElements,
            HashSet<int> categoryIds, bool selectInitialElements, ref string selectedCategoriesName)
        {
            if (elements == null || elements.Count == 0)
                return false;
            this.uiApp = uiApp;
            AllDocuments = allDocuments;
            Elements = elements.ToList();
            Categories = categoryIds != null && categoryIds.Count > 0
                ? new HashSet<ElementId>(categoryIds.Select(id => new ElementId(id)))
                : new HashSet<ElementId>(Elements.Where(e => e.Element.Category != null).Select(e => e.Element.Category.Id));
            selectedCategoriesName = string.Join(", ", GetSelectedCategoriesNames());

            ElementInfoControlerModify2 elementInfoControler = controler as ElementInfoControlerModify2;
            if (elementInfoControler != null && elementInfoControler.DefaultConfiguration != null)
                elementInfoControler.DefaultConfiguration.SetCategoryData(Categories);

            RefreshDataHEAVY(false, false);
            if (selectInitialElements && selectedElements != null && selectedElements.Count > 0)
            {
                bidBrowser.dataGridView.ClearSelection();
                foreach (DataGridViewRow row in bidBrowser.dataGridView.Rows)
                    row.Selected = selectedElements.Contains(row.Cells[ElementsToDataTable.ColumnElement].Value as ElementInfoCS);
            }
            return true;
        }

        public List<string> GetSelectedCategoriesNames()
        {
            return Categories == null ? new List<string>() : Categories.Select(id => Category.Get((BuiltInCategory)id.IntegerValue).Name).ToList();
        }

        /// <summary>
        /// Reads the working files again and rebuilds the table, the tree and the grid; with keepUiData the grid's
        /// row filter, cell filter and sort are applied again, with reinitializeElements the elements' texts
        /// (level, room, host, ...) are read again from the model and deleted elements dropped.
        /// </summary>
        public void RefreshDataHEAVY(bool keepUiData, bool reinitializeElements)
        {
            if (reinitializeElements)
            {
                Elements.RemoveAll(e => e.Element == null || !e.Element.IsValidObject);
                Elements.ForEach(e => e.Initialize());
            }
            ElementFilter filter;
            ElementFilterSelected filterSelected;
            controler.GetFilter(out filter, out filterSelected);
            ElementFieldGroups groups = bidBrowser.GetAllGroups(new List<string> { "Common" }.Concat(filterSelected.Groups).ToList());
            ElementInfoControlerModify2 elementInfoControler = controler as ElementInfoControlerModify2;
            List<ParameterInfo> selected = (elementInfoControler == null ? null : elementInfoControler.GetSelectedParameters()) ?? new List<ParameterInfo>();
            HashSet<string> parameters = new HashSet<string>(selected.Select(p => p.Name));
            Dictionary<string, ParameterInfo> paramsDatas = selected.GroupBy(p => p.Name).ToDictionary(g => g.Key, g => g.First());
            Dictionary<string, ParameterInfo> paramsDatasxRef = new Dictionary<string, ParameterInfo>();

            DataTable table = new ElementsToDataTable(false).RefillDataTable(Elements, parameters, ref paramsDatas, ref paramsDatasxRef,
                AllDocuments, true, null, groups, AllDocuments);
            table.RowDeleting += ElementRowDeleted;
            // the grouped fields lead the grid (GetTmpTable), then the parameters; the helper columns are hidden
            List<string> visibleColumns = selected.Select(p => p.Name).Concat(ElementsToDataTable.HiddenColumns).Distinct().ToList();

            AddAdditionalSpecialColumns(table, visibleColumns);
            if (keepUiData)
                bidBrowser.CollectUiData();
            bidBrowser.Init(uiApp, table, visibleColumns, controler, Elements, AllDocuments);
            if (keepUiData)
                bidBrowser.SetUiData();
        }

        /// <summary>The hidden helper columns stay out of sight whenever the grid is bound anew.</summary>
        private void HideHelperColumns(object sender, EventArgs e)
        {
            foreach (string name in ElementsToDataTable.HiddenColumns)
            {
                if (bidBrowser.dataGridView.Columns.Contains(name))
                    bidBrowser.dataGridView.Columns[name].Visible = false;
            }
        }

        public void SetRowsCountCallBack(int count)
        {
            labelNumberOfRowsValue.Text = count.ToString();
        }

        /// <summary>A removed row's element leaves the browser's elements.</summary>
        private void ElementRowDeleted(object sender, DataRowChangeEventArgs e)
        {
            ElementInfoCS info = e.Row.RowState == DataRowState.Deleted ? null : e.Row[ElementsToDataTable.ColumnElement] as ElementInfoCS;
            if (info != null && Elements != null)
                Elements.Remove(info);
        }

        /// <summary>A cell can be changed only where its element (not a linked one) has that parameter and lets it change.</summary>
        private void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            string columnName = bidBrowser.dataGridView.Columns[e.ColumnIndex].Name;
            if (!IsAdditionalSpecialColumn(columnName) && !IsEditable(bidBrowser.dataGridView.Rows[e.RowIndex], columnName))
                e.Cancel = true;
        }

        private static bool IsEditable(DataGridViewRow row, string columnName)
        {
            DataGridView grid = row.DataGridView;
            if (!grid.Columns.Contains(ElementsToDataTable.ColumnEditableParameters))
                return false;
            HashSet<string> editable = row.Cells[ElementsToDataTable.ColumnEditableParameters].Value as HashSet<string>;
            ElementInfoCS info = row.Cells[ElementsToDataTable.ColumnElement].Value as ElementInfoCS;
            return editable != null && info != null && !info.ReadOnly && editable.Contains(columnName);
        }

        /// <summary>
        /// A changed value is written to the element's parameter in a transaction (run by the modeless executor when
        /// the form is modeless); the cell then shows the value as the model gives it back.
        /// </summary>
        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_writingValue || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            DataGridViewRow row = bidBrowser.dataGridView.Rows[e.RowIndex];
            string columnName = bidBrowser.dataGridView.Columns[e.ColumnIndex].Name;
            if (!IsEditable(row, columnName))
                return;
            ElementInfoCS info = (ElementInfoCS)row.Cells[ElementsToDataTable.ColumnElement].Value;
            object value = row.Cells[e.ColumnIndex].Value;
            Form form = FindForm();
            Action write = () => WriteValue(info, columnName, value);
            if (form != null && !form.Modal)
                TaskExecutor.GetModellesTaskExecutor()(write);
            else
                write();
        }

        private void WriteValue(ElementInfoCS info, string columnName, object value)
        {
            ElementInfoControlerModify2 elementInfoControler = controler as ElementInfoControlerModify2;
            ParameterInfo pi = (elementInfoControler == null ? null : elementInfoControler.GetSelectedParameters())?.FirstOrDefault(p => p.Name == columnName)
                ?? new ParameterInfo(columnName, StorageType.String);
            bool instance = pi.Instance;
            Parameter parameter = ParameterInfo.GetParameterInstanceOrType(info.Element, pi, ref instance);
            if (parameter == null)
                return;
            Document document = info.Element.Document;
            Transaction transaction = TransactionUtilities.Start(document, Ac.Mui.Localization.GetString("menuItemChangeValue"));
            if (ParameterUtils.SetParameterValueNonApi(document, parameter, value))
                TransactionUtilities.Commit(transaction);
            else
                TransactionUtilities.RollBack(transaction);
            ShowValue(info, columnName, new ParameterInfo(parameter, instance).Value ?? "");
        }

        /// <summary>Puts the model's value of the element's parameter into its rows of the table and the grid.</summary>
        private void ShowValue(ElementInfoCS info, string columnName, string value)
        {
            _writingValue = true;
            try
            {
                foreach (DataRow row in bidBrowser._dataTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r[ElementsToDataTable.ColumnElement] == info))
                    row[columnName] = value;
                foreach (DataGridViewRow row in bidBrowser.dataGridView.Rows.Cast<DataGridViewRow>().Where(r => r.Cells[ElementsToDataTable.ColumnElement].Value == info))
                    row.Cells[columnName].Value = value;
            }
            finally
            {
                _writingValue = false;
            }
        }
    }
}
