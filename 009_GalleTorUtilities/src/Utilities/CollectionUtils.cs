using System.Collections;
using System.Collections.Generic;

namespace GalleTor.Utilities
{
    public static class CollectionUtils
    {
        /// <summary>
        /// Null counts as empty, and so does a collection whose Count throws.
        /// </summary>
        public static bool IsNullOrEmptyIList(this IList collection)
        {
            try
            {
                if (collection != null)
                {
                    return collection.Count == 0;
                }
            }
            catch { }
            return true;
        }

        public static bool IsEmptyIList<T>(this ICollection<T> collection)
        {
            return IsNullOrEmpty(collection);
        }

        public static bool IsNullOrEmpty<T>(ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }
    }
}
