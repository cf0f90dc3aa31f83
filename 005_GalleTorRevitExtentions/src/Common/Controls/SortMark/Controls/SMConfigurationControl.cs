using System;

using Ac.Mui;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls
{
    /// <summary>
    /// The row of saved configurations: the list and the buttons that save, copy, rename and delete one.
    /// The form that hosts it handles the buttons.
    /// </summary>
    public partial class SMConfigurationControl
    {
        public SMConfigurationControl()
        {
            InitializeComponent();
            Load += SMConfigurationControl_Load;
        }

        private void SMConfigurationControl_Load(object sender, EventArgs e)
        {
            Localization.SetControlsText(this);
        }
    }
}
