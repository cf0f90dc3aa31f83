using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Grouping
{
    /// <summary>
    /// Finds the members of a virtual grid in a space.
    /// </summary>
    public interface IGroupingManager
    {
        List<FamilyInstance> GetGroupElementsVG(Space space, string groupID);
    }
}
