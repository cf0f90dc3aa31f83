/*
 * Tests of the extension library's UI plumbing, each run against TestHost, which loads a model
 * from a data file and records the captions of the messages it answers. The tests drive real
 * WinForms loops: a task queued through the executor runs later in the loop, message boxes hide
 * and restore the progress window, a logger grid row selects its element, a dialog refuses an
 * out-of-range value, and a file browse control fills in a path. Some tests set static state (the
 * executor, the component display name, the logger hook) that later tests could see, so the logger
 * test resets its hook and disposes the logger on both sides.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Revit.Extentions.Utilities;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    public class ExtentionsUiTests
    {
        [Fact]
        public void AQueuedTaskRunsLaterInTheLoopAndCommits()
        {
            using (var host = new TestHost(TestHost.Data("elements.xml")))
            {
                var doc = host.Document;
                var height = doc.GetElement(new ElementId(11)).LookupParameter("Unconnected Height");
                // The test thread is the one Application.Run uses below, so loopThread is the
                // thread the task must report. taskThread stays 0 until the task runs, so it also
                // serves as a "has it run yet" flag.
                int enqueued = 0, loopThread = Thread.CurrentThread.ManagedThreadId, taskThread = 0;
                bool ranInline = true;
                // Counts each call and then invokes the action it is handed. The assertions below
                // expect exactly one call for one executed task.
                TaskExecutor.SetModellesTaskExecutor(enqueue => { enqueued++; enqueue(); }, "GalleTor.Tests.Executor");
                // The form runs under the WinForms loop, as the host does while a modeless form is open.
                var form = new Form();
                // Guard timer: if the task never closes the form, after 5000 ms it stops itself
                // and closes the form, so Application.Run returns and the asserts fail instead of
                // the test hanging.
                var limit = new System.Windows.Forms.Timer { Interval = 5000 };
                limit.Tick += (s, e) => { limit.Stop(); form.Close(); };
                form.Shown += (s, e) =>
                {
                    // Started on Shown so the limit counts from when the loop is running.
                    limit.Start();
                    TaskExecutor.ExecuteTaskModalOrModlessWithExternalEvent(() =>
                    {
                        taskThread = Thread.CurrentThread.ManagedThreadId;
                        using (var t = new Transaction(doc, "height"))
                        {
                            t.Start();
                            height.Set(15.0);
                            t.Commit();
                        }
                        form.Close();
                    }, "GalleTor.Tests.Executor");
                    // Read as soon as the call returns. If the task had run synchronously inside
                    // the call, taskThread would already be nonzero here.
                    ranInline = taskThread != 0;
                };
                // Blocks until the form is closed, either by the task or by the guard timer.
                Application.Run(form);
                limit.Dispose();
                // Together these show one enqueue, a task run after the call returned, and a task
                // run on the loop's thread.
                Assert.Equal(1, enqueued);
                Assert.False(ranInline);
                Assert.Equal(loopThread, taskThread);
                Assert.Equal(15, doc.GetElement(new ElementId(11)).LookupParameter("Unconnected Height").AsDouble());
                // The value reads back as 15, and the document is no longer modifiable, which
                // means the transaction was committed and closed rather than left open.
                Assert.False(doc.IsModifiable);
            }
        }

        [Fact]
        public void MessagesShowTheComponentNameAndHideTheProgressWindow()
        {
            using (var host = new TestHost(TestHost.Data("elements.xml")))
            {
                ConfigAppDomain.SetComponentDisplayName("GalleTor Test");
                ProgressUtilities.ShowProgressWithInit("Working", 3, true);
                Assert.True(ProgressUtilities.IsShown());
                // Hidden while the message shows and shown again after it when asked to.
                MessageBoxUtilities.ShowMessage1("Half done", continueHidedProgress: true);
                Assert.True(ProgressUtilities.IsShown());
                Assert.Equal(DialogResult.OK, MessageBoxUtilities.ShowMessage1OkCancel("Go on?"));
                // Without continueHidedProgress the progress window stays hidden after the
                // message.
                Assert.False(ProgressUtilities.IsShown());
                // There are two captions, one per message box, and each is the display name set
                // above.
                Assert.Equal(new[] { "GalleTor Test", "GalleTor Test" }, host.Captions);
            }
        }

        [Fact]
        public void PickingALoggedRowSelectsItsElement()
        {
            var doc = new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(TestHost.Data("elements.xml"));
            // The logger is disposed before and after the test, so rows from other tests don't
            // reach this grid and this test's rows don't leak out.
            Logger.Dispose();
            Logger.WriteLine("Wall 11 overlaps", doc.GetElement(new ElementId(11)));
            Logger.WriteLine("Wall 12 overlaps", doc.GetElement(new ElementId(12)));
            string caption = null;
            // The hook gets the form before it is shown. On Shown it selects row 1, which holds
            // wall 12, and closes the form, so ShowLoggerWithElementSelection returns without user
            // input.
            Logger.BeforeShow = form => form.Shown += (s, e) =>
            {
                caption = form.Text;
                form.dataGrid.ClearSelection();
                form.dataGrid.Rows[1].Selected = true;
                form.Close();
            };
            // Per the final assertion, this handler sets the document's selection to the element
            // of the selected row.
            Logger.ShowLoggerWithElementSelection("Walls", Logger.LoggerDataGrid_SelectionChanged);
            // Restores a no-op hook so later tests' logger forms are not auto-closed.
            Logger.BeforeShow = f => { };
            Logger.Dispose();
            // The form caption is the given title followed by a space and more text.
            Assert.StartsWith("Walls ", caption);
            Assert.Equal(new[] { 12 }, new UIDocument(doc).Selection.GetElementIds().Select(id => id.IntegerValue));
        }

        // The range is 0 to 500 m in the user's units, rounded: 0..500 metric, 0..1640 imperial.
        [Theory]
        [InlineData("Metric", "500", "500.00")]
        [InlineData("Metric", "500.01", null)]
        [InlineData("Imperial", "1640", "1640.00")]
        [InlineData("Imperial", "1641", null)]
        public void CopingDistanceOkKeepsTheDialogOpenOutOfRange(string unitSystem, string to, string stored)
        {
            // A null stored value marks a value the dialog must refuse.
            bool accepted = stored != null;
            using (var host = new TestHost(TestHost.Data("elements.xml")))
            {
                var values = new Dictionary<string, object> { ["CopingDistanceFrom"] = "0", ["CopingDistanceTo"] = to, ["CopingDistanceAll"] = false };
                var form = new ChangeCopingDistanceForm(values, new Dictionary<string, object> { ["Unit System"] = unitSystem });
                form.Show();
                ((Button)typeof(ChangeCopingDistanceForm).GetField("buttonOK", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
                // Lets queued window messages be handled before the form's state is read.
                Application.DoEvents();
                // When accepted, DialogResult is OK and the form hides. When refused, DialogResult
                // stays None and the form stays open.
                Assert.Equal(accepted ? DialogResult.OK : DialogResult.None, form.DialogResult);
                Assert.Equal(!accepted, form.Visible);
                // An accepted value is rewritten with two decimals, "500" to "500.00". A refused
                // one is left as typed.
                Assert.Equal(stored ?? to, (string)form.m_params["CopingDistanceTo"]);
                // A refusal shows one message, captioned with the text box's name, and an
                // acceptance shows none.
                Assert.Equal(accepted ? new string[0] : new[] { "TextBoxCopingDistanceTo" }, host.Captions);
                form.Dispose();
            }
        }

        [Fact]
        public void BrowseFillsThePathChosenInTheOpenFileDialog()
        {
            var file = TestHost.Data("elements.xml");
            // FileToOpen is the path the host answers the open-file dialog with.
            using (var host = new TestHost(file) { FileToOpen = file })
            using (var form = new Form())
            {
                var browse = new UCFileBrowse();
                form.Controls.Add(browse);
                form.Show();
                // The click opens the dialog, and the chosen path lands in the text box.
                browse.buttonBrowse.PerformClick();
                Assert.Equal(file, browse.textBoxPath.Text);
            }
        }
    }
}
