/*
 * Works out which Revit parameter a grid-driven command should act on, using the DataGridView
 * selection and a list of elements. The entry points first try the column name shared by the
 * selected cells and look it up on the elements through GetParameter or GetParameterElementsInfo.
 * Only when that fails do they ask InstaceTextParametersGetter for a name and look it up again.
 * Those lookups take the element list by ref and can replace it with every element of the grid
 * rows when a single element lacks the parameter, so callers should read the list back after the
 * call. GetParameterNameBySelectionFromDgv instead builds the element list and category from the
 * shape of the selection.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Common.Controls.SortMark;
using GalleTor.Utilities;
using Ac.Mui;

namespace GalleTor.Revit.Extentions.BIDGUI.Utils
{
    /// <summary>
    /// Holds only static methods and keeps no state between calls.
    /// </summary>
    public class ParameterSelectionUtils
    {
        /// <summary>
        /// Returns true only when it ends with a non-blank name and a parameter that is writable
        /// and stores a string; a null or empty list gives false with the ref values untouched.
        /// Because elements is passed by value here, a list that GetParameter swaps in is used for
        /// the rest of this call but never reaches the caller.
        /// </summary>
        public static bool GetParameterForSortMark(
            DataGridView dgv,
            Document doc,
            ref string parameterName,
            ref Parameter parameter,
            List<Element> elements)
        {
            if (elements != null && elements.Count > 0)
            {
                bool needToFillParameterName = true;

                // A column name is taken only when every selected cell lies in one column;
                // otherwise the incoming parameterName is the one tried.
                if (dgv.SelectedCells != null 
                    && dgv.SelectedCells.Count > 0
                    && DgvUtils.IsSelectedCellsOnSameColumn(dgv.SelectedCells))
                {
                    parameterName = dgv.SelectedCells[0].OwningColumn.Name;
                }

                if (!string.IsNullOrWhiteSpace(parameterName))
                {
                    parameter = GetParameter(dgv, parameterName, ref elements);
                    // A found parameter that is read-only or not string-typed counts as a miss, so
                    // the fallback below still runs.
                    if (parameter != null
                       && !parameter.IsReadOnly
                       && parameter.StorageType == StorageType.String)
                    {
                        needToFillParameterName = false;
                    }
                }

                if (needToFillParameterName)
                {
                    // The fallback asks for a text parameter of the first element's category,
                    // passing "SortMark" and null; its result replaces parameterName even when
                    // blank.
                    parameterName = InstaceTextParametersGetter.GetTextParameter(
                                        doc,
                                        elements[0].Category,
                                        "SortMark",
                                        null);
                }

                if (!string.IsNullOrWhiteSpace(parameterName))
                {
                    // Looks up again because parameterName may have changed; when the first name
                    // already passed, this repeats the same lookup.
                    parameter = GetParameter(dgv, parameterName, ref elements);
                }

                // The writable-string test is repeated because the parameter from the second
                // lookup has not been checked yet.
                if (!string.IsNullOrWhiteSpace(parameterName)
                       && parameter != null
                       && !parameter.IsReadOnly
                       && parameter.StorageType == StorageType.String)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows the same flow as GetParameterForSortMark, but the elements come from the grid
        /// selection and the category is returned to the caller.
        /// </summary>
        public static bool GetParameterNameFrom(
                    DataGridView dgv,
                    Document doc,
                    ref string parameterName,
                    ref Parameter parameter,
                    ref List<Element> elements,
                    ref Category category)
        {
            elements = BidDataUtils.GetSelectedElements(dgv);
            if (elements != null && elements.Count > 0)
            {
                bool needToFillParameterName = true;
                // category is taken from the selected elements before GetParameter can replace the
                // list with all grid rows.
                category = elements[0].Category;

                if (dgv.SelectedCells != null
                    && dgv.SelectedCells.Count > 0
                    && DgvUtils.IsSelectedCellsOnSameColumn(dgv.SelectedCells))
                {
                    parameterName = dgv.SelectedCells[0].OwningColumn.Name;
                }

                if (!string.IsNullOrWhiteSpace(parameterName))
                {
                    // Unlike the sort-mark variant, any non-null parameter is accepted, without
                    // checking its storage type or read-only state.
                    parameter = GetParameter(dgv, parameterName, ref elements);
                    if (parameter != null)
                    {
                        needToFillParameterName = false;
                    }
                }

                if (needToFillParameterName)
                {
                    // The fallback passes the category, ParameterType.Text and a localized
                    // caption; the returned name replaces parameterName and is looked up only when
                    // non-blank.
                    parameterName = InstaceTextParametersGetter.GetAllVisibleNotReadOnlyParameters(
                                                             doc,
                                                             category,
                                                             "",
                                                             ParameterType.Text,
                                                             Localization.GetString("globalCaptionSelectWhereToCopy"));
                    if (!string.IsNullOrWhiteSpace(parameterName))
                    {
                        parameter = GetParameter(dgv, parameterName, ref elements);
                    }
                }

                // Gives false when the fallback yields no name or when no element carries the
                // named parameter.
                if (!string.IsNullOrWhiteSpace(parameterName) && parameter != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Convenience overload that discards the instance flag.
        /// </summary>
        public static Parameter GetParameter(
                    DataGridView dgv,
                    string parameterName,
                    ref List<Element> elements)
        {
            bool instance = false;
            return GetParameter(dgv, parameterName, ref elements, ref instance);
        }

        /// <summary>
        /// Returns the parameter from the first element that has it, as reported by
        /// GetParameter_InstanceOrType, and sets instance to the negation of that helper's flag;
        /// instance stays unchanged when nothing is found. Example: for one selected element
        /// without the parameter in a grid of 5 rows, elements becomes the 5 row elements and they
        /// are searched in order.
        /// </summary>
        public static Parameter GetParameter(
            DataGridView dgv,
            string parameterName,
            ref List<Element> elements,
            ref bool instance)
        {
            Parameter parameter = null;
            try
            {
                foreach (Element elem in elements)
                {
                    bool instanceTemp = false;
                    parameter = ParameterUtils.GetParameter_InstanceOrType(elem, parameterName, ref instanceTemp);
                    if (parameter != null)
                    {
                        instance = !instanceTemp;
                        break;
                    }
                }

                // The grid-wide retry runs only for a one-element list. elements is reassigned
                // here even when the retry finds nothing, and the rows are searched only if there
                // are more than one.
                if (parameter == null 
                    && elements.Count == 1)
                {
                    elements = BidDataUtils.GetGridViewRowsElements(dgv);
                    if (elements != null && elements.Count > 1)
                    {
                        foreach (Element elem in elements)
                        {
                            bool instanceTemp = false;
                            parameter = ParameterUtils.GetParameter_InstanceOrType(elem, parameterName, ref instanceTemp);
                            if (parameter != null)
                            {
                                instance = !instanceTemp;
                                break;
                            }
                        }
                    }
                }

                return parameter;
            }
            catch
            { }
            // Any exception, including a null elements list in the first loop, is swallowed, and
            // the parameter found so far, possibly null, is returned.
            return parameter;
        }

        /// <summary>
        /// Builds the element list and category from how the grid is selected: a single cell, a
        /// single row, cells in one column, or a range of rows. It returns true when at least one
        /// element was added and false on any exception. elements is replaced with a new list,
        /// parameterName changes only in the cell and column cases, and category keeps the caller's
        /// value unless a branch sets it.
        /// </summary>
        public static bool GetParameterNameBySelectionFromDgv(DataGridView dgv,
                                        Document doc,
                                        ref string parameterName,
                                        ref List<Element> elements,
                                        ref Category category)
        {
            try
            {
                Element elementToAdd = null;
                Parameter parameter = null;
                elements = new List<Element>();

                //По выделенной ячейке
                if (dgv.SelectedCells.Count == 1)
                {
                    // Single cell: the column gives the name and the cell's row gives the element;
                    // the result is true as soon as the element exists, whether or not it has the
                    // parameter.
                    parameterName = dgv.SelectedCells[0].OwningColumn.Name;
                    DataGridViewRow row = dgv.SelectedCells[0].OwningRow;
                    elementToAdd = BidDataUtils.GetElementFromDataGridRow(row, doc, true);

                    if (elementToAdd == null)
                    {
                        return false;
                    }

                    parameter = ParameterUtils.GetParameter(elementToAdd, parameterName);
                    elements.Add(elementToAdd);
                    if (!ParameterUtils.IsParameterValid(parameter))
                    {
                        category = elementToAdd.Category;
                    }

                    // Combined with the check above, category becomes the element's category when
                    // that is non-null; with a null element category it becomes null only if the
                    // parameter is not valid.
                    if (elementToAdd.Category != null)
                    {
                        category = elementToAdd.Category;
                    }
                    return true;
                }
                //По выделенной строке
                else if (dgv.SelectedRows.Count == 1
                         || DgvUtils.IsSelectedCellsOnSameRow(dgv.SelectedCells))
                {
                    // Single row: only the element and its category are returned, and
                    // parameterName is left as passed in.
                    DataGridViewRow row = dgv.SelectedCells[0].OwningRow;
                    elementToAdd = BidDataUtils.GetElementFromDataGridRow(row, doc, true);

                    if (elementToAdd == null)
                    {
                        return false;
                    }

                    category = elementToAdd.Category;
                    elements.Add(elementToAdd);
                    return true;
                }
                //По выделенной колонке
                else if (DgvUtils.IsSelectedCellsOnSameColumn(dgv.SelectedCells))
                {
                    parameterName = dgv.SelectedCells[0].OwningColumn.Name; ;
                    // Column selection: a row's element is kept only when it has the named
                    // parameter, so rows without it are skipped rather than failing the call.
                    List<DataGridViewRow> rows = DgvUtils.GetSelectedRows(dgv);
                    foreach (DataGridViewRow row in rows)
                    {
                        elementToAdd = BidDataUtils.GetElementFromDataGridRow(row, doc, true);

                        if (elementToAdd != null)
                        {
                            parameter = ParameterUtils.GetParameter(elementToAdd, parameterName);
                        }

                        if (elementToAdd != null && parameter != null)
                        {
                            elements.Add(elementToAdd);

                            if (category == null)
                            {
                                category = elementToAdd.Category;
                            }
                            else
                            {
                                // All kept elements must share one category id, compared against
                                // the caller's category when one was passed in; the first mismatch
                                // returns false with elements partly filled. An element with no
                                // category makes this comparison throw, which the outer catch
                                // turns into false.
                                if (category.Id.IntegerValue != elementToAdd.Category.Id.IntegerValue)
                                {
                                    return false;
                                }
                            }

                            if (!ParameterUtils.IsParameterValid(parameter))
                            {
                                continue;
                            }
                        }
                    }

                    return elements.Count > 0 ? true : false;
                }
                //По выделенному диапазону ячеек
                else if (dgv.SelectedRows.Count > 1
                       || !DgvUtils.IsSelectedCellsOnSameRow(dgv.SelectedCells))
                {
                    // Range of rows: every row that yields an element is kept under the same
                    // category rule, and no parameter is checked.
                    List<DataGridViewRow> rows = DgvUtils.GetSelectedRows(dgv);
                    foreach (DataGridViewRow row in rows)
                    {
                        elementToAdd = BidDataUtils.GetElementFromDataGridRow(row, doc, true);

                        if (elementToAdd != null)
                        {
                            if (category == null)
                            {
                                category = elementToAdd.Category;
                            }
                            else
                            {
                                if (category.Id.IntegerValue != elementToAdd.Category.Id.IntegerValue)
                                {
                                    return false;
                                }
                            }
                            elements.Add(elementToAdd);
                        }
                    }
                    return elements.Count > 0 ? true : false;
                }
            }
            catch
            {}
            return false;
        }

        /// <summary>
        /// Repeats the steps of the Element-based GetParameterNameFrom over ElementInfoCS entries,
        /// whose Element property supplies the category and parameters. The lookup goes through
        /// GetParameterElementsInfo, which can likewise replace the list with every grid row.
        /// </summary>
        public static bool GetParameterNameFrom(
                            DataGridView dgv,
                            Document doc,
                            ref string parameterName,
                            ref Parameter parameter,
                            ref List<ElementInfoCS> elements,
                            ref Category category)
        {
            elements = BidDataUtils.GetSelectedElementInfos(dgv);

            if (elements != null && elements.Count > 0)
            {
                bool needToFillParameterName = true;
                category = elements[0].Element.Category;

                if (dgv.SelectedCells != null
                    && dgv.SelectedCells.Count > 0
                    && DgvUtils.IsSelectedCellsOnSameColumn(dgv.SelectedCells))
                {
                    parameterName = dgv.SelectedCells[0].OwningColumn.Name;
                }

                if (!string.IsNullOrWhiteSpace(parameterName))
                {
                    bool instance = false;
                    parameter = GetParameterElementsInfo(dgv, parameterName, ref elements, ref instance);
                    if (parameter != null)
                    {
                        needToFillParameterName = false;
                    }
                }

                if (needToFillParameterName)
                {
                    parameterName = InstaceTextParametersGetter.GetAllVisibleNotReadOnlyParameters(
                                                             doc,
                                                             category,
                                                             "",
                                                             ParameterType.Text,
                                                             Localization.GetString("globalCaptionSelectWhereToCopy"));

                    if (!string.IsNullOrWhiteSpace(parameterName))
                    {
                        bool instance = false;
                        parameter = GetParameterElementsInfo(dgv, parameterName, ref elements, ref instance);
                    }
                }

                if (!string.IsNullOrWhiteSpace(parameterName) && parameter != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors the four-argument GetParameter over ElementInfoCS items and retries with
        /// GetGridViewRowsElementInfos when a single item lacks the parameter; exceptions are
        /// swallowed and the last value found is returned.
        /// </summary>
        public static Parameter GetParameterElementsInfo(
                                DataGridView dgv,
                                string parameterName,
                                ref List<ElementInfoCS> elements,
                                ref bool instance)
        {
            Parameter parameter = null;
            try
            {
                foreach (ElementInfoCS item in elements)
                {
                    bool instanceTemp = false;
                    parameter = ParameterUtils.GetParameter_InstanceOrType(item.Element, parameterName, ref instanceTemp);
                    if (parameter != null)
                    {
                        instance = !instanceTemp;
                        break;
                    }
                }

                if (parameter == null
                    && elements.Count == 1)
                {
                    elements = BidDataUtils.GetGridViewRowsElementInfos(dgv);
                    if (elements != null && elements.Count > 1)
                    {
                        foreach (ElementInfoCS item in elements)
                        {
                            bool instanceTemp = false;
                            parameter = ParameterUtils.GetParameter_InstanceOrType(item.Element, parameterName, ref instanceTemp);
                            if (parameter != null)
                            {
                                instance = !instanceTemp;
                                break;
                            }
                        }
                    }
                }

                return parameter;
            }
            catch
            { }
            return parameter;
        }
    }
}
