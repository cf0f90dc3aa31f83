using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Common.RulesConfiguration
{
    /// <summary>The rules grid, with the parameters of the current rule beside it.</summary>
    public partial class RuleParameterConfigurationControl : UserControl
    {
        public RuleParameterConfigurationControl()
        {
            InitializeComponent();
        }
    }
}
