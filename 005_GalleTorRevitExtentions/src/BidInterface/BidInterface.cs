/*
 * Opens a TableDataFormatForm for a DataGridView and a Revit UIApplication through three static
 * entry points. All three show the form with ShowDialog, so each call blocks until the form
 * closes. They differ in whether a caption is passed, and in whether the form gets a task executor
 * looked up by name or gets null.
 */
using System.Windows.Forms;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Revit.Extentions.DrawDataTable;

namespace GalleTor.Revit.Extentions.BidInterface
{
    public class BidInterface
    {
        public static void DrawTable(DataGridView dgData, UIApplication uiApp,bool initTransaction4Modless)
        {
            TableDataFormatForm tableDataFormatForm = new TableDataFormatForm(dgData, uiApp,
                GalleTor.Revit.Extentions.TaskExecuteExtensions.TaskExecutor.GetModellesTaskExecutor("GalleTor.Revit.Extentions.Modeless_Task_Executor"));
            // Assigned after construction but before ShowDialog. Because ShowDialog blocks, a
            // value set after that line would only be stored once the form had already closed.
            tableDataFormatForm.initTransaction4Modless = initTransaction4Modless;
            tableDataFormatForm.ShowDialog();
        }

        public static void DrawTable(DataGridView dgData, UIApplication uiApp, string caption)
        {
            TableDataFormatForm tableDataFormatForm = new TableDataFormatForm(dgData, uiApp, caption, GalleTor.Revit.Extentions.TaskExecuteExtensions.TaskExecutor.GetModellesTaskExecutor("GalleTor.Revit.Extentions.Modeless_Task_Executor"));
            tableDataFormatForm.ShowDialog();
        }

        public static void DrawTableModal(DataGridView dgData, UIApplication uiApp, string caption)
        {
            TableDataFormatForm tableDataFormatForm = new TableDataFormatForm(dgData, uiApp, caption,null);
            tableDataFormatForm.ShowDialog();
        }
    }
}
