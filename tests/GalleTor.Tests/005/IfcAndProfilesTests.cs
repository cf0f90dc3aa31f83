using System.Linq;
using System;
using Autodesk.Revit.DB;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Calculate.Profile;
using GalleTor.Revit.Extentions.Common.StorageClasses;
using GalleTor.Revit.Extentions.IFC;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.Calculate.Intersections;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    public class IfcAndProfilesTests
    {
        static Document Model(string name) => new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(TestHost.Data(name));

        static bool Runs(Curve c, XYZ a, XYZ b) =>
            c.GetEndPoint(0).IsAlmostEqualTo(a) && c.GetEndPoint(1).IsAlmostEqualTo(b) || c.GetEndPoint(0).IsAlmostEqualTo(b) && c.GetEndPoint(1).IsAlmostEqualTo(a);

        // The placeholders of ifc.xml, read from their solids: 40 a cylinder 0.5 ft across, 10 ft along X at z 12.25
        // (152 mm, to the mm); 41 a box 8 × 1 × 0.5 ft (300 × 150 mm, ducts to 10 mm); 42 an 8-sided prism 1 ft
        // across (300 mm); 43 a box in Pipes, rectangular, for which no pipe type is listed; 44 a DirectShape box
        // 0.8 × 6 × 0.4 ft along Y (240 × 120 mm). The pipe and the ducts
        // put in their place take the axis, the sizes and the level at or below their start (Level 2 for the pipe).
        // With 1 in of pipe insulation the pipe is 0.5 ft less 2 in, 102 mm.
        [Fact]
        public void PlaceholdersReadAndReplaced()
        {
            using (var host = new TestHost(TestHost.Data("ifc.xml")))
            {
                var doc = host.Document;
                Func<int, InsertElementData> read = id =>
                {
                    var el = doc.GetElement(new ElementId(id));
                    return IfcGeometry.GetInsertElementData(el, (BuiltInCategory)el.Category.Id.IntegerValue, true);
                };
                double mm = 1 / 304.8;
                ConstantsIfc.InitDefault(doc);
                var pipe = read(40);
                Assert.True(pipe.Shape == Shape.Round && Math.Abs(pipe.Dimention0 - 152 * mm) < 1e-9);
                Assert.True(pipe.LocationPoints.Point0.IsAlmostEqualTo(new XYZ(-5, 0, 12.25)) && pipe.LocationPoints.Point1.IsAlmostEqualTo(new XYZ(5, 0, 12.25)));
                var box = read(41);
                Assert.True(box.Shape == Shape.Rectangular && Math.Abs(box.Dimention0 - 300 * mm) < 1e-9 && Math.Abs(box.Dimention1 - 150 * mm) < 1e-9);
                var segmented = read(42);
                Assert.True(segmented.Shape == Shape.Round && Math.Abs(segmented.Dimention0 - 300 * mm) < 1e-9);
                Assert.Equal(Shape.Rectangular, read(43).Shape);
                var shape = read(44);
                Assert.True(shape.Shape == Shape.Rectangular && Math.Abs(shape.Dimention0 - 240 * mm) < 1e-9 && Math.Abs(shape.Dimention1 - 120 * mm) < 1e-9);
                Assert.True(shape.LocationPoints.Point0.DistanceTo(shape.LocationPoints.Point1) == 6 && shape.LocationPoints.Point0.X == 10);

                var t = new Transaction(doc, "test");
                t.Start();
                var inserter = new IfcInsertElements(host.UiApp);
                Assert.True(inserter.InsertMepCurve(pipe) && inserter.InsertMepCurve(box) && inserter.InsertMepCurve(segmented));
                var curves = new FilteredElementCollector(doc).OfClass(typeof(MEPCurve)).Cast<MEPCurve>().ToList();
                var newPipe = curves.OfType<Autodesk.Revit.DB.Plumbing.Pipe>().Single();
                Assert.Equal(152 * mm, newPipe.Diameter, 9);
                Assert.Equal("Level 2", newPipe.ReferenceLevel.Name);
                var ducts = curves.OfType<Autodesk.Revit.DB.Mechanical.Duct>().OrderBy(d => d.Id.IntegerValue).ToList();
                Assert.True(Math.Abs(ducts[0].Width - 300 * mm) < 1e-9 && Math.Abs(ducts[0].Height - 150 * mm) < 1e-9 && ducts[0].ReferenceLevel.Name == "Level 1");
                Assert.Equal(300 * mm, ducts[1].Diameter, 9);
                t.RollBack();

                ConstantsIfc.ParameterSet.GetRuleParameter(ConstantsIfc.PipeInsulationThickness_ParameterName).ValueDouble = 1 / 12.0;
                Assert.Equal(102 * mm, read(40).Dimention0, 9);
                ConstantsIfc.ParameterSet = null;
            }

            // One pick at a time: the DirectShape 44 is passed over, and 41 still becomes a duct.
            using (var host = new TestHost(TestHost.Data("ifc.xml"), "44", "41"))
            {
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new GalleTor.Revit.Extentions.Commands.IfcToDuctsCommand()));
                Assert.Single(new FilteredElementCollector(host.Document).OfClass(typeof(Autodesk.Revit.DB.Mechanical.Duct)));
            }
        }

        // The wall of profiles.xml, (0,0)-(12,0), 0.5 ft wide, z -0.5 to 10, with a door 3 × 7 at x 3 and a window
        // 4 × 4 at x 8, z 3. Its exterior face (y 0.25) has an inner loop per opening. With the inserts deleted in a
        // sub-transaction the face has none, and the outer profile is its rectangle; the rollback brings them back.
        // Seen from the exterior (+Y), x 12 is on the left; the model is sorted along -X, as the code expects.
        [Fact]
        public void OpeningOutlinesAndOuterProfileOfWall()
        {
            var doc = Model("profiles.xml");
            var wall = (Wall)doc.GetElement(new ElementId(11));
            var t = new Transaction(doc, "test");
            t.Start();
            var openings = OpeningProfilesUtilities.GetAllWallOpeningsOutlinesAndEdges(wall).OrderBy(o => o.Item1.MinimumPoint.X).ToList();
            Assert.Equal(2, openings.Count);
            Assert.True(openings[0].Item1.MinimumPoint.IsAlmostEqualTo(new XYZ(1.5, 0.25, 0)) && openings[0].Item1.MaximumPoint.IsAlmostEqualTo(new XYZ(4.5, 0.25, 7)));
            Assert.True(openings[1].Item1.MinimumPoint.IsAlmostEqualTo(new XYZ(6, 0.25, 3)) && openings[1].Item1.MaximumPoint.IsAlmostEqualTo(new XYZ(10, 0.25, 7)));
            Assert.Equal(4, openings[1].Item2.Size);

            Assert.Empty(OpeningProfilesUtilities.GetWallOpeningsOutlines(wall));
            var profile = BaseProfileManager.CalculateProfile(wall);
            Assert.Equal(4, profile.Size);
            Assert.Equal(2, wall.FindInserts(true, true, true, true).Count);
            Assert.Equal(2, OpeningProfilesUtilities.GetAllWallOpeningsOutlinesAndEdges(wall).Count);

            var model = BaseProfileManager.GetProfileCurveModel(profile, XYZ.BasisX.Negate(), XYZ.BasisZ);
            Curve top = model.TopCurves.Single(), bottom = model.BottomCurves.Single(), left = model.LeftSideCurves.Single(), right = model.RightSideCurves.Single();
            Assert.True(Runs(top, new XYZ(0, 0.25, 10), new XYZ(12, 0.25, 10)) && Runs(bottom, new XYZ(0, 0.25, -0.5), new XYZ(12, 0.25, -0.5)));
            Assert.True(Runs(left, new XYZ(12, 0.25, -0.5), new XYZ(12, 0.25, 10)) && Runs(right, new XYZ(0, 0.25, -0.5), new XYZ(0, 0.25, 10)));

            // The floor: its top face has the opening 2 × 1 around (6, 6) as an inner loop until it is deleted.
            var floor = (Floor)doc.GetElement(new ElementId(21));
            var holes = OpeningProfilesUtilities.GetWallOpeningsOutlines((Face)floor.GetFaceForOpeningAnalysis(), floor);
            Assert.True(holes.Single().OutLine.MinimumPoint.IsAlmostEqualTo(new XYZ(5, 5.5, 0)) && holes.Single().OutLine.MaximumPoint.IsAlmostEqualTo(new XYZ(7, 6.5, 0)));
            Assert.Equal(4, BaseProfileManager.CalculateProfile(floor).Size);
            Assert.Single(floor.FindInserts(true, true, true, true));
            t.RollBack();
        }

        // A 2 × 2 × 2 box turned 90° about Z (facing +X), against a segment through it, one
        // beside it and one above it; the hit of the segment through is where it enters the box.
        [Fact]
        public void SegmentThroughBesideAndAboveBox()
        {
            var box = new OrientedXYZBox(new XYZ(0, 0, 0), new XYZ(2, 2, 2), new XYZ(2, 0, 0), new XYZ(0, 2, 2), XYZ.BasisX, XYZ.BasisY);
            Assert.True(box.IsIntersecting(Line.CreateBound(new XYZ(-1, 1, 1), new XYZ(3, 1, 1))));
            Assert.False(box.IsIntersecting(Line.CreateBound(new XYZ(-1, 5, 1), new XYZ(3, 5, 1))));
            Assert.False(box.IsIntersecting(Line.CreateBound(new XYZ(-1, 1, 5), new XYZ(3, 1, 5))));
            Assert.True(box.IsIntersecting(Line.CreateBound(new XYZ(-1, 1, 5), new XYZ(3, 1, 5)), true));

            XYZ hit = null;
            Assert.True(IntersectUtil.IsLineIntersectingBox(new XYZ(0, 0, 0), new XYZ(2, 2, 2), new XYZ(-1, 1, 1), new XYZ(3, 1, 1), ref hit, false));
            Assert.True(hit.IsAlmostEqualTo(new XYZ(0, 1, 1)));
        }
    }
}
