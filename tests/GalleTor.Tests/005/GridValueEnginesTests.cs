/*
 * Calls the engines behind the grid's value commands directly on grid-values.xml, so each result
 * can be checked against numbers worked out by hand. The tests cover CalculateElevations in its
 * six variants and CalculateCoordinates in shared and project coordinates, in millimetres or feet.
 * They also cover grid location marks, orientation, door swing and host marks, the text parameter
 * picker, and the reading of a grid selection. Engines that change the model run inside a test
 * transaction that is committed once the asserts in it pass.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using GalleTor.Revit.Extentions.Common.Controls.SortMark;
using Xunit;
using SwingDirection = GalleTor.Revit.Extentions.Common.Controls.SwingDirection.SwingDirection;
using CurveCalculationtype = GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands.CalculateCoordinates.CurveCalculationtype;
using LocationMarkType = GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands.StructuralFramingGrids.LocationMarkType;

namespace GalleTor.Tests.Extentions
{
    // grid-values.xml: the project lies 1000 ft east, 2000 ft north and 100 ft up, turned 90 degrees to true north.
    public class GridValueEnginesTests
    {
        static Element Get(Document doc, int id) => doc.GetElement(new ElementId(id));
        static string Text(Element e, string name) => e.LookupParameter(name).AsString();

        [Fact]
        public void TheBoxElevationsInTheSixVariants()
        {
            using (var host = new TestHost(TestHost.Data("grid-values.xml")))
            {
                var box = Get(host.Document, 20);
                var elevations = new Dictionary<string, double>();
                using (var t = new Transaction(host.Document, "Elevations"))
                {
                    t.Start();
                    // Each code rewrites Elev and is read before the next: PT 12 + 3 = 15 and PB
                    // 12, LT and LB the same less the 10 ft level (5 and 2), T and B plus the 100
                    // ft shared elevation (115 and 112).
                    foreach (var code in new[] { "PT", "PB", "LT", "LB", "T", "B" })
                    {
                        CalculateElevations.CalculateElevationss(code, new List<Element> { box }, "Elev", host.UiApp, false);
                        elevations[code] = box.LookupParameter("Elev").AsDouble();
                    }
                    t.Commit();
                }
                // 2 x 2 x 3 ft standing at 12 ft, level at 10 ft, shared elevation 100 ft.
                Assert.Equal(new[] { 15.0, 12, 5, 2, 115, 112 }, elevations.Values.Select(v => System.Math.Round(v, 9)));
            }
        }

        [Fact]
        public void CoordinatesOfTheBeamMiddleAndTheBoxInSharedAndProjectCoordinates()
        {
            using (var host = new TestHost(TestHost.Data("grid-values.xml")))
            {
                Element beam = Get(host.Document, 32), box = Get(host.Document, 20);
                // The flag true gives millimetres: 3048 mm below is 10 ft.
                var millimetres = new CalculateCoordinates(host.UiApp, true);
                // The middle (10, 0, 20) ft turns to (0, 10) and moves to (1000, 2010, 120) ft.
                Assert.Equal("X: 304800; Y: 612648; Z: 36576", millimetres.CalculateCoordinatess(beam, CurveCalculationtype.SharedMiddlePoint));
                // Project coordinates skip the turn and the offset: the middle (10, 0, 20) ft is
                // 3048, 0, 6096 mm.
                Assert.Equal("X: 3048; Y: 0; Z: 6096", millimetres.CalculateCoordinatess(beam, CurveCalculationtype.ProjectMiddlePoint));
                // The end point (20, 0, 20) ft: 20 ft is 6096 mm.
                Assert.Equal("X: 6096; Y: 0; Z: 6096", millimetres.CalculateCoordinatess(beam, CurveCalculationtype.ProjectEndPoint));
                // A point location is the start and end too; without display units in feet.
                Assert.Equal("X: 980; Y: 2010; Z: 112", new CalculateCoordinates(host.UiApp, false).CalculateCoordinatess(box, CurveCalculationtype.SharedStartPoint));
            }
        }

        [Fact]
        public void GridMarksOrientationHandAndHostMark()
        {
            using (var host = new TestHost(TestHost.Data("grid-values.xml")))
            {
                var doc = host.Document;
                Element beam = Get(doc, 32), box = Get(doc, 20), door = Get(doc, 52), flippedDoor = Get(doc, 53);
                var marks = new List<string>();
                using (var t = new Transaction(doc, "Values"))
                {
                    t.Start();
                    var grids = new StructuralFramingGrids(host.UiApp);
                    foreach (var type in new[] { LocationMarkType.StartLocationMark, LocationMarkType.LocationMark, LocationMarkType.EndLocationMark })
                    {
                        // One entry comes back for the beam and the box together; the beam's Grid
                        // Mark is read after each variant.
                        Assert.Single(grids.SetLocationMarks(new List<Element> { beam, box }, "Grid Mark", type, false));
                        marks.Add(Text(beam, "Grid Mark"));
                    }

                    // The box faces project north, which is true west.
                    Assert.True(OrientationServices.SaveElementOrientation(box, "Orientation"));
                    Assert.Equal("W", Text(box, "Orientation"));
                    // The 8-point compass with the angle appended.
                    Assert.True(OrientationServices.CalculateElementOrientation(box, new CalculateOrientationConfig { CompassType = CompassType.c8Point, WriteAngle = true }, "Orientation"));
                    Assert.Equal("W 270°", Text(box, "Orientation"));

                    var elements = new List<Element> { door, flippedDoor, box };
                    // The ref list is narrowed to the category's doors, so the box is dropped.
                    Assert.True(SwingDirection.Write(doc, door.Category, "Swing", ref elements, null, null, false, null, false, false));
                    Assert.Equal(new[] { door, flippedDoor }, elements);
                    // With no marks given, the unflipped door reads Left and the flipped one
                    // Right.
                    Assert.Equal(("Left", "Right"), (Text(door, "Swing"), Text(flippedDoor, "Swing")));
                    // Hand/flip: the marks given, under a progress.
                    Assert.True(SwingDirection.Write(doc, door.Category, "Swing", ref elements, "Not flipped", "Flipped", true, "Hand", true, false));
                    Assert.Equal(("Not flipped", "Flipped"), (Text(door, "Swing"), Text(flippedDoor, "Swing")));

                    Assert.True(CopyHostElementMarkCommand.CopyHostElementMark("Host Mark", new List<Element> { door, box }));
                    // The door takes its host's mark, W1.
                    Assert.Equal("W1", Text(door, "Host Mark"));
                    t.Commit();
                }
                // Start, middle and end of the beam: at A-1, between 1 and 2 on A, and at A-2.
                Assert.Equal(new[] { "A-1", "A/1-2", "A-2" }, marks);
            }
        }

        [Fact]
        public void TheParameterListOffersTheCategoryTextParametersAndMakesANewOneShared()
        {
            using (var host = new TestHost(TestHost.Data("grid-values.xml")))
            {
                var doc = host.Document;
                var doors = Get(doc, 52).Category;
                // The host answers OK: the first of the sorted list, or the name asked for, selected.
                Assert.Equal("Host Mark", InstaceTextParametersGetter.GetParameter(doc, doors));
                Assert.Equal("Swing", InstaceTextParametersGetter.GetParameter(doc, doors, "Swing"));
                // Asking for Area parameters gives null: none is offered for the category.
                Assert.Null(InstaceTextParametersGetter.GetParameter(doc, doors, ParameterType: ParameterType.Area));
                using (var t = new Transaction(doc, "New parameter"))
                {
                    t.Start();
                    // Making a new parameter changes the document, so it runs in a transaction;
                    // the name asked for comes back.
                    Assert.Equal("Door Code", InstaceTextParametersGetter.GetTextParameter(doc, doors, "Door Code", null));
                    t.Commit();
                }
                // Null-conditional, so a missing parameter fails the assert as null rather than
                // throwing.
                Assert.True(Get(doc, 53).LookupParameter("Door Code")?.IsShared);
            }
        }

        [Fact]
        public void TheGridSelectionGivesCategoryElementsAndParameterAndRefusesMixedCategories()
        {
            using (var host = new TestHost(TestHost.Data("grid-values.xml")))
            using (var grid = new DataGridView { AllowUserToAddRows = false })
            {
                var doc = host.Document;
                // ZALTEZAElementHid holds each row's ElementInfoCS; Swing is a parameter of the
                // doors and Family is a plain column.
                grid.Columns.Add("ZALTEZAElementHid", "");
                grid.Columns.Add("Swing", "Swing");
                grid.Columns.Add("Family", "Family");
                foreach (var id in new[] { 52, 53, 41 })
                    grid.Rows.Add(new ElementInfoCS(Get(doc, id), false), "", "");

                bool Read(out bool select, out Category category, out string name, out List<Element> elements)
                {
                    // The outputs are reset before each call, since the method takes category,
                    // name and elements by ref.
                    category = null; name = null; elements = null;
                    var view = grid;
                    return CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out select, ref category, ref name, ref elements, ref view, doc, StorageType.String);
                }

                grid.Rows[1].Cells["Swing"].Selected = true;
                Assert.True(Read(out bool select, out Category category, out string name, out List<Element> elements));
                // A parameter column in one door row: no user pick, category Doors, parameter
                // Swing, element 53.
                Assert.Equal((false, "Doors", "Swing", 53), (select, category.Name, name, elements.Single().Id.IntegerValue));

                // A column that is no parameter leaves the parameter to the user.
                grid.ClearSelection();
                grid.Rows[0].Cells["Family"].Selected = true;
                Assert.True(Read(out select, out category, out name, out elements));
                // select is true: the user is to pick the parameter.
                Assert.True(select);

                // Doors and a wall: no single category.
                grid.Rows[2].Cells["Family"].Selected = true;
                Assert.False(Read(out select, out category, out name, out elements));
            }
        }
    }
}
