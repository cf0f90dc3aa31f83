// Stand-in for the Revit API (UIApplication.Idling, IdlingEventArgs, UIDocument.ActiveView): Revit raises Idling
// when it has nothing else to do; here the host raises it from its message loop. The active view is the document's.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        public event EventHandler<IdlingEventArgs> Idling;

        internal bool HasIdlingHandlers => Idling != null;

        internal void RaiseIdling() => Idling?.Invoke(this, new IdlingEventArgs());
    }

    public partial class UIDocument
    {
        public View ActiveView => Document.ActiveView;
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs
    {
        internal IdlingEventArgs() { }
    }
}
