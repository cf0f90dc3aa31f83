/*
 * Compares (value, label) tuples as equal when the labels match exactly and
 * DoubleUtilities.IsDoublesEqual accepts the values. This lets such tuples be matched within a
 * tolerance.
 */
using GalleTor.Utilities;
using System;
using System.Collections.Generic;

namespace GalleTor.ElementExtentions.StorageClasses.CNC
{
    internal class TupleDoubleStringComparer : IEqualityComparer<Tuple<double, string>>
    {
        /// <summary>
        /// The same instance, or two nulls, count as equal; a single null does not.
        /// </summary>
        public bool Equals(Tuple<double, string> x, Tuple<double, string> y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }
            return x.Item2 == y.Item2 && DoubleUtilities.IsDoublesEqual(x.Item1, y.Item1);
        }

        /// <summary>
        /// Hashes the label only, as values within tolerance count as equal.
        /// </summary>
        public int GetHashCode(Tuple<double, string> obj)
        {
            return null == obj.Item2 ? 0 : obj.Item2.GetHashCode();
        }
    }
}
