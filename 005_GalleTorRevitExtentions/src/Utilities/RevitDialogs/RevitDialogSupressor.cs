/*
 * Revit dialogs are answered automatically by handlers shaped for the DialogBoxShowing event. A
 * static list holds the texts of two view-search messages in English, Russian and German. One
 * handler answers task dialogs whose message equals a listed text, and the other answers any
 * dialog with one fixed help id.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;



namespace GalleTor.Revit.Extentions.Utilities.RevitDialogs
{
    using System.Linq;

    public class RevitDialogSupressor
    {
        /// <summary>
        /// Filled by the static constructor before first use. Matching is exact string equality, so
        /// any change in wording or spacing, such as the double spaces in the English text, stops
        /// the match.
        /// </summary>
        public static List<string> supressDialogTexts = new List<string>();

        static RevitDialogSupressor()
        {
            List<string> s = new List<string>();
            s.Add("There is no open view that shows any of the highlighted elements.  Searching through the closed views to find a good view could take a long time.  Continue?");
            s.Add("No good view could be found.");

            s.Add("Не существует открытого вида, на котором отображаются какие-либо из выделенных элементов. Поиск подходящего вида среди закрытых может занять много времени. Продолжить?");
            s.Add("Невозможно подобрать подходящий вид.");

            s.Add("Es gibt keine geöffnete Ansicht, die alle hervorgehobenen Elemente anzeigt. Das Durchsuchen der geschlossenen Ansichten für eine gute Ansicht kann einige Zeit in Anspruch nehmen. Fortfahren?");
            s.Add("Es wurde keine gute Ansicht gefunden.");

            supressDialogTexts = s;
        }





        public static void Application_DialogBoxShowing_NoGoodViewFound(object sender, Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs e)
        {
            // Only task dialog arguments carry a Message to compare, so other dialog kinds are
            // left alone.
            if (e is TaskDialogShowingEventArgs) {
                var e2 = e as TaskDialogShowingEventArgs;
                
                if (supressDialogTexts.Any(x => x == e2.Message)) {
                    // A matching dialog is answered with its first command link.
                    e2.OverrideResult((int) TaskDialogResult.CommandLink1);
                }
            }
        }

        internal static void Application_DialogBoxShowing(object sender, Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs e)
        {
            try {
                // Any exception from reading the help id or overriding the result is ignored, and
                // the dialog then shows as usual.
                if (e.HelpId == 1211) {
                    e.OverrideResult((int) TaskDialogResult.Ok);
                }
            } catch {}
        }
    }
}
