using System.Collections;
using System.Collections.Generic;

namespace GalleTor.Utilities
{
    /// <summary>
    /// Hands a typed comparer to places that take a plain IComparer, such as TreeView.TreeViewNodeSorter.
    /// </summary>
    public class NonGenericComparer<T> : IComparer
    {
        readonly IComparer<T> _comparer;

        public NonGenericComparer(IComparer<T> comparer)
        {
            _comparer = comparer;
        }

        public int Compare(object x, object y)
        {
            return _comparer.Compare((T)x, (T)y);
        }
    }
}
