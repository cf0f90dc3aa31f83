using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Common.RulesConfiguration
{
    /// <summary>The rules grid of a controller in a dialog: OK keeps the rules.</summary>
    public partial class FormRuleParameterConfiguration : Form
    {
        public FormRuleParameterConfiguration()
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
        }
    }
}
