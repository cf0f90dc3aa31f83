/*
 * Tests of formula evaluation and of drawing a grid as a table, on a model of generic model boxes.
 * Helpers collect the boxes, wrap their parameters in ParameterInfo, and build Formula objects
 * from a text, its token list and a map of the parameters it names. Private members of Formula and
 * TableDataFormatForm are reached by reflection with the Hidden flags. CheckFamily is a family
 * file in a library folder beside the test assembly, passed to both calculation and the unit
 * check. The table test draws into a drafting view, then draws again over it to check that the old
 * table is replaced.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using ParameterInfo = GalleTor.ElementExtentions.ParameterInfo;
using GalleTor.Revit.Extentions.CalculateValue;
using GalleTor.Revit.Extentions.DrawDataTable;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    public class FormulaAndDrawTableTests
    {
        /// <summary>
        /// Binding flags for the private instance members called by reflection below.
        /// </summary>
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// The path is resolved next to the built test assembly, so the family file must be copied
        /// into its library folder.
        /// </summary>
        static readonly string CheckFamily = Path.Combine(Path.GetDirectoryName(typeof(TestHost).Assembly.Location), "library", "M_FormulaCheckFamily.rfa");

        static List<Element> Boxes(Document doc) =>
            new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_GenericModel).WhereElementIsNotElementType().ToElements().ToList();

        static ParameterInfo Info(Element e, string name) => new ParameterInfo(e.LookupParameter(name), true);

        /// <summary>
        /// Formulas built here target Perimeter and may name Width and Depth. The token list must
        /// match the text split into its parts.
        /// </summary>
        static Formula Numeric(Element box, string text, params string[] parts) =>
            Formula.CreateFormula(Info(box, "Perimeter"), text, parts, new Dictionary<string, ParameterInfo> { ["Width"] = Info(box, "Width"), ["Depth"] = Info(box, "Depth") });

        /// <summary>
        /// Calls the private calculation directly, with the document, the elements to write, the
        /// main parameter and the check family.
        /// </summary>
        static void Calculate(Formula formula, Document doc, List<Element> elements, ParameterInfo main) =>
            typeof(Formula).GetMethod("CalculateFormulaForElements", Hidden).Invoke(formula, new object[] { doc, elements, main, CheckFamily, true });

        [Fact]
        public void FormulasGiveEachElementItsValue()
        {
            using (var host = new TestHost(TestHost.Data("tables.xml")))
            {
                var boxes = Boxes(host.Document);
                // The plain 100 is read in the parameter's display unit, millimetres.
                var perimeter = Numeric(boxes[0], "2 * (Width + Depth) + 100", "2", "*", "(", "Width", "+", "Depth", ")", "+", "100");
                Calculate(perimeter, host.Document, boxes, Info(boxes[0], "Perimeter"));
                // Values are stored in feet and converted back with 304.8, rounded to 6 places to
                // absorb floating error. The first box gives 3100, so its Width + Depth is 1500
                // mm.
                Assert.Equal(new[] { 3100.0, 4600.0, 2500.0 }, boxes.Select(b => System.Math.Round(b.LookupParameter("Perimeter").AsDouble() * 304.8, 6)));

                // A text formula joins the values of its parameters.
                var label = Formula.CreateFormula(Info(boxes[0], "Label"), "Mark + \"-A\"", new[] { "Mark", "+", "\"-A\"" },
                    new Dictionary<string, ParameterInfo> { ["Mark"] = Info(boxes[0], "Mark") });
                Calculate(label, host.Document, boxes, Info(boxes[0], "Label"));
                // Each box gets its own Mark with the literal appended.
                Assert.Equal(new[] { "B1-A", "B2-A", "B3-A" }, boxes.Select(b => b.LookupParameter("Label").AsString()));
            }
        }

        [Fact]
        public void BadFormulasAreRefusedAndChangeNothing()
        {
            using (var host = new TestHost(TestHost.Data("tables.xml")))
            {
                var boxes = Boxes(host.Document);
                var main = Info(boxes[0], "Perimeter");
                // The unit check is private, so it is invoked by reflection on each formula.
                var checkUnits = typeof(Formula).GetMethod("CheckUnitsConsistensy", Hidden);
                // A length times a length is an area, not a perimeter; an unclosed parenthesis doesn't parse.
                var area = Numeric(boxes[0], "Width * Depth", "Width", "*", "Depth");
                Assert.False((bool)checkUnits.Invoke(area, new object[] { host.Document, CheckFamily, main }));
                Assert.False((bool)checkUnits.Invoke(Numeric(boxes[0], "2 * (Width + Depth", "2", "*", "(", "Width", "+", "Depth"), new object[] { host.Document, CheckFamily, main }));
                // A conditional that returns one of two lengths still gives a length, so it passes
                // the check.
                Assert.True((bool)checkUnits.Invoke(Numeric(boxes[0], "if(Width > Depth, Width, Depth)", "if", "(", "Width", ">", "Depth", ",", "Width", ",", "Depth", ")"), new object[] { host.Document, CheckFamily, main }));
                // Calculating the refused area formula writes nothing: every Perimeter stays 0.
                Calculate(area, host.Document, boxes, main);
                Assert.All(boxes, b => Assert.Equal(0, b.LookupParameter("Perimeter").AsDouble()));

                object result = null;
                // An unclosed parenthesis makes compilation return false.
                Assert.False(new JITCalculator { ShowMessages = false }.CompileFormula("\"B1\" + (\"-A\"", ref result));
                // Multiplication binds first, so 2 * 3 gives 6 and "B" + 6 gives "B6", returned
                // through the ref argument.
                Assert.True(new JITCalculator { ShowMessages = false }.CompileFormula("\"B\" + 2 * 3", ref result));
                Assert.Equal("B6", result);
            }
        }

        [Fact]
        public void AGridIsDrawnAsATableInADraftingViewAndRedrawnOverIt()
        {
            using (var host = new TestHost(TestHost.Data("tables.xml")))
            using (var grid = new DataGridView { AllowUserToAddRows = false })
            {
                grid.Columns.Add("Mark", "Mark");
                grid.Columns.Add("Width", "Box Width");
                grid.Columns.Add("Depth", "Box Depth");
                // The Width column is right-aligned. This is checked on the note for "2000".
                grid.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                grid.Rows.Add("B1", "1000", "500");
                // The empty Depth cell should produce no text note.
                grid.Rows.Add("B2", "2000", "");
                grid.Rows.Add("Total", "3000", "500");
                var doc = host.Document;

                void Draw(int viewItem)
                {
                    // A fresh form is built for each draw, with "Boxes" as the title.
                    var form = new TableDataFormatForm(grid, host.UiApp, "Boxes", null);
                    ((ComboBox)typeof(TableDataFormatForm).GetField("comboBoxView", Hidden).GetValue(form)).SelectedIndex = viewItem;
                    ((ComboBox)typeof(TableDataFormatForm).GetField("comboBoxFooterType", Hidden).GetValue(form)).SelectedIndex = 1;
                    // Per the assertions, view item 0 created a "Boxes" drafting view, and item 1
                    // drew into that existing view. With footer type 1, the last row's note gets
                    // its own text type.
                    typeof(TableDataFormatForm).GetMethod("DrawTable", Hidden).Invoke(form, null);
                }

                Draw(0);
                var view = new FilteredElementCollector(doc).OfClass(typeof(ViewDrafting)).Cast<ViewDrafting>().Single();
                Assert.Equal("Boxes", view.Name);
                var group = new FilteredElementCollector(doc).OfClass(typeof(Group)).Cast<Group>().Single();
                Assert.Equal("Boxes", group.Name);
                var lines = new FilteredElementCollector(doc).OwnedByView(view.Id).OfClass(typeof(DetailLine)).Cast<DetailLine>().ToList();
                var notes = new FilteredElementCollector(doc).OwnedByView(view.Id).OfClass(typeof(TextNote)).Cast<TextNote>().ToList();
                // 4 rows give 5 horizontal lines, 3 columns 4 vertical ones; the empty cell gets no note.
                Assert.Equal(5, lines.Count(l => System.Math.Abs(l.GeometryCurve.GetEndPoint(0).Y - l.GeometryCurve.GetEndPoint(1).Y) < 1e-9));
                Assert.Equal(4, lines.Count(l => System.Math.Abs(l.GeometryCurve.GetEndPoint(0).X - l.GeometryCurve.GetEndPoint(1).X) < 1e-9));
                // Notes are read top to bottom, then left to right. There are 12 cells, less the
                // empty one, so 11 notes.
                Assert.Equal(new[] { "Mark", "Box Width", "Box Depth", "B1", "1000", "500", "B2", "2000", "Total", "3000", "500" },
                    notes.OrderByDescending(n => System.Math.Round(n.Coord.Y, 6)).ThenBy(n => n.Coord.X).Select(n => n.Text));
                // The group holds exactly the drawn lines and notes, nothing more.
                Assert.Equal(lines.Select(l => l.Id).Concat(notes.Select(n => n.Id)).OrderBy(id => id.IntegerValue), group.GetMemberIds().OrderBy(id => id.IntegerValue));
                // The right-aligned column carries over as right-aligned text.
                Assert.Equal((int)TextAlignFlags.TEF_ALIGN_RIGHT, notes.Single(n => n.Text == "2000").get_Parameter(BuiltInParameter.TEXT_ALIGN_HORZ).AsInteger());
                // The footer row's note uses the "3.5mm Arial" text type.
                Assert.Equal("3.5mm Arial", notes.Single(n => n.Text == "Total").TextNoteType.Name);
                // One message is shown for the draw.
                Assert.Single(host.Captions);

                // Drawn again over the view's table: the old group and its members go, the new table
                // takes their place.
                var origin = ((LocationPoint)group.Location).Point;
                Draw(1);
                var redrawn = new FilteredElementCollector(doc).OfClass(typeof(Group)).Cast<Group>().Single();
                // A new group replaces the old one, which is gone since Single still finds only
                // one group.
                Assert.NotEqual(group.Id, redrawn.Id);
                // The new table is placed where the old group stood.
                Assert.True(origin.IsAlmostEqualTo(((LocationPoint)redrawn.Location).Point));
                // 9 lines and 11 notes remain in the view: the old table's members were deleted,
                // not left underneath.
                Assert.Equal(9 + 11, new FilteredElementCollector(doc).OwnedByView(view.Id).Where(e => e is DetailLine || e is TextNote).Count());
            }
        }
    }
}
