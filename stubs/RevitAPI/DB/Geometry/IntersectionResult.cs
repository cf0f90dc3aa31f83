// Stand-in for the Revit API (Autodesk.Revit.DB.IntersectionResult, IntersectionResultArray, SetComparisonResult).
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    public enum SetComparisonResult
    {
        LeftEmpty = 1,
        RightEmpty = 2,
        BothEmpty = 3,
        Subset = 4,
        Superset = 8,
        Overlap = 16,
        Disjoint = 32,
        Equal = 64
    }

    public partial class IntersectionResult
    {
        public XYZ XYZPoint { get; internal set; }
        // For two curves: U is the parameter on the first, V on the second.
        public UV UVPoint { get; internal set; }
        public double Parameter { get; internal set; }
        public double Distance { get; internal set; }
        public double EdgeParameter { get; internal set; }
    }

    public class IntersectionResultArray : IEnumerable
    {
        private readonly List<IntersectionResult> items = new List<IntersectionResult>();

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IntersectionResult get_Item(int index) => items[index];
        [IndexerName("Items")]
        public IntersectionResult this[int index] => items[index];
        public void Append(IntersectionResult item) => items.Add(item);
        public void Clear() => items.Clear();
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
