// Stand-in for the Revit API (WallUtils.AllowWallJoinAtEnd/DisallowWallJoinAtEnd, LocationCurve.get_ElementsAtJoin,
// ElementArray): a wall end joins the walls it touches in plan, end to end when it lies at another wall's end
// (within half the wider wall's width, and that end allows joins as well), in a T when it lies on another wall's
// body away from its ends. An end whose joins are disallowed joins nothing; the flags are kept in the model file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public static class WallUtils
    {
        public static void AllowWallJoinAtEnd(Wall wall, int end) => SetJoinAllowed(wall, end, true);

        public static void DisallowWallJoinAtEnd(Wall wall, int end) => SetJoinAllowed(wall, end, false);

        static void SetJoinAllowed(Wall wall, int end, bool allowed)
        {
            if (wall == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("wall");
            if (end != 0 && end != 1) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("The end must be 0 or 1.");
            wall.Document?.CheckModifiable();
            wall.joinDisallowed[end] = !allowed;
        }

        internal static ElementArray ElementsAtJoin(LocationCurve location, int end)
        {
            if (end != 0 && end != 1) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("The end must be 0 or 1.");
            var joined = new ElementArray();
            if (!(location.owner is Wall wall) || wall.joinDisallowed[end] || wall.Document == null || location.Curve == null)
                return joined;
            XYZ p = location.Curve.GetEndPoint(end);
            foreach (var other in wall.Document.elements.Values.OfType<Wall>())
            {
                var curve = (other.Location as LocationCurve)?.Curve;
                if (other == wall || curve == null) continue;
                double z = curve.GetEndPoint(0).Z;
                XYZ onPlan = new XYZ(p.X, p.Y, z);
                if (curve.Distance(onPlan) > other.Width / 2 + GeometryTolerance.Vertex) continue;
                double reach = Math.Max(wall.Width, other.Width) / 2 + GeometryTolerance.Vertex;
                var ends = new[] { 0, 1 }.Where(i => curve.GetEndPoint(i).DistanceTo(onPlan) <= reach)
                    .OrderBy(i => curve.GetEndPoint(i).DistanceTo(onPlan)).ToList();
                if (ends.Count == 0 || !other.joinDisallowed[ends[0]])
                    joined.items.Add(other);
            }
            return joined;
        }
    }

    public partial class Wall
    {
        // Joins disallowed at the start (0) and the end (1).
        internal bool[] joinDisallowed = new bool[2];

        internal override void SaveModel(XElement x)
        {
            base.SaveModel(x);
            var ends = new[] { 0, 1 }.Where(i => joinDisallowed[i]).ToList();
            if (ends.Count > 0) x.SetAttributeValue("joinDisallowed", string.Join(" ", ends));
        }

        internal override void LoadModel(XElement x)
        {
            base.LoadModel(x);
            var ends = ((string)x.Attribute("joinDisallowed") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            joinDisallowed = new[] { ends.Contains("0"), ends.Contains("1") };
        }
    }

    public class ElementArray : IEnumerable
    {
        internal readonly List<Element> items = new List<Element>();

        public int Size => items.Count;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
