using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public static class SubComponentsUtils
    {
        /// <summary>The instances nested in the instance; null when it has none.</summary>
        public static List<Element> GetSubComponents(FamilyInstance familyInstance)
        {
            List<Element> subComponents = familyInstance.GetSubComponents().Select(id => familyInstance.Document.GetElement(id)).Where(e => e != null).ToList();
            return subComponents.Count > 0 ? subComponents : null;
        }
    }
}
