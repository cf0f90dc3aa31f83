/*
 * Two equality comparers for element pairs. One matches pairs by the host element's Id and GUID,
 * and the other by host family name together with host type name. Each hash concatenates the same
 * fields it compares, so pairs that compare equal also hash equal. A null on either side never
 * compares equal.
 */
using System.Collections.Generic;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;

namespace GalleTor.Revit.Extentions.CutOpening.HelperClasses
{
    public class HostElementPairComparer : IEqualityComparer<ElementPair>
    {
        public bool Equals(ElementPair x, ElementPair y)
        {
            if (x != null && y != null && x.HostElement.Id == y.HostElement.Id
                && x.HostElement.GUID == y.HostElement.GUID)
                return true;
            return false;
        }

        public int GetHashCode(ElementPair pair)
        {
            return (pair.HostElement.GUID+pair.HostElement.Id.ToString()).GetHashCode();
        }
    }

    public class HostElementPairByNameComparer : IEqualityComparer<ElementPair>
    {
        public bool Equals(ElementPair x, ElementPair y)
        {
            if (x != null && y != null && x.HostFamilyName == y.HostFamilyName
                && x.HostTypeName == y.HostTypeName )
                return true;
            return false;
        }

        public int GetHashCode(ElementPair pair)
        {
            // Concatenation makes "ab"+"c" and "a"+"bc" hash alike, but Equals still tells them
            // apart.
            return (pair.HostFamilyName + pair.HostTypeName).GetHashCode();
        }
    }

}
