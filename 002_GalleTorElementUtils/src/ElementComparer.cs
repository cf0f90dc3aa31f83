using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace GalleTor.ElementUtils
{
    /// <summary>
    /// Elements are equal when they are the same element of the same document; two nulls are equal.
    /// </summary>
    public class ElementComparer<T> : IEqualityComparer<T> where T : Element
    {
        public static readonly ElementComparer<T> Instance = new ElementComparer<T>();

        public bool Equals(T x, T y)
        {
            if (x == null || y == null)
                return x == null && y == null;
            return x.Id.IntegerValue == y.Id.IntegerValue && x.Document.Equals(y.Document);
        }

        public int GetHashCode(T element)
        {
            return element == null ? 0 : element.Id.IntegerValue;
        }
    }
}
