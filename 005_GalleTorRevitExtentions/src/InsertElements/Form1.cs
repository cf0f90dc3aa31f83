/*
 * Empty Windows Forms window whose only content is the splitter laid out by InitializeComponent.
 */
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.InsertElements
{
	public partial class Form1 : Form
	{
		public Form1()
		{
			InitializeComponent();
		}
	}
}
