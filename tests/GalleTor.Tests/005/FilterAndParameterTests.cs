/*
 * Tests of element filtering, shared parameters and family type lookup, each on a model loaded
 * from an XML data file. Model can write a copy of a data file with a units attribute, so one file
 * serves both unit systems, and All walks a control tree for controls of one type. The filter
 * tests run the filter command through the host's form-filling hook, then check the selection and
 * the settings saved afterwards, or build a filter tree directly. The shared parameter tests
 * create the same definitions repeatedly against one file to show they are reused and extended.
 * The framing test finds or duplicates family types by size inside a transaction published through
 * GlobalTransaction.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.ElementsFilter;
using GalleTor.Revit.Extentions.InsertElements;
using GalleTor.Revit.Extentions.Utilities;
using Xunit;
using ElementFilter = GalleTor.Revit.Extentions.ElementsFilter.ElementFilter;

namespace GalleTor.Tests.Extentions
{
    public class FilterAndParameterTests
    {
        // The model, with the root attribute units="IMPERIAL" when asked, as a project in those units is saved.
        static Document Model(string name, string units = null)
        {
            var path = TestHost.Data(name);
            // Without units the data file is opened in place, so the shared data file is never
            // rewritten.
            if (units != null)
            {
                var x = XElement.Load(path);
                x.SetAttributeValue("units", units);
                // path is reassigned to the temp copy inside the Save call, so the open below
                // reads the copy with the attribute.
                x.Save(path = Path.Combine(TestHost.TempFolder(), name));
            }
            return new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(path);
        }

        /// <summary>
        /// Recurses depth-first and yields a match before its descendants, at any depth. The
        /// control passed in is not itself included.
        /// </summary>
        static IEnumerable<T> All<T>(Control c) where T : Control =>
            c.Controls.Cast<Control>().SelectMany(k => (k is T t ? new[] { t } : new T[0]).Concat(All<T>(k)));

        [Fact]
        public void FilterCommandSelectsEveryDoorAtTheRootAndKeepsTheSettings()
        {
            var settings = ApplicationData.GetFileName(GlobalConstants.File_FilterFile, true);
            using (var host = new TestHost(TestHost.Data("filter.xml")))
            {
                // Level moved down as far as it goes: it stops above the fixed document
                host.Fill = f =>
                {
                    // Single requires the form to hold exactly one ListView.
                    var levels = All<ListView>(f).Single();
                    levels.Items["globalCaptionLevel"].Selected = true;
                    // One click per item is at least as many moves as there are positions, so the
                    // level ends as low as the list allows.
                    for (int i = 0; i < levels.Items.Count; i++)
                        All<Button>(f).Single(b => b.Name == "buttonMoveDown").PerformClick();
                };
                // The command returns Cancelled, yet it still leaves the matching doors selected.
                Assert.Equal(Result.Cancelled, host.Run(new ElementsFilterCommand()));
                Assert.Equal(new[] { 105, 106, 107, 112, 113, 114 },
                    host.UiApp.ActiveUIDocument.Selection.GetElementIds().Select(id => id.IntegerValue).OrderBy(i => i));
            }
            // Without a settings file the defaults were shown: Doors, by category and level and the fixed document.
            var kept = ((FormElementFiltering.ElementFilterFormSettings)ApplicationData.DeserializeXmlFromPath(
                typeof(FormElementFiltering.ElementFilterFormSettings), settings)).FilterSettings;
            // The settings are read back from the file after the host is disposed, so this checks
            // what the command saved.
            Assert.Equal(new[] { "Doors" }, kept.dataFilters.Select(f => f.Category));
            Assert.Equal(new[] { "globalCaptionCategory", "globalCaptionLevel", "globalCaptionDocument" }, kept.FilteringFields.Select(f => f.FieldName));
        }

        [Fact]
        public void ATreeNodeMatchesItsElementsAndConflictingLevelsAreDroppedUnlessFilledFromCurrent()
        {
            // Opened directly, without a TestHost, since no UI is involved.
            var doc = Model("filter.xml");
            var doors = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Doors).WhereElementIsNotElementType()
                .Select(e => new ElementInfoCS(e, true)).ToList();
            var root = new TreeNode();
            // Fields are given as level then room name, so the tree nests Level nodes over Room
            // nodes, and each node's Tag holds its ElementFilterInfo.
            ElementFilter.FormFilterTree(root, ElementFilter.FormFilterList(new[] { "globalCaptionLevel", "globalCaptionRoomName" }), doors, null);
            var office = (ElementFilterInfo)root.Nodes["Level 1"].Nodes["Office"].Tag;
            // Of all the doors, only 105 and 107 sit on Level 1 in the Office.
            Assert.Equal(new[] { 105, 107 }, doors.Where(d => ElementFilter.MatchElement(d, office)).Select(d => d.Id));

            // Level 1 against a current filter on Level 2: no pair, or Level 2 (the current's) with the flag.
            var current = new[] { new ElementFilterInfo { Level = "Level 2", Category = "Doors" } };
            // By default a level conflict yields no extended filter at all.
            Assert.Empty(ElementFilter.ExtendFilters(new[] { office }, current));
            // With the flag, exactly one filter comes back. It combines the node's room with the
            // current filter's level and category.
            var kept = ElementFilter.ExtendFilters(new[] { office }, current, true).Single();
            Assert.Equal(("Level 2", "Office", "Doors"), (kept.Level, kept.RoomName, kept.Category));
        }

        /// <summary>
        /// Builds two definitions keyed by name: GT Code, a text parameter bound to the given
        /// categories, and GT Size, a length in the geometry group bound to walls and doors.
        /// </summary>
        static Dictionary<string, SharedParameters.Definition> Definitions(Document doc, params BuiltInCategory[] codeCategories)
        {
            // Maps built-in category ids to the document's Category objects for binding.
            CategorySet Set(IEnumerable<BuiltInCategory> ids)
            {
                var set = new CategorySet();
                foreach (var id in ids) set.Insert(doc.Settings.Categories[id]);
                return set;
            }
            return new Dictionary<string, SharedParameters.Definition>
            {
                ["GT Code"] = new SharedParameters.Definition("GT Code", ParameterType.Text, Set(codeCategories)),
                ["GT Size"] = new SharedParameters.Definition("GT Size", ParameterType.Length, Set(new[] { BuiltInCategory.OST_Walls, BuiltInCategory.OST_Doors }),
                    BuiltInParameterGroup.PG_GEOMETRY, true, true),
            };
        }

        /// <summary>
        /// Creation changes the document's bindings, so it runs inside a transaction that is
        /// committed.
        /// </summary>
        static void Create(Document doc, string file, Dictionary<string, SharedParameters.Definition> definitions)
        {
            using (var t = new Transaction(doc, "shared"))
            {
                t.Start();
                SharedParameters.CreateSharedParametersNew(doc, file, "GalleTor", definitions, false, fileNameIsFullPath: true);
                t.Commit();
            }
        }

        [Fact]
        public void SharedParametersAreDefinedOnceBoundToTheirCategoriesAndExtended()
        {
            using (var host = new TestHost(TestHost.Data("filter.xml")))
            {
                var doc = host.Document;
                var file = Path.Combine(TestHost.TempFolder(), "shared.txt");
                // A marker name for the user's shared parameter file. The assertions show it is
                // restored after creation works on the other file.
                doc.Application.SharedParametersFilename = "user.txt";
                // Each "PARAM" line in the file is one definition, so this counts definitions.
                int Params() => File.ReadAllLines(file).Count(l => l.StartsWith("PARAM\t"));

                Create(doc, file, Definitions(doc, BuiltInCategory.OST_Walls, BuiltInCategory.OST_Doors));
                Assert.Equal(new[] { "GT Code", "GT Size" }, SharedParameters.CreatedParametersNameList);
                // Two definitions are written, two bindings are made, and the user's file name is
                // back to the marker.
                Assert.Equal((2, 2, "user.txt"), (Params(), doc.ParameterBindings.Size, doc.Application.SharedParametersFilename));
                // Instances of walls and doors get the instance parameter, the door type the type one; rooms nothing.
                Assert.NotNull(doc.GetElement(new ElementId(101)).LookupParameter("GT Code"));
                Assert.NotNull(doc.GetElement(new ElementId(105)).LookupParameter("GT Code"));
                Assert.NotNull(doc.GetElement(new ElementId(31)).LookupParameter("GT Size"));
                Assert.Null(doc.GetElement(new ElementId(103)).LookupParameter("GT Code"));

                // Again: found, nothing added to the file or the bindings.
                Create(doc, file, Definitions(doc, BuiltInCategory.OST_Walls, BuiltInCategory.OST_Doors));
                // The second run creates nothing and reports both parameters as already existing.
                Assert.Empty(SharedParameters.CreatedParametersNameList);
                Assert.Equal(new[] { "GT Code", "GT Size" }, SharedParameters.ExistingParametersNamesList);
                Assert.Equal((2, 2), (Params(), doc.ParameterBindings.Size));

                // Rooms asked for too: added to the existing binding.
                Create(doc, file, Definitions(doc, BuiltInCategory.OST_Walls, BuiltInCategory.OST_Doors, BuiltInCategory.OST_Rooms));
                // The empty loop body is intended: the condition advances until the key is GT
                // Code's definition.
                var code = doc.ParameterBindings.ForwardIterator();
                while (code.MoveNext() && code.Key.Name != "GT Code") { }
                // The existing GT Code binding now covers three categories, and the definition and
                // binding counts stay at two.
                Assert.Equal(new[] { "Doors", "Rooms", "Walls" },
                    ((ElementBinding)code.Current).Categories.Cast<Category>().Select(c => c.Name).OrderBy(n => n));
                Assert.Equal((2, 2), (Params(), doc.ParameterBindings.Size));
                // The room gained the parameter through the extended binding.
                Assert.NotNull(doc.GetElement(new ElementId(103)).LookupParameter("GT Code"));
                // No message was shown in any of the three runs.
                Assert.Equal(new string[0], host.Captions);
            }
        }

        // A parameter of a group that the file lacks; a parameter line cut short after its type.
        [Theory]
        [InlineData("*PARAM\tGUID\tNAME\nPARAM\tnot-a-guid\tBroken\tTEXT\t\t7\t1\n")]
        [InlineData("*GROUP\tID\tNAME\nGROUP\t1\tGalleTor\n*PARAM\tGUID\tNAME\nPARAM\t0b5f3c1e-8a2d-4c7b-9e41-2f6a8d3c5b17\tGT Code\tTEXT\n")]
        public void AnUnreadableSharedParameterFileCreatesNothingAndIsLeftAsItWas(string garbage)
        {
            // Opened without TestHost, so nothing here goes through the host's message capture.
            var doc = Model("filter.xml");
            var file = Path.Combine(TestHost.TempFolder(), "shared.txt");
            File.WriteAllText(file, garbage);
            doc.Application.SharedParametersFilename = "user.txt";
            Create(doc, file, Definitions(doc, BuiltInCategory.OST_Walls));
            Assert.Empty(SharedParameters.CreatedParametersNameList);
            // No binding is made, the user's file name is restored, and the file's text is exactly
            // what was written.
            Assert.Equal((0, "user.txt", garbage), (doc.ParameterBindings.Size, doc.Application.SharedParametersFilename, File.ReadAllText(file)));
        }

        // Sizes in the project's display units: millimetres, or inches shown to 1/8 in an imperial project.
        [Theory]
        [InlineData(null, 200, 300, "HEA 200x300 mm", 0)]         // the type itself
        [InlineData(null, 200, 400, "HEA 200x400 mm", 0)]         // another type of the family
        [InlineData(null, 200.4, 499.6, "HEA 200x500 mm", 1)]     // a duplicate named from the rounded sizes
        [InlineData(null, 200, 600, "HEA 200x600 mm 1", 1)]       // the name is taken by a type of other sizes
        [InlineData("IMPERIAL", 8.06, 10.3, "HEA 8x10.25 mm", 1)]
        public void FamilyTypeOfTheSizesIsFoundOrDuplicated(string units, double width, double height, string name, int added)
        {
            var doc = Model("framing.xml", units);
            // Internal lengths are in feet: 304.8 mm or 12 in per foot. For example, 200 mm
            // becomes 200 / 304.8 ≈ 0.656 ft. In the imperial row, 8.06 in rounds to 8 and 10.3 in
            // to 10.25 at 1/8 in, giving the name in that row.
            double perFoot = units == null ? 304.8 : 12;
            var source = (FamilySymbol)doc.GetElement(new ElementId(51));
            int before = ElementInfoUtils.Symbols(source.Family).Count;
            var t = new Transaction(doc, "framing");
            t.Start();
            // The transaction is published for the code under test and cleared in finally, so
            // later tests never see a closed transaction here.
            GlobalTransaction.Transaction = t;
            try
            {
                // Sizes are passed in feet, the document's internal unit.
                var found = FamilySymbolUtilities.GetOrCreateFamilyType(source, width / perFoot, height / perFoot, new DimensionManager(), usePassedWidthHeight: true);
                t.Commit();
                Assert.Equal(name, found.Name);
                // The type holds the exact requested sizes even when its name uses rounded ones:
                // 200.4 mm is named 200 but stored as 200.4.
                Assert.Equal(width / perFoot, BeamUtils.GetB(found), 4);
                Assert.Equal(height / perFoot, BeamUtils.GetH(found), 4);
                // The source type keeps its 300 mm height, so a duplicate was changed and not the
                // original.
                Assert.Equal(300 / 304.8, BeamUtils.GetH(source), 9);
                // added is 1 only in the rows where a new type had to be duplicated.
                Assert.Equal(before + added, ElementInfoUtils.Symbols(source.Family).Count);
            }
            finally { GlobalTransaction.Transaction = null; }
        }
    }
}
