/*
 * Loads the rules list and the category list from XML files in a library folder. It also keeps a
 * per-component rule choice in sync between the selected-components grid and the rules grid.
 * Selecting a component row binds that row's "Rule" combo-box DataTable to the rules grid. A
 * selection change on the rules grid then writes the chosen rule Guid into RulesSelection, keyed
 * by the component's ID cell. SetControls1 creates RulesSelection, so it must run before either
 * selection handler. The class also builds the key/value tables of connection categories for
 * hanger rule parameters.
 */
using GalleTor.DebugUtilities;
using GalleTor.Revit.Extentions.Common.Serializations;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;
using GalleTor.Revit.Extentions.Common.StorageClasses;
using GalleTor.Revit.Extentions.MEP.Common;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using static Ac.Mui.Localization;
using GalleTor.Revit.Extentions.Utilities;


namespace GalleTor.Revit.Extentions.InsertElements.InsertElements
{


    /// <summary>
    /// Root object deserialized from RulesList.xml.
    /// </summary>
    public class RulesList
    {
        public List<RulesListItem> Rules;

    }

    /// <summary>
    /// Pairs an insertion rule value with its mlCode string.
    /// </summary>
    public class RulesListItem
    {
        public ElementInserRulesType Rule;
        public string mlCode;

    }




    public class InsertElementsControler
    {
        #region VARIABLES

        /// <summary>
        /// Relative names, combined with the library folder passed to GetCategoryList and
        /// GetRulesList.
        /// </summary>
        protected static string CategoryList_FileName = "CategoryList.xml";
        protected static string RulesList_FileName = "RulesList.xml";

        /// <summary>
        /// Keys are int values from the component grid's "ID" cell. Values are Guids from the rules
        /// grid's "Id" column. An entry is created the first time a component's rules are shown and
        /// is overwritten when the rules grid selection changes.
        /// </summary>
        public Dictionary<int, Guid> RulesSelection; //selectedCategoryIndex, selectedRuleId

        public bool CloseForm;

        public FamilySymbolsData SelectedFamilySymbolsData;


        /// <summary>
        /// XmlIgnore keeps the delegate out of XML serialization; by default it accepts every
        /// element.
        /// </summary>
        [XmlIgnore]
        public Predicate<Element> AllowElementFilter = e => true;


        protected TreeView tvComponents;
        protected DataGridView _dataGridViewSelectedComponents;
        protected Label lbInsertedElements;
        protected Button btRemovePlus;
        protected DataGridView dgElements;
        protected DataTable dtElements;
        protected Label labelElementsInserted;
        protected DataGridView _dataGridViewRules;

        protected DataGridView _dataGridViewParameters;
        protected string Rules_HeaderText;
        protected bool _showDataError = true;
        /// <summary>
        /// Holds the component ID (not the row index) whose rules are currently bound, or -1 for
        /// none; it lets a reselection within the same component skip rebinding.
        /// </summary>
        protected int currentRow = -1;
        #endregion

        #region GET MAIN

        /// <summary>
        /// Any failure is logged and swallowed, and null is also returned when the file holds
        /// something other than a RulesList, so callers must handle null.
        /// </summary>
        public static RulesList GetRulesList(string libraryLocation)
        {
            try
            {

                var fileName = Path.Combine(libraryLocation, RulesList_FileName);
                var sl = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(typeof(RulesList), fileName) as RulesList;
                return sl;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine("  GetCategoryList()  ", ex);
            }
            return null;
        }

        /// <summary>
        /// Same contract as GetRulesList: null on any exception or on a type mismatch.
        /// </summary>
        public static CategoryList GetCategoryList(string libraryLocation)
        {
            try
            {
                var fileName = Path.Combine(libraryLocation, CategoryList_FileName);

                var sl = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(typeof(CategoryList), fileName) as CategoryList;
                return sl;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine("  GetCategoryList()  ", ex);
            }
            return null;
        }
        #endregion
        #region SET DATA GRIDS
        /// <summary>
        /// A new dictionary is created on each call, so any rule choices made before are discarded.
        /// </summary>
        protected void SetControls1()
        {

            _dataGridViewSelectedComponents.CellValueChanged += _dataGridViewSelectedComponents_CellValueChanged;
            this.RulesSelection = new Dictionary<int, Guid>();
        }

        #endregion
        #region EVENTS

        protected void SetRules(DataTable dataTable)
        {
            try
            {
                // While the sources are cleared, _setsNull makes SetRulesSelection return at once,
                // so selection events raised by the unbinding neither read nor overwrite stored
                // choices.
                _setsNull = true;
                _dataGridViewRules.DataSource = null;
                _dataGridViewParameters.DataSource = null;
                _setsNull = false;

                if (dataTable != null)
                {
                    _dataGridViewRules.DataSource = dataTable;
                    // The table must have Id, RulesConfigurationItem and Name columns; if one is
                    // missing, an exception is thrown and logged, and the new source stays bound.
                    _dataGridViewRules.Columns["Id"].Visible = false;
                    _dataGridViewRules.Columns["RulesConfigurationItem"].Visible = false;
                    _dataGridViewRules.Columns["Name"].HeaderText = Rules_HeaderText;

                    // After rebinding, the component's remembered rule is restored, or the first
                    // rule becomes its default.
                    SetRulesSelection();
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" SetRules(DataTable dataTable)  ", ex);
            }
        }
        bool _setsNull = false;

        /// <summary>
        /// With setValue true, it records the rules grid's current Id for the current component.
        /// With false, it moves the rules grid to the stored rule.
        /// </summary>
        private void SetRulesSelection(bool setValue = false)
        {
            try
            {
                if (_setsNull)
                    return;

                var curren = this._dataGridViewSelectedComponents.CurrentCell;
                if (curren == null)
                    return;

                var dataGridViewRow = curren.OwningRow;
                // The ID cell must hold a boxed int; a null or another type throws, and the
                // exception is caught and logged.
                var id = (int)dataGridViewRow.Cells["ID"].Value;

                if (RulesSelection.ContainsKey(id))
                {
                    // A write happens only for IDs already present; a new ID falls through to the
                    // first-row default below.
                    if (setValue)
                    {
                        RulesSelection[id] = (Guid)this._dataGridViewRules.CurrentCell.OwningRow.Cells["Id"].Value;
                        return;
                    }

                    var ss = RulesSelection[id];

                    // Linear search by Guid; if the stored rule is no longer in the table, control
                    // falls through and the stored value is replaced by the first row's Id.
                    for (int i = 0; i < _dataGridViewRules.Rows.Count; i++)
                    {
                        var dataGridViewRowDg = _dataGridViewRules.Rows[i];
                        var guid = (Guid)dataGridViewRowDg.Cells["Id"].Value;

                        if (guid == ss)
                        {
                            _dataGridViewRules.CurrentCell = _dataGridViewRules.Rows[i].Cells["Name"];
                            return;
                        }

                    }

                }

                // Example: component ID 7 with no entry gets rules row 0 selected and
                // RulesSelection[7] set to that row's Id. An empty rules table makes Rows[0]
                // throw, which is logged, and no entry is stored.
                _dataGridViewRules.CurrentCell = _dataGridViewRules.Rows[0].Cells["Name"];
                var firstRuleGuid = (Guid)this._dataGridViewRules.CurrentCell.OwningRow.Cells["Id"].Value;
                RulesSelection[id] = firstRuleGuid;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" SetRulesSelection()  ", ex);
            }
        }



        protected void _dataGridViewSelectedComponents_CellValueChanged(Object sender, DataGridViewCellEventArgs e)
        {
        }



        public void SelectedComponents_SelectionChanged()
        {
            try
            {
                var curren = this._dataGridViewSelectedComponents.CurrentCell;
                if (curren != null)
                {
                    // The rules grid is rebound only when the ID differs from currentRow and the
                    // Rule cell is a combo box whose DataSource is a DataTable with a Guid "Id"
                    // column; otherwise it keeps its previous contents.
                    var curRow = curren.RowIndex;
                    var row = this._dataGridViewSelectedComponents.Rows[curRow];
                    var id = GetDataGridViewSelectedComponentsRowID();
                    if (currentRow != id && curRow >= 0)
                    {
                        var dgCell = row.Cells["Rule"] as DataGridViewComboBoxCell;
                        if (dgCell != null)
                        {
                            var dt = dgCell.DataSource as DataTable;

                            if (dt != null && dt.Columns["Id"].DataType == typeof(Guid))
                            {
                                currentRow = id;
                                SetRules(dt);
                            }

                        }
                    }

                }
                else
                {
                    // No current cell means no component, so the rules and parameters grids are
                    // cleared.
                    currentRow = -1;
                    SetRules(null);
                }
                // Runs on every path, including when no rebind happened.
                SetButtonsEnabled();
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" SelectedComponents_SelectionChanged()  ", ex);
            }
        }

        private int GetDataGridViewSelectedComponentsRowID()
        {
            try
            {
                var curren = this._dataGridViewSelectedComponents.CurrentCell;
                if (curren != null)
                    return (int)curren.OwningRow.Cells["ID"].Value;

            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
            // -1 is also currentRow's "none" marker, so while currentRow is -1, a row whose ID
            // can't be read does not rebind the rules grid.
            return -1;
        }

        /// <summary>
        /// enables the remove button if there is a selected cell in dataGridView
        /// </summary>
        public void SetButtonsEnabled()
        {
            try
            {
                this._showDataError = true;
                if (this._dataGridViewSelectedComponents.SelectedCells.Count > 0)
                {
                    {
                        this.btRemovePlus.Enabled = true;

                    }
                }
                else
                {

                    this.btRemovePlus.Enabled = false;

                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" SetButtonsEnabled()  ", ex);
            }

        }
        #endregion
        /// <summary>
        /// Stores the newly chosen rule for the current component; this is the setValue path of
        /// SetRulesSelection.
        /// </summary>
        protected void _dataGridViewRules_SelectionChanged(Object sender, EventArgs e)
        {
            SetRulesSelection(true);
        }


        #region connection Type
        /// <summary>
        /// The first row is the key "-1" with the localized "labelEverything" text. After it come
        /// categories keyed by their integer id as a string. The ConnectionType_V_RuleParameterName
        /// mode adds roofs, floors, structural foundation, structural framing and one category
        /// given by raw id. The ConnectionType_H_RuleParameterName mode adds walls, structural
        /// columns, structural framing and that same raw id. Any other mode returns only the first
        /// row.
        /// </summary>
        public static DataTable GetConnect2CategoryData(Document doc, string mode)
        {
            var data = RuleParameterSet.GetKeyValuesDataTable();
            data.Rows.Add("-1", GetString("labelEverything"));

            if (mode == HangersManager.ConnectionType_V_RuleParameterName)
            {
                data.Rows.Add(((int)BuiltInCategory.OST_Roofs).ToString(), doc.GetLabelFor(BuiltInCategory.OST_Roofs));
                data.Rows.Add(((int)BuiltInCategory.OST_Floors).ToString(), doc.GetLabelFor(BuiltInCategory.OST_Floors));
                data.Rows.Add(((int)BuiltInCategory.OST_StructuralFoundation).ToString(), doc.GetLabelFor(BuiltInCategory.OST_StructuralFoundation));
                data.Rows.Add(((int)BuiltInCategory.OST_StructuralFraming).ToString(), doc.GetLabelFor(BuiltInCategory.OST_StructuralFraming));
                data.Rows.Add((-2000530).ToString(), doc.GetLabelFor((BuiltInCategory)(-2000530)));
            }
            else if (mode == HangersManager.ConnectionType_H_RuleParameterName)
            {
                data.Rows.Add(((int)BuiltInCategory.OST_Walls).ToString(), doc.GetLabelFor(BuiltInCategory.OST_Walls));
                data.Rows.Add(((int)BuiltInCategory.OST_StructuralColumns).ToString(), doc.GetLabelFor(BuiltInCategory.OST_StructuralColumns));
                data.Rows.Add(((int)BuiltInCategory.OST_StructuralFraming).ToString(), doc.GetLabelFor(BuiltInCategory.OST_StructuralFraming));
                data.Rows.Add((-2000530).ToString(), doc.GetLabelFor((BuiltInCategory)(-2000530)));
            }
            return data;
        }

        #endregion

    }
}
