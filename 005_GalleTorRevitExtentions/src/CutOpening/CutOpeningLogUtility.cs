using System.Windows.Forms;
using Autodesk.Revit.DB;
using Ac.Mui;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Openings;

namespace GalleTor.Revit.Extentions.CutOpening
{
    /// <summary>The cut-opening analysis' messages: the elements left out, with why, in the Logger.</summary>
    public static class CutOpeningLogUtility
    {
        /// <summary>
        /// After an interference report was read: false, with a message, when it held no pairs or none whose host
        /// is supported; true otherwise.
        /// </summary>
        public static bool ShowLoggerFromReadHTML(IWin32Window owner, int readPairsCount, bool notSupportedHostElements, string caption)
        {
            string message = null;
            if (readPairsCount == 0)
                message = Localization.GetString("messageNoPairsRead", "No interference was read from the report.");
            else if (notSupportedHostElements)
                message = Localization.GetString("messageNotSupportedHost", "The hosts of the report's elements are not supported.");
            if (message == null)
                return true;
            MessageBox.Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>Shows the Logger's entries (the elements left out and why) under the title.</summary>
        public static void ShowLogger(IWin32Window owner, string title, string caption)
        {
            Logger.Show(string.IsNullOrEmpty(title) ? caption : title);
        }

        /// <summary>Logs the element with the reason's message, unless the reason means it was not left out.</summary>
        public static void WriteLineIfNeeded(ExcludeReason reason, Element element)
        {
            if (reason == ExcludeReason.None || reason == ExcludeReason.NotExcluded || reason == ExcludeReason.Unknown)
                return;
            Logger.WriteLine(GlobalParametersOpenings.GetExcludeReasonMessage(reason), element);
        }
    }
}
