using System;
using System.Globalization;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Asks for a choice from a list and a value: the caller fills the combo box and the texts. OK is taken only
    /// for text that reads, in the current culture, as the type asked for.
    /// </summary>
    public partial class FormGetValueComboBoxEPP : Form
    {
        readonly Type _valueType;

        /// <summary>The text entered, set on OK.</summary>
        public string ReturnValue { get; private set; }

        public FormGetValueComboBoxEPP(string caption, Type type)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            Text = caption;
            _valueType = type;
        }

        bool IsValid(string text)
        {
            if (_valueType == null || _valueType == typeof(string) || _valueType == typeof(object))
                return true;
            try
            {
                Convert.ChangeType(text, _valueType, CultureInfo.CurrentCulture);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return false;
            }
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            string text = tbValue.Text.Trim();
            if (!IsValid(text))
            {
                MessageBoxUtilities.ShowMessage("messageValueNotValid");
                return;
            }
            ReturnValue = text;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
