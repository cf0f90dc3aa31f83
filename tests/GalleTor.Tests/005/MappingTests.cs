/*
 * Runs the mapping command twice on mapping.xml through TestHost, with Fill callbacks that read
 * and edit its MODIFY2_Mapping dialog. The first run records the grid's rows and per-profile
 * columns, then picks the round fire damper for the Fire Wall 300 row. The saved mapping is read
 * back through MappingProjectInfoPersistance and queried per host and profile. The second run only
 * reads the Round cell of that row, to check that the saved pick is loaded into the dialog again.
 */
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.Commands;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.MappingUtilities.Forms;
using GalleTor.Revit.Extentions.MappingUtilities.Persistance;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    /// <summary>The type mapping, through its command on tests/data/mapping.xml.</summary>
    public class MappingTests
    {
        [Fact]
        public void APickedDamperTypeIsSavedOnTheProjectAndFoundForTheHostAndProfile()
        {
            // the dialog's working files start from the command's defaults
            foreach (string name in new[] { "SelectedParameters.xml", "grouping_SelectedParameters.xml" })
                System.IO.File.Delete(ApplicationData.GetFileName(name, false));
            using (var host = new TestHost(TestHost.Data("mapping.xml")))
            {
                string[] types = null, columns = null;
                // Fill gets the open dialog. The arrays captured here are asserted after Run
                // returns.
                host.Fill = f =>
                {
                    var form = (MODIFY2_Mapping)f;
                    var grid = form.elementBrowser.bidBrowser.dataGridView;
                    types = grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Type"].Value).ToArray();
                    // Each column is listed as its name followed by its candidate family-and-type
                    // entries, joined by commas.
                    columns = form.mappingColumnData.Select(c => c.AdditionalColumn.ColumnName + ": " + string.Join(", ", c.ElementsForColumn)).ToArray();
                    // the user picks the round damper for the fire wall
                    var row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Type"].Value == "Fire Wall 300");
                    var cell = row.Cells.OfType<DataGridViewComboBoxCell>().Single(c => c.OwningColumn.Name == "Round");
                    grid.CurrentCell = cell;
                    // The value set is the column's own entry object for Round Fire Damper, taken
                    // from the Round column's list.
                    cell.Value = form.mappingColumnData.Single(c => c.AdditionalColumn.ColumnName == "Round").ElementsForColumn.Single(m => m.Family == "Round Fire Damper");
                };
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new MappingCommand()));

                // the host types of the hosted dampers are the rows; a column per duct profile
                Assert.Equal(new[] { "Generic 200", "Fire Wall 300", "Slab 250" }, types);
                Assert.Equal(new[] { "Rectangular: Rectangular Fire Damper : 400x300, Rectangular Fire Damper : 600x400", "Round: Round Duct Filter : 315, Round Fire Damper : 315" }, columns);

                // InitIfExists reads the mapping stored under this schema name, field name and
                // GUID, so they must match the ones the command saves with.
                var mapping = MappingProjectInfoPersistance.InitIfExists(host.Document, "CutOpeningMappingDataSchema", "CutOpeningMappingDataField",
                    "Schema for CutOpening element types mapping", new System.Guid("A490E546-E9B4-4E22-98D1-7A069B7724C8")).GetMappingInfo();
                Element fireWall = host.Document.GetElement(new ElementId(202));
                // For host 202 and a round profile, the mapped damper is the one picked, and the
                // config resolves to family symbol 24.
                Assert.Equal("Round Fire Damper : 315", mapping.GetMappedDamperInfoByHostProfileShape(fireWall, (int)ConnectorProfileType.Round).FamilyAndType);
                Assert.Equal(24, mapping.GetFamilySymbolByConfig(host.Document, fireWall, (int)ConnectorProfileType.Round).Id.IntegerValue);
                // The same host with a rectangular profile, and host 201 with no pick, both give
                // null.
                Assert.Null(mapping.GetMappedDamperInfoByHostProfileShape(fireWall, (int)ConnectorProfileType.Rectangular));
                Assert.Null(mapping.GetMappedDamperInfoByHostProfileShape(host.Document.GetElement(new ElementId(201)), (int)ConnectorProfileType.Round));

                // opened again, the dialog shows the saved pick in its row
                string shown = null;
                host.Fill = f =>
                {
                    var grid = ((MODIFY2_Mapping)f).elementBrowser.bidBrowser.dataGridView;
                    var row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Type"].Value == "Fire Wall 300");
                    // FormattedValue is the text the combo cell shows, so this checks what the
                    // user sees rather than the stored object.
                    shown = row.Cells.OfType<DataGridViewComboBoxCell>().Single(c => c.OwningColumn.Name == "Round").FormattedValue?.ToString();
                };
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new MappingCommand()));
                Assert.Equal("Round Fire Damper : 315", shown);
            }
        }
    }
}
