/*
 * Exercises the BID data grid window end to end. Each test clears the category's working files,
 * opens the form through BidDataCommand on one selected element, and drives its tree, rows, menus
 * and configuration controller as a user would. Changes made to the document through the grid are
 * checked only after TestHost.Pump has seen the expected state. Named configurations are files
 * under ApplicationData's MC folder, one folder per category, and the tests that use them delete
 * the folder first. Every test closes its form in a finally block, so a failed assertion leaves no
 * window open for the next test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.BIDGUI;
using GalleTor.Revit.Extentions.BIDGUI.Commands;
using GalleTor.Revit.Extentions.BIDGUI.Forms;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.Utilities;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    /// <summary>The BID data grid, opened by its command through the test host on tests/data/biddata.xml.</summary>
    public class BidDataGridTests
    {
        /// <summary>
        /// Deletes each category's working column file and grouping file, so the grid opens on its
        /// defaults instead of whatever an earlier test left.
        /// </summary>
        internal static void ResetWorkingFiles(params string[] categories)
        {
            foreach (string category in categories)
                foreach (string name in new[] { "sp_" + category + ".xml", "grouping_sp_" + category + ".xml" })
                    File.Delete(ApplicationData.GetFileName(name, false));
        }

        /// <summary>Opens the grid on the selected elements, as the command does.</summary>
        internal static FormBidData Open(TestHost host, params int[] selected)
        {
            host.UiApp.ActiveAddInId = new AddInId(new Guid("5b1f0c2e-8a1d-4a47-9a53-0c6f1e2a0005"));
            // The category of the selected element decides which grid opens: door 105 opens the
            // doors grid and wall 101 the walls grid.
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(selected.Select(i => new ElementId(i)).ToList());
            Assert.Equal(Result.Succeeded, host.Run(new BidDataCommand()));
            // Last picks the newest form if more than one is open.
            return Application.OpenForms.OfType<FormBidData>().Last();
        }

        /// <summary>
        /// Returns the cell texts of one column in the grid's current row order; an empty cell
        /// gives null.
        /// </summary>
        static List<string> Column(UcBidData grid, string name) =>
            grid.dataGridView.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[name].Value?.ToString()).ToList();

        /// <summary>
        /// Finds the row by the element id kept in the hidden ZALTEZAElementHid cell; Single fails
        /// unless exactly one row matches.
        /// </summary>
        static DataGridViewRow RowOf(UcBidData grid, int id) =>
            grid.dataGridView.Rows.Cast<DataGridViewRow>().Single(r => ((GalleTor.ElementExtentions.ElementInfoCS)r.Cells["ZALTEZAElementHid"].Value).Id == id);

        /// <summary>
        /// Finds the row by Mark, so marks must be unique among the rows shown.
        /// </summary>
        static DataGridViewRow Row(UcBidData grid, string mark) =>
            grid.dataGridView.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Mark"].Value == mark);

        [Fact]
        public void TheCommandGroupsTheDoorsByLevelAndWritesAnEditedCell()
        {
            ResetWorkingFiles("Doors");
            using (var host = new TestHost(TestHost.Data("biddata.xml")))
            {
                var form = Open(host, 105);
                var grid = form.bidData;
                try
                {
                    // the library's default grouping (level, type) over the host's and the link's doors
                    var root = grid.treeView.Nodes.Cast<TreeNode>().Single();
                    Assert.Equal(new[] { "Level 1", "Level 2", "Link Level" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    // Before any node is picked, all four doors are listed, from both the host and
                    // the link.
                    Assert.Equal(4, grid.dataGridView.Rows.Count);

                    grid.treeView.SelectedNode = root.Nodes[0];
                    // Picking Level 1 narrows the rows to its two doors; the marks are sorted
                    // because row order is not what is being tested here.
                    Assert.Equal(new[] { "D11", "D12" }, Column(grid, "Mark").OrderBy(m => m));

                    var cell = Row(grid, "D12").Cells["Comments"];
                    grid.dataGridView.CurrentCell = cell;
                    Assert.True(grid.dataGridView.BeginEdit(false));
                    cell.Value = "south";
                    // Waits until door 106, the element of the D12 row, holds the new comment.
                    TestHost.Pump(() => host.Document.GetElement(new ElementId(106)).LookupParameter("Comments").AsString() == "south");
                    Assert.Equal("south", host.Document.GetElement(new ElementId(106)).LookupParameter("Comments").AsString());
                    // The write has closed its transaction, so the document is no longer
                    // modifiable.
                    Assert.False(host.Document.IsModifiable);

                    // the linked door's cells are not edited
                    grid.treeView.SelectedNode = root.Nodes[2];
                    grid.dataGridView.CurrentCell = Row(grid, "L1").Cells["Comments"];
                    Assert.False(grid.dataGridView.BeginEdit(false));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void ConfigureGroupingRegroupsTheTree()
        {
            ResetWorkingFiles("Doors");
            using (var host = new TestHost(TestHost.Data("biddata.xml")))
            {
                var form = Open(host, 105);
                var grid = form.bidData;
                try
                {
                    // the dialog's checked fields, top down, are the new grouping: Comments alone
                    host.Fill = f =>
                    {
                        // The grouping dialog is located as the single CheckedListBox in the form
                        // that Fill receives.
                        var list = All<CheckedListBox>(f).Single();
                        for (int i = 0; i < list.Items.Count; i++)
                            list.SetItemChecked(i, list.Items[i].ToString() == "Comments");
                    };
                    grid.ButtonConfigureGrouping.PerformClick();
                    // Doors without a comment get a node captioned with the localized
                    // globalCaptionEmptyPlus text. Ordering by t == "north" puts that node first,
                    // because false sorts before true.
                    Assert.Equal(new[] { "", "north" }.Select(t => t == "" ? Ac.Mui.Localization.GetString("globalCaptionEmptyPlus") : t),
                        grid.treeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t == "north"));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void AWallHeightThatDoesNotReadAsALengthIsRefused()
        {
            ResetWorkingFiles("Walls");
            using (var host = new TestHost(TestHost.Data("biddata.xml")))
            {
                var form = Open(host, 101);
                var grid = form.bidData;
                try
                {
                    // The wall's height starts at 10 ft; the Pump below waits for it to change.
                    var cell = RowOf(grid, 101).Cells["Unconnected Height"];
                    grid.dataGridView.CurrentCell = cell;
                    grid.dataGridView.BeginEdit(false);
                    grid.dataGridView.EditingControl.Text = "tall";
                    // EndEdit returns false because text that doesn't read as a length is refused.
                    Assert.False(grid.dataGridView.EndEdit());
                    grid.dataGridView.EditingControl.Text = "3500 mm";
                    // 3500 mm is accepted and stored in feet: 3500 / 304.8 ≈ 11.483 ft.
                    Assert.True(grid.dataGridView.EndEdit());
                    // Waits until the transaction has closed and the height has moved off 10.
                    TestHost.Pump(() => !host.Document.IsModifiable && Math.Abs(host.Document.GetElement(new ElementId(101)).LookupParameter("Unconnected Height").AsDouble() - 10) > 1e-9);
                    Assert.Equal(3500 / 304.8, host.Document.GetElement(new ElementId(101)).LookupParameter("Unconnected Height").AsDouble(), 6);
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void TheMenusHoldTheElementCommandsAndTheirVariants()
        {
            ResetWorkingFiles("Doors");
            using (var host = new TestHost(TestHost.Data("biddata.xml")))
            {
                var form = Open(host, 105);
                try
                {
                    var controller = form.bidData.CommandsController;
                    // Context menu items are identified by their string Tag; items whose Tag is
                    // not a string are dropped.
                    var context = controller.contextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Tag as string).Where(t => t != null).ToList();
                    Assert.Equal(new[] { GlobalConstants.menuItemSelectColumn, GlobalConstants.menuItemFilterBySelectedData, GlobalConstants.menuItemDistinctValues },
                        context.Take(3));
                    // ToDictionary needs every top menu item's Tag to be distinct and non-null, or
                    // it throws.
                    var side = controller.menuStrip.Items.OfType<ToolStripMenuItem>().ToDictionary(i => (string)i.Tag);
                    Assert.Contains(GlobalConstants.menuItemChangeValue, side.Keys);
                    Assert.Contains(GlobalConstants.menuItemIsolateSelectedElementsInActiveView, side.Keys);
                    // The calculate-elevations item carries its variants as six dropdown items.
                    Assert.Equal(6, side[GlobalConstants.menuItemCalculateElevations].DropDownItems.Count);
                    // a command id without a command gets no item
                    Assert.DoesNotContain(GlobalConstants.menuItemInsertElements, side.Keys);
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void SelectedRowsSelectTheirElementsAndIsolateHidesTheOthers()
        {
            ResetWorkingFiles("Doors");
            using (var host = new TestHost(TestHost.Data("biddata.xml")))
            {
                var form = Open(host, 105);
                var grid = form.bidData;
                try
                {
                    var view = host.Document.ActiveView;
                    // D11 is host door 105; L1 is a linked door.
                    Row(grid, "D11").Selected = true;
                    Row(grid, "L1").Selected = true;
                    grid._elementViewControl.SelectElementsInProject();
                    // Only 105 ends up selected, because the linked row adds no element to the
                    // host's selection.
                    Assert.Equal(new[] { 105 }, host.UiApp.ActiveUIDocument.Selection.GetElementIds().Select(i => i.IntegerValue));

                    // The click handler is called directly, with no sender.
                    grid._elementViewControl.menuItemIsolateSelectedElementsInActiveView_Click(null, EventArgs.Empty);
                    TestHost.Pump(() => host.Document.GetElement(new ElementId(106)).IsHidden(view));
                    Assert.True(host.Document.GetElement(new ElementId(106)).IsHidden(view));
                    // Every other element checked, 106 and 201, is hidden in the active view,
                    // while the selected 105 is not.
                    Assert.True(host.Document.GetElement(new ElementId(201)).IsHidden(view));
                    Assert.False(host.Document.GetElement(new ElementId(105)).IsHidden(view));
                }
                finally { form.Close(); }
                // closing the grid shows them again
                TestHost.Pump(() => !host.Document.GetElement(new ElementId(106)).IsHidden(host.Document.ActiveView));
                Assert.False(host.Document.GetElement(new ElementId(106)).IsHidden(host.Document.ActiveView));
            }
        }

        [Fact]
        public void AChangeCommittedElsewhereRefreshesTheRows()
        {
            ResetWorkingFiles("Doors");
            using (var host = new TestHost(TestHost.Data("biddata.xml")))
            {
                var form = Open(host, 105);
                var grid = form.bidData;
                try
                {
                    var doc = host.Document;
                    // A transaction outside the grid changes door 112's comment and deletes door
                    // 106.
                    using (var t = new Transaction(doc, "elsewhere"))
                    {
                        t.Start();
                        doc.GetElement(new ElementId(112)).LookupParameter("Comments").Set("changed");
                        doc.Delete(new ElementId(106));
                        t.Commit();
                    }
                    // Waits until the refresh has reached the rows: D21 is door 112, and the D12
                    // row of the deleted 106 is gone.
                    TestHost.Pump(() => Column(grid, "Comments").Contains("changed"));
                    Assert.Equal("changed", Row(grid, "D21").Cells["Comments"].Value);
                    Assert.DoesNotContain("D12", Column(grid, "Mark"));
                }
                finally { form.Close(); }
            }
        }
            /// <summary>
            /// Searches the control tree below c depth first, leaving out c itself and taking each
            /// child before its descendants.
            /// </summary>
            static IEnumerable<T> All<T>(Control c) where T : Control =>
            c.Controls.Cast<Control>().SelectMany(k => (k is T t ? new[] { t } : new T[0]).Concat(All<T>(k)));

        [Fact]
        public void ANamedConfigurationIsSavedOpenedRenamedAndDeleted()
        {
            ResetWorkingFiles("Doors");
            // Named door configurations live in this folder; deleting it starts the test with none
            // saved.
            string folder = Path.Combine(ApplicationData.Folder, "MC", "Doors");
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            using (var host = new TestHost(TestHost.Data("biddata.xml")))
            {
                var form = Open(host, 105);
                var grid = form.bidData;
                try
                {
                    var configurations = grid.FormMultiConfigurationController;
                    var combo = All<ComboBox>(grid).First();
                    // FormGetValue is the name prompt, and Fill types the name into it.
                    host.Fill = f => { if (f is GalleTor.Revit.Extentions.Common.Controls.FormGetValue g) g.TexBoxValue.Text = "By level"; };
                    configurations.SaveFileAs();
                    // A saved configuration is two files: sp_ and sg_, each followed by the name.
                    Assert.True(File.Exists(Path.Combine(folder, "sp_By level.xml")) && File.Exists(Path.Combine(folder, "sg_By level.xml")));
                    Assert.Equal("By level", combo.Text);
                    // the name once more: refused, the message names it
                    configurations.SaveFileAs();
                    // host.Messages collects the messages shown; this is the only one so far.
                    Assert.Equal(new[] { "A configuration named By level exists already." }, host.Messages);

                    // a working grouping by type only; opening the saved one brings back level and type
                    GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.ElementFilterSelected.SetConfigurationName(ApplicationData.GetFileName("grouping_sp_Doors.xml", false), "other");
                    var working = (GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.ElementFilterSelected)ApplicationData.DeserializeXml(
                        typeof(GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.ElementFilterSelected), "grouping_sp_Doors.xml");
                    working.Fields = new List<string> { "Type" };
                    ApplicationData.SerializeXml(working, "grouping_sp_Doors.xml");
                    // Selecting index 0 first makes choosing By level a real change of selection.
                    combo.SelectedIndex = 0;
                    combo.SelectedIndex = combo.FindStringExact("By level");
                    Assert.Equal(new[] { "Level 1", "Level 2", "Link Level" }, grid.treeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

                    host.Fill = f => ((GalleTor.Revit.Extentions.Common.Controls.FormGetValue)f).TexBoxValue.Text = "Doors by level";
                    configurations.RenameClick();
                    // Renaming moves the files: the old sp_ file is gone and one with the new name
                    // exists.
                    Assert.False(File.Exists(Path.Combine(folder, "sp_By level.xml")));
                    Assert.True(File.Exists(Path.Combine(folder, "sp_Doors by level.xml")));

                    combo.SelectedIndex = combo.FindStringExact("Doors by level");
                    configurations.DeleteClick();
                    // Deleting removes both files and the list entry.
                    Assert.Empty(Directory.GetFiles(folder));
                    Assert.Equal(-1, combo.FindStringExact("Doors by level"));

                    // renaming onto another configuration's name: refused, both stay
                    host.Fill = f => { if (f is GalleTor.Revit.Extentions.Common.Controls.FormGetValue g) g.TexBoxValue.Text = "First"; };
                    configurations.SaveFileAs();
                    host.Fill = f => { if (f is GalleTor.Revit.Extentions.Common.Controls.FormGetValue g) g.TexBoxValue.Text = "Second"; };
                    configurations.SaveFileAs();
                    host.Fill = f => { if (f is GalleTor.Revit.Extentions.Common.Controls.FormGetValue g) g.TexBoxValue.Text = "First"; };
                    // The rename acts on the current choice, Second, which the list shows after it
                    // was saved.
                    configurations.RenameClick();
                    Assert.Equal("A configuration named First exists already.", host.Messages.Last());
                    // Ordinal sorting gives a fixed order: sg_ before sp_, and First before
                    // Second.
                    Assert.Equal(new[] { "sg_First.xml", "sg_Second.xml", "sp_First.xml", "sp_Second.xml" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
                    // The list's rows are DataRowViews whose Files column holds the name; First
                    // appears only once.
                    Assert.Equal(1, combo.Items.Cast<System.Data.DataRowView>().Count(r => (string)r["Files"] == "First"));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void TheSortAndFilterOfAConfigurationAreRestored()
        {
            ResetWorkingFiles("Doors");
            string folder = Path.Combine(ApplicationData.Folder, "MC", "Doors");
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            using (var host = new TestHost(TestHost.Data("biddata.xml")))
            {
                var form = Open(host, 105);
                var grid = form.bidData;
                try
                {
                    var configurations = grid.FormMultiConfigurationController;
                    var combo = All<ComboBox>(grid).First();
                    // Reads the level nodes under the root again each time it is called.
                    Func<IEnumerable<string>> levels = () => grid.treeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text);
                    // all the doors, then the doors of level 1, by mark downwards
                    host.Fill = f => ((GalleTor.Revit.Extentions.Common.Controls.FormGetValue)f).TexBoxValue.Text = "All doors";
                    configurations.SaveFileAs();
                    // Index 0 is selected again before the Level 1 node and the Comments sort are
                    // set and then saved as Level 1 sorted.
                    combo.SelectedIndex = 0;
                    grid.treeView.SelectedNode = grid.treeView.Nodes[0].Nodes[0];
                    grid.FilterAndSortControl.SortDataGridView(new List<string> { "Comments" });
                    // Sorting by Comments puts D12 before D11.
                    Assert.Equal(new[] { "D12", "D11" }, Column(grid, "Mark"));
                    host.Fill = f => ((GalleTor.Revit.Extentions.Common.Controls.FormGetValue)f).TexBoxValue.Text = "Level 1 sorted";
                    configurations.SaveFileAs();

                    // chosen again in the list, as the user does
                    grid.treeView.SelectedNode = grid.treeView.Nodes[0];
                    // Picking the root shows all four rows again before the saved configuration is
                    // reopened.
                    Assert.Equal(4, grid.dataGridView.Rows.Count);
                    combo.SelectedIndex = 0;
                    combo.SelectedIndex = combo.FindStringExact("Level 1 sorted");
                    Assert.Equal(new[] { "D12", "D11" }, Column(grid, "Mark"));
                    Assert.Equal("Level 1", grid.treeView.SelectedNode.Text);
                    // The saved filter also narrows the tree to the Level 1 node.
                    Assert.Equal(new[] { "Level 1" }, levels());

                    // each configuration chosen in turn builds its own tree
                    combo.SelectedIndex = combo.FindStringExact("All doors");
                    Assert.Equal(new[] { "Level 1", "Level 2", "Link Level" }, levels());
                    Assert.Equal(4, grid.dataGridView.Rows.Count);
                    combo.SelectedIndex = combo.FindStringExact("Level 1 sorted");
                    Assert.Equal(new[] { "Level 1" }, levels());
                    combo.SelectedIndex = combo.FindStringExact("All doors");
                    Assert.Equal(new[] { "Level 1", "Level 2", "Link Level" }, levels());
                    Assert.Equal(4, grid.dataGridView.Rows.Count);
                    combo.SelectedIndex = combo.FindStringExact("Level 1 sorted");
                }
                finally { form.Close(); }

                // the window opened again on the configuration that its list shows
                form = Open(host, 105);
                try
                {
                    Assert.Equal("Level 1 sorted", All<ComboBox>(form.bidData).First().Text);
                    Assert.Equal(new[] { "D12", "D11" }, Column(form.bidData, "Mark"));
                    Assert.Equal("Level 1", form.bidData.treeView.SelectedNode.Text);
                    Assert.Equal(new[] { "Level 1" }, form.bidData.treeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void TheSectionBoxFitsTheSelectedRows()
        {
            ResetWorkingFiles("Doors");
            using (var host = new TestHost(TestHost.Data("biddata.xml")))
            {
                var form = Open(host, 105);
                var grid = form.bidData;
                try
                {
                    var view = (View3D)host.Document.ActiveView;
                    // The one CheckBox in the dynamic panel turns on the 3D view's section box.
                    All<CheckBox>(grid.tableLayoutPanelDynamic).Single().Checked = true;
                    TestHost.Pump(() => view.IsSectionBoxActive);
                    grid.dataGridView.ClearSelection();
                    Row(grid, "D21").Selected = true;
                    // Gets door 112's box, the element of row D21, in model coordinates, since no
                    // view is passed.
                    var door = host.Document.GetElement(new ElementId(112)).get_BoundingBox(null);
                    // Waits until the box's max X falls under 30, which shows that it has been
                    // refitted.
                    TestHost.Pump(() => view.GetSectionBox().Max.X < 30);
                    var box = view.GetSectionBox();
                    Assert.True(view.IsSectionBoxActive);
                    // The box covers the door's X range and reaches down to or below its bottom.
                    Assert.True(box.Min.X <= door.Min.X && box.Max.X >= door.Max.X && box.Min.Z <= door.Min.Z);
                    // the other doors lie outside it
                    Assert.True(box.Max.X < 30 && box.Min.Z > 5);
                }
                finally { form.Close(); }
            }
        }
    }
}
