/*
 * Runs the room-area and gravity-point commands through TestHost on the test data and checks the
 * parameters they write and the error report they leave. The room tests first run the
 * configuration command, whose form the host's Fill callback fills, and then run the opening-area
 * or floor-level command on the stored settings. The gravity tests either feed the static
 * GravityPointErrorLoger directly or let the command fill it. They then read the counts back
 * through a new GravityPointErrorLogerVM. Because the logger's lists are static, the tests replace
 * LogItems before the runs they count.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Commands;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;
using GalleTor.Revit.Extentions.GravityPoint;
using GalleTor.Revit.Extentions.Utilities;
using Tallenex.Revit.Extensions.Forms.GravityPointErrorReport;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    // areas.xml: rooms A (0..20 x 0..20) and B (20..40 x 0..20); door D1 between them, door D2 from B outside
    // (3 x 7 ft), windows W1 and W2 from A outside (4 x 5 ft); floor layers parquet 0.05, screed 0.2, concrete 0.66
    // ft with its top at 0.
    public class AreasAndGravityTests
    {
        /// <summary>
        /// Reads a parameter's internal double from the element with the given id; lengths are in
        /// feet.
        /// </summary>
        static double Value(Document doc, int id, string name) => doc.GetElement(new ElementId(id)).LookupParameter(name).AsDouble();

        // The configuration through its form: the three room parameters and concrete as the rough floor's material.
        static TestHost ConfiguredHost()
        {
            // Deletes the stored configuration so that the form opens without settings left by an
            // earlier test.
            File.Delete(ApplicationData.GetFileName("_AreasCalculator5", false));
            var host = new TestHost(TestHost.Data("areas.xml"));
            // Fill is given each form the command shows; only the rule-parameter form is filled,
            // and any other form passes unchanged.
            host.Fill = form =>
            {
                var f = form as FormExtendedRuleParameters;
                if (f == null) return;
                foreach (DataGridViewRow row in f.dgData.Rows)
                {
                    var rp = (RuleParameter)row.Cells["RuleParameter"].Value;
                    if (rp.Name == "RoomParameter") row.Cells["Value"].Value = "Opening Area";
                    if (rp.Name == "RoomParameter4FloorAltitude") row.Cells["Value"].Value = "Floor Top";
                    if (rp.Name == "RoomParameter4FloorAltitudeRough") row.Cells["Value"].Value = "Floor Rough";
                    // The material is a list choice, so it is set on the parameter's data source
                    // rather than in the Value cell.
                    if (rp.Name == "FloorsMaterial") rp.DataSource.ValueStrings = new[] { "Concrete" }.ToList();
                }
            };
            Assert.Equal(Result.Succeeded, host.Run(new RoomAreasConfigurationCommand()));
            // Cleared so that this callback does not fill the forms of the commands run
            // afterwards.
            host.Fill = null;
            return host;
        }

        [Fact]
        public void OpeningAreasCountOnlyOpeningsWithOneRoomSide()
        {
            using (var host = ConfiguredHost())
            {
                Assert.Equal(Result.Succeeded, host.Run(new RoomOpeningAreasCommand()));
                // A: W1 and W2 (2 x 4 x 5); B: D2 (3 x 7); D1 joins two rooms and counts for neither.
                Assert.Equal(40, Value(host.Document, 131, "Opening Area"), 6);
                Assert.Equal(21, Value(host.Document, 132, "Opening Area"), 6);
            }
        }

        [Fact]
        public void FloorLevelsAreTheTopAndTheLevelBelowTheLayersAboveTheMaterial()
        {
            using (var host = ConfiguredHost())
            {
                Assert.Equal(Result.Succeeded, host.Run(new RoomFloorLevelsCommand()));
                Assert.Equal(0, Value(host.Document, 131, "Floor Top"), 6);
                // The rough level is the top minus the layers above the concrete: 0 - (0.05 + 0.2)
                // = -0.25. Room B gets the same value.
                Assert.Equal(-0.25, Value(host.Document, 131, "Floor Rough"), 6);
                Assert.Equal(-0.25, Value(host.Document, 132, "Floor Rough"), 6);
            }
        }

        /// <summary>
        /// Used as the third tuple item; the name of its member, Material, becomes the log item's
        /// MissingComponent.
        /// </summary>
        enum Missing { Material }

        [Fact]
        public void GravityPointReportCountsCreatedPointsAndElementsWithProblems()
        {
            using (var host = new TestHost(TestHost.Data("areas.xml")))
            {
                var doc = host.Document;
                // The logger's state is static, so it is replaced here before anything is logged.
                GravityPointErrorLoger.LogItems = new System.Collections.Generic.List<AssemblyErrorLogItem>();
                GravityPointErrorLoger.SDCName = "Std";
                GravityPointErrorLoger.SDCNames = new System.Collections.Generic.List<string> { "Std", "Std" };
                // Two created assemblies, read back below as CreatedUpdatedCount 2.
                GravityPointErrorLoger.Log(ReportItemType.AssemblyCreated);
                GravityPointErrorLoger.Log(ReportItemType.AssemblyCreated);
                var wall = doc.GetElement(new ElementId(101));
                // Door 122 lacks a material twice (once per run over its host), window 123 once.
                GravityPointErrorLoger.Log(ReportItemType.CalculateAssemblyWeightFailed, System.Tuple.Create(new ElementId(122), (FamilyInstance)doc.GetElement(new ElementId(122)), Missing.Material), wall);
                GravityPointErrorLoger.Log(ReportItemType.CalculateAssemblyWeightFailed, System.Tuple.Create(new ElementId(122), (FamilyInstance)doc.GetElement(new ElementId(122)), Missing.Material), wall);
                GravityPointErrorLoger.Log(ReportItemType.CalculateAssemblyWeightFailed, System.Tuple.Create(new ElementId(123), (FamilyInstance)doc.GetElement(new ElementId(123)), Missing.Material), null);

                var vm = new GravityPointErrorLogerVM();
                Assert.Equal(2, vm.CreatedUpdatedCount);
                Assert.Equal(2, vm.OkCount);
                // WarningCount is 2 although three items are logged, because door 122 appears
                // twice.
                Assert.Equal(2, vm.WarningCount);
                Assert.Equal("Std", vm.SDCName);
                Assert.Equal(doc.Title, vm.ProjectName);
                Assert.Equal(3, vm.LogItems.Count);
                Assert.Equal("Material", vm.LogItems[0].MissingComponent);
                // The wall passed as the failure's last argument becomes the item's parent id.
                Assert.Equal(101, vm.LogItems[0].ParentElementIdInteger);
            }
        }

        // gravity.xml: concrete wall 101 (100 ft³, 2400 kg/m³), steel beam 121 (5 ft³, 77 kN/m³ read as 7700 kg/m³),
        // block 131 without a material.
        [Fact]
        public void GravityPointsSitAtTheCentroidsWithTheMassesAndTheReportListsTheElementWithoutMaterial()
        {
            using (var host = new TestHost(TestHost.Data("gravity.xml")))
            {
                var doc = host.Document;
                // The command works on the current selection: the wall and the beam, but not the
                // block.
                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new[] { new ElementId(101), new ElementId(121) });
                Assert.Equal(Result.Succeeded, host.Run(new GravityPointCommand()));
                // The markers are the instances of the M_Gravity_Center family, read back through
                // their location points.
                var markers = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                    .Where(i => i.Symbol.Family.Name == "M_Gravity_Center").Select(i => ((LocationPoint)i.Location).Point).ToList();
                Assert.Equal(2, markers.Count);
                Assert.Contains(markers, p => p.IsAlmostEqualTo(new XYZ(5, 0, 5)));
                Assert.Contains(markers, p => p.IsAlmostEqualTo(new XYZ(5, 5, 10.5)));
                // Masses in kg come from volumes in ft³: 0.3048³ ≈ 0.0283168 m³ per ft³, so the
                // wall weighs about 2400 × 100 × 0.0283168 ≈ 6796 kg.
                double cubicMetresPerCubicFoot = 0.3048 * 0.3048 * 0.3048;
                Assert.Equal(2400 * 100 * cubicMetresPerCubicFoot, Value(doc, 101, "Element Mass"), 6);
                // With the wall alone, Assembly Mass equals its Element Mass.
                Assert.Equal(2400 * 100 * cubicMetresPerCubicFoot, Value(doc, 101, "Assembly Mass"), 6);
                // About 7700 × 5 × 0.0283168 ≈ 1090 kg.
                Assert.Equal(7700 * 5 * cubicMetresPerCubicFoot, Value(doc, 121, "Element Mass"), 6);

                // The report of a run over the beam and the block: one point created, the block lacking its material.
                GravityPointErrorLoger.LogItems = new List<AssemblyErrorLogItem>();
                // The manager runs inside a started transaction that is then rolled back. The log
                // entries remain, since the list lives outside the document.
                using (var transaction = new Transaction(doc, "Gravity points"))
                {
                    transaction.Start();
                    var elements = new List<Element> { doc.GetElement(new ElementId(121)), doc.GetElement(new ElementId(131)) };
                    new GravityPointManager(host.UiApp, "", false, "", elements).InsertGravityPointByMassMulti(host.UiApp, transaction, false);
                    transaction.RollBack();
                }
                var vm = new GravityPointErrorLogerVM();
                Assert.Equal(1, vm.CreatedUpdatedCount);
                Assert.Equal(1, vm.WarningCount);
                Assert.Equal(131, vm.LogItems.Single().ElementIdInteger);
                Assert.Equal("Material", vm.LogItems.Single().MissingComponent);
            }
        }

        // The blocks X1 and X2 can't be weighed; "Show them?" answered Yes, they are listed in a window that Revit's
        // Idling opens, owned by Revit's main window; Show selects the picked row's element, Close closes the list.
        [Fact]
        public void ElementsThatCantBeWeighedAreListedOnIdlingAndShown()
        {
            using (var host = new TestHost(TestHost.Data("gravity.xml")))
            {
                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new[] { new ElementId(131), new ElementId(132) });
                // The result is not checked here; the list shows up only once Idling is raised
                // next.
                host.Run(new GravityPointCommand());
                host.UiApp.RaiseIdling();
                var list = Application.OpenForms.OfType<GalleTor.Utilities.FormShowData>().Single();
                Assert.Equal(new[] { 131, 132 }, list.dataGrid.Rows.Cast<DataGridViewRow>().Select(r => (int)r.Cells["Id"].Value));

                list.dataGrid.ClearSelection();
                // The second row, block 132, is the one picked for Show.
                list.dataGrid.Rows[1].Selected = true;
                ((Button)list.Controls.Find("buttonShowElement", true).Single()).PerformClick();
                Assert.Equal(new[] { 132 }, host.UiApp.ActiveUIDocument.Selection.GetElementIds().Select(id => id.IntegerValue));
                list.buttonCancel.PerformClick();
                // The closed list is checked only after one more Idling pass.
                host.UiApp.RaiseIdling();
                Assert.Empty(Application.OpenForms.OfType<GalleTor.Utilities.FormShowData>());
            }
        }
    }
}
