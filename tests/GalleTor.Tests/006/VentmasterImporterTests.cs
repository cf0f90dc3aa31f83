/*
 * Exercises the Ventmaster importer. It zips data folders into .rv5 archives, runs the insert,
 * update and open commands through TestHost with the file name and picks they should receive, and
 * checks the families, type parameters, connectors and linked drawing they produce. It also tests
 * the new-project view model against a service that only records its arguments, and it tests the
 * file data service's parsing directly. A registry entry for the Ventmaster open command is
 * written or removed per test, and one test changes the current thread's culture, which is why
 * parallel runs are switched off for the assembly.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.VentmasterImporter.Commands;
using GalleTor.VentmasterImporter.Service.ApplicationService;
using GalleTor.VentmasterImporter.Service.ApplicationService.Ventmaster;
using GalleTor.VentmasterImporter.Service.DataService;
using GalleTor.VentmasterImporter.UI.ViewModel;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalleTor.Tests.VentmasterImporter
{
    public class VentmasterImporterTests
    {
        /// <summary>
        /// Feet per millimetre, since Revit's internal length unit is the foot: 1400 mm is 1400 ×
        /// Mm ≈ 4.593 ft.
        /// </summary>
        const double Mm = 1 / 304.8;

        static string MakeRv5(string folder)
        {
            // Each archive goes in its own fresh temp folder; CreateFromDirectory stores the
            // folder's contents at the archive root, without the folder name.
            var rv5 = Path.Combine(TestHost.TempFolder(), folder + ".rv5");
            ZipFile.CreateFromDirectory(TestHost.Data(folder), rv5);
            return rv5;
        }

        static void RegisterVentmaster(bool register)
        {
            // Removing the key tree first, with false so that a missing key is no error, leaves
            // exactly the state asked for whatever earlier tests did.
            Registry.ClassesRoot.DeleteSubKeyTree("VentmasterV5", false);
            if (register)
                using (var key = Registry.ClassesRoot.CreateSubKey(@"VentmasterV5\shell\open\command"))
                    key.SetValue("", "\"" + Path.Combine(Path.GetDirectoryName(typeof(TestHost).Assembly.Location), "Ventmaster.exe") + "\" \"%1\"");
        }

        [Fact]
        public void InsertTwoAhusLoadsBothFamiliesWithTheirParameters()
        {
            var rv5 = MakeRv5("TwoAhus");
            // FileToOpen is what TestHost types into the command's open-file dialog.
            using (var host = new TestHost(TestHost.Data("project.xml")) { FileToOpen = rv5 })
            {
                Assert.Equal(Result.Succeeded, host.Run(new InsertAhuFromFileCommand()));
                // The whole run shows exactly one message box, captioned Loaded.
                Assert.Equal(new[] { "Loaded" }, host.Captions);

                var saved = Path.Combine(TestHost.TempFolder(), "out.xml");
                // Saving and reopening checks what the document keeps, not just what the command
                // left in memory.
                host.Document.SaveAs(saved);
                var doc = host.UiApp.Application.OpenDocumentFile(saved);
                var families = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().OrderBy(f => f.Name).ToList();
                // Ordering by name makes families[1] AHU-2.
                Assert.Equal(new[] { "AHU-1", "AHU-2" }, families.Select(f => f.Name));

                var symbol = (FamilySymbol)doc.GetElement(families[1].GetFamilySymbolIds().Single());
                Assert.Equal(1400 * Mm, symbol.LookupParameter("AHU Width").AsDouble(), 9);
                // Flow is given in cubic metres per hour; dividing by 3600 gives per second, and
                // 35.3146667 cubic feet per cubic metre converts to Revit's units: 5400 → 1.5 →
                // about 52.97.
                Assert.Equal(5400 / 3600.0 * 35.3146667, symbol.LookupParameter("AHU Supply Air Flow").AsDouble(), 4);
                Assert.Equal(rv5, symbol.LookupParameter("VentMaster File Path").AsString());
                Assert.Equal(1, symbol.LookupParameter("Ecodesign 2016").AsInteger());
                Assert.Equal("61.5 58 55", symbol.LookupParameter("AHU Sound Generation dB").AsString());
                Assert.Equal(28 * Mm, symbol.LookupParameter("Heating supply Diameter").AsDouble(), 9);

                // The family holds the connectors and the linked drawing.
                var familyDoc = doc.EditFamily(families[1]);
                var connectors = new FilteredElementCollector(familyDoc).OfClass(typeof(ConnectorElement)).Cast<ConnectorElement>().ToList();
                // Of the three connectors exactly one is rectangular: the supply, 600 mm wide at
                // (3000, 500, 600) mm.
                Assert.Equal(3, connectors.Count);
                var supply = connectors.Single(c => c.Shape == ConnectorProfileType.Rectangular);
                Assert.Equal(600 * Mm, supply.get_Parameter(BuiltInParameter.RBS_CONNECTOR_WIDTH_PARAM).AsDouble(), 9);
                Assert.True(supply.Origin.IsAlmostEqualTo(new XYZ(3000, 500, 600) * Mm));
                Assert.Equal("AHU-2.dxf", new FilteredElementCollector(familyDoc).OfClass(typeof(ImportInstance)).Single().Name);
            }
        }

        [Fact]
        public void InsertOneAhuPlacesItAtThePickedPointAndUpdateReloadsIt()
        {
            var rv5 = MakeRv5("OneAhu");
            // The pick "3:4:0" is queued for the placement, and the instance lands at (3, 4, 0).
            using (var host = new TestHost(TestHost.Data("project.xml"), "3:4:0") { FileToOpen = rv5 })
            {
                Assert.Equal(Result.Succeeded, host.Run(new InsertAhuFromFileCommand()));
                var instance = new FilteredElementCollector(host.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
                Assert.True(((LocationPoint)instance.Location).Point.IsAlmostEqualTo(new XYZ(3, 4, 0)));

                RegisterVentmaster(true);
                // Update takes its element from the next queued pick, here the placed instance's
                // id.
                host.UiApp.picks.Enqueue(instance.Id.ToString());
                Assert.Equal(Result.Succeeded, host.Run(new UpdateAhuCommand()));
                // There is still one family, so the update reloads the existing one instead of
                // adding another.
                Assert.Single(new FilteredElementCollector(host.Document).OfClass(typeof(Family)));
                Assert.Equal(rv5, instance.Symbol.LookupParameter("VentMaster File Path").AsString());

                // Escape at the pick cancels.
                Assert.Equal(Result.Cancelled, host.Run(new UpdateAhuCommand()));
            }
            RegisterVentmaster(false);
        }

        [Fact]
        public void UpdateRefusesAFamilyDocument()
        {
            // The document opened is the AHU family template itself, so the command meets a family
            // document.
            using (var host = new TestHost(Path.Combine(Path.GetDirectoryName(typeof(TestHost).Assembly.Location), "library", "AHU.rft")))
            {
                Assert.Equal(Result.Cancelled, host.Run(new UpdateAhuCommand()));
                Assert.Equal(new[] { "Not allowed" }, host.Captions);
            }
        }

        [Fact]
        public void OpenVentmasterAnswersNotFoundWithoutVentmasterAndElseReachesItsDialog()
        {
            RegisterVentmaster(false);
            using (var host = new TestHost(TestHost.Data("project.xml")))
            {
                // With no VentmasterV5 key the command fails and shows a Not found message.
                Assert.Equal(Result.Failed, host.Run(new OpenVentmasterCommand()));
                Assert.Equal(new[] { "Not found" }, host.Captions);

                // Mono has no WPF, so the dialog itself cannot load here.
                RegisterVentmaster(true);
                // Once the key is registered, the command gets as far as building its WPF dialog,
                // and the failure to load PresentationFramework shows it got there.
                var error = Assert.ThrowsAny<System.Exception>(() => host.Run(new OpenVentmasterCommand()));
                Assert.Contains("PresentationFramework", error.Message);
            }
            RegisterVentmaster(false);
        }

        /// <summary>
        /// Records the arguments of the last Start and reports success without launching anything;
        /// waitForExit is ignored.
        /// </summary>
        class RecordingService : IApplicationService
        {
            public object[] Arguments;
            public bool Start(bool waitForExit, params object[] parameters) { Arguments = parameters; return true; }
        }

        [Fact]
        public void NewProjectDialogOpensOnlyWithANameAndAType()
        {
            var service = new RecordingService();
            var viewModel = new InsertAhuViewModel(service);
            bool closed = false;
            viewModel.CloseRequest += () => closed = true;
            // OpenCommand needs both a project name and an AHU type; either one alone leaves it
            // disabled.
            Assert.False(viewModel.OpenCommand.CanExecute(null));
            viewModel.ProjectName = "Office \"B\"";
            Assert.False(viewModel.OpenCommand.CanExecute(null));
            viewModel.SelectedAhuType = rvAhuType.Compact;
            Assert.True(viewModel.OpenCommand.CanExecute(null));

            // Executing raises CloseRequest and passes the arguments to the service; quotation
            // marks are stripped from the name, so Office "B" becomes Office B inside the
            // argument's own quotes, and argument 1 is not checked.
            viewModel.OpenCommand.Execute(null);
            Assert.True(closed);
            Assert.Equal("-rvcmd=\"new\"", service.Arguments[0]);
            Assert.Equal("-rvvmfilename=\"Office B\"", service.Arguments[2]);
            Assert.Equal("-rvahutype=\"Compact\"", service.Arguments[3]);
        }

        [Fact]
        public void AFileWithAnUnknownUnitFailsWhole()
        {
            var folder = TestHost.TempFolder();
            // Renaming every DUT_PASCALS to DUT_PASCAL gives the file a unit the reader does not
            // know, with the rest of the file unchanged.
            var xml = File.ReadAllText(TestHost.Data("OneAhu/AHU-3.xml")).Replace("DUT_PASCALS", "DUT_PASCAL");
            File.WriteAllText(Path.Combine(folder, "AHU-3.xml"), xml);
            var rv5 = Path.Combine(TestHost.TempFolder(), "bad.rv5");
            ZipFile.CreateFromDirectory(folder, rv5);
            // One unknown unit makes GetData return null for the whole archive rather than a
            // partial result.
            Assert.Null(VentmasterFileDataService.Service.GetData(rv5));
        }
    

        [Fact]
        public void NumbersAreReadWithADotInAnyCultureAndADxfBesideItsXmlIsLinked()
        {
            var rv5 = Path.Combine(TestHost.TempFolder(), "sub.rv5");
            // Both files go under units/ in the archive, so the reader must find an XML file below
            // the root with the DXF beside it.
            using (var zip = ZipFile.Open(rv5, ZipArchiveMode.Create))
                foreach (var file in new[] { "AHU-3.xml", "AHU-3.dxf" })
                    zip.CreateEntryFromFile(TestHost.Data("OneAhu/" + file), "units/" + file);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // German culture uses a comma as the decimal separator, so values read with the
            // current culture would not come out as 61.5 or 12500.5.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var ahu = VentmasterFileDataService.Service.GetData(rv5).Single();
                Assert.Equal(new[] { 61.5, 58, 55 }, ahu.SoundGeneration);
                Assert.Equal(12500.5, ahu.Price);

                // A new family document from the AHU template gives LoadAhuDxf a target to link
                // into.
                var familyDoc = new Autodesk.Revit.ApplicationServices.Application().NewFamilyDocument(
                    Path.Combine(Path.GetDirectoryName(typeof(TestHost).Assembly.Location), "library", "AHU.rft"));
                // A file of the user's under the drawing's name beside the archive is left as it was.
                var mine = Path.Combine(Path.GetDirectoryName(rv5), ahu.DxfFullName);
                Directory.CreateDirectory(Path.GetDirectoryName(mine));
                File.WriteAllText(mine, "mine");
                using (var t = new Transaction(familyDoc, "link"))
                {
                    // The link needs an open transaction, which is never committed, since the test
                    // only checks that a link comes back.
                    t.Start();
                    Assert.NotNull(VentmasterFileDataService.Service.LoadAhuDxf(rv5, ahu.DxfFullName, ImportUnit.Millimeter, familyDoc));
                }
                Assert.Equal("mine", File.ReadAllText(mine));
            }
            finally
            {
                // Restoring the culture in finally keeps de-DE out of later tests on the same
                // thread.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
