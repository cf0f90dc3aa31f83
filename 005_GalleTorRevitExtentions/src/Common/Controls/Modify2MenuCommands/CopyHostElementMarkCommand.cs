using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    /// <summary>
    /// Reads what a grid command works on from the element grid (the elements of the selected rows, their one
    /// category and the parameter of the selected column), and copies the mark of each element's host into a
    /// parameter of the element.
    /// </summary>
    public class CopyHostElementMarkCommand
    {
        /// <summary>
        /// False when the rows hold no elements or elements of more than one category. The category is that of the
        /// selected rows' elements, else of all the grid's rows; elements are those of the selected rows (empty
        /// when none is selected). The parameter is the column that all selected cells are in, when it is a
        /// writable instance parameter of the storage type; otherwise selectParameter is set and the caller asks
        /// for one.
        /// </summary>
        public static bool CopyHostElementMarkGetDataFromDataGridREFACTORED(out bool selectParameter, ref Category category, ref string parameterName,
            ref List<Element> elements, ref DataGridView dataGridView, Document document, StorageType storageType)
        {
            return GetDataFromDataGrid(out selectParameter, ref category, ref parameterName, ref elements, dataGridView, document,
                (parameter, instance) => instance && !parameter.IsReadOnly && parameter.StorageType == storageType);
        }

        /// <summary>
        /// As above, for a parameter of the parameter type: an instance parameter only with instanceOnly, a
        /// read-only one only with allowReadOnly.
        /// </summary>
        public static bool CopyHostElementMarkGetDataFromDataGridREFACTORED(out bool selectParameter, ref Category category, ref string parameterName,
            ref List<Element> elements, ref DataGridView dataGridView, Document document, ParameterType parameterType, bool instanceOnly, bool allowReadOnly)
        {
            return GetDataFromDataGrid(out selectParameter, ref category, ref parameterName, ref elements, dataGridView, document,
                (parameter, instance) => (instance || !instanceOnly) && (allowReadOnly || !parameter.IsReadOnly) && parameter.Definition.ParameterType == parameterType);
        }

        /// <summary>
        /// Writes the Mark of each element's host into the element's text parameter; elements without a host or
        /// without a writable text parameter of that name are passed over. True when one was written.
        /// </summary>
        public static bool CopyHostElementMark(string parameterName, List<Element> elements)
        {
            bool written = false;
            foreach (Element element in elements)
            {
                Element host = (element as FamilyInstance)?.Host;
                Parameter parameter = ParameterUtils.GetParameter(element, parameterName);
                if (host != null && parameter != null && !parameter.IsReadOnly && parameter.StorageType == StorageType.String)
                {
                    written |= parameter.Set(ParameterUtils.GetMark(host) ?? string.Empty);
                }
            }
            return written;
        }

        private static bool GetDataFromDataGrid(out bool selectParameter, ref Category category, ref string parameterName,
            ref List<Element> elements, DataGridView dataGridView, Document document, Func<Parameter, bool, bool> fits)
        {
            selectParameter = false;
            if (dataGridView == null || document == null)
            {
                return false;
            }

            List<DataGridViewRow> selectedRows = DgvUtils.GetSelectedRows(dataGridView);
            elements = selectedRows.Select(GetElement).Where(e => e != null && e.Document == document).Distinct().ToList();

            List<Element> categoryElements = elements.Count > 0
                ? elements
                : dataGridView.Rows.Cast<DataGridViewRow>().Select(GetElement).Where(e => e != null && e.Document == document).ToList();
            List<Category> categories = categoryElements.Where(e => e.Category != null).Select(e => e.Category)
                .GroupBy(c => c.Id.IntegerValue).Select(g => g.First()).ToList();
            if (categories.Count != 1)
            {
                return false;
            }
            category = categories[0];

            List<string> columns = dataGridView.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningColumn.Name).Distinct().ToList();
            string columnName = columns.Count == 1 ? columns[0] : null;
            Parameter parameter = null;
            bool instance = false;
            if (columnName != null)
            {
                foreach (Element element in categoryElements)
                {
                    parameter = ParameterUtils.GetParameter_InstanceOrType(element, columnName, ref instance);
                    if (parameter != null)
                    {
                        break;
                    }
                }
            }

            parameterName = columnName;
            selectParameter = parameter == null || !fits(parameter, instance);
            return true;
        }

        // The element of a grid row: the hidden column holds the element or its ElementInfoCS.
        private static Element GetElement(DataGridViewRow row)
        {
            string column = GlobalConstantsBid.BidBrowserField_ZALTEZAElementHid;
            object value = null;
            if (row.DataGridView.Columns.Contains(column))
            {
                value = row.Cells[column].Value;
            }
            else if (row.DataBoundItem is DataRowView view && view.Row.Table.Columns.Contains(column))
            {
                value = view.Row[column];
            }
            return (value as ElementInfoCS)?.Element ?? value as Element;
        }
    }
}
