using System;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// The virtual grid's parameters (spacing, rounding, distance from the walls, elevation, largest counts) to
    /// edit, and whether to keep them as the defaults.
    /// </summary>
    public partial class VirtualGridParametersForm : Form
    {
        public VirtualGridParametersForm(VirtualGridInfoDefaults parameters, string caption)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            if (!string.IsNullOrEmpty(caption))
            {
                Text = caption;
            }
            propertyGridParameters.SelectedObject = parameters;
        }

        public bool SaveAsDefaults
        {
            get { return checkBoxSaveAsDefaults.Checked; }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
