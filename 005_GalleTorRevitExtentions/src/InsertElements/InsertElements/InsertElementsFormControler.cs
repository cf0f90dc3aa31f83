/*
 * Shows a dialog listing the family types of SelectedFamilySymbolsData, a row each, with a combo
 * box of the rules its category item allows, and returns one element info per remaining row on OK.
 * Each row gets its own DataTable of fresh RulesConfigurationItem objects. RulesSelection maps a
 * row's ID to the chosen item's Guid, and parameter edits are written straight into the item's
 * RuleParameter objects, so values survive switching rows. The grids must be assigned and the rows
 * filled before the event handlers are attached.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;
using GalleTor.Revit.Extentions.InsertElements.ByCategory;
using GalleTor.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Utilities;
using static Ac.Mui.Localization;

namespace GalleTor.Revit.Extentions.InsertElements.InsertElements
{
    /// <summary>
    /// Runs InsertElementsForm for the family types of SelectedFamilySymbolsData: a row each, offering the rules
    /// of RulesList.xml that its category item allows (each with its default parameters); the rules grid shows the
    /// current row's rules, the parameters grid the chosen rule's parameters, which are edited in place.
    /// </summary>
    public class InsertElementsFormControler : InsertElementsControler
    {
        /// <summary>
        /// Used for the default rule parameters and for reading the project's display units when a
        /// length is typed.
        /// </summary>
        private readonly Document _document;
        private readonly RulesList _rulesList;

        /// <summary>
        /// FamilySymbols and CategoryItems of familySymbolsData are read with the same index, so
        /// they must be parallel lists.
        /// </summary>
        public InsertElementsFormControler(Document document, RulesList rulesList, FamilySymbolsData familySymbolsData)
        {
            _document = document;
            _rulesList = rulesList;
            SelectedFamilySymbolsData = familySymbolsData;
        }

        /// <summary>
        /// Shows the form; on OK the info of each type left in the grid with its chosen rule configuration
        /// (FamilySymbolController), null when cancelled.
        /// </summary>
        public List<ElementInfoCS> ShowForm()
        {
            using (InsertElementsForm form = new InsertElementsForm())
            {
                // The inherited fields are set from the form's controls before SetControls1 or
                // anything below uses them.
                _dataGridViewSelectedComponents = form.dataGridViewSelectedComponents;
                _dataGridViewRules = form.dataGridViewRules;
                _dataGridViewParameters = form.dataGridViewParameters;
                btRemovePlus = form.buttonRemove;
                Rules_HeaderText = GetString("columnRule", "Rule");
                SetControls1();

                for (int i = 0; i < SelectedFamilySymbolsData.FamilySymbols.Count; i++)
                {
                    FamilySymbol familySymbol = SelectedFamilySymbolsData.FamilySymbols[i];
                    // A new table per type means each type has its own configuration objects and
                    // default parameters, so editing one type's parameters leaves every other
                    // type's untouched.
                    DataTable rules = GetRulesTable(SelectedFamilySymbolsData.CategoryItems[i]);
                    // The ID column holds i, the index into FamilySymbols, not the row index; it
                    // stays right after rows are removed, e.g. with type 1 of three removed the
                    // rows keep IDs 0 and 2.
                    int index = _dataGridViewSelectedComponents.Rows.Add(i, familySymbol.FamilyName + " : " + familySymbol.Name);
                    DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)_dataGridViewSelectedComponents.Rows[index].Cells["Rule"];
                    cell.ValueMember = "Id";
                    cell.DisplayMember = "Name";
                    cell.DataSource = rules;
                    // each type starts with its first rule (stored before the rules grid shows it, which under
                    // Mono raises a selection change for every setting of its current cell)
                    if (rules.Rows.Count > 0)
                    {
                        cell.Value = rules.Rows[0]["Id"];
                        RulesSelection[i] = (Guid)rules.Rows[0]["Id"];
                    }
                }

                // Attached only after the rows exist, so filling the grid raises no handler on
                // half-built rows.
                _dataGridViewSelectedComponents.SelectionChanged += (s, e) => { SelectedComponents_SelectionChanged(); ShowParameters(); };
                _dataGridViewRules.SelectionChanged += _dataGridViewRules_SelectionChanged;
                _dataGridViewRules.SelectionChanged += (s, e) => ShowParameters();
                _dataGridViewParameters.CellValueChanged += _dataGridViewParameters_CellValueChanged;
                btRemovePlus.Click += (s, e) => RemoveCurrentComponent();
                // The first row's rules and parameters are shown once the form is visible, since
                // no selection change may have fired for it.
                form.Shown += (s, e) => { SelectedComponents_SelectionChanged(); ShowParameters(); };

                // A cancel gives null, unlike an empty list when every row was removed.
                if (form.ShowDialog() != DialogResult.OK)
                    return null;
                // Commits a parameter cell still in edit so CellValueChanged stores its value
                // before the configurations are read.
                _dataGridViewParameters.EndEdit();

                List<ElementInfoCS> result = new List<ElementInfoCS>();
                foreach (DataGridViewRow row in _dataGridViewSelectedComponents.Rows)
                {
                    int id = (int)row.Cells["ID"].Value;
                    RulesConfigurationItem item = GetRulesConfigurationItem(row, id);
                    // Rows whose category allows no rule have no RulesSelection entry and are left
                    // out of the result.
                    if (item != null)
                        result.Add(FamilySymbolController.GetElementInfo4Symbol(SelectedFamilySymbolsData.FamilySymbols[id], item));
                }
                return result;
            }
        }

        /// <summary>The rules the category item allows, in the order of RulesList.xml: Id, RulesConfigurationItem, Name.</summary>
        private DataTable GetRulesTable(CategoryListItem categoryItem)
        {
            DataTable rules = new DataTable();
            rules.Columns.Add("Id", typeof(Guid));
            rules.Columns.Add("RulesConfigurationItem", typeof(RulesConfigurationItem));
            rules.Columns.Add("Name", typeof(string));
            // A category item with null Rules yields an empty table, and the order follows
            // _rulesList.Rules.
            foreach (RulesListItem listItem in _rulesList.Rules.Where(r => categoryItem.Rules != null && categoryItem.Rules.Contains(r.Rule)))
            {
                // Every call makes new Guids, so ids never match across rows or across separate
                // runs of the form.
                RulesConfigurationItem item = new RulesConfigurationItem
                {
                    Id = Guid.NewGuid(),
                    Name = GetString(listItem.mlCode),
                    Rule = listItem.Rule,
                    RuleParameters = RulesMain.GetDefaultRuleParameters(listItem.Rule, _document)
                };
                rules.Rows.Add(item.Id, item, item.Name);
            }
            return rules;
        }

        /// <summary>The configuration stored for the component in RulesSelection; null when none is.</summary>
        private RulesConfigurationItem GetRulesConfigurationItem(DataGridViewRow row, int id)
        {
            DataTable rules = ((DataGridViewComboBoxCell)row.Cells["Rule"]).DataSource as DataTable;
            if (rules == null || !RulesSelection.ContainsKey(id))
                return null;
            // Returns null when the stored Guid is not in this row's table.
            return rules.Rows.Cast<DataRow>().Where(r => (Guid)r["Id"] == RulesSelection[id])
                .Select(r => r["RulesConfigurationItem"] as RulesConfigurationItem).FirstOrDefault();
        }

        /// <summary>The chosen rule's parameters, a row each; a choice is a combo box, a length is typed in the project's units.</summary>
        private void ShowParameters()
        {
            // Cleared first so a row with no configuration leaves the grid empty.
            _dataGridViewParameters.Rows.Clear();
            DataGridViewCell current = _dataGridViewSelectedComponents.CurrentCell;
            if (current == null)
                return;
            int id = (int)current.OwningRow.Cells["ID"].Value;
            RulesConfigurationItem item = GetRulesConfigurationItem(current.OwningRow, id);
            if (item == null)
                return;
            // Keeps the row's combo box showing the rule held in RulesSelection.
            current.OwningRow.Cells["Rule"].Value = item.Id;
            // Hidden parameters are not shown but stay in the item and are returned with it.
            foreach (RuleParameter rp in item.RuleParameters.RuleParameters.Where(p => !p.Hidden))
            {
                DataGridViewRow row = _dataGridViewParameters.Rows[_dataGridViewParameters.Rows.Add(rp.Caption)];
                // The tag lets CellValueChanged write an edit back into this RuleParameter.
                row.Tag = rp;
                if (rp.KeyValues != null)
                {
                    DataGridViewCell cell = null;
                    // A parameter with key values supplies its own cell through SetDataSource,
                    // which replaces the default text cell.
                    rp.SetDataSource(ref cell);
                    row.Cells["Value"] = cell;
                }
                row.Cells["Value"].Value = rp.ValueString;
            }
        }

        private void _dataGridViewParameters_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header rows and any column other than Value.
            if (e.RowIndex < 0 || _dataGridViewParameters.Columns[e.ColumnIndex].Name != "Value")
                return;
            DataGridViewRow row = _dataGridViewParameters.Rows[e.RowIndex];
            RuleParameter rp = row.Tag as RuleParameter;
            if (rp == null)
                return;
            // A null cell value becomes an empty string here.
            string text = Convert.ToString(row.Cells[e.ColumnIndex].Value);
            double value;
            // Without a unit type the text is stored as it is. With one, the number is read in the
            // project's display units for that unit type and converted before storing. Text that
            // does not parse leaves the parameter unchanged.
            if (!rp.UnitType.HasValue)
                rp.ValueString = text;
            else if (DoubleUtilities.TryParse(text, out value))
                rp.SetValueDouble(_document, rp.UnitType.Value, MyUnit.CovertToAPI(value, _document.GetUnits().GetFormatOptions(rp.UnitType.Value).DisplayUnits));
        }

        private void RemoveCurrentComponent()
        {
            DataGridViewCell current = _dataGridViewSelectedComponents.CurrentCell;
            if (current == null)
                return;
            // The entry is removed by the row's ID before the row itself goes, so the result skips
            // it.
            RulesSelection.Remove((int)current.OwningRow.Cells["ID"].Value);
            _dataGridViewSelectedComponents.Rows.Remove(current.OwningRow);
            currentRow = -1;
            // Called by hand because removing the row need not raise a selection change that would
            // refresh the rules and parameters.
            SelectedComponents_SelectionChanged();
            ShowParameters();
        }
    }
}
