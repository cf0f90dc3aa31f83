/*
 * Treats two element pairs as equal when both are non-null and their cutting elements share the
 * same Id and GUID. The hash joins that GUID and the Id text, so equal pairs always hash alike.
 */
using System.Collections.Generic;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;

namespace GalleTor.Revit.Extentions.CutOpening.HelperClasses
{
    public class CuttingElementPairComparer : IEqualityComparer<ElementPair>
    {
        public bool Equals(ElementPair x, ElementPair y)
        {
            if (x != null && y != null && x.CuttingElement.Id == y.CuttingElement.Id
                && x.CuttingElement.GUID == y.CuttingElement.GUID)
                return true;
            return false;
        }

        public int GetHashCode(ElementPair pair)
        {
            return (pair.CuttingElement.GUID + pair.CuttingElement.Id.ToString()).GetHashCode();
        }
    }
}
