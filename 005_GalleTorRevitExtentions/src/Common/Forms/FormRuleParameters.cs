/*
 * Lists the visible parameters in a grid, one row each, and tags each row with its parameter. On
 * OK, builds a new set from copies of all parameters, hidden ones included, and writes each edited
 * cell into its copy. Until OK succeeds, ParameterSet is the very set passed in, so a cancelled
 * dialog hands back the original.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.Common.Forms
{
    /// <summary>
    /// Shows a tool's settings, a row each, and lets the values be edited; lengths and other numbers of a unit
    /// type are typed in the document's display units. On OK, ParameterSet holds the edited copy; the set given
    /// is left as it was.
    /// </summary>
    public partial class FormRuleParameters : Form
    {
        readonly RuleParameterSet _source;
        readonly Document _document;

        public RuleParameterSet ParameterSet { get; private set; }

        public FormRuleParameters(RuleParameterSet ruleParameterSet, string title, bool readOnly, Document document)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            // Set after the localization call so that the given title is the one shown.
            Text = title;
            _source = ruleParameterSet;
            _document = document;
            ParameterSet = ruleParameterSet;
            columnValue.ReadOnly = readOnly;
            foreach (RuleParameter rp in ruleParameterSet.RuleParameters)
            {
                if (!rp.Hidden)
                    dgData.Rows[dgData.Rows.Add(rp.Caption, rp.ValueString)].Tag = rp;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            var edited = new RuleParameterSet();
            foreach (RuleParameter rp in _source.RuleParameters)
            {
                // Copied field by field before any row is read, so the source parameter is left
                // unchanged.
                var copy = new RuleParameter { Name = rp.Name, Caption = rp.Caption, Group = rp.Group, Hidden = rp.Hidden, ReadOnly = rp.ReadOnly, ValueString = rp.ValueString, ValueDouble = rp.ValueDouble, UnitType = rp.UnitType, DataTypeString = rp.DataTypeString, DataType = rp.DataType };
                foreach (DataGridViewRow row in dgData.Rows)
                {
                    if (row.Tag != rp)
                        continue;
                    string text = Convert.ToString(row.Cells[columnValue.Index].Value);
                    if (rp.UnitType.HasValue)
                    {
                        double value;
                        // When the text does not parse, the bad cell is made current and the
                        // handler returns. The dialog stays open and the copies made so far are
                        // dropped.
                        if (!DoubleUtilities.TryParse(text, out value))
                        {
                            dgData.CurrentCell = row.Cells[columnValue.Index];
                            return;
                        }
                        // Typed text is in the document's display unit for this unit type and is
                        // converted from it before being stored.
                        var displayUnits = _document.GetUnits().GetFormatOptions(rp.UnitType.Value).DisplayUnits;
                        copy.SetValueDouble(_document, rp.UnitType.Value, MyUnit.CovertToAPI(value, displayUnits));
                    }
                    else
                        copy.ValueString = text;
                }
                edited.RuleParameters.Add(copy);
            }
            ParameterSet = edited;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
