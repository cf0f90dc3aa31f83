/*
 * Runs the BID grid's value commands on biddata-values.xml through the open grid. Rows are found
 * by their Mark and cells of one column are selected the way a user would, while host.Fill answers
 * the command's parameter list with Pick. Each test calls a menu handler directly and pumps until
 * the model holds the new values. It then checks the written parameters, the unselected element
 * left as it was, the grid's cells and columns, and that no transaction stays open. The last test
 * checks that a selection spanning two categories writes nothing and shows no dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.BIDGUI.Commands;
using GalleTor.Revit.Extentions.BIDGUI.Forms;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Utilities;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    /// <summary>
    /// The BID grid's value and geometry commands run from the grid on tests/data/biddata-values.xml: the doors D11
    /// and D12 in the wall W1 (Fire Zone FZ1), the room 101 (Occupant Sales) and the space S1 (Air Zone Z-North)
    /// on Level 1, D21 on Level 2 at 10 ft; the project 1000 ft east, 2000 ft north and 100 ft up.
    /// </summary>
    public class GridValueCommandsTests
    {
        /// <summary>
        /// Single throws when no row or more than one row has that mark, so the marks used must be
        /// unique in the grid.
        /// </summary>
        static DataGridViewRow Row(UcBidData grid, string mark) =>
            grid.dataGridView.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Mark"].Value == mark);

        /// <summary>The column's cells of the rows, as a user selects them.</summary>
        static void Select(UcBidData grid, string column, params string[] marks)
        {
            // The current cell is set before clearing, because moving the current cell can select
            // it; after ClearSelection only the listed cells remain selected.
            grid.dataGridView.CurrentCell = Row(grid, marks[0]).Cells[column];
            grid.dataGridView.ClearSelection();
            foreach (string mark in marks)
                Row(grid, mark).Cells[column].Selected = true;
        }

        /// <summary>Picks the parameter in the parameter list the command shows, and keeps the names it offered.</summary>
        static Action<Form> Pick(string name, List<string> offered = null) => form =>
        {
            // Pick suits only a dialog that is a FormShowData; any other form makes this cast
            // throw.
            var list = ((FormShowData)form).dataGrid;
            var rows = list.Rows.Cast<DataGridViewRow>().ToList();
            // The offered names are recorded before the pick, so the full list is kept even if the
            // wanted name is missing.
            offered?.AddRange(rows.Select(r => (string)r.Cells["Parameter Name"].Value));
            list.ClearSelection();
            rows.Single(r => (string)r.Cells["Parameter Name"].Value == name).Selected = true;
        };

        /// <summary>
        /// Throws if the element has no parameter of that name.
        /// </summary>
        static string Text(Document doc, int id, string name) => doc.GetElement(new ElementId(id)).LookupParameter(name).AsString();

        [Fact]
        public void TheSelectedDoorsGetTheValueOfTheirHostRoomAndSpace()
        {
            BidDataGridTests.ResetWorkingFiles("Doors");
            using (var host = new TestHost(TestHost.Data("biddata-values.xml")))
            {
                var form = BidDataGridTests.Open(host, 105);
                var grid = form.bidData;
                var doc = host.Document;
                try
                {
                    // the dialog offers the host's parameters, not the door's
                    var offered = new List<string>();
                    Select(grid, "Comments", "D11", "D12");
                    host.Fill = Pick("Fire Zone", offered);
                    grid.menuItemCopyValueFromHost_Click(new ToolStripMenuItem("Copy Value from Host"), EventArgs.Empty);
                    // Waits on 106, the second of the two selected doors.
                    TestHost.Pump(() => Text(doc, 106, "Comments") == "FZ1");
                    // Both selected doors take FZ1 from their host; 112 was not selected and keeps
                    // north.
                    Assert.Equal(new[] { "FZ1", "FZ1", "north" }, new[] { 105, 106, 112 }.Select(id => Text(doc, id, "Comments")));
                    Assert.Contains("Fire Zone", offered);
                    Assert.DoesNotContain("Comments", offered);
                    // The grid cell is refreshed along with the model.
                    Assert.Equal("FZ1", Row(grid, "D12").Cells["Comments"].Value);
                    Assert.False(doc.IsModifiable);

                    Select(grid, "Comments", "D11", "D12");
                    host.Fill = Pick("Occupant");
                    grid.menuItemCopyValueFromRoom_Click(new ToolStripMenuItem("Copy Value from Room"), EventArgs.Empty);
                    TestHost.Pump(() => Text(doc, 106, "Comments") == "Sales");
                    // Same selection and column, now from the room, whose Occupant is Sales.
                    Assert.Equal(new[] { "Sales", "Sales", "north" }, new[] { 105, 106, 112 }.Select(id => Text(doc, id, "Comments")));

                    Select(grid, "Comments", "D11", "D12");
                    host.Fill = Pick("Air Zone");
                    grid.menuItemCopyValueFromSpace_Click(new ToolStripMenuItem("Copy Value from Space"), EventArgs.Empty);
                    TestHost.Pump(() => Text(doc, 106, "Comments") == "Z-North");
                    // From the space, whose Air Zone is Z-North.
                    Assert.Equal(new[] { "Z-North", "Z-North", "north" }, new[] { 105, 106, 112 }.Select(id => Text(doc, id, "Comments")));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void ElevationsAndCoordinatesAreWrittenForTheSelectedRows()
        {
            BidDataGridTests.ResetWorkingFiles("Doors");
            using (var host = new TestHost(TestHost.Data("biddata-values.xml")))
            {
                var form = BidDataGridTests.Open(host, 105);
                var grid = form.bidData;
                var doc = host.Document;
                // Reads Elevation as a double in the document's internal units.
                Func<int, double> elevation = id => doc.GetElement(new ElementId(id)).LookupParameter("Elevation").AsDouble();
                try
                {
                    // the marks are no length: the length parameter is asked for
                    Select(grid, "Mark", "D11", "D21");
                    host.Fill = Pick("Elevation");
                    grid.menuItemCalculateElevationsProjectTop_Click(new ToolStripMenuItem("Project Top"), EventArgs.Empty);
                    // Waits on 112, the upper selected door.
                    TestHost.Pump(() => elevation(112) > 0);
                    // the 7 ft doors, at 0 and 10 ft
                    Assert.Equal(new[] { 7.0, 0, 17 }, new[] { 105, 106, 112 }.Select(elevation));
                    // The Elevation column is added to the grid by the command.
                    Assert.Contains("Elevation", grid.dataGridView.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));

                    // No dialog is answered now: the results go into the selected Comments cells.
                    host.Fill = null;
                    Select(grid, "Comments", "D11", "D21");
                    grid.menuItemCalculateCoordinatesSharedByStartPoint_Click(new ToolStripMenuItem("Shared Start Point"), EventArgs.Empty);
                    TestHost.Pump(() => Text(doc, 112, "Comments") != "north");
                    // 306324 mm is 1005 ft and 609600 mm is 2000 ft; Z is 30480 mm = 100 ft for
                    // D11 on Level 1 and 33528 mm = 110 ft for D21 at 10 ft, while 106 was not
                    // selected and stays empty.
                    Assert.Equal(new[] { "X: 306324; Y: 609600; Z: 30480", "", "X: 306324; Y: 609600; Z: 33528" }, new[] { 105, 106, 112 }.Select(id => Text(doc, id, "Comments")));
                    Assert.False(doc.IsModifiable);
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void RowsOfTwoCategoriesGetNoElevation()
        {
            BidDataGridTests.ResetWorkingFiles("Doors", "Walls", "_MultiCategoryConfig");
            using (var host = new TestHost(TestHost.Data("biddata-values.xml")))
            {
                var form = BidDataGridTests.Open(host, 105, 101);
                var grid = form.bidData;
                try
                {
                    foreach (DataGridViewRow row in grid.dataGridView.Rows)
                        row.Selected = new[] { 101, 105 }.Contains(((ElementInfoCS)row.Cells["ZALTEZAElementHid"].Value).Id);
                    grid.menuItemCalculateElevationsProjectTop_Click(new ToolStripMenuItem("Project Top"), EventArgs.Empty);
                    bool done = false;
                    // A marker task queued on the grid's modeless domain; the pump waits until it
                    // has run before the asserts.
                    TaskExecutor.ExecuteTaskModalOrModless(() => done = true, grid.ModelessDomainName);
                    TestHost.Pump(() => done);
                    Assert.True(done);
                    // No dialog was shown and the door's Elevation stayed 0: nothing was written.
                    Assert.Empty(host.Captions);
                    Assert.Equal(0, host.Document.GetElement(new ElementId(105)).LookupParameter("Elevation").AsDouble());
                }
                finally { form.Close(); }
            }
        }
    }
}
