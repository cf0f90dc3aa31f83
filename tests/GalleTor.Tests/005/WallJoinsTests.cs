/*
 * Runs the wall-join commands on the walljoins.xml model and checks where the wall ends land and
 * what join data is stored on the walls. Each test opens the model through Host, which first
 * deletes the saved wall types file and writes a configuration holding the given gap, so the
 * commands read that gap. Any picks given are queued as the user's clicks. The Disallow, Allow and
 * ChangeGap commands act on the selection, so Select runs before them. The split test calls the
 * split persistence directly inside its own transactions.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.BID.Commands;
using GalleTor.Revit.Extentions.BID.WallJoins;
using GalleTor.Revit.Extentions.BID.WallJoins.Configuration;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;
using GalleTor.Revit.Extentions.BID.WallSplits;
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using GalleTor.Revit.Extentions.Utilities;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    // walljoins.xml: walls 0.5 ft wide; 101 (0,0)-(10,0) and 102 (10,0)-(10,8) meet end to end, 103 (5,8)-(5,0)
    // meets 101 in a T; 104 (0,20)-(10,20) and 105 (10.5,20)-(20,20) are one wall split with a gap of 0.5 ft.
    public class WallJoinsTests
    {
        static Wall Get(Document doc, int id) => (Wall)doc.GetElement(new ElementId(id));
        /// <summary>
        /// End 0 is the start of the location curve and end 1 is its end.
        /// </summary>
        static XYZ End(Document doc, int id, int end) => ((LocationCurve)Get(doc, id).Location).Curve.GetEndPoint(end);

        static TestHost Host(double gap, params string[] picks)
        {
            // Deleting the saved wall types file means no wall types left by an earlier test carry
            // over into this one.
            File.Delete(ApplicationData.GetFileName(WallJoinsManager.wallTypesXmlFileName, false));
            // The configuration is written before the model opens, so every command run on this
            // host reads this gap.
            ApplicationData.SerializeXml(new WallJoinsConfiguration { GapDistanceInFeet = gap }, "WallJoinsConfiguration.xml");
            return new TestHost(TestHost.Data("walljoins.xml"), picks);
        }

        static void Select(TestHost host, params int[] ids) =>
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(ids.Select(id => new ElementId(id)).ToList());

        /// <summary>
        /// Precision counts decimal places, and the default of 9 means an exact match; the Allow
        /// test passes 3 because restored walls are nudged.
        /// </summary>
        static void AssertPoint(double x, double y, XYZ point, int precision = 9)
        {
            Assert.Equal(x, point.X, precision);
            Assert.Equal(y, point.Y, precision);
        }

        [Fact]
        public void TheConfigurationDialogShowsTheSavedTypeAndGapAndOkKeepsThem()
        {
            using (var host = Host(0.15))
            {
                // Saves AtEndPoint and 0.15; the host's timer clicks OK on the dialog, so the
                // stored values must come back unchanged.
                ApplicationData.SerializeXml(new WallJoinsConfiguration { ShorteringType = WallShorteningType.AtEndPoint, GapDistanceInFeet = 0.15 }, "WallJoinsConfiguration.xml");
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new WallJoinsConfigurationCommand()));

                var saved = WallJoinsConfiguration.GetConfiguration();
                Assert.Equal(WallShorteningType.AtEndPoint, saved.ShorteringType);
                Assert.Equal(0.15, saved.GapDistanceInFeet, 9);
            }
        }

        [Fact]
        public void DisallowCutsBackByTheGapStretchesThePartnerAndStoresTheEnds()
        {
            using (var host = Host(0.2))
            {
                var doc = host.Document;
                Select(host, 101, 102, 103);
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new WallJoinsDisallowCommand()));

                // 101 stops 0.2 before the near face of 102 (x = 9.75), 102 reaches the far face of 101 (y = -0.25),
                // the stem 103 stops 0.2 before the face of 101 (y = 0.25).
                AssertPoint(9.55, 0, End(doc, 101, 1));
                // 102's start moves 0.25 past 101's centreline at y = 0, which is half of the 0.5
                // ft wall width.
                AssertPoint(10, -0.25, End(doc, 102, 0));
                AssertPoint(5, 0.45, End(doc, 103, 1));
                // An empty join list at 101's end shows the join with 102 was removed.
                Assert.Equal(0, ((LocationCurve)Get(doc, 101).Location).get_ElementsAtJoin(1).Size);

                // Each wall end is keyed by WallEndType; 101 keeps its corner with 102 under End
                // and its T with 103 under Midlle.
                var ends = WallJoinsPersistance.GetWallJoinInformation(Get(doc, 101)).wallEnds;
                Assert.True(ends[WallEndType.End].Shortened);
                Assert.Equal(0.2, ends[WallEndType.End].GapDistance);
                Assert.Equal(102, ends[WallEndType.End].JoinsTo.Single().WallId);
                Assert.Equal(103, ends[WallEndType.Midlle].JoinsTo.Single().WallId);
                // The partner is marked Lengthened rather than Shortened, because it is stretched
                // to the far face instead of being cut back.
                Assert.True(WallJoinsPersistance.GetWallJoinInformation(Get(doc, 102)).wallEnds[WallEndType.Start].Lengthened);
            }
        }

        [Fact]
        public void AllowPutsTheOriginalEndsAndJoinsBack()
        {
            using (var host = Host(0.2))
            {
                var doc = host.Document;
                Select(host, 101, 102, 103);
                host.Run(new WallJoinsDisallowCommand());
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new WallJoinsAllowCommand()));

                // Back on the original points, but for the 0.0001 ft each restored wall is nudged along itself.
                AssertPoint(10, 0, End(doc, 101, 1), 3);
                AssertPoint(10, 0, End(doc, 102, 0), 3);
                AssertPoint(5, 0, End(doc, 103, 1), 3);
                // The rebuilt join at 101's end holds exactly one wall, 102.
                Assert.Equal(102, ((LocationCurve)Get(doc, 101).Location).get_ElementsAtJoin(1).Cast<Element>().Single().Id.IntegerValue);
                // The stem's end is joined to 101 again.
                Assert.Equal(101, ((LocationCurve)Get(doc, 103).Location).get_ElementsAtJoin(1).Cast<Element>().Single().Id.IntegerValue);
            }
        }

        [Fact]
        public void ChangeGapMovesTheCutBackEndsByTheNewGap()
        {
            using (var host = Host(0.2))
            {
                var doc = host.Document;
                Select(host, 101, 102, 103);
                host.Run(new WallJoinsDisallowCommand());
                // The new gap is saved between the two commands, and ChangeGap reads it from the
                // configuration.
                ApplicationData.SerializeXml(new WallJoinsConfiguration { GapDistanceInFeet = 0.5 }, "WallJoinsConfiguration.xml");
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new WallJoinsChangeGapCommand()));

                // 101's end is now 9.75 − 0.5 = 9.25.
                AssertPoint(9.25, 0, End(doc, 101, 1));
                // The stretched end of 102 does not depend on the gap, so it stays at −0.25.
                AssertPoint(10, -0.25, End(doc, 102, 0));
                // The stem's end is now 0.25 + 0.5 = 0.75 from 101's centreline.
                AssertPoint(5, 0.75, End(doc, 103, 1));
                Assert.Equal(0.5, WallJoinsPersistance.GetWallJoinInformation(Get(doc, 101)).wallEnds[WallEndType.End].GapDistance);
            }
        }

        [Fact]
        public void ShortenClickCutsThePickedEndsAndKeepsTheJoinedWallOnce()
        {
            // 101 picked near its end, then the stem 103 near its end on 101; no pick left ends the mode.
            using (var host = Host(0.2, "101", "9.9:0:0", "103", "5:0.5:0"))
            {
                var doc = host.Document;
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new WallJoinsShortenClickCommand()));

                // Picking by clicks gives the same points as Disallow with the same gap.
                AssertPoint(9.55, 0, End(doc, 101, 1));
                AssertPoint(10, -0.25, End(doc, 102, 0));
                AssertPoint(5, 0.45, End(doc, 103, 1));
                // Single() shows that 101 is stored only once on the stem's end, and EndType
                // records that the stem meets 101's middle.
                var stem = WallJoinsPersistance.GetWallJoinInformation(Get(doc, 103)).wallEnds[WallEndType.End];
                Assert.Equal(101, stem.JoinsTo.Single().WallId);
                Assert.Equal(WallEndType.Midlle, stem.JoinsTo.Single().EndType);
            }
        }

        [Fact]
        public void WallSplitIsStoredReadBackAndReGapped()
        {
            // The host is built directly, with no configuration written, because no command runs
            // here.
            using (var host = new TestHost(TestHost.Data("walljoins.xml")))
            {
                var doc = host.Document;
                Wall wall = Get(doc, 104);
                var information = new WallSplitPersitInformation();
                // The original wall and the current wall are both 104; the 0.5 gap matches the
                // model, where 104 ends at x = 10 and 105 starts at x = 10.5.
                information.AddSplit(WallEndType.End, new WallSplitPersitInfo { OriginalWallUID = wall.UniqueId, WallUID = wall.UniqueId, SplittedWallAfterGapUID = Get(doc, 105).UniqueId, GapDistance = 0.5 });
                using (var t = new Transaction(doc, "Split"))
                {
                    t.Start();
                    WallSplitPersistance.SetWallSplitsInformation(wall, information);
                    t.Commit();
                }

                var read = WallSplitPersistance.GetWallSplitsInformation(wall);
                // In this model the unique id of wall 105 reads back as "105".
                Assert.Equal("105", read.WallEndsSplits[WallEndType.End].SplittedWallAfterGapUID);
                // Only the wall that the information was set on carries it; the wall after the gap
                // gets none.
                Assert.Null(WallSplitPersistance.GetWallSplitsInformation(Get(doc, 105)));

                // A gap of 1 ft: this end takes half of the change, the wall after the gap keeps its place.
                using (var t = new Transaction(doc, "Gap"))
                {
                    t.Start();
                    read.ChangeGapDistanceBothEnds(1.0, doc);
                    t.Commit();
                }
                // The gap grows by 1.0 − 0.5 = 0.5, and this end takes half of that, so 104's end
                // moves from 10 to 9.75 while 105 stays at 10.5.
                AssertPoint(9.75, 20, End(doc, 104, 1));
                AssertPoint(10.5, 20, End(doc, 105, 0));
                // The stored gap is updated to the new distance.
                Assert.Equal(1.0, read.WallEndsSplits[WallEndType.End].GapDistance);
            }
        }
    }
}
