/*
 * Emptiness checks for collections, where null counts as empty, plus a column-name lookup on a
 * DataTable's columns with optional case-insensitivity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalleTor.Utilities
{
    public static class CollectionUtils
    {
        public static bool IsNullOrEmptyIList(this IList collection)
        {
            // Any exception from reading Count is swallowed, and the list then counts as empty, as
            // null does.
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

        /// <summary>
        /// IsEmptyIList and IsEmpty both forward to IsNullOrEmpty, so they also return true for
        /// null.
        /// </summary>
        public static bool IsEmptyIList<T>(this ICollection<T> collection)
        {
            return IsNullOrEmpty(collection);
        }

        public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }

        public static bool IsEmpty<T>(ICollection<T> collection)
        {
            return IsNullOrEmpty(collection);
        }

        /// <summary>
        /// Whether the table has a column of this name, compared without regard to case when ignoreCase is set.
        /// </summary>
        public static bool Contains(this DataColumnCollection columns, string name, bool ignoreCase)
        {
            // Ordinal comparison, so "Name" and "NAME" match only when ignoreCase is set, and
            // culture rules never apply.
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return columns.Cast<DataColumn>().Any(c => string.Equals(c.ColumnName, name, comparison));
        }
    }
}
