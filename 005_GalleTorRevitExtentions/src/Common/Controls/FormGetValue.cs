using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Asks for one value. OK is taken only for text that is not among InvalidStringValues and that reads as
    /// the value asked for: a number of the type, or of the parameter's storage type, where one is given.
    /// </summary>
    public partial class FormGetValue : Form
    {
        readonly Type _valueType;
        readonly StorageType _storageType = StorageType.None;
        readonly Units _units;
        readonly UnitType _unitType = UnitType.UT_Undefined;

        /// <summary>Texts that are refused, for example names already in use.</summary>
        public List<string> InvalidStringValues { get; set; }

        /// <summary>The text entered, set on OK.</summary>
        public string ReturnValue { get; private set; }

        /// <summary>
        /// The value entered, set on OK: for a Double parameter the number in internal units (it is typed in
        /// the document's display units of the unit type), for an Integer one an int, otherwise the text or,
        /// with a value type, the text read as that type.
        /// </summary>
        public object ReturnValueObject { get; private set; }

        public FormGetValue(string caption, Type type, string message = null)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            Text = caption;
            _valueType = type;
            labelMessage.Text = message ?? "";
            labelMessage.Visible = !string.IsNullOrEmpty(message);
        }

        /// <summary>Starts from the cell's value; without a storage type the value is read as the cell's value type.</summary>
        public FormGetValue(string caption, DataGridViewCell cell, StorageType storageType = StorageType.None, Units units = null, UnitType unitType = UnitType.UT_Undefined)
            : this(caption, cell.ValueType)
        {
            _storageType = storageType;
            _units = units;
            _unitType = unitType;
            SetDefaultValueString(cell.FormattedValue?.ToString());
        }

        public void SetDefaultValueString(string value)
        {
            TexBoxValue.Text = value;
            TexBoxValue.SelectAll();
        }

        bool TryGetValue(string text, out object value)
        {
            value = null;
            switch (_storageType)
            {
                case StorageType.Double:
                    if (!double.TryParse(text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                        return false;
                    value = _units == null ? number : UnitUtils.ConvertToInternalUnits(number, _units.GetFormatOptions(_unitType).DisplayUnits);
                    return true;
                case StorageType.Integer:
                    if (!int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int integer))
                        return false;
                    value = integer;
                    return true;
                case StorageType.None:
                    if (_valueType == null || _valueType == typeof(string) || _valueType == typeof(object))
                    {
                        value = text;
                        return true;
                    }
                    try
                    {
                        value = Convert.ChangeType(text.Trim().Replace(',', '.'), _valueType, CultureInfo.InvariantCulture);
                        return true;
                    }
                    catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                    {
                        return false;
                    }
                default:
                    value = text;
                    return true;
            }
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            string text = TexBoxValue.Text;
            if (InvalidStringValues != null && InvalidStringValues.Contains(text))
            {
                MessageBoxUtilities.ShowMessage("messageValueAlreadyUsed");
                return;
            }
            if (!TryGetValue(text, out object value))
            {
                MessageBoxUtilities.ShowMessage("messageValueNotValid");
                return;
            }
            ReturnValue = text;
            ReturnValueObject = value;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
