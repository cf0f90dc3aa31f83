/*
 * Collects the elements of the chosen categories from every document in DocumentHolder into
 * ElementInfoCS objects, letting the host's callbacks filter and enrich them, and keeps the
 * DataTable that the grid shows. BuildTable first reads the parameters offered as columns and then
 * fills DT with one row per element. Each row keeps its ElementInfoCS and the ParameterInfo values
 * read for it in two hidden object columns, so the Refill methods can reread grouping texts or
 * selected parameter values in place. Formulas are handed over by RefillAllFormulas and only later
 * written into the elements by CalculatFormulas, which then rereads those columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Global;
using GalleTor.Revit.Extentions.CalculateValue;
using GalleTor.Revit.Extentions.Migrate2013.Schedules;
using GalleTor.Revit.Extentions.BIDGUI.BidDataTableBuilder;

namespace GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance
{
    /// <summary>
    /// The data of the BID grid: the categories and elements it shows, the parameters chosen as
    /// columns, and the table with one row per element.
    /// </summary>
    public class BidDataHolder
    {
        /// <summary>
        /// Name of the hidden column whose cell holds the row's ElementInfoCS; every way back from
        /// a row to its element goes through this cell, and RowsOf skips rows where it is not an
        /// ElementInfoCS.
        /// </summary>
        public const string ColumnElement = "ZALTEZAElementHid";
        /// <summary>
        /// Name of the hidden column whose cell holds the List&lt;ParameterInfo&gt; read for the
        /// row's element; FillRow updates that list instead of starting a new one, so entries of
        /// parameters that are not being reread stay in it.
        /// </summary>
        public const string ColumnParameterInfoList = "ParameterInfoList";

        /// <summary>
        /// The grid's current table; BuildTable() replaces it, and the refill and remove methods
        /// work on it unless another table is passed.
        /// </summary>
        public DataTable DT = new DataTable();
        public DocumentContainer DocumentHolder;
        public List<Category> Categories = new List<Category>();
        public List<int> PredefinedCategories;
        public bool CategoryMultiSelect = true;
        public List<ElementInfoCS> AllElements = new List<ElementInfoCS>();
        public List<ElementInfoCS> SelectedElements = new List<ElementInfoCS>();
        public bool WorkOnlyWithSelectedElements;
        public List<ParameterInfo> SelectedParameters = new List<ParameterInfo>();
        public List<ParameterInfo> AllParameters = new List<ParameterInfo>();
        public List<ParameterInfo> CommonParameters = new List<ParameterInfo>();
        public List<ParameterInfo> BidDataPredefinedParameters;
        public bool AddBidGoupingParameters = true;
        public List<string> HiddenColumns = new List<string> { ColumnElement, ColumnParameterInfoList };
        public List<string> AdditionalVisibleColumns = new List<string>();
        public List<string> FormDefaultGrouping;
        public List<ParameterInfo> FormDefaultParameters;
        public SchedulableFieldColorController ScheduleColorController;
        /// <summary>Lets a host keep some elements from being deleted with their rows.</summary>
        public Func<ElementSet, ElementSet> FilterElementsForDelete;
        /// <summary>Lets a host leave elements out of the grid.</summary>
        public Func<Element, bool> FilterElementFunction;
        /// <summary>Called for each new element info, for data beyond the grouping texts.</summary>
        public Action<ElementInfoCS> CollectAdditionalInfoForElement;

        public List<int> CategoriesId
        {
            // Built anew on every read, so Check makes a fresh list for each element it tests;
            // with Categories unset the list is empty and no element passes Check.
            get { return Categories == null ? new List<int>() : Categories.Select(c => c.Id.IntegerValue).ToList(); }
        }

        public List<Element> AllElementsAsElements
        {
            get { return AllElements.Select(e => e.Element).ToList(); }
        }

        public bool CategoriesAreSet()
        {
            return Categories != null && Categories.Count > 0;
        }

        public List<string> GetBidDataCategoryNames()
        {
            return Categories == null ? new List<string>() : Categories.Select(c => c.Name).ToList();
        }

        public void ClearOutCategoriesAndElementCollections()
        {
            Categories = new List<Category>();
            AllElements = new List<ElementInfoCS>();
            SelectedElements = new List<ElementInfoCS>();
        }

        public void ClearOutParametersCollections()
        {
            SelectedParameters = new List<ParameterInfo>();
            AllParameters = new List<ParameterInfo>();
            CommonParameters = new List<ParameterInfo>();
        }

        /// <summary>True when the element is of one of the grid's categories and the host's filter lets it in.</summary>
        public bool Check(Element element)
        {
            if (element == null || element.Category == null || !CategoriesId.Contains(element.Category.Id.IntegerValue))
                return false;
            // With no host filter, every element of the grid's categories passes.
            return FilterElementFunction == null || FilterElementFunction(element);
        }

        /// <summary>
        /// The elements of the categories in the current document and in its linked documents.
        /// </summary>
        public List<ElementInfoCS> ExtractElemenentByCategories(List<Category> categories, List<Element> onlyElements)
        {
            List<ElementInfoCS> result = new List<ElementInfoCS>();
            // A null category list or no document container gives an empty list instead of an
            // exception.
            if (categories == null || DocumentHolder == null) return result;
            List<int> ids = categories.Select(c => c.Id.IntegerValue).ToList();
            List<Element> elements = new List<Element>();
            // When onlyElements is given, only those of the given categories are kept and no
            // document is scanned.
            if (onlyElements != null)
            {
                elements = onlyElements.Where(e => e.Category != null && ids.Contains(e.Category.Id.IntegerValue)).ToList();
            }
            else
            {
                foreach (Document doc in DocumentHolder.AllDocuments)
                {
                    // Element types are left out and elements with no category are skipped;
                    // elements are gathered document by document in the container's order.
                    elements.AddRange(new FilteredElementCollector(doc).WhereElementIsNotElementType()
                        .Where(e => e.Category != null && ids.Contains(e.Category.Id.IntegerValue)));
                }
            }
            foreach (Element element in elements)
            {
                // The host filter runs after the category test in both branches.
                if (FilterElementFunction != null && !FilterElementFunction(element)) continue;
                result.Add(NewElementInfo(element));
            }
            return result;
        }

        private ElementInfoCS NewElementInfo(Element element)
        {
            ElementInfoCS info = new ElementInfoCS(element, true);
            // Elements of linked documents are marked read-only; RemoveItemsFromDataTable skips
            // them because their ids belong to another document.
            info.ReadOnly = element.Document.IsLinked;
            // The host callback runs on each info once it is built and marked.
            CollectAdditionalInfoForElement?.Invoke(info);
            return info;
        }

        public ElementsExtractResult ExtractDataFromModel(bool addUserGroups)
        {
            // AllElements is replaced by a full scan of all documents; the result only tells the
            // caller whether any element was found.
            AllElements = ExtractElemenentByCategories(Categories, null);
            return AllElements.Count > 0 ? ElementsExtractResult.Extracted : ElementsExtractResult.NoElements;
        }

        /// <summary>The grid's element infos of these elements, in their order.</summary>
        public List<ElementInfoCS> ConvertElementsToElementInfo(List<Element> elements)
        {
            List<ElementInfoCS> result = new List<ElementInfoCS>();
            foreach (Element element in elements)
            {
                // Both id and document must match, since an element of a linked document can have
                // the same id as one in the current document; elements missing from AllElements
                // are dropped, so the result can be shorter than the input.
                ElementInfoCS info = AllElements.FirstOrDefault(e => e.Element.Id == element.Id && e.Element.Document == element.Document);
                if (info != null)
                    result.Add(info);
            }
            return result;
        }

        public List<Element> GetAllElementsAsElementsForCategory(int categoryId)
        {
            return AllElements.Where(e => e.Element.Category != null && e.Element.Category.Id.IntegerValue == categoryId).Select(e => e.Element).ToList();
        }

        public List<Element> GetAllCurtainWallsElements()
        {
            // Only walls count, and only those whose wall type is of the curtain kind.
            return AllElements.Select(e => e.Element).OfType<Wall>().Where(w => w.WallType != null && w.WallType.Kind == WallKind.Curtain).Cast<Element>().ToList();
        }

        #region table

        /// <summary>
        /// The parameters of all elements and those that all elements share, from which the
        /// user picks the columns.
        /// </summary>
        private void ExtractParameters()
        {
            List<Element> elements = AllElementsAsElements;
            // AllParameters is the list the user picks columns from, and CommonParameters holds
            // the parameters that all the elements share; both are read from AllElements.
            AllParameters = ParameterInfo.ExtractParametersFromElements(elements, true, false);
            CommonParameters = ParameterInfo.ExtractCommonParametersFromElements(elements, true, false);
        }

        public void BuildTable()
        {
            // Parameters are read first so the choice lists match the current AllElements; the
            // table's columns still come from SelectedParameters.
            ExtractParameters();
            DT = BuildTable(AllElements, true);
        }

        /// <summary>
        /// A table with the hidden element and parameter-list columns, the grouping columns and
        /// one column per selected parameter; one row per element.
        /// </summary>
        public DataTable BuildTable(List<ElementInfoCS> elements, bool withStructure)
        {
            // With withStructure false the new table takes DT's columns but none of its rows
            // (DataTable.Clone copies only the schema), so rows for a subset of elements get the
            // grid's current layout.
            DataTable dt = withStructure ? NewTableStructure() : DT.Clone();
            foreach (ElementInfoCS info in elements)
            {
                DataRow row = dt.NewRow();
                FillRow(row, info, null);
                dt.Rows.Add(row);
            }
            return dt;
        }

        private DataTable NewTableStructure()
        {
            // Filled on the first build only, so AddBidGoupingParameters has effect only until
            // then.
            if (BidDataPredefinedParameters == null)
                BidDataPredefinedParameters = BidDataBidGroupingConstants.GetBidGroupingParameterInfos(AddBidGoupingParameters);
            DataTable dt = new DataTable();
            // Column order is element info, parameter list, grouping columns, then selected
            // parameters; the two hidden columns hold object references, and all other columns
            // hold strings.
            dt.Columns.Add(ColumnElement, typeof(ElementInfoCS));
            dt.Columns.Add(ColumnParameterInfoList, typeof(List<ParameterInfo>));
            foreach (ParameterInfo pi in BidDataPredefinedParameters)
            {
                if (!dt.Columns.Contains(pi.Name))
                    dt.Columns.Add(pi.Name, typeof(string));
            }
            foreach (ParameterInfo pi in SelectedParameters)
            {
                // A name that is already present is not added again, so a selected parameter named
                // like a grouping column shares that column; FillRow writes the grouping text
                // first and the parameter value after it, so the parameter value ends up in the
                // cell.
                if (!dt.Columns.Contains(pi.Name))
                    dt.Columns.Add(pi.Name, typeof(string));
            }
            return dt;
        }

        /// <summary>
        /// Writes the element's grouping texts and the values of the named parameters (all
        /// selected parameters when names is null) into the row.
        /// </summary>
        private void FillRow(DataRow row, ElementInfoCS info, List<string> names)
        {
            DataTable dt = row.Table;
            row[ColumnElement] = info;
            // Grouping texts are written only on a full fill (names null); with a list of names,
            // only those parameters are reread.
            if (names == null)
            {
                foreach (ParameterInfo pi in BidDataPredefinedParameters ?? new List<ParameterInfo>())
                {
                    if (dt.Columns.Contains(pi.Name))
                        row[pi.Name] = ElementInfoCS.GetValueString(info, pi.Name, null) ?? "";
                }
            }
            // On a new row the cell still holds DBNull, so the cast gives null and a new list is
            // started; on an existing row the same list object is updated and stored back.
            List<ParameterInfo> elementParameters = row[ColumnParameterInfoList] as List<ParameterInfo> ?? new List<ParameterInfo>();
            foreach (ParameterInfo selected in SelectedParameters)
            {
                if (names != null && !names.Contains(selected.Name)) continue;
                // A selected parameter with no column in this table, for example one chosen after
                // the table was built, is skipped.
                if (!dt.Columns.Contains(selected.Name)) continue;
                // The old entry for this name is removed before the reread, so the list holds at
                // most one entry for each name that is reread.
                elementParameters.RemoveAll(p => p.Name == selected.Name);
                bool instance = selected.Instance;
                // The instance flag goes in by reference because the parameter may be found on the
                // element's type instead; the new ParameterInfo is built with the flag as it comes
                // back.
                Parameter parameter = ParameterInfo.GetParameterInstanceOrType(info.Element, selected, ref instance);
                if (parameter == null)
                {
                    // No parameter on the element or its type: the cell is emptied and the old
                    // entry stays removed, so no stale value remains in the list.
                    row[selected.Name] = "";
                    continue;
                }
                ParameterInfo read = new ParameterInfo(parameter, instance);
                elementParameters.Add(read);
                row[selected.Name] = read.Value ?? "";
            }
            row[ColumnParameterInfoList] = elementParameters;
        }

        private IEnumerable<DataRow> RowsOf(DataTable dt, List<Element> elements)
        {
            // Putting the elements in a hash set makes each row test a single lookup; deleted rows
            // and rows without element info are left out, and the list is built in full before
            // callers write into the rows.
            HashSet<Element> set = new HashSet<Element>(elements);
            return dt.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted
                && r[ColumnElement] is ElementInfoCS && set.Contains(((ElementInfoCS)r[ColumnElement]).Element)).ToList();
        }

        /// <summary>Rereads the named parameters of the elements' rows.</summary>
        public void RefillValues(List<Element> elements, List<string> parameterNames)
        {
            // Columns for newly selected parameters are added first so that the names asked for
            // have a cell; grouping texts are not touched here.
            AddMissingColumns(DT);
            foreach (DataRow row in RowsOf(DT, elements))
                FillRow(row, (ElementInfoCS)row[ColumnElement], parameterNames);
        }

        public void RefillAllElementsValues(List<string> parameterNames)
        {
            RefillValues(AllElementsAsElements, parameterNames);
        }

        /// <summary>Rereads the grouping texts of the elements (level, room, type, ...).</summary>
        public void RefillElementInfosValues(List<Element> elements)
        {
            foreach (DataRow row in RowsOf(DT, elements))
            {
                ElementInfoCS info = (ElementInfoCS)row[ColumnElement];
                // The info is initialized again before its grouping texts are copied; parameter
                // columns keep their values and no column is added.
                info.Initialize();
                foreach (ParameterInfo pi in BidDataPredefinedParameters ?? new List<ParameterInfo>())
                {
                    if (DT.Columns.Contains(pi.Name))
                        row[pi.Name] = ElementInfoCS.GetValueString(info, pi.Name, null) ?? "";
                }
            }
        }

        /// <summary>Rereads the grouping texts and all selected parameters of the elements, in the given table or in DT.</summary>
        public void RefillElementInfosAndSelectedParametersValues(List<Element> elements, DataTable dataTable)
        {
            // With no table given, DT is used and each info is initialized again; for another
            // table the infos are only read as they are.
            DataTable dt = dataTable ?? DT;
            AddMissingColumns(dt);
            foreach (DataRow row in RowsOf(dt, elements))
            {
                ElementInfoCS info = (ElementInfoCS)row[ColumnElement];
                if (dataTable == null)
                    info.Initialize();
                // Each column's ReadOnly flag is saved, cleared and restored around the fill of
                // every row, because writing a value into a read-only column of a row already in
                // the table throws; the grid's read-only settings are kept.
                bool[] readOnly = dt.Columns.Cast<DataColumn>().Select(c => c.ReadOnly).ToArray();
                foreach (DataColumn c in dt.Columns) c.ReadOnly = false;
                FillRowIn(row, info);
                for (int i = 0; i < readOnly.Length; i++) dt.Columns[i].ReadOnly = readOnly[i];
            }
        }

        private void FillRowIn(DataRow row, ElementInfoCS info)
        {
            DataTable dt = row.Table;
            foreach (ParameterInfo pi in BidDataPredefinedParameters ?? new List<ParameterInfo>())
            {
                if (dt.Columns.Contains(pi.Name))
                    row[pi.Name] = ElementInfoCS.GetValueString(info, pi.Name, null) ?? "";
            }
            // FillRow writes to the parameter-list column, so it runs only when the table has that
            // column; given a list of names, it leaves the grouping texts just written alone.
            if (dt.Columns.Contains(ColumnParameterInfoList))
                FillRow(row, info, SelectedParameters.Select(p => p.Name).ToList());
        }

        public void RefillAllElementInfosAndSelectedParametersValues()
        {
            RefillElementInfosAndSelectedParametersValues(AllElementsAsElements, null);
        }

        public void RefillAllElementInfosAndSelectedParametersValuesWithAdditionalData()
        {
            // The host callback runs on every info before the full reread, so the reread happens
            // after the callback has added its data.
            foreach (ElementInfoCS info in AllElements)
                CollectAdditionalInfoForElement?.Invoke(info);
            RefillAllElementInfosAndSelectedParametersValues();
        }

        /// <summary>Adds a column for each selected parameter that the table lacks, and fills it.</summary>
        public void AddMissingValues()
        {
            // Only the newly added columns are filled for every element; columns that were already
            // there are not reread.
            List<string> added = AddMissingColumns(DT);
            if (added.Count > 0)
                RefillAllElementsValues(added);
        }

        private List<string> AddMissingColumns(DataTable dt)
        {
            List<string> added = new List<string>();
            foreach (ParameterInfo pi in SelectedParameters)
            {
                if (!dt.Columns.Contains(pi.Name))
                {
                    dt.Columns.Add(pi.Name, typeof(string));
                    added.Add(pi.Name);
                }
            }
            return added;
        }

        /// <summary>Removes the rows (and element infos) of elements that no longer exist.</summary>
        public void CheckTableForRemovedItems()
        {
            CheckTableForRemovedItems(DT);
            // The table is cleaned first, then AllElements; IsValidObject turns false once an
            // element has been deleted from its document.
            AllElements.RemoveAll(e => e.Element == null || !e.Element.IsValidObject);
        }

        public void CheckTableForRemovedItems(DataTable dt)
        {
            if (dt == null) return;
            // The rows are copied to a list first so that removing them does not disturb the
            // enumeration.
            foreach (DataRow row in dt.Rows.Cast<DataRow>().ToList())
            {
                // Rows already marked deleted are passed over, as their cells cannot be read.
                if (row.RowState == DataRowState.Deleted) continue;
                ElementInfoCS info = row[ColumnElement] as ElementInfoCS;
                if (info != null && (info.Element == null || !info.Element.IsValidObject))
                    dt.Rows.Remove(row);
            }
        }

        /// <summary>Removes the rows and element infos of the deleted ids (elements of the current document).</summary>
        public void RemoveItemsFromDataTable(List<int> deletedIds)
        {
            foreach (DataRow row in DT.Rows.Cast<DataRow>().ToList())
            {
                ElementInfoCS info = row[ColumnElement] as ElementInfoCS;
                // Only current-document infos are matched: if id 1234 was deleted in the current
                // document, a linked element that also has id 1234 keeps its row and its info.
                if (info != null && !info.ReadOnly && deletedIds.Contains(info.Id))
                    DT.Rows.Remove(row);
            }
            AllElements.RemoveAll(e => !e.ReadOnly && deletedIds.Contains(e.Id));
        }

        #endregion

        #region formulas

        /// <summary>
        /// Set by RefillAllFormulas and read by CalculatFormulas; until the first call _formulas is
        /// null, and CalculatFormulas returns without doing anything.
        /// </summary>
        private FormulasForParameters _formulas;
        private string _formulaCheckFamily;
        private bool _formulasModeless;

        /// <summary>
        /// Takes the formulas to calculate and the check family that suits the document's units
        /// (imperial unless metric).
        /// </summary>
        public void RefillAllFormulas(DocumentContainer documentHolder, string libraryLocation, Dictionary<DataRow, DataRow> newOldRows, FormulasForParameters formulas, bool isModeless)
        {
            _formulas = formulas;
            _formulasModeless = isModeless;
            // For example, a metric document takes M_FormulaCheckFamily.rfa from libraryLocation,
            // and any other unit system takes I_FormulaCheckFamily.rfa.
            _formulaCheckFamily = System.IO.Path.Combine(libraryLocation, documentHolder.DisplayUnitSystem != DisplayUnit.METRIC ? "I_FormulaCheckFamily.rfa" : "M_FormulaCheckFamily.rfa");
        }

        /// <summary>Writes each formula's values into all elements, then rereads those parameters.</summary>
        public void CalculatFormulas()
        {
            if (_formulas == null || _formulas.Formulas == null) return;
            List<string> names = new List<string>();
            foreach (ParameterFormulas pf in _formulas.Formulas)
            {
                // A formula with no parameter, no current formula or blank formula text is
                // skipped, and its column is not reread.
                if (pf == null || pf.CurrentFormula == null || pf.Parameter == null || string.IsNullOrWhiteSpace(pf.CurrentFormula.formulaTXT))
                    continue;
                // The values go into every element of AllElements through the current project
                // document, using the check family and modeless flag stored earlier.
                pf.CurrentFormula.CalculateFormulaForElements(DocumentHolder.CurrentProjectDocument, AllElementsAsElements, pf.Parameter, _formulaCheckFamily, _formulasModeless);
                names.Add(pf.Parameter.Name);
            }
            // Only the columns of the calculated parameters are reread, and only those of them
            // that are selected, since RefillValues adds columns only for selected parameters.
            RefillAllElementsValues(names);
        }

        #endregion

        #region parameters

        /// <summary>The parameter of that name among all parameters, read from the elements and added when it is new.</summary>
        public ParameterInfo AddToAllParametersIfNeeded(string parameterName, List<Element> elements)
        {
            ParameterInfo found = AllParameters.FirstOrDefault(p => p.Name == parameterName);
            if (found != null) return found;
            foreach (Element element in elements)
            {
                // The instance parameter is looked for first, then the type's; the first element
                // that has either decides whether the new entry counts as an instance parameter.
                Parameter parameter = element.LookupParameter(parameterName);
                bool instance = true;
                if (parameter == null)
                {
                    Element type = element.Document.GetElement(element.GetTypeId());
                    parameter = type == null ? null : type.LookupParameter(parameterName);
                    instance = false;
                }
                if (parameter != null)
                {
                    found = new ParameterInfo(parameter, instance);
                    AllParameters.Add(found);
                    return found;
                }
            }
            // No element has a parameter of that name: null is returned and AllParameters stays as
            // it was.
            return null;
        }

        public void AddToAllParametersIfNeeded(ParameterInfo parameterInfo)
        {
            // Parameters are matched by name only, so an entry with the same name is not replaced.
            if (!AllParameters.Any(p => p.Name == parameterInfo.Name))
                AllParameters.Add(parameterInfo);
        }

        /// <summary>False when a parameter of that name is selected already.</summary>
        public bool AddToSelectedParameters(ParameterInfo parameterInfo)
        {
            // Names are kept unique; when the name is already there, the list is left unchanged.
            if (SelectedParameters.Any(p => p.Name == parameterInfo.Name))
                return false;
            SelectedParameters.Add(parameterInfo);
            return true;
        }

        #endregion
    }
}
