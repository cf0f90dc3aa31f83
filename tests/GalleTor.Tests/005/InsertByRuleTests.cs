/*
 * Drives the insert-by-rule and smart-hanger commands through a TestHost on insertrule.xml and
 * checks what they write into the model. The radiator test selects three windows, runs the
 * command, and checks each radiator's type, host, position and facing. It also checks the
 * FactorTC, Flow and two pressure-drop parameters against values recomputed here, then that a
 * second run places nothing. A copy of the model marked imperial must make the command fail. The
 * hanger test opens the element browser, drives its context menu by reflection and reads back the
 * elevations that the menu item writes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.Calculate.Heating;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.InsertElements.Commands;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Utilities;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    // insertrule.xml: spaces S1 (2000 W) and S2 (1500 W), windows W1 131 and W2 132 (1200 mm wide) in S1's south wall
    // 101, W3 133 in S2's wall 102; radiator types 61 (800 mm, 1200 W), 62 (1000 mm, 1500 W), 63 (1400 mm, 2100 W) at
    // 75/65/20 °C, exponent 1.3, designed for 70/55/20 °C (FactorTC = (42.06 / 50)^1.3 = 0.7986), Kv 0.9, valve 0.5.
    // Layout 3 (the default): of the types at least 75 % of the window's width (62, 63) the least powerful that gives
    // the window's share of its space's load: 1000 W each in S1 (62 gives 1198 W), 1500 W in S2 (63 gives 1677 W).
    public class InsertByRuleTests
    {
        /// <summary>
        /// Every mechanical-equipment instance, sorted by the X of its location point, so the lists
        /// asserted below line up in order of X: 5, 15 and 30 ft.
        /// </summary>
        static List<FamilyInstance> Radiators(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance))
            .OfCategory(BuiltInCategory.OST_MechanicalEquipment).Cast<FamilyInstance>().OrderBy(r => ((LocationPoint)r.Location).Point.X).ToList();

        /// <summary>
        /// Reads a double parameter by name; if the element has no such parameter, LookupParameter
        /// gives null and AsDouble throws.
        /// </summary>
        static double Value(Element e, string name) => e.LookupParameter(name).AsDouble();

        [Fact]
        public void UnderWindowsPowerPlacesARadiatorUnderEachWindowWithItsFlowAndPressureDrops()
        {
            using (var host = new TestHost(TestHost.Data("insertrule.xml")))
            {
                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new[] { 131, 132, 133 }.Select(i => new ElementId(i)).ToList());
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new InsertByRuleCommand()));
                // The command opens two dialogs, the type picker first, and the host keeps their
                // captions in that order.
                Assert.Equal(new[] { "Select family type", "Insert by rule" }, host.Captions);

                var radiators = Radiators(host.Document);
                // Ordered by X: 62 under W1 and W2 in S1 and 63 under W3 in S2, as the layout rule
                // in the class comment chooses.
                Assert.Equal(new[] { 62, 62, 63 }, radiators.Select(r => r.Symbol.Id.IntegerValue));
                Assert.Equal(new[] { 101, 101, 102 }, radiators.Select(r => r.Host.Id.IntegerValue));
                // 150 / 304.8 is 150 mm in feet, about 0.492 ft, the Z asserted for every
                // radiator.
                Assert.Equal(new[] { 5.0, 15.0, 30.0 }, radiators.Select(r => ((LocationPoint)r.Location).Point.X));
                Assert.All(radiators, r => Assert.Equal(150 / 304.8, ((LocationPoint)r.Location).Point.Z, 9));
                Assert.All(radiators, r => Assert.True(r.FacingOrientation.Y > 0.99));

                // 15 is the 70 − 55 design drop, and 15 / ln(50 / 35) ≈ 42.06 is its log-mean
                // excess over 20 °C. (42.06 / 50)^1.3 ≈ 0.7986.
                double factor = System.Math.Pow(15 / System.Math.Log(50.0 / 35) / 50, 1.3);
                // The power paired with each radiator is its type's catalogue output (62: 1500 W,
                // 63: 2100 W), not the window's share of the space load.
                foreach (var (radiator, watts) in radiators.Zip(new[] { 1500.0, 1500, 2100 }, (r, w) => (r, w)))
                {
                    Assert.Equal(factor, Value(radiator, "FactorTC"), 9);
                    // Flow in m³/h. For 1500 W: 1500 × 0.7986 / (4186000 × 15) × 3600 ≈ 0.0687.
                    double m3PerHour = watts * factor / (4186000 * 15) * 3600;
                    Assert.Equal(m3PerHour, UnitUtils.ConvertFromInternalUnits(Value(radiator, "Flow"), DisplayUnitType.DUT_CUBIC_METERS_PER_HOUR), 9);
                    // Both drops follow 100000 × (Q / Kv)² Pa, with Kv 0.9 for the radiator and
                    // 0.5 for the valve. For Q ≈ 0.0687 they are about 582 Pa and 1887 Pa.
                    Assert.Equal(100000 * System.Math.Pow(m3PerHour / 0.9, 2), UnitUtils.ConvertFromInternalUnits(Value(radiator, "PressureDropR"), DisplayUnitType.DUT_PASCALS), 6);
                    Assert.Equal(100000 * System.Math.Pow(m3PerHour / 0.5, 2), UnitUtils.ConvertFromInternalUnits(Value(radiator, "PressureDropV"), DisplayUnitType.DUT_PASCALS), 6);
                }

                // the radiators are kept by window, so a second run places none
                var kept = InsertedRadiatorDataPersistence.Init(host.Document, DocumentInfo.GetLinkedDocumentsInformation(host.Document), false);
                // Window 131 maps to the radiator with the lowest X, through the data the command
                // kept on the document.
                Assert.Equal(radiators[0].UniqueId, kept.GetRadiatorUid(host.Document.GetElement(new ElementId(131)), null));
                // The captions are cleared so the second run's dialogs are recorded on their own.
                host.Captions.Clear();
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new InsertByRuleCommand()));
                Assert.Equal(3, Radiators(host.Document).Count);
            }
        }

        [Fact]
        public void UnderWindowsPowerRefusesAnImperialProject()
        {
            string model = Path.Combine(TestHost.TempFolder(), "imperial.xml");
            // Copies the model to a temp file with units="IMPERIAL" added to its Document root.
            // The Replace only matches if the root tag is written exactly as given.
            File.WriteAllText(model, File.ReadAllText(TestHost.Data("insertrule.xml")).Replace("<Document kind=\"Project\">", "<Document kind=\"Project\" units=\"IMPERIAL\">"));
            using (var host = new TestHost(model, "101"))
            {
                // The command reports Failed and places no radiator in an imperial project.
                Assert.Equal(Autodesk.Revit.UI.Result.Failed, host.Run(new InsertByRuleCommand()));
                Assert.Empty(Radiators(host.Document));
            }
        }

        [Fact]
        public void SmartHangersWriteTheElevationAboveTheLevelOfTheirHost()
        {
            // Deleting the browser's stored files makes its grid start from the command's defaults
            // in each run.
            foreach (string name in new[] { "ElementBrowser_Generic Models.xml", "grouping_ElementBrowser_Generic Models.xml" })
                File.Delete(ApplicationData.GetFileName(name, false));
            using (var host = new TestHost(TestHost.Data("insertrule.xml")))
            {
                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new[] { new ElementId(160) }.ToList());
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new SmartHangersBrowserCommand()));
                // The command leaves its browser form open, and the last FormElementBrowser opened
                // is the one this test drives.
                var form = Application.OpenForms.OfType<FormElementBrowser>().Last();
                var browser = form.elementBrowser.bidBrowser;
                try
                {
                    var menu = browser.GridContextMenu;
                    // OnOpening is protected, so it is invoked by reflection to run the menu's
                    // opening logic before the visibility of its items is checked.
                    typeof(ToolStripDropDown).GetMethod("OnOpening", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { new System.ComponentModel.CancelEventArgs() });
                    Assert.False(menu.Items["menuItemCalculateElevations"].Visible);
                    var item = menu.Items["menuItemCalcElevationFromHostLevel"];
                    // The new item must sit right after the hidden elevation item.
                    Assert.Equal(menu.Items.IndexOf(menu.Items["menuItemCalculateElevations"]) + 1, menu.Items.IndexOf(item));

                    // one row selected: the whole category; the grid has no length column, so the parameter is asked for
                    browser.dataGridView.ClearSelection();
                    browser.dataGridView.Rows[0].Cells[0].Selected = true;
                    // Fill answers the parameter dialog by selecting only the Elevation From Host
                    // Level row, so the command writes that parameter.
                    host.Fill = f =>
                    {
                        var list = ((FormShowData)f).dataGrid;
                        list.ClearSelection();
                        list.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Parameter Name"].Value == "Elevation From Host Level").Selected = true;
                    };
                    // OnClick is protected as well; invoking it runs the item's handler as a user
                    // click would.
                    typeof(ToolStripItem).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, new object[] { System.EventArgs.Empty });
                    double Elevation(int id) => Value(host.Document.GetElement(new ElementId(id)), "Elevation From Host Level");
                    // Pumps messages until element 161's value is no longer 0, so the asserts
                    // below read the values the command wrote.
                    TestHost.Pump(() => Elevation(161) != 0);
                    // Hanger 160 gets −1 ft and 161 gets −1.5 ft, each relative to the level of
                    // its own host.
                    Assert.Equal(-1, Elevation(160), 9);
                    Assert.Equal(-1.5, Elevation(161), 9);
                }
                finally { form.Close(); }
            }
        }
    }
}
