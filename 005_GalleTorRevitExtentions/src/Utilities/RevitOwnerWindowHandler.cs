using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Utilities
{
    /// <summary>The main window of the Revit process, as the owner of the add-in's dialogs.</summary>
    public class RevitOwnerWindowHandler : IWin32Window
    {
        public IntPtr Handle => Process.GetCurrentProcess().MainWindowHandle;
    }
}
