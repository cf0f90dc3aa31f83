/*
 * Exercises the connector, fitting, sizing, damper and system helpers on a model opened from
 * mep.xml, where pipes 30, 31 and 32 meet at Junction. Pipes 31 and 32 form a connected run, and
 * pipe 30 only touches it there. The helpers fetch pipes and the pipe type with id 6 by id, while
 * NewPipe and AddFittings wrap the creation calls, and model changes run inside InTransaction. The
 * fitting-choice tests draw new pipes at y 20 and beyond, away from the junction, so each fitting
 * case meets only the pipes drawn for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using GalleTor.MepUtils;
using Xunit;

namespace GalleTor.Tests.MepUtils
{
    public class MepUtilsTests
    {
        /// <summary>
        /// The point (10,0,0) where pipes 30, 31 and 32 meet; several tests look for connectors or
        /// place fittings here.
        /// </summary>
        static readonly XYZ Junction = new XYZ(10, 0, 0);

        static Document Model() => new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(TestHost.Data("mep.xml"));

        static void InTransaction(Document doc, Action action)
        {
            using (var t = new Transaction(doc, "test"))
            {
                t.Start();
                action();
                t.Commit();
            }
        }

        static Pipe PipeOf(Document doc, int id) => (Pipe)doc.GetElement(new ElementId(id));
        static PipeType Standard(Document doc) => (PipeType)doc.GetElement(new ElementId(6));
        /// <summary>
        /// Reads one end of an element's location curve: index 0 is the start, 1 the end.
        /// </summary>
        static XYZ End(Element curve, int index) => ((LocationCurve)curve.Location).Curve.GetEndPoint(index);
        /// <summary>
        /// Sorting the integer ids lets the tests compare sets of elements regardless of the order
        /// a helper returns them in.
        /// </summary>
        static int[] Ids(IEnumerable<Element> elements) => elements.Select(e => e.Id.IntegerValue).OrderBy(i => i).ToArray();

        // A pipe of the model's type without a system type given, as the importer makes them.
        static Pipe NewPipe(Document doc, XYZ start, XYZ end, double diameter = 1.0 / 12) =>
            MepCurveUtils.NewPipe(Standard(doc), new ElementId(1), ElementId.InvalidElementId, start, end, diameter);

        /// <summary>
        /// AddFittings reports its fitting through a ref argument; this helper starts it at null
        /// and returns whatever the call leaves there, which stays null when no fitting is placed.
        /// </summary>
        static FamilyInstance AddFittings(Document doc, XYZ point)
        {
            FamilyInstance fitting = null;
            FittingUtils.AddFittings(doc, point, ref fitting);
            return fitting;
        }

        [Fact]
        public void ConnectorsOfAPipeRunAtAPointAndTheElementsConnectedToAPipe()
        {
            var doc = Model();
            // Each of the three pipes has a connector at the junction, and every one of them lies
            // exactly on the point.
            var atJunction = ConnectorUtils.GetConnectorsAtPoint(doc, Junction);
            Assert.Equal(new[] { 30, 31, 32 }, Ids(atJunction.Select(c => c.Owner)));
            Assert.All(atJunction, c => Assert.True(c.Origin.IsAlmostEqualTo(Junction)));
            // Inside a pipe's box but away from its ends there is no connector.
            Assert.Empty(ConnectorUtils.GetConnectorsAtPoint(doc, new XYZ(5, 0, 0)));

            // Touching is not connected: the run's pipes know each other, the branch that ends there knows none.
            Assert.Equal(new[] { 32 }, Ids(PipeOf(doc, 31).GetConnectedElements()));
            Assert.Empty(PipeOf(doc, 30).GetConnectedElements());
            var runEnd = ConnectorUtils.GetConnectorNearest(PipeOf(doc, 31), Junction);
            // From pipe 31's end nearest the junction, the connectors sharing its origin belong to
            // 30 and 32, so sharing a point counts here even without a connection.
            Assert.Equal(new[] { 30, 32 }, Ids(ConnectorUtils.GetConnectorsAtOriginPoint(runEnd).Select(c => c.Owner)));
        }

        [Fact]
        public void TeeChosenAndPlacedWhereThreePipesMeet()
        {
            var doc = Model();
            FamilyInstance tee = null;
            // tee is assigned inside the lambda so the placed fitting can still be inspected after
            // the commit.
            InTransaction(doc, () => tee = AddFittings(doc, Junction));

            // With three pipes meeting at one point, the fitting placed is a tee.
            Assert.Equal(PartType.Tee, PartTypeUtils.GetPartType(tee));
            Assert.Equal(new[] { 30, 31, 32 }, Ids(tee.GetConnectedElements()));
            // Pipe 31 now connects only to the tee and no longer to pipe 32.
            Assert.Equal(new[] { tee.Id.IntegerValue }, Ids(PipeOf(doc, 31).GetConnectedElements()));
            // Each pipe now ends at the tee connector it is connected to.
            Assert.All(ConnectorUtils.GetConnectors(tee), c => Assert.True(Assert.Single(ConnectorUtils.GetConnectedConnector(c)).Origin.IsAlmostEqualTo(c.Origin)));
            // The run pipe is cut back to x 9.75 and the branch now starts at y 0.25, each 0.25
            // from the junction, where the tee's connectors lie.
            Assert.True(End(PipeOf(doc, 31), 1).IsAlmostEqualTo(new XYZ(9.75, 0, 0)));
            Assert.True(End(PipeOf(doc, 30), 0).IsAlmostEqualTo(new XYZ(10, 0.25, 0)));
        }

        [Fact]
        public void PipeSizesFromRoutingPreferencesAscendingAndOnce()
        {
            var doc = Model();
            var type = Standard(doc);
            // The table lists the type's sizes once each, ascending, with a Display label; its
            // third row is 1", whose Value parses to 1/12 ft.
            var table = MepCurveUtils.GetMepSizesData(type);
            Assert.Equal(new[] { "1/2\"", "3/4\"", "1\"", "1 1/2\"", "2\"" }, table.Rows.Cast<DataRow>().Select(r => (string)r["Display"]));
            Assert.Equal(1.0 / 12, double.Parse((string)table.Rows[2]["Value"]), 9);
            // Both segments list 1"; the segment of the first rule (steel) gives it.
            Assert.Equal(0.10958333333333334, MepCurveUtils.GetMepSizes(type)[2].OuterDiameter, 9);

            // A segment rule whose part is not a segment leaves no table at all.
            InTransaction(doc, () => type.RoutingPreferenceManager.AddRule(RoutingPreferenceRuleGroupType.Segments, new RoutingPreferenceRule(new ElementId(11), "elbow")));
            Assert.Null(MepCurveUtils.GetMepSizesData(type));
        }

        [Fact]
        public void DamperTypesFoundByPartTypeAndGroupedByShape()
        {
            var doc = Model();
            // Only the types 21 and 23 are found as dampers; grouping them by connector shape puts
            // 21 under Rectangular and 23 under Round.
            var dampers = DamperUtils.GetDamperElementTypes(doc);
            Assert.Equal(new[] { 21, 23 }, Ids(dampers));
            var byShape = DamperUtils.GroupDampersByShape(dampers);
            Assert.Equal(21, Assert.Single(byShape[ConnectorProfileType.Rectangular]).Id.IntegerValue);
            Assert.Equal(23, Assert.Single(byShape[ConnectorProfileType.Round]).Id.IntegerValue);
        }

        [Fact]
        public void AddFittingsChoosesByConnectorsAngleAndSize()
        {
            var doc = Model();
            FamilyInstance elbow = null, inLine = null, transition = null, noTee = null, takeoff = null;
            PipeType tap = null;
            InTransaction(doc, () =>
            {
                // Two pipes meeting at a right angle at (5,20,0) are expected to get an elbow.
                NewPipe(doc, new XYZ(0, 20, 0), new XYZ(5, 20, 0));
                NewPipe(doc, new XYZ(5, 20, 0), new XYZ(5, 25, 0));
                elbow = AddFittings(doc, new XYZ(5, 20, 0));
                // Two pipes in line and of one size, meeting at (15,20,0), get no fitting, so
                // inLine stays null.
                NewPipe(doc, new XYZ(10, 20, 0), new XYZ(15, 20, 0));
                NewPipe(doc, new XYZ(15, 20, 0), new XYZ(20, 20, 0));
                inLine = AddFittings(doc, new XYZ(15, 20, 0));
                // In line, of two sizes, drawn toward each other.
                NewPipe(doc, new XYZ(25, 20, 0), new XYZ(30, 20, 0));
                // This pipe is drawn from x 35 back to the shared point and is 0.125 across
                // against 1/12 for the other, so a transition is expected.
                NewPipe(doc, new XYZ(35, 20, 0), new XYZ(30, 20, 0), 0.125);
                transition = AddFittings(doc, new XYZ(30, 20, 0));
                // Where the routing preferences give no junction, the three pipes stay as they are.
                Standard(doc).RoutingPreferenceManager.RemoveRule(RoutingPreferenceRuleGroupType.Junctions, 0);
                noTee = AddFittings(doc, Junction);
                // A takeoff that can't be placed, along the main, leaves the main of a tap type with that type.
                tap = (PipeType)Standard(doc).Duplicate("Tap");
                tap.RoutingPreferenceManager.PreferredJunctionType = PreferredJunctionType.Tap;
                PipeOf(doc, 31).PipeType = tap;
                takeoff = FittingUtils.NewTakeoffFitting(PipeOf(doc, 31).ConnectorManager.Lookup(1), PipeOf(doc, 32));
            });
            Assert.Null(takeoff);
            Assert.Equal(tap.Id, PipeOf(doc, 31).PipeType.Id);
            Assert.True(ElbowUtils.IsElbow(elbow));
            Assert.Null(inLine);
            Assert.Equal(PartType.Transition, PartTypeUtils.GetPartType(transition));
            Assert.Null(noTee);
            // With no tee placed, pipe 31 stays connected only to pipe 32 and still ends exactly
            // at the junction.
            Assert.Equal(new[] { 32 }, Ids(PipeOf(doc, 31).GetConnectedElements()));
            Assert.True(End(PipeOf(doc, 31), 1).IsAlmostEqualTo(Junction));
        }

        [Fact]
        public void CurvesOnEitherSideOfATwoConnectorFitting()
        {
            var doc = Model();
            Pipe first = null, second = null;
            FamilyInstance elbow = null;
            InTransaction(doc, () =>
            {
                first = NewPipe(doc, new XYZ(0, 20, 0), new XYZ(5, 20, 0));
                second = NewPipe(doc, new XYZ(5, 20, 0), new XYZ(5, 25, 0));
                elbow = AddFittings(doc, new XYZ(5, 20, 0));
            });
            // Without a system type given, the new pipes took the domestic cold water one.
            Assert.Equal(3, MepSystemUtils.GetSystemTypeId(first).IntegerValue);

            // Each side of the elbow leads to one pipe, so the helper returns both first and
            // second.
            Assert.Equal(Ids(new[] { first, second }), Ids(DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(elbow)));
            var firstEnd = ConnectorUtils.GetConnectorNearest(first, new XYZ(5, 20, 0));
            // From first's end at the joint, the walk returns the elbow and then the pipe beyond
            // it, in that order.
            Assert.Equal(new[] { elbow.Id, second.Id }, DamperUtils.GetMepCurveAndIntermediateFittingForConnector(firstEnd).Select(e => e.Id));

            // The elbow's geometry reaches its connectors, so the lookup at a joint finds it beside the pipe.
            Assert.Equal(Ids(new Element[] { first, elbow }), Ids(ConnectorUtils.GetConnectorsAtPoint(doc, End(first, 1)).Select(c => c.Owner)));
        }

        [Fact]
        public void OnlyTwoConnectorsMeetingArePartedOrJoined()
        {
            var doc = Model();
            Pipe run = PipeOf(doc, 31), next = PipeOf(doc, 32);
            var points = new List<XYZ>();
            // Three connectors meet at the junction, so the run stays connected.
            InTransaction(doc, () => ConnectorUtils.DisconnectElement(next, ref points));
            // No point is recorded when nothing was disconnected.
            Assert.Empty(points);
            Assert.Equal(new[] { 32 }, Ids(run.GetConnectedElements()));

            InTransaction(doc, () =>
            {
                // Deleting branch 30 leaves only two connectors at the junction, so disconnecting
                // pipe 32 now succeeds and records the junction point.
                doc.Delete(new ElementId(30));
                ConnectorUtils.DisconnectElement(next, ref points);
            });
            Assert.True(Assert.Single(points).IsAlmostEqualTo(Junction));
            Assert.Empty(run.GetConnectedElements());

            // ConnectAtPoint joins the two connectors that meet at the junction again.
            InTransaction(doc, () => ConnectorUtils.ConnectAtPoint(doc, Junction));
            Assert.Equal(new[] { 32 }, Ids(run.GetConnectedElements()));
        }

        [Fact]
        public void TheBiggestConnectorSizesTheOthers()
        {
            var doc = Model();
            Pipe run = PipeOf(doc, 31), next = PipeOf(doc, 32);
            // Pipe 32 is set to a diameter of 0.125, after which the biggest connector of the two
            // pipes is expected to belong to 32.
            InTransaction(doc, () => next.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).Set(0.125));
            var biggest = ConnectorUtils.GetBiggestConnectorForSizeFromMepCurves(new List<MEPCurve> { run, next });
            Assert.Equal(32, biggest.Owner.Id.IntegerValue);

            var runConnectors = ConnectorUtils.GetConnectors(run);
            // Before any change, pipe 31's connectors do not match that connector's size.
            Assert.False(ConnectorUtils.AreDimentionsEqualByMepCurveConnector(biggest, runConnectors));
            bool set = false;
            // The setter resizes pipe 31 to match the biggest connector and returns true;
            // afterwards its diameter is 0.125 and the sizes compare equal.
            InTransaction(doc, () => set = ConnectorUtils.SetDimmensionsByMepCurveConnector(biggest, runConnectors));
            Assert.True(set);
            Assert.Equal(0.125, run.Diameter, 9);
            Assert.True(ConnectorUtils.AreDimentionsEqualByMepCurveConnector(biggest, runConnectors));
        }
    }
}
