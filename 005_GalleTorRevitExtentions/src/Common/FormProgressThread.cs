/*
 * Thin wrappers over ProgressUtilities for a counted progress window: Start shows it with a
 * caption, ProgressInit sets the count, ProgressNext advances it by one, ProgressStatus changes
 * the text and Finish hides it. The window's state lives in ProgressUtilities, not here.
 */
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common
{
    /// <summary>
    /// A counted progress window for a long drawing job, shown through ProgressUtilities.
    /// </summary>
    public static class FormProgressThread
    {
        public static void Start(string caption)
        {
            ProgressUtilities.ShowProgress(caption, true);
        }

        public static void ProgressStatus(string status)
        {
            ProgressUtilities.SetStatus(status);
        }

        public static void ProgressInit(int maximum)
        {
            ProgressUtilities.InitCounter(maximum);
        }

        public static void ProgressNext()
        {
            ProgressUtilities.IncrementProgressCounter();
        }

        public static void Finish()
        {
            ProgressUtilities.Hide();
        }
    }
}
