/*
 * Makes a Revit space's grouped family instances available through the IGroupingManager interface
 * by passing the space and group ID on to RvtGroup.GetGroupElementsVG.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using GalleTor.Revit.Extentions.InsertElements.Grouping;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Grouping;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    public class VirtualGridGroupingManager : IGroupingManager
    {
        public List<FamilyInstance> GetGroupElementsVG(Space space, string groupID)
        {
            // Adds no logic of its own and returns RvtGroup's list as is.
            return RvtGroup.GetGroupElementsVG(space, groupID);
        }
    }
}
