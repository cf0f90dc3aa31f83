using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Utilities
{
    /// <summary>A form that opens the add-in's help when F1 is pressed.</summary>
    public interface F1Help
    {
        void OpenHelp(object sender, HelpEventArgs hlpevent);
    }
}
