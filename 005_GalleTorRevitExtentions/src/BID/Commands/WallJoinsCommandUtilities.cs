using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.BID.WallJoins;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.BID.Commands
{
    /// <summary>
    /// What the wall join commands share: the selected walls, and the default configuration files of
    /// library/WallJoins copied to the settings folder where they are missing.
    /// </summary>
    internal static class WallJoinsCommandUtilities
    {
        internal const string ConfigurationFileName = "WallJoinsConfiguration.xml";

        internal static List<Wall> GetSelectedWalls(UIApplication uiApp)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            return uiApp.ActiveUIDocument.Selection.GetElementIds().Select(id => doc.GetElement(id)).OfType<Wall>().ToList();
        }

        internal static void CopyDefaultConfigurations()
        {
            string library = Path.Combine(Path.GetDirectoryName(typeof(WallJoinsCommandUtilities).Assembly.Location), "library", "WallJoins");
            foreach (string fileName in new[] { ConfigurationFileName, WallJoinsManager.wallTypesXmlFileName })
            {
                string target = ApplicationData.GetFileName(fileName, ApplicationData.FileExistsAction.None);
                if (!File.Exists(target))
                    GalleTor.Utilities.InputOutputUtilities.CopyFile(Path.Combine(library, fileName), target);
            }
        }
    }
}
