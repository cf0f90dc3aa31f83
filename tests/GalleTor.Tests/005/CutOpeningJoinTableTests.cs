using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.CutOpening.Commands;
using GalleTor.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;
using Tallenex.Revit.CutOpeningPro.OpeningUtils;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    public class CutOpeningJoinTableTests
    {
        static List<FamilyInstance> Openings(Document doc) =>
            new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(f => f.Symbol.Family.Name.Contains("Face Opening")).OrderBy(f => ((LocationPoint)f.Location).Point.X).ToList();

        // O6 on openings-cutjoin.xml: the openings of the pipes 201 (x 5) and 202 (x 6), round 0.5 ft, are joined into one
        // rectangular opening 1.5 x 0.5 ft centred at x 5.5 that covers both join outlines; the originals are its sub-pairs and
        // the opening of 203 stays. Unjoining places the two round openings again and drops the joined pair.
        [Fact]
        public void OpeningsJoinedAndUnjoined()
        {
            string pairsFile = TestHost.Data("openings-cutjoin-pairs.xml");
            using (var host = new TestHost(TestHost.Data("openings-cutjoin.xml")) { FileToOpen = pairsFile })
            {
                var doc = host.Document;
                Assert.Equal(Result.Succeeded, host.Run(new OpeningsFromXmlCommand()));
                var round = Openings(doc);
                Assert.Equal(3, round.Count);

                // The join outlines (the openings' squares on the wall's face) of 201 and 202 lie 0.5 ft apart.
                var analyzer = new ModelDataAnalyzer(host.UiApp, true);
                analyzer.ExtractExistingPairsFromDocument();
                var pairs = analyzer.InsertedPairs;
                analyzer.CollectElementsForElementPairs(pairs);
                pairs.ForEach(JoineryUtils.CalculateElementPairOutlineForJoinery);
                var outline = pairs.Single(p => p.CuttingElement.Id == 201).OpeningOutlineForJoin;
                Assert.True(outline.MinimumPoint.IsAlmostEqualTo(new XYZ(4.75, -0.5, 4.75)) && outline.MaximumPoint.IsAlmostEqualTo(new XYZ(5.25, -0.5, 5.25)));
                Assert.True(JoineryUtils.CheckIfJoinAvailable(pairs, 0.6));
                Assert.False(JoineryUtils.CheckIfJoinAvailable(pairs, 0.4));

                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { round[0].Id, round[1].Id });
                Assert.Equal(Result.Succeeded, host.Run(new JoinOpeningsCommand()));
                var joined = Openings(doc).Single(f => f.Symbol.Name == "Rectangular Face Opening");
                Assert.True(((LocationPoint)joined.Location).Point.IsAlmostEqualTo(new XYZ(5.5, -0.5, 5)));
                Assert.Equal(1.5, joined.LookupParameter("b").AsDouble(), 9);
                Assert.Equal(0.5, joined.LookupParameter("h").AsDouble(), 9);

                var stored = ElementPairCollection.ReadElementPairCollectionForDocument(doc);
                var joinedPair = stored.Single(p => p.Id == joined.Id.IntegerValue);
                Assert.Equal(new[] { 201, 202 }, joinedPair.SubElementPairs.Select(p => p.CuttingElement.Id).OrderBy(i => i));
                Assert.Equal(new[] { round[2].Id.IntegerValue, joined.Id.IntegerValue }, stored.Select(p => p.Id).OrderBy(i => i));

                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { joined.Id });
                Assert.Equal(Result.Succeeded, host.Run(new UnjoinOpeningsCommand()));
                var again = Openings(doc);
                Assert.Equal(new[] { 5.0, 6.0, 15.0 }, again.Select(f => ((LocationPoint)f.Location).Point.X));
                Assert.All(again, f => Assert.Equal(0.5, f.LookupParameter("D").AsDouble(), 9));
                stored = ElementPairCollection.ReadElementPairCollectionForDocument(doc);
                Assert.Equal(again.Select(f => f.Id.IntegerValue).OrderBy(i => i), stored.Select(p => p.Id).OrderBy(i => i));
            }
        }
    }
}
