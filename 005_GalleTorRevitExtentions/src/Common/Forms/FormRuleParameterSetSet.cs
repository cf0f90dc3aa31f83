using System.Windows.Forms;
using Ac.Mui;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;

namespace GalleTor.Revit.Extentions.Common.Forms
{
    /// <summary>A configuration (rule parameter set set): its name and the sets it holds.</summary>
    public partial class FormRuleParameterSetSet : Form
    {
        public RuleParameterSetSet RuleParameterSetSet { get; private set; }

        public FormRuleParameterSetSet(RuleParameterSetSet ruleParameterSetSet)
        {
            InitializeComponent();
            Localization.SetControlsText(this);
            RuleParameterSetSet = ruleParameterSetSet;
            RefreshSets();
        }

        /// <summary>Shows the configuration's name and sets as they are now.</summary>
        public void RefreshSets()
        {
            Text = RuleParameterSetSet.Name;
            listBoxSets.Items.Clear();
            for (int i = 0; i < RuleParameterSetSet.RuleParameterSets.Count; i++)
                listBoxSets.Items.Add((i + 1).ToString());
        }
    }
}
