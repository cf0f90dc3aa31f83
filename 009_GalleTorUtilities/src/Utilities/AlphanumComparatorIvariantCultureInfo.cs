using System.Collections.Generic;
using System.Globalization;

namespace GalleTor.Utilities
{
    /// <summary>
    /// Natural order of the items' texts: runs of digits compare as numbers, so "Level 2" comes before
    /// "Level 10"; the other runs compare as text in the invariant culture. Numbers equal but for leading
    /// zeros ("2", "02") decide only when all else is equal, the one with fewer zeros first.
    /// </summary>
    public class AlphanumComparatorIvariantCultureInfo<T> : IComparer<T>
    {
        public int Compare(T x, T y)
        {
            string a = x == null ? "" : x.ToString() ?? "";
            string b = y == null ? "" : y.ToString() ?? "";

            int i = 0, j = 0, leadingZeros = 0;
            while (i < a.Length && j < b.Length)
            {
                string runA = NextRun(a, ref i);
                string runB = NextRun(b, ref j);

                int result;
                if (char.IsDigit(runA[0]) && char.IsDigit(runB[0]))
                {
                    string numberA = runA.TrimStart('0');
                    string numberB = runB.TrimStart('0');
                    result = numberA.Length.CompareTo(numberB.Length);
                    if (result == 0)
                        result = string.CompareOrdinal(numberA, numberB);
                    if (result == 0 && leadingZeros == 0)
                        leadingZeros = runA.Length.CompareTo(runB.Length);
                }
                else
                {
                    result = string.Compare(runA, runB, CultureInfo.InvariantCulture, CompareOptions.None);
                }
                if (result != 0)
                    return result;
            }
            // Equal so far: the text with runs left over comes last.
            int rest = (a.Length - i).CompareTo(b.Length - j);
            return rest != 0 ? rest : leadingZeros;
        }

        static string NextRun(string s, ref int index)
        {
            int start = index;
            bool digits = char.IsDigit(s[index]);
            while (index < s.Length && char.IsDigit(s[index]) == digits)
                index++;
            return s.Substring(start, index - start);
        }
    }
}
