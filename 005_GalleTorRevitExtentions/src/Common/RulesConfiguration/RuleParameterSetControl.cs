/*
 * Shows one RuleParameterSet as rows of caption and value and writes edits back into the same
 * RuleParameter objects. Init must come before SetData. Each visible parameter becomes a row
 * tagged with its parameter; hidden ones get no row but stay in the set. An edit sets the
 * parameter's ValueString during validation. GetRuleParameterSet then turns the text of parameters
 * with units into ValueDouble and returns the set passed to Init.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;
using GalleTor.Revit.UnitUtilities;

namespace GalleTor.Revit.Extentions.Common.RulesConfiguration
{
    /// <summary>
    /// The parameters of one rule as rows of caption and value (values in units shown in the document's units).
    /// An edited value goes into its parameter before ExternalCellValidating is raised.
    /// </summary>
    public partial class RuleParameterSetControl : UserControl
    {
        /// <summary>
        /// Null until Init; SetData and GetRuleParameterSet throw before then.
        /// </summary>
        private RuleParameterSet _ruleParameterSet;

        public event DataGridViewCellValidatingEventHandler ExternalCellValidating;

        public RuleParameterSetControl()
        {
            InitializeComponent();
        }

        public void Init(RuleParameterSet ruleParameterSet)
        {
            _ruleParameterSet = ruleParameterSet;
        }

        public void SetData()
        {
            dgParameters.Rows.Clear();
            foreach (RuleParameter rp in _ruleParameterSet.RuleParameters ?? new List<RuleParameter>())
            {
                if (rp.Hidden)
                    continue;
                int index = dgParameters.Rows.Add(rp.Caption, rp.ValueString);
                // The Tag lets validation find the parameter of an edited row.
                dgParameters.Rows[index].Tag = rp;
                dgParameters.Rows[index].ReadOnly = rp.ReadOnly;
            }
        }

        /// <summary>The set with each value in units read back into Revit's internal units.</summary>
        public RuleParameterSet GetRuleParameterSet(Document document)
        {
            foreach (RuleParameter rp in _ruleParameterSet.RuleParameters ?? new List<RuleParameter>())
            {
                double value;
                // Text is parsed in the current culture and read as the document's display unit.
                // For example, "300" with millimetres shown becomes about 0.984 internal feet.
                // Text that does not parse leaves ValueDouble unchanged.
                if (rp.UnitType != null && double.TryParse(rp.ValueString, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                    rp.ValueDouble = MyUnit.CovertToAPI(value, document.GetUnits().GetFormatOptions(rp.UnitType.Value).DisplayUnits);
            }
            return _ruleParameterSet;
        }

        private void dgParameters_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            RuleParameter rp = dgParameters.Rows[e.RowIndex].Tag as RuleParameter;
            // Rows without a parameter and the read-only caption column are ignored.
            if (rp == null || e.ColumnIndex != Value.Index)
                return;
            // The parameter already holds the new text when ExternalCellValidating runs; setting
            // e.Cancel there leaves it in place.
            rp.ValueString = Convert.ToString(e.FormattedValue);
            if (ExternalCellValidating != null)
                ExternalCellValidating(sender, e);
        }
    }
}
