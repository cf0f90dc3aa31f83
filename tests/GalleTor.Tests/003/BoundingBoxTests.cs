/*
 * Checks the bounding-box helpers against hand-worked numbers: outlines and midpoints of
 * transformed boxes, per-axis corner ordering, expansion along directions (one of them turned by a
 * link's transform), and segment intersection.
 */
using System;
using Autodesk.Revit.DB;
using GalleTor.Geometry;
using Xunit;

namespace GalleTor.Tests.Geometry
{
    public class BoundingBoxTests
    {
        // A link instance turned a quarter about Z: the link's X is the host's Y.
        class TurnedLink : Instance
        {
            /// <summary>
            /// A quarter turn about Z sends (1,0,0) to (0,1,0) and (0,1,0) to (-1,0,0).
            /// </summary>
            public override Transform GetTransform() => Transform.CreateRotation(XYZ.BasisZ, Math.PI / 2);
        }

        static void Near(XYZ expected, XYZ actual) => Assert.True(expected.IsAlmostEqualTo(actual, 1e-9), expected + " <> " + actual);

        [Fact]
        public void TheOutlineOfATurnedBoxHoldsItsTurnedCorners()
        {
            // Corners (0,1,0) and (2,1,1) turn to (-1,0,0) and (-1,2,1), so the outline in host
            // coordinates spans x -1..0, y 0..2 and z 0..1.
            var box = new BoundingBoxXYZ { Min = new XYZ(0, 0, 0), Max = new XYZ(2, 1, 1), Transform = Transform.CreateRotation(XYZ.BasisZ, Math.PI / 2) };
            var outline = box.GetOutline();
            Near(new XYZ(-1, 0, 0), outline.MinimumPoint);
            Near(new XYZ(0, 2, 1), outline.MaximumPoint);
            Assert.Null(((BoundingBoxXYZ)null).GetOutline());

            box.Transform = Transform.CreateTranslation(new XYZ(10, 0, 0));
            // The midpoint of Min and Max is taken in box coordinates, (1, 0.5, 0.5), and then
            // moved 10 along X by the transform.
            Near(new XYZ(11, 0.5, 0.5), BoundingBoxUtils.GetBoundingBoxMidPoint(box));
        }

        [Fact]
        public void CornersAreOrderedIntoMinAndMax()
        {
            XYZ a = new XYZ(3, -1, 5), b = new XYZ(1, 4, 2);
            // Each axis is sorted on its own, so both results mix components of a and b.
            BoundingBoxUtils.FixBBoxMinMax(ref a, ref b);
            Near(new XYZ(1, -1, 2), a);
            Near(new XYZ(3, 4, 5), b);
        }

        [Fact]
        public void AnOutlineStretchesToTwiceItsDepthAlongTheDirection()
        {
            var outline = new Outline(new XYZ(0, 0, 0), new XYZ(2, 1, 3));
            BoundingBoxUtils.ExpandBBoxTwoTimes(ref outline, XYZ.BasisY.Negate(), null);
            Near(new XYZ(0, -1, 0), outline.MinimumPoint);
            Near(new XYZ(2, 1, 3), outline.MaximumPoint);

            // The direction of a linked element turns with its link: the link's +X is the host's +Y.
            outline = new Outline(new XYZ(0, 0, 0), new XYZ(2, 1, 3));
            // The link turns +X into +Y, so the expansion uses the outline's y depth of 1 and
            // moves the max side from y 1 to 2.
            BoundingBoxUtils.ExpandBBoxTwoTimes(ref outline, XYZ.BasisX, new TurnedLink());
            Near(new XYZ(0, 0, 0), outline.MinimumPoint);
            Near(new XYZ(2, 2, 3), outline.MaximumPoint);
        }

        [Fact]
        public void Expand3GrowsTheBoxBothWaysAlongEachDirection()
        {
            var box = new BoundingBoxXYZ { Min = new XYZ(0, 0, 0), Max = new XYZ(4, 2, 3) };
            // Only the sense of each direction counts, not its length: both grow the box by 5 each
            // way, taking x from 0..4 to -5..9 and y from 0..2 to -5..7.
            box.Expand3(new XYZ(0, 2, 0), new XYZ(4, 0, 0), 5);
            Near(new XYZ(-5, -5, 0), box.Min);
            Near(new XYZ(9, 7, 3), box.Max);

            // Along a diagonal the box grows by the distance's share on each axis; a zero vector adds nothing.
            box = new BoundingBoxXYZ { Min = new XYZ(0, 0, 0), Max = new XYZ(4, 2, 3) };
            box.Expand3(new XYZ(1, -1, 0), XYZ.Zero, Math.Sqrt(2));
            Near(new XYZ(-1, -1, 0), box.Min);
            Near(new XYZ(5, 3, 3), box.Max);
        }

        [Fact]
        public void ASegmentMeetsTheBoxOfTwoCorners()
        {
            var box = new XYZBox(new XYZ(2, 2, 2), new XYZ(0, 0, 0));
            Assert.True(box.IsIntersecting(Line.CreateBound(new XYZ(-1, 1, 1), new XYZ(3, 1, 1))));
            Assert.True(box.IsIntersecting(Line.CreateBound(new XYZ(-1, -1, 2), new XYZ(1, 1, 2))));
            Assert.False(box.IsIntersecting(Line.CreateBound(new XYZ(-1, 3, 1), new XYZ(3, 3, 1))));
            // The line y = 1, z = 1 would cross the box, but this segment ends at x = -1, before
            // it.
            Assert.False(box.IsIntersecting(Line.CreateBound(new XYZ(-3, 1, 1), new XYZ(-1, 1, 1))));
            Assert.False(box.IsIntersecting(Line.CreateBound(new XYZ(-1, 0, 1), new XYZ(1, -2, 1))));
        }
    }
}
