/*
 * Equality comparer for Revit categories. Two categories match only when both are non-null and
 * share name and Id, so two nulls are unequal, and the hash is the Id's integer value.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace GalleTor.ElementUtils.Comparers
{

    public class CategoryComparision : IEqualityComparer<Category>
    {

        public bool Equals(Category x, Category y)
        {
            if (x != null && y != null && x.Name == y.Name && x.Id.IntegerValue == y.Id.IntegerValue)
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(Category cat)
        {
            return cat == null ? 0 : cat.Id.IntegerValue;
            
        }
    }
}
