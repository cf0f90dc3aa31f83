using System;
using System.Collections.Generic;
using System.Data;
using Color = System.Drawing.Color;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.CutOpening;
using GalleTor.Revit.Extentions.CutOpening.Commands;
using GalleTor.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;
using GalleTor.Revit.Extentions.CutOpening.TableBuilderHelper;
using Tallenex.Revit.CutOpeningPro.OpeningUtils;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    public class CutOpeningJoinTableTests
    {
        static List<FamilyInstance> Openings(Document doc) =>
            new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(f => f.Symbol.Family.Name.Contains("Face Opening")).OrderBy(f => ((LocationPoint)f.Location).Point.X).ToList();

        // On openings-cutjoin.xml: the openings of the pipes 201 (x 5) and 202 (x 6), round 0.5 ft, are joined into one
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

        // On openings-cutjoin-report.html: the report is picked and handed to MepHtmlParser's WebBrowser, which has no
        // browser engine under Mono, so nothing is read and the model is left as it was.
        [Fact]
        public void ReportReadThroughTheBrowserGivesNothing()
        {
            using (var host = new TestHost(TestHost.Data("openings-cutjoin.xml")) { FileToOpen = TestHost.Data("openings-cutjoin-report.html") })
            {
                var doc = host.Document;
                int count = new FilteredElementCollector(doc).WhereElementIsNotElementType().GetElementCount();
                Assert.Equal(Result.Failed, host.Run(new OpeningsFromReportCommand()));
                Assert.Equal(count, new FilteredElementCollector(doc).WhereElementIsNotElementType().GetElementCount());
                Assert.Empty(Openings(doc));
                Assert.Null(ElementPairCollection.ReadElementPairCollectionForDocument(doc));
            }
        }

        // On the pairs of the pipes 201, 202 and 203 through the wall 101 as the analysis gives them: grouped by host and by
        // the cutters' category (201, 202 without a system are "other pipes", rectangular openings only; 203 hydronic, round
        // or rectangular); the grid's table gets the openings' columns and a pair guid per row, and the rows give the pairs
        // back; the read form keeps only its predefined parameters.
        [Fact]
        public void TableDataOfAnalysedPairs()
        {
            using (var host = new TestHost(TestHost.Data("openings-cutjoin.xml")))
            {
                var doc = host.Document;
                Element wall = doc.GetElement(new ElementId(101));
                var pairs = new[] { 201, 202, 203 }.Select(i => new ElementPair(doc.GetElement(new ElementId(i)), wall)).ToList();
                // The host's file name as a report gives it, the host in the current project.
                pairs.ForEach(p => p.HostElement.RvtFileName = "openings-cutjoin.rvt");
                new ModelDataAnalyzer(host.UiApp, true).GetModelData(ref pairs);
                Assert.Equal(3, pairs.Count);
                pairs.ForEach(p => p.CuttingElement.ElementCategory = Constants.GetElementCategoryEnumByPelreLiaCutElement(p));

                var byHost = ElementPair.GroupByHost(pairs);
                Assert.Equal(new[] { "101" }, byHost.Keys);
                var byCategory = ElementPair.GroupByElementCategory(byHost);
                Assert.Equal(new[] { 201, 202 }, byCategory[ElementCategory.PipesOther]["101"].Select(p => p.CuttingElement.Id));
                Assert.Equal(new[] { 203 }, byCategory[ElementCategory.PipesHydronic]["101"].Select(p => p.CuttingElement.Id));
                Assert.Equal(new List<OpeningShape> { OpeningShape.Rectangle }, Constants.GetAvailableShapesForElementCategory(ElementCategory.PipesOther));
                Assert.Equal(new List<OpeningShape> { OpeningShape.Round, OpeningShape.Rectangle }, Constants.GetAvailableShapesForElementCategory(ElementCategory.PipesHydronic));
                Assert.Equal(3, ElementPair.GroupByCategory(byHost).Single().Value["101"].Count);

                var table = new DataTable();
                table.Columns.Add(GlobalConstantsBid.BidBrowserField_ZALTEZAElementHid, typeof(object));
                foreach (var info in ElementPair.ConvertElementPairsToElementInfoCSList(pairs, doc))
                    table.Rows.Add(info);
                TableBuilderExtensions.AddReadHtmlMainOpeningsData(table, doc);
                Assert.Equal(6, table.Rows.Count);
                Assert.Equal(pairs.Select(p => p.PairGuid), TableBuilderExtensions.GetDistinctPairGuids(table));
                Assert.Equal(new[] { "Round", "Round", "Round" }, table.Rows.Cast<DataRow>().Where(r => !(r["globalCaptionOpeningShape"] is DBNull)).Select(r => (string)r["globalCaptionOpeningShape"]));

                var grid = new DataGridView();
                foreach (DataColumn c in table.Columns)
                    grid.Columns.Add(c.ColumnName, c.ColumnName);
                foreach (DataRow r in table.Rows)
                    grid.Rows.Add(r.ItemArray);
                var rows = grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).ToList();
                Assert.Equal(pairs.Select(p => p.PairGuid), TableBuilderExtensions.GetDistinctPairGuids(rows));
                Assert.Equal(pairs, TableBuilderExtensions.ExtractElementPairs(rows).Distinct());

                var parameters = new List<ParameterInfo>
                {
                    new ParameterInfo("Mark", StorageType.String) { BuiltinParam = BuiltInParameter.ALL_MODEL_MARK },
                    new ParameterInfo("Type Name", StorageType.String) { BuiltinParam = BuiltInParameter.ALL_MODEL_TYPE_NAME },
                };
                TableBuilderExtensions.FilterOutParameterForReadForm(parameters);
                Assert.Equal(new[] { "Mark" }, parameters.Select(p => p.Name));
            }
        }

        // The line against the host's faces and the opening size of an oblique pass, as the XML start uses them on
        // openings.xml: the pipe 203 (OD 0.552 ft) crosses the wall 101 (t 0.984 ft) at 45° in plan, rising 1 in 4; its
        // line meets the wall's faces at y -t/2 and t/2, and its round opening is D = OD·√2 + t (the pass's width on a face
        // plus its run across the wall), at the middle of the pass.
        [Fact]
        public void ObliquePassIntersectionsAndSize()
        {
            using (var host = new TestHost(TestHost.Data("openings.xml")) { FileToOpen = TestHost.Data("openings-pairs.xml") })
            {
                var doc = host.Document;
                const double t = 0.984251968503937, od = 0.5521653543307087;
                var line = Line.CreateBound(new XYZ(17, -4, 4), new XYZ(25, 4, 6));
                var points = new List<XYZ>();
                CommonForPROandSimple.FindIntersectionDataByPlanes(host.UiApp, doc.GetElement(new ElementId(101)), line, ref points);
                XYZ At(double y) => line.Evaluate((y + 4) / 8, true);
                Assert.Equal(2, points.Count);
                Assert.Contains(points, p => p.IsAlmostEqualTo(At(-t / 2)));
                Assert.Contains(points, p => p.IsAlmostEqualTo(At(t / 2)));

                Assert.Equal(Result.Succeeded, host.Run(new OpeningsFromXmlCommand()));
                var opening = Openings(doc).Single(f => Math.Abs(((LocationPoint)f.Location).Point.X - 21) < 1e-6);
                Assert.True(((LocationPoint)opening.Location).Point.IsAlmostEqualTo(new XYZ(21, -t / 2, 5)));
                Assert.Equal(od * Math.Sqrt(2) + t, opening.LookupParameter("D").AsDouble(), 9);
            }
        }

        // The change types and their colours, on a revision of openings-cutjoin.xml's openings: the pipe 201 moved 1 ft
        // up gives its pair "Change position", orange in the tree and the grid's "changed" colour; the pair of 202 stays
        // unchanged (black, no change); the pipe 203, widened and moved clear of its wall, gives "Delete".
        [Fact]
        public void RevisionChangeTypesAndColours()
        {
            using (var host = new TestHost(TestHost.Data("openings-cutjoin.xml")) { FileToOpen = TestHost.Data("openings-cutjoin-pairs.xml") })
            {
                var doc = host.Document;
                Assert.Equal(Result.Succeeded, host.Run(new OpeningsFromXmlCommand()));
                var t = new Transaction(doc, "move");
                t.Start();
                doc.GetElement(new ElementId(201)).Location.Move(new XYZ(0, 0, 1));
                doc.GetElement(new ElementId(203)).Location.Move(new XYZ(0, 100, 0));
                doc.GetElement(new ElementId(203)).get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).Set(0.8);
                t.Commit();

                var analyzer = new ModelDataAnalyzer(host.UiApp, true);
                analyzer.ExtractExistingPairsFromDocument();
                var pairs = analyzer.InsertedPairs;
                analyzer.CollectElementsForElementPairs(pairs);
                analyzer.DefineElementChanges(pairs, true);
                var moved = pairs.Single(p => p.CuttingElement.Id == 201).PairStateType;
                var kept = pairs.Single(p => p.CuttingElement.Id == 202).PairStateType;
                Assert.Equal(ElementChangeType.Delete, pairs.Single(p => p.CuttingElement.Id == 203).PairStateType);
                Assert.Equal(ElementChangeType.ChangePosition, moved);
                Assert.Equal("Change position", ElementChangeTypeUtils.GetName(moved));
                Assert.True(ElementChangeTypeUtils.IsChangedChangeType(moved));
                Assert.Equal(Color.Orange, ElementChangeTypeUtils.GetColor(moved));
                Assert.Equal(Color.Orange, ElementChangeTypeUtils.GetTreeViewNodeStyle(moved).TextColor);
                Assert.Equal(GlobalColorValues.Changed, ElementChangeTypeUtils.GetDataGridViewGroupingColor(moved));
                Assert.Equal(ElementChangeType.None, kept);
                Assert.False(ElementChangeTypeUtils.IsChangedChangeType(kept));
                Assert.Equal(Color.Black, ElementChangeTypeUtils.GetColor(kept));
            }
        }

        // The dampers' persistence: a damper's info kept on the project information is read back by uid and by id
        // from the document, and removed again.
        [Fact]
        public void DamperInfoKeptOnTheProject()
        {
            using (var host = new TestHost(TestHost.Data("openings-cutjoin.xml")))
            {
                var doc = host.Document;
                Assert.Null(DampersProjectInfoPersistence.InitIfExists(doc));
                var t = new Transaction(doc, "dampers");
                t.Start();
                var dampers = DampersProjectInfoPersistence.Init(doc, true);
                dampers.SetDamperInfo("damper-303", new DamperInfo { damperID = 303, damperUID = "damper-303" });
                dampers.Serialize();
                t.Commit();

                var read = DampersProjectInfoPersistence.InitIfExists(doc);
                Assert.Equal(303, read.GetDamperInfo("damper-303").damperID);
                Assert.Equal("damper-303", read.GetDamperInfo(303).damperUID);

                t = new Transaction(doc, "dampers");
                t.Start();
                read.RemoveDamperInfo(read.GetDamperInfo(303));
                read.Serialize();
                t.Commit();
                Assert.Empty(DampersProjectInfoPersistence.Init(doc, false).GetAllDamperInfo());
            }
        }
    }
}
