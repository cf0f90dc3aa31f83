// Stand-in for the Revit API (Autodesk.Revit.DB.CurveArray, CurveArrayIterator, CurveArrArray): plain lists of curves.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    // The callers use both get_Item and the indexer, so the indexer has another metadata name.
    public class CurveArray : IEnumerable
    {
        private readonly List<Curve> items = new List<Curve>();

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public Curve get_Item(int index) => items[index];
        public void set_Item(int index, Curve item) => items[index] = item;
        [IndexerName("Items")]
        public Curve this[int index] { get => items[index]; set => items[index] = value; }
        public void Append(Curve item) => items.Add(item);
        public void Insert(Curve item, int index) => items.Insert(index, item);
        public void Clear() => items.Clear();
        public CurveArrayIterator ForwardIterator() => new CurveArrayIterator(items);
        public CurveArrayIterator ReverseIterator() => new CurveArrayIterator(Enumerable.Reverse(items));
        public IEnumerator GetEnumerator() => ForwardIterator();
    }

    public class CurveArrayIterator : IEnumerator
    {
        private readonly List<Curve> items;
        private int position = -1;

        internal CurveArrayIterator(IEnumerable<Curve> items) { this.items = new List<Curve>(items); }

        public object Current => items[position];
        public bool MoveNext() => ++position < items.Count;
        public void Reset() => position = -1;
    }

    public class CurveArrArray : IEnumerable
    {
        private readonly List<CurveArray> items = new List<CurveArray>();

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public CurveArray get_Item(int index) => items[index];
        public void set_Item(int index, CurveArray item) => items[index] = item;
        [IndexerName("Items")]
        public CurveArray this[int index] { get => items[index]; set => items[index] = value; }
        public void Append(CurveArray item) => items.Add(item);
        public void Insert(CurveArray item, int index) => items.Insert(index, item);
        public void Clear() => items.Clear();
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
