using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Utilities
{
    /// <summary>
    /// The main window of the Revit process, as the owner of the add-in's dialogs: the process's main window, or
    /// where that gives none, Revit's main window as its UI framework knows it.
    /// </summary>
    public class RevitOwnerWindowHandler : IWin32Window
    {
        public IntPtr Handle
        {
            get
            {
                IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;
                return handle != IntPtr.Zero ? handle : Autodesk.Windows.ComponentManager.ApplicationWindow;
            }
        }
    }
}
