/*
 * A null list, an empty list and a list whose Count throws all give true, so only a readable Count
 * above zero gives false.
 */
using Autodesk.Revit.DB;
using System.Collections;
using System.Collections.Generic;

namespace GalleTor.VentmasterImporter.Utilities
{
    public static class CollectionUtils
    {
        public static bool IsNullOrEmptyIList(IList collection)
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
    }
}
