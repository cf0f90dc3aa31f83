using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    public class CutOpeningTests
    {
        // The pairs checked against the model (as the report's analysis runs it) and their storage on cutopening.xml: the pipe crossing the wall
        // keeps its pair, with its round
        // section (0.5 ft outside, 0.4 ft diameter) and the insertion point in the middle of the wall; the pipe running
        // in the wall along it is left out as parallel. The kept pair is stored in DataStorage and read back.
        [Fact]
        public void PairsCheckedAgainstTheModelAndKept()
        {
            using (var host = new TestHost(TestHost.Data("cutopening.xml")))
            {
                var doc = host.Document;
                Element wall = doc.GetElement(new ElementId(101));
                var analyzer = new ModelDataAnalyzer(host.UiApp, true);
                var reported = new List<ElementPair> { new ElementPair(doc.GetElement(new ElementId(201)), wall), new ElementPair(doc.GetElement(new ElementId(202)), wall) };
                List<ElementPair> notFound = null, notSupported = null, badIntersection = new List<ElementPair>(), noIntersection = new List<ElementPair>();
                analyzer.GetModelDataForReport(ref reported, ref notFound, ref notSupported, ref badIntersection, ref noIntersection);
                Assert.Equal(ExcludeReason.ParallelToLocationLine, reported[1].ExcludeReason);

                var crossing = new ElementPair(doc.GetElement(new ElementId(201)), wall);
                var parallel = new ElementPair(doc.GetElement(new ElementId(202)), wall);
                var pairs = new List<ElementPair> { crossing, parallel };
                analyzer.GetModelData(ref pairs);
                Assert.Equal(new[] { crossing }, pairs);
                Assert.Equal(OpeningShape.Round, crossing.ElementForm);
                Assert.Equal(0.4, crossing.Dimentions.Dim1, 9);
                Assert.Equal(0.5, crossing.Dimentions.DimOD, 9);

                analyzer.CalculateInitialInsertionPoints(pairs);
                Assert.True(crossing.CalculatedInsertPoint.GetXYZ().IsAlmostEqualTo(new XYZ(5, 0, 5)));

                var t = new Transaction(doc, "keep");
                t.Start();
                ElementPairCollection.SaveElementPairs(doc, pairs);
                t.Commit();
                var stored = ElementPairCollection.ReadElementPairCollectionForDocument(doc);
                Assert.Equal(crossing.PairGuid, stored.Single().PairGuid);
                Assert.Equal(201, stored.Single().CuttingElement.Id);

                // With its wall deleted from the model, the pipe's pair is left out.
                var lost = new List<ElementPair> { new ElementPair(doc.GetElement(new ElementId(201)), wall) };
                t = new Transaction(doc, "delete wall");
                t.Start();
                doc.Delete(new ElementId(101));
                t.Commit();
                analyzer.GetModelData(ref lost);
                Assert.Empty(lost);
            }
        }
    }
}
