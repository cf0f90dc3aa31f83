// Stand-in for Revit's UI framework (AdWindows, Autodesk.Windows.ComponentManager), kept in the Revit stand-in as
// the UI API is: the handle of Revit's main window, which the host sets when it starts.
using System;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        /// <summary>The handle of Revit's main window.</summary>
        public static IntPtr ApplicationWindow { get; internal set; }
    }
}
