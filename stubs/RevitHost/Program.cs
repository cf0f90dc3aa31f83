// The host example: plays Revit's part in starting one add-in command. It makes Revit's main window, reads the
// add-in manifest, opens a model through the Revit stand-in, sets the selection and the pick list, calls Execute,
// prints the Result and message, runs the WinForms loop while a modeless form is open, an external event is
// queued or an Idling handler is subscribed (raising Idling on each round), prints the selection, and saves.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: RevitHost ADDIN-MANIFEST MODEL.xml COMMAND-CLASS [--select id,id] [--pick id|x:y:z,...] [--save OUT.xml]");
                return 2;
            }
            string Option(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();

            var manifest = XElement.Load(args[0]);
            var addIn = manifest.Elements("AddIn").FirstOrDefault(a => (string)a.Attribute("Type") == "Command"
                && ((string)a.Element("FullClassName") == args[2] || ((string)a.Element("FullClassName")).EndsWith("." + args[2])));
            if (addIn == null)
            {
                Console.Error.WriteLine("The manifest has no command " + args[2] + ".");
                return 2;
            }
            var assemblyPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[0])), ((string)addIn.Element("Assembly")).Replace('\\', '/'));
            var command = (IExternalCommand)Assembly.LoadFrom(assemblyPath).GetType((string)addIn.Element("FullClassName"), true).GetConstructor(Type.EmptyTypes).Invoke(null);

            // Revit's main window, the owner of the add-in's windows: created, not shown, so that those keep their places.
            var mainWindow = new System.Windows.Forms.Form { Text = "Revit", StartPosition = System.Windows.Forms.FormStartPosition.Manual };
            Autodesk.Windows.ComponentManager.ApplicationWindow = mainWindow.Handle;

            var application = new Application();
            var document = application.OpenDocumentFile(args[1]);
            var uiApplication = new UIApplication(application);
            uiApplication.ActiveUIDocument = new UIDocument(uiApplication, document);
            if (addIn.Element("AddInId") != null) uiApplication.ActiveAddInId = new AddInId(new Guid((string)addIn.Element("AddInId")));
            var select = Option("--select");
            if (select != null)
                uiApplication.ActiveUIDocument.Selection.SetElementIds(select.Split(',').Select(s => new ElementId(int.Parse(s))).ToList());
            foreach (var pick in (Option("--pick") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                uiApplication.picks.Enqueue(pick);

            string message = "";
            var result = command.Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet());
            Console.WriteLine("Result: " + result + (string.IsNullOrEmpty(message) ? "" : " (" + message + ")"));

            while (System.Windows.Forms.Application.OpenForms.Count > 0 || ExternalEvent.Queued > 0 || uiApplication.HasIdlingHandlers)
            {
                // Revit idles between the user's actions: its Idling handlers run; as in Revit, a handler's
                // exception is reported and the session goes on.
                try { uiApplication.RaiseIdling(); }
                catch (Exception e) { Console.WriteLine("Idling: " + e.GetType().Name + ": " + e.Message); }
                if (System.Windows.Forms.Application.OpenForms.Count > 0)
                    System.Windows.Forms.Application.Run(System.Windows.Forms.Application.OpenForms[0]);
                else
                    System.Windows.Forms.Application.DoEvents();
            }

            var selected = uiApplication.ActiveUIDocument.Selection.GetElementIds();
            if (selected.Count > 0)
                Console.WriteLine("Selected: " + string.Join(",", selected.Select(id => id.IntegerValue)));

            var save = Option("--save");
            if (save != null)
            {
                document.SaveAs(Path.GetFullPath(save), new SaveAsOptions { OverwriteExistingFile = true });
                Console.WriteLine("Saved " + save);
            }
            return result == Result.Failed ? 1 : 0;
        }
    }
}
