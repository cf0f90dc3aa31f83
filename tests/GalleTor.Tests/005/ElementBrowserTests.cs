/*
 * Opens the element browser through its command on browser.xml and drives it as a user would: tree
 * nodes, context-menu commands, dialogs and saved configurations. The model's doors (marks D11,
 * D12, D21 and L1) and walls (W1, W2) are used. Each test first clears the working layout files
 * and configuration folders with Reset, so the browser starts from the library's defaults. Dialogs
 * opened by a command are answered through the host's Fill callback, which must be set before the
 * click. Writes to the document are awaited with TestHost.Pump. The helpers read the grid by
 * column name and find rows by mark.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.Commands;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.Utilities;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    /// <summary>The element browser, opened by its command through the test host on tests/data/browser.xml.</summary>
    public class ElementBrowserTests
    {
        /// <summary>
        /// Deletes the category's layout and grouping files and both multi-configuration folders,
        /// so every test starts from the library defaults and not from what an earlier test saved
        /// or renamed. Calling it for any category also clears the shared configuration folders.
        /// </summary>
        static void Reset(string category)
        {
            foreach (string name in new[] { "ElementBrowser_" + category + ".xml", "grouping_ElementBrowser_" + category + ".xml" })
                File.Delete(ApplicationData.GetFileName(name, false));
            foreach (string folder in new[] { Path.Combine(ApplicationData.Folder, GlobalConstantsBid.Folder_MultiConfigurationController2), Path.Combine(ApplicationData.Folder, GlobalConstantsBid.Folder_MultiConfigurationController2_SFS) })
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        /// <summary>
        /// The Revit selection is set before the command runs, because the browser preselects those
        /// elements' rows. The last open FormElementBrowser is taken as the one the command just
        /// created.
        /// </summary>
        static FormElementBrowser Open(TestHost host, params int[] selected)
        {
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(selected.Select(i => new ElementId(i)).ToList());
            Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new ElementBrowserCommand()));
            return Application.OpenForms.OfType<FormElementBrowser>().Last();
        }

        /// <summary>Answers the field dialog (sort, grouping) with the one field checked.</summary>
        static Action<Form> CheckOnly(string field) => f =>
        {
            // Single() requires exactly one CheckedListBox in the dialog. Every other item is
            // explicitly unchecked, so fields checked earlier don't carry over into the answer.
            var list = All<CheckedListBox>(f).Single();
            for (int i = 0; i < list.Items.Count; i++)
                list.SetItemChecked(i, list.Items[i].ToString() == field);
        };

        /// <summary>
        /// Returns the values of the grid's current rows in shown order. A null cell gives null
        /// rather than an empty string.
        /// </summary>
        static List<string> Column(BidBrowserModify2 browser, string name) =>
            browser.dataGridView.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[name].Value?.ToString()).ToList();

        /// <summary>
        /// Single() throws when no row or more than one row has the mark, so a duplicated or
        /// missing row fails the test here.
        /// </summary>
        static DataGridViewRow Row(BidBrowserModify2 browser, string mark) =>
            browser.dataGridView.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Mark"].Value == mark);

        /// <summary>
        /// Items are looked up by name on the grid's context menu, and each is clicked as if picked
        /// from it.
        /// </summary>
        static void Click(BidBrowserModify2 browser, string item) => browser.GridContextMenu.Items[item].PerformClick();

        /// <summary>
        /// Searches the control tree depth first: each child is yielded when it is a T, and then
        /// its own children are searched too, so controls nested in panels are found.
        /// </summary>
        static IEnumerable<T> All<T>(Control c) where T : Control =>
            c.Controls.Cast<Control>().SelectMany(k => (k is T t ? new[] { t } : new T[0]).Concat(All<T>(k)));

        /// <summary>
        /// The null-conditional gives null for a deleted element. For an element that exists, the
        /// Comments parameter is expected to be found.
        /// </summary>
        static string Comments(TestHost host, int id) => host.Document.GetElement(new ElementId(id))?.LookupParameter("Comments").AsString();

        [Fact]
        public void TheCommandShowsTheDoorsInTheTreeOfTheLibrarysGroupingAndANodesRows()
        {
            Reset("Doors");
            using (var host = new TestHost(TestHost.Data("browser.xml")))
            {
                var form = Open(host, 105);
                var browser = form.elementBrowser.bidBrowser;
                try
                {
                    // library/ElementBrowser/grouping_OST_Doors.xml: level, then type; the linked door is read only
                    var root = browser.treeView.Nodes.Cast<TreeNode>().Single();
                    // The single root holds one node per level, and the linked model's level is
                    // listed after the host's levels.
                    Assert.Equal(new[] { "Level 1", "Level 2", "Link Level" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Equal(new[] { "900x2100", "1000x2100" }, root.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Equal(new[] { "Level", "Type", "Mark", "Comments", "Fire Rating" },
                        browser.dataGridView.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name));
                    // Before a node is picked, the grid shows all four door rows.
                    Assert.Equal(4, browser.dataGridView.Rows.Count);
                    // Door 105, selected in Revit, is D11, so its row comes up selected.
                    Assert.True(Row(browser, "D11").Selected);

                    browser.treeView.SelectedNode = root.Nodes[0];
                    Assert.Equal(new[] { "D11", "D12" }, Column(browser, "Mark"));
                    // The row-count label follows the rows of the picked node, not the whole
                    // table.
                    Assert.Equal("2", form.elementBrowser.labelNumberOfRowsValue.Text);
                    // The second type under level 1 is 1000x2100, and only D12 has that type.
                    browser.treeView.SelectedNode = root.Nodes[0].Nodes[1];
                    Assert.Equal(new[] { "D12" }, Column(browser, "Mark"));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void CellsAreCopiedAColumnSelectedAndTheRowsFilteredByCellsOrDistinctValues()
        {
            Reset("Doors");
            using (var host = new TestHost(TestHost.Data("browser.xml")))
            {
                var form = Open(host, 105);
                var browser = form.elementBrowser.bidBrowser;
                try
                {
                    browser.dataGridView.ClearSelection();
                    Row(browser, "D11").Cells["Mark"].Selected = true;
                    Click(browser, "menuItemCopyToClipboard");
                    // The copied text can end with a line break, so it is trimmed before
                    // comparing.
                    Assert.Equal("D11", Clipboard.GetText().Trim());

                    Click(browser, "menuItemSelectColumn");
                    // Selecting the column replaces the single selected cell with the Mark cell of
                    // each of the four rows.
                    Assert.Equal(4, browser.dataGridView.SelectedCells.Count);
                    Assert.True(browser.dataGridView.SelectedCells.Cast<DataGridViewCell>().All(c => c.OwningColumn.Name == "Mark"));

                    // the rows of the selected cell's type
                    browser.dataGridView.ClearSelection();
                    Row(browser, "D11").Cells["Type"].Selected = true;
                    Click(browser, "menuItemFilterBySelectedData");
                    // D11 and D21 share type 900x2100, so filtering on D11's type keeps both.
                    Assert.Equal(new[] { "D11", "D21" }, Column(browser, "Mark"));
                    Click(browser, "menuItemRemoveFilter");
                    // Removing the filter brings back all four rows.
                    Assert.Equal(4, browser.dataGridView.Rows.Count);

                    // the distinct fire ratings; the one picked filters the rows
                    browser.dataGridView.ClearSelection();
                    Row(browser, "D11").Cells["Fire Rating"].Selected = true;
                    List<string> listed = null;
                    // The dialog is read before it is answered: its listed values are captured
                    // first, and then EI60 is selected as the pick.
                    host.Fill = f =>
                    {
                        var grid = ((DistinctValuesForm)f).dataGrid;
                        listed = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value?.ToString()).ToList();
                        grid.ClearSelection();
                        grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "EI60").Cells[0].Selected = true;
                    };
                    Click(browser, "menuItemDistinctValues");
                    // Each fire rating is listed once, in this order.
                    Assert.Equal(new[] { "EI30", "EI60" }, listed);
                    // Only D12 has EI60, so picking it leaves one row.
                    Assert.Equal(new[] { "D12" }, Column(browser, "Mark"));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void TheGridIsSortedAndAChangedValueIsWrittenToTheElements()
        {
            Reset("Doors");
            using (var host = new TestHost(TestHost.Data("browser.xml")))
            {
                var form = Open(host, 105);
                var browser = form.elementBrowser.bidBrowser;
                try
                {
                    // Sort: the fields checked in the dialog, from the top
                    host.Fill = CheckOnly("Comments");
                    Click(browser, "menuItemSort");
                    // The two blank Comments values sort ahead of the two "north" values.
                    Assert.Equal(new[] { "", "", "north", "north" }, Column(browser, "Comments"));
                    // The browser keeps the chosen sort fields in Sort, and the configuration test
                    // shows a saved configuration bringing them back.
                    Assert.Equal(new List<string> { "Comments" }, browser.Sort);

                    // Change Value on the sorted rows: the cells and the elements get the value
                    browser.dataGridView.ClearSelection();
                    Row(browser, "D11").Cells["Comments"].Selected = true;
                    Row(browser, "D12").Cells["Comments"].Selected = true;
                    host.Fill = f => ((FormGetValue)f).TexBoxValue.Text = "checked";
                    // The handler is called directly. FormGetValue is answered through Fill with
                    // the new text before it returns.
                    browser.miChangeValue_Click(null, EventArgs.Empty);
                    // The elements change only after the handler returns, so messages are pumped
                    // until both doors show the value.
                    TestHost.Pump(() => Comments(host, 105) == "checked" && Comments(host, 106) == "checked");
                    Assert.Equal("checked", Comments(host, 105));
                    Assert.Equal("checked", Comments(host, 106));
                    // Door 112 was not selected, so it keeps "north".
                    Assert.Equal("north", Comments(host, 112));
                    // the browser's table has them too, so the next tree node shows them
                    browser.treeView.SelectedNode = browser.treeView.Nodes[0].Nodes[0];
                    Assert.Equal(new[] { "checked", "checked" }, Column(browser, "Comments"));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void DeletedRowsTakeTheirElementsWithThem()
        {
            Reset("Doors");
            using (var host = new TestHost(TestHost.Data("browser.xml")))
            {
                var form = Open(host, 105);
                var browser = form.elementBrowser.bidBrowser;
                try
                {
                    // on sorted rows too, each shown row stands for its row of the browser's table
                    browser.SortDataGridView(new List<string> { "Mark" });
                    browser.dataGridView.ClearSelection();
                    Row(browser, "D12").Selected = true;
                    Click(browser, "menuItemDeleteRows");
                    // Messages are pumped until door 106 is gone from the document.
                    TestHost.Pump(() => host.Document.GetElement(new ElementId(106)) == null);
                    Assert.Null(host.Document.GetElement(new ElementId(106)));
                    // The document is no longer modifiable, so the deletion's transaction has been
                    // closed.
                    Assert.False(host.Document.IsModifiable);
                    // The order of the remaining rows isn't checked, so their marks are sorted
                    // before comparing.
                    Assert.Equal(new[] { "D11", "D21", "L1" }, Column(browser, "Mark").OrderBy(m => m));
                    // The form's own element list drops the deleted door too.
                    Assert.DoesNotContain(form.elementBrowser.Elements, e => e.Id == 106);
                    // the tree no longer has the deleted door's type on level 1
                    Assert.Equal(new[] { "900x2100" }, browser.treeView.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void ConfigurationsAreSavedOpenedRenamedAndDeletedBesideTheLibraryDefault()
        {
            Reset("Doors");
            // Saved configurations for Doors go to this folder, as an sp_ file and an sg_ file for
            // each name.
            string folder = Path.Combine(ApplicationData.Folder, GlobalConstantsBid.Folder_MultiConfigurationController2, "Doors");
            using (var host = new TestHost(TestHost.Data("browser.xml")))
            {
                var form = Open(host, 105);
                var elementBrowser = form.elementBrowser;
                try
                {
                    var configurations = elementBrowser.FormMultiConfigurationController;
                    var combo = configurations._comboBoxSavedConfiguration;
                    // With no saved configuration, the combo shows the library default's name.
                    Assert.Equal("Doors by level and type", combo.Text);

                    // grouped by type only, filtered to level 1's rows and sorted, saved as "By type"
                    host.Fill = CheckOnly("Type");
                    // Checking only Type replaces the level-then-type tree, so the three door
                    // types come directly under the root.
                    elementBrowser.bidBrowser.ConfigureGroupingButton.PerformClick();
                    Assert.Equal(new[] { "900x2100", "1000x2100", "800x2000" }, elementBrowser.bidBrowser.treeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                    elementBrowser.bidBrowser.treeView.SelectedNode = elementBrowser.bidBrowser.treeView.Nodes[0].Nodes[0];
                    elementBrowser.bidBrowser.SortDataGridView(new List<string> { "Mark" });
                    host.Fill = f => ((FormGetValue)f).TexBoxValue.Text = "By type";
                    // SaveFileAs takes the name from FormGetValue through Fill, writes both files
                    // and selects the new name.
                    configurations.SaveFileAs();
                    Assert.True(File.Exists(Path.Combine(folder, "sp_By type.xml")) && File.Exists(Path.Combine(folder, "sg_By type.xml")));
                    Assert.Equal("By type", combo.Text);

                    // the library's default brings back level and type; the saved one its type grouping, node and sort
                    combo.SelectedIndex = combo.FindStringExact("Doors by level and type");
                    Assert.Equal(new[] { "Level 1", "Level 2", "Link Level" }, elementBrowser.bidBrowser.treeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                    combo.SelectedIndex = combo.FindStringExact("By type");
                    // Opening the saved pair brings back its selected node, that node's rows and
                    // its sort fields.
                    Assert.Equal("900x2100", elementBrowser.bidBrowser.treeView.SelectedNode.Text);
                    Assert.Equal(new[] { "D11", "D21" }, Column(elementBrowser.bidBrowser, "Mark"));
                    Assert.Equal(new List<string> { "Mark" }, elementBrowser.bidBrowser.Sort);

                    host.Fill = f => ((FormGetValue)f).TexBoxValue.Text = "Doors by type";
                    // Renaming moves both files to the new name, and the SFS folder then holds a
                    // file under that name as well.
                    configurations.RenameClick();
                    Assert.False(File.Exists(Path.Combine(folder, "sp_By type.xml")));
                    Assert.True(File.Exists(Path.Combine(folder, "sp_Doors by type.xml")));
                    Assert.True(File.Exists(ApplicationData.GetFileName(Path.Combine(GlobalConstantsBid.Folder_MultiConfigurationController2_SFS, "Doors", "Doors by type.xml"), false)));
                    Assert.Equal("Doors by type", combo.Text);

                    // Deleting the current configuration empties its folder and removes it from
                    // the combo, while the library default stays listed.
                    configurations.DeleteClick();
                    Assert.Empty(Directory.GetFiles(folder));
                    Assert.Equal(-1, combo.FindStringExact("Doors by type"));
                    Assert.NotEqual(-1, combo.FindStringExact("Doors by level and type"));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void TheRowsBecomeAssembliesByHostNamedByTheHostsParameter()
        {
            Reset("Doors");
            using (var host = new TestHost(TestHost.Data("browser.xml")))
            {
                var form = Open(host, 105);
                var browser = form.elementBrowser.bidBrowser;
                try
                {
                    // Only FormListSelector is answered, with Mark chosen as the naming parameter.
                    // Any other dialog is left as it opens.
                    host.Fill = f =>
                    {
                        if (f is FormListSelector)
                        {
                            var list = All<ListBox>(f).Single();
                            list.SelectedIndex = list.Items.IndexOf("Mark");
                        }
                    };
                    // Three doors are selected. The assertions below show 105 and 106 grouped with
                    // wall 101 (W1), and 112 with wall 102 (W2).
                    browser.dataGridView.ClearSelection();
                    Row(browser, "D11").Selected = true;
                    Row(browser, "D12").Selected = true;
                    Row(browser, "D21").Selected = true;
                    browser.menuItemCreateAssembly_Click(null, EventArgs.Empty);

                    // Assemblies are keyed by their type name, which is the host wall's Mark. Each
                    // assembly holds the host together with its selected doors.
                    var assemblies = new FilteredElementCollector(host.Document).OfClass(typeof(AssemblyInstance)).Cast<AssemblyInstance>()
                        .ToDictionary(a => a.AssemblyTypeName, a => a.GetMemberIds().Select(id => id.IntegerValue).OrderBy(i => i).ToList());
                    Assert.Equal(new[] { 101, 105, 106 }, assemblies["W1"]);
                    Assert.Equal(new[] { 102, 112 }, assemblies["W2"]);
                    // The transaction has been closed again.
                    Assert.False(host.Document.IsModifiable);
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void TheGridMenusOpenPicksASavedPairAndTheWindowReloadsIt()
        {
            Reset("Walls");
            // A Walls pair is written by hand: the parameters file lists Mark, and the grouping
            // file groups by Type under the name "By type".
            string folder = Path.Combine(ApplicationData.Folder, "MC", "Walls");
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            ApplicationData.SerializeXmlWithPath(new List<ParameterInfo> { new ParameterInfo("Mark", StorageType.String) }, Path.Combine(folder, "sp_By type.xml"));
            ApplicationData.SerializeXmlWithPath(new ElementFilterSelected { Fields = { "Type" }, Groups = { "Common" }, ConfigurationName = "By type" }, Path.Combine(folder, "sg_By type.xml"));
            using (var host = new TestHost(TestHost.Data("browser.xml")))
            {
                var form = Open(host, 101);
                var elementBrowser = form.elementBrowser;
                try
                {
                    // A MultiConfigurationController is attached to the open browser, and it adds
                    // its Save and Open items to the grid's context menu.
                    new GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers.MultiConfigurationController().InitController(ref elementBrowser);
                    var items = elementBrowser.bidBrowser.GridContextMenu.Items;
                    // The controller's two items and its separator are placed at positions 6 to 8
                    // of the menu.
                    Assert.Equal(new[] { "miSave", "miOpen", "miSeparatorMultiConfiguration" }, new[] { items[6].Name, items[7].Name, items[8].Name });

                    // The list dialog is answered by selecting its first row, the only saved pair
                    // in the folder.
                    host.Fill = f => ((GalleTor.Utilities.FormShowData)f).dataGrid.Rows[0].Selected = true;
                    items["miOpen"].PerformClick();
                    // After reloading, there is one type node, the Type and Mark columns, and both
                    // walls.
                    Assert.Equal(new[] { "Generic 200" }, elementBrowser.bidBrowser.treeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Equal(new[] { "Type", "Mark" }, elementBrowser.bidBrowser.dataGridView.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name));
                    Assert.Equal(new[] { "W1", "W2" }, Column(elementBrowser.bidBrowser, "Mark"));
                }
                finally { form.Close(); }
            }
            // The hand-made folder is deleted after the host is disposed, so no later test finds
            // it.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TheLibraryDefaultsRestoreAWorkingFileAndAreListed()
        {
            // The library folder sits beside the built assembly of the command.
            string library = Path.Combine(Path.GetDirectoryName(typeof(ElementBrowserCommand).Assembly.Location), "library");
            // the grid's working parameters file replaced by library/ElementBrowser/Default.xml
            var controller = new ElementInfoBidDataController { LibraryLocation = library, selectedParametersFileName = "sp_Browser test.xml" };
            var defaults = new DefaultConfigurationControler(controller, ElementBrowserCommand.LibraryFolder);
            File.Delete(ApplicationData.GetFileName("sp_Browser test.xml", false));
            // The working file is deleted first, so finding Mark and Comments afterwards shows
            // that SetDefault restored it from the library.
            defaults.SetDefault();
            var restored = (List<ParameterInfo>)ApplicationData.DeserializeXml(typeof(List<ParameterInfo>), "sp_Browser test.xml");
            Assert.Equal(new[] { "Mark", "Comments" }, restored.Select(p => p.Name));

            var table = new DataTable();
            table.Columns.Add("FullPath"); table.Columns.Add("Files"); table.Columns.Add("Value"); table.Columns.Add("IsDefault", typeof(bool));
            // The table must already have the columns AddDefaultConfigurations fills. The
            // library's Default is added with IsDefault set.
            defaults.AddDefaultConfigurations(ref table);
            Assert.Contains(table.Rows.Cast<DataRow>(), r => (string)r["FullPath"] == "Default" && (bool)r["IsDefault"]);

            // the category defaults: Walls' pair, listed under its configuration name
            var browserController = new ElementInfoControlerModify2("grouping_ElementBrowser_Walls.xml", "ElementBrowser_Walls.xml") { LibraryLocation = library };
            var categoryDefaults = new GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers.DefaultConfigurationControler(browserController, ElementBrowserCommand.LibraryFolder);
            // Setting the Walls category narrows the defaults to that category's single pair,
            // listed by its configuration name.
            categoryDefaults.SetCategoryData((int)BuiltInCategory.OST_Walls);
            table.Clear();
            categoryDefaults.AddDefaultConfigurations(ref table);
            Assert.Equal("Walls by level", table.Rows.Cast<DataRow>().Single()["Files"]);
        }
    }
}
