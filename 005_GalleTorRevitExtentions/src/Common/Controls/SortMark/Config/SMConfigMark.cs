/*
 * Holds an ordered list of mark parts, each either literal text or a parameter, and copies them
 * into a row of WinForms controls. ToControls pairs the i-th control with the i-th part. A TextBox
 * takes the text of a Text part, and a ComboBox takes the selection of a Parameter part. Any other
 * pairing, and any control past the end of the list, is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Config
{
    [Serializable]
    public class SMConfigMark:List<SMConfigMarkPart>
    {
        public SMParameter Parameter;

        public SMConfigMark() { }

        public SMConfigMark(SMParameter param)
            : this()
        {
            this.Parameter = param;
        }


        /// <summary>
        /// Extra parts beyond the control count are ignored. With 3 controls and 2 parts, only the
        /// first two controls are written and the third keeps its current value.
        /// </summary>
        public void ToControls(List<Control> controls)
        {
            for (int i = 0; i <= controls.Count - 1; i++)
            {
                Control ctrl = controls[i];
                if (i < this.Count)
                {
                    SMConfigMarkPart part = this[i];
                    if (ctrl is TextBox)
                    {
                        if (part.Type == SMConfigMarkPart.PartType.Text)
                        {
                            TextBox txtPref = ctrl as TextBox;
                            // Both branches assign part.Text, so the box is overwritten even when
                            // the text is null or empty.
                            if (part.Text != null && !String.IsNullOrEmpty(part.Text))
                            {
                                txtPref.Text = part.Text;
                            }
                            else
                            {
                                txtPref.Text = part.Text;
                            }
                        }
                    }
                    else if (ctrl is ComboBox)
                    {
                        if (part.Type == SMConfigMarkPart.PartType.Parameter)
                        {
                            ComboBox cmbParams = ctrl as ComboBox;
                            if (part.Parameter != null)
                            {
                                // A new list item is built on each call, so selection relies on
                                // the combo box matching it against its existing items by
                                // equality.
                                cmbParams.SelectedItem = part.Parameter.ToListBoxItem();
                            }
                            else
                            {
                                cmbParams.SelectedItem = null;
                            }
                        }
                    }
                }
            }
        }


    }

    [Serializable]
    public class SMConfigMarkPart
    {
        /// <summary>
        /// A part made with the parameterless constructor keeps NotDefined, the enum's zero value,
        /// and ToControls writes it to neither kind of control.
        /// </summary>
        public enum PartType
        {
            NotDefined,
            Text, Parameter
        }

        public PartType Type;
        public SMParameter Parameter;
        public string Text;

        /// <summary>
        /// Leaves Type as NotDefined and both payload fields null until they are assigned.
        /// </summary>
        public SMConfigMarkPart() { }

        public SMConfigMarkPart(string text)
        {
            this.Type = PartType.Text;
            this.Text = text;
        }

        public SMConfigMarkPart(SMParameter parameter)
        {
            this.Type = SMConfigMarkPart.PartType.Parameter;
            this.Parameter = parameter;
        }
    }
}
