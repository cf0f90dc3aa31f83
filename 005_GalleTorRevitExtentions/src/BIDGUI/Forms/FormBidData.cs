using System.Windows.Forms;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;

namespace GalleTor.Revit.Extentions.BIDGUI.Forms
{
    /// <summary>
    /// The window of the BID data grid.
    /// </summary>
    public partial class FormBidData : Form
    {
        public FormBidData()
        {
            InitializeComponent();
            bidData.OKClick += (sender, e) => Close();
            bidData.CancelClick += (sender, e) => Close();
        }
    }
}
