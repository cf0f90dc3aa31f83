/*
 * Tests that drive the classification dialogs and the normative-parameter data against a TestHost
 * document loaded from filter.xml. The reference tables are read from the library folder next to
 * the test assembly. Each test opens a form with Show, makes a choice through the form's controls
 * and clicks OK. It then checks the form's answer and what writing that answer into the document
 * produces. The helpers find controls by name at any depth, flatten a tree view depth first, and
 * wrap each document change in one committed transaction, because parameters can only be created
 * and set while a transaction is open.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions;
using GalleTor.Revit.Extentions.BIDGUI.Forms;
using GalleTor.Revit.Extentions.Common.Controls.DataReader;
using GalleTor.Revit.Extentions.Common.Normatives;
using GalleTor.Revit.Extentions.UniformatClasificationReader;
using GalleTor.Revit.Extentions.UniformatClasificationReader.Forms;
using GalleTor.Revit.Extentions.Utilities;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    public class GridClassificationTests
    {
        /// <summary>
        /// The folder named "library" beside the test assembly, found through TestHost's assembly
        /// location; every form here that takes a library path is given this one, except the
        /// normatives test, which builds its own.
        /// </summary>
        static readonly string Library = Path.Combine(Path.GetDirectoryName(typeof(TestHost).Assembly.Location), "library");

        /// <summary>
        /// Searches nested containers too; Single throws when the name is missing or used twice, so
        /// a renamed control fails the test at the lookup rather than later.
        /// </summary>
        static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        /// <summary>
        /// Yields each node before its children, depth first, so the sequence follows the order the
        /// tree displays: a level 1 node, its level 2 node, that node's level 3 entries, then the
        /// next level 1 node.
        /// </summary>
        static IEnumerable<TreeNode> All(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        /// <summary>
        /// Start, action, Commit in that order; if the action throws, Commit is never reached and
        /// the exception reaches the test.
        /// </summary>
        static void InTransaction(Document doc, System.Action action)
        {
            using (var t = new Transaction(doc, "test"))
            {
                t.Start();
                action();
                t.Commit();
            }
        }

        [Fact]
        public void AUniformatCodeFromTheShippedTableIsWrittenToTheWallsWithItsLevels()
        {
            // The form is limited to the Walls category and built as a tree (isFlat false); its
            // level keys and code key are named by LevelTitleString and Column_Code, which the
            // SelectedRowCodes check below relies on.
            using (var host = new TestHost(TestHost.Data("filter.xml")))
            using (var form = new UniformatClassificationForm(host.UiApp, Library, GlobalParameters.File_uniformatClassification)
            { isFlat = false, LevelTitleString = "Uniformat Level", Column_Code = "Uniformat Code", SelectedElementCategoryName = "Walls" })
            {
                var doc = host.Document;
                // Show rather than ShowDialog, so the call returns and the test can work the
                // controls and click OK itself; ShowDialog would block here.
                form.Show();
                // Only the entries of walls, under their levels.
                var tree = Find<TreeView>(form, "treeView");
                // Only three level 1 groups remain once the entries are limited to walls.
                Assert.Equal(new[] { "A SUBSTRUCTURE", "B SHELL", "C INTERIORS" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // Level 3 entries in tree order: each group holds exactly one wall code here.
                Assert.Equal(new[] { "A2020", "B2010", "C1010" }, All(tree.Nodes).Select(n => (UniformatEntry)n.Tag).Where(e => e.Level == 3).Select(e => e.Code));
                // The node must be selected before OK, since the OK click is expected to answer
                // with this node's entry.
                tree.SelectedNode = All(tree.Nodes).Single(n => ((UniformatEntry)n.Tag).Code == "B2010");
                Find<Button>(form, "buttonOK").PerformClick();

                // Comparing a tuple checks the chosen code and the dialog result in one assertion.
                Assert.Equal(("B2010", DialogResult.OK), (form.codeValue, form.DialogResult));
                // One pair for the code under Column_Code, then one per level, keyed as
                // LevelTitleString plus the level number and valued with the level's code and
                // description; for B2010 that gives levels 1 to 3 as B SHELL, B20 Exterior
                // Enclosure and B2010 Exterior Walls.
                Assert.Equal(new[] { "Uniformat Code=B2010", "Uniformat Level 1=B SHELL", "Uniformat Level 2=B20 Exterior Enclosure", "Uniformat Level 3=B2010 Exterior Walls" },
                    form.SelectedRowCodes.Select(c => c.Key + "=" + c.Value));
                // The categories cover the whole opened table, not only walls: doors appear
                // although the form was limited to walls.
                Assert.Contains((int)BuiltInCategory.OST_Doors, form.OpenedFileCategories.Keys);

                // One text parameter a code, bound to the table's categories; the walls get the values.
                var categories = new CategorySet();
                // Every category of the table goes into one set, so each parameter is bound to all
                // of them.
                foreach (Category category in form.OpenedFileCategories.Values) categories.Insert(category);
                // One text definition per selected key, named after that key, so each code and
                // level becomes its own shared parameter in the PG_TEXT group.
                var definitions = form.SelectedRowCodes.ToDictionary(c => c.Key, c => new SharedParameters.Definition(c.Key, ParameterType.Text, categories, BuiltInParameterGroup.PG_TEXT, true, false));
                // Elements 101 and 102 are the walls of filter.xml that receive the values.
                var walls = new[] { 101, 102 }.Select(id => doc.GetElement(new ElementId(id))).ToList();
                InTransaction(doc, () =>
                {
                    // The shared-parameter file goes to the temp folder; the named argument marks
                    // its path as full. The parameters are created before the values are set,
                    // inside the same transaction, because LookupParameter finds nothing until the
                    // binding exists.
                    SharedParameters.CreateSharedParametersNew(doc, Path.Combine(TestHost.TempFolder(), "C_S_P.txt"), "GalleTor", definitions, false, fileNameIsFullPath: true);
                    foreach (var wall in walls)
                        foreach (var code in form.SelectedRowCodes)
                            wall.LookupParameter(code.Key).Set(code.Value);
                });
                // Both walls received the same code.
                Assert.Equal(new[] { "B2010", "B2010" }, walls.Select(w => w.LookupParameter("Uniformat Code").AsString()));
                Assert.Equal("B20 Exterior Enclosure", walls[1].LookupParameter("Uniformat Level 2").AsString());
                // Element 105, which the later tests treat as a door, has the parameter because of
                // the binding to all table categories, though no value was written to it.
                Assert.NotNull(doc.GetElement(new ElementId(105)).LookupParameter("Uniformat Code"));
            }
        }

        [Fact]
        public void ASharedParameterIsMadeFromTheFormsAnswerInTheUsersFile()
        {
            ApplicationData.GetFileName(GlobalConstantsBid.File_CreateSharedParametersOptionsFile, true);
            // The user's own parameter file; it is created empty first so it exists when the form
            // is pointed at it.
            var file = Path.Combine(TestHost.TempFolder(), "mine.txt");
            File.WriteAllText(file, "");
            using (var host = new TestHost(TestHost.Data("filter.xml")))
            {
                var doc = host.Document;
                // Parameter types grouped by unit group; finding HVACAirflow under HVAC checks the
                // grouping before the form uses it.
                var types = UnitTypeEnumerator.GetGroupedParameterTypesByUnitGroup(doc);
                Assert.Contains(ParameterType.HVACAirflow, types[UnitGroup.HVAC]);
                using (var form = new FormAddSharedParameter(doc, SharedParameterInfo.GetSharedParameterInfoDefinitions(doc, false), types))
                {
                    form.Show();
                    Find<ComboBox>(form, "comboBoxName").Text = "GT Height";
                    var type = Find<ComboBox>(form, "comboBoxType");
                    type.SelectedItem = type.Items.Cast<object>().Single(i => i.ToString() == "Length");
                    // With this radio button checked the answer below comes back with Instance
                    // false, that is a type parameter.
                    Find<RadioButton>(form, "radioButtonType").Checked = true;
                    // Unchecking the general option makes the form take the file and group typed
                    // below instead.
                    Find<CheckBox>(form, "checkBoxUseGeneral").Checked = false;
                    Find<TextBox>(form, "textBoxFile").Text = file;
                    Find<TextBox>(form, "textBoxGroup").Text = "Mine";
                    Find<Button>(form, "buttonOK").PerformClick();

                    // The form's answer: the group is PG_DATA though no group was chosen in the
                    // form.
                    var p = form.ParameterForCreation;
                    Assert.Equal(("GT Height", ParameterType.Length, BuiltInParameterGroup.PG_DATA, false), (p.Name, p.ParameterType, p.ParameterGroup, p.Instance));
                    // The settings hold the choice of file and group separately from the parameter
                    // itself.
                    Assert.Equal((false, file, "Mine"), (form.Settings.UseGeneral, form.Settings.File, form.Settings.Group));

                    // As the grid does: the user's file and group, the parameter bound to the doors' type.
                    var doors = new CategorySet();
                    doors.Insert(doc.Settings.Categories[BuiltInCategory.OST_Doors]);
                    // Built like the grid does it: the last argument is !p.Instance, true here,
                    // which matches finding the parameter on the doors' type, element 31, below.
                    var definitions = new Dictionary<string, SharedParameters.Definition>
                    {
                        [p.Name] = new SharedParameters.Definition(p.Name, p.ParameterType, doors, p.ParameterGroup, true, !p.Instance)
                    };
                    // The file and group come from the form's settings, so the definition is
                    // written into the user's file and not into a default one.
                    InTransaction(doc, () => SharedParameters.CreateSharedParametersNew(doc, form.Settings.File, form.Settings.Group, definitions, false, false, true));
                    Assert.NotNull(doc.GetElement(new ElementId(31)).LookupParameter("GT Height"));
                    // A defined parameter shows up in a shared-parameter file as a line starting
                    // with PARAM and a tab; the check looks for one naming GT Height.
                    Assert.Contains(File.ReadAllLines(file), l => l.StartsWith("PARAM\t") && l.Contains("GT Height"));
                }
                // The file choice is kept for the next time.
                using (var again = new FormAddSharedParameter(doc, SharedParameterInfo.GetSharedParameterInfoDefinitions(doc, false), UnitTypeEnumerator.GetGroupedParameterTypesByUnitGroup(doc)))
                    Assert.Equal((false, file), (again.Settings.UseGeneral, again.Settings.File));
            }
        }

        [Fact]
        public void TheCcsClassificationIsReadFromTheLibraryAddressAndPairedWithTheSelectedRooms()
        {
            ApplicationData.GetFileName(GlobalConstantsBid.Prefix_CCSSpace + "Settings.xml", true);
            using (var host = new TestHost(TestHost.Data("filter.xml")))
            {
                // A second instance, never shown and with InitBidBrowser off, used only to read
                // the classification and turn its entries into a table.
                var fetch = new FormCCSSpaceFunctionClassification(host.UiApp, Library, GlobalParameters.File_CCSSpaceFunctionClassification) { InitBidBrowser = false };
                fetch.RetrieveDataFromWeb();
                // The entries become a DataTable whose columns are named by the GlobalParameters
                // constants used below.
                var table = fetch.FormDataTableFromEntries(fetch.UniformatEntries);
                // The column name is bracketed in the filter expression because DataTable.Select
                // needs brackets around names with spaces or special characters; Single requires
                // exactly one BAA row.
                var office = table.Select("[" + GlobalParameters.column_CCSSpaceClassCode + "] = 'BAA'").Single();
                // For BAA: its description, the main class description, the class code with
                // description, and the subclass code with description.
                Assert.Equal(new object[] { "Office room", "Work", "BA Offices", "BAA Office room" }, new[] { GlobalParameters.column_CCSSpaceClassDescription,
                    GlobalParameters.column_CCSSpaceMainClassDescription, GlobalParameters.column_CCSClassCodeAndDescription, GlobalParameters.column_CCSSubClassCodeAndDescription }.Select(c => office[c]));
                // Each row carries a GUID string: 36 characters, 32 hex digits and 4 hyphens.
                Assert.Equal(36, office[GlobalParameters.column_GUID].ToString().Length);

                // Two elements are selected before the form opens; only 103 comes back paired
                // below, so 105 is left out.
                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new[] { new ElementId(103), new ElementId(105) });
                using (var form = new FormCCSSpaceFunctionClassification(host.UiApp, Library, GlobalParameters.File_CCSSpaceFunctionClassification))
                {
                    form.Show();
                    var grid = Find<DataGridView>(form, "dataGridView");
                    // Setting CurrentCell on the BBA row is what makes that row the chosen one for
                    // OK.
                    grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[GlobalParameters.column_CCSSpaceClassCode].Value == "BBA").Cells[GlobalParameters.column_CCSSpaceClassCode];
                    Find<Button>(form, "buttonOK").PerformClick();
                    // The answer pairs each kept element with the chosen row; Single requires
                    // exactly one pair.
                    var pair = form.selectedRow.Single();
                    // The BBA row carries BB Meeting as its class code and description.
                    Assert.Equal((103, "BB Meeting"), (pair.element.Id.IntegerValue, pair.dataRow[GlobalParameters.column_CCSClassCodeAndDescription]));
                }
            }
        }

        [Fact]
        public void TheCategorysNormativeParametersFromTheLibraryAreMadeWithThePrefixAndTheirValuesInDisplayUnits()
        {
            // A private library for this test, so the normatives file doesn't come from the
            // shipped library.
            var library = TestHost.TempFolder();
            // The file is named after the category, OST_Doors, under the Global_Normatives folder.
            // FireRating leaves ParameterType and Instance at their defaults and is read back as
            // text on each door; Frame is a type length whose value is given in millimetres.
            ApplicationData.SerializeXmlWithPath(new List<GeneralParameterItem>
            {
                new GeneralParameterItem { Name = "FireRating", Value = "EI60" },
                new GeneralParameterItem { Name = "Frame", ParameterType = ParameterType.Length, Instance = false, Value = "2100" },
            }, Path.Combine(library, GlobalConstantsBid.Global_Normatives, "OST_Doors.xml"));
            using (var host = new TestHost(TestHost.Data("filter.xml")))
            {
                var doc = host.Document;
                var doors = new[] { 105, 106 }.Select(id => doc.GetElement(new ElementId(id))).ToList();
                // CategoryId selects the category's normatives file; Elements are the two doors
                // that receive the values.
                var normatives = new NormativeData(host.UiApp, library) { CategoryId = (int)BuiltInCategory.OST_Doors, Elements = doors };
                // The dialog lists them and the host answers OK; the parameters are made in the open transaction.
                Autodesk.Revit.UI.Result result = Autodesk.Revit.UI.Result.Failed;
                // ManageData runs inside the open transaction with the prefix PV_M_ and the dialog
                // caption.
                InTransaction(doc, () => result = normatives.ManageData("PV_M_", "General Parameters"));
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, result);
                // host.Captions records the captions of the dialogs the host answered.
                Assert.Contains("General Parameters", host.Captions);
                Assert.Equal(new[] { "EI60", "EI60" }, doors.Select(e => e.LookupParameter("PV_M_FireRating").AsString()));
                // The type parameter on the doors' type, read in millimetres.
                Assert.Null(doors[0].LookupParameter("PV_M_Frame"));
                // 2100 mm divided by 304.8 mm per foot is about 6.889763780 feet, the value Revit
                // stores internally; the last argument compares to 9 decimal places.
                Assert.Equal(2100 / 304.8, doc.GetElement(new ElementId(31)).LookupParameter("PV_M_Frame").AsDouble(), 9);
            }
        }
    }
}
