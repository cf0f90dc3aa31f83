using System;
using System.Linq;
using GalleTor.Global;

namespace GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance
{
    public static class GroupUtils
    {
        /// <summary>
        /// The field groups that the chosen fields belong to (each field's GroupCollection in the filter); names that
        /// are no field group, such as the selected parameters', add nothing.
        /// </summary>
        public static ElementFieldGroups GetAgregattedGroupsFromFields(ElementFilterSelected filterSelected, ElementFilter filter)
        {
            ElementFieldGroups groups = ElementFieldGroups.None;
            foreach (Field field in filter.Fields.Where(f => filterSelected.Fields.Contains(f.Name)))
            {
                foreach (string groupName in field.GroupCollection)
                {
                    ElementFieldGroups group;
                    if (Enum.TryParse(groupName, out group))
                        groups |= group;
                }
            }
            return groups;
        }
    }
}
