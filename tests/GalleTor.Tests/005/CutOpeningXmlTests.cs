using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.CutOpening.Commands;
using GalleTor.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    public class CutOpeningXmlTests
    {
        const double WallThickness = 0.984251968503937, FloorThickness = 0.8202099737532809;

        static Dictionary<string, FamilyInstance> Openings(Document doc) =>
            new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(f => f.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
                .ToDictionary(f => f.LookupParameter("Opening Marking").AsString());

        static double Value(Element e, string name) => e.LookupParameter(name).AsDouble();

        // Runs OpeningsFromXmlCommand on openings.xml with openings-pairs.xml picked in the dialog; gives the text of
        // the first row of the Logger's "Elements left out".
        static string InsertFromXml(TestHost host)
        {
            string leftOut = null;
            host.FileToOpen = TestHost.Data("openings-pairs.xml");
            host.Fill = f => leftOut = leftOut ?? (f as GalleTor.Utilities.FormShowData)?.dataGrid.Rows[0].Cells[0].Value as string;
            Assert.Equal(Result.Succeeded, host.Run(new OpeningsFromXmlCommand()));
            return leftOut;
        }

        // Openings from XML through the command: one opening per pair on the crossed face of the host model, sized from the
        // MEP section (round pipe D = outside diameter; duct b = height, h = width, as AddOpeningInWall swaps them;
        // the exported pair its stored sizes), Depth the host's thickness, the oblique pipe's D widened as
        // GetWHRecalculated computes (45° in plan: 2·√2·r + t); the parallel pipe left out with its reason; the
        // linked floor and beam are crossed but get no opening (their faces' references are the link's); the pairs
        // kept in DataStorage with the insulation read from the pipes.
        [Fact]
        public void OpeningsFromXmlInsertedAndKept()
        {
            using (var host = new TestHost(TestHost.Data("openings.xml")))
            {
                string leftOut = InsertFromXml(host);
                var doc = host.Document;
                Assert.Equal("The cutting element runs parallel to the host.", leftOut);

                var openings = Openings(doc);
                Assert.Equal(new[] { "D-202", "D-EXT-7", "P-201", "P-203", "P-205" }, openings.Keys.OrderBy(k => k));
                Assert.Equal(0.375, Value(openings["P-201"], "D"), 9);
                Assert.Equal(WallThickness, Value(openings["P-201"], "Depth"), 9);
                Assert.Equal(101, openings["P-201"].Host.Id.IntegerValue);
                Assert.True(((LocationPoint)openings["P-201"].Location).Point.IsAlmostEqualTo(new XYZ(5, -WallThickness / 2, 6)));
                Assert.Equal(0.984251968503937, Value(openings["D-202"], "b"), 9);
                Assert.Equal(1.3123359580052494, Value(openings["D-202"], "h"), 9);
                double r = 0.5521653543307087 / 2;
                Assert.Equal(2 * Math.Sqrt(2) * r + WallThickness, Value(openings["P-203"], "D"), 6);
                Assert.Equal(0.2916666666666667, Value(openings["P-205"], "D"), 9);
                Assert.Equal(FloorThickness, Value(openings["P-205"], "Depth"), 9);
                Assert.Equal(102, openings["P-205"].Host.Id.IntegerValue);
                Assert.Equal(1.4763779527559056, Value(openings["D-EXT-7"], "b"), 9);
                Assert.Equal(1.1482939632545932, Value(openings["D-EXT-7"], "h"), 9);

                var stored = ElementPairCollection.ReadElementPairCollectionForDocument(doc);
                Assert.Equal(openings.Keys.OrderBy(k => k), stored.Select(p => p.MarkingValue).OrderBy(k => k));
                Assert.Equal(0.09842519685039369, stored.Single(p => p.MarkingValue == "P-201").CuttingElement.InsulationThickness, 9);
                Assert.Equal(0.16404199475065617, stored.Single(p => p.MarkingValue == "D-202").CuttingElement.InsulationThickness, 9);
            }
        }

        // The pipe moved 2 ft along the wall; its stored pair is found changed in position, the revision moves
        // the opening to the new crossing (the mean of the face hits, in the wall's middle) and keeps the pairs; the
        // exported pair, whose duct is not in this model, is deleted with its opening; the pair is kept with the pipe's
        // new line, so a second revision changes nothing.
        [Fact]
        public void RevisionMovesTheChangedOpening()
        {
            using (var host = new TestHost(TestHost.Data("openings.xml")))
            {
                InsertFromXml(host);
                var doc = host.Document;
                var t = new Transaction(doc, "move");
                t.Start();
                ElementTransformUtils.MoveElement(doc, new ElementId(201), new XYZ(2, 0, 0));
                t.Commit();

                var analyzer = new ModelDataAnalyzer(host.UiApp, true);
                analyzer.ExtractExistingPairsFromDocument();
                var pairs = analyzer.InsertedPairs;
                analyzer.CollectElementsForElementPairs(pairs);
                analyzer.DefineElementChanges(pairs, true);
                Assert.Equal(ElementChangeType.ChangePosition, pairs.Single(p => p.MarkingValue == "P-201").PairStateType);
                Assert.Equal(ElementChangeType.None, pairs.Single(p => p.MarkingValue == "D-202").PairStateType);

                Assert.Equal(Result.Succeeded, host.Run(new OpeningsRevisionCommand()));
                var openings = Openings(doc);
                Assert.True(((LocationPoint)openings["P-201"].Location).Point.IsAlmostEqualTo(new XYZ(7, 0, 6)));
                Assert.False(openings.ContainsKey("D-EXT-7"));
                var stored = ElementPairCollection.ReadElementPairCollectionForDocument(doc);
                Assert.Equal(new[] { "D-202", "P-201", "P-203", "P-205" }, stored.Select(p => p.MarkingValue).OrderBy(k => k));
                Assert.True(stored.Single(p => p.MarkingValue == "P-201").InsertedPoint.GetXYZ().IsAlmostEqualTo(new XYZ(7, 0, 6)));

                Assert.Equal(Result.Succeeded, host.Run(new OpeningsRevisionCommand()));
                Assert.Equal("4 openings kept, 0 changed (), 0 updated.", host.Message);
            }
        }
    }
}
