/*
 * Appends a truss's members to the caller's list, descending through nested family instances at
 * any depth; the list is never cleared.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace GalleTor.ElementUtils
{
    public static class TrussUtils
    {
        /// <summary>Adds the truss's members and the instances nested in them, at any depth.</summary>
        public static void GetAllTrussMembers(Truss truss, ref List<Element> trussMembers)
        {
            foreach (ElementId id in truss.Members)
            {
                Element member = truss.Document.GetElement(id);
                if (member == null)
                    continue;
                trussMembers.Add(member);
                FamilyInstance familyInstance = member as FamilyInstance;
                // With true, the in-between nested instances are added as well as the lowest ones;
                // a member with nothing nested is added once, above.
                if (familyInstance != null && SubComponentsUtils.GetSubComponents(familyInstance) != null)
                    SubComponentsUtils.GetAllLowestLevelSubcomonents(familyInstance, ref trussMembers, true);
            }
        }
    }
}
