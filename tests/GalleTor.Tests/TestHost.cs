using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace GalleTor.Tests
{
    /// <summary>
    /// Plays the host and the user for a test: makes Revit's main window, opens a model through the Revit
    /// stand-in, queues the user's picks, and answers the dialogs a command shows (a file name typed into the
    /// open-file dialog, OK or Yes on a message box), recording the captions of the message boxes.
    /// </summary>
    sealed class TestHost : IDisposable
    {
        readonly Timer timer = new Timer { Interval = 100 };
        public readonly List<string> Captions = new List<string>();
        /// <summary>The texts of the message boxes answered (Mono's message box keeps its text in msgbox_text).</summary>
        public readonly List<string> Messages = new List<string>();
        public string FileToOpen;
        /// <summary>Fills a dialog (types the user's answer) before its OK is clicked.</summary>
        public Action<Form> Fill;
        public UIApplication UiApp { get; }
        public Document Document => UiApp.ActiveUIDocument.Document;

        // Revit's main window, the owner of the add-in's windows, as the host makes it.
        readonly Form mainWindow = new Form { Text = "Revit", StartPosition = FormStartPosition.Manual };

        public TestHost(string model, params string[] picks)
        {
            Autodesk.Windows.ComponentManager.ApplicationWindow = mainWindow.Handle;
            var app = new Autodesk.Revit.ApplicationServices.Application();
            UiApp = new UIApplication(app);
            UiApp.ActiveUIDocument = new UIDocument(UiApp, app.OpenDocumentFile(model));
            foreach (var pick in picks) UiApp.picks.Enqueue(pick);
            timer.Tick += (s, e) => Answer();
            timer.Start();
        }

        /// <summary>The message of the last command run.</summary>
        public string Message;

        public Result Run(IExternalCommand command)
        {
            Message = "";
            return command.Execute(new ExternalCommandData(UiApp), ref Message, new ElementSet());
        }

        void Answer()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                var buttons = All<Button>(form).ToList();
                var name = All<ComboBox>(form).FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                if (name != null && buttons.Any(b => b.Text.Replace("&", "") == "Open"))
                {
                    name.Text = FileToOpen;
                    buttons.First(b => b.Text.Replace("&", "") == "Open").PerformClick();
                }
                else if (buttons.Any(b => b.Text == "OK" || b.Text == "Yes"))
                {
                    Fill?.Invoke(form);
                    Captions.Add(form.Text);
                    if (form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(form) is string text)
                        Messages.Add(text);
                    buttons.First(b => b.Text == "OK" || b.Text == "Yes").PerformClick();
                }
            }
        }

        static IEnumerable<T> All<T>(Control c) where T : Control =>
            c.Controls.Cast<Control>().SelectMany(k => (k is T t ? new[] { t } : new T[0]).Concat(All<T>(k)));

        /// <summary>Runs the WinForms loop, where the host's queued tasks run, until the condition holds (5 s at most).</summary>
        public static void Pump(Func<bool> done)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Application.DoEvents();
        }

        public static string Data(string name) => Path.Combine(Path.GetDirectoryName(typeof(TestHost).Assembly.Location), "data", name);

        public static string TempFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "galletor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public void Dispose() { timer.Stop(); timer.Dispose(); mainWindow.Dispose(); }
    }
}
