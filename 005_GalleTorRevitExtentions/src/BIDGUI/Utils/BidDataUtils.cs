using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.ElementUtils;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.BIDGUI.Utils
{
    /// <summary>
    /// Reads the elements behind the rows of the BID data grid and its tables. A row's element is in the hidden
    /// column "ZALTEZAElementHid", as an ElementInfoCS (the element lists also take a bare Element there); rows
    /// without one are passed over.
    /// The selected rows are the rows selected or holding a selected cell, in grid order.
    /// </summary>
    public static class BidDataUtils
    {
        private const string ElementColumn = GlobalConstantsBid.BidBrowserField_ZALTEZAElementHid;

        public static List<Element> GetSelectedElements(this DataGridView dgv)
        {
            return DgvUtils.GetSelectedRows(dgv).Select(r => GetElement(CellValue(r, ElementColumn))).Where(e => e != null).ToList();
        }

        /// <summary>The elements of all the grid's rows, read from the column named (the hidden element column when empty).</summary>
        public static List<Element> GetGridViewRowsElements(this DataGridView dgv, string elementColumnName = "")
        {
            string column = string.IsNullOrEmpty(elementColumnName) ? ElementColumn : elementColumnName;
            return GridRows(dgv).Select(r => GetElement(CellValue(r, column))).Where(e => e != null).ToList();
        }

        public static List<ElementInfoCS> GetSelectedElementInfos(DataGridView dgv)
        {
            return DgvUtils.GetSelectedRows(dgv).Select(r => GetElementInfoFromDataGridRow(r)).Where(e => e != null).ToList();
        }

        public static List<ElementInfoCS> GetGridViewRowsElementInfos(DataGridView dgv)
        {
            return GridRows(dgv).Select(r => GetElementInfoFromDataGridRow(r)).Where(e => e != null).ToList();
        }

        /// <summary>The selected elements of the category.</summary>
        public static List<Element> GetSelectedElementsOfCategory(DataGridView dgv, int categoryId)
        {
            return GetSelectedElements(dgv).Where(e => e.Category != null && e.Category.Id.IntegerValue == categoryId).ToList();
        }

        public static List<Element> GetSelectedCurtainWallsElements(DataGridView dgv)
        {
            return GetSelectedElements(dgv).Where(e => e is Wall && HostObjectUtilities.IsCurtainWall((Wall)e)).ToList();
        }

        /// <summary>The elements of the table's rows.</summary>
        public static List<Element> GetDataTableRowsElements(DataTable dataTable)
        {
            return dataTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted)
                .Select(r => GetElement(CellValue(r))).Where(e => e != null).ToList();
        }

        /// <summary>
        /// The row's element; with onlyFromDocument null for an element of another document than doc (a linked
        /// one), which can't be changed from doc.
        /// </summary>
        public static Element GetElementFromDataGridRow(DataGridViewRow row, Document doc, bool onlyFromDocument)
        {
            Element element = GetElement(CellValue(row, ElementColumn));
            return element != null && IsFromDocument(element, doc, onlyFromDocument) ? element : null;
        }

        /// <summary>The row's element information; onlyFromDocument as for GetElementFromDataGridRow.</summary>
        public static ElementInfoCS GetElementInfoFromDataGridRow(DataRow row, Document doc = null, bool onlyFromDocument = false)
        {
            return GetElementInfo(CellValue(row), doc, onlyFromDocument);
        }

        public static ElementInfoCS GetElementInfoFromDataGridRow(DataGridViewRow row, Document doc = null, bool onlyFromDocument = false)
        {
            return GetElementInfo(CellValue(row, ElementColumn), doc, onlyFromDocument);
        }

        /// <summary>The row's element with its instance and type parameters read; null for a row without an element.</summary>
        public static ElementAndParameterInfoList GetElementAndReadParameters(DataGridViewRow row)
        {
            Element element = GetElement(CellValue(row, ElementColumn));
            if (element == null)
                return null;
            return new ElementAndParameterInfoList(element, ParameterInfo.ExtractParametersFromElements(new List<Element> { element }, true, false));
        }

        public static List<ElementAndParameterInfoList> GetSelectedElementsAndReadParameters(DataGridView dgv)
        {
            return DgvUtils.GetSelectedRows(dgv).Select(GetElementAndReadParameters).Where(e => e != null).ToList();
        }

        /// <summary>The ids of the selected elements, a row each in the column "Id".</summary>
        public static DataTable GetSelectionIds(DataGridView dgv)
        {
            var table = new DataTable("ElementIds");
            table.Columns.Add(GlobalConstantsBid.ColumnName_Id, typeof(int));
            foreach (Element element in GetSelectedElements(dgv))
                table.Rows.Add(element.Id.IntegerValue);
            return table;
        }

        /// <summary>A row for each parameter to pick from: its name in "Parameter Name", the parameter in "Parameter".</summary>
        public static DataTable PrepareDataTable(List<KeyValuePair<string, Parameter>> parameters)
        {
            var table = new DataTable();
            table.Columns.Add(GlobalConstantsBid.ColumnName_Parameter_Name, typeof(string));
            table.Columns.Add(GlobalConstantsBid.ColumnName_Parameter, typeof(Parameter));
            foreach (KeyValuePair<string, Parameter> parameter in parameters)
                table.Rows.Add(parameter.Key, parameter.Value);
            return table;
        }

        /// <summary>The document's materials by name, each with its id in "CategoryId".</summary>
        public static DataTable PrepareDataTAbleForChangeMaterial(Document doc)
        {
            var table = new DataTable();
            table.Columns.Add(GlobalConstantsBid.ParameterName_Name, typeof(string));
            table.Columns.Add("CategoryId", typeof(ElementId));
            foreach (Material material in new FilteredElementCollector(doc).OfClass(typeof(Material)).Cast<Material>().OrderBy(m => m.Name))
                table.Rows.Add(material.Name, material.Id);
            return table;
        }

        /// <summary>Removes from the grid's table the rows of the elements with these ids.</summary>
        public static void RemoveDataRowsFromGrid(DataGridView dgv, List<int> elementIds)
        {
            DataTable table = dgv.DataSource as DataTable ?? (dgv.DataSource as DataView)?.Table;
            if (table == null)
                return;
            foreach (DataRow row in table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList())
            {
                ElementInfoCS info = CellValue(row) as ElementInfoCS;
                if (info != null && elementIds.Contains(info.Id))
                    table.Rows.Remove(row);
            }
        }

        private static IEnumerable<DataGridViewRow> GridRows(DataGridView dgv)
        {
            return dgv.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow);
        }

        private static object CellValue(DataGridViewRow row, string column)
        {
            return row.DataGridView.Columns.Contains(column) ? row.Cells[column].Value : null;
        }

        private static object CellValue(DataRow row)
        {
            return row.Table.Columns.Contains(ElementColumn) ? row[ElementColumn] : null;
        }

        private static Element GetElement(object value)
        {
            return value is ElementInfoCS info ? info.Element : value as Element;
        }

        private static ElementInfoCS GetElementInfo(object value, Document doc, bool onlyFromDocument)
        {
            ElementInfoCS info = value as ElementInfoCS;
            return info != null && (info.Element == null || IsFromDocument(info.Element, doc, onlyFromDocument)) ? info : null;
        }

        private static bool IsFromDocument(Element element, Document doc, bool onlyFromDocument)
        {
            return !onlyFromDocument || doc == null || element.Document.Equals(doc);
        }
    }
}
