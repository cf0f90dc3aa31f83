/*
 * Re-aligns the family instances bound to a virtual grid with that grid's coordinates.
 * CheckBinding reads the grid's point array and collects the bound group's instances in the grid's
 * space. SynchronizeBindedGroupElementsFromProjectInfo then reconciles them with the group ids
 * stored in the project information. The surviving instances go to RvtGroup for reading and
 * updating, and PlacementGridUtilities moves them onto the points.
 */
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.InsertElements.Grouping;
using System;
using System.Collections.Generic;
using System.Linq;

using GalleTor.Revit.Extentions.InsertElements.VirtualGrid;
using GalleTor.Revit.NetworkLicense;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Schemas;
using GalleTor.Revit.Extentions.InsertElements;

using GalleTor.ElementExtentions;
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;


namespace GalleTor.Revit.Extentions.InsertElements
{
    public class DefaultBindingController : IVirtualGridBindingController
    {
        /// <summary>
        /// Returns the updated list when the group has at least one element. It returns null both
        /// when the group is empty and when any step throws, so a null result does not say which of
        /// these happened.
        /// </summary>
        public List<InsertedElement> CheckBinding(IVirtualGridManager vgManger)
        {
            try
            {
                XYZ[,] cCoords = vgManger.GetCoords();

                List<FamilyInstance> gE = RvtGroup.GetGroupElements(vgManger.Space, vgManger.Binding.BindsToGroup);

                GroupProjectInfoPersistence persistence = new GroupProjectInfoPersistence(vgManger.Doc, true);

                List<int> groupIds = persistence.GetGroupIds(vgManger.Binding.BindsToGroup);
                // Reconciling runs before the XY lookup so that instances missing from the stored
                // ids are deleted and never placed on the grid.
                gE = SynchronizeBindedGroupElementsFromProjectInfo(gE, groupIds);

                List<InsertedElement> ies = RvtGroup.GetGroupElementsXY(gE);
                if (ies.Count > 0)
                {
                    // The first element's instance and level act as the reference for updating the
                    // whole list. fi is passed by ref, so the call may replace it.
                    FamilyInstance fi = ies[0].Fi;
                    Level level = LevelUtils.GetLevel(fi);
                    ies = RvtGroup.UpdateGroupElementsXYAuto(vgManger.InsertManager, ref fi, ies, vgManger.RealSubComponentCount, cCoords, vgManger.Doc, vgManger.VGridID, level, false, true, true, vgManger, false);

                    // Moving runs after the update, so positions come from the same cCoords array
                    // that was passed to UpdateGroupElementsXYAuto.
                    PlacementGridUtilities.MoveXYElementsToPoints(ies, cCoords);

                    return ies;
                }
            }
            catch (Exception fe)
            {
                DebugUtils.WriteLine("public void CheckBinding(GroupToGroupBinding groupToGroupBinding)", fe);
                return null;
            }
            return null;
        }
        /// <summary>
        /// A null groupIds returns the input unchanged. Otherwise it keeps the non-null instances
        /// whose id is listed and deletes the other non-null instances. It also deletes listed ids
        /// that match no instance and removes them from the caller's groupIds list. Example:
        /// instances 10 and 11 with ids [10, 12] gives: 11 deleted, 10 kept, element 12 deleted,
        /// ids left as [10].
        /// </summary>
        private List<FamilyInstance> SynchronizeBindedGroupElementsFromProjectInfo(List<FamilyInstance> vgGroupElements, List<int> groupIds)
        {
            if (groupIds != null)
            {
                List<FamilyInstance> vGroupElements = new List<FamilyInstance>();
                // The document comes from the first element and is used only to delete ids that
                // have no instance.
                Document doc = vgGroupElements.Count > 0 ? vgGroupElements[0]?.Document : null;
                foreach (FamilyInstance fi in vgGroupElements)
                {
                    if (fi != null && groupIds.Any(x => x == fi.Id.IntegerValue))
                    {
                        vGroupElements.Add(fi);
                    }
                    else if (fi != null)
                    {
                        DocumentUtils.DeleteElement(fi.Document, fi);
                    }

                }
                // Ids with no instance are purged only when the input list was non-empty; with an
                // empty list there is no document to delete from.
                if (vgGroupElements.Count > 0)
                {
                    // Runs backwards so that RemoveAt does not shift indices that have not yet
                    // been visited.
                    for (int i = groupIds.Count - 1; i >= 0; i--)
                    {
                        if (!vgGroupElements.Any(x => x != null && x.Id.IntegerValue == groupIds[i]))
                        {
                            ElementId id = new ElementId(groupIds[i]);
                            // An id equal to the invalid-id value is neither deleted nor removed,
                            // so it stays in groupIds.
                            if (id.IntegerValue != ElementId.InvalidElementId.IntegerValue)
                            {
                                DocumentUtils.DeleteElement(doc, id);
                                groupIds.RemoveAt(i);
                            }
                        }
                    }
                }
                return vGroupElements;
            }
            else
            {
                return vgGroupElements;
            }
        }
    }
}
