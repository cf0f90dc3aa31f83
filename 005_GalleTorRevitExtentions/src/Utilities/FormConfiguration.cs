/*
 * Keeps form settings in a dictionary keyed by the same names as the controls dictionary, so
 * values written by GetControlValues can later be restored with SetControlValues; only keys
 * present in the controls dictionary are read or written.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Utilities
{
    /// <summary>
    /// Moves a form's settings between a dictionary and its controls: a check box or radio button holds a bool,
    /// any other control its text.
    /// </summary>
    public static class FormConfiguration
    {
        public static void SetControlValues(Dictionary<string, object> values, Dictionary<string, Control> controls)
        {
            foreach (var pair in controls)
            {
                // A null dictionary, a missing key or a null value leaves the control as it is; a
                // non-bool value for a check box or radio button throws on the cast.
                if (values == null || !values.TryGetValue(pair.Key, out object value) || value == null)
                    continue;
                if (pair.Value is CheckBox check) check.Checked = (bool)value;
                else if (pair.Value is RadioButton radio) radio.Checked = (bool)value;
                else pair.Value.Text = value.ToString();
            }
        }

        public static void GetControlValues(ref Dictionary<string, object> values, Dictionary<string, Control> controls)
        {
            // A null dictionary is replaced by a new one through ref; existing entries are
            // overwritten, others kept.
            if (values == null)
                values = new Dictionary<string, object>();
            foreach (var pair in controls)
            {
                if (pair.Value is CheckBox check) values[pair.Key] = check.Checked;
                else if (pair.Value is RadioButton radio) values[pair.Key] = radio.Checked;
                else values[pair.Key] = pair.Value.Text;
            }
        }
    }
}
