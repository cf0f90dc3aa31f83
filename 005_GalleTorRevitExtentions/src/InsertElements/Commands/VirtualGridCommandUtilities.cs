using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.InsertElements.Commands
{
    internal static class VirtualGridCommandUtilities
    {
        internal static string LibraryPath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(VirtualGridCommandUtilities).Assembly.Location), "library"); }
        }

        /// <summary>The grid defaults of the library, copied to the user's folder where none are kept yet.</summary>
        internal static void CopyDefaults()
        {
            foreach (string fileName in new[] { VirtualGridInfoDefaults.spaceXmlFileName, VirtualGridInfoDefaults.wallXmlFileName })
            {
                string target = ApplicationData.GetFileName(fileName, ApplicationData.FileExistsAction.None);
                if (!File.Exists(target))
                    GalleTor.Utilities.InputOutputUtilities.CopyFile(Path.Combine(LibraryPath, "VirtualGrid", fileName), target);
            }
        }

        /// <summary>Runs the job in a transaction, kept when the job succeeds and rolled back otherwise.</summary>
        internal static Result InTransaction(UIApplication uiApp, string name, Func<Result> job)
        {
            using (Transaction transaction = new Transaction(uiApp.ActiveUIDocument.Document, name))
            {
                transaction.Start();
                Result result = job();
                if (result == Result.Succeeded)
                    transaction.Commit();
                else
                    transaction.RollBack();
                return result;
            }
        }
    }
}
