using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.InsertElements.InsertElements
{
    /// <summary>
    /// The insert-by-rule form: the family types to insert, the rules of the current one and the chosen rule's
    /// parameters. InsertElementsFormControler fills and reads it.
    /// </summary>
    public partial class InsertElementsForm : Form
    {
        public InsertElementsForm()
        {
            InitializeComponent();
            // the rules grid shows the rules table in its own columns (Id, RulesConfigurationItem, Name)
            dataGridViewRules.AutoGenerateColumns = false;
            Ac.Mui.Localization.SetControlsText(this);
        }
    }
}
