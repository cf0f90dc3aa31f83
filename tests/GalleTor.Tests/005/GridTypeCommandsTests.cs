/*
 * Drives four BID grid commands end to end. Each test resets the grid's working files for a
 * category, opens the grid on grid-commands.xml through BidDataGridTests.Open, and selects rows by
 * element id. It also sets host.Fill to answer the dialog the command shows, then calls the menu
 * handler directly with one shared menu item as sender. TestHost.Pump waits until the model shows
 * the change, and the asserts check the document, that no transaction is left open, the grid's
 * rows and that ExecuteUpdater is on. The form is closed in finally so a failed assert leaves no
 * grid open for the next test in the collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions;
using GalleTor.Revit.Extentions.BIDGUI.Commands;
using GalleTor.Revit.Extentions.BIDGUI.Forms;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Forms;
using GalleTor.Revit.Extentions.Migrate2013.Schedules;
using GalleTor.Revit.Extentions.UniformatClasificationReader;
using GalleTor.Revit.Extentions.UniformatClasificationReader.Forms;
using GalleTor.Revit.Extentions.Utilities;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    /// <summary>Alone: the grid's working files and configurations are the user's, shared with the other grid tests.</summary>
    [CollectionDefinition("Grid commands", DisableParallelization = true)]
    public class GridCommandsCollection { }

    /// <summary>
    /// The BID grid's type, classification, schedule and zone commands, clicked in the grid opened by its command
    /// on tests/data/grid-commands.xml; the host answers their dialogs.
    /// </summary>
    [Collection("Grid commands")]
    public class GridTypeCommandsTests
    {
        /// <summary>
        /// Finds the one row whose hidden ZALTEZAElementHid cell holds an ElementInfoCS with that
        /// id; Single throws if the id has no row or more than one, so a wrong id fails here rather
        /// than in an assert.
        /// </summary>
        static DataGridViewRow RowOf(UcBidData grid, int id) =>
            grid.dataGridView.Rows.Cast<DataGridViewRow>().Single(r => ((GalleTor.ElementExtentions.ElementInfoCS)r.Cells["ZALTEZAElementHid"].Value).Id == id);

        static void Select(UcBidData grid, params int[] ids)
        {
            // Cleared first so only the listed rows stay selected, since the commands act on the
            // grid's current selection.
            grid.dataGridView.ClearSelection();
            foreach (int id in ids)
                RowOf(grid, id).Selected = true;
        }

        static Element Get(Document doc, int id) => doc.GetElement(new ElementId(id));

        /// <summary>
        /// Searches all nested child controls; Single makes a missing or repeated control name fail
        /// at once.
        /// </summary>
        static T Find<T>(Control control, string name) where T : Control => (T)control.Controls.Find(name, true).Single();

        /// <summary>
        /// One menu item is passed as sender to every handler call in this class.
        /// </summary>
        static readonly ToolStripMenuItem Sender = new ToolStripMenuItem("Grid command");

        [Fact]
        public void ReplaceDoorChangesTheDoorsOfASelectionThatHoldsAWallToo()
        {
            // The grid is opened on door 53 and wall 41, two categories, so the multi-category
            // working files are the ones reset.
            BidDataGridTests.ResetWorkingFiles("_MultiCategoryConfig");
            using (var host = new TestHost(TestHost.Data("grid-commands.xml")))
            {
                var form = BidDataGridTests.Open(host, 53, 41);
                var grid = form.bidData;
                try
                {
                    Select(grid, 53, 41);
                    // The host calls Fill with each dialog it shows; only the type browser is
                    // answered, by picking the node 1000x2100 one level below a top node.
                    host.Fill = f =>
                    {
                        if (f is CategoryBrowserForm)
                        {
                            var types = Find<TreeView>(f, "treeViewTypes");
                            types.SelectedNode = types.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Text == "1000x2100");
                        }
                    };
                    grid.menuItemReplaceDoor_Click(Sender, EventArgs.Empty);
                    // Waits until door 53 has type 52, the type picked in the browser.
                    TestHost.Pump(() => Get(host.Document, 53).GetTypeId().IntegerValue == 52);

                    Assert.Equal(new[] { "Replace Door" }, host.Captions);
                    Assert.Equal(52, Get(host.Document, 53).GetTypeId().IntegerValue);
                    // Wall 41 was selected too but keeps type 40: only the door's type is
                    // replaced.
                    Assert.Equal(40, Get(host.Document, 41).GetTypeId().IntegerValue);
                    // No transaction is left open once the command is done.
                    Assert.False(host.Document.IsModifiable);
                    // The updater that refreshes the grid from model changes is on again after the
                    // command.
                    Assert.True(grid.ExecuteUpdater);
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void TheCcsClassPickedForARoomIsWrittenToItsNewSharedParameters()
        {
            BidDataGridTests.ResetWorkingFiles("Rooms");
            ApplicationData.GetFileName(GlobalConstantsBid.Prefix_CCSSpace + "Settings.xml", true);
            ApplicationData.GetFileName("C_S_P.txt", true);
            using (var host = new TestHost(TestHost.Data("grid-commands.xml")))
            {
                var form = BidDataGridTests.Open(host, 60);
                var grid = form.bidData;
                try
                {
                    Select(grid, 60);
                    // Passes the grid's selected row on to the project's selection before the
                    // command runs.
                    grid._elementViewControl.SelectElementsInProject();
                    host.Fill = f =>
                    {
                        if (f is FormCCSSpaceFunctionClassification)
                        {
                            var classes = Find<DataGridView>(f, "dataGridView");
                            // The class is chosen by making the BAA row's code cell the current
                            // cell.
                            classes.CurrentCell = classes.Rows.Cast<DataGridViewRow>()
                                .Single(r => (string)r.Cells[GlobalParameters.column_CCSSpaceClassCode].Value == "BAA").Cells[GlobalParameters.column_CCSSpaceClassCode];
                        }
                    };
                    grid.menuItemCCSSpaceFunctionClassification_Click(Sender, EventArgs.Empty);
                    Element room = Get(host.Document, 60);
                    // Null-conditional because the parameter does not exist until the command adds
                    // it.
                    TestHost.Pump(() => room.LookupParameter(GlobalParameters.column_CCSSpaceClassCode)?.AsString() == "BAA");

                    // the new parameters get their values in the transaction that makes them
                    Assert.Equal("BAA", room.LookupParameter(GlobalParameters.column_CCSSpaceClassCode).AsString());
                    // The description and main-class columns of BAA are written along with the
                    // code.
                    Assert.Equal("BA Offices", room.LookupParameter(GlobalParameters.column_CCSClassCodeAndDescription).AsString());
                    Assert.Equal("Work", room.LookupParameter(GlobalParameters.column_CCSSpaceMainClassDescription).AsString());
                    // No GUID parameter is added to the room.
                    Assert.Null(room.LookupParameter(GlobalParameters.column_GUID));
                    Assert.False(host.Document.IsModifiable);
                    // The grid row shows the new code without the grid being reopened.
                    Assert.Equal("BAA", RowOf(grid, 60).Cells[GlobalParameters.column_CCSSpaceClassCode].Value);
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void TheScheduleOfTheSavedConfigurationIsCreatedThenUpdated()
        {
            BidDataGridTests.ResetWorkingFiles("Doors");
            // Deleting the MC/Doors folder means the configuration saved below starts from an
            // empty folder.
            string folder = Path.Combine(ApplicationData.Folder, "MC", "Doors");
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            using (var host = new TestHost(TestHost.Data("grid-commands.xml")))
            {
                var form = BidDataGridTests.Open(host, 53);
                var grid = form.bidData;
                Document doc = host.Document;
                try
                {
                    // the columns Mark and Width, in a configuration saved as "Door list"
                    host.Fill = f =>
                    {
                        // The column picker: removing every selected column, then adding Mark and
                        // Width one at a time, leaves exactly those two.
                        if (f is SelectElementsForm columns)
                        {
                            var selected = Find<DataGridView>(f, "dgSelected");
                            selected.SelectAll();
                            Find<Button>(f, "buttonRemove").PerformClick();
                            foreach (string column in new[] { "Mark", "Width" })
                            {
                                columns.dgAvailable.ClearSelection();
                                columns.dgAvailable.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == column).Selected = true;
                                Find<Button>(f, "buttonAdd").PerformClick();
                            }
                        }
                        // The name dialog shown by SaveFileAs gets the configuration name, which
                        // the schedule later carries.
                        if (f is FormGetValue name)
                            name.TexBoxValue.Text = "Door list";
                    };
                    Find<Button>(grid, "buttonSelectParameters").PerformClick();
                    grid.FormMultiConfigurationController.SaveFileAs();
                    // The UID of the configuration just saved; the schedule is looked up by it
                    // below.
                    string uid = grid.FormMultiConfigurationController.GetActiveConfigurationUID();

                    // the doors of Level 1
                    grid.treeView.SelectedNode = grid.treeView.Nodes[0].Nodes[0];
                    Select(grid, 53);
                    grid.menuItemCreateSchedule_Click(Sender, EventArgs.Empty);
                    Func<List<ViewSchedule>> schedules = () => new FilteredElementCollector(doc).OfClass(typeof(ViewSchedule)).Cast<ViewSchedule>().ToList();
                    // Waits for a schedule to exist and for the creating transaction to be closed.
                    TestHost.Pump(() => schedules().Count > 0 && !doc.IsModifiable);
                    ViewSchedule schedule = schedules().Single();
                    ScheduleDefinition definition = schedule.Definition;
                    Assert.Equal("Door list", schedule.Name);
                    Assert.Equal(schedule.Id, ScheduleInfoDataPersistance.GetScheduleByExtendedDataScheduleInfo(doc, uid).Id);
                    // With the Level 1 node selected, a Level field comes ahead of the
                    // configuration's two columns, and the first filter compares with element id
                    // 2.
                    Assert.Equal(new[] { "Level", "Mark", "Width" }, Enumerable.Range(0, definition.GetFieldCount()).Select(i => definition.GetField(i).ColumnHeading));
                    Assert.Equal(2, definition.GetFilter(0).GetElementIdValue().IntegerValue);
                    // the grid follows the model again
                    Assert.True(grid.ExecuteUpdater);

                    // all the doors: the same schedule, found by the configuration's UID, without the filter
                    grid.treeView.SelectedNode = grid.treeView.Nodes[0];
                    Select(grid, 53);
                    grid.menuItemCreateSchedule_Click(Sender, EventArgs.Empty);
                    // definition was taken from the first schedule, so its filter count dropping
                    // to 0 shows that same schedule was updated in place.
                    TestHost.Pump(() => definition.GetFilterCount() == 0 && !doc.IsModifiable);
                    Assert.Equal(schedule.Id, schedules().Single().Id);
                    Assert.Equal(0, definition.GetFilterCount());
                    // The three fields, Level included, are kept; only the filter goes.
                    Assert.Equal(3, definition.GetFieldCount());
                    Assert.True(grid.ExecuteUpdater);
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void SetZoneMovesTheSpacesToANewZoneAndDeletesTheZoneLeftEmpty()
        {
            BidDataGridTests.ResetWorkingFiles("MEPSpaces");
            using (var host = new TestHost(TestHost.Data("grid-commands.xml")))
            {
                var form = BidDataGridTests.Open(host, 61);
                var grid = form.bidData;
                Document doc = host.Document;
                try
                {
                    // Spaces 61 and 62 are moved together.
                    Select(grid, 61, 62);
                    host.Fill = f =>
                    {
                        if (f is FormListSelector)
                        {
                            var zones = Find<ListBox>(f, "listBoxItems");
                            // The existing zones come first and the last entry makes a new zone;
                            // index 2 picks it.
                            Assert.Equal(new[] { "Default", "Zone A", "<New zone>" }, zones.Items.Cast<string>());
                            zones.SelectedIndex = 2;
                        }
                        if (f is FormGetValue name)
                            name.TexBoxValue.Text = "Zone B";
                    };
                    grid.menuItemSetZone_Click(Sender, EventArgs.Empty);
                    // Zone 64 is deleted once the move leaves it empty, which is what the wait is
                    // for.
                    TestHost.Pump(() => Get(doc, 64) == null);

                    Assert.Null(Get(doc, 64));
                    Zone zoneB = new FilteredElementCollector(doc).OfClass(typeof(Zone)).Cast<Zone>().Single(z => z.Name == "Zone B");
                    Assert.Equal(new[] { 61, 62 }, zoneB.Spaces.Cast<Space>().Select(s => s.Id.IntegerValue).OrderBy(i => i));
                    // Space 65 was not selected and stays in zone 63.
                    Assert.Equal(63, ((Space)Get(doc, 65)).Zone.Id.IntegerValue);
                    Assert.False(doc.IsModifiable);
                    // the zone of the spaces, a new column
                    Assert.Equal("Zone B", RowOf(grid, 61).Cells["Zone"].Value);
                    // The unselected space's row shows Default, so the new column is filled for
                    // every row, not only the moved ones.
                    Assert.Equal("Default", RowOf(grid, 65).Cells["Zone"].Value);
                }
                finally { form.Close(); }
            }
        }
    }
}
