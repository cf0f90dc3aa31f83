/*
 * Checks the pure geometry helpers on hand-built lines, arcs and planes, and the face, solid and
 * location helpers on a wall and a floor of a model opened from geometry.xml. Most lines come from
 * L, which draws them flat at z 0, so the expected values can be read straight off the
 * coordinates. Only the last test changes the model, and it shows that writing a location curve
 * fails with no transaction open and succeeds inside one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.IFC;
using GalleTor.Geometry;
using Xunit;

namespace GalleTor.Tests.Geometry
{
    public class GeometryTests
    {
        /// <summary>
        /// Builds a bound line in the z = 0 plane from (x0, y0) to (x1, y1).
        /// </summary>
        static Line L(double x0, double y0, double x1, double y1) => Line.CreateBound(new XYZ(x0, y0, 0), new XYZ(x1, y1, 0));

        static Document Model() => new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(TestHost.Data("geometry.xml"));

        [Fact]
        public void CurveLineAndPointMath()
        {
            // Lines running in opposite directions, (0,0)→(5,0) and (3,2)→(1,2), still count as
            // parallel, while a 45° line does not.
            Assert.True(CurveUtils.AreParallel(L(0, 0, 5, 0), L(3, 2, 1, 2)));
            Assert.False(CurveUtils.AreParallel(L(0, 0, 5, 0), L(0, 0, 5, 5)));
            XYZ common = null;
            // Two segments on the x axis with a gap between them are still reported as collinear;
            // the ref point starts as null.
            Assert.True(CurveUtils.IsCollinearCurves(L(0, 0, 5, 0), L(7, 0, 9, 0), ref common));

            // Lengthening (0,0)–(4,0) by 1 at the start and by 2 at the end gives (−1,0)–(6,0).
            var longer = LineUtils.LengthenLine(L(0, 0, 4, 0), 1, 2);
            Assert.True(longer.GetEndPoint(0).IsAlmostEqualTo(new XYZ(-1, 0, 0)) && longer.GetEndPoint(1).IsAlmostEqualTo(new XYZ(6, 0, 0)));
            // The two segments never touch: their common point is where their extensions cross,
            // the line y = 0 meeting x = 3 at (3,0).
            Assert.True(LineUtils.GetCommonPoint(L(0, 0, 1, 0), L(3, -1, 3, -2)).IsAlmostEqualTo(new XYZ(3, 0, 0)));

            // Sorting by X first and then by Y puts (0,5) ahead of (1,1) and (1,2), so the Y
            // values read 5, 1, 2.
            var sorted = PointUtils.SortPointsByMultipleDirections(new List<XYZ> { new XYZ(1, 2, 0), new XYZ(1, 1, 0), new XYZ(0, 5, 0) }, XYZ.BasisX, XYZ.BasisY);
            Assert.Equal(new[] { 5.0, 1, 2 }, sorted.Select(p => p.Y));
        }

        [Fact]
        public void NearlyEqualLinesAreOneInASetAndAnArcMidPointLiesOnTheArc()
        {
            // The second line differs from the first by less than 1e-9 at each end, so
            // LineComparer treats the two as equal and Distinct keeps only one.
            var lines = new[] { L(0, 0, 1, 0), Line.CreateBound(new XYZ(4e-10, 0, 0), new XYZ(1, 6e-10, 0)) };
            Assert.Single(lines.Distinct(new LineComparer()));

            // A quarter arc in a vertical plane, above the ground.
            var arc = Arc.Create(new XYZ(0, 0, 5), 2, 0, Math.PI / 2, XYZ.BasisY, XYZ.BasisZ);
            // The midpoint between parameters 0 and π/2 must match the arc evaluated at the
            // normalised parameter 0.5.
            var mid = CurveUtils.CalculateArcMidPoint(arc, 0, Math.PI / 2);
            Assert.True(mid.IsAlmostEqualTo(arc.Evaluate(0.5, true)));
        }

        [Fact]
        public void LooseLinesBecomeAClosedLoopWithItsArea()
        {
            // A 10 x 6 rectangle drawn as loose pieces: one side in two collinear parts, some reversed.
            var pieces = new List<Line> { L(0, 0, 4, 0), L(4, 0, 10, 0), L(10, 6, 10, 0), L(10, 6, 0, 6), L(0, 0, 0, 6) };
            // The two bottom pieces, 0–4 and 4–10, merge into one, leaving four lines; the first
            // argument may be null for this call.
            var merged = CurveArrayUtils.ConsolidateLines(null, pieces);
            Assert.Equal(4, merged.Count);

            // The four sides form one closed loop, whose area is 10 × 6 = 60.
            var loops = CurveArrayUtils.GetCurveLoopList(merged.Cast<Curve>().ToList());
            Assert.False(Assert.Single(loops).IsOpen());
            Assert.Equal(60, ExporterIFCUtils.ComputeAreaOfCurveLoops(loops), 9);
        }

        [Fact]
        public void AnOpenChainIsOrderedFromItsFreeEnd()
        {
            // The pieces come out of order; the chain starts at the free end (0,0), and each line
            // starts where the one before it ends.
            var chain = CurveArrayUtils.GetContinuosContourLines(null, new List<Line> { L(5, 0, 5, 5), L(0, 0, 5, 0), L(5, 5, 9, 5) });
            Assert.Equal(3, chain.Count);
            Assert.True(chain[0].GetEndPoint(0).IsAlmostEqualTo(XYZ.Zero));
            for (int i = 1; i < chain.Count; i++)
                Assert.True(chain[i].GetEndPoint(0).IsAlmostEqualTo(chain[i - 1].GetEndPoint(1)));
        }

        [Fact]
        public void PointsAndLinesProjectOntoPlanesAndFaces()
        {
            var plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, 2));
            // Projecting (3,4,9) onto the plane z = 2 drops it straight down to (3,4,2).
            Assert.True(ProjectionUtils.PointProjectionOnPlane(plane, new XYZ(3, 4, 9)).IsAlmostEqualTo(new XYZ(3, 4, 2)));
            var flat = ProjectionUtils.LineProjectationOnPlane(plane, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(5, 0, 7)));
            Assert.Equal(5, flat.Length, 9);

            // A segment must reach the plane; it is not extended.
            Assert.Null(IntersectionUtils.LinePlaneIntersectionRealNotProjection(plane, Line.CreateBound(XYZ.Zero, new XYZ(0, 0, 1))));
            Assert.True(IntersectionUtils.LinePlaneIntersectionRealNotProjection(plane, Line.CreateBound(XYZ.Zero, new XYZ(0, 0, 3))).IsAlmostEqualTo(new XYZ(0, 0, 2)));
            // A point at z 1 lies behind the plane at z 2, whose normal points along +Z.
            Assert.False(PlaneUtils.IsPointInFrontOfPlaneByNormal(new XYZ(0, 0, 1), plane));

            // The wall runs along X, 0.5 thick: its exterior face lies at y = 0.25.
            var wall = Model().GetElement(new ElementId(11));
            var exterior = FaceUtils.GetBiggestFaceByDirection(wall, XYZ.BasisY);
            // The point (3,7,2) projects onto the face at y 0.25 as (3,0.25,2).
            Assert.True(ProjectionUtils.GetPointProjected(exterior, new XYZ(3, 7, 2)).IsAlmostEqualTo(new XYZ(3, 0.25, 2)));
        }

        [Fact]
        public void FacesAndSolidsOfElements()
        {
            var doc = Model();
            var wall = doc.GetElement(new ElementId(11));
            // The wall has six faces and a total solid volume of 40.
            Assert.Equal(6, FaceUtils.GetFacesAll(wall).Count);
            Assert.Equal(40, SolidUtilities.GetSolids(wall).Sum(s => s.Volume), 9);

            // The L-shaped floor has two faces looking along +X; the biggest is the inner one, 6 long.
            var floor = doc.GetElement(new ElementId(21));
            var face = FaceUtils.GetBiggestFaceByDirection(floor, XYZ.BasisX);
            Assert.Equal(6, face.Area, 9);
            Assert.Equal(4, face.Origin.X, 9);
            // With X taken for up, the wall's face looking along -X is a bottom face.
            Assert.True(FaceUtils.IsBottomFace(FaceUtils.GetBiggestFaceByDirection(wall, -XYZ.BasisX), XYZ.BasisX));

            // The wall face nearest to a room point in front of it, on a line through the insertion point.
            XYZ insertion = new XYZ(5, 0, 3);
            // insertion is passed by ref and moved: starting from (5,0,3), it ends on the wall
            // face at y −0.25, the side facing the room point at y −6.
            var nearest = FaceUtils.GetFaceNearest2Point(wall, ref insertion, new XYZ(5, -6, 3), XYZ.BasisY);
            Assert.NotNull(nearest);
            Assert.True(insertion.IsAlmostEqualTo(new XYZ(5, -0.25, 3)));
        }

        [Fact]
        public void ALocationCurveIsReadAndMovedInATransaction()
        {
            var doc = Model();
            var wall = doc.GetElement(new ElementId(11));
            // The wall's location line has its midpoint at (5,0,0) and runs along +X.
            Assert.True(LocationUtils.GetMiddlePointOfElementLocationCurve(wall).IsAlmostEqualTo(new XYZ(5, 0, 0)));
            Assert.True(LocationUtils.GetVectorOfElementLocationCurve(wall).IsAlmostEqualTo(XYZ.BasisX));

            // A copy of the location line shifted 3 along Y becomes the new location.
            var moved = LocationUtils.GetLocationCurveLineAsCopy(wall).CreateTransformed(Transform.CreateTranslation(new XYZ(0, 3, 0)));
            // With no transaction open, the setter returns false rather than throwing.
            Assert.False(LocationUtils.SetLocationCurveCurve(wall, moved));
            using (var t = new Transaction(doc, "move"))
            {
                t.Start();
                Assert.True(LocationUtils.SetLocationCurveCurve(wall, moved));
                t.Commit();
            }
            // The wall is fetched again after the commit, and its midpoint is now (5,3,0).
            Assert.True(LocationUtils.GetMiddlePointOfElementLocationCurve(doc.GetElement(new ElementId(11))).IsAlmostEqualTo(new XYZ(5, 3, 0)));
        }
    }
}
