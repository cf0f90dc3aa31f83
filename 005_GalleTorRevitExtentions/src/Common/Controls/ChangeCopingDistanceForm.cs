/*
 * Dialog that edits coping-distance settings kept in the m_params dictionary. On Load it maps
 * parameter keys to the two distance boxes, the "All distances" checkbox and the two scope radio
 * buttons, fills them from m_params through FormConfiguration, and runs a silent check. OK
 * re-checks both distance boxes with messages and, only if both pass, copies control values back
 * into m_params and closes with DialogResult.OK. Cancel closes without copying. Validation bounds
 * depend on m_config["Unit System"], so that key must be present before any check runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ac.Mui;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    public partial class ChangeCopingDistanceForm : System.Windows.Forms.Form, F1Help
    {
        /// <summary>
        /// Parameter values by key, such as "CopingDistanceFrom"; read into the controls on Load
        /// and rewritten from them on OK.
        /// </summary>
        public Dictionary<string, System.Object> m_params;
        /// <summary>
        /// Key-to-control map shared by Load and OK; it is null until the Load event has built it.
        /// </summary>
        private Dictionary<string, System.Windows.Forms.Control> m_paramsCorrelation;
        /// <summary>
        /// Must hold a string under "Unit System"; CheckField casts it, so a missing key or a value
        /// of another type throws.
        /// </summary>
        private Dictionary<string, System.Object> m_config;
        public ChangeCopingDistanceForm()
        {
            InitializeComponent();
            // Localization and F1 help are hooked up only at run time, not when the designer hosts
            // the form.
            if (!this.DesignMode)
            {
                Ac.Mui.Localization.SetControlsText(this);
                this.HelpRequested += OpenHelp;
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before the dictionaries
        /// are stored.
        /// </summary>
        public ChangeCopingDistanceForm(Dictionary<string, System.Object> paramsDictionary, Dictionary<string, System.Object> config) : this()
        {
            this.m_params = paramsDictionary;
            this.m_config = config;
        }

        #region Handles & Control Events

        private void OK_Button_Click(System.Object sender, System.EventArgs e)
        {
            if (!CheckFields(true))
            {
                return;
            }
            FormConfiguration.GetControlValues(ref m_params, m_paramsCorrelation);
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private bool CheckFields(bool showError)
        {
            var ret = true;
            // The non-short-circuit & checks and reports both boxes even when the first one fails.
            ret = ret & CheckField(this.TextBoxCopingDistanceFrom, showError, false);
            ret = ret & CheckField(this.TextBoxCopingDistanceTo, showError, false);
            return ret;
        }

        private bool CheckField(TextBox ctrl, bool showError, bool forCalc)
        {
            const int decimals = 2;

            forCalc = false;
            // A hidden box counts as valid.
            if (!ctrl.Visible)
            {
                return true;
            }

            Microsoft.VisualBasic.TriState showMsgBox = Microsoft.VisualBasic.TriState.UseDefault;
            if (forCalc)
                showMsgBox = Microsoft.VisualBasic.TriState.False;
            if (showError)
                showMsgBox = Microsoft.VisualBasic.TriState.True;

            switch (ctrl.Name)
            {
                case "TextBoxCopingDistanceFrom":
                case "TextBoxCopingDistanceTo":
                    // Both boxes use 0 and 500 meters as bounds, each converted to the configured
                    // unit system and rounded to a whole value by Math.Round, with 2 passed as the
                    // decimal count.
                    return MyGUI.CheckNumber(ref ctrl, Math.Round(MyUnit.MetersToUserUnits(0, (string)m_config["Unit System"])), Math.Round(MyUnit.MetersToUserUnits(500, (string)m_config["Unit System"])), showMsgBox, decimals);
                default:
                    // Any other control name shows a warning, and the method then returns false.
                    Microsoft.VisualBasic.Interaction.MsgBox("Error: CheckField: field '" + ctrl.Name + "' not supported", Microsoft.VisualBasic.MsgBoxStyle.Exclamation, "CheckFieldError");
                    break;
            }

            return false;
        }

        #endregion

        #region Helper functions

        private void RefreshTextBoxes()
        {
            // Only the From box follows the checkbox state; the To box is not touched here.
            MyGUI.ReadOnlyField(ref this.TextBoxCopingDistanceFrom, this.checkBoxAll.Checked);
        }

        private void Cancel_Button_Click(System.Object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void TextBoxCopingDistanceFrom_Leave(System.Object sender, System.EventArgs e)
        {
            // Silent check; its result is discarded, so leaving an invalid box is never blocked.
            CheckField(TextBoxCopingDistanceFrom, false, false);
        }

        private void TextBoxCopingDistanceTo_Leave(System.Object sender, System.EventArgs e)
        {
            CheckField(TextBoxCopingDistanceTo, false, false);
        }

        private void CheckBoxAll_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            RefreshTextBoxes();
        }

        private void ChangeCopingDistance_Load(System.Object sender, System.EventArgs e)
        {
            m_paramsCorrelation = new Dictionary<string, System.Windows.Forms.Control>();
            m_paramsCorrelation["CopingDistanceFrom"] = TextBoxCopingDistanceFrom;
            m_paramsCorrelation["CopingDistanceTo"] = TextBoxCopingDistanceTo;
            m_paramsCorrelation["CopingDistanceAll"] = checkBoxAll;
            m_paramsCorrelation["CopingInAllProject"] = radioButtonInAllProject;
            m_paramsCorrelation["CopingInSelectedElements"] = radioButtonInSelectedElements;
            FormConfiguration.SetControlValues(m_params, m_paramsCorrelation);
            // Validates the loaded values without forcing error messages.
            CheckFields(false);
        }

        public void OpenHelp(object sender, HelpEventArgs hlpevent)
        {
            ConfigAppDomain.ShowHelp();
        }

        #endregion
    }
}
