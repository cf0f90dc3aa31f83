// Stand-in for the Revit API (Edge, EdgeArray, EdgeArrayIterator, EdgeArrayArray): the edges of the
// plain solid kernel, each between two faces of its solid.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    // The curve runs the way face 0 goes round it (counterclockwise about face 0's outward normal);
    // face 1 goes round it the other way.
    public class Edge : GeometryObject
    {
        internal readonly Curve curve;
        internal Face face0, face1;
        internal Reference reference;

        internal Edge(Curve curve) { this.curve = curve; }

        public Reference Reference => reference;
        public double ApproximateLength => curve.Length;

        public Curve AsCurve() => curve.Clone();
        public Curve AsCurveFollowingFace(Face faceForDir) => faceForDir == face1 ? curve.CreateReversed() : curve.Clone();

        public Face GetFace(int index)
        {
            if (index != 0 && index != 1) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("The index must be 0 or 1.");
            return index == 0 ? face0 : face1;
        }

        // param: 0 at the start of the edge, 1 at its end.
        public XYZ Evaluate(double param) => curve.Evaluate(param, true);
        public IList<XYZ> Tessellate() => curve.Tessellate();
    }

    public class EdgeArray : IEnumerable
    {
        private readonly List<Edge> items;

        public EdgeArray() { items = new List<Edge>(); }
        internal EdgeArray(IEnumerable<Edge> edges) { items = edges.ToList(); }

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public Edge get_Item(int index) => items[index];
        [IndexerName("Items")]
        public Edge this[int index] => items[index];
        public EdgeArrayIterator ForwardIterator() => new EdgeArrayIterator(items);
        public IEnumerator GetEnumerator() => ForwardIterator();
    }

    public class EdgeArrayIterator : IEnumerator
    {
        private readonly List<Edge> items;
        private int position = -1;

        internal EdgeArrayIterator(IEnumerable<Edge> items) { this.items = items.ToList(); }

        public object Current => items[position];
        public bool MoveNext() => ++position < items.Count;
        public void Reset() => position = -1;
    }

    public class EdgeArrayArray : IEnumerable
    {
        private readonly List<EdgeArray> items;

        public EdgeArrayArray() { items = new List<EdgeArray>(); }
        internal EdgeArrayArray(IEnumerable<EdgeArray> loops) { items = loops.ToList(); }

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public EdgeArray get_Item(int index) => items[index];
        [IndexerName("Items")]
        public EdgeArray this[int index] => items[index];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
