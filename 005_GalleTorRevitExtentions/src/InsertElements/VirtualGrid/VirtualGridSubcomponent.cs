using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.InsertElements.HiddenGroup;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// Finds the members of hidden groups (virtual grids and the groups bound to them) in rooms and spaces.
    /// </summary>
    public static class VirtualGridSubcomponent
    {
        /// <summary>
        /// The family instances that the filter accepts, standing in one of the rooms or spaces, of the given
        /// categories and groups (null: any).
        /// </summary>
        public static List<FamilyInstance> GetAllVGSubcomponentsInSpatialElements(List<SpatialElement> spatialElements, List<string> groupIdsFilter, List<int> categoryIdsFilter, ISelectionFilter filter)
        {
            List<FamilyInstance> result = new List<FamilyInstance>();
            if (spatialElements == null || spatialElements.Count == 0)
            {
                return result;
            }
            HashSet<int> spaceIds = new HashSet<int>(spatialElements.Select(s => s.Id.IntegerValue));
            Document doc = spatialElements[0].Document;
            foreach (FamilyInstance fi in new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>())
            {
                if (fi.Category == null || (categoryIdsFilter != null && !categoryIdsFilter.Contains(fi.Category.Id.IntegerValue)))
                {
                    continue;
                }
                if (filter != null && !filter.AllowElement(fi))
                {
                    continue;
                }
                if (groupIdsFilter != null && !groupIdsFilter.Contains(RvtGroup.GetGroupID(fi)) && !groupIdsFilter.Contains(RvtGroup.GetGroup(fi)))
                {
                    continue;
                }
                SpatialElement spatialElement = fi.GetSpatialElement();
                if (spatialElement != null && spaceIds.Contains(spatialElement.Id.IntegerValue))
                {
                    result.Add(fi);
                }
            }
            return result;
        }

        /// <summary>The first selected member the filter accepts, else the one the user picks.</summary>
        public static Element GetVirtualGridFromSelectionOrPrompt(Document doc, ISelectionFilter filter)
        {
            return HiddenGroupUtilities.GetHiddenGroupElementFromSelectionOrPrompt(doc, filter);
        }

        /// <summary>
        /// Marks the placed elements as the members of the virtual grid idOfGroup made in the space, each with
        /// its grid indices, the grid's info and the binding (none for a new grid).
        /// </summary>
        public static void MakeGroupSubcomponents(this List<InsertedElement> insertedElements, string idOfGroup, VirtualGridInfo gridInfo, SpatialElement spatialElement,
            Binding.GroupToGroupBinding binding, Schemas.LockedGroupExtendInfo extendInfo)
        {
            foreach (InsertedElement ie in insertedElements)
            {
                if (ie.Fi != null)
                {
                    GalleTor.Revit.Extentions.InsertElements.Grouping.MepSchemaSubclass data = new GalleTor.Revit.Extentions.InsertElements.Grouping.MepSchemaSubclass(ie.X, ie.Y, false, gridInfo, extendInfo);
                    data.binding = binding;
                    RvtGroup.Write(ie.Fi, Schemas.VGridSchema.GetSchema(), spatialElement != null ? spatialElement.UniqueId : "", idOfGroup, RvtGroup.INVALID_GROUP, data);
                }
            }
        }
    }
}
