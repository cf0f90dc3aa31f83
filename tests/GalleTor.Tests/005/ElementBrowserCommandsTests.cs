/*
 * Runs the element browser command on browser.xml with door 105 selected, then uses the grid's
 * Uniformat flat classification menu item to write a picked code into the Comments cells that are
 * selected. Saved browser layouts and configuration folders are deleted first, so the browser
 * opens with its library grouping and columns and not with what an earlier run saved. The host's
 * Fill callback answers the picker dialog. Messages are pumped until the element change shows,
 * because the write reaches the document only after the click handler returns.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.Commands;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.UniformatClasificationReader;
using GalleTor.Revit.Extentions.Utilities;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    /// <summary>The element browser's grid commands (Modify2CommonCommandsCntroller), on tests/data/browser.xml.</summary>
    public class ElementBrowserCommandsTests
    {
                [Fact]
        public void UniformatFlatWritesThePickedCodeToTheSelectedColumnOfTheDoors()
        {
            // Both the layout file and the grouping file for Doors are removed, so nothing from an
            // earlier run changes which columns the grid has.
            foreach (string name in new[] { "ElementBrowser_Doors.xml", "grouping_ElementBrowser_Doors.xml" })
                File.Delete(ApplicationData.GetFileName(name, false));
            foreach (string folder in new[] { GlobalConstantsBid.Folder_MultiConfigurationController2, GlobalConstantsBid.Folder_MultiConfigurationController2_SFS })
                if (Directory.Exists(Path.Combine(ApplicationData.Folder, folder))) Directory.Delete(Path.Combine(ApplicationData.Folder, folder), true);
            using (var host = new TestHost(TestHost.Data("browser.xml")))
            {
                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new[] { new ElementId(105) }.ToList());
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new ElementBrowserCommand()));
                var form = Application.OpenForms.OfType<FormElementBrowser>().Last();
                var browser = form.elementBrowser.bidBrowser;
                try
                {
                    var rows = browser.dataGridView.Rows.Cast<DataGridViewRow>().ToList();
                    browser.dataGridView.ClearSelection();
                    // Only D11's and D12's Comments cells are targets, so door 112 must keep its
                    // own value.
                    rows.Single(r => (string)r.Cells["Mark"].Value == "D11").Cells["Comments"].Selected = true;
                    rows.Single(r => (string)r.Cells["Mark"].Value == "D12").Cells["Comments"].Selected = true;

                    // the flat picker lists the doors' entries; C1020 is picked
                    host.Fill = f =>
                    {
                        var grid = (DataGridView)f.Controls.Find("dataGridView", true).Single();
                        // The picker must list exactly B2030 and C1020, read from each row's Tag
                        // and sorted here so their order doesn't matter.
                        Assert.Equal(new[] { "B2030", "C1020" }, grid.Rows.Cast<DataGridViewRow>().Select(r => ((UniformatEntry)r.Tag).Code).OrderBy(c => c));
                        grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => ((UniformatEntry)r.Tag).Code == "C1020").Cells[0];
                    };
                    var classification = (ToolStripMenuItem)browser.GridContextMenu.Items["menuItemClassification"];
                    // a submenu's item clicks only when shown, so its Click is raised as the menu does
                    typeof(ToolStripItem).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(classification.DropDownItems["menuItemUniformatClassificationFlat"], new object[] { System.EventArgs.Empty });
                    string Comments(int id) => host.Document.GetElement(new ElementId(id)).LookupParameter("Comments").AsString();
                    // Pump waits until the first door shows the code, and the asserts below then
                    // check all three doors at once.
                    TestHost.Pump(() => Comments(105) == "C1020");
                    Assert.Equal(new[] { "C1020", "C1020", "north" }, new[] { 105, 106, 112 }.Select(Comments));
                    // The shown grid cell is checked as well, so both the element and the visible
                    // row must carry the new code.
                    Assert.Equal("C1020", browser.dataGridView.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Mark"].Value == "D12").Cells["Comments"].Value);
                }
                finally { form.Close(); }
            }
        }
    }
}
