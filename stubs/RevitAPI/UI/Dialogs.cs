// Stand-in for the Revit API (UIApplication.DialogBoxShowing, DialogBoxShowingEventArgs,
// TaskDialogShowingEventArgs, TaskDialogResult): before Revit shows a dialog, the session's handlers may
// answer it by overriding its result, and then it is not shown. The stand-in shows no dialogs of its own;
// the host side raises the event through ShowingDialog.
using System;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum TaskDialogResult { Ok = 1, CommandLink1 = 1001 }

    public partial class UIApplication
    {
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;

        /// <summary>Raises DialogBoxShowing: the result a handler gave, or null when the dialog is to be shown.</summary>
        internal int? ShowingDialog(DialogBoxShowingEventArgs e)
        {
            DialogBoxShowing?.Invoke(this, e);
            return e.result;
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class DialogBoxShowingEventArgs : EventArgs
    {
        internal int? result;
        internal DialogBoxShowingEventArgs(int helpId) { HelpId = helpId; }

        public int HelpId { get; }

        public bool OverrideResult(int resultCode)
        {
            result = resultCode;
            return true;
        }
    }

    public class TaskDialogShowingEventArgs : DialogBoxShowingEventArgs
    {
        internal TaskDialogShowingEventArgs(int helpId, string message) : base(helpId) { Message = message; }

        public string Message { get; }
    }
}
