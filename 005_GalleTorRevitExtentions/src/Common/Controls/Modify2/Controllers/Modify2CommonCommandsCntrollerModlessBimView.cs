/*
 * Supplies a Modify2CommonCommandsCntroller subtype whose InitController override has an empty
 * body.
 */
namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    using System.Windows.Forms;
    using Ac.Mui;
    using GalleTor.Revit.Extentions;
    using GalleTor.Revit.Extentions.Utilities;
    using Autodesk.Revit.DB;
    using GalleTor.Revit.Extentions.Common.Controls.Modify2;
    public class Modify2CommonCommandsCntrollerModlessBimView : Modify2CommonCommandsCntroller
    {
        /// <summary>
        /// The empty body means a call on this type changes nothing on the passed browser.
        /// </summary>
        public override void InitController(ref ElementBrowserModify2 elementBrowser)
        {
        }
    }
}
