using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Ac.Mui;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Revit.UnitUtilities;

namespace GalleTor.Revit.Extentions.CalculateValue.NoneApi
{
    /// <summary>
    /// Calculates a parameter's value for each element by a formula of the other parameters, without
    /// writing: the user keeps the rows whose values are written, and a changed formula is handed back
    /// to be saved with the table.
    /// </summary>
    public partial class CalculateValueWithFormulas : Form
    {
        readonly Document _doc;
        readonly Dictionary<string, ParameterInfo> _parameters;
        readonly List<Element> _elements;
        readonly ParameterInfo _selectedParameter;
        readonly string _initialFormulaText;

        /// <summary>The check family whose formula engine calculates numbers; empty when there is none.</summary>
        public string PathForFormulaCheckFamily { get; set; }

        public List<Element> ElementsAfterCalculation { get; private set; }

        /// <summary>The kept values in internal units, by position of ElementsAfterCalculation.</summary>
        public List<object> SelectedCalculatedValues { get; private set; }

        /// <summary>Set when a calculation ran with a formula other than the one the form opened with.</summary>
        public bool UpdateFormulas { get; private set; }

        public ParameterFormulas FormulasForParameter { get; private set; }

        public CalculateValueWithFormulas(Document doc, Dictionary<string, ParameterInfo> allVisibleParametersInfoDict, List<Element> elements, ParameterInfo selectedParameterInfo, ParameterFormulas parameterFormulas)
        {
            InitializeComponent();
            Localization.SetControlsText(this);
            foreach (DataGridViewColumn column in dataGridViewValues.Columns)
            {
                column.HeaderText = Localization.GetString(column.Name);
            }

            _doc = doc;
            _parameters = allVisibleParametersInfoDict ?? new Dictionary<string, ParameterInfo>();
            _elements = elements ?? new List<Element>();
            _selectedParameter = selectedParameterInfo;
            FormulasForParameter = parameterFormulas;
            ElementsAfterCalculation = new List<Element>();
            SelectedCalculatedValues = new List<object>();
            PathForFormulaCheckFamily = string.Empty;

            Text = Text + " - " + selectedParameterInfo.Name;
            listBoxParameters.Items.AddRange(_parameters.Keys.ToArray());
            _initialFormulaText = (parameterFormulas != null && parameterFormulas.CurrentFormula != null) ? parameterFormulas.CurrentFormula.formulaTXT.Trim() : string.Empty;
            textBoxFormula.Text = _initialFormulaText;
        }

        void listBoxParameters_DoubleClick(object sender, EventArgs e)
        {
            if (listBoxParameters.SelectedItem != null)
            {
                textBoxFormula.SelectedText = listBoxParameters.SelectedItem.ToString();
                textBoxFormula.Focus();
            }
        }

        void buttonCalculate_Click(object sender, EventArgs e)
        {
            dataGridViewValues.Rows.Clear();
            string formulaText = textBoxFormula.Text.Trim();
            if (string.IsNullOrEmpty(formulaText))
            {
                return;
            }

            // The formula is split at its signs the way the engine splits it again for text formulas.
            string formulaParts = string.Empty;
            CommonForCalculateValue.AddDoubleSlashesForMathSignsNew(formulaText, ref formulaParts);
            Formula formula = Formula.CreateFormula(_selectedParameter, formulaText, formulaParts.Split('\\'), _parameters);

            Dictionary<Element, object> values = (_selectedParameter.StorageType == StorageType.String) ? CalculateTextValues(formula) : CalculateNumericalValues(formula);
            foreach (Element element in _elements.Where(x => x != null && values.ContainsKey(x)))
            {
                int row = dataGridViewValues.Rows.Add(true, element.Name + " [" + element.Id.IntegerValue + "]", GetDisplayValue(values[element]));
                dataGridViewValues.Rows[row].Tag = new KeyValuePair<Element, object>(element, values[element]);
            }

            if (values.Count > 0)
            {
                UpdateFormulas = formulaText != _initialFormulaText;
                FormulasForParameter = new ParameterFormulas { Parameter = _selectedParameter, CurrentFormula = formula };
            }
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            ElementsAfterCalculation = new List<Element>();
            SelectedCalculatedValues = new List<object>();
            foreach (DataGridViewRow row in dataGridViewValues.Rows)
            {
                if (row.Tag is KeyValuePair<Element, object> && true.Equals(row.Cells[columnWrite.Index].Value))
                {
                    var elementValue = (KeyValuePair<Element, object>)row.Tag;
                    ElementsAfterCalculation.Add(elementValue.Key);
                    SelectedCalculatedValues.Add(elementValue.Value);
                }
            }
        }

        /// <summary>
        /// A text formula gets each element's parameter values put in and is joined by the JIT calculator.
        /// </summary>
        Dictionary<Element, object> CalculateTextValues(Formula formula)
        {
            Dictionary<Element, object> values = new Dictionary<Element, object>();
            foreach (Element element in _elements.Where(x => x != null && ParameterInfo.GetParameter(x, _selectedParameter) != null))
            {
                string elementFormula = formula.GenerateTextFormula(_selectedParameter, element);
                object result = null;
                if (!string.IsNullOrWhiteSpace(elementFormula) && new JITCalculator { ShowMessages = false }.CompileFormula(elementFormula, ref result))
                {
                    values[element] = result as string;
                }
            }
            return values;
        }

        /// <summary>
        /// Numbers come from the check family's formula engine, fed with the values each element has for
        /// the formula's parameters; an element that lacks one of them gets no value.
        /// </summary>
        Dictionary<Element, object> CalculateNumericalValues(Formula formula)
        {
            Dictionary<Element, Dictionary<string, ParameterInfo>> elementParameterValues = new Dictionary<Element, Dictionary<string, ParameterInfo>>();
            foreach (Element element in _elements.Where(x => x != null && ParameterInfo.GetParameter(x, _selectedParameter) != null))
            {
                Dictionary<string, ParameterInfo> parameterValues = new Dictionary<string, ParameterInfo>();
                foreach (ParameterInfo formulaParameter in formula.FormulaElements.OfType<ParameterInfo>())
                {
                    Parameter parameter = ParameterInfo.GetParameter(element, formulaParameter);
                    if (parameter == null || !parameter.HasValue)
                    {
                        parameterValues = null;
                        break;
                    }
                    parameterValues[formulaParameter.Name] = new ParameterInfo
                    {
                        Value = ParameterUtils.GetParameterValueString(parameter, false),
                        ApiValueDouble = (parameter.StorageType == StorageType.Double) ? parameter.AsDouble() : 0.0
                    };
                }
                if (parameterValues != null)
                {
                    elementParameterValues[element] = parameterValues;
                }
            }
            if (elementParameterValues.Count == 0)
            {
                return new Dictionary<Element, object>();
            }
            return Formula.CalculateFormulaForElements(_doc, PathForFormulaCheckFamily, _selectedParameter, formula, elementParameterValues, false);
        }

        /// <summary>
        /// A number is shown in the parameter's display unit.
        /// </summary>
        object GetDisplayValue(object value)
        {
            if (value is double && _selectedParameter.DisplayUnitType != DisplayUnitType.DUT_UNDEFINED)
            {
                return Math.Round(MyUnit.CovertFromAPI(_selectedParameter.DisplayUnitType, (double)value), 3);
            }
            return value;
        }
    }
}
